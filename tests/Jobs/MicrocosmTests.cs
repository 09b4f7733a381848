using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Heroes: the microcosm of the hero screen, its nebula's stars and its realms.</summary>
public class MicrocosmTests
{
	/// <summary>The open hero screen's microcosm tab, pressed once the tabs answer (0.4 s after the screen opens).</summary>
	static MicrocosmView MicrocosmTab()
	{
		TestGame.RunUntil(() => false, 30);
		TestGame.Click("HeroRoleView", "BtnUniverse");
		return HeroTests.Widget<MicrocosmView>();
	}

	/// <summary>Arlen's microcosm tab with this stardust (get_user field 10) and money (field 4), and this slot of the nebula prefab
	/// pressed once the tab has given it its action.</summary>
	static MicrocosmView PressSlot(string replies, string slot, string stardust = "0", string money = "10000", string rmb = "500", string vipExp = "0")
	{
		string file = Path.Combine(replies, "sgame/role/get_user.txt");
		File.WriteAllText(file, File.ReadAllText(file).Replace(" 0,0,0,100,100,100, % 9-14", " 0," + stardust + ",0,100,100,100, % 9-14")
			.Replace(" 10000,          % 4 money", " " + money + ", % 4 money").Replace(" 500,            % 5 rmb", " " + rmb + ", % 5 rmb").Replace(" 0,              % 6 vip exp", " " + vipExp + ", % 6 vip exp"));
		HeroTests.OpenHero("Arlen", replies);
		var view = MicrocosmTab();
		FUIButton b = null;
		Assert.True(TestGame.RunUntil(() => (b = view.GetComponentsInChildren<FUIButton>(true).FirstOrDefault(c => c.name == slot && c.OnClickCallback != null)) != null, 120));
		UICamera.Click(b.gameObject);
		return view;
	}

	/// <summary>Arlen's star screen (NebulaConfig 1: stars 11 for 100 stardust, 12 for 1000), opened from its nebula; by default no star lit.</summary>
	static StarLifeView OpenNebula(string stardust, string stars = "")
	{
		PressSlot(HeroTests.Player("", "{\"101\",5,1500,0,0,0,[],0,[],[" + stars + "],[],[],0,[],[]}"), "1", stardust);
		return HeroTests.Widget<StarLifeView>();
	}

	/// <summary>Arlen's realm 10101 (its nebula lit; by default evolution exp 0 of 100/200/300, no star of 2, stage 0 of 2) pressed;
	/// Arlen has these Realm Crystals.</summary>
	static FeelRegionView OpenRealm(string crystals, string money, string realm = "0,0,0", string heroExp = "1500", string rmb = "500", string vipExp = "0")
	{
		PressSlot(HeroTests.Player("{141001," + crystals + "}", "{\"101\",5," + heroExp + ",0,0,0,[],0,[],[{1,2}],[{\"10101\"," + realm + "}],[],0,[],[]}"), "10101", money: money, rmb: rmb, vipExp: vipExp);
		return HeroTests.Widget<FeelRegionView>();
	}

	/// <summary>A Realm Crystal (50 exp for 100 gold) pressed on the realm's evolution tab.</summary>
	static void EvolveRealm(string money)
	{
		OpenRealm("3", money);
		Press<FeelRegionEvolutionView>("141001");
	}

	static void Press<T>(string name) where T : Component
	{
		FUIButton b = null;
		Assert.True(TestGame.RunUntil(() => (b = HeroTests.Widget<T>().GetComponentsInChildren<FUIButton>(true)
			.FirstOrDefault(c => c.name == name && c.OnClickCallback != null)) != null, 120), "no " + name);
		UICamera.Click(b.gameObject);
	}

	/// <summary>The star tab of the realm and its star-up button (star 1: a Realm Crystal and 500 gold).</summary>
	static void RaiseRealmStar(string crystals) => RaiseRealmStar(crystals, out _);

