
/// <summary>
/// Config row with an id and a description; Get answers only the "desc" key and returns null
/// otherwise.
/// </summary>
public class WishTreeHelpConfig : GameConfigData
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
