/*
 * Bottom button bar of the summit PVP screen. Awake looks up the four buttons and the award red
 * dot by their child paths, and OnShow refreshes the dot and sets each button's click handler. The
 * shop and rank buttons first send a request through SummitPVPNet and open their panel in its
 * callback. The award and dan buttons create widgets from prefabs in the module view's TransfDic,
 * parented under ParentView. Closing the award panel runs RefreshRed again, so the dot reflects
 * rewards claimed inside it.
 */
using UnityEngine;

public class SummitBottomBtns : BaseViewWidgets
{
    public FUIButton UI_Shop;
	public FUIButton UI_Award;
	public GameObject UI_AwardRed;
	public FUIButton UI_Rank;
	public FUIButton UI_Dan;
	

    protected override void Awake()
    {
        base.Awake();

        UI_Shop = this.find<FUIButton>("Shop");
		UI_Award = this.find<FUIButton>("Award");
		UI_AwardRed = find("Award/Red");
		UI_Rank = this.find<FUIButton>("Rank");
		UI_Dan = this.find<FUIButton>("Dan");
	}

    protected override void OnShow()
    {
        base.OnShow();

		RefreshRed();

		UI_Shop.OnClickCallbackSimple = OnClickShop;
		UI_Award.OnClickCallbackSimple = OnClickAward;
		UI_Rank.OnClickCallbackSimple = OnClickRank;
		UI_Dan.OnClickCallbackSimple = OnClickDan;
	}
	
	/// <summary>
	/// 根据情况显示红点
	/// </summary>
	public void RefreshRed()
	{
		// The dot shows while the model reports an attack reward whose battle count has been
		// reached today but which is not yet in the claimed set.
		UI_AwardRed.SetActive(SummitPVPNetModel.Inst.IsHaveAttackReward());
	}

	/// <summary>
	/// 跳转商店
	/// </summary>
	private void OnClickShop()
	{
		SummitPVPNet.Inst.SummitShopGetData(() => GlobalEvent.dispatch(eEventName.CountdownStoreShow, CdStoreType.SummitPVPNet));
	}

	/// <summary>
	/// 显示排行窗口
	/// </summary>
	void OnClickRank()
	{
        SummitPVPNet.Inst.SummitRankGet(()=>{
            // The panel is built only in the callback of SummitRankGet. RootView is cast to
            // SummitPVPNetView to reach its prefab dictionary.
            var temp = GetWidgets<SummitPVPRankView>(((SummitPVPNetView)RootView).ViewInfo.TransfDic[typeof(SummitPVPRankView).Name], ParentView.transform);
        });
	}

	/// <summary>
	/// 显示奖励预览页面
	/// </summary>
	private void OnClickAward()
	{
		var pRoot = Facade.getModuleView<SummitPVPNetController, SummitPVPNetView>();
		if (pRoot != null)
		{
			var pAtk = GetWidgets<SummitPVPAwardView>(pRoot.ViewInfo.TransfDic[typeof(SummitPVPAwardView).Name], ParentView.transform);
			// The close handler is added before initWidget, so closing the panel always re-checks
			// the red dot after rewards may have been claimed.
			pAtk.AddEvent(eEventName.ViewClose, args => RefreshRed(), true, false);
			pAtk.initWidget(SummitPVPAwardType.SPvpAT_Attack);
		}
	}

	/// <summary>
	/// 显示段位描述
	/// </summary>
	void OnClickDan()
	{
		var pRoot = Facade.getModuleView<SummitPVPNetController, SummitPVPNetView>();
		if (pRoot != null)
		{
			var pAtk = GetWidgets<SummitPVPDanDescView>(pRoot.ViewInfo.TransfDic[typeof(SummitPVPDanDescView).Name], ParentView.transform);
		}
	}

	
}
