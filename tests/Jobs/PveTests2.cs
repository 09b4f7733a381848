/*
 * Drives a running game client through its PvE modes, one scenario per test: the climbing tower,
 * the god trial and its teams, sweeps of a won stage, event dungeons, the bond battlefield, the
 * bond stages and the fighter exam. Each test loads canned server replies, often edited first with
 * ActivityTests.Changed, TestGame.Reply or a direct file rewrite. It then presses controls and
 * polls with TestGame.RunUntil until a condition holds within a bound. Last, it checks labels,
 * model singletons and the requests ActivityTests.Sent recorded. Private helpers hold the opening
 * steps several tests share, and each test ends with TestGame.Stop. A reply edited after the game
 * starts is read by the next request on that route, which is how resets and endings are staged
 * mid-test.
 */
extern alias gs;
using System.Linq;
using UnityEngine;
using Xunit;

public class PveTests2
{
	/// <summary>
	/// Opens the climbing tower from the main city, with the given replies or the shipped ones when
	/// null, and returns only once the tower's data has reached its view.
	/// </summary>
	static void OpenTower(string replies = null)
	{
		// Passes the replies through, so a caller's edited get_info is what the tower reads on
		// opening.
		ActivityTests.OpenFromCity("ClimbTower", "ClimbTowerView", replies);
		// The Name label starts empty and is filled from the tower's data, so a non-empty text
		// means the view has been bound; the assertion fails if that takes longer than the bound.
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("ClimbTowerView", "Name").text != "", 300));
	}

	/// <summary>Taps heroes in the team picker a screen opened.</summary>
	internal static void Pick(string view, params string[] sids) => Pick(view, 5, sids);

	/// <summary>As above, once <paramref name="listed"/> heroes are listed.</summary>
	internal static void Pick(string view, int listed, params string[] sids)
	{
		// Filled inside the polling lambda so the array that met the condition is the one iterated
		// below.
		RecordRole[] roles = null;
		// Includes inactive picker rows (the true argument) and skips rows with no Role bound yet,
		// polling until at least listed heroes are present; with fewer than listed ever shown, the
		// assertion fails.
		Assert.True(TestGame.RunUntil(() => (roles = BaseView.showViewDic[view].GetComponentsInChildren<RecordRole>(true).Where(r => r.Role != null).ToArray()).Length >= listed, 300));
		// Clicks in the picker's own order, not in the order of sids: passing "102", "104" taps
		// 104 first when 104 is listed first. A sid listed twice is still tapped once, and a sid
		// not in the list is ignored.
		foreach (RecordRole r in roles) if (sids.Contains(r.Role.Sid)) UICamera.Click(r.transform.Find("hero").gameObject);
	}

	[Fact]
	public void The_tower_shows_its_floor_and_round_and_a_fight_sends_the_chosen_heroes()
	{
		// Shipped replies: the tower's first floor, round 1, with one day's fight already used.
		OpenTower();
		// The labels fill in as the round's data arrives, so the test waits on the last of them
		// before reading the others.
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("ClimbTowerView", "Content/RoundInfo/FightValue") == "800", 300)); // the round's enemies are set up
		// Read once FightValue is set, so the floor and round labels below are already bound.
		Assert.Equal("Floor of Aries", EquipmentTests.Label("ClimbTowerView", "Content/Top/FloorInfo/Name"));
		// Fights left today: 4 here, 0 with 5 used and 5 with none used in the tests below, so the
		// label reads 5 minus the fights used.
		Assert.Equal("4", EquipmentTests.Label("ClimbTowerView", "Content/Bottom/Fight/Num"));
		Assert.Equal("Round 1", EquipmentTests.Label("ClimbTowerView", "Content/RoundInfo/Number"));
		Assert.Equal("800", EquipmentTests.Label("ClimbTowerView", "Content/RoundInfo/FightValue"));
		Assert.False(BaseView.showViewDic["ClimbTowerView"].transform.Find("Content/FloorPassedEffect").gameObject.activeSelf); // the floor under way: not passed
		// Where keeps only the templates that are active, so Empty passes only when every one of
		// the five is hidden.
		Assert.Empty(new[] { "Content/Bottom/Progress/PointTemplate", "CommonItem", "ChooseRole", "Help", "Rank" }.Where(t => BaseView.showViewDic["ClimbTowerView"].transform.Find(t).gameObject.activeSelf)); // the round points', the awards', the picker's, the rules' and the rank's templates: their copies are shown
		// Opens the team picker, which shows as ChooseRole(Clone).
		TestGame.Click("ClimbTowerView", "Fight");
		// Picks heroes 102 and 104 once five heroes are listed.
		Pick("ClimbTowerView", "102", "104");
		// The attack press raises a confirmation, answered by Confirm next.
		EquipmentTests.PressAt("ClimbTowerView", "ChooseRole(Clone)/Content/attack");
		ActivityTests.Confirm();
		// The tower view closes as the battle starts; both must hold before the bound runs out.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView") && !TestGame.Shown("ClimbTowerView"), 900));
		// Only the prefix is checked, because the order of the two sids follows the picker's list,
		// which the next assertion pins.
		Assert.Contains("array: \"10", ActivityTests.Sent("/sgame/bloody_palace/fight").Single());
		Assert.Equal(new[] { "104", "102" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid)); // in the order tapped: the list's, 104 (power 480) before 102 (460)
		// The model's count after the fight request, read from ClimbTowerModel, not from the
		// label.
		Assert.Equal(2, ClimbTowerModel.Inst.FightCount);
		// Hero 102 keeps one tower fight for the day after this one.
		Assert.Equal(1, ClimbTowerModel.Inst.GetRoleRemainingFightCount("102"));
		// The battle's goal line for the tower fight.
		Assert.Equal("Defeat every enemy.", EquipmentTests.Label("BattleView", "Content/Tittle/FighterEx/show/Label"));

		// Won, next goes back to the tower at the round after it (get_info after the fight), with no exception.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		// Camp 1 is the winning result this file expects after a won fight; lost fights below read
		// 0.
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		// TestGame.Logged returns what was logged while the lambda ran, checked for exceptions
		// after.
		string log = TestGame.Logged(() =>
		{
			// next leaves the win screen; the tower fetches get_info again and shows the following
			// round.
			TestGame.Click("GameOverView", "next");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("ClimbTowerView") && EquipmentTests.Label("ClimbTowerView", "Content/RoundInfo/Number") == "Round 2", 900));
			// A condition that never holds just lets the game run 60 more steps, so errors raised
			// late in the return still reach the log.
			TestGame.RunUntil(() => false, 60);
		});
		Assert.DoesNotContain("Exception", log);
		Assert.False(TestGame.Shown("BattleView"));
		Assert.False(TestGame.Shown("MessageBoxView"));
		Assert.Equal("Floor of Aries", EquipmentTests.Label("ClimbTowerView", "Content/Top/FloorInfo/Name"));
		// One fight used by this test: 4 before, 3 now.
		Assert.Equal("3", EquipmentTests.Label("ClimbTowerView", "Content/Bottom/Fight/Num"));
		TestGame.Stop();
	}

	[Fact]
	public void A_tower_win_shows_the_exp_it_adds_and_its_level_up_popup()
	{
		// The player's exp is set just below the level-up, so the result's exp crosses it.
		string replies = PvpTests.Player(1490, TestGame.Replies()); // the shipped result's 30 exp: 1520, level 6 (UserConfig)
		// The result reply's award list is rewritten by text replacement, so the pattern must
		// match the shipped reply exactly, spaces included.
		TestGame.Reply(replies, "/sgame/fight/result", ActivityTests.Changed("/sgame/fight/result", " 3,    ", " [{role_money,50}],")); // and a floor award
		OpenTower(replies);
		TestGame.Click("ClimbTowerView", "Fight");
		Pick("ClimbTowerView", "102", "104");
		EquipmentTests.PressAt("ClimbTowerView", "ChooseRole(Clone)/Content/attack");
		ActivityTests.Confirm();
		// The helper picks the same heroes as the first tower test; the win screen must come up
		// without a message box in the way.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120)); // the tower's leaving raises no popup
		// The win screen shows the exp the result adds, not the player's total.
		Assert.Equal("+30", BattleTests.ShownExp());
		// The level-up popup's next level is read by PvpTests.Label once it shows.
		Assert.True(TestGame.RunUntil(() => PvpTests.Label("LevelUpView", "Content/SortObj/0/AttrUp/AttrInfo/NextNum") == "6", 300));
		CommonGetAwardView floor = BaseView.showViewDic["GameOverView"].GetComponentInChildren<CommonGetAwardView>(); // the floor award's popup: no hero won, no showcase
		// ShownOf returns the named children that are shown; none named HeroAnim may be.
		Assert.Empty(TestGame.ShownOf(floor, "HeroAnim"));
		TestGame.Stop();
	}

	[Theory]
	[InlineData("1", new[] { "Power: 800" })] // the round's ClimbTowerNpcCfg 104
	[InlineData("2", new[] { "Power: 700", "Power: 900" })] // round 2's two, 103 and 105
	public void A_pointer_press_on_a_rounds_enemy_shows_its_tips_with_its_power_and_one_on_their_close_or_mask_closes_them(string round, string[] powers)
	{
		// Rewrites the round in get_info; the pattern's spacing must match the shipped reply, and
		// the replacement text keeps its comment so the reply stays readable.
		OpenTower(ActivityTests.Replies("/sgame/bloody_palace/get_info", ActivityTests.Changed("/sgame/bloody_palace/get_info", "  1,            % round", "  " + round + ", % round")));
		// The view's transform, kept for the lookups in the loop.
		Transform view = BaseView.showViewDic["ClimbTowerView"].transform;
		// The roles are drawn by their own camera, so taps on them are cast through it, not
		// through the UI camera.
		Camera camera = view.Find("Content/Roles/Camera").GetComponent<Camera>();
		ShowRoleEx[] enemies = null;
		// A ShowRoleEx counts only once its model is loaded as a child; the wait ends when exactly
		// as many enemies stand as powers are expected.
		Assert.True(TestGame.RunUntil(() => (enemies = view.GetComponentsInChildren<ShowRoleEx>().Where(r => r.transform.childCount > 0).ToArray()).Length == powers.Length, 300));
		TestGame.RunUntil(() => false, 60); // they walk in
		// Any collider under the floor's awards serves as a spot to tap outside the tips, which
		// the tips' mask covers.
		Transform award = view.Find("Content/FloorInfo/Awards").GetComponentInChildren<BoxCollider>().transform;
		// Every enemy is opened twice, once closed by its Close button and once by tapping beside
		// it.
		for (int i = 0; i < powers.Length; i++)
			foreach (bool byClose in new[] { true, false })
			{
				// Filled by the polling lambda below.
				FighterExTipsView[] tips = null;
				// Taps the enemy's model, its first child.
				PveClickTests.TapAt(camera, enemies[i].transform.GetChild(0));
				// Waits until the press has raised a tips view.
				Assert.True(TestGame.RunUntil(() => (tips = view.GetComponentsInChildren<FighterExTipsView>()).Length > 0, 60));
				// The tips show the enemy's power in their Zizhi label.
				Assert.Equal(powers[i], tips[0].transform.Find("Content/Role/Zizhi").GetComponent<UILabel>().text);
				// A second tap at the same spot must not open another tips view.
				PveClickTests.TapAt(camera, enemies[i].transform.GetChild(0)); // again, on its tips' mask: no second tip
				// Single also fails when none is left, so the first tips are still open.
				Assert.Single(view.GetComponentsInChildren<FighterExTipsView>());
				// byClose true taps the Close button, false taps the award, which lies under the
				// mask.
				EquipmentTests.PointerTap(byClose ? tips[0].transform.Find("Content/Close") : award); // the mask stands over the floor's award
				// Either path must leave no tips view before the next round of the loop.
				Assert.True(TestGame.RunUntil(() => view.GetComponentsInChildren<FighterExTipsView>().Length == 0, 60));
			}
		TestGame.Stop();
	}

	[Fact]
	public void With_the_days_fights_used_the_tower_refuses_a_fight_with_its_message()
	{
		// With 5 fights used the tower shows none left.
		OpenTower(ActivityTests.Replies("/sgame/bloody_palace/get_info", ActivityTests.Changed("/sgame/bloody_palace/get_info", " 1,            % fights used", " 5, % fights used")));
		Assert.Equal("0", EquipmentTests.Label("ClimbTowerView", "Content/Bottom/Fight/Num"));
		// PressAt presses the Fight button even though it shows no fights left.
		EquipmentTests.PressAt("ClimbTowerView", "Content/Bottom/Fight");
		// The tower refuses with its message rather than opening the picker.
		Assert.True(ActivityTests.Tip("No fights left today."));
		// No fight request may go out.
		Assert.Empty(ActivityTests.Sent("/sgame/bloody_palace/fight"));
		TestGame.Stop();
	}

	[Fact]
	public void A_reset_that_frees_the_days_fights_shows_fight_enabled_again()
	{
		// Kept in a variable so the same reply set can be edited again after opening.
		string replies = ActivityTests.Replies("/sgame/bloody_palace/get_info", ActivityTests.Changed("/sgame/bloody_palace/get_info", " 1,            % fights used", " 5, % fights used"));
		OpenTower(replies);
		// With no fights left the Fight button is shown disabled.
		Assert.Equal(UIButtonColor.State.Disabled, TestGame.Find<FUIButton>("ClimbTowerView", "Fight").state);
		// Swapped after opening: the reset's fetch of get_info reads the new reply with no fights
		// used.
		TestGame.Reply(replies, "/sgame/bloody_palace/get_info", ActivityTests.Changed("/sgame/bloody_palace/get_info", " 1,            % fights used", " 0, % fights used"));
		// The reset asks for confirmation, answered by the next call.
		EquipmentTests.PressAt("ClimbTowerView", "Content/Bottom/Reset");
		ActivityTests.Confirm();
		// Waits for the refetched count, 5 with none used.
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("ClimbTowerView", "Content/Bottom/Fight/Num") == "5", 300));
		// The button returns to its normal state along with the count.
		Assert.Equal(UIButtonColor.State.Normal, TestGame.Find<FUIButton>("ClimbTowerView", "Fight").state);
		TestGame.Stop();
	}

	[Fact]
	public void A_tower_opened_after_its_end_says_time_is_up_and_its_ok_leaves_it()
	{
		// The reply set is created first so it can be edited after the start.
		string replies = TestGame.Replies();
		// Starts as a returning player, so the city opens directly.
		TestGame.StartAsReturningPlayer(replies);
		// A nonzero EndTime means the city has read the tower's end from get_info.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && ClimbTowerModel.Inst.EndTime != 0)); // the city read it open
		// The edited end time is earlier than the shipped one; the tower's own fetch on opening
		// reads it.
		TestGame.Reply(replies, "/sgame/bloody_palace/get_info", ActivityTests.Changed("/sgame/bloody_palace/get_info", "1765900000}", "1765500001}")); // then it ended
		TestGame.Click("MainUIView", "ClimbTower");
		// The tower's opening fetch finds it over and shows a message box in place of its view.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView") && EquipmentTests.Label("MessageBoxView", "Content/Content") == "Time is up.", 600));
		TestGame.Click("MessageBoxView", "Btn0");
		// OK closes the message, and the tower does not stay open behind it.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && !TestGame.Shown("ClimbTowerView") && !TestGame.Shown("MessageBoxView"), 900));
		TestGame.Stop();
	}

	[Fact]
	public void A_hero_with_no_tower_fights_left_stays_out_of_the_team()
	{
		// Hero 101's tower fights used rise from 1 to 2 in get_info, which uses up its fights for
		// the day.
		OpenTower(ActivityTests.Replies("/sgame/bloody_palace/get_info", ActivityTests.Changed("/sgame/bloody_palace/get_info", "[{\"101\",1}]", "[{\"101\",2}]")));
		TestGame.Click("ClimbTowerView", "Fight");
		// Tapping hero 101 is refused.
		Pick("ClimbTowerView", "101");
		Assert.True(ActivityTests.Tip("This hero has no fights left today."));
		// The team's power stays 0 because the hero was not added.
		Assert.Equal("0", EquipmentTests.Label("ClimbTowerView", "ChooseRole(Clone)/Content/fighting/val"));
		TestGame.Stop();
	}

	/// <summary>
	/// Looks a path up under the god trial's view; the dictionary lookup throws when the view is
	/// not shown.
	/// </summary>
	static Transform GodTrial(string path) => BaseView.showViewDic["GodTrialView"].transform.Find(path);

	/// <summary>The god trial's stage 1 in its stage list, once listed.</summary>
	static Transform Stage1() => GodTrial("Content/FBChooseWidgetRoot").GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == "1");

	/// <summary>Picks a hero from the god trial's hero list (its rows are the model's heroes in order).</summary>
	static void PickGodTrialHero(string sid)
	{
		// Filled by the polling lambda below.
		Transform row = null;
		// Rows are named from 1, so the model's index of sid plus one names its row; the icon must
		// be found and active in the hierarchy before it is clicked.
		Assert.True(TestGame.RunUntil(() => (row = GodTrial("Content/FBTeamWidgetRoot").GetComponentsInChildren<FUIScrollView>(true)[0].transform
			.Find((GodTrialModel.inst.mRoleDatas.FindIndex(r => r.Sid == sid) + 1) + "/Content/Icon")) != null && row.gameObject.activeInHierarchy, 120));
		// Clicks the row's icon, which picks the hero or gives the refusal tip.
		UICamera.Click(row.gameObject);
		// Runs a few steps so the slots the pick empties are settled before the next pick or
		// press.
		TestGame.RunUntil(() => false, 10); // the slots it empties go at the frame's end
	}

	/// <summary>A level-28 player (with these replies changed) opens the god trial's stages and creates a team on stage 1 with heroes 101 and 102.</summary>
	static void GodTrialTeam(params string[] routeAndTerm)
	{
		// Any route-and-reply pairs passed in edit the city's replies, which is how a lost fight
		// is staged below.
		PvpTests.City(38000, routeAndTerm); // level 28, where the god trial opens
		PveTests.OpenTrial(5);
		Transform stage = null;
		// Stage1 returns null until the stage list is built, so the wait holds both for the view
		// and for the row.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GodTrialView") && (stage = Stage1()) != null));
		// Two entries a day before any fight; a win uses one.
		Assert.Equal("Entries left today: 2", stage.Find("hint").GetComponent<UILabel>().text);
		// The stage list's widget, whose templates must stay hidden.
		Transform stages = GodTrial("Content/FBChooseWidgetRoot").GetComponentInChildren<FBChooseWidget>().transform; // its row and award templates not shown beside their copies
		// None of the list's templates may be active.
		Assert.Empty(new[] { "FBItem", "awardItem", "commonRule" }.Where(t => stages.Find(t).gameObject.activeSelf)); // and its rules'
		// Looked up directly under the god trial's view.
		Assert.Empty(new[] { "ContentItem", "UserTitle" }.Where(t => GodTrial(t).gameObject.activeSelf)); // the recruit messages' row template and the title bar's: their copies are shown
		// Filled by the polling lambda below.
		FUITexture[] icons = null; // GodTrialFBConfig row 1's awards, each its icon and count
		// Only textures named icon count, so each award's count label is not taken for one.
		Assert.True(TestGame.RunUntil(() => (icons = stage.Find("sortAwardItemPanel/table").GetComponentsInChildren<FUITexture>().Where(t => t.name == "icon").ToArray()).Length == 2));
		// Each award as its texture name and count, in the order shown.
		Assert.Equal(new[] { ("item_3601", "3"), ("item_1001", "2") }, icons.Select(t => (t.TextureName, t.transform.Find("num").GetComponent<UILabel>().text)));
		// Stage 2 sits beside stage 1 under the same parent and is shown locked.
		Transform locked = stage.parent.Find("2");
		Assert.True(locked.Find("lock").gameObject.activeSelf);
		// Pressing a locked stage gives a tip and requests nothing.
		UICamera.Click(locked.Find("itemBG").gameObject);
		Assert.True(ActivityTests.Tip("Your level is too low for this trial."));
		Assert.Empty(ActivityTests.Sent("/sgame/divine_test_port/get_suggest_team"));
		// Opening stage 1 asks the server for its suggested teams.
		UICamera.Click(stage.Find("itemBG").gameObject);
		// Waits for the suggested team named 70001 to be built, including inactive children.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GodTrialView"].GetComponentsInChildren<Transform>(true).Any(t => t.name == "70001"), 300));
		Assert.Equal("Garrick's team", ActivityTests.Text("70001", "BG/Title", "GodTrialView"));
		// The team page's widget, whose templates must stay hidden.
		Transform team = GodTrial("Content/FBTeamWidgetRoot").GetComponentInChildren<FBTeamWidget>().transform; // its templates not shown beside their copies
		Assert.Empty(new[] { "userHead", "awardItem", "commonTitle", "heroItem", "commonRule" }.Where(t => team.Find(t).gameObject.activeSelf));
		// The suggest request names stage 1 by its fb_id.
		Assert.Contains("fb_id: 1", ActivityTests.Sent("/sgame/divine_test_port/get_suggest_team")[0]);
		// Btns child 3 opens the team creation, then Create with no heroes is refused.
		ActivityTests.Press("Btns", "3", "GodTrialView");
		ActivityTests.Press("Create", "UnitBtn", "GodTrialView");
		Assert.True(ActivityTests.Tip("Choose two heroes first."));
		PickGodTrialHero("101");
		// 101 and then 103 are refused as a pair, since both are of one kind.
		PickGodTrialHero("103");
		Assert.True(ActivityTests.Tip("Your second hero must be of another kind."));
		// 102 is accepted in 103's place as the second hero.
		PickGodTrialHero("102");
		// Creating with two heroes of different kinds sends create_team.
		ActivityTests.Press("Create", "UnitBtn", "GodTrialView");
		// The model reports the player in a team on stage 1 once the reply is read.
		Assert.True(TestGame.RunUntil(() => GodTrialModel.inst.IsReallyJoinTeam(1), 300));
		// Only 101 and 102 are sent; the refused 103 is not.
		Assert.Contains("array: \"101,102\"", ActivityTests.Sent("/sgame/divine_test_port/create_team").Single());
		// After joining, the same button reads Fight.
		Assert.Equal("Fight", ActivityTests.Text("Create", "UnitBtn/Label", "GodTrialView"));
	}

	[Fact]
	public void The_god_trial_lists_todays_stages_and_a_team_made_with_two_heroes_is_created()
	{
		// Starts from a team created on stage 1 with heroes 101 and 102.
		GodTrialTeam();
		Transform stage = null;
		// Its fight is the god trial's own level (type 27): a win counts the day's entry, leaves the team and comes back here,
		// where stage 1-1 stays unpassed and the stamina untouched.
		int stamina = UserInfoModel.inst.PvePoint;
		// A snapshot of the two items won and both money types, compared before and after the
		// fight.
		long[] bag() => new long[] { BagModel.inst.GetItemCountBySid("3601"), BagModel.inst.GetItemCountBySid("1001"),
			UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.money), UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.rmb) };
		// Taken before the fight, so the check below measures only what the fight adds.
		long[] had = bag();
		// With the team made, the button now starts the fight.
		ActivityTests.Press("Create", "UnitBtn", "GodTrialView");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		// The fight is of the god trial's own scene type, and camp 1 wins.
		Assert.Equal((Def.eSceneType.GodTrial, 1), (BattleSceneManager.inst.LevelDB.type, BattleSceneManager.inst.GameOverCamp));
		// The win's panel lists the items won (fight/result.sid=39001: 3 EXP Potions, 2 Stamina Potions), what the bag gets.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GameOverView"].GetComponentsInChildren<CommonItem>().Select(i => i.baseData).OfType<CommonItemInfo>()
			.Select(i => (i.I_ItemCfg.id, i.I_Num)).SequenceEqual(new[] { ("3601", 3), ("1001", 2) }), 300));
		// Worked: 3 items of 3601 and 2 of 1001 are added; both money types are unchanged.
		Assert.Equal(new[] { had[0] + 3, had[1] + 2, had[2], had[3] }, bag());
		TestGame.Click("GameOverView", "next");
		// next returns to the god trial, and the win screen must be gone.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GodTrialView") && !TestGame.Shown("GameOverView"), 900));
		// Waits for the stage list to be rebuilt.
		Assert.True(TestGame.RunUntil(() => (stage = Stage1()) != null));
		// The win used one of the day's two entries.
		Assert.Equal("Entries left today: 1", stage.Find("hint").GetComponent<UILabel>().text);
		// The win leaves the team.
		Assert.False(GodTrialModel.inst.IsReallyJoinTeam(1));
		// Stage 1001 keeps no stars and the stamina is unchanged, so the trial's fight is not a
		// normal stage's.
		Assert.Equal((0, stamina), (LevelModel.inst.GetLevelDataByLevelId("1001").Star, UserInfoModel.inst.PvePoint));
		TestGame.Stop();
	}

	[Fact]
	public void A_lost_god_trial_fight_returns_to_its_team()
	{
		// The fight reply's two level-5 heroes are replaced by one level-1 hero, so the fight is
		// lost.
		GodTrialTeam("/sgame/divine_test_port/divine_fight", ActivityTests.Changed("/sgame/divine_test_port/divine_fight",
			"[{\"h101\",\"101\",5,0,0,\"\"},{\"h102\",\"102\",5,0,0,\"\"}]", "[{\"h101\",\"101\",1,0,0,\"\"}]")); // one level-1 hero
		// Starts the fight with the weakened team.
		ActivityTests.Press("Create", "UnitBtn", "GodTrialView");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		// Counted before next, so Skip below isolates the fetch the return makes.
		int fetched = ActivityTests.Sent("/sgame/divine_test_port/get_team_info").Length;
		// Camp 0: the fight was lost.
		Assert.Equal(0, BattleSceneManager.inst.GameOverCamp);
		TestGame.Click("GameOverView", "next"); // back on the team, fetched again, the entry not counted
		// The team page shows with the stage list hidden.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GodTrialView") && !GodTrial("Content/FBChooseWidgetRoot").gameObject.activeSelf, 900));
		// Exactly one team fetch follows next, naming the team that was joined.
		Assert.Contains("team_id: \"5000000001\"", ActivityTests.Sent("/sgame/divine_test_port/get_team_info").Skip(fetched).Single());
		// Once refetched, the team's button reads Fight again.
		Assert.True(TestGame.RunUntil(() => ActivityTests.Under("Create", "UnitBtn/Label", "GodTrialView").GetComponent<FUILabel>().text == "Fight", 300));
		// Both entries remain and the player is still in the team.
		Assert.Equal((2, true), (GodTrialModel.inst.GetFBRemainCount(1), GodTrialModel.inst.IsReallyJoinTeam(1)));
		TestGame.Stop();
	}

	[Fact]
	public void The_god_trials_quick_join_puts_the_player_in_the_team_the_server_picks()
	{
		// A level-28 player with the shipped replies.
		PvpTests.City(38000);
		PveTests.OpenTrial(5);
		Transform stage = null;
		// Waits for the view and for stage 1's row.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GodTrialView") && (stage = Stage1()) != null));
		// Opening stage 1 lists its suggested teams.
		UICamera.Click(stage.Find("itemBG").gameObject);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GodTrialView"].GetComponentsInChildren<Transform>(true).Any(t => t.name == "70001"), 300));
		ActivityTests.Press("Btns", "2", "GodTrialView"); // quick join: get_team_info with team "0"
		// The model's detail state turns to joining once the reply is read.
		Assert.True(TestGame.RunUntil(() => GodTrialModel.inst.mTeamDetailState == TeamDetailState.JoinTeam, 300));
		Assert.Equal(3, GodTrialModel.inst.mCurFbData.mTeam.mMembers.Count); // its two and the player, who picks heroes next
		// The button offers to join, since the player's heroes are not picked yet.
		Assert.Equal("Join team", ActivityTests.Text("Create", "UnitBtn/Label", "GodTrialView"));
		TestGame.Stop();
	}

	/// <summary>A player (of this VIP exp) who has won stage 1-1 wins stage 1-2, a large stage, and presses "again":
	/// its description, now won with three stars, offers the sweeps (their rounds <paramref name="sweep"/>, else the shipped).</summary>
	static void WonStage1_2(int vipExp, string sweep = null)
	{
		// The reply files are on disk, so get_user's file can be rewritten in place.
		string replies = TestGame.Replies(), file = System.IO.Path.Combine(replies, "sgame/role/get_user.txt");
		// The sweep reply is built from the given rounds; the other fields stay fixed, and the
		// stamina of 42 is checked below.
		if (sweep != null) TestGame.Reply(replies, "/sgame/duplicate/sweep", "{2," + sweep + ",0,42,1765600000}");
		// The first replacement gives stage 1001 a won record, the second sets the VIP exp; both
		// match the shipped text exactly, spaces included.
		System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(file).Replace("{[],0},", "{[{\"1001\",0,0,0,3,0,0}],0},").Replace(" 0,              % 6 vip exp", " " + vipExp + ", % 6 vip exp"));
		// Enters stage 1002 with five heroes.
		BattleTests.EnterStage(new[] { "101", "102", "103", "104", "105" }, replies, "1002");
		// The stage is won by the heroes.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		// Jump skips the win screen's showing, then again reopens the stage.
		TestGame.Click("GameOverView", "Jump");
		TestGame.Click("GameOverView", "again");
		// The ?. guards the moment no level data is current while the level view loads.
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("GameOverView") && TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData?.Id == "1002", 900));
		// sd_1, the single-sweep button, shows once the stage is won with three stars.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["LevelView"].GetComponentsInChildren<Transform>().Any(t => t.name == "sd_1"), 300));
	}

	[Fact]
	public void A_won_large_stage_is_swept_once_by_a_VIP_and_the_sweep_shows_its_awards()
	{
		WonStage1_2(300, "[[{role_exp,1250},{role_money,300}]]"); // a round that drops no item
		// Presses the single sweep.
		ActivityTests.Press("bottomBox", "sd_1", "LevelView");
		// A single sweep sends number 1.
		Assert.Contains("number: \"1\"", ActivityTests.Sent("/sgame/duplicate/sweep").Single());
		Transform round = null;
		// The SweepView is absent until shown, hence the ?. in the poll.
		Assert.True(TestGame.RunUntil(() => (round = BaseView.showViewDic["LevelView"].GetComponentInChildren<SweepView>()?.transform.Find("Content/Scroll/Grid/sweepItem(Clone)")) != null, 120));
		// A round that drops no item shows a label in its awards in place of items.
		Assert.True(TestGame.RunUntil(() => round.Find("awards/Table").Cast<Transform>().Any(t => t.name == "sweepLabel(Clone)"))); // its line of no item
		// The round shows the exp change, not the total: 1250 after minus 1230 before gives +20;
		// the gold is shown as given.
		Assert.Equal((" +20", " +300"), (round.Find("exp/val").GetComponent<UILabel>().text, round.Find("gold/val").GetComponent<UILabel>().text)); // exp 1230 before it
		// The stamina is taken from the sweep reply.
		Assert.Equal(42, UserInfoModel.inst.PvePoint);
		// Two runs of stage 1002: the won fight and the sweep.
		Assert.Equal(2, LevelModel.inst.GetLevelDataByLevelId("1002").Times);
		TestGame.Stop();
	}

	[Fact]
	public void Without_VIP_a_single_sweep_is_refused_with_the_VIP_it_needs()
	{
		// With no VIP exp the single sweep is refused.
		WonStage1_2(0);
		ActivityTests.Press("bottomBox", "sd_1", "LevelView");
		Assert.True(ActivityTests.Tip("Single sweeps open at VIP1."));
		// A refused sweep sends nothing.
		Assert.Empty(ActivityTests.Sent("/sgame/duplicate/sweep"));
		TestGame.Stop();
	}

	[Fact]
	public void The_multi_sweep_of_a_stage_with_9_attempts_left_sweeps_the_9_its_button_reads()
	{
		WonStage1_2(1300); // VIP 4 opens the multi-sweep; 1 of 10 attempts used, 54 stamina for 9 sweeps of 6
		// The multi-sweep button offers only the attempts left, 9 of 10.
		Assert.Equal("Sweep 9 times", TestGame.Find<FUIButton>("LevelView", "sd_10").transform.Find("Label").GetComponent<UILabel>().text);
		ActivityTests.Press("bottomBox", "sd_10", "LevelView");
		// The request asks for the 9 the button reads.
		Assert.Contains("number: \"9\"", ActivityTests.Sent("/sgame/duplicate/sweep").Single());
		TestGame.Stop();
	}

	/// <summary>fb_active/all with one event running all day: {sid, name, descriptions, state, role shown, level row, award row,
	/// options (3 attempts), {absolute, shown before, {begin, end}, [{from, to} seconds of the day], shown after opening},
	/// {[{difficulty, wins}], [difficulties won]}}.</summary>
	const string NightHunt = "{\"act_fb_night\",[{\"1\",\"Night Hunt\",\"Hunt in the dark.\",\"Two difficulties.\",\"hot\",\"101\",\"1\",\"1\","
		+ "[{times,own,3}],{1,0,{1765500000,1765900000},[{0,86400}],0},{[{1,1}],[1]}}]}";

	[Fact]
	public void An_event_dungeon_from_the_main_city_fights_its_first_difficulty_with_the_chosen_heroes()
	{
		// The event list is replaced by the single event in NightHunt.
		ActivityTests.OpenFromCity("ActFbBtn", "ActDuplicateView", ActivityTests.Replies("/sgame/fb_active/all", NightHunt));
		Assert.Equal("Night Hunt", ActivityTests.Text("1", "name", "ActDuplicateView"));
		// The event's attempts left, from its options and the record in the reply.
		Assert.Equal("Fights left: 2", ActivityTests.Text("1", "count", "ActDuplicateView"));
		// Opens the event's difficulties.
		ActivityTests.Press("1", null, "ActDuplicateView");
		// Waits until the difficulty named 2_50002 is built, including inactive children.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["ActDuplicateView"].GetComponentsInChildren<Transform>(true).Any(t => t.name == "2_50002"), 120));
		// The second difficulty shows the level it needs.
		Assert.Equal("Opens at level 15", ActivityTests.Text("2_50002", "suggestLv", "ActDuplicateView"));
		Transform page = BaseView.showViewDic["ActDuplicateView"].GetComponentInChildren<ActDuplicateDifficulty>().transform; // the title bars' and the picker's templates: their copies are shown
		// The title bars' and the picker's templates, on the page and on the view, must all be
		// hidden.
		Assert.Empty(new[] { page.Find("UserTittle"), page.Find("ChooseRoleWigets"), BaseView.showViewDic["ActDuplicateView"].transform.Find("UserTittle") }.Where(t => t.gameObject.activeSelf));
		// Pressing the second difficulty is refused for the player's level.
		ActivityTests.Press("2_50002", null, "ActDuplicateView");
		Assert.True(ActivityTests.Tip("Your level is too low for this difficulty."));
		// The first difficulty opens the picker.
		ActivityTests.Press("1_50001", null, "ActDuplicateView");
		Pick("ActDuplicateView", "103", "104");
		ActivityTests.Press("ChooseRoleWigets(Clone)", "Content/attack", "ActDuplicateView");
		ActivityTests.Confirm();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView"), 900));
		// The request sends the picked heroes with the event's sid and the difficulty.
		Assert.Contains("{array: \"103,104\", sid: 1, lv: 1}", ActivityTests.Sent("/sgame/fb_active/fight").Single());
		// The battle's team is the two heroes in the order sent.
		Assert.Equal(new[] { "103", "104" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid));
		// The stamina after the fight starts.
		Assert.Equal(52, UserInfoModel.inst.PvePoint);
		Assert.Equal("Tester", EquipmentTests.Label("BattleView", "Content/Tittle/Artifact/Current/name"));
		TestGame.Stop();
	}

	/// <summary>An event with no award row (its first difficulty not won yet) fights as one with awards.</summary>
	[Fact]
	public void An_event_dungeon_with_no_award_row_fights_too()
	{
		// Empties the award field and clears the wins record, so the event has no award row and no
		// difficulty won.
		ActivityTests.OpenFromCity("ActFbBtn", "ActDuplicateView", ActivityTests.Replies("/sgame/fb_active/all", NightHunt.Replace("\"101\",\"1\",\"1\",", "\"101\",\"1\",\"\",").Replace("{[{1,1}],[1]}", "{[],[]}")));
		ActivityTests.Press("1", null, "ActDuplicateView");
		// Waits until the first difficulty is built.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["ActDuplicateView"].GetComponentsInChildren<Transform>(true).Any(t => t.name == "1_50001"), 120));
		ActivityTests.Press("1_50001", null, "ActDuplicateView");
		Pick("ActDuplicateView", "103", "104");
		ActivityTests.Press("ChooseRoleWigets(Clone)", "Content/attack", "ActDuplicateView");
		ActivityTests.Confirm();
		// The fight starts all the same.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView"), 900));
		TestGame.Stop();
	}

	/// <summary>An event that has ended, whose level row the client lacks (fid 99), leaves the running one listed.</summary>
	[Fact]
	public void An_event_dungeon_without_its_level_row_leaves_the_others_listed()
	{
		// Appends an ended event whose level row is 99; the replacement hangs it off the end of
		// the first event.
		ActivityTests.OpenFromCity("ActFbBtn", "ActDuplicateView", ActivityTests.Replies("/sgame/fb_active/all", NightHunt.Replace("}}]}",
			"}},{\"2\",\"Deep Hunt\",\"Hunt deeper.\",\"Ended.\",\"clear\",\"101\",\"99\",\"1\",[],{1,0,{1700000000,1700100000},[{0,86400}],0},{[],[]}}]}")));
		// The running event is still shown.
		Assert.Equal("Night Hunt", ActivityTests.Text("1", "name", "ActDuplicateView"));
		// The model holds both events, the ended one included.
		Assert.Equal(2, ActDuplicateModel.inst.dataList.size);
		TestGame.Stop();
	}

	/// <summary>Taps the shown child of this name under a parent of that name (where several share a name).</summary>
	static void Tap(string view, string parent, string name)
	{
		// Only active children are searched, and First throws when no child of that name sits
		// under that parent.
		UICamera.Click(BaseView.showViewDic[view].GetComponentsInChildren<Transform>().First(t => t.name == name && t.parent.name == parent).gameObject);
		// Lets the tap's effects settle before the caller goes on.
		TestGame.RunUntil(() => false, 30);
	}

	[Fact]
	public void The_bond_battlefield_from_the_artifact_hub_lists_its_roads_and_fights_an_unlocked_boss()
	{
		// The rank reply's end time is edited before the hub opens, so the season reads as ended.
		EquipmentTests.OpenHub(false, r => TestGame.Reply(r, "/sgame/practice_port/get_rank", PvpTests.Term(r, "sgame/practice_port/get_rank").Replace("1765900000}", "1765500000}"))); // the season ended
		EquipmentTests.PressAt("ArtifactMainEntryView", "Content/grid/Fetter");
		// The road view opens with the day's fights.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("FetterRoadView") && EquipmentTests.Label("FetterRoadView", "Content/Num") == "Fights left today: 4", 300));
		// The next page is not yet open and shows NoOpen.
		EquipmentTests.PressAt("FetterRoadView", "Content/RightBtn");
		Assert.True(BaseView.showViewDic["FetterRoadView"].transform.Find("Content/NoOpen").gameObject.activeSelf);
		// Going back hides NoOpen again.
		EquipmentTests.PressAt("FetterRoadView", "Content/LeftBtn");
		Assert.False(BaseView.showViewDic["FetterRoadView"].transform.Find("Content/NoOpen").gameObject.activeSelf);
		// Tex lists the roads.
		EquipmentTests.PressAt("FetterRoadView", "Content/Tex");
		// Two roads, named ending in Road.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["FetterRoadView"].GetComponentsInChildren<FUILabel>().Count(l => l.name == "Name" && l.text.EndsWith("Road")) == 2, 120));
		// Sorted, so the check does not hang on the order the roads are listed in.
		Assert.Equal(new[] { "My best: 35s", "My best: none" }, BaseView.showViewDic["FetterRoadView"].GetComponentsInChildren<FUILabel>().Where(l => l.name == "Wo").Select(l => l.text).OrderBy(t => t));
		Assert.Contains("Stars: 1", BaseView.showViewDic["FetterRoadView"].GetComponentsInChildren<FUILabel>().Select(l => l.text));
		FetterRoadLevelView levels = BaseView.showViewDic["FetterRoadView"].GetComponentInChildren<FetterRoadLevelView>();
		// ShownOf over the level view's paths and the root view's help must return none.
		Assert.Empty(TestGame.ShownOf(levels, "StarAward", "StarAward/CommonItem", "StarAward/AwardsShow", "help", "StarAward/Content/Item").Concat(TestGame.ShownOf(levels.RootView, "help"))); // the star awards' and the rules' templates
		// The filters open on All.
		Assert.Equal(new[] { true, false, false, false }, new[] { levels.UI_All, levels.UI_Locked, levels.UI_NoLock, levels.UI_NoPass }.Select(t => t.value)); // opened on "All"
		// Pressing Locked and then All leaves only All lit.
		UICamera.Click(levels.UI_Locked.gameObject);
		UICamera.Click(levels.UI_All.gameObject); // the filters: the one pressed last lit alone
		Assert.Equal(new[] { true, false, false, false }, new[] { levels.UI_All, levels.UI_Locked, levels.UI_NoLock, levels.UI_NoPass }.Select(t => t.value));
		FetterRoadRankAwardView ranks = null;
		// The rank boards are opened past the season's end and must log no exception.
		Assert.DoesNotContain("Exception", TestGame.Logged(() => // the boards, opened past the season's end (FetterRoadSystemCfg "time")
		{
			UICamera.Click(BaseView.showViewDic["FetterRoadView"].GetComponentInChildren<FetterRoadLevelView>().UI_RankAward.gameObject);
			// Waits until the rank view exists and shows the player's best.
			Assert.True(TestGame.RunUntil(() => (ranks = BaseView.showViewDic["FetterRoadView"].GetComponentInChildren<FetterRoadRankAwardView>()) != null && ranks.UI_TopR.text == "My best: 35s", 120));
		}));
		// The player's rank is read from the same rank reply.
		Assert.Equal("My rank: 1", ranks.UI_TopL.text);
		// The rank awards' server tab: this road's bands (FetterRoadRankAwardCfg type 1 of main level 1)
		Assert.True(TestGame.RunUntil(() => ranks.UI_Close.OnClickCallback != null, 300));
		Assert.Equal(new[] { true, false, false, false }, new[] { ranks.UI_0, ranks.UI_1, ranks.UI_2, ranks.UI_3 }.Select(t => t.value)); // opened on the first tab
		// Pressing tab 3 and then tab 2 leaves only tab 2 lit.
		UICamera.Click(ranks.UI_3.gameObject);
		UICamera.Click(ranks.UI_2.gameObject);
		// The second tab lists four rank bands.
		Assert.True(TestGame.RunUntil(() => ranks.UI_Sv.GetComponentsInChildren<FUILabel>().Count(l => l.name == "Rank") == 4, 60));
		Assert.Equal(new[] { false, false, true, false }, new[] { ranks.UI_0, ranks.UI_1, ranks.UI_2, ranks.UI_3 }.Select(t => t.value)); // the tab pressed last lit alone
		// The bands in the order shown.
		Assert.Equal(new[] { "1", "2", "3", "4-10" }, ranks.UI_Sv.GetComponentsInChildren<FUILabel>().Where(l => l.name == "Rank").Select(l => l.text));
		// Closes the rank view and lets it go.
		UICamera.Click(ranks.UI_Close.gameObject);
		TestGame.RunUntil(() => false, 30);
		// The road's Bg, beside its name label, opens its bosses.
		UICamera.Click(BaseView.showViewDic["FetterRoadView"].GetComponentsInChildren<FUILabel>().First(l => l.text == "The Ram Road").transform.parent.Find("Bg").gameObject);
		// Waits for a boss name to be filled.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["FetterRoadView"].GetComponentsInChildren<FUILabel>().Any(l => l.name == "BossName" && l.text != ""), 120));
		FetterRoadBossView boss = BaseView.showViewDic["FetterRoadView"].GetComponentInChildren<FetterRoadBossView>();
		// The toggles under LeftBtn that are shown are exactly the boss page's three.
		Assert.Equal(new[] { boss.UI_0, boss.UI_1, boss.UI_2 }, BaseView.showViewDic["FetterRoadView"].GetComponentsInChildren<UIToggle>().Where(t => t.transform.parent.name == "LeftBtn")); // the difficulties shown: the boss page's, not its template's
		Assert.Equal(new[] { true, false, false }, new[] { boss.UI_0, boss.UI_1, boss.UI_2 }.Select(t => t.value)); // opened on the first difficulty
		// The second difficulty shows its own boss.
		UICamera.Click(boss.UI_1.gameObject);
		Assert.Equal("Ram knight", ActivityTests.Text("BossName", null, "FetterRoadView"));
		// Several FightBtn exist; the one under Main is pressed.
		Tap("FetterRoadView", "Main", "FightBtn");
		Assert.True(ActivityTests.Tip("This boss is still locked."));
		// Back on the first difficulty, which is unlocked.
		UICamera.Click(boss.UI_0.gameObject);
		Assert.Equal("Ram guard", ActivityTests.Text("BossName", null, "FetterRoadView"));
		Assert.Equal(new[] { true, false, false }, new[] { boss.UI_0, boss.UI_1, boss.UI_2 }.Select(t => t.value)); // the difficulty pressed last lit alone
		// Its fight opens the picker.
		Tap("FetterRoadView", "Main", "FightBtn");
		Pick("FetterRoadView", "103", "104");
		ActivityTests.Press("ChooseRoleWigets(Clone)", "Content/attack", "FetterRoadView");
		ActivityTests.Confirm();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView"), 900));
		// The fight request carries the road, the boss and the heroes, with the order of the array
		// not pinned.
		Assert.Contains("sid_zhang: 1, sid_kai: 101, sid: 1001, array: \"10", ActivityTests.Sent("/sgame/practice_port/fight").Single());
		// The battle's team is the two heroes picked.
		Assert.Equal(new[] { "103", "104" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid));

		// Won, to its win screen with no exception.
		string log = TestGame.Logged(() =>
		{
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
			TestGame.RunUntil(() => false, 120);
		});
		// Single: exactly one win view is built, including inactive ones.
		var fr = BaseView.showViewDic["GameOverView"].GetComponentsInChildren<GameWinView>(true).Single().transform.Find("win/FetterRoadPanel");
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		Assert.DoesNotContain("Exception", log);
		// The road panel's win line for the boss beaten.
		Assert.Equal("Guard defeated!", fr.Find("WinLab").GetComponent<FUILabel>().text);
		Assert.Equal("Time: 3s", fr.Find("MyTime").GetComponent<FUILabel>().text); // fight/result.sid=60001's time: the fight's 3.2 s, in whole seconds
		// Counts the shown stars under Stars.
		Assert.Equal(3, fr.Find("Stars").Cast<Transform>().Count(t => t.gameObject.activeSelf)); // the star and two copies: the result's three
		TestGame.Stop();
	}

	/// <summary>The go button of the daily task of the bond stages (2303), pressed by a player of <paramref name="exp"/>.</summary>
	static void BondTask(int exp)
	{
		// Only a player at or above 12000 exp gets PvpTests.Player's setup; the lower exp is set
		// by the edit below.
		string replies = exp >= 12000 ? PvpTests.Player(exp, TestGame.Replies()) : TestGame.Replies();
		// Sets the exp in get_user and replaces the shipped tasks with 9001 and 2303 only.
		TestGame.Reply(replies, "/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", " 1200,", " " + exp + ",").Replace(SocialTests.ShippedTasks, "[{\"9001\",[],0},{\"2303\",[0],0}]"));
		// Opens the task list from the city.
		ActivityTests.OpenFromCity("TaskSystem", "TaskSystemView", replies);
		TaskItem task = null;
		// Finds the task by its name label and waits until it is listed.
		Assert.True(TestGame.RunUntil(() => (task = BaseView.showViewDic["TaskSystemView"].GetComponentsInChildren<TaskItem>().FirstOrDefault(r => r.transform.Find("taskName").GetComponent<UILabel>().text == "Bond stages")) != null, 300));
		// Presses the task's go button.
		UICamera.Click(task.transform.Find("go").gameObject);
	}

	[Fact]
	public void Below_level_15_the_bond_stages_task_gives_their_level_and_opens_nothing()
	{
		// At 1200 exp the task refuses.
		BondTask(1200);
		Assert.True(ActivityTests.Tip("Bond stages open at level 15."));
		// The bond screen stays closed.
		Assert.False(TestGame.Shown("JiBanMainView"));
		// No bond info is requested.
		Assert.Empty(ActivityTests.Sent("/sgame/fetter_duplicate/get_fetter_info"));
		TestGame.Stop();
	}

	[Fact]
	public void The_bond_stages_open_from_their_daily_task_and_a_chapters_first_stage_is_fought_with_its_heroes()
	{
		// At 12000 exp the task opens the bond stages.
		BondTask(12000); // a level-15 player
		Transform chapters = null;
		// Waits for the bond screen and its two chapters.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("JiBanMainView") && (chapters = BaseView.showViewDic["JiBanMainView"].transform.Find("Offset/Panel/ChapterRoot")).childCount == 2, 300));
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("TaskSystemView"))); // the task list closed as the bond screen showed
		// One bond info request on opening.
		Assert.Single(ActivityTests.Sent("/sgame/fetter_duplicate/get_fetter_info"));
		Assert.Equal(new[] { "Bow and Shield", "Twin Stars" }, new[] { "0", "1" }.Select(c => chapters.Find(c + "/name").GetComponent<UILabel>().text)); // the chapter under way, then the one whose hero (106) is missing
		// The second chapter is covered.
		Assert.True(chapters.Find("1/Cover").gameObject.activeSelf);
		// Opens the first chapter's stages.
		UICamera.Click(chapters.Find("0/Icon").gameObject);
		JiBanChapterLevelView levels = null;
		// Waits for the chapter's stage view.
		Assert.True(TestGame.RunUntil(() => (levels = BaseView.showViewDic["JiBanMainView"].GetComponentsInChildren<JiBanChapterLevelView>().FirstOrDefault()) != null, 300));
		Assert.Equal("Bow and Shield I", levels.transform.Find("LevelRoot/Level1/noPass/Name").GetComponent<UILabel>().text);
		// Opens the first stage's description.
		UICamera.Click(levels.transform.Find("LevelRoot/Level1/noPass/icon").gameObject);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["JiBanMainView"].GetComponentsInChildren<UILabel>().Any(l => l.text == "1.Fight with Arlen and Brisa (level 1+)"), 300)); // LevelConfig 8001's maxLv
		// Its pass condition (passLevelCondition 1,101,102,30) and its award (awards: Arlen Shard, item_3101), count 1
		Assert.Contains(BaseView.showViewDic["JiBanMainView"].GetComponentsInChildren<UILabel>(), l => l.text == "2.Win with Arlen,Brisa above 30% HP");
		// The stage's award texture.
		FUITexture award = TestGame.Find<FUITexture>("JiBanMainView", "RewardItem");
		Assert.Equal(new[] { "item_3101", "1" }, new[] { award.TextureName, award.GetComponentInChildren<UILabel>().text });
		// Counted before the fight, to check the credit after.
		int chests = BagModel.inst.GetItemCountBySid("15001");
		// The bond screen and its stage description, whose templates must be hidden.
		Transform bond = BaseView.showViewDic["JiBanMainView"].transform, des = bond.GetComponentInChildren<JiBanLevelDesView>().transform; // templates: their copies are shown
		Assert.Empty(new[] { bond.Find("chapterLevel"), levels.transform.Find("levelDes"), des.Find("ChooseRoleView") }.Where(t => t.gameObject.activeSelf));
		// The stage's fight button, then the picker's attack.
		EquipmentTests.Tap<JiBanLevelDesView>("JiBanMainView", "FightBtn");
		EquipmentTests.Tap<ChooseRoleWigets>("JiBanMainView", "attack");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Equal(chests + 1, BagModel.inst.GetItemCountBySid("15001")); // the reply's {prop,15001,1}, credited
		// Substring drops the route and the space before the body.
		Assert.Equal("{chapter: 801, sid: 8001, array: \"101,102\"}", ActivityTests.Sent("/sgame/fetter_duplicate/fight").Single().Substring("/sgame/fetter_duplicate/fight ".Length));
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		// The result names the same chapter and stage.
		Assert.Contains("chapter: 801, sid: 8001,", ActivityTests.Sent("/sgame/fight/result").Single());
		// Jump shows the win screen's items.
		TestGame.Click("GameOverView", "Jump");
		// The ?. guards entries whose data is not an item.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GameOverView"].GetComponentsInChildren<CommonItem>().Select(i => (i.baseData as CommonItemInfo)?.I_ItemCfg?.id).SequenceEqual(new[] { "15001" }), 300)); // and listed
		TestGame.Click("GameOverView", "next"); // back to the bond stages, on the chapter fought
		// The return runs a longer bound while the bond screen is rebuilt.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("JiBanMainView") && BaseView.showViewDic["JiBanMainView"].GetComponentsInChildren<JiBanChapterLevelView>().Any(), 1800));
		// The return fetches bond info a second time.
		Assert.Equal(2, ActivityTests.Sent("/sgame/fetter_duplicate/get_fetter_info").Length);
		// Return closes the bond screen to the city.
		TestGame.Click("JiBanMainView", "ReturnBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && !TestGame.Shown("JiBanMainView")));
		// The task list does not come back.
		Assert.False(TestGame.Shown("TaskSystemView"));
		TestGame.Stop();
	}

	/// <summary>The fighter exam from the challenge hub, for a level-32 player.</summary>
	static void OpenFighterExam()
	{
		// level 32, where the fighter exam opens: the login reads the god trial's and the exam's records
		Assert.DoesNotContain("Error: none", TestGame.Logged(() => PvpTests.City(50000)));
		// Opens the fighter exam from the challenge hub.
		PveTests.OpenTrial(6);
		// Waits for the exam view and its condition label.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("FighterExamView") && EquipmentTests.Label("FighterExamView", "Content/condition/Label") != "", 300));
	}

	/// <summary>The fighter exam's team chooser, from its fight button.</summary>
	static FighterExChooseRoleWidget ChooseFighters()
	{
		// Opens the exam before its fight button.
		OpenFighterExam();
		// The fight button opens the team chooser.
		EquipmentTests.PressAt("FighterExamView", "Content/fightBtn");
		FighterExChooseRoleWidget choose = null;
		// Waits for the chooser and its filled condition.
		Assert.True(TestGame.RunUntil(() => (choose = BaseView.showViewDic["FighterExamView"].GetComponentsInChildren<FighterExChooseRoleWidget>().FirstOrDefault()) != null
			&& GuildTests.Label(choose, "Content/condition/Label").text != "", 300));
		// The chooser, for the calling test.
		return choose;
	}

	[Fact]
	public void A_fighter_exam_level_is_fought_with_the_chosen_fighters_to_its_win()
	{
		// The chooser with the exam's fighters.
		var choose = ChooseFighters();
		// The level's titles and condition.
		Assert.Equal(new[] { "Trial 1", "The gate", "Win" }, new[] { "title/lab1", "title/lab2", "condition/Label" }.Select(l => GuildTests.Label(choose, "Content/" + l).text));
		Assert.Equal("1930", GuildTests.Label(choose, "Content/chooseRole/Fight/num").text); // the fighters chosen: 950 + 980
		// Fights with the fighters chosen.
		EquipmentTests.Tap<FighterExChooseRoleWidget>("FighterExamView", "fightBtn");
		// Two fighters of five ask first.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		// Btn1 and Btn2 read Cancel and OK.
		Assert.Equal(new[] { "Cancel", "OK" }, new[] { "Btn1", "Btn2" }.Select(b => TestGame.Find<FUIButton>("MessageBoxView", b).GetComponentInChildren<UILabel>().text)); // its question's answers
		TestGame.Click("MessageBoxView", "Btn2"); // two of five fighters: fight anyway
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		// One fight request.
		Assert.Single(ActivityTests.Sent("/sgame/fighter_trial_port/fight"));
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		// The result names level 28001.
		Assert.Contains("sid: 28001", ActivityTests.Sent("/sgame/fight/result").Single());
		// One level passed.
		Assert.Equal(1, FighterExamModel.inst.passLevelCount);
		// The ?. guards the moment the win view is not yet built.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GameOverView"].transform.Find("Content/winView(Clone)/win/FighterEx/Label")?.GetComponent<UILabel>().text == "Condition met: Win", 120)); // fighterExam_win with the condition won
		TestGame.Stop();
	}

	[Fact]
	public void A_new_examinees_guide_hand_slides_onto_the_first_team_place()
	{
		// Opens the chooser for a new examinee.
		var choose = ChooseFighters();
		// The guide's hand and the first team place.
		Transform hand = choose.transform.Find("Content/guide/effect"), place = choose.transform.Find("Content/chooseRole/Table").GetChild(0);
		Vector3 middle = place.parent.TransformPoint(place.localPosition + new Vector3(100, 0, 0)); // half its 200-pixel cell right of the place: the place's middle
		// The hand must come within 0.01 of the place's middle before the bound.
		Assert.True(TestGame.RunUntil(() => Vector3.Distance(hand.position, middle) < 0.01f, 600));
		TestGame.Stop();
	}

	[Fact]
	public void A_fighter_offered_and_dragged_onto_an_empty_team_place_joins_the_team()
	{
		// Opens the chooser.
		var choose = ChooseFighters();
		// Single throws unless exactly one fighter shows sid 103.
		var monk = choose.transform.Find("Content/rolePanel/Table").GetComponentsInChildren<FighterExRole>().Single(r => r.cacheSid == "103");
		// The third place, empty, to drop on.
		var place = choose.transform.Find("Content/chooseRole/Table").GetChild(2).Find("trigger"); // the third place: empty
		// The held card shown during a drag.
		var held = choose.transform.Find("Content/tempRole/hero").gameObject;
		// The UI camera, for screen points.
		Camera ui = Main.inst.UI_NGUIRoot.transform.Find("Camera").GetComponent<Camera>();
		// Waits for the card to turn over.
		Assert.True(TestGame.RunUntil(() => monk.transform.Find("hero/icon").gameObject.activeInHierarchy, 120)); // the offered card turned over
		GameObject icon = TestGame.PointAt(monk.transform.Find("hero/icon")); // the pointer on its icon
		// The pointer hits the icon, not something above it.
		Assert.Equal(monk.transform.Find("hero/icon").gameObject, icon);
		// Drags until the held card shows.
		Assert.True(TestGame.RunUntil(() => { UICamera.Drag(icon, Vector2.zero); return held.activeSelf; }, 120)); // once it can be dragged
		// Moves the mouse over the place; the held card follows.
		Input.mousePosition = ui.WorldToScreenPoint(place.position);
		// The held card reaches the place.
		Assert.True(TestGame.RunUntil(() => (held.transform.position - place.position).magnitude < 0.01f, 30));
		PveClickTests.TapAt(ui, place); // let go over the place
		// Waits for the fighter to join.
		Assert.True(TestGame.RunUntil(() => FighterExamModel.inst.fighters.Contains("103"), 300));
		// The request is the route and the chosen sid.
		Assert.Equal("/sgame/fighter_trial_port/select_character {choose_id: 103}", ActivityTests.Sent("/sgame/fighter_trial_port/select_character").Single());
		Assert.Equal("2920", GuildTests.Label(choose, "Content/chooseRole/Fight/num").text); // 950 + 980 + 990
		TestGame.Stop();
	}

	[Fact]
	public void A_free_refresh_of_the_fighter_exams_fighters_shows_the_new_offer_and_one_free_refresh_less()
	{
		// Opens the chooser.
		var choose = ChooseFighters();
		// Two free refreshes left.
		Assert.Equal("Free today: 2/2", GuildTests.Label(choose, "Content/refreshBtn/need/Label").text);
		// The refresh button, pressed once.
		EquipmentTests.Tap<FighterExChooseRoleWidget>("FighterExamView", "refreshBtn");
		// One free refresh left after the press.
		Assert.True(TestGame.RunUntil(() => GuildTests.Label(choose, "Content/refreshBtn/need/Label").text == "Free today: 1/2", 300));
		// One refresh request.
		Assert.Single(ActivityTests.Sent("/sgame/fighter_trial_port/refresh_character"));
		TestGame.Stop();
	}

	[Fact]
	public void The_fighter_exam_shows_todays_level_refuses_a_sweep_before_its_levels_are_passed_and_offers_its_fighters()
	{
		// Opens the exam.
		OpenFighterExam();
		// The day's losses.
		Assert.Equal("Losses allowed today: 3 (lost 0/3)", EquipmentTests.Label("FighterExamView", "Content/condition/Label"));
		// The sweep offers two levels.
		Assert.Equal("Sweep 2 levels", EquipmentTests.Label("FighterExamView", "Content/sweepBtn/Label"));
		// The day's map has four level points.
		Assert.Equal(4, BaseView.showViewDic["FighterExamView"].transform.Find("Content/progress/pointRoot").childCount); // the 4 levels of today's map
		// The point template stays hidden.
		Assert.False(BaseView.showViewDic["FighterExamView"].transform.Find("Content/progress/point").gameObject.activeSelf); // their template: its copies mark the levels
		// The templates are hidden.
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["FighterExamView"], "chooseRole", "pass", "item", "user")); // templates: their copies are shown
		// A sweep before passing is refused.
		EquipmentTests.PressAt("FighterExamView", "Content/sweepBtn");
		Assert.True(ActivityTests.Tip("Pass more levels first to sweep them."));
		// No sweep request.
		Assert.Empty(ActivityTests.Sent("/sgame/fighter_trial_port/sweep"));
		// The rules open.
		EquipmentTests.PressAt("FighterExamView", "Content/helpBtn"); // the rules: FighterExRuleConfig's rows
		Assert.True(TestGame.Reads("Each level allows 3 losses a day.")); // FighterExamConfig.failVipAdd adds none at any VIP level
		// The rules' template is hidden.
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["FighterExamView"], "help")); // their template: the press showed a copy
		// The fight button opens the chooser.
		EquipmentTests.PressAt("FighterExamView", "Content/fightBtn");
		// Waits for the chooser.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["FighterExamView"].GetComponentsInChildren<FighterExChooseRoleWidget>().Length > 0, 300));
		// One fighters request.
		Assert.Single(ActivityTests.Sent("/sgame/fighter_trial_port/get_character"));
		// The fighters offered.
		Assert.Equal(new[] { "101", "102" }, FighterExamModel.inst.fighters);
		TestGame.Stop();
	}
}
