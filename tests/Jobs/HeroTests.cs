using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Heroes: the hero bag and the hero screens it opens, from the main city.</summary>
public class HeroTests
{
	internal const string Hero = ",0,0,0,[],0,[],[],[],[],0,[],[]}";

	/// <summary>The default replies, with these goods in role/get_user's bag (field 18) and only these heroes {Sid, Fighting, Exp} (or whole hero terms).</summary>
	internal static string Player(string goods, params string[] heroes)
	{
		string replies = TestGame.Replies(), file = Path.Combine(replies, "sgame/role/get_user.txt");
		var lines = File.ReadAllLines(file);
		lines[Array.FindIndex(lines, l => l.Contains("% 18"))] = " [{goods,{" + goods + "}}], % 18 bag";
		File.WriteAllLines(file, lines);
		if (heroes.Length > 0)
			TestGame.Reply(replies, "/sgame/hero/get_hero_info", "{hero,{" + string.Join(",", heroes.Select(h => h.StartsWith("{") ? h : "{" + h + Hero)) + "}}");
		return replies;
	}

	static void OpenHeroBag(string replies = null)
	{
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.Click("MainUIView", "RoleInfo");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("HeroBgView") && Cards().Length == 5, 600));
	}

	static HeroBgCardInfoItemView[] Cards() => BaseView.showViewDic["HeroBgView"].GetComponentsInChildren<HeroBgCardInfoItemView>(true);

	static HeroBgCardInfoItemView Card(string name) => Cards().First(c => Label(c, "Name") == name);

	internal static string Label(Component c, string name) => c.GetComponentsInChildren<UILabel>(true).FirstOrDefault(l => l.name == name)?.text;

	/// <summary>Presses a hero's card in the hero bag once it takes clicks: the bag makes one card a frame, and a card's Start sets its button's callback.</summary>
	internal static void PressCard(string name)
	{
		FUIButton card = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("HeroBgView") && (card = Cards().FirstOrDefault(c => Label(c, "Name") == name)?.transform.Find("HeroBgCardItemView").GetComponent<FUIButton>())?.OnClickCallback != null, 600));
		UICamera.Click(card.gameObject);
	}

	/// <summary>The hero screen of a hero, from its card in the hero bag.</summary>
	internal static void OpenHero(string name, string replies = null)
	{
		OpenHeroBag(replies);
		PressCard(name);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("HeroRoleView") && BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<HeroRoleInfo>(true).Any(), 300));
	}

	/// <summary>The level-up panel's row of an EXP potion, opened with the hero screen's level-up button.</summary>
	static RoleInfoUpgradeTool Potion(string exp)
	{
		TestGame.Click("HeroRoleView", "JyBtn");
		RoleInfoUpgradeTool potion = null;
		Assert.True(TestGame.RunUntil(() => (potion = BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<RoleInfoUpgradeTool>(true)
			.FirstOrDefault(t => Label(t, "Des") == exp)) != null, 120));
		return potion;
	}

	/// <summary>The small tips shown now, joined.</summary>
	internal static string Tip()
	{
		Func<string> tips = () => !TestGame.Shown("SmallTipsView") ? "" : string.Join("|", BaseView.showViewDic["SmallTipsView"]
			.GetComponentsInChildren<SmallTipsItem>(true).Select(t => t.UI_Label.text).Where(t => !string.IsNullOrEmpty(t)));
		TestGame.RunUntil(() => tips() != "", 60);
		return tips();
	}

	internal static string Sent(string route) => TestGame.Server.Requests.LastOrDefault(q => q.StartsWith(route));

	[Fact]
	public void Hero_bag_lists_owned_heroes_first_and_summonable_ones_with_their_shards()
	{
		string log = TestGame.Logged(() => OpenHeroBag(Player("{\"3103\",7}", "\"101\",5,1500", "\"102\",3,300")));
		Assert.DoesNotContain("RoleSummonConfig", log); // RoleConfig's heroes alone, each with its summon row
		Assert.Equal(5, Cards().Length);
		Assert.Equal("Lv:5", Label(Card("Arlen"), "Lv"));
		Assert.Equal("Lv:3", Label(Card("Brisa"), "Lv"));
		Assert.False(Card("Arlen").transform.Find("Exp").gameObject.activeSelf);
		Assert.Equal("7/20", Label(Card("Corvin").transform.Find("Exp"), "Label"));
		Assert.False(Card("Arlen").transform.Find("Item").gameObject.activeSelf); // his equipment icons' template, beside its copies
		TestGame.Stop();
	}

	[Fact]
	public void Heroes_whose_entries_end_before_their_talents_or_skins_load_with_the_heroes_after_them()
	{
		// BagNet mend: fields 13 (talents) and 14 (skins) are optional; entries of 13 and 14 fields load as the rest
		OpenHeroBag(Player("{\"3103\",7}", "{\"102\",3,300,0,0,0,[],0,[],[],[],[],0}", "{\"103\",4,600,0,0,0,[],0,[],[],[],[],0,[]}", "\"101\",5,1500"));
		Assert.Equal("Lv:3", Label(Card("Brisa"), "Lv"));
		Assert.Equal("Lv:4", Label(Card("Corvin"), "Lv"));
		Assert.Equal("Lv:5", Label(Card("Arlen"), "Lv"));
		TestGame.Stop();
	}

	[Fact]
	public void Hero_screen_feeds_exp_potions_and_sends_them_on_leaving()
	{
		OpenHero("Arlen", Player("{\"3601\",12},{\"3602\",2}", "{\"101\",1,0,0,0,0,[{\"101001\",1}],0,[],[],[],[],0,[],[]}", "\"102\",1,0"));
		Assert.Equal("101", HeroRoleModel.inst.mRoleData.Sid);
		Func<string> name = () => Label(Widget<HeroRoleInfo>(), "Name");
		TestGame.Click("HeroRoleView", "RBtn");
		Assert.True(TestGame.RunUntil(() => name() == "Lyra.Brisa", 120), name());
		TestGame.Click("HeroRoleView", "LBtn");
		Assert.True(TestGame.RunUntil(() => name() == "Orion.Arlen", 120), name());
		var potion = Potion("EXP:+100");
		TestGame.RunUntil(() => false, 30); // the panel slid in
		for (int tap = 0; tap < 2; tap++)
			EquipmentTests.PointerTap(potion.transform); // tapped with the pointer, where it stands on the screen
		Assert.Equal("10", Label(potion, "Label"));
		Assert.Equal(10, BagModel.inst.GetItemBySid("3601").count);
		Assert.Equal(200, BagModel.inst.GetRoleDataBySid("101").Exp);
		Assert.Equal(2, BagModel.inst.GetRoleDataBySid("101").Lv);
		TestGame.Click("HeroRoleView", "BackBtn");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/storage/use") != null, 120));
		Assert.Equal("/sgame/storage/use {sid: 3601, num: 2, info: \"101,3601,2\"}", Sent("/sgame/storage/use"));
		// Back on his skill tab: Strike raised beside the level-up panel is still sent on leaving after a held potion is used at once;
		// the hold on the other potion offers at most the 2 that bring him from 200 EXP to your level's 1000.
		PressCard("Arlen");
		var strike = SkillTab("1010").Single(r => r.name == "101001");
		potion = Potion("EXP:+500");
		UICamera.Click(strike.transform.Find("BtnUp").gameObject);
		TestGame.RunUntil(() => false, 30); // the panel slid in
		GameObject pressed = PointerDown(potion.transform); // held with the pointer
		var held = Widget<HeroGradeQuickUpLevel>();
		Assert.True(TestGame.RunUntil(() => Label(held, "percent") == "1/2", 30), Label(held, "percent"));
		PressIn(held, "Bg/BtnConfirm");
		Engine.KeyUp = KeyCode.Mouse0;
		UICamera.Press(pressed, false);
		TestGame.Click("HeroRoleView", "BackBtn");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/hero/skills_up") != null, 120));
		TestGame.Stop();
	}

	[Fact]
	public void A_hero_at_the_players_level_gets_no_level_up_panel()
	{
		OpenHero("Arlen", Player("{\"3601\",5}", "\"101\",5,1500"));
		TestGame.Click("HeroRoleView", "JyBtn");
		Assert.Contains("The hero has reached your level.", Tip());
		Assert.Empty(BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<RoleInfoUpgrade>(true));
		Assert.Equal(5, BagModel.inst.GetItemBySid("3601").count);
		TestGame.Stop();
	}

	/// <summary>A hero summoned from its card with 25 shards (RoleSummonConfig: 20 shards, 5000 gold) and <see cref="StagePieces"/> beside these heroes.</summary>
	static void Summon(string name, string sid, params string[] heroes)
	{
		OpenHeroBag(Player("{\"" + (int.Parse(sid) + 3000) + "\",25}," + StagePieces, heroes));
		Compose(name, sid);
	}

	/// <summary>Summons a hero from its card in the open hero bag.</summary>
	static void Compose(string name, string sid)
	{
		PressCard(name);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("X5000", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_ConditionNum.text);
		TestGame.Click("MessageBoxView", "Btn2");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid(sid) != null, 120));
	}

	[Fact]
	public void A_hero_with_enough_shards_is_summoned_from_its_card()
	{
		Summon("Brisa", "102", "\"103\",5,1500");
		Assert.Equal("/sgame/equipment/equip_compound {num: 1, sid: 102}", Sent("/sgame/equipment/equip_compound"));
		Assert.Equal(5, BagModel.inst.GetItemBySid("3102").count);
		Assert.Equal(5000, UserInfoModel.inst.Gold);
		// Her details and power as from a gold draw: her stage row's HP and ATK (RoleStageConfig 10200; Corvin, not Arlen, so no bond adds)
		Assert.Equal("Lyra.Brisa", LotteryTests.TapShowcase(2));
		Assert.True(BaseView.showViewDic["HeroBgView"].transform.Find("Content/BtnContainer/view/BtnRow0/Sprite").gameObject.activeSelf); // the press met the showcase, not the bag's tabs behind: the first tab still lit
		SocialTests.AtRest("HeroBgView", "HeroShow"); // the showcase's template (a copy shows the hero)
		PressCard("Brisa");
		TestGame.Click("HeroRoleView", "BtnXq");
		var detail = Widget<RoleInfoDetail>();
		Assert.Equal(new[] { "[5F330D]HP：100[-]", "[5F330D]ATK：20[-]" }, DetailRows("102").Values);
		Assert.True(TestGame.RunUntil(() => ListsDetails(detail, "102"), 60));
		Assert.Equal("360", Label(Widget<HeroRoleInfo>(), "FightingLabel"));
		RaisesSkillAndStage("102", "1020");
		TestGame.Stop();
	}

	[Fact]
	public void A_summoned_hero_shows_the_bond_it_completes()
	{
		OpenHeroBag(Player("{\"4000\",25}," + StagePieces, "\"101\",5,1500", "\"105\",5,1500"));
		PressCard("Eldric"); // his screen works out his values before Aster comes
		TestGame.Click("HeroRoleView", "BackBtn");
		Compose("Aster", "1000");
		// Aster joins Eldric: their bond (RoleJiBanItemConfig 4 and 8: ATK +20, HP +5%) is shown, once for each of them; Aster's with Fenna and Arlen's with Brisa are not.
		Func<string[]> tips = () => BaseView.showViewDic["JibanTipsView"].GetComponentsInChildren<FUILabel>().Where(l => l.name == "jibanEffect").Select(l => l.text).ToArray();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("JibanTipsView") && tips().Length == 2, 300));
		Assert.All(tips(), t => Assert.Equal("[F7EFD8]ATK[-][38C03E]+20[-]\n[F7EFD8]HP[-][38C03E]+5%[-]", t));
		Assert.False(BaseView.showViewDic["JibanTipsView"].transform.Find("headTmp").gameObject.activeSelf); // the heads' template, beside their copies
		Assert.All(new[] { "tip0", "tip1" }, t => Assert.Equal(2, BaseView.showViewDic["JibanTipsView"].transform.Find("tips/" + t + "/heros/grid").childCount)); // each tip the two of them
		// Eldric's HP, ATK and power as when Aster was held from the login: his stage row's HP 260 raised 5% to 273
		RoleData eldric = BagModel.inst.GetRoleDataBySid("105");
		var composed = (eldric.GetRealyValueByPropName("MaxHp"), eldric.GetRealyValueByPropName("Attack"), eldric.Fighting);
		TestGame.Stop();
		OpenHero("Eldric", Player("", "\"101\",5,1500", "\"105\",5,1500", "\"1000\",5,1500"));
		eldric = BagModel.inst.GetRoleDataBySid("105");
		Assert.Equal(273, eldric.GetRealyValueByPropName("MaxHp"));
		Assert.Equal((273L, eldric.GetRealyValueByPropName("Attack"), eldric.Fighting), composed);
		Assert.Equal(eldric.Fighting.ToString(), Label(Widget<HeroRoleInfo>(), "FightingLabel"));
		TestGame.Stop();
	}

	[Fact]
	public void The_bond_tab_shows_asters_bonds_a_held_partner_pressed_his_tips_one_not_held_his_soul_stone()
	{
		OpenHero("Aster", Player("", "\"105\",5,1500", "\"1000\",5,1500"));
		TestGame.RunUntil(() => false, 30); // the tabs answer 0.4 s after the screen opens
		TestGame.Click("HeroRoleView", "BtnJb");
		var bonds = Widget<HeroRoleJiBanView>();
		Func<string, Transform> member = sid => bonds.GetComponentsInChildren<FUIButton>().FirstOrDefault(b => b.name == sid)?.transform;
		Assert.True(TestGame.RunUntil(() => member("106") != null, 60)); // RoleJiBanConfig 1000: his bonds with Fenna, not held, and Eldric
		Assert.Equal(new[] { "106", "105" }, bonds.transform.Find("Content/Scroll/Table").GetComponentsInChildren<FUIButton>().Select(b => b.name)); // each bond its partner, not Aster
		Assert.Equal("[767676]Fenna[-]", Label(member("106"), "name"));
		Assert.False(bonds.transform.Find("temp").gameObject.activeSelf); // the templates
		TestGame.RunUntil(() => false, 10); // the rows laid out
		GameObject held = PointerDown(member("105"));
		Assert.True(TestGame.RunUntil(() => Label(bonds, "UserLevel") == "Lv.5", 60));
		UICamera.Press(held, false);
		PointerDown(member("106"));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("CompositeAndEquipmentView") && EquipmentTests.Label("CompositeAndEquipmentView", "Content/Title/Name") == "Fenna Shard", 120));
		TestGame.Stop();
	}

	[Fact]
	public void Summoning_without_the_gold_sends_nothing()
	{
		OpenHeroBag(Player("{\"3105\",20}", "\"101\",5,1500"));
		UICamera.Click(Card("Eldric").transform.Find("HeroBgCardItemView").gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("X50000", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_ConditionNum.text);
		TestGame.Click("MessageBoxView", "Btn2");
		Assert.Contains("Not enough gold.", Tip());
		Assert.Null(Sent("/sgame/equipment/equip_compound"));
		Assert.Null(BagModel.inst.GetRoleDataBySid("105"));
		Assert.Equal(10000, UserInfoModel.inst.Gold);
		TestGame.Stop();
	}

	/// <summary>The compose-and-equip panel of the hero screen's first equipment slot (RoleStageConfig 10100: 3001 Sword).</summary>
	static void OpenFirstSlot(string goods)
	{
		OpenHero("Arlen", Player(goods, "\"101\",5,1500"));
		HeroEquip[] slots = null;
		Assert.True(TestGame.RunUntil(() => (slots = BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<HeroEquip>(true)).Length == 6, 120));
		UICamera.Click(slots[0].gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("CompositeAndEquipmentView"), 120));
		Assert.True(TestGame.RunUntil(() => Label(BaseView.showViewDic["CompositeAndEquipmentView"].transform.Find("Content/Title"), "Name") == "Sword", 60));
	}

	[Fact]
	public void A_sword_in_the_bag_is_worn_in_its_slot()
	{
		OpenFirstSlot("{\"3001\",1}");
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["HeroRoleView"].GetComponentInChildren<HeroEquipFormation>(), "HeroComposeAddEquip")); // the one-key compose's template
		TestGame.Click("CompositeAndEquipmentView", "BtnEquip");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("101").equips[0] == "3001", 120));
		Assert.Equal("/sgame/storage/use {sid: 3001, herosid: 101, position: 1}", Sent("/sgame/storage/use"));
		Assert.Null(BagModel.inst.GetItemBySid("3001"));
		TestGame.Stop();
	}

	[Fact]
	public void Without_thread_enough_no_sword_is_composed()
	{
		OpenFirstSlot("{\"2001\",3}");
		SocialTests.AtRest("CompositeAndEquipmentView", "Content/Equips/Compse/Item", "Item", "CompositeWidget"); // the material row's, the item square's and the compose panel's templates: the code shows their copies (the sword's icon is one)
		TestGame.Click("CompositeAndEquipmentView", "BtnComp");
		Assert.Contains("Not enough materials.", Tip());
		Assert.Null(Sent("/sgame/equipment/equip_compound"));
		Assert.Equal(3, BagModel.inst.GetItemBySid("2001").count);
		FUIButton thread = null; // its icon: the thread's compose panel (no recipe: where to get it)
		Assert.True(TestGame.RunUntil(() => (thread = BaseView.showViewDic["CompositeAndEquipmentView"].transform.Find("Content/Equips/Compse/Scroll View/Grid").GetComponentsInChildren<FUIButton>().FirstOrDefault(b => b.OnClickCallback != null)) != null));
		TestGame.Press(thread);
		Assert.True(TestGame.RunUntil(() => TestGame.Find<CompositeWidget>("CompositeAndEquipmentView", "CompositeWidget(Clone)", false) != null, 60));
		SocialTests.AtRest("CompositeAndEquipmentView", "CompositeWidget", "Content/CompositeWidget(Clone)/Item", "Content/CompositeWidget(Clone)/Content/Top/Item",
			"Content/CompositeWidget(Clone)/Content/CompseFrom/GetWay"); // the panel's and, in its copy, its item square's, its top row's and its get-way row's templates
		TestGame.Stop();
	}

	[Fact]
	public void A_sword_is_composed_from_thread_and_gold()
	{
		OpenFirstSlot("{\"2001\",6}");
		TestGame.Click("CompositeAndEquipmentView", "BtnComp");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("3001") != null, 120));
		Assert.Equal("/sgame/equipment/equip_compound {num: 1, sid: 3001}", Sent("/sgame/equipment/equip_compound"));
		Assert.Equal(1, BagModel.inst.GetItemBySid("2001").count);
		Assert.Equal(9000, UserInfoModel.inst.Gold);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TextTipsView") && BaseView.showViewDic["TextTipsView"].GetComponentsInChildren<UILabel>().Any(l => l.text == "[46e441]Made!"), 60));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["TextTipsView"], "Temp")); // the line's template: only its copies shown
		TestGame.Stop();
	}

	/// <summary>As in Unity, a slot E1..E6 carries no HeroEquip of its own (GetComponentInChildren answers null on it): the screen puts one from its template under it.</summary>
	[Fact]
	public void Each_piece_worn_leaves_one_equipment_widget_in_its_slot()
	{
		// Dalia's stage 0 (RoleStageConfig 10400) wears 3001 Sword, 3002 Helm and 3003 Armor in slots E1-E3.
		OpenHero("Dalia", Player("{\"3001\",1},{\"3002\",1},{\"3003\",1}", "\"104\",5,1500"));
		Func<HeroEquip[]> widgets = () => BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<HeroEquip>(true);
		for (int i = 1; i <= 3; i++)
		{
			HeroEquip slot = null;
			Assert.True(TestGame.RunUntil(() => !TestGame.Shown("CompositeAndEquipmentView") && (slot = widgets().FirstOrDefault(w => w.transform.parent.name == "E" + i)) != null, 120), "no slot E" + i);
			UICamera.Click(slot.gameObject);
			TestGame.Click("CompositeAndEquipmentView", "BtnEquip");
			Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("104").equips[i - 1] == "300" + i, 120));
			Assert.True(TestGame.RunUntil(() => !TestGame.Shown("CompositeAndEquipmentView"), 120));
			Assert.Equal(new[] { "E1", "E2", "E3", "E4", "E5", "E6" }, widgets().Select(w => w.transform.parent.name).OrderBy(n => n));
		}
		Assert.Equal("/sgame/storage/use {sid: 3003, herosid: 104, position: 3}", Sent("/sgame/storage/use"));
		TestGame.Stop();
	}

	/// <summary>The pointer pressed on a part where it stands and held; what its ray meets is pressed, as NGUI does.</summary>
	static GameObject PointerDown(Transform at)
	{
		GameObject hit = TestGame.PointAt(at);
		Engine.KeyDown = KeyCode.Mouse0;
		Engine.Frame();
		UICamera.Press(hit, true);
		return hit;
	}

	internal static T Widget<T>(string view = "HeroRoleView") where T : Component
	{
		T w = null;
		Assert.True(TestGame.RunUntil(() => (w = BaseView.showViewDic[view].GetComponentsInChildren<T>().FirstOrDefault()) != null, 120), "no " + typeof(T).Name);
		return w;
	}

	/// <summary>The awakening panel of Arlen (RoleAwakeningSkillConfig 101: hero level 5, 10 shards and 1000 gold).</summary>
	static void OpenAwakening(string goods, string hero = "\"101\",5,1500")
	{
		OpenHero("Arlen", Player(goods, hero));
		TestGame.Click("HeroRoleView", "AwakenBtn");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<RoleAwakeningView>(true)
			.Any(p => Label(p, "SkillDesc") == "A stronger strike, learnt on awakening."), 300));
	}

	[Fact]
	public void Arlen_awakens_for_ten_shards_and_gold()
	{
		// Arlen at stage 2, where his Awakened Strike opens (SkillConfig 101003)
		OpenAwakening("{\"3101\",12}", "{\"101\",5,1500,0,2,0,[{\"101001\",1},{\"101002\",1},{\"101003\",1}],0,[],[],[],[],0,[],[]}");
		TestGame.Click("HeroRoleView", "btn_awake");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("101").RoleAwakenOrNot, 120));
		Assert.Equal("/sgame/hero/awaken {sid: 101}", Sent("/sgame/hero/awaken"));
		Assert.Equal(2, BagModel.inst.GetItemBySid("3101").count);
		Assert.Equal(9000, UserInfoModel.inst.Gold);
		// The opened skill, pressed on the skill tab, reads its awakened text (RoleAwakeningSkillConfig 101's AwakenSkillDescs).
		UICamera.Click(SkillTab("1010").Single(r => r.name == "101003").gameObject);
		Assert.Equal("Awakened: A stronger strike once awakened.", TestGame.Find<FUILabel>("HeroRoleView", "AwakeDes").text);
		TestGame.Stop();
	}

	// Arlen at stage 0 with 5 shards lacks the shards; with 12, the stage where his Awakened Strike opens (RoleAwakeningSkillConfig 101: "3,2")
	[Theory, InlineData("{\"3101\",5}", "Not enough Arlen Shard."), InlineData("{\"3101\",12}", "The conditions are not met.")]
	public void Awakening_without_the_shards_or_below_stage_2_sends_nothing(string goods, string tip)
	{
		OpenAwakening(goods);
		var panel = BaseView.showViewDic["HeroRoleView"].GetComponentInChildren<RoleAwakeningView>();
		Assert.Equal(new[] { "[F2382B]Hero rank Green[-]", "[2B7B24]Hero level 5 (done)[-]" }, // its conditions, a row each (no blank template row beside them)
			panel.transform.Find("Content/Prerequisite").GetComponentsInChildren<UILabel>().Where(l => l.name.StartsWith("conditionLabel")).Select(l => l.text));
		Assert.False(panel.transform.Find("Content/Prerequisite/ItemTemp").gameObject.activeSelf); // nor the costs' template beside their copies
		TestGame.Click("HeroRoleView", "btn_awake");
		Assert.Contains(tip, Tip());
		Assert.Null(Sent("/sgame/hero/awaken"));
		Assert.False(BagModel.inst.GetRoleDataBySid("101").RoleAwakenOrNot);
		TestGame.Stop();
	}

	/// <summary>Presses the raise button of a hero's star-up panel (Arlen's at star 0 by default, RoleStarConfig 1010: 10 shards and 5000 gold).</summary>
	internal static void RaiseStar(string goods, string gold = "10000", string name = "Arlen", string hero = "\"101\",5,1500")
	{
		string replies = Player(goods, hero), user = Path.Combine(replies, "sgame/role/get_user.txt");
		File.WriteAllText(user, File.ReadAllText(user).Replace(" 10000, ", " " + gold + ", "));
		OpenHero(name, replies);
		TestGame.Click("HeroRoleView", "SxBtn");
		var raise = Widget<HeroUpStarView>().transform.Find("Content/Btn").GetComponent<FUIButton>();
		Assert.True(TestGame.RunUntil(() => raise.OnClickCallback != null, 60));
		UICamera.Click(raise.gameObject);
	}

	[Fact]
	public void Brisas_second_star_takes_twenty_of_her_shards()
	{
		RaiseStar("{\"3102\",25}", "15000", "Brisa", "{\"102\",5,1500,1,0,0,[],0,[],[],[],[],0,[],[]}");
		TestGame.Click("MessageBoxIconView", "Btn2");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("102").Star == 2, 120));
		Assert.Equal("/sgame/hero/up_star {sid: \"102\"}", Sent("/sgame/hero/up_star"));
		Assert.Equal(5, BagModel.inst.GetItemBySid("3102").count);
		Assert.Equal(5000, UserInfoModel.inst.Gold);
		// where her shards come from: stage 1-2, which drops them (LevelConfig 1002 awards; ItemConfig 3102 origin)
		Assert.Equal(new[] { "Stage 1-2" }, Widget<HeroUpStarView>().transform.Find("Content/RoleStoneGetWay/Scroll View/ Grid")
			.Cast<Transform>().Select(w => w.Find("Desc").GetComponent<UILabel>().text.Split('(')[0].Trim()));
		TestGame.Press(Widget<HeroUpStarView>().transform.Find("Content/RoleStoneGetWay/Scroll View/ Grid/0").GetComponentInChildren<FUIButton>()); // a locked stage's row
		Assert.Equal("[Stage 1-2]Not open yet.", Tip());
		TestGame.Stop();
	}

	[Fact]
	public void Arlens_star_up_row_opens_stage_1_1()
	{
		OpenHero("Arlen", Player("{\"3101\",5}"));
		TestGame.Click("HeroRoleView", "SxBtn");
		Assert.False(Widget<HeroUpStarView>().transform.Find("Content/RoleStoneGetWay/GetWay").gameObject.activeSelf); // the row's template
		TestGame.Press(Widget<HeroUpStarView>().transform.Find("Content/RoleStoneGetWay/Scroll View/ Grid/0").GetComponentInChildren<FUIButton>());
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView") && BaseView.showViewDic["LevelView"].GetComponentInChildren<LevelDescriptionView>()?.transform.Find("Content/title").GetComponent<UILabel>().text == "Stage 1-1", 600));
		TestGame.Stop();
	}

	[Fact]
	public void Too_few_shards_for_a_star_leave_the_raise_button_locked()
	{
		// Aster (RoleStarConfig 10000: 10 of his own shard, 4000) with 7 Universal Shards (RoleUniversalDebrisConfig 1000) and none of his own.
		RaiseStar("{\"2100\",7}", name: "Aster", hero: "\"1000\",5,1500");
		Assert.Contains("Not enough shards.", Tip());
		Assert.Equal("7/10", Widget<HeroUpStarView>().transform.Find("Content/UpStarExp/Exp/Label").GetComponent<UILabel>().text);
		Assert.False(TestGame.Shown("MessageBoxIconView"));
		Assert.Null(Sent("/sgame/hero/up_star"));
		Assert.Equal(0, BagModel.inst.GetRoleDataBySid("1000").Star);
		TestGame.Stop();
	}

	[Fact]
	public void A_fully_equipped_hero_rises_a_stage_for_gold()
	{
		// Arlen at stage 1 with his two skills, wearing stage 1's set (RoleStageConfig 10101: 3011-3016, 5000 gold).
		string equips = string.Join(",", Enumerable.Range(1, 6).Select(i => "{\"301" + i + "\"," + i + "}"));
		OpenHero("Arlen", Player("", "{\"101\",5,1500,0,1,0,[{\"101001\",1},{\"101002\",1}],0,[" + equips + "],[],[],[],0,[],[]}"));
		TestGame.Click("HeroRoleView", "Btn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("X5000", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_ConditionNum.text);
		TestGame.Click("MessageBoxView", "Btn2");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RisesStageView"), 300));
		Assert.Equal("/sgame/hero/up_quality {sid: \"101\"}", Sent("/sgame/hero/up_quality"));
		Assert.Equal(2, BagModel.inst.GetRoleDataBySid("101").Stage);
		Assert.Equal(5000, UserInfoModel.inst.Gold);
		// Stage 2's row (RoleStageConfig 10102) gives him its first skill, Awakened Strike, which opens there (SkillConfig 101003: 300 power):
		// the popup names it, and the power that it and the hero screen show counts its 300 (2110 without it) on stage 2's props.
		var popup = (RisesStageView)BaseView.showViewDic["RisesStageView"];
		Assert.True(TestGame.RunUntil(() => popup.life_nextLabel.text != "", 60));
		Assert.Equal("Awakened Strike", popup.m_skillTitleLabel.text);
		Assert.Equal("1970 2910 -> 2410 3010", popup.fight_currentLabel.text + " " + popup.life_currentLabel.text + " -> " + popup.fight_nextLabel.text + " " + popup.life_nextLabel.text);
		Assert.Equal(popup.fight_nextLabel.text, Label(Widget<HeroRoleInfo>(), "FightingLabel"));
		TestGame.Stop();
	}

	[Fact]
	public void With_no_equipment_to_wear_the_stage_button_only_says_so()
	{
		OpenHero("Arlen", Player("", "\"101\",5,1500"));
		TestGame.Click("HeroRoleView", "Btn");
		Assert.Contains("No equipment to wear or compose.", Tip());
		Assert.Null(Sent("/sgame/equipment/equipment_all"));
		Assert.Null(Sent("/sgame/hero/up_quality"));
		TestGame.Stop();
	}

	[Fact]
	public void The_stage_button_puts_on_the_stage_s_equipment_of_the_bag_in_one_go()
	{
		OpenHero("Arlen", Player("{\"3001\",1},{\"3002\",1}", "\"101\",5,1500")); // two of stage 0's six pieces (RoleStageConfig 10100)
		TestGame.Click("HeroRoleView", "Btn");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("101").equips[1] == "3002", 120));
		Assert.Equal("/sgame/equipment/equipment_all {herosid: 101, compound: 0}", Sent("/sgame/equipment/equipment_all"));
		Assert.Equal("3001", BagModel.inst.GetRoleDataBySid("101").equips[0]);
		Assert.True(string.IsNullOrEmpty(BagModel.inst.GetRoleDataBySid("101").equips[2]));
		Assert.Null(BagModel.inst.GetItemBySid("3001"));
		Assert.Null(BagModel.inst.GetItemBySid("3002"));
		TestGame.Stop();
	}

	/// <summary>The skill tab of Arlen (level 5): Strike at level 1, Burst at level 5 (SkillUpConfig: level 5 needs hero level 6); the shipped heroes' with none given.</summary>
	static HeroSkillItem[] OpenSkills(string points = "10", string bought = "0", string hero = "{\"101\",5,1500,0,0,0,[{\"101001\",1},{\"101002\",5}],0,[],[],[],[],0,[],[]}")
	{
		string replies = hero == null ? TestGame.Replies() : Player("", hero), file = Path.Combine(replies, "sgame/role/get_user.txt");
		File.WriteAllText(file, File.ReadAllText(file).Replace(" 10,             % 16", " " + points + ",             % 16"));
		TestGame.Reply(replies, "/sgame/storage/get_buy_skill_point", bought);
		OpenHero("Arlen", replies);
		return SkillTab("1010");
	}

	/// <summary>The shown hero's skill tab: its rows of RoleConfig's three skills (ids starting with prefix), once each takes clicks.</summary>
	static HeroSkillItem[] SkillTab(string prefix)
	{
		TestGame.RunUntil(() => false, 30); // the tabs answer 0.4 s after the screen opens
		TestGame.Click("HeroRoleView", "BtnSkill");
		HeroSkillItem[] rows = null;
		Assert.True(TestGame.RunUntil(() => (rows = BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<HeroSkillItem>().Where(r => r.name.StartsWith(prefix)).ToArray()).Length == 3
			&& rows.All(r => r.transform.Find("BtnUp").GetComponent<FUIButton>().OnClickCallback != null), 120));
		return rows;
	}

	/// <summary>The hero screen's tabs whose selected mark is shown.</summary>
	static string[] TabsLit() => BaseView.showViewDic["HeroRoleView"].transform.Find("Content/Back/RoleInfoBottom/Tabs").Cast<Transform>()
		.Where(t => t.Find("Sprite").gameObject.activeSelf).Select(t => t.name).ToArray();

	/// <summary>Stage 0's six pieces (RoleStageConfig x00: 3001-3006), for the bag.</summary>
	internal const string StagePieces = "{\"3001\",1},{\"3002\",1},{\"3003\",1},{\"3004\",1},{\"3005\",1},{\"3006\",1}";

	/// <summary>On the hero screen of a hero gained in play (built from its RoleConfig row), with <see cref="StagePieces"/> in the bag: its skill tab lists
	/// its skills by name, the awakening one locked as on a held hero's tab, and Strike rises for 100 gold; the stage button wears the pieces, and
	/// pressed again and confirmed raises the stage once for its 2000 gold.</summary>
	internal static void RaisesSkillAndStage(string sid, string prefix)
	{
		var rows = SkillTab(prefix);
		Assert.Equal(new[] { "Strike", "Burst", "Awakened Strike" }, rows.Select(r => Label(r, "Name")));
		Assert.Equal(new[] { false, false, true }, rows.Select(r => r.transform.Find("Lock").gameObject.activeSelf));
		long gold = UserInfoModel.inst.Gold;
		UICamera.Click(rows[0].transform.Find("BtnUp").gameObject);
		Assert.Equal("Lv.2", Label(rows[0], "Lv"));
		Assert.Equal(gold - 100, UserInfoModel.inst.Gold);
		TestGame.RunUntil(() => false, 30); // the tabs answer 0.4 s after the level-up's refresh
		TestGame.Click("HeroRoleView", "BtnAdvanced");
		TestGame.Click("HeroRoleView", "Btn");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid(sid).equips[5] == "3006", 120));
		gold = UserInfoModel.inst.Gold; // as hero/skills_up's reply, sent on leaving the tab, gives it
		TestGame.Click("HeroRoleView", "Btn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		TestGame.Click("MessageBoxView", "Btn2");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RisesStageView"), 300));
		Assert.Equal(1, BagModel.inst.GetRoleDataBySid(sid).Stage);
		// Stage 1's row (RoleStageConfig x01) gives no skill: the popup names none of those the hero holds.
		var popup = (RisesStageView)BaseView.showViewDic["RisesStageView"];
		Assert.True(TestGame.RunUntil(() => popup.life_nextLabel.text != "", 60));
		Assert.Equal("", popup.m_skillTitleLabel.text);
		Assert.Equal(gold - 2000, UserInfoModel.inst.Gold);
		Assert.Single(TestGame.Server.Requests, q => q.StartsWith("/sgame/hero/up_quality "));
	}

	[Fact]
	public void A_skill_levels_up_for_gold_and_a_point_and_is_sent_on_leaving()
	{
		// The shipped Arlen (exp 1000: level 5) holds his three skills at level 1; his awakening skill, opened at stage 2, is listed locked.
		var rows = OpenSkills(hero: null);
		Assert.Equal(new[] { "BtnSkill" }, TabsLit()); // the shown tab alone is marked
		// The VIP tips of skill points show only while their help button is held (the level 0 row of VipConfig).
		Transform vip = Widget<HeroSkillView>().transform.Find("GoldContent/VipTips");
		Assert.False(vip.gameObject.activeInHierarchy);
		UICamera.Press(vip.parent.Find("HelpBtn").gameObject, true);
		Assert.True(vip.gameObject.activeInHierarchy);
		Assert.Equal("More skill points at VIP 0", Label(vip, "TitleLab"));
		UICamera.Press(vip.parent.Find("HelpBtn").gameObject, false);
		Assert.False(vip.gameObject.activeInHierarchy);
		var awakened = rows.Single(r => r.name == "101003");
		Assert.True(awakened.transform.Find("Lock").gameObject.activeSelf);
		// Its row names the stage whose row (RoleStageConfig 10102, stage 2: Green) gives it first, and a tap shows that.
		Assert.Equal("[666666]Unlocks at [2B7E0E]Green[-].[-]", Label(awakened, "LockInfo"));
		UICamera.Click(awakened.gameObject);
		Assert.Equal("Unlocks at [2B7E0E]Green[-].", Tip());
		var strike = rows.Single(r => r.name == "101001");
		Assert.Equal("Strike", Label(strike, "Name"));
		Assert.Equal("100", Label(strike, "GoldLabel"));
		int power = BagModel.inst.GetRoleDataBySid("101").Fighting;
		UICamera.Click(strike.transform.Find("BtnUp").gameObject);
		Assert.Equal("Lv.2", Label(strike, "Lv"));
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("101").Fighting == power + 10, 30)); // SkillUpConfig 101001: 10 a level
		Assert.Equal(9900, UserInfoModel.inst.Gold);
		Assert.Equal(9, UserInfoModel.inst.SkillPoint);
		// Another tab and back: the awakening row reads its own level's text still, not Strike's.
		TestGame.RunUntil(() => false, 30); // the tabs answer 0.4 s after the level-up's refresh
		TestGame.Click("HeroRoleView", "BtnAdvanced");
		Assert.True(TestGame.RunUntil(() => TabsLit().SequenceEqual(new[] { "BtnAdvanced" }), 60));
		awakened = SkillTab("1010").Single(r => r.name == "101003");
		Assert.Equal("[666666]Unlocks at [2B7E0E]Green[-].[-]", Label(awakened, "LockInfo"));
		UICamera.Click(awakened.gameObject);
		Assert.Equal("Unlocks at [2B7E0E]Green[-].", Tip());
		TestGame.Click("HeroRoleView", "BackBtn");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/hero/skills_up") != null, 120));
		Assert.Equal("/sgame/hero/skills_up {sid: \"101\", skills: \"101001,common,1\"}", Sent("/sgame/hero/skills_up"));
		TestGame.Stop();
	}

	[Fact]
	public void A_skill_at_its_heros_level_cannot_rise()
	{
		var burst = OpenSkills().Single(r => r.name == "101002");
		UICamera.Click(burst.transform.Find("BtnUp").gameObject);
		Assert.Contains("Raise the hero's level first.", Tip());
		Assert.Equal("Lv.5", Label(burst, "Lv"));
		Assert.Equal(10000, UserInfoModel.inst.Gold);
		TestGame.Click("HeroRoleView", "BackBtn");
		TestGame.RunUntil(() => false, 30);
		Assert.Null(Sent("/sgame/hero/skills_up"));
		TestGame.Stop();
	}

	/// <summary>Presses Strike's level-up with no skill point left (VipConfig 0: 5 buys a day, 10 points for 50 diamonds).</summary>
	static void UpWithoutPoints(string bought)
	{
		var strike = OpenSkills("0", bought).Single(r => r.name == "101001");
		UICamera.Click(strike.transform.Find("BtnUp").gameObject);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView"), 120));
		Assert.Equal("/sgame/storage/get_buy_skill_point {}", Sent("/sgame/storage/get_buy_skill_point"));
	}

	[Fact]
	public void Out_of_skill_points_ten_are_bought_for_diamonds()
	{
		UpWithoutPoints("0");
		Assert.Equal("You get 10 skill points.", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_tip.text);
		TestGame.Click("MessageBoxView", "Btn2");
		Assert.Contains("Got 10 skill points.", Tip());
		Assert.Equal("/sgame/storage/buy_skill_point {}", Sent("/sgame/storage/buy_skill_point"));
		Assert.Equal(10, UserInfoModel.inst.SkillPoint);
		Assert.Equal(450, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	[Fact]
	public void With_the_days_skill_point_buys_used_none_is_offered()
	{
		UpWithoutPoints("5");
		Assert.Equal("No skill point buys left today. A higher VIP level buys more.", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Null(Sent("/sgame/storage/buy_skill_point"));
		Assert.Equal(0, UserInfoModel.inst.SkillPoint);
		TestGame.Stop();
	}

	[Fact]
	public void Advance_composes_what_the_stage_needs_and_rises_in_one_go()
	{
		OpenHero("Arlen", Player("{\"3001\",1},{\"2001\",40}", "\"101\",5,1500"));
		TestGame.Click("HeroRoleView", "advancedBtn");
		TestGame.Click("AdvanceView", "Advance");
		Assert.Empty(TestGame.ShownOf(Widget<AdvanceAutoView>("AdvanceView"), "CommonItem")); // its cost square's template
		SocialTests.AtRest("AdvanceView", "AutoAdvance"); // the panel's template: a copy shown
		TestGame.Click("AdvanceView", "OnClick");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/hero/up_quality_all") != null, 120));
		Assert.Equal("/sgame/hero/up_quality_all {sid: \"101\"}", Sent("/sgame/hero/up_quality_all"));
		Widget<AdvanceSuccess>("AdvanceView");
		Assert.Equal(8000, UserInfoModel.inst.Gold);
		Assert.Equal(15, BagModel.inst.GetItemBySid("2001").count);
		TestGame.Click("AdvanceView", "Confirm");
		// The success popup's confirm redraws the advance screen (its stage marks a second time) and closes.
		Assert.True(TestGame.RunUntil(() => BaseView.getView<AdvanceView>().GetComponentInChildren<AdvanceSuccess>() == null, 60));
		TestGame.Stop();
	}

	[Fact]
	public void Advance_without_the_materials_says_so_and_sends_nothing()
	{
		OpenHero("Arlen", Player("{\"2001\",4}", "\"101\",5,1500"));
		TestGame.Click("HeroRoleView", "advancedBtn");
		TestGame.Click("AdvanceView", "Advance");
		Assert.Contains("Not enough materials for the next stage.", Tip());
		SocialTests.AtRest("AdvanceView", "Content/point/ScrollView/1/CommonItem", "Content/point/ScrollView/1/ItemSlot", "AutoAdvance", "AutoSweep"); // a stage row's cost square's and count's, the advance and sweep panels' templates: the code shows their copies
		Assert.Null(Sent("/sgame/hero/up_quality_all"));
		TestGame.Click("AdvanceView", "Help"); // the rules: AdvanceConfig's rows
		Assert.True(TestGame.Reads("Sweep shows the stages that drop the missing materials and sweeps them for you."));
		SocialTests.AtRest("AdvanceView", "CommonRuleWidget"); // their template: the press showed a copy
		TestGame.Stop();
	}

	static void OpenHallOfFame()
	{
		OpenHero("Dalia", Player("", "\"101\",5,1500", "\"104\",5,1500"));
		TestGame.Click("HeroRoleView", "HOF");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("HOFView") && EquipmentTests.Label("HOFView", "Content/Show/roles/1/name") == "Orion", 120));
	}

	[Fact]
	public void Hall_of_fame_opened_from_the_city_lists_its_first_heros_best_players_and_pages_to_the_next_hero()
	{
		string replies = TestGame.Replies(), rank = Path.Combine(replies, "sgame/cross_hero_rank/get_rank.txt"); // Orion holds a 2-star Flame Card
		File.WriteAllText(rank, File.ReadAllText(rank).Replace("\"30\",0,[]}", "\"30\",0,{0,[{1,\"3001\",\"c1\",0,2}]}}"));
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.Click("MainUIView", "secend");
		TestGame.Click("MainUIView", "HOF");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("HOFView") && EquipmentTests.Label("HOFView", "Content/Show/roles/1/name") == "Orion", 120));
		Assert.Equal("/sgame/cross_hero_rank/get_rank {type: 0, hero_sid: 1000}", Sent("/sgame/cross_hero_rank/get_rank"));
		var hof = BaseView.showViewDic["HOFView"]; // opened with the details closed
		Assert.False(hof.transform.Find("Content/RoleDetails").gameObject.activeSelf);
		Assert.Empty(TestGame.ShownOf(hof, "Content/Bottom/item", "Card", "Content/RoleDetails/attribute/prop")); // the players' row, the card page's and the details' stat line's templates
		Assert.Equal(2, HOFModel.inst.roleName.Count);
		Assert.Equal("Polaris.Aster", EquipmentTests.Label("HOFView", "Content/roleName/Label")); // the reply's hero, as asked
		TestGame.Click("HOFView", "right");
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("HOFView", "Content/roleName/Label") == "Orion.Arlen", 120));
		Assert.EndsWith("hero_sid: 101}", Sent("/sgame/cross_hero_rank/get_rank"));
		PressIn(hof, "Content/Show/roles/1/Btn"); // the best player's hero (stage 2: no stage pluses), closed and opened again, then his card
		Assert.True(hof.transform.Find("Content/RoleDetails").gameObject.activeSelf);
		Assert.DoesNotContain(hof.transform.Find("Content/RoleDetails/icon/StagePlus").Cast<Transform>(), m => m.gameObject.activeSelf);
		Assert.Equal(3, hof.transform.Find("Content/RoleDetails/power/stars").Cast<Transform>().Count(s => s.gameObject.activeSelf)); // his 3 stars from the first press
		UICamera.Click(hof.transform.Find("Content/RoleDetails/mask").gameObject);
		Assert.False(hof.transform.Find("Content/RoleDetails").gameObject.activeSelf);
		PressIn(hof, "Content/Show/roles/1/Btn");
		Assert.True(hof.transform.Find("Content/RoleDetails").gameObject.activeSelf);
		PressIn(hof, "Content/RoleDetails/Btn");
		HOFCardView cards = null;
		Assert.True(TestGame.RunUntil(() => (cards = hof.GetComponentInChildren<HOFCardView>())?.UI_FightValue.text == "320", 60)); // 200 + ATK 40 x 2 + HP 200 x 0.2
		Assert.Equal(2, cards.UI_Cards.Find("0/Enabled/Stars").childCount);
		PressIn(cards.UI_PropDetail);
		Assert.Equal("\n+ 40\n+ 200", cards.UI_PropValues.text);
		PressIn(cards.UI_Close);
		Assert.True(TestGame.RunUntil(() => hof.GetComponentInChildren<HOFCardView>() == null, 60));
		TestGame.Click("HOFView", "helpBtn"); // the rules: HOFConfig's rows
		Assert.True(TestGame.Reads("The hall of fame ranks the players by the power of each hero."));
		Assert.Empty(TestGame.ShownOf(hof, "help", "Card")); // the rules' and the card page's templates (copies showed them)
		TestGame.Stop();
	}

	[Fact]
	public void Equipment_cards_wait_for_the_first_card_slots_hero_level()
	{
		OpenHero("Arlen", Player("", "\"101\",5,1500"));
		TestGame.Click("HeroRoleView", "RoleEquipCard");
		Assert.Contains("The hero's level is too low for equipment cards.", Tip());
		Assert.False(TestGame.Shown("RoleEquipCardView"));
		TestGame.Stop();
	}

	[Fact]
	public void A_hero_without_talent_tiers_gets_no_talent_screen()
	{
		OpenHero("Brisa", Player("", "\"102\",5,1500"));
		TestGame.Click("HeroRoleView", "talentBtn");
		Assert.Contains("This hero has no talents.", Tip());
		Assert.False(TestGame.Shown("RoleTalentView"));
		Assert.True(TestGame.Shown("HeroRoleView"));
		TestGame.Stop();
	}

	[Fact]
	public void A_hero_without_a_guardian_keeps_its_tab()
	{
		OpenHero("Brisa", Player("", "\"102\",5,1500"));
		TestGame.RunUntil(() => false, 30); // the tabs answer 0.4 s after the screen opens
		TestGame.Click("HeroRoleView", "BtnGuard");
		Assert.Contains("This hero has no guardian.", Tip());
		Assert.Equal(HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0, HeroRoleModel.inst.MHeroRoleIndex);
		TestGame.Stop();
	}

	/// <summary>The level rebirth row (ReBornConfig 5: hero level 10, one stone, 80% of the EXP back) of a hero's breakthrough screen, pressed.</summary>
	static Transform PressLevelRebirth(string goods, string name, params string[] heroes)
	{
		OpenHero(name, Level11(Player(goods, heroes)));
		TestGame.Click("HeroRoleView", "RebornBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ReBornView"), 120));
		var row = BaseView.showViewDic["ReBornView"].transform.Find("Content/reBornRoot/0");
		Assert.True(TestGame.RunUntil(() => Label(row, "name") == "Level rebirth", 60));
		Assert.Equal("Cost: 1", Label(row, "cost"));
		UICamera.Click(row.gameObject);
		return row;
	}

	/// <summary>A level 11 player (exp 5500; the arena opens at 10, so the second login step carries the arena reply).</summary>
	static string Level11(string replies) => PvpTests.Player(5500, replies);

	/// <summary>Level rebirth of a level-10 Corvin (5300 EXP; Arlen is level 10 too) confirmed on its preview, whose perfect rebirth's
	/// 530 diamonds (the 1060 EXP kept back x 0.5) are capped at ReBornMaxConfig 5's 500 for his aptitude 12.</summary>
	static void RebirthCorvin(string goods)
	{
		ReBornPreView preview = null;
		Assert.DoesNotContain("ReBornMaxConfig", TestGame.Logged(() =>
		{
			PressLevelRebirth(goods, "Corvin", "\"101\",10,5000", "\"103\",10,5300");
			preview = Widget<ReBornPreView>("ReBornView");
		}));
		Assert.Equal(goods == "" ? "Rebirth Stone: [E63831]1[-] (you have 0)" : "Rebirth Stone: 1 (you have 1)",
			preview.transform.Find("Content/needResource/notPerfectLabel").GetComponent<UILabel>().text);
		Assert.Equal("Diamonds: 500", preview.transform.Find("Content/needResource/PerfectLabel").GetComponent<UILabel>().text);
		PressIn(preview, "Content/sureBtn");
		// The confirmation lists the level rebirth's one stone (needRebornStone), not the perfect rebirth's two.
		Func<string> costs = () => string.Join(",", BaseView.showViewDic["MessageBoxReBornView"].transform.Find("Content/Scroll View/Grid").Cast<Transform>()
			.Where(item => item.gameObject.activeSelf).Select(item => item.Find("Num").GetComponent<UILabel>().text));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxReBornView") && costs() != "", 60));
		Assert.Equal("X1", costs());
		TestGame.Click("MessageBoxReBornView", "Btn2");
	}

	[Fact]
	public void Level_rebirth_takes_a_stone_and_gives_back_the_heros_exp()
	{
		RebirthCorvin("{\"3201\",1}");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("103").Exp == 0, 120));
		Assert.Equal("/sgame/reborn/hero_reborn {sid: \"103\", reborn: \"level\", type: 1}", Sent("/sgame/reborn/hero_reborn"));
		Assert.Equal(5000, BagModel.inst.GetRoleDataBySid("101").Exp);
		Assert.Contains("Rebirth done.", Tip());
		Assert.Equal(new[] { "3602:8", "3601:2" }, ReBornModel.inst.mRecoveryItemList.Select(a => a.mItemData.sid + ":" + a.mCount));
		Assert.Null(BagModel.inst.GetItemBySid("3201"));
		FUIButton ok = null;
		Assert.True(TestGame.RunUntil(() => (ok = BaseView.showViewDic["ReBornView"].GetComponentsInChildren<CommonGetAwardView>(true).FirstOrDefault()?.transform.Find("Content/ok").GetComponent<FUIButton>())?.OnClickCallback != null, 120));
		Assert.True(ok.gameObject.activeInHierarchy);
		SocialTests.AtRest("ReBornView", "CommonGetAwardView"); // the award popup's template: only its copy shown
		UICamera.Click(ok.gameObject);
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("3602")?.count == 8, 60));
		Assert.Equal(2, BagModel.inst.GetItemBySid("3601").count);
		TestGame.Stop();
	}

	[Fact]
	public void Level_rebirth_without_a_stone_sends_nothing()
	{
		RebirthCorvin("");
		Assert.Contains("Not enough rebirth stones.", Tip());
		Assert.Null(Sent("/sgame/reborn/hero_reborn"));
		Assert.Equal(5300, BagModel.inst.GetRoleDataBySid("103").Exp);
		TestGame.Click("ReBornView", "helpBtn"); // the rules: RebornRulesConfig's rows
		Assert.True(TestGame.Reads("A level rebirth costs one Rebirth Stone and gives back 80% of the EXP."));
		Assert.True(TestGame.Reads("A perfect rebirth costs two Rebirth Stones and diamonds and gives back all of it: the diamonds are half the EXP kept back, at most 500 to 1500 by the hero's aptitude.")); // ReBornConfig 5's perfectRebornStone
		SocialTests.AtRest("ReBornView", "RebornRulesView", "ReBornPreView", "CommonItem", "CommonGetAwardView"); // the rules', the preview's, its award square's and the award popup's templates (copies show them)
		Assert.Empty(TestGame.ShownOf(Widget<RebornRulesView>("ReBornView"), "Content/ruleItem")); // the rules' line template
		TestGame.Stop();
	}

	[Fact]
	public void Level_rebirth_waits_for_its_hero_level()
	{
		var row = PressLevelRebirth("{\"3201\",1}", "Arlen", "\"101\",5,1500");
		Assert.Contains("Level rebirth needs hero level 10.", Tip());
		Assert.Null(Sent("/sgame/reborn/hero_reborn"));
		TestGame.Stop();
	}

	[Fact]
	public void The_microcosm_tab_shows_the_heros_nebula_and_the_players_stardust()
	{
		string replies = Player("", "\"101\",5,1500"), file = Path.Combine(replies, "sgame/role/get_user.txt");
		File.WriteAllText(file, File.ReadAllText(file).Replace(" 0,0,0,100,100,100, % 9-14", " 0,350,0,100,100,100, % 9-14"));
		OpenHero("Arlen", replies);
		TestGame.RunUntil(() => false, 30); // the tabs answer 0.4 s after the screen opens
		TestGame.Click("HeroRoleView", "BtnUniverse");
		var nebula = Widget<MicrocosmView>();
		Assert.True(TestGame.RunUntil(() => Label(nebula.transform.Find("Content/stardust/LabelCount"), "Label") == "350", 120));
		Assert.Equal("Orion.Arlen", Label(nebula, "heroName"));
		UICamera.Click(nebula.transform.Find("Content/stardust/LabelCount/AddBtn").gameObject);
		Widget<GetStardustView>();
		TestGame.Stop();
	}

	/// <summary>The details panel's HP and ATK rows of the hero, as his sums give them, by the prop each label is named after.</summary>
	internal static System.Collections.Generic.Dictionary<string, string> DetailRows(string sid) => new[] { ("MaxHp", "HP"), ("Attack", "ATK") }
		.ToDictionary(p => p.Item1, p => "[5F330D]" + p.Item2 + "：" + BagModel.inst.GetRoleDataBySid(sid).GetRealyValueByPropName(p.Item1) + "[-]");

	/// <summary>Whether the details panel shows the hero's <see cref="DetailRows"/>, each on the label named after its prop.</summary>
	internal static bool ListsDetails(RoleInfoDetail detail, string sid) => DetailRows(sid).All(p => detail.GetComponentsInChildren<UILabel>().Any(l => l.name == p.Key && l.text == p.Value));

	[Fact]
	public void The_handbooks_story_tab_pages_the_stories_of_the_region_pressed()
	{
		TestGame.StartAsReturningPlayer();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.Click("MainUIView", "secend");
		TestGame.Click("MainUIView", "HandBook");
		TestGame.Click("HandBookView", "storyButton");
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("HandBookView", "Content/storyPanel/storyProgress") == "1/2", 60)); // four stories, two a page
		TestGame.Click("HandBookView", "saviorStory");
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("HandBookView", "Content/storyPanel/storyProgress") == "1/1", 60)); // the underworld's one
		TestGame.Click("HandBookView", "clothButton"); // the garb tab: its "all" tab and the count of garbs made
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("HandBookView", "Content/clothPanel/clothOwnCount") == "All garbs: " + ClothModel.Inst.GetAllFinishedStole().Count
			&& EquipmentTests.Label("HandBookView", "Content/clothPanel/tabs/Scroll/Grid/0/Label") == "All", 60));
		Assert.Equal(HandBookModel.s_instance.GetTheTypeStoleConfigs(0).Count, BaseView.showViewDic["HandBookView"].GetComponentsInChildren<ClothItem>().Length); // each garb shown on the first visit
		Assert.False(BaseView.showViewDic["HandBookView"].transform.Find("Template").gameObject.activeSelf); // the tabs' and garbs' templates
		SocialTests.AtRest("HandBookView", "CommonItem"); // the hero skills' square's template (its copies are shown)
		// a garb pressed: its page reads the garb's description, a line each
		TestGame.Press(BaseView.showViewDic["HandBookView"].GetComponentsInChildren<ClothItem>().First(c => Label(c, "clothName") == "Arlen Garb").m_clothItem);
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("HandBookView", "Content/clothPanel/showClothInfoPanel/infoArea/showClothInfoClothBaseInfo") == "The garb forged for Arlen.\nEach piece made adds its stats to Arlen.", 60));
		// The compose tab: each recipe's card and the cards it takes, with the cards held (Flame 3, Frost 1); left on it, the handbook reopens on it
		for (int open = 0; open < 2; open++)
		{
			if (open == 0) TestGame.Click("HandBookView", "Compose"); else { TestGame.Click("HandBookView", "Return"); TestGame.Click("MainUIView", "secend"); TestGame.Click("MainUIView", "HandBook"); }
			HandBookComposeView compose = null;
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("HandBookView") && (compose = BaseView.showViewDic["HandBookView"].GetComponentInChildren<HandBookComposeView>()) != null && compose.UI_PageLabel.text == "1/1", 120));
			Assert.Equal(new[] { "3003:", "3001:3/1", "3002:1/1" }, compose.UI_Root.GetComponentsInChildren<RoleEquipCard.ComposeCardItemView>().Select(c => c.DB.id + ":" + c.UI_Num.text));
			Assert.Equal(Lang.get("HandBookView_compose"), EquipmentTests.Label("HandBookView", "Content/backGround/TittleLabel"));
		}
		TestGame.Stop();
	}

	[Fact]
	public void The_details_panel_lists_the_shown_heros_values_through_the_arrows_and_a_star_raise_and_opens_his_handbook_page()
	{
		OpenHero("Arlen", Player("{\"3101\",12}", "\"101\",5,1500", "\"102\",3,700"));
		TestGame.Click("HeroRoleView", "BtnXq");
		var detail = Widget<RoleInfoDetail>();
		// The details list the shown hero's HP and ATK (RoleConfig's showProp) as his sums give them, filled again by the arrows
		Func<string, string[]> rows = sid => DetailRows(sid).Values.ToArray();
		Func<string[]> shown = () => detail.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
		foreach (var (arrow, sid, other) in new[] { ("", "101", "102"), ("RBtn", "102", "101"), ("LBtn", "101", "102") })
		{
			if (arrow != "") TestGame.Click("HeroRoleView", arrow);
			Assert.True(TestGame.RunUntil(() => HeroRoleModel.inst.mRoleData.Sid == sid && ListsDetails(detail, sid) && !rows(other).Any(shown().Contains), 60), string.Join(" ", shown()));
		}
		string[] before = rows("101"); // and by a star raise (10 of his 12 shards)
		TestGame.Click("HeroRoleView", "SxBtn");
		var raise = Widget<HeroUpStarView>().transform.Find("Content/Btn").GetComponent<FUIButton>();
		Assert.True(TestGame.RunUntil(() => raise.OnClickCallback != null, 60));
		UICamera.Click(raise.gameObject);
		TestGame.Click("MessageBoxIconView", "Btn2");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("101").Star == 1 && ListsDetails(detail, "101"), 120), string.Join(" ", shown()));
		Assert.NotEqual(before, rows("101"));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RisesStarView") && TestGame.Find<Transform>("RisesStarView", "Tips").gameObject.activeSelf, 600)); // the reveal is over: a tap on it closes it
		TestGame.Click("RisesStarView", "BackGround");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUIButton>("HeroRoleView", "RBtn").gameObject.activeSelf)); // gone, it gives the hero screen its arrows back
		TestGame.Click("HeroRoleView", "BtnTj");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("HandBookView") && HandBookModel.s_instance.m_allRoleConfigList.Count == 7, 300));
		Assert.Equal(eHandBookType.Hero, HandBookModel.s_instance.CurrentType);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["HandBookView"].transform.Find("Content/heroPanel").gameObject.activeSelf
			&& BaseView.showViewDic["HandBookView"].GetComponentsInChildren<UILabel>(true).Any(l => l.text == "Fights better beside Brisa."), 30));
		Assert.Equal("All heroes: 2", BaseView.showViewDic["HandBookView"].transform.Find("Content/heroPanel/heroOwnCount").GetComponent<UILabel>().text); // Arlen and Brisa
		Assert.Equal("Orion.Arlen", BaseView.showViewDic["HandBookView"].transform.Find("Content/heroPanel/showHeroInfoPanel/Info/Name").GetComponent<UILabel>().text);
		// The story tab: all stories, two a page (StoryConfig 1-4)
		TestGame.Click("HandBookView", "storyButton");
		Transform story = BaseView.showViewDic["HandBookView"].transform.Find("Content/storyPanel");
		Assert.True(TestGame.RunUntil(() => story.gameObject.activeSelf && Label(story.Find("pages/leftPage"), "storyTittle") == "The gate of the sanctuary", 60));
		Assert.Equal("Arlen reaches the sanctuary's gate and finds it unguarded.", Label(story.Find("pages/leftPage"), "descriptionText"));
		Assert.Equal("Whirlwind", Label(story.Find("pages/rightPage"), "storyTittle"));
		Assert.Equal("1/2", Label(story, "storyProgress"));
		// Its equipment-card tab lists the cards RoleEquipCardShow 1 names, by quality.
		UICamera.Click(BaseView.showViewDic["HandBookView"].transform.Find("Content/fuctionButtons/RoleEquipCard").gameObject);
		HandBookRoleEquipCardView cards = null;
		Assert.True(TestGame.RunUntil(() => (cards = BaseView.showViewDic["HandBookView"].GetComponentInChildren<HandBookRoleEquipCardView>()) != null
			&& cards.transform.Find("Root").childCount == 3, 120));
		Assert.Equal(new[] { "Flame Card", "Frost Card", "Storm Card" }, cards.transform.Find("Root").Cast<Transform>().Select(c => Label(c, "Name")));
		Assert.Equal(Lang.get("HandBookView_roleEquipCard"), EquipmentTests.Label("HandBookView", "Content/backGround/TittleLabel")); // its own title, not the story tab's
		// Back to the city, the handbook's list: Eldric's, Fenna's and Aster's pages show their bond lines (RoleJiBanConfig) as Arlen's does
		TestGame.Click("HandBookView", "Return");
		TestGame.Click("HeroRoleView", "BackBtn");
		TestGame.Click("HeroBgView", "BtnBack");
		TestGame.Click("MainUIView", "secend");
		TestGame.Click("MainUIView", "HandBook");
		TestGame.Click("HandBookView", "heroButton"); // it opens on the tab last shown
		Transform page = BaseView.showViewDic["HandBookView"].transform.Find("Content/heroPanel/showHeroInfoPanel");
		foreach (var (name, with) in new[] { ("Eldric", "Aster"), ("Fenna", "Aster"), ("Aster", "Fenna and Eldric") })
		{
			HandBookHeroItem tile = null;
			Assert.True(TestGame.RunUntil(() => (tile = page.parent.GetComponentsInChildren<HandBookHeroItem>().FirstOrDefault(t => t.m_heroName.text == name)) != null && TestGame.InputOn(), 300), name);
			UICamera.Click(tile.gameObject);
			Assert.True(TestGame.RunUntil(() => page.gameObject.activeSelf && Label(page.Find("Info"), "Name").EndsWith("." + name), 60), name);
			Assert.Equal(new[] { "Fights better beside " + with + ".", "Collect them together.", "Their bond grows in battle." },
				new[] { "desc1", "desc2", "desc3" }.Select(d => Label(page.Find("roleInfo/infos/collect"), d)));
			TestGame.Click("HandBookView", "showHeroInfoClose");
		}
		TestGame.Stop();
	}

	/// <summary>Presses a button under a widget once its Start has given it its action and input is on.</summary>
	static void PressIn(Component root, string path = null)
	{
		var b = (path == null ? root.transform : root.transform.Find(path)).GetComponent<FUIButton>();
		Assert.True(TestGame.RunUntil(() => b.OnClickCallback != null && TestGame.InputOn(), 60), "no " + path);
		UICamera.Click(b.gameObject);
	}

	/// <summary>Arlen's skin screen (RoleConfig 101: skins 10101, worn, and 10102 for 5 shards and 3000 gold), the second skin picked and its unlock pressed.</summary>
	static RoleSkinActiveWidget UnlockCrimsonArlen(string goods)
	{
		OpenHero("Arlen", Player(goods, "\"101\",5,1500"));
		TestGame.Click("HeroRoleView", "Skin");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RoleSkinView") && BaseView.showViewDic["RoleSkinView"].GetComponentsInChildren<RoleSkinMessageWidget>().Length == 2, 300));
		Assert.False(BaseView.showViewDic["RoleSkinView"].transform.Find("heroItem").gameObject.activeSelf); // the hero head's template, beside its copy
		var crimson = BaseView.showViewDic["RoleSkinView"].GetComponentsInChildren<RoleSkinMessageWidget>().Single(w => w.name == "1");
		Assert.Equal("Crimson Arlen", crimson.transform.Find("name/Label").GetComponent<UILabel>().text);
		PressIn(crimson, "bg/bg2");
		Assert.Equal("Crimson armour forged for the front line.", BaseView.showViewDic["RoleSkinView"].transform.Find("Content/Introduce/Text").GetComponent<UILabel>().text);
		TestGame.Click("RoleSkinView", "CommitBtn");
		var unlock = Widget<RoleSkinActiveWidget>("RoleSkinView");
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["RoleSkinView"], "active")); // the unlock dialog's template, beside its copy
		Assert.Equal("Unlock the skin Crimson Arlen?", Label(unlock, "Label"));
		PressIn(unlock, "commitBtn");
		return unlock;
	}

	[Fact]
	public void A_skin_is_unlocked_for_shards_and_gold_and_worn()
	{
		UnlockCrimsonArlen("{\"3101\",7}");
		Assert.True(TestGame.RunUntil(() => RoleSkinModel.inst.GetSkinWithSid("101").currentSkinSid == "10102", 120));
		Assert.Equal("/sgame/hero/hero_skin {type: 1, sid: 101, skin_sid: 10102}", Sent("/sgame/hero/hero_skin"));
		Assert.Equal(2, BagModel.inst.GetItemBySid("3101").count);
		Assert.Equal(7000, UserInfoModel.inst.Gold);
		Assert.Equal("Worn", Label(TestGame.Find<FUIButton>("RoleSkinView", "CommitBtn"), "Label"));
		TestGame.Stop();
	}

	[Fact]
	public void An_owned_skin_is_worn_again_from_the_skin_screen()
	{
		// Arlen owns both skins and wears the crimson one (hero field 14: {skin, worn}).
		OpenHero("Arlen", Player("", "{\"101\",5,1500,0,0,0,[],0,[],[],[],[],0,[],[{\"10101\",0},{\"10102\",1}]}"));
		TestGame.Click("HeroRoleView", "Skin");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RoleSkinView") && BaseView.showViewDic["RoleSkinView"].GetComponentsInChildren<RoleSkinMessageWidget>().Length == 2, 300));
		Assert.False(BaseView.showViewDic["RoleSkinView"].transform.Find("heroItem").gameObject.activeSelf); // the hero head's template, beside its copy
		PressIn(BaseView.showViewDic["RoleSkinView"].GetComponentsInChildren<RoleSkinMessageWidget>().Single(w => w.name == "0"), "bg/bg2");
		Assert.Equal("Wear", Label(TestGame.Find<FUIButton>("RoleSkinView", "CommitBtn"), "Label"));
		TestGame.Click("RoleSkinView", "CommitBtn");
		Assert.True(TestGame.RunUntil(() => RoleSkinModel.inst.GetSkinWithSid("101").currentSkinSid == "10101", 120));
		Assert.Equal("/sgame/hero/hero_skin {type: 2, sid: 101, skin_sid: 10101}", Sent("/sgame/hero/hero_skin"));
		Assert.Equal("Worn", Label(TestGame.Find<FUIButton>("RoleSkinView", "CommitBtn"), "Label"));
		TestGame.Stop();
	}

	[Fact]
	public void Without_the_shards_a_skin_stays_locked()
	{
		UnlockCrimsonArlen("{\"3101\",4}");
		Assert.Contains("Not enough to pay for it.", Tip());
		Assert.Null(Sent("/sgame/hero/hero_skin"));
		Assert.Equal("10101", RoleSkinModel.inst.GetSkinWithSid("101").currentSkinSid);
		Assert.Equal(4, BagModel.inst.GetItemBySid("3101").count);
		TestGame.Stop();
	}

	/// <summary>A hero's guardian tab, from the hero screen.</summary>
	static HeroGuardSkillWidget OpenGuardian(string hero, string replies)
	{
		OpenHero(hero, replies);
		TestGame.RunUntil(() => false, 30); // the tabs answer 0.4 s after the screen opens
		TestGame.Click("HeroRoleView", "BtnGuard");
		return Widget<HeroGuardSkillWidget>();
	}

	/// <summary>Arlen's guardian tab (HeroGuardSkillConfig 101: hero level 5, 5 shards and 2000 gold to unlock), its unlock pressed.</summary>
	static void UnlockArlensGuardian(string goods)
	{
		var guard = OpenGuardian("Arlen", Player(goods, "\"101\",5,1500"));
		Assert.Equal("Guardian of Arlen", guard.transform.Find("Content/leftTittle/pic").GetComponent<UILabel>().text);
		Assert.Equal("[B3B3B3]Not unlocked[-]", guard.transform.Find("Content/skillDescRoot/skillRoot/lv").GetComponent<UILabel>().text);
		PressIn(guard, "Content/skillConsumeRoot/upBtn");
	}

	[Fact]
	public void Arlens_guardian_is_unlocked_for_shards_and_gold()
	{
		UnlockArlensGuardian("{\"3101\",7}");
		Assert.True(TestGame.RunUntil(() => HeroGuardModel.Inst.HeroGuardSkillDic["101"].isActived, 120));
		Assert.Equal("/sgame/altar_guard_port/up_altar_guard_quality {heroid: 101}", Sent("/sgame/altar_guard_port/up_altar_guard_quality"));
		Assert.Equal(1, HeroGuardModel.Inst.HeroGuardSkillDic["101"].stage);
		Assert.Equal("[ffffff]Lv.0[-]", Widget<HeroGuardSkillWidget>().transform.Find("Content/skillDescRoot/skillRoot/lv").GetComponent<UILabel>().text);
		Assert.Equal(2, BagModel.inst.GetItemBySid("3101").count);
		Assert.Equal(8000, UserInfoModel.inst.Gold);
		TestGame.Stop();
	}

	[Fact]
	public void Without_the_shards_a_guardian_stays_locked()
	{
		UnlockArlensGuardian("{\"3101\",4}");
		Assert.Contains("Not enough to pay for it.", Tip());
		var guard = Widget<HeroGuardSkillWidget>(); // the bonus rows' and the charm lines' templates, beside their copies
		Assert.False(guard.transform.Find("Content/levelUpProp/propItem").gameObject.activeSelf);
		Assert.False(guard.GetComponentInChildren<HeroGuardArtifice>().transform.Find("Content/descItem").gameObject.activeSelf);
		SocialTests.AtRest("HeroRoleView", "Item"); // the cost square's template (its copies are shown)
		Assert.Null(Sent("/sgame/altar_guard_port/up_altar_guard_quality"));
		Assert.False(HeroGuardModel.Inst.HeroGuardSkillDic["101"].isActived);
		TestGame.Stop();
	}

	/// <summary>Corvin's guardian tab, his guardian unlocked at stage 1 with this exp (hero field 16: {Exp, Stage, Charms}; HeroGuardSkillConfig 103:
	/// Lv.2 is stage 1's cap, each level costs Garb Thread, of 50 exp (ItemConfig 2001); HeroGuardSkillExpConfig: 100 exp for Lv.1, 300 for Lv.2).</summary>
	static HeroGuardSkillWidget OpenCorvinsGuardian(string goods, int exp)
	{
		var guard = OpenGuardian("Corvin", Player(goods, "{\"103\",5,1500,0,0,0,[],0,[],[],[],[],0,[],[],[],{" + exp + ",1,[]}}"));
		Assert.Equal("Guardian of Corvin", guard.transform.Find("Content/leftTittle/pic").GetComponent<UILabel>().text);
		return guard;
	}

	[Fact]
	public void Corvins_guardian_levels_up_on_garb_thread()
	{
		var guard = OpenCorvinsGuardian("{\"2001\",3}", 0);
		Assert.Equal("Quick level up", GuildTests.Label(guard, "Content/skillConsumeRoot/upBtn/Label").text);
		PressIn(guard, "Content/skillConsumeRoot/upBtn");
		// Three threads give 150 exp: Lv.1, 50 of the 200 toward Lv.2.
		Assert.True(TestGame.RunUntil(() => HeroGuardModel.Inst.HeroGuardSkillDic["103"].lv == 1, 120));
		Assert.Equal("/sgame/altar_guard_port/add_altar_guard_exp {heroid: 103, goods: \"2001,3\"}", Sent("/sgame/altar_guard_port/add_altar_guard_exp"));
		Assert.Equal(150, HeroGuardModel.Inst.HeroGuardSkillDic["103"].exp);
		Assert.Equal("[ffffff]Lv.1[-]", GuildTests.Label(guard, "Content/skillDescRoot/skillRoot/lv").text);
		Assert.Equal(new[] { "50/200" }, guard.transform.Find("Content/skillConsumeRoot/progress").GetComponentsInChildren<UILabel>(true)
			.Select(l => l.text).Where(t => t != "")); // its exp alone, no label of the bar's own
		Assert.Null(BagModel.inst.GetItemBySid("2001"));
		TestGame.Stop();
	}

	[Fact]
	public void Garb_thread_held_till_the_stack_runs_out_is_fed_once()
	{
		var guard = OpenCorvinsGuardian("{\"2001\",3}", 0);
		Transform grid = guard.transform.Find("Content/skillConsumeRoot/consumePanel/grid");
		FUIButton thread = null;
		Assert.True(TestGame.RunUntil(() => (thread = grid.GetComponentsInChildren<FUIButton>().FirstOrDefault(b => b.onPressCallBack != null)) != null, 120));
		UICamera.Press(thread.gameObject, true); // held: a thread a frame after 0.5 s; the last one sends the three
		Assert.True(TestGame.RunUntil(() => Label(grid, "num") == "0", 120));
		UICamera.Press(thread.gameObject, false);
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("2001") == null, 120));
		TestGame.RunUntil(() => false, 30);
		Assert.Equal(new[] { "/sgame/altar_guard_port/add_altar_guard_exp {heroid: 103, goods: \"2001,3\"}" },
			TestGame.Server.Requests.Where(q => q.StartsWith("/sgame/altar_guard_port/add_altar_guard_exp")));
		Assert.Equal(150, HeroGuardModel.Inst.HeroGuardSkillDic["103"].exp);
		TestGame.Stop();
	}

	[Fact]
	public void At_its_stages_cap_a_guardian_needs_the_shards_to_rise()
	{
		// 300 exp: Lv.2, stage 1's cap; stage 2 takes 20 shards (StageUpConsume), the thread is not spent past the cap.
		var guard = OpenCorvinsGuardian("{\"2001\",3},{\"3103\",19}", 300);
		Assert.Equal("Stage up", GuildTests.Label(guard, "Content/skillConsumeRoot/upBtn/Label").text);
		PressIn(guard, "Content/skillConsumeRoot/upBtn");
		Assert.Contains("Not enough to pay for it.", Tip());
		Assert.Null(Sent("/sgame/altar_guard_port/up_altar_guard_quality"));
		Assert.Null(Sent("/sgame/altar_guard_port/add_altar_guard_exp"));
		Assert.Equal(1, HeroGuardModel.Inst.HeroGuardSkillDic["103"].stage);
		Assert.Equal(3, BagModel.inst.GetItemBySid("2001").count);
		Assert.Equal(19, BagModel.inst.GetItemBySid("3103").count);
		TestGame.Stop();
	}

	[Fact]
	public void The_guardians_rules_list_a_row_a_stage_and_its_fourth_charm_slot_tells_the_stage_it_opens_at()
	{
		var guard = OpenCorvinsGuardian("", 0);
		PressIn(guard, "Content/helpBtn");
		Transform grid = Widget<GuardPropWidget>().transform.Find("Content/scroll/grid");
		Assert.Empty(TestGame.ShownOf(grid.parent.parent, "item").Concat(grid.Cast<Transform>().SelectMany(r => TestGame.ShownOf(r, "propItem")))); // the row's and its stat line's templates
		Assert.Equal(new[] { GameUtils.GetStageDescAddValueForGuard(1, "Stage: "), GameUtils.GetStageDescAddValueForGuard(2, "Stage: ") },
			grid.Cast<Transform>().Select(r => GuildTests.Label(r, "stage").text));
		PressIn(Widget<HeroGuardArtifice>(), "Content/artificeRoot/3");
		Assert.Contains("Unlocks at guardian stage", Tip());
		TestGame.Stop();
	}

	[Fact]
	public void A_charm_from_the_bag_is_worn_in_the_guardians_first_slot()
	{
		// Charms 17001 (slot 1) and 17002 (slot 2) for front-row heroes (HeroGuardArtificeConfig); slot 1 opens at stage 1.
		OpenCorvinsGuardian("{\"17001\",1},{\"17002\",1}", 0);
		var charms = Widget<HeroGuardArtifice>();
		PressIn(charms, "Content/artificeRoot/0");
		var detail = Widget<HeroGuardArtificeDetail>();
		FUIButton[] rows = null;
		Assert.True(TestGame.RunUntil(() => (rows = detail.transform.Find("Content/bottom/scrollRoot/scroll").GetComponentsInChildren<FUIButton>()).Length == 2, 60));
		PressIn(rows[0]);
		Assert.Equal("ATK +20 for the guardian's hero.", GuildTests.Label(detail, "Content/top/prop/desc").text);
		Assert.Equal("For slot 1", GuildTests.Label(detail, "Content/top/pos/desc").text);
		PressIn(detail, "Content/top/equipBtn");
		Assert.True(TestGame.RunUntil(() => HeroGuardModel.Inst.HeroGuardSkillDic["103"].artifice.ContainsKey(1), 120));
		Assert.Equal("/sgame/altar_guard_port/altar_guard_equipment {heroid: 103, index: 1, goodsid: 17001}", Sent("/sgame/altar_guard_port/altar_guard_equipment"));
		Assert.Equal("17001", HeroGuardModel.Inst.HeroGuardSkillDic["103"].artifice[1]);
		Assert.Null(BagModel.inst.GetItemBySid("17001"));
		Assert.Equal("Remove", GuildTests.Label(detail, "Content/top/equipBtn/Label").text);
		Assert.Equal("ATK +20 for the guardian's hero.", charms.transform.Find("Content/artificeScroll/grid").GetChild(0).GetChild(0).GetComponent<UILabel>().text);
		TestGame.Stop();
	}

	/// <summary>Arlen at 2 stars (RoleConfig aptitude 12; QualificationsUpConfig 101: 5 shards and 1000 gold a raise), his aptitude panel opened;
	/// by default he is the only hero, and neither nebula nor realm is lit.</summary>
	internal static QualificationsUpWidget OpenAptitude(string goods, string nebulas = "", string realms = "", params string[] others)
	{
		OpenHero("Arlen", Player(goods, new[] { Arlen(nebulas, realms, 0) }.Concat(others).ToArray()));
		TestGame.Click("HeroRoleView", "upAptitudeBtn");
		var panel = Widget<QualificationsUpWidget>();
		Assert.True(TestGame.RunUntil(() => panel.transform.Find("Content/qualifications/now").GetComponent<UILabel>().text == "12", 60));
		Assert.Equal("13", panel.transform.Find("Content/qualifications/next").GetComponent<UILabel>().text);
		Assert.Equal("Challenges won: 0/2", panel.transform.Find("Content/conditions/progress").GetComponent<UILabel>().text);
		return panel;
	}

	/// <summary>Arlen's hero term at 2 stars with these nebulas and realms and this many aptitude steps.</summary>
	static string Arlen(string nebulas, string realms, int aptitude) =>
		"{\"101\",5,1500,2,0,0,[{\"101001\",1},{\"101002\",1}],0,[],[" + nebulas + "],[" + realms + "],[],0,[],[],{[]," + aptitude + "}}";

	/// <summary>The aptitude panel's raise and its preview's raise pressed; the server's hero list then holds Arlen one aptitude step up
	/// (his nebulas and realms as they were) beside <paramref name="others"/>.</summary>
	internal static RisesAptitudView RaiseAptitude(QualificationsUpWidget panel, string nebulas = "", string realms = "", params string[] others)
	{
		PressIn(panel, "Content/conditions/fightBtn");
		var preview = Widget<QualificationsUpRuleWidget>();
		TestGame.Reply(TestGame.Server.ReplyDir, "/sgame/hero/get_hero_info",
			"{hero,{" + string.Join(",", new[] { Arlen(nebulas, realms, 1) }.Concat(others.Select(h => "{" + h + Hero))) + "}}");
		PressIn(preview, "Content/upBtn");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("101").AddQualifications == 1, 120));
		return Widget<RisesAptitudView>();
	}

	[Fact]
	public void Arlens_aptitude_is_raised_with_shards_and_gold()
	{
		var panel = OpenAptitude("{\"3101\",7}");
		Assert.Equal("Raise", panel.transform.Find("Content/conditions/fightBtn/label").GetComponent<UILabel>().text);
		var rises = RaiseAptitude(panel);
		Assert.Equal("/sgame/hero_aptitude_port/up_aptitude {hero_sid: 101}", Sent("/sgame/hero_aptitude_port/up_aptitude"));
		Assert.Equal(2, BagModel.inst.GetItemBySid("3101").count);
		Assert.Equal(11000, UserInfoModel.inst.Gold);
		// Raised, his skill tab lists his skills (RoleConfig 101's skills row of aptitude step 1) and Strike rises.
		Assert.True(TestGame.RunUntil(() => rises.transform.Find("Content/Title/Tips").gameObject.activeSelf, 600));
		PressIn(rises, "Content/BackGround");
		var strike = SkillTab("1010").Single(r => r.name == "101001");
		UICamera.Click(strike.transform.Find("BtnUp").gameObject);
		Assert.Equal("Lv.2", Label(strike, "Lv"));
		TestGame.Click("HeroRoleView", "BackBtn");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/hero/skills_up") != null, 120));
		Assert.Equal("/sgame/hero/skills_up {sid: \"101\", skills: \"101001,common,1\"}", Sent("/sgame/hero/skills_up"));
		TestGame.Stop();
	}

	[Fact]
	public void Without_the_shards_the_aptitude_panel_offers_its_challenges_the_first_won_before_the_second()
	{
		var panel = OpenAptitude("{\"3101\",4}");
		Assert.False(panel.transform.Find("Content/propItem").gameObject.activeSelf); // the stat rows' template, beside their copies
		PressIn(panel, "Content/helpBtn"); // the rules: QualificationsUpRuleConfig's rows
		Assert.True(TestGame.Reads("Win each of the hero's aptitude challenges, fought by the hero alone, in order."));
		Assert.Equal("Challenge", panel.transform.Find("Content/conditions/fightBtn/label").GetComponent<UILabel>().text);
		PressIn(panel, "Content/conditions/fightBtn");
		var challenges = Widget<QualificationsUpChallengesWidget>();
		Assert.Null(Sent("/sgame/hero_aptitude_port/show_return_resource"));
		Assert.Equal(0, BagModel.inst.GetRoleDataBySid("101").AddQualifications);
		// QualificationsUpHeroConfig 101's first step: trials I (38101) and II (38102, after I).
		FUILabel Trial(string name) => challenges.GetComponentsInChildren<FUILabel>().First(l => l.name == "tittle" && l.text == name);
		Assert.True(TestGame.RunUntil(() => challenges.GetComponentsInChildren<FUILabel>().Count(l => l.name == "tittle" && l.text.StartsWith("Aptitude trial")) == 2, 60));
		PressIn(Trial("Aptitude trial II").transform.parent);
		Assert.Contains("Clear the previous challenge first.", Tip());
		Assert.Null(Sent("/sgame/hero_aptitude_port/fight"));
		PressIn(Trial("Aptitude trial I").transform.parent);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Equal("/sgame/hero_aptitude_port/fight {hero_sid: 101, fb_sid: 38101}", Sent("/sgame/hero_aptitude_port/fight"));
		Assert.Equal(new[] { "101" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid)); // Arlen alone
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("101").AddQualificationsProgress.ContainsKey("38101"), 120));
		Assert.Single(BagModel.inst.GetRoleDataBySid("101").AddQualificationsProgress);
		TestGame.Stop();
	}

	static string[] Picks(ChooseRoleView picker) => picker.GetComponentsInChildren<UILabel>().Where(l => l.name == "heroName").Select(l => l.text).ToArray();

	[Fact]
	public void The_hero_picker_of_the_hall_of_fame_filters_by_row_and_shows_the_picked_heros_rank()
	{
		OpenHallOfFame();
		TestGame.Click("HOFView", "roleDirectory");
		var picker = Widget<ChooseRoleView>("HOFView");
		Assert.True(TestGame.RunUntil(() => Picks(picker).Length == 5, 60));
		// Each filter filters on its first press, one row lit at a time (the back row pressed again lets the row filter go).
		foreach (var (filter, heroes) in new[] { ("forward", "Aster,Arlen,Corvin"), ("center", "Dalia"), ("forward", "Aster,Arlen,Corvin"), ("back", "Brisa,Eldric"), ("back", "Aster,Arlen,Brisa,Corvin,Dalia"),
			("nianli", "Brisa,Eldric"), ("wuli", "Aster,Arlen,Corvin,Dalia") })
		{
			PressIn(picker, "top/" + filter);
			Assert.True(TestGame.RunUntil(() => string.Join(",", Picks(picker)) == heroes, 60), filter);
		}
		UICamera.Click(picker.GetComponentsInChildren<UILabel>().First(l => l.text == "Corvin").transform.parent.parent.gameObject);
		Assert.True(TestGame.RunUntil(() => HOFModel.inst.sid == "103", 120));
		Assert.EndsWith("hero_sid: 103}", Sent("/sgame/cross_hero_rank/get_rank"));
		TestGame.Stop();
	}

	/// <summary>A hero's liking tab, its roses (ItemConfig 3401) counted.</summary>
	static HeroLikingGiftItem OpenLiking(string name, int roses, params string[] heroes)
	{
		OpenHero(name, Player("{\"3401\"," + roses + "}", heroes));
		TestGame.RunUntil(() => false, 30); // the tabs answer 0.4 s after the screen opens
		TestGame.Click("HeroRoleView", "BtnLiking");
		var rose = Widget<HeroLikingGiftItem>();
		Assert.True(TestGame.RunUntil(() => Label(rose, "Label") == roses + "", 60));
		return rose;
	}

	/// <summary>Dalia at 250 affinity, 50 below the top level (LikingExpConfig), with two roses.</summary>
	const string Dalia = "{\"104\",5,1500,0,0,250,[],0,[],[],[],[],0,[],[]}";

	/// <summary>The liking tab's level, the tab left and opened again.</summary>
	static string LikingLevel(bool reopen)
	{
		foreach (string tab in reopen ? new[] { "BtnAdvanced", "BtnLiking" } : new string[0])
		{
			TestGame.RunUntil(() => false, 30); // a tab answers 0.4 s after the last
			TestGame.Click("HeroRoleView", tab);
		}
		var liking = Widget<HeroLikingView>();
		Assert.True(TestGame.RunUntil(() => liking.GetComponent<UIPanel>().finalAlpha > 0, 60), "the liking tab stays hidden"); // drawn once filled
		return liking.transform.Find("Content/Liking/Lv").GetComponent<UILabel>().text;
	}

	/// <summary>The rows of the liking tab's stat tips, the level's (CurrentProp) or the next level's (NextProp).</summary>
	static string LikingStats(string grid) => string.Join("|", Widget<HeroLikingView>().transform.Find("Content/PropTips/" + grid + "/Grid").Cast<Transform>().Select(t => t.GetComponent<UILabel>().text));

	const string OnePercent = "[EFDF9E]HP: +[-][15F202]1%[-]|[EFDF9E]ATK: +[-][15F202]1%[-]";

	[Fact]
	public void Quick_use_brings_dalia_to_the_top_liking_level_and_is_sent_at_once()
	{
		var rose = OpenLiking("Dalia", 2, Dalia);
		UICamera.Press(rose.gameObject, true);
		var quick = Widget<HeroLikingQuickUpLevel>();
		UICamera.Press(rose.gameObject, false);
		PressIn(quick, "Bg/UpLevel/BtnMax");
		PressIn(quick, "Bg/BtnConfirm");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/storage/use") != null, 60)); // at once
		Assert.Equal("/sgame/storage/use {sid: 3401, num: 2, info: \"104,3401,2\"}", Sent("/sgame/storage/use"));
		Assert.True(TestGame.RunUntil(() => quick == null, 60)); // closed
		Assert.Equal("Lv.3", LikingLevel(false));
		Assert.Equal("Lv.3", LikingLevel(true));
		PressIn(Widget<HeroLikingView>(), "Content/Group/BtnName"); // the affinity groups: their row's and its hero head's templates
		Assert.Empty(TestGame.ShownOf(Widget<HeroLikingGroupView>(), "item", "item/HeadTemp"));
		TestGame.Stop();
	}

	[Fact]
	public void A_rose_tapped_brings_dalia_to_the_top_liking_level()
	{
		var rose = OpenLiking("Dalia", 2, Dalia, "\"101\",5,1500");
		Assert.Equal("Lv.2", LikingLevel(false)); // the stat tips list her level's HP and ATK 1% and the 1% more of level 3 (LikingExpConfig)
		UICamera.Press(Widget<HeroLikingView>().transform.Find("Content/BtnProp").gameObject, true);
		Assert.Equal((OnePercent, OnePercent), (LikingStats("CurrentProp"), LikingStats("NextProp")));
		UICamera.Press(Widget<HeroLikingView>().transform.Find("Content/BtnProp").gameObject, false);
		PressIn(rose);
		Assert.Equal("Lv.3", LikingLevel(false));
		Assert.Equal(1f, Widget<HeroLikingView>().transform.Find("Content/Liking/Exp").GetComponent<UIProgressBar>().value); // a full bar at the top
		Assert.Equal("Lv.3", LikingLevel(true));
		TestGame.Click("HeroRoleView", "RBtn"); // Arlen, below the top: his top icon's tip opens and names the level the tab tops at
		Assert.True(TestGame.RunUntil(() => LikingLevel(false) == "Lv.1", 120));
		var liking = Widget<HeroLikingView>();
		UICamera.Press(liking.transform.Find("Content/Top/Icon").gameObject, true);
		Assert.True(liking.transform.Find("Content/Top/Tips").gameObject.activeSelf);
		Assert.Equal("Next stage at liking level 3", Label(liking.transform.Find("Content/Top/Tips"), "Next"));
		TestGame.Stop();
	}

	[Fact]
	public void A_rose_raises_arlens_affinity_and_is_sent_on_leaving()
	{
		var rose = OpenLiking("Arlen", 3, "\"101\",5,1500");
		// The stat tips show only while their button is held; the value tips only while theirs is.
		Assert.Equal("Lv.1", LikingLevel(false));
		Transform liking = Widget<HeroLikingView>().transform;
		Assert.False(liking.Find("Content/PropTips").gameObject.activeInHierarchy);
		Assert.False(liking.Find("Content/ValueDescTips").gameObject.activeInHierarchy);
		UICamera.Press(liking.Find("Content/BtnProp").gameObject, true);
		Assert.True(liking.Find("Content/PropTips").gameObject.activeInHierarchy);
		Assert.Equal(("", OnePercent), (LikingStats("CurrentProp"), LikingStats("NextProp"))); // level 1 adds none, level 2 HP and ATK 1% (LikingExpConfig)
		UICamera.Press(liking.Find("Content/BtnProp").gameObject, false);
		Transform value = liking.Find("Content/ValueDescTips"); // held on the group bonus's help: LikingDescConfig's first row, a line each
		UICamera.Press(liking.Find("Content/UpperHand/Num/HelpBtn").gameObject, true);
		Assert.True(value.gameObject.activeInHierarchy);
		LikingDescConfig desc = (LikingDescConfig)Config.getConfig("LikingDescConfig").Values.First();
		Assert.Equal(string.Concat(desc.desc.Select(d => d + "\r\n")), Label(value, "ValueLab"));
		UICamera.Press(liking.Find("Content/UpperHand/Num/HelpBtn").gameObject, false);
		Assert.False(value.gameObject.activeInHierarchy);
		// His group's row lists all its heroes (LikingRoleConfig's group 1), Fenna and Aster too
		Assert.Equal(new[] { "101", "102", "103", "104", "105", "106", "1000" }, Widget<HeroLikingView>().transform.Find("Content/Group/Scroll View/Grid").Cast<Transform>().Select(h => h.name));
		foreach (Transform hero in Widget<HeroLikingView>().transform.Find("Content/Group/Scroll View/Grid")) Assert.Same(hero.gameObject, TestGame.PointAt(hero)); // each under the pointer
		PressIn(rose);
		Assert.Equal(50, BagModel.inst.GetRoleDataBySid("101").LikingData.Exp);
		Assert.Equal(2, BagModel.inst.GetItemBySid("3401").count);
		TestGame.Click("HeroRoleView", "BackBtn");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/storage/use") != null, 120));
		Assert.Equal("/sgame/storage/use {sid: 3401, num: 1, info: \"101,3401,1\"}", Sent("/sgame/storage/use"));
		TestGame.Stop();
	}

	[Fact]
	public void A_hero_of_arlens_group_not_held_tapped_on_his_affinity_tab_opens_its_soul_stone()
	{
		OpenLiking("Arlen", 3, "\"101\",5,1500");
		TestGame.RunUntil(() => false, 30); // the group's row laid out
		EquipmentTests.PointerTap(Widget<HeroLikingView>().transform.Find("Content/Group/Scroll View/Grid/104"));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("CompositeAndEquipmentView"), 120));
		Assert.Equal("104", HeroRoleModel.inst.MRoleEquipInfo.roleConfig.Sid);
		TestGame.Stop();
	}

	[Fact]
	public void Arlens_affinity_level_adds_its_stats_to_his_power()
	{
		// His HP and ATK as his details panel shows them ("HP" -> the value, and his flat HP: the sum that percentages raise), the power his
		// hero screen shows and his liking tab's stat tips for his level ("HP" -> percent), at affinity level 1 (no affinity) and at level 3 (300)
		Func<string, (Dictionary<string, (long shown, float flat)>, long, Dictionary<string, double>)> stats = hero =>
		{
			OpenHero("Arlen", Player("", hero));
			long power = long.Parse(Label(Widget<HeroRoleInfo>(), "FightingLabel"));
			TestGame.RunUntil(() => false, 30); // the tabs answer 0.4 s after the screen opens
			TestGame.Click("HeroRoleView", "BtnLiking");
			LikingLevel(false);
			UICamera.Press(Widget<HeroLikingView>().transform.Find("Content/BtnProp").gameObject, true);
			var tips = Regex.Matches(LikingStats("CurrentProp"), @"\](\w+): \+\[-\]\[15F202\]([\d.]+)%").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => double.Parse(m.Groups[2].Value));
			UICamera.Press(Widget<HeroLikingView>().transform.Find("Content/BtnProp").gameObject, false);
			TestGame.Click("HeroRoleView", "BtnXq");
			var detail = Widget<RoleInfoDetail>();
			Assert.True(TestGame.RunUntil(() => ListsDetails(detail, "101"), 60));
			RoleData arlen = BagModel.inst.GetRoleDataBySid("101");
			var shown = detail.GetComponentsInChildren<UILabel>().Where(l => l.name == "MaxHp" || l.name == "Attack")
				.ToDictionary(l => Regex.Match(l.text, @"\](\w+)：").Groups[1].Value, l => (long.Parse(Regex.Match(l.text, @"：(\d+)\[").Groups[1].Value), arlen.GetFixPropVal(l.name, Def.ePropType.end)));
			TestGame.Stop();
			return (shown, power, tips);
		};
		var (values, power, none) = stats("\"101\",5,1500");
		var (values3, power3, tips3) = stats("{\"101\",5,1500,0,0,300,[],0,[],[],[],[],0,[],[]}");
		Assert.Empty(none);
		Assert.True(values3["HP"].shown > values["HP"].shown && values3["ATK"].shown > values["ATK"].shown && power3 > power, $"{values["HP"]},{values["ATK"]},{power} -> {values3["HP"]},{values3["ATK"]},{power3}");
		// Level 3's tips state all that it adds: each shown value rises by the tips' percentage of his flat value at level 1, and no more
		Assert.Equal(values.ToDictionary(v => v.Key, v => v.Value.shown + Utils.CeilAndFloorToLong(v.Value.flat * (tips3.TryGetValue(v.Key, out double p) ? p : 0) / 100)),
			values3.ToDictionary(v => v.Key, v => v.Value.shown));
	}

	[Fact]
	public void A_second_rose_raises_arlens_affinity_a_level_and_shows_the_level_up()
	{
		var rose = OpenLiking("Arlen", 3, "\"101\",5,1500");
		var effect = Widget<HeroLikingView>().transform.Find("Content/RoleEffect").gameObject;
		PressIn(rose);
		Assert.False(effect.activeSelf);
		PressIn(rose); // 100 points: level 2 (LikingExpConfig)
		Assert.Equal("2", BagModel.inst.GetRoleDataBySid("101").LikingData.BaseLikingExpConfig.lv);
		Assert.True(effect.activeSelf);
		Assert.True(TestGame.RunUntil(() => !effect.activeSelf, 60)); // shown for a second
		// Held down, the last rose opens the quick use: at most the one rose held (ItemConfig 3401: 50 affinity each), given with the two before.
		UICamera.Press(rose.gameObject, true);
		var quick = Widget<HeroLikingQuickUpLevel>();
		UICamera.Press(rose.gameObject, false);
		PressIn(quick, "Bg/UpLevel/BtnMax");
		Assert.Equal("1/1", Label(quick, "percent"));
		PressIn(quick, "Bg/BtnConfirm");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/storage/use") != null, 120));
		Assert.Equal("/sgame/storage/use {sid: 3401, num: 3, info: \"101,3401,3\"}", Sent("/sgame/storage/use"));
		Assert.Equal(150, BagModel.inst.GetRoleDataBySid("101").LikingData.Exp);
		Assert.Null(BagModel.inst.GetItemBySid("3401"));
		TestGame.Stop();
	}

	/// <summary>Arlen past tier 1's conditions (RoleTalentTierConfig 1011: hero level 5, stage 2, a made garb of quality 1, realm 1
	/// at stage 1), up to his talents (hero field 13).</summary>
	internal const string Talented = "{\"101\",5,1500,0,2,0,[],0,[],[],[{\"10101\",0,0,1}],{0,[{\"110101\",0,1,0}]},0,";

	/// <summary>Arlen's talent screen (points 10101 and 10102, 3 levels each, a level for 2 shards and 500 gold), its first point's panel opened.</summary>
	static TalentPointWidget OpenTalents(string goods)
	{
		OpenTalentScreen(Player(goods, Talented + "[],[]}"));
		PressIn(Widget<TalentPointItemWidget>("RoleTalentView"), null);
		return Widget<TalentPointWidget>("RoleTalentView");
	}

	static void OpenTalentScreen(string replies, Action atHero = null)
	{
		OpenHero("Arlen", replies);
		atHero?.Invoke();
		TestGame.Click("HeroRoleView", "talentBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("RoleTalentView")
			&& BaseView.showViewDic["RoleTalentView"].GetComponentsInChildren<UILabel>().Any(l => l.text == "Tier 1"), 300));
	}

	[Fact]
	public void A_talent_point_rises_for_shards_and_gold()
	{
		// Arlen at stage 1 wearing its set (RoleStageConfig 10101): the auto-advance screen ends at stage 2, the last row;
		// the stage button advances him to tier 1's stage 2 for 5000 gold; his hero screen reads stage 2's set bonuses (RoleEquipAddProp 10102)
		string set = string.Join(",", Enumerable.Range(1, 6).Select(i => "{\"301" + i + "\"," + i + "}"));
		string log = null;
		OpenTalentScreen(Player("{\"3101\",5}", Talented.Replace("0,2,0,[],0,[]", "0,1,0,[],0,[" + set + "]") + "[],[]}"), () => log = TestGame.Logged(() =>
		{
			TestGame.Click("HeroRoleView", "advancedBtn");
			TestGame.Click("AdvanceView", "Close");
			Assert.Equal(2, AdvanceModel.Inst.overStage);
			TestGame.Click("HeroRoleView", "Btn");
			TestGame.Click("MessageBoxView", "Btn2");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("RisesStageView") && TestGame.Find<Transform>("RisesStageView", "TIps").gameObject.activeSelf, 300));
			TestGame.Click("RisesStageView", "WindowBackground"); // the reveal is over: a tap on it closes it
			Assert.True(TestGame.RunUntil(() => TestGame.Find<FUIButton>("HeroRoleView", "RBtn").gameObject.activeSelf)); // gone, it gives the hero screen its arrows back
		}));
		Assert.Equal(2, BagModel.inst.GetRoleDataBySid("101").Stage);
		Assert.DoesNotContain("not find config", log);
		Assert.DoesNotContain("Exception", log);
		PressIn(Widget<TalentPointItemWidget>("RoleTalentView"), null);
		var point = Widget<TalentPointWidget>("RoleTalentView");
		SocialTests.AtRest("RoleTalentView", "Item"); // the cost square's template (its copies list the point's costs)
		PressIn(point, "BtnTables/UpgradeBtn");
		Assert.True(TestGame.RunUntil(() => RoleTalentModel.inst.GetTalentTierBy("101")[0].talentPointList[0].lv == 1, 120));
		Assert.Equal("/sgame/hero_talent_port/up_talent {herosid: 101, num: 1, talentsid: 10101}", Sent("/sgame/hero_talent_port/up_talent"));
		Assert.Equal(3, BagModel.inst.GetItemBySid("3101").count);
		Assert.Equal(4500, UserInfoModel.inst.Gold);
		SocialTests.AtRest("RoleTalentView", "less", "less/a"); // the downgrade's and its award popup's templates: its button shows copies
		PressIn(point, "BtnTables/downgradeBtn");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["RoleTalentView"].GetComponentInChildren<TalentDowngradeWidget>() != null, 60));
		SocialTests.AtRest("RoleTalentView", "less");
		PressIn(Widget<TalentDowngradeWidget>("RoleTalentView"), "Content/downgradeBtn"); // down to level 0: its award popup lists what it gives back
		CommonGetAwardView award = Widget<CommonGetAwardView>("RoleTalentView");
		Assert.Empty(TestGame.ShownOf(award, "HeroAnim")); // its hero showcase's template: no hero won
		TestGame.Stop();
		// Arlen one aptitude step up (hero field 15: {challenges won, steps}) with Sharp Edge at level 1, beside the other four heroes:
		// the login holds all five, his panel reads the point's ATK at his aptitude, and its level 2 adds that step to his ATK once.
		string[] heroes = { Talented + "{1,0,[{\"10101\",1}],[]},[],{[],1}}", "\"102\",5,1500", "\"103\",5,1500", "\"104\",5,1500", "\"105\",5,1500" };
		log = TestGame.Logged(() => OpenTalentScreen(Player("{\"3101\",5}", heroes)));
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(5, BagModel.inst.RoleDataList.Count);
		RoleData arlen = BagModel.inst.GetRoleDataBySid("101");
		Assert.Equal(1, arlen.AddQualifications);
		Assert.Equal(15, RoleTalentModel.inst.GetTalentAddFixProp(arlen, "Attack"));
		long figure = arlen.GetRealyValueByPropName("Attack");
		PressIn(Widget<TalentPointItemWidget>("RoleTalentView"), null);
		point = Widget<TalentPointWidget>("RoleTalentView");
		Assert.Equal("ATK+15", Label(point, "now"));
		Assert.Equal("ATK+30", Label(point, "next"));
		PressIn(point, "BtnTables/UpgradeBtn");
		Assert.True(TestGame.RunUntil(() => RoleTalentModel.inst.GetTalentTierBy("101")[0].talentPointList[0].lv == 2, 120));
		Assert.Equal("ATK+30", Label(point, "now"));
		Assert.Equal(30, RoleTalentModel.inst.GetTalentAddFixProp(arlen, "Attack"));
		Assert.Equal(figure + 15, arlen.GetRealyValueByPropName("Attack"));
		Assert.Equal(3, BagModel.inst.GetItemBySid("3101").count);
		TestGame.Stop();
	}

	[Fact]
	public void A_full_tiers_skill_is_activated_for_shards_and_gold()
	{
		// Tier 1's two points at their top level 3 (hero field 13: {tiers, current active, [{point, level}], [{tier, active}]});
		// its skill (TalentSkillConfig 90101) takes 5 shards and 5000 gold.
		OpenTalentScreen(Player("{\"3101\",6}", Talented + "{1,0,[{\"10101\",3},{\"10102\",3}],[]},[]}"));
		var style = Widget<TalentStyleWidget>("RoleTalentView");
		Assert.False(style.transform.Find("Content/Tips").gameObject.activeSelf); // the skill's tip waits for an activated skill held
		Transform skill = null;
		Assert.True(TestGame.RunUntil(() => (skill = style.transform.Find("Content/ShowRoot/0/skill")).childCount == 1, 120));
		PressIn(skill.GetChild(0));
		var active = Widget<TalentSkillActiveWidget>("RoleTalentView");
		Assert.Equal("Blade Dance", Label(active.transform.Find("UsualRoot"), "Name"));
		PressIn(active, "UsualRoot/UpgradeBtn");
		Assert.True(TestGame.RunUntil(() => RoleTalentModel.inst.GetTalentTierBy("101")[0].isActivieSkill, 120));
		Assert.Equal("/sgame/hero_talent_port/talent_skill_activate {herosid: 101, num: 1}", Sent("/sgame/hero_talent_port/talent_skill_activate"));
		Assert.Equal(1, BagModel.inst.GetItemBySid("3101").count);
		Assert.Equal(5000, UserInfoModel.inst.Gold);
		TestGame.Stop();
	}

	[Fact]
	public void A_locked_tier_shows_its_conditions_and_the_exit_goes_back_to_the_hero_screen()
	{
		// The shipped Arlen (exp 1000: level 5) meets tier 1's hero level 5 and star 0, not the rest.
		OpenTalentScreen(TestGame.Replies());
		var conditions = Widget<TalentConditionWidget>("RoleTalentView");
		var rows = conditions.transform.Find("ScrollRect/Offset").GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
		// Each condition reads its value: unmet in red, met (star 0) in green.
		Assert.Equal(new[] { "[1f8b09]Hero level 5[-]", "[9b1212]Hero stage [2B7E0E]Green[-][-]", "[1f8b09]Hero star 0[-]",
			"[9b1212]Garb White[-]", "[9b1212]Realm 1 White[-]" }, rows);
		Transform view = BaseView.showViewDic["RoleTalentView"].transform; // the templates beside their copies: the tier tab's, the panels', the rows'
		Assert.All(new[] { "Content/Prefabs/buttonPrefab", "Point", "Style", "Condition", "SkillActive", "Condition/descaPrefab" }, t => Assert.False(view.Find(t).gameObject.activeSelf, t));
		Assert.False(conditions.transform.Find("descaPrefab").gameObject.activeSelf);
		// The hero screen closed as the talents opened is kept in the history: the exit shows it again, its own exit the hero
		// bag it was opened from, and the bag's back the city.
		string log = TestGame.Logged(() =>
		{
			TestGame.Click("RoleTalentView", "exitBtn");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("HeroRoleView"), 120));
			TestGame.Click("HeroRoleView", "BackBtn");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("HeroBgView"), 120));
			TestGame.Click("HeroBgView", "BtnBack");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView"), 120));
		});
		Assert.DoesNotContain("Exception", log);
		TestGame.Stop();
	}

	[Fact]
	public void At_level_30_the_skill_war_raises_arlens_war_spirit_each_level_for_its_gold()
	{
		// FunOpenConfig 78 opens the skill war at level 30, for a hero at his top star (7: the length of RoleConfig's StarToStone);
		// Arlen's RoleConfig adamWar is AdamWarSkillConfig 1, level 0 to 1 for 1000 gold, 1 to 2 for 2000
		string replies = EquipmentTests.Veteran(), heroes = Path.Combine(replies, "sgame/hero/get_hero_info.txt");
		File.WriteAllText(heroes, File.ReadAllText(heroes).Replace("{\"101\",904,1000,0,", "{\"101\",904,1000,7,"));
		OpenHero("Arlen", replies);
		TestGame.Click("HeroRoleView", "AdamWarBtn");
		AdamWarWidgets row = Widget<AdamWarWidgets>();
		Assert.Equal("War Spirit", row.transform.Find("Name").GetComponent<UILabel>().text);
		long gold = UserInfoModel.inst.Gold;
		EquipmentTests.Tap<AdamWarWidgets>("HeroRoleView", "BtnUp");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("101").adamWarList[0].level == 1, 300));
		Assert.Equal("/sgame/hero/adam_war {sid: 101, adam_id: 1}", Sent("/sgame/hero/adam_war"));
		Assert.Equal(gold - 1000, UserInfoModel.inst.Gold);
		Assert.EndsWith("]2000[-]", row.transform.Find("needRoot/0").GetComponentInChildren<UILabel>().text); // level 1 to 2 (AdamWarExpConfig 2)
		EquipmentTests.Tap<AdamWarWidgets>("HeroRoleView", "BtnUp");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetRoleDataBySid("101").adamWarList[0].level == 2, 300));
		Assert.Equal(gold - 3000, UserInfoModel.inst.Gold);
		TestGame.Stop();
	}

	[Fact]
	public void The_skill_wars_where_to_get_row_pressed_leads_to_its_stage()
	{
		string replies = EquipmentTests.Veteran(), heroes = Path.Combine(replies, "sgame/hero/get_hero_info.txt");
		File.WriteAllText(heroes, File.ReadAllText(heroes).Replace("{\"101\",904,1000,0,", "{\"101\",904,1000,7,"));
		OpenHero("Arlen", replies);
		TestGame.Click("HeroRoleView", "AdamWarBtn");
		TestGame.Press(Widget<AdamWarView>().transform.Find("pathBtn").GetComponent<FUIButton>());
		Transform grid = Widget<AdamWarPathView>().transform.Find("Content/RoleStoneGetWay/Scroll View/ Grid");
		Assert.True(TestGame.RunUntil(() => grid.childCount == 1, 60)); // Arlen's shard: stage 1-1 (ItemConfig 3101 origin)
		Assert.False(grid.parent.parent.Find("GetWay").gameObject.activeSelf); // the rows' template, hidden
		Assert.Empty(TestGame.ShownOf(Widget<AdamWarPathView>(), "item")); // the shards' square's template
		string log = TestGame.Logged(() => TestGame.Press(grid.GetChild(0).GetComponentInChildren<FUIButton>()));
		Assert.DoesNotContain("Exception", log);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LevelView"), 600));
		TestGame.Stop();
	}

	[Fact]
	public void Without_the_shards_a_talent_point_says_so_and_stays()
	{
		var point = OpenTalents("{\"3101\",1}");
		var hint = point.transform.Find("BtnTables/UpgradeBtn/Hint").GetComponent<UILabel>();
		Assert.True(TestGame.RunUntil(() => hint.text == "Not enough materials.", 60));
		Assert.False(point.transform.Find("BtnTables/UpgradeBtn").GetComponent<FUIButton>().isEnabled);
		Assert.Null(Sent("/sgame/hero_talent_port/up_talent"));
		Assert.Equal(0, RoleTalentModel.inst.GetTalentTierBy("101")[0].talentPointList[0].lv);
		TestGame.Stop();
	}
}
