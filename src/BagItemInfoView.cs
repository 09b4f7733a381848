/*
 * Shows the detail panel for one bag item: icon, name, description, owned count, sell price, and
 * an action button whose label and click behaviour depend on the item's show type and child type.
 * InitItemInfoPanel stores the ItemData, calls RefreshView and subscribes to bag updates.
 * RefreshView fills the labels, sets the sell button through SetButtonState and then rebinds the
 * action button in SetItemButton. The button callbacks read the ItemData field when clicked and
 * pass work to the parent BagItemView, spawn child widgets or send a request through BagNet.
 * OnUpdateItemInfo redraws only the count when the item on display changes in the bag.
 */
using System.Collections.Generic;
using static Def;
using UnityEngine;

public class BagItemInfoView : BaseViewWidgets {
	private Transform item;
	private UILabel itemName;
	private Transform ItemInfoRoot;
	private UILabel itemCount;
	private UILabel itemDes;
	private UISprite moneyType;
	private UILabel SellPrice;
	private UILabel price;
	private FUIButton SellButton;
	private FUIButton ItemButton;
	private UILabel _have;
	/// <summary>
	/// Set by InitItemInfoPanel. The click callbacks read this field when they run, so
	/// re-initialising the panel also changes what existing callbacks act on.
	/// </summary>
	public ItemData ItemData;

	protected override void Awake() {
		base.Awake();
		// Every widget below is found relative to Bg/itemInfoRoot, so the prefab must keep these
		// child paths.
		ItemInfoRoot = transform.Find("Bg/itemInfoRoot");
		item = ItemInfoRoot.Find("Item");
		itemName = Utils.FindObj<UILabel>(ItemInfoRoot, "Name");
		itemCount = Utils.FindObj<UILabel>(ItemInfoRoot, "HaveCount");
        _have = Utils.FindObj<UILabel>(ItemInfoRoot, "Have/Have");
		itemDes = Utils.FindObj<UILabel>(ItemInfoRoot, "DesBg/Des");
		moneyType = Utils.FindObj<UISprite>(ItemInfoRoot, "SellPrice/MoneyType");
		SellPrice = Utils.FindObj<UILabel>(ItemInfoRoot, "SellPrice");
		price = Utils.FindObj<UILabel>(ItemInfoRoot, "SellPrice/Price");
		SellButton = Utils.FindObj<FUIButton>(transform, "Bg/BtnSell");
		ItemButton = Utils.FindObj<FUIButton>(transform, "Bg/BtnEquipInfo");
        // The property panel nodes are looked up here but declared in the region at the end of the
        // class.
        this.mProp = this.ItemInfoRoot.Find("DesBg/Prop").gameObject;
        this.mPropItem = this.mProp.transform.Find("pItem").gameObject;
        this.mPropScrollView = Utils.FindObj<UIScrollView>(this.mProp.transform, "Scroll View");
        this.mPropGrid = Utils.FindObj<UIGrid>(this.mProp.transform, "Scroll View/Grid");
        this.mPropDesc = Utils.FindObj<FUILabel>(this.mProp.transform, "Des");
		// A global RefreshDataAndView event redraws the whole panel through RefreshView, which
		// returns early while no ItemData is set.
		AddEventListenerTarget(GlobalEvent.inst, eEventName.RefreshDataAndView, RefreshView);
	}
	protected override void OnDestroy() {
		base.OnDestroy();
		// Removes the bag update listener that InitItemInfoPanel adds.
		GlobalEvent.remove(eEventName.BagUpdateItem, OnUpdateItemInfo);
	}
	
