/*
 * Feeds the scrolling tip system from two sources: teaching tips from config, and server
 * broadcasts received through a global event. Each broadcast entry is routed by its numeric type
 * to lottery, wishing well, system tip, lapa or player tip handling. The tip cache is sorted after
 * each broadcast.
 */
using System;
using UnityEngine;


public class RollingTipsNet : GameNetBase
{
	public void InitTeachData()
	{
        // Records are looked up by their index as a string, from 0 to count minus one, and each is
        // dispatched with time 0 and type 0.
        int recordCount = GameConfig.getCount<RollingTipTeachConfig>();
		for(int i = 0 ; i < recordCount ; i++ )
		{   
            GlobalEvent.dispatch(eEventName.AddRollingTip, new RollingTipData(0, GameConfig.get<RollingTipTeachConfig>(i.ToString()).str, 0));
		}
	}

	public void OnReciveNewTip()
	{
		var eventKey = "broadcast";
	
		// Registers the handler on the broadcast event key; null messages are ignored.
		GlobalNet.addEvent(eventKey, 
            (ErlKVMessage msg, Connect _connect) =>
            {
                if (null != msg)
                {
                    DecodeTip(msg);
                }
            }, false);
    }

    void DecodeTip(ErlKVMessage msg)
    {
        // CacheTipsSort below runs whenever Key and Value are set, even if the message has no msg
        // entry.
        if (msg.Key != null && msg.Value != null)
        {
            if (msg.Key.Contains("msg"))
            {
                ErlArray erlArr = (ErlArray)msg.getValue("msg");
                
                bool needUpdateLaPa = false;
                // The temporary lapa list is emptied at the start of every broadcast batch, before
                // any type 6 entry is added.
                LapaActivityModel.Inst.RollingTempTips.Clear();
                
                for (int i = 0; i < erlArr.Value.Length; i++)
                {
                    // Each entry is [type, time, payload]; the casts throw if the layout differs.
                    var arrSrt = (ErlArray)erlArr.Value[i];
                    int type = Utils.StrToInt(arrSrt.Value[0].getValueString());
                    long time = Utils.StrToLong(arrSrt.Value[1].getValueString());

                    if (type == 4) // 活动相关(子类型通过 服务器给的信息区分最前面[activityType,text])
                    {
                        var name = "";
                        //大转盘
                        if(arrSrt.Value[2] is ErlArray)
                        {
                            var alr = arrSrt.Value[2] as ErlArray;
                            var cid = alr.Value[0].getValueString().toInt();
                            name = alr.Value[1].getValueString();
                            ActivityModel.inst.AddLotteryMsg(cid, new RollingTipData(time, name,type));
                        }
                        //欧洲杯
                        else if (arrSrt.Value[2] is ErlString)
                        {
                            var uid = arrSrt.Value[2].getValueString();
                            ActivityModel.inst.AddLotteryMsg(new RollingTipData(time, uid, type));
                        }
                        
                    }
                    else if (type == 3) // 许愿
                    {
                        var cfg = arrSrt.Value[2].getValueString();                        
                        WishingWellModel.Instance.AnalysisMsg(cfg);                      
                    }                    
                    else if (type == 2) // 系统提示,优先级比较高
                    {
                        string text = arrSrt.Value[2].getValueString();
                        RollingTipsModel.inst.CacheNewSystemTips(new RollingTipData(time, text, type));
                    }
                    else if (type == 6)
                    {
                        string data = arrSrt.Value[2].getValueString();
                        LapaActivityModel.Inst.AddRollTips(data);
                        // The lapa refresh event is sent once after the loop, however many type 6
                        // entries arrived.
                        needUpdateLaPa = true;
                    }
                    else // 玩家相关
                    {
                        // Every type not matched above, including 0, 1 and 5, is treated as a
                        // player tip and re-sorted by its type.
                        string content = arrSrt.Value[2].getValueString();                        
                        GlobalEvent.dispatch(eEventName.AddRollingTip, new RollingTipData(time, content, type));
                        RollingTipsModel.inst.SortTips(type);
                    }

                    
                }
                //刷新腊爪广播
                if (needUpdateLaPa)
                {
                    GlobalEvent.dispatch(eEventName.LapaRollingAdd);
                }
            }            
			RollingTipsModel.inst.CacheTipsSort();
        }
    }   
}
