/*
 * Buys honor-medal shop goods and fetches their countdown status, with one Read override handling
 * both replies. Each request first stores its store type, callback and request kind in fields,
 * then calls Access, and Read uses those fields to decide how to parse. Only the GalaxyBattle
 * store type is handled. The callback runs at most once and is then cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CountdownStoreNet : GameNetBase
{
    enum StateType
    {
        GetInfo,
        BuyItem,
    }

    CallBack mCallBack;
    StateType mStateType;
    CdStoreType mNetType;

    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);
        // Replies for any other store type are ignored, and the callback stays set.
        switch (mNetType)
        {
            case CdStoreType.GalaxyBattle:
                if (msg.Cmd.Equals("r_ok"))
                {
                    if (mStateType == StateType.GetInfo)
                    {
                        ReadGalaxyBattle(msg);
                        if (mCallBack != null)
                        {
                            mCallBack();
                            mCallBack = null;
                        }
                    }
                    else
                    {
                        // A buy reply runs the callback only when msg is the string "ok".
                        if ((msg.getValue("msg") as ErlString).Value.Equals("ok"))
                        {
                            if (mCallBack != null)
                            {
                                mCallBack();
                                mCallBack = null;
                            }
                        }
                    }
                }
                break;
        }
    }

	/**
	 * 购买物品
	 * @param goods_id GoodsID
	 * @param 购买个数
	 */
    public void SendNet(int id, int num, CdStoreType type, CallBack callBack)
    {
        // The same endpoint is used whatever type is passed; the type only steers Read.
        mNetType = type;
        mCallBack = callBack;
        mStateType = StateType.BuyItem;
        ErlKVMessage msg = new ErlKVMessage("/sgame/shop_honor_medal/buy");
        msg.addValue("goods_id", new ErlInt(id));
        msg.addValue("number", new ErlInt(num));
        Access(msg);
    }

	/**
	 * 获取商品状态
	 */
    public void GetStoreMessage(CdStoreType type, CallBack callBack)
    {
        mNetType = type;
        mCallBack = callBack;
        mStateType = StateType.GetInfo;
        ErlKVMessage msg = new ErlKVMessage("/sgame/shop_honor_medal/get");
        Access(msg);
    }

    void ReadGalaxyBattle(ErlKVMessage msg)
    {
        ErlList countdownList = msg.getValue("msg") as ErlList;
        // The model list is cleared before parsing, so an empty reply leaves it empty and shows
        // the not-open tip.
        CountdownStoreModel.instance.ClearList();

        if (countdownList == null || countdownList.Value.Length == 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_countdown_notOpen"), Vector3.zero);
        }
        else
        {
            for(int i = 0; i < countdownList.Value.Length; i++)
            {
                // Each entry is [goodsId, endUnixTime, num], and the end time is converted to
                // seconds left before it is stored.
                ErlArray temp = countdownList.Value[i] as ErlArray;
                ErlInt goodsID = temp.Value[0] as ErlInt;
                ErlInt serverEndTime = temp.Value[1] as ErlInt;
                ErlInt num = temp.Value[2] as ErlInt;
                CountdownStoreModel.instance.SeverSet(goodsID.Value, GetCountdownTime(serverEndTime.Value), num.Value);
            }
        }
    }
	
	/// <summary>
	/// 获取倒计时剩余倒计时
	/// </summary>
	int GetCountdownTime(long t)
    {
        int time = 0;
        DateTime endTime = Utils.UnixTimeToDateTime(t);
        // Seconds from now until the end time: an end 90 seconds ahead gives 90, and an end
        // already past is clamped to 0.
        time = (int)(endTime - STime.getNowDateTime(0)).TotalSeconds;
        if (time < 0) time = 0;
        return time;
    }

}
