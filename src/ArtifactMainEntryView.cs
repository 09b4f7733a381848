/*
 * Entry hub offering six feature buttons (temple, artifact, achievement, altar, coat of arms,
 * fetter road) in a scrollable grid. Awake caches the widgets and fills the names. It also hides
 * the panel and defers Finish until mCombiner reports that the temple and artifact textures,
 * loaded in OnShow, are done. OnShow checks each feature's unlock state, either greying a button
 * with its unlock level or enabling it and its red dot. It then counts the active grid buttons
 * into Num, which decides whether the scroll arrows appear. Clicking a feature dispatches that
 * feature's show event with a SyncUiEvent whose completion closes this view.
 */
using UnityEngine;

public class ArtifactMainEntryView : BaseView
{
    private FUIButton mTemple;
    private FUIButton mArtifact;
    private FUIButton mAchieveBtn;

    private FUIButton mAltar;
    private FUIButton mCoat;
    private FUIButton mFetter;

    private FUILabel mTemplaName;
    private FUILabel mArtifactName;
    private FUILabel mAchieveName;

    private FUILabel mAltarName;
    private FUILabel mCoatName;
    private FUILabel mFetterName;

    private FUILabel mTemplaConLv;
    private FUILabel mArtifactConLv;
    private FUILabel mAchieveConLv;

    private FUILabel mAltarConLv;
    private FUILabel mCoatConLv;
    private FUILabel mFetterConLv;

    private FUIButton mExit;
    private FUITexture mTempleTex;
    private FUITexture mArtifactTex;

    /// <summary>
    /// Red-dot indicators, switched on in OnShow from each feature's model and forced off while
    /// that feature is locked.
    /// </summary>
    private GameObject mAchieveRed;

    private GameObject mAltarRed;
    private GameObject mCoatRed;
    private GameObject mFetterRed;
    private Transform mMask;

    private UIGrid mBtnGrid;
    private UIScrollView mScroll;
    /// <summary>
    /// Scroll arrows, shown only when more than four grid buttons are active.
    /// </summary>
    FUIButton LBtn;
    FUIButton RBtn;
    SpringPanel SPmover;
    /// <summary>
    /// Number of active grid buttons, accumulated in OnShow. It is reset in OnDisable and after a
    /// temple click so the next OnShow counts from zero.
    /// </summary>
    int Num = 0;
    private UIPanel mPanel;


    /// <summary>
    /// Collects the two texture-load handles created in OnShow; its completion call is ViewFinish.
    /// </summary>
    private AsyncCombiner mCombiner;

