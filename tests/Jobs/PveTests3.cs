extern alias gs;
using System.Linq;
using UnityEngine;
using Xunit;

public class PveTests3
{
	/// <summary>Guard Athena from the challenge hub: its info, then its own scene (level 99999) and screen.</summary>
	static void OpenAthena(string replies = null)
	{
		if (replies == null) TestGame.StartAsReturningPlayer(); else EquipmentTests.MainCity(replies);
		var herald = ((GameObject)Resources.Load("UI/GuardAthenaView")).transform.Find("Herald/herald/childs");
		for (int i = 1; i <= 4; i++) herald.Find(i.ToString()); // stand-in art: the herald's four round slots
		PveTests.OpenTrial(1);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GuardAthenaView") && !TestGame.Shown("SceneLoadingView"), 600));
	}

	const string Athena = "Content/AthenaUIContent/";

	[Fact]
	public void Guard_athena_shows_the_round_under_way_and_a_reset_starts_again_from_round_1()
	{
		OpenAthena();
		Assert.Equal("2", EquipmentTests.Label("GuardAthenaView", Athena + "enemyInfo/Bount"));
		Assert.Equal("12345", EquipmentTests.Label("GuardAthenaView", Athena + "enemyInfo/fight/val"));
		Assert.Equal("Resets left: 2", EquipmentTests.Label("GuardAthenaView", Athena + "guardAgain/count"));
		TestGame.Click("GuardAthenaView", "guardAgain");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView") && EquipmentTests.Label("MessageBoxView", "Content/Content") == "Start the defence again from round 1?", 120));
		ActivityTests.Confirm();
		Assert.True(TestGame.RunUntil(() => EquipmentTests.Label("GuardAthenaView", Athena + "guardAgain/count") == "Resets left: 1", 300));
		Assert.Single(ActivityTests.Sent("/sgame/guard/clear"));
		Assert.Equal(1, GuardAthenaModel.inst.CurrentBount);
		TestGame.Stop();
	}

	[Fact]
	public void With_no_resets_left_guard_athena_offers_the_vip_privileges_and_sends_no_reset()
	{
		OpenAthena(ActivityTests.Replies("/sgame/guard/get_guard_info", ActivityTests.Changed("/sgame/guard/get_guard_info", " 2}", " 0}")));
		TestGame.Click("GuardAthenaView", "guardAgain");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MessageBoxView") && EquipmentTests.Label("MessageBoxView", "Content/Content") == "No resets left today. A higher VIP level gives more.", 120));
		Assert.Empty(ActivityTests.Sent("/sgame/guard/clear"));
		Assert.Equal(2, GuardAthenaModel.inst.CurrentBount);
		TestGame.Stop();
	}
}
