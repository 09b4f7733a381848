/*
 * Registers SpaceTimeBattleView with its show and close events and binds SpaceTimeBattleModel.
 * When a battle times out in a SpaceTimeBattle2 scene, it shows a localized small tip.
 */
using UnityEngine;

public class SpaceTimeBattleController : BaseController
{
    public SpaceTimeBattleController() :
        base(typeof(SpaceTimeBattleView), eEventName.SpaceTimeBattleShow, eEventName.SpaceTimeBattleClose)
    {
        SetModel<SpaceTimeBattleModel>();

        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.GameOverTimeOut, OnGameOverOnTimeShow);
    }

    private void OnGameOverOnTimeShow(params object[] args)
    {
        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SpaceTimeBattle2)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_top_hp_win"));
        }
    }
}
