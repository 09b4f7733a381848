
/// <summary>
/// 限时招募规则表
/// LineID : 162
/// </summary>
public class TimeLimitRuleConfig : GameConfigData
{
    /// <summary>
    /// id
    /// Line:163
    /// </summary>
    public string id;
    /// <summary>
    /// 规则
    /// Line:164
    /// </summary>
    public string rules;
}
