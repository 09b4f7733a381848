/*
 * Drives the task panel, which has a daily-quest tab and an achievement tab, each with its own
 * activity bar and reward chests. Awake finds child nodes by path and registers the global events
 * and scroll-view callbacks. Start shows only the tabs whose feature is open and then picks the
 * first tab. Switching tabs sets m_taskType. OnRefreshData then filters and sorts that tab's tasks
 * from TaskSystemModel into mDataList, and the scroll view reads that list through InitItem and
 * UpdateItem. Rewards are claimed for one task through OnTaskCompletedEffect, or for many at once
 * through OnClickOneGetAward, which asks the server and then updates the model locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TaskSystemView : BaseView {

    public FUILabel m_allDoneLabel;
    public FUITexture m_allDoneGuilder;
    public FUIButton m_dailyQuestButton;
    public FUIButton m_dailyQuestButton_1;
    public FUIButton m_achievementTaskButton;
    public FUIButton m_achievementTaskButton_1;
    public UISprite m_backGround;
    public FUIButton m_close;

    /// <summary>
    /// One red dot sits on the plain daily tab button and one on its selected version; listenTip
    /// always turns both on or off together.
    /// </summary>
    private GameObject[] mDayRedPoint = new GameObject[2];
    private GameObject[] mSuccessRedPoint = new GameObject[2];
    public GameObject m_taskItemResource;
    public GameObject m_taskActiveAwardPrefab;
    public GameObject m_taskCompletedRoot;
    public Transform m_sortItem;
    private FUILabel mUserLevel;

    /// <summary>
    /// Tab currently shown. OnRefreshData reads it to choose the task dictionary, and the reset and
    /// reconnect handlers read it to choose which activity header to redraw.
    /// </summary>
    private eTaskType m_taskType = eTaskType.eDailyQuest;
    public FUILabel m_dailyActiveTittle;
    public FUIProgress m_dailyActiveProgress;
    public FUILabel m_achievementActiveTittle;
    public FUIProgress m_achievementActiveProgress;
    private GameObject m_dailyActiveRoot;
    private GameObject m_achievementActiveRoot;
    private CallBack m_callBack = null;
    /// <summary>
    /// Written by OnTaskCompletedEffect and read when the award popup closes, to decide which task
    /// to remove from the model.
    /// </summary>
    private string m_currentTaskID = "";
    private Transform m_Transform;
    private Transform m_dailyQuestPanel;
    private Transform m_achievementTaskPanel;
    /// <summary>
    /// Holds the instantiated UserTittle widget. It is a different node from m_userTitle, which
    /// shows the name, level and experience bar.
    /// </summary>
    private GameObject m_userTittle;
    private Texture mTaskDoneIcon;
    private GameObject m_userTitle;
    private GameObject m_TaskCompletedViewPrefab;
    private TaskActiveAward m_taskActiveAward;
    /// <summary>
    /// Sorted list that scroll rows index into. After each OnRefreshData it is the same list as
    /// m_taskInfo.
    /// </summary>
    private List<TaskInfoFromServer> mDataList = new List<TaskInfoFromServer>();

    private Transform mTaskDoneHint;
    private FUIScrollView mScroll;

    protected override void Awake() {
        base.Awake();
        m_Transform = transform;
        M_mask = m_Transform.Find("Mask").gameObject;
        m_close = m_Transform.Find("Content/Close").GetComponent<FUIButton>();
        m_backGround = m_Transform.Find("Content/backGround").GetComponent<UISprite>();
        m_dailyQuestPanel = m_Transform.Find("Content/dailyQuestPanel");
        m_achievementTaskPanel = m_Transform.Find("Content/achievementTaskPanel");
        m_dailyQuestButton = m_Transform.Find("Content/dailyQuestPanel/dailyQuestButton").GetComponent<FUIButton>();
        m_dailyQuestButton_1 = m_Transform.Find("Content/dailyQuestPanel/dailyQuestButton_1").GetComponent<FUIButton>();
        m_achievementTaskButton = m_Transform.Find("Content/achievementTaskPanel/achievementTaskButton").GetComponent<FUIButton>();
        m_achievementTaskButton_1 = m_Transform.Find("Content/achievementTaskPanel/achievementTaskButton_1").GetComponent<FUIButton>();
        mDayRedPoint[0] = m_Transform.Find("Content/dailyQuestPanel/dailyQuestButton/point").gameObject;
        mDayRedPoint[1] = m_Transform.Find("Content/dailyQuestPanel/dailyQuestButton_1/point").gameObject;
        mSuccessRedPoint[0] = m_Transform.Find("Content/achievementTaskPanel/achievementTaskButton/point").gameObject;
        mSuccessRedPoint[1] = m_Transform.Find("Content/achievementTaskPanel/achievementTaskButton_1/point").gameObject;
        m_taskCompletedRoot = m_Transform.Find("Content/taskCompletedRoot").gameObject;
        mScroll = m_Transform.Find("Content/sortItemRoot/sortItem").GetComponent<FUIScrollView>();
        mScroll.IsAsyncLoad = true;
        m_sortItem = m_Transform.Find("Content/sortItemRoot/sortItem");
        m_allDoneLabel = m_Transform.Find("Content/dailyQuest/allDoneLabel").GetComponent<FUILabel>();
        m_allDoneGuilder = m_Transform.Find("Content/dailyQuest/allDoneGuilder").GetComponent<FUITexture>();
        m_allDoneGuilder.load("Common/athena1", null, true);
        m_dailyActiveTittle = m_Transform.Find("Content/active/title").GetComponent<FUILabel>();
        m_dailyActiveProgress = m_Transform.Find("Content/active/FProgress").GetComponent<FUIProgress>();
        m_achievementActiveTittle = m_Transform.Find("Content/achievementActive/title").GetComponent<FUILabel>();
        m_achievementActiveProgress = m_Transform.Find("Content/achievementActive/FProgress").GetComponent<FUIProgress>();
        m_dailyActiveRoot = m_Transform.Find("Content/active").gameObject;
        m_achievementActiveRoot = m_Transform.Find("Content/achievementActive").gameObject;
        m_userTitle = m_Transform.Find("Content/userTitle").gameObject;

        // Item and chest-popup templates come from the view's lookup table by key, not from the
        // scene hierarchy.
        m_taskItemResource = ViewInfo.TransfDic["taskItem"].gameObject;
        m_taskActiveAwardPrefab = ViewInfo.TransfDic["TaskActiveAward"].gameObject;
        CloseAllViewButMe = true;

        m_userTittle = m_Transform.Find("Content/userTittle").gameObject;
        GameObject root = ViewInfo.TransfDic["UserTittle"].gameObject;
        // Adds a copy of the UserTittle template as a child and attaches CommonUserTittle to the
        // copy.
        GameObject ret = NGUITools.AddChild(m_userTittle, root);
        ret.AddComponent<CommonUserTittle>();

        mTaskDoneHint = m_Transform.Find("Content/DoneHint");
        mUserLevel = m_userTitle.transform.Find("Level").GetComponent<FUILabel>();

        // Reconnecting and the five o'clock reset both fetch the task data again, while level and
        // experience changes only update the user header.
        AddEventListenerTarget(GlobalEvent.inst, eYKNetEvent.Reconnect, onReconnect);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserInfoLvChange, OnLvChange);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserInfoExpChange, OnExpChange);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, onTimeToFiveClock);

        // Init creates a new row for an index, and UpdateItem refreshes an existing row GameObject
        // that is being shown for another index.
        mScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);

        // The panel stays invisible until Start shows it, and the view's finish is signalled by
        // hand through the delayed Finish call in Start.
        SetManuallyFinish();
        var panelComp = gameObject.GetComponent<UIPanel>();
        panelComp.AlphaVisible = false;

        CloseCallBack = OnCloseClick;

        mOneGetAwardBtn = find<FUIButton>(m_Transform, "Content/active/GetOneBtn");
    }


    protected override void Start() {
        base.Start();

        // With an async combiner, the panel becomes visible only once its pending loads complete;
        // otherwise it becomes visible at once.
        if (AsyncCombiner != null) {
            AsyncCombiner.AddCompletionCall(() => {
                var panelComp = gameObject.GetComponent<UIPanel>();
                panelComp.AlphaVisible = true;
            });
        } else {
            var panelComp = gameObject.GetComponent<UIPanel>();
            panelComp.AlphaVisible = true;
        }

        DelayRun(() => {
            Finish();
        });

        WaitFullViewTime = 0;
        // Both panels are hidden first, then each panel and its activity bar are shown only if
        // their feature is open.
        m_dailyQuestPanel.gameObject.SetActive(false);
        m_achievementTaskPanel.gameObject.SetActive(false);

        bool funOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.EveryDayTask);
        m_dailyQuestPanel.gameObject.SetActive(funOpen);
        m_dailyActiveRoot.SetActive(funOpen);
        funOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchievementTask);
        m_achievementTaskPanel.gameObject.SetActive(funOpen);
        m_achievementActiveRoot.SetActive(funOpen);

        m_TaskCompletedViewPrefab = ViewInfo.TransfDic["GetItemView"].gameObject;
        m_taskCompletedRoot.SetActive(false);

        // Only the plain tab buttons get click handlers; the _1 versions are the selected look
        // that SetButton swaps in.
        m_close.OnClickCallback = OnCloseClick;
        m_dailyQuestButton.OnClickCallback = DailyQuestButton;
        m_achievementTaskButton.OnClickCallback = AchievementTaskButton;

        // Runs after the tabs are made visible and wired, because it clicks a tab through the same
        // handlers.
        InitTab();

        m_userTitle.transform.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
        mUserLevel.setText(UserInfoModel.inst.Lv.ToString());
        var sprite = m_userTitle.transform.Find("userEXP/expFront").GetComponent<UISprite>();
        sprite.fillAmount = GameUtils.GetExpPercent();

        mOneGetAwardBtn.OnClickCallback = OnClickOneGetAward;


    }





    /// <summary>
    /// Also set as CloseCallBack, so every way of closing the view goes through this path.
    /// </summary>
    private void OnCloseClick(GameObject go) {
        var syncEvent = new SyncUiEvent();
        CloseAndDispatchFullView(syncEvent);

        syncEvent.TryFinish();
    }

    /// <summary>
    /// args[0] is the row index. An index past mDataList is logged and skipped. A new TaskItem is
    /// built from the template and stored in nodeList at that index, so the scroll view can reuse
    /// it later.
    /// </summary>
    private void InitItem(params object[] args) {
        int index = (int)args[0];
        if (index >= mDataList.Count) {
            Log.error("item错误");
            return;
        }
        var item = GetWidgets<TaskItem>(m_taskItemResource.transform, mScroll.transform);
        item.gameObject.SetActive(true);
        item.OnRefreshItem(m_taskType, mDataList[index].m_config, mDataList[index], this);
        GameObject go = item.gameObject;
        // 新滑动条配置节点
        mScroll.nodeList[index] = go;
    }

    /// <summary>
    /// args[1] is the row GameObject being reused; if it has no TaskItem, nothing is refreshed.
    /// </summary>
    private void UpdateItem(params object[] args) {
        int index = (int)args[0];
        if (index >= mDataList.Count) {
            Log.error("item错误");
            return;
        }
        TaskInfoFromServer data = mDataList[index];
        GameObject go = (GameObject)args[1];
        TaskItem item = go.GetComponent<TaskItem>();
        if (item != null)
            item.OnRefreshItem(m_taskType, mDataList[index].m_config, mDataList[index], this);
    }

    private void OnExpChange(params object[] args) {
        var sprite = m_userTitle.transform.Find("userEXP/expFront").GetComponent<UISprite>();
        sprite.fillAmount = GameUtils.GetExpPercent();
    }

    /// <summary>
    /// Any open chest popup is destroyed. The task list is then fetched, and activity is analysed
    /// only after it arrives, before the current tab's header and list are redrawn.
    /// </summary>
    private void onTimeToFiveClock(params object[] args) {
        if (null != m_taskActiveAward) {
            Destroy(m_taskActiveAward.gameObject);
        }
        GameNetBase.getNet<TaskSystemNet>().OnGetTaskList(delegate () {
            GameNetBase.getNet<TaskSystemNet>().OnAnalyseActive(delegate () {
                if (m_taskType == eTaskType.eAchievementTask) OnSetAchievementActiveTittle();
                if (m_taskType == eTaskType.eDailyQuest) OnSetDailyActiveTitle();
                OnRefreshData();
            });
        });
    }

    /// <summary>
    /// The fetch chain runs in order: user resources, then bag, then task list, then activity
    /// analysis. The redraw at the end is the same as in the daily reset.
    /// </summary>
    private void onReconnect(params object[] args) {
        GameNetBase.getNet<UserInfoNet>().GetUserResourceInfo(() => {
            GameNetBase.getNet<BagNet>().BagNetInit(() => {
                GameNetBase.getNet<TaskSystemNet>().OnGetTaskList(delegate () {
                    GameNetBase.getNet<TaskSystemNet>().OnAnalyseActive(delegate () {
                        if (m_taskType == eTaskType.eAchievementTask) OnSetAchievementActiveTittle();
                        if (m_taskType == eTaskType.eDailyQuest) OnSetDailyActiveTitle();
                        OnRefreshData();
                    });
                });
            });
        });
    }

    private void OnLvChange(params object[] args) {
        mUserLevel.setText(UserInfoModel.inst.Lv.ToString());
    }

    /// <summary>
    /// Shows or hides elements of the main view; does nothing if that view is not loaded.
    /// </summary>
    private void BackControl(bool flag) {
        MainCompentView mv = Facade.getModuleView<MainCompentController, MainCompentView>();
        if (null != mv) {
            mv.OnShowOrHideElement(flag);
        }
    }





    /// <summary>
    /// listenTip starts at once and repeats every second while the view is enabled. Main-view
    /// elements are hidden while the model's m_model is 0, and OnDisable shows them again.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();
        InvokeRepeating("listenTip", 0, 1);

        BackControl(TaskSystemModel.s_instance.m_model != 0);
    }

    protected override void OnDisable() {
        base.OnDisable();
        CancelInvoke("listenTip");

        BackControl(true);
    }

    protected override void OnClose() {
        base.OnClose();
    }

    List<TaskInfoFromServer> m_taskInfo = new List<TaskInfoFromServer>();

    /// <summary>
    /// The daily dot is lit if any daily task is claimable, or if any chest from 1 to 4 has been
    /// reached and not yet claimed. For example, with 45 activity and chest 2 needing 40 and
    /// unclaimed, the dot is lit. The achievement dot is lit if any achievement task is claimable,
    /// or if the current achievement stage has a config, has been reached and is unclaimed.
    /// </summary>
    public void listenTip() {
        bool tip = TaskSystemModel.s_instance.m_dailyQuestTipCount > 0;
        if (!tip) // 是否可以领取每日活跃度奖励
        {
            for (int i = 1; i < 5; i++) {
                // Daily chests use TaskActiveConfig keys "1" to "4", and step type 1 marks them as
                // daily in OnHasTaskActiveStep.
                TaskActiveConfig config = Config.getConfig("TaskActiveConfig")[i.ToString()] as TaskActiveConfig;
                if (TaskSystemModel.s_instance.m_dailyActiveCount >= config.ConditionCount && !TaskSystemModel.s_instance.OnHasTaskActiveStep(1, i)) {
                    tip = true;
                    break;
                }
            }
        }
        for (int i = 0; i < mDayRedPoint.Length; i++) {
            mDayRedPoint[i].SetActive(tip);
        }
        tip = TaskSystemModel.s_instance.m_achievementTaskTipCount > 0;
        if (!tip) {
            int _sid = TaskSystemModel.s_instance.OnGetCurrentStage(0);
            TaskActiveConfig config = Config.get<TaskActiveConfig>(_sid.ToString());
            tip = null != config && TaskSystemModel.s_instance.m_achievementActiveCount >= config.ConditionCount && !TaskSystemModel.s_instance.OnHasTaskActiveStep(0, _sid);
        }
        for (int i = 0; i < mSuccessRedPoint.Length; i++) {
            mSuccessRedPoint[i].SetActive(tip);
        }
    }

    /// <summary>
    /// A running guide forces the achievement tab. Otherwise ShowArgs[0] is parsed as a bool, where
    /// true means the daily tab; a value that fails to parse is only logged.
    /// </summary>
    protected override void OnShow() {
        base.OnShow();

        if (GuideModel.inst.TaskShowAchievement()) {
            OnShowTab(false);
        } else {
            if (ShowArgs != null && ShowArgs.Length > 0) {
                try {
                    bool showTab = bool.Parse(ShowArgs[0].ToString());
                    OnShowTab(showTab);
                } catch (Exception exception) {
                    Log.error("出现异常", exception);
                }
            }
        }
        GuideDoSomething();
    }



    /******************************************新手指引***********************************/
    private void GuideDoSomething() {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.TaskView);// 完成该界面资源的加载
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        mScroll.RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
        mScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        // 因为没有管理，放在这里释放下
        if (mTaskDoneIcon != null) {
            Resources.UnloadAsset(mTaskDoneIcon);
            mTaskDoneIcon = null;
        }
    }

    /// <summary>
    /// Compares against the model's IsDayTask, not m_taskType, so asking for the tab the model
    /// already records does nothing.
    /// </summary>
    public void OnShowTab(bool isDayTask) {
        if (isDayTask == TaskSystemModel.s_instance.IsDayTask) {
            return;
        } else if (isDayTask) {
            DailyQuestButton(null);
        } else {
            AchievementTaskButton(null);
        }
    }

    /// <summary>
    /// When daily tasks are open, the daily tab is chosen unless only achievement tasks have tips.
    /// For example, daily tips 0 and achievement tips 3 chooses the achievement tab, while 2 and 3
    /// chooses the daily tab. When daily tasks are closed, the achievement tab is always tried.
    /// </summary>
    private void InitTab() {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.EveryDayTask)) {
            if (TaskSystemModel.s_instance.m_dailyQuestTipCount > 0 && TaskSystemModel.s_instance.m_achievementTaskTipCount == 0) {
                DailyQuestButton(null);
            } else if (TaskSystemModel.s_instance.m_achievementTaskTipCount > 0 && TaskSystemModel.s_instance.m_dailyQuestTipCount == 0) {
                AchievementTaskButton(null);
            } else if (TaskSystemModel.s_instance.m_achievementTaskTipCount > 0 && TaskSystemModel.s_instance.m_dailyQuestTipCount > 0) {
                DailyQuestButton(null);
            } else if (TaskSystemModel.s_instance.m_achievementTaskTipCount == 0 && TaskSystemModel.s_instance.m_dailyQuestTipCount == 0) {
                DailyQuestButton(null);
            }
        } else {
            AchievementTaskButton(null);
        }
    }

    /// <summary>
    /// The selected tab shows its _1 button and the other tab shows its plain, clickable button. If
    /// the chosen tab's feature is closed, no button changes.
    /// </summary>
    private void SetButton(eTaskType _type) {
        if (_type == eTaskType.eDailyQuest) {
            bool funOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.EveryDayTask);
            if (funOpen) {
                m_dailyQuestButton.gameObject.SetActive(false);
                m_dailyQuestButton_1.gameObject.SetActive(true);
                m_achievementTaskButton.gameObject.SetActive(true);
                m_achievementTaskButton_1.gameObject.SetActive(false);
            }
        } else if (_type == eTaskType.eAchievementTask) {
            bool funOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchievementTask);
            if (funOpen) {
                m_dailyQuestButton.gameObject.SetActive(true);
                m_dailyQuestButton_1.gameObject.SetActive(false);
                m_achievementTaskButton.gameObject.SetActive(false);
                m_achievementTaskButton_1.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// m_taskType must be set before OnRefreshData, which reads it to choose the list.
    /// </summary>
    private void DailyQuestButton(GameObject _go) {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.EveryDayTask))
            return;
        OnSetDailyActiveTitle();
        TaskSystemModel.s_instance.IsDayTask = true;
        m_taskType = eTaskType.eDailyQuest;
        SetButton(m_taskType);
        OnRefreshData();
    }

    private void AchievementTaskButton(GameObject _go) {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchievementTask))
            return;
        OnSetAchievementActiveTittle();
        TaskSystemModel.s_instance.IsDayTask = false;
        m_taskType = eTaskType.eAchievementTask;
        SetButton(m_taskType);
        OnRefreshData();
    }

    /// <summary>
    /// Percent fill uses max = 4 × ConditionCount(stage) / stage, where stage comes from
    /// OnGetDailyStage. For example, if stage 2 needs 40, max is 80, and 45 activity shows 56.25
    /// percent. Each of the four chest buttons is then restyled and rewired.
    /// </summary>
    public void OnSetDailyActiveTitle() {
        if (gameObject == null) return;
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.EveryDayTask)) return;
        m_dailyActiveRoot.SetActive(true);
        m_achievementActiveRoot.SetActive(false);
        m_dailyActiveTittle.setText(Lang.get("ScriptLang_520") + TaskSystemModel.s_instance.m_dailyActiveCount);
        float max = 80;
        float currStage = TaskSystemModel.s_instance.OnGetDailyStage(TaskSystemModel.s_instance.m_dailyActiveCount);
        TaskActiveConfig config = Config.getConfig("TaskActiveConfig")[currStage.ToString()] as TaskActiveConfig;
        max = 4f * config.ConditionCount / currStage;
        m_dailyActiveProgress.SetValue(TaskSystemModel.s_instance.m_dailyActiveCount / max * 100);
        for (int i = 1; i < 5; i++) {
            FUIButton _btn = m_Transform.Find("Content/active/steps/" + i).GetComponent<FUIButton>();
            LoadEffect(_btn.transform.Find("effect/ChestsEffect"), _btn.GetComponent<UISprite>());
            TaskActiveConfig _config = Config.getConfig("TaskActiveConfig")[i.ToString()] as TaskActiveConfig;
            // The glow effect shows only on chests that have been reached but not yet claimed.
            if (TaskSystemModel.s_instance.m_dailyActiveCount >= _config.ConditionCount && !TaskSystemModel.s_instance.OnHasTaskActiveStep(1, i)) {
                _btn.transform.Find("effect").gameObject.SetActive(true);
            } else {
                _btn.transform.Find("effect").gameObject.SetActive(false);
            }

            // Reached chests whose glow is off are claimed ones and show the open box; all others
            // show the closed box.
            if (TaskSystemModel.s_instance.m_dailyActiveCount >= _config.ConditionCount
                && !_btn.transform.Find("effect").gameObject.activeSelf) {
                _btn.GetComponent<UISprite>().spriteName = "box_open_1";
                _btn.normalSprite = "box_open_1";
            } else {
                _btn.GetComponent<UISprite>().spriteName = "box_1";
                _btn.normalSprite = "box_1";
            }

            FUILabel lblNum = _btn.transform.Find("num").GetComponent<FUILabel>();
            TaskActiveConfig _config1 = Config.getConfig("TaskActiveConfig")[i.ToString()] as TaskActiveConfig;
            lblNum.setText(_config1.ConditionCount.ToString());
            // The step number comes from the button's name, and _config1 is declared inside the
            // loop body, so each lambda keeps its own chest config. Each redraw replaces the
            // previous handler.
            _btn.OnClickCallback = (go) => {
                m_taskActiveAward = GetWidgets<TaskActiveAward>(m_taskActiveAwardPrefab.transform, transform);
                m_taskActiveAward.OnRefreshDailyData(int.Parse(go.name), _config1.ConditionCount, this);
            };
        }
    }

    /// <summary>
    /// Loads the chest effect at most once per parent: a child named either way counts as present,
    /// and the loaded effect is renamed so later redraws skip it. ShaderQueue is set to draw the
    /// effect one step relative to the chest sprite.
    /// </summary>
    private void LoadEffect(Transform parent, UIWidget btn) {
        if (parent.Find("taskOverEffect") || parent.Find("Dynamic Game Object")) return;
        Loader.getUIEffect("ChestsEffect/ChestsEffect", parent, (go) => {
            go.name = "taskOverEffect";
            var ren = go.GetComponentInChildren<UIPanelRendererClip>();
            if (ren) GameObject.Destroy(ren);
            var sq = go.gameObject.AddComponent<ShaderQueue>();
            sq.Target = btn;
            sq.Offset = 1;
            sq.IsAll = true;
        });

    }

    /// <summary>
    /// The achievement bar has a single chest for the current stage. The title reads
    /// count/condition, for example "30/50", with the progress maximum set to the condition.
    /// </summary>
    public void OnSetAchievementActiveTittle() {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchievementTask)) return;
        m_dailyActiveRoot.SetActive(false);
        m_achievementActiveRoot.SetActive(true);
        int _sid = TaskSystemModel.s_instance.OnGetCurrentStage(0);
        TaskActiveConfig _config = null;
        ConfigData configData;
        // Past the last stage, which has no config entry, the last stage (claimed) is shown.
        Config.getConfig("TaskActiveConfig").TryGetValue(_sid.ToString(), out configData);
        // _sid is decremented in place, so the claim check and the chest popup below also use the
        // fallback stage.
        if (configData == null) Config.getConfig("TaskActiveConfig").TryGetValue((--_sid).ToString(), out configData);
        if (configData != null) _config = configData as TaskActiveConfig;
        m_achievementActiveTittle.setText(Lang.get("ScriptLang_515") + TaskSystemModel.s_instance.m_achievementActiveCount + "/" + _config.ConditionCount);
        m_achievementActiveProgress.SetMaxValue(_config.ConditionCount);
        m_achievementActiveProgress.SetValue(TaskSystemModel.s_instance.m_achievementActiveCount);
        FUIButton _btn = m_Transform.Find("Content/achievementActive/steps/1").GetComponent<FUIButton>();
        LoadEffect(_btn.transform.Find("effect/ChestsEffect"), _btn.GetComponent<UISprite>());
        if (TaskSystemModel.s_instance.m_achievementActiveCount >= _config.ConditionCount && !TaskSystemModel.s_instance.OnHasTaskActiveStep(0, _sid)) {
            _btn.transform.Find("effect").gameObject.SetActive(true);
        } else {
            _btn.transform.Find("effect").gameObject.SetActive(false);
        }
        _btn.OnClickCallback = (go) => {
            m_taskActiveAward = GetWidgets<TaskActiveAward>(m_taskActiveAwardPrefab.transform, transform);
            m_taskActiveAward.OnRefreshAchievementData(_sid, _config.ConditionCount, this);
        };
    }

    /// <summary>
    /// 0 selects the daily tab; any other value selects the achievement tab.
    /// </summary>
    public void OnSetTab(int _flag) {
        if (_flag == 0) {
            DailyQuestButton(null);
        } else {
            AchievementTaskButton(null);
        }
    }

    /// <summary>
    /// Unknown ids are ignored. The new priority takes effect only at the next OnRefreshData.
    /// </summary>
    public void OnOrderByPriority(string _sid, int _priority) {
        TaskInfoFromServer info = null;
        if (TaskSystemModel.s_instance.TaskInfoFromServerDic.ContainsKey(_sid)) {
            info = TaskSystemModel.s_instance.TaskInfoFromServerDic[_sid];
            info.m_orderPriority = _priority;
        }
    }

    /// <summary>
    /// Rebuilds the list for the current tab. It keeps only tasks whose guide steps are complete,
    /// updates each task's condition, and sorts by these keys in order: higher m_orderPriority,
    /// then done before goable before the rest, then not-done first, then higher progress ratio,
    /// then numeric id. For example, two equal goable tasks at 3/5 and 1/5 sort as 0.6 before 0.2.
    /// </summary>
    public void OnRefreshData() {
        mScroll.cleanAll();
        Dictionary<string, TaskInfoFromServer> mTaskSystemConfigData = TaskSystemModel.s_instance.OnDailyOrAchievementInfoDic(m_taskType);
        m_taskInfo.Clear();
        int count = mTaskSystemConfigData.Count;
        TaskInfoFromServer[] tempTask = new TaskInfoFromServer[count];
        // Copies the values out first, so the dictionary is not enumerated while OnConditionUpdate
        // runs on each task.
        mTaskSystemConfigData.Values.CopyTo(tempTask, 0);
        for (int i = 0; i < count; i++) {
            TaskInfoFromServer info = tempTask[i];
            if (GuideModel.inst.CheckGuidesComplete(info.m_config.GuidStep)) {
                if ((info.m_ID.Equals("41321") || info.m_ID.Equals("41003")) && GuideModel.RUN_GUIDE) {// 41003四  41321三 指引任务要特殊处理下
                    info.m_orderPriority = 100;
                }
                TaskSystemModel.s_instance.OnConditionUpdate(info);
                m_taskInfo.Add(info);
            }
        }
        m_taskInfo = m_taskInfo.OrderByDescending(v => v.m_orderPriority).ThenBy(v => Sort(v)).ThenBy(v => v.Done).ThenByDescending(v => SortProgress(v)).ThenBy(v => ClassStaticEx.ToInt(v.m_ID)).ToList();

        var totalCount = m_taskInfo.Count;
        mDataList = m_taskInfo;
        // At most 50 rows are shown. For example, 63 tasks load 50 rows, while mDataList still
        // holds all 63.
        totalCount = Mathf.Clamp(totalCount, 0, 50);
        mScroll.reLoad(totalCount);


        // The all-done hint appears only on the daily tab when no task passes the filter.
        bool isAllDone = m_taskType == eTaskType.eDailyQuest && m_taskInfo.Count.Equals(0);
        m_allDoneLabel.gameObject.SetActive(isAllDone);
        m_allDoneGuilder.gameObject.SetActive(isAllDone);
    }

    /// <summary>
    /// Ratio of progress to the target in TaskCondition[2]. Done tasks return 10, which ranks them
    /// above any ratio up to 1 within the descending sort.
    /// </summary>
    private float SortProgress(TaskInfoFromServer dat) {
        if (dat.Done)
            return 10;
        return ClassStaticEx.ToFloat(dat.m_progress) / ClassStaticEx.ToInt(dat.m_config.TaskCondition[2]);
    }

    /// <summary>
    /// Orders done tasks first (-1), then tasks that can be gone to (0), then all others (1).
    /// </summary>
    private float Sort(TaskInfoFromServer dat) {
        if (dat.Done)
            return -1;
        if (dat.CanGo)
            return 0;
        return 1;
    }

    /// <summary>
    /// Clears and shows the completion root, then dispatches TaskSystemGetReward with the numeric
    /// id. The award view is built only when a listener invokes callBack1. When that view closes,
    /// the task is removed and the list refreshed before the caller's callback runs. The sound
    /// plays at once.
    /// </summary>
    public void OnTaskCompletedEffect(TaskSystemConfig _config, CallBack callBack = null) {
        Utils.clearChild(m_taskCompletedRoot.transform);
        m_taskCompletedRoot.SetActive(true);
        // Reads m_currentTaskID when it runs, so it uses whichever id was stored last.
        CallBack _callBack = () => {
            TaskCompletedEffectDispear(m_currentTaskID);
            if (callBack != null) {
                callBack();
            }
        };
        m_currentTaskID = _config.ID;
        CallBack callBack1 = () => {
            CommonGetAwardView _CommonGetAwardView = GetWidgets<CommonGetAwardView>(m_TaskCompletedViewPrefab.transform, m_taskCompletedRoot.transform);
            _CommonGetAwardView.ShowAwards(_config.TaskReward, _callBack);
        };
        GlobalEvent.dispatch(eEventName.TaskSystemGetReward, Utils.StrToInt(_config.ID), callBack1);
        Audio.PlaySound("EffectUI/common_get_goods", 0, null);
    }

    /// <summary>
    /// The task is removed from the model before OnRefreshData, so its row disappears. The guide is
    /// told afterwards.
    /// </summary>
    private void TaskCompletedEffectDispear(string _id) {
        if (mTaskDoneIcon != null) {
            Resources.UnloadAsset(mTaskDoneIcon);
            mTaskDoneIcon = null;
        }
        m_taskCompletedRoot.SetActive(false);
        TaskSystemModel.s_instance.TaskInfoFromServerDic.Remove(_id.ToString());
        OnRefreshData();
        GlobalEvent.dispatch(eEventName.GuideForTaskOver, _id);
    }

    private FUIButton mOneGetAwardBtn;
    /// <summary>
    /// Shows the batch-claim button when its feature is open, and shows a one-time hint remembered
    /// through a PlayerPrefs flag. The button is enabled only while the first daily red dot is on,
    /// as last set by listenTip.
    /// </summary>
    public void OnSetDailyOneGetAward() {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.DailyTaskOneGetAward, mOneGetAwardBtn.gameObject)) {
            mOneGetAwardBtn.gameObject.SetActive(true);
            if (!PlayerPrefs.HasKey("HAVE_OPEN_DAILY_TASK_ONE_GET")) {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("can_one_get_hint"));
                PlayerPrefs.SetInt("HAVE_OPEN_DAILY_TASK_ONE_GET", 1);
                PlayerPrefs.Save();
            }

            if (mDayRedPoint[0].activeSelf) {
                mOneGetAwardBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                GameUtils.SetSpritGary(mOneGetAwardBtn.gameObject.GetComponent<UISprite>(), false);
            } else {
                mOneGetAwardBtn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                GameUtils.SetSpritGary(mOneGetAwardBtn.gameObject.GetComponent<UISprite>(), true);
            }
        }
    }

    /// <summary>
    /// Kept as fields so the server response handler works with the lists built by this click.
    /// </summary>
    private List<TaskInfoFromServer> dailyTasks;
    private List<int> sids;
    private List<int> dailyActiveBoxList;
    /// <summary>
    /// Projects activity as the current value plus ActiveCount of every done, unclaimed daily task
    /// (TaskType 1), then picks each unclaimed chest within that total. For example, 30 plus tasks
    /// worth 10 and 5 gives 45, which covers chests needing 20 and 40.
    /// </summary>
    private void OnClickOneGetAward(GameObject arg0) {
        int activeValue = TaskSystemModel.s_instance.m_dailyActiveCount;
        dailyTasks = new List<TaskInfoFromServer>();
        sids = new List<int>();
        dailyActiveBoxList = new List<int>();
        foreach (var item in TaskSystemModel.s_instance.TaskInfoFromServerDic.Values) {
            if (TaskSystemModel.s_instance.OnIsTaskDone(item) && item.m_config.TaskType == 1 && item.m_gotReward == 0) {
                dailyTasks.Add(item);
                sids.Add(item.m_ID.ToInt());
                activeValue += item.m_config.ActiveCount;
            }
        }

        for (int i = 1; i < 5; i++) {
            TaskActiveConfig config = Config.get<TaskActiveConfig>(i.ToString());
            if (config.ConditionCount <= activeValue && !TaskSystemModel.s_instance.OnHasTaskActiveStep(1, i)) {
                dailyActiveBoxList.Add(i);
            }
        }

        // A single 0 marks "no chests" in the request and in the checks below.
        if (dailyActiveBoxList.Count == 0) dailyActiveBoxList.Add(0);

        // The request is sent only if there is at least one task or chest; otherwise a "nothing to
        // claim" tip is shown.
        if (sids.Count != 0 || dailyActiveBoxList[0] != 0) {
            GameNetBase.getNet<TaskSystemNet>().OneBtnGetAward(sids, dailyActiveBoxList, kvmsg => {
                if (kvmsg.Cmd == "r_ok") {
                    if (kvmsg.getValue("msg") is ErlArray) {
                        ErlArray arr = kvmsg.getValue("msg") as ErlArray;
                        List<AwardData> awardsData = new List<AwardData>();
                        // The first element reports the task claims and the second reports the
                        // chest claims. Chest rewards are applied only when the task part also
                        // returned ok.
                        if (arr.Value[0].getValueString() == "ok") {
                            foreach (var item in dailyTasks) {
                                AddAwards(ref awardsData, item.m_config.TaskReward);
                                item.m_gotReward = 1;
                                // The model is updated locally for each claimed task: tip count,
                                // activity, removal from the dictionary and the wishing activity's
                                // daily integral.
                                TaskSystemModel.s_instance.m_dailyQuestTipCount--;
                                TaskSystemModel.s_instance.m_dailyActiveCount += item.m_config.ActiveCount;
                                if (TaskSystemModel.s_instance.TaskInfoFromServerDic.ContainsKey(item.m_ID))
                                    TaskSystemModel.s_instance.TaskInfoFromServerDic.Remove(item.m_ID);
                                if (ActivityModel.inst.activityHash.ContainsKey(ActivityModel.ACT_WISHING_ID)) {
                                    (ActivityModel.inst.activityHash[ActivityModel.ACT_WISHING_ID].obj as WishingData).AddAodayIntegral();
                                }
                            }

                            if (arr.Value[1].getValueString() == "ok" && dailyActiveBoxList[0] != 0) {
                                for (int i = 0; i < dailyActiveBoxList.Count; i++) {
                                    TaskActiveConfig _conifg = Config.get<TaskActiveConfig>(dailyActiveBoxList[i].ToString());
                                    AddAwards(ref awardsData, _conifg.TaskReward);
                                    TaskSystemModel.s_instance.m_dailyActiveList.Add(dailyActiveBoxList[i]);
                                }
                            }
                        }

                        // The header is redrawn whether or not the claims succeeded.
                        OnSetDailyActiveTitle();

                        if (awardsData.Count > 0) {
                            CommonGetAwardView _CommonGetAwardView = GetWidgets<CommonGetAwardView>(m_TaskCompletedViewPrefab.transform, transform);
                            // When the award view closes, PVE info is fetched again and task
                            // conditions are re-evaluated.
                            _CommonGetAwardView.ShowAwards(awardsData, () => {
                                GameNetBase.getNet<GetUserPveNet>().GetPveInfo();
                                TaskSystemModel.s_instance.OnTaskSystemConditionUpdate();
                            });
                        }
                    } else if (kvmsg.getValue("msg") is ErlString) {
                        ErlString erlStr = (kvmsg.getValue("msg") as ErlString);
                        Log.error(erlStr.getValueString());
                    }
                } else {
                    Log.error("get task awards is error " + kvmsg);
                }
            });
        } else {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("can_not_get_dayily_award"));
        }
    }

    /// <summary>
    /// Converts the configured reward rows and merges them into the running list passed by ref, so
    /// rewards from tasks and chests add up into one list.
    /// </summary>
    public static void AddAwards(ref List<AwardData> awardsData, string[][] configRewards) {
        var datas = ItemUtils.ConvertToList(configRewards);
        AwardData.MergeListToList(ref awardsData, datas);
    }


}
