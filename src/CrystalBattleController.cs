/*
 * Registers the crystal battle view with its show and close events and reacts when a battle's
 * game-over timer runs out.
 */
using UnityEngine;

public class CrystalBattleController : BaseController
{
    public CrystalBattleController() : base(typeof(CrystalBattleView), eEventName.CrystalBattleShow, eEventName.CrystalBattleClose)
    {
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.GameOverTimeOut, OnGameOverOnTimeShow);
    }

    void OnGameOverOnTimeShow(params object[] args)
    {
        // Tip shown only in a CrystalBattle scene and only when IsBoos is false.
        if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.CrystalBattle)
            return;
        if (CrystalBattleModel.Inst.IsBoos)
            return;
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_top_hp_win"));
    }
}
