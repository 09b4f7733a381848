/// <summary>
/// Config record whose Get returns desc for "desc" and null for any other key.
/// </summary>
public class TopicLotteryHelpCfg : GameConfigData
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
