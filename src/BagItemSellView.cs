/*
 * Lets the player choose how many of one item to sell and sends the sale to the server.
 * InitSellView fills the fixed labels and binds the max, min, subtract, add and sell buttons. The
 * four count buttons and the slider change sellCountValue and then call InitView, and the buttons
 * also call SetSliderShow, so the count label, the total and the slider stay in step.
 * OnSliderChange maps the slider's 0–1 value back to a count. A successful sale removes the items
 * from BagModel, credits the money, shows an award tip and closes the view.
 */
using System.Collections.Generic;
using static Def;
using UnityEngine;
public class BagItemSellView : BaseViewWidgets {
	private Transform item;
	private UILabel sellCountResult;
	private UILabel sellPrice;
	private UISprite moneyType;
	private UILabel haveCount;
	private UILabel itemName;
	private Transform itemRoot;
	private FUIButton sellButton;
	private FUIButton subButton;
	private FUIButton addButton;
	private FUIButton maxButton;
	private FUIButton minButton;
	private UISlider mSlider;
	private GameObject mask;
	private UILabel sellResult;
	private UISprite sellMoneyType;
	private ItemData itemInfo;
	/// <summary>
	/// Number of items to sell, kept between 1 and the owned count, or 0 when none are owned.
	/// </summary>
	private int sellCountValue = 1;
	/// <summary>
	/// Seconds during which Update forces the slider to refresh every frame.
	/// </summary>
	private float mRefreshTime = 2f;
	protected override void Awake() {
		base.Awake();
		itemRoot = transform.Find("Bg/itemInfoRoot");
		item = itemRoot.Find("Item");
		sellPrice = Utils.FindObj<UILabel>(itemRoot, "SellPrice/Price");
		moneyType = Utils.FindObj<UISprite>(itemRoot, "SellPrice/MoneyType");
		sellButton = Utils.FindObj<FUIButton>(transform, "Bg/BtnSell");
		sellResult = Utils.FindObj<UILabel>(itemRoot, "SellResultBg/SellResult");
		sellCountResult = Utils.FindObj<UILabel>(itemRoot, "SellCountBg/SellCount");
		sellMoneyType = Utils.FindObj<UISprite>(itemRoot, "SellResultBg/SellMoneyType");
		addButton = Utils.FindObj<FUIButton>(itemRoot, "SellCountBg/BtnAdd");
		subButton = Utils.FindObj<FUIButton>(itemRoot, "SellCountBg/BtnSub");
		maxButton = Utils.FindObj<FUIButton>(itemRoot, "SellCountBg/BtnMax");
		minButton = Utils.FindObj<FUIButton>(itemRoot, "SellCountBg/BtnMin");
		mSlider = Utils.FindObj<UISlider>(itemRoot, "SellCountBg/Slider");
		haveCount = Utils.FindObj<UILabel>(itemRoot, "HaveCount");
		itemName = Utils.FindObj<UILabel>(itemRoot, "Name");
		mask = transform.Find("Mask").gameObject;
	}

	protected override void Start() {
		base.Start();
		EventDelegate.Add(mSlider.onChange, OnSliderChange);
		// Clicking the background mask closes the view.
		UIEventListener.Get(mask).onClick = _go => {
			OnClose();
		};
	}

