/*
 * Fills the real-rank reward page once at Start: the player's rank from GalaxyBattleModel, one
 * rule line per GalaxyRealRankRuleConfig entry, one reward row per GalaxyRankConfig tier, and the
 * two reward amounts of the tier holding the player's rank. Rows are cloned from template objects
 * and laid out by the table and grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class GalaxyRealRankAwardView : BaseViewWidgets
{
    Transform mTrans;

    FUILabel mRankTips;
    FUILabel mMyRank;
    FUILabel mProfitTips;
    FUITexture mArenaMoreCoin;
    FUILabel mArenaMoreCoinCount;
    FUITexture mCoin;
    FUILabel mCoinCount;

    FUILabel mAwardTips;
    UISprite mAwardBg;
    UIGrid mAwardGrid;

    UITable mRuleTable;
    GameObject mRuleItem;

    GameObject mAwardItem;
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;

        mRankTips = mTrans.Find("scroll/myRank").GetComponent<FUILabel>();
        mMyRank = mTrans.Find("scroll/myRank/rank").GetComponent<FUILabel>();
        mProfitTips = mTrans.Find("scroll/profitTips").GetComponent<FUILabel>();
        mArenaMoreCoin =mTrans.Find("scroll/profitTips/arenaMoreCoin").GetComponent<FUITexture>();
        mArenaMoreCoinCount = mTrans.Find("scroll/profitTips/arenaMoreCoin/count").GetComponent<FUILabel>();
        mCoin =mTrans.Find("scroll/profitTips/Coin").GetComponent<FUITexture>();
        mCoinCount = mTrans.Find("scroll/profitTips/Coin/count").GetComponent<FUILabel>();

        mAwardTips = mTrans.Find("scroll/awardTips").GetComponent<FUILabel>();
        mAwardBg = mTrans.Find("scroll/awardTips/bg").GetComponent<UISprite>();
        mAwardGrid = mTrans.Find("scroll/awardTips/grid").GetComponent<UIGrid>();

        mRuleTable = mTrans.Find("scroll/UITableParent/table").GetComponent<UITable>();
        mRuleItem = mTrans.Find("ruleItem").gameObject;

        mAwardItem = mTrans.Find("awardItem").gameObject;
    }
    protected override void Start()
    {
        base.Start();
        InitData();
    }

    void InitData()
    {
        mRankTips.setText(Lang.get("galaxtRealRankAwardRankTips"));
        int rank = ClassStaticEx.ToInt(
                    GalaxyBattleModel.inst.GetGalaxyInfo().RankNum);
        // Ranks of zero or below, or above 10000, show the not-in-rank text; the same number is
        // still used below to pick a tier.
        if (rank <= 0 || rank > 10000)
            mMyRank.setText(Lang.get("galaxtNotInRank"));
        else
            mMyRank.setText(rank.ToString());

        Dictionary<string, ConfigData> ruleDic = GameConfig.getConfig<GalaxyRealRankRuleConfig>();
        foreach (GalaxyRealRankRuleConfig con in ruleDic.Values)
        {
            GameObject go = NGUITools.AddChild(mRuleTable.gameObject,mRuleItem);
            go.SetActive(true);
            go.transform.Find("rule").GetComponent<FUILabel>().setText(con.rule);
        }
        // Lays out the rule rows added by the loop above.
        mRuleTable.Reposition();

        GalaxyRankConfig con2 = null;
        mAwardTips.setText(Lang.get("galaxtRealRankAwardTips"));
        Dictionary<string, ConfigData> awardDic = GameConfig.getConfig<GalaxyRankConfig>();
        // Every tier gets a row; con2 keeps the last tier whose inclusive range holds rank, so
        // rank 5 with tiers 1–1 and 4–10 picks 4–10.
        foreach (GalaxyRankConfig con in awardDic.Values)
        {
            InitAwardItem(con);
            if (con.min <= rank && rank <= con.max)
                con2 = con;
        }
        mAwardGrid.Reposition();

        mProfitTips.setText(Lang.get("galaxtRealRankAwardProfitTips"));
        // With no matching tier the icons fall back to money and GalaxyCoin and both counts show
        // x0.
        if (con2 == null)
        {
            mCoin.load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.money),
                                                null, true);
            mArenaMoreCoin.load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.GalaxyCoin),
                                                null, true);
            mArenaMoreCoinCount.setText("x" + 0);
            mCoinCount.setText("x" + 0);
        }
        else
        {
            // In each awards entry, element 0 is cast to Def.GoodsResType for the icon and element
            // 2 is the amount; element 1 is not read. awards[0] fills the mArenaMoreCoin slot and
            // awards[1] the mCoin slot.
            mArenaMoreCoin.load(GameUtils.GetIconPathByGoodsResType((Def.GoodsResType)con2.awards[0][0]),
                                                null, true);
            mArenaMoreCoinCount.setText("x" + con2.awards[0][2]);
            mCoin.load(GameUtils.GetIconPathByGoodsResType((Def.GoodsResType)con2.awards[1][0]),
                                                null, true);
            mCoinCount.setText("x" + con2.awards[1][2]);
        }
        // The background grows with the tier count: a cellHeight of 100 and 5 tiers give 100 * 5 +
        // 20 = 520.
        mAwardBg.height = (int)(mAwardGrid.cellHeight * awardDic.Count + 20);
    }

    /// <summary>
    /// Adds one reward row from the mAwardItem template: a medal for tiers starting at rank 1, 2 or
    /// 3, the rank range, and the two reward icons with counts read the same way as in InitData.
    /// </summary>
    void InitAwardItem(GalaxyRankConfig con)
    {
        Transform trans = NGUITools.AddChild(mAwardGrid.gameObject, mAwardItem).transform;
        trans.gameObject.SetActive(true);
        UISprite medal = trans.Find("medal").GetComponent<UISprite>();
        medal.gameObject.SetActive(false);
        if (con.min == 1)
        {
            medal.spriteName = "medal_gold";
            medal.gameObject.SetActive(true);
        }
        else if (con.min == 2)
        {
            medal.spriteName = "medal_silver";
            medal.gameObject.SetActive(true);
        }
        else if (con.min == 3)
        {
            medal.spriteName = "medal_bronze";
            medal.gameObject.SetActive(true);
        }
        // True only when one of the three cases above turned the medal on and all its parents are
        // active; only then is it resized.
        if (medal.gameObject.activeInHierarchy)
            SetMedal(medal);
        FUILabel rank = trans.Find("rank").GetComponent<FUILabel>();
        // A single-rank tier shows one number; a range such as min 4, max 10 shows "4~10" with
        // fontSize 40.
        if (con.min == con.max)
            rank.setText(con.min.ToString());
        else
        {
            rank.fontSize = 40;
            rank.setText(con.min + "~" + con.max);
        }
            
        trans.Find("tips").GetComponent<FUILabel>().setText(Lang.get("galaxtRealRankGetTip"));
        trans.Find("arenaMoreCoin").GetComponent<FUITexture>().load(GameUtils.GetIconPathByGoodsResType((Def.GoodsResType)con.awards[0][0]),
                                                null, true);
        trans.Find("arenaMoreCoin/count").GetComponent<FUILabel>().setText("x" + con.awards[0][2]);
        trans.Find("coin").GetComponent<FUITexture>().load(GameUtils.GetIconPathByGoodsResType((Def.GoodsResType)con.awards[1][0]),
                                                null, true);
        trans.Find("coin/count").GetComponent<FUILabel>().setText("x" + con.awards[1][2]);
    }
    /// <summary>
    /// Resets the sprite to its native size, then scales it to height 73 keeping its aspect ratio:
    /// a native 80 by 100 sprite gives 1f * 80 / 100 * 73 = 58.4, so width 58. The 1f keeps the
    /// division in floating point.
    /// </summary>
    void SetMedal(UISprite medal)
    {
        medal.MakePixelPerfect();
        float width = 1f * medal.width / medal.height * 73;
        medal.height = 73;
        medal.width = (int)width;
    }
}
