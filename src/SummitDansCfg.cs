
/// <summary>
/// 巅峰对决段位表
/// LineID : 95
/// </summary>
public class SummitDansCfg : GameConfigData
{
    /// <summary>
    /// 段位id
    /// Line:96
    /// </summary>
    public string id;
    /// <summary>
    /// 段位名称
    /// Line:97
    /// </summary>
    public string Name;
    /// <summary>
    /// 段位组id
    /// Line:98
    /// </summary>
    public int DanGroup;
    /// <summary>
    /// 段位内对应的id
    /// Line:99
    /// </summary>
    public int DanItem;
    /// <summary>
    /// 胜利次数
    /// Line:100
    /// </summary>
    public int WinCount;
    /// <summary>
    /// 大图标
    /// Line:101
    /// </summary>
    public string Icon;
    /// <summary>
    /// 小图标
    /// Line:102
    /// </summary>
    public string littleIcon;
    /// <summary>
    /// 颜色值
    /// Line:103
    /// </summary>
    public float[][] LabelColor;
    /// <summary>
    /// 晋级奖励
    /// Line:104
    /// </summary>
    public int[][] Awards;
    /// <summary>
    /// Daily awards, kept in the same nested item layout as Awards.
    /// </summary>
    public int[][] DayAwards;
}
