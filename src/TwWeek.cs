/*
 * Fills one weekly ranking reward row. The help config's key is shown as the rank number, the top
 * three keys get a medal sprite, and the gives list becomes award items. InitView sets the item
 * template that UpdateView needs.
 */
using UnityEngine;

public class TwWeek : BaseViewWidgets {

    private UIGrid mGrid;
    private UISprite mIcon;
    private FUILabel mNumLab;
    private UIScrollView mScrollRect;

    private Transform mItemPre;
    private ThreeWorldHelpConfig mCfg;

    protected override void Awake()
    {
        base.Awake();
        mIcon = this.find<UISprite>(transform, "medal");
        mNumLab = this.find<FUILabel>(transform, "rank");
        mGrid = this.find<UIGrid>(transform, "ScrollRect/Offset");
        mScrollRect = this.find<UIScrollView>(transform, "ScrollRect");
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void InitView(ThreeWorldHelpConfig cfg, Transform pre)
    {
        mItemPre = pre;
        UpdateView(cfg);
    }
    /// <summary>
    /// 更新
    /// </summary>
    public void UpdateView(ThreeWorldHelpConfig cfg)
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
        var str = GetIcon();
        // Ranks outside 1 to 3 hide the medal. It is switched back on for the top three, so a row
        // updated from a lower rank shows it again.
        if (string.IsNullOrEmpty(str))
        {
            mIcon.gameObject.SetActive(false);
            return;
        }
        else
        {
            mIcon.gameObject.SetActive(true);
            mIcon.spriteName = str;
        }
    }
    private string GetIcon()
    {
        // Keys are compared as strings, so only exactly "1", "2" and "3" get a medal.
        if (mCfg.key.Equals("1"))
            return "medal_gold";
        else if (mCfg.key.Equals("2"))
            return "medal_silver";
        else if (mCfg.key.Equals("3"))
            return "medal_bronze";
        else
            return string.Empty;
    }

    private void SetItemGiveAward()
    {
        // The grid is cleared first so refilling the row doesn't keep old awards. The scroll view
        // is reset after the grid layout.
        Utils.clearChild(mGrid.transform);
        var arr = mCfg.gives;
        for (int i = 0; i < arr.Length; i++)
        {
            var obj = GetWidgets<CommonItem>(mItemPre, mGrid.transform);
            ItemUtils.LoadAwardItem(obj, arr[i], new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true }, delegate(GameObject go, CommonInfo info)
            {
            });
        }
        mGrid.Reposition();
        mScrollRect.ResetPosition();
    }

}
