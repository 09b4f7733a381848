/*
 * Plain data row for a level's win condition: win type and text, needed and alive sids, counts,
 * role limits and failure display.
 */
using Lorbebex;

public class LevelConditionConfig : GameConfigData
{
	public string id;

	public string levelId;

	public string winDesc;

	public int winType;

	public string[] needSids;

	public string[] aliveSids;

	public int maxNum;

	public int mustNum;

	public int[] RolePosNum;

	public int[] RoleAttackNum;

	public string[] showInFailType;

	public string showContent;
}
