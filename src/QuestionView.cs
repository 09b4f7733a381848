/*
 * Drives a quiz activity screen with two modes, chosen by the PlayerQuestionData passed in
 * ShowArgs. In all-server mode questions open at a scheduled time, each has a countdown, and an
 * empty answer is sent when time runs out. In single mode the player answers at their own pace,
 * moves on with a next button and can replay rounds. A repeating UpdateTime callback watches the
 * activity end and the scheduled start, fetches questions through QuestionNet and ticks the
 * per-question countdown; an answer goes through SelectBtnClick to the server, then
 * SelectAnswerCallBack drops the answered question, ShowResult marks it right or wrong and
 * HideResultShow loads the next one after a delay. The shared flags canSelect, canCountTime,
 * notBegin and canFirstGetQuestion, together with currentSelect, keep requests and answers from
 * being sent twice, while separate award and ranking panels fill scroll views through their Init
 * and UpdateItem callbacks and let the player claim score awards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Uses BaseView for ShowArgs, SetManuallyFinish and Finish, GetWidgets and CloseCallBack. Every
/// widget reference is resolved in Awake, and all other methods assume those lookups found their
/// nodes.
/// </summary>
public class QuestionView : BaseView
{
    /// <summary>
    /// Set once in Start from ShowArgs[0] and both read and changed by this view: costTimes, round
    /// and award states are updated here. In all-server mode the head of questionDatas is always
    /// the current question.
    /// </summary>
    private PlayerQuestionData playerQuesData;
    private Transform mTrans;
    /// <summary>
    /// Cleared as soon as an answer is chosen or the countdown expires, so a second click cannot
    /// send a second answer. Only HideResultShow and ClickNextBtn set it again. While it is true,
    /// UpdateCountTime also adds to costTimes.
    /// </summary>
    private bool canSelect = true;
    /// <summary>
    /// Cleared when a countdown reaches zero so UpdateCountTime submits only once per question;
    /// UpdateQuestion sets it again when a question is shown or fetched.
    /// </summary>
    private bool canCountTime = true;
    /// <summary>
    /// True while the all-server questions have not started for this view; UpdateTime skips
    /// countdown ticks while it stays true, which also covers the wait for the first fetch reply.
    /// </summary>
    private bool notBegin = true;
    /// <summary>
    /// Lets UpdateTime send the first question fetch once after the start time. It is cleared
    /// before the request goes out, so ticks during the pending request do not send another.
    /// </summary>
    private bool canFirstGetQuestion = true;
    //==============================================
    private FUIButton closeBtn;
    private FUILabel timeLabel;
    //==============================================
    private GameObject allServerPanel;
    private GameObject singleModepanel;
    /// <summary>
    /// Option button picked for the current question, or null when none is picked. ShowResult
    /// compares its name with the correct answer, and UpdateCountTime sends an empty answer when it
    /// is null at expiry.
    /// </summary>
    private GameObject currentSelect;
    private FUITexture roleTex;
    //奖励面板
    private GameObject currentLab;
    /// <summary>
    /// Option buttons in A, B, C, D order. Index i shows answerStrArr[i], so a question may carry
    /// at most four answers.
    /// </summary>
    private GameObject[] allSerelects = new GameObject[4];
    private GameObject[] singleSelects = new GameObject[4];
    private GameObject commonItem;
    private GameObject commonHead;
    private Transform getAwardCommon;
    /// <summary>
    /// Cup sprite sizes for ranks up to three: ranks 1 and 2 use 116 by 81, and rank 3 uses 98 by
    /// 81.
    /// </summary>
    private Vector2 cup_1_2 = new Vector2(116, 81);
    private Vector2 cup_3 = new Vector2(98, 81);
    /// <summary>
    /// Local positions that cleanAll moves the scroll views back to whenever a list is emptied,
    /// together with a zero clip offset.
    /// </summary>
    private Vector3 scoreAwardViewPos = new Vector3(40, 162, 0);
    private Vector3 rankAwardViewPos = new Vector3(40, 162, 0);
    private Vector3 rankSrollViewPos = new Vector3(38, 162, 0);
    //==============================================
    private GameObject allSer_tipsPanel;
    private GameObject allSer_endTipsObj;
    private GameObject allSer_preTipsObj;
    private FUILabel allSer_preTipsLabel;
    private FUILabel allSer_preTips;
    private FUILabel allSer_endTips;
    private GameObject allSer_questionPanel;
    private FUILabel allSer_question;
    private FUIButton allSer_A;
    private FUIButton allSer_B;
    private FUIButton allSer_C;
    private FUIButton allSer_D;
    private FUILabel allSer_round;
    private FUILabel allSer_rightCount;
    private FUILabel allSer_faultCount;
    private FUILabel allSer_rank;
    private FUILabel allSer_scores;
    private FUILabel allSer_costTime;
    private FUILabel allSer_ansTime;
    private UISprite allSer_ansProcess;
    private GameObject allSer_showRight;
    private GameObject allSer_showFault;
    private FUIButton allSer_scoreBtn;
    private FUIButton allSer_rankBtn;
    private FUILabel allSer_process;
    private GameObject allSer_red;
    //==============================================
    private GameObject single_tipsPanel;
    private GameObject single_questionPanel;
    private FUILabel single_question;
    private FUIButton single_A;
    private FUIButton single_B;
    private FUIButton single_C;
    private FUIButton single_D;
    private FUILabel single_rightCount;
    private FUILabel single_faultCount;
    private FUILabel single_playTimes;
    private FUILabel single_scores;
    private GameObject single_showRight;
    private GameObject single_showFault;
    private FUIButton single_scoreBtn;
    private FUIButton single_replayBtn;
    private FUIButton single_nextBtn;
    private FUILabel single_process;
    private GameObject single_red;
    //==============================================
    private GameObject scoreAwardTmp;
    private GameObject rankAwardTmp;
    private GameObject scoreBtnSelect;
    private FUIButton scoreBtnNoSelect;
    private GameObject rankBtnSelect;
    private FUIButton rankBtnNoSelect;
    private GameObject scoreAwardTipLabel;
    private FUILabel myScoreLabel;
    private GameObject rankTittle;
    private FUILabel myCostTimeLabel;
    private FUILabel myRankLabel;
    private FUILabel awardPanelTittleLabel;
    private FUIButton closeAwardBtn;
    private FUIScrollView scoreAwardView;
    private FUIScrollView rankAwardView;
    private Transform awardPanel;

    //==============================================
    private GameObject rankBtns;
    private Transform rankPanel;
    private GameObject rankTmp;
    private FUIButton closeRankBtn;
    private FUILabel rankScoreLabel;
    private FUILabel rankTimeLabel;
    private FUILabel rankRankLabel;
    private FUIScrollView rankSrollView;
    //==============================================
    protected override void Awake()
    {
        // Each node is found by its path under Content and each button's callback is wired here.
        // Renaming a node in the prefab leaves a null reference that later methods hit without
        // checking.
        base.Awake();
        mTrans = transform;
        closeBtn = mTrans.Find("Content/Close").GetComponent<FUIButton>();
        closeBtn.OnClickCallback = ClickCloseBtn;
        timeLabel = mTrans.Find("Content/timePanel/Label").GetComponent<FUILabel>();
        allServerPanel = mTrans.Find("Content/AllServerPanel").gameObject;
        singleModepanel = mTrans.Find("Content/singleModePanel").gameObject;
        roleTex = mTrans.Find("Content/roleTex").GetComponent<FUITexture>();
        // Shared templates come from ViewInfo.TransfDic rather than from this view's hierarchy:
        // the award item, the user head and the get-award popup shown after a claim.
        commonItem = ViewInfo.TransfDic["Item"].gameObject;
        commonHead = ViewInfo.TransfDic["Head"].gameObject;
        getAwardCommon = ViewInfo.TransfDic["GetAwardView"];
        //=====================单人===================

        single_tipsPanel = mTrans.Find("Content/singleModePanel/tipsPanel").gameObject;
        single_questionPanel = mTrans.Find("Content/singleModePanel/questionPanel").gameObject;
        single_question = mTrans.Find("Content/singleModePanel/questionPanel/question").GetComponent<FUILabel>();
        // Each option is stored both in its own field and in singleSelects so UpdateQuestion can
        // loop over them. The GameObject names A to D are also the answer codes sent to the server
        // and the sprite names used for results.
        single_A = mTrans.Find("Content/singleModePanel/questionPanel/selections/A").GetComponent<FUIButton>(); singleSelects[0] = single_A.gameObject;
        single_B = mTrans.Find("Content/singleModePanel/questionPanel/selections/B").GetComponent<FUIButton>(); singleSelects[1] = single_B.gameObject;
        single_C = mTrans.Find("Content/singleModePanel/questionPanel/selections/C").GetComponent<FUIButton>(); singleSelects[2] = single_C.gameObject;
        single_D = mTrans.Find("Content/singleModePanel/questionPanel/selections/D").GetComponent<FUIButton>(); singleSelects[3] = single_D.gameObject;
        // Both modes share SelectBtnClick, which reads playerQuesData.mode rather than checking
        // which panel was clicked.
        single_A.OnClickCallback = SelectBtnClick;
        single_B.OnClickCallback = SelectBtnClick;
        single_C.OnClickCallback = SelectBtnClick;
        single_D.OnClickCallback = SelectBtnClick;
        single_rightCount = mTrans.Find("Content/singleModePanel/answerInfo/right/value").GetComponent<FUILabel>();
        single_faultCount = mTrans.Find("Content/singleModePanel/answerInfo/fault/value").GetComponent<FUILabel>();
        single_playTimes = mTrans.Find("Content/singleModePanel/answerInfo/playTimes/value").GetComponent<FUILabel>();
        single_scores = mTrans.Find("Content/singleModePanel/answerInfo/tottalScore/value").GetComponent<FUILabel>();
        single_showRight = mTrans.Find("Content/singleModePanel/result/right").gameObject;
        single_showFault = mTrans.Find("Content/singleModePanel/result/fault").gameObject;
        single_scoreBtn = mTrans.Find("Content/singleModePanel/scoreAward").GetComponent<FUIButton>(); single_scoreBtn.OnClickCallback = ClickScoreAward;
        single_replayBtn = mTrans.Find("Content/singleModePanel/replayBtn").GetComponent<FUIButton>(); single_replayBtn.OnClickCallback = ClickReplayBtn;
        single_nextBtn = mTrans.Find("Content/singleModePanel/nextBtn").GetComponent<FUIButton>(); single_nextBtn.OnClickCallback = ClickNextBtn;
        single_process = mTrans.Find("Content/singleModePanel/answerInfo/process/value").GetComponent<FUILabel>();
        single_red = mTrans.Find("Content/singleModePanel/scoreAward/red").gameObject;
        //==================所有服===================
        allSer_tipsPanel = mTrans.Find("Content/AllServerPanel/tipsPanel").gameObject;
        allSer_endTipsObj = mTrans.Find("Content/AllServerPanel/tipsPanel/endTips").gameObject;
        allSer_preTipsObj = mTrans.Find("Content/AllServerPanel/tipsPanel/previewTips").gameObject;
        allSer_preTipsLabel = mTrans.Find("Content/AllServerPanel/tipsPanel/previewTips/label").GetComponent<FUILabel>();
        allSer_preTips = mTrans.Find("Content/AllServerPanel/tipsPanel/previewTips/tips").GetComponent<FUILabel>();
        allSer_endTips = mTrans.Find("Content/AllServerPanel/tipsPanel/endTips/tips").GetComponent<FUILabel>();
        allSer_questionPanel = mTrans.Find("Content/AllServerPanel/questionPanel").gameObject;
        allSer_question = mTrans.Find("Content/AllServerPanel/questionPanel/question").GetComponent<FUILabel>();
        // The same A to D names are searched for again in UpdateQuestion when a saved all-server
        // answer is restored, so the child names must match the stored answer strings.
        allSer_A = mTrans.Find("Content/AllServerPanel/questionPanel/selections/A").GetComponent<FUIButton>(); allSerelects[0] = allSer_A.gameObject;
        allSer_B = mTrans.Find("Content/AllServerPanel/questionPanel/selections/B").GetComponent<FUIButton>(); allSerelects[1] = allSer_B.gameObject;
        allSer_C = mTrans.Find("Content/AllServerPanel/questionPanel/selections/C").GetComponent<FUIButton>(); allSerelects[2] = allSer_C.gameObject;
        allSer_D = mTrans.Find("Content/AllServerPanel/questionPanel/selections/D").GetComponent<FUIButton>(); allSerelects[3] = allSer_D.gameObject;
        allSer_A.OnClickCallback = SelectBtnClick;
        allSer_B.OnClickCallback = SelectBtnClick;
        allSer_C.OnClickCallback = SelectBtnClick;
        allSer_D.OnClickCallback = SelectBtnClick;
        allSer_round = mTrans.Find("Content/AllServerPanel/round/value").GetComponent<FUILabel>();
        allSer_rightCount = mTrans.Find("Content/AllServerPanel/answerInfo/right/value").GetComponent<FUILabel>();
        allSer_faultCount = mTrans.Find("Content/AllServerPanel/answerInfo/fault/value").GetComponent<FUILabel>();
        allSer_scores = mTrans.Find("Content/AllServerPanel/answerInfo/tottalScore/value").GetComponent<FUILabel>();
        allSer_rank = mTrans.Find("Content/AllServerPanel/answerInfo/rank/value").GetComponent<FUILabel>();
        allSer_costTime = mTrans.Find("Content/AllServerPanel/answerInfo/costTime/value").GetComponent<FUILabel>();
        allSer_ansTime = mTrans.Find("Content/AllServerPanel/questionPanel/time/time").GetComponent<FUILabel>();
        allSer_ansProcess = mTrans.Find("Content/AllServerPanel/questionPanel/time/process").GetComponent<UISprite>();
        allSer_showRight = mTrans.Find("Content/AllServerPanel/result/right").gameObject;
        allSer_showFault = mTrans.Find("Content/AllServerPanel/result/fault").gameObject;
        allSer_scoreBtn = mTrans.Find("Content/AllServerPanel/scoreAward").GetComponent<FUIButton>(); allSer_scoreBtn.OnClickCallback = ClickScoreAward;
        allSer_rankBtn = mTrans.Find("Content/AllServerPanel/rank").GetComponent<FUIButton>(); allSer_rankBtn.OnClickCallback = ClickRankBtn;
        allSer_process = mTrans.Find("Content/AllServerPanel/answerInfo/process/value").GetComponent<FUILabel>();
        allSer_red = mTrans.Find("Content/AllServerPanel/scoreAward/red").gameObject;
        //=======================奖励界面==================
        awardPanel = mTrans.Find("Content/AwardPanel");
        scoreAwardTmp = mTrans.Find("Content/AwardPanel/scoreAwardTmp").gameObject;
        rankAwardTmp = mTrans.Find("Content/AwardPanel/rankAwardTmp").gameObject;
        scoreBtnSelect = mTrans.Find("Content/AwardPanel/btns/scroeBtn/select").gameObject;
        // Only the unselected tab buttons are clickable; ChangeLabBtn and InitAwardPanel tell the
        // tabs apart by comparing the clicked object with these two.
        scoreBtnNoSelect = mTrans.Find("Content/AwardPanel/btns/scroeBtn/noSelect").GetComponent<FUIButton>(); scoreBtnNoSelect.OnClickCallback = ClickLabBtn;
        rankBtns = mTrans.Find("Content/AwardPanel/btns/rankBtn").gameObject;
        rankBtnSelect = mTrans.Find("Content/AwardPanel/btns/rankBtn/select").gameObject;
        rankBtnNoSelect = mTrans.Find("Content/AwardPanel/btns/rankBtn/noSelect").GetComponent<FUIButton>(); rankBtnNoSelect.OnClickCallback = ClickLabBtn;

        scoreAwardTipLabel = mTrans.Find("Content/AwardPanel/scoreAwardTipLabel").gameObject;
        myScoreLabel = mTrans.Find("Content/AwardPanel/score/value").GetComponent<FUILabel>();
        rankTittle = mTrans.Find("Content/AwardPanel/rankTittle").gameObject;
        myCostTimeLabel = mTrans.Find("Content/AwardPanel/rankTittle/time/value").GetComponent<FUILabel>();
        myRankLabel = mTrans.Find("Content/AwardPanel/rankTittle/rank/value").GetComponent<FUILabel>();

        scoreAwardView = mTrans.Find("Content/AwardPanel/scoreAwardPanel").GetComponent<FUIScrollView>();
        rankAwardView = mTrans.Find("Content/AwardPanel/rankAwardPanel").GetComponent<FUIScrollView>();

        awardPanelTittleLabel = mTrans.Find("Content/AwardPanel/tittle/label").GetComponent<FUILabel>();
        closeAwardBtn = mTrans.Find("Content/AwardPanel/Close").GetComponent<FUIButton>(); closeAwardBtn.OnClickCallback = CloseAwardPanel;
        //=====================排行榜界面====================
        rankPanel = mTrans.Find("Content/RankPanel");
        rankTmp = mTrans.Find("Content/RankPanel/rankAwardTmp").gameObject;
        closeRankBtn = mTrans.Find("Content/RankPanel/Close").GetComponent<FUIButton>(); closeRankBtn.OnClickCallback = CloseRankPanel;
        rankScoreLabel = mTrans.Find("Content/RankPanel/score/value").GetComponent<FUILabel>();
        rankTimeLabel = mTrans.Find("Content/RankPanel/time/value").GetComponent<FUILabel>();
        rankRankLabel = mTrans.Find("Content/RankPanel/rank/value").GetComponent<FUILabel>();
        rankSrollView = mTrans.Find("Content/RankPanel/panel").GetComponent<FUIScrollView>();

        // The view finishes manually: Finish is called from the role texture load callback in
        // Start and from each award icon's load callback in InitstanceObj.
        SetManuallyFinish();
		UIPanel mPanel = gameObject.GetComponent<UIPanel>();
		// The panel stays invisible until Start, which shows it either at once or after
		// AsyncCombiner completes.
		if(mPanel)mPanel.AlphaVisible = false;
		// Pointing CloseCallBack at ClickCloseBtn makes the base close path dispatch the same
		// events as the close button.
		CloseCallBack = ClickCloseBtn;
    }
    protected override void Start()
    {
		// When an AsyncCombiner exists, the panel is shown only in its completion call, so it
		// appears together with the combined load.
		if(AsyncCombiner != null)
		{
			AsyncCombiner.AddCompletionCall(() => {
				UIPanel mPanel = gameObject.GetComponent<UIPanel>();
				mPanel.AlphaVisible = true;
			});
		}
		else
		{
			UIPanel mPanel = gameObject.GetComponent<UIPanel>();
			mPanel.AlphaVisible = true;
		}
        base.Start();
        // ShowArgs[0] must be a PlayerQuestionData; with any other value the as cast yields null
        // and InitView fails on its first field access.
        playerQuesData = ShowArgs[0] as PlayerQuestionData;
        roleTex.load("Common/athena", () =>
        {
            Finish();
        },true);
        // The scroll events are registered before InitView and before any reLoad, so the first
        // list build already reaches the item callbacks.
        rankSrollView.AddEvent(eFUIScrollViewEvent.Init, InitRankPanelItem);
        rankSrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateRankPanelItem);
        scoreAwardView.AddEvent(eFUIScrollViewEvent.Init, InitAwardPanelScoreItem);
        scoreAwardView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateAwardPanelScoreItem);
        rankAwardView.AddEvent(eFUIScrollViewEvent.Init, InitAwardPanelRankItem);
        rankAwardView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateAwardPanelRankItem);
        InitView();
        // UpdateTime runs once right away, and HasRewardCanGet then marks claimable score awards
        // and sets the red dot.
        StartUpdateTime();
        HasRewardCanGet();
    }
    /// <summary>
    /// Calls UpdateTime once so the labels are filled without waiting for the first interval. It
    /// then registers UpdateTime with SetTimeout only if it is not registered yet, so a second call
    /// does not double the ticks.
    /// </summary>
    private void StartUpdateTime()
    {
        UpdateTime();
        if(!SetTimeout.contains(UpdateTime))
            SetTimeout.add(1f, UpdateTime, false, true);
    }
    /// <summary>
    /// Shows only the panel for the current mode. In all-server mode, a start time that has already
    /// passed marks the quiz as begun and clears canFirstGetQuestion so UpdateTime does not fetch
    /// again; questions are fetched if none are held, and an empty reply means the round has not
    /// opened yet or is over. Before the start time the waiting view is shown, and UpdateTime
    /// fetches the questions later. Single mode goes straight to UpdateQuestion, which fetches if
    /// needed.
    /// </summary>
    private void InitView()
    {
        allServerPanel.SetActive(playerQuesData.mode == QuestionMode.AllServerMode);
        singleModepanel.SetActive(playerQuesData.mode == QuestionMode.SingleMode);
        if (playerQuesData.mode == QuestionMode.AllServerMode)
        {
            long nowTime = STime.getNowUnixTime();
            // The check is strict: when now equals beginAnswerTime, the waiting view is shown
            // first, and UpdateTime's "less than or equal" check starts the round on its next
            // tick.
            if (nowTime > playerQuesData.beginAnswerTime)
            {
                notBegin = false;
                canFirstGetQuestion = false;
                if (playerQuesData.questionDatas.Count == 0)
                {
                    GameNetBase.getNet<QuestionNet>().GetQuestionInfo(playerQuesData.actData.id, playerQuesData.mode, () =>
                    {
                        // Checked again after the request because the server may still return no
                        // questions.
                        if (playerQuesData.questionDatas.Count == 0)
                        {
                            ShowAllSerNotBeginOrOverView();
                            return;
                        }
                        int questionIndex = playerQuesData.questionDatas[0].questionIndex;
                        // costTimes comes with the data, so the time already spent is shown before
                        // the first countdown tick.
                        allSer_costTime.text = QuestionModel.inst.TransformTimeHMS(playerQuesData.costTimes);
                        UpdateQuestion(allSer_question, allSerelects, allSer_showRight, allSer_showFault);
                    });
                }
                else
                {
                    int questionIndex = playerQuesData.questionDatas[0].questionIndex;
                    allSer_costTime.text = QuestionModel.inst.TransformTimeHMS(playerQuesData.costTimes);
                    UpdateQuestion(allSer_question, allSerelects, allSer_showRight, allSer_showFault);
                }
            }
            else
            {
                ShowAllSerNotBeginOrOverView();
            }
        }
        else
        {
            UpdateQuestion(single_question, singleSelects, single_showRight, single_showFault);
        }
    }
    /// <summary>
    /// A round start before the activity end (startTime + operationTime) means a round is still
    /// due; otherwise the activity is over. For example, with startTime 0 and operationTime 3600, a
    /// beginAnswerTime of 1800 shows the waiting view and 4000 shows the end view.
    /// </summary>
    private void ShowAllSerNotBeginOrOverView()
    {
        if(playerQuesData.beginAnswerTime < playerQuesData.actData.startTime+playerQuesData.actData.operationTime)
            ShowAllSerNotBeginView();
        else
            ShowAllSerOverView();
    }
    private void ShowAllSerNotBeginView()
    {
        // Hides the progress row and sets notBegin and canFirstGetQuestion back to true, so
        // UpdateTime fetches the questions once beginAnswerTime arrives.
        allSer_process.transform.parent.gameObject.SetActive(false);
        notBegin = true;
        canFirstGetQuestion = true;
        UpdateLabel();
        allSer_questionPanel.SetActive(false);
        allSer_preTipsObj.SetActive(true);
        allSer_endTipsObj.SetActive(false);
        allSer_showRight.SetActive(false);
        allSer_showFault.SetActive(false);
        DateTime d = STime.ConvertLongDateTime(playerQuesData.beginAnswerTime);
        // Pads each date part to two digits: month 3 becomes "03" and 12 stays "12". The five
        // parts fill the Question_beginAnswerTips3 text.
        string tempMonth = d.Month < 10 ? "0" + d.Month : d.Month.ToString();
        string tempDay = d.Day < 10 ? "0" + d.Day : d.Day.ToString();
        string tempHour = d.Hour < 10 ? "0" + d.Hour : d.Hour.ToString();
        string tempMinute = d.Minute < 10 ? "0" + d.Minute : d.Minute.ToString();
        string tempSecond = d.Second < 10 ? "0" + d.Second : d.Second.ToString();
        // Round 1 gets one lead-in text, and every later round gets the other.
        if (playerQuesData.round == 1)
            allSer_preTipsLabel.text = Lang.get("Question_beginAnswerTips1");
        else
            allSer_preTipsLabel.text = Lang.get("Question_beginAnswerTips2");
        allSer_preTips.text = Lang.get("Question_beginAnswerTips3", tempMonth, tempDay, tempHour, tempMinute,tempSecond);
    }
    private void ShowAllSerOverView()
    {
        allSer_process.transform.parent.gameObject.SetActive(false);
        UpdateLabel();
        allSer_questionPanel.SetActive(false);
        allSer_preTipsObj.SetActive(false);
        allSer_endTipsObj.SetActive(true);
        allSer_showFault.SetActive(false);
        allSer_showRight.SetActive(false);
        // Shows the round counter as full, for example 3/3 when tottalRound is 3, replacing the
        // round/tottalRound text that UpdateLabel has just set.
        allSer_round.text = playerQuesData.tottalRound + "/" + playerQuesData.tottalRound;
    }
    /// <summary>
    /// Resets the option buttons, the result marks and the next button, then shows the current
    /// question. With no question held, it fetches from the server and calls itself again once data
    /// arrives; an empty reply shows the single-mode end view or the all-server waiting or end
    /// view. In all-server mode the current question is the head of questionDatas; in single mode
    /// it is the first one with state 0. UpdateLabel runs on both paths.
    /// </summary>
    private void UpdateQuestion(FUILabel questionDesTxt, GameObject[] selects, GameObject showRight, GameObject showFault)
    {
        single_nextBtn.gameObject.SetActive(false);
        if (playerQuesData.mode == QuestionMode.SingleMode)
            ShowSingleModeOverView(false);
        showRight.SetActive(false);
        showFault.SetActive(false);
        // Every option is hidden and unflagged first, so when a question has fewer answers than
        // buttons, the extra buttons stay hidden.
        for (int i = 0; i < selects.Length; i++)
        {
            selects[i].transform.Find("flag").gameObject.SetActive(false);
            selects[i].SetActive(false);
        }
        if (playerQuesData.questionDatas.Count == 0)
        {
			// The nested call happens only when the reply holds questions, so an empty reply
			// cannot cause a loop.
			GameNetBase.getNet<QuestionNet>().GetQuestionInfo(playerQuesData.actData.id, playerQuesData.mode, () =>
			{
                if (playerQuesData.questionDatas.Count == 0)
                {
                    if(playerQuesData.mode == QuestionMode.SingleMode)
                    {
                        ShowSingleModeOverView(true);
                    }
                    else
                    {
                        ShowAllSerNotBeginOrOverView();
                    }
                }
                else
                {
                    UpdateQuestion(questionDesTxt, selects, showRight, showFault);
                }
				// Re-enables the countdown after the fetch, whatever the reply held.
				canCountTime = true;
            });
        }
        else
        {
            QuestionData data = null;
            if (playerQuesData.mode == QuestionMode.AllServerMode)
            {
                data = playerQuesData.questionDatas[0];
            }
            else
            {
                // Single mode skips questions whose state is not 0. If none has state 0, data
                // stays null and no question text or option is filled.
                for (int i = 0; i < playerQuesData.questionDatas.Count; i++)
                {
                    if (playerQuesData.questionDatas[i].state == 0)
                    {
                        data = playerQuesData.questionDatas[i];
                        break;
                    }
                }
            }
            if (data!=null)
            {
                // The title fills Question_tittle with the question number, the question text and
                // the score for a right answer.
                questionDesTxt.text = Lang.get("Question_tittle",data.questionIndex.ToString(), data.questionDes, playerQuesData.rightScore.ToString());
                if(playerQuesData.mode == QuestionMode.AllServerMode)
                {
                    allSer_process.transform.parent.gameObject.SetActive(true);
                    // Progress reads as question number over total, for example 4/10.
                    allSer_process.text = data.questionIndex + "/" + playerQuesData.tottalQuestionCount;
                }
                else
                    single_process.text = data.questionIndex + "/" + playerQuesData.tottalQuestionCount;
                for (int i = 0; i < data.answerStrArr.Length; i++)
                {
                    selects[i].SetActive(true);
                    selects[i].transform.Find("des").GetComponent<FUILabel>().text = data.answerStrArr[i];
                }
            }
            
            if (playerQuesData.mode == QuestionMode.AllServerMode)
            {
                ShowAllSerModeQuestion(true);
                // When the saved all-server answer belongs to this same question, the view was
                // opened again after answering. Selection stays locked, currentSelect is restored
                // from the saved button name and that option's flag is shown, so at expiry the
                // countdown goes to SelectAnswerCallBack instead of sending an empty answer.
                if(QuestionModel.inst.allSerAnswerData!=null&&
                    QuestionModel.inst.allSerAnswerData.questionIndex== data.questionIndex)
                {
                    currentSelect = mTrans.Find("Content/AllServerPanel/questionPanel/selections/"+QuestionModel.inst.allSerAnswerData.myAnswer).gameObject;
                    canSelect = false;
                    for (int i = 0; i < selects.Length; i++)
                    {
                        if (selects[i].name == QuestionModel.inst.allSerAnswerData.myAnswer)
                        {
                            selects[i].transform.Find("flag").gameObject.SetActive(true);
                            break;
                        }
                    }
                }
            }
            // Re-arms the countdown for the question just shown, after an expiry cleared it.
            canCountTime = true;
        }
        UpdateLabel();
    }
    /// <summary>
    /// With isOver true, the tips and the replay button are shown and the question panel is hidden;
    /// with false it is the other way round.
    /// </summary>
    private void ShowSingleModeOverView(bool isOver)
    {
        single_replayBtn.gameObject.SetActive(isOver);
        single_tipsPanel.SetActive(isOver);
        single_questionPanel.SetActive(!isOver);
    }
    /// <summary>
    /// With isShow true, shows the question panel and hides both the start tips and the end tips.
    /// </summary>
    private void ShowAllSerModeQuestion(bool isShow)
    {
        allSer_questionPanel.SetActive(isShow);
        allSer_preTipsObj.SetActive(!isShow);
        allSer_endTipsObj.SetActive(!isShow);
    }
    /// <summary>
    /// Called on each SetTimeout tick. Once the activity end (startTime + operationTime) has
    /// passed, it shows the over text and unregisters itself, so nothing below runs again. In
    /// all-server mode, while a round is still due, it either starts the round, ticks the countdown
    /// or keeps the waiting view up.
    /// </summary>
    private void UpdateTime()
    {
        long nowTime = STime.getNowUnixTime();
        long overTime = playerQuesData.actData.startTime + playerQuesData.actData.operationTime;
        if (nowTime < overTime)
            timeLabel.text = Lang.get("Event_end_time") + STime.TimeFormatConversion(Utils.UnixTimeToDateTime(overTime), "yyyy-MM-dd HH:mm");
        else
        {
            timeLabel.text = Lang.get("Question_actOver");
            SetTimeout.remove(UpdateTime);
            return;
        }
        if (playerQuesData.mode == QuestionMode.AllServerMode)
        {
            if(playerQuesData.beginAnswerTime < playerQuesData.actData.startTime+playerQuesData.actData.operationTime)
            {
                if (playerQuesData.beginAnswerTime <= nowTime)
                {
                    // First tick at or after the start with nothing loaded: it fetches once, then
                    // shows the question and starts counting. notBegin stays true until the reply,
                    // so the last branch returns early during the wait.
                    if(playerQuesData.questionDatas.Count==0&&notBegin&&canFirstGetQuestion)
                    {
                        canFirstGetQuestion = false;
                        GameNetBase.getNet<QuestionNet>().GetQuestionInfo(playerQuesData.actData.id, playerQuesData.mode, () =>
                        {
                            UpdateQuestion(allSer_question, allSerelects, allSer_showRight, allSer_showFault);
                            UpdateCountTime();
                            notBegin = false;
                        });
                    }
                    else if (playerQuesData.questionDatas.Count > 0 && notBegin && canFirstGetQuestion)
                    {
                        UpdateQuestion(allSer_question, allSerelects, allSer_showRight, allSer_showFault);
                        UpdateCountTime();
                        canFirstGetQuestion = false;
                        notBegin = false;
                    }
                    else
                    {
                        // Still waiting for the first reply, so the countdown does not tick yet.
                        if (notBegin) return;
                        UpdateCountTime();
                    }
                }
                else
                {
                    // The waiting view is rebuilt only when it is not already showing, so it is
                    // not redone on every tick.
                    if (!allSer_preTipsObj.activeSelf)
                        ShowAllSerNotBeginView();
                }
            }
        }
    }
    /// <summary>
    /// Counts down the current all-server question from its beginAnswerTime plus answerTime. For
    /// example, beginAnswerTime 1000, answerTime 20 and a current time of 1005 give 15 seconds left
    /// and a bar fill of 0.75. While no answer is chosen, each tick also adds one to costTimes. At
    /// zero or below it locks selection and counting, then either sends an empty answer or, if an
    /// answer was already sent, goes straight to the result.
    /// </summary>
    private void UpdateCountTime()
    {
        if (!canCountTime) return;
        if (playerQuesData.questionDatas.Count == 0) return;
        long beginAnswerTime = playerQuesData.questionDatas[0].beginAnswerTime;
        long overTime = beginAnswerTime + playerQuesData.answerTime - STime.getNowUnixTime();
        if (overTime > 0)
        {
            if (canSelect)
            {
                playerQuesData.costTimes++;
                allSer_costTime.text = QuestionModel.inst.TransformTimeHMS(playerQuesData.costTimes);
            }
            allSer_ansTime.text = overTime.ToString();
            allSer_ansProcess.fillAmount = overTime / (float)playerQuesData.answerTime;
        }
        else
        {
            canSelect = false;
            canCountTime = false;
            allSer_ansTime.text = "0";
            allSer_ansProcess.fillAmount = 0f / playerQuesData.answerTime;
            // An answer chosen earlier was already sent by SelectBtnClick, whose all-server reply
            // does nothing, so in this mode the result is only shown here at expiry.
            if (currentSelect == null)
                SendNoSelect();
            else
                SelectAnswerCallBack();
        }
    }
    /// <summary>
    /// Switches the award panel tab. A click on the tab that is already open does nothing, so its
    /// list is not rebuilt.
    /// </summary>
    private void ClickLabBtn(GameObject obj)
    {
        if (currentLab == obj)return;
        currentLab = obj;
        ChangeLabBtn(obj);
        InitAwardPanel(obj);
    }
    /// <summary>
    /// Sets the title and swaps the select and noSelect states of the two tab buttons; any other
    /// object changes nothing.
    /// </summary>
    private void ChangeLabBtn(GameObject obj)
    {
        if(obj== scoreBtnNoSelect.gameObject)
        {
            awardPanelTittleLabel.text = Lang.get("Question_scoreAwardTittle");
            scoreBtnNoSelect.gameObject.SetActive(false);
            scoreBtnSelect.SetActive(true);
            rankBtnNoSelect.gameObject.SetActive(true);
            rankBtnSelect.SetActive(false);
        }
        else if(obj == rankBtnNoSelect.gameObject)
        {
            awardPanelTittleLabel.text = Lang.get("Question_rankAwardTittle");
            scoreBtnNoSelect.gameObject.SetActive(true);
            scoreBtnSelect.SetActive(false);
            rankBtnNoSelect.gameObject.SetActive(false);
            rankBtnSelect.SetActive(true);
        }
    }
    /// <summary>
    /// Empties both award lists and restores their scroll positions before hiding the panel, and
    /// clears currentLab so the next ClickLabBtn reloads even the same tab. The panel is hidden by
    /// scaling it to zero, not by deactivating it.
    /// </summary>
    private void CloseAwardPanel(GameObject obj)
    {
        cleanAll(scoreAwardView, Vector2.zero, scoreAwardViewPos);
        cleanAll(rankAwardView, Vector2.zero, rankAwardViewPos);
        currentLab = null;
        scoreAwardView.gameObject.SetActive(false);
        rankAwardView.gameObject.SetActive(false);
        awardPanel.localScale = Vector3.zero;
    }
    /// <summary>
    /// Empties the ranking list and restores its scroll position, then hides the panel by scaling
    /// it to zero.
    /// </summary>
    private void CloseRankPanel(GameObject obj)
    {
        cleanAll(rankSrollView, Vector2.zero, rankSrollViewPos);
        rankPanel.localScale = Vector3.zero;
    }
    /// <summary>
    /// 初始化奖励中积分奖励的每一条
    /// </summary>
    /// <param name="args"></param>
    private void InitAwardPanelScoreItem(params object[] args)
    {
        // args[0] is the list index. A new row is cloned from scoreAwardTmp, filled, and stored in
        // scoreAwardView.nodeList[index] so the scroll view can reuse it.
        int index = (int)args[0];
        QuestionScoreAward qsa = playerQuesData.scoreAwards[index];
        GameObject award = Utils.addChild(scoreAwardTmp, scoreAwardView.transform);
        award.SetActive(true);
        Transform awardTran = award.transform;
        awardTran.Find("score/value").GetComponent<FUILabel>().text = qsa.score.ToString();
        // The claim button comes back from SetScoreAwardBtnState, and its callback claims through
        // QuestionNet.GetAward. On success the award is set to state 2, the red dot is recomputed,
        // the list is sorted and rebuilt, and the popup lists what was granted. The state is
        // changed through the captured index before sorting reorders the list.
        SetScoreAwardBtnState(awardTran,qsa.state,qsa.score).OnClickCallback = (o) =>
        {
            GameNetBase.getNet<QuestionNet>().GetAward(playerQuesData.actData.id, qsa.score, () =>
            {
                playerQuesData.scoreAwards[index].state = 2;
                HasRewardCanGet();
                QuestionModel.inst.SortAwards(playerQuesData.scoreAwards);
                UpdateScoreAwardView();
				List<AwardData> awardList = new List<AwardData>();
				for(int i = 0;i<qsa.awardDatas.Length;i++)
				{
					awardList.Add(qsa.awardDatas[i]);
				}
				CommonGetAwardView GetAwardView = GetWidgets<CommonGetAwardView>(getAwardCommon,transform);
				GetAwardView.ShowAwards(awardList);
            });
        };
        UIGrid awardGrid = awardTran.Find("panel/grid").GetComponent<UIGrid>();
        // Award icons are added under the row's grid without clearing it first, because this row
        // is newly cloned.
        for (int i = 0; i < qsa.awardDatas.Length; i++)
        {
            GameObject awardItem = NGUITools.AddChild(awardGrid.gameObject, commonItem);
            awardItem.transform.localScale = Vector3.one;
            awardItem.transform.localPosition = Vector3.zero;
            InitstanceObj(awardItem, qsa.awardDatas[i]);
        }
        scoreAwardView.nodeList[index] =award;
    }
    /// <summary>
    /// Empties the list and rebuilds it with the current count, so the rows show the sorted order
    /// and the claimed states.
    /// </summary>
    private void UpdateScoreAwardView()
    {
        cleanAll(scoreAwardView, Vector2.zero, scoreAwardViewPos);
        scoreAwardView.reLoad(playerQuesData.scoreAwards.Count);
    }
    /// <summary>
    /// 更新积分奖励的每一条
    /// </summary>
    private void UpdateAwardPanelScoreItem(params object[] args)
    {
        // args[1] is an existing row now shown for index args[0]. Its score, claim callback and
        // icons are all rewritten for the award at this index.
        int index = (int)args[0];
        GameObject obj = (GameObject)args[1];
        QuestionScoreAward qsa = playerQuesData.scoreAwards[index];
        Transform awardTran = obj.transform;
        awardTran.Find("score/value").GetComponent<FUILabel>().text = qsa.score.ToString();
        // Setting OnClickCallback replaces the callback left from the row's previous award, so a
        // click claims the award now at this index.
        SetScoreAwardBtnState(awardTran, qsa.state,qsa.score).OnClickCallback = (o) =>
         {
             GameNetBase.getNet<QuestionNet>().GetAward(playerQuesData.actData.id, qsa.score, () =>
             {
                 playerQuesData.scoreAwards[index].state = 2;
                 HasRewardCanGet();
                 QuestionModel.inst.SortAwards(playerQuesData.scoreAwards);
                 UpdateScoreAwardView();
				 List<AwardData> awardList = new List<AwardData>();
				 for(int i = 0;i<qsa.awardDatas.Length;i++)
				 {
				 	awardList.Add(qsa.awardDatas[i]);
				 }
				 CommonGetAwardView GetAwardView = GetWidgets<CommonGetAwardView>(getAwardCommon,transform);
				 GetAwardView.ShowAwards(awardList);
			});
         };
        UIGrid awardGrid = awardTran.Find("panel/grid").GetComponent<UIGrid>();
        // Old icons are removed first; otherwise a reused row would keep the previous award's
        // items.
        Utils.clearChild(awardGrid.transform);
        for (int i = 0; i < qsa.awardDatas.Length; i++)
        {
            GameObject awardItem = NGUITools.AddChild(awardGrid.gameObject, commonItem);
            awardItem.transform.localScale = Vector3.one;
            awardItem.transform.localPosition = Vector3.zero;
            InitstanceObj(awardItem, qsa.awardDatas[i]);
            awardGrid.repositionNow = true;
        }
    }
    /// <summary>
    /// 初始化奖励中排名奖励的每一条
    /// </summary>
    /// <param name="args"></param>
    private void InitAwardPanelRankItem(params object[] args)
    {
        // Rows for ranks up to three show a cup sprite named after the rank, with the number over
        // it; other ranks show only the number. Rank 3 uses the smaller cup size.
        int index = (int)args[0];
        QuestionRankAward qsa = playerQuesData.rankAwards[index];
        GameObject award = Utils.addChild(rankAwardTmp, rankAwardView.transform);
        award.SetActive(true);
        Transform awardTran = award.transform;
        Transform rankSprite = awardTran.Find("rank/rankNumAndSprite");
        Transform rank = awardTran.Find("rank/rankNum");
        if (qsa.rank <= 3)
        {
            rankSprite.gameObject.SetActive(true);
            rank.gameObject.SetActive(false);
            UISprite sprite = rankSprite.Find("sprite").GetComponent<UISprite>();
            sprite.spriteName = qsa.rank.ToString();
            rankSprite.Find("rankNum").GetComponent<FUILabel>().text = qsa.rank.ToString();
            if (qsa.rank == 3)
            {
                sprite.width = (int)cup_3.x;
                sprite.height = (int)cup_3.y;
            }
            else
            {
                sprite.width = (int)cup_1_2.x;
                sprite.height = (int)cup_1_2.y;
            }
        }
        else
        {
            rankSprite.gameObject.SetActive(false);
            rank.gameObject.SetActive(true);
            rank.GetComponent<FUILabel>().text = qsa.rank.ToString();
        }
            // Icons are added without clearing, which is enough for a newly cloned row.
            UIGrid awardGrid = awardTran.Find("panel/grid").GetComponent<UIGrid>();
        for (int i = 0; i < qsa.awardDatas.Length; i++)
        {
            GameObject awardItem = NGUITools.AddChild(awardGrid.gameObject, commonItem);
            awardItem.transform.localScale = Vector3.one;
            awardItem.transform.localPosition = Vector3.zero;
            InitstanceObj(awardItem, qsa.awardDatas[i]);
            awardGrid.repositionNow = true;
        }
        rankAwardView.nodeList[index] = award;
    }
    /// <summary>
    /// 更新排名奖励的每一条
    /// </summary>
    private void UpdateAwardPanelRankItem(params object[] args)
    {
        // Fills a reused row the same way as InitAwardPanelRankItem. The cup and the plain number
        // are both toggled each time, because the row may have shown the other kind before.
        int index = (int)args[0];
        GameObject obj = (GameObject)args[1];
        QuestionRankAward qsa = playerQuesData.rankAwards[index];
        Transform awardTran = obj.transform;
        Transform rankSprite = awardTran.Find("rank/rankNumAndSprite");
        Transform rank = awardTran.Find("rank/rankNum");
        if (qsa.rank <= 3)
        {
            rankSprite.gameObject.SetActive(true);
            rank.gameObject.SetActive(false);
            UISprite sprite = rankSprite.Find("sprite").GetComponent<UISprite>();
            sprite.spriteName = qsa.rank.ToString();
            rankSprite.Find("rankNum").GetComponent<FUILabel>().text = qsa.rank.ToString();
            if (qsa.rank == 3)
            {
                sprite.width = (int)cup_3.x;
                sprite.height = (int)cup_3.y;
            }
            else
            {
                sprite.width = (int)cup_1_2.x;
                sprite.height = (int)cup_1_2.y;
            }
        }
        else
        {
            rankSprite.gameObject.SetActive(false);
            rank.gameObject.SetActive(true);
            rank.GetComponent<FUILabel>().text = qsa.rank.ToString();
        }
        UIGrid awardGrid = awardTran.Find("panel/grid").GetComponent<UIGrid>();
        // Removes the previous award's icons from the reused row before adding the current ones.
        Utils.clearChild(awardGrid.transform);
        for (int i = 0; i < qsa.awardDatas.Length; i++)
        {
            GameObject awardItem = NGUITools.AddChild(awardGrid.gameObject, commonItem);
            awardItem.transform.localScale = Vector3.one;
            awardItem.transform.localPosition = Vector3.zero;
            InitstanceObj(awardItem, qsa.awardDatas[i]);
            awardGrid.repositionNow = true;
        }
    }
    /// <summary>
    /// Fills the award panel for the given tab; the rank tab exists only in all-server mode. Either
    /// tab empties its list first, reloads it with the current count, shows the panel at full scale
    /// and hides the ranking panel. The rank tab also shows the time spent and the player's rank.
    /// Any other object only updates the tab visibility and the score.
    /// </summary>
    private void InitAwardPanel(GameObject obj)
    {
        rankBtns.SetActive(playerQuesData.mode == QuestionMode.AllServerMode);
        myScoreLabel.text = playerQuesData.score.ToString();
        if (obj == scoreBtnNoSelect.gameObject)
        {
            cleanAll(scoreAwardView, Vector2.zero, scoreAwardViewPos);
            scoreAwardView.gameObject.SetActive(true);
            rankAwardView.gameObject.SetActive(false);
            scoreAwardView.reLoad(playerQuesData.scoreAwards.Count);
            scoreAwardTipLabel.SetActive(true);
            rankTittle.SetActive(false);
            awardPanel.localScale = Vector3.one;
            rankPanel.localScale = Vector3.zero;
        }
        else if (obj == rankBtnNoSelect.gameObject)
        {
            cleanAll(rankAwardView, Vector2.zero, rankAwardViewPos);
            scoreAwardView.gameObject.SetActive(false);
            rankAwardView.gameObject.SetActive(true);
            rankAwardView.reLoad(playerQuesData.rankAwards.Count);
            scoreAwardTipLabel.SetActive(false);
            rankTittle.SetActive(true);
            myCostTimeLabel.text = QuestionModel.inst.TransformTimeHMS(playerQuesData.costTimes);
            myRankLabel.text = playerQuesData.rank.ToString();
            awardPanel.localScale = Vector3.one;
            rankPanel.localScale = Vector3.zero;
        }
    }
    /// <summary>
    /// Shows one of three states: claimed when state is 2, not enough score when the player's score
    /// is below the threshold, and otherwise the claim button. For example, with a score of 50, an
    /// unclaimed 60-point award shows "not enough" and a 30-point award shows the button. The
    /// button is returned even when it is hidden, so callers can attach the claim callback.
    /// </summary>
    private FUIButton SetScoreAwardBtnState(Transform award,int state,int score)
    {
        FUIButton getBtn = award.Find("getBtn").GetComponent<FUIButton>();
        GameObject scoreNotEnough = award.Find("scoreNotEnough").gameObject;
        GameObject award_getted = award.Find("getted").gameObject;
        if (state == 2)
        {
            getBtn.gameObject.SetActive(false);
            scoreNotEnough.SetActive(false);
            award_getted.SetActive(true);
        }
        else if (playerQuesData.score < score)
        {
            getBtn.gameObject.SetActive(false);
            scoreNotEnough.SetActive(true);
            award_getted.SetActive(false);
        }
        else if (playerQuesData.score >= score)
        {
            getBtn.gameObject.SetActive(true);
            scoreNotEnough.SetActive(false);
            award_getted.SetActive(false);
        }
        return getBtn;
    }
    /// <summary>
    /// Fills in the player's own score, time and rank and shows the ranking panel by scaling it up;
    /// ClickRankBtn calls this after the rank fetch.
    /// </summary>
    private void InitRankPanel()
    {
        rankScoreLabel.text = playerQuesData.score.ToString();
        rankTimeLabel.text = QuestionModel.inst.TransformTimeHMS(playerQuesData.costTimes);
        rankRankLabel.text = QuestionModel.inst.GetMyRank(playerQuesData.rank);
        rankPanel.localScale = Vector3.one;
    }
    /// <summary>
    /// 初始化排行榜中的每一条
    /// </summary>
    /// <param name="args"></param>
    private void InitRankPanelItem(params object[] args)
    {
        // Rows come from QuestionModel.inst.allSerRank at the index the scroll view asks for, and
        // the new row is kept in nodeList for reuse.
        int index = (int)args[0];
        QuestionAllSerRankData questionData = QuestionModel.inst.allSerRank[index];
        GameObject rank = InitRankItem(questionData);
        rankSrollView.nodeList[index] = rank;
    }
    /// <summary>
    /// 更新排行榜的每一条
    /// </summary>
    private void UpdateRankPanelItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject obj = args[1] as GameObject;
        QuestionAllSerRankData questionData = QuestionModel.inst.allSerRank[index];
        UpdateRankItem(questionData, obj);
    }
    /// <summary>
    /// Clones a rank row and fills in the rank badge, score, time, name and head. The head
    /// container is emptied before a new head widget is added, so only one head is shown.
    /// </summary>
    private GameObject InitRankItem(QuestionAllSerRankData data)
    {
        GameObject rank = Utils.addChild(rankTmp, rankSrollView.transform);
        rank.SetActive(true);
        rank.transform.Find("rank/rankNumAndSprite").gameObject.SetActive(data.rank <= 3);
        rank.transform.Find("rank/rankNum").gameObject.SetActive(data.rank > 3);
        if (data.rank <= 3)
        {
            UISprite sprite = rank.transform.Find("rank/rankNumAndSprite/sprite").GetComponent<UISprite>();
            sprite.spriteName = data.rank.ToString();
            if(data.rank == 3)
            {
                sprite.width = (int)cup_3.x;
                sprite.height = (int)cup_3.y;
            }
            else
            {
                sprite.width = (int)cup_1_2.x;
                sprite.height = (int)cup_1_2.y;
            }
            rank.transform.Find("rank/rankNumAndSprite/rankNum").GetComponent<FUILabel>().text = data.rank.ToString();
        }
        else
            rank.transform.Find("rank/rankNum").GetComponent<FUILabel>().text = data.rank.ToString();
        rank.transform.Find("score/value").GetComponent<FUILabel>().text = data.score.ToString();
        rank.transform.Find("time/value").GetComponent<FUILabel>().text = QuestionModel.inst.TransformTimeHMS(data.time);
        rank.transform.Find("name").GetComponent<FUILabel>().text = data.playerName;
        Transform headCon = rank.transform.Find("head");
        Utils.clearChildImmediate(headCon);
        CommonUserHead head = GetWidgets<CommonUserHead>(commonHead.transform,headCon);
        head.ShowUserHead(new UserInfo(data.headIcon){C_lv=data.playerLv,C_IsClick=true,C_Scroll=true,C_icon=GameUtils.GetUserIcon(data.headIcon)});
        return rank;
    }
    /// <summary>
    /// Does the same filling as InitRankItem, but on a reused row. The badge and the plain number
    /// are both toggled, and the old head is removed, because the row last showed another player.
    /// </summary>
    private void UpdateRankItem(QuestionAllSerRankData data ,GameObject obj)
    {
        obj.transform.Find("rank/rankNumAndSprite").gameObject.SetActive(data.rank <= 3);
        obj.transform.Find("rank/rankNum").gameObject.SetActive(data.rank > 3);
        if (data.rank <= 3)
        {
            UISprite sprite = obj.transform.Find("rank/rankNumAndSprite/sprite").GetComponent<UISprite>();
            sprite.spriteName = data.rank.ToString();
            if(data.rank == 3)
            {
                sprite.width = (int)cup_3.x;
                sprite.height = (int)cup_3.y;
            }
            else
            {
                sprite.width = (int)cup_1_2.x;
                sprite.height = (int)cup_1_2.y;
            }
            obj.transform.Find("rank/rankNumAndSprite/rankNum").GetComponent<FUILabel>().text = data.rank.ToString();
        }
        else
            obj.transform.Find("rank/rankNum").GetComponent<FUILabel>().text = data.rank.ToString();
        obj.transform.Find("score/value").GetComponent<FUILabel>().text = data.score.ToString();
        obj.transform.Find("time/value").GetComponent<FUILabel>().text = QuestionModel.inst.TransformTimeHMS(data.time);
        obj.transform.Find("name").GetComponent<FUILabel>().text = data.playerName;
        Transform headCon = obj.transform.Find("head");
        Utils.clearChildImmediate(headCon);
        CommonUserHead head = GetWidgets<CommonUserHead>(commonHead.transform, headCon);
        head.ShowUserHead(new UserInfo(data.headIcon){C_lv=data.playerLv,C_IsClick=true,C_Scroll=true,C_icon=GameUtils.GetUserIcon(data.headIcon)});        	
    }
    /// <summary>
    /// Handles an option click in either mode, and canSelect is cleared first so further clicks are
    /// ignored. The button name becomes the answer and its flag is shown, and in all-server mode
    /// SetAnswerData saves the answer on QuestionModel.inst. The answer is sent at once. In single
    /// mode the reply shows the result and, unless this was the last question, the next button:
    /// question 10 of 10, for example, shows no next button.
    /// </summary>
    private void SelectBtnClick(GameObject obj)
    {
        if (!canSelect) return;
        canSelect = false;
        // Assumes at least one question is held; the answer is tied to the head of questionDatas.
        QuestionData qd = playerQuesData.questionDatas[0];
        currentSelect = obj;
        string myAnswer = "";
        if (currentSelect != null)
        {
            obj.transform.Find("flag").gameObject.SetActive(true);
            myAnswer = currentSelect.name;
        }
        SetAnswerData(qd.questionIndex, myAnswer);
        GameNetBase.getNet<QuestionNet>().BeginAnswer(playerQuesData.actData.id, qd.questionIndex, myAnswer, playerQuesData.mode, () =>
        {
            if(playerQuesData.mode == QuestionMode.SingleMode)
            {
                SelectAnswerCallBack();
                if (qd.questionIndex < playerQuesData.tottalQuestionCount)
                    single_nextBtn.gameObject.SetActive(true);
            }
        });
    }
    /// <summary>
    /// Keeps the all-server answer on QuestionModel.inst rather than on this view, so
    /// UpdateQuestion can restore the choice if the view is opened again during the same question.
    /// Single mode stores nothing.
    /// </summary>
    private void SetAnswerData(int qIndex,string myAnswer)
    {
        if (playerQuesData.mode == QuestionMode.SingleMode) return;
        AnswerData ad = new AnswerData();
        ad.questionIndex = qIndex;
        ad.myAnswer = myAnswer;
        QuestionModel.inst.allSerAnswerData = ad;
    }
    /// <summary>
    /// Sends an empty answer for the head question when the countdown ran out with no choice, then
    /// shows the result once the server replies.
    /// </summary>
    private void SendNoSelect()
    {
        QuestionData qd = playerQuesData.questionDatas[0];
        GameNetBase.getNet<QuestionNet>().BeginAnswer(playerQuesData.actData.id, qd.questionIndex, "", playerQuesData.mode, () =>
        {
            SelectAnswerCallBack();
        });
    }
    /// <summary>
    /// Reads showAnswerTime, then drops the answered question from the head of the list. The
    /// removal must come before HideResultShow calls UpdateQuestion, which takes the new head as
    /// the next question.
    /// </summary>
    private void SelectAnswerCallBack()
    {
        float showAnswerTime = playerQuesData.showAnswerTime;
        playerQuesData.questionDatas.RemoveAt(0);
        ShowResult(showAnswerTime);
        UpdateLabel();
        HasRewardCanGet();
    }
    /// <summary>
    /// Opens the award panel on the score tab by passing the score tab button to ClickLabBtn.
    /// </summary>
    private void ClickScoreAward(GameObject obj)
    {
        ClickLabBtn(scoreBtnNoSelect.gameObject);
    }
    /// <summary>
    /// Fetches the ranking and reloads the list only when it has rows, but opens the ranking panel
    /// even when the list is empty.
    /// </summary>
    private void ClickRankBtn(GameObject obj)
    {
        GameNetBase.getNet<QuestionNet>().GetRank(playerQuesData.actData.id, () =>
        {
            if (QuestionModel.inst.allSerRank.Count > 0)
                rankSrollView.reLoad(QuestionModel.inst.allSerRank.Count);
            InitRankPanel();
        });
    }
    /// <summary>
    /// StopAllCoroutines cancels a pending HideResultShow, so the next question is not loaded
    /// twice. Then it clears the choice, shows the next question and allows selection again.
    /// </summary>
    private void ClickNextBtn(GameObject obj)
    {
        StopAllCoroutines();
        single_nextBtn.gameObject.SetActive(false);
        currentSelect = null;
        if (playerQuesData.mode == QuestionMode.AllServerMode)
            UpdateQuestion(allSer_question, allSerelects, allSer_showRight, allSer_showFault);
        else
            UpdateQuestion(single_question, singleSelects, single_showRight, single_showFault);
        canSelect = true;
    }
    /// <summary>
    /// Allowed only while rounds remain: with tottalRound 3 and round 2 one replay is left, and
    /// with round 3 a tip says no plays remain. On success the round counter is raised locally and
    /// fresh questions are fetched; an empty reply shows the single-mode end view.
    /// </summary>
    private void ClickReplayBtn(GameObject obj)
    {
        if (playerQuesData.tottalRound - playerQuesData.round > 0)
        {
            GameNetBase.getNet<QuestionNet>().Reset(playerQuesData.actData.id, () =>
            {
                playerQuesData.round++;
                GameNetBase.getNet<QuestionNet>().GetQuestionInfo(playerQuesData.actData.id, playerQuesData.mode, () =>
                {
                    if (playerQuesData.questionDatas.Count == 0)
                    {
                        if (playerQuesData.mode == QuestionMode.SingleMode)
                        {
                            ShowSingleModeOverView(true);
                        }
                    }
                    else
                        UpdateQuestion(single_question, singleSelects, single_showRight, single_showFault);
                });
            });
        }
        else
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Question_playTimesOver"), Vector3.zero);
    }
    /// <summary>
    /// Compares the chosen button name with the correct answer string from QuestionModel.inst and
    /// sets both result marks to sprites named after the answers. Only the right mark or only the
    /// wrong mark is left visible. In all-server mode, no choice counts as wrong, and the player's
    /// rank is refreshed from the server. HideResultShow then runs after showTime seconds.
    /// </summary>
    private void ShowResult(float showTime)
    {
        bool result;
        if (playerQuesData.mode == QuestionMode.AllServerMode)
        {
            if (currentSelect != null)
                result = QuestionModel.inst.allSerAnswerStr == currentSelect.name;
            else
                result = false;
            allSer_showRight.SetActive(true);
            allSer_showFault.SetActive(true);
            allSer_showRight.transform.Find("resultSprite").GetComponent<UISprite>().spriteName = QuestionModel.inst.allSerAnswerStr;
            if(currentSelect!=null)
                allSer_showFault.transform.Find("resultSprite").GetComponent<UISprite>().spriteName = currentSelect.name;
            else
                allSer_showFault.transform.Find("resultSprite").GetComponent<UISprite>().spriteName = null;
            allSer_showFault.transform.Find("answer").GetComponent<FUILabel>().text = QuestionModel.inst.allSerAnswerStr;
            allSer_showRight.SetActive(result);
            allSer_showFault.SetActive(!result);
            GameNetBase.getNet<QuestionNet>().GetMyRank(playerQuesData.actData.id, () =>
            {
                allSer_rank.text = QuestionModel.inst.GetMyRank(playerQuesData.rank);
            });
        }
        else
        {
            // Single mode reaches this only through an answer click, so currentSelect is set here.
            result = QuestionModel.inst.singleAnswerStr == currentSelect.name;
            single_showRight.SetActive(true);
            single_showFault.SetActive(true);
            single_showRight.transform.Find("resultSprite").GetComponent<UISprite>().spriteName = QuestionModel.inst.singleAnswerStr;
            single_showFault.transform.Find("resultSprite").GetComponent<UISprite>().spriteName = currentSelect.name;
            single_showFault.transform.Find("answer").GetComponent<FUILabel>().text = QuestionModel.inst.singleAnswerStr;
            single_showRight.SetActive(result);
            single_showFault.SetActive(!result);
        }
        StartCoroutine(HideResultShow(showTime));
    }
    /// <summary>
    /// After the delay, clears the choice, shows the next question and allows selection again.
    /// </summary>
    private IEnumerator HideResultShow(float time)
    {
        yield return new WaitForSeconds(time);
        currentSelect = null;
        if (playerQuesData.mode == QuestionMode.AllServerMode)
            UpdateQuestion(allSer_question, allSerelects, allSer_showRight, allSer_showFault);
        else
            UpdateQuestion(single_question, singleSelects, single_showRight, single_showFault);
        canSelect = true;
    }
    /// <summary>
    /// Writes the counters for the current mode: all-server mode adds rank, time spent and round,
    /// and single mode adds the remaining plays.
    /// </summary>
    private void UpdateLabel()
    {
        if (playerQuesData.mode == QuestionMode.AllServerMode)
        {
            allSer_rightCount.text = playerQuesData.rightCount.ToString();
            allSer_faultCount.text = playerQuesData.faultCount.ToString();
            allSer_scores.text = playerQuesData.score.ToString();
            allSer_rank.text = QuestionModel.inst.GetMyRank(playerQuesData.rank);
            allSer_costTime.text = QuestionModel.inst.TransformTimeHMS(playerQuesData.costTimes);
            allSer_round.text = playerQuesData.round + "/" + playerQuesData.tottalRound;
            
        }
        else
        {
            single_rightCount.text = playerQuesData.rightCount.ToString();
            single_faultCount.text = playerQuesData.faultCount.ToString();
            single_scores.text = playerQuesData.score.ToString();
            single_playTimes.text = GetPlayTimes().ToString();
        }
    }
    /// <summary>
    /// Remaining plays, never below zero: tottalRound 3 with round 1 gives 2, and round 3 or round
    /// 4 gives 0.
    /// </summary>
    private int GetPlayTimes()
    {
        int playTimes = (playerQuesData.tottalRound - playerQuesData.round) <= 0 ? 0 : (playerQuesData.tottalRound - playerQuesData.round);
        return playTimes;
    }
    /// <summary>
    /// Counts score awards that are reached but not yet claimed and sets the red dot for the
    /// current mode when there is at least one. For example, a score of 50 with unclaimed awards at
    /// 30 and 60 counts one.
    /// </summary>
    private void HasRewardCanGet()
    {
        GameObject red = (playerQuesData.mode == QuestionMode.AllServerMode) ? allSer_red : single_red;
        int allCount = 0;
        for (int i = 0; i < playerQuesData.scoreAwards.Count; i++)
        {
            if(playerQuesData.score >= playerQuesData.scoreAwards[i].score&&
                playerQuesData.scoreAwards[i].state != 2)
            {
                // A reached award is set to state 0 here, while claimed awards with state 2 are
                // left as they are.
                playerQuesData.scoreAwards[i].state = 0;
                allCount++;
            }
        }
        red.SetActive(allCount>0);
    }
	/// <summary>
	/// Both events receive the same SyncUiEvent, and TryFinish is called only after both have been
	/// dispatched.
	/// </summary>
	private void ClickCloseBtn(GameObject obj)
	{
		SyncUiEvent mSyncUiEvent = new SyncUiEvent();
		GlobalEvent.dispatch(eEventName.QuestionViewClose,mSyncUiEvent);
		GlobalEvent.dispatch(eEventName.MainUIShow,mSyncUiEvent);
		mSyncUiEvent.TryFinish();
	}
    /// <summary>
    /// Empties a scroll view and sets its clip offset and local position back to the given values,
    /// so the next reload starts from that stored position.
    /// </summary>
    public void cleanAll(FUIScrollView fView, Vector2 offset, Vector3 pos)
    {
        fView.cleanAll();
        fView.GetComponent<UIPanel>().clipOffset = offset;
        fView.transform.localPosition = pos;
    }
    #region 实例化资源
    /// <summary>
    /// Adds a CommonItem to the given object and fills it according to the award type: currencies
    /// become resource icons with their amount, props and stones become items, and heroes become
    /// role icons. Each load callback renames the object to "common" and calls Finish. Types that
    /// only break, and any type not listed, leave the component without content.
    /// </summary>
    private void InitstanceObj(GameObject temp, AwardData award, float size = 1.0f)
    {
        Def.GoodsResType rType = Def.GoodsResType.None;
        CommonItem com = temp.AddComponent<CommonItem>();
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                rType = Def.GoodsResType.money;
                com.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(rType, award.m_gold, stage: 1) { C_IsClick = true, C_Size = size, C_Scroll = true }, (GameObject go) =>
                {
                    temp.name = "common";
                    Finish();
                });
                break;
            case AwardType.rmb:
                rType = Def.GoodsResType.rmb;
                com.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(rType, award.m_money, stage: 1) { C_IsClick = true, C_Size = size, C_Scroll = true }, (GameObject go) =>
                {
                    temp.name = "common";
                    Finish();
                });
                break;
            case AwardType.guard_money:
                rType = Def.GoodsResType.coinAthena;
                com.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(rType, award.m_guard_money, stage: 1) { C_IsClick = true, C_Size = size, C_Scroll = true }, (GameObject go) =>
                {
                    temp.name = "common";
                    Finish();
                });
                break;
            case AwardType.arena_some_money:
                rType = Def.GoodsResType.CoinArenaMore;
                com.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(rType, award.m_arenaMore_money, stage: 1) { C_IsClick = true, C_Size = size, C_Scroll = true }, (GameObject go) =>
                {
                    temp.name = "common";
                    Finish();
                });
                break;
            case AwardType.arena_money:
                rType = Def.GoodsResType.coinArena;
                com.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(rType, award.m_arena_money, stage: 1) { C_IsClick = true, C_Size = size, C_Scroll = true }, (GameObject go) =>
                {
                    temp.name = "common";
                    Finish();
                });
                break;
            case AwardType.nebula:
                rType = Def.GoodsResType.starSoul;
                com.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(rType, award.mRoleInfo.starSoul, stage: 1) { C_IsClick = true, C_Size = size, C_Scroll = true }, (GameObject go) =>
                {
                    temp.name = "common";
                    Finish();
                });
                break;
            case AwardType.securities:
                rType = Def.GoodsResType.Ticket;
                com.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(rType, award.m_ticket, stage: 1) { C_IsClick = true, C_Size = size, C_Scroll = true }, (GameObject go) =>
                {
                    temp.name = "common";
                    Finish();
                });
                break;
            case AwardType.role_exp:
                rType = Def.GoodsResType.exp;
                // Role experience is held as a string and is converted with Utils.StrToInt before
                // it is shown.
                com.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(rType, Utils.StrToInt(award.mRoleInfo.exp), stage: 1) { C_IsClick = true, C_Size = size, C_Scroll = true }, (GameObject go) =>
                {
                    temp.name = "common";
                    Finish();
                });
                break;
            case AwardType.prop:
                com.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count) { C_IsClick = true, C_Size = size, C_Scroll = true }, (GameObject go) =>
                 {
                     temp.name = "common";
                     Finish();
                 });
                break;
            case AwardType.hero:
                com.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(award.m_heroModelInfo.baseData) { C_IsClick = true, C_Size = size, C_Scroll = true }, (GameObject go) =>
                 {
                     temp.name = "common";
                     Finish();
                 });
                break;
            case AwardType.army_money:
                rType = Def.GoodsResType.coinSociaty;
                com.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(rType, award.m_armyMoney, stage: 1) { C_IsClick = true, C_Size = size, C_Scroll = true }, (GameObject go) =>
                {
                    temp.name = "common";
                    Finish();
                });
                break;
            case AwardType.stone:
                com.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.m_stoneInfo.baseData, award.m_stoneInfo.count) { C_IsClick = true, C_Size = size, C_Scroll = true }, (GameObject go) =>
                 {
                     temp.name = "common";
                     Finish();
                 });
                break;
            case AwardType.role_vipexp: break;//vip经验
            case AwardType.hero_exp: break;
            case AwardType.cash_rmb: break;//充值得到的钻石
            case AwardType.give_rmb: break;//赠送得到的钻石
            case AwardType.integral: break;
            case AwardType.guard_star: break;//守护之星
            case AwardType.honor_medal: break;//荣誉币
            case AwardType.single_cross_money: break;//城池战奖牌
            case AwardType.force_card: break;//体力卡
            default: break;
        }
    }
    #endregion
    /// <summary>
    /// Unregisters UpdateTime if it is still registered, so SetTimeout no longer calls into this
    /// view once it is destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(SetTimeout.contains(UpdateTime))
            SetTimeout.remove(UpdateTime);
    }
}
