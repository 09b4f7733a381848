using System.Linq;
using UnityEngine;
using Xunit;
using static ActivityTests;

/// <summary>The returning-player events (area 9): the regression tabs, the welcome-back gift and the fist practice.</summary>
public class ReturnTests
{
	const string V = "RegressionView";

	/// <summary>Slot 17 of get_user_info, the regression block: {start (12 Dec 07:00), level when gone, offline since, gift claimed (1),
	/// days, login days, [login gifts claimed], [recharges], [events], [{pack, bought}], [privileges]}.</summary>
	const string Back = "{1765522800,5,1760000000,1,7,2,[],[],[],[],[]}";

	static string Returning(string block = Back) => Replies("/sgame/role/get_user_info", Changed("/sgame/role/get_user_info", "null,          % 17", block + ", % 17"));

	/// <summary>Logs in as a returning player and opens the regression screen from its main-city button, once input is unlocked.</summary>
	static void Open(string replies = null)
	{
		OpenFromCity("Regression", V, replies ?? Returning(), Tabs);
		Assert.True(TestGame.RunUntil(() => !FUIButton.isDisabledBtn, 300));
	}

	/// <summary>Missing art: the tab buttons of the regression widget.</summary>
	static void Tabs()
	{
		Transform w = ((GameObject)Resources.Load("UI/" + V)).transform.Find("RegreWidget/btns");
		for (int i = 1; i <= 2; i++) w.Find("btn_" + i).gameObject.AddComponent<FUIButton>();
	}

	/// <summary>Presses OK on the awards shown over the regression screen.</summary>
	static void CloseAwards()
	{
		FUIButton ok = null;
		Assert.True(TestGame.RunUntil(() => (ok = BaseView.showViewDic[V].GetComponentsInChildren<CommonGetAwardView>(true).FirstOrDefault()?.transform.Find("Content/ok").GetComponent<FUIButton>())?.OnClickCallback != null, 600));
		UICamera.Click(ok.gameObject);
		TestGame.RunUntil(() => false, 10);
	}

	[Fact]
	public void Returning_gifts_claim_a_reached_login_day_and_a_later_day_waits()
	{
		Open();
		Assert.Equal("Welcome Back", Text("day_gift", null, V));
		Assert.Equal("Ends: 2025-12-19 05:00", Text("RegreWidget(Clone)", "time", V));
		Assert.Equal("Login day 1", Text("1", "count", V));
		Assert.Equal("Login day 3", Text("2", "count", V));
		Press("1", "get", V);
		Assert.Contains("sid: 101", ActivityTests2.SentOnce("/sgame/reback/checkin"));
		CloseAwards();
		Assert.Equal(7, BagModel.inst.GetItemBySid("1001").count);
		Assert.Equal("Login day 1", Text("2", "count", V));
		Assert.True(Under("2", "getted", V).gameObject.activeSelf);
		Assert.False(Under("1", "get", V).GetComponent<FUIButton>().isEnabled);
		Press("1", "get", V);
		Assert.Single(Sent("/sgame/reback/checkin"));
		TestGame.Stop();
	}

	[Fact]
	public void Claimed_gifts_and_packs_bought_to_their_limit_show_as_done()
	{
		Open(Returning(Back.Replace(",[],[],[],[],[]}", ",[101],[],[],[{201,2}],[]}")));
		Assert.True(Under("2", "getted", V).gameObject.activeSelf);
		Assert.False(Under("2", "get", V).gameObject.activeSelf);
		Press("preferential", null, V);
		Assert.Equal("Bought: 2/2", Text("1", "count", V));
		Assert.True(Under("1", "getted", V).gameObject.activeSelf);
		Assert.False(Under("1", "get", V).gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void A_return_event_past_its_last_day_has_no_main_city_button()
	{
		TestGame.StartAsReturningPlayer(Returning(Back.Replace("1765522800,5,1760000000,1,7", "1765436400,5,1760000000,1,1")));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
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
		Assert.Equal(400, UserInfoModel.inst.RMB);
		Assert.Equal("Bought: 1/2", Text("1", "count", V));
		Assert.False(Under("2", "get", V).GetComponent<FUIButton>().isEnabled);
		Press("2", "get", V);
		Assert.Single(Sent("/sgame/reback/buy"));
		TestGame.Stop();
	}
}
