/// <summary>
/// Config row whose Get returns desc for the key "desc" and null for any other key.
/// </summary>
public class RetrieveResourcesHelp : GameConfigData
{
    public string id;

    public string desc;

    public override string Get(string key)
    {
        switch (key)
        {
            case "desc":
                return this.desc;
            default:
                return null;
        }
    }

}
