using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>From the artifact hub: an artifact's trial (its attack), breakthrough (quality) and awakening; a temple statue's part upgraded.</summary>
public class ArtifactTests
{
	const string V = "ArtifactView";

	/// <summary>The artifact (the Bow of Noon 2001 of the second age, else one of the first: the Spear of Dawn 1001) at this level,
	/// unbroken and unawakened, for a level 38 player with four awakening stones.</summary>
	static ArtifactWidget Open(int level, string gold = "10000", string sid = "2001")
	{
		string replies = EquipmentTests.Veteran(), info = Path.Combine(replies, "sgame/role/get_user_info.txt"), user = Path.Combine(replies, "sgame/role/get_user.txt");
		File.WriteAllText(info, File.ReadAllText(info).Replace("[],            % 11 ", "[{\"" + sid + "\"," + level + ",0,0}], % 11 "));
		File.WriteAllText(user, File.ReadAllText(user).Replace("{1001,5}", "{1001,5},{3901,4}").Replace(" 10000,  ", " " + gold + ",  "));
		EquipmentTests.MainCity(replies);
		TestGame.Click("MainUIView", "Fete");
		EquipmentTests.PressAt("ArtifactMainEntryView", "Content/grid/Artifact");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(V) && TestGame.Find<Transform>(V, "1001") != null, 600));
		if (sid == "2001") EquipmentTests.PressAt(V, "Content/LeftBtns/JD_2");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<Transform>(V, sid) != null, 60));
		EquipmentTests.PressAt(V, "Content/Right/scrollView/grid/" + sid);
		ArtifactWidget w = null;
		Assert.True(TestGame.RunUntil(() => (w = BaseView.showViewDic[V].GetComponentInChildren<ArtifactWidget>()) != null
			&& w.transform.Find("Content/artifactInfo/lv").GetComponent<UILabel>().text != "", 120));
		return w;
	}

	static string Text(ArtifactWidget w, string path) => w.transform.Find("Content/" + path).GetComponent<UILabel>().text;

	/// <summary>The success popup's breakthrough and awakening effects: shown or not.</summary>
	static (bool, bool) Effects(ArtifactWidget w)
	{
		ArtifactSuccessWidget success = null;
		Assert.True(TestGame.RunUntil(() => (success = w.GetComponentInChildren<ArtifactSuccessWidget>()) != null, 60));
		return (success.transform.Find("Content/BreakEffect").gameObject.activeSelf, success.transform.Find("Content/AwakeEffect").gameObject.activeSelf);
	}

	[Theory]
	[InlineData("2001", "Trial of the Bow", "1/3", "61001")] // the next level of the three before the breakthrough
	[InlineData("1001", "Trial of the Spear", "1/5", "61002")]
	public void A_new_artifact_s_trial_fights_its_level_with_the_chosen_heroes(string sid, string name, string next, string level)
	{
		Assert.Equal("Win the artifact's trial fights to raise its level.", Text(Open(0, sid: sid), "handleRoot/attackCurDesc"));
		int power = BagModel.inst.GetRoleDataBySid("101").OnUpdateProp().Fighting;
		EquipmentTests.Tap<ArtifactWidget>(V, "Btn");
		ArtifactFightDescView desc = null;
		Assert.True(TestGame.RunUntil(() => (desc = BaseView.showViewDic[V].GetComponentInChildren<ArtifactFightDescView>()) != null, 60));
		Assert.Equal(name, desc.transform.Find("Content/title").GetComponent<UILabel>().text);
		Assert.Equal(next, desc.transform.Find("Content/title/value").GetComponent<UILabel>().text);
		EquipmentTests.Tap<ArtifactFightDescView>(V, "next");
		PveTests2.Pick(V, "103", "105");
		EquipmentTests.Tap<ChooseRoleWigets>(V, "attack");
		ActivityTests.Confirm();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView"), 900));
		Assert.Equal(new[] { "/sgame/artifact_port/fight {sid: " + sid + ", array: \"103,105\"}" }, ActivityTests.Sent("/sgame/artifact_port/fight"));
		Assert.Equal(level, BattleSceneManager.inst.LevelDB.id);
		Assert.True(TestGame.RunUntil(() => BattleSceneManager.inst?.Scene?.MyRoles[0][0].Select(r => r.Sid).SequenceEqual(new[] { "103", "105" }) == true, 60));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120)); // won: the server's result raises the artifact
		Assert.Equal(1, ArtifactModel.inst.CurArtifactData.level);
		Assert.Equal(power + 2 * 105, BagModel.inst.GetRoleDataBySid("101").Fighting); // level 1: ATK +100 for every hero, Arlen's raised 5% by his bond with Brisa (RoleJiBanItemConfig 1), Attack weighing 2 (RoleDataFighting)
		TestGame.Stop();
	}

	[Fact]
	public void An_artifact_at_its_level_cap_breaks_through_for_gold()
	{
		var w = Open(3);
		Assert.Equal("Lv 3/3", Text(w, "artifactInfo/lv"));
		SocialTests.AtRest(V, "artifactItem", "artifactwidget"); // the artifact row's and panel's templates (their copies are shown)
		Assert.False(w.transform.Find("ArtifactSuccess").gameObject.activeSelf); // the success popup's template, copied on a success
		Assert.Empty(TestGame.ShownOf(w, "ArtifactSure", "ArtifactDesc", "ChooseRole")); // the confirm, trial and team picker popups' templates
		EquipmentTests.Tap<ArtifactWidget>(V, "Btn");
		Assert.True(TestGame.RunUntil(() => w.GetComponentInChildren<ArtifactSureWidget>() != null) && TestGame.ShownOf(w, "ArtifactSure").Length == 0);
		EquipmentTests.Tap<ArtifactSureWidget>(V, "Btn");
		Assert.True(TestGame.RunUntil(() => ArtifactModel.inst.CurArtifactData.breakTimes == 1, 300));
		Assert.Equal((true, false), Effects(w));
		Assert.Equal(new[] { "/sgame/artifact_port/up_quality {sid: 2001}" }, ActivityTests.Sent("/sgame/artifact_port/up_quality"));
		Assert.Equal(5000, UserInfoModel.inst.Gold);
		Assert.Equal("Lv 3/5", Text(w, "artifactInfo/lv"));
		TestGame.Click(V, "Help"); // the rules: ArtifactRuleConfig's rows
		Assert.True(TestGame.Reads("Win an artifact's trial fight to raise its level; each level adds to the stats of the heroes it serves."));
		SocialTests.AtRest(V, "CommonRuleWidget"); // the rules' template (a copy shows them)
		TestGame.Stop();
	}

	[Fact]
	public void An_artifact_does_not_break_through_without_the_gold()
	{
		Open(3, "4000");
		EquipmentTests.Tap<ArtifactWidget>(V, "Btn");
		EquipmentTests.Tap<ArtifactSureWidget>(V, "Btn");
		Assert.True(ActivityTests.Tip("Not enough gold."));
		Assert.Empty(ActivityTests.Sent("/sgame/artifact_port/up_quality"));
		Assert.Equal(0, ArtifactModel.inst.CurArtifactData.breakTimes);
		TestGame.Stop();
	}

	[Fact]
	public void An_artifact_of_the_awakening_level_awakens_for_two_stones()
	{
		var w = Open(3);
		int power = BagModel.inst.GetRoleDataBySid("101").OnUpdateProp().Fighting;
		EquipmentTests.Tap<ArtifactWidget>(V, "awake");
		EquipmentTests.Tap<ArtifactWidget>(V, "Btn");
		EquipmentTests.Tap<ArtifactSureWidget>(V, "Btn");
		Assert.True(TestGame.RunUntil(() => ArtifactModel.inst.CurArtifactData.awakenTimes == 1, 300));
		Assert.Equal((false, true), Effects(w));
		Assert.Equal(new[] { "/sgame/artifact_port/awaken {sid: 2001}" }, ActivityTests.Sent("/sgame/artifact_port/awaken"));
		Assert.Equal(2, BagModel.inst.GetItemBySid("3901").count);
		Assert.Equal("Awakened 1 times", Text(w, "artifactInfo/awakeLv"));
		Assert.Equal("2/2", Text(w, "handleRoot/CostScroll/grid/ItemTemple(Clone)/Num")); // fully awakened: the last cost against the stones left
		Assert.Equal(power + 2 * (393 - 361), BagModel.inst.GetRoleDataBySid("101").Fighting); // the level's ATK +300 raised 10% to +330: Arlen's ATK 344 becomes 374, each raised 5% by his bond with Brisa (RoleJiBanItemConfig 1), Attack weighing 2
		TestGame.Stop();
	}

	[Fact]
	public void An_artifact_below_the_awakening_level_is_not_awakened()
	{
		Open(2);
		EquipmentTests.Tap<ArtifactWidget>(V, "awake");
		EquipmentTests.Tap<ArtifactWidget>(V, "Btn");
		Assert.True(ActivityTests.Tip("Awakening needs artifact level 3."));
		Assert.Empty(ActivityTests.Sent("/sgame/artifact_port/awaken"));
		Assert.Equal(0, ArtifactModel.inst.CurArtifactData.awakenTimes);
		TestGame.Stop();
	}

	/// <summary>A level 38 player with these diamonds whose Statue of Arlen has its helmet bought (quality 1 of 2): its statue panel, tapped in the temple.</summary>
	static StatueAttributeWidget BuiltStatue(int rmb = 500)
	{
		EquipmentTests.EnterTemple(false, r =>
		{
			string v = EquipmentTests.Veteran(), info = "sgame/role/get_user_info.txt", user = "sgame/role/get_user.txt";
			File.WriteAllText(Path.Combine(r, user), File.ReadAllText(Path.Combine(v, user)).Replace(" 500,", " " + rmb + ","));
			File.WriteAllText(Path.Combine(r, info), File.ReadAllText(Path.Combine(v, info)).Replace("[],            % 9 ", "[{1,[{101,[{1011,1}]}]}], % 9 "));
		});
		EquipmentTests.Tap<StatueItem>("FeteGodView", "Tex");
		StatueAttributeWidget w = null;
		Assert.True(TestGame.RunUntil(() => (w = BaseView.showViewDic["FeteGodView"].GetComponentInChildren<StatueAttributeWidget>()) != null, 60));
		return w;
	}

	[Fact]
	public void A_built_statue_s_pendant_is_bought_for_gold()
	{
		StatueAttributeWidget w = BuiltStatue();
		StatuePartAccItem row = null;
		Assert.True(TestGame.RunUntil(() => (row = w.GetComponentsInChildren<StatuePartAccItem>().FirstOrDefault()) != null, 60));
		Assert.Equal("Necklace", row.transform.Find("Title/Label").GetComponent<UILabel>().text);
		Assert.Equal("[636363]Not active[-]", row.transform.Find("Add/NextLab").GetComponent<UILabel>().text); // unbought: its first quality's bonus greyed
		Assert.True(TestGame.RunUntil(() => row.GetComponent<FUIButton>().OnClickCallback != null));
		UICamera.Click(row.gameObject);
		FeteStatuePendantWidgetsView buy = null;
		Assert.True(TestGame.RunUntil(() => (buy = BaseView.showViewDic["FeteGodView"].GetComponentsInChildren<FeteStatuePendantWidgetsView>().FirstOrDefault()) != null, 60));
		SocialTests.AtRest("FeteGodView", "StatuePendantWidgets"); // the pendant page's template (a copy opened)
		Assert.Equal("[5f330d]3000[-]", buy.transform.Find("Content/Consume/Num").GetComponent<UILabel>().text);
		EquipmentTests.Tap<FeteStatuePendantWidgetsView>("FeteGodView", "Btn");
		Assert.True(TestGame.RunUntil(() => FeteGodModel.inst.GetStatueWithId("101").GetPendantData("1015").Quality == 1, 300));
		Assert.Equal(new[] { "/sgame/sacrifice/buy_statue_strap {temple_id: 1, statue_id: 101, strap_id: 1015, type: 0}" }, ActivityTests.Sent("/sgame/sacrifice/buy_statue_strap"));
		Assert.Equal(10000 - 3000, UserInfoModel.inst.Gold);
		Assert.True(buy.transform.Find("Content/buySuccessPanel").gameObject.activeSelf);
		TestGame.Stop();
	}

	[Theory, InlineData(4500), InlineData(500)]
	public void A_built_statue_s_part_is_upgraded_to_its_next_quality_for_diamonds(int rmb)
	{
		StatueAttributeWidget w = BuiltStatue(rmb);
		// Its temple's type is All (FeteTempleConfig): every hero held; their power as their hero screens work it out; the temple's power label
		RoleData[] heroes = BagModel.inst.RoleDataList.ToArray();
		long[] hp = heroes.Select(r => r.GetRealyValueByPropName("MaxHp")).ToArray();
		int[] power = heroes.Select(r => r.OnUpdateProp().Fighting).ToArray();
		UILabel label = BaseView.showViewDic["FeteGodView"].GetComponentInChildren<FeteTempleWidgetsView>().GetComponentInChildren<AddProp>().transform.Find("TopInfo/FightNum").GetComponent<UILabel>();
		int templePower = label.text.Split('+')[1].ToInt();
		Assert.Equal("Upgrade", w.transform.Find("Content/TopShow/ChangeBtn/Label").GetComponent<UILabel>().text);
		Assert.Empty(TestGame.ShownOf(w, "HelpPrefab")); // the rules' template: its help button shows a copy
		Assert.Equal((rmb < 4000 ? "[d91d1d]" : "[efdf9e]") + "4000[-]", w.transform.Find("Content/TopShow/Money/Label").GetComponent<UILabel>().text);
		EquipmentTests.Tap<StatueAttributeWidget>("FeteGodView", "ChangeBtn");
		Transform diamonds = w.transform.Find("Content/Title/UserTitle(Clone)/Content/Diamonds/labelCount(Clone)/Label"); // the page's title bar: a copy of the temple's template
		Assert.Equal((true, UserInfoModel.inst.RMB.ToString()), (diamonds.gameObject.activeInHierarchy, diamonds.GetComponent<UILabel>().text));
		if (rmb < 4000) // too few diamonds: the recharge box, nothing sent
		{
			Assert.True(TestGame.Reads("Not enough diamonds.") && TestGame.Shown("MessageBoxView"));
			Assert.Empty(ActivityTests.Sent("/sgame/sacrifice/buy_statue_parts"));
			TestGame.Stop();
			return;
		}
		Assert.True(TestGame.Reads("Spend 4000 diamonds?"));
		ActivityTests.Confirm();
		Assert.True(TestGame.RunUntil(() => FeteGodModel.inst.GetStatueWithId("101").GetPartData("1011").Quality == 2, 300));
		Assert.Equal(new[] { "/sgame/sacrifice/buy_statue_parts {temple_id: 1, statue_id: 101, parts_id: 1011, type: 1}" }, ActivityTests.Sent("/sgame/sacrifice/buy_statue_parts"));
		Assert.Equal((10000L, rmb - 4000L), (UserInfoModel.inst.Gold, UserInfoModel.inst.RMB));
		// The helmet's HP as its screen states it, +100 then +200, for each hero, Corvin's and Dalia's raised 5% by their bond (RoleJiBanItemConfig 2 and 6); power as RoleDataFighting weighs HP
		float step = GameConfig.get<FeteStatuePartQualityConfig>("10112").growValue[0][1].ToFloat() - GameConfig.get<FeteStatuePartQualityConfig>("10111").growValue[0][1].ToFloat();
		float[] steps = heroes.Select(r => r.Sid == "103" || r.Sid == "104" ? step * 1.05f : step).ToArray();
		int gain = Mathf.RoundToInt(step * GameConfig.get<RoleDataFighting>("MaxHp").v);
		Assert.True(TestGame.RunUntil(() => heroes[0].Fighting == power[0] + gain, 120));
		Assert.Equal(hp.Select((v, i) => v + Mathf.RoundToInt(steps[i])), heroes.Select(r => r.GetRealyValueByPropName("MaxHp")));
		// Each hero's power as the team screens read it (Brisa's too, not only Arlen's, the statue's hero); the temple's label: the helmet's gain for each hero
		Assert.Equal(power.Select((p, i) => p + Mathf.RoundToInt(steps[i] * GameConfig.get<RoleDataFighting>("MaxHp").v)), heroes.Select(r => r.Fighting));
		Assert.Equal("Power +" + (templePower + gain * heroes.Length), label.text);
		EquipmentTests.Tap<StatueAttributeWidget>("FeteGodView", "HelpBtn"); // the rules: FeteRuleConfig's rows
		Assert.True(TestGame.Reads("A temple's statues add their parts' and pendants' stats to every hero of the temple's type.")); // FeteGodModel.GetFeteGodAddFixProp: by RoleConfig.feteTypes
		Assert.Empty(TestGame.ShownOf(w, "HelpPrefab"));
		SocialTests.AtRest("FeteGodView", "StatueAttributeWidget"); // the statue's stats page's template (a copy opened)
		TestGame.Stop();
	}
}
