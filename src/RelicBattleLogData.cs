/// <summary>
/// Stores one relic battle record, where IsWin counts camp 1 as the winner when attacking and camp
/// 0 when defending.
/// </summary>
public class RelicBattleLogData
{
	public string Id;
	public int GameOverCamp;
	public string TargetIcon;
	public int TargetLv;
	public string TargetName;
	public long Time;
	public bool IsAtk;
	public string BattleVersion;
	public int PrewarRelicPoint;
	public int PostwarRelicPoint;

	public bool IsWin {
		get {
			return IsAtk?GameOverCamp==1:GameOverCamp==0;
		}
	}
}
