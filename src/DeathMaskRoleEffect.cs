/*
 * Watches for hits on the role this effect is attached to. When the hitting skill has the id
 * "10345", it shows two number tips of the same size, a positive one at the position of the role
 * passed in the event and a negative one at this role. Init subscribes the handler and OnDestroy
 * removes it.
 */
using UnityEngine;
using BattleSystem;

public class DeathMaskRoleEffect : EffectScript
{
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        RoleView.BattleRole.AddEvent(BattleDef.eEvent.OnBeHit, this.onBeHit, false);
    }

    void onBeHit(params object[] args)
    {
        // OtherArgs holds a BattleRole, the skill data and the hurt data, in that order.
        BattleEventArgs args0 = args[0] as BattleEventArgs;
        BattleRole role = args0.OtherArgs[0] as BattleRole;
        BattleSkillData skillData = args0.OtherArgs[1] as BattleSkillData;
        BattleRoleDef.HurtData hurtData = args0.OtherArgs[2] as BattleRoleDef.HurtData;
        if (skillData.DB.id.Equals("10345"))
        {
            // This is 5% of this role's max HP, truncated. For example, a max HP of 1990 gives 99.
            int val = (int)(RoleView.BattleRole.Data[BattleRoleDef.eRoleProp.MAXHP] * 0.05f);
            GlobalEvent.dispatch(eEventName.NumberTipsShow, eNumberTipsShowType.Xp, new Vector3(role.Pos.x, role.Pos.y, 0), val);
            GlobalEvent.dispatch(eEventName.NumberTipsShow, eNumberTipsShowType.Xp, RoleView.transform.position, -val);
        }
    }

    protected override void OnDestroy()
    {
        // The role view or its battle role may already be gone when the effect is destroyed, so
        // unsubscribing is skipped then.
        if(null != RoleView && null != RoleView.BattleRole)
            RoleView.BattleRole.RemoveEvent(BattleDef.eEvent.OnBeHit, this.onBeHit);
        base.OnDestroy();
    }
}
