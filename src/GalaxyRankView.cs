/*
 * Fills NGUI widgets for galaxy rankings: a live-rank row, a weekly-rank row and a weekly award
 * panel. Each row view finds its child components by path in Awake, so SetData must come after
 * Awake; SetData stores the data and fills the labels. Ranks 1 to 3 show a medal sprite scaled to
 * height 73, and any other rank shows a plain number. The award panel lists rule lines from config
 * in a table, then hands the award tiers to a recycling scroll view whose init and update events
 * fill a cell by index. Award rows hold a goods type at [0], an id at [1], a count at [2] and an
 * optional star at [3].
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of the live galaxy ranking; besides the player's details it shows the first two rewards
/// of the GalaxyRankConfig tier passed in with the data.
/// </summary>
public class GalaxyRealRankItemView : BaseViewWidgets
{
    private Transform mTrans;
    private UISprite mMedal;
    private FUILabel mMedalRank;
    private FUILabel mRank;
    private FUITexture mRoleIcon;
    private FUILabel mRoleLv;
    private FUILabel mRoleName;
    private FUILabel mWinCount;
    private FUILabel mRoleVip;
    private FUILabel mProfitTips;
    private FUITexture mArenaMoreCoinIcon;
    private FUILabel mArenaMoreCoinCount;
    private FUITexture mCoinIcon;
    private FUILabel mCoinCount;
    private GalaxyRealRankData mData;
    /// <summary>
    /// May be null, in which case both reward counts read "x0".
    /// </summary>
    private GalaxyRankConfig mGalaxyCon;

    /// <summary>
    /// Transform.Find returns null for a missing path, so any renamed child in the prefab makes
    /// GetComponent throw here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mMedal      = mTrans.Find("medal").GetComponent<UISprite>();
        mMedalRank  = mTrans.Find("medal/rank").GetComponent<FUILabel>();
        mRank       = mTrans.Find("rank").GetComponent<FUILabel>();
        mRoleIcon   = mTrans.Find("iconBg/icon").GetComponent<FUITexture>();
        mRoleLv     = mTrans.Find("iconBg/lv").GetComponent<FUILabel>();
        mRoleName   = mTrans.Find("name").GetComponent<FUILabel>();
        mWinCount   = mTrans.Find("winCount").GetComponent<FUILabel>();
        mRoleVip    = mTrans.Find("vipBg/vip").GetComponent<FUILabel>();
        mProfitTips = mTrans.Find("profitTips").GetComponent<FUILabel>();
        mArenaMoreCoinIcon  = mTrans.Find("profit/arenaMoreCoin").GetComponent<FUITexture>();
        mArenaMoreCoinCount = mTrans.Find("profit/arenaMoreCoin/count").GetComponent<FUILabel>();
        mCoinIcon           = mTrans.Find("profit/coin").GetComponent<FUITexture>();
        mCoinCount          = mTrans.Find("profit/coin/count").GetComponent<FUILabel>();
    }

    /// <summary>
    /// Rank label and medal are both hidden first, then exactly one of them is shown, so a row
    /// filled again does not keep the last rank's look.
    /// </summary>
    void InitItem()
    {
        mRoleName.setText(mData.name);
        mRoleLv.setText(mData.lv.ToString());
        mRoleIcon.load(GameUtils.GetUserIcon(mData.iconId));
        mRoleVip.setText(mData.vip.ToString());
        mWinCount.text = Lang.get("galaxtRankWinNum", mData.winCount.ToString());
        mProfitTips.setText(Lang.get("galaxtRealRankGetTip"));
        mRank.gameObject.SetActive(false);
        mMedal.gameObject.SetActive(false);
        if (mData.rank == 1)
        {
            mMedal.spriteName = "medal_gold";
            mMedal.gameObject.SetActive(true);
            mMedalRank.setText(mData.rank.ToString());
        }
        else if (mData.rank == 2)
        {
            mMedal.spriteName = "medal_silver";
            mMedal.gameObject.SetActive(true);
            mMedalRank.setText(mData.rank.ToString());
        }
        else if (mData.rank == 3)
        {
            mMedal.spriteName = "medal_bronze";
            mMedal.gameObject.SetActive(true);
            mMedalRank.setText(mData.rank.ToString());
        }
        else
        {
            mRank.gameObject.SetActive(true);
            mRank.setText(mData.rank.ToString());
        }
        // activeInHierarchy also needs every parent to be active, so the medal is only resized
        // when the row itself is active at this point.
        if (mMedal.gameObject.activeInHierarchy)
            SetMedal(mMedal);

        // Without a config the reward icons are not loaded and only the counts are set.
        if (mGalaxyCon == null)
        {
            mArenaMoreCoinCount.setText("x0");
            mCoinCount.setText("x0");
            return;
        }
        // awards[0] and awards[1] are the first two reward rows; the goods type at [0] picks the
        // icon and [2] is the count, so a row whose [2] is 50 shows "x50".
        mArenaMoreCoinIcon.load(GameUtils.GetIconPathByGoodsResType((Def.GoodsResType)mGalaxyCon.awards[0][0]));
        mArenaMoreCoinCount.setText("x" + mGalaxyCon.awards[0][2]);
        mCoinIcon.load(GameUtils.GetIconPathByGoodsResType((Def.GoodsResType)mGalaxyCon.awards[1][0]));
        mCoinCount.setText("x" + mGalaxyCon.awards[1][2]);
    }

    /// <summary>
    /// MakePixelPerfect restores the sprite's native size, then the width is scaled to keep its
    /// aspect at height 73. A native 80x100 sprite gives 80/100*73 = 58.4, truncated to width 58;
    /// the 1f keeps the division in float, where integer division would give 0.
    /// </summary>
    void SetMedal(UISprite medal)
    {
        medal.MakePixelPerfect();
        float width = 1f * medal.width / medal.height * 73;
        medal.height = 73;
        medal.width = (int)width;
    }

    /// <summary>
    /// Takes the tier config next to the row data so InitItem can show rewards; it can be null.
    /// </summary>
    public void SetData(GalaxyRealRankData data, GalaxyRankConfig config)
    {
        mData = data;
        mGalaxyCon = config;
        InitItem();
    }
}

/// <summary>
/// Weekly award panel: rule lines from GalaxyWeekRankRuleConfig in a table, and one scroll cell per
/// GalaxyWeekRankAwardConfig tier with its rank range and reward icons.
/// </summary>
public class GalaxyWeekRankAwardView : BaseViewWidgets
{
    private Transform mTrans;
    private Transform mAwardTips;
    private FUILabel mTips;
    private UISprite mAwardBg;
    private UITable mRuleTable;
    private GameObject mRuleItem;
    private GameObject mAwardItem;
    private FUIScrollView mScroll;
    /// <summary>
    /// Template for the reward icons, passed to GetWidgets for each award row.
    /// </summary>
    private Transform mCommonItem;
    /// <summary>
    /// Starts empty so a scroll event that comes before InitData finds a count of 0 and logs
    /// instead of indexing.
    /// </summary>
    private List<GalaxyWeekRankAwardConfig> mData = new List<GalaxyWeekRankAwardConfig>();

    protected override void Awake()
    {
        base.Awake();
        mTrans       = transform;
        mAwardTips   = mTrans.Find("awardTips");
        mTips        = mTrans.Find("awardTips/tips").GetComponent<FUILabel>();
        mAwardBg     = mTrans.Find("awardTips/bg").GetComponent<UISprite>();
        mRuleTable   = mTrans.Find("table").GetComponent<UITable>();
        mScroll      = mTrans.Find("awardTips/scrollRoot/scroll").GetComponent<FUIScrollView>();
        mRuleItem    = mTrans.Find("ruleItem").gameObject;
        mAwardItem   = mTrans.Find("awardItem").gameObject;
    }

    /// <summary>
    /// The handlers are added before InitData calls mScroll.reLoad, so any item event the reload
    /// raises already reaches them.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        mCommonItem = RootView.ViewInfo.DicGet("Item");
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);

        InitData();
    }

    /// <summary>
    /// Creates a new cell for index args[0] from the hidden mAwardItem template, fills it and
    /// records it in nodeList at that index; an index past the tier count logs and makes no cell.
    /// </summary>
    void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        Transform trans = NGUITools.AddChild(mScroll.gameObject, mAwardItem).transform;
        trans.gameObject.SetActive(true);

        InitAwardItem(mData[index], trans);

        mScroll.nodeList[index] = trans.gameObject;
    }

    /// <summary>
    /// A cell being reused for another index arrives as args[1] and is filled again with that
    /// tier's data.
    /// </summary>
    void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }

        GameObject grid = (GameObject)args[1];

        InitAwardItem(mData[index], grid.transform);
    }

    /// <summary>
    /// Builds the rule table first, then the tier list, and only then gives the scroll view its
    /// count.
    /// </summary>
    void InitData()
    {
        Dictionary<string, ConfigData> dic = GameConfig.getConfig<GalaxyWeekRankRuleConfig>();

        // Each value is cast to GalaxyWeekRankRuleConfig by the foreach; one rule item is made per
        // config, in the dictionary's value order.
        foreach (GalaxyWeekRankRuleConfig config in dic.Values)
        {
            GameObject item = NGUITools.AddChild(mRuleTable.gameObject, mRuleItem);
            item.SetActive(true);
            item.transform.Find("rule").GetComponent<FUILabel>().setText(config.rule);
        }

        // Lays out the rule items just added so they do not sit on top of each other.
        mRuleTable.Reposition();

        mTips.setText(Lang.get("galaxtWeekRankAwardTips"));

        Dictionary<string, ConfigData> allItem = GameConfig.getConfig<GalaxyWeekRankAwardConfig>();
        // The array of the derived type is passed as ConfigData[] through array covariance; the
        // list keeps the dictionary's value order, and scroll indexes map straight into it.
        GalaxyWeekRankAwardConfig[] itemArray = new GalaxyWeekRankAwardConfig[allItem.Count];
        allItem.Values.CopyTo(itemArray, 0);
        mData = new List<GalaxyWeekRankAwardConfig>(itemArray);

        // With no tiers the count is 0 and the scroll view has no cells.
        mScroll.reLoad(mData.Count);

    }

    /// <summary>
    /// Fills one tier cell: a medal when the tier starts at rank 1, 2 or 3, the rank text, and the
    /// reward icons. Cells are recycled, so each part is set again every time.
    /// </summary>
    void InitAwardItem(GalaxyWeekRankAwardConfig con, Transform obj)
    {
        obj.gameObject.SetActive(true);

        UISprite icon = obj.Find("medal").GetComponent<UISprite>();
        // Hidden first so a reused cell for a tier starting at 4 or more loses the medal of its
        // earlier tier.
        icon.gameObject.SetActive(false);

        if (con.min == 1)
        {
            icon.spriteName = "medal_gold";
            icon.gameObject.SetActive(true);
        }
        else if (con.min == 2)
        {
            icon.spriteName = "medal_silver";
            icon.gameObject.SetActive(true);
        }
        else if (con.min == 3)
        {
            icon.spriteName = "medal_bronze";
            icon.gameObject.SetActive(true);
        }
        if (icon.gameObject.activeInHierarchy)
            SetMedal(icon);

        FUILabel rank = obj.Find("rank").GetComponent<FUILabel>();
        // A single-rank tier shows one number, and a range shows "min~max" in a smaller font. A
        // single-rank tier takes the template's font size back, so a recycled cell does not keep 40.
        if (con.min == con.max)
        {
            rank.fontSize = mAwardItem.transform.Find("rank").GetComponent<FUILabel>().fontSize;
            rank.setText(con.min.ToString());
        }
        else
        {
            rank.fontSize = 40;
            rank.setText(con.min + "~" + con.max);
        }

        UIGrid grid = obj.Find("grid").GetComponent<UIGrid>();

        // The tier's award rows become the icons in the cell's grid.
        InitCommonItem(grid, con.award);
    }

    void SetMedal(UISprite medal)
    {
        medal.MakePixelPerfect();
        float width = 1f * medal.width / medal.height * 73;
        medal.height = 73;
        medal.width = (int)width;
    }

    /// <summary>
    /// Removes the grid's old icons first so a recycled cell does not add to the previous tier's
    /// rewards. For each award row, resource types show the count at [2], an item is looked up by
    /// the id at [1], and a role is looked up by that id and shown with a star count.
    /// </summary>
    void InitCommonItem(UIGrid grid, int[][] _award)
    {
        Utils.clearChild(grid.transform);
        for (int i=0,max = _award.Length;i<max;i++)
        {
            Def.GoodsResType type = (Def.GoodsResType)_award[i][0];
            CommonItem ci = GetWidgets<CommonItem>(mCommonItem, grid.transform);
            switch (type)
            {
                case Def.GoodsResType.exp:
                    ci.InitCommonItem(CommonItemType.RESOURCE
                        , new CommonResourceInfo(type, _award[i][2], true)
                        {
                            C_IsClick = true,
                            C_Scroll = true,
                            C_ShowTips = true
                        }, delegate(GameObject go)
                        {
                            // When the widget calls back, this flags NGUI's grid to lay itself out
                            // again on its next update, so late-loading icons are placed right.
                            grid.repositionNow = true;
                        });
                    break;
                case Def.GoodsResType.money:
                     ci.InitCommonItem(CommonItemType.RESOURCE
                        , new CommonResourceInfo(type, _award[i][2], true)
                        {
                            C_IsClick = true,
                            C_Scroll = true,
                            C_ShowTips = true
                        }, delegate(GameObject go)
                        {
                            grid.repositionNow = true;
                        });
                    break;
                case Def.GoodsResType.CoinArenaMore:
                     ci.InitCommonItem(CommonItemType.RESOURCE
                        , new CommonResourceInfo(type, _award[i][2], true)
                        {
                            C_IsClick = true,
                            C_Scroll = true,
                            C_ShowTips = true
                        }, delegate(GameObject go)
                        {
                            grid.repositionNow = true;
                        });
                    break;
                case Def.GoodsResType.GalaxyCoin:
                     ci.InitCommonItem(CommonItemType.RESOURCE
                        , new CommonResourceInfo(type, _award[i][2], true)
                        {
                            C_IsClick = true,
                            C_Scroll = true,
                            C_ShowTips = true
                        }, delegate(GameObject go)
                        {
                            grid.repositionNow = true;
                        });
                    break;
                case Def.GoodsResType.rmb:
                     ci.InitCommonItem(CommonItemType.RESOURCE
                        , new CommonResourceInfo(type, _award[i][2], true)
                        {
                            C_IsClick = true,
                            C_Scroll = true,
                            C_ShowTips = true
                        }, delegate(GameObject go)
                        {
                            grid.repositionNow = true;
                        });
                    break;
                case Def.GoodsResType.coinAthena:
                    ci.InitCommonItem(CommonItemType.RESOURCE
                        , new CommonResourceInfo(type, _award[i][2], true)
                        {
                            C_IsClick = true,
                            C_Scroll = true,
                            C_ShowTips = true
                        }, delegate(GameObject go)
                        {
                            grid.repositionNow = true;
                        });
                    break;
                case Def.GoodsResType.coinArena:
                    ci.InitCommonItem(CommonItemType.RESOURCE
                        , new CommonResourceInfo(type, _award[i][2], true)
                        {
                            C_IsClick = true,
                            C_Scroll = true,
                            C_ShowTips = true
                        }, delegate(GameObject go)
                        {
                            grid.repositionNow = true;
                        });
                    break;
                case Def.GoodsResType.coinSociaty:
                    ci.InitCommonItem(CommonItemType.RESOURCE
                        , new CommonResourceInfo(type, _award[i][2], true)
                        {
                            C_IsClick = true,
                            C_Scroll = true,
                            C_ShowTips = true
                        }, delegate(GameObject go)
                        {
                            grid.repositionNow = true;
                        });
                    break;
                case Def.GoodsResType.starSoul:
                    ci.InitCommonItem(CommonItemType.RESOURCE
                        , new CommonResourceInfo(type, _award[i][2], true)
                        {
                            C_IsClick = true,
                            C_Scroll = true,
                            C_ShowTips = true
                        }, delegate(GameObject go)
                        {
                            grid.repositionNow = true;
                        });
                    break;
                case Def.GoodsResType.Ticket:
                     ci.InitCommonItem(CommonItemType.RESOURCE
                        , new CommonResourceInfo(type, _award[i][2], true)
                        {
                            C_IsClick = true,
                            C_Scroll = true,
                            C_ShowTips = true
                        }, delegate(GameObject go)
                        {
                            grid.repositionNow = true;
                        });
                    break;
                case Def.GoodsResType.item:
                    // Config keys are strings, so the numeric id is turned to text for the lookup.
                    ItemConfig item = GameConfig.get<ItemConfig>(_award[i][1].ToString());
                    ci.InitCommonItem(CommonItemType.ITEM
                        , new CommonItemInfo(item, _award[i][2])
                        {
                            C_IsClick = true,
                            C_Scroll = true,
                            C_ShowTips = true
                        }, delegate(GameObject go)
                        {
                            grid.repositionNow = true;
                        });
                    break;
                case Def.GoodsResType.role:
                    RoleConfig role = GameConfig.get<RoleConfig>(_award[i][1].ToString());
                    // A row of length 4 gives the star at [3]; any other length falls back to the
                    // role's originalStar and logs that the star was not set.
                    int star = role.originalStar;
                    if (_award[i].Length == 4)
                        star = _award[i][3];
                    else
                        Log.error("英雄星级未配置取得是RoleConfig中的默认星级");
                    ci.InitCommonItem(CommonItemType.ROLE
                        , new CommonRoleInfo(role)
                        {
                            C_IsClick = true,
                            C_Scroll = true,
                            R_showStar = true,
                            R_StarNum = star,
                            C_ShowTips = true
                        }, delegate(GameObject go)
                        {
                            grid.repositionNow = true;
                        });
                    break;
            }
        }
        // Lays out every icon added in this pass at once; the callbacks above cover later changes.
        grid.Reposition();
    }

}

/// <summary>
/// One row of the weekly galaxy ranking; unlike the live row it needs no config, as the reward it
/// shows is the GalaxyCoin total carried in the row data.
/// </summary>
public class GalaxyWeekRankItemView : BaseViewWidgets
{
    private Transform mTrans;
    private UISprite mMedal;
    private FUILabel mMedalRank;
    private FUILabel mRank;
    private FUITexture mRoleIcon;
    private FUILabel mRoleLv;
    private FUILabel mRoleName;
    private FUILabel mWinCount;
    private FUILabel mRoleVip;
    private FUILabel mProfitTips;
    private FUITexture mArenaMoreCoinIcon;
    private FUILabel mArenaMoreCoinCount;
    private FUITexture mCoinIcon;
    private FUILabel mCoinCount;
    private GalaxyWeekRankData mData;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mMedal = mTrans.Find("medal").GetComponent<UISprite>();
        mMedalRank = mTrans.Find("medal/rank").GetComponent<FUILabel>();
        mRank = mTrans.Find("rank").GetComponent<FUILabel>();
        mRoleIcon = mTrans.Find("iconBg/icon").GetComponent<FUITexture>();
        mRoleLv = mTrans.Find("iconBg/lv").GetComponent<FUILabel>();
        mRoleName = mTrans.Find("name").GetComponent<FUILabel>();
        mWinCount = mTrans.Find("winCount").GetComponent<FUILabel>();
        mRoleVip = mTrans.Find("vipBg/vip").GetComponent<FUILabel>();
        mProfitTips = mTrans.Find("profitTips").GetComponent<FUILabel>();
        mArenaMoreCoinIcon = mTrans.Find("profit/arenaMoreCoin").GetComponent<FUITexture>();
        mArenaMoreCoinCount = mTrans.Find("profit/arenaMoreCoin/count").GetComponent<FUILabel>();
        mCoinIcon = mTrans.Find("profit/coin").GetComponent<FUITexture>();
        mCoinCount = mTrans.Find("profit/coin/count").GetComponent<FUILabel>();
    }

    void InitItem()
    {
        mRoleName.setText(mData.name);
        mRoleLv.setText(mData.lv.ToString());
        mRoleIcon.load(GameUtils.GetUserIcon(mData.iconId));
        mRoleVip.setText(mData.vip.ToString());
        mWinCount.text = Lang.get("galaxtRankWinNum", mData.winCount.ToString());
        // The first profit slot shows the GalaxyCoin icon with the row's allCount, for example
        // "x300" when allCount is 300.
        mProfitTips.setText(Lang.get("galaxtWeekRankGetTip"));
        mArenaMoreCoinIcon.load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.GalaxyCoin));
        mArenaMoreCoinCount.setText("x" + mData.allCount);

        // As in the live row, both are hidden first and one is shown, so a refilled row drops its
        // old rank look.
        mRank.gameObject.SetActive(false);
        mMedal.gameObject.SetActive(false);
        if (mData.rank == 1)
        {
            mMedal.spriteName = "medal_gold";
            mMedal.gameObject.SetActive(true);
            mMedalRank.setText(mData.rank.ToString());
        }
        else if (mData.rank == 2)
        {
            mMedal.spriteName = "medal_silver";
            mMedal.gameObject.SetActive(true);
            mMedalRank.setText(mData.rank.ToString());
        }
        else if (mData.rank == 3)
        {
            mMedal.spriteName = "medal_bronze";
            mMedal.gameObject.SetActive(true);
            mMedalRank.setText(mData.rank.ToString());
        }
        else
        {
            mRank.gameObject.SetActive(true);
            mRank.setText(mData.rank.ToString());
        }
        if (mMedal.gameObject.activeInHierarchy)
            SetMedal(mMedal);
    }

    /// <summary>
    /// Scales the medal to height 73 with its native aspect, as in the other two views; 80x100
    /// native gives width 58.
    /// </summary>
    void SetMedal(UISprite medal)
    {
        medal.MakePixelPerfect();
        float width = 1f * medal.width / medal.height * 73;
        medal.height = 73;
        medal.width = (int)width;
    }

    /// <summary>
    /// Fields come from Awake, so this must run after the view has woken.
    /// </summary>
    public void SetData(GalaxyWeekRankData data)
    {
        mData = data;
        InitItem();
    }
}
