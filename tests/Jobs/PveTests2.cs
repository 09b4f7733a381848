extern alias gs;
using System.Linq;
using UnityEngine;
using Xunit;

public class PveTests2
{
	// Missing art: the tower's enemy stands, one layout per enemy count with a slot per enemy.
	static void TowerArt()
	{
		var models = ((GameObject)Resources.Load("UI/ClimbTowerView")).transform.Find("Content/Roles/Models");
		models.Find("1/0"); models.Find("2/0"); models.Find("2/1");
	}

	static void OpenTower(string replies = null)
	{
		ActivityTests.OpenFromCity("ClimbTower", "ClimbTowerView", replies, TowerArt);
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("ClimbTowerView", "Name").text != "", 300));
	}

	/// <summary>Taps heroes in the team picker a screen opened.</summary>
	static void Pick(string view, params string[] sids)
	{
		RecordRole[] roles = null;
		Assert.True(TestGame.RunUntil(() => (roles = BaseView.showViewDic[view].GetComponentsInChildren<RecordRole>(true).Where(r => r.Role != null).ToArray()).Length >= 5, 300));
		foreach (RecordRole r in roles) if (sids.Contains(r.Role.Sid)) UICamera.Click(r.transform.Find("hero").gameObject);
	}

	[Fact]
	public void The_tower_shows_its_floor_and_round_and_a_fight_sends_the_chosen_heroes()
	{
		OpenTower();
		Assert.Equal("Floor of Aries", EquipmentTests.Label("ClimbTowerView", "Content/Top/FloorInfo/Name"));
		Assert.Equal("4", EquipmentTests.Label("ClimbTowerView", "Content/Bottom/Fight/Num"));
		Assert.Equal("Round 1", EquipmentTests.Label("ClimbTowerView", "Content/RoundInfo/Number"));
		Assert.Equal("800", EquipmentTests.Label("ClimbTowerView", "Content/RoundInfo/FightValue"));
		TestGame.Click("ClimbTowerView", "Fight");
		Pick("ClimbTowerView", "102", "103");
		EquipmentTests.PressAt("ClimbTowerView", "ChooseRole(Clone)/Content/attack");
		ActivityTests.Confirm();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView") && !TestGame.Shown("ClimbTowerView"), 900));
		Assert.Contains("array: \"10", ActivityTests.Sent("/sgame/bloody_palace/fight").Single());
		Assert.Equal(2, ClimbTowerModel.Inst.FightCount);
		Assert.Equal(1, ClimbTowerModel.Inst.GetRoleRemainingFightCount("102"));
		Assert.Equal("Defeat every enemy.", EquipmentTests.Label("BattleView", "Content/Tittle/FighterEx/show/Label"));
		TestGame.Stop();
	}

	[Fact]
	public void With_the_days_fights_used_the_tower_refuses_a_fight_with_its_message()
	{
		OpenTower(ActivityTests.Replies("/sgame/bloody_palace/get_info", ActivityTests.Changed("/sgame/bloody_palace/get_info", " 1,            % fights used", " 5, % fights used")));
		Assert.Equal("0", EquipmentTests.Label("ClimbTowerView", "Content/Bottom/Fight/Num"));
		EquipmentTests.PressAt("ClimbTowerView", "Content/Bottom/Fight");
		Assert.True(ActivityTests.Tip("No fights left today."));
		Assert.Empty(ActivityTests.Sent("/sgame/bloody_palace/fight"));
		TestGame.Stop();
	}

	[Fact]
	public void A_hero_with_no_tower_fights_left_stays_out_of_the_team()
	{
		OpenTower(ActivityTests.Replies("/sgame/bloody_palace/get_info", ActivityTests.Changed("/sgame/bloody_palace/get_info", "[{\"101\",1}]", "[{\"101\",2}]")));
		TestGame.Click("ClimbTowerView", "Fight");
		Pick("ClimbTowerView", "101");
		Assert.True(ActivityTests.Tip("This hero has no fights left today."));
		Assert.Equal("0", EquipmentTests.Label("ClimbTowerView", "ChooseRole(Clone)/Content/fighting/val"));
		TestGame.Stop();
	}
}
