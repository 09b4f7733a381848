
/// <summary>
/// 三界战-玩法表
/// LineID : 120
/// </summary>
public class ThreeWorldPlayConfig : GameConfigData
{
    /// <summary>
    /// id
    /// Line:121
    /// </summary>
    public string id;
    /// <summary>
    /// 玩法名称
    /// Line:122
    /// </summary>
    public string name;
    /// <summary>
    /// 规则描述
    /// Line:123
    /// </summary>
    public string desc;

    #region 自动从字符串中获取参数

    /// <summary>
    /// Only "desc" is exposed; other keys give null and do not reach the base Get.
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
