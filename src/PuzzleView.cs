/*
 * Runs the puzzle activity screen, with all its state read from PuzzleModel.inst. Awake finds the
 * widgets and clones a user title bar into place. Start wires the buttons, a timer and the
 * midnight event, builds the rules list and starts an async load of PuzzleGamePanel. updateUI sets
 * labels and buttons from the game stage and the resets left, while updateGameUI passes refreshes
 * to the panel once it has loaded. Reset and begin go through PuzzleNet and redraw in their reply
 * callbacks, and OnDestroy removes the listener and timer that Start added.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// 拼图
public class PuzzleView : BaseView
{
    /// <summary>
    /// Set true by UpdateTime once the activity end time has passed, and false on any tick before
    /// it.
    /// </summary>
    private bool activeIsOver = false;
    #region UI
    /// <summary>
    /// 退出按钮
    /// </summary>
    private FUIButton BackButtonSprite;

    /// <summary>
    /// 规则按钮
    /// </summary>
    private FUIButton HelpButtonSprite;

    /// <summary>
    /// 重置按钮
    /// </summary>
    private FUIButton ResetButtonSprite;

    /// <summary>
    /// 开始按钮
    /// </summary>
    private FUIButton BeginButtonSprite;

    /// <summary>
    /// 领取进度奖励按钮
    /// </summary>
    private FUIButton GiftButtonSprite;

    /// <summary>
    /// 重置次数
    /// </summary>
    private FUILabel ResetCountLabel;

    /// <summary>
    /// 重置文本
    /// </summary>
    private FUILabel ResetLabel;

    /// <summary>
    /// 开始文本
    /// </summary>
    private FUILabel BeginLabel;

    /// <summary>
    /// 进度文本
    /// </summary>
    private FUILabel JDLabel;

    /// <summary>
    /// 拼图选中文本
    /// </summary>
    private FUILabel JDNoLabel;

    /// <summary>
    /// 拼图完成文本
    /// </summary>
    private FUILabel JDYesLabel;

    /// <summary>
    /// 重置次数用光提示
    /// </summary>
    private FUILabel ResetHintLabel;

    /// <summary>
    /// 领取进度奖励红点
    /// </summary>
    private GameObject GiftRedSprite;

    /// <summary>
    /// 新手引导页
    /// </summary>
    private GameObject mGuideViewPanel;

    /// <summary>
    /// 预览时间
    /// </summary>
    private FUILabel timeLabel;

    /// <summary>
    /// 用户头衔
    /// </summary>
    private GameObject userTittle;

    //-------------------------------------------------
    /// <summary>
    /// 关闭规则
    /// </summary>
    private FUIButton rule_close;
    /// <summary>
    /// 规则及规则每一条
    /// </summary>
    private UITable rule_tabel;
    /// <summary>
    /// 规则每一条
    /// </summary>
    private GameObject rule_item;
    /// <summary>
    /// 规则obj
    /// </summary>
    private GameObject ruleObj;
    #endregion

    
    /// <summary>
    /// 拼图游戏面板
    /// </summary>
    private PuzzleGamePanel puzzleGame;

    /// <summary>
    /// 新手引导图-已点触摸收回动画是否结束
    /// </summary>
    private bool isShowGuideAnimEnd = false;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Every path below is relative to this view's root; a renamed node makes Find return null
        // and the chained GetComponent or gameObject access then throws.
        var ts = transform;

        // 退出按钮
        BackButtonSprite = ts.Find("widget/BackButtonSprite").GetComponent<FUIButton>();
        // 规则按钮
        HelpButtonSprite = ts.Find("widget/HelpButtonSprite").GetComponent<FUIButton>();
        // 重置按钮
        ResetButtonSprite = ts.Find("widget/ResetWidget/ResetButtonSprite").GetComponent<FUIButton>();
        // 开始按钮
        BeginButtonSprite = ts.Find("widget/ResetWidget/BeginButtonSprite").GetComponent<FUIButton>();
        // 领取进度奖励按钮
        GiftButtonSprite = ts.Find("widget/GiftWidget/GiftButtonSprite").GetComponent<FUIButton>();
        // 领取进度奖励红点
        GiftRedSprite = ts.Find("widget/GiftWidget/GiftRedSprite").gameObject;
        // 重置次数
        ResetCountLabel = ts.Find("widget/ResetWidget/ResetCountLabel").GetComponent<FUILabel>();
        // 重置文本
        ResetLabel = ts.Find("widget/ResetWidget/ResetButtonSprite/ResetLabel").GetComponent<FUILabel>();
        // 开始文本
        BeginLabel = ts.Find("widget/ResetWidget/BeginButtonSprite/BeginLabel").GetComponent<FUILabel>();
        // 进度文本
        JDLabel = ts.Find("widget/JDWidget/JDLabel").GetComponent<FUILabel>();
        // 拼图选中文本
        JDNoLabel = ts.Find("widget/JDWidget/JDNoLabel").GetComponent<FUILabel>();
        // 拼图完成文本
        JDYesLabel = ts.Find("widget/JDWidget/JDYesLabel").GetComponent<FUILabel>();
        // 重置次数用光提示
        ResetHintLabel = ts.Find("widget/ResetHintLabel").GetComponent<FUILabel>();
         // 预览时间
        timeLabel = ts.Find("widget/TimeBG/TimeLabel").GetComponent<FUILabel>();
        // 新手引导页
        mGuideViewPanel = ts.Find("widget/GuideViewPanel").gameObject;

        /*-------------------------------------------------------------------------------------------*/

        // 用户头衔
        userTittle = ts.Find("widget/UserTittlePanel").gameObject;
        // The title template comes from ViewInfo.TransfDic and is cloned as a child of the
        // UserTittlePanel node, and only the clone gets the CommonUserTittle component.
        GameObject UserTittle = ViewInfo.TransfDic["UserTittle"].gameObject;
        GameObject UserTittleGo = NGUITools.AddChild(userTittle, UserTittle);
        CommonUserTittle componentUserTittle = UserTittleGo.AddComponent<CommonUserTittle>();

        // Three resource types are set here, and the next call passes three fixed local positions
        // in the same argument order.
        componentUserTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);
        componentUserTittle.OnSetItemPosition(
            new Vector3(-288.23f, 0, 0),
            new Vector3(-42.3f, 0, 0),
            new Vector3(187.8f, 0, 0)
        );

        /*-------------------------------------------------------------------------------------------*/

        // 关闭规则
        rule_close = ts.Find("widget/rulesPanel/Content/close").GetComponent<FUIButton>();
        // Unlike the other buttons, which Start wires, the rules close button is wired here in
        // Awake.
        rule_close.OnClickCallback = CloseHelp;
        // 规则及规则每一条
        rule_tabel = ts.Find("widget/rulesPanel/Content/scroll/table").GetComponent<UITable>();
        // 规则每一条
        rule_item = ts.Find("widget/rulesPanel/Content/ruleItem").gameObject;
        // The whole rules panel, shown by OnHelpClicked and hidden by CloseHelp.
        ruleObj = ts.Find("widget/rulesPanel").gameObject;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // Called once straight away so the time label is filled before the first timer tick.
        UpdateTime();
        // The guard keeps the same callback from being registered twice; UpdateTime removes it
        // again once the activity is over.
        if (!SetTimeout.contains(UpdateTime))
            SetTimeout.add(1, UpdateTime, false, true);

        BackButtonSprite.OnClickCallback = OnBackClicked;
        HelpButtonSprite.OnClickCallback = OnHelpClicked;
        ResetButtonSprite.OnClickCallback = OnResetClicked;
        BeginButtonSprite.OnClickCallback = OnBeginClicked;
        GiftButtonSprite.OnClickCallback = OnGiftClicked;
        // The guide's touch area closes it, but CloseGuide ignores touches until the guide's open
        // animation has finished.
        mGuideViewPanel.transform.Find("widget/touch").GetComponent<FUIButton>().OnClickCallback = CloseGuide;
        // At the midnight event the view redraws from the model through OnRefreshData; OnDestroy
        // removes this listener.
        GlobalEvent.add(eEventName.TimeToTwelveClock, OnRefreshData);
        /*-------------------------------------------------------------------------------------------*/
        InitRules();
        /*-------------------------------------------------------------------------------------------*/
        initWidget();
        // The panel loads asynchronously, so puzzleGame stays null until CallGameWidget runs, and
        // calls that go through it are skipped until then.
        ShowGameWidget();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes what Start registered; without this the global event and the timer would keep
        // calling into a destroyed view.
        GlobalEvent.remove(eEventName.TimeToTwelveClock, OnRefreshData);
        if (SetTimeout.contains(UpdateTime))
            SetTimeout.remove(UpdateTime);
    }

    private void OnRefreshData(params object[] args)
    {
        // Redraws the view and the game panel from the model, then shows a small tip with the
        // Puzzle_AutoResetHint text.
        initWidget();
        updateGameUI();
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Puzzle_AutoResetHint"));
    }

    /// <summary>
    /// 显示小游戏UI
    /// </summary>
    private void ShowGameWidget()
    {
        // Loads the "Puzzle/PuzzleGamePanel" widget under this view's transform and passes it to
        // CallGameWidget once it is ready.
        GetWidgets<PuzzleGamePanel>("Puzzle/PuzzleGamePanel", CallGameWidget, transform, false);
    }

    /// <summary>
    /// 显示小游戏UI
    /// </summary>
    private void CallGameWidget(PuzzleGamePanel p)
    {
        // Stores the panel first, then refreshes it, so changes to the model made while it was
        // loading still show.
        puzzleGame = p;
        updateGameUI();
    }

    /// <summary>
    /// 初始化小部件
    /// </summary>
    private void initWidget()
    {
        updateUI();
    }

    /// <summary>
    /// 更新界面
    /// </summary>
    public void updateUI()
    {
        // The guide is shown on each refresh while the model flag is unset, and that restarts its
        // open animation. CloseGuide only hides it once isShowGuideAnimEnd is true.
        if (PuzzleModel.inst.isUsePuzzleGuide)
        {
            CloseGuide(null);
        }
        else
        {
            ShowGuide(null);
        }
        // All three progress labels are hidden first and then at most one is shown for the stage;
        // a stage outside these three leaves all of them hidden.
        JDLabel.gameObject.SetActive(false);
        JDNoLabel.gameObject.SetActive(false);
        JDYesLabel.gameObject.SetActive(false);
        if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Begin)
        {
            JDNoLabel.gameObject.SetActive(true);
        }
        else if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Underway)
        {
            JDLabel.gameObject.SetActive(true);
            // For example, stageIndex 3 and stageMaxCount 9 show "3/9".
            JDLabel.text = PuzzleModel.inst.stageIndex + "/" + PuzzleModel.inst.stageMaxCount;
        }
        else if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Finish)
        {
            JDYesLabel.gameObject.SetActive(true);
        }

        // The count text is set for every stage, even though the label is only visible in some of
        // them.
        ResetCountLabel.text = Lang.get("Puzzle_ResetCount", PuzzleModel.inst.GetGameCount);
        // Button layout: in Begin, the begin button and the count show; in Underway with resets
        // left, the reset button and the count show; in Underway with a count of 0, or in Finish,
        // only the hint label shows.
        if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Begin)
        {
            ResetButtonSprite.gameObject.SetActive(false);
            ResetCountLabel.gameObject.SetActive(true);
            BeginButtonSprite.gameObject.SetActive(true);
            ResetHintLabel.gameObject.SetActive(false);
        }
        else if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Underway)
        {
            if (PuzzleModel.inst.GetGameCount > 0)
            {
                ResetButtonSprite.gameObject.SetActive(true);
                ResetCountLabel.gameObject.SetActive(true);
                BeginButtonSprite.gameObject.SetActive(false);
                ResetHintLabel.gameObject.SetActive(false);
            }
            else
            {
                ResetButtonSprite.gameObject.SetActive(false);
                ResetCountLabel.gameObject.SetActive(false);
                BeginButtonSprite.gameObject.SetActive(false);
                ResetHintLabel.gameObject.SetActive(true);
            }
        }
        else if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Finish)
        {
            ResetButtonSprite.gameObject.SetActive(false);
            ResetCountLabel.gameObject.SetActive(false);
            BeginButtonSprite.gameObject.SetActive(false);
            ResetHintLabel.gameObject.SetActive(true);
        }

        // The gift red point is refreshed on every updateUI, so each redraw picks up newly
        // claimable rewards.
        SetAwardRedPoint();
    }
    /// <summary>
    /// 更新游戏屏幕UI
    /// </summary>
    private void updateGameUI()
    {
        // This is null until the async panel load completes, so refreshes before then do nothing.
        if (puzzleGame != null)
        {
            puzzleGame.initWidget();
        }
    }
    /// <summary>
    /// 初始化规则
    /// </summary>
    private void InitRules()
    {
         
        // Config keys must be "1" through "Count" with none missing; a gap makes the dictionary
        // lookup throw KeyNotFoundException. With 3 entries, rows named "1", "2" and "3" are added
        // in that order.
        Dictionary<string, ConfigData> dic = Config.getConfig<PuzzleHelpConfig>();
        for (int i = 1, max = dic.Count + 1; i < max; i++)
        {
            // Each row is cloned from the hidden template under the table. This runs only once,
            // from Start, and a second call would add the rows again.
            GameObject obj = NGUITools.AddChild(rule_tabel.gameObject, rule_item);
            obj.name = i.ToString();
            obj.SetActive(true);
            obj.transform.Find("rule").GetComponent<FUILabel>().text = (dic[i.ToString()] as PuzzleHelpConfig).Desc;
        }
        // Asks the NGUI table to lay out the newly added rows.
        rule_tabel.repositionNow = true;
    }

    /// <summary>
    /// 领取红点
    /// </summary>
    public void SetAwardRedPoint()
    {
        // The red point follows the model's check exactly: shown when it returns true and hidden
        // otherwise.
        GiftRedSprite.SetActive(PuzzleModel.inst.CheckAwardRedPoint());
    }

    //-----------------------------------------------------------------
    // 时间处理
    //-----------------------------------------------------------------
    /// <summary>
    /// 更新时间
    /// </summary>
    private void UpdateTime()
    {
        // This date is used only for the midnight check at the end of the method.
        DateTime d = STime.getNowDateTime(0);
        ActivityData mActivityData = PuzzleModel.inst.AData;
        if (mActivityData != null)
        {
            long dt = STime.getNowUnixTime();
            // For example, startTime 1000 plus operationTime 600 gives an end of 1600. At 1599 the
            // end time is shown, and at 1600 the activity counts as over.
            long end = mActivityData.startTime + mActivityData.operationTime;

            if (dt < end)
            {
                activeIsOver = false;
                timeLabel.text = Lang.get("Event_end_time") + STime.TimeFormatConversion(Utils.UnixTimeToDateTime(end), "yyyy-MM-dd HH:mm");
            }
            else
            {
                timeLabel.text = Lang.get("PandoraBox_actIsOver");
                activeIsOver = true;
                // Once the activity is over, the end box is shown, the timer stops and the method
                // returns, so the midnight check below is skipped.
                ShowEndUI();
                if (SetTimeout.contains(UpdateTime))
                        SetTimeout.remove(UpdateTime);
                return;
            }
        }

        // UpdatePandoraBox fires only if a tick lands exactly on 00:00:00; a tick that skips that
        // second misses it. When AData is null, this check is all the timer does.
        if (d.Hour == 0 && d.Minute == 0 && d.Second == 0)
        {
            GlobalEvent.dispatch(eEventName.UpdatePandoraBox);
        }
    }

    /// <summary>
    /// 显示结束提示
    /// </summary>
    private void ShowEndUI()
    {
        MessageBoxInfo _info = new MessageBoxInfo();
        _info.btns = Lang.get("sureSpace");
        _info.content = Lang.get("Puzzle_ActivityEnd");
        _info.maxDepth = true;
        _info.zPos = -500;
        _info.tag = "MessageBox";
        // On confirm, the main UI is shown and PuzzleClose is sent with a SyncUiEvent that is then
        // finished. If the main UI view exists, its puzzle entry is updated.
        _info.callbackRt = (int data, object[] d) =>
        {
            SyncUiEvent e = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.MainUIShow);
            GlobalEvent.dispatch(eEventName.PuzzleClose, e);
            e.TryFinish();
            MainUIView _MainUIView = Facade.getModuleView<MainUIController, MainUIView>();
            if (_MainUIView != null)
            {
                _MainUIView.SetPuzzleShow();
            }
           return true;
        };

        GlobalEvent.dispatch(eEventName.MessageBoxShow, _info);
    }
        
    #region 点击事件

    /// <summary>
    /// 退出按钮
    /// </summary>
    /// <param name="obj">Object.</param>
    private void OnBackClicked(GameObject obj)
    {
        SyncUiEvent e = new SyncUiEvent();
        // Uses the same SyncUiEvent pattern as the end box: the event is created, passed to the
        // close, then finished.
        CloseAndDispatchFullView(e);
        e.TryFinish();
    }

    /// <summary>
    /// 规则按钮
    /// </summary>
    /// <param name="obj">Object.</param>
    private void OnHelpClicked(GameObject obj)
    {
        // The panel's effects are hidden while the rules are open, and CloseHelp shows them again.
        setPuzzleFXNode(false);
        ruleObj.SetActive(true);
    }

    /// <summary>
    /// 领取进度奖励按钮
    /// </summary>
    /// <param name="obj">Object.</param>
    private void OnGiftClicked(GameObject obj)
    {
        setPuzzleFXNode(false);
        // The award widget comes from ViewInfo.TransfDic["GetAward"]. Effects are hidden here, and
        // nothing in this method shows them again.
        GetWidgets<PuzzleGetWidget>(ViewInfo.TransfDic["GetAward"], transform, null);
    }

    /// <summary>
    /// 重置按钮
    /// </summary>
    /// <param name="obj">Object.</param>
    private void OnResetClicked(GameObject obj)
    {
        // The reply array is not read; on success both the view and the panel redraw from the
        // model.
        GameNetBase.getNet<PuzzleNet>().ResetGame(
            (ErlArray arr) =>
            {
                updateUI();
                updateGameUI();
            }
            );
    }

    /// <summary>
    /// 开始按钮
    /// </summary>
    /// <param name="obj">Object.</param>
    private void OnBeginClicked(GameObject obj)
    {
        GameNetBase.getNet<PuzzleNet>().BeginGame(
            (ErlArray arr) =>
            {
                updateUI();
                // The begin button can be pressed before the async panel load finishes; the panel
                // then shows the running game from the model when CallGameWidget refreshes it.
                if (puzzleGame != null)
                    puzzleGame.BeginGame();
            }
            );
    }

    /// <summary>
    /// Wired in Awake to the rules close button; it reverses OnHelpClicked.
    /// </summary>
    private void CloseHelp(GameObject obj)
    {
        setPuzzleFXNode(true);
        ruleObj.SetActive(false);
    }
        
    /// <summary>
    /// 打开新手引导
    /// </summary>
    /// <param name="obj">Object.</param>
    private void ShowGuide(GameObject obj)
    {
        // The background scales from 0 to 1 over 0.2 seconds with easeOutCirc, and the callback
        // passed under "f_oncomplete" marks the end. Until then isShowGuideAnimEnd stays false.
        mGuideViewPanel.SetActive(true);
        isShowGuideAnimEnd = false;
        var mBGObj = mGuideViewPanel.transform.Find("widget/BGTexture").gameObject;
        mBGObj.transform.localScale = new Vector3(0, 0, 0);
        iTween.ScaleTo(mBGObj, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.2f, "easeType", iTween.EaseType.easeOutCirc,
            "f_oncomplete", (CallBack)CallShowGuide));
    }

    /// <summary>
    /// 回调
    /// </summary>
    private void CallShowGuide()
    {
        isShowGuideAnimEnd = true;
    }

    /// <summary>
    /// 关闭新手引导
    /// </summary>
    /// <param name="obj">Object.</param>
    private void CloseGuide(GameObject obj)
    {
        // Touches during the open animation are ignored. Setting the model flag makes later
        // updateUI calls take the CloseGuide branch instead of ShowGuide.
        if (isShowGuideAnimEnd)
        {
            mGuideViewPanel.SetActive(false);
            PuzzleModel.inst.isUsePuzzleGuide = true;
        }
    }
    #endregion
    /// <summary>
    /// 设置ui特效
    /// </summary>
    /// <param name="b">If set to <c>true</c> b.</param>
    public void setPuzzleFXNode(bool b)
    {
        // Does nothing until the panel has loaded, so effect toggles made earlier are lost.
        if (puzzleGame != null)
        {
            puzzleGame.setPuzzleFXNode(b);
        }
    }
}
