/*
 * Holds the client-side state of the fetter road mode and turns config tables into a chapter,
 * level and boss tree. InitSomeCfg builds that tree once, and GetLevelData and GetBossData search
 * it. The TempLevelData and TempBossData nodes compute their state on each read from the shared
 * Inst singleton, using the CheckBossIsLocked condition checks and the PassLevelId list. Fight
 * counts and claimed star awards feed AwardRedIsShow and GetIconShowTips, which drive the icon's
 * red-dot tip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lorbebex;

public class FetterRoadModel : BaseModel, IIconTips
{
    /// <summary>
    /// A boss or level is None when its conditions are not all met, Passed when cleared, and NoPass
    /// when open but not cleared, as computed by TempBossData.BossState and
    /// TempLevelData.LevelState.
    /// </summary>
    public enum eBossState
    {
        None,
        Passed,
        NoPass
    }

    /// <summary>
    /// Looked up through Facade on every access rather than cached, so the node classes below read
    /// the model registered for FetterRoadController.
    /// </summary>
    public static FetterRoadModel Inst
    {
        get { return Facade.getModuleModel<FetterRoadController, FetterRoadModel>(); }
    }

    public float endTime;
    /// <summary>
    /// Keyed by main-level config id; each list holds one TempLevelData per entry of that config's
    /// levelId array, in array order.
    /// </summary>
    public Dictionary<string, List<TempLevelData>> LevelData = new Dictionary<string, List<TempLevelData>>();
    public List<FetterRoadMainLevelCfg> AllMainLevelCfg;
    /// <summary>
    /// Holds boss config ids (FetterRoadBossLvCfg.id) that count as cleared; read by boss and level
    /// state and by condition kind 12.
    /// </summary>
    public List<string> PassLevelId = new List<string>();
    /// <summary>
    /// Star award thresholds already claimed, stored as the string form of
    /// FetterRoadStarAwardCfg.num.
    /// </summary>
    public List<string> GettedStarAward = new List<string>();
    /// <summary>
    /// 今日已挑战次数
    /// </summary>
    public int FightNum;
    /// <summary>
    /// 可挑战次数上限
    /// </summary>
    public int MaxFightNum;
    /// <summary>
    /// 已领取的星级礼包总数
    /// </summary>
    public int GettedStarNum;
    public bool BattleJump;
    public int BattleResult;
    public string CurLevelId;
    public TempBossData CurBossData;
    public string CurBossLv;
    public string CurLevelType;
    public Vector3 CurLevelOffset;
    public int MaxUseRoleCount;
    /// <summary>
    /// 当前章节进度
    /// </summary>
    public int CurMainLevelIndex = 0;
    public Dictionary<string, int> UsedRoleList = new Dictionary<string, int>();

    public void InitSomeCfg()
    {
        // The tree is built only once: if any chapter is already loaded the method returns, so the
        // Clear below only ever runs on an empty dictionary.
        if (LevelData.Count > 0)
            return;
        LevelData.Clear();
        var mainLevelCfgs = Config.getConfig<FetterRoadMainLevelCfg>();
        AllMainLevelCfg = new List<FetterRoadMainLevelCfg>();
        foreach (FetterRoadMainLevelCfg mainCfg in mainLevelCfgs.Values)
        {
            AllMainLevelCfg.Add(mainCfg);

            var temp2 = new List<TempLevelData>();
            for (int i = 0; i < mainCfg.levelId.Length; i++)
            {
                FetterRoadLevelBossCfg bossCfg = GameConfig.get<FetterRoadLevelBossCfg>(mainCfg.levelId[i]);
                List<TempBossData> temp3 = new List<TempBossData>();
                // Each boss node wraps only its config; its timing fields keep their defaults and
                // its state is computed on read.
                for (int j = 0; j < bossCfg.bossId.Length; j++)
                {
                    var data = new TempBossData()
                    {
                        DB = GameConfig.get<FetterRoadBossLvCfg>(bossCfg.bossId[j])
                    }; 
                    temp3.Add(data);
                }
                var temp4 = new TempLevelData()
                {
                    DB = bossCfg,
                    BossData = temp3
                };
                temp2.Add(temp4);
            }
            // Dictionary.Add throws if two main-level configs share an id.
            LevelData.Add(mainCfg.id, temp2);
        }
    }

    /// <summary>
    /// Returns true only when every lockCondition row passes the single-row check, stopping at the
    /// first failing row; an empty condition array yields true. TempBossData.BossState treats false
    /// here as eBossState.None.
    /// </summary>
    public bool CheckBossIsLocked(FetterRoadBossLvCfg cfg)
    {
        for (int i = 0; i < cfg.lockCondition.Length; i++)
        {
            string[] con = cfg.lockCondition[i];
            if (!CheckBossIsLocked(con))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Evaluates one condition row: arr[0] selects the kind and the remaining entries are its
    /// parameters. When lab is given, its text is set before the check, so the label is filled
    /// whether or not the condition is met. Unknown kinds leave the label untouched and return
    /// false, and a role the player lacks fails every role-based kind.
    /// </summary>
    public bool CheckBossIsLocked(string[] arr, FUILabel lab = null)
    {
        RoleData roleData = null;
        bool isSuccess = false;
        StolePiece stolePiece;
        RoleMicrocosmData roleMicData;
        List<TalentTierData> tierData;
        int passAllValue;
        LevelData level;
        int value;
        bool isContain;
        string tost;
        int k;
        switch (arr[0])
        {
            default:
                break;

            case "1"://解锁该英雄的进阶阶数              [id，进阶阶数]
                roleData = BagModel.inst.GetRoleDataBySid(arr[1]);
                if (lab != null) 
                    lab.text = Lang.get("FetterRoad_Condition1", GameConfig.get<RoleConfig>(arr[1]).name, arr[2].ToInt());
                if (roleData == null)
                    return false;
                if( arr[2].ToInt() <= roleData.Star)
                    return true;
                break;

            case "2"://解锁该英雄的等级  [id，等级]
                roleData = BagModel.inst.GetRoleDataBySid(arr[1]);
                if (lab != null) 
                    lab.text = Lang.get("FetterRoad_Condition2", GameConfig.get<RoleConfig>(arr[1]).name, GameUtils.GetStageDescAddValue(arr[2].ToInt(), false));
                if (roleData == null)
                    return false;
                if (arr[2].ToInt() <= roleData.Stage)
                    return true;
                break;

            case "3"://解锁该英雄的战力 [id，战力值]
                roleData = BagModel.inst.GetRoleDataBySid(arr[1]);
                if (lab != null) 
                    lab.text = Lang.get("FetterRoad_Condition3", GameConfig.get<RoleConfig>(arr[1]).name, arr[2].ToInt());
                if (roleData == null)
                    return false;
                if (arr[2].ToInt() <= roleData.Fighting)
                    return true;
                break;

            case "4"://解锁该英雄的进阶    [id, 进阶阶数]
                roleData = BagModel.inst.GetRoleDataBySid(arr[1]);
                if (lab != null) 
                    lab.text = Lang.get("FetterRoad_Condition4", GameConfig.get<RoleConfig>(arr[1]).name, GameUtils.GetStageDescAddValue(arr[2].ToInt(), false));
                if (roleData == null)
                    return false;
                isSuccess = true;
                // Checks the six part ids listed for the role's current AddQualifications entry;
                // when the role has stole data, it fails as soon as one piece is missing or below
                // the required quality.
                for (int m = 0; m < 6; m++)
                {
                    string id = GameConfig.get<StoleConfig>(roleData.Sid).partIds[roleData.AddQualifications][m];
                    StoleData equipData = ClothModel.Inst.GetRoleStoleData(roleData.Sid);
                    if (equipData != null)
                    {
                        stolePiece = equipData.GetStolePiece(id);
                        if (stolePiece == null || arr[2].ToInt() > stolePiece.quality)
                        {
                            isSuccess = false;
                            break;
                        }
                    }
                }
                if (isSuccess)
                    return true;
                break;

            case "5":// [英雄Id, 洞穴Id，区域种类，拥有水平]
                roleData = BagModel.inst.GetRoleDataBySid(arr[1]);
                if (lab != null) lab.text = Lang.get("FetterRoad_Condition5", GameConfig.get<RoleConfig>(arr[1]).name, 
                    arr[2].ToInt(), GameUtils.GetStageDescAddValue(arr[3].ToInt(), false));
                if (roleData == null)
                    return false;
                roleMicData = MicrocosmModel.inst.RoleMicDic[roleData.Sid];
                if (roleMicData == null)
                    return false;
                // Met when any feel region has the requested index and at least the requested
                // stage.
                for (int k2 = 0; k2 < roleMicData.FeelRegionDatas.Count;k2++ )
                {
                    FeelRegionData regionData = roleMicData.FeelRegionDatas[k2];
                    if (arr[2].ToInt() == regionData.baseData.index && arr[3].ToInt() <= regionData.stage)
                        return true;
                }
                break;

            case "6"://解锁该英雄的天赋
                roleData = BagModel.inst.GetRoleDataBySid(arr[1]);
                if (lab != null) 
                    lab.text = Lang.get("FetterRoad_Condition6", GameConfig.get<RoleConfig>(arr[1]).name, arr[2].ToInt());
                if (roleData == null)
                    return false;
                tierData = RoleTalentModel.inst.GetTalentTierBy(roleData.Sid);
                if (tierData != null && tierData.Count > 0)
                {
                    for (int m2 = 0; m2 < tierData.Count; m2++)
                    {
                        // Needs an open tier at position arr[2] or later: with arr[2] = 3, tiers
                        // from index 2 onward are tested, and any open one passes.
                        if (arr[2].ToInt() <= m2 + 1 && RoleTalentModel.inst.CheckTalentTierOpen(roleData.Sid, tierData[m2]))
                            return true;
                    }
                }
                break;

            case "7":// 英雄时光通关总星数达到一定数量
                passAllValue = LevelModel.inst.GetAllChapterGainTotalStar();
                if (lab != null) 
                    lab.text = Lang.get("FetterRoad_Condition7", arr[1].ToInt());
                if (arr[1].ToInt() <= passAllValue)
                    return true;
                break;

            case "8":// 通关XX地图
                level = LevelModel.inst.GetLevelDataByLevelId(arr[1]);
                if (lab != null) lab.text = Lang.get("FetterRoad_Condition8", level != null ? level.baseData.name : "");
                // Cleared means a stored level with three or more stars; an unknown level id fails
                // and its label shows an empty name.
                if (level != null ? level.Star >= 3 : false)
                    return true;
                break;

            case "9":// 最大战力
                if (lab != null) 
                    lab.text = Lang.get("FetterRoad_Condition9", arr[1].ToInt());
                if (arr[1].ToInt() <= BagModel.inst.GetAllFighing(false))
                    return true;
                break;

            case "10":// 英雄战力大于等于一定数 [英雄个数，英雄战力值]
                value = 0;
                if (lab != null)
                    lab.text = Lang.get("FetterRoad_Condition10", arr[1].ToInt(), arr[2].ToInt());
                // Counts roles whose Fighting reaches arr[2] and returns as soon as the count
                // reaches arr[1]; with ["10","2","5000"] it passes on the second role at or above
                // 5000. With no roles the loop never runs and the check fails.
                foreach (RoleData item in BagModel.inst.RoleDataSidDic.Values)
                {
                    if (item.Fighting >= arr[2].ToInt())
                        value++;
                    if (value >= arr[1].ToInt())
                        return true;
                }
                break;

            case "11":// 任意一个英雄
                isContain = false;
                tost = "";
                // Every listed role name is joined with commas for the label, as in A,B,C, and the
                // condition passes if the player owns any one of them.
                for (k = 1; k < arr.Length; k++)
                {
                    if (k == arr.Length - 1)
                        tost += GameConfig.get<RoleConfig>(arr[k]).name;
                    else
                        tost += GameConfig.get<RoleConfig>(arr[k]).name + ",";
                    if (BagModel.inst.RoleDataSidDic.ContainsKey(arr[k]))
                        isContain = true;
                }
                if (lab != null)
                    lab.text = Lang.get("FetterRoad_Condition11", tost);
                if (isContain)
                    return true;
                break;

            case "12":
                if (lab != null) lab.text = Lang.get("FetterRoad_Condition12", GameConfig.get<FetterRoadBossLvCfg>(arr[1]).name1);
                if (PassLevelId.Contains(arr[1]))
                    return true;
                break;
        }
        return false;
    }

    /// <summary>
    /// Linear search over all chapters; returns the first level whose config id matches, or null.
    /// </summary>
    public TempLevelData GetLevelData(string id)
    {
        foreach (var item in LevelData.Values)
        {
            var temp = item.Find(l => l.DB.id == id);
            if (temp != null)
                return temp;
        }
        return null;
    }

    /// <summary>
    /// Same search one step deeper, matching boss config ids; null when no boss matches.
    /// </summary>
    public TempBossData GetBossData(string id)
    {
        foreach (var item in LevelData.Values)
        {
            for (int i = 0; i < item.Count; i++)
            {
                var lev = item[i];
                var temp = lev.BossData.Find(b => b.DB.id == id);
                if (temp != null)
                    return temp;
            }
        }
        return null;
    }

    /// <summary>
    /// 领取星级礼包红点
    /// </summary>
    public bool AwardRedIsShow()
    {
        // True when some award threshold is unclaimed and GettedStarNum has reached it; num 10
        // with GettedStarNum 12 and "10" absent from GettedStarAward shows the dot.
        foreach (FetterRoadStarAwardCfg item in Config.getConfig<FetterRoadStarAwardCfg>().Values)
        {
            if (!GettedStarAward.Contains(item.num.ToString()))
            {
                if (GettedStarNum >= item.num)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns 1 when fights remain (MaxFightNum 5 with FightNum 3 leaves 2) or a star award can be
    /// claimed, otherwise 0; args are ignored.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        if (MaxFightNum - FightNum > 0)
            return 1;
        else if (AwardRedIsShow())
            return 1;
        else
            return 0;
    }

    public bool IsVisible()
    {
        return true;
    }
}

/// <summary>
/// One level node built by InitSomeCfg, holding its level config and its boss nodes in bossId
/// order.
/// </summary>
public class TempLevelData
{
    public FetterRoadLevelBossCfg DB;
    public int Lv, Star;
    public float QTime, BTime, WTime;
    public List<TempBossData> BossData;
    /// <summary>
    /// Requires at least one boss. If the first boss reads None, the whole level is None. Otherwise
    /// the level is Passed only when every boss id is in PassLevelId, and NoPass as soon as one is
    /// missing; isPass is set when such a boss is found.
    /// </summary>
    public FetterRoadModel.eBossState LevelState
    {
        get
        {
            if (BossData[0].BossState == FetterRoadModel.eBossState.None)
                return FetterRoadModel.eBossState.None;
            else
            {
                bool isPass = false;
                for (int i = 0; i < BossData.Count; i++)
                {
                    if (!FetterRoadModel.Inst.PassLevelId.Contains(BossData[i].DB.id))
                    {
                        isPass = true;
                        break;
                    }
                }
                if (!isPass)
                    return FetterRoadModel.eBossState.Passed;
                else
                    return FetterRoadModel.eBossState.NoPass;
            }
        }
    }
}

public class TempBossData
{
    public FetterRoadBossLvCfg DB;
    public float QTime, BTime, WTime;
    /// <summary>
    /// Recomputed on every read from the model singleton, so it follows PassLevelId without a
    /// refresh; the condition check comes first, so a cleared boss whose conditions no longer hold
    /// reads as None.
    /// </summary>
    public FetterRoadModel.eBossState BossState
    {
        get
        {
            if (!FetterRoadModel.Inst.CheckBossIsLocked(DB))
                return FetterRoadModel.eBossState.None;
            else if (FetterRoadModel.Inst.PassLevelId.Contains(DB.id))
                return FetterRoadModel.eBossState.Passed;
            else
                return FetterRoadModel.eBossState.NoPass;
        }
    }
}
