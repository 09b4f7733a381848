/*
 * Shows one role's equipped cards. OnShow takes the role from RoleEquipCardModel.Inst.roleSid,
 * ensures RoleCardDic has a five-slot array for it and runs InitView, which fills the card
 * widgets, the total fight value and the merged property list. Previous and next walk
 * BagModel.inst.RoleDataList, write the new sid back to the model and rerun InitView. The detail
 * button folds or unfolds the property labels by flipping its sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeView : BaseViewWidgets
{
	public FUIButton UI_Close;
	public FUIButton UI_Help;
	public FUILabel UI_FightValue;
	public FUIButton UI_PropDetail;
	public FUILabel UI_PropNames;
	public FUILabel UI_PropValues;

	public FUITexture UI_Tex;
	public FUIButton UI_Previous;
	public FUIButton UI_Nexts;
	public Transform UI_Cards;
	public FUILabel UI_Name;

	public string PropNameStr;
	public string PropValueStr;

	public RoleData RoleData;

	private RoleEquipCardPosConditionCfg conditionDB;

	protected override void Awake()
	{
		base.Awake();
		UI_FightValue = find<FUILabel>("FightValue");
		UI_PropDetail = find<FUIButton>("Props/Detail");
		UI_PropNames = find<FUILabel>("Props/PropName");
		UI_PropValues = find<FUILabel>("Props/PropValue");
		UI_Tex = find<FUITexture>("RoleIcon");
		UI_Previous = find<FUIButton>("Previous");
		UI_Nexts = find<FUIButton>("Nexts");
		UI_Cards = find<Transform>("Cards");
		UI_Name = find<FUILabel>("Name");
		UI_Close = find<FUIButton>("Top/Close");
		UI_Help = find<FUIButton>("Top/Help");
	}

	protected override void OnShow()
	{
		base.OnShow();
		// The entry is added before InitView so that its lookup finds an array, with null in the
		// empty slots.
		RoleData = BagModel.inst.GetRoleDataBySid(RoleEquipCardModel.Inst.roleSid);
		if (!RoleEquipCardModel.Inst.RoleCardDic.ContainsKey(RoleData.Sid))
			RoleEquipCardModel.Inst.RoleCardDic.Add(RoleData.Sid, new RoleEquipCard.CardData[5]);
		InitView();
		UI_Close.OnClickCallback = ((RoleEquipCardView)RootView).OnClickClose;
		UI_Help.OnClickCallback = ((RoleEquipCardView)RootView).OnClickHelp;
		UI_Previous.OnClickCallback = OnClickPrevious;
		UI_Nexts.OnClickCallback = OnClickNexts;
		UI_PropDetail.OnClickCallback = OnClickDetail;
		GetWidgets<RoleEquipCard.BottomBtnsView>(RootView.ViewInfo.DicGet("BottomBtnsView"), find<Transform>("BottomBtnsContainer"));
	}

	private void InitView()
	{
		// Falls back to an empty five-slot array if the role has no entry.
		var cards = new RoleEquipCard.CardData[5];
		if (RoleEquipCardModel.Inst.RoleCardDic != null)
		{
			if (!RoleEquipCardModel.Inst.RoleCardDic.TryGetValue(RoleData.Sid, out cards))
				cards = new RoleEquipCard.CardData[5];
		}

		UI_Tex.load(Config.get<StoleConfig>(RoleData.Sid).icon);
		UI_Name.text = RoleData.GetName(true,true);
		var conditionCfg = GameConfig.get<RoleEquipCardPosConditionCfg>(RoleData.Sid);
		int fightVlaues = 0;
		var dic = new Dictionary<string, string>();
		// The slot count is the length of the config's Lv array, and cards and the UI_Cards
		// children are read at the same index.
		for (int i = 0; i < conditionCfg.Lv.Length; i++)
		{
			RoleEquipCard.CardData itemData = cards[i];
			Transform tran = UI_Cards.GetChild(i);
			var temCard = tran.GetComponent<HomeCardItemView>();
			if (temCard == null)
				temCard = ToWidgets<HomeCardItemView>(tran);
			temCard.InitData(RoleData, i, itemData);
			// Empty slots still get their widget initialised above, but they add no fight value or
			// properties.
			if (itemData == null) continue;
			fightVlaues += itemData.FightValue;
			// This is a copy, so the merges below leave the config's own PropsUp untouched.
			var temP = new Dictionary<string, string[]>(itemData.DB.PropsUp);
			string[] pTemp = null;
			string[] mTemp = null;
			{
				// When the physical and magical values match at the current star, the pair becomes
				// one combined entry. Star is 1-based, so star 1 reads index 0.
				if (itemData.DB.PropsUp.TryGetValue("PHurtAdd", out pTemp) && itemData.DB.PropsUp.TryGetValue("MHurtAdd", out mTemp))
				{
					if (pTemp[itemData.Star - 1].Equals(mTemp[itemData.Star - 1]))
					{
						temP.Remove("PHurtAdd");
						temP.Remove("MHurtAdd");
						temP.Add("HurtAdd", pTemp);
					}
				}
				pTemp = null;
				mTemp = null;
				if (itemData.DB.PropsUp.TryGetValue("BePHurtAttackAdd", out pTemp) && itemData.DB.PropsUp.TryGetValue("BeMHurtAttackAdd", out mTemp))
				{
					if (pTemp[itemData.Star - 1].Equals(mTemp[itemData.Star - 1]))
					{
						temP.Remove("BePHurtAttackAdd");
						temP.Remove("BeMHurtAttackAdd");
						temP.Add("BeHurtAttackAdd", pTemp);
					}
				}
			}
			foreach (var pair in temP)
			{
				if (pair.Key == "PAttackStrength" || pair.Key == "MAttackStrength")
					continue;
				string value = "";
				// These keys are percents: the star value times the level, over 100. For example,
				// 150 at level 3 gives 4.5%.
				if (pair.Key == "BeHurtAttackAdd" || pair.Key == "CritHurt" || pair.Key == "HurtAdd" || pair.Key == "DodgeMax" || pair.Key == "DamageBack" || pair.Key == "ResistCritHurt" || pair.Key == "BlockMax" || pair.Key == "HitMax" || pair.Key == "IgnoreArmor" || pair.Key == "Shunt")
				{
					double tempValue = ClassStaticEx.ToInt(pair.Value[itemData.Star - 1]) * itemData.Lv / 100f;
					value = FMath.Round(tempValue, 2) + "%";
				}
				else
				{
					// Other keys show the flat product. For example, 20 at level 3 gives 60.
					value = (ClassStaticEx.ToInt(pair.Value[itemData.Star - 1])*itemData.Lv)+"";
				}
				if (!dic.ContainsKey(pair.Key))
					dic.Add(pair.Key, "");
				// Values for one key from several cards are combined through FUtils.PropAdd.
				dic[pair.Key] = FUtils.PropAdd(value, dic[pair.Key]);
			}
		}
		UI_FightValue.text = fightVlaues.ToString();
		PropNameStr = "";
		PropValueStr = "";
		foreach (var q in dic)
		{
			// Each line starts with a newline, so both strings open with an empty line and their
			// rows stay aligned.
			PropNameStr = PropNameStr + "\n" + Lang.get(q.Key);
			PropValueStr = PropValueStr + "\n+ " + q.Value;
		}
		// An unflipped sprite means unfolded. When folded, the strings are kept for OnClickDetail
		// to show later.
		if (UI_PropDetail.GetComponentInChildren<UISprite>().flip == UIBasicSprite.Flip.Nothing)
		{
			UI_PropNames.text = PropNameStr;
			UI_PropValues.text = PropValueStr;
		}
		
	}

	private void OnClickPrevious(GameObject go)
	{
		var list = BagModel.inst.RoleDataList;
		// The level threshold is the first slot's Lv in the current role's config, read before
		// moving.
		conditionDB = GameConfig.get<RoleEquipCardPosConditionCfg>(RoleData.Sid);
		int curIndex = list.IndexOf(RoleData);
		if (curIndex == -1) throw new System.Exception("Not Found Role In Bag : " + RoleData.Sid);
		// Steps back with wraparound, skipping roles below that level. For example, with four
		// roles, index 0 goes to 3.
		if (curIndex == 0)
		{
			curIndex = list.Count;
			do
			{
				curIndex--;
				if (curIndex < 0)
					curIndex = list.Count - 1;
			} while (list[curIndex].Lv < conditionDB.Lv[0]);
			
		}
		else
		{
			do
			{
				curIndex--;
				if (curIndex<0)
					curIndex = list.Count - 1;
			} while (list[curIndex].Lv < conditionDB.Lv[0]);
		}
		RoleData = list[curIndex];
		RoleEquipCardModel.Inst.roleSid = RoleData.Sid;
		if (!RoleEquipCardModel.Inst.RoleCardDic.ContainsKey(RoleData.Sid))
			RoleEquipCardModel.Inst.RoleCardDic.Add(RoleData.Sid, new RoleEquipCard.CardData[5]);
		InitView();
	}

	private void OnClickNexts(GameObject go)
	{
		var list = BagModel.inst.RoleDataList;
		conditionDB = GameConfig.get<RoleEquipCardPosConditionCfg>(RoleData.Sid);
		int curIndex = list.IndexOf(RoleData);
		if (curIndex == -1) throw new System.Exception("Not Found Role In Bag : " + RoleData.Sid);
		// Steps forward under the same rule. From the last index it restarts at -1, so the first
		// check is index 0.
		if (curIndex < list.Count - 1)
		{
			do
			{
				curIndex++;
				if (curIndex > list.Count - 1)
					curIndex = 0;
			} while (list[curIndex].Lv < conditionDB.Lv[0]);
		}
		else
		{
			curIndex = -1;
			do
			{
				curIndex++;
				if (curIndex > list.Count - 1)
					curIndex = 0;
			} while (list[curIndex].Lv < conditionDB.Lv[0]);
		}
		RoleData = list[curIndex];
		RoleEquipCardModel.Inst.roleSid = RoleData.Sid;
		if (!RoleEquipCardModel.Inst.RoleCardDic.ContainsKey(RoleData.Sid))
			RoleEquipCardModel.Inst.RoleCardDic.Add(RoleData.Sid, new RoleEquipCard.CardData[5]);
		InitView();
	}

	private void OnClickDetail(GameObject arg0)
	{
		var sp = UI_PropDetail.GetComponentInChildren<UISprite>();
		// Folding flips the sprite vertically and clears the labels. Unfolding restores the
		// strings InitView built.
		if (sp.flip == UIBasicSprite.Flip.Nothing)
		{
			sp.flip = UIBasicSprite.Flip.Vertically;
			UI_PropNames.text = "";
			UI_PropValues.text = "";
		}
		else
		{
			sp.flip = UIBasicSprite.Flip.Nothing;
			UI_PropNames.text = PropNameStr;
			UI_PropValues.text = PropValueStr;
		}
	}

}
