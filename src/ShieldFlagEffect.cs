/*
 * Shows the remaining block count of a KeepOutHurtBuff as an "X" label on the role. Init takes the
 * buff from LogicArgs, shrinks and fills the label, and subscribes to the before-hit event. The
 * handler refreshes the count when the incoming hurt type is one the buff covers. Once the count
 * reaches zero or below it destroys the effect, whose OnDestroy unsubscribes.
 */
using BattleSystem;
using UnityEngine;

public class ShieldFlagEffect : EffectScript
{
    private TextMesh m_label;
    private KeepOutHurtBuff m_KeepOutHurtBuff;
    private Transform m_Transform;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);

        m_Transform = transform;

        if (LogicArgs is Buff)
        {
            // This is an "as" cast, so a Buff of any other kind leaves this field null.
            m_KeepOutHurtBuff = LogicArgs as KeepOutHurtBuff;
        }

        m_label = m_Transform.GetComponentInChildren<TextMesh>();

        if (null != m_label)
        {
            m_label.transform.localScale = Vector3.one * 0.15f;
        }


        m_label.text = "X" + m_KeepOutHurtBuff.AllTimes;


        RoleView.BattleRole.AddEvent(BattleDef.eEvent.ON_ATTACK_SKILL_HIT_BEFORE, onRoleBeHit);
    }

    private void onRoleBeHit(params object[] args)
    {
        BattleEventArgs eventArgs = args[0] as BattleEventArgs;
        BattleSkillData skill = eventArgs.OtherArgs[1] as BattleSkillData;
        BattleRoleDef.HurtData hurtData = eventArgs.OtherArgs[2] as BattleRoleDef.HurtData;

        if (skill.HurtType == eBattleSkillHurtType.BUFF)
            return;

        if (null != skill)
        {
            //可以挡怒攻
            if (1 == m_KeepOutHurtBuff.Type && skill.HurtType == eBattleSkillHurtType.MAC_ATK)
            {
                    m_label.text = "X" + m_KeepOutHurtBuff.AllTimes;
            }
            else if (2 == m_KeepOutHurtBuff.Type && skill.HurtType == eBattleSkillHurtType.PHY_ATK)
            {
                    m_label.text = "X" + m_KeepOutHurtBuff.AllTimes;
            }
            else if (3 == m_KeepOutHurtBuff.Type && (skill.HurtType == eBattleSkillHurtType.PHY_ATK || skill.HurtType == eBattleSkillHurtType.MAC_ATK))
            {
                    m_label.text = "X" + m_KeepOutHurtBuff.AllTimes;
            }
        }

 
        // This check runs for every non-BUFF hit, whether or not the hurt type matched.
        if (m_KeepOutHurtBuff.AllTimes <= 0)
        {
            GameObject.Destroy(gameObject);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (RoleView.BattleRole != null)
        {          
            RoleView.BattleRole.RemoveEvent(BattleDef.eEvent.ON_ATTACK_SKILL_HIT_BEFORE, onRoleBeHit);
        }
    }
}
