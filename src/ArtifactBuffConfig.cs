//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Skill text and power values, indexed by level minus one.
/// </summary>
public class ArtifactBuffConfig : GameConfigData
{
    ///~1 唯一标识	
	public string id;

    ///~1 技能描述	
	public string desc;

    ///~10 关系到技能描述的属性等级数组	
	public string[] descValue;

    ///~10 战力数组	
	public string[] fightingValue;

    ///~10 觉醒技能描述的属性等级数组	
	public string[] awakeDescValue;

    ///~10 觉醒后战力数值	
	public string[] awakeFightValue;

    /// <summary>
    /// 根据技能等级得到显示的技能描述字段
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public string GetAllDescByLevel(int level)
    {
        // A level of 0 or below shows desc followed by "0" without touching the arrays.
        if (level <= 0)
        {
            return desc + "0";
        }
        // Level n reads descValue[n-1]; e.g. level 3 uses index 2, and levels past the array end
        // throw.
        return desc + descValue[level - 1];
    }

    /// <summary>
    /// 根据技能等级得到显示的的战力
    /// </summary>
    /// <param name="level"> 技能等级 </param>
    /// <returns></returns>
    public string GetFightValueByLevel(int level)
    {
        // Non-positive levels show zero power.
        if (level <= 0) return "0";
        return fightingValue[level - 1];
    }

    /// <summary>
    /// 根据技能等级得到显示的技能描述等级
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public string GetDescValueByLevel(int level)
    {
        // Same level-to-index mapping as above.
        if (level <= 0) return "0";
        return descValue[level - 1];
    }

    /// <summary>
    /// 根据技能突破几次来的到技能觉醒的加成字符，没有觉醒加成返回"0%"
    /// </summary>
    /// <param name="awake"></param>
    /// <returns></returns>
    public string GetAwakeDescValueByTimes(int awake)
    {
        // Zero awakenings shows "0%"; awake n reads index n-1.
        if (awake <= 0) return "0%";

        return awakeDescValue[awake - 1];
    }
    /// <summary>
    /// 根据技能突破几次得到觉醒的技能加成加上頭字符串，没有对应的数值的话只返回头
    /// </summary>
    /// <param name="awake"></param>
    /// <returns></returns>
    public string GetAwakeAllDescValueByTimes(int awake)
    {
        // Prefixes desc, falling back to "0%" when not awakened.
        if (awake <= 0) return desc + "0%";

        return desc + awakeDescValue[awake - 1];
    }

    /// <summary>
    /// 根据技能突破次数得到觉醒后的战力
    /// </summary>
    /// <param name="awake"></param>
    /// <returns></returns>
    public string GetAwakeFightValueByTimes(int awake)
    {
        // Non-positive awake counts show "0" power.
        if (awake <= 0) return "0";
        return awakeFightValue[awake - 1];
    }
}
