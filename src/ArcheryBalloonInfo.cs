
/// <summary>
/// Pairs a balloon config id with a count.
/// </summary>
public class ArcheryBalloonInfo
{
    /// <summary>
    /// id值
    /// </summary>
    public string id;
    /// <summary>
    /// 数量
    /// </summary>
    public int count;

    public ArcheryBalloonInfo(string id, int count)
    {
        this.id = id;
        this.count = count;
    }
}
