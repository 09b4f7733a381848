/*
 * Shows a two-tab honour-war ranking window: a daily-point tab listing the player's own group, and
 * a total-point tab split into eight group buttons whose lists are fetched from the server the
 * first time each is picked. Both tabs clone one shared rank item template, and each has its own
 * scroll view that fills rows through Init and UpdateItem callbacks reading the list currently
 * held for that tab. Tab and group switches go through ChangeBtnState and ChangeGroupState, which
 * swap highlight backgrounds and remember the last choice, so clicking the current selection again
 * does nothing. The footer's own-rank and own-point labels are rewritten for whichever tab or
 * group is showing.
 */
using UnityEngine;
using System.Collections.Generic;

public class HonourWarRankView : BaseViewWidgets
{

    Transform mContent;
    FUIButton mCloseBtn;
    FUILabel mTittle;

    FUIButton mPointRankBtn;
    FUILabel mPointRankNormal;
    FUILabel mPointRankSelect;
    FUIButton mDailyRankBtn;
    FUILabel mDailyRankNormal;
    FUILabel mDailyRankSelect;

    GameObject mRankItem;

    GameObject mPointRoot;
    FUIScrollView mPointScroll;

    GameObject mDailRoot;
    FUIScrollView mDailyScroll;

    FUILabel mMyRankLabel;
    FUILabel mMyRank;
    FUILabel mMyPointLabel;
    FUILabel mMyPoint;

    GameObject mPointGroupRoot;
    UIGrid mPointGroupGrid;
    GameObject mGroupItem;

    HonourWarModel mModel;
    /// <summary>
    /// Rows for the total-point scroll view; replaced with the model's list for the selected group
    /// before each reLoad.
    /// </summary>
    List<HonourWarRankInfo> mCurPointGroupData = new List<HonourWarRankInfo>();
    /// <summary>
    /// Rows for the daily scroll view, taken from the model's list for the player's group.
    /// </summary>
    List<HonourWarRankInfo> mMyGroupDailyRankData = new List<HonourWarRankInfo>();

    /// <summary>
    /// Last chosen tab button; ChangeBtnState compares against it to ignore repeat clicks and to
    /// restore its normal background.
    /// </summary>
    Transform mLastSelectTab;
    /// <summary>
    /// Panel revealed by the last tab choice, hidden when another tab is picked.
    /// </summary>
    GameObject mLaseShowPanel;

    /// <summary>
    /// Only slot 1 (the daily tab) is read or set here; once true, returning to the daily tab keeps
    /// the rows already loaded.
    /// </summary>
    bool[] mHasTabGetData = new bool[2];
    /// <summary>
    /// One flag per group button, indexed by group number minus one, set when a request for that
    /// group returns so each group is requested once.
    /// </summary>
    bool[] mHasGroupGetData = new bool[8];
    /// <summary>
    /// One-based group number; ChangeGroupState parses it from the clicked button's name, so button
    /// "3" gives 3 and flag slot 2.
    /// </summary>
    int mCurGroupIndex = 1;
    Transform mLastSelectGroup;

    /// <summary>
    /// Every widget is looked up by a fixed child path, so renaming a node in the prefab makes its
    /// Find return null and the chained call throw. Scroll callbacks are registered here so they
    /// exist before any reLoad can fire them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mPointRankBtn = mContent.Find("tab/pointRank").GetComponent<FUIButton>();
        mPointRankNormal = mContent.Find("tab/pointRank/normalBg/label").GetComponent<FUILabel>();
        mPointRankSelect = mContent.Find("tab/pointRank/selectBg/label").GetComponent<FUILabel>();
        mDailyRankBtn = mContent.Find("tab/dailyRank").GetComponent<FUIButton>();
        mDailyRankNormal = mContent.Find("tab/dailyRank/normalBg/label").GetComponent<FUILabel>();
        mDailyRankSelect = mContent.Find("tab/dailyRank/selectBg/label").GetComponent<FUILabel>();

        mRankItem = mContent.Find("itemRoot/rankItem").gameObject;

        mPointRoot = mContent.Find("scrollRoot/pointRoot").gameObject;
        mPointScroll = mContent.Find("scrollRoot/pointRoot/scroll").GetComponent<FUIScrollView>();

        mDailRoot = mContent.Find("scrollRoot/dailyRoot").gameObject;
        mDailyScroll = mContent.Find("scrollRoot/dailyRoot/scroll").GetComponent<FUIScrollView>();

        mMyRankLabel = mContent.Find("tips/myRank").GetComponent<FUILabel>();
        mMyRank = mContent.Find("tips/myRank/rank").GetComponent<FUILabel>();
        mMyPointLabel = mContent.Find("tips/myPoint").GetComponent<FUILabel>();
        mMyPoint = mContent.Find("tips/myPoint/point").GetComponent<FUILabel>();

