/*
 * Sends task and achievement requests to the game server and writes the parsed replies into the
 * TaskSystemModel singleton. Each request method stores its request kind in m_type and its
 * callback in m_callBack, then calls Access. The overridden Read switches on m_type to choose how
 * to parse the reply, updates the model, and invokes the stored callback. Server pushes under
 * "achieve" bypass this path: OnUpDateTaskInfo registers a handler that updates the model
 * directly. OneBtnGetAward passes its callback to Access instead, and InitData parses a list it is
 * handed before starting the model's countdown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An instance keeps one request kind and one callback at a time, so calling another request method
/// before Read runs replaces both.
/// </summary>
public class TaskSystemNet : GameNetBase
{
    /// <summary>
    /// 该回调用于监听网络交互结果
    /// </summary>
    private CallBack m_callBack;
    /// <summary>
    /// 任务的网络交互方式
    /// </summary>
    private TaskSystemType m_type;

    /// <summary>
    /// 领取奖励
    /// </summary>
    public void OnGetReward(int _taskID,CallBack _callBack = null)
    {
        // m_type must be set before the reply reaches Read, because Read picks its parsing branch
        // from this field.
        m_type = TaskSystemType.GetReward;
        ErlKVMessage msg = new ErlKVMessage("/sgame/achieve/complete_achieve");
        msg.addValue("sid", new ErlInt(_taskID));
        Access(msg);
        this.m_callBack = _callBack;

    }

    /// <summary>
    /// 监听服务器推送任务进度改变
    /// </summary>
    public void OnUpDateTaskInfo()
    {
        GlobalNet.addEvent("achieve", (_msg, _connect) => {

            // Each entry is an array of the form [id, progress array, status]: the id is at index
            // 0, a possibly empty progress list at index 1, and the status string at index 2.
            ErlArray array = (ErlArray)_msg.getValue("msg");
            // The starting value is never read, because each kept task overwrites it before the
            // type check and tasks without a config skip the loop body.
            int achieveType = 1;
            for (int i = 0, length = array.Value.Length; i < length; i++)
            {
                ErlArray taskArray = (ErlArray)array.Value[i];
                string id = taskArray.Value[0].getValueString();
                TaskSystemConfig config = Config.get<TaskSystemConfig>(id);
                // A task without a local config is left out: the task model reads each task's config.
                if (config == null) continue;
                achieveType = config.TaskType;
                int status =Utils.StrToInt(taskArray.Value[2].getValueString());
                string progress = string.Empty;
                // Only the first element of the progress list is used. An empty list gives "0",
                // and unlike ReadGetTaskList no local progress check is made here.
                if (((ErlArray)taskArray.Value[1]).Value.Length != 0)
                {
                    progress = ((ErlArray)taskArray.Value[1]).Value[0].getValueString();
                }
                else
                {
                    progress = "0";
                }
                 

                TaskInfoFromServer taskInfo = new TaskInfoFromServer(id,status,progress);
                
                // A preview task is checked for completion and replaces any earlier preview info.
                // Every other task updates the model, and the conditions are re-evaluated once per
                // pushed task.
                if (achieveType.Equals(2))//预览
                {
                    TaskSystemModel.s_instance.OnIsTaskDone(taskInfo);
                    TaskSystemModel.s_instance.m_AwardPreViewInfo = taskInfo;
                }
                else
                {
                    TaskSystemModel.s_instance.OnUpdateTaskInfo(taskInfo);
                    TaskSystemModel.s_instance.OnTaskSystemConditionUpdate();
                }

                
            }
      
        }, false);
    }

    /// <summary>
    /// 获取任务列表（已进行的任务）
    /// </summary>
    public void OnGetTaskList(CallBack _callBack = null)
    {
        m_type = TaskSystemType.GetTaskList;
        ErlKVMessage msg = new ErlKVMessage("/sgame/achieve/get_achieves");
        Access(msg);
        this.m_callBack = _callBack;
    }
    /// <summary>
    /// 领取活跃度奖励
    /// </summary>
    /// <param name="_type"> 奖励类型 </param>
    /// <param name="_index"> 该类型下的第几个奖励，从0开始 </param>
    public void OnGetActiveReward(int _type, int _index, CallBack _callBack = null)
    {
        m_type = TaskSystemType.GetActiveReward;

        // The index counts from zero within the given type.
        ErlKVMessage msg = new ErlKVMessage("/sgame/achieve/liveness_award");
        msg.addValue("type", new ErlInt(_type));
        msg.addValue("index", new ErlInt(_index));
        Access(msg);
        this.m_callBack = _callBack;
    }
    /// <summary>
    /// 分析活跃度信息
    /// </summary>
    public void OnAnalyseActive(CallBack  _callBack)
    {
        m_type = TaskSystemType.AnalyseActive;


        ErlKVMessage msg = new ErlKVMessage("/sgame/achieve/get_liveness");
        Access(msg);
        this.m_callBack = _callBack;
    }
    /// <summary>
    /// base.Read runs before any branch, and each branch then reads the reply's "msg" value
    /// according to the request kind recorded last.
    /// </summary>
    public override void Read(ErlKVMessage _msg)
    {
        base.Read(_msg);
        switch (this.m_type)
        {

            case TaskSystemType.GetReward:

                // An "already_finish" reply clears the preview info, and the callback runs whether
                // or not the reply says that.
                if (_msg.getValue("msg").getValueString().Equals("already_finish"))//这里表示已经完成
                {
                    TaskSystemModel.s_instance.m_AwardPreViewInfo = null;
                }
                if (m_callBack!=null)
                {
                    m_callBack.Invoke();
                }


                break;


            case TaskSystemType.UpdateTaskInfo:

                Debug.Log(1);

                break;

            case TaskSystemType.GetTaskList:
                // If "msg" is not an array, as yields null and nothing is parsed, so in that case
                // the callback is not invoked either.
                ErlArray taskListArray = _msg.getValue("msg") as ErlArray;
                if (taskListArray is ErlArray)
                {
                    ReadGetTaskList(taskListArray);
                }

                break;


            case TaskSystemType.GetActiveReward:


                if (m_callBack!=null)
                {
                    m_callBack.Invoke();
                }


                break;

            case TaskSystemType.AnalyseActive:

                ErlArray erlArray = (ErlArray)_msg.getValue("msg");
                // Overload resolution on the ErlArray argument calls the parsing method below, not
                // the request method of the same name.
                OnAnalyseActive(erlArray);
                if (m_callBack!=null)
                {
                    m_callBack.Invoke();
                }

                break;


            default:

                // This branch shows the reply's "msg" string in a "NetError" message box.
                ErlString errorInfo = _msg.getValue("msg") as ErlString;
                GlobalEvent.dispatch(eEventName.MessageBoxShow,
                        new object[] { new MessageBoxInfo() { title = "NetError", content = errorInfo.getValueString(), btns = "Ok" } });

                break;

        }

    }
    /// <summary>
    /// Because GetReward is the first member, m_type holds GetReward until a request method sets
    /// it.
    /// </summary>
    private enum TaskSystemType
    {
        GetReward,
        UpdateTaskInfo,
        GetTaskList,
        GetActiveReward,
        AnalyseActive,
        end,
    }




    /// <summary>
    /// A null array shows a localized message box and skips the callback. Otherwise the task
    /// dictionary and the preview info are cleared and rebuilt from the server list.
    /// </summary>
    private void ReadGetTaskList(ErlArray _erlArray)
    {
        if (_erlArray == null)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new object[] { 
                        new MessageBoxInfo() { btns =  Lang.get("sure"), content =  Lang.get("ScriptLang_739"), title =  Lang.get("ScriptLang_698") } });
        }
        else
        {
            int length = _erlArray.Value.Length;
            List<TaskInfoFromServer> taskList = new List<TaskInfoFromServer>();

            string taskID = "";

            //获取到该进度和是否完成
            int status = 0;
            // progress is set on every path inside the loop, so no value carries over from one
            // task to the next.
            string progress = string.Empty;

            //清除上轮
            TaskSystemModel.s_instance.TaskInfoFromServerDic.Clear();
            //清空预览任务
            TaskSystemModel.s_instance.m_AwardPreViewInfo = null;
            for (int i = 0; i < length; i++)
            {
                ErlArray taskArray = (ErlArray)_erlArray.Value[i];
                taskID = taskArray.Value[0].getValueString();
                // A task without a local config is left out: the task model reads each task's config.
                TaskSystemConfig config = Config.get<TaskSystemConfig>(taskID);
                if (config == null) continue;
                status = Utils.StrToInt(taskArray.Value[2].getValueString());
                //查看是否有进度
                if (((ErlArray)taskArray.Value[1]).Value.Length != 0)
                {
                    progress = ((ErlArray)taskArray.Value[1]).Value[0].getValueString();
                }
                else
                {
                    //这里是为了计算进度
                    progress = "0";
                    // When the server sends no progress and the first condition entry is "1" or
                    // "4", the progress is computed locally by the model instead of staying "0".
                    if ("1" ==config.TaskCondition[0] || "4" == config.TaskCondition[0])
                    {
                        progress = TaskSystemModel.s_instance.OnCheckProgress(taskID);
                    }
                }

                //区别玩家对于该条任务的状态。以及进度
                TaskInfoFromServer taskInfo = new TaskInfoFromServer(taskID, status, progress);

                // Completion is checked for every kept task, including the preview task, before
                // the task is sorted into one of the two groups.
                TaskSystemModel.s_instance.OnIsTaskDone(taskInfo);

                // The task type is read through the config held by taskInfo, and type 2 matches
                // the preview check in the push handler.
                if (taskInfo.m_config.TaskType.Equals(2))//预览
                {
                    TaskSystemModel.s_instance.m_AwardPreViewInfo = taskInfo;
                }
                else
                {
                    taskList.Add(taskInfo);
                    TaskSystemModel.s_instance.TaskInfoFromServerDic.Add(taskInfo.m_ID, taskInfo);
                }
              
 
            }


            //服务器上面的最近任务
            TaskSystemModel.s_instance.OnParseData(taskList);

            if (m_callBack!=null)
            {
                m_callBack.Invoke();
            }
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void InitData(ErlArray msg)
    {
       
            // The list must be read before StartCD so the countdown starts on the fresh task
            // state. The login's list answers no request, so a callback left by an earlier one is dropped.
            m_callBack = null;
            ReadGetTaskList(msg);

          TaskSystemModel.s_instance.StartCD();
    }
    /// <summary>
    /// The array must hold four elements in order: the daily activity count, the list of daily
    /// award entries, the achievement activity count and the list of achievement award entries.
    /// Each list is cleared and then refilled with integers.
    /// </summary>
    public void OnAnalyseActive(ErlArray _erlArray)
    {
        if (_erlArray == null)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new object[] { 
                        new MessageBoxInfo() { btns =  Lang.get("sure"), content =  Lang.get("ScriptLang_739"), title =  Lang.get("ScriptLang_698") } });
        }
        else
        {
            //拿到日常任务活跃度信息
            TaskSystemModel.s_instance.m_dailyActiveCount = Utils.StrToInt(_erlArray.Value[0].getValueString());
            ErlArray dailyArray = _erlArray.Value[1] as ErlArray;
            int dailyArrayLen = dailyArray.Value.Length;
            //清空的任务的活跃度领取数据
            TaskSystemModel.s_instance.m_dailyActiveList.Clear();
            for (int j = 0; j < dailyArrayLen; j++)
            {
                TaskSystemModel.s_instance.m_dailyActiveList.Add(Utils.StrToInt(dailyArray.Value[j].getValueString()));
            }

            //拿到成就任务的活跃度信息
            TaskSystemModel.s_instance.m_achievementActiveCount = Utils.StrToInt(_erlArray.Value[2].getValueString());
            ErlArray achievementArray = _erlArray.Value[3] as ErlArray;
            int achievementArrayLen = achievementArray.Value.Length;
            TaskSystemModel.s_instance.m_achievementActiveList.Clear();
            for (int k = 0; k < achievementArrayLen; k++)
            {
                TaskSystemModel.s_instance.m_achievementActiveList.Add(Utils.StrToInt(achievementArray.Value[k].getValueString()));
            }
 

        }
    }
    /// <summary>
    /// Task ids and indexes are each sent as one comma-separated string. This method leaves m_type
    /// and m_callBack untouched and hands its callback to Access together with the message.
    /// </summary>
    public  void OneBtnGetAward(List<int> _taskID, List<int> indexs, CallBack< ErlKVMessage> _callBack = null) 
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/achieve/complete_all_achieve");
        string ids = ""; 
        string str_indexs = ""; 
     
        for (int i = 0; i < _taskID.Count; i++)
        {
            // A comma is added after every id except the last, so for example [3, 7, 9] becomes
            // "3,7,9".
            ids += _taskID[i] + (i == _taskID.Count - 1 ? "" : ",");
        }
        for (int i = 0; i < indexs.Count; i++)
        {
            str_indexs += indexs[i] + (i == indexs.Count - 1 ? "" : ",");
        }
        // "sids" is left out when no ids are given, but "indexes" is always sent and becomes an
        // empty string when the index list is empty.
        if (_taskID.Count != 0)
        {
            msg.addValue("sids", new ErlString(ids));
        }
        
        msg.addValue("indexes", new ErlString(str_indexs));
        Access(msg, _callBack); 
    }
}