    protected override void Awake()
    {
        base.Awake();

        mMask = transform.Find("Mask");


        mScroll = find<UIScrollView>(transform, "Content/grid");
        mBtnGrid = transform.Find("Content/grid").GetComponent<UIGrid>();
        mTemple = find<FUIButton>(transform, "Content/grid/Temple");
        mArtifact = find<FUIButton>(transform, "Content/grid/Artifact");
        mAchieveBtn = find<FUIButton>(transform, "Content/grid/Achieve");

        mAltar = find<FUIButton>(transform, "Content/grid/Altar");
        mCoat = find<FUIButton>(transform, "Content/grid/Coat");
        mFetter = find<FUIButton>(transform, "Content/grid/Fetter");
        
        mExit = find<FUIButton>(transform, "Content/Exit");

        mTemplaName = find<FUILabel>(transform, "Content/grid/Temple/Name");
        mArtifactName = find<FUILabel>(transform, "Content/grid/Artifact/Name");
        mAchieveName = find<FUILabel>(transform, "Content/grid/Achieve/Name");

        mAltarName = find<FUILabel>(transform, "Content/grid/Altar/Name");
        mCoatName = find<FUILabel>(transform, "Content/grid/Coat/Name");
        mFetterName = find<FUILabel>(transform, "Content/grid/Fetter/Name");
        LBtn = transform.Find("Content/Lbtn").GetComponent<FUIButton>();
        RBtn = transform.Find("Content/Rbtn").GetComponent<FUIButton>();
        
        mTemplaConLv = find<FUILabel>(transform, "Content/grid/Temple/ConLv");
        mArtifactConLv = find<FUILabel>(transform, "Content/grid/Artifact/ConLv");
        mAchieveConLv = find<FUILabel>(transform, "Content/grid/Achieve/ConLv");

        mAltarConLv = find<FUILabel>(transform, "Content/grid/Altar/ConLv");
        mCoatConLv = find<FUILabel>(transform, "Content/grid/Coat/ConLv");
        mFetterConLv = find<FUILabel>(transform, "Content/grid/Fetter/ConLv");

        mCoatRed = transform.Find("Content/grid/Coat/red").gameObject;
        mAchieveRed = transform.Find("Content/grid/Achieve/red").gameObject;
        mAltarRed = transform.Find("Content/grid/Altar/red").gameObject;
        mFetterRed = transform.Find("Content/grid/Fetter/red").gameObject;
        
        mTempleTex = mTemple.GetComponent<FUITexture>();
        mArtifactTex = mArtifact.GetComponent<FUITexture>();

        mPanel = gameObject.GetComponent<UIPanel>();

        mTemplaName.setText(Lang.get("TempleName"));
        mArtifactName.setText(Lang.get("ArtifactName"));
        mAchieveName.setText(Lang.get("Achieve_tips14"));

        mAltarName.setText(Lang.get("altar_name"));
        mCoatName.setText(Lang.get("WZ_name"));
        mFetterName.setText(Lang.get("FetterRoad_Tips54"));

        mTemplaConLv.setText("");
        mArtifactConLv.setText("");
        mAchieveConLv.setText("");

        mAltarConLv.setText("");
        mCoatConLv.setText("");
        mFetterConLv.setText("");

        SPmover = transform.Find("Content/grid").GetComponent<SpringPanel>();



        // Finish is left to ViewFinish, which runs only after mCombiner completes.
        SetManuallyFinish();

        // The panel stays invisible until Start turns AlphaVisible back on.
        mPanel.AlphaVisible = false;
        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(ViewFinish);
    }

