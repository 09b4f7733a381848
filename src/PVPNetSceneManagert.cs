/*
 * Keeps a lockstep PVP battle in step with server frames. SyncFrame records the server's frame and
 * its commands, and Update moves the local simulation forward at a fixed 30 steps per second to
 * catch up, running any commands stored for each step. ImmediateSyncFrame fast-forwards to a given
 * frame in one call. Each server frame counts as SERVER_SYNC_FRAME_INTERVAL local frames, and
 * ServerFrame and command keys are kept in local frames. When no sync arrives for a while, Update
 * asks the active connection handler to reconnect or exit, and Clear resets all sync state.
 */
using System.Collections.Generic;
using BattleSystem;
using UnityEngine;

public class PVPNetSceneManagert
{
    /// <summary>
    /// Local simulation frames per server frame; server frame n maps to local frame 3n.
    /// </summary>
    public const int SERVER_SYNC_FRAME_INTERVAL = 3;
    /// <summary>
    /// How many local frames behind the simulation may fall before Update speeds up.
    /// </summary>
    public const int SERVER_SYNC_FRAME_FOLLOW = 7;
    public const int SERVER_SYNC_SUPERSLOKK_FRAME_MAX_INTERVAL = 100;//进入超杀时，在客户端慢放时可以积累的最大帧数
    public const int RECONNECT_IGNORE_VIEW_EFFECT_FRAME = 300;
    /// <summary>
    /// Seconds without a sync before Update reacts; compared against Time.time.
    /// </summary>
    public const int WAIT_SERVER_SYNC_FRAME_TIME_OUT = 3;
    public const int WAIT_SERVER_SYNC_TIME_OUT_COUNT = 3;

    private const double FRAME_INTERVAL = 1.0 / 30;

	public bool IsPauseSyncFrame = false;
    public bool IsLoadingBeginFight;
    public int MineCamp = -1;
    public BattleSceneManager BSMng;
    public int ServerFrame;
    public int TotalFrame;
    /// <summary>
    /// Commands keyed by the local frame on which they run; each entry is removed once executed.
    /// </summary>
    private Dictionary<int, BattleDef.BattleCmdDataItem[]> mCmdDics;
    private float mDeltaTime = 0f;
    private float mLastSyncFrameTime = 0f;
    private int mWaitServerSyncTimeoutCount = 0;

    public int myHeadPos = 1;

    public PVPNetSceneManagert()
    {
        BSMng = BattleSceneManager.inst;
        mCmdDics = new Dictionary<int, BattleDef.BattleCmdDataItem[]>();
    }

