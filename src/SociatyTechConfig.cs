
/// <summary>
/// 商会科技等级表
/// LineID : 139
/// </summary>
public class SociatyTechConfig : GameConfigData
{
    /// <summary>
    /// 商会科技等级
    /// Line:140
    /// </summary>
    public string id;
    /// <summary>
    /// 研究需要经验
    /// Line:141
    /// </summary>
    public int[] exp;

    #region 自动从字符串中获取参数

    /// <summary>
    /// Maps the keys "lv" and "needExp" to fields; other keys fall back to the base lookup.
    /// "needExp" yields the array's element values joined with commas.
    /// </summary>
    public override string Get(string key)
    {
        switch (key)
        {
            case "lv":
                return id.ToString();
            case "needExp":
                return string.Join(",", exp);
        }
        return base.Get(key);
    }

    #endregion
}
