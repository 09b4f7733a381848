/*
 * Model holding trial type constants and maze reset state, reached through s_instance, which
 * fetches it from TrialController's registered module.
 */
using UnityEngine;

public class TrialModel : BaseModel {
    /// <summary>
    /// 副本类型
    /// </summary>
    public const int TRIALVIEW_BOSS_1 = 1;
    public const int TRIALVIEW_JIBAN_2 = 2;
    public const int TRIALVIEW_YADIANNA_3 = 3;
    public const int TRIALVIEW_SHENGYI_4 = 4;
    public int mMazeResetCount = 0;//迷宫当前重置次数
    public int mCurrentNum=8;

    public static TrialModel s_instance
    {
        get { return Facade.getModuleModel<TrialController, TrialModel>(); }
    }
}
