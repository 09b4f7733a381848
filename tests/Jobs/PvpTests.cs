extern alias gs;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>PVP, arena and cross-server jobs, each opened from the main city as the player does.</summary>
public class PvpTests
{
	/// <summary>A returning player of the given exp (1200 is level 5, 5500 level 11, where the arena opens) in the main city,
	/// with the test's replies; a route "% N" puts that reply's term in slot N of role/get_user_info, the second login step.</summary>
	internal static string City(int exp, params string[] routeAndTerm)
	{
		string replies = Player(exp, TestGame.Replies(), routeAndTerm);
		EquipmentTests.MainCity(replies);
		TestGame.Server.Start(gs::GameServer.BattlePort); // the battle server the cross-server replies name
		return replies;
	}

	/// <summary>City's replies alone, written into <paramref name="replies"/>.</summary>
	internal static string Player(int exp, string replies, params string[] routeAndTerm)
	{
		string user = Path.Combine(replies, "sgame/role/get_user.txt"), info = Path.Combine(replies, "sgame/role/get_user_info.txt");
		File.WriteAllText(user, File.ReadAllText(user).Replace(" 1200,", " " + exp + ","));
		if (exp >= 10500) // from level 15 the legion slots are read: no legion
			File.WriteAllText(info, File.ReadAllText(info).Replace("none,none,none, % 4-6", string.Join(",", new[] { "get_role_army_info", "get_army_info", "get_army_skills" }
				.Select(r => Term(replies, "sgame/army/" + r))) + ", % 4-6")); // slots 4-6 alone, not the god trial's 18-20
		if (exp >= 19000) // from level 20 today's maze is read
			File.WriteAllText(info, File.ReadAllText(info).Replace("none,[],       % 7-8", "[],[],         % 7-8"));
		if (exp >= 5500) routeAndTerm = new[] { "% 2 arena", Term(replies, "sgame/arena/get_arena_info") }.Concat(routeAndTerm).ToArray();
		for (int i = 0; i < routeAndTerm.Length; i += 2)
			if (routeAndTerm[i].StartsWith("%")) File.WriteAllText(info, File.ReadAllText(info).Replace("none,          " + routeAndTerm[i], routeAndTerm[i + 1] + ", " + routeAndTerm[i]));
			else TestGame.Reply(replies, routeAndTerm[i], routeAndTerm[i + 1]);
		return replies;
	}

	/// <summary>A reply's term without its comments.</summary>
	internal static string Term(string replies, string route) => Regex.Replace(File.ReadAllText(Path.Combine(replies ?? gs::GameServer.FindDefaultReplyDir(), route + ".txt")), "%[^\n]*", "");

	/// <summary>The small tip shown last, waited for a few frames.</summary>
	static string Tip()
	{
		Func<string> last = () => TestGame.Shown("SmallTipsView") ? ((SmallTipsView)BaseView.showViewDic["SmallTipsView"]).mLastStr : "";
		TestGame.RunUntil(() => last() != "", 60);
		return last();
	}

	/// <summary>Stops once the screen's input lock has timed out, so no lock is left for the next start.</summary>
	static void Done()
	{
		TestGame.RunUntil(() => UICamera.list.size == 0 || UICamera.list[0].useMouse, 300);
		TestGame.Stop();
	}

	static string Sent(string route) => TestGame.Server.Requests.LastOrDefault(q => q.StartsWith(route));

	/// <summary>A part of a shown view at a path below it (or the end of one), once the view has made it (null before); no placeholder is made.</summary>
	static T At<T>(string view, string path) where T : Component => TestGame.Shown(view) ? At<T>(BaseView.showViewDic[view].transform, path) : null;

	static T At<T>(Transform root, string path) where T : Component
	{
		if (root == null) return null;
		foreach (T c in root.GetComponentsInChildren<T>(true))
		{
			string p = c.name;
			for (Transform t = c.transform.parent; t != null && t != root; t = t.parent) p = t.name + "/" + p;
			if (p == path || p.EndsWith("/" + path)) return c;
		}
		return null;
	}

	internal static string Label(string view, string path) => At<UILabel>(view, path)?.text;

