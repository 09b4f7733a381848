/*
 * Runs the main guild-fight screen: title points and rank, a countdown to the fight's end, the
 * player's team strip, the city map and buttons that open rank, award, point-award, help and chat
 * widgets. Opening is gated: Awake hides the panel and switches to manual finish, and OnShow
 * creates one async handle for the background plus one per city. When all of them finish, Finish
 * is called, and when the opening sync event completes, the panel is shown. The data comes from
 * GuildFightModel.inst and is rebuilt by InitData after army-info replies. Those replies are
 * triggered by a timer, configured buff times, occupy and delete events, and the expired-countdown
 * path that passes control to GuildFightController.
 */
using System;
using System.Linq;
using UnityEngine;

public class GuildFightMainView : BaseView {
    Transform mTrans;
    FUITexture mBg;
    FUILabel mMyPointDes;
    FUILabel mMyPoint;
    FUILabel mArmyRankDes;
    FUILabel mArmyRank;
    FUILabel mLeftTimeDes;
    FUILabel mLeftTime;
    FUIButton mHelpBtn;
    FUIButton mCloseBtn;
    FUIButton mArmyRankBtn;
    FUIButton mRankBtn;
    FUILabel mRankBtnLabel;
    FUIButton mAwardBtn;
    FUILabel mAwardBtnLabel;
    public FUIButton mChatBtn;
    FUIButton mPointAwardBtn;
    FUILabel mPointAwardLabel;
    FUILabel mMyTeamTittle;
    UIGrid mMyTeamGrid;
    GameObject mMyTeamItem;
    GameObject mBubbleObj;
    FUILabel mBubbleTips;

    GameObject mChatRedPoint;

    Transform mCityRoot;
    Transform mSmallCityItem;

    GuildFightModel mModel;

    /// <summary>
    /// Time gathered since the last countdown refresh. Update resets it to 0.
    /// </summary>
    float mTime;

    /// <summary>
    /// Set while a chat request is pending, so repeated clicks do not send more requests.
    /// </summary>
    bool chatOnClick = false;

    /// <summary>
    /// Collects this view's own loading handles. Its completion calls Finish.
    /// </summary>
    AsyncCombiner mCombiner;

