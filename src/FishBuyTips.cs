/*
 * Popup that offers to buy an extra fishing attempt. shouView fills in the price and the remaining
 * count, and the pay button asks the server for the purchase, then updates local money and the
 * bought count and closes.
 */
using UnityEngine;
using Lorbebex;

/// <summary>
/// 钓鱼购买次数提示
/// </summary>
public class FishBuyTips : BaseViewWidgets
{

	[ViewComponentBindAttribute(AbsolutePath = "BG/Sprite/Label")]
	public FUILabel label1;
	
	[ViewComponentBindAttribute(AbsolutePath = "BG/Sprite/Sprite/Label")]
	public FUILabel label2;
		
	[ViewComponentBindAttribute(AbsolutePath = "BG/numLabel")]
	public FUILabel numLabel;

	[ViewComponentBindAttribute(AbsolutePath = "BG/CloseBtn")]
	public FUIButton CloseBtn;

	[ViewComponentBindAttribute(AbsolutePath = "BG/PayBtn")]
	public FUIButton PayBtn;

	/// <summary>
	/// Price saved by shouView and deducted after a successful purchase. It stays 0 if shouView was
	/// never called.
	/// </summary>
	private int rmb;

	protected override void Start ()
	{
		base.Start ();
		CloseBtn.OnClickCallback = CloseClick;
		PayBtn.OnClickCallback = PayClick;
	}

	public void shouView(int money,int num)
	{
		rmb = money;
		label2.text = Lang.get ("buy_vitality_needCost",money);
		numLabel.text = Lang.get ("Archery_BuyView_RemainDesc",num);
	}
	
	private void CloseClick (GameObject go)
	{
		Close ();
	}

	private void PayClick (GameObject go)
	{
        // The activity UID, held as a long, is narrowed to int for the request. The local changes
        // happen only in this callback, which FishingNet runs when the reply is not an error
        // string.
        GameNetBase.getNet<FishingNet>().FishingBuyTime((int)FishingModel.inst.ActivityUID,delegate
        {
			UserInfoModel.inst.UseMoneyByType (Def.GoodsResType.rmb, rmb);
			FishingModel.inst.haveBuyCount++;
			Close();
		});

	}
}
