/*
 * Holds a player's team-fight state and the opponents offered in it, and parses those opponents
 * from Erlang-style message arrays. TeamFightData keeps counters, award times and the enemy list,
 * and its two methods adjust the battle counters. TeamFightUser fills its fields from several
 * message layouts, one for each mode, through the constructor or one of the Init methods. Each
 * layout uses its own element positions, so an array must go to the reader written for it. Every
 * reader builds Teams as an array of role lists, resolving each role through
 * RoleSkinModel.DataAnalysisBy or config tables and taking icons from config.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
/// <summary>
/// 队伍战斗数据
/// </summary>
public class TeamFightData
{
	public int WinNum = 0;
	public string RankNum;//排名值
	public long NextAwardTime;//下次奖励时间
	public long EndTotalAwardTime;//总领奖励的结束时间
	public List<AwardData> TotalAwards;
	public int SurplusBattleNum;
	public long NextPkTime;

	public int BuyBattleNum;
	public int SurplusRefreshNum;
	public int BuyRefreshNum;

	public List<TeamFightUser> Enemys;

	public DateTime NextAwardDateTime;
	public DateTime EndTotalAwardDateTime;

	/// <summary>
	/// Both lists start empty, so callers can add awards and enemies without null checks.
	/// </summary>
	public TeamFightData ()
	{
		TotalAwards = new List<AwardData> ();
		Enemys = new List<TeamFightUser> ();
	}

	/// <summary>
	/// No bound is applied here; at 0 the count becomes -1.
	/// </summary>
	public void UseBattleNum ()
	{
		SurplusBattleNum --;
	}

	/// <summary>
	/// A purchase raises the remaining count and the bought count by one each, e.g. 2 left and 1
	/// bought become 3 and 2.
	/// </summary>
	public void AddBattleNum ()
	{
		SurplusBattleNum ++;
		BuyBattleNum ++;
	}

}

/// <summary>
/// 队伍战斗对手数据
/// </summary>
public class TeamFightUser
{
	public string Uid;
	public string Name;
	public string TeamName;
	public int Lv; 
	public string Icon;
	public string Rank;
	public string Fight;
	public int WinNum;
	public string Model;
	/// <summary>
	/// One-based numbers of teams to hide, as produced by GetRoleHideTeams; an empty array hides
	/// none.
	/// </summary>
	public int[] HideTeams;
	public string Server;
	public int Integral;
	public string VoiceUrl;
	public bool IsNpc;//是否为npc
	public string NpcTeamId;//npc冒泡id

	/// <summary>
	/// One role list per team. The length depends on the path: three for the honour war, galaxy PVP
	/// and FromatTeam readers, one for InitThreeWorld, and the incoming count for ReadEnemyTeam and
	/// InitSummitPvpNetMulti.
	/// </summary>
	public List<TeamFightRole>[] Teams;
	/// <summary>
	/// Entries may be null; a null keeps the slot of an empty guard position.
	/// </summary>
	public List<TeamFightGuardData> GuardHero = new List<TeamFightGuardData>();

	/// <summary>
	/// HideTeams starts as an empty array, so code that reads it before any init sees no hidden
	/// teams instead of null.
	/// </summary>
	public TeamFightUser ()
	{
		HideTeams = new int[]{ };
	}

	/// <summary>
	/// Team-fight layout: element 0 is the literal "npc" for NPCs and element 1 is the uid; the
	/// positions after that differ between NPCs and players.
	/// </summary>
	public TeamFightUser (ErlArray arr)
	{
		IsNpc = arr.Value [0].getValueString ().Equals ("npc");
		Uid = arr.Value [1].getValueString ();

		if (IsNpc) {
			Rank = arr.Value [2].getValueString ();
			NpcTeamId = arr.Value [3].getValueString ();
			Lv = Utils.StrToInt (arr.Value [4].getValueString ());
			// Lv is read from the array first and then replaced by the rank config's level when
			// Rank has an entry. Otherwise the NPC gets a random name and figure, zero wins, and
			// the level from the array.
			if (GalaxyBattleModel.inst.NpcRankConfig.ContainsKey (Rank)) {
				GalaxyNpcRankConfig cfg = GalaxyBattleModel.inst.NpcRankConfig [Rank] as GalaxyNpcRankConfig;
				Name = cfg.name;
				Icon = cfg.icon;
				WinNum = Utils.StrToInt (cfg.winNum);
				Lv = Utils.StrToInt (cfg.level);
			} else {
				Name = RandomName ();
				Icon = RandomHeroFigure ();
				WinNum = 0;
			}
			// NPC teams are read with the final Lv, which caps role levels and team size inside
			// ReadEnemyTeam.
			Teams = ReadEnemyTeam ((ErlList)arr.Value [5], Lv);
			HideTeams = GetRoleHideTeams (Teams);
			// NPCs use the icon string itself as the model, while players go through
			// GameUtils.GetUserIconId.
			Model = Icon;
		} else {
			// The player layout has name, level, icon, rank and win count at 2 to 6. Teams is not
			// set on this path, so it stays null until RefreshTeams fills it.
			Name = arr.Value [2].getValueString ();
			Lv = Utils.StrToInt (arr.Value [3].getValueString ());
			Icon = arr.Value [4].getValueString ();
			Rank = arr.Value [5].getValueString ();
			WinNum = Utils.StrToInt (arr.Value [6].getValueString ());
			Model = GameUtils.GetUserIconId (Icon);
		}
	}

	/// <summary>
	/// 初始化荣耀之战数据
	/// </summary>
	public void InitHounourWarData (ErlArray arr)
	{
		// Same npc/uid header as the constructor. For NPCs the uid is also the key into both
		// GalaxyNpcRankConfig and HonourWarNpcConfig.
		IsNpc = arr.Value [0].getValueString ().Equals ("npc");
		Uid = arr.Value [1].getValueString ();
		if (IsNpc) {
            GalaxyNpcRankConfig ngcg = GameConfig.get<GalaxyNpcRankConfig>(Uid);
            Lv = ngcg.level.ToInt();
            Name = ngcg.name;
            Icon = ngcg.icon;
			WinNum = 0;
			HonourWarNpcConfig cfg = GameConfig.get<HonourWarNpcConfig>(Uid);
			// For NPCs only element 7 is read from the array; the rest comes from config.
			NpcTeamId = arr.Value [7].getValueString ();
			// Three teams are built from the config's team rows, with every role at the NPC's Lv.
			Teams = new List<TeamFightRole>[]{GetHounourWarNPCTeam (cfg.team1, Lv), GetHounourWarNPCTeam (cfg.team2, Lv),
				GetHounourWarNPCTeam(cfg.team3, Lv)};
			Fight = cfg.fight;
			Model = Icon;
			Server = LoginModel.inst.ServerName;
			//add guard hero
			GuardHero.Clear ();
			// Three null guard slots: the NPC has guard positions but no guard heroes.
			GuardHero.Add (null);
			GuardHero.Add (null);
			GuardHero.Add (null);
		} else {
			Server = arr.Value [2].getValueString ();
			Name = arr.Value [3].getValueString ();
			// Element 4 is experience, converted to a level through UserConfig.
			Lv = GameUtils.expToLv (Config.getConfig<UserConfig> (), arr.Value [4].getValueString ().ToLong ());
			Icon = arr.Value [5].getValueString ();
			Fight = arr.Value [6].getValueString ();
			Teams = GetHounourWarTeam (arr.Value [7]);
			Model = GameUtils.GetUserIconId (Icon);
			//add guard hero
			GuardHero.Clear ();
		
			// Guard heroes are optional. Element 8 is read only when present, and each empty inner
			// array becomes a null slot so later positions keep their index.
			if (arr.Value.Length > 8) {
				ErlArray temp = arr.Value [8] as ErlArray;
				for (int i = 0; i < temp.Value.Length; i++) {
					ErlArray hero_temp = temp.Value [i] as ErlArray;
					if (hero_temp.Value.Length != 0) {
						TeamFightGuardData _datas = new TeamFightGuardData ();
						RoleSkinModel.inst.DataAnalysisBy (hero_temp.Value [0].getValueString (), ref _datas);
						GuardHero.Add (_datas);
					} else {
						GuardHero.Add (null);
					}
				}
			}
		}
	}
	/// <summary>
	/// Always returns three slots. An element that is not an ErlList gives an empty list, and slots
	/// beyond the array's length stay null. Each role tuple is sid, stage, experience, star, and
	/// the experience is turned into a level with RoleExpConfig.
	/// </summary>
	List<TeamFightRole>[] GetHounourWarTeam (ErlType _arr)
	{
		List<TeamFightRole>[] _teams = new List<TeamFightRole>[3];
		ErlArray tempArr = _arr as ErlArray;
		for (int i = 0; i < tempArr.Value.Length; i++) {
			List<TeamFightRole> ata = new List<TeamFightRole> ();
			if (tempArr.Value [i] is ErlList) {
				RoleSkinModel rselfMgr = RoleSkinModel.inst; 
				ErlList data = tempArr.Value [i] as ErlList;
				for (int j = 0; j < data.Value.Length; j++) {
					ErlArray tempData = data.Value [j] as ErlArray;
					TeamFightRole role = new TeamFightRole ();
					rselfMgr.DataAnalysisBy (tempData.Value [0].getValueString (), ref role);
					// The icon is set only when IconConfig has an entry for the id; otherwise
					// whatever DataAnalysisBy left stays.
					if (Config.contains<IconConfig> (role.id))
						role.icon = Config.get<IconConfig> (role.id).icon;
					role.stage = tempData.Value [1].getValueString ().ToInt ();
					role.level = GameUtils.expToLv (Config.getConfig<RoleExpConfig> (), tempData.Value [2].getValueString ().ToLong ()).ToString ();
					role.star = tempData.Value [3].getValueString ().ToInt ();
					ata.Add (role);
				}
			}
			_teams [i] = ata;
		}
		return _teams;
	}
	/// <summary>
	/// Each config row is sid, star, stage. Every role gets the same level lv and uses its sid as
	/// both id and HeroSid.
	/// </summary>
	List<TeamFightRole> GetHounourWarNPCTeam (string[][] val, int lv)
	{
		List<TeamFightRole> _teams = new List<TeamFightRole> ();
		for (int i = 0; i < val.Length; i++) {
			TeamFightRole role = new TeamFightRole () {
				id = val [i] [0],
				icon = Config.get<IconConfig> (val [i] [0]).icon, 
				star = val [i] [1].ToInt (),
				stage = val [i] [2].ToInt (),
				level = lv.ToString (),
				HeroSid = val [i] [0]
			};
			_teams.Add (role);
		}
		return _teams;
	}

	public void InitGalaxyRTPVP (ErlArray arr)
	{
		int index = 0;
		// Element 0 selects the layout: "0" is an NPC built from config, "1" is an NPC whose teams
		// arrive in the message, and anything else is a player whose details sit in a nested array
		// at element 1.
		string matchedType = arr.Value [index++].getValueString ();
		if (matchedType.Equals ("0") || matchedType.Equals ("1")) {
			IsNpc = true;
			Uid = arr.Value [index++].getValueString ();
			// Both NPC kinds get a random name and icon and are shown on the player's own server.
			Name = GameUtils.GetRandomRoleName ();
			Icon = GameUtils.GetRandomIcon ();
			Model = GameUtils.GetUserIconId (Icon);
			Server = UserInfoModel.inst.ServerName;

			if (matchedType.Equals ("1")) {
				Teams = new List<TeamFightRole>[3];
				ErlArray allTeams = (ErlArray)arr.Value [index++];
				for (int j = 0; j < allTeams.Value.Length; j++) {
					Teams [j] = ReadRoles ((ErlArray)allTeams.Value [j]);
				}
				// For NPC teams carried in the message, Lv becomes the highest role level, e.g.
				// roles at 30, 42 and 37 give 42.
				Lv = 0;
				foreach (List<TeamFightRole> roles in Teams)
					foreach (TeamFightRole role in roles)
						Lv = Mathf.Max (role.level.ToInt (), Lv);
			} else {
				// Range with ints excludes its upper bound, so for player level 40 the draw is 35
				// to 44; it is then passed with MaxLevel through FMath.Min.
				Lv = FMath.Min (UserInfoModel.inst.MaxLevel, UnityEngine.Random.Range (UserInfoModel.inst.Lv - 5, UserInfoModel.inst.Lv + 5));
				GalaxyRTPVPNPCConfig npc_cfg = GameConfig.get<GalaxyRTPVPNPCConfig> (Uid);
				Teams = ReadRoles (Lv, npc_cfg.team);
			}

			// NPC opponents are given the player's own integral.
			Integral = GalaxyRTPVPModel.Inst.UserInfoData.MyIntegral;
		} else {
			ErlArray otherInfo = (ErlArray)arr.Value [index++];
			// index restarts to walk the nested array from its start: uid, name, icon, experience,
			// integral, server, teams, voice.
			index = 0;
			Uid = otherInfo.Value [index++].getValueString ();
			Name = otherInfo.Value [index++].getValueString ();
			Icon = otherInfo.Value [index++].getValueString ();
			Model = GameUtils.GetUserIconId (Icon);
			Lv = GameUtils.expToLv (Config.getConfig<UserConfig> (), otherInfo.Value [index++].getValueString ().ToInt ());
			Integral = otherInfo.Value [index++].getValueString ().ToInt ();
			Server = otherInfo.Value [index++].getValueString ();
			Teams = new List<TeamFightRole>[3];
			ErlArray allTeams = (ErlArray)otherInfo.Value [index++];
			for (int j = 0; j < allTeams.Value.Length; j++) {
				Teams [j] = ReadRoles ((ErlArray)allTeams.Value [j]);
			}
			string voiceInfo = otherInfo.Value [index++].getValueString ();

			// Voice info has the form "url|time"; an empty value or the literal "[]" means none.
			// The parsed pair is stored on GalaxyRTPVPModel, not on this object.
			if (!string.IsNullOrEmpty (voiceInfo) && !voiceInfo.Equals ("[]")) {
				string[] url_time = voiceInfo.Split (new char[]{ '|' });
				GalaxyRTPVPModel.Inst.mOppoentVoiceUrl = url_time [0];
				GalaxyRTPVPModel.Inst.mOppoentVoiceTime = url_time [1].ToInt ();
			}
		}
	}

	/// <summary>
	/// Reads exactly one role per team from a tuple of sid, level, stage, star; the level string is
	/// kept as sent.
	/// </summary>
	List<TeamFightRole> ReadRoles (ErlArray roleArr)
	{
		List<TeamFightRole> teamFightRoles = new List<TeamFightRole> ();
		TeamFightRole r = new TeamFightRole ();
		int pos = 0;
		RoleSkinModel.inst.DataAnalysisBy (roleArr.Value [pos++].getValueString (), ref r);
		r.level = roleArr.Value [pos++].getValueString ();
		r.stage = roleArr.Value [pos++].getValueString ().ToInt ();
		r.star = roleArr.Value [pos++].getValueString ().ToInt ();
		r.icon = Config.get<IconConfig> (r.id).icon;
		teamFightRoles.Add (r);

		return teamFightRoles;
	}

	/// <summary>
	/// Builds three one-role teams from the first three sids in roleArr. Star and stage are taken
	/// from the player's top three roles by fight, in the same order.
	/// </summary>
	List<TeamFightRole>[] ReadRoles (int lv, string[] roleArr)
	{
		RoleSkinModel rselfMgr = RoleSkinModel.inst;
		List<TeamFightRole>[] teamFightRolesArr = new List<TeamFightRole>[3];

		// At least three roles must come back, since indices 0 to 2 are read below.
		List<RoleData> roleList = GameUtils.GetRolesByRoleDataListByTopFight (BagModel.inst.RoleDataList, 3);

		// Range gives lv-5 to lv+4, and any draw at or above lv is set to lv. For lv 40 the level
		// is 35 to 39 or 40, and 40 comes up in half the draws.
		int lv1 = UnityEngine.Random.Range (lv - 5, lv + 5);
		List<TeamFightRole> teamFightRolesList1 = new List<TeamFightRole> ();
		TeamFightRole teamFightRoles1 = new TeamFightRole ();
		rselfMgr.DataAnalysisBy (roleArr [0], ref teamFightRoles1);
		teamFightRoles1.icon = Config.get<RoleConfig> (teamFightRoles1.id).icon;
		teamFightRoles1.level = lv1 >= lv ? lv.ToString () : lv1.ToString ();
		teamFightRoles1.star = roleList [0].Star;
		teamFightRoles1.stage = roleList [0].Stage;
		teamFightRolesList1.Add (teamFightRoles1);
		
		int lv2 = UnityEngine.Random.Range (lv - 5, lv + 5);
		List<TeamFightRole> teamFightRolesList2 = new List<TeamFightRole> ();
		TeamFightRole teamFightRoles2 = new TeamFightRole ();
		rselfMgr.DataAnalysisBy (roleArr [1], ref teamFightRoles2);
		teamFightRoles2.icon = Config.get<RoleConfig> (teamFightRoles2.id).icon;
		teamFightRoles2.level = lv2 >= lv ? lv.ToString () : lv2.ToString ();
		teamFightRoles2.star = roleList [1].Star;
		teamFightRoles2.stage = roleList [1].Stage;
		teamFightRolesList2.Add (teamFightRoles2);

		int lv3 = UnityEngine.Random.Range (lv - 5, lv + 5);
		List<TeamFightRole> teamFightRolesList3 = new List<TeamFightRole> ();
		TeamFightRole teamFightRoles3 = new TeamFightRole ();
		rselfMgr.DataAnalysisBy (roleArr [2], ref teamFightRoles3);
		teamFightRoles3.icon = Config.get<RoleConfig> (teamFightRoles3.id).icon;
		teamFightRoles3.level = lv3 >= lv ? lv.ToString () : lv3.ToString ();
		teamFightRoles3.star = roleList [2].Star;
		teamFightRoles3.stage = roleList [2].Stage;
		teamFightRolesList3.Add (teamFightRoles3);

		teamFightRolesArr [0] = teamFightRolesList1;
		teamFightRolesArr [1] = teamFightRolesList2;
		teamFightRolesArr [2] = teamFightRolesList3;

		return teamFightRolesArr;
	}

	/// <summary>
	/// 玩家主动设置队伍
	/// </summary>
	public List<TeamFightRole>[] FromatTeam (Dictionary<Def.eChooseTeam, RoleData> team)
	{
		RoleSkinModel rselfMgr = RoleSkinModel.inst;
		List<TeamFightRole>[] teamFightRolesArr = new List<TeamFightRole>[3];
		List<TeamFightRole> teamFightRolesList1 = new List<TeamFightRole> ();
		TeamFightRole teamFightRoles1 = new TeamFightRole ();
		rselfMgr.DataAnalysisBy (team [Def.eChooseTeam.TeamOne].Sid, ref teamFightRoles1);
		teamFightRoles1.id = team [Def.eChooseTeam.TeamOne].Sid;
		teamFightRoles1.icon = Config.get<IconConfig> (teamFightRoles1.id).icon;
		teamFightRoles1.level = team [Def.eChooseTeam.TeamOne].Lv.ToString (); 
		teamFightRoles1.star = team [Def.eChooseTeam.TeamOne].Star;
		teamFightRoles1.stage = team [Def.eChooseTeam.TeamOne].Stage;
		teamFightRolesList1.Add (teamFightRoles1);

		List<TeamFightRole> teamFightRolesList2 = new List<TeamFightRole> ();
		TeamFightRole teamFightRoles2 = new TeamFightRole ();
		rselfMgr.DataAnalysisBy (team [Def.eChooseTeam.TeamTwo].Sid, ref teamFightRoles2);
		teamFightRoles2.icon = Config.get<IconConfig> (teamFightRoles2.id).icon;
		teamFightRoles2.level = team [Def.eChooseTeam.TeamTwo].Lv.ToString (); 
		teamFightRoles2.star = team [Def.eChooseTeam.TeamTwo].Star;
		teamFightRoles2.stage = team [Def.eChooseTeam.TeamTwo].Stage;
		teamFightRolesList2.Add (teamFightRoles2);

		List<TeamFightRole> teamFightRolesList3 = new List<TeamFightRole> ();
		TeamFightRole teamFightRoles3 = new TeamFightRole ();
		rselfMgr.DataAnalysisBy (team [Def.eChooseTeam.TeamThree].Sid, ref teamFightRoles3);
		teamFightRoles3.icon = Config.get<IconConfig> (teamFightRoles3.id).icon;
		teamFightRoles3.level = team [Def.eChooseTeam.TeamThree].Lv.ToString (); 
		teamFightRoles3.star = team [Def.eChooseTeam.TeamThree].Star;
		teamFightRoles3.stage = team [Def.eChooseTeam.TeamThree].Stage;
		teamFightRolesList3.Add (teamFightRoles3);

		teamFightRolesArr [0] = teamFightRolesList1;
		teamFightRolesArr [1] = teamFightRolesList2;
		teamFightRolesArr [2] = teamFightRolesList3;

		return teamFightRolesArr;
	}

	/// <summary>
	/// 初始化三界论剑数据
	/// </summary>
	public void InitThreeWorld (ErlArray err)
	{
		Uid = err.Value [0].getValueString ();
		Name = err.Value [1].getValueString ();
		Icon = err.Value [2].getValueString ();
		Model = GameUtils.GetUserIconId (Icon);
		Lv = GameUtils.expToLv (Config.getConfig<UserConfig> (), err.Value [3].getValueString ().ToLong ());
		Integral = err.Value [4].getValueString ().ToInt ();
		Server = err.Value [5].getValueString ();
		VoiceUrl = err.Value [6].getValueString ();
		Teams = new List<TeamFightRole>[1];
		Teams [0] = new List<TeamFightRole> ();
		if (err.Value.Length >= 8) {
			ErlArray arr = (ErlArray)err.Value [7];
			string lv_te = GameConfig.get<ThreeWorldConfig> ("lv").val;
			int star = GameConfig.get<ThreeWorldConfig> ("star").val.ToInt ();
			int Stage = GameConfig.get<ThreeWorldConfig> ("stage").val.ToInt ();
			RoleSkinModel roleSkinMgr = RoleSkinModel.inst;
			for (int index = 0; index < arr.Value.Length; ++index) {
				TeamFightRole tempData = new TeamFightRole ();
				roleSkinMgr.DataAnalysisBy (arr.Value [index].getValueString (), ref tempData);
				tempData.icon = GameConfig.get<RoleConfig> (tempData.id).icon;
				tempData.level = lv_te;
				tempData.star = star;
				tempData.stage = Stage;
				Teams [0].Add (tempData);
			}
		}
		IsNpc = false;
	}

	/// <summary>
	/// Name, icon and level come from the parameters. Element 1 holds one array of role sids per
	/// team, and each role's level, star and stage come from SummitChooseFightRolesCfg keyed by
	/// that sid.
	/// </summary>
	public void InitSummitPvpNetMulti (ErlArray erl,string name,string style,int lv)
	{
		Uid = erl.Value [0].getValueString ();
		Name = name;
		Icon = style;
		Model = GameUtils.GetUserIconId (Icon);
		Lv = lv;

		ErlArray arr = erl.Value [1] as ErlArray;
		Teams = new List<TeamFightRole>[arr.Value.Length];
		for (int i = 0; i < arr.Value.Length; i++) {
			Teams [i] = new List<TeamFightRole> ();
			ErlArray temp = arr.Value [i] as ErlArray;
			for (int j = 0; j < temp.Value.Length; j++) {
				RoleConfig Rcfg = GameConfig.get<RoleConfig> (temp.Value [j].getValueString ());
				SummitChooseFightRolesCfg temp1 = GameConfig.get<SummitChooseFightRolesCfg> (Rcfg.Sid);
				TeamFightRole temp2 = new TeamFightRole () {
					id = Rcfg.Sid, 
					icon = Rcfg.icon, 
					level = temp1.Lv.ToString (), 
					star = temp1.Star, 
					stage = temp1.Stage,
					HeroSid = Rcfg.Sid
				};
				Teams [i].Add (temp2);
			}
		}
	}

	/// <summary>
	/// Returns true as soon as any team has a role, and false when every team is empty or there are
	/// none. Teams and its entries must be non-null.
	/// </summary>
	public bool TeamHaveRole ()
	{
		for (int i = 0; i < Teams.Length; i++) {
			if (Teams [i].Count > 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 得到当前队伍列表为空的索引，一个队伍返回2；两个返回3；3个返回空
	/// </summary>
	/// <returns>The role hide teams.</returns>
	/// <param name="teams">Teams.</param>
	int[] GetRoleHideTeams (List<TeamFightRole>[] teams)
	{
		int n = 0;
		for (int i = 0; i < teams.Length; i++) {
			if (teams [i] != null && teams [i].Count > 0)
				n++;
		}

		switch (n) {
		case 0:
			return new int[]{ 1, 2, 3 };
		case 1:
			return new int[]{ 2, 3 };
		case 2:
			return new int[]{ 3 };
		default:
			return new int[0];
		}
	}

	/// <summary>
	/// 随机一个形象NPC
	/// </summary>
	/// <returns>The hero figure.</returns>
	string RandomHeroFigure ()
	{
		// Picks uniformly from figure list "1"; with ints, Range excludes the length, so the index
		// stays in bounds.
		ArenaHeroFigure cfg = GameConfig.get<ArenaHeroFigure> ("1");
		int index = UnityEngine.Random.Range (0, cfg.heros.Length);
		return cfg.heros [index];
	}

	/// <summary>
	/// 随机一个神话名字
	/// </summary>
	/// <returns>The name.</returns>
	string RandomName ()
	{
		// Joins a random word from list "0" and one from list "1" with a middle dot, e.g. words A
		// and B give "A·B".
		WordConfig word1 = Config.get<WordConfig> ("0");
		WordConfig word2 = Config.get<WordConfig> ("1");
		int n = UnityEngine.Random.Range (0, word1.name.Length);
		string name1 = word1.name [n];
		n = UnityEngine.Random.Range (0, word2.name.Length);
		string name2 = word2.name [n];
		string name = name1 + "·" + name2;
		return name;
	}

	/// <summary>
	/// 刷新敌人队伍，并自动隐藏队伍
	/// </summary>
	public void RefreshTeams (ErlList enemyTeamArr)
	{
		// Uses the current Lv, so Lv must be set first. For NPCs HideTeams is left unchanged.
		Teams = ReadEnemyTeam (enemyTeamArr, Lv);
		if (!IsNpc)
			HideTeams = GetRoleHideTeams (Teams);
	}

	/// <summary>
	/// 读取敌人队伍
	/// </summary>
	public static List<TeamFightRole>[] ReadEnemyTeam (ErlList enemyTeamArr, int lv)
	{
		RoleSkinModel rselfMgr = RoleSkinModel.inst;
		List<TeamFightRole>[] teamFightRolesArr = new List<TeamFightRole>[enemyTeamArr.Value.Length];
		GalaxyBattleModel.inst.InitChooseConditionConfig (Def.eChooseType.Guard);
		// teamBattleNum caps how many roles each team keeps. Extras are dropped in order, e.g. a
		// limit of 3 keeps the first three of five.
		int teamBattleNum = GalaxyBattleModel.inst.GetTeamCanBattleNumByUserLv (lv);
		for (int i = 0; i < enemyTeamArr.Value.Length; i++) {
			if (enemyTeamArr.Value.Length != 0) {
				teamFightRolesArr [i] = new List<TeamFightRole> ();
				ErlArray enemyTeam = (ErlArray)enemyTeamArr.Value [i];
				for (int j = 0; j < enemyTeam.Value.Length; j++) {
					ErlArray value = (ErlArray)enemyTeam.Value [j];
					if (teamFightRolesArr [i].Count < teamBattleNum) {
						// Role tuples here are sid, star, level, stage, which differs from
						// ReadRoles' sid, level, stage, star.
						TeamFightRole r = new TeamFightRole () {
							star = Utils.StrToInt (value.Value [1].getValueString ()),
							level = value.Value [2].getValueString (),
							stage = Utils.StrToInt (value.Value [3].getValueString ()),
						};
						rselfMgr.DataAnalysisBy (value.Value [0].getValueString (), ref r);
						// Role levels are capped at lv, e.g. a role at 55 facing an opponent of
						// level 50 shows 50.
						if (lv < Utils.StrToInt (r.level))
							r.level = lv.ToString ();
						RoleConfig roleCfg = GameConfig.get<RoleConfig> (r.id);
						r.icon = roleCfg.icon;
						// A star of -1 is replaced by the config's originalStar.
						if (r.star == -1)
							r.star = roleCfg.originalStar;
						teamFightRolesArr [i].Add (r);
					}
				}
			}
		}
		return teamFightRolesArr;
	}
}
