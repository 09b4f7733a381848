
/// <summary>
/// 跨服战-帮助表
/// LineID : 125
/// </summary>
public class TeamServerWarHelpCfg : GameConfigData
{
    /// <summary>
    /// id
    /// Line:126
    /// </summary>
    public string id;
    /// <summary>
    /// 帮助描述
    /// Line:127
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
