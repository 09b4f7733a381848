/*
 * Fills one reward row for a grade. The help config's key selects a ThreeWorldLevelConfig whose
 * name and icon are shown, and the config's gives list becomes award items. InitView must run
 * first so the item template is set before UpdateView builds the items.
 */
using UnityEngine;

public class TwOver : BaseViewWidgets {

    private UIGrid mGrid;
    private FUITexture mIcon;
    private FUILabel mNameLab;
    private UIScrollView mScrollRect;

    private Transform mItemPre;
    private ThreeWorldHelpConfig mCfg;

    protected override void Awake()
    {
        base.Awake();
        mIcon = this.find<FUITexture>(transform, "medal");
        mNameLab = this.find<FUILabel>(transform, "rank");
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
        var lvCfg = GameConfig.get<ThreeWorldLevelConfig>(mCfg.key);
        SetRankText(lvCfg);
        SetRankSprite(lvCfg);
        SetItemGiveAward();
    }

    private void SetRankText(ThreeWorldLevelConfig cfg)
    {
        mNameLab.text = cfg.nickName;
    }
    private void SetRankSprite(ThreeWorldLevelConfig cfg)
    {
        mIcon.load(cfg.icon);
    }

    private void SetItemGiveAward()
    {
        // Existing items are cleared so repeated updates don't stack. Each award is loaded into a
        // clickable, scroll-aware item, then the grid is laid out and the scroll view is reset to
        // its start.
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
