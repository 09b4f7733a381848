/*
 * Buff that multiplies the score of each arrow hit by scriptArgs[0] until it is destroyed. Each
 * result is truncated to an int, so 7 × 1.5 = 10.5 gives 10.
 */
using UnityEngine;

// 接收参数： 分数倍数 index 0
public class ArcheryMultipleScoreBuff :ArcheryBuff {

	float multiple;
	public override void  Init (ArcheryManager manager, ArcheryBuffConfig configData, float startTime, BalloonSpecialType type)
	{
		base.Init (manager, configData, startTime,type);

		multiple = DB.scriptArgs [0].ToFloat ();
		m_Event.AddEvent (eEventName.ArrowHitTarget, OnHitTarget, 0);	
	}

	public override void  DestroyThis ()
	{
		m_Event.RemoveEvent (eEventName.ArrowHitTarget, OnHitTarget);
		base.DestroyThis ();
	}

	void OnHitTarget(params object[] args)
	{
		ArcheryEventArgs eventArgs = args[0] as ArcheryEventArgs;
		ArcheryScoreData data = eventArgs.args[0] as ArcheryScoreData;
		if (data == null) {
			return;
		}

		data.score = (int)(data.score * multiple);
	}
}
