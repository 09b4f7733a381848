/*
 * Drives the achievement and friend-battle screens through the test harness, then checks what they
 * show, what they send and what the models hold afterwards. OpenAchievements logs a player in
 * through EquipmentTests.OpenHub and can override the complete_achievement reply. It then opens
 * the achievements from the artifact hub and waits for three active stage rows. Rows, Text and
 * SelectedKinds read the live view from BaseView.showViewDic on every call, so they also see the
 * rows rebuilt after a claim. OpenFriendCard gives a player the chosen exp, opens the friend list
 * and clicks Alice's head to reach her battle card. Each test ends with TestGame.Stop.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Social, continued: achievements, the friend battle.</summary>
public class SocialTests2
{
	/// <summary>Achievements from the artifact hub of a level-45 player: the adventure kind, its stage rows shown.</summary>
	static Transform[] OpenAchievements(string replies = null)
	{
		// The reply hook is passed only when replies is not null; it sets the complete_achievement
		// route's reply in the folder r to that term.
		EquipmentTests.OpenHub(true, replies == null ? null : (string r) => TestGame.Reply(r, "/sgame/achievement/complete_achievement", replies));
		EquipmentTests.PressAt("ArtifactMainEntryView", "Content/grid/Achieve");
		// Waits, up to the limit of 600, for the view and its three active rows together; the rows
		// are read again afterwards rather than taken from inside the wait.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("AchievementView") && Rows().Length == 3, 600));
		return Rows();
	}

	/// <summary>
	/// Only active children count, so hidden rows are skipped; the array follows hierarchy order,
	/// which the tests treat as the order on screen.
	/// </summary>
	static Transform[] Rows() => BaseView.showViewDic["AchievementView"].transform.Find("Content/aRoot/achieveRoot").Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();

	static string Text(Transform row, string path) => row.Find(path).GetComponent<UILabel>().text;

	/// <summary>
	/// Returns one flag per tab, in the order adventure, developed, achieve; a flag is true when
	/// that tab's selectBg is active.
	/// </summary>
	static bool[] SelectedKinds() => new[] { "adventureBtn", "developedBtn", "achieveBtn" }.Select(b => BaseView.showViewDic["AchievementView"].transform.Find("Content/leftBg/" + b + "/selectBg").gameObject.activeSelf).ToArray();

	[Fact]
	public void Achievements_list_the_stage_rows_claimable_first_and_one_is_claimed()
	{
		var rows = OpenAchievements();
		// Hero 101's power is read before the claim, after OnUpdateProp, so the title bonus can be
		// checked as a difference further down.
		int power = BagModel.inst.GetRoleDataBySid("101").OnUpdateProp().Fighting;
		Assert.Equal(new[] { "Stage Hunter I", "Stage Hunter II", "First Steps" }, rows.Select(r => Text(r, "name")));
		// The claimable row comes first (3/3), then the unfinished one (3/20), then the one
		// already claimed.
		Assert.Equal(new[] { "3/3", "3/20", "Claimed" }, rows.Select(r => ActivityTests.Plain(Text(r, "progress"))));
		Assert.Equal("Not done", Text(rows[1], "getBtn/label"));
		SocialTests.AtRest("AchievementView", "CommonGetAwardView", "CommonItem", "CommonUserTittle", "Content/itemRoot/btnItem", "Content/itemRoot/achieveItem", "CommonRuleWidget");
		// Holding the first row's title shows its tip: the title and its one bonus, no blank row template beside it.
		UICamera.Press(rows[0].Find("titleBg").gameObject, true);
		Transform tip = Object.FindObjectOfType<TitleTipsView>().transform.Find("Content");
		Assert.Equal("Stage Hunter", Text(tip, "title"));
		Assert.Equal(new[] { "[EFDF9E]HP[-]   [4ADD06]+200[-]" }, tip.Find("grid").Cast<Transform>().Select(t => t.GetComponent<UILabel>().text));
		Assert.False(tip.Find("item").gameObject.activeSelf);
		UICamera.Press(rows[0].Find("titleBg").gameObject, false);
		// The press is released before the claim button is clicked, so the tip no longer stands
		// over the row.
		UICamera.Click(rows[0].Find("getBtn").gameObject);
		// The claim counts as done once the model records achievement 1001 as completed.
		Assert.True(TestGame.RunUntil(() => AchievementModel.inst.HadCompleteAchieveDic.ContainsKey("1001")));
		Assert.Equal("/sgame/achievement/complete_achievement {sid: 1001}", ActivityTests.Sent("/sgame/achievement/complete_achievement").Single());
		Assert.True(TitleModel.inst.HadGetTitle.ContainsKey("2"));
		// For example, a power of P before the claim must become P + 40, since 0.2 × 200 = 40.
		Assert.Equal(power + 0.2 * 200, BagModel.inst.GetRoleDataBySid("101").Fighting); // title 2: HP +200 for every hero, MaxHp weighing 0.2 (RoleDataFighting)
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["AchievementView"].GetComponentInChildren<CommonGetAwardView>() != null));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["AchievementView"].GetComponentInChildren<CommonGetAwardView>(), "HeroAnim")); // its hero showcase's template: no hero won
		// The second argument is the failure message, listing each row as name:progress; after the
		// claim the list is rebuilt with Stage Hunter II at the top.
		Assert.True(TestGame.RunUntil(() => Rows().Length == 3 && Text(Rows()[0], "name") == "Stage Hunter II"), string.Join(",", Rows().Select(r => Text(r, "name") + ":" + Text(r, "progress"))));
		Assert.Equal(new[] { "3/20", "Claimed", "Claimed" }, Rows().Select(r => ActivityTests.Plain(Text(r, "progress"))));
		TestGame.Stop();
	}

	[Fact]
	public void An_unfinished_achievement_is_not_claimed_and_a_claim_the_server_refuses_changes_nothing()
	{
		// The error term is the server's reply to any claim, so a claim that reaches the server is
		// refused.
		var rows = OpenAchievements("achivement_complete_condition_error");
		// Row 1 is unfinished (3/20), so this click sends nothing; only the click on row 0 reaches
		// the server, as the Single below shows.
		UICamera.Click(rows[1].Find("getBtn").gameObject);
		UICamera.Click(rows[0].Find("getBtn").gameObject);
		Assert.True(ActivityTests.Tip("This achievement is not done yet."));
		Assert.Equal("/sgame/achievement/complete_achievement {sid: 1001}", ActivityTests.Sent("/sgame/achievement/complete_achievement").Single());
		// The refused claim leaves the model and row 0's 3/3 as they were.
		Assert.False(AchievementModel.inst.HadCompleteAchieveDic.ContainsKey("1001"));
		Assert.Equal("3/3", ActivityTests.Plain(Text(Rows()[0], "progress")));
		TestGame.Stop();
	}

	[Fact]
	public void The_growth_achievements_count_the_player_s_level()
	{
		OpenAchievements();
		Assert.Equal(new[] { true, false, false }, SelectedKinds()); // the adventure kind's tab alone lit
		EquipmentTests.PressAt("AchievementView", "Content/leftBg/developedBtn");
		// The developed tab holds two rows, with Rising Star first.
		Assert.True(TestGame.RunUntil(() => Rows().Length == 2 && Text(Rows()[0], "name") == "Rising Star"));
		Assert.Equal(new[] { false, true, false }, SelectedKinds());
		// Both rows count the player's level of 45, against targets of 10 and 60; the first is
		// already met, so it reads Claim.
		Assert.Equal(new[] { "45/10", "45/60" }, Rows().Select(r => ActivityTests.Plain(Text(r, "progress"))));
		Assert.Equal("Claim", Text(Rows()[0], "getBtn/label"));
		Assert.True(BaseView.showViewDic["AchievementView"].transform.Find("Content/leftBg/developedBtn/redPoint").gameObject.activeSelf);
		TestGame.Stop();
	}

	/// <summary>The card of Alice (level 12) from her head in the friend list, for a player of <paramref name="exp"/>.</summary>
	internal static Transform OpenFriendCard(int exp)
	{
		// The reply folder is built for a player of the given exp before the friend list is
		// opened.
		string replies = PvpTests.Player(exp, TestGame.Replies());
		var alice = SocialTests.OpenFriends(replies).Single(r => r.m_playerName.text == "Alice");
		// Clicks the first button in Alice's head that has a click callback.
		UICamera.Click(alice.GetComponentsInChildren<CommonUserHead>().Single().GetComponentsInChildren<FUIButton>().First(b => b.OnClickCallback != null).gameObject);
		BuddyBattleInfoView card = null;
		// card is assigned inside the wait, which ends once the card exists and names Alice, or
		// after the limit of 300.
		Assert.True(TestGame.RunUntil(() => (card = BaseView.showViewDic["BuddySystemView"].GetComponentInChildren<BuddyBattleInfoView>()) != null && Text(card.transform, "Content/UserInfo/Name") == "Alice", 300));
		return card.transform;
	}

	[Fact]
	public void A_friend_s_card_shows_her_defence_and_below_the_arena_s_level_no_fight_starts()
	{
		// With 1200 exp the player is below the arena level that the tip names.
		var card = OpenFriendCard(1200);
		Assert.Equal("3500", Text(card, "Content/UserInfo/DefensivePower/Value"));
		Assert.Equal(new[] { "12", "10" }, card.Find("Content/Team/scroll/Grid").Cast<Transform>().Select(r => Text(r, "hero/lv")));
		// Star counts follow the same order as the levels above: 2 stars for the level 12 hero, 1
		// for the level 10 hero.
		Assert.Equal(new[] { 2, 1 }, card.Find("Content/Team/scroll/Grid").Cast<Transform>().Select(r => r.Find("hero/starBack/starGrid").childCount));
		UICamera.Click(card.Find("Content/battleBtn").gameObject);
		Assert.True(ActivityTests.Tip("Fights with friends open with the arena at level 10."));
		// The refused fight sends no fight request at all.
		Assert.Empty(ActivityTests.Sent("/sgame/relations/fight"));
		TestGame.Stop();
	}

	[Fact]
	public void A_friend_battle_is_fought_out_by_the_team_picked()
	{
		// 5500 exp is enough to open the fight, and three fights are left.
		var card = OpenFriendCard(5500);
		Assert.Equal("Fight (3 left)", Text(card, "Content/battleBtn/Label"));
		UICamera.Click(card.Find("Content/battleBtn").gameObject);
		// Picks heroes 103 and 104 in the team picker.
		PveTests2.Pick("BuddySystemView", "103", "104");
		TestGame.Click("BuddySystemView", "attack");
		ActivityTests.Confirm(); // two of five places: fight anyway
		Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectsOfType<BuddyBattleLoadingView>().Any(v => v.transform.Find("RoleTex/SayLeft/Say").GetComponent<FUILabel>().text == "My blade is ready. Let us begin!"), 300)); // the player's look, Arlen, says his line as the fight loads
		Assert.False(UnityEngine.Object.FindObjectOfType<BuddyBattleLoadingView>().transform.Find("RoleTex/SayRight").gameObject.activeSelf); // the rival's bubble: only with his line, after Arlen's
		// Waits up to 30 × 120 for the fought-out battle to reach the game-over screen.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GameOverView"), 30 * 120));
		Assert.Contains("array: \"103,104\"", ActivityTests.Sent("/sgame/relations/fight").Single());
		// The battle's own side holds 103 and 104 in the order picked.
		Assert.Equal(new[] { "103", "104" }, BattleSceneManager.inst.Scene.MyRoles[0][0].Select(r => r.Sid));
		Assert.Equal("33000", BattleSceneManager.inst.LevelDB.id);
		// Camp 1 is checked together with the win view below, so the player's side won.
		Assert.Equal(1, BattleSceneManager.inst.GameOverCamp);
		Assert.NotEmpty(BaseView.showViewDic["GameOverView"].GetComponentsInChildren<GameWinView>(true));
		Assert.True(BuddySystemModel.s_instance.isBuddyBattle);
		TestGame.Stop();
	}
}
