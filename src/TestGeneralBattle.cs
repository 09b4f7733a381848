/*
 * Runs battles in a loop for testing. Start subscribes to the battle manager's game-over and
 * enter-scene events and to view-show events, then requests a fight through the nested Net class,
 * whose reply is forwarded as a scene-loading event. On entering a battle, auto-battle AI is
 * switched on twice, with Args prefixes "1" and "0". On game over, the scene is exited after 5 s,
 * and after 10 s caches are released and the next fight is requested. OnDestroy removes the
 * handlers.
 */
using UnityEngine;
using System;

public class TestGeneralBattle : MonoBehaviour
{
    void Start()
    {
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.GameOver, onGameOver);
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, onEnterBattle);
        GlobalEvent.add(eEventName.ViewShow, onMsgBoxShow);

        enterBattle();
    }

    private void onGameOver(object[] args)
    {
        SetTimeout.add(5f, () =>
        {
            // Timeouts are not cancelled in OnDestroy. Unity's overloaded == makes a destroyed
            // component equal null, so a pending callback does nothing once the test is stopped.
            if (this == null) return;
            BattleSceneManager.inst.ExitScene(true);
        });

        SetTimeout.add(10f, () =>
        {
            if (this == null) return;
            AssetsCachePool.Release(false);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            enterBattle();
        });
    }

    private void onEnterBattle(object[] args)
    {
        BattleSceneManager.inst.Scene.ExecuteCmd(new BattleSystem.BattleDef.BattleCmdDataItem()
        {
            Args = "1," + BattleSystem.BattleRoleDef.eAIAutoBattle.BattleOpen,
            CmdHead = BattleSystem.BattleDef.eBattleCmdHead.BattleRoleCommand,
            CmdBody = BattleSystem.BattleDef.eBattleCmdBody.BR_AIAutoBattle,
        });
        BattleSceneManager.inst.Scene.ExecuteCmd(new BattleSystem.BattleDef.BattleCmdDataItem()
        {
            Args = "0," + BattleSystem.BattleRoleDef.eAIAutoBattle.BattleOpen,
            CmdHead = BattleSystem.BattleDef.eBattleCmdHead.BattleRoleCommand,
            CmdBody = BattleSystem.BattleDef.eBattleCmdBody.BR_AIAutoBattle,
        });
    }

    private void onMsgBoxShow(object[] args)
    {
        var msgBox = args[0] as MessageBoxView;
        if (msgBox == null) return;

        // Whenever a MessageBoxView is shown, creates or empties the file named after the battle
        // debug log, with "_ErrorData.txt" in place of ".txt".
        var filePath = BattleSceneManager.inst.GetBattleDebugLogFileName().Replace(".txt", "_ErrorData.txt");
        System.IO.File.WriteAllText(filePath, "");
    }

    private void enterBattle()
    {
        GameNetBase.getNet<Net>().Enter();
    }

    void Update()
    {

    }

    void OnGUI()
    {
        GUILayout.Label("TestBattle");

        if (GUILayout.Button("Exit TestBattle"))
        {
            // Destroying the component runs OnDestroy, which unsubscribes the handlers and ends
            // the loop.
            GameObject.Destroy(this);
        }
    }

    void OnDestroy()
    {
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.GameOver, onGameOver);
        GlobalEvent.remove(eEventName.ViewShow, onMsgBoxShow);
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.EnterScene, onEnterBattle);
    }

    /// <summary>
    /// 发送战斗指令管理
    /// </summary>
    public class Net : GameNetBase
    {
        public void Enter()
        {
            ErlKVMessage msg = new ErlKVMessage("/sgame/fight/tools_fight");
            this.Access(msg);
        }

        public override void Read(ErlKVMessage msg)
        {
            base.Read(msg);

            // The reply's "msg" value, cast to ErlArray, goes out as the second SceneLoading
            // argument, with null as the first.
            SceneLoadingController.dispatch(eEventName.SceneLoading, new object[] { null, msg.getValue("msg") as ErlArray });
        }
    }
}
