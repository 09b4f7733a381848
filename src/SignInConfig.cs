using UnityEngine;

/// <summary>
/// Opening needs both userLevel and userVipLevel. cost is indexed by month offset.
/// </summary>
public class SignInConfig : GameConfigData
{
    /// <summary>
    /// id == 0是默认配置
    /// </summary>
    public string id;

    /// <summary>
    /// 开启条件
    /// </summary>
    public int userLevel;

    /// <summary>
    /// 开启条件
    /// </summary>
    public int userVipLevel;

    /// <summary>
    /// 累积签到的花费0是本月，1是上月
    /// </summary>
    public int[] cost;
}
