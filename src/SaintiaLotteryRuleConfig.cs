/// <summary>
/// Config row with a description; Get returns desc for the key "desc" and null for any other key.
/// </summary>
public class SaintiaLotteryRuleConfig : GameConfigData
{
    public string id;
    public string desc;
    public override string Get(string key)
    {
        switch (key)
        {
            case "desc":
                {
                    return desc;
                }
        }
        return null;
    }
}
