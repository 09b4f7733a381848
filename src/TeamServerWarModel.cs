/*
 * Holds the team cross-server war data types, the team-size constant, helpers for placing heroes
 * into a two-dimensional RoleData grid, a battle-record replayer and a debug view controller. The
 * placement helpers return 0 when a hero was placed, 1 when TeamCheckCanToTeam rejected it and 2
 * when no empty cell remained. That check reads and clears
 * TeamServerWarModel.Inst.isCalculation_Behind. PlayRecordBattle parses a text dump into battles
 * and replays each one frame by frame from its recorded commands. On game over it posts the record
 * to a debug URL and moves on to the next battle, looping back after the last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections;
using System.IO;
using BattleSystem;
using static BattleSystem.BattleDef;

#region 数据结构
/// <summary>
/// 小组赛战斗数据。
/// </summary>
public class TeamServerWarGroupFightData
{
    /// <summary>
    /// 当前轮次。
    /// </summary>
    public int CurRounds;
    /// <summary>
    /// 当前场次。
    /// </summary>
    public int CurLevel;
    /// <summary>
    /// 开始时间。
    /// </summary>
    public long BeginTime;
    /// <summary>
    /// 是否领取每日奖励
    /// </summary>
    public bool IsGetTodayAward;
    /// <summary>
    /// 队伍左。
    /// </summary>
    public TeamServerWarTeamData TeamLeft;
    /// <summary>
    /// 队伍右。
    /// </summary>
    public TeamServerWarTeamData TeamRight;

}

/// <summary>
/// 小组赛战斗记录数据。
/// </summary>
public class TeamServerWarGroupRecordData
{
    /// <summary>
    /// 战斗记录唯一id。
    /// </summary>
    public string RecordUid;
    /// <summary>
    /// 当前客户端战斗版本
    /// </summary>
    public string BattleVersion;
    /// <summary>
    /// 记录左方队伍。
    /// </summary>
    public TeamServerWarTeamData TeamLeft;
    /// <summary>
    /// 左方队伍记录。
    /// </summary>
    public List<RoleData>[] LeftRole;
    /// <summary>
    /// 记录右方队伍。
    /// </summary>
    public TeamServerWarTeamData TeamRight;
    /// <summary>
    /// 右方队伍记录。
    /// </summary>
    public List<RoleData>[] RightRole;
}

/// <summary>
/// 小组赛排名数据。
/// </summary>
public class TeamServerWarGroupRankData
{
    /// <summary>
    /// 排名。
    /// </summary>
    public int Rank;
    /// <summary>
    /// 分数。
    /// </summary>
    public int Point;
    /// <summary>
    /// 小分。
    /// </summary>
    public int SmallPoint;
    /// <summary>
    /// 队伍。
    /// </summary>
    public TeamServerWarTeamData Team;
}

/// <summary>
/// 战队跨服战队伍数据
/// </summary>
public class TeamServerWarTeamData
{
    /// <summary>
    /// 战队唯一id。
    /// </summary>
    public string TeamUid;
    /// <summary>
    /// 战队服务器名称。
    /// </summary>
    public string ServerName;
    /// <summary>
    /// 战队名称。
    /// </summary>
    public string TeamName;
    /// <summary>
    /// 胜负平局
    /// </summary>
    public int IsWin
    {
        get
        {
            // A WinCount of 2 or more gives 1, anything lower gives 0; for example, 2 wins give 1
            // and 1 win gives 0.
            if (WinCount >= 2) return 1;
            return 0;
        }
    }
    /// <summary>
    /// 胜利次数
    /// </summary>
    public int WinCount;
    /// <summary>
    /// 队伍成员。
    /// </summary>
    public List<TeamServerWarPlayerData> TeamPlayer = new List<TeamServerWarPlayerData>();
    /// <summary>
    /// 队伍限制。
    /// </summary>
    public TeamServerWarTeamLimitData LimitData;
    /// <summary>
    /// 我是否是队长。
    /// </summary>
    public bool MyIsLeader
    {
        get
        {
            // -1 means the local player is not in TeamPlayer; any other value must be a valid
            // index into it.
            if (MyTeamPlayerIndex < 0) return false;
            return TeamPlayer[MyTeamPlayerIndex].IsLeader;
        }
    }
    /// <summary>
    /// 我在TeamPlayer中的角标。
    /// </summary>
    public int MyTeamPlayerIndex = -1;
    /// <summary>
    /// 队伍战力。
    /// </summary>
    public long FightValue;
}

/// <summary>
/// 战队跨服战队伍限制数据。
/// </summary>
public class TeamServerWarTeamLimitData
{
    /// <summary>
    /// 领队是否可修改。
    /// </summary>
    public bool LeaderModify;
    /// <summary>
    /// 在大厅战队展示。
    /// </summary>
    public bool LobbyShow;
    /// <summary>
    /// 限制等级。
    /// </summary>
    public int LimitLv;
    /// <summary>
    /// 限制战力。
    /// </summary>
    public int LimitFightValue;
}

/// <summary>
/// 战队粗跨服战队员数据
/// </summary>
public class TeamServerWarPlayerData : Skin
{
    /// <summary>
    /// 是否是领队。
    /// </summary>
    public bool IsLeader;
    /// <summary>
    /// 用户唯一id。
    /// </summary>
    public new string Uid;
    /// <summary>
    /// 用户名称。
    /// </summary>
    public new string Name;
    /// <summary>
    /// 用户头像。
    /// </summary>
    public string Icon;
    /// <summary>
    /// 战力值。
    /// </summary>
    public int FightValue;
    /// <summary>
    /// 等级。
    /// </summary>
    public int Lv;
    /// <summary>
    /// VIP等级。
    /// </summary>
    public int VipLv;
    /// <summary>
    /// 英雄列表。
    /// </summary>
    public RoleData[,] Roles;
}

/// <summary>
/// 战队跨服被邀请数据。
/// </summary>
public class TeamServerWarBeInviteData
{
    /// <summary>
    /// 队伍唯一id。
    /// </summary>
    public string TeamUid;
    /// <summary>
    /// 队伍名称。
    /// </summary>
    public string TeamName;
    /// <summary>
    /// 队员。
    /// </summary>
    public TeamServerWarPlayerData[] Players;
    /// <summary>
    /// 总战力。
    /// </summary>
    public long FightValue;
}

/// <summary>
/// 战队跨服邀请数据。
/// </summary>
public class TeamServerWarInviteData
{
    /// <summary>
    /// 玩家uid。
    /// </summary>
    public string Uid;
    /// <summary>
    /// Nickname。
    /// </summary>
    public string Nickname;
    /// <summary>
    /// 等级。
    /// </summary>
    public int Lv;
    /// <summary>
    /// 头像。
    /// </summary>
    public string Icon;
    /// <summary>
    /// 是否邀请。
    /// </summary>
    public bool IsAlreadyInvite;
}

/// <summary>
/// 队盘记录的Item节点信息结构体
/// </summary>
public struct TeamServerWarTeamLocalInfo
{
    /// <summary>
    /// Row of the grid; -1 marks the empty value returned by Null().
    /// </summary>
    public int Index;
    /// <summary>
    /// Column within the row.
    /// </summary>
    public int Pos;
    /// <summary>
    /// 结构体构造方法
    /// </summary>
    /// <param name="index"></param>
    /// <param name="pos"></param>
    public TeamServerWarTeamLocalInfo(int index,int pos)
    {
        Index = index;
        Pos = pos;
    }

    /// <summary>
    /// 当前队盘记录的Item节点是否为null
    /// </summary>
    /// <returns></returns>
    public bool IsNull()
    {
        // Only Index is checked, so a value with Index -1 counts as empty whatever Pos holds.
        return Index == -1;
    }
    /// <summary>
    /// 静态队盘节点为null的结构构造
    /// </summary>
    /// <returns></returns>
    public static TeamServerWarTeamLocalInfo Null()
    {
        // Both fields are -1, because the default struct would be (0,0), which is a real cell.
        return new TeamServerWarTeamLocalInfo() { Index = -1, Pos = -1 };
    }
}

/// <summary>
/// 队伍跨服支持信息数据
/// </summary>
public class TeamServerWarSupportRecordData
{
    /// <summary>
    /// uid匹配ID
    /// </summary>
    public int matchId;
    /// <summary>
    /// 阶段
    /// </summary>
    public int stage;
    /// <summary>
    /// 服务器站
    /// </summary>
    public string uid;
    /// <summary>
    /// 玩家姓名
    /// </summary>
    public string name;
    /// <summary>
    /// 状态
    /// </summary>
    public int state;
    /// <summary>
    /// 奖励库大小
    /// </summary>
    public int awardCount;
    /// <summary>
    /// 奖励单位列表
    /// </summary>
	public List<AwardData> award = new System.Collections.Generic.List<AwardData>();
}
#endregion
#region 常量定义
/// <summary>
/// 战队跨服
/// </summary>
public static class TeamServerWarDef
{
	/// <summary>
	/// 队伍最大成员数量
	/// </summary>
    public static int TEAM_MAX_USER = 3;
}
#endregion

#region 自定义扩展方法
/// <summary>
/// Grid helpers treat a null arr[i, j] as an empty cell and scan rows before columns.
/// </summary>
public static class TeamServerWarUtils
{
    /* !
     * @brief		为队盘记录设置一个新的英雄数据
     * @param arr	队盘记录节点数据RoleData队伍列表
     * @param roleData	新的英雄数据
     */
    public static byte TeamSetSelectedRole(RoleData[,] arr, RoleData roleData)
    {
        // Places into the first empty cell in row-major order; for example, a 3-by-2 grid with
        // only row 0 full puts the hero at (1,0). Returns 2 when no cell is null, and otherwise
        // whatever the position overload returns.
        for (int i = 0; i < arr.GetLength(0); i++)
        {
            for (int j = 0; j < arr.GetLength(1); j++)
            {
                if (arr[i, j] == null) return TeamSetSelectedRole(arr, roleData, new TeamServerWarTeamLocalInfo(i, j));
            }
        }
        return 2;
    }

    /// <summary>
    /// 队伍记录添加英雄方法
    /// </summary>
    /// <param name="arr">队伍记录列表</param>
    /// <param name="roleData">英雄数据</param>
    /// <param name="localInfo">本地记录的英雄数组结构体</param>
    /// <returns></returns>
    public static byte TeamSetSelectedRole(RoleData[,] arr, RoleData roleData, out TeamServerWarTeamLocalInfo localInfo)
    {
        for (int i = 0; i < arr.GetLength(0); i++)
        {
            for (int j = 0; j < arr.GetLength(1); j++)
            {
                if (arr[i, j] == null)
                {
                    // localInfo records the cell tried, even when the placement is then refused
                    // with 1.
                    localInfo = new TeamServerWarTeamLocalInfo(i, j);
                    return TeamSetSelectedRole(arr, roleData, localInfo);
                }
            }
        }
        // With no empty cell, localInfo is the Null sentinel so callers can test IsNull.
        localInfo = TeamServerWarTeamLocalInfo.Null();
        return 2;
    }
	/// <summary>
	/// 队伍英雄列表英雄添加英雄方法
	/// </summary>
	/// <param name="arr">队伍英雄列表</param>
	/// <param name="roleData">英雄数据</param>
	/// <param name="info">本地记录的玩家队伍英雄结构体</param>
	/// <returns></returns>
    public static byte TeamSetSelectedRole(RoleData[,] arr, RoleData roleData, TeamServerWarTeamLocalInfo info)
    {
        // A null roleData skips the check and just clears the cell; a non-null one is stored only
        // if TeamCheckCanToTeam accepts it.
        if (roleData != null && !TeamCheckCanToTeam(arr, info, roleData))
            return 1;
        // info must lie inside the grid; the cell is overwritten whatever it held.
        arr[info.Index, info.Pos] = roleData;
        return 0;
    }
	/// <summary>
	/// 检查玩家是否选中某个英雄
	/// </summary>
	/// <param name="arr"></param>
	/// <param name="roleData"></param>
	/// <returns></returns>
    public static TeamServerWarTeamLocalInfo TeamCheckSelected(RoleData[,] arr, RoleData roleData)
    {
        for (int i = 0; i < arr.GetLength(0); i++)
        {
            for (int j = 0; j < arr.GetLength(1); j++)
            {
                // Matches by reference or by equal Sid, so a different RoleData object for the
                // same hero still counts; roleData must not be null because its Sid is read.
                // Returns the first match, or Null when there is none.
                if (arr[i, j] != null && (arr[i, j] == roleData || arr[i, j].Sid == roleData.Sid)) return new TeamServerWarTeamLocalInfo() { Index = i, Pos = j };
            }
        }
        return TeamServerWarTeamLocalInfo.Null();
    }

    /// <summary>
    /// 队盘检查是否可以添加队伍成员
    /// </summary>
    /// <param name="arr">队伍成员列表</param>
    /// <param name="info">本地记录的成员数组结构体</param>
    /// <param name="newRoleData">成员数据</param>
    /// <returns></returns>
    public static bool TeamCheckCanToTeam(RoleData[,] arr, TeamServerWarTeamLocalInfo info, RoleData newRoleData)
    {
        // Without the behind flag, column 0 of rows 0 to 2 is accepted at once, since there is no
        // left neighbour to compare.
        if(TeamServerWarModel.Inst.isCalculation_Behind == false)
        {
            if((info.Index == 0 || info.Index == 1 || info.Index == 2 )&& info.Pos == 0)
            {
                return true;
            }
        }

        RoleData other = null;

        // With the flag set, the comparison is against the cell to the right and the flag is
        // reset, so it affects one call only; otherwise the left cell is used.
        if (TeamServerWarModel.Inst.isCalculation_Behind)
        {
            other = arr[info.Index, info.Pos + 1];
            TeamServerWarModel.Inst.isCalculation_Behind = false;
        }
        else 
          other = arr[info.Index, info.Pos - 1];

        // The neighbour cell must hold a role. The hero is accepted only when its RolePosType
        // differs from the neighbour's; for example, placing at (1,1) with the flag clear compares
        // with arr[1,0].
        RoleConfig base1 = other.baseData;
        RoleConfig base2 = newRoleData.baseData;
        return base1.RolePosType != base2.RolePosType;
    }
	/// <summary>
	/// 检查玩家队盘是否填满
	/// </summary>
	/// <param name="arr"></param>
	/// <returns></returns>
    public static bool TeamCheckCanSave(RoleData[,] arr)
    {
        // True only when every cell is filled; a grid with no cells gives true.
        bool result = true;
        for (int i = 0; i < arr.GetLength(0); i++)
        {
            for (int j = 0; j < arr.GetLength(1); j++)
            {
                if (arr[i, j] == null)
                {
                    result = false;
                    // break leaves only the inner loop; the outer loop goes on, but result stays
                    // false.
                    break;
                }
            }
        }
        return result;
    }
}
#endregion
/// <summary>
/// 重现战报用的。
/// </summary>
public class PlayRecordBattle : MonoBehaviour
{
    /// <summary>
    /// Commands of the current battle keyed by frame number; entries are removed once executed.
    /// </summary>
    private Dictionary<int, List<string>> mRecordCmdDic = new Dictionary<int, List<string>>();

