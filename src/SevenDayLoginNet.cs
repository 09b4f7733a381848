/*
 * Talks to the server for the seven-day check-in and task progress awards. GetInfo stores a plain
 * callback and sends without a reply delegate. Read then resolves that reply into
 * SevenDayLoginModel before running and clearing the callback. The award requests store a message
 * callback in call. Read passes a reply straight to call when no GetInfo callback is pending,
 * while Progress_award forwards only array replies to it.
 */
using System;
using System.Collections.Generic;


public class SevenDayLoginNet : GameNetBase
{
    /// <summary>
    /// Shared by both award requests, so a later request replaces the callback of an earlier
    /// pending one.
    /// </summary>
    private CallBack<ErlKVMessage> call;
    private CallBack mCall;
    public void GetInfo(CallBack callBack)
    {
        mCall = callBack;
        ErlKVMessage sendKv = new ErlKVMessage("/sgame/active_open_checkin_port/get");
        Access(sendKv);
    }

    public void SendProgress_award(CallBack<ErlKVMessage> callBack,int index)
    {
        call = callBack;
        ErlKVMessage msg = new ErlKVMessage("/sgame/task/progress_award");
        msg.addValue("index", new ErlInt(index));
        Access(msg,Progress_award);
    }
    public void SendSuper_finally(CallBack<ErlKVMessage> callBack, int index)
    {
        call = callBack;
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_task/progress_award");
        msg.addValue("index", new ErlInt(index));
        Access(msg, Progress_award);
    }
    /// <summary>
    /// 任务系列的请求返回
    /// </summary>
    /// <param name="msg"></param>
    private void Progress_award(ErlKVMessage msg)
    {
        // Only a msg whose type is exactly ErlArray reaches call; anything else is logged as a
        // task error.
        if (msg.getValue("msg").GetType()==typeof(ErlArray))
        {
            call(msg);
        }
        else
        {
            Log.error("任务错误：" +msg.getValue("msg").getValueString());
        }
    }

    /// <summary>
    /// 领取签到(七天)
    /// </summary>
    /// <param name="callBack"></param>
    public void Checkin(CallBack<ErlKVMessage> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_open_checkin_port/checkin");
        Access(msg, callBack);
    }

    /// <summary>
    /// 协议返回
    /// </summary>
    /// <param name="msg"></param>
    public override void Read(ErlKVMessage msg)
    {
        
        // The GetInfo callback takes priority. Each callback is cleared after one use, so a reply
        // with neither pending is ignored.
        if (mCall != null)
        {
            Resolve(msg);
            mCall.Invoke();
            mCall = null;
        }
        else if (call != null)
        {
            call(msg);
            call = null;
        }
    }

    private void Resolve(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            if(msg.getValue("msg") is ErlString)
            {
                ErlString erlS = (ErlString) msg.getValue("msg");
                Log.l(erlS.getValueString());
            }
            else if (msg.getValue("msg") is ErlArray)
            {
                ErlArray erlA = (ErlArray) msg.getValue("msg");
                // bool.Parse accepts only true or false text, in any letter case. Other values
                // throw FormatException.
                bool pick = bool.Parse(erlA.Value[0].getValueString());
                int index = Utils.StrToInt(erlA.Value[1].getValueString());
                SevenDayLoginModel.inst.GetCount = index;
                Dictionary<string, SevenDayLoginData> sLoginDic=new Dictionary<string, SevenDayLoginData>();
                Dictionary<string, ConfigData> config = Config.getConfig<SevenDayLoginConfig>();
                // Rebuilds the whole day table from config. Example: index 2 with pick false
                // enables the entry whose config index is 3 and marks entries up to index 2 as
                // got. With pick true, entries up to 2 are marked got and enable is not set.
                foreach (var item in config)
                {
                    SevenDayLoginData data=new SevenDayLoginData(item.Value as SevenDayLoginConfig);
                    if (pick)
                    {
                        if (index >= data.baseData.index)
                        {
                            data.isGet = true;
                        }
                    }else
                    {
                        if (index + 1 == data.baseData.index)
                        {
                            data.enable = true;
                            data.isGet = false;
                        }else if (index >= data.baseData.index)
                        {
                            data.isGet = true;
                        }
                    }
                    sLoginDic.Add(item.Key,data);
                }
                SevenDayLoginModel.inst.sLoginDic = sLoginDic;
            }
        }else
        {
            Log.l("服务器错误");
        }
    }
}