    /// <summary>
    /// Each render frame adds the elapsed time in units of 1/30 s and runs one scene step per whole
    /// unit. When more than 7 frames behind, the time is added several times. For example, 10
    /// frames behind gives speedFactor 4, so at 60 fps about 2 steps run instead of 0.5. Stepping
    /// stops as soon as TotalFrame reaches ServerFrame.
    /// </summary>
    public void Update()
    {
        // float.MaxValue here suspends all stepping and timeout handling.
        if (mLastSyncFrameTime == float.MaxValue) return;
        int frame = ServerFrame - TotalFrame;
        int speedFactor = 1;
        if (frame > 0)
        {
			if (frame > SERVER_SYNC_FRAME_FOLLOW)
            {
                speedFactor = frame - SERVER_SYNC_FRAME_FOLLOW + 1;
            }
            for (int i = 0; i < speedFactor; i++)
            {
                mDeltaTime += (float)(Time.deltaTime / FRAME_INTERVAL);
                while (mDeltaTime >= 1)
                {
                    mDeltaTime -= 1;
                    TotalFrame++;
                    BSMng.Scene.Update(FRAME_INTERVAL);
                    executeCmd();
                    if (TotalFrame >= ServerFrame) {
                        return;
                    }
                }
            }
        }else
        {
            // A value of 0 means no sync has arrived yet, so the timeout check stays off until the
            // first one.
            if (mLastSyncFrameTime > 0 && Time.time - mLastSyncFrameTime > WAIT_SERVER_SYNC_FRAME_TIME_OUT)
            {

                // With no connection handler left, the sync state is cleared instead.
                if (GalaxyRTPVPModel.Inst.mPvPConnectHandler == null && ThreeWorldModel.inst.mPvPConnectHandler == null && SummitPVPNet.Inst.NetHandler == null)
                {                    
					Log.warning("No Clear Exit Scene");
					Clear();
                }else if (mWaitServerSyncTimeoutCount >= WAIT_SERVER_SYNC_TIME_OUT_COUNT)
                {
                    if (GalaxyRTPVPModel.Inst.mPvPConnectHandler != null) GalaxyRTPVPModel.Inst.mPvPConnectHandler.closeAndExit();
                    else if (ThreeWorldModel.inst.mPvPConnectHandler != null) ThreeWorldModel.inst.mPvPConnectHandler.closeAndExit();
                    else if (SummitPVPNet.Inst.NetHandler != null) SummitPVPNet.Inst.NetHandler.closeAndExit();
                }
                else
                {                    
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("NetworkTimeout"));
                    Log.l("PVPNetSceneManager Wait Server Frame Timeout ", "  |LastSyncFrameTime:" + mLastSyncFrameTime, "  |Time:" + Time.time);

                    if (GalaxyRTPVPModel.Inst.mPvPConnectHandler != null) GalaxyRTPVPModel.Inst.mPvPConnectHandler.closeAndReconnect();
                    else if (ThreeWorldModel.inst.mPvPConnectHandler != null) ThreeWorldModel.inst.mPvPConnectHandler.closeAndReconnect();
                    else if (SummitPVPNet.Inst.NetHandler != null) SummitPVPNet.Inst.NetHandler.closeAndReconnect();
                    // Pushing the last sync time forward delays the next timeout by a further 3
                    // seconds, so each retry gets about 6 seconds. Once three reconnects have been
                    // tried without a sync resetting the count, the next timeout closes and exits.
                    mLastSyncFrameTime = Time.time + WAIT_SERVER_SYNC_FRAME_TIME_OUT;
                    mWaitServerSyncTimeoutCount++;                    
                }
            }
        }
    }

    private void executeCmd()
    {
        BattleDef.BattleCmdDataItem[] items = null;
        if (mCmdDics.TryGetValue(TotalFrame, out items))
        {
            for (int j = 0; j < items.Length; j++)
            {
                BSMng.Scene.ExecuteCmd(items[j]);
            }
            mCmdDics.Remove(TotalFrame);
        }
    }

    /// <summary>
    /// Before the first sync, while nothing has run, only server frame 1 or lower is accepted. A
    /// frame more than one ahead of the current one is rejected. With ServerFrame 9 (server frame
    /// 3), frame 5 is refused, while frame 4 sets ServerFrame to 12 and stores its commands at 12.
    /// Older or repeated frames change nothing.
    /// </summary>
    public void SyncFrame(int newServerFrame, BattleDef.BattleCmdDataItem[] cmds)
    {
        if (BSMng.Scene == null || BSMng.Scene.SceneScript == null || IsPauseSyncFrame)
            return;
        if (mLastSyncFrameTime == 0f && newServerFrame > 1 && TotalFrame == 0) return;

        if (newServerFrame - ServerFrame / SERVER_SYNC_FRAME_INTERVAL > 1)
        {
            Log.l("PVPNetSceneManager SyncFrame Error", "CurrentFrame:" + (ServerFrame / SERVER_SYNC_FRAME_INTERVAL), "newFrame:" + newServerFrame);
            return;
        }else if (newServerFrame * SERVER_SYNC_FRAME_INTERVAL > ServerFrame)
        {
            mLastSyncFrameTime = Time.time;
            ServerFrame = newServerFrame * SERVER_SYNC_FRAME_INTERVAL;
            if (mWaitServerSyncTimeoutCount != 0) mWaitServerSyncTimeoutCount = 0;
            if (cmds != null && cmds.Length != 0)
            {
                mCmdDics[ServerFrame] = cmds;
            }
        }
    }

    /// <summary>
    /// Runs every frame from TotalFrame+1 up to the new ServerFrame in one call. The listed role
    /// and view handlers go to GameUtils.IgnoreBattleViewEvent first. What that returns is passed
    /// to AddIgnoreBattleViewEvent once the frame being run is within 300 of the target. Commands
    /// received here replace any already stored for the same frame.
    /// </summary>
    public void ImmediateSyncFrame(int newServerFrame, Dictionary<int, BattleDef.BattleCmdDataItem[]> cmds)
    {
        var lst = new HashSet<GameEventHandler>();
        lst.Add(new GameEventHandler(BattleSceneManager.inst.OnAddRole));
        lst.Add(new GameEventHandler(BattleSceneManager.inst.OnDisposeRole));
        lst.Add(new GameEventHandler(BattleSceneManager.inst.OnDeathRole));
        var view = BaseView.getView<BattleViewSummitPVPNetSolo>();
        if(view != null)
        {
            lst.Add(new GameEventHandler(view.OnSuperSkillBegin));
            lst.Add(new GameEventHandler(view.OnRoleDispose));
            lst.Add(new GameEventHandler(view.OnSuperSkillEnd));
            lst.Add(new GameEventHandler(view.OnRoleAdd));
        }

        List<IgnoreBattleViewRemoveEventInfo> removeList = null;

        // The handlers are only passed on when there is no super-skill scene, or when there is one
        // but no GalaxyRTPVPBattleView is open.
        if(BSMng.Scene.SuperSkillScene == null || (BSMng.Scene.SuperSkillScene != null && BaseView.getView<GalaxyRTPVPBattleView>() == null))
        {
            removeList = GameUtils.IgnoreBattleViewEvent(lst);
        }

        ServerFrame = newServerFrame * SERVER_SYNC_FRAME_INTERVAL;
        foreach (KeyValuePair<int, BattleDef.BattleCmdDataItem[]> pair in cmds)
        {
            var key = pair.Key * SERVER_SYNC_FRAME_INTERVAL;
            if (mCmdDics.ContainsKey(key))
                mCmdDics[key] = pair.Value;
            else
                mCmdDics.Add(key, pair.Value);
        }
        for (int i = TotalFrame + 1; i <= ServerFrame; i++)
        {
            if (removeList != null && ServerFrame - i <= RECONNECT_IGNORE_VIEW_EFFECT_FRAME)
            {
                GameUtils.AddIgnoreBattleViewEvent(removeList);
                removeList = null;
            }
            TotalFrame++;
            BSMng.Scene.Update(FRAME_INTERVAL);
            executeCmd();
        }
        mLastSyncFrameTime = Time.time;
    }

    /// <summary>
    /// Resetting the last sync time to 0 turns off the Update timeout and brings back the
    /// first-frame rule in SyncFrame.
    /// </summary>
    public void Clear()
    {
        mWaitServerSyncTimeoutCount = 0;
        mCmdDics.Clear();
        ServerFrame = 0;
        TotalFrame = 0;
        mDeltaTime = 0f;
        mLastSyncFrameTime = 0f;
        IsPauseSyncFrame = false;
    }
}
