/// <summary>
/// key must match a function key for limitLv to apply.
/// </summary>
public class FuctionOpenLimitConfig : GameConfigData
{
    /// <summary>
    /// 功能的对应的key-(FunctionConfig.json)
    /// </summary>
    public string key;
    /// <summary>
    /// 解除限制的等级
    /// </summary>
    public int limitLv;
}
