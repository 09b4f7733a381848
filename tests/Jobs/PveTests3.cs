extern alias gs;
using System.Linq;
using UnityEngine;
using Xunit;

public class PveTests3
{
	/// <summary>Guard Athena from the challenge hub: its info, then its own scene (level 99999) and screen.</summary>
	internal static void OpenAthena(string replies = null)
	{
		if (replies == null) TestGame.StartAsReturningPlayer(); else EquipmentTests.MainCity(replies);
		PveTests.OpenTrial(1);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GuardAthenaView") && !TestGame.Shown("SceneLoadingView"), 600));
	}

	const string Athena = "Content/AthenaUIContent/";

	[Fact]
	public void Guard_athena_shows_the_round_under_way_and_a_reset_starts_again_from_round_1()
	{
		OpenAthena();
		Assert.Equal("2", EquipmentTests.Label("GuardAthenaView", Athena + "enemyInfo/Bount"));
		Assert.Equal("12345", EquipmentTests.Label("GuardAthenaView", Athena + "enemyInfo/fight/val"));
		Assert.Equal("Resets left: 2", EquipmentTests.Label("GuardAthenaView", Athena + "guardAgain/count"));
		Assert.False(BaseView.showViewDic["GuardAthenaView"].transform.Find("Content/athenaBoxAnimRoot/box").gameObject.activeInHierarchy); // no sweep: no box flying
		Assert.Empty(new[] { "Herald", "UserHead", "RoleModel", "SkillView", "ChooseRole", "GoddessGift", "GoddessBox", "Help", "GetAward", "AthenaBoxView", "AthenaSweepPreView", "Content/AthenaUIContent/star/star", "ShowHurt", "Herald/herald/arrows" }
			.Where(t => BaseView.showViewDic["GuardAthenaView"].transform.Find(t).gameObject.activeSelf)); // the panels' templates: their copies are shown
		TestGame.Click("GuardAthenaView", "guardAgain");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView") && EquipmentTests.Label("MessageBoxView", "Content/Content") == "Start the defence again from round 1?", 120));
		ActivityTests.Confirm();
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("GuardAthenaView", Athena + "guardAgain/count") == "Resets left: 1", 300));
		Assert.Single(ActivityTests.Sent("/sgame/guard/clear"));
		Assert.Equal(1, GuardAthenaModel.inst.CurrentBount);
		TestGame.Click("GuardAthenaView", "help"); // the rules: AthenaHelpConfig's rows
		Assert.True(TestGame.Reads("Your heroes keep the health they lost into the next round."));
		// No waves to sweep: the fight opens the team choice, with the hint for a level-5 player (AthenaFightDesConfig 1)
		TestGame.Click("GuardAthenaView", "fight");
		ChooseRole choose = null;
		Assert.True(TestGame.RunUntil(() => (choose = BaseView.showViewDic["GuardAthenaView"].GetComponentsInChildren<ChooseRole>().FirstOrDefault()) != null, 120));
		Assert.Equal("Heroes who fall in a round stay down until the defence starts again.", GuildTests.Label(choose, "Content/role_content/hitdes").text);
		TestGame.Stop();
	}

	[Fact]
	public void The_team_kept_for_guard_athena_drops_a_hero_of_no_version_and_leaves_no_empty_sid()
	{
		EquipmentTests.MainCity();
		Assert.Equal(new[] { "101" }, BagModel.inst.CheckCacheSaveSid("101,999")); // 999: no RoleNeedConfig row 1 hero
		TestGame.Stop();
	}

	[Fact]
	public void With_no_resets_left_guard_athena_offers_the_vip_privileges_and_sends_no_reset()
	{
		OpenAthena(ActivityTests.Replies("/sgame/guard/get_guard_info", ActivityTests.Changed("/sgame/guard/get_guard_info", " 2}", " 0}")));
		TestGame.Click("GuardAthenaView", "guardAgain");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView") && EquipmentTests.Label("MessageBoxView", "Content/Content") == "No resets left today. A higher VIP level gives more.", 120));
		Assert.Empty(ActivityTests.Sent("/sgame/guard/clear"));
		Assert.Equal(2, GuardAthenaModel.inst.CurrentBount);
		TestGame.Stop();
	}

	[Fact]
	public void With_waves_guarded_before_the_fight_button_sweeps_up_to_the_vip_limit_and_shows_the_sweeps_awards()
	{
		// get_guard_info slots 12 and 13: last guarded wave 10, no quick sweep set; VIP 0 sweeps 4 waves (VipConfig)
		OpenAthena(ActivityTests.Replies("/sgame/guard/get_guard_info", PvpTests.Term(null, "sgame/guard/get_guard_info").TrimEnd().TrimEnd('}') + ",10,0}"));
		Assert.Equal("Sweep", EquipmentTests.Label("GuardAthenaView", Athena + "fight/Label"));
		TestGame.Click("GuardAthenaView", "fight");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GuardAthenaView"].GetComponentsInChildren<AthenaSweepPreView>().Any(), 120));
		Assert.Equal("You can sweep up to wave 4.", EquipmentTests.Label("GuardAthenaView", "AthenaSweepPreView(Clone)/Content/sweepPanel/tip1"));
		EquipmentTests.Tap<AthenaSweepPreView>("GuardAthenaView", "helpBtn"); // the sweep's rules (AthenaSweepRuleConfig 1), then back
		Assert.True(TestGame.Reads("Each wave swept counts as 3 stars."));
		EquipmentTests.Tap<AthenaSweepPreView>("GuardAthenaView", "closeBtn");
		GameObject mark = BaseView.showViewDic["GuardAthenaView"].transform.Find("AthenaSweepPreView(Clone)/Content/sweepPanel/useSweepBtn").GetChild(0).gameObject;
		Assert.False(mark.activeSelf); // the quick sweep's mark: off as it opens, on once pressed
		EquipmentTests.Tap<AthenaSweepPreView>("GuardAthenaView", "useSweepBtn");
		Assert.True(mark.activeSelf);
		EquipmentTests.Tap<AthenaSweepPreView>("GuardAthenaView", "sweepBtn");
		AthenaSweepView result = null;
		Assert.True(TestGame.RunUntil(() => (result = BaseView.showViewDic["GuardAthenaView"].GetComponentsInChildren<AthenaSweepView>().FirstOrDefault()) != null, 200));
		Assert.Single(ActivityTests.Sent("/sgame/guard/set_sweep_state"));
		Assert.Single(ActivityTests.Sent("/sgame/guard/sweep"));
		Assert.Equal(new[] { "x3000", "x300", "x6" }, new[] { "coin/count", "athenaCoin/count", "star/count" }.Select(c => GuildTests.Label(result, "Content/awards/award/" + c).text));
		Assert.Equal(1, GuardAthenaModel.inst.SweepState);
		Assert.Empty(TestGame.ShownOf(result.transform.parent, "AthenaSweepView")); // its template: the sweep showed a copy
		TestGame.Stop();
	}

	[Fact]
	public void A_goddess_gift_card_open_at_this_round_is_bought_with_its_stars_and_joins_the_goddess_skills()
	{
		OpenAthena();
		TestGame.Click("GuardAthenaView", "enci");
		GoddessGiftView gifts = null;
		Assert.True(TestGame.RunUntil(() => (gifts = BaseView.showViewDic["GuardAthenaView"].GetComponentsInChildren<GoddessGiftView>().FirstOrDefault()) != null
			&& gifts.GetComponentsInChildren<FUIButton>().Any(b => b.name == "buy" && b.OnClickCallback != null), 120));
		Transform card = gifts.transform.Find("Content/cards/Table").GetChild(0);
		// AthenaGiftConfig 900001 at gift stage 1: level 1 opens after round 1 and costs 2 of the 3 stars
		Assert.Equal("900001", card.name);
		Assert.Equal("2", GuildTests.Label(card, "cardInfo/cost/val").text);
		Assert.Equal("Heroes' attack +10%.", GuildTests.Label(card, "cardInfo/desc").text);
		UICamera.Click(card.Find("cardInfo/buy").gameObject);
		Assert.True(TestGame.RunUntil(() => GuardAthenaModel.inst.GetSkills().ContainsKey("900001"), 200));
		Assert.Equal("/sgame/guard/buy_ability {sid: 900001, herosid: \"0\"}", ActivityTests.Sent("/sgame/guard/buy_ability").Single());
		Assert.Equal(1, GuardAthenaModel.inst.TotalStar);
		Assert.Equal("1", GuildTests.Label(gifts, "Content/star/val").text);
		TestGame.Stop();
	}

	[Fact]
	public void The_box_round_1_left_opens_free_from_the_box_list_and_shows_its_first_sure_gain()
	{
		OpenAthena();
		TestGame.Click("GuardAthenaView", "athenaBox");
		AthenaBoxView boxes = null;
		Assert.True(TestGame.RunUntil(() => (boxes = BaseView.showViewDic["GuardAthenaView"].GetComponentsInChildren<AthenaBoxView>().FirstOrDefault()) != null
			&& boxes.transform.Find("Content/scroll/grid").childCount == 1, 120));
		Assert.Equal("3/3", boxes.GetComponentsInChildren<UILabel>().First(l => l.name == "time").text); // get_guard_info slot 7
		UICamera.Click(boxes.GetComponentsInChildren<FUIButton>().First(b => b.name == "openBtn").gameObject);
		GoddessBoxView box = null;
		Assert.True(TestGame.RunUntil(() => (box = BaseView.showViewDic["GuardAthenaView"].GetComponentsInChildren<GoddessBoxView>().FirstOrDefault()) != null, 120));
		// GoddessBoxConfig 1: the first open costs nothing and surely gives 1000 gold.
		Assert.Equal("x 0", GuildTests.Label(box, "Content/cost/val").text);
		Assert.True(TestGame.RunUntil(() => box.transform.Find("Content/mustGain/awards/Table").childCount == 1, 60));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["GuardAthenaView"], "Item")); // the award square's template: the box lists its copies
		// skip_box is answered before the box is opened (both replies go to one pending callback, as a player waits on the net mask)
		Assert.True(TestGame.RunUntil(() => GuardAthenaModel.inst.GetAllBoundData()[1].AthenaBox.Skip, 120));
		Assert.Equal("/sgame/guard/skip_box {index: 1}", ActivityTests.Sent("/sgame/guard/skip_box").Single());
		var open = box.transform.Find("Content/open").GetComponent<FUIButton>();
		Assert.True(TestGame.RunUntil(() => open.OnClickCallback != null, 60));
		UICamera.Click(open.gameObject);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GuardAthenaView"].GetComponentsInChildren<CommonGetAwardView>().Any(), 200));
		Assert.Equal("/sgame/guard/box {index: 1}", ActivityTests.Sent("/sgame/guard/box").Single());
		Assert.Equal(2, GuardAthenaModel.inst.GetAllBoundData()[1].AthenaBox.Num);
		Assert.True(GuardAthenaModel.inst.GetAllBoundData()[1].AthenaBox.Skip);
		TestGame.Stop();
	}

	[Fact]
	public void A_box_the_server_does_not_open_says_so_and_its_cancel_still_closes_it()
	{
		string replies = TestGame.Replies();
		System.IO.File.Delete(System.IO.Path.Combine(replies, "sgame/guard/box.txt")); // the stand-in answers a route with no reply r_err
		OpenAthena(replies);
		TestGame.Click("GuardAthenaView", "athenaBox");
		AthenaBoxView boxes = null;
		Assert.True(TestGame.RunUntil(() => (boxes = BaseView.showViewDic["GuardAthenaView"].GetComponentsInChildren<AthenaBoxView>().FirstOrDefault()) != null
			&& boxes.transform.Find("Content/scroll/grid").childCount == 1, 120));
		UICamera.Click(boxes.GetComponentsInChildren<FUIButton>().First(b => b.name == "openBtn").gameObject);
		GoddessBoxView box = null;
		Assert.True(TestGame.RunUntil(() => (box = BaseView.showViewDic["GuardAthenaView"].GetComponentsInChildren<GoddessBoxView>().FirstOrDefault()) != null, 120));
		Assert.True(TestGame.RunUntil(() => GuardAthenaModel.inst.GetAllBoundData()[1].AthenaBox.Skip, 120));
		TestGame.Press(box.transform.Find("Content/open").GetComponent<FUIButton>());
		Assert.True(TestGame.RunUntil(() => ActivityTests.TipShown().StartsWith("The server made an error."), 200));
		Assert.Equal(3, GuardAthenaModel.inst.GetAllBoundData()[1].AthenaBox.Num); // not opened
		TestGame.Press(box.transform.Find("Content/cancel").GetComponent<FUIButton>());
		Assert.True(TestGame.RunUntil(() => box == null, 120));
		TestGame.Stop();
	}

	/// <summary>The Hades invasion from the challenge hub, for a level-45 player with its info in the second login step.</summary>
	internal static void OpenHades(string invasion = null)
	{
		string info = System.IO.File.ReadAllText(System.IO.Path.Combine(gs::GameServer.FindDefaultReplyDir(), "sgame/role/get_user_info.txt"))
			.Replace("none,none,none, % 4-6", string.Join(",", new[] { "get_role_army_info", "get_army_info", "get_army_skills" }.Select(r => PvpTests.Term(null, "sgame/army/" + r))) + ", % 4-6")
			.Replace("none,[],       % 7-8", "[],[],         % 7-8") // from level 20 the maze slots are read
			.Replace("none,none, % 18-22", "none," + (invasion ?? PvpTests.Term(null, "sgame/hades_invasion/get_info")) + ", % 18-22");
		string log = TestGame.Logged(() => PvpTests.City(100000, "/sgame/role/get_user_info", info, "/sgame/hades_invasion/get_info", invasion ?? PvpTests.Term(null, "sgame/hades_invasion/get_info"))); // level 45, where the invasion opens
		Assert.DoesNotContain("刻印类型错误", log); // the login reads the coat of arms' emblems
		TestGame.Click("MainUIView", "ClothTrial");
		FUIButton icon = null; // the hub opens centred on the invasion: its icon answers once the hub has laid out its buttons
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TrialView") && (icon = BaseView.showViewDic["TrialView"].transform.Find("Content/Trial008/icon").GetComponent<FUIButton>()).OnClickCallback != null, 600));
		UICamera.Click(icon.gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("HadesInvasionView") && !TestGame.Shown("TrialView") && EquipmentTests.Label("HadesInvasionView", "Content/Days/2/Day") != "", 600));
	}

	[Fact]
	public void Hades_invasion_at_level_45_lists_its_boss_rows_with_their_days_and_a_later_row_stays_shut()
	{
		OpenHades();
		Assert.Equal("Mon, Tue, Wed, Thu, Fri, Sat, Sun", EquipmentTests.Label("HadesInvasionView", "Content/Days/1/Day"));
		Assert.Equal("Sat, Sun", EquipmentTests.Label("HadesInvasionView", "Content/Days/2/Day"));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["HadesInvasionView"], "AwardView", "Res", "Help", "BossInfo", "Head", "Item")); // templates: their copies are shown
		Assert.Equal("1", ActivityTests.Text("Count", null, "HadesInvasionView")); // the buff of the one boss beaten
		Assert.Equal(4, HadesInvasionModel.Inst.GetUseableNum());
		Assert.Single(ActivityTests.Sent("/sgame/hades_invasion/get_info"));
		TestGame.Click("HadesInvasionView", "Help"); // the rules: HadesInvasionConfig 1's title over its sentence
		Assert.True(TestGame.RunUntil(() => TestGame.Find<UILabel>("HadesInvasionView", "tittle")?.text == "Rules"));
		Assert.True(TestGame.Reads("Fight Hades bosses with heroes; each hero fights a few times a week."));
		TestGame.Click("HadesInvasionView", "2"); // the second row; row 1 is open every day, so row 2 stays shut
		Assert.True(ActivityTests.Tip("This boss comes on Sat, Sun."));
		Assert.Empty(ActivityTests.Sent("/sgame/hades_invasion/fight"));
		EquipmentTests.Tap<CommonBuffView>("HadesInvasionView", "icon"); // the buff's tip: its percent for the one boss beaten
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["HadesInvasionView"].GetComponentInChildren<HadesBuffTipView>()?.transform.Find("Content/Prop").GetComponent<UILabel>().text == "Effect: ATK down 10%", 120));
		TestGame.Stop();
	}
}
