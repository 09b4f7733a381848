/// <summary>
/// Help-text config record whose Get override answers only the "desc" key and returns null for
/// every other key.
/// </summary>
public class SaintStewardHelpConfig : GameConfigData
{
    public string id;

    public string desc;

    public override string Get(string key)
    {
        switch (key)
        {
            case "desc":
                return this.desc;
        }
        return null;
    }

}
