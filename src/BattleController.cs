/*
 * Registers with BattleSceneManager for scene entry, scene exit and game-over timeout, and opens
 * or closes the battle view in response. onEnterScene checks the current level's scene type. Some
 * types never show the view, GuardAthena and ClimbTower show it only when BattleBackModel reports
 * a log battle, and every other type shows it. Showing and closing also update the outline type on
 * LoginModel and a show counter on BattleModel. Dispose removes the three handlers that the
 * constructor adds.
 */
using UnityEngine;

public class BattleController : BaseController {
	public BattleController()
        : base(typeof(BattleView), eEventName.BattleUIShow, eEventName.BattleUIClose)
    {
        // Dispose removes each of these handlers by event name, so any new subscription here needs
        // a matching RemoveEvent there.
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, new GameEventHandler(onEnterScene));
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.ExitScene, new GameEventHandler(onExitScene));

        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.GameOverTimeOut, new GameEventHandler(OnGameOverOnTimeShow));
        // BattleModel.inst looks up its model through this controller's type, so this binding is
        // what makes that accessor resolve.
        SetModel<BattleModel>();
    }

    protected override void onShow(params object[] args)
    {
        GlobalEvent.dispatch(eEventName.BattleUIShowComplete);

        // Counts shows since the last scene exit; onExitScene sets it back to 0.
        BattleModel.inst.BattleViewTimes++;

        base.onShow(args);

        // Marks the level outline type while the view is up; onClose switches it to end.
        LoginModel.inst.m_cuurentOutLineType = Def.eOutLineType.Level;
    }

    protected override void onClose(params object[] args)
    {
        base.onClose(args);

        LoginModel.inst.m_cuurentOutLineType = Def.eOutLineType.end;
    }

    void onEnterScene(params object[] args)
    {
        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GalaxyRTPVP || BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ARCGame)		//	星系jjc
            return;

		if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.OceanColumns)	// 走宙战斗
			return;

        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GuardAthena || BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ClimbTower)	// 关卡天帷的回放检测
        {
            // For these two types the view is shown only while BattleBackModel says a log battle
            // is running; otherwise entering the scene leaves it hidden.
            if (BattleBackModel.inst.IsLogBattle)
                onPreShow(args);
        }
        else
            onPreShow(args);
    }

    void onExitScene(params object[] args)
    {
        BattleModel.inst.BattleViewTimes = 0;
        // Calls base.onClose directly, so the override's reset of the outline type to end does not
        // run on scene exit.
        if (view != null)
            base.onClose(args);
    }

    void OnGameOverOnTimeShow(params object[] args) {
        Def.eSceneType t = BattleSceneManager.inst.LevelDB.type;
        if (t == Def.eSceneType.GalaxyRTPVP || t == Def.eSceneType.Galaxy || t == Def.eSceneType.ARCGame
            || t == Def.eSceneType.TeamServerWarFinal || t == Def.eSceneType.TeamServerWarGroup || t == Def.eSceneType.HonourWar_Sifting
            || t == Def.eSceneType.SummitPVPNetMult || t == Def.eSceneType.SummitPVPNetSolo || t == Def.eSceneType.SpaceTimeBattle2)
            return;
        //UI游戏结束
        Facade.getModule<GameOverController>().HoldOn = true;
        // The game-over controller is put on hold before the view plays its timeout display. This
        // callback lifts the hold and raises GameOverShow only if GameOverModel says the view has
        // not already been called.
        CallBack callback = () => {
            Facade.getModule<GameOverController>().HoldOn = false;
            if (!GameOverModel.inst.CallViewShow)
                GlobalEvent.dispatch(eEventName.GameOverShow);
        };

        GetView<BattleView>().OnGameOverOnTimeViewShow(callback);
    }

    public override void Dispose()
    {
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.EnterScene);
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.ExitScene);
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.GameOverTimeOut);

        base.Dispose();
    }
}