    private void ViewFinish()
    {
        Finish();
        // Tells the guide system this view's modules are loaded, so it runs only after the texture
        // loads finish.
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.ArtifactMainEntryView);
    }

    protected override void Start()
    {
        base.Start();
        // The arrows start hidden; OnShow re-enables them if Num exceeds four.
        LBtn.gameObject.SetActive(false);
        RBtn.gameObject.SetActive(false);
        // When the inherited AsyncCombiner member exists, the panel becomes visible only once it
        // completes; otherwise it is shown at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(delegate
            {
              mPanel.AlphaVisible = true;
            });
        }
        else
        {
                mPanel.AlphaVisible = true;
        }
        
        mExit.OnClickCallback = (arg0) => Close();
        // Achievement, altar, coat and fetter handlers are set here whatever the unlock state, and
        // each handler rechecks the unlock flag. Temple and artifact get handlers only in OnShow,
        // and only when unlocked.
        mAchieveBtn.OnClickCallback = OnAchieveClick;

        mAltar.OnClickCallback = OnAltarClick;
        mCoat.OnClickCallback = ShowCoatView;
        mFetter.OnClickCallback = OnClickFetter;
        // Tapping the background mask reuses the exit button's callback, so both close the view
        // the same way.
        UIEventListener.Get(mMask.gameObject).onClick = (go) =>
        {
            mExit.OnClickCallback(mExit.gameObject);
        };

        RBtn.OnClickCallback = (go) =>
        {
            if (SPmover != null)
            {
                // The right arrow's target x is capped at v. For example, with Num = 6, v = 235;
                // from x = 0 the target is min(0 + 270, 235) = 235.
                float v = 100 + (Num - 5) * 135;
                Vector3 p = new Vector3(v, 0);
                p.x = Mathf.Min(SPmover.transform.localPosition.x + 270, p.x);
                SpringPanel.Begin(SPmover.gameObject, p, 10);
            }
        };

        LBtn.OnClickCallback = (go) =>
        {
            if (SPmover != null)
            {
                // Mirror of the right arrow. With Num = 6, v = -235; from x = 0 the target is
                // max(0 - 270, -235) = -235, so each click moves at most 270.
                float v = -100 - (Num - 5) * 135;
                Vector3 p = new Vector3(v, 0);
                p.x = Mathf.Max(SPmover.transform.localPosition.x - 270, p.x);
                SpringPanel.Begin(SPmover.gameObject, p, 10);
            }
        };
    }
    
    protected override void OnShow()
    {
        base.OnShow();
        // One handle per texture load; mCombiner completes only after both handles' Finish has
        // run.
        AsyncCombiner.AsyncHandle handle = mCombiner.CreateAsyncHandle();
        AsyncCombiner.AsyncHandle handle2 = mCombiner.CreateAsyncHandle();

        mTempleTex.load("ArtifactMainEntryView/Temple", handle.Finish);
        mArtifactTex.load("ArtifactMainEntryView/Artifact", handle2.Finish);
        // With the artifact GM switch off, the artifact button is hidden entirely and is left out
        // of Num. Otherwise the regular unlock check decides.
        if (!FunOpenModel.inst.CheckGMFun(GMFunEnum.artifact,false))
        {
            mArtifact.gameObject.SetActive(false);
        }
        else
        {
            // While locked, the button is greyed and disabled, its name hidden and the unlock
            // level shown, and it gets no click callback.
            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Artifact, mArtifact.gameObject))
            {
                mArtifactName.gameObject.SetActive(false);
                mArtifact.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                mArtifactTex.color = DefColor.DISABLE_BTN;
                mArtifactConLv.setText(Lang.get("openFunLv3", FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.Artifact).userLv));
            }
            else
            {
                mArtifact.OnClickCallback = arg0 => OnArtifactClick();
                mArtifactConLv.gameObject.SetActive(false);
            }
            
        }
        // Same locked/unlocked handling as the artifact button, but without a GM switch.
        if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FeteGod, mTemple.gameObject))
        {
            mTemplaName.gameObject.SetActive(false);
            mTemple.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            mTempleTex.color = DefColor.DISABLE_BTN;
            mTemplaConLv.setText(Lang.get("openFunLv3", FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.FeteGod).userLv));
        }
        else
        {
            mTemple.OnClickCallback = arg0 => OnTempleClick();
            mTemplaConLv.gameObject.SetActive(false);
        }

        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent, mAchieveBtn.gameObject))
        {
            mAchieveName.gameObject.SetActive(false);
            mAchieveBtn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            mAchieveBtn.GetComponent<FUITexture>().color = DefColor.DISABLE_BTN;
            mAchieveConLv.setText(Lang.get("openFunLv3", FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.AchieveMent).userLv));
            mAchieveRed.SetActive(false);
        }
        else
        {
            // The red dot shows only when the achievement model reports a pending item.
            bool isAchieve = AchievementModel.inst.IsAllAchieveRedPoint();
            mAchieveRed.SetActive(isAchieve);
            mAchieveConLv.gameObject.SetActive(false);
            
        }

        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GodsAltar, mAltar.gameObject))
        {
            mAltarName.gameObject.SetActive(false);
            mAltar.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            mAltar.GetComponent<FUITexture>().color = DefColor.DISABLE_BTN;
            mAltarConLv.setText(Lang.get("openFunLv3", FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.GodsAltar).userLv));
            mAltarRed.SetActive(false);
        }
        else
        {
            mAltarRed.SetActive(GodsAltarModel.inst.CheckRedPoint());
        }

        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.CoatOfArms, mCoat.gameObject))
        {
            mCoatName.gameObject.SetActive(false);
            mCoat.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            mCoat.GetComponent<FUITexture>().color = DefColor.DISABLE_BTN;
            mCoatConLv.setText(Lang.get("openFunLv3", FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.CoatOfArms).userLv));
            mCoatRed.SetActive(false);
        }
        else
        {
            mCoatRed.SetActive(CoatOfArmsModel.Inst.IsRedPoint());
        }

        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FetterRoad, mFetter.gameObject))
        {
            // Unlike the other locked features, a locked fetter button is deactivated outright, so
            // it drops out of the Num count below.
            mFetter.gameObject.SetActive(false);

            mFetterName.gameObject.SetActive(false);
            mFetter.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            mFetter.GetComponent<FUITexture>().color = DefColor.DISABLE_BTN;
            mFetterConLv.setText(Lang.get("openFunLv3", FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.FetterRoad).userLv));
            mFetterRed.SetActive(false);
            
        }
        else
        {
            mFetterRed.SetActive(FetterRoadModel.Inst.GetIconShowTips()>0);
        }
         // Counts the grid children left active by the checks above. For example, six buttons with
         // fetter locked gives Num = 5, so the arrows appear.
         for (int i = 0; i < mScroll.transform.childCount ; i++)
            {
                if (mScroll.transform.GetChild(i).gameObject.activeSelf)
                    Num++;
             }
        // With four or fewer active buttons no scrolling is needed, so the arrows stay hidden.
        if (Num > 4)
        {
           LBtn.gameObject.SetActive(true);
           RBtn.gameObject.SetActive(true);
        }
        // Re-lays out the grid after the visibility changes above.
        mBtnGrid.Reposition();
        // Called after both handles are created and their loads started.
        mCombiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// Unlike the other features, the temple dispatches MainUIClose without the sync event, only
    /// inside the completion after FeteGodViewShow finishes.
    /// </summary>
    private void OnTempleClick()
    {
        SyncUiEvent uiEvent = new SyncUiEvent();
        uiEvent.Combiner.AddCompletionCall(delegate
        {
            Close();
            GlobalEvent.dispatch(eEventName.MainUIClose);
            // Clears Num here as well as in OnDisable, so a later OnShow recounts from zero.
            Num = 0;
        });
        GlobalEvent.dispatch(eEventName.FeteGodViewShow, uiEvent);
        uiEvent.TryFinish();
    }
    protected override void OnDisable()
    {
        // Without this reset, each OnShow would add to the previous count.
        Num = 0;
    }

    private void OnArtifactClick()
    {
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        // The same SyncUiEvent goes with MainUIClose and ArtifactShow, and TryFinish is called
        // only after both dispatches, so this view closes through the combiner's completion.
        syncUiEvent.Combiner.AddCompletionCall(Close);
        GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        GlobalEvent.dispatch(eEventName.ArtifactShow, syncUiEvent);

        syncUiEvent.TryFinish();
    }
    private void OnAchieveClick(GameObject go)
    {
        // Recheck of the unlock flag, since this handler is attached even while the feature is
        // locked; a locked click shows a tip with the required level.
        FunOpenData funOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.AchieveMent);
        if (!funOpenData.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunTriShowTip", funOpenData.ToLv));
            return;
        }
        // Achievement data is requested first, and the view is shown and this view closed only in
        // the response callback.
        GameNetBase.getNet<AchievementNet>().OnGetAchieveDada(()=>
                                                              {
            GlobalEvent.dispatch(eEventName.AchieveViewShow);
            Close();
        });
    }
    private void OnAltarClick(GameObject arg0)
    {
         FunOpenData funOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GodsAltar);
        if (!funOpenData.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunTriShowTip", funOpenData.ToLv));
            return;
        }
        ShowGodsAltarView();
    }

    //祭神阁
    public void ShowGodsAltarView()
    {
        // Same close-main-UI-then-show pattern as the artifact button, with Close waiting on the
        // shared SyncUiEvent.
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        syncUiEvent.Combiner.AddCompletionCall(() =>
              {
                  Close();
              });


        GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);

        GlobalEvent.dispatch(eEventName.GodsAltarShow, syncUiEvent);
        syncUiEvent.TryFinish();
    }

    //武装界面
    public void ShowCoatView(GameObject arg0)
    {
        // Unlock recheck as in OnAchieveClick, because this handler is attached regardless of lock
        // state.
        FunOpenData funOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.CoatOfArms);
        if (!funOpenData.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunTriShowTip", funOpenData.ToLv));
            return;
        }
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        syncUiEvent.Combiner.AddCompletionCall(() =>
                {
                    Close();
                });


        GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);

        GlobalEvent.dispatch(eEventName.CoatOfArmsShow, syncUiEvent);
        syncUiEvent.TryFinish();
    }
  
 
    
    
    private void OnClickFetter(GameObject arg0)
    {
        FunOpenData funOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.FetterRoad);
        if (!funOpenData.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunTriShowTip", funOpenData.ToLv));
            return;
        }
        // The fetter road view is opened only after GetInfo's callback runs, and the SyncUiEvent
        // is created inside it.
        GameNetBase.getNet<FetterRoadNet>().GetInfo(()=>
        {
            SyncUiEvent syncUiEvent = new SyncUiEvent();
            syncUiEvent.Combiner.AddCompletionCall(Close);


            GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);

            GlobalEvent.dispatch(eEventName.FetterRoadViewShow, syncUiEvent);
            syncUiEvent.TryFinish();
        },false);
    }
}
