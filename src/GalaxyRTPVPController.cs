/*
 * Runs the client side of the real-time PVP battle start and watches the player's level to switch
 * the mode on. It registers the shared model and three global event handlers. When loading ends,
 * the battle either starts right away or waits for a begin signal, with a client-side timeout as a
 * fallback. The begin signal sets a flag and cancels that timeout, so whichever comes first
 * decides how the fight starts.
 */
using UnityEngine;

public class GalaxyRTPVPController : BaseController
{
    public GalaxyRTPVPController() : base(typeof(GalaxyRTPVPView), eEventName.GalaxyRTPVPShow, eEventName.GalaxyRTPVPClose)
    {
        this.SetModel<GalaxyRTPVPModel>();
        GlobalEvent.add(eEventName.OnEnterBattleSceneStart, OnEnterBattleSceneStart);
        GlobalEvent.add(eEventName.OnBeginBattleFightStart, OnBeginBattleFightStart);
        GlobalEvent.add(eEventName.UserInfoLvChange, UserInfoLvChange);
    }

    /// <summary>
    /// 场景加载结束
    /// </summary>
    private void OnEnterBattleSceneStart(params object[] args)
    {
        // IsLoadingBeginFight is set by OnBeginBattleFightStart; if the begin signal came before
        // loading finished, the scene is paused and the battle commands are requested at once,
        // otherwise a timeout from config "7" is scheduled and the server is told loading
        // succeeded.
        if (BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight)
        {
            BattleSceneManager.inst.Pause(true);
            //设置进入战斗相关
            GameNetBase.getNet<GalaxyRTPVPNet>().GetBattleCmd(0);
        }
        else
        {
            //设置等待自动开始状态
            SetTimeout.add(GameConfig.get<GalaxyRTPVPConfig>("7").num, TimeOutAutoStartBattle);
            GameNetBase.getNet<GalaxyRTPVPNet>().EnterBattleLoadSuccess(new CallBack<ErlKVMessage>((msg) =>
            {
                Log.l("通知服务器场景资源加载完成!");
            }));
        }
    }

    /// <summary>
    /// 可以开始战斗
    /// </summary>
    /// <param name="args"></param>
    private void OnBeginBattleFightStart(params object[] args)
    {
        //取消超时
        BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight = true;
        // Removing the pending timeout stops TimeOutAutoStartBattle from also sending StartBattle
        // after the server has signalled the start.
        if (SetTimeout.contains(TimeOutAutoStartBattle))
            SetTimeout.remove(TimeOutAutoStartBattle);
    }

    /// <summary>
    /// 客户端超时 自动开始战斗
    /// </summary>
    private void TimeOutAutoStartBattle()
    {
        //发送开始战斗
        GameNetBase.getNet<GalaxyRTPVPNet>().StartBattle(new CallBack<ErlKVMessage>((res) =>
        {
            Log.l("超时自动开始战斗!");
        }));
    }

    /// <summary>
    /// 等级变化，检测功能开启
    /// </summary>
    public void UserInfoLvChange(params object[] args)
    {
        // GalaxyRTPVPOpen only becomes true inside the GetInfo callback, so it stays false until
        // the server's info has arrived.
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GalaxyRTPVP))
        {
            GameNetBase.getNet<GalaxyRTPVPNet>().GetInfo(() =>
            {
                GalaxyRTPVPModel.Inst.GalaxyRTPVPOpen = true;
            });
        }
    }
}
