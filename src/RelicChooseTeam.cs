/*
 * Builds the team-selection screen for one relic play mode. InitData stores the mode config, shows
 * its win description and loads team one. GetInitRoles offers only the roles that pass the
 * config's roleType rules, and both teams start empty with a size cap of maxNum. Saving runs in
 * order: OnNextAndSave checks that roles are chosen and that neither team is empty, ISaffirm01
 * asks for confirmation, and GoOn warns about short teams before dispatching Success with
 * CacheTeam and closing.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System;

public class RelicChooseTeam : ChooseTeamBase
{
	/// <summary>
	/// Set by InitData; checkRoleCanUp and GetTeamCanBattleNum read it, so InitData must run before
	/// either one.
	/// </summary>
	private RelicPlayModeCfg mPlayModeDB;
	
	protected override void OnShow ()
	{
		base.OnShow ();
		// Hides the lock tips on all five role slots each time the view shows.
		find (UI_RolesTransf, "Q1/lock/Tips").SetActive (false);
		find (UI_RolesTransf, "Q2/lock/Tips").SetActive (false);
		find (UI_RolesTransf, "Z1/lock/Tips").SetActive (false);
		find (UI_RolesTransf, "H1/lock/Tips").SetActive (false);
		find (UI_RolesTransf, "H2/lock/Tips").SetActive (false);
	}

	public void InitData (RelicPlayModeCfg  playModeDB)
	{
		mPlayModeDB = playModeDB;
		TitleLabel.text = playModeDB.winDesc;

		Load (null, Def.eChooseTeam.TeamOne);
	}

	/// <summary>
	/// Each roleType row holds an index into role.baseData.types at element 0, followed by the
	/// values it accepts. The role passes if any row matches. For example, the row {2, 5, 7} passes
	/// a role whose types[2] is 5 or 7. A row with only one element never matches, and an empty
	/// roleType rejects every role.
	/// </summary>
	bool checkRoleCanUp (RoleData role)
	{
		for (int i = 0; i < mPlayModeDB.roleType.Length; i++) {
			for(int k = 1;k < mPlayModeDB.roleType[i].Length;k++){
				if (role.baseData.types [mPlayModeDB.roleType [i] [0]] == mPlayModeDB.roleType [i] [k])
					return true;
			}
		}
		return false;
	}

	public override List<RoleData> GetInitRoles ()
	{
		// Copies the base list so that removing roles does not change the base's list.
		var initRoles = new List<RoleData> (base.GetInitRoles ());

		// Walks backwards so that RemoveAt does not shift unvisited entries and skip them.
		for (int i = initRoles.Count - 1; i >= 0; i--) {
			if (!checkRoleCanUp (initRoles [i]))
				initRoles.RemoveAt (i);
		}

		return initRoles;
	}

	protected override void Start ()
	{
		base.Start ();
		ChangeBtn.gameObject.SetActive (false);
	}

	public override int GetTeamCanBattleNum ()
	{
		return mPlayModeDB.maxNum;
	}

	public override int GetTeamCount ()
	{
		return 2;
	}

	/// <summary>
	/// There are two teams, both empty at the start; the team size limit comes from maxNum.
	/// </summary>
	public override List<string>[] InitTeam ()
	{
		return new List<string>[] {
			new List<string> (),
			new List<string> ()
		};
	}
	
	public override void LoadNextAndSave ()
	{
	
		SaveLabel.setText (Lang.get ("galaxySaveTeam")); 

	}
	
	public override void OnChangeTeamClick (GameObject go)
	{
		GetWidgets<HonourWarChangeTeam>("Common/ChooseTeam/CommonChangeTeam",view=>{
			view.Load(CacheTeam,ReloadNewTeam);
		},transform,false);
	}
	
	private bool ISaffirm = false;
	public void ISaffirm01(){  //跳出弹框确认

		Log.l("执行判断");

		var content = Lang.get("VerifyThatTheSavedNotChanged");

		// The confirm callback sets the flag and calls GoOn, which does nothing until the flag is
		// true.
		GetWidgets<RechargeConfirmWidget>("ReChargeView/RechargeConfirmWidget",view=>{
			view.InitView(content, () => {
				//更换判断
				ISaffirm = true;
				GoOn();
			});
		},transform,false);

	}

	public void GoOn(){//判断是否可以


		if(ISaffirm){   //可以执行


		Log.l("将正常执行");
		
		//全部角色保存
		
		CallBack call=()=>{
			GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get("galaxyTeamSaveOk")); 
			DispatchEvent (eEventName.Success, (object)CacheTeam); // one argument: the array would stand for the params array itself
			
			//关闭
			Close ();
		};

		// Example: if maxNum is 3 and team one holds 2 roles, the message box appears, and only
		// the button of type 1 goes on to save.
		var count = GetTeamCanBattleNum();
		if (CacheTeam[0].Count < count || CacheTeam[1].Count < count)
		{
			var bInfo = new MessageBoxInfo(){
				zPos = -500,
				maxDepth = true,
				tag = "MessageBox",
				content = Lang.get("HonourWar_roleDeficiency"),
				btns = Lang.get("tips_canel_ok_btn"),
				callback = (types, args1) => {
					if (types == 1)
						call();
				}
			};

			GlobalEvent.dispatch (eEventName.MessageBoxShow, bInfo);					
		}else call();

	}
}
	public override void OnNextAndSave (GameObject go)
	{
		// Saving needs at least one chosen role and at least one role in each team. Otherwise a
		// tip is shown and nothing is saved.
		if (!(ChooseRoleCache.Count > 0)) {
			GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("galaxyTeamCon"));
			return;
		}
	
		if (CacheTeam [0].Count == 0 || CacheTeam [1].Count == 0) {
			GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("galaxyTeamCon"));
			return;
		}
		
		ISaffirm01();  //跳出弹框确认

	}

}
