//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// One row per gift-guide reward, holding only the path of its corner effect.
/// </summary>
public class VipGiftGuideRewardConfig : GameConfigData //v集合返回派发条件
{
    ///v 唯一标识	
	public string sid;
    
    ///v 挂角特效路径	
	public string effectPath;

}
