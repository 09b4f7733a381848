/// <summary>
/// Holds one leaderboard entry: identity, level, tower progress and total fight time.
/// </summary>
public class ClimbTowerData
{
	public class Rank
	{
		public string Uid;
		public string Nickname;
		public string Icon;
		public int Lv;
		public int CurFloorIndex;
		public int CurLevelIndex;
		public int TotalFightTime;
	}
}
