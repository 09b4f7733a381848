/*
 * Draws one role's portrait cell for the altar screens. Awake resolves child nodes by path and
 * caches the config of the model's slot at that moment. ShowHeroHead then fills the portrait, the
 * star row and the slot number, and AdjustShow maps the three public flags onto the background,
 * border and star table.
 */
using UnityEngine;

public class AltarHeroHead:BaseViewWidgets {
	private Transform star;

	private FUITexture heroHead;
	private UITable StarsTable;
	private FUIButton roleBtn;

	public RoleData mRoleData;
	private Transform isChecked;

	private FUILabel tHeroIndex;
	private Transform tBg = null;
	private Transform tBorder = null;
	public bool isShowBg = true;
	public bool isShowBorder = false;
	public bool isShowStars = true;
	private AltarSlotConfig slotConfig;

	protected override void Awake() {
		base.Awake();
		star = this.transform.Find("Star");
		heroHead = this.find<FUITexture>( this.transform,"hero");
		StarsTable = this.find<UITable>( this.transform, "hero/Table");
		tHeroIndex = this.find<FUILabel>( this.transform,"Num");
		roleBtn = this.find<FUIButton>( this.transform,"hero");
		tBorder = this.transform.Find( "hero/Border");
		isChecked = this.transform.Find("checked");
		tBg = this.transform.Find( "bg");

		slotConfig = GameConfig.get<AltarSlotConfig>(GodsAltarModel.inst.slotIndex+"");
	}

	/// <summary>
	/// Rebuilds the row by cloning the Star template. Star i stays lit only when the role's
	/// GodsAltarFight reaches fightRq[i] of the config cached in Awake; for example, fightRq
	/// 100/200/300 with fight 250 darkens only the third star. mRoleData must be set first, and
	/// starCount must not exceed that fightRq length.
	/// </summary>
	public void ShowStars(int starCount) {
		Utils.clearChild(StarsTable.transform);
		for(int i=0; i< starCount; i++) {
			GameObject mStar = NGUITools.AddChild(StarsTable.gameObject,star.gameObject);
			mStar.SetActive(true);
			if (slotConfig.fightRq[i].ToInt() > mRoleData.GodsAltarFight) {
				mStar.GetComponent<UISprite>().color = new Color(0, 0, 0, 1);
			}
		}
		StarsTable.repositionNow = true;
	}


	/// <summary>
	/// Shows the role's portrait, all stars of the slot (unmet ones dark) and, when the role sits in
	/// an altar slot, that slot's number; a click on the portrait hands back the role's Sid.
	/// </summary>
	public void ShowHeroHead(RoleData data, int slotIndex, CallBack<GameObject, string> onClick = null) {
		mRoleData = data;
		heroHead.enabled = true;
		GameUtils.SetSkinIconTex(data, heroHead);
		// The star count comes from the config of the slotIndex argument, while the darkening in
		// ShowStars uses the config cached in Awake.
		if (isShowStars) ShowStars(GameConfig.get<AltarSlotConfig>(slotIndex + "").fightRq.Length);
		AltarPerSlot inSlot = GodsAltarModel.inst.CheckIsInAltar(data.Sid);
		if (inSlot != null) tHeroIndex.text = inSlot.posId.ToString();
		ShowHeroIndex(inSlot != null);
		AdjustShow();
		roleBtn.OnClickCallback = (go) => { if (onClick != null) onClick(go, data.Sid); };
	}

	/// <summary>
	/// The flags stay off afterwards, so a later ShowHeroHead shows no stars or background until
	/// the caller sets them back.
	/// </summary>
	public void ShowNullHead() {
		isShowBg = false;
		isShowStars = false;
		heroHead.enabled = false;
		AdjustShow();
	}

	public void AdjustShow() {
		tBg.gameObject.SetActive(isShowBg);
		tBorder.gameObject.SetActive(isShowBorder);
		StarsTable.gameObject.SetActive(isShowStars);
	}

	public void ShowHeroIndexBg(bool isShow) {
		tHeroIndex.transform.Find("bg").gameObject.SetActive(isShow);
	}

	public void ShowHeroIndex(bool isShow) { 
		tHeroIndex.gameObject.SetActive(isShow);
	}
}
