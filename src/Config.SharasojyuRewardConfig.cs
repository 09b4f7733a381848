/// <summary>
/// Row holding GoldCount and NebunaCount cost values for an ID.
/// </summary>
public class SharasojyuRewardConfig : GameConfigData
{
    public string ID;    // 客户端自身处理

    public int GoldCount;   // 花费金币数量 
    public int NebunaCount; // 花费飞廉粉钻数量
}
