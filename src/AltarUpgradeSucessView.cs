/*
 * Shows the altar's level change once an upgrade has been accepted. InitView treats the current
 * AltarLv as the new level and AltarLv − 1 as the old one, so the level must already be
 * incremented when it is called. It then fills up to three fixed rows comparing old and new stat
 * values. Closing through the button or the mask destroys the view, and OnDestroy then raises
 * GodsAltarUpSuccess.
 */
using System.Collections.Generic;
using UnityEngine;

public class AltarUpgradeSucessView : BaseViewWidgets {
	private FUILabel befrStar;
	private FUILabel afteStar;
	private FUILabel LeftNum;
	private FUILabel RightNum;
	private FUIButton mConfirmBtn;




	protected override void Awake()
	{
		base.Awake();
		LeftNum = this.find<FUILabel>(this.transform, "Content/Stars/left/num");
		RightNum = this.find<FUILabel>(this.transform, "Content/Stars/right/num");
		mConfirmBtn = this.find<FUIButton>(this.transform, "Content/Btn");
	}

	protected override void Start()
	{
		base.Start();
		mConfirmBtn.OnClickCallback = (arg0) => {
			Close();
		};
		FUIButton mask = this.find<FUIButton>(this.transform, "Mask");
		mask.OnClickCallback = go => {
			Close();
		};
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GlobalEvent.dispatch(eEventName.GodsAltarUpSuccess);
	}

	public void InitView(int sucStarCount, int sucSlotCount) {
		// Example: AltarLv 5 shows 4 → 5 and reads AltarConfig entries "4" and "5".
		int upBefore = (GodsAltarModel.inst.altarInfo.AltarLv - 1);
		int upAfter = GodsAltarModel.inst.altarInfo.AltarLv;
		LeftNum.text = upBefore.ToString();
		RightNum.text = upAfter.ToString();

		AltarConfig altarBefore = GameConfig.get<AltarConfig>(upBefore.ToString());
		AltarConfig altarAfter = GameConfig.get<AltarConfig>(upAfter.ToString());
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


		GodsAltarModel model = GodsAltarModel.inst;
		List<PropItem> props_b = new List<PropItem>();
		List<PropItem> propps_b = new List<PropItem>();
		List<PropItem> props_a = new List<PropItem>();
		List<PropItem> propps_a = new List<PropItem>();
		props_b = model.GetPropItemMerge(propsBefore);
		propps_b = model.GetPropItemMerge(percentPropsBefore);
		props_a = model.GetPropItemMerge(propsAfter);
		propps_a = model.GetPropItemMerge(percentPropsAfter);

		// Rows 1 to 3 list flat stats first, then percent stats. With 2 flat and 3 percent stats,
		// rows 1–2 show flat entries and row 3 shows percent entry 0; the rest are not shown.
		for (int i = 1; i <= 3; i++) {
			Transform tf = this.transform.Find("Content/ChangeHint/" + i);
			FUILabel past = this.find<FUILabel>(tf, "past");
			FUILabel next = this.find<FUILabel>(tf, "next");

			if (i <= props_b.Count) { // 属性  
				past.text = Lang.get("altar_property_item", props_b[i - 1].propName, props_b[i - 1].value.ToString());

				// The new value is matched by display name; if no entry matches, the next label
				// keeps its template text.
				int index = GodsAltarModel.ContainsProp(props_a, props_b[i - 1].propName);
				if (index != -1) {
					PropItem pi = props_a[index];
					next.text = Lang.get("altar_property_item", pi.propName, pi.value.ToString());
				}
			}
			else if (i - props_b.Count <= propps_b.Count) { // 百分比属性
				// posit turns the row number into an index past the flat stats; with 1 flat stat,
				// row 2 gives posit 0.
				int posit = (i - props_b.Count) - 1;
				past.text = Lang.get("altar_property_item", propps_b[posit].propName, propps_b[posit].value + "%");

				int index = GodsAltarModel.ContainsProp(propps_a, propps_b[posit].propName);
				if (index != -1) {
					PropItem pi = propps_a[index];
					next.text = Lang.get("altar_property_item", pi.propName, pi.value + "%");
				}
			}

			if(i > props_b.Count + propps_b.Count)//本行无属性
				tf.gameObject.SetActive(false);
		}
	}
}
