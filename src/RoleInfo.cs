using UnityEngine;

/// <summary>
/// 需要转职的角色信息
/// </summary>
public class RoleInfo
{
	/** 角色Sid*/
	public string Sid;
	
	/** 消耗的经验*/
	public string exp;
	
	/** 消耗的银币*/
	public string money;

	/** 魔神之魂*/
	public int starSoul;

	/**角色图标*/
	public RoleConfig baseData;
	
	public RoleInfo () {
	}
	
	/// <summary>
	/// Copies the sid, exp and config from the role data; money and starSoul are left at their
	/// defaults.
	/// </summary>
	public RoleInfo (RoleData roleData)
	{
		Sid = roleData.Sid;
		exp = roleData.Exp.ToString();
		baseData = roleData.baseData;
    }
}
