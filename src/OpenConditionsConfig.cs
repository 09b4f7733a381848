using UnityEngine;

/// <summary>
///terms
///        id为 id,
///        [
///            [roleSidArray,包含的角色sid],
///            [bornMapSid,角色地图）
///            [serverTime],开服时间]
///        ],
///        tip：提示信息
///        help:描述信息（因为主城资源星星有问题  所以 复用 新手指南打开程序序号 ）
///        showTip :  显示具体的条件的提示
/// </summary>
public class OpenConditionsConfig : GameConfigData
{
    public string id;
    /// <summary>
    /// Each inner array is one condition: its kind first, then its values.
    /// </summary>
    public string[][] conditions;
    public string tip;
    public string showTip;
	public string help;
}
