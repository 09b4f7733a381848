/*
 * Controller for the summit PVP module. It ties SummitPVPNetView to its show and close events and
 * SummitPVPNetModel to the module. The constructor also subscribes to battle events, and each
 * handler first checks the level's scene type, so only the summit solo or multi scenes react. On
 * entering the battle scene, it either resumes a fight that has already begun (pause and request
 * battle commands) or reports the finished load to the server. In the second case, a 10-second
 * timer asks the server to start the match unless the begin-fight event cancels it first. In solo
 * mode, each round end records the bout and score in the model and queues the loading of the next
 * team.
 */
using UnityEngine;
using BattleSystem;



public class SummitPVPNetController : BaseController
{
	public SummitPVPNetController()
		: base(typeof(SummitPVPNetView), eEventName.SummitPVPNetShow, eEventName.SummitPVPnetClose)
	{
		CloseAndDispatchFullView = true;

		SetModel<SummitPVPNetModel>();
	
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.GameOver, OnGameOver);

        GlobalEvent.add(eEventName.TwOnEnterBattleSceneStart, OnEnterBattleSceneStart );
        GlobalEvent.add(eEventName.TwOnBeginBattleFightStart, OnBeginBattleFightStart );
    }

    public void DelayRefresh()
    {

    }

	
    /// <summary>
    /// 进入场景后 向服务器通知
    /// </summary>
    private void OnEnterBattleSceneStart(params object[] args)
    {
		if(BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SummitPVPNetSolo || 
			BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SummitPVPNetMult)
		{
			// IsLoadingBeginFight is set in OnBeginBattleFightStart. When it is true, the fight
			// has already begun, so the scene is paused and battle commands are requested from
			// index 0 instead of reporting the load again.
			if (BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight == true)
            {
                BattleSceneManager.inst.Pause(true,true);

                SummitPVPNet.Inst.GetBattleCmd(0);
            }
            else
            {
                SummitPVPNet.Inst.EnterBattleLoadSuccess((msg) =>{
                    string round = msg.getValue("msg").getValueString();
                    // On "ok", a 10-second timer is armed that falls back to
                    // TimeOutAutoStartBattle. Any other reply dispatches the begin-fight event
                    // directly, which runs OnBeginBattleFightStart.
                    if(round=="ok") 
                    {
                        SetTimeout.add(10f,TimeOutAutoStartBattle,true,true);
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.TwOnBeginBattleFightStart);
                    }
                });
            }
		}
    }

    private void OnBeginBattleFightStart(params object[] args)
    {
        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SummitPVPNetSolo ||
            BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SummitPVPNetMult)
        {
            BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight = true;

            // Cancels the auto-start timer armed in OnEnterBattleSceneStart, because the fight has
            // now begun.
            if (SetTimeout.contains(TimeOutAutoStartBattle) == true)
            {
                SetTimeout.remove(TimeOutAutoStartBattle, false);
            }

            // Round-end handling in OnCompanyEnd is hooked up only once the fight has begun.
            BattleSceneManager.inst.Scene.AddEvent(BattleDef.eEvent.CompanyCountDownEnd, OnCompanyEnd);
        }
    }
    private void TimeOutAutoStartBattle()
    {
        SummitPVPNet.Inst.MatchedTimeout(()=>
        {
            Log.l("巅峰对决超时自动开始战斗!");
        });
    }

	private void OnGameOver(params object[] args)
	{
		if(BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SummitPVPNetSolo)
		{
			GlobalEvent.dispatch(eEventName.MessageBoxClose);
			SummitPVPNet.Inst.BattleGameOver(BattleSceneManager.inst.GameOverCamp, null);
		}
        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SummitPVPNetMult)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxClose);
            SummitPVPNet.Inst.BattleGameOver(BattleSceneManager.inst.GameOverCamp, null);
        }
    }

    private void OnCompanyEnd(params object[] args)
    {
        if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.SummitPVPNetSolo)
            return;
        
        //我的阵营
        int mCamp = BattleSceneManager.inst.PVPNetMng.MineCamp;
        // args[0] is the battle event. Its first OtherArgs entry holds the winning camp as text,
        // which is parsed and compared with MineCamp.
        BattleSystem.BattleEventArgs e = (BattleSystem.BattleEventArgs)args[0];
        
        int WinCamp = Utils.StrToInt(e.OtherArgs[0].ToString());

        //这期间暂停下战斗
        BattleSceneManager.inst.PauseCount = 1;

        this.GetModel<SummitPVPNetModel>().BattleCurBout = BattleSceneManager.inst.Scene.SceneScript.CompanyIndex;
        // The round winner's score slot is incremented: slot 0 for this side, slot 1 for the enemy.
        this.GetModel<SummitPVPNetModel>().BattleCurWinCount[WinCamp == mCamp ? 0 : 1]++;

        BaseView.getView<BattleView>().UpdateSummitPVPNetTitleInfo();

        // Result is true when this side lost the round, i.e. the winning camp differs from
        // MineCamp. Team is one-based, so CompanyIndex 0 gives team 1.
        TeamOverInfo part = new TeamOverInfo
        {
            Result = WinCamp == mCamp ? false : true,
            Team = BattleSceneManager.inst.Scene.SceneScript.CompanyIndex + 1,
            NextCall = delegate ()
            {
                // Runs when the round-over panel continues. The cache index moves to the next
                // company, and the shared loading info advances by one team without loading a new
                // scene.
                BattleSceneManager.inst.CacheMng.CacheCompanyIndex = BattleSceneManager.inst.Scene.SceneScript.CompanyIndex + 1;
                SceneCacheObject.clear("");
                TeamFightLoadingModel.inst.CurrentBattleInfo.Team++;
                TeamFightLoadingModel.inst.CurrentBattleInfo.IsLoadNewScene = false;
                TeamFightLoadingModel.inst.CurrentBattleInfo.ShowCompleteCall = null;
                TeamFightLoadingModel.inst.CurrentBattleInfo.LoadCompleteCall = delegate ()
                {
                    // After the next team loads, one scene step of 1/30 second runs and the role
                    // icons are rebuilt before PauseCount returns to 0, which resumes the fight.
                    GameUtils.GC(false, false);
                    BattleSceneManager.inst.Scene.Update(1.0 / 30);
                    this.GetView<BattleView>().InitRoleIcon();
                    BattleSceneManager.inst.PauseCount = 0;
                };

                SyncUiEvent tuiEvent = new SyncUiEvent(new object[] { TeamFightLoadingModel.inst.CurrentBattleInfo});

                tuiEvent.Combiner.AddCompletionCall(delegate ()
                {
                    this.GetView<BattleView>().DelayRun(delegate () { GameUtils.GC(false, false); });
                    BattleSceneManager.inst.Scene.Update(1.0 / 30);
                    BattleSceneManager.inst.CacheMng.StartCache();
                    this.GetView<BattleView>().InitRoleIcon();
                });

                GlobalEvent.dispatch(eEventName.TeamFightLoadingShow, tuiEvent);
                // The loading view is shown through the event first. TryFinish then lets the
                // combiner run its completion calls, which restart scene caching.
                tuiEvent.TryFinish();

            }
        };
        GlobalEvent.dispatch(eEventName.GalaxyTeamOverShow, new object[]{part});
    }

}
