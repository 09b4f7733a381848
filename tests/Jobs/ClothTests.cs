using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The garb (cloth) jobs past its making: a part's strengthening, evolution and star, and the resonance.</summary>
public class ClothTests
{
	/// <summary>Arlen's made garb (star 0) with its six parts at the given exp, quality and star, the bag holding
	/// <paramref name="bag"/> besides (in <paramref name="replies"/> if given); the cloth tab opened from the hero bag.</summary>
	static ClothView Garb(int exp, int quality, int star, string bag = "", string replies = null)
	{
		replies = EquipmentTests.ArlenAt10("{0,[" + string.Join(",", Enumerable.Range(1, 6).Select(i => "{\"11010" + i + "\"," + exp + "," + quality + "," + star + "}")) + "]}", replies);
		string user = Path.Combine(replies, "sgame/role/get_user.txt");
		File.WriteAllText(user, File.ReadAllText(user).Replace("{2001,20}", "{2001,20}" + bag));
		return EquipmentTests.OpenCloth(replies);
	}

	/// <summary>Presses a part of the garb (slots 1-6 of the garb's picture).</summary>
	internal static void Part(ClothView cloth, int slot)
	{
		FUIButton b = null;
		Assert.True(TestGame.RunUntil(() => (b = cloth.GetComponentsInChildren<FUIButton>(true)
			.FirstOrDefault(x => x.name == "Equip" && x.transform.parent.name == slot.ToString() && x.OnClickCallback != null)) != null, 300));
		UICamera.Click(b.gameObject);
	}

	static StolePiece Piece(string sid) => ClothModel.Inst.GetRoleStoleData("101").GetStolePiece(sid);

	/// <summary>Arlen's (or another hero's) HP as his details panel reads it, and his power.</summary>
	internal static long[] Arlen(string sid = "101")
	{
		RoleData arlen = BagModel.inst.GetRoleDataBySid(sid);
		return new long[] { arlen.GetRealyValueByPropName("MaxHp"), arlen.Fighting };
	}

	/// <summary>Arlen's (or another hero's) HP has risen from <paramref name="before"/> by the <paramref name="hp"/> a garb screen states, and his power
	/// by his HP's share, HP times RoleDataFighting's weight of MaxHp, 0.2, rounded.</summary>
	internal static void Rose(long[] before, int hp, string sid = "101") => Assert.Equal(new[] { before[0] + hp, before[1] + (long)System.Math.Round((before[0] + hp) * 0.2) - (long)System.Math.Round(before[0] * 0.2) }, Arlen(sid));

