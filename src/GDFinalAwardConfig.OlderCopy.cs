/// <summary>
/// Config row for a final-stage rank reward tier: rank range and reward entries.
/// </summary>
public class GDFinalAwardConfig : ConfigData {
		public int rankMin;
		public int rankMax;
		public int[][] rwardArr;
};
