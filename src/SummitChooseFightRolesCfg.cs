
/// <summary>
/// 巅峰对决--角色随机表
/// LineID : 105
/// </summary>
public class SummitChooseFightRolesCfg : GameConfigData
{
    /// <summary>
    /// 选角色id
    /// Line:106
    /// </summary>
    public string id;
    /// <summary>
    /// 背包角色id
    /// Line:107
    /// </summary>
    public string BagRoleSid;
    /// <summary>
    /// 背景类型 1.金色 2.银色 3.铜色 4.彩色
    /// Line:108
    /// </summary>
    public string BgType;
    /// <summary>
    /// 角色等级
    /// Line:109
    /// </summary>
    public int Lv;
    /// <summary>
    /// 阶层 代表角色初始品阶
    /// Line:110
    /// </summary>
    public int Stage;
    /// <summary>
    /// 星数 代表角色初始化星级
    /// Line:111
    /// </summary>
    public int Star;
}
