/*
 * Holds the data for one stage-up display, reached through s_instance via the controller's model.
 */
using UnityEngine;
using static Def;
public class RisesStageModel : BaseModel
{
    public static RisesStageModel s_instance { get { return Facade.getModuleModel<RisesStageController, RisesStageModel>(); } }
    public RoleData m_RoleData;
    public SkillData[] m_newSkills;
    public long m_lastStageFighting;
    public long m_lastStageMaxHp;
}
