using System.Linq;
using UnityEngine;
using Xunit;
using static ActivityTests;

/// <summary>The events opened from their own main-city buttons (area 9, second half).</summary>
public class ActivityTests2
{
	static string view;

	/// <summary>Logs in and opens <paramref name="v"/> from the main city's button <paramref name="button"/>.</summary>
	static void OpenFromCity(string button, string v, string replies = null, System.Action art = null)
	{
		TestGame.StartAsReturningPlayer(replies);
		art?.Invoke();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.Click("MainUIView", button);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(view = v), 600));
		TestGame.RunUntil(() => false, 30);
	}

	static Transform In(string name, string path = null)
	{
		Transform t = BaseView.showViewDic[view].GetComponentsInChildren<Transform>(true).First(c => c.name == name);
		return path == null ? t : t.Find(path);
	}

	static string Label(string name, string path = null) => In(name, path).GetComponent<UILabel>().text;

	static void Hit(string name, string path = null)
	{
		UICamera.Click(In(name, path).gameObject);
		TestGame.RunUntil(() => false, 30);
	}

	/// <summary>The one request of a route, once the server stand-in has it.</summary>
	static string SentOnce(string route)
	{
		Assert.True(TestGame.RunUntil(() => Sent(route).Length > 0, 300));
		return Sent(route).Single();
	}

	[Fact]
	public void Login_gifts_claim_the_next_day_once_and_a_later_day_waits()
	{
		OpenFromCity("Login", "LoginActivityView");
		Assert.Equal("·Arlen", Label("nameRoot", "name2"));
		Hit("Content", "get");
		Assert.Contains("active_sid: 2015, sid: 2", SentOnce("/sgame/active_port/checkin"));
		Assert.True(TestGame.RunUntil(() => LoginActivityModel.inst.NOW == 2));
		Hit("Content", "get");
		Assert.True(Tip("Come back on day 3 to claim."));
		Assert.Single(Sent("/sgame/active_port/checkin"));
		TestGame.Stop();
	}

	[Fact]
	public void Wishing_well_spends_the_tier_s_diamonds_and_a_tier_beyond_them_asks_to_recharge()
	{
		OpenFromCity("WishingWell", "WishingWellView");
		Assert.Equal("200", Label("NeedDiaLab", "NeedNumLab"));
		Assert.Equal("Wishes left today: 2", Label("BackGround", "NumLabel"));
		Hit("Fire", "ClickBtn");
		Confirm();
		Assert.Contains("active_sid: 2016, sid: 2", SentOnce("/sgame/active_port/active_wish"));
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == 400));
		Assert.Equal("1000", Label("NeedDiaLab", "NeedNumLab"));
		Hit("Fire", "ClickBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds to wish. Recharge now?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Single(Sent("/sgame/active_port/active_wish"));
		TestGame.Stop();
	}
}
