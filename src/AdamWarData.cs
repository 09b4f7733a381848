/*
 * Wraps one skill's id and level around its skill config, which the constructor loads by id.
 * Level-based lookups read the config's addArr and expArr key lists. GetAddBy stores the bonus
 * record it finds in mCurrLvAddValue, and both GetAddValue methods sum from that record, so one of
 * the add lookups must run before them.
 */
using System;
using UnityEngine;

/// <summary>
/// 伊甸之战技能数据
/// </summary>
public class AdamWarData
{

    /// <summary>
    /// 技能对应的星级
    /// </summary>
    public int id;
    /// <summary>
    /// 技能等级
    /// </summary>
    public int level;
	/// <summary>
	/// 技能数据基础配置;
	/// </summary>
	public AdamWarSkillConfig baseConfig;

	public AdamWarData(int _id, int _level)
	{
		id = _id;
        level = _level;
		baseConfig = GameConfig.get<AdamWarSkillConfig> (_id.ToString ());
	}

    AdamWarAddConfig mCurrLvAddValue;

    /// <summary>
    /// 获取当前等级的数值加成
    /// </summary>
    /// <returns></returns>
    public AdamWarAddConfig GetCurrentAddConfig()
    {
        return GetAddBy(level);
    }

    public AdamWarAddConfig GetAddBy(int lv)
    {
        if (lv <= 0)
            return null;
        // Levels are 1-based here: level 1 reads addArr[0].
        string key = baseConfig.addArr[lv - 1];
        mCurrLvAddValue = GameConfig.get<AdamWarAddConfig>(key);
        return mCurrLvAddValue;
    }

    /// <summary>
    /// 获取当前等级的经验配置
    /// </summary>
    /// <returns></returns>
    public AdamWarExpConfig GetCurrentExpConfig()
    {
        // expArr[level] holds the entry for going beyond the current level; once level reaches the
        // array length there is none, the same test isMaxLv uses.
        if (level >= baseConfig.expArr.Length)
            return null;
        string key = baseConfig.expArr[level];
        AdamWarExpConfig aduitConfig = GameConfig.get<AdamWarExpConfig>(key);
        return aduitConfig;
    }

    public float GetAddValueInt(string addName)
    {
        float v = 0;
        string[] values;
        string[][] addArr = mCurrLvAddValue.adds;
        for (int i = 0; i < addArr.Length; i++)
        {
            values = addArr[i];
            // Entries are {name, value} pairs; values without a percent sign are summed as flat
            // numbers.
            if (values[0].Equals(addName) && !values[1].Contains("%"))
            {
                v += Utils.StrToFloat(values[1]);
            }
        }
        return v;
    }

    public float GetAddValueFloat(string addName)
    {
        float v = 0;
        string[] values;
        string[][] addArr = mCurrLvAddValue.adds;
        for (int i = 0; i < addArr.Length; i++)
        {
            values = addArr[i];
            if (values[0].Equals(addName) && values[1].Contains("%"))
            {
                // The trailing percent sign is stripped and the total is divided by 100, so
                // entries "5%" and "10%" give 0.15.
                v += Utils.StrToFloat(values[1].Substring(0, values[1].Length - 1));
            }
        }
        return v / 100f;
    }

    /// <summary>
    /// 技能是否已经成为最高级
    /// </summary>
    public bool isMaxLv
    {
        get { return level >= baseConfig.expArr.Length; }
    }

}
