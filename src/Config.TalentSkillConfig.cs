/*
 * Talent skill row whose addVal pairs property names with values. Two lookups scan it, one for a
 * plain value and one for a percent value converted to a fraction; both return 0 when addVal is
 * null or nothing matches. GetAddFightValue returns the addFightValue field.
 */
using UnityEngine;

/// <summary>
/// 天赋加成性技能
/// </summary>
public class TalentSkillConfig : GameConfigData
{
    public string id; //id
    public string icon; //图标名字
    public string name; //技能名字
    public string desc; //描述
    
    public string[] needCost;  //需求指定材料
    public string[][] addVal;   //附加数值  [属性名,附加值]
    public string[][] needItems; //配制值需求附加材料
    public int addFightValue;  //附加战斗力
    /// <summary>
    /// 取数值型配置
    /// </summary>
    /// <param name="porpName"></param>
    /// <returns></returns>
    public float GetAddIntVale(string porpName)
    {
        if (addVal != null)
        {
            // Every pair is scanned in order, and the first name match whose value has no "%" is
            // parsed.
            for (int i = 0; i < addVal.Length; i++)
            {
                if (GameUtils.PropNameEquals(addVal[i][0], porpName) && !addVal[i][1].Contains("%"))
                {
                    return StringKit.toFloat(addVal[i][1]);
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 取百分比配置的值
    /// </summary>
    /// <param name="attrTypeConfig"></param>
    /// <returns></returns>
    public float GetAddFloatVale(string porpName)
    {
        if (addVal != null)
        {
            string strPros;
            // Same scan, but it accepts only values containing "%".
            for (int i = 0; i < addVal.Length; i++)
            {
                strPros = addVal[i][1];
                if (GameUtils.PropNameEquals(addVal[i][0], porpName) && strPros.Contains("%"))
                {
                    // Drops the last character, taken to be the "%", then divides by 100, so "8%"
                    // becomes 0.08.
                    strPros = strPros.Substring(0, strPros.Length - 1);
                    return StringKit.toFloat(strPros) / 100;
                }
            }
        }
        return 0;
    }

    public int GetAddFightValue()
    {
        if (addFightValue != null)
        {
            return addFightValue;
        }
        return 0;
    }
}
