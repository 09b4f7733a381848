/// <summary>
/// Strength artifact data.
/// </summary>
public class ArtifactData
{
    /// <summary>
    /// Also the key under which ArtifactStageData.artifactDatas and
    /// ArtifactModel.AddArtifactDataToList match this artifact.
    /// </summary>
    public string sid;                      //神器 ID
    /// <summary>
    /// Looked up from sid in the constructor; CurMaxLv, IsAllPer and the model's checks all read
    /// it.
    /// </summary>
    public ArtifactConfig baseData;
    public int level;                       //神器等级
    public int breakTimes;                  //突破次数
    public int awakenTimes;                 //觉醒次数
    /// <summary>
    /// The level cap for the current break count is the next break's required level while breaks
    /// remain, and the maximum level once every break is done. The result is clamped to
    /// artifactMaxLv. Example: breakNeedLevels {20, 40}, breakMaxTimes 2, artifactMaxLv 60 gives 20
    /// at breakTimes 0, 40 at 1 and 60 at 2. An entry of 80 would also give 60.
    /// </summary>
    public int CurMaxLv 
    {
        get
        {
            int ret = breakTimes < baseData.breakMaxTimes ? baseData.breakNeedLevels[breakTimes] : baseData.artifactMaxLv;
            return ret >= baseData.artifactMaxLv ? baseData.artifactMaxLv : ret;
        }
    }
    /// <summary>
    /// The per-property flat totals, with same-property percentages already applied. The IsAllPer
    /// getter refills this.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, double> DicRealValue = new System.Collections.Generic.Dictionary<string, double>();
    /// <summary>
    /// Percentage fractions (15% is stored as 0.15) for properties that have no flat value. The
    /// IsAllPer getter refills this.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, double> DicRealPerValue = new System.Collections.Generic.Dictionary<string, double>();
    /// <summary>
    /// Reading this getter rebuilds DicRealValue and DicRealPerValue from the current level and
    /// awakening. It returns true when the artifact has no flat value at all.
    /// </summary>
    public bool IsAllPer
    {
        get
        {
            System.Collections.Generic.Dictionary<string, double> lvDic = new System.Collections.Generic.Dictionary<string, double>();
            System.Collections.Generic.Dictionary<string, double> finalDic = new System.Collections.Generic.Dictionary<string, double>();
            System.Collections.Generic.Dictionary<string, double> perDic = new System.Collections.Generic.Dictionary<string, double>();
            // Buff artifacts leave both dictionaries as they were; their effect goes through
            // ArtifactBuffConfig instead.
            if (baseData.isBuff)
                return false;
            // 第一步： 计算等级加成
            string curLvStr = level > 0 ? baseData.realLvEffects[level - 1] : "";
            // realLvEffects is indexed by level - 1, so level 0 has no level effect.
            var lvEffPropConfig = !string.IsNullOrEmpty(curLvStr) ?GameConfig.get<ArtifactPropConfig>(curLvStr) : null;
            string curAwakeStr;
            ArtifactPropConfig awakeEffPropConfig;
            if (lvEffPropConfig != null)
            {
                var lvEffPropArr = lvEffPropConfig.props;
                for (int i = 0; i < lvEffPropArr.Length; i++)
                {
                    // Each props row holds [property name, value text]. A "%" in the text marks a
                    // percentage, stored as a fraction ("15%" becomes 0.15). Repeated properties
                    // are summed.
                    string tmpStr = lvEffPropArr[i][1];
                    if (tmpStr.Contains("%"))
                    {
                        if (perDic.ContainsKey(lvEffPropArr[i][0]))
                        {
                            perDic[lvEffPropArr[i][0]] += Utils.StrToDouble(lvEffPropArr[i][1].Split('%')[0]) / 100;
                        }
                        else
                        {
                            perDic.Add(lvEffPropArr[i][0], Utils.StrToDouble(lvEffPropArr[i][1].Split('%')[0]) / 100);
                        }
                    }
                    else
                    {
                        if (lvDic.ContainsKey(lvEffPropArr[i][0]))
                        {
                            lvDic[lvEffPropArr[i][0]] += Utils.StrToDouble(lvEffPropArr[i][1]);
                        }
                        else
                        {
                            lvDic.Add(lvEffPropArr[i][0], Utils.StrToDouble(lvEffPropArr[i][1]));
                        }
                    }
                }
            }
            // 第三步： 计算觉醒加成
            curAwakeStr = awakenTimes > 0 ? (awakenTimes >= baseData.awakeMaxTimes ? baseData.awakeRealEffects[baseData.awakeMaxTimes - 1] : baseData.awakeRealEffects[awakenTimes - 1]) : "";
            // The awake entry is taken at awakenTimes - 1 and held at the last entry once
            // awakenTimes reaches awakeMaxTimes. Zero awakenings give no awake config.
            awakeEffPropConfig = !string.IsNullOrEmpty(curAwakeStr) ?GameConfig.get<ArtifactPropConfig>(curAwakeStr) : null;
            if (awakeEffPropConfig != null)
            {
                var awakeEffPropArr = awakeEffPropConfig.props;
                for (int i = 0; i < awakeEffPropArr.Length; i++)
                {
                    string tmpStr = awakeEffPropArr[i][1];
                    if (tmpStr.Contains("%"))
                    {
                        //*= (1 + num%) 
                        if (perDic.ContainsKey(awakeEffPropArr[i][0]))
                        {
                            // An awake percentage scales the level percentage instead of adding to
                            // it. Example: a level value of 0.10 with "20%" gives 0.10 × 1.2 =
                            // 0.12. A property with no level percentage takes the awake fraction
                            // as it is.
                            perDic[awakeEffPropArr[i][0]] = perDic[awakeEffPropArr[i][0]] * (1 + Utils.StrToDouble(awakeEffPropArr[i][1].Split('%')[0]) / 100);
                        }
                        else
                        {
                            perDic.Add(awakeEffPropArr[i][0], Utils.StrToDouble(awakeEffPropArr[i][1].Split('%')[0]) / 100);
                        }
                    }
                    else
                    {
                        if (lvDic.ContainsKey(awakeEffPropArr[i][0]))
                        {
                            // Flat awake values add to the flat level values of the same property.
                            lvDic[awakeEffPropArr[i][0]] += Utils.StrToDouble(awakeEffPropArr[i][1]);
                        }
                        else
                        {
                            lvDic.Add(awakeEffPropArr[i][0], Utils.StrToDouble(awakeEffPropArr[i][1]));
                        }
                    }
                }
            }
            foreach (var val in lvDic)
            {
                string key = val.Key;
                if (perDic.ContainsKey(key))
                {
                    double tmpValue = lvDic[key];
                    // Flat values are scaled by the percentage for the same property. For example,
                    // 100 with 0.15 gives 115. Percentages for properties with no flat value are
                    // kept in DicRealPerValue.
                    tmpValue *= 1 + perDic[key];
                    perDic.Remove(key);
                    if (finalDic.ContainsKey(key))
                    {
                        finalDic[key] += tmpValue;
                    }
                    else
                        finalDic.Add(key, tmpValue);
                }
                else
                {
                    finalDic.Add(key, val.Value);
                }
            }
            //计算最终数值 显示最终数值
            if (lvDic.Count > 0)
            {
                // The fields are replaced by the new dictionaries rather than filled in place.
                this.DicRealPerValue = perDic;
                this.DicRealValue = finalDic;
            }
            else
            {
                // With no flat values, the existing DicRealValue object is emptied in place.
                this.DicRealValue.Clear();
                // This is the same perDic instance as the one built above. UpdataArtifactInfo
                // copies it, so other artifacts' values are not added into it.
                this.DicRealPerValue = perDic;
            }
            // True also when neither a level nor an awake config exists, because lvDic stays
            // empty.
            return lvDic.Count <= 0;
        }
    }
    /// <summary>
    /// A new artifact starts at level 0 with no breaks and no awakenings.
    /// </summary>
    public ArtifactData(string id)
    {
        sid = id;
        baseData = GameConfig.get<ArtifactConfig>(id);
        level = 0;
        breakTimes = 0;
        awakenTimes = 0;
    }
}
