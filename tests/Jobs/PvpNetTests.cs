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
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BattleView") && BattleSceneManager.inst.LevelDB?.id == "34001", 600));
		Assert.False(TestGame.Shown("MainUIView"));
		return BattleSceneManager.inst.PVPNetMng;
	}

	/// <summary>Pushes a server frame; waits until the client frame is <paramref name="synced"/> (pushes come in order, so a later push's frame shows an earlier one was taken).</summary>
	static void Frame(PVPNetSceneManagert pvp, int frame, int synced)
	{
		TestGame.Server.Push("pvp_net_cmd", "ok", "frame", frame.ToString(), "actions", "[\"h101~2~2~0,2\"]"); // "role~head~body~args": auto battle
		Assert.True(TestGame.RunUntil(() => pvp.ServerFrame == synced, 300), "client frame " + pvp.ServerFrame);
	}

	[Fact]
	public void A_pushed_match_loads_the_fight_in_my_camp_and_its_frames_are_synced_in_order()
	{
		PVPNetSceneManagert pvp = Started("10001");
		Assert.Equal(0, pvp.MineCamp);
		Frame(pvp, 1, 3); // server frame 1 is client frame 3
		Frame(pvp, 3, 3); // a frame that skips one is dropped: frame 2 then makes it 6, not 9
		Frame(pvp, 2, 6);
		TestGame.Stop();
	}

	[Fact]
	public void A_match_whose_first_uid_is_the_rivals_puts_the_player_in_camp_1()
	{
		Assert.Equal(1, Started("9001").MineCamp);
		TestGame.Stop();
	}
}
