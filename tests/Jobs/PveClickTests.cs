using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Taps on the 3D scenes of the challenge hub's modes, hit-tested by the engine stand-in's raycast: the boss challenge's bosses, the Hades invasion's bosses.</summary>
public class PveClickTests
{
	/// <summary>A tap at <paramref name="target"/> as <paramref name="camera"/> sees it, pressed and let go on <paramref name="on"/> (or on the screen).</summary>
	internal static void TapAt(Camera camera, Transform target, GameObject on = null)
	{
		Input.mousePosition = camera.WorldToScreenPoint(target.position);
		if (on != null) { UICamera.Click(on); return; }
		Engine.KeyDown = KeyCode.Mouse0;
		Engine.Frame();
		Engine.KeyUp = KeyCode.Mouse0;
		Engine.Frame();
	}

	/// <summary>A swipe on the screen: pressed at <paramref name="from"/>, let go at <paramref name="to"/> the next frame.</summary>
	internal static void Swipe(Vector3 from, Vector3 to)
	{
		Input.mousePosition = from;
		Engine.KeyDown = KeyCode.Mouse0;
		Engine.Frame();
		Input.mousePosition = to;
		Engine.KeyUp = KeyCode.Mouse0;
		Engine.Frame();
	}

	/// <summary>The boss challenge; returns today's boss's model (its hit box).</summary>
	static Transform OpenBosses(out BossFightMainView view, int exp = 0, params string[] replies)
	{
		if (exp > 0) PvpTests.City(exp, replies); else EquipmentTests.MainCity();
		TestGame.Click("FirstChargeView", "Close"); // the login's pop-ups come one after another: a window over the bosses hides them
		TestGame.Click("NoticeView", "Back");
		TestGame.Click("SignInView", "Close");
		PveTests.OpenTrial(0);
		string today = BossFightModel.inst.GetTodayBossLevelId().ToString();
		Transform boss = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BossFightMainView") && (boss = BaseView.showViewDic["BossFightMainView"].transform
			.Find("Boss3DView/StandPosRoot").GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == today)) != null && boss.gameObject.activeInHierarchy, 1800));
		var shown = view = (BossFightMainView)BaseView.showViewDic["BossFightMainView"];
		Assert.True(TestGame.RunUntil(() => shown.GetComponentsInChildren<ShowRoleEx>().Count(m => m.transform.childCount > 0) == 7, 300));
		return boss.GetChild(0);
	}

	[Fact]
	public void At_level_10_todays_boss_is_fought_on_difficulty_1_to_the_result_and_back_to_the_bosses()
	{
		var boss = OpenBosses(out var view, 5500); // level 10
		TapAt(view.transform.Find("Boss3DView/RoleCamera").GetComponent<Camera>(), boss, view.transform.Find("RoleTex").gameObject);
		GameObject tex = null;
		Assert.True(TestGame.RunUntil(() => (tex = view.GetComponentsInChildren<BossFightDiffItem>().FirstOrDefault(d => d.name == "0")?.transform.Find("Tex").gameObject) != null
			&& UIEventListener.Get(tex).onClick != null, 300));
		Transform page = view.GetComponentInChildren<BossFightBossInfo>().transform, row = tex.transform.parent; // templates: their copies are shown
		Assert.Empty(new[] { page.Find("HeroItem"), page.Find("DiffItem"), row.Find("ChooseRole") }.Where(t => t.gameObject.activeSelf));
		UICamera.Click(tex);
		PveTests2.Pick("BossFightMainView", "103");
		EquipmentTests.Tap<ChooseRoleWigets>("BossFightMainView", "attack");
		ActivityTests.Confirm(); // a team short of the full one is asked about first
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Contains("array: \"103\", difficulty: 1", ActivityTests.Sent("/sgame/challenge_boss/fight").Single());
		Assert.Equal(new[] { "103" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid));
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		CommonItemInfo award = null; // the win's item (fight/result after challenge_boss/fight)
		Assert.True(TestGame.RunUntil(() => (award = BaseView.showViewDic["GameOverView"].GetComponentsInChildren<CommonItem>().Select(i => i.baseData).OfType<CommonItemInfo>().SingleOrDefault()) != null, 300));
		Assert.Equal(("15001", 1), (award.I_ItemCfg.id, award.I_Num));
		// Back on a slow device's frames: the loading screen closes on its full bar, before the boss's page and its parts show.
		TestGame.Click("GameOverView", "next");
		Engine.RunFrames(10, 0.2f);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BossFightMainView") && !TestGame.Shown("SceneLoadingView")
			&& BaseView.showViewDic["BossFightMainView"].GetComponentsInChildren<BossFightDiffItem>().Length == 2, 300));
		Assert.True(BaseView.showViewDic["BossFightMainView"].transform.Find("Boss3DView").gameObject.activeSelf); // the bosses stay shown
		// The next boss is picked on the screen shown anew, its page still open: the tap meets today's boss, not an award icon of the page.
		view = (BossFightMainView)BaseView.showViewDic["BossFightMainView"];
		Transform today = null; // its model, loaded one boss a frame
		Assert.True(TestGame.RunUntil(() => (today = view.transform.Find("Boss3DView/StandPosRoot").GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == BossFightModel.inst.GetTodayBossLevelId().ToString())) != null, 300));
		boss = today.GetChild(0);
		string log = TestGame.Logged(() => { TapAt(view.transform.Find("Boss3DView/RoleCamera").GetComponent<Camera>(), boss, view.transform.Find("RoleTex").gameObject); Engine.RunFrames(30, 0.1f); });
		Assert.DoesNotContain("Exception", log);
		Assert.DoesNotContain("BossFightConfig not find config", log);
		TestGame.Stop();
	}

	[Fact]
	public void A_tap_on_todays_boss_shows_its_difficulties_and_one_above_the_players_level_is_refused()
	{
		var boss = OpenBosses(out var view, 1200, "/sgame/challenge_boss/get_challenge_boss_info", "{2,{0,[]},[{1,1},{2,1},{3,1},{4,1},{5,1},{6,1},{7,1}]}"); // level 5, each boss's difficulty 1 passed
		TapAt(view.transform.Find("Boss3DView/RoleCamera").GetComponent<Camera>(), boss, view.transform.Find("RoleTex").gameObject);
		Assert.True(TestGame.RunUntil(() => view.GetComponentsInChildren<BossFightDiffItem>().Length == 2, 300));
		Assert.Empty(TestGame.ShownOf(view.GetComponentInChildren<BossFightBossInfo>(), "Sweep")); // the sweep page's template: a sweep shows a copy
		var tiers = view.GetComponentInChildren<BossFightBossInfo>().transform.Find("DiffContent/Scroll View"); // two tiers, the first passed: the list rests on its start, not sprung right past it
		Engine.RunFrames(30);
		Assert.True(tiers.localPosition.x <= 10, "x " + tiers.localPosition.x);
		string[] names = { "Arlen", "Brisa", "Corvin", "Dalia", "Eldric", "Arlen", "Brisa" }; // BossFightConfig's bosses by day
		Assert.Equal(names[int.Parse(boss.parent.name) - 1], view.GetComponentsInChildren<BossFightBossInfo>().Single().GetComponentsInChildren<UILabel>().First(l => l.name == "BossName").text);
		var tex = view.GetComponentsInChildren<BossFightDiffItem>().First(d => d.name == "0").transform.Find("Tex").gameObject; // difficulty 1 wants level 10
		Assert.True(TestGame.RunUntil(() => UIEventListener.Get(tex).onClick != null));
		UICamera.Click(tex);
		Assert.True(ActivityTests.Tip("This difficulty opens at level 10."));
		Assert.Empty(ActivityTests.Sent("/sgame/challenge_boss/fight"));
		Assert.True(view.transform.Find("Boss3DView").gameObject.activeSelf); // the tip hid no boss: back from the page, today's boss opens it again
		TestGame.Press(view.GetComponentInChildren<BossFightBossInfo>().transform.Find("ReturnBtn").GetComponent<FUIButton>());
		Assert.True(TestGame.RunUntil(() => view.GetComponentInChildren<BossFightBossInfo>() == null));
		TapAt(view.transform.Find("Boss3DView/RoleCamera").GetComponent<Camera>(), boss, view.transform.Find("RoleTex").gameObject);
		Assert.True(TestGame.RunUntil(() => view.GetComponentsInChildren<BossFightDiffItem>().Length == 2, 300));
		System.Func<string[]> swept = () => view.GetComponentsInChildren<BossSweepView>().SelectMany(v => v.transform.Find("Content/Scroll/Grid").Cast<Transform>())
			.Select(c => string.Join(" ", c.GetComponentsInChildren<ViewInfoWidgets>().Skip(1).Select(w => w.name))).ToArray();
		Assert.DoesNotContain("Exception", TestGame.Logged(() => { // but, passed, it is swept: the reply's gold and chest listed, each its square
			UICamera.Click(view.GetComponentsInChildren<BossFightDiffItem>().First(d => d.name == "0").transform.Find("Sweep/SD").gameObject);
			TestGame.RunUntil(() => swept().Length == 2 && swept()[1] != "", 300); }));
		Assert.Equal(new[] { "Resource", "Item" }, swept());
		TestGame.Stop();
	}

	/// <summary>The Hades invasion (its server state <paramref name="invasion"/>, else the default); returns the sprite of row 1's boss <paramref name="tapped"/>.</summary>
	static Transform OpenHades(string invasion = null, int tapped = 2)
	{
		PveTests3.OpenHades(invasion);
		return Object.FindObjectOfType<HadesLevelAnimEvent>().transform.root.Find("Src/Boss/1_" + tapped + "/icon");
	}

	/// <summary>The Hades row shown: the day marked, and its bosses' panels (name, life of most, recommended heroes).</summary>
	static void HadesRow(string day, string bosses)
	{
		var content = BaseView.showViewDic["HadesInvasionView"].transform.Find("Content");
		Assert.True(TestGame.RunUntil(() => string.Join(", ", content.Find("BossInfos").GetComponentsInChildren<HadesBossInfoView>().Select(b => b.transform.Find("Info/name").GetComponent<UILabel>().text
			+ " " + b.transform.Find("Info/Hp").GetComponent<FUIProgress>().Value + "/" + b.transform.Find("Info/Hp").GetComponent<FUIProgress>().MaxValue
			+ " " + b.transform.Find("Roles/Scroll/Table").childCount)) == bosses, 120));
		Assert.Equal(new[] { day }, content.Find("Days").Cast<Transform>().Where(d => d.Find("Select").gameObject.activeSelf).Select(d => d.name));
	}

	[Fact]
	public void A_tap_on_a_hades_boss_shows_its_life_and_its_rank_lists_the_damage_on_it()
	{
		// Row 2 open today (row 1 not): the map opens on row 2, and a swipe up-right on it steps back to row 1, whose boss the tap opens.
		var icon = OpenHades(PvpTests.Term(null, "sgame/hades_invasion/get_info").Replace("[1,2,3,4,5,6,7]", "[]").Replace("[6,7]", "[1,2,3,4,5,6,7]"));
		HadesRow("2", "Hades 90000/90000 1");
		Assert.Empty(BaseView.showViewDic["HadesInvasionView"].GetComponentsInChildren<HadesBossInfoView>().SelectMany(b => TestGame.ShownOf(b, "hit"))); // the hit number's template
		Swipe(new Vector3(300, 200), new Vector3(360, 500));
		HadesRow("1", "Hades guard 20000/50000 1, Hades guard 0/50000 1");
		TapAt(icon.root.GetComponentInChildren<Camera>(), icon);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["HadesInvasionView"].GetComponentsInChildren<HadesBossDescView>().Any(), 300));
		var desc = BaseView.showViewDic["HadesInvasionView"].GetComponentsInChildren<HadesBossDescView>().Single();
		Assert.Equal("Hades guard", desc.transform.Find("Content/Name").GetComponent<UILabel>().text);
		Assert.Contains("ATK[-][32B10A]+10%", desc.transform.Find("Content/Roles/prop").GetComponent<UILabel>().text); // the bonus its recommended heroes get
		var rank = desc.transform.Find("Content/Rank").GetComponent<FUIButton>();
		Assert.True(TestGame.RunUntil(() => rank.OnClickCallback != null));
		UICamera.Click(rank.gameObject);
		Assert.True(TestGame.RunUntil(() => desc.GetComponentsInChildren<HadesInvasionRankView>().Any(), 300));
		Assert.True(TestGame.RunUntil(() => desc.GetComponentsInChildren<UILabel>().Any(l => l.text == "Rival"), 60)); // the boss's first by damage
		Assert.Contains("index: 2", ActivityTests.Sent("/sgame/hades_invasion/get_boss_rank").Single());
		TestGame.Stop();
	}

	[Fact]
	public void With_the_weeks_fights_used_up_a_tap_on_a_hades_boss_says_so_and_opens_nothing()
	{
		var icon = OpenHades(PvpTests.Term(null, "sgame/hades_invasion/get_info").Replace("{120000,1,", "{120000,5,")); // 5 of 5 fights used
		TapAt(icon.root.GetComponentInChildren<Camera>(), icon);
		Assert.True(ActivityTests.Tip("No fights left."));
		Assert.Empty(BaseView.showViewDic["HadesInvasionView"].GetComponentsInChildren<HadesBossDescView>());
		TestGame.Stop();
	}

	[Fact]
	public void The_picker_of_a_hades_boss_lists_its_recommended_hero_first_and_the_rest_by_power()
	{
		// Row 1's first boss is Hades (105) here: its recommended hero 102 is the fourth of the five by power.
		var icon = OpenHades(PvpTests.Term(null, "sgame/hades_invasion/get_info").Replace("{\"104\",50000,20000}", "{\"105\",50000,20000}"), tapped: 1);
		TapAt(icon.root.GetComponentInChildren<Camera>(), icon);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["HadesInvasionView"].GetComponentsInChildren<HadesBossDescView>().Any(), 300));
		EquipmentTests.Tap<HadesBossDescView>("HadesInvasionView", "Fight");
		RoleData[] listed = null;
		Assert.True(TestGame.RunUntil(() => (listed = BaseView.showViewDic["HadesInvasionView"].GetComponentsInChildren<RecordRole>(true).Where(r => r.Role != null).Select(r => r.Role).ToArray()).Length == 5, 300));
		Assert.Equal(listed.OrderByDescending(r => r.Sid == "102").ThenByDescending(r => r.Fighting).Select(r => r.Sid), listed.Select(r => r.Sid));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["HadesInvasionView"].GetComponentInChildren<HadesBossDescView>(), "ChooseRole")); // the picker's template: the press showed a copy
		TestGame.Stop();
	}

	[Fact]
	public void The_fight_button_of_a_tapped_hades_boss_fights_it_with_the_chosen_hero_to_the_result()
	{
		var icon = OpenHades(tapped: 1);
		TapAt(icon.root.GetComponentInChildren<Camera>(), icon);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["HadesInvasionView"].GetComponentsInChildren<HadesBossDescView>().Any(), 300));
		EquipmentTests.Tap<HadesBossDescView>("HadesInvasionView", "Fight");
		PveTests2.Pick("HadesInvasionView", "103");
		EquipmentTests.Tap<ChooseRoleWigets>("HadesInvasionView", "attack");
		ActivityTests.Confirm(); // a team short of the full one is asked about first
		TestGame.Click("BattleView", "Skip"); // the fight run to its end at once, its view closed with its Skip (no second press)
		Assert.False(TestGame.Shown("BattleView"));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30));
		Assert.Contains("{array: \"103\", week: 1, index: 1}", ActivityTests.Sent("/sgame/hades_invasion/fight").Single());
		Assert.Equal(new[] { "103" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid));
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp); // won, as when fought out
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("HadesInvasionView") && !TestGame.Shown("GameOverView") && !TestGame.Shown("BattleView"), 900));
		Assert.Contains("sid: 70001", ActivityTests.Sent("/sgame/fight/result").Single()); // the result sent once
		TestGame.Stop();
	}
}
