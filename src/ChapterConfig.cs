/*
 * Holds one chapter's configuration fields; ChangeId replaces id with the given string and leaves
 * every other field as it was.
 */
using Lorbebex;

public class ChapterConfig : GameConfigData, IVariableCfg
{
	public string id;

	public int index;

	public string nextCId;

	public string extId;

	public string name;

	public string style;

	public string desc;

	public string icon;

	public string[] openCon;

	public string StoryChapterBg;

	public string StoryShowRole;

	public void ChangeId(string sid)
	{
		this.id = sid;
	}
}
