extern alias gs;
using System.Linq;
using UnityEngine;
using Xunit;

public class PveTests
{
	[Fact]
	public void Pause_in_a_stage_fight_stops_the_battle_and_continue_resumes_it()
	{
		BattleTests.EnterStage(new[] { "101", "102" }, "{1,[],3}");
		TestGame.Click("BattleView", "PauseBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("PauseView")));
		Assert.Equal(99, BattleSceneManager.inst.PauseCount);
		TestGame.Click("PauseView", "continueButton");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("PauseView")));
		Assert.Equal(0, BattleSceneManager.inst.PauseCount);
		TestGame.Stop();
	}

	[Fact]
	public void Leaving_a_stage_fight_from_the_pause_menu_returns_to_the_stage_screen()
	{
		BattleTests.EnterStage(new[] { "101", "102" }, "{1,[],3}");
		TestGame.Click("BattleView", "PauseBtn");
		TestGame.Click("PauseView", "exitButton");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && !TestGame.Shown("BattleView") && !TestGame.Shown("PauseView"), 600));
		Assert.False(TestGame.Shown("GameOverView"));
		TestGame.Stop();
	}

	[Fact]
	public void The_statistics_of_a_won_fight_list_each_hero_with_the_damage_dealt_then_taken()
	{
		BattleTests.Fight(new[] { "101", "102" }, "{1,[],3}");
		TestGame.Click("GameOverView", "Jump");
		TestGame.Click("GameOverView", "data");
		Transform[] mine = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("FightDataView") && (mine = TestGame.Find<UIGrid>("FightDataView", "my").transform.Cast<Transform>().ToArray()).Length > 0));
		Assert.Equal(new[] { "h101", "h102" }, mine.Select(t => t.name).OrderBy(n => n));
		Assert.Equal("Damage dealt (my team)", TestGame.Find<FUILabel>("FightDataView", "myTitle").text);
		Assert.True(mine.Sum(t => t.Find("harm").GetComponent<FUIProgress>().Value) > 0);
		TestGame.Click("FightDataView", "RightButtonSprite");
		Assert.Equal("Damage taken (my team)", TestGame.Find<FUILabel>("FightDataView", "myTitle").text);
		TestGame.Stop();
	}

	[Fact]
	public void A_won_fight_replays_from_its_command_log_to_the_same_result_without_a_second_upload()
	{
		BattleTests.Fight(new[] { "101", "102" }, "{1,[],3}");
		TestGame.Click("GameOverView", "Jump");
		TestGame.Click("GameOverView", "video");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleBackView") && !TestGame.Shown("GameOverView"), 600));
		Assert.True(BattleBackModel.inst.IsLogBattle);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		Assert.Single(TestGame.Server.Requests, q => q.StartsWith("/sgame/fight/result"));
		TestGame.Stop();
	}

	/// <summary>The challenge hub from the main city, turned until the mode is centred, then its icon tapped.</summary>
	static void OpenTrial(int mode)
	{
		TestGame.Click("MainUIView", "ClothTrial");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TrialView")));
		while ((TrialModel.s_instance.mCurrentNum + 7) % 8 != mode) TestGame.Click("TrialView", "LeftBtn");
		GameObject icon = null;
		Assert.True(TestGame.RunUntil(() => (icon = BaseView.showViewDic["TrialView"].transform.Find("Content/Trial00" + (mode + 1) + "/icon").gameObject).GetComponent<BoxCollider>().enabled));
		UICamera.Click(icon);
	}

	[Fact]
	public void The_challenge_hub_turns_its_modes_and_goes_back_to_the_main_city()
	{
		TestGame.StartAsReturningPlayer();
		TestGame.Click("MainUIView", "ClothTrial");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TrialView") && !TestGame.Shown("MainUIView")));
		Assert.Equal(8, TrialModel.s_instance.mCurrentNum);
		TestGame.Click("TrialView", "LeftBtn");
		Assert.Equal(9, TrialModel.s_instance.mCurrentNum);
		TestGame.Click("TrialView", "RightBtn");
		TestGame.Click("TrialView", "RightBtn");
		Assert.Equal(7, TrialModel.s_instance.mCurrentNum);
		TestGame.Click("TrialView", "BackBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && !TestGame.Shown("TrialView")));
		TestGame.Stop();
	}

	[Fact]
	public void A_heros_kill_skill_in_stage_1_1_plays_its_story_and_saves_it_as_seen()
	{
		BattleTests.EnterStage(new[] { "101", "102" }, "{1,[],3}");
		TestGame.Click("BattleView", "autoFightButton");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("StoryChatView"), 30 * 60));
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Any(q => q.StartsWith("/sgame/role/set_theatre_port") && q.Contains("id: \"9001\"")), 600));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		TestGame.Stop();
	}

	static string Tip()
	{
		string tip = null;
		TestGame.RunUntil(() => TestGame.Shown("SmallTipsView") && (tip = ((SmallTipsView)BaseView.showViewDic["SmallTipsView"]).mLastStr) != "");
		return tip;
	}

	[Fact]
	public void Yesterdays_missed_exp_is_claimed_free_and_the_claimed_money_row_has_no_button()
	{
		string replies = TestGame.Replies();
		TestGame.Reply(replies, "/sgame/resource_recovery/get_resource_recovery_info", "{1765590000,{5,2},[\"money\"]}");
		TestGame.StartAsReturningPlayer(replies);
		TestGame.Click("MainUIView", "FindResource");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RetrieveResourceView") && Rows().Length == 2));
		UICamera.Click(TestGame.Find<UIToggle>("RetrieveResourceView", "ExperienceTag").gameObject);
		// 100 exp x2, the reply's multiple
		Assert.True(TestGame.RunUntil(() => Rows().Length == 2 && Rows()[0].GetComponentsInChildren<FUILabel>().Single(l => l.name == "num").text == "200"));
		Transform free = Rows()[0];
		Assert.Equal(new[] { "Free", "Full" }, Rows().Select(r => r.Find("FindLabel").GetComponent<FUILabel>().text));
		UICamera.Click(free.Find("btn").gameObject);
		Assert.True(TestGame.RunUntil(() => free.Find("GotAwards").gameObject.activeSelf && !free.Find("btn").gameObject.activeSelf));
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/resource_recovery/get_resource_recovery_award") && q.Contains("type: \"exp\""));
		UICamera.Click(TestGame.Find<UIToggle>("RetrieveResourceView", "MoneyTag").gameObject);
		Assert.True(TestGame.RunUntil(() => Rows().Length == 2 && Rows()[0].Find("GotAwards").gameObject.activeSelf));
		Assert.False(Rows()[0].Find("btn").gameObject.activeSelf);
		TestGame.Stop();
	}

	static Transform[] Rows() => TestGame.Find<FUIScrollView>("RetrieveResourceView", "sv").transform.Cast<Transform>()
		.Where(t => t.Find("FindLabel").GetComponent<FUILabel>().text != "").OrderBy(t => t.name).ToArray();

	[Fact]
	public void Story_replay_lists_chapter_ones_stories_and_an_unpassed_stage_cannot_be_replayed()
	{
		TestGame.StartAsReturningPlayer();
		BattleTests.StandInArt();
		TestGame.Click("MainUIView", "Level");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData != null, 600));
		TestGame.Click("LevelView", "Story");
		FUIButton[] rows = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("StoryRePlayView") && (rows = TestGame.Find<FUIScrollView>("StoryRePlayView", "Scroll")
			.GetComponentsInChildren<FUIButton>().Where(b => b.transform.parent.name == "Scroll").ToArray()).Length == 2));
		Assert.Equal(new[] { "After the battle", "The gate of the sanctuary" }, rows.Select(r => r.transform.Find("Name").GetComponent<FUILabel>().text).OrderBy(t => t));
		Assert.Equal("Chapter 1", TestGame.Find<FUILabel>("StoryRePlayView", "Name").text);
		UICamera.Click(rows[0].gameObject);
		Assert.Equal("Pass this stage first.", Tip());
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/role/get_theatre_play"));
		TestGame.Stop();
	}

	/// <summary>A player who has passed stages 1-1 and 1-2 with three stars: the chapters field of role/get_user.</summary>
	static string StagesPassed()
	{
		string replies = TestGame.Replies(), file = System.IO.Path.Combine(replies, "sgame/role/get_user.txt");
		System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(file).Replace("{[],0},", "{[{\"1001\",0,0,0,3,0,0},{\"1002\",0,0,0,3,0,0}],0},"));
		return replies;
	}

	[Fact]
	public void A_passed_stages_story_is_replayed_in_its_fight_and_the_list_comes_back()
	{
		TestGame.StartAsReturningPlayer(StagesPassed());
		BattleTests.StandInArt();
		TestGame.Click("MainUIView", "Level");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData != null, 600));
		TestGame.Click("LevelView", "Story");
		FUIButton row = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("StoryRePlayView") && (row = TestGame.Find<FUIScrollView>("StoryRePlayView", "Scroll")
			.GetComponentsInChildren<FUIButton>().FirstOrDefault(b => b.transform.Find("Name").GetComponent<FUILabel>().text == "The gate of the sanctuary")) != null));
		UICamera.Click(row.gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("StoryChatView"), 30 * 30));
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/role/get_theatre_play") && q.Contains("sid: 1002"));
		Assert.True(StoryRePlayModel.Inst.IsRePlay);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("StoryRePlayView") && !StoryRePlayModel.Inst.IsRePlay, 30 * 60));
		TestGame.Stop();
	}

	[Fact]
	public void The_boss_challenge_opens_from_the_hub_with_the_challenges_left_and_the_bosses_passed()
	{
		TestGame.StartAsReturningPlayer();
		OpenTrial(0);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BossFightMainView") && !TestGame.Shown("TrialView")));
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/challenge_boss/get_challenge_boss_info"));
		Assert.Equal("Challenges left: 2", TestGame.Find<UILabel>("BossFightMainView", "LeftTimes").text);
		Assert.Equal(1, BossFightModel.inst.HasFightBossMostDifDic["1"]);
		TestGame.Click("BossFightMainView", "ReturnBtn");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("BossFightMainView")));
		TestGame.Stop();
	}

	[Fact]
	public void The_cloth_trial_refuses_a_player_below_level_20_with_its_message()
	{
		TestGame.StartAsReturningPlayer();
		OpenTrial(2);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("The cloth trial opens at level 20.", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.False(TestGame.Shown("ClothTrialView"));
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/cloth_challenge/"));
		TestGame.Stop();
	}
}
