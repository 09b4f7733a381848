/*
 * Sends hero star-life and realm requests for the microcosm feature and decodes a role's microcosm
 * data into MicrocosmModel.inst. Each of the three request methods stores its callback in openCall
 * before calling Access. Read passes the reply to that callback only when the msg value is "ok".
 * Read clears both callback fields in its finally block, so a stored callback serves one reply,
 * and a new request sent before the reply replaces it. ResolveRoleMic is independent of the
 * requests and reads slots 9 and 10 of a role array passed in.
 */
using System;
using System.Collections.Generic;

public class MicrocosmNet : GameNetBase
{
    CallBack call;
    CallBack<string> openCall;
    /// <summary>
    /// 开启微观世界星命
    /// </summary>
    public void OpenMicrocosStarLife(string uid,int sid,string ssidarr,CallBack<string> callback)
    {
        this.openCall = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/universe/activate_nebula_effect");
        msg.addValue("herosid", new ErlString(uid));
        msg.addValue("nebulasid", new ErlInt(sid));
        msg.addValue("effectsids", new ErlString(ssidarr));
        Access(msg);
    }
    /// <summary>
    /// 进化法域
    /// </summary>
    public void EvolutionFeelRegion(string sid, int fid, int aid, CallBack<string> callback)
    {
        this.openCall = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/universe/activate_realm_level");
        msg.addValue("herosid", new ErlString(sid));
	    msg.addValue("realmsid", new ErlInt(fid));
        msg.addValue("effectsid", new ErlInt(aid));
        Access(msg);
    }
    /// <summary>
    /// 开启微观世界法域属性
    /// </summary>
    public void OpenMicrocosFeelRegionProperty(string sid, int fid, int aid, CallBack<string> callback)
    {
        this.openCall = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/universe/activate_realm_effect");
        msg.addValue("herosid", new ErlString(sid));
        msg.addValue("realmsid", new ErlInt(fid));
        msg.addValue("effectsid", new ErlInt(aid));
        Access(msg);
    }
    /// <summary>
    /// 消息返回
    /// </summary>
    /// <param name="message"></param>
    public override void Read(ErlKVMessage message)
    {
        try
        {
        // Any msg value other than "ok" skips the callback.
        if (openCall != null)
        {
            ErlType erlType = message.getValue("msg");
            if (erlType.getValueString().Equals("ok"))
            {
                openCall(erlType.getValueString());
            }
        }
        if (call != null)
            call();
        }
        catch (Exception e)
        {
            // A failure while reading or inside the callback is logged and shown as a generic tip;
            // the finally block still clears both callbacks.
            UnityEngine.Debug.LogError(e);
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_691"), UnityEngine.Vector3.zero);
        }
        finally
        {
            openCall = null;
            call = null;
        }
    }
    /// <summary>
    /// 用来解析ErlArray roleArr 取出微观世界的相关信息
    /// </summary>
    public void ResolveRoleMic(string sid, ErlArray roleArr,bool isReborn, CallBack callBack = null)
    {
        // Slots 9 and 10 are read only when the array has at least 11 elements. A shorter array
        // still refreshes the model with a data object that carries just RoleSid.
        MicrocosmRoleData microcosmData = new MicrocosmRoleData();
        microcosmData.RoleSid = sid;
        if (roleArr.Value.Length >= 11)
        {
            if (roleArr.Value[9] is ErlArray)
            {
                ErlArray starLifedArr = (ErlArray)roleArr.Value[9];
                //starLifedArr.Value.Length等于0表示没点亮 否则表示星命列表[[氪晶星云,3],[钢铁星云,3]]
                if (starLifedArr.Value.Length != 0)
                {
                    microcosmData.StarLife = new List<Dictionary<string, object>>();
                    for (int i = 0; i < starLifedArr.Value.Length; i++)
                    {
                        if (starLifedArr.Value[i] is ErlArray)
                        {
                            ErlArray itemStarLifeArr = (ErlArray)starLifedArr.Value[i];
                            if (itemStarLifeArr.Value.Length >= 1)
                            {
                                Dictionary<string, object> dicStarLife = new Dictionary<string, object>();
                                string nid = itemStarLifeArr.Value[0].getValueString();
                                // Each star-life entry is [nebulaSid, litCount], and the first
                                // litCount ssids of that nebula's NebulaConfig become sidArr.
                                // Example: litCount 2 with ssids [a, b, c] gives [a, b]. When the
                                // config has fewer ssids than litCount, an error is logged and
                                // sidArr stays empty. With litCount 0 only nid is stored.
                                int ssidSum = ClassStaticEx.ToInt(itemStarLifeArr.Value[1].getValueString());
                                dicStarLife.Add("nid", nid);
                                if (ssidSum > 0)
                                {
                                    List<string> ssidList = new List<string>();
                                    var ssidArr = GameConfig.get<NebulaConfig>(nid);
                                    if (ssidArr.ssids.Length < ssidSum)
                                    {
                                        Log.error("服务器", nid, "星云下已点亮星命个数超过客户端个数", "服务器: ", ssidSum, "客户端：",ssidArr.ssids.Length);
                                    }
                                    for (int t = 0; t < ssidSum; t++)
                                    {
                                        if (ssidArr.ssids.Length >= ssidSum)
                                        {
                                            ssidList.Add(ssidArr.ssids[t]);
                                        }
                                    }
                                    dicStarLife.Add("sidArr", ssidList);
                                }
                                microcosmData.StarLife.Add(dicStarLife);
                            }
                        }
                    }
                }
            }


            if (roleArr.Value[10] is ErlArray)
            {
                // FeelRegion is created whenever slot 10 is an array, so an empty list yields an
                // empty dictionary rather than null. Each entry is [realmSid, outburstLv,
                // evolutionExp, stage], keyed by realm sid, and a repeated sid throws in
                // Dictionary.Add.
                microcosmData.FeelRegion = new Dictionary<string, FeelRegionData>();
                ErlArray FeelRegionArr = (ErlArray)roleArr.Value[10];
                if (FeelRegionArr.Value.Length != 0)
                {
                    for (int i = 0; i < FeelRegionArr.Value.Length; i++)
                    {
                        ErlArray itemFeelRegionArr = FeelRegionArr.Value[i] as ErlArray;
                        FeelRegionData region = new FeelRegionData();
                        string sidKey = itemFeelRegionArr.Value[0].getValueString();
                        region.outburstLv = Utils.StrToInt(itemFeelRegionArr.Value[1].getValueString());
                        region.evolutionExp = Utils.StrToInt(itemFeelRegionArr.Value[2].getValueString());
                        region.stage = Utils.StrToInt(itemFeelRegionArr.Value[3].getValueString());
                        microcosmData.FeelRegion.Add(sidKey, region);
                    }
                }
            }
        }
        // This always runs, so the model is refreshed even when the role array lacked the
        // microcosm slots; isReborn is passed through unchanged.
        MicrocosmModel.inst.RefreshData(microcosmData,isReborn);
        if (callBack != null)
        {
            callBack();
            callBack = null;
        }
    }
}
