
/// <summary>
/// 巅峰对决--帮助表
/// LineID : 112
/// </summary>
public class SummitHelpCfg : GameConfigData
{
    /// <summary>
    /// id
    /// Line:113
    /// </summary>
    public string id;
    /// <summary>
    /// 帮助描述
    /// Line:114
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
