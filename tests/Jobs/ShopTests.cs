using System.Linq;
using UnityEngine;
using Xunit;
using static ActivityTests;

/// <summary>Shop, recharge and VIP (area 11).</summary>
public class ShopTests
{
	const string Store = "GameStoreView";

	static string Box() => ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text;

	[Fact]
	public void Store_lists_its_goods_and_buys_one_for_gold()
	{
		OpenFromCity("Store", Store);
		Assert.True(TestGame.RunUntil(() => Under("102", null, Store) != null && Under("101", null, Store) != null));
		Assert.Equal("Garb Thread", Text("101", "name", Store));
		Assert.Equal("Stamina Potion", Text("102", "name", Store));
		Press("101", "bg", Store);
		TestGame.Click(Store, "BuyBtn");
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.Gold == 8000));
		Assert.Contains("goods_id: 101", Sent("/sgame/shop/buy").Single());
		Assert.Equal(5, BagModel.inst.GetItemBySid("2001").count);
		TestGame.Stop();
	}

	[Fact]
	public void Store_goods_dearer_than_the_diamonds_held_are_not_bought()
	{
		OpenFromCity("Store", Store);
		Assert.True(TestGame.RunUntil(() => Under("102", null, Store) != null));
		Press("102", "bg", Store);
		TestGame.Click(Store, "BuyBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds. Recharge now?", Box());
		Assert.Empty(Sent("/sgame/shop/buy"));
		Assert.Equal(500, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}
}
