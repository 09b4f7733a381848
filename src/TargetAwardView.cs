/*
 * Shows the next growth-target reward popup and picks one of four layouts from the type that
 * TargetAwardViewModel reports: feature unlock, hero reward, item reward or VIP reward. Awake
 * caches the child widgets and hides the panel. Start wires the close button, calls UpdateData and
 * loads the background, and the panel appears once two load steps have counted in through
 * CurrentCount. For task-based types, InitData copies the preview task into m_config and m_done
 * before a Show method builds the reward entry. That method also makes the main button either
 * claim the reward or send the player to levels, daily tasks or chapter maps. A claim dispatches
 * TaskSystemGetReward with a callback that grants or shows the reward, refreshes targets and
 * closes the view, and the preview task moves on to the next task ID.
 */
using UnityEngine;

public class TargetAwardView : BaseView
{
    private Transform mTransform;
    /// <summary>
    /// Parent for the hero reveal object that is spawned when a role reward is claimed.
    /// </summary>
    private Transform mContent;
    //填充图
    private FUITexture m_bg;

    /// <summary>
    /// Large image beside the rewards: a role's show icon, or a fixed image for item rewards,
    /// resized by SetHeroIconPerfect after loading.
    /// </summary>
    private FUITexture m_heroIcon;
    /// <summary>
    /// Template cloned into m_rewardGrid for the single reward entry of the current task.
    /// </summary>
    private GameObject m_itemPrefab;
    private FUIButton m_closeBtn;
    /// <summary>
    /// Main action button; each Show method sets its label and click handler again, depending on
    /// m_done and the reward type.
    /// </summary>
    private FUIButton m_goOrGetBtn;
    private FUILabel m_goOrGetBtnLabel;
    /// <summary>
    /// Marker that InitData shows exactly when the preview task is done.
    /// </summary>
    private GameObject m_canGetTag;

    private UIGrid m_rewardGrid;
    /// <summary>
    /// Template for the award popup spawned under the root child when an item reward is claimed.
    /// </summary>
    private GameObject m_getItemView;
    //奖励字
    private FUILabel m_rewardsLabel;

    //副本
    private GameObject m_fubenObj;

    //第1个条件
    private FUILabel m_fubenDes2;

    /// <summary>
    /// Not-completed marker under the level condition, active while m_done is false.
    /// </summary>
    private GameObject m_notOver;

    //等级
    private GameObject m_lvObj;
    //第2个条件
    private FUILabel m_needLv;

    /// <summary>
    /// Config of the current preview task, set in InitData; the Show methods read TaskReward[0],
    /// TaskCondition and ID from it.
    /// </summary>
    private TaskSystemConfig m_config;

    /// <summary>
    /// Template added under mContent to play the hero reveal when a role reward is claimed.
    /// </summary>
    private GameObject m_HeroShow;

    /// <summary>
    /// Container for the task-based layouts; hidden by ShowFun and shown again by InitData.
    /// </summary>
    private GameObject mTargetContet;
    private GameObject mVipContent;
    private FUIButton mVipBtnCk;
    private FUILabel mVipDesc;

    //功能开放
    private GameObject mFunContent;
    private FUILabel mFunTip;
    private FUILabel mFunTipLv;
    private FUILabel mFunTitleName;
    private UISprite mFunIcon;
    private FUITexture mFunTexture;
    private FUILabel mFunDesc;
    private FUILabel mFunNotComplete;

    /// <summary>
    /// Layout chosen in UpdateData; Fun skips the task data entirely.
    /// </summary>
    private TargetAwardType mTargetAwardType;
    /// <summary>
    /// Target entry from the model: rewardType 0 routes to a pass-level condition and 1 to a
    /// player-level condition, and its taskInfoFromServer is stored as the current preview right
    /// before a claim.
    /// </summary>
    private TargetAwardConfig mTargetAwardConfig;
    /// <summary>
    /// Preview task read from TaskSystemModel; when it is null no task layout is built.
    /// </summary>
    private TaskInfoFromServer mTaskInfoFromServer;
    /// <summary>
    /// Whether the preview task's condition is met, refreshed in InitData; it selects between claim
    /// and go behaviour.
    /// </summary>
    private bool m_done;

