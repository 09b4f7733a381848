/*
 * When the buff starts, it reads an integer from DB.scriptArgs[0] and dispatches it as an arrow
 * count change.
 */
using UnityEngine;

public class ArcheryAddArrowBuff : ArcheryBuff
{
	/// <summary>
	/// 增加箭数目 
	/// </summary>
	private int addCount;

	public override void Init (ArcheryManager manager, ArcheryBuffConfig configData, float startTime, BalloonSpecialType type)
	{
		base.Init (manager, configData, startTime, type);
		addCount = ClassStaticEx.ToInt (DB.scriptArgs [0]);
		m_Event.Dispatch (eEventName.ArcheryArrowCountChange, new object[]{addCount});
	}
}
