/*
 * Tracks the tutorial guide: which guide stages and guide steps exist, which are finished, and
 * whether each step's screen is ready for it. The constructor reads the PlayerPrefs switch and
 * builds GuideStageCache from every enabled GuideConfig, grouping steps by the first four
 * characters of their config id (the stage id) and keeping the rest as the step id. UpdateCache
 * then marks stages as passed from a list of stage ids. FinishGuide and FinishGuideStage also set
 * finish flags. The many Check* methods read those flags and the current stage held in
 * CurStageData. OnModulesLoadComplete records, per step key, that its screen has loaded, then
 * dispatches a matching global event. TriggerGuideCache and ShowCompleteCon are keyed by the stage
 * id joined to the step id, as in "3000" + "18" = "300018".
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 新手指导
/// </summary>
public class GuideModel : BaseModel
{
    /// <summary>
    /// 用户界面最大深度
    /// </summary>
    public const int GUIDE_VIEW_MAX_DEPTH = 50000;

    /// <summary>
    /// Marker id for UpdateCache: when this id arrives in the list, every cached stage is marked
    /// finished and RUN_GUIDE is switched off. It has five characters, so it never equals one of
    /// the four-character stage keys built by GetStageId.
    /// </summary>
    public const string SUPER_GUIDE_ID = "99999";



    /// <summary>
    /// Returns the GuideModel instance that Facade holds for GuideController, so callers reach this
    /// model's shared state through one access point.
    /// </summary>
    public static GuideModel inst
    {
        get
        {
            return Facade.getModuleModel<GuideController, GuideModel>();
        }
    }

    /// <summary>
    /// The stage being guided right now. Being non-null is what IsGuiding reports, and nearly every
    /// stage-specific check below reads its stageId; null makes those checks return their default
    /// answer.
    /// </summary>
    public GuideStageData CurStageData;
    public GuideData CurGuideData;
    public GuideStageData CurOverStageData;
    public GuideData CurOverGuideData;

    //是否开始新手指导
    public bool IsGuide = false;

    /// <summary>
    /// Every guide config entry, cast to GuideConfig in InitGuideCache. Only entries with enable
    /// set make it into GuideStageCache.
    /// </summary>
    private Dictionary<string, ConfigData> guideCfg;
    /// <summary>
    /// Per step key (stage id + step id): true once the step's screen has reported itself loaded in
    /// OnModulesLoadComplete. FinishGuide resets it to false. A missing key reads as false in
    /// CheckGuideShow.
    /// </summary>
    private Dictionary<string, bool> ShowCompleteCon = new Dictionary<string, bool>();

    /// <summary>
    /// Stage ids received in UpdateCache, in arrival order, before the marker id if one is present.
    /// Ids are appended even when no cached stage has them, and repeats are kept.
    /// </summary>
    public List<string> PassGuideStage = new List<string>();
    /// <summary>
    /// Stage id (four characters) to stage data. Each stage's guideList keeps the config
    /// enumeration order, and CheckStageStart and CheckFrontGuideFinish depend on that order.
    /// </summary>
    public Dictionary<string, GuideStageData> GuideStageCache = new Dictionary<string, GuideStageData>();
    /// <summary>
    /// Steps currently being triggered, keyed by stage id + step id. A non-empty cache makes
    /// CheckShowGuide refuse every other step.
    /// </summary>
    public Dictionary<string, GuideData> TriggerGuideCache = new Dictionary<string, GuideData>();


    /// <summary>
    /// Loads the stored guide switch, then builds the stage cache. The config must be read first,
    /// because InitGuideCache enumerates guideCfg.
    /// </summary>
    public GuideModel()
    {
        // RUN_GUIDE is static, so this overwrites the value for all code. The stored value
        // replaces the default of true only when the key exists: 1 turns guiding on, and any other
        // stored number turns it off.
        if (PlayerPrefs.HasKey("Guide"))
            RUN_GUIDE = PlayerPrefs.GetInt("Guide") == 1;

        guideCfg = Config.getConfig<GuideConfig>();
        
        // InitGuideCache appends without clearing, so it relies on the cache still being empty
        // here.
        InitGuideCache();
    }


    /// <summary>
    /// 检测是否指定目标正在出发中
    /// </summary>
    public bool CheckGuideTrigger(GuideStageData stage, GuideData guide)
    {
        // The key is the same concatenation AddTriggerCache uses. The result is true only while
        // that stage/step pair has been added and not yet removed.
        string key = stage.stageId + guide.id;
        bool s = false;

        if (TriggerGuideCache.ContainsKey(key))
        {
            s = true;
        }

        return s;
    }

    /// <summary>
    /// Registers a step as triggering. Adding a key that is already present does nothing, so
    /// repeated calls keep one entry.
    /// </summary>
    public void AddTriggerCache(GuideStageData stage, GuideData guide)
    {
        string key = stage.stageId + guide.id;

        if (!TriggerGuideCache.ContainsKey(key))
        {
            TriggerGuideCache.Add(key, guide);
        }
    }

    /// <summary>
    /// Takes raw ids rather than data objects, but builds the same key as AddTriggerCache. Removing
    /// a key that is absent does nothing.
    /// </summary>
    public void RemoveTriggerCache(string stageId, string guideId)
    {
        string key = stageId + guideId;

        if (TriggerGuideCache.ContainsKey(key))
        {
            TriggerGuideCache.Remove(key);
        }
    }

    /// <summary>
    /// True only when guideId matches the entry at index 0 of the stage's guideList, that is, the
    /// step that opens the stage. A stageId missing from the cache makes the Dictionary indexer
    /// throw KeyNotFoundException.
    /// </summary>
    public bool CheckStageStart(string stageId, string guideId)
    {
        for (int i = 0; i < GuideStageCache[stageId].guideList.Count; i++)
        {
            if (GuideStageCache[stageId].guideList[i].id.Equals(guideId) && i == 0)
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Linear search of one stage's steps. It returns the first step whose id matches, or null. The
    /// stage itself must exist in the cache.
    /// </summary>
    public GuideData GetGuideData(string stageId, string guideId)
    {
        for (int i = 0; i < GuideStageCache[stageId].guideList.Count; i++)
        {
            if (GuideStageCache[stageId].guideList[i].id.Equals(guideId))
            {
                return GuideStageCache[stageId].guideList[i];
            }
        }

        return null;
    }


    /// <summary>
    /// Groups enabled configs into stages. For example, config id "300018" goes under stage "3000"
    /// as step "18". The first config seen for a stage creates that stage, and later ones append to
    /// its list. Calling this again would add every enabled step a second time.
    /// </summary>
    public void InitGuideCache()
	{
        foreach (KeyValuePair<string, ConfigData> v in guideCfg)
        {
            GuideConfig gCfg = v.Value as GuideConfig;

            if (gCfg.enable)
            {
                string key = GetStageId(gCfg.id);

                if (GuideStageCache.ContainsKey(key))
                {
                    // The stage already exists, so the step joins the end of its list. List order
                    // is config enumeration order and decides which step counts as first.
                    GuideStageCache[key].guideList.Add(new GuideData(key, GetGuideId(gCfg.id), gCfg));
                }
                else
                {
                    GuideStageData stage = new GuideStageData(key);
                    GuideData guide = new GuideData(key, GetGuideId(gCfg.id), gCfg);

                    stage.guideList.Add(guide);

                    GuideStageCache.Add(key, stage);
                }
            }

        }
	}


    /// <summary>
    /// Reverses FinishGuideStage for one stage by clearing the stage flag and every step flag.
    /// PassGuideStage and ShowCompleteCon are left unchanged.
    /// </summary>
    public void BackStageGuide(string stageId)
    {
        GuideStageCache[stageId].finish = false;

        for (int i = 0; i < GuideStageCache[stageId].guideList.Count; i++)
        {
            GuideStageCache[stageId].guideList[i].finish = false;
        }
    }

    /// <summary>
    /// 从关卡ID获取关卡indexID
    /// </summary>
    public string GetStageId(string id)
    {
        // Takes the first four characters as the stage id, for example "99011" gives "9901". An id
        // shorter than four characters makes Substring throw ArgumentOutOfRangeException.
        return id.Substring(0, 4);
    }

    /// <summary>
    /// 从关卡ID获取Guind位下位ID
    /// </summary>
    public string GetGuideId(string guideId)
    {
        // Everything after the fourth character is the step id, for example "99011" gives "1" and
        // "300018" gives "18". An id of exactly four characters yields an empty step id.
        return guideId.Substring(4);
    }

    /// <summary>
    /// Applies stage ids received as already passed. Each id is recorded in PassGuideStage, and a
    /// cached stage with that id is marked finished together with all its steps.
    /// </summary>
    public void UpdateCache(List<string> datas)
    {
        for (int i = 0; i < datas.Count; i++)
        {
            string key = datas[i];

            // The marker ends processing. All stages are finished, guiding is turned off, and ids
            // listed after the marker are neither recorded nor applied.
            if (key.Equals(SUPER_GUIDE_ID))
            {
                PassAllGuide();
                RUN_GUIDE = false;
                break;
            }

            PassGuideStage.Add(key);

            // Ids with no cached stage (for example disabled stages) are only recorded in
            // PassGuideStage.
            if (GuideStageCache.ContainsKey(key))
            {
                GuideStageCache[key].finish = true;

                for (int j = 0; j < GuideStageCache[key].guideList.Count; j++)
                {
                    GuideStageCache[key].guideList[j].finish = true;
                }
            }
        }
    }


    /// <summary>
    /// pass All Guide Stage and All Guide
    /// </summary>
    private void PassAllGuide()
    {
        // Every key in GuideStageCache exists, so the lookup inside FinishGuideStage always
        // succeeds here.
        foreach (KeyValuePair<string, GuideStageData> v in GuideStageCache)
        {
            FinishGuideStage(v.Value.stageId);
        }
    }


    /// <summary>
    /// Returns the first condition in the list with the given type, or null when the list is null
    /// or has no such entry.
    /// </summary>
    public GuideAffConConfig GetAff(List<GuideAffConConfig> affs, int type)
    {
        if (affs == null)
            return null;

        for (int i = 0; i < affs.Count; i++)
        {
            if (affs[i].type == type)
            {
                return affs[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Marks the stage and every step in it as finished. A missing key is logged before the lookup.
    /// </summary>
    public void FinishGuideStage(string sid)
    {
        if (!GuideStageCache.ContainsKey(sid))
            Log.error("Not Found Guid Key " + sid);

        GuideStageCache[sid].finish = true;

        for (int i = 0; i < GuideStageCache[sid].guideList.Count; i++)
        {
            GuideStageCache[sid].guideList[i].finish = true;
        }
    }

    /// <summary>
    /// Marks one step done. First it clears the step's shown flag, so that screen-ready state does
    /// not carry over. Then it sets the first step with a matching id to finished. When that was
    /// the last open step, the whole stage is marked finished.
    /// </summary>
    public void FinishGuide(string sid, string id)
    {
        SetGuideState(sid + id, false);

        for (int i = 0; i < GuideStageCache[sid].guideList.Count; i++)
        {
            if (id.Equals(GuideStageCache[sid].guideList[i].id))
            {
                GuideStageCache[sid].guideList[i].finish = true;
                break;
            }
        }

        if (CheckStageGuideAllFinish(sid))
        {
            FinishGuideStage(sid);
        }
    }

    //检查给定引导key是否真实有效
    public bool CheckIsGuideId(string id)
    {
        // True only when the stage derived from the first four characters exists and contains the
        // remaining step id. For example, "99011" checks for step "1" in stage "9901".
        string sid = GetStageId(id);

        if (!GuideStageCache.ContainsKey(sid))
        {
            return false;
        }

        bool s = false;
        string gid = GetGuideId(id);

        for (int i = 0; i < GuideStageCache[sid].guideList.Count; i++)
        {
            if (GuideStageCache[sid].guideList[i].id.Equals(gid))
            {
                s = true;
                break;
            }
        }

        return s;
    }


    /// <summary>
    /// True when every step of the stage is finished, and true for a stage with no steps at all.
    /// The stage must exist in the cache.
    /// </summary>
    public bool CheckStageGuideAllFinish(string sid)
    {

        for (int i = 0; i < GuideStageCache[sid].guideList.Count; i++)
        {
            if (!GuideStageCache[sid].guideList[i].finish)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Unlike most lookups here, this tolerates unknown ids and returns false for them, so callers
    /// can pass stage ids that may be disabled.
    /// </summary>
    public bool CheckGuideStageFinish(string id)
    {

        if (!GuideStageCache.ContainsKey(id))
        {
            return false;
        }

        return GuideStageCache[id].finish;
    }

    /// <summary>
    /// 检查关卡下指定引导的前置引导是否全部完成
    /// </summary>
    /// <param name="sid">关卡ID</param>
    /// <param name="id">指定引导ID</param>
    public bool CheckFrontGuideFinish(string sid, string id)
    {
        // Unknown stages count as not ready.
        if (!GuideStageCache.ContainsKey(sid))
        {
            return false;
        }

        // Index of the requested step. When the id is not in the list, the loop leaves this at the
        // last index, so every step before the last one must then be finished.
        int curIndex = 0;

        for (int i = 0; i < GuideStageCache[sid].guideList.Count; i++)
        {
            curIndex = i;

            if (GuideStageCache[sid].guideList[i].id.Equals(id))
            {
                break;
            }
        }


        // Only steps before curIndex are checked. With curIndex 0 (the first step, or a
        // single-step stage) the condition never holds and the result is true. Example: for steps
        // [a, b, c] and id "c", the result is false while a or b is unfinished.
        for (int i = 0; i < GuideStageCache[sid].guideList.Count; i++)
        {
            if (curIndex > 0 && i < curIndex && !GuideStageCache[sid].guideList[i].finish)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 检测指引是否已经完成
    /// </summary>
    /// <param name="id">指引ID</param>
    public bool CheckGuideFinish(string id)
    {
        // Splits a combined id into stage and step. The result is false for an unknown stage or
        // step, and otherwise the step's own finish flag.
        string sid = GetStageId(id);

        if (!GuideStageCache.ContainsKey(sid))
        {
            return false;
        }

        bool s = false;
        string gid = GetGuideId(id);

        for (int i = 0; i < GuideStageCache[sid].guideList.Count; i++)
        {
            if (GuideStageCache[sid].guideList[i].id.Equals(gid))
            {
                s = GuideStageCache[sid].guideList[i].finish;
                break;
            }
        }

        return s;
    }


    /// <summary>
    /// Builds, for each unfinished stage, a new GuideStageData holding only its unfinished steps
    /// whose trigger type equals type. Stages with no such step are left out. The step objects are
    /// the cached instances, so finishing them through the result changes the cache too. The order
    /// follows dictionary enumeration.
    /// </summary>
    public List<GuideStageData> GetGuideListByType(int type)
    {
        List<GuideStageData> stageList = new List<GuideStageData>();


        foreach (KeyValuePair<string, GuideStageData> v in GuideStageCache)
        {
            if (!v.Value.finish)
            {
                List<GuideData> dataList = new List<GuideData>();

                for (int i = 0; i < v.Value.guideList.Count; i++)
                {
                    if (v.Value.guideList[i].triggerCon.type == type && !v.Value.guideList[i].finish)
                    {
                        dataList.Add(v.Value.guideList[i]);
                    }
                }

                if (dataList.Count > 0)
                {
                    GuideStageData stage = new GuideStageData(v.Key);
                    stage.guideList = dataList;
                    stageList.Add(stage);
                }
            }
        }

        return stageList;
    }


    /// <summary>
    /// Maps a few current stage ids to fixed numbers: "2200" returns 2, "9900" returns 4, "1300",
    /// "1310" and "1320" return 5, and "9410" returns 6. No current stage, or any other stage,
    /// returns -1.
    /// </summary>
    public int ShowTrialIndex()
    {
        if (CurStageData != null)
        {
            if (CurStageData.stageId.Equals("2200"))
            {
                return 2;
            }

            if (CurStageData.stageId.Equals("9900"))
            {
                return 4;
            }

            if (CurStageData.stageId.Equals("1300") || CurStageData.stageId.Equals("1310") || CurStageData.stageId.Equals("1320"))
            {
                return 5;
            }
            if (CurStageData.stageId.Equals("9410"))
            {
                return 6;
            }
        }

        return -1;
    }


    /// <summary>
    /// Inserts or overwrites the shown flag for a step key. Callers pass stage id + step id, as in
    /// "30008".
    /// </summary>
    public void SetGuideState(string id, bool s)
    {
        if (ShowCompleteCon.ContainsKey(id))
        {
            ShowCompleteCon[id] = s;
        }
        else
        {
            ShowCompleteCon.Add(id, s);
        }
    }

    /// <summary>
    /// Reads the shown flag, treating a key that was never set as false.
    /// </summary>
    public bool CheckGuideShow(string id)
    {
        bool s = false;

        if (ShowCompleteCon.ContainsKey(id))
        {
            s = ShowCompleteCon[id];
        }

        return s;
    }

    /// <summary>
    /// Drops every shown flag, so each step then reads as not shown until its screen reports again.
    /// </summary>
    public void ClearGuideStateCache()
    {
        ShowCompleteCon.Clear();
    }


    /// <summary>
    /// Backing field that the IsGuiding getter rewrites on every read. It only reflects
    /// CurStageData as of the last read.
    /// </summary>
    private bool isGuiding;
    /// <summary>
    /// True exactly while CurStageData is non-null. It is recomputed on every read, so it follows
    /// CurStageData without extra bookkeeping.
    /// </summary>
    public bool IsGuiding
    {
        get
        {
            if (CurStageData != null)
            {
                isGuiding = true;
            }
            else
            {
                isGuiding = false;
            }
            return isGuiding;
        }
    }

	/// <summary>
	/// Returns false, blocking the swipe, only when guiding is on and the current stage is "8002"
	/// or "2401". In every other case, including no current stage, it returns true.
	/// </summary>
	public bool CheckLevelSwipe()
	{
        if (RUN_GUIDE && CurStageData != null && (CurStageData.stageId.Equals("8002") || CurStageData.stageId.Equals("2401")))
		{
			return false;
		}
		return true;
	}

    /// <summary>
    /// 任务界面指引探索成就
    /// </summary>
    public bool TaskShowAchievement()
    {
        // True only while the current stage is "8600". It does not consult RUN_GUIDE.
        if (CurStageData != null && CurStageData.stageId.Equals("8600"))
        {
            return true;
        }
        return false;
    }
	
	//因为是游戏首页，所以特殊处理，直接使用新指导名中的stageId，否则将影响游戏中龙猫和萤火虫
	public bool MazeUseGuideClick()
	{
		// True while the current stage is "9910" or "9920", and false with no current stage.
		if (CurStageData != null && ( CurStageData.stageId.Equals("9910") ||
			CurStageData.stageId.Equals("9920")) )
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// 社团指引(创建一个假的社团指引，用以兼容原有的机制)
    /// </summary>
    public bool CheckSociatyGuideOver()
    {
        // With guiding off the result is always true, so the caller never waits on these stages.
        if (!RUN_GUIDE)
            return true;

        // The answer depends on the result of CheckMineAmIChief. When it is true, stage "9960"
        // must be finished, and otherwise stage "9970". Either stage id may be absent from the
        // cache, which yields false.
        if (SociatySystemModel.s_instance.CheckMineAmIChief())
        {
            return CheckGuideStageFinish("9960");
        }
        return CheckGuideStageFinish("9970");
    }

    /// <summary>
    /// 检查是否开启英雄强化界面指引
    /// </summary>
    public bool CheckOpenCard()
    {
        // Requires both guiding on and stage "9700" finished. With guiding off it returns false,
        // unlike CheckSociatyGuideOver, which returns true in that case.
        if (RUN_GUIDE && CheckGuideStageFinish("9700"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 检测是否遮罩套装商店界面元素
    /// </summary>
    public bool CheckClothMask()
    {
        // True while the current stage is "2200", "2500" or "9900".
        if (CurStageData != null && ((CurStageData.stageId.Equals("2200") || CurStageData.stageId.Equals("2500")) || CurStageData.stageId.Equals("9900")))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 检测是否开启秘境选择难度指引
    /// </summary>
    public bool CheckMazeChooseDiff()
    {
        // "99011" is split by CheckGuideFinish into stage "9901" and step "1". The result is true
        // while guiding is on and that step is unfinished or unknown.
        if (RUN_GUIDE && !CheckGuideFinish("99011"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否显示ROLE背包详细信息
    /// </summary>
    public bool ShowRoleBagDetail()
    {
        // True while the current stage is one of the thirteen listed ids, and false with no
        // current stage.
        if (CurStageData != null && (CurStageData.stageId.Equals("3000") || CurStageData.stageId.Equals("4000") || CurStageData.stageId.Equals("5000") ||
            CurStageData.stageId.Equals("6000") || CurStageData.stageId.Equals("7000") || CurStageData.stageId.Equals("2410") || CurStageData.stageId.Equals("2430")
            || CurStageData.stageId.Equals("1100") || CurStageData.stageId.Equals("1000") || CurStageData.stageId.Equals("2120") || CurStageData.stageId.Equals("1600") || CurStageData.stageId.Equals("2500") || CurStageData.stageId.Equals("2600")))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 検査指定指引是否应该弹出
    /// </summary>
    public bool CheckShowGuide(string stageId, string guideId)
    {
        // Three gates apply, cheapest first. A finished step never shows, and neither does a step
        // whose earlier steps in its stage are unfinished.
        if (CheckGuideFinish(stageId + guideId)) return false;

        if (!CheckFrontGuideFinish(stageId, guideId)) return false;

        // Only one step at a time. Any entry in TriggerGuideCache blocks this step, and so does a
        // current stage other than stageId. With no current stage, the step may start its own
        // stage.
        if (TriggerGuideCache.Count > 0 || (CurStageData != null && !CurStageData.stageId.Equals(stageId))) return false;

        return true;
    }

    /// <summary>
    /// 检测前3个界面角色图是否显示锁
    /// </summary>
    public bool CheckGuideChooseRole(int type)
    {
        // For the Delate type, true only in stages "8300" and "8400". For every other type, true
        // in the thirteen stages listed below. No current stage gives false either way.
        if (type == (int)GuideChooseRoleType.Delate)
        {
            if (CurStageData != null && (CurStageData.stageId.Equals("8300") || CurStageData.stageId.Equals("8400")))
            {
                return true;
            }
        }

        else
        {
            if (CurStageData != null && (CurStageData.stageId.Equals("1200") || CurStageData.stageId.Equals("1210") || CurStageData.stageId.Equals("1220") || CurStageData.stageId.Equals("2620")
                || CurStageData.stageId.Equals("1300") || CurStageData.stageId.Equals("1310") || CurStageData.stageId.Equals("1320") ||
                CurStageData.stageId.Equals("3000") || CurStageData.stageId.Equals("4000") || CurStageData.stageId.Equals("5000") ||
                CurStageData.stageId.Equals("6000") || CurStageData.stageId.Equals("8000") || CurStageData.stageId.Equals("8002")))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 防止聊天机器创建人物头像排序错误
    /// </summary>
    public bool CheckInitSaveChooseRole()
    {
        // The inverse of a membership check. It returns false in stages "1200" to "1220" and
        // "1300" to "1320", and true otherwise, including when no stage is current.
        if (CurStageData != null && (CurStageData.stageId.Equals("1200") || CurStageData.stageId.Equals("1210") || CurStageData.stageId.Equals("1220") ||
                CurStageData.stageId.Equals("1300") || CurStageData.stageId.Equals("1310") || CurStageData.stageId.Equals("1320")))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True while the current stage is "9900", "9901", "9910" or "9920".
    /// </summary>
    public bool CheckMazeRenderTexEnable()
    {
        if (CurStageData != null && (CurStageData.stageId.Equals("9900") || CurStageData.stageId.Equals("9901") || CurStageData.stageId.Equals("9910") || CurStageData.stageId.Equals("9920")))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 检测需要初始化排序界面
    /// </summary>
    public string CheckRoleOrder()
    {
        // Every listed stage maps to the same result "1000". Any other stage, or no current stage,
        // yields string.Empty, which callers can test for.
        string sTypeName = string.Empty;

        if (CurStageData != null)
        {
            switch (CurStageData.stageId)
            {
                case "3000": sTypeName = "1000"; break;
                case "4000": sTypeName = "1000"; break;
                case "5000": sTypeName = "1000"; break;
                case "6000": sTypeName = "1000"; break;
                case "7000": sTypeName = "1000"; break;
                case "2400": sTypeName = "1000"; break;
                case "2410": sTypeName = "1000"; break;
                case "2420": sTypeName = "1000"; break;
                case "2430": sTypeName = "1000"; break;
                case "8000": sTypeName = "1000"; break;
                case "1000": sTypeName = "1000"; break;
                case "1100": sTypeName = "1000"; break;
                case "1600": sTypeName = "1000"; break;
                case "2700": sTypeName = "1000"; break;


                case "2110": sTypeName = "1000"; break;
                case "2120": sTypeName = "1000"; break;
                case "2500": sTypeName = "1000"; break;
                case "2600": sTypeName = "1000"; break;
            }
        }
        return sTypeName;
    }

    /// <summary>
    /// 检查任意前置引导是否完成
    /// </summary>
    public bool CheckGuidesComplete(string[][] guides)
    {
        // guides is a list of groups of stage ids. Each group is satisfied when at least one of
        // its stages is finished, and all groups must be satisfied. A null or empty outer array
        // counts as complete.
        if (guides == null || guides.Length == 0)
            return true;

        // Holds whether the group just scanned was satisfied. It is checked at the start of the
        // next pass and returned after the last one.
        bool cp = false;

        for (int i = 0; i < guides.Length; i++)
        {
            // Stops at the first unsatisfied group. Example: {{"1000","1100"},{"2000"}} with only
            // "1100" finished gives cp true after group 0, then false after group 1, so the result
            // is false.
            if (i != 0 && !cp)
                return false;

            cp = false;

            for (int j = 0; j < guides[i].Length; j++)
            {
                if (CheckGuideStageFinish(guides[i][j]))
                {
                    cp = true;
                }
            }
        }

        // Reflects the last group, because earlier groups already returned early if unsatisfied.
        // An empty group leaves cp false.
        return cp;
    }

    /// <summary>
    /// 检测引导是否开启场景
    /// </summary>
    public bool CheckGuideOpen()
    {
        // Returns false only during stage "3000" on step "3" or step "80". It needs both current
        // fields set, and otherwise returns true.
        if (CurStageData != null && CurGuideData != null && CurStageData.stageId.Equals("3000") && (CurGuideData.id.Equals("3") || CurGuideData.id.Equals("80")))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 检测是否避免新手引导导致的末日审判武魔解锁状态不是锁
    /// </summary>
    public bool GuideCheck()
    {
        // With guiding off, nothing is held back.
        if (!RUN_GUIDE)
            return true;

        // Both role ids "1001" and "1002" must be found through BagModel.
        if (BagModel.inst.GetRoleDataBySid("1001") != null && BagModel.inst.GetRoleDataBySid("1002") != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True while the current stage is one of the sixteen listed ids, and false when none is
    /// current.
    /// </summary>
    public bool CheckOpenBox()
    {
        if (CurStageData != null)
        {
            if (CurStageData.stageId.Equals("3000") ||
                CurStageData.stageId.Equals("4000") ||
                CurStageData.stageId.Equals("5000") ||
                CurStageData.stageId.Equals("6000") ||
                CurStageData.stageId.Equals("8600") ||
                CurStageData.stageId.Equals("2110") ||
                CurStageData.stageId.Equals("2120") ||
                CurStageData.stageId.Equals("2400") ||
                CurStageData.stageId.Equals("8000") ||
                CurStageData.stageId.Equals("8002") ||
                CurStageData.stageId.Equals("1100") ||
                CurStageData.stageId.Equals("1900") ||
                CurStageData.stageId.Equals("1000") ||
                CurStageData.stageId.Equals("2410") ||
                CurStageData.stageId.Equals("2430") ||
                CurStageData.stageId.Equals("7000"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 模块加载完毕通知
    /// </summary>
    /// <param name="e">加载完成模块</param>
    /// <param name="type">模块类型区分</param>
    public void OnModulesLoadComplete(GuideEnum e, int type = -1)
    {
        // Each case records the step keys that wait on the named screen, then dispatches that
        // screen's event. Because the flags are written first, any handler that queries
        // CheckGuideShow during the dispatch finds them already set. The keys are stage id + step
        // id, split again by GetStageId and GetGuideId. type is read only by the LotteryBtn and
        // HeroBagView cases.
        switch (e)
        {
            // The three keys split into stages "3000", "4000" and "5000", with steps "8", "2" and
            // "2".
            case GuideEnum.LotteryView:
                //3.3卡牌界面显示完毕
                SetGuideState("30008", true);
                //4.3卡牌界面显示完毕
                SetGuideState("40002", true);
                //5.3卡牌界面显示完毕
                SetGuideState("50002", true);

                GlobalEvent.dispatch(eEventName.GuideForLotteryViewComplete);
                break;
            case GuideEnum.MainView:
                //3.18战斗界面显示完毕
                SetGuideState("300018", true);
                //4.12战斗界面显示完毕
                SetGuideState("400012", true);
                //5.7战斗界面显示完毕
                SetGuideState("50007", true);

                GlobalEvent.dispatch(eEventName.GuideForMainViewComplete);
                break;
            // The result depends on type, which must be a LotteryViewBtnType value. Any other
            // value, including the default -1, sets no flag and dispatches nothing. All three
            // button cases dispatch the same GuideForLotteryBtnShow event.
            case GuideEnum.LotteryBtn:
                //3.15卡牌btn界面显示完毕
                //4.9卡牌btn界面显示完毕
                //5.3卡牌btn界面显示完毕

                switch (type)
                {
                    // Because step ids are whatever follows the fourth character, "300098" is
                    // stage "3000" step "98", whereas "30008" above is stage "3000" step "8".
                    case (int)LotteryViewBtnType.LeftBtn:
                        //3.15卡牌扫荡btn界面显示完毕
                        SetGuideState("300098", true);
                        //4.9卡牌扫荡btn界面显示完毕
                        SetGuideState("400099", true);
                        //5.3卡牌扫荡btn界面显示完毕
                        SetGuideState("500099", true);

                        GlobalEvent.dispatch(eEventName.GuideForLotteryBtnShow);
                        break;

                    //3.9卡牌炼金btn界面显示完毕
                    //3.15卡牌炼金btn界面显示完毕
                    //4.3卡牌炼金btn界面显示完毕
                    //4.9卡牌炼金btn界面显示完毕
                    //5.3卡牌炼金btn界面显示完毕

                    case (int)LotteryViewBtnType.MidBtn:
                        SetGuideState("30009", true);
                        SetGuideState("40003", true);

                        SetGuideState("300014", true);
                        SetGuideState("40008", true);
                        SetGuideState("50003", true);

                        GlobalEvent.dispatch(eEventName.GuideForLotteryBtnShow);
                        break;
                    case (int)LotteryViewBtnType.RightBtn:
                        SetGuideState("300010", true);
                        SetGuideState("300015", true);
                        SetGuideState("40004", true);
                        SetGuideState("40009", true);
                        SetGuideState("50004", true);
                        GlobalEvent.dispatch(eEventName.GuideForLotteryBtnShow);
                        break;
                }

                break;
            case GuideEnum.ChapterAward:
                //1.4领取章节终极奖励界面
                SetGuideState("14003", true);

                GlobalEvent.dispatch(eEventName.GuideForChapterAwardComplete);
                break;
            // One level screen serves many stages, so it marks steps across several stage families
            // at once. A key whose step does not exist is stored anyway and is never read by a
            // real step.
            case GuideEnum.Level:
                SetGuideState("300019", true);
                SetGuideState("400013", true);
                SetGuideState("50008", true);
                SetGuideState("60002", true);

                SetGuideState("300029", true);
                SetGuideState("400023", true);
                SetGuideState("500018", true);
                SetGuideState("600012", true);

                SetGuideState("300135", true);
                SetGuideState("400129", true);
                SetGuideState("500124", true);
                SetGuideState("600118", true);
                SetGuideState("70018", true);

                SetGuideState("80002", true);

                SetGuideState("14002", true);
                SetGuideState("24013", true);
                SetGuideState("24213", true);
                SetGuideState("24513", true);
                SetGuideState("80013", true);
                SetGuideState("80021", true);
                SetGuideState("21102", true);
                SetGuideState("14102", true);
                SetGuideState("70002", true);

                SetGuideState("24101", true);
                SetGuideState("24301", true);

                SetGuideState("85102", true);

                Log.l("~~~~~~GuideForLevelComplete");
                GlobalEvent.dispatch(eEventName.GuideForLevelComplete);
                break;
            case GuideEnum.LevelDesc:
                SetGuideState("300020", true);
                SetGuideState("400014", true);
                SetGuideState("50009", true);
                SetGuideState("60003", true);

                SetGuideState("300136", true);
                SetGuideState("400130", true);
                SetGuideState("500125", true);
                SetGuideState("600119", true);
                SetGuideState("70019", true);

                SetGuideState("80003", true);

                SetGuideState("24014", true);
                SetGuideState("24214", true);
                SetGuideState("24514", true);
                SetGuideState("80014", true);
                SetGuideState("80022", true);

                SetGuideState("19202", true);

                GlobalEvent.dispatch(eEventName.GuideForLevelDescComplete);
                break;
            case GuideEnum.ChooseRoleView:
                SetGuideState("300021", true);
                SetGuideState("400015", true);
                SetGuideState("500010", true);
                SetGuideState("60004", true);

                SetGuideState("12003", true);
                SetGuideState("12103", true);
                SetGuideState("12203", true);

                SetGuideState("13003", true);
                SetGuideState("13103", true);
                SetGuideState("13203", true);

                SetGuideState("300137", true);
                SetGuideState("400131", true);
                SetGuideState("500126", true);
                SetGuideState("600120", true);

                SetGuideState("70020", true);

                SetGuideState("80004", true);

                SetGuideState("24015", true);
                SetGuideState("80015", true);
                SetGuideState("80023", true);

                SetGuideState("19203", true);

                GlobalEvent.dispatch(eEventName.GuideForChooseRoleViewComplete);
                break;
            case GuideEnum.ChooseRole:
                SetGuideState("300022", true);
                SetGuideState("300023", true);
                SetGuideState("300024", true);
                SetGuideState("400016", true);
                SetGuideState("400017", true);
                SetGuideState("400018", true);
                SetGuideState("500011", true);
                SetGuideState("500012", true);
                SetGuideState("500013", true);
                SetGuideState("60005", true);
                SetGuideState("60006", true);
                SetGuideState("60007", true);

                SetGuideState("12004", true);
                SetGuideState("12005", true);
                SetGuideState("12006", true);
                SetGuideState("12104", true);
                SetGuideState("12105", true);
                SetGuideState("12106", true);
                SetGuideState("12107", true);
                SetGuideState("12204", true);
                SetGuideState("12205", true);
                SetGuideState("12206", true);
                SetGuideState("12207", true);
                SetGuideState("12208", true);

                SetGuideState("13004", true);
                SetGuideState("13005", true);
                SetGuideState("13006", true);
                SetGuideState("13104", true);
                SetGuideState("13105", true);
                SetGuideState("13106", true);
                SetGuideState("13107", true);
                SetGuideState("13204", true);
                SetGuideState("13205", true);
                SetGuideState("13206", true);
                SetGuideState("13207", true);
                SetGuideState("13208", true);

                SetGuideState("26202", true);

                SetGuideState("80005", true);
                SetGuideState("80006", true);
                SetGuideState("80007", true);
                SetGuideState("80024", true);
                SetGuideState("80025", true);
                SetGuideState("80026", true);

                SetGuideState("700110", true);
                SetGuideState("700111", true);
                SetGuideState("700112", true);

                SetGuideState("24215", true);
                SetGuideState("24216", true);
                SetGuideState("24217", true);
                SetGuideState("24515", true);
                SetGuideState("24516", true);
                SetGuideState("24517", true);

                GlobalEvent.dispatch(eEventName.GuideForChooseRoleComplete);
                break;
            // Only the Attack and Default role types are handled. Any other type, including the
            // default -1, sets nothing and dispatches nothing, so listeners waiting on
            // GuideForHeroBagViewComplete get no event.
            case GuideEnum.HeroBagView:
                switch (type)
                {
                    //斗神
                    case (int)GuideChooseRoleType.Attack:
                        SetGuideState("300134", true);
                        SetGuideState("400128", true);
                        SetGuideState("500123", true);
                        SetGuideState("600117", true);
                        SetGuideState("70017", true);

                        SetGuideState("24012", true);
                        SetGuideState("24212", true);
                        SetGuideState("24512", true);
                        SetGuideState("80012", true);

                        GlobalEvent.dispatch(eEventName.GuideForHeroBagViewComplete);
                        break;

                    //勇者,魔女,射手,铠甲
                    case (int)GuideChooseRoleType.Default:
                        SetGuideState("300030", true);
                        SetGuideState("400024", true);
                        SetGuideState("500019", true);
                        SetGuideState("600013", true);
                        SetGuideState("70003", true);

                        SetGuideState("24003", true);
                        SetGuideState("24102", true);
                        SetGuideState("24302", true);

                        SetGuideState("16002", true);

                        SetGuideState("25002", true);

                        SetGuideState("26002", true);

                        SetGuideState("800010", true);

                        SetGuideState("10002", true);
                        SetGuideState("11002", true);

                        SetGuideState("21203", true);

                        GlobalEvent.dispatch(eEventName.GuideForHeroBagViewComplete);
                        break;

                }
                break;
            case GuideEnum.HeroInfoView:
                SetGuideState("81000", true);

                SetGuideState("300032", true);
                SetGuideState("400026", true);
                SetGuideState("500021", true);
                SetGuideState("600015", true);
                SetGuideState("70005", true);

                SetGuideState("10003", true);
                SetGuideState("11003", true);

                SetGuideState("14106", true);

                SetGuideState("24004", true);

                SetGuideState("24103", true);

                SetGuideState("800011", true);

                SetGuideState("21204", true);

                SetGuideState("24303", true);

                GlobalEvent.dispatch(eEventName.GuideForHeroInfoViewComplete);
                break;
            case GuideEnum.HeroUpStarView:
                SetGuideState("21205", true);

                GlobalEvent.dispatch(eEventName.GuideForHeroUpStarViewComplete);
                break;
            case GuideEnum.MainCompentView:
                SetGuideState("11001", true);
                SetGuideState("24002", true);

                SetGuideState("19003", true);

                SetGuideState("80009", true);
                SetGuideState("80029", true);

                GlobalEvent.dispatch(eEventName.GuideForMainCompentViewComplete);
                break;
            case GuideEnum.MsgBoxView:
                SetGuideState("24006", true);
                SetGuideState("24203", true);
                SetGuideState("24304", true);
                SetGuideState("26203", true);

                SetGuideState("800013", true);

                GlobalEvent.dispatch(eEventName.GuideForMsgBoxViewComplete);
                break;
            case GuideEnum.MsgBoxIconView:
                SetGuideState("21206", true);

                GlobalEvent.dispatch(eEventName.GuideForMsgBoxIconViewComplete);
                break;
            case GuideEnum.TaskView:
                SetGuideState("19004", true);
                SetGuideState("19102", true);
                SetGuideState("80030", true);
                SetGuideState("86002", true);

                GlobalEvent.dispatch(eEventName.GuideForTaskViewComplete);
                break;
            case GuideEnum.ArenaView:
                SetGuideState("12002", true);
                SetGuideState("12102", true);
                SetGuideState("12202", true);

                GlobalEvent.dispatch(eEventName.GuideForArenaViewComplete);
                break;
            case GuideEnum.SharasojyuView:
                SetGuideState("13002", true);
                SetGuideState("13102", true);
                SetGuideState("13202", true);

                GlobalEvent.dispatch(eEventName.GuideForSharasojyuViewComplete);
                break;
            case GuideEnum.StarLifeView:
                SetGuideState("16006", true);

                GlobalEvent.dispatch(eEventName.GuideForStarLifeViewComplete);
                break;
            case GuideEnum.TrialView:
                SetGuideState("22003", true);

                SetGuideState("99002", true);

                SetGuideState("13001", true);
                SetGuideState("13101", true);
                SetGuideState("13201", true);

                SetGuideState("94103", true);

                GlobalEvent.dispatch(eEventName.GuideForTrialViewComplete);
                break;
            // ClothTrialView, TrialDiffChooseView and FeelRegionView fall into empty cases, so
            // loading them neither sets a flag nor dispatches an event.
            case GuideEnum.ClothTrialView:
                break;
            case GuideEnum.ClothActiveView:
                SetGuideState("25005", true);

                GlobalEvent.dispatch(eEventName.GuideForClothActiveViewComplete);
                break;
            case GuideEnum.TrialDiffChooseView:
                break;
            case GuideEnum.ClothView:
                SetGuideState("25004", true);

                SetGuideState("26101", true);

                SetGuideState("27101", true);

                GlobalEvent.dispatch(eEventName.GuideForClothViewComplete);
                break;
            case GuideEnum.ClothOneKeyActiveView:
                SetGuideState("26102", true);

                GlobalEvent.dispatch(eEventName.GuideForClothOneKeyActiveViewComplete);
                break;
            case GuideEnum.ClothFightTipView:
                SetGuideState("26201", true);

                GlobalEvent.dispatch(eEventName.GuideForClothFightTipViewComplete);
                break;
            case GuideEnum.ClothStrengthView:
                SetGuideState("27002", true);
                SetGuideState("27102", true);

                GlobalEvent.dispatch(eEventName.GuideForClothStrengthViewComplete);
                break;
            case GuideEnum.GuardAthenaView:
                SetGuideState("22004", true);

                GlobalEvent.dispatch(eEventName.GuideForGuardAthenaViewComplete);
                break;
            // Key "25006" is also set by CompositeAndEquipmentView, so either screen loading marks
            // that step shown.
            case GuideEnum.GameOverView:
                SetGuideState("19000", true);
                SetGuideState("19301", true);

                SetGuideState("14000", true);
                SetGuideState("14100", true);

                SetGuideState("21100", true);

                SetGuideState("24000", true);

                SetGuideState("25006", true);

                SetGuideState("26210", true);

                SetGuideState("30003", true);

                SetGuideState("80027", true);       //战斗失败后章节界面

                SetGuideState("300027", true);
                SetGuideState("400021", true);
                SetGuideState("500016", true);
                SetGuideState("600010", true);

                SetGuideState("800015", true);

                GlobalEvent.dispatch(eEventName.GuideForGameOverViewComplete);
                break;
            case GuideEnum.GameOverViewShowInfo:
                SetGuideState("300028", true);
                SetGuideState("400022", true);
                SetGuideState("500017", true);
                SetGuideState("600011", true);

                SetGuideState("24001", true);

                SetGuideState("80008", true);
                SetGuideState("80028", true);

                SetGuideState("19001", true);
                SetGuideState("19302", true);

                SetGuideState("14001", true);

                SetGuideState("21101", true);
                SetGuideState("14101", true);
                GlobalEvent.dispatch(eEventName.GuideForGameOverShowInfoComplete);
                break;
            case GuideEnum.HeroInfoUpgrade:
                SetGuideState("81001", true);

                SetGuideState("14107", true);

                GlobalEvent.dispatch(eEventName.GuideForRoleInfoUpgradeComplete);
                break;
            case GuideEnum.HeroInfoJiNengShow:
                SetGuideState("10004", true);
                SetGuideState("11004", true);

                GlobalEvent.dispatch(eEventName.GuideForRoleJiNengComplete);
                break;
            case GuideEnum.HeroStageView:
                SetGuideState("24010", true);
                SetGuideState("24210", true);
                SetGuideState("24510", true);

                SetGuideState("80010", true);

                GlobalEvent.dispatch(eEventName.GuideForHeroStageViewComplete);
                break;
            case GuideEnum.FeelRegionView:
                break;
            case GuideEnum.TargetAwardView:
                SetGuideState("14103", true);
                SetGuideState("21103", true);

                SetGuideState("85001", true);
                SetGuideState("85103", true);

                GlobalEvent.dispatch(eEventName.GuideForTargetAwardView);
                break;
            // Dispatch only: this screen has no step keys of its own. The same holds for
            // AchievementView and FBChooseWidget.
            case GuideEnum.GetAwardOkView:
                GlobalEvent.dispatch(eEventName.GuideForGetAwardOkView);
                break;
            case GuideEnum.MazeChooseLevelView:
                SetGuideState("99003", true);

                GlobalEvent.dispatch(eEventName.GuideForMazeChooseLevelViewComplete);
                break;
            case GuideEnum.MazeFightView:
                SetGuideState("99202", true);

                GlobalEvent.dispatch(eEventName.GuideForMazeFightViewComplete);
                break;
            case GuideEnum.BattleView:
                SetGuideState("99301", true);

                GlobalEvent.dispatch(eEventName.GuideForBattleViewComplete);
                break;
            case GuideEnum.ArenaPointsRewardView:
                SetGuideState("12302", true);

                GlobalEvent.dispatch(eEventName.GuideForArenaPointsRewardViewComplete);
                break;

            case GuideEnum.CompositeAndEquipmentView:
                SetGuideState("25006", true);

                GlobalEvent.dispatch(eEventName.GuideForCompositeAndEquipmentViewComplete);
                break;

            case GuideEnum.SociatyTeachView:
                SetGuideState("99603", true);
                SetGuideState("99703", true);

                GlobalEvent.dispatch(eEventName.GuideForSociatyTeachViewComplete);
                break;

            case GuideEnum.FeelRegionEvo:
                SetGuideState("17002", true);

                GlobalEvent.dispatch(eEventName.GuideForFeelRegionEvohViewComplete);
                break;
            case GuideEnum.AchievementView:

                GlobalEvent.dispatch(eEventName.GuideForAchievementViewComplete);
                break;

            // Sets the same key "22004" as GuardAthenaView, so opening either screen marks that
            // step shown, but each screen dispatches its own event.
            case GuideEnum.GuardAthenaChooseDiffView:
                //打开难度选择界面，初始到第一个难度指引
                SetGuideState("22004", true);

                GlobalEvent.dispatch(eEventName.GuideForGuardAthenaChooseDiffViewComplete);
                break;

            case GuideEnum.FBChooseWidget:
                GlobalEvent.dispatch(eEventName.GuideForFBChooseWidgetComplete);
                break;

			case GuideEnum.ArtifactMainEntryView:
				SetGuideState("94203", true);
				SetGuideState("94303", true);
				GlobalEvent.dispatch(eEventName.GuideForArtifactMainEntryViewComplete);
				break;
        }
    }

	//是否进入正常的游戏引导流程
	public static bool RUN_GUIDE = true;
}
