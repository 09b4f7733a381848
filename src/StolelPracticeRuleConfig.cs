
/// <summary>
/// 盗贼陪练规则
/// LineID : 100
/// </summary>
public class StolelPracticeRuleConfig : GameConfigData
{
    /// <summary>
    /// ID
    /// Line:101
    /// </summary>
    public string id;
    /// <summary>
    /// 规则描述
    /// Line:102
    /// </summary>
    public string desc;

    #region 自动从字符串中获取参数

    /// <summary>
    /// Only "desc" is exposed; every other key returns null.
    /// </summary>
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
