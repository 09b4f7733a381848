/*
 * Client requests for the climb-tower mode. Each public method builds an ErlKVMessage for one
 * server path and passes Access a reply handler that reads the positional "msg" array. GetInfo
 * fills the shared ClimbTowerModel singleton. Fight, Reset and GetRank hand their results straight
 * to the caller's callback without storing them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClimbTowerNet : GameNetBase 
{
    /// <summary>
    /// Comes from the base class's getNet lookup, so every caller gets the same shared object.
    /// </summary>
    public static ClimbTowerNet Inst{get{return getNet<ClimbTowerNet>();}}

    // 获取信息
    public void GetInfo(CallBack call = null)
    {
        // Sends nothing while the feature is locked, and in that case the callback never runs.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ClimbTower))
            return;

		ErlKVMessage msg = new ErlKVMessage("/sgame/bloody_palace/get_info");
		Access(msg, (ErlKVMessage rPack) =>
		{
			var rMsg = rPack.getValue("msg") as ErlArray;
            if (rMsg == null) return;

            int idx = 0;
            var data = ClimbTowerModel.Inst;
            // The first segment is always read, in this order: mode sid, begin time, end time.
            var seg = rMsg.Value[0] as ErlArray;
            data.PlayModeSid    = seg.Value[idx++].getValueString();
            data.BeginTime      = seg.Value[idx++].getValueString().ToLong();
            data.EndTime        = seg.Value[idx++].getValueString().ToLong();

            // With only the time segment present, the model keeps its old progress and limits, and
            // call is not run.
            if (rMsg.Value.Length > 1)
            {
                seg = rMsg.Value[1] as ErlArray;
                idx = 0;
                data.IsAllPass          = seg.Value[idx++].getValueString().ToInt() == 1;
                data.FightCount         = seg.Value[idx++].getValueString().ToInt();
                data.ResetCount         = seg.Value[idx++].getValueString().ToInt();
                // Stored zero-based: a server value of 1 becomes index 0.
                data.CurFloorIndex      = seg.Value[idx++].getValueString().ToInt() - 1;  // 从服务端加1了
                data.CurLevelIndex      = seg.Value[idx++].getValueString().ToInt() - 1;  // 从服务端加1了

                // Skips the today's-best-floor slot so the next read lands on the per-role counts.
                idx++;  // 今日最高层
                // Each entry is a [roleId, count] pair. The dictionary is rebuilt on every reply,
                // so roles missing from the reply drop out.
                seg = seg.Value[idx++] as ErlArray;   // 各角色挑战次数
                data.RoleFightCountDic = new Dictionary<string, int>();
                for (int i = 0; i < seg.Value.Length; i++)
                {
                    var roleSeg = seg.Value[i] as ErlArray;
                    data.RoleFightCountDic.Add(roleSeg.Value[0].getValueString(), roleSeg.Value[1].getValueString().ToInt());
                }

                // The three maxima come after the progress segment, at top-level positions 2, 3
                // and 4.
                data.FightMaxCount      = rMsg.Value[2].getValueString().ToInt();
                data.ResetMaxCount      = rMsg.Value[3].getValueString().ToInt();
                data.RoleFightMaxCount  = rMsg.Value[4].getValueString().ToInt();
                if (call != null) call();
            }
        });
    }

    // 战斗
    public void Fight(CallBack<ErlArray> call, string str)
    {
        var msg = new ErlKVMessage("/sgame/bloody_palace/fight");
        msg.addValue("array", new ErlString(str));
		Access(msg, (ErlKVMessage rPack) =>
		{
			var rMsg = rPack.getValue("msg") as ErlArray;
            // A non-array reply is dropped and the callback does not run.
            if (rMsg != null) call(rMsg);
        });
    }

    // 重置
    public void Reset(CallBack call)
    {
        var msg = new ErlKVMessage("/sgame/bloody_palace/reset");
		Access(msg, (ErlKVMessage rPack) =>
		{
			var rMsg = rPack.getValue("msg");
            // Only an "ok" reply runs the callback; any other string is ignored.
            if (rMsg.getValueString() == "ok") call();
        });
    }

    // 排名
    public void GetRank(CallBack<ClimbTowerData.Rank[]> call)
    {
        var msg = new ErlKVMessage("/sgame/bloody_palace/get_rank");
		Access(msg, (ErlKVMessage rPack) =>
		{
			var rMsg = rPack.getValue("msg") as ErlArray;
            if (rMsg == null) return;

            var listData = new ClimbTowerData.Rank[rMsg.Value.Length];
            for (int i = 0; i < listData.Length; i++)
            {
                int idx = 0;
                var seg = rMsg.Value[i] as ErlArray;

                var rank = new ClimbTowerData.Rank();
                rank.Uid            = seg.Value[idx++].getValueString();
                rank.Nickname       = seg.Value[idx++].getValueString();
                rank.Icon           = seg.Value[idx++].getValueString();
                rank.Lv             = seg.Value[idx++].getValueString().ToInt();
                // Unlike in GetInfo, these two indices are stored as sent, without subtracting 1.
                rank.CurFloorIndex  = seg.Value[idx++].getValueString().ToInt();
                rank.CurLevelIndex  = seg.Value[idx++].getValueString().ToInt();
                rank.TotalFightTime = seg.Value[idx++].getValueString().ToInt();
                listData[i] = rank;
            }

            // One Rank per top-level entry, kept in server order; each entry's seven fields are
            // read in a fixed order.
            call(listData);
        });
    }
}
