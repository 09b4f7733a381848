/// <summary>
/// Row holding an array of ids; ChangeId replaces only its id.
/// </summary>
public class RoleNeedConfig : GameConfigData , IVariableCfg
{
    public string id;
    public string[] idArray;

    public void ChangeId(string sid)
    {
        id = sid;
    }
}
