/*
 * Shows a guild event's reward and damage ranking window with three tabs: knockout rewards, final
 * rewards and a damage ranking. Awake caches every child widget by path, and Start wires the click
 * and scroll callbacks before InitData opens the knockout tab by calling its click handler
 * directly. Each tab handler first passes through ChangeBtnState, which swaps the tab highlight,
 * panel and tip strip and rejects a repeat click on the current tab. The two reward tabs share one
 * scroll and one panel, and mAwardType tells the shared scroll callbacks which config list to
 * read. The damage tab reads a list captured from the model once.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildDefinitelyRankView : BaseViewWidgets
{
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mKnockoutAwardBtn = mContent.Find("tab/knockoutAward").GetComponent<FUIButton>();
        mKnockoutNormalLabel = mKnockoutAwardBtn.transform.Find("normalBg/label").GetComponent<FUILabel>();
        mKnockoutSelectLabel = mKnockoutAwardBtn.transform.Find("selectBg/label").GetComponent<FUILabel>();
        mFinalAwardBtn = mContent.Find("tab/finalAward").GetComponent<FUIButton>();
        mFinalNormalLabel = mFinalAwardBtn.transform.Find("normalBg/label").GetComponent<FUILabel>();
        mFinalSelectLabel = mFinalAwardBtn.transform.Find("selectBg/label").GetComponent<FUILabel>();
        mHurtRankBtn = mContent.Find("tab/hurtRank").GetComponent<FUIButton>();
        mHurtRankNormalLabel = mHurtRankBtn.transform.Find("normalBg/label").GetComponent<FUILabel>();
        mHurtRankSelectLabel = mHurtRankBtn.transform.Find("selectBg/label").GetComponent<FUILabel>();
        mHurtRankItem = mContent.Find("itemRoot/hurtRankItem").gameObject;
        mAwardItem = mContent.Find("itemRoot/awardItem").gameObject;
        mAwardRoot = mContent.Find("scrollRoot/awardRoot").gameObject;
        mAwardScroll = mAwardRoot.transform.Find("scroll").GetComponent<FUIScrollView>();
        mHurtRoot = mContent.Find("scrollRoot/hurtRoot").gameObject;
        mHurtScroll = mHurtRoot.transform.Find("scroll").GetComponent<FUIScrollView>();
        mAwardTipsRoot = mContent.Find("tips/awardTip").gameObject;
        mAwardTips = mAwardTipsRoot.transform.Find("tips").GetComponent<FUILabel>();
        mHurtTipsRoot = mContent.Find("tips/hurtTip").gameObject;
        mMyRankLabel = mHurtTipsRoot.transform.Find("myRank").GetComponent<FUILabel>();
        mMyRank = mHurtTipsRoot.transform.Find("myRank/rank").GetComponent<FUILabel>();
        mMyHurtLabel = mHurtTipsRoot.transform.Find("myHurt").GetComponent<FUILabel>();
        mMyHurt = mHurtTipsRoot.transform.Find("myHurt/hurt").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mModel = GuildDefinitelyModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        mKnockoutAwardBtn.OnClickCallback = OnKnockoutClick;
        mFinalAwardBtn.OnClickCallback = OnFinalClick;
        mHurtRankBtn.OnClickCallback = OnHurtRankClick;
        mCloseBtn.OnClickCallback = OnCloseClick;
        mAwardScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitAwardScroll);
        mAwardScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateAwardScroll);
        mHurtScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitHurtRank);
        mHurtScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateHurtRank);
        // Kept as the template that InitCommonItem instantiates for every reward entry, so it must
        // be set before the first award row is built by InitData below.
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");
        InitData();
    }

    private void InitData()
    {
        InitLabel();
        // Captured once here; later changes to the model's list object are not picked up while
        // this window stays open.
        mHurtData = mModel.HurtRankList;
        // Only the damage panel is hidden here, because the knockout click that follows activates
        // the award panel through ChangeBtnState.
        mHurtRoot.SetActive(false);
        // With no tab selected yet, ChangeBtnState accepts this call, so knockout is the tab shown
        // on open.
        OnKnockoutClick(mKnockoutAwardBtn.gameObject);
    }

    private void InitLabel()
    {
        mTittle.setText(Lang.get("GuildDefinitely_knockout"));
        mKnockoutNormalLabel.setText(Lang.get("GuildDefinitely_knockout"));
        mKnockoutSelectLabel.setText(Lang.get("GuildDefinitely_knockout"));
        mFinalNormalLabel.setText(Lang.get("GuildDefinitely_final"));
        mFinalSelectLabel.setText(Lang.get("GuildDefinitely_final"));
        mHurtRankNormalLabel.setText(Lang.get("Question_rankAwardTittle"));
        mHurtRankSelectLabel.setText(Lang.get("Question_rankAwardTittle"));
        mAwardTips.setText(Lang.get("GuildDefinitely_awardTip"));
        mMyRankLabel.setText(Lang.get("GuildFight_rankMyRank"));
        // A rank of zero or below means the player is not ranked, so a text label is shown in
        // place of a number.
        if (mModel.MyHurtRank <= 0)
            mMyRank.setText(Lang.get("GuildFight_notInRank"));
        else
            mMyRank.setText(mModel.MyHurtRank.ToString());
        mMyHurt.setText(mModel.MyHurt.ToString());
        mMyHurtLabel.setText(Lang.get("GuildFight_rankMyHurt"));
    }

    /// <summary>
    /// Loads the rows for the current award type into mKAData or mFAData and sets mAwardCount, the
    /// bound that the scroll callbacks check indexes against.
    /// </summary>
    private void InitConfig()
    {
        // Knockout rows are reused once they are loaded, so switching back to that tab does not
        // read the config again.
        if (mAwardType == 0 && mKAData.Count > 0)
        {
            mAwardCount = mKAData.Count;
        }
        else if(mAwardType == 0)
        {
            Dictionary<string, ConfigData> _list = Config.getConfig<GDKnockoutAwardConfig>();
            // With no config table, the method returns early and the list and count keep their
            // previous values, so the scroll is reloaded with whatever was there before (an empty
            // list on first use).
            if (_list == null) return;
            GDKnockoutAwardConfig[] configs = new GDKnockoutAwardConfig[_list.Count];
            _list.Values.CopyTo(configs, 0);
            // The rows keep the order in which the dictionary yields its values, and no sorting is
            // applied.
            mKAData = new List<GDKnockoutAwardConfig>(configs);
            mAwardCount = mKAData.Count;
        }
        else
        {
            // Final rows are rebuilt from config on every switch to this tab.
            Dictionary<string, ConfigData> _list = Config.getConfig<GDFinalAwardConfig>();
            if (_list == null) return;
            GDFinalAwardConfig[] configs = new GDFinalAwardConfig[_list.Count];
            _list.Values.CopyTo(configs, 0);
            mFAData = new List<GDFinalAwardConfig>(configs);
            mAwardCount = mFAData.Count;
        }
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    private void OnKnockoutClick(GameObject go)
    {
        // A click on the tab that is already selected returns here, so the scroll is not cleared
        // and rebuilt.
        if (!ChangeBtnState(go.transform, mAwardRoot, mAwardTipsRoot))
            return;
        // This must be set before InitConfig and before the scroll reload, since both the loader
        // and the item callbacks branch on it.
        mAwardType = 0;
        InitConfig();
        mTittle.setText(Lang.get("GuildDefinitely_knockout"));
        mAwardScroll.cleanAll();
        mAwardScroll.reLoad(mKAData.Count);
    }

    private void OnFinalClick(GameObject go)
    {
        if (!ChangeBtnState(go.transform, mAwardRoot, mAwardTipsRoot))
            return;
        mAwardType = 1;
        InitConfig();
        mTittle.setText(Lang.get("GuildDefinitely_final"));
        mAwardScroll.cleanAll();
        mAwardScroll.reLoad(mFAData.Count);
    }

    /// <summary>
    /// The hurt list was read once in InitData, so this tab switches panels and fills the hurt
    /// scroll from that list.
    /// </summary>
    private void OnHurtRankClick(GameObject go)
    {
        if (!ChangeBtnState(go.transform, mHurtRoot, mHurtTipsRoot))
            return;
        mHurtScroll.cleanAll();
        mHurtScroll.reLoad(mHurtData.Count);
    }

    /// <summary>
    /// Called by the scroll to create a new row. args[0] is the row index, and the row it builds is
    /// stored in nodeList so the scroll can reuse it later.
    /// </summary>
    private void OnInitAwardScroll(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mAwardCount)
        {
            Log.error("item错误");
            return;
        }
        InitAwardItem(index, null);
    }

    /// <summary>
    /// Called by the scroll to refill a row it is recycling. args[1] is that existing row object,
    /// so no new object is created.
    /// </summary>
    private void UpdateAwardScroll(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mAwardCount)
        {
            Log.error("item错误");
            return;
        }
        GameObject go = (GameObject)args[1];
        UpdateAwardItem(index, go);
    }

    /// <summary>
    /// A null object makes InitOneAwardItem instantiate a row from the mAwardItem template.
    /// </summary>
    private void InitAwardItem(int index, GameObject obj)
    {
        if (mAwardType == 0)
            obj = InitOneAwardItem(mKAData[index].rankMin, mKAData[index].rankMax, mKAData[index].rwardArr, obj);
        else
            obj = InitOneAwardItem(mFAData[index].rankMin, mFAData[index].rankMax, mFAData[index].rwardArr, obj);
        mAwardScroll.nodeList[index] = obj;
    }
    private void UpdateAwardItem(int index, GameObject obj)
    {
        if (mAwardType == 0)
            InitOneAwardItem(mKAData[index].rankMin, mKAData[index].rankMax, mKAData[index].rwardArr, obj);
        else
            InitOneAwardItem(mFAData[index].rankMin, mFAData[index].rankMax, mFAData[index].rwardArr, obj);
    }
    /// <summary>
    /// Fills one reward row, creating it under the scroll when obj is null. The medal is taken from
    /// rankMin, and the rank text is a single number when both bounds match or a range otherwise;
    /// for example, rankMin 4 and rankMax 10 give "4~10", while 1 and 1 give "1" with the gold
    /// medal.
    /// </summary>
    private GameObject InitOneAwardItem(int rankMin, int rankMax, int[][] award, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mAwardScroll.gameObject, mAwardItem);
        obj.SetActive(true);
        Transform trans = obj.transform;
        UISprite medal = trans.Find("medal").GetComponent<UISprite>();
        SetMedal(medal, rankMin);
        FUILabel rank = trans.Find("rank").GetComponent<FUILabel>();
        if(rankMin == rankMax)
            rank.setText(rankMax.ToString());
        else
            rank.setText(rankMin + "~" + rankMax);
        UIGrid grid = trans.Find("grid").GetComponent<UIGrid>();
        InitCommonItem(grid, award);
        return obj;
    }

    /// <summary>
    /// Creates a damage row for the scroll and records it in nodeList at its index, in the same way
    /// as the award scroll does.
    /// </summary>
    private void OnInitHurtRank(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mHurtData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject obj = InitOneHurtItem(mHurtData[index], null);
        mHurtScroll.nodeList[index] = obj;
    }

    private void OnUpdateHurtRank(params object[] args)
    {
        int index = (int)args[0];
       
        if (index >= mHurtData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject go = args[1] as GameObject;
        GfHurtRankData data = mHurtData[index];
        InitOneHurtItem(data, go);
    }

    /// <summary>
    /// Fills one damage row from a ranking entry, creating it under the hurt scroll when obj is
    /// null. The VIP badge is shown only when the VIP level is above zero.
    /// </summary>
    private GameObject InitOneHurtItem(GfHurtRankData data, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mHurtScroll.gameObject, mHurtRankItem);
        obj.SetActive(true);
        Transform trans = obj.transform;
        UISprite medal = trans.Find("medal").GetComponent<UISprite>();
        SetMedal(medal, data.rank);
        trans.Find("rank").GetComponent<FUILabel>().setText(data.rank.ToString());
        trans.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv.ToString());
        trans.Find("roleName").GetComponent<FUILabel>().setText(data.name);
        trans.Find("hurtPoint").GetComponent<FUILabel>().setText(Lang.get("GuildFight_rankHurt"));
        trans.Find("hurtPoint/point").GetComponent<FUILabel>().setText(data.hurt.ToString());
        trans.Find("iconBg/icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(data.iconId));
        trans.Find("armyName").GetComponent<FUILabel>().setText(Lang.get("rank_UnionLab"));
        trans.Find("armyName/name").GetComponent<FUILabel>().setText(data.armyName);
        GameObject vip = trans.Find("vipBg").gameObject;
        if(data.vip > 0)
        {
            vip.SetActive(true);
            vip.transform.Find("vip").GetComponent<FUILabel>().setText(data.vip.ToString());
        }
        else
            vip.SetActive(false);
        return obj;
    }

    /// <summary>
    /// Only ranks 1, 2 and 3 get a medal sprite. Any other rank, including zero or a negative rank,
    /// hides the medal object.
    /// </summary>
    private void SetMedal(UISprite medal, int rank)
    {
        medal.gameObject.SetActive(true);
        if(rank == 1)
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
    /// Resizes the medal to a fixed height of 75 while keeping its native aspect ratio.
    /// MakePixelPerfect first sets the native size; for example, a 60×50 sprite becomes 60 / 50 ×
    /// 75 = 90 wide. The 1f forces float division, so the integer sizes do not truncate before
    /// scaling.
    /// </summary>
    private void SetMedalSprite(UISprite medal)
    {
        medal.MakePixelPerfect();
        int height = 75;
        float width = medal.width / 1f / medal.height * height;
        medal.height = height;
        medal.width = (int)width;
    }

    private void InitCommonItem(UIGrid grid, int[][] _award)
    {
        // Rows are recycled by the scroll, so the old reward icons are cleared first to stop them
        // from piling up.
        Utils.clearChild(grid.transform);
        int count = _award.Length;
        for (int i = 0; i < count; ++i)
        {
            CommonItem item = GetWidgets<CommonItem>(mCommonItem, grid.transform);
            ItemUtils.LoadAwardItem(item, _award[i], new GeneralCommonInfo
            {
                C_IsClick = true,
                C_Scroll = true,
                C_ShowTips = true
            }, (go, info) => {
                // Each item load asks the grid to lay out again, so the icons are rearranged as
                // they finish loading.
                grid.repositionNow = true;
            });
        }
    }

    /// <summary>
    /// Returns false only when go is already the selected tab. Otherwise it highlights go, turns
    /// off the previous tab's highlight, shows panel and tips, and hides the previous panel and
    /// tips unless they are the same objects. The two reward tabs pass the same panel and tips, so
    /// switching between them leaves both visible.
    /// </summary>
    private bool ChangeBtnState(Transform go, GameObject panel, GameObject tips)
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
        if (mLaseShowPanel != null && mLaseShowPanel != panel)
            mLaseShowPanel.SetActive(false);
        if (tips != null)
            tips.SetActive(true);
        if (mLastShowTips != null && mLastShowTips != tips)
            mLastShowTips.SetActive(false);
        // These three fields remember the current selection, so the next call knows what to undo.
        mLastSelectTab = go;
        mLaseShowPanel = panel;
        mLastShowTips = tips;
        return true;
    }

    Transform mContent;
    FUILabel mTittle;
    FUIButton mKnockoutAwardBtn;
    FUILabel mKnockoutNormalLabel;
    FUILabel mKnockoutSelectLabel;
    FUIButton mFinalAwardBtn;
    FUILabel mFinalNormalLabel;
    FUILabel mFinalSelectLabel;
    FUIButton mHurtRankBtn;
    FUILabel mHurtRankNormalLabel;
    FUILabel mHurtRankSelectLabel;
    GameObject mHurtRankItem;
    GameObject mAwardItem;
    GameObject mAwardRoot;
    GameObject mHurtRoot;
    FUIScrollView mAwardScroll;
    FUIScrollView mHurtScroll;
    GameObject mAwardTipsRoot;
    FUILabel mAwardTips;
    GameObject mHurtTipsRoot;
    List<GDKnockoutAwardConfig> mKAData = new List<GDKnockoutAwardConfig>();
    List<GDFinalAwardConfig> mFAData = new List<GDFinalAwardConfig>();
    List<GfHurtRankData> mHurtData = new List<GfHurtRankData>();
    FUILabel mMyRankLabel;
    FUILabel mMyRank;
    FUILabel mMyHurtLabel;
    FUILabel mMyHurt;
    FUIButton mCloseBtn;
    /// <summary>
    /// The number of rows in the list that is currently active. The scroll callbacks reject indexes
    /// at or above it.
    /// </summary>
    int mAwardCount = 0;
    /// <summary>
    /// Set to 0 for knockout rewards (mKAData) or 1 for final rewards (mFAData).
    /// </summary>
    int mAwardType = 0;
    Transform mCommonItem;
    GuildDefinitelyModel mModel;

    Transform mLastSelectTab;
    GameObject mLaseShowPanel;
    GameObject mLastShowTips;
}
