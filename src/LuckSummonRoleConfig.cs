

/// <summary>
/// Config row with an id and a description; Get returns desc for key "desc" and null otherwise.
/// </summary>
public class LuckSummonRoleConfig : GameConfigData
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
