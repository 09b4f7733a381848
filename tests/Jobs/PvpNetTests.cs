using UnityEngine;
using Xunit;

/// <summary>The live PVP battle: nothing opens it; the server pushes the match start and the frames.</summary>
public class PvpNetTests
{
	/// <summary>In the main city, the server starts a match on level 34001 whose camp 0 is the player of the given uid.</summary>
	static PVPNetSceneManagert Started(string camp0Uid)
	{
		EquipmentTests.MainCity();
		TestGame.Server.Push("pvp_net_msg_fight", "{\"" + camp0Uid + "\",{{34001,7,[{\"h101\",\"101\",5,0,0,\"\"}],[[{\"e101\",\"101\",1,0,0,\"\"}]]}}}");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView"), 600));
		Assert.Equal("34001", BattleSceneManager.inst.LevelDB.id);
		Assert.False(TestGame.Shown("MainUIView"));
		return BattleSceneManager.inst.PVPNetMng;
	}

	static void Frame(int frame)
	{
		TestGame.Server.Push("pvp_net_cmd", "ok", "frame", frame.ToString(), "actions", "[\"h101~2~2~0,2\"]"); // "role~head~body~args": auto battle
		TestGame.RunUntil(() => false, 30);
	}

	[Fact]
	public void A_pushed_match_loads_the_fight_in_my_camp_and_its_frames_are_synced_in_order()
	{
		PVPNetSceneManagert pvp = Started("10001");
		Assert.Equal(0, pvp.MineCamp);
		Frame(1);
		Assert.Equal(3, pvp.ServerFrame); // server frame 1 is client frame 3
		Frame(3);
		Assert.Equal(3, pvp.ServerFrame); // a frame that skips one is dropped
		Frame(2);
		Assert.Equal(6, pvp.ServerFrame);
		TestGame.Stop();
	}

	[Fact]
	public void A_match_whose_first_uid_is_the_rivals_puts_the_player_in_camp_1()
	{
		Assert.Equal(1, Started("9001").MineCamp);
		TestGame.Stop();
	}
}
