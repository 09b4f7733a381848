/*
 * Builds and refreshes MainUIView when it first starts and each time it is shown again. Start sets
 * up the chat drag and builds the icon lists that pair buttons with red-point sprites and module
 * models, then runs the first round of activity, function and event setup; ReShow repeats most of
 * that setup together with OnShow's refreshes after the view has been closed. ActivityShow
 * rebuilds the dynamic activity buttons inside the mFirst grid and schedules itself again when an
 * activity ends. Update keeps the draggable chat button on screen and drives per-frame countdowns,
 * while SecendOpenOrClose toggles the secondary button tray through MainUIModel.SecendOpenState.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 主界面
/// </summary>
public partial class MainUIView : BaseView
{
    /// <summary>
    /// Runs once. The panel is made visible and the banner fetched either at once or, when an
    /// AsyncCombiner exists, only in its completion call.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        Log.warning(Main.inst.Plantform);

        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(delegate()
            {
                UIPanel panel = gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
                GetMainUIBannerWidget();
            });
        }
        else
        {
            UIPanel panel = gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
            GetMainUIBannerWidget();
        }
        // Reaching the main screen discards BaseView.History and resets the fight-test flag and
        // the task model mode.
        BaseView.History.Clear();
        FightTestModel.IsTest = false;
        TaskSystemModel.s_instance.m_model = 0;

        UIEventListener.Get(mChat.gameObject).onDrag = (GameObject go, Vector2 v) =>
        {
            // The drag delta is in screen pixels, and scaling by 1280/width maps it to a 1280-wide
            // UI. For example, a 10 px drag on a 2560-wide screen moves the button 5 units.
            // setChatPosition also stores the result for OnShow.
            v *= 1280f / Screen.width;
            //逐个像素移动
            setChatPosition(new Vector3(mChat.transform.localPosition.x + v.x, 
                mChat.transform.localPosition.y + v.y, 0));
        };

        // Pairs buttons with their function-open configs; both question buttons share the Question
        // config. OnDestroy clears this list.
        IconsEffectList = new List<IconEffectInfo>()
        {
            new IconEffectInfo(){ Btn = mFirstCharge,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.FirstRecharge)}, //for 首充
            new IconEffectInfo(){ Btn = mReCharge,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.Recharge)}, //for 纠正充值
            new IconEffectInfo(){ Btn = mActivity,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.Activity)}, //for 活动
            new IconEffectInfo(){ Btn = mQuestion,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.Question)}, //for 问卷
            new IconEffectInfo(){ Btn = mAllSerQuestion,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.Question)}, //for 问卷
            new IconEffectInfo(){ Btn = mPandoraBox,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.PandoraBox)}, //for 潘多拉
            new IconEffectInfo(){ Btn = mSoulBoxLottery,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.SoulBoxLottery)}, //for 魂匣
            new IconEffectInfo(){ Btn = mTaskSystem,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.Task)}, //for 日常任务
            new IconEffectInfo(){ Btn = mSevenDayLogin,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.SevendayLogin)}, //for 七日登陆
            new IconEffectInfo(){ Btn = mWishingWell, data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.WishingWell)}, //for 许愿池
            new IconEffectInfo(){ Btn = mSevenDay,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.SevendayActivity)}, //for 七日活动
            new IconEffectInfo(){ Btn = mTimeLimitLottery,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.TimeLimitLottery)}, //for 限时抽奖
            new IconEffectInfo(){ Btn = mSignIn,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.Sign)}, //for 签到
            new IconEffectInfo(){ Btn = mEmail,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.Email)}, //for 邮件
            new IconEffectInfo(){ Btn = mBuddySystem,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.Friend)}, //for 好友
            new IconEffectInfo(){ Btn = mNotice,  data = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.Notice)}, //for 公告
        };

        // Each entry pairs a button with the UISprite under its "point" child and its module
        // model. GetRedPoint therefore needs a "point" child under every listed object, which for
        // the store is mStorePointRoot rather than the button.
        IconsList = new List<IconInfo>()
        {
            new IconInfo(){ Btn = mSignIn, TipsPoint = GetRedPoint(mSignIn.gameObject), Module = Facade.getModuleModel<SignInController, SignInModel>()}, //for 签到
            new IconInfo(){ Btn = mEmail, TipsPoint = GetRedPoint(mEmail.gameObject), Module = Facade.getModuleModel<EmailControler, EmailModel>()}, //for 邮件
            new IconInfo(){ Btn = mBuddySystem, TipsPoint = GetRedPoint(mBuddySystem.gameObject), Module = Facade.getModuleModel<BuddySystemController, BuddySystemModel>()}, //for 好友
            new IconInfo(){ Btn = mNotice, TipsPoint = GetRedPoint(mNotice.gameObject), Module = Facade.getModuleModel<NoticeController, NoticeModel>()}, //for 公告
            new IconInfo(){ Btn = mChat, TipsPoint = GetRedPoint(mChat.gameObject), Module = Facade.getModuleModel<ChatController, ChatModel>()}, //for 聊天 付费
            new IconInfo(){ Btn = mTimeSpeciaLottery, TipsPoint = GetRedPoint(mTimeSpeciaLottery.gameObject), Module = Facade.getModuleModel<TimeLimitSpeciaController, TimeLimitSpeciaModel>()}, //for 钻石定向
            new IconInfo(){ Btn = mFirstCharge, TipsPoint = GetRedPoint(mFirstCharge.gameObject), Module = Facade.getModuleModel<FirstChargeController, FirstChargeModel>()}, //for 首充
            new IconInfo(){ Btn = mReCharge, TipsPoint = GetRedPoint(mReCharge.gameObject), Module = Facade.getModuleModel<ReChargeController, ReChargeModel>()}, //for 纠正充值
            new IconInfo(){ Btn = mActivity, TipsPoint = GetRedPoint(mActivity.gameObject), Module = Facade.getModuleModel<ActivityController, ActivityModel>()}, //for 活动
            new IconInfo(){ Btn = mQuestion, TipsPoint = GetRedPoint(mQuestion.gameObject), Module = Facade.getModuleModel<QuestionController, QuestionModel>()}, //for 问卷
            new IconInfo(){ Btn = mAllSerQuestion, TipsPoint = GetRedPoint(mAllSerQuestion.gameObject), Module = Facade.getModuleModel<QuestionController, QuestionModel>()}, //for 全服问卷
            new IconInfo(){ Btn = mPandoraBox, TipsPoint = GetRedPoint(mPandoraBox.gameObject), Module = Facade.getModuleModel<PandoraBoxController, PandoraBoxModel>()}, //for 潘多拉
            new IconInfo(){ Btn = mSoulBoxLottery, TipsPoint = GetRedPoint(mSoulBoxLottery.gameObject), Module = Facade.getModuleModel<SoulBoxLotteryController, SoulBoxLotteryModel>()}, //for 魂匣
            new IconInfo(){ Btn = mTaskSystem, TipsPoint = GetRedPoint(mTaskSystem.gameObject), Module = Facade.getModuleModel<TaskSystemController, TaskSystemModel>()}, //for 日常任务
            new IconInfo(){ Btn = mSevenDayLogin, TipsPoint = GetRedPoint(mSevenDayLogin.gameObject), Module = Facade.getModuleModel<SevenDayLoginController, SevenDayLoginModel>()}, //for 七日登陆
            new IconInfo(){ Btn = mWishingWell, TipsPoint = GetRedPoint(mWishingWell.gameObject), Module = Facade.getModuleModel<WishingWellController, WishingWellModel>()}, //for 许愿池
            new IconInfo(){ Btn = mSevenDay, TipsPoint = GetRedPoint(mSevenDay.gameObject), Module = Facade.getModuleModel<ActivitySevenDayController, ActivitySevenDayModel>()}, //for 七日活动
            new IconInfo(){ Btn = mTimeLimitLottery, TipsPoint = GetRedPoint(mTimeLimitLottery.gameObject), Module = Facade.getModuleModel<TimeLimitLotteryController, TimeLimitLotteryModel>()}, //for 限时抽奖
            new IconInfo(){ Btn = mStolelPractice, TipsPoint = GetRedPoint(mStolelPractice.gameObject), Module = Facade.getModuleModel<StolelPracticeController, StolelPracticeModel>()}, //for 盗练场
            new IconInfo(){ Btn = mSuperCarnival, TipsPoint = GetRedPoint(mSuperCarnival.gameObject), Module = Facade.getModuleModel<SuperCarnivalController, SuperCarnivalModel>()}, //for 超值嘉年华
            new IconInfo(){ Btn = mLoginActivity, TipsPoint = GetRedPoint(mLoginActivity.gameObject), Module = Facade.getModuleModel<LoginActivityController, LoginActivityModel>()}, //for 签到好礼
            new IconInfo(){ Btn = KikiPrankBtn, TipsPoint = GetRedPoint(KikiPrankBtn.gameObject), Module = Facade.getModuleModel<KikiPrankController, KikiPrankModel>()}, //for KiKi要整蛊
            new IconInfo(){ Btn = mActFbBtn, TipsPoint = GetRedPoint(mActFbBtn.gameObject), Module = Facade.getModuleModel<ActDuplicateController, ActDuplicateModel>()}, //for 活动副本
            new IconInfo(){ Btn = btnLotteryCards, TipsPoint = GetRedPoint(btnLotteryCards.gameObject), Module = Facade.getModuleModel<ActLotteryCardsController, ActLotteryCardsModel>()}, //for 抽牌
            new IconInfo(){ Btn = mMissYarn, TipsPoint = GetRedPoint(mMissYarn.gameObject), Module = Facade.getModuleModel<MissYarnController, MissYarnModel>()}, //for MissYarn
            new IconInfo(){ Btn = mLottery, TipsPoint = GetRedPoint(mLottery.gameObject), Module = Facade.getModuleModel<LotteryController, LotteryModel>()}, //for 抽英灵
            new IconInfo(){ Btn = mFete, TipsPoint = GetRedPoint(mFete.gameObject), Module = Facade.getModuleModel<FeteGodController, FeteGodModel>()}, //for 祭奠战
            new IconInfo(){ Btn = mArenaSystem, TipsPoint = GetRedPoint(mArenaSystem.gameObject), Module = Facade.getModuleModel<ArenaController, ArenaModel>()}, //for 天梯
            new IconInfo(){ Btn = mClothTrial, TipsPoint = GetRedPoint(mClothTrial.gameObject), Module = Facade.getModuleModel<ClothTrialController, ClothTrialModel>()}, //for 圣衣试炼
            new IconInfo(){ Btn = mStore, TipsPoint = GetRedPoint(mStorePointRoot), Module = Facade.getModuleModel<GameStoreController, GameStoreModel>()}, //for 商店
            new IconInfo(){ Btn = mBag, TipsPoint = GetRedPoint(mBag.gameObject), Module = Facade.getModuleModel<BagItemController, BagModel>()}, //for 背包
            new IconInfo(){ Btn = mRoleInfo, TipsPoint = GetRedPoint(mRoleInfo.gameObject), Module = Facade.getModuleModel<HeroRoleController, HeroRoleModel>()}, //for 人物信息
            new IconInfo(){ Btn = mArmy, TipsPoint = GetRedPoint(mArmy.gameObject), Module = Facade.getModuleModel<SociatySystemController, SociatySystemModel>()}, //for 战队
            new IconInfo(){ Btn = mRegression, TipsPoint = GetRedPoint(mRegression.gameObject), Module = Facade.getModuleModel<RegressionController, RegressionModel>()} //for 回归活动
        };

        // The lists above must exist before these initial refreshes and the event subscription
        // run.
        ActivityShow();
        CheckStolelPractice();
        OnGlobalActivityOpen();
        CheckLotteryCardsOpen();
        FunOpenCheck();
        BindingClick();
        OnInitAddEvents();
        ReSetGridBtnsPos();
        // Runs once now, then is added to SetTimeout with 2f only if it is not already there, so
        // repeated shows do not add it twice. RemoveSetTimeOut takes it off on close.
        SetArenaCountDown();
        if (!SetTimeout.contains(SetArenaCountDown))
            SetTimeout.add(2f, SetArenaCountDown, false, true);
        SecendRedPointTween();
        StartCoroutine(InitRedIcon());
        // The arena delayed run starts only while a challenge wait is pending; OnClose calls
        // RemoveDelayRun.
        if (ArenaModel.Inst.ArenaInfoData.NextChallengeWaitTime > 0)
        {
            ArenaModel.Inst.OnDelayRun();
        }
        if (!GuideModel.RUN_GUIDE)
            ShowBackGiftViewNotOpenGuide();
        SetBannerView();
    }

    /// <summary>
    /// Loops for as long as the coroutine runs, asking the SDK for the battery level and showing
    /// the clock as HH:mm every 60 seconds. OnShow and ReShow start it by name.
    /// </summary>
    public IEnumerator ClientsMassagesShow()
    {
        while (true)
        {
            SDKHandler.inst.SendMsg("getBattery");
            mTime.text = STime.TimeFormatConversion(STime.getNowDateTime(), "HH:mm");
            yield return new WaitForSeconds(60);
        }
    }

    /// <summary>
    /// Turns the battery percentage into a 0..1 fraction that sets the bar's width. Above 0.2 the
    /// bar is white, otherwise red; for example, 15 gives 0.15, a red bar at 15% width.
    /// </summary>
    private void UpdateClientsMassagesShow(object[] args)
    {
        MainUIModel inst = MainUIModel.s_instance;
        Log.l("电量++++++" + inst.currentBattery);
        float current = inst.currentBattery;
        float bi = current / 100;
        if (bi > 0.2f)
        {
            mElectricity.color = Color.white;
        }
        else
        {
            mElectricity.color = Color.red;
        }
        mElectricity.transform.localScale = new Vector2(bi, mElectricity.transform.localScale.y);
    }
    #region for 活动召唤刷新
    private void SummonBanner(object[] args)
    {
        //广告bannner
        SetBannerView();
    }
    #endregion

    #region for 打开活动显示
    /// <summary>
    /// Rebuilds the dynamic activity buttons in mFirst and refreshes the fixed activity entries. It
    /// runs on activity update events and again from the close-time delays it schedules.
    /// </summary>
    private void ActivityShow(params object[] args)
    {
        //销毁本地活动显示
        for (int i = mFirst.transform.childCount - 1; i >= 0; i--)
        {
            if (mFirst.transform.GetChild(i).name.EndsWith("MainActivityShow"))
            {
                DestroyImmediate(mFirst.transform.GetChild(i).gameObject);
            }
        }

        //潘多拉活动显示
        if (PandoraBoxModel.inst.CheckHavePandoraBox() != -1 && FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.PandoraBox))
            GlobalEvent.dispatch(eEventName.UpdatePandoraBox);

        //魂匣活动显示
        if (SoulBoxLotteryModel.inst.GetSoulBoxLotteryActData() != null)
        {
            SoulBoxLotteryData soulBoxData = SoulBoxLotteryModel.inst.GetSoulBoxLotteryActData().obj as SoulBoxLotteryData;
            if (UserInfoModel.inst.Lv >= soulBoxData.playerVisibleLV && UserInfoModel.inst.vip >= soulBoxData.vipVisibleLV)
                GlobalEvent.dispatch(eEventName.OpenSoulBoxLottery);
        }

        //设置活动活动显示
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Activity))
        {
            return;
        }

        List<MainActivityShow> mainShows = ActivityModel.inst.GetMainShows();
        if (mainShows.Count > 0)
        {
            for (int i = 0; i < mainShows.Count; i++)
            {
                MainActivityShow show = mainShows[i];
                // Old clones were destroyed above, so this name check only skips an id that
                // repeats within mainShows; LoadActivity gives each clone that name.
                if (!mFirst.transform.Find(show.id + "_MainActivityShow"))
                {
                    GameObject clone = NGUITools.AddChild(mFirst.gameObject, ActItem.gameObject);
                    clone.SetActive(true);
                    LoadActivity(clone.transform, show);
                    SetActivityOverTime(show.id);
                }
            }
        }

        //海滨专栏活动
        if (OceanColumnsModel.inst.IsInOpen)
        {
            mOceanColumnsBtn.gameObject.SetActive(true);
            DelayRun(OceanColumnsModel.inst.CloseTime - STime.getNowUnixTime(), () =>
            {
                ActivityShow();
            });
        }
        else
            mOceanColumnsBtn.gameObject.SetActive(false);

        //方块华容道活动展示
        SetKlotskiShow();

        //方块华容道拉霸小游戏
        SetLapaShow();

        //限时团购活动
        SetGroupBuyActive();

        //限时竞技活动
        SetLimitorceShow();

        //初遇活动入口最新版
        SetArcheryEnable();

        //钓鱼小游戏活动入口
        SetFishEnable();

        //召唤活动入口
        SetLuckSummonEnable();

        //周年活动入口
        SetNewYearActsEnable();

        //妮欧圣域活动入口
        SetSaintiaActivityEnable();

        //妮欧圣域抽奖入口
        SetSaintiaLotteryEnable();

        //妮欧圣域副本入口
        SetSaintiaCopyEnable();
        
        // The grid is repositioned once, after every entry has been shown or hidden.
        mFirst.Reposition();
    }

    /// <summary>
    /// Sets the ocean button's visibility and red dot without scheduling any refresh.
    /// </summary>
    private void SetOceanColumnsEnable()
    {
        if (OceanColumnsModel.inst.IsInOpen)
        {
            mOceanColumnsBtn.gameObject.SetActive(true);

            bool isRedPoind = OceanColumnsModel.inst.IsRedPoind();
            mOceanColumnsBtn.transform.Find("point").gameObject.SetActive(isRedPoind);
        }
        else
            mOceanColumnsBtn.gameObject.SetActive(false);
    }

    //海滨专栏活动入口
    private void OnOceanClick(GameObject go)
    {
        // One SyncUiEvent is shared by opening the ocean view and closing the main UI, and
        // TryFinish is called after both dispatches.
        SyncUiEvent sue = new SyncUiEvent();

        GlobalEvent.dispatch(eEventName.OceanColumnsViewShow, sue);
        GlobalEvent.dispatch(eEventName.MainUIClose, sue);

        sue.TryFinish();
    }

    /// <summary>
    /// Fills in a cloned activity item. The name "id_MainActivityShow" is what ActivityShow uses
    /// both to find duplicates and to destroy clones.
    /// </summary>
    private void LoadActivity(Transform trans, MainActivityShow activity)
    {
        //载入活动显示
        trans.name = activity.id + "_MainActivityShow";

        FUITexture mIcon = trans.GetComponent<FUITexture>();
        FUIButton mBtn = trans.GetComponent<FUIButton>();
        UISprite mName = find<UISprite>(trans, "Name");

        mIcon.load(activity.icon, mIcon.MakePixelPerfect);
        mName.spriteName = activity.name;
        mName.MakePixelPerfect();

        mBtn.OnClickCallback = delegate (GameObject arg0) 
        {
            // On click, the target id must still exist in ActivityModel; otherwise a small tip is
            // shown instead of opening the view.
            if (ActivityModel.inst.CheckActHave(Utils.StrToInt(activity.toId)))
            {
                SyncUiEvent sue = new SyncUiEvent(activity.toId);

                GlobalEvent.dispatch(eEventName.ActivityShow, sue);
                GlobalEvent.dispatch(eEventName.MainUIClose, sue);

                sue.TryFinish();
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_376"));
            }
        };

        //光效
        Transform effect = trans.Find("effect");
        // Keeps the effect child in step with activity.effect: it is created once and named
        // "effect" so the Find above sees it next time, or destroyed when the flag is off.
        if (activity.effect)
        {
            if (effect == null)
            {
                Loader.getUIEffect("SurroundEffect_fang/SurroundEffect_yuan", trans, delegate (DynamicGameObject go)
                {
                    ShaderQueue sq = go.gameObject.AddComponent<ShaderQueue>();
                    sq.Target = go.transform.parent.GetComponent<UIWidget>();
                    sq.Offset = 1;
                    sq.IsAll = true;
                    go.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                    go.transform.localPosition = new Vector3(0, 37, 0);
                }).name = "effect";
            }

        }
        else 
        { 
            if (effect != null)
            {
                Destroy(effect.gameObject);
            }
        }
    }

    private void SetActivityOverTime(string id)
    {
        //设置活动倒计时
        long nowTime = STime.getNowUnixTime();
        long closeTime = ActivityModel.inst.GetActivityOverTime(id);
        // Schedules a refresh 2 seconds after the close time. For example, closing 100 s from now
        // calls ActivityShow after 102 s; an activity that is already over schedules nothing.
        long surplusTime = closeTime - nowTime;
        Log.l("活动关闭时间", surplusTime);
        if (surplusTime > 0)
            DelayRun(surplusTime + 2, () =>
            {
                Log.l("刷新活动");
                ActivityShow();
            });
    }
    #endregion

    #region for 刷新红点
    /// <summary>
    /// Runs the three red-point and effect refreshes in the frame it starts, then yields once and
    /// ends.
    /// </summary>
    IEnumerator InitRedIcon()
    {
        UpdateIconsRed();
        UpdateHelper();
        UpdateIconsEffect();
        yield return null;
    }

    //刷新首充总开关状态
    public void OnRefreshFirstChargeBtn()
    {
        // Unlike FunOpenCheck, this skips the function-open check and looks only at the charged
        // flag.
        mFirstCharge.gameObject.SetActive(!ReChargeModel.Inst.isFirstReCharged);
    }
    //回归活动页面
    public void OnRefreshNewFunc()
    {
        // The guidepost shows when the regression event is active and a newly opened function
        // config between the offline level and the current level has a goToEvent and a userLv
        // above the offline level.
        bool show = false;
        if(RegressionModel.inst.ActOpenOrNot)
        {
            List<FunOpenConfig> configs = FunOpenManager.GetInstance().GetAllNewOpenFunConfig(RegressionModel.inst.OffineLevel,UserInfoModel.inst.Lv);
            for (int i = 0, length = configs.Count; i < length; i++)
            {
                FunOpenConfig newFunConf = configs[i];
                if(!configs[i].goToEvent.IsNullOrEmpty() && !show)
                {
                    if(newFunConf.userLv>RegressionModel.inst.OffineLevel)
                    {
                        show = true;
                        break;
                    }
                }
                
            }
        }
        mGuidepost.gameObject.SetActive(show);
        mFirst.repositionNow = true;
    }
    #endregion

    #region for 次界面展开动画
    /// <summary>
    /// 次级界面展开动画
    /// </summary>
    private void SecendRedPointTween()
    {
        //次级功能
        SecendOpenOrClose(true);
        // The tray is opened now and again 0.1 s later, and at that point the arrow's click is
        // bound to toggle it.
        DelayRun(0.1f, () =>
        {
            SecendOpenOrClose(true);
            mScenedTween.OnClickCallback = delegate (GameObject arg0)
            {
                SecendOpenOrClose(false);
            };
        });
    }
    public void SecendOpenOrClose(bool init)
    {
        //下个状态
        if (!MainUIModel.s_instance.SecendOpenState == MainUIModel.s_instance.SecendOpenState)
            return;
        // init true forces the open state and false toggles it. The arrow turns 180° while the
        // tray is closed.
        if (!init)
            MainUIModel.s_instance.SecendOpenState = !MainUIModel.s_instance.SecendOpenState;
        else
            MainUIModel.s_instance.SecendOpenState = true;

        //按钮方向
        mArrows.transform.localEulerAngles = new Vector3(0, !MainUIModel.s_instance.SecendOpenState ? 180 : 0, 0);

        // In the open state, the tray toggle gets a red dot if any child other than Email has an
        // active red point and an open function.
        bool haveData = false;
        if (MainUIModel.s_instance.SecendOpenState)
        {
            Transform child;
            for (int i = 0; i < mScened.transform.childCount; i++)
            {
                child = mScened.transform.GetChild(i);
                if (child.name.Equals("Email")) continue;
                if (child.Find("point").gameObject.activeSelf &&
                    CheckFunOpenShow(child.name))
                {
                    haveData = true;
                    break;
                }
            }
        }
        Transform rTrans = null;
        mScenedTween.transform.Find("red").gameObject.SetActive(haveData);
        for (int i = 0; i < mScened.transform.childCount; i++)
        {
            Transform child = mScened.transform.GetChild(i);
            // In the open state, only Email with an active red dot and an open function stays
            // visible, plus Fans, which is always shown. In the closed state, every open child is
            // shown and rTrans ends as the last one.
            if (MainUIModel.s_instance.SecendOpenState)
            {
                // 开启状态 只显示发现的有红点的字符串 else 位置固定 有红点直接显示无动画
                if (child.name.Equals("Email") && child.Find("point").gameObject.activeSelf &&
                    CheckFunOpenShow(child.name))
                {
                    child.gameObject.SetActive(true);
                }
                else
                { 
                    child.gameObject.SetActive(false);
                }
                //粉丝活动cdn控制显示
                if(child.name.Equals("Fans"))
                {
                    child.gameObject.SetActive(true);
                }
            }
            else
            {
                if (CheckFunOpenShow(child.name))
                {
                    rTrans = child;
                    child.gameObject.SetActive(true);
                }
            }
        }
        mScened.animateSmoothly = false;
        mScened.repositionNow = true;

        // When closed, the background's right edge is anchored to the last visible child, and the
        // background shows only in that state.
        if (!MainUIModel.s_instance.SecendOpenState)
        {
            mScenedBg.rightAnchor.target = rTrans;

        }
        mScenedBg.gameObject.SetActive(!MainUIModel.s_instance.SecendOpenState);

    }
    #endregion

    #region 检测开放

    /// <summary>
    /// Maps a tray child's name to its function type; names not listed, including HandBook, count
    /// as open.
    /// </summary>
    private bool CheckFunOpenShow(string name)
    {
        bool result = true;
        switch (name)
        {
            case "SignIn":
                result = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sign);
                break;
            case "Email":
                result = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Email);
                break;
            case "HandBook":
                break;
            case "BuddySystem":
                result = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Friend);
                break;
            case "Rank":
                result = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Rank);
                break;
            case "Notice":
                result = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Notice);
                break;
            case "HOF":
                result = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HOF);
                break;
            default:
                break;
        }
        return result;
    }
    #endregion

    private void ReSetGridBtnsPos()
    {
        // Both grids are repositioned after a 0.1 s delay rather than in the current frame.
        DelayRun(0.1f, () =>
        {
            mFirst.Reposition();
            mScened.Reposition();
        });
    }

    private UISprite GetRedPoint(GameObject go)
    {
        // The object must have a child named "point"; otherwise Find returns null and reading
        // gameObject throws.
        GameObject go_point = go.transform.Find("point").gameObject;
        return go_point.GetComponent<UISprite>();
    }

    public override  void HideEffect()
    {
    }

    public override  void ShowEffect()
    {
    }
    #region for 可拖动聊天
    /// <summary>
    /// Clamps the chat button to the UI area. The width is 1280 up to 16:9 and grows with wider
    /// screens, for example 2400x1080 gives 2.22 × 720 = 1600, so x is held within ±800 and y
    /// within ±360.
    /// </summary>
    protected override void Update()
    {
        float realRation = (float)Screen.width / Screen.height;

        float widthCurr = realRation <= 1.77778f ? 1280 : realRation * 720;
        //最左侧位置
        if (mChat.transform.localPosition.x <= -(widthCurr * 0.5f))
        {
            setChatPosition(new Vector3(-(widthCurr * 0.5f), mChat.transform.localPosition.y, 0));
        }
        //最右侧位置
        if (mChat.transform.localPosition.x >= (widthCurr * 0.5f))
        {
            setChatPosition(new Vector3(widthCurr * 0.5f, mChat.transform.localPosition.y, 0));
        }
        //最下侧位置
        if (mChat.transform.localPosition.y <= -(360))
        {
            setChatPosition(new Vector3(mChat.transform.localPosition.x, -360, 0));
        }
        //最上侧位置
        if (mChat.transform.localPosition.y >= (360))
        {
            setChatPosition(new Vector3(mChat.transform.localPosition.x, 360, 0));
        }

        // These countdowns run every frame while the view updates.
        TimeLimitLotteryCountDown();
        TimeSpeciaCountDown();
        W2CheckCDTime();
        RegressionShow();
    }

    /// <summary>
    /// Every move goes through here, so staticChatVector3 keeps the last position for the next
    /// OnShow.
    /// </summary>
    private void setChatPosition(Vector3 vec3)
    {
        mChat.transform.localPosition = vec3;
        staticChatVector3 = vec3;
    }
    #endregion
    protected override void OnShow()
    {
        base.OnShow();

        // The stored position is nullable and is set only by setChatPosition; before any move, the
        // button goes 120 units below the helper button.
        if (staticChatVector3 != null)
        {
            mChat.transform.localPosition = staticChatVector3.Value;
        }
        else
        {
            mChat.transform.localPosition = new Vector3(mHelper.transform.localPosition.x, mHelper.transform.localPosition.y - 120, mHelper.transform.localPosition.z);
        }
        GetBlackList();
        SetDiscountSevendayEnable();
        SetButtonTargetGrey(null);
        mLotteryEffect.gameObject.SetActive(LotteryModel.Inst.GetIconShowTips() > 0);
        MainUIController.PlayMainBgMusic();
        OnInitDispatchEvents();
        OpenPreAwardView();
        LoadSevenDay();
        HelperModel.inst.ResetMainFightRoles();
        GetMysticStoreInfo();
        //视野调整
        InitRolePosition();

		// 出现不完整的人物时此处也能刷新人物
		InitRole ();

        //1.3处理，　登录一定出现引导，不可关闭，不可跳出
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.MainView,-1);
        GlobalEvent.dispatch(eEventName.LoginClose);
        // Started by name; a new copy starts on each call.
        StartCoroutine("ClientsMassagesShow");
    }

    /// <summary>
    /// Rebuilds the view after OnClose: it repeats Start's history and flag reset, function checks,
    /// event subscription and timers, then OnShow's refreshes, and dispatches ViewShow
    /// asynchronously. Unlike Start, it does not rebuild the icon lists or bind clicks again.
    /// </summary>
    public void ReShow()
    {
        Log.l("MainUIView.ReShow");
        BaseView.History.Clear();
        FightTestModel.IsTest = false;
        TaskSystemModel.s_instance.m_model = 0;
        FunOpenCheck();
        // Subscriptions are added again here because OnClose's RemoveEvents dropped them.
        OnInitAddEvents();
        ReSetGridBtnsPos();
        RefreshBattleGround();
        SetArenaCountDown();
        if (!SetTimeout.contains(SetArenaCountDown))
            SetTimeout.add(2f, SetArenaCountDown, false, true);
        SecendRedPointTween();
        StartCoroutine(InitRedIcon());
        StartCoroutine("ClientsMassagesShow");
        if (ArenaModel.Inst.ArenaInfoData.NextChallengeWaitTime > 0)
        {
            ArenaModel.Inst.OnDelayRun();
        }
        InitRolePosition();
        GetMysticStoreInfo();
        OnMysticStoreTickStart();
        SetButtonTargetGrey(null);
        mLotteryEffect.gameObject.SetActive(LotteryModel.Inst.GetIconShowTips() > 0);
        MainUIController.PlayMainBgMusic();
        OnInitDispatchEvents();
        OpenPreAwardView();
        LoadSevenDay();
        HelperModel.inst.ResetMainFightRoles();

		InitRole ();
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.MainView, -1);
        GlobalEvent.dispatchAsync(eEventName.ViewShow, this);
    }

}
