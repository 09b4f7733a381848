
/// <summary>
/// 巅峰对决神之宝表
/// LineID : 79
/// </summary>
public class SummitSkillCfg : GameConfigData
{
    /// <summary>
    /// id   主键
    /// Line:81
    /// </summary>
    public string id;
    /// <summary>
    /// 神之宝名称
    /// Line:82
    /// </summary>
    public string Name;
    /// <summary>
    /// 描述
    /// Line:83
    /// </summary>
    public string Desc;
    /// <summary>
    /// 最大等级
    /// Line:84
    /// </summary>
    public int MaxLv;
    /// <summary>
    /// 图标
    /// Line:85
    /// </summary>
    public string Icon;
    /// <summary>
    /// 属性说明 如物理强化
    /// Line:86
    /// </summary>
    public string PropLabel;
    /// <summary>
    /// 属性值
    /// Line:87
    /// </summary>
    public double PropValue;
    /// <summary>
    /// 升级属性消耗
    /// Line:88
    /// </summary>
    public int[][] LvUpConsume;
}
