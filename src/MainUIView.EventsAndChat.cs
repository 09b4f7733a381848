/*
 * Handles the main screen's teardown, its global event subscriptions, the chat button blink and
 * the visibility of each feature button for MainUIView. FunOpenCheck is the central refresh: it
 * passes the buttons through FunOpenManager, starts the DelayRunChatMsg coroutine and then calls a
 * long chain of Set*Enable methods. OnInitAddEvents connects global events to these refreshers,
 * and OnClose undoes them through RemoveEvents and RemoveSetTimeOut, so every handler added here
 * needs a matching removal or must go through ClearEventListenerTarget. The chat read and receive
 * handlers share the ChatModel receiver flags, which SetChatTwinkle reads to decide whether
 * blinking may stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MainUIView : BaseView
{
    /// <summary>
    /// Decides after the view is shown whether the chat button should blink, checking private, then
    /// world, then team messages in that order. World and team are examined only while no private
    /// message is pending, and team only when world did not already start the blink.
    /// </summary>
    private IEnumerator DelayRunChatMsg()
    {
        // Unity resumes a coroutine that yields a plain value on the next frame, so these checks
        // run one frame after FunOpenCheck starts the coroutine.
        yield return 5;
  
        long lastChatTime = 0;
        bool flag = false;
        // On the first pass, ChatModel is asked directly for unread private chat and the flag is
        // cleared, so later passes rely only on ReceiverPrivateMsg.
        if (MainUIModel.s_instance.IsCanCheckPriChatFirst)
        {
            MainUIModel.s_instance.IsCanCheckPriChatFirst = false;
            if (ChatModel.inst.CheckIsHasPrivateChat())
            {
                ChatModel.inst.ReceiverPrivateMsg = true;
                GetChatPrivateMsg();
            }
          
        }
        else
        {
            if (ChatModel.inst.ReceiverPrivateMsg)
            {
                GetChatPrivateMsg();
            }
        }

        if (ChatModel.inst.ReceiverMsg && !ChatModel.inst.ReceiverPrivateMsg)
        {
            // The last viewed world-chat time is stored in PlayerPrefs as a string under the
            // model's key; without that key, 0 is passed to the check.
            if (PlayerPrefs.HasKey(ChatModel.inst.PrefixWorldIndex))
            {
                lastChatTime = PlayerPrefs.GetString(ChatModel.inst.PrefixWorldIndex).ToLong();
            }

            if (ChatModel.inst.CheckWorldChatIsLook(lastChatTime))
            {
                GetChatWorldMsg();
                flag = true;
            }
        }

        // flag keeps the team check from running once world chat has already started the blink.
        if (ChatModel.inst.ReceiverTeamMsg && !flag && !ChatModel.inst.ReceiverPrivateMsg)
        {
            lastChatTime = 0;
            if (PlayerPrefs.HasKey(ChatModel.inst.PrefixTeamIndex))
            {
                // This overwrites lastChatTime, so the team check never sees the world value. It
                // falls back to 0 when the team key is missing.
                lastChatTime = PlayerPrefs.GetString(ChatModel.inst.PrefixTeamIndex).ToLong();
            }

            if (ChatModel.inst.CheckTeamChatIsLook(lastChatTime))
            {
                GetChatTeamMsg();
                flag = true;
            }
        }

        // m_IsShowInitChat skips this final twinkle update on one pass and is then reset, so every
        // later pass applies it.
        if (!m_IsShowInitChat)
        {
            SetChatTwinkle(ChatModel.inst.ReceiverMsg || ChatModel.inst.ReceiverPrivateMsg || ChatModel.inst.ReceiverPrivateMsg);
        }
        m_IsShowInitChat = false;
    }

    /// <summary>
    /// Tears down what Start, OnShow and ReShow set up. The GameObject is deactivated later through
    /// DelayRun rather than at once, and the close event is dispatched asynchronously.
    /// </summary>
    protected override void OnClose()
    {
        ShowRoleEx.HideCacheInstantied();
        HideRoleClick();

        DelayRun(() =>
        {
            gameObject.SetActive(false);
        });

        GlobalEvent.dispatchAsync(eEventName.ViewClose, this);
        // For Select-type views the show event toggles in History: if it is already there it is
        // removed, otherwise it is pushed with HistoryHandler, but only when it is non-null.
        if (ViewInfo.ViewType == eViewType.Select)
        {
            if (History.Contains(ShowEvent))
            {
                History.Remove(ShowEvent);
            }
            else
            {
                if(ShowEvent != null) History.Push(ShowEvent, HistoryHandler);
            }
        }

        // SetClimbTower is removed from SetTimeout here, while the arena countdown is removed
        // separately in RemoveSetTimeOut.
        SetTimeout.remove(SetClimbTower);
        mShowMysticStore = false;
        // The old Dohko view object is destroyed and both references are cleared, so nothing
        // points at the destroyed object afterwards.
        if (mOldDohkoView != null)
        {
            Destroy(mOldDohkoView.gameObject);
            mOldDohko = null;
            mOldDohkoView = null;
        }
        GlobalEvent.remove(eEventName.RefareshLoadSevenDayLogin,RefareshLoadSevenDay);
        ArenaModel.Inst.RemoveDelayRun();
        RemoveEvents();
        RemoveSetTimeOut();
    }

    /// <summary>
    /// Deactivates every child of the role texture object, which hides all role click targets.
    /// </summary>
    void HideRoleClick()
    {
        for (int i = 0; i < mRolesTexture.transform.childCount; i++)
        {
            mRolesTexture.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Releases the icon lists built in Start and unsubscribes the battery handler from the SDK.
    /// This runs once, at destruction, unlike OnClose, which runs on every close.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.TimeToFiveClock, SummonBanner);
        IconsList.Clear();
        IconsList = null;
        IconsEffectList.Clear();
        IconsEffectList = null;
        SDKHandler.inst.RemoveEvent(eSDKEvent.GetElectricity, UpdateClientsMassagesShow);
    }

    /// <summary>
    /// Tells other views that the main UI is opening by dispatching seven close and show events.
    /// With a FinishHandle, a single SyncUiEvent built from its combiner is shared by all seven
    /// dispatches, and TryFinish is called only after the last one; without a FinishHandle the same
    /// events are sent with no argument.
    /// </summary>
    void OnInitDispatchEvents()
    {
        if (FinishHandle != null)
        {
            SyncUiEvent _SyncUiEvent = new SyncUiEvent(FinishHandle.Combiner);

            GlobalEvent.dispatch(eEventName.MainCompentUIClose, _SyncUiEvent);
            GlobalEvent.dispatch(eEventName.RoleTitleShow, _SyncUiEvent);
            GlobalEvent.dispatch(eEventName.RollingTipsShow, _SyncUiEvent);
            GlobalEvent.dispatch(eEventName.BattleUIClose, _SyncUiEvent);
            GlobalEvent.dispatch(eEventName.StoryChatClose, _SyncUiEvent);
            GlobalEvent.dispatch(eEventName.GameOverClose, _SyncUiEvent);
            GlobalEvent.dispatch(eEventName.LevelClose, _SyncUiEvent);

            _SyncUiEvent.TryFinish();
        }
        else
        {
            GlobalEvent.dispatch(eEventName.MainCompentUIClose);
            GlobalEvent.dispatch(eEventName.RoleTitleShow);
            GlobalEvent.dispatch(eEventName.RollingTipsShow);
            GlobalEvent.dispatch(eEventName.BattleUIClose);
            GlobalEvent.dispatch(eEventName.StoryChatClose);
            GlobalEvent.dispatch(eEventName.GameOverClose);
            GlobalEvent.dispatch(eEventName.LevelClose);
        }
    }

    /// <summary>
    /// Subscribes the view's refresh handlers. Handlers added with GlobalEvent.add have to be
    /// removed by name in RemoveEvents, while those added with AddEventListenerTarget are dropped
    /// together by ClearEventListenerTarget. ReShow calls this method again after OnClose has run
    /// RemoveEvents.
    /// </summary>
    void OnInitAddEvents()
    {
        GlobalEvent.add(eEventName.FirstReChargedRefresh, RefreshFirstReCharged);
        GlobalEvent.add(eEventName.UserInfoLvChange, OnLvChange);
        GlobalEvent.add(eEventName.ChatPrivateRead, SetRecMsg);
        GlobalEvent.add(eEventName.ChatWorldRead, SetWorldMsg);
        GlobalEvent.add(eEventName.ChatTeamRead, SetTeamMsg);
        GlobalEvent.add(eEventName.StoreMysticalLeave, CloseStoreMystical);
        // UserInfoLvChange gets two GlobalEvent.add handlers, OnLvChange and this one, and more
        // handlers through AddEventListenerTarget below.
        GlobalEvent.add(eEventName.UserInfoLvChange, SetButtonTargetGrey);
        GlobalEvent.add(eEventName.AnniversarySnowmanMainUiShow, CheckAnniversaryCake);

        AddEventListenerTarget(GlobalEvent.inst, eEventName.ActivityServerUpdate, ActivityShow);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ActivityMainRefresh, ActivityShow);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, LoadSevenDay);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, RefareshLoadSevenDay);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GlobalActivityOpen, OnGlobalActivityOpen);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserInfoLvChange, UpdateHelper);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserRmbChange, UpdateHelper);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserGoldCoinChange, UpdateHelper);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserPVEPointChange, UpdateHelper);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GroupBuyRefresh, SetGroupBuyActive);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UpdateSoulBoxLottery, ShowSoulBoxLottery);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.PlayerCallRefresh, SetPlayerCallShow);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.HappyRefresh, SetHappyGashaponEnable);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TopicLotteryRefresh, SetTopicLotteryEnable);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.SpinPartyRefresh, SetSpinPartyEnable);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.HappyBuyRefresh, SetHappyBuyEnable);

        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserInfoLvChange, UpdateIconsRed);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserRmbChange, UpdateIconsRed);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserGoldCoinChange, UpdateIconsRed);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.BagUpdateItem, UpdateIconsRed);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, UpdateIconsRed);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.EmailNew, UpdateIconsRed);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RefreshMainUIRedPoint, UpdateIconsRed);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ActivityRefresh, UpdateIconsRed);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.NoticeRefresh, UpdateIconsRed);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.BuddyRelation, UpdateIconsRed);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.BuddyAgree, UpdateIconsRed);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.CoolDown, UpdateIconsRed);
        GlobalEvent.add(eEventName.WishingWellColse, UpdateIconsRed);
        GlobalEvent.add(eEventName.UserInfoVipLevelChange, ChangeVipGiftBag);
        GlobalEvent.add(eEventName.LoginActivityRedPoint, CheckLoginActivity);
        GlobalEvent.add(eEventName.LoginActivityRedPoint, UpdateIconsRed);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.KikiPrankOpenRefresh, CheckKikiActivity);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.EliminateRefreshActivity, SetEliminateEnable);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.PuzzleRefreshActivity, SetPuzzleShow);
        GlobalEvent.add(eEventName.SuperCarnivalMainUiShow, SetSuperCarnivalShow);

        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, SummonBanner);
        GlobalEvent.add(eEventName.MainUiBackGroundChange, onBackGroundChange);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.AnniversaryGiftRefreshActivity, SetAnniversaryGiftActive);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ClimbTowerChangeFunOpen, onClimbTowerChangeFunOpen);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.WishTreeRefresh, SetWishTreeEnable);

        GlobalEvent.add(eEventName.RetrieverResourceOver, RetrieverResourceOver);
        GlobalEvent.add(eEventName.SnowmanMainUiShow, onSnowmanActiveShow);
        GlobalEvent.add(eEventName.fishingIspoen, SetFishEnable);
        GlobalEvent.add(eEventName.ArcheryRefreshView, SetArcheryEnable);
        GlobalEvent.add(eEventName.NewYearActsRed, SetNewYearActsEnable);
    }

    /// <summary>
    /// Unity's overloaded comparison makes this true once the view's object has been destroyed, so
    /// nothing is touched after that point.
    /// </summary>
    void RemoveSetTimeOut()
    {
        if (this == null) return;

        if (SetTimeout.contains(SetArenaCountDown)) SetTimeout.remove(SetArenaCountDown);
    }

    /// <summary>
    /// Subscriptions made through the listener-target helper are cleared first, then each
    /// GlobalEvent.add subscription is removed one by one, and finally the render texture and the
    /// pending invoke are released.
    /// </summary>
    void RemoveEvents()
    {
        ClearEventListenerTarget();
        GlobalEvent.remove(eEventName.ClimbTowerChangeFunOpen, onClimbTowerChangeFunOpen);
        GlobalEvent.remove(eEventName.SuperCarnivalMainUiShow, SetSuperCarnivalShow);
        GlobalEvent.remove(eEventName.UserInfoVipLevelChange, ChangeVipGiftBag);
        GlobalEvent.remove(eEventName.WishingWellColse, UpdateIconsRed);
        GlobalEvent.remove(eEventName.UserInfoLvChange, SetButtonTargetGrey);

        GlobalEvent.remove(eEventName.StoreMysticalLeave, CloseStoreMystical);
        GlobalEvent.remove(eEventName.FirstReChargedRefresh, RefreshFirstReCharged);
        GlobalEvent.remove(eEventName.UserInfoLvChange, OnLvChange);
        GlobalEvent.remove(eEventName.ChatPrivateRead, SetRecMsg);
        GlobalEvent.remove(eEventName.ChatWorldRead, SetWorldMsg);
        GlobalEvent.remove(eEventName.ChatTeamRead, SetTeamMsg);
        GlobalEvent.remove(eEventName.BagUpdateItem, UpdateIconsRed);
        GlobalEvent.remove(eEventName.LoginActivityRedPoint, CheckLoginActivity);
        GlobalEvent.remove(eEventName.LoginActivityRedPoint, UpdateIconsRed);
        GlobalEvent.remove(eEventName.MainUiBackGroundChange, onBackGroundChange);
        GlobalEvent.remove(eEventName.RetrieverResourceOver, RetrieverResourceOver);
        GlobalEvent.remove(eEventName.SnowmanMainUiShow,onSnowmanActiveShow);
        GlobalEvent.remove(eEventName.fishingIspoen, SetFishEnable);
        GlobalEvent.remove(eEventName.ArcheryRefreshView, SetArcheryEnable);
        GlobalEvent.remove(eEventName.NewYearActsRed, SetNewYearActsEnable);
        GlobalEvent.remove(eEventName.AnniversarySnowmanMainUiShow, CheckAnniversaryCake);

        // The camera is detached from the temporary render texture before the texture is released,
        // so the camera no longer targets it.
        if (null != mRenderTexture)
        {
            mRenderCamera.targetTexture = null;
            RenderTexture.ReleaseTemporary(mRenderTexture);
        }

        // Cancels the MysticStoreTick invoke only when one is pending.
        if (this.IsInvoking("MysticStoreTick"))
        {
            this.CancelInvoke("MysticStoreTick");
        }
    }

    /// <summary>
    /// Hides the first-charge button only when the first argument reads as false. args[0] must turn
    /// into "True" or "False" text, because bool.Parse throws on anything else. Null or empty args
    /// leave the button unchanged.
    /// </summary>
    void RefreshFirstReCharged(params object[] args)
    {
        if (null != args && args.Length > 0)
        {
            if (bool.Parse(args[0].ToString()) == false)
            {
                if (mFirstCharge != null)
                {
                    HideBtn(mFirst, mFirstCharge);
                }
            }
        }
    }

    void OnLvChange(params object[] args)
    {
        FunOpenCheck();
    }

    /// <summary>
    /// A private message has been read: this tries to stop the blink and refreshes the red points,
    /// the reverse of GetChatPrivateMsg.
    /// </summary>
    void SetRecMsg(params object[] args)
    {
        SetChatTwinkle(false);
        UpdateIconsRed(null);
    }

    public void GetChatPrivateMsg(params object[] args)
    {
        SetChatTwinkle(true);
        UpdateIconsRed(null);
    }

    /// <summary>
    /// The world and team read handlers only try to stop the blink; unlike the private pair they do
    /// not refresh red points.
    /// </summary>
    void SetWorldMsg(params object[] args)
    {
        SetChatTwinkle(false);
    }

    public void GetChatWorldMsg(params object[] args)
    {
        SetChatTwinkle(true);
    }

    void SetTeamMsg(params object[] args)
    {
        SetChatTwinkle(false);
    }

    public void GetChatTeamMsg(params object[] args)
    {
        SetChatTwinkle(true);
    }
    /// <summary>
    /// This is the shared Set*Enable pattern: when the activity is open, show the button, update
    /// its red point and reposition the mFirst grid so it takes a slot; when it is closed, just
    /// hide the button.
    /// </summary>
    void SetHappyBuyEnable(params object[] args)
    {
        if (HappyBuyModel.inst.IsOpen)
        {
            mHappyBuy.gameObject.SetActive(true);
            SetHappyBuyRed();
            mFirst.Reposition();
        }
        else mHappyBuy.gameObject.SetActive(false);
    }


    /// <summary>
    /// Drives the chat button's TweenColor. With true, it ping-pongs between white and a grey of
    /// 150/255 (about 0.59) with a 0.5 s duration. With false, it switches to a single pass toward
    /// white only when no world, private or team flag remains, so reading one kind of chat does not
    /// stop the blink while another kind is still unread.
    /// </summary>
    void SetChatTwinkle(bool flag)
    {
        var twin = GameUtils.GetScript<TweenColor>(mChat.transform);

        twin.duration = 0.5f;
        twin.enabled = true;

        if (flag)
        {
            twin.from = DefColor.WHITE;
            twin.to = new Color(150 / 255f, 150 / 255f, 150 / 255f, 1);
            twin.style = UITweener.Style.PingPong;
        }
        else
        {
            if(!ChatModel.inst.ReceiverMsg && !ChatModel.inst.ReceiverPrivateMsg && !ChatModel.inst.ReceiverTeamMsg)
            {
                twin.to = new Color(1, 1, 1, 1);
                twin.style = UITweener.Style.Once;
            }
        }
    }

    /// <summary>
    /// Re-evaluates which main-screen buttons are available. Most buttons are passed straight to
    /// FunOpenManager.CheckFunOpen along with a container object; a few combine its boolean result
    /// with model state to set their own visibility. It then starts the chat check and runs each
    /// feature's enable method. It is called from Start, ReShow and on level change through
    /// OnLvChange.
    /// </summary>
    void FunOpenCheck()
    {
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, mReCharge.gameObject, mReCharge.gameObject);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Activity, mActivity.gameObject, mFirst.gameObject);
        // The Pandora box shows only when a box exists (CheckHavePandoraBox not -1), the function
        // is open and the model reports it visible.
        mPandoraBox.gameObject.SetActive(PandoraBoxModel.inst.CheckHavePandoraBox() != -1 && FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.PandoraBox, mPandoraBox.gameObject, mFirst.gameObject) && PandoraBoxModel.inst.IsVisible());
        mQuestion.gameObject.SetActive(QuestionModel.inst.singleQuestionData != null && FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Question, mQuestion.gameObject, mFirst.gameObject));
        mAllSerQuestion.gameObject.SetActive(QuestionModel.inst.allSerQuestionData != null && FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Question, mAllSerQuestion.gameObject, mFirst.gameObject));
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sign, mSignIn.gameObject, mScened.gameObject);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Email, mEmail.gameObject, mScened.gameObject);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Friend, mBuddySystem.gameObject, mScened.gameObject);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Rank, mRank.gameObject, mScened.gameObject);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Trial, mClothTrial.gameObject, null);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Call, mLottery.gameObject, null);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GeneralStore, mStore.gameObject, null);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Chat, mChat.gameObject, null);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FeteGod, mFete.gameObject, null);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty, mArmy.gameObject, null);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena, mArenaSystem.gameObject, null);

        mRegression.gameObject.SetActive(RegressionModel.inst.ActOpenOrNot);

        // First charge needs the function to be open and no first charge done yet; otherwise the
        // button is forced off.
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FirstRecharge, mFirstCharge.gameObject, mFirstCharge.gameObject))
        {
            mFirstCharge.gameObject.SetActive(!ReChargeModel.Inst.isFirstReCharged);
        }
        else
        {
            mFirstCharge.gameObject.SetActive(false);
        }

        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SmallAssistant, mHelper.gameObject, null);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Notice, mNotice.gameObject, null);

        // 864000 seconds is ten days. With FirstLoginTime 1,000,000, the seven-day button is still
        // checked while now is at most 1,864,000 and is hidden after that.
        bool openServerTenDay = STime.getNowUnixTime() <= UserInfoModel.inst.FirstLoginTime + 864000;

        if (openServerTenDay)
        {
            FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SevendayActivity, mSevenDay.gameObject, mFirst.gameObject);
        }
        else
        {
            mSevenDay.gameObject.SetActive(false);
        }

        SetWishingWellEnable();
        // Each call starts a new DelayRunChatMsg coroutine.
        StartCoroutine(DelayRunChatMsg());
        CheckLoginActivity(null);
        CheckKikiActivity(null);
        mActFbBtn.gameObject.SetActive(ActDuplicateModel.inst.IsVisible());
        SetYearGiftActive();

        if (!FunOpenModel.inst.CheckGMFun(GMFunEnum.sns))
            mFansBtn.gameObject.SetActive(false);
        else
            mFansBtn.gameObject.SetActive(true);

        SetKlotskiEnable();
        RefreshBattleGroundBtnState();
        SetOceanColumnsEnable();
        CheckMissYarnOpne();
        SetMagicMirrorActive();
        CheckSuperCarnival();
        SetEliminateEnable();
        SetGroupBuyActive();
        GetMainUIBannerWidget();
        SetYearGiftActive();
        SetAnniversaryGiftActive();
        SetPuzzleShow();
        SetPlayerCallShow();
        ShowSoulBoxLottery();
        CheckAnniversary();
        SetLapaEnable();
        SetClimbTower();
        SetHappyGashaponEnable();
        SetTopicLotteryEnable();
        SetSpinPartyEnable();
        SetWishTreeEnable();
        FindResourceShow();
        SetGoldFlipEnable();
        SetSnowmanActive();
        SetLimitorceShow();
        SetHappyBuyEnable();
        SetFishEnable();
        SetArcheryEnable();
        SetSaintStewarEnable();
        SetNewYearActsEnable();
        SetLuckSummonEnable();
        SetSaintiaActivityEnable();
        SetSaintiaLotteryEnable();
        SetSaintiaCopyEnable();
    }
    /// <summary>
    /// Returns the sid of the first VipGiftGuideConfig the loop meets whose gift VipModel reports
    /// as not bought, or 0 when every gift is bought or there are no configs.
    /// </summary>
    int SetVIPGiftBtnEnable()
    {
        int showid = 0;
        Dictionary<string, ConfigData> vipGiftGuideConfigs = GameConfig.getConfig<VipGiftGuideConfig>();
        foreach (var item in vipGiftGuideConfigs.Values)
        {
            VipGiftGuideConfig info = item as VipGiftGuideConfig;
            if (!VipModel.Inst.CheckVipGiftIsBuy(info.sid))
            {
                showid = info.sid.ToInt();
                break;
            }
        }

        return showid;
    }

    //充值VIPGift按钮刷新
    public void Refresh()
    { 
       onUserRmbChange(null);
    }

    /// <summary>
    /// Sets up the VIP gift button from the first unbought gift, and an id of 0 hides it. The
    /// button's name becomes the gift id, and its sprite, normal sprite and label come from that
    /// gift's config. Nothing changes while the FirstRecharge function is closed.
    /// </summary>
    void onUserRmbChange(params object[] args)
    {
        bool openOrNot = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FirstRecharge, m_VIPGiftBtn.gameObject, null);
        if (!openOrNot) return;
        int btnid = SetVIPGiftBtnEnable();
        if (btnid != 0)
        {
            m_VIPGiftBtn.gameObject.SetActive(true);
            m_VIPGiftBtn.name = btnid.ToString();
            UISprite sprite = m_VIPGiftBtn.transform.GetComponent<UISprite>();
            VipGiftGuideConfig config = GameConfig.get<VipGiftGuideConfig>(btnid.ToString());
            sprite.spriteName = config.btnName;
            sprite.MakePixelPerfect();
            m_VIPGiftBtn.normalSprite = config.btnName;

            FUILabel label = m_VIPGiftBtn.transform.Find("Label").GetComponent<FUILabel>();
            label.text = config.btnLabel;
        }
        else
        {
            m_VIPGiftBtn.gameObject.SetActive(false);
        }
        //新服狂欢送钻七日登录
        int dayFour = 8;
        // Extra hide rule: when GetCount differs from dayFour and OnGetRewardDay(dayFour) is true,
        // a player with VipExp of 100 or less loses the button. For example, 100 hides it and 101
        // keeps it.
        if (SevenDayLoginModel.inst.GetCount != dayFour && SevenDayLoginModel.inst.OnGetRewardDay(dayFour))
        {
            if (UserInfoModel.inst.VipExp <= 100)
            {
                m_VIPGiftBtn.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Visibility is set only when the WishingWell function check passes; otherwise this method
    /// leaves the button as it is.
    /// </summary>
    void SetWishingWellEnable()
    {
        bool enbale = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.WishingWell, mWishingWell.gameObject, null);
        if (enbale)
        {
            mWishingWell.gameObject.SetActive(WishingWellModel.Instance.IsVisible());
        }
    }

    /// <summary>
    /// While the activity is open, shows the Lapa button and sets its "point" red dot from IsRed.
    /// </summary>
    void SetLapaEnable()
    {
        if (LapaActivityModel.Inst.IsInOpen)
        {
            mLapaBtn.gameObject.SetActive(true);
            mLapaBtn.transform.Find("point").gameObject.SetActive(LapaActivityModel.Inst.IsRed);
        }
        else
        {
            mLapaBtn.gameObject.SetActive(false);
        }
    }
    void SetHappyGashaponEnable(params object[] args)
    {
        if (HappyGashaponModel.inst.IsOpen)
        {
            mHappyGashapon.gameObject.SetActive(true);
            SetHappyGashaponRed();
            mFirst.Reposition();
        }
        else mHappyGashapon.gameObject.SetActive(false);
    }

    void SetTopicLotteryEnable(params object[] args)
    {
        if (TopicLotteryModel.inst.IsOpen)
        {
            mTopicLottery.gameObject.SetActive(true);
            SetTopicLotteryRed();
            mFirst.Reposition();
        }
        else mTopicLottery.gameObject.SetActive(false);
    }
    void SetWishTreeEnable(params object[] args)
    {
        if (WishTreeModel.inst.IsOpen)
        {
            mWishingTree.gameObject.SetActive(true);
            SetWishTreeRed();
            mFirst.Reposition();
        }
        else mWishingTree.gameObject.SetActive(false);
    }
    void SetSpinPartyEnable(params object[] args)
    {
        if (SpinPartyModel.inst.IsOpen)
        {
            mSpinParty.gameObject.SetActive(true);
            SetSpinPartyRed();
            mFirst.Reposition();
        }
        else mSpinParty.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike SetLapaEnable, this also schedules ActivityShow for when the activity closes
    /// (CloseTime minus now), and it leaves the red dot alone.
    /// </summary>
    void SetLapaShow()
    {
        if (LapaActivityModel.Inst.IsInOpen)
        {
            mLapaBtn.gameObject.SetActive(true);
            DelayRun((LapaActivityModel.Inst.CloseTime - STime.getNowUnixTime()), () =>
            {
                ActivityShow(null);
            });
        }
        else
        {
            mLapaBtn.gameObject.SetActive(false);
        }

    }
	
       void SetArcheryEnable(params object[] args)
    {
        if (ArcheryModel.Inst.IsOpen)
        {
            mArcheryBtn.gameObject.SetActive(true); 
            SetArcheryRed();
            mFirst.Reposition();
        }
        else mArcheryBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// The Saintia activity entry follows the same show, red point and reposition pattern.
    /// </summary>
    private void SetSaintiaActivityEnable(params object[] args)
    {
        if (SaintiaActivityModel.Inst.IsOpen)
        {
            mSaintiaActivityBtn.gameObject.SetActive(true);
            SetSaintiaActivityRed();
            mFirst.Reposition();
        }
        else mSaintiaActivityBtn.gameObject.SetActive(false);
    }
}
