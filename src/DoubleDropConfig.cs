//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Double-drop settings for one dungeon type and the item sids it covers.
/// </summary>
public class DoubleDropConfig : GameConfigData
{
    ///~267 副本类型	
	public int type;
    
    ///~267 包含的道具	
	public string[] GiveItems;

    /// <summary>
    /// Returns true only on an exact string match; a null or empty GiveItems always yields false.
    /// </summary>
    public bool CheckHave(string itemSid)
    {
        if (GiveItems != null && GiveItems.Length > 0)
        {
            for (int i = 0; i < GiveItems.Length; i++)
            {
                // A null entry in GiveItems would throw here, since Equals is called on the entry
                // itself.
                if (GiveItems[i].Equals(itemSid))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
