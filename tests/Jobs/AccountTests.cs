/*
 * Drives the running game through its account screens the way a player would. These cover the
 * title bar, the profile and settings window, the reconnect box, login and loading, the platform's
 * maintenance notice, bug reports, gift codes, account binding, a feature-unlock notice and the
 * first guide step. Each test starts the game, usually through MainCity or Profile, which builds
 * on it. It then clicks or presses UI objects and polls with TestGame.RunUntil until a view or
 * label reaches the state it expects, then checks the requests the test server logged. A test that
 * needs different answers copies the reply directory from TestGame.Replies and overrides routes
 * before starting. Every test ends with TestGame.Stop, and the platform tests clear AnswerOverride
 * in a finally block so a failed assertion cannot leave it set.
 */
extern alias gs;
using System.Linq;
using UnityEngine;
using Xunit;

public class AccountTests
{
	/// <summary>
	/// Starts as a returning player, with an optional reply directory, and asserts that the title
	/// bar shows with its name label reading Tester; the ?. keeps the poll from throwing before the
	/// label exists.
	/// </summary>
	static void MainCity(string replies = null)
	{
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("UserTitleView") && TestGame.Find<FUILabel>("UserTitleView", "name")?.text == "Tester"));
	}

	/// <summary>
	/// Waits until a tap can land: no global button lock, the object active in the hierarchy, and,
	/// for an FUIButton, enabled with a click callback attached; other components get only the
	/// first two checks. Clicking earlier could hit a locked or not-yet-wired button.
	/// </summary>
	static void Press(Component c)
	{
		var b = c as FUIButton;
		Assert.True(TestGame.RunUntil(() => !FUIButton.isDisabledBtn && c.gameObject.activeInHierarchy && (b == null || b.isEnabled && b.OnClickCallback != null)));
		UICamera.Click(c.gameObject);
	}

	// The player's head in the title bar opens the profile window; its tabs open the profile and the settings.
	static void Tab(string tab, string view, string other)
	{
		// A predicate that never holds makes RunUntil a plain wait of 30 steps, letting the window
		// settle before its toggle is pressed.
		TestGame.RunUntil(() => false, 30);
		Press(TestGame.Find<UIToggle>("GameMessageView", tab));
		// Passes only once the chosen tab's view is shown and the other tab's view has closed, so
		// both being open at once fails.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(view) && !TestGame.Shown(other)));
	}

	/// <summary>
	/// Opens the profile window from the title bar's head icon and selects its role tab; it is
	/// internal so other test classes in this assembly can reuse it.
	/// </summary>
	internal static void Profile(string replies = null)
	{
		MainCity(replies);
		TestGame.Click("UserTitleView", "icon");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameMessageView")));
		Tab("role", "UserInfoView", "GameSetView");
	}

	/// <summary>
	/// Gives the floating tip's last text, or null when no tip view is shown, unlike
	/// ActivityTests.TipShown, which gives an empty string.
	/// </summary>
	static string Tip() => TestGame.Shown("SmallTipsView") ? ((SmallTipsView)BaseView.showViewDic["SmallTipsView"]).mLastStr : null;

	/// <summary>
	/// A path missing under Content/2dRoot makes Find return null and the GetComponent call throw.
	/// </summary>
	static string Label(Component share, string path) => share.transform.Find("Content/2dRoot/" + path).GetComponent<FUILabel>().text;

	/// <summary>
	/// Takes the first UIInput under the profile view, inactive ones included; it is null until the
	/// rename box has been built, which Rename polls for.
	/// </summary>
	static UIInput NameInput() => BaseView.showViewDic["UserInfoView"].GetComponentsInChildren<UIInput>(true).FirstOrDefault();

	/// <summary>
	/// Opens the profile and the rename box, types the name and confirms; it asserts nothing about
	/// the result, so each caller checks the server log, the labels or the tip.
	/// </summary>
	static void Rename(string name)
	{
		Profile();
		TestGame.Click("UserInfoView", "ChangeName");
		Assert.True(TestGame.RunUntil(() => NameInput() != null));
		NameInput().value = name;
		TestGame.Click("UserInfoView", "Sure");
	}

	[Fact]
	public void Top_bar_shows_the_currencies_and_the_stamina_cap_of_the_level_and_asks_for_stamina_buys()
	{
		string replies = TestGame.Replies();
		// The stamina-buy route gets its own reply; after the add button is pressed, BuyPveModel
		// must hold its two numbers as the total and bought counts.
		TestGame.Reply(replies, "/sgame/storage/get_buy_pve", "{8,5}");
		MainCity(replies);
		var bar = (UserTitleView)BaseView.showViewDic["UserTitleView"];
		Assert.Equal("10000", bar.goldCount.text);
		Assert.Equal("500", bar.diamondCount.text);
		Assert.Equal("60/65", bar.energyCount.text); // UserConfig level 5: pvePointMax 65
		Press(bar.addEnergyBtn);
		Assert.True(TestGame.RunUntil(() => BuyPveModel.inst.totalNum == 8 && BuyPveModel.inst.buyNum == 5));
		Assert.Contains("/sgame/storage/get_buy_pve {}", TestGame.Server.Requests);
		TestGame.Stop();
	}

	[Fact]
	public void Profile_shows_the_player_and_a_new_name_reaches_the_server_and_the_title_bar()
	{
		Rename("Hero");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("UserTitleView", "name").text == "Hero"));
		Assert.Equal("Hero", TestGame.Find<FUILabel>("UserInfoView", "Name").text);
		Assert.Equal("Team level: 5", TestGame.Find<FUILabel>("UserInfoView", "TeamLevel").text);
		SocialTests.AtRest("UserInfoView", "UserHead");
		Assert.Equal("200/500", BaseView.showViewDic["UserInfoView"].transform.Find("Content/Up/TeamExp/ExpProgress/Label").GetComponent<FUILabel>().text); // the bar's label
		Assert.Contains("/sgame/role/update_name {name: \"Hero\"}", TestGame.Server.Requests);
		TestGame.Click("UserInfoView", "Share"); // the main lineup's share: its three heroes in slots 2, 1, 3 and their total power
		LineupShareWidgets share = null;
		// The longer limit of 300 lets the share widget appear, and the power label is polled
		// until non-empty so the total has been written before it is read.
		Assert.True(TestGame.RunUntil(() => (share = Object.FindObjectOfType<LineupShareWidgets>()) != null && Label(share, "FightValue/Label") != "", 300));
		Transform info = share.transform.Find("Content/2dRoot/info");
		Assert.Equal(new[] { "Orion.Arlen", "Ursa.Corvin", "Crux.Eldric" }, new[] { 2, 1, 3 }.Select(i => info.GetChild(i).GetChild(0).Find("down/Name").GetComponent<FUILabel>().text));
		string shown = Label(share, "FightValue/Label"); // read before any hero screen works its hero's power out
		// The expected power is recomputed from the bag's role data for sids 101, 103 and 105
		// through OnUpdateProp and summed. The test therefore follows whatever the stat formula
		// yields rather than a fixed number.
		Assert.Equal(new[] { "101", "103", "105" }.Sum(sid => BagModel.inst.GetRoleDataBySid(sid).OnUpdateProp().Fighting).ToString(), shown);
		TestGame.Stop();
	}

	[Fact]
	public void A_head_picked_in_the_profile_is_worn_in_the_title_bar_and_the_picker_closes()
	{
		Profile();
		TestGame.Click("UserInfoView", "ChangeHeadBtn");
		UserHeadItem head = null;
		// Looks for the picker item whose texture is role_102 and whose click listener is wired;
		// an item with no UIEventListener gives null through ?. and is skipped.
		Assert.True(TestGame.RunUntil(() => (head = BaseView.showViewDic["UserInfoView"].GetComponentsInChildren<UserHeadItem>()
			.FirstOrDefault(h => h.mTex.TextureName == "role_102" && h.GetComponent<UIEventListener>()?.onClick != null)) != null, 300)); // IconConfig 102: Brisa's head
		SocialTests.AtRest("UserInfoView", "UserHeadIcon", "UserHeadIcon(Clone)/HeadItem");
		UICamera.Click(head.gameObject);
		// The picker counts as closed once no UserInfoHeadIconWidgets remains anywhere under the
		// profile view.
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["UserInfoView"].GetComponentInChildren<UserInfoHeadIconWidgets>() == null, 300));
		Assert.Contains("/sgame/role/update_style {style: \"102\"}", TestGame.Server.Requests);
		Assert.Equal("102", UserInfoModel.inst.Style);
		// The title bar's head texture follows the model's new style too, so the choice reaches
		// both views.
		Assert.Equal("role_102", BaseView.showViewDic["UserTitleView"].GetComponentInChildren<CommonUserHead>().transform.Find("icon").GetComponent<FUITexture>().TextureName);
		TestGame.Stop();
	}

	[Fact]
	public void An_empty_name_is_refused_before_the_server()
	{
		Rename("");
		Assert.True(TestGame.RunUntil(() => Tip() == "The name cannot be empty."));
		// Checked by prefix so that an update_name request with any argument fails the test.
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/role/update_name"));
		TestGame.Stop();
	}

	[Fact]
	public void A_name_with_a_denied_word_is_refused_before_the_server()
	{
		Rename("bigfool");
		Assert.True(TestGame.RunUntil(() => Tip() == "The name contains a word that is not allowed."));
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/role/update_name"));
		// The model still holds the name from the default replies.
		Assert.Equal("Tester", UserInfoModel.inst.Nickname);
		TestGame.Stop();
	}

	static FUIButton MusicButton() => TestGame.Find<FUIButton>("GameSetView", "BgMusic");

	static void Settings()
	{
		Profile();
		Tab("set", "GameSetView", "UserInfoView");
	}

	[Fact]
	public void Settings_turn_the_music_off_and_on_and_keep_the_choice()
	{
		Settings();
		// Waits for the settings list to be built, with its Name label reading Music, before the
		// sprite is checked.
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("GameSetView", "Name").text == "Music"));
		Assert.Equal("fun_open", MusicButton().normalSprite);
		TestGame.Click("GameSetView", "BgMusic");
		Assert.Equal("fun_close", MusicButton().normalSprite);
		// Turning music off sets channel 0's volume to 0 and stores "0" under the controller's
		// PlayerPrefs key, which is what keeps the choice.
		Assert.Equal(0f, Audio.getMusicVolume(0));
		Assert.Equal("0", PlayerPrefs.GetString(GameSetController.m_BgMusic_Key));
		TestGame.Click("GameSetView", "BgMusic");
		// Turning it back on restores a volume of 0.5.
		Assert.Equal(0.5f, Audio.getMusicVolume(0));
		TestGame.Stop();
	}

	[Fact]
	public void The_music_tab_lists_the_tracks_of_its_table_and_keeps_the_one_chosen_and_the_scene_tab_names_the_scenes()
	{
		Profile();
		// The scene tab names the city's scenes (MainSceneConfig's str).
		Press(TestGame.Find<UIToggle>("GameMessageView", "scene"));
		GameSceneItem scene = null;
		Assert.True(TestGame.RunUntil(() => (scene = BaseView.showViewDic["GameMessageView"].GetComponentInChildren<GameSceneItem>(true)) != null));
		Assert.Equal("Sanctuary", scene.transform.Find("picture/cname").GetComponent<UILabel>().text);
		// GameMessageView is passed as the view so that Tab waits for UserInfoView to close.
		Tab("bgMusic", "GameMessageView", "UserInfoView");
		Assert.Equal(new[] { false, false, false, true }, new[] { "set", "role", "scene", "bgMusic" }.Select(t => TestGame.Find<UIToggle>("GameMessageView", t).value)); // one tab lit
		GameBgMusicWidget music = null;
		// Waits until exactly two desc labels carry text, so empty or template rows are not
		// counted as tracks.
		Assert.True(TestGame.RunUntil(() => (music = BaseView.showViewDic["GameMessageView"].GetComponentInChildren<GameBgMusicWidget>(true)) != null
			&& music.GetComponentsInChildren<FUILabel>(true).Count(l => l.name == "desc" && l.text != "") == 2));
		var rows = music.GetComponentsInChildren<FUILabel>(true).Where(l => l.name == "desc" && l.text != "").ToArray();
		Assert.Equal(new[] { "Main Theme", "Starry Night" }, rows.Select(l => l.text));
		SocialTests.AtRest("GameMessageView", "scene", "music");
		// The second row's btn lights its Choose mark; the sure button then stores index 2 in
		// GameSetModel and in PlayerPrefs under GameMainMusic.
		Press(rows[1].transform.parent.Find("btn").GetComponent<FUIButton>());
		Assert.True(rows[1].transform.parent.Find("Choose").gameObject.activeSelf);
		Press(music.transform.Find("Content/sureBtn").GetComponent<FUIButton>());
		Assert.Equal(2, GameSetModel.inst.mCurMainBgMusic);
		Assert.Equal(2, PlayerPrefs.GetInt("GameMainMusic"));
		// Deletes the stored key so the chosen track does not carry into later tests that read
		// PlayerPrefs.
		PlayerPrefs.DeleteKey("GameMainMusic");
		TestGame.Stop();
	}

	static FUILabel NetBox()
	{
		// Waits up to 900 steps for the box's text to be shown and non-empty, since the game
		// reports a lost connection only after its requests fail. The is-pattern also covers a
		// label not found yet. The button label is returned so callers can check which action is
		// offered.
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("GameNetTipsView", "Text") is FUILabel t && t.gameObject.activeInHierarchy && t.text != "", 900));
		return TestGame.Find<FUILabel>("GameNetTipsView", "Btn");
	}

	[Fact]
	public void A_lost_server_shows_the_reconnect_box_and_the_server_back_logs_the_player_in_again()
	{
		MainCity();
		Assert.False(TestGame.Find<FUILabel>("GameNetTipsView", "Text").gameObject.activeInHierarchy); // no box while the server answers
		var server = TestGame.Server;
		// With the server stopped, the game's next requests go unanswered and the reconnect box
		// appears.
		server.Stop();
		Assert.Equal("Reconnect", NetBox().text);
		Assert.Equal("The network is not responding.", TestGame.Find<FUILabel>("GameNetTipsView", "Text").text);
		// Builds a fresh server through the gs alias with the same reply directory, started on the
		// same port, so the reconnect reaches it and gets the same answers.
		TestGame.Server = new gs::GameServer { ReplyDir = server.ReplyDir };
		TestGame.Server.Start(TestGame.Port);
		TestGame.Click("GameNetTipsView", "Btn");
		// Reconnecting logs in again, checked by the exact logged form of the login request.
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Contains("/sgame/user_login {userid: \"tester\", login_type: 1, Languageid: \"EN\"}")));
		Assert.True(TestGame.RunUntil(() => !TestGame.Find<FUILabel>("GameNetTipsView", "Text").gameObject.activeInHierarchy));
		Assert.True(TestGame.Shown("MainUIView"));
		TestGame.Stop();
	}

	[Fact]
	public void After_three_failed_retries_the_player_goes_back_to_the_login_screen()
	{
		MainCity();
		TestGame.Server.Stop();
		// Three Reconnect presses with the server still down turn the button into Log in again,
		// which returns to LoginView.
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal("Reconnect", NetBox().text);
			TestGame.Click("GameNetTipsView", "Btn");
		}
		Assert.Equal("Log in again", NetBox().text);
		TestGame.Click("GameNetTipsView", "Btn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LoginView") && !TestGame.Shown("MainUIView")));
		TestGame.Stop();
	}

	[Fact]
	public void Logging_in_shows_the_loading_screen_with_a_hero_and_a_tip_from_its_table_then_the_main_city()
	{
		// Started without MainCity's wait so the loading screen can be read; the tip label is
		// polled until it has text.
		TestGame.StartAsReturningPlayer();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LoginView") && TestGame.Find<FUILabel>("LoginView", "TipsLabel")?.text is string t && t != ""));
		Assert.Equal("Level up your heroes to raise their power.", TestGame.Find<FUILabel>("LoginView", "TipsLabel").text); // LoadingShowConfig tipsArr
		Assert.Contains(TestGame.Find<FUILabel>("LoginView", "Name").text, new[] { "Orion.Arlen", "Lyra.Brisa", "Ursa.Corvin" }); // one of its showHeroArr (101,102,103)
		Assert.Equal("Loading", TestGame.Find<FUILabel>("LoginView", "TipsFlow").text);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && !TestGame.Shown("LoginView")));
		TestGame.Stop();
	}

	static MoviesView Movie() => TestGame.Shown("MoviesView") ? (MoviesView)BaseView.showViewDic["MoviesView"] : null;

	[Fact]
	public void A_new_player_sees_the_intro_movie_after_creating_the_role_then_the_main_city()
	{
		string replies = TestGame.Replies();
		// The login route answers no_role, so the game goes through role creation.
		TestGame.Reply(replies, "/sgame/user_login", "{no_role,1765600000,0,1}");
		// Reads the default get_user reply so that only its story list is altered.
		string user = System.IO.File.ReadAllText(System.IO.Path.Combine(replies, "sgame/role/get_user.txt"));
		TestGame.Reply(replies, "/sgame/role/get_user", user.Replace(" [1,2], ", " [], ")); // no story seen yet
		TestGame.StartAsReturningPlayer(replies);
		// A callback set on the movie view marks the intro as playing; the main city must not be
		// shown meanwhile.
		Assert.True(TestGame.RunUntil(() => Movie()?.m_callBack != null));
		Assert.False(TestGame.Shown("MainUIView"));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && !TestGame.Shown("LoginView")));
		// Once the city is shown, the callback has been cleared or the movie view is gone, so the
		// intro ran only once.
		Assert.Null(Movie()?.m_callBack);
		TestGame.Stop();
	}

	// The platform as a player's device has it: the account signs in, the server list comes, then the maintenance notice.
	internal static void PlatformLogin(string notice, string servers = "[1,\"Local\",0,0,0]", string recent = "")
	{
		// Start's result has IsUseSDK set so login goes through the platform. AnswerOverride
		// answers three messages and builds the server-list JSON from the servers and recent
		// arguments. It returns null for any other message.
		TestGame.Start().IsUseSDK = true;
		PlatformSDK.PlatformService.AnswerOverride = (msg, args) =>
			msg == "loginEx" ? ("login_success", "") :
			msg == "getServerList" ? ("get_server_list_success", "{\"servers\":[" + servers + "],\"serverUserinfo\":\"\",\"currLoginServers\":\"" + recent + "\"}") :
			msg == "getMaintainNotice" ? ("get_maintainnotice", notice) : ((string, string)?)null;
	}

	[Fact]
	public void The_maintenance_notice_of_the_platform_shows_on_the_login_screen_until_confirmed()
	{
		// The finally block clears the override and stops the game even when an assertion throws,
		// so no later test starts with it set.
		try
		{
			PlatformLogin("1#The servers are closed for maintenance until 10:00.");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("LoginDeclarationView") && TestGame.Find<FUILabel>("LoginDeclarationView", "tex").text != ""));
			Assert.Equal("The servers are closed for maintenance until 10:00.", TestGame.Find<FUILabel>("LoginDeclarationView", "tex").text);
			TestGame.Click("LoginDeclarationView", "sureBtn");
			Assert.True(TestGame.RunUntil(() => !TestGame.Shown("LoginDeclarationView")));
			// Confirming empties the stored notice.
			Assert.Equal("", LoginModel.inst.MaintainNoticeStr);
			Assert.True(TestGame.Shown("LoginView"));
			SocialTests.AtRest("LoginView", "UserHead");
		}
		finally { PlatformSDK.PlatformService.AnswerOverride = null; TestGame.Stop(); }
	}

	[Fact]
	public void A_notice_flagged_0_is_not_shown()
	{
		try
		{
			PlatformLogin("0#Old notice");
			// Waits for the flagged notice to reach the model, then 60 more steps so a declaration
			// view would have had time to appear.
			Assert.True(TestGame.RunUntil(() => LoginModel.inst?.MaintainNoticeStr == "0#Old notice"));
			TestGame.RunUntil(() => false, 60);
			Assert.False(TestGame.Shown("LoginDeclarationView"));
		}
		finally { PlatformSDK.PlatformService.AnswerOverride = null; TestGame.Stop(); }
	}

	// After a won stage the result screen's report button opens the bug report.
	static BugReportWidget BugReport()
	{
		// Wins a fight with heroes 101 and 102, presses Jump then report, and waits for the widget
		// with its count label filled.
		BattleTests.Fight(new[] { "101", "102" });
		TestGame.Click("GameOverView", "Jump");
		TestGame.Click("GameOverView", "report");
		BugReportWidget w = null;
		Assert.True(TestGame.RunUntil(() => (w = BaseView.showViewDic["GameOverView"].GetComponentInChildren<BugReportWidget>(true)) != null && w.UI_times.text != ""));
		return w;
	}

	[Fact]
	public void A_bug_report_after_a_battle_sends_the_summary_and_the_battle_log()
	{
		var report = BugReport();
		Assert.Equal("Reports left today: 3", report.UI_times.text);
		SocialTests.AtRest("GameOverView", "BugReportWidget");
		report.UI_sbg.value = "Hero stuck";
		report.UI_dbg.value = "The hero did not move";
		Press(report.UI_submitBtn);
		Assert.True(TestGame.RunUntil(() => Tip() == "Thank you, your report was sent."));
		// Single also fails if the report was uploaded more than once.
		string sent = TestGame.Server.Requests.Single(q => q.StartsWith("/sgame/fight_feedback/feedback_uploading"));
		// The check ends at the first <br>, so only the log's opening entry, the stage and both
		// heroes, is fixed.
		Assert.Contains("abstract: \"Hero stuck\", describe: \"The hero did not move\", fight_log: \"[1001,7,[[h101,101,5,0,0,],[h102,102,5,0,0,]]]<br>", sent);
		TestGame.Stop();
	}

	[Fact]
	public void A_bug_report_without_a_summary_is_not_sent()
	{
		// Submits at once with the summary left empty.
		Press(BugReport().UI_submitBtn);
		Assert.True(TestGame.RunUntil(() => Tip() == "Please describe the problem in a few words."));
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/fight_feedback/feedback_uploading"));
		TestGame.Stop();
	}

	// The gift code page of the activity centre (a config-only activity, ActivityConfig 1002).
	static void GiftCode(string code)
	{
		ActivityTests.OpenTab("1002");
		// Writes the code into the first UIInput under the CDKEYView, inactive ones included,
		// before get is pressed.
		BaseView.showViewDic["ActivityView"].GetComponentInChildren<CDKEYView>(true).GetComponentInChildren<UIInput>(true).value = code;
		ActivityTests.Press("get");
	}

	[Fact]
	public void A_gift_code_sent_from_the_activity_centre_shows_its_awards()
	{
		GiftCode("WINTER2026");
		CommonGetAwardView awards = null;
		Assert.True(TestGame.RunUntil(() => (awards = BaseView.showViewDic["ActivityView"].GetComponentInChildren<CommonGetAwardView>(true)) != null));
		// The award popup's num labels, in order, must read 100 and 5000.
		Assert.Equal(new[] { "100", "5000" }, awards.GetComponentsInChildren<UILabel>(true).Where(l => l.name == "num").Select(l => l.text));
		Assert.Contains("/sgame/gift_code/award_gift_code {giftcode: \"WINTER2026\"}", TestGame.Server.Requests);
		TestGame.Stop();
	}

	[Fact]
	public void An_empty_gift_code_is_not_sent()
	{
		GiftCode("");
		Assert.True(ActivityTests.Tip("Please enter a gift code."));
		Assert.Empty(ActivityTests.Sent("/sgame/gift_code/award_gift_code"));
		TestGame.Stop();
	}

	[Fact]
	public void The_binding_activity_from_its_reply_binds_the_account_then_claims_the_gift()
	{
		ActivityTests.OpenTab("3001"); // get_sns_info: not bound, activity 3001 of type sns_port
		var bind = BaseView.showViewDic["ActivityView"].GetComponentInChildren<BindingFaceBookWidget>(true);
		Assert.Equal("Bind your account to Facebook for a gift.", bind.transform.Find("tips/Label").GetComponent<UILabel>().text);
		Assert.Equal(new[] { "100", "2000" }, bind.GetComponentsInChildren<UILabel>(true).Where(l => l.name == "num").Select(l => l.text));
		Assert.Equal("Bind", ActivityTests.Text("Btn"));
		ActivityTests.Press("Btn");
		// After a successful bind the same button reads Claim, and exactly one bind request was
		// sent.
		Assert.True(TestGame.RunUntil(() => ActivityTests.Text("Btn") == "Claim"));
		Assert.Single(ActivityTests.Sent("/sgame/sns/bind"));
		ActivityTests.Press("Btn");
		Assert.True(TestGame.RunUntil(() => bind.GetComponentInChildren<CommonGetAwardView>(true) != null));
		// The claim names the binding type, and only one award request is sent.
		Assert.Equal("/sgame/sns/get_bind_award {type: \"facebook\"}", ActivityTests.Sent("/sgame/sns/get_bind_award").Single());
		TestGame.Stop();
	}

	[Fact]
	public void Winning_the_stage_that_opens_a_feature_shows_its_unlock_notice_back_on_the_stage_map()
	{
		BattleTests.Fight(new[] { "101", "102" });
		TestGame.Click("GameOverView", "Jump");
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("FunOpenView"), 900)); // FunOpenConfig 900: pveID 1001, appearType 1
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("FunOpenView", "Name").text == "Trials"));
		Assert.Equal("Clear stage 1-1 to open the Trials.", TestGame.Find<FUILabel>("FunOpenView", "Info").text);
		// Tapping the notice's mask closes it.
		UICamera.Click(TestGame.Find<UISprite>("FunOpenView", "Mask").gameObject);
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("FunOpenView")));
		TestGame.Stop();
	}

	// A level-15 player (the legion opens; exp gives another level) with no guide done: the main city's guide step (GuideConfig 10101)
	// says its line and points at the legion button.
	static string GuideSay(string finished, int exp = 12000)
	{
		// Replaces the "[\"99999\"]" text of the default get_user reply with the given finished
		// list, and PvpTests.Player applies the exp. The wait below is not asserted, so a guide
		// line that never appears comes back as null.
		MainCity(PvpTests.Player(exp, ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", "[\"99999\"]", finished))));
		GuideSayView say = null;
		TestGame.RunUntil(() => (say = TestGame.Find<GuideSayView>("GuideView", "GuideSayView_102")) != null
			&& say.transform.Find("Center/L/msg").GetComponent<FUILabel>().text != "", 300);
		return say?.transform.Find("Center/L/msg").GetComponent<FUILabel>().text;
	}

	[Fact]
	public void The_guide_of_a_new_player_points_at_the_legion_button_and_its_press_finishes_the_stage()
	{
		Assert.Null(GuideSay("[]", 1200)); // level 5: the step waits for the legion's level (15)
		Assert.Null(GuideModel.inst.CurStageData);
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["GuideView"], "instance")); // a step's template (its copy points)
		Assert.Equal("Tap the Legion button to find a legion.", GuideSay("[]"));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["GuideView"], "instance"));
		// The current guide stage is 1010.
		Assert.Equal("1010", GuideModel.inst.CurStageData.stageId);
		TestGame.Click("MainUIView", "Army");
		// Pressing the legion button completes the stage on the server, marks it finished in the
		// model and clears the current stage before the legion view opens.
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Contains("/sgame/guide/finish_guide {sid: \"1010\"}")));
		Assert.True(GuideModel.inst.CheckGuideStageFinish("1010"));
		Assert.Null(GuideModel.inst.CurStageData);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("JoinSociatyView")));
		TestGame.Stop();
	}

	[Fact]
	public void A_stage_the_server_lists_as_finished_is_not_guided_again()
	{
		// With 1010 listed as finished, no guide line appears and no stage becomes current.
		Assert.Null(GuideSay("[\"1010\"]"));
		Assert.Null(GuideModel.inst.CurStageData);
		TestGame.Stop();
	}
}
