/*
 * Handles clicks on the main screen's entry buttons. It also keeps the icons' red points, glow
 * effects and a few conditional buttons in step with model state. Most click handlers follow one
 * pattern: build a SyncUiEvent, optionally register a completion call that closes the main UI or
 * other views, dispatch one or more show/close events through GlobalEvent carrying that same
 * object, and call TryFinish last. Handlers that need fresh server data first chain GameNetBase
 * requests and dispatch only inside the innermost callback. On the passive side, ShowBackGiftView
 * falls back to ShowFirstRecharge(false), which can fall back to ShowNotice(false), so one call
 * raises at most one of these popups.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class MainUIView : BaseView
{
    /// <summary>
    /// Opens the turntable. The GM switch is checked first and returns silently when it is off; the
    /// guide check here uses CheckGuideOpen, unlike the GuideCheck used by most other handlers in
    /// this class.
    /// </summary>
    void OnClickLottery(GameObject g)
    {
        if (!FunOpenModel.inst.CheckGMFun(GMFunEnum.execute))
            return;
        if (GuideModel.inst.CheckGuideOpen())
        {
            SyncUiEvent _Call = new SyncUiEvent();
            // The rolling tips are closed before the show event is dispatched, so the closing
            // happens ahead of the turntable opening.
            GlobalEvent.dispatch(eEventName.RollingTipsClose);
            //打开转盘界面
            GlobalEvent.dispatch(eEventName.LotteryShow, _Call);
            _Call.TryFinish();
        }
    }
    void OnClickNotice(GameObject g)
    {
        if (GuideModel.inst.GuideCheck())
        {
            ShowNotice(true);
        }
    }
    /// <summary>
    /// Opens the handbook only when the guide check passes.
    /// </summary>
    void OnClickHandBook(GameObject g)
    {
        if (GuideModel.inst.GuideCheck())
        {
            SyncUiEvent _Call = new SyncUiEvent();
            // The completion call is registered before dispatch. It passes the view's own name to
            // BaseView.closeAllView.
            _Call.Combiner.AddCompletionCall(delegate
            {
                BaseView.closeAllView(new string[] { "HandBookView" });
            });
            GlobalEvent.dispatch(eEventName.HandBookShow, _Call);
            _Call.TryFinish();
        }
    }
    void OnClickHelper(GameObject g)
    {
        SyncUiEvent _Call = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.HelperShow, _Call);
        _Call.TryFinish();
    }
    /// <summary>
    /// Three requests run strictly one after another (guard info, then the player's role info by
    /// Uid, then the challenge info). The view is shown only inside the last callback, so if any
    /// request never calls back, nothing opens.
    /// </summary>
    void OnClickSaintSteward(GameObject go)
    {
        GameNetBase.getNet<GuardAthenaNet>().GetGuardInfo(() =>
        {
            GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid, (ErlArray arr) =>
            {
                GameNetBase.getNet<ClothTrialNet>().OnGetChallengeInfo(() =>
                {
                	SyncUiEvent _Call = new SyncUiEvent();
                    GlobalEvent.dispatch(eEventName.SaintStewardViewShow, _Call);
                    _Call.TryFinish();
                });
            });
        }, 1);
    }
    void OnClickFete(GameObject g)
    {
        SyncUiEvent _Call = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.ArtifactMainEntryShow, _Call);
        _Call.TryFinish();
    }
    /// <summary>
    /// Opens the friend recruitment view and sends its BI step first. On completion it dispatches
    /// MainUIClose without the sync object, unlike the handlers further down that pass it.
    /// </summary>
    void OnClickBuddySystem(GameObject g)
    {
        SDKHandler.inst.SendBIStep(eBIStep.SS_STEP_UI_Click_recruit_friend, "0");
        SyncUiEvent _Call = new SyncUiEvent();
        _Call.Combiner.AddCompletionCall(delegate
        {
            GlobalEvent.dispatch(eEventName.MainUIClose);
        });
        GlobalEvent.dispatch(eEventName.BuddySystemShow, _Call);
        _Call.TryFinish();
    }
    void OnClickRank(GameObject g)
    {
        SDKHandler.inst.SendBIStep(eBIStep.SS_STEP_UI_Click_rank, "0");
        // The constructor argument Rank.team is carried to the rank view as the event payload.
        SyncUiEvent _Call = new SyncUiEvent(Rank.team);
        _Call.Combiner.AddCompletionCall(delegate
        { 
            BaseView.closeAllView(new string[] { "RankView" }); 
        });
        GlobalEvent.dispatch(eEventName.RankShow, _Call);
        _Call.TryFinish();
    }
    /// <summary>
    /// On completion it dispatches MainUIClose with the same sync object passed as the argument.
    /// OnClickSpinParty, OnClickSnowman and OnClickHOF do the same.
    /// </summary>
    void OnClickFindResource(GameObject go)
    {
        SyncUiEvent sync = new SyncUiEvent();
        sync.Combiner.AddCompletionCall(delegate
        {
            GlobalEvent.dispatch(eEventName.MainUIClose, sync);
        });
        GlobalEvent.dispatch(eEventName.RetrieverResourceShow, sync);
        sync.TryFinish();
    }

    void OnClickSpinParty(GameObject arg0)
    {
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        syncUiEvent.Combiner.AddCompletionCall(delegate
        {
            GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        });
        GlobalEvent.dispatch(eEventName.SpinPartyViewShow, syncUiEvent);
        syncUiEvent.TryFinish();
    }

    void OnClickSnowman(GameObject go)
    {
        // The progress count is fetched from the server first, and the view is built only in its
        // callback.
        GameNetBase.getNet<SnowmanNet>().GetProgressCount(() =>
        {
            SyncUiEvent sync = new SyncUiEvent();
            sync.Combiner.AddCompletionCall(delegate
            {
                GlobalEvent.dispatch(eEventName.MainUIClose, sync);
            });
            GlobalEvent.dispatch(eEventName.SnowmanShow, sync);
            sync.TryFinish();
        });
    }

    void OnClickHOF(GameObject arg0)
    {
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        syncUiEvent.Combiner.AddCompletionCall(delegate
        {
            GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        });
        GlobalEvent.dispatch(eEventName.HOFViewShow, syncUiEvent);
        syncUiEvent.TryFinish();
    }

    /// <summary>
    /// No completion call is used. Instead, three events share one SyncUiEvent (show trial, close
    /// main UI, close user title), and TryFinish is called only after all of them.
    /// </summary>
    void OnClickClothTrial(GameObject g)
    {
        SyncUiEvent _Call = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.TrialShow, _Call);
        GlobalEvent.dispatch(eEventName.MainUIClose, _Call);
        GlobalEvent.dispatch(eEventName.UserTitleClose, _Call);
        _Call.TryFinish();
    }
    /// <summary>
    /// The email view opens only when the guide check passes.
    /// </summary>
    void OnClickEmail(GameObject g)
    {
        if (GuideModel.inst.GuideCheck())
        {
            // While EmailModel.inst.once is true, the mail data is initialised through EmailNet
            // first and the view opens in its callback. Otherwise the same BI step, close and show
            // sequence runs immediately.
            if (EmailModel.inst.once)
            {
                GameNetBase.getNet<EmailNet>().EmailNetInit(()=>
                {
                    SDKHandler.inst.SendBIStep(eBIStep.SS_STEP_UI_Click_mail, "0");
                    SyncUiEvent _Call = new SyncUiEvent();
                    GlobalEvent.dispatch(eEventName.MainUIClose, _Call);
                    GlobalEvent.dispatch(eEventName.EmailViewShow, _Call);
                    _Call.TryFinish();
                });
            }
            else
            {
                SDKHandler.inst.SendBIStep(eBIStep.SS_STEP_UI_Click_mail, "0");
                SyncUiEvent _Call = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.MainUIClose, _Call);
                GlobalEvent.dispatch(eEventName.EmailViewShow, _Call);
                _Call.TryFinish();
            }
        }
    }

    /// <summary>
    /// Opens a community page chosen by the client language: one target for ID, one for TW, and a
    /// default for every other language.
    /// </summary>
    void OnClickFans(GameObject go)
    {
        if (Main.inst.LangType == Lang.EType.ID)
        {
            SDKHandler.inst.openFBFans("https://cafe.naver.com/examplegame");
        }
        else if (Main.inst.LangType == Lang.EType.TW)
        {
            SDKHandler.inst.openFBFans("https://www.facebook.com/examplegametw/");
        }
        else
        {
            SDKHandler.inst.openFBFans("https://www.facebook.com/examplegamesea/");
        }
    }

    /// <summary>
    /// Opens the normal store, with StoreType.Normal as the payload, and on completion passes
    /// "GameStoreView" to closeAllView.
    /// </summary>
    void OnClickStore(GameObject g)
    {
        SDKHandler.inst.SendBIStep(eBIStep.SS_STEP_UI_Click_shop, "0");
        SyncUiEvent _Call = new SyncUiEvent(StoreType.Normal);
        _Call.Combiner.AddCompletionCall(delegate
        {
            BaseView.closeAllView(new string[] { "GameStoreView" });
        });
        GlobalEvent.dispatch(eEventName.StoreNormalShow, _Call);
        _Call.TryFinish();
    }
    /// <summary>
    /// Requires both the guide check and the GM achievements switch.
    /// </summary>
    void OnClickTask(GameObject g)
    {
        if (GuideModel.inst.GuideCheck())
        {
            if (!FunOpenModel.inst.CheckGMFun(GMFunEnum.achieves))
                return;
            // If a TaskSystemView already exists, its GameObject is simply reactivated and no show
            // event is sent. Otherwise a new one is requested, and on completion closeAllView runs
            // with no name list.
            if (BaseView.getView<TaskSystemView>() != null)
            {                
                BaseView.getView<TaskSystemView>().gameObject.SetActive(true);
            }
            else
            {
                SyncUiEvent _Call = new SyncUiEvent();
                _Call.Combiner.AddCompletionCall(delegate
                {
                    BaseView.closeAllView();
                });
                GlobalEvent.dispatch(eEventName.TaskSystemShow, _Call);
                _Call.TryFinish();
            }
        }
    }
    /// <summary>
    /// Acts as a toggle. With no bag view present it opens one and closes this main view on
    /// completion; with a bag view present it dispatches BagItemUIClose instead.
    /// </summary>
    void OnClickBag(GameObject g)
    {
        if (Facade.getModuleView<BagItemController, BagItemView>() == null)
        {
            SyncUiEvent _Call = new SyncUiEvent();
            _Call.Combiner.AddCompletionCall(delegate
            {
                Close();
            });
            GlobalEvent.dispatch(eEventName.BagItemUIOpen, _Call);
            _Call.TryFinish();
        }
        else
            GlobalEvent.dispatch(eEventName.BagItemUIClose);

    }
    /// <summary>
    /// Acts as a toggle like OnClickBag, keyed on whether a HeroBgView exists. The opening event
    /// carries HEROROLE_INDEX_JINJIE_0 and two true flags as its payload.
    /// </summary>
    void OnClickRoleInfo(GameObject g)
    {
        if (Facade.getModuleView<HeroBgController, HeroBgView>() == null)
        {
            SyncUiEvent _Call = new SyncUiEvent(HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0,true,true);
            _Call.Combiner.AddCompletionCall(delegate { GlobalEvent.dispatch(eEventName.MainUIClose); });
            GlobalEvent.dispatch(eEventName.HeroBgShow, _Call);
            _Call.TryFinish();
        }
        else
        {
            GlobalEvent.dispatch(eEventName.HeroBgClose);
        }
    }
    void OnClickChat(GameObject g)
    {
        SDKHandler.inst.SendBIStep(eBIStep.SS_STEP_UI_Click_chat, "0");
        SyncUiEvent _Call = new SyncUiEvent();
        _Call.Combiner.AddCompletionCall(delegate
        {
            BaseView.closeAllView(new string[] { "ChatView" });
        });
        GlobalEvent.dispatch(eEventName.ChatShow, _Call);
        _Call.TryFinish();
    }
    /// <summary>
    /// Requires the guide check. If the Recharge function is not open, a small tip is shown and the
    /// method returns before any BI step or request.
    /// </summary>
    void OnClickReCharge(GameObject g)
    {
        if (GuideModel.inst.GuideCheck())
        {
            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, null, null))
            {
                //提示功能未开启
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"),Vector3.zero);
                return;
            }
            SDKHandler.inst.SendBIStep(eBIStep.SS_STEP_UI_Click_recharge, "0");
            // The recharge count request is fired with a null callback and not awaited; the
            // recharge view is dispatched right after it.
            GameNetBase.getNet<ReChargeNet>().GetReChargeCount(null);
            ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
        }
    }
    /// <summary>
    /// 军团系统入口
    /// </summary>
    void OnClickArmy(GameObject g)
    {
        // Three branches. First, a non-empty kicker name means the player was removed from the
        // army, so a message box explains this first. Second, a player with no army name and a
        // state other than 1 is sent to the join flow. Third, everyone else gets the army view
        // after a chain of requests.
        if (!string.IsNullOrEmpty(SociatySystemModel.s_instance.m_whoKickYouOut))
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                title = Lang.get("ScriptLang_377"),
                btns = Lang.get("sure"),
                callback = (int types, object[] args1) =>
                {
                    // Only button index 0 clears the kicker name and starts the join-info request.
                    // The name is cleared first, so the next click takes one of the other
                    // branches.
                    if (types == 0)
                    {
                        SociatySystemModel.s_instance.m_whoKickYouOut = "";
                        GlobalEvent.dispatch(eEventName.JoinSociatyGetInfo);
                    }
                }
            });
        }
        else if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName) && SociatySystemModel.s_instance.m_sociatyState != 1)
        {
            CallBack callback = delegate
            {
                GlobalEvent.dispatch(eEventName.JoinSociatyViewShow);
            };
            // The join view is shown only through the callback passed with JoinSociatyGetInfo,
            // after that info has been handled.
            GlobalEvent.dispatch(eEventName.JoinSociatyGetInfo, callback);
        }
        else
        {
            // This callback runs last, after role info, army info and army skill have been
            // requested in that order. The skill request uses m_sociatyID as it stands when the
            // army-info callback fires.
            CallBack _callBack = delegate
            {
                BaseView.LockUI(true, "", 0.0f);
                //显示帮派界面
                SyncUiEvent _Call = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.SociatySystemShow, _Call);
                GlobalEvent.dispatch(eEventName.MainUIClose, _Call);
                _Call.TryFinish();
            };
            GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid, delegate (ErlArray erlarr)
            {
                GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(delegate
                {
                    GameNetBase.getNet<SociatySystemNet>().OnGetArmySkill(SociatySystemModel.s_instance.m_sociatyID, _callBack);
                });
            });
        }
    }
    /// <summary>
    /// The activity view is gated twice: first by the GM activity switch, then by the function-open
    /// level.
    /// </summary>
    void OnClickActivity(GameObject g)
    {
        if (!FunOpenModel.inst.CheckGMFun(GMFunEnum.activity))
            return;
        SDKHandler.inst.SendBIStep(eBIStep.SS_STEP_UI_Click_activity, "0");
        FunOpenData _OpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Activity);
        // A missing open-data entry skips the level check. For example, with userLv 20 and a
        // player at level 15, the tip is shown and nothing opens; at level 20 or above the view
        // opens.
        if (_OpenData != null && UserInfoModel.inst.Lv < _OpenData.FunOpenConfig.userLv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openEvent"),Vector3.zero);
            return;
        }
        SyncUiEvent _Call = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.ActivityShow,_Call);            
        GlobalEvent.dispatch(eEventName.MainUIClose, _Call);            
        _Call.TryFinish();
    }
    /// <summary>
    /// Chooses the data set by which button was clicked: mQuestion means the single-server quiz.
    /// </summary>
    void OnClickQuestion(GameObject g)
    {
        //当前答题为单服答题
        if (g == mQuestion.gameObject)
        {
            SyncUiEvent _Call = new SyncUiEvent(QuestionModel.inst.singleQuestionData);
            GlobalEvent.dispatch(eEventName.QuestionViewShow, _Call);
            _Call.TryFinish();

        }
        else
        {
            // The all-server quiz first requests the activity message and then the player's rank
            // for the same activity id. The view opens only in the innermost callback, carrying
            // allSerQuestionData.
            GameNetBase.getNet<ActivityNet>().GetActivityMessage(QuestionModel.inst.allSerQuestionData.actData.id,()=>
            {
                GameNetBase.getNet<QuestionNet>().GetMyRank(QuestionModel.inst.allSerQuestionData.actData.id,()=>
                {
                    SyncUiEvent _Call = new SyncUiEvent(QuestionModel.inst.allSerQuestionData);
                    GlobalEvent.dispatch(eEventName.QuestionViewShow, _Call);
                    _Call.TryFinish();
                });
            });
        }
    }

    //七日狂欢
    void OnClickSevenday(GameObject g)
    {
        SyncUiEvent _Call = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.ActivitySevendayShow, _Call);
        GlobalEvent.dispatch(eEventName.MainUIClose, _Call);
        _Call.TryFinish();
    }

    void OnClickWishingWell(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.WishingWellShow);
    }

    void OnClickSevendayLogin(GameObject g)
    {
        GlobalEvent.dispatch(eEventName.SevendayLoginShow);
    }

    void OnClickFirstCharge(GameObject g)
    {
        GlobalEvent.dispatch(eEventName.FirstChargeShow);
    }

    void OnClickSignInBtn(GameObject g)
    {
        SDKHandler.inst.SendBIStep(eBIStep.SS_STEP_UI_Click_Sign_In, "0");
        SyncUiEvent _Call = new SyncUiEvent();
        _Call.Combiner.AddCompletionCall(delegate
        {
            BaseView.closeAllView(new string[] { "SignInView" });
        });
        GlobalEvent.dispatch(eEventName.SignInShow, _Call);
        _Call.TryFinish();
    }

    /// <summary>
    /// During the pre-time phase the click does nothing. Otherwise rank info for ActivityUID is
    /// fetched before the view opens and the main UI closes.
    /// </summary>
    void OnClickTimeLimitLottery(GameObject go)
    {
        if (TimeLimitLotteryModel.inst.IsInPreTime)
            return;

        GameNetBase.getNet<TimeLimitLotteryNet>().GetRankInfo(TimeLimitLotteryModel.inst.ActivityUID, () =>
        {
            SyncUiEvent _Call = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.TimeLimitLotteryViewShow,_Call);
            GlobalEvent.dispatch(eEventName.MainUIClose, _Call);
            _Call.TryFinish();
        });
    }

    /// <summary>
    /// Same flow as OnClickTimeLimitLottery, but uses the special model's pre-time flag and a
    /// point-rank request.
    /// </summary>
    void OnClickTimeSpeciaLottery(GameObject go)
    {
        if (TimeLimitSpeciaModel.inst.IsInPreTime)
            return;
        GameNetBase.getNet<TimeSpeciaNet>().GetPointRank(TimeLimitSpeciaModel.inst.ActivityUID, () =>
        {
            SyncUiEvent _Call = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.TimeLimitSpeciaViewShow, _Call);
            GlobalEvent.dispatch(eEventName.MainUIClose, _Call);
            _Call.TryFinish();
        });
    }

    void OnClickVIPGift(GameObject go)
    {
        // The clicked object's name is the event payload.
        GlobalEvent.dispatch(eEventName.VIPGiftGuideShow, go.name);
    }
    //新功能开放
    void OnClickNewFunc(GameObject go)
    {
        List<FunOpenConfig> _list = FunOpenManager.GetInstance().GetAllNewOpenFunConfig(RegressionModel.inst.OffineLevel, UserInfoModel.inst.Lv);
        int _count = _list.Count;
        string str = "";
        List<string> _Group = new List<string>();
        List<FunOpenConfig> _NewFunList = new List<FunOpenConfig>();
        bool finded = false;
        for (int i = 0; i < _count; ++i)
        {
            FunOpenConfig item = _list[i];
            // Once finded becomes true, the condition fails for every later item, so _NewFunList
            // ends with at most one entry: the first config that has a goToEvent and a userLv
            // above the offline level. For example, with offline level 20 and configs at userLv 10
            // and 25 (both with events), only the 25 entry is kept.
            if (!_list[i].goToEvent.IsNullOrEmpty() && !finded)
            {
                if (item.userLv > RegressionModel.inst.OffineLevel)
                {
                    finded = true;
                    _NewFunList.Add(item);
                }
            }
        }

        if (!str.IsNullOrEmpty())
            GameNetBase.getNet<GuideNet>().FinishGuides(str);
        // The NewFunOpenShow event is sent only when such a config was found.
        if (finded)
        {
            GlobalEvent.dispatch(eEventName.NewFunOpenShow, _NewFunList);
        }

    }

    /// <summary>
    /// Opens the KikiPrank view and closes the main UI with a shared SyncUiEvent, finishing after
    /// both dispatches.
    /// </summary>
    void OnClickKikiPrankBtn(GameObject go)
    {
        SyncUiEvent _Call = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.KikiPrankShow,_Call);        
        GlobalEvent.dispatch(eEventName.MainUIClose, _Call);
        _Call.TryFinish();
    }

    /// <summary>
    /// Event-listener signature wrapper; the arguments are ignored.
    /// </summary>
    void UpdateIconsRed(params object[] args)
    {
        UpdateRed();
    }
    /// <summary>
    /// Recomputes every icon's red point from its module's GetIconShowTips count; a count above 0
    /// shows the point.
    /// </summary>
    void UpdateRed()
    {
        for (int i = 0; i < IconsList.Count; i++)
        {
            if (IconsList[i].Module != null)
            {
                int _Count = IconsList[i].Module.GetIconShowTips();
                // The TipsPoint test uses Unity object truthiness, so icons without a point (or
                // with a destroyed one) skip all display work.
                if (IconsList[i].TipsPoint)
                {
                    // Modules are told apart by their ToString text. For LotteryModel, the same
                    // count also switches the lottery glow effect.
                    if (IconsList[i].Module.ToString().Equals("LotteryModel"))
                    {
                        mLotteryEffect.gameObject.SetActive(_Count > 0);
                    }
                    // QuestionModel backs two buttons, so the count is re-queried with "allSer"
                    // for mAllSerQuestion and "single" for any other button before the point is
                    // set.
                    if (IconsList[i].Module.ToString().Equals("QuestionModel"))
                    {
                        if (IconsList[i].Btn == mAllSerQuestion)
                            _Count = IconsList[i].Module.GetIconShowTips("allSer");
                        else
                            _Count = IconsList[i].Module.GetIconShowTips("single");
                    }
                    IconsList[i].TipsPoint.gameObject.SetActive(_Count > 0);
                }
            }
            else
            {
                // An icon with no module always has its red point hidden.
                if (IconsList[i].TipsPoint)
                {
                    IconsList[i].TipsPoint.gameObject.SetActive(false);
                }
            }

            // This runs for the notice button on every pass, whether or not it has a module.
            if (IconsList[i].Btn == mNotice)
                SecendOpenOrClose(true);
        }
    }
    void UpdateIconsEffect()
    {
        StartCoroutine(UpdateEffect());
    }
    /// <summary>
    /// All loop work runs before the single yield, so the whole update happens inside the
    /// StartCoroutine call; the yield only delays the coroutine's end by one step.
    /// </summary>
    IEnumerator UpdateEffect()
    {
        for (int i = 0; i < IconsEffectList.Count; i++)
        {
            Transform _parent = IconsEffectList[i].Btn.transform;
            // An existing effect is found by the child name "effect". This name check keeps
            // repeated updates from loading a second copy.
            Transform _Transf = _parent.Find("effect");
            if (IconsEffectList[i].data != null)
            {
                if (IconsEffectList[i].data.effect)
                {
                    // The effect is loaded only when the data asks for it and no child named
                    // "effect" exists yet. The object returned by getUIEffect is given that name
                    // at once, so the next pass finds it.
                    if (_Transf == null)
                    {
                        Loader.getUIEffect("SurroundEffect_fang/SurroundEffect_yuan", _parent, (go) =>
                        {
                            // The loaded effect gets a ShaderQueue that targets the button's
                            // UIWidget with offset 1 and IsAll set. It is placed 37 units up at
                            // 0.8 scale.
                            ShaderQueue _ShaderQueue = go.gameObject.AddComponent<ShaderQueue>();
                            _ShaderQueue.Target = go.transform.parent.GetComponent<UIWidget>();
                            _ShaderQueue.Offset = 1;
                            _ShaderQueue.IsAll = true;

                            go.transform.localPosition = new Vector3(0, 37, 0);
                            go.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                        })
                        .name = "effect";
                    }
                }
                else
                {
                    // Null data, or data with the effect off, both remove any existing effect
                    // child.
                    if (_Transf != null)
                    {
                        Destroy(_Transf.gameObject);
                    }
                }
            }
            else
            {
                if (_Transf != null)
                {
                    Destroy(_Transf.gameObject);
                }
            }
        }
        yield return 0;
    }

    /// <summary>
    /// The helper icon is hidden first. It reappears only if the SmallAssistant function is open
    /// and the helper reports a tips count above 0; its red point uses the same test.
    /// </summary>
    void UpdateHelper(params object[] args)
    {
        mHelper.gameObject.SetActive(false);
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SmallAssistant))
        {
            HelperModel.inst.CheckAllVisible(true);
            mHelper.gameObject.SetActive(HelperModel.inst.GetIconShowTips()>0);
            GetRedPoint(mHelper.gameObject).gameObject.SetActive(HelperModel.inst.GetIconShowTips() > 0);
        }
    }

    /// <summary>
    /// A main-screen click always shows the first-charge view. The passive path runs at most once
    /// per session, because IsFirstShowRecharge is set before the function-open check and so stays
    /// set even when the function is closed.
    /// </summary>
    public void ShowFirstRecharge(bool mainClick)
    {
        if (mainClick)
            GlobalEvent.dispatch(eEventName.FirstChargeShow);
        else
        {
            if (!ReChargeModel.Inst.IsFirstShowRecharge)
            {
                // The per-user PlayerPrefs key records whether the popup was already shown on this
                // device. An absent key reads as 0, so the first run counts as not shown.
                int value = PlayerPrefs.GetInt(UserInfoModel.inst.Uid + "_firstCharegeShow");
                bool _showFirst = value != 0;

                ReChargeModel.Inst.IsFirstShowRecharge = true;
                if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FirstRecharge))
                {
                    // The popup is shown only to a player who has not recharged and has not seen
                    // it. The key is written before dispatch, so it is not shown again; in every
                    // other case the notice check runs instead.
                    if (!ReChargeModel.Inst.isFirstReCharged && !_showFirst)
                    {
                        PlayerPrefs.SetInt(UserInfoModel.inst.Uid + "_firstCharegeShow", 1);
                        GlobalEvent.dispatch(eEventName.FirstChargeShow, 1);
                    }
                    else
                        ShowNotice(false);
                }
            }
        }
    }

    /// <summary>
    /// The mainClick argument is not read. The back gift is shown when the regression activity is
    /// open and the gift is unclaimed; otherwise control passes to the first-recharge check.
    /// </summary>
    public void ShowBackGiftView(bool mainClick)
    {
        if (RegressionModel.inst.ActOpenOrNot && !RegressionModel.inst.GetBackGift)
        {
            GlobalEvent.dispatch(eEventName.BackGiftShow,new SyncUiEvent());
        }
        else
        {
            ShowFirstRecharge(false);
        }
    }

    /// <summary>
    /// Same back-gift condition as ShowBackGiftView, but with no fallback to first recharge or the
    /// notice.
    /// </summary>
    void ShowBackGiftViewNotOpenGuide()
    {
        if (RegressionModel.inst.ActOpenOrNot && !RegressionModel.inst.GetBackGift)
        {
            GlobalEvent.dispatch(eEventName.BackGiftShow, new SyncUiEvent());
        }
    }

    /// <summary>
    /// In both modes the notice info is fetched first, and the view opens only if either notice
    /// list has entries; otherwise an error is logged.
    /// </summary>
    public void ShowNotice(bool mainClik)
    {
        if (mainClik)
        {
            if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Notice))
            {
                GameNetBase.getNet<NoticeNet>().InitInfo(() =>
                {
                    if (NoticeModel.inst.NTList.Count > 0 || NoticeModel.inst.ATList.Count > 0)
                    {
                        SyncUiEvent _Call = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.NoticeShow, _Call);
                        _Call.TryFinish();
                    }
                    else
                    {
                        Log.error("公告未配置");
                    }
                });
            }
        }
        else
        {
            // The passive path returns early when the game-fail helper flag is set or the notice
            // was already shown.
            if (NoticeModel.inst.m_GameFailHelper)
                return;
            if (MainUIModel.s_instance.noticeShow)
                return;
            // noticeShow is set before the function-open check, so once it is true every later
            // passive call returns early, even if the Notice function was closed on this attempt.
            MainUIModel.s_instance.noticeShow = true;
            if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Notice))
            {
                GameNetBase.getNet<NoticeNet>().InitInfo(() =>
                {
                    if (NoticeModel.inst.NTList.Count > 0 || NoticeModel.inst.ATList.Count > 0)
                    {
                        SyncUiEvent _Call = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.NoticeShow, _Call);
                        _Call.TryFinish();
                    }
                    else
                    {
                        Log.error("公告未配置");
                    }
                });
            }
        }
    }

    /// <summary>
    /// Hides the button and then requests a grid reposition through DelayRun.
    /// </summary>
    void HideBtn(UIGrid grid, FUIButton btn)
    {
        btn.gameObject.SetActive(false);
        DelayRun(delegate
        {
            grid.repositionNow = true;
        });
    }

    /// <summary>
    /// This overload only hides the button and leaves grid layout untouched.
    /// </summary>
    public void HideBtn(FUIButton btn)
    {
        btn.gameObject.SetActive(false);
    }

    /// <summary>
    /// The preview widget is created and initialised only on first use. Every call then resets
    /// m_model to 0 and refreshes its data.
    /// </summary>
    void OpenPreAwardView()
    {
        if (mAwardPreView == null)
        {
            mAwardPreView = GetWidgets<AwardPreView>(ViewInfo.TransfDic["AwardPreView"], mAwardPreViewContainer);
            mAwardPreView.OnInit();
        }
        mAwardPreView.m_model = 0;
        mAwardPreView.OnRefreshData();
    }

    /// <summary>
    /// While the seven-day activity is running, this sets the icon sprite for the image and all
    /// three button states, subscribes to the refresh event, and lets the function-open check
    /// manage the button within mFirst.
    /// </summary>
    private void LoadSevenDay(params object[] args)
    {
        if (!SevenDayLoginModel.inst.OnIsActivityOver())
        {
            string imgUrl = SevenDayLoginModel.inst.UIMainShowIcon();
            var icon = mSevenDayLogin.GetComponent<UISprite>();
            icon.spriteName = imgUrl;
            icon.MakePixelPerfect();
            mSevenDayLogin.GetComponent<FUIButton>().normalSprite = imgUrl;
            mSevenDayLogin.GetComponent<FUIButton>().pressedSprite = imgUrl;
            mSevenDayLogin.GetComponent<FUIButton>().hoverSprite = imgUrl;

            AddEventListenerTarget(GlobalEvent.inst,eEventName.RefareshLoadSevenDayLogin,RefareshLoadSevenDay, false, false);
            FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SevendayLogin, mSevenDayLogin.gameObject, mFirst.gameObject);
        }
		else 
        {
            // When the activity is over, the button is hidden and mFirst is repositioned to close
            // the gap.
            mSevenDayLogin.gameObject.SetActive(false);
            mFirst.Reposition();
        }

        var dicts = GameConfig.getConfig<SevenDayLoginConfig>();
        // Runs in either branch: once GetCount reaches the number of config entries, the button is
        // hidden. For example, with 7 entries and GetCount 7, it is hidden even if the activity is
        // not over.
        if (SevenDayLoginModel.inst.GetCount >= dicts.Count)
        {
            mSevenDayLogin.gameObject.SetActive(false);
            mFirst.Reposition();
        }
    }

    /// <summary>
    /// Unlike LoadSevenDay, this checks the claimed count first and returns before touching the
    /// sprites. It then refreshes the icon and hides it if the activity has ended.
    /// </summary>
    private void RefareshLoadSevenDay(params object[] args)
    {
        string imgUrl = SevenDayLoginModel.inst.UIMainShowIcon();
        var dicts = GameConfig.getConfig<SevenDayLoginConfig>();
        if (SevenDayLoginModel.inst.GetCount >= dicts.Count)
        {
            mSevenDayLogin.gameObject.SetActive(false);
            mFirst.Reposition();

            return;
        }


        var icon = mSevenDayLogin.GetComponent<UISprite>();
        icon.spriteName = imgUrl;
        icon.MakePixelPerfect();
        mSevenDayLogin.GetComponent<FUIButton>().normalSprite = imgUrl;
        mSevenDayLogin.GetComponent<FUIButton>().pressedSprite = imgUrl;
        mSevenDayLogin.GetComponent<FUIButton>().hoverSprite = imgUrl;

        if (SevenDayLoginModel.inst.OnIsActivityOver())
        {
            mSevenDayLogin.gameObject.SetActive(false);
            mFirst.Reposition();
        }
    }

    /// <summary>
    /// Player-call info is fetched before the view opens and the main UI closes with a shared
    /// SyncUiEvent.
    /// </summary>
    private void OnPlayerCallClicked(GameObject go)
    {
        GameNetBase.getNet<PlayerCallNet>().Info(() =>
        {
            SyncUiEvent e = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.PlayerCallShow, e);
            //关闭主界面
            GlobalEvent.dispatch(eEventName.MainUIClose, e);
            e.TryFinish();
        });
    }

    /// <summary>
    /// Button visibility follows IsOpen. The child "point" is updated only while the button is
    /// shown, and mFirst is flagged for reposition either way.
    /// </summary>
    private void SetPlayerCallShow(params object[] args)
    {
        bool show = PlayerCallModel.inst.IsOpen;
        PlayerCall.gameObject.SetActive(show);
        if (show)
        {
            PlayerCall.transform.Find("point").gameObject.SetActive(PlayerCallModel.inst.isRedPoint);
        }
        mFirst.repositionNow = true;
    }

    /// <summary>
    /// Only when the mystery shop is open, its store data is fetched and stored on the model. The
    /// tick starts only if SMStoreOpen is true after that.
    /// </summary>
    void GetMysticStoreInfo()
    {
        bool flag = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.MysteryShop);
        if (flag)
        {
            GameNetBase.getNet<GameStoreNet>().GetStoreData(StoreType.Mysic, (StoreData store) =>
            {
                GameStoreModel.inst.MysticStoreData = store;
                if (GameStoreModel.inst.SMStoreOpen)
                {
                    OnMysticStoreTickStart();
                }
            }, 1);
        }
    }

    /// <summary>
    /// Fetches the chat blacklist with no callback, and only when Chat is open.
    /// </summary>
    void GetBlackList()
    {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Chat))
        {
            GameNetBase.getNet<ChatNet>().GetBlackList(null);
        }
    }

    /// <summary>
    /// Any running MysticStoreTick invocation is cancelled first, so restarting never stacks two
    /// repeating timers. The new one fires immediately (delay 0) and then every second.
    /// </summary>
    public void OnMysticStoreTickStart()
    {
        if (IsInvoking("MysticStoreTick"))
        {
            CancelInvoke("MysticStoreTick");
        }

        InvokeRepeating("MysticStoreTick", 0.0f, 1f);
    }
}
