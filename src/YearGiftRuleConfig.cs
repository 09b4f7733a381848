
/// <summary>
/// 年末有礼规则配置表
/// LineID : 146
/// </summary>
public class YearGiftRuleConfig : GameConfigData
{
    /// <summary>
    /// id
    /// Line:147
    /// </summary>
    public string id;
    /// <summary>
    /// 规则描述
    /// Line:148
    /// </summary>
    public string desc;

    #region 自动从字符串中获取参数

    public override string Get(string key)
    {
        switch (key)
        {
            case "desc":
                return desc;
        }
        return null;
    }

    #endregion
}
