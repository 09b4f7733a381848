/*
 * Controls the ThreeWorld view and model, and times the start of ThreeWorldPVP battles through the
 * scene-start and fight-start events subscribed in the constructor. If fight start already arrived
 * during loading, the scene is paused and battle commands are requested. Otherwise the server is
 * told loading finished, and a 10 s timer asks it to start the battle; that timer is cancelled
 * when fight start arrives.
 */
using UnityEngine;

/// <summary>
/// 三界对决 ctrl
/// </summary>
public class ThreeWorldController : BaseController
{
    public ThreeWorldController() : base(typeof(ThreeWorldView), eEventName.ThreeWorldShow, eEventName.ThreeWorldClose)
    {
        //初始化model
        this.SetModel<ThreeWorldModel>();

        GlobalEvent.add(eEventName.TwOnEnterBattleSceneStart, OnEnterBattleSceneStart);
        GlobalEvent.add(eEventName.TwOnBeginBattleFightStart, OnBeginBattleFightStart);
    }

    /// <summary>
    /// *战斗场景准备开始
    /// </summary>
    private void OnEnterBattleSceneStart(params object[] args)
    {
        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ThreeWorldPVP)
        {
            //加载完成后，自动请求开始战斗，有可能跳过剧情，直接开始战斗
            if (BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight)
            {
                // Fight start came in during loading, so the scene is paused and battle commands
                // are requested at once with argument 0.
                BattleSceneManager.inst.Pause(true, true);
                GameNetBase.getNet<ThreeWorldNet>().GetBattleCmd(0);
            }
            else
            {
                //10s算超时，自动请求开始战斗
                SetTimeout.add(10, TimeOutAutoStartBattle, true, true);
                //通知服务器 客户端资源加载完毕
                GameNetBase.getNet<ThreeWorldNet>().EnterBattleLoadSuccess((msg) =>
                {
                    Log.l("三界对决通知服务器场景资源加载完成!");
                });
            }
        }
    }

    /// <summary>
    /// *战斗战斗已经开始
    /// </summary>
    private void OnBeginBattleFightStart(params object[] args)
    {
        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ThreeWorldPVP)
        {
            // Records that fight start has arrived, so a later scene-start takes the first branch,
            // and cancels the pending timeout.
            BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight = true;
            if (SetTimeout.contains(TimeOutAutoStartBattle)) SetTimeout.remove(TimeOutAutoStartBattle, false);
        }
    }

    /// <summary>
    /// 超时后开始战斗
    /// </summary>
    private void TimeOutAutoStartBattle()
    {
        GameNetBase.getNet<ThreeWorldNet>().StartBattle((res) =>
        {
            Log.l("三界对决超时自动开始战斗!");
        });
    }
}
