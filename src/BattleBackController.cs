/*
 * Registers the battle-replay view with its show and close events and its model, then copies
 * battle scene data into that model: the init data when a scene is set up, and the scene's command
 * records when the game ends.
 */
using UnityEngine;

public class BattleBackController : BaseController 
{
	public BattleBackController() : base(typeof(BattleBackView), eEventName.BattleBackShow, eEventName.BattleBackClose)
	{
        SetModel<BattleBackModel>();
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.InitBattleScene, onInitBattleScene);
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.GameOver, onGameOver);
    }

    private void onInitBattleScene(object[] args)
    {
        // The first event argument is expected to be the scene's init ErlArray.
        GetModel<BattleBackModel>().BattleSceneInitData = (ErlArray)args[0];
    }
    
    private void onGameOver(object[] args)
    {
        BattleBackModel.inst.CmdRecordsList = BattleSceneManager.inst.Scene.CmdRecordsList;
    }
}
