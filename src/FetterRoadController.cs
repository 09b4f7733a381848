/*
 * Registers FetterRoadView with its show and close events and FetterRoadModel, and runs a fight by
 * sending the chosen chapter, level, boss and roles, then loading the battle scene.
 */
using BattleSystem;
using Lorbebex;

public class FetterRoadController : BaseController
{
    public FetterRoadController() : base(typeof(FetterRoadView), eEventName.FetterRoadViewShow, eEventName.FetterRoadViewClose)
    {
        this.SetModel<FetterRoadModel>();
    }

    /// <summary>
    /// 推塔奇谈战斗
    /// </summary>
    public void LevelFight(string chapter, string levelId, string bossId, string roles, string guard)
    {
        getNet<FetterRoadNet>().Fight(chapter, levelId, bossId, roles, guard, (object result) =>
        {
            ErlArray results = result as ErlArray;
            // The reply's first element is an array whose first value is a LevelConfig id.
            var str = (results.Value[0] as ErlArray).Value[0].getValueString();
            SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(str), result);
        });
    }
}
