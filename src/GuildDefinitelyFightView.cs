/*
 * Drives the main screen of a cross-guild battle. It looks up its child widgets once, wires
 * buttons and global events, and fills labels, team cards, city slots and buff icons from the
 * shared GuildDefinitelyModel singleton. Most refreshes follow one path: a GuildDefinitelyNet
 * request updates the model, and its callback runs InitData to redraw from it. Audience users
 * fetch through GetLookInfo and get a reduced layout; other users fetch through OnGetMainInfo.
 * Showing is gated by an AsyncCombiner that waits for the background texture before calling
 * Finish, and a one-second tick in Update keeps the countdown current and flags the end of the
 * fight.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lorbebex;

public class GuildDefinitelyFightView : BaseView
{
    private Transform mTrans;

    private FUITexture mBg;
    private FUILabel mMyPointDes;
    private FUILabel mMyPoint;
    private FUILabel mArmyRankDes;
    private FUILabel mArmyRank;
    private FUILabel mLeftTimeDes;
    private FUILabel mLeftTime;
    private FUIButton mHelpBtn;
    private FUIButton mCloseBtn;
    private FUIButton mArmyRankBtn;

    private FUIButton mRankBtn;
    private FUILabel mRankBtnLabel;
    private FUIButton mAwardBtn;
    private FUILabel mAwardBtnLabel;
    public FUIButton mChatBtn;
    private FUIButton mPointAwardBtn;
    private FUILabel mPointAwardLabel;
    private GameObject mMyAwardRedPoint;
    private FUILabel mMyTeamTittle;
    private UIGrid mMyTeamGrid;
    private GameObject mMyTeamItem;
    private GameObject mBubbleObj;
    private FUILabel mBubbleTips;
    private GameObject mChatRedPoint;
    private FUIButton mSpeciaBuffBtn;
    private FUILabel mBuffLv;
    private GameObject mSpeciatBuffTipObj;
    /// <summary>
    /// Maps a buff config id to the level shown for it. InitSpeciaBuffTips reads it with the
    /// indexer, so a tip can only open for an id that InitSpeciatBuff has already added.
    /// </summary>
    private Dictionary<string, int> mBuffLvDic = new Dictionary<string, int>();
    private FUILabel mBuffTipName;
    private FUILabel mBuffDesc;

    private Transform mCityRoot;
    private Transform mSmallCityItem;

    private GuildDefinitelyModel mModel;
    /// <summary>
    /// Latch that makes SetLeftTime dispatch GDFightIsOver once, even though it keeps being called
    /// every second after time runs out.
    /// </summary>
    private bool mIsOver = false;
    /// <summary>
    /// Seconds gathered from frame deltas since the last countdown tick.
    /// </summary>
    private float mTime;
    private Transform mBuffRoot;

    private Transform mLeftRoot;
    private Transform mTeamRoot;
    /// <summary>
    /// True while the battleground drop-down list is open; SetBattleChangeState flips it.
    /// </summary>
    private bool mIsShow = false;
    private GameObject mBattleBg;
    private Transform mBattleHint;
    private GameObject mBattlePre;
    private FUILabel mBuffLv2;
    private UISprite mBuffIcon2;
    private FUIButton mShowBtn;
    private FUIButton mBuffBtn2;
    private FUIButton mBattleChangeBtn;
    private FUIScrollView mBattleF;

    /// <summary>
    /// Guard against repeated chat clicks while the chat requests are still pending.
    /// </summary>
    private bool chatOnClick = false;
    /// <summary>
    /// Collects async handles, such as the background load in OnShow, and calls CombinerFinish once
    /// they are all done.
    /// </summary>
    private AsyncCombiner mCombiner;
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;

        mBg = mTrans.Find("bg").GetComponent<FUITexture>();

        mLeftRoot = mTrans.Find("tittle/left");
        mMyPointDes = mTrans.Find("tittle/left/pointDes").GetComponent<FUILabel>();
        mMyPoint = mTrans.Find("tittle/left/pointDes/point").GetComponent<FUILabel>();
        mArmyRankDes = mTrans.Find("tittle/left/armyRank").GetComponent<FUILabel>();
        mArmyRank = mTrans.Find("tittle/left/armyRank/rank").GetComponent<FUILabel>();
        mLeftTimeDes = mTrans.Find("tittle/mid/timeTip").GetComponent<FUILabel>();
        mLeftTime = mTrans.Find("tittle/mid/time").GetComponent<FUILabel>();
        mHelpBtn = mTrans.Find("tittle/helpBtn").GetComponent<FUIButton>();
        mCloseBtn = mTrans.Find("tittle/closeBtn").GetComponent<FUIButton>();
        mArmyRankBtn = mTrans.Find("tittle/left/bg").GetComponent<FUIButton>();

        mRankBtn = mTrans.Find("btns/rankBtn").GetComponent<FUIButton>();
        mRankBtnLabel = mTrans.Find("btns/rankBtn/Label").GetComponent<FUILabel>();
        mAwardBtn = mTrans.Find("btns/awardBtn").GetComponent<FUIButton>();
        mAwardBtnLabel = mTrans.Find("btns/awardBtn/Label").GetComponent<FUILabel>();
        mChatBtn = mTrans.Find("btns/chat").GetComponent<FUIButton>();
        mPointAwardBtn = mTrans.Find("btns/pointAwardBtn").GetComponent<FUIButton>();
        mPointAwardLabel = mTrans.Find("btns/pointAwardBtn/Label").GetComponent<FUILabel>();
        mMyAwardRedPoint = mTrans.Find("btns/pointAwardBtn/redPoint").gameObject;

        mTeamRoot = mTrans.Find("myTeam");
        mMyTeamTittle = mTrans.Find("myTeam/name").GetComponent<FUILabel>();
        mMyTeamGrid = mTrans.Find("myTeam/grid").GetComponent<UIGrid>();
        mMyTeamItem = mTrans.Find("myTeam/item").gameObject;
        mBubbleObj = mTrans.Find("myTeam/bubble").gameObject;
        mBubbleTips = mTrans.Find("myTeam/bubble/tips").GetComponent<FUILabel>();

        mBuffRoot = mTrans.Find("buffRoot");
        mSpeciaBuffBtn = mBuffRoot.Find("buff").GetComponent<FUIButton>();
        mBuffLv = mBuffRoot.Find("buff/lv").GetComponent<FUILabel>();

        mBuffBtn2 = this.find<FUIButton>(mBuffRoot, "buff2");
        mBuffIcon2 = this.find<UISprite>(mBuffRoot, "buff2");
        mBuffLv2 = this.find<FUILabel>(mBuffRoot, "buff2/lv");

        mShowBtn = this.find<FUIButton>(mTrans, "btns/showBtn");
        mBattleChangeBtn = this.find<FUIButton>(mTrans, "btns/changeBtn");
        mBattleF = this.find<FUIScrollView>(mBattleChangeBtn.transform, "F4/F");
        mBattleBg = mBattleChangeBtn.transform.Find("bg").gameObject;
        mBattleHint = mBattleChangeBtn.transform.Find("Sprite");
        mBattlePre = mBattleChangeBtn.transform.Find("pre").gameObject;

        mSpeciatBuffTipObj = mTrans.Find("buffTips").gameObject;
        mBuffTipName = mTrans.Find("buffTips/tittle").GetComponent<FUILabel>();
        mBuffDesc = mTrans.Find("buffTips/tips").GetComponent<FUILabel>();

        mCityRoot = mTrans.Find("cityRoot");
        mSmallCityItem = mTrans.Find("smallCity");

        mChatRedPoint = mChatBtn.transform.Find("red").gameObject;

        // The view calls Finish itself from CombinerFinish instead of finishing as soon as it
        // opens.
        SetManuallyFinish();

        var uiPanel = base.gameObject.GetComponent<UIPanel>();
        // Keeps the panel hidden until Start makes it visible again, so the widgets are not seen
        // half-filled.
        if (uiPanel) uiPanel.AlphaVisible = false;
        // These global events all redraw parts of the view. Only the OnRefreshData timeout below
        // is removed explicitly, in OnDisable.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GDFightOver, onFightOver, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GDCityOccupy, OnCityOccupy, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GDNewChat, OnNewChatMessage, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GDDeleteArmy, OnDeleteArmy, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GDGetPointAward, OnGetPointAward, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordAudioSucces, OnRecordAudioSuccess, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GDAddWatching, OnSupportChange, false, false);

        mModel = GuildDefinitelyModel.inst;

        // Schedules OnRefreshData through SetTimeout; OnDisable removes the same callback.
        SetTimeout.add(600, OnRefreshData, false, true);
    }

    protected override void Start()
    {
        base.Start();

        // OnShow calls CreateAsyncHandle on this combiner, so it must exist before the view is
        // shown.
        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(CombinerFinish);

        // When the base view has its own combiner, the panel becomes visible only after that
        // combiner completes; otherwise it becomes visible right away.
        if (AsyncCombiner != null)
        {
            this.AsyncCombiner.AddCompletionCall(()=>
            {
                var uiPanel = base.gameObject.GetComponent<UIPanel>();
                uiPanel.AlphaVisible = true;
            });
        }
        else 
        {
            var uiPanel = base.gameObject.GetComponent<UIPanel>();
            uiPanel.AlphaVisible = true;
        }
       

        // Schedules one data refresh per configured buff time, so buff levels update when a buff
        // period changes.
        SetBuffTime();

        mHelpBtn.OnClickCallback = OnHelpBtnClick;
        mCloseBtn.OnClickCallback = OnCloseBtnClick;
        mRankBtn.OnClickCallback = OnRankBtnClick;
        mAwardBtn.OnClickCallback = OnAwardBtnClick;
        mChatBtn.OnClickCallback = ChatOnClickEvent;
        
        mArmyRankBtn.OnClickCallback = OnRankBtnClick;
        mPointAwardBtn.OnClickCallback = OnPointAwardClick;

        // Press callbacks get true on press and false on release, which opens and closes the buff
        // tip while the button is held.
        mSpeciaBuffBtn.onPressCallBack = OnBuffPress;
        mBuffBtn2.onPressCallBack = OnBuffPress2;

        mShowBtn.OnClickCallback = OnScheduleClick;
        mBattleChangeBtn.OnClickCallback = OnClickBattleChange;
        // The scroll view raises Init to build a row and UpdateItem to reuse one; both handlers
        // look up the battleground by row index.
        mBattleF.AddEvent(eFUIScrollViewEvent.Init, onInitBattleItem, false, false);
        mBattleF.AddEvent(eFUIScrollViewEvent.UpdateItem, onUpdateBattleItem, false, false);

    }

    protected override void OnShow()
    {
        base.OnShow();

        // The handle finishes only when the texture's load callback runs, which holds back
        // CombinerFinish until the background is in place.
        var bgHandle = mCombiner.CreateAsyncHandle();
        mBg.load("GuildFightView/BgMain",()=>
        {
            bgHandle.Finish();
        },true);

        InitLabel();
        InitData();
        SetBattleChangeBtnText();
        OnNewChatMessage();

        // Runs after the handle is created and the labels and data are filled in, so the combiner
        // checks them only once setup is done.
        mCombiner.RefreshAsyncHandles();
    }

    private void CombinerFinish()
    {
        
        Log.warning("CombinerFinish");
        // Ends the view's manual opening step that SetManuallyFinish turned on in Awake.
        Finish();
    }

    protected override void Update()
    {
        base.Update();

        mTime += Time.deltaTime;
        // Subtracting 1 instead of resetting keeps the remainder. For example, frames adding up to
        // 1.03 s tick once and leave 0.03 toward the next second, so the countdown does not fall
        // behind.
        if (mTime >= 1f)
        {
            mTime -= 1f;
            SetLeftTime();
        }
        
    }

    private void InitData()
    {
        // Uses Unity's overloaded equality, so the method also stops once the view object has been
        // destroyed, for example when a network callback arrives late.
        if (this == null) return;
        InitTittle();
        InitMyTeam();
        InitCitys();
        InitSpeciatBuff();
        SetAudienceLayout();
        SetPointAwardRedPoint();
    }

    private void InitLabel()
    {
        mMyPointDes.setText(Lang.get("GuildFight_rankPoint"));
        mArmyRankDes.setText(Lang.get("GuildFight_armyRank"));
        mLeftTimeDes.setText(Lang.get("GuildFight_leftTime"));
        mRankBtnLabel.setText(Lang.get("GuildFight_rankLabel"));
        mAwardBtnLabel.setText(Lang.get("GuildFight_awardLabel"));
        mMyTeamTittle.setText(Lang.get("GuildFight_teamLabel"));
        mPointAwardLabel.setText(Lang.get("GuildFight_awardPointTittle"));
        mBubbleTips.setText(Lang.get("GuildFight_bubbleTips"));

        // A pending occupy notice is shown once. The flag is cleared even when the city id is
        // empty or unknown.
        if (mModel.IsOccupy)
        {
            if (!string.IsNullOrEmpty(mModel.OccupyCityId))
            {
                if (mModel.AllCityDataDic.ContainsKey(mModel.OccupyCityId))
                {
                    // Waits half a second, then checks again that the view is alive and the city
                    // is still in the dictionary, because the model can change before the tip
                    // shows.
                    DelayRun(0.5f, () =>
                    {
                        if(this && mModel.AllCityDataDic != null && mModel.AllCityDataDic.ContainsKey(mModel.OccupyCityId))
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_cityIsOccupyTip1", mModel.AllCityDataDic[mModel.OccupyCityId].baseConfig.name));
                    });
                }
            }

            mModel.IsOccupy = false;
        }
    }

    private void InitTittle()
    {
        mMyPoint.setText(mModel.GetMyPoint().ToString());
        mArmyRank.setText(mModel.GetMyRank().ToString());
        SetLeftTime();
    }

    private void SetLeftTime()
    {
        // Seconds left until the fight ends. At zero the time still shows; only a negative value
        // switches to the ended text.
        double leftTime = mModel.FightEndTime - STime.getNowUnixTime();

        if (leftTime >= 0)
        {
            mLeftTime.setText(Utils.SecondFormatTohhmmss(leftTime, Lang.get("GuildFight_leftTimeFormat")));
        }
        else
        {
            mLeftTime.setText(Lang.get("GuildFight_tips10"));
            if (!mIsOver)
            {
                mIsOver = true;
                GlobalEvent.dispatch(eEventName.GDFightIsOver);
            }
        }
    }

    private void InitCitys()
    {
        // City slots are laid out ahead of time under mCityRoot. Cities are only drawn when the
        // slot count equals the city count, because the slots are matched to cities by position.
        if(mCityRoot == null || mCityRoot.childCount != mModel.AllCityDataDic.Count)return;
        int index = 0;
        // Cities are given to slots in the order the dictionary lists its values: the first value
        // goes to child 0, and so on.
        foreach(var one in mModel.AllCityDataDic.Values)
        {
            Transform item = mCityRoot.GetChild(index);
            GDCityItemView widget;
            // An empty slot gets a new GDCityItemView from the mSmallCityItem template. A filled
            // slot reuses its first child and adds the component if that child lacks it.
            if (item.childCount == 0)
            {
                widget = this.GetWidgets<GDCityItemView>(mSmallCityItem,item);
            }
            else
            {
                widget = item.GetChild(0).GetComponent<GDCityItemView>();
                if (widget == null)
                {
                    widget = item.GetChild(0).gameObject.AddComponent<GDCityItemView>();
                    widget.RootView = this;
                }
            }

            widget.SetData(one);
            index++;
        }
    }

    private void InitMyTeam()
    {
        int length = mModel.MyTeamDataList.Count;
        if (mMyTeamGrid == null) return;
        // Team cards are rebuilt from scratch on every refresh, so old cards never pile up.
        Utils.clearChild(mMyTeamGrid.transform);
        // Hidden first and shown again below if any team has been wiped out.
        mBubbleObj.SetActive(false);
        for (int i = 0; i < length; i++ )
        {
            GfMyTeamData data = mModel.MyTeamDataList[i];
            GameObject item =  NGUITools.AddChild(mMyTeamGrid.gameObject, mMyTeamItem.gameObject);
            item.SetActive(true);
            Transform t = item.transform;
            FUITexture icon = t.Find("icon").GetComponent<FUITexture>();
            // The first hero in the team supplies the card's head icon; a team with no heroes
            // keeps the template icon.
            if(data.heros.Count > 0)
            {
                RoleConfig roleConfig = GameConfig.get<RoleConfig>(data.heros[0]);
                if (roleConfig != null) icon.load(RoleSkinModel.inst.GetRoleHeadPath(roleConfig));
            }
            if(data.isAllDie)
            {
                icon.color = Color.black;
                t.GetComponent<UISprite>().color = Color.black;
            }
            if (mModel.AllCityDataDic.ContainsKey(data.cityId))
            {
                GDCityData cityData  = mModel.AllCityDataDic[data.cityId];
                t.Find("city").GetComponent<FUILabel>().setText(cityData.baseConfig.name);
            }

            // Blood is stored in tenths, so a stored 755 shows as 75.5.
            t.Find("blood").GetComponent<FUILabel>().setText(Lang.get("GuildFight_blood", (data.blood/10f).ToString()));

            FUIButton propBtn = t.GetComponent<FUIButton>();
            propBtn.OnClickCallback = OnTeamClick;
            if (data.isAllDie) mBubbleObj.SetActive(true);
        }

        // Lays out the new children; without it the cards added this frame would overlap.
        mMyTeamGrid.Reposition();
    }

    private void InitSpeciatBuff()
    {
        // Audience users have no own guild buff, and SetAudienceLayout hides the buff area for
        // them.
        if (mModel.IsAudience()) return;
        int cityCount = 0;
        // Counts the cities held by the player's own guild. That count picks the level of the city
        // buff from config "1".
        string myArmyId = SociatySystemModel.s_instance.m_sociatyID;
        foreach (var one in mModel.AllCityDataDic.Values)
        {
            if (one.armyId == myArmyId)
            {
                cityCount++;
            }
       }

        mBuffLvDic.Clear();
        GDSpeciaBuffConfig con = GameConfig.get<GDSpeciaBuffConfig>("1");
        int curLv = GetBuffLvByCityCount(cityCount, con);

        mBuffLvDic.Add(con.id, curLv);
        // A count with no row in cityToLv yields level 0, which shows as "Lv.0".
        mBuffLv.setText("Lv."+curLv);
        

        // The support buff slot only applies while the viewed battleground is the one stored as
        // battlefrontSid.
        if (mModel.currentBattleSid.Equals(mModel.battlefrontSid))
        {
            GDSpeciaBuffConfig supportConfig = mModel.GetMyGuildSupportBuffConfig();
            if (supportConfig != null)
            {
                mBuffIcon2.spriteName = supportConfig.icon;
                mBuffBtn2.normalSprite = supportConfig.icon;
                mBuffLvDic.Add(supportConfig.id, curLv);
                // The level shown on the support buff comes from the first column of its first
                // property row, not from the city count.
                mBuffLv2.setText("Lv." + supportConfig.lvToProp[0][0]);
                mBuffBtn2.gameObject.SetActive(true);
            }
            else
            {
                if(mBuffBtn2 != null)mBuffBtn2.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Looks up an exact match in the first column of cityToLv and returns the second column. With
    /// rows {1,1} and {3,2}, a count of 3 gives 2, while a count of 2 or a null config gives 0.
    /// </summary>
    private int GetBuffLvByCityCount(int count , GDSpeciaBuffConfig con)
    {
        int lv = 0;
        if (con != null)
        {
            // Stops at the first matching row, so a duplicate count further down is never read.
            for (int i = 0; i < con.cityToLv.Length; i++)
            {
                if (count == con.cityToLv[i][0])
                {
                    lv = con.cityToLv[i][1];
                    break;
                }
            }
        }
        return lv;
    }
    private void InitSpeciaBuffTips(bool isShow, GDSpeciaBuffConfig con)
    {
        if (isShow)
        {
            // The tip panel opens before the null check, so a null config leaves the panel showing
            // its previous text.
            mSpeciatBuffTipObj.SetActive(true);
            if (con == null) return;
            // Throws if the id was never added to mBuffLvDic, for example when InitSpeciatBuff
            // returned early.
            int lv = mBuffLvDic[con.id];
            mBuffTipName.setText(con.name + " " + lv);
            string str = "";
            // Row 0 holds level 1 (level 0 reads it too). A level past the end of the property
            // table falls back to the last row, so higher levels show the top description.
            if (con.lvToProp.Length >= lv) str = con.lvToProp[Math.Max(lv - 1, 0)][1];
            else str = con.lvToProp[con.lvToProp.Length - 1][1];
            // The chosen property text is placed into the localized tip template.
            mBuffDesc.setText(Lang.get("GuildFight_speciaBuffTips", str));
        }
        else mSpeciatBuffTipObj.SetActive(false);
    }

    private void OnTeamClick(GameObject go)
    {
        this.GetWidgets<GDMyTeamView>("GuildFightCommon/GuildFightMyTeamView", null, mTrans, false);
    }

    private void OnHelpBtnClick(GameObject go)
    {
        var widget = this.GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), mTrans);
        widget.SetData(Config.getConfig<GDRuleConfig>());
    }

    private void OnCloseBtnClick(GameObject go)
    {
        // Drops the battle connection before switching back to the main UI.
        GameNetBase.getNet<GuildDefinitelyNet>().CloseConnect();
        // One SyncUiEvent is passed to both dispatches so that listeners can join in. TryFinish
        // runs after both dispatches.
        SyncUiEvent syncEvent = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.GuildDefinitelyFightViewClose, syncEvent);
        GlobalEvent.dispatch(eEventName.MainUIShow, syncEvent);
        syncEvent.TryFinish();
        
    }

    private void OnRankBtnClick(GameObject go)
    {
        // Runs after the rank request returns. It opens the rank view, then refreshes the point,
        // rank and point-award dot from the model the response filled in.
        CallBack call = ()=>{
            this.GetWidgets<GDRankView>("GuildFightCommon/GuildFightRankView", null, mTrans, false);
            mMyPoint.setText(mModel.GetMyPoint().ToString());
            SetPointAwardRedPoint();
            mArmyRank.setText(mModel.GetMyRank().ToString());
        };
        // Request type 0 loads the ranking data; the award button uses type 1.
        GameNetBase.getNet<GuildDefinitelyNet>().OnGetRank(0, call);
    }

    private void OnPointAwardClick(GameObject go)
    { 
        this.GetWidgets<GDPointAwardView>("GuildFightCommon/GuildFightPointAwardView", null, mTrans, false);
    }

    private void OnAwardBtnClick(GameObject go)
    {
        GameNetBase.getNet<GuildDefinitelyNet>().OnGetRank(1, () =>
        {
            this.GetWidgets<GDAwardView>("GuildDefinitelyView/GuildDefinitelyAwardView", null, mTrans, false);
        });
    }

    private void OnBuffPress(GameObject go,bool b)
    {
        GDSpeciaBuffConfig con = GameConfig.get<GDSpeciaBuffConfig>("1");
        InitSpeciaBuffTips(b, con);
    }

    private void ChatOnClickEvent(GameObject go)
    {
        // A second click does nothing while chat data is still loading.
        if (chatOnClick) return;
        chatOnClick = true;
        

        CallBack call = () =>
        {
            // Marks system chat as loaded so later clicks skip that request, clears the guard and
            // asks listeners to open the chat widget with this view.
            GuildDefinitelyModel.inst.HasGetChatData = true;
            chatOnClick = false;
            GlobalEvent.dispatch(eEventName.GDChatWidgetsShow, this);
        };
        // The battle report is always fetched first; system chat is fetched on top of it only the
        // first time.
        GameNetBase.getNet<GuildDefinitelyNet>().GetBattleReport(()=>
        {
            if (!GuildDefinitelyModel.inst.HasGetChatData)
            {
                GameNetBase.getNet<GuildDefinitelyNet>().GetSystemChat(call);
                // Clears the guard after two seconds even if the system chat callback never
                // arrives, so the button cannot stay locked.
                DelayRun(2f, () => { chatOnClick = false; });

            }
            else
            {
                call();
            }
        });
        
    }

    public void Refresh()
    {
        InitData();
    }

    public void CloseOneView(string view)
    {
        if (WidgetsList != null)
        {
            for (int i = 0; i < WidgetsList.Count; i++)
            {
                // Closes only the first open widget whose GameObject name matches.
                if (WidgetsList[i].name == view)
                {
                    WidgetsList[i].Close();
                    break;
                }
            }
        }
    }

    public void RefreshCityDetailView(string cityid)
    {
        if (WidgetsList != null)
        {
            for (int i = 0; i < WidgetsList.Count; i++)
            {
                // Widgets are matched by the name Unity gives an instantiated prefab, which ends
                // in "(Clone)".
                if (WidgetsList[i].name == "GuildFightCityDetailView(Clone)")
                {
                    (WidgetsList[i] as GDCityDetailView).SetData(cityid);
                    break;
                }
            }
        }
    }

    private void SetBuffTime()
    {
        GuildDefinitelyConfig con =  GameConfig.get<GuildDefinitelyConfig>("1");
        if(con == null || con.buffTime == null) return;
        int length = con.buffTime.Length;
        // Each configured time gets its own delayed refresh, 30 seconds after that time.
        for (int i = 0; i < length; i++)
        {
            long now = STime.getNowDateTotalSeconds();
            // A time already passed today is scheduled for the next day. With now 7200 and a buff
            // time of 3600, the delay is 86400 - 7200 + 3600 + 30 = 82830 s. With now 1800, the
            // delay is 3600 - 1800 + 30 = 1830 s.
            if (now > con.buffTime[i])
            {
                DelayRun(86400-now+con.buffTime[i]+30,OnRefreshData);
            }
            else
                DelayRun(con.buffTime[i] - now + 30, OnRefreshData);
        }
    }

    private void OnCityOccupy(params object[] args)
    {
        if(args == null || args.Length == 0)return;
        string cid = args[0] as string;
        string myArmyId = args[1] as string;
        // Any occupation reloads all data, whatever city and army the event names.
        OnRefreshData();
    }

    private void onFightOver(params object[] args)
    {
        Log.l("推送战斗结束");
        // Reads the state again after the server pushes the end of a fight, then decides where the
        // player goes next.
        GameNetBase.getNet<GuildDefinitelyNet>().OnGetStateInfo(()=>{
            var model = GuildDefinitelyModel.inst;
            if (model.StateData.limitState == GDLimitState.ok)
            {
                GameNetBase.getNet<GuildDefinitelyNet>().OnGetMainInfo(() =>
                {
                    // A fight stage that is still running, with a team set, reopens this fight
                    // view. Any other state returns to the guild battle main view and closes this
                    // one.
                    if ((model.StateData.state == GDState.oneFight || model.StateData.state == GDState.twoFight) && model.IsSetTeam)
                    {
                        SyncUiEvent e = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.GuildDefinitelyFightViewShow, e);
                        e.TryFinish();
                    }else{
                        SyncUiEvent e = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.GuildDefinitelyViewShow, e);
                        GlobalEvent.dispatch(eEventName.GuildDefinitelyFightViewClose, e);
                        e.TryFinish();
                    }
                });

            }else if(model.StateData.limitState == GDLimitState.limit)
            {
                SyncUiEvent e = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.GuildDefinitelyViewShow, e);
                GlobalEvent.dispatch(eEventName.GuildDefinitelyFightViewClose, e);
                e.TryFinish();
            }
        }
        );
    }

    private void OnDeleteArmy(params object[] args)
    {
        OnRefreshData();
    }

    private void OnNewChatMessage(params object[] args)
    {
        // The red dot tracks the model's unread-message flag. OnShow calls this directly so the
        // dot is correct on open.
        bool isNew =  mModel.HaveNewChatMessage();
        mChatRedPoint.gameObject.SetActive(isNew);
    }

    private void OnGetPointAward(params object[] args)
    {
        SetPointAwardRedPoint();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Removes the timeout that Awake registered, so the callback stops running after the view
        // is disabled.
        if(this)SetTimeout.remove(OnRefreshData);
    }

    private void OnRefreshData()
    {
        if (this)
        {
            // Audience users load view-only data; other users load their own main info. Both then
            // redraw through InitData.
            if(!mModel.IsAudience())
                GameNetBase.getNet<GuildDefinitelyNet>().OnGetMainInfo(InitData);
            else
                GameNetBase.getNet<GuildDefinitelyNet>().GetLookInfo(InitData);
        }
    }

    private void SetPointAwardRedPoint()
    {
        if(this == null)return;

        bool isShow = mModel.IsShowPointAwardRedPoint();

        mMyAwardRedPoint.SetActive(isShow);
    }

    private void OnRecordAudioSuccess(params object[] args)
    {
        // Needs the record URL at index 0 and the duration at index 1. The duration must be a
        // boxed int, or the cast throws.
        if (args.Length < 2) return;
        string url = args[0].ToString();
        int time = (int) args[1];
         Log.l("===================>> 跨服军团战 聊天录音成功");
        // The chat channel chosen in the model decides where the voice message goes. Any other
        // chat type sends nothing.
        if (GuildDefinitelyModel.inst.chatType == GFChatType.Guild)
        {
            Log.l("===================>> 跨服军团战","军团");
            GameNetBase.getNet<GuildDefinitelyNet>().SendChat(()=>
            {
                GlobalEvent.dispatch(eEventName.VoiceMsgSendResponse);
            }, 2, 1, url,
                UserInfoModel.inst.Uid, time);
        }
        else if (GuildDefinitelyModel.inst.chatType == GFChatType.Battleground)
        {
            Log.l("===================>> 跨服军团战", "战场");
            GameNetBase.getNet<GuildDefinitelyNet>().SendBattleChat(() =>
            {
                GlobalEvent.dispatch(eEventName.VoiceMsgSendResponse);
            }, 2, 1, url, UserInfoModel.inst.Uid,
                time);
        }
    }

    private void SetAudienceLayout()
    {
        if (mChatBtn == null) return;
        // Audience users see neither chat nor their own points, team or buffs.
        if (mModel.IsAudience())
        {
            mChatBtn.gameObject.SetActive(false);
            mLeftRoot.gameObject.SetActive(false);
            mTeamRoot.gameObject.SetActive(false);
            mBuffRoot.gameObject.SetActive(false);
        }
        else
        {
            mChatBtn.gameObject.SetActive(true);
            mLeftRoot.gameObject.SetActive(true);
            mTeamRoot.gameObject.SetActive(true);
            mBuffRoot.gameObject.SetActive(true);
            // Team cards may have been built while the root was inactive, so the grid is laid out
            // again once it is shown.
            mMyTeamGrid.Reposition();
        }
        // The battleground switcher appears only when there is more than one battleground and
        // SecondBattleArmys is empty.
        if (mModel.SecondBattleArmys.Count == 0 && mModel.BattleSids.Count > 1)
        {
            mBattleChangeBtn.gameObject.SetActive(true);
        }
        else
        {
            mBattleChangeBtn.gameObject.SetActive(false);
        }
    }

    private void SetBattleChangeBtnText()
    {
        mBattleChangeBtn.SetBtnText(GetNowBattleGroundName());
    }

    private string GetNowBattleGroundName()
    {
        int index = mModel.GetCurrentBattleGroundSidIndex();
        // The index is zero-based and the number keys start at 1, so index 1 looks up "num_2".
        string str = Lang.get("GuildDefinitely_fightIndex", Lang.get(string.Format("num_{0}",index+1)));
        return str;
    }

    private void SetBattleChangeState()
    {
        // Closing hides the list background, turns the arrow 180 degrees and empties the list.
        // Opening rebuilds one row for each battleground.
        if (mIsShow)
        {
            mIsShow = false;
            mBattleBg.SetActive(false);
            mBattleHint.localRotation = Quaternion.Euler(0, 0, 180);
            mBattleF.cleanAll();
        }
        else
        {
            mBattleBg.SetActive(true); 
            mBattleF.cleanAll();
            mBattleHint.localRotation = Quaternion.Euler(0, 0, 0);
            mBattleF.reLoad(mModel.BattleSids.Count);
            mIsShow = true;
        }
    }

    private void onInitBattleItem(params object[] args)
    {
        // The scroll view passes the row index. Rows past the battleground count are skipped.
        int index = (int) args[0];
        if(index >= mModel.BattleSids.Count)return;
        GameObject item = NGUITools.AddChild(mBattleF.gameObject, mBattlePre);
        item.SetActive(true);
        item.GetComponent<FUILabel>().text = Lang.get("GuildDefinitely_fightIndex",
            Lang.get(string.Format("num_{0}", index + 1)));
        // Copied into a local so each row's click handler keeps its own battleground id and index.
        string sid = mModel.BattleSids[index];
        item.GetComponent<FUIButton>().OnClickCallback =
            delegate(GameObject go) { OnClickChangeBattleMessage(sid, index + 1); };
        // Registers the new row with the scroll view so later UpdateItem calls can reuse it.
        mBattleF.nodeList[index] = item;
        int nowIndex = mModel.GetCurrentBattleGroundSidIndex();
        // The row's first child marks the battleground being viewed.
        item.transform.GetChild(0).gameObject.SetActive(nowIndex == index);
    }

    private void onUpdateBattleItem(params object[] args)
    {
        int index = (int) args[0];
        if(index >= mModel.BattleSids.Count)return;
        // UpdateItem passes an existing row as the second argument, so this handler only relabels
        // and rebinds it and creates nothing.
        GameObject item = (GameObject) args[1];
        item.GetComponent<FUILabel>().text = Lang.get("GuildDefinitely_fightIndex",
            Lang.get(string.Format("num_{0}", index + 1)));
        string sid = mModel.BattleSids[index];
        item.GetComponent<FUIButton>().OnClickCallback =
            delegate(GameObject go) { OnClickChangeBattleMessage(sid, index + 1); };
        int nowIndex = mModel.GetCurrentBattleGroundSidIndex();
        item.transform.GetChild(0).gameObject.SetActive(nowIndex == index);

    }

    private void OnClickChangeBattleMessage(string battleId, int index)
    {
        // Picking the battleground already shown only closes the list and sends no request.
        if (battleId != mModel.currentBattleSid)
        {
            // The model's current battleground changes before the request, so GetLookInfo and the
            // redraw both use the new id. The button label updates at once, and the data updates
            // when the response arrives.
            mModel.currentBattleSid = battleId;
            GameNetBase.getNet<GuildDefinitelyNet>().GetLookInfo(()=>
            {
                Log.l("切换战场");
                InitData();
            });
            
            SetBattleChangeBtnText();
        }
        // Closes the list after a choice, since it is open whenever a row can be clicked.
        SetBattleChangeState();

        
    }

    private void OnScheduleClick(GameObject go)
    {
        this.GetWidgets<GuildDefinitelyScheduleView>("GuildDefinitelyView/GuildDefinitelyScheduleView", null, mTrans, false);
    }

    private void OnClickBattleChange(GameObject go)
    {
        SetBattleChangeState();
    }

    private void OnBuffPress2(GameObject go, bool b)
    {
        InitSpeciaBuffTips(b);
    }

    private void OnSupportChange(params object[] args)
    {
        // Only the support buff slot changes when the watcher count changes; the city buff level
        // is left as it is.
        SetSpeciaBuff();
    }

    private void SetSpeciaBuff()
    {
        if (mModel.IsAudience()) return;
        // Same check and layout as the support part of InitSpeciatBuff, except that no level is
        // stored in mBuffLvDic.
        if (mModel.currentBattleSid.Equals(mModel.battlefrontSid))
        {
            GDSpeciaBuffConfig supportConfig = mModel.GetMyGuildSupportBuffConfig();
            if (supportConfig != null)
            {
                mBuffIcon2.spriteName = supportConfig.icon;
                mBuffBtn2.normalSprite = supportConfig.icon;
                mBuffLv2.setText("Lv." + supportConfig.lvToProp[0][0]);
                mBuffBtn2.gameObject.SetActive(true);
            }
            else
            {
                mBuffBtn2.gameObject.SetActive(false);
            }
        }
    }

    private void InitSpeciaBuffTips(bool isShow)
    {
        if (isShow)
        {
            // With no support config, nothing happens on press, and the panel stays closed unless
            // something else opened it.
            GDSpeciaBuffConfig supportConfig = mModel.GetMyGuildSupportBuffConfig();
            if (supportConfig == null) return;
            mSpeciatBuffTipObj.SetActive(true);
            // The level comes from the first property row of the config, converted to int for the
            // tip title.
            int lv = ClassStaticEx.ToInt(supportConfig.lvToProp[0][0]);
            mBuffTipName.setText(supportConfig.name + " " + lv);
            string str = "";
            str = supportConfig.lvToProp[0][1];
            // The config's own description template takes the property text, unlike the city buff
            // tip, which uses a localized template.
            mBuffDesc.setText(String.Format(supportConfig.desc,str));
        }
        else
        {
            mSpeciatBuffTipObj.SetActive(false);
        }
    }
}