        mPointGroupRoot = mContent.Find("tips/pointGroup").gameObject;
        mPointGroupGrid = mContent.Find("tips/pointGroup/grid").GetComponent<UIGrid>();
        mGroupItem = mContent.Find("tips/pointGroup/groupItem").gameObject;

        mPointScroll.AddEvent(eFUIScrollViewEvent.Init, OnPointInit);
        mPointScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnPointUpdate);

        mDailyScroll.AddEvent(eFUIScrollViewEvent.Init, OnDailyInit);
        mDailyScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnDailyUpdate);

        mModel = HonourWarModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = OnCloseClick;
        mPointRankBtn.OnClickCallback = OnPointRankClick;
        mDailyRankBtn.OnClickCallback = OnDailyRankClick;
    }

    protected override void OnShow()
    {
        base.OnShow();
        InitLabel();
        InitData();
    }

    private void InitLabel()
    {
        mPointRankNormal.setText(Lang.get("HonourWar_pointRankLabel"));
        mPointRankSelect.setText(Lang.get("HonourWar_pointRankLabel"));
        mDailyRankNormal.setText(Lang.get("HonourWar_dailyRankLabel"));
        mDailyRankSelect.setText(Lang.get("HonourWar_dailyRankLabel"));
        mMyRankLabel.setText(Lang.get("rank_MyRank"));
        mMyPointLabel.setText(Lang.get("ArenaMore_tips8"));
    }

    /// <summary>
    /// Refreshes the footer and daily rows from the model, then opens the daily tab. On first show
    /// the point panel is recorded as the last shown panel, so ChangeBtnState hides it when it
    /// reveals the daily panel.
    /// </summary>
    private void InitData()
    {
        SetRankAndPoint(mModel.MyTodayPointRank, mModel.MyTodayPoint);
        mMyGroupDailyRankData = mModel.MyGroupDailyRankData;
        if (mLaseShowPanel == null)
            mLaseShowPanel = mPointRoot;
        // If the daily tab is already the last chosen tab, ChangeBtnState returns false and the
        // rest of OnDailyRankClick is skipped.
        OnDailyRankClick(mDailyRankBtn.gameObject);
    }

    #region 总积分滚动列表
    /// <summary>
    /// Called by the scroll view when it creates a slot; args[0] is the slot index. The new row is
    /// stored in nodeList so later UpdateItem calls hand it back for reuse; an index past the list
    /// logs an error and leaves the slot empty.
    /// </summary>
    void OnPointInit(params object[] args)
    {
        int index = (int)args[0];

        if (index >= mCurPointGroupData.Count)
        {
            Log.error("item错误");
            return;
        }
        HonourWarRankInfo rankData = mCurPointGroupData[index];
        GameObject obj = InitPointRankItem(rankData);
        mPointScroll.nodeList[index] = obj;
    }


    /// <summary>
    /// Called when the scroll view recycles a slot; args[1] is the existing row object, refilled in
    /// place instead of cloning a new one.
    /// </summary>
    void OnPointUpdate(params object[] args)
    {
        int index = (int)args[0];

        if (index >= mCurPointGroupData.Count)
        {
            Log.error("item错误");
            return;
        }

        GameObject updateObj = args[1] as GameObject;
        HonourWarRankInfo data = mCurPointGroupData[index];

        InitPointRankItem(data, updateObj);
    }


    /// <summary>
    /// With no row given, clones the template under the point scroll view; the clone is activated
    /// because the template may be hidden. Fills medal, rank, icon, level, name, total points and
    /// server name.
    /// </summary>
    GameObject InitPointRankItem(HonourWarRankInfo data, GameObject obj = null)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mPointScroll.gameObject, mRankItem);
        obj.gameObject.SetActive(true);

        Transform trans = obj.transform;
        UISprite medal = trans.Find("medal").GetComponent<UISprite>();
        SetMedal(medal, data.rank);
        trans.Find("rank").GetComponent<FUILabel>().setText(data.rank.ToString());
        trans.Find("iconBg/icon").GetComponent<FUITexture>().load(data.icon);
        trans.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv.ToString());
        trans.Find("roleName").GetComponent<FUILabel>().setText(data.userName);
        trans.Find("pointLabel").GetComponent<FUILabel>().setText(Lang.get("HonourWar_allPointLabel"));
        trans.Find("pointLabel/point").GetComponent<FUILabel>().setText(data.point.ToString());
        trans.Find("server").GetComponent<FUILabel>().setText(Lang.get("HonourWar_serverName"));
        trans.Find("server/name").GetComponent<FUILabel>().setText(data.serverName);
        return obj;
    }
    #endregion

    #region 每日积分滚动列表

    void OnDailyInit(params object[] args)
    {
        int index = (int)args[0];

        if (index >= mMyGroupDailyRankData.Count)
        {
            Log.error("item错误");
            return;
        }
        HonourWarRankInfo rankData = mMyGroupDailyRankData[index];
        GameObject obj = InitDailyRankItem(rankData);
        mDailyScroll.nodeList[index] = obj;
    }

    void OnDailyUpdate(params object[] args)
    {
        int index = (int)args[0];

        if (index >= mMyGroupDailyRankData.Count)
        {
            Log.error("item错误");
            return;
        }

        GameObject updateObj = args[1] as GameObject;
        HonourWarRankInfo data = mMyGroupDailyRankData[index];

        InitDailyRankItem(data, updateObj);
    }

    /// <summary>
    /// Same fill as InitPointRankItem, but parents new rows under the daily scroll view and labels
    /// the points as daily points.
    /// </summary>
    GameObject InitDailyRankItem(HonourWarRankInfo data,GameObject obj = null)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mDailyScroll.gameObject, mRankItem);
        obj.gameObject.SetActive(true);

        Transform trans = obj.transform;
        UISprite medal = trans.Find("medal").GetComponent<UISprite>();
        SetMedal(medal, data.rank);
        trans.Find("rank").GetComponent<FUILabel>().setText(data.rank.ToString());
        trans.Find("iconBg/icon").GetComponent<FUITexture>().load(data.icon);
        trans.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv.ToString());
        trans.Find("roleName").GetComponent<FUILabel>().setText(data.userName);
        trans.Find("pointLabel").GetComponent<FUILabel>().setText(Lang.get("HonourWar_dailyPointLabel"));
        trans.Find("pointLabel/point").GetComponent<FUILabel>().setText(data.point.ToString());
        trans.Find("server").GetComponent<FUILabel>().setText(Lang.get("HonourWar_serverName"));
        trans.Find("server/name").GetComponent<FUILabel>().setText(data.serverName);
        return obj;
    }
    #endregion

    /// <summary>
    /// Ranks 1, 2 and 3 get gold, silver and bronze sprites; any other rank, including 0 or
    /// negative, hides the medal.
    /// </summary>
    private void SetMedal(UISprite medal, int rank)
    {
        medal.gameObject.SetActive(true);
        if (rank == 1)
        {
            medal.spriteName = "medal_gold";
            SetMedalSprite(medal);
        }
        else if (rank == 2)
        {
            medal.spriteName = "medal_silver";
            SetMedalSprite(medal);
        }
        else if (rank == 3)
        {
            medal.spriteName = "medal_bronze";
            SetMedalSprite(medal);
        }
        else
            medal.gameObject.SetActive(false);
    }

    /// <summary>
    /// Snaps to the sprite's native size, then scales it to a height of 75 keeping the aspect
    /// ratio: a 60×50 sprite becomes 60/50×75 = 90 wide. Dividing by 1f makes the ratio a float so
    /// it isn't cut to a whole number; the final width is truncated by the int cast.
    /// </summary>
    private void SetMedalSprite(UISprite medal)
    {
        medal.MakePixelPerfect();
        int getH = 75;
        float W = medal.width / 1f / medal.height * getH;
        medal.height = getH;
        medal.width = (int)W;
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Shows the point panel and the group bar. The eight group buttons are built only when the
    /// grid is empty; the player's own group is then selected through OnGroupBtnClick, which loads
    /// its rows. Later visits keep the group chosen before.
    /// </summary>
    private void OnPointRankClick(GameObject go)
    {
        if (!ChangeBtnState(go.transform, mPointRoot)) return;
        // Stops when the current group number is larger than the number of flag slots.
        if (mHasGroupGetData.Length < mCurGroupIndex) return;

        mPointGroupRoot.SetActive(true);

        if (mPointGroupGrid.transform.childCount == 0)
        {
            InitGroupItem();
            mCurGroupIndex = mModel.myGroup;
            // myGroup is treated as one-based, so group 1 clicks the first grid child;
            // ChangeGroupState then sets the same number again from that button's name.
            OnGroupBtnClick(mPointGroupGrid.transform.GetChild(mCurGroupIndex - 1).gameObject);
        }

        SetRankAndPoint(mModel.MyPointRank, mModel.myIntegral);
        mTittle.setText(Lang.get("HonourWar_rankLabel"));
    }

    /// <summary>
    /// Shows the daily panel, loads its rows once, and hides the group bar, which belongs only to
    /// the total-point tab.
    /// </summary>
    private void OnDailyRankClick(GameObject go)
    {
        if (!ChangeBtnState(go.transform, mDailRoot)) return;

        if (!mHasTabGetData[1])
        {
            mMyGroupDailyRankData = mModel.MyGroupDailyRankData;
            mDailyScroll.reLoad(mMyGroupDailyRankData.Count);
            mHasTabGetData[1] = true;
        }
        SetRankAndPoint(mModel.MyTodayPointRank, mModel.MyTodayPoint);
        mTittle.setText(Lang.get("HonourWar_dailyRankLabel"));

        mPointGroupRoot.SetActive(false);
    }

    /// <summary>
    /// For a group not yet loaded, sends a total-point rank request for that group and fills the
    /// list in the callback; otherwise reads the model's stored list at once. cleanAll before
    /// reLoad removes the previous group's rows.
    /// </summary>
    private void OnGroupBtnClick(GameObject go)
    {
        if (!ChangeGroupState(go.transform)) return;

        // The callback uses the group index taken when the request was sent. If the player picks
        // another group first, the reply only marks the requested group as loaded.
        if (!mHasGroupGetData[mCurGroupIndex - 1]) //重新获取数据
        {
            int requestIndex = mCurGroupIndex;
            GameNetBase.getNet<HonourWarNet>().GetRankInfo(HonourRankType.AllPointRank, 1, 50, mCurGroupIndex, (o) =>
            {
                // Checked against the model's array length so the flag write and the list lookup
                // below stay in range.
                if (requestIndex < 1 || requestIndex > mModel.PointGroupRankData.Length)
                    return;
                mHasGroupGetData[requestIndex - 1] = true;
                if (requestIndex != mCurGroupIndex)
                    return;
                mCurPointGroupData = mModel.PointGroupRankData[mCurGroupIndex - 1];
                mPointScroll.cleanAll();
                mPointScroll.reLoad(mCurPointGroupData.Count);

                SetRankAndPoint(mModel.MyPointRank, mModel.myIntegral);
            });
        }
        else
        {
            // Same range check as the callback, here for a group whose data is already held.
            if (mCurGroupIndex < 1 || mCurGroupIndex > mModel.PointGroupRankData.Length)
                return;
            mCurPointGroupData = mModel.PointGroupRankData[mCurGroupIndex - 1];
            mPointScroll.cleanAll();
            mPointScroll.reLoad(mCurPointGroupData.Count);
            SetRankAndPoint(mModel.MyPointRank, mModel.myIntegral);
        }
    }

    /// <summary>
    /// Returns false when the given tab is already chosen. Otherwise shows the new panel, swaps the
    /// highlight from the previous tab to this one, hides the previously shown panel and records
    /// both.
    /// </summary>
    private bool ChangeBtnState(Transform go, GameObject panel)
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
        if(mLaseShowPanel != null)
            mLaseShowPanel.SetActive(false);

        mLastSelectTab = go;
        mLaseShowPanel = panel;
        return true;
    }

    /// <summary>
    /// Builds eight group buttons named "1" to "8"; that name is what ChangeGroupState parses into
    /// the group number, and the label key ends with the same number. Reposition lays the new
    /// children out in the grid.
    /// </summary>
    private void InitGroupItem()
    {
        for (int i = 0; i < 8; i++)
        {
            GameObject eventBox = NGUITools.AddChild(mPointGroupGrid.gameObject, mGroupItem);
            eventBox.SetActive(true);
            eventBox.name = (i + 1).ToString();
            eventBox.transform.Find("name").GetComponent<FUILabel>().setText(Lang.get("HonourWar_group" + (i + 1) ));
            eventBox.GetComponent<FUIButton>().OnClickCallback = OnGroupBtnClick;
        }
        mPointGroupGrid.Reposition();
    }

    /// <summary>
    /// Returns false for the already chosen group; otherwise moves the highlight to this button and
    /// takes the group number from its name.
    /// </summary>
    private bool ChangeGroupState(Transform go)
    {
        if (mLastSelectGroup != null && mLastSelectGroup == go)
            return false;

        go.Find("normal").gameObject.SetActive(false);
        go.Find("select").gameObject.SetActive(true);

        if (mLastSelectGroup != null)
        {
            mLastSelectGroup.Find("normal").gameObject.SetActive(true);
            mLastSelectGroup.Find("select").gameObject.SetActive(false);
        }

        mCurGroupIndex = Utils.StrToInt(go.name);
        mLastSelectGroup = go;
        return true;
    }

    /// <summary>
    /// A rank of 0 shows the not-on-rank text instead of a number; the point value is printed as
    /// is.
    /// </summary>
    private void SetRankAndPoint(int rank, int point)
    {
        if (rank == 0)
            mMyRank.setText(Lang.get("Question_notOnRank"));
        else
            mMyRank.setText(rank.ToString());
        mMyPoint.setText(point.ToString());
    }
}
