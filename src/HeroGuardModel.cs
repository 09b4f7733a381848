/*
 * Holds shared guard-skill state: skill data per role sid, the owned artifices kept as both a list
 * and a dictionary through AddItem and RemoveItem, and a lazily loaded experience table. Helpers
 * check activation conditions, turn experience into a level, and fill artifice slot textures.
 * Other helpers build comma-separated team id strings and add up a role's guard fight value from
 * its level and equipped artifices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroGuardModel : BaseModel
{
    public static HeroGuardModel Inst
    {
        // The instance is looked up through Facade on every access rather than stored here.
        get { return Facade.getModuleModel<HeroGuardController, HeroGuardModel>(); }
    }

    /// <summary>
    /// Keyed by role sid; GetOneHeroFight looks data up by that key.
    /// </summary>
    public Dictionary<string, HeroGuardSkillData> HeroGuardSkillDic = new Dictionary<string, HeroGuardSkillData>();

    private HeroGuardSkillExpConfig _expConfig;
    public HeroGuardSkillExpConfig ExpConfig
    {
        get
        {
            // The experience table is loaded once under key "1" and then reused.
            if (_expConfig == null)
                _expConfig = GameConfig.get<HeroGuardSkillExpConfig>("1");
            return _expConfig;
        }
    }

    public HeroGuardSkillConfig CurRoleGuardSkillCon;

    public List<HeroArtificeData> HadOwnArtifice = new List<HeroArtificeData>();
    public Dictionary<string,HeroArtificeData> HadOwnArtificeDic = new Dictionary<string, HeroArtificeData>();

    private int _maxLv;

    public int MaxLv
    {
        get
        {
            // MaxLv is the highest index of the experience table, so a table of 11 entries gives
            // 10; 0 also means "not yet computed", so a one-entry table is computed again on every
            // read.
            if (_maxLv == 0) _maxLv = ExpConfig.exp.Length - 1;
            return _maxLv;
        }
    }

    /// <summary>
    /// 检测守护兽的单个激活条件是否满足
    /// 1 总战力达到
    /// 2 角色等级达到
    /// 3 角色星级达到
    /// 4 角色品阶达到
    /// </summary>
    public bool IsOneActivedConditionComp(RoleData role, int _type, int condition)
    {
        bool isComp = false;
        // An unknown condition type matches no case and returns false.
        switch (_type)
        {
            case 1:
                isComp = role.Fighting >= condition;
                break;
            case 2:
                isComp = role.Lv >= condition;
                break;
            case 3:
                isComp = role.Star >= condition;
                break;
            case 4:
                isComp = role.Stage >= condition;
                break;
        }
        return isComp;
    }
    /// <summary>
    /// 1 总战力达到
    /// 2 角色等级达到
    /// 3 角色星级达到
    /// 4 角色品阶达到
    /// </summary>
    public bool IsOneActivedConditionComp(RoleData role, string _type,string condition)
    {
        // Both strings go through ToInt before they are checked.
        return IsOneActivedConditionComp(role, _type.ToInt(), condition.ToInt());
    }
    /// <summary>
    /// 激活条件比较
    /// </summary>
    public bool IsActivedConditionComp(RoleData role,HeroGuardSkillConfig con)
    {
        // Each condition is a pair [type, value], and all of them must pass; an empty condition
        // list returns true.
        for (int i = 0; i < con.ActivationCondition.Length; i++)
        {
            if (!IsOneActivedConditionComp(role, con.ActivationCondition[i][0].ToInt(), con.ActivationCondition[i][1].ToInt()))
                return false;
        }
        return true;
    }

    public void ClearAll()
    {
        // Only the per-role skill data is cleared; the owned-artifice list and dictionary are
        // kept.
        HeroGuardSkillDic.Clear();
    }

    /// <summary>
    /// 通过经验获取等级
    /// </summary>
    public int GetLvByExp(int exp)
    {
        // This returns the first index whose threshold is above exp, or the first zero entry; with
        // {10, 30, 60}, an exp of 35 gives 2, and 60 or more gives 0 because the loop ends without
        // a match.
        for (int i = 0; i < ExpConfig.exp.Length; i++)
        {
            if (ExpConfig.exp[i] == 0)
                return i;
            if (ExpConfig.exp[i] > exp)
                return i;
        }
        return 0;
    }
    #region 公用接口
    /// <summary>
    /// 设置守护兽奇物图片
    /// </summary>
    public void SetArtificeItemIcon(Transform tran,string id)
    {
        HeroGuardArtificeConfig con = GameConfig.get<HeroGuardArtificeConfig>(id);
        if (con == null)
            return;
        SetArtificeItemIcon(tran, con);
    }
    public void SetArtificeItemIcon(Transform tran, HeroGuardArtificeConfig con)
    {
        if (tran == null)
            return;
        // Without a config, the slot falls back to background "HeroGuard/bg/1" with no icon and a
        // black tint; child 0 of tran must be the icon texture.
        if (con == null)
        {
            tran.GetComponent<FUITexture>().load("HeroGuard/bg/" + 1);
            tran.GetChild(0).GetComponent<FUITexture>().mainTexture = null;
            //未开启
            tran.GetComponent<FUITexture>().color = new Color(0, 0, 0, 1);
        }
        else
        {
            // The background variant comes from the artifice's stage mapped by
            // GetStagePlusByQuality, and the icon uses the ItemConfig with the same id.
            int plus = GameUtils.GetStagePlusByQuality(con.stage);
            tran.GetComponent<FUITexture>().load("HeroGuard/bg/" + plus);
            //已开启
            tran.GetComponent<FUITexture>().color = new Color(1, 1, 1, 1);
            ItemConfig itemCon = GameConfig.get<ItemConfig>(con.id);
            if (itemCon != null)
                tran.GetChild(0).GetComponent<FUITexture>().load(itemCon.icon);
        }
    }
    public void RemoveItem(string itemid)
    {
        // Removal touches both collections, and the list drops only the first entry with a
        // matching id.
        if (HadOwnArtificeDic.ContainsKey(itemid))
            HadOwnArtificeDic.Remove(itemid);

        HeroArtificeData artificeData = HadOwnArtifice.Find((HeroArtificeData k) => k.id.Equals(itemid));
        if (artificeData != null)
            HadOwnArtifice.Remove(artificeData);
    }
    public void AddItem(ItemData data)
    {
        HeroArtificeData artificeData = new HeroArtificeData();
        artificeData.id = data.sid;
        artificeData.mData = data;
        artificeData.mConfig = GameConfig.get<HeroGuardArtificeConfig>(artificeData.id);

        // The dictionary overwrites an existing entry with the same sid while the list appends, so
        // adding one sid twice leaves two list entries but one dictionary entry.
        HadOwnArtificeDic[data.sid] = artificeData;
        HadOwnArtifice.Add(artificeData);
    }
    #endregion

    /// <summary>
    /// 获取守护兽上阵id
    /// </summary>
    public string GetGuardHero(string[] team, int count)
    {
        // A null team yields count zeros, for example "0,0,0" for a count of 3.
        if (team == null)
        {
            return GetZero(count);
        }

        string heros = "";
        for (int i = 0; i < team.Length;i++ )
        {
            string id = team[i];
            // Empty or null ids become "0", so {"12", null, "7"} becomes "12,0,7".
            if (String.IsNullOrEmpty(id))
                id = "0";
            if (i == team.Length - 1)
                heros += id;
            else
            {
                heros += id + ",";
            }
        }
        // An empty team array builds an empty string and falls back to count zeros.
        if (String.IsNullOrEmpty(heros))
            return GetZero(count);

        return heros;
    }

    private string GetZero(int count)
    {
        string heros = "";
        // A count of 0 or less returns an empty string.
        for (int i = 0; i < count; i++)
        {
           if (i == count - 1)
                heros += "0";
            else
                heros += "0,";
        }

        return heros;
    }

    /// <summary>
    /// 获取单个英雄的战斗力
    /// </summary>
    public int GetOneHeroFight(string sid)
    {
        HeroGuardSkillData data = null;
        if (HeroGuardSkillDic.ContainsKey(sid))
            data = HeroGuardSkillDic[sid];

        if (data == null)
            return 0;

        HeroGuardSkillConfig con = GameConfig.get<HeroGuardSkillConfig>(sid);
        if (con == null)
            return 0;

        // The base fight is read from the config at the current level, and the fight of each
        // equipped artifice with a config is added; missing skill data or config gives 0.
        int fight = con.fight[data.lv];
        foreach (KeyValuePair<int, string> kv in data.artifice)
        {
            HeroGuardArtificeConfig artifice = GameConfig.get<HeroGuardArtificeConfig>(kv.Value);
            if (artifice != null)
                fight += artifice.fight;
        }
        return fight;
    }
}