    protected override void Awake()
    {
        base.Awake();

        mTrans = transform;

        mBg = mTrans.Find("bg").GetComponent<FUITexture>();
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
        mMyTeamTittle = mTrans.Find("myTeam/name").GetComponent<FUILabel>();
        mMyTeamGrid = mTrans.Find("myTeam/grid").GetComponent<UIGrid>();
        mMyTeamItem = mTrans.Find("myTeam/item").gameObject;
        mBubbleObj = mTrans.Find("myTeam/bubble").gameObject;
        mBubbleTips = mTrans.Find("myTeam/bubble/tips").GetComponent<FUILabel>();
        

        mCityRoot = mTrans.Find("cityRoot"); 
        mSmallCityItem = mTrans.Find("smallCity");
        mChatRedPoint = mChatBtn.transform.Find("red").gameObject;

        // With manual finish the view reports itself finished only through CombinerFinish, after
        // its resources load. The panel stays invisible until then.
        SetManuallyFinish();
        UIPanel p = gameObject.GetComponent<UIPanel>();
        if (p) p.AlphaVisible = false;

        AddEventListenerTarget(GlobalEvent.inst, eEventName.GuildFightCityOccupy, OnCityOccupy);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GuildFightNewChat, OnNewChatMessage);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GuildFightDeleteArmy, OnDeleteArmy);
        
        mModel = GuildFightModel.inst;

        // Registers OnRefreshData with SetTimeout. OnDisable removes it again.
        SetTimeout.add(600, OnRefreshData, false, true);

        // Closing through CloseCallBack takes the same path as the close button.
        CloseCallBack = OnCloseBtnClick;
    }

    protected override void Start()
    {
        base.Start();

        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(CombinerFinish);

        // When the view was opened with a sync event, both CheckOpenOther and showing the panel
        // wait for that event to complete. Otherwise the panel is shown at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                CheckOpenOther();
                UIPanel panel = gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel panel = gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }

        SetBuffTime();

        mHelpBtn.OnClickCallback = OnHelpBtnClick;
        mCloseBtn.OnClickCallback = OnCloseBtnClick;
        mRankBtn.OnClickCallback = OnRankBtnClick;
        mAwardBtn.OnClickCallback = OnAwardBtnClick;
        mChatBtn.OnClickCallback = ChatOnClickEvent;
        mArmyRankBtn.OnClickCallback = OnRankBtnClick;
        mPointAwardBtn.OnClickCallback = OnPointAwardClick;

        MainUIView m = Facade.getModuleView<MainUIController, MainUIView>();
        if (m != null)
        {
            // Hidden while this view exists. OnDestroy turns it back on.
            m.setBeijingShow(false);
        }
        
    }

    protected override void OnShow()
    {
        base.OnShow();

        // The handle is created before the load starts, so the combiner cannot complete before the
        // background arrives.
        AsyncCombiner.AsyncHandle bgHandle = mCombiner.CreateAsyncHandle();

        mBg.load("GuildFightView/guildfight/BgMain", () =>
        {
            bgHandle.Finish();
        });

        InitLabel();

        InitData();

        OnNewChatMessage();

        // Called after InitData, because InitCitys adds one handle per city.
        mCombiner.RefreshAsyncHandles();
    }

    void CombinerFinish()
    {
        Finish();
    }

    protected override void Update()
    {
        base.Update();

        mTime += Time.deltaTime;

        // The countdown label is refreshed about once every 0.9 seconds. The counter resets to 0
        // and drops any leftover time.
        if (mTime >= 0.9f)
        {
            mTime = 0;
            SetLeftTime();
        }
    }

    void InitData()
    {
        InitTittle();
        InitMyTeam();
        InitCitys();
    }

    void InitLabel()
    {
        mMyPointDes.setText(Lang.get("GuildFight_rankPoint"));
        mArmyRankDes.setText(Lang.get("GuildFight_armyRank"));

        mLeftTimeDes.setText(Lang.get("GuildFight_leftTime"));
        mRankBtnLabel.setText(Lang.get("GuildFight_rankLabel"));
        mAwardBtnLabel.setText(Lang.get("GuildFight_awardLabel"));
        mMyTeamTittle.setText(Lang.get("GuildFight_teamLabel"));
        mPointAwardLabel.setText(Lang.get("GuildFight_awardPointTittle"));
        mBubbleTips.setText(Lang.get("GuildFight_bubbleTips"));


        // The occupied flag is used only once: it is cleared here whether or not a tip gets shown.
        if (mModel.IsOccupy)
        {
            if (!string.IsNullOrEmpty(mModel.OccupyCityId))
            {
                if (mModel.AllCityDataDic.ContainsKey(mModel.OccupyCityId))
                {
                    // The tip appears 0.5 later. The delayed code checks again that the view still
                    // exists and that the city is still in the dictionary, because either may have
                    // changed in the meantime.
                    DelayRun(0.5f, () =>
                    {
                        if (!this)
                            return;

                        if (mModel.AllCityDataDic != null && mModel.AllCityDataDic.ContainsKey(mModel.OccupyCityId))
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_cityIsOccupyTip1", mModel.AllCityDataDic[mModel.OccupyCityId].baseConfig.name));
                    });
                }
            }

            mModel.IsOccupy = false;
        }
    }

    void InitTittle()
    {
        mMyPoint.setText(mModel.GetMyPoint().ToString());
        mArmyRank.setText(mModel.GetMyRank().ToString());
        SetLeftTime();
    }

    void SetLeftTime()
    {
        // The remaining time is FightEndTime minus the current Unix time. For example, 3725
        // remaining is formatted through SecondFormatTohhmmss with the localized format.
        double leftTime = mModel.FightEndTime - STime.getNowUnixTime();

        if (leftTime >= 0)
        {
            mLeftTime.setText(Utils.SecondFormatTohhmmss(leftTime, Lang.get("GuildFight_leftTimeFormat")));
        }
        else
        {
            mLeftTime.setText(Lang.get("GuildFight_tips10"));
            CallBack getInfoCalback = new CallBack(() =>
            {
                CallBack applyViewCallBack = new CallBack(() =>
                {
                    SyncUiEvent _e = new SyncUiEvent();
                    GlobalEvent.dispatch(eEventName.GuildFightViewClose, _e);
                    GlobalEvent.dispatch(eEventName.MainUIShow, _e);
                    _e.TryFinish();
                });

                GlobalEvent.dispatch(eEventName.GuildFightApplyShow, this, applyViewCallBack);

            });

            GlobalEvent.dispatch(eEventName.GetGuildFightInfo, getInfoCalback);

            // Disabling the component stops Update, so this path runs only once. CheckOpenOther
            // tests enabled for the same reason.
            enabled = false;
        }
    }

    void InitCitys()
    {
        // Cities are laid out only when cityRoot has exactly one child slot per city. Otherwise
        // the map is left unchanged.
        if (mCityRoot.childCount != mModel.AllCityDataDic.Count)
            return;

        int i = 0;

        // Slots are matched to cities by position: slot i gets the i-th value in the dictionary's
        // enumeration order.
        foreach (GfCityData cityData in mModel.AllCityDataDic.Values)
        {
            Transform trans = mCityRoot.GetChild(i);

            GuildFightCityItemView viewCs;

            // An empty slot gets a new item widget made from mSmallCityItem. A filled slot reuses
            // its first child, and the item component is added when the child lacks one. Because
            // of this, refreshes update existing items instead of duplicating them.
            if (trans.childCount == 0)
            {
                viewCs = GetWidgets<GuildFightCityItemView>(mSmallCityItem, trans, null);
            }
            else
            {
                Transform pChild = trans.GetChild(0);
                viewCs = pChild.GetComponent<GuildFightCityItemView>();
                if (viewCs == null)
                {
                    viewCs = pChild.gameObject.AddComponent<GuildFightCityItemView>();
                    viewCs.RootView = this;
                }
            }

            // Every city item gets its own handle, so the view does not finish until each item
            // reports its resources ready.
            AsyncCombiner.AsyncHandle itemViewResHandle = mCombiner.CreateAsyncHandle();

            viewCs.SetData(cityData, itemViewResHandle);

            ++i;
        }
    }

    void InitMyTeam()
    {
        int _count = mModel.MyTeamDataList.Count;

        if (mMyTeamGrid == null)
            return;

        // The strip is cleared and rebuilt from MyTeamDataList each time.
        Utils.clearChild(mMyTeamGrid.transform);

        mBubbleObj.SetActive(false);

        for (int i=0;i<_count;i++)
        {
            GfMyTeamData _data = mModel.MyTeamDataList[i];

            GameObject _item = NGUITools.AddChild(mMyTeamGrid.gameObject, mMyTeamItem.gameObject);
            _item.SetActive(true);

            Transform _itemTrans = _item.transform;
            FUITexture _icon = _itemTrans.Find("icon").GetComponent<FUITexture>();

            // The team icon is taken from the first hero's config. Teams with no heroes, or with
            // no config for that hero, keep the template's icon.
            if (_data.heros.Count > 0)
            {
                RoleConfig _heroConfig = GameConfig.get<RoleConfig>(_data.heros[0]);
                if(_heroConfig != null)
                    _icon.load(_heroConfig.icon);
            }

            // A team whose heroes have all died is tinted black.
            if (_data.isAllDie)
            {
                _icon.color = Color.black;
                _itemTrans.GetComponent<UISprite>().color = Color.black;
            }

            FUIButton _btn = _itemTrans.GetComponent<FUIButton>();
            _btn.OnClickCallback = OnTeamClick;

            // The bubble tip shows if at least one team has all its heroes dead.
            if (_data.isAllDie)
                mBubbleObj.SetActive(true);
        }

        mMyTeamGrid.Reposition();
    }

    void OnTeamClick(GameObject go)
    {
        GuildFightMyTeamView _view = GetWidgets<GuildFightMyTeamView>(ViewInfo.DicGet("GuildFightMyTeamView"), mTrans);
    }

    /// <summary>
    /// Runs once the opening sync event completes; it takes SetLeftTime's expired-war path only
    /// when SetLeftTime has not already taken it, and then stops Update.
    /// </summary>
    void CheckOpenOther()
    {
        // A lapsed countdown is checked here as well, because an expired fight may already be over
        // when the view opens, before Update ever ticks.
        if (enabled && mModel.FightEndTime - STime.getNowUnixTime() <= 0)
        {
            CallBack getInfoCalback = new CallBack(() =>
            {
                CallBack applyViewCallBack = new CallBack(() =>
                {
                    SyncUiEvent _e = new SyncUiEvent();
                    GlobalEvent.dispatch(eEventName.GuildFightViewClose, _e);
                    GlobalEvent.dispatch(eEventName.MainUIShow, _e);
                    _e.TryFinish();
                });

                GlobalEvent.dispatch(eEventName.GuildFightApplyShow, this, applyViewCallBack);

            });

            GlobalEvent.dispatch(eEventName.GetGuildFightInfo, getInfoCalback);

            enabled = false;
        }
    }

    void OnHelpBtnClick(GameObject go)
    {
        CommonRuleWidget _view = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), transform);
        _view.SetData(Lang.get("GuildFight_ruleTittle2"), GameConfig.getConfig<GFRuleConfig>());
    }

    void OnCloseBtnClick(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.GuildFightViewClose);
        GlobalEvent.dispatch(eEventName.MainUIShow);
    }

    void OnRankBtnClick(GameObject go)
    {
        // The rank widget opens only after the rank request with argument 0 answers. The point and
        // rank labels are then read again from the model.
        CallBack showRankCallBack = new CallBack(() =>
        {
            GetWidgets<GuildFightRankView>(ViewInfo.DicGet("GuildFightRankView"), transform);

            mMyPoint.setText(mModel.GetMyPoint().ToString());
            mArmyRank.setText(mModel.GetMyRank().ToString());
        });

        GameNetBase.getNet<GuildFightNet>().OnGetRank(0, showRankCallBack);
    }

    void OnPointAwardClick(GameObject go)
    {
        GetWidgets<GuildFightPointAwardView>(ViewInfo.DicGet("GuildFightPointAwardView"), transform);
    }

    void OnAwardBtnClick(GameObject go)
    {
        // The award widget opens after the rank request with argument 1 answers.
        GameNetBase.getNet<GuildFightNet>().OnGetRank(1, new CallBack(() =>
        {
            GetWidgets<GuildFightAwardView>("GuildFightView/GuildFightAwardView", null, transform);
        }));
    }

    void ChatOnClickEvent(GameObject go)
    {
        // The guard and the two-second DelayRun together mean that, if no reply arrives, the
        // button is released after 2 anyway.
        if (chatOnClick) return;
        chatOnClick = true;

        CallBack cb = new CallBack(() => 
        {
            GuildFightModel.inst.HasGetChatData = true;
            chatOnClick = false;
            GlobalEvent.dispatch(eEventName.GuildFightChatWidgetsShow, this);
        });

        // Chat data is fetched only once. After the first success HasGetChatData is set, and later
        // clicks open the chat widget at once.
        if (!GuildFightModel.inst.HasGetChatData)
        {
            GameNetBase.getNet<GuildFightNet>().GetSystemChat(cb);
            DelayRun(2, new CallBack(() =>
            {
                chatOnClick = false;
            }));
        }
        else
        {
            cb.Invoke();
        }
    }

    public void Refresh()
    {
        InitData();
    }

    /// <summary>
    /// Closes only the first widget whose GameObject name equals the given name.
    /// </summary>
    public void CloseOneView(string view)
    {
        if (WidgetsList != null)
        {
            for (int i = 0; i < WidgetsList.Count; ++i)
            {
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
            for (int i = 0; i < WidgetsList.Count; ++i)
            {
                // Widgets are matched by the name Unity gives instantiated copies, so the detail
                // view must carry exactly this name for the refresh to reach it.
                if(WidgetsList[i].name == "GuildFightCityDetailView(Clone)")
                {
                    (WidgetsList[i] as GuildFightCityDetailView).SetData(cityid);
                    break;
                }
            }
        }
    }

    void SetBuffTime()
    {
        // Each entry in buffTime is taken as a second of the day. For every entry a refresh is
        // scheduled 30 after its next occurrence.
        GuildFightConfig fightGfConfig = GameConfig.get<GuildFightConfig>("1");
        if (fightGfConfig == null || fightGfConfig.buffTime == null)
            return;

        int _time = fightGfConfig.buffTime.Length;
        for (int i = 0; i < _time; i++)
        {
            long _nowTime = STime.getNowDateTotalSeconds();
            if (_nowTime > fightGfConfig.buffTime[i])
            {
                // If that time has already passed today, the delay wraps to tomorrow. For example,
                // with now = 50000 and an entry of 43200, the delay is 86400 - 50000 + 43200 + 30
                // = 79630. With now = 40000 the delay is 43200 - 40000 + 30 = 3230.
                DelayRun(86400 - _nowTime + fightGfConfig.buffTime[i] + 30, OnRefreshData);
            }
            else
                DelayRun(fightGfConfig.buffTime[i] - _nowTime + 30, OnRefreshData);
        }
    }

    void OnCityOccupy(params object[] args)
    {
        if (args == null || args.Length == 0)
            return;

        // The city ids are read but not used. Any occupy event simply reloads all data.
        string cityid = args[0] as string;
        string attackCity = args[1] as string;

        OnRefreshData();
    }

    void OnDeleteArmy(params object[] args)
    {
        OnRefreshData();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        MainUIView m = Facade.getModuleView<MainUIController, MainUIView>();
        if (m != null)
        {
            m.setBeijingShow(true);
        }
    }

    void OnNewChatMessage(params object[] args)
    {
        // The chat button's red dot follows the model's unread state. This runs on every new-chat
        // event and on each show.
        bool _haveNew = mModel.HaveNewChatMessage();
        mChatRedPoint.gameObject.SetActive(_haveNew);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // The check on this skips the removal once the Unity object is already destroyed.
        if(this) SetTimeout.remove(OnRefreshData);
    }

    void OnRefreshData()
    {
        // The reply may arrive after the view is destroyed; the checks keep a dead view from
        // sending the request or applying the reply.
        if (this) GameNetBase.getNet<GuildFightNet>().OnGetArmyInfo(() => { if (this) InitData(); });
    }
}
