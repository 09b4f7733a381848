
/// <summary>
/// 碎片开启条件表
/// LineID : 21
/// </summary>
public class StolePieceConfig : GameConfigData
{
    /// <summary>
    /// 碎片激活SID
    /// Line:22
    /// </summary>
    public string stolePieceId;
    /// <summary>
    /// 碎片激活道具SID
    /// Line:23
    /// </summary>
    public string itemId;
    /// <summary>
    /// 碎片激活道具数量
    /// Line:24
    /// </summary>
    public int itemCount;
    /// <summary>
    /// 碎片激活道具图标
    /// Line:25
    /// </summary>
    public string icon;
    /// <summary>
    /// 碎片激活道具名称
    /// Line:26
    /// </summary>
    public string name;
    /// <summary>
    /// 碎片激活道具金币数
    /// Line:27
    /// </summary>
    public int goldCount;
    /// <summary>
    /// 星级对属性的变化
    /// Line:28
    /// </summary>
    public string[][] originPar;
}
