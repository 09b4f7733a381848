using System.Linq;
using UnityEngine;
using Xunit;

public class SanctuaryTests
{
	// A level-15 player whose login carries the sanctuary's production points (slot 3 of get_user_info),
	// in the sanctuary from the challenge hub's fifth mode.
	static void OpenSanctuary(string garrisons = "0,2,", int vipExp = 0, bool idleNebula = false)
	{
		string info = PvpTests.Term(null, "sgame/shara/get_shara_all_info").Replace("0,2,", garrisons);
		if (idleNebula) // the first and the idle third point swap their rows: the nebula (1) is the idle one
			info = info.Replace("{\"p1\",\"1\",", "{\"p1\",\"3\",").Replace("{\"\",\"3\",", "{\"\",\"1\",");
		PvpTests.City(12000, "% 3 sharasojyu", info, "sgame/shara/get_shara_all_info", info,
			"sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", " 0,              % 6", " " + vipExp + ", % 6").Replace(" 1200,", " 12000,"));
		PveTests.OpenTrial(4);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("SharasojyuView") && !TestGame.Shown("TrialView") && Point(2) != null, 300));
		Assert.NotEmpty(ActivityTests.Sent("/sgame/shara/get_shara_all_info"));
	}

	static ProductionItem Point(int i) => BaseView.showViewDic["SharasojyuView"].transform.Find("Content/Main/Content/productionPosition/" + i)
		.GetComponentsInChildren<ProductionItem>(true).FirstOrDefault();

	static string Label(ProductionItem p) => p.m_Label.text;

	[Fact]
	public void The_sanctuary_shows_its_points_and_a_ready_point_is_harvested()
	{
		OpenSanctuary();
		Assert.Equal("Raids left: 5", EquipmentTests.Label("SharasojyuView", "Content/Main/Content/lootEntranceButton/remainLootCount"));
		Assert.Equal("Garrisons left: 0/2", EquipmentTests.Label("SharasojyuView", "Content/Main/Content/GarrisonContent/Top/Label"));
		Assert.Equal(new[] { "Producing", "Producing", "Idle", "Locked" }, Enumerable.Range(0, 4).Select(i => Label(Point(i))));
		Assert.Equal("120", Point(0).m_getCountLabel.text);
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["SharasojyuView"], "Content/Main/Content/GarrisonBefore")); // a point's garrison notes: shown once it is pressed
		long exp = BagModel.inst.GetRoleDataBySid("101").Exp;
		UICamera.Click(Point(0).gameObject);
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("SharasojyuView", "Content/Main/tittleView/nebula/count") == "120"));
		Assert.Equal(new[] { "/sgame/shara/resource_gain {sid: 1}" }, ActivityTests.Sent("/sgame/shara/resource_gain"));
		Assert.Equal(120, UserInfoModel.inst.StarSoul);
		Assert.Equal(exp + 40, BagModel.inst.GetRoleDataBySid("101").Exp); // below the player's level: the hero takes the exp
		BaseView view = BaseView.showViewDic["SharasojyuView"];
		Assert.Empty(TestGame.ShownOf(view, "SharasojyuRulesView", "SharasojyuRulesView/Content/ruleItem")); // the rules' and their line's templates: its button shows copies
		EquipmentTests.PressAt("SharasojyuView", "Content/Main/Content/questionButton");
		Assert.True(TestGame.RunUntil(() => view.GetComponentInChildren<SharasojyuRulesView>()?.GetComponentInChildren<UITable>().transform.childCount > 0, 120));
		Assert.Empty(TestGame.ShownOf(view, "SharasojyuRulesView"));
		TestGame.Stop();
	}

	[Fact]
	public void An_idle_point_with_no_garrisons_left_refuses_with_its_message()
	{
		OpenSanctuary();
		UICamera.Click(Point(2).gameObject);
		Assert.True(ActivityTests.Tip("No garrisons left today."));
		Assert.Empty(ActivityTests.Sent("/sgame/shara/modify_heros"));
		TestGame.Stop();
	}

	[Fact]
	public void A_raid_finds_a_player_on_the_nebula_point_and_fights_him_with_the_chosen_heroes_to_the_result()
	{
		OpenSanctuary(vipExp: 3010); // VIP 5: the raid may be skipped (VipConfig 5's SkipSharasojyu)
		EquipmentTests.PressAt("SharasojyuView", "Content/Main/Content/lootEntranceButton/icon");
		const string panel = "Content/LootPointPanel/normal/";
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("SharasojyuView", panel + "objectPlayerInfo/objectPlayerName") == "Raider", 300));
		Assert.Equal(new[] { "/sgame/shara/get_snatch_enemy {sid: 1}" }, ActivityTests.Sent("/sgame/shara/get_snatch_enemy"));
		Assert.Equal("60", EquipmentTests.Label("SharasojyuView", panel + "otherInfo/lootWhat"));
		Assert.Equal("Defence: 5200", EquipmentTests.Label("SharasojyuView", panel + "objectPlayerInfo/fighting"));
		Assert.Equal("(S2)", EquipmentTests.Label("SharasojyuView", panel + "objectPlayerInfo/serverName"));
		Assert.Equal("Raids left: 5/5", EquipmentTests.Label("SharasojyuView", "Content/LootPointPanel/tittleView/tip/remainLootCount"));
		EquipmentTests.PressAt("SharasojyuView", panel + "otherInfo/lootButton");
		PveTests2.Pick("SharasojyuView", "103", "104");
		SocialTests.AtRest("SharasojyuView", "Content/SelectRolePanel/ChooseRoleWigets"); // the picker's template: a copy shows
		EquipmentTests.PressAt("SharasojyuView", "Content/SelectRolePanel/ChooseRoleWigets(Clone)/Content/attack");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView"), 900));
		Assert.Contains("array: \"103,104\", targetuid: \"20001\"", ActivityTests.Sent("/sgame/shara/snatch_resource").Single());
		Assert.Equal(new[] { "103", "104" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid));
		Assert.Equal(4, SharasojyuModel.s_instance.m_remainLootCount);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView") && !BaseView.showViewDic["BattleView"].transform.Find("Content/BottomHead/Skip/lock").gameObject.activeSelf));
		long gold = UserInfoModel.inst.Gold;
		TestGame.Click("BattleView", "Skip"); // the raid run to its end at once, its view closed with its Skip (no second press)
		Assert.False(TestGame.Shown("BattleView"));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30));
		Assert.Matches("resourceid: 1, targetuid: \"20001\", .* fight_over: \"1\"", ActivityTests.Sent("/sgame/fight/result").Single()); // the point and the player raided, won as when fought out
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.Gold == gold + 600, 120)); // the result's awards
		TestGame.Stop();
	}

	const string ReportPanel = "Content/BattlefieldReportPanel/";

	// The battle reports from the sanctuary's button: my raids.
	static Transform Reports(bool open = true)
	{
		if (open) OpenSanctuary();
		EquipmentTests.PressAt("SharasojyuView", "Content/Main/Content/battlefieldReportButton");
		Transform grid = BaseView.showViewDic["SharasojyuView"].transform.Find(ReportPanel + "scrollPanel/BattlefieldReportPanelItemGrid");
		Assert.True(TestGame.RunUntil(() => grid.childCount == 1 && Row(grid, 0, "playerName") == "Raider"));
		Assert.Equal(new[] { "Won", "1 h ago: you raided", "60", "( S2 )" }, new[] { "flag/flagLabel", "content", "loot/resourceCount", "severName" }.Select(l => Row(grid, 0, l)));
		return grid;
	}

	// The battle reports turned to the raids on me.
	static Transform RaidsOnMe(bool open = true)
	{
		Transform grid = Reports(open);
		EquipmentTests.PressAt("SharasojyuView", ReportPanel + "LootRecordedButton");
		Assert.True(TestGame.RunUntil(() => grid.childCount == 2 && Row(grid, 0, "playerName") == "Marauder"));
		return grid;
	}

	static string Row(Transform grid, int i, string label) => grid.GetChild(i).Find(label).GetComponent<UILabel>().text;

	[Fact]
	public void The_battle_reports_list_my_raids_and_then_the_raids_on_me_with_their_revenge()
	{
		Transform grid = RaidsOnMe();
		Assert.Equal(new[] { "/sgame/shara/get_fighting_info {type: 0}", "/sgame/shara/get_fighting_info {type: 1}" }, ActivityTests.Sent("/sgame/shara/get_fighting_info"));
		Assert.Equal(new[] { "2 h ago: raided you", "1 d ago: raided you" }, new[] { 0, 1 }.Select(i => Row(grid, i, "content")));
		Assert.Equal(new[] { "Revenge", "Avenged" }, new[] { 0, 1 }.Select(i => Row(grid, i, "revengeButton/revengeLabel")));
		Assert.Equal(new[] { true, false }, new[] { 0, 1 }.Select(i => grid.GetChild(i).Find("revengeButton").GetComponent<BoxCollider>().enabled));
		Replayed(grid, 0); // Marauder's raid on me, won
		Replayed(RaidsOnMe(false), 1); // Prowler's, failed
		Replayed(Reports(false), 0); // my raid on Raider, won
		TestGame.Stop();
	}

	// A report's replay played to its end, then back to the sanctuary: the fight shown is won by the side its row names
	// ("Won": the raid, the attacker's side, who is me on my raids).
	static void Replayed(Transform grid, int i)
	{
		bool raidWon = Row(grid, i, "flag/flagLabel") == "Won", myRaid = Row(grid, i, "content").EndsWith("you raided");
		TestGame.Press(grid.GetChild(i).Find("checkButton").GetComponent<FUIButton>());
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleBackView") && !TestGame.Shown("SharasojyuView"), 600));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Equal(Def.eSceneType.SHARASOJYU, BattleSceneManager.inst.LevelDB.type);
		Assert.Equal((myRaid, raidWon), (BattleBackModel.inst.IsAttacker, BattleSceneManager.inst.GameOverCamp == 1)); // the raider attacks, and wins as the row says
		TestGame.Click("GameOverView", "next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("SharasojyuView") && !TestGame.Shown("GameOverView"), 900));
	}

	[Fact]
	public void Revenge_opens_the_raiders_sanctuary_with_the_points_left_to_raid()
	{
		Transform grid = RaidsOnMe();
		FUIButton avenge = grid.GetChild(0).Find("revengeButton").GetComponent<FUIButton>();
		Assert.True(TestGame.RunUntil(() => avenge.OnClickCallback != null));
		UICamera.Click(avenge.gameObject);
		SharasojyuRevengeView revenge = null;
		Assert.True(TestGame.RunUntil(() => (revenge = BaseView.showViewDic["SharasojyuView"].GetComponentsInChildren<SharasojyuRevengeView>(true).FirstOrDefault()) != null));
		Assert.Equal(new[] { "/sgame/shara/get_target_info {uid: \"20002\"}" }, ActivityTests.Sent("/sgame/shara/get_target_info"));
		Assert.Equal("[EBC324]Marauder's sanctuary", revenge.transform.Find("Content/tittle").GetComponent<UILabel>().text);
		string Tip(int slot) => revenge.transform.Find("Content/productionPosition/" + slot).GetComponentInChildren<SharasojyuRevengeItem>().transform.Find("tipLabel").GetComponent<UILabel>().text;
		Assert.Equal(new[] { "Raid", "Raided", "Locked" }, new[] { 0, 1, 3 }.Select(Tip)); // slot 4 opens at level 20, the raider is 17
		TestGame.Stop();
	}

	[Fact]
	public void The_bounty_board_lists_the_bounties_and_refuses_one_below_level_20()
	{
		OpenSanctuary();
		EquipmentTests.PressAt("SharasojyuView", "Content/Main/Content/offerARewardButton");
		Transform board = BaseView.showViewDic["SharasojyuView"].transform.Find("Content/OfferARewardPanel");
		RewardListItem bounty = null;
		Assert.True(TestGame.RunUntil(() => (bounty = board.GetComponentsInChildren<RewardListItem>().FirstOrDefault()) != null
			&& board.Find("area/content").GetComponent<UILabel>().text == "Bounties to take today: 3/3"));
		Assert.Equal(new[] { "Marauder", "17", "[00ff00]Ayla[-]", "200", "2" }, new[] { "objectPlayerName", "levelBack/levelLabel", "content/playerName", "canGetWhat", "starGetWhat" }
			.Select(l => bounty.transform.Find(l).GetComponent<UILabel>().text));
		Assert.Equal("Bounties to take today: 3/3", board.Find("area/content").GetComponent<UILabel>().text);
		EquipmentTests.PressAt("SharasojyuView", "Content/OfferARewardPanel/area/scrollPanel/itemGrid/" + bounty.name + "/acceptButton");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Bounties open at level 20.", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Empty(ActivityTests.Sent("/sgame/shara/get_target_info"));
		TestGame.Stop();
	}

	// The idle third point with a garrison left, its notes read and the hero picker open (101-103 hold the other points).
	static void OpenGarrison(bool idleNebula = false)
	{
		OpenSanctuary("1,2,", 610, idleNebula); // VIP 2
		UICamera.Click(Point(idleNebula ? 0 : 2).gameObject); // a point stands at its row's place (SharasojyuConfig)
		EquipmentTests.PressAt("SharasojyuView", "Content/Main/Content/GarrisonBefore/garrisonBtn");
	}

	const string Picker = "Content/SelectRolePanel/ChooseRoleWigets(Clone)/Content/";

	[Fact]
	public void A_garrison_sends_the_chosen_heroes_and_the_point_shows_them_producing()
	{
		OpenGarrison();
		PveTests2.Pick("SharasojyuView", 2, "104", "105");
		// SharasojyuConfig 3: 100 x (0.8 + 0.24 x 2 heroes) x 3600, times the team's power 483 + 440 over its base 1000
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["SharasojyuView"].GetComponentsInChildren<RecordRole>(true).Select(r => r.Role.Sid).OrderBy(s => s).SequenceEqual(new[] { "104", "105" })
			&& EquipmentTests.Label("SharasojyuView", Picker + "fighting/val") == "Output: 425318/h"));
		EquipmentTests.PressAt("SharasojyuView", Picker + "attack");
		// The check panel once the reply has made it (a Find before would make a blank one on the blank art).
		Transform check = null;
		Assert.True(TestGame.RunUntil(() => Label(Point(2)) == "Producing" && (check = BaseView.showViewDic["SharasojyuView"].GetComponentsInChildren<Transform>()
			.FirstOrDefault(t => t.name == "checkPanel" && t.parent.name == "CheckBattleArrayPanel(Clone)")) != null
			&& check.Find("heroUIGrid").Cast<Transform>().Select(t => t.name).SequenceEqual(new[] { "104", "105" })));
		Assert.Equal(new[] { "/sgame/shara/modify_heros {sid: 3, type: 0, array: \"104,105\"}" }, ActivityTests.Sent("/sgame/shara/modify_heros"));
		Assert.Equal("1.5/h", check.Find("production/before/productionBeforeSpeed").GetComponent<UILabel>().text);
		Assert.Equal("Garrisons left: 0/2", EquipmentTests.Label("SharasojyuView", "Content/Main/Content/GarrisonContent/Top/Label"));
		TestGame.Stop();
	}

	[Fact]
	public void A_garrison_with_no_hero_chosen_refuses_with_its_message()
	{
		OpenGarrison(true); // the nebula point: its notes give the VIP 2 bonus
		Assert.Equal("[A2642E]108/h[-]", EquipmentTests.Label("SharasojyuView", "Content/Main/Content/GarrisonBefore/vipAdd")); // 1080/h x 0.1
		PveTests2.Pick("SharasojyuView", 2);
		EquipmentTests.PressAt("SharasojyuView", Picker + "attack");
		Assert.True(ActivityTests.Tip("Choose at least one hero to garrison."));
		Assert.Empty(ActivityTests.Sent("/sgame/shara/modify_heros"));
		Assert.Equal("Idle", Label(Point(0)));
		TestGame.Stop();
	}
}
