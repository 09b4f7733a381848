//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// One row of gift-guide display settings; all fields are plain text or numbers read as they stand.
/// </summary>
public class VipGiftGuideConfig : GameConfigData //v集合返回派发条件
{
    ///v 唯一标识	
	public string sid;
    
    ///v 标题	
	public string viewTittle;
    
    ///v 充值显示	
	public string viewDesc;
    
    ///v 角色头像	
	public string roleSid;
    
    ///v 角色名称	
	public string roleName;
    
    ///v 角色星级	
	public int starCount;
    
    ///v 角色描述	
	public string roleDesc;
    
    ///v 奖励推荐描述	
	public string awardDesc;
    
    ///v 按钮显示字段	
	public string btnName;
    
    ///v 额外显示字段	
	public string btnLabel;

}
