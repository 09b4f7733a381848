/*
 * Shows the arena reward panel, which has two tabs of claimable reward rows: one for points and
 * one for challenges. Rows are cloned from a template child and built once per grid. They are kept
 * in two dictionaries keyed by config id, and claims and refreshes look rows up there. A
 * one-second timer calls Refresh, which reloads arena data from the server when a daily refresh
 * time or end time passes. Update separately watches for 05:00 to prompt the player and reapply
 * claimed states. InitItemInfos must run before rows exist, because the refresh paths and
 * RefreshAwards read the dictionaries that showContent fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

public class ArenaAwardView : BaseViewWidgets
{
    /// <summary>
    /// Selects which grid, title and description showContent displays, and which row dictionary the
    /// refresh paths walk.
    /// </summary>
    public enum PageType
    {
        pointsType,
        attckType
    }

    private UnityEngine.Transform L_Transform;
    private UnityEngine.Transform mContent;
    private FUILabel viewName;
    private FUILabel descInfo;
    private UnityEngine.Transform btnTabs;
    private GameObject templeItem;
    private FUIButton m_Close;
    private FUIButton m_pointsABtn;
    private FUIButton m_attackABtn;
    private FUIButton m_CurrentBtn;
    private UIScrollView m_ScrowView;
    private UnityEngine.Transform m_DailyGrid;
    private UnityEngine.Transform m_RankGrid;
    private UIGrid m_PointsGrid;
    private UIGrid m_AttackGrid;
    /// <summary>
    /// Seconds since midnight at the previous timer tick, passed to TickPassed as the lower bound.
    /// It is -1 before the first tick and is overwritten at the end of every Refresh.
    /// </summary>
    private int lastTime = -1;
    private PageType currentPageType;
    private UIWidget m_CurrentGrid;
    /// <summary>
    /// Rows of the points tab, keyed by ArenaPointsConfig key. ShowPointsInfo fills it, and claim
    /// callbacks and RefreshAwards read it.
    /// </summary>
    private Dictionary<string, ArenaMoreAwardInfoItem> pointsRewardItems;
    /// <summary>
    /// Rows of the challenge tab, keyed by ArenaAttackConfig id. It is replaced by a new dictionary
    /// each time ShowAttackInfo or UpdateAttackInfo rebuilds it.
    /// </summary>
    private Dictionary<string, ArenaMoreAwardInfoItem> attakRewardItems;
    private FUIScrollView mFUIScrollView;
    /// <summary>
    /// The tab button currently highlighted. SetBtnState compares against it to ignore a second
    /// click on the same tab.
    /// </summary>
    private GameObject mSelectBtn;
    /// <summary>
    /// Set once the 05:00 prompt has been raised. Nothing in this class clears it, so Update stops
    /// calling CheckUpdateTime for the rest of this instance's life.
    /// </summary>
    private bool mIsUpdate = false;
   
    YKTimer timer;

    protected override void Awake()
    {
        // Resolves every child widget by its hierarchy path. Start and the content builders use
        // these references, so they depend on this running first.
        base.Awake();
        L_Transform = transform;
        mContent = L_Transform.Find("Content");
        viewName = Utils.FindObj<FUILabel>(L_Transform, "Content/title/title");
        descInfo = Utils.FindObj<FUILabel>(L_Transform, "Content/desc/descInfo");
        btnTabs = Utils.FindObj<UnityEngine.Transform>(L_Transform, "Content/Tabs");
        templeItem = L_Transform.Find("Content/Temple").gameObject;
        m_Close = Utils.FindObj<FUIButton>(L_Transform, "Content/closeBtn");

        m_pointsABtn = Utils.FindObj<FUIButton>(btnTabs, "pointsABtn");
        m_attackABtn = Utils.FindObj<FUIButton>(btnTabs, "attackABtn");
        
        m_ScrowView = Utils.FindObj<UIScrollView>(L_Transform, "Content/ItemContent");
        m_DailyGrid = Utils.FindObj<UnityEngine.Transform>(L_Transform, "Content/ItemContent/daily/dailyGrid");
        m_RankGrid = Utils.FindObj<UnityEngine.Transform>(L_Transform, "Content/ItemContent/rank/rankGrid");
        m_PointsGrid = Utils.FindObj<UIGrid>(L_Transform, "Content/ItemContent/pointsGrid");
        m_AttackGrid = Utils.FindObj<UIGrid>(L_Transform, "Content/ItemContent/attackGrid");
    }

    private void Refresh()
    {
        // Runs only after Start has created the timer.
        if (timer != null)
        {
            // Converts the current time to seconds since midnight; for example, 01:02:03 gives
            // 3600 + 120 + 3 = 3723. This is the same unit as lastTime and the refresh times it is
            // compared against.
            DateTime dateTime = STime.getNowDateTime(0);
            int time = dateTime.TimeOfDay.Hours*60*60 + dateTime.TimeOfDay.Minutes*60 + dateTime.TimeOfDay.Seconds;
            // A reload happens on the first tick that passes refreshTime, so a delayed or skipped
            // tick still triggers it once that day.
            if (ArenaMoreModel.TickPassed(lastTime, time, ArenaMoreModel.Inst.refreshTime))
            {
                //获取数据
                GameNetBase.getNet<ArenaMoreNet>().GetArenaMoreInfo(new CallBack(() =>
                {
                    //更新挑战次数
                    UpdateInfo();
                }));
            }

            // This is the same check, taken on the first tick that passes the end time the model
            // reports. It reloads the points tab instead of the challenge tab.
            if (ArenaMoreModel.TickPassed(lastTime, time, ArenaMoreModel.Inst.GetEndTimes()))
            {
                // Both checks may pass on the same tick, and then two separate info requests are
                // sent. Each request updates only its own tab, and only if that tab is showing.
                GameNetBase.getNet<ArenaMoreNet>().GetArenaMoreInfo(new CallBack(() =>
                {
                    //更新积分
                    UpdatePoints();
                }));
            }
            lastTime = time;
        }
    }


    protected override void OnClose()
    {
        base.OnClose();
        // Stops the one-second timer so Refresh no longer fires while the panel is closed.
        if (timer != null) timer.stop();
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    
 

    protected override void Start()
    {
        base.Start();
        // Before closing, asks the parent arena view to update its award button's red point.
        m_Close.OnClickCallback = (go) =>
        {
            if (RootView != null)
                (RootView as ArenaMoreView).SetAwardBtnRedPoint();
            Close();
        };
        m_pointsABtn.OnClickCallback = (go) =>
        {
            // A click on the tab that is already selected returns here, so the scroll position and
            // content are left alone.
            if(!SetBtnState(go)) return;
            currentPageType = PageType.pointsType;
            // The points handler sets the page type before resetting the scroll view, and the
            // attack handler does it after. Both reset the scroll view before showContent rebuilds
            // or switches the grid.
            m_ScrowView.ResetPosition();
            showContent(currentPageType);
        };
        m_attackABtn.OnClickCallback = (go) =>
        {
            if (!SetBtnState(go)) return;
            m_ScrowView.ResetPosition();
            currentPageType = PageType.attckType;
            showContent(currentPageType);
        };
        
        //timer 刷新重连
        timer = TimerManager.Instance.getTimer(1000);
        timer.start();
        timer.addOnTimer(new TimerHandle(() =>
        {
            Refresh();
        }));

    }

  

   
    protected override void Update()
    {
        base.Update();
        // Polls the clock every frame until the 05:00 prompt has been shown once.
        if(!mIsUpdate)
            CheckUpdateTime();
    }

    /// <summary>
    /// Public entry point that opens on the points tab. It highlights the points button, builds the
    /// points rows, and then tells the parent arena view that loading has finished.
    /// </summary>
    public void InitItemInfos()
    {
        currentPageType = PageType.pointsType;

        SetBtnState(m_pointsABtn.gameObject);
        showContent(currentPageType);
        if(Facade.getModuleView<ArenaMoreController, ArenaMoreView>())
        {
            Facade.getModuleView<ArenaMoreController, ArenaMoreView>().isLoadCompleted = true;
        }
    }
    
    private bool SetBtnState(GameObject go)
    {
        // Returns false only when the same button is clicked again. Any other button becomes
        // selected, and the caller goes on to change tabs.
        if(this.mSelectBtn != null && this.mSelectBtn == go) return false;
        var uiSprite = go.GetComponent<UISprite>();
        uiSprite.spriteName = "tab_red";
        // The new tab gets the red sprite at depth 5 and the old tab gets the blue sprite at depth
        // 1, so the selected tab draws over its neighbour. Swapping the normal and select children
        // changes the button's look to match.
        uiSprite.depth = 5;
        go.GetComponent<FUIButton>().normalSprite = "tab_red";
        go.transform.Find("normal").gameObject.SetActive(false);
        go.transform.Find("select").gameObject.SetActive(true);
          
        if (this.mSelectBtn != null)
        {  
            var uiSprite2 = this.mSelectBtn.GetComponent<UISprite>();
            uiSprite2.spriteName = "tab_blue";
            uiSprite2.depth = 1;
            this.mSelectBtn.GetComponent<FUIButton>().normalSprite = "tab_blue";
            mSelectBtn.transform.Find("normal").gameObject.SetActive(true);
            mSelectBtn.transform.Find("select").gameObject.SetActive(false);
        }
        this.mSelectBtn = go;
        return true;
    }

    /// <summary>
    /// Activates only the grid for the chosen tab and builds its rows if needed. The description is
    /// filled with either the player's arena points or the challenge count from the model.
    /// </summary>
    private void showContent(PageType type)
    {
        switch (type)
        {
            case PageType.pointsType:
                m_AttackGrid.gameObject.SetActive(false);
                m_PointsGrid.gameObject.SetActive(true);
                ShowPointsInfo();
                viewName.text = Lang.get("Arena_Points");
                descInfo.text = Lang.get("Arena_PointsDesc",ArenaMoreModel.Inst.ArenaMorePoints);
                break;
            case PageType.attckType:
                m_AttackGrid.gameObject.SetActive(true);
                m_PointsGrid.gameObject.SetActive(false);
                ShowAttackInfo();
                viewName.text = Lang.get("Arena_AttackTitle");
                descInfo.text = Lang.get("Arena_AttackDesc", ArenaMoreModel.Inst.ChallengedTimes.ToString());
                break;
        }
    }

    /// <summary>
    /// Called after a server reload at refresh time. It only rebuilds the challenge rows when that
    /// tab is visible; otherwise it does nothing.
    /// </summary>
    private void UpdateInfo()
    {
        switch (currentPageType)
        {
            case PageType.attckType:  //挑战类型
                UpdateAttackInfo();
                break;
        }
    }

    /// <summary>
    /// Called after a server reload at the end time. It only rebuilds the points rows when the
    /// points tab is visible.
    /// </summary>
    private void UpdatePoints()
    {
        switch (currentPageType)
        {
            case PageType.pointsType:  //积分类型
                UpdatePointsInfo();
                break;
        }
    }

    /// <summary>
    /// Re-initialises the existing challenge rows from fresh model data instead of cloning new
    /// ones. It finds each row by the child name that ShowAttackInfo gave it, which is the config
    /// id.
    /// </summary>
    private void UpdateAttackInfo()
    {
        var dic = GameConfig.getConfig("ArenaAttackConfig");
        List<ArenaAttackConfig> list = new List<ArenaAttackConfig>();
        foreach (var configData in dic)
        {
            list.Add(configData.Value as ArenaAttackConfig);
        }
        // Rows are ordered by ascending points threshold; for example, configs with points 10, 5
        // and 20 are processed as 5, 10, 20.
        list = list.OrderBy(v => v.points).ToList();
        attakRewardItems = new Dictionary<string, ArenaMoreAwardInfoItem>();
        foreach (var arenaAttackConfig in list)
        {
            if (m_AttackGrid == null) return;
            var go = m_AttackGrid.transform.Find(arenaAttackConfig.id).gameObject;
            var temp = go.GetComponent<ArenaMoreAwardInfoItem>();
            var temp1 = arenaAttackConfig;
            attakRewardItems.Add(arenaAttackConfig.id, temp);
            var isGetSucessful = ArenaMoreModel.Inst.GetAwardInfoOfAttackTimes.Contains(arenaAttackConfig.id);
            if (temp1 != null)
            {
                temp.InitPointsRewardItem(ArenaMoreModel.AwardType.attackAward, true, isGetSucessful,
                    temp1.id, temp1.points, temp1.rwardArr, (index) =>
                {
                    // The first argument 0 marks a challenge award, and index is the config id as
                    // a string, parsed to int. On success the id is recorded as claimed before
                    // that row's button is refreshed.
                    GameNetBase.getNet<ArenaMoreNet>().GetAward(0, int.Parse(index), new CallBack(() =>
                    {
                        CommonGetAwardView aview = this.GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), mContent, null);
                        ArenaMoreModel.Inst.GetAwardInfoOfAttackTimes.Add(index);
                        var arenaattackConfig = GameConfig.get<ArenaAttackConfig>(index);
                        aview.ShowAwards(arenaattackConfig.rwardArr, null);
                        (attakRewardItems[index]).RefreshBtn();
                    }));
                });
            }
        }
    }

    /// <summary>
    /// Re-initialises the existing points rows, finding each one by config key. Rows are
    /// reactivated and their claimed flag is read again from the model.
    /// </summary>
    private void UpdatePointsInfo()
    {
        var dic = GameConfig.getConfig("ArenaPointsConfig");
         
        foreach (var configData in dic)
        {
            if (m_PointsGrid == null) return;
            GameObject go = m_PointsGrid.transform.Find(configData.Key).gameObject;
            go.SetActive(true);
            var temp = go.GetComponent<ArenaMoreAwardInfoItem>();
            var temp1 = configData.Value as ArenaPointsConfig;
            var isGetSucessful = ArenaMoreModel.Inst.GetAwardInfoOfPoints.Contains(configData.Key);
            if (temp1 != null)
                temp.InitPointsRewardItem(ArenaMoreModel.AwardType.pointsAward, true, isGetSucessful,
                    temp1.id, temp1.points, temp1.rwardArr, (index) =>
                    {
                        // The first argument 1 marks a points award. The success path opens the
                        // common award view under Content, records the claim, and shows the
                        // config's rewards.
                        GameNetBase.getNet<ArenaMoreNet>().GetAward(1, int.Parse(index), new CallBack(() =>
                        {
                            CommonGetAwardView aview = this.GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), mContent, null);
                            var arenaattackConfig = GameConfig.get<ArenaPointsConfig>(index);
                            ArenaMoreModel.Inst.GetAwardInfoOfPoints.Add(index);
                            aview.ShowAwards(arenaattackConfig.rwardArr, null);
                            (pointsRewardItems[index]).RefreshBtn();
                        }));
                    });
        }
    }

    private void ShowPointsInfo()
    {
        // The grid is filled only once, so later calls to showContent only switch which grid is
        // visible and keep the existing rows.
        if(m_PointsGrid.transform.childCount > 0) return;
        Utils.clearChild(m_PointsGrid.transform);
        Utils.clearChildImmediate(m_PointsGrid.transform);
        var dic = GameConfig.getConfig("ArenaPointsConfig");
        pointsRewardItems = new Dictionary<string, ArenaMoreAwardInfoItem>();
        foreach (var configData in dic)
        {
            // Each config entry gets one clone of the template. The clone is named by the config
            // key so that UpdatePointsInfo can find it later with Find.
            GameObject go = NGUITools.AddChild(m_PointsGrid.gameObject, templeItem);
            go.SetActive(true);
            go.name = configData.Key;
            var temp = go.AddComponent<ArenaMoreAwardInfoItem>();
            var temp1 = configData.Value as ArenaPointsConfig;
            pointsRewardItems.Add(configData.Key, temp);
            var isGetSucessful = ArenaMoreModel.Inst.GetAwardInfoOfPoints.Contains(configData.Key);
            // Entries whose value is not an ArenaPointsConfig still get an empty row in the grid,
            // but that row is never initialised.
            if (temp1 != null)
                temp.InitPointsRewardItem(ArenaMoreModel.AwardType.pointsAward, true, isGetSucessful,
                    temp1.id, temp1.points, temp1.rwardArr, (index) =>
                    {
                        GameNetBase.getNet<ArenaMoreNet>().GetAward(1, int.Parse(index), new CallBack(() =>
                        {
                            CommonGetAwardView aview = this.GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), mContent, null);
                            ArenaMoreModel.Inst.GetAwardInfoOfPoints.Add(index);
                            var arenaattackConfig = GameConfig.get<ArenaPointsConfig>(index);
                            aview.ShowAwards(arenaattackConfig.rwardArr, null);
                            (pointsRewardItems[index]).RefreshBtn();
                        }));
                    });
        }
        // Lays out the newly added children once every row exists.
        m_PointsGrid.Reposition();
    }

    private void ShowAttackInfo()
    {
        // Same build-once guard as ShowPointsInfo. The challenge rows are cloned in ascending
        // points order, so the grid displays them in that order.
        if(m_AttackGrid.transform.childCount > 0) return;
        Utils.clearChild(m_AttackGrid.transform);
        Utils.clearChildImmediate(m_AttackGrid.transform);
        var dic = GameConfig.getConfig("ArenaAttackConfig");
        List<ArenaAttackConfig> list = new List<ArenaAttackConfig>();
        foreach (var configData in dic)
        {
            list.Add(configData.Value as ArenaAttackConfig);
        }
        list = list.OrderBy(v => v.points).ToList();
        attakRewardItems = new Dictionary<string, ArenaMoreAwardInfoItem>();
        foreach (var arenaAttackConfig in list)
        {
            GameObject go = NGUITools.AddChild(m_AttackGrid.gameObject, templeItem);
            go.SetActive(true);
            go.name = arenaAttackConfig.id;
            var temp = go.AddComponent<ArenaMoreAwardInfoItem>();
            var temp1 = arenaAttackConfig;
            attakRewardItems.Add(arenaAttackConfig.id, temp);
            var isGetSucessful = ArenaMoreModel.Inst.GetAwardInfoOfAttackTimes.Contains(arenaAttackConfig.id);
            if (temp1 != null)
            {
                temp.InitPointsRewardItem(ArenaMoreModel.AwardType.attackAward, true, isGetSucessful,
                    temp1.id, temp1.points, temp1.rwardArr, (index) =>
                {
                    // A claim sends type 0 with the parsed id. The callback looks the row up in
                    // attakRewardItems by the same id string it was added under.
                    GameNetBase.getNet<ArenaMoreNet>().GetAward(0, int.Parse(index), new CallBack(() =>
                    {
                        CommonGetAwardView aview = this.GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), mContent, null);
                        ArenaMoreModel.Inst.GetAwardInfoOfAttackTimes.Add(index);
                        var arenaattackConfig = GameConfig.get<ArenaAttackConfig>(index);
                        aview.ShowAwards(arenaattackConfig.rwardArr, null);
                        (attakRewardItems[index]).RefreshBtn();
                    }));
                });
            }
        }
        // Lays out the challenge rows after they have all been added.
        m_AttackGrid.Reposition();
    }

  

    /// <summary>
    /// Each award row is read as [type, id, amount]. The type code picks which currency, experience
    /// or bag item receives the amount; for example, a row of [1, id, 3] adds 3 of that item to the
    /// bag. Unmatched type codes are ignored.
    /// </summary>
    private void AddItemToBag(int[][] _award)
    {
        for (int i = 0, count = _award.Length; i < count; ++i)
        {
            int _ty = _award[i][0];
            // The id is only used by the bag item branch, where it is passed as a string.
            string _id = _award[i][1].ToString();
            if (3 == _ty)
            {
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, _award[i][2]);
            }
            else if (4 == _ty)
            {
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, _award[i][2]);
            }
            else if (5 == _ty)
            {
                UserInfoModel.inst.AddExp(_award[i][2], true);
            }
            else if (10 == _ty)
            {
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.starSoul, _award[i][2]);
            }
            else if (7 == _ty)
            {
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinArena, _award[i][2]);
            }
            else if (8 == _ty)
            {
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinAthena, _award[i][2]);
            }
            else if (1 == _ty)
            {
                BagModel.inst.AddItem(_id, _award[i][2]);
            }
            else if (15 == _ty)
            {
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.CoinArenaMore, _award[i][2]);
            }
        }
    }

    /// <summary>
    /// 5点刷新跨天
    /// </summary>
    private void CheckUpdateTime()
    {
    
        //时间
        DateTime now = STime.getNowDateTime(0);

        long unix = STime.getNowUnixTime();

        // Fires from 05:00:05 to 05:00:59. The current Unix time minus 10000 must also be greater
        // than the model's startTime, parsed as a long.
        if (now.Hour == 5 && now.Minute == 0 && now.Second >= 5 && unix - 10000 > Utils.StrToLong(ArenaMoreModel.Inst.startTime))
        {
            // Set before the dialog is dispatched, so Update will not raise the prompt again on
            // the following frames in that minute.
            mIsUpdate = true;
            string tip = "";
            // The tip text depends on which tab is showing when the prompt fires.
            if(currentPageType == PageType.attckType)
                tip = Lang.get("ScriptLang_133");
            else
                tip = Lang.get("ScriptLang_134");
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                content = tip,
                btns = Lang.get("sure"),
                callback = (type, args) =>
                {
                    //刷新数据，刷新领取状态
                    GameNetBase.getNet<ArenaMoreNet>().GetArenaMoreInfo(new CallBack(() =>
                    {
                        if (currentPageType == PageType.attckType)
                        {
                            foreach (var attakReward in attakRewardItems)
                            {
                                var isGetSucessful =
                                    ArenaMoreModel.Inst.GetAwardInfoOfAttackTimes.Contains(attakReward.Key);

                                attakReward.Value.RefreshItem(ArenaMoreModel.AwardType.attackAward, true,
                                    isGetSucessful);
                            }
                        }
                        else
                        {
                            foreach (var attakReward in pointsRewardItems)
                            {
                                var isGetSucessful =
                                    ArenaMoreModel.Inst.GetAwardInfoOfPoints.Contains(attakReward.Key);

                                attakReward.Value.RefreshItem(ArenaMoreModel.AwardType.pointsAward, true,
                                    isGetSucessful);
                            }
                        }
                        // Puts the scroll view back at the top after the rows have been refreshed.
                        m_ScrowView.ResetPosition();
                    }));
                }
            });

        }
      
    }


    /// <summary>
    /// Reapplies the claimed state to every row of the visible tab using only model data, with no
    /// network request.
    /// </summary>
    public void RefreshAwards()
    {
        if (currentPageType == PageType.attckType)
        {
            foreach (var attakReward in attakRewardItems)
            {
                var isGetSucessful =
                    ArenaMoreModel.Inst.GetAwardInfoOfAttackTimes.Contains(attakReward.Key);

                attakReward.Value.RefreshItem(ArenaMoreModel.AwardType.attackAward, true,
                    isGetSucessful);
            }
        }
        else
        {
            foreach (var attakReward in pointsRewardItems)
            {
                var isGetSucessful =
                    ArenaMoreModel.Inst.GetAwardInfoOfPoints.Contains(attakReward.Key);

                attakReward.Value.RefreshItem(ArenaMoreModel.AwardType.pointsAward, true,
                    isGetSucessful);
            }
        }
    }
}
