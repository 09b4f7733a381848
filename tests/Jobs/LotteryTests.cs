using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Summon and lottery events (area 10).</summary>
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

	static void Press(Transform t, string path)
	{
		UICamera.Click(t.Find(path).gameObject);
		TestGame.RunUntil(() => false, 30);
	}

	[Fact]
	public void Gold_summon_draws_free_and_shows_the_free_draws_left()
	{
		OpenLottery();
		Assert.Equal("Free today: 3/5", Item(1).Find("frontContent/desLabel").GetComponent<UILabel>().text);
		Press(Item(1), "frontContent/btn");
		Press(Item(1), "backContent/oneInfo/onebtn");
		Assert.Contains("id: 22000", ActivityTests.Sent("/sgame/lucky_draw/execute").Single());
		Assert.True(TestGame.RunUntil(() => LotteryModel.Inst.lotteryRewardList.Count == 2));
		Assert.Equal(3, LotteryModel.Inst.coinFreeUseCount);
		TestGame.Stop();
	}

	[Fact]
	public void Diamond_ten_summon_without_the_diamonds_sends_nothing()
	{
		OpenLottery();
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
		ActivityTests.Press("getbtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LotteryView") && !TestGame.Shown("ActivityView"), 600));
		TestGame.Stop();
	}

	const string Cards = "ActLotteryCardsView";

	static string CardsLabel(string path) => ActivityTests.Text("cardEffectRootNon", path, Cards);

	[Fact]
	public void Daily_card_draw_draws_free_once_and_then_shows_the_price()
	{
		ActivityTests.OpenFromCity("ActLotteryCards", Cards);
		long gold = UserInfoModel.inst.Gold;
		Assert.Equal("X900", CardsLabel("btnTen/costSome/num"));
		Assert.True(ActivityTests.Under("btnOne", "costFree", Cards).gameObject.activeSelf);
		ActivityTests.Press("btnOne", null, Cards);
		Assert.Contains("active_sid: 2102, number: 1", ActivityTests.Sent("/sgame/active_port/active_day_draw").Single());
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.Gold == gold + 5000, 1200));
		Assert.Equal(2, ActivityTests.Under("RewardItemContainer", null, Cards).childCount);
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
}
