/// <summary>
/// Level exp row keyed by lv. Get returns needExp as text or lv, and null for any other key.
/// </summary>
public class RoleExpConfig : GameConfigData , IVariableCfg
{
    public string lv;
    public int needExp;

    public void ChangeId(string id)
    {
        this.lv = id;
    }

    public override string Get(string key)
    {
        switch (key)
        {
            case "needExp":
                return needExp.ToString();
            case "lv":
                return lv;
        }
        return null;
    }
}
