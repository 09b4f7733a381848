/// <summary>
/// Plain data row holding a need id, count and gold, plus a fuse id and count.
/// </summary>
public class AutomaticFuseConfig : GameConfigData
{
    public string NeedId;
    public int NeedCount;
    public int NeedGold;
    public string FuseId;
    public int FuseCount;
}
