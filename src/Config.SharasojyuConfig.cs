using System;
using UnityEngine;

/// <summary>
/// 上洛配置
/// </summary>
public class SharasojyuConfig : GameConfigData, IVariableCfg
{
    public string ID;    // 关卡ID
    public int Level;
    public string ConditionDescription;     // 关卡条件描述
    public string icon;
    public string itemId;   //丰收数量 道具id
	public float base_fighting;  //基础战力 恩怨值
	public float base_resource; //基础饱食度

    public string parameter; //公式参数

    public float[] ExpYield;    // 每300秒获得的经验

    public int LvLimit;     // 关卡要求 玩家等级

    public int isShow;  //是否是固定显示

    /// <summary>
    /// 根据等级
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public float getExpByLv(int lv)
    {
        lv = Math.Min(lv-1, ExpYield.Length-1);

        return ExpYield[lv];
    }

    /// <summary>
    /// Lets the row be re-keyed through IVariableCfg.
    /// </summary>
    public void ChangeId(string sid)
    {
        ID = sid;
    }

}
