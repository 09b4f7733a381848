/*
 * Pairs an integer VIP level with its VIP experience value.
 */
using UnityEngine;
/// <summary>
/// 此表是所有vip的基础配置表
/// </summary>
public class UserVipExpConfig : GameConfigData
{
    public int userVipLevel;

    public int vipExp;
}
