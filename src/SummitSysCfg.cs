
/// <summary>
/// 巅峰对决系统表
/// LineID : 75
/// </summary>
public class SummitSysCfg : GameConfigData
{
    /// <summary>
    /// key   主键
    /// Line:77
    /// </summary>
    public string id;
    /// <summary>
    /// 整数值
    /// Line:78
    /// </summary>
    public int Num;
    /// <summary>
    /// 单个字符串
    /// Line:79
    /// </summary>
    public string Str;
    /// <summary>
    /// 字符串数组
    /// Line:80
    /// </summary>
    public string[] StrArr;
}
