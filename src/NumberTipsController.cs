using UnityEngine;

public class NumberTipsController : BaseController 
{
	public NumberTipsController():base(typeof(NumberTipsView), eEventName.NumberTipsShow, eEventName.NumberTipsClose)
    {
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, onEnterScene);
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.GameOver, onGameOver); 
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.ExitScene, onExitScene);
    }
    void onEnterScene(object[] args)
    {
        base.onPreShow();
    }


    void onGameOver(object[] args)
    {
        // GalaxyRTPVP scenes keep the pop-ups open after game over; other scene types close them
        // then.
        if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.GalaxyRTPVP)
            onClose();
    }

    void onExitScene(object[] args)
    {
        onClose();
    }

    /// <summary>
    /// Calls without arguments only open the view. Calls with arguments show numbers when skill
    /// number tips are enabled.
    /// </summary>
    protected override void onPreShow(params object[] args)
    {
        if (view == null || args.Length ==0) return;

        if (BattleSceneManager.inst.ShowSkillNumTips)
            this.GetView<NumberTipsView>().ShowTips(args);
    }
}
