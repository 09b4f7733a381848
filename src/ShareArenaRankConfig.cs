/// <summary>
/// Dialogue texts for this rank, one for each direction of overtaking.
/// </summary>
public class ShareArenaRankConfig : GameConfigData
{
    /// <summary>
    /// 排名
    /// </summary>
    public int rank;

    /// <summary>
    /// 自己超越比自己排名好的人
    /// </summary>
    public string selfDialog;
    /// <summary>
    /// 别人超越自己
    /// </summary>
    public string otherDialog;
}
