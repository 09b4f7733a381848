/*
 * Plain data row linking a role id to a group id.
 */
using Lorbebex;

public class LikingRoleConfig : GameConfigData
{
	public string id;

	public string groupId;
}
