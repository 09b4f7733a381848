/// <summary>
/// Config row for a knockout-stage rank reward tier, with rank range, rewards and thirdplace.
/// </summary>
public class GDKnockoutAwardConfig : ConfigData {
		public int rankMin;
		public int rankMax;
		public int[][] rwardArr;
		public int thirdplace;
};
