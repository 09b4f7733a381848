using System.Linq;
using UnityEngine;
using Xunit;
using static ActivityTests;

/// <summary>Mini-games, continued: archery's shooting range, the Miss Yarn dice board.</summary>
public class MiniGameTests2
{
	const string AR = "ArcheryView";

	/// <summary>The mouse pressed at a point of the screen, held <paramref name="frames"/> frames and let go.</summary>
	static void Shoot(Vector3 at, int frames)
	{
		Input.mousePosition = at;
		Engine.KeyDown = KeyCode.Mouse0;
		TestGame.RunUntil(() => false, frames);
		Engine.KeyUp = KeyCode.Mouse0;
		Engine.Frame();
	}

	[Fact]
	public void Archery_a_shot_at_a_balloon_scores_one_behind_the_bow_is_none_and_the_game_s_end_sends_the_score()
	{
		OpenFromCity("ArcheryBtn", AR);
		Press("StartBtn", null, AR);
		ArcheryBalloon balloon = null;
		Assert.True(TestGame.RunUntil(() => (balloon = ArcheryManager.Inst?.m_CurBalloonList.FirstOrDefault()) != null, 300));
		Shoot(UICamera.mainCamera.WorldToScreenPoint(ArcheryManager.Inst.arrowRoot.position) - new Vector3(100, 0, 0), 3); // behind the bow: no shot
		Assert.Equal("10", Text("ArcheryBattleView(Clone)", "Content/ArrowCount", AR));
		SocialTests.AtRest(AR, "ArcheryBattleView"); // the game's template: the start showed a copy
		TestGame.PointAt(balloon.m_Root); // the balloon on the screen, the pointer on it
		Shoot(Input.mousePosition, 3);
		Assert.True(TestGame.RunUntil(() => ArcheryModel.Inst.m_CurScore == 10, 60));
		Assert.Equal("9", Text("ArcheryBattleView(Clone)", "Content/ArrowCount", AR));
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/archery").Any(), 2400));
		Assert.Matches("consume_balls: 1, consume_time: 6[34], score: 10}", Sent("/sgame/active_port/archery").Single()); // 60 s and the count-down
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[AR].GetComponentsInChildren<ArcheryStatisticView>().Any(), 60));
		Assert.Equal("Score: 10", Text("CurScore", null, AR));
		Assert.Equal("Plays left: 1", Text("SurplusCount", null, AR));
		Assert.Equal("Time is up!", Text("Desc", null, AR));
		TestGame.Stop();
	}

	/// <summary>Every arrow shot past the balloons: the last one gone past the screen's edge ends the game before its time.</summary>
	[Fact]
	public void Archery_the_last_arrow_gone_ends_the_game()
	{
		string dir = TestGame.Replies();
		OpenFromCity("ArcheryBtn", AR, dir);
		Press("StartBtn", null, AR);
		Assert.True(TestGame.RunUntil(() => ArcheryManager.Inst?.m_CurBalloonList.Any() == true, 300));
		for (int arrow = 0; arrow < 10; arrow++) { Shoot(new Vector3(1000, 700, 0), 3); TestGame.RunUntil(() => false, 20); } // up and right, over the balloon
		TestGame.Reply(dir, "/sgame/active_port/get_start_end_time", (STime.getNowUnixTime() - ArcheryModel.Inst.m_StartTime).ToString()); // the server's count of the seconds played
		Assert.True(TestGame.RunUntil(() => Sent("/sgame/active_port/archery").Any(), 300));
		Assert.Contains("consume_balls: 0", Sent("/sgame/active_port/archery").Single());
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[AR].GetComponentsInChildren<ArcheryStatisticView>().Any(), 60));
		Assert.Equal("No arrows left!", Text("Desc", null, AR));
		TestGame.Stop();
	}

	const string MY = "MissYarnView";

	/// <summary>A fight pending on the board (get_actives) opens the picker; Attack with 101 and 102 loads the board fight
	/// (lost: the attack's reply names one level-1 hero), played to its result, sent once; Next returns to the board, the fight settled (on tile 4: a loss moves her back by its result's tiles, a win nowhere).</summary>
	[Theory]
	[InlineData(1)]
	[InlineData(0)]
	public void Miss_Yarn_fights_the_pending_fight_then_rolls_walks_three_tiles_and_the_gift_there_is_claimed(int won)
	{
		const string Act = "/sgame/active_saorigo_port/event_saori_go_act";
		const string Map = "/sgame/active_saorigo_port/get_saori_info";
		const int tile = 4, back = 2; // fought on tile 4; a loss's result (the shipped fight/result.sid=39228) names 2 tiles back
		string replies = Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "0,0,0,0,[],0,[]}}}", "0,0," + tile + "," + tile + ",[],2,[]}}}"),
			Map, Changed(Map, "{5,6}]", "{5,6},{7,6}]")); // a lucky tile where either roll of 3 lands
		if (won == 0) TestGame.Reply(replies, Act + ".array", Changed(Act + ".array", "[{\"h$array\",\"$array\",5,", "[{\"h101\",\"101\",1,"));
		OpenFromCity("MissYarn", MY, replies);
		PveTests2.Pick(MY, "101", "102");
		string log = TestGame.Logged(() =>
		{
			EquipmentTests.Tap<ChooseRoleWigets>(MY, "attack");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView") && BattleSceneManager.inst.Scene != null, 900));
			Assert.Contains("array: \"101,102\"", Sent(Act).Single());
			if (won == 1) Assert.Equal(new[] { "101", "102" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid).OrderBy(s => s));
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
			Assert.Equal(won, BattleSceneManager.inst.GameOverCamp);
			Assert.Contains("sid: 39228", Sent("/sgame/fight/result").Single());
			TestGame.Click("GameOverView", "next");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown(MY) && !TestGame.Shown("GameOverView") && !TestGame.Shown("BattleView"), 900));
		});
		Assert.DoesNotContain("Exception", log);
		Assert.Single(Sent("/sgame/fight/result"));
		Assert.Equal(MYEventData.EventType.None, MissYarnModel.inst.lastTriggerType);
		int end = won == 1 ? tile : tile - back; // a lost fight moves her back by its result's tiles, a won one nowhere
		Assert.True(TestGame.RunUntil(() => MissYarnModel.inst.moveCount == end && !MissYarnModel.inst.isMove, 600));
		Assert.True(TestGame.RunUntil(() => Text("RankLabel", null, MY) == "Rank: 3"));
		Assert.Equal("Roll (1 left)", Text("PlayBtn", "Label", MY));
		Press("PlayBtn", null, MY);
		Assert.Contains("after: 18", Sent("/sgame/active_saorigo_port/roll_saori_go").Single());
		Assert.True(TestGame.RunUntil(() => Sent(Act).Length == 2, 600));
		Assert.Equal(end + 3, MissYarnModel.inst.moveCount);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[MY].GetComponentsInChildren<YarnLuckWidget>().Any(), 60));
		SocialTests.AtRest(MY, "luck", "item"); // the lucky tile's award page's and its award square's templates (their copies are shown)
		Assert.Equal(520 + 20 * won, UserInfoModel.inst.RMB); // a won fight adds its result's 20
		Assert.Equal("Roll (0 left)", Text("PlayBtn", "Label", MY));
		TestGame.Stop();
	}

	/// <summary>Her three tips rest hidden. A press on the board's gift tile (tile 3 of get_saori_info, in the middle segment) shows its
	/// event's tip, the skill points' button its tip, a buff held (a Saint's Aid, get_actives) its tip; each release hides it.</summary>
	[Fact]
	public void Miss_Yarn_a_press_on_a_board_tile_shows_its_event_s_tip()
	{
		OpenFromCity("MissYarn", MY, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{3,{1,1765500000,0,0,0,0,[],", "{3,{1,1765500000,0,0,0,0,[{4,1}],")));
		GameObject[] tips = { Under("TipsRoot", "desc", MY).gameObject, Under("TipsRoot", "pointDesc", MY).gameObject, Under("BuffRoot", "buffDesc", MY).gameObject };
		Assert.DoesNotContain(tips, t => t.activeSelf);
		SocialTests.AtRest(MY, "Content/PrefabRoot/Skill", "Content/PrefabRoot/Buff"); // the skill and buff rows' templates (their copies are listed)
		foreach (GameObject held in new[] { Under("PointBtn", null, MY).gameObject, Object.FindObjectOfType<YarnBuff>().transform.Find("Buff").gameObject })
		{
			UICamera.Press(held, true);
			Assert.Equal(new[] { false, held.name == "PointBtn", held.name == "Buff" }, tips.Select(t => t.activeSelf));
			UICamera.Press(held, false);
			Assert.DoesNotContain(tips, t => t.activeSelf);
		}
		Assert.Equal("Saint's Aid", Text("buffDesc", "name", MY));
		Transform news = Under("TipsRoot", "tips", MY); // her news ticker: hidden until a line is pushed, then that line scrolls by
		Assert.False(news.gameObject.activeSelf);
		TestGame.Server.Push("active_saorigo", "\"Kira reached tile 30\"");
		Assert.True(TestGame.RunUntil(() => news.gameObject.activeSelf && Text("TipsRoot", "tips/Panel/Label", MY) == "Kira reached tile 30", 120));
		YarnMapItem tile = Object.FindObjectsOfType<YarnMapItem>().Single(i => i.index == 3 && i.transform.parent.name == "2");
		Input.mousePosition = Object.FindObjectOfType<YarnMapController>().transform.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(tile.transform.position);
		Engine.KeyDown = KeyCode.Mouse0;
		Engine.Frame();
		Assert.True(Under("TipsRoot", "desc", MY).gameObject.activeSelf);
		Assert.Equal("Gift", Text("TipsRoot", "desc/bg/Container/title", MY));
		Engine.KeyUp = KeyCode.Mouse0;
		Engine.Frame();
		Assert.False(Under("TipsRoot", "desc", MY).gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void Miss_Yarn_buys_a_die_at_the_day_s_first_price()
	{
		OpenFromCity("MissYarn", MY);
		SocialTests.AtRest(MY, "skill", "help", "small", "small/Content/Prefab", "rank", "rank/Prefab/rank", "rank/Prefab/move", "ques", "ques/award", "ques/award/item",
			"badLuck", "award", "award/Item", "box", "select", "select/item", "chooseRole"); // the popups' and their rows' templates (the code shows their copies)
		Press("AddDiceBtn", null, MY);
		Press("buyBtn1", null, MY);
		Assert.Contains("active_sid: 2411, num: 1", Sent("/sgame/active_saorigo_port/buy_dice_saori_go").Single());
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.RMB == 480)); // the first of [20,40]
		Assert.Equal(1, BagModel.inst.GetItemBySid("3692").count);
		Assert.Equal(1, MissYarnModel.inst.buyCount);
		SocialTests.AtRest(MY, "buy"); // the dice buy popup's template (a copy is shown)
		MiniGameTests.Rules(MY, "help", "HelpBtn");
		Press("AwardBtn", null, MY);
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic[MY].GetComponentInChildren<YarnAwardWidget>() != null, 60));
		SocialTests.AtRest(MY, "rank", "rank/Prefab/rank", "rank/Prefab/move"); // the awards page's and its rows' templates beside their copies
		TestGame.Stop();
	}

	[Fact]
	public void Miss_Yarn_with_no_dice_and_none_to_buy_does_not_roll_but_the_dice_skill_moves_her()
	{
		OpenFromCity("MissYarn", MY, Replies("/sgame/active_port/get_actives", Changed("/sgame/active_port/get_actives", "{3,{1,1765500000,0,", "{3,{0,1765500000,3,").Replace("{{0,2}},[20,40]", "{},[]")));
		Press("PlayBtn", null, MY);
		Assert.True(Tip("No dice left."));
		Assert.Empty(Sent("/sgame/active_saorigo_port/roll_saori_go"));
		Assert.Equal(0, MissYarnModel.inst.moveCount);
		// The dice skill (MissYarnSkillConfig 1, 2 of her 3 skill points): its dialog, then the face picked, 3
		EquipmentTests.Tap<YarnSkill>(MY, "icon");
		EquipmentTests.Tap<YarnTriggerSkillWidget>(MY, "useBtn");
		SocialTests.AtRest(MY, "skill"); // the skill dialog's template beside its copy
		EquipmentTests.Tap<YarnDiceWidget>(MY, "3");
		Assert.Contains("type: 1, move: 3", ActivityTests2.SentOnce("/sgame/active_saorigo_port/skill_saori_go"));
		Assert.True(TestGame.RunUntil(() => MissYarnModel.inst.moveCount == 3 && !MissYarnModel.inst.isMove, 600));
		Assert.Equal(1, MissYarnModel.inst.skillCount);
		TestGame.Stop();
	}
}
