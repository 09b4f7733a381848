using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GuildTests
{
	// A legion member's reply to get_army_info: {1, {id, name, badge, exp, declaration, state, members,
	// position names, rank, skill points, [{position, [member]}], renames, applications}}.
	const string MyLegion = "{1,{\"a1\",\"Knights\",\"1\",1500,\"Hold the line\",0,2,\"Chief,Vice,Elder,Elite,Member\",3,40,"
		+ "[{1,[{\"10001\",\"Tester\",12000,\"1\",50,0,0}]},{5,[{\"10002\",\"Ayla\",3000,\"2\",10,0,1}]}],0,0}}";

	static bool Tip(string text) => TestGame.RunUntil(() => TestGame.Shown("SmallTipsView")
		&& BaseView.showViewDic["SmallTipsView"].GetComponentsInChildren<UILabel>(true).Any(l => l.text == text), 120);

	static string[] Sent(string route) => TestGame.Server.Requests.Where(q => q.StartsWith(route)).ToArray();

	static void OpenJoin(string replies = null)
	{
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.Click("MainUIView", "Army");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("JoinSociatyView") && Rows().Length == 2, 300));
	}

	static SociatyJionItem[] Rows() => BaseView.showViewDic["JoinSociatyView"].GetComponentsInChildren<SociatyJionItem>(true);

	static FUILabel Label(Component c, string path) => c.transform.Find(path).GetComponent<FUILabel>();

	[Fact]
	public void The_join_screen_lists_the_legions_and_an_application_is_sent()
	{
		OpenJoin();
		SociatyJionItem knights = Rows().Single(r => Label(r, "name").text == "Knights");
		Assert.Equal("Lv.1", Label(knights, "icon/lv").text);
		Assert.Equal("(Members 12/20)", Label(knights, "membersCount").text);
		Assert.Equal("0/10", TestGame.Find<FUILabel>("JoinSociatyView", "count").text);
		UICamera.Click(knights.transform.Find("joinOrCancel").gameObject);
		Assert.True(Tip("Application sent"));
		Assert.Single(Sent("/sgame/army/apply_army {armyuid: \"a1\"}"));
		Assert.Equal("1/10", TestGame.Find<FUILabel>("JoinSociatyView", "count").text);
		Assert.Equal("Cancel", Label(knights, "joinOrCancel/label").text);
		TestGame.Stop();
	}

	[Fact]
	public void A_legion_above_the_players_level_refuses_the_application_without_a_request()
	{
		OpenJoin();
		SociatyJionItem dragons = Rows().Single(r => Label(r, "name").text == "Dragons");
		Assert.Equal("10", Label(dragons, "needLevel/count").text);
		UICamera.Click(dragons.transform.Find("joinOrCancel").gameObject);
		Assert.True(Tip("Your level is too low for this legion."));
		Assert.Empty(Sent("/sgame/army/apply_army"));
		TestGame.Stop();
	}

	[Fact]
	public void A_legion_needs_a_name_then_is_created_for_its_diamonds()
	{
		OpenJoin();
		TestGame.Click("JoinSociatyView", "createBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<CreateSociatyView>("JoinSociatyView", "CreateSociatyView(Clone)") != null
			&& TestGame.Find<FUIButton>("JoinSociatyView", "btnCreate")?.OnClickCallback != null));
		var form = TestGame.Find<CreateSociatyView>("JoinSociatyView", "CreateSociatyView(Clone)");
		Assert.Equal("300", Label(form, "Content/consumption/count").text);
		TestGame.Click("JoinSociatyView", "btnCreate");
		Assert.True(Tip("The legion name cannot be empty."));
		form.transform.Find("Content/name/Input").GetComponent<UIInput>().value = "Falcons";
		TestGame.Click("JoinSociatyView", "btnCreate");
		TestGame.Click("MessageBoxView", "Btn2");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/army/get_army_info").Length == 2));
		Assert.Single(Sent("/sgame/army/create_army {armyname: \"Falcons\", describle: \"Welcome to our legion!\", style: \"1\"}"));
		Assert.Equal("a9", SociatySystemModel.s_instance.m_sociatyID);
		Assert.Equal("Falcons", SociatySystemModel.s_instance.m_sociatyName);
		Assert.Equal(200, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}
}
