/*
 * Sends the two achievement requests and turns their replies into AchievementModel state.
 * OnGetAchieveDada and OnGetAward both store their callback in one shared field before calling
 * Access, so the request sent last decides which callback a reply runs. ParseGetInfo splits the
 * reply into progress counts and completed ids. It fills HadCompleteAchieveDic before handing the
 * counts to InitAllAchievement, and GetLevelPass and GetLegionWar unpack the nested values of two
 * special progress keys. ParseGetAward only reacts to status strings, and it shows a tip for two
 * known failures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 成就系统网络解析
/// </summary>
public class AchievementNet : GameNetBase
{   
    /// <summary>
    /// Shared by both requests; each sets it just before Access, so the parse method of that
    /// request invokes it.
    /// </summary>
    private CallBack mGetAchieveDataCall = null;

    /// <summary>
    /// 获取成就
    /// </summary>
    public void OnGetAchieveDada(CallBack call = null)
    {
        var kv = new ErlKVMessage("/sgame/achievement/get_achievement");
        this.mGetAchieveDataCall = call;
        Access(kv, ParseGetInfo);
    }

    /// <summary>
    /// 获取成就的奖励
    /// </summary>
    /// <param name="call"></param>
    public void OnGetAward(int sid, CallBack call)
    {
        var kv = new ErlKVMessage("/sgame/achievement/complete_achievement");
        kv.addValue("sid", new ErlInt(sid));
        this.mGetAchieveDataCall = call;
        Access(kv, ParseGetAward);
    }

    private void ParseGetInfo(ErlKVMessage msg)
    {
        // Replies whose command is not "r_ok" are dropped without running the callback.
        if (!msg.Cmd.Equals("r_ok"))
            return;
        var erlType = msg.getValue("msg");
        if (erlType is ErlArray)
        {
            var arr = (ErlArray)erlType;
            // Element 0 holds progress pairs of [sid, value]; element 1, read further down, holds
            // completed achievement ids.
            var passArr = arr.Value[0] as ErlArray;
            
            var completeDic = new Dictionary<string, int>();
            
            for (int i = 0; i < passArr.Value.Length; i++)
            {
                var el = passArr.Value[i] as ErlArray;
                var sid = el.Value[0].getValueString();
                // Only the first pair for a sid is kept; later duplicates are skipped.
                if (!completeDic.ContainsKey(sid))
                {
                    if (sid.Equals("fb_pass"))
                    {
                        // The nested list goes to the model, and the sid itself is recorded with
                        // the count 1.
                        AchievementModel.inst.InitPassLvel(this.GetLevelPass(el.Value[1] as ErlArray));
                        completeDic.Add(sid, 1);
                    }
                    else if (sid.Equals("cross_army_fight_bleed_rank"))
                    {
                        AchievementModel.inst.InitLegionWar(this.GetLegionWar(el.Value[1] as ErlArray));
                        completeDic.Add(sid, 1);
                    }
                    else if (sid.Equals("cross_army_fight"))
                    {
                        var pr = el.Value[1] as ErlArray;
                        // Here the value is itself a pair, and its second element is the count, so
                        // [x, "4"] gives 4.
                        completeDic.Add(sid, pr.Value[1].getValueString().ToInt());
                    }
                    else
                        completeDic.Add(sid, el.Value[1].getValueString().ToInt());
                }
            } 

            var aArr = arr.Value[1] as ErlArray;
            var len = aArr.Value.Length;

            var sssid = "";
            var achiModel = AchievementModel.inst;
            // The completed set is rebuilt from scratch on every reply.
            achiModel.HadCompleteAchieveDic.Clear();

            for (int i = 0; i < len; i++)
            {
                sssid = aArr.Value[i].getValueString();
                
                if (!achiModel.HadCompleteAchieveDic.ContainsKey(sssid))
                {                           
                    var ccfg = GameConfig.get<AchievementConfig>(sssid);
                    // Ids with no AchievementConfig entry are left out of the completed set.
                    if (ccfg != null)
                        achiModel.HadCompleteAchieveDic.Add(sssid,ccfg);
                }
            }

            // Runs after HadCompleteAchieveDic is refilled, so the model sees both the counts and
            // the completed set of this reply.
            AchievementModel.inst.InitAllAchievement(completeDic);
            if (this.mGetAchieveDataCall != null)
                this.mGetAchieveDataCall();
            
        }
    }
    
    /// <summary>
    /// Builds a sid-to-count map from [sid, count] pairs and keeps the first of any duplicates, so
    /// [["1001","3"],["1001","5"]] gives {"1001": 3}.
    /// </summary>
    private Dictionary<string, int> GetLevelPass(ErlArray arr)
    {
        var completeDic = new Dictionary<string, int>();
        var len = arr.Value.Length;
        for (int i = 0; i < len; i++)
        {
            var el = arr.Value[i] as ErlArray;
            var sid = el.Value[0].getValueString();
            if (!completeDic.ContainsKey(sid))
                completeDic.Add(sid, el.Value[1].getValueString().ToInt());
        }
        
        return completeDic;
    }

    /// <summary>
    /// 获取军团伤害排名
    /// </summary>
    private List<int[]> GetLegionWar(ErlArray arr)
    {
        // Each entry becomes an int[2] of its parsed elements, so ["3","12000"] gives {3, 12000};
        // int.Parse throws on a non-numeric element.
        var list = new List<int[]>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            var el = (ErlArray)arr.Value[i];
            var value = new int[2];
            for (int j = 0; j < el.Value.Length; j++)
            {
                value[j] = int.Parse(el.Value[j].getValueString());
            }
            list.Add(value);
        }       
        return list;
    }

    private void ParseGetAward(ErlKVMessage msg)
    {
        if (!msg.Cmd.Equals("r_ok"))
            return;
        var erlType = msg.getValue("msg");
        if (erlType is ErlString)
        {
            var tip = erlType.getValueString();
            // Only "ok" runs the callback; the two known failure strings show a tip, and any other
            // string is ignored.
            if (tip.Equals("ok"))
            {
                if (this.mGetAchieveDataCall != null)
                    this.mGetAchieveDataCall();
            }
            else if (tip.Equals("achivement_complete_condition_error"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Achieve_tips1"));
            else if (tip.Equals("achivement_already_complete"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_getted"));
        }
    }

}
