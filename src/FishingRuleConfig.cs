/// <summary>
/// A rule-text row. Get returns desc for the key "desc" and null for every other key.
/// </summary>
public class FishingRuleConfig : GameConfigData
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
