using System.Linq;
using UnityEngine;
using Xunit;
using static ActivityTests;

/// <summary>The events opened from their own main-city buttons.</summary>
public class ActivityTests2
{
	/// <summary>The one request of a route, once the server stand-in has it.</summary>
	internal static string SentOnce(string route)
	{
		Assert.True(TestGame.RunUntil(() => Sent(route).Length > 0, 300));
		return Sent(route).Single();
	}

	[Fact]
	public void Login_gifts_claim_the_next_day_once_and_a_later_day_waits()
	{
		const string V = "LoginActivityView";
		OpenFromCity("Login", V, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "[{role_money,3000}],\"login_award,101,Day+3+gift\"", "[{role_money,3000}]")));
		Assert.Equal("Orion·Arlen", Text("nameRoot", "name2", V));
		Assert.False(AnyShown(V + "(Clone)", V, "GetAwardView", "Item", "Content/day")); // the award popup's, squares' and days' templates
		Press("Content", "get", V);
		Assert.Contains("active_sid: 2015, sid: 2", SentOnce("/sgame/active_port/checkin"));
		Assert.True(TestGame.RunUntil(() => LoginActivityModel.inst.NOW == 2));
		Press("Content", "get", V);
		Assert.True(Tip("Come back on day 3 to claim."));
		Assert.Single(Sent("/sgame/active_port/checkin"));
		// Opened again on day 3, which names no role: the default hero's picture, no name
		Press("Content", "closeBtn", V);
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown(V)));
		string log = TestGame.Logged(() =>
		{
			TestGame.Click("MainUIView", "Login");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown(V) && Under("heroRoot", "icon", V).GetComponent<FUITexture>().TextureName == "roleshow_1011", 600));
		});
		Assert.DoesNotContain("Exception", log);
		Assert.False(Under("nameRoot", "name2", V).gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void Wishing_well_spends_the_tier_s_diamonds_and_a_tier_beyond_them_asks_to_recharge()
	{
		const string V = "WishingWellView";
		OpenFromCity("WishingWell", V);
		Assert.Equal("200", Text("NeedDiaLab", "NeedNumLab", V));
		Assert.Equal("Wishes left today: 2", Text("BackGround", "NumLabel", V));
		Assert.False(BaseView.showViewDic[V].transform.Find("BackGround/Chat/ScrollView/MsgPrefab").gameObject.activeSelf); // the wishes' line template: its copies are shown
		Press("Fire", "ClickBtn", V);
		Confirm();
		Assert.Contains("active_sid: 2016, sid: 2", SentOnce("/sgame/active_port/active_wish"));
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == 400));
		Assert.Equal("1000", Text("NeedDiaLab", "NeedNumLab", V));
		Press("Fire", "ClickBtn", V);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds to wish. Recharge now?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Single(Sent("/sgame/active_port/active_wish"));
		TestGame.Stop();
	}

	[Fact]
	public void Wishing_well_of_a_vip_1_player_past_the_last_tier_shows_the_last_tier()
	{
		const string V = "WishingWellView";
		// VIP 1 wishes 5 times a day over 3 tiers; 3 made today
		OpenFromCity("WishingWell", V, Replies("/sgame/role/get_user", Changed("/sgame/role/get_user", " 0,              % 6", " 10, % 6"),
			"/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "\"{500,3000}\"}]},1}", "\"{500,3000}\"}]},3}")));
		Assert.Equal("Wishes left today: 2", Text("BackGround", "NumLabel", V));
		Assert.Equal("1000", Text("NeedDiaLab", "NeedNumLab", V));
		TestGame.Stop();
	}

	/// <summary>Opens the main city's second row and presses one of its buttons.</summary>
	static void OpenFromSecondRow(string button, string view, string replies = null)
	{
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.Click("MainUIView", "secend");
		TestGame.Click("MainUIView", button);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(view), 600));
		TestGame.RunUntil(() => false, 30);
	}

	static Transform Day(int day) => Under("MonthRewardPanel", "Container", "SignInView").GetChild(day - 1);

	[Fact]
	public void Sign_in_signs_today_once_and_a_later_day_waits()
	{
		const string V = "SignInView";
		OpenFromSecondRow("SignIn", V, Replies("/sgame/checkin/checkin", "[{prop,1001,2},{hero,106,0}]"));
		Assert.Equal("Not signed in today", Text("Title", "Label", V));
		Assert.Equal("0/5", Text("TotalSignReward", "CountLabel", V));
		Assert.Equal(31, Day(1).parent.childCount);
		Assert.Equal("5000", Day(2).Find("CountLabel").GetComponent<UILabel>().text);
		Assert.Equal(Day(1).gameObject, TestGame.PointAt(Day(1))); // the pointer on today
		EquipmentTests.PointerTap(Day(1));
		SentOnce("/sgame/checkin/checkin");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("1001").count == 7));
		// and a new hero, Fenna, with her stage row's HP and ATK (RoleStageConfig 10600) and a gold draw's power
		Assert.Equal(new[] { "[5F330D]HP：100[-]", "[5F330D]ATK：20[-]" }, HeroTests.DetailRows("106").Values);
		Assert.Equal(360, BagModel.inst.GetRoleDataBySid("106").Fighting);
		Assert.Equal("Signed in today", Text("Title", "Label", V));
		SocialTests.AtRest(V, "Content/SignInRewardContent/SignInRewardItem"); // the award popup's row template: the code shows its copies
		Assert.Equal("1/5", Text("TotalSignReward", "CountLabel", V));
		Assert.True(Day(1).Find("Finished").gameObject.activeSelf);
		Assert.Equal(Day(3).gameObject, TestGame.PointAt(Day(3))); // on the day after tomorrow
		EquipmentTests.PointerTap(Day(3));
		Assert.True(Tip("Keep signing in to reach this day."));
		Assert.Single(Sent("/sgame/checkin/checkin"));
		TestGame.Stop();
	}

	[Fact]
	public void The_notice_s_back_opens_the_sign_in_and_signs_today()
	{
		OpenFromSecondRow("Notice", "NoticeView");
		TestGame.Click("NoticeView", "Back");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("SignInView") && Sent("/sgame/checkin/checkin").Length == 1));
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("NoticeView") && BagModel.inst.GetItemBySid("1001").count == 7));
		TestGame.Stop();
	}

	/// <summary>A VIP 3 player who signed in today (day 1 of December) and has missed days to make up.</summary>
	static string MissedDays(string rmb) => Replies("/sgame/role/get_user", Changed("/sgame/role/get_user", "{{[],0,0,{0,0}},0}", "{{[{12,346,1,1,1}],1,0,{0,0}},31}")
		.Replace(" 0,              %", " 700, %").Replace(" 500,  ", " " + rmb + ","));

	[Fact]
	public void Sign_in_makes_up_the_next_missed_day_for_its_diamonds()
	{
		OpenFromSecondRow("SignIn", "SignInView", MissedDays("500"));
		Assert.Equal("Signed in today", Text("Title", "Label", "SignInView"));
		Assert.True(Day(2).Find("RepairSignIn").gameObject.activeSelf);
		UICamera.Click(Day(2).gameObject);
		Confirm();
		SentOnce("/sgame/checkin/fill_checkin");
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == 480 && UserInfoModel.inst.Gold == 15000));
		Assert.True(Day(2).Find("Finished").gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void Sign_in_with_every_accumulative_reward_claimed_opens_on_the_last_one()
	{
		OpenFromSecondRow("SignIn", "SignInView", Replies("/sgame/role/get_user", Changed("/sgame/role/get_user", "{{[],0,0,{0,0}},0}", "{{[],0,1,{0,0}},0}"))); // SignInAccumulativeConfig's one reward claimed
		Assert.Equal("Not signed in today", Text("Title", "Label", "SignInView"));
		Assert.Equal("0/5", Text("TotalSignReward", "CountLabel", "SignInView"));
		TestGame.Stop();
	}

	[Fact]
	public void Sign_in_make_up_without_the_diamonds_asks_to_recharge()
	{
		OpenFromSecondRow("SignIn", "SignInView", MissedDays("10"));
		UICamera.Click(Day(2).gameObject);
		Confirm();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView") && ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text == "Not enough diamonds. Recharge now?"));
		Assert.Empty(Sent("/sgame/checkin/fill_checkin"));
		TestGame.Stop();
	}

	[Fact]
	public void Wish_tree_sets_a_wish_in_an_empty_slot_and_a_claimed_one_says_so()
	{
		const string V = "WishTreeView";
		// a wish of the third type made, granted by nobody yet ([] its giver): still wishing, nothing to claim
		OpenFromCity("WishingTree", V, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "[{2,3101,\"Brisa\",0}]", "[{2,3101,\"Brisa\",0},{3,1001,[],0}]")));
		Assert.False(PveTests.BarTip(BaseView.showViewDic[V])); // the title bar's coin tip, shown only while a coin is held
		Assert.Equal(eWishState.wishing, WishTreeModel.inst.WishState[2]);
		Assert.False(Under("Wishs", "2/item/tx", V).gameObject.activeSelf);
		Assert.Equal("30", Text("HelpOther", "MyWishVal", V));
		Assert.Equal("Server goal: 100", Text("AllWishAward", "WishTargetVal", V));
		Press("HelpOther", null, V); // the gift page: a second wish-type tab lights alone
		// its five tabs named by the event's five wish types
		Assert.Equal(new[] { "Potions", "Shards", "Crystals", "Stones", "Materials" }, new[] { "Wraithstone", "Stole", "Crystal", "Kobelco", "Materials" }.Select(t => Text("WishPresentGiftView(Clone)", "Content/Tabs/" + t + "/Name", V)));
		Press("WishPresentGiftView(Clone)", "Content/Tabs/Crystal", V);
		Press("WishPresentGiftView(Clone)", "Content/Tabs/Stole", V);
		Assert.Equal(new[] { "Stole" }, Under("WishPresentGiftView(Clone)", "Content/Tabs", V).GetComponentsInChildren<UIToggle>().Where(t => t.value).Select(t => t.name));
		Press("WishPresentGiftView(Clone)", "Content/CloseBtn", V);
		Assert.False(AnyShown(V + "(Clone)", V, "WishChooseView/Content/ChooseAward/AwardItem")); // the wish chooser's award row's template: the chooser shows its copies
		Press("Wishs", "0", V);
		Assert.Equal("Pick one item to wish for.", Text("WishChooseView(Clone)", "Content/ChooseAward/Title/TitleLab", V));
		Assert.True(Under("AwardView", "1", V).gameObject.activeInHierarchy); // a row, copied from the row template, which it hides (Art.Copied)
		Assert.Empty(TestGame.ShownOf(Under("WishChooseView(Clone)", null, V), "Content/ChooseAward/AwardItem"));
		Press("AwardView", "1", V);
		Press("WishChooseView(Clone)", "Content/ChooseAward/Sure", V);
		Assert.Contains("active_sid: 2017, type: 1, sid: 1001", SentOnce("/sgame/active_port/set_want"));
		Assert.True(TestGame.RunUntil(() => WishTreeModel.inst.WishState[0] == eWishState.wishing && Text("Wishs", "0/item/num", V) == "5"));
		Press("Wishs", "1", V);
		Assert.Equal("Brisa granted your wish.", Text("WishConfirmView(Clone)", "Content/TopDesc", V));
		// the wished Arlen Shard is a hero shard (ItemConfig childType 3, roleId 101): a tap shows Arlen's tip
		UICamera.Click(Under("WishConfirmView(Clone)", null, V).GetComponentInChildren<CommonItemView>().GetComponentInChildren<FUIButton>().gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("HeroTipsView") && (TestGame.Find<UILabel>("HeroTipsView", "Desc")?.text ?? "") != "", 120));
		Assert.Equal(new[] { "Arlen Shard", "Owned: 0", "Price: 100", "Aptitude: 12", "A sword fighter of the front line." },
			new[] { "Name", "Have", "Cost", "Zizhi" }.Select(l => Text("NoRole", l, "HeroTipsView")).Append(Text("DescBg", "Desc", "HeroTipsView")));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["HeroTipsView"], "Item"));
		TestGame.Click("HeroTipsView", "Close");
		Press("WishConfirmView(Clone)", "Content/ConfirmBtn", V);
		Assert.Contains("active_sid: 2017, type: 2", SentOnce("/sgame/active_port/want_award"));
		Assert.True(TestGame.RunUntil(() => Under("Wishs", "1/item/getted", V).gameObject.activeSelf));
		Assert.True(Under("AwardsShow(Clone)", null, V).gameObject.activeSelf && !AnyShown(V + "(Clone)", V, "AwardsShow")); // the award popup's copy shown, its template hidden
		Press("Wishs", "1", V);
		Assert.True(Tip("You have already claimed this reward."));
		Assert.Single(Sent("/sgame/active_port/want_award"));
		// Closed, then a wish of the third type is granted
		TestGame.Click(V, "Close");
		Assert.True(TestGame.RunUntil(() => Object.FindObjectOfType<WishTreeView>() == null));
		string log = TestGame.Logged(() =>
		{
			TestGame.Server.Push("send_active_msg", "{\"1765600000\",{3,\"1001\",\"Alice\"}}", "sendMsgCmd", "\"send_active_msg\"");
			Assert.True(TestGame.RunUntil(() => WishTreeModel.inst.WishState[2] == eWishState.get));
		});
		Assert.DoesNotContain("Exception", log);
		TestGame.Stop();
	}

	/// <summary>A player with 30 of the event's item gives two of them; the totals the screen shows grow by two.</summary>
	static void GiveTwo(string button, string view, string item, string route, string activity)
	{
		OpenFromCity(button, view, Replies("/sgame/role/get_user", Changed("/sgame/role/get_user", "{1001,5}", "{1001,5},{" + item + ",30}")));
		Assert.False(PveTests.BarTip(BaseView.showViewDic[view])); // the title bar's coin tip, shown only while a coin is held
		Assert.Equal("12", Text("devote", "Label", view));
		Assert.True(Under("Snowman", "body", view).gameObject.activeSelf);
		Assert.False(Under("OverPnael", null, view).gameObject.activeSelf); // the "event over" panel, shown once the event has ended
		Press("Btn", "giveBtn", view);
		Assert.Equal("Owned: 30", Text("dev(Clone)", "haveLab", view));
		Press("dev(Clone)", "addBtn", view);
		Press("dev(Clone)", "okBtn", view);
		Assert.Contains("active_sid: " + activity + ", num: 2", SentOnce(route));
		Assert.True(TestGame.RunUntil(() => Text("devote", "Label", view) == "14" && BagModel.inst.GetItemBySid(item).count == 28));
		Press("Btn", "rankBtn", view);
		Assert.True(TestGame.Reads("My rank: 2") && TestGame.Reads("Rival"));
		Press("Btn", "awardBtn", view);
		Press("get(Clone)", "ScrollRect/View/2/get", view); // the 50 tier, beyond the 14 given: greyed, claims nothing
		Assert.False(TestGame.RunUntil(() => Sent("/sgame/active_port/get_score_award").Length > 0, 60));
		TestGame.Stop();
	}

	[Fact]
	public void Snowman_takes_the_snowballs_chosen_and_the_totals_grow() => GiveTwo("Snowman", "SnowmanView", "3704", "/sgame/active_port/consume_snowman_prop", "2018");

	[Fact]
	public void Anniversary_cake_takes_the_slices_chosen_and_the_totals_grow() => GiveTwo("AnniversaryCake", "AnniversarySnowmanView", "3705", "/sgame/active_port/anniversary_cake", "2019");

	[Fact]
	public void Anniversary_cake_with_no_slices_gives_none()
	{
		const string V = "AnniversarySnowmanView";
		OpenFromCity("AnniversaryCake", V);
		Press("Btn", "giveBtn", V);
		Assert.Equal("Owned: 0", Text("dev(Clone)", "haveLab", V));
		Press("dev(Clone)", "okBtn", V);
		Assert.False(TestGame.RunUntil(() => Sent("/sgame/active_port/anniversary_cake").Length > 0, 60));
		TestGame.Stop();
	}

	[Fact]
	public void Wish_tree_holds_its_templates_hidden_beside_their_shown_copies()
	{
		const string V = "WishTreeView";
		string[] templates = { "UserTitle", "WishBoxItem", "AwardsShow", "WishPresentGiftView", "Help", "WishSubRewardView" };
		OpenFromCity("WishingTree", V);
		Assert.False(AnyShown(V + "(Clone)", V, templates));
		TestGame.Click(V, "Help");
		Press("AwardBtn", null, V);
		Assert.True(!AnyShown(V + "(Clone)", V, templates) && new[] { "UserTitle", "WishBoxItem", "Help", "WishSubRewardView" }.All(c => Under(c + "(Clone)", null, V).gameObject.activeSelf));
		Press("HelpOther", null, V); // the gift page takes the rewards page's place
		Assert.True(!AnyShown(V + "(Clone)", V, templates) && Under("WishPresentGiftView(Clone)", null, V).gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void Wish_tree_rewards_claim_that_wins_a_hero_shows_no_square_template_beside_her()
	{
		const string V = "WishTreeView";
		OpenFromCity("WishingTree", V, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{30,[],[],[{2,3101", "{50,[],[],[{2,3101"), // a wish value of 50: the first tier reached
			"/sgame/active_port/get_want_award", "[{rmb,20},{hero,\"104\",3,1}]")); // and Dalia (held)
		Press("AwardBtn", null, V);
		TestGame.Press(Under("WishSubRewardView(Clone)", null, V).GetComponentsInChildren<FUIButton>().First(b => b.name == "GetBtn"));
		Assert.Contains("active_sid: 2017, score: 50", SentOnce("/sgame/active_port/get_want_award"));
		CommonHeroShowAnim show = LotteryTests.Showcase();
		Assert.Empty(TestGame.ShownOf(show.GetComponentInParent<CommonGetAwardView>(), "Item")); // the popup's award square template, beside the showcase
		TestGame.Stop();
	}

	[Theory]
	[InlineData("Snowman", "SnowmanView")]
	[InlineData("AnniversaryCake", "AnniversarySnowmanView")]
	public void Snowman_and_cake_hold_their_templates_hidden_beside_their_shown_copies(string button, string view)
	{
		string[] templates = { "res", "Container/Prefab/point", "help", "user", "get", "item", "dev" };
		OpenFromCity(button, view);
		Assert.False(AnyShown(view + "(Clone)", view, templates));
		foreach (string press in new[] { "helpBtn", "rankBtn", "awardBtn", "giveBtn" }) Press("Btn", press, view);
		Assert.True(!AnyShown(view + "(Clone)", view, templates) && templates.All(t => Under(t.Substring(t.LastIndexOf('/') + 1) + "(Clone)", null, view).gameObject.activeSelf));
		TestGame.Stop();
	}

	[Fact]
	public void Pandora_box_opens_a_free_box_and_the_next_beyond_the_diamonds_asks_to_recharge()
	{
		const string V = "PandoraBoxView";
		// The main city asks for the boxes as it opens; the box button's own request waits until that one is answered.
		// The event ends 60 s after the login (get_time).
		TestGame.StartAsReturningPlayer(Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "\"Pandora Box\",{1765500000,604800,", "\"Pandora Box\",{1765500000,100060,")));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.RunUntil(() => false, 100);
		TestGame.Click("MainUIView", "PandoraBox");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(V), 600));
		Assert.False(PveTests.BarTip(BaseView.showViewDic[V])); // the title bar's coin tip, shown only while a coin is held
		Assert.False(Under("rulesPanel", null, V).gameObject.activeSelf || Under("tipsCostPanel", null, V).gameObject.activeSelf || Under("LotteryRewardContent", null, V).gameObject.activeSelf);
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic[V], "CommonHeroShowAnim", "Content/LotteryRewardContent/tmp")); // the hero showcase's template (a hero won shows a copy) and the reward page's award row template
		Press("helpBtn", null, V);
		Assert.True(Under("rulesPanel", null, V).gameObject.activeSelf); // shown by its help button
		Press("rulesPanel", "Content/close", V);
		Press("boxes", "1/boxClose", V);
		Assert.Contains("active_sid: 2020, index: 1", SentOnce("/sgame/active_port/open_pandora"));
		Assert.True(TestGame.RunUntil(() => Text("cost", "value", V) == "1000" && Under("boxes", "1/boxOpen", V).gameObject.activeSelf));
		Press("boxes", "2/boxClose", V);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView") && ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text == "Not enough diamonds."));
		Assert.Single(Sent("/sgame/active_port/open_pandora"));
		// Left open across the end: it reads so, and opens and claims nothing more
		TestGame.Click("MessageBoxView", "Btn1");
		Assert.StartsWith("Ends: ", Text("timePanel", "time", V));
		Assert.True(TestGame.RunUntil(() => Text("timePanel", "time", V) == "The event is over.", 2400));
		Press("boxes", "3/boxClose", V);
		Assert.True(Tip("The event is over."));
		Press("getAward", "getBtn", V);
		Assert.True(Tip("The event is over."));
		Assert.Single(Sent("/sgame/active_port/open_pandora"));
		Assert.Empty(Sent("/sgame/active_port/get_pandora_award"));
		TestGame.Stop();
	}

	[Fact]
	public void Kiki_prank_opens_a_reached_points_box_and_an_open_one_says_so()
	{
		const string V = "KikiPrankView";
		OpenFromCity("KikiPrankBtn", V, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "[{0,[10,20]}]", "[{0,[10,20,30]}]"))); // three plays to buy a day
		Assert.Equal("My points: 120", Plain(Text("myPoints", null, V)));
		Assert.False(PveTests.BarTip(BaseView.showViewDic[V])); // the title bar's coin tip, shown only while a coin is held
		Assert.False(Under("dialoge", null, V).gameObject.activeSelf); // Kiki's speech bubble: its chatter shows a line after 3 s at rest
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic[V], "KikiPrankAward", "KikiRule", "GetAwardView", "Content/pointsRoot/pointsRoot/itemTemp")); // the box awards' and the rules' templates: a press shows a copy
		var said = new System.Collections.Generic.HashSet<string>(); // each of her lines said in turn (KikiPrankSayConfig 1-2)
		Assert.True(TestGame.RunUntil(() => { said.Add(Text("dialoge", "handleTips", V)); return said.IsSupersetOf(new[] { "Find the ball under the cups.", "Watch closely!" }); }, 6000));
		long rmb = UserInfoModel.inst.RMB;
		Press("grid", "100", V);
		Assert.Contains("active_sid: 2021, score: 100", SentOnce("/sgame/active_port/get_kiki_score_award"));
		Assert.True(TestGame.RunUntil(() => KikiPrankModel.inst.KikiPointsInfos.Single(k => k.id == "100").get));
		EquipmentTests.Tap<CommonGetAwardView>(V, "ok"); // the box's 30 diamonds, credited as the awards close
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == rmb + 30, 300));
		Press("grid", "50", V);
		Assert.True(Tip("This box is already open."));
		Assert.Single(Sent("/sgame/active_port/get_kiki_score_award"));
		// Three rounds, each a play bought for diamonds: once the cups stop, each cup in turn pressed with the pointer where it
		// stands on the screen is sent, the ball's (child 1's) as found, the others as a miss; at rest the ball's cup alone is framed.
		Transform cups = Under("Content", "stoneRoot", V);
		System.Func<string> framed = () => string.Concat(Enumerable.Range(0, 3).Select(i => cups.GetChild(i).Find("tag").gameObject.activeSelf ? "x" : "-"));
		Assert.Equal("-x-", framed());
		KikiRound(cups, 1);
		Assert.Contains("result: 0", SentOnce("/sgame/active_port/get_kiki_award"));
		EquipmentTests.Tap<CommonGetAwardView>(V, "ok");
		Assert.True(TestGame.RunUntil(() => Under("handleRoot", "start", V).gameObject.activeSelf && framed() == "-x-", 300));
		foreach (int cup in new[] { 0, 2 })
		{
			int sent = Sent("/sgame/active_port/get_kiki_award").Length;
			KikiRound(cups, cup);
			Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/get_kiki_award").Length == sent + 1, 300));
			Assert.Contains("result: 1", Sent("/sgame/active_port/get_kiki_award")[sent]);
			EquipmentTests.Tap<CommonGetAwardView>(V, "ok");
			Assert.True(TestGame.RunUntil(() => Under("handleRoot", "start", V).gameObject.activeSelf && framed() == "-x-", 300));
		}
		TestGame.Stop();
	}

	/// <summary>Kiki's round on a play bought for diamonds: started, and once the cups stop, a cup pressed with the pointer where it stands.</summary>
	static void KikiRound(Transform cups, int cup)
	{
		const string V = "KikiPrankView";
		Press("start", "get", V);
		Confirm();
		Assert.True(TestGame.RunUntil(() => KikiPrankModel.inst.CurrentResidueTimes == 1));
		Press("start", "get", V);
		Assert.True(TestGame.RunUntil(() => Under("handleRoot", "handleTips", V).gameObject.activeSelf && TestGame.InputOn(), 900));
		UICamera.Click(TestGame.PointAt(cups.GetChild(cup))); // the pointer on the cup, and what its ray meets tapped
	}

	[Fact]
	public void Player_recall_claims_a_reached_tier_and_hides_the_claim_of_an_unreached_one()
	{
		const string V = "PlayerCallView";
		OpenFromCity("PlayerCall", V, Replies());
		Assert.Equal("Points: 15", Text("Sprite", "JFLabel", V));
		FUIButton[] claims = BaseView.showViewDic[V].GetComponentsInChildren<FUIButton>(true).Where(b => b.name == "GetButtonSprite").ToArray();
		Assert.False(claims[1].gameObject.activeSelf);
		UICamera.Click(claims[0].gameObject);
		Assert.Contains("score: 10, type: \"call\"", SentOnce("/sgame/call_back/get_award"));
		Assert.True(TestGame.RunUntil(() => PlayerCallModel.inst.playerCall.award[0].isGet && !claims[0].gameObject.activeSelf));
		Assert.False(AnyShown("GetAwardView(Clone)", V, "Item", "HeroAnim")); // the award popup's square and hero showcase templates: no hero won
		// The friends to recall: Brisa, in no legion, is invited and leaves the list.
		Press("PlayerCallWidget(Clone)", "CallButtonSprite", V);
		Assert.Equal("No guild", Text("CallFriendPrefab(Clone)", "guildName", V));
		Press("CallFriendPrefab(Clone)", "SendButtonSprite", V);
		Assert.Contains("uid: \"20002\"", SentOnce("/sgame/call_back/call_friend"));
		Assert.True(TestGame.RunUntil(() => Text("PlayerCallFriendWidget(Clone)", "widget/FriendCountLabel", V) == "Friends to recall: 0"));
		// The return page: no recaller bound yet, so the binding may be tried; the player is not a returning one.
		Press("menu", "Scroll/Grid/PlayerCall_return", V);
		Assert.True(Under("PlayerReturnWidget(Clone)", "DescBGSprite/EnterButtonSprite", V).gameObject.activeSelf);
		Press("PlayerReturnWidget(Clone)", "DescBGSprite/EnterButtonSprite", V);
		Assert.True(Tip("You can't bind a recaller."));
		Assert.Empty(Sent("/sgame/call_back/bind_friend"));
		// A returning player: letters are no player ID, and nothing is sent.
		TestGame.Reply(TestGame.Server.ReplyDir, "/sgame/call_back/get_call_back_info", Changed("/sgame/call_back/get_call_back_info", "{0,", "{1,"));
		TestGame.Click(V, "Close");
		TestGame.Click("MainUIView", "PlayerCall");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(V), 600));
		Press("menu", "Scroll/Grid/PlayerCall_return", V);
		Under("PlayerReturnWidget(Clone)", "DescBGSprite/InputSprite", V).GetComponent<UIInput>().value = "abc";
		Press("PlayerReturnWidget(Clone)", "DescBGSprite/EnterButtonSprite", V);
		Assert.True(Tip("Enter a valid player ID."));
		Assert.Empty(Sent("/sgame/call_back/bind_friend"));
		TestGame.Stop();
	}

	[Fact]
	public void Player_recall_rests_with_its_templates_hidden_and_its_buttons_show_copies()
	{
		const string V = "PlayerCallView";
		OpenFromCity("PlayerCall", V, Replies("/sgame/call_back/get_call_back_info", Changed("/sgame/call_back/get_call_back_info", "{\"0\",\"\",0,[]}", "{\"0\",\"\",10,[]}"))); // 10 return points: its box reached
		Assert.False(AnyShown(V + "(Clone)", V, "PlayerCallWidget", "PlayerReturnWidget", "PlayerCallFriendWidget", "PlayerCallJFWidget", "CommonRuleWidget")); // the pages' and panels' templates
		Assert.False(AnyShown("PlayerCallWidget(Clone)", V, "CallAwardPrefab")); // the tiers' template, beside its copies
		Assert.False(AnyShown("CallAwardPrefab(Clone)", V, "itemPre", "GetAwardView")); // a tier's award square and award popup templates
		Assert.True(Under("itemPre(Clone)", null, V).gameObject.activeInHierarchy);
		Press("PlayerCallWidget(Clone)", "CallButtonSprite", V);
		Press("PlayerCallWidget(Clone)", "Sprite/HintButtonSprite", V);
		Assert.False(AnyShown(V + "(Clone)", V, "PlayerCallFriendWidget", "PlayerCallJFWidget"));
		Assert.False(AnyShown("PlayerCallFriendWidget(Clone)", V, "CallFriendPrefab")); // the friends' row template, beside its copy
		Assert.True(new[] { "PlayerCallFriendWidget(Clone)", "CallFriendPrefab(Clone)", "PlayerCallJFWidget(Clone)" }.All(c => Under(c, null, V).gameObject.activeInHierarchy));
		Press("act", "Help", V);
		Press("menu", "Scroll/Grid/PlayerCall_return", V);
		Assert.False(AnyShown(V + "(Clone)", V, "PlayerCallWidget", "PlayerReturnWidget", "PlayerCallFriendWidget", "PlayerCallJFWidget", "CommonRuleWidget"));
		Assert.False(AnyShown("PlayerReturnWidget(Clone)", V, "ReturnAwardPrefab", "KikiPrankAward", "GetAwardView")); // and a box's awards and award popup templates, its page's
		Assert.True(new[] { "CommonRuleWidget(Clone)", "PlayerReturnWidget(Clone)", "ReturnAwardPrefab(Clone)" }.All(c => Under(c, null, V).gameObject.activeInHierarchy));
		Press("ReturnAwardPrefab(Clone)", "BoxSprite", V); // claimed: its award popup
		Press("ReturnAwardPrefab(Clone)", "OpenBoxSprite", V); // its awards
		Assert.False(AnyShown(V + "(Clone)", V, "KikiPrankAward", "GetAwardView"));
		Assert.False(AnyShown("PlayerReturnWidget(Clone)", V, "KikiPrankAward", "GetAwardView"));
		Assert.True(new[] { "GetAwardView(Clone)", "KikiPrankAward(Clone)" }.All(c => Under(c, null, V).gameObject.activeInHierarchy));
		Assert.False(AnyShown("GetAwardView(Clone)", V, "Item", "HeroAnim"));
		TestGame.Stop();
	}

	[Fact]
	public void Quiz_answers_the_question_shown_once_and_the_score_grows()
	{
		const string V = "QuestionView";
		OpenFromCity("SingleQuestion", V);
		// The award and rank panels rest closed over the quiz; the award button opens its panel, its close shuts it.
		Assert.Equal(new[] { Vector3.zero, Vector3.zero }, new[] { Under("AwardPanel", null, V).localScale, Under("RankPanel", null, V).localScale });
		Assert.False(AnyShown(V + "(Clone)", V, "GetAwardView", "Content/AwardPanel/scoreAwardTmp", "Content/AwardPanel/rankAwardTmp", "Content/RankPanel/rankAwardTmp")); // the templates: their copies are shown
		Press("singleModePanel", "scoreAward", V);
		Assert.Equal(Vector3.one, Under("AwardPanel", null, V).localScale);
		Press("AwardPanel", "Close", V);
		Assert.Equal(Vector3.zero, Under("AwardPanel", null, V).localScale);
		Assert.Equal("1. Which hero fights with a sword? (+10 points)", Text("singleModePanel", "questionPanel/question", V));
		Assert.Equal("Arlen", Text("singleModePanel", "questionPanel/selections/B/des", V));
		Press("singleModePanel", "questionPanel/selections/B", V);
		Assert.Contains("active_sid: 2022, id: 1, answer: 2", SentOnce("/sgame/active_port/active_answer"));
		Assert.True(TestGame.RunUntil(() => Text("singleModePanel", "answerInfo/tottalScore/value", V) == "10" && Text("singleModePanel", "answerInfo/right/value", V) == "1"));
		Press("singleModePanel", "questionPanel/selections/C", V);
		Assert.Single(Sent("/sgame/active_port/active_answer"));
		TestGame.Stop();
	}

	[Fact]
	public void Saintia_hub_opens_its_sign_in_and_claims_the_next_day()
	{
		const string V = "SaintiaActivityView";
		OpenFromCity("SaintiaActivity", V, Replies("/sgame/active_port/checkin", "[{role_money,3000}]"));
		Press("AdvInfo", "SwitchBtn", V);
		Assert.Equal("Saintia Sign-in", Text("Activity_1", "Name", V));
		Press("ActivityRoot", "Activity_1", V);
		// The celebration hub's login event was asked for at login; the hub asks for its sign-in.
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/get_actives_designted").Any(q => q.Contains("active_sid: 2024")), 300));
		Assert.True(TestGame.RunUntil(() => TestGame.Find<SaintiaLoginView>(V, "SaintiaLoginView(Clone)") != null));
		Assert.True(Under("SaintiaLoginView(Clone)", "Days/1/claim", V).gameObject.activeSelf);
		Assert.False(Under("SaintiaLoginView(Clone)", "Days/2/claim", V).gameObject.activeSelf);
		Press("SaintiaLoginView(Clone)", "Days/2", V);
		Assert.Contains("active_sid: 2024, sid: 2", SentOnce("/sgame/active_port/checkin"));
		Assert.True(TestGame.RunUntil(() => Under("SaintiaLoginView(Clone)", "Days/2/claim", V).gameObject.activeSelf && SaintiaActivityModel.Inst.m_LoginLastId == 2));
		TestGame.Stop();
	}

	[Fact]
	public void Saintia_hub_s_button_stays_hidden_before_the_hub_starts()
	{
		TestGame.StartAsReturningPlayer(Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives",
			"{1765500000,604800,0,0},\"The Saintia events.\"", "{1765650000,604800,0,0},\"The Saintia events.\""))); // starts after the login's 1765600000
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.RunUntil(() => false, 30);
		Assert.False(Under("SaintiaActivity", null, "MainUIView").gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void Saintia_hub_opens_its_vote_spends_the_free_vote_and_claims_the_one_vote_tier()
	{
		const string V = "SaintiaActivityView";
		OpenFromCity("SaintiaActivity", V);
		Press("AdvInfo", "SwitchBtn", V);
		string log = TestGame.Logged(() =>
		{
			Press("ActivityRoot", "Activity_5", V);
			Assert.True(TestGame.RunUntil(() => TestGame.Find<SaintiaVoteView>(V, "SaintiaVoteView(Clone)") != null, 300));
		});
		Assert.DoesNotContain("not find config", log); // ActivityConfig active_hero_guess
		Assert.False(PveTests.BarTip(BaseView.showViewDic[V])); // the title bar's coin tip, shown only while a coin is held
		Press("SaintiaVoteView(Clone)", "bg/bg/options/2", V);
		Press("SaintiaVoteView(Clone)", "bg/bg/confirm", V);
		Assert.Contains("active_sid: 2032, times: 1", SentOnce("/sgame/active_port/active_hero_guess_vote"));
		Assert.True(TestGame.RunUntil(() => SaintiaActivityModel.Inst.m_VoteTimes == 1 && SaintiaActivityModel.Inst.m_VoteFreeNum == 0));
		Press("SaintiaVoteView(Clone)", "rank", V);
		Assert.True(TestGame.RunUntil(() => SaintiaActivityModel.Inst.m_VoteMyRank == 2 && SaintiaActivityModel.Inst.m_VoteRankList.Count == 2));
		Press("SaintiaVoteView(Clone)", "Award", V);
		Transform tiers = Object.FindObjectOfType<VoteAward>().transform.Find("Content/AScroll/Table");
		Assert.False(Object.FindObjectOfType<VoteAward>().transform.Find("CommonGetAward").gameObject.activeSelf); // its award popup's template
		UICamera.Click(tiers.Find("1/claim").gameObject);
		Assert.Contains("active_sid: 2032, award_sid: 1", SentOnce("/sgame/active_port/active_hero_guess_award"));
		// The list is laid again with the claimed tier done and last.
		Assert.True(TestGame.RunUntil(() => tiers.childCount == 2 && tiers.GetChild(1).name == "1" && tiers.GetChild(1).Find("done").gameObject.activeSelf));
		Press("SaintiaVoteView(Clone)", "Help", V); // the rules: SaintiaVoteCfg's rows
		Assert.True(TestGame.Reads("Your free votes are used first; after them each vote takes a Vote Ticket."));
		TestGame.Stop();
	}

	[Fact]
	public void Saintia_hub_rests_with_its_pages_templates_hidden_and_its_events_show_copies()
	{
		const string V = "SaintiaActivityView";
		OpenFromCity("SaintiaActivity", V);
		Assert.False(AnyShown(V + "(Clone)", V, "SaintiaLoginView", "SaintiaVoteView", "SaintiaTitleView", "SaintiaTitleView/CommonGetAwardView")); // the sign-in's, the vote's and the title page's (and its award popup's) templates, under the ad page
		Press("AdvInfo", "SwitchBtn", V);
		Press("ActivityRoot", "Activity_1", V);
		Assert.True(TestGame.RunUntil(() => TestGame.Find<SaintiaLoginView>(V, "SaintiaLoginView(Clone)") != null, 300));
		Assert.False(AnyShown(V + "(Clone)", V, "SaintiaLoginView", "SaintiaVoteView"));
		Assert.False(AnyShown("SaintiaLoginView(Clone)", V, "CommonItem", "CommonGetAward")); // its award square and award popup templates
		Assert.True(Under("CommonItem(Clone)", null, V).gameObject.activeInHierarchy);
		Press("ActivityRoot", "Activity_5", V);
		Assert.True(TestGame.RunUntil(() => TestGame.Find<SaintiaVoteView>(V, "SaintiaVoteView(Clone)") != null, 300));
		Assert.False(AnyShown(V + "(Clone)", V, "SaintiaLoginView", "SaintiaVoteView"));
		Assert.False(AnyShown("SaintiaVoteView(Clone)", V, "CommonGetAward", "VoteAward", "VoteRank")); // its award popup, awards and rank templates
		Assert.True(Under("SaintiaVoteView(Clone)", null, V).gameObject.activeInHierarchy);
		Assert.True(Under("UserTittle(Clone)", null, V).gameObject.activeInHierarchy); // its title bar, in the template that it was copied from
		Press("SaintiaVoteView(Clone)", "Award", V);
		Assert.True(TestGame.RunUntil(() => Object.FindObjectOfType<VoteAward>() != null));
		Assert.False(AnyShown("SaintiaVoteView(Clone)", V, "VoteAward"));
		TestGame.Stop();
	}

	[Fact]
	public void Celebration_hub_lists_its_events_and_a_tab_shows_the_event_s_hero()
	{
		const string V = "NewYearActsView";
		OpenFromCity("NewYearActs", V);
		Assert.Equal("Coming soon", Text("2026", "actName", V));
		Assert.Equal(new[] { true, false }, new[] { "2026", "2027" }.Select(t => Under(t, "select", V).gameObject.activeSelf)); // the first tab lit at open, the other not
		Assert.Equal("12/14", Text("Lanterns(Clone)", "head/time", V));
		Assert.False(AnyShown(V + "(Clone)", V, "Content/Tabs/Act", "Trade", "Trade/exchangeCommView", "ActPreview", "Content/Widgets/ActPreview(Clone)/Lanterns", "Trade/exchangeCommView/Bg/consumeitemTmp", "Trade/exchangeCommView/Bg/itemTmp", "Trade/exchangeCommView/item", "Trade/exchangeCommView/GetAwardView", "Trade/exchangeCommView/GetAwardView/Item", "Content/Widgets/ActPreview(Clone)/tips", "GetAwardView")); // the tab's, trade page's, its popup's (and the popup's cost, award, award square and award popup templates), preview's and the preview's lantern's and tips' templates; the hub's award popup's (a trade shows a copy)
		// The previewed event's tips list the hero it offers.
		Press("Lanterns(Clone)", "square1", V);
		Assert.Equal("Lucky Draw", Text("tips(Clone)", "actname", V));
		Assert.Equal("Arlen", ((CommonRoleInfo)Under("tips(Clone)", null, V).GetComponentInChildren<CommonItem>().baseData).R_RoleCfg.name);
		Press("tips(Clone)", "Close", V);
		Press("2027", null, V);
		Assert.True(TestGame.RunUntil(() => Text("HeroShow(Clone)", "HeroDes", V) == "A sword fighter of the front line."));
		Assert.False(AnyShown(V + "(Clone)", V, "HeroShow", "GetAwardView")); // the hero page's and the award popup's templates
		Assert.True(Under("2027", "select", V).gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void Hero_vote_gives_a_theme_s_hero_the_tickets_chosen()
	{
		const string V = "AnniversaryMoodsKingView";
		OpenFromCity("AnniversaryMoodsKing", V, Replies("/sgame/role/get_user", Changed("/sgame/role/get_user", "{1001,5}", "{1001,5},{3707,10}")));
		Assert.False(PveTests.BarTip(BaseView.showViewDic[V])); // the title bar's coin tip, shown only while a coin is held
		Assert.False(AnyShown(V + "(Clone)", V, "Item", "GAwards/Item")); // the ticket popup's square template (a copy shows the ticket), the award popup's (a tier claimed)
		Assert.Equal("The bravest sword of the year.", Text("1", "Box/Scroll/Introduce", V));
		Press("1", "GoToBtn", V);
		Assert.Contains("type: \"1\", operation: 2", SentOnce("/sgame/active_port/popular_king"));
		Assert.True(TestGame.RunUntil(() => TestGame.Find<MoodsVoteDetailWidget>(V, "MoodsVoteDetailWidget(Clone)") != null && Text("RolesRoot", "Scroll/1/Name", V) == "Arlen"));
		Assert.Equal("3", Text("RolesRoot", "Scroll/1/Add/ItemCount", V));
		Assert.Equal("x10", Text("Voter", "VoteIcon/Num", V));
		Press("RolesRoot", "Scroll/1/VoteBtn", V);
		Assert.True(Under("MoodsVoteDetailWidget(Clone)", "Dev(Clone)/itemRoot/Item(Clone)", V).gameObject.activeInHierarchy && !AnyShown(V + "(Clone)", V, "Item"));
		Press("MoodsVoteDetailWidget(Clone)", "Dev(Clone)/addBtn", V);
		Press("MoodsVoteDetailWidget(Clone)", "Dev(Clone)/okBtn", V);
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/popular_king").Any(q => q.Contains("operation: 1, herosid: \"101\", num: 2"))));
		Assert.True(TestGame.RunUntil(() => AnniversaryMoodsKingModel.inst.totalVoteNum == 2 && BagModel.inst.GetItemBySid("3707").count == 8));
		Assert.True(Tip("Thank you for voting!"));
		Press("Btns", "Award", V); // the vote total tiers: the first (2 votes) reached, claimed; its awards a popup, no hero won, no showcase
		Transform tiers = null;
		Assert.True(TestGame.RunUntil(() => (tiers = TestGame.Find<MoodsKingScrollInfoWidget>(V, "MoodsKingRankWidget(Clone)")?.transform.Find("Scroll"))?.childCount == 2));
		TestGame.Press(tiers.GetChild(0).Find("get").GetComponent<FUIButton>());
		CommonGetAwardView award = null;
		Assert.True(TestGame.RunUntil(() => (award = TestGame.Find<CommonGetAwardView>(V, "GAwards(Clone)")) != null && award.GetComponent<UIPanel>().AlphaVisible));
		Assert.Contains("score: 2", SentOnce("/sgame/active_port/get_kiki_score_award"));
		Assert.Empty(TestGame.ShownOf(award, "HeroAnim"));
		TestGame.Press(tiers.parent.Find("closeBtn").GetComponent<FUIButton>());
		Assert.True(TestGame.RunUntil(() => tiers == null));
		Press("Common", "help", V); // the rules: AnniversaryMoodsKingRuleConfig's rows
		Assert.True(TestGame.Reads("Vote for a hero with Vote Tickets: each vote takes one ticket."));
		Assert.False(AnyShown(V + "(Clone)", V, "UserTitle", "Dev", "Help")); // the title bar's, ticket popup's and rules' templates: the code shows their copies
		string log = TestGame.Logged(() => Press("Btns", "Rank", V));
		Assert.DoesNotContain("Exception", log);
		Assert.True(TestGame.RunUntil(() => TestGame.Find<MoodsKingScrollInfoWidget>(V, "MoodsKingRankWidget(Clone)")?.transform.Find("MyRank").GetComponent<UILabel>().text == "My rank: 2"));
		TestGame.Stop();
	}

	[Fact]
	public void Saintia_dungeon_fights_its_first_difficulty_with_the_chosen_hero_a_locked_one_says_so_and_the_won_first_opens_the_second()
	{
		const string V = "SaintiaCopyView";
		OpenFromCity("SaintiaCopy", V);
		Assert.False(PveTests.BarTip(BaseView.showViewDic[V])); // the title bar's coin tip, shown only while a coin is held
		Assert.False(Under("DifficultyView", null, V).gameObject.activeInHierarchy); // the difficulties show once a dungeon is pressed
		Assert.False(AnyShown(V + "(Clone)", V, "ChooseRoleWigets", "CommonRuleWidget")); // the hero picker's and rules' templates: their copies are shown
		Transform dungeon = Under("Grid", null, V).GetChild(0);
		Assert.Equal("Summer Shore", dungeon.Find("name").GetComponent<UILabel>().text);
		Assert.Equal("Tries left today: 2", dungeon.Find("Label").GetComponent<UILabel>().text);
		TestGame.Click(V, "help"); // the rules: SaintiaCopyHelpConfig's rows
		Assert.True(TestGame.Reads("Clear a difficulty to open the next one; each fight costs stamina."));
		Assert.False(AnyShown(V + "(Clone)", V, "CommonRuleWidget"));
		EquipmentTests.Tap<CommonRuleWidget>(V, "closeBtn");
		UICamera.Click(dungeon.gameObject);
		TestGame.RunUntil(() => false, 30);
		Transform hard = Under("DifficultyView", "Scroll View/Grid", V).GetChild(1);
		Assert.Equal("Storm Crab", hard.Find("name").GetComponent<UILabel>().text);
		UICamera.Click(hard.gameObject);
		Assert.True(Tip("Clear the difficulty before it first."));
		SaintiaFight(V, hard.parent.GetChild(0), "103", "lv: 1", "11");
		TestGame.Click("GameOverView", "Jump");
		SaintiaWon(54, "+1000", 50, 550); // 60 less its 6; its drop the gold, its first clear the diamonds
		TestGame.Click("GameOverView", "next"); // back to the difficulties, the first cleared
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(V) && Under("DifficultyView", null, V).gameObject.activeInHierarchy, 900));
		SaintiaFight(V, Under("DifficultyView", "Scroll View/Grid", V).GetChild(1), "104", "lv: 2", "12");
		TestGame.Click("GameOverView", "Jump");
		SaintiaWon(46, "+0", 100, 650);
		TestGame.Stop();
	}

	/// <summary>A won Saintia fight's result: the stamina left, the gold it shows and the diamonds it lists and gives.</summary>
	static void SaintiaWon(int stamina, string gold, int rmb, long rmbHeld)
	{
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GameOverView"].GetComponentsInChildren<CommonItem>().Length == 1));
		var award = (CommonResourceInfo)BaseView.showViewDic["GameOverView"].GetComponentInChildren<CommonItem>().baseData;
		Assert.Equal((Def.GoodsResType.rmb, rmb), (award.Re_Type, award.Re_Num));
		Assert.Equal(gold, BattleTests.ShownExp("gold"));
		Assert.Equal((stamina, rmbHeld), (UserInfoModel.inst.PvePoint, UserInfoModel.inst.RMB));
	}

	/// <summary>Presses a Saintia difficulty, fights it with one hero and waits for the result of the level it loaded.</summary>
	static void SaintiaFight(string v, Transform difficulty, string hero, string lv, string level)
	{
		UICamera.Click(difficulty.gameObject);
		PveTests2.Pick(v, hero);
		EquipmentTests.PressAt(v, "ChooseRoleWigets(Clone)/Content/attack");
		Confirm();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView") && !TestGame.Shown(v), 900));
		Assert.Contains("active_sid: 2029, sid: 1, " + lv + ", array: \"" + hero + "\"", Sent("/sgame/active_port/active_fb_fight").Last());
		Assert.Equal(level, BattleSceneManager.inst.LevelDB.id);
		Assert.Equal(new[] { hero }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Contains("sid: " + level + ",", Sent("/sgame/fight/result").Last());
	}
}
