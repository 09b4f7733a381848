extern alias gs;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The maze, Guard Athena's fight and the Hades invasion's awards and rank, from the challenge hub.</summary>
public class PveTests4
{
	/// <summary>The maze's type chooser from the challenge hub, for a level-38 player with today's maze in the second login step;
	/// <paramref name="type"/> is the forest maze's get_type_maze reply (resets, purchases, bought, progress).</summary>
	static void OpenMaze(string type = null, params string[] routeReplies)
	{
		string replies = EquipmentTests.Veteran(), info = Path.Combine(replies, "sgame/role/get_user_info.txt");
		File.WriteAllText(info, File.ReadAllText(info).Replace("[],[],         % 7-8", PvpTests.Term(replies, "sgame/maze/get_today_maze") + ",[], % 7-8"));
		if (type != null) TestGame.Reply(replies, "/sgame/maze/get_type_maze", type);
		for (int i = 0; i < routeReplies.Length; i += 2) TestGame.Reply(replies, routeReplies[i], routeReplies[i + 1]);
		EquipmentTests.MainCity(replies);
		PveTests.OpenTrial(3);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MazeView") && !TestGame.Shown("TrialView") && Choosing(), 600));
	}

	/// <summary>The forest maze chosen and its floor laid out.</summary>
	static void EnterForest(string type = null, params string[] replies)
	{
		OpenMaze(type, replies);
		TestGame.Click("MazeView", "1");
		Assert.True(TestGame.RunUntil(() => Maze("name") == "Forest Maze" && Maze("MoveCount/Label") != "", 300));
	}

