/*
 * Sends the sea pillar activity requests for fight results, score awards, rank data and entry
 * checks, and turns each server reply into state on OceanColumnsModel.inst. Each public On* method
 * builds an ErlKVMessage, stores its callback in its own field and passes a Parse* handler to
 * Access, which runs later with the reply. Replies whose Cmd is not r_ok are dropped without
 * running the callback. Each callback sits in one field, so a second request of the same kind sent
 * before the first reply replaces the callback that reply will run.
 */
using UnityEngine;

public class OceanColumnsNet : GameNetBase
{

    //======================= 战斗结算 ===========================
    CallBack mFightOverCall;
    /// <summary>
    /// normalTimes, killTimes and SuperTimes are sent as the common_skill, kill_skill and
    /// super_skill counts. The result arrives in ParseFightOver, which sets IsWin before call runs.
    /// </summary>
    public void OnFightOver(int activeId, int normalTimes, int killTimes, int SuperTimes, int time, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/sea_pillar");
        msg.addValue("active_sid", new ErlInt(activeId));
        msg.addValue("common_skill", new ErlInt(normalTimes));
        msg.addValue("kill_skill", new ErlInt(killTimes));
        msg.addValue("super_skill", new ErlInt(SuperTimes));
        msg.addValue("time", new ErlInt(time));

        mFightOverCall = call;

        Access(msg, ParseFightOver);

    }

    //======================= 领取积分奖励 ===========================
    CallBack mGetAwardCall = null;
    /// <summary>
    /// sid is sent under the score key, so it names the score tier to claim. On success
    /// ParseGetAward refills OneClickAwardData before call runs; on a known error string only a tip
    /// is shown.
    /// </summary>
    public void OnGetAward(int aid, int sid, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_kiki_score_award");
        msg.addValue("active_sid", new ErlInt(aid));
        msg.addValue("score", new ErlInt(sid));

        mGetAwardCall = call;

        Access(msg, ParseGetAward);
    }

    //======================= 自己排行榜和讨伐数据 ===========================
    CallBack mGetRankCall = null;
    public void OnGetRank(int aid, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_rank");
        msg.addValue("active_sid", new ErlInt(aid));

        mGetRankCall = call;

        Access(msg, ParseRankData);
    }


    CallBack mFightCall = null;
    /// <summary>
    /// Asks the server whether the player may join; call runs only when ParseFight receives the
    /// integer 1.
    /// </summary>
    public void OnFight(int id, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_could_jion");
        msg.addValue("active_sid", new ErlInt(id));

        mFightCall = call;

        Access(msg, ParseFight);
    }

    void ParseFightOver(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
        {
            return;
        }
        // A reply that is not an ErlInt leaves IsWin unchanged and does not run the callback.
        ErlType type = msg.getValue("msg");
        if (type is ErlInt)
        {
            // The integer is read through its string form. 1 means a win, and any other value,
            // such as 0 or 2, means a loss.
            int iret = type.getValueString().ToInt();
            if (iret == 1)
                OceanColumnsModel.inst.IsWin = true;
            else
                OceanColumnsModel.inst.IsWin = false;

            if (mFightOverCall != null)
                mFightOverCall();
            
        }
    }

    void ParseGetAward(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
        {
            return;
        }
        ErlType type = msg.getValue("msg");
        
        if (type is ErlArray)
        {
            OceanColumnsModel model = OceanColumnsModel.inst;
            // Cleared first so the list holds only this reply's awards, with one AwardData per
            // array entry.
            model.OneClickAwardData.Clear();

            ErlArray arr = type as ErlArray;
            for (int i = 0; i < arr.Value.Length; i++)
            {
                AwardData itemData = new AwardData(arr.Value[i] as ErlArray);
                model.OneClickAwardData.Add(itemData);
            }
            

            if (mGetAwardCall != null)
                mGetAwardCall();
        }
        else if (type is ErlString)
        {
            // Only no_such_score and already_get map to tips. Any other string is ignored, and the
            // callback does not run.
            string str = type.getValueString();
            if (str.Equals("no_such_score"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Ocean_tips9"));
            }
            else if (str.Equals("already_get"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Ocean_tips10"));
            }
        }
    }

    void ParseRankData(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
        {
            return;
        }
        ErlType type = msg.getValue("msg");

        if (type is ErlString)
        {

        }
        else if (type is ErlArray)
        {
            // Reply layout: element 0 is the player's rank, element 1 the best time, and element 2
            // the ranked entry list.
            ErlArray arr = type as ErlArray;
            OceanColumnsModel model = OceanColumnsModel.inst;
            model.MyRank = arr.Value[0].getValueString().ToInt() ;
            model.MyBestTime = arr.Value[1].getValueString().ToInt();

            model.PointRankData.Clear();
            ErlArray temp = arr.Value[2] as ErlArray;
            for (int i = 0; i < temp.Value.Length; i++)
            {
                int index = 0;
                ErlArray item = temp.Value[i] as ErlArray;
                OceanColumnsRankData itemData = new OceanColumnsRankData();
                // Rank comes from list position, not from the entry, so the server's order decides
                // ranks. For example, the third entry (i = 2) gets rank 3.
                itemData.rank = i + 1;
                // Each entry is read in fixed order: uid, name, icon, level, vip, time, combo.
                itemData.uid = item.Value[index++].getValueString();
                itemData.name = item.Value[index++].getValueString();
                itemData.icon = GameUtils.GetUserIcon(item.Value[index++].getValueString());
                itemData.lv = item.Value[index++].getValueString().ToInt();
                itemData.vip = item.Value[index++].getValueString().ToInt();
                itemData.time = item.Value[index++].getValueString().ToInt();
                itemData.combo = item.Value[index++].getValueString().ToInt();

                model.PointRankData.Add(itemData);
            }
            if (mGetRankCall != null)
            {
                mGetRankCall();
            }

        }
    }

    void ParseFight(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
        {
            return;
        }
        ErlType type = msg.getValue("msg");

        if (type is ErlInt)
        {
            int iret = type.getValueString().ToInt();
            // The tip shows for any result other than 1, and also for 1 when no callback was set.
            if (iret == 1 && mFightCall != null)
            {
                mFightCall();
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Ocean_tips8"));
            }
        }
    }
}