	static void RaiseRealmStar(string crystals, out (long, int, string) before)
	{
		OpenRealm(crystals, "10000");
		Assert.Equal(RealmAtk(), PropLine<FeelRegionEvolutionView>()); // exp 0: level 1, which gives nothing yet
		before = Arlen();
		Press<FeelRegionView>("UpStar");
		Press<FeelRegionUpStarView>("UpStar");
	}

	/// <summary>The realm at exp 150 evolved with a Realm Crystal to its stage's top (exp 200: level 3), which offers the stage-up,
	/// and its stage-up pressed (stage 1: 2 Realm Crystals, 1000 gold, hero level 5: 1500 exp).</summary>
	static void RaiseRealmStage(string heroExp) => RaiseRealmStage(heroExp, out _);

	static void RaiseRealmStage(string heroExp, out (long, int, string) before)
	{
		OpenRealm("4", "10000", "0,150,0", heroExp);
		Press<FeelRegionEvolutionView>("141001");
		string tab = PropLine<FeelRegionUpStageView>();
		Assert.Equal(RealmAtk(), tab); // stage 0 gives nothing of its own
		before = Arlen();
		Press<FeelRegionUpStageView>("UpStage");
	}

	/// <summary>The ATK line of a realm tab's current props.</summary>
	static string PropLine<T>() where T : Component
	{
		UILabel prop = null;
		Assert.True(TestGame.RunUntil(() => (prop = HeroTests.Widget<T>().transform.Find("Content/prop/prop").GetComponent<UILabel>()).text != "", 120));
		return prop.text;
	}

	/// <summary>The ATK realm 10101 gives Arlen (MicrocosmModel's sum of its star, evolution and stage), as its tabs write it.</summary>
	static string RealmAtk()
	{
		MicrocosmModel.inst.GetFeelRegionAllProp("101", MicrocosmModel.inst.RoleMicDic["101"].FeelRegionDatas[0], false, true).TryGetValue("Attack", out double atk);
		return Lang.get("Attack") + " +" + atk;
	}

	/// <summary>A success popup's last row (its prop's; the rows come in the same frame): its name, and its before and after figures.</summary>
	static (string, string, string) PropRow<T>() where T : Component
	{
		UILabel name = null;
		Assert.True(TestGame.RunUntil(() => (name = HeroTests.Widget<T>().GetComponentsInChildren<UILabel>().LastOrDefault(l => l.name == "Label1" && l.transform.parent.name == "Label")) != null, 120));
		return (name.text, name.transform.Find("val").GetComponent<UILabel>().text, name.transform.parent.Find("Label2").GetComponent<UILabel>().text);
	}

	/// <summary>The realm at star 1 and its lower-star screen's button pressed (star 1 down: 100 diamonds).</summary>
	static void LowerRealmStar(string rmb)
	{
		OpenRealm("0", "10000", "1,0,0", rmb: rmb);
		Press<FeelRegionView>("UpStar");
		Press<FeelRegionUpStarView>("LowerStar");
		Press<FeelRegionLowerStarView>("OkBtn");
	}

	/// <summary>Arlen's ATK (as his details panel sums it), his power, and the power his hero screen's microcosm tab shows (within a few frames).</summary>
	static (long, int, string) Arlen()
	{
		RoleData arlen = BagModel.inst.GetRoleDataBySid("101");
		UILabel shown = HeroTests.Widget<MicrocosmView>().CurrentHeroNebulaTrans.Find("Left/fight/val").GetComponent<UILabel>();
		TestGame.RunUntil(() => shown.text == arlen.Fighting.ToString(), 60);
		return (arlen.GetRealyValueByPropName("Attack"), arlen.Fighting, shown.text);
	}

	/// <summary>Arlen's ATK has risen from <paramref name="before"/> by the ATK a microcosm screen states, and his power by twice it (RoleDataFighting's weight of Attack).</summary>
	static void Rose((long, int, string) before, int atk) => Assert.Equal((before.Item1 + atk, before.Item2 + 2 * atk, (before.Item2 + 2 * atk).ToString()), Arlen());