    /// <summary>
    /// All battles found in the input text; mIndex is the next one to start.
    /// </summary>
    MatchCollection mBattles;
    /// <summary>
    /// Simulation steps run per rendered frame.
    /// </summary>
    int mTimeScale = 1;
    int mIndex = 0;

    /// <summary>
    /// 载入
    /// </summary>
    public void Init(string str, int timeScale)
    {
        // Removes the network tips module before replay begins.
        Facade.removeModule<GameNetTipsController>();
        mTimeScale = timeScale;
        // The BattleTest folder is emptied only if it already exists; otherwise it is created when
        // the last-battle marker is written.
        string usdir = Application.persistentDataPath + "/BattleTest/";
        if (Directory.Exists(usdir))
        {
            Directory.Delete(usdir, true);
            Directory.CreateDirectory(usdir);
        }                
        startAutoList(str);
    }

    void startAutoList(string str)
    {
        // Each match is one battle: a line starting with a tab, digits and '&', followed by the
        // next line; '.' does not cross newlines, so the match ends at the end of that second
        // line.
        mBattles = Regex.Matches(str, "\t[0-9]+&.*?\n.*");
        StartCoroutine(nextBattle());
    }

    IEnumerator nextBattle()
    {
        yield return 0;

        // Record files left from the previous battle are deleted before each start.
        string dir = (Paths.GameResSDPath.IsNullOrEmpty() ? Application.persistentDataPath : Paths.GameResSDPath) + "/BattleRecords/";
        if (Directory.Exists(dir))
        {
            string[] files = Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories);
            foreach (string file in files)
                File.Delete(file);
        }
        
