using System.Linq;
using UnityEngine;
using Xunit;
using static ActivityTests;

/// <summary>The mini-games opened from their main-city buttons while their activity runs.</summary>
public class MiniGameTests
{
	/// <summary>The row of a list one of whose labels says <paramref name="key"/>.</summary>
	static Transform Row(string view, string key) => BaseView.showViewDic[view].GetComponentsInChildren<UILabel>(true)
		.FirstOrDefault(l => l.text == key)?.transform.parent;

	static bool Says(string view, string text, string name, string path = null) => TestGame.RunUntil(() => Text(name, path, view) == text, 300);

	/// <summary>Presses a game's rank button: the rank of its own reply shows.</summary>
	static void Ranked(string button, string path, string view, System.Func<bool> shown)
	{
		string log = TestGame.Logged(() => { Press(button, path, view); Assert.True(TestGame.RunUntil(shown, 120)); });
		Assert.DoesNotContain("Exception", log);
	}

	/// <summary>The rules' template at rest; its button pressed shows a copy of it, the template still hidden beside it.</summary>
	internal static void Rules(string view, string template, string button, string path = null)
	{
		SocialTests.AtRest(view, template);
		Press(button, path, view);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[view].GetComponentInChildren<CommonRuleWidget>() != null, 60));
		SocialTests.AtRest(view, template);
	}

	const string AR = "ArcheryView";

	/// <summary>Logs in and opens archery.</summary>
	static void OpenArchery() => OpenFromCity("ArcheryBtn", AR);

	[Fact]
	public void Archery_buys_a_play_at_the_first_price()
	{
		OpenArchery();
		SocialTests.AtRest(AR, "ErrorView", "ArcheryExplainView", "ArcheryRankView", "ArcheryRankView/Content/RankContent/TempRankItem",
			"ArcheryRankView/Content/RankRewardContent/TempRankRewardItem", "ArcheryBattleView/Content/BuffItem", "ArcheryBattleView/Tips/ArcheryTipsView/Content/EffectPre",
			"ArcheryBattleView/Tips/ArcheryTipsView/Content/FireEffect", "ArcheryBattleView/Tips/ArcheryTipsView/Content/AccumulateEffect"); // templates: the code shows their copies
		Assert.Equal("Best score: 350", Text("HighestScore", null, AR));
		Assert.True(Says(AR, "Rank: 2", "RankLevel"));
		Press("SurplusTimes", null, AR);
		Assert.Equal("x20", Text("Cost", "Cost", AR));
		SocialTests.AtRest(AR, "ArcheryBuyCountView"); // the buy page's template: the press showed a copy
		Press("BuyBtn", null, AR);
		Assert.Contains("active_sid: 2401, times: 1", Sent("/sgame/active_port/buy_archery_times").Single());
		Assert.True(Says(AR, "Plays left: 3", "SurplusDesc"));
		Assert.Equal(480, UserInfoModel.inst.RMB);
		Assert.Equal("x50", Text("Cost", "Cost", AR));
		Rules(AR, "HelpView", AR + "(Clone)", "Content/HelpBtn");
		Press(AR + "(Clone)", "Content/RankBtn", AR);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[AR].GetComponentInChildren<ArcheryRankView>() != null, 60));
		SocialTests.AtRest(AR, "ArcheryRankView", "ArcheryRankView/Content/RankContent/TempRankItem"); // the rank page's and its rows' templates beside their copies
		TestGame.Stop();
	}

	[Fact]
	public void Archery_claims_a_reached_score_tier_and_not_one_beyond_the_score()
	{
		OpenArchery();
		Press("RewardBtn", null, AR);
		Assert.False(Row(AR, "2000 points").Find("GetRewardBtn").gameObject.activeSelf);
		UICamera.Click(Row(AR, "500 points").Find("GetRewardBtn").gameObject);
		Assert.True(TestGame.RunUntil(() => ArcheryModel.Inst.m_AlreadyGetList.Contains(500)));
		Assert.Contains("active_sid: 2401, score: 500", Sent("/sgame/active_port/get_archery_score_award").Single());
		Assert.True(TestGame.RunUntil(() => Row(AR, "500 points")?.Find("AlreadyGetBtn").gameObject.activeSelf == true, 60));
		SocialTests.AtRest(AR, "ArcheryScoreRewardView", "AwardsShow"); // the awards page's and award popup's templates: copies show
		TestGame.Stop();
	}

	const string FI = "FishingView";

	[Fact]
	public void Fishing_reeled_in_at_the_bite_catches_the_fish_of_the_reply()
	{
		OpenFromCity("FishingBtn", FI);
		Assert.True(Says(FI, "Casts left: 2", "remaincount", "Label"));
		string[] panels = { "fishingsuccessPanel", "fishingfialdPanel", "Beffect" }; // the catch, the miss, the bite: none before a cast
		Assert.DoesNotContain(panels, p => Under(p, null, FI).gameObject.activeSelf);
		Transform fishing = BaseView.showViewDic[FI].transform; // the title bar's template hidden, its copy shown
		Assert.Equal((false, true), (fishing.Find("UserTitle").gameObject.activeSelf, Under("UserTitle(Clone)", null, FI).gameObject.activeInHierarchy));
		Press("beginBtn", null, FI);
		Assert.Contains("active_sid: 2402", Sent("/sgame/active_port/active_fishing_start").Single());
		Assert.True(TestGame.RunUntil(() => Under("Beffect", null, FI).gameObject.activeSelf, 120));
		Press("leaveBtn", null, FI);
		Assert.Contains("active_sid: 2402, type: 1", Sent("/sgame/active_port/active_fishing_result").Single());
		Assert.True(Says(FI, "Tuna", "jieguo", "type"));
		Assert.True(Under("fishingsuccessPanel", null, FI).gameObject.activeSelf);
		Assert.False(Under("fishingfialdPanel", null, FI).gameObject.activeSelf);
		Assert.Equal("3.5", Text("jieguo", "desc", FI));
		Assert.Equal(75, FishingModel.inst.integralCount);
		Ranked("rankBtn", null, FI, () => TestGame.Reads("Rival") && TestGame.Reads("My rank: Not ranked"));
		Press("awardBtn", null, FI);
		Assert.Equal("Points rewards", Text("get(Clone)", "Content/title/Label", FI));
		Assert.Equal("My points: " + FishingModel.inst.integralCount, Text("get(Clone)", "Content/valueTitle", FI)); // the points the tab's tiers go by
		Press("get(Clone)", "Content/tabBtns/Grid/rankBtn", FI); // the rank tab's awards are titled as such, not as the lucky tab's
		Assert.Equal("Rank rewards", Text("get(Clone)", "Content/title/Label", FI));
		Press("helpBtn", null, FI);
		Press("remaincount", "plus", FI);
		SocialTests.AtRest(FI, "help", "get(Clone)/Item", "get(Clone)/GetAwardView", "get", "rank", "buyTips"); // the rules', the award page's award square's and award popup's, the award page's and the rank's templates (their copies are shown)
		TestGame.Stop();
	}

	[Fact]
	public void Fishing_reeled_in_before_the_bite_misses_and_keeps_the_points()
	{
		OpenFromCity("FishingBtn", FI);
		TestGame.Click(FI, "beginBtn");
		TestGame.Click(FI, "leaveBtn"); // at once, the fish not yet on the hook
		Assert.True(TestGame.RunUntil(() => Under("fishingfialdPanel", null, FI).gameObject.activeSelf, 120));
		Assert.Contains("active_sid: 2402, type: 0", Sent("/sgame/active_port/active_fishing_result").Single());
		Assert.False(Under("fishingsuccessPanel", null, FI).gameObject.activeSelf);
		Assert.Equal(40, FishingModel.inst.integralCount);
		TestGame.Stop();
	}

	[Fact]
	public void Fishing_without_a_cast_left_says_so_and_sends_nothing()
	{
		OpenFromCity("FishingBtn", FI, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "40,1,0,0,0,20,3", "40,3,0,0,0,20,3")));
		Press("beginBtn", null, FI);
		Assert.True(Tip("No tries left today."));
		Assert.Empty(Sent("/sgame/active_port/active_fishing_start"));
		TestGame.Stop();
	}

	[Fact]
	public void Fishing_a_cast_buy_the_server_refuses_takes_no_diamonds_and_one_it_grants_does()
	{
		string replies = Replies("/sgame/active_port/active_fishing_buy_time", "active_fishing_closed");
		OpenFromCity("FishingBtn", FI, replies);
		var (rmb, bought) = (UserInfoModel.inst.RMB, FishingModel.inst.haveBuyCount);
		Press("remaincount", "plus", FI);
		Press("buyTips(Clone)", "BG/PayBtn", FI);
		Assert.Single(Sent("/sgame/active_port/active_fishing_buy_time"));
		Assert.Equal((rmb, bought), (UserInfoModel.inst.RMB, FishingModel.inst.haveBuyCount));
		TestGame.Reply(replies, "/sgame/active_port/active_fishing_buy_time", "ok");
		Press("buyTips(Clone)", "BG/PayBtn", FI); // the tip stayed open
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == rmb - FishingModel.inst.buyMoney && FishingModel.inst.haveBuyCount == bought + 1));
		TestGame.Stop();
	}

	const string KL = "KlotskiView";

	/// <summary>Logs in, opens the sliding blocks and starts the map of the reply.</summary>
	static void KlotskiMap(string replies = null)
	{
		OpenFromCity("Klotski", KL, replies);
		Press("playbtn", null, KL);
		Assert.Equal("Map 1", Text("levelDesc", "step", KL));
	}

	/// <summary>Drags a block (the <paramref name="index"/>th of the map) by whole cells, once input is on: the mouse pressed on the
	/// middle of its first cell (a 100-pixel cell from its corner), a point of the 1280 x 720 screen, on what its ray there meets.</summary>
	static void Slide(int index, int dx, int dy)
	{
		Assert.True(TestGame.RunUntil(TestGame.InputOn, 60), "input locked at the drag");
		Transform block = Under("KlotskiFightView(Clone)", "Content/root", KL).GetChild(index);
		GameObject icon = TestGame.PointAt(block.TransformPoint(50, 50, 0), "block " + index);
		Assert.Same(block, icon.transform.parent);
		Engine.KeyDown = KeyCode.Mouse0;
		Engine.Frame();
		UICamera.Press(icon, true);
		Input.mousePosition += new Vector3(dx * 100, dy * 100);
		TestGame.RunUntil(() => false, 2);
		Engine.KeyUp = KeyCode.Mouse0;
		UICamera.Press(icon, false);
		TestGame.RunUntil(() => false, 30);
	}

	[Fact]
	public void Klotski_slides_a_block_away_then_the_red_block_out()
	{
		string dir = TestGame.Replies();
		KlotskiMap(dir);
		Slide(1, 0, 2);
		Assert.Contains("map_id: 1, type: \"move\", sid: 2, move_info: \"3,3\"", Sent("/sgame/active_port/klotski").Single());
		Assert.Equal("4", Text("stepsDesc", "step", KL));
		Slide(1, 0, 1); // pressed at the board's centre
		Assert.Contains("map_id: 1, type: \"move\", sid: 2, move_info: \"3,4\"", Sent("/sgame/active_port/klotski").Last());
		Slide(0, 4, 0);
		Assert.Contains("type: \"win\", sid: 1, move_info: \"4,2\"", Sent("/sgame/active_port/klotski").Last());
		Assert.True(TestGame.RunUntil(() => Under("KlotskiWinView(Clone)", "Content/steps", KL)?.GetComponent<UILabel>().text == "6"));
		Assert.Equal(1, KlotskiModel.inst.CurLevel);
		// Map 2, the last, out: all passed shows the default hero's figure
		TestGame.Reply(dir, "/sgame/active_port/klotski", "{all_win,[{rmb,30}]}");
		Press("KlotskiWinView(Clone)", "Content/nextBtn", KL);
		Slide(1, 1, 0); // the bottom row's block, at the board's corner
		Assert.Contains("map_id: 2, type: \"move\", sid: 3, move_info: \"1,0\"", Sent("/sgame/active_port/klotski").Last());
		string log = TestGame.Logged(() => { Slide(0, 4, 0); Press("KlotskiWinView(Clone)", "Content/nextBtn", KL); });
		Assert.DoesNotContain("not find config", log);
		Assert.True(Under("allPass", null, KL).gameObject.activeSelf);
		Assert.True(TestGame.RunUntil(() => Under("roleModel", null, KL).GetComponentInChildren<ShowRoleEx>() is ShowRoleEx f && f.RoleSid == "1011" && f.LoadedAssets != null));
		TestGame.Stop();
	}

	[Fact]
	public void Klotski_passes_a_map_at_once_for_its_diamonds()
	{
		KlotskiMap();
		Press("oneKeyPassBtn", null, KL);
		Assert.Equal("50", Text("KlotskiOneKeyPassView(Clone)", "Content/count", KL));
		Press("KlotskiOneKeyPassView(Clone)", "Content/sureBtn", KL);
		Assert.Contains("map_id: 1, type: \"buy_win\"", Sent("/sgame/active_port/klotski").Single());
		Assert.True(TestGame.RunUntil(() => KlotskiModel.inst.CurLevel == 1));
		Assert.Equal(450 + 30, UserInfoModel.inst.RMB);
		Press("KlotskiWinView(Clone)", "Content/nextBtn", KL);
		Assert.Equal("Map 2", Text("levelDesc", "step", KL));
		Press("KlotskiFightView(Clone)", "Content/closeBtn", KL);
		// The rank awards: a row a rank (KlotskiAwardConfig 1-3)
		Press("awardBtn", null, KL);
		KlotskiLevelawrad awards = null;
		Assert.True(TestGame.RunUntil(() => (awards = UnityEngine.Object.FindObjectOfType<KlotskiLevelawrad>()) != null && awards.GetComponentsInChildren<FUILabel>().Count(l => l.name == "rank") == 3));
		Assert.Equal(new[] { "Rank 1", "Rank 2", "Rank 3" }, awards.GetComponentsInChildren<FUILabel>().Where(l => l.name == "rank").Select(l => l.text));
		Ranked("Rankaward", null, KL, () => TestGame.Reads("Steps: 2"));
		Assert.Empty(TestGame.ShownOf(UnityEngine.Object.FindObjectOfType<RankTipsView>(), "CommonItemCommonItem")); // the rank awards' award square's template
		SocialTests.AtRest(KL, "CommonItem"); // the win's award square template (its copies are shown)
		Rules(KL, "CommonRuleWidget", "helpBtn");
		TestGame.Stop();
	}

	[Fact]
	public void Klotski_s_rules_picture_masks_the_screen_on_the_event_s_first_visit_only()
	{
		OpenFromCity("Klotski", KL);
		Assert.True(TestGame.RunUntil(() => Under("preTips", "mask", KL).gameObject.activeSelf, 60));
		Press("preTips", "mask", KL);
		Assert.False(Under("preTips", "mask", KL).gameObject.activeSelf);
		Press("CloesBtn", null, KL);
		TestGame.Click("MainUIView", "Klotski");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(KL), 600));
		TestGame.RunUntil(() => false, 60);
		Assert.False(Under("preTips", "mask", KL).gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void Klotski_pass_without_the_diamonds_asks_to_recharge_and_sends_nothing()
	{
		KlotskiMap(Replies("/sgame/role/get_user", Changed("/sgame/role/get_user", " 500,  ", " 10,")));
		Press("oneKeyPassBtn", null, KL);
		Press("KlotskiOneKeyPassView(Clone)", "Content/sureBtn", KL);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView")));
		Assert.Equal("Not enough diamonds. Recharge now?", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
		Assert.Empty(Sent("/sgame/active_port/klotski"));
		TestGame.Stop();
	}

	const string PZ = "PuzzleView";

	static void Touch(int cell) => Press("Touch_" + cell, null, PZ);

	[Fact]
	public void Puzzle_swaps_two_neighbour_pieces_into_place_and_not_two_apart()
	{
		OpenFromCity("PuzzleButton", PZ);
		Assert.Equal("Games left: 3", Text("ResetCountLabel", null, PZ));
		Press("BeginButtonSprite", null, PZ);
		Assert.Contains("type: \"start\", active_sid: 2404", Sent("/sgame/active_port/active_puzzle").Single());
		Assert.True(Says(PZ, "1/3", "JDLabel"));
		Touch(4);
		Touch(0);
		Assert.True(Under("CellWidget_0", "SelectNode", PZ).gameObject.activeSelf);
		Assert.False(Under("CellWidget_4", "SelectNode", PZ).gameObject.activeSelf);
		Assert.Single(Sent("/sgame/active_port/active_puzzle"));
		Touch(1);
		Assert.Contains("type: \"move\", active_sid: 2404, move_info: \"2,1\"", Sent("/sgame/active_port/active_puzzle").Last());
		Assert.True(Says(PZ, "2/3", "JDLabel"));
		Assert.Equal(2, PuzzleModel.inst.maxPassLevelCount);
		TestGame.Stop();
	}

	[Fact]
	public void Puzzle_a_piece_swiped_with_the_pointer_onto_its_right_neighbour_swaps_them_into_place()
	{
		OpenFromCity("PuzzleButton", PZ);
		Press("BeginButtonSprite", null, PZ);
		Assert.True(Says(PZ, "1/3", "JDLabel"));
		GameObject piece = TestGame.PointAt(Under("Touch_0", null, PZ)); // pressed on the top-left piece
		UICamera.Press(piece, true);
		Input.mousePosition = UICamera.mainCamera.WorldToScreenPoint(Under("Touch_1", null, PZ).position); // let go over its right neighbour
		UICamera.Press(piece, false);
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/active_puzzle").Length == 2, 120));
		Assert.Contains("type: \"move\", active_sid: 2404, move_info: \"1,2\"", Sent("/sgame/active_port/active_puzzle").Last()); // the neighbour first, then the piece pressed
		Assert.True(Says(PZ, "2/3", "JDLabel"));
		TestGame.Stop();
	}

	[Fact]
	public void Puzzle_a_swipe_off_the_row_s_left_edge_leaves_no_piece_chosen_for_the_next_tap()
	{
		OpenFromCity("PuzzleButton", PZ);
		Press("BeginButtonSprite", null, PZ);
		Assert.True(Says(PZ, "1/3", "JDLabel"));
		Vector3 left = Under("Touch_3", null, PZ).position, right = Under("Touch_4", null, PZ).position;
		GameObject piece = TestGame.PointAt(Under("Touch_3", null, PZ)); // pressed on the second row's first piece
		UICamera.Press(piece, true);
		Input.mousePosition = UICamera.mainCamera.WorldToScreenPoint(left - (right - left)); // let go a piece to its left: no neighbour there
		UICamera.Press(piece, false);
		Touch(4);
		Assert.True(Under("CellWidget_4", "SelectNode", PZ).gameObject.activeSelf);
		Assert.Single(Sent("/sgame/active_port/active_puzzle")); // the start alone: no move of slots 3 and 4 sent
		TestGame.Stop();
	}

	[Fact]
	public void Puzzle_s_pieces_stand_on_their_slots_after_the_deal_and_a_swap()
	{
		OpenFromCity("PuzzleButton", PZ);
		Press("BeginButtonSprite", null, PZ);
		Assert.True(Says(PZ, "1/3", "JDLabel"));
		Touch(0);
		Touch(1);
		Assert.True(Says(PZ, "2/3", "JDLabel"));
		Vector3[] slots = Enumerable.Range(0, 12).Select(i => Under("Touch_" + i, null, PZ).position).ToArray(); // where the code lays the pieces out
		Assert.True(TestGame.RunUntil(() => Enumerable.Range(0, 12).All(i => slots.Any(s => Vector3.Distance(s, Under("CellWidget_" + i, null, PZ).position) < 0.01f)), 120));
		TestGame.Stop();
	}

	[Fact]
	public void Puzzle_s_rules_show_from_its_help_button_and_its_guide_once_until_tapped_away()
	{
		OpenFromCity("PuzzleButton", PZ);
		Transform rules = Under("rulesPanel", null, PZ), guide = Under("GuideViewPanel", null, PZ);
		Assert.False(rules.gameObject.activeSelf);
		Assert.True(guide.gameObject.activeSelf); // a new player's first visit
		Assert.True(TestGame.RunUntil(() => guide.Find("widget/BGTexture").localScale == Vector3.one, 60));
		Press("touch", null, PZ);
		Assert.False(guide.gameObject.activeSelf);
		Press("HelpButtonSprite", null, PZ);
		Assert.True(rules.gameObject.activeSelf);
		Assert.Equal("Swap two neighbouring pieces until the picture is whole.", Text("1", "rule", PZ)); // PuzzleHelpConfig 1
		Assert.False(Under("ruleItem", null, PZ).gameObject.activeSelf); // its rows' template: no blank row among them
		Press("rulesPanel", "Content/close", PZ);
		Assert.False(rules.gameObject.activeSelf);
		SocialTests.AtRest(PZ, "GetAward", "GetAward/Prefab/rank", "GetAward/award", "GetAward/award/Item", "item"); // the awards page's, its rows', award popup's and award square's templates
		Press("GiftButtonSprite", null, PZ);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[PZ].GetComponentInChildren<PuzzleGetWidget>() != null, 60));
		SocialTests.AtRest(PZ, "GetAward", "GetAward/Prefab/rank");
		Press("BackButtonSprite", null, PZ);
		TestGame.Click("MainUIView", "PuzzleButton"); // back again: the guide seen stays away
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(PZ), 600));
		TestGame.RunUntil(() => false, 30);
		Assert.False(Under("GuideViewPanel", null, PZ).gameObject.activeSelf);
		TestGame.Stop();
	}

	const string EL = "EliminateView";

	/// <summary>Taps the tile at (x, y) of the board.</summary>
	static void Tile(int x, int y)
	{
		EliminatePointWidget tile = BaseView.showViewDic[EL].GetComponentsInChildren<EliminatePointWidget>(true).First(w => w.elimPoint.x == x && w.elimPoint.y == y);
		UICamera.Click(tile.transform.Find("Sprite").gameObject);
		TestGame.RunUntil(() => false, 30);
	}

	[Fact]
	public void Eliminate_swaps_two_neighbour_tiles_and_refuses_two_apart()
	{
		OpenFromCity("Eliminate", EL);
		Assert.Equal("Score: 20", Text("CurGrade", null, EL));
		Tile(0, 0);
		Tile(2, 0);
		Assert.True(Tip("Pick a tile next to the chosen one."));
		Tile(1, 0);
		Assert.Contains("type: \"exchange\", exchange_info: \"0+0+1|1+0+2\"", Sent("/sgame/active_port/active_eliminate").Single());
		Assert.True(Says(EL, "2", "LeftStep", "Num"));
		Assert.Equal("8", Text("CurStep", "Num", EL));
		TestGame.Stop();
	}

	/// <summary>Drags the gem at (x, y) by the pointer a cell's pixels (101) the way given: it swaps, and every gem then stands on
	/// the board where the code puts it, on the screen.</summary>
	static void Drag(int x, int y, int dx, int dy, int swaps)
	{
		EliminatePointWidget dragged = Gem(x, y);
		GameObject gem = dragged.transform.Find("Sprite").gameObject;
		Assert.Equal(gem, TestGame.PointAt(gem.transform)); // the pointer on the gem
		UICamera.Press(gem, true);
		Input.mousePosition += new Vector3(dx, dy, 0) * EliminateModel.ROW_INTERVAL;
		UICamera.Press(gem, false);
		Assert.True(TestGame.RunUntil(() => Gem(x + dx, y + dy) == dragged && TestGame.InputOn(), 300), "no swap");
		Assert.Matches($@"exchange_info: ""{x}\+{y}\+\d+\|{x + dx}\+{y + dy}\+\d+""", Sent("/sgame/active_port/active_eliminate")[swaps - 1]);
		foreach (EliminatePointWidget w in BaseView.showViewDic[EL].GetComponentsInChildren<EliminatePointWidget>())
		{
			Assert.True(Vector3.Distance(EliminateModel.inst.GetPosByCoord(w.elimPoint.x, w.elimPoint.y), w.transform.localPosition) < 0.5f, w.elimPoint.x + "," + w.elimPoint.y + " at " + w.transform.localPosition);
			Assert.Equal(w.transform.Find("Sprite").gameObject, TestGame.PointAt(w.transform.Find("Sprite")));
		}
	}

	static EliminatePointWidget Gem(int x, int y) => BaseView.showViewDic[EL].GetComponentsInChildren<EliminatePointWidget>().First(w => w.elimPoint.x == x && w.elimPoint.y == y);

	[Fact]
	public void Eliminate_swaps_gems_dragged_a_cell_up_and_sideways_three_times()
	{
		OpenFromCity("Eliminate", EL);
		Drag(2, 2, 0, 1, 1); // the board's middle gem up, with the one above
		Drag(2, 0, 1, 0, 2); // another right
		Drag(2, 1, -1, 0, 3); // and one left: three of a kind in column 2, cleared and refilled
		Assert.Equal("Score: 50", Text("CurGrade", null, EL));
		TestGame.Stop();
	}

	[Fact]
	public void Eliminate_buys_steps_once_and_not_beyond_the_purchases_left()
	{
		OpenFromCity("Eliminate", EL);
		Press("CountCard", "Add", EL);
		Press("buyBtn5", null, EL);
		Assert.True(Tip("Not that many purchases left today."));
		Assert.Equal("40", Text("buyBtn1", "need/num", EL));
		Press("buyBtn1", null, EL);
		Confirm();
		Assert.Contains("type: \"buy_steps\", times: 1", ActivityTests2.SentOnce("/sgame/active_port/active_eliminate"));
		Assert.True(Says(EL, "8", "LeftStep", "Num"));
		Assert.Equal(460, UserInfoModel.inst.RMB);
		TestGame.Stop();
	}

	[Fact]
	public void Eliminate_claims_a_reached_score_award()
	{
		OpenFromCity("Eliminate", EL);
		Press("Grades", "0", EL);
		Assert.Contains("active_sid: 2405, score: 10", Sent("/sgame/active_port/get_kiki_score_award").Single());
		Assert.True(TestGame.RunUntil(() => EliminateModel.inst.haveGetGradeList.Contains(10)));
		Press("Grades", "1", EL);
		SocialTests.AtRest(EL, "GAwards", "GradeAward"); // the award popup's and score award's templates: the presses showed copies
		Assert.Single(Sent("/sgame/active_port/get_kiki_score_award"));
		Ranked("Btns", "Rank", EL, () => TestGame.Reads("Rival") && TestGame.Reads("My rank: Not ranked"));
		SocialTests.AtRest(EL, "Rank"); // the rank page's template (a copy shows the ranks)
		Rules(EL, "Help", EL + "(Clone)", "Content/Common/help");
		TestGame.Stop();
	}

	const string LA = "LapaActivityView";

	[Fact]
	public void Lapa_spins_with_a_coin_and_shows_the_points_of_the_reply()
	{
		OpenFromCity("LapaGame", LA, Replies("/sgame/role/get_user", Changed("/sgame/role/get_user", "{1001,5}", "{1001,5},{16001,2}")));
		Assert.Equal("My points: 120", Text("myPoint", null, LA));
		Assert.Equal("Owned:   2", Text("LapaLotteryView(Clone)", "count", LA));
		Assert.False(BaseView.showViewDic[LA].transform.Find("Content/rollPanel").gameObject.activeSelf); // the winners' ticker: none has won, and its first turn comes 13 s after the open
		Assert.False(AnyShown(LA + "(Clone)", LA, "LapaLotteryView", "LapaLotteryView/item", "LapaAwardView", "LapaAwardView/Content/item", "Content/pointReward/boxItem", "Content/pointInfo/item")); // templates: the code shows their copies
		long rmb = UserInfoModel.inst.RMB;
		UICamera.Click(Under("boxRoot", null, LA).GetChild(0).gameObject); // the 100-point box, reached: its 20 diamonds claimed
		EquipmentTests.Tap<LapaPointAwardView>(LA, "getBtn");
		Assert.Contains("active_sid: 2406, score: 100", ActivityTests2.SentOnce("/sgame/active_port/get_kiki_score_award"));
		EquipmentTests.Tap<CommonGetAwardView>(LA, "ok");
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == rmb + 20, 300));
		Press("playBtn", null, LA);
		Assert.Contains("active_sid: 2406", Sent("/sgame/active_port/active_lucky_fruit").Single());
		Assert.True(Says(LA, "My points: 150", "myPoint"));
		Assert.Equal(1, BagModel.inst.GetItemBySid("16001").count);
		Assert.Equal(new[] { "Kira drew Silver Chest x1", "Orin drew Gold x2000" }, LotteryTests.Log(LA, "OnLogClick"));
		Press("awardBtn", null, LA); // each award row shows the fruits its row needs
		Transform rows = null;
		Assert.True(TestGame.RunUntil(() => (rows = BaseView.showViewDic[LA].GetComponentInChildren<LapaAwardView>()?.transform.Find("Content/scrollRoot/scroll"))?.childCount > 0, 60));
		Assert.Equal(Config.getConfig<LapaAwardConfig>().Values.Select(c => string.Join(",", ((LapaAwardConfig)c).needId)), rows.Cast<Transform>().Select(r => string.Join(",", r.Find("leftRoot").Cast<Transform>().Select(f => f.GetComponent<UISprite>().spriteName))));
		SocialTests.AtRest(LA, "CommonItem", "CommonGetAwardView"); // the award square's and the award popup's templates (their copies are shown)
		TestGame.Stop();
	}

	[Fact]
	public void Lapa_winners_ticker_shows_a_winner_pushed_after_its_first_line()
	{
		OpenFromCity("LapaGame", LA);
		// one pushed at once shows at the ticker's first turn (13 s), one pushed after it at a later turn
		foreach (string won in new[] { "Kira drew Gold x2000", "Orin drew Silver Chest x1" })
		{
			TestGame.Server.Push("broadcast", "[{6,1765600000,\"" + won + "\"}]");
			Assert.True(TestGame.RunUntil(() => Under("rollPanel", null, LA).gameObject.activeSelf && Text("rollPanel", "roll", LA) == won, 1500));
		}
		TestGame.Stop();
	}

	[Fact]
	public void Lapa_without_a_coin_says_so_and_sends_nothing()
	{
		OpenFromCity("LapaGame", LA);
		Press("playBtn", null, LA);
		Assert.True(Tip("You have no Lucky Coin."));
		Assert.Empty(Sent("/sgame/active_port/active_lucky_fruit"));
		// Ending 30 s after the login (get_time), closing later: the time-over box once the clock gets there; Back credits a spin's award
		// once, its popup open or its reels still turning (spun 2 s before the end), and the ended event reopened twice from the city pays it no more
		foreach (bool turning in new[] { false, true })
		{
			TestGame.Stop();
			OpenFromCity("LapaGame", LA, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "\"Lucky Fruit\",{1765500000,604800,0,0}", "\"Lucky Fruit\",{1765500000,100030,0,200000}"),
				"/sgame/role/get_user", Changed("/sgame/role/get_user", "{1001,5}", "{1001,5},{16001,2}")));
			long rmb = UserInfoModel.inst.RMB;
			if (turning) TestGame.RunUntil(() => STime.getNowUnixTime() >= 1765600028, 1800);
			Press("playBtn", null, LA);
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView"), 1800));
			Assert.Equal("Time is up.", ((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).UI_Content.text);
			for (int reopen = 0; reopen < 3; reopen++)
			{
				if (reopen > 0) TestGame.Click("MainUIView", "LapaGame");
				TestGame.Click("MessageBoxView", "Btn0");
				TestGame.RunUntil(() => false, 30);
				Assert.Equal(rmb + 20, UserInfoModel.inst.RMB);
			}
		}
		TestGame.Stop();
	}

	const string SP = "SpinPartyView";

	/// <summary>Taps a cell of the spin party's board with the pointer, once input is on.</summary>
	static void Cell(int cell)
	{
		Assert.True(TestGame.RunUntil(TestGame.InputOn, 60), "input locked at cell " + cell);
		EquipmentTests.PointerTap(Under("BoardGrid", cell.ToString(), SP));
		TestGame.RunUntil(() => false, 30);
	}

	[Fact]
	public void Spin_party_turns_up_a_pair_and_wins_its_points()
	{
		OpenFromCity("SpinParty", SP);
		Assert.Equal("Steps left: 3", Text("RemainStep", "Steps", SP));
		// a prize of its list, held, shows its tip; let go, hides it (none at rest)
		Transform tip = Under("AwardTips", null, SP);
		Assert.False(tip.gameObject.activeSelf);
		Assert.False(AnyShown(SP + "(Clone)", SP, "Content/BoardView/DecorateItem", "CommonItem")); // the grid lines' and award square's templates: the code shows their copies
		foreach (var (entry, desc) in new[] { ("0", "+10 party points"), ("1", "+5 party points") })
		{
			GameObject held = TestGame.PointAt(Under("AwardGrid", entry, SP));
			Assert.Equal(entry, held.name);
			UICamera.Press(held, true);
			Assert.True(tip.gameObject.activeSelf);
			Assert.Equal(desc, Text("AwardTips", "root/Desc", SP));
			UICamera.Press(held, false);
			Assert.False(tip.gameObject.activeSelf);
		}
		Cell(1);
		Assert.Contains("active_sid: 2407, id: 1", Sent("/sgame/active_port/active_rotate_party_open_chech").Single());
		Cell(2);
		Assert.Contains("active_sid: 2407, id: 2", Sent("/sgame/active_port/active_rotate_party_open_chech").Last());
		Assert.Equal("Steps left: 1", Text("RemainStep", "Steps", SP));
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[SP].GetComponentInChildren<GetAwardTipsView>() != null, 60)); // the pair's award tip
		Assert.Equal(50, UserInfoModel.inst.ScoreCoin);
		Assert.Null(SpinPartyModel.inst.ChooseOne);
		// The party shop draws one title bar (a copy of the screen's title template).
		TestGame.Press(((SpinPartyView)BaseView.showViewDic[SP]).UI_Shop);
		SpinPartyShopView shop = null;
		Assert.True(TestGame.RunUntil(() => (shop = BaseView.showViewDic[SP].GetComponentInChildren<SpinPartyShopView>()) != null && shop.GetComponentInChildren<CommonUserTittle>() != null));
		Assert.Single(shop.GetComponentsInChildren<CommonUserTittle>());
		Assert.False(AnyShown(SP + "(Clone)", SP, "Shop", "GetAwardTips", "Shop/Content/ShopView/Item", "Shop/OtherBuy", "Help")); // the shop's, the award tip's, the shop's row's and buy popup's and the rules' templates
		Assert.Empty(TestGame.ShownOf(shop, "Content/ShopView/Item", "OtherBuy")); // in the shop, beside its rows
		Rules(SP, "Help", SP + "(Clone)", "Content/Help");
		TestGame.Stop();
	}

	[Fact]
	public void Spin_party_s_prize_log_reads_the_player_s_own_draws()
	{
		OpenFromCity("SpinParty", SP);
		Assert.Equal(new[] { "You drew Diamonds x20 (+10 points)", "You drew Gold x1000 (+5 points)" }, LotteryTests.Log(SP, "ClickLog"));
		// the title bar's coin tip stands hidden at rest; its points count, held, shows it
		Transform title = BaseView.showViewDic[SP].GetComponentInChildren<CommonUserTittle>().transform;
		Assert.False(title.Find("Tips/Content").gameObject.activeInHierarchy);
		UICamera.Press(title.Find("Content/Power/labelCount(Clone)/Label").gameObject, true);
		Assert.True(title.Find("Tips/Content").gameObject.activeInHierarchy);
		Assert.Equal("Party Points", title.Find("Tips/Content/name").GetComponent<UILabel>().text);
		UICamera.Press(title.Find("Content/Power/labelCount(Clone)/Label").gameObject, false);
		Assert.False(title.Find("Tips/Content").gameObject.activeInHierarchy);
		TestGame.Stop();
	}

	[Fact]
	public void The_title_bars_coin_tip_stands_hidden_at_rest_on_the_mini_games()
	{
		foreach (var (button, view) in new[] { ("Eliminate", EL), ("LapaGame", LA), ("GoldFlip", GF), ("MagicMirror", MM), ("OceanColumns", OC), ("FishingBtn", FI), ("ArcheryBtn", AR), ("Klotski", KL), ("PuzzleButton", PZ) })
		{
			OpenFromCity(button, view);
			Assert.False(PveTests.BarTip(BaseView.showViewDic[view]), view);
			TestGame.Stop();
		}
	}

	[Fact]
	public void Spin_party_without_a_step_says_so_and_sends_nothing()
	{
		OpenFromCity("SpinParty", SP, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{3,{0,[]},0,40}", "{0,{0,[]},0,40}")));
		Cell(1);
		Assert.True(Tip("No steps left."));
		Assert.Empty(Sent("/sgame/active_port/active_rotate_party_open_chech"));
		TestGame.Stop();
	}

	const string GF = "GoldFlipView";

	[Fact]
	public void Gold_flip_starts_a_game_with_a_key_and_opens_a_box()
	{
		OpenFromCity("GoldFlip", GF);
		Assert.Equal("Keys: 2", Text("costtips", "shengyunum", GF));
		Press("beginbtn", null, GF);
		Assert.Contains("active_sid: 2408", Sent("/sgame/active_port/active_get_money_box_info").Single());
		Assert.True(Says(GF, "Pick three boxes!", "speaktips", "chat"));
		Assert.Equal(1, GoldFlipModel.Inst._castProp.Remainingnum);
		BandData box = GoldFlipModel.Inst.allBanData[5];
		Assert.True(TestGame.RunUntil(() => box.thisObg.transform.localPosition == new Vector3(400, -200, 0), 60)); // dealt to its place (GoldFlipVersion3Config 5)
		EquipmentTests.PointerTap(box.backbg.transform); // the last box, tapped there
		Assert.Contains("seats: \"5\", active_sid: 2408", ActivityTests2.SentOnce("/sgame/active_port/active_open_money_box"));
		Assert.True(TestGame.RunUntil(() => box.goldenum.text == "1500" && box.positivebg.activeSelf));
		TestGame.Stop();
	}

	[Fact]
	public void Gold_flip_without_a_key_says_so_sends_nothing_and_offers_the_keys_left_to_buy()
	{
		OpenFromCity("GoldFlip", GF, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{prop,\"16001\",1,2,", "{prop,\"16001\",1,0,")));
		Press("beginbtn", null, GF);
		Assert.True(Tip("You have no key."));
		Assert.Empty(Sent("/sgame/active_port/active_get_money_box_info"));
		Press("buybut", null, GF); // a key to buy instead: the reply's 5 left to buy
		Assert.Equal("Keys left to buy: 5", Text("RemainingTims", null, GF));
		SocialTests.AtRest(GF, "CommonBuyShowMessageView"); // the buy popup's template (a copy is shown)
		SocialTests.AtRest(GF, "CommonPointReward", "CommonPointReward/Content/Item", "CommonGetAwardView", "CommonGetAwardView/Item"); // the point awards', their row's and the award popup's templates
		Press(GF + "(Clone)", "Content/rewardpoints", GF);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[GF].GetComponentInChildren<CommonPointReward>() != null, 60));
		SocialTests.AtRest(GF, "CommonPointReward", "CommonPointReward/Content/Item");
		Rules(GF, "CommonRuleWidget", GF + "(Clone)", "Content/helpbtn");
		TestGame.Stop();
	}

	[Fact]
	public void Gold_flip_s_key_bought_puts_one_key_in_the_bag_where_a_game_costs_two()
	{
		OpenFromCity("GoldFlip", GF, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{prop,\"16001\",1,2,", "{prop,\"16001\",2,0,"))); // a game costs 2 keys, none held
		Press("buybut", null, GF);
		CommonBuyShowMessageView buy = null;
		Assert.True(TestGame.RunUntil(() => (buy = BaseView.showViewDic[GF].GetComponentInChildren<CommonBuyShowMessageView>()) != null, 60));
		TestGame.Press(buy.UI_Buy);
		Assert.True(TestGame.RunUntil(() => GoldFlipModel.Inst._castProp.Remainingnum == 1, 120));
		Assert.Equal(1, BagModel.inst.GetItemCountBySid("16001"));
		TestGame.Stop();
	}

	[Fact]
	public void Gold_flip_s_point_tier_claim_shows_its_popup_with_no_showcase()
	{
		OpenFromCity("GoldFlip", GF, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "3,\"40\",\"10\",[{50,", "3,\"60\",\"10\",[{50,"))); // 60 points: the 50 tier to claim
		SocialTests.AtRest(GF, "CommonPointReward/CommonGetAwardView"); // the page's award popup's template (a copy is shown)
		Press(GF + "(Clone)", "Content/rewardpoints", GF);
		EquipmentTests.Tap<ComIntegralItem>(GF, "getBtn");
		Assert.Contains("score: 50, active_sid: 2408", ActivityTests2.SentOnce("/sgame/active_port/active_money_box_get_score"));
		Transform page = BaseView.showViewDic[GF].GetComponentInChildren<CommonPointReward>().transform;
		CommonGetAwardView award = null;
		Assert.True(TestGame.RunUntil(() => (award = page.GetComponentInChildren<CommonGetAwardView>()) != null, 120));
		Assert.Empty(TestGame.ShownOf(award, "HeroAnim")); // its hero showcase's template: no hero won
		Assert.Empty(TestGame.ShownOf(page, "CommonGetAwardView")); // and the popup's template beside its copy
		TestGame.Stop();
	}

	const string MM = "MagicMirrorView";

	[Fact]
	public void Magic_mirror_resets_today_s_maps_and_hides_the_reset_once_they_are_used()
	{
		OpenFromCity("MagicMirror", MM);
		Press("rest", "btn", MM);
		Assert.Equal("Left today: 2", Text("rest", "Label", MM));
		Press("rest", "btn", MM);
		Assert.Contains("active_sid: 2409, type: \"refresh\"", ActivityTests2.SentOnce("/sgame/active_port/magic_mirror"));
		Assert.True(Says(MM, "Left today: 1", "rest", "Label"));
		Assert.Equal(new[] { "2", "3", "1" }, MagicMirrorModel.inst.nowMaps);
		Press("rest", "btn", MM);
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/magic_mirror").Length == 2 && Under("restHint", null, MM).gameObject.activeSelf));
		Assert.False(Under("rest", null, MM).gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void Magic_mirror_a_block_dragged_with_the_pointer_onto_the_board_s_centre_row_moves_there()
	{
		OpenFromCity("MagicMirror", MM, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "[\"1\",\"2\",\"3\"]", "[\"4\",\"2\",\"3\"]")));
		Transform grid = Under("cellView", "Grid", MM);
		Assert.True(TestGame.RunUntil(() => grid.Find("3,2") != null && MagicMirrorMnager.GetInstance().endPos.Count == 1));
		UICamera.Drag(TestGame.PointAt(grid.Find("2,2/pos")), Vector2.zero); // pressed on the block at column 2, row 2
		Input.mousePosition = UICamera.mainCamera.WorldToScreenPoint(grid.Find("3,2/pos").position); // let go over column 3, row 2
		TestGame.RunUntil(() => false, 3);
		Engine.KeyUp = KeyCode.Mouse0;
		Engine.Frame();
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/magic_mirror").Length > 0, 120));
		Assert.Contains("type: \"move\", sid: 7, move_info: \"3,2\"", Sent("/sgame/active_port/magic_mirror")[0]);
		Assert.True(TestGame.RunUntil(() => grid.Find("3,2").GetComponent<MapTiles>().cell.type == 3));
		UICamera.Drag(TestGame.PointAt(grid.Find("3,2/pos")), Vector2.zero); // pressed there again, let go on column 3, row 1
		Input.mousePosition = UICamera.mainCamera.WorldToScreenPoint(grid.Find("3,1/pos").position);
		TestGame.RunUntil(() => false, 3);
		Engine.KeyUp = KeyCode.Mouse0;
		Engine.Frame();
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/magic_mirror").Length > 1, 120));
		Assert.Contains("type: \"move\", sid: 7, move_info: \"3,1\"", Sent("/sgame/active_port/magic_mirror")[1]);
		TestGame.Stop();
	}

	[Fact]
	public void Magic_mirror_claims_the_award_of_the_maps_passed()
	{
		OpenFromCity("MagicMirror", MM);
		Press("awardBtn", null, MM);
		Assert.False(Row(MM, "Pass 5 maps").Find("getBtn").gameObject.activeSelf);
		UICamera.Click(Row(MM, "Pass 1 maps").Find("getBtn").gameObject);
		Assert.Contains("active_sid: 2409, score: 1", ActivityTests2.SentOnce("/sgame/active_port/get_kiki_score_award"));
		Assert.True(TestGame.RunUntil(() => MagicMirrorModel.inst.progressAwards[0].isGet));
		SocialTests.AtRest(MM, "get/award", "get(Clone)/award"); // the award popup's template, and in the awards page's copy: the code shows its copy
		Ranked("rankBtn", null, MM, () => BaseView.showViewDic[MM].GetComponentsInChildren<UILabel>().Any(l => l.name == "rankVal" && l.text == "2"));
		SocialTests.AtRest(MM, "get", "item", "rank", "rank/Prefab/man", "warn"); // the award and rank pages', the award square's and the warning's templates (their copies are shown)
		Rules(MM, "help", "helpBtn");
		TestGame.Stop();
	}

	[Fact]
	public void Magic_mirror_a_block_dragged_into_the_light_turns_it_onto_the_target_and_wins_the_map()
	{
		// Map 4 (MagicMirrorLevelConfig): the light runs from the board's top-left corner down to the right; the block at
		// column 2, row 2 stands outside it, the target is the centre of column 4, row 0.
		OpenFromCity("MagicMirror", MM, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "[\"1\",\"2\",\"3\"]", "[\"4\",\"2\",\"3\"]")));
		Transform grid = Under("cellView", "Grid", MM);
		Assert.True(TestGame.RunUntil(() => grid.Find("3,1") != null && MagicMirrorMnager.GetInstance().endPos.Count == 1));
		Input.mousePosition = UICamera.mainCamera.WorldToScreenPoint(grid.Find("3,1/pos").position); // dropped on column 3, row 1, in the light's way
		UICamera.Drag(grid.Find("2,2").gameObject, Vector2.zero);
		TestGame.RunUntil(() => false, 3);
		Engine.KeyUp = KeyCode.Mouse0;
		Engine.Frame();
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/magic_mirror").Length == 2 && MagicMirrorModel.inst.passLevelCount == 1, 120));
		Assert.Contains("active_sid: 2409, map_id: 4, type: \"move\", sid: 7, move_info: \"3,1\"", Sent("/sgame/active_port/magic_mirror")[0]);
		Assert.Contains("active_sid: 2409, map_id: 4, type: \"win\"", Sent("/sgame/active_port/magic_mirror")[1]);
		Assert.Equal(3, grid.Find("3,1").GetComponent<MapTiles>().cell.type);
		Press("levelGroup", "0", MM); // the passed map, picked again from the day's map buttons
		Assert.True(Says(MM, "Passed", "cellView", "hintLab"));
		TestGame.Stop();
	}

	const string OC = "OceanColumnsView";

	[Fact]
	public void Sea_pillar_fights_the_pillar_and_sends_the_taps_when_the_time_runs_out()
	{
		OpenFromCity("OceanColumns", OC);
		Assert.Equal("Left today: 2", Text("gameTimes", null, OC));
		Assert.Equal("00:25", Text("fastest", "label", OC));
		SocialTests.AtRest(OC, "CommonItem"); // the award square's template (its copies are shown)
		Press("startBtn", null, OC);
		Assert.Contains("active_sid: 2410", ActivityTests2.SentOnce("/sgame/active_port/get_could_jion"));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("OceanColumnsFightView") && !Under("beginPanel", null, "OceanColumnsFightView").gameObject.activeSelf, 900));
		Transform normal = Under("normal", null, "OceanColumnsFightView");
		Assert.Empty(TestGame.ShownOf(normal, "pausePanel")); // no pause pressed
		Press("normal", "closeBtn", "OceanColumnsFightView"); // pause
		Assert.Equal(new[] { "pausePanel" }, TestGame.ShownOf(normal, "pausePanel"));
		Press("pausePanel", "nextBtn", "OceanColumnsFightView"); // resume
		Assert.Empty(TestGame.ShownOf(normal, "pausePanel"));
		for (int i = 0; i < 3; i++) Press("tower", null, "OceanColumnsFightView");
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/sea_pillar").Length > 0, 1500));
		Assert.Contains("active_sid: 2410, common_skill: 3", Sent("/sgame/active_port/sea_pillar").Single());
		Assert.True(TestGame.RunUntil(() => OceanColumnsModel.inst.MyLeftPlayTimes == 1));
		Transform over = Under("OceanColumnsOverView(Clone)", "Content", "OceanColumnsFightView"); // the reply's win: its panel alone
		Assert.Equal(new[] { true, false, false }, new[] { "winPanel", "failPanel", "timeOver" }.Select(p => over.Find(p).gameObject.activeSelf));
		SocialTests.AtRest("OceanColumnsFightView", "CommonItem", "OceanColumnsOverView"); // the result's award square's and the result's templates (their copies are shown)
		TestGame.Stop();
	}

	/// <summary>The mouse pressed at a part of the sea pillar's fight and let go <paramref name="up"/> pixels higher, on what its ray met.</summary>
	static void PressAt(string part, float up = 0)
	{
		GameObject hit = TestGame.PointAt(Under(part, null, "OceanColumnsFightView"));
		Assert.Equal(part, hit.name);
		UICamera.Press(hit, true);
		Input.mousePosition += new Vector3(0, up);
		UICamera.Press(hit, false);
		if (up == 0) UICamera.Click(hit);
		Engine.Frame();
	}

	[Fact]
	public void Sea_pillar_taps_on_the_pillar_fill_the_energy_and_a_swipe_up_on_its_bar_fires_the_ultimate()
	{
		OpenFromCity("OceanColumns", OC);
		Press("startBtn", null, OC);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("OceanColumnsFightView") && !Under("beginPanel", null, "OceanColumnsFightView").gameObject.activeSelf, 900));
		for (int i = 0; i < 10; i++) PressAt("tower"); // energy 10 a tap, full at 100 (OceanColumnsConfig)
		Assert.Equal(OceanColumnsModel.inst.MaxEnergy, OceanColumnsModel.inst.CurEnergy);
		PressAt("bg", 100);
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/sea_pillar").Length > 0, 1500));
		Assert.Contains("common_skill: 2, kill_skill: 8, super_skill: 1", Sent("/sgame/active_port/sea_pillar").Single()); // a tap at the kill energy (30) on is a kill skill
		TestGame.Stop();
	}

	[Fact]
	public void Sea_pillar_without_a_try_says_so_and_sends_nothing()
	{
		OpenFromCity("OceanColumns", OC, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{120,25,2,300,[]}", "{120,25,0,300,[]}")));
		Press("startBtn", null, OC);
		Assert.True(Tip("No tries left today."));
		Assert.Empty(Sent("/sgame/active_port/get_could_jion"));
		Ranked("btns", "rankBtn", OC, () => TestGame.Reads("00:20"));
		Ranked("btns", "awardBtn", OC, () => BaseView.showViewDic[OC].GetComponentInChildren<OceanColumnsAwardView>() != null);
		Press("btns", "helpBtn", OC);
		SocialTests.AtRest(OC, "OceanColumnsAwardView", "OceanColumnsRankView", "CommonRuleWidget"); // the awards', the rank's and the rules' templates (a copy of each shown)
		TestGame.Stop();
	}

	[Fact]
	public void Sea_pillar_combo_claim_that_wins_a_hero_shows_no_square_template_beside_her()
	{
		OpenFromCity("OceanColumns", OC, Replies("/sgame/active_port/get_kiki_score_award", "[{rmb,10},{hero,\"104\",3,1}]")); // and Dalia (held)
		Ranked("btns", "awardBtn", OC, () => BaseView.showViewDic[OC].GetComponentInChildren<OceanColumnsAwardView>() != null);
		Press("clickRoot", "scroll/1/getBtn", OC); // the 100 combo tier, reached (120)
		Assert.Contains("active_sid: 2410, score: 100", ActivityTests2.SentOnce("/sgame/active_port/get_kiki_score_award"));
		CommonHeroShowAnim show = LotteryTests.Showcase();
		Assert.Empty(TestGame.ShownOf(show.GetComponentInParent<CommonGetAwardView>(), "Item")); // the popup's award square template, beside the showcase
		TestGame.Stop();
	}
}