	static void Illume(StarLifeView stars)
	{
		var illume = stars.transform.Find("Content/Info/illume").GetComponent<FUIButton>();
		Assert.True(TestGame.RunUntil(() => illume.OnClickCallback != null && illume.gameObject.activeInHierarchy, 120));
		UICamera.Click(illume.gameObject);
	}

	[Fact]
	public void Lighting_a_star_spends_its_stardust_and_sends_it_when_the_screen_closes()
	{
		var stars = OpenNebula("350");
		var before = Arlen();
		Illume(stars);
		Assert.Equal(250, UserInfoModel.inst.StarSoul);
		Assert.True(MicrocosmModel.inst.RoleMicDic["101"].NebulaDatas[0].StarLifeDatas[0].Illume);
		Rose(before, 10); // star 11: ATK +10 at once (StarLifeConfig)
		UICamera.Click(stars.transform.Find("Content/Info/close").gameObject);
		Assert.True(TestGame.RunUntil(() => HeroTests.Sent("/sgame/universe/activate_nebula_effect") != null, 60));
		Assert.Equal("/sgame/universe/activate_nebula_effect {herosid: \"101\", nebulasid: 1, effectsids: \"11\"}", HeroTests.Sent("/sgame/universe/activate_nebula_effect"));
		Rose(before, 10);
		OpenNebula("250", "{1,1}"); // a new login with the star lit
		Rose(before, 10);
		TestGame.Stop();
	}

	[Fact]
	public void A_star_dearer_than_the_stardust_stays_dark()
	{
		var stars = OpenNebula("50");
		Assert.Empty(TestGame.ShownOf(HeroTests.Widget<MicrocosmView>(), "Content/redPoint")); // the realms' red point template
		Illume(stars);
		Assert.Contains("Not enough stardust.", HeroTests.Tip());
		Assert.Equal(50, UserInfoModel.inst.StarSoul);
		Assert.False(MicrocosmModel.inst.RoleMicDic["101"].NebulaDatas[0].StarLifeDatas[0].Illume);
		Assert.Null(HeroTests.Sent("/sgame/universe/activate_nebula_effect"));
		TestGame.Stop();
	}

	[Fact]
	public void A_realm_crystal_evolves_the_realm_for_its_gold()
	{
		EvolveRealm("10000");
		var realm = MicrocosmModel.inst.RoleMicDic["101"].FeelRegionDatas[0];
		Assert.True(TestGame.RunUntil(() => realm.evolutionExp == 50, 60));
		Assert.Equal("/sgame/storage/use {sid: 141001, info: \"101,10101,141001,1\"}", HeroTests.Sent("/sgame/storage/use"));
		Assert.Equal(9900, UserInfoModel.inst.Gold);
		Assert.Equal(2, BagModel.inst.GetItemBySid("141001").count);
		TestGame.Stop();
	}

	[Fact]
	public void A_realm_crystal_without_its_gold_sends_nothing()
	{
		EvolveRealm("50");
		Assert.Contains("Not enough gold.", HeroTests.Tip());
		Assert.Null(HeroTests.Sent("/sgame/storage/use"));
		Assert.Equal(0, MicrocosmModel.inst.RoleMicDic["101"].FeelRegionDatas[0].evolutionExp);
		TestGame.Stop();
	}

