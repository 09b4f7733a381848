
/// <summary>
/// 三界战-npc表
/// LineID : 121
/// </summary>
public class ThreeWorldNpcConfig : GameConfigData
{
    /// <summary>
    /// id
    /// Line:122
    /// </summary>
    public string id;
    /// <summary>
    /// npc阵容
    /// Line:123
    /// </summary>
    public string[] team;
}
