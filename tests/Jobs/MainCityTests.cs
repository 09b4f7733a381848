using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main city's own parts and the common windows, each reached from the main city.</summary>
public class MainCityTests
{
	static void Enter(string replies = null)
	{
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && TestGame.Shown("UserTitleView")));
	}

	static string[] Texts(string view, string label) =>
		BaseView.showViewDic[view].GetComponentsInChildren<FUILabel>(true).Where(l => l.name == label).Select(l => l.text).ToArray();

	[Fact]
	public void The_notice_button_lists_the_server_notices_and_a_notice_button_jumps_to_its_screen()
	{
		Enter();
		TestGame.Click("MainUIView", "secend");
		TestGame.Click("MainUIView", "Notice");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("NoticeView") && Texts("NoticeView", "name").Length == 2));
		Assert.Contains("/sgame/sys_notice {}", TestGame.Server.Requests);
		// Higher sort first: the activity notice is selected and shows its text and its button.
		Assert.Equal(new[] { "Double drop", "Server maintenance" }, Texts("NoticeView", "name"));
		Assert.Equal("Stages drop twice as much this week.", TestGame.Find<FUILabel>("NoticeView", "NoticeText").text);
		Assert.Equal("Go", Texts("NoticeView", "label").Single());
		TestGame.Click("NoticeView", "Btn0");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LotteryView") && !TestGame.Shown("NoticeView")));
		TestGame.Stop();
	}

	[Fact]
	public void The_helper_lists_what_the_player_can_do_and_its_button_opens_it()
	{
		Enter();
		// 10000 gold pays a gold draw: the lottery tip is up, so the helper icon shows.
		TestGame.Click("MainUIView", "Helper");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("HelperView") && TestGame.Find<FUILabel>("HelperView", "title") != null));
		Assert.Equal("Lottery", TestGame.Find<FUILabel>("HelperView", "title").text);
		Assert.Equal("Lottery is ready.", TestGame.Find<FUILabel>("HelperView", "desc").text);
		TestGame.Click("HelperView", "btn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LotteryView") && !TestGame.Shown("HelperView")));
		TestGame.Stop();
	}

	[Fact]
	public void The_events_panel_opens_with_the_phases_of_the_red_point_reply()
	{
		Enter();
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Contains("/sgame/role/get_red_point {index: \"1,2\"}")));
		TestGame.Click("MainUIView", "Battle");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUIButton>("MainUIView", "GuildFight").gameObject.activeInHierarchy));
		// Guild fight in its sign-up phase, guild melee fighting.
		Assert.True(TestGame.RunUntil(() => State("GuildFight") == "fight_type_1"));
		Assert.Equal("fight_type_2", State("GuildDefinitely"));
		TestGame.Stop();
	}

	[Fact]
	public void The_marquee_rolls_a_tip_of_the_table_then_a_broadcast_from_the_server()
	{
		Enter();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RollingTipsView") && Marquee().StartsWith("Tip: ")));
		TestGame.Server.Push("broadcast", "[{1,1765600000,\"Server restarts in 10 minutes.\"}]");
		// The GM line comes before the teaching tips once the current one has rolled by.
		Assert.True(TestGame.RunUntil(() => Marquee() == "Server restarts in 10 minutes.", 30 * 30));
		TestGame.Stop();
	}

	static string Marquee() => BaseView.showViewDic["RollingTipsView"].GetComponentsInChildren<RollingTip>().Select(t => t.messege.text).LastOrDefault() ?? "";

	[Fact]
	public void A_won_stage_that_brings_the_player_to_level_6_shows_the_level_up_popup()
	{
		// 400 exp in the result's awards: 1200 becomes 1600, level 5 becomes level 6 through UserConfig.
		BattleTests.Fight(new[] { "101", "102" }, "{1,[{role_exp,400}],3}");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelUpView") && TestGame.Find<FUILabel>("LevelUpView", "2") != null, 30 * 20));
		Assert.Equal(new[] { "Team level", "5", "6" }, Row("0"));
		Assert.Equal(new[] { "Stamina limit", "65", "66" }, Row("2"));
		Assert.Contains("/sgame/role/get_fun_times {}", TestGame.Server.Requests);
		TestGame.Click("LevelUpView", "Btn");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("LevelUpView")));
		Assert.Equal(6, UserInfoModel.inst.Lv);
		TestGame.Stop();
	}

	[Fact]
	public void Holding_an_award_of_a_won_stage_shows_its_item_tips_until_released()
	{
		// The awards of the result screen (gameover) open the item tips in their own code.
		BattleTests.Fight(new[] { "101", "102" }, "{1,[{prop,1001,2},{prop,2001,3}],3}");
		TestGame.Click("GameOverView", "Jump");
		FUIButton[] items = null;
		Assert.True(TestGame.RunUntil(() => (items = BaseView.showViewDic["GameOverView"].GetComponentsInChildren<CommonItemView>()
			.Select(v => v.transform.Find("icon").GetComponent<FUIButton>()).Where(b => b.onPressCallBack != null).ToArray()).Length == 2));
		UICamera.Press(items[0].gameObject, true);
		TestGame.RunUntil(() => false, 5);
		ItemTipsView tips = Object.FindObjectOfType<ItemTipsView>();
		Assert.Equal("Stamina Potion", Label(tips, "NameLabel"));
		Assert.Equal("Restores 60 stamina.", Label(tips, "DesLabel"));
		Assert.Equal("Owned: 7", Label(tips, "have")); // the 5 of the bag (role/get_user) and the 2 won
		UICamera.Press(items[0].gameObject, false);
		Assert.False(tips.gameObject.activeSelf);
		TestGame.Stop();
	}

	static string Label(Component view, string name) => view.GetComponentsInChildren<FUILabel>(true).First(l => l.name == name).text;

	static string[] Row(string name)
	{
		FUILabel row = TestGame.Find<FUILabel>("LevelUpView", name);
		return new[] { row.text, row.transform.Find("AttrUp/AttrInfo/CurrentNum").GetComponent<FUILabel>().text, row.transform.Find("AttrUp/AttrInfo/NextNum").GetComponent<FUILabel>().text };
	}

	static string State(string button)
	{
		UISprite s = TestGame.Find<FUIButton>("MainUIView", button).transform.Find("panel/state").GetComponent<UISprite>();
		return s.gameObject.activeSelf ? s.spriteName : null;
	}
}