	[Fact]
	public void A_realm_star_takes_a_crystal_and_its_gold()
	{
		RaiseRealmStar("3", out var before);
		var realm = MicrocosmModel.inst.RoleMicDic["101"].FeelRegionDatas[0];
		Assert.True(TestGame.RunUntil(() => realm.outburstLv == 1, 60));
		Assert.Equal("/sgame/universe/activate_realm {herosid: 101, realmsid: 10101, realmnum: 1}", HeroTests.Sent("/sgame/universe/activate_realm"));
		Assert.Equal(9500, UserInfoModel.inst.Gold);
		Assert.Equal(2, BagModel.inst.GetItemBySid("141001").count);
		Rose(before, 10); // star 1: ATK +10 (FeelRegionConsumeConfig 10101)
		Assert.Equal((Lang.get("Attack") + "：", "+0", "+10"), PropRow<UpStarSucessView>());
		OpenRealm("2", "9500", "1,0,0"); // a new login with the realm at star 1
		Rose(before, 10);
		TestGame.Stop();
	}

	/// <summary>The hero list (all five heroes held), Arlen's microcosm tab and his power as it shows it.</summary>
	static (long, int, string) HeroesAndArlen()
	{
		Assert.Equal(5, BagModel.inst.RoleDataList.Count);
		var view = MicrocosmTab();
		Assert.True(TestGame.RunUntil(() => view.CurrentHeroNebulaTrans != null, 120), "no microcosm");
		return Arlen();
	}

	[Fact]
	public void A_raised_aptitude_keeps_the_lit_nebula_and_the_realm_star()
	{
		string nebulas = "{1,2}", realm = "{\"10101\",1,0,0}"; // both stars of nebula 1 lit, the realm at star 1
		string[] others = { "\"102\",464,1000", "\"103\",483,1000", "\"104\",483,1000", "\"105\",440,1000" };
		(long, int, string) raised = default;
		string log = TestGame.Logged(() =>
		{
			var rises = HeroTests.RaiseAptitude(HeroTests.OpenAptitude("{\"3101\",5}", nebulas, realm, others), nebulas, realm, others);
			Assert.True(TestGame.RunUntil(() => rises.transform.Find("Content/Title/Tips").gameObject.activeSelf, 600));
			UICamera.Click(rises.transform.Find("Content/BackGround").gameObject);
			raised = HeroesAndArlen();
			HeroTests.OpenHero("Arlen", TestGame.Server.ReplyDir); // a new login with the aptitude raised
			Assert.Equal(raised, HeroesAndArlen());
		});
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(raised.Item2.ToString(), raised.Item3);
		TestGame.Stop();
	}

	[Fact]
	public void A_realm_star_without_its_crystal_sends_nothing()
	{
		RaiseRealmStar("0");
		Assert.Contains("Not enough materials.", HeroTests.Tip());
		Assert.Null(HeroTests.Sent("/sgame/universe/activate_realm"));
		Assert.Equal(0, MicrocosmModel.inst.RoleMicDic["101"].FeelRegionDatas[0].outburstLv);
		TestGame.Stop();
	}

	[Fact]
	public void A_realm_at_its_stages_top_goes_a_stage_up()
	{
		string log = TestGame.Logged(() =>
		{
			RaiseRealmStage("1500", out var before);
			Assert.True(TestGame.RunUntil(() => MicrocosmModel.inst.RoleMicDic["101"].FeelRegionDatas[0].stage == 1, 60));
			var (name, was, now) = PropRow<UpSatgeSucessView>(); // the realm's ATK before and after the stage
			Assert.Equal(Lang.get("Attack") + ":", name);
			Assert.Equal(RealmAtk(), Lang.get("Attack") + " " + now);
			Rose(before, int.Parse(now) - int.Parse(was));
			Press<UpSatgeSucessView>("Btn");
			Press<FeelRegionView>("close"); // the microcosm redraws its realm's badge
		});
		Assert.DoesNotContain("Exception", log);
		Assert.Equal("/sgame/universe/activate_realm_quality {herosid: 101, realmsid: 10101}", HeroTests.Sent("/sgame/universe/activate_realm_quality"));
		Assert.Equal(8900, UserInfoModel.inst.Gold);
		Assert.Equal(1, BagModel.inst.GetItemBySid("141001").count);
		TestGame.Stop();
	}

