/*
 * Drives the shop, recharge, VIP and activity-centre screens through their UI, one screen flow per
 * test. Each test opens a screen, polls with TestGame.RunUntil until the UI or a model reaches a
 * state, and presses buttons. It then checks labels, model values such as UserInfoModel's Gold and
 * RMB and BagModel counts, and the requests that Sent recorded for a route. The unqualified
 * helpers such as OpenFromCity, Press, Text, Under, Tip, Sent, Replies and Changed come from the
 * static import of ActivityTests. Every test ends with TestGame.Stop; the recharge test calls it
 * in a finally block.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static ActivityTests;

/// <summary>Shop, recharge and VIP.</summary>
public class ShopTests
{
	/// <summary>
	/// Key of the store screen in BaseView.showViewDic, and the view name passed to the helpers
	/// below.
	/// </summary>
	const string Store = "GameStoreView";

	/// <summary>
	/// True only when the view is shown and some descendant, inactive ones included because of the
	/// true argument, has exactly that name. A hidden template with the name counts too. The
	/// &amp;&amp; means showViewDic is indexed only after Shown returns true.
	/// </summary>
	internal static bool Has(string view, string name) => TestGame.Shown(view) && BaseView.showViewDic[view].GetComponentsInChildren<Transform>(true).Any(c => c.name == name);

	/// <summary>
	/// The cast throws if the entry is another view type, and the indexer throws if no message box
	/// is in showViewDic. Callers therefore wait for Shown("MessageBoxView") first.
	/// </summary>
	static string Box() => ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text;

	[Fact]
	public void Store_lists_its_goods_and_buys_one_for_gold()
	{
		// Goods rows are named by goods id, so "101" and "102" are the rows of those goods.
		OpenFromCity("Store", Store);
		Assert.True(TestGame.RunUntil(() => Has(Store, "102") && Has(Store, "101")));
		Assert.Equal("Garb Thread", Text("101", "name", Store));
		Assert.Equal("Stamina Potion", Text("102", "name", Store));
		Transform bubble = BaseView.showViewDic[Store].transform.Find("Content/StoreContents/MPanel/msg");
		Assert.False(bubble.gameObject.activeSelf); // no speech bubble until the keeper speaks
		// Pressing the keeper's icon is what turns the bubble on; the check just above proves it
		// starts off.
		PvpTests.Press(Store, "Content/StoreContents/MPanel/Icon/icon"); // the shopkeeper speaks a StoreConfig 1 line
		Assert.True(bubble.gameObject.activeSelf);
		Assert.Equal("Welcome! Take a look.", PvpTests.Label(Store, "Content/StoreContents/MPanel/msg/val"));
		// Selecting a row means pressing its "bg" child; BuyBtn then buys the selected goods.
		Press("101", "bg", Store);
		TestGame.Click(Store, "BuyBtn");
		// Gold falling to 8000 is the sign that the buy reply has been applied.
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.Gold == 8000));
		// Single fails on zero or on two requests, so this also proves the goods were bought
		// exactly once.
		Assert.Contains("goods_id: 101", Sent("/sgame/shop/buy").Single());
		SocialTests.AtRest(Store, "buy", "otherBuy"); // the buy popups' templates (a goods pressed shows a copy)
		// The bought goods arrive as five of item 2001 in the bag.
		Assert.Equal(5, BagModel.inst.GetItemBySid("2001").count);
		TestGame.Stop();
	}

	/// <summary>
	/// Builds the table path from the tab prefix: "M" gives
	/// "Content/StoreContents/MPanel/M_list/Table". Find returns null when the tab has no such
	/// panel, and the callers then throw.
	/// </summary>
	static Transform Table(string tab) => BaseView.showViewDic[Store].transform.Find("Content/StoreContents/" + tab + "Panel/" + tab + "_list/Table");

	/// <summary>
	/// Cast&lt;Transform&gt; walks only the table's direct children, in sibling order, and takes
	/// each one's "name" label. An empty table gives "" and two rows give "Stamina Potion,Garb
	/// Thread". A row without a "name" child throws.
	/// </summary>
	static string Goods(string tab) => string.Join(",", Table(tab).Cast<Transform>().Select(c => c.Find("name").GetComponent<UILabel>().text));

	static void Tab(string tab)
	{
		// The toggle is clicked directly; no check is made that it is active.
		UICamera.Click(TestGame.Find<UIToggle>(Store, tab).gameObject);
		// The condition is never true, so this only runs the game for the bound of 30, giving the
		// tab's lists time to fill or empty. No result is checked.
		TestGame.RunUntil(() => false, 30);
	}

	[Fact]
	public void Store_tabs_list_their_goods_once_and_summon_shop_goods_are_bought_for_summon_tokens()
	{
		// The mystery merchant came at 04:00 (the stand-in's day is at 04:26) and stays an hour (StoreConfig 2's DurationTime).
		string replies = TestGame.Replies(), mystic = System.IO.Path.Combine(replies, "sgame/shop_mystic/get.txt");
		// The reply file in the replies folder is rewritten before the store opens, so the
		// merchant's reply carries the changed field. Replace matches the exact text with its
		// spacing; if that text is absent, nothing changes and the SM assertions below fail.
		System.IO.File.WriteAllText(mystic, System.IO.File.ReadAllText(mystic).Replace("  36000,  ", "  14400,  "));
		OpenFromCity("Store", Store, replies);
		Assert.True(TestGame.RunUntil(() => Has(Store, "102")));
		// The model flag and the visible SM toggle are both needed before the SM tab can be
		// pressed.
		Assert.True(GameStoreModel.inst.SMStoreOpen);
		Assert.True(TestGame.Find<UIToggle>(Store, "SM").gameObject.activeSelf);
		Tab("M"); // the tab shown
		Assert.Equal("Stamina Potion,Garb Thread", Goods("M"));
		Tab("SM");
		// The tuple compares both tables in one assertion: the M table is empty while SM is
		// selected, so no goods are listed twice.
		Assert.Equal(("", "Stamina Potion,Garb Thread"), (Goods("M"), Goods("SM")));
		Tab("M");
		// Switching back empties SM again, so each tab builds its goods only while it is selected.
		Assert.Equal(("Stamina Potion,Garb Thread", ""), (Goods("M"), Goods("SM")));
		UICamera.Click(TestGame.Find<UIToggle>(Store, "ZH").gameObject);
		// The summon shop's goods id 802 appears only after the ZH toggle loads its panel.
		Assert.True(TestGame.RunUntil(() => Has(Store, "802")));
		Assert.Equal("20", PvpTests.Label(Store, "Content/StoreContents/ZHPanel/res/value")); // the tokens held (item 3539)
		Press("802", "bg", Store);
		// The summon shop buys with BtnSell, not with the BuyBtn used by the normal store.
		TestGame.Click(Store, "BtnSell");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemCountBySid("3539") == 10)); // StoreGoodsConfig 802: 10 tokens
		Assert.Contains("goods_id: 802", Sent("/sgame/shop_summon/buy").Single());
		// The bag starts with no 2001 items, so a count of 1 means one goods was bought.
		Assert.Equal(1, BagModel.inst.GetItemCountBySid("2001"));
		TestGame.Stop();
	}

	[Fact]
	public void Summon_shop_buy_count_goes_up_one_a_press_of_its_plus()
	{
		OpenFromCity("Store", Store);
		Assert.True(TestGame.RunUntil(() => Has(Store, "102")));
		UICamera.Click(TestGame.Find<UIToggle>(Store, "ZH").gameObject);
		Assert.True(TestGame.RunUntil(() => Has(Store, "802")));
		Press("802", "bg", Store);
		// The count starts at 1 once a goods is pressed, so seven presses must read 8, not 7.
		for (int i = 0; i < 7; i++) TestGame.Click(Store, "BtnAdd");
		Assert.Equal("8/99", TestGame.Find<UILabel>(Store, "SellCount", false).text); // each press counts: the slider set to 7/99 reads back as 7, not 6
		TestGame.Stop();
	}

	[Fact]
	public void Store_goods_dearer_than_the_diamonds_held_are_not_bought()
	{
		OpenFromCity("Store", Store);
		Assert.True(TestGame.RunUntil(() => Has(Store, "102")));
		Press("102", "bg", Store);
		TestGame.Click(Store, "BuyBtn");
		// The refusal is a message box, not a tip, so the test waits for MessageBoxView.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds. Recharge now?", Box());
		// Empty, together with the unchanged 500 diamonds, proves the refusal happens before any
		// request.
		Assert.Empty(Sent("/sgame/shop/buy"));
		Assert.Equal(500, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	[Fact]
	public void Store_refresh_costs_the_price_of_the_refreshes_done_and_shows_those_left()
	{
		OpenFromCity("Store", Store);
		Assert.True(TestGame.RunUntil(() => Has(Store, "102")));
		// The refresh button first asks for confirmation, and its prompt shows the refreshes left
		// and the price.
		PvpTests.Press(Store, "Content/refresh");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Refreshes left today: 5", PvpTests.Label("MessageBoxView", "tip")); // VipConfig 0: NormalStoreRefreshCount
		Assert.Equal("x10", PvpTests.Label("MessageBoxView", "Num")); // StoreConfig 1: spend, the first
		// Btn2 is the box's confirming button; only then is rush_shop sent.
		TestGame.Click("MessageBoxView", "Btn2");
		// 500 diamonds minus the 10 shown as the price gives 490.
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == 490));
		Assert.Single(Sent("/sgame/shop/rush_shop"));
		Assert.Equal(1, GameStoreModel.inst.NormalStoreData.alreadyRefreshCount);
		// After one refresh the model's spend moves from the 10 just paid to 20.
		Assert.Equal(20, GameStoreModel.inst.NormalStoreData.spend);
		TestGame.Stop();
	}

	[Fact]
	public void Legion_shop_lists_the_legion_s_goods_and_locks_the_slots_of_the_levels_above()
	{
		// The legion screen's Store button opens the same GameStoreView, on its JT tab.
		GuildTests.OpenGuild();
		TestGame.Click("SociatySystemView", "Store");
		// Waiting for ten joined names means every slot of the shop's count is built, locked ones
		// included.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(Store) && Goods("JT").Split(',').Length == 10)); // SociatyBaseConfig 1: shopCount
		Assert.Equal(2, SociatySystemModel.s_instance.SociatyLv);
		// Slots above the legion's level 2 hold their unlock text in the name label instead of
		// goods.
		Assert.Equal("EXP Potion,Silver Chest,Garb Thread,Stamina Potion,Potion Shard,Garb Thread,Unlocks at legion level 3.,Unlocks at legion level 4.,"
			+ "Unlocks at legion level 5.,Unlocks at legion level 6.", Goods("JT"));
		Assert.Equal("76", Text("501", "cost/val", Store)); // StoreGoodsConfig 501: 80 coins, -5% (tech 10000 at Lv.1: get_army_skill_mins 95)
		Assert.Equal(200, UserInfoModel.inst.CoinSociaty);
		Press("501", "bg", Store);
		TestGame.Click(Store, "BuyBtn");
		// The wait ends on the first change of the coins; the run after it lets any second change
		// land, so a double charge would show.
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.CoinSociaty != 200));
		TestGame.RunUntil(() => false, 30);
		// 200 - 76 = 124, so the coins were taken once, at the discounted price.
		Assert.Equal(124, UserInfoModel.inst.CoinSociaty);
		// Comparing the whole list checks the exact request text and that it was sent only once.
		Assert.Equal(new[] { "/sgame/shop_army/buy {goods_id: 501}" }, Sent("/sgame/shop_army/buy"));
		PvpTests.Press(Store, "Content/refresh"); // refreshed: shop_army/rush_shop's goods fill the slots again, each one square (CommonItem) of its goods
		TestGame.Click("MessageBoxView", "Btn2");
		// Both conditions are needed: the request alone does not mean the table has been rebuilt
		// with the new goods.
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/shop_army/rush_shop").Length == 1 && Goods("JT").Contains("Forging Ore"), 300));
		Assert.Equal("Great EXP Potion,EXP Potion,Awakening Stone,Silver Chest,Garb Thread,Forging Ore,Unlocks at legion level 3.,Unlocks at legion level 4.,"
			+ "Unlocks at legion level 5.,Unlocks at legion level 6.", Goods("JT"));
		// For each slot, the item names of its CommonItem squares are joined by "+". A slot with
		// two squares would show "a+b", and locked slots give empty strings, so each of the six
		// filled slots holds exactly one square.
		Assert.Equal("Great EXP Potion,EXP Potion,Awakening Stone,Silver Chest,Garb Thread,Forging Ore,,,,", string.Join(",", Table("JT").Cast<Transform>()
			.Select(c => string.Join("+", c.GetComponentsInChildren<CommonItem>(true).Select(i => ((CommonItemInfo)i.baseData).I_ItemCfg.name)))));
		TestGame.Stop();
	}

	/// <summary>The galaxy battle's countdown store, from the arena menu.</summary>
	static CountdownItem[] CountdownStore()
	{
		// Sets up the galaxy battle with its get_info reply before the arena menu is entered.
		PvpTests.Galaxy(PvpTests.Term(null, "sgame/astrogeddon/get_info"));
		PvpTests.Press("ArenaChooseView", "Content/Grid/2/icon");
		PvpTests.Press("GalaxyBattleView", "Content/GalaxyStore");
		CountdownItem[] items = null;
		// items is assigned inside the condition, so after the wait it holds the array from the
		// last poll. The check on the second item's click callback waits until the items are wired
		// to respond to clicks, not just built.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("CountdownStoreView")
			&& (items = BaseView.showViewDic["CountdownStoreView"].GetComponentsInChildren<CountdownItem>()).Length == 2
			&& items[1].GetComponent<FUIButton>().OnClickCallback != null, 300));
		return items;
	}

	[Fact]
	public void Countdown_store_lists_the_goods_on_sale()
	{
		CountdownItem[] items = CountdownStore();
		Assert.Equal("Garb Thread", items[0].transform.Find("nameLab").GetComponent<UILabel>().text);
		Assert.Equal("Stamina Potion", items[1].transform.Find("nameLab").GetComponent<UILabel>().text);
		// The store's goods come from one shop_honor_medal/get request.
		Assert.Single(Sent("/sgame/shop_honor_medal/get"));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["CountdownStoreView"], "Content/ItemPrefab", "item", "desc")); // the goods', their item squares' and the purchase panel's templates
		PvpTests.Shop("Galaxy Store", "Garb Thread", "GalaxyCoin");
		TestGame.Stop();
	}

	[Fact]
	public void Countdown_store_buys_one_and_refuses_goods_dearer_than_the_galaxy_coins_held()
	{
		CountdownItem[] items = CountdownStore();
		// The second goods costs more than the galaxy coins held.
		UICamera.Click(items[1].gameObject);
		TestGame.Click("CountdownStoreView", "BuyBtn");
		Assert.True(Tip("Not enough galaxy coins."));
		// No buy request is sent when the coins are too few.
		Assert.Empty(Sent("/sgame/shop_honor_medal/buy"));
		// The purchase panel is closed before the first goods is pressed.
		TestGame.Click("CountdownStoreView", "exitBtn");
		UICamera.Click(items[0].gameObject);
		TestGame.Click("CountdownStoreView", "BuyBtn");
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.GalaxyCoin) == 90, 300)); // 100 held (role/get_user), 10 the price
		// The extra run lets a second deduction or a diamond charge land before both values are
		// checked.
		TestGame.RunUntil(() => false, 60);
		Assert.Equal(new long[] { 90, 500 }, new[] { UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.GalaxyCoin), UserInfoModel.inst.RMB }); // taken once, no diamonds
		// The trailing comma stops a longer id such as 10 from matching.
		Assert.Contains("goods_id: 1,", Sent("/sgame/shop_honor_medal/buy").Single());
		Assert.Equal(2, BagModel.inst.GetItemBySid("2001").count);
		// The model counts the buy against the goods at index 0.
		Assert.Equal(1, CountdownStoreModel.instance.GetCountdownItemWithIndex(0).buyNum);
		TestGame.Stop();
	}

	[Fact]
	public void Recharge_lists_its_products_and_a_purchase_the_billing_does_not_pay_grants_nothing()
	{
		var asked = new System.Collections.Generic.List<string>();
		// Each billing call is recorded as its message plus its comma-joined arguments, and null
		// is returned as the answer. This lets the test see that "buy 3" was asked while no
		// payment goes through.
		PlatformSDK.PlatformService.AnswerOverride = (msg, args) => { asked.Add(msg + " " + string.Join(",", args)); return null; };
		try
		{
			// The month-card reply is replaced with "none" so that the card shows as not owned.
			OpenFromCity("ReCharge", "ReChargeView", ActivityTests.Replies("/sgame/month_card_port/get_month", "\"none\"")); // no month card owned: a bought one isn't offered again
			// Products are rows named by their ReChargeConfig id; the longer bound allows for the
			// extra replies the screen waits on.
			Assert.True(TestGame.RunUntil(() => Has("ReChargeView", "1") && Has("ReChargeView", "2") && Has("ReChargeView", "3"), 300));
			Assert.Equal("0.99", Text("1", "PriceLabel", "ReChargeView")); // ReChargeConfig 1: amount the price, rate the diamonds
			Assert.Equal("60 Diamonds", Text("1", "NameLabel", "ReChargeView"));
			Assert.Equal("4.99", Text("3", "PriceLabel", "ReChargeView"));
			Assert.Equal(("Month Card", "Gives", "100"), (Text("3", "tittleLabel", "ReChargeView"), Text("3", "giveValRoot/Label", "ReChargeView"), Text("3", "giveValRoot/giveVal", "ReChargeView"))); // ReChargeConfig 3 the month card (type 1): MonthCardConfig 3's name and daily diamonds
			Press("3", null, "ReChargeView");
			Assert.Contains("buy 3", asked);
			// After the unpaid purchase, the diamonds stay at 500 and no cash order is sent.
			TestGame.RunUntil(() => false, 60);
			Assert.Equal(500, UserInfoModel.inst.RMB);
			Assert.Empty(Sent("/sgame/cash/add_cash_order"));
			TestGame.Click("ReChargeView", "HealpBtn"); // the payment help: ReChargeHaple's row for this platform (Test)
			Assert.True(TestGame.Reads("If a paid recharge shows no diamonds wait a few minutes and log in again."));
			TestGame.Click("ReChargeView", "Pakage"); // the packs tab lists the pack on sale, none of its 5 bought
			GiftPakageItem pack = null;
			Assert.True(TestGame.RunUntil(() => (pack = BaseView.showViewDic["ReChargeView"].GetComponentInChildren<GiftPakageItem>()) != null, 120));
			Assert.Equal(("Starter Pack", "Bought 0/5"), (pack.UI_Name.text, pack.UI_LimitCount.text));
			Assert.False(BaseView.showViewDic["ReChargeView"].transform.Find("Content/GiftPakageItem").gameObject.activeSelf); // the packs' template
			SocialTests.AtRest("ReChargeView", "Item", "GetAwardView", "PakageInfoView", "CommonRuleWidget", "ShowAwardView", "ShowAwardView/Item", "PakageInfoView/CommonItem"); // and the help's template (a copy shows it), a bought pack's award popup's, the pack details' award square's
			// A pushed cash_buy_goods_ok message stands for the pack's payment; the awards popup
			// that follows is checked as a copy.
			TestGame.Server.Push("cash_buy_goods_ok", "\"1\"", "sendMsgCmd", "\"cash_buy_goods_ok\""); // the pack paid: its awards' popup, a copy
			Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["ReChargeView"].GetComponentInChildren<CommonGetAwardView>() != null));
			SocialTests.AtRest("ReChargeView", "ShowAwardView");
			TestGame.Click("ReChargeView", "VIPBtn"); // the privileges, paged from VIP 1 to the last, 18
			// NextBtn is pressed 17 times, vip 2 through 18, moving the page from VIP 1 to VIP 18.
			// Logged captures the log of that loop so that any exception fails the test.
			Assert.DoesNotContain("Exception", TestGame.Logged(() => { for (int vip = 2; vip <= 18; vip++) TestGame.Click("ReChargeView", "NextBtn"); }));
			Assert.Equal(("VIP18 perks", "VIP 18"), (PvpTests.Label("ReChargeView", "Content/VipContent/VipSpecial"), PvpTests.Label("ReChargeView", "Content/VipContent/Content/Label")));
			var gift = BaseView.showViewDic["ReChargeView"].transform.Find("Content/VipContent/vipGift/Scroll/Grid"); // VIP 18's gift lists its coins and potions
			Assert.True(TestGame.RunUntil(() => gift.GetComponentsInChildren<CommonItem>().Length == 2, 30));
		}
		finally { PlatformSDK.PlatformService.AnswerOverride = null; TestGame.Stop(); }
	}

	[Fact]
	public void First_charge_shows_its_rewards_and_leads_to_the_recharge_screen()
	{
		OpenFromCity("FirstCharge", "FirstChargeView");
		// Reward squares are found by path; the second wait allows for the rewards to load.
		Assert.True(TestGame.RunUntil(() => Has("FirstChargeView", "2001/1"), 120));
		Assert.Equal("X100", Text("2/4", "Count", "FirstChargeView"));
		Assert.Equal("X10", Text("2001/1", "Count", "FirstChargeView"));
		Assert.False(BaseView.showViewDic["FirstChargeView"].transform.Find("Content/RewardItem").gameObject.activeSelf); // the rewards' template
		TestGame.Click("FirstChargeView", "ChargeBtn");
		// Both conditions are checked: the charge button opens recharge and also closes the
		// first-charge screen.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ReChargeView") && !TestGame.Shown("FirstChargeView"), 300));
		TestGame.Stop();
	}

	[Fact]
	public void Vip_gift_guide_opens_from_the_main_city_with_its_row()
	{
		OpenFromCity("1", "VIPGiftGuideView");
		Assert.Equal("Reach VIP 1 to claim Arlen.", Text("tittle4", null, "VIPGiftGuideView"));
		Assert.Equal("A sword fighter with a VIP look.", Text("des2", null, "VIPGiftGuideView"));
		Assert.False(BaseView.showViewDic["VIPGiftGuideView"].transform.Find("Content/starPrefab").gameObject.activeSelf); // the stars' template (its copies in starRoot)
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["VIPGiftGuideView"], "CommonItem", "GetItemView")); // the award squares' template (its copies in RewardGrid), the award popup's (a copy shows a purchase's)
		TestGame.Stop();
	}

	/// <summary>A VIP 1 player (vip exp 10) holding <paramref name="rmb"/> diamonds: the city's VIP gift button shows, the guide opens on VIP 1 and Buy is pressed.</summary>
	static void BuyVipGift(string rmb)
	{
		// The role/get_user reply is given with its rmb field set to the argument and vip exp set
		// to 10. The vip check that follows confirms this makes a VIP 1 player.
		OpenFromCity("1", "VIPGiftGuideView", Replies("sgame/role/get_user",
			Changed("sgame/role/get_user", " 500,            % 5 rmb\n 0,              % 6 vip exp", " " + rmb + ", % 5 rmb\n 10, % 6 vip exp")));
		Assert.Equal(1, UserInfoModel.inst.vip);
		// The city's gift button must be active before the guide is used.
		Assert.True(TestGame.RunUntil(() => Under("VipGiftBag", null, "MainUIView").gameObject.activeSelf));
		Assert.Equal("VIP 1 Gift", Text("VipGiftBag", "font", "MainUIView"));
		// "old" and "now" show the two prices: 200 crossed out and 100 charged.
		Assert.Equal("200", Text("old", "val", "VIPGiftGuideView"));
		Assert.Equal("100", Text("now", "val", "VIPGiftGuideView"));
		// ChargeBtn is the guide's buy button; the callers check what it does with their diamonds.
		TestGame.Click("VIPGiftGuideView", "ChargeBtn");
	}

	[Fact]
	public void Vip_gift_bought_by_a_vip_1_player_costs_its_price_and_shows_its_awards()
	{
		BuyVipGift("500");
		// 500 - 100 = 400, the gift's "now" price.
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == 400));
		Assert.Contains("sid: 1", Sent("/sgame/vip/vip_buy").Single());
		// The popup must be a copy under the guide while the GetItemView template stays hidden.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["VIPGiftGuideView"].GetComponentInChildren<CommonGetAwardView>() != null) && !BaseView.showViewDic["VIPGiftGuideView"].transform.Find("GetItemView").gameObject.activeSelf); // the award popup: a copy, its template hidden
		TakeAwards("VIPGiftGuideView");
		// Closing the awards also closes the guide, and the gold award is applied by then.
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("VIPGiftGuideView") && UserInfoModel.inst.Gold == 20000));
		Assert.Equal(7, BagModel.inst.GetItemBySid("1001").count);
		TestGame.Stop();
	}

	[Fact]
	public void Vip_gift_dearer_than_the_diamonds_held_is_not_bought()
	{
		BuyVipGift("50");
		// The gift button's point stays off for a player who cannot afford the gift.
		Assert.False(Under("VipGiftBag", "point", "MainUIView").gameObject.activeSelf);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds.", Box()); // the VIP 1 player holds the gift's level, not its price
		Assert.Empty(Sent("/sgame/vip/vip_buy"));
		// The diamonds stay at the 50 the player was given.
		Assert.Equal(50, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	/// <summary>Closes the awards a claim shows with their OK.</summary>
	internal static void TakeAwards(string view = "ActivityView")
	{
		// Waits until the popup exists and its OK button has a click callback, so the click below
		// is not lost on a button that is not wired yet. The popup is searched under the given
		// view, ActivityView by default.
		CommonGetAwardView awards = null;
		Assert.True(TestGame.RunUntil(() => (awards = BaseView.showViewDic[view].GetComponentInChildren<CommonGetAwardView>()) != null
			&& awards.transform.Find("Content/ok").GetComponent<FUIButton>().OnClickCallback != null));
		UICamera.Click(awards.transform.Find("Content/ok").gameObject);
	}

	/// <summary>A tier list of the activity centre: the reached tier is claimed once, an unreached one jumps to <paramref name="view"/>.</summary>
	static void ClaimThenJump(int act, string met, string unmet, string view)
	{
		// A reached tier's "get/get" button claims it with one get_choose request carrying the
		// activity and tier ids.
		Press(met, "get/get");
		Assert.Contains("active_sid: " + act + ", sid: " + met, Sent("/sgame/active_port/get_choose").Single());
		TakeAwards();
		// After the claim, the tier shows "getted" and hides its button.
		Assert.True(TestGame.RunUntil(() => Under(met, "get/getted").gameObject.activeSelf && !Under(met, "get/get").gameObject.activeSelf));
		// An unreached tier's same button opens the target view instead of sending a request.
		Press(unmet, "get/get");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(view), 300));
		// Still one request, so the jump sends nothing.
		Assert.Single(Sent("/sgame/active_port/get_choose"));
	}

	[Fact]
	public void Total_top_up_claims_a_reached_tier_and_an_unreached_one_leads_to_recharge()
	{
		// OpenTab opens the activity centre on the activity with this id; tiers are rows named by
		// their amount.
		OpenTab("2201");
		Assert.Equal("Top up 100 diamonds", Text("100", "count"));
		// Progress reads 300 of the 100 needed, so the tier is reached.
		Assert.Equal("300/100", Plain(Text("100", "get/get/jindu")));
		Assert.Equal("Recharge", Text("1000", "get/get/Label"));
		Assert.False(Under("TotalCashView(Clone)", "itemBigPrefab").gameObject.activeSelf); // the tiers' template
		ClaimThenJump(2201, "100", "1000", "ReChargeView");
		TestGame.Stop();
	}

	[Fact]
	public void A_tier_with_a_choice_of_awards_names_and_lights_a_stone_among_them()
	{
		// Changed rewrites tier 100 of the actives reply: its flag goes from 0 to 1 and a stone is
		// added next to the rmb award, giving a choice of two.
		OpenTab("2201", Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{100,0,[{rmb,50}],\"\"}", "{100,1,[{rmb,50},{stone,\"7\",3201,1}],\"\"}")));
		Press("100", "get/get");
		SelectRewardItem[] tiles = null;
		// Claiming opens a picker with one SelectRewardItem per award, here two.
		Assert.True(TestGame.RunUntil(() => (tiles = BaseView.showViewDic["ActivityView"].GetComponentsInChildren<SelectRewardItem>()).Length == 2, 300));
		Assert.Equal("Rebirth Stone", tiles[1].transform.Find("name").GetComponent<UILabel>().text);
		UICamera.Click(tiles[1].gameObject); // picked: the glow of the stone's quality 4
		Assert.True(tiles[1].transform.Find("effect/purple").gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void A_force_card_among_a_tier_s_choice_of_awards_shows_its_card_tile()
	{
		// As above, but the added choice is a force card entry in place of the stone.
		OpenTab("2201", Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{100,0,[{rmb,50}],\"\"}", "{100,1,[{rmb,50},{force_card,\"3003\",\"c30\",2,1}],\"\"}")));
		Press("100", "get/get");
		SelectRewardItem[] tiles = null;
		Assert.True(TestGame.RunUntil(() => (tiles = BaseView.showViewDic["ActivityView"].GetComponentsInChildren<SelectRewardItem>()).Length == 2, 300));
		Assert.Equal("Storm Card", tiles[1].transform.Find("name").GetComponent<UILabel>().text);
		CommonCardInfo card = tiles[1].GetComponentInChildren<CommonItem>().baseData as CommonCardInfo; // the tile was made but left blank
		// ?. and ?? make a missing or non-card baseData fail the equality instead of throwing.
		Assert.Equal(("3003", 2), (card?.R_CardCfg.id, card?.R_StarNum ?? 0));
		TestGame.Stop();
	}

	[Fact]
	public void Total_spending_claims_a_reached_tier_and_an_unreached_one_leads_to_the_store()
	{
		OpenTab("2202");
		Assert.Equal("Spend 200 diamonds", Text("200", "count"));
		Assert.Equal("250/2000", Plain(Text("2000", "get/get/jindu")));
		Assert.Equal("Go", Text("2000", "get/get/Label"));
		Assert.False(Under("TotalConsumeView(Clone)", "itemBigPrefab").gameObject.activeSelf); // the tiers' template
		// An unreached spending tier jumps to the store rather than to recharge.
		ClaimThenJump(2202, "200", "2000", "GameStoreView");
		TestGame.Stop();
	}

	[Fact]
	public void Single_top_up_claims_a_tier_once_per_top_up_and_a_tier_not_topped_up_leads_to_recharge()
	{
		OpenTab("2203");
		Assert.Equal("Top up 60 diamonds at once", Text("1", "count"));
		// The tier can be claimed twice, and none of its claims are used yet.
		Assert.Equal("Claimed 0/2", Text("1", "get/get/jindu"));
		Assert.Equal("Claim", Text("1", "get/get/Label"));
		Assert.False(Under("OnceRechargeView(Clone)", "item").gameObject.activeSelf || Under("OnceRechargeView(Clone)", "itemBigPrefab").gameObject.activeSelf); // the tiers' templates
		Press("1", "get/get");
		Assert.Contains("active_sid: 2203, sid: 1", Sent("/sgame/active_port/get_choose").Single());
		TakeAwards();
		// One claim moves it to 1/2, and the button then turns into a recharge link.
		Assert.True(TestGame.RunUntil(() => Text("1", "get/get/jindu") == "Claimed 1/2"));
		Assert.Equal("Recharge", Text("1", "get/get/Label"));
		Press("2", "get/get");
		// Tier 2 has no top-up yet, so its press jumps to recharge without sending a claim.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ReChargeView"), 300));
		Assert.Single(Sent("/sgame/active_port/get_choose"));
		TestGame.Stop();
	}

	[Fact]
	public void Vip_exchange_buys_an_offer_of_the_player_s_vip_level_and_refuses_a_higher_one()
	{
		OpenTab("2204");
		Assert.Equal("VIP3 and above can buy", Text("2", "con"));
		Assert.Equal("2000", Text("1", "cost/val"));
		Assert.False(Under("VipchangeView(Clone)", "item").gameObject.activeSelf); // the offers' template
		// Offer 1 is within the player's VIP level; the exchange request carries num 1.
		Press("1", "buy");
		Assert.Contains("active_sid: 2204, sid: 1, num: 1", Sent("/sgame/active_port/exchange").Single());
		// Gold drops from the offer's 2000 cost, leaving 8000.
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.Gold == 8000));
		TakeAwards();
		// The bought offer shows its "hasBuy" mark.
		Assert.True(TestGame.RunUntil(() => Under("1", "hasBuy").gameObject.activeSelf));
		Press("2", "buy");
		// Offer 2 needs VIP 3, so only a tip appears and no second request is sent.
		Assert.True(Tip("Your VIP level is too low."));
		Assert.Single(Sent("/sgame/active_port/exchange"));
		TestGame.Stop();
	}

	[Fact]
	public void Month_card_claims_today_s_diamonds_once_and_a_card_not_bought_leads_to_recharge()
	{
		// The daily-award reply adds a hero the player does not own, so claiming credits a new
		// role.
		OpenTab("1004", Replies("/sgame/month_card_port/get_daily_award", "[{rmb,100},{hero,\"106\",0,1}]")); // and Fenna (not held)
		Assert.Equal("Claim", Text("101", "get/Label"));
		Assert.Equal("980", Text("102", "award/val"));
		Assert.False(Under("MonthCardView(Clone)", "awardItem").gameObject.activeSelf); // the awards' template
		// The whole claim runs inside Logged, so any exception in the popup or the crediting fails
		// the test.
		Assert.DoesNotContain("Exception", TestGame.Logged(() =>
		{
			Press("101", "get");
			Assert.Equal("Aquila.Fenna", LotteryTests.TapShowcase(2)); // the award popup's showcase goes on by a tap
			TakeAwards();
			Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("106") != null, 300)); // credited as the popup closes
		}));
		// The claimed card is sent as item "101".
		Assert.Contains("item: \"101\"", Sent("/sgame/month_card_port/get_daily_award").Single());
		Assert.True(TestGame.RunUntil(() => Text("101", "get/Label") == "Claimed"));
		Press("101", "get");
		// A second claim on the same day is refused by a tip, with no request.
		Assert.True(Tip("Claimed today. Come back tomorrow."));
		Assert.Single(Sent("/sgame/month_card_port/get_daily_award"));
		Press("102", "get");
		// Card 102 is not owned, so its button leads to recharge.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ReChargeView"), 300));
		TestGame.Stop();
	}

	[Fact]
	public void Group_buy_pays_the_discounted_price_and_refuses_beyond_the_buys_allowed()
	{
		const string V = "GroupBuyView";
		OpenFromCity("GroupBuy", V);
		// The first group_buy request fetches the event; the price label reading x240 shows it has
		// loaded.
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/group_buy").Length == 1 && Text("NewWidget", "MoneyValue", V) == "x240"));
		Assert.Equal("Buys left: 2/2", Text("BuyNumberLabel", null, V));
		SocialTests.AtRest(V, "Detail"); // the detail page's template
		// Only active children whose names start with ZhePrefab are counted, so the hidden
		// template is left out.
		Assert.Equal(2, Under("WidgetRoot", "Detail(Clone)/DownWidget/ZheNode", V).Cast<Transform>().Count(z => z.name.StartsWith("ZhePrefab") && z.gameObject.activeSelf)); // the two discount stages, not their template
		// Each buy needs the buy button and then the confirming yes button.
		for (int i = 0; i < 2; i++)
		{
			Press("BuyButtonSprite", null, V);
			Press("YesButtonSprite", null, V);
		}
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.Gold == 50000));
		// Two buys at the shown 240 would leave 20, but the diamonds read 260. This is the
		// discounted price the test name refers to.
		Assert.Equal(260, UserInfoModel.inst.RMB);
		// Substring takes the 7 characters from "type", such as "type: 2". The fetch is type 2 and
		// each buy is type 1; a request without "type" would throw.
		Assert.Equal(new[] { "type: 2", "type: 1", "type: 1" }, Sent("/sgame/active_port/group_buy").Select(q => q.Substring(q.IndexOf("type"), 7)));
		Assert.Equal("Buys left: 0/2", Text("BuyNumberLabel", null, V));
		Assert.True(Tip("Bought! The price falls as the server reaches 100 buys."));
		Press("BuyButtonSprite", null, V);
		Assert.True(Tip("No buys left."));
		// The third press is refused locally, so the count stays at three.
		Assert.Equal(3, Sent("/sgame/active_port/group_buy").Length);
		TestGame.Stop();
	}

	[Fact]
	public void Group_buy_shows_no_details_once_its_only_event_has_ended()
	{
		const string V = "GroupBuyView";
		OpenFromCity("GroupBuy", V);
		Assert.True(TestGame.RunUntil(() => Text("NewWidget", "MoneyValue", V) == "x240"));
		// the event pushed again, ended (a week from 1764000000): twice, the second with the grid already empty
		string ended = "[{{2205,\"\",\"act_group\",25,\"active_group_buy\",\"Group Buy\",{1764000000,604800,0,0},\"\"},{{[{role_money,20000}],300,2,\"Gold Pack\",\"\",[{0,1000}],\"Role/101\"},{0,60,0}}}]";
		// The ended event is pushed twice, with a short run after each, so the second push finds
		// the grid already empty.
		for (int i = 0; i < 2; i++)
		{
			TestGame.Server.Push("send_active", ended);
			TestGame.RunUntil(() => false, 10);
		}
		// No active child under WidgetRoot means the details are gone.
		Assert.Empty(Under("WidgetRoot", null, V).Cast<Transform>().Where(c => c.gameObject.activeSelf));
		TestGame.Stop();
	}

	[Fact]
	public void Group_buy_keeps_its_event_highlighted_when_the_event_is_pushed_again()
	{
		const string V = "GroupBuyView";
		OpenFromCity("GroupBuy", V);
		Assert.True(TestGame.RunUntil(() => Text("NewWidget", "MoneyValue", V) == "x240"));
		// The event's single active menu item before the push, kept to compare by reference.
		Transform grid = BaseView.showViewDic[V].transform.Find("Content/act/menu/Scroll/Grid"), first = grid.Cast<Transform>().Single(c => c.gameObject.activeSelf);
		// the event pushed again, still open: its rebuilt menu item is the selected one
		TestGame.Server.Push("send_active", "[{{2205,\"\",\"act_group\",25,\"active_group_buy\",\"Group Buy\",{1765500000,604800,0,0},\"\"},{{[{role_money,20000}],300,2,\"Gold Pack\",\"\",[{0,1000}],\"Role/101\"},{0,60,0}}}]");
		// ReferenceEquals proves the item was rebuilt, not just kept. The pattern binds the single
		// active item so that its name and its "Content/Select" mark can be checked.
		Assert.True(TestGame.RunUntil(() => grid.Cast<Transform>().Single(c => c.gameObject.activeSelf) is Transform item && !ReferenceEquals(item, first)
			&& item.name == "2205" && item.Find("Content/Select").gameObject.activeSelf, 60));
		TestGame.Stop();
	}

	[Fact]
	public void Happy_buy_opens_on_its_first_pack_before_that_pack_starts()
	{
		// the Lucky Pack starts 200000 s into the event (the stand-in's now is 100000 s in), the Gold Pack after it
		const string V = "HappyBuyView";
		// Changed edits the pack's timing fields in the actives reply before the view opens.
		OpenFromCity("HappyBuy", V, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "100,10,0,604800", "100,10,200000,604800")));
		Assert.True(TestGame.RunUntil(() => Text("Name", null, V) == "Lucky Pack"));
		// The view asks for gift 1, the first pack, even though it has not started.
		Assert.Contains("gift_id: 1", Sent("/sgame/active_port/active_happy_buy_get_info").Single());
		TestGame.Stop();
	}

	[Fact]
	public void Happy_buy_puts_diamonds_into_the_pack_once()
	{
		const string V = "HappyBuyView";
		OpenFromCity("HappyBuy", V);
		// The tip shows the diamonds put in so far, out of the pack's total.
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label(V, "Content/Buying/Tips") == "300/1000 put in (10 shares)"));
		SocialTests.AtRest(V, "CommonItem", "Award"); // the award square's and the pack's templates (their copies are shown)
		Assert.Equal("Lucky Pack", Text("Name", null, V));
		Assert.Equal(("10 shares", "[5f330d]500 diamonds in all[-]"), (Text("Part", null, V), Text("Progress", null, V))); // the next round: 10 shares of 50
		// BuyBtn opens the share box, Max fills it to 100, and Btn2 confirms.
		Press("BuyBtn", null, V);
		Press("Max", null, V);
		Assert.Equal("100/100", Text("Percent", null, V));
		Press("Btn2", null, V);
		Assert.Contains("active_sid: 2206, gift_id: 1, rmb: 100", Sent("/sgame/active_port/active_happy_buy_gift_buy").Single());
		// 500 - 100 = 400 diamonds left.
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == 400));
		// The pack's total goes from 300 to 400.
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label(V, "Content/Buying/Tips") == "400/1000 put in (10 shares)"));
		Assert.True(Tip("Diamonds put in!"));
		Press("BuyBtn", null, V);
		// A second put-in is refused by a tip, and no second request is sent.
		Assert.True(Tip("You have put diamonds in this pack already."));
		Assert.Single(Sent("/sgame/active_port/active_happy_buy_gift_buy"));
		TestGame.Click(V, "Shop"); // the coin shop opened and closed: the coins a push brings still show
		HappyBuyShopView shop = null;
		Assert.True(TestGame.RunUntil(() => (shop = BaseView.showViewDic[V].GetComponentInChildren<HappyBuyShopView>()) != null && shop.GetComponentInChildren<CommonUserTittle>() != null));
		Assert.Single(shop.GetComponentsInChildren<CommonUserTittle>()); // one title bar (a copy of the screen's title template)
		SocialTests.AtRest(V, "Shop", "Box"); // the shop's and the bought pack's box's templates (a copy shown)
		Assert.Empty(TestGame.ShownOf(shop, "Content/ShopView/Item", "Box")); // the goods' and the buy box's templates
		TestGame.Press(shop.GetComponentsInChildren<FUIButton>().First(b => b.name == "bg")); // a row's goods: its buy box, a copy
		Assert.True(TestGame.RunUntil(() => shop.GetComponentInChildren<HappyBuyShopBoxItem>() != null));
		Assert.Empty(TestGame.ShownOf(shop, "Box"));
		TestGame.Press(shop.UI_Close);
		// Unity's == reports a destroyed object as null, so this waits until closing destroys the
		// shop.
		Assert.True(TestGame.RunUntil(() => shop == null));
		// A pushed coin count must reach the view even after the shop was opened and closed.
		TestGame.Server.Push("send_active_happy_buy", "15");
		Assert.True(TestGame.RunUntil(() => Text("CoinNum", null, V) == ": 15"));
		TestGame.Click(V, "Help");
		SocialTests.AtRest(V, "Help"); // the rules' template (a copy shows them)
		TestGame.Stop();
	}

	[Fact]
	public void Happy_buys_minus_button_steps_the_share_down_by_one()
	{
		const string V = "HappyBuyView";
		OpenFromCity("HappyBuy", V);
		Press("BuyBtn", null, V);
		HappyBuyBoxItem box = null;
		Assert.True(TestGame.RunUntil(() => (box = BaseView.showViewDic[V].GetComponentInChildren<HappyBuyBoxItem>()) != null && box.UI_Btn1.OnClickCallback != null, 60));
		// Setting the slider value directly stands in for a drag; its label follows it.
		box.UI_Slider.value = 0.6f; // the slider dragged to 60 of the 100 diamonds
		Assert.Equal("60/100", box.UI_Percent.text);
		TestGame.Press(box.UI_Sub); // 59/100 sets the slider to 0.59, and 100 x 0.59 is 58.999996 in floats
		Assert.Equal("59/100", box.UI_Percent.text);
		TestGame.Stop();
	}

	[Fact]
	public void Daily_top_up_claims_the_day_topped_up_and_a_later_day_waits_for_its_top_up()
	{
		OpenTab("2207");
		Assert.Equal("Day 1", Text("DayTilteLab"));
		Press("GiveBtn");
		Assert.Contains("active_sid: 2207, sid: 1", Sent("/sgame/active_port/get_choose").Single());
		Assert.True(TestGame.RunUntil(() => Text("GiveBtn", "Label") == "Claimed"));
		// The Day 2 entry is clicked through the parent of its label.
		UICamera.Click(Under("Slider").GetComponentsInChildren<UILabel>().First(l => l.text == "Day 2").transform.parent.gameObject);
		Assert.True(TestGame.RunUntil(() => Text("DayTilteLab") == "Day 2"));
		Assert.Equal("Day 2: top up 60 diamonds", Text("NeedRmb", "HintLab"));
		// With no top-up on day 2, the claim button is disabled.
		Assert.False(Under("GiveBtn").GetComponent<FUIButton>().isEnabled);
		Press("GiveBtn");
		// The disabled press sends nothing, leaving the single day-1 claim.
		Assert.Single(Sent("/sgame/active_port/get_choose"));
		TestGame.Stop();
	}

	[Fact]
	public void Repeated_top_up_claims_a_tier_once_per_time_reached_and_an_unreached_one_leads_to_recharge()
	{
		OpenTab("2208");
		// The tier has been claimed once out of three times reached.
		Assert.Equal("Claimed 1/3", Text("100", "get/get/jindu"));
		Assert.Equal("Every 100 diamonds topped up (done 2 times, 50 toward the next; 100 a time)", Plain(Text("100", "count")));
		Press("100", "get/get");
		Assert.Contains("active_sid: 2208, sid: 100", Sent("/sgame/active_port/get_choose").Single());
		TakeAwards();
		// The second claim leaves 2/3, and the button turns into a recharge link.
		Assert.True(TestGame.RunUntil(() => Text("100", "get/get/jindu") == "Claimed 2/3"));
		Assert.Equal("Recharge", Text("100", "get/get/Label"));
		Press("500", "get/get");
		// Tier 500 is not reached, so it jumps to recharge with no claim sent.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ReChargeView"), 300));
		Assert.Single(Sent("/sgame/active_port/get_choose"));
		TestGame.Stop();
	}
}