	protected override void Update() {
		base.Update();
		if (mRefreshTime > 0) {
			mRefreshTime -= Time.deltaTime;
			mSlider.ForceUpdate();
		}
	}

	
	/// <summary>
	/// Redraws the owned count, the "selected/owned" label and the total from sellCountValue. When
	/// none are owned it also forces the selection to 0.
	/// </summary>
	private void InitView() {
		haveCount.text = itemInfo.count.ToString();
		if (itemInfo.count == 0) sellCountValue = 0;
		sellCountResult.text = sellCountValue + "/" + itemInfo.count;
		sellResult.text = CaculteSellResult().ToString();
	}
	/// <summary>
	/// Expects price to hold both the currency type and the unit price, since price[0] and price[1]
	/// are read without a check.
	/// </summary>
	public void InitSellView(ItemData itemInfo) {
		this.itemInfo = itemInfo;
		item.transform.clearChild();
        CommonItem commonItem = GetWidgets<CommonItem>(RootView.ViewInfo.TransfDic["Item"], item);
		commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemInfo.baseData, 0, "", false));
		sellPrice.text = itemInfo.baseData.price[1].ToString();
		moneyType.spriteName = GameUtils.GetIconNameByGoodsResType((GoodsResType) itemInfo.baseData.price[0]);
		sellMoneyType.spriteName = GameUtils.GetIconNameByGoodsResType((GoodsResType) itemInfo.baseData.price[0]);
		itemName.text = itemInfo.baseData.name;
		InitView();
		SetSliderShow();
		// Each button sets sellCountValue, then redraws the labels and moves the slider to match.
		maxButton.OnClickCallback = delegate(GameObject Go) {
			sellCountValue = itemInfo.count;
			InitView();
			SetSliderShow();
		};
		minButton.OnClickCallback = delegate(GameObject Go) {
			sellCountValue = 1;
			if (itemInfo.count == 0) sellCountValue = 0;
			InitView();
			SetSliderShow();
		};
		subButton.OnClickCallback = delegate(GameObject Go) {
			// Subtract keeps at least 1 while any are owned, so a selection of 1 stays at 1.
			if (itemInfo.count == 0)
				sellCountValue = 0;
			else if (itemInfo.count > 0) {
				sellCountValue--;
				if (sellCountValue < 1)
					sellCountValue = 1;
			}
			InitView();
			SetSliderShow();
		};
		addButton.OnClickCallback = delegate(GameObject Go) {
			// Add is capped at the owned count, so 5 of 5 stays at 5.
			sellCountValue++;
			if (sellCountValue > itemInfo.count)
				sellCountValue = itemInfo.count;
			InitView();
			SetSliderShow();
		};
		sellButton.OnClickCallback = delegate(GameObject Go) {
			if (sellCountValue > 0) {
				var param = new Dictionary<string, int>();
				// The count is copied to a local so the server callback uses the amount actually
				// requested, even if the selection changes meanwhile.
				int sellCount = sellCountValue;
				param.Add(itemInfo.sid, sellCount);
				GameNetBase.getNet<BagNet>().SellToolItem(param, () => {
					// Runs only after BagNet's response. The bag is updated locally and the money
					// credited is sellCount times the unit price, e.g. 4 × 25 = 100.
					BagModel.inst.RemoveItem(itemInfo.sid, sellCount);
					if (itemInfo.baseData.price != null && itemInfo.baseData.price.Length != 0) {
                        var type = (GoodsResType)itemInfo.baseData.price[0];
                        int getMoney = sellCount * itemInfo.baseData.price[1];
						Log.l("the ", itemInfo.baseData.name + " has priece...", itemInfo.baseData.price[0], getMoney, " sellMoney " + getMoney);
						UserInfoModel.inst.AddMoneyByType(type, getMoney);
						GlobalEvent.dispatch(eEventName.AwardTipsShow, type, new object[] { getMoney }, Lang.get("sellGet"));
					}
					else {
						Log.l("the ", itemInfo.baseData.name + " has priece...");
					}
                    Audio.PlaySound("EffectUI/common_make_money");
					OnClose(); 
				});
			}
			else {
				// With nothing selected no request is sent and a tip is shown instead.
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_storeHasNone"), Vector3.zero);
			}
		};

	}
	private void SetSliderShow() {
		// The slider value is the selected fraction, e.g. 3 of 12 gives 0.25.
		mSlider.value =  sellCountValue/(float) itemInfo.count;
	}
	private void OnSliderChange() {
		// The product is truncated, so 12 × 0.3 = 3.6 selects 3. When any are owned and the result
		// is 0, it is raised to 1 and the slider snaps back to 1/count.
		float count = itemInfo.count * mSlider.value;
		sellCountValue = (int) count;
		if (itemInfo.count > 0 && sellCountValue == 0) {
			sellCountValue = 1;
			SetSliderShow();
		}
		InitView();
	}

	private int CaculteSellResult() {
		// Total sale value for the result label: unit price times the selected count.
		return itemInfo.baseData.price[1] * sellCountValue;
	}
}
