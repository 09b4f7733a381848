/*
 * Shows three tabbed lists for the honour war points event: reward tiers by points rank, the
 * previous rank list with an optional claim panel for the player's own reward, and the final-stage
 * rewards. Awake caches the hierarchy and hooks each scroll view's Init and UpdateItem events,
 * Start wires the buttons, and OnShow loads labels and then opens the reward tab. Each tab click
 * goes through ChangeBtnState, which swaps tab visuals and panels and rejects a click on the tab
 * already selected. The reward and final lists are filled from config the first time their scroll
 * has no children, while the rank list comes from a network request whose result is read back from
 * HonourWarModel. Claiming the previous reward uses the tier that GetLastAward matched in the
 * reward config list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 荣耀周积分奖励界面
/// </summary>
public class HonourWarPointAwardView : BaseViewWidgets
{
    /// <summary>
    /// Filled in the rank request callback from the model's previous day data and read by the rank
    /// scroll callbacks by index.
    /// </summary>
    private List<HonourWarRankInfo> mRankData = new List<HonourWarRankInfo>();
    /// <summary>
    /// Reward tiers copied from config when the reward tab first loads; GetLastAward also searches
    /// this list to find the player's tier.
    /// </summary>
    private List<HWPointRankAwardConfig> mAwardData = new List<HWPointRankAwardConfig>();
    private List<HWFinalAwardConfig> mFinalData = new List<HWFinalAwardConfig>();
    /// <summary>
    /// Set only after the rank response arrives, so later visits to the rank tab reuse the rows
    /// already loaded for this view instance.
    /// </summary>
    private bool mIsGetRankData = false;

    /// <summary>
    /// Set true by GetLastAward when a tier covers the player's rank; nothing in this view sets it
    /// back to false.
    /// </summary>
    private bool mIsCanGetLastAward = false;

    #region 面板
    private Transform mContent;
    private FUILabel mTittle;
    private FUIButton mCloseBtn;
    private FUIButton mAwardBtn;
    private FUIButton mLastRankBtn;
    private FUIButton mFinalAwardBtn;

    private FUILabel mAwardNormalLabel;
    private FUILabel mAwardSelectLabel;
    private FUILabel mRankNormalLabel;
    private FUILabel mRankSelectLabel;
    private FUILabel mFinalNormalLabel;
    private FUILabel mFinalSelectLabel;
    private GameObject mRankRedPoint;

    private GameObject mAwardItem;
    private GameObject mLastRankItem;
    private GameObject mFinalAwardItem;

    private GameObject mAwardRoot;
    private FUIScrollView mAwardScroll;
    private GameObject mRankRoot;
    private FUIScrollView mRankScroll;
    private GameObject mFinalRoot;
    private FUIScrollView mFinalScroll;

    private GameObject mRankAwardRoot;
    private FUILabel mRankAwardTips;
    private UIGrid mRankAwardGrid;
    private FUIButton mRankAwardBtn;
    private FUILabel mRankAwardBtnLabel;

    private GameObject mAwardTipRoot;
    private GameObject mRankTipRoot;

    private FUILabel mAwardTipTittle;

    private FUILabel mRankTipMyRankLabel;
    private FUILabel mRankTipMyRank;
    private FUILabel mRankTipRefresh;
    #endregion
    private HonourWarModel mModel;

    /// <summary>
    /// Tier matched by GetLastAward; its reward array fills the claim grid and is shown again after
    /// a successful claim.
    /// </summary>
    private HWPointRankAwardConfig mLastAward;

    /// <summary>
    /// Tab transform selected now; ChangeBtnState compares against it to ignore repeat clicks and
    /// to restore its normal look when another tab is picked.
    /// </summary>
    private Transform mLastSelectTab;
    /// <summary>
    /// Panel shown now, hidden by ChangeBtnState when a different tab opens.
    /// </summary>
    private GameObject mLaseShowPanel;
    /// <summary>
    /// Template passed to GetWidgets for each reward icon; it is read in OnShow, so it must be set
    /// before any list builds reward icons.
    /// </summary>
    private Transform mCommonItem;

    protected override void Awake()
    {
        base.Awake();
        // Every later lookup is relative to Content, so all these paths must match the prefab
        // hierarchy or the lookup fails here.
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mAwardBtn = mContent.Find("tab/rankAward").GetComponent<FUIButton>();
        mLastRankBtn = mContent.Find("tab/lastRank").GetComponent<FUIButton>();
        mFinalAwardBtn = mContent.Find("tab/finalAward").GetComponent<FUIButton>();

        mAwardNormalLabel = mContent.Find("tab/rankAward/normalBg/label").GetComponent<FUILabel>();
        mAwardSelectLabel = mContent.Find("tab/rankAward/selectBg/label").GetComponent<FUILabel>();
        mRankNormalLabel = mContent.Find("tab/lastRank/normalBg/label").GetComponent<FUILabel>();
        mRankSelectLabel = mContent.Find("tab/lastRank/selectBg/label").GetComponent<FUILabel>();
        mFinalNormalLabel = mContent.Find("tab/finalAward/normalBg/label").GetComponent<FUILabel>();
        mFinalSelectLabel = mContent.Find("tab/finalAward/selectBg/label").GetComponent<FUILabel>();
        mRankRedPoint = mContent.Find("tab/lastRank/point").gameObject;

        mAwardItem = mContent.Find("itemRoot/rankAwardItem").gameObject;
        mLastRankItem = mContent.Find("itemRoot/lastRankItem").gameObject;
        mFinalAwardItem = mContent.Find("itemRoot/finalAwarditem").gameObject;

        mAwardRoot = mContent.Find("scrollRoot/rankAwardRoot").gameObject;
        mAwardScroll = mContent.Find("scrollRoot/rankAwardRoot/scroll").GetComponent<FUIScrollView>();
        mRankRoot = mContent.Find("scrollRoot/lastRankRoot").gameObject;
        mRankScroll = mContent.Find("scrollRoot/lastRankRoot/scroll").GetComponent<FUIScrollView>();
        mFinalRoot = mContent.Find("scrollRoot/finalScrollRoot").gameObject;
        mFinalScroll = mContent.Find("scrollRoot/finalScrollRoot/scroll").GetComponent<FUIScrollView>();

        mRankAwardRoot = mContent.Find("scrollRoot/lastRankRoot/award").gameObject;
        mRankAwardTips = mContent.Find("scrollRoot/lastRankRoot/award/tips").GetComponent<FUILabel>();
        mRankAwardGrid = mContent.Find("scrollRoot/lastRankRoot/award/grid").GetComponent<UIGrid>();
        mRankAwardBtn = mContent.Find("scrollRoot/lastRankRoot/award/getBtn").GetComponent<FUIButton>();
        mRankAwardBtnLabel = mContent.Find("scrollRoot/lastRankRoot/award/getBtn/label").GetComponent<FUILabel>();

        mAwardTipRoot = mContent.Find("tips/rankAwardTip").gameObject;
        mRankTipRoot = mContent.Find("tips/lastRankTip").gameObject;

        mAwardTipTittle = mContent.Find("tips/rankAwardTip/tittle").GetComponent<FUILabel>();

        mRankTipMyRankLabel = mContent.Find("tips/lastRankTip/myRank").GetComponent<FUILabel>();
        mRankTipMyRank = mContent.Find("tips/lastRankTip/myRank/rank").GetComponent<FUILabel>();
        mRankTipRefresh = mContent.Find("tips/lastRankTip/refreshTip").GetComponent<FUILabel>();

        mModel = HonourWarModel.inst;

        // Each scroll raises Init when it needs a new row for an index and UpdateItem when it
        // reuses an existing row for another index; the handlers below answer both.
        mAwardScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitAward);
        mAwardScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateAward);
        mRankScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitRank);
        mRankScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateRank);
        mFinalScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitFinal);
        mFinalScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateFinal);
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = OnCloseClick;

        mAwardBtn.OnClickCallback = OnAwardBtnClick;
        mLastRankBtn.OnClickCallback = OnRankBtnClick;
        mRankAwardBtn.OnClickCallback = OnGetLastAwardClick;
        mFinalAwardBtn.OnClickCallback = OnFinalClick;
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Fetched before InitData because opening the reward tab builds reward icons from this
        // template right away.
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");
        InitLabel();
        InitData();
    }

    private void InitData()
    {
        // Treats the rank panel as the one on show so ChangeBtnState hides it when the reward tab
        // opens; the final panel is hidden directly because nothing else would hide it.
        mLaseShowPanel = mRankRoot;
        mFinalRoot.SetActive(false);
        // Opens the reward tab first, which also fills mAwardData before the rank tab can search
        // it for the player's tier.
        OnAwardBtnClick(mAwardBtn.gameObject);

        // The rank tab's red point follows the model's flag each time the view is shown.
        bool show = HonourWarModel.inst.IsShowPointAwardRedPoint();
        mRankRedPoint.SetActive(show);
    }

    private void InitLabel()
    {
        mAwardNormalLabel.setText(Lang.get("GuildFight_awardRankTittle"));
        mAwardSelectLabel.setText(Lang.get("GuildFight_awardRankTittle"));
        mRankNormalLabel.setText(Lang.get("HonourWar_lastRankLabel"));
        mRankSelectLabel.setText(Lang.get("HonourWar_lastRankLabel"));
        mFinalNormalLabel.setText(Lang.get("HonourWar_netTips42"));
        mFinalSelectLabel.setText(Lang.get("HonourWar_netTips42"));
        mRankAwardTips.setText(Lang.get("HonourWar_myRankLabel"));
        mRankAwardBtnLabel.setText(Lang.get("PandoraBox_getAwards"));
        mAwardTipTittle.setText(Lang.get("HonourWar_awardTipTittle"));
        mRankTipMyRankLabel.setText(Lang.get("rank_MyRank"));
        mRankTipRefresh.setText(Lang.get("HonourWar_lastRankRefreshLabel"));
    }

    #region 事件
    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    private void OnGetLastAwardClick(GameObject go)
    {
        // The callback treats a string reply of "not" as refused and closes the view; any other
        // reply counts as a successful claim.
        GameNetBase.getNet<HonourWarNet>().OnGetLaskRankAward(new CallBack<object>(o =>
        {
            if (o != null && o is string)
            {
                if ((string)o == "not")
                {
                    Close();
                    return;
                }
            }

            // Clears both model flags so the claim panel and red point stay hidden if the view or
            // rank tab is shown again.
            mModel.IsCanGetLaskRankAward = false;
            mModel.IsRankAwardRedPoint = false;

            mRankAwardRoot.SetActive(false);
            mRankRedPoint.SetActive(false);

            CommonGetAwardView awardView = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), transform.parent);
            // Shows the same rewards that were listed in the claim grid, taken from the tier
            // GetLastAward matched.
            awardView.ShowAwards(mLastAward.rwardArr);
            // Tells other listeners to refresh their red points; the argument 3 is passed as the
            // code has it.
            GlobalEvent.dispatch(eEventName.HonourWarRedPointRefresh, 3);
            SetAwardClose();
        }));
    }

    private void OnAwardBtnClick(GameObject go)
    {
        if (!ChangeBtnState(go.transform, mAwardRoot))
        {
            return;
        }

        // Builds the list only while the scroll has no children, so returning to this tab keeps
        // the rows already made.
        if (mAwardScroll.transform.childCount == 0)
        {
            Dictionary<string, ConfigData> dic = Config.getConfig<HWPointRankAwardConfig>();
            if (dic == null)
            {
                return;
            }

            // Copies the dictionary values into a list in whatever order the dictionary yields
            // them; the rows and the tier search both follow that order.
            HWPointRankAwardConfig[] con = new HWPointRankAwardConfig[dic.Count];
            dic.Values.CopyTo(con, 0);
            mAwardData = new List<HWPointRankAwardConfig>(con);
            mAwardScroll.reLoad(mAwardData.Count);
        }
        mTittle.setText(Lang.get("GuildFight_awardRankTittle"));
        mAwardTipRoot.SetActive(true);
        mRankTipRoot.SetActive(false);
    }

    private void OnRankBtnClick(GameObject go)
    {
        if (!ChangeBtnState(go.transform, mRankRoot))
        {
            return;
        }

        if (!mIsGetRankData)
        {
            // Asks for the last points rank of the player's group with the arguments 1 and 50; the
            // callback ignores its argument and reads the result from the model.
            GameNetBase.getNet<HonourWarNet>().GetRankInfo(HonourRankType.LastPointRank, 1, 50, HonourWarModel.inst.myGroup,
               new CallBack<object>(o =>
               {
                   SetRank(mModel.MyLastRank);
                   mRankData = mModel.LastDayRankData;
                   mRankScroll.reLoad(mRankData.Count);
                   mIsGetRankData = true;

                   // The claim panel shows only when the model allows a claim and a reward tier
                   // covers the player's last rank; otherwise it is hidden.
                   if (mModel.IsCanGetLaskRankAward)
                   {
                       GetLastAward(mModel.MyLastRank);
                       if (mIsCanGetLastAward)
                       {
                           mRankAwardRoot.SetActive(true);
                           SetLastAward();
                       }
                       else
                           mRankAwardRoot.SetActive(false);
                   }
                   else
                   {
                       mRankAwardRoot.SetActive(false);
                   }
               }));
        }

        // Title and tips change at once, before the request returns.
        mTittle.setText(Lang.get("HonourWar_lastRankLabel"));
        mAwardTipRoot.SetActive(false);
        mRankTipRoot.SetActive(true);
    }

    private void OnFinalClick(GameObject go)
    {
        if (!ChangeBtnState(go.transform, mFinalRoot))
        {
            return;
        }

        // Same lazy load as the reward tab, using the final-stage award config.
        if (mFinalScroll.transform.childCount == 0)
        {
            Dictionary<string, ConfigData> finalAwardDic = Config.getConfig<HWFinalAwardConfig>();
            if (finalAwardDic == null)
            {
                return;
            }

            HWFinalAwardConfig[] finalAwardCon = new HWFinalAwardConfig[finalAwardDic.Count];
            finalAwardDic.Values.CopyTo(finalAwardCon, 0);
            mFinalData = new List<HWFinalAwardConfig>(finalAwardCon);
            mFinalScroll.reLoad(mFinalData.Count);
        }

        mTittle.setText(Lang.get("HonourWar_netTips42"));
        mAwardTipRoot.SetActive(false);
        // The final tab shows neither tip panel.
        mRankTipRoot.SetActive(false);
    }

    private bool ChangeBtnState(Transform go, GameObject panel)
    {
        // Returning false makes the caller stop, so clicking the tab that is already selected
        // reloads nothing.
        if (mLastSelectTab != null && mLastSelectTab == go)
        {
            return false;
        }

        // The new panel is shown before the old one is hidden, and both tracking fields are
        // updated last so the next call compares against this tab.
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
    #endregion

    #region 界面显示
    private void OnInitAward(params object[] args)
    {
        // args[0] is the row index; an index at or beyond the data count logs an error and makes
        // no row.
        int i = (int)args[0];
        if (i >= mAwardData.Count)
        {
            Log.error("item错误");
            return;
        }

        HWPointRankAwardConfig data = mAwardData[i];
        GameObject item = InitAwardItem(data, null);
        // Stores the new row at its index so the scroll view can later hand it back through
        // UpdateItem.
        mAwardScroll.nodeList[i] = item;
    }

    private void OnUpdateAward(params object[] args)
    {
        int i = (int)args[0];
        if (i >= mAwardData.Count)
        {
            Log.error("item错误");
            return;
        }

        // args[1] is the row to reuse; InitAwardItem only creates a new row when it is null.
        GameObject item = args[1] as GameObject;
        HWPointRankAwardConfig data = mAwardData[i];
        InitAwardItem(data, item);
    }

    private GameObject InitAwardItem(HWPointRankAwardConfig con, GameObject obj)
    {
        // A null row means a fresh copy of the hidden template is added under the scroll view.
        if (obj == null)
            obj = NGUITools.AddChild(mAwardScroll.gameObject, mAwardItem);
        obj.gameObject.SetActive(true);
        Transform tr = obj.transform;

        UISprite medal = tr.Find("medal").GetComponent<UISprite>();
        SetMedal(medal, con.rankMin);

        FUILabel rank = tr.Find("rank").GetComponent<FUILabel>();
        // A single-rank tier shows one number in a large font; a range such as rankMin 4 and
        // rankMax 10 shows "4-10" at size 41.
        if (con.rankMin == con.rankMax)
        {
            rank.setText((con.rankMin).ToString());
            rank.fontSize = 89;
        }
        else
        {
            rank.setText((con.rankMin).ToString() + "-" + (con.rankMax).ToString());
            rank.fontSize = 41;
        }

        UIGrid grid = tr.Find("grid").GetComponent<UIGrid>();
        InitCommonItem(grid, con.rwardArr);

        return obj;
    }

    private void OnInitRank(params object[] args)
    {
        int i = (int)args[0];
        if (i >= mRankData.Count)
        {
            Log.error("item错误");
            return;
        }

        HonourWarRankInfo data = mRankData[i];
        // Same index check and row caching as the reward list, but for players in the previous
        // rank list.
        GameObject item = InitRankItem(data, null);
        mRankScroll.nodeList[i] = item;
    }

    private void OnUpdateRank(params object[] args)
    {
        int i = (int)args[0];
        if (i >= mRankData.Count)
        {
            Log.error("item错误");
            return;
        }

        GameObject item = args[1] as GameObject;
        HonourWarRankInfo data = mRankData[i];
        InitRankItem(data, item);
    }

    private GameObject InitRankItem(HonourWarRankInfo data, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mRankScroll.gameObject, mLastRankItem);
        obj.gameObject.SetActive(true);
        Transform tr = obj.transform;

        UISprite medal = tr.Find("medal").GetComponent<UISprite>();
        // SetMedal hides the medal for any rank other than 1 to 3, so only the top three rows show
        // one.
        SetMedal(medal, data.rank);

        FUILabel rank = tr.Find("rank").GetComponent<FUILabel>();
        rank.setText((data.rank).ToString());

        FUITexture icon = tr.Find("iconBg/icon").GetComponent<FUITexture>();
        // The icon value is passed straight to load; how it is resolved is up to FUITexture.
        icon.load(data.icon);

        FUILabel lv = tr.Find("lvBg/lv").GetComponent<FUILabel>();
        lv.setText((data.lv).ToString());

        FUILabel roleName = tr.Find("roleName").GetComponent<FUILabel>();
        roleName.setText((data.userName));

        FUILabel point = tr.Find("pointLabel").GetComponent<FUILabel>();
        point.setText(Lang.get("HonourWar_lastPointLabel"));

        FUILabel pointValue = tr.Find("pointLabel/point").GetComponent<FUILabel>();
        pointValue.setText((data.point).ToString());

        FUILabel server = tr.Find("server").GetComponent<FUILabel>();
        server.setText(Lang.get("HonourWar_serverName"));

        FUILabel serverName = tr.Find("server/name").GetComponent<FUILabel>();
        serverName.setText(data.serverName);

        return obj;
    }


    private void OnInitFinal(params object[] args)
    {
        // Same index check and row caching as the other two lists, using the final award data.
        int i = (int)args[0];
        if (i >= mFinalData.Count)
        {
            Log.error("item错误");
            return;
        }

        HWFinalAwardConfig data = mFinalData[i];
        GameObject item = InitOneItem(data, null);
        mFinalScroll.nodeList[i] = item;
    }

    private void OnUpdateFinal(params object[] args)
    {
        int i = (int)args[0];
        if (i >= mFinalData.Count)
        {
            Log.error("item错误");
            return;
        }

        GameObject item = args[1] as GameObject;
        HWFinalAwardConfig data = mFinalData[i];
        InitOneItem(data, item);
    }

    private GameObject InitOneItem(HWFinalAwardConfig data, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mFinalScroll.gameObject, mFinalAwardItem);
        obj.SetActive(true);

        Transform tr = obj.transform;

        FUILabel rank = tr.Find("rank").GetComponent<FUILabel>();
        UISprite medal = tr.Find("medal").GetComponent<UISprite>();
        // The medal is chosen from the id as a number, but the branch below hides it again unless
        // the id is "1" or "2"; for id "3" SetMedal picks bronze and then the else branch hides
        // it.
        SetMedal(medal, ClassStaticEx.ToInt(data.id));

        // Ids "1" and "2" show the id itself with a medal; every other id shows the config name,
        // shifted left, in a smaller font.
        if (data.id.Equals("1") || data.id.Equals("2"))
        {
            rank.fontSize = 72;
            rank.setText(data.id);
            rank.transform.localPosition = new Vector3(-204, 0, 0);
            medal.gameObject.SetActive(true);
        }
        else
        {
            rank.fontSize = 53;
            rank.setText(data.name);
            rank.transform.localPosition = new Vector3(-268.8f, 0, 0);
            medal.gameObject.SetActive(false);
        }

        UIGrid grid = tr.Find("grid").GetComponent<UIGrid>();
        InitCommonItem(grid, data.award);

        return obj;
    }

    /// <summary>
    /// 设置排名图片
    /// </summary>
    /// <param name="medal">Medal.</param>
    /// <param name="rank">Rank.</param>
    private void SetMedal(UISprite medal, int rank)
    {
        // Turned on first so the three medal cases only pick a sprite; any other rank, including
        // 0, turns it back off.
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

    private void SetMedalSprite(UISprite medal)
    {
        // Resets to the sprite's native size and then scales it to a height of 75 with the same
        // aspect; a native 100 by 50 sprite gives a ratio of 2 and ends at 150 by 75.
        medal.MakePixelPerfect();
        int wantHeight = 75;
        float perWidth = (medal.width / (float)1) / medal.height;
        float wantWidth = perWidth * wantHeight;
        medal.height = wantHeight;
        medal.width = (int)wantWidth;
    }

    private void InitCommonItem(UIGrid grid, int[][] _award)
    {
        // Old icons are removed first, so a reused row shows only the rewards of its new data; an
        // empty array leaves the grid empty.
        Utils.clearChild(grid.transform);

        int len = _award.Length; for (int i = 0; i < len; i++)
        {
            CommonItem item = GetWidgets<CommonItem>(mCommonItem, grid.transform);
            // Each entry of the award array is handed to ItemUtils to fill one CommonItem with
            // click, scroll and tip options on.
            ItemUtils.LoadAwardItem(item, _award[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
                C_ShowTips = true,
            }, (go, info) =>
            {
                // Asks the grid to lay out again whenever an item finishes loading, in case its
                // size changed after the immediate Reposition below.
                grid.repositionNow = true;
            });
        }
        grid.Reposition();

    }
    #endregion

    #region 数据请求

    /// <summary>
    /// 设置领取上次排名奖励
    /// </summary>
    private void SetLastAward()
    {
        // Requires mLastAward, which GetLastAward sets before this is called in the rank callback.
        InitCommonItem(mRankAwardGrid, mLastAward.rwardArr);
    }

    /// <summary>
    /// 获取上一天排名的奖励
    /// </summary>
    /// <param name="rank"></param>
    private void GetLastAward(int rank)
    {
        // Picks the first tier in list order whose rankMin to rankMax range holds the rank; with a
        // tier of 4 to 10 a rank of 5 matches it, and a rank that no tier covers leaves both
        // fields unchanged.
        if (mAwardData == null)
            return;

        int awardLen = mAwardData.Count;
        for (int i = 0; i < awardLen; i++)
        {
            if (mAwardData[i].rankMin <= rank && rank <= mAwardData[i].rankMax)
            {
                mIsCanGetLastAward = true;
                mLastAward = mAwardData[i];
                break;
            }
        }
    }

    /// <summary>
    /// 设置自己的排名
    /// </summary>
    /// <param name="rank"></param>
    private void SetRank(int rank)
    {
        // A rank of 0 is shown as not on the list instead of the number.
        if (rank == 0)
            mRankTipMyRank.setText(Lang.get("Question_notOnRank"));
        else
            mRankTipMyRank.setText((rank).ToString());
    }

    private void SetAwardClose()
    {
        // Closes the view after a claim only in the Finals64To32 stage, once the time left before
        // beginTime is no more than GuessOpenTime; with beginTime 1000, now 400 and GuessOpenTime
        // 600, the gap of 600 closes it.
        var stage = HonourWarModel.inst.currentStage;
        if (stage == HonourWarStage.Finals64To32)
        {
            var beginTime = HonourWarModel.inst.beginTime;
            var nowTime = STime.getNowUnixTime();
            var guessOpenTime = mModel.GuessOpenTime;

            if (beginTime - nowTime <= guessOpenTime)
            {
                Close();
            }
        }
    }
    #endregion
}
