
/// <summary>
/// 盗贼强化表
/// LineID : 58
/// </summary>
public class StoleStrengthenConfig : GameConfigData
{
    /// <summary>
    /// 强化等级
    /// Line:59
    /// </summary>
    public string lv;
    /// <summary>
    /// 强化所需盗贼悸动经验
    /// Line:60
    /// </summary>
    public int needExp;
    /// <summary>
    /// 阶层限制
    /// Line:61
    /// </summary>
    public int stageLimit;

    #region 自动从字符串中获取参数

    /// <summary>
    /// Unlike other configs, unknown keys return null instead of going to the base Get.
    /// </summary>
    public override string Get(string key)
    {
        switch (key)
        {
            case "needExp":
                return needExp.ToString();
            case "lv":
                return lv;
        }
        return null;
    }

    #endregion
}
