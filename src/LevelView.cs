/*
 * Runs the PVE chapter-map screen. It builds one chapter widget for the current style (PT, JY or
 * EM) and moves it to a level. Taps, swipes and buttons then open the level description, sweep,
 * star-award and team-choice panels. Awake caches child nodes and prefabs, Start wires buttons and
 * global-event listeners, and OnShow picks the first chapter either from LevelModel.inst.OpenLevel
 * or from the current style. Every chapter switch goes through WuEffect, which shows the cloud
 * view and runs the reload when CloudCloseComplete arrives; OpenWu then dispatches CloudOpen.
 * LevelModel.inst is the state shared by nearly every method, and Update turns a short
 * press-and-release over a Pve-layer collider into LevelClick.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Most public fields here are filled by path lookups in Awake rather than by the inspector, so a
/// value assigned in the scene is overwritten when the view wakes.
/// </summary>
public class LevelView : BaseView
{
    /// <summary>
    /// Awake makes the panel invisible, and Start makes it visible again, either at once or when
    /// the async combiner completes, so the half-built view is never drawn.
    /// </summary>
    protected UIPanel mPanel;
    /// <summary>
    /// Previous and next chapter arrows. Awake hides both, and LRBtnControl shows them with a
    /// ping-pong tween once a chapter has loaded.
    /// </summary>
    public FUIButton mLBtn;
    public FUIButton mRBtn;
    /// <summary>
    /// Style switch buttons. LoadLevelDiffBtn disables the one matching LevelModel.inst.Style and
    /// gives it its "_down" sprite.
    /// </summary>
    public FUIButton mPTBtn;
    public FUIButton mJYBtn;
    public FUIButton mEMBtn;
    public FUILabel mChapterName;
    /// <summary>
    /// Star-award chest. Its children "tip/star", "red", "red/tx/ChestsEffect" and the optional
    /// "helper" are looked up by name in LoadStarBox, ClearBox, OpenChapterAwardsView and HideView.
    /// </summary>
    public FUIButton mBox;
    public FUIButton mQuit;
    public UISprite mTypeName;
    /// <summary>
    /// Jumps to LevelModel's next level. It is disabled while a style switch is waiting for the
    /// cloud transition.
    /// </summary>
    public FUIButton mGoNewLevel;
    /// <summary>
    /// Toggles the chapter chooser popup. Its arrow child is rotated to 90 while the popup is open
    /// and back to -90 when it closes.
    /// </summary>
    public FUIButton mChooseChaper;
    public Transform mChooseChaperArrows;
    /// <summary>
    /// Parent transform for popups: the description, chapter awards, chooser and role choice views.
    /// </summary>
    public Transform mLoadContainer;
    private FUIButton mStory;

    public GameObject mArrowsPrefab;
    public GameObject mLockPrefab;
    public Transform mLevelInfoPrefab;
    /// <summary>
    /// One template transform that InitChaper clones for every style; the component type attached
    /// to the clone decides the chapter behaviour.
    /// </summary>
    private Transform mChaperTemp;
    /// <summary>
    /// Parent of the user title widget that HideView destroys and rebuilds.
    /// </summary>
    private GameObject mResouce;
    private Transform mAwardPreViewRoot;
    private Transform mDescViewPrefab;
    private Transform mChapterAwardsViewPrefab;
    private Transform mChooseRolefab;
    private Transform mSweepPrefab;
    private Transform mAwardPreViewPrefab;
    private Transform mChapterContainer;
    /// <summary>
    /// Hidden templates cloned into the level chooser grid by InitChooseLevel, one per level and
    /// one per star.
    /// </summary>
    private Transform mTempLevel;
    private Transform mTempStar;
    private UIGrid mChooseGrid;

    /// <summary>
    /// The single live chapter widget. LoadChaper closes the previous one before building the next,
    /// and OnDestroy closes whatever is left.
    /// </summary>
    public ChaperAbstract mChaperInst;
    /// <summary>
    /// The last description view opened. UpdateNum and UpdateButtonState only touch the UI while
    /// this reference is non-null.
    /// </summary>
    public LevelDescriptionView mLevelDescriptionView;//关卡描述界面
    public SweepView mSweepView;//扫荡
    private AwardPreView mAwardPreView;//关卡奖励
    private CommonUserTittle mUserTitle;
    private ChooseChaperView mChooseChaperView;
    /// <summary>
    /// Rest positions of the arrows. mRPos is read in Awake and mLPos in OnShow, and each arrow
    /// tween ping-pongs 20 units outward from its rest position.
    /// </summary>
    private Vector3 mLPos;
    private Vector3 mRPos;
    /// <summary>
    /// UICamera component of the main UI camera. Update reads its current touch to tell a real
    /// click from a drag.
    /// </summary>
    private UICamera mUiCamera;
    private CacheInfoData mCacheData;

    /// <summary>
    /// Keeps the given cache record and adds the chapter object to its GameObjRefList. A later call
    /// replaces the record, so objects added earlier stay only in the old record's list.
    /// </summary>
    public void AddChaperCache(GameObject chaper,CacheInfoData cacheInfo)
    {
        mCacheData = cacheInfo;
        mCacheData.GameObjRefList.Add(chaper);
    }
    /// <summary>
    /// Resolves every node by path under this transform. Transform.Find returns null for a path
    /// that does not exist, so renaming a node in the prefab makes the matching field null and the
    /// first use of it fails.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mLoadContainer = transform.Find("levelLoad");
        mAwardPreViewRoot = transform.Find("Content/awardPreView");
        mResouce = transform.Find("Content/res").gameObject;
        mChapterContainer = transform.Find("Content/chapters");
        mChaperTemp = transform.Find("ChaperTemp");
        #region 章节UI

        mBox = find<FUIButton>(transform, "Content/bx");
        mChapterName = find<FUILabel>(transform, "Content/title/Label");

        mPTBtn = find<FUIButton>(transform, "Content/style/PT");
        mJYBtn = find<FUIButton>(transform, "Content/style/JY");
        mEMBtn = find<FUIButton>(transform, "Content/style/EM");

        mLBtn = find<FUIButton>(transform, "Content/L/arrow");
        mRBtn = find<FUIButton>(transform, "Content/R/arrow");

        mTypeName = find<UISprite>(transform, "Content/typeName");
        mQuit = find<FUIButton>(transform, "Content/quit");
        mChooseGrid = find<UIGrid>(transform, "Content/ChooseLevel/Panel/Grid");
        mGoNewLevel = find<FUIButton>(transform, "Content/GoNextLevel");
        mChooseChaper = find<FUIButton>(transform, "Content/ChooseChaper/Btn");
        mChooseChaperArrows = transform.Find("Content/ChooseChaper/Btn/Arrows");
        mTempLevel = transform.Find("Content/tempLevel");
        mTempStar = transform.Find("Content/tempStar");
        mStory = find<FUIButton>("Content/Story");
        #endregion

        #region Cache

        // These prefabs are read from ViewInfo.TransfDic by key, so those entries must already be
        // loaded when this view wakes.
        mDescViewPrefab = ViewInfo.TransfDic["LevelDesc"];
        mChapterAwardsViewPrefab = ViewInfo.TransfDic["ChaperAward"];
        mChooseRolefab = ViewInfo.TransfDic["ChooseRole"];
        mSweepPrefab = ViewInfo.TransfDic["Sweep"];
        mLevelInfoPrefab = ViewInfo.TransfDic["LevelInfo"];
        mAwardPreViewPrefab = ViewInfo.TransfDic["AwardPreView"];
        mLockPrefab = ViewInfo.TransfDic["Lock"].gameObject;
        mArrowsPrefab = ViewInfo.TransfDic["Arrows"].gameObject;

        #endregion

        FUITexture mBg = find<FUITexture>("Content/Bg");
        // The background height is the larger of 1280 and 720 times the aspect ratio. At 1920x1080
        // the aspect is about 1.778, so 720 times that is 1280 and the height stays 1280. At
        // 2340x1080 the aspect is about 2.167, giving a height of 1560.
        float aspect = (float) Screen.width/Screen.height;
        mBg.height = Mathf.Max(1280, (int) (720f*aspect));
        // The vertical offset is minus half of height/aspect plus half the width. With a height of
        // 1560 and an aspect of about 2.167, height/aspect is 720, so the texture moves by -360
        // plus half its width.
        mBg.transform.localPosition = new Vector3(0, (mBg.height/aspect)*-0.5f + mBg.width*0.5f, 0);
        mUiCamera = UICamera.mainCamera.GetComponent<UICamera>();
        // The right arrow's rest position is read here, before any tween has moved it.
        mRPos = mRBtn.transform.localPosition;
        // Both arrows stay hidden until LRBtnControl runs in the first chapter load callback.
        mLBtn.gameObject.SetActive(false);
        mRBtn.gameObject.SetActive(false);
        // Finish is called later, from LoadChaper's load callback, after the chapter widget has
        // loaded.
        SetManuallyFinish();
        mPanel = GetComponent<UIPanel>();
        mPanel.AlphaVisible = false;
    } 

    /// <summary>
    /// Order matters here. The panel visibility and the main component bar are set up before
    /// base.Start, and the buttons and listeners are wired after it. LoadLevelDiffBtn runs before
    /// DiffClick assigns the style handlers.
    /// </summary>
    protected override void Start()
    {
        // With a combiner present, visibility waits for its completion call, so the panel appears
        // together with whatever else the combiner is waiting for.
        if (null != AsyncCombiner)
        {
            AsyncCombiner.AddCompletionCall(() => { mPanel.AlphaVisible = true; });
        }
        else
        {
            mPanel.AlphaVisible = true;
        }

        // The main component bar receives the box state stored for the level view. The same
        // MainBoxShow payload is wrapped in a SyncUiEvent when a FinishHandle exists, so the bar
        // joins that handle's combiner.
        bool state = MainCompentModel.inst.BoxOpenStateBy(MainBoxShow.OpenType.LevelView, "MainBoxState");
        if (null != FinishHandle)
        {
            GlobalEvent.dispatch(eEventName.MainCompentUIShow,new SyncUiEvent(FinishHandle.Combiner,new MainBoxShow()
            {
                size = 0.95f,
                state = state,
                openType = MainBoxShow.OpenType.LevelView
            }));
        }
        else
        {
            GlobalEvent.dispatch(eEventName.MainCompentUIShow, new MainBoxShow()
            {
                size = 0.95f,
                state = state,
                openType = MainBoxShow.OpenType.LevelView
            });
        }
        base.Start();
        mStory.OnClickCallback = (go) =>
        {
            OnRePlayStory();
        };

        // The user title is built under mResouce. HideView(true) destroys it and HideView(false)
        // builds it again.
        mUserTitle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], mResouce.transform);
        mQuit.OnClickCallback = Quit;
        mGoNewLevel.OnClickCallback = GoToNewLevel;
        mChooseChaper.OnClickCallback = OnChooseChaper;
        LoadAwardPreView();
        // CurrentChapterData can still be null this early; LoadChaperName then falls back to
        // LevelModel's next chapter.
        LoadChaperName(LevelModel.inst.CurrentChapterData);
        // The JY and EM buttons are passed to FunOpenManager with their function types before
        // LoadLevelDiffBtn sets their enabled state.
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.EliteCopy, mJYBtn.gameObject);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.NightmareCopy, mEMBtn.gameObject);
        LoadLevelDiffBtn();
        DiffClick();
        // All three listeners go through AddEventListenerTarget on GlobalEvent.inst.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForCloseLevelDesAndSweepView, CloseLevelDesAndSweepView);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, OnTimeToFiveClock);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ReChargeSucess, OnReChargeSucess);
    }

    /// <summary>
    /// Handles the guide event that asks for the description and sweep views to close. Closing the
    /// description also calls HideView(false) to bring back the user title, animations and award
    /// preview it had hidden.
    /// </summary>
    void CloseLevelDesAndSweepView(params object[] args)
    {
        if (mLevelDescriptionView)
        {
            mLevelDescriptionView.CloseWiget();
            HideView(false);
        }
        if (mSweepView)
        {
            mSweepView.CloseSweep();
        }
    }

    /// <summary>
    /// 收到服务器发来的5点的消息时，重新刷新血次数
    /// </summary>
    /// <param name="args"></param>
    void OnTimeToFiveClock(params object[] args)
    {
        // The refresh runs 3 seconds after the event, not at once. UpdateNum then does nothing
        // when there is no description view or when the current level is of the small type.
        DelayRun(3f, () =>
        {
            UpdateNum(LevelModel.inst.CurrentLevelData);
        });
    }


    /// <summary>
    /// 重新充值后，刷新购买血的次数
    /// </summary>
    /// <param name="args"></param>
    void OnReChargeSucess(params object[] args)
    {
            // Refreshes the remaining attempts, the add button and the sweep buttons of the open
            // description view for the current level.
            UpdateNum(LevelModel.inst.CurrentLevelData);
    }

    /// <summary>
    /// Closes the bottom bar and the award preview and clears ExitLevelBackData. It then closes the
    /// full view through a SyncUiEvent that is finished only after CloseAndDispatchFullView has
    /// added its work.
    /// </summary>
    private void Quit(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.MainCompentUIClose);
        if (mAwardPreView) mAwardPreView.Close();
        LevelModel.inst.ExitLevelBackData = null;
        SyncUiEvent synn = new SyncUiEvent();
        CloseAndDispatchFullView(synn);
        synn.TryFinish();
    }

    /// <summary>
    /// The swipe handler must come off the static GesturesSwipe.onLRSlip event here. Otherwise the
    /// event keeps calling into this destroyed view.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mChaperInst) mChaperInst.Close();
        GesturesSwipe.onLRSlip -= OnFingerSwipe;
        // Hands LevelModel its Recovery call and clears the equipment sweep data held on
        // HeroRoleModel.
        LevelModel.inst.Recovery();
        HeroRoleModel.inst.EquipSweepData = null;
        base.OnDestroy();
    }

    /// <summary>
    /// The swipe handler is subscribed only in the first chapter load callback, so swipes are
    /// handled only once a chapter has loaded.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        Log.l("初始化关卡");
        OnShowLoadChaper(() =>
        {
            GesturesSwipe.onLRSlip += OnFingerSwipe;
            GuideDoSomething();
        });
        // LevelPTOpen is dispatched only when the current chapter's Id is exactly "2".
        if(null != LevelModel.inst.CurrentChapterData && LevelModel.inst.CurrentChapterData.Id.Equals("2"))
        {
            GlobalEvent.dispatch(eEventName.LevelPTOpen);
        }
        // The left arrow's rest position, read by LRBtnControl and ResetLRBtnTween as the start of
        // its tween.
        mLPos = mLBtn.transform.localPosition;
    }

    private void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.Level);
    }

    /// <summary>
    /// Chooses the first chapter to show. With an OpenLevel request, it opens either that level's
    /// own chapter or the next one. Without a request, it loads the next chapter of the stored
    /// Style and goes to its newest level. The given call runs only inside the chapter load
    /// callback.
    /// </summary>
    private void OnShowLoadChaper(CallBack call)
    {
        ChapterData chapter = null;
        LevelData fromLevel = null;
        LevelData toLevel = null;
        if (LevelModel.inst.OpenLevel != null)
        {
            LevelData levelInfo = LevelModel.inst.GetLevelDataByLevelId(LevelModel.inst.OpenLevel.levelId);
            // If AttackPassLevel is set, or the requested level is not yet passed, the view stays
            // on that level's own chapter and moves straight to it.
            if (LevelModel.inst.AttackPassLevel || !levelInfo.Pass)
            {
                chapter = LevelModel.inst.GetChapterById(levelInfo.ChapterId);
                toLevel = levelInfo;
            }
            else
            {
                // This branch is reached only when the level is passed and AttackPassLevel is
                // false. The view then moves to the next chapter and next level.
                if (levelInfo.Pass)
                {
                    chapter = LevelModel.inst.GetNextChapter();
                    // A small-type level is not used as the starting point, so GoLevel receives
                    // null for fromLevel in that case.
                    fromLevel = levelInfo.CType != Def.eSceneChildType.small ? levelInfo : null;
                    toLevel = LevelModel.inst.GetNextLevel();
                }
            }
            LoadChaper(chapter, (chaper) =>
            {
                // After the move, OpenLevelWidget may open the description view, the team view, or
                // both, according to the OpenLevel flags.
                chaper.GoLevel(fromLevel, LevelModel.inst.GetCanMoveLevel(toLevel), true);
                OpenLevelWidget(toLevel, LevelModel.inst.OpenLevel);
                call();
            });
        }
        else
        {
            LoadChaper(LevelModel.inst.Style, (chaper) =>
            {
                chaper.GoNewLevel();
                call();
            });
        }
    }

    /// <summary>
    /// Stores the style, then loads the chapter LevelModel reports as next. InitChaper stores the
    /// style again from that chapter.
    /// </summary>
    public void LoadChaper(LevelStyle style, CallBack<ChaperAbstract> call)
    {
        LevelModel.inst.Style = style;
        LoadChaper(LevelModel.inst.GetNextChapter(), call);
    }

    /// <summary>
    /// Closes any current chapter and builds a new widget for the chapter's style. When the chapter
    /// finishes loading, the caller's callback runs first, then the arrows, then the style buttons,
    /// and then Finish.
    /// </summary>
    public void LoadChaper(ChapterData chapter, CallBack<ChaperAbstract> call)
    {
        if (null != mChaperInst)
        {
            mChaperInst.Close();
            mChaperInst = null;
        }
        // If the style is none of PT, JY or EM, mChaperInst stays null. The load and its callback
        // are then skipped, and only LoadStoryPlay runs.
        InitChaper(chapter.Style);
        if (mChaperInst != null)
        {
            // The widget is named after its style, for example "PT".
            mChaperInst.name = chapter.Style.ToString();
            mChaperInst.Load(chapter, () =>
            {
                if (call != null) call(mChaperInst);
                LRBtnControl();
                LoadLevelDiffBtn();
                Finish();
            });
        }
        // Runs right away, not inside the load callback, so it reads CurrentChapterData as it
        // stands at this moment.
        LoadStoryPlay();
    }

    /// <summary>
    /// Stores the style and clones the shared template with the component that matches it:
    /// NormalChaper for PT, EliteChaper for JY and NightmareChaper for EM.
    /// </summary>
    private void InitChaper(LevelStyle style)
    {
        LevelModel.inst.Style = style;
        if (style == LevelStyle.PT)
            mChaperInst = GetWidgets<NormalChaper>(mChaperTemp, mChapterContainer);
        else if (style == LevelStyle.JY)
            mChaperInst = GetWidgets<EliteChaper>(mChaperTemp, mChapterContainer);
        else if (style == LevelStyle.EM)
            mChaperInst = GetWidgets<NightmareChaper>(mChaperTemp, mChapterContainer);
    }


    /// <summary>
    /// The story button is shown only when StoryRePlayModel allows a replay for PVE in the current
    /// chapter. It is then passed to FunOpenManager's PlotReview check.
    /// </summary>
    public void LoadStoryPlay()
    {
        mStory.gameObject.SetActive(StoryRePlayModel.Inst.CanShowStory(Def.eSceneType.PVE, LevelModel.inst.CurrentChapterData.Id));
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.PlotReview, mStory.gameObject);
    }

    /// <summary>
    /// Enables all three buttons first, then disables the one for the current style and swaps the
    /// sprites to match. A style outside the three leaves every button enabled and the sprites
    /// unchanged.
    /// </summary>
    private void LoadLevelDiffBtn()
    {
        mPTBtn.isEnabled = true;
        mJYBtn.isEnabled = true;
        mEMBtn.isEnabled = true;
        if (LevelModel.inst.Style == LevelStyle.PT)
        {
            mPTBtn.isEnabled = false;
            mPTBtn.GetComponent<UISprite>().spriteName = "btn_pt_down";
            mJYBtn.GetComponent<UISprite>().spriteName = "btn_jy";
            mEMBtn.GetComponent<UISprite>().spriteName = "btn_em";
            mTypeName.spriteName = "pt_title";
        }
        else if (LevelModel.inst.Style == LevelStyle.JY)
        {
            mJYBtn.isEnabled = false;
            mPTBtn.GetComponent<UISprite>().spriteName = "btn_pt";
            mJYBtn.GetComponent<UISprite>().spriteName = "btn_jy_down";
            mEMBtn.GetComponent<UISprite>().spriteName = "btn_em";
            mTypeName.spriteName = "jy_title";
        }
        else if (LevelModel.inst.Style == LevelStyle.EM)
        {
            mEMBtn.isEnabled = false;
            mPTBtn.GetComponent<UISprite>().spriteName = "btn_pt";
            mJYBtn.GetComponent<UISprite>().spriteName = "btn_jy";
            mEMBtn.GetComponent<UISprite>().spriteName = "btn_em_down";
            mTypeName.spriteName = "em_title";
        }
    }

    /// <summary>
    /// Each style handler disables its own button and mGoNewLevel, then reloads inside WuEffect.
    /// The reload goes to the level recorded for that style if there is one, and otherwise to the
    /// style's next chapter.
    /// </summary>
    private void DiffClick()
    {
        mPTBtn.OnClickCallback = arg =>
        {
            Audio.PlaySound("EffectUI/common_enter_map", Def.AudioSoundType.UI.GetHashCode());
            // Disabling the clicked button and mGoNewLevel blocks a second switch until the cloud
            // transition's callback re-enables mGoNewLevel.
            mPTBtn.isEnabled = false;
            mGoNewLevel.isEnabled = false;
            WuEffect(() =>
            {
                // ExchangeDiffRecordNormalLevel holds the level to go back to for PT. Its chapter
                // is found by level Id so the move lands in the right chapter.
                if (LevelModel.inst.ExchangeDiffRecordNormalLevel != null)
                {
                    ChapterData findChapter =
                        LevelModel.inst.GetChapterByLevelId(LevelModel.inst.ExchangeDiffRecordNormalLevel.Id);
                    LoadChaper(findChapter, chaper => { chaper.GoLevel(LevelModel.inst.ExchangeDiffRecordNormalLevel); });
                }
                else
                {
                    // In this branch the record is null, so the chapter widget's GoLevel receives
                    // null.
                    LoadChaper(LevelStyle.PT, chaper => { chaper.GoLevel(LevelModel.inst.ExchangeDiffRecordNormalLevel); });
                }
                // The style buttons are refreshed here right after LoadChaper returns, and again
                // in LoadChaper's own load callback.
                LoadLevelDiffBtn();
                OpenWu();
                mGoNewLevel.isEnabled = true;
            });
        };
        mJYBtn.OnClickCallback = arg =>
        {
            // CheckJYChaper returns its refusal text through str. On failure the tip shows and no
            // button is disabled.
            string str = string.Empty;
            if (!LevelModel.inst.CheckJYChaper(out str))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, str);
                return;
            }
            Audio.PlaySound("EffectUI/common_enter_map", Def.AudioSoundType.UI.GetHashCode());
            mJYBtn.isEnabled = false;
            mGoNewLevel.isEnabled = false;
            WuEffect(() =>
            {
                if (LevelModel.inst.ExchangeDiffRecordEliteLevel != null)
                {
                    ChapterData findChapter =
                        LevelModel.inst.GetChapterByLevelId(LevelModel.inst.ExchangeDiffRecordEliteLevel.Id);
                    LoadChaper(findChapter, chaper => { chaper.GoLevel(LevelModel.inst.ExchangeDiffRecordEliteLevel); });
                }
                else
                {
                    LoadChaper(LevelStyle.JY, chaper => { chaper.GoLevel(LevelModel.inst.ExchangeDiffRecordEliteLevel); });
                }
                LoadLevelDiffBtn();
                OpenWu();  
                mGoNewLevel.isEnabled = true;
                // Unlike the other two styles, JY also dispatches LevelJYOpen after switching.
                GlobalEvent.dispatch(eEventName.LevelJYOpen);
            });
        };
        mEMBtn.OnClickCallback = arg =>
        {
            string str = string.Empty;
            // EM has its own gate, CheckEMChaper, and shows its message through SmallTipsShow in
            // the same way.
            if (!LevelModel.inst.CheckEMChaper(out str))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, str);
                return;
            }
            Audio.PlaySound("EffectUI/common_enter_map", Def.AudioSoundType.UI.GetHashCode());
            mEMBtn.isEnabled = false;
            mGoNewLevel.isEnabled = false;
            WuEffect(() =>
            {
                if (LevelModel.inst.ExchangeDiffRecordNightmareLevel != null)
                {
                    ChapterData findChapter =
                        LevelModel.inst.GetChapterByLevelId(LevelModel.inst.ExchangeDiffRecordNightmareLevel.Id);
                    LoadChaper(findChapter,
                        chaper => { chaper.GoLevel(LevelModel.inst.ExchangeDiffRecordNightmareLevel); });
                }
                else
                {
                    LoadChaper(LevelStyle.EM, chaper => { chaper.GoLevel(LevelModel.inst.ExchangeDiffRecordNightmareLevel); });
                }
                LoadLevelDiffBtn();
                OpenWu();
                mGoNewLevel.isEnabled = true;
            });
        };
    }

    /// <summary>
    /// m_model is set to 1 before OnInit, then the data is refreshed once.
    /// </summary>
    public void LoadAwardPreView()
    {
        mAwardPreView = GetWidgets<AwardPreView>(mAwardPreViewPrefab, mAwardPreViewRoot);
        mAwardPreView.m_model = 1;
        mAwardPreView.OnInit();
        mAwardPreView.OnRefreshData();
    }

    /// <summary>
    /// A null chapter falls back to LevelModel's next chapter. If that is also null, the label is
    /// left unchanged.
    /// </summary>
    public void LoadChaperName(ChapterData chapter)
    {
        if(chapter == null) chapter = LevelModel.inst.GetNextChapter();
        if (chapter != null) mChapterName.setText(chapter.Name);
    }

    /// <summary>
    /// Sets the chest label to stars earned over the next award threshold. The loop stops at the
    /// first threshold above the earned stars and steps past a threshold equal to them. The last
    /// index always takes the final threshold. With thresholds 10, 20, 30: 15 stars gives "15/20",
    /// 20 gives "20/30", 30 gives "30/30", 35 gives "35/30". With no awards the label reads "n/0".
    /// </summary>
    public void LoadStarBox(ChapterData cData)
    {
        int curStar = LevelModel.inst.GetChapterGainTotalStar(cData.Id);
        int needStar = 0;
        for (int i = 0; i < cData.Awards.Count; i++)
        {
            if (curStar <= Utils.StrToInt(cData.Awards[i].StarNum))
            {
                needStar = Utils.StrToInt(cData.Awards[i].StarNum);
                if (curStar != Utils.StrToInt(cData.Awards[i].StarNum))
                {
                    break;
                }
            }
            if (i == cData.Awards.Count - 1)
            {
                needStar = Utils.StrToInt(cData.Awards[i].StarNum);
            }
        }
        // The earned total is written back into cData.TotalStar for other readers of the chapter
        // data.
        cData.TotalStar = curStar;
        FUILabel mStarLabel = find<FUILabel>(mBox.transform, "tip/star");
        if (curStar > needStar)
        {
            mStarLabel.text = curStar + ("/" + needStar);
        }
        else
        {
            mStarLabel.text = curStar + ("/" + needStar);
        }
        mBox.isEnabled = true;

        // A click first removes any "helper" guide effect under the chest and then opens the
        // chapter award popup.
        mBox.OnClickCallback = bx =>
        {

            if (mBox.transform.Find("helper"))
            {
                UnityEngine.Object.DestroyImmediate(mBox.transform.Find("helper").gameObject);
            }
            OpenChapterAwardsView(cData);
        };

        GameObject mBoxRedDot = mBox.transform.Find("red").gameObject;
        // The chest is passed to FunOpenManager's StarAward check. The red dot shows whether
        // LevelModel reports an award ready to collect for this chapter.
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.StarAward, mBox.gameObject);
        mBoxRedDot.SetActive(LevelModel.inst.CheckBoxGet(cData.Id));
        //display help box
        if (!String.IsNullOrEmpty(LevelModel.inst.InSrc) && LevelModel.inst.InSrc.Equals("helper"))
        {
            // InSrc is cleared as it is used, so a "helper" request shows the guide effect once.
            // Otherwise any leftover helper is removed.
            LevelModel.inst.InSrc = null;
            // The effect is renamed "helper" so the click handler and the else branch can find it
            // again.
            Loader.getUIEffect("Novice_Guide/Novice_Guide", mBox.transform, (g) => { g.name = "helper"; });
        }
        else
        {
            if (mBox.transform.Find("helper"))
            {
                UnityEngine.Object.DestroyImmediate(mBox.transform.Find("helper").gameObject);
            }
        }
        


    }

    /// <summary>
    /// Opens the award list for this chapter. When the list dispatches ChapterAwardsViewClose, the
    /// chest red dot is checked again, since collecting an award can change it.
    /// </summary>
    private void OpenChapterAwardsView(ChapterData cData)
    {
        ChapterAwardsView pop = GetWidgets<ChapterAwardsView>(mChapterAwardsViewPrefab, mLoadContainer);
        pop.chapterId = cData.Id;
        pop.AddEventListenerTarget(GlobalEvent.inst, eEventName.ChapterAwardsViewClose, (msg) =>
        {
            GameObject mBoxRedDot = mBox.transform.Find("red").gameObject;
            mBoxRedDot.SetActive(LevelModel.inst.CheckBoxGet(cData.Id));
        }, false);
    }

    /// <summary>
    /// Resets the chest for a chapter with no star rewards: disabled, no red dot, label "0/0".
    /// </summary>
    public void ClearBox()
    {
        mBox.GetComponent<FUIButton>().isEnabled = false;
        mBox.transform.Find("red").gameObject.SetActive(false);
        mBox.transform.Find("tip/star").GetComponent<FUILabel>().text = 0 + "/" + 0;
    }
    /// <summary>
    /// Toggles the chooser. If the popup is already open it is closed and the arrow points to -90.
    /// Otherwise the arrow points to 90 and the view is loaded asynchronously. mChooseChaperView is
    /// set only when the load calls back.
    /// </summary>
    public void OnChooseChaper(GameObject go)
    {
        if (null != mChooseChaperView)
        {
            mChooseChaperView.Close();
            mChooseChaperArrows.transform.localEulerAngles = new Vector3(0, 0, -90);
            mChooseChaperView = null;
            return;
        }
        mChooseChaperArrows.transform.localEulerAngles = new Vector3(0, 0, 90);
        GetWidgets<ChooseChaperView>("LevelView/ChooseChaperView", view =>
        {
            mChooseChaperView = view;
            // The chooser lists the chapters of the current style only. Its callback turns the
            // arrow back to -90.
            view.LoadChapers(mChooseChaper.transform, LevelModel.inst.GetChapterListByStyle(LevelModel.inst.Style),()=>
            {
                mChooseChaperArrows.transform.localEulerAngles = new Vector3(0, 0, -90);
            });
        }, mLoadContainer, false);
    }

    /// <summary>
    /// Rebuilds the level chooser grid with one entry per non-small level. The shown numbers count
    /// only those entries, so levels of types large, small, boss are labelled 1 and 2. Each entry
    /// gets one cloned star per earned star.
    /// </summary>
    public void InitChooseLevel(ChapterData chapter)
    {
        ClearChooseLevel();
        for (int count = 1, i = 0; i < chapter.Levels.Count; i++)
        {
            LevelData level = chapter.Levels[i];
            if (level.CType != Def.eSceneChildType.small)
            {
                Transform trans = NGUITools.AddChild(mChooseGrid.gameObject, mTempLevel.gameObject).transform;
                trans.gameObject.SetActive(true);
                Transform iconTrans = trans.Find("icon");
                // Both the entry and its icon are named after the level Id, because the click
                // handler looks the level up by the clicked object's name.
                trans.name = level.Id;
                iconTrans.name = level.Id;
                UITable starTable = find<UITable>(trans, "starTable");
                for (int n = 0; n < level.Star; n++)
                {
                    GameObject go = NGUITools.AddChild(starTable.gameObject, mTempStar.gameObject);
                    go.gameObject.SetActive(true);
                }
                starTable.repositionNow = true;
                FUIButton iconBtn = iconTrans.GetComponent<FUIButton>();
                UISprite iconBg = iconBtn.GetComponent<UISprite>();
                FUILabel iconName = find<FUILabel>(trans, "name");
                // An enabled but unpassed level shows "point_opening", a passed one "point_open",
                // and any other "point_close" with no number.
                if (level.Enable && !level.Pass)
                {
                    iconBg.spriteName = "point_opening";
                    iconName.text = count.ToString();
                }
                else if (level.Pass)
                {
                    iconBg.spriteName = "point_open";
                    iconName.text = count.ToString();
                }
                else
                {
                    iconBg.spriteName = "point_close";
                    iconName.text = "";
                }
                iconBtn.OnClickCallback = curGo =>
                {
                    // The UI is locked for 0.5 before any check. The explicit unlock comes only
                    // from WaitChooseLevelMove's callback.
                    BaseView.LockUI(this + "-> ChooseLevel",true,"" , 0.5f);
                    LevelData currentLevel = LevelModel.inst.GetLevelDataByLevelId(curGo.name);
                    // The captured level decides whether the tap is refused. The level looked up
                    // by name is only compared with the current one.
                    if (!level.Pass && !level.Enable)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_344"));
                        return;
                    }
                    // Tapping the level that is already current does nothing. Any other level
                    // clears the chapter's level info and runs the move as a coroutine on this
                    // view.
                    if (LevelModel.inst.CurrentLevelData != null && !LevelModel.inst.CurrentLevelData.Id.Equals(currentLevel.Id))
                    {
                        mChaperInst.DestoryLevelInfo();
                        StartCoroutine(mChaperInst.WaitChooseLevelMove(level,()=>
                        {
                            BaseView.LockUI(this + "-> ChooseLevel", false , "" , 0f);
                        }));
                    }
                };
                count++;
            }
        }
        mChooseGrid.repositionNow = true;
    }

    /// <summary>
    /// Object.Destroy is deferred to the end of the frame, so the children being removed stay
    /// listed while this loop runs.
    /// </summary>
    public void ClearChooseLevel()
    {
        if (mChooseGrid.GetChildList().Count > 0)
        {
            for (int i = 0; i < mChooseGrid.GetChildList().Count; i++)
            {
                UnityEngine.Object.Destroy(mChooseGrid.GetChildList()[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Sets up both arrows for the current chapter. The left arrow shows when a usable earlier
    /// chapter exists. The right arrow shows white and tweening when the next chapter is usable. It
    /// shows grey and still when the next chapter exists but LevelModel returns a refusal message.
    /// Otherwise it is hidden.
    /// </summary>
    void LRBtnControl()
    {

        if (LevelModel.inst.CurrentChapterData != null)
        {

            if (LevelModel.inst.GetUsableFrontChapter(LevelModel.inst.CurrentChapterData.Id) != null)
            {
                // The tween moves the arrow 20 units outward and back over 0.8 each way; for
                // example, a rest x of -300 swings between -300 and -320.
                Vector3 toPos = mLPos - new Vector3(20, 0, 0);
                TweenPosition tween = TweenPosition.Begin(mLBtn.gameObject, 0.8f, toPos);
                tween.style = UITweener.Style.PingPong;
                tween.from = mLPos;
                mLBtn.gameObject.SetActive(true);
            }
            else
            {
                mLBtn.gameObject.SetActive(false);
            }

            string conMsg = string.Empty;
            if (LevelModel.inst.GetUsableNextChapter(LevelModel.inst.CurrentChapterData.NextCId,out conMsg) != null)
            {
                Vector3 toPos = mRPos + new Vector3(20, 0, 0);
                TweenPosition tween = TweenPosition.Begin(mRBtn.gameObject, 0.8f, toPos);
                tween.style = UITweener.Style.PingPong;
                tween.from = mRPos;
                mRBtn.gameObject.SetActive(true);
                ChangeBtnColor(mRBtn, DefColor.WHITE);
            }
            else if(!string.IsNullOrEmpty(conMsg))
            {
                mRBtn.gameObject.SetActive(true);
                // ResetLRBtnTween(true, false) keeps the left tween running and stops the right
                // one, so the greyed right arrow stays still.
                ResetLRBtnTween(true, false);
                ChangeBtnColor(mRBtn, DefColor.DISABLE_BTN);
            }
            else
            {
                mRBtn.gameObject.SetActive(false);
            }

            // The front chapter is looked up again at click time, because CurrentChapterData may
            // have changed since the arrows were set up.
            mLBtn.OnClickCallback = go =>
            {
                ChapterData frontChapter = LevelModel.inst.GetUsableFrontChapter(LevelModel.inst.CurrentChapterData.Id);
                ChangeBtnColor(mRBtn, Color.white);
                if (frontChapter == null)
                {
                    mLBtn.gameObject.SetActive(false);
                    mRBtn.gameObject.SetActive(true);
                }
                else
                {
                    mLBtn.gameObject.SetActive(false);
                    mRBtn.gameObject.SetActive(false);
                    // The chapter load and the arrow restore are both started inside the cloud
                    // callback. The arrows come back 1 second later, judged against the new
                    // current chapter.
                    WuEffect(() =>
                    {
                        Debug.Log("上一章节为： " + frontChapter.Id);
                        LoadChaper(frontChapter, chaper =>
                        {
                            // Going back lands on the end level of the previous chapter, not its
                            // newest one.
                            chaper.GoEndLevel();
                            OpenWu();
                            GlobalEvent.dispatch(eEventName.LevelChapterChange);
                        });
                        DelayRun(1, () =>
                        {
                            mRBtn.gameObject.SetActive(true);
                            if (LevelModel.inst.CurrentChapterData != null && LevelModel.inst.GetUsableFrontChapter(LevelModel.inst.CurrentChapterData.Id) == null)
                            {
                                mLBtn.gameObject.SetActive(false);
                                ResetLRBtnTween(false, true);
                            }
                            else
                            {
                                mLBtn.gameObject.SetActive(true);
                                ResetLRBtnTween(true, true);
                            }
                        });
                    });
                }

            };

            // conMsg is the local captured from LRBtnControl, cleared and refilled on each click.
            // There are three outcomes: no next chapter hides the arrow, a refusal message greys
            // it and shows the tip, and otherwise the next chapter is loaded.
            mRBtn.OnClickCallback = go =>
            {
                conMsg = string.Empty;
                ChapterData nextChapter = LevelModel.inst.GetUsableNextChapter(LevelModel.inst.CurrentChapterData.NextCId,out conMsg);
                if (nextChapter == null && string.IsNullOrEmpty(conMsg))
                {
                    mRBtn.gameObject.SetActive(false);
                    return;
                }
                if(!string.IsNullOrEmpty(conMsg))
                {
                    mRBtn.gameObject.SetActive(true);
                    ChangeBtnColor(mRBtn,DefColor.DISABLE_BTN);
                    GlobalEvent.dispatch(eEventName.SmallTipsShow,conMsg);
                    return;
                }
                mLBtn.gameObject.SetActive(false);
                mRBtn.gameObject.SetActive(false);
                WuEffect(() =>
                {
                    Debug.Log("下一章节为： " + nextChapter.Id);

                    LoadChaper(nextChapter, chaper =>
                    {
                        // A chapter that is already passed opens at its end level; an unfinished
                        // one opens at its newest level.
                        if (LevelModel.inst.CheckChaperPass(nextChapter.Id)) chaper.GoEndLevel();
                        else chaper.GoNewLevel();
                        OpenWu();
                        GlobalEvent.dispatch(eEventName.LevelChapterChange);
                    });
                    DelayRun(1, () =>
                    {
                        mLBtn.gameObject.SetActive(true);
                        conMsg = String.Empty;
                        // After the reload, the next chapter is checked again from the new current
                        // chapter, which gives the arrow the same three outcomes as the click.
                        ChapterData chp = LevelModel.inst.GetUsableNextChapter(LevelModel.inst.CurrentChapterData.NextCId,out conMsg);
                        if (chp == null && string.IsNullOrEmpty(conMsg))
                        {
                            mRBtn.gameObject.SetActive(false); return;
                        } 
                        if(!string.IsNullOrEmpty(conMsg))
                        {
                            mRBtn.gameObject.SetActive(true);
                            ResetLRBtnTween(true,false);
                            ChangeBtnColor(mRBtn,DefColor.DISABLE_BTN);
                            return;
                        }
                        mRBtn.gameObject.SetActive(true);
                        ChangeBtnColor(mRBtn,Color.white);
                        ResetLRBtnTween(true, true);
                    });
                });
            };
        }
    }

    /// <summary>
    /// 改变按钮颜色
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="c"></param>
    private void ChangeBtnColor(FUIButton btn, Color c)
    {
        btn.defaultColor = c;
        btn.pressed = c;
        btn.hover = c;
    }

    /// <summary>
    /// For each arrow, true restarts its tween from the beginning, or creates the 20-unit ping-pong
    /// tween if the arrow has none yet. False disables the tween, so the arrow stops moving.
    /// </summary>
    private void ResetLRBtnTween(bool l, bool r)
    {
        if (l)
        {
            if (mLBtn.GetComponent<TweenPosition>())
            {
                mLBtn.GetComponent<TweenPosition>().enabled = true;
                mLBtn.GetComponent<TweenPosition>().ResetToBeginning();
            }
            else
            {
                Vector3 toPos = mLPos - new Vector3(20, 0, 0);
                TweenPosition tween = TweenPosition.Begin(mLBtn.gameObject, 0.8f, toPos);
                tween.style = UITweener.Style.PingPong;
                tween.from = mLPos;
            }
        }
        else
        {
            if (mLBtn.GetComponent<TweenPosition>()) mLBtn.GetComponent<TweenPosition>().enabled = false;
        }

        if (r)
        {
            if (mRBtn.GetComponent<TweenPosition>())
            {
                mRBtn.GetComponent<TweenPosition>().enabled = true;
                mRBtn.GetComponent<TweenPosition>().ResetToBeginning();
            }
            else
            {
                Vector3 toPos = mRPos + new Vector3(20, 0, 0);
                TweenPosition tween = TweenPosition.Begin(mRBtn.gameObject, 0.8f, toPos);
                tween.style = UITweener.Style.PingPong;
                tween.from = mRPos;
            }
        }
        else
        {
            if (mRBtn.GetComponent<TweenPosition>()) mRBtn.GetComponent<TweenPosition>().enabled = false;
        }

        
    }

    /// <summary>
    /// Moves to LevelModel's next level and opens its description. If that level is already current
    /// and a description view exists, nothing happens. Within the same chapter the move is direct;
    /// otherwise the next chapter of the current style is loaded behind the cloud transition.
    /// Without a chapter widget, nothing happens.
    /// </summary>
    private void GoToNewLevel(GameObject go)
    {
        LevelData newLevel = LevelModel.inst.GetNextLevel();
        if (newLevel.Id.Equals(LevelModel.inst.CurrentLevelData.Id) && null != mLevelDescriptionView) return;
        if (mChaperInst)
        {
            if (LevelModel.inst.CurrentChapterData.ConstansLevel(newLevel.Id))
            {
                mChaperInst.GoNewLevel();
                OpenLevelDescView(newLevel);
            }
            else
            {
                WuEffect(() =>
                {
                    LoadChaper(LevelModel.inst.Style, chaper =>
                    {
                        chaper.GoNewLevel();
                        OpenWu();
                        OpenLevelDescView(newLevel);
                    });
                });
            }
        }
    }


    /// <summary>
    /// Only one callback is held at a time, so a second WuEffect before the clouds close replaces
    /// the first callback.
    /// </summary>
    private CallBack lCloudCall;
    /// <summary>
    /// Shows the cloud view for the level screen and listens for CloudCloseComplete. The stored
    /// callback usually reloads a chapter and then calls OpenWu to reveal it.
    /// </summary>
    private void WuEffect(CallBack call)
    {
        lCloudCall = call;
        GlobalEvent.dispatch(eEventName.CloudViewShow, CloudFunType.LevelView);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.CloudCloseComplete, OnCloudCloseComplete);
    }

    void OnCloudCloseComplete(params object[] args)
    {
        // Casting this to bool uses Unity's destroyed-object check, so the callback is skipped
        // once the view is gone.
        if ((lCloudCall != null) && (bool) this)
        {
            lCloudCall();
        }
    }

    /// <summary>
    /// Dispatches CloudOpen, which callers use after their chapter has reloaded.
    /// </summary>
    private void OpenWu()
    {
        GlobalEvent.dispatch(eEventName.CloudOpen);

    }

    /// <summary>
    /// Moves between levels by swipe. The swipe must be allowed by GuideModel, need a chapter
    /// widget and a UIMask target, and reach a velocity of at least 41. A right swipe moves back
    /// and a left swipe moves forward. Only large levels are stops, and boss levels too on JY and
    /// EM.
    /// </summary>
    private void OnFingerSwipe(GameObject target,SlipDirection direction,float velocity)
    {
        if (!GuideModel.inst.CheckLevelSwipe()) return;
        if(null == mChaperInst || null == target) return;
        if (target.tag.Equals("UIMask"))
        {
            if (direction == SlipDirection.Right && velocity >= 41)
            {
                Dictionary<string, Def.eSceneChildType> filterDic = new Dictionary<string, Def.eSceneChildType>();
                filterDic.Add("large", Def.eSceneChildType.large);
                if (LevelModel.inst.Style == LevelStyle.JY || LevelModel.inst.Style == LevelStyle.EM)
                {
                    filterDic.Add("boss", Def.eSceneChildType.boss);
                }
               
                LevelData beforeLevel = LevelModel.inst.GetBeforeLevelByType(LevelModel.inst.CurrentLevelData,
                    filterDic);
                // A backward target outside the current chapter is ignored, so a swipe never
                // changes the chapter.
                if (beforeLevel == null || !LevelModel.inst.CurrentChapterData.ConstansLevel(beforeLevel.Id)) return;
                mChaperInst.GoLevel(LevelModel.inst.GetCanMoveLevelByCurrent(),
                    LevelModel.inst.GetCanMoveLevel(beforeLevel), false);
            }

            if ((direction == SlipDirection.Left && velocity >= 41))
            {
                // Moving forward from a non-small level requires it to be passed. Only an error
                // log is written when it is not.
                if (LevelModel.inst.CurrentLevelData.CType != Def.eSceneChildType.small &&
                    !LevelModel.inst.CurrentLevelData.Pass)
                {
                    Log.error("大关卡未通关不能移动");
                    return;
                }

                Dictionary<string, Def.eSceneChildType> filterDic = new Dictionary<string, Def.eSceneChildType>();
                filterDic.Add("large", Def.eSceneChildType.large);
                if (LevelModel.inst.Style == LevelStyle.JY || LevelModel.inst.Style == LevelStyle.EM)
                {
                    filterDic.Add("boss", Def.eSceneChildType.boss);
                }
                LevelData afterLevel = LevelModel.inst.GetAfterLevelByType(LevelModel.inst.CurrentLevelData, filterDic);
                LevelData canMoveCurrent = LevelModel.inst.GetCanMoveLevelByCurrent();
                // The forward target must be in the same chapter as the level the model reports as
                // movable from the current one.
                if (afterLevel == null || afterLevel.ChapterId != canMoveCurrent.ChapterId) return;

                mChaperInst.GoLevel(canMoveCurrent,
                    LevelModel.inst.GetCanMoveLevel(afterLevel), true);
            }
        }
    }


    /// <summary>
    /// Screen position of a press that began over a level collider. Vector3.zero means no press is
    /// pending.
    /// </summary>
    private Vector3 mHitLevelPoint = Vector3.zero;
    /// <summary>
    /// Turns a tap on a level in the 3D chapter scene into LevelClick. A press is recorded only
    /// when the UI ray hits the NGUI layer and the chapter camera's ray hits the Pve layer. A
    /// release counts only under the same ray tests and when it stays within 40 pixels of the press
    /// on each axis.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        #region
        if (Input.GetMouseButtonDown(0))
        {
            if (mHitLevelPoint == Vector3.zero)
            {
                mHitLevelPoint = Vector3.zero;
                Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                int layerId = LayerMask.NameToLayer(Def.LAYER.Pve.ToString());
                int nguiId = LayerMask.NameToLayer(Def.LAYER.NGUI.ToString());
                // The condition holds whenever the ray hits anything on the NGUI layer, whatever
                // its tag.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << nguiId)
                    || (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << nguiId) && hit.collider.tag.Equals("UIMask"))
                    || (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << nguiId) && hit.collider.tag.Equals("GuideConstraintNo")))
                {
                    if (mChaperInst && mChaperInst.mChapterCamera)
                    {
                        Ray ray3 = mChaperInst.mChapterCamera.ScreenPointToRay(Input.mousePosition);
                        RaycastHit hit3;
                        if (Physics.Raycast(ray3, out hit3, Mathf.Infinity, 1 << layerId))
                        {
                            mHitLevelPoint = Input.mousePosition;
                            Log.l("Raycast", mHitLevelPoint);
                        }
                    }
                }

            }

        }

        // The release is processed only while a press is pending. mHitLevelPoint is reset at the
        // end in every case, so each press is handled at most once.
        if (Input.GetMouseButtonUp(0) && Vector3.zero != mHitLevelPoint)
        {
            Ray ray2 = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit2;
            int layerId = LayerMask.NameToLayer(Def.LAYER.Pve.ToString());
            int nguiId = LayerMask.NameToLayer(Def.LAYER.NGUI.ToString());
            if (Physics.Raycast(ray2, out hit2, Mathf.Infinity, 1 << nguiId)
                || (Physics.Raycast(ray2, out hit2, Mathf.Infinity, 1 << nguiId) && hit2.collider.tag.Equals("UIMask"))
                || (Physics.Raycast(ray2, out hit2, Mathf.Infinity, 1 << nguiId) && hit2.collider.tag.Equals("GameNetTips"))
                || (Physics.Raycast(ray2, out hit2, Mathf.Infinity, 1 << nguiId) && hit2.collider.tag.Equals("GuideConstraintNo")))
            {
                if (mChaperInst && mChaperInst.mChapterCamera)
                {
                    Log.l("uiCamera", mUiCamera.MCurrentTouch);
                    // NGUI's touch must still carry a click notification, and its pressed object
                    // must equal its current one. This rejects drags that leave the object they
                    // started on.
                    if (null != mUiCamera && mUiCamera.MCurrentTouch != null && mUiCamera.MCurrentTouch.clickNotification != UICamera.ClickNotification.None && mUiCamera.MCurrentTouch.pressed == mUiCamera.MCurrentTouch.current)
                    {
                        Ray ray3 = mChaperInst.mChapterCamera.ScreenPointToRay(Input.mousePosition);
                        RaycastHit hit3;
                        if (Physics.Raycast(ray3, out hit3, Mathf.Infinity, 1 << layerId))
                        {
                            GameObject go = hit3.collider.gameObject;
                            // Drift is measured per axis. A press at (100,200) released at
                            // (130,230) drifts 30 and 30 and counts as a click; a release at
                            // (150,200) drifts 50 and is ignored.
                            float xOff = Mathf.Abs((mHitLevelPoint - Input.mousePosition).x);
                            float yOff = Mathf.Abs((mHitLevelPoint - Input.mousePosition).y);
                            Log.l("LevelView ", xOff, yOff, go);
                            if (xOff <= 40f && yOff <= 40f && go)
                            {
                                // The collider's object name is used as the level Id.
                                LevelClick(go.name);
                            }
                        }

                    }

                }
            }
            mHitLevelPoint = Vector3.zero;
        }


        #endregion
    }


    /// <summary>
    /// Set while a description view is loading, so a second tap cannot open another. It is cleared
    /// in the view's InitData callback and by its back button.
    /// </summary>
    private bool mIsOpenningLevelDescView = false;
    /// <summary>
    /// Checks run in order: the level must be enabled, and the player's level must reach MaxLv.
    /// Each failure shows its tip and stops.
    /// </summary>
    void LevelClick(string id)
    {
        LevelData levelData = LevelModel.inst.GetLevelDataByLevelId(id);
        Log.l("LevelClick", levelData.Enable);
        if (!levelData.Enable)
        { 
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_344"), Vector3.zero);
            return;
        }
        if (UserInfoModel.inst.Lv < levelData.MaxLv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantOpenForLv"), Vector3.zero);
            return;
        }
        OpenLevelDescView(levelData);
    }

    /// <summary>
    /// Hides or restores the surroundings of a full panel. With true, the user title is destroyed.
    /// With false, it is rebuilt if missing and the style buttons are refreshed. Either way, the
    /// animation content, the award preview elements and the chest effect are toggled. Exceptions
    /// are caught and logged along with the objects involved.
    /// </summary>
    void HideView(bool state)
    {
        try
        {
            if (null != mUserTitle)
            {
                if (state)
                {
                    DestroyImmediate(mUserTitle.gameObject);
                    mUserTitle = null;
                }
            }
            else if (!state)
            {
                //已经释放了UserTitle，重新实例化Userttitle
                mUserTitle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], mResouce.transform);
            }
            if (!state)
                LoadLevelDiffBtn();
            ViewInfo.UI_AnimContent.SetActive(!state);
            mAwardPreView.OnShowOrHideElement(!state);
            // The chest effect under the red dot is toggled only while the red dot is active.
            if (mBox.transform.Find("red").gameObject.activeSelf)
            {
                mBox.transform.Find("red/tx/ChestsEffect").gameObject.SetActive(!state);
            }
        }
        catch (Exception e)
        {
            Log.error(e,mUserTitle,state,ViewInfo.UI_AnimContent,mAwardPreView,mBox);
            Log.error(mBox.transform.Find("red/tx/ChestsEffect"));
        }
    }

    /// <summary>
    /// Opens one description view for a level and wires its buttons once the view reports ready.
    /// The surroundings are hidden through the combiner's completion call, after the view's
    /// FinishHandle completes.
    /// </summary>
    private void OpenLevelDescView(LevelData levelData)
    {
        if (mIsOpenningLevelDescView) return;
        mIsOpenningLevelDescView = true;
        Log.l("OpenLevelDescView");
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(() =>
        {
            HideView(true);
        });
        mLevelDescriptionView = GetWidgets<LevelDescriptionView>(mDescViewPrefab, mLoadContainer);
        mLevelDescriptionView.FinishHandle = combiner.CreateAsyncHandle();
        mLevelDescriptionView.InitData(Def.SrcType.PVE, levelData, trans =>
        {
            mIsOpenningLevelDescView = false;
            Log.l("OpenLevelDescView, levelDescriptionView");
            Transform backBtnTrans = trans.Find("Content/back");
            Transform attackBtnTrans = trans.Find("Content/next");
            Transform quickOneBtnTrans = trans.Find("Content/bottomBox/sd_1");
            Transform quickTenBtnTrans = trans.Find("Content/bottomBox/sd_10");

            #region 校验快速扫荡10次按钮

            // When the ten-sweep is unlocked, the lock text and VIP hint are hidden. When it is
            // locked, the ten-sweep button is greyed and the lock text shows the opening
            // condition.
            bool bIsOpening = FunOpenManager.GetInstance().CheckConditionFunOpenBy(OpenConditionFunType.SweepTen);
            if (bIsOpening)
            {
                trans.Find("Content/bottomBox/sdTenOpenLevel").gameObject.SetActive(false);
                trans.Find("Content/bottomBox/sdVip").gameObject.SetActive(false);
            }
            else
            {
                trans.Find("Content/bottomBox/sdTenOpenLevel").gameObject.SetActive(true);
                SetButtonGrey(quickTenBtnTrans, true);            
                FUILabel unLockTxt = trans.Find("Content/bottomBox/sdTenOpenLevel").GetComponent<FUILabel>();
                unLockTxt.text = FunOpenManager.GetInstance().GetOpenConditionTips(OpenConditionFunType.SweepTen);
            }
            #endregion


            // Back closes the whole level screen when the top history entry is a HeroRoleShow
            // event, or when it has a handler. Otherwise it only closes the description and
            // restores the surroundings. The HEROROLE_INDEX_XIAOYUZHOU_3 index always takes the
            // short path.
            backBtnTrans.GetComponent<FUIButton>().OnClickCallbackEnabledBtn = go =>
            {
                mIsOpenningLevelDescView = false;
                if (HeroRoleModel.inst.MHeroRoleIndex != HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3 
                    )
                {
                    if ((eEventName)History.Peek().Event == eEventName.HeroRoleShow)
                    {
                        SyncUiEvent synn = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.MainCompentUIClose,synn);
                        CloseAndDispatchFullView(synn);
                        synn.TryFinish();
                    } else if (History.Peek().Handler != null)
                    {   //第一次打开等级界面，直接杀掉。。。
                        SyncUiEvent synn = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.MainCompentUIClose, synn);
                        CloseAndDispatchFullView(synn);
                        synn.TryFinish();
                    }
                    else
                    {
                        mLevelDescriptionView.CloseWiget();
                        HideView(false);
                    }
                }
                else
                {
                    mLevelDescriptionView.CloseWiget();
                    HideView(false);
                }
            };
            // Fills the attempts label and sweep button states; for small-type levels it returns
            // without changes.
            UpdateNum(levelData);
            // The add-attempts button is wired only for non-small levels whose MaxTimes is between
            // 2 and 998. MaxTimes 3 qualifies, but 1 or 999 hides the whole count row.
            if (levelData.CType != Def.eSceneChildType.small && levelData.MaxTimes < 999 && levelData.MaxTimes > 1)
            {
                FUIButton addNum = trans.Find("Content/bottomBox/NumLabel/Addbtn").GetComponent<FUIButton>();
                addNum.OnClickCallback = go =>
                {
                    // With resets remaining, a purchase popup opens over the description and the
                    // counts are refreshed from the LevelData it sends back. Otherwise a message
                    // box offers the recharge view, which opens only when recharge is unlocked.
                    if (levelData.ResetTimes > 0)
                    {
                        BuyNumView pop = GetWidgets<BuyNumView>(ViewInfo.TransfDic["BuyNum"],
                            mLevelDescriptionView.transform);
                        pop.InIt(levelData);
                        pop.AddEventListenerTarget(GlobalEvent.inst, eLevelEvent.RestNumClose, (msg) =>
                        {
                            LevelData tempData = (LevelData)msg[0];
                            UpdateNum(tempData);
                        }, false);
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                        {
                            content = Lang.get("level_resetTip3"), btns = Lang.get("checkPrivilegBtn"),
                            callback = (type, arg) =>
                            {
                                if (type == 1)
                                {
                                    if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                    {
                                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                    }
                                    else ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                                }
                            }
                        });

                    }
                };
            }
            else
            {
                trans.Find("Content/bottomBox/NumLabel").gameObject.SetActive(false);
            }
            // Fight goes through OnBtnFightClick, which checks level, attempts and PVE points
            // before opening the team view.
            attackBtnTrans.GetComponent<FUIButton>().OnClickCallback = nextGo =>
            {
                OnBtnFightClick(levelData);
            };

            // A single sweep still has to pass SweepLevel's attempt, star, VIP and point checks.
            quickOneBtnTrans.GetComponent<FUIButton>().OnClickCallback = arg0 =>
            {
                SweepLevel(1, levelData, trans);
            };

            quickTenBtnTrans.GetComponent<FUIButton>().OnClickCallback = arg0 =>
            {

                if (!FunOpenManager.GetInstance().CheckConditionFunOpenBy(OpenConditionFunType.SweepTen))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow,
                        FunOpenManager.GetInstance().GetOpenConditionTips(OpenConditionFunType.SweepTen, false));
                    return;
                }
                else
                {
                    // Attempts left on this level, used to size the multi-sweep.
                    int sweepNum = levelData.MaxTimes - levelData.Times;
                    // Normal stages sweep 10 at once, or the 1 to 9 attempts left, as the button
                    // reads. Elite and nightmare stages start at 3 and may drop lower below.
                    int sweepCount = LevelModel.inst.Style == LevelStyle.PT ? 10 : 3;

                    // For JY and EM, 3 to 9 attempts left still sweep 3 and 1 or 2 sweep that
                    // many. With 2 left the count is 2, with 7 left it is 3, and with 12 or 0 left
                    // it stays 3. A PT level with 4 left sweeps 4, and with 0 left it sweeps 10.
                    if (LevelModel.inst.Style == LevelStyle.JY || LevelModel.inst.Style == LevelStyle.EM)
                    {
                        if (sweepNum < 10 && sweepNum >= 3)
                            sweepCount = 3;
                        else if (sweepNum < 3 && sweepNum >= 1)
                            sweepCount = sweepNum;
                    }
                    else if (sweepNum < 10 && sweepNum >= 1)
                        sweepCount = sweepNum;
                    // With no attempts left, SweepLevel's CheckFightTimes stops the sweep and
                    // offers more attempts instead.
                    SweepLevel(sweepCount, levelData, trans);
                }
               
                
            };
            // Sweep buttons are shown only for passed non-small levels, and showing them
            // dispatches GuideForOpenSweep.
            if (levelData.Pass && levelData.CType != Def.eSceneChildType.small)
            {
                quickOneBtnTrans.gameObject.SetActive(true);
                quickTenBtnTrans.gameObject.SetActive(true);
                GlobalEvent.dispatch(eEventName.GuideForOpenSweep);
            }
            else
            {
                quickOneBtnTrans.gameObject.SetActive(false);
                quickTenBtnTrans.gameObject.SetActive(false);
            }

            // For an unpassed level the VIP hint and lock text are hidden, overriding the
            // ten-sweep check above.
            if (!levelData.Pass)
            {
                trans.Find("Content/bottomBox/sdVip").gameObject.SetActive(false);
                trans.Find("Content/bottomBox/sdTenOpenLevel").gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Checks player level, then attempts, then PVE points, and the first failure stops. Reaching
    /// the final else with a non-small level would mean Times is at least MaxTimes, which
    /// CheckFightTimes already rejects. So in practice that branch covers passed small levels.
    /// </summary>
    private void OnBtnFightClick(LevelData levelData)
    {
        if (UserInfoModel.inst.Lv < levelData.MaxLv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantOpenForLv"), Vector3.zero);
            return;
        }
        if (!CheckFightTimes(levelData)) return;
        if (!CheckPve(levelData)) return;

        if (levelData.CType == Def.eSceneChildType.small && !levelData.Pass)
        {
            mLevelDescriptionView.CloseWiget();
            // The team view is opened directly here, because OpenTeamView itself calls
            // HideView(true).
            OpenTeamView(levelData);
        }
        else if (levelData.CType != Def.eSceneChildType.small && levelData.Times < levelData.MaxTimes)
        {
            mLevelDescriptionView.CloseWiget();
            // The surroundings are restored before OpenTeamView hides them again, which also
            // rebuilds the user title before it is destroyed.
            HideView(false);
            OpenTeamView(levelData);
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_challengeCountOver"), Vector3.zero);
        }

    }

    /// <summary>
    /// True greys the button and puts it in the disabled state through SetBttonDisableState. False
    /// restores the normal state, the white sprite and the other label effect colour.
    /// </summary>
    private void SetButtonGrey(Transform _trans, bool isgrey)
    {
        if (isgrey)
        {
            FUIButton btn = _trans.GetComponent<FUIButton>();
            UISprite btnImage = _trans.GetComponent<UISprite>();
            FUILabel btnText = _trans.GetComponentInChildren<FUILabel>();

            btnText.effectColor = new Color(0.17f, 0.17f, 0.17f);
            btn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            btnImage.color = DefColor.DISABLE_BTN;
        }
        else
        {
            FUIButton btn = _trans.GetComponent<FUIButton>();
            UISprite btnImage = _trans.GetComponent<UISprite>();
            FUILabel btnText = _trans.GetComponentInChildren<FUILabel>();

            btnText.effectColor = new Color(0.36f, 0.04f, 0.05f);
            btn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            btnImage.color = DefColor.WHITE;
        }
    }

    /// <summary>
    /// Runs after a sweep view closes. It refreshes the counts, then greys the ten-sweep when no
    /// attempts remain or the level has fewer than 3 stars. When the ten-sweep is locked, it stays
    /// grey and the VIP hint and lock text are shown.
    /// </summary>
    private void UpdateButtonState(LevelData data)
    {
        #region 更新快速扫荡10次按钮

        if (null != mLevelDescriptionView)
        {
            UpdateNum(data);
            Transform transform = mLevelDescriptionView.transform;
 
            Transform quickTenBtnTrans = transform.Find("Content/bottomBox/sd_10");

            bool bIsSweepTenOpening = FunOpenManager.GetInstance().CheckConditionFunOpenBy(OpenConditionFunType.SweepTen);
            if (bIsSweepTenOpening)
            {
                transform.Find("Content/bottomBox/sdTenOpenLevel").gameObject.SetActive(false);
                transform.Find("Content/bottomBox/sdVip").gameObject.SetActive(false);
                int restCount = data.MaxTimes - data.Times;
                if (restCount <= 0 || data.Star < 3)
                {
                    SetButtonGrey(quickTenBtnTrans, true);
                }
                else
                {
                    SetButtonGrey(quickTenBtnTrans, false);
                }
            }
            else
            {
                SetButtonGrey(quickTenBtnTrans, true);

                //显示VIP解锁快扫
                transform.Find("Content/bottomBox/sdVip").gameObject.SetActive(true);

                FUILabel unLockTxt = transform.Find("Content/bottomBox/sdTenOpenLevel").GetComponent<FUILabel>();
                unLockTxt.text = FunOpenManager.GetInstance().GetOpenConditionTips(OpenConditionFunType.SweepTen);
            }
        }
        #endregion
    }

    /// <summary>
    /// Fills the open description's counts and sweep buttons for a non-small level. The label reads
    /// remaining over max, so MaxTimes 10 with Times 3 gives "7/10". The VIP hint shows below VIP
    /// 4, and the add button shows only at zero remaining.
    /// </summary>
    private void UpdateNum(LevelData data)
    {
        if (data.CType == Def.eSceneChildType.small) return;
        if (null != mLevelDescriptionView)
        {
            Transform transform = mLevelDescriptionView.transform;
            Transform quickOneBtnTrans = transform.Find("Content/bottomBox/sd_1");
            Transform quickTenBtnTrans = transform.Find("Content/bottomBox/sd_10");
            transform.Find("Content/bottomBox/sdVip").gameObject.SetActive(UserInfoModel.inst.vip < 4);
            int max = data.MaxTimes - data.Times;
            transform.Find("Content/bottomBox/NumLabel/Value").GetComponent<UILabel>().text = max +
                                                                                             ("/" + data.MaxTimes);
            // The default sweep number in the ten-sweep label is 10 for PT and 3 for JY and EM.
            float sweepCount = LevelModel.inst.Style == LevelStyle.EM ? 3 : LevelModel.inst.Style == LevelStyle.PT ? 10 : 3;
            quickOneBtnTrans.Find("Label").GetComponent<UILabel>().text = Lang.get("tips_sweep");
            if (LevelModel.inst.Style == LevelStyle.PT)
            {
                // For PT, 1 to 10 remaining puts that number in the label; 0 or more than 10 shows
                // 10.
                if (max <= 10 && max > 0)
                {
                    quickTenBtnTrans.Find("Label").GetComponent<UILabel>().text = Lang.get("tips_sweep_1") + max +
                                                                                  Lang.get("GoddessBoxView_count_1");
                }
                else
                {
                    quickTenBtnTrans.Find("Label").GetComponent<UILabel>().text = Lang.get("tips_sweep_1") + sweepCount +
                                                                                  Lang.get("GoddessBoxView_count_1");
                }

            }
            else if(LevelModel.inst.Style == LevelStyle.JY)
            {
                // For JY, any positive remaining count goes into the label; at zero it shows 3. EM
                // always shows 3, using different text keys.
                if (max > 0)
                {
                    quickTenBtnTrans.Find("Label").GetComponent<UILabel>().text = Lang.get("tips_sweep_1") + max +
                                                                                  Lang.get("GoddessBoxView_count_1");
                }
                else
                {
                    quickTenBtnTrans.Find("Label").GetComponent<UILabel>().text = Lang.get("tips_sweep_1") + sweepCount +
                                                                                 Lang.get("GoddessBoxView_count_1");
                }
            }
            else
            {
                quickTenBtnTrans.Find("Label").GetComponent<UILabel>().text = Lang.get("tips_sweep") + sweepCount +
                                                                              Lang.get("GoddessBoxView_count");
            }
            if (max > 0)
                transform.Find("Content/bottomBox/NumLabel/Addbtn").gameObject.SetActive(false);
            else
                transform.Find("Content/bottomBox/NumLabel/Addbtn").gameObject.SetActive(true);

            // The ten-sweep is usable only when unlocked, with attempts left and at least 3 stars.
            bool bIsSweepTenOpening = FunOpenManager.GetInstance().CheckConditionFunOpenBy(OpenConditionFunType.SweepTen);
            if (bIsSweepTenOpening)
            {
                if (max <= 0 || data.Star < 3)
                {
                    SetButtonGrey(quickTenBtnTrans, true);
                }
                else
                {
                    SetButtonGrey(quickTenBtnTrans, false);
                }
            }
            else
            {
                SetButtonGrey(quickTenBtnTrans, true);
            }

            // The single sweep follows the same attempt and 3-star rule and does not depend on the
            // unlock.
            if (max > 0 && data.Star >= 3)
            {
                SetButtonGrey(quickOneBtnTrans, false);
            }
            else
            {
                SetButtonGrey(quickOneBtnTrans, true);
            }
        }
    }

    /// <summary>
    /// Returns true while MaxTimes - Times is positive. Otherwise it opens the purchase popup over
    /// the description view, or shows the recharge message box when no resets are left, and returns
    /// false. The popup needs mLevelDescriptionView to be set.
    /// </summary>
    private bool CheckFightTimes(LevelData level)
    {
        int max = level.MaxTimes - level.Times;
        if (max <= 0)
        {
            if (level.ResetTimes > 0)
            {
                BuyNumView pop = GetWidgets<BuyNumView>(ViewInfo.TransfDic["BuyNum"], mLevelDescriptionView.transform);
                pop.InIt(level);
                pop.AddEventListenerTarget(GlobalEvent.inst, eLevelEvent.RestNumClose, (msg) =>
                {
                    LevelData tempData = (LevelData)msg[0];
                    UpdateNum(tempData);
                }, false);
            }
            else
            {

                //"挑战次数已达上限"
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    content = Lang.get("level_resetTip3"), btns = Lang.get("checkPrivilegBtn"),
                    callback = (type, arg) =>
                    {

                        if (type == 1)
                        {
                            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            }
                            else ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                        }
                    }
                });
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// When PVE points are below the level's Strength, it returns false at once and asks the server
    /// for purchase counts. Once they arrive, it shows the "buy over" view when buyNum has reached
    /// totalNum, and the purchase view otherwise.
    /// </summary>
    private bool CheckPve(LevelData levelData)
    {
        if (UserInfoModel.inst.PvePoint < levelData.Strength)
        {
            GameNetBase.getNet<BuyPveNet>().GetBuyPve(delegate(Dictionary<string, int> msg)
            {
                if (msg.Count > 0)
                {
                    BuyPveModel.inst.totalNum = msg["totalNum"];
                    BuyPveModel.inst.buyNum = msg["buyNum"];
                    if (BuyPveModel.inst.buyNum >= BuyPveModel.inst.totalNum)
                    {
                        GlobalEvent.dispatch(eEventName.BuyPveOverShow);
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.BuyPveShow);
                    }
                }
            });
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks attempts, then 3 stars, then the VIP rule for single sweeps, then PVE points, and
    /// finally asks the server to sweep. The UI is locked for 0.5 before the VIP and point checks.
    /// </summary>
    private void SweepLevel(int sweepCount, LevelData level, Transform parentTrans)
    {
        if (!CheckFightTimes(level)) return;

        if (level.Star < 3)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow,
                Lang.get("ScriptLang_348_two", level.MaxStar.ToString()), Vector3.zero);
            return;
        }
        LockUI("SweepLevel" + this, true , "", 0.5f);
        string strVipLevel = string.Empty;
        Dictionary<string, ConfigData> vipConfig = Config.getConfig<VipConfig>();
        // Takes the first VIP config entry, in enumeration order, that allows a single sweep. Its
        // level is quoted in the refusal tip.
        foreach (var kv in vipConfig)
        {
            VipConfig vipdata = kv.Value as VipConfig;
            if (vipdata.sweepOne > 0 && sweepCount == 1)
            {
                strVipLevel = vipdata.userVipLevel;
                break;
            }
        }
        // The player's VIP config is looked up by the VIP number as a string key. A single sweep
        // needs sweepOne equal to 1; multi-sweeps skip this check.
        VipConfig userVipData = (VipConfig) vipConfig[UserInfoModel.inst.vip.ToString()];
        if (userVipData.sweepOne != 1 && sweepCount == 1)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow,
                Lang.get("ScriptLang_349") + strVipLevel + Lang.get("ScriptLang_350"), Vector3.zero);
            return;
        }

        // The cost is the count times the level's Strength; 3 sweeps at Strength 6 need 18 points.
        int pve = sweepCount * level.Strength;
        if (UserInfoModel.inst.PvePoint < pve)
        {
            GameNetBase.getNet<BuyPveNet>().GetBuyPve(delegate(Dictionary<string, int> msg)
            {
                if (msg.Count > 0)
                {
                    BuyPveModel.inst.totalNum = msg["totalNum"];
                    BuyPveModel.inst.buyNum = msg["buyNum"];
                    if (BuyPveModel.inst.buyNum >= BuyPveModel.inst.totalNum)
                    {
                        GlobalEvent.dispatch(eEventName.BuyPveOverShow);
                    }
                    else
                    {

                        // After a purchase confirmed from the buy panel, the same sweep is retried
                        // with the same arguments, which runs every check again.
                        CallBack okCallback = () =>
                        {
                            SweepLevel(sweepCount, level, parentTrans);
                        };
                        GlobalEvent.dispatch(eEventName.BuyPveShow,okCallback);//面板确定按钮后执行扫荡
                    }
                }
            });
        }
        else
            GameNetBase.getNet<SceneNet>().Sweep(level.Id, sweepCount.ToString(), (data) =>
            {
                if (data != null)
                {
                    // The level is updated with the server's TotalTimes. The result view opens
                    // beside the description, under its parent, and refreshes the button state
                    // when it calls back.
                    LevelData lvData = LevelModel.inst.UpdateLevel(level.Id, data.TotalTimes);
                    mSweepView = GetWidgets<SweepView>(mSweepPrefab, parentTrans.parent);
                    mSweepView.Load(lvData, data, sweepCount, () =>
                    {
                        UpdateButtonState(lvData);
                    });
                }
            });
    }

    #region 角色选择

    /// <summary>
    /// Hides the surroundings and opens role choice for a level, with its background from
    /// LevelConfig.modelResBg. Back closes it and reopens the description. Attack checks the attack
    /// guard, PVE points and the chosen roles, then enters the scene with the chosen role Sids and
    /// guard roles.
    /// </summary>
    public void OpenTeamView(LevelData levelData)
    {
        LevelModel model = LevelModel.inst;
        HideView(true);
        ChooseRoleWigets chooseRole = GetWidgets<ChooseRoleWigets>(mChooseRolefab, mLoadContainer);

        LevelConfig levelConfig = GameConfig.get<LevelConfig>(levelData.Id);
        chooseRole.transform.Find("Mask").GetComponent<FUITexture>().load(levelConfig.modelResBg);
        //准备数据
        string[] helperSids = levelConfig.helperSids;
        // Helper roles from the config apply only while the level is unpassed; afterwards none are
        // offered.
        if (model.CheckLevelPass(levelData.Id)) helperSids = null;
        List<string> helperSidList = new List<string>();
        if (helperSids != null)
        {
            for (int i = 0; i < helperSids.Length; i++)
            {
                helperSidList.Add(helperSids[i]);
            }
        }

        int maxChooseRole = model.GetMaxChooseRoleCount(levelData);
        // EM_FUBEN uses LevelModel's separate EM guard list; every other source type uses the
        // common one.
        Def.SrcType srcType = model.GetOpenChooseRoleSrcType();
        if(srcType == Def.SrcType.EM_FUBEN)
            chooseRole.GuardFighterRoles = model.GuardEMFighterRoles;
        else
           chooseRole.GuardFighterRoles = model.GuardFighterRoles;
           chooseRole.InitNecessaryData(srcType, helperSids, maxChooseRole, (trans) =>
                                                    {
                trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = (go) =>
                {
                    chooseRole.CloseWiget(true);
                    HideView(false);
                    OpenLevelDescView(levelData);
                }; trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = (arg0) =>
                                                          {
                                                              if (IsAttack) return;//防止过快，战斗没进来，又发起一次，并且发出上此场景没有关闭的信息
                                                              if (!CheckPve(levelData)) return;
                                                              Dictionary<string, RoleData> chooseRoleData =
                                                                  chooseRole.GetChooseRole();
                                                              if (
                                                                  !model.CheckChooseRoleIsOk(levelData, chooseRoleData,
                                                                      true)) return;
                                                              // Helper Sids are removed from the chosen set, so
                                                              // the count below covers only the player's own
                                                              // roles.
                                                              if (helperSids != null && helperSids.Length > 0)
                                                              {
                                                                  for (int i = 0; i < helperSids.Length; i++)
                                                                  {
                                                                      if (chooseRoleData.ContainsKey(helperSids[i]))
                                                                      {
                                                                          chooseRoleData.Remove(helperSids[i]);
                                                                      }
                                                                  }
                                                              }
                                                              // With no own roles chosen, a tip asks for a choice.
                                                              // If CheckChooseOver fails, a confirm box must be
                                                              // accepted (type 1) before entering.
                                                              if (chooseRoleData.Count > 0)
                                                              {
                                                                  if (chooseRole.CheckChooseOver())
                                                                  {
                                                                      StringBuilder sbBuilder = new StringBuilder();
                                                                      foreach (KeyValuePair<string, RoleData> keyValuePair in chooseRole.GetChooseRole())
                                                                      {
                                                                          if (!helperSidList.Contains(keyValuePair.Value.baseData.Sid))
                                                                          {
                                                                              sbBuilder.Append(
                                                                                  keyValuePair.Value.baseData.Sid).
                                                                                  Append(",");
                                                                          }
                                                                      }
                                                                      // Sids are joined with commas, skipping helpers, and
                                                                      // the trailing comma is cut, so roles A, B and
                                                                      // helper H give "A,B".
                                                                      string roleStr =
                                                                          sbBuilder.ToString().Substring(0, sbBuilder.Length - 1);    
                                                                      // The main battle roles are saved to the server only
                                                                      // when IsMainBattleChange reports a difference.
                                                                      if (UserInfoModel.inst.IsMainBattleChange(roleStr))
                                                                          GameNetBase.getNet<UserInfoNet>().SaveMainBattleRoles(roleStr, GameUtils.ListToStr(chooseRole.GuardFighterRoles,",","0",3));
                                                                      GameNetBase.getNet<BattleNet>().EnterScene(
                                                                          levelData.Id, roleStr,
                                                                          GameUtils.ListToStr(chooseRole.GuardFighterRoles,",","0",3), (erlList) =>
                                                                          {
                                                                              // Set once the server accepts entry on this path.
                                                                              // From then on, further attack presses return at
                                                                              // once.
                                                                              IsAttack = true;
                                                                              // The loading callback closes the bottom bar, user
                                                                              // title, level view and main UI, and then the scene
                                                                              // load is dispatched with the level's config and the
                                                                              // server's list.
                                                                              SceneLoadingModel.inst.
                                                                                  OnSetLoadingCallBack(() =>
                                                                                  {
                                                                                      GlobalEvent.dispatch(
                                                                                          eEventName.MainCompentUIClose);
                                                                                      GlobalEvent.dispatch(
                                                                                          eEventName.UserTitleClose);
                                                                                      GlobalEvent.dispatch(
                                                                                          eEventName.LevelClose);
                                                                                      GlobalEvent.dispatch(
                                                                                          eEventName.MainUIClose);
                                                                                  });
                                                                              SceneLoadingController.dispatch(
                                                                                  eEventName.SceneLoading,
                                                                                  GameConfig.get<LevelConfig>(
                                                                                      levelData.Id), erlList);
                                                                          });
                                                                  }
                                                                  else
                                                                  {
                                                                      GlobalEvent.dispatch(eEventName.MessageBoxShow,
                                                                          new MessageBoxInfo
                                                                          {
                                                                              btns = Lang.get("cancelOrSureSpace"),
                                                                              content =
                                                                                  Lang.get(
                                                                                      "HeroRoleView_HasHeroNotInTeam"),
                                                                              title = "",
                                                                              callback = (type, args) =>
                                                                              {
                                                                                  if (type == 1)
                                                                                  {
                                                                                      StringBuilder sbBuilder =
                                                                                          new StringBuilder();
                                                                                      foreach (KeyValuePair<string, RoleData>
                                                                                          keyValuePair in chooseRole.GetChooseRole())
                                                                                      {
                                                                                          if (!helperSidList.Contains(keyValuePair.Value.baseData.Sid))
                                                                                          {
                                                                                              sbBuilder.Append(
                                                                                                  keyValuePair
                                                                                                      .Value.baseData
                                                                                                      .Sid).Append(",");
                                                                                          }
                                                                                      }
                                                                                      string roleStr =
                                                                                          sbBuilder.ToString().
                                                                                              Substring(0,
                                                                                                  sbBuilder.Length - 1);
                                                                                      if (UserInfoModel.inst.IsMainBattleChange(roleStr))
                                                                                          GameNetBase.getNet<UserInfoNet>().SaveMainBattleRoles(roleStr, GameUtils.ListToStr(chooseRole.GuardFighterRoles,",","0",3));
                                                                                      GameNetBase.getNet<BattleNet>().
                                                                                          EnterScene(levelData.Id,
                                                                                             roleStr, GameUtils.ListToStr(chooseRole.GuardFighterRoles,",","0",3),
                                                                                              (erlList) =>
                                                                                              {
                                                                                                  SceneLoadingModel.inst.
                                                                                                      OnSetLoadingCallBack
                                                                                                      (() =>
                                                                                                       {
                                                                                                           GlobalEvent.dispatch(eEventName.MainCompentUIClose);
                                                                                                           GlobalEvent.dispatch(eEventName.UserTitleClose);
                                                                                                           GlobalEvent.dispatch(eEventName.LevelClose);
                                                                                                           GlobalEvent.dispatch(eEventName.MainUIClose);
                                                                                                       });
                                                                                                  SceneLoadingController.
                                                                                                      dispatch(
                                                                                                          eEventName.SceneLoading,
                                                                                                          GameConfig.get<LevelConfig>(levelData.Id),
                                                                                                          erlList);
                                                                                              });
                                                                                  }
                                                                              }
                                                                          });
                                                                  }

                                                              }
                                                              else
                                                              {
                                                                  GlobalEvent.dispatch(eEventName.SmallTipsShow,
                                                                      Lang.get("HeroRoleView_PleaseChooseHero"),
                                                                      Vector3.zero);
                                                              }


                                                          };
                    }
        );
    }

    /// <summary>
    /// Either flag may be set, and with both the description opens first and the team view after.
    /// </summary>
    public void OpenLevelWidget(LevelData level, LevelShowInfo info)
    {
        if (info.showDesc)
        {
            OpenLevelDescView(level);
        }
        if (info.showTeam)
        {
            OpenTeamView(level);
        }
    }
    #endregion

    /// <summary>
    /// Locks the UI and reloads behind the cloud transition, moving to the level the model gives
    /// for that chapter, then unlocks. For the chapter already shown it returns right after
    /// locking.
    /// </summary>
    public void MoveToChaper(ChapterData chapter)
    {
        LockUI(this + "-> MoveToChaper", true , "" , 0.5f);
        if (chapter.Id.Equals(LevelModel.inst.CurrentChapterData.Id))return;
        WuEffect(() =>
        {
            LoadChaper(chapter, chaperInst =>
            {
                chaperInst.GoLevel(LevelModel.inst.GetChaperCanMoveLevel(chapter));
                OpenWu();
                LockUI(this + "-> MoveToChaper", false , "" , 0f);
            });
        });
    }

    /// <summary>
    /// A level that is already current is ignored. One in the current chapter is reached by a
    /// direct move; any other loads its chapter behind the cloud transition first.
    /// </summary>
    public void MoveToLevel(LevelShowInfo info)
    {
        LevelData toLevel = LevelModel.inst.GetLevelDataByLevelId(info.levelId);
        if(toLevel.Id.Equals(LevelModel.inst.CurrentLevelData.Id))return;

        //如果在此章节 直接向
        if (mChaperInst)
        {
            if (LevelModel.inst.CurrentChapterData.ConstansLevel(toLevel.Id))
            {
                mChaperInst.GoLevel(toLevel);
            }
            else
            {
                WuEffect(() =>
                {
                    LoadChaper(LevelModel.inst.GetChapterById(toLevel.ChapterId), chaper =>
                    {
                        chaper.GoLevel(toLevel);
                        OpenWu();
                    });
                });
            }
        }
    }

    /// <summary>
    /// Builds the replay request from the current chapter and level. The same SyncUiEvent carries
    /// both the replay show and the level close, and it is finished only after both have been
    /// dispatched.
    /// </summary>
    public void OnRePlayStory()
    {
        StoryRePlay storyData = new StoryRePlay();
        storyData.chaperId = LevelModel.inst.CurrentChapterData.Id;
        storyData.levelId = LevelModel.inst.CurrentLevelData.Id;
        storyData.type = Def.eSceneType.PVE;
        SyncUiEvent sync = new SyncUiEvent(storyData);
        GlobalEvent.dispatch(eEventName.StoryRePlayShow, sync);
        GlobalEvent.dispatch(eEventName.LevelClose, sync);//关闭关卡
        sync.TryFinish();
    }

    /// <summary>
    /// Guards the attack button against a second scene entry. It is set true only in the direct
    /// entry path of OpenTeamView.
    /// </summary>
    bool IsAttack = false;
}
