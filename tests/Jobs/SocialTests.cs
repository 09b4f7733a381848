using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Chat, friends, mail, leaderboards, tasks, achievements and titles.</summary>
public class SocialTests
{
	[Fact]
	public void Chat_opens_on_the_world_channel_with_its_history()
	{
		ActivityTests.OpenFromCity("Chat", "ChatView");
		Assert.Equal(new[] { "Hello world", "Anyone for the arena?" }, ChatModel.inst.ChatWorld.ChatList.Select(c => c.chatContent));
		ChatWorldWidgets world = BaseView.showViewDic["ChatView"].GetComponentInChildren<ChatWorldWidgets>();
		Assert.Equal("Send (5)", world.transform.Find("Center/SendBtn/Label").GetComponent<UILabel>().text);
		UICamera.Click(world.transform.Find("Center/SendBtn").gameObject);
		Assert.True(ActivityTests.Tip("Reach level 10 to chat in the world channel."));
		Assert.Empty(ActivityTests.Sent("/sgame/chat"));
		// A player's head in the world list opens that player's card.
		foreach (var (name, uid) in new[] { ("Alice", "10002"), ("Bob", "10003") })
		{
			Chat chat = world.GetComponentsInChildren<Chat>().Single(c => c.chatBaseData.user.Nickname == name);
			TestGame.Press(chat.transform.Find("Head").GetComponentsInChildren<FUIButton>().Single(b => b.name == "icon"));
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("ChatUserInfoView") && EquipmentTests.Label("ChatUserInfoView", "Content/Name") != ""));
			Assert.Equal(name, EquipmentTests.Label("ChatUserInfoView", "Content/Name"));
			Assert.Contains("uid: \"" + uid + "\"", ActivityTests.Sent("/sgame/chat/get_role_info").Last());
			TestGame.Click("ChatUserInfoView", "Close");
			Assert.True(TestGame.RunUntil(() => !TestGame.Shown("ChatUserInfoView")));
		}
		// 22 system broadcasts, more than the system list keeps, each listed as it comes; then Bob's world line, and the chat opens again,
		// its world tab listing the broadcasts too.
		TestGame.Click("ChatView", "Close");
		for (int i = 1; i <= 22; i++)
		{
			TestGame.Server.Push("broadcast", "[{2," + (1765600100 + i) + ",\"Notice " + i + "\"}]");
			Assert.True(TestGame.RunUntil(() => ChatModel.inst.ChatSystem.ChatList.LastOrDefault()?.chatContent == "Notice " + i));
		}
		TestGame.Server.Push("chat", "[{1,0,\"10003\",\"103\",\"Bob\",20,1765600300,\"Arena at eight?\",0,0}]");
		Assert.True(TestGame.RunUntil(() => ChatModel.inst.ChatWorld.ChatList.Last().chatContent == "Arena at eight?"));
		TestGame.Click("MainUIView", "Chat");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ChatView")));
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["ChatView"].GetComponentInChildren<ChatWorldWidgets>()?.GetComponentsInChildren<Chat>().Any(c => c.chatBaseData?.chatContent == "Notice 22") == true));
		// A broadcast's row reads its time (1765600122, 04:28 UTC) as Bob's line reads his.
		Chat[] rows = BaseView.showViewDic["ChatView"].GetComponentInChildren<ChatWorldWidgets>().GetComponentsInChildren<Chat>();
		Assert.Equal(("[04:28]", "[04:31]"), (rows.Single(c => c.chatBaseData.chatContent == "Notice 22").time.text, rows.Single(c => c.chatBaseData.chatContent == "Arena at eight?").time.text));
		// The recording countdown shows only while the voice input's record button is held.
		Transform chatView = BaseView.showViewDic["ChatView"].transform, center = chatView.GetComponentInChildren<ChatWorldWidgets>().transform.Find("Center");
		Assert.False(chatView.Find("Content/VoiceTips").gameObject.activeSelf);
		Assert.False(BarTip("ChatView"));
		AtRest("ChatView", "world", "me", "other", "system", "me/Info/Face", "other/Info/Face", "system/Info/Face");
		UICamera.Click(center.Find("voiceSwitch").gameObject);
		UICamera.Press(center.Find("recordBtn").gameObject, true);
		Assert.True(chatView.Find("Content/VoiceTips").gameObject.activeSelf);
		UICamera.Press(center.Find("recordBtn").gameObject, false);
		Assert.False(chatView.Find("Content/VoiceTips").gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void A_world_line_keeps_its_text_with_a_colon_after_a_face()
	{
		// (Chat.cs mend) Bob's line: face 1, then text that holds a colon; the row shows the face's room and all the text
		ActivityTests.OpenFromCity("Chat", "ChatView");
		TestGame.Server.Push("chat", "[{1,0,\"10003\",\"103\",\"Bob\",20,1765600300,\"#1Score: 3-0\",0,0}]");
		Chat row = null;
		Assert.True(TestGame.RunUntil(() => (row = BaseView.showViewDic["ChatView"].GetComponentInChildren<ChatWorldWidgets>().GetComponentsInChildren<Chat>().FirstOrDefault(c => c.chatBaseData?.chatContent == "#1Score: 3-0")) != null));
		Assert.Equal("\u3000\u3000Score: 3-0", row.word.text);
		TestGame.Stop();
	}

	[Fact]
	public void A_private_talk_past_its_50_lines_drops_the_oldest_and_keeps_the_newest()
	{
		// (ChatData.cs mend) Alice sends 51 private lines: the talk keeps its newest 50
		EquipmentTests.MainCity();
		TestGame.Server.Push("chat", "[" + string.Join(",", Enumerable.Range(1, 51).Select(i => "{3,0,\"10002\",\"102\",\"Alice\",12," + (1765600000 + i) + ",\"Hi " + i + "\",1,0}")) + "]");
		Assert.True(TestGame.RunUntil(() => ChatModel.inst.ChatPrivate.Count == 50));
		TestGame.RunUntil(() => false, 30);
		Assert.Equal(Enumerable.Range(2, 50).Select(i => "Hi " + i), ChatModel.inst.ChatPrivate.ChatList.Select(c => c.chatContent));
		TestGame.Stop();
	}

	[Fact]
	public void Chat_user_card_shows_the_player_and_blacklists_them()
	{
		// Alice and Bob, both recent contacts, each send a private message: the chat opens on the first one's conversation,
		// and Bob's is still unread.
		EquipmentTests.MainCity(ActivityTests.Replies("sgame/chat/get_chat_info", ActivityTests.Changed("sgame/chat/get_chat_info",
			"1765600000,1}]", "1765600000,1}, {\"10003\",\"103\",\"Bob\",20,1765600000,1,1765590000,0}]")));
		TestGame.Server.Push("chat", "[{3,0,\"10002\",\"102\",\"Alice\",12,1765600002,\"Hi\",1,0}]");
		TestGame.Server.Push("chat", "[{3,0,\"10003\",\"103\",\"Bob\",20,1765600001,\"Arena?\",0,0}]");
		Assert.True(TestGame.RunUntil(() => ChatModel.inst.ChatPrivate.Count == 2 && ChatModel.inst.ReceiverPrivateMsg));
		GameObject city = BaseView.showViewDic["MainUIView"].gameObject;
		TestGame.Click("MainUIView", "Chat");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ChatView") && BaseView.showViewDic["ChatView"].GetComponentInChildren<ChatPrivateWidgets>() != null && !city.activeSelf));
		Assert.Equal("Alice", ChatModel.inst.currentPrivateTarget.user.Nickname);
		Assert.True(ChatModel.inst.ReceiverPrivateMsg);
		// Opened again, the chat lists the recent contacts: Alice's conversation is read, Bob's not.
		TestGame.Click("ChatView", "Close");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("ChatView")));
		TestGame.Click("MainUIView", "Chat");
		ChatRecent[] rows = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ChatView") && (rows = BaseView.showViewDic["ChatView"].GetComponentsInChildren<ChatRecent>()).Length == 2));
		Assert.Equal(new[] { ("Alice", false), ("Bob", true) }, rows.Select(r => (r.mName.text, r.UI_ChatTipsPoint.activeSelf)).OrderBy(r => r.Item1));
		UICamera.Click(rows.Single(r => r.mName.text == "Alice").transform.Find("Head").GetComponentsInChildren<FUIButton>().First(b => b.OnClickCallback != null).gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ChatUserInfoView") && EquipmentTests.Label("ChatUserInfoView", "Content/Name") != ""));
		Assert.Contains("uid: \"10002\"", ActivityTests.Sent("/sgame/chat/get_role_info").Single());
		Assert.Equal("Alice", EquipmentTests.Label("ChatUserInfoView", "Content/Name"));
		Assert.Equal("Guild: Dawn", EquipmentTests.Label("ChatUserInfoView", "Content/Team"));
		AtRest("ChatUserInfoView", "CircleBar");
		Assert.Equal("Power: 4200", EquipmentTests.Label("ChatUserInfoView", "Content/Power"));
		Assert.False(TestGame.Find<Transform>("ChatUserInfoView", "AddFriend").gameObject.activeSelf); // a friend already
		TestGame.Click("ChatUserInfoView", "Black");
		ActivityTests.Confirm();
		Assert.True(TestGame.RunUntil(() => ChatModel.inst.blackList.Any(u => u.Uid == "10002")));
		Assert.Contains("uid: \"10002\"", ActivityTests.Sent("/sgame/chat/add_to_blacklist").Single());
		// Bob's conversation opened, no private message is left unread.
		TestGame.Click("ChatUserInfoView", "Close");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("ChatUserInfoView")));
		TestGame.Press(rows.Single(r => r.mName.text == "Bob").mChatBtn);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["ChatView"].GetComponentInChildren<ChatPrivateWidgets>() != null));
		Assert.Equal("Bob", ChatModel.inst.currentPrivateTarget.user.Nickname);
		Assert.False(ChatModel.inst.ReceiverPrivateMsg);
		TestGame.Stop();
	}

	// A level-11 player: the city asks for the blacklist as it shows (chat opens at level 10), and Chat is pressed as soon
	// as the player can, so the chat info is asked for after the blacklist's reply.
	[Fact]
	public void Chat_of_a_level_11_player_loads_the_blacklist_and_a_world_send_uses_up_one_send()
	{
		ActivityTests.OpenFromCity("Chat", "ChatView", PvpTests.Player(6600, TestGame.Replies()));
		Assert.Equal(new[] { "Hello world", "Anyone for the arena?" }, ChatModel.inst.ChatWorld.ChatList.Select(c => c.chatContent));
		Transform world = BaseView.showViewDic["ChatView"].GetComponentInChildren<ChatWorldWidgets>().transform;
		UICamera.Click(world.Find("Center/SendBtn").gameObject);
		Assert.True(ActivityTests.Tip("Type a message to send."));
		Assert.Empty(ActivityTests.Sent("/sgame/chat"));
		world.Find("Center/Input").GetComponent<UIInput>().value = "Arena at eight?";
		UICamera.Click(world.Find("Center/SendBtn").gameObject);
		Assert.True(TestGame.RunUntil(() => world.Find("Center/SendBtn/Label").GetComponent<UILabel>().text == "Send (4)"));
		Assert.Contains("channel: 1, type: 0, str: \"Arena at eight?\"", ActivityTests.Sent("/sgame/chat").Single());
		// Once the 10 s cooldown has run out (the input takes text again), the next message goes out.
		Assert.True(TestGame.RunUntil(() => world.Find("Center/Input").GetComponent<UIInput>().enabled, 600));
		world.Find("Center/Input").GetComponent<UIInput>().value = "Who else?";
		UICamera.Click(world.Find("Center/SendBtn").gameObject);
		Assert.True(TestGame.RunUntil(() => world.Find("Center/SendBtn/Label").GetComponent<UILabel>().text == "Send (3)"));
		UICamera.Click(world.Find("Center/FaceBtn").gameObject);
		ChatFaceView face = null;
		Assert.True(TestGame.RunUntil(() => (face = world.GetComponentInChildren<ChatFaceView>()) != null && face.mGrid.transform.childCount == 24));
		Assert.False(face.mFace.gameObject.activeSelf); // the emoji template rests hidden beside its copies
		EquipmentTests.PressAt("ChatView", "Content/Top/4");
		ChatBlackWidgets black = null;
		Assert.True(TestGame.RunUntil(() => (black = BaseView.showViewDic["ChatView"].GetComponentInChildren<ChatBlackWidgets>()) != null
			&& black.transform.Find("Content/sortItem/itemUIGrid").childCount == 1));
		Transform row = black.transform.Find("Content/sortItem/itemUIGrid").GetChild(0);
		Assert.Equal("Carol", row.Find("playerName").GetComponent<UILabel>().text);
		Assert.Equal("No guild", row.Find("guildName").GetComponent<UILabel>().text);
		TestGame.Stop();
	}

	// The title bar's currency tip, which its bar shows only while a coin is held.
	static bool BarTip(string view) => PveTests.BarTip(BaseView.showViewDic[view]);

	// The view's templates (at its root) rest hidden, as does the player head template that each row holds: the code shows their copies.
	internal static void AtRest(string view, params string[] templates)
	{
		Transform v = BaseView.showViewDic[view].transform;
		Assert.Empty(TestGame.ShownOf(v, templates));
		Assert.DoesNotContain(v.GetComponentsInChildren<Transform>(), t => t.name == "UserHead");
	}

	// The friends screen from the main city's second row (folded behind its arrow), on its friend list.
	internal static BuddyItem[] OpenFriends(string replies = null)
	{
		EquipmentTests.MainCity(replies);
		TestGame.Click("MainUIView", "secend");
		TestGame.Click("MainUIView", "BuddySystem");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BuddySystemView") && Friends().Length == 2, 600));
		return Friends();
	}

	static BuddyItem[] Friends() => BaseView.showViewDic["BuddySystemView"].GetComponentsInChildren<BuddyItem>().Where(i => i.m_playerInfo != null).ToArray();

	[Fact]
	public void Friends_list_the_players_friends_and_one_is_removed()
	{
		var rows = OpenFriends();
		Assert.Single(ActivityTests.Sent("/sgame/relations/get_relations"));
		Assert.Equal(new[] { "Alice", "Bob" }, rows.Select(r => r.m_playerName.text).OrderBy(n => n));
		Assert.Equal("Friends: 2/50", TestGame.Find<FUILabel>("BuddySystemView", "count").text);
		Assert.False(BarTip("BuddySystemView"));
		AtRest("BuddySystemView", "buddyListPanel", "giveAwayPowerBuddyPanel", "buddyListPanel/buddyBattle/Loading", "giveAwayPowerBuddyPanel/buddyBattle/Loading", "giveAwayPowerBuddyPanel/buddyBattle",
			"giveAwayPowerBuddyPanel/buddyBattle/ChooseRoleView", "giveAwayPowerBuddyPanel/buddyBattle/ChooseRoleView/Content/template/Role", "giveAwayPowerBuddyPanel/buddyBattle/Content/Role/hero/starPrefab", "giveAwayPowerBuddyPanel/buddyBattle/UserHead");
		Assert.Equal("Last login 2 h ago", rows.Single(r => r.m_playerName.text == "Bob").m_lastLoginTime.text); // 1765590000, offline
		Assert.Equal(new[] { "Legion: Dawn", "No guild" }, rows.OrderBy(r => r.m_playerName.text).Select(r => r.m_guildName.text)); // Bob has none
		UICamera.Click(rows.Single(r => r.m_playerName.text == "Bob").m_button1.gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Remove Bob from your friends?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		ActivityTests.Confirm();
		Assert.True(TestGame.RunUntil(() => Friends().Length == 1));
		Assert.Equal("Alice", Friends()[0].m_playerName.text);
		Assert.Equal("/sgame/relations/delete {uid: \"10003\"}", ActivityTests.Sent("/sgame/relations/delete").Single());
		TestGame.Stop();
		// A friend list the server refuses: its message box says so under a plain title.
		EquipmentTests.MainCity(ActivityTests.Replies("/sgame/relations/get_relations", "\"busy\""));
		TestGame.Click("MainUIView", "secend");
		TestGame.Click("MainUIView", "BuddySystem");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal(("Notice", "busy"), (((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Title.text, ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text));
		TestGame.Stop();
		// Alice blacklisted (her stamina collected) is left out; Bob's stamina waits: the stamina tab has its red dot.
		EquipmentTests.MainCity(ActivityTests.Replies("/sgame/relations/get_relations", ActivityTests.Changed("/sgame/relations/get_relations", "1765600000,0,0,0,1,0,1,0,0}", "1765600000,0,0,1,1,0,0,0,0}")));
		TestGame.Click("MainUIView", "secend");
		TestGame.Click("MainUIView", "BuddySystem");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BuddySystemView") && Friends().Length == 1, 600));
		Assert.Equal("Bob", Friends()[0].m_playerName.text);
		Assert.True(TestGame.Find<FUIButton>("BuddySystemView", "giveAwayPowerButton").transform.Find("RedPoint").gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void The_stamina_tab_sends_stamina_to_each_friend_once_and_collects_theirs()
	{
		OpenFriends();
		TestGame.Click("BuddySystemView", "giveAwayPowerButton");
		TestGame.Press(TestGame.Find<FUIButton>("BuddySystemView", "left"));
		Assert.True(ActivityTests.Tip("Stamina sent."));
		TestGame.Press(TestGame.Find<FUIButton>("BuddySystemView", "left"));
		Assert.True(ActivityTests.Tip("No friend to send stamina to."));
		Assert.Equal("/sgame/relations/pve_operation {type: 2, uid: \"10002,10003\"}", ActivityTests.Sent("/sgame/relations/pve_operation").Single());
		TestGame.Press(TestGame.Find<FUIButton>("BuddySystemView", "right"));
		Assert.True(ActivityTests.Tip("Collected stamina from 2 friends: +2 stamina."));
		Assert.Equal(62, UserInfoModel.inst.PvePoint); // the bar gains what the tip says
		TestGame.Stop();
	}

	// The friends screen's search tab, pressed as soon as the player can, once it lists the recommended players.
	static SearchBuddyItem[] SearchTab(int rows, string replies = null)
	{
		EquipmentTests.MainCity(replies);
		TestGame.Click("MainUIView", "secend");
		TestGame.Click("MainUIView", "BuddySystem");
		TestGame.Click("BuddySystemView", "searchBuddyButton");
		return SearchRows(rows);
	}

	static SearchBuddyItem[] SearchRows(int count)
	{
		SearchBuddyItem[] rows = null;
		Assert.True(TestGame.RunUntil(() => (rows = BaseView.showViewDic["BuddySystemView"].GetComponentsInChildren<SearchBuddyItem>()).Length == count, 600));
		return rows;
	}

	// The recommend tab pressed at once: the friend list's reply and the recommend list's are each read as their own.
	[Fact]
	public void Friends_list_and_its_recommend_list_each_read_their_own_reply()
	{
		var rows = SearchTab(2);
		Assert.Equal(new[] { "Cara", "Dane" }, rows.Select(r => r.m_playerName.text));
		Assert.Equal(new[] { "Guild: Dusk", "No guild" }, rows.Select(r => r.m_guildName.text));
		Assert.Equal("/sgame/relations/recommend {index: 1}", ActivityTests.Sent("/sgame/relations/recommend").Single());
		Assert.Equal(new[] { "Alice", "Bob" }, BuddySystemModel.s_instance.BuddyInfoFromServerList.Select(b => b.m_playerName).OrderBy(n => n));
		TestGame.Stop();
	}

	[Fact]
	public void A_recommended_player_sent_without_the_blacklist_and_title_fields_is_listed()
	{
		string route = "/sgame/relations/recommend"; // Dane's entry ends at field 10: no blacklist flag (field 11, which the parser checks for) nor title
		var rows = SearchTab(2, ActivityTests.Replies(route, ActivityTests.Changed(route, "1765500000,1,0,0,0,0,1,0,0}", "1765500000,1,0,0,0,0}")));
		Assert.Equal(new[] { "Cara", "Dane" }, rows.Select(r => r.m_playerName.text));
		TestGame.Stop();
	}

	[Fact]
	public void Friend_search_shows_the_player_of_the_name_typed_and_add_sends_them_a_request()
	{
		SearchTab(2);
		TestGame.Find<UIInput>("BuddySystemView", "content").value = "Dora";
		TestGame.Click("BuddySystemView", "searchButton");
		var rows = SearchRows(1);
		Assert.Equal("/sgame/relations/search {target: \"Dora\"}", ActivityTests.Sent("/sgame/relations/search").Single());
		Assert.Equal("Guild: Dawn", rows[0].m_guildName.text);
		Assert.Equal("Add", rows[0].m_applyLabel.text);
		EquipmentTests.Tap<SearchBuddyItem>("BuddySystemView", "applyButton");
		Assert.True(TestGame.RunUntil(() => rows[0].m_applyLabel.text == "Requested"));
		Assert.Equal("/sgame/relations/apply {uid: \"10007\"}", ActivityTests.Sent("/sgame/relations/apply").Single());
		Assert.True(BuddySystemModel.s_instance.ApplyCacheDic.ContainsKey("10007"));
		TestGame.Stop();
	}

	[Fact]
	public void Searching_for_ones_own_name_sends_nothing()
	{
		SearchTab(2);
		TestGame.Find<UIInput>("BuddySystemView", "content").value = "Tester";
		TestGame.Click("BuddySystemView", "searchButton");
		Assert.True(ActivityTests.Tip("That is you."));
		Assert.Empty(ActivityTests.Sent("/sgame/relations/search"));
		TestGame.Stop();
	}

	[Fact]
	public void A_friend_request_accepted_joins_the_friends()
	{
		OpenFriends();
		TestGame.Click("BuddySystemView", "applyBuddyButton");
		BuddyItem request = null;
		Assert.True(TestGame.RunUntil(() => (request = Friends().SingleOrDefault(r => r.m_playerName.text == "Evan")) != null));
		TestGame.RunUntil(() => false, 1); // the row made by the reply is drawn (and started) before the player can tap it
		Assert.Equal("Last login 2 h ago", request.m_lastLoginTime.text); // 1765590000, offline
		string log = TestGame.Logged(() => UICamera.Click(request.m_button0.gameObject));
		Assert.DoesNotContain("Exception", log);
		Assert.True(ActivityTests.Tip("You and Evan are now friends."));
		Assert.Equal("/sgame/relations/apply_handle {uid: \"10008\", type: 1}", ActivityTests.Sent("/sgame/relations/apply_handle").Single());
		Assert.True(TestGame.RunUntil(() => ActivityTests.Sent("/sgame/relations/get_relations").Length == 2)); // the requests tab asks for the lists again
		TestGame.Stop();
		// Evan's own list full (his field 12): accepting all names him and accepts no one.
		OpenFriends(ActivityTests.Replies("/sgame/relations/get_relations", ActivityTests.Changed("/sgame/relations/get_relations", "1765590000,1,0,0,0,1,1,0,0}", "1765590000,1,0,0,0,1,1,1,0}")));
		TestGame.Click("BuddySystemView", "applyBuddyButton");
		TestGame.Click("BuddySystemView", "right");
		ActivityTests.Confirm();
		Assert.True(ActivityTests.Tip("Evan's friend list is full."));
		Assert.Empty(ActivityTests.Sent("/sgame/relations/apply_handle_all"));
		TestGame.Stop();
	}

	[Fact]
	public void Removing_the_long_absent_friends_when_none_is_away_5_days_sends_nothing_and_with_Bob_away_6_removes_them()
	{
		foreach (bool away in new[] { false, true })
		{
			OpenFriends(away ? ActivityTests.Replies("/sgame/relations/get_relations", ActivityTests.Changed("/sgame/relations/get_relations", "\"Bob\",8,\"none\",1765590000", "\"Bob\",8,\"none\",1765071600")) : null);
			UICamera.Click(TestGame.Find<FUIButton>("BuddySystemView", "AllDeleteBtn").gameObject);
			ActivityTests.Confirm();
			Assert.True(ActivityTests.Tip(away ? "The friends away for 5 days or more are removed." : "No friend has been away for 5 days or more."));
			Assert.Equal(away ? 1 : 0, ActivityTests.Sent("/sgame/relations/delete_all").Length);
			if (!away) Assert.Equal(2, Friends().Length);
			TestGame.Stop();
		}
	}

	// The mailbox from the main city's second row; it opens on its first mail.
	static Email[] OpenMail(string replies = null)
	{
		EquipmentTests.MainCity(replies);
		// The login's red dot (role/get_user_info slot 1) stands for the unread mails until the mailbox is read.
		Assert.True(TestGame.RunUntil(() => MailDot().activeSelf));
		TestGame.Click("MainUIView", "secend");
		TestGame.Click("MainUIView", "Email");
		Email[] mails = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("EmailView") && (mails = BaseView.showViewDic["EmailView"].GetComponentsInChildren<Email>()).Length == EmailModel.inst.emailDic.Count
			&& mails.All(m => m.titleName.text != ""), 600));
		return mails;
	}

	static GameObject MailDot() => TestGame.Find<FUIButton>("MainUIView", "Email").transform.Find("point").gameObject;

	[Fact]
	public void Mail_shows_the_mails_reads_the_first_and_claims_the_attachments()
	{
		// The first mail also carries Fenna (not held).
		string replies = ActivityTests.Replies("/sgame/mail/get_mails", ActivityTests.Changed("/sgame/mail/get_mails", "[{rmb,50}]", "[{rmb,50},{hero,\"106\",0,1}]"));
		TestGame.Reply(replies, "/sgame/mail/read", "{1,{\"m1\",\"Thank you for joining us. Here is a gift.\",[{rmb,50},{hero,\"106\",0,1}]}}");
		TestGame.Reply(replies, "/sgame/mail/take_all", "[{rmb,50},{hero,\"106\",0,1}]");
		var mails = OpenMail(replies);
		Assert.Equal(new[] { "Welcome gift", "Server news" }, mails.Select(m => m.titleName.text));
		Assert.Equal("From: Game Master", mails[0].addresser.text);
		Assert.False(BarTip("EmailView"));
		AtRest("EmailView", "Item", "GetAward");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("EmailView", "EmailWord")?.text == "Thank you for joining us. Here is a gift."));
		Assert.Equal("/sgame/mail/read {uid: \"m1\"}", ActivityTests.Sent("/sgame/mail/read").Single());
		// Each tap on a row opens that mail, whichever was open before: its read sent, its text shown, its row alone lit.
		foreach (int row in new[] { 1, 0, 1 })
		{
			Assert.True(TestGame.RunUntil(() => !TestGame.NetMask() && TestGame.InputOn()));
			UICamera.Click(mails[row].gameObject);
			Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("EmailView", "EmailWord")?.text == (row == 0 ? "Thank you for joining us. Here is a gift." : "The server will be updated on Friday. Thank you for playing.")));
			Assert.Equal("/sgame/mail/read {uid: \"m" + (row + 1) + "\"}", ActivityTests.Sent("/sgame/mail/read").Last());
			Assert.Equal(new[] { row == 0, row == 1 }, mails.Select(m => m.GetComponent<UIToggle>().value));
		}
		Assert.Equal(4, ActivityTests.Sent("/sgame/mail/read").Length);
		CommonGetAwardView awards = null;
		Assert.DoesNotContain("Exception", TestGame.Logged(() =>
		{
			TestGame.Click("EmailView", "GetOneBtn");
			Assert.Equal("Aquila.Fenna", LotteryTests.TapShowcase(2));
			Assert.True(TestGame.RunUntil(() => (awards = BaseView.showViewDic["EmailView"].GetComponentsInChildren<CommonGetAwardView>(true).FirstOrDefault()) != null
				&& awards.GetComponentsInChildren<UILabel>(true).Any(l => l.name == "num" && l.text == "50")));
			LotteryTests.TapHeroIcon(awards.transform, "106", "Fenna");
			TestGame.Reply(replies, "/sgame/mail/get_mails", "{}"); // the list asked again as the popup closes: no mail left
			TestGame.Click("EmailView", "ok");
			Assert.True(TestGame.RunUntil(() => awards == null && BagModel.inst.GetRoleDataBySid("106") != null)); // credited as the popup closes
		}));
		// The emptied list closes the open mail's panel.
		Assert.True(TestGame.RunUntil(() => EmailModel.inst.emailDic.Count == 0));
		Assert.Empty(BaseView.showViewDic["EmailView"].GetComponentsInChildren<EmailWigetsView>());
		Assert.Single(ActivityTests.Sent("/sgame/mail/take_all"));
		Assert.True(TestGame.Shown("EmailView"));
		TestGame.Stop();
	}

	[Fact]
	public void Claiming_all_with_nothing_attached_sends_nothing()
	{
		OpenMail(ActivityTests.Replies("/sgame/mail/get_mails", "{[\"m2\",\"Game Master\",0,1765550000,0,\"Server news\",[],0]}"));
		// It opens on its one mail, m2, read with its own text.
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("EmailView", "EmailWord")?.text == "The server will be updated on Friday. Thank you for playing."));
		TestGame.Click("EmailView", "GetOneBtn");
		Assert.True(ActivityTests.Tip("No mail has anything to claim."));
		Assert.Empty(ActivityTests.Sent("/sgame/mail/take_all"));
		// Its one mail read, back in the city the mail button has no red dot.
		TestGame.Click("EmailView", "Close");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("EmailView") && TestGame.Shown("MainUIView") && !MailDot().activeSelf));
		TestGame.Stop();
	}

	// The titles from the profile's title button, for a player showing title 1 and owning 1 and 2 (slot 15 of role/get_user_info).
	static Transform[] OpenTitles()
	{
		AccountTests.Profile(ActivityTests.Replies("/sgame/role/get_user_info", ActivityTests.Changed("/sgame/role/get_user_info", "none,          % 15", "{\"1\",[\"1\",\"2\"]}, % 15")));
		TestGame.Click("UserInfoView", "titleBtn");
		Transform scroll = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TitleView") && (scroll = BaseView.showViewDic["TitleView"].transform.Find("Content/scrollRoot/scroll")).Cast<Transform>().Count(t => t.gameObject.activeSelf) == 3, 300));
		return scroll.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
	}

	internal static string Text(Transform row, string path) => row.Find(path).GetComponent<UILabel>().text;

	[Fact]
	public void Titles_list_the_owned_and_the_missing_and_another_owned_one_is_shown()
	{
		var rows = OpenTitles();
		Assert.Equal(new[] { "Newcomer", "Stage Hunter", "Legend" }, rows.Select(r => Text(r, "titleBg/title")));
		Assert.True(rows[0].Find("hadShow").gameObject.activeSelf);
		AtRest("TitleView", "Content/item", "Content/scrollRoot/scroll/1/propItem");
		Assert.Equal("+200", Text(rows[1].Find("grid").GetChild(0), "value")); // TitleConfig 2: HP,200
		Assert.True(TestGame.RunUntil(() => !FUIButton.isDisabledBtn, 600));
		UICamera.Click(rows[1].Find("showBtn").gameObject);
		Assert.True(ActivityTests.Tip("Your title is changed."));
		Assert.Equal("/sgame/achievement/set_title {id: 2}", ActivityTests.Sent("/sgame/achievement/set_title").Single());
		Assert.Equal("2", TitleModel.inst.CurShowTitle);
		TestGame.Stop();
	}

	[Fact]
	public void A_title_not_owned_says_where_it_comes_from_and_cannot_be_shown()
	{
		var legend = OpenTitles()[2];
		Assert.True(legend.Find("notGet").gameObject.activeSelf);
		Assert.Equal("From: Reaching level 60", Text(legend, "notGet/tips"));
		Assert.False(legend.Find("showBtn").gameObject.activeSelf);
		TestGame.Stop();
	}

	internal static RankTeamInfo[] Ranks() => BaseView.showViewDic["RankView"].GetComponentsInChildren<RankTeamInfo>().Where(r => Text(r.transform, "Name") != "").ToArray();

	// The leaderboards from the main city's second row, on the power ranking.
	static void OpenRanks(string replies = null)
	{
		EquipmentTests.MainCity(replies);
		TestGame.Click("MainUIView", "secend");
		TestGame.Click("MainUIView", "Rank");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RankView") && Ranks().Length == 3, 600));
	}

	[Fact]
	public void Leaderboards_open_on_the_power_ranking_with_the_players_rank_and_power_and_turn_to_the_peak_ranking()
	{
		OpenRanks();
		Assert.Equal(new[] { "Alice", "Bob", "Tester" }, Ranks().Select(r => Text(r.transform, "Name")));
		Assert.Equal("9000", Text(Ranks()[0].transform, "Power/Value"));
		// The player's row: the rank the label names, the power of all the player's heroes (as the hero bag sums them).
		Assert.Equal("My rank: 3", TestGame.Find<FUILabel>("RankView", "mRank").text);
		Assert.False(BarTip("RankView"));
		AtRest("RankView", "team");
		Assert.Equal("3", Text(Ranks()[2].transform, "RankNum"));
		Assert.Equal(BagModel.inst.GetAllFighing().ToString(), Text(Ranks()[2].transform, "Power/Value"));
		Assert.Equal("/sgame/rank/get_rank {type: 5}", ActivityTests.Sent("/sgame/rank/get_rank").Single());
		TestGame.Click("RankView", "Peak");
		Assert.True(TestGame.RunUntil(() => ActivityTests.Sent("/sgame/rank/get_rank").Length == 2 && RankModel.inst.PeakRankData.Count == 3));
		Assert.Equal("/sgame/rank/get_rank {type: 4}", ActivityTests.Sent("/sgame/rank/get_rank")[1]);
		TestGame.Stop();
	}

	[Fact]
	public void A_rank_row_opens_the_players_detail_with_their_defence_lineup_and_adds_them()
	{
		string replies = TestGame.Replies(), file = System.IO.Path.Combine(replies, "sgame/rank/get_rank.txt"); // Bob's row a stranger's, Dora (10007)
		System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(file).Replace("{\"10003\",\"1\",\"Bob\"", "{\"10007\",\"1\",\"Dora\""));
		OpenRanks(replies);
		UICamera.Click(Ranks()[0].transform.Find("back").gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RankArenaInfoView") && EquipmentTests.Label("RankArenaInfoView", "Content/UserInfo/Name") == "Alice", 300));
		Assert.Equal("/sgame/relations/search {target: \"Alice\"}", ActivityTests.Sent("/sgame/relations/search").Single());
		Assert.Equal("/sgame/rank/show_arena_array {uid: \"10002\"}", ActivityTests.Sent("/sgame/rank/show_arena_array").Single());
		Assert.Equal("Dawn", EquipmentTests.Label("RankArenaInfoView", "Content/UserInfo/Union/Value"));
		AtRest("RankArenaInfoView", "UserHead");
		Assert.Equal("9000", EquipmentTests.Label("RankArenaInfoView", "Content/UserInfo/DefensivePower/Value"));
		Assert.Equal(4, BaseView.showViewDic["RankArenaInfoView"].transform.Find("Content/Team/ScrollView/RootNode").childCount);
		Assert.Equal(new[] { 2, 1, 1 }, BaseView.showViewDic["RankArenaInfoView"].transform.Find("Content/Team/ScrollView/RootNode").Cast<Transform>().Take(3).Select(r => r.Find("hero/starBack/starGrid").childCount)); // stars, not levels
		Assert.Equal("Chat", EquipmentTests.Label("RankArenaInfoView", "Content/Btn/Label")); // Alice is a friend: a chat is offered, no request
		UICamera.Click(BaseView.showViewDic["RankArenaInfoView"].transform.Find("Mask").gameObject); // a tap beside the card closes it
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("RankArenaInfoView")));
		UICamera.Click(Ranks()[1].transform.Find("back").gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RankArenaInfoView") && EquipmentTests.Label("RankArenaInfoView", "Content/UserInfo/Name") == "Dora", 300));
		TestGame.Click("RankArenaInfoView", "Btn");
		Assert.True(ActivityTests.Tip("Friend request sent."));
		Assert.Equal("/sgame/relations/apply {uid: \"10007\"}", ActivityTests.Sent("/sgame/relations/apply").Single());
		Assert.Equal((int)FriendState.APPLY, RankModel.inst.TeamRankData[1].applyFriendState);
		TestGame.Stop();
	}

	[Fact]
	public void The_legion_ranking_lists_the_legions_by_vitality_a_row_opens_its_details_and_their_war_levels_show()
	{
		OpenRanks(PvpTests.Player(10500, TestGame.Replies())); // level 15: the war levels' tab opens with the legion war (FunOpenConfig 37)
		TestGame.Click("RankView", "Union");
		RankUnionInfo[] legions = null;
		Assert.True(TestGame.RunUntil(() => (legions = BaseView.showViewDic["RankView"].GetComponentsInChildren<RankUnionInfo>()).Length == 2));
		Assert.Equal(new[] { "Dragons 3", "Knights 1" }, legions.Select(l => Text(l.transform, "Name") + " " + Text(l.transform, "Head/Lv/Lv")));
		Assert.Equal("/sgame/rank/get_rank {type: 8}", ActivityTests.Sent("/sgame/rank/get_rank")[1]);
		UICamera.Click(legions[1].gameObject);
		RankUnionDetailInfo detail = null;
		Assert.True(TestGame.RunUntil(() => (detail = Object.FindObjectOfType<RankUnionDetailInfo>()) != null, 300));
		Assert.Equal("/sgame/army/get_army_rank_info {armyuid: \"a1\"}", ActivityTests.Sent("/sgame/army/get_army_rank_info").Single());
		Assert.Equal("Hold the line", Text(detail.transform, "Content/info/declaration/declaration"));
		TestGame.Click("RankView", "ArmyLevel"); // their war levels: 300 and 120 points reach GFLevelConfig 3 and 2
		UISprite[] levels = null;
		Assert.True(TestGame.RunUntil(() => (levels = BaseView.showViewDic["RankView"].GetComponentsInChildren<RankArmyLevelWidgets>().SelectMany(w => w.GetComponentsInChildren<UISprite>()).Where(l => l.name == "level").ToArray()).Length == 2));
		Assert.Equal(new[] { "level_3", "level_2" }, levels.Select(l => l.spriteName));
		TestGame.Stop();
	}

	// The daily tasks from the main city's task button, for a player on daily tasks 2301 (2/3) and 2302 (1/2) (role/get_user slot 20), or both done
	// beside the growth task 41500 (reach level 5, done at the player's level) and 150 achievement activity points (slot 30).
	// Slot 20 of the shipped role/get_user: the next target 9001, the day's daily tasks (none begun) and the growth task 41500.
	internal const string ShippedTasks = "[{\"9001\",[],0},{\"2301\",[0],0},{\"2302\",[0],0},{\"41000\",[0],0},{\"41001\",[0],0},{\"41002\",[0],0},{\"41003\",[0],0},{\"41007\",[0],0},{\"41017\",[0],0},{\"41500\",[5],0}]";

	static TaskItem[] OpenTasks(bool done = false)
	{
		string tasks = "{\"9001\",[],0},{\"2301\",[" + (done ? 3 : 2) + "],0},{\"2302\",[" + (done ? 2 : 1) + "],0}" + (done ? ",{\"41500\",[0],0}" : "");
		ActivityTests.OpenFromCity("TaskSystem", "TaskSystemView", ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", ShippedTasks, "[" + tasks + "]")
			.Replace("{0,[],0,[]}", "{0,[]," + (done ? 150 : 0) + ",[]}")));
		TaskItem[] rows = null;
		Assert.True(TestGame.RunUntil(() => (rows = BaseView.showViewDic["TaskSystemView"].GetComponentsInChildren<TaskItem>().Where(r => r.gameObject.activeSelf).ToArray()).Length == 2, 300));
		return rows;
	}

	[Fact]
	public void The_shipped_player_s_daily_tab_lists_the_days_tasks()
	{
		ActivityTests.OpenFromCity("TaskSystem", "TaskSystemView");
		TaskItem[] rows = null;
		// It opens on the achievement tab, whose growth task (reach level 5) is done; the daily tab lists the day's tasks.
		Assert.True(TestGame.RunUntil(() => (rows = BaseView.showViewDic["TaskSystemView"].GetComponentsInChildren<TaskItem>().Where(r => r.gameObject.activeSelf).ToArray()).Length == 1, 300));
		Assert.Equal("Rising hero", Text(rows[0].transform, "taskName"));
		AtRest("TaskSystemView", "taskItem", "TaskActiveAward", "Item", "GetItemView");
		EquipmentTests.PressAt("TaskSystemView", "Content/dailyQuestPanel/dailyQuestButton");
		Assert.True(TestGame.RunUntil(() => (rows = BaseView.showViewDic["TaskSystemView"].GetComponentsInChildren<TaskItem>().Where(r => r.gameObject.activeSelf).ToArray()).Length == 8, 300));
		Assert.Equal(new[] { "Arena fights", "Cosmos bursts", "Daily fights", "Daily summons", "Elite sweeps", "Galaxy fights", "Skill up", "Story sweeps" }, rows.Select(r => Text(r.transform, "taskName")).OrderBy(n => n, System.StringComparer.Ordinal));
		Assert.False(BaseView.showViewDic["TaskSystemView"].transform.Find("Content/dailyQuest/allDoneLabel").gameObject.activeSelf);
		TestGame.Stop();
	}
	[Fact]
	public void A_listed_task_without_a_TaskSystemConfig_row_leaves_the_days_tasks_listed()
	{
		// The login's task list names task 99990, which no TaskSystemConfig row holds, with no progress
		ActivityTests.OpenFromCity("TaskSystem", "TaskSystemView", ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", ShippedTasks, ShippedTasks.Replace("{\"9001\",[],0},", "{\"9001\",[],0},{\"99990\",[],0},"))));
		EquipmentTests.PressAt("TaskSystemView", "Content/dailyQuestPanel/dailyQuestButton");
		TaskItem[] rows = null;
		Assert.True(TestGame.RunUntil(() => (rows = BaseView.showViewDic["TaskSystemView"].GetComponentsInChildren<TaskItem>().Where(r => r.gameObject.activeSelf).ToArray()).Length == 8, 300));
		Assert.Equal("9001", TaskSystemModel.s_instance.m_AwardPreViewInfo?.m_ID); // the next target, listed before it
		TestGame.Stop();
	}

	[Fact]
	public void With_every_achievement_chest_claimed_the_task_button_shows_no_mark_and_the_bar_its_last_chest()
	{
		// Nothing to claim (the next target alone listed) and all sixteen achievement chests (TaskActiveConfig 100-115) claimed
		TestGame.StartAsReturningPlayer(ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", ShippedTasks, "[{\"9001\",[],0}]")
			.Replace("{0,[],0,[]}", "{0,[],1600,[" + string.Join(",", Enumerable.Range(100, 16)) + "]}")));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.RunUntil(() => false, 30);
		Assert.False(TestGame.Find<FUIButton>("MainUIView", "TaskSystem").transform.Find("point").gameObject.activeSelf); // the task button's mark: nothing to claim
		TestGame.Click("MainUIView", "TaskSystem");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TaskSystemView"), 600));
		EquipmentTests.PressAt("TaskSystemView", "Content/achievementTaskPanel/achievementTaskButton"); // the bar shows its last chest, claimed
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("TaskSystemView", "Content/achievementActive/title") == "Achievement activity: 1600/1600", 300));
		TestGame.Stop();
	}

	[Fact]
	public void Daily_tasks_list_the_days_tasks_and_the_done_one_is_claimed_as_are_a_growth_task_and_its_chest()
	{
		var rows = OpenTasks(true);
		Assert.Equal(new[] { "Daily fights", "Daily summons" }, rows.Select(r => Text(r.transform, "taskName")));
		Assert.Equal(new[] { (Def.GoodsResType.money, 500), (Def.GoodsResType.rmb, 20) }, rows.Select(r => r.GetComponentsInChildren<CommonItem>().Select(i => (CommonResourceInfo)i.baseData).Select(i => (i.Re_Type, i.Re_Num)).Single()));
		long gold = UserInfoModel.inst.Gold, rmb = UserInfoModel.inst.RMB;
		Assert.Equal("Daily activity: 0", EquipmentTests.Label("TaskSystemView", "Content/active/title"));
		UICamera.Click(rows[0].transform.Find("getReward").gameObject);
		Assert.True(TestGame.RunUntil(() => ActivityTests.Sent("/sgame/achieve/complete_achieve").Length == 1, 300));
		Assert.Equal("/sgame/achieve/complete_achieve {sid: 2301}", ActivityTests.Sent("/sgame/achieve/complete_achieve").Single());
		FUIButton ok = null;
		Assert.True(TestGame.RunUntil(() => (ok = BaseView.showViewDic["TaskSystemView"].GetComponentsInChildren<CommonGetAwardView>(true).FirstOrDefault()?.transform.Find("Content/ok").GetComponent<FUIButton>())?.OnClickCallback != null
			&& ok.transform.parent.GetComponentsInChildren<UILabel>(true).Any(l => l.name == "num" && l.text == "500"), 600));
		UICamera.Click(ok.gameObject);
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("TaskSystemView", "Content/active/title") == "Daily activity: 10", 300)); // + ActiveCount 10
		Assert.Equal(new[] { "Daily summons" }, BaseView.showViewDic["TaskSystemView"].GetComponentsInChildren<TaskItem>().Where(r => r.gameObject.activeSelf).Select(r => Text(r.transform, "taskName")));
		Assert.Equal((gold + 500, rmb), (UserInfoModel.inst.Gold, UserInfoModel.inst.RMB)); // the 500 gold the row showed, once
		TestGame.Click("TaskSystemView", "GetOneBtn"); // claim-all: the summons' 20 diamonds and the first chest's 1 gold (activity 30 of 20)
		Assert.True(TestGame.RunUntil(() => ActivityTests.Sent("/sgame/achieve/complete_all_achieve").Length == 1, 300));
		Assert.True(TestGame.RunUntil(() => (ok = BaseView.showViewDic["TaskSystemView"].GetComponentsInChildren<CommonGetAwardView>(true).FirstOrDefault()?.transform.Find("Content/ok").GetComponent<FUIButton>())?.OnClickCallback != null, 600));
		UICamera.Click(ok.gameObject);
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB != rmb, 300));
		TestGame.RunUntil(() => false, 30);
		Assert.Equal((gold + 501, rmb + 20), (UserInfoModel.inst.Gold, UserInfoModel.inst.RMB));
		Assert.Null(BagModel.inst.GetItemBySid("1"));
		// The achievement tab lists the growth task: claimed, its 50 points join the 150; then its chest (TaskActiveConfig 100) is claimed as an achievement chest.
		EquipmentTests.PressAt("TaskSystemView", "Content/achievementTaskPanel/achievementTaskButton");
		Assert.True(TestGame.RunUntil(() => (rows = BaseView.showViewDic["TaskSystemView"].GetComponentsInChildren<TaskItem>().Where(r => r.gameObject.activeSelf).ToArray()).Length == 1
			&& Text(rows[0].transform, "taskName") == "Rising hero", 300));
		Assert.Equal("Achievement activity: 150/100", EquipmentTests.Label("TaskSystemView", "Content/achievementActive/title"));
		TestGame.Press(rows[0].transform.Find("getReward").GetComponent<FUIButton>());
		Assert.True(TestGame.RunUntil(() => (ok = BaseView.showViewDic["TaskSystemView"].GetComponentsInChildren<CommonGetAwardView>().FirstOrDefault()?.transform.Find("Content/ok").GetComponent<FUIButton>())?.OnClickCallback != null
			&& ok.transform.parent.GetComponentsInChildren<UILabel>(true).Any(l => l.name == "num" && l.text == "1000"), 600));
		Assert.Contains("/sgame/achieve/complete_achieve {sid: 41500}", TestGame.Server.Requests);
		UICamera.Click(ok.gameObject);
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("TaskSystemView", "Content/achievementActive/title") == "Achievement activity: 200/100", 300));
		EquipmentTests.PressAt("TaskSystemView", "Content/achievementActive/steps/1");
		TaskActiveAward chest = null;
		Assert.True(TestGame.RunUntil(() => (chest = BaseView.showViewDic["TaskSystemView"].GetComponentInChildren<TaskActiveAward>()) != null && Text(chest.transform, "Content/Label") == "Achievement activity: 200/100", 120));
		Assert.Equal("Claim", Text(chest.transform, "Content/btn/Label"));
		UICamera.Click(chest.transform.Find("Content/btn").gameObject);
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("TaskSystemView", "Content/achievementActive/title") == "Achievement activity: 200/200", 300)); // the next chest, 101
		Assert.Equal("/sgame/achieve/liveness_award {type: 0, index: 100}", ActivityTests.Sent("/sgame/achieve/liveness_award").Single());
		TestGame.Stop();
	}
	[Fact]
	public void A_daily_task_not_done_is_not_claimed_and_its_go_opens_the_stages_or_the_summons_in_place_of_the_task_list()
	{
		var rows = OpenTasks();
		UICamera.Click(rows[0].gameObject);
		Assert.True(ActivityTests.Tip("This task is not done yet."));
		Assert.Empty(ActivityTests.Sent("/sgame/achieve/complete_achieve"));
		Assert.True(TestGame.RunUntil(() => !TestGame.NetMask()));
		UICamera.Click(rows[0].transform.Find("go").gameObject); // Daily fights (TaskGoTo LevelShow): the stages, where they are won
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && !TestGame.Shown("TaskSystemView"), 300));
		TestGame.Click("LevelView", "quit"); // back to the task list alone, the full screen they were opened from
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TaskSystemView") && !TestGame.Shown("LevelView") && !TestGame.Shown("MainUIView")
			&& (rows = BaseView.showViewDic["TaskSystemView"].GetComponentsInChildren<TaskItem>().Where(r => r.gameObject.activeSelf).ToArray()).Length == 2, 300));
		TestGame.RunUntil(() => false, 30);
		Assert.True(TestGame.RunUntil(() => !TestGame.NetMask()));
		UICamera.Click(rows[1].transform.Find("go").gameObject); // Daily summons (LotteryShow): the task list closes as the summons show
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LotteryView") && !TestGame.Shown("TaskSystemView"), 300));
		TestGame.Click("LotteryView", "closeBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TaskSystemView") && !TestGame.Shown("LotteryView"), 300));
		Assert.False(TestGame.Shown("MainUIView"));
		TestGame.Stop();
	}
	[Fact]
	public void Claiming_all_daily_awards_with_nothing_done_sends_nothing()
	{
		OpenTasks();
		UICamera.Click(BaseView.showViewDic["TaskSystemView"].transform.Find("Content/active/GetOneBtn").gameObject);
		Assert.True(ActivityTests.Tip("No daily task or chest is ready to claim."));
		Assert.Empty(ActivityTests.Sent("/sgame/achieve/complete_all_achieve"));
		TestGame.Stop();
	}
}
