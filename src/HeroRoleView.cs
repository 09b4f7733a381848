/*
 * Drives a hero detail screen. Awake looks up buttons and panels under fixed transform paths, and
 * Start wires the tab buttons, left/right hero switching and back navigation. The selected tab
 * lives in HeroRoleModel.MHeroRoleIndex, and InitData dispatches on it to one Show method. That
 * method loads or reuses the tab's widget, restyles the tab strip through SetBtnsState, and loads
 * the background and portrait. All of these steps share one AsyncCombiner, whose completion call
 * closes the other tabs' widgets and calls Finish. Switching heroes rewrites the model's current
 * role and list index, refreshes any widgets already loaded, then runs InitData again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using static Def;

/// <summary>
/// Keeps almost no hero state of its own: the current role config, role data, list position and tab
/// index are read from and written to HeroRoleModel.inst. Whatever the model holds when Start runs
/// therefore decides which hero and tab are shown first.
/// </summary>
public class HeroRoleView: BaseView
{
  /// <summary>
  /// Previous and next hero buttons. Their clicks are ignored while the list has one entry, while a
  /// portrait load is pending, or while the right mask is active. TempDisabledLRBtn also blocks
  /// them for half a second after tab and detail clicks.
  /// </summary>
  private FUIButton mLBtn;
  private FUIButton mRBtn;
  private FUIButton mBackBtn;
  private FUITexture mRoleIcon;
  private FUITexture mBg;
  /// <summary>
  /// Its active state is set by OnHeroRoleRightMaskShowOrClose, and while it is active hero
  /// switching is refused. Clicks on its Mask child, its Mask/Sprite child and the background are
  /// all routed to OnClickMask.
  /// </summary>
  private GameObject mRightMask;
  private GameObject mRoleInfoBottom;
  private FUIButton mBtnAdvanced;
  private FUIButton mBtnSkill;
  private FUIButton mBtnCloth;
  private FUIButton mBtnUniverse;
  private FUIButton mBtnJb;
  private FUIButton mBtnLiking;
  private FUIButton mBtnGuard;
  
  /// <summary>
  /// Toggles the RoleInfoDetail widget. SetBtnsState hides it on the cloth, universe and guard tabs
  /// and shows it on the others.
  /// </summary>
  private FUIButton mBtnXx;
  private GameObject mTabs;
  /// <summary>
  /// Tab button currently drawn as selected. SetBtnsState assigns it from the tab index, and
  /// InitData's delayed call reads it again to force the pressed state.
  /// </summary>
  private FUIButton mCuBtn;

  /// <summary>
  /// Shown only on the JINJIE_0 path, and only when the HOF feature is open; CloseJinJie hides it.
  /// Its click hands the current role Sid to HOFModel and closes this view.
  /// </summary>
  private FUIButton HOFBtn;

  /// <summary>
  /// These widget references stay null until their first load and are then reused. Each Show method
  /// checks for null to choose between loading the prefab and refreshing the existing instance.
  /// </summary>
  public HeroRoleJinJie HeroRoleJinJie;
  public HeroRoleJiNeng HeroRoleJiNeng;
  public RoleInfoDetail RoleInfoDetail;
  public HeroRoleJiBanView HeroRoleJiBan;
  public MicrocosmView MicrocosmView;
  public HeroGuardSkillWidget HeroGuardWidget;
  public ClothView ClothView;
  public HeroLikingView HeroLikingView;
  public AdamWarView mAdamWarView;

  /// <summary>
  /// Read for the tab index, the current role config and the role data. It is assigned in Awake, so
  /// Start and every later call depend on Awake having run first.
  /// </summary>
  private HeroRoleModel mHeroRoleModel;
  #region 左右换角HButton位置
  /// <summary>
  /// Captured in Start from the right button's layout position. mRBtnPos1 keeps its y and z but
  /// sets x to 420. The cloth, universe and guard tabs move the button to mRBtnPos1, and every
  /// other tab restores mRBtnPos.
  /// </summary>
  private Vector3 mRBtnPos;
  private Vector3 mRBtnPos1;
  #endregion
  /// <summary>
  /// Checked first by every tab click handler. EnableTabBtns clears it and sets it again 0.4
  /// seconds later, so clicks made during a tab switch are dropped.
  /// </summary>
  private bool mIsEnabledTabBtn = true;

  /// <summary>
  /// Parent for the RoleInfoUpgrade widget loaded by ShowJy; Awake activates it.
  /// </summary>
  private GameObject m_roleInfoUpgradeRoot;
  private Vector3 LPos;
  /// <summary>
  /// Resting x of the tab buttons, read from the first child of mTabs in Start. SetBtnsState puts
  /// each tab at this x and shifts the selected one 39 units left of it.
  /// </summary>
  private float mBtnDefaultPosX;
  /// <summary>
  /// Resolves every child reference through a fixed path, so renaming or moving a node in the
  /// prefab makes the matching lookup fail. The panel starts with AlphaVisible false, and Start
  /// turns it on. The skin-change listener added here is removed in OnDestroy.
  /// </summary>
  protected override void Awake()
  {
    base.Awake();
    m_roleInfoUpgradeRoot= transform.Find("Content/roleInfoUpgradeRoot").gameObject;
    m_roleInfoUpgradeRoot.SetActive(true);
    string bp = "Content/Back/";
    // Back is public and is also the node that SetBackActive toggles. Most other lookups are built
    // relative to it through bp.
    Back=transform.Find(bp);
    mLBtn = Utils.FindObj<FUIButton>(transform, bp+"Btn/LBtn");
    mRBtn = Utils.FindObj<FUIButton>(transform, bp+"Btn/RBtn");
    mBackBtn = Utils.FindObj<FUIButton>(transform, bp+"BackBtn");
    mRoleIcon = Utils.FindObj<FUITexture>(transform, "Content/RoleBack/root/RoleIconRoot/Container/RoleIcon");
    mBg = Utils.FindObj<FUITexture>(transform, "Content/RoleBack/Bg");
    mRightMask = transform.Find(bp+"MaskPanel").gameObject;
    HOFBtn = Utils.FindObj<FUIButton>(transform, bp+"HOF");
    mRoleInfoBottom = transform.Find(bp+"RoleInfoBottom").gameObject;
    mTabs = transform.Find(bp+"RoleInfoBottom/Tabs").gameObject;
    mBtnXx = Utils.FindObj<FUIButton>(transform, bp+"BtnXq");
    mBtnAdvanced = Utils.FindObj<FUIButton>(transform, bp+"RoleInfoBottom/Tabs/BtnAdvanced");
    mBtnSkill = Utils.FindObj<FUIButton>(transform, bp+"RoleInfoBottom/Tabs/BtnSkill");
    mBtnCloth = Utils.FindObj<FUIButton>(transform, bp+"RoleInfoBottom/Tabs/BtnCloth");
    mBtnUniverse = Utils.FindObj<FUIButton>(transform, bp+"RoleInfoBottom/Tabs/BtnUniverse");
    mBtnJb = Utils.FindObj<FUIButton>(transform, bp+"RoleInfoBottom/Tabs/BtnJb");
    mBtnLiking = Utils.FindObj<FUIButton>(transform, bp+"RoleInfoBottom/Tabs/BtnLiking");
    mBtnGuard = Utils.FindObj<FUIButton>(transform,bp+"RoleInfoBottom/Tabs/BtnGuard");
    mHeroRoleModel = HeroRoleModel.inst;
    SetManuallyFinish();
    UIPanel panel = gameObject.GetComponent<UIPanel>();
    // Kept invisible here. Start makes the panel visible, and when an AsyncCombiner is set it
    // waits for that combiner to complete first.
    if (panel) panel.AlphaVisible = false;
    // Blocks tab clicks for the first 0.4 seconds after the view is created.
    EnableTabBtns();
    GlobalEvent.add(eEventName.RoleChangeSkinMessage, onRoleChangeSkinMessage, false);
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    GlobalEvent.remove(eEventName.RoleChangeSkinMessage, onRoleChangeSkinMessage);
  }

  /// <summary>
  /// While the gate is closed, each tab's disabledColor is white. When the 0.4 second delay ends,
  /// the gate reopens and the colours go back to grey. Awake and every SetBtnsState call run this.
  /// </summary>
  private void EnableTabBtns()
  {
    mBtnAdvanced.disabledColor = Color.white;
    mBtnSkill.disabledColor = Color.white;
    mBtnCloth.disabledColor = Color.white;
    mBtnUniverse.disabledColor = Color.white;
    mBtnJb.disabledColor = Color.white;
    mBtnLiking.disabledColor = Color.white;
    mBtnGuard.disabledColor = Color.white;
    mIsEnabledTabBtn = false;
    DelayRun(.4f, delegate() {
      mIsEnabledTabBtn = true;
      mBtnAdvanced.disabledColor = Color.grey;
      mBtnSkill.disabledColor = Color.grey;
      mBtnCloth.disabledColor = Color.grey;
      mBtnUniverse.disabledColor = Color.grey;
      mBtnJb.disabledColor = Color.grey;
      mBtnLiking.disabledColor = Color.grey;
      mBtnGuard.disabledColor = Color.grey;
    });
  }

  /// <summary>
  /// Sets AlphaVisible again on the next frame and on the frame after. A Unity coroutine that
  /// yields a plain integer resumes one frame later, so this repeats the assignment made just
  /// before StartCoroutine.
  /// </summary>
  IEnumerator updatePanelAlpha(UIPanel panel)
  {
    yield return 1;
    panel.AlphaVisible = true;
    yield return 2;
    panel.AlphaVisible = true;
  }
  /// <summary>
  /// mRBtnPos must be captured before any Show method moves the right button to mRBtnPos1.
  /// mBtnDefaultPosX must be read before InitData, because SetBtnsState shifts the selected tab 39
  /// units left; reading it afterwards from a selected first child would include that offset.
  /// InitData at the end shows the tab stored in the model.
  /// </summary>
  protected override void Start()
  {
    // With an AsyncCombiner set, making the panel visible waits for the combiner's completion;
    // without one it happens at once.
    if (AsyncCombiner != null)
    {
      AsyncCombiner.AddCompletionCall(() =>
      {
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        panel.AlphaVisible = true;
        StartCoroutine(updatePanelAlpha(panel)); 
      });
    }
    else
    {
      UIPanel panel = gameObject.GetComponent<UIPanel>();
      panel.AlphaVisible = true;
      StartCoroutine(updatePanelAlpha(panel)); 
    }
    // Reads m_currentRoleConfig directly, so the model must already hold a current role when the
    // view starts.
    Log.l(mHeroRoleModel.m_currentRoleConfig.name, mHeroRoleModel.m_currentRoleConfig.Sid);
    base.Start();
    // On each AddDiamond event, RefreshBuyExpItemPanel reopens the buy panel for the last chosen
    // item, if there is one.
    AddEventListenerTarget(GlobalEvent.inst, eEventName.AddDiamond, RefreshBuyExpItemPanel, false, false);
    mBtnDefaultPosX = mTabs.transform.GetChild(0).localPosition.x;
    mRBtnPos = mRBtn.transform.localPosition;
    // Example: if the right button rests at (500, -20, 0), mRBtnPos1 is (420, -20, 0).
    mRBtnPos1 = new Vector3(420, mRBtnPos.y, mRBtnPos.z);
    LPos = mLBtn.transform.localPosition;
    UIEventListener.Get(mRightMask.transform.Find("Mask").gameObject).onClick = OnClickMask;
    UIEventListener.Get(mRightMask.transform.Find("Mask/Sprite").gameObject).onClick = OnClickMask;
    UIEventListener.Get(mBg.gameObject).onClick = OnClickMask;
    LRBtnAnim(mRBtnPos);

    // Before leaving, SendSkillUp and SendGradeUp are called and any text tip is closed.
    // CloseAndDispatchFullView then receives a SyncUiEvent, and TryFinish is called on that event
    // right after.
    mBackBtn.OnClickCallback = (go) =>
    {
      HeroRoleModel.inst.SendSkillUp();
      HeroRoleModel.inst.SendGradeUp();
      GlobalEvent.dispatch(eEventName.TextTipsClose);
      SyncUiEvent evt = new SyncUiEvent();
      CloseAndDispatchFullView(evt);
      evt.TryFinish();
    };

    mLBtn.OnClickCallback = OnClickLastBtn;
    mRBtn.OnClickCallback = OnClickNextBtn;

    // Toggles the detail widget and locks hero switching for half a second. This handler does not
    // check the tab gate.
    mBtnXx.OnClickCallback = (go) =>
    {
      TempDisabledLRBtn();
      ShowXx();
    };
    // The tab handlers share one pattern. Each drops the click while the gate is closed or when
    // the tab is already current, sets MHeroRoleIndex, and calls SendSkillUp and SendGradeUp. It
    // then locks the side buttons for 0.5 seconds and calls the tab's Show method with a fresh
    // AsyncCombiner. The index must be set before the Show call, because each Show method does
    // nothing unless the index already matches its tab.
    mBtnAdvanced.OnClickCallback = delegate(GameObject go)
    {
      if (!mIsEnabledTabBtn) return;
      if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0) return;
      mHeroRoleModel.MHeroRoleIndex = HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0;
      HeroRoleModel.inst.SendSkillUp();
      HeroRoleModel.inst.SendGradeUp();
      TempDisabledLRBtn();
      ShowJinJie(new AsyncCombiner());
    };
    // Skill calls SendSkillUp and SendGradeUp before its same-tab check, so clicking the already
    // selected Skill tab still sends both.
    mBtnSkill.OnClickCallback = delegate(GameObject go)
    {
      if (!mIsEnabledTabBtn) return;
      HeroRoleModel.inst.SendSkillUp();
      HeroRoleModel.inst.SendGradeUp();
      if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1) return;
      mHeroRoleModel.MHeroRoleIndex = HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1;
      TempDisabledLRBtn();
      ShowJiNeng(new AsyncCombiner());
    };
    mBtnCloth.OnClickCallback = delegate(GameObject go)
    {
      if (!mIsEnabledTabBtn) return;
      if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2) return;
      mHeroRoleModel.MHeroRoleIndex = HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2;
      HeroRoleModel.inst.SendSkillUp();
      HeroRoleModel.inst.SendGradeUp();
      TempDisabledLRBtn();
      ShowShengYi(new AsyncCombiner());
    };
    // Universe sends both updates on every click that passes the gate; OnShowUniverse then does
    // the same-tab check and sets the index.
    mBtnUniverse.OnClickCallback = delegate(GameObject go)
    {
      if (!mIsEnabledTabBtn) return;
      HeroRoleModel.inst.SendSkillUp();
      HeroRoleModel.inst.SendGradeUp();
      TempDisabledLRBtn();
      OnShowUniverse();
    };
    mBtnJb.OnClickCallback = delegate(GameObject go)
    {
      if (!mIsEnabledTabBtn) return;
      if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JB_4) return;
      mHeroRoleModel.MHeroRoleIndex = HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JB_4;
      HeroRoleModel.inst.SendSkillUp();
      HeroRoleModel.inst.SendGradeUp();
      TempDisabledLRBtn();
      ShowJb(new AsyncCombiner());
    };

    mBtnLiking.OnClickCallback = delegate(GameObject go)
    {
      if (!mIsEnabledTabBtn) return;
      if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_LIKING_5) return;
      mHeroRoleModel.MHeroRoleIndex = HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_LIKING_5;
      HeroRoleModel.inst.SendSkillUp();
      HeroRoleModel.inst.SendGradeUp();
      TempDisabledLRBtn();
      ShowLiking(new AsyncCombiner());
    };
    mBtnGuard.OnClickCallback = OnGuardBtnClick;

    // Marks HOFModel as showing another entry with the current role Sid, dispatches HOFViewShow,
    // then closes this view.
    HOFBtn.OnClickCallback = (go)=>{
      HOFModel.inst.isOther = true;
      HOFModel.inst.sid = mHeroRoleModel.m_currentRoleConfig.Sid;
      GlobalEvent.dispatch(eEventName.HOFViewShow);
      Close();
    };
    // The bottom tab strip follows the model flag here; ShowJinjie sets that flag to true and
    // shows the strip.
    SetShowmRoleInfoBottom(HeroRoleModel.inst.IsShowRoleInfoBottom);
    mHeroRoleModel.mIsRefresh = false;
    FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SkillPage,mBtnSkill.gameObject);
    FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ClothPage,mBtnCloth.gameObject);
    FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.MicrocosmoPage,mBtnUniverse.gameObject);
    FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Liking,mBtnLiking.gameObject);
    // Also called after every hero switch, because the guard tint depends on the current role's
    // IsGuardOpen.
    CheckGuardOpen();
    AddEventListenerTarget(GlobalEvent.inst,eEventName.RefreshHeroRoleViewRedPoint,CheckRedPoint, false, false);
    GuideDoSomething();
    InitData();
  }

  /// <summary>
  /// With no argument, every tab's dot is recomputed. With an argument, its ToString is parsed by
  /// StrToInt and only one tab's dot is recomputed. Example: an argument of 3, or the string "3",
  /// reaches MicrocosmeRedPoint only. Any value other than 0 to 5 updates no dot, and the guard tab
  /// has no dot in either branch.
  /// </summary>
  private void CheckRedPoint(params object[] args)
  {
    if (null != args && args.Length != 0)
    {
      int i = Utils.StrToInt(args[0].ToString());
      switch (i)
      {
        case 0:JinJieRedPoint(true);break;
        case 1:SkillRedPoint(true);break;
        case 2:ClothRedPoint(true);break;
        case 3:MicrocosmeRedPoint(true);break;
        case 4:JiBanRedPoint(true);break;
        case 5:LikingRedPoint(true);break;
      }
    }
    else
    {
      JiBanRedPoint(true);
      MicrocosmeRedPoint(true);
      ClothRedPoint(true);
      LikingRedPoint(true);
      JinJieRedPoint(true);
      SkillRedPoint(true);
    }
    
  }

  /// <summary>
  /// Every *RedPoint method follows the same rule: flag true shows the dot when the model reports
  /// one, and flag false forces the dot hidden.
  /// </summary>
  private void MicrocosmeRedPoint(bool flag)
  {
    bool isRed = MicrocosmModel.inst.CheckMicrocosmsIsRed(mHeroRoleModel.mRoleData.Sid);
    if(!flag) isRed = flag;
    mBtnUniverse.transform.Find("red").gameObject.SetActive(isRed);
  }

  /// <summary>
  /// Besides hiding the dot, passing false calls RemoveNewJiBan for the current role. It is the
  /// only red-point method here that changes model state.
  /// </summary>
  private void JiBanRedPoint(bool flag)
  {
    bool isRed = mHeroRoleModel.CheckNewJiBanActive(mHeroRoleModel.mRoleData.Sid);
    if (!flag)
    {
      isRed = flag;
      mHeroRoleModel.RemoveNewJiBan(mHeroRoleModel.mRoleData.Sid);
    }
    mBtnJb.transform.Find("red").gameObject.SetActive(isRed);
  }
  private void LikingRedPoint(bool flag)
  {
    bool isRed = HeroLikingModel.Inst.CheckIsCanUpRoleLiking(mHeroRoleModel.mRoleData.Sid);
    // The liking, cloth and skill dots also require their feature to be open. The feature check
    // runs only when the model check has already returned true.
    if(isRed)isRed = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Liking);
    if (!flag) isRed = flag;
    mBtnLiking.transform.Find("red").gameObject.SetActive(isRed);
  }

  /// <summary>
  /// Public, unlike the other dot methods, and the only one that checks whether the red child
  /// exists before using it.
  /// </summary>
  public void ClothRedPoint(bool flag)
  {
    bool isRed = ClothModel.Inst.CheckStolesIsRed(mHeroRoleModel.mRoleData.Sid);
    if(isRed)isRed = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ClothPage);
    if (!flag) isRed = flag;
    Transform t = mBtnCloth.transform.Find("red");
    if (t != null)t.gameObject.SetActive(isRed);
  }

  private void JinJieRedPoint(bool flag)
  {
    bool isRed = mHeroRoleModel.CheckJinJieIsRed(mHeroRoleModel.mRoleData);
    if(!flag) isRed = flag;
    mBtnAdvanced.transform.Find("red").gameObject.SetActive(isRed);
  }

  private void SkillRedPoint(bool flag)
  {
    bool isRed = mHeroRoleModel.CheckOneHeroSkillCanUp(mHeroRoleModel.mRoleData);
    if (isRed) isRed = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SkillPage);
    if (!flag) isRed = flag;
    mBtnSkill.transform.Find("red").gameObject.SetActive(isRed);
  }

  /// <summary>
  /// Tweens both side buttons for 0.8 seconds in ping-pong style, between their rest position and a
  /// point 20 units outward. Begin receives the outward point as its target, and from is then reset
  /// to the rest position. Example: with LPos (-500, 0, 0) and rPos (420, 0, 0), the left button
  /// swings between -500 and -520 and the right between 420 and 440.
  /// </summary>
  private void LRBtnAnim(Vector3 rPos)
  {
    Vector3 lFrom = LPos - new Vector3(20, 0, 0);
    Vector3 rFrom = rPos + new Vector3(20, 0, 0);
    TweenPosition lTp = TweenPosition.Begin(mLBtn.gameObject, .8f, lFrom);
    TweenPosition rTp = TweenPosition.Begin(mRBtn.gameObject, .8f, rFrom);

    lTp.style = UITweener.Style.PingPong;
    rTp.style = UITweener.Style.PingPong;
    lTp.from = LPos;
    rTp.from = rPos;
  }

  /// <summary>
  /// Called with false while the guard tab is shown; CloseHG calls it with true.
  /// </summary>
  public void OnShowOrHideBtn(bool _flag)
  {
    mLBtn.gameObject.SetActive(_flag);
    mRBtn.gameObject.SetActive(_flag);
  }
  /// <summary>
  /// Hiding the mask goes through the HeroRoleRightMaskShowOrClose event with false, rather than
  /// through mRightMask directly.
  /// </summary>
  public void OnClickMask(GameObject obj)
  {
    GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewClose);
    GlobalEvent.dispatch(eEventName.HeroRoleRightMaskShowOrClose, false);
  }
  /// <summary>
  /// Jumps to the advanced tab from outside and also forces the bottom tab strip visible. Unlike
  /// the button handler, it does not check the click gate and does not call SendSkillUp or
  /// SendGradeUp.
  /// </summary>
  public void ShowJinjie()
  {
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0) return;
    HeroRoleModel.inst.IsShowRoleInfoBottom = true;
    SetShowmRoleInfoBottom(HeroRoleModel.inst.IsShowRoleInfoBottom);
    mHeroRoleModel.MHeroRoleIndex = HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0;
    ShowJinJie(new AsyncCombiner());
  }

  /// <summary>
  /// Reports to the guide model that this screen's modules have finished loading, passing -1 as the
  /// second argument.
  /// </summary>
  private void GuideDoSomething()
  {
    GuideModel.inst.OnModulesLoadComplete(
      GuideEnum.HeroInfoView, 
      -1
    );
  }

  /// <summary>
  /// Runs the base close first. It then closes the advanced, skill, Jb, liking, detail and guard
  /// widgets, which also hides the HOF button and re-shows the side buttons.
  /// </summary>
  public override void Close()
  {
 
    base.Close();
    CloseJinJie();
    CloseJiNeng();
    CloseJb();
    CloseLiking();
    CloseXQ();
    CloseHG();
  }

  /// <summary>
  /// Disables both side buttons for 0.5 seconds. OnClickNextBtn and OnClickLastBtn call this first,
  /// so even a refused switch click locks the buttons.
  /// </summary>
  private void TempDisabledLRBtn()
  {
    mLBtn.isEnabled = false;
    mRBtn.isEnabled = false;
    DelayRun(.5f, delegate()
    {
      mLBtn.isEnabled = true;
      mRBtn.isEnabled = true;
    });
  }

  /// <summary>
  /// Gives the universe tab its same-tab check and index assignment; the click handler itself only
  /// checks the gate.
  /// </summary>
  private void OnShowUniverse()
  {
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3) return;
    mHeroRoleModel.MHeroRoleIndex = HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3;
    AsyncCombiner combiner = new AsyncCombiner();
    ShowMicrocosm(combiner);
  }

  /// <summary>
  /// Resets every FUIButton under mTabs to the unselected look: blue sprite, default x, collider
  /// on, hidden Sprite child and a 30-point label. It then gives the button for the current index
  /// the selected look: red sprite, x shifted 39 left, collider off so it cannot be clicked again,
  /// and a 32-point gradient label. The skill, cloth, universe and liking tabs are selected only
  /// when their feature is open. The handle is passed on to LoadBgS.
  /// </summary>
  public void SetBtnsState(AsyncCombiner.AsyncHandle handle)
  {
    GlobalEvent.dispatch(eEventName.TextTipsClose);
    // Passes no argument, so every tab dot is recomputed.
    CheckRedPoint();
    bool skillOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SkillPage,mBtnSkill.gameObject);
    bool clothOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ClothPage,mBtnCloth.gameObject);
    bool universeOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.MicrocosmoPage,mBtnUniverse.gameObject);
    bool likingOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Liking,mBtnLiking.gameObject);
    // GetComponentsInChildren skips inactive objects by default, so hidden tabs are not restyled
    // here.
    foreach (FUIButton btn in mTabs.GetComponentsInChildren<FUIButton>())
    {
      UISprite sp = btn.GetComponent<UISprite>();
      sp.spriteName = "tab_blue";
      Vector3 pos = sp.transform.localPosition;
      sp.transform.localPosition = new Vector3(mBtnDefaultPosX, pos.y, pos.z);
      sp.GetComponent<BoxCollider>().enabled = true;
      sp.transform.Find("Sprite").gameObject.SetActive(false);
      sp.MakePixelPerfect();
      FUILabel lable = sp.transform.Find("Label").GetComponent<FUILabel>();
      lable.fontSize = 30;
      lable.color = new Color(147 / 255F, 190 / 255F, 199 / 255F);
      lable.applyGradient = false;
      lable.effectColor = new Color(15 / 255F, 61 / 255F, 71 / 255F, 1f);
    }
    switch (mHeroRoleModel.MHeroRoleIndex)
    {
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0:
        mCuBtn = mBtnAdvanced;
       
        mBtnXx.gameObject.SetActive(true);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1:
        if (skillOpen)
          mCuBtn = mBtnSkill;
        mBtnXx.gameObject.SetActive(true);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2:
        if (clothOpen)
          mCuBtn = mBtnCloth;
        mBtnXx.gameObject.SetActive(false);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3:
        if (universeOpen)
          mCuBtn = mBtnUniverse;
        mBtnXx.gameObject.SetActive(false);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JB_4:
        mCuBtn = mBtnJb;
        mBtnXx.gameObject.SetActive(true);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_LIKING_5:
        if (likingOpen)
          mCuBtn = mBtnLiking;
        mBtnXx.gameObject.SetActive(true);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_GUARD_7:
        mCuBtn = mBtnGuard;
        mBtnXx.gameObject.SetActive(false);
        break;
    }

    // Example: with mBtnDefaultPosX 0, the selected tab sits at x -39 and the rest sit at 0.
    if (null != mCuBtn)
    {
      Vector3 pos = mCuBtn.transform.localPosition;
      mCuBtn.GetComponent<UISprite>().spriteName = "tab_red";
      mCuBtn.transform.localPosition = new Vector3(mBtnDefaultPosX - 39, pos.y, pos.z);
      mCuBtn.GetComponent<BoxCollider>().enabled = false;
      mCuBtn.transform.Find("Sprite").gameObject.SetActive(true);
      mCuBtn.GetComponent<UISprite>().MakePixelPerfect();
      FUILabel lable = mCuBtn.transform.Find("Label").GetComponent<FUILabel>();
      lable.fontSize = 32;
      lable.color = new Color(1, 1, 1);
      lable.applyGradient = true;
      lable.effectColor = new Color(95 / 255F, 9 / 255F, 0 / 255F, 1f);
    }

    LoadBgS(handle);
    EnableTabBtns();
  }

  /// <summary>
  /// Non-universe tabs show the role's bgIcon texture on mBg and hide any mic_bg child. The
  /// universe tab disables mBg and shows a mic_bg effect child, which is loaded once from
  /// Background/Background and reused afterwards. In every branch, the handle is finished one
  /// DelayRun later.
  /// </summary>
  public void LoadBgS(AsyncCombiner.AsyncHandle handle)
  {
    if(mHeroRoleModel.mRoleData!=null){
      if(!(mHeroRoleModel.MHeroRoleIndex ==	HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3)){
        mBg.enabled = true;
        string name = GetRoleBgName(mHeroRoleModel.mRoleData.baseData.bgIcon);
        // Reloads only when the current texture name differs from the last path segment of bgIcon.
        // Example: for bgIcon "ui/bg/role_12" the name is "role_12"; if mBg already shows a
        // texture named role_12, the load is skipped.
        if(mBg.mainTexture==null||mBg.mainTexture.name!=name){
          mBg.load(mHeroRoleModel.mRoleData.baseData.bgIcon,()=>{
            DelayRun(()=>handle.Finish());
          });
        }else{
          DelayRun(()=>handle.Finish());
        }
        if(mBg.transform.Find("mic_bg"))mBg.transform.Find("mic_bg").gameObject.SetActive(false);
      }else{
        mBg.enabled = false;
        if(mBg.transform.Find("mic_bg")==null){

          Loader.getUIEffect("Background/Background",mBg.transform,g=>{
            // The effect loads asynchronously. Unity's overloaded null check stops the callback if
            // this view was destroyed in the meantime.
            if(null==this){
              return;
            }
            // Renamed so that later calls find it with Find("mic_bg") and reuse it instead of
            // loading it again.
            g.gameObject.name = "mic_bg";
            DelayRun(()=>handle.Finish());
          });
        }else{
          mBg.transform.Find("mic_bg").gameObject.SetActive(true);
          DelayRun(()=>handle.Finish());
        }

      }
    }

  }

  /// <summary>
  /// Returns the text after the last '/', or the whole string when there is no '/'. Null or empty
  /// input short-circuits at the first check. Example: "a/b/c" gives "c".
  /// </summary>
  private string GetRoleBgName(string s)
  {
    if (string.IsNullOrEmpty(s)) return "";
    string[] args = s.Split('/');
    if (args == null) return "";
    int len = args.Length;
    if (len > 0) return args[len - 1];
    return "";
  }

  /// <summary>
  /// Does nothing unless the index is already JINJIE_0. It registers the completion call, then
  /// creates handles for the tab strip and the portrait, plus one more that it hands to the widget
  /// through FinishHandle. When isSwitchHero is true, the detail widget is left open, because the
  /// hero switch handlers have already refreshed it for the new hero.
  /// </summary>
  private void ShowJinJie(AsyncCombiner combiner, bool isEquip = false, Def.ePropType ePropType = Def.ePropType.end, bool isSwitchHero = false)
  {
    // Sets the HOF button from the feature lock before the index check, so the button changes on
    // every call.
    HOFBtn.gameObject.SetActive(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HOF));
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0)
    {
      combiner.AddCompletionCall(() =>
      {
        LRBtnAnim(mRBtnPos);
        if (!isSwitchHero)
        {
          CloseXQ();
        }
        HideMicrocosm();
        CloseClothView();
        CloseJiNeng();
        CloseJb();
        CloseHG();
        CloseLiking();
        Finish();
      });
      
      SetBtnsState(combiner.CreateAsyncHandle());

      ShowRoleIcon(true, combiner.CreateAsyncHandle());

      if (null == HeroRoleJinJie)
      {
        CallBack<HeroRoleJinJie> cb = delegate(HeroRoleJinJie cs)
        {
          // The widget loads asynchronously; it is always kept, and filled only if this tab is
          // still current, otherwise it is closed.
          HeroRoleJinJie = cs;
          if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0)
          {
            cs.FinishHandle = combiner.CreateAsyncHandle();
            mRBtn.transform.localPosition = mRBtnPos;
            HeroRoleJinJie.UpdateData(isEquip, ePropType);
          }
          else
          {
            cs.Close();
          }

          // Checked only when this widget loads for the first time. Unlike the microcosm and cloth
          // paths, ShowArgs is not cleared here.
          if(ShowArgs!=null&&ShowArgs.Length==1&&ShowArgs[0] is int&&(int)ShowArgs[0]==1)cs.ShowRoleAwakeningView();
        };
        GetWidgets("HeroRoleWidgets/JinJie", cb, transform, false);
      }
      else
      {
        mRBtn.transform.localPosition = mRBtnPos;
        HeroRoleJinJie.FinishHandle = combiner.CreateAsyncHandle();
        HeroRoleJinJie.UpdateData(isEquip, ePropType);
      }
    }
  }

  /// <summary>
  /// Same flow as ShowJinJie, applied to the skill widget. If the load finishes after the user has
  /// left the skill tab, the widget reference is stored but the widget is not refreshed.
  /// </summary>
  private void ShowJiNeng(AsyncCombiner combiner, bool isEquip = false, Def.ePropType ePropType = Def.ePropType.end, bool isSwitchHero = false)
  {
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1)
    {
      combiner.AddCompletionCall(() =>
      {
        LRBtnAnim(mRBtnPos);
        if (!isSwitchHero)
        {
          CloseXQ();
        }
        HideMicrocosm();
        CloseClothView();
        CloseJinJie();
        CloseJb();
        CloseHG();
        CloseLiking();
        Finish();
      });
      SetBtnsState(combiner.CreateAsyncHandle());

      ShowRoleIcon(true, combiner.CreateAsyncHandle());

      if (null == HeroRoleJiNeng)
      {
        CallBack<HeroRoleJiNeng> cb = delegate(HeroRoleJiNeng cs)
        {
          HeroRoleJiNeng = cs;
          if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1)
          {
            cs.FinishHandle = combiner.CreateAsyncHandle();
            HeroRoleJiNeng.UpdateData(isEquip, ePropType);
          }
        };
        GetWidgets("HeroRoleWidgets/JiNeng", cb, transform, false);
      }
      else
      {
        HeroRoleJiNeng.FinishHandle = combiner.CreateAsyncHandle();
        HeroRoleJiNeng.UpdateData(isEquip, ePropType);
      }
      // The right button goes back to its default position at once, not in the completion call.
      mRBtn.transform.localPosition = mRBtnPos;
    }
  }

  /// <summary>
  /// With no widget held, loads the detail widget and fills it with UpdateData. When a widget is
  /// held, closes it instead.
  /// </summary>
  private void ShowXx()
  {
    if (null == RoleInfoDetail)
    {
      CallBack<RoleInfoDetail> cb = delegate(RoleInfoDetail cs)
      {
        RoleInfoDetail = cs;
        RoleInfoDetail.UpdateData();
      };
      GetWidgets("HeroRoleWidgets/RoleInfoDetail", cb, transform, false);
    }
    else
    {
      CloseXQ();
    }
  }

  /// <summary>
  /// JiBanRedPoint(false) runs before SetBtnsState, so RemoveNewJiBan is called first.
  /// SetBtnsState's CheckRedPoint then recomputes the Jb dot from the model.
  /// </summary>
  private void ShowJb(AsyncCombiner combiner, bool isSwitchHero = false)
  {
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JB_4)
    {
      combiner.AddCompletionCall(() =>
      {
        LRBtnAnim(mRBtnPos);
        if (!isSwitchHero)
        {
          CloseXQ();
        }
        HideMicrocosm();
        CloseClothView();
        CloseJinJie();
        CloseJiNeng();
        CloseLiking();
        CloseHG();
        Finish();
      });
      mRBtn.transform.localPosition = mRBtnPos;
      JiBanRedPoint(false);
      SetBtnsState(combiner.CreateAsyncHandle());

      ShowRoleIcon(true, combiner.CreateAsyncHandle());

      if (null == HeroRoleJiBan)
      {
        CallBack<HeroRoleJiBanView> cb = delegate(HeroRoleJiBanView cs)
        {
          HeroRoleJiBan = cs;
          if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JB_4)
          {
            cs.FinishHandle = combiner.CreateAsyncHandle();
            HeroRoleJiBan.ShowJiBan(HeroRoleModel.inst.mRoleData.baseData);
          }
        };
        GetWidgets("HeroRoleWidgets/HeroJiBanView", cb, transform, false);
      }
      else
      {
        HeroRoleJiBan.FinishHandle = combiner.CreateAsyncHandle();
        HeroRoleJiBan.ShowJiBan(HeroRoleModel.inst.mRoleData.baseData);
      }
    }
  }
  /// <summary>
  /// Before refreshing, tells the liking widget's HeroRoleInfo the current role level, when that
  /// sub-widget exists.
  /// </summary>
  private void ShowLiking(AsyncCombiner combiner, bool isSwitchHero = false)
  {
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_LIKING_5)
    {
      combiner.AddCompletionCall(() =>
      {
        LRBtnAnim(mRBtnPos);
        mRBtn.transform.localPosition = mRBtnPos;
        if (!isSwitchHero)
        {
          CloseXQ();
        }
        HideMicrocosm();
        CloseClothView();
        CloseJinJie();
        CloseJiNeng();
        CloseJb();
        CloseHG();
        Finish();
      });
      SetBtnsState(combiner.CreateAsyncHandle());

      ShowRoleIcon(true, combiner.CreateAsyncHandle());

      if (null == HeroLikingView)
      {
        CallBack<HeroLikingView> cb = delegate(HeroLikingView cs)
        {
          HeroLikingView = cs;
          if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_LIKING_5)
          {
            if (null != HeroLikingView.HeroRoleInfo)
            {
              HeroLikingView.HeroRoleInfo.OnSetLastLevel(HeroRoleModel.inst.mRoleData.Lv);
            }
            HeroLikingView.FinishHandle = combiner.CreateAsyncHandle();
            HeroLikingView.OnRefresh(HeroRoleModel.inst.mRoleData.Sid, false);
          }
        };
        GetWidgets("HeroRoleWidgets/HeroLikingView", cb, transform, false);
      }
      else
      {
        HeroLikingView.FinishHandle = combiner.CreateAsyncHandle();
        if (null != HeroLikingView.HeroRoleInfo) HeroLikingView.HeroRoleInfo.OnSetLastLevel(HeroRoleModel.inst.mRoleData.Lv);
        HeroLikingView.OnRefresh(HeroRoleModel.inst.mRoleData.Sid, false);
      }
    }
  }

  /// <summary>
  /// Hides the portrait, so its handle finishes at once, and uses the shifted right-button
  /// position. ShowArgs is passed to the widget and then set to null, so launch arguments reach
  /// only the first show.
  /// </summary>
  private void ShowMicrocosm(AsyncCombiner combiner)
  {
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3)
    {
      combiner.AddCompletionCall(() =>
      {
        LRBtnAnim(mRBtnPos1);
        CloseClothView();
        CloseJinJie();
        CloseJiNeng();
        CloseJb();
        CloseXQ();
        CloseHG();
        CloseLiking();
        Finish();
      });
      SetBtnsState(combiner.CreateAsyncHandle());
      ShowRoleIcon(false, combiner.CreateAsyncHandle());
      if (null == MicrocosmView)
      {
        CallBack<MicrocosmView> cb = delegate(MicrocosmView cs)
        {
          MicrocosmView = cs;
          if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3)
          {
            cs.FinishHandle = combiner.CreateAsyncHandle();
            MicrocosmView.ShowMicrocosm(mHeroRoleModel.mRoleData.Sid, this, ShowArgs);
            ShowArgs = null;
            mRBtn.transform.localPosition = mRBtnPos1;
          }
        };
        GetWidgets("HeroRoleWidgets/MicrocosmView", cb, transform, false);
      }
      else
      {
        MicrocosmView.FinishHandle = combiner.CreateAsyncHandle();
        MicrocosmView.ShowMicrocosm(mHeroRoleModel.mRoleData.Sid, this, ShowArgs);
        ShowArgs = null;
        mRBtn.transform.localPosition = mRBtnPos1;
      }
    }
  }

  /// <summary>
  /// The cloth widget is returned directly by GetWidgets, so the index check right after it sees
  /// the value set before this call. With no role data, only a small tip is shown and no completion
  /// call is registered.
  /// </summary>
  private void ShowShengYi(AsyncCombiner combiner)
  {
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
    {
      if (mHeroRoleModel.mRoleData != null)
      {
        combiner.AddCompletionCall(() =>
        {
          mRBtn.transform.localPosition = mRBtnPos1;
          LRBtnAnim(mRBtnPos1);
          CloseXQ();
          HideMicrocosm();
          CloseJinJie();
          CloseJiNeng();
          CloseJb();
          CloseHG();
          CloseLiking();
          Finish();
        });
        
        SetBtnsState(combiner.CreateAsyncHandle());

        ShowRoleIcon(false, combiner.CreateAsyncHandle());
        if (ClothView == null)
        {
          ClothView view = GetWidgets<ClothView>(ViewInfo.TransfDic["ClothView"], transform, null);
          ClothView = view;
          if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
          {
            view.FinishHandle = combiner.CreateAsyncHandle();
            ClothView.ShowClothView(mHeroRoleModel.mRoleData.Sid, false, ShowArgs);
            ShowArgs = null;
          }
        }
        else
        {
          ClothView.FinishHandle = combiner.CreateAsyncHandle();
          ClothView.ShowClothView(mHeroRoleModel.mRoleData.Sid, false, ShowArgs);
          ShowArgs = null;
        }
      }
      else
      {
        // Shows the localized string for key ScriptLang_304 as a small tip at Vector3.zero.
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_304"), Vector3.zero);
      }
    }
  }

  /// <summary>
  /// Hides both side buttons until CloseHG runs. Before the widget is used, HeroGuardSkillDic
  /// receives an empty HeroGuardSkillData entry for the current role Sid.
  /// </summary>
  private void ShowHeroGuard(AsyncCombiner combiner)
  {
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_GUARD_7)
    {
      if (mHeroRoleModel.mRoleData != null)
      {
        combiner.AddCompletionCall(() =>
        {
          mRBtn.transform.localPosition = mRBtnPos1;
          LRBtnAnim(mRBtnPos1);
          CloseXQ();
          HideMicrocosm();
          CloseJinJie();
          CloseJiNeng();
          CloseJb();
          CloseLiking();
          CloseClothView();
          Finish();
        });
        
        SetBtnsState(combiner.CreateAsyncHandle());

        ShowRoleIcon(false, combiner.CreateAsyncHandle());
        OnShowOrHideBtn(false);
        // The entry is keyed by m_currentRoleConfig.Sid. Both SetData calls below index the
        // dictionary with that key, and an indexer read of a missing key throws
        // KeyNotFoundException.
        if (!HeroGuardModel.Inst.HeroGuardSkillDic.ContainsKey(mHeroRoleModel.m_currentRoleConfig.Sid))
        {
          HeroGuardSkillData data = new HeroGuardSkillData();
          HeroGuardModel.Inst.HeroGuardSkillDic[mHeroRoleModel.m_currentRoleConfig.Sid] = data;
        }

        if (HeroGuardWidget == null)
        {
          GetWidgets<HeroGuardSkillWidget>("HeroGuardView/HeroGuardSkillWidget", view =>
          {
            HeroGuardWidget = view;
            view.SetData(HeroGuardModel.Inst.HeroGuardSkillDic[mHeroRoleModel.m_currentRoleConfig.Sid],
              mHeroRoleModel.mRoleData);
          }, transform,false);
        }
        else
        {
          HeroGuardWidget.SetData(HeroGuardModel.Inst.HeroGuardSkillDic[mHeroRoleModel.m_currentRoleConfig.Sid],
            mHeroRoleModel.mRoleData);
        }
      }
      else
      {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_304"), Vector3.zero);
      }
    }
  }
  #region 销毁一切的东东

  /// <summary>
  /// Also hides the HOF button, which only ShowJinJie shows. The completion call of every other tab
  /// runs this.
  /// </summary>
  private void CloseJinJie()
  {
    if (null != HeroRoleJinJie)
    {
      HeroRoleJinJie.Close();
    }
    HOFBtn.gameObject.SetActive(false);
  }

  private void CloseJiNeng()
  {
    if (null != HeroRoleJiNeng)
    {
      HeroRoleJiNeng.Close();
    }
  }

  private void CloseXQ()
  {
    if (null != RoleInfoDetail) {RoleInfoDetail.Close();}
  }

  private void CloseJb()
  {
    if (null != HeroRoleJiBan)
    {
      HeroRoleJiBan.Close();
    }
  }

  /// <summary>
  /// Re-shows the side buttons even when no guard widget exists. The completion call of every
  /// non-guard tab runs this, which undoes the hiding done by ShowHeroGuard.
  /// </summary>
  private void CloseHG()
  {
    if (null != HeroGuardWidget) HeroGuardWidget.Close();
    OnShowOrHideBtn(true);
  }

  private void CloseLiking()
  {
    if (null != HeroLikingView)
    {
      HeroLikingView.Close();
    }
  }
  private void CloseClothView()
  {
    if (ClothView != null)
    {
      ClothView.Close();
    }
  }
  private void HideMicrocosm()
  {
    if (null != MicrocosmView)
    {
      MicrocosmView.Close();
    }
  }

  #endregion

  /// <summary>
  /// Central entry for showing the tab stored in MHeroRoleIndex; Start, the hero switch handlers
  /// and GoIntoAnyoneHeroCloth call it. HEROROLE_AUQLIFICATION_6 is rewritten to the advanced tab
  /// and also opens the qualifications widget. HEROROLE_GUARD_7 falls back to the advanced tab when
  /// the current role's IsGuardOpen is not 1.
  /// </summary>
  public void InitData(
    bool isSwitchHero = false,
    bool isEquip = false,
    Def.ePropType ePropType = Def.ePropType.end)
  {
    AsyncCombiner combiner = null;
    switch (mHeroRoleModel.MHeroRoleIndex)
    {
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0:
        combiner = new AsyncCombiner();
        ShowJinJie(combiner, isEquip, ePropType, isSwitchHero);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1:
        combiner = new AsyncCombiner();
        ShowJiNeng(combiner, isEquip, ePropType, isSwitchHero);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2:
        combiner = new AsyncCombiner();
        ShowShengYi(combiner);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3:
        combiner = new AsyncCombiner();
        ShowMicrocosm(combiner);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JB_4:
        ShowJb(new AsyncCombiner(), isSwitchHero);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_LIKING_5:
        combiner = new AsyncCombiner();
        ShowLiking(combiner, isSwitchHero);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_AUQLIFICATION_6:
      //跳存档资质升级
        mHeroRoleModel.MHeroRoleIndex = HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0;
        combiner = new AsyncCombiner();
        ShowJinJie(combiner, isEquip, ePropType, isSwitchHero);
        ShowAptiudeAndLevelView();
        break;

      case HeroRoleModel.HeroRoleIndex.HEROROLE_GUARD_7:
        if (mHeroRoleModel.m_currentRoleConfig.IsGuardOpen != 1)
        {
          mHeroRoleModel.MHeroRoleIndex = HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0;
          combiner = new AsyncCombiner();
          ShowJinJie(combiner, isEquip, ePropType, isSwitchHero);
        }
        else
        {
          combiner = new AsyncCombiner();
          ShowHeroGuard(combiner);
        }
        break;
    }

    // 0.1 seconds later, the selected tab is put in the Pressed state and its collider is disabled
    // again. When mCuBtn is null, nothing happens.
    SetTimeout.add(.1f, delegate()
    {
      if (null != mCuBtn)
      {
        mCuBtn.GetComponent<FUIButton>().SetState(UIButtonColor.State.Pressed, true);
        mCuBtn.GetComponent<BoxCollider>().enabled = false;
      }
    }, true, true);
  }
  public Transform Back;
  private void SetShowmRoleInfoBottom(bool flag)
  {
    mRoleInfoBottom.gameObject.SetActive(flag);
  }
  /// <summary>
  /// With flag true, it clears the texture, records the role Sid in m_cacheRoleArray, and loads the
  /// skin-aware portrait. The load callback sets m_loadComplete, which re-allows hero switching.
  /// With flag false, it clears the texture and finishes the handle at once. A null handle is
  /// allowed, as the skin-change handler passes one.
  /// </summary>
  private void ShowRoleIcon(bool flag, AsyncCombiner.AsyncHandle handle)
  {
    mRoleIcon.gameObject.SetActive(flag);
    if (flag)
    {
      RoleConfig role = mHeroRoleModel.m_currentRoleConfig;
      m_cacheRoleArray[0] = role.Sid;
      // Cleared before loading, so the previous hero's portrait is not shown while the new one
      // loads.
      mRoleIcon.mainTexture = null;

      string roleShowAvatar = RoleSkinModel.inst.GetRoleShowIcon(role);
      mRoleIcon.load(roleShowAvatar, delegate {
        m_loadComplete = true;
        mRoleIcon.MakePixelPerfect();
        RoleSkinModel.inst.SetRoleShowIconOffset(role, mRoleIcon);
        if(handle!=null)
          handle.Finish();
      });
    }else{
      mRoleIcon.mainTexture = null;
      if(handle!=null)
        handle.Finish();
    }

  }

  /// <summary>
  /// Rereads the role data for the same Sid from BagModel and refreshes only the widget of the
  /// current tab. When present, args[0] must be a bool and args[1] an ePropType; the casts throw
  /// for other types. Afterwards the current tab's dot and the upgrade widget, if loaded, are
  /// refreshed. The universe and guard tabs have no case here.
  /// </summary>
  public void OnHeroRoleInfoRefresh(params object[] args)
  {

    string sid = HeroRoleModel.inst.mRoleData.Sid;
    HeroRoleModel.inst.mRoleData = BagModel.inst.GetRoleDataBySid(sid);
    mHeroRoleModel.mIsRefresh = true;
    bool isEquip = false;
    Def.ePropType ePropType = Def.ePropType.end;
    if (args != null && args.Length != 0)
    {
      isEquip = (bool)args[0];
      if (args.Length > 1)
      {
        ePropType = (Def.ePropType)args[1];
      }
    }
    switch (mHeroRoleModel.MHeroRoleIndex)
    {
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0:
        if (null != HeroRoleJinJie) HeroRoleJinJie.UpdateData(isEquip, ePropType);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1:
        if (null != HeroRoleJiNeng) HeroRoleJiNeng.UpdateData(isEquip, ePropType);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2:
        if (null != ClothView) ClothView.ShowClothView(mHeroRoleModel.mRoleData.Sid, true, null);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JB_4:
        if (null != HeroRoleJiBan) HeroRoleJiBan.ShowJiBan(HeroRoleModel.inst.mRoleData.baseData);
        break;
      case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_LIKING_5:
        if (null != HeroLikingView) HeroLikingView.OnRefresh(HeroRoleModel.inst.mRoleData.Sid, true, ePropType);
        break;
    }

    // The tab index is passed as an int, which CheckRedPoint reads back through ToString and
    // StrToInt.
    CheckRedPoint(((int) mHeroRoleModel.MHeroRoleIndex));
    if (null != role_Upgrade)role_Upgrade.OnInitUpgradeData(mHeroRoleModel.mRoleData);
  }

  private RoleInfoUpgrade role_Upgrade;

  /// <summary>
  /// Loads the upgrade widget under m_roleInfoUpgradeRoot on every call and keeps the latest
  /// instance in role_Upgrade. Hero switches and info refreshes update that instance.
  /// </summary>
  public void ShowJy()
  {
      CallBack<RoleInfoUpgrade> cb = (cs) =>
      {
          role_Upgrade = cs;
          role_Upgrade.OnInitUpgradeData(mHeroRoleModel.mRoleData);
      };
      GetWidgets<RoleInfoUpgrade>("HeroRoleWidgets/RoleInfoUpgrade", cb, m_roleInfoUpgradeRoot.transform, false);
  }

    private ItemConfig m_curExpItem;

    /// <summary>
    /// Remembers the item so that an AddDiamond event can reopen the panel for it.
    /// </summary>
    public void BuyExpItemPanleShow(ItemConfig cfg)
    {
        m_curExpItem = cfg;
        CallBack<BuyExpItemPanle> cb = (cs) =>
        {
            cs.itemConfig = cfg;
        };
        GetWidgets<BuyExpItemPanle>("HeroRoleWidgets/BuyExpItemPanle", cb, transform, false);
    }

    private void RefreshBuyExpItemPanel(params object[] args)
    {
        if (m_curExpItem == null) return;
        BuyExpItemPanleShow(m_curExpItem);
    }
  /// <summary>
  /// 进入同一个英雄的衣柜
  /// </summary>
  /// <param name="heroid">Heroid.</param>
  public void GoIntoAnyoneHeroCloth(string heroid)
  {
    // Ignored until the current portrait has finished loading.
    if (!m_loadComplete)
    {
      return;
    }
    mHeroRoleModel.mRoleList = HeroRoleModel.inst.GetHasCalledHeros();
    // On these three tabs, m_loadComplete is cleared, and only ShowRoleIcon's load callback sets
    // it again. The universe and guard tabs hide the portrait and never run that callback, so the
    // flag is left set on them.
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0 ||
        mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1 ||
        mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
    {
      m_loadComplete = false;
    }
    HeroRoleModel.inst.SendSkillUp();
    HeroRoleModel.inst.SendGradeUp();
    RoleConfig roleConfigTem = null;
    for (int i = 0; i < mHeroRoleModel.mRoleList.Count; i++)
    {
      roleConfigTem = mHeroRoleModel.mRoleList[i];
      if (mHeroRoleModel.mRoleList[i].Sid == heroid)
      {
        mHeroRoleModel.mIndex = i;
        break;
      }
    }

    // Role data is fetched from the bag by heroid. The current and last role configs are swapped
    // before InitData reads them.
    mHeroRoleModel.mRoleData = BagModel.inst.GetRoleDataBySid(heroid);
    HeroRoleModel.inst.m_lastRoleConfig = HeroRoleModel.inst.m_currentRoleConfig;
    mHeroRoleModel.m_currentRoleConfig = roleConfigTem;

    InitData();
  }





  /// <summary>
  /// Moves to the next hero in the list that has bag data, wrapping around at the end.
  /// </summary>
  private void OnClickNextBtn(GameObject arg0)
  {
    TempDisabledLRBtn();
    // Refused for a list of one hero; the side buttons have still been locked by the call above.
    if(!(mHeroRoleModel.mRoleList.Count>1))return;
    if (!m_loadComplete) {
      return;
    }
    if(mRightMask.activeSelf){
      return;
    }
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0 ||
        mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1 ||
        mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
    {
      m_loadComplete = false;
    }
    HeroRoleModel.inst.SendSkillUp();
    HeroRoleModel.inst.SendGradeUp();
    mHeroRoleModel.mIsRefresh = false;
    // Example: with 4 heroes and mIndex 3, mIndex is set to -1, so the scan starts at 0. If heroes
    // 0 and 1 have no RoleData, the scan stops at 2. Reaching the last entry without a match sets
    // i to -1, and the loop increment restarts the scan at 0.
    if (!(mHeroRoleModel.mIndex + 1 < mHeroRoleModel.mRoleList.Count)) mHeroRoleModel.mIndex = -1;
    RoleConfig roleConfigTem = null;
    RoleData roleData = null;
    for (int i = mHeroRoleModel.mIndex + 1; i < mHeroRoleModel.mRoleList.Count; i++)
    {
      roleConfigTem = mHeroRoleModel.mRoleList[i];
      if (BagModel.inst.GetRoleDataBySid(roleConfigTem.Sid) != null)
      {
        roleData = BagModel.inst.GetRoleDataBySid(roleConfigTem.Sid);
        mHeroRoleModel.mIndex = i;
        break;
      }
      else if (i == mHeroRoleModel.mRoleList.Count - 1)
      {
        i = -1;
      }
    }

    mHeroRoleModel.mRoleData = roleData;
    HeroRoleModel.inst.m_lastRoleConfig = HeroRoleModel.inst.m_currentRoleConfig;
    mHeroRoleModel.m_currentRoleConfig = roleConfigTem;

    //部分公共变量需刷新
    if (ShowArgs != null && ShowArgs.Length == 6)
    {
      // With six launch arguments, the sixth is set to null when switching heroes.
      ShowArgs[5] = null;
    }

    GlobalEvent.dispatch(eEventName.TextTipsClose);
    // Widgets that are already loaded are refreshed for the new hero here, before InitData(true).
    // That is why the Show methods leave the detail widget open when isSwitchHero is true.
    if (RoleInfoDetail) RoleInfoDetail.UpdateData();
    if (HeroRoleJiNeng)
    {
      HeroRoleJiNeng.HeroRoleInfo.OnSetLastLevel(HeroRoleModel.inst.mRoleData.Lv);
      HeroRoleJiNeng.UpdateData();
    }
    if (HeroRoleJiBan)
    {
      HeroRoleJiBan.HeroRoleInfo.OnSetLastLevel(HeroRoleModel.inst.mRoleData.Lv);
      HeroRoleJiBan.ShowJiBan(HeroRoleModel.inst.mRoleData.baseData);
      JiBanRedPoint(false);
    }
    if (HeroLikingView)
    {
      HeroLikingView.HeroRoleInfo.OnSetLastLevel(HeroRoleModel.inst.mRoleData.Lv);
      HeroLikingView.OnRefresh(HeroRoleModel.inst.mRoleData.Sid, false);
    }

    if (null != role_Upgrade) role_Upgrade.OnRefreshRoleData(mHeroRoleModel.mRoleData);

    if (null != HeroRoleJinJie) HeroRoleJinJie.HeroRoleInfo.OnSetLastLevel(HeroRoleModel.inst.mRoleData.Lv);
    CheckGuardOpen();
    // Passing true keeps the detail widget open through the tab's completion call.
    InitData(true);
  }
  /// <summary>
  /// Mirror of OnClickNextBtn: scans backward for the previous hero with bag data and wraps at the
  /// start.
  /// </summary>
  private void OnClickLastBtn(GameObject go)
  {
    TempDisabledLRBtn();
    if(!(mHeroRoleModel.mRoleList.Count>1))return;
    if (!m_loadComplete) {
      return;
    }
    if(mRightMask.activeSelf){
      return;
    }
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0 ||
        mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1 ||
        mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
    {
      m_loadComplete = false;
    }
    HeroRoleModel.inst.SendSkillUp();
    HeroRoleModel.inst.SendGradeUp();
    mHeroRoleModel.mIsRefresh = false;

    // Example: with 4 heroes and mIndex 0, mIndex is set to 4, so the scan starts at 3. Reaching
    // index 0 without a match sets i to 4, and the decrement resumes the scan at 3.
    if (mHeroRoleModel.mIndex - 1 < 0) mHeroRoleModel.mIndex = mHeroRoleModel.mRoleList.Count;
    RoleConfig roleConfigTem = null;
    RoleData roleData = null;
    for (int i = mHeroRoleModel.mIndex - 1; i >= 0; i--)
    {
      roleConfigTem = mHeroRoleModel.mRoleList[i];
      if (BagModel.inst.GetRoleDataBySid(roleConfigTem.Sid) != null)
      {
        roleData = BagModel.inst.GetRoleDataBySid(roleConfigTem.Sid);
        mHeroRoleModel.mIndex = i;
        break;
      }
      else if (i == 0)
      {
        i = mHeroRoleModel.mRoleList.Count;
      }
    }

    mHeroRoleModel.mRoleData = roleData;
    HeroRoleModel.inst.m_lastRoleConfig = HeroRoleModel.inst.m_currentRoleConfig;
    mHeroRoleModel.m_currentRoleConfig = roleConfigTem;

    //部分公共变量需刷新
    if (ShowArgs != null && ShowArgs.Length == 6)
    {
      ShowArgs[5] = null;
    }
    
    GlobalEvent.dispatch(eEventName.TextTipsClose);
    if (RoleInfoDetail) RoleInfoDetail.UpdateData();
    if (HeroRoleJiNeng)
    {
      HeroRoleJiNeng.HeroRoleInfo.OnSetLastLevel(HeroRoleModel.inst.mRoleData.Lv);
      HeroRoleJiNeng.UpdateData();
    }
    if (HeroRoleJiBan)
    {
      HeroRoleJiBan.HeroRoleInfo.OnSetLastLevel(HeroRoleModel.inst.mRoleData.Lv);
      HeroRoleJiBan.ShowJiBan(HeroRoleModel.inst.mRoleData.baseData);
      JiBanRedPoint(false);
    }
    if (HeroLikingView)
    {
      HeroLikingView.HeroRoleInfo.OnSetLastLevel(HeroRoleModel.inst.mRoleData.Lv);
      HeroLikingView.OnRefresh(HeroRoleModel.inst.mRoleData.Sid, false);
    }
    if (null != role_Upgrade) role_Upgrade.OnRefreshRoleData(mHeroRoleModel.mRoleData);
    if (null != HeroRoleJinJie) HeroRoleJinJie.HeroRoleInfo.OnSetLastLevel(HeroRoleModel.inst.mRoleData.Lv);
    CheckGuardOpen();
    InitData(true);
  }
  public void OnHeroRoleRightMaskShowOrClose(bool isShow)
  {
    // Unity's null check skips the call once this view has been destroyed.
    if(null!=this)mRightMask.SetActive(isShow);
  }

  public void SetBackActive(bool b)
  {
    // Hides or shows the whole Back subtree, which holds the side buttons, the tabs, the back
    // button and the right mask.
    Back.gameObject.SetActive(b);
  }

  /// <summary>
  /// Loads the widget once and places it at x 170; later calls ask the existing widget to update
  /// instead.
  /// </summary>
  public void GetAdamWarView()
  {
    if (mAdamWarView == null)
    {
      GetWidgets<AdamWarView>("AdamWarView/AdamWarView", cs =>
      {
        mAdamWarView = cs;
        mAdamWarView.transform.localPosition = new Vector3(170, 0, 0);
      }, transform,false);
    }
    else
    {
      mAdamWarView.UpdateView();
    }
  }
  #region 进阶资质升级界面
  public void ShowAptitudeUpView()
  {
    // Locks UI input with a label built from this view and the method name, then loads the
    // qualifications widget without a callback.
    LockUI(this + " -> ShowAptitudeUpView");
    GetWidgets<QualificationsUpWidget>("HeroQualificationsUpView/QualificationsUpWidget", null, this.transform,false);
  }
  /// <summary>
  /// Used by InitData for HEROROLE_AUQLIFICATION_6. It loads the same widget as ShowAptitudeUpView
  /// but switches it to its fight view on load.
  /// </summary>
  private void ShowAptiudeAndLevelView()
  {
    LockUI(this + " -> ShowAptiudeAndLevelView");
    GetWidgets<QualificationsUpWidget>("HeroQualificationsUpView/QualificationsUpWidget", delegate(QualificationsUpWidget _view) {
      _view.SetShowFightView();
    }, this.transform,false);
  }
  public void QualificationRefresh()
  {
    // Forces the advanced tab and closes its widget, then shows the tab again after a 1 second
    // delay.
    mHeroRoleModel.MHeroRoleIndex = HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0;
    HeroRoleModel.inst.SendSkillUp();
    HeroRoleModel.inst.SendGradeUp();
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0)
      CloseJinJie();
    DelayRun(1, () => {
      ShowJinJie(new AsyncCombiner());
    });
  }
  #endregion
  /// <summary>
  /// R3外观改变通知
  /// </summary>
  /// <param name="args">Arguments.</param>
  private void onRoleChangeSkinMessage(params object[] args)
  {
    // Reloads the portrait with the current skin; no handle is passed.
    ShowRoleIcon(true,null);
  }
  /// <summary>
  /// Refuses the click with a tip when the role's IsGuardOpen is not 1. It also shows a tip when
  /// the HeroGuard feature is locked, and that tip includes the required user level from
  /// FunOpenConfig.
  /// </summary>
  private void OnGuardBtnClick(GameObject go)
  {
    if (!mIsEnabledTabBtn) return;
    if (mHeroRoleModel.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_GUARD_7) return;
    if (mHeroRoleModel.m_currentRoleConfig.IsGuardOpen != 1)
    {
      GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroGuard_not_open"));
      return;
    }

    // The index is set only after the unlock check, so a locked feature keeps the current tab.
    HeroRoleModel.inst.SendSkillUp();
    HeroRoleModel.inst.SendGradeUp();
    bool isOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroGuard);
    if (!isOpen)
    {
      FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.HeroGuard);
      GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroGuard_not_level", data.FunOpenConfig.userLv));
    }
    else if (mHeroRoleModel.m_currentRoleConfig.IsGuardOpen == 1 && isOpen)
    {
      mHeroRoleModel.MHeroRoleIndex = HeroRoleModel.HeroRoleIndex.HEROROLE_GUARD_7;
      // Input is locked before the guard tab starts loading.
      LockUI(this + " -> OnGuardBtnClick");
      ShowHeroGuard(new AsyncCombiner());
    }
  }
  /// <summary>
  /// When the HeroGuard feature is open, tints the guard button black for roles whose IsGuardOpen
  /// is not 1 and white otherwise. The tint covers the sprite and the default, hover and pressed
  /// colours. When the feature is closed, the colours are left as they are.
  /// </summary>
  private void CheckGuardOpen()
  {
    bool isOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroGuard, mBtnGuard.gameObject);
    if (isOpen)
    {
      if (mHeroRoleModel.m_currentRoleConfig.IsGuardOpen != 1)
      {
        mBtnGuard.GetComponent<UISprite>().color = Color.black;
        mBtnGuard.defaultColor = Color.black;
        mBtnGuard.hover = Color.black;
        mBtnGuard.pressed = Color.black;
      }
      else
      {
        mBtnGuard.GetComponent<UISprite>().color = Color.white;
        mBtnGuard.defaultColor = Color.white;
        mBtnGuard.hover = Color.white;
        mBtnGuard.pressed = Color.white;
      }
    }
  }

  /// <summary>
  /// Only element 0 is used; ShowRoleIcon writes the Sid of the role whose portrait it loads into
  /// it.
  /// </summary>
  private string[] m_cacheRoleArray = new string[1];//R3记忆 角色相关 不清除


  /// <summary>
  /// Public gate for hero switching. It is cleared before a switch from the advanced, skill or
  /// cloth tab and set again by the portrait load callback.
  /// </summary>
  public bool m_loadComplete = true;
}
