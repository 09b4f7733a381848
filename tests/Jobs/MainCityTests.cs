using System.IO;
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
	public void The_main_city_folds_its_second_row_and_lights_the_helper_icon()
	{
		Enter();
		GameObject notice = TestGame.Find<FUIButton>("MainUIView", "Notice").gameObject, helper = TestGame.Find<FUIButton>("MainUIView", "Helper").gameObject;
		Assert.True(TestGame.RunUntil(() => helper.activeInHierarchy && helper.transform.Find("point").gameObject.activeSelf));
		Assert.False(notice.activeSelf);
		// The events panel's, the banner's and the award preview's templates rest hidden beside their copies, as do the summon banners (none open at level 5).
		Transform city = BaseView.showViewDic["MainUIView"].transform;
		Assert.True(TestGame.RunUntil(() => city.Find("battle(Clone)") != null && city.Find("MainUIBannerWidget(Clone)") != null && city.Find("Qpanel/AwardPreView/AwardPreView(Clone)") != null));
		Assert.Empty(new[] { "battle", "MainUIBannerWidget", "AwardPreView", "Qpanel/Banner", "Qpanel/AwardPreView/AwardPreView(Clone)/heroItem",
			"Qpanel/AwardPreView/AwardPreView(Clone)/awardPropItem", "Qpanel/AwardPreView/AwardPreView(Clone)/PreAwardConditionView",
			"Qpanel/AwardPreView/AwardPreView(Clone)/PreAwardConditionView/GetItemView" }.Where(p => city.Find(p).gameObject.activeSelf));
		TestGame.Click("MainUIView", "secend");
		Assert.True(TestGame.RunUntil(() => notice.activeSelf && TestGame.Find<FUIButton>("MainUIView", "Rank").gameObject.activeSelf));
		TestGame.Click("MainUIView", "secend");
		Assert.True(TestGame.RunUntil(() => !notice.activeSelf));
		// The one-on-one button of the city's top panel opens the real-time duel once its info is read.
		TestGame.Click("MainUIView", "PVPNet");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GalaxyRTPVPView"), 300));
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/single_cross_pvp/get_info"));
		TestGame.Stop();
	}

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
		// Once drawn, one row lit at a time, showing its own text; pressing the lit row keeps it.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["NoticeView"].GetComponent<UIPanel>().finalAlpha > 0));
		UIToggle[] rows = TestGame.Find<UITable>("NoticeView", "Table").GetComponentsInChildren<UIToggle>();
		foreach (int row in new[] { 1, 1, 0 })
		{
			UICamera.Click(rows[row].gameObject);
			Assert.Equal(row == 1 ? "The server restarts at 05:00." : "Stages drop twice as much this week.", TestGame.Find<FUILabel>("NoticeView", "NoticeText").text);
			Assert.Equal(new[] { row == 0, row == 1 }, rows.Select(r => r.value));
		}
		// The tabs list their type's notices; a tab pressed again after the other stays lit.
		foreach (string tab in new[] { "AT", "NT", "AT" })
		{
			UICamera.Click(TestGame.Find<UIToggle>("NoticeView", tab).gameObject);
			var list = tab == "AT" ? NoticeModel.inst.ATList : NoticeModel.inst.NTList;
			Assert.True(TestGame.RunUntil(() => Texts("NoticeView", "name").SequenceEqual(list.Select(n => n.title)), 30));
		}
		Assert.False(TestGame.Find<UIToggle>("NoticeView", "NT").value);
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
		// Before it (HelperConfig order), the day's daily tasks, a skill of the shipped heroes that can rise and the growth task done.
		Assert.Equal(new[] { "Day Task", "Hero Skill Up", "Task Grow", "Lottery" }, Texts("HelperView", "title"));
		Assert.Equal(new[] { "Day Task is ready.", "Hero Skill Up is ready.", "Task Grow is ready.", "Lottery is ready." }, Texts("HelperView", "desc"));
		UICamera.Click(BaseView.showViewDic["HelperView"].GetComponentsInChildren<FUILabel>().Single(l => l.name == "title" && l.text == "Lottery").transform.parent.Find("btn").gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LotteryView") && !TestGame.Shown("HelperView")));
		TestGame.Stop();
	}

	[Fact]
	public void The_events_panel_opens_with_the_phases_of_the_red_point_reply()
	{
		Enter(GuildTests.Member()); // the legion wars open at level 15 (FunOpenConfig 37, 38)
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Contains("/sgame/role/get_red_point {index: \"1,2\"}")));
		TestGame.Click("MainUIView", "Battle");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUIButton>("MainUIView", "GuildFight").gameObject.activeInHierarchy && State("GuildDefinitely") != null));
		// Guild fight in its sign-up phase, guild melee fighting.
		Assert.True(TestGame.RunUntil(() => State("GuildFight") == "fight_type_1"));
		Assert.Equal("fight_type_2", State("GuildDefinitely"));
		TestGame.Stop();
		// In the honour war's qualifiers (get_user_info 16 open), logged in at 04:59:50: the 05:00 reminder lights the honour war's dot.
		string replies = GuildTests.Member(), info = Path.Combine(replies, "sgame/role/get_user_info.txt");
		File.WriteAllText(info, File.ReadAllText(info).Replace(" 0,             % 16", " 1,             % 16"));
		TestGame.Reply(replies, "/sgame/user_login", "{login_ok,1765601990,0,1}");
		TestGame.Reply(replies, "/sgame/single_cross_fight_port/get_info", "{kf_auditions,[\"1\",\"2\"],2,1765500000,1766100000,1,2,150,3,0,2,0,"
			+ PvpTests.Term(null, "sgame/single_cross_fight_port/update_target").Trim() + ",{{{\"101\"},{\"103\"},{\"105\"}},{\"0\",\"0\",\"0\"}},1,40}");
		Enter(replies);
		TestGame.Click("MainUIView", "Battle");
		Transform red = null;
		Assert.True(TestGame.RunUntil(() => (red = BaseView.showViewDic["MainUIView"].transform.Find("battle(Clone)/Content/Grid/HonourWar/panel/redPoint")) != null && HonourWarModel.inst.isGetInfo));
		Assert.False(red.gameObject.activeSelf);
		Assert.True(TestGame.RunUntil(() => red.gameObject.activeSelf, 600));
		Assert.True(BaseView.showViewDic["MainUIView"].transform.Find("battle(Clone)/Battle/point").gameObject.activeSelf); // and the entrance's
		TestGame.Stop();
	}

	[Fact]
	public void The_marquee_rolls_a_tip_of_the_table_then_a_broadcast_from_the_server()
	{
		Enter();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RollingTipsView") && Marquee().StartsWith("Tip: ")));
		Assert.False(BaseView.showViewDic["RollingTipsView"].transform.Find("Qpanel/Content/RollingTipsLabel").gameObject.activeSelf); // the line's template: only its rolling copy shown
		TestGame.Server.Push("broadcast", "[{1,1765600000,\"Server restarts in 10 minutes.\"}]");
		// The GM line comes before the teaching tips once the current one has rolled by.
		Assert.True(TestGame.RunUntil(() => Marquee() == "Server restarts in 10 minutes.", 30 * 30));
		// A system line rolls by once, then the teaching tips again.
		TestGame.Server.Push("broadcast", "[{2,1765600000,\"The arena opens at 20:00.\"}]");
		Assert.True(TestGame.RunUntil(() => Marquee() == "The arena opens at 20:00.", 30 * 30));
		Assert.True(TestGame.RunUntil(() => Marquee() == "", 30 * 30));
		Assert.True(TestGame.RunUntil(() => Marquee() != "", 30 * 30));
		Assert.StartsWith("Tip: ", Marquee());
		TestGame.Stop();
	}

	static string Marquee() => BaseView.showViewDic["RollingTipsView"].GetComponentsInChildren<RollingTip>().Select(t => t.messege.text).LastOrDefault() ?? "";

	[Fact]
	public void A_won_stage_that_brings_the_player_to_level_6_shows_the_level_up_popup()
	{
		// 400 exp in the result's awards: 1200 becomes 1600, level 5 becomes level 6 through UserConfig.
		// The player holds hero 1000, so the level-up asks for the stamina (role/get_role_pve: 64). The popup comes as the win
		// screen is left (GameOverView's close; the win credits the exp without it).
		BattleTests.Fight(new[] { "101", "1000" }, result: "{1,[{role_exp,400}],3}");
		TestGame.Click("GameOverView", "Jump");
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelUpView") && TestGame.Find<FUILabel>("LevelUpView", "2") != null, 30 * 30));
		Assert.Equal(new[] { "Team level", "5", "6" }, Row("0"));
		Assert.Equal(new[] { "Stamina limit", "65", "66" }, Row("2"));
		Assert.Equal(new[] { "Opens at level 10", "Arena", "Reach level 10 to open the Arena." }, new[] { "Title/Label", "Content/Name", "Content/Info" }
			.Select(p => BaseView.showViewDic["LevelUpView"].transform.Find("Content/OpenFun/" + p).GetComponent<FUILabel>().text)); // the next unlock's notice
		Assert.Contains("/sgame/role/get_fun_times {}", TestGame.Server.Requests);
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.PvePoint == 64));
		Assert.Contains("/sgame/role/get_role_pve {}", TestGame.Server.Requests);
		TestGame.Click("LevelUpView", "Btn");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("LevelUpView")));
		Assert.Equal(6, UserInfoModel.inst.Lv);
		TestGame.Click("LevelView", "quit"); // back from the stages to the city
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && !TestGame.Shown("LevelView"), 600));
		TestGame.Click("MainUIView", "ClothTrial"); // the challenge hub, after the level-up's get_fun_times: the counts the modes' own replies give
		string[] counts = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TrialView") && (counts = new[] { 1, 2, 3 }.Select(i => BaseView.showViewDic["TrialView"].transform
			.Find("Content/Trial00" + i + "/redPoint/count").GetComponent<FUILabel>()?.text).ToArray())[1] != "", 300));
		Assert.Equal(new[] { "2", "2", "3" }, counts); // boss, Guard Athena's resets, cloth trial
		TestGame.Stop();
	}

	[Fact]
	public void Holding_an_award_of_a_won_stage_shows_its_item_tips_until_released()
	{
		// The awards of the result screen (gameover) open the item tips in their own code.
		BattleTests.Fight(new[] { "101", "102" }, result: "{1,[{prop,1001,2},{prop,2001,3}],3}");
		TestGame.Click("GameOverView", "Jump");
		FUIButton[] items = null;
		Assert.True(TestGame.RunUntil(() => (items = BaseView.showViewDic["GameOverView"].GetComponentsInChildren<CommonItemView>()
			.Select(v => v.transform.Find("icon").GetComponent<FUIButton>()).Where(b => b.onPressCallBack != null).ToArray()).Length == 2));
		UICamera.Press(items[0].gameObject, true);
		ItemTipsView tips = null;
		Assert.True(TestGame.RunUntil(() => (tips = Object.FindObjectOfType<ItemTipsView>()) != null && tips.gameObject.activeSelf, 30));
		Assert.True(TestGame.RunUntil(() => Label(tips, "NameLabel") == "Stamina Potion", 30));
		Assert.Equal("Restores 60 stamina.", Label(tips, "DesLabel"));
		Assert.Equal("Owned: 7", Label(tips, "have")); // the 5 of the bag (role/get_user) and the 2 won
		Assert.Empty(TestGame.ShownOf(tips, "item"));
		UICamera.Press(items[0].gameObject, false);
		Assert.False(tips.gameObject.activeSelf);
		TestGame.Stop();
	}

	// Chapters 1 and 3 all won by a level-11 player: the last stage's (3-3's) description from the main city, with that stage's "attempts,stars".
	static void OpenLastStage(string record)
	{
		OpenStages(PvpTests.Player(5500, Won("{1001,0,0,1,3,0,0},{1002,0,0,1,3,0,0},{1003,0,0,1,3,0,0},{30012,0,0,1,3,0,0},{30003,0,0," + record + ",0,0}")));
		TestGame.Click("LevelView", "GoNextLevel");
	}

	// The player with these stage records {level, _, day, attempts, stars, resets, reset index} in get_user's chapter list.
	internal static string Won(string records)
	{
		string replies = TestGame.Replies(), user = Path.Combine(replies, "sgame/role/get_user.txt");
		TestGame.Reply(replies, "/sgame/role/get_user", File.ReadAllText(user).Replace("{[],0},", "{[" + records + "],0},"));
		return replies;
	}

	// The stage screen from the main city.
	static void OpenStages(string replies = null)
	{
		Enter(replies);
		TestGame.Click("MainUIView", "Level");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && LevelModel.inst.CurrentLevelData != null, 600));
	}

	[Fact]
	public void A_stage_with_no_attempts_left_asks_in_a_message_box_and_cancel_closes_it()
	{
		// The stage screen (stages) opens the message box in its own code: 10 of 10 attempts used, no resets.
		OpenLastStage("10,3");
		TestGame.Click("LevelView", "next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("No attempts left today. Higher VIP levels can reset more stages.", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Equal("View privileges", TestGame.Find<FUILabel>("MessageBoxView", "Btn2").text);
		TestGame.Click("MessageBoxView", "Btn1");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("MessageBoxView")));
		TestGame.RunUntil(() => false, 30);
		Assert.False(TestGame.Shown("ReChargeView"));
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/duplicate/fight"));
		TestGame.Stop();
	}

	[Fact]
	public void A_stage_with_no_attempts_left_and_a_reset_left_is_reset_for_its_price_and_its_attempts_come_back()
	{
		// Stage 3-3 with 10 of 10 attempts used and one reset left, none bought yet (reset index 0).
		OpenStages(PvpTests.Player(5500, Won("{1001,0,0,1,3,0,0},{1002,0,0,1,3,0,0},{1003,0,0,1,3,0,0},{30012,0,0,1,3,0,0},{30003,0,0,10,3,1,0}")));
		TestGame.Click("LevelView", "GoNextLevel");
		TestGame.Click("LevelView", "next");
		BuyNumView buy = null;
		Assert.True(TestGame.RunUntil(() => (buy = BaseView.showViewDic["LevelView"].GetComponentInChildren<BuyNumView>()) != null && buy.tittle.text != "", 300));
		Assert.Equal("X20", buy.transform.Find("Content/cost/val").GetComponent<UILabel>().text); // ResetCostConfig 1: the first reset's price
		Assert.Equal("Resets left today: 1", buy.transform.Find("Content/num").GetComponent<UILabel>().text);
		EquipmentTests.Tap<BuyNumView>("LevelView", "ok");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["LevelView"].GetComponentInChildren<BuyNumView>() == null, 300));
		Assert.Equal("/sgame/duplicate/reset_num {sid: \"30003\"}", ActivityTests.Sent("/sgame/duplicate/reset_num").Single());
		Assert.Equal(480, UserInfoModel.inst.RMB);
		LevelData stage = LevelModel.inst.GetLevelDataByLevelId("30003");
		Assert.Equal(0, stage.Times); // its 10 attempts back
		Assert.Equal(0, stage.ResetTimes);
		Assert.Equal(2, stage.ResetIndex); // the next reset is priced by ResetCostConfig 2
		TestGame.Stop();
	}

	[Fact]
	public void Fighting_a_won_story_stage_again_gives_the_stage_screens_toast()
	{
		// The stage screen (stages) shows the small tip in its own code: a small stage is fought until won.
		OpenLastStage("1,3");
		TestGame.Click("LevelView", "next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("SmallTipsView") && TestGame.Find<FUILabel>("SmallTipsView", "Label") != null));
		Assert.Equal("This stage cannot be challenged again.", TestGame.Find<FUILabel>("SmallTipsView", "Label").text);
		Assert.True(TestGame.Shown("LevelView"));
		TestGame.Stop();
	}

	[Fact]
	public void The_stage_screens_target_shows_the_next_target_and_its_reward_not_yet_won()
	{
		OpenStages();
		TestGame.Click("LevelView", "btn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TargetAwardView") && TestGame.Find<FUILabel>("TargetAwardView", "name") != null, 300));
		Assert.Equal("Stage 1-3", TestGame.Find<FUILabel>("TargetAwardView", "des2").text);
		Assert.Equal("Stamina Potion", TestGame.Find<FUILabel>("TargetAwardView", "name").text);
		Assert.True(TestGame.Find<FUILabel>("TargetAwardView", "notComplete").gameObject.activeInHierarchy);
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["TargetAwardView"], "CommonItem", "GetItemView"));
		TestGame.Stop();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)] // from the city's award preview's button
	public void A_won_target_is_claimed_from_its_popup(bool fromCity)
	{
		string replies = Won("{1001,0,0,1,3,0,0},{1002,0,0,1,3,0,0},{1003,0,0,1,3,0,0}");
		if (fromCity)
		{
			Enter(replies);
			FUIButton preview = null;
			Assert.True(TestGame.RunUntil(() => (preview = BaseView.showViewDic["MainUIView"].transform.Find("Qpanel/AwardPreView/AwardPreView(Clone)/Content/mainUIModel/btn")?.GetComponent<FUIButton>()) != null
				&& preview.gameObject.activeInHierarchy));
			UICamera.Click(preview.gameObject);
		}
		else
		{
			OpenStages(replies);
			TestGame.Click("LevelView", "btn");
		}
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TargetAwardView") && TestGame.Find<FUILabel>("TargetAwardView", "name") != null, 300));
		Assert.False(TestGame.Find<FUILabel>("TargetAwardView", "notComplete").gameObject.activeInHierarchy);
		TestGame.Click("TargetAwardView", "goAndGetBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Contains("/sgame/achieve/complete_achieve {sid: 9001}")));
		// The award popup shows the target's reward: 5 stamina potions; no next target follows 9001.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["TargetAwardView"].GetComponentsInChildren<FUILabel>().Any(l => l.name == "num" && l.text == "5")));
		Assert.Null(TaskSystemModel.s_instance.m_AwardPreViewInfo);
		Assert.Equal(5, BagModel.inst.GetItemCountBySid("1001"));
		TestGame.Click("TargetAwardView", "ok");
		// Its OK credits the potions to the bag's five and closes the target.
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("TargetAwardView") && BagModel.inst.GetItemCountBySid("1001") == 10));
		TestGame.Stop();
	}

	[Fact]
	public void Leaving_the_stage_screen_at_once_goes_back_to_the_main_city_whose_Level_opens_it_again()
	{
		OpenStages();
		TestGame.Click("LevelView", "quit"); // as soon as the stage screen is drawn, when the main city has closed
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && !TestGame.Shown("LevelView")));
		Assert.False(BaseView.History.Contains(eEventName.MainUIShow));
		TestGame.Click("MainUIView", "Level");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && !TestGame.Shown("MainUIView"), 600));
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

	// Too little gold for a hero's star (HeroTests: 5000 gold) opens the gold's sources (ResourceGetPathConfig 3).
	static Transform[] GoldSources()
	{
		HeroTests.RaiseStar("{\"3101\",12}", "1000");
		Assert.True(ActivityTests.Tip("Not enough gold."));
		UIGrid grid = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("CoinGetPathView") && (grid = TestGame.Find<UIGrid>("CoinGetPathView", "Grid"))?.transform.childCount == 2));
		return new[] { grid.transform.GetChild(0), grid.transform.GetChild(1) };
	}

	[Fact]
	public void Too_little_gold_for_a_star_lists_where_gold_comes_from_and_goes_there()
	{
		var rows = GoldSources();
		Assert.Equal("Owned: 1000", EquipmentTests.Label("CoinGetPathView", "Content/Title/Have"));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["CoinGetPathView"], "Item"));
		Assert.Equal(new[] { "Turn diamonds into gold", "Win gold in the arena" }, rows.Select(r => r.Find("Desc").GetComponent<UILabel>().text));
		Assert.False(rows[0].Find("Lock").gameObject.activeSelf);
		UICamera.Click(rows[0].gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GoldPointingView"), 300));
		Assert.Null(TestGame.Server.Requests.FirstOrDefault(q => q.StartsWith("/sgame/hero/up_star")));
		TestGame.Stop();
	}

	[Fact]
	public void A_locked_source_of_gold_only_says_when_it_opens()
	{
		var rows = GoldSources();
		Assert.True(rows[1].Find("Lock").gameObject.activeSelf); // the arena: FunOpenConfig 6, level 10
		UICamera.Click(rows[1].gameObject);
		Assert.True(ActivityTests.Tip("Opens at level 10."));
		Assert.False(TestGame.Shown("ArenaUIView"));
		Assert.True(TestGame.Shown("CoinGetPathView"));
		TestGame.Stop();
	}

	[Fact]
	public void A_raised_star_is_shared_as_a_picture_with_its_message()
	{
		var shared = new System.Collections.Generic.List<object[]>();
		try
		{
			PlatformSDK.PlatformService.AnswerOverride = (msg, args) => { if (msg == "sharePlatform") shared.Add(args); return null; };
			HeroTests.RaiseStar("{\"3101\",12}");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxIconView")));
			Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["MessageBoxIconView"], "Item"));
			TestGame.Click("MessageBoxIconView", "Btn2");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("RisesStarView") && TestGame.Find<Transform>("RisesStarView", "Tips")?.gameObject.activeSelf == true, 600)); // the reveal is over
			TestGame.Click("RisesStarView", "shareBtn");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("ShareView") && BaseView.showViewDic["ShareView"].transform.Find("Content/HeroUpStarPanel/endStar/starTable").childCount == 1, 300)); // the new star
			Transform content = BaseView.showViewDic["ShareView"].transform.Find("Content"); // the raised star's panel alone, of the share kinds'
			Assert.Equal(new[] { "HeroUpStarPanel" }, new[] { "playerInfoPanel", "roleRoot", "heroInfoPanel", "arenaPanel", "GetNewHeroPanel", "HeroUpStarPanel", "PvePanel" }
				.Where(p => content.Find(p).gameObject.activeSelf));
			TestGame.Click("ShareView", "btnFriend");
			Assert.True(TestGame.RunUntil(() => shared.Count == 1 && !TestGame.Shown("ShareView"), 300));
			Assert.Equal("Tester (10001, [0]Local_Int) raised Arlen to 1 star!", shared[0][2]);
			Assert.True(File.Exists((string)shared[0][3]));
		}
		finally { PlatformSDK.PlatformService.AnswerOverride = null; TestGame.Stop(); }
	}

	[Fact]
	public void An_artifact_s_awakening_stone_lists_where_it_comes_from_and_goes_to_the_shop()
	{
		EquipmentTests.MainCity(EquipmentTests.Veteran());
		TestGame.Click("MainUIView", "Fete");
		EquipmentTests.PressAt("ArtifactMainEntryView", "Content/grid/Artifact");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ArtifactView") && TestGame.Find<Transform>("ArtifactView", "1001") != null, 600));
		EquipmentTests.PressAt("ArtifactView", "Content/Right/scrollView/grid/1001");
		EquipmentTests.Tap<ArtifactWidget>("ArtifactView", "awake");
		FUIButton stone = null; // the awakening's cost: 2 Awakening Stones (ArtifactCostConfig 1)
		Assert.True(TestGame.RunUntil(() => (stone = BaseView.showViewDic["ArtifactView"].GetComponentInChildren<ArtifactWidget>().transform
			.Find("Content/handleRoot/CostScroll/grid").GetComponentsInChildren<FUIButton>().FirstOrDefault(b => b.OnClickCallback != null)) != null, 300));
		UICamera.Click(stone.gameObject);
		Transform grid = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GetWayView") && (grid = TestGame.Find<UIGrid>("GetWayView", "Grid")?.transform)?.childCount == 2, 300));
		Assert.Equal("Awakening Stone", EquipmentTests.Label("GetWayView", "Content/name"));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["GetWayView"], "Item"));
		Assert.Equal(new[] { "Shop", "Gold summon" }, new[] { 0, 1 }.Select(i => grid.GetChild(i).Find("Desc").GetComponent<UILabel>().text));
		UICamera.Click(grid.GetChild(0).GetComponentInChildren<FUIButton>().gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameStoreView"), 600));
		TestGame.Stop();
	}

	[Fact]
	public void A_hero_of_the_main_battle_lineup_tapped_in_the_main_city_opens_its_hero_screen()
	{
		// The shipped get_user's field 35 names the lineup 103,101,105; all are level 5, so by sid 101 stands in slot 2, 103 in slot 1, 105 in slot 3.
		Enter();
		foreach (var (slot, sid) in new[] { ("position2", "101"), ("position1", "103"), ("position3", "105") })
		{
			TestGame.Click("MainUIView", slot);
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("HeroRoleView") && BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<HeroRoleInfo>(true).Any(), 300));
			Assert.Equal(sid, HeroRoleModel.inst.mRoleData.Sid);
			TestGame.Click("HeroRoleView", "BackBtn");
			Assert.True(TestGame.RunUntil(() => !TestGame.Shown("HeroRoleView") && TestGame.Shown("MainUIView")));
		}
		string log = TestGame.Logged(() => { TestGame.Click("MainUIView", "position0"); TestGame.RunUntil(() => false, 30); }); // an empty slot: no hero stands there
		Assert.DoesNotContain("Exception", log);
		Assert.False(TestGame.Shown("HeroRoleView"));
		TestGame.Stop();
		// Arlen past talent tier 1's conditions (stage 2, HeroTests.Talented) with 18 of his shards (3101) and 10000 gold: a star to raise
		// and a talent point; lineup 101,103. Once a hero screen has opened (Corvin's), his slot opens his screen once, at the star's tab, and it takes taps.
		string replies = HeroTests.Player("{\"3101\",18}", HeroTests.Talented + "[],[]}", "\"103\",5,1500"), user = Path.Combine(replies, "sgame/role/get_user.txt");
		File.WriteAllText(user, File.ReadAllText(user).Replace("\"103,101,105\"", "\"101,103\""));
		Enter(replies);
		foreach (var (slot, sid) in new[] { ("position1", "103"), ("position2", "101") })
		{
			TestGame.Click("MainUIView", slot);
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("HeroRoleView") && BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<HeroRoleInfo>(true).Any(), 300));
			Assert.Equal(sid, HeroRoleModel.inst.mRoleData.Sid);
			Assert.Equal(HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0, HeroRoleModel.inst.MHeroRoleIndex);
			if (sid == "101")
			{
				TestGame.Click("HeroRoleView", "RBtn"); // the arrow to Corvin
				Assert.True(TestGame.RunUntil(() => HeroRoleModel.inst.mRoleData.Sid == "103", 120));
			}
			TestGame.Click("HeroRoleView", "BackBtn");
			Assert.True(TestGame.RunUntil(() => !TestGame.Shown("HeroRoleView") && TestGame.Shown("MainUIView")));
		}
		TestGame.Stop();
	}

	/// <summary>Presses a screen's back and waits for the screen it leads to, with none of the other full screens shown.</summary>
	static void Back(string view, string button, string to)
	{
		TestGame.Click(view, button);
		string[] screens = { "MainUIView", "HeroBgView", "HeroRoleView", "HandBookView", "GodsAltarView", "ArtifactView", "GameStoreView", "LotteryView" };
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown(view) && TestGame.Shown(to), 300), view + " to " + to);
		TestGame.RunUntil(() => false, 30);
		Assert.Equal(new[] { to }, screens.Where(TestGame.Shown));
	}

	[Fact]
	public void Leaving_a_screen_opened_from_another_full_screen_shows_that_screen_again()
	{
		string log = TestGame.Logged(() =>
		{
			// The artifact screen: the awakening stone's get-ways (ItemConfig 3901) to the shop and to the gold summon.
			EquipmentTests.OpenHub(true);
			EquipmentTests.PressAt("ArtifactMainEntryView", "Content/grid/Artifact");
			foreach (var (way, screen, close) in new[] { (0, "GameStoreView", "exit"), (1, "LotteryView", "closeBtn") })
			{
				Assert.True(TestGame.RunUntil(() => TestGame.Shown("ArtifactView") && TestGame.Find<Transform>("ArtifactView", "1001") != null, 600));
				EquipmentTests.PressAt("ArtifactView", "Content/Right/scrollView/grid/1001");
				EquipmentTests.Tap<ArtifactWidget>("ArtifactView", "awake");
				FUIButton stone = null;
				Assert.True(TestGame.RunUntil(() => (stone = BaseView.showViewDic["ArtifactView"].GetComponentInChildren<ArtifactWidget>().transform
					.Find("Content/handleRoot/CostScroll/grid").GetComponentsInChildren<FUIButton>().FirstOrDefault(b => b.OnClickCallback != null)) != null, 300));
				UICamera.Click(stone.gameObject);
				Transform grid = null;
				Assert.True(TestGame.RunUntil(() => TestGame.Shown("GetWayView") && (grid = TestGame.Find<UIGrid>("GetWayView", "Grid")?.transform)?.childCount == 2, 300));
				UICamera.Click(grid.GetChild(way).GetComponentInChildren<FUIButton>().gameObject);
				Assert.True(TestGame.RunUntil(() => TestGame.Shown(screen), 600));
				Back(screen, close, "ArtifactView");
			}
			Back("ArtifactView", "Back", "MainUIView");
			// The altar: a slot's Cultivate opens its hero's screen, whose exit shows the altar.
			TestGame.Click("MainUIView", "Fete");
			EquipmentTests.PressAt("ArtifactMainEntryView", "Content/grid/Altar");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("GodsAltarView") && GodsAltarModel.inst.altarInfo != null, 600));
			EquipmentTests.Slot1Picker(); // Arlen's slot
			EquipmentTests.Tap<AltarChooseRoleWidget>("GodsAltarView", "CultivateBtn");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("HeroRoleView") && HeroRoleModel.inst.mRoleData?.Sid == "101", 300));
			Back("HeroRoleView", "BackBtn", "GodsAltarView");
			Back("GodsAltarView", "closeBtn", "MainUIView");
			// The hero bag: a hero's screen, the handbook from its details; each back shows the screen it was opened from.
			TestGame.Click("MainUIView", "RoleInfo");
			HeroTests.PressCard("Arlen");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("HeroRoleView") && BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<HeroRoleInfo>(true).Any(), 300));
			TestGame.Click("HeroRoleView", "BtnXq");
			TestGame.Click("HeroRoleView", "BtnTj");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("HandBookView"), 300));
			Back("HandBookView", "Return", "HeroRoleView");
			Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<HeroRoleInfo>(true).Any() && HeroRoleModel.inst.mRoleData.Sid == "101", 300)); // Arlen's again
			Back("HeroRoleView", "BackBtn", "HeroBgView");
			Back("HeroBgView", "BtnBack", "MainUIView");
		});
		Assert.DoesNotContain("Exception", log);
		TestGame.Stop();
	}
}
