/// <summary>
/// Help text row; only "desc" can be looked up by key, and any other key returns null.
/// </summary>
public class ArmyFeastHelpCfg : GameConfigData
{
    public string id;
    public string desc;
    public override string Get(string key)
    {
        switch (key)
        {
            case "desc":
                return desc;
            default:
                return null;
        }
    }
}
