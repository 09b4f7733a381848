extern alias gs;
using System.Linq;
using UnityEngine;
using Xunit;

public class GuildFightTests
{
	// The war map from the guild screen's war button while the war is on (get_info: {ok, the map of go_into_fight}).
	internal static Transform OpenMap(params (string route, string term)[] variants)
	{
		GuildTests.OpenGuild(variants.Prepend(("/sgame/army_fight_port/get_info", "{ok," + PvpTests.Term(null, "sgame/army_fight_port/go_into_fight") + "}")).ToArray());
		TestGame.Click("SociatySystemView", "GuildFight");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GuildFightMainView") && !TestGame.Shown("SociatySystemView")
			&& City(3)?.GetComponent<FUIButton>().OnClickCallback != null, 300));
		return BaseView.showViewDic["GuildFightMainView"].transform;
	}

	static GuildFightCityItemView City(int slot) => BaseView.showViewDic["GuildFightMainView"].transform.Find("cityRoot/" + slot)
		.GetComponentsInChildren<GuildFightCityItemView>(true).FirstOrDefault();

	static T Widget<T>() where T : Component => BaseView.showViewDic["GuildFightMainView"].GetComponentsInChildren<T>(true).FirstOrDefault();

	[Fact]
	public void The_war_map_shows_the_cities_and_an_attack_on_an_unheld_neighbour_takes_it()
	{
		Transform map = OpenMap(("/sgame/army_fight_port/get_info", "{ok," + PvpTests.Term(null, "sgame/army_fight_port/go_into_fight")
			.Replace("{\"4\",[],0,[],[]}", "{\"4\",[],0,[{\"1\",1767000000}],[]}") + "}")); // the Sky Citadel's War Banner (GFBuffConfig 1) lasts till 29/12
		Assert.Equal("1200", GuildTests.Label(map, "tittle/left/pointDes/point").text);
		Assert.Equal("1", GuildTests.Label(map, "tittle/left/armyRank/rank").text);
		Assert.Empty(TestGame.ShownOf(map, "myTeam/item", "smallCity", "GuildFightCityDetailView", "GuildFightRankView", "GuildFightMyTeamView", "GuildFightPointAwardView",
			"GuildFightCityPlayerlView", "GuildFightSelectTeamView", "GuildFightSelectTeamView/Content/roleItem/hero/starPrefab", "GuildFightMyTeamView/Content/roleItem/hero/starPrefab",
			"GuildFightCityPlayerlView/Content/roleItem/hero/starPrefab")); // templates: their copies are shown
		Assert.Equal(new[] { "Knights", "Ravens", "Iron Pass", "Sky Citadel" }, Enumerable.Range(0, 4).Select(i => GuildTests.Label(City(i), "name").text));
		Assert.Equal("2", GuildTests.Label(City(0), "teamCount/count").text); // my legion's home shows its garrison, another's hides it
		Assert.False(City(1).transform.Find("teamCount").gameObject.activeSelf);
		Assert.Equal("3", GuildTests.Label(City(3), "teamCount/count").text); // unheld: its GuildFightNPCConfig row's three heroes
		UICamera.Click(City(3).gameObject);
		GuildFightCityDetailView detail = null;
		Assert.True(TestGame.RunUntil(() => (detail = Widget<GuildFightCityDetailView>()) != null && GuildTests.Label(detail, "Content/tittleBg/tittle").text == "Sky Citadel"));
		Assert.Equal(new[] { "/sgame/army_fight_port/get_city_info {cityid: 4}" }, ActivityTests.Sent("/sgame/army_fight_port/get_city_info"));
		Assert.Equal("None", GuildTests.Label(detail, "Content/tittle/army/name").text);
		Assert.Equal("1 teams", GuildTests.Label(detail, "Content/tittle/guardDes/count").text); // its guard
		Assert.Equal("100 every 10 min", GuildTests.Label(detail, "Content/tittle/pointDes/pointRate").text); // its 50 doubled by the banner
		Assert.True(City(3).transform.Find("bufficon").gameObject.activeSelf);
		FUIButton banner = detail.transform.Find("Content/tittle/stateDes/icon").GetComponent<FUIButton>();
		Assert.True(TestGame.RunUntil(() => banner.onPressCallBack != null && !TestGame.NetMask()));
		GameObject tips = detail.transform.Find("Content/buffTips").gameObject; // the banner's tip, shown while its icon is held
		Assert.False(tips.activeSelf);
		UICamera.Press(banner.gameObject, true);
		Assert.True(tips.activeSelf);
		Assert.Equal("Buff: War Banner", GuildTests.Label(detail, "Content/buffTips/buffName").text);
		Assert.Equal("Lasts 30 min", GuildTests.Label(detail, "Content/buffTips/holdTime").text);
		UICamera.Press(banner.gameObject, false);
		Assert.False(tips.activeSelf);
		// The rules of the war map (GFRuleConfig), the city (GFRuleCityConfig) and, as the team is chosen, the teams (GFRuleTeamConfig).
		EquipmentTests.PressAt("GuildFightMainView", "tittle/helpBtn");
		Assert.True(TestGame.Reads("Cities held earn points for your legion; the points raise its tier and its rank."));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["GuildFightMainView"], "CommonRuleWidget")); // their template: the press showed a copy
		EquipmentTests.Tap<GuildFightCityDetailView>("GuildFightMainView", "helpBtn");
		Assert.True(TestGame.Reads("A city earns points for the legion that holds it; its rate shows on its page."));
		Assert.Equal("Attacks 3/3", GuildTests.Label(AttackWithTheFirstTeam(true), "attackTime").text);
		Assert.True(ActivityTests.Tip("The city is taken."));
		Assert.Equal(new[] { "/sgame/army_fight_port/fight {cityid: 4, arrayid: 1}" }, ActivityTests.Sent("/sgame/army_fight_port/fight"));
		TestGame.Stop();
	}

	[Fact]
	public void A_city_bonus_that_ends_while_its_page_is_open_leaves_the_plain_yield()
	{
		OpenMap(("/sgame/army_fight_port/get_info", "{ok," + PvpTests.Term(null, "sgame/army_fight_port/go_into_fight")
			.Replace("{\"4\",[],0,[],[]}", "{\"4\",[],0,[{\"1\",1765600037}],[]}") + "}")); // the Sky Citadel's War Banner ends 37 s after the login's time: the city's own timer drops it just before the page's next tick
		UICamera.Click(City(3).gameObject);
		GuildFightCityDetailView detail = null;
		Assert.True(TestGame.RunUntil(() => (detail = Widget<GuildFightCityDetailView>()) != null && GuildTests.Label(detail, "Content/tittleBg/tittle").text == "Sky Citadel"));
		Assert.Equal("100 every 10 min", GuildTests.Label(detail, "Content/tittle/pointDes/pointRate").text); // its 50 doubled by the banner
		Assert.True(TestGame.RunUntil(() => STime.getNowUnixTime() > 1765600038, 30 * 60));
		Assert.Equal("50 every 10 min", GuildTests.Label(detail, "Content/tittle/pointDes/pointRate").text);
		Assert.False(detail.transform.Find("Content/tittle/stateDes/icon").gameObject.activeSelf);
		TestGame.Stop();
	}

	/// <summary>From the open city detail: its attack button, (the teams' rules read,) then the first of my two teams attacks.</summary>
	static Transform AttackWithTheFirstTeam(bool rules = false)
	{
		EquipmentTests.PressAt("GuildFightMainView", "GuildFightCityDetailView(Clone)/Content/attackBtn");
		GuildFightSelectTeamView teams = null;
		Assert.True(TestGame.RunUntil(() => (teams = Widget<GuildFightSelectTeamView>()) != null && teams.transform.Find("Content/scroll/grid").childCount == 2));
		if (rules)
		{
			EquipmentTests.Tap<GuildFightSelectTeamView>("GuildFightMainView", "helpBtn");
			Assert.True(TestGame.Reads("Choose a team that has not fallen to attack or to guard."));
			Assert.Empty(TestGame.ShownOf(teams, "Content/guard", "Content/roleItem/hero/starPrefab")); // a guard's row template, a hero's star's
		}
		Transform first = teams.transform.Find("Content/scroll/grid").GetChild(0);
		UICamera.Click(first.Find("attackBtn").gameObject);
		return first;
	}

	/// <summary>A held city's reply to the attack: {won, not taken, the battle, awards, damage, the defender}, the battle
	/// in the stage-fight layout {level, seed, my team, [defender waves]}.</summary>
	static string Defended(string level) => "{1,0,{" + level + ",7,[{\"h101\",\"101\",5,0,0,\"\"}],[[{\"e101\",\"101\",1,0,0,\"\"}]]},[],1500,{\"1\",\"Warden\",\"1\",1200}}";

	/// <summary>The war's battle plays to its result screen.</summary>
	static void FoughtOut(string level)
	{
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Equal(level, BattleSceneManager.inst.LevelDB.id);
		Assert.NotEmpty(BaseView.showViewDic["GameOverView"].GetComponentsInChildren<GameWinView>(true));
	}

	[Fact]
	public void An_attack_on_a_held_city_fights_its_defenders_to_the_result()
	{
		OpenMap(("/sgame/army_fight_port/fight", Defended("37001").Replace("[{\"h101\",\"101\",5,0,0,\"\"}],[[{\"e101\",\"101\",1,0,0,\"\"}]]",
			"[[{\"h101\",\"101\",1,0,0,\"\"}],[{\"h105\",\"105\",5,0,0,\"\"}],[{\"h101\",\"101\",5,0,0,\"\"}],[{\"h102\",\"102\",5,0,0,\"\"}],[{\"h101\",\"101\",5,0,0,\"\"}]],"
			+ "[[{\"e102\",\"102\",45,0,0,\"\"}],[{\"e105\",\"105\",5,0,0,\"\"}],[{\"e101\",\"101\",1,0,0,\"\"}],[{\"e102\",\"102\",1,0,0,\"\"}],[{\"e101\",\"101\",1,0,0,\"\"}]]")));
		// five teams, five waves: the first team falls, then two healers whose time runs out (a lost round, not the fight's end), then three won
		UICamera.Click(City(3).gameObject);
		Assert.True(TestGame.RunUntil(() => Widget<GuildFightCityDetailView>() != null));
		AttackWithTheFirstTeam();
		FoughtOut("37001");
		Assert.Equal(new[] { 4, 1 }, new[] { BattleSceneManager.inst.Scene.SceneScript.CompanyIndex, BattleSceneManager.inst.GameOverCamp }); // the result after the last team
		Assert.Equal("Warden", GuildFightModel.inst.OtherPlayerName);
		Assert.Equal(1500, GuildFightModel.inst.FightHurt);
		int frames = BattleSceneManager.inst.Scene.Frame;
		TestGame.Click("GameOverView", "video"); // the replay plays the five teams again, to the fight's own end
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleBackView") && !TestGame.Shown("GameOverView"), 600));
		FUIButton pause = null; // the team after the fallen one pauses
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView") && (pause = TestGame.Find<FUIButton>("BattleView", "PauseBtn")).enabled
			&& BattleSceneManager.inst.Scene.SceneScript.CompanyIndex == 1, 30 * 120));
		TestGame.Press(pause);
		TestGame.Click("PauseView", "continueButton");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		BattleSystem.BattleScene replay = BattleSceneManager.inst.Scene; // the last team's wave won, on the fight's own last frame
		Assert.Equal(new[] { 4, 1, frames }, new[] { replay.SceneScript.CompanyIndex, BattleBackModel.inst.GameOverCamp, replay.Frame });
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GuildFightMainView") && !TestGame.Shown("BattleView"), 1200));
		TestGame.Stop();
	}

	[Fact]
	public void Another_legions_home_city_stays_closed()
	{
		OpenMap();
		UICamera.Click(City(1).gameObject);
		Assert.True(ActivityTests.Tip("Another legion's home city can't be entered."));
		Assert.Empty(ActivityTests.Sent("/sgame/army_fight_port/get_city_info"));
		TestGame.Stop();
	}

	[Fact]
	public void Once_the_rivals_are_drawn_the_legion_enters_the_war_map()
	{
		GuildTests.OpenGuild(("/sgame/army_fight_port/get_info", "{notsetarray,1765590000," // drawn: the rivals by lineup, my three teams
			+ "[{\"Knights\",\"1\",1},{\"Ravens\",\"2\",2},{\"Wolves\",\"3\",3}],"
			+ "[{1,{[\"101\",\"102\"],[\"0\"]}},{2,{[\"103\",\"104\"],[\"0\"]}},{3,{[\"105\"],[\"0\"]}}],\"3\",0,1765620000}"));
		TestGame.Click("SociatySystemView", "GuildFight");
		Transform rivals = null;
		Assert.True(TestGame.RunUntil(() => (rivals = BaseView.showViewDic["SociatySystemView"].GetComponentsInChildren<GuildFightApplyWidgets>().FirstOrDefault()?
			.transform.Find("Content/matchResultShow/2")) != null && GuildTests.Label(rivals, "0").text != ""));
		Assert.Equal(new[] { "Saint warriors Knights", "Ocean warriors Ravens", "Hades warriors Wolves" },
			Enumerable.Range(0, 3).Select(i => GuildTests.Label(rivals, i.ToString()).text + " " + GuildTests.Label(rivals, i + "/name").text));
		EquipmentTests.Tap<GuildFightApplyWidgets>("SociatySystemView", "helpBtn"); // the sign-up's rules: GFApplyRuleConfig's rows
		Assert.True(TestGame.Reads("Signed-up legions are matched with two rivals; the war runs from 22:00 to midnight."));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["SociatySystemView"].GetComponentInChildren<GuildFightApplyWidgets>(), "CommonRuleWidget")); // their template: the press showed a copy
		TestGame.Click("SociatySystemView", "goBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GuildFightMainView") && !TestGame.Shown("SociatySystemView"), 300));
		Assert.Single(ActivityTests.Sent("/sgame/army_fight_port/go_into_fight"));
		Assert.Equal(GFStateType.makeWar, GuildFightModel.inst.applyData.state);
		Assert.Equal("1200", GuildTests.Label(BaseView.showViewDic["GuildFightMainView"], "tittle/left/pointDes/point").text);
		// The chat's report tab: get_log's three kinds in their GFChatConfig lines
		TestGame.Click("GuildFightMainView", "chat");
		Assert.True(TestGame.RunUntil(() => Widget<GuildFightChatView>()?.transform.Find("Content/panelGroup/0").GetComponentsInChildren<CrystalChatItem>().Length == 3, 300));
		Assert.Equal(new[] { "Knights: Tester took Iron Pass.", "Ravens: Kor won a battle. 3", "The legion war has begun." }, Widget<GuildFightChatView>()
			.transform.Find("Content/panelGroup/0").GetComponentsInChildren<CrystalChatItem>().Select(r => GuildTests.Label(r, "talk").text).OrderBy(t => t));
		// The awards' damage tab: its rank bands (GFHurtAwardConfig)
		TestGame.Click("GuildFightMainView", "awardBtn");
		FUIButton hurt = null;
		Assert.True(TestGame.RunUntil(() => (hurt = Widget<GuildFightAwardView>()?.transform.Find("Content/tab/hurtAward").GetComponent<FUIButton>())?.OnClickCallback != null, 300));
		UICamera.Click(hurt.gameObject);
		Transform bands = Widget<GuildFightAwardView>().transform.Find("Content/scrollRoot/hurtRoot/scroll");
		Assert.True(TestGame.RunUntil(() => bands.GetComponentsInChildren<FUILabel>().Count(l => l.name == "rank") == 4));
		Assert.Equal(new[] { "1", "2", "3", "4~10" }, bands.GetComponentsInChildren<FUILabel>().Where(l => l.name == "rank").Select(l => l.text));
		TestGame.Click("GuildFightMainView", "rankBtn"); // the ranks open on the legions' tab, its mark lit alone
		Assert.True(TestGame.RunUntil(() => Widget<GuildFightRankView>()?.transform.Find("Content/tab/armyRank/selectBg").gameObject.activeSelf == true));
		Assert.False(Widget<GuildFightRankView>().transform.Find("Content/tab/hurtRank/selectBg").gameObject.activeSelf);
		Assert.Empty(TestGame.ShownOf(Widget<GuildFightRankView>(), "Content/itemRoot/armyRankItem", "Content/itemRoot/hurtRankItem")); // the rows' templates
		TestGame.Click("GuildFightMainView", "pointAwardBtn"); // the point awards and my first team's page: their rows' templates
		Assert.True(TestGame.RunUntil(() => Widget<GuildFightPointAwardView>() != null));
		TestGame.Press(BaseView.showViewDic["GuildFightMainView"].transform.Find("myTeam/grid").GetChild(0).GetComponent<FUIButton>());
		Assert.True(TestGame.RunUntil(() => Widget<GuildFightMyTeamView>() != null));
		Assert.Empty(TestGame.ShownOf(Widget<GuildFightPointAwardView>(), "Content/item").Concat(TestGame.ShownOf(Widget<GuildFightMyTeamView>(), "Content/item", "Content/roleItem", "Content/guard", "Content/roleItem/hero/starPrefab")));
		TestGame.Stop();
	}

	[Fact]
	public void After_the_draw_the_territory_war_logs_in_to_its_center_and_shows_the_legions_of_my_battle()
	{
		string replies = GuildTests.Member(); // the war is on (ok) in phase 3 (the first draw made), its center on the battle port
		TestGame.Reply(replies, "/sgame/cross_army_fight_port/get_info", "{ok,1765700000,3,1765500000,[\"S1\",\"S2\",\"S3\"],[],{\"127.0.0.1\",\""
			+ gs::GameServer.BattlePort + "\"},{1,1},[]}");
		GuildTests.PressTerritoryWar(replies);
		TestGame.Server.Start(gs::GameServer.BattlePort);
		Transform rows = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GuildDefinitelyView") && (rows = BaseView.showViewDic["GuildDefinitelyView"].transform
			.Find("Content/matchResultShow/root")).childCount == 3, 300));
		Assert.Contains("type: 4", ActivityTests.Sent("/sgame_center/center_login/login").Single());
		Assert.Single(ActivityTests.Sent("/sgame_center/center_cross_army_fight_port/get_info"));
		Assert.Equal(new[] { "Saint warriors Knights S1", "Ocean warriors Wolves S2", "Hades warriors Bears S3" },
			rows.Cast<Transform>().Select(r => r.GetComponent<FUILabel>().text + " " + GuildTests.Label(r, "name").text + " " + GuildTests.Label(r, "server").text));
		Assert.Equal("First round", GuildTests.Label(BaseView.showViewDic["GuildDefinitelyView"], "Content/matchResultShow/tittle").text);
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["GuildDefinitelyView"], "Content/matchResultShow/result_1")); // the rows' template
		Assert.False(TestGame.Find<FUIButton>("GuildDefinitelyView", "fightBtn").gameObject.activeSelf); // the fight opens in phase 4
		EquipmentTests.PressAt("GuildDefinitelyView", "Content/btns/helpBtn"); // the rules: GDSignUpRuleConfig's rows
		Assert.True(TestGame.Reads("Legions of the servers in a group take part; each draw puts three legions of different servers in a battle."));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["GuildDefinitelyView"], "CommonRuleWidget")); // their template: the press showed a copy
		TestGame.Stop();
	}

	[Fact]
	public void In_its_fight_time_the_territory_war_opens_on_its_city_map_and_an_attack_takes_an_unheld_neighbour()
	{
		Transform map = AttackInTheTerritoryWar(rules: true);
		Assert.Equal("800", GuildTests.Label(map, "tittle/left/pointDes/point").text);
		Assert.Empty(TestGame.ShownOf(map, "myTeam/item", "smallCity", "btns/changeBtn/pre")); // templates: their copies are shown
		Assert.Equal("Lv.2", GuildTests.Label(map, "buffRoot/buff/lv").text); // GDSpeciaBuffConfig 1: two cities held
		Assert.Equal("Lv.3", GuildTests.Label(map, "buffRoot/buff2/lv").text); // the support buff, GDSpeciaBuffConfig s1: first in support
		Assert.Equal(new[] { "Knights", "Wolves", "Iron Pass", "Sky Citadel" }, Enumerable.Range(0, 4)
			.Select(i => GuildTests.Label(map.Find("cityRoot/" + i).GetComponentsInChildren<GDCityItemView>(true).First(), "name").text));
		Assert.True(ActivityTests.Tip("The city is taken."));
		Assert.Equal(new[] { "/sgame_center/center_cross_army_fight_port/fight {cityid: 4, arrayid: 1}" }, ActivityTests.Sent("/sgame_center/center_cross_army_fight_port/fight"));
		EquipmentTests.PressAt("GuildDefinitelyFightView", "tittle/helpBtn"); // the war map's rules: GDRuleConfig's rows
		Assert.True(TestGame.Reads("Your server's supporters add to your teams' attack."));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["GuildDefinitelyFightView"], "CommonRuleWidget")); // their template: the press showed a copy
		TestGame.Stop();
	}

	[Fact]
	public void A_territory_attack_on_a_held_city_fights_its_defenders_to_the_result()
	{
		AttackInTheTerritoryWar(Defended("37002"));
		FoughtOut("37002");
		Assert.Equal(1500, GuildDefinitelyModel.inst.FightHurt);
		TestGame.Stop();
	}

	[Fact]
	public void The_city_buffs_tip_reads_the_value_of_its_level()
	{
		Transform map = TerritoryMap(); // two cities held: level 2
		Assert.False(map.Find("buffTips").gameObject.activeSelf); // the tip stands hidden till the buff is held
		UICamera.Press(map.Find("buffRoot/buff").gameObject, true);
		Assert.True(map.Find("buffTips").gameObject.activeSelf);
		Assert.Equal("Special buff: 10", GuildTests.Label(map, "buffTips/tips").text); // GDSpeciaBuffConfig 1: atk,5|atk,10|atk,15
		UICamera.Press(map.Find("buffRoot/buff").gameObject, false);
		Assert.False(map.Find("buffTips").gameObject.activeSelf);
		// The awards in the first fight: the knockout's rank bands (GDKnockoutAwardConfig), then the damage bands (GDHurtAwardConfig)
		TestGame.Click("GuildDefinitelyFightView", "awardBtn");
		GDAwardView awards = null;
		Assert.True(TestGame.RunUntil(() => (awards = map.GetComponentsInChildren<GDAwardView>().FirstOrDefault()) != null
			&& Ranks(awards.transform.Find("Content/scrollRoot/rankRoot/scroll")).Length == 4, 300));
		Assert.Equal(new[] { "1", "2", "3", "4~9" }, Ranks(awards.transform.Find("Content/scrollRoot/rankRoot/scroll")));
		Assert.False(awards.transform.Find("Content/tab/hurtAward/selectBg").gameObject.activeSelf); // the rank tab's mark lit alone
		UICamera.Click(awards.transform.Find("Content/tab/hurtAward").gameObject);
		Assert.True(TestGame.RunUntil(() => Ranks(awards.transform.Find("Content/scrollRoot/hurtRoot/scroll")).Length == 4));
		Assert.Equal(new[] { "1", "2", "3", "4~10" }, Ranks(awards.transform.Find("Content/scrollRoot/hurtRoot/scroll")));
		TestGame.Click("GuildDefinitelyFightView", "rankBtn"); // the ranks open on the legions' tab, its mark lit alone
		GDRankView ranks = null;
		Assert.True(TestGame.RunUntil(() => (ranks = map.GetComponentsInChildren<GDRankView>().FirstOrDefault()) != null && ranks.transform.Find("Content/tab/armyRank/selectBg").gameObject.activeSelf));
		Assert.False(ranks.transform.Find("Content/tab/hurtRank/selectBg").gameObject.activeSelf);
		Assert.Empty(TestGame.ShownOf(ranks, "Content/itemRoot/armyRankItem", "Content/itemRoot/hurtRankItem")); // the rows' templates
		TestGame.Click("GuildDefinitelyFightView", "showBtn"); // the schedule's list of the legions
		TestGame.Click("GuildDefinitelyFightView", "armyBtn");
		GuildDefinitelyArmyListView list = null;
		Assert.True(TestGame.RunUntil(() => (list = map.GetComponentInChildren<GuildDefinitelyArmyListView>()) != null));
		Assert.Empty(TestGame.ShownOf(list, "Content/armyItem")); // its row template
		TestGame.Press(map.Find("myTeam/grid").GetChild(0).GetComponent<FUIButton>()); // my first team's page: its heroes' star template
		Assert.True(TestGame.RunUntil(() => map.GetComponentInChildren<GDMyTeamView>() != null));
		Assert.Empty(TestGame.ShownOf(map.GetComponentInChildren<GDMyTeamView>(), "Content/roleItem/hero/starPrefab"));
		TestGame.Stop();
	}

	[Fact]
	public void A_territory_city_support_shows_the_war_table_gift()
	{
		Transform map = TerritoryMap();
		Transform support = map.Find("cityRoot/0").GetComponentsInChildren<GDCityItemView>(true).First().transform.Find("Support/Btn"); // the Knights' city
		Assert.True(TestGame.RunUntil(() => support.GetComponent<FUIButton>().OnClickCallback != null));
		UICamera.Click(support.gameObject);
		CommonGetAwardView popup = null;
		Assert.True(TestGame.RunUntil(() => (popup = map.GetComponentsInChildren<CommonGetAwardView>().FirstOrDefault()) != null && popup.GetComponent<UIPanel>().AlphaVisible));
		string[] Squares() => popup.GetComponentsInChildren<CommonItem>() // each as its icon and count
			.Select(s => s.GetComponentsInChildren<FUITexture>().FirstOrDefault(t => t.name == "icon")?.TextureName + " " + s.GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.name == "num")?.text).ToArray();
		TestGame.RunUntil(() => !Squares().Contains(" ")); // the squares load one by one
		Assert.Equal(new[] { "CoinIcon/gold 1000", "item_1001 1" }, Squares()); // GuildDefinitelyConfig 1's giveAwards: 1000 gold, a Stamina Potion
		Assert.Contains("/sgame/cross_army_fight_port/watching {groupid: 1, armyuid: \"a1\"}", TestGame.Server.Requests);
		TestGame.Stop();
	}

	/// <summary>The rank labels of an award list's rows, in order.</summary>
	internal static string[] Ranks(Transform list) => list.GetComponentsInChildren<FUILabel>().Where(l => l.name == "rank").Select(l => l.text).ToArray();

	/// <summary>Phase 4 of the territory war: its city map, the Sky Citadel's detail, and my one team attacks it.</summary>
	static Transform AttackInTheTerritoryWar(string fight = null, bool rules = false)
	{
		Transform map = TerritoryMap(fight);
		GDCityItemView citadel = map.Find("cityRoot/3").GetComponentsInChildren<GDCityItemView>(true).First();
		Assert.True(TestGame.RunUntil(() => citadel.GetComponent<FUIButton>().OnClickCallback != null));
		Assert.Equal("3", GuildTests.Label(citadel, "teamCount/count").text); // unheld: its GuildDefinitelyNPCConfig row's three heroes
		UICamera.Click(citadel.gameObject);
		FUIButton attack = null;
		Assert.True(TestGame.RunUntil(() => (attack = map.GetComponentsInChildren<GDCityDetailView>().FirstOrDefault()?.transform.Find("Content/attackBtn").GetComponent<FUIButton>())?.OnClickCallback != null));
		if (rules) // the Sky Citadel's War Drums (GDBuffConfig 1): its tip shows while its icon is held; then the city's rules (GDRuleCityConfig)
		{
			GDCityDetailView detail = map.GetComponentsInChildren<GDCityDetailView>().First();
			GameObject drums = detail.transform.Find("Content/tittle/stateDes/icon").gameObject, tips = detail.transform.Find("Content/buffTips").gameObject;
			Assert.False(tips.activeSelf);
			UICamera.Press(drums, true);
			Assert.True(tips.activeSelf);
			Assert.Equal("Buff: War Drums", GuildTests.Label(detail, "Content/buffTips/buffName").text);
			Assert.Equal("Lasts 30 min", GuildTests.Label(detail, "Content/buffTips/holdTime").text);
			UICamera.Press(drums, false);
			Assert.False(tips.activeSelf);
			EquipmentTests.Tap<GDCityDetailView>("GuildDefinitelyFightView", "helpBtn");
			Assert.True(TestGame.Reads("Attack a held city to fight its defending teams; guard your own cities with your teams."));
		}
		UICamera.Click(attack.gameObject);
		Transform teams = null;
		Assert.True(TestGame.RunUntil(() => (teams = map.GetComponentsInChildren<GDSelectTeamView>().FirstOrDefault()?.transform.Find("Content/scroll/grid")) != null && teams.childCount == 1));
		if (rules) // the teams' rules (GDRuleTeamConfig)
		{
			EquipmentTests.Tap<GDSelectTeamView>("GuildDefinitelyFightView", "helpBtn");
			Assert.True(TestGame.Reads("Each team attacks a set number of times; a fallen team can be revived a few times."));
			Assert.Empty(TestGame.ShownOf(teams.parent.parent, "guard", "roleItem/hero/starPrefab")); // a guard's row template, a hero's star's
		}
		UICamera.Click(teams.GetChild(0).Find("attackBtn").gameObject);
		return map;
	}

	/// <summary>Phase 4 of the territory war: its city map, two cities held by my legion, the unheld Sky Citadel's War Drums (GDBuffConfig 1) till 29/12.</summary>
	internal static Transform TerritoryMap(string fight = null)
	{
		string replies = GuildTests.Member();
		if (fight != null) TestGame.Reply(replies, "/sgame_center/center_cross_army_fight_port/fight", fight); // phase 4 (the first fight), my legion's teams set: the center sends the map
		TestGame.Reply(replies, "/sgame/cross_army_fight_port/get_info", "{ok,1765700000,4,1765500000,[],[],{\"127.0.0.1\",\"" + gs::GameServer.BattlePort + "\"},{1,1},[]}");
		TestGame.Reply(replies, "/sgame_center/center_cross_army_fight_port/get_info", "{ok,{1765620000," // {end, ranks, my teams, cities, awards taken, rounds}
			+ "[{\"a1\",800,\"1\",\"Knights\",1500,1,\"S1\",0},{\"w1\",600,\"2\",\"Wolves\",2000,2,\"S2\",0}],[{\"1\",\"3\",{[\"101\"],[\"0\"]},3,0,1,0,1000}],"
			+ "[{\"1\",\"a1\",1,[],[]},{\"2\",\"w1\",1,[],[]},{\"3\",\"a1\",1,[],[]},{\"4\",[],0,[{\"1\",1767000000}],[]}],[],"
			+ "{[{\"1\",[{\"a1\",\"Knights\",\"S1\",1500,\"1\",3,0,1},{\"w1\",\"Wolves\",\"S2\",2000,\"2\",3,0,2}]}],[]}}}");
		GuildTests.PressTerritoryWar(replies);
		TestGame.Server.Start(gs::GameServer.BattlePort);
		Transform map = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GuildDefinitelyFightView") && (map = BaseView.showViewDic["GuildDefinitelyFightView"].transform)
			.Find("cityRoot/3").GetComponentsInChildren<GDCityItemView>(true).Any(), 300));
		return map;
	}
}