        // mBattles must hold at least one match; mIndex is advanced after the start, so the log
        // shows a 1-based number.
        onStart(mBattles[mIndex].Value);
        mIndex++;

        Log.l(new UnityEngine.Color(5f / 255f, 116f / 255f, 206f / 255f), "===============================第", mIndex, "条战斗开始===============================");

        // After the last battle, a marker file named with the count is written and mIndex returns
        // to 0, so the next game over restarts from the first battle.
        if (mIndex >= mBattles.Count) {
            Log.l(new UnityEngine.Color(5f / 255f, 116f / 255f, 206f / 255f), "===============================这是最后一条战斗日志了===============================");

            string path = Application.persistentDataPath + "/BattleTest/";
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            path = path + mIndex + "_这是最后一条战斗日志了.txt";
            File.WriteAllText(path, "");
            mIndex = 0;
        }
    }

    void onStart(string str)
    {
        GameUtils.GC();
        mRecordCmdDic.Clear();
        // The first line is the battle data and the second holds the commands, with Trim dropping
        // the leading tab. Commands are split by '~' and their fields by '`', field 0 being the
        // frame; for example, "12`u`1`2`x" is filed under frame 12.
        var arr = str.Trim().Replace("\r", "").Split('\n');
        var cmdArr = arr[1].Split('~');
        for (int i = 0; i < cmdArr.Length; i++)
        {
            if (cmdArr[i].IsNullOrEmpty()) continue;
            string[] arr1 = cmdArr[i].Split('`');
            if (!mRecordCmdDic.ContainsKey((arr1[0]).ToInt()))
            {
                mRecordCmdDic.Add((arr1[0]).ToInt(), new List<string>());
            }
            mRecordCmdDic[(arr1[0]).ToInt()].Add(cmdArr[i]);
        }
        // Listeners for MainUIShow and the manager's GameOver event are removed before entering
        // the scene.
        GlobalEvent.remove(eEventName.MainUIShow);
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.GameOver);
        SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.CacheProg, BattleUtils.BattleDataStrToErlArr(arr[0]));
        BattleSceneManager.inst.EnterScene(null, BattleUtils.BattleDataStrToErlArr(arr[0]));
        // Replay starts on the manager's coroutine once the scene has been entered.
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, delegate(object[] obj)
        {
            BattleSceneManager.inst.StartCoroutine(updateFrame(str, BattleSceneManager.inst.Scene));
        }, true);
    }

		
    IEnumerator updateFrame(string str, BattleScene scene)
    {
        // Registered before the first frame, so the upload-and-next step runs when this scene
        // ends.
        scene.AddEvent(eEvent.GameOver, delegate(object[] obj)
        {
            StartCoroutine(gameOver(str, BattleSceneManager.inst.Scene));
        });

        yield return 0;
        BattleView.IsDebugTestBattle = true;
        // PauseCount is set to 1 here and back to 0 in OnDestroy.
        BattleSceneManager.inst.PauseCount = 1;
        // Runs until the manager switches to another scene.
        while (BattleSceneManager.inst.Scene == scene)
        {
            yield return 0;
            BattleSceneManager.inst.UpdateCamera();

            // Simulation steps only while no camp has lost, which is marked by -1.
            if (scene.GameOverDefeatCamp == -1)
            {
                for (int i = 0; i < mTimeScale; i++)
                {
                    // Commands recorded for the current frame run before that frame's update and
                    // are then removed, so they do not run twice; with mTimeScale 2, two frames
                    // are stepped per loop.
                    if (mRecordCmdDic.ContainsKey(scene.Frame))
                    {
                        for (int j = 0; j < mRecordCmdDic[scene.Frame].Count; j++)
                        {
                            string cmd = mRecordCmdDic[scene.Frame][j];
                            string[] cmdArr = cmd.Split('`');
                            // Fields 1 to 4 are the role uid, command head, command body and
                            // arguments.
                            scene.ExecuteCmd(new BattleCmdDataItem() { RoleUid = cmdArr[1], CmdHead = (eBattleCmdHead)(cmdArr[2]).ToInt(), CmdBody = (eBattleCmdBody)(cmdArr[3]).ToInt(), Args = cmdArr[4] });
                        }
                        mRecordCmdDic.Remove(scene.Frame);
                    }
                    // Fixed step of 1/30 second per frame.
                    scene.Update(0.03333333333333333);
                }
            }
        }
    }
    IEnumerator gameOver(string str, BattleScene scene)
    {
        Log.l("GameOver", scene.GameOverDefeatCamp);
        WWWForm form = new WWWForm();
        form.AddField("iptType", "bt");
        form.AddField("iptValue", str);
        // Posts the whole record text to the DebugResultUrl from the server config and waits for
        // the reply.
        WWW w = new WWW(MainGame.inst.ServerConfig["DebugResultUrl"], form);
        yield return w; 

        yield return 0;
        // Closes connections and every view except TestDebugView before leaving the scene, then
        // waits 3 seconds before the next battle.
        ConnectManager.manager().closeAllConnects();
        BaseView.closeAllView(new string[] { "TestDebugView" });
        BattleSceneManager.inst.ExitScene(false);

        yield return new WaitForSeconds(3);

        StartCoroutine(nextBattle());
        
    }

    void OnDestroy()
    {
        // Restores the debug flag and pause count set in updateFrame.
        BattleView.IsDebugTestBattle = false;
        BattleSceneManager.inst.PauseCount = 0;
    }
}

/// <summary>
/// Binds TestDebugView to its show and close events; the overrides only forward to the base class.
/// </summary>
public class TestDebugController : BaseController
{
    public TestDebugController()
        : base(typeof(TestDebugView), eEventName.TestDebugShow, eEventName.TestDebugClose)
    {

    }
    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }
    protected override void onShow(params object[] args)
    {
        base.onShow(args);
    }
    protected override void onClose(params object[] args)
    {
        base.onClose(args);
    }
}
