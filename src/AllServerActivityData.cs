/// <summary>
/// Plain data record: an id, a creation time string, and three long time values.
/// </summary>
public class AllServerActivityData
{
    public string id;
    public string createTime;

    public long startTime;
    public long endTime;
    public long getTime;
}
