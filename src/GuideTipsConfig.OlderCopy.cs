/// <summary>
/// Config row for a guide tip: text, position, rotation entries and anchor.
/// </summary>
public class GuideTipsConfig : ConfigData {
		public int id;
		public int level;
		public string text;
		public UnityEngine.Vector3 pos;
		public float[][] rotation;
		public int anchor;
};