	/// <summary>The view's templates at rest (hidden) while its copies are shown.</summary>
	static void Templates(string view, string[] templates, params string[] copies)
	{
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic[view], templates));
		Assert.All(copies, c => Assert.True(At<Transform>(view, c + "(Clone)").gameObject.activeInHierarchy));
	}

	/// <summary>A mode's countdown shop opened: its title, and its first good (its get reply's first row) with the price icon of the coin it costs.</summary>
	internal static void Shop(string title, string good, string coinIcon)
	{
		CountdownItem first = null;
		Assert.True(TestGame.RunUntil(() => Label("CountdownStoreView", "BackGround/Title/Label") == title
			&& (first = BaseView.showViewDic["CountdownStoreView"].GetComponentInChildren<CountdownItem>()) != null, 300));
		Assert.Equal(new[] { good, coinIcon }, new[] { first.transform.Find("nameLab").GetComponent<UILabel>().text, first.transform.Find("needRoot/icon").GetComponent<UISprite>().spriteName });
	}

	/// <summary>A label of a widget its view made on its own (no parent), as the player sees it.</summary>
	static string Label<W>(string path) where W : Component => At<UILabel>(UnityEngine.Object.FindObjectOfType<W>()?.transform, path)?.text;

	[Fact]
	public void Arena_menu_lists_the_three_modes_with_the_attempts_left_and_the_wait_counting_down()
	{
		ArenaMenu(5500, "/sgame/arena/get_cool_time", Term(null, "sgame/arena/get_cool_time").Replace("{0,", "{300,")); // 5 min to the next challenge
		Assert.NotNull(Sent("/sgame/arena/get_cool_time"));
		Assert.NotNull(Sent("/sgame/arena_some/get_info"));
		Assert.True(TestGame.RunUntil(() => Label("ArenaChooseView", "Content/Grid/0/challengeTimes/value") == "5", 120));
		Assert.Equal("4", Label("ArenaChooseView", "Content/Grid/1/challengeTimes/value"));
		Assert.Equal("Opens at level 10", Label("ArenaChooseView", "Content/Grid/2/overDesc")); // the galaxy battle isn't running
		Assert.True(TestGame.RunUntil(() => Label("ArenaChooseView", "Content/Grid/0/cd/value") == "04:57", 150));
		Templates("ArenaChooseView", new[] { "Content/Temple" });
		Done();
	}

	[Fact]
	public void Arena_below_its_level_gives_the_tip_and_opens_nothing()
	{
		City(1200);
		TestGame.Click("MainUIView", "ArenaSystem");
		Assert.Equal("Unlocks at level 10.", Tip()); // FunOpenConfig 6: hidetype 3, the locked button's tip
		Assert.False(TestGame.Shown("ArenaChooseView"));
		Assert.Null(Sent("/sgame/arena/get_cool_time"));
		Done();
	}

	/// <summary>Presses the button at a path below a shown view once the player could, as TestGame.Click does by name.</summary>
	internal static void Press(string view, string path)
	{
		FUIButton b = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(view) && (b = At<FUIButton>(view, path)) != null
			&& b.isEnabled && (b.OnClickCallback ?? b.OnClickCallbackEnabledBtn) != null && !FUIButton.isDisabledBtn && !TestGame.NetMask() && TestGame.InputOn(), 900), "no " + view + "/" + path + " to press");
		UICamera.Click(b.gameObject);
	}

	static void ArenaMenu(int exp, params string[] routeAndTerm)
	{
		City(exp, routeAndTerm);
		TestGame.Click("MainUIView", "ArenaSystem");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ArenaChooseView")));
	}

	static void Arena(params string[] routeAndTerm)
	{
		ArenaMenu(5500, routeAndTerm);
		Press("ArenaChooseView", "Content/Grid/0/icon");
		Assert.True(TestGame.RunUntil(() => Label("ArenaUIView", "CenterRoot/StandPosRoot/StandPos1/InfoRoot/Name") != null, 300));
	}

	/// <summary>The arena's info with no challenges left today (field 5) and <paramref name="bought"/> challenges bought (field 8).</summary>
	static string NoneLeft(int bought) => File.ReadAllText(Path.Combine(gs::GameServer.FindDefaultReplyDir(), "sgame/arena/get_arena_info.txt"))
		.Replace(" 5,             % 5", " 0, % 5").Replace(" 0,             % 8", " " + bought + ", % 8");

	const string Opponent1 = "CenterRoot/StandPosRoot/StandPos1/InfoRoot/";

	[Fact]
	public void Arena_shows_the_opponents_and_changes_them_for_the_free_change()
	{
		Arena();
		Assert.Equal("Rival One", Label("ArenaUIView", Opponent1 + "Name"));
		var levels = new[] { 1, 2, 3 }.ToDictionary(i => Label("ArenaUIView", "StandPos" + i + "/InfoRoot/Name"), i => Label("ArenaUIView", "StandPos" + i + "/InfoRoot/Level"));
		Assert.Equal("38", Label("ArenaUIView", Opponent1 + "Rank/RankValue"));
		Assert.Equal("Rival Three", Label("ArenaUIView", "CenterRoot/StandPosRoot/StandPos3/InfoRoot/Name"));
		Assert.Equal("40", Label("ArenaUIView", "CenterRoot/StandPosRoot/StandPosMy/InfoRoot/Rank/RankValue"));
		Assert.Equal("5/5", Label("ArenaUIView", "DownRightRoot/LeftChallengeTimes"));
		long rmb = UserInfoModel.inst.RMB;
		Press("ArenaUIView", "DownRightRoot/BtnChangeChallenger");
		Assert.True(TestGame.RunUntil(() => Label("ArenaUIView", Opponent1 + "Name") == "Rival Four", 300));
		Assert.NotNull(Sent("/sgame/arena/change_targets"));
		Assert.Equal(0, ArenaModel.Inst.ArenaInfoData.FreeChangeTimes);
		Assert.Equal(rmb, UserInfoModel.inst.RMB); // the free change costs nothing
		Press("ArenaUIView", "DownRightRoot/BtnChangeChallenger"); // the next one is bought
		EquipmentTests.Tap<ArenaComfirmView>("ArenaUIView", "BtnSure");
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == rmb - 10, 300)); // ArenaCostConfig 1's first buy
		// The rules: the daily rewards of ranks 1-10 and mine at rank 40 (ArenaRankRewardConfig 11-100)
		Press("ArenaUIView", "TopRightRoot/BtnHelp");
		Assert.True(TestGame.RunUntil(() => At<UIGrid>("ArenaUIView", "RankRewardRules/RewardContent")?.transform.childCount == 10, 120));
		Templates("ArenaUIView", new[] { "HelpView", "ComfirmBuyChallenges" }, "HelpView");
		Assert.Equal("500", Label("ArenaUIView", "RewardContent/1/coinArena/val"));
		Assert.Equal("220", Label("ArenaUIView", "RewardContent/10/coinArena/val"));
		Assert.Equal("150", Label("ArenaUIView", "myRewardDes/award/gold/val"));
		Assert.Equal("5", Label("ArenaUIView", "myRewardDes/award/rmb/val"));
		Assert.False(At<Transform>("ArenaUIView", "myRewardDes/noReward").gameObject.activeSelf);
		// The arena's ranking lists the player at the arena's rank with its defence team's power
		EquipmentTests.Tap<ArenaRulesView>("ArenaUIView", "close");
		string[] mine = { Label("ArenaUIView", "StandPosMy/InfoRoot/Rank/RankValue"), Label("ArenaUIView", "StandPosMy/InfoRoot/Fight/FightValue") };
		Press("ArenaUIView", "DownLeftRoot/BtnRank");
		RankArenaInfo me = null;
		System.Collections.Generic.Dictionary<string, string> rivals = null; // the arena's opponents' rows: name, level
		Assert.True(TestGame.RunUntil(() =>
		{
			var rows = UnityEngine.Object.FindObjectsOfType<RankArenaInfo>();
			me = rows.FirstOrDefault(r => SocialTests.Text(r.transform, "Name") == UserInfoModel.inst.Nickname);
			rivals = rows.Where(r => levels.ContainsKey(SocialTests.Text(r.transform, "Name")))
				.ToDictionary(r => SocialTests.Text(r.transform, "Name"), r => r.GetComponentInChildren<CommonUserHead>().transform.Find("lv").GetComponent<UILabel>().text);
			if (me == null || rivals.Count < 3) UICamera.Drag(rows.FirstOrDefault()?.gameObject, new Vector2(-100, 0)); // the list scrolled on (the blank list runs across)
			return me != null && rivals.Count == 3;
		}, 900));
		Assert.Equal(mine, new[] { SocialTests.Text(me.transform, "RankNum"), SocialTests.Text(me.transform, "Power/Value") });
		Assert.Equal(levels, rivals); // and the arena's opponents at the arena screen's levels
		Done();
	}

	[Fact]
	public void Arena_with_no_challenges_left_and_too_few_diamonds_to_buy_one_gives_the_tip()
	{
		Arena("/sgame/arena/get_arena_info", NoneLeft(2));
		Press("ArenaUIView", "DownRightRoot/BtnChangeChallenger");
		Assert.Equal("Not enough diamonds.", Tip());
		Assert.Null(Sent("/sgame/arena/buy_pk_times"));
		Assert.Null(Sent("/sgame/arena/change_targets"));
		Done();
	}

	[Fact]
	public void Arena_challenge_is_bought_for_its_diamonds_when_none_is_left()
	{
		Arena("/sgame/arena/get_arena_info", NoneLeft(0));
		UnityEngine.Engine.RunFrames(3);
		Assert.Equal("Buy", At<FUIButton>("ArenaUIView", "DownRightRoot/BtnChangeChallenger").GetComponentInChildren<UILabel>().text); // none left and no wait: the button buys challenges, as it reads
		Press("ArenaUIView", "DownRightRoot/BtnChangeChallenger");
		EquipmentTests.Tap<ArenaComfirmView>("ArenaUIView", "BtnSure");
		Assert.True(TestGame.RunUntil(() => Label("ArenaUIView", "DownRightRoot/LeftChallengeTimes") == "1/5", 120));
		Assert.Equal("/sgame/arena/buy_pk_times {}", Sent("/sgame/arena/buy_pk_times"));
		Assert.Equal(450, UserInfoModel.inst.RMB); // the first buy's 50 (ArenaCostConfig 2)
		Done();
	}

	[Fact]
	public void Arena_challenge_from_a_tapped_opponent_is_fought_to_its_result_and_back_to_the_arena()
	{
		Arena();
		int[] camps = { -1, -1 };
		for (int fight = 0; fight < 2; fight++) // the second with no exception: the first's survivors' titles outlived it (RoleTitleItem.cs:103)
			Assert.DoesNotContain("Exception", TestGame.Logged(() =>
			{
				Assert.True(TestGame.RunUntil(() => Label("ArenaUIView", "CenterRoot/StandPosRoot/StandPos2/InfoRoot/Name") == "Rival Two", 300));
				Press("ArenaUIView", "CenterRoot/StandPosRoot/StandPos2/InfoRoot/StandPos2");
				Transform arena = BaseView.showViewDic["ArenaUIView"].transform;
				Assert.False(arena.Find("RoleTex/SayLeft").gameObject.activeSelf || arena.Find("RoleTex/SayRight").gameObject.activeSelf); // the loading's bubbles: only with a line
				if (fight == 0) Assert.False(arena.Find("LoadingContent/FProgress").gameObject.activeSelf); // the loading's progress: only as the scene loads
				ArenaOppoentView info = null;
				Assert.True(TestGame.RunUntil(() => (info = arena.GetComponentInChildren<ArenaOppoentView>()) != null));
				Assert.Empty(TestGame.ShownOf(info, "SweepOver").Concat(TestGame.ShownOf(arena, "ArenaRankUp"))); // the sweep result's and the rank-up's templates
				Press("ArenaUIView", "OppoentInfoView(Clone)/Content/BtnChallenge");
				PveTests2.Pick("ArenaUIView", "103", "105");
				Templates("ArenaUIView", new[] { "OppoentInfoView", "ChooseRoleView" }, "ChooseRoleView");
				EquipmentTests.Tap<ChooseRoleWigets>("ArenaUIView", "attack");
				ActivityTests.Confirm(); // two of five places: fight anyway
				Assert.True(TestGame.RunUntil(() => arena.Find("RoleTex/SayLeft").gameObject.activeSelf, 300)); // Arlen's line first
				Assert.Equal("My blade is ready. Let us begin!", arena.Find("RoleTex/SayLeft/Say").GetComponent<FUILabel>().text);
				Assert.False(arena.Find("RoleTex/SayRight").gameObject.activeSelf);
				Assert.True(TestGame.RunUntil(() => arena.Find("LoadingContent/FProgress").gameObject.activeSelf, 60));
				if (fight == 0) // the first skipped: the scene run to its end at once, its view closed with its Skip (no second press)
				{
					Press("BattleView", "Content/BottomHead/Skip");
					Assert.False(TestGame.Shown("BattleView"));
				}
				Assert.True(TestGame.RunUntil(() => Label("GameOverView", "ArenaPoint/scoreBg/score") == "1500", fight == 0 ? 2 : 30 * 120)); // skipped, then fought out: the points of the server's result
				camps[fight] = BattleSceneManager.inst.GameOverCamp;
				Assert.Matches("index: \"2\", array: \"103,105\", .* name: \"Rival Two\"", Sent("/sgame/arena/fight"));
				Assert.Equal(new[] { "103", "105" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid)); // the heroes picked fought
				int infos = TestGame.Server.Requests.Count(q => q.StartsWith("/sgame/arena/get_arena_info"));
				TestGame.Click("GameOverView", "next");
				Assert.True(TestGame.RunUntil(() => TestGame.Shown("ArenaUIView") && !TestGame.Shown("GameOverView"), 600));
				Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Count(q => q.StartsWith("/sgame/arena/get_arena_info")) > infos, 300));
				Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<RoleTitleItem>(), t => t.SceneObj is BattleRoleView); // the fight's titles went with it
			}));
		Assert.Equal(camps[1], camps[0]); // the skipped fight ended as the fought one did
		Done();
	}

	[Fact]
	public void Arena_sweep_of_a_lower_ranked_opponent_asks_the_wait_s_reset_and_shows_the_challenges_swept()
	{
		Arena("/sgame/arena/get_arena_info", NoneLeft(0).Replace(" 0,             % 3", " 300, % 3")); // a wait of 5 min to the next challenge
		Press("ArenaUIView", "CenterRoot/StandPosRoot/StandPos3/InfoRoot/StandPos3"); // Rival Three: rank 41, below my 40
		Press("ArenaUIView", "OppoentInfoView(Clone)/Content/BtnChallenge"); // none left: one bought from the info, swept at the press
		EquipmentTests.Tap<ArenaComfirmView>("ArenaUIView", "BtnSure");
		Assert.True(TestGame.RunUntil(() => Label("ArenaUIView", "DownRightRoot/LeftChallengeTimes") == "1/5", 120));
		Press("ArenaUIView", "OppoentInfoView(Clone)/Content/BtnSD");
		Assert.True(TestGame.RunUntil(() => Label("ArenaUIView", "OppoentInfoView(Clone)/Hint/Cost/Label") == "50", 60)); // ArenaCostConfig 3: the wait's reset
		Assert.Null(Sent("/sgame/arena/sweep"));
		Press("ArenaUIView", "OppoentInfoView(Clone)/Hint/BtnConfirm");
		Assert.True(TestGame.RunUntil(() => At<ArenaSweepOverWidget>("ArenaUIView", "SweepOver(Clone)")?.gameObject.activeInHierarchy == true, 300));
		Assert.Equal("/sgame/arena/sweep {index: 3, times: 1}", Sent("/sgame/arena/sweep")); // the third opponent, the challenge left
		Assert.Equal(400, UserInfoModel.inst.RMB); // the buy's 50 and the reset's 50
		Assert.True(TestGame.RunUntil(() => At<UITable>("ArenaUIView", "SweepOver(Clone)/win/rollAnim(Clone)/Content/Scroll/Tabel")?.GetChildList().Count == 1, 60)); // a row a challenge swept
		Done();
	}

	[Fact]
	public void Arena_log_lists_the_reports_with_the_opponent_and_how_long_ago()
	{
		Arena("/sgame/arena/get_arena_log", Term(null, "sgame/arena/get_arena_log").Replace("\"7200\"", "\"90000\""));
		ArenaReportItem[] rows = Reports();
		Assert.Equal(new[] { "Rival Two", "Rival One" }, rows.Select(r => At<UILabel>(r.transform, "ChallengerName").text));
		Assert.Equal(new[] { "1 h ago", "1 d ago" }, rows.Select(r => At<UILabel>(r.transform, "TimeValue").text)); // seconds ago 3600 and 90000 (a day and an hour)
		Assert.Equal(new[] { "btn_up_1", "btn_down" }, rows.Select(r => At<UISprite>(r.transform, "Anchor").spriteName)); // up 2, down 1
		ArenaReportReplayed(rows[0]); // my attack, won
		ArenaReportReplayed(Reports()[1]); // Rival One's attack on me, lost
		Done();
	}

	[Fact]
	public void Arena_points_rewards_claim_all_sends_the_reached_unclaimed_ones()
	{
		Arena(); // 120 points, row 1 claimed
		Press("ArenaUIView", "DownLeftRoot/BtnPointsReward");
		Press("ArenaUIView", "PointsReward(Clone)/GetOneBtn"); // kept beside the rows' grid
		Templates("ArenaUIView", new[] { "PointsReward" }, "PointsReward");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/arena/all_integral_award") == "/sgame/arena/all_integral_award {index: \"2\"}", 120));
		Done();
	}

	/// <summary>The arena's reports, opened from its button.</summary>
	static ArenaReportItem[] Reports()
	{
		Press("ArenaUIView", "DownLeftRoot/BtnResult");
		ArenaReportItem[] rows = null;
		Assert.True(TestGame.RunUntil(() => (rows = UnityEngine.Object.FindObjectsOfType<ArenaReportItem>().OrderBy(r => r.transform.GetSiblingIndex()).ToArray()).Length == 2, 120));
		Templates("ArenaUIView", new[] { "battleReport", "battleReport(Clone)/item" }, "battleReport"); // and the rows' template beside its copies
		return rows;
	}

	/// <summary>The arena report row replayed to its end: a PVP fight whose attacker (camp 0, the first uid) is the side that the row
	/// names, with the heroes of its lineup, won by the side that the row names; Next returns to the arena, whose reports it was played from.</summary>
	static void ArenaReportReplayed(ArenaReportItem row)
	{
		bool won = At<UISprite>(row.transform, "RankValue").spriteName == "win_flag", attacked = At<UISprite>(row.transform, "AtkOrDef").spriteName == "attack";
		TestGame.Press(At<FUIButton>(row.transform, "BtnReport"));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleBackView") && !TestGame.Shown("ArenaUIView"), 600));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Equal(Def.eSceneType.PVP, BattleSceneManager.inst.LevelDB.type);
		ArenaOpponentInfo lineups = ArenaModel.Inst.currentFightRole; // the row's
		Assert.Equal((attacked ? lineups.myRoleInfos : lineups.oppoentRoleInfos).Select(r => r.roleSid + "," + r.level), BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid + "," + r.Lv));
		Assert.Equal(new[] { attacked, won == attacked }, new[] { BattleBackModel.inst.IsAttacker, BattleSceneManager.inst.GameOverCamp == 1 }); // camp 0 won: the attacker
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ArenaUIView") && !TestGame.Shown("GameOverView"), 1200));
	}

	[Fact]
	public void Arena_opponent_tapped_with_no_challenges_left_or_to_buy_gives_the_hint_and_fights_nothing()
	{
		Arena("/sgame/arena/get_arena_info", NoneLeft(3)); // all three buys of VIP 0 made
		Press("ArenaUIView", "CenterRoot/StandPosRoot/StandPos1/InfoRoot/StandPos1");
		Assert.True(TestGame.RunUntil(() => Label<ArenaHintView>("Hint") != null, 120));
		Assert.Equal("No fight buys left today. Raise your VIP level to buy more.", Label<ArenaHintView>("Hint"));
		Templates("ArenaUIView", new[] { "HintView" }, "HintView");
		Assert.Null(At<FUIButton>("ArenaUIView", "OppoentInfoView(Clone)/Content/BtnChallenge"));
		Assert.Null(Sent("/sgame/arena/fight"));
		Done();
	}

	[Fact]
	public void Multi_arena_joins_with_the_one_key_lineup_after_the_empty_one_is_refused()
	{
		JoinMultiArena();
		Assert.False(At<Transform>("ArenaMoreView", "Content/Back/onRankRefresh").gameObject.activeSelf); // the rank refresh's tip: only from 5:00
		Templates("ArenaMoreView", new[] { "ArenaJoin", "ArenaAward", "ArenaCurrentInfo", "ArenaChooseRole", "ArenaRecord", "ArenaPoints", "ArenaChallenge", "ChooseRole",
			"ArenaHelp", "ArenaHelp/Content/prefabContent/ruleItem", "CommonItem" }); // the pages' and the rules' templates: the join page's copy was shown
		Press("ArenaMoreView", "Content/Back/Bottoms/Tabs/BtnRank"); // today's points ranking
		Assert.True(TestGame.RunUntil(() => Label("ArenaMoreView", "currentGrid/1/Name") == "Rival Ana", 120));
		Assert.Equal("Points: ", Label("ArenaMoreView", "currentGrid/1/points")); // a rival's row: not "My points"
		Assert.Equal("My rank: 2", Label("ArenaMoreView", "Content/rank"));
		Assert.Equal("/sgame/rank/get_rank {type: 9}", Sent("/sgame/rank/get_rank"));
		Press("ArenaMoreView", "Content/Back/Bottoms/Tabs/BtnRecord"); // my fights, by seconds since each
		Assert.True(TestGame.RunUntil(() => Label("ArenaMoreView", "ArenaRecord(Clone)/Content/ItemContent/Grid/1/time") == "1 h ago", 120));
		Press("ArenaMoreView", "Content/Back/helpBtn"); // the rules (ArenaHelpConfig), then the daily and weekly rank awards' bands
		Assert.True(TestGame.Reads("You have 5 free fights a day; more can be bought for 20, 40 and 80 diamonds."));
		Assert.True(TestGame.Reads("The opponents can be refreshed 30 times a day for free, then for 10, 20 and 40 diamonds.")); // the free refreshes ArenaMoreModel.LeftRefresh counts: ArenaMoreOpenConfig Info[4]
		Templates("ArenaMoreView", new[] { "ArenaHelp", "ArenaHelp(Clone)/Content/prefabContent/ruleItem" }, "ArenaHelp", "ruleItem");
		EquipmentTests.Tap<ArenaHelpView>("ArenaMoreView", "btn_rank");
		Assert.True(TestGame.Reads("11~50")); // ArenaDailyRankConfig 5
		EquipmentTests.Tap<ArenaHelpView>("ArenaMoreView", "btn_award");
		Assert.Equal(10, BaseView.showViewDic["ArenaMoreView"].GetComponentInChildren<ArenaHelpView>().transform.Find("Content/panelContent/awardContent/grid").GetComponentsInChildren<CommonItem>().Length); // ArenaWeekRankConfig: 5 bands of 2
		Press("ArenaMoreView", "Content/Back/Bottoms/BtnAward"); // the points rewards: row 1's 0 points reached, its claim alone shown
		Assert.True(TestGame.RunUntil(() => At<Transform>("ArenaMoreView", "pointsGrid/1/getBtn")?.gameObject.activeSelf == true, 120));
		Assert.Equal(new[] { false, false }, new[] { "hasGet", "noGet" }.Select(m => At<Transform>("ArenaMoreView", "pointsGrid/1/" + m).gameObject.activeSelf));
		Press("ArenaMoreView", "pointsGrid/1/getBtn");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/arena_some/get_award") == "/sgame/arena_some/get_award {type: 1, id: 1}", 120));
		Press("ArenaMoreView", "Content/Back/Bottoms/BtnStore"); // the shop, in place of the multi-arena; its exit comes back to it
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameStoreView") && !TestGame.Shown("ArenaMoreView"), 300));
		TestGame.Click("GameStoreView", "exit");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ArenaMoreView") && !TestGame.Shown("GameStoreView"), 300));
		Assert.False(TestGame.Shown("MainUIView"));
		Done();
	}

	[Fact]
	public void Multi_arena_fight_won_against_the_first_rival_shows_the_points_of_the_server_s_result()
	{
		JoinMultiArena("/sgame/arena_some/fight", Term(null, "sgame/arena_some/fight").Replace(",12,1,1,", ",1,1,1,")); // a rival of level 1: a win
		Press("ArenaMoreView", "ArenaCurrentInfo(Clone)/Content/playerContent/pos1");
		EquipmentTests.Tap<ArenaChallengeInfoView>("ArenaMoreView", "BtnChallenge");
		Assert.True(TestGame.RunUntil(() => Label("GameOverView", "arenaMore/ArenaMorePoint/scoreBg/score") == "1020", 30 * 120));
		Assert.Contains("fight_over: \"1\"", ActivityTests.Sent("/sgame/fight/result").Single());
		Assert.Contains("name: \"Rival Ana\"", Sent("/sgame/arena_some/fight"));
		Press("GameOverView", "winView(Clone)/win/arenaMore/arenaMoreInfo/box"); // the paid box: its awards a popup, no hero won, no showcase
		CommonGetAwardView box = null;
		Assert.True(TestGame.RunUntil(() => (box = At<CommonGetAwardView>("GameOverView", "CommonGetAwardView(Clone)")) != null && box.GetComponent<UIPanel>().AlphaVisible));
		Assert.Empty(TestGame.ShownOf(box, "HeroAnim"));
		Done();
	}

	/// <summary>The multi-arena joined with the one-key lineup, its first rival shown.</summary>
	static void JoinMultiArena(params string[] routeAndTerm)
	{
		ArenaMenu(5500, SixHeroes().Concat(routeAndTerm).ToArray());
		Press("ArenaChooseView", "Content/Grid/1/icon");
		Press("ArenaMoreView", "ArenaJoin(Clone)/Content/viewContent/BtnJoin");
		Press("ArenaMoreView", "ArenaChooseRole(Clone)/Content/BtnSure");
		Assert.Equal("Set a defence lineup first.", Tip());
		Assert.Null(Sent("/sgame/arena_some/enrollment"));
		Press("ArenaMoreView", "ArenaChooseRole(Clone)/Content/oneKeyBtn");
		Press("ArenaMoreView", "ArenaChooseRole(Clone)/Content/oneKeyBtn"); // again: the slots' hero cards are drawn a second time
		Press("ArenaMoreView", "ArenaChooseRole(Clone)/Content/BtnSure");
		Assert.True(TestGame.RunUntil(() => ArenaMoreModel.Inst.ArenaStart, 120));
		Assert.Equal("/sgame/arena_some/enrollment {first: \"101,103,104,106,102\", alternates: \"105\"}", Sent("/sgame/arena_some/enrollment"));
		string power = BagModel.inst.RoleDataList.Sum(r => r.Fighting).ToString();
		Assert.True(TestGame.RunUntil(() => Label("ArenaMoreView", "ArenaCurrentInfo(Clone)/Content/infoContent/info/Fighting/Value") == power, 120));
		Assert.True(TestGame.RunUntil(() => Label("ArenaMoreView", "ArenaCurrentInfo(Clone)/Content/playerContent/pos1/Name") == "Rival Ana", 60));
	}

	/// <summary>The arena menu with the galaxy battle running (its info in the second login step and its get_info reply).</summary>
	internal static void Galaxy(string info)
	{
		ArenaMenu(5500, "% 10 galaxy", info, "/sgame/astrogeddon/get_info", info);
		Assert.True(TestGame.RunUntil(() => Label("ArenaChooseView", "Content/Grid/2/challengeTimes/value") != null, 120));
	}

	[Fact]
	public void Galaxy_battle_from_the_arena_menu_shows_the_enemies_and_refreshes_them()
	{
		Galaxy(Term(null, "sgame/astrogeddon/get_info"));
		Assert.Equal("4", Label("ArenaChooseView", "Content/Grid/2/challengeTimes/value"));
		Press("ArenaChooseView", "Content/Grid/2/icon");
		Assert.True(TestGame.RunUntil(() => Label("GalaxyBattleView", "Roles/30001/Name") == "Nova", 300));
		Assert.Equal("12", Label("GalaxyBattleView", "Roles/30003/LvBg/Lv"));
		Assert.Equal("2/5", Label("GalaxyBattleView", "Content/Refresh/Num"));
		Press("GalaxyBattleView", "Content/Refresh");
		Assert.True(TestGame.RunUntil(() => Label("GalaxyBattleView", "Roles/30001/Name") == "Lyra", 300));
		Assert.Equal("1/5", Label("GalaxyBattleView", "Content/Refresh/Num"));
		Assert.NotNull(Sent("/sgame/astrogeddon/refresh_enemy"));
		Press("GalaxyBattleView", "Content/GalaxyRank"); // ranks 1-9 without a player: GalaxyNpcRankConfig's
		Assert.True(TestGame.RunUntil(() => Label<GalaxyBattleRankView>("Content/myRank") == "My rank: 12", 120));
		Assert.Equal("/sgame/rank/get_rank {type: 12}", Sent("/sgame/rank/get_rank"));
		string[] awardRows = { "GalaxyRealRankAwardView/ruleItem", "GalaxyRealRankAwardView/awardItem", "GalaxyWeekRankAwardView/ruleItem", "GalaxyWeekRankAwardView/awardItem", "Item", "GalaxyBattleRankView/Content/itemRoot/weekItem",
			"Content/GalaxyBattleRankView(Clone)/Content/itemRoot/weekItem" }; // rows' templates
		Templates("GalaxyBattleView", new[] { "UserTitle", "GalaxyBattleRankView" }.Concat(awardRows).ToArray(), "GalaxyBattleRankView");
		Assert.False(At<Transform>("GalaxyBattleView", "GalaxyBattleRankView(Clone)/Content/tab/weekRank/selectBg").gameObject.activeSelf); // the live tab's mark lit alone
		// The first row's rewards: rank 1's own tier (GalaxyRankConfig 1)
		GalaxyRealRankItemView first = null;
		Assert.True(TestGame.RunUntil(() => (first = UnityEngine.Object.FindObjectOfType<GalaxyRealRankItemView>()) != null, 60));
		Assert.Equal("x60", At<UILabel>(first.transform, "profit/arenaMoreCoin/count").text);
		Assert.Equal("x6000", At<UILabel>(first.transform, "profit/coin/count").text);
		// The rank awards: the weekly tiers, then the live ones with mine (rank 12: the 11~50 tier)
		PressIn<GalaxyBattleRankView>("Content/box");
		Assert.True(TestGame.Reads("The weekly rank counts this week's wins and starts again every week."));
		Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectOfType<GalaxyWeekRankAwardView>()?.GetComponentsInChildren<FUILabel>().Count(l => l.name == "rank") == 5, 120));
		Assert.Equal(new[] { "1", "2", "3", "4~10", "11~50" }, UnityEngine.Object.FindObjectOfType<GalaxyWeekRankAwardView>().GetComponentsInChildren<FUILabel>().Where(l => l.name == "rank").Select(l => l.text));
		Assert.False(At<Transform>("GalaxyBattleView", "GalaxyRankAwardView(Clone)/Content/tab/realRankAward/selectBg").gameObject.activeSelf); // the weekly tab's mark lit alone
		PressIn<GalaxyRankAwardView>("Content/tab/realRankAward");
		Assert.True(TestGame.Reads("Your live rank follows your wins."));
		Assert.True(TestGame.RunUntil(() => Label<GalaxyRealRankAwardView>("scroll/profitTips/arenaMoreCoin/count") == "x20", 120));
		Assert.Equal("x2000", Label<GalaxyRealRankAwardView>("scroll/profitTips/Coin/count"));
		Assert.Equal(6, UnityEngine.Object.FindObjectOfType<GalaxyRealRankAwardView>().transform.Find("scroll/awardTips/grid").childCount);
		Templates("GalaxyBattleView", new[] { "GalaxyRankAwardView", "GalaxyRealRankAwardView", "GalaxyWeekRankAwardView" }.Concat(awardRows).ToArray(), "GalaxyRankAwardView", "GalaxyRealRankAwardView", "ruleItem", "awardItem");
		Press("GalaxyBattleView", "Content/Help"); // GalaxyBattleRulesConfig
		Assert.True(TestGame.Reads("Set three attack teams and a guard team; every team needs at least one hero."));
		GalaxyLogReplayed(0);
		GalaxyLogReplayed(1);
		Done();
	}

	/// <summary>The galaxy's combat log row replayed to its end: a galaxy fight (LevelConfig 36100) of the row's three teams, each
	/// against the other side's team of its index, won by the side that the row names; Next returns to the galaxy.</summary>
	static void GalaxyLogReplayed(int row)
	{
		Press("GalaxyBattleView", "Content/GalaxyFightLog");
		Transform item = null;
		Assert.True(TestGame.RunUntil(() => (item = UnityEngine.Object.FindObjectOfType<CombatLogWidget>()?.transform.Find("Content/ScrollView/Table")) != null
			&& item.childCount > row, 300));
		item = item.GetChild(row);
		bool won = item.Find("key").GetComponent<UISprite>().spriteName == "win_flag", attacked = item.Find("AtkOrDef").GetComponent<UISprite>().spriteName == "attack";
		TestGame.Press(item.Find("vedioBtn").GetComponent<FUIButton>());
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleBackView") && !TestGame.Shown("GalaxyBattleView"), 600));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		BattleSystem.BattleScene replay = BattleSceneManager.inst.Scene;
		Assert.Equal(Def.eSceneType.Galaxy, BattleSceneManager.inst.LevelDB.type);
		Assert.Equal(new[] { 3, 3 }, new[] { replay.MyRoles.Length, replay.EnemyRoles.Length });
		// The first uid's teams (camp 0, the attacker's) beat the other side's three: the player's, when the row reads an attack, and won
		Assert.Equal(new[] { 2, 1 }, new[] { replay.SceneScript.CompanyIndex, BattleSceneManager.inst.GameOverCamp });
		Assert.Equal(new[] { attacked, won }, new[] { BattleBackModel.inst.IsAttacker, BattleBackModel.inst.IsAttacker });
		Assert.Equal(new[] { won, !won }, new[] { At<Transform>("GameOverView", "LogPanel/win").gameObject.activeSelf, At<Transform>("GameOverView", "LogPanel/fail").gameObject.activeSelf });
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GalaxyBattleView") && !TestGame.Shown("GameOverView"), 1200));
	}

	[Fact]
	public void Galaxy_battle_with_no_refreshes_left_and_none_to_buy_points_to_the_vip_privileges()
	{
		string info = Term(null, "sgame/astrogeddon/get_info").Replace(" 2,  ", " 0,  ");
		Galaxy(info);
		Press("ArenaChooseView", "Content/Grid/2/icon");
		Assert.True(TestGame.RunUntil(() => Label("GalaxyBattleView", "Content/Refresh/Num") == "0/5", 300));
		Press("GalaxyBattleView", "Content/Refresh");
		Assert.True(TestGame.RunUntil(() => Label("MessageBoxView", "Content/Content") == "No refreshes left today. A higher VIP level gives more.", 120));
		Assert.Null(Sent("/sgame/astrogeddon/refresh_enemy"));
		Done();
	}

	[Fact]
	public void Galaxy_battle_refresh_that_the_server_refuses_can_be_pressed_again()
	{
		Galaxy(Term(null, "sgame/astrogeddon/get_info"));
		TestGame.Reply(TestGame.Server.ReplyDir, "/sgame/astrogeddon/refresh_enemy", "\"refresh_limit\"");
		Press("ArenaChooseView", "Content/Grid/2/icon");
		Assert.True(TestGame.RunUntil(() => Label("GalaxyBattleView", "Roles/30001/Name") == "Nova", 300));
		Press("GalaxyBattleView", "Content/Refresh");
		Press("GalaxyBattleView", "Content/Refresh"); // once the refusal is read
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Count(q => q.StartsWith("/sgame/astrogeddon/refresh_enemy")) == 2, 120));
		Assert.Equal("Nova", Label("GalaxyBattleView", "Roles/30001/Name"));
		Done();
	}

	[Fact]
	public void Galaxy_battle_chest_holds_the_rank_award_of_each_ten_minutes_passed()
	{
		// Next award 25 minutes before the login time (1765600000), the reward end 5 minutes before it: of the three
		// ten-minute steps passed, two fall before the end
		Galaxy(Term(null, "sgame/astrogeddon/get_info").Replace(" 1765700000,", " 1765598500,").Replace(" 1766300000,", " 1765599700,"));
		Press("ArenaChooseView", "Content/Grid/2/icon");
		Transform chest = null;
		Assert.True(TestGame.RunUntil(() => (chest = UnityEngine.Object.FindObjectOfType<RankTimeAwardWidget>()?.transform.Find("TotalAward")) != null && chest.childCount > 0, 300));
		Assert.Equal(new[] { "x40", "x4000" }, chest.GetComponentsInChildren<UILabel>().Select(l => l.text).OrderBy(t => t.Length)); // rank 12's 20 and 2000, twice
		Done();
	}

	[Fact]
	public void Galaxy_battle_rival_is_fought_with_the_three_teams_to_the_servers_result_and_back()
	{
		Galaxy(Term(null, "sgame/astrogeddon/get_info"));
		TestGame.Reply(TestGame.Server.ReplyDir, "/sgame/astrogeddon/fight", Term(null, "sgame/astrogeddon/fight").Replace("{honor_medal", "{role_exp,1150},{honor_medal"));
		Press("ArenaChooseView", "Content/Grid/2/icon");
		Press("GalaxyBattleView", "Roles/30001");
		EquipmentTests.Tap<ChallengeOpponent>("GalaxyBattleView", "Attack");
		Assert.Equal("/sgame/astrogeddon/show_role {uid: \"30001\"}", Sent("/sgame/astrogeddon/show_role"));
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GalaxyBattleView"].GetComponentInChildren<GalaxyChooseRole>()?.transform.Find("Content/tittle/Label").GetComponent<UILabel>().text == "Attack Lineup", 300));
		EquipmentTests.Tap<GalaxyChooseRole>("GalaxyBattleView", "Save"); // the lineup of get_info: three teams
		Assert.True(TestGame.RunUntil(() => Label("BattleView", "Content/Tittle/Galaxy/enemy/nameBg/name") == "Nova", 600)); // the battle's title names the rival
		Assert.Matches("uid: \"30001\", lv: 14, array: \"101,102;103;104\", name: \"Nova\"", Sent("/sgame/astrogeddon/fight"));
		Assert.Equal(new[] { "101", "102", "103", "104" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Equal("12", TestGame.Find<UILabel>("GameOverView", "Old").text); // the server's result: rank 12 to 10
		Assert.Equal("10", TestGame.Find<UILabel>("GameOverView", "Now").text);
		Assert.Equal("Score 3:0", Label("GameOverView", "GalaxyPanel/Score")); // the reply's wins, of the rival's three teams
		LevelUp12();
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GalaxyBattleView") && !TestGame.Shown("GameOverView"), 600));
		Assert.Equal(3, GalaxyBattleModel.inst.GetGalaxyInfo().SurplusBattleNum); // one of the four fights used
		// Again, a team a company: team 1 (101, 102) falls to level-30 104 and 105, its lost round's panel shows, then teams 2 and 3
		// beat their level-1 waves: won 2:1
		string reply = Term(null, "sgame/astrogeddon/fight").Replace("[{\"h$array\",\"$array\",5,0,0,\"\"}]", "[[{\"h$array\",\"$array\",5,0,0,\"\"}]]"); // a list a team
		TestGame.Reply(TestGame.Server.ReplyDir, "/sgame/astrogeddon/fight", Regex.Replace(reply, "\\[\\[\\{\"e102\".*\\]\\]",
			"[[{\"e104\",\"104\",30,0,0,\"\"},{\"e105\",\"105\",30,0,0,\"\"}],[{\"e101\",\"101\",1,0,0,\"\"}],[{\"e102\",\"102\",1,0,0,\"\"}]]"));
		Press("GalaxyBattleView", "Roles/30001");
		EquipmentTests.Tap<ChallengeOpponent>("GalaxyBattleView", "Attack");
		EquipmentTests.Tap<GalaxyChooseRole>("GalaxyBattleView", "Save");
		Assert.True(TestGame.RunUntil(() => Label<TeamOverFail>("WinNum") == "Wins: 0:1", 30 * 120));
		// Each next team on the field: the battle's title reads it
		foreach (int team in new[] { 1, 2 })
		{
			Assert.True(TestGame.RunUntil(() => BattleSceneManager.inst.Scene.SceneScript.CompanyIndex == team, 30 * 120));
			Assert.Equal("Team " + (team + 1), Label("BattleView", "Content/Tittle/Galaxy/Team"));
		}
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Equal(new[] { 0, 1, 1 }, ((BattleSystem.GalaxySceneScript)BattleSceneManager.inst.Scene.SceneScript).GameOverCamps); // each company's defeated camp, the score's
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		Done();
	}

	/// <summary>In the galaxy team fight, the title's two HP bars fall from full to the HP each side has left.</summary>
	[Fact]
	public void Galaxy_battle_title_hp_bars_show_the_damage_taken()
	{
		Galaxy(Term(null, "sgame/astrogeddon/get_info"));
		Press("ArenaChooseView", "Content/Grid/2/icon");
		Press("GalaxyBattleView", "Roles/30001");
		EquipmentTests.Tap<ChallengeOpponent>("GalaxyBattleView", "Attack");
		EquipmentTests.Tap<GalaxyChooseRole>("GalaxyBattleView", "Save");
		Assert.True(TestGame.RunUntil(() => Label("BattleView", "Content/Tittle/Galaxy/enemy/nameBg/name") == "Nova", 600));
		FUIProgress mine = At<FUIProgress>("BattleView", "Content/Tittle/Galaxy/my/progress"), theirs = At<FUIProgress>("BattleView", "Content/Tittle/Galaxy/enemy/progress");
		Func<int, long> hp = camp => BattleSceneManager.inst.Scene.RolesDic[camp].Values.Where(r => r.Data.Flag != (uint)BattleSystem.BattleRoleDef.eRoleFlags.COMPAINON).Sum(r => r.Data[BattleSystem.BattleRoleDef.eRoleProp.HP]);
		Assert.True(TestGame.RunUntil(() => hp(0) < mine.MaxValue && hp(1) < theirs.MaxValue, 30 * 120)); // both sides hit
		Assert.True(TestGame.RunUntil(() => mine.Value == hp(0) && theirs.Value == hp(1), 60), mine.Value + "/" + mine.MaxValue + ", " + theirs.Value + "/" + theirs.MaxValue); // the bars at the HP left
		Done();
	}

	/// <summary>The win's {role_exp,1150} takes 5500 exp to 6650, level 11 to 12 (UserConfig): the popup shows on the win
	/// screen, whose leaving raises none in these modes (GameOverView).</summary>
	static void LevelUp12() => Assert.True(TestGame.RunUntil(() => Label("LevelUpView", "Content/SortObj/0/AttrUp/AttrInfo/NextNum") == "12", 300));

	/// <summary>Opens the main city's battle panel and presses one of its entries.</summary>
	static void Panel(string entry)
	{
		Press("MainUIView", "battle(Clone)/Battle");
		Press("MainUIView", "battle(Clone)/Content/Grid/" + entry);
	}

	/// <summary>In a common team chooser: each pick "Tab/N" opens team tab Tab and presses the N-th hero of the list.</summary>
	static void PickHeroes(string view, string chooser, params string[] picks)
	{
		TestGame.RunUntil(() => false, 60); // the hero list finishes loading
		foreach (string pick in picks)
		{
			Press(view, chooser + "TeamTab/Team" + pick.Split('/')[0]);
			TestGame.RunUntil(() => false, 30);
			Press(view, chooser + "role_content/Container/list/" + pick.Split('/')[1] + "/hero");
			TestGame.RunUntil(() => false, 30);
		}
	}

	[Fact]
	public void Honour_war_closed_tells_the_player_so_when_its_entry_is_pressed()
	{
		City(5500, "/sgame/single_cross_fight_port/get_info", "kf_not_open"); // the war is closed
		TestGame.Server.Push("single_cross_state", "1"); // its state changed: the client asks again, and keeps the answer to itself
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Count(q => q.StartsWith("/sgame/single_cross_fight_port/get_info")) == 1, 300));
		Panel("HonourWar");
		Assert.Equal("The honour war is not open.", Tip());
		Assert.False(TestGame.Shown("HonourWarView"));
		Done();
	}

	[Fact]
	public void Honour_war_enrolment_after_a_season_shows_the_last_overlords_heroes()
	{
		City(5500, "/sgame/single_cross_fight_port/get_info", "{kf_not_enrollment,[\"1\",\"2\"],1,1765500000,1766100000,{0,{\"9\",\"2\",\"Kor\",0,\"10101\",5000,[{\"101\",1,0,3}]}}}");
		Panel("HonourWar");
		Transform winner = null; // its one hero's stand, level and stars: their templates
		Assert.True(TestGame.RunUntil(() => (winner = At<Transform>("HonourWarView", "HWLastWinnerView(Clone)")) != null && winner.Find("rolePositionSet/panRoot").childCount == 1, 300));
		Assert.Empty(TestGame.ShownOf(winner, "rolePositionSet/panItem", "rolePositionSet/lvAndStars", "rolePositionSet/lvAndStars/star"));
		TestGame.Stop();
	}

	[Fact]
	public void Honour_war_enrols_three_teams_after_an_empty_lineup_is_refused()
	{
		City(5500);
		Panel("HonourWar");
		Assert.True(TestGame.RunUntil(() => Label("HonourWarView", "HonourWarEnroll(Clone)/btn_enroll/lab") == "Enrol", 300));
		Assert.Equal("1", Label("HonourWarView", "HonourWarEnroll(Clone)/Server/sv/labPre(Clone)"));
		Assert.False(At<Transform>("HonourWarView", "HonourWarEnroll(Clone)/Server/labPre").gameObject.activeSelf); // the row template: its copies list the servers
		Press("HonourWarView", "HonourWarEnroll(Clone)/btn_enroll");
		const string team = "CommonChooseTeam(Clone)/Content/";
		Press("HonourWarView", team + "Save");
		Assert.Equal("Every team needs at least one hero.", Tip());
		Assert.Null(Sent("/sgame/single_cross_fight_port/enrollment"));
		PickHeroes("HonourWarView", team, "One/1", "One/2", "Two/3", "Two/4", "Three/5"); // all five heroes: no "not full" question
		Assert.Equal("(1/5)", Label("HonourWarView", team + "TeamTab/TeamThree/Count"));
		Press("HonourWarView", team + "Save");
		Assert.True(TestGame.RunUntil(() => Tip() == "You have enrolled.", 120));
		Assert.Contains("array: \"101,103;104,102;105\"", Sent("/sgame/single_cross_fight_port/enrollment")); // the list by level, then power: 101, 103, 104, 102, 105
		Press("HonourWarView", "Content/btnRoot/btn_help"); // the enrolment stage's rules, HWMainRuleConfig's desc read as Get<string>
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["HonourWarView"].GetComponentsInChildren<FUILabel>(true)
			.Any(l => l.name == "rule" && l.text == "Enrol with three teams while enrolment is open."), 120));
		Assert.Equal((true, false), (At<Transform>("HonourWarView", "tab/rule/selectBg").gameObject.activeSelf, At<Transform>("HonourWarView", "tab/schedule/selectBg").gameObject.activeSelf)); // the rules tab lit, not the schedule's
		Press("HonourWarView", "Content/btnRoot/btn_finalAward"); // rank 1's honour coins, held: their tip names them
		Transform coins = null;
		Assert.True(TestGame.RunUntil(() => (coins = At<Transform>("HonourWarView", "HonourWarFinalAwardView(Clone)/Content/scrollRoot/scroll/1/grid/CommonItem(Clone)/Resource/icon")) != null, 120));
		UICamera.Press(coins.gameObject, true);
		Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectOfType<ItemTipsView>()?.transform.Find("Content/TitleContent/NameLabel").GetComponent<UILabel>().text == "Honour coins", 30));
		UICamera.Press(coins.gameObject, false);
		Templates("HonourWarView", new[] { "CommonItem" }, "CommonItem");
		Press("HonourWarView", "Content/btnRoot/btn_store");
		Shop("Honour Store", "EXP Potion", "HonourWarCoin");
		Done();
	}

	[Fact]
	public void Honour_war_qualifier_challenge_fights_the_rival_with_the_saved_teams_to_its_result()
	{
		// The qualifier stage (kf_auditions): three rivals as update_target gives them, my defence teams saved, 3 challenges.
		City(5500, "/sgame/single_cross_fight_port/get_info", "{kf_auditions,[\"1\",\"2\"],2,1765500000,1766100000,1,2,150,3,0,2,0,"
			+ Term(null, "sgame/single_cross_fight_port/update_target").Trim() + ",{{{\"101\",\"102\"},{\"103\",\"104\"},{\"105\"}},{\"0\",\"0\",\"0\"}},1,40}",
			"/sgame/single_cross_fight_port/fight", Term(null, "sgame/single_cross_fight_port/fight").Replace("{single_cross_money", "{role_exp,1150},{single_cross_money"));
		Panel("HonourWar");
		Press("HonourWarView", "right/btn_integralAward"); // the point awards open on their rank awards' tab, its mark lit alone
		Assert.True(TestGame.RunUntil(() => At<Transform>("HonourWarView", "HonourWarPointAwardView(Clone)/Content/tab/rankAward/selectBg")?.gameObject.activeSelf == true, 120));
		Assert.Equal(new[] { false, false }, new[] { "lastRank", "finalAward" }.Select(t => At<Transform>("HonourWarView", "HonourWarPointAwardView(Clone)/Content/tab/" + t + "/selectBg").gameObject.activeSelf));
		Assert.Empty(TestGame.ShownOf(At<Transform>("HonourWarView", "HonourWarPointAwardView(Clone)"), "Content/itemRoot/lastRankItem", "Content/itemRoot/finalAwarditem")); // the other tabs' row templates
		Press("HonourWarView", "right/btn_rank"); // the ranks open on the daily tab, its mark lit alone
		Assert.True(TestGame.RunUntil(() => At<Transform>("HonourWarView", "HonourWarRankView(Clone)/Content/tab/dailyRank/selectBg")?.gameObject.activeSelf == true, 120));
		Assert.False(At<Transform>("HonourWarView", "HonourWarRankView(Clone)/Content/tab/pointRank/selectBg").gameObject.activeSelf);
		Assert.Empty(TestGame.ShownOf(At<Transform>("HonourWarView", "HonourWarRankView(Clone)"), "Content/tips/pointGroup/groupItem")); // the point tab's group button template
		Assert.Empty(TestGame.ShownOf(At<Transform>("HonourWarView", "HonourWarSifting(Clone)"), "space/item")); // the gap's rule line template
		Press("HonourWarView", "HonourWarSifting(Clone)/Enemy/Roles/0");
		Press("HonourWarView", "CommonChallengeInfo(Clone)/Content/Attack");
		Press("HonourWarView", "CommonChooseTeam(Clone)/Content/Save");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 3000));
		Assert.Equal("/sgame/single_cross_fight_port/fight {array: \"101,102;103,104;105\", index: 1, altarguardarray: \"0,0,0\"}", Sent("/sgame/single_cross_fight_port/fight"));
		TeamFightLoadingInfo fight = TeamFightLoadingModel.inst.CurrentBattleInfo;
		Assert.Equal("Orin", fight.Enemy.Name);
		Assert.Equal("101,102;103,104;105", string.Join(";", fight.Owner.Teams.Select(t => string.Join(",", t.Select(r => r.id))))); // heroes without a skin keep their sid
		Assert.Equal(2, HonourWarModel.inst.remainChallengeCount);
		LevelUp12();
		Done();
	}

	[Fact]
	public void Honour_war_fought_final_shows_the_lineup_and_replays_a_match_with_its_players_twice()
	{
		// The round of 32 fought (kf_finals, stage 4, begun): my match (won) and another, the rest of the 32 empty; my teams 101,102 and 103.
		Func<string, string, int, string> player = (uid, name, won) => "{\"" + uid + "\",\"S2\",\"" + name + "\",\"102\",5000,0," + won + ",1500}";
		string empty = "{" + player("0", "", 0) + "," + player("0", "", 0) + ",\"0\",\"109\"}";
		City(5500, "/sgame/single_cross_fight_port/get_info", "{kf_finals,[\"1\",\"2\"],4,1765500000,1766200000,{[{" + player("10001", "Tester", 1) + "," + player("20013", "Kade", 0)
			+ ",\"501\",\"109\"},{" + player("20012", "Vela", 1) + "," + player("20014", "Rhea", 0) + ",\"502\",\"109\"}," + string.Join(",", Enumerable.Repeat(empty, 30))
			+ "],[]},1,[],{{{\"101\",\"102\"},{\"103\"}},{\"0\",\"0\"}},1,1766100000,0,{}}");
		Panel("HonourWar");
		Press("HonourWarView", "btnRoot/left/btn_lineup");
		Assert.True(TestGame.RunUntil(() => At<CommonHeroItem>("HonourWarView", "FirstRoot/1/InfoRoot") != null, 300));
		Assert.True(At<CommonHeroItem>("HonourWarView", "FirstRoot/2/InfoRoot").gameObject.activeSelf); // hero 102
		Assert.False(At<CommonHeroItem>("HonourWarView", "FirstRoot/3/InfoRoot").gameObject.activeSelf); // no third hero
		Press("HonourWarView", "HonourWarFinals(Clone)/root1/0/0/look");
		Press("HonourWarView", "HonourWarPlayerRecordView(Clone)/Content/recordBtn");
		Assert.True(TestGame.RunUntil(() => Label("BattleView", "Tittle/HonourWarFinals/OtherPalyer/name") == "Kade", 600));
		Assert.Equal("Tester", Label("BattleView", "Tittle/HonourWarFinals/Current/name"));
		Assert.Contains("battle_uid: \"501\"", Sent("/sgame/single_cross_fight_port/get_battle_log"));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 6000));
		TestGame.Click("GameOverView", "video"); // the stored replay again, from its first command
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleBackView") && !TestGame.Shown("GameOverView"), 600));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 6000));
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("HonourWarView") && !TestGame.Shown("BattleView"), 1200));
		Done();
	}

	[Fact]
	public void Honour_war_support_before_the_round_of_64_shows_its_awards()
	{
		// The round of 64 not yet begun (kf_finals, stage 3): Vela against Rhea in the first match, the rest empty; 2 supports left.
		Func<string, string, string> player = (uid, name) => "{\"" + uid + "\",\"S2\",\"" + name + "\",\"102\",5000,0,0,1500}";
		string empty = "{" + player("0", "") + "," + player("0", "") + ",\"0\",\"109\"}";
		City(5500, "/sgame/single_cross_fight_port/get_info", "{kf_finals,[\"1\",\"2\"],3,1766200000,1766300000,{[{" + player("20012", "Vela") + "," + player("20014", "Rhea")
			+ ",\"501\",\"109\"}," + string.Join(",", Enumerable.Repeat(empty, 31)) + "],[]},2,[],{{{\"101\",\"102\"},{\"103\"}},{\"0\",\"0\"}},1,1766100000,0,{}}");
		Panel("HonourWar");
		Press("HonourWarView", "HonourWarFinals(Clone)/root1/0/0/support");
		Press("HonourWarView", "player1Info/playerItem(Clone)/playerInfo/supportBtn"); // the support for 100 gold
		CommonGetAwardView awards = null;
		Assert.True(TestGame.RunUntil(() => (awards = BaseView.showViewDic["HonourWarView"].GetComponentInChildren<CommonGetAwardView>(true)) != null
			&& awards.GetComponentsInChildren<UILabel>(true).Any(l => l.name == "num"), 300));
		Assert.Equal(new[] { "10" }, awards.GetComponentsInChildren<UILabel>(true).Where(l => l.name == "num").Select(l => l.text)); // HonourWarConfig supportAward1: 10 honour coins
		Templates("HonourWarView", new[] { "CommonGetAwardView", "UserTittle" }, "CommonGetAwardView");
		Done();
	}

	static void ThreeWorld(params string[] routeAndTerm)
	{
		City(5500, routeAndTerm);
		Panel("ThreeWorld");
		Assert.True(TestGame.RunUntil(() => Label("ThreeWorldView", "Content/Play/Name") == "Pick and fight", 300));
	}

	[Fact]
	public void Three_worlds_matches_in_its_hours_and_shows_the_opponent_found()
	{
		ThreeWorld();
		Assert.Equal("Tester", Label("ThreeWorldView", "Content/Owner/Info/Name"));
		Assert.Equal("Fights left: 2", Label("ThreeWorldView", "Content/Num"));
		Templates("ThreeWorldView", new[] { "Res" }, "Res"); // the title bar's template
		PressIn<TwInfoWidget>("Content/ques"); // the grades, as ThreeWorldConfig's rank row lists them, my 120 points' Silver I lit in Silver's levels
		Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectOfType<TwRankInfoWidget>()?.GetComponentsInChildren<UILabel>().Where(l => l.name == "Name").Select(l => l.text).SequenceEqual(new[] { "Bronze", "Silver", "[9b1212]Silver I[-]", "[5F330D]Silver II[-]", "Gold" }) == true, 120));
		PressIn<TwRankInfoWidget>("Content/closeBtn");
		Press("ThreeWorldView", "Content/MatchBtn");
		const string pvp = "Content/PVP/";
		Assert.True(TestGame.RunUntil(() => Label<TwMatchingWidget>(pvp + "Owner/Info/Name") == "Tester", 300));
		Assert.Contains("type: 1", Sent("/sgame_center/center_login/login"));
		Assert.NotNull(Sent("/sgame/single_cross_choice_fight/join_queue"));
		TestGame.Server.Push("single_cross_choice_fight_msg_match", "{{\"9001\",\"Rival\",\"101\",5500,150,\"S2\",\"none\"},\"1\"}");
		Assert.True(TestGame.RunUntil(() => Label<TwMatchingWidget>(pvp + "Opponent/Info/Name") == "Rival", 300));
		Assert.Equal("S2", Label<TwMatchingWidget>(pvp + "Opponent/Info/Server"));
		Press("ThreeWorldView", "Content/HelpBtn"); // the rules: ThreeWorldHelpConfig's texts
		Assert.True(TestGame.Reads("Every hero fights at level 60 with 5 stars and stage 3; a win gains points."));
		Assert.Empty(TestGame.ShownOf(UnityEngine.Object.FindObjectOfType<TwHelpWidget>(), "Content/root/week/desc/Table/text")); // the rules' line template, beside its copies
		PressIn<TwHelpWidget>("Content/exitBtn");
		Press("ThreeWorldView", "Content/Table/AwardBtn"); // its awards: the weekly rules and rank rows
		Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectOfType<ThreeWroldTipsAwardView>()?.GetComponentsInChildren<UILabel>()
			.Any(l => l.text == "The weekly ranking by points gives its rewards by mail when the week ends.") == true, 120));
		Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectsOfType<TwWeek>().Length == 3));
		Press("ThreeWorldView", "Content/Table/RankBtn"); // the ranking: my place, the list's second row
		Assert.True(TestGame.RunUntil(() => Label<TwRankView>("Content/Scroll/2/name") == "Tester", 120));
		Assert.Equal("[a2642e]2[-]", Label<TwRankView>("Content/Rank/Val"));
		Press("ThreeWorldView", "Content/Table/StoreBtn"); // its shop: tips_countdown_title4, as its get-way names it
		Shop("Three Realms Store", "Realm Crystal", "threeWorld");
		Done();
	}

	[Fact]
	public void Three_worlds_last_week_award_opens_with_its_squares_and_claims()
	{
		TwLastWeekAwardWidget panel = null;
		string log = TestGame.Logged(() =>
		{
			ThreeWorld("/sgame/single_cross_choice_fight/get_info", Term(null, "sgame/single_cross_choice_fight/get_info") // last week: 10 fights, 6 won, rank 7, two awards
				.Replace(" [],", " {300,10,6,[{prop,15001,2},{role_money,5000}],7},"));
			Assert.True(TestGame.RunUntil(() => (panel = UnityEngine.Object.FindObjectOfType<TwLastWeekAwardWidget>()) != null && Label<TwLastWeekAwardWidget>("weekStatistics/lose/val") == "4", 300));
			Assert.Equal(2, panel.transform.Find("Content/weekAward/Scroll/Grid").GetComponentsInChildren<CommonItem>().Length); // a square an award
			long gold = UserInfoModel.inst.Gold;
			PressIn<TwLastWeekAwardWidget>("Content/Get"); // the claim: the awards' popup, credited as it closes, and the panel with it
			EquipmentTests.Tap<CommonGetAwardView>("ThreeWorldView", "ok");
			Assert.True(TestGame.RunUntil(() => panel == null && UserInfoModel.inst.Gold == gold + 5000, 300));
		});
		Assert.NotNull(Sent("/sgame/single_cross_choice_fight/get_week_rank_award"));
		Assert.DoesNotContain("Exception", log);
		Done();
	}

	/// <summary>Matches from the three worlds screen: the queue joined, then the rival's match pushed.</summary>
	static void Matched()
	{
		Press("ThreeWorldView", "Content/MatchBtn");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/single_cross_choice_fight/join_queue") != null, 300));
		TestGame.Server.Push("single_cross_choice_fight_msg_match", "{{\"9001\",\"Rival\",\"101\",5500,150,\"S2\",\"none\"},\"1\"}");
		TestGame.RunUntil(() => false, 60);
	}

	[Fact]
	public void Team_fight_loading_shows_both_players_when_the_three_worlds_fight_starts()
	{
		ThreeWorld();
		Matched();
		TestGame.Server.Push("single_cross_choice_fight_msg_fight", "{\"10001\",{\"10119\",1,[],[]}}");
		const string info = "Content/LoadingInfo/";
		Assert.True(TestGame.RunUntil(() => Label("TeamFightLoadingView", info + "Enemy/Name") == "Rival", 300));
		Assert.Equal("Tester", Label("TeamFightLoadingView", info + "Owner/Name"));
		Templates("TeamFightLoadingView", new[] { "Head" }); // the head template: a copy shows for each side
		Assert.Equal("Pick well: the fight begins.", Label("TeamFightLoadingView", "Content/BgBorder/TipsLabel"));
		Done();
	}

	/// <summary>The fight's start pushed while its scene loads, taken in before the next frame: once loaded, the client asks for the
	/// frames so far (the catch-up reply) instead of reporting its load and waiting for the frames one by one.</summary>
	static void StartedWhileLoading(string push, string term = "ok")
	{
		Assert.True(TestGame.RunUntil(() => BattleSceneManager.inst.LevelDB != null, 600));
		bool got = false;
		GlobalEvent.add(eYKNetEvent.ReceiveGlobalMsg, a => got |= ((ErlKVMessage)a[0]).Cmd == push);
		TestGame.Server.Push(push, term);
		for (DateTime until = DateTime.UtcNow.AddSeconds(10); !got && DateTime.UtcNow < until; System.Threading.Thread.Sleep(1))
			ConnectManager.manager().update(); // the pushes that came, without a frame
		Assert.True(BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight);
	}

	[Fact]
	public void Three_worlds_fight_plays_to_its_result()
	{
		ThreeWorld(); // the catch-up reply (get_fight_cmd) skips to frame 150 with no commands; the fight ends in its last 300 client frames, where the views' handlers are back
		Matched();
		TestGame.Server.Push("single_cross_choice_fight_msg_fight", "{\"10001\",{10119,7,[{\"h101\",\"101\",5,0,0,\"\"}],[[{\"e101\",\"101\",1,0,0,\"\"}]]}}");
		StartedWhileLoading("single_cross_choice_fight_msg_start");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView"), 600));
		Assert.True(TestGame.RunUntil(() => Sent("/sgame_center/single_cross_choice_fight/over") != null, 600)); // fought out: the result sent
		TestGame.Server.Push("single_cross_choice_fight_msg_over", "{fight,\"10001\"}");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Equal(0, BattleSceneManager.inst.GameOverCamp); // the winner's uid is mine
		Assert.Equal(170, ThreeWorldModel.inst.integralCount);
		Assert.Equal("Rewards", Label("GameOverView", "ThreeWorld/suit/title"));
		Done();
	}

	[Fact]
	public void Three_worlds_with_its_plays_used_up_gives_the_tip_and_joins_no_queue()
	{
		ThreeWorld("/sgame/single_cross_choice_fight/get_info", Term(null, "sgame/single_cross_choice_fight/get_info").Replace(" 3,", " 5,"));
		Assert.Equal("Fights left: 0", Label("ThreeWorldView", "Content/Num"));
		Press("ThreeWorldView", "Content/MatchBtn");
		Assert.Equal("No fights left today.", Tip());
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame_center/"));
		Done();
	}

	const string TeamWarEnroll = "TwoEnrollView(Clone)/Content/";

	/// <summary>The team server war from the battle panel.</summary>
	static void TeamWar(params string[] routeAndTerm)
	{
		City(5500, routeAndTerm);
		Panel("TeamServerWar");
	}

	[Fact]
	public void Team_server_war_shows_the_servers_and_last_champion_and_refuses_an_empty_team()
	{
		// In sign-up (state 1) the champions page shows last season's champion.
		TeamWar("/sgame/cross_team_fight_port/get_info", Term(null, "sgame/cross_team_fight_port/get_info").Replace(" -1,", " 1,"));
		Assert.True(TestGame.RunUntil(() => Label("TeamServerWarView", TeamWarEnroll + "LastChampion/TeamName") == "Starlight", 300));
		Assert.Equal("S1", Label("TeamServerWarView", TeamWarEnroll + "ServerInfo/ServerListContainer/ServerListItem(Clone)"));
		Press("TeamServerWarView", TeamWarEnroll + "Enroll");
		Press("TeamServerWarView", "SelectRolesView(Clone)/Content/Save");
		Templates("TeamServerWarView", new[] { "SelectRolesView", "TwoEnrollView", "UserTittle" }, "SelectRolesView", "TwoEnrollView");
		Assert.Equal("Place heroes in the team first.", Tip());
		Transform enroll = At<Transform>("TeamServerWarView", "TwoEnrollView(Clone)");
		Assert.Empty(TestGame.ShownOf(enroll, "TeamServerWarHistoryRankView", "TeamServerWarHistoryRankView/widget/ScrollViewBG/ItemPrefab")); // the champions' history and its row: templates
		Press("TeamServerWarView", TeamWarEnroll + "RankButtonSprite");
		Assert.True(TestGame.RunUntil(() => At<Transform>("TeamServerWarView", "TeamServerWarHistoryRankView(Clone)")?.gameObject.activeInHierarchy == true, 120));
		Assert.Empty(TestGame.ShownOf(enroll, "TeamServerWarHistoryRankView"));
		Press("TeamServerWarView", "TeamServerWarHistoryRankView(Clone)/widget/BackButtonSprite");
		Assert.Null(Sent("/sgame/cross_team_fight_port/enrollment"));
		Press("TeamServerWarView", "TwoEnrollView(Clone)/Bottom/Shop");
		Shop("Server War Store", "Forging Ore", "TeamServerWar");
		Done();
	}

	[Fact]
	public void Team_server_war_enrols_three_teams_of_two_before_sign_up()
	{
		// Before sign-up (state Rest) the first-time page enrols.
		TeamWar(SixHeroes());
		Press("TeamServerWarView", "FirstEnrollView(Clone)/Content/Enroll");
		Transform list = null;
		Assert.True(TestGame.RunUntil(() => (list = At<Transform>("TeamServerWarView", "SelectRolesView(Clone)/Content/Roles/Scroll")) != null && list.childCount == 6, 120));
		TestGame.RunUntil(() => false, 60); // the hero list finishes loading
		Func<string, GameObject> hero = sid => list.Cast<Transform>().First(h => ((RoleData)h.GetComponent<FUIButton>().Data).Sid == sid).gameObject; // the list is ordered by power
		UICamera.Click(hero("101")); UICamera.Click(hero("103")); // Arlen and Corvin, both of the front row, in one team
		Assert.Equal("A team's two heroes must stand in different rows.", Tip());
		foreach (string sid in new[] { "102", "103", "104", "105", "106" }) { UICamera.Click(hero(sid)); TestGame.RunUntil(() => false, 10); }
		foreach (string slot in new[] { "0", "1" }) Press("TeamServerWarView", "Teams/0/" + slot + "/Selected/IconRoot/Hero(Clone)/Content/Icon"); // team 1's heroes taken out
		UICamera.Click(hero("102")); UICamera.Click(hero("101")); // and put back the other way round
		Press("TeamServerWarView", "SelectRolesView(Clone)/Content/Save");
		Assert.True(TestGame.RunUntil(() => Label("MessageBoxView", "Content/Content") == "Enrol with these three teams?", 120));
		Press("MessageBoxView", "Content/Btn2");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/cross_team_fight_port/enrollment") != null, 120));
		Assert.Equal("/sgame/cross_team_fight_port/enrollment {array: \"102,101;103,104;105,106\"}", Sent("/sgame/cross_team_fight_port/enrollment"));
		Done();
	}

	[Fact]
	public void Team_server_war_leader_saves_a_member_lineup_in_the_order_picked_and_invites_a_friend()
	{
		// In sign-up with a team I lead (get_info cross_team_fight_team): my row's Modify, then six heroes picked in turn.
		string me = Regex.Match(Term(null, "sgame/cross_team_fight_port/add_team"), "\\{\"10001\".*\\}\\}\\}\\}").Value;
		TeamWar(SixHeroes().Concat(new[] { "/sgame/cross_team_fight_port/get_info",
			"{cross_team_fight_team,[\"S1\"],1,1765500000,1766100000,\"1\",{\"10001\",\"Tester's team\",[" + me + "],1,1,5,0},[],[],\"1\"}" }).ToArray());
		Assert.True(TestGame.RunUntil(() => Label("TeamServerWarView", "MyTeam(Clone)/Content/Teams/Permission/Value") == "Changes by: the leader  Level 5+  Power 0+", 300));
		Assert.Equal("Change", At<FUIButton>("TeamServerWarView", "MyTeam(Clone)/Content/Teams/Players/0/Enabled/Modify").UI_Label.text);
		Press("TeamServerWarView", "MyTeam(Clone)/Content/Teams/Players/0/Enabled/Modify");
		TestGame.RunUntil(() => false, 30);
		Assert.Equal("Cancel", At<FUIButton>("TeamServerWarView", "MyTeam(Clone)/Content/Teams/Players/0/Enabled/Modify").UI_Label.text);
		foreach (string sid in new[] { "103", "106", "101", "102", "104", "105" })
		{
			UICamera.Click(BaseView.showViewDic["TeamServerWarView"].GetComponentsInChildren<CommonHeroTeamItem>().First(h => h.Data.Sid == sid).gameObject);
			TestGame.RunUntil(() => false, 30);
		}
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/cross_team_fight_port/update_arrays") != null, 120));
		Assert.Equal("/sgame/cross_team_fight_port/update_arrays {uid: \"10001\", array: \"103,106;101,102;104,105\"}", Sent("/sgame/cross_team_fight_port/update_arrays"));
		Templates("TeamServerWarView", new[] { "HeroRoleItem", "MyTeam/HeroTeamItem/hero/starPrefab", "Content/ChildViewRoot/MyTeam(Clone)/HeroTeamItem/hero/starPrefab" }, "HeroRoleItem", "starPrefab"); // my row's heroes and their stars
		// The invite panel opens on its friend tab, listing the players get_please type 1 names.
		Press("TeamServerWarView", "MyTeam(Clone)/Content/InviteBtn");
		Press("TeamServerWarView", "InviteView(Clone)/Views/0/Root/1/Btn");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/cross_team_fight_port/please_role") != null, 120));
		Assert.Equal("/sgame/cross_team_fight_port/please_role {uid: \"20023\", type: 0}", Sent("/sgame/cross_team_fight_port/please_role"));
		Templates("TeamServerWarView", new[] { "MyTeam", "Content/ChildViewRoot/MyTeam(Clone)/InviteView" }, "MyTeam", "InviteView");
		Done();
	}

	[Fact]
	public void Team_server_war_lobby_folds_its_chat_then_creates_and_quick_joins_then_replays_a_group_fight()
	{
		// Signed up without a team (get_info cross_team_fight_recommend): the lobby.
		TeamWar("/sgame/cross_team_fight_port/get_info", "{cross_team_fight_recommend,[\"S1\"],1,1765500000,1766100000,\"1\",[],[]}");
		foreach (int height in new[] { 600, 120 })
		{
			Press("TeamServerWarView", "ChatContent/Arrows");
			Assert.True(TestGame.RunUntil(() => At<UISprite>("TeamServerWarView", "ChatContent/Bg").height == height, 120));
		}
		Press("TeamServerWarView", "Bottom/CreateTeam");
		Assert.Empty(TestGame.ShownOf(At<Transform>("TeamServerWarView", "TeamLobby(Clone)"), "TeamCreate", "BeInvite", "Peek", "Peek/Hero")); // the create's, invites' and member peek's templates: their buttons show copies
		Press("TeamServerWarView", "TeamCreate(Clone)/Content/Cancel");
		Press("TeamServerWarView", "Bottom/FastJoinTeam");
		Press("MessageBoxView", "Content/Btn2");
		Assert.True(TestGame.RunUntil(() => Label("TeamServerWarView", "MyTeam(Clone)/Top/TeamName") == "Starfall", 300));
		Assert.Equal("/sgame/cross_team_fight_port/add_team {uid: \"0\", type: 0}", Sent("/sgame/cross_team_fight_port/add_team"));
		// The group fights begin (pushed cross_team_state; get_info cross_team_fight_begin: Starfall with a third player, Vela): a record's
		// replay (get_log bettleuid 601, Aster in each side's first lineup) loads with both sides' heroes, hers among them, and plays
		// to its row's result (Starfall 2:1 Tester's team): Starfall, my team, on the left, wins two of the three companies
		string team = Regex.Match(Term(null, "sgame/cross_team_fight_port/add_team"), "\\{\"20021\",\"Starfall\",\\s*\\[.*\\}\\}\\}\\}", RegexOptions.Singleline).Value;
		TestGame.Reply(TestGame.Server.ReplyDir, "/sgame/cross_team_fight_port/get_info", "{cross_team_fight_begin,[\"S1\"],4,1765500000,1766100000,\"1\"," + team + ","
			+ Regex.Match(team, "\\{\"20021\",\"102\".*?\\}\\}\\}\\}", RegexOptions.Singleline).Value.Replace("20021", "20022").Replace("Orin", "Vela") + "],1,1,5,0},{1,{\"20022\",\"Nova\",\"S2\",[]},1765600000},0,1,0,100,[],1}");
		TestGame.Reply(TestGame.Server.ReplyDir, "/sgame/cross_team_fight_port/get_log.bettleuid=601", Term(null, "sgame/cross_team_fight_port/get_log.bettleuid=601").Replace("[[{0,\"102\",", "[[{0,\"1000\",").Replace("[[{0,\"101\",", "[[{0,\"1000\","));
		TestGame.Server.Push("cross_team_state", "ok");
		TestGame.Click("TeamServerWarView", "awardBtn"); // the group awards open on their points tab, its mark lit alone
		Assert.True(TestGame.RunUntil(() => At<Transform>("TeamServerWarView", "TeamServerWarGroupAwardView(Clone)/Content/tab/pointAward/selectBg")?.gameObject.activeSelf == true, 120));
		Assert.False(At<Transform>("TeamServerWarView", "TeamServerWarGroupAwardView(Clone)/Content/tab/levelAward/selectBg").gameObject.activeSelf);
		Press("TeamServerWarView", "TeamServerWarGroupAwardView(Clone)/Content/closeBtn"); // then the page's record button takes a tap
		Assert.True(TestGame.RunUntil(() => At<Transform>("TeamServerWarView", "TeamServerWarGroupAwardView(Clone)") == null, 60));
		Templates("TeamServerWarView", new[] { "TeamLobby", "TeamServerWarGroupFightView" }, "TeamServerWarGroupFightView");
		Press("TeamServerWarView", "btnRoot/grid/recordBtn");
		Press("TeamServerWarView", "scroll/1/recordBtn");
		Assert.True(TestGame.RunUntil(() => At<Transform>("TeamFightLoadingView", "TeamServerLoadingInfo/Enemy/Grid1")?.childCount > 0, 600));
		foreach (string side in new[] { "Owner", "Enemy" })
			Assert.Equal("1000", At<Transform>("TeamFightLoadingView", "TeamServerLoadingInfo/" + side + "/Grid1").GetChild(0).name);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 240));
		Assert.Equal(new[] { true, false }, new[] { At<Transform>("GameOverView", "LogPanel/win").gameObject.activeSelf, At<Transform>("GameOverView", "LogPanel/fail").gameObject.activeSelf });
		Assert.Equal("Score 2:1", Label("GameOverView", "LogPanel/TeamServerWar/Score")); // the companies won by Starfall's lineups, of three
		Done();
	}

	[Fact]
	public void Team_server_war_help_on_the_first_sign_up_page_gives_the_war_rules()
	{
		// Before sign-up, with no team (the first-time page): the help is TeamServerWarHelpCfg's, not the group fights' rules
		TeamWar();
		Assert.True(TestGame.RunUntil(() => At<Transform>("TeamServerWarView", "FirstEnrollView(Clone)") != null, 300));
		Press("TeamServerWarView", "CommonContent/Top/Help");
		Assert.True(TestGame.Reads("Form a team with other players and sign up with three lineups of two heroes."));
		Done();
	}

	[Fact]
	public void Team_server_war_group_fight_shows_the_empty_slots_of_an_opponent_short_of_players()
	{
		// In the group fights (get_info cross_team_fight_begin): my team Starfall, with Vela its third player, against Nova, whose one player is Lyra
		string team = Regex.Match(Term(null, "sgame/cross_team_fight_port/add_team"), "\\{\"20021\",\"Starfall\",\\s*\\[.*\\}\\}\\}\\}", RegexOptions.Singleline).Value;
		string player = Regex.Match(team, "\\{\"20021\",\"102\".*?\\}\\}\\}\\}", RegexOptions.Singleline).Value;
		TeamWar("/sgame/cross_team_fight_port/get_info", "{cross_team_fight_begin,[\"S1\"],4,1765500000,1766100000,\"1\"," + team + "," + player.Replace("20021", "20022").Replace("Orin", "Vela")
			+ "],1,1,5,0},{1,{\"20023\",\"Nova\",\"S2\",[" + player.Replace("20021", "20023").Replace("Orin", "Lyra") + "]},1765600000},0,1,0,100,[],1}");
		Assert.True(TestGame.RunUntil(() => Label("TeamServerWarView", "battle/right/uiPos/pos1/name") == "Lyra", 300));
		Assert.Equal(new[] { false, true, true }, new[] { "1", "2", "3" }.Select(n => At<Transform>("TeamServerWarView", "battle/right/uiPos/pos" + n + "/noRole").gameObject.activeSelf)); // her slot, then the two empty ones marked
		Done();
	}

	/// <summary>Each panel opened by its button on the team war page, then closed: its close, and the page's next button, take taps at once.</summary>
	static void ClosesBack(params string[] buttonAndPanel)
	{
		for (int i = 0; i < buttonAndPanel.Length; i += 2)
		{
			TestGame.Click("TeamServerWarView", buttonAndPanel[i]);
			Press("TeamServerWarView", buttonAndPanel[i + 1] + "(Clone)/Content/closeBtn");
			Assert.True(TestGame.RunUntil(() => At<Transform>("TeamServerWarView", buttonAndPanel[i + 1] + "(Clone)") == null, 60));
		}
	}

	[Fact]
	public void Team_server_war_finals_award_and_support_record_panels_close_back_to_their_page()
	{
		// The finals before they begin (get_info cross_team_fight_finals): Starfall, whom I backed, against Nova; its support button opens my support record
		TeamWar("/sgame/cross_team_fight_port/get_info", "{cross_team_fight_finals,9,1766000000,1766100000,\"1\",[{{\"20021\",\"Starfall\",\"S1\",[],500,0},{\"20022\",\"Nova\",\"S2\",[],400,0},\"701\",\"1\"}],1,[{\"20021\"}],[],{}}");
		ClosesBack("awardBtn", "TeamServerWarFinalAwardView", "guessBtn", "TeamServerWarSupportRecordView", "supportBtn", "TeamServerWarSupportRecordView");
		TestGame.Click("TeamServerWarView", "awardBtn");
		Assert.True(TestGame.RunUntil(() => At<Transform>("TeamServerWarView", "TeamServerWarFinalAwardView(Clone)") != null, 60));
		Templates("TeamServerWarView", new[] { "TeamServerWarFinalFightView", "CommonItem" }, "TeamServerWarFinalFightView");
		Done();
	}

	[Fact]
	public void Team_server_war_finals_support_opens_the_guess_with_one_entry_a_side()
	{
		// The finals before they begin, no team backed yet: the match's support fetches the odds (get_odds 1500, 2500) and opens the guess
		TeamWar("/sgame/cross_team_fight_port/get_info", "{cross_team_fight_finals,9,1766000000,1766100000,\"1\",[{{\"20021\",\"Starfall\",\"S1\",[],500,0},{\"20022\",\"Nova\",\"S2\",[],400,0},\"701\",\"1\"}],1,[],[],{}}");
		Press("TeamServerWarView", "grid/item(Clone)/supportBtn");
		Transform guess = null;
		Assert.True(TestGame.RunUntil(() => (guess = At<Transform>("TeamServerWarView", "TeamServerWarGuessView(Clone)/Content")) != null && guess.Find("right").childCount > 0, 120));
		TestGame.RunUntil(() => false, 10);
		Assert.Equal(new[] { 1, 1 }, new[] { guess.Find("left").childCount, guess.Find("right").childCount }); // one odds panel a side
		Done();
	}

	static string RealTimePvp(params string[] routeAndTerm)
	{
		string replies = City(5500, routeAndTerm);
		Panel("GalaxyRTPVP");
		Assert.True(TestGame.RunUntil(() => Label("GalaxyRTPVPView", "Content/Play/Name") == "One on one", 300));
		return replies;
	}

	[Fact]
	public void Galaxy_real_time_pvp_matches_with_the_last_team_and_shows_the_opponent_found()
	{
		RealTimePvp("/sgame/role/get_user", Term(null, "sgame/role/get_user").Replace(" 1200,", " 5500,").Replace("{1001,5}", "{1001,5},{15101,1}"));
		Assert.Equal("Fights left: 2/5", Label("GalaxyRTPVPView", "Content/Num"));
		Templates("GalaxyRTPVPView", new[] { "Res" }, "Res"); // the title bar's template
		Press("GalaxyRTPVPView", "Content/Lottery"); // the duel wheel, with one Duel Chest (GalaxyRTPVPConfig row 5) owned
		PressIn<GalaxyRTPVPLotteryView>("Content/beginBtn");
		Assert.Empty(TestGame.ShownOf(UnityEngine.Object.FindObjectOfType<GalaxyRTPVPLotteryView>(), "Rule")); // the rules' template (its help button shows a copy)
		Func<string[]> awards = () => UnityEngine.Object.FindObjectOfType<CommonGetAwardView>()?.GetComponentsInChildren<UILabel>(true).Where(l => l.name == "num").Select(l => l.text).ToArray();
		Assert.True(TestGame.RunUntil(() => awards()?.Length > 0, 600)); // the wheel stops on the slot of the chest's awards (row 3) and shows them
		Assert.Equal(new[] { "20" }, awards());
		Assert.Null(BagModel.inst.GetItemBySid("15101"));
		PressIn<GalaxyRTPVPLotteryView>("Content/beginBtn");
		Assert.Equal("No chests to open.", Tip());
		PressIn<GalaxyRTPVPLotteryView>("Content/closeBtn");
		Press("GalaxyRTPVPView", "Content/Manifesto");
		Assert.True(TestGame.RunUntil(() => Label<GalaxyRTPVPManifestoView>("Content/hint") == "Hold the button to record a battle cry.", 120));
		PressIn<GalaxyRTPVPManifestoView>("Content/closeBtn");
		Press("GalaxyRTPVPView", "Content/Rank"); // the ranking: my place, the list's second row
		Assert.True(TestGame.RunUntil(() => Label<GalaxyRTPVPRankView>("Content/Rank/Val") is string val && val != "", 120));
		Assert.Equal("[a2642e]2[-]", Label<GalaxyRTPVPRankView>("Content/Rank/Val"));
		Press("GalaxyRTPVPView", "Content/GardeHelp"); // the grades' help: GalaxyRTPVPHelpConfig's weekly rules and rank awards, then the season's
		Assert.True(TestGame.Reads("You have 5 fights a day; a win gains points, a loss or a fight given up loses them."));
		Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectsOfType<PTPVPWeek>().Length == 3));
		PressIn<RTPVPHelpWidget>("Content/tab/over");
		Assert.True(TestGame.Reads("Points raise your grade; each grade gives its season rewards by mail when the season ends."));
		PressIn<RTPVPHelpWidget>("Content/exitBtn");
		// My 350 points' progress: 250 short of Silver I (GalaxyRTPVPGradeConfig 5, from 600), the bar at 350 of 600
		GalaxyRTPVPGradeInfoView info = UnityEngine.Object.FindObjectOfType<GalaxyRTPVPGradeInfoView>();
		Assert.Equal(("250 points to the next grade", "Silver I"), (Label<GalaxyRTPVPGradeInfoView>("Content/NextIntegral"), Label<GalaxyRTPVPGradeInfoView>("Content/NextIntegral/grade")));
		FUIProgress bar = info.transform.Find("Content/Integral/Val").GetComponent<FUIProgress>();
		Assert.Equal((350d, 600d, true, false), (bar.Value, bar.MaxValue, bar.gameObject.activeSelf, info.transform.Find("Content/MaxIntegral").gameObject.activeSelf));
		PressIn<GalaxyRTPVPGradeInfoView>("Content/ques"); // the grades, my 350 points' Bronze II lit
		Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectOfType<GalaxyRTPVPGradeHelpView>()?.GetComponentsInChildren<UILabel>().Where(l => l.transform.parent.name == "GradeLv(Clone)")
			.Select(l => l.text).SequenceEqual(new[] { "[5F330D]Bronze I[-]", "[9B1212]Bronze II[-]" }) == true, 120));
		PressIn<GalaxyRTPVPGradeHelpView>("Content/closeBtn");
		Press("GalaxyRTPVPView", "Content/Match");
		const string pvp = "Content/PVP/";
		Assert.True(TestGame.RunUntil(() => Label<GalaxyRTPVPMatchOpponentView>(pvp + "Owner/Info/Name") == "Tester", 300));
		Assert.NotNull(Sent("/sgame/single_cross_pvp/fight_return"));
		Assert.Contains("type: 2", Sent("/sgame_center/center_login/login"));
		Assert.NotNull(Sent("/sgame/single_cross_pvp/join_queue"));
		TestGame.Server.Push("single_cross_pvp_msg_match", "{\"2\",{\"9002\",\"Duelist\",\"101\",5500,120,\"S3\",[],\"\"}}");
		Assert.True(TestGame.RunUntil(() => Label<GalaxyRTPVPMatchOpponentView>(pvp + "Opponent/Info/Name") == "Duelist", 300));
		Assert.Equal("S3", Label<GalaxyRTPVPMatchOpponentView>(pvp + "Opponent/Info/Server"));
		TestGame.Server.Push("single_cross_pvp_msg_match", "{\"0\",\"2\"}"); // then a computer player: GalaxyRTPVPNPCConfig 2's heroes, a team each
		Assert.True(TestGame.RunUntil(() => GalaxyRTPVPModel.Inst.CurrentOpponen.IsNpc, 300));
		Assert.Equal(new[] { "104", "105", "101" }, GalaxyRTPVPModel.Inst.CurrentOpponen.Teams.Select(t => t.Single().id));
		Done();
	}

	[Fact]
	public void Galaxy_real_time_pvp_fight_plays_to_its_result()
	{
		// My last team and the opponent's have Aster (hero 1000) in their third place
		RealTimePvp("/sgame/hero/get_hero_info", Term(null, "sgame/hero/get_hero_info").Replace("}}}", "},\n{\"1000\",5,0" + HeroTests.Hero + "}}"),
			"/sgame/single_cross_pvp/get_info", Term(null, "sgame/single_cross_pvp/get_info").Replace("\"103\"]", "\"1000\"]")); // the catch-up skips to frame 150 (see the three worlds fight)
		Press("GalaxyRTPVPView", "Content/Match");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/single_cross_pvp/join_queue") != null, 300)); // fight_return now settles the fight
		TestGame.Server.Push("single_cross_pvp_msg_match", "{\"2\",{\"9002\",\"Duelist\",\"101\",5500,120,\"S3\",[{\"101\",5,0,0},{\"102\",5,0,0},{\"1000\",5,0,0}],\"\"}}");
		TestGame.RunUntil(() => false, 60);
		const string round = "{36200,7,[{\"h101\",\"101\",5,0,0,\"\"}],[[{\"e101\",\"101\",1,0,0,\"\"}]]}";
		TestGame.Server.Push("single_cross_pvp_msg_fight", "{\"10001\",{" + round + "," + round + "," + round + "}}");
		StartedWhileLoading("single_cross_pvp_msg_start");
		// The loading screen shows both teams' heroes, hers among them
		foreach (string side in new[] { "Owner", "Enemy" })
			Assert.Equal(new[] { "101", "102", "1000" }, At<Transform>("TeamFightLoadingView", "Content/LoadingInfo/" + side + "/Grid").Cast<Transform>().Select(h => h.name));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GalaxyRTPVPBattleView"), 600));
		// Arlen's skill button: his one skill besides the attack and the super skill, with its uses (BattlePVPNetSkillConfig 101002)
		CommonSkillCircleView skill = null;
		Assert.True(TestGame.RunUntil(() => (skill = At<Transform>("GalaxyRTPVPBattleView", "Content/Skills/SkillOne")?.GetComponentInChildren<CommonSkillCircleView>()) != null, 600));
		Assert.Equal("3", skill.transform.Find("UseCount").GetComponent<UILabel>().text);
		Assert.Null(At<Transform>("GalaxyRTPVPBattleView", "Content/Skills/SkillTwo").GetComponentInChildren<CommonSkillCircleView>());
		Assert.True(TestGame.RunUntil(() => Sent("/sgame_center/single_cross_pvp/over") != null, 600));
		TestGame.Server.Push("single_cross_pvp_msg_over", "{{\"10001\",100},{\"9002\",0}}");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Equal(370, GalaxyRTPVPModel.Inst.UserInfoData.MyIntegral);
		Done();
	}

	/// <summary>In the fight, the two HP bars fall from full to the HP each side has left.</summary>
	[Fact]
	public void Galaxy_real_time_pvp_fight_hp_bars_show_the_damage_taken()
	{
		RealTimePvp("/sgame_center/single_cross_pvp/get_fight_cmd", "{10,[]}");
		Press("GalaxyRTPVPView", "Content/Match");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/single_cross_pvp/join_queue") != null, 300));
		TestGame.Server.Push("single_cross_pvp_msg_match", "{\"2\",{\"9002\",\"Duelist\",\"101\",5500,120,\"S3\",[{\"101\",5,0,0},{\"102\",5,0,0},{\"103\",5,0,0}],\"\"}}");
		TestGame.RunUntil(() => false, 60);
		const string round = "{36200,7,[{\"h101\",\"101\",5,0,0,\"\"}],[[{\"e101\",\"101\",5,0,0,\"\"}]]}";
		TestGame.Server.Push("single_cross_pvp_msg_fight", "{\"10001\",{" + round + "," + round + "," + round + "}}");
		StartedWhileLoading("single_cross_pvp_msg_start");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GalaxyRTPVPBattleView"), 600));
		FUIProgress mine = At<FUIProgress>("GalaxyRTPVPBattleView", "Content/my/progress"), theirs = At<FUIProgress>("GalaxyRTPVPBattleView", "Content/opponent/progress");
		Func<int, long> hp = camp => BattleSceneManager.inst.Scene.RolesDic[camp].Values.Sum(r => r.Data[BattleSystem.BattleRoleDef.eRoleProp.HP]);
		Assert.True(TestGame.RunUntil(() => hp(0) < mine.MaxValue && hp(1) < theirs.MaxValue, 600)); // both sides hit by the catch-up's frame 10, where the fight waits
		Assert.True(TestGame.RunUntil(() => mine.Value == hp(0) && theirs.Value == hp(1), 60), mine.Value + "/" + mine.MaxValue + ", " + theirs.Value + "/" + theirs.MaxValue); // the bars at the HP left
		Done();
	}

	/// <summary>A fight left unsettled is settled before the next match: its awards shown, claimed by Get in the award popup.</summary>
	[Fact]
	public void Galaxy_real_time_pvp_unsettled_fight_shows_its_awards_before_the_match()
	{
		RealTimePvp("/sgame/single_cross_pvp/fight_return", "{1,[{rmb,50}],370,4}");
		Press("GalaxyRTPVPView", "Content/Match");
		GalaxyRTPVPErrorBattleView error = null;
		Assert.True(TestGame.RunUntil(() => (error = UnityEngine.Object.FindObjectOfType<GalaxyRTPVPErrorBattleView>()) != null, 120));
		PressIn<GalaxyRTPVPErrorBattleView>("Content/Get");
		Assert.True(TestGame.RunUntil(() => error.GetComponentInChildren<CommonGetAwardView>() != null, 120));
		Assert.Equal((false, true), (error.transform.Find("Award").gameObject.activeSelf, error.GetComponentInChildren<CommonGetAwardView>().gameObject.activeInHierarchy)); // the popup's template at rest, its copy shown
		Done();
	}

	[Fact]
	public void Galaxy_real_time_pvp_without_a_team_asks_for_one_and_joins_no_queue()
	{
		RealTimePvp("/sgame/single_cross_pvp/get_info", Term(null, "sgame/single_cross_pvp/get_info").Replace("[\"101\",\"102\",\"103\"]", "[]"));
		Press("GalaxyRTPVPView", "Content/Match");
		Assert.Equal("Set your team first.", Tip());
		Assert.Null(Sent("/sgame/single_cross_pvp/join_queue"));
		Press("GalaxyRTPVPView", "Content/Store");
		Shop("Live Arena Store", "Rebirth Stone", "GalaxyRTPVPCoin");
		Done();
	}

	[Fact]
	public void Relic_sets_its_two_teams_after_an_empty_one_is_refused_and_logs_in_to_its_center()
	{
		City(5500, "/sgame/cross_battle_port/get_info", "{{\"2\",1765500000,1766100000,\"127.0.0.1\",18802},0}"); // play mode 2: keepers only (RoleConfig types[3] 2 or 3)
		Panel("Relic");
		const string signUp = "SignUpView(Clone)/", team = signUp + "CommonChooseTeam(Clone)/Content/";
		Assert.True(TestGame.RunUntil(() => Label("RelicView", signUp + "PlayModeTitle") == "Keepers", 300));
		// At rest the sign-up stands alone: not the lobby beside it, nor the mode info that its button shows while held.
		Assert.Empty(new[] { "LobbyView", "UserTitle", "Content/Widgets/" + signUp + "PlayModeInfo" }.Where(p => BaseView.showViewDic["RelicView"].transform.Find(p).gameObject.activeInHierarchy));
		Press("RelicView", signUp + "Btn");
		Press("RelicView", team + "Save");
		Assert.Equal("Every team needs at least one hero.", Tip());
		PickHeroes("RelicView", team, "One/1", "One/2", "Two/3");
		Press("RelicView", team + "Save");
		Press("RelicView", "RechargeConfirmWidget(Clone)/Content/Btn");
		Assert.True(TestGame.RunUntil(() => Label("MessageBoxView", "Content/Content") == "Some teams are not full. Save them anyway?", 120));
		Press("MessageBoxView", "Content/Btn2");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame_center/center_cross_battle/get_player_info") != null, 300));
		Assert.Contains("array_one: \"104,102\", array_two: \"105\"", Sent("/sgame/cross_battle_port/create_team")); // from the keepers 104, 102, 105, listed by power
		Assert.Contains("type: 8", Sent("/sgame_center/center_login/login"));
		Assert.True(TestGame.RunUntil(() => RelicModel.Inst.TeamData[1]?.Roles[0].HeroSid == "102", 120));
		Done();
	}

	[Fact]
	public void Relic_center_push_is_handled_once_with_the_game_and_center_servers_both_connected()
	{
		City(5500, "/sgame/cross_battle_port/get_info", "{{\"1\",1765500000,1766100000,\"127.0.0.1\",18802},2}"); // teams set: the center at once
		Panel("Relic");
		const string info = "/sgame_center/center_cross_battle/get_player_info";
		Assert.True(TestGame.RunUntil(() => Sent(info) != null, 300));
		Assert.True(TestGame.RunUntil(() => ConnectManager.manager().getConnectStatus("127.0.0.1", gs::GameServer.BattlePort) == ConnectManager.STATUS_OPEN, 300));
		TestGame.RunUntil(() => false, 60);
		int asked = TestGame.Server.Requests.Count(q => q.StartsWith(info));
		TestGame.Server.Push("cross_battle_msg", "0"); // the battle log changed: the code asks for the center's info again
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Count(q => q.StartsWith(info)) > asked, 300));
		TestGame.RunUntil(() => false, 120);
		Assert.Equal(asked + 1, TestGame.Server.Requests.Count(q => q.StartsWith(info)));
		TestGame.Server.Push("cross_battle_msg", "1"); // a keeper of mine was beaten: the tip (FeedBackCmdConfig center_cross_batlte_not_rank)
		Assert.Equal("Your point was taken by another player.", Tip());
		Press("RelicView", "LobbyView(Clone)/BottomBtns/Shop");
		Shop("Relic Store", "Potion Shard", "Relic");
		Done();
	}

	[Fact]
	public void Relic_battle_log_pays_a_point_of_the_outer_ring_at_that_ring_s_rate()
	{
		City(5500, "/sgame/cross_battle_port/get_info", "{{\"1\",1765500000,1766100000,\"127.0.0.1\",18802},2}", // teams set: the lobby
			"/sgame_center/center_cross_battle/get_battle_res_log", "[{\"npc\",2,\"Keeper\",\"30\",\"6000\",7200,1765592800}]"); // point 6000: RelicPointCfg's last tier, 5001 (100 an hour)
		Panel("Relic");
		Press("RelicView", "LobbyView(Clone)/BottomBtns/BattleLog");
		Assert.True(TestGame.RunUntil(() => Label("RelicView", "AwardItem(Clone)/Label") == "200", 300));
		Done();
	}

	[Fact]
	public void Relic_loot_from_a_room_swaps_the_team_the_ring_allows_and_is_fought_to_its_awards()
	{
		City(5500, "/sgame/cross_battle_port/get_info", "{{\"1\",1765500000,1766100000,\"127.0.0.1\",18802},2}", // teams set: the lobby
			"/sgame_center/center_cross_battle/fight", "{0,{{37100,7,[{\"h101\",\"101\",5,0,0,\"\"}],[[{\"e105\",\"105\",45,0,0,\"\"}]]}}}"); // a level-45 healer: lost on time
		Panel("Relic");
		Transform ring = null;
		Assert.True(TestGame.RunUntil(() => (ring = At<Transform>("RelicView", "LobbyView(Clone)/Rooms/3")) != null && !TestGame.NetMask(), 300)); // the inner ring, points 1-50
		Templates("RelicView", new[] { "PlayMode" }, "PlayMode");
		UICamera.Click(ring.gameObject);
		Transform point = null;
		Assert.True(TestGame.RunUntil(() => (point = At<Transform>("RelicView", "RoomView(Clone)/Points/Root/1/1")) != null && !TestGame.NetMask(), 300));
		Assert.Equal(new[] { "4", "Raider" }, new[] { "Num", "Name" }.Select(l => point.Find(l).GetComponent<UILabel>().text));
		Templates("RelicView", new[] { "RoomView", "WorkAward" }, "RoomView", "WorkAward");
		Templates("RelicView", new[] { "GetAwards" }); // a team's work award popup's template: its claim shows a copy
		UICamera.Click(point.gameObject);
		Press("RelicView", "PointInfo(Clone)/Content/UserInfo/Btn");
		Press("RelicView", "GuardInfo(Clone)/Teams/0/Attack");
		Assert.True(TestGame.RunUntil(() => Label("MessageBoxView", "Content/Content") == "Your other team is in this room already (point 2). Swap teams?", 120));
		long gold = UserInfoModel.inst.Gold;
		Press("MessageBoxView", "Content/Btn2");
		int shows = 0;
		GlobalEvent.add(eEventName.GameOverShow, a => shows++);
		float panel = 0; // the time-out panel's time on the battle screen before the result (its 2 s)
		System.Func<bool> result = () => (panel += BaseView.getView<BattleView>()?.GetComponentInChildren<GameOverOnTimeView>() != null ? Time.deltaTime : 0) >= 0 && TestGame.Shown("GameOverView");
		Assert.True(TestGame.RunUntil(result, 30 * 120) && panel > 1.9f);
		Assert.NotNull(Sent("/sgame/cross_battle_port/exchange_team"));
		Assert.Contains("index: 2, type: 3, rank: 4, name: \"Raider\"", Sent("/sgame_center/center_cross_battle/fight")); // the swapped team attacks
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.Gold == gold + 500, 120)); // the loot's awards
		// Its replay pressed at once: the same panel, then the result; Next leads back to the relic screen, each result shown once.
		string log = TestGame.Logged(() =>
		{
			TestGame.Click("GameOverView", "video");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleBackView") && !TestGame.Shown("GameOverView"), 600));
			panel = 0;
			Assert.True(TestGame.RunUntil(result, 30 * 120) && panel > 1.9f);
			TestGame.Click("GameOverView", "next");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("RelicView") && !TestGame.Shown("GameOverView"), 600));
			TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 90);
		});
		Assert.False(TestGame.Shown("GameOverView"));
		Assert.Equal(2, shows);
		Assert.DoesNotContain("Exception", log);
		// Fought again with the loot refused: the result after the panel all the same, Next back to the relic.
		TestGame.Reply(TestGame.Server.ReplyDir, "/sgame/cross_battle_port/fight_award", "fail");
		Assert.True(TestGame.RunUntil(() => (point = At<Transform>("RelicView", "RoomView(Clone)/Points/Root/1/1")) != null && !TestGame.NetMask(), 300));
		UICamera.Click(point.gameObject);
		Press("RelicView", "PointInfo(Clone)/Content/UserInfo/Btn");
		Press("RelicView", "GuardInfo(Clone)/Teams/0/Attack");
		Press("MessageBoxView", "Content/Btn2");
		panel = 0;
		Assert.True(TestGame.RunUntil(result, 30 * 120) && panel > 1.9f);
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RelicView") && !TestGame.Shown("GameOverView"), 600));
		Done();
	}

	[Fact]
	public void Crystal_battle_enters_with_three_teams_after_an_empty_one_is_refused()
	{
		City(5500, "/sgame/cross_crystal_battle_port/get_info", "{\"notinto\",1,4,1765500000,1766100000,[\"S1\",\"S2\"],120,\"35\","
			+ "[{\"g1\",2,\"Knights\",1,1500,12,300,\"S1\"},{\"g2\",3,\"Ravens\",2,2500,15,420,\"S2\"}]}");
		Panel("CrystalBattle");
		Assert.True(TestGame.RunUntil(() => Label("CrystalSignView", "Content/Time") == "The crystal battle is on: enter with your teams.", 300));
		Assert.Equal(new[] { "Knights", "Ravens" }, BaseView.showViewDic["CrystalSignView"].GetComponentsInChildren<UILabel>(true)
			.Where(l => l.name == "ArmyName" && l.transform.parent.name == "ResultItem(Clone)").Select(l => l.text));
		Templates("CrystalSignView", new[] { "Content/MatchResult/ResultItem" }); // the results' row template: the code shows its copies
		Press("CrystalSignView", "Content/BtnContainer/Detailsbtn"); // the signed-up guilds: a row's members and emblem under their titles
		Assert.True(TestGame.RunUntil(() => Label("CrystalSignView", "GetApply(Clone)/Content/scrollrect/ScrollView/1/2") == "12", 120));
		Templates("CrystalSignView", new[] { "GetApply" }, "GetApply");
		Assert.Equal(new[] { "Members", "Emblem" }, new[] { Label("CrystalSignView", "GetApply(Clone)/Content/title2/2"), Label("CrystalSignView", "GetApply(Clone)/Content/title2/3") });
		Press("CrystalSignView", "GetApply(Clone)/Content/exitBtn");
		Press("CrystalSignView", "Content/JoinBtn");
		const string team = "CommonChooseTeam(Clone)/Content/";
		Press("CrystalSignView", team + "Save");
		Assert.Equal("Every team needs at least one hero.", Tip());
		TestGame.RunUntil(() => false, 60); // the hero list finishes loading
		foreach (string hero in new[] { "1", "2", "3" })
		{
			Press("CrystalSignView", team + "role_content/Container/list/" + hero + "/hero");
			TestGame.RunUntil(() => false, 30);
			Press("CrystalSignView", team + "Save");
			TestGame.RunUntil(() => false, 30);
		}
		Assert.True(TestGame.RunUntil(() => Label("MessageBoxView", "Content/Content") == "Enter the crystal battle with these teams?", 120));
		Press("MessageBoxView", "Content/Btn2");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame_center/center_login/login") != null, 300));
		Assert.Matches("array: \"\\d+;\\d+;\\d+;\"", Sent("/sgame/cross_crystal_battle_port/into_battle"));
		Assert.Contains("type: 14", Sent("/sgame_center/center_login/login"));
		Done();
	}

	/// <summary>A guild chief in the sign-up phase (get_info "notenrollment") signs the guild up with a member chosen as its
	/// commander; the button then stays disabled and the time line reads signed up.</summary>
	[Fact]
	public void Crystal_battle_guild_signs_up_with_a_chosen_commander()
	{
		string replies = GuildTests.Member();
		TestGame.Reply(replies, "/sgame/cross_crystal_battle_port/get_info", "{\"notenrollment\",1,1,1765500000,1766100000,[\"S1\",\"S2\"],120,\"35\"}");
		EquipmentTests.MainCity(replies);
		Panel("CrystalBattle");
		Press("CrystalSignView", "Content/SiginUpBtn");
		const string commander = "CsCommanderView(Clone)/Content/";
		Press("CrystalSignView", commander + "SignUpBtn");
		Assert.Equal("No commander is set.", Tip());
		Press("CrystalSignView", commander + "Scroll/2/Nominate"); // Ayla, listed after the chief
		Press("CrystalSignView", commander + "SignUpBtn");
		Assert.True(TestGame.RunUntil(() => Label("CrystalSignView", "Content/Time") == "Signed up. Sign-up ends 12/18 23:20", 120));
		Assert.Equal("/sgame/cross_crystal_battle_port/enrollment {command: \"10002\"}", Sent("/sgame/cross_crystal_battle_port/enrollment"));
		Templates("CrystalSignView", new[] { "CsCommanderView" });
		Assert.False(At<FUIButton>("CrystalSignView", "Content/SiginUpBtn").isEnabled);
		Done();
	}

	/// <summary>The awards panel of a guild with 1500 honor (the Intermediate tier of CrystalRankRewardConfig) lists that tier's
	/// rank rewards; in the war state (4) of cycle 1 of a 4-cycle season (CrystalEndTimeConfig) the season tab ends with the
	/// payout date: start 1765500000 + the war's 14400 s + 3 more cycles of 208800 s = 2025/12/19.</summary>
	[Fact]
	public void Crystal_battle_awards_list_the_guild_tier_s_rank_rewards_and_the_season_s_payout_date()
	{
		City(5500, "/sgame/cross_crystal_battle_port/get_info", "{\"notinto\",1,4,1765500000,1766100000,[\"S1\",\"S2\"],1500,\"35\",[]}");
		Panel("CrystalBattle");
		Press("CrystalSignView", "Content/BtnContainer/AwardBtn");
		const string award = "CrystalRewardView(Clone)/Content/";
		Assert.True(TestGame.RunUntil(() => Label("CrystalSignView", award + "RankRewardContent/TitleDesc") == "Tier: Intermediate", 120));
		Func<int, string> first = place => Label("CrystalSignView", award + "RankRewardContent/ScrollRoot/ScrollView/" + place + "/ScrollRect/Offset/CommonItem(Clone)/Resource/icon/num");
		Assert.True(TestGame.RunUntil(() => first(3) != null, 60));
		Assert.Equal(new[] { "120", "80", "40" }, new[] { 1, 2, 3 }.Select(first)); // each place's first award
		string[] rows = { "CrystalRewardView/Content/TempTips", "Content/Widgets/" + award + "SeasonRewardContent/TempSeasonRewardItem", "Content/Widgets/" + award + "HurtRewardContent/TempHurtRewardItem",
			"Content/Widgets/CrystalRewardView(Clone)/RankLevelExplainView/Content/TempRankRewardItem", "Content/Widgets/CrystalRewardView(Clone)/RankLevelExplainView/Content/TempTips" }; // the tips' and rows' templates
		Templates("CrystalSignView", new[] { "CrystalRewardView", "Content/Widgets/CrystalRewardView(Clone)/CommonItem", "Content/Widgets/CrystalRewardView(Clone)/RankLevelExplainView", "Content/Widgets/CrystalRewardView(Clone)/RankLevelExplainView/CommonItem" }.Concat(rows).ToArray(), "CrystalRewardView", "CommonItem", "TempTips");
		Press("CrystalSignView", award + "Tabs/SeasonReward");
		Transform tips = At<Transform>("CrystalSignView", award + "SeasonRewardContent/TipsContent");
		Assert.True(TestGame.RunUntil(() => tips.gameObject.activeInHierarchy, 60));
		Assert.Equal("Season 4 starts 2025/12/19", tips.GetChild(tips.childCount - 1).Find("Desc").GetComponent<UILabel>().text);
		Templates("CrystalSignView", rows, "SeasonRewardContent/TipsContent/TempTips");
		Done();
	}

	/// <summary>Enters the crystal battle with three teams of one hero each (heroes 1, 2, 3 of the list) and confirms.</summary>
	static void EnterCrystalMap()
	{
		Press("CrystalSignView", "Content/JoinBtn");
		TestGame.RunUntil(() => false, 60); // the hero list finishes loading
		foreach (string hero in new[] { "1", "2", "3" })
		{
			Press("CrystalSignView", "CommonChooseTeam(Clone)/Content/role_content/Container/list/" + hero + "/hero");
			TestGame.RunUntil(() => false, 30);
			Press("CrystalSignView", "CommonChooseTeam(Clone)/Content/Save");
			TestGame.RunUntil(() => false, 30);
		}
		Press("MessageBoxView", "Content/Btn2");
	}

	/// <summary>On the map, the title's flight-ticket button opens the buy panel (CrystalOpenBuyFlyView) and a buy is charged.</summary>
	[Fact]
	public void Crystal_battle_map_buys_flight_tickets_from_its_title()
	{
		City(5500, "/sgame/cross_crystal_battle_port/get_info", "{\"notinto\",1,4,1765500000,1766100000,[\"S1\",\"S2\"],120,\"35\",[]}");
		Panel("CrystalBattle");
		EnterCrystalMap();
		const string buy = "CrystalBuyFlyView(Clone)/Content/";
		Press("CrystalBattleView", "Power/labelCount(Clone)/AddBtn");
		Templates("CrystalBattleView", new[] { "CrystalCollectView", "CrystalBattleRankView/Content/Item", "CrystalBattleRankView/Head", "CrystalBattlePortalView/Content/ChooseTarget/Item",
			"CrystalBattleMonsterView/Content/Attribute/Item", "CrystalBattleLogView/Content/Item", "CrystalBattleLogView/CommonUserHead", "CrystalLightPagodaView/Content/TempItem",
			"CrystalTeamInfoView/Content/TeamItem", "CrystalCollectView/Content/TeamItem/RoleItem", "CrystalCollectView/Content/TeamItem/RoleItem/hero/starPrefab", "InspireMark" }); // the pagoda's collect panel's template (a collect shows a copy); the panels' rows, heads and stars; the map's inspire mark's (an inspire shows a copy)
		Assert.True(TestGame.RunUntil(() => Label("CrystalBattleView", buy + "Cost/RemainDesc") == "Buys left today: 5", 120)); // VIP 0's 5 buys, none used
		long rmb = UserInfoModel.inst.RMB;
		Press("CrystalBattleView", buy + "BuyBtn");
		Assert.Equal("Flight tickets +1", Tip());
		Assert.Equal(rmb - 10, UserInfoModel.inst.RMB); // the first buy's price
		Assert.Equal("1", Label("CrystalBattleView", "Power/labelCount(Clone)/Label"));
		Assert.Equal("Buys left today: 4", Label("CrystalBattleView", buy + "Cost/RemainDesc"));
		Press("CrystalBattleView", buy + "Close");
		LeaveCrystalMap();
		Done();
	}

	/// <summary>A member of legion a1 on the crystal map: an empty cell offers the walk there for its path's length (two
	/// cells from team 1) and sends the move; a rival team's cell opens its fight, fought out to its result, and back on the
	/// map the loading screen closes once the map has loaded again.</summary>
	[Fact]
	public void Crystal_battle_map_moves_a_team_and_fights_a_rival_from_its_cells()
	{
		string replies = GuildTests.Member();
		TestGame.Reply(replies, "/sgame/cross_crystal_battle_port/get_info", "{\"notinto\",1,4,1765500000,1766100000,[\"S1\",\"S2\"],120,\"35\",[]}");
		TestGame.Reply(replies, "/sgame/cross_crystal_battle_port/fight", ActivityTests.Changed("/sgame/cross_crystal_battle_port/fight", "[{role_money,200}]", "[{role_money,200},{army_money,1700}]"));
		EquipmentTests.MainCity(replies);
		TestGame.Server.Start(gs::GameServer.BattlePort);
		Panel("CrystalBattle");
		EnterCrystalMap();
		Func<bool> loading = () => UnityEngine.Object.FindObjectOfType<LoadingHeroShow>() != null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("CrystalBattleView") && !loading(), 600));
		Action<int, int> cell = (x, y) =>
		{
			Transform c = null;
			Assert.True(TestGame.RunUntil(() => (c = At<Transform>("CrystalBattleView", "Map/Grid/" + x + "/" + x + "+" + y)) != null && !TestGame.NetMask(), 300));
			UICamera.Click(c.gameObject);
		};
		cell(4, 2); // empty: team 1 stands at (2, 2)
		Assert.True(TestGame.RunUntil(() => Label("CrystalBattleView", "CsNavigetingView(Clone)/Content/NLabel3") == "The move costs 2 movement points.", 120));
		Press("CrystalBattleView", "CsNavigetingView(Clone)/Content/NSure");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame_center/center_cross_crystal_battle_scene_port/move") != null, 120));
		Assert.Contains("arrayid: 1, x: 4, y: 2", Sent("/sgame_center/center_cross_crystal_battle_scene_port/move"));
		cell(6, 6); // Raider's team, of the rival legion g2
		Assert.True(TestGame.RunUntil(() => Label("CrystalBattleView", "CrystalCommonFightView(Clone)/Content/CommonUserHead/fighting") == "Power: 1200", 120));
		Press("CrystalBattleView", "CrystalCommonFightView(Clone)/Content/FightBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Contains("arrayid: 1, tuid: \"20001\", tid: 1", Sent("/sgame/cross_crystal_battle_port/fight"));
		Assert.Contains("id: \"5001\"", Sent("/sgame_center/center_cross_crystal_battle_scene_port/get_battle_log")); // the fight's replay
		Assert.Equal(new[] { "+200", "+1700" }, At<Transform>("GameOverView", "ChiefsCome/resGrid").GetComponentsInChildren<FUILabel>(true).Where(l => l.name == "count").Select(l => l.text)); // each award listed once
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("GameOverView") && TestGame.Shown("CrystalBattleView") && !TestGame.Shown("MainUIView") && !loading(), 900));
		LeaveCrystalMap();
		Done();
	}

	/// <summary>An ally's team's cell (Ayla's, at (4, 4)) offers the flight there; team 1 flown, the fly reply's array form (the
	/// place's holder and its team) is read without an exception.</summary>
	[Fact]
	public void Crystal_battle_map_flies_a_team_to_an_allys_cell_whose_reply_names_its_holder()
	{
		string replies = GuildTests.Member();
		TestGame.Reply(replies, "/sgame/cross_crystal_battle_port/get_info", "{\"notinto\",1,4,1765500000,1766100000,[\"S1\",\"S2\"],120,\"35\",[]}");
		TestGame.Reply(replies, "/sgame/cross_crystal_battle_port/fly", "{\"target_info\",{\"10002\",\"S1\",\"Ayla\",\"105\",0,0},1,{[{\"105\",\"105\",0,0,1,900}],[]}}");
		EquipmentTests.MainCity(replies);
		TestGame.Server.Start(gs::GameServer.BattlePort);
		Panel("CrystalBattle");
		EnterCrystalMap();
		Transform c = null;
		Assert.True(TestGame.RunUntil(() => (c = At<Transform>("CrystalBattleView", "Map/Grid/4/4+4")) != null && !TestGame.NetMask() && UnityEngine.Object.FindObjectOfType<LoadingHeroShow>() == null, 600));
		UICamera.Click(c.gameObject);
		Press("CrystalBattleView", "CrystalCommonFightView(Clone)/Content/GotoBtn");
		FUIButton go = null;
		Assert.True(TestGame.RunUntil(() => (go = UnityEngine.Object.FindObjectOfType<CrystalTeamInfoView>()?.GetComponentsInChildren<FUIButton>().FirstOrDefault(b => b.name == "BuyBtn")) != null, 120));
		string log = TestGame.Logged(() =>
		{
			TestGame.Press(go);
			Assert.True(TestGame.RunUntil(() => Sent("/sgame/cross_crystal_battle_port/fly") != null, 120));
			TestGame.RunUntil(() => false, 30);
		});
		Assert.Contains("arrayid: 1, x: 4, y: 4", Sent("/sgame/cross_crystal_battle_port/fly"));
		Assert.DoesNotContain("Exception", log);
		Done();
	}

	/// <summary>The map's close, once no panel over the map holds one, leaves it for the city.</summary>
	static void LeaveCrystalMap()
	{
		Transform map = BaseView.showViewDic["CrystalBattleView"].transform;
		Assert.True(TestGame.RunUntil(() => At<FUIButton>(map, "Content/Close")?.transform.parent.parent == map, 60));
		Press("CrystalBattleView", "Content/Close");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && !TestGame.Shown("CrystalBattleView"), 300));
	}

	/// <summary>Back on the map of a battle under way (get_info "fight": my commander's uid, no inspires, no task claimed), the map's
	/// task button lists get_sign's progress and a finished task's award is claimed; its inspire button buys an inspire.</summary>
	[Fact]
	public void Crystal_battle_map_claims_a_task_award_and_buys_an_inspire()
	{
		City(5500, "/sgame/cross_crystal_battle_port/get_info", "{\"fight\",1,4,1765500000,1766100000,[\"S1\",\"S2\"],120,\"35\",{{\"127.0.0.1\",18802},0,0,[],\"10001\",[]}}");
		Panel("CrystalBattle");
		const string map = "CrystalBattleView", tasks = "CrystalMissionView(Clone)/Content/Scroll/";
		Press(map, "Content/MissionBtn");
		Press(map, tasks + "1/get"); // the first row: the one task whose progress (3) reaches its target
		Assert.True(TestGame.RunUntil(() => At<FUIButton>(map, "CommonGetAwardView(Clone)/Content/ok") != null, 120)); // the award shown
		Templates(map, new[] { "CrystalMissionView", "Content/Widgets/CrystalMissionView(Clone)/CommonGetAwardView" }, "CrystalMissionView", "CommonGetAwardView");
		Assert.Equal("/sgame/cross_crystal_battle_port/task_award {id: 1}", Sent("/sgame/cross_crystal_battle_port/task_award"));
		Assert.True(TestGame.RunUntil(() => Label(map, tasks + "2/BossName") == "Win fights on the crystal map: 3/3", 30)); // claimed tasks sort last
		Assert.True(At<Transform>(map, tasks + "2/getted").gameObject.activeSelf);
		Templates(map, new[] { "CommonItem" }, "CommonItem"); // the tasks' award square's template: its copies are shown
		long rmb = UserInfoModel.inst.RMB;
		Press(map, "Content/BuffBtn");
		Press(map, "CrystalBuffView(Clone)/Content/Scroll View/Table/CostItem(Clone)/BuyBtn"); // War Cry, 20 diamonds
		Assert.Equal("Buff bought.", Tip());
		Assert.Equal("/sgame/cross_crystal_battle_port/buy_inspire {id: 1}", Sent("/sgame/cross_crystal_battle_port/buy_inspire"));
		Assert.Equal(rmb - 20, UserInfoModel.inst.RMB);
		Templates(map, new[] { "CrystalBuffView" }, "CrystalBuffView");
		Done();
	}

	/// <summary>The map's log button, the centre answering get_log with an error string: its tip shows, no log panel opens.</summary>
	[Fact]
	public void Crystal_battle_map_shows_the_tip_of_a_log_request_the_centre_refuses()
	{
		City(5500, "/sgame/cross_crystal_battle_port/get_info", "{\"fight\",1,4,1765500000,1766100000,[\"S1\",\"S2\"],120,\"35\",{{\"127.0.0.1\",18802},0,0,[],\"10001\",[]}}",
			"/sgame_center/center_cross_crystal_battle_scene_port/get_log", "\"cross_crystal_battle_not_army\"");
		Panel("CrystalBattle");
		Press("CrystalBattleView", "Content/LogBtn");
		Assert.Equal("Join a guild to fight for the crystal.", Tip());
		Assert.Null(At<Transform>("CrystalBattleView", "CrystalBattleLogView(Clone)"));
		Done();
	}

	/// <summary>The space-time battle's sign-up page, its lineup opened with the one-key lineup and confirmed.</summary>
	static void SpaceTimeLineup(params string[] routeAndTerm)
	{
		City(5500, routeAndTerm);
		Panel("SpaceTimeBattle");
		const string signUp = "SignUpView(Clone)/Content/";
		Assert.True(TestGame.RunUntil(() => Label("SpaceTimeBattleView", signUp + "Time") == "Sign-up ends 12/18 23:20.", 300));
		Press("SpaceTimeBattleView", signUp + "SiginUp");
		Assert.True(TestGame.RunUntil(() => SpaceTimeBattleModel.Inst.CanInBattleRoleCount == 2, 60)); // the lineup has started: six teams of two
		Press("SpaceTimeBattleView", "SpaceTBSelelctRoleView(Clone)/Content/oneKeyBtn");
		Templates("SpaceTimeBattleView", new[] { "ChallengeMaster", "SignUpView", "SpaceTBCompetitionView", "SpaceTBField", "SpaceTBMatchOverView",
			"SpaceTBSelelctRoleView", "SpaceTimeBattleHapplyQuizView" }, "SignUpView", "SpaceTBSelelctRoleView");
		Press("SpaceTimeBattleView", "SpaceTBSelelctRoleView(Clone)/Content/oneKeyBtn"); // again: the teams' hero cards are drawn a second time
		Press("SpaceTimeBattleView", "SpaceTBSelelctRoleView(Clone)/Content/BtnSure");
	}

	[Fact]
	public void Space_time_battle_with_five_heroes_for_six_teams_gives_the_tip_and_signs_nothing()
	{
		SpaceTimeLineup();
		Assert.Equal("Set all 6 teams first.", Tip());
		Assert.Equal(5, SpaceTimeBattleModel.Inst.AllTeamLocalData.Count); // one hero a team
		Assert.Null(Sent("/sgame/cross_time_fight_port/enrollment"));
		Done();
	}

	/// <summary>In the sign-up lineup, the first slot of the second team ("2-1") opens the hero picker for that team: the two
	/// heroes picked there are team 2's, and no other team is set.</summary>
	[Fact]
	public void Space_time_battle_lineup_slot_sets_the_heroes_of_its_own_team()
	{
		City(5500);
		Panel("SpaceTimeBattle");
		const string lineup = "SpaceTBSelelctRoleView(Clone)/", picker = lineup + "ChooseRoleWigets(Clone)/Content/";
		Press("SpaceTimeBattleView", "SignUpView(Clone)/Content/SiginUp");
		Press("SpaceTimeBattleView", lineup + "Content/TeamBtnRoot/PreliminariesTeam/2-1");
		TestGame.RunUntil(() => false, 60); // the hero list finishes loading
		Assert.False(At<Transform>("SpaceTimeBattleView", lineup + "ChooseRoleWigets").gameObject.activeSelf); // the picker's template: its copy is shown
		foreach (string hero in new[] { "1", "2" })
		{
			Press("SpaceTimeBattleView", picker + "role_content/Container/list/" + hero + "/hero");
			TestGame.RunUntil(() => false, 30);
		}
		Press("SpaceTimeBattleView", picker + "attack");
		Assert.True(TestGame.RunUntil(() => SpaceTimeBattleModel.Inst.AllTeamLocalData.ContainsKey(1), 60));
		Assert.Equal(new[] { 1 }, SpaceTimeBattleModel.Inst.AllTeamLocalData.Keys);
		Assert.Equal(2, SpaceTimeBattleModel.Inst.AllTeamLocalData[1].Count);
		Done();
	}

	/// <summary>The player's heroes with a sixth one, 106, as the six-team lineups need.</summary>
	internal static string[] SixHeroes() => new[] { "/sgame/hero/get_hero_info",
		Term(null, "sgame/hero/get_hero_info").Replace("}}}", "},\n{\"106\",5,0" + HeroTests.Hero + "}}") };

	[Fact]
	public void Space_time_battle_signs_up_six_teams_with_six_heroes()
	{
		SpaceTimeLineup(SixHeroes());
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/cross_time_fight_port/enrollment") != null, 120));
		Assert.Matches("array: \"10\\d;10\\d;10\\d;10\\d;10\\d;10\\d\"", Sent("/sgame/cross_time_fight_port/enrollment"));
		// The sign-up's reply asks for the screen's state again: one get_info after the enrollment (the login and the panel sent
		// theirs before; by the time the enrollment is seen, that one may already be on its way).
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.SkipWhile(q => !q.StartsWith("/sgame/cross_time_fight_port/enrollment"))
			.Count(q => q.StartsWith("/sgame/cross_time_fight_port/get_info")) == 1, 120));
		Done();
	}

	/// <summary>After the finals, a winner of the winners' page is challenged with the one-key lineup: the test fight is fought out
	/// to its result, worked out on the client (fight_test's result goes to no route).</summary>
	[Fact]
	public void Space_time_battle_challenge_of_a_winner_is_fought_to_its_result()
	{
		Func<string, string, string> winner = (uid, name) => "{\"" + uid + "\",{\"" + name + "\",\"S2\",\"102\",5000,0},{[[{\"102\",\"\",2,800,2,1500},{\"103\",\"\",2,800,2,1500}],"
			+ "[{\"104\",\"\",2,800,2,1500}],[{\"105\",\"\",2,800,2,1500}]],[{},{},{}]},9000}"; // {uid, {name, server, head, exp, vip exp}, {[three teams], [helpers]}, power}
		// The winner's first two teams each hold a healer (who deals no damage) beside a level-1 Brisa: the level-50 one has less HP
		// left than my team when their time runs out (won on HP), the level-200 one more (lost).
		string fight = Term(null, "sgame/cross_time_fight_port/fight_test").Replace("[{\"e102\",\"102\",1,0,0,\"\"}],[{\"e104\",\"104\",1,0,0,\"\"}]",
			"[{\"e105\",\"105\",50,0,0,\"\"},{\"e102\",\"102\",1,0,0,\"\"}],[{\"e105b\",\"105\",200,0,0,\"\"},{\"e104\",\"104\",1,0,0,\"\"}]");
		City(5500, SixHeroes().Concat(new[] { "/sgame/cross_time_fight_port/get_info",
			"{over_show,7,1765500000,1766100000,[" + winner("20031", "Orin") + "," + winner("20032", "Vela") + "," + winner("20033", "Mira") + "]}",
			"/sgame/cross_time_fight_port/fight_test", fight }).ToArray());
		Panel("SpaceTimeBattle");
		Press("SpaceTimeBattleView", "SpaceTBMatchOverView(Clone)/Content/WinnerRoot/Roles/0");
		Press("SpaceTimeBattleView", "ChallengeMaster(Clone)/Content/Attack");
		Assert.Empty(TestGame.ShownOf(At<Transform>("SpaceTimeBattleView", "SpaceTBMatchOverView(Clone)"), "ChallengeMaster")); // the winner's challenge template: a winner pressed shows a copy
		Assert.True(TestGame.RunUntil(() => SpaceTimeBattleModel.Inst.CanInBattleRoleCount == 4, 60)); // the finals' lineup: three teams of four
		Press("SpaceTimeBattleView", "SpaceTBSelelctRoleView(Clone)/Content/oneKeyBtn");
		Press("SpaceTimeBattleView", "SpaceTBSelelctRoleView(Clone)/Content/BtnSure");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/cross_time_fight_port/fight_test") != null, 120));
		Assert.Contains("uid: \"20031\"", Sent("/sgame/cross_time_fight_port/fight_test"));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView"), 600));
		// Each of my teams is drawn in its round: its heroes' views on the field, their portraits live (in colour, tappable) with
		// the HP bar at the hero's HP once he is hit.
		var drawn = new System.Collections.Generic.HashSet<int>();
		Assert.True(TestGame.RunUntil(() =>
		{
			BattleView view = BaseView.getView<BattleView>();
			if (view != null && BattleSceneManager.inst.PauseCount == 0)
				foreach (BattleBoxItem box in view.BattleBoxItemList)
				{
					BattleSystem.BattleRole hero = box.m_RoleView != null && box.m_RoleView.gameObject.activeInHierarchy ? box.m_RoleView.BattleRole : null;
					if (hero != null && BattleSceneManager.inst.Scene.RolesDic[0].ContainsValue(hero) && !box.UI_Icon.GetGray() && box.GetComponent<BoxCollider>().enabled
						&& hero.Data[BattleSystem.BattleRoleDef.eRoleProp.HP] < hero.Data[BattleSystem.BattleRoleDef.eRoleProp.HP_MAX]
						&& box.UI_Hp.fillAmount == (float)hero.Data[BattleSystem.BattleRoleDef.eRoleProp.HP] / hero.Data[BattleSystem.BattleRoleDef.eRoleProp.HP_MAX])
						drawn.Add(BattleSceneManager.inst.Scene.SceneScript.CompanyIndex);
				}
			return TestGame.Shown("GameOverView");
		}, 30 * 300)); // fought out, two rounds on their time
		Assert.Equal(new[] { 0, 1, 2 }, drawn.OrderBy(i => i));
		Assert.Equal(new[] { 1, 0, 1 }, ((BattleSystem.GalaxySceneScript)BattleSceneManager.inst.Scene.SceneScript).GameOverCamps); // the first round won on HP, the second lost
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp); // two rounds of three won: the reply's seed 7 fight
		Assert.NotEmpty(BaseView.showViewDic["GameOverView"].GetComponentsInChildren<GameWinView>(true));
		Assert.Equal(1, GameOverModel.inst.m_overData.Result);
		Assert.Equal("Score 2:1", Label("GameOverView", "TeamServerWarPanel/Score"));
		Assert.Null(At<FUIButton>("GameOverView", "again")); // a challenge has no retry
		Assert.False(TestGame.Shown("GalaxyTeamOverView")); // no round panel beside it: the last company ended the fight
		Done();
	}

	/// <summary>After the finals, the quiz's award is claimed once betting has closed: the right-guess award once for each bet on
	/// a match's winner (the higher score).</summary>
	[Fact]
	public void Space_time_battle_quiz_award_counts_each_right_guess()
	{
		Func<string, string, int, string> player = (uid, name, score) => "{\"" + uid + "\",\"S2\",\"" + name + "\",\"102\",5000,0," + score
			+ ",\"9000\",{[[{\"102\",\"\",2,800,2,1500}]],[{}]},3,1}"; // {uid, server, name, head, exp, vip exp, score, power, lineup, fights, losses}
		string orin = player("20031", "Orin", 12), vela = player("20032", "Vela", 10), mira = player("20033", "Mira", 8);
		string bets = "{1765590000,1765595000,[{{" + orin + "," + vela + ",701,\"109\"},\"20031\",1,0},{{" + mira + "," + vela + ",702,\"109\"},\"20032\",1,0}]}";
		// {betting start, end (past), [{match, my pick, _, claimed}]}: both picks won their matches
		City(5500, "/sgame/cross_time_fight_port/get_info", "{final_begin,6,1765500000,1766100000,[],{fight_end,[{\"20031\",{\"Orin\",\"S2\",\"102\",5000,0},"
			+ "{[[{\"102\",\"\",2,800,2,1500}]],[{}]},9000}]}," + bets + "}");
		Panel("SpaceTimeBattle");
		Press("SpaceTimeBattleView", "Content/HappyBattleBtn");
		Assert.True(TestGame.RunUntil(() => Label("SpaceTimeBattleView", "SpaceTimeBattleHapplyQuizView(Clone)/Content/SV/2/1/name") == "Mira", 120)); // the bets' rows
		Press("SpaceTimeBattleView", "SpaceTimeBattleHapplyQuizView(Clone)/Content/getbtn");
		Assert.True(TestGame.RunUntil(() => Label("SpaceTimeBattleView", "CommonGetAwardView(Clone)/Content/Scroll/Table/Item(Clone)/Resource/icon/num") != null, 120));
		Assert.Contains("day: 2", Sent("/sgame/cross_time_fight_port/get_bet_award")); // the second day since the finals began
		Assert.Equal("100", Label("SpaceTimeBattleView", "CommonGetAwardView(Clone)/Content/Scroll/Table/Item(Clone)/Resource/icon/num")); // 50 diamonds a right guess
		Assert.Equal("Claimed", Label("SpaceTimeBattleView", "SpaceTimeBattleHapplyQuizView(Clone)/Content/getbtn/getbtnLabel"));
		Press("SpaceTimeBattleView", "Content/BtnContainer/Rankbtn");
		Press("SpaceTimeBattleView", "Content/BtnContainer/AwardBtn");
		Press("SpaceTimeBattleView", "Content/Top/Help");
		string[] shown = { "SpaceTimeBattleWeetOutGameRankingView", "SpaceTBRankRaward", "CommonRuleWidget" }; // the ranking, the awards, the rules
		Templates("SpaceTimeBattleView", shown.Concat(new[] { "SpaceTimeBattleHapplyQuizView(Clone)/CommonGetAwardView" }).ToArray(), shown.Concat(new[] { "CommonGetAwardView" }).ToArray()); // and the quiz's award popup
		Done();
	}

	/// <summary>In the knockouts, before my next match, the page opens on the knockouts' own child screen.</summary>
	[Fact]
	public void Space_time_battle_knockout_opens_its_match_page()
	{
		City(5500, "/sgame/cross_time_fight_port/get_info", "{out_begin,5,1765500000,1766100000,[],{next_target,1766000000,1},{1765590000,1765595000,[]}}");
		Panel("SpaceTimeBattle");
		Assert.True(TestGame.RunUntil(() => At<Transform>("SpaceTimeBattleView", "SpaceTBCNewView(Clone)") != null, 120));
		Templates("SpaceTimeBattleView", new[] { "SpaceTBCNewView" }, "SpaceTBCNewView");
		Done();
	}

	/// <summary>After the finals, the battlefield opens on my own bracket, its tab's mark lit alone.</summary>
	[Fact]
	public void Space_time_battle_battlefield_opens_with_one_tab_lit()
	{
		City(5500, "/sgame/cross_time_fight_port/get_info", "{over_show,7,1765500000,1766100000,[]}");
		Panel("SpaceTimeBattle");
		Press("SpaceTimeBattleView", "Content/BtnContainer/Battlefield");
		Transform field = null;
		Assert.True(TestGame.RunUntil(() => (field = At<Transform>("SpaceTimeBattleView", "SpaceTBField(Clone)")) != null && Sent("/sgame/cross_time_fight_port/get_log") != null, 120));
		Assert.Equal(new[] { true, false, false }, new[] { "MyBattleField", "KFBattleField", "FBattleField" }.Select(t => field.Find("Content/Toggle/" + t + "/selectBg").gameObject.activeSelf));
		Done();
	}

	/// <summary>In the preliminaries, today's (the second day's) matches are drawn again for the round before, and a match's replay
	/// is played to its result and goes back to the page.</summary>
	[Fact]
	public void Space_time_battle_preliminary_match_is_replayed_and_goes_back_to_the_page()
	{
		string today = Term(null, "sgame/cross_time_fight_port/get_log.day=2").Trim().Replace("$red", "2"); // {[matches], round 2, next match}
		City(5500, "/sgame/cross_time_fight_port/get_info", "{ready_begin,3,1765500000,1765800000," + today + ",1765800000,\"0\",[]}");
		Panel("SpaceTimeBattle");
		const string page = "SpaceTBCompetitionView(Clone)/Content/", match = page + "ScrollView/Table/MatchItem(Clone)/";
		Assert.True(TestGame.RunUntil(() => Label("SpaceTimeBattleView", match + "PlayerItemL/PlayerName") == "Orin", 300));
		Press("SpaceTimeBattleView", page + "LeftBtn"); // the round before: the matches' hero icons are drawn a second time
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/cross_time_fight_port/get_log") != null, 120));
		Assert.Contains("day: 2, red: 1", Sent("/sgame/cross_time_fight_port/get_log"));
		Press("SpaceTimeBattleView", match + "Video");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/cross_time_fight_port/get_video") != null, 120));
		Assert.Contains("id: 711", Sent("/sgame/cross_time_fight_port/get_video"));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView"), 600));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120)); // fought out
		Assert.Equal(0, BattleBackModel.inst.GameOverCamp); // Orin won 12 to 8 against the player, who defended: a loss for the player
		Press("GameOverView", "btns/next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("SpaceTimeBattleView") && !TestGame.Shown("GameOverView"), 900));
		Assert.True(TestGame.RunUntil(() => Label("SpaceTimeBattleView", match + "PlayerItemL/PlayerName") == "Orin", 300));
		Press("SpaceTimeBattleView", "Content/HappyBattleBtn"); // the preliminaries' seats
		Templates("SpaceTimeBattleView", new[] { "SpaceTimeBattleHappyGuyView", "SpaceTimeBattleHappyGuyView(Clone)/CommonGetAwardView" }, "SpaceTimeBattleHappyGuyView"); // and their award popup's
		Done();
	}

	/// <summary>In the preliminaries, a spin of the seats' wheel that the server answers with no awards leaves the wheel free:
	/// once the pointer stops, its close closes it.</summary>
	[Fact]
	public void Space_time_battle_wheel_spun_to_no_awards_still_closes()
	{
		string today = Term(null, "sgame/cross_time_fight_port/get_log.day=2").Trim().Replace("$red", "2");
		City(5500, "/sgame/cross_time_fight_port/get_info", "{ready_begin,3,1765500000,1765800000," + today + ",1765800000,\"0\",[]}",
			"/sgame/cross_time_fight_port/get_award", "{\"3\",[]}");
		Panel("SpaceTimeBattle");
		Press("SpaceTimeBattleView", "Content/HappyBattleBtn");
		Press("SpaceTimeBattleView", "SpaceTimeBattleHappyGuyView(Clone)/Content/Turnplate/Lottery");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/cross_time_fight_port/get_award") != null, 120));
		TestGame.RunUntil(() => false, 150); // the pointer's 2 s run
		Press("SpaceTimeBattleView", "SpaceTimeBattleHappyGuyView(Clone)/Content/Close");
		Assert.True(TestGame.RunUntil(() => At<Transform>("SpaceTimeBattleView", "SpaceTimeBattleHappyGuyView(Clone)") == null, 60));
		Done();
	}

	[Fact]
	public void Server_war_below_its_level_names_the_level_and_tips_on_a_press()
	{
		City(38000); // level 28
		Press("MainUIView", "battle(Clone)/Battle");
		Assert.True(TestGame.RunUntil(() => Label("MainUIView", "battle(Clone)/Content/Grid/ServerWar/panel/tip") == "Opens at level 40", 120));
		Assert.Equal(UIButtonColor.State.Disabled, At<FUIButton>("MainUIView", "battle(Clone)/Content/Grid/ServerWar").state);
		int sent = TestGame.Server.Requests.Count;
		Press("MainUIView", "battle(Clone)/Content/Grid/ServerWar");
		Assert.True(ActivityTests.Tip("The server war is not open for you yet."));
		Assert.Equal(sent, TestGame.Server.Requests.Count);
		Done();
	}

	[Fact]
	public void Server_war_signs_up_two_teams_after_an_empty_one_is_refused()
	{
		City(82000); // level 40, where the server war opens
		Press("MainUIView", "battle(Clone)/Battle");
		Assert.Equal(UIButtonColor.State.Normal, At<FUIButton>("MainUIView", "battle(Clone)/Content/Grid/ServerWar").state); // drawn open
		Press("MainUIView", "battle(Clone)/Content/Grid/ServerWar");
		Assert.True(TestGame.RunUntil(() => Label("ServerWarMatchView", "Content/LabelGroup/desc") == "Sign-up until 2025-12-18.", 300));
		Assert.Equal("S1", Label("ServerWarMatchView", "Table/server(Clone)"));
		Press("ServerWarMatchView", "Content/EnterFor/matchBtn");
		const string team = "lineup(Clone)/Content/";
		Templates("ServerWarMatchView", new[] { "lineup" }, "lineup");
		Press("ServerWarMatchView", team + "Save"); // on to the second, last team
		TestGame.RunUntil(() => false, 30);
		Press("ServerWarMatchView", team + "Save");
		Assert.Equal("Every team needs at least one hero.", Tip());
		PickHeroes("ServerWarMatchView", team, "One/1", "Two/2");
		Press("ServerWarMatchView", team + "Save");
		Assert.True(TestGame.RunUntil(() => Label("MessageBoxView", "Content/Content") == "Some teams are not full. Sign up anyway?", 120));
		Press("MessageBoxView", "Content/Btn2");
		Assert.True(TestGame.RunUntil(() => ServerWarModel.inst.isMatchOk, 120));
		Assert.Matches("array: \"10[1-5][^;]*;10[1-5]", Sent("/sgame/cross_honor_fight_port/enrollment"));
		Done();
	}

	[Fact]
	public void Server_war_sign_up_of_three_teams_steps_on_to_the_third()
	{
		City(82000, "/sgame/cross_honor_fight_port/get_info", "{2,1766100000,1765500000,[\"S1\",\"S2\"],0,[{\"1\",{[],[]}},{\"2\",{[],[]}},{\"3\",{[],[]}}]}");
		Panel("ServerWar");
		Assert.True(TestGame.RunUntil(() => Label("ServerWarMatchView", "Content/LabelGroup/desc") == "Sign-up until 2025-12-18.", 300));
		Press("ServerWarMatchView", "Content/EnterFor/matchBtn");
		const string team = "lineup(Clone)/Content/";
		for (int i = 0; i < 2; i++) // on to the second team, then the third, the last
		{
			Press("ServerWarMatchView", team + "Save");
			TestGame.RunUntil(() => false, 30);
		}
		Press("ServerWarMatchView", team + "Save");
		Assert.Equal("Every team needs at least one hero.", Tip());
		Done();
	}

	/// <summary>The server war's get_info in its war: matched, the battlefield on the center.</summary>
	const string ServerWarOn = "{4,1766100000,1765500000,[\"S1\",\"S2\"],\"1\",[{\"1\",{[{\"101\",\"101\",0,0,1,900}],[]}},"
		+ "{\"2\",{[{\"102\",\"102\",0,0,1,800}],[]}}],\"1\",{\"127.0.0.1\",18802}}";

	[Fact]
	public void Server_war_battlefield_revives_a_fallen_team()
	{
		const string center = "/sgame_center/center_cross_honor_fight_port/get_info"; // a boss in its hour: ServerWarBossConfig 1 beside my main city (ServerWarBossCityConfig 101), its buff 1
		City(82000, "/sgame/cross_honor_fight_port/get_info", ServerWarOn, center, Term(null, center.TrimStart('/')).Replace("{{1765600000,1765603600},[]}", "{{1765600000,1765603600},[{\"101\",\"1\",\"1\",800}]}"),
			"/sgame_center/center_cross_honor_fight_port/get_city_info", "{800,0,0,\"0\"}"); // the boss's city: its hp permille first
		Panel("ServerWar");
		Assert.True(TestGame.RunUntil(() => Label("ServerWarView", "Content/Teams/grid/2/blood") == "HP 0%", 300));
		Press("ServerWarView", "Content/Teams/grid/1");
		FUIButton revive = null; // only the fallen team's row shows its button
		Assert.True(TestGame.RunUntil(() => (revive = BaseView.showViewDic["ServerWarView"].GetComponentsInChildren<FUIButton>().SingleOrDefault(b => b.name == "attackBtn")) != null && !TestGame.NetMask(), 300));
		Assert.Equal("Revive", revive.UI_Label.text);
		UICamera.Click(revive.gameObject);
		Assert.True(TestGame.RunUntil(() => Sent("/sgame_center/center_cross_honor_fight_port/revive_array") != null, 120));
		Assert.Contains("arrayid: 2", Sent("/sgame_center/center_cross_honor_fight_port/revive_array"));
		Assert.True(TestGame.RunUntil(() => ServerWarModel.inst.GetMyTeams().Single(t => t.teamId == "2").hasRelifeCount == 2, 120)); // a revive used of the three left
		Assert.Equal(new[] { "Roc's Wind", "Lich's Frost" }, BaseView.showViewDic["ServerWarView"].GetComponentsInChildren<ServerWarBuffItem>(true).Select(b => At<UILabel>(b.transform, "Label").text));
		Press("ServerWarView", "BossRoot/101/1"); // the boss, beside my teams' city
		ServerWarBossMsgWidget boss = null;
		Assert.True(TestGame.RunUntil(() => (boss = BaseView.showViewDic["ServerWarView"].GetComponentInChildren<ServerWarBossMsgWidget>()) != null, 300));
		Assert.Equal("Storm Roc", At<UILabel>(boss.transform, "Content/foot/roleName").text);
		Assert.Equal("80%", At<UILabel>(boss.transform, "Content/foot/hp/percent").text);
		Assert.StartsWith("The force that slays the Storm Roc", At<UILabel>(boss.transform, "Content/foot/feature/val").text); // ServerWarBuffConfig 1
		Templates("ServerWarView", new[] { "bossMsg", "bossMsg(Clone)/UserTitle", "myTeam" }, "bossMsg");
		Done();
	}

	[Fact]
	public void Server_war_my_teams_show_a_guard_on_the_team_that_set_it()
	{
		const string center = "/sgame_center/center_cross_honor_fight_port/get_info"; // my teams come last first: team 2 with its guard, then team 1
		City(82000, "/sgame/cross_honor_fight_port/get_info", ServerWarOn, center, Term(null, center.TrimStart('/')).Replace("{[{\"102\",\"102\",0,0,1,800}],[]}", "{[{\"102\",\"102\",0,0,1,800}],[\"105\"]}"));
		Panel("ServerWar");
		Assert.True(TestGame.RunUntil(() => Label("ServerWarView", "Content/Teams/grid/2/blood") == "HP 0%", 300));
		Press("ServerWarView", "Content/Teams/grid/1");
		ServerWarMyTeamWidget teams = null;
		Assert.True(TestGame.RunUntil(() => (teams = BaseView.showViewDic["ServerWarView"].GetComponentInChildren<ServerWarMyTeamWidget>()) != null
			&& teams.GetComponentsInChildren<UILabel>().Count(l => l.name == "team") == 2, 300));
		bool guarded(string team) => teams.GetComponentsInChildren<UILabel>().Single(l => l.name == "team" && l.text == team).transform.parent.parent
			.Find("ScrollView/grid").Cast<Transform>().Any(c => c.name == "guard(Clone)");
		Assert.Equal(new[] { false, true }, new[] { guarded("Team 1"), guarded("Team 2") });
		Done();
	}

	[Fact]
	public void Server_war_team_takes_a_rival_city_next_to_its_own()
	{
		City(82000, "/sgame/cross_honor_fight_port/get_info", ServerWarOn);
		Panel("ServerWar");
		Press("ServerWarView", "CityRoot/6/smallCity(Clone)"); // Jade Pass, beside my main city where my teams stand
		Assert.True(TestGame.RunUntil(() => Label("ServerWarView", "LabelGroup/forceLab") == "Held by: Hell", 120)); // its owner from get_city_info
		Press("ServerWarView", "Content/attackBtn");
		SwSelectTeamItem first = null; // my living team 1, the row the attack list puts first
		Assert.True(TestGame.RunUntil(() => (first = BaseView.showViewDic["ServerWarView"].GetComponentsInChildren<SwSelectTeamItem>().FirstOrDefault()) != null && !TestGame.NetMask(), 120));
		Assert.Equal("Team 1", At<UILabel>(first.transform, "teamBg/team").text);
		UICamera.Click(first.transform.Find("attackBtn").gameObject);
		Assert.Equal("The city is taken.", Tip());
		Templates("ServerWarView", new[] { "msg", "selectTeam" });
		Assert.Contains("cityid: 6, arrayid: 1", Sent("/sgame_center/center_cross_honor_fight_port/fight"));
		Assert.Equal(120L, ServerWarModel.inst.hurtCount); // the damage the fight's reply adds to mine (0)
		Transform chat = WarChat();
		TestGame.Server.Push("cross_honor_fight_msg", "{log,{\"0\",\"1\",\"Hero\",\"6\",\"S1\"}}"); // the center's report of the take: kind 0, force 1, the player, the city
		Assert.True(TestGame.RunUntil(() => At<UILabel>(chat, "Content/panelGroup/0/1/talk")?.text == "[S1] Hero of Heaven took Jade Pass.", 300));
		Assert.Empty(TestGame.ShownOf(chat, "emoj", "emoj/Content/Face")); // the emoji panel's and its face's templates: its button shows copies
		Assert.True(TestGame.RunUntil(() => Label<PaoMaDengWidget>("Bg/PaoMaDeng/Content") == "Hero of Heaven (S1) has taken Jade Pass!", 300));
		Done();
	}

	/// <summary>Opens the war screen's chat, on its report tab once its three channels' lines are read.</summary>
	static Transform WarChat()
	{
		Press("ServerWarView", "Content/Btns/chatBtn");
		ServerWarChatWidget chat = null;
		Assert.True(TestGame.RunUntil(() => (chat = UnityEngine.Object.FindObjectOfType<ServerWarChatWidget>()) != null && !TestGame.NetMask(), 300));
		return chat.transform;
	}

	/// <summary>Each war chat opens with its recording countdown hidden; in voice mode, on a channel that records (the wars'
	/// battleground, not their report), its record button held shows the countdown counting, let go hides it.</summary>
	[Theory]
	[InlineData("GuildFightMainView", "btns/chat", typeof(GuildFightChatView))]
	[InlineData("GuildDefinitelyFightView", "btns/chat", typeof(GDChatView))]
	[InlineData("TeamServerWarView", "MyTeam(Clone)/Content/ChatBtn", typeof(TeamChatView))]
	[InlineData("ServerWarView", "Content/Btns/chatBtn", typeof(ServerWarChatWidget))]
	[InlineData("CrystalBattleView", "Content/ChatBtn", typeof(CrystalChatView))]
	public void A_war_chat_shows_its_recording_countdown_only_while_its_record_button_is_held(string war, string button, Type script)
	{
		if (war == "GuildFightMainView") GuildFightTests.OpenMap();
		else if (war == "GuildDefinitelyFightView") GuildFightTests.TerritoryMap();
		else if (war == "TeamServerWarView") // my team's page
			TeamWar("/sgame/cross_team_fight_port/get_info", "{cross_team_fight_team,[\"S1\"],1,1765500000,1766100000,\"1\",{\"10001\",\"Tester's team\",["
				+ Regex.Match(Term(null, "sgame/cross_team_fight_port/add_team"), "\\{\"10001\".*\\}\\}\\}\\}").Value + "],1,1,5,0},[],[],\"1\"}");
		else if (war == "ServerWarView") { City(82000, "/sgame/cross_honor_fight_port/get_info", ServerWarOn); Panel("ServerWar"); }
		else { City(5500, "/sgame/cross_crystal_battle_port/get_info", "{\"notinto\",1,4,1765500000,1766100000,[\"S1\",\"S2\"],120,\"35\",[]}"); Panel("CrystalBattle"); EnterCrystalMap(); }
		Press(war, button);
		string bar = war == "TeamServerWarView" ? "Center/" : "Content/";
		Transform chat = null;
		Assert.True(TestGame.RunUntil(() => (chat = (UnityEngine.Object.FindObjectOfType(script) as Component)?.transform) != null
			&& chat.Find(bar + "voiceSwitch").GetComponent<FUIButton>().OnClickCallback != null && !TestGame.NetMask(), 300));
		GameObject tips = chat.Find(war == "TeamServerWarView" ? "VoiceTips" : "Content/VoiceTips").gameObject;
		Assert.False(tips.activeSelf);
		if (script == typeof(GuildFightChatView) || script == typeof(GDChatView)) Assert.Empty(TestGame.ShownOf(chat, "emoj")); // the emoji panel's template
		TestGame.RunUntil(() => Time.realtimeSinceStartup > GuildFightModel.MaxBattlegroundCdTime, 900); // the channels' 10 s send cooldowns run from the start
		if (war != "TeamServerWarView" && war != "CrystalBattleView") UICamera.Click(chat.Find("Content/toggleGroup/1").gameObject); // the battleground: the wars open on their report, which records nothing
		UICamera.Click(chat.Find(bar + "voiceSwitch").gameObject);
		UICamera.Press(chat.Find(bar + "recordBtn").gameObject, true);
		Assert.True(TestGame.RunUntil(() => tips.activeSelf && tips.transform.Find("Countdown").GetComponent<UILabel>().text == "9", 120)); // RECORD_TIME 10, a second gone
		UICamera.Press(chat.Find(bar + "recordBtn").gameObject, false);
		Assert.False(tips.activeSelf);
		Done();
	}

	[Fact]
	public void Server_war_chat_lights_the_unread_mark_of_a_new_line_s_tab_but_the_open_one()
	{
		City(82000, "/sgame/cross_honor_fight_port/get_info", ServerWarOn);
		Panel("ServerWar");
		Transform chat = WarChat(); // the report tab open
		Templates("ServerWarView", new[] { "chat", "Content/Prefabs", "chat(Clone)/userHead", "chat(Clone)/Content/prefabGroup" }, "chat");
		bool[] marks() => new[] { "0", "1", "2" }.Select(t => chat.Find("Content/toggleGroup/" + t).GetChild(2).gameObject.activeSelf).ToArray();
		foreach (string channel in new[] { "1", "2" })
			TestGame.Server.Push("cross_honor_fight_msg", "{chat,{\"20001\",\"102\",\"" + channel + "\",\"Raider\",12000,1765596400,0,\"S2\",\"Hold!\",0}}");
		Assert.True(TestGame.RunUntil(() => ServerWarModel.inst.GetCount(ServerWarModel.ChatType.School) == 2, 300)); // the fetched line and the pushed one
		Assert.Equal(new[] { false, true, true }, marks());
		UICamera.Click(chat.Find("Content/toggleGroup/1").gameObject); // the battlefield tab: its mark off
		Assert.True(TestGame.RunUntil(() => !marks()[1], 60));
		foreach (string channel in new[] { "1", "2" })
			TestGame.Server.Push("cross_honor_fight_msg", "{chat,{\"20001\",\"102\",\"" + channel + "\",\"Raider\",12000,1765596400,0,\"S2\",\"Hold!\",0}}");
		Assert.True(TestGame.RunUntil(() => ServerWarModel.inst.GetCount(ServerWarModel.ChatType.School) == 3, 300));
		Assert.Equal(new[] { false, false, true }, marks()); // a line on the open tab leaves it unmarked
		Done();
	}

	[Fact]
	public void Server_war_report_replayed_again_from_its_result_goes_back_to_the_war()
	{
		City(82000, "/sgame/cross_honor_fight_port/get_info", ServerWarOn);
		Panel("ServerWar");
		Press("ServerWarView", "Content/Btns/warShowBtn");
		Assert.True(TestGame.RunUntil(() => At<Transform>("ServerWarView", "log(Clone)") != null, 300));
		Templates("ServerWarView", new[] { "log" }, "log");
		Press("ServerWarView", "log(Clone)/ScrollRect/F/Table/item(Clone)/lookBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120)); // the report's battle, fought out on the war's level
		Assert.Contains("type: 2", Sent("/sgame_center/center_cross_honor_fight_port/get_log"));
		Press("GameOverView", "LogPanel/btns/video"); // the stored log played once more
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleBackView") && !TestGame.Shown("GameOverView"), 600));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Press("GameOverView", "LogPanel/btns/next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ServerWarView") && !TestGame.Shown("GameOverView"), 900));
		Assert.False(TestGame.Shown("ArenaUIView"));
		Done();
	}

	/// <summary>Cross-server events the server has not opened (no season data came) or that need a guild: each entry gives its code's tip and opens nothing.</summary>
	[Theory]
	[InlineData("SummitPVPNet", "The summit season has not begun.", "SummitPVPNetView", "/sgame/cross_arena_port/get_info", "{cross_arena_close,{0}}")]
	[InlineData("Relic", "The relic exploration is closed now (level 0 and up).", "RelicView", "/sgame/cross_battle_port/get_info", "{{\"1\",1765500000,1765599000,\"127.0.0.1\",18802},0}")]
	[InlineData("SpaceTimeBattle", "This feature is not open yet.", "SpaceTimeBattleView", "/sgame/cross_time_fight_port/get_info", "cross_time_fight_not_open")]
	[InlineData("CrystalBattle", "Join a guild to fight for the crystal.", "CrystalSignView", null, null)]
	public void A_closed_cross_server_event_gives_its_tip_and_opens_nothing(string entry, string tip, string view, string route, string term)
	{
		City(5500, route == null ? new string[0] : new[] { route, term });
		Panel(entry);
		Assert.Equal(tip, Tip());
		Assert.False(TestGame.Shown(view));
		Done();
	}

	/// <summary>A summit round the server has closed (its season began): the view opens on the round's over box, with no page, and closes from it.</summary>
	[Fact]
	public void A_closed_summit_round_shows_its_over_box_and_closes()
	{
		City(5500, "/sgame/cross_arena_port/get_info", "{cross_arena_close,{1}}");
		string log = TestGame.Logged(() =>
		{
			Panel("SummitPVPNet");
			Assert.True(TestGame.RunUntil(() => Label("MessageBoxView", "Content/Content") == "This summit round is over.", 120));
			TestGame.RunUntil(() => false, 30); // the view's get_info answered
		});
		Assert.DoesNotContain("Exception", log);
		Press("MessageBoxView", "Content/Btn0");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("SummitPVPNetView"), 120));
		Done();
	}

	/// <summary>The summit's welcome page, signed up for the season: the hero choice opens. Returns the test's replies.</summary>
	static string SummitSignedUp()
	{
		string replies = City(5500);
		Panel("SummitPVPNet");
		Assert.True(TestGame.RunUntil(() => Label("SummitPVPNetView", "WelcomeView(Clone)/PlayMode/Title") == "Classic", 300));
		Assert.Equal("100", Label("SummitPVPNetView", "WelcomeView(Clone)/Enter/Consume/Num"));
		Press("SummitPVPNetView", "WelcomeView(Clone)/Enter");
		Assert.True(TestGame.RunUntil(() => Label("MessageBoxView", "Content/Content") == "Sign up for this summit season?", 120));
		Press("MessageBoxView", "Content/Btn2");
		Assert.True(TestGame.RunUntil(() => SummitPVPNetModel.Inst.CurFightChooseRoles.Length == 3, 120));
		return replies;
	}

	/// <summary>Presses a button at a path below the shown page of type T (a page a view made, named as its prefab).</summary>
	static void PressIn<T>(string path) where T : Component
	{
		FUIButton b = null;
		Assert.True(TestGame.RunUntil(() => (b = UnityEngine.Object.FindObjectOfType<T>()?.transform.Find(path)?.GetComponent<FUIButton>()) != null
			&& b.isEnabled && ((b.OnClickCallback ?? b.OnClickCallbackEnabledBtn) != null || b.OnClickCallbackSimple != null) && !TestGame.NetMask(), 900), "no " + typeof(T).Name + "/" + path + " to press");
		UICamera.Click(b.gameObject);
	}

	[Fact]
	public void Summit_signs_up_for_the_season_from_its_welcome_page()
	{
		SummitSignedUp();
		Assert.NotNull(Sent("/sgame/cross_arena_port/add_cross_arena"));
		Templates("SummitPVPNetView", new[] { "Help", "ChooseFightRolesView/Left/Item", "SummitPVPAwardView/Content/prefabContent/Temple1", "SummitPVPAwardView/Content/prefabContent/Temple2",
			"SummitPVPDanDescView/Content/Prefab", "SummitPVPRankView/Content/Item" }); // the rules', the heroes', the awards', tiers' and ranks' rows' templates, at rest
		Press("SummitPVPNetView", "Content/Top/Help"); // the rules: SummitHelpCfg's rows
		Assert.True(TestGame.Reads("Sign up for the season, then choose the heroes you fight with."));
		Templates("SummitPVPNetView", new[] { "Help" }, "Help");
		Press("SummitPVPNetView", "Help(Clone)/closeBtn");
		PressIn<SummitChooseFightRolesView>("Top/Close");
		PressIn<SummitBottomBtns>("Award");
		PressIn<SummitPVPAwardView>("Content/Tabs/DanButton"); // the dans' awards: SummitDansCfg's rows
		CommonItem[] awards = null; // Silver I's squares: 50 diamonds and the Silver Chest, each its icon and count
		Assert.True(TestGame.RunUntil(() => (awards = UnityEngine.Object.FindObjectOfType<SummitPVPAwardView>().GetComponentsInChildren<FUILabel>().FirstOrDefault(l => l.name == "DanNameLabel" && l.text == "Silver I")?.transform.parent.GetComponentsInChildren<CommonItem>()) != null && awards.Length == 2, 120));
		Assert.Equal(new[] { ("CoinIcon/rmb", "50"), ("item_15001", "1") }, awards.Select(c => (c.GetComponentsInChildren<FUITexture>().First(t => t.name == "icon").TextureName, c.GetComponentsInChildren<UILabel>().First(l => l.name == "num").text)));
		Assert.Equal("Silver Chest", (awards[1].baseData as CommonItemInfo)?.I_ItemCfg?.name);
		PressIn<SummitBottomBtns>("Dan"); // the tiers: SummitDansCfg's groups
		Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectOfType<SummitPVPDanDescPrefab>() != null, 120));
		Templates("SummitPVPNetView", new[] { "SummitPVPDanDescView/Content/Prefab", "SummitPVPAwardView/Content/prefabContent/Temple2" }, "SummitPVPDanDescView", "Prefab");
		Templates("SummitPVPNetView", new[] { "HomeView", "SummitPVPAwardView", "SummitPVPAwardView/CommonItem", "SummitPVPAwardView/GetAwardView", "SummitPVPRankView", "SummitPVPDanDescView", "WelcomeView", "MatchedView", "ChooseFightRolesView" }, "HomeView", "SummitPVPAwardView");
		PressIn<SummitBottomBtns>("Shop");
		Shop("Summit Store", "Feast Scroll", "SummitPVPNet");
		Done();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Summit_fight_after_the_bans_and_picks_plays_to_its_result(bool mineFirst)
	{
		string replies = SummitSignedUp();
		for (int i = 1; i <= 3; i++) // three of the offered heroes taken, one at a time
		{
			if (i == 2) TestGame.Reply(replies, "sgame/cross_arena_port/select_hero", "[\"101\",\"102\",\"105\"]"); // the third offer: none taken before
			TestGame.RunUntil(() => false, 90); // the offered cards' turn (an input lock)
			Press("SummitPVPNetView", "ChooseRole/Btn");
			Assert.True(TestGame.RunUntil(() => SummitPVPNetModel.Inst.CurFightRolesCount == i, 300));
		}
		Assert.Empty(TestGame.ShownOf(UnityEngine.Object.FindObjectOfType<SummitChooseFightRolesView>(), "ChooseRole/Root/0/Effect", "ChooseRole/Root/1/Effect", "ChooseRole/Root/2/Effect")); // a chosen hero's effect's templates (a copy shown for each)
		PressIn<SummitChooseFightRolesView>("Top/Close");
		PressIn<SummitHomeView>("Match");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/cross_arena_port/join_queue") != null && UnityEngine.Object.FindObjectOfType<SummitMatchedView>() != null, 300));
		TestGame.RunUntil(() => false, 60); // the matching page shown, listening
		TestGame.Server.Push("center_cross_arena", "{\"queue_ok\",{\"10001\",1765609000,[\"101\",\"102\",\"103\",\"104\",\"105\",\"1000\"],0,{\"9001\",\"S2\",\"Rival\",\"102\",5500}}}");
		Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectOfType<SummitMatchedView>().transform.Find("BanRole").gameObject.activeSelf, 600)); // the ban page, a moment after the match
		PressIn<SummitMatchedView>("BanRole/Ban"); // my turn to ban
		Assert.True(TestGame.RunUntil(() => Sent("/sgame_center/center_cross_arena_port/select_npc") != null, 300));
		TestGame.Server.Push("center_cross_arena", "{\"banhero_ok\",{\"" + (mineFirst ? "10001" : "9001") + "\",1765609000,[\"105\"]}}");
		Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectOfType<SummitMatchedFightRoleView>() != null, 900));
		TestGame.RunUntil(() => false, 60); // the pick page shown, listening
		var pick = UnityEngine.Object.FindObjectOfType<SummitMatchedFightRoleView>(); // each of my heroes' icons dragged with the pointer up onto a slot open in its bout
		Templates("SummitPVPNetView", new[] { "MatchedFightRoleView" }, "MatchedFightRoleView");
		// Each side's three slots name the round (Classic's one row) and their hero in it, each on the screen under the pointer
		string[] slots = Enumerable.Range(0, 3).Select(i => "Round 1, Hero " + (i + 1)).ToArray();
		foreach (string side in new[] { "L/Root", "R/Root" })
		{
			Assert.Equal(slots, pick.transform.Find(side).GetComponentsInChildren<SummitMatchedFightRoleItem>().Select(s => s.UI_Flag.text));
			foreach (Transform s in pick.transform.Find(side)) Assert.Equal(s.gameObject, TestGame.PointAt(s));
		}
		string[] heroes = pick.UI_PrepareRolesScroll.GetChildList().Select(t => t.name).ToArray(), rival = { "104", "1000", "102" };
		Assert.Equal(3, heroes.Length);
		// The bouts: who moves first places a column a bout, who moves second two and then one; the server's push that hands
		// the turn over carries the picks of the bout that ended
		int[] mine = mineFirst ? new[] { 1, 1, 1 } : new[] { 2, 1 }, theirsBefore = mineFirst ? new[] { 0, 2, 1 } : new[] { 1, 2 };
		int placed = 0, taken = 0;
		Assert.False(pick.UI_PrepareDragIconPanel.gameObject.activeSelf); // the drag icon, at rest
		for (int b = 0; b < mine.Length; b++)
		{
			if (theirsBefore[b] > 0)
			{
				TestGame.Server.Push("center_cross_arena", "{\"array\",{\"10001\",1765609000,[[\"" + string.Join("\",\"", rival.Skip(taken).Take(theirsBefore[b])) + "\"]]}}");
				taken += theirsBefore[b];
				Assert.True(TestGame.RunUntil(() => pick.UI_Btn.isEnabled && pick.transform.Find("R/Root").GetChild(taken - 1).GetComponent<SummitMatchedFightRoleItem>().RoleDB?.Sid == rival[taken - 1], 300)); // my turn, the rival's picks shown
			}
			Assert.Equal("(Place " + mine[b] + " heroes)", pick.UI_TipsUpFight.text);
			for (int h = placed; h < placed + mine[b]; h++)
			{
				Transform icon = pick.UI_PrepareRolesScroll.transform.Find(heroes[h]), slot = pick.transform.Find("L/Root").GetChild(h);
				DragTo(icon, slot);
				Assert.False(pick.UI_PrepareDragIconPanel.gameObject.activeSelf); // hidden again after the drag (shown and moved during it: it stands at the slot, below)
				Assert.True(Vector3.Distance(slot.position, pick.UI_PrepareDragIconPanel.position) < 0.01f, "the dragged icon at " + pick.UI_PrepareDragIconPanel.position); // the hero's icon went with the pointer
				Assert.Equal(heroes[h], slot.GetComponent<SummitMatchedFightRoleItem>().RoleDB?.Sid); // the slot takes the hero its icon names
				Assert.DoesNotContain(pick.UI_PrepareRolesScroll.GetComponentsInChildren<Transform>(), t => t.name == heroes[h]); // and he leaves my heroes
			}
			string lineup = string.Join(",", heroes.Skip(placed).Take(mine[b]));
			placed += mine[b];
			int before = TestGame.Server.Requests.Count(q => q.StartsWith("/sgame_center/center_cross_arena_port/select_npc"));
			TestGame.Press(pick.UI_Btn);
			Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Count(q => q.StartsWith("/sgame_center/center_cross_arena_port/select_npc")) > before, 300), "bout " + (b + 1) + ": no lineup sent");
			Assert.Equal("/sgame_center/center_cross_arena_port/select_npc {array: \"" + lineup + "\"}", Sent("/sgame_center/center_cross_arena_port/select_npc")); // the bout's lineup
			if (b < mine.Length - 1) // the rival's turn: my picks held
			{
				TestGame.Server.Push("center_cross_arena", "{\"array\",{\"9001\",1765609000,[[\"" + lineup.Replace(",", "\",\"") + "\"]]}}");
				Assert.True(TestGame.RunUntil(() => !pick.UI_Btn.isEnabled, 300));
			}
		}
		const string round = "{36300,7,[{\"h101\",\"101\",5,0,0,\"\"}],[[{\"e101\",\"101\",1,0,0,\"\"}]]}";
		TestGame.Server.Push("center_cross_arena", "{\"array_ok\",{[{\"10001\",[[\"" + string.Join("\",\"", heroes) + "\"]]},{\"9001\",[[\"" + string.Join("\",\"", rival) + "\"]]}],[" + round + "]}}");
		StartedWhileLoading("center_cross_arena", "{\"fight_start\",{}}");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame_center/center_cross_arena_port/over") != null, 1200)); // fought out in the catch-up
		TestGame.Server.Push("center_cross_arena", "{\"fight_over\",{}}");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 1200));
		Assert.Equal(1, SummitPVPNetModel.Inst.BattleWinCount); // fight_result's result 1: a win counted
		Done();
	}

	/// <summary>The pointer pressed on <paramref name="from"/>, dragged to <paramref name="to"/> and let go: NGUI's press, drag and drop go to what its rays meet.</summary>
	static void DragTo(Transform from, Transform to)
	{
		GameObject pressed = TestGame.PointAt(from);
		Engine.KeyDown = KeyCode.Mouse0;
		Engine.Frame();
		UICamera.Press(pressed, true);
		Vector3 at = Input.mousePosition;
		GameObject under = TestGame.PointAt(to);
		UICamera.Drag(pressed, Input.mousePosition - at);
		UICamera.Notify(under, "OnDrop", pressed);
		Engine.KeyUp = KeyCode.Mouse0;
		UICamera.Press(pressed, false);
		Engine.Frame();
	}
}
