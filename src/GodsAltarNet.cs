/*
 * Talks to the altar service: fetching altar info, levelling the altar and placing heroes.
 * ReadAltarInfo rebuilds GodsAltarModel's altar state from a reply and is shared by the info
 * request and the hero update, so both leave the model in the same shape. Each request runs its
 * callback only on a successful reply of the expected kind; error strings are logged or shown as
 * tips instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class GodsAltarNet : GameNetBase {

    public void GetAltarInfo(CallBack call)
    {
        ErlKVMessage _msg = new ErlKVMessage("/sgame/altar/get_altar_info");
        this.Access(_msg, delegate(ErlKVMessage kvmsg)
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var erltype = kvmsg.getValue("msg");
                if (erltype is ErlString)
                {
                    Log.error(erltype.getValueString());
                }
                else if (erltype is ErlArray)
                {
                    ReadAltarInfo((ErlArray)erltype, call);
                }
            }
        });

    }

    public void ReadAltarInfo(ErlArray arr,CallBack call)
    {
        // Clearing and replacing first means each reply rebuilds the state instead of merging with
        // the last one.
        GodsAltarModel.inst.mActionfin.Clear();
        GodsAltarModel.inst.altarInfo = new AltarInfo();
        GodsAltarModel.inst.altarInfo.AltarLv = arr.Value[0].getValueString().ToInt();
        ErlArray accelerateArr = (ErlArray)arr.Value[1];
        for (int i = 0; i < accelerateArr.Value.Length; i++)
        {
            // Each slot entry is [posId, heroId, starCount, enable], with enable true only for the
            // string "1".
            ErlArray item = (ErlArray)accelerateArr.Value[i];
            AltarPerSlot aps = new AltarPerSlot();
            aps.posId = item.Value[0].getValueString().ToInt();
            aps.heroId = item.Value[1].getValueString();
            aps.starCount = item.Value[2].getValueString().ToInt();
            // A positive result from CheckRoleStr is subtracted from the star count, e.g. 5 stars
            // with a result of 2 gives 3; the prop bonus below uses the corrected count.
            int fixStarCount = GodsAltarModel.inst.CheckRoleStr(aps.heroId, aps.starCount - 1);
            if (fixStarCount > 0)
            {
                aps.starCount -= fixStarCount;
            }
            aps.enable = item.Value[3].getValueString().Equals("1");
            aps.starAddProp = GodsAltarModel.inst.GetProp(aps.posId, aps.starCount);
            GodsAltarModel.inst.altarInfo.altarAllSlots.Add(aps.posId, aps);
            // Enabled slots map heroId to star count in mActionfin, a later slot for the same hero
            // overwriting an earlier one.
            if (aps.enable)
            {
                if (GodsAltarModel.inst.mActionfin.ContainsKey(aps.heroId))
                    GodsAltarModel.inst.mActionfin[aps.heroId] = aps.starCount;
                else
                    GodsAltarModel.inst.mActionfin.Add(aps.heroId, aps.starCount);
            }
        }
        // Each entry is [sid, value]; a role found in BagModel yields [sid, value, Fighting], and
        // these values then overwrite any slot star count under the same key in mActionfin.
        ErlArray altarArr = (ErlArray)arr.Value[2];
        var roleSortList = new List<int[]>();
        for (int j = 0; j < altarArr.Value.Length; j++)
        {
            var item = (ErlArray)altarArr.Value[j];
            var sidStr = item.Value[0].getValueString();
            var pro = item.Value[1].getValueString().ToInt();
            RoleData rd = BagModel.inst.RoleDataSidDic[sidStr];
            if (rd != null)
            {
                roleSortList.Add(new int[] { sidStr.ToInt(), pro, rd.Fighting });
            }
        }
        // Sorted by value, then by Fighting, both descending; for a repeated sid the entry written
        // last wins.
        roleSortList = roleSortList.OrderByDescending(a => a[1]).ThenByDescending(a => a[2]).ToList();
        for (int i = 0; i < roleSortList.Count; i++)
        {
            var roleArr = roleSortList[i];
            if (!GodsAltarModel.inst.mActionfin.ContainsKey(roleArr[0].ToString()))
            {
                GodsAltarModel.inst.mActionfin.Add(roleArr[0].ToString(), roleArr[1]);
            }
            else
            {
                GodsAltarModel.inst.mActionfin[roleArr[0].ToString()] = roleArr[1];
            }
        }
        if (call != null) call();
    }

    public void UpgradeAltar(CallBack call)
    {
        ErlKVMessage _msg = new ErlKVMessage("/sgame/altar/up_level");
        this.Access(_msg, delegate(ErlKVMessage kvmsg)
        {
            ReadUpgradeInfo(kvmsg, call);
        });
    }

    public void ReadUpgradeInfo(ErlKVMessage kvmsg, CallBack call)
    {
        if (kvmsg.Cmd == "r_ok")
        {
            ErlType erlType = kvmsg.getValue("msg");
            if (erlType is ErlString)
            {
                string result = (erlType as ErlString).getValueString();
                // Only the string "ok" runs the callback; other strings are logged, and replies
                // whose Cmd is not "r_ok" are ignored.
                if (result.Equals("ok"))
                {
                    if (call != null) call();
                }
                else
                {
                    Log.error(result);
                }
            }
        }
    }

    /// <summary>
    /// Each entry is written as "key,value", entries separated by a comma, e.g. {1:"10",2:"20"}
    /// gives "1,10,2,20".
    /// </summary>
    public void UpdateAltarHero(Dictionary<int, string> herosDic,int isgrade,CallBack call)
    {
        
        ErlKVMessage _msg = new ErlKVMessage("/sgame/altar/up_hero");
        StringBuilder sb = new StringBuilder();
        foreach (var item in herosDic)
        {
            sb.Append((sb.Length > 0 ? "," : "") + item.Key + "," + item.Value);
        }
        _msg.addValue("array", new ErlString(sb.ToString()));
        // isgrade is sent to the server as its decimal string.
        _msg.addValue("type", new ErlString(isgrade.ToString()));
        this.Access(_msg, delegate(ErlKVMessage kvmsg)
        {
            ReadUpdateAltarHero(kvmsg, call);
        });
    }

    public void ReadUpdateAltarHero(ErlKVMessage kvmsg, CallBack call)
    {        
        if (kvmsg.Cmd == "r_ok")
        {
            ErlType erlType = kvmsg.getValue("msg");
            if (erlType is ErlString)
            {
                string result = (erlType as ErlString).getValueString();
                // A string reply becomes a tip looked up by "GodsAltar_" plus the result, and the
                // callback does not run; an array reply rebuilds the altar state and runs it.
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get(string.Format("GodsAltar_{0}",result)));
            }
            else if (erlType is ErlArray)
            {
                ReadAltarInfo((ErlArray)erlType, call);
            }
        }
    }
}
