using UnityEngine;
using Xunit;

/// <summary>The device's back key (Escape, read when let go, as MainGame.Update reads it).</summary>
public class BackKeyTests
{
	[Fact]
	public void On_the_login_screen_the_back_key_asks_whether_to_quit()
	{
		TestGame.Start();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LoginView")));
		Engine.KeyUp = KeyCode.Escape;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView"), 60));
		Assert.Equal("Do you want to quit the game?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		TestGame.Stop();
	}
}
