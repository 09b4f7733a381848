using UnityEngine;
using Xunit;

/// <summary>The device's back key (Escape, read when let go, as MainGame.Update reads it).</summary>
public class BackKeyTests
{
	[Fact]
	public void On_the_login_screen_the_back_key_asks_whether_to_quit_and_cancel_closes_the_box()
	{
		TestGame.Start();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LoginView")));
		Engine.KeyUp = KeyCode.Escape;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView"), 60));
		Assert.Equal("Do you want to quit the game?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		TestGame.Click("MessageBoxView", "Btn1"); // Cancel
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("MessageBoxView")));
		Assert.True(TestGame.Shown("LoginView"));
		TestGame.Stop();
	}

	[Fact]
	public void In_the_store_the_back_key_cancels_the_recharge_box()
	{
		// The default player's finished guides ("99999") finish guide stages 8300 and 9930, which the back key checks first.
		const string Store = "GameStoreView";
		ActivityTests.OpenFromCity("Store", Store);
		Assert.True(TestGame.RunUntil(() => ShopTests.Has(Store, "102")));
		ActivityTests.Press("102", "bg", Store);
		TestGame.Click(Store, "BuyBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Engine.KeyUp = KeyCode.Escape;
		string log = TestGame.Logged(() => Assert.True(TestGame.RunUntil(() => !TestGame.Shown("MessageBoxView"), 60)));
		Assert.DoesNotContain("Exception", log);
		Assert.True(TestGame.Shown(Store));
		Assert.False(TestGame.Shown("ReChargeView"));
		TestGame.Stop();
	}
}
