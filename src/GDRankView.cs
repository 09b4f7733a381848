/*
 * Shows two ranking lists in one window, one of armies by points and one of players by damage,
 * switched by two tabs. Start attaches the scroll-view callbacks and buttons, then InitData fills
 * the fixed labels and selects the army tab. Every tab click goes through ChangeBtnState, which
 * swaps tab sprites and panels and turns down a click on the tab already selected. The first time
 * each tab is shown, its list is loaded and the scroll view is reloaded with that count: the army
 * list comes straight from the shared model, the damage list only after a network reply. The
 * scroll view then asks for rows by index through the Init and UpdateItem callbacks, which fill
 * either a new copy of the row template or a reused row.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
///  军团战排行榜
/// </summary>
public class GDRankView : BaseViewWidgets
{
    private Transform mContent;
    private FUILabel mTittle;
    private FUIButton mArmyRankBtn;
    private FUIButton mHurtRankBtn;
    private FUIButton mCloseBtn;
    private GameObject mArmyRankItem;
    private GameObject mHurtRankItem;
    private GameObject mArmyRoot;
    private GameObject mHurtRoot;
    private FUIScrollView mArmyScroll;
    private FUIScrollView mHurtScroll;
    private GameObject mArmyTipRoot;
    private GameObject mHurtTipRoot;
    private FUILabel mArmyTips;
    private FUILabel mHurtMyRankTip;
    private FUILabel mHurtMyRank;
    private FUILabel mHurtMyHurtTip;
    private FUILabel mHurtMyHurt;
    private FUILabel mArmyRankNormalLabel;
    private FUILabel mArmyRankSelectLabel;
    private FUILabel mHurtRankNormalLabel;
    private FUILabel mHurtRankSelectLabel;

    private GuildDefinitelyModel mModel;

    /// <summary>
    /// Tab currently selected; null until the first ChangeBtnState call, and compared by reference
    /// to ignore repeat clicks on the same tab.
    /// </summary>
    private Transform mLastSelectTab;
    /// <summary>
    /// Panel shown for the selected tab, hidden again when another tab is chosen.
    /// </summary>
    private GameObject mLaseShowPanel;

    /// <summary>
    /// Empty until the army tab first loads, then replaced by the model's list; row callbacks check
    /// indexes against this count.
    /// </summary>
    private List<GfArmyRankData> mArmyData = new List<GfArmyRankData>();
    private List<GfHurtRankData> mHurtData = new List<GfHurtRankData>();
    /// <summary>
    /// One loaded flag per tab, index 0 for army and 1 for damage; once set, later clicks show the
    /// rows already built without reloading.
    /// </summary>
    private bool[] mHasGetData = new bool[2];

    protected override void Awake()
    {
        base.Awake();
        // Every child is found by a fixed path, so a renamed node makes Find return null and the
        // following GetComponent call throw.
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mArmyRankBtn = mContent.Find("tab/armyRank").GetComponent<FUIButton>();
        mHurtRankBtn = mContent.Find("tab/hurtRank").GetComponent<FUIButton>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mArmyRankItem = mContent.Find("itemRoot/armyRankItem").gameObject;
        mHurtRankItem = mContent.Find("itemRoot/hurtRankItem").gameObject;
        mArmyRoot = mContent.Find("scrollRoot/armyRoot").gameObject;
        mHurtRoot = mContent.Find("scrollRoot/hurtRoot").gameObject;
        mArmyScroll = mContent.Find("scrollRoot/armyRoot/scroll").GetComponent<FUIScrollView>();
        mHurtScroll = mContent.Find("scrollRoot/hurtRoot/scroll").GetComponent<FUIScrollView>();
        mArmyTipRoot = mContent.Find("tips/armyTip").gameObject;
        mHurtTipRoot = mContent.Find("tips/hurtTip").gameObject;
        mArmyTips = mContent.Find("tips/armyTip/tips").GetComponent<FUILabel>();
        mHurtMyRankTip = mContent.Find("tips/hurtTip/myRank").GetComponent<FUILabel>();
        mHurtMyRank = mContent.Find("tips/hurtTip/myRank/rank").GetComponent<FUILabel>();
        mHurtMyHurtTip = mContent.Find("tips/hurtTip/myHurt").GetComponent<FUILabel>();
        mHurtMyHurt = mContent.Find("tips/hurtTip/myHurt/hurt").GetComponent<FUILabel>();
        mArmyRankNormalLabel = mContent.Find("tab/armyRank/normalBg/label").GetComponent<FUILabel>();
        mArmyRankSelectLabel = mContent.Find("tab/armyRank/selectBg/label").GetComponent<FUILabel>();
        mHurtRankNormalLabel = mContent.Find("tab/hurtRank/normalBg/label").GetComponent<FUILabel>();
        mHurtRankSelectLabel = mContent.Find("tab/hurtRank/selectBg/label").GetComponent<FUILabel>();
        mModel = GuildDefinitelyModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        // Init handlers create a row for a slot and store it in nodeList, while UpdateItem
        // handlers refill the row object passed in args[1].
        mArmyScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitArmyRank, false, false);
        mArmyScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateArmyRank, false, false);
        mHurtScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitHurtRank, false, false);
        mHurtScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateHurtRank, false, false);
        mArmyRankBtn.OnClickCallback = OnArmyRankBtnClick;
        mHurtRankBtn.OnClickCallback = OnHurtRankBtnClick;
        mCloseBtn.OnClickCallback = OnCloseBtnClick;
        // Runs after the handlers are attached, because selecting the army tab calls reLoad, which
        // can raise those scroll events.
        InitData();
    }

    private void InitData()
    {
        mArmyTips.setText(Lang.get("GuildFight_rankArmyTips"));
        mHurtMyRankTip.setText(Lang.get("GuildFight_rankMyRank"));
        // A rank of zero or below means not ranked and shows the localized text instead, e.g. 0
        // shows that text and 5 shows "5"; the damage reply later writes these labels again.
        if (mModel.MyHurtRank > 0)
            mHurtMyRank.setText(mModel.MyHurtRank.ToString());
        else
            mHurtMyRank.setText(Lang.get("GuildFight_notInRank"));
        mHurtMyHurt.setText(mModel.MyHurt.ToString());
        mHurtMyHurtTip.setText(Lang.get("GuildFight_rankMyHurt"));
        mArmyRankNormalLabel.setText(Lang.get("GuildFight_rankArmyTittle"));
        mArmyRankSelectLabel.setText(Lang.get("GuildFight_rankArmyTittle"));
        mHurtRankNormalLabel.setText(Lang.get("GuildFight_rankHurtTittle"));
        mHurtRankSelectLabel.setText(Lang.get("GuildFight_rankHurtTittle"));
        // mLastSelectTab is still null here, so ChangeBtnState accepts this first selection.
        OnArmyRankBtnClick(mArmyRankBtn.gameObject);
    }

    private void OnInitArmyRank(params object[] args)
    {
        // args[0] is the row index; an index at or past the list count is only logged and no row
        // is made.
        int index = (int)args[0];
        if (index >= mArmyData.Count)
        {
            Log.error("item错误");
        }
        else
        {
            GameObject item = InitOneArmyItem(mArmyData[index], null);
            // Keeps the new row in the scroll view's node list at this index so it can be handed
            // back later for reuse.
            mArmyScroll.nodeList[index] = item;
        }
    }

    private void OnUpdateArmyRank(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mArmyData.Count)
        {
            Log.error("item错误");
        }
        else
        {
            // Reused row from the scroll view, refilled in place with the data at this index.
            GameObject item = args[1] as GameObject;
            GfArmyRankData data = mArmyData[index];
            InitOneArmyItem(data, item);
        }
    }

    private GameObject InitOneArmyItem(GfArmyRankData data, GameObject obj)
    {
        // A null obj means a fresh row, cloned from the template under the scroll view; every
        // field below is rewritten, so a reused row shows none of its old data.
        if (obj == null)
            obj = NGUITools.AddChild(mArmyScroll.gameObject, mArmyRankItem);
        // The clone is activated here so it shows even when the template it was copied from is
        // inactive.
        obj.SetActive(true);
        Transform tran = obj.transform;
        UISprite medal = tran.Find("medal").GetComponent<UISprite>();
        // Only ranks 1 to 3 get a medal; SetMedal hides it for the rest.
        SetMedal(medal, data.rank);
        tran.Find("rank").GetComponent<FUILabel>().setText(data.rank.ToString());
        BadgeConfig badge = GameConfig.get<BadgeConfig>(data.iconId);
        // A badge id with no matching config hides the row's icon, so no image from the row's
        // earlier use stays visible.
        FUITexture icon = tran.Find("icon").GetComponent<FUITexture>();
        icon.gameObject.SetActive(badge != null);
        if (badge != null)
            icon.load(badge.icon, null, true);
        tran.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv.ToString());
        tran.Find("armyName").GetComponent<FUILabel>().setText(data.name);
        // If server is empty the server label is cleared, so a recycled item does not keep
        // the previous row's server name.
        tran.Find("severName").GetComponent<FUILabel>().setText(string.IsNullOrEmpty(data.server) ? "" : Lang.get("HonourWar_server") + data.server);
        // The label holds the localized caption and its child "point" holds the number.
        tran.Find("armyPoint").GetComponent<FUILabel>().setText(Lang.get("GuildFight_rankPoint"));
        tran.Find("armyPoint/point").GetComponent<FUILabel>().setText(data.point.ToString());
        return obj;
    }

    private void OnInitHurtRank(params object[] args)
    {
        // Same index check as the army list, against the damage list count.
        int index = (int)args[0];
        if (index >= mHurtData.Count)
        {
            Log.error("item错误");
        }
        else
        {
            GameObject item = InitOneHurtItem(mHurtData[index], null);
            mHurtScroll.nodeList[index] = item;
        }
    }

    private void OnUpdateHurtRank(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mHurtData.Count)
        {
            Log.error("item错误");
        }
        else
        {
            // Reused damage row passed by the scroll view, refilled in place.
            GameObject item = args[1] as GameObject;
            GfHurtRankData data = mHurtData[index];
            InitOneHurtItem(data, item);
        }
    }

    private GameObject InitOneHurtItem(GfHurtRankData data, GameObject obj)
    {
        // Fresh damage rows are cloned from their own template under the damage scroll view.
        if (obj == null)
            obj = NGUITools.AddChild(mHurtScroll.gameObject, mHurtRankItem);
        obj.SetActive(true);
        Transform tran = obj.transform;
        UISprite medal = tran.Find("medal").GetComponent<UISprite>();
        SetMedal(medal, data.rank);
        tran.Find("rank").GetComponent<FUILabel>().setText(data.rank.ToString());
        tran.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv.ToString());
        tran.Find("roleName").GetComponent<FUILabel>().setText(data.name);
        tran.Find("hurtPoint").GetComponent<FUILabel>().setText(Lang.get("GuildFight_rankHurt"));
        tran.Find("hurtPoint/point").GetComponent<FUILabel>().setText(data.hurt.ToString());
        // The player icon path comes from GameUtils.GetUserIcon using the row's icon id.
        tran.Find("iconBg/icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(data.iconId), null, true);
        tran.Find("armyName").GetComponent<FUILabel>().setText(Lang.get("rank_UnionLab"));
        tran.Find("armyName/name").GetComponent<FUILabel>().setText(data.armyName);
        GameObject vipBg = tran.Find("vipBg").gameObject;
        // A VIP level of zero or below hides the badge; both branches set its state so a reused
        // row does not keep the last row's badge.
        if (data.vip > 0)
        {
            vipBg.SetActive(true);
            vipBg.transform.Find("vip").GetComponent<FUILabel>().setText(data.vip.ToString());
        }
        else
            vipBg.SetActive(false);
        return obj;
    }

    private void SetMedal(UISprite medal, int rank)
    {
        // Shown first and hidden again in the last branch, so any rank other than 1, 2 or 3,
        // including 0 or negative, has no medal.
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
        // Sets the sprite to its native size, then rescales it to a height of 75 keeping its
        // aspect ratio: a native 100 by 50 sprite becomes 150 by 75.
        medal.MakePixelPerfect();
        int height = 75;
        // Dividing by 1f makes the division floating point; the cast below drops any fraction of
        // the width.
        float width = medal.width / 1f / medal.height * height;
        medal.height = height;
        medal.width = (int)width;
    }

    private void OnArmyRankBtnClick(GameObject go)
    {
        // Clicking the tab already selected does nothing at all.
        if (!ChangeBtnState(go.transform, mArmyRoot.gameObject)) return;
        if (!mHasGetData[0])
        {
            // Takes the model's list as it is now; reLoad gets its count once, so rows only follow
            // this count until another reload.
            mArmyData = mModel.ArmyRankList;
            mArmyScroll.reLoad(mArmyData.Count);
            mHasGetData[0] = true;
        }
        mTittle.setText(Lang.get("GuildFight_rankArmyTittle"));
        mArmyTipRoot.SetActive(true);
        mHurtTipRoot.SetActive(false);
    }

    private void OnHurtRankBtnClick(GameObject go)
    {
        // Same repeat-click guard as the army tab.
        if (!ChangeBtnState(go.transform, mHurtRoot.gameObject)) return;
        // The flag is set only inside the reply, so leaving and returning to this tab before the
        // reply arrives sends another request.
        if (!mHasGetData[1])
        {
            GameNetBase.getNet<GuildDefinitelyNet>().OnGetRank(1, () =>
            {
                mHasGetData[1] = true;
                mHurtData = mModel.HurtRankList;
                // Rows are built only once the reply has filled the model's damage list.
                mHurtScroll.reLoad(mHurtData.Count);
                // Same not-ranked rule as InitData, applied to the values the reply brought.
                if (mModel.MyHurtRank > 0)
                    mHurtMyRank.setText(mModel.MyHurtRank.ToString());
                else
                    mHurtMyRank.setText(Lang.get("GuildFight_notInRank"));
                mHurtMyHurt.setText(mModel.MyHurt.ToString());
            });
        }
        // Title and tip area switch at once, before any reply arrives.
        mTittle.setText(Lang.get("GuildFight_rankHurtTittle"));
        mArmyTipRoot.SetActive(false);
        mHurtTipRoot.SetActive(true);
    }

    /// <summary>
    /// Returns false when go is already the selected tab; otherwise shows panel, marks go selected,
    /// restores the previous tab's normal look, hides the previous panel and records both.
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
        // The previous panel is hidden after the new one is shown; on the first call there is
        // none.
        if (mLaseShowPanel != null) mLaseShowPanel.SetActive(false);
        mLastSelectTab = go;
        mLaseShowPanel = panel;
        return true;
    }

    private void OnCloseBtnClick(GameObject go)
    {
        // Closes this widget through the base view.
        Close();
    }
}
