
/// <summary>
/// 盗贼技能表
/// LineID : 10
/// </summary>
public class StoleSkillConfig : GameConfigData
{
    /// <summary>
    /// ID
    /// Line:11
    /// </summary>
    public string id;
    /// <summary>
    /// 图标
    /// Line:12
    /// </summary>
    public string icon;
    /// <summary>
    /// 技能名称
    /// Line:14
    /// </summary>
    public string skillName;
    /// <summary>
    /// 技能描述
    /// Line:16
    /// </summary>
    public string skillDes;
    /// <summary>
    /// 技能效果
    /// Line:17
    /// </summary>
    public string[][] addPro;
}
