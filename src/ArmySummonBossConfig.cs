/// <summary>
/// Config row for a summonable boss, one per index and stage.
/// </summary>
public class ArmySummonBossConfig : GameConfigData
{
    public string id; //ID 
    public int index; // 军演boss唯一SID
    public int stage; // 军演boss阶数
    public int conditionLv; // 进入限制等级
    public float duration; // 时间
    public string bossSid; // 对应的怪物Sid（BOSS表）
    public string name; // 名字
    public string desc; // 说明
    public string icon; // Boss图标
    /// <summary>
    /// Jagged arrays, one inner array per cost or reward entry.
    /// </summary>
    public int[][] consume; // 注入军费
    public int[][] fightAwards; //参与奖励
    public int[][] killAwards; //击杀奖励
}
