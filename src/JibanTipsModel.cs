/*
 * Finds which bonds a newly gained hero completes and formats bond bonus text.
 * GetActiveJibanByGetNewHero maps an owner sid to its bond ids. It covers the new hero's own bonds
 * whose heroes are all owned. It also covers other owned heroes' bonds that include the new hero
 * and are fully owned. JibanTipsView reads this map and calls GetAddProp for each bond.
 */
using System.Collections.Generic;

public class JibanTipsModel : BaseModel, IIconTips
{
	public static JibanTipsModel inst { get { return Facade.getModuleModel<JibanTipsController, JibanTipsModel>(); } }

	public Dictionary<string, List<string>> GetActiveJibanByGetNewHero(string sid)
	{

		Dictionary<string, List<string>> activeJibanGroups = new Dictionary<string, List<string>>();

		//新角色所有羁绊
		RoleJiBanConfig roleJiBanCfg = Config.get<RoleJiBanConfig>(sid);
		if (roleJiBanCfg != null)
		{
			List<string> activeJibans = new List<string>();
			string[] roleJiBanCfg_Items = roleJiBanCfg.items;
			for (int i = 0; i < roleJiBanCfg_Items.Length; i++)
			{
				RoleJiBanItemConfig roleJiBanItemCfg = Config.get<RoleJiBanItemConfig>(roleJiBanCfg_Items[i]);
				string[] roleJibanItemCfg_Heros = roleJiBanItemCfg.heros;
				int ownCount = 0;
				for (int j = 0; j < roleJibanItemCfg_Heros.Length; j++)
				{
					if (!BagModel.inst.RoleDataSidDic.ContainsKey(roleJibanItemCfg_Heros[j])) continue;
					ownCount++;
				}

				// A bond counts only when every hero it lists is in the bag. Listing {A,B} while
				// owning A and B activates it; owning only A does not.
				if (ownCount == roleJibanItemCfg_Heros.Length) activeJibans.Add(roleJiBanItemCfg.id);
			}
			// Only non-empty groups are added, so an empty result means there is nothing to show.
			if (activeJibans.Count > 0) activeJibanGroups.Add(sid, activeJibans);
		}

		//检查其他角色会不会触发新激活的羁绊
		for (int m = 0; m < BagModel.inst.RoleDataList.Count; m++)
		{
			RoleData roleData = BagModel.inst.RoleDataList[m];
			// The new hero's own bonds were already handled above.
			if (roleData.Sid == sid) continue;
			RoleJiBanConfig _roleJiBanCfg = Config.get<RoleJiBanConfig>(roleData.Sid);
			if (_roleJiBanCfg == null) continue;
			List<string> _activeJibans = new List<string>();
			string[] _roleJiBanCfg_Items = _roleJiBanCfg.items;
			for (int i = 0; i < _roleJiBanCfg_Items.Length; i++)
			{
				RoleJiBanItemConfig _roleJiBanItemCfg = Config.get<RoleJiBanItemConfig>(_roleJiBanCfg_Items[i]);
				string[] roleJibanItemCfg_Heros = _roleJiBanItemCfg.heros;
				bool hasNewHero = false;
				int _ownCount = 0;
				for (int j = 0; j < roleJibanItemCfg_Heros.Length; j++)
				{
					// A bond is added only if it names the new hero and all of its heroes are owned.
					if (roleJibanItemCfg_Heros[j].Equals(sid)) hasNewHero = true;
					if (BagModel.inst.RoleDataSidDic.ContainsKey(roleJibanItemCfg_Heros[j])) _ownCount++;
				}
				if (hasNewHero && _ownCount == roleJibanItemCfg_Heros.Length) _activeJibans.Add(_roleJiBanItemCfg.id);

			}
			if (_activeJibans.Count > 0) activeJibanGroups.Add(roleData.Sid, _activeJibans);

		}

		return activeJibanGroups;
	}

	/// <summary>
	/// Builds the fixed-value list, then the percent list, each entry as name+value. Entries are
	/// shown two per line and hidden props are skipped. Shown fixed props p1,p2,p3 give "p1+v,
	/// p2+v\np3+v". Active bonds close the name tag and wrap the value in its own tag.
	/// </summary>
	public string GetAddProp(RoleJiBanItemConfig cfg)
	{
		string _str = string.Empty;
		bool isActive = HeroRoleModel.inst.CheckHeroSingleJiBanOver(cfg);//激活
		int i = 0;
		int n = 0;

		if (cfg.fixProp != null && cfg.fixProp.Length != 0)
		{
			for (i = 0, n = 0; i < cfg.fixProp.Length; i++)
			{
				if (!GameUtils.IsShowProp(cfg.fixProp[i][0]))
				{
					continue;
				}
				// Two entries per line: a comma after an even index, a newline before every second
				// one. Only shown props are counted, in n.
				if (n > 0 && n % 2 == 0) _str += "\n";
				if (n > 0 && n % 2 == 1) _str += ", ";
				n++;
				if (isActive)
					_str += "[F7EFD8]" + Lang.get(cfg.fixProp[i][0]) + "[-][38C03E]+" + cfg.fixProp[i][1] + "[-]";
				else
					_str += "[F7EFD8]" + Lang.get(cfg.fixProp[i][0]) + "+" + cfg.fixProp[i][1] + "[-]";
			}
		}

		// Separates the percent list from the fixed list, but only when fixed text exists.
		if (!string.IsNullOrEmpty(_str)) _str += "\n";

		if (cfg.percentProp != null && cfg.percentProp.Length != 0)
		{
			// n restarts at zero, so the percent list pairs its entries from its own first shown
			// prop.
			for (i = 0, n = 0; i < cfg.percentProp.Length; i++)
			{
				if (!GameUtils.IsShowProp(cfg.percentProp[i][0]))
				{
					continue;
				}
				if (n > 0 && n % 2 == 0) _str += "\n";
				if (n > 0 && n % 2 == 1) _str += ", ";
				n++;
				if (isActive)
				{
					_str += "[F7EFD8]" + Lang.get(cfg.percentProp[i][0]) + "[-][38C03E]+" + cfg.percentProp[i][1] + "[-]";
				}
				else
					_str += "[F7EFD8]" + Lang.get(cfg.percentProp[i][0]) + "+" + cfg.percentProp[i][1] + "[-]";
			}
		}

		return _str;
	}
	public int GetIconShowTips(params object[] args)
	{
		return 0;
	}

	public bool IsVisible()
	{
		return true;
	}
}
public class JibanTipsData
{
	public string addPropStr;
	public List<string> heros = new List<string>();
}
