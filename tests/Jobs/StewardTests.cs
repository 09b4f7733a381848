/*
 * Drives the saint steward, which runs ticked daily tasks in one go, against canned server
 * replies. Player copies the veteran reply folder, edits role/get_user so stage 1-2 is passed and
 * the given daily tasks are set, and sets route replies from pairs. Some tests also edit get_user
 * or get_user_info before Open, so the login carries the state they need. Open logs into the main
 * city, opens the steward and picks a tab. Row and State read the live rows; Run ticks rows and
 * presses the one-key button; Cost and Awards read the confirmation and award windows. Tests then
 * check the requests sent and the model state, and end with TestGame.Stop.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The saint steward and the runestone summon it runs, from the main city's steward button.</summary>
public class StewardTests
{
	/// <summary>
	/// V is the steward view's key in BaseView.showViewDic, and also the view name passed to the
	/// click helpers.
	/// </summary>
	const string V = "SaintStewardView";

	/// <summary>A level 38 player (the steward opens at 30) with today's daily tasks <paramref name="tasks"/> (slot 20 of
	/// role/get_user) and stage 1-2 passed with three stars, and the test's replies: route, term, ...</summary>
	static string Player(string tasks, params string[] routeTerms)
	{
		string replies = EquipmentTests.Veteran(), user = Path.Combine(replies, "sgame/role/get_user.txt");
		// The first Replace fills the empty stage slot with the stage 1-2 entry; the second swaps
		// the shipped task list for the given tasks, so "" gives an empty list.
		File.WriteAllText(user, File.ReadAllText(user).Replace("{[],0},", "{[{\"1002\",0,0,0,3,0,0}],0},").Replace(SocialTests.ShippedTasks, "[" + tasks + "]"));
		// routeTerms must come in pairs; a trailing route with no term makes routeTerms[i + 1] go
		// out of range.
		for (int i = 0; i < routeTerms.Length; i += 2) TestGame.Reply(replies, routeTerms[i], routeTerms[i + 1]);
		return replies;
	}

	/// <summary>Logs in and presses the main city's steward button, then the tab <paramref name="tab"/>.</summary>
	static void Open(string replies, string tab = "CallButton")
	{
		EquipmentTests.MainCity(replies);
		TestGame.Click("MainUIView", "SaintSteward");
		// The steward view can take a while to show, so the wait allows up to 600.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(V), 600));
		Tab(tab);
	}

	static void Tab(string tab)
	{
		TestGame.Click(V, tab);
		// Always runs the full 30 steps, since the condition is never true, so the tab can fill
		// its rows; the result is ignored.
		TestGame.RunUntil(() => false, 30);
	}

	/// <summary>
	/// Single throws unless exactly one shown row has that name.
	/// </summary>
	static SaintStewardItem Row(string name) => BaseView.showViewDic[V].GetComponentsInChildren<SaintStewardItem>().Single(r => r.UI_Label.text == name);

	static string State(string name)
	{
		SaintStewardItem r = Row(name);
		// Each row shows one of three labels: type1 if active, else type3, else type4, giving
		// texts such as "Free 5/5", "Done today" or "Opens at level 60".
		return r.UI_type1.gameObject.activeSelf ? r.Type1Label.text : r.UI_type3.gameObject.activeSelf ? r.Type3Label.text : r.type4Label.text;
	}

	/// <summary>Ticks the rows and presses the one-key button.</summary>
	static void Run(params string[] rows)
	{
		// Ticks each named row's button in the order given before the one-key press.
		foreach (string r in rows) UICamera.Click(Row(r).oneTypeBtn.gameObject);
		TestGame.Click(V, "Btn");
	}

	/// <summary>A cost the confirmation shows: 1 diamonds, 2 stamina, 3 gold, 4 star soul.</summary>
	static string Cost(int icon) => EquipmentTests.Label(V, "Content/tip(Clone)/bg/kuang/Scroll View/icon" + icon + "/Label");

	/// <summary>The numbers of the awards shown when the run is over, once their window is up.</summary>
	static string[] Nums() => BaseView.showViewDic[V].GetComponentsInChildren<StewardAwardView>().FirstOrDefault()?.GetComponentsInChildren<UILabel>()
		.Where(l => l.name == "num").Select(l => l.text).ToArray();

	/// <summary>Waits for the award window to show these numbers.</summary>
	static void Awards(params string[] shown) =>
		Assert.True(TestGame.RunUntil(() => Nums()?.SequenceEqual(shown) == true, 600), "awards: " + string.Join(",", Nums() ?? new string[0]));

	[Fact]
	public void The_steward_opens_from_the_city_at_level_30_with_the_summon_rows()
	{
		// No tasks are set, and the army info reply is an empty legion.
		Open(Player("", "/sgame/army/get_role_army_info", "{\"\",0,0,0,[],0,[],[],[],[]}")); // out of a legion
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic[V], "item")); // the rows' template
		// Free summons are left: the city's steward button has its red point.
		Assert.True(BaseView.showViewDic["MainUIView"].transform.Find("Qpanel/SaintSteward/red").gameObject.activeSelf);
		// Gold Summon has all five free summons left, and Diamond Summon has its one.
		Assert.Equal("Free 5/5", State("Gold Summon"));
		Assert.Equal("Free 1/1", State("Diamond Summon"));
		Assert.Equal("Done today", State("VIP Summon"));
		Assert.Equal("Opens at level 60", State("Card Summon"));
		Assert.Empty(TestGame.ShownOf(Row("Gold Summon"), "CommonItem", "shezi")); // a row's cost square's and settings' templates: the code shows their copies
		// Opening the steward queries the guard info and the player's legion.
		Assert.Contains("/sgame/guard/get_guard_info {quality: 1}", TestGame.Server.Requests);
		Assert.Contains("/sgame/army/get_role_army_info {target: \"10001\"}", TestGame.Server.Requests);
		Tab("ChallengeButton");
		Assert.Equal("Left 2/3", State("Boss Challenge"));
		Assert.Equal("Sweeps Eldric, today's boss", Row("Boss Challenge").UI_tips.text);
		// Out of a legion: the legion tab is greyed.
		Assert.True(BaseView.showViewDic[V].transform.Find("Content/kuang/GroupButton/hui").gameObject.activeSelf);
		TestGame.Click(V, "Help");
		// The rules window shows two rule labels.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[V].GetComponentsInChildren<UILabel>().Count(l => l.name == "rule") == 2));
		TestGame.Stop();
	}

	[Fact]
	public void Below_level_30_the_city_has_no_steward_button()
	{
		// The default login is a player below level 30.
		EquipmentTests.MainCity();
		Assert.False(BaseView.showViewDic["MainUIView"].transform.Find("Qpanel/SaintSteward").gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void Runestone_summon_uses_the_free_gold_summons_and_shows_the_awards()
	{
		Open(Player(""));
		Run("Gold Summon");
		// The award window shows 2, 3000 and 1 once the draw is back.
		Awards("2", "3000", "1");
		TestGame.Click(V, "Help");
		SocialTests.AtRest(V, "Sweep", "award", "help"); // the run's, the awards' and the rules' templates: the code showed their copies
		// The five free gold summons go out as one request with choose 5.
		Assert.Contains("/sgame/lucky_draw/execute {id: 22000, choose: 5}", TestGame.Server.Requests);
		// Item 15001 goes from 3 (the count the refused run below keeps) to 5.
		Assert.Equal(5, BagModel.inst.GetItemBySid("15001").count);
		// Gold goes from 10000 to 13000 with the 3000 award.
		Assert.Equal(13000, UserInfoModel.inst.Gold);
		Assert.Equal("Done today", State("Gold Summon"));
		TestGame.Stop();
	}

	[Fact]
	public void Runestones_full_give_the_summons_tip_and_no_awards()
	{
		// The reply for the execute route with choose=5 is the rune-stones-full error.
		Open(Player("", "/sgame/lucky_draw/execute.choose=5", "rune_stone_num_max"));
		Run("Gold Summon");
		Assert.True(ActivityTests.Tip("The rune stones are full."));
		Assert.Equal(3, BagModel.inst.GetItemBySid("15001").count);
		TestGame.Stop();
	}

	[Fact]
	public void Nothing_ticked_gives_the_steward_tip_and_sends_nothing()
	{
		Open(Player(""));
		TestGame.Click(V, "Btn");
		Assert.True(ActivityTests.Tip("Tick a task first."));
		// The tip stops the run before any summon request is sent.
		Assert.Empty(ActivityTests.Sent("/sgame/lucky_draw/execute"));
		TestGame.Stop();
	}

	/// <summary>
	/// Four tasks with their done counts: 41000 Story Stages 1, 41003 Skill Up 0, 41007 Cosmos
	/// Burst 5, 41002 Arena 2.
	/// </summary>
	const string DayTasks = "{\"41000\",[1],0},{\"41003\",[0],0},{\"41007\",[5],0},{\"41002\",[2],0}";

	[Fact]
	public void Day_tasks_sweep_the_story_stages_and_raise_a_skill_once_the_cost_is_confirmed()
	{
		Open(Player(DayTasks), "DayButton");
		// Each state is the task's count against its daily limit; Cosmos Burst, at 5 of 5, is
		// done.
		Assert.Equal("Done 1/3", State("Story Stages"));
		Assert.Equal("Done 0/1", State("Skill Up"));
		Assert.Equal("Done today", State("Cosmos Burst"));
		Assert.Equal("Done 2/5", State("Arena"));
		Run("Story Stages", "Skill Up", "Arena");
		// Stamina: 6 a sweep of stage 1-2, two sweeps left; gold: the skill up's 5000.
		Assert.Equal("12", Cost(2));
		Assert.Equal("5000", Cost(3));
		// Confirms the cost tip; nothing is sent before this.
		EquipmentTests.Tap<StewardTipsView>(V, "rightBtn");
		SocialTests.AtRest(V, "tip"); // the cost tip's template: the code showed its copy
		Awards("600", "1200", "1");
		// Story Stages is swept 3 − 1 = 2 times.
		Assert.Equal(new[] { "/sgame/duplicate/house_keeper_sweep {sid: 1002, times: 2}" }, ActivityTests.Sent("/sgame/duplicate/house_keeper_sweep"));
		Assert.Single(ActivityTests.Sent("/sgame/hero/house_keeper_skill_up"));
		// The arena is swept 5 − 2 = 3 times.
		Assert.Equal(new[] { "/sgame/arena/house_keeper_sweep {times: 3}" }, ActivityTests.Sent("/sgame/arena/house_keeper_sweep"));
		// Stamina goes from 60 to 48 after the 12 spent.
		Assert.Equal(48, UserInfoModel.inst.PvePoint);
		// Gold is 10000, less the skill up's 5000, plus the 1200 award.
		Assert.Equal(10000 - 5000 + 1200, UserInfoModel.inst.Gold);
		Assert.Equal("Done today", State("Story Stages"));
		TestGame.Stop();
	}

	[Fact]
	public void Sweeps_needing_more_stamina_than_the_player_has_are_refused()
	{
		string replies = Player(DayTasks), user = Path.Combine(replies, "sgame/role/get_user.txt");
		// Stamina is lowered from 60 to 10, under the 12 that two sweeps need.
		File.WriteAllText(user, File.ReadAllText(user).Replace(" 60, ", " 10, "));
		Open(replies, "DayButton");
		Run("Story Stages");
		Assert.True(ActivityTests.Tip("Not enough stamina for the ticked sweeps."));
		Assert.Empty(ActivityTests.Sent("/sgame/duplicate/house_keeper_sweep"));
		TestGame.Stop();
	}

	/// <summary>Guard Athena's info with its last guarded wave 10 and no sweep under way (slots 12 and 13).</summary>
	static string Guarded() => PvpTests.Term(null, "sgame/guard/get_guard_info").TrimEnd().TrimEnd('}') + ",10,0}";

	[Fact]
	public void Challenges_sweep_guard_athena_and_todays_boss_at_its_highest_passed_difficulty()
	{
		// The guard reply has its last wave and sweep slots appended, and the boss reply marks
		// today's boss and the difficulties passed.
		Open(Player("", "/sgame/guard/get_guard_info", Guarded(),
			"/sgame/challenge_boss/get_challenge_boss_info", "{2,{0,[]},[{1,1},{5,1},{5,2}]}"), "ChallengeButton");
		Assert.Equal("Round 2/15", State("Guard Athena"));
		Run("Guard Athena", "Boss Challenge");
		Assert.Equal("16", Cost(2));
		EquipmentTests.Tap<StewardTipsView>(V, "rightBtn");
		Awards("300", "2800", "1");
		Assert.Single(ActivityTests.Sent("/sgame/guard/house_keeper_sweep"));
		// Boss 5 is swept at difficulty 2, the highest passed, for the two fights left.
		Assert.Equal(new[] { "/sgame/challenge_boss/house_keeper_sweep {bosssid: 5, difficulty: 2, times: 2}" }, ActivityTests.Sent("/sgame/challenge_boss/house_keeper_sweep"));
		Assert.Equal("Done today", State("Guard Athena"));
		Assert.Equal("Done today", State("Boss Challenge"));
		TestGame.Stop();
	}

	[Fact]
	public void Todays_boss_never_passed_is_not_swept()
	{
		Open(Player(""), "ChallengeButton");
		Run("Boss Challenge");
		// The default boss info has no passed difficulty for today's boss, so the tip stops the
		// run.
		Assert.True(ActivityTests.Tip("Pass a difficulty of today's boss first."));
		Assert.Empty(ActivityTests.Sent("/sgame/challenge_boss/house_keeper_sweep"));
		TestGame.Stop();
	}

	[Fact]
	public void A_cloth_trial_sweep_needs_a_chosen_trial()
	{
		Open(Player(""), "ChallengeButton");
		// No trial is chosen in the row's settings, so nothing is swept.
		Run("Cloth Trial");
		Assert.True(ActivityTests.Tip("Choose a cloth trial first."));
		Assert.Empty(ActivityTests.Sent("/sgame/cloth_challenge/sweep"));
		TestGame.Stop();
	}

	[Fact]
	public void A_legion_member_donates_the_days_gold_to_the_legions_skill()
	{
		// In legion a1, whose chosen skill (slot 9) is tech 10000: the login's legion slots.
		string replies = Player(""), info = Path.Combine(replies, "sgame/role/get_user_info.txt");
		// Swaps the login's empty legion slots for the player's legion info, the legion and its
		// skills.
		File.WriteAllText(info, File.ReadAllText(info).Replace("{\"\",0,0,0,[],0,0,[],0,[]},{0,[]},[]", PvpTests.Term(replies, "sgame/army/get_role_army_info")
			+ "," + GuildTests.MyLegion + "," + PvpTests.Term(replies, "sgame/army/get_army_skills")));
		Open(replies, "GroupButton");
		Assert.Equal("Donated 0/3", State("Legion Donation"));
		Assert.Equal("Opens at legion level 3", State("Legion Boss")); // the legion is level 2
		Run("Legion Donation");
		// Three donations cost 3000 gold in all, leaving 10000 − 3000 = 7000.
		Assert.Equal("3000", Cost(3));
		EquipmentTests.Tap<StewardTipsView>(V, "rightBtn");
		Awards("60");
		// All three donations go out as one request to tech 10000 of legion a1.
		Assert.Equal(new[] { "/sgame/army/house_keeper_donate_skill {armyuid: \"a1\", skill: 10000, type: 3, times: 3}" }, ActivityTests.Sent("/sgame/army/house_keeper_donate_skill"));
		Assert.Equal(7000, UserInfoModel.inst.Gold);
		Assert.Equal("Done today", State("Legion Donation"));
		TestGame.Stop();
	}

	[Fact]
	public void Gold_pointing_spends_its_diamonds_and_adds_the_crit_gold()
	{
		Open(Player(""), "DayButton");
		Run("Gold Pointing");
		EquipmentTests.Tap<StewardTipsView>(V, "rightBtn");
		// The day's first pointing gives 5000 gold, doubled by the reply's crit 1.
		Awards("10000");
		// Gold goes from 10000 to 20000 with the doubled 10000.
		Assert.Equal(20000, UserInfoModel.inst.Gold);
		Assert.Equal(490, UserInfoModel.inst.RMB);
		Assert.Equal(new[] { "/sgame/alchemy/alchemys {times: 1}" }, ActivityTests.Sent("/sgame/alchemy/alchemys"));
		TestGame.Stop();
	}

	[Fact]
	public void Cosmos_bursts_need_the_star_soul_of_the_bursts_left()
	{
		// Two of five bursts are done, so three are left, and their star soul is not there.
		Open(Player("{\"41007\",[2],0}"), "DayButton");
		Assert.Equal("Done 2/5", State("Cosmos Burst"));
		Run("Cosmos Burst");
		Assert.True(ActivityTests.Tip("Not enough star soul for the ticked tasks."));
		Assert.Empty(ActivityTests.Sent("/sgame/universe/house_keeper_universe_up"));
		TestGame.Stop();
	}

	[Fact]
	public void The_galaxy_fights_left_are_swept_in_one_go()
	{
		// The galaxy battle running: its info in slot 10 of the second login step.
		string replies = Player("{\"41017\",[2],0}"), info = Path.Combine(replies, "sgame/role/get_user_info.txt");
		// The placeholder at slot 10 is replaced by the galaxy battle info term.
		File.WriteAllText(info, File.ReadAllText(info).Replace("none,          % 10 ", PvpTests.Term(replies, "sgame/astrogeddon/get_info") + ", % 10 "));
		Open(replies, "DayButton");
		// Four fights are left before the sweep, as the login gives them.
		Assert.Equal(4, GalaxyBattleModel.inst.GetGalaxyInfo().SurplusBattleNum);
		Run("Galaxy Battle");
		Awards("1500", "1");
		Assert.Equal(new[] { "/sgame/astrogeddon/sweep {times: 3}" }, ActivityTests.Sent("/sgame/astrogeddon/sweep"));
		Assert.Equal(1, GalaxyBattleModel.inst.GetGalaxyInfo().SurplusBattleNum);
		TestGame.Stop();
	}

	[Fact]
	public void Elite_sweeps_need_an_elite_stage_passed_with_three_stars()
	{
		// Elite Stages has no done fights, and no elite stage is passed with three stars.
		Open(Player("{\"41001\",[0],0}"), "DayButton");
		Assert.Equal("Done 0/3", State("Elite Stages"));
		Run("Elite Stages");
		Assert.True(ActivityTests.Tip("Clear a stage with three stars first."));
		Assert.Empty(ActivityTests.Sent("/sgame/duplicate/sweep"));
		TestGame.Stop();
	}

	[Fact]
	public void The_chosen_cloth_trial_is_swept_at_the_difficulty_below_the_open_one()
	{
		// Cloth trial 3002 (the cuirass) passed on difficulty 2: difficulty 3 is open, 2 is swept.
		Open(Player("", "/sgame/cloth_challenge/get_challenge_info", "{2,5,0,3,[{3002,2}]}"), "ChallengeButton");
		// Opens the row's settings, picks toggle3 and saves before ticking the row.
		UICamera.Click(Row("Cloth Trial").SheZi.gameObject);
		EquipmentTests.Tap<StewardSheZiView>(V, "toggle3");
		EquipmentTests.Tap<StewardSheZiView>(V, "save");
		Run("Cloth Trial");
		Awards("2", "1");
		// The sweep names trial 3002 at difficulty 2, the one below the open difficulty 3.
		Assert.Equal(new[] { "/sgame/cloth_challenge/sweep {sceneid: 3002, difficulty: 2, number: 3}" }, ActivityTests.Sent("/sgame/cloth_challenge/sweep"));
		Assert.Equal("Done today", State("Cloth Trial"));
		TestGame.Stop();
	}

	[Fact]
	public void With_the_arena_award_set_the_points_award_is_claimed_after_the_fights()
	{
		Open(Player("{\"41002\",[2],0}"), "DayButton");
		UICamera.Click(Row("Arena").SheZi.gameObject);
		// Switching the setting is kept in PlayerPrefs under StewardArenaAward as 1.
		EquipmentTests.Tap<StewardSheZiView>(V, "Off");
		Assert.Equal(1, PlayerPrefs.GetInt("StewardArenaAward"));
		Run("Arena");
		// The points award is claimed on its own request after the arena sweep.
		Assert.True(TestGame.RunUntil(() => ActivityTests.Sent("/sgame/arena/all_integral_award").Length == 1, 300));
		Assert.Equal("/sgame/arena/all_integral_award {index: \"1\"}", ActivityTests.Sent("/sgame/arena/all_integral_award")[0]);
		Assert.Single(ActivityTests.Sent("/sgame/arena/house_keeper_sweep"));
		Assert.True(TestGame.RunUntil(() => Nums()?.Contains("1000") == true, 600));
		TestGame.Stop();
	}

	[Fact]
	public void The_garrisons_harvest_is_collected_and_hero_exp_goes_to_the_hero()
	{
		Open(Player(""), "ChallengeButton");
		// Hero 101's exp is read before the collection so the gain can be checked.
		long exp = BagModel.inst.GetRoleDataBySid("101").Exp;
		Run("Garrisons");
		Awards("1200");
		Assert.Single(ActivityTests.Sent("/sgame/shara/house_keeper_resource_gain"));
		// The collection raises hero 101's exp by 300.
		Assert.Equal(exp + 300, BagModel.inst.GetRoleDataBySid("101").Exp);
		Assert.Equal("Collected", State("Garrisons"));
		TestGame.Stop();
	}

	[Fact]
	public void Garrisons_are_collected_only_once_one_is_placed()
	{
		// The first field, an empty list, leaves no garrison placed.
		Open(Player("", "/sgame/shara/get_shara_all_info", "{[],5,5,2,2,3,3,1,1,0,2,3,3,1,1}"), "ChallengeButton");
		Run("Garrisons");
		Assert.True(ActivityTests.Tip("Place a garrison first."));
		Assert.Empty(ActivityTests.Sent("/sgame/shara/house_keeper_resource_gain"));
		TestGame.Stop();
	}
	[Fact]
	public void The_free_diamond_summon_is_drawn_once_beside_the_gold_summons()
	{
		Open(Player(""));
		Run("Gold Summon", "Diamond Summon");
		// The awards of both draws show together: 2, 3000 and 1 from the gold draw and 3 from the
		// diamond one.
		Awards("2", "3000", "3", "1");
		Assert.Equal(new[] { "/sgame/lucky_draw/execute {id: 22000, choose: 5}", "/sgame/lucky_draw/execute {id: 22001, choose: 1}" }, ActivityTests.Sent("/sgame/lucky_draw/execute"));
		Assert.Equal(3, BagModel.inst.GetItemBySid("15002").count); // the diamond summon's, beside the gold summons' 15001
		Assert.Equal(5, BagModel.inst.GetItemBySid("15001").count);
		Assert.Equal("Done today", State("Diamond Summon"));
		TestGame.Stop();
	}

	[Fact]
	public void The_free_vip_summon_is_drawn_once_one_is_left()
	{
		// One free VIP draw left today: the lottery wheels of role/get_user (slot 24).
		string replies = Player(""), user = Path.Combine(replies, "sgame/role/get_user.txt");
		// The third field of wheel 22003 is set to 1, giving one free draw.
		File.WriteAllText(user, File.ReadAllText(user).Replace("{22003,0,0,0,0}", "{22003,0,1,0,0}"));
		Open(replies);
		Assert.Equal("Free 1/1", State("VIP Summon"));
		Run("VIP Summon");
		Awards("1", "2");
		Assert.Equal(new[] { "/sgame/lucky_draw/execute {id: 22003, choose: 1}" }, ActivityTests.Sent("/sgame/lucky_draw/execute"));
		// Item 15001 goes from 3 to 4.
		Assert.Equal(4, BagModel.inst.GetItemBySid("15001").count);
		Assert.Equal(2, BagModel.inst.GetItemBySid("3503").count); // Hero Exp Crystals
		Assert.Equal("Done today", State("VIP Summon"));
		TestGame.Stop();
	}

	[Fact]
	public void The_free_card_summon_shows_the_card_it_draws()
	{
		// Level 60, where the card summon opens; its free draw (get_force_card_info) gives one card and no other award.
		string replies = Player(""), user = Path.Combine(replies, "sgame/role/get_user.txt");
		// The exp number is raised so the player is at level 60.
		File.WriteAllText(user, File.ReadAllText(user).Replace(" 74100,", " 183000,"));
		Open(replies);
		Assert.Equal("Free 1/1", State("Card Summon"));
		Run("Card Summon");
		// The award window must show a Name label containing Storm Card.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[V].GetComponentsInChildren<StewardAwardView>().FirstOrDefault()?.GetComponentsInChildren<UILabel>()
			.Any(l => l.name == "Name" && l.text.Contains("Storm Card")) == true, 600));
		Assert.Equal(new[] { "/sgame/lucky_draw/execute {id: 3, choose: 1}" }, ActivityTests.Sent("/sgame/lucky_draw/execute"));
		TestGame.Stop();
	}

	/// <summary>Maze 1 open today with its two resets left and not entered yet (the login's maze slots 7-8).</summary>
	static string InMaze(params string[] routeTerms)
	{
		// The route replies pass through to Player, then the maze slots of the login are filled
		// in.
		string replies = Player("", routeTerms), info = Path.Combine(replies, "sgame/role/get_user_info.txt");
		File.WriteAllText(info, File.ReadAllText(info).Replace("[],[],         % 7-8", "[{1,\"0\",\"0\",\"1\"}],[{1,2,1,0,[]}], % 7-8"));
		return replies;
	}

	[Fact]
	public void Todays_mazes_are_swept_once_one_is_passed()
	{
		Open(InMaze(), "ChallengeButton");
		// The row's tip names today's maze.
		Assert.Equal("Sweeps today's maze Forest Maze", Row("Mazes").UI_tips.text);
		Assert.Equal("Left 3/3", State("Mazes"));
		Run("Mazes");
		Awards("2000", "1");
		// Opening the steward asks the server which mazes are passed.
		Assert.Contains("/sgame/maze/get_finish_maze {type: 1}", TestGame.Server.Requests);
		Assert.Single(ActivityTests.Sent("/sgame/maze/sweep_all"));
		Assert.Equal("Done today", State("Mazes"));
		TestGame.Stop();
	}

	[Fact]
	public void A_maze_never_passed_is_not_swept()
	{
		// An empty finish list means no maze is passed.
		Open(InMaze("/sgame/maze/get_finish_maze", "[]"), "ChallengeButton");
		Run("Mazes");
		Assert.True(ActivityTests.Tip("Pass a maze first."));
		Assert.Empty(ActivityTests.Sent("/sgame/maze/sweep_all"));
		TestGame.Stop();
	}
	[Fact]
	public void The_legion_bosss_fights_left_are_swept_by_teams_of_five()
	{
		// In legion a1 of level 3 (exp 3500), with six heroes; the legion boss screen, seen first, loads the fights left.
		string replies = Player("", PvpTests.SixHeroes()), info = Path.Combine(replies, "sgame/role/get_user_info.txt");
		// Legion exp is raised from 1500 to 3500 for level 3.
		string legion = GuildTests.MyLegion.Replace(",1500,", ",3500,");
		File.WriteAllText(info, File.ReadAllText(info).Replace("{\"\",0,0,0,[],0,0,[],0,[]},{0,[]},[]", PvpTests.Term(replies, "sgame/army/get_role_army_info")
			+ "," + legion + "," + PvpTests.Term(replies, "sgame/army/get_army_skills")));
		// The legion screen's own query gets the same raised legion.
		TestGame.Reply(replies, "/sgame/army/get_army_info", legion);
		EquipmentTests.MainCity(replies);
		TestGame.Click("MainUIView", "Army");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("SociatySystemView"), 300));
		GuildTests.Activity<ArmyBossView>("2");
		// The boss screen loads two fights left.
		Assert.True(TestGame.RunUntil(() => ArmyBossModel.inst.remainCount == 2, 300));
		// Back to the city with the boss screen's own quit button: the main city (a Select view, in the back history) comes
		// back and the legion screen closes.
		TestGame.Click("ArmyBossView", "quit");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("ArmyBossView") && !TestGame.Shown("SociatySystemView"), 300));
		// The steward button must be active in the hierarchy again before it is clicked.
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUIButton>("MainUIView", "SaintSteward")?.gameObject.activeInHierarchy == true, 300));
		TestGame.Click("MainUIView", "SaintSteward");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(V), 600));
		Tab("GroupButton");
		// The legion boss row shows the two fights the boss screen loaded.
		Assert.Equal("Fights left: 2", State("Legion Boss"));
		Run("Legion Boss");
		Awards("100", "2000");
		// One sweep request is sent for each of the two fights left.
		Assert.Equal(2, ActivityTests.Sent("/sgame/army_boss_port/house_keeper_fight_sweep").Length);
		Assert.Equal(1, ArmyBossModel.inst.remainCount);
		TestGame.Stop();
	}
}