	/// <summary>The chooser's back leaves the maze screen for the city.</summary>
	static void LeaveToTheCity()
	{
		TestGame.Click("MazeView", "CloseBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && !TestGame.Shown("MazeView"), 300));
	}

	static bool Choosing() => BaseView.showViewDic["MazeView"].GetComponentsInChildren<MazeChooseLevelWidget>().Any();

	static string Maze(string label) => EquipmentTests.Label("MazeView", "Content/Tittle/" + label);

	[Fact]
	public void The_forest_maze_joins_its_first_floor_and_leaving_keeps_the_players_cell()
	{
		OpenMaze();
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["MazeView"], "Content/root/Scene/1001/Root/movePrefab", "MazeMonsterFightInfoWidget/mazeSkillItem")); // the monster's and the fight page's skill row's templates
		Assert.Equal(new[] { "Forest Maze", "Temple Maze" }, EquipmentTests.Lines("MazeView", "Content/root/MazeChooseLevelWidget").Where(t => t.EndsWith("Maze")));
		TestGame.Click("MazeView", "1");
		Assert.True(TestGame.RunUntil(() => Maze("MoveCount/Label") == "Moves left: 30", 300));
		Assert.Equal("1/2", Maze("layer"));
		Assert.Equal("Chests left: 1", Maze("BoxCount/Label"));
		Assert.Equal("Monsters left: 1", Maze("MonsterCount/Label"));
		Assert.Equal(5, BaseView.showViewDic["MazeView"].transform.Find("Content/root/Scene/1001/Root/blockRoot").childCount);
		Assert.Contains("index: 0", ActivityTests.Sent("/sgame/maze/join_maze").Single());
		TestGame.Click("MazeView", "closeButton");
		Assert.True(TestGame.RunUntil(() => Choosing(), 300));
		Assert.Contains("point: \"0,0\"", ActivityTests.Sent("/sgame/maze/move").Single());
		LeaveToTheCity();
		TestGame.Stop();
	}

	[Fact]
	public void A_maze_entered_earlier_today_goes_on_from_its_floor_without_joining_again()
	{
		EnterForest("{1,2,1,0,{1,1,28,30,2,\"1,0\",{1102,[{\"3,0\",101,1}]},[]}}"); // its progress in the join_maze layout: floor 2, cell 1,0
		Assert.Equal("2/2", Maze("layer"));
		Assert.Equal(new Vector2(1, 0), MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex);
		Assert.Empty(ActivityTests.Sent("/sgame/maze/join_maze"));
		TestGame.Click("MazeView", "questionButton"); // the rules: MazeRulesConfig's rows
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["MazeView"].GetComponentsInChildren<FUILabel>().Count(l => l.name == "rule" && l.text.Length > 0) == 2, 120));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["MazeView"], "CommonRuleWidget")); // their template: the press showed a copy
		TestGame.Stop();
	}

	[Fact]
	public void A_maze_not_open_today_names_its_days_and_is_not_asked_for()
	{
		OpenMaze();
		TestGame.Click("MazeView", "2");
		Assert.True(ActivityTests.Tip("This maze opens on Mon, Wed."));
		Assert.Empty(ActivityTests.Sent("/sgame/maze/get_type_maze"));
		LeaveToTheCity();
		TestGame.Stop();
	}

	[Fact]
	public void Resetting_the_maze_after_confirming_starts_it_over_with_one_reset_less()
	{
		EnterForest();
		TestGame.Click("MazeView", "resetBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView") && EquipmentTests.Label("MessageBoxView", "Content/Content") == "Start this maze over? Resets left: 2", 120));
		ActivityTests.Confirm();
		Assert.True(ActivityTests.Tip("The maze starts over."));
		Assert.Contains("type: 1", ActivityTests.Sent("/sgame/maze/reset_maze").Single());
		Assert.Equal(1, MazeModel.s_instance.m_CurrentMazeBaseInfo.m_remainResetCount);
		Assert.True(Choosing());
		TestGame.Stop();
	}

	[Fact]
	public void With_no_resets_left_a_reset_is_bought_for_its_diamonds_first()
	{
		EnterForest("{1,0,1,0,[]}");
		TestGame.Click("MazeView", "resetBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView") && EquipmentTests.Label("MessageBoxView", "Content/Content") == "Buy a maze reset? Purchases: 1 left today.", 120));
		ActivityTests.Confirm();
		Assert.True(TestGame.RunUntil(() => ActivityTests.Sent("/sgame/maze/reset_maze").Length == 1, 300));
		Assert.Single(ActivityTests.Sent("/sgame/maze/buy_reset"));
		Assert.Equal(450, UserInfoModel.inst.RMB); // 500 less the first price of BuyResetCost
		TestGame.Stop();
	}

	[Fact]
	public void With_no_resets_and_no_purchases_left_the_maze_says_so_and_stays()
	{
		EnterForest("{1,0,0,2,[]}");
		TestGame.Click("MazeView", "resetBtn");
		Assert.True(ActivityTests.Tip("No resets left today."));
		Assert.Empty(ActivityTests.Sent("/sgame/maze/reset_maze"));
		Assert.Empty(ActivityTests.Sent("/sgame/maze/buy_reset"));
		TestGame.Stop();
	}

	/// <summary>The forest maze, the floor being <paramref name="floor"/> in the join_maze layout (else the default join), the replies to <paramref name="replies"/> (route, term, ...).</summary>
	static MazeView EnterForestMap(string floor = null, params string[] replies)
	{
		EnterForest(floor == null ? null : "{1,2,1,0," + floor + "}", replies);
		return (MazeView)BaseView.showViewDic["MazeView"];
	}

	/// <summary>A tap on cell <paramref name="cell"/> ("column+row") of the shown floor, as the maze's camera sees it.</summary>
	static void TapCell(MazeView maze, string cell) =>
		PveClickTests.TapAt(maze.m_renderCamera, maze.transform.Find("Content/root/Scene/1001/Root/blockRoot/" + cell));

	[Fact]
	public void A_tap_on_the_next_cell_moves_the_player_there_for_one_move()
	{
		TapCell(EnterForestMap(), "1+0"); // the top cell of an odd column: the path search reaches it
		Assert.True(TestGame.RunUntil(() => Maze("MoveCount/Label") == "Moves left: 29", 600));
		Assert.Equal("{type: 1, point: \"1,0\", number: 1}", ActivityTests.Sent("/sgame/maze/move").Single().Substring("/sgame/maze/move ".Length));
		Assert.Equal(new Vector2(1, 0), MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex);
		TestGame.Stop();
	}

	[Fact]
	public void A_tap_on_the_far_chest_walks_up_to_the_monster_in_the_way_and_shows_it()
	{
		var maze = EnterForestMap(); // the monster on 3,0, the chest on 4,0
		TapCell(maze, "4+0");
		Assert.True(TestGame.RunUntil(() => maze.GetComponentsInChildren<MazeMonsterFightInfoWidget>().Any(), 600));
		Assert.Equal("{type: 1, point: \"2,0\", number: 2}", ActivityTests.Sent("/sgame/maze/move").Single().Substring("/sgame/maze/move ".Length));
		Assert.Equal("Moves left: 28", Maze("MoveCount/Label"));
		Assert.Empty(ActivityTests.Sent("/sgame/maze/event"));
		TestGame.Stop();
	}

	[Fact]
	public void With_no_moves_left_a_tap_on_the_map_says_so_and_the_player_stays()
	{
		TapCell(EnterForestMap("{1,1,0,30,1,\"0,0\",{1101,[]},[]}"), "1+0"); // 0 of 30 moves left
		Assert.True(ActivityTests.Tip("No moves left."));
		Assert.Empty(ActivityTests.Sent("/sgame/maze/move"));
		Assert.Equal(Vector2.zero, MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex);
		TestGame.Stop();
	}

	[Fact]
	public void A_tap_on_the_chest_next_to_the_player_opens_it_for_one_move_and_closing_its_awards_counts_it_on_the_screen()
	{
		var maze = EnterForestMap("{1,1,30,30,1,\"0,0\",{1101,[{\"1,0\",102,1},{\"2,0\",102,1}]},[]}"); // two chests (event 102) in a row
		Assert.Equal("Chests left: 2", Maze("BoxCount/Label"));
		for (int opened = 1; opened <= 2; opened++)
		{
			TapCell(maze, opened + "+0");
			CommonGetAwardView awards = null;
			Assert.True(TestGame.RunUntil(() => (awards = maze.GetComponentsInChildren<CommonGetAwardView>().FirstOrDefault()) != null
				&& awards.GetComponentsInChildren<UILabel>(true).Any(l => l.name == "num" && l.text == "500"), 300));
			Assert.Equal("Moves left: " + (30 - opened), Maze("MoveCount/Label"));
			Assert.Equal("Chests left: " + (3 - opened), Maze("BoxCount/Label"));
			Assert.Equal(new Vector2(opened, 0), MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex);
			EquipmentTests.Tap<CommonGetAwardView>("MazeView", "ok");
			Assert.True(TestGame.RunUntil(() => Maze("BoxCount/Label") == "Chests left: " + (2 - opened)));
			var cell = maze.transform.Find("Content/root/Scene/1001/Root/blockRoot/" + opened + "+0"); // the camera follows the player onto the chest's cell
			Assert.True(TestGame.RunUntil(() => Mathf.Abs(maze.m_renderCamera.transform.position.x - cell.position.x) < 0.01f, 300));
		}
		Assert.Equal(new[] { "{type: 1, sid: 102}", "{type: 1, sid: 102}" }, ActivityTests.Sent("/sgame/maze/event").Select(q => q.Substring("/sgame/maze/event ".Length)));
		Assert.Empty(ActivityTests.Sent("/sgame/maze/move"));
		TestGame.Stop();
	}

	[Fact]
	public void A_chest_that_gives_nothing_is_counted_opened_at_once()
	{
		var maze = EnterForestMap("{1,1,30,30,1,\"0,0\",{1101,[{\"1,0\",102,1},{\"2,0\",102,1}]},[]}", "/sgame/maze/event.sid=102", "[]"); // two chests, no awards
		TapCell(maze, "1+0");
		Assert.True(TestGame.RunUntil(() => Maze("MoveCount/Label") == "Moves left: 29", 300));
		Assert.True(TestGame.RunUntil(() => Maze("BoxCount/Label") == "Chests left: 1", 60));
		Assert.DoesNotContain(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_ReimainMazeEventInfoList, e => e.m_Index == new Vector2(1, 0));
		TestGame.Stop();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)] // entered for the first time today: get_type_maze's progress is empty, the floor comes from join_maze
	public void A_tap_on_the_door_next_to_the_player_goes_down_to_the_next_floor(bool firstToday)
	{
		string log = TestGame.Logged(() =>
		{
			ThroughTheDoor(firstToday);
			Assert.True(TestGame.RunUntil(() => ActivityTests.Sent("/sgame/maze/finish_maze").Any() && !TestGame.NetMask(), 60));
		});
		Assert.DoesNotContain("Exception", log); // finish_maze's reply is not read as the door's
		Assert.Contains("{type: 1, sid: 103}", ActivityTests.Sent("/sgame/maze/event").Single());
		Assert.Equal("1102", MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeMapSid);
		Assert.Equal("Moves left: 29", Maze("MoveCount/Label"));
		Assert.Contains("{type: 1}", ActivityTests.Sent("/sgame/maze/finish_maze").Single()); // the last floor, nothing left on it: the maze is done
		Assert.True(BaseView.showViewDic["MazeView"].transform.Find("Content/CompletePanel").gameObject.activeSelf); // its done panel
		Assert.Equal(firstToday ? 1 : 0, ActivityTests.Sent("/sgame/maze/join_maze").Length);
		TestGame.Stop();
	}

	/// <summary>The forest maze's door (event 103) tapped on the next cell, down to its cleared last floor; <paramref name="firstToday"/>:
	/// the maze is joined (get_type_maze's progress empty) on that first floor, else its progress is that floor.</summary>
	static void ThroughTheDoor(bool firstToday = false)
	{
		const string floor = "{1,1,30,30,1,\"0,0\",{1101,[{\"1,0\",103,1}]},[]}";
		TapCell(firstToday ? EnterForestMap("[]", "/sgame/maze/join_maze", floor) : EnterForestMap(floor), "1+0");
		Assert.True(TestGame.RunUntil(() => Maze("layer") == "2/2", 300));
	}

	[Fact]
	public void A_finished_maze_starts_over_from_its_done_panel_without_asking()
	{
		ThroughTheDoor();
		TestGame.Click("MazeView", "Button0"); // the done panel's reset
		Assert.True(ActivityTests.Tip("The maze starts over."));
		Assert.False(TestGame.Shown("MessageBoxView"));
		Assert.Single(ActivityTests.Sent("/sgame/maze/reset_maze"));
		TestGame.Stop();
	}

	[Fact]
	public void A_tap_on_the_monster_next_to_the_player_shows_it_and_a_fight_won_with_the_chosen_hero_leaves_the_player_on_its_cell()
	{
		var maze = EnterForestMap("{1,1,30,30,1,\"0,0\",{1101,[{\"1,0\",101,1}]},[]}"); // the monster (event 101) on the next cell
		TapCell(maze, "1+0");
		MazeMonsterFightInfoWidget info = null;
		Assert.True(TestGame.RunUntil(() => (info = maze.GetComponentsInChildren<MazeMonsterFightInfoWidget>().FirstOrDefault()) != null, 300));
		Assert.Equal("Athena", info.transform.Find("Content/infoRoot/monsterNameLabel").GetComponent<UILabel>().text);
		EquipmentTests.Tap<MazeMonsterFightInfoWidget>("MazeView", "FightButton");
		PveTests2.Pick("MazeView", "103");
		Assert.Empty(new[] { maze.transform.Find("MazeMonsterFightInfoWidget"), info.transform.Find("ChooseRoleWigets") }.Where(t => t.gameObject.activeSelf)); // templates: their copies are shown
		EquipmentTests.Tap<ChooseRoleWigets>("MazeView", "attack");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Contains("{type: 1, sid: 101, array: \"103\"}", ActivityTests.Sent("/sgame/maze/event").Single());
		Assert.Equal(new[] { "103" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid));
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		TestGame.Click("GameOverView", "next"); // back to the maze, the player on the monster's cell
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MazeView") && Maze("MonsterCount/Label") == "Monsters left: 0", 1800));
		Assert.Equal("Moves left: 29", Maze("MoveCount/Label"));
		Assert.Equal(new Vector2(1, 0), MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex);
		TestGame.Click("MazeView", "closeButton"); // leaving the maze ends the return from the fight: it opens on the chooser again
		Assert.True(TestGame.RunUntil(() => Choosing(), 300));
		LeaveToTheCity();
		TestGame.Stop();
	}

	/// <summary>Guard Athena's hero picker, for a level-16 player whose heroes are level 15, the least a guard takes.</summary>
	static string AthenaTeam()
	{
		string replies = PvpTests.Player(12000, TestGame.Replies(), "/sgame/hero/get_hero_info", PvpTests.Term(null, "sgame/hero/get_hero_info").Replace(",1000,0,0,0,", ",10500,0,0,0,"));
		PveTests3.OpenAthena(replies);
		TestGame.Click("GuardAthenaView", "fight");
		return replies;
	}

	[Fact]
	public void Guard_athena_fights_its_round_with_the_chosen_heroes_and_a_win_goes_on_to_the_next_round()
	{
		string replies = AthenaTeam();
		PveTests2.Pick("GuardAthenaView", "103");
		Assert.True(TestGame.RunUntil(() => !FUIButton.isDisabledBtn));
		PveTests2.Pick("GuardAthenaView", "104");
		EquipmentTests.PressAt("GuardAthenaView", "ChooseRole(Clone)/Content/attack");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView") && !TestGame.Shown("GuardAthenaView"), 900));
		Assert.Contains("array: \"103,104\"", ActivityTests.Sent("/sgame/guard/fight").Single());
		Assert.Equal(new[] { "103", "104" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid));
		SocialTests.AtRest("BattleView", "athenaView"); // Athena's skill bar's template: a copy shows
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Contains("fight_over: \"1\"", ActivityTests.Sent("/sgame/fight/result").Single());
		Assert.True(GuardAthenaModel.inst.GetCurrentBountData().Pass);
		TestGame.Reply(replies, "/sgame/guard/get_guard_info", PvpTests.Term(replies, "sgame/guard/get_guard_info").Replace(" 2,", " 3,")
			.Replace("[],             \n 12345", "[{\"900002\",1,0}], 12345")); // the server's next round, a goddess skill learnt
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GuardAthenaView") && TestGame.Find<FUILabel>("GuardAthenaView", "Bount")?.text == "3", 900));
		Assert.Equal(2, ActivityTests.Sent("/sgame/guard/get_guard_info").Length);
		// Round 3 (the picker keeps the heroes) beside the goddess: her skill is cast while a hero stands, though the first has fallen.
		TestGame.Reply(replies, "/sgame/guard/fight", "{{99999,7,[{\"lord\",\"1000001\",1,0,0,\"\"},{\"h103\",\"103\",1,0,0,\"\"},{\"h104\",\"104\",15,0,0,\"\"}],[[{\"e104\",\"104\",30,0,0,\"\"}]]}}");
		TestGame.Click("GuardAthenaView", "fight");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GuardAthenaView"].GetComponentInChildren<ChooseRole>()?.GetChooseRole().Count == 2, 300));
		EquipmentTests.PressAt("GuardAthenaView", "ChooseRole(Clone)/Content/attack");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView") && !TestGame.Shown("GuardAthenaView"), 900));
		BattleSystem.BattleRole[] heroes = BattleSceneManager.inst.Scene.RolesDic[0].Values.Where(r => r.Data.Sid != "1000001").ToArray();
		Assert.True(TestGame.RunUntil(() => heroes[0].IsDeath, 300) && !heroes[1].IsDeath);
		FUIButton shield = TestGame.Find<Transform>("BattleView", "900002").Find("icon").GetComponent<FUIButton>();
		// Tapped, then at once again (its cooldown refuses it); the goddess's skill plays and throws nothing.
		Assert.DoesNotContain("Exception", TestGame.Logged(() => { TestGame.Press(shield); TestGame.Press(shield); TestGame.RunUntil(() => false, 1); }));
		Assert.Single(BattleSceneManager.inst.Scene.CmdRecordsList, c => c.CmdDataItem.Args == "900002");
		int def = (int)BattleSystem.BattleRoleDef.eRoleProp.DEF;
		Assert.True(heroes[1].Data[def] > heroes[1].Data.InitProps[def]); // the standing hero shielded
		TestGame.Stop();
	}

	[Fact]
	public void Guard_athenas_attack_with_no_hero_chosen_sends_no_fight_the_guardian_picked_after_arlen_stands_before_him_the_power_sums_the_picks_and_a_tap_on_his_place_lets_arlen_go()
	{
		AthenaTeam();
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GuardAthenaView"].GetComponentsInChildren<RecordRole>(true).Length >= 5, 300));
		Transform picker = BaseView.showViewDic["GuardAthenaView"].GetComponentInChildren<ChooseRole>().transform;
		System.Func<string> power = () => picker.Find("Content/fighting/val").GetComponent<FUILabel>().text;
		System.Func<string, int> fighting = sid => BagModel.inst.GetRoleDataBySid(sid).Fighting; // the hero's own power
		Assert.Equal("0", power());
		EquipmentTests.PressAt("GuardAthenaView", "ChooseRole(Clone)/Content/attack");
		Assert.True(ActivityTests.Tip("Choose at least one hero."));
		Assert.Empty(ActivityTests.Sent("/sgame/guard/fight"));
		// Arlen, then Corvin of the same front row: the guardian (a higher RoleConfig hate) takes the first place, Arlen the second.
		PveTests2.Pick("GuardAthenaView", "101");
		Assert.True(TestGame.RunUntil(() => !FUIButton.isDisabledBtn));
		Assert.Equal(fighting("101").ToString(), power());
		PveTests2.Pick("GuardAthenaView", "103");
		Transform models = picker.Find("Content/roles/models");
		System.Func<string, string> at = slot => models.Find(slot).childCount == 1 ? models.Find(slot).GetChild(0).name : "";
		Assert.True(TestGame.RunUntil(() => at("Q1") == "103" && at("Q2") == "101", 120), at("Q1") + "," + at("Q2"));
		Assert.Equal((fighting("101") + fighting("103")).ToString(), power());
		// Arlen let go by a tap on his place: the power falls by his.
		Assert.True(TestGame.RunUntil(() => !FUIButton.isDisabledBtn));
		UICamera.Click(picker.Find("Content/roles/Texture/Q2").gameObject);
		Assert.True(TestGame.RunUntil(() => at("Q2") == "", 120));
		Assert.Equal(fighting("103").ToString(), power());
		TestGame.Stop();
	}

	/// <summary>The invasion's award window, opened from its screen.</summary>
	static Transform HadesAwards()
	{
		PveTests3.OpenHades();
		TestGame.Click("HadesInvasionView", "Award");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["HadesInvasionView"].GetComponentsInChildren<HurtDataItem>().Length == 2, 300));
		return BaseView.showViewDic["HadesInvasionView"].GetComponentsInChildren<HadesInvasionAwardView>().Single().transform;
	}

	[Fact]
	public void The_hades_damage_award_reached_by_the_server_is_claimed_and_the_next_is_still_lacking()
	{
		Transform awards = HadesAwards();
		Assert.Equal("Damage by the whole server: 120000", awards.Find("Content/Desc").GetComponent<FUILabel>().text);
		HurtDataItem[] rows = awards.GetComponentsInChildren<HurtDataItem>();
		Assert.True(rows[1].transform.Find("lackLab").gameObject.activeSelf); // 200000 not reached: no button to press
		Assert.False(rows[1].transform.Find("getBtn").gameObject.activeSelf);
		UICamera.Click(rows[0].transform.Find("getBtn").gameObject);
		Assert.True(TestGame.RunUntil(() => HadesInvasionModel.Inst.HurtDatas[0].IsGetAward, 300));
		Assert.Contains("index: 1", ActivityTests.Sent("/sgame/hades_invasion/harm_award").Single());
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["HadesInvasionView"].GetComponentsInChildren<CommonGetAwardView>().Any(), 120));
		Assert.False(ActivityTests.AnyShown("AwardView(Clone)", "HadesInvasionView", "GetAward", "Hurt", "Boss", "Item")); // the popup's, rows' and award square's templates: the code showed copies
		Assert.False(HadesInvasionModel.Inst.CheckHurtAwardGet());
		TestGame.Stop();
	}

	[Fact]
	public void The_award_of_a_hades_boss_beaten_is_claimed_from_the_boss_tab()
	{
		Transform awards = HadesAwards();
		foreach (string tab in new[] { "Boss", "Hurt" }) UICamera.Click(awards.Find("Content/Tabs/" + tab).gameObject); // the boss tab, back to the damage tab and to the boss tab again
		Assert.True(TestGame.RunUntil(() => awards.GetComponentsInChildren<HurtDataItem>().Length == 2, 60));
		UICamera.Click(awards.Find("Content/Tabs/Boss").gameObject);
		BossItem beaten = null;
		Assert.True(TestGame.RunUntil(() => (beaten = awards.GetComponentsInChildren<BossItem>().FirstOrDefault(b => b.transform.Find("get").gameObject.activeSelf)) != null, 300));
		Assert.Equal("Hades guard defeated", beaten.transform.Find("BossName").GetComponent<FUILabel>().text);
		UICamera.Click(beaten.transform.Find("get").gameObject);
		Assert.True(TestGame.RunUntil(() => ActivityTests.Sent("/sgame/hades_invasion/boss_award").Length == 1 && !HadesInvasionModel.Inst.CheckBossAwardGet(), 300));
		Assert.Contains("week: 1, index: 2", ActivityTests.Sent("/sgame/hades_invasion/boss_award").Single()); // stage 1's boss at place 2, beaten
		TestGame.Stop();
	}

	[Fact]
	public void The_hades_rank_shows_the_players_place_and_the_servers_damage()
	{
		PveTests3.OpenHades();
		TestGame.Click("HadesInvasionView", "Rank");
		HadesInvasionRankView rank = null;
		Assert.True(TestGame.RunUntil(() => (rank = BaseView.showViewDic["HadesInvasionView"].GetComponentsInChildren<HadesInvasionRankView>().FirstOrDefault()) != null, 300));
		Assert.True(TestGame.RunUntil(() => rank.transform.Find("Content/Rank").GetComponent<FUILabel>().text == "My rank: 2", 120));
		Assert.True(TestGame.RunUntil(() => rank.GetComponentsInChildren<UILabel>(true).Where(l => l.name == "Name").Select(l => l.text).SequenceEqual(new[] { "Rival", "Tester" }), 120));
		Assert.Equal("Server damage: 120000", rank.transform.Find("Content/Hit").GetComponent<FUILabel>().text);
		Assert.Single(ActivityTests.Sent("/sgame/hades_invasion/get_rank"));
		TestGame.Stop();
	}
}
