/*
 * Registers ArmyTrialView with its show and close events and binds ArmyTrialModel. LevelFight
 * sends a fight request and, on success, starts scene loading for the returned level.
 */
using UnityEngine;

public class ArmyTrialController : BaseController
{
    #region 初始化
    public ArmyTrialController()
        : base(typeof(ArmyTrialView), eEventName.ArmyTrialViewShow, eEventName.ArmyTrialViewClose)
    {
        SetModel<ArmyTrialModel>();
    }
    #endregion
    #region 关卡
    public void LevelFight(int bossId, int levelId, string roles)
    {
        getNet<ArmyTrialNet>().LevelFingt(bossId, levelId, roles, result =>
            {
                //copy:{[{\"10002\",1}],1},{11},0}
                var res = result as ErlArray;

                // The first item of the reply's first element, read as a string, is the
                // LevelConfig key. The whole reply is passed on to the loading step as well.
                var levelStr = (res.Value[0] as ErlArray).Value[0].getValueString();
                SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(levelStr), result);
            });
    }
    #endregion
}
