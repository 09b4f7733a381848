/*
 * Holds the client-side guild state: identity and exp, member lists bucketed by position, pending
 * applications, tech effect data, donation counts and the shaka card-refresh counters. Level,
 * member cap, costs and effect values are worked out on each read from config tables plus stored
 * exp or counters, not stored. Member records live in m_MemberList and in one of five position
 * lists. OnAddPosition, OnReMovePosition and OnJoinOtherPosition keep the position lists in step
 * with each record's m_position. GetIconShowTips combines the activity, shaka and donation checks
 * into the red-point value for the guild icon.
 */
using System;
using System.Collections.Generic;
using Lorbebex;

public class SociatySystemModel : BaseModel, IIconTips
{
    /// <summary>
    /// m_sociatyState holds these values as an int. Later checks compare it with 1 (Releasing) to
    /// suppress red points.
    /// </summary>
    public enum SociatyState { NoJoin = 0, Releasing = 1, Join = 2 }
    public string m_sociatyID = "";
    public int m_AllContribution;

    public int m_exp;
    private int m_sociatyMaxExp = 0;
    private int m_sociatyMaxLv = 0;
    public string m_sociatyName = "";
    public string m_sociatyIcon = "1";
    private string _sociatyDeclaration = "";
    public long mWorldRecruitCDTime = 0L;

    public int m_sociatyState;
    public int m_sociatyLimitLevel;
    public int m_realseRemaintime;
    public int m_allPersonCount;
    public string[] m_positionName;
    public string m_sociatyRank;
    public int m_sociatySkill;
    public string m_sociatyRecruitment = "";

    /// <summary>
    /// Looked up through Facade on every access. Several instance methods below act on s_instance
    /// rather than this.
    /// </summary>
    public static SociatySystemModel s_instance
    {
        get
        {
            return Facade.getModuleModel<SociatySystemController, SociatySystemModel>();
        }
    }    
    /// <summary>
    /// Filled with five localized names when the model is constructed, so the language must already
    /// be loaded at that point.
    /// </summary>
    public string[] DefaultPositionName = { Lang.get("Army_Job_1"), Lang.get("Army_Job_2"), Lang.get("Army_Job_3"), Lang.get("Army_Job_4"), Lang.get("ScriptLang_494") };
    public string m_positionNameStream = "";
    public int SociatyLv
    {
        get 
        {
            // Example: with needExp rows 100, 300, 600 and m_exp 350, ExpToLv returns 3.
            int Level = ExpToLv(Config.getConfig("SociatyExpConfig"), m_exp);//等级不一直存，根据等级配置表等级和当前经验现算
            // Keeps the level at least 1. The upper bound is int.MaxValue, so only the lower bound
            // ever applies.
            Level = UnityEngine.Mathf.Clamp(Level, 1, SociatySystemModel.SoldierMaxValue);
            return Level;
           
        }
    }
    public int m_sociatyChangeNameCount = 0;
    public string m_whoGetChief = "";
    public string m_whoKickYouOut = "";

    public bool isSociatyIDNull
    {
        get
        {
            // Despite its name, this tests the guild name on s_instance, not m_sociatyID.
            if (string.IsNullOrEmpty(s_instance.m_sociatyName))
            {
                return true;
            }
            else
                return false; 
        }
    }
    /// <summary>
    /// Cached once nonzero; a row whose needExp is 0 makes it look up again on every read.
    /// </summary>
    public int SociatyMaxExp
    {
        get 
        {
            if (m_sociatyMaxExp != 0)
                return m_sociatyMaxExp;
            else
            {
                // SociatyMaxLv is the row count plus one, so this key equals the row count.
                // Example: 10 rows gives level 11 and key "10".
                int lvKey = SociatyMaxLv-1;
                m_sociatyMaxExp = Config.get<SociatyExpConfig>(lvKey.ToString ()).needExp;
                return m_sociatyMaxExp;
            }

        }
    }

