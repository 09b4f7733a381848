
/// <summary>
/// 更新预下载步骤内容
/// LineID : 601
/// </summary>
public class UpdateResItemConfig : GameConfigData
{
    /// <summary>
    /// 编号
    /// Line:602
    /// </summary>
    public int id;
    /// <summary>
    /// 步骤内容
    /// Line:603
    /// </summary>
    public string context;
}
