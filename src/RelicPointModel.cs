/*
 * RelicPointData describes one capturable point: its captor, its config, its battle counters and
 * its roles, with work time, win rates and total fighting derived on read. RelicTeamData links a
 * team index to the point it holds and to the role ids it uses. Its fighting total is resolved
 * through BagModel.
 */
using System.Collections.Generic;

public class RelicPointData
{
	public string Id;
	public string CaptureUserId;
	public string CaptureUserName;
	public string CaptureUserServer;
	public int CaptureUserLv;
	public string CaptureUserStyle;
	/// <summary>
	/// Looked up by id in the constructor. RelicRoomView treats a null value as an uncaptured slot.
	/// </summary>
	public RelicPointCfg DB;

	public int AttackCount;
	public int AttackWinCount;
	public int GuardCount;
	public int GuardWinCount;
	public long WorkBeginTime;
	public int WorkTime {
		get {
			// Seconds elapsed since WorkBeginTime, capped by the WorkMaxTime config. For example,
			// with a cap of 7200 and a start 9000 s ago, the result is 7200.
			return (int)FMath.Min (GameConfig.get<RelicCfg> ("WorkMaxTime").num, STime.getNowUnixTime () - WorkBeginTime);
		}
	}

	public int AttackWinRate {
		get {
			// A percentage truncated to an integer, with 0 when no attacks were made. For example,
			// 2 wins out of 3 attacks gives 66.
			return AttackCount == 0 ? 0 : (int)((float)AttackWinCount / AttackCount * 100);
		}
	}

	public int GuardWinRate {
		get{
			return GuardCount == 0 ? 0 : (int)((float)GuardWinCount / GuardCount * 100);
		}
	}

	public string Name {
		get {
			return Lang.get ("Relic_PointName") + Id;
		}
	}

	public int FightValue {
		get {
			int fight = 0;
			// Null role entries are skipped and add nothing to the total.
			for (int i = 0; i < Roles.Count; i++) {
				var data = Roles [i];
				if (data != null)
					fight += data.Fighting;
			}
			return fight;
		}
	}

	public List<RoleData> Roles = new List<RoleData>();

	public RelicPointData (string id)
	{
		Id = id;
		DB = RelicPointCfg.Get (id);
	}
}

public class RelicTeamData
{
	public int TeamIndex;

	public int FightValue {
		get {
			var fight = 0;

			for (int i = 0; i < Roles.Count; i++) {
				// Role ids that are not found in the bag are skipped.
				var data = BagModel.inst.GetRoleDataBySid (Roles [i]);
				if (data != null)
					fight += data.Fighting;
			}

			return fight;
		}
	}

	public RelicPointData PointData;
	public List<string> Roles = new List<string> ();
}