    public int SociatyMaxLv
    {
        get 
        {
            if (m_sociatyMaxLv != 0)
                return m_sociatyMaxLv;
            else
            {
                // The row count plus one is cached and never reset.
                m_sociatyMaxLv = Config.getConfig("SociatyExpConfig").Count + 1;
                return m_sociatyMaxLv;
            }
        }
    }
    public string m_sociatyDeclaration
    {
        get
        {
            return _sociatyDeclaration;
        }
        set
        {
            _sociatyDeclaration = value;
        }
    }
    /// <summary>
    /// Capacity comes from the SociatyConfig row for the current level, or 20 if that row is
    /// missing. GetMemberCountMax does the same through GameConfig but falls back to 99.
    /// </summary>
    public int MemberCountMax//成员上限
    {
        get
        {
            int ResultValue = 20;
            var _config = Config.get<SociatyConfig>(SociatyLv.ToString());
            if (_config != null)
            {
                ResultValue = _config.content;
            }            
            return ResultValue;
        }
    }
   
    public const int ChiefMaxValue = 1;
    public const int ChiefOfficerMaxValue = 2;
    public const int CommanderMaxValue = 5;
    public const int EliteSoldierMaxValue = 5;
    public const int SoldierMaxValue = int.MaxValue;
    public class MemberInfo
    {
        public string m_uid;
        public string m_name;
        public int m_fighting;
        public int m_exp;
        public string m_icon;
        public int m_contribution;
        public long m_lastQuitTime;
        /// <summary>
        /// New records default to the Soldier position.
        /// </summary>
        public int m_position = SociatyPositionLevel.Soldier.GetHashCode();
        public int vip = 0;
    }
    public Dictionary<string, SociatyApplyRoleData> m_sociatyApplyRoleDic = new Dictionary<string, SociatyApplyRoleData>();
    public bool m_hasApplyInfo
    {
        get
        {          
            return m_sociatyApplyRoleDic.Count > 0 ? true : false;
        }
    }

    public List<MemberInfo> m_MemberList = new List<MemberInfo>();
    private MemberInfo m_myMemberInfo;//公会成员只要给role转换

    public List<MemberInfo> m_MemberOfLevel1_List = new List<MemberInfo>();
    public List<MemberInfo> m_MemberOfLevel2_List = new List<MemberInfo>();
    public List<MemberInfo> m_MemberOfLevel3_List = new List<MemberInfo>();
    public List<MemberInfo> m_MemberOfLevel4_List = new List<MemberInfo>();
    public List<MemberInfo> m_MemberOfLevel5_List = new List<MemberInfo>();
    /// <summary>
    /// Positions are 1-based, so position 1 reads index 0. A larger position than the array covers
    /// gives "". m_positionName must be set before this is called.
    /// </summary>
    public string OnGetPositionName(int _position)
    {
        return m_positionName.Length > _position - 1 ? m_positionName[_position - 1] : "";
    }
    /// <summary>
    /// Created lazily from the current user with only uid, name and icon filled in, so its position
    /// is Soldier until something assigns it.
    /// </summary>
    public SociatySystemModel.MemberInfo MyMemberInfo
    {
        get
        {
            if (m_myMemberInfo == null)
            {
                m_myMemberInfo = new SociatySystemModel.MemberInfo();
                m_myMemberInfo.m_uid = UserInfoModel.inst.Uid;
                m_myMemberInfo.m_name = UserInfoModel.inst.Nickname;
                m_myMemberInfo.m_icon = UserInfoModel.inst.Style;
            }
            return m_myMemberInfo;
        }
        set
        {
            m_myMemberInfo = value;
        }
    }
    public const float m_skillCoefficient = 0.1f;
    private int m_effectMaxLv = -1;
    /// <summary>
    /// Uses -1 as the "not yet computed" marker, then caches the row count minus one.
    /// </summary>
    public int EffectMaxLv
    {
        get
        {
            if (m_effectMaxLv == -1)
            {
                m_effectMaxLv = GameConfig.getConfig("SociatyTechConfig").Count - 1;
            }
            return m_effectMaxLv;
        }
    }
    public Dictionary<string, SociatyEffectData> m_sociatyEffecDataDic = new Dictionary<string, SociatyEffectData>();


    //服务器推送，不用主机初始化   
    public Dictionary<string, int> SociatyTechDonateDic = new Dictionary<string, int>();
    //需要主机初始化的值,捐赠公会贡献
    public int m_donateValue;//一次捐赠多少值
    public List<AwardData> SociatyDonateAwards = new List<AwardData>();

