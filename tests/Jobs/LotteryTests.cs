using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Summon and lottery events.</summary>
public class LotteryTests
{
	/// <summary>Logs in and opens the hero summon from the main city's Lottery button.</summary>
	static void OpenLottery(string replies = null)
	{
		TestGame.StartAsReturningPlayer(replies);
		TestGame.Click("MainUIView", "Lottery");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LotteryView") && Item(2)?.GetComponent<LotteryItemView>() != null, 600));
	}

	static Transform Item(int n) => TestGame.Find<Transform>("LotteryView", "item" + n);

	[Fact]
	public void A_vip_3_player_s_summon_shows_the_vip_summon_its_rules_and_draws_it()
	{
		string replies = ActivityTests.Replies("/sgame/role/get_user", // VIP exp 700: VIP 3
			ActivityTests.Changed("/sgame/role/get_user", " 0,              % 6 vip exp", " 700,            % 6 vip exp"));
		Transform vip = null;
		string log = TestGame.Logged(() =>
		{
			OpenLottery(replies);
			Assert.True(TestGame.RunUntil(() => (vip = Item(3)?.GetComponentInChildren<LotteryVipView>()?.transform) != null, 600));
			TestGame.RunUntil(() => false, 60);
			SocialTests.AtRest("LotteryView", "Content/SkipPanel", "VipLottery", "CommonHeroShowAnim", "Content/LotteryRewardContent/EffectItem"); // the skip panel (shown by a draw) and the VIP summon's, hero showcase's and a drawn hero's effect's templates (a copy shown)
			// Its rules (LotteryConfig 22003's help) say what opens the tab: VIP 3 (seeVipLevel).
			Press(vip, "preBtn");
			Transform preview = BaseView.showViewDic["LotteryView"].GetComponentInChildren<LotteryRolePreview>().transform;
			SocialTests.AtRest("LotteryView", "LotteryRolePreview"); // the preview's template (its copy shown)
			Press(preview, "Content/tabBtn/helpBtn");
			Assert.Equal("VIP Summon opens at VIP 3.", preview.Find("Content/helpPanel/scroll/Table").GetChild(0).Find("rule").GetComponent<UILabel>().text);
			Press(preview, "Content/closeBtn");
			long chests = BagModel.inst.GetItemBySid("15001").count;
			Press(vip, "frontContent/btn");
			Press(vip, "backContent/oneInfo/onebtn");
			ActivityTests.Confirm(); // spend 500 diamonds
			FUIButton back = null;
			Assert.True(TestGame.RunUntil(() => (back = TestGame.Find<FUIButton>("LotteryView", "BackBtn"))?.OnClickCallback != null && back.gameObject.activeSelf && !TestGame.NetMask(), 1200));
			Transform reward = BaseView.showViewDic["LotteryView"].GetComponentInChildren<LotteryRewardView>().transform;
			Assert.EndsWith("Silver Chest[-]", reward.GetComponentInChildren<LotteryRewardItemView>().transform.Find("content/name").GetComponent<UILabel>().text);
			Assert.Equal("Bonus item x2 added to your bag", reward.Find("tips").GetComponent<UILabel>().text); // the Hero Exp Crystals
			Assert.Equal(0, UserInfoModel.inst.RMB);
			UICamera.Click(back.gameObject);
			Assert.True(TestGame.RunUntil(() => vip.Find("tips/num").GetComponent<UILabel>().text == "2")); // back on the VIP summon, the crystals held
			Assert.Equal(chests + 1, BagModel.inst.GetItemBySid("15001").count);
		});
		Assert.Contains("/sgame/lucky_draw/execute {id: 22003, choose: 1}", TestGame.Server.Requests);
		Assert.DoesNotContain("Exception", log); // LoadTips reads LotteryExpItemConfig 3
		Assert.DoesNotContain("not find config", log);
		TestGame.Stop();
	}

