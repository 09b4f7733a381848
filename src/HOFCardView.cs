/*
 * Displays one player's equipped role cards: head, server and name, the role's icon and title, the
 * summed fight value and a merged list of card property bonuses. InitData stores the cards and
 * identity strings and must be called before the view is shown, because OnShow builds everything
 * from them through InitView. SetCardData fills each card slot and wires a click that opens a card
 * detail widget. The Detail button expands or collapses the property list, and PropNameStr and
 * PropValueStr keep the built text so the button can restore it.
 */
using System.Collections.Generic;
using UnityEngine;

public class HOFCardView : BaseViewWidgets {
	public FUIButton UI_Close;
	public FUILabel UI_FightValue;
	public FUIButton UI_PropDetail;
	public FUILabel UI_PropNames;
	public FUILabel UI_PropValues;
	public FUITexture UI_Tex;
	public Transform UI_Cards;
	public FUILabel UI_Name;
	public string PropNameStr;
	public string PropValueStr;
	public RoleData RoleData;
	public FUITexture roleHead;
	public FUILabel roleServer;
	public FUILabel roleName;
	RoleEquipCard.CardData[] cardDatas;
	string SID, NAME, SERVER, HEAD;

	protected override void Awake ()
	{
		base.Awake();
		UI_FightValue=this.find<FUILabel>("FightValue");
		UI_PropDetail=this.find<FUIButton>("Props/Detail");
		UI_PropNames=this.find<FUILabel>("Props/PropName");
		UI_PropValues=this.find<FUILabel>("Props/PropValue");
		UI_Tex=this.find<FUITexture>("RoleIcon");
		UI_Cards=this.find<Transform>("Cards");
		UI_Name=this.find<FUILabel>("Name");
		UI_Close = this.find<FUIButton>("Top/Close");
		roleHead=this.find<FUITexture>("RoleHead/head");
		roleServer=this.find<FUILabel>("RoleHead/server");
		roleName=this.find<FUILabel>("RoleHead/name");
	}

	protected override void OnShow()
	{
		base.OnShow();
		InitView();
		UI_Close.OnClickCallback=delegate(GameObject go) {
			Close();
		};
		UI_PropDetail.OnClickCallback=OnClickDetail;
	}

	public void InitData(RoleEquipCard.CardData[] cards, string sid, string name, string server, string head)
	{
		cardDatas=cards;
		SID=sid;
		NAME=name;
		SERVER=server;
		HEAD=head;
	}

	void InitView()
	{
		roleHead.load(GameUtils.GetUserIcon(HEAD));
		roleServer.text=SERVER;
		roleName.text=NAME;
		// The icon comes from StoleConfig and the name from RoleConfig, both keyed by SID; a
		// non-empty xzName is joined to the name with a dot.
		UI_Tex.load(Config.get<StoleConfig>(SID).icon);
		if(string.IsNullOrEmpty(GameConfig.get<RoleConfig>(SID).xzName))
			UI_Name.text=GameConfig.get<RoleConfig>(SID).name;
		else
			UI_Name.text=GameConfig.get<RoleConfig>(SID).xzName+"."+GameConfig.get<RoleConfig>(SID).name;
		int fightValue = 0;
		Dictionary<string, string> addDic = new Dictionary<string, string>();
		// Card i is drawn into the i-th child of UI_Cards. A null entry shows an empty slot and
		// adds nothing to the fight value or the properties.
		for(int i=0;i<cardDatas.Length;i++)
		{
			var tmp = cardDatas[i];
			var trans = UI_Cards.GetChild(i);
			SetCardData(trans, tmp);
			if(tmp!=null)
			{
				fightValue+=tmp.FightValue;
				// Bonuses are merged on a copy, so the card's own PropsUp dictionary stays
				// unchanged.
				Dictionary<string, string[]> allUps = new Dictionary<string, string[]>(tmp.DB.PropsUp);
				string[] phurtAdd = null, mhurtAdd = null;
				// Equal physical and magic hurt bonuses at the card's star level are shown as a
				// single HurtAdd line. The arrays are indexed by Star - 1, so a 1-star card reads
				// element 0.
				if(tmp.DB.PropsUp.TryGetValue("PHurtAdd", out phurtAdd) 
					&& tmp.DB.PropsUp.TryGetValue("MHurtAdd", out mhurtAdd)
					&& phurtAdd[tmp.Star-1].Equals(mhurtAdd[tmp.Star-1])
				)
				{
					allUps.Remove("PHurtAdd");
					allUps.Remove("MHurtAdd");
					allUps.Add("HurtAdd", phurtAdd);
				}
				phurtAdd = null; mhurtAdd = null;
				// Equal physical and magic bonuses for damage taken are merged into one
				// BeHurtAttackAdd line in the same way.
				if(tmp.DB.PropsUp.TryGetValue("BePHurtAttackAdd", out phurtAdd)
					&& tmp.DB.PropsUp.TryGetValue("BeMHurtAttackAdd", out mhurtAdd)
					&& phurtAdd[tmp.Star-1].Equals(mhurtAdd[tmp.Star-1])
					)
				{
					allUps.Remove("BePHurtAttackAdd");
					allUps.Remove("BeMHurtAttackAdd");
					allUps.Add("BeHurtAttackAdd", phurtAdd);
				}
				foreach(KeyValuePair<string, string[]> kv in allUps)
				{
					// Attack strength bonuses are left out of the list.
					if(kv.Key=="PAttackStrength" || kv.Key=="MAttackStrength")
						continue;
					string tmpstr = "";
					if(kv.Key == "BeHurtAttackAdd"
						|| kv.Key == "CritHurt"
						|| kv.Key == "HurtAdd"
						|| kv.Key == "DodgeMax"
						|| kv.Key == "DamageBack"
						|| kv.Key == "ResistCritHurt"
						|| kv.Key == "BlockMax"
						|| kv.Key == "HitMax"
						|| kv.Key == "IgnoreArmor"
						|| kv.Key == "Shunt"
					)
					{
						// Percentage properties scale the star value by level over 100: a value of
						// 150 at Lv 3 gives 150 * 3 / 100 = 4.5, rounded to two places with %
						// added. Other properties are value * Lv, so 20 at Lv 3 gives 60.
						var chgstr = ClassStaticEx.ToInt(kv.Value[tmp.Star-1]);
						double changedv = chgstr * tmp.Lv / 100f;
						tmpstr = FMath.Round(changedv, 2)+"%";
					}
					else
					{
						tmpstr=(ClassStaticEx.ToInt(kv.Value[tmp.Star-1]) * tmp.Lv).ToString();
					}
					// When several cards share a property, FUtils.PropAdd folds each new value
					// into that key's running total.
					if(!addDic.ContainsKey(kv.Key)) addDic.Add(kv.Key, "");
					addDic[kv.Key]=FUtils.PropAdd(tmpstr, addDic[kv.Key], false);
				}
			}
		}
		UI_FightValue.text=fightValue.ToString();
		PropNameStr="";
		PropValueStr="";
		// Each entry is prefixed with a newline, and names are localised through Lang.get using
		// the property key.
		foreach(KeyValuePair<string, string> kv in addDic)
		{
			PropNameStr+="\n"+Lang.get(kv.Key);
			PropValueStr+="\n+ "+kv.Value;
		}
		// Empty label text means OnClickDetail has collapsed the panel, so the strings are only
		// stored for later; otherwise the labels are updated now.
		if(UI_PropNames.text.Length>0)
		{
			UI_PropNames.text=PropNameStr;
			UI_PropValues.text=PropValueStr;
		}
	}