    //科技等级现算
    public int GetTechLv(string id,int exp)
    {
        var t = GameConfig.get<SociatyTechConfig>(id);
        for (int i = 0; i < t.exp.Length; ++i)
        {
            if (exp < t.exp[i])
                return i;
        }
        return t.exp.Length;
    }

    private float m_effectShopSale = 0;
    public float EffectShopSale
    {
        get
        {
            // The sale value is the current level's entry for tech effect "10000", divided by 100
            // in GetValueEffect.
            return GetValueEffect("10000");
        }
        set
        {
            m_effectShopSale = value;
        }
    }
    public int IsHaveRedPoint = 0;
    private int maxJoinTimes = 0;
    private int maxChangeTimes = 0;
    private int hadJoinedTimes = 0;
    private int hadChangedTimes = 0;
    private int currrentRMBChangedTimes = 0;
    public int MaxJoinTimes
    {
        get { return maxJoinTimes; }
        set { maxJoinTimes = value; }
    }
    /// <summary>
    /// The base free-change count gets the Privilege bonus only while the regression activity is
    /// open, has a Privilege entry, has not timed out and has ShakaEnabel set.
    /// </summary>
    public int MaxChangeTimes
    {
        get 
        {
            if (RegressionModel.inst.ActOpenOrNot && RegressionModel.inst.CheckRegressionActHave("Privilege"))
            {
                RegressionData _data = RegressionModel.inst.RegressionDatas["Privilege"];
                RegressionPrivilegeInfo _info = _data.Obj as RegressionPrivilegeInfo;
                if (!RegressionModel.inst.CheckRegressionActTimeOver(_data) && _info.ShakaEnabel)
                {
                    return _info.FreeChangeCountForShaka + maxChangeTimes;
                }
                else
                    return maxChangeTimes;
            }
            else
                return maxChangeTimes;
        }
        set { maxChangeTimes = value; }
    }
    public int HadJoinedTimes
    {
        get { return hadJoinedTimes; }
        set { hadJoinedTimes = value; }
    }
    public int HadChangedTimes
    {
        get { return hadChangedTimes; }
        set { hadChangedTimes = value; }
    }
    public int CurrentRMBChangedTimes
    {
        get { return currrentRMBChangedTimes; }
        set { currrentRMBChangedTimes = value; }
    }

    //每次刷新的牌
    private List<int> currentDeads = new List<int>();
    public List<int> CurrentDeads
    {
        get { return  currentDeads; }
        set { currentDeads = value; }
    }

    //服务器推送组队刷新采集的牌信息
    public Dictionary<string, List<int>> AllDeads = new Dictionary<string, List<int>>();

    public Dictionary<string, int> AllDeadsRMBChange = new Dictionary<string, int>();

    private List<string> gettedBoxAwardSid = new List<string>();
    public List<string> GettedBoxAwardSid
    {
        get { return gettedBoxAwardSid; }
        set { gettedBoxAwardSid = value; }
    }

    /// <summary>
    /// True as soon as any box award not yet in gettedBoxAwardSid has a count threshold at or below
    /// the number of paid changes.
    /// </summary>
    public bool CheckBoxAwardCanGet()
    {
        Dictionary<string, ConfigData> allCfgs = GameConfig.getConfig("SociatyShakaBoxAwardConfig");
        bool res = false;
        foreach (ConfigData d in allCfgs.Values)
        {
            SociatyShakaBoxAwardConfig cfg = d as SociatyShakaBoxAwardConfig;
            if (!gettedBoxAwardSid.Contains(cfg.id))
            {
                if (GetRMBChangeCardTimes() >= cfg.count)
                {
                   return true;
                }
            }
        }
        return res;
    }
    /// <summary>
    /// True once the used changes reach the free total, which includes any active Privilege bonus.
    /// </summary>
    public bool CheckFreeTimesIsOver()
    {
        return MaxChangeTimes <= hadChangedTimes;
    }

