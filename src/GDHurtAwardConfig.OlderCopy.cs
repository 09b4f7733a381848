/// <summary>
/// Config row for a damage reward tier: rank range, optional title icon and rewards.
/// </summary>
public class GDHurtAwardConfig : ConfigData {
		public int rankMin;
		public int rankMax;
		public string titleIcon;
		public int[][] rwardArr;
};
