/*
 * Swaps the role's model for the summon's model while a TransfigurationBuff is active. On destroy
 * it restores the default model unless the role is dead or disposed.
 */
using BattleSystem;

/// <summary>
/// 变身状态
/// </summary>
public class TransfigurationEffect : EffectScript
{    
    TransfigurationBuff mBuff;
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);

        for (int i = 0; i < roleView.BattleRole.Buff.AllBuffs.Count; i++)
        {
            if (roleView.BattleRole.Buff.AllBuffs[i] is TransfigurationBuff)
            {
                mBuff = (TransfigurationBuff)roleView.BattleRole.Buff.AllBuffs[i];
                break;
            }
        }


        // The model name takes two lookups: the summon config for the buff's SummonSid gives a
        // roleId, and that role's RoleConfig gives modelResName.
        RoleView.ResetViewModel(Config.get<RoleConfig>(Config.get<BattleSummonConfig>(mBuff.SummonSid).roleId).modelResName);
    }

    protected override void OnDestroy()
    {
        if (!RoleView.BattleRole.IsDeath && !RoleView.BattleRole.IsDispose)
            RoleView.ResetViewModel(null);
        
        base.OnDestroy();
    }
}
