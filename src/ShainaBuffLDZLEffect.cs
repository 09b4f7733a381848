/*
 * Flashes the first child object for one second each time the owning role successfully plays a
 * single-target skill. Start hides the child and subscribes to the skill event. The handler shows
 * the child and starts a timer coroutine, and OnDestroy unsubscribes.
 */
using UnityEngine;
using BattleSystem;
using System.Collections;

public class ShainaBuffLDZLEffect : EffectScript
{
    public GameObject Effect;

    protected override void Start()
    {
        base.Start();
        Effect = transform.GetChild(0).gameObject;
        Effect.gameObject.SetActive(false);

        RoleView.BattleRole.AddEvent(BattleDef.eEvent.ON_SKILL_PLAYING_SUCCESS, onUseSkill);
    }

    void onUseSkill(params object[] args)
    {
        BattleEventArgs eventArgs = (BattleEventArgs)args[0];
        BattleSkillData skill = (BattleSkillData)eventArgs.OtherArgs[0];

        if (skill.DB.useType == eBattleSkillUseType.SINGLE_TARGET)
        {
            Effect.gameObject.SetActive(true);
            StartCoroutine(hideEffect());
        }
    }


    /// <summary>
    /// Each cast starts its own timer, so casts at 0 s and 0.5 s both leave the child hidden from 1
    /// s on.
    /// </summary>
    IEnumerator hideEffect()
    {
        yield return new WaitForSeconds(1);
        Effect.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (RoleView != null && RoleView.BattleRole != null)
        {
            RoleView.BattleRole.RemoveEvent(BattleDef.eEvent.ON_SKILL_PLAYING_SUCCESS, onUseSkill);
        }
    }
}
