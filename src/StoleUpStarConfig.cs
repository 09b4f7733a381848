
/// <summary>
/// 盗贼升星表
/// LineID : 64
/// </summary>
public class StoleUpStarConfig : GameConfigData
{
    /// <summary>
    /// 升星condition里的id;
    /// Line:65
    /// </summary>
    public string starId;
    /// <summary>
    /// 当前盗贼星级
    /// Line:66
    /// </summary>
    public int star;
    /// <summary>
    /// 技能表id
    /// Line:67
    /// </summary>
    public string skillId;
    /// <summary>
    /// 消耗
    /// Line:68
    /// </summary>
    public int[][] consume;
}
