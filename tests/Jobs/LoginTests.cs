using UnityEngine;
using Xunit;

public class LoginTests
{
	// A returning player: the last server and account are saved, so the player only presses Play.
	static void StartAsReturningPlayer(string replies = null)
	{
		TestGame.Start(replies);
		PlayerPrefs.SetString("F_TempServer", "[0]Local_Int");
		PlayerPrefs.SetString("F_TempUserName", "tester");
		TestGame.Click("LoginView", "Play");
	}

	[Fact]
	public void Login_reaches_the_main_city_with_the_player_from_the_replies()
	{
		StartAsReturningPlayer();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		Assert.Equal("Tester", UserInfoModel.inst.Nickname);
		Assert.Equal(5, UserInfoModel.inst.Lv);
		Assert.Contains("/sgame/get_time", string.Join(" ", TestGame.Server.Requests));
		TestGame.Stop();
	}

	[Fact]
	public void A_disabled_account_gets_its_message_and_stays_on_the_login_screen()
	{
		string replies = TestGame.Replies();
		TestGame.Reply(replies, "/sgame/user_login", "\"user_disable\"");
		StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		TestGame.RunUntil(() => false, 60);
		Assert.False(TestGame.Shown("MainUIView"));
		Assert.True(TestGame.Shown("LoginView"));
		TestGame.Stop();
	}
}
