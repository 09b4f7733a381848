
/// <summary>
/// Config records: AdvanceConfig returns desc for the "desc" key and null otherwise; SweepConfig
/// carries a float time.
/// </summary>
public class AdvanceConfig : GameConfigData
{
    public string id;
    public string desc;

    public override string Get(string key)
    {
        switch (key)
        {
            case "desc":
                return desc;
        }
        return null;
    }
}

public class SweepConfig : GameConfigData
{
    public string id;
    public float time;
}
