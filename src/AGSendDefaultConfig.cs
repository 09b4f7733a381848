//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Default blessing text with a per-send count and a one-click batch count.
/// </summary>
public class AGSendDefaultConfig : GameConfigData
{
    ///v 唯一id	
	public string id;
    
	/// <summary>
	/// Send count for the default blessing.
	/// </summary>
	public int count;
    
    ///v 默认祝福语	
	public string defContent;
    
	/// <summary>
	/// Count sent by a single one-click send.
	/// </summary>
	public int oneKeySendCount;
}
