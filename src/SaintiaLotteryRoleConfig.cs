/// <summary>
/// 圣域探索 活动 转换机可获得角色配置数据结构
/// </summary>
public class SaintiaLotteryRoleConfig : GameConfigData
{
    /// <summary>
    /// Looked up through the lottery model's role data.
    /// </summary>
    public string id;                 //角色id
    public string name;               //角色名字
    public string desc;               //角色描述
    public string icon;               //角色形象
    /// <summary>
    /// Skill ids that are looked up in SkillConfig. Missing ids are skipped when shown.
    /// </summary>
    public string[] skills;           //角色技能效果
    public bool isShow;               //是否展示
}
