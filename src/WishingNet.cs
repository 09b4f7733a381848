/*
 * Sends wish and wish-award requests for an activity and turns the reply into award data for the
 * caller. Each request stores its callback and sets NetType, and Read uses NetType to choose the
 * parser. Only the most recently sent request type is tracked. Known error strings show a
 * localized tip and still run the callback, with null. Each callback is cleared after its single
 * use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 许愿Net
/// </summary>
public class WishingNet : GameNetBase
{
    //接收协议枚举
    private enum MyEnum
    {
        Wishing,
        GetAward,
    }
    /// <summary>
    /// Read uses this value to choose which parser and callback apply. DoWishing and GetAward set
    /// it right after sending.
    /// </summary>
    private WishingNet.MyEnum NetType;
    //执行许愿的委托
    private CallBack<AwardData> WishingCall;
    //委托
    public void DoWishing(int actId, int index, CallBack<AwardData> call)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame/active_port/wishing");
        send.addValue("active_sid", new ErlInt(actId));
        send.addValue("index", new ErlInt(index));
        this.Access(send);
        this.NetType = WishingNet.MyEnum.Wishing;
        this.WishingCall = call;
    }
    //执行领奖的委托
    private CallBack<List<AwardData>> getAwardCall;
    //委托
    public void GetAward(int actId, CallBack<List<AwardData>> call)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame/active_port/get_wishing_award");
        send.addValue("active_sid", new ErlInt(actId));
        this.Access(send);
        this.NetType = WishingNet.MyEnum.GetAward;
        this.getAwardCall = call;
    }

    /// <summary>
    /// 协议返回
    /// </summary>
    /// <param name="_msg"></param>
    public override void Read(ErlKVMessage _msg)
    {
        base.Read(_msg);
        ErlType msgType = _msg.getValue("msg");
        if (this.NetType == WishingNet.MyEnum.Wishing)
        {
            AwardData data = null;
            // Each error code shows its own tip. data stays null, and WishingCall still runs with
            // null.
            if (msgType.getValueString().Equals("point_limit"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Activity_WishingDes3"), Vector3.zero);
            }
            else if (msgType.getValueString().Equals("no_active"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Activity_NotOpen"), Vector3.zero);
            }
            else if (msgType.getValueString().Equals("have_award"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Activity_WishingDes4"), Vector3.zero);
            }
            else if (msgType.getValueString().Equals("level_limit"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_740"), Vector3.zero);
            }
            else if (msgType.getValueString().Equals("wish_num_limit"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_741"), Vector3.zero);
            }
            else if (msgType is ErlArray)
            {
                ErlArray array = msgType as ErlArray;
                // An empty array also leaves data null. Otherwise only the first award element is
                // used.
                if (array.Value.Length > 0)
                    data = new AwardData(array.Value[0] as ErlArray);
            }
            if (this.WishingCall != null)
            {
                this.WishingCall(data);
                this.WishingCall = null;
            }
        }
        else if (this.NetType == WishingNet.MyEnum.GetAward)
        {
            List<AwardData> list = null;
            // no_awards leaves list null. An array reply, even an empty one, gives a list with one
            // AwardData per element.
            if (msgType.getValueString().Equals("no_awards"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Activity_WishingDes6"), Vector3.zero);
            }
            else if (msgType is ErlArray)
            {
                ErlArray array = msgType as ErlArray;
                list = new List<AwardData>();
                for (int i = 0; i < array.Value.Length; i++)
                {
                    list.Add(new AwardData(array.Value[i] as ErlArray));
                }
            }
            if (getAwardCall != null)
            {
                getAwardCall(list);
                getAwardCall = null;
            }
        }
    }
}
