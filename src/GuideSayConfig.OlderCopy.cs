/// <summary>
/// Config row for a guide speech bubble: type, text, typing speed and position.
/// </summary>
public class GuideSayConfig : ConfigData {
		public int id;
		public int level;
		public int type;
		public string msg;
		public float speed;
		public UnityEngine.Vector3 pos;
};
