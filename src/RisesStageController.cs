/*
 * Opens the stage-up window whenever a role's stage changes, and copies that event's role, new
 * skills, previous fighting value and previous max HP into the shared model.
 */
using static Def;
using UnityEngine;
public class RisesStageController : BaseController
{
    public RisesStageController() : base(typeof(RisesStageView), eEventName.RisesStageViewShow, eEventName.RisesStarViewClose)
    {
        SetModel<RisesStageModel>();
        GlobalEvent.add(eRoleDataEvent.RoleStageChange, showView);
    }

    private void showView(params object[] args)
    {
        GlobalEvent.dispatch(eEventName.RisesStageViewShow);
        GlobalEvent.dispatch(eEventName.TextTipsClose);
        // args are cast by position in this order: RoleData, SkillData[], long fighting, long max
        // HP.
        RisesStageModel.s_instance.m_RoleData = (RoleData)args[0];
        RisesStageModel.s_instance.m_newSkills = (SkillData[])args[1];
        RisesStageModel.s_instance.m_lastStageFighting = (long)args[2];
        RisesStageModel.s_instance.m_lastStageMaxHp = (long)args[3];
    }
}
