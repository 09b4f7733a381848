/*
 * One row of the weekly-ranking reward list. The help entry's key is shown as the rank text, keys
 * "1" to "3" get a medal sprite, and the entry's rewards fill a scrollable grid. RTPVPHelpWidget
 * calls InitView once with the item prefab, then UpdateView on later UpdateItem events.
 */
using UnityEngine;

/// <summary>
/// 周 排行Item
/// </summary>
public class PTPVPWeek : BaseViewWidgets {

    private UISprite mIcon;
    private FUILabel mNumLab;
    private UIGrid mGrid;
    private UIScrollView mScrollRect;
    private Transform mItemPre;
	private GalaxyRTPVPHelpConfig mCfg;
	protected override void Awake()
    {
        base.Awake();
        mIcon = find<UISprite>(transform, "medal");
        mNumLab = find<FUILabel>(transform, "rank");
        mGrid = find<UIGrid>(transform, "ScrollRect/Offset");
        mScrollRect = find<UIScrollView>(transform, "ScrollRect");
    }

    public void InitView(GalaxyRTPVPHelpConfig cfg,Transform pre)
    {
        mItemPre = pre;
        UpdateView(cfg);
    }

    public void UpdateView(GalaxyRTPVPHelpConfig cfg)
    {
        mCfg = cfg;
        SetRankText();
        SetRankSprite();
        SetItemGiveAward();
    }

    private void SetRankText()
    {
        mNumLab.text = mCfg.key;
    }

    private void SetRankSprite()
    {
        string name = GetIcon();
        // Keys other than "1", "2" and "3" give an empty name, which hides the medal. It is
        // switched back on when a later update has a medal key.
        if (string.IsNullOrEmpty(name))
        {
            mIcon.gameObject.SetActive(false);
            return;
        }
        mIcon.gameObject.SetActive(true);
        mIcon.spriteName = name;
    }

    private string GetIcon()
    {
        if (mCfg.key.Equals("1"))
            return "medal_gold";
        if (mCfg.key.Equals("2"))
            return "medal_silver";
        if (mCfg.key.Equals("3"))
            return "medal_bronze";
        return string.Empty;
    }

    private void SetItemGiveAward() 
    {
        // The grid is cleared before items are added, so updating the row again replaces rewards
        // rather than appending them.
        Utils.clearChild(mGrid.transform);
        int[][] datas = mCfg.gives;
        for (int i = 0; i < datas.Length; i++)
        {
            CommonItem item = GetWidgets<CommonItem>(mItemPre, mGrid.transform);
            ItemUtils.LoadAwardItem(item, datas[i], new GeneralCommonInfo() 
			{ 
				C_IsClick = true,
				C_Scroll = true,
			}, delegate (GameObject go, CommonInfo info) { });
        }

		mGrid.Reposition();
        // The position is reset after the grid is laid out, so each update starts the list at its
        // first reward.
        mScrollRect.ResetPosition();
    }
}