    //通过参数获取花费，不带参数则为玩家当前的花费
    public int GetBuyChangeTimesCost(int cur = -1)
    {
        
        int buyCost = 0;
        int curBuy = 0;
        if (cur == -1)
            curBuy = currrentRMBChangedTimes;
        else
            curBuy = cur;
       
        // While the Privilege shaka bonus is active, the per-day cost array replaces the config
        // table. Otherwise the SociatyShakaTimesConfig row keyed "3" is used.
        if (RegressionModel.inst.ActOpenOrNot && RegressionModel.inst.CheckRegressionActHave("Privilege"))
        {
            RegressionData _data = RegressionModel.inst.RegressionDatas["Privilege"];
            RegressionPrivilegeInfo _info = _data.Obj as RegressionPrivilegeInfo;
            if (!RegressionModel.inst.CheckRegressionActTimeOver(_data) && _info.ShakaEnabel)
            {
                if (curBuy >= 0 && curBuy < _info.ShakaCostArrByDay.Length)
                {
                    buyCost = _info.ShakaCostArrByDay[curBuy];
                }
                else if (curBuy >= _info.ShakaCostArrByDay.Length)
                {
                    buyCost = _info.ShakaCostArrByDay[_info.ShakaCostArrByDay.Length - 1];
                }
            }
            else
            {
                SociatyShakaTimesConfig cfg = GameConfig.get<SociatyShakaTimesConfig>("3");
                if (curBuy >= 0 && curBuy < cfg.times.Length)
                {
                    buyCost = cfg.times[curBuy];
                }
                else if (curBuy >= cfg.times.Length)
                {
                    buyCost = cfg.times[cfg.times.Length - 1];
                }
            }
            
           
        }
        else
        {
            SociatyShakaTimesConfig cfg = GameConfig.get<SociatyShakaTimesConfig>("3");
            if (curBuy >= 0 && curBuy < cfg.times.Length)
            {
                buyCost = cfg.times[curBuy];
            }
            else if (curBuy >= cfg.times.Length)
            {
                buyCost = cfg.times[cfg.times.Length - 1];
            }
        }
        return buyCost;
    }

    /// <summary>
    /// True only when the list is non-empty and every entry is 1, which getbeadsName maps to
    /// "fanwen". An empty list gives false.
    /// </summary>
    public bool CheckAllAreFanWen(List<int> deads = null)
    {
        List<int> beadsInfo;
        if (deads == null)
            beadsInfo = CurrentDeads;
        else
            beadsInfo = deads;
        int count = 0;
        if (beadsInfo.Count > 0)
        {
            for (int i = 0; i < beadsInfo.Count; i++)
            {
                if (beadsInfo[i] == 1)
                {
                    count++;
                }
            }
            return count >= beadsInfo.Count;
        }
      
        return false;
    }
    /// <summary>
    /// Paid changes are the used changes minus the free allowance (VIP free count plus any active
    /// Privilege bonus), floored at 0. Example: 3 VIP free plus a bonus of 2, with 7 used, gives 2.
    /// </summary>
    public int GetRMBChangeCardTimes()
    {
        int total = GameConfig.get<SociatyShakaVipConfig>(UserInfoModel.inst.vip.ToString()).freeCount;
        if (RegressionModel.inst.ActOpenOrNot && RegressionModel.inst.CheckRegressionActHave("Privilege"))
        {
            RegressionData _data = RegressionModel.inst.RegressionDatas["Privilege"];
            RegressionPrivilegeInfo _info = _data.Obj as RegressionPrivilegeInfo;
            if (!RegressionModel.inst.CheckRegressionActTimeOver(_data) && _info.ShakaEnabel)
            {
                total += _info.FreeChangeCountForShaka;
            }
        }
        return hadChangedTimes - total >= 0 ? hadChangedTimes - total : 0 ;
    }
    /*
     * 获取指定随机次数宝箱SociatyShakaAwardConfig
     * 
     * */
    public SociatyShakaAwardConfig GetConfigByCount(int num)
    {
        Dictionary<string, ConfigData> allCfgs = GameConfig.getConfig("SociatyShakaAwardConfig");    
        foreach( ConfigData d in allCfgs.Values)
        {
            SociatyShakaAwardConfig cfg = d as SociatyShakaAwardConfig;
            if (cfg != null)
            {
                if (cfg.count == num)
                {
                    return cfg;
                }
            }
        }
        return null;
    }



