/// 天赋点升级需求经验表配置
public class RoleTalentPointExpConfig : GameConfigData
{
    /// <summary>
    /// Keyed by the previous level's id, so a row holds the cost to leave that level.
    /// </summary>
    public string id;//id  取天赋点的上一级经验id
    public string[][] exp;//需求经验  比如1到2级=200经验
}
