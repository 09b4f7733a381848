/*
 * Holds one hero entry's data: the role list, isCanCall, index, role data and config, all set
 * together by UpdateData. orderByData defaults to 10.
 */
using System.Collections.Generic;

public class HeroBgItemData
{
	public int orderByData = 10;
	public List<RoleConfig> roleList;
	public int isCanCall;
	public int index;
	public RoleData roleData;
	public RoleConfig roleConfig;

	public void UpdateData(List<RoleConfig> roleList, int isCanCall, int index, RoleData roleData, RoleConfig roleConfig)
	{
		this.roleList = roleList;
		this.isCanCall = isCanCall;
		this.index = index;
		this.roleData = roleData;
		this.roleConfig = roleConfig;
	}
}