    /// <summary>
    /// Compares the size of the position's list with its cap constant. Soldier is never full, and
    /// an unknown position returns false.
    /// </summary>
    public bool OnPositionCountFull(int _position)//需不需要打开任命职位界面（相关工会职位已满 如副会长只允许2人）
    {
        bool r = false;
        switch ((SociatyPositionLevel)_position)
        {
            case SociatyPositionLevel.Chief:
                r = m_MemberOfLevel1_List.Count >= ChiefMaxValue;
                break;
            case SociatyPositionLevel.ChiefOfficer:
                r = m_MemberOfLevel2_List.Count >= ChiefOfficerMaxValue;
                break;
            case SociatyPositionLevel.Commander:
                r = m_MemberOfLevel3_List.Count >= CommanderMaxValue;
                break;
            case SociatyPositionLevel.EliteSoldier:
                r = m_MemberOfLevel4_List.Count >= EliteSoldierMaxValue;
                break;
            case SociatyPositionLevel.Soldier:
                break;
        }
        return r;
    }
    public void OnAddPosition(SociatySystemModel.MemberInfo _info)
    {
        // The list is chosen from the record's current m_position. OnReMovePosition uses the same
        // rule, so removing must happen before m_position is changed.
        switch ((SociatyPositionLevel)_info.m_position)
        {
            case SociatyPositionLevel.Chief:
                s_instance.m_MemberOfLevel1_List.Add(_info);
                break;
            case SociatyPositionLevel.ChiefOfficer:
                s_instance.m_MemberOfLevel2_List.Add(_info);
                break;
            case SociatyPositionLevel.Commander:
                s_instance.m_MemberOfLevel3_List.Add(_info);
                break;
            case SociatyPositionLevel.EliteSoldier:
                s_instance.m_MemberOfLevel4_List.Add(_info);
                break;
            case SociatyPositionLevel.Soldier:
                s_instance.m_MemberOfLevel5_List.Add(_info);
                break;
        }
    }
    public void OnReMovePosition(SociatySystemModel.MemberInfo _info)
    {
        switch ((SociatyPositionLevel)_info.m_position)
        {
            case SociatyPositionLevel.Chief:
                s_instance.m_MemberOfLevel1_List.Remove(_info);
                break;
            case SociatyPositionLevel.ChiefOfficer:
                s_instance.m_MemberOfLevel2_List.Remove(_info);
                break;
            case SociatyPositionLevel.Commander:
                s_instance.m_MemberOfLevel3_List.Remove(_info);
                break;
            case SociatyPositionLevel.EliteSoldier:
                s_instance.m_MemberOfLevel4_List.Remove(_info);
                break;
            case SociatyPositionLevel.Soldier:
                s_instance.m_MemberOfLevel5_List.Remove(_info);
                break;
        }
    }
    /// <summary>
    /// Adds the record to the target position's list and then updates m_position, but does not
    /// remove it from its old list. To move a member, OnReMovePosition must run first while
    /// m_position still holds the old value. A Chief target adds to no list and only sets the
    /// field.
    /// </summary>
    public void OnJoinOtherPosition(SociatySystemModel.MemberInfo _info, int _position)
    {
        if (_position.Equals(SociatyPositionLevel.ChiefOfficer.GetHashCode()))
        {
            m_MemberOfLevel2_List.Add(_info);
        }
        else if (_position.Equals(SociatyPositionLevel.Commander.GetHashCode()))
        {
            m_MemberOfLevel3_List.Add(_info);
        }
        else if (_position.Equals(SociatyPositionLevel.EliteSoldier.GetHashCode()))
        {
            m_MemberOfLevel4_List.Add(_info);
        }
        else if (_position.Equals(SociatyPositionLevel.Soldier.GetHashCode()))
        {
            m_MemberOfLevel5_List.Add(_info);
        }
        _info.m_position = _position;
    }
    public bool OnHasRightToSetPosition(SociatySystemModel.MemberInfo _info, int _targetPosition)
    {
        // A chief may assign any position. Anyone else may only assign positions whose number is
        // greater than their own.
        if (SociatySystemModel.OnAmIChief(_info))
        {
            return true;
        }
        return _info.m_position < _targetPosition;
    }

