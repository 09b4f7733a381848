
/// <summary>
/// 盗贼陪练奖励表
/// LineID : 106
/// </summary>
public class StolelPracticeAwardConfig : GameConfigData
{
    /// <summary>
    /// ID
    /// Line:107
    /// </summary>
    public string id;
    /// <summary>
    /// 触发要求
    /// Line:108
    /// </summary>
    public int need;
    /// <summary>
    /// 奖励
    /// Line:109
    /// </summary>
    public int[][] giveItems;
}
