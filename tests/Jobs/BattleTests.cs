extern alias gs;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	const string Hero = ",100,1000,0,0,0,[],0,[],[],[],[],0,[],[]}";

	/// <summary>Stage 1-1 (or the newest stage) from the main city up to the attack button; the fight then runs on the shipped
	/// duplicate/fight and fight/result replies, or on a result a test gives (its awards).</summary>
	internal static void EnterStage(string[] team, string replies = null, string stage = "1001", string result = null, string[] owned = null)
	{
		replies = replies ?? TestGame.Replies();
		TestGame.Reply(replies, "/sgame/hero/get_hero_info", "{hero,{" + string.Join(",", (owned ?? team).Select(s => "{\"" + s + "\"" + Hero)) + "}}");
		if (result != null) TestGame.Reply(replies, "/sgame/fight/result", result);
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));

		TestGame.Click("MainUIView", "Level");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData != null, 600));
		Attack(team, (owned ?? team).Length);
	}

	/// <summary>The newest stage of the stage screen's style, from its description's attack button: the team picked, then
	/// attack (a team short of the heroes listed fights anyway).</summary>
	internal static void Attack(string[] team, int listed = 0, bool back = false)
	{
		if (listed == 0) listed = team.Length;
		TestGame.Click("LevelView", "GoNextLevel");
		TestGame.Click("LevelView", "next");
		Assert.True(TestGame.RunUntil(() => Heroes().Length >= listed, 300));
		if (back) // the picker's back: the stage screen stays and shows the stage's description again
		{
			EquipmentTests.Tap<ChooseRoleWigets>("LevelView", "back");
			Assert.True(TestGame.RunUntil(() => !TestGame.Shown("LevelView") || BaseView.showViewDic["LevelView"].GetComponentInChildren<LevelDescriptionView>()?.transform.Find("Content/title").GetComponent<UILabel>().text == "Stage 1-1", 300));
			Assert.True(TestGame.Shown("LevelView"));
			Assert.Equal("Raiders hold the road out of town. Drive them off.", BaseView.showViewDic["LevelView"].GetComponentInChildren<LevelDescriptionView>().transform.Find("Content/bottomBox/desc").GetComponent<UILabel>().text);
			TestGame.Click("LevelView", "next");
			Assert.True(TestGame.RunUntil(() => Heroes().Length >= listed, 300));
		}
		foreach (RecordRole r in Heroes())
			if (team.Contains(r.Role.Sid)) UICamera.Click(r.transform.Find("hero").gameObject);
		TestGame.Click("LevelView", "attack");
		if (listed > team.Length) TestGame.Click("MessageBoxView", "Btn2");
	}

	internal static void Fight(string[] team, string replies = null, string stage = "1001", string result = null, string[] owned = null)
	{
		EnterStage(team, replies, stage, result, owned);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/duplicate/fight") && q.Contains("array: \"" + string.Join(",", team) + "\"") && q.Contains("sid: " + stage));
	}

	/// <summary>Runs a fight to its result screen: whether its time-out panel showed on the battle screen before it. The pause
	/// pressed on the panel opens nothing, as after a death.</summary>
	static bool TimeOutPanelThenResult()
	{
		bool panel = false;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView") || (panel = TestGame.Shown("BattleView") && BaseView.showViewDic["BattleView"].GetComponentsInChildren<GameOverOnTimeView>().Length > 0), 30 * 120));
		if (panel) Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["BattleView"], "TimeOut")); // the panel's template: a copy shows
		if (panel) TestGame.Press(BaseView.showViewDic["BattleView"].GetComponentsInChildren<FUIButton>().First(b => b.name == "PauseBtn"));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView") || TestGame.Shown("PauseView"), 30 * 120));
		Assert.False(TestGame.Shown("PauseView"));
		return panel;
	}

	static RecordRole[] Heroes() => BaseView.showViewDic["LevelView"].GetComponentsInChildren<RecordRole>(true).Where(r => r.Role != null).ToArray();

	static string Upload() => TestGame.Server.Requests.Single(q => q.StartsWith("/sgame/fight/result"));

	[Fact]
	public void Five_heroes_win_stages_1_1_1_2_and_1_3_in_a_row_and_each_result_is_uploaded()
	{
		string[] team = { "101", "102", "103", "104", "105" };
		Fight(team);
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		Assert.NotEmpty(BaseView.showViewDic["GameOverView"].GetComponentsInChildren<GameWinView>(true));
		Assert.Empty(BaseView.showViewDic["GameOverView"].GetComponentsInChildren<GameFailView>(true));
		// A stage's win shows no panel of another kind of fight's win (a boss's damage, a guild or team war's, an arena's...).
		Transform win = BaseView.showViewDic["GameOverView"].GetComponentInChildren<GameWinView>().transform.Find("win");
		Assert.Empty(new[] { "SumHurt", "GuildFight", "MissYarn", "QualificationUp", "TeamServerWarPanel", "FetterRoadPanel", "arenaMore/arenaMoreInfo",
			"arenaMore/ArenaMorePoint", "arenaMore/award" }.Where(p => win.Find(p).gameObject.activeSelf));
		SocialTests.AtRest("GameOverView", "Item"); // the award square's template
		Assert.Contains("fight_over: \"1\"", Upload());
		Assert.Contains("sid: 1001", Upload());
		Assert.Contains("fight_cmd: <<", Upload());
		Assert.Contains("battle_version: 109", Upload());
		Assert.True(LevelModel.inst.CheckLevelPass("1001"));
		// The team is not the shipped main lineup (role/get_user's 103,101,105): it is saved as the fight sent it, guards and all.
		Assert.Contains("/sgame/duplicate/set_duplicate_array {array: \"101,102,103,104,105\", altarguardarray: \"0,0,0\"}", TestGame.Server.Requests);
		// On to 1-2 and 1-3 (two waves of level-4 enemies), won by the heroes at their level of duplicate/fight.
		foreach (string stage in new[] { "1002", "1003" })
		{
			TestGame.Click("GameOverView", "Jump");
			TestGame.Click("GameOverView", "next");
			Assert.True(TestGame.RunUntil(() => !TestGame.Shown("GameOverView") && TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData?.Id == stage, 900));
			Attack(team);
			// 1-3's first wave beaten: the pause button is off until the second takes the field, whose count the title reads.
			if (stage == "1003")
			{
				Transform title = null;
				Assert.True(TestGame.RunUntil(() => (title = BaseView.getView<BattleView>()?.transform.Find("Content/Tittle/Normal")) != null, 900));
				FUIButton pause = title.Find("PauseBtn").GetComponent<FUIButton>();
				Assert.True(TestGame.RunUntil(() => !pause.enabled, 30 * 120));
				Assert.Equal(0, BattleSceneManager.inst.Scene.SceneScript.CompanyIndex);
				Assert.True(TestGame.RunUntil(() => BattleSceneManager.inst.Scene.SceneScript.CompanyIndex == 1, 120));
				Assert.Equal("2/2", title.Find("BattleCount").GetComponent<UILabel>().text);
				Assert.True(pause.enabled);
			}
			// 1-3 won: its last wave's "After the battle" story (GameStoryConfig 9003) opens before the result, once; a tap
			// on its first line moves it on within that line's 1 s, with nothing thrown.
			if (stage == "1003")
			{
				Assert.True(TestGame.RunUntil(() => TestGame.Shown("StoryChatView") && GameStoryManager.s_instance.IsPlayStory && TestGame.InputOn(), 30 * 120));
				string log = TestGame.Logged(() =>
				{
					UICamera.Click(BaseView.showViewDic["StoryChatView"].transform.Find("tap2").gameObject);
					Assert.True(TestGame.RunUntil(() => !GameStoryManager.s_instance.IsPlayStory, 10));
				});
				Assert.DoesNotContain("Exception", log);
			}
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
			Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		}
		System.Func<string, bool> saved = q => q.StartsWith("/sgame/role/set_theatre_port") && q.Contains("id: \"9003\"");
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Any(saved), 60)); // the server may take it in after the result shows
		Assert.Single(TestGame.Server.Requests, q => saved(q));
		Assert.True(LevelModel.inst.CheckLevelPass("1003"));
		Assert.Single(TestGame.Server.Requests, q => q.StartsWith("/sgame/duplicate/set_duplicate_array")); // the same team again: no save
		// Back in the city, its five slots show the saved lineup.
		TestGame.Click("GameOverView", "Jump");
		TestGame.Click("GameOverView", "next");
		TestGame.Click("LevelView", "quit");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && !TestGame.Shown("LevelView"), 900));
		Assert.Equal("101,102,103,104,105", UserInfoModel.inst.LevelMainBattleRoles);
		Assert.Equal(team, Enumerable.Range(0, 5).Select(i => TestGame.Find<RecordRole>("MainUIView", "position" + i)).Where(r => r.gameObject.activeSelf).Select(r => r.Role.Sid));
		TestGame.Stop();
	}

	/// <summary>The exp row (or another <paramref name="row"/>) of the win screen's info table.</summary>
	internal static string ShownExp(string row = "exp") => BaseView.showViewDic["GameOverView"].GetComponentsInChildren<GameWinView>(true).Single().transform.Find("win/InfoPanel/infos/Table/" + row + "/val").GetComponent<FUILabel>().text;

	[Fact]
	public void A_won_stage_1_1_has_a_portrait_per_hero_whose_tap_and_swipe_release_skills_and_adds_its_exp_once()
	{
		string[] team = { "101", "103", "105" }; // the shipped lineup's heroes
		EnterStage(team);
		long before = UserInfoModel.inst.Exp;
		// A portrait per hero; without auto, a tap on Arlen's ready one releases his second skill, a swipe up of his full one the third.
		BattleView view = null;
		Assert.True(TestGame.RunUntil(() => (view = BaseView.getView<BattleView>()) != null && view.BattleBoxItemList.Count > 0, 600));
		Assert.Equal(team, view.BattleBoxItemList.Select(b => b.name).OrderBy(s => s));
		BattleBoxItem arlen = view.BattleBoxItemList.Single(b => b.name == "101");
		BattleSystem.BattleSkillData[] skills = arlen.m_RoleView.BattleRole.Data.Skills;
		Assert.True(TestGame.RunUntil(() => arlen.UI_CDMask.fillAmount == 0 && TestGame.InputOn()));
		UICamera.Click(arlen.gameObject);
		Assert.Equal(new[] { 1, 0 }, new[] { skills[1].UseCount, skills[2].UseCount });
		Assert.True(TestGame.RunUntil(() => arlen.UI_Xp.fillAmount == 1));
		Input.mousePosition = Vector3.zero;
		UICamera.Press(arlen.gameObject, true);
		Input.mousePosition = new Vector3(0, 150);
		UICamera.Drag(arlen.gameObject, new Vector2(0, 150));
		Assert.Equal(new[] { 1, 1 }, new[] { skills[1].UseCount, skills[2].UseCount });
		UICamera.Press(arlen.gameObject, false);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		TestGame.Click("GameOverView", "Jump");
		Assert.Equal("+30", ShownExp()); // the shipped result's {role_exp,30}
		Assert.Equal(before + 30, UserInfoModel.inst.Exp);
		// A stage's win lists no diamonds nor legion coins row (blank: the fighter exam's and a legion fight's) nor the cloth trial's panel.
		Transform win = BaseView.showViewDic["GameOverView"].GetComponentsInChildren<GameWinView>(true).Single().transform.Find("win/InfoPanel");
		Assert.Equal(new[] { "lv", "exp", "gold", "nebula" }, win.Find("infos/Table").Cast<Transform>().Where(r => r.gameObject.activeSelf).Select(r => r.name));
		Assert.False(win.Find("ClothTril").gameObject.activeSelf);
		// The swipe's blow won the fight, and Arlen's story (GameStoryConfig 9001) started after it, over the result. The replay
		// pressed at once ends it with the result screen: it is saved as seen once, and the replay plays to its own result with
		// nothing thrown and the story not shown again. Its Next: the stage screen shows no story view, and stage 1-2's own story plays.
		Assert.True(GameStoryManager.s_instance.IsPlayStory);
		bool again = false;
		string log = TestGame.Logged(() =>
		{
			TestGame.Click("GameOverView", "video");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleBackView") && !TestGame.Shown("GameOverView"), 600));
			Assert.True(TestGame.RunUntil(() => { again |= GameStoryManager.s_instance.IsPlayStory; return TestGame.Shown("GameOverView"); }, 30 * 120));
			Assert.True(BattleBackModel.inst.IsLogBattle);
			TestGame.RunUntil(() => { again |= GameStoryManager.s_instance.IsPlayStory; return false; }, 60); // past the story's 1 s step
		});
		Assert.DoesNotContain("Exception", log);
		Assert.False(again || TestGame.Shown("StoryChatView") || TestGame.Shown("StoryShowTextureView"));
		Assert.Single(TestGame.Server.Requests, q => q.StartsWith("/sgame/role/set_theatre_port") && q.Contains("id: \"9001\""));
		log = TestGame.Logged(() =>
		{
			TestGame.Click("GameOverView", "next");
			Assert.True(TestGame.RunUntil(() => !TestGame.Shown("GameOverView") && TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData?.Id == "1002", 900));
			TestGame.RunUntil(() => false, 60); // past the story's 1 s step
			Assert.False(TestGame.Shown("StoryChatView") || TestGame.Shown("StoryShowTextureView"));
			Attack(team);
			Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Any(q => q.StartsWith("/sgame/role/set_theatre_port") && q.Contains("id: \"9002\"")), 30 * 60));
		});
		Assert.DoesNotContain("Exception", log);
		TestGame.Stop();
	}

	[Fact]
	public void A_single_hero_is_too_weak_and_loses_and_the_fight_after_it_runs_like_the_first()
	{
		EnterStage(new[] { "105" }, owned: new[] { "102", "105" }); // Eldric alone heals but deals no damage: lost on time
		Assert.True(TimeOutPanelThenResult());
		Assert.Equal(0, BattleSceneManager.inst.GameOverCamp);
		Assert.NotEmpty(BaseView.showViewDic["GameOverView"].GetComponentsInChildren<GameFailView>(true));
		Assert.Empty(BaseView.showViewDic["GameOverView"].GetComponentsInChildren<GameWinView>(true));
		Transform fail = BaseView.showViewDic["GameOverView"].GetComponentInChildren<GameFailView>().transform.Find("fail"); // nor its loss another kind's
		Assert.Empty(new[] { "arenaMore", "Artifact", "GalaxyRTPVP", "GuildFight", "TeamServerWarPanel", "FetterRoadPanel", "MissYarn" }.Where(p => fail.Find(p).gameObject.activeSelf));
		Assert.Contains("fight_over: \"0\"", Upload()); // sent once
		Assert.False(LevelModel.inst.CheckLevelPass("1001")); // the result answers the lost fight: the stage stays unpassed
		// Its replay the same: the time-out panel on the battle screen, then the result.
		TestGame.Click("GameOverView", "video");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleBackView") && !TestGame.Shown("GameOverView"), 600));
		Assert.True(TimeOutPanelThenResult());
		Assert.True(BattleBackModel.inst.IsLogBattle);
		Assert.Single(TestGame.Server.Requests, q => q.StartsWith("/sgame/fight/result"));

		// Won by two after it, to its result with no exception: no role view of the lost fight is left in the depth lists.
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("GameOverView") && TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData != null, 900));
		string log = TestGame.Logged(() =>
		{
			Attack(new[] { "102", "105" }, 2, true);
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		});
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		// The depth rows hold this fight's roles alone: the lost fight's survivors were cleared with its scene (else the rows
		// grow a fight after another until their sort throws).
		var rows = (System.Collections.Generic.List<BattleRoleView>[,])typeof(BattleSceneManager).GetField("mDepthList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(BattleSceneManager.inst);
		Assert.All(rows.Cast<System.Collections.Generic.List<BattleRoleView>>().Where(r => r != null).SelectMany(r => r), v => Assert.Contains(v, BattleSceneManager.inst.RolesDic[0].Values.Concat(BattleSceneManager.inst.RolesDic[1].Values)));
		TestGame.Stop();
	}
}
