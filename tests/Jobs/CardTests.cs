using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Area 3, heroes: the equipment cards of a level-10 hero, from its hero screen.</summary>
public class CardTests
{
	const string View = "RoleEquipCardView";

	/// <summary>Arlen's card home from his hero screen; Arlen and Brisa are level 10, the player 11. Missing art: the home's
	/// five card slots, named by their index as the view's prefab holds them, each with its star template.</summary>
	static void OpenCards(string replies = null)
	{
		HeroTests.OpenHero("Arlen", PvpTests.Player(5500, replies ?? HeroTests.Player("", "\"101\",10,5500", "\"102\",10,5500")));
		var view = ((GameObject)Resources.Load("UI/" + View)).transform;
		for (int i = 0; i < 5; i++) view.Find("HomeView/Cards/" + i + "/Enabled/Stars/0");
		foreach (string stars in new[] { "MyBagView/Content/CardBag/CardItem", "MyBagView/Content/CardShow/Card" }) view.Find(stars + "/Enabled/Stars/0");
		((GameObject)Resources.Load("UI/RoleEquipCard/CardDetailView")).transform.Find("Stars/0");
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

	static string Label(Component c, string path) => c.transform.Find(path).GetComponent<UILabel>().text;

	[Fact]
	public void The_card_home_shows_a_heros_equipped_card_and_the_slots_its_level_has_not_opened()
	{
		OpenCards();
		Assert.Equal("Flame Card", Label(Slots()[0], "Enabled/Name"));
		Assert.Equal("2", Label(Slots()[0], "Enabled/Lv"));
		Assert.Equal("Opens at hero Lv. 20, 1 stars ", Label(Slots()[1], "Disabled/Label"));
		Assert.Equal("440", TestGame.Find<FUILabel>(View, "FightValue").text);
		TestGame.Stop();
	}

	static T[] Under<T>(string widget) where T : Component => BaseView.showViewDic[View].GetComponentsInChildren<T>(true).Where(c => c.transform.parent.parent.name.StartsWith(widget)).ToArray();

	[Fact]
	public void A_card_from_the_bag_is_equipped_in_the_next_heros_open_slot()
	{
		OpenCards();
		TestGame.Click(View, "Nexts");
		Assert.True(TestGame.RunUntil(() => Label(Home(), "Name").Contains("Brisa"), 60), Label(Home(), "Name"));
		UICamera.Click(Slots()[0].gameObject);
		FUIButton[] bag = null;
		Assert.True(TestGame.RunUntil(() => (bag = BaseView.showViewDic[View].GetComponentsInChildren<MyBagView>(true).SelectMany(v => v.transform.Find("Content/CardBag/CardView").GetComponentsInChildren<FUIButton>(true)).ToArray()).Length == 4, 120));
		Assert.Equal("Frost Card", Label(bag[0], "Enabled/Name")); // Brisa's own card first, then by quality
		UICamera.Click(bag[0].gameObject);
		Detail(0, "Equip");
		Assert.True(TestGame.RunUntil(() => RoleEquipCardModel.Inst.RoleCardDic["102"][0]?.Uid == "c10", 120));
		Assert.Equal("/sgame/force_card_port/add {hero_id: 102, card_id: \"c2\", slot: 1}", TestGame.Server.Requests.Last(q => q.Contains("force_card_port/add")));
		Assert.Equal(3, RoleEquipCardModel.Inst.CardList.Count);
		Assert.Equal("Frost Card", TestGame.Find<FUILabel>(View, "Name").text);
		TestGame.Stop();
	}
}
