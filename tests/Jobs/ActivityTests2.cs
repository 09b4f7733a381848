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

	[Fact]
	public void Login_gifts_claim_the_next_day_once_and_a_later_day_waits()
	{
		OpenFromCity("Login", "LoginActivityView");
		Assert.Equal("·Arlen", Label("nameRoot", "name2"));
		Hit("Content", "get");
		Assert.Contains("active_sid: 2015, sid: 2", Sent("/sgame/active_port/checkin").Single());
		Assert.True(TestGame.RunUntil(() => LoginActivityModel.inst.NOW == 2));
		Hit("Content", "get");
		Assert.True(Tip("Come back on day 3 to claim."));
		Assert.Single(Sent("/sgame/active_port/checkin"));
		TestGame.Stop();
	}

}
