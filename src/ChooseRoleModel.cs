/*
 * Builds sorted lists of hero roles from the role configuration table, which the role picker
 * filters by position and attack type. OnInitData clears every list and keeps only heroes whose
 * Sid appears in BagModel.inst.NeedThisVersion. It files each kept hero into the overall list, a
 * position list, an attack-type list and a combined position-and-attack list, then replaces every
 * list with a copy ordered by Sid. The view reads these lists through the static inst accessor, so
 * OnInitData must run before the picker shows them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ChooseRoleModel : BaseModel {

	/// <summary>
	/// Looks up the model held by the ChooseRoleController module through the Facade instead of
	/// keeping a static reference of its own.
	/// </summary>
	public static ChooseRoleModel inst
	{
		get {return Facade.getModuleModel<ChooseRoleController, ChooseRoleModel>();}
	}

	public List<RoleConfig> m_allRoleConfigList = new List<RoleConfig>();
	/// <summary>
	/// Front holds Near heroes, middle holds Middle heroes and back holds Far heroes.
	/// </summary>
	public List<RoleConfig> m_frontRoleConfigList = new List<RoleConfig>();
	public List<RoleConfig> m_middleRoleConfigList = new List<RoleConfig>();
	public List<RoleConfig> m_backRoleConfigList = new List<RoleConfig>();

	/// <summary>
	/// wu lists Physical heroes and nian lists Magic heroes, whatever their position.
	/// </summary>
	public List<RoleConfig> m_wuRoleConfigList = new List<RoleConfig>();
	public List<RoleConfig> m_nianRoleConfigList = new List<RoleConfig>();

	/// <summary>
	/// n_ lists combine a position with Magic and w_ lists combine it with Physical. A Near Magic
	/// hero, for example, ends up in m_frontRoleConfigList, n_frontList and m_nianRoleConfigList.
	/// </summary>
	public List<RoleConfig> n_frontList = new List<RoleConfig>();
	public List<RoleConfig> n_middleList = new List<RoleConfig>();
	public List<RoleConfig> n_backList = new List<RoleConfig>();

	public List<RoleConfig> w_frontList = new List<RoleConfig>();
	public List<RoleConfig> w_middleList = new List<RoleConfig>();
	public List<RoleConfig> w_backList = new List<RoleConfig>();


	public void OnInitData(CallBack _callBack){
		Dictionary<string, ConfigData> allHeroConfigs = Config.getConfig<RoleConfig>();

		// Every list is cleared first, so calling this again rebuilds the lists rather than adding
		// duplicates.
		m_allRoleConfigList.Clear();
		m_frontRoleConfigList.Clear();
		m_middleRoleConfigList.Clear();
		m_backRoleConfigList.Clear();

		m_wuRoleConfigList.Clear();
		m_nianRoleConfigList.Clear();

		n_frontList.Clear();
		n_middleList.Clear();
		n_backList.Clear();

		w_frontList.Clear();
		w_middleList.Clear();
		w_backList.Clear();


		// A hero is kept only when its Sid equals one of these entries, found by a linear scan
		// that stops at the first match; an empty array drops every hero.
		int versionIdCount = BagModel.inst.NeedThisVersion.Length;
		foreach (RoleConfig roleConfig in allHeroConfigs.Values) {
			if(roleConfig.IsHero)
			{	
				bool isFind = false;
				for(int i=0; i<versionIdCount; i++)
				{	
					if(roleConfig.Sid.Equals(BagModel.inst.NeedThisVersion[i]))
					{
						isFind = true;
						break;
					}
				}
				
				if(!isFind)
				{
					continue;
				}
				
				m_allRoleConfigList.Add(roleConfig);
				
				// A hero whose position is not Near, Middle or Far still goes into the all list
				// and the attack-type lists, but into no position list.
				if(roleConfig.RolePosType == DefRole.eRolePosType.Near)
				{
					m_frontRoleConfigList.Add(roleConfig);
					if(roleConfig.RoleAtkType == DefRole.eRoleAtkType.Magic)
						n_frontList.Add(roleConfig);
					if(roleConfig.RoleAtkType == DefRole.eRoleAtkType.Physical)
						w_frontList.Add(roleConfig);
				}
				else if(roleConfig.RolePosType == DefRole.eRolePosType.Middle)
				{
					m_middleRoleConfigList.Add(roleConfig);
					if(roleConfig.RoleAtkType == DefRole.eRoleAtkType.Magic)
						n_middleList.Add(roleConfig);
					if(roleConfig.RoleAtkType == DefRole.eRoleAtkType.Physical)
						w_middleList.Add(roleConfig);
				}
				else if(roleConfig.RolePosType == DefRole.eRolePosType.Far)
				{
					m_backRoleConfigList.Add(roleConfig);
					if(roleConfig.RoleAtkType == DefRole.eRoleAtkType.Magic)
						n_backList.Add(roleConfig);
					if(roleConfig.RoleAtkType == DefRole.eRoleAtkType.Physical)
						w_backList.Add(roleConfig);
				}
				
				// A hero whose attack type is neither Physical nor Magic stays only in the all
				// list and its position list.
				if(roleConfig.RoleAtkType == DefRole.eRoleAtkType.Physical)
				{
					m_wuRoleConfigList.Add(roleConfig);
				}
				
				if(roleConfig.RoleAtkType == DefRole.eRoleAtkType.Magic)
				{
					m_nianRoleConfigList.Add(roleConfig);
				}
			}	
		}

		// OrderBy produces new List instances, so a reference taken before this call still points
		// at the old, unsorted contents.
		m_allRoleConfigList = m_allRoleConfigList.OrderBy(c=>c.Sid).ToList();
		m_frontRoleConfigList = m_frontRoleConfigList.OrderBy(c=>c.Sid).ToList();
		m_middleRoleConfigList = m_middleRoleConfigList.OrderBy(c=>c.Sid).ToList();
		m_backRoleConfigList = m_backRoleConfigList.OrderBy(c=>c.Sid).ToList();

		m_wuRoleConfigList = m_wuRoleConfigList.OrderBy(c=>c.Sid).ToList();
		m_nianRoleConfigList = m_nianRoleConfigList.OrderBy(c=>c.Sid).ToList();

		n_frontList = n_frontList.OrderBy(c=>c.Sid).ToList();
		n_middleList = n_middleList.OrderBy(c=>c.Sid).ToList();
		n_backList = n_backList.OrderBy(c=>c.Sid).ToList();

		w_frontList = w_frontList.OrderBy(c=>c.Sid).ToList();
		w_middleList = w_middleList.OrderBy(c=>c.Sid).ToList();
		w_backList = w_backList.OrderBy(c=>c.Sid).ToList();
	}
}
