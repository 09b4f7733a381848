/*
 * Fills one row of the fishing leaderboard from a FishingRankInfo. Awake caches the child widgets
 * by path, so it must run before UpdateRank. UpdateRank then writes the rank, level, name and
 * icon, plus a count that depends on the board type: type 1 shows the number of fish caught, and
 * type 2 shows the largest fish's name and weight, looked up in FishingConfig. Ranks of 3 or less
 * also get a medal sprite.
 */
using UnityEngine;

public class FIshingRankItem : BaseViewWidgets {
    private Transform mTrans;
    private UISprite mRank;
    private FUILabel mRankLab1;
    private FUILabel mLevelLab;
    private FUILabel mNameLab;
    private FUITexture mIconTex;
    private FUILabel mFishCount;
    private FUILabel mCount;
    private FishingRankInfo mData;
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;

        mRank = find<UISprite>(mTrans, "medal");
        mRankLab1 = find<FUILabel>(mTrans, "rank");
        mLevelLab = find<FUILabel>(mTrans, "iconBg/lv");
        mNameLab = find<FUILabel>(mTrans, "countget/name");
        mIconTex = find<FUITexture>(mTrans, "iconBg/icon");
        mFishCount = find<FUILabel>(mTrans, "countget/weight");
        mCount = find<FUILabel>(mTrans, "countget");
       
    }
    protected override void Start()
    {
        base.Start();
        
    }

    public void UpdateRank(FishingRankInfo data,int type)
    {
        mData = data;
        // A rank of 3 or less shows the medal sprite picked by GetStr. Any higher rank hides the
        // medal, so only the number label is left.
        if (mData.mRank<=3)
        {
            mRank.spriteName = GetStr(mData.mRank);
            mRank.gameObject.SetActive(true);
        }
        else
        {
            mRank.gameObject.SetActive(false);
        }
        // Any type other than 1 or 2 leaves mCount and mFishCount with whatever text they already
        // held.
        if (type == 1)
        {
            mCount.text = Lang.get("FishCountTitle");
            mFishCount.text = mData.mGetFishCount.ToString();
        }
        else if(type == 2)
        {
            mCount.text = Lang.get("FishMaxGetTitle");
            // Fish configs are keyed by the fish type number as a string. For example, type 5
            // looks up "5".
            FishingConfig fishConfig = GameConfig.get<FishingConfig>(mData.mMaxFishType.ToString());
            mFishCount.text = Lang.get("MyFishMaxGetTitle_2", fishConfig.name, mData.mMaxFishWeight.ToString());
        }
        mRankLab1.text = mData.mRank.ToString();
        mLevelLab.text = mData.mLv.ToString();
        mNameLab.text = mData.mName.ToString();
        mIconTex.load(GameUtils.GetUserIcon(mData.mIcon));
    }

    /// <summary>
    /// Maps 1 to gold and 2 to silver. Every other value falls through to bronze, which is why
    /// UpdateRank only calls it for ranks of 3 or less.
    /// </summary>
    string GetStr( int rank )
    {
        if (rank == 1)
            return "medal_gold";
        else if (rank == 2)
            return "medal_silver";
        return "medal_bronze";
    }
}