    /// <summary>
    /// Panel whose alpha visibility keeps the popup hidden until its images are ready.
    /// </summary>
    private UIPanel m_UIPanel;
    /// <summary>
    /// Completed load steps. Start's background load always counts one; the second comes from the
    /// hero icon load, from ShowVip, or from UpdateData jumping straight to MaxCount for the
    /// feature layout.
    /// </summary>
    private int m_currentCount = 0;
    const int MaxCount = 2;
    private int CurrentCount {
        get {
            return m_currentCount;
        }
        set {
            m_currentCount = value;
            // The setter only ever turns the panel visible and never hides it again, so increments
            // past MaxCount change nothing.
            if (m_currentCount >= MaxCount) {
                m_UIPanel.AlphaVisible = true;
            }
        }
    }
    /// <summary>
    /// Resolves every widget by hierarchy path once, fills the static condition captions from Lang
    /// and starts with the panel invisible; Start and UpdateData rely on these fields being set
    /// here first.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mContent = mTransform.Find("Content");
        //填充图
        m_bg = mTransform.Find("Content/bg").GetComponent<FUITexture>();

        m_heroIcon = mTransform.Find("Content/TargetContet/heroIcon").GetComponent<FUITexture>();
        m_closeBtn = mTransform.Find("Content/closeBtn").GetComponent<FUIButton>();
        m_goOrGetBtn = mTransform.Find("Content/goAndGetBtn").GetComponent<FUIButton>();
        m_goOrGetBtnLabel = Utils.FindObj<FUILabel>(m_goOrGetBtn.transform, "Label");
        m_canGetTag = mTransform.Find("Content/canGetTag").gameObject;

        m_rewardGrid = mTransform.Find("Content/TargetContet/rewards/grid").GetComponent<UIGrid>();
        //奖励字
        m_rewardsLabel = mTransform.Find("Content/TargetContet/rewards/Label").GetComponent<FUILabel>();

        // Prefab templates come from the view's registered transform table rather than from this
        // view's own hierarchy.
        m_getItemView = ViewInfo.TransfDic["GetItemView"].gameObject;
        m_HeroShow = ViewInfo.TransfDic["HeroShow"].gameObject;
        m_itemPrefab = ViewInfo.TransfDic["CommonItem"].gameObject;

        mTargetContet = mTransform.Find("Content/TargetContet").gameObject;

        //副本
        m_fubenObj = mTransform.Find("Content/TargetContet/fuben").gameObject;
        // Static captions are written once here; only the des2 labels change per task, in
        // InitData.
        Utils.FindObj<FUILabel>(m_fubenObj.transform, "des1").text = Lang.get("targetTGZXGQ");
        Utils.FindObj<FUILabel>(m_fubenObj.transform, "notComplete").text = Lang.get("targetNotCompleted");
        //第1个条件
        m_fubenDes2 = mTransform.Find("Content/TargetContet/fuben/des2").GetComponent<FUILabel>();

        m_notOver = mTransform.Find("Content/TargetContet/fuben/notComplete").gameObject;

        //等级
        m_lvObj = mTransform.Find("Content/TargetContet/lv").gameObject;
        Utils.FindObj<FUILabel>(m_lvObj.transform, "des1").text = Lang.get("targetWjdj");
        //第2个条件
        m_needLv = mTransform.Find("Content/TargetContet/lv/des2").GetComponent<FUILabel>();
        mVipContent = mTransform.Find("Content/VipContent").gameObject;
        mVipBtnCk = Utils.FindObj<FUIButton>(mVipContent.transform, "BtnCk");
        mVipDesc = Utils.FindObj<FUILabel>(mVipContent.transform, "Desc");
        //功能开放
        mFunContent = mTransform.Find("Content/FunContent").gameObject;
        mFunDesc = Utils.FindObj<FUILabel>(mFunContent.transform, "Desc");
        mFunIcon = Utils.FindObj<UISprite>(mFunContent.transform, "Icon");
        mFunTexture = Utils.FindObj<FUITexture>(mFunContent.transform, "Texture");
        mFunTip = Utils.FindObj<FUILabel>(mFunContent.transform, "Tip");
        mFunTipLv = Utils.FindObj<FUILabel>(mFunContent.transform, "Tip/lv");
        mFunTitleName = Utils.FindObj<FUILabel>(mFunContent.transform, "TitleName");
        mFunNotComplete = Utils.FindObj<FUILabel>(mFunContent.transform, "notComplete");

        m_UIPanel = transform.GetComponent<UIPanel>();
        // Stays invisible until CurrentCount reaches MaxCount, so the popup never appears with its
        // images still loading.
        m_UIPanel.AlphaVisible = false;