    public void AddMembersFromApplyDic(string uid)
    {
        // Does nothing if uid is not among the applications. The application entry is left in
        // place, and each call appends a new record, so repeating a uid duplicates the member.
        if (s_instance.m_sociatyApplyRoleDic.ContainsKey(uid))
        {
            var data = s_instance.m_sociatyApplyRoleDic[uid];
            MemberInfo memberInfo = new MemberInfo();
            memberInfo.m_uid = data.UID;
            memberInfo.m_icon = data.Icon.ToString();
            memberInfo.m_exp = data.Exp;
            memberInfo.m_lastQuitTime = data.Time;
            memberInfo.m_contribution = 0;
            memberInfo.m_name = data.Name;
            memberInfo.m_position = SociatyPositionLevel.Soldier.GetHashCode();
            memberInfo.vip = data.vip;
            s_instance.m_MemberList.Add(memberInfo);
            s_instance.m_MemberOfLevel5_List.Add(memberInfo);
        }
    }

    /// <summary>
    /// 创建成员
    /// </summary>
    /// <param name="data">Data.</param>
    public SociatySystemModel.MemberInfo CreateOneMemberInfo(SociatyApplyRoleData data)
    {
        MemberInfo memberInfo = new MemberInfo();
        memberInfo.m_uid = data.UID;
        memberInfo.m_icon = data.Icon.ToString();
        memberInfo.m_exp = data.Exp;
        memberInfo.m_lastQuitTime = data.Time;
        memberInfo.m_contribution = 0;
        memberInfo.m_name = data.Name;
        memberInfo.m_position = SociatyPositionLevel.Soldier.GetHashCode();
        memberInfo.vip = data.vip;
        return memberInfo;
    }

    public void InitEffectData()
    {
        if (m_sociatyEffecDataDic == null)
            m_sociatyEffecDataDic = new Dictionary<string, SociatyEffectData>();
        var _configdic = GameConfig.getConfig("TechEffectConfig");
        List<TechEffectConfig> _list = new List<TechEffectConfig>();
        // Rows not stored as TechEffectConfig become null entries here, and reading _config.id on
        // them throws.
        foreach (var data in _configdic)
        {
            _list.Add(data.Value as TechEffectConfig);
        }
        int maxNum = _list.Count;
        for (int i = 0; i < maxNum; i++)
        {
            TechEffectConfig _config = _list[i];
            // Existing ids are skipped, so calling this again keeps their exp and isOpen values.
            if (!m_sociatyEffecDataDic.ContainsKey(_config.id))
            {
                var data = new SociatyEffectData(_config);
                data.id = _config.id;
                data.exp = 0;
                // This writes only _lv. The level that is read back still comes from exp 0 through
                // GetTechLv.
                data.lv = 1;
                data.isOpen = false;
                m_sociatyEffecDataDic.Add(_config.id, data);
            }
        }
    }
    /// <summary>
    /// 查自己是否是会长(涉及解除收到的会长权利、能否任命另一个会长)
    /// </summary>
    /// <returns></returns>
    public bool CheckMineAmIChief()
    {
        bool r = false;
        if (m_myMemberInfo != null)
        {
            r = m_myMemberInfo.m_position.Equals(SociatyPositionLevel.Chief.GetHashCode());
        }
        return r;
    }
    /// <summary>
    /// 判断_info这个人是否是会长
    /// </summary>
    /// <param name="_info">_info.</param>
    public static bool OnAmIChief(SociatySystemModel.MemberInfo _info)
    {
        bool r = false;
        if (_info != null)
        {
            r = _info.m_position.Equals(SociatyPositionLevel.Chief.GetHashCode());
        }
        return r;
    }

    public static bool OnIsChiefPosition(int _position)
    {
        return _position.Equals(SociatyPositionLevel.Chief.GetHashCode());
    }

