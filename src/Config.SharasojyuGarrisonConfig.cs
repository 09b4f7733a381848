/// <summary>
/// Stage row giving the level limit and garrison hero count for an ID.
/// </summary>
public class SharasojyuGarrisonConfig : GameConfigData
{
    public string ID;     // 关卡ID

    public int LevelLimit;  // 等级限制
    public int GarrisonLimit;   // 驻守英雄数量
}