	void SetCardData(Transform trans, RoleEquipCard.CardData data)
	{
		trans.Find("Disabled").gameObject.SetActive(data==null);
		trans.Find("Enabled").gameObject.SetActive(data!=null);
		if(data!=null)
		{
			trans.Find("Enabled/Tex").GetComponent<FUITexture>().load(data.DB.Icon);
			trans.Find("Enabled/Lv").GetComponent<FUILabel>().text=data.Lv.ToString();
			trans.Find("Enabled/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/"+data.DB.Quality);

			// Stars beyond data.Star are destroyed, and the first star is cloned until there are
			// enough. Destroy takes effect at the end of the frame, so childCount still counts
			// removed stars, and the add loop runs only when Star exceeds the existing count.
			Transform stars = trans.Find("Enabled/Stars");
			for(int i=data.Star;i<stars.childCount;i++)
			{
				UnityEngine.Object.Destroy(stars.GetChild(i).gameObject);
			}
			Transform star = stars.GetChild(0);
			for(int i=stars.childCount;i<data.Star;i++)
			{
				GameUtils.AddChild(star.gameObject, stars);
			}
			stars.GetComponent<UIGrid>().repositionNow = true;
			// Clicking a filled card opens the card detail widget under the parent view, then
			// resizes and moves its background.
			trans.GetComponent<FUIButton>().OnClickCallback=delegate(GameObject go) {
				GetWidgets<RoleEquipCard.CardDetailView>("RoleEquipCard/CardDetailView", delegate(RoleEquipCard.CardDetailView v) {
					v.InitData(data, new string[0]);
					v.transform.Find("Bg").GetComponent<UISprite>().height = 300;
					v.transform.Find("Bg").localPosition = new Vector3(49f, 61f, 0);
				}, ParentView.transform);
			};
		}
	}

	void OnClickDetail(GameObject arg0)
	{
		UISprite spr = UI_PropDetail.GetComponentInChildren<UISprite>();
		// The sprite's flip serves as the panel state: unflipped means expanded, so a click flips
		// it and clears the labels, and the next click restores the stored strings.
		if(spr.flip==UIBasicSprite.Flip.Nothing)
		{
			spr.flip = UIBasicSprite.Flip.Vertically;
			UI_PropNames.text="";
			UI_PropValues.text="";
		}
		else
		{
			spr.flip = UIBasicSprite.Flip.Nothing;
			UI_PropNames.text=PropNameStr;
			UI_PropValues.text=PropValueStr;
		}
	}
}