    /// <summary>
    /// The level comes from the entry's exp. Level 0 returns 0. A level past the end of effectArr
    /// leaves the string empty before formatting. The formatted value is divided by 100, so an
    /// entry of 15 yields 0.15.
    /// </summary>
    private float GetValueEffect(string id)
    {
        
        TechEffectConfig config = null;
        float ResultValue = 0;
        if (m_sociatyEffecDataDic.ContainsKey(id))
        {
            config = m_sociatyEffecDataDic[id]._baseConfig;
            string _value = "";
            int lv = m_sociatyEffecDataDic[id].lv;
            if (lv < 1)
                return 0;

            if (lv <= config.effectArr.Length - 1) _value = config.effectArr[lv];

            if (config != null)
            {
                ResultValue = Utils.PropFormat(_value) / 100;
            }
        }
        return ResultValue;
    }
    //科技进度信息界面显示不同等级信息
    public string GetValueEffectStr(string id,int lv)
    {
        TechEffectConfig config = GameConfig.get<TechEffectConfig>(id);        
        if (config == null)
            return "";
        string _value = "";
        float ResultValue = 0;
        // Only levels from 1 to effectArr.Length-1 pick an entry. Any other level returns "". The
        // raw string is returned.
        if (lv <= config.effectArr.Length - 1 && lv >0) _value = config.effectArr[lv];
        
        ResultValue = Utils.PropFormat(_value) * config.block / 100;
        return _value;
        
    }
    public int GetMemberCountMax()
    {
        var _config = GameConfig.get<SociatyConfig>(SociatyLv.ToString());
        if (_config != null)
        {
            return _config.content;
        }
        return 99;
    }

    public void OnSetSociatyNameNull()
    {
        m_sociatyName = "";
    }
    /// <summary>
    /// 下一级需要经验
    /// </summary>
    /// <returns></returns>
    public int NextLvExp()
    {
        // The row keyed by the current level holds the exp needed to reach the next level.
        int _MaxLv = Config.getConfig("SociatyExpConfig").Count;
        int _exp = 10;
        _exp = Config.get<SociatyExpConfig>(SociatyLv.ToString()).needExp;
        return _exp;
    }
    /// <summary>
    /// 下一级人数上限
    /// </summary>
    /// <returns></returns>
    public int GetNextLvMemberCount()
    {
        int _MaxLv = Config.getConfig("SociatyConfig").Count;
        int _count = 1;
        int _lv = SociatyLv;
        if (_lv >= _MaxLv)
        {
            _count = Config.get<SociatyConfig>(_lv.ToString()).content;
        }
        else
        {
            _lv = UnityEngine.Mathf.Clamp(_lv, 1, SociatySystemModel.SoldierMaxValue);
            _count = Config.get<SociatyConfig>((_lv + 1).ToString()).content;
        }
        return _count;
    }
    /// <summary>
    /// 转换等级(向下取整)
    /// </summary>
    public int ExpToLv(Dictionary<string, ConfigData> _configdic, int _exp)
    {
        int _count = 1;
        foreach (var _data in _configdic)
        {
            int needExp = Utils.StrToInt(_data.Value.Get("needExp"));
            if (_exp < needExp || needExp == 0)
            {
                break;
            }
            _count++;
        }
        return _count;
    }
  
    /// <summary>
    /// 科技满级检测
    /// </summary>
    /// <returns><c>true</c>, if effec full lv was ised, <c>false</c> otherwise.</returns>
    /// <param name="sid">Sid.</param>
    /// <param name="lv">Lv.</param>
    public bool IsEffecFullLv(string sid, int lv)
    {
        TechEffectConfig _confgi = GameConfig.get<TechEffectConfig>(sid);
        if (_confgi == null)
            return true;
        int _lvlimitMax = _confgi.lvlimit.Length;
        if (lv >= _lvlimitMax)
            return true;
        int _limitLv = _confgi.lvlimit[lv];
        if (SociatyLv >= _limitLv)
            return false;
        return true;
        
    }

    public int GetIconShowTips(params object[] args)
    {
        // Returns 0 while the state is 1 (Releasing) or there is no guild name. Otherwise it
        // returns 1 if an activity wants attention or donations remain, else 0.
        if (s_instance.m_sociatyState.Equals(1))
            return 0;
        else if (string.IsNullOrEmpty(m_sociatyName))
            return 0;
        else if (CheckActivityBtnShowRed())
            return 1;
        else
            return HasDonateTimes() ? 1 : 0;
    }

