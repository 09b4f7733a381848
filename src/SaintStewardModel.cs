/*
 * Keeps the steward's list of daily chores and sends its one-tap sweep requests to the server. On
 * the first GetData call, SaintStewardModel builds one StewardData for each SaintStewardConfig row
 * and sorts the rows into four category lists by numeric type. On every later call it only
 * refreshes counts, completion flags, costs and tips, reading them from other feature models
 * through getListData. IsRedPoint calls GetData, so checking the red dot also refreshes the data.
 * SaintStewardNet wraps the server routes: most store the caller's callback in a field and run it
 * from a parser when the reply arrives, while ArmyBossSweep is a coroutine that sends one request
 * at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Model
/// </summary>
public class SaintStewardModel : BaseModel
{

    /// <summary>
    /// Every read fetches the model from Facade again and overwrites the static field, so the
    /// instance returned is always the one Facade currently holds.
    /// </summary>
    public static SaintStewardModel Inst
    { 
        get 
        {
            return inst = Facade.getModuleModel<SaintStewardController, SaintStewardModel>();  
        }
    }
    private static SaintStewardModel inst;

    /// <summary>
    /// Holds every steward entry in config order. The four lists below hold the same StewardData
    /// objects, so a refresh through AllStewardData also updates them.
    /// </summary>
    public List<StewardData> AllStewardData = new List<StewardData>();
    public List<StewardData> CallStewardData = new List<StewardData>();//抽卡
    public List<StewardData> DayStewardData = new List<StewardData>();//日常
    public List<StewardData> ChallengeStewardData = new List<StewardData>();//挑战
    public List<StewardData> GroupStewardData = new List<StewardData>();//公会

    /// <summary>
    /// Used as PlayerPrefs keys. A stored value of 1 sets IsDrawAward on the JJC and Astrogeddon
    /// entries; a missing key reads as 0, which gives false.
    /// </summary>
    public string StewardJJCStoreKey;//管家竞技场
    public string StewardAstrogeddonStoreKey;//管家星界宝藏

    //iTrialSaint
    public ArmorType optionType = ArmorType.Null;
    /// <summary>
    /// Rebuilt from StewardArmorTypeConfig on each StoleTest refresh. optionType is restored from
    /// the PlayerPrefs value under the entry's storeKey plus "Toggle".
    /// </summary>
    public List<StewardArmorTypeConfig> chapterID = new List<StewardArmorTypeConfig>();

    // Boss
    public List<BossFightReward> bossFightRewardList = new List<BossFightReward>();

    /********************************************/ //Maze
    public List<MazeTypeConfig> maxeNow;
    /*******************军团技能*********************/
    public SociatyTechContributionConfig DonateConfig;
    public SociatyEffectData DonateData;

    /// <summary>
    /// Set by AddDiff to the difficulty of the last passed reward entry for today's boss; it keeps
    /// its old value if none has been passed.
    /// </summary>
    public int bossDifficulty;

    /// <summary>
    /// 初始化数据
    /// </summary>
	public void GetData()
    {

        // Any exception during a build or refresh is logged by its message only and not rethrown,
        // so callers such as IsRedPoint carry on with whatever data exists.
        try
        {
            // An empty AllStewardData means a first build. Once it holds entries, later calls only
            // refresh them in place and never read the config again.
            if (AllStewardData.Count == 0)
            {
                Dictionary<string, ConfigData> dic = Config.getConfig<SaintStewardConfig>();
                foreach (ConfigData item in dic.Values)
                {
                    SaintStewardConfig ssc = (SaintStewardConfig)item;
                    StewardData data = new StewardData(ssc);
                    getListData(data);
                    // IsSteward is decided only here, during the first build. It is true only when
                    // the saved flag under storeKey equals 1 and the player level has reached
                    // openLV.
                    if (PlayerPrefs.GetInt(data.baseData.storeKey) == 1 && data.baseData.openLV <= UserInfoModel.inst.Lv)
                        data.IsSteward = true;
                    else
                        data.IsSteward = false;
                    AllStewardData.Add(data);
                }
                // Sorts entries into categories by the numeric value of type. Values up to 4 go to
                // Call, 5 to 11 to Day, 12 to 16 to Challenge and 17 or more to Group. For
                // example, type 12 lands in ChallengeStewardData.
                for (int i = 0; i < AllStewardData.Count; i++)
                {
                    int type = (int)AllStewardData[i].type;

                    if (type <= 4)
                    {
                        CallStewardData.Add(AllStewardData[i]);
                    }
                    else if (type > 4 && type <= 11)
                    {
                        DayStewardData.Add(AllStewardData[i]);
                    }
                    else if (type > 11 && type <= 16)
                    {
                        ChallengeStewardData.Add(AllStewardData[i]);
                    }
                    else if (type >= 17)
                    {
                        GroupStewardData.Add(AllStewardData[i]);
                    }
                }
            }
            else
            {
                // Refresh path. Each entry's live values are rewritten, but category membership
                // and IsSteward stay as they were set at build time.
                for (int i = 0; i < AllStewardData.Count; i++)
                {
                    getListData(AllStewardData[i]);
                }
            }
          
        }
        catch (Exception ex)
        {
            Log.error(ex.Message);
        }
        
    }
    
    /// <summary>
    /// Fills id, Count, IsOver, consume, consumeData and tips for one entry, based on its type.
    /// Values come from the lottery, task, level, maze, trial, guild and boss models. Several
    /// branches also change state on those models as a side effect.
    /// </summary>
    private void getListData(StewardData data)
    {
        switch (data.type)
        {
            case StewardDataType.Null:
                break;
            case StewardDataType.GoldCall:
                data.id = LotteryModel.lotteryCoinId;
                // Free gold draws left are the configured free count minus the draws already used;
                // for example, 5 minus 2 gives Count 3. The entry counts as done only at exactly
                // zero.
                data.Count = LotteryModel.goldLotteryConfig.freeCount - LotteryModel.Inst.coinFreeUseCount;
                data.IsOver = data.Count == 0;
                break;
            case StewardDataType.DiamondCall:
                data.id = LotteryModel.lotteryStoneId;
                data.Count = LotteryModel.Inst.rmbFreeCount;
                data.IsOver = data.Count == 0;
                break;
            case StewardDataType.SpecialCall:
                data.id = LotteryModel.lotteryVipId;
                data.Count = LotteryModel.Inst.specialFreeCount;
                data.IsOver = data.Count == 0;
                break;
            case StewardDataType.ForceCall:
                data.id = RoleEquipCardModel.Inst.m_LotteryID;
                data.Count = RoleEquipCardModel.Inst.m_DiamondFreeCount;
                data.IsOver = data.Count == 0;
                break;
            case StewardDataType.EliteFB:
                // Progress comes from the daily quest with key "41001". If that quest is missing,
                // the entry is marked done and Count keeps its previous value.
                Dictionary<string, TaskInfoFromServer> dailyInfoTasks1 = TaskSystemModel.s_instance.OnDailyOrAchievementInfoDic(eTaskType.eDailyQuest);
                if (dailyInfoTasks1.ContainsKey("41001"))
                {
                    TaskInfoFromServer task = dailyInfoTasks1["41001"];
                    data.Count = task.m_progress.ToInt();
                    data.IsOver = task.Done;
                }
                else
                {
                    data.IsOver = true;
                }
                // Uses the three-star elite level for the sweep target. The cost is its Strength
                // times the remaining runs; for example, Strength 6 with MaxCount 3 and Count 1
                // gives 12 pvePoint. Without such a level, id and cost are left unchanged.
                LevelData jylevel = LevelModel.inst.GetThreeStarLevel(LevelStyle.JY);
                if (jylevel != null)
                {
                    data.id = jylevel.Id.ToInt();
                    data.consume = jylevel.Strength;
                    AwardData cda = new AwardData(Def.GoodsResType.pvePoint, data.consume * (data.baseData.MaxCount - data.Count));
                    data.consumeData = cda;
                }
                break;
            case StewardDataType.CommonFB:
                Dictionary<string, TaskInfoFromServer> dailyInfoTasks2 = TaskSystemModel.s_instance.OnDailyOrAchievementInfoDic(eTaskType.eDailyQuest);
                if (dailyInfoTasks2.ContainsKey("41000"))
                {
                    TaskInfoFromServer task = dailyInfoTasks2["41000"];
                    data.Count = task.m_progress.ToInt();
                    data.IsOver = task.Done;
                }
                else
                {
                    data.IsOver = true;
                }
                LevelData ptlevel = LevelModel.inst.GetThreeStarLevel(LevelStyle.PT);
                if (ptlevel != null)
                {
                    data.id = ptlevel.Id.ToInt();

                    data.consume =  ptlevel.Strength;
                    // Same cost rule as the elite branch, but it takes the remaining runs from
                    // data.maxCount rather than baseData.MaxCount.
                    AwardData pda = new AwardData(Def.GoodsResType.pvePoint, data.consume * (data.maxCount - data.Count));
                    data.consumeData = pda;
                }
                break;
            case StewardDataType.GoldPointing://检查是否已经点金过,点金
                // Switches GoldPointingModel to single, non-continuous mode before reading
                // GPCount. Any later use of that model therefore sees these settings.
                GoldPointingModel.s_instance.GPType = eGPType.GP;
                GoldPointingModel.s_instance.m_ContinuousGP = false;
                
                data.Count = GoldPointingModel.s_instance.GPCount;
				
				var gpa = new AwardData(Def.GoodsResType.rmb, data.consume);
				data.consumeData = gpa;
				
                // Done once at least one gold pointing has been used today.
                data.IsOver = data.Count >= 1;
                break;
            case StewardDataType.SkillUp://稀有技能强化
                Dictionary<string, TaskInfoFromServer> dailyInfoTasks5 = TaskSystemModel.s_instance.OnDailyOrAchievementInfoDic(eTaskType.eDailyQuest);
                if (dailyInfoTasks5.ContainsKey("41003"))
                {
                    TaskInfoFromServer task = dailyInfoTasks5["41003"];
                    data.Count = task.m_progress.ToInt();
                    data.IsOver = task.Done;
                }
                else
                {
                    data.IsOver = true;
                }
				
				// The skill upgrade cost is the whole consume value in money; it is not multiplied
				// by the remaining count.
				var sua = new AwardData(Def.GoodsResType.money, data.consume);
					data.consumeData = sua;

                break;
            case StewardDataType.MicrocosmOutburst://小宇宙爆发
                Dictionary<string, TaskInfoFromServer> dailyInfoTasks6 = TaskSystemModel.s_instance.OnDailyOrAchievementInfoDic(eTaskType.eDailyQuest);
                if (dailyInfoTasks6.ContainsKey("41007"))
                {
                    TaskInfoFromServer task = dailyInfoTasks6["41007"];
                    data.Count = task.m_progress.ToInt();
                    data.IsOver = task.Done;
                }
                else
                {
                    data.IsOver = true;
                }
				

				// Star soul cost scales with the remaining bursts, maxCount minus Count.
				var muo = new AwardData(Def.GoodsResType.starSoul, data.consume * (data.maxCount - data.Count));
                data.consumeData = muo;
                break;
            case StewardDataType.JJC:
                Dictionary<string, TaskInfoFromServer> dailyInfoTasks3 = TaskSystemModel.s_instance.OnDailyOrAchievementInfoDic(eTaskType.eDailyQuest);
                if (dailyInfoTasks3.ContainsKey("41002"))
                {
                    TaskInfoFromServer task = dailyInfoTasks3["41002"];
                    data.Count = task.m_progress.ToInt();
                    data.IsOver = task.Done;
                }
                else
                {
                    data.IsOver = true;
                }
                // Besides task progress, the JJC entry records whether its reward flag was saved
                // under StewardJJCStoreKey.
                if (PlayerPrefs.GetInt(StewardJJCStoreKey) == 1)
                    data.IsDrawAward = true;
                else
                    data.IsDrawAward = false;
                break;
            case StewardDataType.Astrogeddon:
                Dictionary<string, TaskInfoFromServer> dailyInfoTasks4 = TaskSystemModel.s_instance.OnDailyOrAchievementInfoDic(eTaskType.eDailyQuest);
                if (dailyInfoTasks4.ContainsKey("41017"))
                {
                    TaskInfoFromServer task = dailyInfoTasks4["41017"];
                    data.Count = task.m_progress.ToInt();
                    data.IsOver = task.Done;
                }
                else
                {
                    data.IsOver = true;
                }
                if (PlayerPrefs.GetInt(StewardAstrogeddonStoreKey) == 1)
                    data.IsDrawAward = true;
                else
                    data.IsDrawAward = false;
                break;
            case StewardDataType.GuardAthena://守卫雅典娜丝
                // Count shows the current bounty value. The entry is done once no guard resets
                // remain, meaning ResetGuardNum is zero or less.
                data.Count = GuardAthenaModel.inst.GetCurrentBountData().Bount;
                data.IsOver = GuardAthenaModel.inst.ResetGuardNum <= 0;
                break;
            case StewardDataType.BossChallenge://boss挑战
                AddDiff(data);
                break;
            case StewardDataType.Maze:
             // Collects every maze config whose OpenTimeCheck contains today's weekday, as
             // returned by STime for the fixed offset. A config that lists the same day twice is
             // added twice.
             Dictionary<string, ConfigData> mazeConfig=    Config.getConfig<MazeTypeConfig>();
             List<MazeTypeConfig> listMazeConfig=new List<MazeTypeConfig>();
             foreach (var item in mazeConfig)
                 {
                     listMazeConfig.Add((MazeTypeConfig)item.Value);
                 }
             int todyNum=STime.OnGetOffsetDayOfWeek(-18000L);
             
            maxeNow = new List<MazeTypeConfig>();
               
                    for (int i = 0; i < listMazeConfig.Count; i++)
                    {
                        for (int j = 0; j < listMazeConfig[i].OpenTimeCheck.Length; j++)
                        {
                            if (listMazeConfig[i].OpenTimeCheck[j] == todyNum)
                            {
                                maxeNow.Add(listMazeConfig[i]);
                            }
                        }
                    }
                    // For each maze open today, the pass-level list keyed by its SID is cleared or
                    // created. A request for finished levels is then sent; its reply fills the
                    // list later, so code reading mTypePassLevel right after this call sees empty
                    // lists.
                    for (int i = 0; i < maxeNow.Count; i++)
                    {
                        string mazeint = maxeNow[i].SID.ToString();
                        if (MazeModel.s_instance.mTypePassLevel.ContainsKey(mazeint))
                            MazeModel.s_instance.mTypePassLevel[mazeint].Clear();
                        else
                            MazeModel.s_instance.mTypePassLevel.Add(mazeint, new List<string>());
                        GameNetBase.getNet<MazeNet>().GetFinishMazeType(Utils.StrToInt(mazeint), (ErlKVMessage msg) =>
                        {
                            object erlt = msg.getValue("msg");
                            if (erlt is ErlArray)
                            {
                                ErlArray arr = erlt as ErlArray;
                                for (int j = 0; j < arr.Value.Length; j++)
                                {
                                    MazeModel.s_instance.mTypePassLevel[mazeint].Add(arr.Value[j].getValueString());

                                }
                            }
                        });
                    }
                    // Three open mazes get the general tip. Any other count gets the tip naming
                    // the first maze open today.
                    if (maxeNow.Count == 3)
                    {
                        
                        data.baseData.tips = Lang.get("SaintStewar_Tips_30");
                    }
                    else
                        data.baseData.tips = Lang.get("SaintStewar_Tips_39",maxeNow[0].Name);
                    // Count adds up the remaining resets of every maze in today's info, plus one
                    // for each maze not yet entered today. maxCount is MaxCount times the number
                    // of those mazes. For example, one first-time maze with 2 resets and one other
                    // with 1 gives Count 4; with MaxCount 3, maxCount is 6.
                    int num = 0;
                    int wholenum = 0;
                    foreach (var item in MazeModel.s_instance.m_TodayMazeInfoDic)
                    {
                        MazeBaseInfo MBI = item.Value;
                        if(MBI.m_firstTimeToday)
                            num += MBI.m_remainResetCount + 1;
                        else
                            num += MBI.m_remainResetCount;
                        wholenum += data.baseData.MaxCount;
                    }
                    data.Count = num;
                    data.maxCount = wholenum;
                    data.IsOver = data.Count == 0;
                break;
            case StewardDataType.StoleTest:
                // PlayerPrefs returns 0 for a missing key, so optionType falls back to whatever
                // ArmorType has the value 0.
                int savedOption = PlayerPrefs.GetInt(data.baseData.storeKey + "Toggle");
                optionType = (ArmorType)savedOption;
                chapterID.Clear();
                Dictionary<string, ConfigData> armorConfigDic = Config.getConfig<StewardArmorTypeConfig>();
                foreach (var item in armorConfigDic)
                {
                    chapterID.Add((StewardArmorTypeConfig)item.Value);
                }
                // Gives each armor chapter missing from the difficulty record a default difficulty
                // of 1, so later lookups by ArmorSID find an entry.
                for (int i = 0; i < chapterID.Count; i++) {
                    if (!ClothTrialModel.s_instance.m_chapterDiffcultyRecordDic.ContainsKey(chapterID[i].ArmorSID)) {
                        ClothTrialModel.s_instance.m_chapterDiffcultyRecordDic.Add(chapterID[i].ArmorSID, 1);
                    }
                }
                // Trials used equal all trials plus bought trials, minus the remaining buys and
                // the remaining trials. The entry is done once that total reaches 6. For example,
                // 3 + 2 - 0 - 0 = 5 leaves it open.
                data.IsOver = (ClothTrialModel.s_instance.m_allTrialCount + ClothTrialModel.s_instance.m_allTrialBuyCount - ClothTrialModel.s_instance.m_remainTrialBuyCount) - ClothTrialModel.s_instance.m_remainTrialCount >= 6;
                data.Count = ClothTrialModel.s_instance.m_remainTrialCount;
                break;
            case StewardDataType.ItsukiSara:
                // Done only when nothing can be collected right now and at least one garrison is
                // placed.
                data.IsOver = !SharasojyuModel.s_instance.IsCanGet() && SharasojyuModel.s_instance.HasGarrisonNum > 0;
                break;
            case StewardDataType.GroupDonate:
                // Always reads contribution config "1". Count is how many times its PropSID was
                // donated, with 0 if it was never donated. The entry is done only when Count
                // equals maxCount exactly.
                DonateConfig = Config.get<SociatyTechContributionConfig>("1");
                if (SociatySystemModel.s_instance.SociatyTechDonateDic.ContainsKey(DonateConfig.PropSID))
                    data.Count = SociatySystemModel.s_instance.SociatyTechDonateDic[DonateConfig.PropSID];
                else
                    data.Count = 0;
                
                data.consume = GetCostMoney(DonateConfig);
                data.IsOver = data.Count == data.maxCount;
                // DonateData ends up as the last effect entry whose id matches the current guild
                // skill, or keeps its old value if none matches.
                foreach (var kvp in SociatySystemModel.s_instance.m_sociatyEffecDataDic) {
                    if (kvp.Value.id == SociatySystemModel.s_instance.m_sociatySkill.ToString())
                    {
                        DonateData = kvp.Value;
                    }
                
                }

                // The donation cost is the per-donation price from GetCostMoney times the
                // donations left; for example, 160 times 2 gives 320 money.
                AwardData Da = new AwardData(Def.GoodsResType.money, data.consume * (data.maxCount - data.Count));
                data.consumeData = Da;
                break;
            case StewardDataType.GroupBoss:
                // Remaining guild boss attempts; the entry is done at zero.
                data.Count=ArmyBossModel.inst.remainCount;
                data.IsOver = data.Count == 0;

                break;
        }
       
    }
    /// <summary>
    /// Applies the "army_skill" guild discount when a sale is on, treating the discount value as a
    /// fraction of 1000 and rounding up. For example, cost 15 with value 700 gives 15 × 700 / 1000
    /// = 10.5, which becomes 11. Without a sale, the config cost is returned as is.
    /// </summary>
    private int GetCostMoney(SociatyTechContributionConfig con)
    {
        int origincost = con.Cost;
            
        if (GuildDefinitelyModel.inst.IsSale)
        {
            GdDiscountData gdcon = GuildDefinitelyModel.inst.SaleDic.Find(k => k.id.Equals("army_skill"));

            int miao = gdcon.value;
            float hundred = origincost * miao / 1000f;
            origincost = Mathf.CeilToInt(hundred);
        }
        
        return origincost;
    }
    
    /// <summary>
    /// Prepares the boss entry: it selects today's boss in BossFightModel, keeps only that boss's
    /// reward rows, and derives the sweep target, remaining attempts, tip and cost.
    /// </summary>
    private void AddDiff(StewardData data)
    { 
        BossFightModel.inst.CurrentBossId = BossFightModel.inst.GetTodayBossLevelId();
        Dictionary<string, ConfigData> loginConfig = Config.getConfig<BossFightReward>();
        // bossFightRewardList is rebuilt for today's boss on every refresh.
        bossFightRewardList.Clear();
        foreach (BossFightReward length in loginConfig.Values)
        {
            if (length.bossID == BossFightModel.inst.CurrentBossId)
            {
                bossFightRewardList.Add(length);
            }
        }

        // Rows are checked in config order, so the last passed row decides bossDifficulty and
        // data.id. If no row is passed, both keep their earlier values.
        for (int i = 0; i < bossFightRewardList.Count; i++)
        {
            if (BossFightModel.inst.CheckPass(bossFightRewardList[i].id))
            {
                bossDifficulty = bossFightRewardList[i].bossDifficulty;
                data.id = bossFightRewardList[i].bossID;
            }  
        }

        data.Count = BossFightModel.inst.LeftChallegeTimes;

        // The boss's display name for the tip comes from its fight config, whose bossId points to
        // a role config.
        BossFightConfig _BossFightConfig = Config.get<BossFightConfig>(BossFightModel.inst.CurrentBossId.ToString());
        RoleConfig roleConfig = GameConfig.get<RoleConfig>(_BossFightConfig.bossId);

        data.baseData.tips = Lang.get("SaintStewar_Tips_34", roleConfig.name);

        // Cost is consume pvePoint per remaining attempt. For example, 10 consume with 3 attempts
        // left gives 30.
        AwardData cda = new AwardData(Def.GoodsResType.pvePoint, data.consume  * data.Count);
                data.consumeData = cda;

        data.IsOver = data.Count == 0;
    }

    /// <summary>
    /// 红点状态
    /// </summary>
    /// <returns></returns>
    public bool IsRedPoint()
    {
        // Refreshes all entries first, so every red dot check also runs the side effects of
        // getListData, including the maze network requests.
        GetData();
        for (int i = 0; i < AllStewardData.Count; i++)
        {
            // Entries above the player's level are ignored, so locked chores never light the red
            // dot.
            if (AllStewardData[i].baseData.openLV > UserInfoModel.inst.Lv)
                continue;
            if (AllStewardData[i].IsOver == false)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 是否开启
    /// </summary>
    /// <returns></returns>
    public bool IsOpen()
    {
        // The steward is open if any single StewardOpenConfig row has both its level and its VIP
        // requirement met by the player. An empty config returns false.
        Dictionary<string, ConfigData> loginConfig = Config.getConfig<StewardOpenConfig>();
        foreach (ConfigData ICD in loginConfig.Values)
        {
            StewardOpenConfig children = (StewardOpenConfig)ICD;
            if (UserInfoModel.inst.Lv >= children.lv && UserInfoModel.inst.vip>= children.vip)
                return true;
        }
        return false;
    }
    
}
	
/// <summary>
/// 圣域管家
/// </summary>
public class SaintStewardNet : GameNetBase
{
    /// <summary>
    /// Each request below keeps only the latest callback in its field. If a second call is made
    /// before the first reply, both replies run the newer callback.
    /// </summary>
    private CallBack<List<AwardData>> callAstrogeddon;
    public void Astrogeddon(int times,CallBack<List<AwardData>> call)
    {
        callAstrogeddon = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/astrogeddon/sweep");
        msg.addValue("times", new ErlInt(times));
        Access(msg, PareseAstrogeddon);
    }
    /// <summary>
    /// Turns each array inside the reply into an AwardData. A reply that is not an array yields an
    /// empty list, and the callback still runs.
    /// </summary>
    private void PareseAstrogeddon(ErlKVMessage msg)
    {
        ErlArray erra = msg.getValue("msg") as ErlArray;
        List<AwardData> list = new List<AwardData>();
        if (erra != null)
        {
            for (int i = 0; i < erra.Value.Length; i++)
            {
                ErlArray itemInfos = (erra.Value[i]) as ErlArray;
               list.Add(new AwardData(itemInfos));
            }
        }
        if (callAstrogeddon != null)
        {
            callAstrogeddon(list);
        }
    }

    private CallBack callArena;
    public void Arena(int times,CallBack call)
    {
        callArena = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/arena/house_keeper_sweep");
        msg.addValue("times", new ErlInt(times));
        Access(msg, PareseArena);
    }
    /// <summary>
    /// The reply content is ignored; the callback only signals that the server answered.
    /// </summary>
    private void PareseArena(ErlKVMessage msg)
    {
        if (callArena != null)
        {
            callArena();
           
        }
    }

    private CallBack callHero;
    public void Hero(CallBack call)
    {

        callHero = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/hero/house_keeper_skill_up");
        Access(msg, PareseHero);
    }
    private void PareseHero(ErlKVMessage msg)
    {
        if (callHero != null)
        {
            callHero();

        }
    }
    private CallBack callUniverse;
    public void Universe(int times, CallBack call)
    {
        callUniverse = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/universe/house_keeper_universe_up");
        // A times value of 0 leaves the key out of the request entirely.
        if(times!=0)
        msg.addValue("times", new ErlInt(times));
        Access(msg, PareseUniverse);
    }
    private void PareseUniverse(ErlKVMessage msg)
    {
        if (callUniverse != null)
        {
            callUniverse();
        }
    }
    private CallBack<List<AwardData>, List<AwardData>> callShara;
    public void Shara(CallBack<List<AwardData>, List<AwardData>> call)
    {
        callShara = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/house_keeper_resource_gain");
        Access(msg, PareseShara);
    }
    /// <summary>
    /// Splits the rewards so that hero experience comes as the first callback argument and all
    /// other rewards as the second.
    /// </summary>
    private void PareseShara(ErlKVMessage msg)
    {
        ErlArray erra = msg.getValue("msg") as ErlArray;
        List<AwardData> otherAwards = new List<AwardData>();
        List<AwardData> heroExpAwards = new List<AwardData>();
        if (erra != null)
        {
            for (int i = 0; i < erra.Value.Length; i++)
            {
                ErlArray itemInfos = (erra.Value[i]) as ErlArray;
                AwardData data = new AwardData(itemInfos);
                if (data.mAwardType == AwardType.hero_exp)
                    heroExpAwards.Add(data);
                else
                    otherAwards.Add(data);

            }
        }
        if (callShara != null)
        {
            callShara(heroExpAwards, otherAwards);
        }
    }
    /// <summary>
    /// Sends the boss ID, difficulty and run count as given and passes the raw reply to the caller
    /// without parsing it.
    /// </summary>
    public void BossSweep(int boosId,int diff,int times, CallBack<ErlKVMessage> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/challenge_boss/house_keeper_sweep");
        msg.addValue("bosssid", new ErlInt(boosId));
        msg.addValue("difficulty", new ErlInt(diff));
        msg.addValue("times", new ErlInt(times));
        Access(msg, call);
    }

    public void GuardAthenaSweep(CallBack<ErlKVMessage> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/guard/house_keeper_sweep");
        Access(msg, call);
    }

    /// <summary>
    /// Coroutine: splits the string on ';' and sends one sweep request per non-empty entry, putting
    /// the ';' back on each. num counts both skipped entries and received replies. The loop waits
    /// while i &gt;= num, so the next request starts only after the current reply. For example,
    /// "a;;b" sends a, waits for num 1, skips the empty entry (num 2), then sends b and waits for
    /// num 3.
    /// </summary>
    public IEnumerator ArmyBossSweep(string str,CallBack<List<AwardData>, int> callback)
    {
        string[] arrrolesid = str.Split(';');

        List<AwardData> award18 = new List<AwardData>();
        int num = 0;
        int failNum=0;
        for (int i = 0; i < arrrolesid.Length; i++)
        {
            if (arrrolesid[i] == "")
            {
                num++;
                continue ;
            }
            arrrolesid[i] = arrrolesid[i] + ";";
            ErlKVMessage arkvmsg = new ErlKVMessage("/sgame/army_boss_port/house_keeper_fight_sweep");
            arkvmsg.addValue("array", new ErlString(arrrolesid[i]));
            // Handles one reply. An ok reply is either an error array starting with the army time
            // code, a string error code, or a list of rewards added to award18. Errors increase
            // failNum and show a tip.
            Access(arkvmsg, erarr => { 
                if (erarr.Cmd.Equals("r_ok"))
                {
                    ErlType erry = erarr.getValue("msg");
                    if(erry is ErlArray)
                    {
                        ErlArray erry1 = (ErlArray)erarr.getValue("msg");
                        if(erry1.Value[0] is ErlString && erry1.Value[0].getValueString()== "army_boss_error_add_army_time")
                        {
                            failNum++;
                            // The second element of the error array is read as seconds and shown
                            // in h:m:s format.
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_army_boss_error_add_army_time", Utils.SecondFormat(erry1.Value[1].getValueString().ToInt(), "h:m:s")));
                        }
                        else
                        {
                            for (int j = 0; j < erry1.Value.Length; j++)
                            {
                                award18.Add(new AwardData(erry1.Value[j] as ErlArray));
                            }
                        }
                    }
                    if(erry is ErlString)
                    {
                        failNum++;
                        GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("SaintStewar_"+erry.getValueString()));
                    }
                }
                
                // Runs for every reply, ok or not, so the coroutine moves on even after a failed
                // request.
                num++; } );
            while (i >= num)
                yield return null;
        }
        // Runs once after all entries are handled, with all rewards collected and the number of
        // failed requests.
        if (callback != null)
        {
            callback(award18, failNum);
        }
        yield break;
    }

    /// <summary>
    /// 军团技能捐献
    /// </summary>
    private CallBack<List<AwardData>> callDonateSkill;
    public void DonateSkill(string _armyuid, int _id, int _type,int _times, CallBack<List<AwardData>> callback){
        callDonateSkill = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/army/house_keeper_donate_skill");
        msg.addValue("armyuid", new ErlString(_armyuid));
        msg.addValue("skill", new ErlInt(_id));
        msg.addValue("type", new ErlInt(_type));
        msg.addValue("times", new ErlInt(_times));
        Access(msg, PareseDonateSkill);
    }
    /// <summary>
    /// The callback runs only for an "r_ok" reply; any other reply leaves the caller without a
    /// callback.
    /// </summary>
    private void PareseDonateSkill(ErlKVMessage msg)
    {
        if (msg.Cmd == "r_ok")
        {
            ErlArray erra = msg.getValue("msg") as ErlArray;
            List<AwardData> list = new List<AwardData>();
            if (erra != null)
            {
                for (int i = 0; i < erra.Value.Length; i++)
                {
                    ErlArray itemInfos = (erra.Value[i]) as ErlArray;
                    list.Add(new AwardData(itemInfos));
                }
            }
            if (callDonateSkill != null)
            {
                callDonateSkill(list);
            }
        }
    }

    /// <summary>
    /// 副本
    /// </summary>
    /// <param name="sid"></param>
    /// <param name="callback"></param>

    public void DuplicateSweep(int sid, int times,CallBack<List<AwardData>> callback)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/duplicate/house_keeper_sweep");
        msg.addValue("sid", new ErlInt(sid));
        msg.addValue("times", new ErlInt(times));
        Access(msg, 
           (kvmsg) => {
               if (kvmsg.Cmd == "r_ok")
               {
                   ErlType erlType = kvmsg.getValue("msg");
                   // A string reply is an error code. It is shown as a tip and the callback gets
                   // null instead of a list.
                   if (erlType is ErlString)
                   {
                       string value = erlType.getValueString();
                       GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_NetTips_" + value));
                       callback(null);
                   }
                   else
                   {
                       List<AwardData> dataList = new List<AwardData>();
                       ErlArray erry = erlType as ErlArray;

                       // Role experience arrives as a new running total, not as a gain. Each total
                       // is turned into the gain over baseExp, which then moves forward. For
                       // example, with Exp 1000 and totals 1200 and 1500, the gains are 200 and
                       // 300. A total below the current value is skipped.
                       long baseExp = UserInfoModel.inst.Exp;
                       int expAll = 0;

                       for (int i = 0; i < erry.Value.Length; i++)
                       {
                           ErlArray items = erry.Value[i] as ErlArray;

                           for (int j = 0; j < items.Value.Length; j++)
                           {
                               ErlArray item = items.Value[j] as ErlArray;
                               if (item.Value[0].getValueString().Equals("role_exp"))
                               {
                                   long expFuture = item.Value[1].getValueString().ToInt();

                                   if(expFuture < baseExp)
                                       continue;
                                   
                                   expAll = (int)(expFuture - baseExp);
                                   
                                   baseExp += expAll;

                                   AwardData AD1 = new AwardData(Def.GoodsResType.exp, expAll);
                                   AD1.MergeToList(ref dataList);

                                   continue;
                               }

                               // All other rewards go through MergeToList, so items of the same
                               // kind from different sweep rounds are combined in dataList.
                               AwardData AD = new AwardData(item);
                               AD.MergeToList(ref dataList);
                           }
                       }
                       if (callback != null)
                       {
                           callback(dataList);
                       }

                   }
               }
           });
    }

    /// <summary>
    /// 密教
    /// </summary>
    private CallBack<List<AwardData>> callMazeSweep;

    public void OnMazeSweep(CallBack<List<AwardData>> _callBack)
    {
        callMazeSweep = _callBack;
        ErlKVMessage msg = new ErlKVMessage("/sgame/maze/sweep_all");
        Access(msg, PareseOnMazeSweep);
        
    }
    /// <summary>
    /// Like the donation parser, this ignores replies other than "r_ok" and does not run the
    /// callback for them.
    /// </summary>
    private void PareseOnMazeSweep(ErlKVMessage msg)
    {
        if (msg.Cmd == "r_ok")
        {
            ErlArray erra = msg.getValue("msg") as ErlArray;
            List<AwardData> list = new List<AwardData>();
            if (erra != null)
            {
                for (int i = 0; i < erra.Value.Length; i++)
                {
                    ErlArray itemInfos = (erra.Value[i]) as ErlArray;
                    list.Add(new AwardData(itemInfos));
                }
            }
            if (callMazeSweep != null)
            {
                callMazeSweep(list);
            }
        }
    }
}
