
/// <summary>
/// 三界战-段位表
/// LineID : 130
/// </summary>
public class ThreeWorldLevelConfig : GameConfigData
{
    /// <summary>
    /// id
    /// Line:131
    /// </summary>
    public string id;
    /// <summary>
    /// 段位名称
    /// Line:132
    /// </summary>
    public string name;
    /// <summary>
    /// 称谓
    /// Line:133
    /// </summary>
    public string nickName;
    /// <summary>
    /// 头像
    /// Line:134
    /// </summary>
    public string icon;
    /// <summary>
    /// 所需积分
    /// Line:135
    /// </summary>
    public int integral;
    /// <summary>
    /// 拥有的经验卡
    /// Line:136
    /// </summary>
    public string[] have;
}
