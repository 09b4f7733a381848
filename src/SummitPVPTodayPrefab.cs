/*
 * Row showing one dan's daily rewards. SetData stores a SummitDansCfg and builds the row: it marks
 * the row when it is the player's current dan, shows the dan icons and name, and adds one
 * CommonItem per DayAwards entry to the grid.
 */
using UnityEngine;

public class SummitPVPTodayPrefab : BaseViewWidgets
{
    /// <summary>
    /// 通用道具项
    /// </summary>
	private Transform mCommonItem;
    /// <summary>
    /// 批量物品列表
    /// </summary>
    private UIGrid AwardGrid;
	/// <summary>
	/// 当前段位标记
	/// </summary>
	private GameObject NowDan;
	/// <summary>
	/// 段位图标
	/// </summary>
	private FUITexture Dan;
	/// <summary>
	/// 段位名称；
	/// </summary>
	private FUILabel DanNameLabel;
	/// <summary>
	/// 小段图标
	/// </summary>
	private UISprite LittleDan;
	/// <summary>
	/// 当前数据
	/// </summary>
    private SummitDansCfg mData;

	protected override void Awake()
	{
		base.Awake();
		AwardGrid = find<UIGrid>("AwardGrid");
		NowDan = find("NowDan");
		Dan = find<FUITexture>("Dan");
		DanNameLabel = find<FUILabel>("DanNameLabel");
		LittleDan = find<UISprite>("LittleDan");
	}
	
    /// <summary>
    /// 初始化功能
    /// </summary>
	private void InitItem()
	{
		var data = SummitPVPNetModel.Inst.GetCurDan();
		NowDan.SetActive(mData.id == data.id);
        Dan.load(mData.Icon);
		LittleDan.spriteName = mData.littleIcon;
		GameUtils.SetSummitDanNameLab(DanNameLabel, mData);
		// The CommonItem template comes from the parent view's prefab dictionary, so ParentView
		// must be set before SetData is called.
		mCommonItem = ParentView.ViewInfo.DicGet("CommonItem");
		InitCommonItem(mData.DayAwards);
    }

	/// <summary>
	/// 初始化奖励物品
	/// </summary>
	/// <param name="_award">Award.</param>
	private void InitCommonItem(int[][] _award)
	{
		int len = _award.Length;
		for (int i = 0; i < len; i++)
		{
			CommonItem item = this.GetWidgets<CommonItem>(mCommonItem, AwardGrid.transform);
            // Each award entry is an int array loaded into its own item. Each load callback flags
            // the grid to reposition again.
            ItemUtils.LoadAwardItem(item, _award[i], new GeneralCommonInfo
            {
                C_IsClick = true,
                C_Scroll = true,
                C_ShowTips = true
            },(go,info)=> { AwardGrid.repositionNow = true; });
		}
		// Repositions once now for the items already added.
		AwardGrid.Reposition();
	}

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="data"></param>
    public void SetData(SummitDansCfg data)
    {
        mData = data;
        InitItem();
    }
}