	[Fact]
	public void A_realm_stage_waits_for_its_hero_level()
	{
		RaiseRealmStage("0");
		Assert.Contains("Needs hero level 5.", HeroTests.Tip());
		Assert.Null(HeroTests.Sent("/sgame/universe/activate_realm_quality"));
		TestGame.Stop();
	}

	[Fact]
	public void Lowering_a_realm_star_costs_its_diamonds()
	{
		LowerRealmStar("500");
		var realm = MicrocosmModel.inst.RoleMicDic["101"].FeelRegionDatas[0];
		Assert.True(TestGame.RunUntil(() => realm.outburstLv == 0, 60));
		Assert.Equal("/sgame/universe/activate_realm_down {herosid: 101, realmsid: 10101, realmnum: 1}", HeroTests.Sent("/sgame/universe/activate_realm_down"));
		Assert.Equal(400, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	[Fact]
	public void Lowering_a_realm_star_without_its_diamonds_sends_nothing()
	{
		LowerRealmStar("50");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView"), 60));
		Assert.Contains(BaseView.showViewDic["MessageBoxView"].GetComponentsInChildren<UILabel>(true), l => l.text == "Not enough diamonds to lower the star.");
		ClothTests.RechargeThenCancel(() => Press<FeelRegionLowerStarView>("OkBtn"));
		Assert.Null(HeroTests.Sent("/sgame/universe/activate_realm_down"));
		TestGame.Stop();
	}

	/// <summary>A VIP 4 player (OpenConditionsConfig 3: one-key realm at VIP 4 or level 15) opens the microcosm, then the realm, and presses
	/// the evolution tab's one-key button (shown once the microcosm has opened it).</summary>
	static void OneKeyRealm(string crystals, string money = "10000")
	{
		OpenRealm(crystals, money, vipExp: "2010");
		Assert.True(ActivityTests.Tip("One-key star lighting is open.")); // the microcosm's opening tip (the realm's is dropped behind it)
		Press<FeelRegionEvolutionView>("onekey");
	}

	static string NeedMoney() => HeroTests.Widget<FeelRegionAutoUpStageView>().transform.Find("Panel/EvolutionRoot/CanEvolution/NeedMoney").GetComponent<UILabel>().text;

	[Fact]
	public void One_key_evolves_the_realm_and_raises_its_stage_from_the_crystals_and_gold()
	{
		OneKeyRealm("8");
		Assert.Equal("[5F330D]x1600[-]", NeedMoney());
		Press<FeelRegionAutoUpStageView>("btnok");
		var realm = MicrocosmModel.inst.RoleMicDic["101"].FeelRegionDatas[0];
		Assert.True(TestGame.RunUntil(() => realm.stage == 1, 60));
		Assert.Equal("/sgame/universe/one_key_up_realm_part {herosid: 101, realmsid: 10101}", HeroTests.Sent("/sgame/universe/one_key_up_realm_part"));
		Assert.Equal(300, realm.evolutionExp);
		Assert.Equal(8400, UserInfoModel.inst.Gold);
		Assert.Null(BagModel.inst.GetItemBySid("141001"));
		Assert.NotNull(HeroTests.Widget<UpSatgeSucessView>());
		TestGame.Stop();
	}

	[Fact]
	public void One_key_without_the_gold_for_a_crystal_sends_nothing()
	{
		OneKeyRealm("8", "50");
		Assert.True(ActivityTests.Tip("Not enough gold."));
		Assert.Null(HeroTests.Sent("/sgame/universe/one_key_up_realm_part"));
		Assert.Equal(0, MicrocosmModel.inst.RoleMicDic["101"].FeelRegionDatas[0].evolutionExp);
		TestGame.Stop();
	}

	[Fact]
	public void One_key_short_of_the_stages_crystals_only_evolves()
	{
		OneKeyRealm("7");
		Assert.Equal("[5F330D]x600[-]", NeedMoney());
		TestGame.Stop();
	}
}
