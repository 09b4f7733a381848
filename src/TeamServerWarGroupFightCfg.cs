
/// <summary>
/// 跨服战分组战规则表
/// LineID : 103
/// </summary>
public class TeamServerWarGroupFightCfg : GameConfigData
{
    /// <summary>
    /// 分组战说明
    /// Line:104
    /// </summary>
    public string id;
    /// <summary>
    /// 规则描述
    /// Line:105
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
