/*
 * Drives the debug console and the test battle screen through simulated input. Each test starts a
 * returning player's game, presses a key through Engine.KeyDown, then types and presses through
 * Engine.GuiText, Engine.GuiPress or the screen's buttons. The console tests check the view its
 * command opens and that time stops while it is shown. The battle-screen tests check the request
 * the server receives and the battle scene it loads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// The debug console and the test battle screen of the debug path (FGame.isDebug), opened by Main's F1 and F2.
public class DebugTests
{
	static void Key(KeyCode key, string view)
	{
		TestGame.StartAsReturningPlayer();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		// Pressed only once the main screen is shown, so the view that appears follows from this
		// key.
		Engine.KeyDown = key;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(view), 60));
	}

	[Fact]
	public void F1_opens_the_console_and_its_command_opens_the_update_notice_from_its_tables()
	{
		Key(KeyCode.F1, "TestDebugView");
		Engine.GuiText = "showupdateresnotice";
		Engine.GuiPress = "Execute CMD";
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("UpdateResNoticeView"), 60));
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("UpdateResNoticeView", "title")?.text == "New resources", 60));
		Assert.Equal("What this update brings", TestGame.Find<FUILabel>("UpdateResNoticeView", "smallTitle").text);
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["UpdateResNoticeView"], "item")); // the rows' template (its copies are shown)
		TestGame.Stop();
	}

	[Fact]
	public void The_console_pauses_the_game_and_its_close_button_closes_it()
	{
		Key(KeyCode.F1, "TestDebugView");
		// The result is not asserted here; the next line checks the pause and reports the actual
		// scale.
		TestGame.RunUntil(() => Time.timeScale == 0f, 10);
		Assert.Equal(0f, Time.timeScale);
		Engine.GuiPress = "Close";
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("TestDebugView"), 60));
		Assert.Equal(1f, Time.timeScale);
		TestGame.Stop();
	}

	[Fact]
	public void F2_opens_the_test_battle_screen_and_play_sends_the_heroes_typed()
	{
		Key(KeyCode.F2, "FightTestView");
		// Waits until Play has a handler, so the click is not lost on an unwired button.
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUIButton>("FightTestView", "Play").OnClickCallback != null, 60));
		TestGame.Find<UIInput>("FightTestView", "content").value = "104,105,103";
		TestGame.Click("FightTestView", "Play");
		string sent = null;
		Assert.True(TestGame.RunUntil(() => (sent = TestGame.Server.Requests.FirstOrDefault(q => q.StartsWith("/sgame/fight/test_fight"))) != null, 60));
		Assert.Contains("array: \"104,105,103\"", sent);
		Assert.True(TestGame.RunUntil(() => BattleSceneManager.inst.LevelDB?.id == "30000" && !TestGame.Shown("SceneLoadingView"), 600));
		Assert.True(FightTestModel.IsTest);
		// The heroes keep the typed order.
		Assert.Equal(new[] { "104", "105", "103" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid));
		TestGame.Stop();
	}

	[Fact]
	public void Play_with_no_heroes_typed_sends_nothing()
	{
		Key(KeyCode.F2, "FightTestView");
		TestGame.Click("FightTestView", "Play");
		// Never true: this just runs 30 steps so any request Play sent could arrive before the
		// check.
		TestGame.RunUntil(() => false, 30);
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/fight/test_fight"));
		TestGame.Stop();
	}
}
