/*
 * Fills one ranking row from a RankData entry: name, level, power, VIP level, user icon and rank
 * number. Ranks below 4 also show a medal sprite and right-align the rank label; other ranks hide
 * the medal and center the label.
 */
using UnityEngine;

public class MagicMirRankItem : BaseViewWidgets
{
    private UISprite mIcon;
    private FUILabel mRank;
    private FUILabel mName;
    private FUILabel mLv;
    private FUILabel mVaule;
    private FUILabel mVip;
    private FUITexture mRoleIcon;

    private RankData mData;

    protected override void Awake()
    {
        base.Awake();
        Transform trans = transform;
        mIcon = find<UISprite>(trans, "medal");
        mRank = find<FUILabel>(trans, "rank");
        mName = find<FUILabel>(trans, "name");
        mVip = find<FUILabel>(trans, "vip/Label");
        mLv = find<FUILabel>(trans, "user/lv");
        mVaule = find<FUILabel>(trans, "val/Label");
        mRoleIcon = find<FUITexture>(trans, "user/icon");
    }

    public void UpdateItem(RankData data)
    {
        mData = data;

        SetRank();
        mName.text = mData.userName;
        mLv.text = mData.userLv.ToString();
        mVaule.text = mData.power.ToString();
        mRoleIcon.load(GameUtils.GetUserIcon(mData.userIcon.ToString()), null, true);

        mVip.text = mData.vip.ToString();
    }

    private void SetRank()
    {
        // GetStr gives gold for 1, silver for 2 and bronze for anything else, so every rank under
        // 4 other than 1 and 2 shows bronze.
        if (mData.rank < 4)
        {
            mIcon.gameObject.SetActive(true);
            mIcon.spriteName = GetStr(mData.rank);
            mRank.pivot = UIWidget.Pivot.Right;
        }
        else
        {
            mIcon.gameObject.SetActive(false);
            mRank.pivot = UIWidget.Pivot.Center;
        }
        mRank.text = mData.rank.ToString();
    }

    private string GetStr(int rank)
    {
        if (rank == 1)
            return "medal_gold";
        else if (rank == 2)
            return "medal_silver";
        else
            return "medal_bronze";
    }
}
