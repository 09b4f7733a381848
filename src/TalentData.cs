/// <summary>
/// 单个天赋点数据
/// </summary>
public class TalentPointData
{
    public TalentPointData(string _id, int _lv, int _maxLv, int _index, int _layer)
    {
        sid = _id;
        lv = _lv;
        index = _index;
        MaxLv = _maxLv;
        layer = _layer;
    }
    public string sid;
    public int lv;
    public int index;
    public int layer;
    public int MaxLv { get; private set; }

    public bool isMax
    {
        // Exact equality is required, so a level above MaxLv does not count as max.
        get { return MaxLv == lv; }
    }

    public RoleTalentPointConfig GetPointConfig(int lv)
    {
        // Levels outside 1..MaxLv return null. The key is sid followed by the level, so sid "101"
        // at level 2 gives "1012".
        if (lv <= 0 || lv > MaxLv) return null;

        return GameConfig.get<RoleTalentPointConfig>(sid + lv);
    }

    public RoleTalentPointExpConfig GetPointExpConfig(string roleSid, int lv)
    {
        if (lv <= 0 || lv > MaxLv) return null;

        // The key joins roleSid, layer, index and level as text. For example, roleSid "A", layer
        // 2, index 3 and level 1 give "A231".
        return GameConfig.get<RoleTalentPointExpConfig>(roleSid + layer + index + lv);
    }
}

/// <summary>
/// 天赋层数据类
/// </summary>
public class TalentTierData
{
    public TalentTierData(string _id, string _roleSid, bool _active)
    {
        sid = _id;
        roleSid = _roleSid;
        isActivieSkill = _active;

        // The tier config key is roleSid followed by this tier's sid.
        baseConfig = GameConfig.get<RoleTalentTierConfig>(roleSid + _id);
        skillConfig = GameConfig.get<TalentSkillConfig>(baseConfig.newSkillId);
        string[][] pointSids = baseConfig.talentPoints;

        talentPointList = new System.Collections.Generic.List<TalentPointData>();
        for (int i = 0; i < pointSids.Length; ++i)
        {
            // In each talentPoints row, element 0 is the point sid and element 1 is its max level.
            // Points start at level 0 with a 1-based index.
            talentPointList.Add(new TalentPointData(pointSids[i][0], 0, pointSids[i][1].toInt(), i + 1, baseConfig.layer));
        }
    }

    /// <summary>角色recruitId+ 天赋层(index) 组成
    /// 例如英雄id = "100000041" index=5 ，那么roleSid = "1000000015"（格式 怪物：id*10 + index ， 角色：recruitId*10 + index）
    /// </summary>
    public string roleSid;
    /// <summary>天赋层的sid 为天赋层的第几层</summary>
    public string sid;
    public bool isActivieSkill;
    public System.Collections.Generic.List<TalentPointData> talentPointList;
    public RoleTalentTierConfig baseConfig;
    public TalentSkillConfig skillConfig;

    //特殊层用到 已经激活的构造
    public TalentTierData(bool _active, string _id, string _roleSid)
    {
        sid = _id;
        roleSid = _roleSid;
        isActivieSkill = _active;

        baseConfig = GameConfig.get<RoleTalentTierConfig>(roleSid + _id);
        skillConfig = GameConfig.get<TalentSkillConfig>(baseConfig.newSkillId);
        string[][] pointSids = baseConfig.talentPoints;

        talentPointList = new System.Collections.Generic.List<TalentPointData>();
        for (int i = 0; i < pointSids.Length; ++i)
        {
            // Both level and max level take the configured max, so a tier built this way already
            // reports IsMax as true.
            talentPointList.Add(new TalentPointData(pointSids[i][0], pointSids[i][1].toInt(), pointSids[i][1].toInt(), i + 1, baseConfig.layer));
        }
    }
    public void SetTalentPoint(string sid, int lv)
    {
        TalentPointData point = GetTalentPoint(sid);
        if (point != null)
        {
            // Only the first point with this sid is updated. An unknown sid is logged and changes
            // nothing.
            point.lv = lv;
        }
        else
        {
            Log.l("=================>>后台下发错误的天赋点ID："+sid);
        }
    }
    public TalentPointData GetTalentPoint(string sid)
    {
        // Returns the first point whose sid matches, or null.
        return talentPointList.Find((k) => k.sid.Equals(sid));
    }
    public bool IsMax()
    {
        // A tier with no points counts as maxed.
        for (int i = 0; i < talentPointList.Count; ++i)
        {
            if (!talentPointList[i].isMax)
                return false;
        }

        return true;
    }

    /// <summary>
    /// 查看其他天赋点有没有等级
    /// </summary>
    /// <param name="pointSid">选中的天赋点sid</param>
    /// <returns>true 表示有等级</returns>
    public bool CheckOtherPointLevelNull(string pointSid)
    {
        int pointSidLv = 0;
        bool hasLv = false;
        if (talentPointList.Count > 0)
        {
            for (int i = 0; i < talentPointList.Count; ++i)
            {
                if (!talentPointList[i].sid.Equals(pointSid))
                {
                    if (talentPointList[i].lv > 0)
                    {
                        hasLv = true;
                    }
                }
                else
                {
                    pointSidLv = talentPointList[i].lv;
                }
            }
        }

        // True only when the selected point has a level and some other point also has one. Levels
        // A=1, B=0 with A selected give false, and A=1, B=2 give true; a sid not in the list gives
        // false.
        return hasLv && pointSidLv > 0;
    }
}
