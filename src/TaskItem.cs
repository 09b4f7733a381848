/*
 * A single row of the task list. Init caches the row's child widgets by path. OnRefreshItem fills
 * them from a TaskSystemConfig and a TaskInfoFromServer: it builds the reward icons and shows at
 * most one of three buttons (go, claim or VIP lock). OnShow wires the clicks to those buttons.
 * OnGo checks feature gates and then dispatches the event that opens the task's target screen;
 * GetReward plays the view's completion effect, requests the reward through a global event and
 * updates the model's counters in the callback it passes along. Init must run before
 * OnRefreshItem. OnShow reads m_TaskSystemConfig, so a config must already be assigned when the
 * row is shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lorbebex;

public class TaskItem : BaseViewWidgets
{
    /// <summary>
    /// Copy of _info.Done taken in OnRefreshItem; ClickItem uses it to decide between claiming the
    /// reward and showing a tip.
    /// </summary>
    private bool m_done = false;
    public FUITexture m_taskIcon;
    public FUILabel m_taskName;
    public FUILabel m_taskDescription;
    public FUILabel m_EXP;
    /// <summary>
    /// 道具列表
    /// </summary>
    public Transform             m_reward;
    /// <summary>
    /// Template that is cloned once per reward entry in OnRefreshItem; it comes from the root
    /// view's transform dictionary, not from this row.
    /// </summary>
    public Transform m_rewardPropItemPrefab;
    /// <summary>
    /// 前往按钮
    /// </summary>
    public FUIButton             m_ButtonGo;
    public FUILabel m_progress;
    public FUILabel m_allProgress;
    /// <summary>
    /// 活跃度
    /// </summary>
    private FUILabel             m_activeCount;
    /// <summary>
    /// 领取按钮
    /// </summary>
    public FUIButton             m_ButtonGetReward;
    public GameObject m_tip;
    public FUIButton             m_ButtonVIPLock;
    private UIGrid m_UIGrid;
    public TaskSystemConfig      m_TaskSystemConfig;
    public TaskInfoFromServer    m_TaskInfoFromServer;
    private TaskSystemView m_TaskSystemView;
    /// <summary>
    /// Invoked first in both OnGo and GetReward, before any other work, whenever one has been
    /// assigned through callBack.
    /// </summary>
    private CallBack             m_callBack = null;
    /// <summary>
    /// Chooses which model counters GetReward adjusts: daily quest, achievement, or neither.
    /// </summary>
    private eTaskType            m_type;
    /// <summary>
    /// Write-only: the callback can be set from outside but never read back.
    /// </summary>
    public CallBack callBack
    {
        set
        {
            m_callBack = value;
        }
    }
    private Transform m_Transform;

    private GameObject m_Tittle;
    public override void Init()
    {
        base.Init();

        m_Transform   = transform;
        // Every path is relative to this row. If a child is missing, Find yields null and the
        // chained GetComponent call throws, so the prefab layout must match these paths.
        m_UIGrid = m_Transform.Find("reward/root").GetComponent<UIGrid>();
        m_activeCount = m_Transform.Find("label/activeCount").GetComponent < FUILabel>();
        m_taskIcon = m_Transform.Find("taskIcon").GetComponent<FUITexture > ();  
        m_taskName = m_Transform.Find("taskName").GetComponent<FUILabel > ();  
        m_taskDescription = m_Transform.Find("taskDescription").GetComponent < FUILabel >() ;  
        m_EXP = m_Transform.Find("reward/EXP").GetComponent < FUILabel >();  
        m_reward = m_Transform.Find("reward");

        m_Tittle = m_Transform.Find("reward/tittle").gameObject;
        // Looked up under the key "Item" in the root view's transform dictionary; the key must be
        // present when Init runs.
        m_rewardPropItemPrefab = RootView.ViewInfo.TransfDic["Item"];
        m_ButtonGo                  = m_Transform.Find("go").GetComponent<FUIButton > ();  
        m_ButtonVIPLock = m_Transform.Find("VIPLock").GetComponent < FUIButton >();  
        m_progress                  = m_Transform.Find("go/progress").GetComponent<FUILabel > ();  
        m_allProgress = m_Transform.Find("go/allProgress").GetComponent < FUILabel >();  
        m_ButtonGetReward = m_Transform.Find("getReward").GetComponent < FUIButton >(); 
        m_tip = m_Transform.Find("tip").gameObject;
    }

    
    protected override void OnShow()
    {
        base.OnShow();

        // Handlers are assigned rather than added, so calling OnShow again replaces them instead
        // of stacking duplicates.
        m_ButtonGo.OnClickCallback             = OnGo;
        m_ButtonGetReward.OnClickCallback      = GetReward;
        m_ButtonVIPLock.OnClickCallback        = delegate (GameObject _go)
        {
            // The tip wraps the required VIP level in color markup between two localized strings.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_516") + "[-][d02e2e]" + m_TaskSystemConfig.VIPLevelGo + "[-]" + Lang.get("ScriptLang_517"), Vector3.zero);
        };

        // A click anywhere on the row goes to ClickItem, independent of which button is visible.
        UIEventListener.Get(gameObject).onClick = ClickItem;

        // These ID checks give specific buttons a tag so guide steps can find them; rows for any
        // other ID get no tag here.
        if (m_TaskSystemConfig.ID.Equals("41320"))
        {
            m_ButtonGetReward.gameObject.tag = "guide_41320";
        }

        if (m_TaskSystemConfig.ID.Equals("41003"))
        {
            m_ButtonGetReward.gameObject.tag = "guide_41003";
        }

        if (m_TaskSystemConfig.ID.Equals("41321"))
        {
            m_ButtonGo.gameObject.tag = "guide_41321";
        }
    }

    /// <summary>
    /// A finished task claims its reward exactly as the claim button does. An unfinished task shows
    /// a not-complete tip only when CanGo is true; otherwise the click does nothing.
    /// </summary>
    private void ClickItem(GameObject _go)
    {
        if (m_done)
        {
            GetReward(_go);
        }
        else
        {
            if (!m_TaskInfoFromServer.CanGo)
            {
                return;
            }
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_missionNotComplete"), Vector3.zero);
        }
    }

    /// <summary>
    /// Latch that lets OnGo proceed once per row instance; nothing in this class sets it back to
    /// true, including the early returns for closed gates.
    /// </summary>
    private bool m_once = true;

    public void OnGo(GameObject _go)
    {
        if (!m_once)
        {
            return;
        }
        m_once = false;

        if (null != m_callBack)
        {
            m_callBack();
        }

        // TaskGoTo[0] must be the exact name of an eEventName member, otherwise Enum.Parse throws.
        // Example: "ArenaViewShow" becomes eEventName.ArenaViewShow.
        eEventName _eEventName = (eEventName)Enum.Parse(typeof(eEventName), m_TaskSystemConfig.TaskGoTo[0]);

        FunOpenData _FunOpenData = null;
        // Only these four targets map to a feature-open entry. For every other target _FunOpenData
        // stays null and no gate is checked.
        if (_eEventName == eEventName.ArenaViewShow)
            _FunOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Arena);

        else if (_eEventName == eEventName.BossFightViewShow)
            _FunOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.BossChallenge);

        else if (_eEventName == eEventName.GuardAthenaIn)
            _FunOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GuardianAthena);

        else if (_eEventName == eEventName.SociatySystemShow)
            _FunOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Sociaty);

        // A closed feature shows that feature's own tip text and goes no further.
        if (_FunOpenData != null && !_FunOpenData.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, _FunOpenData.TipStr, Vector3.zero);
        }
        else
        {
            object _param = null;
            // With two or more entries, TaskGoTo[1] is a parameter whose meaning depends on
            // TaskGoTo[0].
            if (m_TaskSystemConfig.TaskGoTo.Length > 1)
            {
                if (m_TaskSystemConfig.TaskGoTo[0].Equals("LevelShow"))
                {
                    // "JY" is parsed into a LevelStyle. CheckJYChaper reports a refusal through
                    // its out string, and that string becomes the tip.
                    if (m_TaskSystemConfig.TaskGoTo[1].Equals("JY"))
                    {
                        _param = (LevelStyle)Enum.Parse(typeof(LevelStyle), m_TaskSystemConfig.TaskGoTo[1]);
                        string _str = string.Empty;
                        if (LevelModel.inst.CheckJYChaper(out _str) == false)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, _str);
                            return;
                        }
                    }
                    else
                    {
                        // Any other LevelShow parameter closes the task screen right away and
                        // leaves _param null.
                        GlobalEvent.dispatch(eEventName.TaskSystemClose);
                    }
                }
                else if (m_TaskSystemConfig.TaskGoTo[0].Equals("LevelDescShow"))
                {
                    // For LevelDescShow the parameter is a level id string, and the level must be
                    // open before anything is dispatched.
                    _param = m_TaskSystemConfig.TaskGoTo[1];
                    if (!LevelModel.inst.CheckLevelOpen(_param as string))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_currentChapterNotOpen"), Vector3.zero);
                        return;
                    }
                    GlobalEvent.dispatch(eEventName.TaskSystemClose);
                }
                else if (m_TaskSystemConfig.TaskGoTo[0].Equals("SociatySystemShow"))
                {
                    // An empty sociaty name means the player has no guild, so the player gets a
                    // hint instead of the guild screen.
                    if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_Apply_Hint26"), Vector3.zero);
                        return;
                    }
                }
                else if (m_TaskSystemConfig.TaskGoTo[0].Equals("HeroBgShow"))
                {
                    // LevelClose is dispatched before the page gates are checked. The integer
                    // parameter picks a hero page, and the skill, cloth and microcosmo pages each
                    // need their own feature to be open.
                    GlobalEvent.dispatch(eEventName.LevelClose);
                    _param = Utils.ObjToInt(m_TaskSystemConfig.TaskGoTo[1]);
                    if ((HeroRoleModel.HeroRoleIndex)_param == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1)
                    {
                        FunOpenData SkillData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.SkillPage);
                        if (!SkillData.Flag)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, SkillData.TipStr, Vector3.zero);
                            return;
                        }
                    }
                    if ((HeroRoleModel.HeroRoleIndex)_param == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
                    {
                        FunOpenData SuitData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ClothPage);
                        if (!SuitData.Flag)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, SuitData.TipStr, Vector3.zero);
                            return;
                        }
                    }
                    if ((HeroRoleModel.HeroRoleIndex)_param == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3)
                    {
                        FunOpenData MicroData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.MicrocosmoPage);
                        if (!MicroData.Flag)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, MicroData.TipStr, Vector3.zero);
                            return;
                        }
                    }
                }
            }
            else
            {
                // With a single entry: the level screen closes unless the target is a level screen
                // or GoldPointingShow, and the task screen closes first for level targets.
                if (m_TaskSystemConfig.TaskGoTo.Length > 0)
                {
                    if (!m_TaskSystemConfig.TaskGoTo[0].Equals("LevelShow") &&
                        !m_TaskSystemConfig.TaskGoTo[0].Equals("LevelDescShow") &&
                        !m_TaskSystemConfig.TaskGoTo[0].Equals("GoldPointingShow"))
                        GlobalEvent.dispatch(eEventName.LevelClose);

                    if (m_TaskSystemConfig.TaskGoTo[0].Equals("LevelShow") ||
                        m_TaskSystemConfig.TaskGoTo[0].Equals("LevelDescShow"))
                    {
                        GlobalEvent.dispatch(eEventName.TaskSystemClose);
                    }
                }
            }

            // Level targets receive a LevelShowInfo whose field depends on the type of _param.
            // Example: ["LevelShow","JY"] sets style, and ["LevelDescShow","id"] sets levelId.
            if (_eEventName == eEventName.LevelShow || _eEventName == eEventName.LevelDescShow)
            {
                LevelShowInfo _LevelShowInfo = new LevelShowInfo();
                if (_param is LevelStyle)
                    _LevelShowInfo.style = (LevelStyle)_param;

                if (_param is string)
                    _LevelShowInfo.levelId = _param.ToString();

                // The same SyncUiEvent is handed to listeners during dispatch, and TryFinish is
                // called after dispatch returns.
                SyncUiEvent _SyncUiEvent = new SyncUiEvent(_LevelShowInfo);
                GlobalEvent.dispatch(_eEventName, _SyncUiEvent);
                _SyncUiEvent.TryFinish();
            }
            else if (_eEventName == eEventName.SociatySystemShow)
            {
                // The second entry, parsed as an integer, is what the guild screen receives.
                int _type = Utils.StrToInt(m_TaskSystemConfig.TaskGoTo[1]);
                SyncUiEvent _SyncUiEvent = new SyncUiEvent(_type);

                // The task screen closes only once the combiner completes. The handle created next
                // is finished by _callBack, so the close waits until the network replies have
                // arrived.
                _SyncUiEvent.Combiner.AddCompletionCall(delegate()
                {
                    GlobalEvent.dispatch(eEventName.TaskSystemClose);
                });

                AsyncCombiner.AsyncHandle _AsyncHandle = _SyncUiEvent.Combiner.CreateAsyncHandle();
                CallBack _callBack = delegate()
                {
                    GlobalEvent.dispatch(eEventName.SociatySystemShow, _SyncUiEvent);
                    _SyncUiEvent.TryFinish();
                    _AsyncHandle.Finish();
                };

                // Role info is requested first, and guild info only in its reply. _callBack runs
                // last, opening the guild screen and finishing the handle.
                GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid, delegate(ErlArray erlarr)
                {
                    GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(_callBack);
                });
            }
            else if (_eEventName == eEventName.StoreNormalShow)
            {
                // Only "Normal" is mapped to a StoreType; any other value sends whatever _param
                // already holds.
                if (m_TaskSystemConfig.TaskGoTo[1].Equals("Normal"))
                {
                    _param = StoreType.Normal;
                }
                SyncUiEvent _SyncUiEvent = new SyncUiEvent(_param);
                GlobalEvent.dispatch(_eEventName, _SyncUiEvent);
                _SyncUiEvent.TryFinish();
            }
            else if (_eEventName == eEventName.BossFightViewShow)
            {
                //首领战
                SyncUiEvent _bossSync = new SyncUiEvent(_param);
                GlobalEvent.dispatch(_eEventName, _bossSync);
                _bossSync.TryFinish();
            }
            else
            {
                SyncUiEvent _SyncUiEvent = new SyncUiEvent(_param);
                GlobalEvent.dispatch(_eEventName, _SyncUiEvent);
                _SyncUiEvent.TryFinish();
            }
            // Every target except the guild screen subscribes WindowTypeHandle, which closes the
            // task screen once the opened view reports itself. The guild path closes through its
            // combiner instead.
            if (_eEventName != eEventName.SociatySystemShow)
                GlobalEvent.add(eEventName.ViewShow, WindowTypeHandle);
        }
    }

    /// <summary>
    /// One-shot listener: it removes itself after the first Stack-type or full view appears (a Go's
    /// target, shown with a SyncUiEvent, does not close the task screen itself). Popup or other
    /// view types leave it attached.
    /// </summary>
    private void WindowTypeHandle(params object[] args)
    {
        // args[0] must be a BaseView, otherwise the cast throws.
        BaseView _target = (BaseView)args[0];
        if (_target.ViewInfo.ViewType == eViewType.Stack || _target.ViewInfo.ViewType == eViewType.FullView)
        {
            // When the shown view has a combiner, the close waits for its completion; otherwise
            // the task screen closes immediately.
            if (_target.AsyncCombiner != null)
            {
                _target.AsyncCombiner.AddCompletionCall(delegate()
                {
                    GlobalEvent.dispatch(eEventName.TaskSystemClose);
                });
            }
            else
            {
                GlobalEvent.dispatch(eEventName.TaskSystemClose);
            }
            GlobalEvent.remove(eEventName.ViewShow, WindowTypeHandle);
        }
    }

    /// <summary>
    /// Without a m_TaskSystemView, which OnRefreshItem assigns, only m_callBack runs and nothing is
    /// requested.
    /// </summary>
    private void GetReward(GameObject _go)
    {
        if (null != m_callBack)
        {
            m_callBack();
        }
        
        if (null != m_TaskSystemView)
        {
            // The completion effect plays first. Its callback dispatches TaskSystemGetReward with
            // the numeric task ID and _callBack, and TaskSystemController hands both to
            // TaskSystemNet.OnGetReward.
            m_TaskSystemView.OnTaskCompletedEffect(m_TaskSystemConfig, delegate
            {
                CallBack _callBack = delegate()
                {
                    // The pending reward count never drops below zero. Example: 3 becomes 2, and 0
                    // is decremented to -1 and then clamped back to 0.
                    TaskSystemModel.s_instance.CanGetReward = Mathf.Clamp(--TaskSystemModel.s_instance.CanGetReward, 0, int.MaxValue);
                    //活跃奖励项
                    //这边要做下逻辑判断，避免数据出错
                    if ((m_TaskInfoFromServer != null) && (TaskSystemModel.s_instance.TaskInfoFromServerDic.Count > 0))
                    {
                        // The claimed task's server record is removed from the model dictionary,
                        // and only when the record and the dictionary entry both exist.
                        if (TaskSystemModel.s_instance.TaskInfoFromServerDic.ContainsKey(m_TaskInfoFromServer.m_ID))
                            TaskSystemModel.s_instance.TaskInfoFromServerDic.Remove(m_TaskInfoFromServer.m_ID);
                    }

                    if (m_type == eTaskType.eDailyQuest)
                    {
                        // A daily claim lowers the daily tip count and adds the task's ActiveCount
                        // to the daily total. It then refreshes the title, re-requests PVE info,
                        // and adds wishing points when that activity is present.
                        TaskSystemModel.s_instance.m_dailyQuestTipCount--;
                        TaskSystemModel.s_instance.m_dailyActiveCount += m_TaskSystemConfig.ActiveCount;

                        m_TaskSystemView.OnSetDailyActiveTitle();
                        //副本界面刷新 --> 每日任务奖励
                        GameNetBase.getNet<GetUserPveNet>().GetPveInfo();

                        if (ActivityModel.inst.activityHash.ContainsKey(ActivityModel.ACT_WISHING_ID))
                            (ActivityModel.inst.activityHash[ActivityModel.ACT_WISHING_ID].obj as WishingData).AddAodayIntegral();

                    }
                    else if (m_type == eTaskType.eAchievementTask)
                    {
                        // An achievement claim updates the achievement tip count and active total
                        // in the same way, but makes no PVE or activity calls.
                        TaskSystemModel.s_instance.m_achievementTaskTipCount--;
                        TaskSystemModel.s_instance.m_achievementActiveCount += m_TaskSystemConfig.ActiveCount;

                        m_TaskSystemView.OnSetAchievementActiveTittle();
                    }
                    // TaskSystemController relays this event to the view's listenTip when the view
                    // exists.
                    GlobalEvent.dispatch(eEventName.TaskSystemTip);
                };

                GlobalEvent.dispatch(eEventName.TaskSystemGetReward, Utils.StrToInt(m_TaskSystemConfig.ID), _callBack);
            });
            
        }
    }

    /// <summary>
    /// Rebinds the row to a new task; the row can be reused for a different task by calling this
    /// again.
    /// </summary>
    public void OnRefreshItem(eTaskType _type, TaskSystemConfig _config, TaskInfoFromServer _info, TaskSystemView _TaskSystemView)
    {
        // m_UIGrid sits on "reward/root", the same transform that _reward points to below.
        Utils.clearChild(m_UIGrid.transform);

        m_type = _type;
        m_TaskSystemConfig = _config;
        m_TaskInfoFromServer = _info;

        // The active value is shown with a leading plus sign. Example: ActiveCount 10 shows "+10".
        m_activeCount.setText("+"+_config.ActiveCount);
        
        // The texture is cleared before loading so a reused row drops its previous icon.
        m_taskIcon.mainTexture = null;
        m_taskIcon.load(_config.TaskIcon, null);

        m_TaskSystemView = _TaskSystemView;

        m_taskName.text        = _config.TaskName;
        m_taskDescription.text = _config.TaskDescription;
      
        int _rewardNum = _config.TaskReward.Length;

        // The EXP label is emptied and the title hidden; experience rewards are drawn as icons in
        // the loop below.
        m_EXP.setText("");
        m_Tittle.SetActive(false);

        Transform _reward = m_reward.transform.Find("root");
        
        _reward.gameObject.SetActive(true);
        
        // The child count is read before any reward items are created, and the trailing loop uses
        // it.
        int _count = _reward.transform.childCount;
        for (int i = 0; i < _rewardNum; i++)
        {
            CommonItem _CommonItem = GetWidgets<CommonItem>(m_rewardPropItemPrefab, _reward, null);
            // Each reward is a string array indexed by eTaskReward fields, and its kind selects
            // the icon: money, guild coin, diamond (stage TOTAL), item, hero or exp. An item
            // created for an unmatched kind is left uninitialized.
            if ((int)eTaskRewardType.eResource == Utils.StrToInt(_config.TaskReward[i][(int)eTaskReward.reward_kind]))
            {
                _CommonItem.InitCommonItem(
                        CommonItemType.RESOURCE,
                        new CommonResourceInfo(Def.GoodsResType.money, 0, true, 1) { C_IsClick = true, C_Scroll = true, C_Size = 0.8f, Re_Num = Utils.StrToInt(_config.TaskReward[i][(int)eTaskReward.reward_num]) }
                        );
            }
            else if ((int)eTaskRewardType.eBattle == Utils.StrToInt(_config.TaskReward[i][(int)eTaskReward.reward_kind]))
            {
                _CommonItem.InitCommonItem(
                        CommonItemType.RESOURCE,
                        new CommonResourceInfo(Def.GoodsResType.coinSociaty, 0, true, 1) { C_IsClick = true, C_Scroll = true, C_Size = 0.8f, Re_Num = Utils.StrToInt(_config.TaskReward[i][(int)eTaskReward.reward_num]) }
                        );
            }
            else if ((int)eTaskRewardType.eDiamond == Utils.StrToInt(_config.TaskReward[i][(int)eTaskReward.reward_kind]))
            {
                _CommonItem.InitCommonItem(
                        CommonItemType.RESOURCE,
                        new CommonResourceInfo(Def.GoodsResType.rmb, 0, true, 1) { C_IsClick = true, C_Scroll = true, C_Size = 0.8f, Re_Num = Utils.StrToInt(_config.TaskReward[i][(int)eTaskReward.reward_num]), Re_Stage = (int)Common.RMB_TYPE.TOTAL }
                        );
            }
            else if ((int)eTaskRewardType.eItem == Utils.StrToInt(_config.TaskReward[i][(int)eTaskReward.reward_kind]))
            {
                // The item is looked up by reward_id in the "ItemConfig" table; its count comes
                // from reward_num.
                ItemConfig _ItemConfig =  (Config.getConfig("ItemConfig")[_config.TaskReward[i][(int)eTaskReward.reward_id]] as ItemConfig);
                
                _CommonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(_ItemConfig ,0, "", false) { C_IsClick = true, C_Scroll = true, C_Size = 0.8f, I_Num = Utils.StrToInt(_config.TaskReward[i][(int)eTaskReward.reward_num]) });
            }
            else if ((int)eTaskRewardType.eHero == Utils.StrToInt(_config.TaskReward[i][(int)eTaskReward.reward_kind]))
            {
                RoleConfig _RoleConfig = GameConfig.get<RoleConfig>(_config.TaskReward[i][(int)eTaskReward.reward_id]);
                _CommonItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(_RoleConfig) { C_IsClick = true, C_Scroll = true, C_Size = 0.8f });
            }
            else if ((int)eTaskRewardType.eExp == Utils.StrToInt(_config.TaskReward[i][(int)eTaskReward.reward_kind]))
            {
                _CommonItem.InitCommonItem(
                       CommonItemType.RESOURCE,
                       new CommonResourceInfo(Def.GoodsResType.exp, 0, true, 1) { C_IsClick = true, C_Scroll = true, C_Size = 0.8f, Re_Num = Utils.StrToInt(_config.TaskReward[i][(int)eTaskReward.reward_num]) }
                       );
            }
        }

        // Hides children at positions _rewardNum through _count-1, where _count was read before
        // the new items were created.
        for (int j = _rewardNum; j < _count; j++)
        {
            _reward.transform.GetChild(j).gameObject.SetActive(false);
        }

        // The grid is re-laid out after the reward items are added and the extra children hidden.
        m_UIGrid.Reposition();

        // Done recomputes the state from progress, VIP level and guide steps each time it is read.
        m_done = _info.Done;

        // All three buttons are hidden first, so at most one of them is visible after the branches
        // below.
        m_ButtonGo.gameObject.SetActive(false);
        m_ButtonGetReward.gameObject.SetActive(false);
        m_ButtonVIPLock.gameObject.SetActive(false);
        //任务显示
        if (m_TaskInfoFromServer.Locked == 0)
        {
            // An unlocked task that can neither be gone to nor is done shows no button at all.
            if (m_TaskInfoFromServer.CanGo || m_done)
            {
                // The claim button needs both completion and the wadeIn reward state. Otherwise
                // the go button shows progress against TaskCondition[2]; example: progress "3" and
                // target "5" show "3/5".
                if (m_done && _info.m_gotReward == (int)eTaskGetReward.wadeIn) 
                {
                    m_ButtonGetReward.gameObject.SetActive(true);
                }
                else
                {
                    m_ButtonGo.gameObject.SetActive(true);
                    m_progress.text = _info.m_progress + "/" + GameConfig.get<TaskSystemConfig>(_info.m_ID).TaskCondition[2];
                }
            }
        }
        else
        {
            // Locked rows show only the lock, whose condition label names the required VIP level.
            m_ButtonVIPLock.gameObject.SetActive(true);

            FUILabel _condition = m_ButtonVIPLock.transform.Find("condition").GetComponent<FUILabel>();
            _condition.text = "[-][d02e2e]VIP" + m_TaskSystemConfig.VIPLevelGo + "[-]" + Lang.get("ScriptLang_518");
       }
    }
}
