using System.Linq;
using Xunit;
using static ActivityTests;

/// <summary>The events opened from their own main-city buttons (area 9, second half).</summary>
public class ActivityTests2
{
	/// <summary>The one request of a route, once the server stand-in has it.</summary>
	internal static string SentOnce(string route)
	{
		Assert.True(TestGame.RunUntil(() => Sent(route).Length > 0, 300));
		return Sent(route).Single();
	}

	[Fact]
	public void Login_gifts_claim_the_next_day_once_and_a_later_day_waits()
	{
		const string V = "LoginActivityView";
		OpenFromCity("Login", V);
		Assert.Equal("·Arlen", Text("nameRoot", "name2", V));
		Press("Content", "get", V);
		Assert.Contains("active_sid: 2015, sid: 2", SentOnce("/sgame/active_port/checkin"));
		Assert.True(TestGame.RunUntil(() => LoginActivityModel.inst.NOW == 2));
		Press("Content", "get", V);
		Assert.True(Tip("Come back on day 3 to claim."));
		Assert.Single(Sent("/sgame/active_port/checkin"));
		TestGame.Stop();
	}

	[Fact]
	public void Wishing_well_spends_the_tier_s_diamonds_and_a_tier_beyond_them_asks_to_recharge()
	{
		const string V = "WishingWellView";
		OpenFromCity("WishingWell", V);
		Assert.Equal("200", Text("NeedDiaLab", "NeedNumLab", V));
		Assert.Equal("Wishes left today: 2", Text("BackGround", "NumLabel", V));
		Press("Fire", "ClickBtn", V);
		Confirm();
		Assert.Contains("active_sid: 2016, sid: 2", SentOnce("/sgame/active_port/active_wish"));
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == 400));
		Assert.Equal("1000", Text("NeedDiaLab", "NeedNumLab", V));
		Press("Fire", "ClickBtn", V);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds to wish. Recharge now?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Single(Sent("/sgame/active_port/active_wish"));
		TestGame.Stop();
	}
}