        // Routes the base close hook through the same handler as the close button.
        CloseCallBack = OnClickClose;
    }

    protected override void Start()
    {
        base.Start();
        m_closeBtn.OnClickCallback = OnClickClose;

        // The layout is built before the background load starts; that load's callback supplies one
        // of the two load steps.
        UpdateData();

        m_bg.load("Common/bottom_1", () =>
        {
            CurrentCount++;
        });
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Reports this view to GuideModel as a loaded module each time it is shown.
        GuideDoSomething();
    }

    private void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.TargetAwardView);
    }

    private void OnClickClose(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Hides the popup content and mask but keeps the view object alive, so the award popup spawned
    /// under root stays on screen until its own callback closes this view.
    /// </summary>
    void Hide()
    {
        transform.Find("Content").gameObject.SetActive(false);
        transform.Find("Mask").gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the layout from the models. The feature layout needs no task, so CurrentCount is
    /// set straight to MaxCount. The other layouts need the preview task and call InitData first.
    /// With no preview task nothing is built, CurrentCount gets only the background step and the
    /// panel stays hidden.
    /// </summary>
    public void UpdateData()
    {
        mTargetAwardType = TargetAwardViewModel.inst.CheckTargetAwardType();
        mTargetAwardConfig = TargetAwardViewModel.inst.GetTargetAward();

        if (mTargetAwardType.Equals(TargetAwardType.Fun))
        {
            ShowFun();
            CurrentCount = MaxCount;
        }
        else
        {
            mTaskInfoFromServer = TaskSystemModel.s_instance.m_AwardPreViewInfo;
            if (mTaskInfoFromServer != null)
            {
                // Must come before the Show methods: it sets m_config and m_done and clears the
                // old reward entries.
                InitData();
                // Fun is handled above; a type not listed here builds nothing after InitData.
                switch (mTargetAwardType)
                {
                    case TargetAwardType.TargetRole:
                        ShowTargetRole();
                        break;
                    case TargetAwardType.TargetItem:
                        ShowTargetItem();
                        break;
                    case TargetAwardType.VIP:
                        ShowVip();
                        break;
                }
            }
        }

    }

    /// <summary>
    /// Builds the hero reward layout; TaskReward[0][1] is the role ID looked up in RoleConfig, and
    /// a missing role returns before any widget or button is set up.
    /// </summary>
    private void ShowTargetRole()
    {
        mVipContent.SetActive(false);
        RoleConfig rc
                                    = Config.getConfig("RoleConfig")[m_config.TaskReward[0][1]] as RoleConfig;
        if (rc == null) return;
        // The icon load counts as the second load step, then scales the image to the layout
        // height.
        m_heroIcon.load(rc.iconShow, () =>
        {
            CurrentCount++;
            SetHeroIconPerfect(m_heroIcon);
        });

        CommonItem ci = GetWidgets<CommonItem>(m_itemPrefab.transform, m_rewardGrid.transform);

        ci.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo()
        {
            R_RoleCfg = rc,
            R_showName = true,
            R_showStar = true,
            C_IsClick = true,
            C_Scroll = true,
            C_Size = 0.8f
        });

        // Claim flow: the button is disabled at once, the claim goes out with getBack, and the
        // preview task advances right after dispatch without waiting for getBack.
        if (m_done)
        {
            m_goOrGetBtnLabel.text = Lang.get("get");
            m_goOrGetBtn.OnClickCallback = delegate (GameObject go1)
            {
                RoleConfig roleConfig =
                            Config.getConfig("RoleConfig")[m_config.TaskReward[0][1]] as RoleConfig;
                if (roleConfig == null) return;
                RoleData roleData = BagModel.inst.GetRoleDataBySid(roleConfig.Sid);
                // The reveal object is created on the tap, before the claim result; getBack later
                // attaches the animation component to it.
                GameObject heroShow = NGUITools.AddChild(mContent.gameObject, m_HeroShow);
                // A new hero is granted at the role's original star, and an owned hero is
                // converted using that same star.
                int starLevel = roleConfig.originalStar;
                TaskSystemModel.s_instance.m_CurrentAwardPreViewInfo = mTargetAwardConfig.taskInfoFromServer;
                // 按钮置灰
                m_goOrGetBtn.enabled = false;
                CallBack getBack = delegate ()
                {
                    // Clearing the handler once the claim comes back stops later taps from
                    // claiming again.
                    m_goOrGetBtn.OnClickCallback = null;
                    CommonHeroShowAnim effectShow = heroShow.AddComponent<CommonHeroShowAnim>();
                    CallBack call = delegate ()
                    {
                        // isAdd marks a newly granted hero, which the guide checks below require.
                        bool isAdd = false;
                        if (roleData != null)
                        {
                            // An owned hero becomes stones instead: StarToStone is indexed by star
                            // minus one, and the stone item ID is the role Sid plus 3000, e.g. Sid
                            // 1003 at star 2 adds StarToStone[1] of item 4003.
                            int heroStone = int.Parse(roleData.baseData.StarToStone[starLevel - 1]);
                            BagModel.inst.AddItem((int.Parse(roleConfig.Sid) + 3000).ToString(), heroStone);
                        }
                        else
                        {
                            isAdd = true;
                            roleData = new RoleData(roleConfig, true);
                            roleData.Star = starLevel;
                            BagModel.inst.AddRoleByRoleData(roleData);
                            // Recomputes every property of the newly built role after it joins the
                            // bag.
                            roleData.OnUpdateProp(Def.ePropType.All);
                        }

                        GlobalEvent.dispatch(eEventName.TargetAwardRefresh);

                        // 引导判断
                        if (GuideModel.RUN_GUIDE)
                        {
                            // During a guide, newly granted heroes 1003 and 1004 hand over to the
                            // hero role view through HeroRoleShow and TargetAwardViewClose; 1003
                            // first fires the upgrade-guide event and waits 0.2 seconds. Every
                            // other case just closes.
                            bool b = false;
                            if (isAdd && roleData != null && roleData.Sid.Equals("1003"))
                            {
                                b = true;
                                GlobalEvent.dispatch(eEventName.GuideForConstraintShunUpgradeView);
                                DelayRun(0.2f, delegate ()
                                {
                                    SyncUiEvent sue = new SyncUiEvent("1003", true, 0, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid("1003"), HeroRoleModel.inst.GetHasCalledHeros());
                                    GlobalEvent.dispatch(eEventName.HeroRoleShow, sue);
                                    GlobalEvent.dispatch(eEventName.TargetAwardViewClose, sue);
                                    sue.TryFinish();
                                });
                            }
                            if (isAdd && roleData != null && roleData.Sid.Equals("1004"))
                            {
                                b = true;
                                SyncUiEvent sue = new SyncUiEvent("1004", true, 0, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid("1004"), HeroRoleModel.inst.GetHasCalledHeros());
                                GlobalEvent.dispatch(eEventName.HeroRoleShow, sue);
                                GlobalEvent.dispatch(eEventName.TargetAwardViewClose, sue);
                                sue.TryFinish();
                            }
                            if (!b) Close();

                        }
                        else
                        {
                            Close();
                        }
                    };
                    // roleData != null is evaluated here, before call can change roleData, so it
                    // tells the animation whether the hero was already owned.
                    effectShow.SetHeroInfo(roleConfig.Sid, roleData != null, call, 0);
                };
                // Everything in getBack waits until whoever handles TaskSystemGetReward invokes
                // it.
                GlobalEvent.dispatch(eEventName.TaskSystemGetReward, Utils.StrToInt(m_config.ID), getBack);
                // The next preview is the numerically next task ID, e.g. ID 105 gives 106; if
                // TaskSystemConfig has no such key the preview is cleared.
                string id = (Utils.StrToInt(m_config.ID) + 1).ToString();
                if (Config.getConfig<TaskSystemConfig>().ContainsKey(id))
                {
                    TaskSystemModel.s_instance.m_AwardPreViewInfo = new TaskInfoFromServer(id, (int)TaskState.DOING, "0");
                }
                else
                {
                    TaskSystemModel.s_instance.m_AwardPreViewInfo = null;
                }
            };
        }
        else
        {
            m_goOrGetBtnLabel.text = Lang.get("go");
            m_goOrGetBtn.OnClickCallback = delegate (GameObject obj)
            {
                // rewardType 0: TaskCondition[1] is the level to pass. A level that is not yet
                // open brings up the level map; an open one brings up its detail panel. The main
                // UI closes with the same event.
                if (mTargetAwardConfig.rewardType == 0)
                {
                    LevelConfig levelConfig =
                                Config.getConfig("LevelConfig")[m_config.TaskCondition[1]] as LevelConfig;
                    if (!LevelModel.inst.CheckLevelOpen(levelConfig.id))
                    {
                        //未通关，弹出关卡地图
                        SyncUiEvent sue = new SyncUiEvent();
                        // Close is deferred to the event's completion so this view stays until the
                        // dispatched views have handled it; TryFinish comes after every dispatch.
                        sue.Combiner.AddCompletionCall(delegate ()
                        {
                            Close();
                        });
                        GlobalEvent.dispatch(eEventName.LevelShow, sue);
                        GlobalEvent.dispatch(eEventName.MainUIClose, sue);
                        sue.TryFinish();
                    }
                    else
                    {
                        //已通关，弹出关卡详情
                        SyncUiEvent sue = new SyncUiEvent(new LevelShowInfo() { levelId = levelConfig.id });
                        sue.Combiner.AddCompletionCall(delegate ()
                        {
                            Close();
                        });
                        GlobalEvent.dispatch(eEventName.LevelDescShow, sue);
                        GlobalEvent.dispatch(eEventName.MainUIClose, sue);
                        sue.TryFinish();
                    }
                }
                else if (mTargetAwardConfig.rewardType == 1)
                {
                    // The first tap relabels the button, swaps in the level-up handler and invokes
                    // it at once, so later taps go straight to that handler.
                    m_goOrGetBtnLabel.text = Lang.get("goUpLevel");
                    m_goOrGetBtn.OnClickCallback = delegate (GameObject obj1)
                    {
                        // Fallback order: remaining daily tasks first, then an unpassed normal
                        // chapter, then an unpassed elite chapter; when all are passed the tap
                        // does nothing.
                        if (TaskSystemModel.s_instance.DailyTaskRemainCount > 0)
                        {
                            //还有完成次数，跳转完成任务
                            SyncUiEvent sue = new SyncUiEvent();
                            sue.Combiner.AddCompletionCall(delegate ()
                            {
                                // Here the level box closes inside the completion call, after the
                                // task system view has handled the event.
                                LevelViewColseBox();
                                Close();
                            });
                            GlobalEvent.dispatch(eEventName.TaskSystemShow, sue);
                            sue.TryFinish();
                        }
                        else
                        {
                            if (!LevelModel.inst.CheckChaperLastLevelPassByStyle(LevelStyle.PT))
                            {
                                //普通关卡未通关，弹出普通关卡界面
                                LevelShowInfo lsinfo = new LevelShowInfo();
                                lsinfo.style = LevelStyle.PT;

                                SyncUiEvent sue = new SyncUiEvent(lsinfo);
                                sue.Combiner.AddCompletionCall(delegate ()
                                {
                                    Close();
                                });
                                GlobalEvent.dispatch(eEventName.LevelShow, sue);
                                GlobalEvent.dispatch(eEventName.MainUIClose, sue);
                                sue.TryFinish();

                            }
                            else if (!LevelModel.inst.CheckChaperLastLevelPassByStyle(LevelStyle.JY))
                            {
                                //精英关卡未通关，弹出精英关卡界面
                                LevelShowInfo lsinfo = new LevelShowInfo();
                                lsinfo.style = LevelStyle.JY;

                                SyncUiEvent sue = new SyncUiEvent(lsinfo);
                                sue.Combiner.AddCompletionCall(delegate ()
                                {
                                    Close();
                                });
                                GlobalEvent.dispatch(eEventName.LevelShow, sue);
                                GlobalEvent.dispatch(eEventName.MainUIClose, sue);
                                sue.TryFinish();
                            }
                        }
                    };
                    m_goOrGetBtn.OnClickCallback(obj);
                }
            };
        }

        // Asks the grid to lay out the new reward entry on its next update.
        m_rewardGrid.repositionNow = true;
    }

    /// <summary>
    /// Builds the item reward layout with a fixed image; TaskReward[0][0] selects the kind: 3
    /// money, 4 the rmb resource, 1 an item and 2 a role, with the item or role ID in
    /// TaskReward[0][1].
    /// </summary>
    private void ShowTargetItem()
    {
        mVipContent.SetActive(false);
        // Counts as the second load step once the fixed image has loaded.
        m_heroIcon.load("Common/athena", () =>
        {
            CurrentCount++;
            SetHeroIconPerfect(m_heroIcon);
        });

        CommonItem ci = GetWidgets<CommonItem>(m_itemPrefab.transform, m_rewardGrid.transform);
        if (3 == Utils.StrToInt(m_config.TaskReward[0][0]))
        {
            ci.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, 0, true, 1)
            {
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.8f
            });
        }
        else if (4 == Utils.StrToInt(m_config.TaskReward[0][0]))
        {
            ci.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, 0, true, 1)
            {
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.8f
            });
        }
        else if (1 == Utils.StrToInt(m_config.TaskReward[0][0]))
        {
            ItemConfig ic =
                            Config.getConfig("ItemConfig")[m_config.TaskReward[0][1].ToString()] as ItemConfig;
            ci.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(ic)
            {
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.8f
            });
        }
        else if (2 == Utils.StrToInt(m_config.TaskReward[0][0]))
        {
            RoleConfig confg = GameConfig.get<RoleConfig>(m_config.TaskReward[0][1]);
            ci.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(confg)
            {
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.8f
            });
        }

        if (m_done)
        {
            m_goOrGetBtnLabel.text = Lang.get("get");
            m_goOrGetBtn.OnClickCallback = delegate (GameObject obj)
            {
                // The handler is removed on the first tap, so the claim cannot be sent twice.
                m_goOrGetBtn.OnClickCallback = null;
                TaskSystemModel.s_instance.m_CurrentAwardPreViewInfo = mTargetAwardConfig.taskInfoFromServer;
                CallBack tempCallBack = delegate ()
                {
                    // The award popup is spawned under the root child and lists the whole
                    // TaskReward table; Hide leaves only it visible, and its close callback closes
                    // this view.
                    CommonGetAwardView gav = GetWidgets<CommonGetAwardView>(m_getItemView.transform, transform.Find("root"));
                    gav.ShowAwards(m_config.TaskReward, () =>
                    {
                        Close();
                    });
                    Hide();
                    GlobalEvent.dispatch(eEventName.TargetAwardRefresh);
                };
                GlobalEvent.dispatch(eEventName.TaskSystemGetReward, Utils.StrToInt(m_config.ID), tempCallBack);
                // As in the hero claim, the next preview ID is set right after dispatch, before
                // tempCallBack runs.
                string id = (Utils.StrToInt(m_config.ID) + 1).ToString();
                if (Config.getConfig<TaskSystemConfig>().ContainsKey(id))
                {
                    TaskSystemModel.s_instance.m_AwardPreViewInfo = new TaskInfoFromServer(id, (int)TaskState.DOING, "0");
                }
                else
                {
                    TaskSystemModel.s_instance.m_AwardPreViewInfo = null;
                }
            };
        }
        else
        {
            // The go button shows only when there is somewhere to send the player: CanGetReward
            // above zero, or an unpassed normal or elite chapter.
            m_goOrGetBtn.gameObject.SetActive(TaskSystemModel.s_instance.CanGetReward > 0 || !LevelModel.inst.CheckChaperLastLevelPassByStyle(LevelStyle.PT) || !LevelModel.inst.CheckChaperLastLevelPassByStyle(LevelStyle.JY));
            // Same level routing as the hero layout, but TaskCondition[1] is used directly as the
            // level ID.
            if (mTargetAwardConfig.rewardType == 0)
            {
                m_goOrGetBtnLabel.text = Lang.get("go");
                m_goOrGetBtn.OnClickCallback = delegate (GameObject obj)
                {

                    if (!LevelModel.inst.CheckLevelOpen(m_config.TaskCondition[1]))
                    {
                        //未通关，弹出关卡地图
                        SyncUiEvent sue = new SyncUiEvent();
                        sue.Combiner.AddCompletionCall(delegate ()
                        {
                            Close();
                        });
                        GlobalEvent.dispatch(eEventName.LevelShow, sue);
                        GlobalEvent.dispatch(eEventName.MainUIClose, sue);
                        sue.TryFinish();
                    }
                    else
                    {
                        //已通关，弹出关卡详情
                        SyncUiEvent sue = new SyncUiEvent(new LevelShowInfo() { levelId = m_config.TaskCondition[1] });
                        sue.Combiner.AddCompletionCall(delegate ()
                        {
                            Close();
                        });
                        GlobalEvent.dispatch(eEventName.LevelDescShow, sue);
                        GlobalEvent.dispatch(eEventName.MainUIClose, sue);
                        sue.TryFinish();
                    }
                };
            }
            else
            {
                // Any rewardType other than 0 uses the level-up routing; its daily-task branch
                // closes at once instead of waiting on a SyncUiEvent.
                m_goOrGetBtnLabel.text = Lang.get("goUpLevel");
                m_goOrGetBtn.OnClickCallback = delegate (GameObject obj)
                {
                    if (TaskSystemModel.s_instance.DailyTaskRemainCount > 0)
                    {
                        //还有完成次数，跳转完成任务
                        LevelViewColseBox();
                        GlobalEvent.dispatch(eEventName.TaskSystemShow);
                        Close();
                    }
                    else
                    {
                        if (!LevelModel.inst.CheckChaperLastLevelPassByStyle(LevelStyle.PT))
                        {
                            //普通关卡未通关，弹出普通关卡界面
                            LevelShowInfo lsinfo = new LevelShowInfo();
                            lsinfo.style = LevelStyle.PT;

                            SyncUiEvent sue = new SyncUiEvent(lsinfo);
                            sue.Combiner.AddCompletionCall(delegate ()
                            {
                                Close();
                            });
                            GlobalEvent.dispatch(eEventName.LevelShow, sue);
                            GlobalEvent.dispatch(eEventName.MainUIClose, sue);
                            sue.TryFinish();
                        }
                        else if (!LevelModel.inst.CheckChaperLastLevelPassByStyle(LevelStyle.JY))
                        {
                            //精英关卡未通关，弹出精英关卡界面
                            LevelShowInfo lsinfo = new LevelShowInfo();
                            lsinfo.style = LevelStyle.JY;

                            SyncUiEvent sue = new SyncUiEvent(lsinfo);
                            sue.Combiner.AddCompletionCall(delegate ()
                            {
                                Close();
                            });
                            GlobalEvent.dispatch(eEventName.LevelShow, sue);
                            GlobalEvent.dispatch(eEventName.MainUIClose, sue);
                            sue.TryFinish();
                        }
                    }
                };
            }
        }
    }

    /// <summary>
    /// Builds the feature-unlock layout for the player's current level and enables the button.
    /// Without an unlock config only the not-completed label is hidden and the other texts keep
    /// earlier values; the level-up routing is attached in both cases.
    /// </summary>
    private void ShowFun()
    {
        mFunContent.SetActive(true);
        mTargetContet.SetActive(false);
        mVipContent.SetActive(false);
        m_goOrGetBtn.enabled = true;
        FunOpenConfig mFunOpenConfig = TargetAwardViewModel.inst.GetTargetAwardByUserLv(UserInfoModel.inst.Lv).funOpenConfig;
        if (mFunOpenConfig != null)
        {
            mFunTitleName.text = mFunOpenConfig.name;
            mFunTip.text = Lang.get("targetDJDD", "");
            // The level tip reads as the spacing text, then the required level, then the level
            // suffix.
            mFunTipLv.text = Lang.get("Multiple_spaces") + mFunOpenConfig.userLv.ToString() + Lang.get("BoxOfLevel_1");
            mFunDesc.text = mFunOpenConfig.appearInfo;
            SetIcon(mFunOpenConfig.icons);

            mFunNotComplete.gameObject.SetActive(true);
            mFunNotComplete.setText(Lang.get("targetNotCompleted"));
        }
        else
            mFunNotComplete.gameObject.SetActive(false);
        m_goOrGetBtnLabel.text = Lang.get("goUpLevel");
        m_goOrGetBtn.OnClickCallback = delegate (GameObject obj)
        {
            if (TaskSystemModel.s_instance.DailyTaskRemainCount > 0)
            {
                //还有完成次数，跳转完成任务
                LevelViewColseBox();
                GlobalEvent.dispatch(eEventName.TaskSystemShow);
                Close();
            }
            else
            {
                if (!LevelModel.inst.CheckChaperLastLevelPassByStyle(LevelStyle.PT))
                {
                    //普通关卡未通关，弹出普通关卡界面
                    LevelShowInfo lsinfo = new LevelShowInfo();
                    lsinfo.style = LevelStyle.PT;

                    SyncUiEvent sue = new SyncUiEvent(lsinfo);
                    sue.Combiner.AddCompletionCall(delegate ()
                    {
                        Close();
                    });
                    GlobalEvent.dispatch(eEventName.LevelShow, sue);
                    GlobalEvent.dispatch(eEventName.MainUIClose, sue);
                    sue.TryFinish();
                }
                else if (!LevelModel.inst.CheckChaperLastLevelPassByStyle(LevelStyle.JY))
                {
                    //精英关卡未通关，弹出精英关卡界面
                    LevelShowInfo lsinfo = new LevelShowInfo();
                    lsinfo.style = LevelStyle.JY;

                    SyncUiEvent sue = new SyncUiEvent(lsinfo);
                    sue.Combiner.AddCompletionCall(delegate ()
                    {
                        Close();
                    });
                    GlobalEvent.dispatch(eEventName.LevelShow, sue);
                    GlobalEvent.dispatch(eEventName.MainUIClose, sue);
                    sue.TryFinish();
                }
            }
        };
    }

    /// <summary>
    /// Uses the sprite when the current atlas contains iconPath; otherwise it shows the texture and
    /// loads the same string as a texture path, so one config value serves both.
    /// </summary>
    private void SetIcon(string iconPath)
    {
        if (mFunIcon.atlas != null && mFunIcon.atlas.GetSprite(iconPath) != null)
        {
            mFunIcon.spriteName = iconPath;
            mFunIcon.gameObject.SetActive(true);
            mFunTexture.gameObject.SetActive(false);
        }
        else
        {
            mFunIcon.gameObject.SetActive(false);
            mFunTexture.gameObject.SetActive(true);
            mFunTexture.load(iconPath);
        }
    }

    /// <summary>
    /// Builds the VIP layout; it loads no hero icon, so it counts one load step itself.
    /// </summary>
    private void ShowVip()
    {
        mVipContent.SetActive(true);
        CurrentCount++;
        mVipDesc.text = Lang.get("ScriptLang_510");
        if (m_done)
        {
            m_goOrGetBtn.OnClickCallback = delegate (GameObject go1)
            {

                TaskSystemModel.s_instance.m_CurrentAwardPreViewInfo = mTargetAwardConfig.taskInfoFromServer;
                CallBack getBack = delegate ()
                {
                    // The VIP level defaults to 1 and is read from TaskReward[0][2] only when
                    // the first reward row has a third column.
                    int vip = 1;
                    // Guards both the outer and the inner array length before reading the third
                    // column.
                    if (m_config.TaskReward.Length > 0 && m_config.TaskReward[0].Length > 2)
                    {
                        vip = Utils.StrToInt(m_config.TaskReward[0][2]);
                    }
                    // VIP is only raised, never lowered, and VipExp is set to that level's
                    // threshold: granting 3 to a VIP 1 player sets vip to 3 and VipExp to
                    // VipConfig["3"].vipExp.
                    if (UserInfoModel.inst.vip < vip)
                    {
                        UserInfoModel.inst.VipExp = (Config.getConfig("VipConfig")[vip.ToString()] as VipConfig).vipExp;
                        UserInfoModel.inst.vip = vip;
                    }
                    // The tip reports the granted level even when the player already had a higher
                    // one.
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_511") + vip + Lang.get("ScriptLang_512"), Vector3.zero);
                    UserTitleView utv = Facade.getModuleView<UserTitleController, UserTitleView>();
                    GlobalEvent.dispatch(eEventName.TargetAwardRefresh);
                    Close();
                };
                GlobalEvent.dispatch(eEventName.TaskSystemGetReward, Utils.StrToInt(m_config.ID), getBack);
            };
        }
    }

    /// <summary>
    /// Refreshes the preview task's progress and done flag in TaskSystemModel before copying
    /// m_config and m_done, then resets the target layout and picks the condition row by
    /// rewardType.
    /// </summary>
    private void InitData()
    {
        TaskSystemModel.s_instance.OnConditionUpdate(mTaskInfoFromServer);
        TaskSystemModel.s_instance.OnIsTaskDone(mTaskInfoFromServer);
        m_config = mTaskInfoFromServer.m_config;

        m_done = mTaskInfoFromServer.Done;

        mTargetContet.SetActive(true);
        mFunContent.SetActive(false);

        m_canGetTag.SetActive(m_done);

        //清空原有的奖励物品显示
        Utils.clearChild(m_rewardGrid.transform);
        if (mTargetAwardConfig.rewardType == 0)
        {
            //通过关卡奖励
            m_rewardsLabel.text = Lang.get("targetTGTJ");
            m_fubenObj.SetActive(true);
            m_lvObj.SetActive(false);

            // The pass-level phrase is removed from the task description, so des2 shows only the
            // text that follows the des1 caption.
            m_fubenDes2.text = m_config.TaskDescription.Replace(Lang.get("collect_passLevel"), "");
            m_notOver.SetActive(!m_done);

        }
        else if (mTargetAwardConfig.rewardType == 1)
        {
            //主角等级达到奖励
            m_rewardsLabel.text = Lang.get("targetMBJL");
            m_fubenObj.SetActive(false);
            m_lvObj.SetActive(true);
            // TaskCondition[2] is the required player level, followed by the level suffix.
            m_needLv.text = m_config.TaskCondition[2] + Lang.get("BoxOfLevel");
        }
    }

    /// <summary>
    /// Keeps the native aspect ratio at a fixed height, e.g. a 200x500 image becomes 150x376, since
    /// 200/500*376 = 150.4 is truncated.
    /// </summary>
    void SetHeroIconPerfect(FUITexture tex)
    {
        // 按设计原型，背景高度为 376
        tex.MakePixelPerfect();
        tex.width = (int)(tex.width / (float)tex.height * 376);
        tex.height = 376;
    }

    /// <summary>
    /// Reloads the bag, then user resources, then the task list, each started from the previous
    /// callback; only after all three does it close and refresh targets, so the refresh sees
    /// reloaded data.
    /// </summary>
    private void onReconnect(params object[] args)
    {
        CallBack _callback = delegate ()
        {
            Close();
            GlobalEvent.dispatch(eEventName.TargetAwardRefresh);
        };
        GameNetBase.getNet<BagNet>().BagNetInit(delegate ()
        {
            GameNetBase.getNet<UserInfoNet>().GetUserResourceInfo(delegate ()
            {
                GameNetBase.getNet<TaskSystemNet>().OnGetTaskList(_callback);
            });
        });
    }

    void LevelViewColseBox()
    {
        if (BaseView.isShow<LevelView>() && BaseView.isShow<MainCompentView>())
        {                                           //开启领取界面时，若靠近关卡推荐界面，则先关闭关卡推荐界面，再开启领取界面
            GlobalEvent.dispatch(eEventName.MainCompentUIClose);
        }
    }
}
