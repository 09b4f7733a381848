
/// <summary>
/// 更新预下载
/// LineID : 596
/// </summary>
public class UpdateResConfig : GameConfigData
{
    /// <summary>
    /// 编号
    /// Line:597
    /// </summary>
    public int id;
    /// <summary>
    /// 标题
    /// Line:598
    /// </summary>
    public string title;
    /// <summary>
    /// 小标题
    /// Line:599
    /// </summary>
    public string smallTitle;
    /// <summary>
    /// 步骤内容
    /// Line:600
    /// </summary>
    public string[] items;
}