	[Fact]
	public void The_vip_ten_summon_s_price_is_not_red_for_a_player_holding_it()
	{
		OpenLottery(ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", " 0,              % 6 vip exp", " 700,            % 6 vip exp")
			.Replace(" 500,            % 5 rmb", " 4500,           % 5 rmb"))); // VIP 3, the ten summon's 4500 diamonds
		Transform vip = null;
		Assert.True(TestGame.RunUntil(() => (vip = Item(3)?.GetComponentInChildren<LotteryVipView>()?.transform) != null, 600));
		Assert.Equal("4500", vip.Find("backContent/tenInfo/needMoney/Label").GetComponent<UILabel>().text);
		TestGame.Stop();
	}

	static void Press(Transform t, string path)
	{
		UICamera.Click(t.Find(path).gameObject);
		TestGame.RunUntil(() => false, 30);
	}

	/// <summary>Presses a summon's log button (the one its view binds to <paramref name="handler"/>); the log (the draws of
	/// get_log_info) opens with its two rows, their lines returned.</summary>
	internal static string[] Log(string view, string handler)
	{
		FUIButton button = null;
		Assert.True(TestGame.RunUntil(() => (button = BaseView.showViewDic[view].GetComponentsInChildren<FUIButton>()
			.FirstOrDefault(b => b.OnClickCallback?.Method.Name == handler)) != null && !FUIButton.isDisabledBtn && !TestGame.NetMask(), 300), "no " + handler);
		UICamera.Click(button.gameObject);
		Transform rows = null;
		Assert.True(TestGame.RunUntil(() => (rows = BaseView.showViewDic[view].GetComponentsInChildren<BaseViewWidgets>()
			.FirstOrDefault(w => w is LotteryLogWidget || w is LuckCardLogView)?.transform.Find("Container/Root/Container/Scroll View"))?.childCount == 2, 300));
		return Enumerable.Range(0, 2).Select(i => rows.GetChild(i).Find("info").GetComponent<UILabel>().text).ToArray();
	}

	/// <summary>The hero showcase, once its mask takes a tap (its tips shown).</summary>
	internal static CommonHeroShowAnim Showcase()
	{
		CommonHeroShowAnim show = null;
		Assert.True(TestGame.RunUntil(() => (show = Object.FindObjectOfType<CommonHeroShowAnim>()) != null && show.transform.Find("MaskBtn").gameObject.activeSelf, 600), "no showcase to tap");
		return show;
	}

	/// <summary>Taps the hero showcase on as a player does: the mouse pressed and let go, first at the screen's centre, then by
	/// its top-left corner, where the UI camera's ray meets its full-screen mask and the ray from its camera what stands before
	/// it; a new hero takes two taps (its art, then its model). Returns the hero's name line; the showcase is gone after the
	/// last tap.</summary>
	internal static string TapShowcase(int taps, string owned = "")
	{
		string name = null;
		for (int i = 0; i < taps; i++)
		{
			CommonHeroShowAnim show = Showcase();
			Transform tips = show.transform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/HeroShowOne");
			name = name ?? tips.Find("Name").GetComponent<UILabel>().text;
			if (i == 0) Assert.Equal(owned, tips.Find("HasOwn").GetComponent<UILabel>().text);
			if (i == 0) Assert.Empty(TestGame.ShownOf(show, "shareWigets")); // its share panel's template, beside its copy
			if (i == 0) Assert.Equal(1, tips.Find("Star/starTable").Cast<Transform>().Count(s => s.gameObject.activeSelf) + TestGame.ShownOf(tips, "Star/star").Length); // the first page's stars: the hero's (1 each here), their template hidden
			Input.mousePosition = i == 0 ? new Vector3(Screen.width / 2, Screen.height / 2, 0) : new Vector3(40, Screen.height - 40, 0);
			Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit);
			Engine.KeyDown = KeyCode.Mouse0;
			Engine.Frame();
			Engine.KeyUp = KeyCode.Mouse0;
			Engine.Frame();
			UICamera.Click(hit.collider?.gameObject); // what its ray meets is clicked, as NGUI does
			if (i < taps - 1) Assert.True(TestGame.RunUntil(() => !show.transform.Find("MaskBtn").gameObject.activeSelf || show.transform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/Micro").gameObject.activeSelf, 60));
		}
		Assert.True(TestGame.RunUntil(() => Object.FindObjectOfType<CommonHeroShowAnim>() == null, 300), "the showcase took no tap");
		return name;
	}

	/// <summary>The hero's award icon under root (its square portrait) tapped: the hero's tip opens with its name, then closes.</summary>
	internal static void TapHeroIcon(Transform root, string sid, string name)
	{
		CommonRoleView icon = null;
		Assert.True(TestGame.RunUntil(() => (icon = root.GetComponentsInChildren<CommonRoleView>().FirstOrDefault(r => r.transform.Find("icon").GetComponent<FUITexture>().TextureName == "rolesquare_" + sid)) != null, 600), "no icon of hero " + sid);
		Assert.True(icon.transform.Find("icon").gameObject.activeInHierarchy);
		UICamera.Click(icon.transform.Find("icon").gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("HeroTipsView") && BaseView.showViewDic["HeroTipsView"].transform.Find("Content/Role").GetComponentsInChildren<FUILabel>().Any(l => l.name == "Name" && l.text == name), 300));
		TestGame.Click("HeroTipsView", "Close");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("HeroTipsView"), 300));
	}

	[Fact]
	public void Gold_summon_shows_its_rules_draws_the_last_free_draw_and_the_card_then_shows_none_left()
	{
		string replies = HeroTests.Player(HeroTests.StagePieces);
		TestGame.Reply(replies, "/sgame/lucky_draw/get_info", "[{22000,0,1,0,0},{22001,0,0,600,7},{22003,0,0,0,0}]");
		TestGame.Reply(replies, "/sgame/lucky_draw/execute", "{[{hero,106,1},{money,500}],[]}"); // Fenna, not held, and gold
		OpenLottery(replies);
		Transform des = Item(1).Find("frontContent/desLabel");
		Assert.Equal("Free today: 1/5", des.GetComponent<UILabel>().text);
		// The award preview's help tab lists the gold summon's rules (LotteryConfig 22000's help, a row a rule).
		Assert.True(TestGame.RunUntil(() => !FUIButton.isDisabledBtn && Item(1).Find("preBtn").GetComponent<FUIButton>().OnClickCallback != null));
		Press(Item(1), "preBtn");
		LotteryRolePreview preview = null;
		Assert.True(TestGame.RunUntil(() => (preview = BaseView.showViewDic["LotteryView"].GetComponentsInChildren<LotteryRolePreview>().SingleOrDefault()) != null, 120));
		// Its heroes and items are LotteryPreShowConfig 1's, the gold summon's; the items by quality.
		Assert.Equal(new[] { "Dalia", "Eldric", "Fenna" }, preview.transform.Find("Content/rolePanel/scroll").Cast<Transform>().Select(r => r.Find("rolePanel/name").GetComponent<UILabel>().text));
		UICamera.Click(preview.transform.Find("Content/rolePanel/scroll").GetChild(0).gameObject); // Dalia's details: her skills, copies of the award square (a draw's cards' too)
		Press(preview.transform, "Content/showHeroInfoPanel/showHeroInfoClose");
		Press(preview.transform, "Content/tabBtn/propBtn");
		Assert.Equal(new[] { "Dalia Shard", "Eldric Shard", "Fenna Shard", "Silver Chest", "Stamina Potion" }, preview.transform.Find("Content/propPanel/scroll").Cast<Transform>().Select(r => r.Find("name").GetComponent<UILabel>().text));
		Press(preview.transform, "Content/tabBtn/helpBtn");
		Assert.Equal(new[] { "Gold Summon draws a hero, a hero shard or an item for gold.", "5 free draws a day, 10 minutes apart.", "A draw costs 10000 gold, ten draws 90000." },
			preview.transform.Find("Content/helpPanel/scroll/Table").Cast<Transform>().Select(r => r.Find("rule").GetComponent<UILabel>().text));
		Press(preview.transform, "Content/closeBtn");
		Press(Item(1), "frontContent/btn");
		Assert.DoesNotContain("Exception", TestGame.Logged(() =>
		{
			Press(Item(1), "backContent/oneInfo/onebtn");
			Assert.Equal("Aquila.Fenna", TapShowcase(2)); // a new hero: its art, then its model
		}));
		Assert.Contains("id: 22000", ActivityTests.Sent("/sgame/lucky_draw/execute").Single());
		Assert.True(TestGame.RunUntil(() => LotteryModel.Inst.lotteryRewardList.Count == 2));
		Assert.Equal(5, LotteryModel.Inst.coinFreeUseCount);
		FUIButton back = null;
		Assert.True(TestGame.RunUntil(() => (back = TestGame.Find<FUIButton>("LotteryView", "BackBtn"))?.OnClickCallback != null, 1200));
		TapHeroIcon(BaseView.showViewDic["LotteryView"].transform, "106", "Fenna"); // listed among the awards
		SocialTests.AtRest("LotteryView", "CommonHeroShowAnim", "Content/LotteryRewardContent/EffectItem"); // the showcase's and the hero's effect's templates (their copies showed Fenna)
		Assert.Null(BagModel.inst.GetRoleDataBySid("106"));
		UICamera.Click(back.gameObject);
		Assert.True(TestGame.RunUntil(() => des.GetComponent<UILabel>().text == "Summon"));
		Assert.NotNull(BagModel.inst.GetRoleDataBySid("106")); // credited as the awards close
		Assert.Equal(new[] { "Vela drew Stamina Potion x2", "Ayla drew Gold x5000" }, Log("LotteryView", "OnClickShowLogWidget"));
		Assert.Contains("/sgame/lucky_draw/get_log_info {type: 1}", TestGame.Server.Requests);
		// Fenna's details, at level 1: her HP and ATK as her sums give them
		TestGame.Click("LotteryView", "closeBtn");
		TestGame.Click("MainUIView", "RoleInfo");
		HeroTests.PressCard("Fenna");
		TestGame.Click("HeroRoleView", "BtnXq");
		var detail = HeroTests.Widget<RoleInfoDetail>();
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("106").Lv == 1 && HeroTests.ListsDetails(detail, "106"), 60));
		HeroTests.RaisesSkillAndStage("106", "1010"); // her skills are Arlen's
		TestGame.Stop();
	}

	[Fact]
	public void Gold_summon_s_free_draw_cools_down_10_minutes_so_the_draw_again_and_a_draw_in_the_cooldown_cost_gold()
	{
		OpenLottery(); // 3 free draws left, none cooling down
		Press(Item(1), "frontContent/btn");
		Press(Item(1), "backContent/oneInfo/onebtn");
		Engine.RunFrames(3); // the draw's light plays: a press with the mouse skips it
		Engine.KeyDown = KeyCode.Mouse0;
		Engine.Frame();
		Engine.KeyUp = KeyCode.Mouse0;
		Engine.Frame();
		Assert.True(LotteryModel.Inst.IsSkipLottery);
		FUIButton again = null;
		Assert.True(TestGame.RunUntil(() => (again = TestGame.Find<FUIButton>("LotteryView", "AgainBtn"))?.OnClickCallback != null && again.gameObject.activeInHierarchy && TestGame.InputOn(), 1200));
		Assert.Equal(10000, UserInfoModel.inst.Gold);
		UICamera.Click(again.gameObject); // the free draw's 500 gold credited, the next draw paid: LotteryConfig 22000's cdTime
		Assert.True(TestGame.RunUntil(() => ActivityTests.Sent("/sgame/lucky_draw/execute").Length == 2 && UserInfoModel.inst.Gold == 500));
		TestGame.Stop();
		// get_info's cooldown (slot 3) still running: the card offers no free draw; it counts down, then offers it again.
		OpenLottery(ActivityTests.Replies("/sgame/lucky_draw/get_info", "[{22000,0,3,3,0},{22001,0,0,600,7},{22003,0,0,0,0}]"));
		UILabel des = Item(1).Find("frontContent/desLabel").GetComponent<UILabel>();
		Assert.Equal("Summon", des.text);
		Engine.RunFrames(1, 1f);
		Assert.Equal("00:00:02 until the next free summon", des.text);
		Engine.RunFrames(2, 1f);
		Assert.Equal("Free today: 3/5", des.text);
		TestGame.Stop();
	}

	[Fact]
	public void Diamond_ten_summon_without_the_diamonds_sends_nothing()
	{
		Assert.DoesNotContain("LotteryExpItemConfig", TestGame.Logged(() => OpenLottery()));
		Assert.Equal("Each diamond summon also gives Hero Exp Crystals.", Item(2).Find("tips").GetComponent<UILabel>().text); // LotteryExpItemConfig 2
		Press(Item(2), "frontContent/btn");
		Press(Item(2), "backContent/tenInfo/tenbtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds. Recharge now?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Empty(ActivityTests.Sent("/sgame/lucky_draw/execute"));
		Assert.Equal(500, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	[Fact]
	public void Summon_privilege_lists_its_lines_and_opens_the_summon()
	{
		ActivityTests.OpenTab("2101");
		Assert.Equal("Summon Privilege", ActivityTests.Text("titledes"));
		Assert.Equal("2、1 extra free diamond summon a day", ActivityTests.Under("contgrid").GetChild(1).GetComponent<UILabel>().text);
		Assert.False(ActivityTests.Under("CallPrivilegeView(Clone)", "content/contentdes").gameObject.activeSelf); // the lines' template
		ActivityTests.Press("getbtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LotteryView") && !TestGame.Shown("ActivityView"), 600));
		TestGame.Stop();
	}

	const string Cards = "ActLotteryCardsView";

	static string CardsLabel(string path) => ActivityTests.Text("cardEffectRootNon", path, Cards);

	[Fact]
	public void Daily_card_draw_draws_free_once_and_then_shows_the_price()
	{
		ActivityTests.OpenFromCity("ActLotteryCards", Cards, ActivityTests.Replies("/sgame/active_port/active_day_draw", "{0,[{role_money,5000},{prop,15001,1},{hero,106,1,1}],[]}")); // Fenna among the cards
		long gold = UserInfoModel.inst.Gold;
		Assert.False(PveTests.BarTip(BaseView.showViewDic[Cards])); // the title bar's coin tip, shown only while a coin is held
		Assert.Equal("X900", CardsLabel("btnTen/costSome/num"));
		Assert.True(ActivityTests.Under("btnOne", "costFree", Cards).gameObject.activeSelf);
		Assert.False(ActivityTests.Under("SkipPanel", null, Cards).gameObject.activeSelf); // shown by a draw
		SocialTests.AtRest(Cards, "CommonHeroShowAnim"); // the hero showcase's template (a copy shows a hero drawn)
		ActivityTests.Press("btnOne", null, Cards);
		Assert.Contains("active_sid: 2102, number: 1", ActivityTests.Sent("/sgame/active_port/active_day_draw").Single());
		Assert.Equal("Aquila.Fenna", TapShowcase(2)); // a new hero: its art, then its model
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.Gold == gold + 5000, 1200));
		Assert.Equal(3, ActivityTests.Under("RewardItemContainer", null, Cards).childCount);
		SocialTests.AtRest(Cards, "LotteryRewardContent", "CommonItem", "CommonHeroShowAnim"); // the reward page's, award square's and showcase's templates: their copies show
		Assert.NotNull(BagModel.inst.GetRoleDataBySid("106"));
		Assert.Equal("X100", CardsLabel("btnOne/costSome/num"));
		Assert.Equal(500, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	[Fact]
	public void Daily_card_draw_of_ten_without_the_diamonds_offers_to_recharge()
	{
		ActivityTests.OpenFromCity("ActLotteryCards", Cards);
		ActivityTests.Press("btnTen", null, Cards);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds. Recharge now?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Empty(ActivityTests.Sent("/sgame/active_port/active_day_draw"));
		TestGame.Stop();
	}

	[Fact]
	public void Daily_card_draw_shows_its_heroes_first_in_the_order_drawn()
	{
		ActivityTests.OpenFromCity("ActLotteryCards", Cards, ActivityTests.Replies("/sgame/active_port/active_day_draw", "{0,[{role_money,5000},{hero,106,1,1},{prop,15001,1},{hero,104,1,1}],[]}"));
		ActivityTests.Press("btnOne", null, Cards);
		Assert.True(TestGame.RunUntil(() => ActLotteryCardsModel.inst.LotteryAwardList.FirstOrDefault()?.mAwardType == AwardType.hero));
		Assert.Equal(new[] { "106", "104" }, ActLotteryCardsModel.inst.LotteryAwardList.Take(2).Select(a => a.m_heroModelInfo.sid)); // Fenna, then Dalia, ahead of the gold and the item
		TestGame.Stop();
	}

	/// <summary>Presses OK on the awards a draw in the activity centre shows.</summary>
	static void CloseAwards()
	{
		FUIButton ok = null;
		Assert.True(TestGame.RunUntil(() => (ok = BaseView.showViewDic["ActivityView"].GetComponentsInChildren<CommonGetAwardView>(true).FirstOrDefault()?.transform.Find("Content/ok").GetComponent<FUIButton>())?.OnClickCallback != null, 1200));
		UICamera.Click(ok.gameObject);
	}

	[Fact]
	public void Super_draw_spins_the_free_draw_and_then_shows_the_diamond_price()
	{
		ActivityTests.OpenTab("2103");
		Assert.Equal("Tries left: 1", ActivityTests.Text("costInfo", "lotterNum"));
		Assert.False(ActivityTests.AnyShown("LotteryActivityViewNew(Clone)", "ActivityView", "msg", "exchangeCommView", "exchangeCommView/GetAwardView", "LotteryCountAwardView", "LotteryCountAwardView/Content/Item", "LotteryCountAwardView/CommonItem")); // the winners' line's, the quantity popup's and its award popup's and the count awards' and their row's and award square's templates: their copies are shown
		ActivityTests.Press("help"); // the rules that this event's costs call for: its free draw, diamonds and ticket, not gold
		Assert.Equal(new[] { "Each draw lights one prize on the board.", "Free draws come back each day.", "Draws that the free ones don't cover cost diamonds.", "A draw ticket pays for one draw before diamonds are spent." },
			ActivityTests.Under("rulesScroll", "grid").Cast<Transform>().Select(r => r.Find("label").GetComponent<UILabel>().text));
		ActivityTests.Press("ActivityLotteryRulesView(Clone)", "Content/closeBtn");
		ActivityTests.Press("Lottery");
		Assert.Contains("active_sid: 2103, times: 1", ActivityTests.Sent("/sgame/active_port/super_draw").Single());
		CloseAwards();
		Assert.True(TestGame.RunUntil(() => ActivityTests.Text("costInfo", "cost/Num") == "300"));
		Assert.Equal("", ActivityTests.Text("costInfo", "lotterNum"));
		ActivityTests.Press("countAwardBtn"); // the count awards: a copy
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["ActivityView"].GetComponentInChildren<LotteryCountAwardView>() != null));
		Assert.False(ActivityTests.AnyShown("LotteryActivityViewNew(Clone)", "ActivityView", "LotteryCountAwardView"));
		TestGame.Stop();
	}

	[Fact]
	public void Super_draw_exchanges_tickets_by_the_quantity_chosen()
	{
		// The draw also awards tickets (so they show), one exchange of 10 tickets, 5 times; the player holds 30.
		string replies = ActivityTests.Replies("/sgame/active_port/get_actives", ActivityTests.Changed("/sgame/active_port/get_actives", "{rmb,50}}],null,[],[{25,[{rmb,100}]}]}},{1,0,0,",
			"{rmb,50}},{\"3\",{active_securities,10}}],null,[{1,[{active_securities,10},{times,5}],[{prop,15001,1}]}],[{25,[{rmb,100}]}]}},{1,0,30,"));
		ActivityTests.OpenTab("2103", replies);
		Assert.False(ActivityTests.Under("exchangeRoot").gameObject.activeInHierarchy); // the exchange shown by its button alone
		ActivityTests.Press("tickets", "exchange");
		Assert.True(ActivityTests.Under("exchangeRoot").gameObject.activeInHierarchy);
		ActivityTests.Press("exchangeRoot", "ScrollView/grid/1/get");
		// 30 tickets, 10 an exchange: the quantity popup opens; one more than the first.
		Transform popup = ActivityTests.Popup();
		Assert.False(popup.Find("GetAwardView").gameObject.activeSelf); // its award popup's template (a copy shows the trade's awards)
		UICamera.Click(popup.Find("Bg/SellCountBg/BtnAdd").gameObject);
		UICamera.Click(popup.Find("Bg/exchangeBtn").gameObject);
		Assert.True(TestGame.RunUntil(() => ActivityTests.Sent("/sgame/active_port/super_draw_exchange").Length == 1));
		Assert.Contains("active_sid: 2103, sid: 1, num: 2", ActivityTests.Sent("/sgame/active_port/super_draw_exchange")[0]);
		CloseAwards(); // the trade's awards are shown
		TestGame.Stop();
	}

	[Fact]
	public void Super_draw_s_ticket_exchange_lays_out_a_trade_beyond_the_tickets_quietly_a_press_tells_it_and_pushed_tickets_pay_it()
	{
		// The super draw's ticket exchange beside it: one trade of 10 tickets, 5 times; the super draw's player holds none.
		ActivityTests.OpenTab("2113");
		Assert.False(ActivityTests.AnyShown("LotteryExchangeView(Clone)", "ActivityView", "exchangeCommView", "exchangeCommView/Bg/consumeitemTmp", "exchangeCommView/Bg/itemTmp", "exchangeCommView/item", "exchangeCommView/GetAwardView", "exchangeCommView/GetAwardView/Item")); // the quantity popup's template and its own
		Assert.Equal("", ActivityTests.TipShown()); // the trade beyond the tickets is laid out with no tip: none was pressed
		Assert.Equal("Exchange", ActivityTests.Text("1", "get/Label"));
		ActivityTests.Press("1", "get");
		Assert.True(ActivityTests.Tip("Not enough tickets."));
		Assert.Empty(ActivityTests.Sent("/sgame/active_port/exchange"));
		// The super draw's record pushed with 15 tickets: the trade is paid from them.
		TestGame.Server.Push("send_active_msg", "{2103,{1,0,15}}", "sendMsgCmd", "\"send_active_msg\"");
		Assert.True(TestGame.RunUntil(() => ActivityModel.inst.myTicket == 15));
		ActivityTests.Press("1", "get");
		Assert.True(TestGame.RunUntil(() => ActivityTests.Sent("/sgame/active_port/exchange").Length == 1));
		TestGame.Stop();
	}

	[Fact]
	public void Super_draw_s_ticket_exchange_pays_a_trade_from_the_draw_s_tickets_once()
	{
		// The super draw's player holds 15 tickets: one trade of 10 is paid, the next is beyond them.
		ActivityTests.OpenTab("2113", ActivityTests.Replies("/sgame/active_port/get_actives", ActivityTests.Changed("/sgame/active_port/get_actives", "{1,0,0,[],25,[]}}", "{1,0,15,[],25,[]}}")));
		Assert.Equal("My tickets: 15", ActivityTests.Text("myTicket"));
		ActivityTests.Press("1", "get");
		Assert.Contains("active_sid: 2113, sid: 1, num: 1", ActivityTests.Sent("/sgame/active_port/exchange").Single());
		CloseAwards();
		Assert.True(TestGame.RunUntil(() => ActivityTests.Text("myTicket") == "My tickets: 5"));
		Assert.Equal("( Left: 4/5 )", ActivityTests.Plain(ActivityTests.Text("1", "count")));
		ActivityTests.Press("1", "get");
		Assert.True(ActivityTests.Tip("Not enough tickets."));
		Assert.Single(ActivityTests.Sent("/sgame/active_port/exchange"));
		TestGame.Stop();
	}

	[Fact]
	public void Super_draw_of_ten_without_the_diamonds_offers_to_recharge()
	{
		ActivityTests.OpenTab("2103");
		ActivityTests.Press("lotteryTenBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds. Recharge now?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Empty(ActivityTests.Sent("/sgame/active_port/super_draw"));
		TestGame.Stop();
	}

	/// <summary>Logs in and opens the time-limited summon from the main city.</summary>
	static void OpenTimeLimit(string replies = null)
	{
		ActivityTests.OpenFromCity("TimeLimit", "TimeLimitLotteryView", replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Find<UILabel>("TimeLimitLotteryView", "curRank")?.text == "My rank: 2", 600));
	}

	[Fact]
	public void Time_limited_summon_draws_free_and_shows_the_new_points()
	{
		string replies = ActivityTests.Replies("/sgame/active_port/get_actives", ActivityTests.Changed("/sgame/active_port/get_actives", "{[\"101\"],", "{[\"104\"],"));
		TestGame.Reply(replies, "/sgame/active_port/lucky_draw", "{40,0,[{hero,\"104\",3,1}],[]}"); // the featured Dalia at star 3, held
		OpenTimeLimit(replies);
		Assert.False(PveTests.BarTip(BaseView.showViewDic["TimeLimitLotteryView"])); // the title bar's coin tip, shown only while a coin is held
		Assert.False(BaseView.showViewDic["TimeLimitLotteryView"].GetComponentInChildren<TimeLimitRaffleView>().transform.Find("activityOver").gameObject.activeInHierarchy); // the event runs
		Assert.False(BaseView.showViewDic["TimeLimitLotteryView"].transform.Find("Content/SkipPanel").gameObject.activeInHierarchy); // shown by a draw
		Assert.False(BaseView.showViewDic["TimeLimitLotteryView"].transform.Find("Content/rollingTip").gameObject.activeInHierarchy); // the winners' ticker: none has won
		Assert.False(ActivityTests.Under("rankAward", "item", "TimeLimitLotteryView").gameObject.activeSelf || ActivityTests.Under("pointRank", "item", "TimeLimitLotteryView").gameObject.activeSelf); // the rank rows' templates (their copies listed)
		SocialTests.AtRest("TimeLimitLotteryView", "CommonItem", "LotteryWidget", "CommonHeroShowAnim", "LotteryRewardContent", "CommonGetAwardView", "CommonGetAwardView/Item", "TimeLimitPointAwardView", "exchangeWidget", "exchangeWidget/goodItem"); // the award square's and the raffle page's templates (a copy of the page shown), the hero showcase's, the reward page's, the award popup's, a point box's and the exchange's (a copy of each shown)
		Transform skills = BaseView.showViewDic["TimeLimitLotteryView"].GetComponentInChildren<TimeLimitRaffleView>().transform.Find("heroInfo/skills/scroll/grid");
		Assert.Equal("Archer of Sagitta", BaseView.showViewDic["TimeLimitLotteryView"].GetComponentInChildren<TimeLimitRaffleView>().transform.Find("heroInfo/heroNameDesc").GetComponent<UILabel>().text); // the featured hero's title (RoleConfig nameDesc)
		Assert.Equal(new[] { "1041", "1042", "1043" }, skills.GetComponentsInChildren<FUIButton>().Select(b => b.name)); // the featured hero 104's SkillConfig rows, one for each skill its RoleConfig row names (104001-104003)
		GameObject skill = skills.GetComponentInChildren<FUIButton>().gameObject;
		Assert.DoesNotContain("Exception", TestGame.Logged(() => UICamera.Press(skill, true))); // held: its tip, in the handbook's layout
		Assert.Equal("Strike", UICamera.mainCamera.transform.parent.GetComponentInChildren<SkillTipsView>().transform.Find("Content/1/TitleContent/NameLabel").GetComponent<UILabel>().text);
		UICamera.Press(skill, false);
		Assert.Equal("My points: 30", TestGame.Find<UILabel>("TimeLimitLotteryView", "curPoint").text);
		Assert.Equal("Free", ActivityTests.Text("oneLottery", "costResouce/cost", "TimeLimitLotteryView"));
		EquipmentTests.PressAt("TimeLimitLotteryView", "Content/commonBtns/helpBtn"); // the rules: TimeLimitRuleConfig's rows
		Assert.True(TestGame.Reads("Each summon earns points; claim the point rewards at their tiers."));
		SocialTests.AtRest("TimeLimitLotteryView", "RuleWidget"); // the rules' template (a copy shows them)
		Assert.DoesNotContain("Exception", TestGame.Logged(() =>
		{
			UICamera.Click(ActivityTests.Under("oneLottery", "lotteryBtn", "TimeLimitLotteryView").gameObject);
			Assert.Equal("Sagitta.Dalia", TapShowcase(1, "Owned")); // held: one tap
			Assert.True(TestGame.RunUntil(() => TestGame.Find<UILabel>("TimeLimitLotteryView", "curPoint").text == "My points: 40"));
			Assert.Contains("active_sid: 2104, num: 1", ActivityTests.Sent("/sgame/active_port/lucky_draw").Single());
			Assert.Equal(0, TimeLimitLotteryModel.inst.LeftFreeLotteryTimes);
			Assert.Equal(500, UserInfoModel.inst.RMB);
			Transform reward = BaseView.showViewDic["TimeLimitLotteryView"].GetComponentInChildren<TimeLimitLotteryReward>().transform;
			SocialTests.AtRest("TimeLimitLotteryView", "LotteryRewardContent"); // the reward page's template, beside its copy
			TapHeroIcon(reward, "104", "Dalia");
			SocialTests.AtRest("TimeLimitLotteryView", "LotteryRewardContent"); // beside its copy
			Assert.Single(BagModel.inst.RoleDataList, r => r.Sid == "104"); // held: the code adds no second Dalia
			Assert.Equal(30, BagModel.inst.GetItemBySid("3104")?.count); // her shards instead (item 3104, sid + 3000): RoleConfig 104's StarToStone at the won star 3
			// A paid draw wins Fenna, not held.
			TestGame.Reply(replies, "/sgame/active_port/lucky_draw", "{50,0,[{hero,\"106\",0,1}],[]}");
			UICamera.Click(reward.Find("AgainBtn").gameObject);
			Assert.Equal("Aquila.Fenna", TapShowcase(2));
			reward = BaseView.showViewDic["TimeLimitLotteryView"].GetComponentInChildren<TimeLimitLotteryReward>().transform; // the draw's own
			TapHeroIcon(reward, "106", "Fenna");
			Assert.NotNull(BagModel.inst.GetRoleDataBySid("106"));
			UICamera.Click(reward.Find("BackBtn").gameObject);
			Assert.True(TestGame.RunUntil(() => reward == null));
			Assert.Equal("My points: 50", TestGame.Find<UILabel>("TimeLimitLotteryView", "curPoint").text); // back on the raffle
		}));
		EquipmentTests.PressAt("TimeLimitLotteryView", "Content/tabBtns/awardBtn");
		Transform tiers = BaseView.showViewDic["TimeLimitLotteryView"].GetComponentInChildren<TimeLimitAwardView>().transform.Find("scrollView/grid");
		Assert.True(TestGame.RunUntil(() => tiers.childCount == 2, 60));
		Assert.Equal(new[] { true, false }, tiers.Cast<Transform>().Select(t => t.Find("get").gameObject.activeSelf)); // 50 points: the 30 tier's claim, not the 200's
		SocialTests.AtRest("TimeLimitLotteryView", "awardWidget", "Content/widgetRoot/awardWidget(Clone)/item", "CommonHeroShowAnim"); // the point awards page's template and, in its copy, its row's (its copies are shown); the showcase's
		TestGame.Press(tiers.GetChild(0).Find("get").GetComponent<FUIButton>()); // the 30 tier claimed: its awards' popup, a copy
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["TimeLimitLotteryView"].GetComponentInChildren<CommonGetAwardView>() != null));
		SocialTests.AtRest("TimeLimitLotteryView", "CommonGetAwardView");
		EquipmentTests.PressAt("TimeLimitLotteryView", "Content/tabBtns/rankBtn");
		SocialTests.AtRest("TimeLimitLotteryView", "Content/widgetRoot/RankWidget(Clone)/item"); // in the rank page's copy, its row's template
		EquipmentTests.PressAt("TimeLimitLotteryView", "Content/tabBtns/rankAwardBtn");
		SocialTests.AtRest("TimeLimitLotteryView", "RankWidget", "RankAwardWidget", "Content/widgetRoot/RankAwardWidget(Clone)/item"); // the rank's and the rank awards' pages' templates (a copy of each shown by its tab) and, in the latter's copy, its row's
		TestGame.Stop();
	}

	[Fact]
	public void Time_limited_summon_of_ten_without_the_diamonds_offers_to_recharge()
	{
		OpenTimeLimit();
		UICamera.Click(ActivityTests.Under("tenLottery", "lotteryBtn", "TimeLimitLotteryView").gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds. Recharge now?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Empty(ActivityTests.Sent("/sgame/active_port/lucky_draw"));
		TestGame.Stop();
	}

	/// <summary>Logs in and opens the time-limited treasure summon from the main city.</summary>
	static void OpenTimeSpecia()
	{
		ActivityTests.OpenFromCity("TimeSpeciaLottery", "TimeLimitSpeciaView");
		Assert.True(TestGame.RunUntil(() => ActivityTests.Text("curRank", "rank", "TimeLimitSpeciaView") == "2", 600));
	}

	[Fact]
	public void Time_limited_treasure_draws_free_and_shows_the_new_points()
	{
		OpenTimeSpecia();
		Assert.False(PveTests.BarTip(BaseView.showViewDic["TimeLimitSpeciaView"])); // the title bar's coin tip, shown only while a coin is held
		Assert.False(BaseView.showViewDic["TimeLimitSpeciaView"].GetComponentInChildren<TimeSpeciaRaffleView>().transform.Find("activityOver").gameObject.activeInHierarchy); // the event runs
		Assert.False(BaseView.showViewDic["TimeLimitSpeciaView"].transform.Find("Content/SkipPanel").gameObject.activeInHierarchy); // shown by a draw
		Assert.False(BaseView.showViewDic["TimeLimitSpeciaView"].transform.Find("Content/rollingTip").gameObject.activeInHierarchy); // the winners' ticker: none has won
		SocialTests.AtRest("TimeLimitSpeciaView", "CommonItem", "LotteryWidget", "CommonHeroShowAnim", "LotteryRewardContent", "CommonGetAwardView", "CommonGetAwardView/Item", "TimeSpeciaPreView", "TimeSpeciaPreView/Content/propItem"); // the award square's and the draw page's templates (a copy of the page shown), the hero showcase's, the reward page's, the award popup's, the prizes' preview's and its row's
		Assert.Equal("30", ActivityTests.Text("curPoint", "point", "TimeLimitSpeciaView"));
		Assert.Equal("Free draws: 1", ActivityTests.Text("oneLottery", "freeCount", "TimeLimitSpeciaView"));
		EquipmentTests.PressAt("TimeLimitSpeciaView", "Content/commonBtns/helpBtn"); // the rules: TimeSpeciaRuleConfig's rows
		Assert.True(TestGame.Reads("Each draw earns points; claim the point rewards at their tiers."));
		SocialTests.AtRest("TimeLimitSpeciaView", "RuleWidget"); // the rules' template (a copy shows them)
		foreach (var (tab, page) in new[] { ("rankBtn", "RankWidget"), ("rankAwardBtn", "RankAwardWidget"), ("awardBtn", "awardWidget") })
		{
			EquipmentTests.PressAt("TimeLimitSpeciaView", "Content/tabBtns/" + tab);
			SocialTests.AtRest("TimeLimitSpeciaView", "Content/widgetRoot/" + page + "(Clone)/item"); // in the page's copy, its row's template (its copies are shown)
		}
		EquipmentTests.PressAt("TimeLimitSpeciaView", "Content/tabBtns/lotteryBtn"); // back on the draw page
		SocialTests.AtRest("TimeLimitSpeciaView", "RankWidget", "RankAwardWidget", "awardWidget"); // the rank's, the rank awards' and the point awards' pages' templates (a copy of each shown by its tab)
		UICamera.Click(ActivityTests.Under("oneLottery", "lotteryBtn", "TimeLimitSpeciaView").gameObject);
		Assert.True(TestGame.RunUntil(() => ActivityTests.Text("curPoint", "point", "TimeLimitSpeciaView") == "40"));
		Assert.Contains("active_sid: 2105, num: 1", ActivityTests.Sent("/sgame/active_port/lucky_draw").Single());
		Assert.Equal("Free draws: 0", ActivityTests.Text("oneLottery", "freeCount", "TimeLimitSpeciaView"));
		Assert.True(TestGame.RunUntil(() => ActivityTests.Text("oneLottery", "costResouce/cost", "TimeLimitSpeciaView") == "[ffffff]x220[-]", 60)); // the next draw's price, no longer "Free"
		Assert.Equal(500, UserInfoModel.inst.RMB);
		SocialTests.AtRest("TimeLimitSpeciaView", "LotteryRewardContent"); // beside its copy
		TestGame.Click("TimeLimitSpeciaView", "AgainBtn"); // the draw's result shown: a single again, paid
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == 280));
		Assert.Equal(2, ActivityTests.Sent("/sgame/active_port/lucky_draw").Length);
		TestGame.Click("TimeLimitSpeciaView", "BackBtn");
		ActivityTests.Press("preview", "preBtn", "TimeLimitSpeciaView"); // the prizes' preview: a copy, its rows
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["TimeLimitSpeciaView"].GetComponentInChildren<TimeSpeciaPreView>() != null));
		SocialTests.AtRest("TimeLimitSpeciaView", "TimeSpeciaPreView", "TimeSpeciaPreView/Content/propItem");
		TestGame.Stop();
	}

	[Fact]
	public void Time_limited_treasure_of_ten_without_the_diamonds_offers_to_recharge()
	{
		OpenTimeSpecia();
		UICamera.Click(ActivityTests.Under("tenLottery", "lotteryBtn", "TimeLimitSpeciaView").gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds. Recharge now?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Empty(ActivityTests.Sent("/sgame/active_port/lucky_draw"));
		TestGame.Stop();
	}

	const string Egg = "HappyGashaponView";

	[Fact]
	public void Happy_gashapon_turns_for_diamonds_and_coins_and_opens_the_egg()
	{
		ActivityTests.OpenFromCity("HappyGashapon", Egg, ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", "{1001,5}", "{1001,5},{3879,3}")));
		Assert.False(PveTests.BarTip(BaseView.showViewDic[Egg])); // the title bar's coin tip, shown only while a coin is held
		// one coin: the title bar counts the three Capsule Coins held, its held tip names them, a turn spends one
		Transform title = ActivityTests.Under("UserTitle(Clone)", null, Egg);
		GameObject coins = title.Find("Content/Power/labelCount(Clone)/Label").gameObject;
		Assert.Equal("3", coins.GetComponent<UILabel>().text);
		UICamera.Press(coins, true);
		Assert.Equal(new[] { "Capsule Coins", "Turns the happy gashapon for an egg." }, new[] { "name", "desc" }.Select(l => title.Find("Tips/Content/" + l).GetComponent<UILabel>().text));
		UICamera.Press(coins, false);
		Assert.Equal("Rival opened", ActivityTests.Text("mes1", null, Egg));
		Assert.Equal("x100", ActivityTests.Text("Diamond", "Label", Egg));
		Assert.False(TestGame.Find<FUIButton>(Egg, "open").gameObject.activeInHierarchy); // no egg to open before a turn
		GameObject turning = BaseView.showViewDic[Egg].transform.Find("Content/ShowBao").gameObject; // the turning machine: only while it turns
		Assert.False(turning.activeSelf);
		TestGame.Click(Egg, "startBtn");
		TestGame.Click("MessageBoxDiamondView", "sureBtn");
		Assert.True(TestGame.RunUntil(() => turning.activeSelf));
		Assert.True(TestGame.RunUntil(() => ActivityTests.Sent("/sgame/active_port/active_happy_egg").Length == 1));
		Assert.Contains("active_sid: 2106", ActivityTests.Sent("/sgame/active_port/active_happy_egg")[0]);
		Assert.Equal(400, UserInfoModel.inst.RMB);
		Assert.Equal(2, BagModel.inst.GetItemCountBySid("3879"));
		Assert.True(TestGame.RunUntil(() => coins.GetComponent<UILabel>().text == "2"));
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUIButton>(Egg, "open").gameObject.activeInHierarchy)); // the egg turned out
		Assert.False(turning.activeSelf);
		TestGame.Click(Egg, "open");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[Egg].GetComponentsInChildren<CommonGetAwardView>(true).Length == 1, 600));
		SocialTests.AtRest(Egg, "AwardsShow"); // the award popup's template (a copy is shown)
		Assert.Equal(2, HappyGashaponModel.inst.awardTypes);
		TestGame.Stop();
	}

	[Fact]
	public void Happy_gashapon_without_egg_coins_turns_nothing()
	{
		ActivityTests.OpenFromCity("HappyGashapon", Egg);
		Transform title = ActivityTests.Under("UserTitle(Clone)", null, Egg); // its third count, the egg coins: held, it tells what they are
		Assert.DoesNotContain("Exception", TestGame.Logged(() => UICamera.Press(title.Find("Content/Power/labelCount(Clone)/Label").gameObject, true)));
		Assert.Equal("Capsule Coins", title.Find("Tips/Content/name").GetComponent<UILabel>().text);
		Assert.Equal("Turns the happy gashapon for an egg.", title.Find("Tips/Content/desc").GetComponent<UILabel>().text);
		UICamera.Press(title.Find("Content/Power/labelCount(Clone)/Label").gameObject, false);
		// an egg, held, tells its prize range; let go, hides it
		GameObject description = BaseView.showViewDic[Egg].transform.Find("Description").gameObject;
		foreach (var (egg, name, range) in new[] { ("egg1", "a bronze egg", "Holds 10-50 diamonds"), ("egg2", "a silver egg", "Holds 50-200 diamonds"), ("egg3", "a gold egg", "Holds 200-1000 diamonds") })
		{
			GameObject held = TestGame.PointAt(BaseView.showViewDic[Egg].transform.Find("Content/Presentation/" + egg));
			Assert.Equal(egg, held.name);
			UICamera.Press(held, true);
			Assert.True(description.activeSelf);
			Assert.Equal((name, range), (description.transform.Find("egg/name").GetComponent<UILabel>().text, description.transform.Find("Label").GetComponent<UILabel>().text));
			UICamera.Press(held, false);
			Assert.False(description.activeSelf);
		}
		TestGame.Click(Egg, "startBtn");
		Assert.True(ActivityTests.Tip("Not enough Capsule Coins.")); // the coin named as the title bar names it
		Assert.Empty(ActivityTests.Sent("/sgame/active_port/active_happy_egg"));
		Assert.Equal(500, UserInfoModel.inst.RMB);
		TestGame.Click(Egg, "helpBtn");
		Assert.True(TestGame.Reads("Each turn costs diamonds and Capsule Coins.")); // the rules name the coin as the title bar does
		Transform rules = BaseView.showViewDic[Egg].GetComponentInChildren<CommonRuleWidget>().transform; // its line templates hidden beside their copies
		Assert.Equal(new[] { false, false }, new[] { "item", "ruleMsg" }.Select(t => rules.Find(t).gameObject.activeSelf));
		SocialTests.AtRest(Egg, "help"); // the rules' template (a copy shows them)
		TestGame.Stop();
	}

	const string Topic = "TopicLotteryView";

	[Fact]
	public void Theme_summon_draws_free_and_shows_the_cards()
	{
		ActivityTests.OpenFromCity("TopicLottery", Topic, ActivityTests.Replies("/sgame/active_port/lucky_draw.active_sid=2107", "{6,0,[{prop,15001,1},{rmb,50},{hero,106,1,1}],[{prop,3501,1}]}",
			"/sgame/lucky_draw/get_log_info", ActivityTests.Changed("/sgame/lucky_draw/get_log_info", "{1765490000,\"Orin\",1,{role_money,2000}}", "{1765490000,\"Tavi\",2,{role,104}}")));
		Assert.False(PveTests.BarTip(BaseView.showViewDic[Topic])); // the title bar's coin tip, shown only while a coin is held
		Assert.Equal("Free", ActivityTests.Text("One", "PriceOne", Topic));
		Assert.Equal("X2000", ActivityTests.Text("Ten", "PriceTen", Topic));
		Assert.Equal(new[] { "Kira drew Silver Chest x1", "Tavi got the hero Dalia" }, Log(Topic, "LookLog")); // its log (a hero drawn: RoleConfig 104), before a draw hides the screen
		Assert.False(ActivityTests.Under("BoxInfo", null, Topic).gameObject.activeSelf); // a box's details, shown by its press
		Assert.False(ActivityTests.Under("AwardBox", "BoxItem", Topic).gameObject.activeSelf || ActivityTests.Under("RoleShow", "RoleTex", Topic).gameObject.activeSelf); // the boxes' and the heroes' templates (their copies shown)
		UICamera.Click(ActivityTests.Under("BoxGrid", null, Topic).GetChild(0).gameObject); // the 5-draw box, reached: its 50 diamonds claimed
		Assert.Equal("Draws: 5/5", ActivityTests.Text("desTop", null, Topic));
		ActivityTests.Press("BoxInfo", "get", Topic);
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB != 500));
		Assert.Contains("active_sid: 2107, score: 5", ActivityTests.Sent("/sgame/active_port/get_kiki_score_award").Single());
		Assert.Equal(550, UserInfoModel.inst.RMB);
		SocialTests.AtRest(Topic, "AwardsShow", "CommonHeroShowAnim"); // the award popup's and hero showcase's templates (a copy shows the box's awards, a hero drawn)
		System.Func<string[]> cards = () => ActivityTests.Under("RewardItemContainer", null, Topic).Cast<Transform>().Select(c => c.Find("content/name").GetComponent<UILabel>().text
			+ " " + string.Join("/", c.GetComponentsInChildren<ViewInfoWidgets>().Select(w => w.name))).ToArray();
		string[] drawn = { "[5FBAE8]Silver Chest[-] Item", "[FFAA2B]Diamonds[-] Resource", "[FFAA2B]Fenna[-] Role" }; // each card's name and square (its CommonItem shown)
		Assert.DoesNotContain("Exception", TestGame.Logged(() => {
			TestGame.Click(Topic, "One");
			Assert.Equal("Aquila.Fenna", TapShowcase(2)); // Fenna, not held: her art, then her model
			TestGame.RunUntil(() => cards().SequenceEqual(drawn), 600); }));
		Assert.Equal(drawn, cards());
		SocialTests.AtRest(Topic, "CommonHeroShowAnim");
		Assert.False(ActivityTests.Under("LotteryRewardContent", "RewardItem", Topic).gameObject.activeSelf); // the awards' template
		Assert.Contains("active_sid: 2107, num: 1", ActivityTests.Sent("/sgame/active_port/lucky_draw").Single());
		Assert.Equal(600, UserInfoModel.inst.RMB);
		Assert.Equal(6, TopicLotteryModel.inst.LotteryCount);
		TestGame.Stop();
	}

	[Fact]
	public void Theme_summon_of_ten_without_the_diamonds_sends_nothing()
	{
		ActivityTests.OpenFromCity("TopicLottery", Topic);
		TestGame.Click(Topic, "Ten");
		Assert.True(ActivityTests.Tip("Not enough currency."));
		Assert.Empty(ActivityTests.Sent("/sgame/active_port/lucky_draw"));
		EquipmentTests.PressAt(Topic, "Content/Help");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[Topic].GetComponentInChildren<CommonRuleWidget>() != null));
		SocialTests.AtRest(Topic, "help"); // the rules' template (a copy shows them)
		TestGame.Stop();
	}

	const string Wheel = "SaintiaLotteryView";

	[Fact]
	public void Lucky_wheel_spins_free_then_ten_and_counts_the_spins_down()
	{
		ActivityTests.OpenFromCity("SaintiaLottery", Wheel, ActivityTests.Replies("/sgame/role/get_user",
			ActivityTests.Changed("/sgame/role/get_user", " 500,            % 5 rmb", " 1500,           % 5 rmb")));
		Assert.False(PveTests.BarTip(BaseView.showViewDic[Wheel])); // the title bar's coin tip, shown only while a coin is held
		Assert.Equal("Saintia", ActivityTests.Text("RoleInfo", "Name", Wheel));
		SocialTests.AtRest(Wheel, "CommonItem", "HelpView"); // the award square's and the rules' templates
		TestGame.Click(Wheel, "HelpBtn"); // the rules: a copy
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[Wheel].GetComponentInChildren<CommonRuleWidget>() != null));
		SocialTests.AtRest(Wheel, "HelpView");
		Assert.Equal("Spins left today: 18", ActivityTests.Text("RemainTime", null, Wheel));
		Assert.True(ActivityTests.Under("OneBtn", "Free", Wheel).gameObject.activeSelf);
		TestGame.Click(Wheel, "OneBtn");
		Assert.True(TestGame.RunUntil(() => ActivityTests.Text("RemainTime", null, Wheel) == "Spins left today: 17"));
		Assert.Contains("active_sid: 2108, times: 1", ActivityTests.Sent("/sgame/active_port/super_draw").Single());
		Assert.Equal(4, BagModel.inst.GetItemCountBySid("15001"));
		Assert.Equal(1500, UserInfoModel.inst.RMB);
		System.Func<CommonGetAwardView> awards = () => BaseView.showViewDic[Wheel].GetComponentsInChildren<CommonGetAwardView>().SingleOrDefault();
		Assert.True(TestGame.RunUntil(() => awards() != null, 6000));
		TestGame.Press(awards().transform.Find("Content/ok").GetComponent<FUIButton>());
		Assert.True(TestGame.RunUntil(() => awards() == null));
		Assert.DoesNotContain("Exception", TestGame.Logged(() => {
			TestGame.Click(Wheel, "TenBtn"); // 900 diamonds: the ten slots won, each shown as the wheel stops on it, then all in the award popup
			Assert.True(TestGame.RunUntil(() => awards() != null, 6000)); }));
		Assert.Equal("Spins left today: 7", ActivityTests.Text("RemainTime", null, Wheel));
		Assert.Contains("active_sid: 2108, times: 10", ActivityTests.Sent("/sgame/active_port/super_draw")[1]);
		Assert.Equal(10, ActivityTests.Under("ShowRewardRoot", null, Wheel).childCount);
		Assert.Equal(6, BagModel.inst.GetItemCountBySid("15001"));
		Assert.Equal(1500 - 900 + 2 * 50, UserInfoModel.inst.RMB);
		Assert.Equal(10000 + 6 * 5000, UserInfoModel.inst.Gold);
		TestGame.Stop();
	}

	[Fact]
	public void Lucky_wheel_s_ten_with_the_rare_slot_first_keeps_the_nine_spins_after_it()
	{
		ActivityTests.OpenFromCity("SaintiaLottery", Wheel, ActivityTests.Replies("/sgame/role/get_user",
			ActivityTests.Changed("/sgame/role/get_user", " 500,            % 5 rmb", " 1500,           % 5 rmb"), "/sgame/active_port/super_draw.times=10", "[3,1,2,2,1,2,2,1,2,2]"));
		TestGame.Click(Wheel, "TenBtn");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[Wheel].GetComponentsInChildren<CommonGetAwardView>().Any(), 6000));
		SocialTests.AtRest(Wheel, "ShowAwardView"); // the award popup's template (a copy shows the awards)
		Assert.Equal("90/100", ActivityTests.Text("LotteryScore", "Score", Wheel)); // the rare slot empties the bar, then 9 spins of 10
		TestGame.Stop();
	}

	[Fact]
	public void Lucky_wheel_shows_the_ten_price_white_when_the_diamonds_just_cover_it()
	{
		ActivityTests.OpenFromCity("SaintiaLottery", Wheel, ActivityTests.Replies("/sgame/role/get_user",
			ActivityTests.Changed("/sgame/role/get_user", " 500,            % 5 rmb", " 900,            % 5 rmb")));
		Assert.Equal(Color.white, ActivityTests.Under("TenBtn", "Count", Wheel).GetComponent<UILabel>().color); // 900 diamonds, the ten's price
		TestGame.Stop();
	}

	[Fact]
	public void Lucky_wheel_of_ten_without_the_diamonds_sends_nothing()
	{
		ActivityTests.OpenFromCity("SaintiaLottery", Wheel);
		TestGame.Click(Wheel, "TenBtn");
		Assert.True(ActivityTests.Tip("Not enough diamonds."));
		Assert.Empty(ActivityTests.Sent("/sgame/active_port/super_draw"));
		TestGame.Stop();
	}

	const string Soul = "SoulBoxLotteryView";

	[Fact]
	public void Soul_box_opens_free_and_shows_what_it_held()
	{
		ActivityTests.OpenFromCity("SoulBoxLotteryBtn", Soul, ActivityTests.Replies("/sgame/active_port/lucky_draw.active_sid=2109", "{ok,[{goods,15001,1},{goods,1001,2},{hero,106,1}]}")); // Fenna, not held, among them
		Assert.False(PveTests.BarTip(BaseView.showViewDic[Soul])); // the title bar's coin tip, shown only while a coin is held
		SocialTests.AtRest(Soul, "CommonHeroShowAnim"); // the hero showcase's template (a copy shows a hero drawn)
		Assert.Equal(new[] { false, false, false }, new[] { "rulesPanel", "LotteryRewardContent", "SkipPanel" } // shown from its help button, by a draw
			.Select(c => BaseView.showViewDic[Soul].transform.Find("Content/" + c).gameObject.activeInHierarchy));
		Assert.Equal("Free draws: 1", ActivityTests.Text("consumTips", "freeTips", Soul));
		TestGame.Click(Soul, "helpBtn"); // the rules: their lines shown, not their template
		Assert.True(ActivityTests.Under("rulesPanel", "Content/scroll/table", Soul).GetChild(0).gameObject.activeInHierarchy);
		SocialTests.AtRest(Soul, "Content/rulesPanel/Content/ruleItem");
		ActivityTests.Press("rulesPanel", "Content/close", Soul);
		Assert.False(BaseView.showViewDic[Soul].transform.Find("Content/CenterView/consumTips/consumGold").gameObject.activeSelf); // the free draw's tip alone: this box costs no gold
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[Soul].GetComponentsInChildren<CommonRoleView>().Length == 3));
		Assert.Equal(new[] { "rolesquare_101", "rolesquare_102", "rolesquare_103" }, BaseView.showViewDic[Soul].GetComponentsInChildren<CommonRoleView>() // its heroes' icons
			.Select(r => r.transform.Find("icon")).Where(i => i.gameObject.activeInHierarchy).Select(i => i.GetComponent<FUITexture>().TextureName).OrderBy(n => n));
		TestGame.Click(Soul, "openBtn");
		Assert.Equal("Aquila.Fenna", TapShowcase(2)); // her art, then her model
		Assert.True(TestGame.RunUntil(() => ActivityTests.Under("RewardItemContainer", null, Soul).childCount == 3, 600));
		SocialTests.AtRest(Soul, "Content/LotteryRewardContent/RewardItem", "CommonHeroShowAnim"); // the award row's and the showcase's templates: the code shows their copies
		Assert.Contains("active_sid: 2109, num: 1", ActivityTests.Sent("/sgame/active_port/lucky_draw").Single());
		Assert.Equal(0, SoulBoxLotteryModel.inst.soulBoxData.freeTimes);
		Assert.Equal(4, SoulBoxLotteryModel.inst.soulBoxData.todayTotalCount);
		TestGame.Stop();
	}

	[Fact]
	public void Soul_box_ten_draw_for_diamonds_asks_before_spending_them()
	{
		ActivityTests.OpenFromCity("SoulBoxLotteryBtn", Soul, ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", " 0,              % 6 vip exp", " 10,             % 6 vip exp")
			.Replace(" 500,            % 5 rmb", " 1500,           % 5 rmb"))); // VIP 1, whose 20 draws a day leave room for ten, and the ten's 900 diamonds, beside the one's free draw
		TestGame.Click(Soul, "tenBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.True(TestGame.Reads("Spend 900 diamonds?"));
		Assert.Empty(ActivityTests.Sent("/sgame/active_port/lucky_draw"));
		ActivityTests.Confirm();
		Assert.Contains("active_sid: 2109, num: 2", ActivityTests2.SentOnce("/sgame/active_port/lucky_draw"));
		TestGame.Stop();
	}

	[Fact]
	public void Soul_box_refuses_a_draw_past_the_VIP_level_s_daily_count()
	{
		string actives = ActivityTests.Changed("/sgame/active_port/get_actives", "{2,0,[],0,900}]}},3}", "{2,0,[],0,900}]}},10}");
		string box = actives.Split('\n').Single(l => l.StartsWith("{{2109,"));
		// A second soul box: the button opens the chooser, whose countdown ticks, and its first box the draw screen.
		ActivityTests.OpenFromCity("SoulBoxLotteryBtn", "SoulBoxLotteryMainView", ActivityTests.Replies("/sgame/active_port/get_actives", actives.Replace(box, box + "\n" + box.Replace("{{2109,", "{{2112,"))));
		for (int i = 0; i < 2; i++) // a second apart, and again
		{
			string ends = TestGame.Find<UILabel>("SoulBoxLotteryMainView", "TimeLabel").text;
			Assert.True(TestGame.RunUntil(() => TestGame.Find<UILabel>("SoulBoxLotteryMainView", "TimeLabel").text != ends, 60));
		}
		Assert.True(TestGame.RunUntil(TestGame.InputOn));
		SocialTests.AtRest("SoulBoxLotteryMainView", "CommonRuleWidget"); // the rules' template (a copy shows them)
		TestGame.Click("SoulBoxLotteryMainView", "HelpButtonSprite");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["SoulBoxLotteryMainView"].GetComponentInChildren<CommonRuleWidget>() != null));
		SocialTests.AtRest("SoulBoxLotteryMainView", "CommonRuleWidget");
		UICamera.Click(BaseView.showViewDic["SoulBoxLotteryMainView"].GetComponentsInChildren<SoulBoxLotteryMainPrefab>().First().gameObject);
		TestGame.Click(Soul, "openBtn");
		Assert.True(ActivityTests.Tip("No soul box draws left today for your VIP level."));
		Assert.Empty(ActivityTests.Sent("/sgame/active_port/lucky_draw"));
		TestGame.Stop();
	}

	const string Luck = "LuckSummonView";

	/// <summary>A child of the lucky summon's hero page, which opens inside it.</summary>
	static Transform Role(string path) => BaseView.showViewDic[Luck].GetComponentsInChildren<LuckRoleSummonView>(true).Single().transform.Find(path);

	[Fact]
	public void Lucky_summon_draws_free_without_buying_scrolls()
	{
		ActivityTests.OpenFromCity("LuckSummonBtn", Luck, ActivityTests.Replies("/sgame/active_port/lucky_draw.active_sid=2110", "{[{hero,\"106\",0,1}],[]}")); // Fenna, not held
		Assert.Equal("Featured rate x2", Role("Content/roleShow/Label").GetComponent<UILabel>().text);
		Assert.Equal("Featured rewards come up 2 times as often.", Role("Content/tips/Sprite/Label").GetComponent<UILabel>().text);
		SocialTests.AtRest(Luck, "role", "card"); // the hero and card pages' templates (the hero page opens as a copy)
		Assert.Empty(TestGame.ShownOf(Role("Content").parent, "CommonHeroShowAnim", "AwardsPrePanel", "CommonRuleWidget", "AwardsPrePanel/awardShow/roleItem", "AwardsPrePanel/awardShow/roleItem/Panel/Infor/Stars/Star", "AwardsPrePanel/awardShow/propItem", "AwardsPrePanel/CommonItem")); // in its copy, the hero showcase's, prizes preview's (and its hero's, star's, item's and award square's) and rules' templates (a copy shows each)
		Assert.False(PveTests.BarTip(BaseView.showViewDic[Luck])); // the title bar's coin tip, shown only while a coin is held
		Assert.True(Role("Content/one/freeLabel").gameObject.activeSelf);
		Assert.False(Role("Content/rollingTip").gameObject.activeSelf); // the winners' ticker: none has won
		Assert.Equal(new[] { "Kira won Silver Chest x1!", "Orin won Gold x2000!" }, Log(Luck, "OnAwardsListBtn")); // its log, before a draw hides the screen
		UICamera.Click(Role("Content/one").gameObject);
		Assert.DoesNotContain("Exception", TestGame.Logged(() => Assert.Equal("Aquila.Fenna", TapShowcase(2)))); // a new hero: its art, then its model
		Assert.False(Role("CommonHeroShowAnim").gameObject.activeSelf);
		Assert.Contains("sid: 3791, num: 0", ActivityTests.Sent("/sgame/appoint_buy/appoint_buy").Single());
		Assert.Contains("num: 1, active_sid: 2110", ActivityTests.Sent("/sgame/active_port/lucky_draw")[0]);
		Assert.True(TestGame.RunUntil(() => LuckSummonModel.Inst.AwardList?.Count == 1));
		Assert.Equal(0, LuckSummonModel.Inst.RoleFree);
		Assert.Equal(500, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	[Fact]
	public void Lucky_summon_of_ten_without_the_diamonds_for_the_scrolls_sends_nothing()
	{
		ActivityTests.OpenFromCity("LuckSummonBtn", Luck);
		Assert.Equal("1000", Role("Content/ten/Sprite/Label").GetComponent<UILabel>().text); // the ten scrolls' price, 10 at 100, that the check asks
		UICamera.Click(Role("Content/ten").gameObject);
		Assert.True(ActivityTests.Tip("Not enough diamonds."));
		Assert.Empty(ActivityTests.Sent("/sgame/appoint_buy/appoint_buy"));
		TestGame.Stop();
	}

	const string Cards2 = "LimitorceSummonView";

	[Fact]
	public void Limited_card_summon_draws_free_and_shows_the_new_points()
	{
		ActivityTests.OpenFromCity("LimitorceSummon", Cards2, ActivityTests.Replies("/sgame/active_port/get_actives", // 50 points: two of three boxes
			ActivityTests.Changed("/sgame/active_port/get_actives", "[{50,[{rmb,50}]},{100,[{rmb,100}]}],\"20\",1},{1,30,0,[]}}", "[{20,[{rmb,20}]},{50,[{rmb,50}]},{100,[{rmb,100}]}],\"20\",1},{1,50,0,[]}}")));
		Assert.True(TestGame.RunUntil(() => LimitorceSummonModel.Inst.mRank == 2));
		string[] Feed() => Enumerable.Range(0, 4).Select(i => ((LimitorceSummonView)BaseView.showViewDic[Cards2]).UI_AwardsListItem.Find("item" + i + "/Label").GetComponent<UILabel>().text).ToArray();
		TestGame.RunUntil(() => Feed().All(t => t != ""), 30);
		Assert.Equal(new[] { "[S1] Rival won Summon Scroll x10", "[S1] Ayla won Silver Chest x1", "Tester won Summon Token x1", "[S1] Raider won Summon Scroll x1" }, Feed()); // the prize feed's four rows: all servers' wins, one of no server
		Assert.False(PveTests.BarTip(BaseView.showViewDic[Cards2])); // the title bar's coin tip, shown only while a coin is held
		Assert.Equal("66.67%/100% ", ActivityTests.Text("barPoint", "progressbarBG", Cards2));
		Assert.False(ActivityTests.Under("progressbarBG", "item", Cards2).gameObject.activeSelf); // the point boxes' template (its copies on the bar)
		Assert.False(ActivityTests.Under("AwardOtherShow", null, Cards2).gameObject.activeSelf); // the draw's rewards, shown by a draw
		SocialTests.AtRest(Cards2, "TipsPanel", "CardLogPanel", "AwardsPrePanel/CommonItem", "AwardPanel/CommonItem", "AwardPanel/GetAwardView", "AwardPanel/GetAwardView/Item", "RankPanel/CommonItem"); // the top-up tip's, the prize log's and, in the pages, their award square's and the box's award popup's templates (a copy of each shown)
		TestGame.Click(Cards2, "OneBtn");
		Assert.True(TestGame.RunUntil(() => LimitorceSummonModel.Inst.mIntegral == 40));
		Assert.True(TestGame.RunUntil(() => ActivityTests.Text("LotteryRewardContent", "tips", Cards2) == "Bonus item x1 added to your bag" && ActivityTests.Under("AwardOtherShow", null, Cards2).gameObject.activeSelf));
		Assert.False(ActivityTests.Under("LotteryRewardContent", "RewardItem", Cards2).gameObject.activeSelf || ActivityTests.Under("LotteryRewardContent", "cardItem", Cards2).gameObject.activeSelf); // the awards' templates
		Assert.Contains("active_sid: 2111", ActivityTests.Sent("/sgame/active_port/lucky_draw").Single());
		Assert.Equal(0, LimitorceSummonModel.Inst.isFree);
		Assert.Equal(500, UserInfoModel.inst.RMB);
		ActivityTests.Press("AwardsPreview", null, Cards2); // the prizes' preview: its card and item rows, not their templates
		Transform preview = BaseView.showViewDic[Cards2].GetComponentInChildren<LimitorceAwardsPreView>().transform;
		Assert.False(preview.Find("awardShow/cardItem").gameObject.activeSelf || preview.Find("awardShow/propItem").gameObject.activeSelf);
		SocialTests.AtRest(Cards2, "AwardsPrePanel"); // the preview's template (a copy shown)
		EquipmentTests.PressAt(Cards2, "Content/commonBtns/helpBtn");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[Cards2].GetComponentInChildren<CommonRuleWidget>() != null));
		SocialTests.AtRest(Cards2, "CommonRuleWidget"); // the rules' template (a copy shows them)
		EquipmentTests.PressAt(Cards2, "Content/commonBtns/exchangeBtn"); // the ranks (shown once their reply is read)
		TestGame.Click(Cards2, "box"); // a point box's awards
		SocialTests.AtRest(Cards2, "RankPanel", "AwardPanel"); // the ranks' and the box awards' templates (a copy of each shown)
		EquipmentTests.PressAt(Cards2, "Content/AwardsList/Btn"); // the prize log
		TestGame.Click(Cards2, "TenBtn"); // 900 diamonds, 500 held: the top-up tip
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[Cards2].GetComponentInChildren<TopUpTipsView>() != null && BaseView.showViewDic[Cards2].GetComponentInChildren<LimitorceCardLogView>() != null));
		SocialTests.AtRest(Cards2, "TipsPanel", "CardLogPanel");
		TestGame.Stop();
	}

	[Fact]
	public void Limited_card_summon_with_two_free_draws_draws_free()
	{
		TestGame.StartAsReturningPlayer(ActivityTests.Replies("/sgame/active_port/get_actives", ActivityTests.Changed("/sgame/active_port/get_actives", "{1,30,0,[]}}", "{2,30,0,[]}}"))); // two free draws
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && LimitorceSummonModel.Inst.isFree == 2));
		TestGame.Click("MainUIView", "LimitorceSummon");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(Cards2), 600));
		TestGame.Click(Cards2, "OneBtn"); // free: no price to confirm
		Assert.True(TestGame.RunUntil(() => ActivityTests.Sent("/sgame/active_port/lucky_draw").Any()));
		Assert.Equal(500, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	[Fact]
	public void Limited_card_summon_with_a_full_card_bag_sends_nothing()
	{
		ActivityTests.OpenFromCity("LimitorceSummon", Cards2, ActivityTests.Replies("/sgame/force_card_port/get_force_card_num", "100"));
		TestGame.Click(Cards2, "OneBtn");
		Assert.True(ActivityTests.Tip("The card bag is full."));
		Assert.Empty(ActivityTests.Sent("/sgame/active_port/lucky_draw"));
		TestGame.Stop();
	}
}
