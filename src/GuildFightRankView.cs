/*
 * Shows two guild fight rankings in tabbed scroll views: one of army entries with points and one
 * of roles with hurt values. Awake caches widgets by fixed paths, Start registers the scroll-view
 * and button callbacks, and InitData then fills the static labels and selects the army tab. Tab
 * changes go through ChangeBtnState, which records the last tab and panel so that only one panel
 * is visible. Each list is loaded once: the army list comes straight from the shared
 * GuildFightModel, and the hurt list comes after a GuildFightNet request. The scroll views call
 * back with an index to build or refill a row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuildFightRankView : BaseViewWidgets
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

    private GuildFightModel mModel;
    /// <summary>
    /// These lists are replaced by the model's list references when each tab first loads, and the
    /// scroll handlers index into them.
    /// </summary>
    private List<GfArmyRankData> mArmyData = new List<GfArmyRankData>();
    private List<GfHurtRankData> mHurtData = new List<GfHurtRankData>();

    /// <summary>
    /// Index 0 records that the army list is loaded and index 1 the hurt list, so each scroll view
    /// is reloaded only on its first load.
    /// </summary>
    private bool[] mHasGetData = new bool[2];

    protected override void Awake()
    {
        base.Awake();
        // Every lookup uses a fixed path under Content; a renamed node makes Find return null and
        // the chained GetComponent throw.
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

        mModel = GuildFightModel.inst;
    }

    protected override void Start()
    {
        base.Start();

        // The Init handlers build a new row for an index and store it in nodeList; the UpdateItem
        // handlers refill the row object passed in args[1].
        mArmyScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitArmyRank);
        mArmyScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateArmyRank);
    
        mHurtScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitHurtRank);
        mHurtScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateHurtRank);
        
        mArmyRankBtn.OnClickCallback = OnArmyRankBtnClick;
        mHurtRankBtn.OnClickCallback = OnHurtRankBtnClick;
        mCloseBtn.OnClickCallback = OnCloseBtnClick;

        // InitData runs after the handlers are registered, because it selects the army tab, and
        // that first selection reloads the army scroll view.
        InitData();
    }

    private void InitData()
    {
        mArmyTips.setText(Lang.get("GuildFight_rankArmyTips"));

        mHurtMyRankTip.setText(Lang.get("GuildFight_rankMyRank"));
        // A rank of 0 or below means the role is not ranked, so localized text replaces the
        // number; the hurt tab's network callback repeats this with fresh data.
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

        // mLastSelectTab is still null here, so ChangeBtnState goes ahead and the army tab becomes
        // the initial view.
        OnArmyRankBtnClick(mArmyRankBtn.gameObject);
    }

    private void OnInitArmyRank(params object[] args)
    {
        // args[0] is the row index; an index at or past the list size logs an error and leaves
        // that slot unset.
        int index = (int)args[0];
        if (index >= mArmyData.Count)
        {
            Log.error("item错误");
            return;
        }

        GameObject ngui_obj = InitOneArmyItem(mArmyData[index], null);
        // The new row is stored at the same index in the scroll view's node list.
        mArmyScroll.nodeList[index] = ngui_obj;
    }
    
    private void OnUpdateArmyRank(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mArmyData.Count)
        {
            Log.error("item错误");
            return;
        }
        // The existing row object is refilled in place rather than cloned again.
        GameObject ngui_obj = args[1] as GameObject;
        GfArmyRankData data = mArmyData[index];
        InitOneArmyItem(data, ngui_obj);
    }

    /// <summary>
    /// A null obj clones a new row from the army template under the scroll view; otherwise the
    /// given row is refilled. Every field is written on each call, so a reused row keeps nothing
    /// from its earlier data.
    /// </summary>
    private GameObject InitOneArmyItem(GfArmyRankData data, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mArmyScroll.gameObject, mArmyRankItem);
        obj.gameObject.SetActive(true);

        Transform tt =  obj.transform;
        UISprite medal = tt.Find("medal").GetComponent<UISprite>();
        SetMedal(medal, data.rank);

        tt.Find("rank").GetComponent<FUILabel>().setText(data.rank.ToString());
        BadgeConfig bConfig = GameConfig.get<BadgeConfig>(data.iconId);
        // A badge id with no matching config hides the row's icon, so no image from the row's
        // earlier use stays visible.
        FUITexture icon = tt.Find("icon").GetComponent<FUITexture>();
        icon.gameObject.SetActive(bConfig != null);
        if (bConfig != null)
            icon.load(bConfig.icon);
        tt.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv.ToString());
        tt.Find("armyName").GetComponent<FUILabel>().setText(data.name);
        // The point caption and its value are separate labels, with the value as a child of the
        // caption.
        tt.Find("armyPoint").GetComponent<FUILabel>().setText(Lang.get("GuildFight_rankPoint"));
        tt.Find("armyPoint/point").GetComponent<FUILabel>().setText(data.point.ToString());

        return obj;
    }

    private void OnInitHurtRank(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mHurtData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject ngui_obj = InitOneHurtItem(mHurtData[index], null);
        mHurtScroll.nodeList[index] = ngui_obj;
    }

    /// <summary>
    /// Works like OnUpdateArmyRank but on the hurt list and rows.
    /// </summary>
    private void OnUpdateHurtRank(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mHurtData.Count)
        {
            Log.error("item错误");
            return;
        }

        GameObject ngui_obj = args[1] as GameObject;
        GfHurtRankData data = mHurtData[index];
        InitOneHurtItem(data, ngui_obj);
    }

    /// <summary>
    /// Follows the same clone-or-refill rule as InitOneArmyItem, using the hurt template; the role
    /// icon path comes from GameUtils.GetUserIcon instead of a badge config.
    /// </summary>
    private GameObject InitOneHurtItem(GfHurtRankData data, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mHurtScroll.gameObject, mHurtRankItem);
        obj.SetActive(true);

        Transform tt = obj.transform;
        UISprite medal = tt.Find("medal").GetComponent<UISprite>();
        SetMedal(medal, data.rank);

        tt.Find("rank").GetComponent<FUILabel>().setText(data.rank.ToString());
        tt.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv.ToString());
        tt.Find("roleName").GetComponent<FUILabel>().setText(data.name);
        tt.Find("hurtPoint").GetComponent<FUILabel>().setText(Lang.get("GuildFight_rankHurt"));
        tt.Find("hurtPoint/point").GetComponent<FUILabel>().setText(data.hurt.ToString());
        tt.Find("iconBg/icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(data.iconId));
        GameObject vipGo = tt.Find("vipBg").gameObject;
        // The VIP badge shows only when vip is above 0; otherwise it is hidden, so a reused row
        // does not keep an earlier badge.
        if (data.vip > 0)
        {
            vipGo.SetActive(true);
            vipGo.transform.Find("vip").GetComponent<FUILabel>().setText(data.vip.ToString());
        }
        else
        {
            vipGo.SetActive(false);
        }

        return obj;
    }

    /// <summary>
    /// Ranks 1, 2 and 3 get the gold, silver and bronze sprites, resized by SetMedalSprite; any
    /// other rank, including 0 or negatives, hides the medal. The object is activated first because
    /// a reused row may have hidden it.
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
        {
            medal.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the medal to 75 pixels high and keeps the sprite's aspect ratio. MakePixelPerfect first
    /// applies the native size; a 60x80 sprite then gets width 60 / 80 * 75 = 56.25, truncated to
    /// 56.
    /// </summary>
    private void SetMedalSprite(UISprite medal)
    {
        medal.MakePixelPerfect();
        int max_height = 75;
        // Dividing by 1.0f forces float division; integer division would truncate width / height
        // to a whole number such as 0.
        float max_width = medal.width / 1.0f / medal.height * max_height;

        medal.height = max_height;
        medal.width = (int)max_width;
    }

    /// <summary>
    /// Both start null, so the first ChangeBtnState call always goes ahead.
    /// </summary>
    private Transform mLastSelectTab;
    private GameObject mLaseShowPanel;
    private void OnArmyRankBtnClick(GameObject go)
    {
        // Clicking the tab that is already selected does nothing.
        if (!ChangeBtnState(go.transform, mArmyRoot.gameObject))
            return;
        if (!mHasGetData[0])
        {
            // No request is made for this list; the model's current army list is used as is.
            mArmyData = mModel.ArmyRankList;
            // The scroll view is reloaded with the entry count, so an empty list passes 0.
            mArmyScroll.reLoad(mArmyData.Count);
            mHasGetData[0] = true;
        }
        mTittle.setText(Lang.get("GuildFight_rankArmyTittle"));
        mArmyTipRoot.SetActive(true);
        mHurtTipRoot.SetActive(false);
    }

    private void OnHurtRankBtnClick(GameObject go)
    {
        if (!ChangeBtnState(go.transform, mHurtRoot.gameObject))
            return;
        if (!mHasGetData[1])
        {
            // The request is sent with argument 1. Index 1 is set only inside the callback, so
            // leaving and reselecting this tab before the reply sends another request. The
            // callback also rewrites the rank and hurt labels that InitData set from the older
            // model values.
            GameNetBase.getNet<GuildFightNet>().OnGetRank(1, () => {
                mHasGetData[1] = true;
                mHurtData = mModel.HurtRankList;
                mHurtScroll.reLoad(mHurtData.Count);

                if (mModel.MyHurtRank > 0)
                    mHurtMyRank.setText(mModel.MyHurtRank.ToString());
                else
                    mHurtMyRank.setText(Lang.get("GuildFight_notInRank"));
                mHurtMyHurt.setText(mModel.MyHurt.ToString());
            });
        }
        // The title and the tip roots switch at once, before any reply; the list fills in when the
        // callback runs.
        mTittle.setText(Lang.get("GuildFight_rankHurtTittle"));
        mArmyTipRoot.SetActive(false);
        mHurtTipRoot.SetActive(true);
    }

    /// <summary>
    /// Returns false when go is already the selected tab. Otherwise it shows panel and go's
    /// selected background, restores the previous tab's normal background, hides the previous panel
    /// and records both as current.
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
            mLastSelectTab.Find("normalBg").gameObject.SetActive(true);;
            mLastSelectTab.Find("selectBg").gameObject.SetActive(false);;
        }
        if (mLaseShowPanel != null)
            mLaseShowPanel.SetActive(false);
        mLastSelectTab = go;
        mLaseShowPanel = panel;

        return true;
    }

    private void OnCloseBtnClick(GameObject go)
    {
        this.Close();
    }
}
