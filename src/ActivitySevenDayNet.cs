/*
 * Handles two task systems: the seven-day tasks in ActivitySevenDayModel and the task list in
 * SuperCarnivalModel. The three seven-day requests record their route in netCmd, and Read parses
 * their replies by switching on that string after base.Read. The carnival requests pass their own
 * handlers to Access instead. OnUpDateActiveSevenDayInfo registers handlers for server pushes that
 * update both models and raise refresh events. GetAward and GetExchange share mCallBack, just as
 * the seven-day requests share m_callBack.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ActivitySevenDayNet : GameNetBase
{
    CallBack m_callBack;
    /// <summary>
    /// Route of the last seven-day request; Read uses it to choose how to parse the reply.
    /// </summary>
    string netCmd;

    public void GetSevenDayData(CallBack _callBack = null)
    {
        // The request is skipped once ten days (10 * 24 * 3600 = 864000 seconds) have passed since
        // FirstLoginTime. With FirstLoginTime 1,000,000 the cutoff is 1,864,000, and after that
        // the callback is neither stored nor invoked.
        long DayTime = UserInfoModel.inst.FirstLoginTime + 10 * 24 * 3600;        

        if (STime.getNowUnixTime() > DayTime)
            return;

        netCmd = "/sgame/task/get_tasks";
        ErlKVMessage kv = new ErlKVMessage("/sgame/task/get_tasks");
        Access(kv);
        m_callBack = _callBack;
    }

    public void OnComplettSevenDay(int _taskID, CallBack _callBack = null)
    {
        this.netCmd = "/sgame/task/complete";
        ErlKVMessage kv = new ErlKVMessage("/sgame/task/complete");
        kv.addValue("sid", new ErlInt(_taskID)); 
        Access(kv);
        m_callBack = _callBack;
    }

    public void OnExchangeSevenDay(int _taskID, CallBack _callBack = null)
    {
        this.netCmd = "/sgame/task/exchange";
        ErlKVMessage kv = new ErlKVMessage("/sgame/task/exchange");
        kv.addValue("sid", new ErlInt(_taskID));
        Access(kv);
        m_callBack = _callBack;
    }

    public void OnUpDateActiveSevenDayInfo()
    {
        // These handlers run for every matching push, not only in reply to a request; each push is
        // a list of [taskID, count] pairs.
        GlobalNet.addEvent("task", (msg, connect) => { 
            ErlArray erlArray = (ErlArray)msg.getValue("msg");
            for (int i = 0, count = erlArray.Value.Length; i < count; i++)
            {
                ErlArray itemArray = (ErlArray)erlArray.Value[i];
                string taskID = itemArray.Value[0].getValueString();
                // Pushes carry no state, so 0 is passed as the state.
                ActivitySevenDayModel.inst.RefreshData(taskID, itemArray.Value[1].getValueString().ToInt(), 0);
            }
            GlobalEvent.dispatch(eEventName.ActivitySevendayRefresh);
        });

        GlobalNet.addEvent("active_task", (msg, connect) => {
            ErlArray erlArray = (ErlArray)msg.getValue("msg");
            var sc = SuperCarnivalModel.inst;
            for (int i = 0, count = erlArray.Value.Length; i < count; i++)
            {
                ErlArray itemArray = (ErlArray)erlArray.Value[i];
                string taskID = itemArray.Value[0].getValueString();
                sc.NetRefreshTask(taskID, itemArray.Value[1].getValueString().ToInt());
            }
            GlobalEvent.dispatch(eEventName.SuperCarnivalUpdateTask);
        });

        GlobalNet.addEvent("active_task_time", (msg, connect) => { 
            ErlArray erlArray = (ErlArray)msg.getValue("msg");
            var sc = SuperCarnivalModel.inst;
            // Elements 0 and 1 are the start and end as Unix times.
            sc.startDateTime = Utils.UnixTimeToDateTime(erlArray.Value[0].getValueString().ToInt());
            sc.endDateTime = Utils.UnixTimeToDateTime(erlArray.Value[1].getValueString().ToInt());  
            // Runs after both times are updated.
            SuperCarnivalModel.inst.CheckNewActicity();
        });
    }

    public override void Read(ErlKVMessage _msg)
    {
        base.Read(_msg);

        switch (netCmd)
        {
            case "/sgame/task/get_tasks":
                {
                    ErlArray erlArray = (ErlArray)_msg.getValue("msg");
                    // The list is emptied so that the reply's [taskID, count, state] entries
                    // replace earlier data.
                    ActivitySevenDayModel.inst.ActSevenDayDataList.Clear();
                    for (int i = 0, count = erlArray.Value.Length; i < count; i++)
                    {
                        ErlArray itemArray = (ErlArray)erlArray.Value[i];
                        string taskID = itemArray.Value[0].getValueString();
                        int num = itemArray.Value[1].getValueString().ToInt();
                        int state = itemArray.Value[2].getValueString().ToInt();
                        ActivitySevenDayModel.inst.RefreshData(taskID, num, state);
                    }
                    if (m_callBack != null) m_callBack();
                } break;
            case "/sgame/task/complete":
            case "/sgame/task/exchange":
                {
                    // Awards are replaced, and the callback runs, only for an array reply; any
                    // other reply leaves Awards as they were and skips the callback.
                    if(_msg.getValue("msg") is ErlArray){
                        ErlArray erlArray = (ErlArray)_msg.getValue("msg");
                        
                        ActivitySevenDayModel.inst.Awards.Clear();
                        for (int i = 0; i < erlArray.Value.Length; i ++)
                        {
                            ErlArray itemArray = (ErlArray)erlArray.Value[i];                        
                            ActivitySevenDayModel.inst.Awards.Add(new AwardData(itemArray));
                        }
                        if (m_callBack != null) m_callBack();
                    }
                    
                } break;
        }
        
    }
    private CallBack mGetInfo;
    public void GetInfo(CallBack call = null)
    {
        this.mGetInfo = call;
        ErlKVMessage kv = new ErlKVMessage("/sgame/active_task/get_tasks");
        Access(kv, GetInfoCallBack);
    }

    private void GetInfoCallBack(ErlKVMessage msg)
    {
        var sc = SuperCarnivalModel.inst;

        // The "task_not_open" string returns before mGetInfo runs; other strings fall through and
        // still run it.
        if (msg.Value[1] is ErlString)
        {
            var str = ((ErlString)msg.Value[1]).getValueString();
            if (str.Equals("task_not_open"))
            {

                return;
            }
        }
        if (msg.Value[1] is ErlArray)
        {
            SCTaskData task;
            List<SCTaskData> list = new List<SCTaskData>();
            var arr = (ErlArray)msg.Value[1];
            var timeArr = arr.Value[0] as ErlArray;   
            

            // Element 0 of the reply holds the start and end Unix times.
            sc.startDateTime = Utils.UnixTimeToDateTime(timeArr.Value[0].getValueString().toInt());
            sc.endDateTime = Utils.UnixTimeToDateTime(timeArr.Value[1].getValueString().toInt());
            // Without element 1, only the times are updated before mGetInfo runs.
            if (arr.Value.Length > 1)
            {
                var taskData = arr.Value[1] as ErlArray;
                // Element 1 is a pair: a list of [id, num, state] tasks and a [max score, claimed
                // list] entry.
                var taskArr = taskData.Value[0] as ErlArray;
                int len = taskArr.Value.Length;
                for (int i = 0; i < len; i++)
                {
                    task = new SCTaskData();
                    timeArr = (ErlArray)taskArr.Value[i];
                    task.id = timeArr.Value[0].getValueString();
                    task.num = timeArr.Value[1].getValueString().ToInt();
                    task.state = timeArr.Value[2].getValueString().ToInt();
                    task.InitTaskConfig();
                    list.Add(task);
                }

                var scArr = taskData.Value[1] as ErlArray;
                sc.MaxSorce = scArr.Value[0].getValueString().ToInt();
                var awardArr = scArr.Value[1] as ErlArray;
                for (int i = 0; i < awardArr.Value.Length; i++)
                {
                    sc.GetAwardList.Add(awardArr.Value[i].getValueString().ToInt());
                }
                // Runs once every task is built and after MaxSorce and GetAwardList are set.
                sc.DataClassification(list);
                //具体是哪种嗨点活动
                var typeArr = (ErlArray)arr.Value[2];
                // Element 2 is a ["type", n] pair; n selects the SuperCarnivalConfig entry whose
                // main name and icon are copied.
                if (typeArr.Value[0].getValueString().Equals("type"))
                {
                    sc.titleType = typeArr.Value[1].getValueString().ToInt();
                    sc.mainLabelName = GameConfig.get<SuperCarnivalConfig>(sc.titleType.ToString()).mainName;
                    sc.mainIconName = GameConfig.get<SuperCarnivalConfig>(sc.titleType.ToString()).mainIcon;
                }               
            }            
        }
        if(this.mGetInfo != null)
        this.mGetInfo();
    }

    /// <summary>
    /// Shared by GetAward and GetExchange; the callback of the last of these requests receives the
    /// award list.
    /// </summary>
    private CallBack<List<AwardData>> mCallBack;

    public void GetAward(string taskId, CallBack<List<AwardData>> call)
    {
        this.mCallBack = call;
        var kv = new ErlKVMessage("/sgame/active_task/complete");
        kv.addValue("sid", new ErlInt(taskId.toInt()));
        Access(kv, GetAwardCallBack);
    }

    void GetAwardCallBack(ErlKVMessage msg)
    {     
        if (msg.Cmd.Equals("r_ok"))
        {            
            // The callback runs only for an "r_ok" reply whose value is an array, with one
            // AwardData per entry.
            if (msg.Value[1] is ErlArray)
            {
                var arr = msg.Value[1] as ErlArray;
                var list = new List<AwardData>();
                for (int i = 0; i < arr.Value.Length; i++)
                {
                    list.Add(new AwardData(arr.Value[i] as ErlArray));
                }
                if(this.mCallBack != null)
                this.mCallBack(list);
            }
        }
    }
    
    public void GetExchange(string taskId, CallBack<List<AwardData>> call)
    {
        this.mCallBack = call;
        var kv = new ErlKVMessage("/sgame/active_task/exchange");
        kv.addValue("sid", new ErlInt(taskId.toInt()));
        Access(kv, GetExchangeCallBack);
    }

    /// <summary>
    /// Parses the reply exactly as GetAwardCallBack does.
    /// </summary>
    void GetExchangeCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            if (msg.Value[1] is ErlArray)
            {
                var arr = msg.Value[1] as ErlArray;
                var list = new List<AwardData>();
                for (int i = 0; i < arr.Value.Length; i++)
                {
                    list.Add(new AwardData(arr.Value[i] as ErlArray));
                }
                if(this.mCallBack != null)
                    this.mCallBack(list);
            }
        }
    }
}
