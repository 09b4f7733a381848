/*
 * Shows a two-tab ranking window: a real-time list read from GalaxyBattleModel at start, and a
 * weekly list fetched through RankNet the first time its tab opens. Each tab has a FUIScrollView
 * whose Init and UpdateItem events build or refill one row per data index. ChangeBtnState keeps
 * one tab highlighted with its panel visible. After the weekly list first arrives, a repeating
 * timer refetches it when it fires on a Monday, until the view is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GalaxyBattleRankView : BaseViewWidgets 
{
    Transform mTrans;

    Transform mContent;
    FUILabel mTittle;
    FUILabel mWeekRankRefreshTips;
    FUILabel mMyrank;

    FUIButton mRealRankBtn;
    FUILabel mRealNormalLabel;
    FUILabel mRealSelectLabel;

    FUIButton mWeekRankBtn;
    FUILabel mWeekNormalLabel;
    FUILabel mWeekSelectLabel;

    FUIScrollView mReakScroll;
    FUIScrollView mWeekScroll;
    Transform mRealItem;
    Transform mWeekItem;

    FUIButton mRankAwardBtn;
    FUILabel mRankAwardLabel;

    FUIButton mCloseBtn;

    /// <summary>
    /// The highlighted tab transform; null until the first selection, so ChangeBtnState has no
    /// previous tab to restore then.
    /// </summary>
    Transform mLastSelectTab;
    GameObject mLaseShowPanel;

    List<GalaxyRealRankData> mRealData = new List<GalaxyRealRankData>();
    List<GalaxyWeekRankData> mWeekData = new List<GalaxyWeekRankData>();
    List<GalaxyRankConfig> mRankConList = new List<GalaxyRankConfig>();

    /// <summary>
    /// Cached rank text per list; an empty string means not computed yet, so GetMyRank scans the
    /// list on its next call.
    /// </summary>
    string mMyWeekRank = "";
    string mMyRealRank = "";

    /// <summary>
    /// Set once the weekly list has been loaded, so later week-tab clicks reuse it instead of
    /// sending another request.
    /// </summary>
    bool mIsWeekClick = false;
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mContent = mTrans.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mWeekRankRefreshTips = mContent.Find("tips").GetComponent<FUILabel>();
        mMyrank = mContent.Find("myRank").GetComponent<FUILabel>();
        mRealRankBtn = mContent.Find("tab/realRank").GetComponent<FUIButton>();
        mRealNormalLabel = mContent.Find("tab/realRank/normalBg/label").GetComponent<FUILabel>();
        mRealSelectLabel = mContent.Find("tab/realRank/selectBg/label").GetComponent<FUILabel>();
        mWeekRankBtn = mContent.Find("tab/weekRank").GetComponent<FUIButton>();
        mWeekNormalLabel = mContent.Find("tab/weekRank/normalBg/label").GetComponent<FUILabel>();
        mWeekSelectLabel = mContent.Find("tab/weekRank/selectBg/label").GetComponent<FUILabel>();
        mReakScroll = mContent.Find("panelRoot/realScrollRoot/scroll").GetComponent<FUIScrollView>();
        mWeekScroll = mContent.Find("panelRoot/weekScrollRoot/scroll").GetComponent<FUIScrollView>();
        mRealItem = mContent.Find("itemRoot/realItem");
        mWeekItem = mContent.Find("itemRoot/weekItem");
        mRankAwardBtn = mContent.Find("box").GetComponent<FUIButton>();
        mRankAwardLabel = mContent.Find("box/label").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
    }
    protected override void Start()
    {
        base.Start();
        InitData();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Cancels the pending weekly refresh so MondayFiveClockUpdate is not left scheduled for
        // this view.
        SetTimeout.remove(MondayFiveClockUpdate);
    }

    void InitData()
    {
        mRealData = GalaxyBattleModel.inst.GalaxyRealRankList;
        
        mRealRankBtn.OnClickCallback = OnRealClick;
        mWeekRankBtn.OnClickCallback = OnWeekClick;
        mRankAwardBtn.OnClickCallback = OnRankAwardClick;
        mCloseBtn.OnClickCallback = OnCloseClick;
        mReakScroll.AddEvent(eFUIScrollViewEvent.Init, OnRealInitItem);
        mReakScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnRealUpdateItem);
        mWeekScroll.AddEvent(eFUIScrollViewEvent.Init, OnWeekInitItem);
        mWeekScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnWeekUpdateItem);

        mWeekScroll.gameObject.SetActive(false);//周榜默认是未选择状态
        // The config values are copied into a list so CanGetAward can walk them by index, in the
        // dictionary's enumeration order.
        Dictionary<string, ConfigData> dic = GameConfig.getConfig<GalaxyRankConfig>();
        GalaxyRankConfig[] conlist = new GalaxyRankConfig[dic.Count];
        dic.Values.CopyTo(conlist, 0);
        mRankConList = new List<GalaxyRankConfig>(conlist);

        mTittle.setText(Lang.get("galaxtRankTittle"));
        mWeekRankRefreshTips.setText(Lang.get("galaxtWeekRankRefreshTips"));
        string tittle = Lang.get("galaxtRealRankTittle");
        mRealNormalLabel.setText(tittle);
        mRealSelectLabel.setText(tittle);
        tittle = Lang.get("galaxtWeekRankTittle");
        mWeekNormalLabel.setText(tittle);
        mWeekSelectLabel.setText(tittle);
        mRankAwardLabel.setText(Lang.get("galaxtAwardLabel"));
        // This first selection passes ChangeBtnState because mLastSelectTab is still null, so the
        // real tab opens by default and its scroll is filled.
        OnRealClick(mRealRankBtn.gameObject);
    }

    /// <summary>
    /// Returns the player's 1-based position in the chosen list, matched by UserInfoModel.inst.Uid,
    /// or the "galaxy_NotInRank" text; a uid at index 2 yields "3". The result is stored in
    /// mMyWeekRank or mMyRealRank and returned directly on later calls without rescanning.
    /// </summary>
    string GetMyRank(bool isweek)
    {
       string uid = UserInfoModel.inst.Uid;
        if (isweek)
        {
            if (!string.IsNullOrEmpty(mMyWeekRank))
                return mMyWeekRank;
            for (int i = 0; i < mWeekData.Count; i++)
            {
                if (mWeekData[i].uid == uid)
                {
                    mMyWeekRank = (i + 1).ToString();
                    return mMyWeekRank;
                }
            }
            mMyWeekRank = Lang.get("galaxy_NotInRank");
            return mMyWeekRank;
        }
        else
        {
            if (!string.IsNullOrEmpty(mMyRealRank))
                return mMyRealRank;
            for (int i = 0; i < mRealData.Count; i++)
            {
                if (mRealData[i].uid == uid)
                {
                    mMyRealRank = (i + 1).ToString();
                    return mMyRealRank;
                }
            }
            mMyRealRank = Lang.get("galaxy_NotInRank");
            return mMyRealRank;
        }
    }

    void OnRealClick(GameObject go)
    {
        // Clicking the already selected tab returns here, so nothing is reloaded or relabelled.
        if (!ChangeBtnState(go.transform, mReakScroll.gameObject))
            return;
        mWeekRankRefreshTips.gameObject.SetActive(false);   
        // The scroll is loaded only while it has no children; later visits reuse the rows already
        // built.
        if (mReakScroll.transform.childCount == 0)
        {
            mReakScroll.reLoad(mRealData.Count);
        }

        string rank = GetMyRank(false);
        mMyrank.setText(Lang.get("galaxy_MyRank") + rank);
    }
    void OnWeekClick(GameObject go)
    {
        if (!ChangeBtnState(go.transform, mWeekScroll.gameObject))
            return;
        //更新周榜描述
        mWeekRankRefreshTips.gameObject.SetActive(true);
        // A request is sent only while the week scroll is empty and no weekly list has been
        // loaded; otherwise the rank is shown straight away.
        if (mWeekScroll.transform.childCount == 0 && !mIsWeekClick)
        {
            CallBack cb = delegate()
            {
                // The response can arrive after the view is destroyed; Unity's null check on this
                // stops the callback from touching destroyed components.
                if (!this)
                    return;
                SetTimeoutFunc(); 
                mIsWeekClick = true;
                mWeekData = GalaxyBattleModel.inst.GalaxyWeekRankList;
                mWeekScroll.reLoad(mWeekData.Count);
                string rank2 = GetMyRank(true);
                // The player may have gone back to the real tab while waiting, so the label is
                // overwritten only if the week tab is still selected.
                if (mLastSelectTab == mWeekRankBtn.transform)
                    mMyrank.setText(Lang.get("galaxy_MyRank") + rank2);
            };
            GameNetBase.getNet<RankNet>().GetGalaxyWeekRank(cb);
        }
        else
        {
            string rank = GetMyRank(true);
            mMyrank.setText(Lang.get("galaxy_MyRank") + rank);
        }
    }

    /// <summary>
    /// Removes the earlier MondayFiveClockUpdate entry before adding a new one, with a delay of
    /// GameUtils.GetNextDaySeconds(5) plus 2 seconds, so repeated calls replace the schedule.
    /// </summary>
    void SetTimeoutFunc()
    {
       SetTimeout.remove(MondayFiveClockUpdate);
       float randTime = GameUtils.GetNextDaySeconds(5) + 2;
       SetTimeout.add(randTime, MondayFiveClockUpdate, true);
      
    }

    void MondayFiveClockUpdate()
    {
        if (!this)
           return;
            
        // On any day other than Monday, by STime.getNowDateTime(0), the check only reschedules
        // itself, so the weekly list is refetched only from a Monday firing.
        if (STime.getNowDateTime(0).DayOfWeek != DayOfWeek.Monday)
        {
            SetTimeoutFunc();
            return;
        }
        //拿周排行
        CallBack cb = delegate()
        {
            if (!this)
                return;
            SetTimeoutFunc();
            // Existing week rows are removed before reLoad is called with the new count.
            Utils.clearChild(mWeekScroll.transform);
            mIsWeekClick = true;
            mWeekData = GalaxyBattleModel.inst.GalaxyWeekRankList;
            mWeekScroll.reLoad(mWeekData.Count);
        };
        GameNetBase.getNet<RankNet>().GetGalaxyWeekRank(cb);
    }

    /// <summary>
    /// Highlights go, shows panel, restores the previous tab's normal background and hides the
    /// previous panel, then records both. Returns false with no change when go is already selected,
    /// which callers use to skip reloading.
    /// </summary>
    bool ChangeBtnState(Transform go, GameObject panel)
    {
        if (mLastSelectTab != null && mLastSelectTab == go)
            return false;
        panel.SetActive(true);
        go.Find("normalBg").gameObject.SetActive(false);
        go.Find("selectBg").gameObject.SetActive(true);
        if (mLastSelectTab != null)
        {
            mLastSelectTab.Find("normalBg").gameObject.SetActive(true);
            mLastSelectTab.Find("selectBg").gameObject.SetActive(false);
        }
        if (mLaseShowPanel != null)
            mLaseShowPanel.SetActive(false);
        mLastSelectTab = go;
        mLaseShowPanel = panel;
        return true;
    }
    void OnCloseClick(GameObject go)
    {
        Close();
    }
    void OnRankAwardClick(GameObject go)
    {
        // Opens the award window as a child of mContent with its weekly tab preselected.
        GalaxyRankAwardView view = RootView.GetWidgets<GalaxyRankAwardView>(RootView.ViewInfo.DicGet("GalaxyRankAwardView"), mContent);
        view.SetData(GalaxyRankAwardType.weekRank);
    }

    /// <summary>
    /// The scroll passes the row index in args[0] when a row must be created; the new object is
    /// stored in nodeList so UpdateItem can later hand it back for reuse.
    /// </summary>
    void OnRealInitItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mRealData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject go = InitRealItem(mRealData[index], true, null);
        mReakScroll.nodeList[index] = go;
    }
    /// <summary>
    /// Here args[1] is an existing row object, which is refilled with the data at the index instead
    /// of being recreated.
    /// </summary>
    void OnRealUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mRealData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject go = (GameObject)args[1];
        InitRealItem(mRealData[index], false, go);
    }
    void OnWeekInitItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mWeekData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject go = InitWeekItem(mWeekData[index], true,null);
        mWeekScroll.nodeList[index] = go;
    }

    void OnWeekUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mWeekData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject go = (GameObject)args[1];
        InitWeekItem(mWeekData[index], false, go);
    }

    /// <summary>
    /// With isnew a row is cloned from the mRealItem template under the real scroll and activated;
    /// otherwise the component is read from the reused obj. The row also gets the reward tier for
    /// its rank, which may be null.
    /// </summary>
    GameObject InitRealItem(GalaxyRealRankData data, bool isnew, GameObject obj)
    {
        GalaxyRealRankItemView rankItemView = null;
        if (isnew)
        {
            rankItemView = GetWidgets<GalaxyRealRankItemView>(mRealItem, mReakScroll.transform);
            rankItemView.gameObject.SetActive(true);
        }
        else
            rankItemView = obj.GetComponent<GalaxyRealRankItemView>();
        GalaxyRankConfig config =CanGetAward(data.rank);
        rankItemView.SetData(data, config);
        return rankItemView.gameObject;
    }
    GameObject InitWeekItem(GalaxyWeekRankData data, bool isnew, GameObject obj)
    {
        GalaxyWeekRankItemView weekItemView = null; 
        if (isnew)
        {
            weekItemView = GetWidgets<GalaxyWeekRankItemView>(mWeekItem, mWeekScroll.transform);
            weekItemView.gameObject.SetActive(true);
        }
        else
            weekItemView = obj.GetComponent<GalaxyWeekRankItemView>();
        weekItemView.SetData(data);
        return weekItemView.gameObject;
    }
    /// <summary>
    /// Returns the first config whose inclusive range min..max holds rank, or null; with tiers 1–1,
    /// 2–3 and 4–10, rank 3 gets the 2–3 tier and rank 11 gets null. Where ranges overlap, list
    /// order decides.
    /// </summary>
    GalaxyRankConfig CanGetAward(int rank)
    {
        int count = mRankConList.Count;
        GalaxyRankConfig con = null;
        for (int i = 0; i < count; i++)
        {
            con = mRankConList[i];
            if (con.min <= rank && rank <= con.max)
                return con;
        }
        return null;
    }
}
