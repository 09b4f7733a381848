/*
 * Holds the Guard Athena run state: twenty stage entries keyed 1 to GUARD_ATHENA_MAX_BOUNT, skill
 * levels and counts, star totals, the guarded roles and sweep eligibility. The constructor builds
 * stage data once from NPC config, and setters later fill each stage's enemies, boss awards and
 * boxes. RefreshAllBountState derives pass flags from currentBount and guardOver. Role health
 * lives on the shared GuardAthenaRoles list and is reset or overwritten from server data. A
 * comma-separated sid list cached in PlayerPrefs records which roles last fought.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuardAthenaModel : BaseModel
{
    public const int GUARD_ROLE_MIN_LV = 15;
    public const string LEVEL_ID = "99999";
    public const string ATHENA_SID = "1000001";
    public const int ATHENALEVELLIMIT = 30;

    public const int GUARD_ATHENA_MAX_BOUNT = 20;
    public static GuardAthenaModel inst { get { return Facade.getModuleModel<GuardAthenaController, GuardAthenaModel>(); } }

    public long lastClickTime = 0;

    /// <summary> 关卡配置（礼包）,1男，2女</summary>
    public Dictionary<int, List<AthenaGiftConfig>> AthenaGifts = new Dictionary<int, List<AthenaGiftConfig>>();

    /// <summary> 守护的英雄 </summary>
    public List<RoleData> GuardAthenaRoles = new List<RoleData>();

    Dictionary<int, GuardAthenBountData> BountsDic;//守护雅典娜数据

    public int GiftStageCfg ;//女王送礼配置项，通过关数和性别查找

    private Dictionary<string, AthenaSkillData> AthenaSkills;
    private bool guardOver = false;

    /// <summary>守护雅典娜每页重置 </summary>
    public int ResetGuardNum;
    /// <summary>获得的星星总数 </summary>
    public int TotalStar;
    public int LastGuardWave = 0;
    private int currentBount = 1; //当前关卡
    public int SweepState = 0;
    /// <summary>
    /// -1 means the value has not yet been read from PlayerPrefs. After loading, 2 means opened and
    /// 1 means not opened.
    /// </summary>
    private int mHasOpenBox = -1; //宝箱未打开
    public bool HasOpenBox
    {
        get
        {
            //按照Uid保存
            if(mHasOpenBox == -1)
            {
                // PlayerPrefs.GetInt returns 0 for a missing key. A first read of 0 therefore
                // stores 2 and reports the box as opened; only a stored 1 gives false.
                int state = PlayerPrefs.GetInt(UserInfoModel.inst.Uid + "IsOpenAthenaBox");
                mHasOpenBox = state;
                if (state > 1) return true;
                else if(state < 1)
                {
                    mHasOpenBox = 2;
                    PlayerPrefs.SetInt(UserInfoModel.inst.Uid + "IsOpenAthenaBox", mHasOpenBox);
                    return true;
                }
                else return false;
            }
            else
                return mHasOpenBox > 1;
        }
        set
        {
            // Stores 2 or 1 so that a persisted value never falls back to the unread or missing
            // state.
            mHasOpenBox = value ? 2 : 1;
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + "IsOpenAthenaBox", mHasOpenBox);
        }
    }

    private int awardStar = 0; /// <summary>可以领取的星星数量 </summary>

    bool mIsAllSweepDown = false;
    public bool IsAllSweepDown
    {
        get
        {
            return mIsAllSweepDown;
        }
        set
        {
            // The setter persists 1 or 0 under a uid-prefixed key, while the getter returns only
            // the in-memory value.
            mIsAllSweepDown = value;
            int i = mIsAllSweepDown ? 1 : 0;
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + "_GuardAthenaSweep", i);

        }
    }

    public GuardAthenaModel()
    {
        AthenaSkills = new Dictionary<string, AthenaSkillData>();
        BountsDic = new Dictionary<int, GuardAthenBountData>();

        //初始化关卡数据
        for (int k = 1; k <= GUARD_ATHENA_MAX_BOUNT; k++)
        {
            // Each stage's enemy base data comes from the team config named by that stage's
            // AthenaBountNPCConfig entry, so both configs need an entry for every stage 1 to 20.
            GuardAthenBountData data = new GuardAthenBountData(k);
            string npc = GameConfig.get<AthenaBountNPCConfig>(k.ToString()).npcId;
            data.EmemyInfo.BaseData = GameConfig.get<AthenaNPCTeamConfig>(npc);
            BountsDic.Add(k, data);
        }
    }

    void ClearSkill()
    {
        AthenaSkills.Clear();
    }

    public Dictionary<string, AthenaSkillData> GetSkills()
    {
        return AthenaSkills;
    }
    public void AddSkill(AthenaSkillData skill)
    {
        AthenaSkills.Add(skill.DB.id,skill);
    }

    public void SkillUp(string id,int lv=1)
    {
        // Counted skills (isCount == 1) keep their level, and UsableCount grows by prop indexed
        // with the current Lv. For example, Lv 2 with prop "1","3","5" adds 5. Other skills gain
        // lv levels instead.
        if (GameConfig.get<AthenaGiftConfig>(id).isCount == 1)
            AthenaSkills[id].UsableCount += int.Parse(GameConfig.get<AthenaGiftConfig>(id).prop[AthenaSkills[id].Lv]);
        else
        {
            AthenaSkills[id].Lv+=lv;
        }
    }

    public void UseSkillCount(string id)
    {
        AthenaSkills[id].UsableCount--;
    }

    /// <summary>
    /// 是否可以挑战
    /// </summary>
    public bool CanChallenge
    {
        get
        {
            bool flag = false;

            // A pending reset (ResetGuardNum > 0) allows a challenge even after the run is over.
            // Otherwise the run must not be over and at least one role of level 15 or more must
            // have Hp above 0.
            if (ResetGuardNum > 0)
            {
                return true;
            }
            else
            {
                //当前活动是否已经结束
                if (guardOver == false)
                    //兵力条件
                    if (GetCanFightRoles(false).Count > 0)
                        flag = true;
            }
            return flag;
        }
    }

    public bool GuardOver
    {
        get
        {
            return guardOver;
        }
    }

    public void GuardAthenaGameOver()
    {
        // Jumping to the last stage with guardOver set makes RefreshAllBountState mark every stage
        // passed. It also makes CheckAthenaBoxRedPoint include stage 20 itself.
        CurrentBount = GUARD_ATHENA_MAX_BOUNT;
        guardOver = true;
    }

    public void UseStar(int star)
    {
        TotalStar -= star;
        // Stars are clamped at zero: 3 stars minus 5 leaves 0.
        if (TotalStar < 0)
        {
            TotalStar = 0;
        }
        GlobalEvent.dispatch(eGuardAthenaEvent.StarUpdate);
    }

    public void GetInfoResetAthenaBountData()
    {
        // Only learned skills and per-stage contents are reset; the twenty stage objects stay in
        // the dictionary.
        ClearSkill();
        foreach (KeyValuePair<int, GuardAthenBountData> kv in BountsDic)
        {
            kv.Value.Reset();
        }
    }

    public void ResetModel()
    {
        TotalStar = 0;
        awardStar = 0;
        guardOver = false;
        // Removing the cached battle roles makes GetCacheBattleRoles return an empty list and
        // OnGameFailRefreshRoles do nothing until CacheBattleRoles runs again.
        PlayerPrefs.DeleteKey("guardAthenaBattleRole");
    }

    public int AwardStar
    {
        get
        {
            return awardStar;
        }
    }

    public void SetAwardStar(int star)
    {
        awardStar = star;
    }

    public void SetGuardOver(bool over)
    {
        guardOver = over;
    }
            
    public int CurrentBount
    {
        get
        {
            return currentBount;
        }
        set
        {
            currentBount = value;
        }
    }

    public void RestAwardStar()
    {
        awardStar = 0;
    }

    public void SetCurrentBountState()
    {
        BountsDic[currentBount].Pass = true;
    }

    public void SetBountBossBoxState(int bount)
    {
        BountsDic[bount].EmemyInfo.AwardsIsGet = true;
    }

    public GuardAthenBountData OpenAthenaBox(int bount)
    {
        // The stage must already have an AthenaBox; one box moves from Num to OpenedNum.
        BountsDic[bount].AthenaBox.Num--;
        BountsDic[bount].AthenaBox.OpenedNum++;
        return BountsDic[bount];
    }

    public void ClearBountDic()
    {
        for (int k = 1; k <= GUARD_ATHENA_MAX_BOUNT; k++)
        {
            // With every box cleared, RefreshAllBountState can only mark stages below currentBount
            // as passed until boxes are set again.
            BountsDic[k].AthenaBox = null;
        }
    }

    public GuardAthenBountData SkipAthenaBox(int bount)
    {
        BountsDic[bount].AthenaBox.Skip = true;
        return BountsDic[bount];
    }

    public void RefreshAllBountState()
    {
        //突围已结束,整张地图绘制为通过
        if (guardOver)
        {
            foreach(KeyValuePair<int, GuardAthenBountData> kv in BountsDic)
            {
                kv.Value.Pass = true;
            }
        }
        else
        {
            // Stages below currentBount are marked passed, and later stages only when their box is
            // opened. Pass is only ever set here, never cleared. For example, currentBount 5 marks
            // stages 1 to 4.
            foreach (KeyValuePair<int,GuardAthenBountData> kv in BountsDic)
            {
                if (kv.Value.Bount < currentBount)
                {
                    kv.Value.Pass = true;
                }
                else
                {
                    if (kv.Value.AthenaBox != null && kv.Value.AthenaBox.Opened)
                    {
                        kv.Value.Pass = true;
                    }
                }
            }
        }
    }

    public void OnGameFailRefreshRoles()
    {
        string battleRoles = PlayerPrefs.GetString("guardAthenaBattleRole");
        if (string.IsNullOrEmpty(battleRoles))
            return;
        string[] tempArr = battleRoles.Split(',');
        if (tempArr.Length == 0)
            return;

        for (int index = 0; index < GuardAthenaRoles.Count; index++)
        {
            // Every role whose sid is in the cached comma-separated list gets Hp and Xp set to 0,
            // so all roles that fought the lost battle count as fallen.
            if (tempArr.Contains(GuardAthenaRoles[index].Sid))
            {
                GuardAthenaRoles[index].Hp = 0;
                GuardAthenaRoles[index].Xp = 0;
            }
        }
    }

    public void SetBountEnemyInfo(int bount, GuardAthenaEnemyData enemy)
    {
        GetBountData(bount).EmemyInfo.User = enemy.User;
        GetBountData(bount).EmemyInfo.EnemyList = enemy.EnemyList;
    }

    public void SetCurrentBountBossBox(List<AwardData> awards)
    {
        GetBountData(currentBount).EmemyInfo.BossAwards = awards;
    }

    public void SetBountAthenaBoxInfo(int bount, AthenaBoxInfo boxInfo)
    {
        GetBountData(bount).AthenaBox = boxInfo;
    }

    public GuardAthenBountData GetCurrentBountData()
    {
        return GetBountData(CurrentBount);
    }

    public GuardAthenBountData GetBountData(int bount)
    {
        // An unknown stage number logs an error and returns null, so the setters below that use
        // the result directly need bount in 1 to 20.
        if (BountsDic.ContainsKey(bount))
        {
            return BountsDic[bount];
        }
        else
        {
            Log.error("get guardAthen bount error by " + bount);
            return null;
        }
    }

    public Dictionary<int, GuardAthenBountData> GetAllBoundData()
    {
        return BountsDic;
    }

    public GuardAthenBountData CheckBeforeBountAthenaBox()
    {
        // Stage 1 has no previous stage. Otherwise the previous stage is returned only if it is
        // passed and still holds a box that was not skipped.
        if (CurrentBount == 1)
            return null;
        GuardAthenBountData data = GetBountData(CurrentBount - 1);
        if (data != null && data.Pass && data.AthenaBox != null && !data.AthenaBox.Skip)
        {
            return data;
        }
        return null;
    }

    public bool CheckLevelLimit()
    {
        if (UserInfoModel.inst.Lv >= ATHENALEVELLIMIT)
            return true;
        return false;
    }

    public void CacheBattleRoles(string roles)
    {
        PlayerPrefs.SetString("guardAthenaBattleRole", roles);
    }

    public List<RoleData> GetCacheBattleRoles()
    {
        string battleRoles = PlayerPrefs.GetString("guardAthenaBattleRole");
        List<RoleData> list = new List<RoleData>();
        if (string.IsNullOrEmpty(battleRoles))
        {
            return list;
        }
            
        // The result follows the order of the sid array returned by
        // BagModel.inst.CheckCacheSaveSid. Only roles with Hp above 0 and level 15 or more are
        // kept, so fallen roles drop out of the lineup.
        string[] tempArr = BagModel.inst.CheckCacheSaveSid(battleRoles);
        if (tempArr != null)
        {
            for (int i = 0; i < tempArr.Length; i++)
            {
                for (int j = 0; j < GuardAthenaRoles.Count; j++)
                {
                    if (GuardAthenaRoles[j].Sid.Equals(tempArr[i]) && GuardAthenaRoles[j].Hp > 0
                        &&GuardAthenaRoles[j].Lv >= GUARD_ROLE_MIN_LV)
                    {
                        list.Add(GuardAthenaRoles[j]);
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Sweeping works in whole pages of four stages. The allowed count is the larger of the VIP
    /// count (raised to the regression privilege count while that activity runs) and the level
    /// count. It is capped by LastGuardWave, rounded down to a multiple of 4, and must reach
    /// currentBount. Example: LastGuardWave 10 and count 7 give min 7, rounded to 4; currentBount 1
    /// returns 4, currentBount 5 returns 0.
    /// </summary>
    public int GetCanSweepWave()
    {
        // Any nonzero SweepState disables sweeping.
        if (SweepState > 0)
            return 0;
        VipConfig vipCfg = GameConfig.get<VipConfig>(UserInfoModel.inst.vip.ToString());
        UserConfig userCfg = GameConfig.get<UserConfig>(UserInfoModel.inst.Lv.ToString());
        if (vipCfg == null || userCfg == null)
            return 0;
        if (currentBount > LastGuardWave)
            return 0;
        int vipSweep = 0;
        int lvSweep, privilegeSweep;
        if (RegressionModel.inst.ActOpenOrNot && RegressionModel.inst.CheckRegressionActHave("Privilege"))
        {
            RegressionData data = RegressionModel.inst.RegressionDatas["Privilege"];
            RegressionPrivilegeInfo info = data.Obj as RegressionPrivilegeInfo;
            if (!RegressionModel.inst.CheckRegressionActTimeOver(data) && info.AthenaEnabel)
            {
                vipSweep = Mathf.Max(vipCfg.GuardAthenaSweepCount, info.AthenaSweepCount);
            }
            else
            {
                vipSweep = vipCfg.GuardAthenaSweepCount;
            }
        }
        else
        {
            vipSweep = vipCfg.GuardAthenaSweepCount;
        }
        lvSweep = userCfg.GuardAthenaSweepCount;
        privilegeSweep = Mathf.Max(vipSweep, lvSweep);
        if (LastGuardWave >= 4 && privilegeSweep>0)
        {
            int tempPage = LastGuardWave>privilegeSweep?privilegeSweep:LastGuardWave;
            tempPage = (tempPage / 4) * 4;
            if (tempPage > 0 && tempPage >= currentBount)
            {
                return tempPage;
            }
        }
        return 0;
    }

    public bool CheckAthenaBoxRedPoint()
    {
        int tempBount = CurrentBount;
        // After game over CurrentBount is 20, so the increment makes stage 20 count as a stage
        // already reached.
        if (GuardOver)
            tempBount++;
        Dictionary<int, GuardAthenBountData>  dataList = inst.GetAllBoundData();
        foreach (GuardAthenBountData data in dataList.Values)
        {
            if (tempBount > data.Bount)
            {
                // A red point shows when a reached stage still has boxes left (Num > 0) and
                // HasOpenBox is false.
                if (data.AthenaBox != null && data.AthenaBox.Num > 0 && !HasOpenBox)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckGuardRoleAllDead()
    {
        for (int i = 0; i < GuardAthenaRoles.Count; i++)
        {
            if (GuardAthenaRoles[i].Hp > 0)
            {
                return false;
            }
        }
        // An empty roster also counts as all dead.
        return true;
    }

    public List<RoleData> GetCanFightRoles(bool containsDead)
    {
        List<RoleData> tempList = new List<RoleData>();
        for (int index = 0; index < GuardAthenaRoles.Count; index++)
        {
            // With containsDead true, every role of level 15 or more is returned regardless of Hp.
            if (GuardAthenaRoles[index].Lv >= GUARD_ROLE_MIN_LV && (containsDead || GuardAthenaRoles[index].Hp > 0))
                tempList.Add(GuardAthenaRoles[index]);
        }
        return tempList;
    }

    public void Rebirth(string sid)
    {
        for (int i = 0; i < GuardAthenaRoles.Count; i++)
        {
            if (GuardAthenaRoles[i].Sid.Equals(sid))
            {
                // Revives at half of BaseMaxHp, truncated: 1001 gives 500. Every entry with that
                // sid is set.
                GuardAthenaRoles[i].Hp = (int)(GuardAthenaRoles[i].BaseMaxHp * 0.5f);
            }
        }
    }

    public void RefreshGuardAthenaRoles(Dictionary<string,RoleData> serverRoles = null)
    {
        // Without server data, every role returns to BaseMaxHp with Xp cleared. With server data,
        // listed roles copy MaxHp (from the server BaseMaxHp), Hp and Xp, and unlisted roles are
        // restored to full.
        if (serverRoles == null)
        {
            for (int i = 0; i < GuardAthenaRoles.Count; i++)
            {
                GuardAthenaRoles[i].Hp = GuardAthenaRoles[i].BaseMaxHp;
                GuardAthenaRoles[i].Xp = 0;
            }
        }
        else
        {
            for (int i = 0; i < GuardAthenaRoles.Count; i++)
            {
                if (serverRoles.ContainsKey(GuardAthenaRoles[i].Sid))
                {
                    GuardAthenaRoles[i].MaxHp = serverRoles[GuardAthenaRoles[i].Sid].BaseMaxHp;
                    GuardAthenaRoles[i].Hp = serverRoles[GuardAthenaRoles[i].Sid].Hp;
                    GuardAthenaRoles[i].Xp = serverRoles[GuardAthenaRoles[i].Sid].Xp;
                }else
                {
                    GuardAthenaRoles[i].Hp = GuardAthenaRoles[i].BaseMaxHp;
                    GuardAthenaRoles[i].Xp = 0;
                }
            }
        }
    }
}
