/*
 * Talent point row whose addVal table holds property name and value pairs in its first group. Two
 * lookups search that group by property name: one returns plain numeric values, and the other
 * returns percent values converted to fractions. Both return 0 when addVal is null, empty or has
 * no match.
 */
using UnityEngine;
/// 天赋点属性
public class RoleTalentPointConfig : GameConfigData
{
	public  string id;
	public  int lv; //天赋等级
    public  string name; //名字
    public  int  needLv; //需求主角等级
    public  string[][][] addVal; //附加数值  0为百分比,1为总值
    public  string[]  needCost; //需求消耗 //消耗指定可继承层显示
    /// 取固定值
    /// <param name="porpName"></param>
    /// <returns></returns>
    public float GetAddIntVale(string porpName)
    {
        if (addVal != null)
        {
            // Only addVal[0] is searched, and the first name match whose value has no "%" wins.
            for (int i = 0; addVal.Length > 0 && i < addVal[0].Length; i++)
            {
                if (GameUtils.PropNameEquals(addVal[0][i][0], porpName) && !addVal[0][i][1].Contains("%"))
                {
                    return StringKit.toFloat(addVal[0][i][1]);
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
            // The scan mirrors the plain-value lookup, but it accepts only values containing "%".
            for (int i = 0; addVal.Length > 0 && i < addVal[0].Length; i++)
            {
                strPros = addVal[0][i][1];
                if (GameUtils.PropNameEquals(addVal[0][i][0], porpName) && strPros.Contains("%"))
                {
                    // Drops the last character, taken to be the "%", then divides by 100, so "15%"
                    // becomes 0.15.
                    strPros = strPros.Substring(0, strPros.Length - 1);
                    return StringKit.toFloat(strPros) / 100;
                }
            }
        }
        return 0;
    }
}