	[Fact]
	public void A_garb_whose_challenge_stage_is_not_won_fights_it_instead_of_being_made()
	{
		// Arlen's garb unmade with its six pieces, its stage 35600 (StoleOpenConditionConfig) not won yet
		string replies = EquipmentTests.ArlenAt10("{-1,[" + string.Join(",", Enumerable.Range(1, 6).Select(i => "{\"11010" + i + "\",1,0,1}")) + "]}");
		TestGame.Reply(replies, "/sgame/cloth/get_make_cloth_task", "{\"$clothsid\",[{\"35600\",\"0\"}]}");
		EquipmentTests.OpenCloth(replies);
		Assert.True(TestGame.RunUntil(() => ClothModel.Inst.CurrentStoleCondition != null, 300));
		EquipmentTests.Tap<ClothZhiZuoView>("HeroRoleView", "Btn");
		ClothFightTipView tip = null;
		Assert.True(TestGame.RunUntil(() => (tip = BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<ClothFightTipView>().FirstOrDefault()) != null, 300));
		Assert.Equal("Arlen's Garb Challenge", GuildTests.Label(tip, "Content/Tittle/content").text);
		EquipmentTests.Tap<ClothFightTipView>("HeroRoleView", "Btn");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<ChooseRoleWigets>().Any(), 300));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["HeroRoleView"].GetComponentInChildren<ClothView>(), "ClothFightTipView", "ChooseRoleWigets")); // their templates: copies shown
		EquipmentTests.Tap<ChooseRoleWigets>("HeroRoleView", "attack");
		TestGame.Click("MessageBoxView", "Btn2"); // one hero of five: fight anyway
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView"), 900));
		Assert.Equal(new[] { "/sgame/cloth/fight {array: \"101\", clothsid: \"1101\", taskid: \"35600\"}" }, ActivityTests.Sent("/sgame/cloth/fight"));
		Assert.Empty(ActivityTests.Sent("/sgame/cloth/make_cloth"));
		TestGame.Stop();
	}

	[Fact]
	public void Strengthening_a_part_feeds_it_the_ores_of_the_bag_for_their_gold()
	{
		var cloth = Garb(0, 1, 0, ",{2201,3}");
		Part(cloth, 1);
		EquipmentTests.Tap<ClothStrengthView>("HeroRoleView", "StrengthBtn");
		Assert.True(TestGame.RunUntil(() => Piece("110101").currentLevel == 3, 300));
		Assert.Equal(new[] { "/sgame/cloth/intensify_cloth_part {clothsid: 1101, sid: 110101, propsid: \"2201,3\"}" }, ActivityTests.Sent("/sgame/cloth/intensify_cloth_part"));
		Assert.Equal(10000 - 300, UserInfoModel.inst.Gold);
		Assert.Null(BagModel.inst.GetItemBySid("2201"));
		Assert.Equal("lv.3/ lv.12", TestGame.Find<UILabel>("HeroRoleView", "Level").text);
		Assert.Equal("HP+260", TestGame.Find<UILabel>("HeroRoleView", "AddProperty3").text); // 100 and quality 1's 80 a level above the first
		TestGame.Stop();
	}

	[Fact]
	public void Strengthening_takes_only_the_ores_that_reach_the_part_s_level_cap()
	{
		Part(Garb(0, 1, 0, ",{2201,70}"), 1);
		EquipmentTests.Tap<ClothStrengthView>("HeroRoleView", "StrengthBtn");
		Assert.True(TestGame.RunUntil(() => Piece("110101").currentLevel == 12, 300)); // quality 1 stops at level 12 (6600 exp)
		Assert.Contains("propsid: \"2201,66\"", ActivityTests.Sent("/sgame/cloth/intensify_cloth_part").Single());
		Assert.Equal(4, BagModel.inst.GetItemBySid("2201").count);
		Assert.Equal(10000 - 6600, UserInfoModel.inst.Gold);
		TestGame.Stop();
	}

	[Fact]
	public void The_one_key_raise_feeds_the_part_the_ores_of_the_bag_and_shows_its_result()
	{
		// Parts as the game makes them, at quality 1 (white: ClothModel.OnSetClothPieceActiveComp); 45 of 48 ores of 100 exp reach level 10
		// (level 11 takes 5500 exp), short of quality 1's evolution at 12: the 3 left are neither fed nor paid for.
		Part(Garb(0, 1, 0, ",{2201,48}", EquipmentTests.Veteran()), 1);
		EquipmentTests.Tap<ClothStrengthView>("HeroRoleView", "OneKeyBtn");
		EquipmentTests.Tap<ClothAutoEvolutionView>("HeroRoleView", "oneKeyBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ClothUpSucessView"), 300));
		Assert.Equal(new[] { "/sgame/cloth/one_key_up_cloth_part {clothsid: 1101, sid: 110101, num: 1, propsid: \"2201,45,\"}" }, ActivityTests.Sent("/sgame/cloth/one_key_up_cloth_part"));
		Assert.Equal(10, Piece("110101").currentLevel);
		Assert.Equal(3, BagModel.inst.GetItemBySid("2201").count);
		Assert.Equal(10000 - 4500, UserInfoModel.inst.Gold);
		ClothUpSucessPropItem[] rows = null; // the result's rows: the quality, the level cap (quality 1's, StoleStrengthenConfig), then HP before and after,
		// the part's at level 1 and at level 10 (100 and 80 a level above 1)
		Assert.True(TestGame.RunUntil(() => (rows = BaseView.showViewDic["ClothUpSucessView"].GetComponentsInChildren<ClothUpSucessPropItem>(true)).Length >= 3, 60));
		Assert.Equal(new[] { "Label1=Quality：", "Label1V=[FFFFFF]White[-]", "Label2=[FFFFFF]White[-]", "Label1=Level cap：", "Label1V=Lv.12", "Label2=Lv.12", "Label1=HP:", "Label1V=+100", "Label2=+820" },
			rows.Take(3).SelectMany(r => r.GetComponentsInChildren<UILabel>(true)).Select(l => l.name + "=" + l.text));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["ClothUpSucessView"], "upstar", "upstar/propItem")); // the star-up result's templates (a star-up shows a copy)
		EquipmentTests.Tap<ClothUpStageSucessView>("ClothUpSucessView", "Btn"); // the result's rows shown one by one, then its button
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("ClothUpSucessView"), 300));
		TestGame.Stop();
	}

	[Fact]
	public void A_part_is_not_strengthened_without_ore()
	{
		Part(Garb(0, 1, 0), 1);
		EquipmentTests.Tap<ClothStrengthView>("HeroRoleView", "StrengthBtn");
		Assert.True(ActivityTests.Tip("No strengthening ore."));
		Assert.Empty(ActivityTests.Sent("/sgame/cloth/intensify_cloth_part"));
		Assert.Equal(1, Piece("110101").currentLevel);
		TestGame.Stop();
	}

	[Fact]
	public void A_part_at_its_quality_s_top_level_evolves_for_threads_and_gold()
	{
		var cloth = Garb(6600, 1, 0);
		Part(cloth, 1); // level 12, where quality 1 evolves
		long[] before = Arlen();
		ClothEvolutionView evo = null; // its needed part level against the part's, not Arlen's 10
		Assert.True(TestGame.RunUntil(() => (evo = cloth.GetComponentInChildren<ClothEvolutionView>()) != null));
		Assert.Equal("Part level [0ba007]12[-] (now 12)", GuildTests.Label(evo, "EvolutionRoot/CanEvolution/Level").text);
		EquipmentTests.Tap<ClothEvolutionView>("HeroRoleView", "EvolutionBtn");
		Assert.True(TestGame.RunUntil(() => Piece("110101").quality == 2, 300));
		Rose(before, 440); // the evolution tab's "HP+980 ... +440"
		Assert.Equal(new[] { "/sgame/cloth/up_cloth_part {clothsid: 1101, sid: 110101}" }, ActivityTests.Sent("/sgame/cloth/up_cloth_part"));
		Assert.Equal(10000 - 2000, UserInfoModel.inst.Gold);
		Assert.Equal(15, BagModel.inst.GetItemBySid("2001").count);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ClothUpSucessView"), 120));
		TestGame.Stop();
	}

	[Fact]
	public void A_part_does_not_evolve_below_its_hero_level()
	{
		Part(Garb(5000, 0, 0), 1); // level 10 of quality 0, whose evolution needs hero level 20
		Assert.Equal("Wearer level [eb4b4b]20[-] (now 10)", TestGame.Find<UILabel>("HeroRoleView", "DuiYin").text);
		EquipmentTests.Tap<ClothEvolutionView>("HeroRoleView", "EvolutionBtn");
		Assert.True(ActivityTests.Tip("The part cannot evolve yet."));
		Assert.Empty(ActivityTests.Sent("/sgame/cloth/up_cloth_part"));
		Assert.Equal(0, Piece("110101").quality);
		TestGame.Stop();
	}

	[Fact]
	public void An_evolution_short_of_gold_leaves_its_cost_alone_once_the_hero_screen_is_closed()
	{
		// 1000 gold of the evolution's 2000, and VIP 2, whose gold converter gives 10000 (5000, doubled by the reply's crit)
		var cloth = Garb(6600, 1, 0, replies: ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", " 10000,          % 4 money", " 1000,           % 4 money").Replace(" 0,              % 6", " 300,  % 6")));
		Part(cloth, 1);
		FUILabel cost = GuildTests.Label(cloth.GetComponentInChildren<ClothEvolutionView>(), "EvolutionRoot/CanEvolution/NeedMoney");
		EquipmentTests.Tap<ClothEvolutionView>("HeroRoleView", "EvolutionBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("CoinGetPathView"), 300));
		UICamera.Click(BaseView.showViewDic["CoinGetPathView"].transform.Find("Mask").gameObject);
		TestGame.Click("HeroRoleView", "BackBtn");
		TestGame.Click("HeroBgView", "BtnBack");
		EquipmentTests.PressAt("UserTitleView", "Content/Gold/LabelCount/AddBtn"); // gold got from the city, after the garb tab is gone
		EquipmentTests.PressAt("GoldPointingView", "Content/GP/Btn_left");
		TestGame.Click("MessageBoxView", "Btn2");
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.Gold == 11000, 300));
		TestGame.Click("GoldPointingView", "Close");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("GoldPointingView"), 60));
		Assert.Equal("[FF0033]2000[-]", cost.text); // the closed tab's label is not written
		TestGame.Stop();
	}

	[Fact]
	public void A_part_s_star_rises_for_threads_and_gold_from_the_star_tab()
	{
		var cloth = Garb(0, 0, 0);
		Assert.Empty(TestGame.ShownOf(cloth, "ClothStrengthAnUpView", "ClothSkillView", "ClothGongMingView", "ClothActiveView", "ClothUpStarSucView", "ClothFightTipView",
			"ClothShuXingView", "ChooseRoleWigets")); // the garb tab's panels' templates (a part's, the skills', the resonance's, a make's, a star's success, the challenge's, the stats', the picker's): the code shows their copies
		Part(cloth, 1);
		long[] before = Arlen();
		EquipmentTests.Tap<ClothStrengthAnUpView>("HeroRoleView", "starBtn");
		Assert.Empty(TestGame.ShownOf(cloth, "ClothStrengthAnUpView"));
		EquipmentTests.Tap<ClothPieceUpStarView>("HeroRoleView", "EvolutionBtn");
		Assert.True(TestGame.RunUntil(() => Piece("110101").star == 1, 300));
		Assert.Equal(new[] { "/sgame/cloth/up_cloth_part_star {clothsid: 1101, sid: 110101}" }, ActivityTests.Sent("/sgame/cloth/up_cloth_part_star"));
		Assert.Equal(10000 - 1500, UserInfoModel.inst.Gold);
		Assert.Equal(15, BagModel.inst.GetItemBySid("2001").count);
		Rose(before, 60); // the star tab's "HP+100 ... +60": 10% more, then 50
		TestGame.Stop();
	}

	[Fact]
	public void An_evolved_part_s_panel_turns_to_its_strengthening_at_the_new_level_cap()
	{
		var cloth = Garb(6600, 1, 0);
		Part(cloth, 1); // level 12, where quality 1 evolves
		EquipmentTests.Tap<ClothEvolutionView>("HeroRoleView", "EvolutionBtn");
		Assert.True(TestGame.RunUntil(() => Piece("110101").quality == 2, 300));
		Assert.Equal("lv.12/ lv.15", cloth.GetComponentInChildren<ClothStrengthView>()?.transform.Find("StolePieceInfo/Level").GetComponent<UILabel>().text); // quality 2 strengthens on to 15 (StoleEvolutionConfig 1101012), while the success screen stands
		TestGame.Stop();
	}

	[Fact]
	public void The_resonance_lists_its_tiers_with_the_one_the_made_garbs_reach_active()
	{
		var cloth = Garb(0, 0, 0);
		var icon = cloth.transform.Find("Content/LeftContent/ClothGongM/Icon").GetComponent<FUIButton>();
		Assert.True(TestGame.RunUntil(() => icon.OnClickCallback != null && icon.gameObject.activeInHierarchy));
		UICamera.Click(icon.gameObject);
		ClothGongMingView gm = null;
		Assert.True(TestGame.RunUntil(() => (gm = cloth.GetComponentInChildren<ClothGongMingView>()) != null && gm.GetComponentsInChildren<UILabel>().Any(l => l.name == "Info" && l.text.StartsWith("[")), 120));
		Assert.Equal("Resonance: Bronze Garb", gm.transform.Find("Content/Inner/Title2/Name").GetComponent<UILabel>().text);
		Assert.Equal("Garbs made: 1/3", gm.transform.Find("Content/Inner/Title2/Info").GetComponent<UILabel>().text);
		Assert.Equal(new[] { "Garbs made: 1 pcs", "[Active] One garb made: HP +100", "Garbs made: 3 pcs", "[Inactive] Three garbs made: HP +300" },
			gm.transform.Find("Content/Inner/ScrollContent/Scroll View/Grid").GetComponentsInChildren<UILabel>().Select(l => l.text));
		Assert.Equal(2, gm.transform.Find("Content/Inner/Scroll ViewHero/Grid2").childCount); // below the 5 owned heroes' row, the 2 heroes not held
		Assert.Empty(TestGame.ShownOf(cloth, "ClothGongMingView")); // its template: a copy shown
		TestGame.Stop();
	}

	[Fact]
	public void A_garb_whose_parts_all_reached_the_next_star_rises_a_star_for_gold()
	{
		var cloth = Garb(0, 0, 1, replies: ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", " 10000,          % 4 money", " 60000,          % 4 money")));
		ClothUpStarView star = null;
		int gold = 60000;
		// Star by star to 5, each for its StoleUpStarConfig row's gold, once; the hero's HP and power rise with its "All attributes" bonus
		foreach (int price in new[] { 5000, 8000, 11000, 14000, 17000 })
		{
			int next = ClothModel.Inst.GetRoleStoleData("101").CurrentStar + 1;
			Assert.True(TestGame.RunUntil(() => (star = cloth.GetComponentInChildren<ClothUpStarView>()) != null && star.transform.Find("IconContent/Num").GetComponent<FUILabel>().text == "[efdf9e]" + gold + "/" + price + "[-]"
				&& star.transform.Find("Btn/Label").GetComponent<UILabel>().text == "Raise Star" && !TestGame.NetMask() && TestGame.InputOn(), 300)); // once the stages' reply says none stands before
			Assert.False(cloth.transform.Find("Content/Title/IsMaxStar").gameObject.activeInHierarchy); // the top-star line only at 5
			long[] before = Arlen();
			UICamera.Click(star.transform.Find("Btn").gameObject);
			TestGame.Click("MessageBoxIconView", "Btn2");
			Assert.True(TestGame.RunUntil(() => ClothModel.Inst.GetRoleStoleData("101").CurrentStar == next, 300));
			Assert.Equal(gold -= price, UserInfoModel.inst.Gold);
			Assert.True(Arlen()[0] > before[0] && Arlen()[1] > before[1]);
			// The success screen names the star's skill (StoleSkillConfig 1101<star>) and its value, from the star's before.
			ClothUpStarSucView won = null;
			Assert.True(TestGame.RunUntil(() => (won = cloth.GetComponentsInChildren<ClothUpStarSucView>().LastOrDefault()) != null && won.transform.Find("DownContent/DownContentTemp").childCount == 2, 120));
			Transform line = won.transform.Find("DownContent/DownContentTemp").GetChild(1);
			Assert.Equal(new[] { "[5F330D]All attributes：[-]", "[CFBE99]" + 2 * (next - 1) + "%[-]", "[38c03e]" + 2 * next + "%[-]" },
				new[] { "currentLabel", "currentLabel/Label", "nextLabel" }.Select(p => line.Find(p).GetComponent<UILabel>().text));
		}
		Assert.Equal(Enumerable.Repeat("/sgame/cloth/up_cloth_star {clothsid: 1101}", 5), ActivityTests.Sent("/sgame/cloth/up_cloth_star"));
		// At 5 the tab states its top: the top-star line with star V's bonus, and no raise panel
		Assert.True(TestGame.RunUntil(() => cloth.GetComponentInChildren<ClothUpStarView>() == null, 120));
		Assert.True(cloth.transform.Find("Content/Title/IsMaxStar").gameObject.activeInHierarchy);
		Assert.Equal("All attributes +10%", cloth.transform.Find("Content/Title/Prop").GetComponent<UILabel>().text);
		// The garb's skills: a row a star, all five unlocked.
		var skill = cloth.transform.Find("Content/LeftContent/ClothSkill/Icon").GetComponent<FUIButton>();
		Assert.True(TestGame.RunUntil(() => skill.OnClickCallback != null && skill.gameObject.activeInHierarchy));
		UICamera.Click(skill.gameObject);
		ClothSkillView skills = null;
		Assert.True(TestGame.RunUntil(() => (skills = cloth.GetComponentInChildren<ClothSkillView>()) != null && skills.transform.Find("Content/Inner/ScrollContent/Scroll View/Grid").childCount == 5, 120));
		Transform[] rows = skills.transform.Find("Content/Inner/ScrollContent/Scroll View/Grid").Cast<Transform>().ToArray();
		Assert.All(rows, r => Assert.Equal("Unlocked", r.Find("Bj").GetComponent<UILabel>().text));
		Assert.Equal("All attributes+10%", rows[4].Find("Info").GetComponent<UILabel>().text);
		Assert.Empty(TestGame.ShownOf(cloth, "ClothUpStarSucView", "ClothSkillView")); // the success screen's and the skills' templates: copies shown
		TestGame.Press(cloth.GetComponentsInChildren<FUIButton>().First(b => b.name == "ClothTexture")); // the made garb's picture: its stats
		ClothShuXingView stats = null;
		Assert.True(TestGame.RunUntil(() => (stats = cloth.GetComponentInChildren<ClothShuXingView>()) != null, 120));
		Assert.Empty(TestGame.ShownOf(stats, "Content/Inner/SX/LabelItem", "Content/Inner/XJ/CurrentStar/StarTemp").Concat(TestGame.ShownOf(cloth, "ClothShuXingView"))); // its stat line's and star's templates and its own
		TestGame.Stop();
	}

	[Fact]
	public void A_garb_star_short_of_gold_opens_the_golds_get_way()
	{
		var cloth = Garb(0, 0, 1, replies: ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", " 10000,          % 4 money", " 1000,           % 4 money")));
		ClothUpStarView star = null;
		Assert.True(TestGame.RunUntil(() => (star = cloth.GetComponentInChildren<ClothUpStarView>()) != null && star.transform.Find("Btn/Label").GetComponent<UILabel>().text == "Raise Star"
			&& !TestGame.NetMask() && TestGame.InputOn(), 300));
		UICamera.Click(star.transform.Find("Btn").gameObject);
		// The cost (StoleUpStarConfig 11010: 3,1,5000) is gold: gold's sources open with the gold held, as for the garb's other gold costs.
		Assert.True(ActivityTests.Tip("Not enough gold."));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("CoinGetPathView"), 300));
		Assert.Equal("Owned: 1000", EquipmentTests.Label("CoinGetPathView", "Content/Title/Have"));
		Assert.False(TestGame.Shown("CompositeAndEquipmentView"));
		Assert.Empty(ActivityTests.Sent("/sgame/cloth/up_cloth_star"));
		TestGame.Stop();
	}

	/// <summary>The part of slot 1 at star 1 and its lower-star screen's button pressed (star 1 down: 20 diamonds).</summary>
	static void LowerPartStar(string replies = null)
	{
		Part(Garb(0, 0, 1, replies: replies), 1);
		EquipmentTests.Tap<ClothStrengthAnUpView>("HeroRoleView", "starBtn");
		EquipmentTests.Tap<ClothPieceUpStarView>("HeroRoleView", "downBtn");
		EquipmentTests.Tap<ClothPieceDownStarView>("HeroRoleView", "OkBtn");
	}

	/// <summary>The "Cancel|Recharge" box shown: Recharge opens the recharge screen; once that is closed, <paramref name="again"/> shows the box
	/// again, and Cancel closes it and opens no recharge screen.</summary>
	internal static void RechargeThenCancel(System.Action again)
	{
		Assert.Equal("Recharge", TestGame.Find<FUIButton>("MessageBoxView", "Btn2").UI_Label.text);
		TestGame.Click("MessageBoxView", "Btn2");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ReChargeView") && !TestGame.Shown("MessageBoxView"), 300));
		TestGame.Click("ReChargeView", "CloseBtn");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("ReChargeView"), 300));
		again();
		TestGame.Click("MessageBoxView", "Btn1");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("MessageBoxView"), 60));
		Assert.False(TestGame.RunUntil(() => TestGame.Shown("ReChargeView"), 60));
	}

	[Fact]
	public void A_part_s_star_is_lowered_for_diamonds_and_gives_its_threads_back()
	{
		LowerPartStar();
		Assert.True(TestGame.RunUntil(() => Piece("110101").star == 0 && BagModel.inst.GetItemBySid("2001").count != 20, 300)); // and the threads given back
		Assert.Equal(new[] { "/sgame/cloth/down_part_star {herosid: 101, sid: 110101}" }, ActivityTests.Sent("/sgame/cloth/down_part_star"));
		Assert.Equal(500 - 20, UserInfoModel.inst.RMB);
		Assert.Equal(25, BagModel.inst.GetItemBySid("2001").count);
		TestGame.Stop();
	}

	[Fact]
	public void A_part_s_star_without_its_diamonds_is_not_lowered()
	{
		LowerPartStar(ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", " 500,            % 5 rmb", " 10,             % 5 rmb")));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView"), 60));
		Assert.Contains(BaseView.showViewDic["MessageBoxView"].GetComponentsInChildren<UILabel>(true), l => l.text == "Not enough diamonds to lower the star.");
		RechargeThenCancel(() => EquipmentTests.Tap<ClothPieceDownStarView>("HeroRoleView", "OkBtn"));
		Assert.Empty(ActivityTests.Sent("/sgame/cloth/down_part_star"));
		TestGame.Stop();
	}
}
