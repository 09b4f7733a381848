/*
 * Controller and model for the real-time galaxy PVP battle view. The controller listens to the
 * battle scene manager and shows the view on entering a GalaxyRTPVP scene unless the model marks
 * the game as over, and passes the game-over timeout to the view. The model holds per-round battle
 * data and the round counter.
 */
using UnityEngine;

public class GalaxyRTPVPBattleController : BaseController
{
    public GalaxyRTPVPBattleController()
        : base(typeof(GalaxyRTPVPBattleView),
            eEventName.GalaxyRTPVPBattleShow,
            eEventName.GalaxyRTPVPBattleClose)
    {
        SetModel<GalaxyRTPVPBattleModel>();
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, onEnterScene);

        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.GameOverTimeOut, OnGameOverOnTimeShow);
    }

    void onEnterScene(params object[] args)
    {
        // Other scene types and finished games are ignored.
        if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.GalaxyRTPVP || GalaxyRTPVPBattleModel.Inst.IsGameOver)
            return;

        Log.warning("进入PVP场景----------------------------");

        onPreShow(args);
    }


    void OnGameOverOnTimeShow(params object[] args)
    {
        if (!(BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GalaxyRTPVP))
            return;

        GetView<GalaxyRTPVPBattleView>().OnGameOverOnTimeViewShow();
    }
}

public class GalaxyRTPVPBattleModel : BaseModel
{
    public static GalaxyRTPVPBattleModel Inst
    {
        get
        {
            return Facade.getModuleModel<GalaxyRTPVPBattleController, GalaxyRTPVPBattleModel>();
        }
    }

    //每一回合的具体战斗信息
    public ErlArray[] BattleDatas;
    //当前回合
    public int CurrentBount = 0;

    public bool OpenAutoFight
    {
        get { 
            // True when the auto-battle setting of the player's own camp has the 游戏结束延时 flag set,
            // as tested by HexState.
            return BattleSystem.BattleUtils.HexState(
                BattleSceneManager.inst.Scene.AIAutoBattleTypes[BattleSceneManager.inst.PVPNetMng.MineCamp],
                (uint)eAIAutoBattleSet.游戏结束延时,false); }
    }

    public ErlArray NextBattle()
    {
        // Increments before indexing: starting from 0, the first call returns BattleDatas[1], and
        // a call past the last entry throws IndexOutOfRangeException.
        CurrentBount++;
        return BattleDatas[CurrentBount];
    }

    public bool IsGameOver = false;
}
