/// <summary>
/// 三界论剑界面玩家信息数据
/// </summary>
public class TWUserData
{
	/// <summary>
	/// Callers set these fields directly; with no constructor, unset strings stay null.
	/// </summary>
	public string uid;
	public string style;
	public int lv;
	public string name;
	public string serverName;
	public int integral;
	public string voiceUrl;
	public int voiceTime;
	//是否为npc
	public bool isNpc;
	//npc冒泡id
	public string npcStr;
}
