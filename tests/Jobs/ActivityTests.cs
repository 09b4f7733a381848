using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The activity centre and the events it shows as tabs. The helpers are shared by all activity tests.</summary>
public class ActivityTests
{
	/// <summary>Logs in and opens the activity centre from the main city's Activity button.</summary>
	public static void OpenCentre(string replies = null)
	{
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.Click("MainUIView", "Activity");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ActivityView"), 600));
		TestGame.RunUntil(() => false, 30);
	}

	/// <summary>Opens the centre and presses the tab of activity <paramref name="id"/>.</summary>
	public static void OpenTab(string id, string replies = null)
	{
		OpenCentre(replies);
		TestGame.Click("ActivityView", id);
		TestGame.RunUntil(() => false, 30);
	}

	/// <summary>The default replies with some routes answered otherwise: route, term, route, term, ...</summary>
	public static string Replies(params string[] routeTerms)
	{
		string dir = TestGame.Replies();
		for (int i = 0; i < routeTerms.Length; i += 2) TestGame.Reply(dir, routeTerms[i], routeTerms[i + 1]);
		return dir;
	}

	/// <summary>The default reply of a route with one piece of text replaced.</summary>
	public static string Changed(string route, string from, string to)
	{
		string text = File.ReadAllText(Path.Combine(TestGame.Replies(), route.TrimStart('/') + ".txt"));
		Assert.Contains(from, text);
		return text.Replace(from, to);
	}

	/// <summary>A child of the activity centre by name, then by path under it.</summary>
	public static Transform Under(string name, string path = null, string view = "ActivityView")
	{
		Transform t = BaseView.showViewDic[view].GetComponentsInChildren<Transform>(true).First(c => c.name == name);
		return path == null ? t : t.Find(path);
	}

	public static string Text(string name, string path = null, string view = "ActivityView") => Under(name, path, view).GetComponent<UILabel>().text;

	/// <summary>Presses a child of a shown view once input is on, as a player's tap needs.</summary>
	public static void Press(string name, string path = null, string view = "ActivityView")
	{
		Assert.True(TestGame.RunUntil(TestGame.InputOn, 60), "input locked at " + name);
		UICamera.Click(Under(name, path, view).gameObject);
		TestGame.RunUntil(() => false, 30);
	}

	/// <summary>Confirms the message box shown.</summary>
	public static void Confirm() => TestGame.Click("MessageBoxView", "Btn2");

	/// <summary>Waits for a floating tip with this text, then for it to float away (the next tip shows only then).</summary>
	public static bool Tip(string text)
	{
		SmallTipsView v = null;
		return TestGame.RunUntil(() => TestGame.Shown("SmallTipsView") && (v = (SmallTipsView)BaseView.showViewDic["SmallTipsView"]).mLastStr == text, 300)
			&& TestGame.RunUntil(() => v.mLastStr == "", 300);
	}

	/// <summary>The floating tip shown now ("" once it has floated away or none was shown).</summary>
	public static string TipShown() => TestGame.Shown("SmallTipsView") ? ((SmallTipsView)BaseView.showViewDic["SmallTipsView"]).mLastStr : "";

	/// <summary>The quantity popup an exchange opened, its slider's thumb set 20 from the track's start.</summary>
	public static Transform Popup()
	{
		Transform popup = BaseView.showViewDic["ActivityView"].GetComponentInChildren<ExchangeCommView>().transform;
		Assert.Equal(20, popup.Find("Bg/SellCountBg/Slider").GetComponent<UISlider>().thumb.localPosition.x);
		return popup;
	}

	/// <summary>Whether any of these parts of a shown panel (by its name, then path under it) stands shown: templates rest hidden.</summary>
	public static bool AnyShown(string panel, string view, params string[] paths) => TestGame.ShownOf(Under(panel, null, view), paths).Any();

	public static string[] Sent(string route) => TestGame.Server.Requests.Where(q => q.StartsWith(route + " {")).ToArray();

	[Fact]
	public void The_centre_opens_from_the_main_city_with_a_tab_per_running_activity()
	{
		OpenCentre();
		Assert.Equal("Stamina Blessing", Text("1001", "Content/Name")); // a tab's name label, the one its selection colours
		Assert.Equal("Growth Fund", Text("1003", "Content/Name"));
		Assert.False(AnyShown("ActivityView(Clone)", "ActivityView", "Content/Template/MenuItem", "GetAwardView", "Item")); // the tabs', award popup's and squares' templates
		Assert.Single(Sent("/sgame/active_port/get_actives"));
		TestGame.Stop();
	}

