using UnityEngine;

/// <summary>
/// Holds a held stone item: its sid, item id, count and item config.
/// </summary>
public class StoneInfo
{
	/** sid*/
	public string sid;
	
	/** itemid*/
	public string itemId;
	
	/** 拥有数量*/
	public int count;

	/**装备图标*/
	public ItemConfig baseData;
}
