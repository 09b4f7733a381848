/*
 * Drives the game's legion screens end to end as xUnit tests. Each test starts a returning player
 * against canned server replies, clicks or presses named objects, polls with TestGame.RunUntil
 * until the UI settles, then checks shown labels, model fields and the requests the server logged.
 * Member rewrites the reply files so the player logs in inside legion a1. OpenGuild, OpenActivity,
 * Activity, SummonStages, OpenGuildFight and PressTerritoryWar build on Member to reach one screen
 * each, taking (route, reply) overrides that are written before the game starts. Every test ends
 * with TestGame.Stop.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GuildTests
{
	// A legion member's reply to get_army_info: {1, {id, name, badge, exp, declaration, state, members,
	// position names, rank, appointed tech (TechEffectConfig), [{position, [member]}], renames, applications}}.
	internal const string MyLegion = "{1,{\"a1\",\"Knights\",\"1\",1500,\"Hold the line\",0,2,\"Chief,Vice,Elder,Elite,Member\",3,10000,"
		+ "[{1,[{\"10001\",\"Tester\",12000,\"101\",50,0,0}]},{5,[{\"10002\",\"Ayla\",3000,\"102\",10,0,1}]}],0,0}}";

	/// <summary>
	/// Returns RunUntil's result rather than asserting, so callers wrap it in Assert.True. It holds
	/// only when SmallTipsView is shown and one of its labels, inactive ones included, reads
	/// exactly the text given; the 120 is the limit handed to RunUntil.
	/// </summary>
	static bool Tip(string text) => TestGame.RunUntil(() => TestGame.Shown("SmallTipsView")
		&& BaseView.showViewDic["SmallTipsView"].GetComponentsInChildren<UILabel>(true).Any(l => l.text == text), 120);

	/// <summary>
	/// The match is a prefix match. A full request string with its arguments picks out that exact
	/// call, while a bare route collects every call to it. Assert.Single on a full string therefore
	/// checks both the arguments and that the call went out once, and Assert.Empty on a bare route
	/// proves no call of any kind.
	/// </summary>
	static string[] Sent(string route) => TestGame.Server.Requests.Where(q => q.StartsWith(route)).ToArray();

	/// <summary>
	/// With no replies given it uses a fresh TestGame.Replies() directory. A test that must edit a
	/// reply file first passes its own directory in instead.
	/// </summary>
	static void OpenJoin(string replies = null)
	{
		TestGame.StartAsReturningPlayer(PvpTests.Player(12000, replies ?? TestGame.Replies())); // level 15: the legion opens
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.Click("MainUIView", "Army");
		// Waiting for exactly two rows makes sure the legion list has finished filling before
		// tests pick a row by its name; 300 is the longer limit this screen's load needs.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("JoinSociatyView") && Rows().Length == 2, 300));
	}

	/// <summary>
	/// Passes true to GetComponentsInChildren, so rows on inactive objects count as well.
	/// </summary>
	static SociatyJionItem[] Rows() => BaseView.showViewDic["JoinSociatyView"].GetComponentsInChildren<SociatyJionItem>(true);

	/// <summary>The counts a shown widget's award squares read.</summary>
	static string[] Nums<W>() where W : Component => Object.FindObjectsOfType<W>().SelectMany(w => w.GetComponentsInChildren<UILabel>()).Where(l => l.name == "num").Select(l => l.text).ToArray();

	/// <summary>
	/// Transform.Find takes a slash path relative to c. A missing path leaves a null transform, and
	/// GetComponent on it throws, which stops the test at that spot. The method is internal because
	/// other test classes reuse it.
	/// </summary>
	internal static FUILabel Label(Component c, string path) => c.transform.Find(path).GetComponent<FUILabel>();

	/// <summary>
	/// Looks the view up in BaseView.showViewDic, so the view must already be shown or the lookup
	/// throws.
	/// </summary>
	static FUILabel Label(string view, string path) => Label(BaseView.showViewDic[view], path);

	[Fact]
	public void The_join_screen_lists_the_legions_and_an_application_is_sent()
	{
		OpenJoin();
		SocialTests.AtRest("JoinSociatyView", "sociatyJionItem", "FindSociatyView", "CreateSociatyView"); // templates: their copies are shown
		// Single throws unless exactly one row is named Knights, so a duplicate row fails here as
		// well.
		SociatyJionItem knights = Rows().Single(r => Label(r, "name").text == "Knights");
		Assert.Equal("Lv.1", Label(knights, "icon/lv").text);
		Assert.Equal("(Members 12/20)", Label(knights, "membersCount").text);
		// The application counter starts at 0/10. It reads 1/10 after the accepted click, which
		// shows the screen counts the player's own applications.
		Assert.Equal("0/10", TestGame.Find<FUILabel>("JoinSociatyView", "count").text);
		// UICamera.Click is used on the row's own button because every row has a joinOrCancel
		// child, and a click by name could reach the wrong one.
		UICamera.Click(knights.transform.Find("joinOrCancel").gameObject);
		Assert.True(Tip("Application sent"));
		Assert.Single(Sent("/sgame/army/apply_army {armyuid: \"a1\"}"));
		Assert.Equal("1/10", TestGame.Find<FUILabel>("JoinSociatyView", "count").text);
		// After the application the same button offers Cancel, so one button serves both actions
		// depending on the row's state.
		Assert.Equal("Cancel", Label(knights, "joinOrCancel/label").text);
		TestGame.Stop();
	}

	[Fact]
	public void A_search_needs_a_name_and_shows_the_legion_found()
	{
		OpenJoin();
		TestGame.Click("JoinSociatyView", "findBtn");
		// The variable is assigned inside the lambda so that the view found by the poll can be
		// used after it.
		FindSociatyView find = null;
		Assert.True(TestGame.RunUntil(() => (find = Object.FindObjectOfType<FindSociatyView>()) != null));
		GameObject row = find.transform.Find("Content/result/sociatyJionItem").gameObject;
		Assert.False(row.activeSelf); // no legion found yet
		// The first press has an empty input. Together with the Single check on the search request
		// below, this shows the empty press sent nothing.
		TestGame.Press(find.transform.Find("Content/findBtn").GetComponent<FUIButton>());
		Assert.True(Tip("Please enter a name."));
		find.GetComponentInChildren<UIInput>().value = "Knights";
		TestGame.Press(find.transform.Find("Content/findBtn").GetComponent<FUIButton>());
		// The same row object from the template path is filled with the result, so the test polls
		// for it to turn active and read the searched name.
		Assert.True(TestGame.RunUntil(() => row.activeSelf && Label(row.transform, "name").text == "Knights"));
		Assert.Single(Sent("/sgame/army/search_army_info {armyname: \"Knights\"}"));
		TestGame.Stop();
	}

	[Fact]
	public void A_legion_above_the_players_level_refuses_the_application_without_a_request()
	{
		// Two locals in one declaration: the fresh reply directory and the path of its legion list
		// reply.
		string replies = TestGame.Replies(), list = Path.Combine(replies, "sgame/army/get_army_info.txt");
		// The exact substring must appear in the reply file. If it does not, Replace leaves the
		// file as it was, and the level check below fails instead.
		File.WriteAllText(list, File.ReadAllText(list).Replace("\"Strong only\",2}", "\"Strong only\",3}")); // grade 3: level 20
		OpenJoin(replies);
		SociatyJionItem dragons = Rows().Single(r => Label(r, "name").text == "Dragons");
		// The row shows the required level from the rewritten grade.
		Assert.Equal("20", Label(dragons, "needLevel/count").text);
		UICamera.Click(dragons.transform.Find("joinOrCancel").gameObject);
		Assert.True(Tip("Your level is too low for this legion."));
		// A bare route, so no apply request of any argument may have gone out: the level check
		// refuses before any request is made.
		Assert.Empty(Sent("/sgame/army/apply_army"));
		TestGame.Stop();
	}

	[Fact]
	public void A_legion_needs_a_name_then_is_created_for_its_diamonds()
	{
		OpenJoin();
		TestGame.Click("JoinSociatyView", "createBtn");
		// Also waits for btnCreate's click callback, because a click that lands before the
		// callback is wired would do nothing and the empty-name tip would never show.
		Assert.True(TestGame.RunUntil(() => TestGame.Find<CreateSociatyView>("JoinSociatyView", "CreateSociatyView(Clone)") != null
			&& TestGame.Find<FUIButton>("JoinSociatyView", "btnCreate")?.OnClickCallback != null));
		var form = TestGame.Find<CreateSociatyView>("JoinSociatyView", "CreateSociatyView(Clone)");
		Assert.Equal("300", Label(form, "Content/consumption/count").text);
		TestGame.Click("JoinSociatyView", "btnCreate");
		// An empty name is refused on the client with a tip, before any confirm box appears.
		Assert.True(Tip("The legion name cannot be empty."));
		form.transform.Find("Content/name/Input").GetComponent<UIInput>().value = "Falcons";
		TestGame.Click("JoinSociatyView", "btnCreate");
		// Btn2 confirms the diamond cost in the message box. Without it, create_army is never
		// sent.
		TestGame.Click("MessageBoxView", "Btn2");
		// get_army_info goes out once when the join screen opens and again after the creation.
		// Waiting for the second call ensures the model holds the new legion before the checks.
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/army/get_army_info").Length == 2));
		Assert.Single(Sent("/sgame/army/create_army {armyname: \"Falcons\", describle: \"Welcome to our legion!\", style: \"1\"}"));
		// The id comes from the create reply, not from the join list.
		Assert.Equal("a9", SociatySystemModel.s_instance.m_sociatyID);
		Assert.Equal("Falcons", SociatySystemModel.s_instance.m_sociatyName);
		// The diamonds left after creation, read from the user model.
		Assert.Equal(200, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	// A level 15 player (the legion opens at 15) in legion a1, with a feast scroll: the login's legion slots and get_army_info say so.
	internal static string Member()
	{
		// Two paths built here: the role reply files and the army reply folder, whose files are
		// spliced into the login reply.
		string replies = TestGame.Replies(), army = Path.Combine(replies, "sgame/army/");
		string user = Path.Combine(replies, "sgame/role/get_user.txt"), info = Path.Combine(replies, "sgame/role/get_user_info.txt");
		// Changes two spots in the user reply. The experience becomes 12000, and the item pair
		// {3301,1} is added after {1001,5}; the feast test later expects 3301 gone once its scroll
		// is used. Each Replace needs its exact text, including the spacing.
		File.WriteAllText(user, File.ReadAllText(user).Replace("1200,  ", "12000,").Replace("{1001,5}]}], % 18", "{1001,5},{3301,1}]}], % 18"));
		// Replaces three empty legion slots in the user info reply. In the order they stand, they
		// become the role's legion info, MyLegion and the legion's skills, so the login itself
		// carries the legion.
		File.WriteAllText(info, File.ReadAllText(info).Replace("none,none,none,", File.ReadAllText(army + "get_role_army_info.txt")
			+ "\n," + MyLegion + ",\n" + File.ReadAllText(army + "get_army_skills.txt") + "\n,"));
		// Later get_army_info calls also get MyLegion. A variant passed to OpenGuild replaces only
		// this reply, not the copy written into the login at 113.
		TestGame.Reply(replies, "/sgame/army/get_army_info", MyLegion);
		return replies;
	}

	internal static void OpenGuild(params (string route, string term)[] variants)
	{
		string replies = Member();
		// Variants are written after Member and before the start, so each one overrides the
		// route's reply from the first request.
		foreach (var v in variants) TestGame.Reply(replies, v.route, v.term);
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.Click("MainUIView", "Army");
		// The legion screen loads several replies, so it gets the longer limit.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("SociatySystemView"), 300));
	}

	[Fact]
	public void The_hall_shows_the_legion_and_its_members_and_the_chief_puts_one_out()
	{
		OpenGuild(("/sgame/army/get_army_info", MyLegion.Replace("10,0,1}", "10,1765596400,1}"))); // Ayla last online an hour ago
		Assert.True(TestGame.RunUntil(() => Label("SociatySystemView", "Content/sociatyName/name").text == "Knights"));
		TestGame.Click("SociatySystemView", "Hall");
		// Member rows are named by member uid, so 10002 is the second member's row.
		Assert.True(TestGame.RunUntil(() => TestGame.Find<Transform>("SociatySystemView", "10002") != null));
		Hall hall = BaseView.showViewDic["SociatySystemView"].GetComponentInChildren<Hall>();
		// Compares both flags as one tuple, so a failure reports the pair.
		Assert.Equal((false, false), (BaseView.showViewDic["SociatySystemView"].transform.Find("Hall").gameObject.activeSelf, hall.transform.Find("RecruitInfo").gameObject.activeSelf)); // the hall's and its recruitment panel's templates: the code shows their copies
		Assert.All(new[] { "RoleInfo", "BaseInfo", "ApplyInfoView" }, t => Assert.False(hall.transform.Find(t).gameObject.activeSelf)); // so its member, legion info and applicants panels'
		const string info = "Content/content/sociatyInfo/";
		// Two members out of the 25 the current level allows. After the kick at 156 it reads 1/25.
		Assert.Equal("2/25", Label(hall, info + "sociatyMemberCount/count").text);
		// The legion's exp from MyLegion (1500) over what the next level needs.
		Assert.Equal("1500/3000", Label(hall, info + "sociatyLevel/progress/count").text);
		Assert.Equal("Hold the line", Label(hall, info + "back/sociatyDeclaration").text);
		// The members tip stands hidden; held, its button shows the next level's (3) member count, let go it hides.
		GameObject tip = hall.transform.Find("Content/content/Tips/tipTech").gameObject, help = hall.transform.Find("Content/content/Tips/tipTechHelpBtn").gameObject;
		Assert.False(tip.activeSelf);
		// UICamera.Press with true and then false stands for holding and letting go. The tip
		// follows the press state, not a click.
		UICamera.Press(help, true);
		Assert.True(tip.activeSelf);
		Assert.Equal("Members at the next level: 30", Label(tip.transform, "tipLabel").text);
		UICamera.Press(help, false);
		Assert.False(tip.activeSelf);
		Assert.Equal("Ayla", Label(TestGame.Find<Transform>("SociatySystemView", "10002"), "playerName").text);
		Assert.Equal("Last online: 1 h ago", Label(TestGame.Find<Transform>("SociatySystemView", "10002"), "lastLoginTime").text);
		// The player's own row (10001, the chief) hides its kick button, so no one can put
		// themselves out.
		Assert.False(TestGame.Find<Transform>("SociatySystemView", "10001").Find("button").gameObject.activeSelf);
		// Kicking needs the confirm box's Btn2, sent next. bequit_army names the target uid.
		UICamera.Click(TestGame.Find<Transform>("SociatySystemView", "10002").Find("button").gameObject);
		TestGame.Click("MessageBoxView", "Btn2");
		Assert.True(TestGame.RunUntil(() => Label(hall, info + "sociatyMemberCount/count").text == "1/25"));
		Assert.Single(Sent("/sgame/army/bequit_army {target: \"10002\"}"));
		// The level's help lists the legion's activity rules, a row each.
		TestGame.Press(TestGame.Find<FUIButton>("SociatySystemView", "tipLvHelpBtn"));
		SociatyActiveRule rules = null;
		Assert.True(TestGame.RunUntil(() => (rules = Object.FindObjectOfType<SociatyActiveRule>()) != null));
		// Counts only the non-empty labels in the rules grid. The three rules are the three filled
		// rows; blank labels are left out of the count.
		Assert.Equal(3, rules.transform.Find("Content/scroll/grid").GetComponentsInChildren<FUILabel>().Count(l => l.text != ""));
		Assert.False(hall.transform.Find("SociatyActiveRule").gameObject.activeSelf); // their template: the press shows a copy
		TestGame.Stop();
	}

	[Fact]
	public void The_chief_may_put_out_a_vice_chief_one_rank_below()
	{
		// Moves the second member from position 5 to position 2, one step below the chief's
		// position 1.
		OpenGuild(("/sgame/army/get_army_info", MyLegion.Replace("{5,[{\"10002\"", "{2,[{\"10002\""))); // Ayla is vice chief
		TestGame.Click("SociatySystemView", "Hall");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<Transform>("SociatySystemView", "10002") != null));
		// The kick button still shows for a member one position below the chief.
		Assert.True(TestGame.Find<Transform>("SociatySystemView", "10002").Find("button").gameObject.activeSelf);
		TestGame.Stop();
	}

	[Theory]
	[InlineData("{1,[{\"10001\"")] // the chief
	[InlineData("{5,[{\"10001\"")] // a member
	public void The_legion_screen_shows_its_title_bar_of_gold_diamonds_and_legion_coins(string me)
	{
		// The player's row is rewritten to position 1 or 5, so the title bar is checked for both a
		// chief and a plain member.
		OpenGuild(("/sgame/army/get_army_info", MyLegion.Replace("{1,[{\"10001\"", me)));
		CommonUserTittle bar = null;
		Assert.True(TestGame.RunUntil(() => (bar = BaseView.showViewDic["SociatySystemView"].GetComponentInChildren<CommonUserTittle>()) != null));
		// Reads the count label of each title bar slot in the order Gold, Diamonds, Power, and
		// compares them in one array.
		Assert.Equal(new[] { "10000", "500", "200" }, new[] { "Gold", "Diamonds", "Power" }.Select(s => Label(bar, "Content/" + s + "/labelCount(Clone)/Label").text));
		Assert.False(BaseView.showViewDic["SociatySystemView"].transform.Find("Content/roleRoot/names/roleName_5").gameObject.activeSelf); // the fifth name plate: the code names four members at most
		TestGame.Stop();
	}

	[Fact]
	public void A_top_level_legion_s_hall_reads_its_members_limit_and_its_members_tip_shows()
	{
		// Raising the legion exp from 1500 to 6000 puts the legion at level 4, the top level the
		// test name speaks of.
		OpenGuild(("/sgame/army/get_army_info", MyLegion.Replace(",1500,", ",6000,"))); // level 4, the top
		TestGame.Click("SociatySystemView", "Hall");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<Transform>("SociatySystemView", "10002") != null));
		Hall hall = BaseView.showViewDic["SociatySystemView"].GetComponentInChildren<Hall>();
		// The label holds colour markup, compared as it stands.
		Assert.Equal("[9f6431]Lv.[-][582c07]4[-]", Label(hall, "Content/content/sociatyInfo/sociatyLevel").text);
		Assert.Equal("2/35", Label(hall, "Content/content/sociatyInfo/sociatyMemberCount/count").text);
		Transform tip = hall.transform.Find("Content/content/Tips/tipTech");
		Assert.Equal("Max level reached: 35 members.", Label(tip, "tipLabel").text);
		// Logged collects the log written during the press. The check after it fails if an
		// exception was logged while the next level's count was looked up at the top level.
		string log = TestGame.Logged(() => UICamera.Press(hall.transform.Find("Content/content/Tips/tipTechHelpBtn").gameObject, true));
		Assert.DoesNotContain("Exception", log);
		Assert.True(tip.gameObject.activeSelf);
		// At the top level the held tip shows the top limit, 35, as the next level's count.
		Assert.Equal("Members at the next level: 35", Label(tip, "tipLabel").text);
		TestGame.Stop();
	}

	[Fact]
	public void A_members_panel_sums_her_donations_and_the_chief_appoints_her_a_rank()
	{
		OpenGuild();
		TestGame.Click("SociatySystemView", "Hall");
		Transform row = null;
		Assert.True(TestGame.RunUntil(() => (row = TestGame.Find<Transform>("SociatySystemView", "10002")) != null));
		UICamera.Click(row.gameObject);
		Transform panel = null;
		// The panel appears before its numbers arrive, so the poll also waits for the all-time
		// label to be filled.
		Assert.True(TestGame.RunUntil(() => (panel = TestGame.Find<Transform>("SociatySystemView", "SociatyRoleInfo")) != null
			&& Label(panel, "Content/playerInfo/item2/nowLabel").text != ""));
		Assert.Equal("2", Label(panel, "Content/playerInfo/item0/nowLabel").text); // today's donations {"1",2}
		Assert.Equal("12", Label(panel, "Content/playerInfo/item2/nowLabel").text); // all donations {"1",12}
		UICamera.Click(panel.Find("Content/Button0").gameObject);
		FUIButton elder = null;
		Assert.True(TestGame.RunUntil(() => (elder = TestGame.Find<Transform>("SociatySystemView", "SociatyChangePosition")?
			.GetComponentsInChildren<FUIButton>().FirstOrDefault(b => b.name == "3")) != null));
		UICamera.Click(elder.gameObject);
		TestGame.Click("MessageBoxView", "Btn2");
		// Waits for the model's own member list to show the new position, not just the request.
		Assert.True(TestGame.RunUntil(() => SociatySystemModel.s_instance.m_MemberList.Single(m => m.m_uid == "10002").m_position == 3));
		// Compares the whole list of change requests with one exact string, so a second request or
		// other arguments fail.
		Assert.Equal(new[] { "/sgame/army/change_someone_position {armyuid: \"a1\", targetuid: \"10002\", position: 3}" }, Sent("/sgame/army/change_someone_position"));
		TestGame.Press(panel.Find("Content/Buttones/CloseButton").GetComponent<FUIButton>()); // the panel closes by its close button
		// Unity's overloaded == makes a destroyed object compare equal to null, so this waits for
		// the panel to be destroyed, not just hidden.
		Assert.True(TestGame.RunUntil(() => panel == null));
		TestGame.Stop();
	}

	[Fact]
	public void The_chief_rewrites_the_declaration_but_not_to_an_empty_one()
	{
		OpenGuild();
		// The declaration, the creation banner and the cloud's mask stand hidden at open; the notice shows the declaration.
		Transform content = BaseView.showViewDic["SociatySystemView"].transform.Find("Content");
		// Reads the active flags of three children of Content together. All three stand hidden
		// until their buttons are used.
		Assert.Equal(new[] { false, false, false }, new[] { "declaration", "CreateSuccess", "wuMask" }.Select(c => content.Find(c).gameObject.activeSelf));
		TestGame.Click("SociatySystemView", "notice");
		Assert.True(content.Find("declaration").gameObject.activeSelf);
		Assert.Equal("Hold the line", Label("SociatySystemView", "Content/declaration/Content/declaration").text);
		// The press on the notice's background opens the declaration editor, whose input is named
		// content.
		TestGame.Click("SociatySystemView", "bg");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<UIInput>("SociatySystemView", "content") != null));
		Assert.False(BaseView.showViewDic["SociatySystemView"].transform.Find("changeDeclarationWidget").gameObject.activeSelf); // the editor's template: the press shows a copy
		TestGame.Click("SociatySystemView", "OK");
		// An empty declaration is refused on the client. The Single check at 252 shows it sent
		// nothing.
		Assert.True(Tip("The declaration cannot be empty."));
		TestGame.Find<UIInput>("SociatySystemView", "content").value = "Onward";
		TestGame.Click("SociatySystemView", "OK");
		Assert.True(TestGame.RunUntil(() => Label("SociatySystemView", "Content/declaration/Content/declaration").text == "Onward"));
		Assert.Single(Sent("/sgame/army/modify_army_info"));
		// The request's arguments carry the new text.
		Assert.Contains("Onward", Sent("/sgame/army/modify_army_info")[0]);
		TestGame.Stop();
	}

	[Fact]
	public void An_english_declaration_of_sixty_letters_counts_down_from_a_hundred_and_is_sent()
	{
		OpenGuild();
		TestGame.Click("SociatySystemView", "notice");
		TestGame.Click("SociatySystemView", "bg");
		UIInput input = null;
		Assert.True(TestGame.RunUntil(() => (input = TestGame.Find<UIInput>("SociatySystemView", "content")) != null));
		const string text = "Hold the line, guard the gate and leave no friend behind us.";
		input.value = text; // 60 letters: English allows 100
		// 100 − 60 = 40: the counter below the input counts down from the English limit as the
		// text is typed.
		Assert.Equal("40 characters left", input.transform.parent.Find("Label").GetComponent<UILabel>().text);
		TestGame.Click("SociatySystemView", "OK");
		Assert.True(TestGame.RunUntil(() => Label("SociatySystemView", "Content/declaration/Content/declaration").text == text));
		// Single fails if more than one modify request went out, then the one request must carry
		// the whole text.
		Assert.Contains(text, Sent("/sgame/army/modify_army_info").Single());
		TestGame.Stop();
	}

	[Fact]
	public void A_title_typed_with_a_comma_leaves_the_five_titles_apart()
	{
		OpenGuild();
		TestGame.Click("SociatySystemView", "Hall");
		FUILabel info = null;
		// The button is found by its label text, because its object name is not used here.
		Assert.True(TestGame.RunUntil(() => (info = BaseView.showViewDic["SociatySystemView"].GetComponentsInChildren<FUILabel>().FirstOrDefault(l => l.text == "Legion info")) != null));
		TestGame.Press(info.GetComponentInParent<FUIButton>());
		TestGame.Click("SociatySystemView", "EditePositionButton");
		Transform edit = TestGame.Find<Transform>("SociatySystemView", "SociatyBaseInfo").Find("Content/widgetRoot/editePositionWidget/Content");
		// Puts a comma inside the first title, the character that separates the five names in the
		// stored string.
		edit.Find("UIGrid/0").GetComponent<UIInput>().value = "Chi,ef";
		TestGame.Press(edit.Find("OK").GetComponent<FUIButton>());
		// Also waits for the network mask to go, so the model has taken the reply before the
		// checks.
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/army/modify_army_info").Length == 1 && !TestGame.NetMask()));
		// The request still carries the five names as they stood. Together with the model check
		// below, this shows the comma-bearing title was not joined into the list, which would have
		// split it into six.
		Assert.Contains("position_name: \"Chief,Vice,Elder,Elite,Member\"", Sent("/sgame/army/modify_army_info")[0]);
		Assert.Equal(new[] { "Chief", "Vice", "Elder", "Elite", "Member" }, SociatySystemModel.s_instance.m_positionName);
		TestGame.Stop();
	}

	[Fact]
	public void A_tech_takes_a_gold_donation_and_refuses_diamonds_the_player_lacks()
	{
		OpenGuild();
		TestGame.Click("SociatySystemView", "TechnicalCollege");
		Transform tech = null;
		// Tech items are named by tech id. 10000 is the tech MyLegion appoints.
		Assert.True(TestGame.RunUntil(() => (tech = TestGame.Find<TechEffectItem>("SociatySystemView", "10000")?.transform) != null));
		Assert.Equal("Shop discount", Label(tech, "name").text);
		Assert.Equal("150/300", Label(tech, "expProgress/label").text);
		Assert.Equal("Locked", Label(TestGame.Find<TechEffectItem>("SociatySystemView", "10001"), "lv").text);
		Assert.False(BaseView.showViewDic["SociatySystemView"].transform.Find("SociatyTech").gameObject.activeSelf); // the tech screen's template: its button shows a copy
		// The shown tech screen is the copy named SociatyTech(Clone); its template checked above
		// stays hidden.
		Transform page = TestGame.Find<SociatyTechView>("SociatySystemView", "SociatyTech(Clone)").transform;
		Assert.Empty(TestGame.ShownOf(page, "AppointDonateInfo")); // the appoint panel's template: the chief's appoint button shows a copy
		UICamera.Click(tech.Find("donateBtn").gameObject);
		Transform grid = null;
		// The donation grid holds two options: child 0 pays gold and child 1 pays diamonds, as the
		// two clicks below show.
		Assert.True(TestGame.RunUntil(() => (grid = TestGame.Find<UIGrid>("SociatySystemView", "UIGrid")?.transform)?.childCount == 2));
		UICamera.Click(grid.GetChild(1).Find("back").gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		// The diamond option is refused with a message box; Btn1 dismisses it without a request.
		Assert.Equal("Not enough diamonds to donate.", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		TestGame.Click("MessageBoxView", "Btn1");
		UICamera.Click(grid.GetChild(0).Find("back").gameObject);
		// The gold donation adds 10 to the tech's exp, 150 → 160 of 300.
		Assert.True(TestGame.RunUntil(() => Label(tech, "expProgress/label").text == "160/300"));
		Assert.Equal(new[] { "/sgame/army/donate_skill {armyuid: \"a1\", skill: 10000, type: 3, sid: \"9527\"}" }, Sent("/sgame/army/donate_skill"));
		// The title bar showed 10000 gold, so the gold donation cost 1000.
		Assert.Equal(9000, UserInfoModel.inst.Gold);
		// The legion contribution total after the donation, matching the +10 the award reports.
		Assert.Equal(60, SociatySystemModel.s_instance.m_AllContribution);
		CommonGetAwardView award = BaseView.showViewDic["SociatySystemView"].GetComponentInChildren<CommonGetAwardView>();
		Assert.True(TestGame.RunUntil(() => award.GetComponent<UIPanel>().AlphaVisible)); // the award shows
		Assert.Equal("Contribution +10", Label(award, "Content/other/tips").text);
		SocialTests.AtRest("SociatySystemView", "CommonGetAwardView"); // its template: the donation showed a copy
		// Closed, the donation panel opens again on the tech's button, with nothing thrown.
		Transform panel = grid.parent.parent.parent;
		TestGame.Press(panel.Find("Content/Close").GetComponent<FUIButton>());
		// Waits for the grid to be destroyed (Unity's null), so the reopening below builds a new
		// one.
		Assert.True(TestGame.RunUntil(() => grid == null));
		TestGame.Press(page.Find("Content/appointDonate/appointBtn").GetComponent<FUIButton>()); // the chief's appoint panel: a copy shown, then closed
		AppointDonateView appoint = null;
		Assert.True(TestGame.RunUntil(() => (appoint = TestGame.Find<AppointDonateView>("SociatySystemView", "AppointDonateInfo(Clone)")) != null && appoint.gameObject.activeInHierarchy));
		TestGame.Press(appoint.transform.Find("Content/closeBtn").GetComponent<FUIButton>());
		Assert.True(TestGame.RunUntil(() => appoint == null));
		// Reopening the donation panel after both panels closed must log no exception and fill
		// both options again.
		Assert.DoesNotContain("Exception", TestGame.Logged(() => TestGame.Press(tech.Find("donateBtn").GetComponent<FUIButton>())));
		Assert.True(TestGame.RunUntil(() => TestGame.Find<UIGrid>("SociatySystemView", "UIGrid")?.transform.childCount == 2));
		TestGame.Stop();
	}

	// The legion's activities: the list under the guild screen's Activity button, then one of them.
	static T OpenActivity<T>(string id, params (string, string)[] variants) where T : Component
	{
		// Variants reach OpenGuild, so any reply can be overridden before the legion screen opens.
		OpenGuild(variants);
		return Activity<T>(id);
	}

	/// <summary>From the open legion screen: its activity <paramref name="id"/>.</summary>
	internal static T Activity<T>(string id) where T : Component
	{
		TestGame.Click("SociatySystemView", "Activity");
		Transform item = null;
		// The activity list is the shown copy SociatyActivity(Clone); its rows are named by
		// activity id.
		Assert.True(TestGame.RunUntil(() => (item = TestGame.Find<SociatyChooseActivity>("SociatySystemView", "SociatyActivity(Clone)")?.transform.Find("Content/scrollView/Grid/" + id)) != null));
		UICamera.Click(item.Find("icon").gameObject);
		T view = null;
		// The result is not asserted, so a view that never opens comes back null. The boss test at
		// 533 relies on this when the activity stays locked. The search covers every shown view
		// and inactive children, because the activity view may be a child of the legion screen or
		// a view of its own.
		TestGame.RunUntil(() => (view = BaseView.showViewDic.Values.SelectMany(v => v.GetComponentsInChildren<T>(true)).FirstOrDefault()) != null, 300);
		return view;
	}

	[Fact]
	public void A_shaka_worship_draws_its_beads_and_shows_their_awards()
	{
		var shaka = OpenActivity<ShakaEpiphanyView>("1");
		// The count of worships already played comes from the play reply.
		Assert.True(TestGame.RunUntil(() => Label(shaka, "Content/Main/Desc/PlayedCount/Label").text == "2"));
		Assert.All(new[] { "SociatyActivity", "shakaEpiphany" }, t => Assert.False(BaseView.showViewDic["SociatySystemView"].transform.Find(t).gameObject.activeSelf)); // the activity list's and the worship's templates: the code shows copies
		TestGame.Click("SociatySystemView", "StartBtn");
		// The draw animates before the confirm button turns active, hence the 600 limit.
		Assert.True(TestGame.RunUntil(() => shaka.transform.Find("Content/Main/Buttons/SureBtn").gameObject.activeSelf, 600));
		Assert.Single(Sent("/sgame/shaka_insight_port/create_beads"));
		// The bead results the model kept from the create_beads reply.
		Assert.Equal(new[] { 1, 0, 1, 1, 0 }, SociatySystemModel.s_instance.CurrentDeads);
		Assert.True(TestGame.RunUntil(() => shaka.transform.Find("Content/Main/CanGetAward/Grid").GetComponentsInChildren<CommonItem>().Length == 2, 600));
		Assert.Empty(TestGame.ShownOf(shaka, "CommonGetAwardView", "AllDunWu")); // the award popup's and bulk worship's templates: their buttons show copies
		TestGame.Press(shaka.transform.Find("Content/Main/Buttons/SureBtn").GetComponent<FUIButton>());
		// A popup now exists under the worship view. The next check shows it is a copy, because
		// the template by that name stays hidden.
		Assert.True(TestGame.RunUntil(() => shaka.GetComponentInChildren<CommonGetAwardView>() != null, 300));
		Assert.Empty(TestGame.ShownOf(shaka, "CommonGetAwardView"));
		TestGame.Stop();
	}

	[Fact]
	public void A_shaka_worship_with_no_tries_left_is_refused()
	{
		// The play reply is overridden so that no tries are left.
		var shaka = OpenActivity<ShakaEpiphanyView>("1", ("/sgame/shaka_insight_port/play", "{3,3,3,0,0,[],[],[]}"));
		TestGame.Click("SociatySystemView", "StartBtn");
		// The start is refused on the client, and the Empty check after it shows no beads were
		// requested.
		Assert.True(Tip("None left for today."));
		Assert.Empty(Sent("/sgame/shaka_insight_port/create_beads"));
		Assert.False(shaka.transform.Find("RulesView").gameObject.activeSelf); // the rules stand hidden till their button
		TestGame.Click("SociatySystemView", "RuleBtn"); // its rules: SociatyShakaHelpConfig 1, a line each
		Assert.True(shaka.transform.Find("RulesView").gameObject.activeSelf);
		Assert.Equal("Shaka's Insight", shaka.transform.Find("RulesView/Tittle/Label").GetComponent<UILabel>().text);
		// The rules grid has one child per rule line.
		Assert.Equal(4, shaka.transform.Find("RulesView/ruleRoot/uiGrid").childCount);
		Assert.StartsWith("Each worship draws five beads", Label(shaka.transform.Find("RulesView/ruleRoot/uiGrid").GetChild(0), "content").text);
		TestGame.Press(shaka.transform.Find("RulesView/close").GetComponent<FUIButton>());
		Assert.False(shaka.transform.Find("RulesView").gameObject.activeSelf);
		TestGame.Click("SociatySystemView", "AwardBox"); // its boxes: SociatyShakaBoxAwardConfig's 100 legion coins and 50 diamonds
		// SequenceEqual checks the box award counts in their order, 100 then 50.
		Assert.True(TestGame.RunUntil(() => Nums<ShakaBoxAwardView>().SequenceEqual(new[] { "100", "50" })));
		Assert.Empty(TestGame.ShownOf(shaka, "boxAward")); // their template: the press showed a copy
		TestGame.Stop();
	}

	[Fact]
	public void The_trial_blessing_is_bought_with_gold_and_refused_for_lacking_diamonds()
	{
		OpenActivity<ArmyTrialView>("3");
		Assert.True(TestGame.RunUntil(() => Label("ArmyTrialView", "Content/LevelTrial/TrialNum").text == "Fights left: 2"));
		Assert.Equal("Summons left: 2", Label("ArmyTrialView", "Content/BossSum/SumNum").text);
		TestGame.Click("ArmyTrialView", "FightAdd");
		ArmyTrialBuffView buff = null;
		// The blessing panel is ready when its table has two tiers. The conditional access keeps
		// the poll from throwing before the panel exists.
		Assert.True(TestGame.RunUntil(() => (buff = BaseView.showViewDic["ArmyTrialView"].GetComponentsInChildren<ArmyTrialBuffView>().FirstOrDefault())?.UI_Table.transform.childCount == 2));
		Transform gold = buff.UI_Table.transform.GetChild(0), diamonds = buff.UI_Table.transform.GetChild(1);
		// The gold tier starts with all three of today's buys.
		Assert.Equal("Left today: 3/3", Label(gold, "Times").text);
		// The blessing's tip stands hidden; a tier's icon held shows its name and effect, let go it hides.
		Assert.False(buff.UI_BuffTipView.activeSelf);
		// The first tier icon is the button object named Texture inside the blessing values.
		GameObject first = buff.UI_BuffVal.GetComponentsInChildren<FUIButton>().First(b => b.name == "Texture").gameObject;
		UICamera.Press(first, true);
		Assert.True(buff.UI_BuffTipView.activeSelf);
		// Title and effect are separate labels, joined here so one string is compared.
		Assert.Equal("First blessing: Attack +5%", buff.UI_tittle.text + ": " + buff.UI_tips.text);
		UICamera.Press(first, false);
		Assert.False(buff.UI_BuffTipView.activeSelf);
		UICamera.Click(diamonds.Find("BuyBtn").gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		// The diamond tier is refused with a message box and no add_buff request, as the exact
		// list at 417 shows.
		Assert.Equal("Not enough diamonds.", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		UICamera.Click(gold.Find("BuyBtn").gameObject);
		// After the gold buy the current blessing reads 30.
		Assert.True(TestGame.RunUntil(() => buff.UI_CurrentVal.text == "Blessing: 30"));
		// type 1 is the tier that was bought, the gold row.
		Assert.Equal(new[] { "/sgame/army_call_port/add_buff {type: 1}" }, Sent("/sgame/army_call_port/add_buff"));
		Assert.Equal("Left today: 2/3", Label(gold, "Times").text);
		// The member's 10000 gold less 2000 for the blessing.
		Assert.Equal(8000, UserInfoModel.inst.Gold);
		TestGame.Click("ArmyTrialView", "Help"); // the rules: ArmyTrialHelpCfg's rows
		// Reads checks that a shown label carries this help text.
		Assert.True(TestGame.Reads("Each trial boss has weak points; break them in order, the first one before the second."));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["ArmyTrialView"], "help")); // their template: the press showed a copy
		TestGame.Stop();
	}

	[Fact]
	public void A_trial_weak_point_shows_its_boss_and_the_hp_left_and_its_win_the_exp_it_adds()
	{
		OpenActivity<ArmyTrialView>("3");
		BaseView hub = BaseView.showViewDic["ArmyTrialView"];
		LevelBossTrialView trial = null;
		LevelBossDescView desc = null;
		// The local function opens the level page and then the first weak point. It sets the outer
		// trial and desc through the closure, so after each call they point at the newest views.
		void WeakPoint()
		{
			TestGame.Click("ArmyTrialView", "LevelTrial");
			Transform point = null; // the first boss's (ArmyLevelBossTrialCfg 1) first weak point
			// The weak point is found by its Name label, not by its object name.
			Assert.True(TestGame.RunUntil(() => (trial = hub.GetComponentInChildren<LevelBossTrialView>()) != null
				&& (point = trial.GetComponentsInChildren<FUIButton>().Select(b => b.transform).FirstOrDefault(b => b.Find("Name")?.GetComponent<FUILabel>().text == "Weak point 1")) != null));
			Assert.Equal("Tries left: 2", trial.UI_TrialNum.text);
			UICamera.Click(point.gameObject);
			Assert.True(TestGame.RunUntil(() => (desc = hub.GetComponentInChildren<LevelBossDescView>()) != null && Label(desc, "Content/foot/roleName").text != ""));
		}
		WeakPoint();
		Assert.Equal("Stone Golem", Label(desc, "Content/foot/roleName").text); // its bossId a RoleConfig row
		Assert.Equal("80.00%", Label(desc, "Content/foot/hp/percent").text);
		// Exactly one boss HP request, with the duplicate and point ids.
		Assert.Equal(new[] { "/sgame/army_duplicate_port/get_duplicate_boss_hp {duplicate_id: 1, id: 1}" }, Sent("/sgame/army_duplicate_port/get_duplicate_boss_hp"));
		TestGame.Press(desc.transform.Find("Content/btns/quit").GetComponent<FUIButton>()); // back to the level page, and from it to the hub
		Assert.True(TestGame.RunUntil(() => (trial = hub.GetComponentInChildren<LevelBossTrialView>()) != null));
		// Closing the level page returns to the hub. The check after it shows the hub's title bar
		// copy again.
		TestGame.Press(trial.UI_Close);
		Assert.Equal(new[] { "UserTitle" }, TestGame.ShownOf(hub, "UserTitle")); // the hub's title bar (its template holds its copy)
		WeakPoint();
		// The fight result reply is rewritten before the fight so that it adds 1600 exp and two
		// items to the legion money.
		string result = Path.Combine(TestGame.Server.ReplyDir, "sgame/fight/result.sid=44001.txt");
		File.WriteAllText(result, File.ReadAllText(result).Replace("[{army_money,20}]", "[{role_exp,1600},{army_money,20},{prop,1001,1},{prop,15001,1}]"));
		// Both counts are taken before the fight so the credit can be measured.
		int chests = BagModel.inst.GetItemBySid("15001").count, potions = BagModel.inst.GetItemBySid("1001").count;
		TestGame.Click("ArmyTrialView", "next");
		PveTests2.Pick("ArmyTrialView", "102");
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["ArmyTrialView"], "LevelBossDescView", "Widgets/LevelBossDescView(Clone)/ChooseRoleWigets")); // the page's and its picker's templates: copies show
		TestGame.Click("ArmyTrialView", "attack");
		ActivityTests.Confirm(); // the other heroes left out
		// A whole fight is played out, so the wait limit is 30 × 120.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Equal("+1600", BattleTests.ShownExp());
		Assert.Equal("17", BattleTests.ShownExp("lv")); // 12000 + 1600: level 17 (UserConfig)
		// 12000 + 1600 = 13600, so the exp was credited once, not twice.
		Assert.Equal(13600, UserInfoModel.inst.Exp); // credited once
		// The chest, listed after the potion, is credited; the boss summon's potion (ArmyTrialOutItemCfg 1) is shown, and goes to the legion, not the bag.
		Assert.Equal(new[] { "1001", "15001" }, BaseView.showViewDic["GameOverView"].GetComponentsInChildren<CommonItem>(true).Select(i => (i.baseData as CommonItemInfo)?.I_ItemCfg?.id).Where(i => i != null).OrderBy(i => i));
		Assert.Equal(chests + 1, BagModel.inst.GetItemBySid("15001").count);
		// The potion is shown but its bag count is unchanged.
		Assert.Equal(potions, BagModel.inst.GetItemBySid("1001").count);
		TestGame.Stop();
	}

	[Fact]
	public void A_feast_is_held_with_its_scroll_and_not_without_one()
	{
		// An empty award info reply, so the award list later has no rows.
		OpenActivity<ArmyFeastView>("4", ("/sgame/army_banquet_port/get_award_info", "{[],[]}")); // no awards waiting
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("ArmyFeastView", "JoinNum")?.text == "2"
			&& BaseView.showViewDic["ArmyFeastView"].GetComponentsInChildren<ArmyFeastTableItem>().Length > 0));
		Assert.Single(BaseView.showViewDic["ArmyFeastView"].GetComponentsInChildren<ArmyFeastTableItem>());
		TestGame.Click("ArmyFeastView", "HoldFeast");
		Transform feasts = null;
		// Two feast kinds, each row holding a hold button.
		Assert.True(TestGame.RunUntil(() => (feasts = TestGame.Find<Transform>("ArmyFeastView", "FeastRoot"))?.childCount == 2));
		Assert.Equal("X1", Label(feasts.GetChild(0), "Roll/Lab").text);
		// The second kind's scroll is not in the bag, so the press is refused with a tip.
		UICamera.Click(feasts.GetChild(1).Find("HoldBtn").gameObject);
		Assert.True(Tip("You have no feast scroll."));
		UICamera.Click(feasts.GetChild(0).Find("HoldBtn").gameObject);
		// Holding the feast adds a second table.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["ArmyFeastView"].GetComponentsInChildren<ArmyFeastTableItem>().Length == 2));
		Assert.Equal(new[] { "/sgame/army_banquet_port/open {type: 1}" }, Sent("/sgame/army_banquet_port/open"));
		// The only scroll was used, so the bag entry is gone altogether, not left at zero.
		Assert.Null(BagModel.inst.GetItemBySid("3301"));
		TestGame.Click("ArmyFeastView", "Help"); // the rules: ArmyFeastHelpCfg's rows
		Assert.True(TestGame.Reads("Hold a feast with a Feast Scroll, or a grand feast with a Grand Feast Scroll."));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["ArmyFeastView"], "UserTitle", "TableItem", "HoldFeast", "help")); // templates: the code showed their copies
		TestGame.Click("ArmyFeastView", "Award"); // an empty award list: no row
		PartyAwardView awards = null;
		Assert.True(TestGame.RunUntil(() => (awards = BaseView.showViewDic["ArmyFeastView"].GetComponentInChildren<PartyAwardView>()) != null));
		Assert.Empty(TestGame.ShownOf(awards, "item"));
		// Closing the feast closes the legion screen as well, leaving the main city.
		TestGame.Click("ArmyFeastView", "Close"); // the city alone, as after the trial
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && !TestGame.Shown("ArmyFeastView")));
		Assert.False(TestGame.Shown("SociatySystemView"));
		TestGame.Stop();
	}

	[Fact]
	public void A_feast_claim_that_wins_a_hero_shows_her_on_the_screen_then_lists_and_credits_the_awards()
	{
		// The claim reply gives 20 legion coins and a hero at 3 stars.
		OpenActivity<ArmyFeastView>("4", ("/sgame/army_banquet_port/get_award", "[{army_money,20},{hero,\"104\",3,1}]")); // and Dalia (held) at 3 stars
		// Legion coins before the claim, to measure the credit.
		long coins = UserInfoModel.inst.CoinSociaty;
		TestGame.Click("ArmyFeastView", "Award");
		AwardItem row = null;
		Assert.True(TestGame.RunUntil(() => (row = BaseView.showViewDic["ArmyFeastView"].GetComponentInChildren<AwardItem>()) != null));
		Assert.False(row.transform.Find("GetAwardView").gameObject.activeSelf); // its claim popup's template
		// The whole claim sequence runs inside Logged, so an exception anywhere in it fails the
		// check.
		Assert.DoesNotContain("Exception", TestGame.Logged(() =>
		{
			TestGame.Press(row.UI_Btn);
			CommonHeroShowAnim show = LotteryTests.Showcase();
			// PointAt names the object under the pointer. The mask on top means the showcase is
			// really on screen to take a tap.
			Assert.Equal("MaskBtn", TestGame.PointAt(show.transform).name); // on the screen, its mask under the pointer
			Assert.False(show.GetComponentInParent<CommonGetAwardView>().transform.Find("Item").gameObject.activeSelf); // the popup's award square template, beside the showcase
			// Each pass sends a mouse-down frame and a mouse-up frame. The first pass is the tap
			// that closes the showcase; the second falls on nothing while it fades.
			for (int tap = 0; tap < 2; tap++) // on it (held: one tap), then on nothing as it fades
			{
				Engine.KeyDown = KeyCode.Mouse0;
				Engine.Frame();
				Engine.KeyUp = KeyCode.Mouse0;
				Engine.Frame();
			}
			// The message explains the failure if the showcase never closes.
			Assert.True(TestGame.RunUntil(() => Object.FindObjectOfType<CommonHeroShowAnim>() == null, 300), "the showcase took no tap");
			ShopTests.TakeAwards("ArmyFeastView");
		}));
		// Both credits checked together: coins up by exactly 20, and 30 shards in the bag for the
		// hero already held.
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.CoinSociaty == coins + 20 && BagModel.inst.GetItemBySid("3104")?.count == 30, 300)); // her shards (RoleConfig 104's StarToStone at 3 stars)
		TestGame.Stop();
	}

	[Fact]
	public void The_legion_boss_waits_for_legion_level_3()
	{
		// At MyLegion's exp the legion is below level 3, so Activity returns null and the result
		// is ignored.
		OpenActivity<ArmyBossView>("2");
		// The locked row says why it is locked.
		Assert.Equal("Opens at legion level 3", TestGame.Find<SociatyChooseActivity>("SociatySystemView", "SociatyActivity(Clone)").transform.Find("Content/scrollView/Grid/2/desc").GetComponent<FUILabel>().text);
		// No boss request went out, so the level check is made on the client.
		Assert.Empty(Sent("/sgame/army_boss_port/get_time_info"));
		Assert.False(TestGame.Shown("ArmyBossView"));
		TestGame.Stop();
	}

	[Fact]
	public void The_legion_boss_s_folded_notices_show_the_latest_damage_whole()
	{
		// An exp of 3500 lifts the legion to level 3, where the boss opens.
		OpenActivity<ArmyBossView>("2", ("/sgame/army/get_army_info", MyLegion.Replace(",1500,", ",3500,")),
			("/sgame/army_boss_port/get_info", "{2,0,\"Knights\",\"1\",1500,0,0,\"\",\"\",0,0,0,30000,0,[{1,100}],[],[],[],[{1765600000,\"Kor\",1,100},{1765600060,\"Ayla\",1,3000000000}],3,[]}"),
			("/sgame/army_boss_port/get_time_info", "{1765700000,[{1,\"104\"},{2,\"104\"}]}")); // two notices, the later one past the int range
		// 3000000000 is more than int.MaxValue (2147483647), so the full number in the notice
		// shows the damage was read into a wider type. The == true is needed because the
		// conditional access yields a nullable bool.
		Assert.True(TestGame.RunUntil(() => TestGame.Find<Transform>("ArmyBossView", "messages")?.Find("sv/table").GetComponentsInChildren<FUILabel>().Any(l => l.text.Contains("Ayla dealt 3000000000 damage")) == true));
		TestGame.Stop();
	}

	[Fact]
	public void The_legion_boss_opens_at_legion_level_3_with_its_fights_and_damage_ranking()
	{
		// The same level 3 legion, with boss info and time replies holding two bosses.
		OpenActivity<ArmyBossView>("2", ("/sgame/army/get_army_info", MyLegion.Replace(",1500,", ",3500,")),
			("/sgame/army_boss_port/get_info", "{2,0,\"Knights\",\"1\",1500,0,0,\"\",\"\",0,0,0,30000,0,[{1,100}],[],[],[],[],3,[]}"), // 30000 damage in all
			("/sgame/army_boss_port/get_time_info", "{1765700000,[{1,\"104\"},{2,\"104\"}]}")); // two bosses, the first not yet killed
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("ArmyBossView", "remainCount")?.text == "Fights left: 2"));
		Assert.False(TestGame.Find<Transform>("ArmyBossView", "messages").Find("labPre").gameObject.activeSelf); // the damage notices' line template: the code shows its copies
		// The legions' panels stand hidden; my legion's badge held shows its panel, let go it hides. The unmatched rival's badge shows none.
		Transform left = TestGame.Find<Transform>("ArmyBossView", "ContrastInfo").Find("left"), right = left.parent.Find("right");
		// Both info panels hidden; a single Or fails if either one shows.
		Assert.False(left.Find("Info").gameObject.activeSelf || right.Find("Info").gameObject.activeSelf);
		UICamera.Press(left.Find("Icon").gameObject, true);
		Assert.True(left.Find("Info").gameObject.activeSelf);
		Assert.Equal("Knights", Label(left, "Info/name").text);
		UICamera.Press(left.Find("Icon").gameObject, false);
		UICamera.Press(right.Find("Icon").gameObject, true);
		// Pressing the rival's badge shows no panel on either side.
		Assert.False(left.Find("Info").gameObject.activeSelf || right.Find("Info").gameObject.activeSelf);
		UICamera.Press(right.Find("Icon").gameObject, false);
		// A swipe right on the screen steps to the next boss, as the right arrow does: its row shows beside the first's.
		Transform rows = TestGame.Find<Transform>("ArmyBossView", "RoleUI");
		// The names of the boss rows that are active, in child order.
		string[] BossRows() => rows.Cast<Transform>().Where(r => r.gameObject.activeSelf).Select(r => r.name).ToArray();
		Assert.True(TestGame.RunUntil(() => BossRows().SequenceEqual(new[] { "1" }), 300));
		// A drag from x 400 to x 800 at the same height is a swipe to the right.
		PveClickTests.Swipe(new Vector3(400, 360), new Vector3(800, 360));
		// After the swipe the second boss's row shows first, then the first's.
		Assert.True(TestGame.RunUntil(() => BossRows().SequenceEqual(new[] { "2", "1" }), 300));
		// Both damage awards reached (ArmyBossHurtAwardConfig: 20 coins; 50 coins and 2000 gold), claimed at once: their sum.
		TestGame.Click("ArmyBossView", "awardExplain");
		ArmyBossHurtAward hurt = null;
		int[] tiers = null; // 20 | 50, 2000
		// Parses the three award numbers in display order, for example {20, 50, 2000}.
		Assert.True(TestGame.RunUntil(() => (hurt = Object.FindObjectOfType<ArmyBossHurtAward>()) != null && (tiers = Nums<ArmyBossHurtAward>().Select(int.Parse).ToArray()).Length == 3));
		TestGame.Press(hurt.UI_GetAllAward);
		Assert.True(TestGame.RunUntil(() => Nums<CommonGetAwardView>().Length == 2));
		// Claiming both tiers at once sums like awards: {20, 50, 2000} gives {20 + 50, 2000} =
		// {70, 2000}.
		Assert.Equal(new[] { tiers[0] + tiers[1], tiers[2] }, Nums<CommonGetAwardView>().Select(int.Parse));
		TestGame.Press(hurt.transform.Find("Content/btn_close").GetComponent<FUIButton>());
		TestGame.Click("ArmyBossView", "rank");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("ArmyBossView", "mRank")?.text == "My rank: 2"));
		// The rank request is sent with id 0.
		Assert.Single(Sent("/sgame/army_boss_port/rank {id: 0}"));
		TestGame.Click("ArmyBossView", "help"); // its rules: ArmyBossHelpConfig 0
		ArmyBossRules rules = null;
		Assert.True(TestGame.RunUntil(() => (rules = BaseView.showViewDic["ArmyBossView"].GetComponentInChildren<ArmyBossRules>()) != null, 60));
		Assert.StartsWith("Each member fights the legion boss a set number of times a day", Label(rules, "ContentPanel/Root/BattleRule").text);
		// Boss 104's legion coins (ArmyBossInfoConfig: first kill 6,0,200; fight 6,0,20|3,0,1000) with their counts.
		TestGame.Click("ArmyBossView", "bx");
		// Only the first kill's coin count, 200, shows in the box.
		Assert.True(TestGame.RunUntil(() => Nums<ArmyBossAwardInfo>().SequenceEqual(new[] { "200" })));
		TestGame.Click("ArmyBossView", "btn_close");
		TestGame.Click("ArmyBossView", "1");
		// The fight rewards list 20 coins and 1000 gold, in that order.
		Assert.True(TestGame.RunUntil(() => Nums<ArmyBossDetails>().SequenceEqual(new[] { "20", "1000" }), 300));
		// The title bar's, the panels' and the award popup's templates stand hidden beside the copies the presses showed.
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["ArmyBossView"], "UserTitle", "ArmyBossHurtAward", "GetAward", "ArmyBossRank", "ArmyBossRules", "ArmyBossAwardInfo", "ArmyBossDetails",
			"ArmyBossTreasureBoxAward/Content/Item"));
		// A fight won pays the gold those rewards name, shown and credited once.
		long gold = UserInfoModel.inst.Gold;
		TestGame.Click("ArmyBossView", "next");
		PveTests2.Pick("ArmyBossView", "102");
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["ArmyBossView"].GetComponentInChildren<ArmyBossDetails>(), "ChooseRoleWigets")); // the picker's template: a copy shows
		TestGame.Click("ArmyBossView", "attack");
		ActivityTests.Confirm(); // the other heroes left out
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		// The gold shown in the results matches the 1000 the fight rewards named.
		Assert.Equal("+1000", Label(TestGame.Find<Transform>("GameOverView", "gold"), "val").text);
		Assert.Equal(gold + 1000, UserInfoModel.inst.Gold);
		TestGame.Stop();
	}

	/// <summary>The trial's boss summons, their count shown as <paramref name="left"/>, and the summon's stage rows.</summary>
	static (ArmySummonBossView, ArmySummonBossStage[]) SummonStages(string left, params (string, string)[] variants)
	{
		OpenActivity<ArmyTrialView>("3", variants);
		TestGame.Click("ArmyTrialView", "BossSum");
		ArmySummonBossView bosses = null;
		// The summon view is ready when its boss list holds two bosses.
		Assert.True(TestGame.RunUntil(() => (bosses = BaseView.showViewDic["ArmyTrialView"].GetComponentsInChildren<ArmySummonBossView>().FirstOrDefault()) != null && bosses.UI_BossList.Count == 2));
		Assert.Equal(left, bosses.UI_SurplusNumber.text);
		UICamera.Click(bosses.UI_SummonBtn.gameObject);
		ArmySummonBossStage[] stages = null;
		// The summon opens one stage row for each of the two bosses.
		Assert.True(TestGame.RunUntil(() => (stages = bosses.GetComponentsInChildren<ArmySummonBossStage>()).Length == 2));
		return (bosses, stages);
	}

	[Fact]
	public void A_boss_is_summoned_from_the_trial_but_not_one_above_the_legion_level()
	{
		var (bosses, stages) = SummonStages("Summons left: 2");
		Assert.Equal("Fire Drake", bosses.UI_BossName.text);
		Assert.Empty(TestGame.ShownOf(bosses, "ChooseRole", "KillAwardView", "KillAwardView/KillAwardItem", "HurtRankView", "RewardItem")); // the team picker's, kill awards' (and their row's), damage rank's and reward square's templates (a copy shows each)
		// The summon's cost item held twice: its tip shows the one item's icon, not one more per press.
		FUIButton cost = null;
		// Waits until the cost item's button has its press callback, so the presses below are
		// handled.
		Assert.True(TestGame.RunUntil(() => (cost = stages[0].UI_FScrollView.GetComponentInChildren<CommonItem>()?.GetComponentInChildren<FUIButton>())?.onPressCallBack != null));
		UICamera.Press(cost.gameObject, true);
		UICamera.Press(cost.gameObject, false);
		// Pressing, letting go and pressing again: the single item square checked next shows the
		// tip replaced its icon and did not add another.
		UICamera.Press(cost.gameObject, true);
		ArmtTrialItemTipsView tip = ((ArmyTrialView)BaseView.showViewDic["ArmyTrialView"]).TipsView;
		Assert.Single(tip.UI_ItemTrans.GetComponentsInChildren<CommonItem>());
		SocialTests.AtRest("ArmyTrialView", "CommonItem", "ArmyTrialSumRankView", "Tips", "ArmyTrialSumRankView/Content/Item", "ArmyTrialSumRankView/Head", "ArmySummonBossView/HurtRankView",
			"ArmySummonBossView/HurtRankView/Content/Item", "ArmySummonBossView/HurtRankView/Head"); // the tip's item square template: a copy shows; the summed rank's (its button) and the tip's; the ranks' rows and heads
		UICamera.Press(cost.gameObject, false);
		// The second stage's boss needs a higher legion level, so its summon is refused with a
		// tip.
		UICamera.Click(stages[1].UI_SummonBtn.gameObject);
		Assert.True(Tip("The legion's level is too low for this boss."));
		UICamera.Click(stages[0].UI_SummonBtn.gameObject);
		string info = Path.Combine(TestGame.Server.ReplyDir, "sgame/army_call_port/get_info.txt"); // the server's count after the summon
		// Rewrites the get_info reply before the confirm, so the refresh after the summon reads
		// the used count 1 → 2 and boss 2 at level 1 summoned. Summons left then drops from 2 to
		// 1.
		File.WriteAllText(info, File.ReadAllText(info).Replace(" 1,                 % 3", " 2,                 % 3").Replace(" [],                % 4", " [{2,1}],           % 4"));
		TestGame.Click("MessageBoxView", "Btn2");
		// Both the summon view and the trial hub show the new count.
		Assert.True(TestGame.RunUntil(() => bosses.UI_SurplusNumber.text == "Summons left: 1" && TestGame.Find<FUILabel>("ArmyTrialView", "SumNum").text == "Summons left: 1"));
		Assert.Equal(new[] { "/sgame/army_call_port/call_boss {id: \"2\", level: 1}" }, Sent("/sgame/army_call_port/call_boss"));
		// Its fight: the legion's report of Kor's attack on it
		TestGame.Press(bosses.UI_FightBtn);
		ArmySummonBossInfoView fight = null;
		Assert.True(TestGame.RunUntil(() => (fight = bosses.GetComponentInChildren<ArmySummonBossInfoView>()) != null && fight.UI_ReportGrid.transform.childCount == 1));
		// The report line ends with the attacker's name, the boss's name and the damage, in their
		// colour markup.
		Assert.EndsWith(" [FFAF00]Kor[-]ATK[FFAF00]Fire Drake[-],[FFAF00]Fire Drake[-] took 12000 damage", Label(fight.UI_ReportGrid.transform.GetChild(0), "Message").text);
		TestGame.Stop();
	}

	[Fact]
	public void A_boss_summon_with_none_left_is_refused_with_the_servers_reason()
	{
		// The summon is refused by the server with max_call_boss_times, and get_info reports none
		// left.
		var (_, stages) = SummonStages("Summons left: 0", ("/sgame/army_call_port/call_boss", "max_call_boss_times"),
			("/sgame/army_call_port/get_info", "{20,[],3,3,[],[],[],5,0,3,[],[]}"));
		UICamera.Click(stages[0].UI_SummonBtn.gameObject);
		TestGame.Click("MessageBoxView", "Btn2");
		// The server's reason appears as a tip.
		Assert.True(Tip("No summons left today."));
		// The used count from get_info is unchanged by the refused call.
		Assert.Equal(3, ArmySummonBossModel.Instance.UsedSummonCount);
		// Waits for the network mask to go before closing, so the close is not blocked.
		Assert.True(TestGame.RunUntil(() => !TestGame.NetMask()));
		UICamera.Click(((ArmyTrialView)BaseView.showViewDic["ArmyTrialView"]).UI_Close.gameObject); // the legion screen closed as the trial opened: the city alone
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && !TestGame.Shown("ArmyTrialView")));
		Assert.False(TestGame.Shown("SociatySystemView"));
		TestGame.Stop();
	}

	[Fact]
	public void The_boss_summons_open_though_a_summoned_boss_s_details_are_refused()
	{
		// get_info lists boss 2 as summoned, while its detail request is refused with
		// no_call_boss.
		OpenActivity<ArmyTrialView>("3", ("/sgame/army_call_port/get_info", "{20,[],3,2,[{2,1}],[],[],5,0,3,[],[]}"), // boss 2 summoned
			("/sgame/army_call_port/get_call_boss_info", "no_call_boss"));
		TestGame.Click("ArmyTrialView", "BossSum");
		// The summon view still opens despite the refused details.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["ArmyTrialView"].GetComponentsInChildren<ArmySummonBossView>().Any()));
		TestGame.Stop();
	}

	// The legion war's sign-up from the guild screen's war button (army_fight_port/get_info: sign-up open).
	static GuildFightApplyWidgets OpenGuildFight(params (string, string)[] variants)
	{
		OpenGuild(variants);
		TestGame.Click("SociatySystemView", "GuildFight");
		GuildFightApplyWidgets w = null;
		Assert.True(TestGame.RunUntil(() => (w = BaseView.showViewDic["SociatySystemView"].GetComponentsInChildren<GuildFightApplyWidgets>().FirstOrDefault()) != null
			&& Label(w, "Content/applyBtn/Label").text != ""));
		return w;
	}

	[Fact]
	public void The_chief_signs_the_legion_up_for_the_war_and_the_screen_turns_to_matching()
	{
		var w = OpenGuildFight();
		Assert.Equal("Knights", Label(w, "Content/guildName/Label").text);
		Assert.Equal("Sign-up by: Vice Chief or above", Label(w, "Content/needJob/Label").text); // GFApplyConfig 0: job 2
		Assert.Equal("Sign-up ends in", Label(w, "Content/title/time").text);
		// The war reply is changed before the click, so the refresh after enrollment reads the
		// matching state.
		TestGame.Reply(TestGame.Server.ReplyDir, "/sgame/army_fight_port/get_info", "{matching,1765650000,0,\"3\"}");
		UICamera.Click(w.transform.Find("Content/applyBtn").gameObject);
		Assert.True(TestGame.RunUntil(() => Label(w, "Content/applyBtn/Label").text == "Matching"));
		// enrollment is sent once with no arguments.
		Assert.Single(Sent("/sgame/army_fight_port/enrollment {}"));
		Assert.Equal("Wed 20:00:05", Label(w, "Content/matchingMsg/matTime").text); // GFApplyConfig 0: resultTime
		// The awards open on the rank rewards' tab, lit alone.
		UICamera.Click(w.transform.Find("Content/awardBtn").gameObject);
		GuildFightAwardView awards = null;
		// Waits for the awards view and its rank tab's mark together.
		Assert.True(TestGame.RunUntil(() => (awards = w.GetComponentInChildren<GuildFightAwardView>()) != null && awards.transform.Find("Content/tab/rankAward/selectBg").gameObject.activeSelf));
		Assert.False(awards.transform.Find("Content/tab/hurtAward/selectBg").gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void A_plain_member_cannot_sign_the_legion_up()
	{
		// With this war reply the sign-up is refused on the client, with the required rank as a
		// tip.
		var w = OpenGuildFight(("/sgame/army_fight_port/get_info", "{not_enrollment,1,1765500000,1765700000,5,\"3\"}"));
		UICamera.Click(w.transform.Find("Content/applyBtn").gameObject);
		Assert.True(Tip("Sign-up by: Vice Chief or above"));
		Assert.Empty(Sent("/sgame/army_fight_port/enrollment"));
		TestGame.Stop();
	}

	// The territory war from the main city's events panel.
	internal static void PressTerritoryWar(string replies = null)
	{
		// With no reply directory, the default start is used; in the test at 766 that player is
		// refused the war.
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.Click("MainUIView", "Battle");
		TestGame.Click("MainUIView", "GuildDefinitely");
	}

	[Fact]
	public void The_territory_war_in_its_qualifying_time_shows_when_the_next_draw_is()
	{
		PressTerritoryWar(Member());
		// The war screen replaces the main UI.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GuildDefinitelyView") && !TestGame.Shown("MainUIView")));
		Assert.Single(Sent("/sgame/cross_army_fight_port/get_info {}"));
		Assert.True(TestGame.RunUntil(() => Label("GuildDefinitelyView", "Content/fightTimeTips/tips").text != ""));
		Assert.Equal("Next draw: 14/12/2025 9:13", Label("GuildDefinitelyView", "Content/fightTimeTips/tips").text); // phase end + GuildDefinitelyConfig times[1]
		Assert.Equal("Legions gather war points until the draw on 14/12/2025 9:13.", Label("GuildDefinitelyView", "Content/tipsBg/scroll/tips").text);
		// During qualifying the fight button stays hidden.
		Assert.False(TestGame.Find<FUIButton>("GuildDefinitelyView", "fightBtn").gameObject.activeSelf);
		// The awards: the knockout's rank bands (GDKnockoutAwardConfig), then the final's (GDFinalAwardConfig)
		TestGame.Click("GuildDefinitelyView", "awardBtn");
		GuildDefinitelyRankView awards = null;
		Assert.True(TestGame.RunUntil(() => (awards = BaseView.showViewDic["GuildDefinitelyView"].GetComponentsInChildren<GuildDefinitelyRankView>().FirstOrDefault()) != null
			&& GuildFightTests.Ranks(awards.transform.Find("Content/scrollRoot/awardRoot/scroll")).Length == 4));
		Assert.Equal(new[] { "1", "2", "3", "4~9" }, GuildFightTests.Ranks(awards.transform.Find("Content/scrollRoot/awardRoot/scroll")));
		Assert.Equal(new[] { true, false, false }, new[] { "knockoutAward", "finalAward", "hurtRank" }.Select(t => awards.transform.Find("Content/tab/" + t + "/selectBg").gameObject.activeSelf)); // the knockout tab's mark lit alone
		// Reads the two tips' active flags in the order awardTip, hurtTip.
		bool[] Tips() => new[] { "awardTip", "hurtTip" }.Select(t => awards.transform.Find("Content/tips/" + t).gameObject.activeSelf).ToArray();
		Assert.Equal(new[] { true, false }, Tips()); // the awards' tip, not the damage tab's
		Assert.Empty(TestGame.ShownOf(awards, "Content/itemRoot/hurtRankItem")); // the damage tab's row template
		UICamera.Click(awards.transform.Find("Content/tab/finalAward").gameObject);
		// The final's tab shows three bands and keeps the award tip.
		Assert.True(TestGame.RunUntil(() => GuildFightTests.Ranks(awards.transform.Find("Content/scrollRoot/awardRoot/scroll")).Length == 3));
		Assert.Equal(new[] { true, false }, Tips());
		UICamera.Click(awards.transform.Find("Content/tab/hurtRank").gameObject);
		// The damage tab swaps the award tip for the damage tip.
		Assert.Equal(new[] { false, true }, Tips());
		TestGame.Stop();
	}

	[Fact]
	public void The_territory_war_waits_for_the_legion_level()
	{
		PressTerritoryWar();
		// Without a legion the press is refused with a tip and no war request.
		Assert.True(Tip("The territory war is not open to you yet."));
		Assert.Empty(Sent("/sgame/cross_army_fight_port/get_info"));
		Assert.False(TestGame.Shown("GuildDefinitelyView"));
		TestGame.Stop();
	}

	[Fact]
	public void The_last_season_rank_shows_the_nine_legions_in_their_groups_and_the_winner()
	{
		PressTerritoryWar(Member());
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GuildDefinitelyView") && !TestGame.Shown("MainUIView")));
		TestGame.Click("GuildDefinitelyView", "rankBtn");
		GuildDefinitelyLastRankView v = null;
		Assert.True(TestGame.RunUntil(() => (v = BaseView.showViewDic["GuildDefinitelyView"].GetComponentsInChildren<GuildDefinitelyLastRankView>(true).FirstOrDefault()) != null
			&& v.transform.Find("Content/winner").childCount == 1));
		Assert.Single(Sent("/sgame/cross_army_fight_port/get_old_info {}"));
		// Reads the name label of the first child of a slot.
		string Name(string slot) => Label(v.transform.Find("Content/" + slot).GetChild(0), "name").text;
		Assert.Equal(new[] { "Wolves", "Bears", "Hawks", "Lions", "Foxes", "Owls", "Stags", "Boars", "Crows" },
			new[] { 1, 2, 3 }.SelectMany(g => new[] { 1, 2, 3 }.Select(p => Name($"pos{g}/battleItem/pos{p}"))));
		// Position 4 of each group holds that group's winner.
		Assert.Equal(new[] { "Wolves", "Foxes", "Stags" }, new[] { 1, 2, 3 }.Select(g => Name($"pos{g}/battleItem/pos4")));
		// The winner slot holds the last season's overall winner.
		Assert.Equal("Stags", Name("winner"));
		TestGame.Stop();
	}
}
