/// <summary>
/// One fish kind's config row: type selects its group, alongside its name, icon, weight and cast
/// timing values.
/// </summary>
public class FishingConfig : GameConfigData
{
    public int type;
    public  string name;
    public  string icon;
    public  float weight;
    public string id;
    public int runTime;
    public float downCount;
    public float waitTime;
    public float upFishTime;
    public float overTime;
}
