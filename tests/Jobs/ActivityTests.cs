using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The activity centre and the events it shows as tabs (area 9). The helpers are shared by all activity tests.</summary>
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
	public static Transform Under(string name, string path = null)
	{
		Transform t = BaseView.showViewDic["ActivityView"].GetComponentsInChildren<Transform>(true).First(c => c.name == name);
		return path == null ? t : t.Find(path);
	}

	public static string Text(string name, string path = null) => Under(name, path).GetComponent<UILabel>().text;

	public static void Press(string name, string path = null)
	{
		UICamera.Click(Under(name, path).gameObject);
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

	public static string[] Sent(string route) => TestGame.Server.Requests.Where(q => q.StartsWith(route + " {")).ToArray();

	[Fact]
	public void The_centre_opens_from_the_main_city_with_a_tab_per_running_activity()
	{
		OpenCentre();
		Assert.Equal("Stamina Blessing", Text("1001"));
		Assert.Equal("Growth Fund", Text("1003"));
		Assert.Single(Sent("/sgame/active_port/get_actives"));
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
		OpenTab("1003");
		Press("Foundation");
		Assert.Equal("Level 5 reached", Text("2", "lv"));
		Assert.Equal("Reach level 20 to claim", Text("3", "lv"));
		Press("buy");
		Confirm();
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == 200));
		Assert.Single(Sent("/sgame/active_growth_port/buy"));
		Assert.Equal("58", Text("HadBuy", "count/val"));
		Press("2", "get");
		Assert.Contains("sid: 2", Sent("/sgame/active_growth_port/active_growth_award").Single());
		Assert.True(TestGame.RunUntil(() => ((FoundationData)ActivityModel.inst.activityHash[1003].obj).ItemList["2"].isGet));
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
}
