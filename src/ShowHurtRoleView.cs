/*
 * Lists Athena guard heroes as targets for a gift: type 1 shows heroes below full HP or under 1000
 * XP, and type 3 shows dead heroes. Each cell is cloned from the Hero template with a
 * HeroItemCommon child. Clicking a hero closes the view and dispatches ShowHurtRoleClose with the
 * hero sid, which GoddessGiftView waits for before it sends the purchase. Clicking the mask closes
 * the view without a choice.
 */
using System;
using UnityEngine;

public class ShowHurtRoleView : BaseViewWidgets
{
	private UITable s_table;

	private Transform s_hero;

	private Transform s_heroCommon;

	private AthenaGiftConfig s_config;

	private GameObject heroPrefab;

	public override void Init()
	{
		base.Init();
		M_mask = (this.transform.Find("Mask")).gameObject;
		s_table = find<UITable>(this.transform, "Content/ScrollView/heros");
		s_hero = this.transform.Find("Content/Hero");
		s_heroCommon = ViewInfo.TransfDic["Hero"];
		heroPrefab = (this.transform.Find("Content/Hero/hero/HeroItemCommon")).gameObject;
		UIEventListener.Get(M_mask).onClick = delegate
		{
			Close();
		};
	}

	public void Refresh()
	{
		// Rebuilds from the config saved by the last InitHero call, so InitHero must have run
		// first.
		InitHero(s_config);
	}

	public void InitHero(AthenaGiftConfig config)
	{
		s_config = config;
		Utils.clearChild(s_table.transform);
		for (int i = 0; i < GuardAthenaModel.inst.GuardAthenaRoles.Count; i++)
		{
			RoleData roleData = GuardAthenaModel.inst.GuardAthenaRoles[i];
			if (config.type == 1)
			{
				// Type 1 lists a hero that is missing HP or is short of 1000 XP; 1000 is also the
				// scale of the power bar.
				if (roleData.Hp < roleData.BaseMaxHp || roleData.Xp < 1000)
				{
					LoadSigleHero(roleData);
				}
			}
			else if (config.type == 3 && roleData.Hp <= 0)
			{
				LoadSigleHero(roleData);
			}
		}
		s_table.repositionNow = true;
	}

	private void LoadSigleHero(RoleData role)
	{
		GameObject heroCell = NGUITools.AddChild(s_table.gameObject, s_hero.gameObject);
		heroCell.name = role.Sid;
		heroCell.SetActive(true);
		Transform parent = heroCell.transform.Find("hero");
		GameObject heroItemObj = NGUITools.AddChild(parent.gameObject, heroPrefab);
		heroItemObj.SetActive(true);
		HeroItemCommon heroItem = heroItemObj.AddComponent<HeroItemCommon>();
		heroItem.OnRefresh(role.baseData, role.Stage, true, role.Star, true, true, delegate
		{
			if (s_config.type == 3)
			{
				// Type 3 closes at once. Type 1 first shows the hero's bars, then closes and
				// dispatches after 0.5 s.
				OnClose();
				GlobalEvent.dispatch(eGuardAthenaEvent.ShowHurtRoleClose, role.Sid);
			}
			else
			{
				heroItem.OnSetBloodAndPower(role.Hp / (float)role.BaseMaxHp, role.Xp / 1000f);
				SetTimeout.add(0.5f, delegate
				{
					OnClose();
					GlobalEvent.dispatch(eGuardAthenaEvent.ShowHurtRoleClose, role.Sid);
				});
			}
		});
		heroItem.OnSetLevel(role.Lv);
		UISprite positionSprite = find<UISprite>(heroCell.transform, "position");
		// types[3] holds the row: 1 front, 2 middle, 3 back. Any other value leaves the sprite
		// unchanged.
		int row = role.baseData.types[3];
		if (row.Equals(1))
		{
			positionSprite.spriteName = "tip_front";
		}
		else if (row.Equals(2))
		{
			positionSprite.spriteName = "tip_middle";
		}
		else if (row.Equals(3))
		{
			positionSprite.spriteName = "tip_back";
		}
		// The bars are fractions: Hp 300 of 600 and Xp 500 give 0.5 and 0.5.
		if (role.Hp <= 0)
		{
			heroCell.transform.Find("die").gameObject.SetActive(true);
			heroItem.OnSetBloodAndPower(0f, 0f);
		}
		else
		{
			heroItem.OnSetBloodAndPower(role.Hp / (float)role.BaseMaxHp, role.Xp / 1000f);
		}
	}
}
