/**
 * 主UI界面 - 跨服战 子界面
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives a collapsible group of battle-mode buttons on the main UI. Most modes follow the same
/// pattern. A Check method shows the button, sets its red point, fills the lock tip and calls a
/// Set...State method that picks a status badge. An OnClick method re-checks the lock and either
/// shows a tip or opens the mode's view, often after a server request. A LevelUpGet method may
/// prefetch data once the mode unlocks. Buttons built on BattleGroundBtnBase are driven through
/// mBtnList instead of dedicated fields.
/// </summary>
public class MainUIBattlePanelWidget : BaseViewWidgets
{
    //-----------------------开启按钮--------------------
    private Transform mBattleGroundContent;
    private UISprite mBattleCloseArrows;//按钮打开关闭下面的控件
    private FUIButton mBattleGroundBtn;//开关BtnUi的Content内按钮
    private UISprite mBattleGroundIcon;//BattleGround按钮的图标
    private UIGrid mBattleGroundGrid;//整个控件的布局表
    private UISprite mBattleGroundBg;
    
    //按钮界面有排序--gamObject.transform.sibingIndex     大者占据下方.左侧
    private FUIButton mGuildFightBtn;
    private FUIButton mHonourWarBtn;
    private FUIButton mGalaxyRTPVPBtn;
    private FUIButton mThreeWorldBtn;
    private FUIButton mGuildDefinitely;
    private FUIButton mTeamServerWarBtn;
    private FUIButton mRelicBtn;
    private FUIButton mSummitPVPNetBtn;
    private FUIButton mSpaceTimeBattleBtn;
    private FUIButton mCrystalBattleBtn;


    /// <summary>
    /// Holds the BattleGroundBtnBase components. RefreshBattleGround, RefreshAllBtnState,
    /// SetMeleeBattlefieldRedPoint and GetBtn iterate it. InitAllBtnMessage adds the ServerWar
    /// button here at runtime.
    /// </summary>
    List<BattleGroundBtnBase> mBtnList = new List<BattleGroundBtnBase>();

    Vector3 mOneRowGridPos = new Vector3(0, -95f, 0);
    Vector3 mTwoRowGridPos = new Vector3(0, -40f, 0);

    protected override void Awake()
    {
        base.Awake();
        
        // Content must be resolved first, because the bg and Grid lookups and every path in
        // InitAllBtnMessage are relative to it.
        mBattleGroundContent = transform.Find("Content");

        mBattleCloseArrows = find<UISprite>(transform, "CloseArrwos");
        mBattleGroundBtn = find<FUIButton>(transform, "Battle");
        mBattleGroundIcon = mBattleGroundBtn.GetComponent<UISprite>();
        mBattleGroundBg = find<UISprite>(mBattleGroundContent, "bg");
        mBattleGroundGrid = find<UIGrid>(mBattleGroundContent, "Grid");
        InitAllBtnMessage();

        // Starts collapsed: the arrows are visible, the button content is hidden, and the toggle
        // icon is left in the state that OnClickBattleGound reads as closed.
        mBattleCloseArrows.gameObject.SetActive(true);
        mBattleGroundContent.gameObject.SetActive(false);
        // The UpdateMainUiBattleGroundRedPoint payload is an int that selects which buttons to
        // refresh (see onUpdateRedPoint). HonourWarMainRedRefresh refreshes the honour war button
        // and the summary red point.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UpdateMainUiBattleGroundRedPoint, onUpdateRedPoint);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.HonourWarMainRedRefresh, SetHonourwarPoint);

        
    }


    /// <summary>
    /// 判断按钮中是这活着的
    /// </summary>
    /// <returns></returns>
    private bool BattleisTureOrFalse()
    {
        // Returns true at the first grid child whose own active flag is set. activeSelf ignores
        // the hidden Content parent, so the answer is correct while the panel is collapsed. An
        // empty grid, or one where every child is inactive, yields false.
        for (int i = 0; i < mBattleGroundGrid.transform.childCount; i++)
        {
            if (mBattleGroundGrid.transform.GetChild(i).gameObject.activeSelf)
            {
                return true;
            }
        }
        return false;
    }

    protected override void Start()
    {
        base.Start();
        // Every handler takes the clicked GameObject, but none reads it. This is why GotoFunToType
        // can call the same handlers with null.
        mGuildFightBtn.OnClickCallback = OnClickGuildFight;
        mHonourWarBtn.OnClickCallback = OnClickHonourWar;
        mGalaxyRTPVPBtn.OnClickCallback = OnClickGalaxyRTPVP;
        mThreeWorldBtn.OnClickCallback = OnClickThreeWorld;
        mGuildDefinitely.OnClickCallback = OnClickGuildDefinitely;
        mBattleGroundBtn.OnClickCallback = OnClickBattleGound;
        mTeamServerWarBtn.OnClickCallback = OnClickTeamServerWar;
        mRelicBtn.OnClickCallback = OnClickRelic;
        mSummitPVPNetBtn.OnClickCallback = OnClickSummit;
        mSpaceTimeBattleBtn.OnClickCallback = OnClickSpaceTimeBattle;
        mCrystalBattleBtn.OnClickCallback = OnClickCrystalBattle;

        LoadBattleGround();//开启背景界面初始化
        // GetAllInfo's callback dispatches the red-point event with 0. onUpdateRedPoint then
        // refreshes the guild fight, guild definitely, galaxy, three world and honour war buttons
        // once the server data has arrived.
        GameNetBase.getNet<BattleGroundNet>().GetAllInfo(() =>{
            GlobalEvent.dispatch(eEventName.UpdateMainUiBattleGroundRedPoint, 0);
        });
        // Evaluated synchronously, before GetAllInfo replies, from whichever grid children are
        // active at this moment. If none are, both the toggle button and the arrows are hidden.
        mBattleGroundBtn.gameObject.SetActive(BattleisTureOrFalse());
        mBattleCloseArrows.gameObject.SetActive(BattleisTureOrFalse());
        SetBattleGroundBgSize();
    }

    /// <summary>
    /// 刷新开启列表，每次升级有开启功能 要重新初始化一次
    /// </summary>
    public void RefreshBattleGround()
    {
        // Level-up path. Each LevelUpGet call may fire one request for a mode that has just
        // unlocked. The list buttons handle their own level change. LoadBattleGround then returns
        // the panel to its collapsed look.
        LevelUpGetGuildFight();
        LevelUpGetGuildDefinitely();
        LevelUpGetThreeWorld();
        LevelUpGetGalaxyPvP();
        LevelUpGetHonourWar();
        LevelUpGetTeamServerWar();
        for (int i = 0; i < mBtnList.Count; i++)
        {
            mBtnList[i].UserLvChangeOpenFunction();
        }
        LoadBattleGround();
    }

    /// <summary>
    /// 初始化所有按钮状态，类似于vip43 活动期间 开启和关闭的时候会进行刷新
    /// </summary>
    public void RefreshAllBtnState()
    {
        // The per-mode checks run first. Next, each list button rebuilds its view and has its
        // button state applied from its own _mFunOpenData. The summary red point is computed last,
        // so it reads the models after every button has been refreshed.
        CheckGuildFightState();
        CheckGuildDefinitelyState();
        CheckHonourWarShow();
        CheckGalaxyRTPvPRedShow();
        CheckThreeWorldShow();
        CheckTeamServerWarShow();
        CheckRelicShow();
        CheckSummit();
        CheckSpaceTimeBattle();
        CheckCrystalBattle();
        for (int i = 0; i < mBtnList.Count; i++)
        {
            mBtnList[i].InitView();
            SetButStar(mBtnList[i].gameObject, mBtnList[i]._mFunOpenData.ButtonState);
        }
        SetMeleeBattlefieldRedPoint();
    }

    /// <summary>
    /// 加载背景界面
    /// </summary>
    void LoadBattleGround()
    {
        // Resets to collapsed. normalSprite and spriteName are both set, because
        // OnClickBattleGound reads the icon's sprite name to decide whether the panel is open.
        mBattleCloseArrows.gameObject.SetActive(true);
        mBattleGroundContent.gameObject.SetActive(false);
        mBattleGroundBtn.normalSprite = "battleground_red";
        mBattleGroundIcon.spriteName = "battleground_red";
    }

    void SetBattleGroundBgSize()
    {
        // Counts the active grid children, including ones hidden only by the collapsed Content
        // parent.
        int n = 0;
        for (int i = 0; i < mBattleGroundGrid.transform.childCount; i++)
        {
            if (mBattleGroundGrid.transform.GetChild(i).gameObject.activeSelf)
            {
                n ++;
            }
        }
        // The width is 10 plus 120 per pair of buttons, with odd counts rounded up. For example,
        // n=5 gives 5/2+1=3 and width 370; n=4 gives 250; n=0 leaves 10. Only Start calls this, so
        // later visibility changes do not resize the background.
        mBattleGroundBg.width = 10 + 120 * (n % 2 > 0 ? n / 2 + 1 : n / 2);
    }

    void InitAllBtnMessage()
    {
        // All mode buttons sit under Content/Grid. These paths must match the child names in the
        // hierarchy.
        mGuildFightBtn = find<FUIButton>(mBattleGroundContent, "Grid/GuildFight");
        mHonourWarBtn = find<FUIButton>(mBattleGroundContent, "Grid/HonourWar");
        mGuildDefinitely = find<FUIButton>(mBattleGroundContent, "Grid/GuildDefinitely");
        mGalaxyRTPVPBtn = find < FUIButton>(mBattleGroundContent,"Grid/GalaxyRTPVP");
        mThreeWorldBtn = find<FUIButton>(mBattleGroundContent, "Grid/ThreeWorld");
        mTeamServerWarBtn = find<FUIButton>(mBattleGroundContent, "Grid/TeamServerWar");
        mRelicBtn = find<FUIButton>(mBattleGroundContent, "Grid/Relic");
        mSummitPVPNetBtn = find<FUIButton>(mBattleGroundContent, "Grid/SummitPVPNet");
        mSpaceTimeBattleBtn = find<FUIButton>(mBattleGroundContent, "Grid/SpaceTimeBattle");
        mCrystalBattleBtn = find<FUIButton>(mBattleGroundContent, "Grid/CrystalBattle");
        // ServerWar has no field. A MainUiServerWarBtn is added at runtime and kept in mBtnList,
        // so it is reached only through GetBtn and the list loops. Transform.Find returns null for
        // a missing child, so the chained .gameObject would throw if "Grid/ServerWar" were absent.
        MainUiServerWarBtn serverwarbtn = mBattleGroundContent.Find("Grid/ServerWar").gameObject.AddComponent<MainUiServerWarBtn>();
        mBtnList.Add(serverwarbtn);

        //公会战相关信息管理
        Transform gfbtn = mGuildFightBtn.transform;
        //通用信息
        mGFRedPoint = gfbtn.Find("panel/redPoint").gameObject;
        // Only guild fight caches its tip, state and red point in fields. The other buttons look
        // up these children again on every refresh.
        mGFTips = find<FUILabel>(gfbtn, "panel/tip");
        mGFState = find<UISprite>(gfbtn, "panel/state");
    }
    string GetStateSpriteNameBy(int type)
    {
        // Builds every status badge name, e.g. 2 gives "fight_type_2". By the inline comments at
        // the call sites, 1 is sign-up, 2 is in battle, 4 is finals and 5 is truce. 3 is used only
        // for the honour war sifting stage and 6 only for the team server war middle stages.
        return string.Format("fight_type_{0}", type);
    }

    /// <summary>
    /// 检测是否开启太空战
    /// </summary>
    void CheckSpaceTimeBattle()
    {
        // Unity's overloaded equality reports a destroyed component as null. This stops refreshes
        // that arrive after the widget has been destroyed.
        if (this == null) return;
        mSpaceTimeBattleBtn.gameObject.SetActive(true);
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.SpaceTimeBattle);
        FUILabel tips = mSpaceTimeBattleBtn.transform.Find("panel/tip").GetComponent<FUILabel>();

        if (openData != null && !openData.Flag)
        {
            // The level is shown in NGUI color markup only when the player is below the required
            // level. A player who meets the level while the mode is still locked gets an empty
            // tip.
            if (UserInfoModel.inst.Lv < openData.FunOpenConfig.userLv)
                tips.setText(Lang.get("openFunLv3", "[ff0000]" + openData.FunOpenConfig.userLv.ToString() + "[-]"));
            else
                tips.setText("");
            SetSpaceTimeBattleState(false);
        }
        else
        {
            tips.setText("");
            SetSpaceTimeBattleState(true);
        }
        // The red point depends on GetIconShowTips(openData) being above zero. It is evaluated
        // whether the mode is locked or open.
        mSpaceTimeBattleBtn.transform.Find("panel/redPoint").gameObject.SetActive(SpaceTimeBattleModel.Inst.GetIconShowTips(openData) > 0);
        SetButStar(mSpaceTimeBattleBtn.gameObject, openData.ButtonState);
    }

    /// <summary>
    /// 点击太空战
    /// </summary>
    /// <param name="o"></param>
    void OnClickSpaceTimeBattle(GameObject o)
    {
        // When locked, three tips are checked in order: level too low, then server day (NowDay <=
        // serverDay, so the configured day itself still counts as locked), then a generic tip. An
        // unlocked but invisible mode also gets the generic tip. Only a visible mode requests info
        // and then opens.
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.SpaceTimeBattle);

        if (openData != null && !openData.Flag)
        {
            if (UserInfoModel.inst.Lv < openData.FunOpenConfig.userLv)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunLv", openData.FunOpenConfig.userLv.ToString()));
            else if (STime.NowDay <= openData.FunOpenConfig.serverDay)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_Time4", openData.FunOpenConfig.serverDay));
            else GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
        }
        else if (!SpaceTimeBattleModel.Inst.IsVisible())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
        }
        else
            GameNetBase.getNet<SpaceTimeBattleNet>().OnGetSpaceTBInfo(()=>{
                // One SyncUiEvent is passed to both the show and the main-UI-close dispatches.
                // TryFinish is called once, after both.
                SyncUiEvent uiEvent = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.SpaceTimeBattleShow, uiEvent);
                GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                uiEvent.TryFinish();
            });
    }
    /// <summary>
    /// 设置太空战状态
    /// </summary>
    /// <param name="open"></param>
    void SetSpaceTimeBattleState(bool open)
    {
        // The badge is hidden first, so with open false, or in the final else, it stays hidden.
        UISprite stateSprite = find<UISprite>(mSpaceTimeBattleBtn.transform, "panel/state");
        stateSprite.gameObject.SetActive(false);
        if (open)
        {
            stateSprite.gameObject.SetActive(true);
            // The first matching branch wins. SignUp shows the sign-up badge only while the match
            // state is not Forecast. Finals shows the finals badge.
            if (SpaceTimeBattleModel.Inst.CurrentType == eSpaceTimeBattleType.SignUp && SpaceTimeBattleModel.Inst.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.Forecast)
                stateSprite.spriteName = GetStateSpriteNameBy(1); //报名状态
            else if (SpaceTimeBattleModel.Inst.CurrentType == eSpaceTimeBattleType.Finals)
                stateSprite.spriteName = GetStateSpriteNameBy(4);  //决赛状态
            else if (!(SpaceTimeBattleModel.Inst.CurrentType != eSpaceTimeBattleType.Null
                && SpaceTimeBattleModel.Inst.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.MatchOver
                && SpaceTimeBattleModel.Inst.CurrentType != eSpaceTimeBattleType.PreliminaryOver) ||
                SpaceTimeBattleModel.Inst.CurrentType == eSpaceTimeBattleType.FinalsOverShow)
                stateSprite.spriteName = GetStateSpriteNameBy(5);//休战中
            else if (SpaceTimeBattleModel.Inst.CurrentType == eSpaceTimeBattleType.Preliminary || SpaceTimeBattleModel.Inst.CurrentType == eSpaceTimeBattleType.Knockout)
                stateSprite.spriteName = GetStateSpriteNameBy(2);//预赛 淘汰赛
            else {
                stateSprite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 检测水晶大战
    /// </summary>
    void CheckCrystalBattle()
    {
        if (this == null) return;
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.CrystalBattle);
        // Same flow as CheckSpaceTimeBattle, except the badge comes from CrystalBattleModel's
        // battle state. The button's active flag is not set here.
        FUILabel tips = mCrystalBattleBtn.transform.Find("panel/tip").GetComponent<FUILabel>();

        if (openData != null && !openData.Flag)
        {
            if (UserInfoModel.inst.Lv < openData.FunOpenConfig.userLv)
                tips.setText(Lang.get("openFunLv3", "[ff0000]" + openData.FunOpenConfig.userLv.ToString() + "[-]"));
            else
                tips.setText("");
            SetCrystalBattleState(false);
        }
        else
        {
            tips.setText("");
            SetCrystalBattleState(true);
        }
        mCrystalBattleBtn.transform.Find("panel/redPoint").gameObject.SetActive(CrystalBattleModel.Inst.GetIconShowTips(openData) > 0);
        SetButStar(mCrystalBattleBtn.gameObject, openData.ButtonState);
    }


    /// <summary>
    /// 点击水晶大战
    /// </summary>
    /// <param name="arg0"></param>
    void OnClickCrystalBattle(GameObject arg0)
    {
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.CrystalBattle);

        if (openData != null && !openData.Flag)
        {
            // Same three-step lock tip as the space-time battle, including reuse of its server-day
            // text key.
            if (UserInfoModel.inst.Lv < openData.FunOpenConfig.userLv)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunLv", openData.FunOpenConfig.userLv.ToString()));
            else if (STime.NowDay <= openData.FunOpenConfig.serverDay)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_Time4", openData.FunOpenConfig.serverDay));
            else GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
        }
        else if (!CrystalBattleModel.Inst.IsVisible())
        {
            // For an invisible mode, a player with no sociaty name and an m_sociatyState other
            // than 1 gets the not-army tip. Everyone else gets the generic tip.
            if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName) && SociatySystemModel.s_instance.m_sociatyState != 1)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_cross_crystal_battle_not_army")); 
            } 
            else GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
        }
        else
            GameNetBase.getNet<CrystalBattleNet>().GetBattleInfo(() => {
                // After GetBattleInfo, a non-null etype becomes a text key, "CrystalBattle_" plus
                // its value string. That key is shown as a tip and nothing opens.
                if (CrystalBattleModel.Inst.etype != null)
                {
                    string key = CrystalBattleModel.Inst.etype.getValueString();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + key));
                }
                else
                {
                    CrystalBattleModel.Inst.RefreshRedPoint = false;
                    // If the war is running and the player's own state is Null, the client first
                    // connects to the center server and then loads the LoadingHeroShow widget
                    // under NGUIRoot. Only inside that widget's callback is the main UI closed and
                    // the battle view shown. Every other state combination opens the sign-up view
                    // directly.
                    if (CrystalBattleModel.Inst.CurrentBattleState == eCsBattleState.InWar && CrystalBattleModel.Inst.CurrentMyState == eCsMyState.Null)
                    {
                        GameNetBase.getNet<CrystalBattleNet>().ConnectCenterServer(() =>{
                            GetWidgets<LoadingHeroShow>("HeroShow/LoadingHeroInfo", (heroshow) => {
                                heroshow.SetInfo(sceneLodingType.typeLoding, 899);

                                SyncUiEvent uiEvent = new SyncUiEvent();
                                GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                                GlobalEvent.dispatch(eEventName.CrystalBattleShow, uiEvent);
                                uiEvent.TryFinish();
                            }, NGUIRoot.transform);
                        },0);
                    }
                    else
                    {
                        SyncUiEvent uiEvent = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                        GlobalEvent.dispatch(eEventName.CrystalSignShow, uiEvent);
                        uiEvent.TryFinish();
                    }

                }
            });
    }


    /// <summary>
    /// 设置水晶大战状态
    /// </summary>
    /// <param name="open"></param>
    void SetCrystalBattleState(bool open)
    {
        UISprite stateSprite = find<UISprite>(mCrystalBattleBtn.transform, "panel/state");
        stateSprite.gameObject.SetActive(false);
        if (open)
        {
            stateSprite.gameObject.SetActive(true);
            // SignUp maps to badge 1, InWar to 2 and OverWar to 5. Any other battle state hides
            // the badge.
            if (CrystalBattleModel.Inst.CurrentBattleState == eCsBattleState.SignUp)
                stateSprite.spriteName = GetStateSpriteNameBy(1); //报名状态
            else if (CrystalBattleModel.Inst.CurrentBattleState == eCsBattleState.InWar)
                stateSprite.spriteName = GetStateSpriteNameBy(2);   //开战状态
            else if (CrystalBattleModel.Inst.CurrentBattleState == eCsBattleState.OverWar)
                stateSprite.spriteName = GetStateSpriteNameBy(5);  //休战状态
            else
                stateSprite.gameObject.SetActive(false);
        }
    }

    void NotSignButOver(params object[] args)
    {
        // Has the params-array signature used by event handlers. It ignores its arguments and
        // re-applies the space-time badge as unlocked.
        SetSpaceTimeBattleState(true);
    }
    /// <summary>
    /// 检测巅峰对决
    /// </summary>
    void CheckSummit()
    {
        if (this == null) return;
        // Unlike the space-time and crystal checks, the locked branch here always shows the
        // required level, with no comparison against the player's level.
        mSummitPVPNetBtn.transform.Find("panel/redPoint").gameObject.SetActive(SummitPVPNetModel.Inst.GetIconShowTips() > 0);
        mSummitPVPNetBtn.gameObject.SetActive(true);
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.SummitPVPNet);
        FUILabel tips = mSummitPVPNetBtn.transform.Find("panel/tip").GetComponent<FUILabel>();
        
        if (openData != null && !openData.Flag)
        {
            tips.setText(Lang.get("openFunLv3", "[ff0000]" + openData.FunOpenConfig.userLv.ToString() + "[-]"));
            SetSummitState(false);
        }
        else {
            tips.setText("");

            SetSummitState(true);
        }
        SetButStar(mSummitPVPNetBtn.gameObject, openData.ButtonState);
    }

    /// <summary>
    /// 点击巅峰对决
    /// </summary>
    /// <param name="o"></param>
    void OnClickSummit(GameObject o)
    {
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.SummitPVPNet);
     
        if (openData != null && !openData.Flag)
        {
            // The model's TipStr is only logged. The player always sees the level text, even if
            // the lock has another cause.
            Log.l(openData.TipStr);
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunLv", openData.FunOpenConfig.userLv.ToString()));
        }
        else if (!SummitPVPNetModel.Inst.IsVisible())
        {
            // A visible summit opens immediately with no server request, unlike the space-time and
            // crystal modes.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_TimeUnder15"));
        }
        else
        {
            SyncUiEvent uiEvent = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.SummitPVPNetShow, uiEvent);
            GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
            uiEvent.TryFinish();
        }
    }

    /// <summary>
    /// 设置巅峰对决状态
    /// </summary>
    /// <param name="open"></param>
    void SetSummitState(bool open)
    {
        UISprite stateSprite = find<UISprite>(mSummitPVPNetBtn.transform, "panel/state");
        stateSprite.gameObject.SetActive(false);
        if (open)
        {
            stateSprite.gameObject.SetActive(true);
            // When open, the badge is never hidden: IsCanMatched picks badge 2, otherwise badge 5.
            if (SummitPVPNetModel.Inst.IsCanMatched())
                stateSprite.spriteName = GetStateSpriteNameBy(2); //战斗中
            else
                stateSprite.spriteName = GetStateSpriteNameBy(5);  //休战状态
        }
    }

    /// <summary>
    /// 检测远古遗迹
    /// </summary>
    void CheckRelicShow()
    {
        if (this == null) return;
        // As with summit, the red point is set before the button is activated, and the tip ignores
        // the player's current level.
        mRelicBtn.transform.Find("panel/redPoint").gameObject.SetActive(RelicModel.Inst.GetIconShowTips() > 0);
        mRelicBtn.gameObject.SetActive(true);
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Relic);
        FUILabel tips = mRelicBtn.transform.Find("panel/tip").GetComponent<FUILabel>();
        
        if (openData != null && !openData.Flag)
        {
            tips.setText(Lang.get("openFunLv3", "[ff0000]" + openData.FunOpenConfig.userLv.ToString() + "[-]"));
            SetRelicState(false);
        }
        else
        {
            tips.setText("");
            SetRelicState(true);
        }
        SetButStar(mRelicBtn.gameObject, openData.ButtonState);
    }

    /// <summary>
    /// 点击远古遗迹
    /// </summary>
    /// <param name="o"></param>
    void OnClickRelic(GameObject o)
    {
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Relic);
        if (openData != null && !openData.Flag)
        {
            // The locked tip passes both the server day and the level requirement. The
            // invisible-mode tip below passes only the level.
            GlobalEvent.dispatch(eEventName.SmallTipsShow,
                                 Lang.get("Relic_FunOpenLimitTips", openData.FunOpenConfig.serverDay, openData.FunOpenConfig.userLv));
        }
        else if (!RelicModel.Inst.IsVisible())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Relic_FunOpenLimitTips2", openData.FunOpenConfig.userLv.ToString()));
        }
        else
        {
            SyncUiEvent uiEvent = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.RelicShow, uiEvent);
            GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
            uiEvent.TryFinish();
        }
    }

    /// <summary>
    /// 设置远古遗迹状态
    /// </summary>
    /// <param name="open"></param>
    void SetRelicState(bool open)
    {
        UISprite stateSprite = find<UISprite>(mRelicBtn.transform, "panel/state");
        stateSprite.gameObject.SetActive(false);
        if (open)
        {
            stateSprite.gameObject.SetActive(true);
            // The badge uses the same IsVisible test that gates OnClickRelic. So the in-battle
            // badge appears exactly when a click would open the view.
            if (RelicModel.Inst.IsVisible()) stateSprite.spriteName = GetStateSpriteNameBy(2);
            else stateSprite.spriteName = GetStateSpriteNameBy(5);
        }
    }

    /// <summary>
    /// 检测跨服战是否开启
    /// </summary>
    void CheckTeamServerWarShow()
    {
        if (this == null) return;
        mTeamServerWarBtn.transform.Find("panel/redPoint").gameObject.SetActive(TeamServerWarModel.Inst.GetIconShowTips() > 0);
        mTeamServerWarBtn.gameObject.SetActive(true);
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.TeamServerWar);

        if (openData != null && !openData.Flag)
        {
            // The tip label is looked up on every call rather than cached. The text follows the
            // same level markup as the other modes.
            mTeamServerWarBtn.transform.Find("panel/tip").GetComponent<FUILabel>().setText(Lang.get("openFunLv3", "[ff0000]" + openData.FunOpenConfig.userLv.ToString() + "[-]"));
            SetTeamServerWarState(false);
        }
        else
        {
            mTeamServerWarBtn.transform.Find("panel/tip").GetComponent<FUILabel>().setText("");
            SetTeamServerWarState(true);
        }
        SetButStar(mTeamServerWarBtn.gameObject, openData.ButtonState);
    }

    /// <summary>
    /// 设置跨服战状态
    /// </summary>
    /// <param name="open"></param>
    void SetTeamServerWarState(bool open)
    {
        UISprite stateSprite = find<UISprite>(mTeamServerWarBtn.transform, "panel/state");
        stateSprite.gameObject.SetActive(false);
        // While still in Enroll before BeginTime, the badge stays hidden. The sign-up badge
        // appears only once the begin time has passed.
        if (TeamServerWarModel.Inst.BeginTime > STime.getNowUnixTime() && TeamServerWarModel.Inst.State == eTeamServerWarState.Enroll)
        {
            return;
        }
        // Compares enum values numerically, which relies on the declared order Enroll, middle
        // stages, FinalPlayOff, Over. Enroll maps to 1, anything strictly between Enroll and
        // FinalPlayOff to 6, FinalPlayOff up to but not including Over to 4, and Over to 5. Values
        // outside this range leave the badge hidden.
        int state = (int)TeamServerWarModel.Inst.State;
        if (state == (int)eTeamServerWarState.Enroll)
        {
            stateSprite.gameObject.SetActive(true);
            stateSprite.spriteName = GetStateSpriteNameBy(1);
        }
        else if (state > (int)eTeamServerWarState.Enroll && state < (int)eTeamServerWarState.FinalPlayOff)
        {
            stateSprite.gameObject.SetActive(true);
            stateSprite.spriteName = GetStateSpriteNameBy(6);
        }
        else if (state >= (int)eTeamServerWarState.FinalPlayOff && state < (int)eTeamServerWarState.Over)
        {
            stateSprite.gameObject.SetActive(true);
            stateSprite.spriteName = GetStateSpriteNameBy(4);
        }
        else if (state == (int)eTeamServerWarState.Over)
        {
            stateSprite.gameObject.SetActive(true);
            stateSprite.spriteName = GetStateSpriteNameBy(5);
        }
        else
        {
            stateSprite.gameObject.SetActive(false);
        }
    }

    void LevelUpGetTeamServerWar()
    {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.TeamServerWar) && !HonourWarModel.inst.isGetInfo)
        {
            Log.l("aaaaaaa");
        }
    }

    //-----------------------------GuildFight----------------------------------------------//

    //检查工会战状态或者开启
    void CheckGuildFightState()
    {
        GuildFightModel model = GuildFightModel.inst;
        // CheckOpen returns a delay. When it is positive, openHistory is not set and Sociaty is
        // unlocked, SetGuildFightBtnMessage is scheduled to run again after that delay. The
        // contains check stops repeated refreshes from stacking timers. The button is also
        // refreshed immediately either way.
        float openTime = model.CheckOpen();
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty))
        {
            if (openTime > 0 && !model.openHistory)//先接受过过期信息，再刷新时间。因为同时有刷新功能开启的时候提示和刷新戒指
            {
                if (!SetTimeout.contains(SetGuildFightBtnMessage))
                    SetTimeout.add(openTime, SetGuildFightBtnMessage);
            }
        }
        SetGuildFightBtnMessage();
    }

    //设置工会战按钮的状态
    void SetGuildFightBtnMessage()
    {
        // Reached from timers and events as well as direct calls, so a destroyed or inactive
        // widget returns without touching its children.
        if (this != null && gameObject.activeSelf)
        {
            GuildFightModel model = GuildFightModel.inst;
            mGuildFightBtn.gameObject.SetActive(true);
            CheckGuildFightRedPoint();
            FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GuildFight);
            
            if (openData != null && !openData.Flag)
            {
                // When locked, the tip is shown and null is passed as the state data, which leaves
                // the badge hidden.
                mGFTips.setText(Lang.get("openFunLv3", "[ff0000]" + openData.FunOpenConfig.userLv.ToString() + "[-]"));
                mGFTips.gameObject.SetActive(true);
                SetGuilfFightState(null);
            }
            else {
                mGFTips.gameObject.SetActive(false);
                SetGuilfFightState(openData);
            }
            SetButStar(mGuildFightBtn.gameObject, openData.ButtonState);
        }
    }

    //设置工会战状态(报名  争霸  休战)
    void SetGuilfFightState(FunOpenData data)
    {
        mGFState.gameObject.SetActive(false);
        // The badge appears only for unlocked data while isOpenGuildFight is set: the register
        // state gives 1 and the fighting state gives 2. Any other state leaves it hidden.
        if (data != null && data.Flag)
        {
            GuildFightModel model = GuildFightModel.inst;
            if (model.isOpenGuildFight)
            {
                if (model.IsRegisterState())
                {
                    mGFState.gameObject.SetActive(true);
                    mGFState.spriteName = GetStateSpriteNameBy(1);
                }
                else if (model.IsFightingState())
                {
                    mGFState.gameObject.SetActive(true);
                    mGFState.spriteName = GetStateSpriteNameBy(2);
                }
            }
        }  
    }

    void OnClickGuildFight(GameObject go)
    {
        // RecordTime runs before any gating, so it is recorded even when the click only produces a
        // lock tip. The lock is read from the Sociaty function, not from GuildFight.
        GuildFightModel.inst.RecordTime();
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Sociaty);
        if (openData != null && !openData.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunLv", openData.FunOpenConfig.userLv.ToString()));
        }
        else
        {
            // With m_sociatyState equal to 1, role info, sociaty info and army skill are fetched
            // in sequence, each request issued inside the previous reply. The UI is locked and the
            // sociaty view opened only in the last callback.
            if (SociatySystemModel.s_instance.m_sociatyState.Equals(1))
            {
                CallBack _callBack = () =>
                {
                    BaseView.LockUI(this + " -> OnClickGuildFight");
                    SyncUiEvent uiEvent = new SyncUiEvent();
                    GlobalEvent.dispatch(eEventName.SociatySystemShow, uiEvent);
                    GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                    uiEvent.TryFinish();
                };
                GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid, delegate(ErlArray erlarr) {
                    GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(delegate() {
                        GameNetBase.getNet<SociatySystemNet>().OnGetArmySkill(SociatySystemModel.s_instance.m_sociatyID, _callBack);
                    });
                });
            }
            else
            {
                // Otherwise callback b is handed out through the GetGuildFightInfo event. b
                // re-runs CheckOpen. If the apply state is makeWar, it opens the war view and
                // closes the main UI and the main component UI with one shared event. Otherwise it
                // dispatches the apply view with this widget as the payload.
                CallBack b = () => {
                    GuildFightModel.inst.CheckOpen();
                    if (GuildFightModel.inst.applyData.state == GFStateType.makeWar)
                    {
                        SyncUiEvent uiEvent = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.GuildFightViewShow, uiEvent);
                        GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                        GlobalEvent.dispatch(eEventName.MainCompentUIClose, uiEvent);
                        uiEvent.TryFinish();
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.GuildFightApplyShow, this);
                    }
                };
                GlobalEvent.dispatch(eEventName.GetGuildFightInfo, b);
            }
        }
    }

    //-----------------------------GuildFight----------------------------------------------//

    GameObject mGFRedPoint;//红点提示
    FUILabel mGFTips;//功能开启提示
    UISprite mGFState;//工会战状态显示
    void CheckGuildFightRedPoint()//检查工会战红点刷新
    {
        mGFRedPoint.SetActive(GuildFightModel.inst.CheckGuildFightRedPoint());
    }

    void LevelUpGetGuildFight()
    {
        // Prefetches only when Sociaty is unlocked, the player has a sociaty name, openHistory is
        // set and InitNetOk is not. The reply dispatches red-point event 1, which refreshes just
        // the guild fight button and the summary point.
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty) && !string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName) && GuildFightModel.inst.openHistory && !GuildFightModel.inst.InitNetOk)
        {
            GameNetBase.getNet<BattleGroundNet>().GuildFightRedPoint(() =>
            {
                GlobalEvent.dispatch(eEventName.UpdateMainUiBattleGroundRedPoint,1);
            });
        }
    }
    //------------------------------公会战--------------------------------------------------//

    #region 公会大乱斗

    /// <summary>
    /// 公会大乱斗状态
    /// </summary>
    void CheckGuildDefinitelyState()
    {
        // While the mode is unlocked but its limit state is notOpen, SetGuildDefinitelyShow is
        // scheduled for endTime minus the current unix time. For example, an endTime 300 ahead
        // gives a 300 delay. The contains check avoids duplicate timers.
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GuildDefinitely) && GuildDefinitelyModel.inst.StateData.limitState == GDLimitState.notOpen)
        {
            if (!SetTimeout.contains(SetGuildDefinitelyShow))
                SetTimeout.add(GuildDefinitelyModel.inst.StateData.endTime - STime.getNowUnixTime(), SetGuildDefinitelyShow);
        }
        SetGuildDefinitelyShow();
    }

    void SetGuildDefinitelyShow()
    {
        if (this != null && gameObject.activeSelf)
        {
            // Red point, lock tip and badge are all looked up from the button's children on each
            // refresh.
            GameObject redPoint = mGuildDefinitely.transform.Find("panel/redPoint").gameObject;
            mGuildDefinitely.gameObject.SetActive(true);
            redPoint.SetActive(GuildDefinitelyModel.inst.CheckGuildFightRedPoint());
            FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GuildDefinitely);
            FUILabel tips = mGuildDefinitely.transform.Find("panel/tip").GetComponent<FUILabel>();
            if (openData!=null && !openData.Flag) {
                tips.setText(Lang.get("openFunLv3", "[ff0000]" + openData.FunOpenConfig.userLv.ToString() + "[-]"));
                SetGuildDefState(false);
            }
            else
            {
                tips.setText("");
                SetGuildDefState(true);
            } 
            SetButStar(mGuildDefinitely.gameObject, openData.ButtonState);
        }
    }
    void SetGuildDefState(bool open)
    {
        UISprite defState = find<UISprite>(mGuildDefinitely.transform, "panel/state");
        defState.gameObject.SetActive(false);
        if (open)
        {
            // When open, badge 2 appears only while isMainUiRedPoint equals 2. Any other value
            // leaves it hidden.
            if (GuildDefinitelyModel.inst.isMainUiRedPoint == 2)
            {
                defState.gameObject.SetActive(true);
                defState.spriteName = GetStateSpriteNameBy(2);
            }
        }
    }

    void LevelUpGetGuildDefinitely()
    {
        // Prefetches when the mode is unlocked, the player has a sociaty name and isMainUiRedPoint
        // is negative. The reply dispatches red-point event 2, which refreshes only this button
        // and the summary point.
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GuildDefinitely) && !string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName) && GuildDefinitelyModel.inst.isMainUiRedPoint < 0)
        {
            GameNetBase.getNet<BattleGroundNet>().SociatyPvPRedPoint(() =>
            {
                GlobalEvent.dispatch(eEventName.UpdateMainUiBattleGroundRedPoint, 2);
            });
        }
    }

    void OnClickGuildDefinitely(GameObject go)
    {
        // When CanGotoAudience is true, a tip is shown and the method returns before any request.
        if (GuildDefinitelyModel.inst.CanGotoAudience())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildDefinitely_tips2"), Vector3.zero);
            return;
        }
        // Same three-request sociaty chain and UI lock as the guild fight click.
        if (SociatySystemModel.s_instance.m_sociatyState.Equals(1))
        {
            CallBack _callBack = () =>
            {
                BaseView.LockUI(this + " -> OnClickGuildFight");
                SyncUiEvent uiEvent = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.SociatySystemShow, uiEvent);
                GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                uiEvent.TryFinish();
            };
            GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid, delegate(ErlArray erlarr)
            {
                GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(delegate()
                {
                    GameNetBase.getNet<SociatySystemNet>().OnGetArmySkill(SociatySystemModel.s_instance.m_sociatyID, _callBack);
                });
            });
        }
        else
        {
            // Fetches the state first. For ok, it advances the five-clock value when
            // MainUiCheckFiveClockRedPoint says so, then fetches main info. A oneFight or twoFight
            // state with a team set copies battlefrontSid into currentBattleSid and opens the
            // fight view; otherwise the main view opens. For limit, the main view opens without
            // fetching main info. Other limit states open nothing.
            GameNetBase.getNet<GuildDefinitelyNet>().OnGetStateInfo(() => {
                GuildDefinitelyModel model = GuildDefinitelyModel.inst;
                if(model.StateData.limitState == GDLimitState.ok)
                {
                    if (model.MainUiCheckFiveClockRedPoint())
                        model.ChangeFiveClockValue();
                    GameNetBase.getNet<GuildDefinitelyNet>().OnGetMainInfo(() =>
                    {
                        if ((model.StateData.state == GDState.oneFight || model.StateData.state == GDState.twoFight) && model.IsSetTeam)
                        {
                            model.currentBattleSid = model.battlefrontSid;
                            SyncUiEvent uiEvent = new SyncUiEvent();
                            GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                            GlobalEvent.dispatch(eEventName.RollingTipsClose, uiEvent);
                            GlobalEvent.dispatch(eEventName.GuildDefinitelyFightViewShow, uiEvent);
                            uiEvent.TryFinish();
                        }
                        else
                        {
                            SyncUiEvent uiEvent = new SyncUiEvent();
                            GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                            GlobalEvent.dispatch(eEventName.RollingTipsClose, uiEvent);
                            GlobalEvent.dispatch(eEventName.GuildDefinitelyViewShow, uiEvent);
                            uiEvent.TryFinish();
                        }
                    });
                }
                else if(model.StateData.limitState == GDLimitState.limit)
                {
                    SyncUiEvent uiEvent = new SyncUiEvent();
                    GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                    GlobalEvent.dispatch(eEventName.RollingTipsClose, uiEvent);
                    GlobalEvent.dispatch(eEventName.GuildDefinitelyViewShow, uiEvent);
                    uiEvent.TryFinish();
                }
            });
        }
    }
    #endregion

    /// <summary>
    /// 检测银河大巅峰
    /// </summary>
    void CheckGalaxyRTPvPRedShow()
    {
        if (this == null) return;
        GameObject redPoint = mGalaxyRTPVPBtn.transform.Find("panel/redPoint").gameObject;
        GalaxyRTPVPModel model = GalaxyRTPVPModel.Inst;
        // The red point is taken straight from the model before the button is activated.
        redPoint.SetActive(model.GetRedPoint());
        mGalaxyRTPVPBtn.gameObject.SetActive(true);
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GalaxyRTPVP);
        FUILabel tips = find<FUILabel>(mGalaxyRTPVPBtn.gameObject, "panel/tip");
        if (openData != null && !openData.Flag)
        {
            SetGalaxyPvPState(false);
            tips.setText(Lang.get("openFunLv3", "[ff0000]" + openData.FunOpenConfig.userLv.ToString() + "[-]"));
        }
        else
        {
            tips.setText("");
            // Uses the default open=true, so the badge reflects the fight time.
            SetGalaxyPvPState();
        }
        SetButStar(mGalaxyRTPVPBtn.gameObject, openData.ButtonState);
    }

    void LevelUpGetGalaxyPvP()
    {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GalaxyRTPVP) && !GalaxyRTPVPModel.Inst.GalaxyRTPVPOpen)
        {
            // GalaxyRTPVPOpen is set only on a successful reply. The failure callback is null, so
            // a failed prefetch leaves the flag clear and a later level-up tries again.
            GameNetBase.getNet<GalaxyRTPVPNet>().GetInfo(() => { GalaxyRTPVPModel.Inst.GalaxyRTPVPOpen = true; }, null);
        }
    }

    /// <summary>
    /// 银河大巅峰战 活动状态  报名  预选赛  淘汰赛  复选 决赛
    /// </summary>
    /// <param name="open"></param>
    void SetGalaxyPvPState(bool open = true)
    {
        UISprite galxyState = find<UISprite>(mGalaxyRTPVPBtn.transform, "panel/state");
        galxyState.gameObject.SetActive(false);
        if (open)
        {
            // When open, the badge is never hidden: CheckFightTime(true) picks badge 2, otherwise
            // badge 5.
            if (GalaxyRTPVPModel.Inst.CheckFightTime(true))
            {
                galxyState.gameObject.SetActive(true);
                galxyState.spriteName = GetStateSpriteNameBy(2); //战斗中
            }
            else
            {
                galxyState.gameObject.SetActive(true);
                galxyState.spriteName = GetStateSpriteNameBy(5);  //休战状态
            }
        }
    }

    void OnClickGalaxyRTPVP(GameObject o)
    {
        // If info has not yet loaded, it is requested. On success the loaded flag and
        // IsMainReqServer are set before the view opens; on failure the generic tip is shown. If
        // info is already loaded, an expired season gives a tip, otherwise the view opens with no
        // request.
        if (!GalaxyRTPVPModel.Inst.GalaxyRTPVPOpen)
        {
            GameNetBase.getNet<GalaxyRTPVPNet>().GetInfo(() =>
            {
                GalaxyRTPVPModel.Inst.GalaxyRTPVPOpen = true;
                GalaxyRTPVPModel.Inst.IsMainReqServer = true;
                SyncUiEvent uiEvent = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                GlobalEvent.dispatch(eEventName.RollingTipsClose, uiEvent);
                GlobalEvent.dispatch(eEventName.GalaxyRTPVPShow, uiEvent);
                uiEvent.TryFinish();  
            },() =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
            }
            );
        }
        else
        {
            if (GalaxyRTPVPModel.Inst.CheckRTPVPTimeOver())
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_fun_over"));
            }
            else
            {
                SyncUiEvent uiEvent = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                GlobalEvent.dispatch(eEventName.RollingTipsClose, uiEvent);
                GlobalEvent.dispatch(eEventName.GalaxyRTPVPShow, uiEvent);
                uiEvent.TryFinish();
            }

        }
    }
    

    #region 三界大乱斗
    
    void OnClickThreeWorld(GameObject go)
    {
        // When Open(true) returns false, the click does nothing here. On the info reply,
        // FirstRedPoint is cleared before the view opens.
        if (ThreeWorldModel.inst.Open(true))
        {
            GameNetBase.getNet<ThreeWorldNet>().GetInfo(() =>
            {
                ThreeWorldModel.inst.FirstRedPoint = false;
                SyncUiEvent uiEvent = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                GlobalEvent.dispatch(eEventName.RollingTipsClose, uiEvent);
                GlobalEvent.dispatch(eEventName.ThreeWorldShow, uiEvent);
                uiEvent.TryFinish();
            }, true);
        }
    }

    void CheckThreeWorldShow()
    {
        ThreeWorldModel model = ThreeWorldModel.inst;
        GameObject redPoint = mThreeWorldBtn.transform.Find("panel/redPoint").gameObject;
        redPoint.SetActive(model.GetRedPoint());
        mThreeWorldBtn.gameObject.SetActive(true);
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ThreeWorld);
        FUILabel tips = find<FUILabel>(mThreeWorldBtn.gameObject, "panel/tip");
        if (openData != null && !openData.Flag)
        {
            tips.setText(Lang.get("openFunLv3", "[ff0000]" + openData.FunOpenConfig.userLv.ToString() + "[-]"));
            SetThreeWorldState(false);
        }
        else
        {
            tips.setText("");
            SetThreeWorldState(true);
        }
        SetButStar(mThreeWorldBtn.gameObject, openData.ButtonState);
    }

    void SetThreeWorldState(bool open)
    {
        UISprite threeState = find<UISprite>(mThreeWorldBtn.transform, "panel/state");
        threeState.gameObject.SetActive(false);
        if (open)
        {
            if (ThreeWorldModel.inst.Open(false))
            {
                // When the mode is open, a NowTimeFightState of 0 gives badge 2, and 1 or 3 gives
                // badge 5. Any other value leaves the badge hidden. When Open(false) is false,
                // badge 5 is shown.
                int i = ThreeWorldModel.inst.NowTimeFightState();
                if (i == 0)
                {
                    threeState.gameObject.SetActive(true);
                    threeState.spriteName = GetStateSpriteNameBy(2); //战斗中
                }
                else if (i == 1 || i == 3)
                {
                    threeState.gameObject.SetActive(true);
                    threeState.spriteName = GetStateSpriteNameBy(5);  //休战状态
                }
            }
            else
            {
                threeState.gameObject.SetActive(true);
                threeState.spriteName = GetStateSpriteNameBy(5);  //休战状态
            }
        }
    }

    void LevelUpGetThreeWorld()
    {
        ThreeWorldModel model = ThreeWorldModel.inst;
        // Prefetches with a null callback only once the mode is open and isGetInfo is still unset.
        if (model.Open(false) && !model.isGetInfo)
        {
            GameNetBase.getNet<ThreeWorldNet>().GetInfo(null, false);
        }
    }
    #endregion

    #region 荣耀战

    /// <summary>
    /// 荣耀战开启tips
    /// </summary>
    void CheckHonourWarShow()
    {
        if (this == null) return;

        GameObject redPoint = mHonourWarBtn.transform.Find("panel/redPoint").gameObject;
        redPoint.SetActive(HonourWarModel.inst.IsRedPoint());
        int funOpenLv = HonourWarModel.inst.HonourWarConfig.funOpenTime; //开启等级
        mHonourWarBtn.gameObject.SetActive(true);

        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.HonourWar);
        FUILabel tips = mHonourWarBtn.transform.Find("panel/tip").GetComponent<FUILabel>();
        if (openData != null && !openData.Flag)
        {
            tips.setText(Lang.get("openFunLv3", "[ff0000]" + openData.FunOpenConfig.userLv.ToString() + "[-]"));
            SetHonourWarState(false);
            // SetHonourWarState chooses the badge from the stage and its own checks, not from its
            // flag. The locked branch therefore hides the badge again after calling it.
            UISprite hwState = find<UISprite>(mHonourWarBtn.transform, "panel/state");
            hwState.gameObject.SetActive(false);
        }
        else
        {
            tips.setText("");
            SetHonourWarState(true);
        }
        SetButStar(mHonourWarBtn.gameObject, openData.ButtonState);
    }

    void OnClickHonourWar(GameObject o)
    {
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.HonourWar);
        if (openData != null && !openData.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunLv", openData.FunOpenConfig.userLv.ToString()));
        }
        else
        {
            SyncUiEvent uiEvent = new SyncUiEvent();
            // Closing the main UI is not dispatched together with the show event. Instead it is
            // registered as a completion call on uiEvent's Combiner, with its own SyncUiEvent that
            // is finished right after its dispatch.
            uiEvent.Combiner.AddCompletionCall(() => { 
                SyncUiEvent closeEvent = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.MainUIClose, closeEvent);
                closeEvent.TryFinish();
            });
            GlobalEvent.dispatch(eEventName.HonourWarShow, uiEvent);
        }
    }

    void SetHonourwarPoint(params object[] args)
    {
        CheckHonourWarShow();
        SetMeleeBattlefieldRedPoint();
    }

	/// <summary>
	/// 检测荣耀战状态
	/// </summary>
    void SetHonourWarState(bool open)
    {
        UISprite honourState = find<UISprite>(mHonourWarBtn.transform, "panel/state");
        honourState.gameObject.SetActive(false);
        // For a player who has not enrolled, while the stage is still Enroll and the begin time
        // has not been reached, the badge stays hidden.
        if (!HonourWarModel.inst.IsEnroll && HonourWarModel.inst.beginTime > STime.getNowUnixTime() && HonourWarModel.inst.currentStage == HonourWarStage.Enroll)
        {
            return;
        }
        HonourWarStage stage = HonourWarModel.inst.currentStage;
        // Enroll gives 1 and Sifting gives 3. Stages numerically from Finals64To32 through
        // Finals2To1, inclusive, give 4. Any other stage leaves the badge hidden.
        if (stage.Equals(HonourWarStage.Enroll)) //报名
        {
            honourState.gameObject.SetActive(true);
            honourState.spriteName = GetStateSpriteNameBy(1);
        }
        else if (stage.Equals(HonourWarStage.Sifting))//初选
        {
            honourState.gameObject.SetActive(true);
            honourState.spriteName = GetStateSpriteNameBy(3);
        }
        else if ((int)stage >= (int)HonourWarStage.Finals64To32 && (int)stage <= (int)HonourWarStage.Finals2To1)   //决赛
        {
            honourState.gameObject.SetActive(true);
            honourState.spriteName = GetStateSpriteNameBy(4);
        }
    }

    void LevelUpGetHonourWar()
    {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HonourWar) && !HonourWarModel.inst.isGetInfo)
        {
            // IsGlolalMsg is set before the init request, and the request has no callback.
            HonourWarModel.inst.IsGlolalMsg = true;
            GameNetBase.getNet<HonourWarNet>().GetInitInfo(null);
        }
    }

    #endregion
    /// <summary>
    /// 刷新界面中的红点显示
    /// </summary>
    void SetMeleeBattlefieldRedPoint()//battleground_red
    {
        // The summary point is hidden first, then shown by the first source that reports red. Four
        // models are checked in order, then the list buttons, stopping at the first hit. For
        // example, with all four models false and the ServerWar button reporting red, the point is
        // shown.
        GameObject redPoint = mBattleGroundBtn.transform.Find("point").gameObject;
        redPoint.SetActive(false);
        if (GuildFightModel.inst.CheckGuildFightRedPoint())
        {
            redPoint.SetActive(true);
        }
        else if (GuildDefinitelyModel.inst.CheckGuildFightRedPoint())
        {
            redPoint.SetActive(true);
        }
        else if (GalaxyRTPVPModel.Inst.GetRedPoint())
        {
            redPoint.SetActive(true);
        }
        else if (HonourWarModel.inst.IsRedPoint())
        {
            redPoint.SetActive(true);
        }
        else {
            for (int i = 0; i < mBtnList.Count; i++)
            {
                if (mBtnList[i].GetRedPoint()){
                    redPoint.SetActive(true);
                    break;
                }
            }
        }
    }

    void OnClickBattleGound(GameObject go)
    {
        // The icon's sprite name doubles as the open/closed flag. Red means collapsed: a click
        // expands the content, switches to blue and hides the arrows. Blue reverses this.
        if (mBattleGroundIcon.spriteName.Equals("battleground_red"))
        {
            mBattleGroundBtn.normalSprite = "battleground_blue";
            mBattleGroundIcon.spriteName = "battleground_blue";
            mBattleGroundContent.gameObject.SetActive(true);
            mBattleCloseArrows.gameObject.SetActive(false);
        }
        else
        {
            mBattleGroundBtn.normalSprite = "battleground_red";
            mBattleGroundIcon.spriteName = "battleground_red";

            mBattleCloseArrows.gameObject.SetActive(true);
            mBattleGroundContent.gameObject.SetActive(false);
            
            
        }
    }

    public void SetButStar(GameObject obj, eFunOpenButtonState type)
    {
        if (obj != null)
        {
            // The visual treatment for each button state is left to FunOpenManager. A null object
            // is skipped.
            FunOpenManager.GetInstance().SetBtn(obj, type);
        }
    }

    void onUpdateRedPoint(params object[] args)
    {
        // An empty argument array is ignored. The first argument must be a boxed int, because
        // unboxing any other type with (int) throws InvalidCastException.
        if (args.Length > 0)
        {
            // Events can arrive after the widget is destroyed or while it is hidden. In both cases
            // nothing is refreshed, including the summary point.
            if (this == null || !gameObject.activeSelf)
                return;
            // 0 refreshes guild fight, guild definitely, galaxy, three world and honour war. 1 to
            // 5 each refresh one of these. 6 updates the ServerWar list button. Unknown values
            // refresh nothing but still recompute the summary point.
            switch ((int)args[0])
            {
                case 0:
                    SetGuildFightBtnMessage();
                    SetGuildDefinitelyShow();
                    CheckGalaxyRTPvPRedShow();
                    CheckThreeWorldShow();
                    CheckHonourWarShow();
                    break;
                case 1: SetGuildFightBtnMessage();
                    break;
                case 2: SetGuildDefinitelyShow();
                    break;
                case 3: CheckGalaxyRTPvPRedShow();
                    break;
                case 4: CheckThreeWorldShow();
                    break;
                case 5: CheckHonourWarShow();
                    break;
                case 6: MainUiServerWarBtn btn = GetBtn<MainUiServerWarBtn>();
                    // Unity's bool conversion is false for both null and destroyed components, so
                    // a missing ServerWar button is skipped.
                    if (btn) btn.ChangeRedPoint();
                    break;
                default:
                    break;
            }
            SetMeleeBattlefieldRedPoint();
        }
    }

    public T GetBtn<T>()where T:BattleGroundBtnBase
    {
        // Linear search that returns the first list entry assignable to T, or null if none
        // matches.
        for (int i = 0; i < mBtnList.Count; i++)
        {
            if (mBtnList[i] is T) return (T)mBtnList[i];
        }
        return null;
    }

    public void GotoFunToType(MainUIBannerType type)
    {
        // Opens a mode as if its button had been clicked, passing null as the clicked object.
        // ServerWar is reached through the list button's own click method. Banner types with no
        // case do nothing.
        switch (type)
        {
            case MainUIBannerType.GuildFight:OnClickGuildFight(null); break;
            case MainUIBannerType.GuildDefinitely:OnClickGuildDefinitely(null);break;
            case MainUIBannerType.HonourWar:OnClickHonourWar(null);break;
            case MainUIBannerType.TeamServerWar:OnClickTeamServerWar(null);break;
            case MainUIBannerType.ThreeWorld:OnClickThreeWorld(null);break;
            case MainUIBannerType.ServerWar:
                MainUiServerWarBtn reg = GetBtn<MainUiServerWarBtn>();
                if (reg != null)
                {
                    reg.OnClickCallBack(null);
                }
                break;
            case MainUIBannerType.GalaxyPVPNet:OnClickGalaxyRTPVP(null);break;
            case MainUIBannerType.SummitPVPNet:OnClickSummit(null);break;
            case MainUIBannerType.SpaceTimeBattle:OnClickSpaceTimeBattle(null); break;
            case MainUIBannerType.CrystalBattle: OnClickCrystalBattle(null); break;
        }
    }

    void OnClickTeamServerWar(GameObject o)
    {
        FunOpenData openData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.TeamServerWar);

        // Only the function lock is checked. There is no visibility test, so an unlocked mode
        // always requests info and then opens.
        if (openData != null && !openData.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunLv", openData.FunOpenConfig.userLv.ToString()));
        }
        else
            GameNetBase.getNet<TeamServerWarNet>().getInfo(() =>
            {
                SyncUiEvent uiEvent = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.TeamServerWarShow, uiEvent);
                GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                uiEvent.TryFinish();
            });
    }
}
