/// <summary>
/// 每日系统红包定时数据
/// </summary>
public class YGSystemRedGiftCfgData
{
    /// <summary>
    /// 红包ID
    /// </summary>
    public int id;
    /// <summary>
    /// 刷出时间
    /// </summary>
    public double startTime;
    /// <summary>
    /// 红包出出时间
    /// </summary>
    public double time;
}