	[Fact]
	public void A_fully_traded_first_exchange_leaves_the_next_tab_chosen_on_opening()
	{
		// the exchange sorted first, each of its trades used up and the event listed to hide then (ActivityView mend: the default moves on)
		string actives = Changed("/sgame/active_port/get_actives", "\"act_exchange\",5,", "\"act_exchange\",0,").Replace("[{1,1}]}", "[{1,2},{2,1}]}").Replace("\n],[]}", "\n],[2002]}");
		OpenCentre(Replies("/sgame/active_port/get_actives", actives));
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["ActivityView"].GetComponentInChildren<BlessingView>() != null, 300));
		Assert.True(Under("1001", "Content/Select").gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void Blessing_claims_the_open_slot_once()
	{
		OpenTab("1001");
		Assert.Equal("All day: 00:00~24:00\nMidnight: 23:59~24:00", Text("time", "val"));
		Assert.Equal("X50", Text("pwoer", "val"));
		Press("get");
		Assert.True(Tip("Stamina +50"));
		Assert.Contains("sid: \"1\"", Sent("/sgame/active_pve_port/get_active_pve").Single());
		Assert.Equal(110, UserInfoModel.inst.PvePoint);
		Press("get");
		Assert.True(Tip("You have claimed this blessing."));
		Assert.Single(Sent("/sgame/active_pve_port/get_active_pve"));
		TestGame.Stop();
	}

	[Fact]
	public void Blessing_with_full_stamina_sends_nothing()
	{
		OpenTab("1001", Replies("/sgame/role/get_user", Changed("/sgame/role/get_user", " 60,  ", " 4990,")));
		Press("get");
		Assert.True(Tip("Your stamina is full."));
		Assert.Empty(Sent("/sgame/active_pve_port/get_active_pve"));
		TestGame.Stop();
	}

	[Fact]
	public void Growth_fund_is_bought_then_a_reached_level_is_claimed()
	{
		OpenTab("1003"); // the fund's tab is lit as it opens: its tiers are listed
		Assert.Equal("Level 5 reached", Text("2", "lv"));
		Assert.Equal("Reach level 20 to claim", Text("3", "lv"));
		Press("buy");
		Confirm();
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == 200));
		Assert.Single(Sent("/sgame/active_growth_port/buy"));
		Assert.Equal("58", Text("HadBuy", "count/val"));
		Assert.Equal(new Def.GoodsResType?[] { Def.GoodsResType.rmb, Def.GoodsResType.money }, Under("2", "src").GetComponentsInChildren<CommonItem>().Select(c => (c.baseData as CommonResourceInfo)?.Re_Type));
		long gold = UserInfoModel.inst.Gold;
		foreach (var (tier, rmb, more) in new[] { ("1", 400, 0), ("2", 700, 1000) }) // each tier's row (FoundationItemConfig), credited once as its awards close
		{
			Press(tier, "get");
			EquipmentTests.Tap<CommonGetAwardView>("ActivityView", "ok");
			Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB >= rmb, 300));
			TestGame.RunUntil(() => false, 30);
			Assert.Equal((gold + more, (long)rmb), (UserInfoModel.inst.Gold, UserInfoModel.inst.RMB));
		}
		Assert.Equal(new[] { "/sgame/active_growth_port/active_growth_award {sid: 1}", "/sgame/active_growth_port/active_growth_award {sid: 2}" }, Sent("/sgame/active_growth_port/active_growth_award"));
		TestGame.Stop();
	}

	[Fact]
	public void Growth_fund_without_the_diamonds_asks_to_recharge_and_buys_nothing()
	{
		OpenTab("1003", Replies("/sgame/role/get_user", Changed("/sgame/role/get_user", " 500,  ", " 100,")));
		Press("Foundation");
		Press("buy");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds. Recharge now?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Empty(Sent("/sgame/active_growth_port/buy"));
		TestGame.Stop();
	}

	[Fact]
	public void Consume_buy_buys_an_unlocked_offer_at_its_price()
	{
		OpenTab("2001");
		Assert.Equal("Spend 100 Diamonds", Text("1", "count"));
		Assert.Equal("300/100", Text("1", "buy/jindu"));
		Assert.Equal("Go", Text("2", "buy/Label"));
		Press("1", "buy");
		Assert.Contains("active_sid: 2001, sid: 1", Sent("/sgame/active_port/buy").Single());
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == 400));
		Press("2", "buy"); // not reached: Go to the shop, where diamonds are spent
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameStoreView"), 300));
		TestGame.Stop();
	}

	[Fact]
	public void Consume_buy_without_the_diamonds_opens_recharge_and_buys_nothing()
	{
		OpenTab("2001", Replies("/sgame/role/get_user", Changed("/sgame/role/get_user", " 500,  ", " 50,")));
		Press("1", "buy");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ReChargeView")));
		Assert.Empty(Sent("/sgame/active_port/buy"));
		TestGame.Stop();
	}

	[Fact]
	public void Exchange_trades_gold_once_and_a_trade_beyond_the_gold_is_refused()
	{
		OpenTab("2002", Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "[{1,1}]", "[]")));
		Assert.Equal("", TipShown()); // the rows are laid out, the one beyond the gold among them, with no tip: none was pressed
		Assert.Equal("( Left: 2/2 )", Plain(Text("1", "count")));
		Assert.False(AnyShown("ExchangeView(Clone)", "ActivityView", "to", "exchangeCommView", "exchangeCommView/GetAwardView")); // the arrow's and the popup's templates, the popup's award popup's
		Press("1", "get");
		// Two trades left: the quantity popup opens.
		UICamera.Click(Popup().Find("Bg/exchangeBtn").gameObject);
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/exchange").Length == 1));
		Assert.Contains("active_sid: 2002, sid: 1, num: 1", Sent("/sgame/active_port/exchange").Single());
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.Gold == 9000));
		Press("2", "get");
		Assert.True(Tip("Not enough gold."));
		Assert.Single(Sent("/sgame/active_port/exchange"));
		TestGame.Stop();
	}

	[Fact]
	public void Collect_claims_a_met_tier_and_an_unmet_one_says_so()
	{
		OpenTab("2004");
		Assert.Equal("5/10", Plain(Text("2", "get/get/jindu")));
		Assert.False(AnyShown("CollectView(Clone)", "ActivityView", "itemSprite")); // the condition icon's template
		Press("1", "get/get");
		Assert.Contains("active_sid: 2004, sid: 1", Sent("/sgame/active_port/get").Single());
		Press("2", "get/get");
		Assert.True(Tip("The condition is not met."));
		Assert.Single(Sent("/sgame/active_port/get"));
		TestGame.Stop();
	}

	[Fact]
	public void Collect_counts_the_heroes_whose_cosmos_or_garb_reached_the_stage()
	{
		// Arlen alone: his realm at stage 1, his garb at star 1 with its six parts at quality 1
		string garb = "{1,[" + string.Join(",", Enumerable.Range(1, 6).Select(i => "{\"11010" + i + "\",0,1,0}")) + "]}";
		string replies = HeroTests.Player("", "{\"101\",5,1500,0,0,0,[],0,[],[{1,2}],[{\"10101\",0,0,1}]," + garb + ",0,[],[]}");
		TestGame.Reply(replies, "/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{2,[{role_level,10}]",
			"{2,[{universe_realm_quality,2,1},{cloth_parts_quality,6,1},{cloth_star,2,1}]"));
		OpenTab("2004", replies);
		Assert.Equal("1/2,6/6,1/2", Plain(Text("2", "get/get/jindu"))); // heroes, parts, garbs at the stage or star the condition names
		TestGame.Stop();
	}

	[Fact]
	public void Welfare_of_the_growth_fund_claims_a_tier_the_server_buy_count_reached()
	{
		OpenTab("1003");
		Press("Welfare"); // straight from the fund's tab, lit as it opened
		Assert.Equal(("Fund buyers reached: 50", "Needs 100 fund buyers"), (Text("1", "lv"), Text("2", "lv"))); // the server's buy count, not a level or a recharge
		Assert.Equal("Claim", Text("1", "get/Label"));
		Press("1", "get");
		Assert.Contains("active_sid: 2011, sid: 1", Sent("/sgame/active_port/get").Single());
		Assert.True(TestGame.RunUntil(() => ((System.Collections.Generic.List<WelfareData>)ActivityModel.inst.auxiliaryActHash["active_welfare_growth"].obj)[0].isGet));
		TestGame.Stop();
	}

	[Fact]
	public void Share_claims_the_tier_the_shares_reached()
	{
		OpenTab("2008");
		Assert.False(AnyShown("ActivityShareGift(Clone)", "ActivityView", "item")); // the tiers' row template: the code shows its copies
		Press("getBtn");
		Assert.Contains("active_sid: 2008, sid: 1", Sent("/sgame/active_port/get_share").Single());
		Assert.True(TestGame.RunUntil(() => Text("getBtn", "label") == "Claimed"));
		TestGame.Stop();
	}

	[Fact]
	public void Notice_shows_its_title_and_text()
	{
		OpenTab("2009");
		Assert.Equal("Winter Festival", Text("contentRoot", "titleDesc"));
		Assert.Equal("Log in every day this week.", Plain(Text("scroll", "fallDescLabel")));
		TestGame.Stop();
	}

	[Fact]
	public void Power_rewards_claim_a_reached_tier_and_not_an_unreached_one()
	{
		OpenTab("2007");
		Assert.False(Under("2", "get/get").GetComponent<FUIButton>().isEnabled);
		Assert.False(AnyShown("FightValueRewardView(Clone)", "ActivityView", "item")); // the tiers' template
		Press("1", "get/get");
		Assert.Contains("active_sid: 2007, sid: 1", Sent("/sgame/active_port/get_choose").Single());
		Assert.True(TestGame.RunUntil(() => ((System.Collections.Generic.List<FightValueRewardData>)ActivityModel.inst.activityHash[2007].obj)[0].get));
		TestGame.Stop();
	}

	[Fact]
	public void Festival_drops_trade_once_for_the_lanterns_held_and_a_trade_beyond_them_is_refused()
	{
		OpenTab("2003");
		Assert.Equal("", TipShown()); // the rows are laid out, the one beyond the lanterns among them, with no tip: none was pressed
		Assert.Equal("( Left: 1/1 )", Plain(Text("1", "count")));
		Assert.False(AnyShown("FestivalActView(Clone)", "ActivityView", "exchangeRoot/to", "exchangeCommView", "exchangeCommView/Bg/consumeitemTmp", "exchangeCommView/Bg/itemTmp", "exchangeCommView/item", "exchangeCommView/GetAwardView", "exchangeCommView/GetAwardView/Item")); // the arrow's and the popup's templates, and the popup's own
		Press("1", "get");
		Assert.Contains("active_sid: 2003, sid: 1, num: 1", Sent("/sgame/active_port/exchange").Single());
		EquipmentTests.Tap<CommonGetAwardView>("ActivityView", "ok");
		Assert.True(TestGame.RunUntil(() => Plain(Text("1", "count")) == "( Left: 0/1 )", 120));
		Assert.Equal("Festival Lantern：3", Text("items", "name")); // the drop item's held count, less the trade's 2
		Assert.Equal(1, Under("items", "item").childCount); // the refresh relabels the drop item, adds none
		Press("2", "get");
		Assert.True(Tip("Not enough materials."));
		Assert.Single(Sent("/sgame/active_port/exchange"));
		TestGame.Stop();
	}

	[Fact]
	public void A_festival_trade_reward_of_a_type_with_no_square_leaves_no_blank_square()
	{
		OpenTab("2003", Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "[{rmb,5}]}", "[{rmb,5},{integral,5}]}")));
		Assert.Equal(2, Under("1").GetComponentInChildren<UITable>().GetComponentsInChildren<CommonItem>().Length); // the lanterns' and the diamonds'
		TestGame.Stop();
	}

	[Fact]
	public void Power_rank_shows_the_reward_tiers_and_my_rank_and_its_find_opens_the_power_ranking_at_that_rank()
	{
		OpenTab("2005");
		Assert.Equal(new[] { "1", "2~10" }, Under("Content", "Panel").GetComponentsInChildren<UILabel>(true).Where(l => l.name == "rank" && l.transform.parent.name != "RankInfo").Select(l => l.text));
		Assert.True(TestGame.RunUntil(() => Text("RankInfo", "rank") == "My rank: 3"));
		Assert.Contains("type: 5", Sent("/sgame/rank/get_role_rank").Single());
		Press("RankInfo", "find"); // the power ranking: the player's row at the rank the tab names
		RankTeamInfo mine = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RankView") && (mine = SocialTests.Ranks().FirstOrDefault(r => SocialTests.Text(r.transform, "Name") == UserInfoModel.inst.Nickname)) != null, 600));
		Assert.Equal("My rank: 3", TestGame.Find<FUILabel>("RankView", "mRank").text);
		Assert.Equal("3", SocialTests.Text(mine.transform, "RankNum"));
		TestGame.Stop();
	}

	[Fact]
	public void Collect_rank_shows_my_place_in_the_rank_list()
	{
		OpenTab("2006");
		Assert.True(TestGame.RunUntil(() => Text("RankInfo", "rank") == "My rank: 2"));
		Assert.Contains("active_sid: 2006", Sent("/sgame/active_port/get_rank").Single());
		Assert.Equal(120, ((ActRankDataInfo)ActivityModel.inst.activityHash[2006].obj).MyRankData.points);
		Press("RankInfo", "find"); // the rank list
		Assert.Equal(new[] { "Rival", "Tester" }, Under("ActRank(Clone)", "Content/root/scroll").Cast<Transform>().Select(r => r.Find("name").GetComponent<UILabel>().text));
		Assert.False(AnyShown("FightRankView(Clone)", "ActivityView", "ActRank", "ActRank/Content/item")); // its and its rows' templates
		TestGame.Stop();
	}

	[Fact]
	public void Collect_rank_refreshed_without_the_player_shows_no_rank()
	{
		string replies = Replies();
		OpenTab("2006", replies);
		Assert.True(TestGame.RunUntil(() => Text("RankInfo", "rank") == "My rank: 2"));
		Press("RankInfo", "find");
		TestGame.Reply(replies, "/sgame/active_port/get_rank", "[{\"20001\",\"Rival\",300}]"); // the player has dropped off the list
		Press("ActRank(Clone)", "Content/refreshBtn");
		Assert.True(TestGame.RunUntil(() => Text("ActRank(Clone)", "Content/root/my/rankNum") == "Not ranked" && Text("RankInfo", "rank") == "Not ranked"));
		TestGame.Stop();
	}

	[Fact]
	public void Seven_day_discount_buys_a_pack_and_a_vip_pack_sends_to_recharge()
	{
		// A legion member (200 legion coins once the legion opens), a third pack priced in legion coins
		GuildTests.OpenGuild(("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "3}],[{rmb,500}],\"\"}", "3}],[{rmb,500}],\"\"},{1,3,[{army_money,50,100},{times,1}],[{rmb,10}],\"\"}")));
		TestGame.Click("SociatySystemView", "Close");
		TestGame.Click("MainUIView", "Activity");
		TestGame.Click("ActivityView", "2013");
		TestGame.RunUntil(() => false, 30);
		Assert.Equal("50", Text("1", "nowPrice/value"));
		Assert.Equal("400", Text("2", "oldPrice/value"));
		Assert.False(AnyShown("center", "ActivityView", "Item")); // the packs' template
		Press("1", "btn");
		Confirm();
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == 450));
		Assert.Contains("active_sid: 2013, sid: 1, day: 1", Sent("/sgame/active_port/seven_day_discount_buy").Single());
		Press("2", "btn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ReChargeView")));
		Assert.Single(Sent("/sgame/active_port/seven_day_discount_buy"));
		TestGame.Click("ReChargeView", "CloseBtn");
		Press("3", "btn"); // paid from the legion coins held
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.CoinSociaty == 150));
		Assert.Contains("sid: 3", Sent("/sgame/active_port/seven_day_discount_buy").Last());
		TestGame.Stop();
	}

	[Fact]
	public void Seven_day_discount_lists_the_packs_of_the_day_tab_pressed()
	{
		OpenTab("2013"); // the shipped reply: packs for day 1 and for today, day 2
		// The packs listed, then the days' lit marks (day 1 to 3).
		string Shown() => string.Join(",", Under("center", "sv/grid").Cast<Transform>().Select(t => t.name)) + " " + string.Concat(Enumerable.Range(1, 3).Select(d => Under("btns", "day" + d + "/select").gameObject.activeSelf ? 1 : 0));
		Assert.Equal("1,2 100", Shown()); // day 2 before its 05:00: day 1's packs
		Press("btns", "day2");
		Assert.Equal("4,5 010", Shown());
		Press("5", "btn"); // today's packs, not on sale before 05:00
		Assert.True(Tip("This day's deals are not on sale yet."));
		Assert.Empty(Sent("/sgame/active_port/seven_day_discount_buy"));
		Press("btns", "day1");
		Assert.Equal("1,2 100", Shown());
		TestGame.Stop();
	}

	[Fact]
	public void Seven_day_discount_past_its_seventh_day_before_05_00_lights_day_7_whose_packs_it_lists()
	{
		string packs = string.Concat(Enumerable.Range(3, 5).Select(d => ",{" + d + "," + (d + 3) + ",[{rmb,30,60},{times,1}],[{role_money,500}],\"\"}"));
		string acts = Changed("/sgame/active_port/get_actives", "{1765500000,604800,0,0},\"Daily discount packs.\"", "{1764895200,1209600,0,0},\"Daily discount packs.\"");
		OpenTab("2013", Replies("/sgame/active_port/get_actives", acts.Replace("[{role_money,500}],\"\"}]", "[{role_money,500}],\"\"}" + packs + "]"))); // started a week earlier: day 9, packs for days 1-7
		Assert.Equal("10 0000001", string.Join(",", Under("center", "sv/grid").Cast<Transform>().Select(t => t.name)) + " " + string.Concat(Enumerable.Range(1, 7).Select(d => Under("btns", "day" + d + "/select").gameObject.activeSelf ? 1 : 0)));
		TestGame.Stop();
	}

	static void Wish(string index)
	{
		Transform item = Under("center", "sv/grid/" + index);
		UICamera.Click(item.GetComponentsInChildren<FUIButton>(true).First(b => b.OnClickCallback != null).gameObject);
		TestGame.RunUntil(() => false, 30);
	}

	[Fact]
	public void Wishing_spends_points_on_a_wish()
	{
		OpenTab("2012");
		Assert.Equal("My points: 25", Text("integral", "lab"));
		Wish("2");
		Assert.Contains("active_sid: 2012, index: 2", Sent("/sgame/active_port/wishing").Single());
		Assert.True(Tip("Wish made!"));
		Assert.Equal("My points: 15", Text("integral", "lab"));
		Assert.Matches(@"^Wishes come true in 00:3\d:\d\d$", Text("bottom", "des/lab")); // at 05:00, the next daily reset (get_time 04:26)
		TestGame.Stop();
		OpenTab("2012", Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{1765500000,604800,0,0},\"Wish for", "{1765500000,3600,604800,3600},\"Wish for")));
		Assert.Equal("The wishing event has ended.", Text("endBox", "lab")); // wishing over an hour after its start, nothing to claim
		TestGame.Stop();
	}

	[Fact]
	public void Wishing_s_05_00_refresh_clears_the_wishes_of_the_day_before()
	{
		OpenTab("2012", Replies("/sgame/user_login", "{login_ok,1765601970,0,1}")); // 04:59:30
		Wish("2");
		Assert.Single(Under("bottom", "sv/grid/0/root").Cast<Transform>().Where(c => c.gameObject.activeSelf));
		// at 05:00 the list comes again with no wish made today
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/get_actives").Length == 2, 1800));
		TestGame.RunUntil(() => false, 30);
		Assert.Empty(Under("bottom", "sv/grid/0/root").Cast<Transform>().Where(c => c.gameObject.activeSelf));
		TestGame.Stop();
	}

	[Fact]
	public void Wishing_without_the_points_offers_the_daily_tasks_and_sends_nothing()
	{
		OpenTab("2012", Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{{false,[]},25,[],5}", "{{false,[]},5,[],5}")));
		Wish("1");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough wish points. Do daily tasks for more?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Empty(Sent("/sgame/active_port/wishing"));
		TestGame.Stop();
	}

	static ItemConfig Item(string id) => GameConfig.get<ItemConfig>(id);

	[Fact]
	public void Double_drop_marks_its_items_in_story_stages_only_while_it_runs()
	{
		OpenCentre();
		Assert.False(TestGame.Find<Transform>("ActivityView", "2014"));
		Assert.True(ActivityModel.inst.DoubleDropCheckItem(Item("2"), SDrop.PathType.CommonFuben));
		Assert.True(ActivityModel.inst.DoubleDropCheckItem(Item("3"), SDrop.PathType.CommonFuben));
		Assert.False(ActivityModel.inst.DoubleDropCheckItem(Item("1"), SDrop.PathType.CommonFuben));
		Assert.False(ActivityModel.inst.DoubleDropCheckItem(Item("2"), SDrop.PathType.EliteFuben));
		TestGame.Stop();
	}

	[Fact]
	public void More_times_gets_no_tab_and_gives_the_stamina_and_alchemy_buy_prices()
	{
		OpenCentre();
		Assert.False(TestGame.Find<Transform>("ActivityView", "2010"));
		DoubleActivityData more = (DoubleActivityData)ActivityModel.inst.OnGetActivityDataByType("active_more_times").obj;
		Assert.Equal(new[] { 10, 20, 30 }, more.buyPveDoubles.Values);
		Assert.Equal(3, more.pveCount);
		Assert.Equal(2, more.goldPointCount);
		TestGame.Stop();
	}

	/// <summary>Logs in and presses a main-city button that opens <paramref name="view"/>.</summary>
	public static void OpenFromCity(string button, string view, string replies = null)
	{
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.Click("MainUIView", button);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(view), 600));
		TestGame.RunUntil(() => false, 30);
	}

	[Fact]
	public void Seven_day_event_claims_a_done_task_and_keeps_later_days_locked()
	{
		const string V = "ActivitySevenDayView";
		OpenFromCity("SevenDay", V);
		Assert.False(AnyShown(V + "(Clone)", V, "Content/Template/MenuItem", "GetAwardView", "ExchangeSevenView", "OpenBoxView")); // the templates: their copies are shown
		Assert.Equal("Trials", Text("1", "Name", V));
		Assert.Equal("Win 3 fights", Plain(Text("101", "count", V)));
		Assert.Equal("5/3", Plain(Text("101", "num", V)));
		Assert.Equal("5/10", Plain(Text("102", "num", V)));
		Assert.Equal(new[] { "CoinIcon/rmb 50" }, Squares("101", V));
		long rmb = UserInfoModel.inst.RMB;
		Press("101", "get", V);
		Assert.Contains("sid: 101", Sent("/sgame/task/complete").Single());
		Assert.True(TestGame.RunUntil(() => ActivitySevenDayModel.inst.GetAcitivitySevenDayDataBySid("101").state == 2));
		EquipmentTests.Tap<CommonGetAwardView>(V, "ok"); // credited as the awards close
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == rmb + 50, 300));
		Press("Right", "Tabs/2", V); // day 2's tasks, then day 1's again: the day tabs are one group
		Assert.True(Under("201", null, V).gameObject.activeInHierarchy);
		Press("Right", "Tabs/1", V);
		Assert.True(TestGame.RunUntil(() => Under("101", null, V).gameObject.activeInHierarchy, 60));
		Press("Right", "Tabs/3", V);
		Assert.True(Tip("This day has not begun yet."));
		TestGame.Stop();
	}

	[Fact]
	public void Seven_day_event_on_its_seventh_day_lists_each_day_s_own_tasks()
	{
		const string V = "ActivitySevenDayView"; // first login five days before the shipped one: day 7
		OpenFromCity("SevenDay", V, Replies("/sgame/role/get_user", Changed("/sgame/role/get_user", "1765500000,     % 33", "1765068000,     % 33")));
		bool Listed(string task) => BaseView.showViewDic[V].GetComponentsInChildren<Transform>(true).Any(t => t.name == task && t.gameObject.activeInHierarchy);
		Assert.True(TestGame.RunUntil(() => Listed("101"), 60));
		Press("Right", "Tabs/3", V);
		Assert.True(TestGame.RunUntil(() => Listed("301") && !Listed("101"), 60));
		Categories(V, "301", "302");
		Press("Right", "Tabs/7", V);
		Assert.True(TestGame.RunUntil(() => Listed("701") && !Listed("301"), 60));
		Categories(V, "701", "702");
		TestGame.Stop();
	}

	/// <summary>A day's two category tabs, the second then the first each pressed twice: one lit at a time, its own task listed.</summary>
	static void Categories(string view, string first, string second)
	{
		Transform tabs = BaseView.showViewDic[view].transform.Find("Content/act/Scroll/Tabs");
		bool Listed(string task) => BaseView.showViewDic[view].GetComponentsInChildren<Transform>(true).Any(t => t.name == task && t.gameObject.activeInHierarchy);
		foreach (var (tab, task, other) in new[] { ("2", second, first), ("2", second, first), ("1", first, second), ("1", first, second) })
		{
			UICamera.Click(tabs.Find(tab).gameObject);
			Assert.True(TestGame.RunUntil(() => Listed(task) && !Listed(other), 60), "category " + tab + " pressed, " + task + " not listed alone");
			Assert.Equal(new[] { tab }, tabs.GetComponentsInChildren<UIToggle>().Where(t => t.value).Select(t => t.name).ToArray());
		}
	}

	/// <summary>A task row's award squares, each as its icon and count.</summary>
	static string[] Squares(string row, string view) => Under(row, "src", view).GetComponentsInChildren<CommonItem>()
		.Select(s => s.GetComponentInChildren<FUITexture>()?.TextureName + " " + s.GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.name == "num")?.text).ToArray();

	[Fact]
	public void Seven_day_login_claims_today_and_a_later_day_waits()
	{
		const string V = "SevenDayLoginView";
		OpenFromCity("SevenDayLogin", V, Replies("/sgame/active_open_checkin_port/get", "{false,0}"));
		Assert.False(AnyShown(V + "(Clone)", V, "GetAwardView", "Item")); // the award popup's and squares' templates
		Assert.Equal("Day 2", Text("2", "name", V));
		Assert.Equal(("ItemIcon/3", "1000"), (Under("1", "item", V).GetComponentInChildren<FUITexture>().TextureName, Text("1", "item/count", V))); // day 1's square: gold
		Press("3", null, V);
		Press("Content", "get", V);
		Assert.True(Tip("Day 3 can be claimed later."));
		(long gold, long rmb) = (UserInfoModel.inst.Gold, UserInfoModel.inst.RMB);
		Press("1", null, V);
		Press("Content", "get", V);
		Assert.Single(Sent("/sgame/active_open_checkin_port/checkin"));
		Assert.True(TestGame.RunUntil(() => SevenDayLoginModel.inst.sLoginDic["1"].isGet));
		EquipmentTests.Tap<CommonGetAwardView>(V, "ok"); // credited as the awards close
		Assert.True(TestGame.RunUntil(() => (UserInfoModel.inst.Gold, UserInfoModel.inst.RMB) == (gold + 1000, rmb + 50), 300));
		Assert.Null(BagModel.inst.GetItemBySid("1"));
		TestGame.Stop();
	}

	[Fact]
	public void Seven_day_login_claims_its_seventh_day_and_then_leaves_the_city()
	{
		const string V = "SevenDayLoginView";
		OpenFromCity("SevenDayLogin", V, Replies("/sgame/active_open_checkin_port/get", "{false,6}"));
		Assert.Equal("Day 7", Text("7", "name", V));
		Press("Content", "get", V);
		Assert.True(TestGame.RunUntil(() => SevenDayLoginModel.inst.sLoginDic["7"].isGet));
		Assert.Single(Sent("/sgame/active_open_checkin_port/checkin"));
		Assert.True(TestGame.RunUntil(() => !TestGame.Find<FUIButton>("MainUIView", "SevenDayLogin").gameObject.activeSelf));
		TestGame.Stop();
	}

	[Fact]
	public void Super_carnival_claims_a_done_task_and_an_open_one_offers_to_go()
	{
		const string V = "SuperCarnivalView";
		OpenFromCity("SuperCarnival", V);
		Assert.Equal("Finish the day's tasks for carnival points and rewards!", Text("Say", "Label", V)); // the hero's line: the event's SuperCarnivalConfig tips
		Assert.Equal("Battles", Text("MainTaskPrefab(Clone)", "name", V));
		Assert.Equal("5/3", Plain(Text("5001", "num", V)));
		Assert.Equal(new[] { "CoinIcon/rmb 50" }, Squares("5001", V));
		Assert.Equal("Progress（2/2）", Plain(Text("5004", "count", V))); // the code closes the line's bracket with its own "）"
		Assert.False(AnyShown(V + "(Clone)", V, "Content/PrefabRoot/DayPrefab", "Content/PrefabRoot/MainTaskPrefab", "Content/PrefabRoot/TaskPrefab", "GetAwardView", "Item")); // the templates
		long rmb = UserInfoModel.inst.RMB;
		Press("5001", "get", V);
		Assert.Contains("sid: 5001", Sent("/sgame/active_task/complete").Single());
		Assert.True(TestGame.RunUntil(() => SuperCarnivalModel.inst.dayList[0].mainTaskList[0].taskList.Single(t => t.id == "5001").state == SuperCarnivalModel.STATE_GETTED));
		EquipmentTests.Tap<CommonGetAwardView>(V, "ok"); // credited as the awards close
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == rmb + 50, 300));
		Assert.Equal("Go", Text("5002", "get/Label", V));
		Assert.Single(Sent("/sgame/active_task/complete"));
		// Day 2's tasks, then day 1's again: the days' tabs are one group
		Transform[] days = Object.FindObjectsOfType<SuperCarnivalDayItem>().Select(d => d.transform.Find("no")).OrderBy(d => d.parent.GetSiblingIndex()).ToArray();
		UICamera.Click(days[1].gameObject);
		Assert.True(TestGame.RunUntil(() => Text("MainTaskPrefab(Clone)", "name", V) == "Growth", 60));
		UICamera.Click(days[0].gameObject);
		Assert.True(TestGame.RunUntil(() => Text("MainTaskPrefab(Clone)", "name", V) == "Battles", 60));
		Assert.False(AnyShown(V + "(Clone)", V, "OpenBoxView", "OpenBoxView/item")); // the day's pack's and its award square's templates: the pack's button shows copies
		TestGame.Stop();
	}

	[Fact]
	public void Super_carnival_rows_rest_with_their_arrow_template_hidden_and_an_exchange_row_shows_its_copy()
	{
		const string V = "SuperCarnivalView";
		OpenFromCity("SuperCarnival", V);
		SuperCarnivalItem[] rows = Object.FindObjectsOfType<SuperCarnivalItem>();
		Assert.Equal(3, rows.Length);
		Assert.DoesNotContain(rows, r => r.transform.Find("toPre").gameObject.activeSelf); // the arrow's template, in every row
		Assert.True(Under("toPre(Clone)", null, V).gameObject.activeInHierarchy); // the exchange row's (5004) arrow between its cost and its reward
		TestGame.Stop();
	}

	[Fact]
	public void Super_carnival_finale_claims_the_points_tier_reached_and_keeps_the_next_locked()
	{
		const string V = "SuperCarnivalView";
		OpenFromCity("SuperCarnival", V);
		TestGame.Click(V, "fiallybtn");
		ExchangeSevenFinallyView finale = null;
		Assert.True(TestGame.RunUntil(() => (finale = Object.FindObjectOfType<ExchangeSevenFinallyView>()) != null && finale.GetComponentsInChildren<ExchangeSevenFinallyItem>().Length == 3, 300));
		Transform[] tiers = finale.GetComponentsInChildren<ExchangeSevenFinallyItem>().Select(t => t.transform).ToArray();
		Assert.Empty(TestGame.ShownOf(finale, "GetAwardView")); // the award popup's template (a claim shows a copy)
		Assert.Equal(new[] { "Progress: 120/100", "Progress: 120/200", "Progress: 120/300" }, tiers.Select(t => Plain(t.Find("count").GetComponent<UILabel>().text)));
		Assert.False(tiers[1].Find("get").GetComponent<FUIButton>().isEnabled);
		Assert.False(tiers[0].Find("getted").gameObject.activeSelf); // reached, not claimed: no claimed mark beside its claim button
		UICamera.Click(tiers[0].Find("get").gameObject);
		Assert.Equal("/sgame/active_task/progress_award {index: 100}", ActivityTests2.SentOnce("/sgame/active_task/progress_award"));
		// The claimed tier goes last, done.
		Assert.True(TestGame.RunUntil(() => Plain(tiers[2].Find("count").GetComponent<UILabel>().text) == "Progress: 120/100" && tiers[2].Find("getted").gameObject.activeSelf));
		// Each reused row shows its own tier's squares (ExchangeSuperFinallyConfig: 1, 1 and 2 awards), not its old ones too.
		Assert.Equal(tiers.Select(t => GameConfig.get<ExchangeSuperFinallyConfig>(Plain(t.Find("count").GetComponent<UILabel>().text).Split('/')[1]).award.Length), tiers.Select(t => t.Find("src").Cast<Transform>().Count(s => s.gameObject.activeSelf)));
		TestGame.Stop();
	}

	/// <summary>A label's text without NGUI colour tags.</summary>
	public static string Plain(string text) => System.Text.RegularExpressions.Regex.Replace(text, @"\[[0-9A-Fa-f]{6}\]|\[-\]", "");
}
