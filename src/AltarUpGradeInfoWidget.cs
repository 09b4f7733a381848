/*
 * Lists every property tier of the model's current altar slot for one hero. Start reads ShowArgs
 * and, in mode 1, stores the hero id before InitView builds one row per tier. Each row has its
 * stat lines, tier number, fight requirement and a served or unserved state. Flat stats pass
 * through GetProp, which renames and merges aliased keys before they are printed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AltarUpGradeInfoWidget : BaseViewWidgets {
	private Transform InfoItemTran;
	private Transform PropertyItemTran;

	private UIGrid InfosGrid;
	private string heroid;
	private int altarFight;
	private FUIButton mCloseBtn;
	private FUIButton mMaskBtn;


	protected override void Awake() {
		base.Awake();
		InfoItemTran = this.transform.Find("Template/Info");
		PropertyItemTran = this.transform.Find("Template/propertyItem");
		InfosGrid = this.find<UIGrid>(this.transform, "Content/ScrollView/Grid");
		mCloseBtn = this.find<FUIButton>(this.transform, "Content/Close");
		mMaskBtn = this.find<FUIButton>(this.transform, "Mask");
	}

	protected override void Start() {
		base.Start();
		mCloseBtn.OnClickCallback = go => {
			Close();
		};

		mMaskBtn.OnClickCallback = go => {
			Close();
		};

		// ShowArgs layout for mode 1 is [0] the mode as int, [1] the hero id string and [2] a
		// fight value; any other mode leaves the grid empty.
		if (ShowArgs != null && ShowArgs.Length > 0) {
			switch ((int)ShowArgs[0]) {
			case 1:
				heroid = (string)ShowArgs[1];
				altarFight = (int)ShowArgs[2];
				InitView();
				break;
			default:
				break;
			}
		}
	}

	public void InitView() {
		AltarSlotConfig slotInfos = GameConfig.get<AltarSlotConfig>(GodsAltarModel.inst.slotIndex.ToString());
		Utils.clearChild(InfosGrid.transform);
		// Row i pairs property[i] with fightRq[i], so fightRq needs at least as many entries as
		// property.
		for (int i = 0; i < slotInfos.property.Length; i++) {
			GameObject go = NGUITools.AddChild(InfosGrid.gameObject, InfoItemTran.gameObject);

			AltarPropertyLib altarProperty = GameConfig.get<AltarPropertyLib>(slotInfos.property[i]);

			List<PropItem> props = new List<PropItem>();
			List<PropItem> percentProps = new List<PropItem>();
			GodsAltarModel.CleanUpPropertyToShow(ref props, altarProperty, false);
			GodsAltarModel.CleanUpPropertyToShow(ref percentProps, altarProperty, true);

			UIGrid Grid = this.find<UIGrid>(go.transform, "Bg/ScrollView/Grid");
			int propCount = 0;

			Utils.clearChild(Grid.transform);
			List<PropItem> _props = GetProp(props);
			for (int j = 0; j < _props.Count; j++) {
				propCount++;
				GameObject proper = NGUITools.AddChild(Grid.gameObject, PropertyItemTran.gameObject);
				// Aliased percent values were already divided by 100, e.g. 1500 shows as
				// "15%".
				string str = (_props[j].isPercent == true) ? _props[j].value + "%" : _props[j].value.ToString();
				proper.GetComponent<FUILabel>().text = Lang.get("altar_property_item_detail_info", _props[j].propName, str);
			}
			// Entries from the second list are printed as raw values, without alias merging or a
			// percent sign.
			for (int j = 0; j < percentProps.Count; j++) {
				propCount++;
				GameObject proper = NGUITools.AddChild(Grid.gameObject, PropertyItemTran.gameObject);
				proper.GetComponent<FUILabel>().text = Lang.get("altar_property_item_detail_info", percentProps[j].propName, percentProps[j].value.ToString());
			}
			Grid.repositionNow = true;

			FUILabel Hint = this.find<FUILabel>(go.transform, "Hint");
			Hint.text = (i + 1).ToString();

			FUILabel FightVal = this.find<FUILabel>(go.transform, "Fight/Val");
			FightVal.text = slotInfos.fightRq[i];

			Transform State1 = go.transform.Find("State1");
			Transform State2 = go.transform.Find("State2");

			// propCount counts lines from both lists, so a row with three or fewer lines in total
			// loses its collider.
			if (propCount <= 3) {
				go.transform.GetComponent<BoxCollider>().enabled = false;
			}

			bool IsInServe = false;
			var altarPerSlot = GodsAltarModel.inst.altarInfo.altarAllSlots[GodsAltarModel.inst.slotIndex];
			if (altarPerSlot.enable) {
				// Row indexes are compared with the count from GetStrInServe: a count of 2 marks
				// rows 0 and 1 as State1 and later rows as State2. A disabled slot shows State2 on
				// every row.
				IsInServe = GodsAltarModel.inst.GetStrInServe(heroid, true) > i;
			}
			State1.gameObject.SetActive(IsInServe);
			State2.gameObject.SetActive(!IsInServe);
		}
		InfosGrid.repositionNow = true;
	}

	/// <summary>
	/// Builds the display list. Keys without a PropOtherNameConfig entry are copied under their own
	/// key, while aliased keys take the alias name and are keyed by replaceName. A repeated
	/// unaliased key makes Dictionary.Add throw, so those input keys must be unique.
	/// </summary>
	private List<PropItem> GetProp(List<PropItem> propItems) {
		Dictionary<string, PropItem> changedProps = new Dictionary<string, PropItem>();
		List<PropItem> props = new List<PropItem>();
		for (int i = 0; i < propItems.Count; i++) {
			if (!GameConfig.contains<PropOtherNameConfig>(propItems[i].propKey)) {
				PropItem prop = new PropItem();
				prop.propKey = propItems[i].propKey;
				prop.propName = propItems[i].propName;
				prop.value = propItems[i].value;
				changedProps.Add(prop.propKey, prop);
				props.Add(prop);
			}
			else {
				PropOtherNameConfig otherProp = GameConfig.get<PropOtherNameConfig>(propItems[i].propKey);
				// Of several keys sharing one replaceName, only the first is kept; later values
				// are dropped, not added.
				if (!changedProps.ContainsKey(otherProp.replaceName)) {
					PropItem prop = new PropItem();
					prop.propKey = propItems[i].propKey;
					prop.propName = otherProp.name;
					prop.value = propItems[i].value;
					if (otherProp.percent == 1) {
						prop.value = prop.value / 100f;
						prop.isPercent = true;
					}
					changedProps.Add(otherProp.replaceName, prop);
					props.Add(prop);
				}
			}
		}
		return props;
	}
}
