/// <summary>
/// One retrieval config row per id; awards are nested int arrays.
/// </summary>
public class RetrieveResourcesCfg : GameConfigData
{
    public string id;

    /// <summary>
    /// 用户等级
    /// </summary>
    public int[] grade;

    /// <summary>
    /// 物品经验奖励
    /// </summary>
    public int[][] experience_awards;

    /// <summary>
    /// 道具奖励
    /// </summary>
    public int[][] prop_awards;

    /// <summary>
    /// 货币奖励
    /// </summary>
    public int[][] money_awards;

    /// <summary>
    /// Kept as an int flag, not a bool.
    /// </summary>
    public int is_free;
}
