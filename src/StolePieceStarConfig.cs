
/// <summary>
/// 碎片臻星表
/// LineID : 29
/// </summary>
public class StolePieceStarConfig : GameConfigData
{
    /// <summary>
    /// id
    /// Line:30
    /// </summary>
    public string id;
    /// <summary>
    /// 碎片星级
    /// Line:31
    /// </summary>
    public int starLevel;
    /// <summary>
    /// 碎片臻星材料
    /// Line:32
    /// </summary>
    public int[][] needTools;
    /// <summary>
    /// 碎片臻星所需银币
    /// Line:33
    /// </summary>
    public int needGold;
    /// <summary>
    /// 百分比形式属性提升
    /// Line:34
    /// </summary>
    public string[][] percentProp;
    /// <summary>
    /// 固定属性提升
    /// Line:35
    /// </summary>
    public string[][] fixProp;
    /// <summary>
    /// 降星所需元宝数
    /// Line:36
    /// </summary>
    public int downStarNeedRMB;
}
