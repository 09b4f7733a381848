
/// <summary>
/// 超级狂欢礼包配置
/// LineID : 112
/// </summary>
public class SuperCarnivalPackageConfig : GameConfigData
{
    /// <summary>
    /// 活动天数
    /// Line:113
    /// </summary>
    public string day;
    /// <summary>
    /// 礼包名称
    /// Line:114
    /// </summary>
    public string name;
    /// <summary>
    /// 礼包折扣
    /// Line:115
    /// </summary>
    public int discount;
    /// <summary>
    /// 礼包价格
    /// Line:116
    /// </summary>
    public int rmb;
    /// <summary>
    /// 礼包介绍
    /// Line:117
    /// </summary>
    public string[] desc;
}
