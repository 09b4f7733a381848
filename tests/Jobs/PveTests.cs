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
}
