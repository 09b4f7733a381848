/*
 * Pushes every role in the inherited mMoveToPointList with repeated impulses aimed at a spot
 * T_PointOffset above the inherited Point. Update switches from the first force to the second once
 * each delay since StartTime has passed, and each windRun call gives a role a Rigidbody on first
 * use before pushing it.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class WindForceSkillEffect : PosToPointEffect
{

	public override void Init(InspectorEffect args, BattleRoleView roleView)
	{
		base.Init(args, roleView);
		TryDicGet("Interval1", ref T_Interval1);
		TryDicGet("Interval2", ref T_Interval2);
		TryDicGet("Force1", ref T_Force1);
		TryDicGet("Force2", ref T_Force2);
		TryDicGet("Force1Delay", ref T_Force1Delay);
		TryDicGet("Force2Delay", ref T_Force2Delay);
		TryDicGet("PointOffset", ref T_PointOffset);
	}
	protected override void onSkillStop(object[] args)
	{
		base.onSkillStop(args);
	}

	public float T_Interval1 = 0.1f;
	public float T_Interval2 = 0.1f;

	public Vector3 T_Force1;
	public Vector3 T_Force2;
	public float T_Force1Delay = 0;
	public float T_Force2Delay = 0;

	public float T_PointOffset = 2.8f;
	public float LastTime = 0;

	protected override void Update()
	{
		base.Update();
		if (Time.time - StartTime >= T_Force2Delay && Time.time - LastTime > T_Interval2) {
			for (int i = 0; i < mMoveToPointList.Count; i++) {
				windRun2(mMoveToPointList[i].RoleView);
			}
			// LastTime is shared, so each interval counts from the last push of either kind; past
			// T_Force2Delay a first-force push still happens when Interval1 has passed but
			// Interval2 has not.
			LastTime = Time.time;
		}
		else if (Time.time - StartTime >= T_Force1Delay && Time.time - LastTime > T_Interval1) {
			for (int i = 0; i < mMoveToPointList.Count; i++) {
				windRun1(mMoveToPointList[i].RoleView);
			}
			LastTime = Time.time;
		}
	}
	void windRun1(BattleRoleView roleView)
	{
		if (roleView.GetComponent<Rigidbody>() == null) {
			roleView.gameObject.AddComponent<Rigidbody>();
			// Rotation and Z are frozen, so the role moves only in the XY plane and the off-centre
			// impulse adds no spin.
			roleView.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		}
		var velocity = roleView.GetComponent<Rigidbody>().velocity;
		// Vertical speed is zeroed so each push sets a fresh rise instead of adding to the last
		// one.
		velocity.y = 0;
		roleView.GetComponent<Rigidbody>().velocity = velocity;
		var p = Point.position + new Vector3(0, T_PointOffset);
		// The horizontal push grows with distance: a role at x 1 with p.x 4 and T_Force1.x 0.5
		// gets 1.5, while the lift is a flat T_Force1.y.
		var vel = new Vector3((p.x - roleView.transform.position.x) * T_Force1.x, T_Force1.y);
		roleView.GetComponent<Rigidbody>().AddForceAtPosition(vel, p, ForceMode.Impulse);
	}
	void windRun2(BattleRoleView roleView)
	{
		if (roleView.GetComponent<Rigidbody>() == null) {
			roleView.gameObject.AddComponent<Rigidbody>();
			roleView.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		}
		var velocity = roleView.GetComponent<Rigidbody>().velocity;
		velocity.y = 0;
		roleView.GetComponent<Rigidbody>().velocity = velocity;
		var p = Point.position + new Vector3(0, T_PointOffset);
		var vel = new Vector3((p.x - roleView.transform.position.x) * T_Force2.x, T_Force2.y);
		roleView.GetComponent<Rigidbody>().AddForceAtPosition(vel, p, ForceMode.Impulse);
	}
}
