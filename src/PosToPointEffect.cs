/*
 * Moves a configured camp to a point for the length of a skill. Init reads Camp, RandomMin,
 * RandomMax and Point as required settings and ModifyParent as optional. It then moves the
 * fighters at once and subscribes to the caster's SkillTimetreeStop event to put them back.
 * Subclasses can override changePos and recoverPos.
 */
using BattleSystem;
using UnityEngine;

/// <summary>
/// 特效脚本 - PosToPointEffect
/// </summary>
public class PosToPointEffect : EffectScript
{
    public int Camp;

    public Transform Point;

    public Vector3 RandomMin;

    public Vector3 RandomMax;

    public bool ModifyParent = false;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        Camp = DicGet("Camp").Str.ToInt();
        RandomMin = DicGet("RandomMin").Vector;
        RandomMax = DicGet("RandomMax").Vector;
        Point = DicGet("Point").Transf;
        // ModifyParent stays false when it is not configured.
        TryDicGet("ModifyParent", ref ModifyParent);
        changePos();
        roleView.BattleRole.AddEvent(BattleDef.eEvent.SkillTimetreeStop, onSkillStop, true);
    }
    protected virtual void onSkillStop(params object[] args)
    {
        recoverPos();
    }
    protected virtual void changePos()
    {
        MovePosToPoint(Camp, Point, RandomMin, RandomMax, ModifyParent);
    }
    protected virtual void recoverPos()
    {
        RecoverPosPoint();
    }
    protected override void OnDestroy()
    {
        // Restores only if the skill-stop handler has not already emptied the list.
        if (mMoveToPointList.Count>0) recoverPos();
        base.OnDestroy();
    }
}
