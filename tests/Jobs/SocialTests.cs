using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Chat, friends, mail, leaderboards, tasks, achievements and titles (area 23).</summary>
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
		TestGame.Stop();
	}

	[Fact]
	public void Chat_user_card_shows_the_player_and_blacklists_them()
	{
		ActivityTests.OpenFromCity("Chat", "ChatView");
		EquipmentTests.PressAt("ChatView", "Content/Top/3");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["ChatView"].GetComponentInChildren<ChatRecent>() != null));
		UICamera.Click(BaseView.showViewDic["ChatView"].GetComponentInChildren<ChatRecent>().transform.Find("Head").GetComponentsInChildren<FUIButton>().First(b => b.OnClickCallback != null).gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ChatUserInfoView") && EquipmentTests.Label("ChatUserInfoView", "Content/Name") != ""));
		Assert.Contains("uid: \"10002\"", ActivityTests.Sent("/sgame/chat/get_role_info").Single());
		Assert.Equal("Alice", EquipmentTests.Label("ChatUserInfoView", "Content/Name"));
		Assert.Equal("Guild: Dawn", EquipmentTests.Label("ChatUserInfoView", "Content/Team"));
		Assert.Equal("Power: 4200", EquipmentTests.Label("ChatUserInfoView", "Content/Power"));
		TestGame.Click("ChatUserInfoView", "Black");
		ActivityTests.Confirm();
		Assert.True(TestGame.RunUntil(() => ChatModel.inst.blackList.Any(u => u.Uid == "10002")));
		Assert.Contains("uid: \"10002\"", ActivityTests.Sent("/sgame/chat/add_to_blacklist").Single());
		TestGame.Stop();
	}

	// The friends screen from the main city's second row (folded behind its arrow), on its friend list.
	static BuddyItem[] OpenFriends()
	{
		EquipmentTests.MainCity();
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
		UICamera.Click(rows.Single(r => r.m_playerName.text == "Bob").m_button1.gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Remove Bob from your friends?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		ActivityTests.Confirm();
		Assert.True(TestGame.RunUntil(() => Friends().Length == 1));
		Assert.Equal("Alice", Friends()[0].m_playerName.text);
		Assert.Equal("/sgame/relations/delete {uid: \"10003\"}", ActivityTests.Sent("/sgame/relations/delete").Single());
		TestGame.Stop();
	}

	[Fact]
	public void Removing_the_long_absent_friends_when_none_is_away_5_days_sends_nothing()
	{
		OpenFriends();
		UICamera.Click(TestGame.Find<FUIButton>("BuddySystemView", "AllDeleteBtn").gameObject);
		ActivityTests.Confirm();
		Assert.True(ActivityTests.Tip("No friend has been away for 5 days or more."));
		Assert.Empty(ActivityTests.Sent("/sgame/relations/delete_all"));
		Assert.Equal(2, Friends().Length);
		TestGame.Stop();
	}

	// The mailbox from the main city's second row; it opens on its first mail.
	static Email[] OpenMail(string replies = null)
	{
		EquipmentTests.MainCity(replies);
		TestGame.Click("MainUIView", "secend");
		TestGame.Click("MainUIView", "Email");
		Email[] mails = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("EmailView") && (mails = BaseView.showViewDic["EmailView"].GetComponentsInChildren<Email>()).Length == EmailModel.inst.emailDic.Count
			&& mails.All(m => m.titleName.text != ""), 600));
		return mails;
	}

	[Fact]
	public void Mail_shows_the_mails_reads_the_first_and_claims_the_attachments()
	{
		var mails = OpenMail();
		Assert.Equal(new[] { "Welcome gift", "Server news" }, mails.Select(m => m.titleName.text));
		Assert.Equal("From: Game Master", mails[0].addresser.text);
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("EmailView", "EmailWord")?.text == "Thank you for joining us. Here is a gift."));
		Assert.Equal("/sgame/mail/read {uid: \"m1\"}", ActivityTests.Sent("/sgame/mail/read").Single());
		TestGame.Click("EmailView", "GetOneBtn");
		CommonGetAwardView awards = null;
		Assert.True(TestGame.RunUntil(() => (awards = BaseView.showViewDic["EmailView"].GetComponentInChildren<CommonGetAwardView>(true)) != null));
		Assert.Contains("50", awards.GetComponentsInChildren<UILabel>(true).Where(l => l.name == "num").Select(l => l.text));
		Assert.Single(ActivityTests.Sent("/sgame/mail/take_all"));
		TestGame.Stop();
	}

	[Fact]
	public void Claiming_all_with_nothing_attached_sends_nothing()
	{
		OpenMail(ActivityTests.Replies("/sgame/mail/get_mails", "{[\"m2\",\"Game Master\",0,1765550000,0,\"Server news\",[],0]}"));
		TestGame.Click("EmailView", "GetOneBtn");
		Assert.True(ActivityTests.Tip("No mail has anything to claim."));
		Assert.Empty(ActivityTests.Sent("/sgame/mail/take_all"));
		TestGame.Stop();
	}
}
