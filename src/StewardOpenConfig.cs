/// <summary>
/// Level and VIP requirement; ChangeId sets lv from the id string through ToInt.
/// </summary>
public class StewardOpenConfig : ConfigData, IVariableCfg
{
    public int lv;

    public int vip;

    public void ChangeId(string sid)
    {
        lv = sid.ToInt();
    }

}
