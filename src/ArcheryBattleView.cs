/*
 * Runs one round of the archery mini-game on screen. Init builds the ArcheryManager and gesture
 * components, then subscribes to gesture callbacks, manager events and global events. From then
 * on, the UI follows the manager's events: hits, buffs, arrow counts and fire mode. A
 * once-per-second UpdateTime drives the opening countdown, the round clock and the buff timers.
 * The field m_CurrentStatus (CountDown, Normal, Fire, Pause, Finish, Error) decides whether
 * touches may shoot and whether the clock runs. A round ends through Statistic when time or arrows
 * run out. It also ends through the back button or the error dialog, and each ending reports the
 * result to ArcheryNet before the result view or the root view is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArcheryBattleView : BaseViewWidgets
{
    /// <summary>
    /// 挂载区域
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Widgets")]
    public Transform Widgets;
    [ViewComponentBind(AbsolutePath = "Tips")]
    public Transform Tips;

    /// <summary>
    /// 暂停按钮
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/PauseBtn")]
    public FUIButton UI_PauseBtn;

    /// <summary>
    /// 暂停遮罩
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/PauseMask")]
    public Transform UI_PauseMask;

    /// <summary>
    /// 返回按钮
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/PauseMask/BackBtn")]
    public FUIButton UI_BackBtn;

    /// <summary>
    /// 继续游戏按钮
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/PauseMask/ContinueBtn")]
    public FUIButton UI_ContinueBtn;

    /// <summary>
    /// 游戏逻辑根节点
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/ArcheryRoot")]
    public Transform UI_ArcheryRoot;

    /// <summary>
    /// 弓箭根节点
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/ArcheryRoot/ArrowRoot")]
    public Transform UI_ArrowRoot;
    /// <summary>
    /// 剩余箭矢
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/ArrowCount")]
    public FUILabel UI_ArrowCount;

    /// <summary>
    /// 积分
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/Score")]
    public FUILabel UI_Score;

    /// <summary>
    /// 剩余时间
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/SurplusTimes")]
    public FUILabel UI_SurplusTimes;

    /// <summary>
    /// 倒计时遮罩
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/CountDownMask")]
    public Transform UI_CountDownMask;
    /// <summary>
    /// 倒计时文本
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/CountDownMask/CountDown")]
    public FUILabel UI_CountDown;

    /// <summary>
    /// BUFF根节点
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/BuffRoot")]
    public UIGrid UI_BuffRoot;
    /// <summary>
    /// BUFFItem
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/BuffItem")]
    public FUITexture UI_BuffItem;

    /// <summary>
    /// 连协文本
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/MultiHit/Count")]
    public FUILabel UI_ComboText;
    /// <summary>
    /// 连协节点
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/MultiHit")]
    public GameObject UI_ComboObj;

    /// <summary>
    /// 特效根节点
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Tips/ArcheryTipsView/Content/Root")]
    public Transform UI_Root;
    /// <summary>
    /// 蓄力特效跟节点
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Tips/ArcheryTipsView/Content/AccumulateEffectRoot")]
    public Transform UI_AccumulateEffectRoot;
    /// <summary>
    /// 特效
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Tips/ArcheryTipsView/Content/EffectPre")]
    public GameObject UI_Effect;
    /// <summary>
    /// 爆炸特效
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Tips/ArcheryTipsView/Content/BoomEffect")]
    public GameObject UI_BoomEffect;
    /// <summary>
    /// 一箭清屏特效
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Tips/ArcheryTipsView/Content/FireEffect")]
    public GameObject UI_FireEffect;
    /// <summary>
    /// 蓄力特效
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Tips/ArcheryTipsView/Content/AccumulateEffect")]
    public GameObject UI_AccumulateEffect;
    /// <summary>
    /// 蓄力特效定位点
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Tips/ArcheryTipsView/Content/AccumulateEffectPos")]
    public Transform UI_AccumulateEffectPos;
    /// <summary>
    /// 掉落特效Item
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Tips/ArcheryTipsView/Content/Number")]
    public GameObject UI_Number;   

    // 延迟销毁特效Obj时间
    private const float DELAYDESTROYTIME = 1f;
    //延迟统计时间
    private const float DELAYSTATISTICTIME = 0.5f;
    /// <summary>
    /// Returned by ArcheryManager.Inst.Init in Init. Every call that uses it, including
    /// PauseRecoverTime and the m_ArcheryEvent subscriptions, relies on Init having run first.
    /// </summary>
    private ArcheryManager m_Manager;
    /// <summary>
    /// "Main" scene settings. Its fields used here are locationPos (screen offset for the touch
    /// gate), accumulate (hold-time thresholds with speed rates) and errorTime (allowed gap between
    /// local and server elapsed time).
    /// </summary>
    public ArcherySceneConfig m_ConfigData;
    public ArcherySceneConfig m_SpecialCfgData;

    private ArcheryModel model;

    /// <summary>
    /// Buff预制体列表
    /// </summary>
    private List<GameObject> m_BuffObj;

    /// <summary>
    /// 当前buff列表
    /// </summary>
    private List<ArcheryBuff> m_BuffList;

    /// <summary>
    /// 当前剩余时间
    /// </summary>
    private float m_CurrentTimes;

    /// <summary>
    /// 倒计时
    /// </summary>
    private int m_CountDown;

    //隐藏连击计数时间
    private const float HIDEHITCOUNTDELAY = 2f;

    private Transform m_StatisticView;

    /// <summary>
    /// Gate for gestures and the clock. Shooting is allowed only in Normal or Fire, and the round
    /// clock only runs in Normal, so fire mode and pauses stop the timer.
    /// </summary>
    private ArcheryShootStatus m_CurrentStatus;
    /// <summary>
    /// Filled only when pausing from a status other than Pause, so a second pause click cannot
    /// overwrite it with Pause itself.
    /// </summary>
    private ArcheryShootStatus m_StatusBeforePause;

    /// <summary>
    /// Index into m_ConfigData.accumulate of the highest hold level already shown. A value of -1
    /// means no level has been reached during the current hold.
    /// </summary>
    private int curAccumulate = -1;
    private GameObject m_FireEffect;
    private Transform m_ErrorView;
    /// <summary>
    /// Local running count of arrows, seeded from model.m_CurrentArrowCount. It is changed by
    /// ChangeArrowCount, and its value of zero or less blocks all gestures and triggers the end of
    /// the round.
    /// </summary>
    private int curArrowCount;
    private FUISound sound;
    /// <summary>
    /// Order matters here. The manager must exist before InitData, because InitData calls
    /// m_Manager.PauseRecoverTime, and InitBattleEvent needs m_Manager.m_ArcheryEvent. Each helper
    /// component is added only if it is missing, so a root that already carries one is not given a
    /// duplicate.
    /// </summary>
    public override void Init()
    {
        base.Init();
        this.model = ArcheryModel.Inst;
        m_ConfigData = Config.get<ArcherySceneConfig>("Main");
        m_SpecialCfgData = Config.get<ArcherySceneConfig>("Special");
        m_BuffList = new List<ArcheryBuff>();
        m_BuffObj = new List<GameObject>();
        m_StatisticView = ViewInfo.TransfDic["Statistic"];
        m_ErrorView = RootView.ViewInfo.TransfDic["ErrorView"];
        if (UI_ArcheryRoot.GetComponent<ArcheryManager>() == null)
        {
            GameUtils.AddScript(UI_ArcheryRoot, typeof(ArcheryManager).FullName);
        }
        m_Manager = ArcheryManager.Inst.Init(UI_ArcheryRoot, m_ConfigData,m_SpecialCfgData);
        if (UI_ArcheryRoot.GetComponent<ArcheryGestures>() == null)
        {
            GameUtils.AddScript(UI_ArcheryRoot, typeof(ArcheryGestures).FullName);
        }
        sound = UI_ArcheryRoot.GetComponent<FUISound>();
        InitData();
        InitView();
        RefreshBuffView();
        // Calls UpdateTime at once and then every second. That single timer drives the countdown,
        // the round clock and the buff labels.
        InvokeRepeating("UpdateTime", 0, 1);
        InitBattleEvent();
        UI_PauseBtn.OnClickCallback = OnPauseClick;
        UI_BackBtn.OnClickCallback = OnBackClick;
        UI_ContinueBtn.OnClickCallback = OnContinueClick;

        // These are static events, so they keep a reference to this view until OnDestroy removes
        // the same three handlers.
        ArcheryGestures.onRelease += OnGestureRelease;
        ArcheryGestures.onPress += OnGesturePress;
        ArcheryGestures.onAccumulate += OnGestureAccumulate;
        GlobalEvent.add(eEventName.ArcheryTipsShow, OnArcheryTipsShow);
        GlobalEvent.add(eEventName.ArcheryErrorShow, OnShowError);
        GlobalEvent.add(eEventName.ArcheryActivityEnd, OnActivityEnd);
        
    }
    /// <summary>
    /// Undoes every subscription made in Init and InitBattleEvent. It also zeroes the model's score
    /// and hit count, so the next round starts from 0.
    /// </summary>
    protected override void OnDestroy()
    {
        ArcheryGestures.onRelease -= OnGestureRelease;
        ArcheryGestures.onPress -= OnGesturePress;
        ArcheryGestures.onAccumulate -= OnGestureAccumulate;
        m_Manager.m_ArcheryEvent.RemoveEvent(eEventName.ArrowHitTarget);
        m_Manager.m_ArcheryEvent.RemoveEvent(eEventName.ArcheryBuffInit);
        m_Manager.m_ArcheryEvent.RemoveEvent(eEventName.DisposeArcheryObj);
        m_Manager.m_ArcheryEvent.RemoveEvent(eEventName.ArcheryFireInit);
        m_Manager.m_ArcheryEvent.RemoveEvent(eEventName.ArcheryFireEnd);
        m_Manager.m_ArcheryEvent.RemoveEvent(eEventName.ArcheryArrowCountChange);
        m_Manager.m_ArcheryEvent.RemoveEvent(eEventName.ArrowDestroy);
        m_Manager.m_ArcheryEvent.RemoveEvent(eEventName.ArcheryShootComplete);
        m_Manager.m_ArcheryEvent.RemoveEvent(eEventName.ArcheryBuffChangeDuration);
        GlobalEvent.remove(eEventName.ArcheryTipsShow, OnArcheryTipsShow);
        GlobalEvent.remove(eEventName.ArcheryErrorShow, OnShowError);
        GlobalEvent.remove(eEventName.ArcheryActivityEnd, OnActivityEnd);
        this.model.m_CurScore = 0;
        this.model.m_CurCount = 0;
        base.OnDestroy();
    }

    #region UI事件

    private void InitView()
    {
        // Copies the model's values into the labels. Reset calls this again, so it must only set
        // display state and not subscribe to anything.
        curArrowCount = model.m_CurrentArrowCount;
        UI_ArrowCount.setText(curArrowCount.ToString());
        UI_Score.setText(model.m_CurScore.ToString());
        this.m_CurrentTimes = model.m_TotalTime;
        UI_SurplusTimes.setText(m_CurrentTimes.ToString());
        UI_ComboText.setText("0");
        UI_ComboObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData()
    {
        // The countdown starts at 4. UpdateTime shows 4, 3, 2, 1, 0 on successive ticks, and on
        // the tick after showing 0 the value goes to -1 and play begins.
        this.m_CountDown = 4;
        this.m_CurrentStatus = ArcheryShootStatus.CountDown;
        // Stops the manager's timing while the countdown mask is up. UpdateTime turns it back on
        // when the countdown ends.
        m_Manager.PauseRecoverTime(true);
        this.UI_CountDownMask.gameObject.SetActive(true);
    }
    /// <summary>
    /// 刷新Buff View
    /// </summary>
    private void RefreshBuffView()
    {
        if (this.m_BuffList == null)
            return;
        // The icons are rebuilt from scratch each time, so m_BuffObj[i] always belongs to
        // m_BuffList[i]. UpdateTime depends on that index match.
        Utils.clearChild(UI_BuffRoot.transform);
       
        m_BuffObj.Clear();
       
        for (int i = 0; i < m_BuffList.Count; i++)
        {
            ArcheryBuff temp = m_BuffList[i];
            GameObject viewObj = NGUITools.AddChild(UI_BuffRoot.gameObject, UI_BuffItem.gameObject);
            FUITexture uiBuffitem = viewObj.GetComponent<FUITexture>();
            uiBuffitem.load(temp.DB.icon, null, true);
            viewObj.SetActive(true);
            FUILabel time= viewObj.transform.Find("CountDown").GetComponent<FUILabel>();
            if (time != null)
            {
                // Remaining seconds are truncated toward zero. For example, a duration of 10 with
                // 3.7 already passed shows 6.
                int showTime = (int)(m_BuffList[i].m_Duration - m_BuffList[i].m_PastTime);
                time.setText(showTime.ToString());
            }
            m_BuffObj.Add(viewObj);
        }
          // The grid is laid out on a later frame by DelayRefreshBuffRoot rather than right after
          // the children are added.
          this.StartCoroutine( DelayRefreshBuffRoot()); 
    }

    /// <summary>
    /// 刷新BuffRoot
    /// </summary>
    /// <returns></returns>
    private IEnumerator DelayRefreshBuffRoot()
    {
        // Yielding any non-YieldInstruction value, such as 1, resumes the coroutine on the next
        // frame.
        yield return 1;
        this.UI_BuffRoot.Reposition();
    }

    /// <summary>
    /// 暂停游戏
    /// </summary>
    /// <param name="gameObj"></param>
    private void OnPauseClick(GameObject gameObj)
    {
        // Remember the live status only once, so that repeated pause clicks keep the status that
        // Continue should return to.
        if (m_CurrentStatus != ArcheryShootStatus.Pause)
            m_StatusBeforePause = m_CurrentStatus;
        m_CurrentStatus = ArcheryShootStatus.Pause;
        this.UI_PauseMask.gameObject.SetActive(true);
        m_Manager.PauseRecoverTime(true);
    }
    /// <summary>
    /// Ends the round early. It asks the server for its elapsed time first and only reports the
    /// result when the local and server times agree.
    /// </summary>
    private void OnBackClick(GameObject gameObj)
    {
        GameNetBase.getNet<ArcheryNet>().VerifyConnect(new CallBack<float>((float pastTime) =>
        {
            model.m_EndTime = STime.getNowUnixTime();
            // Example: with m_StartTime 1000 and m_EndTime 1060, reportTime is 60. A pastTime of
            // 58 with errorTime 5 passes because |60 - 58| = 2. A pastTime of 50 fails and shows
            // the error dialog instead.
            long reportTime= (model.m_EndTime - model.m_StartTime);
            if (Mathf.Abs(reportTime - pastTime) > m_ConfigData.errorTime || pastTime < 0|| reportTime<0)
            {
                GlobalEvent.dispatch(eEventName.ArcheryErrorShow);
                return;
            }
            // After the report succeeds, the best and total scores are updated in the model, the
            // root ArcheryView is refreshed, and this view closes.
            GameNetBase.getNet<ArcheryNet>().BattleEnd(model.m_CurCount, reportTime, model.m_CurScore, () =>
            {
                if (model.m_CurScore > model.m_HighestScore)
                {
                    model.m_HighestScore = model.m_CurScore;
                }
                model.m_TotalScore += model.m_CurScore;
                ArcheryView view = this.RootView as ArcheryView;
                view.RefreshView();
                this.Close();
            });
        }));
    }
    private void OnContinueClick(GameObject gameObj)
    {
        this.UI_PauseMask.gameObject.SetActive(false);
        // If the view is paused, the game resumes to the status saved at pause time. Otherwise the
        // current status is kept.
        ArcheryShootStatus resumeStatus = m_CurrentStatus == ArcheryShootStatus.Pause ? m_StatusBeforePause : m_CurrentStatus;
        // CountDown, Finish and Error take effect at once and leave the manager's timing paused.
        // For CountDown, UpdateTime resumes it when the countdown reaches its end.
        if (resumeStatus != ArcheryShootStatus.Normal && resumeStatus != ArcheryShootStatus.Fire)
        {
            m_CurrentStatus = resumeStatus;
            return;
        }
        // For Normal and Fire, timing restarts now, but the status stays Pause until
        // DelaySetPauseFlag runs on the next frame.
        m_Manager.PauseRecoverTime(false);
        StartCoroutine(DelaySetPauseFlag());
    }
    #endregion

    #region 游戏逻辑

    /// <summary>
    /// 长按手势执行之前被调用
    /// </summary>
    /// <param name="isPress"></param>
    private void OnGesturePress(bool isPress,Vector3 vec)
    {
        // Touch gate shared by all three gesture handlers. The arrow root's screen position is
        // shifted by locationPos, and touches whose x is left of that point are ignored. For
        // example, a root at x = 300 with locationPos[0] = 50 accepts only touches at x ≥ 350.
        Vector3 dirPos = UICamera.mainCamera.WorldToScreenPoint(UI_ArrowRoot.position);
        dirPos = new Vector3(dirPos.x + m_ConfigData.locationPos[0], dirPos.y + m_ConfigData.locationPos[1], dirPos.z + m_ConfigData.locationPos[2]);
        if (vec.x < dirPos.x || curArrowCount <= 0)
            return;
        // Touches count only while playing, so countdown, pause, finish and error all ignore them.
        if (m_CurrentStatus != ArcheryShootStatus.Normal && m_CurrentStatus != ArcheryShootStatus.Fire)
        {
            return;
        }
        // Pressing puts the role into its shooting pose, and releasing the press flag returns it
        // to idle.
        if (isPress)
        {
            m_Manager.ChangeRoleState(ArcheryRoleState.Shoot);
        }
        else
        {
            m_Manager.ChangeRoleState(ArcheryRoleState.Idle);
        }
    }

    /// <summary>
    /// 长按手势执行中每帧调用
    /// </summary>
    /// <param name="isAccumulate"></param>
    private void OnGestureAccumulate(Vector3 vec,bool isAccumulate, float seconds)
    {
        Vector3 dirPos = UICamera.mainCamera.WorldToScreenPoint(UI_ArrowRoot.position);
        dirPos = new Vector3(dirPos.x + m_ConfigData.locationPos[0], dirPos.y + m_ConfigData.locationPos[1], dirPos.z + m_ConfigData.locationPos[2]);
        if (vec.x < dirPos.x || curArrowCount <= 0)
            return;
        if (m_CurrentStatus != ArcheryShootStatus.Normal && m_CurrentStatus != ArcheryShootStatus.Fire)
        {
            return;
        }
        // When the hold stops accumulating, the level resets so the next hold starts showing
        // effects from the first level again.
        if (!isAccumulate)
        {
            curAccumulate = -1;
            return;
        }
        // curAccumulate becomes the highest index whose threshold has been reached, and the effect
        // is redrawn only when that index grows. For example, with thresholds 0.5, 1 and 2 and a
        // hold of 1.2 s, index 1 is reached and ShowAccumulateEffect(2) shows Layor2.
        for (int i = 0; i < m_ConfigData.accumulate.Length; i++)
        {
            if (m_ConfigData.accumulate[i][0] <= seconds)
            {
                if (curAccumulate < i)
                {
                    curAccumulate = i;
                    ShowAccumulateEffect(curAccumulate+1);
                }              
            }
        }
    }

    /// <summary>
    /// 长按手势松开时调用
    /// </summary>
    /// <param name="seconds"></param>
    private void OnGestureRelease(GameObject target, Vector3 vec, float seconds )
    {
        Vector3 dirPos = UICamera.mainCamera.WorldToScreenPoint(UI_ArrowRoot.position);
        dirPos = new Vector3(dirPos.x + m_ConfigData.locationPos[0], dirPos.y + m_ConfigData.locationPos[1], dirPos.z + m_ConfigData.locationPos[2]);
        // A rejected release still clears the tip and charge effects, so nothing from the hold
        // stays on screen.
        if (vec.x < dirPos.x || curArrowCount <= 0
            || (m_CurrentStatus != ArcheryShootStatus.Normal && m_CurrentStatus != ArcheryShootStatus.Fire))
        {
            Utils.clearChild(UI_Root);
            Utils.clearChild(UI_AccumulateEffectRoot);
            return;
        }
        // The hold time decides the arrow speed in Shoot. The charge effect is removed after the
        // shot is dispatched.
        Shoot(vec, seconds);
        ClearAccumulateEffect();
    }

    /// <summary>
    /// 初始话战斗事件
    /// </summary>
    private void InitBattleEvent()
    {
        // The same handlers are registered again by Reset. OnDestroy removes these events by name.
        m_Manager.m_ArcheryEvent.AddEvent(eEventName.ArrowHitTarget, OnHitTarget, 100);
        m_Manager.m_ArcheryEvent.AddEvent(eEventName.ArcheryBuffInit, OnBuffInit, 100);
        m_Manager.m_ArcheryEvent.AddEvent(eEventName.DisposeArcheryObj, OnDisPoseObj, 100);
        m_Manager.m_ArcheryEvent.AddEvent(eEventName.ArcheryFireInit, OnFireInit, 100);
        m_Manager.m_ArcheryEvent.AddEvent(eEventName.ArcheryFireEnd, OnFireEnd, 100);
        m_Manager.m_ArcheryEvent.AddEvent(eEventName.ArcheryArrowCountChange, OnArrowCountChange, 100);
        m_Manager.m_ArcheryEvent.AddEvent(eEventName.ArrowDestroy, OnArrowDestroy, 100);
        m_Manager.m_ArcheryEvent.AddEvent(eEventName.ArcheryShootComplete, OnShootComplete, 100);
        m_Manager.m_ArcheryEvent.AddEvent(eEventName.ArcheryBuffChangeDuration, OnBuffDurationChange, 100);
    }

    /// <summary>
    /// 击中气球事件
    /// </summary>
    /// <param name="args"></param>
    private void OnHitTarget(params object[] args)
    {
        // The payload is nested: args[0] is an ArcheryEventArgs, and its own args[0] holds the
        // ArcheryScoreData.
        ArcheryEventArgs eventData = args[0] as ArcheryEventArgs;
        ArcheryScoreData data = eventData.args[0] as ArcheryScoreData;
        ArcheryBalloonConfig config = data.balloonConfig;
        model.m_CurCount++;
        this.UI_ComboText.setText(data.comboCount.ToString());
        // The shown and added score is base plus extra plus combo. For example, 10 + 5 + 3 gives a
        // score gain of 18.
        long totalScore = (data.score + data.extraScore + data.comboScore);
        ChangeScore(totalScore);
        // Only one of these fires per hit. Exactly 2 targets in one hit shows Good, and 3 or more
        // shows Perfect.
        if (data.multiCount == 2)
        {
            GlobalEvent.dispatch(eEventName.ArcheryTipsShow, ArcheryTipsType.Good, data.vec);
        }
        else if (data.multiCount >= 3)
        {
            GlobalEvent.dispatch(eEventName.ArcheryTipsShow, ArcheryTipsType.Perfect, data.vec);
        }
        // Enum.Parse needs config.type to match a BalloonSpecialType member name exactly, and
        // throws an ArgumentException otherwise.
        BalloonSpecialType type = (BalloonSpecialType)System.Enum.Parse(typeof(BalloonSpecialType), config.type);
        GlobalEvent.dispatch(eEventName.ArcheryTipsShow, ArcheryTipsType.Number, data.vec, totalScore, type, config);
    }

    /// <summary>
    /// Buff初始化
    /// </summary>
    /// <param name="args"></param>
    private void OnBuffInit(params object[] args)
    {
        ArcheryBuff buffData = args[0] as ArcheryBuff;
        // None and Supplement buffs get no icon. A Supplement hit is shown instead as an arrow
        // count in ShowScore.
        if (buffData.m_Type == BalloonSpecialType.None|| buffData.m_Type == BalloonSpecialType.Supplement)
        {
            return;
        }
        m_BuffList.Add(buffData);
        RefreshBuffView();
    }

    /// <summary>
    /// 释放物体
    /// </summary>
    /// <param name="args"></param>
    private void OnDisPoseObj(params object[] args)
    {
        // Event arguments are the object kind in args[0] and the object itself in args[1]. Only a
        // disposed buff changes the view, by dropping its icon.
        ArcheryObjType objType = (ArcheryObjType)args[0];
        object data = args[1];
        switch (objType)
        {
            case ArcheryObjType.Arrow:
                break;
            case ArcheryObjType.Balloon:
                break;
            case ArcheryObjType.Role:
                break;
            case ArcheryObjType.Buff:
                ArcheryBuff buff = data as ArcheryBuff;
                if (m_BuffList.Contains(buff))
                    m_BuffList.Remove(buff);
                RefreshBuffView();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 一箭清屏开始
    /// </summary>
    /// <param name="args"></param>
    private void OnFireInit(params object[] args)
    {
        // Fire mode still allows shooting but stops the round clock in UpdateTime until OnFireEnd
        // sets Normal again.
        m_CurrentStatus = ArcheryShootStatus.Fire;
        ShowFireEffect();
    }

    /// <summary>
    /// 一箭清屏结束
    /// </summary>
    /// <param name="args"></param>
    private void OnFireEnd(params object[] args)
    {
        m_CurrentStatus = ArcheryShootStatus.Normal;
        DestroyFireEffect();
    }

    /// <summary>
    /// 箭矢数量改变
    /// </summary>
    /// <param name="args"></param>
    private void OnArrowCountChange(params object[] args)
    {
        // The count is a signed change added to curArrowCount, not a new total.
        int count = (int)args[0];
        ChangeArrowCount(count);
    }

    private void OnArrowDestroy(params object[] args)
    {
        ArcheryEventArgs info = args[0] as ArcheryEventArgs;
        ArcheryDestroyData data = info.args[0] as ArcheryDestroyData;
        // Shows the combo count from the destroyed arrow and hides the combo display when it is 0.
        UI_ComboText.setText(data.count .ToString());
        UI_ComboObj.gameObject.SetActive(data.count > 0);
        // When the last arrow is gone, the result is shown after DELAYSTATISTICTIME. Several
        // arrows landing at the end may each start this coroutine, but Statistic returns at once
        // after its first run because of the Finish check.
        if (curArrowCount <= 0 && m_CurrentStatus != ArcheryShootStatus.Finish&& m_CurrentStatus != ArcheryShootStatus.Error)
        {
            StartCoroutine(DelayStatistic());
        }
    }

    private IEnumerator DelayStatistic()
    {
        yield return new WaitForSeconds(DELAYSTATISTICTIME);
        Statistic(false);
    }

    private void OnShootComplete(params object[] args)
    {
        // Each completed shot uses up one arrow. ArcheryArrowCountChange can add arrows back.
        ChangeArrowCount(-1);
        // The sound plays only when the root's FUISound has a clip name set.
        if (sound != null && !sound.BtnClickSound.IsNullOrEmpty())
        {
            Audio.PlaySound(sound.BtnClickSound);
        }
    }

    private void OnBuffDurationChange(params object[] args)
    {
        RefreshBuffView();
    }

    /// <summary>
    /// 改变积分(气球击中之后
    /// </summary>
    /// <param name="score"></param>
    private void ChangeScore(long score)
    {
        // The model keeps the running score, so the value survives until OnDestroy resets it.
        model.m_CurScore += score;
        this.UI_Score.setText(model.m_CurScore.ToString());
    }

    /// <summary>
    /// 改变箭数量
    /// </summary>
    /// <param name="count"></param>
    private void ChangeArrowCount(int count)
    {
        curArrowCount += count;
        this.UI_ArrowCount.setText(curArrowCount.ToString());
    }

    /// <summary>
    /// 射击
    /// </summary>
    /// <param name="vec"></param>
    public void Shoot(Vector3 vec, float seconds)
    {
        float speedRate =1f;
        // Uses the last entry whose threshold is at or below the hold time. With ascending
        // thresholds, that is the highest level reached. For example, with entries {0.5, 1.2} and
        // {1, 1.5}, a 1.3 s hold gives speedRate 1.5, while a hold under 0.5 s keeps the default
        // of 1.
        for (int i = 0; i < m_ConfigData.accumulate.Length; i++)
        {
            if (m_ConfigData.accumulate[i][0] <= seconds)
            {
                speedRate = m_ConfigData.accumulate[i][1];
            }
        }
        ArcheryArrowData data = new ArcheryArrowData()
        {
            id = "Main",
            vec = vec,
            speedRate = speedRate
        };
        ArcheryEventArgs args = new ArcheryEventArgs()
        {
            args = new object[] { data }
        };
        // The manager performs the actual shot. The arrow count here drops only when
        // ArcheryShootComplete comes back.
        m_Manager.m_ArcheryEvent.Dispatch(eEventName.ArcheryShoot, args);
    }

    /// <summary>
    /// 延迟设置状态
    /// </summary>
    /// <returns></returns>
    private IEnumerator DelaySetPauseFlag()
    {
        // The status from before the pause is restored a frame after resuming, not at once. This keeps the Continue
        // button's own touch from being read as a press or release that shoots.
        yield return 1;
        // Only restores the status if nothing else changed it during that frame. A fire-end or
        // error event that arrives in between is kept.
        if (m_CurrentStatus == ArcheryShootStatus.Pause)
            m_CurrentStatus = m_StatusBeforePause;
    }

    /// <summary>
    /// 统计战斗数据
    /// </summary>
    private void Statistic(bool isTimeOver)
    {
        // Runs once per round. Later calls from the timer or from arrow destruction return here.
        if (m_CurrentStatus == ArcheryShootStatus.Finish)
            return;
        Utils.clearChild(UI_Root);
        Utils.clearChild(UI_AccumulateEffectRoot);
        // Finish blocks gestures and the clock before the network round trip starts, so nothing
        // changes the score while the result is being checked.
        m_CurrentStatus = ArcheryShootStatus.Finish;
        m_Manager.PauseRecoverTime(true);
        GameNetBase.getNet<ArcheryNet>().VerifyConnect(new CallBack<float>((float pastTime) =>
        {
            model.m_EndTime = STime.getNowUnixTime();
            long reportTime = (model.m_EndTime - model.m_StartTime);
            // Uses the same time check as OnBackClick. On a mismatch, the error dialog replaces
            // the result view.
            if (Mathf.Abs(reportTime - pastTime) > m_ConfigData.errorTime || pastTime < 0 || reportTime < 0)
            {
                GlobalEvent.dispatch(eEventName.ArcheryErrorShow);
                return;
            }
            GameNetBase.getNet<ArcheryNet>().BattleEnd(model.m_CurCount, reportTime, model.m_CurScore, () =>
            {
                if (model.m_CurScore > model.m_HighestScore)
                {
                    model.m_HighestScore = model.m_CurScore;
                }
                model.m_TotalScore += model.m_CurScore;
                ArcheryView view = this.RootView as ArcheryView;
                view.RefreshView();
                // The result widget gets this view, the manager and whether the clock ran out, as
                // opposed to the arrows running out.
                ArcheryStatisticView statistic = this.GetWidgets<ArcheryStatisticView>(m_StatisticView, Widgets);
                statistic.InitView(this, m_Manager, isTimeOver);
            });
        }));
    }

    /// <summary>
    /// 更新战斗时间
    /// </summary>
    private void UpdateTime()
    {
        // Buff labels are updated every tick in any status. This relies on m_BuffObj having the
        // same length and order as m_BuffList, which RefreshBuffView ensures.
        for (int i = 0; i < m_BuffList.Count; i++)
        {
            FUILabel bufftime = m_BuffObj[i].transform.Find("CountDown").GetComponent<FUILabel>();
            if (bufftime == null)
                continue;
            int showTime = (int)(m_BuffList[i].m_Duration - m_BuffList[i].m_PastTime);
            bufftime.setText(showTime.ToString());
        }
        // Each tick shows the current number and then decrements it. Normal starts on the tick
        // where the value drops below 0.
        if (m_CurrentStatus == ArcheryShootStatus.CountDown)
        {
            UI_CountDown.setText(m_CountDown.ToString());
            m_CountDown--;
            if (m_CountDown < 0)
            {
                m_CurrentStatus = ArcheryShootStatus.Normal;
                m_CountDown = 4;
                this.UI_CountDownMask.gameObject.SetActive(false);
                m_Manager.PauseRecoverTime(false);
            }
        }
        // Because the countdown branch can just have set Normal, the first second of play is
        // counted on the same tick the mask hides.
        if (m_CurrentStatus != ArcheryShootStatus.Normal)
        {
            return;
        }
        // Whole seconds are removed once per tick. The clock runs only in Normal, so pause, fire
        // mode and countdown do not use time.
        this.m_CurrentTimes--;
        this.UI_SurplusTimes.setText(m_CurrentTimes.ToString());
        if (this.m_CurrentTimes <= 0 && m_CurrentStatus != ArcheryShootStatus.Finish&& m_CurrentStatus != ArcheryShootStatus.Error)
        {
            Statistic(true);
        }
    }
    #endregion
    
    /// <summary>
    /// The activity has ended on the outside. Error blocks gestures, the clock and the automatic
    /// result flow, since both end checks skip Error.
    /// </summary>
    private void OnActivityEnd(params object[] args)
    {
        m_CurrentStatus = ArcheryShootStatus.Error;
        m_Manager.PauseRecoverTime(true);
    }
    private void OnShowError(params object[] args)
    {
        // The error dialog is only possible when the root view has an "ErrorView" entry. Without
        // it, the event does nothing.
        if (m_ErrorView == null)
            return;
        ArcheryErrorView widget = this.GetWidgets<ArcheryErrorView>(m_ErrorView, Widgets);
        widget.InitView(Lang.get("tips_warring"), Lang.get("Archery_ErrorView_Desc"), OnErrorClick);
    }
    /// <summary>
    /// Closes the game without reporting a result, after stopping timing and refreshing the root
    /// view.
    /// </summary>
    private void OnErrorClick()
    {
        this.m_CurrentStatus = ArcheryShootStatus.Error;
        m_Manager.PauseRecoverTime(true);
        ArcheryView view = this.RootView as ArcheryView;
        view.RefreshView();
        this.Close();
    }
    #region 显示特效及分数

    private void OnArcheryTipsShow(params object[] args)
    {
        // Argument layout is [tip type, world position]. Number tips add [score,
        // BalloonSpecialType, ArcheryBalloonConfig] in that order, matching the dispatch in
        // OnHitTarget.
        ArcheryTipsType type = (ArcheryTipsType)args[0];
        Vector3 vec = (Vector3)args[1];
        switch (type)
        {
            case ArcheryTipsType.Good:
                ShowEffect(vec, type);
                break;
            case ArcheryTipsType.Perfect:
                ShowEffect(vec, type);
                break;
            case ArcheryTipsType.Number:
                long score = (long)args[2];
                BalloonSpecialType _type = (BalloonSpecialType)args[3];
                ArcheryBalloonConfig _config = (ArcheryBalloonConfig)args[4];
                ShowScore(vec, score, _type, _config);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 显示特效
    /// </summary>
    /// <param name="vec"></param>
    private void ShowEffect(Vector3 vec , ArcheryTipsType type)
    {
        // Each tip is its own copy placed at the hit's world position under UI_Root. It removes
        // itself after DELAYDESTROYTIME, and Statistic and rejected releases clear UI_Root early.
        GameObject goj = GameObject.Instantiate(UI_Effect);
        goj.transform.SetParent(UI_Root);
        goj.transform.localScale = Vector3.one;
        goj.transform.position = vec;
        goj.SetActive(true);
        if (type == ArcheryTipsType.Good)
        {
            goj.transform.Find("Good").gameObject.SetActive(true);
            goj.transform.Find("Perfect").gameObject.SetActive(false);
        }
        else if (type == ArcheryTipsType.Perfect)
        {
            goj.transform.Find("Good").gameObject.SetActive(false);
            goj.transform.Find("Perfect").gameObject.SetActive(true);
        }
        // Called on every spawned effect. The prefab must carry a ShaderQueue component, since the
        // result of GetComponent is used without a check.
        ShaderQueue queue = goj.GetComponent<ShaderQueue>();
        queue.UpdateQueue();
        Object.Destroy(goj, DELAYDESTROYTIME);
    }

    /// <summary>
    /// 显示分值及Buff变更
    /// </summary>
    /// <param name="vec"></param>
    /// <param name="score"></param>
    private void ShowScore(Vector3 vec, long score, BalloonSpecialType _type, ArcheryBalloonConfig _config)
    {
        GameObject goj = GameObject.Instantiate(UI_Number);
        goj.transform.SetParent(UI_Root);
        // The template's own local offset is added after placing the copy at the hit point, so the
        // number appears shifted from the balloon the same way the template is shifted in the
        // prefab. Z is forced to 0.
        Vector3 srcLocalPos = UI_Number.transform.localPosition;
        goj.transform.localScale = Vector3.one;
        goj.transform.position = vec;
        Vector3 locPos = goj.transform.localPosition;
        goj.transform.localPosition = new Vector3(locPos.x + srcLocalPos.x, locPos.y + srcLocalPos.y, 0);
        goj.SetActive(true);
        FUILabel scoreNumber = goj.transform.Find("Score").GetComponent<FUILabel>();
        scoreNumber.setText(string.Format("+{0}", score));
        FUITexture buffName = goj.transform.Find("BuffName").GetComponent<FUITexture>();
        GameObject buffNumber = goj.transform.Find("ArrowCount").gameObject;
        // Special buffs with a description image show that image. Supplement balloons show the
        // arrow count from the buff's first script argument. All others show the score alone.
        if (_type != BalloonSpecialType.None && _type != BalloonSpecialType.Supplement && !string.IsNullOrEmpty(_config.buffDesc))
        {
            buffNumber.SetActive(false);
            buffName.gameObject.SetActive(true);
            buffName.load(_config.buffDesc, null, true);
        }
        else if (_type == BalloonSpecialType.Supplement)
        {
            buffNumber.SetActive(true);
            buffName.gameObject.SetActive(false);
            FUILabel text = buffNumber.transform.Find("Count").GetComponent<FUILabel>();
            ArcheryBuffConfig buffConfig = Config.get<ArcheryBuffConfig>(_config.buffID);
            if (buffConfig == null)
            {
                // A missing buff config logs an error and leaves the method.
                Debug.LogError(string.Format("Null Exception :Can`t find this id {0} at ArcheryBuffConfig .", _config.buffID));
                return;
            }
            text.setText(buffConfig.scriptArgs[0] + "");
        }
        else
        {
            buffNumber.SetActive(false);
            buffName.gameObject.SetActive(false);
        }
        Object.Destroy(goj, DELAYDESTROYTIME);
        // Every number tip also gets an explosion effect at the same point.
        ShowBoomEffect(vec);
    }

    /// <summary>
    /// 显示爆炸特效
    /// </summary>
    private void ShowBoomEffect(Vector3 vec)
    {
        GameObject goj = GameObject.Instantiate(UI_BoomEffect);
        goj.transform.SetParent(UI_Root);
        goj.transform.localScale = Vector3.one;
        goj.transform.position = vec;
        goj.SetActive(true);
        ShaderQueue queue= goj.GetComponent<ShaderQueue>();
        queue.UpdateQueue();
        Object.Destroy(goj, DELAYDESTROYTIME);
    }

    /// <summary>
    /// 一箭清屏开始特效
    /// </summary>
    private void ShowFireEffect()
    {
        GameObject goj = GameObject.Instantiate(UI_FireEffect);
        goj.transform.SetParent(UI_Root);
        goj.transform.localScale = Vector3.one;
        // Unlike other tips, this one is centred in UI_Root and has no timed destruction. It stays
        // until DestroyFireEffect runs on ArcheryFireEnd.
        goj.transform.localPosition = Vector3.zero;
        goj.SetActive(true);
        ShaderQueue queue = goj.GetComponent<ShaderQueue>();
        queue.UpdateQueue();
        m_FireEffect = goj;
    }

    /// <summary>
    /// 销毁一箭清屏特效
    /// </summary>
    private void DestroyFireEffect()
    {
        if (m_FireEffect != null)
            Object.Destroy(m_FireEffect);
    }

    /// <summary>
    /// 显示蓄力动画
    /// </summary>
    /// <param name="layor"></param>
    private void ShowAccumulateEffect(int layor)
    {
        // Only one charge effect exists at a time. The old one is removed before the next level is
        // drawn.
        ClearAccumulateEffect();
        GameObject goj = GameObject.Instantiate(UI_AccumulateEffect);
        goj.transform.SetParent(UI_AccumulateEffectRoot);
        goj.transform.localScale = Vector3.one;
        goj.transform.localPosition = UI_AccumulateEffectPos.localPosition;
        goj.SetActive(true);
        Transform layor1 = goj.transform.Find("Layor1");
        Transform layor2 = goj.transform.Find("Layor2");
        Transform layor3 = goj.transform.Find("Layor3");
        // layor picks one of the three children. A value outside 1–3 leaves all three hidden.
        layor1.gameObject.SetActive(layor == 1);
        layor2.gameObject.SetActive(layor == 2);
        layor3.gameObject.SetActive(layor == 3);
        ShaderQueue queue = goj.GetComponent<ShaderQueue>();
        queue.UpdateQueue();
    }

    /// <summary>
    /// 清除蓄力动画
    /// </summary>
    private void ClearAccumulateEffect()
    {
        Utils.clearChild(UI_AccumulateEffectRoot);
    }

    #endregion

    /// <summary>
    /// 重置view参数
    /// </summary>
    public void Reset()
    {
        m_CurrentStatus = ArcheryShootStatus.CountDown;
        m_Manager.PauseRecoverTime(true);
        this.UI_CountDownMask.gameObject.SetActive(true);
        m_CountDown = 3;
        UI_CountDown.setText(m_CountDown.ToString());
        InitView();
        // The buff list is emptied before RefreshBuffView, so the icon grid is rebuilt empty as
        // well.
        m_BuffList.Clear();
        RefreshBuffView();
        // Registers the manager event handlers again, in the same way as Init.
        InitBattleEvent();
    }
}
