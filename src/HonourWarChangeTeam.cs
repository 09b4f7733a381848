/*
 * Team-swap widget for the honour war that writes a reordered team set back to the model, choosing
 * the guard or the attack slot by isGuard, which the caller sets before Load.
 */
using UnityEngine;

/// <summary>
/// 荣耀战角色编辑模型
/// </summary>
public class HonourWarChangeTeam : ChangeTeamBase
{
    public bool isGuard;

    public override void DoSaveTeam(System.Collections.Generic.List<string>[] _team)
    {
        // Saves happen only in the enroll, sifting or rest stages; in any other stage the new
        // order is dropped.
        if (HonourWarModel.inst.currentStage == HonourWarStage.Enroll || HonourWarModel.inst.currentStage == HonourWarStage.Sifting || HonourWarModel.inst.currentStage == HonourWarStage.Rest)
        {
            if (isGuard)
            {
                HonourWarModel.inst.guardTeam = _team;
                //报名中实时保存
                if (HonourWarModel.inst.IsEnroll)
                {
                    // Once the player is enrolled, the guard team is also sent through the
                    // controller; the attack team stays local.
                    Facade.getModule<HonourWarController>().SetGuardTeam(_team, () =>
                    {
                        HonourWarModel.inst.guardTeam = _team;
                    });
                }
            }
            else
            {
                HonourWarModel.inst.attackTeam = _team;
            }
        }
    }

    public override int GetMaxChooseCount()
    {
        return base.GetMaxChooseCount();
    }
    public override int GetChooseCountLimt()
    {
        return base.GetChooseCountLimt();
    }
}
