/*
 * Drives the New Year and anniversary gift events through their UI. Each test logs in and opens
 * the event's view through Open, then presses tabs and buttons with statically imported helpers.
 * It checks the labels shown, the requests recorded per route, the tips and the player's diamonds,
 * and ends with TestGame.Stop. The two views share the friends'-tab send flow in SendTwoToAlice
 * and the push check in FriendPacketPushed, which take the view's widget types or push command as
 * parameters.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static ActivityTests;
using static ActivityTests2;
using static EquipmentTests;

/// <summary>The red-packet gift events opened from their main-city buttons: New Year gifts and anniversary gifts.</summary>
public class GiftEventTests
{
	/// <summary>Logs in and presses the event's main-city button, the Btn under its icon, shown once the event's data is in.</summary>
	static void Open(string icon, string view, string replies = null)
	{
		// replies is handed on as given; only the guild-packet test passes one, to change a single
		// get_actives reply.
		TestGame.StartAsReturningPlayer(replies);
		FUIButton b = null;
		// b is assigned inside the predicate, and only after the icon is active, so the click
		// below uses the button found on the step where every check passed, including a set click
		// callback and buttons not being globally disabled.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && Under(icon, null, "MainUIView").gameObject.activeSelf
			&& (b = Under(icon, "Btn", "MainUIView").GetComponent<FUIButton>()).OnClickCallback != null && !FUIButton.isDisabledBtn));
		UICamera.Click(b.gameObject);
		// The view gets a longer limit, 600, than the other waits in this class.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(view), 600));
		// The predicate is never true, so this just runs 30 steps to let the freshly shown view
		// finish filling in.
		TestGame.RunUntil(() => false, 30);
	}

	/// <summary>
	/// Throws if the path is missing, because Transform.Find returns null and .gameObject is then
	/// read from it.
	/// </summary>
	static GameObject At(string view, string path) => BaseView.showViewDic[view].transform.Find(path).gameObject;

	/// <summary>
	/// Opening a shaken system packet and opening a friend's packet both post to GetGift. The
	/// requests differ by type, 0 for the first and 2 for the second.
	/// </summary>
	const string Y = "YearGiftView", GetGift = "/sgame/active_port/active_year_fight_get_gift";

	/// <summary>The n-th request of a route, once the server stand-in has it.</summary>
	static string SentNth(string route, int n)
	{
		// n counts from 1, so n = 2 waits for two requests and returns index 1.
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
		Assert.Equal("Shake now!", BaseView.showViewDic[Y].GetComponentInChildren<YGSystemGiftWidget>().transform.Find("Tips/Label").GetComponent<UILabel>().text);
		// Inside the first system window: its end counts down.
		Assert.Matches(@"^\d\d:\d\d:\d\d$", Text("TimeLeft", null, Y));
		Assert.True(Under("TimeLeft", "Bg2", Y).gameObject.activeSelf);
		// An upward acceleration of 3 for one step counts as a shake. Resetting it to zero keeps
		// later steps from shaking again.
		Input.acceleration = new Vector3(0, 0, 3);
		TestGame.RunUntil(() => false, 1);
		Input.acceleration = Vector3.zero;
		// id 1, type 0: the system packet just shaken.
		Assert.Contains("active_sid: 2030, id: 1, type: 0", SentOnce(GetGift));
		Tap<YGShowGiftWidget>(Y, "GiftBtn");
		Assert.True(Award(Y, "icon", "num", "40"));
		Tap<CommonGetAwardView>(Y, "ok");
		// Tab 3 is the friends' tab in both views.
		Press("Tabs", "3", Y);
		Assert.Equal("From Alice", Text("YGGetGiftWidget(Clone)", "List/ScrollView/1/Title", Y));
		Assert.Equal("1 packets", Text("YGGetGiftWidget(Clone)", "List/ScrollView/2/Count", Y));
		Assert.Equal("Friend packets left today: 4", Text("YGGetGiftWidget(Clone)", "LeftTime", Y));
		Press("YGGetGiftWidget(Clone)", "List/ScrollView/1/Bg", Y);
		// The shake already made the first GetGift request, so opening Alice's packet is the
		// second.
		Assert.Contains("active_sid: 2030, id: 8, type: 2", SentNth(GetGift, 2));
		Assert.True(Award(Y, "YearGift", "Bg/ContentPanel/Content", "Happy New Year!"));
		// With Alice's packet opened, Bob's row moves up to row 1.
		Assert.Equal("From Bob", Text("YGGetGiftWidget(Clone)", "List/ScrollView/1/Title", Y));
		Tap<CommonGetAwardView>(Y, "ok");
		PressAt(Y, "Content/Btns/Rank");
		// Labels named index under VIPlv are left out, so only the rank rows' sent counts remain,
		// top first.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[Y].GetComponentsInChildren<UILabel>().Where(l => l.name == "index" && l.transform.parent.name != "VIPlv")
			.Select(l => l.text).SequenceEqual(new[] { "Sent: 15", "Sent: 9" }), 300));
		Assert.False(AnyShown("YearGiftRankView(Clone)", Y, "Content/itemRoot/hurtAwardItem")); // the rows' template
		TestGame.Stop();
	}

	/// <summary>On the friends' tab: Send, send with no friend picked (the code's tip), then pick Alice and send two of the five the diamonds buy.</summary>
	static void SendTwoToAlice<TList, TSend>(string view) where TList : Component where TSend : Component
	{
		// Flow shared by both events; TList is the tab widget holding the first Send button and
		// TSend is the send widget that opens.
		Press("Tabs", "3", view);
		Tap<TList>(view, "SendGift");
		Transform w = null;
		// Waits until the send widget exists, its count reads 5 and its friend list has been
		// built, keeping w for the label checks below.
		Assert.True(TestGame.RunUntil(() => (w = BaseView.showViewDic[view].GetComponentsInChildren<TSend>().FirstOrDefault()?.transform) != null
			&& w.Find("Content/Bg/Hint/Count").GetComponent<UILabel>().text == "5" && w.GetComponentsInChildren<PropuScrollList>().Length > 0, 300));
		Tap<TSend>(view, "SendGift");
		// Sending before any friend is picked only shows this tip.
		Assert.True(Tip("Choose a friend first."));
		// Opens the friend list and picks its first row, 0.
		Tap<PropuScrollList>(view, "Bg");
		Tap<PropuScrollList>(view, "0");
		Tap<TSend>(view, "AddBtn");
		// One AddBtn press brings the amount to 2, the num sent below.
		Assert.Equal("2", w.Find("Content/SendNum/Background/Label").GetComponent<UILabel>().text);
		Tap<TSend>(view, "SendGift");
	}

	[Fact]
	public void New_year_gifts_go_to_the_friend_chosen_and_cost_diamonds_each()
	{
		Open("YearGift", Y);
		SendTwoToAlice<YGGetGiftWidget, YGSendGiftWidget>(Y);
		Assert.Contains("active_sid: 2030, num: 2, type: 2, uid: \"10002\", blessing: \"Happy New Year!\"", SentOnce("/sgame/active_port/active_year_fight_send_gift"));
		Assert.True(Tip("Gifts sent."));
		// The player has 300 diamonds left after paying for the two gifts.
		Assert.Equal(300, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	[Fact]
	public void New_year_guild_packets_stop_at_the_days_claims()
	{
		// Changed swaps that fragment of the get_actives reply; with it, the guild tab reports no
		// packets left today.
		Open("YearGift", Y, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{2,0,0,0,[],[]", "{2,0,3,0,[],[]")));
		Press("Tabs", "2", Y);
		Assert.Equal("Guild packets left today: 0", Text("YGGetGiftWidget(Clone)", "LeftTime", Y));
		Assert.Equal("From Rival", Text("YGGetGiftWidget(Clone)", "List/ScrollView/1/Title", Y));
		Press("YGGetGiftWidget(Clone)", "List/ScrollView/1/Bg", Y);
		Assert.True(Tip("You have opened all the packets you can today."));
		// The day's limit is checked before any request, so GetGift is never posted.
		Assert.Empty(Sent(GetGift));
		TestGame.Stop();
	}

	const string A = "AnniversaryGiftView", AGet = "/sgame/active_port/active_anniversary_fight_get_gift";

	static void OpenAnniversary() => Open("AnniversaryGift", A);

	[Fact]
	public void Anniversary_gifts_open_on_the_guild_tab_and_all_friends_packets_open_at_once()
	{
		OpenAnniversary();
		// The system packets' and the rank's periods are over: their buttons are gone; the guild tab shows.
		Assert.False(At(A, "Content/Tabs/1").activeSelf);
		Assert.False(At(A, "Content/Btns/Rank").activeSelf);
		Assert.True(At(A, "Content/Btns/Award").activeSelf);
		Assert.Equal("From Rival", Text("armyWidget", "List/ScrollView/1/Title", A));
		Assert.Equal("Guild packets left today: 3", Text("armyWidget", "LeftTime", A));
		Press("armyWidget", "List/ScrollView/1/Bg", A);
		Assert.True(Tip("Join a guild to open guild gifts."));
		Press("Tabs", "3", A);
		Assert.Equal("3 packets", Text("buddyWidget", "List/ScrollView/2/Count", A));
		Assert.Equal("Friend packets left today: 3", Text("buddyWidget", "LeftTime", A));
		// OneGet opens every friend's packet with one type-3 request for period 2.
		Press("buddyWidget", "Btns/OneGet", A);
		Assert.Contains("active_sid: 2031, period: 2, type: 3", SentOnce(AGet));
		Assert.True(Award(A, "icon", "num", "40"));
		// After OneGet, no packet rows remain on the friends' tab.
		Assert.Empty(BaseView.showViewDic[A].GetComponentsInChildren<AGGiftWidget>());
		Tap<CommonGetAwardView>(A, "ok");
		Press("Tabs", "4", A);
		// Tab 4 lists the log, oldest first.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[A].GetComponentsInChildren<UILabel>().Where(l => l.name == "info").Select(l => l.text)
			.SequenceEqual(new[] { "You shook a system packet x1", "Alice sent you a friend packet x2" }), 300));
		TestGame.Stop();
	}

	[Fact]
	public void Anniversary_gifts_go_to_the_friend_chosen_in_the_friends_period()
	{
		OpenAnniversary();
		SendTwoToAlice<AGGetGiftWidget, AGSendGiftWidget>(A);
		// Checked after the send because the default blessing fills the field.
		Assert.Equal("2 characters left", Text("Buddy", "Bless/Hint", A)); // the default blessing within its limit
		Assert.Contains("active_sid: 2031, num: 2, type: 2, uid: \"10002\", blessing: \"Happy anniversary!\", period: 2", SentOnce("/sgame/active_port/active_anniversary_fight_send_gift"));
		Assert.True(Tip("Gifts sent."));
		Assert.Equal(300, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	[Fact]
	public void Anniversary_gift_awards_list_the_claimable_first_and_a_claimed_one_last()
	{
		OpenAnniversary();
		PressAt(A, "Content/Btns/Award");
		// Labels under btn are the claim buttons' own text, not row text.
		string[] Rows(string label) => BaseView.showViewDic[A].GetComponentsInChildren<AnniversaryGiftAwardWidget>().SelectMany(w => w.GetComponentsInChildren<UILabel>())
			.Where(l => l.name == label && l.transform.parent.name != "btn").Select(l => l.text).ToArray();
		Assert.True(TestGame.RunUntil(() => Rows("Label").SequenceEqual(new[] { "Send 1 gifts", "Receive 2 gifts", "Receive 8 gifts" }), 300));
		Assert.Equal(new[] { "1/1", "1/2", "1/8" }, Rows("progress"));
		Assert.False(AnyShown("YearGiftaward(Clone)", A, "Content/itemRoot/item")); // the rows' template
		Tap<AnniversaryGiftAwardWidget>(A, "btn");
		Assert.Contains("active_sid: 2031, id: 1, type: 1", SentOnce("/sgame/active_port/active_year_fight_get_award"));
		Assert.True(Award(A, "icon", "num", "20"));
		// Once claimed, the send row drops from first to last and the others keep their order.
		Assert.True(TestGame.RunUntil(() => Rows("Label").SequenceEqual(new[] { "Receive 2 gifts", "Receive 8 gifts", "Send 1 gifts" })));
		TestGame.Stop();
	}

	[Theory]
	[InlineData("YearGift", Y, "Shake the phone while system packets fall; send packets to your guild and friends.")]
	[InlineData("AnniversaryGift", A, "Send gifts to your guild and friends while each period runs.")]
	public void Gift_events_rules_list_their_rows(string icon, string view, string rule)
	{
		Open(icon, view);
		PressAt(view, "Content/Common/help");
		Assert.True(TestGame.Reads(rule));
		// The templates stay hidden while their copies show.
		Assert.False(AnyShown(view + "(Clone)", view, "Help", "Help/item", "Help/ruleMsg", "GAwards")); // the rules', their rows' and the award popup's templates
		TestGame.Stop();
	}

	/// <summary>The server's push of a friend's new packet, as the event's push command carries it: a row more on the friends' tab and its dot.</summary>
	static void FriendPacketPushed(string view, string push)
	{
		Press("Tabs", "3", view);
		// The payload adds a third friend row from Bob with 4 packets.
		TestGame.Server.Push(push, "{friend_gift,{10,\"10003\",\"Bob\",4}}", "sendMsgCmd", "\"" + push + "\"");
		string[] counts = null;
		// Waits until there are exactly three Count labels and the third reads 4 packets.
		Assert.True(TestGame.RunUntil(() => (counts = BaseView.showViewDic[view].GetComponentsInChildren<UILabel>().Where(l => l.name == "Count").Select(l => l.text).ToArray())
			.Length == 3 && counts[2] == "4 packets", 300));
		// The friends' tab shows its dot for the new packet.
		Assert.True(At(view, "Content/Tabs/3/Point").activeSelf);
	}

	[Fact]
	public void New_year_gifts_pushed_in_show_at_once_and_a_system_winner_rolls_by()
	{
		Open("YearGift", Y);
		// A system-winner broadcast: Rival won 500 role_money, shown as Gold in the scrolling
		// banner.
		TestGame.Server.Push("send_active_year_gift_msg", "{sys_gift_broadcast,\"Rival\",[{role_money,500}]}", "sendMsgCmd", "\"send_active_year_gift_msg\"");
		Assert.True(TestGame.RunUntil(() => Text("PaoMaDeng", "Content", Y) == "Rival shook out Gold*500!", 300));
		FriendPacketPushed(Y, "send_active_year_gift_msg");
		TestGame.Stop();
	}

	[Fact]
	public void Anniversary_gifts_pushed_in_show_at_once()
	{
		OpenAnniversary();
		FriendPacketPushed(A, "send_active_anniversary_gift_msg");
		TestGame.Stop();
	}
}
