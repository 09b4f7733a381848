/// <summary>
/// Summon row giving the stone id, the chip count needed and the gold cost.
/// </summary>
public class RoleSummonConfig : GameConfigData
{
    public string id;
    public string stoneId;
    public int needChips;
    public int goldCoinCount;
}
