using System.Linq;
using Xunit;

public class LoginTests
{
	[Fact]
	public void Login_reaches_the_main_city_with_the_player_from_the_replies()
	{
		TestGame.StartAsReturningPlayer();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && TestGame.Shown("UserTitleView")));
		// The main city's title bar: the player's head with name and level (level 5 from exp 1200 through UserConfig).
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("UserTitleView", "name")?.text == "Tester"));
		Assert.Equal("5", TestGame.Find<FUILabel>("UserTitleView", "lv").text);
		SocialTests.AtRest("UserTitleView"); // the head's template: its copy alone is shown
		Assert.Contains("/sgame/get_time", string.Join(" ", TestGame.Server.Requests));
		TestGame.Stop();
	}

	[Fact]
	public void A_new_account_creates_its_role_with_a_name_from_the_word_table_then_enters()
	{
		string replies = TestGame.Replies();
		TestGame.Reply(replies, "/sgame/user_login", "{no_role,1765600000,0,1}");
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/create_role"));
		TestGame.Stop();
	}

	[Fact]
	public void A_disabled_account_gets_its_message_and_stays_on_the_login_screen()
	{
		string replies = TestGame.Replies();
		TestGame.Reply(replies, "/sgame/user_login", "\"user_disable\"");
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("This account is disabled.", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		TestGame.RunUntil(() => false, 60);
		Assert.False(TestGame.Shown("MainUIView"));
		Assert.True(TestGame.Shown("LoginView"));
		TestGame.Stop();
	}

	[Fact]
	public void A_first_start_without_an_account_asks_for_one_and_plays_once_it_is_typed()
	{
		TestGame.Start();
		// The server picker stands hidden until the server button opens it in place of the login panel; a server picked closes it.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LoginView") && TestGame.Find<FUIButton>("LoginView", "Play").gameObject.activeInHierarchy));
		UnityEngine.GameObject picker = BaseView.showViewDic["LoginView"].transform.Find("Content/ChooseServer").gameObject;
		Assert.False(picker.activeSelf);
		TestGame.Click("LoginView", "choose");
		UIToggle page = null;
		Assert.True(TestGame.RunUntil(() => (page = BaseView.showViewDic["LoginView"].GetComponentsInChildren<UIToggle>().FirstOrDefault(t => t.name == "1")) != null));
		Assert.False(TestGame.Find<FUIButton>("LoginView", "Play").gameObject.activeInHierarchy);
		// Only the tabs and rows laid out are shown, each named for its server or page; no blank template among them.
		Assert.DoesNotContain(picker.GetComponentsInChildren<UnityEngine.Transform>(), t => t.name.EndsWith("Temp"));
		UICamera.Click(page.gameObject);
		TestGame.Click("LoginView", "[0]Local_Int");
		Assert.False(picker.activeSelf);
		Assert.Equal("[0]Local_Int", TestGame.Find<FUILabel>("LoginView", "name").text);
		TestGame.Click("LoginView", "Play");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Please enter your account.", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		TestGame.Click("MessageBoxView", "Btn0");
		BaseView.showViewDic["LoginView"].GetComponentInChildren<UIInput>().value = "newbie";
		TestGame.Click("LoginView", "Play"); // pressable again
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Contains("/sgame/user_login {userid: \"newbie\", login_type: 0, Languageid: \"EN\"}")));
		TestGame.Stop();
	}
}