	//set item button
	private void SetItemButton() {
		// Clears the role equip info that the SoulStone callback sets, before the button is bound
		// again.
		HeroRoleModel.inst.ClearMRoleEquipInfo();
		// The default layout shows the description and hides the property panel; only the Equip
		// case swaps them.
		itemDes.gameObject.SetActive(true);
        this.mProp.SetActive(false);
		switch (ItemData.baseData.showType) {
		case ItemShowType.Chips:
			ItemButton.UI_Label.text = Lang.get("BagItem_CompositeBtn");
			ItemButton.OnClickCallback = (GameObject Go) => {
				Log.l("show comp");
				ParentView.GetComponent<BagItemView>().ShowCompositeChildView(ItemData);
			};
			break;
		case ItemShowType.SoulStone:
			ItemButton.UI_Label.text = Lang.get("BagItem_DetailBtn");
			ItemButton.OnClickCallback = (GameObject Go) => {
				// The RoleConfig key is the numeric sid minus 3000, so sid "3012" gives key "12".
				// The config goes to HeroRoleModel before the show event is dispatched, so the
				// opened view can read it.
				RoleConfig roleConfig = Config.getConfig("RoleConfig")[(ItemData.sid.ToInt() - 3000).ToString()] as RoleConfig;
				HeroRoleModel.inst.SetMRoleEquipInfo(ItemData.sid, 1, roleConfig);
				GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
			};
			break;
		case ItemShowType.Stuff:
			ItemButton.UI_Label.text = Lang.get("BagItem_DetailBtn");
			ItemButton.OnClickCallback = (GameObject Go) => {
				ParentView.GetComponent<BagItemView>().ShowItemDetailView(ItemData);
			};
			itemDes.gameObject.SetActive(true);
			mProp.SetActive(false);
			break;
		case ItemShowType.Equip:
			ItemButton.UI_Label.text = Lang.get("BagItem_DetailBtn");
			ItemButton.OnClickCallback = (GameObject Go) => {
				ParentView.GetComponent<BagItemView>().ShowItemDetailView(ItemData);
			};
            itemDes.gameObject.SetActive(false);
			mProp.SetActive(true);
			mPropScrollView.ResetPosition();
            // The grid is emptied before rebuilding so that rows from a previously shown item do
            // not remain.
            mPropGrid.transform.clearChild();
            // Each propValue entry is a pair. Index 0 is the property key, used for the IsShowProp
            // filter and as the Lang key; index 1 is the value shown after "+".
            int len = this.ItemData.baseData.propValue.Length;
            for (int i = 0; i < len; i++) {
				if (!GameUtils.IsShowProp(this.ItemData.baseData.propValue[i][0])) {
					continue;
				}
                // The bracketed hex codes are NGUI color tags and [-] ends the current color, so
                // the property name and the value get separate colors.
                var showValue = "[5B4638]" + Lang.get(this.ItemData.baseData.propValue[i][0]) + "[-][267913]+ " + this.ItemData.baseData.propValue[i][1] + "[-]";
				// Clones the pItem template under the grid and activates the copy.
				var go = NGUITools.AddChild(this.mPropGrid.gameObject, this.mPropItem);
                go.SetActive(true);
                go.GetComponent<FUILabel>().text = showValue;
            }
            // Tells the grid to lay out the new rows on its next update.
            this.mPropGrid.repositionNow = true;
            this.mPropDesc.text = ItemData.baseData.desc;
			break;
		case ItemShowType.Consume:
			// Consume items branch on child type. For ExpLiquid, the player level is checked
			// against limitLv at click time, and a tip replaces the add-exp view when the level is
			// too low.
			if (ItemData.baseData.childType == ItemChildType.ExpLiquid) {
				ItemButton.UI_Label.text = Lang.get("BagItem_UseBtn");
				ItemButton.OnClickCallback = Go => {
					if (UserInfoModel.inst.Lv < ItemData.baseData.limitLv) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantUseProp"), Vector3.zero);
					} else {
						ParentView.GetComponent<BagItemView>().ShowAddExpView(ItemData);
					}
				};
			} else if (ItemData.baseData.childType == ItemChildType.physicalLiquid) {
				ItemButton.UI_Label.text = Lang.get("BagItem_UseBtn");
				ItemButton.OnClickCallback = Go => {
					// Each click spawns the UsePwoer prefab, taken from the root view's transform
					// dictionary, as a child of this panel.
					var usePower = GetWidgets<BagUsePwoerView>(RootView.ViewInfo.TransfDic["UsePwoer"], transform);
					usePower.Init(ItemData);
				};
			} else if (ItemData.baseData.childType == ItemChildType.TreasureBox) {
				ItemButton.UI_Label.text = Lang.get("BagItem_UseBtn");
				ItemButton.OnClickCallback = Go => {
					var viewTemp = GetWidgets<BagTreasureUseView>(RootView.ViewInfo.TransfDic["BagTreasureUseView"], transform);
					viewTemp.SetData(ItemData);
				};
			} else if (ItemData.baseData.childType == ItemChildType.BoxOfLevel) {
				ItemButton.UI_Label.text = Lang.get("BagItem_UseBtn");
				ItemButton.OnClickCallback = Go => {
					var viewTemp = GetWidgets<BagTreasureUseView>(RootView.ViewInfo.TransfDic["BagTreasureUseView"], transform);
					viewTemp.SetData(ItemData);
				};
			} else if (ItemData.baseData.childType == ItemChildType.BoxSelectTool) {
				ItemButton.UI_Label.text = Lang.get("BagItem_UseBtn");
				// Opens through a server request instead of a local view.
				ItemButton.OnClickCallback = BoxSelectToolOnClickEvent;
			} else {
                // Any other consumable falls back to the detail view.
                ItemButton.UI_Label.text = Lang.get("BagItem_DetailBtn");
				ItemButton.OnClickCallback = Go => {
					ParentView.GetComponent<BagItemView>().ShowItemDetailView(ItemData);
				};
			}
			break;
		}
	}
	//更新道具信息
	private void OnUpdateItemInfo(params object[] pars) {
		// Handler for BagUpdateItem; pars[0] is expected to be the changed ItemData.
		ItemData data = null;
		if (pars.Length > 0) {
			data = pars[0] as ItemData;
		}
		// Acts only when the changed item has the same base id as the one on display.
		if (ItemData != null && data.baseData.id == ItemData.baseData.id) {
			// A count of zero leaves the panel unchanged.
			if (data.count == 0) return;
			itemCount.text = GetHaveCount(data);
			// Equip chips and saint stones hide the Have caption, the same way RefreshView does.
			if (data.baseData.childType == ItemChildType.equipChip || data.baseData.childType == ItemChildType.saintStone) {
				_have.gameObject.SetActive(false);
			}
			else {
				_have.gameObject.SetActive(true);
			}
			// Keeps the displayed ItemData in step with the pushed data, and logs an error when
			// the two counts differed.
			if (data.count != ItemData.count) {
				ItemData.count = data.count;
				Log.error("the item data in bag not update...");
			}
		}
	}
	/// <summary>
	/// Builds the owned-count text with NGUI color tags.
	/// </summary>
	private string GetHaveCount(ItemData data) {
		string count = "";
		switch (data.baseData.childType) {
		case ItemChildType.equipChip:
			ItemCompositeConfig comp = null;
			// Equip chips show progress toward the first composite recipe as count/required. For
			// example, 3 owned with partsCount[0] of 10 gives "3/10" in the tag used when the
			// count is below the requirement. Without a composite config the text stays empty.
			if (data.baseData.composite != null && data.baseData.composite.Length != 0) {
				comp = Config.get<ItemCompositeConfig>(data.baseData.composite[0]);
			}
			if (comp != null) {
				var color = data.count >= comp.partsCount[0] ? "[267913]" : "[9E1A13]";
				count = color + data.count + "[-][5F3335]/" + comp.partsCount[0] + "[-]";
			}
			break;
		case ItemChildType.saintStone:
			var rid = data.baseData.roleId;
			var roleData = BagModel.inst.GetRoleDataBySid(rid);
            int failCount = data.count;
			// Saint stones show the plain count, the same as the default case.
			count = "[5F3335]" + failCount + "[-]";
			break;
		default:
			count = "[5F3335]" + data.count + "[-]";
			break;
		}
		return count;
	}
	public void InitItemInfoPanel(ItemData itemInfo, bool isClickSelf = false) {
        // A null itemInfo leaves the panel and its subscriptions unchanged.
        if(itemInfo != null)
        {
            this.ItemData = itemInfo;
            RefreshView();
            GlobalEvent.add(eEventName.BagUpdateItem, OnUpdateItemInfo);
            if (isClickSelf)
            {
                // Simulates a click on the action button. This must come after RefreshView, which
                // binds the callback for the current item.
                ItemButton.SendMessage("OnClick");
            }
        }
	}
	private void RefreshView(params object[] _args) {
		if (ItemData == null) return;
		// The item node holds the CommonItem icon. It is cleared first so that each refresh
		// creates exactly one icon.
		item.transform.clearChild();
		CommonItem items = GetWidgets<CommonItem>(RootView.ViewInfo.TransfDic["Item"], item);
		items.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(ItemData.baseData, 0, "", false));
		// BoxOfLevel names depend on the player's current level.
		if (ItemData.baseData.childType == ItemChildType.BoxOfLevel) {
			itemName.text = GameUtils.GetBoxOfLevelItemName(ItemData.baseData, UserInfoModel.inst.Lv);
		}
		else {
			itemName.text = ItemData.baseData.name;
		}
		itemDes.text = ItemData.baseData.desc;
		// price is [currency type, unit price]. A null or empty array means the item can't be
		// sold, so the price label shows fixed text and the sell button is put in its disabled
		// state.
		if (ItemData.baseData.price == null || ItemData.baseData.price.Length == 0) {
			SellPrice.enabled = false;
			moneyType.gameObject.SetActive(false);
			price.text = Lang.get("ScriptLang_164");
			SetButtonState(UIButtonColor.State.Disabled);
		}
		else {
			SellPrice.enabled = true;
			moneyType.gameObject.SetActive(true);
			SetButtonState(UIButtonColor.State.Normal);
			// price[0] is cast to GoodsResType to choose the currency icon; price[1] is the unit
			// price.
			moneyType.spriteName = GameUtils.GetIconNameByGoodsResType((GoodsResType)ItemData.baseData.price[0]);
			price.text = "[5F330D]" + ItemData.baseData.price[1] + "[-]";
		}
		
		itemCount.text = GetHaveCount(ItemData);
		if (ItemData.baseData.childType == ItemChildType.equipChip || ItemData.baseData.childType == ItemChildType.saintStone) {
			_have.gameObject.SetActive(false);
		}
		else {
			_have.gameObject.SetActive(true);
		}
		// The action button is rebound last so that it uses the ItemData just displayed.
		SetItemButton();
	}
	/// <summary>
	/// Switches the sell button between opening the sell view and showing a no-sell tip. Both
	/// states also set the label's effect color.
	/// </summary>
	private void SetButtonState(UIButtonColor.State type) {
		switch (type) {
		case UIButtonColor.State.Normal:
			SellButton.GetComponentInChildren<FUILabel>().effectColor = new Color(0.36f, 0.04f, 0.05f);
			SellButton.OnClickCallback = Go => {
				ParentView.GetComponent<BagItemView>().ShowItemSellView(ItemData);
			};
			SellButton.SetBttonDisableState(type);
			break;
		case UIButtonColor.State.Disabled:
			var bg = SellButton.GetComponent<UISprite>();
			// The disable styling is applied only when the background sprite is not already black.
			if (bg.color != Color.black) {
				SellButton.SetBttonDisableState(type);
			}
			SellButton.GetComponentInChildren<FUILabel>().effectColor = new Color(0.17f, 0.17f, 0.17f);
			SellButton.OnClickCallback = Go => {
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_NoSellItem"));
			};
			break;
		}
	}

	/// <summary>
	/// Asks the server for the selectable rewards of this box and opens the reward picker when the
	/// reply arrives.
	/// </summary>
	private void BoxSelectToolOnClickEvent(GameObject go) {
		CallBack<ErlArray> handler = msg => {
			var array = msg;

			Dictionary<string, bool> data = new Dictionary<string, bool>();
			List<ChooseRewardData> Awards = new List<ChooseRewardData>();
			// Reply layout: element 0 holds the maximum number of picks and element 1 holds the
			// list of reward entries.
			ErlByte erlArray = (ErlByte)array.Value[0];
			ErlArray rewardsInfoArray = (ErlArray)array.Value[1];

			for (var i = 0; i < rewardsInfoArray.Value.Length; i++) {
				ErlArray rewardsInfo = (ErlArray)rewardsInfoArray.Value[i];
				Awards.Add(new ChooseRewardData(rewardsInfo));
				// ChooseId is the 1-based position, so the first reward gets "1".
				Awards[i].ChooseId = (1 + i).ToString();
			}
			// The picker prefab loads asynchronously. Once loaded it is created under the root
			// view, not under this panel.
			AssetsCachePool.Load(null, Paths.getOtherRes("Common/CommonGetSelectRewardsView"), (cacheInfo, para) => {
				GameObject go1 = (GameObject)cacheInfo.assetsData.DebugObj;
				CommonGetSelectRewardsView commonGetSelectRewardsView = GetWidgets<CommonGetSelectRewardsView>(go1.transform, RootView.transform);
				// The pick limit is the byte's string form parsed as an int.
				commonGetSelectRewardsView.iMultiselectMaxNum = int.Parse(erlArray.getValueString());
				commonGetSelectRewardsView.SelectRewardsBoxID = ItemData.sid;
				commonGetSelectRewardsView.ShowAwards(Awards);
			});
		};

		// ItemData.sid is sent with the request and read again in the load callback.
		GameNetBase.getNet<BagNet>().OnOpenSelectBox(ItemData.sid, handler);
	}

	#region propClickEffectMethod
	/// <summary>
	/// Equip property panel: mProp is the container, mPropItem is the row template cloned for each
	/// property, and mPropDesc shows the description that itemDes shows for other items.
	/// </summary>
	private GameObject mProp;
	private GameObject mPropItem;
	private UIScrollView mPropScrollView;
	private UIGrid mPropGrid;
	private FUILabel mPropDesc;
	#endregion
}
