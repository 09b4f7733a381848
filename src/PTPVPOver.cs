/*
 * One row of the final-ranking reward list. It shows the grade named by the help entry's key, with
 * that grade's icon and name, and fills a scrollable grid with the entry's reward items.
 * RTPVPHelpWidget calls InitView once with the item prefab, then UpdateView on later UpdateItem
 * events.
 */
using UnityEngine;

/// <summary>
/// 终 排行Item
/// </summary>
public class PTPVPOver : BaseViewWidgets {

    private FUITexture mIcon;
    private FUILabel mNameLab;
    private UIGrid mGrid;
    private UIScrollView mScrollRect;
    private Transform mItemPre;
    private GalaxyRTPVPHelpConfig mCfg;

    protected override void Awake()
    {
        base.Awake();
        mIcon = find<FUITexture>(transform, "medal");
        mNameLab = find<FUILabel>(transform, "rank");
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
        // Here the help entry's key is used as a grade config key, while the weekly row shows its
        // key as plain text.
        GalaxyRTPVPGradeConfig gateCfg = GameConfig.get<GalaxyRTPVPGradeConfig>(mCfg.key);
        SetRankText(gateCfg);
        SetRankSprite(gateCfg);
        SetItemGiveAward();
    }

    private void SetRankText(GalaxyRTPVPGradeConfig cfg)
    {
        mNameLab.text = cfg.name;
    }

    private void SetRankSprite(GalaxyRTPVPGradeConfig cfg)
    {
        mIcon.load(cfg.icon);
    }

    private void SetItemGiveAward() 
    {
        // Old reward items are cleared first, so updating the row again does not stack rewards
        // from a previous entry.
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
        // The position is reset after Reposition so the scroll view starts from the first reward.
        mScrollRect.ResetPosition();
    }
}
