/*
 * Builds and holds the per-role microcosm state (nebulae with their star lives, and feel regions)
 * from four config tables, overlays server data onto it, and answers the eligibility and red-dot
 * questions the UI asks. The constructor creates a RoleMicrocosmData for every role in the role
 * table. RefreshData or Rebirth then mark nebulae, star lives and feel regions as active or
 * illuminated and copy feel-region progress. UpdateMicrocosmProp then rebuilds the per-role
 * property caches that GetMicrocosmAddProp reads. The feel-region upgrade checks all derive levels
 * from cumulative evolution experience and the current stage. The one-key planners simulate
 * repeated upgrades on a cloned feel region and never touch the stored one.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
//小宇宙界面数据

public class MicrocosmModel : BaseModel, IIconTips
{
    #region 初始       

    /// <summary>
    /// Null until assigned from outside; GetIndex reads it by position, so its order is the order
    /// in which the heroes appear.
    /// </summary>
    private List<MicrocosmHero> _heroArray;//microcosm界面上的英雄列表
    private int _heroIndex = 0;//microcosm当前英雄index
    public bool IsClick = false;
    /// <summary>
    /// Keyed by heroCfg.id, with one entry per row of the role microcosm table, filled once by the
    /// constructor. Rebirth replaces an entry and ClearOneHeroData removes one. Most methods index
    /// it directly with a role id and throw KeyNotFoundException for a role that has no entry.
    /// </summary>
    private Dictionary<string, RoleMicrocosmData> _roleMicDic;

    /// <summary>
    /// The four tables are read once in the constructor. Their indexers are used with ids taken
    /// from other config rows, so a dangling id throws KeyNotFoundException while data is being
    /// built.
    /// </summary>
    private Dictionary<string, ConfigData> roleMicConfig;       //microcosm的配表数据
    private Dictionary<string, ConfigData> nebulaConfig;       //microcosm的nebula配表数据
    private Dictionary<string, ConfigData> starLifeConfig;       //microcosm的starlife配表数据
    private Dictionary<string, ConfigData> feelRegionConfig;   //microcosm的感域配表数据

    public FeelRegionData CurrentFeelRegionData = null;
    public NebulaData CurrentNebulaData = null;
    public bool IsShowDianEffect = false;
    public string ActiveNebulaId = "";
    public object[] OpenStarLifeArgs = null;

    public MicrocosmModel()
    {
        // The tables must be assigned before BuildRoleMicDic runs, because it reads all four of
        // them.
        roleMicConfig = GameConfig.getConfig<RoleMicrocosmConfig>();
        nebulaConfig = GameConfig.getConfig<NebulaConfig>();
        starLifeConfig = GameConfig.getConfig<StarLifeConfig>();
        feelRegionConfig = GameConfig.getConfig<FeelRegionConfig>();
        _roleMicDic = BuildRoleMicDic();
    }

    /// <summary>
    /// Per-role sums of illuminated star-life property awards, keyed first by role id and then by
    /// property name. Fixed values go here and percent values go in the dictionary below. Filled by
    /// UpdateNebulaAddProp and read by GetMicrocosmAddProp.
    /// </summary>
    private Dictionary<string, Dictionary<string, double>> m_propDic_starLife = new Dictionary<string, Dictionary<string, double>>(); //星云的属性
    private Dictionary<string, Dictionary<string, double>> m_propPercentDic_starLife = new Dictionary<string, Dictionary<string, double>>(); //星云的属性
    //感域属性缓存，感域属性可直接缓存，星云属性是开启一个提示缓存
    private Dictionary<string, Dictionary<string, double>> m_propDic_Feel = new Dictionary<string, Dictionary<string, double>>(); //感域的属性
    /// <summary>
    /// Per-role feel-region bonuses, computed in fight mode by UpdateFeelRegionFightData. This code
    /// always adds the fixed and percent dictionaries for a role together, and the create-or-clear
    /// test relies on that pairing.
    /// </summary>
    private Dictionary<string, Dictionary<string, double>> m_propPercentDic_Feel = new Dictionary<string, Dictionary<string, double>>(); //感域的属性

    #endregion

    //刷新角色的小宇宙信息
    public void RefreshData(MicrocosmRoleData micRoleData, bool isRebirth = false)
    {
        // A rebirth rebuilds the role's data from config before the server data is applied.
        // Without it the overlay only adds to the existing state, because nothing below ever sets
        // Active, Illume or Enable back to false.
        if (isRebirth)
            Rebirth(micRoleData.RoleSid);
        // A null payload, or a role with no entry, skips the overlay entirely. The property
        // recalculation at the end still runs.
        if (micRoleData != null && RoleMicDic.ContainsKey(micRoleData.RoleSid))
        {
            string roleSid = micRoleData.RoleSid;
            //星云
            if (micRoleData.StarLife != null && micRoleData.StarLife.Count > 0)
            {
                for (int i = 0; i < micRoleData.StarLife.Count; i++)
                {
                    Dictionary<string, object> dic = micRoleData.StarLife[i];
                    // Each server entry must hold a "nid" and a "sidArr" that is a List<string>.
                    // The cast throws InvalidCastException if sidArr has any other runtime type.
                    string nid = dic["nid"].ToString();
                    List<string> sidArr = (List<string>)dic["sidArr"];
                    for (int k = 0; k < RoleMicDic[roleSid].NebulaDatas.Count; k++)
                    {
                        if (nid.Equals(RoleMicDic[roleSid].NebulaDatas[k].Id))
                        {
                            if (sidArr.Count > 0)
                            {
                                RoleMicDic[roleSid].NebulaDatas[k].Active = true;
                                // A nebula counts as illuminated only when the server lists as
                                // many star lives as its config has ssids. For example, 6
                                // configured and 6 listed sets Illume; 5 listed leaves it only
                                // Active.
                                if (((NebulaConfig)nebulaConfig[nid]).ssids.Length == sidArr.Count)
                                {
                                    RoleMicDic[roleSid].NebulaDatas[k].Illume = true;
                                }
                            }

                            for (int m = 0; m < sidArr.Count; m++)
                            {
                                // A dictionary is rebuilt from the nebula's star lives for each
                                // listed id. An id that is not in this nebula throws
                                // KeyNotFoundException, and a repeated star-life Id throws
                                // ArgumentException.
                                RoleMicDic[roleSid].NebulaDatas[k].StarLifeDatas.ToDictionary(d => d.Id)[sidArr[m]].Illume = true;
                            }
                        }
                    }
                }

                //判断该激活哪个星云上
                NebulaData nextNebulaData = GetNextNebulaData(roleSid);
                // After the overlay, the nebula picked by GetNextNebulaData (the first one not
                // illuminated, or else the last) is made active, so the next one the player can
                // work on is always unlocked.
                for (int n = 0; n < RoleMicDic[roleSid].NebulaDatas.Count; n++)
                {
                    if (RoleMicDic[roleSid].NebulaDatas[n].Id.Equals(nextNebulaData.Id))
                    {
                        RoleMicDic[roleSid].NebulaDatas[n].Active = true;
                    }
                }
            }
            else
            {
                // A role with no server star-life data starts with only the first nebula and its
                // first star life active. The list order comes from the config enumeration in
                // CreatInitData/BuildRoleMicDic.
                if (RoleMicDic[roleSid].NebulaDatas.Count > 0)
                {
                    RoleMicDic[roleSid].NebulaDatas[0].Active = true;
                    if (RoleMicDic[roleSid].NebulaDatas[0].StarLifeDatas.Count > 0)
                    {
                        RoleMicDic[roleSid].NebulaDatas[0].StarLifeDatas[0].Active = true;
                    }
                }
            }


            //感域  
            if (micRoleData.FeelRegion != null)
            {

                // Feel regions are refreshed only when the server sent a FeelRegion map, even an
                // empty one. With an empty map the conditions are still evaluated, but no progress
                // values are copied.
                for (int i = 0; i < RoleMicDic[roleSid].FeelRegionDatas.Count; i++)
                {
                    FeelRegionData feelData = RoleMicDic[roleSid].FeelRegionDatas[i];

                    //条件检测
                    for (int del = 0; del < feelData.baseData.conditions.Length; del++)
                    {
                        // Every condition nebula is looked up, but only the one at the last
                        // position can set Enable. For conditions [A, B], the region is enabled if
                        // B is illuminated, whatever the state of A. Enable is only ever set here,
                        // never cleared.
                        NebulaData nebData = GetNebulaDataById(feelData.baseData.conditions[del], roleSid);
                        if (nebData != null)
                        {
                            if (del == feelData.baseData.conditions.Length - 1)
                            {
                                if (nebData.Illume)
                                {
                                    feelData.Enable = true;
                                }
                            }
                        }
                    }

                    // A region that is missing from the server map keeps whatever exp, outburst
                    // level and stage it already had.
                    if (micRoleData.FeelRegion.ContainsKey(feelData.baseData.id))
                    {
                        feelData.evolutionExp = micRoleData.FeelRegion[feelData.baseData.id].evolutionExp;
                        feelData.outburstLv = micRoleData.FeelRegion[feelData.baseData.id].outburstLv;
                        feelData.stage = micRoleData.FeelRegion[feelData.baseData.id].stage;
                    }
                }
            }
        }

        // Runs for every call, so that both property caches match the state that was just applied.
        UpdateMicrocosmProp(micRoleData.RoleSid);
    }

    //角色重生
    public void Rebirth(string sid)
    {
        // Only the feel-region cache is rebuilt here. The star-life cache for this role keeps its
        // old sums until UpdateNebulaAddProp runs, which RefreshData does right after calling
        // Rebirth.
        if (RoleMicDic.ContainsKey(sid))
            RoleMicDic.Remove(sid);
        RoleMicDic[sid] = CreatInitData(sid);

        UpdateFeelRegionFightData(sid);
    }
    //初始化角色的小宇宙信息
    private RoleMicrocosmData CreatInitData(string sid)
    {
        // Throws KeyNotFoundException if sid is not a key of the role microcosm table.
        RoleMicrocosmConfig heroCfg = (RoleMicrocosmConfig)roleMicConfig[sid];
        RoleMicrocosmData roleMiroData = new RoleMicrocosmData(heroCfg);
        //星云
        foreach (KeyValuePair<string, ConfigData> item in nebulaConfig)
        {
            NebulaConfig neb = item.Value as NebulaConfig;
            // The outer loop walks the nebula table and the inner loop walks nids. NebulaDatas
            // therefore follows the table's enumeration order rather than the order of nids, and
            // an id that appears twice in nids adds the nebula twice.
            for (int i = 0; i < heroCfg.nids.Length; i++)
            {
                if (neb.id.Equals(heroCfg.nids[i]))
                {
                    NebulaData nebulaData = new NebulaData(neb);

                    //这个是该星云最初激活点的位置位于第几个星魂
                    int pos = 0;

                    // Star lives keep the ssids order of their nebula's config, which is the order
                    // GetNextStarSoulData and CheckHeroFirstNebulaIllume depend on.
                    int ssidsLength = nebulaData.Ssids.Length;
                    for (int j = 0; j < ssidsLength; j++)
                    {
                        string ssid = nebulaData.Ssids[j];
                        StarLifeData starLifeData = new StarLifeData((StarLifeConfig)starLifeConfig[ssid]);

                        //将初始化位置写入
                        if (j == 0)
                        {
                            // Only the first star life sets pos: its Pos string loses its last
                            // three characters and the rest is parsed as an int. Substring throws
                            // if Pos is shorter than three characters, and int.Parse throws
                            // FormatException if the rest is not numeric.
                            pos = int.Parse(starLifeData.Pos.Substring(0, starLifeData.Pos.Length - 3));
                        }

                        nebulaData.StarLifeDatas.Add(starLifeData);
                    }

                    // StarLifeTemp keeps the parsed starting position, or stays 0 if the nebula
                    // has no ssids.
                    nebulaData.StarLifeTemp = pos;
                    roleMiroData.NebulaDatas.Add(nebulaData);
                }
            }
        }

        //感域
        foreach (KeyValuePair<string, ConfigData> item in feelRegionConfig)
        {
            FeelRegionConfig feel = item.Value as FeelRegionConfig;
            // Uses the same table-outer, ids-inner pattern as the nebulae, so FeelRegionDatas
            // follows the feel-region table order and a repeated fid adds the region twice.
            for (int i = 0; i < heroCfg.fids.Length; i++)
            {
                if (feel.id.Equals(heroCfg.fids[i]))
                {
                    FeelRegionData fData = new FeelRegionData(feel);
                    roleMiroData.FeelRegionDatas.Add(fData);
                }
            }
        }

        return roleMiroData;
    }

    //初始化小宇宙界面上的Data数据
    private Dictionary<string, RoleMicrocosmData> BuildRoleMicDic()
    {

        // Builds each role with the same steps as CreatInitData. Entries are keyed by heroCfg.id
        // rather than by the table key, and Add throws ArgumentException if two rows share an id.
        Dictionary<string, RoleMicrocosmData> roleMicDic = new Dictionary<string, RoleMicrocosmData>();
        foreach (KeyValuePair<string, ConfigData> items in roleMicConfig)
        {
            RoleMicrocosmConfig heroCfg = items.Value as RoleMicrocosmConfig;
            RoleMicrocosmData roleMiroData = new RoleMicrocosmData(heroCfg);

            //星云
            foreach (KeyValuePair<string, ConfigData> item in nebulaConfig)
            {
                NebulaConfig neb = item.Value as NebulaConfig;
                for (int i = 0; i < heroCfg.nids.Length; i++)
                {
                    if (neb.id.Equals(heroCfg.nids[i]))
                    {
                        NebulaData nebulaData = new NebulaData(neb);

                        //这个是该星云最初激活点的位置位于第几个星魂
                        int pos = 0;

                        int ssidsLength = nebulaData.Ssids.Length;
                        for (int j = 0; j < ssidsLength; j++)
                        {
                            string ssid = nebulaData.Ssids[j];
                            StarLifeData starLifeData = new StarLifeData((StarLifeConfig)starLifeConfig[ssid]);

                            //将初始化位置写入
                            if (j == 0)
                            {
                                pos = int.Parse(starLifeData.Pos.Substring(0, starLifeData.Pos.Length - 3));
                            }

                            nebulaData.StarLifeDatas.Add(starLifeData);
                        }

                        nebulaData.StarLifeTemp = pos;
                        roleMiroData.NebulaDatas.Add(nebulaData);
                    }
                }
            }

            //感域
            foreach (KeyValuePair<string, ConfigData> item in feelRegionConfig)
            {
                FeelRegionConfig feel = item.Value as FeelRegionConfig;
                for (int i = 0; i < heroCfg.fids.Length; i++)
                {
                    if (feel.id.Equals(heroCfg.fids[i]))
                    {
                        FeelRegionData fData = new FeelRegionData(feel);
                        roleMiroData.FeelRegionDatas.Add(fData);
                    }
                }
            }

            roleMicDic.Add(heroCfg.id, roleMiroData);
        }

        return roleMicDic;
    }

    #region Get / Set
    public List<MicrocosmHero> HeroArray
    {
        get { return _heroArray; }
        set { _heroArray = value; }
    }

    public int HeroIndex
    {
        get { return _heroIndex; }
        set { _heroIndex = value; }
    }

    public Dictionary<string, RoleMicrocosmData> RoleMicDic { get { return _roleMicDic; } set { _roleMicDic = value; } }
    #endregion

    /// <summary>
    /// Looks up the module's registered instance through Facade on every access instead of caching
    /// it here.
    /// </summary>
    public static MicrocosmModel inst
    {
        get
        {
            return Facade.getModuleModel<MicrocosmController, MicrocosmModel>();
        }
    }

    /// <summary>
    /// Pairs a hero id with either a scene Transform or its RoleData, depending on which
    /// constructor is used; the other field stays null.
    /// </summary>
    public class MicrocosmHero
    {
        public string id;
        public Transform trans;
        public RoleData hero;

        public MicrocosmHero()
        {

        }

        public MicrocosmHero(string _id, Transform _trans)
        {
            id = _id;
            trans = _trans;
        }

        public MicrocosmHero(string _id, RoleData _hero)
        {
            id = _id;
            hero = _hero;
        }
    }

    //区别刷新界面使用
    public int GetIndex(string id)
    {
        // Linear search by id. A missing id returns 0, which cannot be told apart from the first
        // hero's index.
        for (int i = 0; i < HeroArray.Count; i++)
        {
            if (id.Equals(HeroArray[i].id))
            {
                return i;
            }
        }

        return 0;
    }

    #region Nebula

    //获得下一个开启的星云
    public NebulaData GetNextNebulaData(string sid)
    {
        // Returns the first nebula that is not yet illuminated. When all are illuminated it
        // returns the last one. A role with no nebulae throws at the fallback index.
        int len = RoleMicDic[sid].NebulaDatas.Count;
        for (int i = 0; i < len; i++)
        {
            // Both halves of this test require !Illume, so Active plays no part in the result.
            if ((!RoleMicDic[sid].NebulaDatas[i].Active && !RoleMicDic[sid].NebulaDatas[i].Illume) || (RoleMicDic[sid].NebulaDatas[i].Active && !RoleMicDic[sid].NebulaDatas[i].Illume))
            {
                return RoleMicDic[sid].NebulaDatas[i];
            }
        }

        return RoleMicDic[sid].NebulaDatas[RoleMicDic[sid].NebulaDatas.Count - 1];
    }

    /// <summary>
    /// Activates only the first nebula whose id matches and then returns. A nebula that is already
    /// active is left as it is.
    /// </summary>
    public void ActiovNebula(string sid, string nid)
    {
        for (int i = 0; i < RoleMicDic[sid].NebulaDatas.Count; i++)
        {
            if (RoleMicDic[sid].NebulaDatas[i].Id.Equals(nid))
            {
                if (!RoleMicDic[sid].NebulaDatas[i].Active)
                {
                    RoleMicDic[sid].NebulaDatas[i].Active = true;
                }
                return;
            }
        }
    }

    /// <summary>
    /// Illumination needs the nebula to be active first. Otherwise an error is logged and nothing
    /// changes. Unlike IllumeStarSoul, this does not recompute the property caches.
    /// </summary>
    public void IllumeNebula(string sid, string nid)
    {
        for (int i = 0; i < RoleMicDic[sid].NebulaDatas.Count; i++)
        {
            if (RoleMicDic[sid].NebulaDatas[i].Id.Equals(nid))
            {
                if (RoleMicDic[sid].NebulaDatas[i].Active)
                {
                    RoleMicDic[sid].NebulaDatas[i].Illume = true;
                }
                else
                {
                    Debug.LogError(RoleMicDic[sid].NebulaDatas[i].Name + " 星云没有启用不能激活!");
                }
                return;
            }
        }
    }

    #endregion

    #region StarLife

    /// <summary>
    /// Walks nebulae and star lives in list order and returns the first star life that is not
    /// illuminated, whatever its Active flag is. When every star life is illuminated it falls back
    /// to the last star life of the last nebula.
    /// </summary>
    public StarLifeData GetNextStarSoulData(string sid)
    {
        for (int i = 0; i < RoleMicDic[sid].NebulaDatas.Count; i++)
        {
            for (int j = 0; j < RoleMicDic[sid].NebulaDatas[i].StarLifeDatas.Count; j++)
            {
                StarLifeData starSoul = RoleMicDic[sid].NebulaDatas[i].StarLifeDatas[j];
                if ((!starSoul.Active && !starSoul.Illume) || (starSoul.Active && !starSoul.Illume))
                {
                    return starSoul;
                }
            }
        }

        int last = RoleMicDic[sid].NebulaDatas[RoleMicDic[sid].NebulaDatas.Count - 1].StarLifeDatas.Count - 1;
        return RoleMicDic[sid].NebulaDatas[RoleMicDic[sid].NebulaDatas.Count - 1].StarLifeDatas[last];
    }

    /// <summary>
    /// The break only leaves the inner loop, so the search continues in later nebulae and would
    /// activate a matching star life there too.
    /// </summary>
    public void ActiovStarLife(string sid, string ssid)
    {
        for (int i = 0; i < RoleMicDic[sid].NebulaDatas.Count; i++)
        {
            for (int j = 0; j < RoleMicDic[sid].NebulaDatas[i].StarLifeDatas.Count; j++)
            {
                if (RoleMicDic[sid].NebulaDatas[i].StarLifeDatas[j].Id.Equals(ssid))
                {
                    if (!RoleMicDic[sid].NebulaDatas[i].StarLifeDatas[j].Active)
                    {
                        RoleMicDic[sid].NebulaDatas[i].StarLifeDatas[j].Active = true;
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Illuminates the star life only if it is already active, and then refreshes both property
    /// caches for the role. An inactive star life only logs an error.
    /// </summary>
    public void IllumeStarSoul(string sid, string ssid)
    {
        for (int i = 0; i < RoleMicDic[sid].NebulaDatas.Count; i++)
        {
            for (int j = 0; j < RoleMicDic[sid].NebulaDatas[i].StarLifeDatas.Count; j++)
            {
                if (RoleMicDic[sid].NebulaDatas[i].StarLifeDatas[j].Id.Equals(ssid))
                {
                    if (RoleMicDic[sid].NebulaDatas[i].StarLifeDatas[j].Active)
                    {
                        RoleMicDic[sid].NebulaDatas[i].StarLifeDatas[j].Illume = true;
                        UpdateMicrocosmProp(sid);
                    }
                    else
                    {
                        Debug.LogError(RoleMicDic[sid].NebulaDatas[i].StarLifeDatas[j].Name + " 星命没有启用不能激活!");
                    }
                    break;
                }
            }
        }
    }

    #endregion

    #region FeelRegion
    /// <summary>
    /// True if any region that is not yet enabled has the nebula at the last position of its
    /// conditions illuminated. Conditions that cannot be resolved are logged, and the scan goes on.
    /// </summary>
    public bool CheckActiveFeelRegionData(string sid)
    {
        bool flag = false;
        for (int i = 0; i < RoleMicDic[sid].FeelRegionDatas.Count; i++)
        {
            if (!RoleMicDic[sid].FeelRegionDatas[i].Enable)
            {
                for (int del = 0; del < RoleMicDic[sid].FeelRegionDatas[i].baseData.conditions.Length; del++)
                {
                    NebulaData nebData = GetNebulaDataById(RoleMicDic[sid].FeelRegionDatas[i].baseData.conditions[del], sid);
                    if (nebData != null)
                    {
                        if (del == RoleMicDic[sid].FeelRegionDatas[i].baseData.conditions.Length - 1)
                        {
                            if (nebData.Illume)
                            {
                                flag = true;
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError(RoleMicDic[sid].FeelRegionDatas[i].baseData.id + " 感域找不到星云： " + RoleMicDic[sid].FeelRegionDatas[i].baseData.conditions[del]);
                    }
                }
            }
        }

        return flag;
    }

    //是否符合点亮感域
    public bool CheckActiveFeelRegionDataEnable(string sid, string fid)
    {
        // Same test as CheckActiveFeelRegionData, but limited to the region whose id is fid. A
        // region that is already enabled, or an unknown fid, gives false.
        bool flag = false;
        for (int i = 0; i < RoleMicDic[sid].FeelRegionDatas.Count; i++)
        {
            if (!RoleMicDic[sid].FeelRegionDatas[i].Enable && fid.Equals(RoleMicDic[sid].FeelRegionDatas[i].baseData.id))
            {
                for (int del = 0; del < RoleMicDic[sid].FeelRegionDatas[i].baseData.conditions.Length; del++)
                {
                    NebulaData nebData = GetNebulaDataById(RoleMicDic[sid].FeelRegionDatas[i].baseData.conditions[del], sid);
                    if (nebData != null)
                    {
                        if (del == RoleMicDic[sid].FeelRegionDatas[i].baseData.conditions.Length - 1)
                        {
                            if (nebData.Illume)
                            {
                                flag = true;
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError(RoleMicDic[sid].FeelRegionDatas[i].baseData.id + " 感域找不到星云： " + RoleMicDic[sid].FeelRegionDatas[i].baseData.conditions[del]);
                    }
                }
            }
        }

        return flag;
    }

    /// <summary>
    /// Enables the first region matching fid and stops. Its conditions are not checked here.
    /// </summary>
    public void ActiveFeelRegion(string sid, string fid)
    {
        for (int i = 0; i < RoleMicDic[sid].FeelRegionDatas.Count; i++)
        {
            if (RoleMicDic[sid].FeelRegionDatas[i].baseData.id.Equals(fid))
            {
                if (!RoleMicDic[sid].FeelRegionDatas[i].Enable)
                {
                    RoleMicDic[sid].FeelRegionDatas[i].Enable = true;
                }
                return;
            }
        }
    }
    #endregion

    //检测合成是否材料够
    public bool CheckCounsume(string[][] consumes, Dictionary<string, ItemData> currentConsumes = null)
    {
        // Each row is [type, item id, count], and only rows whose type parses to 1 are checked;
        // other types always pass. currentConsumes holds amounts already reserved, so having 10
        // with 4 reserved and needing 7 gives 6 < 7, which is false. An item that is not in the
        // bag fails at once.
        bool flag = true;

        if (consumes.Length == 0)
        {
            return true;
        }

        for (int i = 0; i < consumes.Length; i++)
        {
            if (int.Parse(consumes[i][0]) == 1)
            {
                string itemSid = consumes[i][1];
                int itemCount = int.Parse(consumes[i][2]);
                ItemData itemData = BagModel.inst.GetItemBySid(itemSid);
                if (itemData != null)
                {
                    int haveCount = itemData.count;
                    if (currentConsumes != null && currentConsumes.ContainsKey(itemSid))
                    {
                        haveCount -= currentConsumes[itemSid].count;
                    }
                    if (haveCount < itemCount)
                    {
                        flag = false;
                        break;
                    }
                }
                else
                {
                    flag = false;
                    break;
                }
            }
        }
        return flag;
    }

    #region 工具方法
    //找到星云数据
    public NebulaData GetNebulaDataById(string nid, string sid)
    {
        // Returns null for an unknown nebula id but throws for an unknown role sid.
        for (int i = 0; i < RoleMicDic[sid].NebulaDatas.Count; i++)
        {
            if (RoleMicDic[sid].NebulaDatas[i].Id.Equals(nid))
            {
                return RoleMicDic[sid].NebulaDatas[i];
            }
        }

        return null;
    }

    public FeelRegionData GetFeelDataById(string fid, string sid)
    {
        for (int feel = 0; feel < RoleMicDic[sid].FeelRegionDatas.Count; feel++)
        {
            if (RoleMicDic[sid].FeelRegionDatas[feel].baseData.id.Equals(fid))
            {
                return RoleMicDic[sid].FeelRegionDatas[feel];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the id of the first nebula containing the star life lifeId, or null if none has it.
    /// </summary>
    public string GetNebulaIdByStarLifeId(string sid, string lifeId)
    {
        for (int nid = 0; nid < RoleMicDic[sid].NebulaDatas.Count; nid++)
        {
            for (int slid = 0; slid < RoleMicDic[sid].NebulaDatas[nid].StarLifeDatas.Count; slid++)
            {
                if (lifeId.Equals(RoleMicDic[sid].NebulaDatas[nid].StarLifeDatas[slid].Id))
                {
                    return RoleMicDic[sid].NebulaDatas[nid].Id;
                }
            }
        }
        return null;
    }

    //已点亮的星云个数
    public int GetHeroNebulaIllumeCount(string sid)
    {
        // Counts only nebulae whose Illume flag is set; active ones do not count.
        int count = 0;
        for (int nid = 0; nid < RoleMicDic[sid].NebulaDatas.Count; nid++)
        {
            if (RoleMicDic[sid].NebulaDatas[nid].Illume)
            {
                count++;
            }
        }
        return count;
    }

    //是否有已启用的星云
    public bool CheckHeroNebulaCanIllume(string sid)
    {
        // True as soon as any nebula of the role is active, whether or not it is illuminated.
        for (int nid = 0; nid < RoleMicDic[sid].NebulaDatas.Count; nid++)
        {
            if (RoleMicDic[sid].NebulaDatas[nid].Active)
            {
                return true;
            }
        }
        return false;
    }

    //第一个星云的第一个星命是否点亮
    public bool CheckHeroFirstNebulaIllume(string sid)
    {
        // Effectively reads NebulaDatas[0].StarLifeDatas[0].Illume and returns false if either
        // list is empty.
        bool flag = false;
        for (int nid = 0; nid < RoleMicDic[sid].NebulaDatas.Count; nid++)
        {
            if (nid == 0)
            {
                for (int slid = 0; slid < RoleMicDic[sid].NebulaDatas[nid].StarLifeDatas.Count; slid++)
                {
                    if (slid == 0)
                    {
                        flag = RoleMicDic[sid].NebulaDatas[nid].StarLifeDatas[slid].Illume;
                        break;
                    }
                }
            }
        }
        return flag;
    }



    //是否有需要点亮的星魂
    public bool CheckHeroStarLifeIllume(string sid)
    {
        // Only the first nebula that is active but not illuminated and sits at an index below 9 is
        // examined. The method returns false right after checking that nebula's star lives,
        // without looking at later nebulae.
        for (int nid = 0; nid < RoleMicDic[sid].NebulaDatas.Count; nid++)
        {
            if (RoleMicDic[sid].NebulaDatas[nid].Illume == false && RoleMicDic[sid].NebulaDatas[nid].Active && nid < 9)
            {
                //角色等级  
                for (int slid = 0; slid < RoleMicDic[sid].NebulaDatas[nid].StarLifeDatas.Count; slid++)
                {
                    // A star life needs attention when it is not illuminated, the role's level is
                    // at least its MaxLv, and the player's StarSoul is not below its AssestNum
                    // cost.
                    if (RoleMicDic[sid].NebulaDatas[nid].StarLifeDatas[slid].Illume == false &&
                        BagModel.inst.GetRoleDataBySid(sid).Lv >= RoleMicDic[sid].NebulaDatas[nid].StarLifeDatas[slid].MaxLv &&
                        !(UserInfoModel.inst.StarSoul < Utils.StrToInt(RoleMicDic[sid].NebulaDatas[nid].StarLifeDatas[slid].AssestNum)))
                    {
                        //红点处理
                        return true;
                    }
                }
                return false;
            }
        }
        return false;
    }

    //检测星云数量是否足够点亮
    public bool CheckHeroIllumeCount(int heroCount, int nebCount)
    {
        // For example, heroCount 2 and nebCount 3 is true when at least two bag roles each have
        // three or more illuminated nebulae.
        int count = GetAllHeroIllumeCount(nebCount);
        return count >= heroCount;
    }

    //返回指定星云数量个数
    public int GetAllHeroIllumeCount(int nebCount)
    {
        int count = 0;
        // Each bag role must have an entry in RoleMicDic, because GetHeroNebulaIllumeCount indexes
        // it directly.
        for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            RoleData role = BagModel.inst.RoleDataList[i];
            if (GetHeroNebulaIllumeCount(role.Sid) >= nebCount)
            {
                count++;
            }
        }
        return count;
    }

    //检测感域点亮个数是否足够
    public bool CheckHeroFeelUpstageCount(int feelCount, int stage)
    {
        int count = GetFeelUpstageHeroCount(stage);
        return count >= feelCount;
    }

    //返回感域点亮个数
    public int GetFeelUpstageHeroCount(int stage)
    {
        // Counts feel regions rather than roles. A single role with two regions at or above the
        // stage adds 2.
        int count = 0;
        for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            RoleData role = BagModel.inst.RoleDataList[i];
            for (int j = 0; j < RoleMicDic[role.Sid].FeelRegionDatas.Count; j++)
            {
                FeelRegionData feel = RoleMicDic[role.Sid].FeelRegionDatas[j];
                if (feel.stage >= stage)
                {
                    count++;
                }
            }
        }

        return count;
    }

    /// <summary>
    /// With no args it gives the global microcosm red dot. Otherwise args[0] is the role sid and
    /// args[1] is the feel-region id, and both are required. The result is 1 for show and 0 for
    /// hide.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        int num = 0;
        if (args.Length == 0)
        {
            num = CheckMicrocosmsIsRed() ? 1 : 0;
        }
        else
        {
            num = CheckHeroFeelRegionCanActive(args[0].ToString(), args[1].ToString()) ? 1 : 0;
        }
        return num;
    }

    //点亮红点
    public bool CheckMicrocosmsIsRed()
    {
        // Scans bag roles until one can raise a feel-region stage or do an outburst. Unlike the
        // sid overload, this does not check whether the feature is open.
        bool flag = false;

        List<RoleData> Datas = BagModel.inst.RoleDataList;
        int len = Datas.Count;
        for (int i = 0; i < len; i++)
        {
            RoleData item = Datas[i];
            if (item != null)
            {

                flag = ChechFeelCanUpStage(item.Sid);

                if (!flag)
                {
                    flag = CheckFeelCanOutburst(item.Sid);
                }

                if (flag)
                    break;
            }
        }
        return flag;
    }

    public bool CheckMicrocosmsIsRed(string sid)
    {
        // The per-role red dot is suppressed entirely while the microcosm page feature is not
        // open.
        if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.MicrocosmoPage, null, null))
            return false;
        bool flag = ChechFeelCanUpStage(sid);
        if (!flag)
            flag = CheckFeelCanOutburst(sid);
        return flag;
    }


    //该位置感域是否需要提示
    public bool CheckHeroFeelRegionCanActive(string sid, string fid)
    {
        // Only the region with id fid is tested: first for a stage increase, then for an outburst.
        bool flag = false;
        for (int i = 0; i < RoleMicDic[sid].FeelRegionDatas.Count; i++)
        {
            FeelRegionData item = RoleMicDic[sid].FeelRegionDatas[i];
            if (fid.Equals(item.baseData.id))
            {
                flag = ChechFeelCanUpStage(item);
                if (!flag)
                {
                    flag = CheckFeelCanOutburst(item, sid);
                }

                if (flag)
                    break;
            }
        }
        return flag;
    }

    //是否弹琐
    public bool IsVisible()
    {
        return true;
    }

    //清除单个角色的小宇宙数据
    public void ClearOneHeroData(string sid)
    {
        // Removes only the role's data. Its property cache entries stay behind, and any later
        // RoleMicDic[sid] lookup throws until Rebirth or a rebuild adds the role back.
        if (_roleMicDic.ContainsKey(sid))
            _roleMicDic.Remove(sid);
    }

    #endregion

    #region 感域强化
    //感域最高等级
    public int GetFeelEvoFinalMaxLv(FeelRegionData feel)
    {
        // The final evolution level is the lv of the last id in the region's evolutions list.
        string finalEvo = feel.baseData.evolutions[feel.baseData.evolutions.Length - 1];
        return GameConfig.get<FeelRegionEvolutionConfig>(finalEvo).lv;
    }
    //感域最高等级
    public bool CheckFeelEvoFinalMaxLv(FeelRegionData feel)
    {
        // True once the derived current level reaches that final lv. GetCurrentFeelEvoLv also caps
        // by stage, so this can only become true once the stage cap allows the final level.
        string finalEvo = feel.baseData.evolutions[feel.baseData.evolutions.Length - 1];
        int finalLv = GameConfig.get<FeelRegionEvolutionConfig>(finalEvo).lv;
        int currentLv = GetCurrentFeelEvoLv(feel);
        return currentLv >= finalLv;
    }
    //取得品阶最大强化等级
    public int GetFeelEvoMaxLvByStage(FeelRegionData feel)
    {
        // Each stage number is the key of a condition row, and evoMax is the highest evolution
        // level that stage allows. A missing row logs an error and returns 0.
        if (!GameConfig.contains<FeelRegionEvolutionConditionConfig>(feel.stage.ToString()))
        {
            Log.error("感觉强化条件未配置,stage: " + feel.stage);
            return 0;
        }

        FeelRegionEvolutionConditionConfig conditionCfg = GameConfig.get<FeelRegionEvolutionConditionConfig>(feel.stage.ToString());

        return conditionCfg.evoMax;
    }

    public int GetFeelEvoMaxLvByStage(string stage)
    {
        // Treats a null config result as "not configured", logs it, and returns 0.
        FeelRegionEvolutionConditionConfig conditionCfg = GameConfig.get<FeelRegionEvolutionConditionConfig>(stage);
        if (conditionCfg == null)
        {
            Log.error("感觉进化条件未配置");
            return 0;
        }

        return conditionCfg.evoMax;
    }

    //检测是否可以达到最大等级
    public bool CheckFeelCanEvoMax(FeelRegionData feel)
    {
        // Finds the level the current exp reaches. The first threshold above the exp gives its own
        // lv, and an exact hit gives the next lv (or the lv itself for the last entry). With
        // needExp 100/250/450 and lv 1/2/3, exp 150 gives 2 and exp 250 gives 3.
        int toMaxLv = 0;
        int evoCount = feel.baseData.evolutions.Length;
        int evoExp = feel.evolutionExp;
        for (int i = 0; i < evoCount; i++)
        {
            FeelRegionEvolutionConfig cfg = FightPropertyConfigManager.instance.FeelRegionEvolutionConfig[feel.baseData.evolutions[i]];
            if (cfg.needExp > evoExp)
            {
                toMaxLv = cfg.lv;
                break;
            }
            else if (cfg.needExp == evoExp)
            {
                if (i == evoCount - 1)
                {
                    toMaxLv = cfg.lv;
                }
                else
                {
                    toMaxLv = cfg.lv + 1;
                    break;
                }
            }
            else
            {
                if (i == evoCount - 1)
                    toMaxLv = cfg.lv;
            }
        }

        // Reaching the final level counts as maxed, whatever the stage.
        int finalMaxLv = GetFeelEvoFinalMaxLv(feel);
        if (finalMaxLv <= toMaxLv)
        {
            return true;
        }

        // Otherwise it counts as maxed only if it reaches the stage cap. For example, toMaxLv 2
        // with evoMax 2 is true, and with evoMax 3 it is false.
        int pinjieLv = GetFeelEvoMaxLvByStage(feel);
        if (toMaxLv < pinjieLv)
        {
            return false;
        }

        return true;
    }

    //获得该强化当前的等级
    public int GetCurrentFeelEvoLv(FeelRegionData feel)
    {
        // With needExp 100/250/450 and lv 1/2/3, exp 0 gives 1, exp 150 gives 2, and exp 250 gives
        // 3 (the i = 2 step overrides the exact-hit result of i = 1). Exp 500 gives 3, through the
        // "beyond the last threshold" branch.
        int currentLv = 0;
        for (int i = 0; i < feel.baseData.evolutions.Length; i++)
        {
            FeelRegionEvolutionConfig cfg = GameConfig.get<FeelRegionEvolutionConfig>(feel.baseData.evolutions[i]);
            if (i > 0)
            {
                FeelRegionEvolutionConfig lastCfg = GameConfig.get<FeelRegionEvolutionConfig>(feel.baseData.evolutions[i - 1]);
                if (cfg.needExp > feel.evolutionExp && feel.evolutionExp >= lastCfg.needExp)
                {
                    currentLv = cfg.lv;
                }
                else if (cfg.needExp == feel.evolutionExp)
                {
                    currentLv = lastCfg.lv;
                }
                else
                {
                    if (i == feel.baseData.evolutions.Length - 1 && currentLv == 0 && cfg.needExp < feel.evolutionExp)
                    {
                        //当前界别已经超过最大界别
                        currentLv = cfg.lv;
                    }
                }
            }
            else
            {
                if (cfg.needExp > feel.evolutionExp)
                {
                    currentLv = cfg.lv;
                }
            }
        }

        // Clamped first to the final configured level and then to the stage's evoMax. A stage with
        // no config row gives evoMax 0 and forces the level to 0.
        int finalMaxLv = GetFeelEvoFinalMaxLv(feel);
        if (currentLv >= finalMaxLv)
        {
            currentLv = finalMaxLv;
        }

        int pinjieLv = GetFeelEvoMaxLvByStage(feel);
        if (currentLv > pinjieLv)
            currentLv = pinjieLv;


        return currentLv;
    }

    //获取当前等级配置文件经验总值
    public int GetCurrentLvCfgTotalExp(FeelRegionData feel, int currentLv)
    {
        // Returns the needExp of the entry whose lv is currentLv - 1, which is the cumulative exp
        // at which the previous level ended. For example, currentLv 3 gives 250 with the
        // thresholds above. If no entry has that lv, the result is 0.
        int totalExp = 0;
        for (int i = 0; i < feel.baseData.evolutions.Length; i++)
        {
            FeelRegionEvolutionConfig cfg = GameConfig.get<FeelRegionEvolutionConfig>(feel.baseData.evolutions[i]);
            if (cfg.lv == currentLv - 1)
            {
                totalExp = cfg.needExp;
            }
        }
        return totalExp;
    }

    private FeelRegionEvolutionConfig GetFeelEvoCfgByLv(FeelRegionData feel)
    {
        // The stage cap is applied only while the level is below the final level.
        int lv = GetCurrentFeelEvoLv(feel);
        int finalMaxLv = GetFeelEvoFinalMaxLv(feel);
        int pinjieLv = lv;
        if (lv < finalMaxLv)
        {
            pinjieLv = GetFeelEvoMaxLvByStage(feel);
        }

        int realLv = lv > pinjieLv ? pinjieLv : lv;
        // The capped level is used directly as the index into evolutions, so level 2 reads
        // evolutions[2].
        return GameConfig.get<FeelRegionEvolutionConfig>(feel.baseData.evolutions[realLv]);
    }

    //获得当前强化界别
    public FeelRegionEvolutionConfig GetCurrentFeelEvoCfg(FeelRegionData feel)
    {
        // Uses the same threshold walk as GetCurrentFeelEvoLv but returns the config row without
        // any caps. When exp is beyond every threshold and nothing matched earlier, it returns the
        // row before the last one. With all rows skipped it can return null.
        FeelRegionEvolutionConfig currentEvo = null;
        for (int i = 0; i < feel.baseData.evolutions.Length; i++)
        {
            FeelRegionEvolutionConfig cfg = GameConfig.get<FeelRegionEvolutionConfig>(feel.baseData.evolutions[i]);
            if (i > 0)
            {
                FeelRegionEvolutionConfig lastCfg = GameConfig.get<FeelRegionEvolutionConfig>(feel.baseData.evolutions[i - 1]);
                if (cfg.needExp > feel.evolutionExp && feel.evolutionExp >= lastCfg.needExp)
                {
                    currentEvo = cfg;
                }
                else if (cfg.needExp == feel.evolutionExp)
                {
                    currentEvo = lastCfg;
                }
                else
                {
                    if (i == feel.baseData.evolutions.Length - 1 && currentEvo == null && cfg.needExp < feel.evolutionExp)
                    {
                        //当前界别已经超过最大界别
                        currentEvo = lastCfg;
                    }
                }
            }
            else
            {
                if (cfg.needExp > feel.evolutionExp)
                {
                    currentEvo = cfg;
                }
            }
        }

        return currentEvo;
    }

    public FeelRegionEvolutionConfig GetNextFeelEvoCfg(FeelRegionEvolutionConfig currentEvo, FeelRegionData feel)
    {
        // Once the current row's lv reaches the stage cap, the current row is returned, so callers
        // see no next step until the stage rises.
        int pinjieLv = GetFeelEvoMaxLvByStage(feel);
        if (currentEvo.lv >= pinjieLv)
        {
            return currentEvo;
        }
        else
        {
            int nextLv = currentEvo.lv + 1;
            // Returns the row whose lv equals current lv + 1, or the current row if no row has
            // that lv.
            for (int i = 0; i < feel.baseData.evolutions.Length; i++)
            {
                FeelRegionEvolutionConfig cfg = GameConfig.get<FeelRegionEvolutionConfig>(feel.baseData.evolutions[i]);
                if (cfg.lv == nextLv)
                {
                    return cfg;
                }
            }
            return currentEvo;
        }
    }

    public void EvoRefresh(string sid, FeelRegionData fData)
    {
        // Copies only evolutionExp into the stored region with the same id. This refresh,
        // UpStageRefresh and OutburstRefresh all leave the property caches alone.
        for (int i = 0; i < RoleMicDic[sid].FeelRegionDatas.Count; i++)
        {
            FeelRegionData feel = RoleMicDic[sid].FeelRegionDatas[i];
            if (fData.baseData.id.Equals(feel.baseData.id))
            {
                feel.evolutionExp = fData.evolutionExp;
                return;
            }
        }
    }
    #endregion

    #region 感域强化一键提升

    int GetFeelEvoToMaxExp(FeelRegionData feel)
    {
        // Target exp is the needExp of the last row when the stage cap covers the last index;
        // otherwise it is the row at pinjieLv - 1. A cap of 0 means no target. For example, 3
        // rows, cap 1 and exp 40 against evolutions[0].needExp 100 gives 60.
        int pinjieLv = GetFeelEvoMaxLvByStage(feel);
        FeelRegionEvolutionConfig cfg = null;
        if (pinjieLv >= feel.baseData.evolutions.Length - 1)
        {
            cfg = GameConfig.get<FeelRegionEvolutionConfig>(feel.baseData.evolutions[feel.baseData.evolutions.Length - 1]);
        }
        else
        {
            if (pinjieLv > 0)
            {
                cfg = GameConfig.get<FeelRegionEvolutionConfig>(feel.baseData.evolutions[pinjieLv - 1]);
            }
            else
            {
                return 0;
            }
        }

        // The result can be negative when exp already exceeds the target.
        return cfg.needExp - feel.evolutionExp;
    }

    public Dictionary<string, ItemData> GetOneKeyEvoItems(FeelRegionData feel, out int totalMoney, out int addTotalExp)
    {
        totalMoney = 0;
        // This overload plans against the whole bag and the player's money of type money. It does
        // not subtract reserved items and does not undo the step that overshoots.
        int toMaxExp = GetFeelEvoToMaxExp(feel);  //计算提升到最大等级所需要的经验


        Dictionary<string, ItemData> consumeItems = new Dictionary<string, ItemData>();
        addTotalExp = 0;
        List<ItemData> allEvoItemDatas = new List<ItemData>();
        for (int i = 0; i < feel.baseData.evolutionItems.Length; i++)
        {
            string id = feel.baseData.evolutionItems[i];
            ItemData item = BagModel.inst.GetItemBySid(id);
            if (item != null)
            {
                allEvoItemDatas.Add(item);
            }
        }
        // Items are sorted by ascending exp per unit, so low-value items are used up first.
        allEvoItemDatas.Sort((x, y) => x.baseData.exp.CompareTo(y.baseData.exp));
        for (int i = 0; i < allEvoItemDatas.Count; i++)
        {
            ItemData item = allEvoItemDatas[i];

            // Stacks with more than one unit are taken one unit at a time and return as soon as a
            // limit is hit. An item whose count is not above 1 is taken exactly once.
            if (item.count > 1)
            {
                for (int j = 0; j < item.count; j++)
                {
                    addTotalExp += item.baseData.exp;
                    totalMoney += item.baseData.needCoin;

                    if (consumeItems.ContainsKey(item.sid))
                    {
                        consumeItems[item.sid].count++;
                    }
                    else
                    {
                        ItemData cil = new ItemData(item.sid);
                        cil.count++;
                        consumeItems.Add(cil.sid, cil);
                    }

                    // Stops once the exp target is reached or the planned coin cost reaches the
                    // player's money. The unit that crossed the limit stays in the plan, and at
                    // least one unit is always taken before this test runs.
                    if (addTotalExp >= toMaxExp || totalMoney >= UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.money))
                    {
                        return consumeItems;
                    }
                }
            }
            else
            {
                addTotalExp += item.baseData.exp;
                totalMoney += item.baseData.needCoin;

                if (consumeItems.ContainsKey(item.sid))
                {
                    consumeItems[item.sid].count++;
                }
                else
                {
                    ItemData cil = new ItemData(item.sid);
                    cil.count++;
                    consumeItems.Add(cil.sid, cil);
                }

                if (addTotalExp >= toMaxExp || totalMoney >= UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.money))
                {
                    break;
                }
            }
        }
        return consumeItems;
    }

    //检测该英雄的感域是否可以提升
    public bool CheckFeelCanEvo(string sid)
    {
        // True for the first enabled region that is below its evolution cap and whose greedy plan
        // is non-empty and affordable with Gold.
        for (int i = 0; i < RoleMicDic[sid].FeelRegionDatas.Count; i++)
        {
            FeelRegionData feelCfg = RoleMicDic[sid].FeelRegionDatas[i];
            if (!CheckFeelCanEvoMax(feelCfg) && feelCfg.Enable)
            {
                int tempMoney = 0;
                int addExp = 0;
                Dictionary<string, ItemData> consumeItems = GetOneKeyEvoItems(feelCfg, out tempMoney, out addExp);
                // The plan itself stops at the player's money, but this compares its total cost
                // against Gold, which is a separate accessor.
                if (UserInfoModel.inst.Gold >= tempMoney && consumeItems.Count > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckFeelCanEvo(FeelRegionData feel)
    {
        if (!CheckFeelCanEvoMax(feel) && feel.Enable)
        {
            int tempMoney = 0;
            int addExp = 0;
            Dictionary<string, ItemData> consumeItems = GetOneKeyEvoItems(feel, out tempMoney, out addExp);
            if (UserInfoModel.inst.Gold >= tempMoney && consumeItems.Count > 0)
            {
                return true;
            }

        }

        return false;
    }
    #endregion

    #region 感域品阶提升

    //检测是否品阶提升到最大
    public bool CheckFeelUpStageMax(FeelRegionData feel)
    {
        // Stages are indices into upStages. With 5 entries the stages run 0 to 4, and stage 4 or
        // above counts as max.
        if (feel.stage >= feel.baseData.upStages.Length - 1)
        {
            return true;
        }

        return false;
    }

    public bool CheckFeelStageFinalMaxByStage(int stage, FeelRegionData feel)
    {
        if (stage >= feel.baseData.upStages.Length - 1)
        {
            return true;
        }

        return false;
    }

    public FeelRegionUpStageConfig GetCurrentUpStageCfg(FeelRegionData feel)
    {
        // Returns the row for the current stage, or null with an error when the stage is past the
        // last index.
        if (feel.stage > feel.baseData.upStages.Length - 1)
        {
            Log.error("感觉品阶超过最大品阶");
            return null;
        }

        string sid = feel.baseData.upStages[feel.stage];

        return GameConfig.get<FeelRegionUpStageConfig>(sid);
    }

    public FeelRegionUpStageConfig GetNextUpStageCfg(FeelRegionData feel)
    {
        if (feel.stage > feel.baseData.upStages.Length)
        {
            Log.error("感觉品阶超过最大品阶");
            return null;
        }

        string sid = string.Empty;

        // At the final stage the "next" row is the current one, so level checks against it compare
        // with the current stage's roleLv.
        if (feel.stage == feel.baseData.upStages.Length - 1)
        {
            sid = feel.baseData.upStages[feel.stage];
        }
        else
        {
            sid = feel.baseData.upStages[feel.stage + 1];
        }

        return GameConfig.get<FeelRegionUpStageConfig>(sid);
    }

    /// <summary>
    /// Copies stage and evolutionExp together, since a stage increase is applied along with the exp
    /// it came with.
    /// </summary>
    public void UpStageRefresh(string sid, FeelRegionData fData)
    {
        for (int i = 0; i < RoleMicDic[sid].FeelRegionDatas.Count; i++)
        {
            FeelRegionData feel = RoleMicDic[sid].FeelRegionDatas[i];
            if (fData.baseData.id.Equals(feel.baseData.id))
            {
                feel.stage = fData.stage;
                feel.evolutionExp = fData.evolutionExp;
                return;
            }
        }
    }

    /// <summary>
    /// Uses the role's own level against the next stage's roleLv. Money and items come from the
    /// current stage row, which holds the cost of leaving that stage. The region must be enabled,
    /// not at max stage, and evolution-maxed.
    /// </summary>
    public bool ChechFeelCanUpStage(string sid)
    {
        RoleData roleData = BagModel.inst.GetRoleDataBySid(sid);
        for (int i = 0; i < RoleMicDic[sid].FeelRegionDatas.Count; i++)
        {
            FeelRegionData feel = RoleMicDic[sid].FeelRegionDatas[i];
            if (!CheckFeelUpStageMax(feel) && feel.Enable && CheckFeelCanEvoMax(feel))
            {
                FeelRegionUpStageConfig currentUpStageCfg = GetCurrentUpStageCfg(feel);
                FeelRegionUpStageConfig nextUpStageCfg = GetNextUpStageCfg(feel);
                if ((roleData.Lv >= nextUpStageCfg.roleLv
                    && UserInfoModel.inst.Gold >= currentUpStageCfg.needMoney
                    && CheckCounsume(currentUpStageCfg.needItems)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    //检测是否可以提升
    public bool ChechFeelCanUpStage(FeelRegionData feel)
    {
        // This overload compares the player's level (UserInfoModel.inst.Lv), not the role's level,
        // against roleLv.
        if (!CheckFeelCanEvoMax(feel))
        {
            return false;
        }

        if (!CheckFeelUpStageMax(feel) && feel.Enable)
        {
            FeelRegionUpStageConfig currentUpStageCfg = GetCurrentUpStageCfg(feel);
            FeelRegionUpStageConfig nextUpStageCfg = GetNextUpStageCfg(feel);
            if ((UserInfoModel.inst.Lv >= nextUpStageCfg.roleLv
                && UserInfoModel.inst.Gold >= currentUpStageCfg.needMoney
                && CheckCounsume(currentUpStageCfg.needItems)))
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region 感域觉醒

    /// <summary>
    /// Copies only outburstLv into the stored region with the same id.
    /// </summary>
    public void OutburstRefresh(string sid, FeelRegionData fData)
    {
        for (int i = 0; i < RoleMicDic[sid].FeelRegionDatas.Count; i++)
        {
            FeelRegionData feel = RoleMicDic[sid].FeelRegionDatas[i];
            if (fData.baseData.id.Equals(feel.baseData.id))
            {
                feel.outburstLv = fData.outburstLv;
                return;
            }
        }
    }

    //检测是否超过觉醒最大等级
    public bool CheckFeelOutburstMax(FeelRegionData feel)
    {
        // maxTime is the number of outbursts; outburstLv at or above it means none are left.
        if (feel.outburstLv >= feel.baseData.maxTime)
        {
            return true;
        }

        return false;
    }

    //获取当前index;
    public int GetCurrentOutburstIndex(FeelRegionData feel)
    {
        // Index of the outburst already reached: lv 0 gives 0, lv 3 gives 2, and at max, with
        // maxTime 5 and lv 5, it gives 4.
        if (feel.outburstLv >= feel.baseData.maxTime)
        {
            return feel.outburstLv - 1;
        }
        else
        {
            int currentOutburstIndex = feel.outburstLv > 0 ? feel.outburstLv - 1 : feel.outburstLv;
            return currentOutburstIndex;
        }
    }

    /// <summary>
    /// Index of the next outburst to buy. With maxTime 5, lv 2 gives 2 (the third entry), and at
    /// max it repeats the last index, 4.
    /// </summary>
    public int GetNextOutburstIndex(FeelRegionData feel)
    {
        if (feel.outburstLv >= feel.baseData.maxTime)
        {
            return feel.outburstLv - 1;
        }

        return feel.outburstLv;
    }


    //检测英雄是否可以提升
    public bool CheckFeelCanOutburst(string sid)
    {
        // A role missing from the bag cannot do an outburst. The role's AddQualifications picks
        // which consume row of the region applies.
        RoleData heroData = BagModel.inst.GetRoleDataBySid(sid);

        if (heroData == null) return false;

        for (int i = 0; i < RoleMicDic[sid].FeelRegionDatas.Count; i++)
        {
            FeelRegionData feelCfg = RoleMicDic[sid].FeelRegionDatas[i];
            if (feelCfg.outburstLv < feelCfg.baseData.maxTime && feelCfg.Enable)
            {
                int index = GetNextOutburstIndex(feelCfg);
                //先检测钱
                if (UserInfoModel.inst.Gold >= feelCfg.baseData.needMoney[index])
                {
                    // Money is checked first, then the item rows of the consume config at the same
                    // index.
                    FeelRegionConsumeConfig consumeCfg = GameConfig.get<FeelRegionConsumeConfig>(feelCfg.baseData.consume[heroData.AddQualifications]);
                    if (CheckCounsume(consumeCfg.consume[index]))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public bool CheckFeelCanOutburst(FeelRegionData feel, string roleid)
    {
        if (string.IsNullOrEmpty(roleid)) return false;

        RoleData heroData = BagModel.inst.GetRoleDataBySid(roleid);

        if (heroData == null) return false;

        if (feel.outburstLv < feel.baseData.maxTime && feel.Enable)
        {
            int index = GetNextOutburstIndex(feel);
            //先检测钱
            if (UserInfoModel.inst.Gold >= feel.baseData.needMoney[index])
            {
                FeelRegionConsumeConfig consumeCfg = GameConfig.get<FeelRegionConsumeConfig>(feel.baseData.consume[heroData.AddQualifications]);
                if (CheckCounsume(consumeCfg.consume[index]))
                {
                    return true;
                }
            }
        }

        return false;
    }
    #endregion

    #region  属性缓存
    /// <summary>
    /// Sums GetCurrentFeelEvoLv over the role's regions, so each term already includes the
    /// final-level and stage caps.
    /// </summary>
    public int GetAllFeelStrengthLevel(string sid)
    {
        int all = 0;
        for (int i = 0; i < RoleMicDic[sid].FeelRegionDatas.Count; i++)
        {
            FeelRegionData feel = RoleMicDic[sid].FeelRegionDatas[i];
            if (feel != null)
            {
                all += GetCurrentFeelEvoLv(feel);
            }
        }

        return all;
    }


    public int GetAllFeelStageLevel(string sid)
    {
        int all = 0;
        for (int i = 0; i < RoleMicDic[sid].FeelRegionDatas.Count; i++)
        {
            FeelRegionData feel = RoleMicDic[sid].FeelRegionDatas[i];
            if (feel != null)
            {
                all += feel.stage;
            }
        }
        return all;
    }


    public int GetAllFeelStarLevel(string sid)
    {
        int all = 0;
        for (int i = 0; i < RoleMicDic[sid].FeelRegionDatas.Count; i++)
        {
            FeelRegionData feel = RoleMicDic[sid].FeelRegionDatas[i];
            if (feel != null)
            {
                all += feel.outburstLv;
            }
        }
        return all;
    }
    #endregion

    #region 属性计算
    /*属性计算，重新解析
     * 1.星云的属性
     * 2.感域的属性  
     3. 星魂属性
     * 以上属性都是在经过计算已经到最高界别的属性
     */
    public void UpdateMicrocosmProp(string roleId)
    {
        // Both caches are rebuilt from scratch for the role; feel regions first, then star lives.
        UpdateFeelRegionFightData(roleId);
        UpdateNebulaAddProp(roleId);
    }

    #region 感域属性
    //计算感域属性
    public void UpdateFeelRegionFightData(string roleId)
    {
        // A role seen for the first time gets both dictionaries. Otherwise both are cleared, so
        // removed bonuses do not linger.
        if (!m_propDic_Feel.ContainsKey(roleId) && !m_propPercentDic_Feel.ContainsKey(roleId))
        {
            m_propDic_Feel.Add(roleId, new Dictionary<string, double>());
            m_propPercentDic_Feel.Add(roleId, new Dictionary<string, double>());
        }
        else
        {
            m_propDic_Feel[roleId].Clear();
            m_propPercentDic_Feel[roleId].Clear();
        }

        for (int i = 0; i < RoleMicDic[roleId].FeelRegionDatas.Count; i++)
        {
            FeelRegionData feel = RoleMicDic[roleId].FeelRegionDatas[i];
            RefreshFeelFight(roleId, feel);
        }
    }

    private void RefreshFeelFight(string roleId, FeelRegionData feel)
    {
        // Fight mode passes GetFixProp values through unchanged, rather than dividing "%" rows by
        // 100 as the display path does.
        Dictionary<string, double> feelProp = GetFeelRegionAllProp(roleId, feel, false, true);
        foreach (var item in feelProp)
        {
            if (m_propDic_Feel[roleId].ContainsKey(item.Key))
            {
                m_propDic_Feel[roleId][item.Key] += item.Value;
            }
            else
            {
                m_propDic_Feel[roleId][item.Key] = item.Value;
            }
        }

        Dictionary<string, double> feelPropPercent = GetFeelRegionAllProp(roleId, feel, true, true);
        foreach (var item in feelPropPercent)
        {
            if (m_propPercentDic_Feel[roleId].ContainsKey(item.Key))
            {
                m_propPercentDic_Feel[roleId][item.Key] += item.Value;
            }
            else
            {
                m_propPercentDic_Feel[roleId][item.Key] = item.Value;
            }
        }
    }
    #endregion

    #region 星云属性
    //计算星云属性
    public void UpdateNebulaAddProp(string roleId)
    {
        // Same create-or-clear step as the feel cache, so every call starts from zero.
        if (!m_propDic_starLife.ContainsKey(roleId) && !m_propPercentDic_starLife.ContainsKey(roleId))
        {
            m_propDic_starLife.Add(roleId, new Dictionary<string, double>());
            m_propPercentDic_starLife.Add(roleId, new Dictionary<string, double>());
        }
        else
        {
            m_propDic_starLife[roleId].Clear();
            m_propPercentDic_starLife[roleId].Clear();
        }

        for (int i = 0; i < RoleMicDic[roleId].NebulaDatas.Count; i++)
        {
            for (int j = 0; j < RoleMicDic[roleId].NebulaDatas[i].StarLifeDatas.Count; j++)
            {
                if (RoleMicDic[roleId].NebulaDatas[i].StarLifeDatas[j].Illume)
                {
                    string[][] propertyAwards = RoleMicDic[roleId].NebulaDatas[i].StarLifeDatas[j].PropertyAwards;
                    if (propertyAwards.Length == 0)
                        continue;
                    for (int k = 0; k < propertyAwards.Length; k++)
                    {
                        string propName = propertyAwards[k][0];
                        double fixProp = PropAddUtils.GetFixProp(propertyAwards[k]);
                        double percentProp = PropAddUtils.GetPercentProp(propertyAwards[k]);


                        if (m_propDic_starLife[roleId].ContainsKey(propName))
                        {
                            m_propDic_starLife[roleId][propName] += fixProp;
                        }
                        else
                        {
                            // A property enters the cache only if its first contribution is
                            // positive. Once present, later zero or negative values are still
                            // added.
                            if (fixProp > 0)
                                m_propDic_starLife[roleId].Add(propName, fixProp);
                        }

                        if (m_propPercentDic_starLife[roleId].ContainsKey(propName))
                        {
                            m_propPercentDic_starLife[roleId][propName] += percentProp;
                        }
                        else
                        {
                            if (percentProp > 0)
                                m_propPercentDic_starLife[roleId].Add(propName, percentProp);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads only the caches, so the result is 0 until UpdateMicrocosmProp or its parts have run
    /// for this role.
    /// </summary>
    public double GetMicrocosmAddProp(string roleId, string propName, bool isPercent)
    {
        double prop = 0;
        if (!isPercent)
        {
            if (m_propDic_starLife.ContainsKey(roleId) && m_propDic_starLife[roleId].ContainsKey(propName))
            {
                prop += m_propDic_starLife[roleId][propName];
            }

            if (m_propDic_Feel.ContainsKey(roleId) && m_propDic_Feel[roleId].ContainsKey(propName))
            {
                prop += m_propDic_Feel[roleId][propName];
            }
        }
        else
        {
            if (m_propPercentDic_starLife.ContainsKey(roleId) && m_propPercentDic_starLife[roleId].ContainsKey(propName))
            {
                prop += m_propPercentDic_starLife[roleId][propName];
            }

            if (m_propPercentDic_Feel.ContainsKey(roleId) && m_propPercentDic_Feel[roleId].ContainsKey(propName))
            {
                prop += m_propPercentDic_Feel[roleId][propName];
            }
        }

        return prop;
    }

    //获取小宇宙加的属性
    public Dictionary<bool, Dictionary<string, double>> GetAllMicrocosmAddProp(string roleId)
    {
        // Unlike GetMicrocosmAddProp, star-life values are recomputed from current flags here,
        // while feel values come from the fight-mode cache. An unknown role returns null.
        if (!RoleMicDic.ContainsKey(roleId)) return null;        
        
        Dictionary<bool, Dictionary<string, double>> propDIc = new Dictionary<bool, Dictionary<string, double>>();
        Dictionary<string, double> percent = new Dictionary<string, double>();
        Dictionary<string, double> fixProp = new Dictionary<string, double>();

        //先计算星魂加成的属性
        for (int i = 0; i < RoleMicDic[roleId].NebulaDatas.Count; i++)
        {
            for (int j = 0; j < RoleMicDic[roleId].NebulaDatas[i].StarLifeDatas.Count; j++)
            {
                if (!RoleMicDic[roleId].NebulaDatas[i].StarLifeDatas[j].Illume)
                    continue;

                string[][] propertyAwards = RoleMicDic[roleId].NebulaDatas[i].StarLifeDatas[j].PropertyAwards;
                if (propertyAwards.Length == 0)
                    continue;

                for (int k = 0; k < propertyAwards.Length; k++)
                {
                    // Every star-life property key is added even when its value is 0, so both
                    // result dictionaries can contain zero entries.
                    if (percent.ContainsKey(propertyAwards[k][0]))
                        percent[propertyAwards[k][0]] += PropAddUtils.GetPercentProp(propertyAwards[k]);
                    else
                        percent.Add(propertyAwards[k][0], PropAddUtils.GetPercentProp(propertyAwards[k]));

                    if (fixProp.ContainsKey(propertyAwards[k][0]))
                        fixProp[propertyAwards[k][0]] += PropAddUtils.GetFixProp(propertyAwards[k]);
                    else
                        fixProp.Add(propertyAwards[k][0], PropAddUtils.GetFixProp(propertyAwards[k]));
                }
            }
        }

        //再计算感域加成的属性
        if (m_propPercentDic_Feel.ContainsKey(roleId))
        {
            // Feel-region percent values are merged from the cache, which holds only roles that
            // UpdateFeelRegionFightData has already processed.
            Dictionary<string, double> percentDic = m_propPercentDic_Feel[roleId];
            foreach (var item in percentDic)
            {
                if (percent.ContainsKey(item.Key))
                    percent[item.Key] += item.Value;
                else
                    percent.Add(item.Key, item.Value);
            }
        }

        if (m_propDic_Feel.ContainsKey(roleId))
        {
            Dictionary<string, double> propDic = m_propDic_Feel[roleId];
            foreach (var item in propDic)
            {
                if (fixProp.ContainsKey(item.Key))
                    fixProp[item.Key] += item.Value;
                else
                    fixProp.Add(item.Key, item.Value);
            }
        }

        // The key true holds percent bonuses and false holds fixed bonuses.
        propDIc.Add(true, percent);
        propDIc.Add(false, fixProp);

        return propDIc;
    }

    /// <summary>
    /// Rebuilds everything in display mode (fight false) without using the caches. An unknown role
    /// returns an empty dictionary.
    /// </summary>
    public Dictionary<string, double> GetMicrocosmAddProp(string roleId, bool isPercent)
    {
        Dictionary<string, double> prop = new Dictionary<string, double>();

        if (!RoleMicDic.ContainsKey(roleId)) return prop; 

        for (int i = 0; i < RoleMicDic[roleId].NebulaDatas.Count; i++)
        {
            for (int j = 0; j < RoleMicDic[roleId].NebulaDatas[i].StarLifeDatas.Count; j++)
            {
                if (RoleMicDic[roleId].NebulaDatas[i].StarLifeDatas[j].Illume)
                {
                    string[][] propertyAwards = RoleMicDic[roleId].NebulaDatas[i].StarLifeDatas[j].PropertyAwards;
                    SetProp(prop, propertyAwards, isPercent, false);
                }
            }
        }

        //计算感域加成的属性
        for (int i = 0; i < RoleMicDic[roleId].FeelRegionDatas.Count; i++)
        {
            FeelRegionData feel = RoleMicDic[roleId].FeelRegionDatas[i];
            Dictionary<string, double> fixProp = GetFeelRegionAllProp(roleId, feel, isPercent, false);
            foreach (var item in fixProp)
            {
                if (prop.ContainsKey(item.Key))
                    prop[item.Key] += item.Value;
                else
                    prop.Add(item.Key, item.Value);
            }
        }
        return prop;
    }

    /// <summary>
    /// Like the star-life part of GetMicrocosmAddProp, but restricted to the nebula nid, so it can
    /// show one nebula's total.
    /// </summary>
    public Dictionary<string, double> GetStarLifeAddProp(string roleId, string nid, bool isPercent)
    {
        Dictionary<string, double> prop = new Dictionary<string, double>();
        for (int i = 0; i < RoleMicDic[roleId].NebulaDatas.Count; i++)
        {
            if (nid.Equals(RoleMicDic[roleId].NebulaDatas[i].Id))
            {
                //计算星云的总属性
                for (int j = 0; j < RoleMicDic[roleId].NebulaDatas[i].StarLifeDatas.Count; j++)
                {
                    if (RoleMicDic[roleId].NebulaDatas[i].StarLifeDatas[j].Illume)
                    {
                        string[][] propertyAwards = RoleMicDic[roleId].NebulaDatas[i].StarLifeDatas[j].PropertyAwards;
                        SetProp(prop, propertyAwards, isPercent, false);
                    }
                }
            }
        }
        return prop;
    }

    //根据该感域计算属性
    public Dictionary<string, double> GetFeelRegionAllProp(string roleSid, FeelRegionData feel, bool isPercent, bool fight)
    {
        // Sums three independent sources: outburst rows chosen by the role's qualifications, the
        // current evolution row, and the current stage row. Each is skipped while its level or exp
        // is 0.
        Dictionary<string, double> prop = new Dictionary<string, double>();
        //觉醒属性
        if (feel.outburstLv > 0)
        {
            int index = GetCurrentOutburstIndex(feel);

            RoleData role = BagModel.inst.GetRoleDataBySid(roleSid);
            // consume[0] is the default when the role is not in the bag; otherwise
            // AddQualifications picks the row.
            FeelRegionConsumeConfig consume = GameConfig.get<FeelRegionConsumeConfig>(feel.baseData.consume[0]);
            if (role != null)
                consume = GameConfig.get<FeelRegionConsumeConfig>(feel.baseData.consume[role.AddQualifications]);
            string[][] percentProp = null;
            string[][] fixProp = null;
            if (consume.percentProp != null && consume.percentProp.Length != 0)
            {
                percentProp = consume.percentProp[index];
            }

            if (consume.fixProp != null && consume.fixProp.Length != 0)
            {
                fixProp = consume.fixProp[index];
            }


            // A null or empty property row is ignored by SetProp, so a consume config without
            // percent or fixed rows adds nothing.
            SetProp(prop, isPercent ? percentProp : fixProp, isPercent, fight);
        }

        //提升属性，提升属性按照感域进化的总值来计算经验
        if (feel.evolutionExp > 0)
        {
            // Evolution bonuses come from the capped level row, and this path runs once any exp
            // exists.
            FeelRegionEvolutionConfig evoLvConfig = GetFeelEvoCfgByLv(feel);
            SetProp(prop, isPercent ? evoLvConfig.percentProp : evoLvConfig.fixProp, isPercent, fight);
        }

        //品阶属性
        if (feel.stage > 0)
        {
            // Stage bonuses come from the row for the current stage.
            FeelRegionUpStageConfig upConfig = GetCurrentUpStageCfg(feel);
            SetProp(prop, isPercent ? upConfig.percentProp : upConfig.fixProp, isPercent, fight);
        }

        return prop;
    }

    #region 进化

    //根据该感域计算进化的属性
    public Dictionary<string, double> GetFeelEvoProp(FeelRegionData feel, bool isPercent)
    {
        Dictionary<string, double> prop = new Dictionary<string, double>();
        //提升属性，提升属性按照感域进化的总值来计算经验
        if (feel.evolutionExp > 0)
        {
            FeelRegionEvolutionConfig evoLvConfig = GetFeelEvoCfgByLv(feel);
            SetProp(prop, isPercent ? evoLvConfig.percentProp : evoLvConfig.fixProp, isPercent, false);
        }

        return prop;
    }

    public double GetFeelEvoProp(FeelRegionData feel, string propName, bool isPercent)
    {
        // The named-property variant builds the same evolution dictionary as GetFeelEvoProp and
        // returns 0 for a property it lacks.
        Dictionary<string, double> prop = new Dictionary<string, double>();
        //提升属性，提升属性按照感域进化的总值来计算经验
        if (feel.evolutionExp > 0)
        {
            FeelRegionEvolutionConfig evoLvConfig = GetFeelEvoCfgByLv(feel);
            SetProp(prop, isPercent ? evoLvConfig.percentProp : evoLvConfig.fixProp, isPercent, false);
        }
        double result = 0;
        if (prop.ContainsKey(propName))
            result = prop[propName];
        return result;
    }
    #endregion

    #region 品阶

    /// <summary>
    /// Stage bonuses only, in display mode; stage 0 contributes nothing.
    /// </summary>
    public Dictionary<string, double> GetFeelUpStageProp(FeelRegionData feel, bool isPercent)
    {
        Dictionary<string, double> prop = new Dictionary<string, double>();
        //品阶属性
        if (feel.stage > 0)
        {
            FeelRegionUpStageConfig upConfig = GetCurrentUpStageCfg(feel);
            SetProp(prop, isPercent ? upConfig.percentProp : upConfig.fixProp, isPercent, false);
        }

        return prop;
    }

    public double GetFeelUpStageProp(FeelRegionData feel, string propName, bool isPercent)
    {
        Dictionary<string, double> prop = new Dictionary<string, double>();
        //品阶属性
        if (feel.stage > 0)
        {
            FeelRegionUpStageConfig upConfig = GetCurrentUpStageCfg(feel);
            SetProp(prop, isPercent ? upConfig.percentProp : upConfig.fixProp, isPercent, false);
        }
        double result = 0;
        if (prop.ContainsKey(propName))
            result = prop[propName];
        return result;
    }
    #endregion


    /// <summary>
    /// Each row is [property id, value, optional unit]. Percent mode sums GetPercentProp and rounds
    /// to 4 places. Fixed fight mode sums GetFixProp. Fixed display mode divides rows marked "%" by
    /// 100 and uses GetFixProp for the others.
    /// </summary>
    private void SetProp(Dictionary<string, double> propDic, string[][] props, bool isPercent, bool isFight)
    {
        if (props == null || props.Length == 0)
            return;
        for (int i = 0; i < props.Length; i++)
        {
            string[] prop = props[i];
            string propId = prop[0];
            if (propDic.ContainsKey(propId))
            {
                if (isPercent)
                {
                    // Accumulated percent values are rounded to 4 decimal places after each
                    // addition.
                    propDic[propId] = (propDic[propId] + PropAddUtils.GetPercentProp(prop));
                    propDic[propId] = System.Math.Round(propDic[propId], 4);
                }
                else
                {
                    if (isFight)
                    {
                        propDic[propId] += PropAddUtils.GetFixProp(prop);
                    }
                    else
                    {
                        //这里因为PropAddUtils里将百分比属性除以zoomRate导致加成显示数值时，数值变成配置的zoomRate分之一
                        //这里不知道之前是否还有逻辑依赖这一因素，所以做一个判断，作为策划配置enchants时，经济x2,均为我们策划配置的时候期望
                        if (prop.Length >= 3 && prop[2].Equals("%"))
                        {
                            // For "15" marked "%", 15 / 100f is single precision and widens to
                            // about 0.150000006; rounding to 6 places turns that back into 0.15.
                            double p = Utils.StrToFloat(prop[1]) / 100f;
                            propDic[propId] += p;
                            //保留小数点后6位
                            propDic[propId] = System.Math.Round(propDic[propId],6);
                        }
                        else
                        {
                            propDic[propId] += PropAddUtils.GetFixProp(prop);
                        }

                    }
                }
            }
            else
            {
                if (isPercent)
                {
                    double p = PropAddUtils.GetPercentProp(prop);
                    // A new percent key is added only when its value is positive.
                    if (p > 0)
                        propDic.Add(propId, p);
                }
                else
                {
                    if (isFight)
                    {
                        double p = PropAddUtils.GetFixProp(prop);
                        if (p > 0)
                            propDic.Add(propId, p);
                    }
                    else
                    {
                        if (prop.Length >= 3 && prop[2].Equals("%"))
                        {
                            // A first "%" row is divided as a double, so no rounding is needed,
                            // and it is added even when the value is 0 or negative.
                            double p = Utils.StrToDouble(prop[1]) / 100.0d;
                            propDic.Add(propId, p);
                        }
                        else
                        {
                            double p = PropAddUtils.GetFixProp(prop);
                            if (p > 0)
                                propDic.Add(propId, p);
                        }

                    }
                }
            }
        }
    }
    #endregion

    #region 一键提升突破
    /// <summary>
    /// Convenience overload that discards the planned items, cost and simulated region.
    /// </summary>
    public bool CheckOneKeyStageMax(string roleId, FeelRegionData feel)
    {
        Dictionary<string, ItemData> prop;
        int totalMoney;
        FeelRegionData upFeel;
        return CheckOneKeyStageMax(roleId, feel, out prop, out totalMoney, out upFeel);
    }

    public bool CheckOneKeyStageMax(string roleId, FeelRegionData feel, out Dictionary<string, ItemData> prop, out int totalMoney, out FeelRegionData upFeel)
    {
        prop = new Dictionary<string, ItemData>();
        totalMoney = 0;
        int metail = 0;
        // All planning happens on a clone, so the stored region is unchanged. upFeel returns the
        // simulated result.
        FeelRegionData tempFeel = feel.CloneFeel();
        bool isUpSomething = false;
        // Remembers the gold left after the previous attempt. If an attempt leaves it unchanged,
        // for example a zero-cost step, the loop stops instead of spinning.
        long lastGold = -1;
        for (int i = 0; i < tempFeel.baseData.upStages.Length; i++)
        {
            lastGold = -1;
            // Stage rows below the clone's starting stage are skipped. The loop index only counts
            // attempts, while tempFeel.stage moves on its own.
            if (i >= tempFeel.stage)
            {
                int oneAddExp = 0;
                // A stage increase reports 0 exp and loops again at the new stage. An evolution
                // that reaches the cap reports positive exp and ends this pass. -999 marks a
                // failure that ends all planning.
                while (oneAddExp <= 0)
                {
                    int oneAddStage = 0;
                    Dictionary<string, ItemData> oneProp = null;

                    long remainGold = UserInfoModel.inst.Gold - totalMoney;
                    if (remainGold > 0 && remainGold == lastGold)
                    {
                        oneAddExp = -999;
                        break;
                    }

                    lastGold = remainGold;

                    // With no gold left nothing more can be planned.
                    if (remainGold <= 0)
                    {
                        oneAddExp = -999;
                        break;
                    }
                    // prop is passed in as the reserved amounts, so items already planned for
                    // earlier steps are not counted again.
                    bool isSuccess = CheckSingleStageMax(roleId, tempFeel, remainGold, prop, out oneProp, out metail, out oneAddExp, out oneAddStage);
                    if (isSuccess)
                    {
                        isUpSomething = true;
                        totalMoney += metail;

                        //合计prop
                        if (oneProp != null)
                        {
                            foreach (ItemData i2 in oneProp.Values)
                            {
                                // Item counts from each step are merged into prop by item id.
                                if (prop.ContainsKey(i2.sid))
                                    prop[i2.sid].count += i2.count;
                                else
                                    prop[i2.sid] = i2;
                            }
                        }
                        //合计feel计算
                        tempFeel.evolutionExp += oneAddExp;
                        // Exp and stage advance on the clone, so the next CheckSingleStageMax sees
                        // the upgraded state.
                        tempFeel.stage += oneAddStage;
                    }
                    else
                    {
                        oneAddExp = -999;
                        break;
                    }
                }
                if (oneAddExp == -999)
                {
                    break;
                }
            }

        }

        // After stage planning, any gold left is spent on evolution toward the cap. This partial
        // gain is added to the totals but does not set isUpSomething.
        if (!CheckFeelCanEvoMax(tempFeel))
        {
            int addExp = 0;
            bool isEvoMax = false;
            Dictionary<string, ItemData> evoProp = GetOneKeyEvoItems(tempFeel, UserInfoModel.inst.Gold - totalMoney, prop, out isEvoMax, out metail, out addExp);
            //合计prop
            if (evoProp != null)
            {
                foreach (ItemData i2 in evoProp.Values)
                {
                    if (prop.ContainsKey(i2.sid))
                        prop[i2.sid].count += i2.count;
                    else
                        prop[i2.sid] = i2;
                }
            }

            //合计feel计算
            tempFeel.evolutionExp += addExp;
            totalMoney += metail;

        }


        upFeel = tempFeel;
        // True only if at least one stage increase or capped evolution step succeeded.
        return isUpSomething;
    }

    //检测单次品阶提升，不能提升时尝试强化
    bool CheckSingleStageMax(string roleId, FeelRegionData feel, long userGold, Dictionary<string, ItemData> currentConsumes, out Dictionary<string, ItemData> prop, out int totalMoney, out int addExp, out int addStage)
    {
        prop = null;
        totalMoney = 0;
        addExp = 0;
        addStage = 0;
        bool isEvoMax = false;
        // A stage increase is planned only when evolution is capped for the current stage, a
        // higher stage exists, and level, gold and remaining items allow it.
        if (CheckFeelCanEvoMax(feel) && !CheckFeelUpStageMax(feel) && CheckStageMaxCanUpStage(roleId, feel, userGold, currentConsumes))
        {
            FeelRegionUpStageConfig cfg = GetCurrentUpStageCfg(feel);
            // The cost of leaving the current stage comes from the current stage row.
            totalMoney = cfg.needMoney;
            List<AwardData> propArray = ItemUtils.ConvertToList(cfg.needItems);
            prop = new Dictionary<string, ItemData>();
            for (int i = 0; i < propArray.Count; i++)
            {
                AwardData item = propArray[i];
                // Only rows of item type are reserved; other reward types in needItems are not
                // counted in prop.
                if (item.mGoodsType == Def.GoodsResType.item)
                {
                    if (prop.ContainsKey(item.mItemData.sid))
                        prop[item.mItemData.sid].count += item.mItemData.count;
                    else
                        prop[item.mItemData.sid] = item.mItemData;
                }
            }
            // The caller adds addStage to the clone, moving it up exactly one stage.
            addStage = 1;
            return true;
        }
        else
        {
            //计算经验
            if (!CheckFeelUpStageMax(feel))
            {
                // Otherwise it tries to reach the evolution cap with the items and gold left.
                // Success means the cap was reached; a partial plan counts as failure. At the
                // final stage nothing is planned and the result is false.
                prop = GetOneKeyEvoItems(feel, userGold, currentConsumes, out isEvoMax, out totalMoney, out addExp);
            }
            return isEvoMax;
        }
    }

    #region 一键强化
    public Dictionary<string, ItemData> GetOneKeyEvoItems(FeelRegionData feel, long userGold, Dictionary<string, ItemData> currentConsumes, out bool isEvoMax, out int totalMoney, out int addTotalExp)
    {
        totalMoney = 0;
        // Unlike the bag-wide overload, this one subtracts reserved items, stays within userGold,
        // and reports through isEvoMax whether the exp target was reached.
        int toMaxExp = GetFeelEvoToMaxExp(feel);  //计算提升到最大等级所需要的经验

        Dictionary<string, ItemData> consumeItems = new Dictionary<string, ItemData>();
        addTotalExp = 0;
        // A target of 0 or below yields an empty plan marked not maxed.
        if (toMaxExp <= 0)
        {
            isEvoMax = false;
            return consumeItems;
        }
        List<ItemData> allEvoItemDatasTemp = new List<ItemData>();
        for (int i = 0; i < feel.baseData.evolutionItems.Length; i++)
        {
            string id = feel.baseData.evolutionItems[i];
            ItemData item = BagModel.inst.GetItemBySid(id);
            if (item != null)
            {
                // Reserved units reduce the stack: having 8 with 3 reserved leaves a fresh entry
                // with 5 units. A stack that is fully reserved is left out.
                if (currentConsumes.ContainsKey(id))
                {
                    int remainder = item.count - currentConsumes[id].count;
                    if (remainder > 0)
                    {
                        ItemData itemRemainder = new ItemData(id);
                        itemRemainder.count = remainder;
                        allEvoItemDatasTemp.Add(itemRemainder);
                    }
                }
                else
                {
                    allEvoItemDatasTemp.Add(item);
                }

            }
        }
        // Cheapest exp first, the same order as the bag-wide planner.
        allEvoItemDatasTemp.Sort((x, y) => x.baseData.exp.CompareTo(y.baseData.exp));

        for (int i = 0; i < allEvoItemDatasTemp.Count; i++)
        {
            ItemData item = allEvoItemDatasTemp[i];



            if (item.count > 1)
            {
                for (int j = 0; j < item.count; j++)
                {
                    addTotalExp += item.baseData.exp;
                    totalMoney += item.baseData.needCoin;


                    // The unit that would go over budget is taken back out before returning, so
                    // totalMoney never exceeds userGold.
                    if (totalMoney > userGold)
                    {
                        addTotalExp -= item.baseData.exp;
                        totalMoney -= item.baseData.needCoin;
                        isEvoMax = addTotalExp >= toMaxExp;
                        return consumeItems;
                    }

                    if (consumeItems.ContainsKey(item.sid))
                    {
                        consumeItems[item.sid].count++;
                    }
                    else
                    {
                        ItemData cil = new ItemData(item.sid);
                        cil.count++;
                        consumeItems.Add(cil.sid, cil);
                    }

                    // Stops when the exp target is met or the gold is used up exactly; isEvoMax
                    // records which of the two happened.
                    if (addTotalExp >= toMaxExp || totalMoney >= userGold)
                    {
                        isEvoMax = addTotalExp >= toMaxExp;
                        return consumeItems;
                    }
                }
            }
            else
            {
                addTotalExp += item.baseData.exp;
                totalMoney += item.baseData.needCoin;

                // For a single unit the over-budget step is undone and planning stops, moving on
                // to no further items.
                if (totalMoney > userGold)
                {
                    addTotalExp -= item.baseData.exp;
                    totalMoney -= item.baseData.needCoin;
                    break;
                }

                if (consumeItems.ContainsKey(item.sid))
                {
                    consumeItems[item.sid].count++;
                }
                else
                {
                    ItemData cil = new ItemData(item.sid);
                    cil.count++;
                    consumeItems.Add(cil.sid, cil);
                }

                if (addTotalExp >= toMaxExp || totalMoney >= userGold)
                {
                    break;
                }
            }
        }
        // Reached when every available unit was taken without hitting a limit.
        isEvoMax = addTotalExp >= toMaxExp;
        return consumeItems;
    }
    #endregion
    #endregion

    //达到强化最大等级是否可以达到提升
    public bool CheckStageMaxCanUpStage(string roleId, FeelRegionData feel, long userGold, Dictionary<string, ItemData> currentConsumes)
    {
        // Disabled regions can never increase their stage. The role must be in the bag, because
        // roleData is dereferenced.
        if (feel.Enable)
        {
            FeelRegionUpStageConfig currentUpStageCfg = GetCurrentUpStageCfg(feel);
            FeelRegionUpStageConfig nextUpStageCfg = GetNextUpStageCfg(feel);
            RoleData roleData = BagModel.inst.GetRoleDataBySid(roleId);
            // Role level is compared with the next stage's requirement. Gold and items are
            // compared with the current stage's cost, with reserved items taken away first.
            if ((roleData.Lv >= nextUpStageCfg.roleLv
                                       && userGold >= currentUpStageCfg.needMoney
                                       && CheckCounsume(currentUpStageCfg.needItems, currentConsumes)))
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