    public bool IsVisible()
    {
        return true;
    }
    /// <summary>
    /// Two steps. First, some donation item must still have uses left for the current VIP level; a
    /// missing count reads as 0. Then some open effect must be at level 0, or below the last effect
    /// level and not blocked by IsEffecFullLv.
    /// </summary>
    public bool HasDonateTimes()
    {
        var all = Config.getConfig("SociatyTechContributionConfig");
        int allcont = 0;
        int curCont = 0;
        bool have = false;
        foreach (SociatyTechContributionConfig d in all.Values)
        {
            // ContributionCountMax is indexed by VIP level, so it needs an entry for each VIP
            // level.
            allcont = d.ContributionCountMax[UserInfoModel.inst.vip];
             SociatyTechDonateDic.TryGetValue(d.PropSID, out curCont);
            if (allcont > curCont)
            {
                have = true;
                break;
            }
        }
        if (!have)
            return false;
        foreach (var _data in s_instance.m_sociatyEffecDataDic.Values)
        {
            if (_data.isOpen)
            {
                if (_data.lv == 0)
                    return true;
                if (_data._baseConfig.effectArr.Length - 1 < _data.lv)
                {
                    continue;
                }
                else if (_data._baseConfig.effectArr.Length - 1 == _data.lv)
                {
                    continue;
                }
                else  
                {
                    if (s_instance.IsEffecFullLv(_data.id, _data.lv))
                    {
                        continue;       //满级
                    }
                    return true;//可激活并有次数
                }
            }         
        }
        return false;
    }

    /// <summary>
    /// Indexed by how many renames have been done, reusing the last entry once past the end.
    /// Example: costs 0, 100, 200 with 5 renames gives 200.
    /// </summary>
    public int GetChangeNameCost()
    {
        int cost = 0;
        SociatyBaseConfig cfg = GameConfig.get<SociatyBaseConfig>("1");
        int count = m_sociatyChangeNameCount;
        if (cfg.changeNameCost.Length > count)
        {
            cost = cfg.changeNameCost[count];
        }
        else
        {
            cost = cfg.changeNameCost[cfg.changeNameCost.Length - 1];
        }
        return cost;
    }

    public string getbeadsName(int id)
    {
        string str = "";
        switch (id)
        {
            case 1:
                str = "fanwen";
                break;
            case 2:
                str = "bai";
                break;
            case 3:
                str = "hei";
                break;
            case 4:
                str = "zi";
                break;
        }
        return str;
    }
    private bool CheckActivityShakaShowRed()
    {
        bool r = false;
        // Red while joins used are below the maximum.
        r = hadJoinedTimes < maxJoinTimes;
        return r;
    }

    public bool CheckActivityBtnShowRed()
    {
        // Like GetIconShowTips, this is suppressed while the state is 1 or there is no guild name.
        if (m_sociatyState == 1 || m_sociatyName == "")
            return false;
        var allActivitys = GameConfig.getConfig("SociatyActivityConfig");
        foreach (var d in allActivitys)
        {
            var data = d.Value as SociatyActivityConfig;
            // Activities are matched by the config's keyName. Unknown keys are skipped.
            switch (data.keyName)
            {
                case "shaka":
                    if (CheckActivityShakaShowRed()) return true;
                    break;
                case "armyBoss":
                    if (ArmyBossModel.inst.GetIconShowTips() > 0) return true;
                    break;
                case "armyTrial":
                    if (ArmyTrialModel.Inst.GetIconShowTips() > 0) return true;
                    break;
                case "armyFeast":
                    if (ArmyFeastModel.inst.GetIconShowTips() > 0) return true;
                    break;
                default: continue;
            }
        }
        return false;
    }

    public bool CheckSociatyActOpen(eSociatyActivity act)
    {
        var allActivitys = GameConfig.getConfig("SociatyActivityConfig");
        foreach (var d in allActivitys)
        {
            var data = d.Value as SociatyActivityConfig;
            // The enum name must equal keyName exactly, and the guild level must reach the
            // activity's lv.
            if (data != null && data.keyName.Equals(act.ToString()) && data.lv <= SociatyLv)
            {
                return true;
            }
        }
        return false;
    }
    public string GetJobStrBy(SociatyPositionLevel type)
    {
        // The language key is built from the enum's integer value. The end marker returns an empty
        // string.
        return (type != SociatyPositionLevel.end) ? Lang.get(string.Format("Army_Job_{0}",(int)type)) : String.Empty;
    }
}
