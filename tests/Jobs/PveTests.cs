/*
 * Drives the game through the TestGame harness against recorded server replies, each test
 * asserting on shown views, models and the requests the client sent. The tests cover stage fights
 * (pause, leaving, statistics, replay, stories), the challenge hub and its boss and cloth trial
 * modes, resource recovery, story replay, the stage map with its star boxes, and the elite and
 * nightmare stages. Helpers that change the player (StagesPassed, PastChapter1, OpenClothTrial)
 * rewrite the reply files before StartAsReturningPlayer, because the login reads them. OpenTrial
 * turns the hub to a mode and taps it; Tip, Rows, Difficulties and StarBoxGears read what a view
 * shows. Each test ends with TestGame.Stop().
 */
extern alias gs;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PveTests
{
	[Fact]
	public void Pause_in_a_stage_fight_stops_the_battle_and_continue_resumes_it()
	{
		BattleTests.EnterStage(new[] { "101", "102" });
		TestGame.Click("BattleView", "PauseBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("PauseView")));
		// While the pause view is up the battle's pause count reads exactly 99; continue brings it
		// back to 0, so both values are pinned.
		Assert.Equal(99, BattleSceneManager.inst.PauseCount);
		TestGame.Click("PauseView", "continueButton");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("PauseView")));
		Assert.Equal(0, BattleSceneManager.inst.PauseCount);
		TestGame.Stop();
	}

	[Fact]
	public void Leaving_a_stage_fight_from_the_pause_menu_returns_to_the_stage_screen()
	{
		// Stage 1-2, whose story chat plays as the fight starts: leaving stops it.
		BattleTests.EnterStage(new[] { "101", "102", "103", "104", "105" }, MainCityTests.Won("{1001,0,0,1,3,0,0}"), "1002");
		TestGame.Click("BattleView", "PauseBtn");
		// Logged gathers what the actions write to the log, so an exception thrown while the fight
		// is torn down fails the test afterwards.
		string log = TestGame.Logged(() =>
		{
			TestGame.Click("PauseView", "exitButton");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && !TestGame.Shown("BattleView") && !TestGame.Shown("PauseView"), 600));
			// A condition that never holds just runs the game to the full limit of 300, leaving
			// time for a story chat or other late effect of the left fight to show or throw.
			TestGame.RunUntil(() => false, 300);
		});
		Assert.DoesNotContain("Exception", log);
		// Leaving is not a loss: neither the result screen nor either story view may be shown.
		Assert.False(TestGame.Shown("GameOverView"));
		Assert.False(TestGame.Shown("StoryChatView"));
		Assert.False(TestGame.Shown("StoryShowTextureView"));
		TestGame.Stop();
	}

	[Fact]
	public void The_statistics_of_a_won_fight_list_each_hero_with_the_damage_dealt_then_taken()
	{
		// Fight plays the stage to its result screen; Jump and data then open the statistics.
		BattleTests.Fight(new[] { "101", "102", "106" }); // Fenna from her own battle row
		TestGame.Click("GameOverView", "Jump");
		TestGame.Click("GameOverView", "data");
		Transform[] mine = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("FightDataView") && (mine = TestGame.Find<UIGrid>("FightDataView", "my").transform.Cast<Transform>().ToArray()).Length > 0));
		// Rows are named "h" plus the hero's sid; they are sorted here because the grid's order is
		// not what is tested.
		Assert.Equal(new[] { "h101", "h102", "h106" }, mine.Select(t => t.name).OrderBy(n => n));
		Assert.Equal("Damage dealt (my team)", TestGame.Find<FUILabel>("FightDataView", "myTitle").text);
		Assert.All(mine, t => Assert.True(t.Find("harm").GetComponent<FUIProgress>().Value > 0));
		// The bar's label prints its value with no decimals, e.g. a value of 1234.4 prints as
		// "1234".
		Assert.All(mine, t => Assert.Equal(t.Find("harm").GetComponent<FUIProgress>().Value.ToString("f0"), t.Find("harm").GetComponent<FUILabel>().text)); // its bar prints it
		// Each entry is "view/child": the part before the slash picks the shown view, the part
		// after is the child's path in it, and any active one fails.
		Assert.Empty(new[] { "FightDataView/myItem", "FightDataView/enemyItem", "FightDataView/line", "FightDataView/Hero", "GameOverView/winView", "GameOverView/failView", "GameOverView/logView" }
			.Where(t => BaseView.showViewDic[t.Split('/')[0]].transform.Find(t.Split('/')[1]).gameObject.activeSelf)); // the rows', the result panels' templates: their copies are shown
		// The right arrow switches the page from damage dealt to damage taken.
		TestGame.Click("FightDataView", "RightButtonSprite");
		Assert.Equal("Damage taken (my team)", TestGame.Find<FUILabel>("FightDataView", "myTitle").text);
		TestGame.Stop();
	}

	[Fact]
	public void The_statistics_of_a_fight_show_each_enemy_at_its_level_in_the_fight()
	{
		BattleTests.Fight(new[] { "101", "102", "106" });
		TestGame.Click("GameOverView", "Jump");
		TestGame.Click("GameOverView", "data");
		Transform[] theirs = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("FightDataView") && (theirs = TestGame.Find<UIGrid>("FightDataView", "enemy").transform.Cast<Transform>().ToArray()).Length > 0));
		// RoleBattleLog[1] is the enemy side, keyed by the same names the grid's rows carry, so
		// each row's level label must equal that role's level in this fight.
		Assert.All(theirs, t => Assert.Equal(BattleSceneManager.inst.RoleBattleLog[1][t.name].Lv.ToString(), t.GetComponentInChildren<CommonHeroItem>().UI_lv.text)); // not the player's own hero's or 80
		TestGame.Stop();
	}

	[Fact]
	public void The_shipped_lineups_fight_is_won_and_replays_from_its_command_log_to_the_same_result_without_a_second_upload()
	{
		// get_user's main lineup 103,101,105 as the picker sends it: its melee heroes end a hair beyond the second wave's
		// Dalia (distance 1.2000003, range 1.2), a step too small to move them, and strike her from there: won, not lost on time.
		BattleTests.Fight(new[] { "101", "103", "105" });
		// Camp 1 as the game-over camp is the player's win.
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		TestGame.Click("GameOverView", "Jump");
		// The video button replays the fight from its command log; IsLogBattle marks the replay.
		TestGame.Click("GameOverView", "video");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleBackView") && !TestGame.Shown("GameOverView"), 600));
		Assert.True(BattleBackModel.inst.IsLogBattle);
		// The replay is run to its own result, which must also be a win.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		// The replay's log shows no panel of another kind of fight's log (a galaxy war's, a crystal battle's, a team war's, an arena's).
		Transform log = BaseView.showViewDic["GameOverView"].GetComponentInChildren<GameLogView>().transform.Find("LogPanel");
		Assert.Empty(new[] { "Galaxy", "ChiefsCome", "TeamServerWar", "ArenaPoint" }.Where(p => log.Find(p).gameObject.activeSelf));
		// Exactly one fight/result request overall: the original fight's, none from the replay.
		Assert.Single(TestGame.Server.Requests, q => q.StartsWith("/sgame/fight/result"));
		TestGame.Stop();
	}

	/// <summary>The challenge hub from the main city, turned until the mode is centred, then its icon tapped.</summary>
	internal static void OpenTrial(int mode)
	{
		// The hub is opened from the main city; the loop below then turns it to the wanted mode.
		TestGame.Click("MainUIView", "ClothTrial");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TrialView")));
		while ((TrialModel.s_instance.mCurrentNum + 7) % 8 != mode) TestGame.Click("TrialView", "LeftBtn");
		GameObject icon = null;
		// Mode m's icon is Content/Trial00(m+1), e.g. mode 0 is Trial001 and mode 7 Trial008; it
		// is clicked only once its collider is enabled.
		Assert.True(TestGame.RunUntil(() => (icon = BaseView.showViewDic["TrialView"].transform.Find("Content/Trial00" + (mode + 1) + "/icon").gameObject).GetComponent<BoxCollider>().enabled));
		UICamera.Click(icon);
	}

	[Fact]
	public void The_challenge_hub_turns_its_modes_and_goes_back_to_the_main_city()
	{
		TestGame.StartAsReturningPlayer();
		TestGame.Click("MainUIView", "ClothTrial");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TrialView") && !TestGame.Shown("MainUIView")));
		// The hub opens at 8; LeftBtn counts up and RightBtn down: 8 → 9, then twice right → 7.
		Assert.Equal(8, TrialModel.s_instance.mCurrentNum);
		TestGame.Click("TrialView", "LeftBtn");
		Assert.Equal(9, TrialModel.s_instance.mCurrentNum);
		TestGame.Click("TrialView", "RightBtn");
		TestGame.Click("TrialView", "RightBtn");
		Assert.Equal(7, TrialModel.s_instance.mCurrentNum);
		// Back closes the hub and shows the main city again.
		TestGame.Click("TrialView", "BackBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && !TestGame.Shown("TrialView")));
		TestGame.Stop();
	}

	[Fact]
	public void A_heros_kill_skill_in_stage_1_1_plays_its_story_and_saves_it_as_seen()
	{
		// Default replies: the stage's story has not been seen yet.
		AutoFight(null);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("StoryChatView"), 30 * 60));
		// The story is saved as seen through set_theatre_port with its id 9001.
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Any(q => q.StartsWith("/sgame/role/set_theatre_port") && q.Contains("id: \"9001\"")), 600));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		TestGame.Stop();
	}

	[Fact]
	public void A_story_the_player_has_seen_does_not_play_again()
	{
		string replies = TestGame.Replies();
		// get_theatre_port now reports story 9001 as seen, so it must neither play nor be saved
		// again.
		TestGame.Reply(replies, "/sgame/role/get_theatre_port", "[\"9001\"]");
		AutoFight(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.False(TestGame.Shown("StoryChatView"));
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/role/set_theatre_port"));
		TestGame.Stop();
	}

	/// <summary>Stage 1-1 with auto fight on, so the heroes use their kill skills when their XP is full.</summary>
	static void AutoFight(string replies)
	{
		// Two heroes enter stage 1-1, then auto fight is turned on before anything else runs.
		BattleTests.EnterStage(new[] { "101", "102" }, replies);
		TestGame.Click("BattleView", "autoFightButton");
	}

	[Fact]
	public void The_pause_menus_audio_button_mutes_the_battle_then_turns_it_back_on()
	{
		BattleTests.EnterStage(new[] { "101", "102" });
		TestGame.Click("BattleView", "PauseBtn");
		TestGame.Click("PauseView", "audioButton");
		// The first press stores "0" as the fight sound state and relabels the button.
		Assert.Equal("0", PlayerPrefs.GetString("m_FightSound_State"));
		Assert.Equal("Sound off", TestGame.Find<FUILabel>("PauseView", "Label").text);
		TestGame.Click("PauseView", "audioButton");
		// The second press stores 0.5 as the music state; both sides use the same ToString, so the
		// comparison holds whatever the decimal separator.
		Assert.Equal((0.5f).ToString(), PlayerPrefs.GetString("m_FightMusic_State"));
		Assert.Equal("Sound on", TestGame.Find<FUILabel>("PauseView", "Label").text);
		TestGame.Stop();
	}

	/// <summary>
	/// Waits until the small tip is shown with a non-empty text and returns that text; the wait's
	/// result is not asserted, so a tip that never shows yields null and the caller's assertion
	/// reports it.
	/// </summary>
	internal static string Tip()
	{
		string tip = null;
		TestGame.RunUntil(() => TestGame.Shown("SmallTipsView") && (tip = ((SmallTipsView)BaseView.showViewDic["SmallTipsView"]).mLastStr) != "");
		return tip;
	}

	[Fact]
	public void Yesterdays_missed_exp_is_claimed_free_and_the_claimed_money_row_has_no_button()
	{
		string replies = TestGame.Replies();
		// The recovery info reply; its 2 is the multiple the exp row shows (100 exp → 200), and
		// "money" is the resource the money row shows as claimed.
		TestGame.Reply(replies, "/sgame/resource_recovery/get_resource_recovery_info", "{1765590000,{5,2},[\"money\"]}");
		TestGame.StartAsReturningPlayer(replies);
		TestGame.Click("MainUIView", "FindResource");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RetrieveResourceView") && Rows().Length == 2));
		// The first row is kept so the reload can be seen: once the tab destroys it, Unity's
		// overloaded == reports it as null.
		Transform shown = Rows()[0];
		Assert.Empty(new[] { "CommonItem", "CommonUserTittle", "CommonGetAwardView", "CommonRuleWidget" }.Where(t => BaseView.showViewDic["RetrieveResourceView"].transform.Find(t).gameObject.activeSelf)); // templates: their copies are shown
		UICamera.Click(TestGame.Find<UIToggle>("RetrieveResourceView", "ExperienceTag").gameObject);
		// 100 exp x2, the reply's multiple, in the list the tab reloads
		Assert.True(TestGame.RunUntil(() => shown == null && Rows().Length == 2 && Rows()[0].GetComponentsInChildren<FUILabel>().Single(l => l.name == "num").text == "200"));
		Transform free = Rows()[0];
		// The rows read "Free" and "Full"; the free one is claimed below.
		Assert.Equal(new[] { "Free", "Full" }, Rows().Select(r => r.Find("FindLabel").GetComponent<FUILabel>().text));
		UICamera.Click(free.Find("btn").gameObject);
		// A claimed row shows its got mark and hides its button.
		Assert.True(TestGame.RunUntil(() => free.Find("GotAwards").gameObject.activeSelf && !free.Find("btn").gameObject.activeSelf));
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/resource_recovery/get_resource_recovery_award") && q.Contains("type: \"exp\""));
		UICamera.Click(TestGame.Find<UIToggle>("RetrieveResourceView", "MoneyTag").gameObject);
		Assert.True(TestGame.RunUntil(() => Rows().Length == 2 && Rows()[0].Find("GotAwards").gameObject.activeSelf));
		// Switching to the money tab turns the exp toggle off.
		Assert.False(TestGame.Find<UIToggle>("RetrieveResourceView", "ExperienceTag").value); // the money tab lit in its place
		Assert.False(Rows()[0].Find("btn").gameObject.activeSelf);
		TestGame.Stop();
	}

	/// <summary>
	/// Children of the scroll view whose FindLabel has text, sorted by name: blank rows drop out
	/// and the order stays fixed between reloads.
	/// </summary>
	static Transform[] Rows() => TestGame.Find<FUIScrollView>("RetrieveResourceView", "sv").transform.Cast<Transform>()
		.Where(t => t.Find("FindLabel").GetComponent<FUILabel>().text != "").OrderBy(t => t.name).ToArray();

	[Fact]
	public void Story_replay_lists_chapter_ones_stories_and_an_unpassed_stage_cannot_be_replayed()
	{
		TestGame.StartAsReturningPlayer();
		TestGame.Click("MainUIView", "Level");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData != null, 600));
		TestGame.Click("LevelView", "Story");
		FUIButton[] rows = null;
		// Only buttons directly under the scroll count as rows, not buttons nested inside a row.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("StoryRePlayView") && (rows = TestGame.Find<FUIScrollView>("StoryRePlayView", "Scroll")
			.GetComponentsInChildren<FUIButton>().Where(b => b.transform.parent.name == "Scroll").ToArray()).Length == 2));
		// Sorted, since the test checks which stories are listed, not their order.
		Assert.Equal(new[] { "After the battle", "The gate of the sanctuary" }, rows.Select(r => r.transform.Find("Name").GetComponent<FUILabel>().text).OrderBy(t => t));
		Assert.Equal("Chapter 1", TestGame.Find<FUILabel>("StoryRePlayView", "Name").text);
		// Chapter 3's story (GameStoryConfig 9004) is listed next, but its chapter is shut: the right arrow is greyed and tells why.
		Assert.Equal(DefColor.DISABLE_BTN, TestGame.Find<FUIButton>("StoryRePlayView", "Right").GetComponent<UISprite>().color);
		TestGame.Click("StoryRePlayView", "Right");
		Assert.True(ActivityTests.Tip("The next chapter is not open yet. Needs level 10."));
		// Chapter 1's stages are unpassed for this player, so a row's tap gives a tip and requests
		// no story.
		UICamera.Click(rows[0].gameObject);
		Assert.Equal("Pass this stage first.", Tip());
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/role/get_theatre_play"));
		TestGame.Stop();
	}

	/// <summary>A player of <paramref name="exp"/> who has passed stages 1-1 and 1-2 with three stars: the chapters field of role/get_user.</summary>
	static string StagesPassed(int exp = 1200)
	{
		// Rewrites the copied replies' get_user.txt: " 1200," becomes the given exp and the empty
		// chapters field "{[],0}," gets the records of stages 1001 and 1002. Both Replace calls
		// need those exact texts in the file; the default exp writes 1200 back unchanged.
		string replies = TestGame.Replies(), file = System.IO.Path.Combine(replies, "sgame/role/get_user.txt");
		System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(file).Replace(" 1200,", " " + exp + ",").Replace("{[],0},", "{[{\"1001\",0,0,0,3,0,0},{\"1002\",0,0,0,3,0,0}],0},"));
		return replies;
	}

	/// <summary>
	/// True while the title bar's tip content is active in the hierarchy, inactive parents
	/// included.
	/// </summary>
	internal static bool BarTip(Component view) => view.GetComponentInChildren<CommonUserTittle>().transform.Find("Tips/Content").gameObject.activeInHierarchy;

	[Fact]
	public void A_level_2_player_is_refused_stage_1_3_of_level_3_with_its_tip_and_a_tap_on_passed_1_2_opens_its_description()
	{
		// With exp 200 the player is level 2, below stage 1003's level, which still becomes the
		// current stage.
		TestGame.StartAsReturningPlayer(StagesPassed(200)); // level 2 (UserConfig); LevelConfig 1003's maxLv is 3
		TestGame.Click("MainUIView", "Level");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && !TestGame.Shown("MainUIView") && LevelModel.inst.CurrentLevelData?.Id == "1003", 600));
		// On passed 1-2's node of the map: a tap opens its description, a drag none.
		var view = (LevelView)BaseView.showViewDic["LevelView"];
		// The chapter map's own camera projects stage 1002's node to the screen point the tap
		// uses.
		Camera camera = view.mChaperInst.mChapterCamera;
		Transform node = view.mChaperInst.mRecordChaper.levelTrans.Single(t => t.name == "1002");
		Assert.False(BarTip(view)); // the title bar's coin tip, shown only while a coin is held: not on the map, nor on a stage's description
		Assert.Empty(new[] { "Content/tempLevel", "Content/tempStar", "UserTitle", "ChooseRole", "AwardPreView", "ChaperAward", "Sweep", "LevelInfo", "BuyNum", "LevelDesc/Item" }
			.Where(t => view.transform.Find(t).gameObject.activeSelf)); // the picker's, the title bar's, the panels' and the awards' templates: their copies are shown
		PveClickTests.TapAt(camera, node);
		// The description's title confirms which stage the tap hit.
		Assert.True(TestGame.RunUntil(() => view.mLevelDescriptionView?.transform.Find("Content/title").GetComponent<UILabel>().text == "Stage 1-2", 60));
		Assert.False(BarTip(view.mLevelDescriptionView));
		Assert.Equal(3, view.mLevelDescriptionView.transform.Find("Content/bottomBox/awards/Scroll/awards_list").GetComponentsInChildren<CommonItem>().Length); // its drops (LevelConfig awards)
		Transform help = view.mLevelDescriptionView.transform.Find("Content/starEva/tip"); // the star help, shown while its star icon is held
		// The star icon is pressed only once the description panel is drawn (its alpha above 0).
		Assert.True(TestGame.RunUntil(() => view.mLevelDescriptionView.GetComponent<UIPanel>().finalAlpha > 0)); // drawn
		Assert.False(help.gameObject.activeSelf);
		GameObject star = TestGame.PointAt(view.mLevelDescriptionView.transform.Find("Content/starEva/icon"));
		// Press and release are sent apart, so the help is seen shown while held and hidden once
		// let go.
		UICamera.Press(star, true);
		Assert.True(help.gameObject.activeSelf);
		Assert.Equal(new[] { "Win with at most one hero fallen", "Win with no hero fallen" }, new[] { "twoStar", "threeStar" }.Select(n => help.Find(n).GetComponent<UILabel>().text));
		UICamera.Press(star, false);
		Assert.False(help.gameObject.activeSelf);
		UICamera.Click(view.mLevelDescriptionView.transform.Find("Content/back").gameObject); // back to the map
		Assert.True(TestGame.RunUntil(() => view.mLevelDescriptionView == null));
		// Pressed on the node, moved 100 pixels right for one frame, moved back and released: NGUI
		// treats the moved press as a drag, so no description opens.
		Vector3 at = camera.WorldToScreenPoint(node.position);
		Input.mousePosition = at; // a drag away and back: no click for NGUI, though let go where pressed
		Engine.KeyDown = KeyCode.Mouse0;
		Engine.Frame();
		Input.mousePosition = at + new Vector3(100, 0);
		Engine.Frame();
		Input.mousePosition = at;
		Engine.KeyUp = KeyCode.Mouse0;
		Engine.RunFrames(10);
		Assert.Empty(view.GetComponentsInChildren<LevelDescriptionView>());
		// GoNextLevel moves to stage 1-3; its fight button is refused by level with that tip and
		// no fight request.
		TestGame.Click("LevelView", "GoNextLevel");
		TestGame.Click("LevelView", "next");
		Assert.Equal(Lang.get("tips_cantOpenForLv"), Tip());
		Assert.Empty(ActivityTests.Sent("/sgame/duplicate/fight"));
		// A swipe right on the chapter map steps back to stage 1-2.
		PveClickTests.Swipe(new Vector3(200, 200), new Vector3(500, 200)); // right on the chapter map: back to its large stage 1-2
		Assert.Equal("1002", LevelModel.inst.CurrentLevelData.Id);
		TestGame.Stop();
	}

	[Fact]
	public void A_passed_stages_story_is_replayed_in_its_fight_and_the_list_comes_back()
	{
		// Default exp, with stages 1-1 and 1-2 passed, so their stories can be replayed.
		TestGame.StartAsReturningPlayer(StagesPassed());
		TestGame.Click("MainUIView", "Level");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData != null, 600));
		TestGame.Click("LevelView", "Story");
		FUIButton row = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("StoryRePlayView") && (row = TestGame.Find<FUIScrollView>("StoryRePlayView", "Scroll")
			.GetComponentsInChildren<FUIButton>().FirstOrDefault(b => b.transform.Find("Name").GetComponent<FUILabel>().text == "The gate of the sanctuary")) != null));
		UICamera.Click(row.gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("StoryChatView"), 30 * 30));
		// The replay asks for stage 1002's story play and stays in replay mode until the list
		// comes back.
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/role/get_theatre_play") && q.Contains("sid: 1002"));
		Assert.True(StoryRePlayModel.Inst.IsRePlay);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("StoryRePlayView") && !StoryRePlayModel.Inst.IsRePlay, 30 * 60));
		// No role title may outlive the replay.
		Assert.Empty(Object.FindObjectsOfType<RoleTitleItem>()); // the story's roles went with it (StorySceneManager drops them on RemoveRole); their titles had thrown in the next fight
		TestGame.Stop();
	}

	[Fact]
	public void The_boss_challenge_opens_from_the_hub_with_the_challenges_left_and_the_bosses_passed()
	{
		TestGame.StartAsReturningPlayer();
		OpenTrial(0);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BossFightMainView") && !TestGame.Shown("TrialView")));
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/challenge_boss/get_challenge_boss_info"));
		Assert.Equal("Challenges left: 2/3", TestGame.Find<UILabel>("BossFightMainView", "LeftTimes").text);
		// The reply records difficulty 1 as the best passed on boss "1".
		Assert.Equal(1, BossFightModel.inst.HasFightBossMostDifDic["1"]);
		// A swipe left on the bosses (RoleTex), all seven loaded, steps to the next: it stands where today's stood, and nothing throws.
		Transform stand = BaseView.showViewDic["BossFightMainView"].transform.Find("Boss3DView/StandPosRoot");
		// All seven boss models are loaded when each of their ShowRoleEx holders has a child.
		Assert.True(TestGame.RunUntil(() => stand.GetComponentsInChildren<ShowRoleEx>().Count(m => m.transform.childCount > 0) == 7, 300));
		int today = BossFightModel.inst.GetTodayBossLevelId();
		// At rest neither a boss's page nor a locked boss's tip stands shown (templates: a press shows their copies).
		Assert.Empty(new[] { "BossInfo", "BossTip" }.Where(p => BaseView.showViewDic["BossFightMainView"].transform.Find(p).gameObject.activeSelf));
		// A press with the pointer on tomorrow's boss shows its tip (its name, its awards); its release leaves every boss shown.
		Engine.RunFrames(30, 0.1f); // the login's view gone (it closes a second after), whose close would show the bosses again
		var view = BaseView.showViewDic["BossFightMainView"];
		var camera = view.transform.Find("Boss3DView/RoleCamera").GetComponent<Camera>();
		string tomorrow = BossFightModel.inst.GetTomorrowBossId();
		// The pointer is put on tomorrow's model (stand Boss<id>/<id>, its first child) before the
		// press on the texture.
		Input.mousePosition = camera.WorldToScreenPoint(stand.Find("Boss" + tomorrow + "/" + tomorrow).GetChild(0).position);
		var tex = view.transform.Find("RoleTex").gameObject;
		UICamera.Press(tex, true);
		Assert.True(TestGame.RunUntil(() => view.GetComponentInChildren<BossTip>()?.GetComponentsInChildren<CommonItem>().Length > 0, 60));
		Assert.Equal("Boss " + tomorrow, view.GetComponentInChildren<BossTip>().transform.Find("Content/Name").GetComponent<UILabel>().text);
		Engine.RunFrames(10); // held
		UICamera.Press(tex, false);
		Engine.RunFrames(10);
		Assert.Null(view.GetComponentInChildren<BossTip>());
		Assert.True(view.transform.Find("Boss3DView").gameObject.activeSelf);
		Vector3 front = stand.Find("Boss" + today).localPosition;
		string swiped = TestGame.Logged(() => { PveClickTests.Swipe(new Vector3(900, 360), new Vector3(500, 360)); Engine.RunFrames(30, 0.1f); });
		Assert.DoesNotContain("Exception", swiped);
		// After the swipe left the next boss stands at today's front spot; the next id wraps after
		// 7: today 3 gives 4, today 7 gives 1.
		Assert.Equal(front, stand.Find("Boss" + (today % 7 + 1)).localPosition);
		// Today's boss is tapped where it now stands, beside the front, and opens its page with
		// two difficulties.
		PveClickTests.TapAt(camera, stand.Find("Boss" + today + "/" + today).GetChild(0), tex); // today's boss, now beside the front: its page opens
		Assert.True(TestGame.RunUntil(() => view.GetComponentsInChildren<BossFightDiffItem>().Length == 2, 300));
		// The week's chest, no pass-all award to claim: its preview lists the award of each difficulty (BossFightPassReward), with nothing thrown.
		TestGame.Click("BossFightMainView", "RewardBtn");
		BossFightPassAllReward week = null;
		Assert.True(TestGame.RunUntil(() => (week = BaseView.showViewDic["BossFightMainView"].GetComponentInChildren<BossFightPassAllReward>()) != null));
		Assert.Empty(TestGame.ShownOf(week, "BossTip").Concat(TestGame.ShownOf(view, "CommonGetAwardView"))); // the page's boss tip's and award popup's templates
		string[] rows = null;
		string log = TestGame.Logged(() =>
		{
			TestGame.Press(week.transform.Find("Reward/rewardBox").GetComponent<FUIButton>());
			Assert.True(TestGame.RunUntil(() => (rows = week.GetComponentsInChildren<BossFightRewardInfoPanel>().SelectMany(p => p.GetComponentsInChildren<UILabel>())
				.Where(l => l.name == "Level").Select(l => l.text).ToArray()).Length == 2));
			// Ten more frames inside the logging, so an exception thrown just after the rows show
			// is still caught.
			TestGame.RunUntil(() => false, 10);
		});
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(new[] { "Difficulty 1", "Difficulty 2" }, rows);
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["BossFightMainView"], "passAllBoss")); // the chest's page template: the press showed a copy
		// Only the preview opens: no award is claimed.
		Assert.Empty(ActivityTests.Sent("/sgame/challenge_boss/award_challenge_boss"));
		TestGame.Click("BossFightMainView", "ReturnBtn");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("BossFightMainView")));
		TestGame.Stop();
	}

	[Fact]
	public void The_cloth_trial_refuses_a_player_below_level_20_with_its_message()
	{
		TestGame.StartAsReturningPlayer();
		OpenTrial(2);
		// Below level 20 the hub's third mode gives a message box instead of opening, and nothing
		// is asked of the server.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("The cloth trial opens at level 20.", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.False(TestGame.Shown("ClothTrialView"));
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/cloth_challenge/"));
		TestGame.Stop();
	}

	[Fact]
	public void A_level_20_player_opens_the_cloth_trial_with_the_trials_left_today()
	{
		// Player rewrites the replies for 20000 exp, level 20 by the assertion below.
		string replies = PvpTests.Player(20000, TestGame.Replies()); // with the login slots a level-20 player's second login step reads
		string log = TestGame.Logged(() =>
		{
			TestGame.StartAsReturningPlayer(replies);
			OpenTrial(2);
			// The remaining count is filled once the challenge info arrives; an empty label means
			// not yet.
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("ClothTrialView") && TestGame.Find<FUILabel>("ClothTrialView", "remainTrialtCount").text != ""));
		});
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(20, UserInfoModel.inst.Lv);
		Assert.Equal("3/5", TestGame.Find<FUILabel>("ClothTrialView", "remainTrialtCount").text);
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/cloth_challenge/get_challenge_info"));
		TestGame.Stop();
	}

	/// <summary>The cloth trial of a level-23 player with <paramref name="rmb"/> diamonds; <paramref name="challenge"/> is its
	/// get_challenge_info reply (used, trials, bought, may buy, [{chapter, difficulty passed}]).</summary>
	static void OpenClothTrial(string challenge = null, int rmb = 500, int vipExp = 0)
	{
		// 26000 exp makes the player level 23; the file's diamonds (" 500,") and VIP exp fields
		// are then replaced by text match, so the default 500 writes the same value back.
		string replies = PvpTests.Player(26000, TestGame.Replies()), file = System.IO.Path.Combine(replies, "sgame/role/get_user.txt"); // level 23
		System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(file).Replace(" 500,", " " + rmb + ",").Replace(" 0,              % 6 vip exp", " " + vipExp + ", % 6 vip exp"));
		// Without a challenge string the recorded get_challenge_info reply is used as is.
		if (challenge != null) TestGame.Reply(replies, "/sgame/cloth_challenge/get_challenge_info", challenge);
		TestGame.StartAsReturningPlayer(replies);
		OpenTrial(2);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ClothTrialView") && TestGame.Find<FUILabel>("ClothTrialView", "remainTrialtCount").text != ""));
	}

	/// <summary>
	/// The labels named DiffcultLabel in the difficulty pickers, in hierarchy order.
	/// </summary>
	static string[] Difficulties() => BaseView.showViewDic["ClothTrialView"].GetComponentsInChildren<ClothTrialDiffcultChoose>()
		.SelectMany(w => w.GetComponentsInChildren<UILabel>()).Where(l => l.name == "DiffcultLabel").Select(l => l.text).ToArray();

	[Fact]
	public void A_cloth_trial_chapters_second_difficulty_is_fought_with_the_chosen_hero_and_its_win_uses_a_trial()
	{
		// Used 1 of 5 leaves 4; chapter 35501's difficulty 1 is recorded as won.
		OpenClothTrial("{1,5,0,3,[{35501,1}]}", vipExp: 700); // 4 of 5 left; the Bull's difficulty 1 won, so 2 is open
		TestGame.Click("ClothTrialView", "35501");
		Assert.True(TestGame.RunUntil(() => Difficulties().Length == 3, 300));
		Assert.Equal(new[] { "Difficulty 1", "Difficulty 2", "Difficulty 3" }, Difficulties());
		Assert.Equal("Opens at level 30.", BaseView.showViewDic["ClothTrialView"].GetComponentsInChildren<FUILabel>().Single(l => l.name == "Lvlimit").text); // 3 is locked below level 30
		Assert.Equal("Bull Garb Trial", TestGame.Find<UILabel>("ClothTrialView", "Title").text);
		// Each grid cell becomes its icon texture names and count labels joined by " x", e.g.
		// item_1001 and 2 give "item_1001 x2".
		System.Func<string[]> awards = () => BaseView.showViewDic["ClothTrialView"].GetComponentsInChildren<ClothSweepView>().SelectMany(v => v.transform.Find("Content/Scroll/Grid").Cast<Transform>())
			.Select(c => string.Join(" x", c.GetComponentsInChildren<FUITexture>().Where(t => t.name == "icon").Select(t => t.TextureName).Concat(c.GetComponentsInChildren<UILabel>().Where(l => l.name == "num").Select(l => l.text)))).ToArray();
		Assert.DoesNotContain("Exception", TestGame.Logged(() => { // difficulty 1, won, cleared at once (VIP 1): its awards listed and credited
			EquipmentTests.Tap<ClothTrialDiffcultChoose>("ClothTrialView", "quickBtn");
			// Waits until both cells are listed and the second already has its count.
			TestGame.RunUntil(() => awards().Length == 2 && awards()[1].Contains(" x"), 300); }));
		Assert.Equal(new[] { "item_1001 x2", "item_15001 x1" }, awards());
		// Bag counts after the clear: item 1001 at 7 and item 15001 at 4.
		Assert.Equal(new[] { 7, 4 }, new[] { "1001", "15001" }.Select(BagModel.inst.GetItemCountBySid)); // 5 + 2, 3 + 1
		EquipmentTests.Tap<ClothSweepView>("ClothTrialView", "cancel");
		TestGame.Click("ClothTrialView", "2");
		PveTests2.Pick("ClothTrialView", "102");
		Assert.Empty(new[] { "ClothTrialDiffcultView", "ChooseRole", "ClothSweep" }.Where(t => BaseView.showViewDic["ClothTrialView"].transform.Find(t).gameObject.activeSelf)); // templates: their copies are shown
		EquipmentTests.Tap<ChooseRoleWigets>("ClothTrialView", "attack");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		// The request's body is compared after cutting the path and its trailing space off the
		// logged request.
		Assert.Equal("{sceneId: 35501, difficulty: 2, array: \"102\", altarguardarray: \"\"}", ActivityTests.Sent("/sgame/cloth_challenge/fight").Single().Substring("/sgame/cloth_challenge/fight ".Length));
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		Assert.Contains("sid: 35501, difficulty: 2,", ActivityTests.Sent("/sgame/fight/result").Single());
		// 4 left before, one used by the clear and one by the win: 2.
		Assert.True(TestGame.RunUntil(() => ClothTrialModel.s_instance.m_remainTrialCount == 2)); // the clear's and the win's
		TestGame.Click("GameOverView", "next"); // back to the chapter's difficulties
		// Next returns to the chapter's three difficulties, allowed up to 1800.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ClothTrialView") && Difficulties().Length == 3, 1800));
		TestGame.Stop();
	}

	[Fact]
	public void A_cloth_trial_attempt_is_bought_for_its_diamonds()
	{
		OpenClothTrial();
		TestGame.Click("ClothTrialView", "addTrialtCountButton");
		// The recorded reply's first purchase costs 20 diamonds, with 3 purchases left.
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("ClothTrialView", "CostCount").text == "X20"));
		Assert.Equal("Buys left today: 3", TestGame.Find<FUILabel>("ClothTrialView", "Content2").text);
		TestGame.Click("ClothTrialView", "rightButton");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("ClothTrialView", "remainTrialtCount").text == "4/5", 300));
		Assert.Single(ActivityTests.Sent("/sgame/cloth_challenge/buy_times"));
		// 500 diamonds less the 20 paid.
		Assert.Equal(480, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	[Fact]
	public void With_too_few_diamonds_a_cloth_trial_attempt_is_not_bought_and_recharge_is_offered()
	{
		// Used 2 of 5 shows 3/5, one attempt already bought makes the next cost 40, and 30
		// diamonds are too few.
		OpenClothTrial("{2,5,1,3,[]}", 30); // the second purchase costs 40
		TestGame.Click("ClothTrialView", "addTrialtCountButton");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("ClothTrialView", "CostCount").text == "X40"));
		TestGame.Click("ClothTrialView", "rightButton");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds. Recharge now?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Empty(ActivityTests.Sent("/sgame/cloth_challenge/buy_times"));
		// The count stays 3/5 and no purchase is sent.
		Assert.Equal("3/5", TestGame.Find<FUILabel>("ClothTrialView", "remainTrialtCount").text);
		TestGame.Stop();
	}

	[Fact]
	public void The_cloth_trials_question_button_lists_its_answers()
	{
		OpenClothTrial();
		TestGame.Click("ClothTrialView", "questionButton");
		string[] rows = null;
		// Only non-empty label texts count; the view is read once it shows its two.
		Assert.True(TestGame.RunUntil(() => (rows = BaseView.showViewDic["ClothTrialView"].GetComponentsInChildren<ClothTrialQuestionView>()
			.SelectMany(q => q.GetComponentsInChildren<UILabel>()).Select(l => l.text).Where(t => t != "").ToArray()).Length == 2, 300));
		Assert.Contains("A won difficulty can be cleared at once from its row.", rows);
		Assert.False(BaseView.showViewDic["ClothTrialView"].transform.Find("question").gameObject.activeSelf); // their template: its copy is shown
		TestGame.Stop();
	}

	[Fact]
	public void Six_stars_in_chapter_1_claim_its_three_star_award_but_not_the_nine_star_one()
	{
		TestGame.StartAsReturningPlayer(StagesPassed());
		TestGame.Click("MainUIView", "Level");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData != null, 600));
		// Two stages won with three stars each make six stars: the 3-star tier is reached, the
		// 9-star one is not.
		Transform[] gears = StarBoxGears(2);
		Assert.Equal(new[] { "3", "9" }, gears.Select(g => g.Find("tip/val").GetComponent<UILabel>().text));
		Assert.False(gears[1].Find("get").gameObject.activeSelf);
		// Read as getted/noGet for each tier: the reached tier shows neither, the 9-star tier
		// shows noGet.
		Assert.Equal(new[] { false, false, false, true }, gears.SelectMany(g => new[] { g.Find("getted"), g.Find("noGet") }).Select(t => t.gameObject.activeSelf)); // the reached tier neither mark, the other "not reached"
		UICamera.Click(gears[0].Find("get").gameObject);
		Assert.True(TestGame.RunUntil(() => gears[0].Find("getted").gameObject.activeSelf && !gears[0].Find("get").gameObject.activeSelf));
		// The claim names chapter 1 and index 1, the first tier.
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/duplicate/star_award") && q.Contains("chapter: \"1\"") && q.Contains("index: \"1\""));
		Assert.True(LevelModel.inst.ChapterDatas["1"].Awards[0].IsGet);
		SocialTests.AtRest("LevelView", "Item", "GetAward"); // the award square's and award popup's templates: the code showed their copies
		TestGame.Stop();
	}

	/// <summary>The shown chapter's star box opened: its award tiers, once <paramref name="count"/> are listed.</summary>
	static Transform[] StarBoxGears(int count)
	{
		// Opens the star box and collects its tiers: table rows whose tip/val has text, sorted by
		// name, read once exactly count are there.
		TestGame.Click("LevelView", "bx");
		Transform[] gears = null;
		Assert.True(TestGame.RunUntil(() => (gears = BaseView.showViewDic["LevelView"].GetComponentsInChildren<ChapterAwardsView>()
			.SelectMany(v => v.transform.Find("Content/gears/Table").Cast<Transform>()).Where(t => t.Find("tip/val").GetComponent<UILabel>().text != "").OrderBy(t => t.name).ToArray()).Length == count));
		return gears;
	}

	[Fact]
	public void Stage_1_13_won_by_a_level_5_player_past_1_3_and_again_which_as_a_small_stage_is_not_fought_again()
	{
		// Stages 1-1 to 1-3 recorded won, then stage 30012 is fought to its result.
		BattleTests.Fight(new[] { "101", "102" }, MainCityTests.Won("{1001,0,0,1,3,0,0},{1002,0,0,1,3,0,0},{1003,0,0,1,3,0,0}"), "30012");
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		TestGame.Click("GameOverView", "Jump");
		TestGame.Click("GameOverView", "again");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("GameOverView") && TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData != null, 900));
		Assert.Equal("30012", LevelModel.inst.CurrentLevelData.Id);
		// The stage is not fought again: the tip shows and only the first fight's request was
		// sent.
		TestGame.Click("LevelView", "next");
		Assert.Equal("This stage cannot be challenged again.", Tip());
		Assert.Single(TestGame.Server.Requests, q => q.StartsWith("/sgame/duplicate/fight"));
		TestGame.Stop();
	}

	[Fact]
	public void Stage_3_3_is_the_newest_stage_of_a_level_11_player_past_chapter_1_and_continue_after_its_win_shows_chapter_3()
	{
		// Stage 30003 is fought, and the one result request names it.
		BattleTests.Fight(new[] { "101", "102" }, PastChapter1(), "30003");
		Assert.Contains("sid: 30003", ActivityTests.Sent("/sgame/fight/result").Single());
		TestGame.Click("GameOverView", "Jump");
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("GameOverView") && TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData != null, 900));
		Assert.Equal(("3", "30003"), (LevelModel.inst.CurrentChapterData.Id, LevelModel.inst.CurrentLevelData.Id));
		Assert.True(LevelModel.inst.CurrentLevelData.Pass);
		// Chapter 3's star box: the 3 stars won of its one tier's 3 (ChapterStarAwardsConfig 3_1), whose window lists its two awards to claim
		Assert.Equal("3/3", BaseView.showViewDic["LevelView"].transform.Find("Content/bx/tip/star").GetComponent<UILabel>().text);
		Transform gear = StarBoxGears(1).Single();
		Assert.Equal("3", gear.Find("tip/val").GetComponent<UILabel>().text);
		Assert.Equal(2, gear.Find("awards/Table").GetComponentsInChildren<CommonItem>().Length);
		Assert.True(gear.Find("get").gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void Past_chapter_1_the_elite_stage_is_won_from_its_button_which_opens_the_nightmare_stage_whose_extra_box_claims_both_awards()
	{
		// The get_user rewrite sets VIP exp 700 by matching the field's exact text and spacing.
		string replies = PastChapter1(), user = System.IO.Path.Combine(replies, "sgame/role/get_user.txt"); // a VIP 3 player (VIP exp 700)
		System.IO.File.WriteAllText(user, System.IO.File.ReadAllText(user).Replace(" 0,              % 6 vip exp", " 700,            % 6 vip exp"));
		TestGame.StartAsReturningPlayer(replies);
		TestGame.Click("MainUIView", "Level");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && LevelModel.inst.CurrentChapterData?.Id == "3", 600));
		TestGame.Click("LevelView", "EM");
		// EM before the elite stage is won gives the open condition's tip and opens nothing.
		Assert.Equal("Clear the Elite chapter Elite 1", Tip()); // nightmare 1 opens once elite 1 is won (ChapterConfig openCon)
		string[] team = { "101", "102", "103", "104", "105" };
		// JY opens elite chapter 101, EM nightmare chapter 201 (now open); each is won and the
		// result closed back to the stage screen before the next.
		foreach (string style in new[] { "JY", "EM" })
		{
			TestGame.Click("LevelView", style);
			Assert.True(TestGame.RunUntil(() => LevelModel.inst.CurrentChapterData?.Id == (style == "JY" ? "101" : "201") && !TestGame.Shown("CloudView"), 600));
			BattleTests.Attack(team);
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
			TestGame.Click("GameOverView", "Jump");
			TestGame.Click("GameOverView", "next");
			Assert.True(TestGame.RunUntil(() => !TestGame.Shown("GameOverView") && TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData != null, 900));
		}
		// The sid of each result request, in the order sent: the elite stage's, then the nightmare
		// one's.
		Assert.Equal(new[] { "sid: 10101", "sid: 20101" }, ActivityTests.Sent("/sgame/fight/result").Select(q => Regex.Match(q, "sid: \\d+").Value));
		Assert.True(LevelModel.inst.CheckChaperPass("101") && LevelModel.inst.CheckChaperPass("201"));
		// Each won stage offers its resets: its own one (LevelConfig) and VIP 3's, two for elite stages, one for nightmare ones (VipConfig).
		Assert.Equal(new[] { 3, 2 }, new[] { "10101", "20101" }.Select(l => LevelModel.inst.GetLevelDataByLevelId(l).ResetTimes));
		TestGame.Click("LevelView", "ExtraBox");
		// Claim "0" then "1": the button sits under the row of that name and counts only once its
		// click callback is set and the network mask is gone.
		foreach (string claim in new[] { "0", "1" }) // the first win's, then the three stars'
		{
			FUIButton get = null;
			Assert.True(TestGame.RunUntil(() => (get = BaseView.showViewDic["LevelView"].GetComponentsInChildren<EMExtraGiftView>().SelectMany(v => v.GetComponentsInChildren<FUIButton>())
				.SingleOrDefault(b => b.name == "GetButtonSprite" && b.transform.parent.parent.name == claim && b.OnClickCallbackEnabledBtn != null)) != null && !TestGame.NetMask()));
			UICamera.Click(get.gameObject);
			CommonGetAwardView awards = null;
			Assert.True(TestGame.RunUntil(() => (awards = BaseView.showViewDic["LevelView"].GetComponentInChildren<CommonGetAwardView>()) != null));
			// Inactive labels are searched too; the first claim shows 1000, the second 2.
			Assert.Equal(claim == "0" ? "1000" : "2", awards.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "num").text); // StageExtraAwardsConfig 1
			// The popup is closed and gone before the next claim is looked for.
			awards.Close();
			Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["LevelView"].GetComponentInChildren<CommonGetAwardView>() == null));
		}
		Assert.Equal(new[] { "/sgame/duplicate/nightmare_award {sid: 20101, type: 0}", "/sgame/duplicate/nightmare_award {sid: 20101, type: 1}" }, ActivityTests.Sent("/sgame/duplicate/nightmare_award"));
		// With both claimed, the nightmare stage's extra gift is finished.
		Assert.True(LevelModel.inst.GetLevelDataByLevelId("20101").ExtraGiftGetFinish());
		TestGame.Stop();
	}

	// A level-11 player who won chapter 1 (1-1..1-3, 1-13): the stage screen opens on chapter 3.
	static string PastChapter1() => PvpTests.Player(5500, MainCityTests.Won("{1001,0,0,1,3,0,0},{1002,0,0,1,3,0,0},{1003,0,0,1,3,0,0},{30012,0,0,1,3,0,0}"));

	[Fact]
	public void Chapter_3s_arrows_go_behind_the_cloud_left_right_left_and_next_stage_returns_to_3_3_with_no_exception()
	{
		// The level-11 player past chapter 1 opens the stage screen on chapter 3.
		TestGame.StartAsReturningPlayer(PastChapter1());
		TestGame.Click("MainUIView", "Level");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && LevelModel.inst.CurrentChapterData?.Id == "3", 600));
		string log = TestGame.Logged(() =>
		{
			// "" stands for the next-stage button; the others are the L and R arrows.
			foreach (string arrow in new[] { "L", "R", "L", "" })
			{
				GameObject button = BaseView.showViewDic["LevelView"].transform.Find(arrow == "" ? "Content/GoNextLevel" : "Content/" + arrow + "/arrow").gameObject;
				// Clicked only once the button is active and no network mask is up.
				Assert.True(TestGame.RunUntil(() => button.activeInHierarchy && !TestGame.NetMask()));
				UICamera.Click(button);
				// Each move passes through the cloud view: shown, then closed.
				Assert.True(TestGame.RunUntil(() => TestGame.Shown("CloudView")));
				Assert.True(TestGame.RunUntil(() => !TestGame.Shown("CloudView"), 300));
				// After L the map is on chapter 1 at 30012; after R or next stage it is back on
				// chapter 3 at 30003.
				Assert.Equal(arrow == "L" ? ("1", "30012") : ("3", "30003"), (LevelModel.inst.CurrentChapterData.Id, LevelModel.inst.CurrentLevelData.Id));
			}
		});
		Assert.DoesNotContain("Exception", log); // the cloud's close listener, added at each transition, runs once
		TestGame.Stop();
	}

	[Fact]
	public void Hades_invasion_locked_until_level_45_shows_its_condition_and_does_not_open()
	{
		TestGame.StartAsReturningPlayer();
		// Mode 7 is the hub's opening mode, so this presses no arrow and taps Trial008's icon
		// directly.
		OpenTrial(7);
		// 60 frames pass so a view that would open has time to show.
		TestGame.RunUntil(() => false, 60);
		Transform condition = BaseView.showViewDic["TrialView"].transform.Find("Content/Trial008/Condition");
		Assert.True(condition.gameObject.activeSelf);
		Assert.Equal("This feature is not open yet.", condition.Find("Con").GetComponent<UILabel>().text);
		Assert.False(TestGame.Shown("HadesInvasionView"));
		// A locked mode asks nothing of the Hades invasion endpoints.
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/hades_invasion/"));
		TestGame.Stop();
	}
}
