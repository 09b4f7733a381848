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
}
