using System.Linq;
using UnityEngine;
using Xunit;
using static ActivityTests;
using static ActivityTests2;
using static EquipmentTests;

/// <summary>The red-packet gift events opened from their main-city buttons: New Year gifts and anniversary gifts (area 9).</summary>
public class GiftEventTests
{
	/// <summary>Logs in and presses the event's main-city button, the Btn under its icon, shown once the event's data is in.</summary>
	static void Open(string icon, string view, string replies = null)
	{
		TestGame.StartAsReturningPlayer(replies);
		FUIButton b = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && Under(icon, null, "MainUIView").gameObject.activeSelf
			&& (b = Under(icon, "Btn", "MainUIView").GetComponent<FUIButton>()).OnClickCallback != null && !FUIButton.isDisabledBtn));
		UICamera.Click(b.gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(view), 600));
		TestGame.RunUntil(() => false, 30);
	}

	const string Y = "YearGiftView", GetGift = "/sgame/active_port/active_year_fight_get_gift";

	/// <summary>The n-th request of a route, once the server stand-in has it.</summary>
	static string SentNth(string route, int n)
	{
		Assert.True(TestGame.RunUntil(() => Sent(route).Length >= n, 300));
		return Sent(route)[n - 1];
	}

	/// <summary>Waits for the award window over the view to show this text.</summary>
	static bool Award(string view, string name, string path, string text) => TestGame.RunUntil(() =>
		BaseView.showViewDic[view].GetComponentsInChildren<CommonGetAwardView>().Length > 0 && Text(name, path, view) == text, 300);

	[Fact]
	public void New_year_gifts_shake_out_a_system_packet_and_open_a_friends_packet()
	{
		Open("YearGift", Y);
		Assert.Equal("Shake your phone while the sky packets fall.", Text("ContentItem", null, Y));
		Assert.Equal("Shake now!", Text("Tips", "Label", Y));
		// Inside the first system window: its end counts down.
		Assert.Matches(@"^\d\d:\d\d:\d\d$", Text("TimeLeft", null, Y));
		Assert.True(Under("TimeLeft", "Bg2", Y).gameObject.activeSelf);
		Input.acceleration = new Vector3(0, 0, 3);
		TestGame.RunUntil(() => false, 1);
		Input.acceleration = Vector3.zero;
		Assert.Contains("active_sid: 2030, id: 1, type: 0", SentOnce(GetGift));
		Tap<YGShowGiftWidget>(Y, "GiftBtn");
		Assert.True(Award(Y, "icon", "num", "40"));
		Tap<CommonGetAwardView>(Y, "ok");
		Press("Tabs", "3", Y);
		Assert.Equal("From Alice", Text("YGGetGiftWidget(Clone)", "List/ScrollView/1/Title", Y));
		Assert.Equal("1 packets", Text("YGGetGiftWidget(Clone)", "List/ScrollView/2/Count", Y));
		Assert.Equal("Friend packets left today: 4", Text("YGGetGiftWidget(Clone)", "LeftTime", Y));
		Press("YGGetGiftWidget(Clone)", "List/ScrollView/1/Bg", Y);
		Assert.Contains("active_sid: 2030, id: 8, type: 2", SentNth(GetGift, 2));
		Assert.True(Award(Y, "YearGift", "Bg/ContentPanel/Content", "Happy New Year!"));
		Assert.Equal("From Bob", Text("YGGetGiftWidget(Clone)", "List/ScrollView/1/Title", Y));
		TestGame.Stop();
	}

	[Fact]
	public void New_year_gifts_go_to_the_friend_chosen_and_cost_diamonds_each()
	{
		Open("YearGift", Y);
		Press("Tabs", "3", Y);
		Press("YGGetGiftWidget(Clone)", "Btns/SendGift", Y);
		Assert.True(TestGame.RunUntil(() => Text("YGSendGiftWidget(Clone)", "Content/Bg/Hint/Count", Y) == "5", 300));
		const string W = "YGSendGiftWidget(Clone)";
		Press(W, "Content/SendGift", Y);
		Assert.True(Tip("Choose a friend first."));
		PressAt(Y, "WidgetsRoot/" + W + "/Content/Buddy/ScrollList(Clone)/Bg");
		PressAt(Y, "WidgetsRoot/" + W + "/Content/Buddy/ScrollList(Clone)/Bg/Bg/ScrollView/Grid/0");
		// The picked name's label is named after the friend's row.
		Assert.Equal("Alice", Text(W, "Content/Buddy/ScrollList(Clone)/Bg/0", Y));
		PressAt(Y, "WidgetsRoot/" + W + "/Content/SendNum/AddBtn");
		Assert.Equal("2", Text(W, "Content/SendNum/Background/Label", Y));
		PressAt(Y, "WidgetsRoot/" + W + "/Content/SendGift");
		Assert.Contains("active_sid: 2030, num: 2, type: 2, uid: \"10002\", blessing: \"Happy New Year!\"", SentOnce("/sgame/active_port/active_year_fight_send_gift"));
		Assert.True(Tip("Gifts sent."));
		Assert.Equal(300, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	[Fact]
	public void New_year_guild_packets_stop_at_the_days_claims()
	{
		Open("YearGift", Y, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{2,0,0,0,[],[]", "{2,0,3,0,[],[]")));
		Press("Tabs", "2", Y);
		Assert.Equal("Guild packets left today: 0", Text("YGGetGiftWidget(Clone)", "LeftTime", Y));
		Assert.Equal("From Rival", Text("YGGetGiftWidget(Clone)", "List/ScrollView/1/Title", Y));
		Press("YGGetGiftWidget(Clone)", "List/ScrollView/1/Bg", Y);
		Assert.True(Tip("You have opened all the packets you can today."));
		Assert.Empty(Sent(GetGift));
		TestGame.Stop();
	}
}
