/*
 * Renders one ranking row: an optional medal, the rank text and a scrolling list of award items
 * rebuilt from the row data on each UpdateItem.
 */
using UnityEngine;

public class YarnRankChildRank : BaseViewWidgets
{
    private UISprite mRankIcon;
    private FUILabel mRank2;
    private UIGrid mGrid;
    private UIScrollView mScrollRect;

    private MYRankData mData;

    protected override void Awake()
    {
        base.Awake();
        mRankIcon = find<UISprite>(transform, "medal");
        mRank2 = find<FUILabel>(transform, "rank");
        mGrid = find<UIGrid>(transform, "ScrollRect/Offset");
        mScrollRect = find<UIScrollView>(transform, "ScrollRect");
    }

    public void UpdateItem(MYRankData data){
        mData = data;
        // Ranks below 4 show a medal sprite. Higher ranks hide it and rely on the rank label
        // alone.
        if(mData.rank < 4){
            mRankIcon.gameObject.SetActive(true);
            mRankIcon.spriteName = GetStr(mData.rank);
        }
        else{
            mRankIcon.gameObject.SetActive(false);
        }
        mRank2.text = mData.rankStr;
        ShowAwards();
    }

    /// <summary>
    /// 1 maps to gold and 2 to silver. Every other value, including 3 and any zero or negative
    /// rank, maps to bronze.
    /// </summary>
    private string GetStr(int rank)
    {
        if (rank == 1) return "medal_gold";
        else if (rank == 2) return "medal_silver";
        else return "medal_bronze";
    }

    private void ShowAwards()
    {
        // Clears the old award items first, so a row that is updated again does not pile up
        // entries from earlier data.
        Utils.clearChild(mGrid.transform);
        Transform item = RootView.ViewInfo.TransfDic["item"];
        for (int i = 0; i < mData.getList.Count; i++)
        {
            var common = GetWidgets<CommonItem>(item, mGrid.transform);
            ItemUtils.LoadAwardItem(common, mData.getList[i], new GeneralCommonInfo
            {
                C_IsClick = true,
                C_Scroll = true,
            });
        }
        // Reposition lays out the newly added items, and ResetPosition returns the scroll view to
        // its start.
        mGrid.Reposition();
        mScrollRect.ResetPosition();
    }
}
