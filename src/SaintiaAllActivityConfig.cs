/// <summary>
/// Config row for one activity entry; ActivityType casts the raw activityType integer to the
/// SaintiaActivtyType enum.
/// </summary>
public class SaintiaAllActivityConfig : GameConfigData
{
    public string id;
    public string name;
    public string key;

    public int index;

    public int activityType;

    public bool isOpen;

    public bool isShowMainView;

    public SaintiaActivtyType ActivityType
    {
        get { return (SaintiaActivtyType)activityType; }
    }
}
