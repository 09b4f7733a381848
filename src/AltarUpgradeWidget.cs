/*
 * Serves two flows in one popup. The two-argument InitView sets up activating a star of the role
 * picked in an AltarChooseRoleWidget: it lists the star's added stats, the role's star row and the
 * material cost, and checks whether activation is allowed. The parameterless InitView, called from
 * Start, instead sets up raising the altar level, unless _isupgradeView was already set; it
 * compares this level's stats with the next and shows the star requirement and cost. Both flows
 * send a request through GodsAltarNet and, in its callback, deduct the shown costs from local
 * items and close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AltarUpgradeWidget : BaseViewWidgets {
	private Transform propItem = null;
	private Transform commonItem = null;
	private Transform StarTrans = null;

	private UIGrid PropsGrid;							//添加属性列表
	private FUILabel LeftNum; //星级左
	private FUILabel RightNum; //星级右
	private UITable MaterialTable;				//材料需求
	private FUILabel starNeed;							//星级需求
	private FUIButton confirmBtn;						//确认按钮
	private FUIButton CloseBtn;						    //关闭按钮
	private AltarChooseRoleWidget AltarChoRolWidView;   //选择宠物
	/// <summary>
	/// Set only by the two-argument InitView. When true, the InitView run from Start returns at
	/// once, so the activation layout survives only if that setup happens before Start.
	/// </summary>
	private bool _isupgradeView = false;
	private FUILabel _Title;
	private FUILabel _RoleName;
	private FUILabel _FiltNum;
	/// <summary>
	/// A 1-based star number taken from WillStar and read as fightRq[_index - 1] and
	/// property[_index - 1], so it must be at least 1 and within both arrays.
	/// </summary>
	private int _index = 0;
	private FUILabel _ButLabel;
	private FUILabel _name;
	private UIGrid _Grid;
	private FUILabel _Hint;
	private FUILabel _CostName;
	private UISprite _stars;
	/// <summary>
	/// Activation cost from CostProp(Sid, -1). It is listed in the material table, checked by
	/// CheckResEnough and deducted locally once the server accepts.
	/// </summary>
	private string[][] costProp;
	private RoleData curRole;
	/// <summary>
	/// Assigned in InitAddAtt and read by isCanActiveBtn, so InitAddAtt must run before any button
	/// check.
	/// </summary>
	public AltarSlotConfig slotConfig;
	public List<PropItem> perProps;

	protected override void Awake() {
		base.Awake();
		propItem = this.transform.Find("PropItem");
		commonItem = ViewInfo.TransfDic["item"];
		StarTrans = this.transform.Find("Star");
		Transform Content = this.transform.Find("Content");
		LeftNum = this.find<FUILabel>(Content, "Stars/left/num");
		RightNum = this.find<FUILabel>(Content, "Stars/right/num");
		PropsGrid = this.find<UIGrid>(Content, "ChangeHint/PropsPanel/Grid");
		MaterialTable = this.find<UITable>(Content, "bg/Material/Table");
		starNeed = this.find<FUILabel>(Content, "StarNeed/Num");
		confirmBtn = this.find<FUIButton>(Content, "Btn");
		CloseBtn = this.find<FUIButton>(Content, "CloseBtn");
		FUIButton mask = this.find<FUIButton>(this.transform, "Mask");
		mask.OnClickCallback = arg0 => Close();
		_Title = this.find<FUILabel>(Content, "Title");
		_ButLabel = this.find<FUILabel>(Content, "Btn/Label");
		_RoleName = this.find<FUILabel>(Content, "RoleName/Label");
		_Grid = this.find<UIGrid>(Content, "RoleName/Grid");
		_FiltNum = this.find<FUILabel>(Content, "FiltNum/Label");
		_Hint = this.find<FUILabel>(Content, "hint");
		_CostName = this.find<FUILabel>(Content, "CostName");
		_stars = this.find<UISprite>(this.transform, "Stars");
		_name = this.find<FUILabel>(Content, "RoleName/name");
	}

	protected override void Start() {
		base.Start();
		CloseBtn.OnClickCallback = go => Close();
		InitView();
	}

	//激活流程-其他UI
	public void InitView(bool isupgradeView, object obj) {
		this._isupgradeView = isupgradeView;
		AltarChoRolWidView = obj as AltarChooseRoleWidget;
		this._index = GodsAltarModel.inst.WillStar;
		// The chooser must already have a current role whose heroId is a key of the model's roles.
		curRole = GodsAltarModel.inst.roles[AltarChoRolWidView._mCurChooseRole.heroId];
		costProp = GodsAltarModel.inst.CostProp(curRole.Sid, -1);
		// With false nothing is toggled, and the layout keeps the template's visibility.
		if (isupgradeView) {
			LeftNum.transform.parent.parent.gameObject.SetActive(!isupgradeView);
			starNeed.transform.parent.gameObject.SetActive(!isupgradeView);
			_RoleName.transform.parent.gameObject.SetActive(isupgradeView);
			_FiltNum.gameObject.SetActive(isupgradeView);
		}

		_Title.text = Lang.get("altar_role_blessing");
		_Hint.text = Lang.get("altar_activation_hint");
		_CostName.text = Lang.get("altar_actication_material");
		_ButLabel.text = Lang.get("VipChange_Hint04");
		_RoleName.text = Lang.get("altar_activeation_add_att");
		_name.text = "[DC143C]" + curRole.GetName(true, false) + "[-]";

		// Order matters: InitAddAtt loads slotConfig, which isCanActiveBtn reads next.
		InitMaterialTable();
		InitAddAtt();
		Strint(_index);
		isCanActiveBtn();
		confirmBtn.OnClickCallback = null;
		confirmBtn.OnClickCallback = OnClickActivation;
	}

	private void Strint(int count) {
		Utils.clearChild(_Grid.transform);
		for (int i = 0; i < count; i++) {
			GameObject mStar = NGUITools.AddChild(_Grid.gameObject, _stars.gameObject);
			mStar.SetActive(true);
		}
		_Grid.repositionNow = true;
	}

	/// <summary>
	/// Returns a code for whether activation is allowed. 0 means allowed. 1 means the role's
	/// GodsAltarFight is below this star's requirement. 2 means the role has recorded progress but
	/// _index is neither the next star nor the slot's last. 4 means nothing is recorded and _index
	/// is not 1. 3 means resources fall short, and it overrides the others. Example with five stars
	/// and fight met: recorded 1 and _index 3 gives 2, while recorded 2 and _index 3 gives 0. Any
	/// nonzero code passes true to SetButtonState.
	/// </summary>
	public int isCanActiveBtn() {
		int _isactivationbut = 0;
		if (slotConfig.fightRq[this._index - 1].ToInt() > curRole.GodsAltarFight)
			_isactivationbut = 1;
		if (GodsAltarModel.inst.mActionfin.ContainsKey(curRole.Sid)) {
			if (_isactivationbut != 1) {
				if (GodsAltarModel.inst.mActionfin[curRole.Sid] + 1 != this._index && this._index < slotConfig.fightRq.Length) _isactivationbut = 2;
			}
		} else {
			if(this._index !=1)
			_isactivationbut = 4;
		}
		if (!GodsAltarModel.inst.CheckResEnough(costProp, false))
			_isactivationbut = 3;
		if (_isactivationbut != 0) FunOpenManager.GetInstance().SetButtonState(confirmBtn, true);
		else FunOpenManager.GetInstance().SetButtonState(confirmBtn, false);
		return _isactivationbut;
	}

	/// <summary>
	/// Rechecks on every click so the tip matches the current state; codes 2 and 4 share one
	/// message.
	/// </summary>
	private void OnClickActivation(GameObject go) {
		int isbut = isCanActiveBtn();
		if (isbut != 0) {
			string tipstr = string.Empty;
			switch (isbut) {
			case 1:
				tipstr = Lang.get("GodsAltar_altar_power_not_enough");
				break;
			case 2:
			case 4:
				tipstr = Lang.get("GodsAltar_altar_no_star_info");
				break;
			case 3:
				tipstr = Lang.get("GodsAltar_altar_not_consume");
				break;
			}
			GlobalEvent.dispatch(eEventName.SmallTipsShow, tipstr);
		} else {
			// Slot info is remembered before the request is sent. The request carries one posId →
			// heroId pair and 1 as its second argument.
			GodsAltarModel.inst.RememberSlotInfo();
			Dictionary<int, string> tmpRoleDic = new Dictionary<int, string>();
			tmpRoleDic.Add(AltarChoRolWidView._mCurChooseRole.posId, AltarChoRolWidView._mCurChooseRole.heroId);
			// Runs only on server success. Fight data is recomputed and the parent altar view
			// refreshed, then each costProp entry is deducted from local items, and finally the
			// chooser and this popup close.
			GameNetBase.getNet<GodsAltarNet>().UpdateAltarHero(tmpRoleDic, 1, () => {
				GodsAltarModel.inst.UpdateGodsFightData(true);
				(AltarChoRolWidView.ParentView as GodsAltarView).RefreshAltar();

				for (int j = 0; j < costProp.Length; j++) {
					AwardData award = ItemUtils.Convert(costProp[j]);
					ItemUtils.ConsumeAward(award);
				}

				AltarChoRolWidView.Close();
				Close();
			});
		}
	}

	/// <summary>
	/// A null argument falls back to costProp. The table is not cleared, so every call appends one
	/// CommonItem per cost entry. When an item's info is a CommonItemInfo, a click on it opens the
	/// composite and equipment view for that item and count under the fixed role config "1002". The
	/// table is laid out again after each item loads.
	/// </summary>
	private void InitMaterialTable(string[][] propcost = null) {
		if (propcost == null) {
			propcost = costProp;
		}
		for (int i = 0; i < propcost.Length; i++) {
			CommonItem item = GetWidgets<CommonItem>(commonItem, MaterialTable.transform);
			ItemUtils.LoadConsumeItem(item, propcost[i], new GeneralCommonInfo() { C_Scroll = true, C_IsClick = true, C_Size = 0.9f, C_ShowNum = true }, (go, info) => {
				if (info is CommonItemInfo) {
					CommonItemInfo itemInfo = (CommonItemInfo)info;
					FUIButton button = item.GetComponentInChildren<FUIButton>();
					button.OnClickCallback = qu => {
						RoleConfig mRoleSid = Config.get<RoleConfig>("1002");
						HeroRoleModel.inst.SetMRoleEquipInfo(itemInfo.I_ItemCfg.id, itemInfo.I_Num, mRoleSid);
						GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
					};
				}

				MaterialTable.Reposition();
			});
		}
	}

	/// <summary>
	/// Loads the config of the model's slot, then expands and merges the stats of star _index. Each
	/// gained stat goes in the past label, with the next label hidden and the item's sprite off.
	/// The star's fight requirement goes to _FiltNum.
	/// </summary>
	private void InitAddAtt() {
		GodsAltarModel model = GodsAltarModel.inst;
		slotConfig = GameConfig.get<AltarSlotConfig>(GodsAltarModel.inst.slotIndex + "");
		perProps = new List<PropItem>();
		AltarPropertyLib altarProperty = GameConfig.get<AltarPropertyLib>(slotConfig.property[_index - 1]);
		GodsAltarModel.CleanUpPropertyToShow(ref perProps, altarProperty, false);
		List<PropItem> gainProps = model.GetPropItemMerge(perProps);
		Utils.clearChild(PropsGrid.transform);
		for (int i = 0; i < gainProps.Count; i++) {
			GameObject item = NGUITools.AddChild(PropsGrid.gameObject, propItem.gameObject);
			item.GetComponent<UISprite>().enabled = false;
			item.SetActive(true);
			item.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
			FUILabel tLabel = this.find<FUILabel>(item.transform, "past");
			tLabel.text = Lang.get("altar_property_item_detail_info", gainProps[i].propName, gainProps[i].value.ToString());
			FUILabel tLabel2 = this.find<FUILabel>(item.transform, "next");
			tLabel2.gameObject.SetActive(false);
		}
		PropsGrid.repositionNow = true;
		_FiltNum.setText(slotConfig.fightRq[_index - 1]);
	}

	//不可提升星级界面
	public void InitView() {
		if (_isupgradeView)
			return;
		_Grid.transform.parent.gameObject.SetActive(false);
		_FiltNum.transform.parent.gameObject.SetActive(false);
		confirmBtn.OnClickCallback = null;
		confirmBtn.OnClickCallback = OnClickUpgradeBtn;
		_Hint.text = Lang.get("altar_upgrade_hint");
		_CostName.text = Lang.get("altar_upgrade_material");
		_ButLabel.text = Lang.get("altar_upgrade");


		// Only the look is disabled here; OnClickUpgradeBtn checks CheckAltarCanUpgrade again
		// before sending.
		if (!GodsAltarModel.inst.CheckAltarCanUpgrade(false)) {
			confirmBtn.SetBttonDisableState(UIButtonColor.State.Disabled);
			confirmBtn.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
		}
		LeftNum.text = GodsAltarModel.inst.altarInfo.AltarLv.ToString();
		RightNum.text = (GodsAltarModel.inst.altarInfo.AltarLv + 1).ToString();
		AltarConfig altarBefore = GameConfig.get<AltarConfig>(GodsAltarModel.inst.altarInfo.AltarLv + "");
		AltarConfig altarAfter = GameConfig.get<AltarConfig>((GodsAltarModel.inst.altarInfo.AltarLv + 1) + "");
		AltarPropertyLib altarPropertyBefore = GameConfig.get<AltarPropertyLib>(altarBefore.property);
		AltarPropertyLib altarPropertyAfter = GameConfig.get<AltarPropertyLib>(altarAfter.property);
		List<PropItem> propsBefore = new List<PropItem>();
		GodsAltarModel.CleanUpPropertyToShow(ref propsBefore, altarPropertyBefore, false);
		List<PropItem> percentPropsBefore = new List<PropItem>();
		GodsAltarModel.CleanUpPropertyToShow(ref percentPropsBefore, altarPropertyBefore, true);
		List<PropItem> propsAfter = new List<PropItem>();
		GodsAltarModel.CleanUpPropertyToShow(ref propsAfter, altarPropertyAfter, false);
		List<PropItem> percentPropsAfter = new List<PropItem>();
		GodsAltarModel.CleanUpPropertyToShow(ref percentPropsAfter, altarPropertyAfter, true);

		Utils.clearChild(PropsGrid.transform);

		GodsAltarModel model = GodsAltarModel.inst;
		List<PropItem> props_b = new List<PropItem>();
		List<PropItem> propps_b = new List<PropItem>();
		List<PropItem> props_a = new List<PropItem>();
		List<PropItem> propps_a = new List<PropItem>();
		props_b = model.GetPropItemMerge(propsBefore);
		propps_b = model.GetPropItemMerge(percentPropsBefore);
		props_a = model.GetPropItemMerge(propsAfter);
		propps_a = model.GetPropItemMerge(percentPropsAfter);

		for (int i = 0; i < props_b.Count; i++) {
			GameObject item = NGUITools.AddChild(PropsGrid.gameObject, propItem.gameObject);
			item.SetActive(true);
			item.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
			FUILabel past = this.find<FUILabel>(item.transform, "past");
			FUILabel next = this.find<FUILabel>(item.transform, "next");
			past.text = Lang.get("altar_property_item_detail_info", props_b[i].propName, props_b[i].value.ToString());

			// The next-level value is matched by propKey; an unmatched row keeps the template's
			// next text.
			int index = model.ContainsPropKey(props_a, props_b[i].propKey);
			if (index != -1) {
				PropItem pi = props_a[index];
				next.text = Lang.get("altar_property_item_detail_info", pi.propName, pi.value.ToString());
			}
		}

		for (int i = 0; i < propps_b.Count; i++) {
			GameObject item = NGUITools.AddChild(PropsGrid.gameObject, propItem.gameObject);
			item.SetActive(true);
			item.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
			FUILabel past = this.find<FUILabel>(item.transform, "past");
			FUILabel next = this.find<FUILabel>(item.transform, "next");
			past.text = Lang.get("altar_property_item_detail_info", propps_b[i].propName, propps_b[i].value.ToString());

			int index = model.ContainsPropKey(propps_a, propps_b[i].propKey);
			if (index != -1) {
				PropItem pi = propps_a[index];
				next.text = Lang.get("altar_property_item_detail_info", pi.propName, pi.value.ToString());
			}
		}
		PropsGrid.repositionNow = true;

		//星级
		int request = GodsAltarModel.inst.GetStarRequest(100);
		// The requirement is compared with the starCount of the slot config keyed by the next
		// level's slotCount. It shows green when met and red otherwise; for example, 7 of 9 shows
		// red "x 7/9".
		int count = GameConfig.get<AltarSlotConfig>(altarAfter.slotCount + "").starCount;
		if (request >= count) {
			starNeed.text = "[5f330d]x [-][38C03E]" + GodsAltarModel.inst.GetStarRequest(100) + "[-][5f330d]/" + count + "[-]";
		} else {
			starNeed.text = "[5f330d]x [-][DE3514]" + GodsAltarModel.inst.GetStarRequest(100) + "[-][5f330d]/" + count + "[-]";
		}
		//材料消耗
		InitMaterialTable(altarAfter.cost);
	}

	/// <summary>
	/// Inside the callback, the level is incremented before ShowUpgradeSuc because the success view
	/// reads AltarLv − 1 and AltarLv. The cost then comes from the new level's config, which is the
	/// altarAfter.cost listed before the click.
	/// </summary>
	private void OnClickUpgradeBtn(GameObject arg0) {
		if (GodsAltarModel.inst.CheckAltarCanUpgrade()) {
			GodsAltarModel.inst.RememberSlotInfo();
			GameNetBase.getNet<GodsAltarNet>().UpgradeAltar(delegate {
				(ParentView as GodsAltarView).LockAltarBtn(true);
				GodsAltarModel.inst.altarInfo.AltarLv += 1;
				(ParentView as GodsAltarView).ShowUpgradeSuc();
				//消耗
				AltarConfig nextAltarConfig = GameConfig.get<AltarConfig>(GodsAltarModel.inst.altarInfo.AltarLv.ToString());
				for (int i = 0; i < nextAltarConfig.cost.Length; i++) {
					AwardData award = ItemUtils.Convert(nextAltarConfig.cost[i]);
					ItemUtils.ConsumeAward(award);
				}

				GodsAltarModel.inst.UpdateGodsFightData(true);
				Close();
			});
		}
	}

	/// <summary>
	/// Opens the composite and equipment view for one item, with the needed count and the given
	/// role's config.
	/// </summary>
	private void ClickEvolutionNeedIconHandle(RoleData roleData, string itemSid, int needNum) {
		ItemConfig itemCfg = Config.get<ItemConfig>(itemSid);
		List<string> propDesLst = new List<string>();
		for (int i = 0; i < itemCfg.propValue.Length; i++) {
			propDesLst.Add(Lang.get(itemCfg.propValue[i][0]) + " + " + itemCfg.propValue[i][1]);
		}

		RoleConfig mRoleSid = Config.get<RoleConfig>(roleData.Sid);
		HeroRoleModel.inst.SetMRoleEquipInfo(itemSid, needNum, mRoleSid);
		GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
	}
}
