/*
 * Drives the returning-player screens and the fist practice through the running game with canned
 * server replies. Each test presses buttons by view and path, then checks labels, the requests
 * sent and the models. Returning rewrites slot 17 of the user-info reply with a regression block,
 * and most regression tests start from Back with one field changed by string Replace. Open and
 * OpenFist reach their screens from the main city, and CloseAwards dismisses the award popup that
 * follows each claim. Every test ends with TestGame.Stop, and the unqualified helpers such as
 * Press, Text and Under come through the static using of ActivityTests.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static ActivityTests;

/// <summary>The returning-player events: the regression tabs, the welcome-back gift and the fist practice.</summary>
public class ReturnTests
{
	/// <summary>
	/// Key of the regression screen in BaseView.showViewDic; every lookup on that screen passes it.
	/// </summary>
	const string V = "RegressionView";

	/// <summary>Slot 17 of get_user_info, the regression block: {start (12 Dec 07:00), level when gone, offline since, gift claimed (1),
	/// days, login days, [login gifts claimed], [{day, diamonds topped up}], [{event, days, [tiers claimed]}], [{pack, bought}], [[privileges], days]}.</summary>
	const string Back = "{1765522800,5,1760000000,1,7,2,[],[{1,300}],[{active_total_cash,7,[]}],[],[[shaka_insight,guard_sweep],7]}";

	/// <summary>
	/// Swaps the null in slot 17 of the canned get_user_info reply for the block, so the login sees
	/// a returning player; callers pass a Back with fields replaced to vary one part.
	/// </summary>
	static string Returning(string block = Back) => Replies("/sgame/role/get_user_info", Changed("/sgame/role/get_user_info", "null,          % 17", block + ", % 17"));

	/// <summary>Logs in as a returning player and opens the regression screen from its main-city button, once input is unlocked.</summary>
	static void Open(string replies = null)
	{
		// A null replies falls back to the default returning login, so Open() alone gives the Back
		// state.
		OpenFromCity("Regression", V, replies ?? Returning());
		// Waits up to 300 steps for the static button lock to clear, so later presses are not made
		// while input is still disabled.
		Assert.True(TestGame.RunUntil(() => !FUIButton.isDisabledBtn, 300));
	}

	/// <summary>Presses OK on the awards shown over a screen.</summary>
	static void CloseAwards(string view = V)
	{
		FUIButton ok = null;
		// Searches inactive children too, and the null-conditional chain keeps the wait going
		// until the popup exists and its OK button has a click callback wired.
		Assert.True(TestGame.RunUntil(() => (ok = BaseView.showViewDic[view].GetComponentsInChildren<CommonGetAwardView>(true).FirstOrDefault()?.transform.Find("Content/ok").GetComponent<FUIButton>())?.OnClickCallback != null, 600));
		UICamera.Click(ok.gameObject);
		// The condition never holds, so this just runs ten steps for the popup to close; the
		// result is ignored.
		TestGame.RunUntil(() => false, 10);
	}

	[Fact]
	public void Returning_gifts_claim_a_reached_login_day_and_a_later_day_waits()
	{
		Open();
		Assert.Equal("Welcome Back", Text("day_gift", "Content/Name", V)); // the tab's name label, the one its selection colours
		Assert.False(AnyShown("RegressionView(Clone)", V, "Content/Template/MenuItem", "RegreWidget", "GetAwardView")); // the tabs', pages' and award popup's templates
		Assert.Equal("Ends: 2025-12-19 05:00", Text("RegreWidget(Clone)", "time", V));
		// Back has two login days, so the first gift (day 1) is reached and the second (day 3) is
		// not.
		Assert.Equal("Login day 1", Text("1", "count", V));
		Assert.Equal("Login day 3", Text("2", "count", V));
		Press("1", "get", V);
		Assert.Contains("sid: 101", ActivityTests2.SentOnce("/sgame/reback/checkin"));
		CloseAwards();
		Assert.Equal(7, BagModel.inst.GetItemBySid("1001").count);
		// After the claim, row 2 reads day 1 with its got mark and row 1's button is disabled, so
		// the claimed gift no longer sits first.
		Assert.Equal("Login day 1", Text("2", "count", V));
		Assert.True(Under("2", "getted", V).gameObject.activeSelf);
		Assert.False(Under("1", "get", V).GetComponent<FUIButton>().isEnabled);
		Press("1", "get", V);
		// The disabled button sends no second checkin, so only the first request is on record.
		Assert.Single(Sent("/sgame/reback/checkin"));
		TestGame.Stop();
	}

	[Fact]
	public void Returning_events_rest_with_their_award_templates_hidden_and_show_their_copies()
	{
		Open();
		Assert.False(AnyShown("RegressionView(Clone)", V, "Item")); // the award square's template
		Assert.False(AnyShown("RegreWidget(Clone)", V, "Item", "item", "CommonAward")); // the page's award square, row and award popup templates
		Assert.True(Under("Item(Clone)", null, V).gameObject.activeInHierarchy);
		Press("active_total_cash", null, V);
		Assert.True(TestGame.RunUntil(() => TestGame.Find<Transform>(V, "TotalCashView(Clone)") != null));
		Assert.True(Under("Item(Clone)", null, V).gameObject.activeInHierarchy); // a tier's award square
		Assert.False(AnyShown("RegressionView(Clone)", V, "Item"));
		TestGame.Stop();
	}

	[Fact]
	public void Claimed_gifts_and_packs_bought_to_their_limit_show_as_done()
	{
		// Sets the claimed login gifts to [101], empties the top-ups and events, and records pack
		// 201 as bought twice, which fills its limit of 2.
		Open(Returning(Back.Replace(",[],[{1,300}],[{active_total_cash,7,[]}],[],", ",[101],[],[],[{201,2}],")));
		Assert.True(Under("2", "getted", V).gameObject.activeSelf);
		Assert.False(Under("2", "get", V).gameObject.activeSelf);
		Press("preferential", null, V);
		// The {201,2} entry shows as 2 of 2 bought, so the row is marked as got and offers no buy
		// button.
		Assert.Equal("Bought: 2/2", Text("1", "count", V));
		Assert.True(Under("1", "getted", V).gameObject.activeSelf);
		Assert.False(Under("1", "get", V).gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void A_return_event_past_its_last_day_has_no_main_city_button()
	{
		// Moves the start back 86400 seconds and cuts the days from 7 to 1, so the event's only
		// day is over before the login.
		TestGame.StartAsReturningPlayer(Returning(Back.Replace("1765522800,5,1760000000,1,7", "1765436400,5,1760000000,1,1")));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		// Runs 30 more steps, so a late show of the button would be seen before it is checked.
		TestGame.RunUntil(() => false, 30);
		Assert.False(TestGame.Find<FUIButton>("MainUIView", "Regression").gameObject.activeSelf);
		Assert.False(RegressionModel.inst.ActOpenOrNot);
		TestGame.Stop();
	}

	[Fact]
	public void Returning_deals_buy_a_pack_at_its_price_and_one_beyond_the_diamonds_is_refused()
	{
		Open();
		Press("preferential", null, V);
		Assert.Equal("100", Text("1", "CostRoot/now/value", V));
		Assert.Equal("Bought: 0/2", Text("1", "count", V));
		Press("1", "get", V);
		Assert.Contains("sid: 201, number : 1", ActivityTests2.SentOnce("/sgame/reback/buy"));
		CloseAwards();
		// The 100 diamonds read as the price above have gone from the balance.
		Assert.Equal(400, UserInfoModel.inst.RMB);
		Assert.Equal("Bought: 1/2", Text("1", "count", V));
		// Per the test's name, row 2 costs more than the diamonds left, so its button is disabled
		// and pressing it sends no second buy.
		Assert.False(Under("2", "get", V).GetComponent<FUIButton>().isEnabled);
		Press("2", "get", V);
		Assert.Single(Sent("/sgame/reback/buy"));
		TestGame.Stop();
	}

	[Fact]
	public void Return_top_up_claims_a_reached_total_and_a_total_beyond_it_offers_to_recharge()
	{
		Open();
		Press("active_total_cash", null, V);
		Assert.Equal("Top up 100 diamonds", Text("1", "count", V));
		// Tier 1 asks for 100 and Back's top-up list holds 300 on day 1, so the bar reads 300/100
		// and the tier can be claimed.
		Assert.Equal("300/100", Plain(Text("1", "get/get/jindu", V)));
		Press("1", "get/get", V);
		Assert.Contains("type: \"active_total_cash\", item_id: 1", ActivityTests2.SentOnce("/sgame/reback/active"));
		CloseAwards();
		Assert.True(TestGame.RunUntil(() => Under("1", "get/getted", V).gameObject.activeSelf));
		// Tier 2's target is above the 300 topped up, so its button becomes Recharge; pressing it
		// opens the recharge view and sends no claim.
		Assert.Equal("Recharge", Text("2", "get/get/Label", V));
		Press("2", "get/get", V);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ReChargeView")));
		Assert.Single(Sent("/sgame/reback/active"));
		TestGame.Stop();
	}

	[Fact]
	public void A_top_up_pushed_during_the_return_raises_the_total_of_every_tier()
	{
		Open();
		Press("active_total_cash", null, V);
		Assert.Equal("Recharge", Text("2", "get/get/Label", V));
		// The pushed list replaces the top-ups: 300 on day 1 plus 900 on day 2 gives 1200, past
		// tier 2's 1000, so its button turns to Claim without reopening the screen.
		TestGame.Server.Push("send_regression", "{cash_ok,[{1,300},{2,900}]}");
		Assert.True(TestGame.RunUntil(() => Plain(Text("2", "get/get/jindu", V)) == "1200/1000"));
		Assert.Equal("Claim", Text("2", "get/get/Label", V));
		TestGame.Stop();
	}

	[Fact]
	public void Return_top_up_with_a_choice_claims_the_reward_picked()
	{
		Open();
		Press("active_total_cash", null, V);
		// Tier 3 offers a choice of rewards, so its button opens a picker instead of sending a
		// claim.
		Press("3", "get/get", V);
		Assert.True(TestGame.RunUntil(() => TestGame.Find<RegressionSelectRewardWidget>(V, "SelectRewardWidget(Clone)") != null));
		Assert.Equal("Select", Text("SelectBtn", "Label", V));
		Assert.False(Under("SelectBtn", null, V).GetComponent<FUIButton>().isEnabled);
		Transform[] picks = Under("ChooseRewardRoot", "ScrollView/Grid", V).Cast<Transform>().ToArray();
		Assert.Equal(new[] { "Silver Chest", "Choice Chest" }, picks.Select(p => p.Find("name").GetComponent<UILabel>().text));
		// picks[1] is the second entry, Choice Chest, and the request names it as choose_award
		// "2".
		UICamera.Click(picks[1].gameObject);
		Assert.True(TestGame.RunUntil(() => Text("SelectBtn", "Label", V) == "OK", 30));
		Press("SelectBtn", null, V);
		Assert.Contains("type: \"active_total_cash\", item_id: 3, choose_award: \"2\"", ActivityTests2.SentOnce("/sgame/reback/active"));
		// Waits for the reply to mark tier 3 as rewarded in the model, not only on screen.
		Assert.True(TestGame.RunUntil(() => ((RegressionTotalCashData)RegressionModel.inst.RegressionDatas["active_total_cash"].Obj).TotalCashDatas.Single(c => c.Id == 3).isReward));
		TestGame.Stop();
	}

	/// <summary>The daily top-up event in place of the total: topped up on day 1 (300) and day 2 (150).</summary>
	static string DailyTopUp(string topUps = "[{1,300},{2,150}]") => Returning(Back.Replace("[{1,300}],[{active_total_cash,7,[]}]", topUps + ",[{active_day_cash,7,[]}]"));

	[Fact]
	public void Daily_top_up_claims_a_topped_up_day_and_then_the_grand_reward()
	{
		// The default DailyTopUp tops up on days 1 and 2, the two days the grand reward needs.
		Open(DailyTopUp());
		Press("active_day_cash", null, V);
		Assert.True(TestGame.RunUntil(() => Text("NowGive", "DayTilteLab", V) == "Day 1"));
		Assert.Equal("Top up on 2 days for the grand reward", Text("GetMaxHint", null, V));
		Press("NowGive", "GiveBtn", V);
		Assert.Contains("type: \"active_day_cash\", item_id: 1", ActivityTests2.SentOnce("/sgame/reback/active"));
		CloseAwards();
		Assert.Equal("Claimed", Text("NowGive", "GiveBtn/Label", V));
		Press("LastGive", "icon", V);
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/reback/active").Count() == 2));
		// The grand reward is claimed with item id 100, as the second active request.
		Assert.Contains("item_id: 100", Sent("/sgame/reback/active").Last());
		TestGame.Stop();
	}

	[Fact]
	public void Daily_top_up_refuses_the_grand_reward_before_every_day_is_topped_up()
	{
		// Only day 1 is topped up, so the grand reward is refused with a tip and nothing goes to
		// the server.
		Open(DailyTopUp("[{1,300}]"));
		Press("active_day_cash", null, V);
		Press("LastGive", "icon", V);
		Assert.True(Tip("Log in on more days to claim this gift."));
		Assert.Empty(Sent("/sgame/reback/active"));
		TestGame.Stop();
	}

	/// <summary>The seven-day deals tab open, logged in at <paramref name="now"/> (the default login is 04:26 of day 2 of the return,
	/// still day 1 of the deals until 05:00).</summary>
	static Transform Deals(long now = 0)
	{
		// Puts the seven-day discount event where Back has the total top-up event.
		string replies = Returning(Back.Replace("[{active_total_cash,7,[]}]", "[{active_seven_day_discount,7,[]}]"));
		// With a time given, the login reply is replaced so the game's clock starts there; without
		// one the default login time stays.
		if (now > 0) TestGame.Reply(replies, "/sgame/user_login", "{login_ok," + now + ",0,1}");
		Open(replies);
		Press("active_seven_day_discount", null, V);
		Transform grid = null;
		// Finds the deals grid under the view's seven-day widget, inactive included, and returns
		// it only once it holds both deals.
		Assert.True(TestGame.RunUntil(() => (grid = BaseView.showViewDic[V].GetComponentsInChildren<RegressionSevenDayActView>(true).FirstOrDefault()?.transform.Find("Content/center/sv/grid"))?.childCount == 2));
		return grid;
	}

	[Fact]
	public void Seven_day_deals_after_five_buy_today_s_deal_at_its_price()
	{
		// The login is past 05:00, so today's deal is on sale and the request names day 2.
		Transform deal = Deals(1765620000).Find("1"); // 13 Dec 10:00, day 2
		Assert.Equal("100", deal.Find("nowPrice/value").GetComponent<UILabel>().text);
		Assert.Equal("Left: 2", deal.Find("des").GetComponent<UILabel>().text);
		UICamera.Click(deal.Find("btn").gameObject);
		// Buying asks for confirmation first; Confirm presses the message box's button.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Confirm();
		Assert.Contains("type: \"active_seven_day_discount\", item_id: 1, day: 2", ActivityTests2.SentOnce("/sgame/reback/active"));
		CloseAwards();
		Assert.Equal(400, UserInfoModel.inst.RMB);
		// The model counts the purchase under the key "21".
		Assert.Equal(1, ((RegressionDisSevenDayData)RegressionModel.inst.RegressionDatas["active_seven_day_discount"].Obj).list["21"].purchasedCount);
		TestGame.Stop();
	}

	[Fact]
	public void Seven_day_deals_before_five_are_not_on_sale_yet()
	{
		// The default login is before 05:00, still day 1 of the deals, so deal 1's button only
		// raises the not-yet tip.
		UICamera.Click(Deals().Find("1/btn").gameObject);
		Assert.True(Tip("This day's deals are not on sale yet."));
		Assert.Empty(Sent("/sgame/reback/active"));
		TestGame.Stop();
	}

	[Fact]
	public void Return_privileges_show_their_text_and_the_days_left()
	{
		Open();
		Press("Privilege", null, V);
		Assert.Equal("Welcome back, old friend", Text("contentRoot", "titleDesc", V));
		Assert.Equal("Free Shaka insight changes and extra Athena sweeps each day of your return.", Plain(Text("scroll", "fallDescLabel", V)));
		Assert.True(TestGame.RunUntil(() => Text("contentRoot", "downTime", V) == "Ends: 2025-12-19 07:00"));
		TestGame.Stop();
	}

	[Fact]
	public void Welcome_back_gift_shows_on_arrival_and_is_claimed_once()
	{
		const string G = "BackGiftView";
		string log = TestGame.Logged(() =>
		{
			// Sets the gift-claimed field from 1 to 0, so the welcome-back gift shows on arrival.
			TestGame.StartAsReturningPlayer(Returning(Back.Replace(",1,7,", ",0,7,")));
			Assert.True(TestGame.RunUntil(() => TestGame.Shown(G), 600));
			Assert.True(TestGame.RunUntil(() => Under("RewardGrid", null, G).childCount == 2));
		});
		// The log gathered during the start must not report a missing reward-effect config for the
		// gift's items.
		Assert.DoesNotContain("ItemRewardEffectConfig not find config", log);
		Assert.Equal(new[] { "0/3", "1001/1" }, Under("RewardGrid", null, G).Cast<Transform>().Select(t => t.name));
		Assert.False(AnyShown(G + "(Clone)", G, "CommonGetAward", "CommonItem")); // the award popup's and squares' templates
		// Every reward square must gain its SurroundEffect child, which can appear after the
		// squares themselves.
		Assert.True(TestGame.RunUntil(() => Under("RewardGrid", null, G).Cast<Transform>().All(t => t.GetComponentsInChildren<Transform>().Any(c => c.name == "SurroundEffect"))));
		TestGame.Click(G, "OkBtn");
		// Claiming sends one box request, then the award popup over the gift view is dismissed.
		ActivityTests2.SentOnce("/sgame/reback/box");
		CloseAwards(G);
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown(G)));
		Assert.True(RegressionModel.inst.GetBackGift);
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("1001").count == 8));
		Assert.Equal(30000, UserInfoModel.inst.Gold);
		TestGame.Stop();
	}

	const string F = "StolelPracticeView";

	/// <summary>Opens the fist practice from its main-city button.</summary>
	static void OpenFist(string replies = null) => OpenFromCity("StolelPractice", F, replies);

	[Fact]
	public void Fist_practice_plays_a_round_hits_a_mark_and_sends_the_round()
	{
		OpenFist();
		Assert.Equal("Plays left: 2/3", Text("Common", "num", F));
		Assert.Equal("Best before today: 300", Text("history", null, F));
		Press("Common", "beginBtn", F);
		StolePracticePoint mark = null;
		Assert.True(TestGame.RunUntil(() => (mark = Under("touchSize", null, F).GetComponentsInChildren<StolePracticePoint>().FirstOrDefault()) != null, 300));
		Transform ring = mark.transform.Find("hight");
		// Clicks only once the closing ring has shrunk to at most 0.55 of its size; the next line
		// shows such a hit is worth 8 points.
		Assert.True(TestGame.RunUntil(() => ring.localScale.x <= 0.55f, 120));
		UICamera.Click(mark.transform.Find("blue").gameObject);
		Assert.Equal("Points: 8", Text("integral", null, F));
		Assert.True(TestGame.RunUntil(() => Under("OverRoot", null, F).gameObject.activeSelf, 1200));
		Assert.Equal("Points this round: 8", Text("OverRoot", "get1", F));
		Press("OverRoot", "overBtn", F);
		// Closing the result sends the round with its combo and points.
		Assert.Contains("active_sid: 2060, combo: 1, point: 8", ActivityTests2.SentOnce("/sgame/active_port/seiya_fist_record"));
		Assert.True(TestGame.RunUntil(() => Text("Common", "num", F) == "Plays left: 1/3"));
		Assert.Equal(208, StolelPracticeModel.inst.integralCount);
		TestGame.Stop();
	}

	/// <summary>A round whose every mark is hit ends on a running combo; the next round's combo and points start again
	/// from its own first hit.</summary>
	[Fact]
	public void Fist_practice_next_round_starts_its_combo_again()
	{
		OpenFist();
		// Plays two rounds: the first hits every mark, the second only its first, so the second
		// round's record shows what a fresh combo gives.
		foreach (bool all in new[] { true, false })
		{
			Press("Common", "beginBtn", F);
			// Keeps each mark to one click; without it, a mark whose ring stays small would be
			// clicked on every step.
			var hit = new System.Collections.Generic.HashSet<StolePracticePoint>();
			Assert.True(TestGame.RunUntil(() =>
			{
				// With all false, only the first mark reached is hit, because hit.Count is no
				// longer 0 after it.
				foreach (StolePracticePoint mark in Under("touchSize", null, F).GetComponentsInChildren<StolePracticePoint>())
					if ((all || hit.Count == 0) && !hit.Contains(mark) && mark.transform.Find("hight").localScale.x <= 0.55f)
					{
						hit.Add(mark);
						UICamera.Click(mark.GetComponentInChildren<FUIButton>().gameObject);
					}
				return Under("OverRoot", null, F).gameObject.activeSelf;
			}, 1200));
			Press("OverRoot", "overBtn", F);
			// Each round spends one play: 2 left becomes 1, then 0.
			Assert.True(TestGame.RunUntil(() => Text("Common", "num", F) == (all ? "Plays left: 1/3" : "Plays left: 0/3")));
		}
		// The second record must be combo 1 and 8 points, the same as a lone hit, so nothing
		// carries over from the first round's combo.
		Assert.Equal("combo: 1, point: 8", System.Text.RegularExpressions.Regex.Match(Sent("/sgame/active_port/seiya_fist_record")[1], "combo: \\d+, point: \\d+").Value);
		TestGame.Stop();
	}

	[Fact]
	public void Fist_practice_with_no_plays_left_does_not_begin()
	{
		// Sets the reply's first field from 2 to 0, the field that reads "Plays left: 2/3"
		// elsewhere, so no plays remain.
		OpenFist(Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{2,300,150,12,200,[]}", "{0,300,150,12,200,[]}")));
		Press("Common", "beginBtn", F);
		Assert.True(Tip("No plays left today."));
		// The begin screen stays up, so no round started.
		Assert.True(Under("Common", null, F).gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void Fist_practice_claims_a_reached_point_reward_and_not_one_beyond_the_points()
	{
		OpenFist();
		Press("awardBtn", null, F);
		Transform[] rows = Under("Offset", null, F).Cast<Transform>().ToArray();
		Assert.Equal(new[] { "100", "500" }, rows.Select(r => r.Find("PointsValue/Num").GetComponent<UILabel>().text));
		// The 500 row is beyond the player's points, so its claim button is hidden.
		Assert.False(rows[1].Find("GetReward/BtnGetReward").gameObject.activeSelf);
		UICamera.Click(rows[0].Find("GetReward/BtnGetReward").gameObject);
		Assert.Contains("active_sid: 2060, score: 100", ActivityTests2.SentOnce("/sgame/active_port/get_kiki_score_award"));
		Assert.True(TestGame.RunUntil(() => StolelPracticeModel.inst.IsGet(100)));
		Assert.True(rows[0].Find("hasGet").gameObject.activeSelf);
		Assert.False(AnyShown(F + "(Clone)", F, "get", "get(Clone)/PrefabRoot/prefab")); // the awards' and their rows' templates
		TestGame.Stop();
	}

	[Fact]
	public void Fist_practice_rank_lists_the_best_scores_and_my_place()
	{
		OpenFist();
		Press("rankBtn", null, F);
		Assert.Contains("active_sid: 2060", ActivityTests2.SentOnce("/sgame/active_port/get_rank"));
		// Waits for both the rank view's copy and the player's place, which arrive with the reply.
		Assert.True(TestGame.RunUntil(() => TestGame.Find<StolePracticeRankView>(F, "rank(Clone)") != null && Text("myRank", null, F) == "My rank: 2"));
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[F].GetComponentsInChildren<SPRankItem>().Length == 2));
		Assert.Equal(new[] { "Rival", "Tester" }, BaseView.showViewDic[F].GetComponentsInChildren<SPRankItem>().Select(r => r.transform.Find("name").GetComponent<UILabel>().text));
		Assert.False(AnyShown(F + "(Clone)", F, "rank", "rank(Clone)/Content/prefab")); // the rank's and its rows' templates
		TestGame.Stop();
	}

	[Fact]
	public void Fist_practice_rules_list_their_rows()
	{
		OpenFist();
		Press("helpBtn", null, F);
		Assert.True(TestGame.Reads("Tap each mark as its ring closes: the closer, the more points."));
		Assert.False(AnyShown(F + "(Clone)", F, "help", "help(Clone)/item", "help(Clone)/ruleMsg")); // the rules' and their rows' templates
		TestGame.Stop();
	}
}
