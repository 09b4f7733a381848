using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Heroes: the equipment cards of a level-10 hero, from its hero screen.</summary>
public class CardTests
{
	const string View = "RoleEquipCardView";

	/// <summary>Arlen's card home from his hero screen; Arlen and Brisa are level 10, the player 11.</summary>
	static void OpenCards(string replies = null)
	{
		HeroTests.OpenHero("Arlen", PvpTests.Player(5500, replies ?? HeroTests.Player("", "\"101\",10,5500", "\"102\",10,5500")));
		TestGame.Click("HeroRoleView", "RoleEquipCard");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(View) && BaseView.showViewDic[View].GetComponentsInChildren<RoleEquipCard.BottomBtnsView>(true).SingleOrDefault()?.UI_Lottery != null, 300));
	}

	static HomeCardItemView[] Slots() => BaseView.showViewDic[View].GetComponentsInChildren<HomeCardItemView>(true);

	static HomeView Home() => BaseView.showViewDic[View].GetComponentsInChildren<HomeView>(true).Single();

	/// <summary>Presses a button of the card detail popup, named as expected.</summary>
	static void Detail(int button, string name)
	{
		RoleEquipCard.CardDetailView detail = null;
		Assert.True(TestGame.RunUntil(() => (detail = BaseView.showViewDic[View].GetComponentsInChildren<RoleEquipCard.CardDetailView>(true).SingleOrDefault())?.UI_Btns[button].OnClickCallback != null, 120));
		Assert.Equal(name, detail.UI_Btns[button].UI_Label.text);
		UICamera.Click(detail.UI_Btns[button].gameObject);
	}

	[Fact]
	public void The_card_home_shows_a_heros_equipped_card_and_the_slots_its_level_has_not_opened()
	{
		OpenCards();
		Assert.Equal("Flame Card", GuildTests.Label(Slots()[0], "Enabled/Name").text);
		Assert.Equal("2", GuildTests.Label(Slots()[0], "Enabled/Lv").text);
		Assert.Equal("Opens at hero Lv. 20, 1 stars ", GuildTests.Label(Slots()[1], "Disabled/Label").text);
		Assert.Equal("440", TestGame.Find<FUILabel>(View, "FightValue").text);
		Transform cards = BaseView.showViewDic[View].transform; // the pages' templates, beside the home's copy
		Assert.Empty(TestGame.ShownOf(cards, "HomeView", "MyBagView", "BagView", "RecycleView", "BottomBtnsView"));
		TestGame.Stop();
	}

	/// <summary>The card bag from Brisa's first slot, open at level 10: reached with the home's next-hero arrow.</summary>
	static FUIButton[] BrisasBag(string goods = "")
	{
		OpenCards(HeroTests.Player(goods, "\"101\",10,5500", "\"102\",10,5500"));
		TestGame.Click(View, "Nexts");
		Assert.True(TestGame.RunUntil(() => GuildTests.Label(Home(), "Name").text.Contains("Brisa"), 60));
		UICamera.Click(Slots()[0].gameObject);
		FUIButton[] bag = null;
		Assert.True(TestGame.RunUntil(() => (bag = BaseView.showViewDic[View].GetComponentsInChildren<MyBagView>(true).SelectMany(v => v.transform.Find("Content/CardBag/CardView").GetComponentsInChildren<FUIButton>(true)).ToArray()).Length == 4, 120));
		return bag;
	}

	/// <summary>A button of the detail popup of Arlen's equipped Flame Card (Lv. 2, two stars), pressed on his card home.</summary>
	static void FilledSlot(int button, string name, string replies = null)
	{
		OpenCards(replies);
		UICamera.Click(Slots()[0].gameObject);
		Assert.DoesNotContain("has no receiver", TestGame.Logged(() => Detail(button, name))); // its skill label re-anchored
	}

	/// <summary>Replace: the card bag beside the slot's card, Arlen's Flame Cards first and Brisa's Frost Card last.</summary>
	static MyBagView Replace(string replies = null)
	{
		FilledSlot(0, "Replace", replies);
		MyBagView bag = null;
		Assert.True(TestGame.RunUntil(() => (bag = BaseView.showViewDic[View].GetComponentsInChildren<MyBagView>(true).SingleOrDefault())?
			.transform.Find("Content/CardBag/CardView").childCount == 4, 120));
		Assert.Equal("2", GuildTests.Label(bag, "Content/CardShow/Card/Enabled/Lv").text);
		return bag;
	}

	static FUIButton BagCard(MyBagView bag, int i) => bag.transform.Find("Content/CardBag/CardView").GetChild(i).GetComponent<FUIButton>();

	/// <summary>Closes the card bag or upgrade screen back to the card home, once its slots take a press.</summary>
	static void Home(Transform close)
	{
		UICamera.Click(close.gameObject);
		Assert.True(TestGame.RunUntil(() => Slots().Length == 5 && Slots().All(s => s.GetComponent<UIEventListener>()?.onClick != null), 120));
	}

	[Fact]
	public void Replace_from_a_filled_slot_equips_a_card_from_the_bag_and_puts_the_old_one_back()
	{
		MyBagView bag = Replace();
		UICamera.Click(BagCard(bag, 0).gameObject);
		Detail(0, "Replace");
		Assert.True(TestGame.RunUntil(() => RoleEquipCardModel.Inst.RoleCardDic["101"][0].Uid == "c1", 120));
		Assert.Equal("/sgame/force_card_port/add {hero_id: 101, card_id: \"c1\", slot: 1}", TestGame.Server.Requests.Last(q => q.Contains("force_card_port/add")));
		Assert.Contains(RoleEquipCardModel.Inst.CardList, c => c.Uid == "c9");
		Home(bag.transform.Find("Content/close"));
		Assert.Equal("1", GuildTests.Label(Slots()[0], "Enabled/Lv").text);
		Assert.Equal("160", TestGame.Find<FUILabel>(View, "FightValue").text); // 100 + ATK 20 x2 + HP 100 x0.2 at Lv. 1
		TestGame.Stop();
	}

	[Fact]
	public void Another_heros_card_does_not_replace_a_slots_card()
	{
		string replies = HeroTests.Player("", "\"101\",10,5500", "\"102\",10,5500");
		TestGame.Reply(replies, "/sgame/force_card_port/add", "hero_card_not_matching");
		MyBagView bag = Replace(replies);
		UICamera.Click(BagCard(bag, 3).gameObject); // Brisa's Frost Card
		Detail(0, "Replace");
		Assert.True(ActivityTests.Tip("This card is for other heroes."));
		Assert.Equal("c9", RoleEquipCardModel.Inst.RoleCardDic["101"][0].Uid);
		Assert.Equal("2", GuildTests.Label(bag, "Content/CardShow/Card/Enabled/Lv").text);
		TestGame.Stop();
	}

	[Fact]
	public void Unloading_a_slots_card_empties_the_slot()
	{
		MyBagView bag = Replace();
		UICamera.Click(bag.transform.Find("Content/state").gameObject);
		Assert.True(TestGame.RunUntil(() => RoleEquipCardModel.Inst.RoleCardDic["101"][0] == null, 120));
		Assert.Equal("/sgame/force_card_port/move {hero_id: \"101\", slot: 1}", TestGame.Server.Requests.Last(q => q.Contains("force_card_port/move")));
		Assert.Equal(5, RoleEquipCardModel.Inst.CardList.Count);
		Home(bag.transform.Find("Content/close"));
		Assert.True(Slots()[0].transform.Find("Disabled/AddBtn").gameObject.activeSelf);
		Assert.Equal("0", TestGame.Find<FUILabel>(View, "FightValue").text);
		TestGame.Stop();
	}

	[Fact]
	public void Upgrade_from_a_filled_slot_raises_the_equipped_cards_level()
	{
		FilledSlot(1, "Upgrade", HeroTests.Player("{\"3911\",2}", "\"101\",10,5500", "\"102\",10,5500"));
		Transform strong = StrongStar();
		UICamera.Click(strong.Find("Content/StrongBag/ItemInfo/ScrollView/Grid").GetChild(0).gameObject);
		Assert.True(TestGame.RunUntil(() => Strong("Result/Lv") == "Lv.3/5", 120));
		Assert.Equal("/sgame/force_card_port/add_exp {card_id: \"c9\", consume: \"3911,1\"}", TestGame.Server.Requests.Last(q => q.Contains("add_exp")));
		Home(strong.Find("Content/close"));
		Assert.Equal("3", GuildTests.Label(Slots()[0], "Enabled/Lv").text);
		TestGame.Stop();
	}

	/// <summary>The card summon from the card home, once its buttons are set up.</summary>
	static Transform Lottery(string replies = null)
	{
		OpenCards(replies);
		TestGame.Click(View, "Lottery");
		Transform lottery = null;
		Assert.True(TestGame.RunUntil(() => (lottery = BaseView.showViewDic[View].GetComponentsInChildren<RoleEquipCard.CardLotteryView>(true).SingleOrDefault()?.transform)?
			.Find("Content/one").GetComponent<FUIButton>().OnClickCallback != null, 120));
		return lottery;
	}

	[Fact]
	public void The_card_summon_from_the_card_home_shows_its_rules_draws_a_free_card_then_ten_for_the_tickets_held()
	{
		// 3 Card Summon Tickets (3893) and 2000 diamonds.
		string replies = HeroTests.Player("{3893,3}", "\"101\",10,5500", "\"102\",10,5500"), user = Path.Combine(replies, "sgame/role/get_user.txt");
		File.WriteAllText(user, File.ReadAllText(user).Replace(" 500,            % 5", " 2000,           % 5"));
		var lottery = Lottery(replies);
		Assert.False(lottery.Find("AwardOtherShow").gameObject.activeSelf); // the draw's awards page, shown by a draw
		UICamera.Click(lottery.Find("Content/lookAward").gameObject);
		UICamera.Click(lottery.Find("Content/awardShow/explainBtn").gameObject);
		Assert.StartsWith("Card Summon draws equipment cards", lottery.Find("Content/awardShow/explain").GetComponent<UILabel>().text);
		UICamera.Click(lottery.Find("Content/awardShow/exit").gameObject);
		UICamera.Click(lottery.Find("Content/one").gameObject);
		Assert.True(TestGame.RunUntil(() => RoleEquipCardModel.Inst.CardList.Any(c => c.Uid == "c30" && c.Sid == "3003"), 120));
		Assert.Equal("/sgame/lucky_draw/execute {id: 3, choose: 1}", TestGame.Server.Requests.Last(q => q.Contains("lucky_draw/execute")));
		Assert.Equal(0, RoleEquipCardModel.Inst.m_DiamondFreeCount);
		Assert.True(TestGame.RunUntil(() => !TestGame.NetMask() && lottery.Find("AwardOtherShow").gameObject.activeSelf, 30 * 10));
		Assert.EndsWith("Storm Card[-]", GuildTests.Label(lottery.Find("AwardOtherShow/LotteryRewardContent/RewardItemContainer").GetChild(0), "name").text);
		Assert.Empty(TestGame.ShownOf(lottery, "AwardOtherShow/LotteryRewardContent/RewardItem")); // the award row's template: the code shows its copies
		TestGame.Press(lottery.Find("AwardOtherShow/LotteryRewardContent/BackBtn").GetComponent<FUIButton>());
		Assert.False(lottery.Find("AwardOtherShow").gameObject.activeSelf);
		// Ten draws (LotteryConfig 120000: 10 tickets) take the 3 tickets and 200 diamonds for each of the 7 short.
		Assert.Equal("2000", lottery.Find("Content/ten/consume").GetComponent<UILabel>().text); // the ten button's price: 10 x 200 with no ticket, as charged
		UICamera.Click(lottery.Find("Content/ten").gameObject);
		LotteryBuyHintWidget hint = null;
		Assert.True(TestGame.RunUntil(() => (hint = BaseView.showViewDic[View].GetComponentsInChildren<LotteryBuyHintWidget>(true).SingleOrDefault()) != null, 120));
		Assert.Equal("1400", hint.transform.Find("Content/Cost/Num").GetComponent<UILabel>().text);
		UICamera.Click(hint.transform.Find("Content/BuyBtn").gameObject);
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("3893") == null && UserInfoModel.inst.RMB == 600, 30 * 10));
		Assert.Equal("/sgame/lucky_draw/execute {id: 3, choose: 2}", TestGame.Server.Requests.Last(q => q.Contains("lucky_draw/execute")));
		Assert.Equal("2000", lottery.Find("AwardOtherShow/LotteryRewardContent/AgainCost/CostLabel").GetComponent<UILabel>().text);
		TestGame.Press(lottery.Find("AwardOtherShow/LotteryRewardContent/BackBtn").GetComponent<FUIButton>());
		RaisedTwice(lottery.Find("Content/close"), "c30");
		TestGame.Stop();
	}

	[Fact]
	public void With_more_tickets_than_ten_draws_take_the_ten_draw_asks_for_no_diamonds()
	{
		var lottery = Lottery(HeroTests.Player("{3893,12}", "\"101\",10,5500", "\"102\",10,5500")); // 12 tickets, 10 a ten-draw
		UICamera.Click(lottery.Find("Content/ten").gameObject);
		LotteryBuyHintWidget hint = null;
		Assert.True(TestGame.RunUntil(() => (hint = BaseView.showViewDic[View].GetComponentsInChildren<LotteryBuyHintWidget>(true).SingleOrDefault()) != null, 120));
		Assert.Equal("0", hint.transform.Find("Content/Cost/Num").GetComponent<UILabel>().text);
		TestGame.Stop();
	}

	[Fact]
	public void A_ten_card_summon_that_draws_no_card_shows_its_awards()
	{
		string replies = HeroTests.Player("{3893,10}", "\"101\",10,5500", "\"102\",10,5500");
		TestGame.Reply(replies, "/sgame/lucky_draw/execute.id=3", "{[{prop,15001,2}],[]}"); // props only, no card
		var lottery = Lottery(replies);
		UICamera.Click(lottery.Find("Content/ten").gameObject);
		LotteryBuyHintWidget hint = null;
		Assert.True(TestGame.RunUntil(() => (hint = BaseView.showViewDic[View].GetComponentsInChildren<LotteryBuyHintWidget>(true).SingleOrDefault()) != null, 120));
		UICamera.Click(hint.transform.Find("Content/BuyBtn").gameObject);
		Assert.True(TestGame.RunUntil(() => !TestGame.NetMask() && lottery.Find("AwardOtherShow").gameObject.activeSelf, 30 * 10));
		TestGame.Stop();
	}

	/// <summary>Back on the card home by <paramref name="close"/>, the Storm Card <paramref name="uid"/> of Brisa's bag raised a star
	/// (the reply's id: uid+1), then pressed again at its top star (2): the server refuses it, and nothing changes.</summary>
	static void RaisedTwice(Transform close, string uid)
	{
		Home(close);
		TestGame.Click(View, "Nexts");
		Assert.True(TestGame.RunUntil(() => GuildTests.Label(Home(), "Name").text.Contains("Brisa"), 60));
		UICamera.Click(Slots()[0].gameObject);
		FUIButton storm = null;
		Assert.True(TestGame.RunUntil(() => (storm = BaseView.showViewDic[View].GetComponentsInChildren<MyBagView>(true).SelectMany(v => v.transform.Find("Content/CardBag/CardView").GetComponentsInChildren<FUIButton>(true))
			.FirstOrDefault(b => GuildTests.Label(b, "Enabled/Name").text == "Storm Card")) != null, 120));
		Transform strong = StarTab(storm.gameObject);
		TestGame.Press(strong.Find("Content/StarBag/Consume/Btn").GetComponent<FUIButton>());
		Assert.True(TestGame.RunUntil(() => RoleEquipCardModel.Inst.CardList.Any(c => c.Uid == uid + "+1" && c.Star == 2), 120));
		StarUpRefused(strong, uid + "+1");
	}

	[Fact]
	public void The_card_summons_log_lists_the_players_draws()
	{
		UICamera.Click(Lottery().Find("Content/lotteryDetails").gameObject);
		LotteryLogWidget log = null;
		Assert.True(TestGame.RunUntil(() => (log = BaseView.showViewDic[View].GetComponentsInChildren<LotteryLogWidget>(true).SingleOrDefault()) != null
			&& log.transform.Find("Container/Root/Container/Scroll View").childCount == 1, 120));
		Assert.Equal("/sgame/lucky_draw/get_log_info {type: 2}", TestGame.Server.Requests.Last(q => q.Contains("get_log_info")));
		Assert.Equal("Draw log", GuildTests.Label(log, "Container/Title_BG/Label").text);
		Assert.Equal("Kira drew Card EXP Scroll x1", GuildTests.Label(log.transform.Find("Container/Root/Container/Scroll View").GetChild(0), "info").text);
		TestGame.Stop();
	}

	[Fact]
	public void A_card_from_the_bag_is_equipped_in_the_next_heros_open_slot()
	{
		FUIButton[] bag = BrisasBag();
		Assert.Equal("Frost Card", GuildTests.Label(bag[0], "Enabled/Name").text); // Brisa's own card first, then by quality
		UICamera.Click(bag[0].gameObject);
		Detail(0, "Equip");
		Assert.True(TestGame.RunUntil(() => RoleEquipCardModel.Inst.RoleCardDic["102"][0]?.Uid == "c2", 120));
		Assert.Equal("/sgame/force_card_port/add {hero_id: 102, card_id: \"c2\", slot: 1}", TestGame.Server.Requests.Last(q => q.Contains("force_card_port/add")));
		Assert.Equal(3, RoleEquipCardModel.Inst.CardList.Count);
		Assert.Equal("Frost Card", GuildTests.Label(BaseView.showViewDic[View].GetComponentsInChildren<MyBagView>(true).Single(), "Content/CardShow/Card/Enabled/Name").text);
		TestGame.Stop();
	}

	/// <summary>The upgrade screen of a card in Brisa's bag, from its detail popup, on its level tab with the EXP scroll.</summary>
	static Transform Strong(int card, string goods = "")
	{
		UICamera.Click(BrisasBag(goods)[card].gameObject);
		Detail(1, "Upgrade");
		return StrongStar();
	}

	/// <summary>The upgrade screen once its level tab lists the EXP scroll.</summary>
	static Transform StrongStar()
	{
		Transform strong = null;
		Assert.True(TestGame.RunUntil(() => (strong = BaseView.showViewDic[View].GetComponentsInChildren<RoleEquipCard.StrongStarView>(true).SingleOrDefault()?.transform)?
			.Find("Content/StrongBag/ItemInfo/ScrollView/Grid").childCount == 1, 120));
		return strong;
	}

	/// <summary>The EXP scroll's button on the first Flame Card's upgrade screen.</summary>
	static FUIButton Upgrade(string goods)
	{
		FUIButton scroll = Strong(1, goods).Find("Content/StrongBag/ItemInfo/ScrollView/Grid").GetChild(0).GetComponent<FUIButton>();
		Assert.Equal("EXP+150", GuildTests.Label(scroll, "desc").text);
		return scroll;
	}

	static string Strong(string path) => GuildTests.Label(BaseView.showViewDic[View].GetComponentsInChildren<RoleEquipCard.StrongStarView>(true).Single(), "Content/StrongBag/" + path).text;

	[Fact]
	public void An_EXP_scroll_raises_a_cards_level()
	{
		FUIButton scroll = Upgrade("{\"3911\",2}");
		Assert.Equal("Lv.1/5", Strong("Result/Lv"));
		Assert.Equal("2", GuildTests.Label(scroll, "ItemCount").text);
		UICamera.Click(scroll.gameObject);
		Assert.True(TestGame.RunUntil(() => Strong("Result/Lv") == "Lv.2/5", 120));
		Assert.Equal("/sgame/force_card_port/add_exp {card_id: \"c1\", consume: \"3911,1\"}", TestGame.Server.Requests.Last(q => q.Contains("add_exp")));
		Assert.Equal(150, RoleEquipCardModel.Inst.CardList.Single(c => c.Uid == "c1").Exp);
		Assert.Equal(1, BagModel.inst.GetItemBySid("3911").count);
		TestGame.Stop();
	}

	[Fact]
	public void Without_an_EXP_scroll_a_card_is_not_upgraded()
	{
		UICamera.Click(Upgrade("").gameObject);
		Assert.True(ActivityTests.Tip("Not enough materials."));
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.Contains("add_exp"));
		TestGame.Stop();
	}

	[Fact]
	public void A_card_without_a_copy_does_not_raise_its_star()
	{
		Transform strong = Strong(0); // Brisa's Frost Card (c2), the bag's only one
		UICamera.Click(strong.Find("Content/Btns/StarBtn").gameObject);
		StarUpRefused(strong, "c2", "Not enough materials.");
		Assert.Equal(new[] { "c1 1", "c2 1", "c3 1", "c3 1" }, Cards());
		TestGame.Stop();
	}

	[Fact]
	public void The_star_tab_of_the_next_card_shows_that_cards_gold_cost()
	{
		Transform strong = Strong(0); // Brisa's Frost Card (c2): 8000 gold a star
		UICamera.Click(strong.Find("Content/Btns/StarBtn").gameObject);
		Assert.Equal("8000", GuildTests.Label(strong, "Content/StarBag/Consume/NeedNum").text);
		UICamera.Click(strong.Find("Content/CardShow/R").gameObject); // the next card of the bag: a Flame Card, 5000 gold a star
		Assert.Equal("Flame Card", GuildTests.Label(strong, "Content/CardShow/Card/Enabled/Name").text);
		Assert.Equal("5000", GuildTests.Label(strong, "Content/StarBag/Consume/NeedNum").text);
		TestGame.Stop();
	}

	[Fact]
	public void A_copy_of_a_card_raises_its_star()
	{
		Transform strong = Strong(2); // the first Flame Card (c3, a stack of two); two copies are in the bag
		UICamera.Click(strong.Find("Content/Btns/StarBtn").gameObject);
		Assert.Equal("2/1", GuildTests.Label(strong, "Content/StarBag/Top/HaveNum").text);
		Assert.Equal("5000", GuildTests.Label(strong, "Content/StarBag/Consume/NeedNum").text);
		UICamera.Click(strong.Find("Content/StarBag/Consume/Btn").gameObject);
		Assert.True(TestGame.RunUntil(() => RoleEquipCardModel.Inst.CardList.Any(c => c.Star == 2), 120));
		Assert.Equal("/sgame/force_card_port/up_star {card_id: \"c3\"}", TestGame.Server.Requests.Last(q => q.Contains("up_star")));
		Assert.Equal(new[] { "c1 1", "c2 1", "c3+1 2" }, Cards()); // the raised card under the reply's id, the other c3 eaten, not itself
		Transform effect = null;
		Assert.True(TestGame.RunUntil(() => (effect = strong.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == "Effect")) != null, 120));
		Assert.Empty(TestGame.ShownOf(strong, "StarUIEffectView/texiaoItem")); // the star-up effect's template: the star-up shows a copy
		Transform stars = effect.Find("kapaiqianghua(Clone)/root/Particle System/kapai01/baseCard/Stars"); // the effect's card: its stars, the raised count at 6.5 s
		string log = TestGame.Logged(() => Assert.True(TestGame.RunUntil(() => stars.childCount == RoleEquipCardModel.Inst.CardList.Single(c => c.Uid == "c3+1").Star, 30 * 7)));
		Assert.DoesNotContain("Exception", log);
		Assert.Equal("Top star reached.", GuildTests.Label(strong, "Content/StarBag/Consume/NeedNum").text); // the star tab at the top star
		Assert.Equal("No further star bonus.", GuildTests.Label(strong, "Content/StarBag/Result/Desc").text); // in place of the next star's bonus
		StarUpRefused(strong, "c3+1"); // raised again at its top star (2)
		// Worn by Brisa, it keeps its id (add answers the worn card's): from her slot, its star-up is refused as well.
		UICamera.Click(strong.Find("Content/close").gameObject);
		MyBagView bag = BaseView.showViewDic[View].GetComponentsInChildren<MyBagView>(true).Single();
		Assert.True(TestGame.RunUntil(() => bag.transform.Find("Content/CardBag/CardView").childCount == 3, 60)); // c2, c3+1, c1
		Assert.Equal(2, BagCard(bag, 1).transform.Find("Enabled/Stars").childCount);
		UICamera.Click(BagCard(bag, 1).gameObject);
		Detail(0, "Equip");
		Assert.True(TestGame.RunUntil(() => Worn() == "c3+1 2", 120));
		Home(bag.transform.Find("Content/close"));
		BrisasSlot(2, "320"); // 200 + ATK 40 x2 + HP 200 x0.2 at Lv. 1
		strong = StarTab(Slots()[0].gameObject);
		StarUpRefused(strong, "c3+1");
		Home(strong.Find("Content/close"));
		BrisasSlot(2, "320");
		// c1 worn in its place, raised from her slot (c1+1, at its top star), then raised again: refused.
		UICamera.Click(Slots()[0].gameObject);
		Detail(0, "Replace");
		Assert.True(TestGame.RunUntil(() => (bag = BaseView.showViewDic[View].GetComponentsInChildren<MyBagView>(true).SingleOrDefault())?.transform.Find("Content/CardBag/CardView").childCount == 2, 120)); // c2, c1
		Assert.Equal("Flame Card", GuildTests.Label(BagCard(bag, 1), "Enabled/Name").text);
		UICamera.Click(BagCard(bag, 1).gameObject);
		Detail(0, "Replace");
		Assert.True(TestGame.RunUntil(() => Worn() == "c1 1", 120));
		Home(bag.transform.Find("Content/close"));
		BrisasSlot(1, "160");
		strong = StarTab(Slots()[0].gameObject);
		UICamera.Click(strong.Find("Content/StarBag/Consume/Btn").gameObject);
		Assert.True(TestGame.RunUntil(() => Worn() == "c1+1 2", 120));
		StarUpRefused(strong, "c1+1");
		Home(strong.Find("Content/close"));
		BrisasSlot(2, "320");
		TestGame.Stop();
	}

	/// <summary>The bag's cards, each its id and star, in order.</summary>
	static IEnumerable<string> Cards() => RoleEquipCardModel.Inst.CardList.Select(c => c.Uid + " " + c.Star).OrderBy(c => c);

	/// <summary>Brisa's first slot's card, its id and star.</summary>
	static string Worn() => RoleEquipCardModel.Inst.RoleCardDic["102"][0] is RoleEquipCard.CardData c ? c.Uid + " " + c.Star : "";

	/// <summary>The card home's first slot: the stars it shows (a Flame Card's), and the home's power of the worn cards.</summary>
	static void BrisasSlot(int stars, string power)
	{
		Assert.Equal("Flame Card", GuildTests.Label(Slots()[0], "Enabled/Name").text);
		Assert.Equal(stars, Slots()[0].UI_Stars.childCount);
		Assert.Equal(power, TestGame.Find<FUILabel>(View, "FightValue").text);
	}

	/// <summary>The star tab of the upgrade screen of the card pressed (in the bag or a slot of the home).</summary>
	static Transform StarTab(GameObject card)
	{
		UICamera.Click(card);
		Detail(1, "Upgrade");
		Transform strong = StrongStar();
		UICamera.Click(strong.Find("Content/Btns/StarBtn").gameObject);
		return strong;
	}

	/// <summary>A star-up that the server refuses (by default, a card at its top star): its tip, and nothing changes (the card, the bag, Brisa's slot, the gold).</summary>
	static void StarUpRefused(Transform strong, string uid, string tip = "The card has its most stars.")
	{
		string[] cards = Cards().ToArray();
		string worn = Worn();
		long gold = UserInfoModel.inst.Gold;
		string log = TestGame.Logged(() => { TestGame.Press(strong.Find("Content/StarBag/Consume/Btn").GetComponent<FUIButton>()); Assert.True(ActivityTests.Tip(tip)); });
		Assert.DoesNotContain("Exception", log);
		Assert.Equal("/sgame/force_card_port/up_star {card_id: \"" + uid + "\"}", TestGame.Server.Requests.Last(q => q.Contains("up_star")));
		Assert.Equal(cards, Cards());
		Assert.Equal(worn, Worn());
		Assert.Equal(gold, UserInfoModel.inst.Gold);
	}

	static RoleEquipCard.ComposesView Composer(string replies = null)
	{
		OpenCards(replies);
		TestGame.Click(View, "Composes");
		RoleEquipCard.ComposesView composer = null;
		Assert.True(TestGame.RunUntil(() => (composer = BaseView.showViewDic[View].GetComponentsInChildren<RoleEquipCard.ComposesView>(true).SingleOrDefault())?.UI_ComposeBtn.OnClickCallback != null, 120));
		return composer;
	}

	/// <summary>The composer with the Storm Card (3003: 3001 and 3002) chosen as its target from the card list.</summary>
	static RoleEquipCard.ComposesView StormTarget(string replies = null)
	{
		UICamera.Click(Composer(replies).UI_ParentCard.gameObject);
		FUIButton storm = null;
		Assert.True(TestGame.RunUntil(() => (storm = BaseView.showViewDic[View].GetComponentsInChildren<RoleEquipCard.BagView>(true).SingleOrDefault()?
			.GetComponentsInChildren<FUIButton>(true).FirstOrDefault(b => b.transform.Find("Enabled/Name")?.GetComponent<FUILabel>().text == "Storm Card")) != null, 120));
		UICamera.Click(storm.gameObject);
		Detail(0, "Compose");
		RoleEquipCard.ComposesView composer = null;
		Assert.True(TestGame.RunUntil(() => (composer = BaseView.showViewDic[View].GetComponentsInChildren<RoleEquipCard.ComposesView>(true).SingleOrDefault())?.UI_ParentCard.DB?.id == "3003", 120));
		return composer;
	}

	[Fact]
	public void The_Storm_Card_is_composed_of_its_two_cards()
	{
		var composer = StormTarget();
		TestGame.Click(View, "ComposeBtn");
		Assert.True(TestGame.RunUntil(() => RoleEquipCardModel.Inst.CardList.Any(c => c.Uid == "c40"), 120));
		Assert.Equal("/sgame/force_card_port/compose {target: \"3003\"}", TestGame.Server.Requests.Last(q => q.Contains("compose")));
		Assert.Equal("3003,3001,3001", string.Join(",", RoleEquipCardModel.Inst.CardList.Select(c => c.Sid).OrderByDescending(x => x)));
		RaisedTwice(composer.UI_Close.transform, "c40");
		TestGame.Stop();
	}

	[Fact]
	public void A_child_card_composed_on_the_way_returns_to_the_card_it_was_picked_for()
	{
		string replies = HeroTests.Player("", "\"101\",10,5500", "\"102\",10,5500"); // no Frost Card (3002): Storm's second slot offers to compose it
		TestGame.Reply(replies, "/sgame/force_card_port/get_force_card_info", "[{\"3001\",\"c1\",0,1,1},{\"3001\",\"c3\",0,1,2}]");
		TestGame.Reply(replies, "/sgame/force_card_port/compose", "{{{ok,\"3002\",\"c41\",0,1}},[]}");
		var composer = StormTarget(replies);
		UICamera.Click(composer.UI_ChildCards[1].UI_Btn.gameObject);
		Assert.Equal("3002", composer.UI_ParentCard.DB?.id);
		TestGame.Click(View, "ComposeBtn");
		Assert.True(TestGame.RunUntil(() => RoleEquipCardModel.Inst.CardList.Any(c => c.Uid == "c41"), 120));
		Assert.Equal("/sgame/force_card_port/compose {target: \"3002\"}", TestGame.Server.Requests.Last(q => q.Contains("compose")));
		Assert.Equal("3003", composer.UI_ParentCard.DB?.id); // the Storm Card again, not an empty target
		Assert.Empty(composer.ComposeHistoryList);
		TestGame.Stop();
	}

	[Fact]
	public void Composing_without_a_chosen_card_sends_nothing()
	{
		var composer = Composer();
		UICamera.Click(composer.UI_ComposeBtn.gameObject);
		Assert.True(ActivityTests.Tip("Choose a card to compose first."));
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.Contains("force_card_port/compose"));
		UICamera.Click(composer.UI_Help.gameObject); // the cards' rules: RoleEquipCardMainHelpCfg's rows
		Assert.True(TestGame.Reads("Level cards up and raise their stars to raise their stats."));
		SocialTests.AtRest(View, "Help"); // the rules' template (a copy shows them)
		TestGame.Stop();
	}

	static Transform Recycler()
	{
		OpenCards();
		TestGame.Click(View, "Decomposes");
		Transform recycler = null;
		Assert.True(TestGame.RunUntil(() => (recycler = BaseView.showViewDic[View].GetComponentsInChildren<RoleEquipCard.RecycleView>(true).SingleOrDefault()?.transform)?
			.Find("Content/Center/Resolve/OK").GetComponent<FUIButton>().OnClickCallback != null, 120));
		return recycler;
	}

	[Fact]
	public void A_chosen_card_is_broken_down()
	{
		Transform recycler = Recycler();
		Assert.Empty(TestGame.ShownOf(recycler, "AwardsShow", "Help")); // the award popup's and rules' templates: their copies are shown
		Transform card = null;
		Assert.True(TestGame.RunUntil(() => (card = recycler.Find("Content/Bottom/CardView").Cast<Transform>().FirstOrDefault()) != null, 120));
		UICamera.Click(card.gameObject);
		Detail(0, "Add");
		UICamera.Click(recycler.Find("Content/Center/Resolve/OK").gameObject);
		UICamera.Click(recycler.Find("Content/Center/Tips/Yes").gameObject);
		Assert.True(TestGame.RunUntil(() => RoleEquipCardModel.Inst.CardList.Count == 3, 120));
		Assert.Matches("^/sgame/force_card_port/decompose {card_id: \"c[123]\"}$", TestGame.Server.Requests.Last(q => q.Contains("decompose")));
		Assert.True(TestGame.RunUntil(() => recycler.GetComponentInChildren<CommonGetAwardView>() != null, 120));
		Assert.Empty(TestGame.ShownOf(recycler, "AwardsShow"));
		TestGame.Stop();
	}

	[Fact]
	public void Breaking_down_no_card_sends_nothing()
	{
		Transform recycler = Recycler();
		UICamera.Click(recycler.Find("Content/Center/Resolve/OK").gameObject);
		Assert.True(ActivityTests.Tip("Add cards to break down first."));
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.Contains("decompose"));
		UICamera.Click(recycler.Find("Content/helpBtn").gameObject); // the recycler's rules: RoleEquipCardRecycleHelpCfg's rows
		Assert.True(TestGame.Reads("Add up to 6 cards to break them down into materials."));
		Assert.Empty(TestGame.ShownOf(recycler, "Help"));
		TestGame.Stop();
	}

	[Fact]
	public void A_rebirth_gives_back_a_cards_EXP()
	{
		Transform recycler = Recycler();
		UICamera.Click(recycler.Find("Content/rebirthBtn").gameObject);
		Transform bottom = recycler.Find("Content/Bottom/CardView");
		Assert.True(TestGame.RunUntil(() => bottom.childCount == 1, 120)); // only the Frost Card holds EXP
		UICamera.Click(bottom.GetChild(0).gameObject);
		Detail(0, "Add");
		Assert.Equal("Frost Card", GuildTests.Label(recycler, "Content/Center/Rebirth/RebirthCard/Enabled/Name").text);
		UICamera.Click(recycler.Find("Content/Center/Rebirth/Lv").gameObject);
		UICamera.Click(recycler.Find("Content/Center/Rebirth/OK").gameObject);
		UICamera.Click(recycler.Find("Content/Center/Tips/Yes").gameObject);
		Assert.True(TestGame.RunUntil(() => RoleEquipCardModel.Inst.CardList.Single(c => c.Uid == "c2").Exp == 0, 120));
		Assert.Equal("/sgame/force_card_port/reborn {card_id: \"c2\", type: 1}", TestGame.Server.Requests.Last(q => q.Contains("reborn")));
		Assert.Equal(4, RoleEquipCardModel.Inst.CardList.Count);
		TestGame.Stop();
	}

	const string Limited = "LimitorceSummonView";

	[Fact]
	public void The_limited_card_summon_shows_its_featured_card_and_draws_a_card_into_the_card_bag()
	{
		string replies = ActivityTests.Replies("/sgame/active_port/get_actives", ActivityTests.Changed("/sgame/active_port/get_actives",
			"{[],{[],[\"15001\"]},604800", "{[{\"3003\",2}],{[{\"3001\",1}],[\"15001\"]},604800"),
			"/sgame/active_port/lucky_draw.active_sid=2111", "{40,0,[],[{force_card,\"3003\",\"c20\",1,1}]}");
		ActivityTests.OpenFromCity("LimitorceSummon", Limited, replies);
		Assert.True(TestGame.RunUntil(() => ActivityTests.Text("Card", "0/cardItem/Enabled/Name", Limited) == "Storm Card", 120));
		TestGame.Click(Limited, "OneBtn");
		Assert.True(TestGame.RunUntil(() => RoleEquipCardModel.Inst.CardList.Any(c => c.Uid == "c20" && c.Sid == "3003"), 120));
		Assert.Equal("Storm Card", ActivityTests.Text("kapai01", "Name", Limited));
		Assert.Equal(5, RoleEquipCardModel.Inst.CardList.Count);
		TestGame.Stop();
	}

	[Fact]
	public void The_lucky_summons_card_banner_shows_its_featured_card_and_draws_a_card_free()
	{
		const string Luck = "LuckSummonView", Banner = "{2110,\"\",\"act_lucksummon\"";
		string replies = ActivityTests.Replies("/sgame/active_port/get_actives", ActivityTests.Changed("/sgame/active_port/get_actives", Banner,
			"{1401,\"\",\"act_lucksummon\",29,\"active_lucky_call\",\"Lucky Cards\",{1765500000,604800,0,0},\"Summon the featured cards.\",{2,\"luck_bg\",{\"Winter Cards\",\"2\",\"Storm cards up\"},[3003],1,[{1,3791,0,100},{2,0,10,0}],[{force_card,3003,1},{prop,15001}],20}},\n" + Banner),
			"/sgame/active_port/lucky_draw.active_sid=1401", "{[{force_card,\"3003\",\"c21\",1,1}],[{prop,3892,5}]}");
		ActivityTests.OpenFromCity("LuckSummonBtn", Luck, replies);
		TestGame.Click(Luck, "Card"); // both banners run: the card one from the picker
		Transform banner = null;
		Assert.True(TestGame.RunUntil(() => (banner = BaseView.showViewDic[Luck].GetComponentsInChildren<LuckCardSummonView>(true).SingleOrDefault()?.transform) != null, 120));
		Assert.True(TestGame.RunUntil(() => GuildTests.Label(banner, "Content/Card/0/cardItem/Enabled/Name").text == "Storm Card", 120));
		Assert.Equal("Featured rewards come up 2 times as often.", GuildTests.Label(banner, "Content/tips/Sprite/Label").text); // the banner's rate
		Assert.Empty(TestGame.ShownOf(banner, "AwardOtherShow", "AwardsPrePanel", "AwardsPrePanel/awardShow/cardItem", "AwardsPrePanel/awardShow/propItem", "AwardsPrePanel/CommonItem", "CardLogPanel")); // the prizes preview's (and its card's, item's and award square's) and the prize log's templates (a copy shows each)
		UICamera.Click(banner.Find("Content/Help").gameObject); // the rules: LuckSummonCardConfig's rows
		Assert.True(TestGame.Reads("A summon needs room in the card bag, which holds 100 cards."));
		UICamera.Click(banner.Find("Content/one").gameObject);
		Assert.True(TestGame.RunUntil(() => RoleEquipCardModel.Inst.CardList.Any(c => c.Uid == "c21"), 120));
		Assert.Contains("num: 1, active_sid: 1401", ActivityTests.Sent("/sgame/active_port/lucky_draw").Single());
		Assert.Equal("Storm Card", GuildTests.Label(banner, "AwardCardShow/texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Name").text);
		Assert.Equal(0, LuckSummonModel.Inst.CardFree);
		// The reveal over, the awards list the card and the draw's bonus item (the reply's extra awards).
		Assert.DoesNotContain("Exception", TestGame.Logged(() => Assert.True(TestGame.RunUntil(() => GuildTests.Label(banner, "AwardOtherShow/LotteryRewardContent/tips").text == "Bonus item x5 added to your bag" && banner.Find("AwardOtherShow").gameObject.activeSelf, 300))));
		Assert.EndsWith("Storm Card[-]", banner.Find("AwardOtherShow/LotteryRewardContent/RewardItemContainer").GetChild(0).Find("Name").GetComponent<UILabel>().text);
		Assert.Empty(TestGame.ShownOf(banner, "AwardOtherShow/LotteryRewardContent/RewardItem")); // the award row's template: the code shows its copies
		TestGame.Press(banner.Find("AwardOtherShow/LotteryRewardContent/BackBtn").GetComponent<FUIButton>());
		Assert.False(banner.Find("AwardOtherShow").gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void A_lucky_card_summon_refused_for_a_full_card_bag_leaves_the_draws_left()
	{
		const string Luck = "LuckSummonView", Banner = "{2110,\"\",\"act_lucksummon\"";
		string replies = ActivityTests.Replies("/sgame/active_port/get_actives", ActivityTests.Changed("/sgame/active_port/get_actives", Banner,
			"{1401,\"\",\"act_lucksummon\",29,\"active_lucky_call\",\"Lucky Cards\",{1765500000,604800,0,0},\"Summon the featured cards.\",{2,\"luck_bg\",{\"Winter Cards\",\"2\",\"Storm cards up\"},[3003],1,[{1,3791,0,100},{2,0,10,0}],[{force_card,3003,1},{prop,15001}],20}},\n" + Banner),
			"/sgame/force_card_port/get_force_card_num", "100"); // the bag holds LimitorceSettingCfg's maxCard
		ActivityTests.OpenFromCity("LuckSummonBtn", Luck, replies);
		TestGame.Click(Luck, "Card");
		Transform banner = null;
		Assert.True(TestGame.RunUntil(() => (banner = BaseView.showViewDic[Luck].GetComponentsInChildren<LuckCardSummonView>(true).SingleOrDefault()?.transform) != null, 120));
		Assert.True(TestGame.RunUntil(() => GuildTests.Label(banner, "Content/Card/0/cardItem/Enabled/Name").text == "Storm Card", 120));
		Assert.Equal(20, LuckSummonModel.Inst.CardDrawNum); // the banner's draws left
		UICamera.Click(banner.Find("Content/one").gameObject); // the free draw
		Assert.True(ActivityTests.Tip("The card bag is full."));
		Assert.Empty(ActivityTests.Sent("/sgame/active_port/lucky_draw"));
		Assert.Equal(20, LuckSummonModel.Inst.CardDrawNum); // no draw made, none counted
		TestGame.Stop();
	}
}
