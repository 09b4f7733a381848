//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Maps a bounty id to its NPC.
/// </summary>
public class AthenaBountNPCConfig : GameConfigData
{
	///~1 唯一ID	
	public int bount;

    ///~177 本赏金阁对应的NPC的ID	
	public string npcId;
}
