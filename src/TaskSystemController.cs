/*
 * Binds TaskSystemView to the show and close events, registers TaskSystemModel, and relays game
 * events to both. After InitData it handles reward requests and sends many progress events to one
 * recompute method, runs that recompute once and asks the server for task data. The task screen
 * closes on scene loading and recomputes its conditions on every show.
 */
using UnityEngine;
using Lorbebex;
using System;

public class TaskSystemController:BaseController
{
    private static GameObject m_listener = null;
   
    public TaskSystemController() : base(typeof(TaskSystemView), eEventName.TaskSystemShow, eEventName.TaskSystemClose)
    {
        SetModel<TaskSystemModel>();
        GlobalEvent.add(eEventName.InitData, Init, true);
        GlobalEvent.add(eEventName.ViewShow, ViewShow);
        GlobalEvent.add(eEventName.ViewClose, ViewClose);
        GlobalEvent.add(eEventName.SceneLoading, ViewDestroy);
        GlobalEvent.add(eEventName.TaskSystemTip, TaskSystemTip);
    }

    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);

        // Conditions are recomputed on every show so the list reflects progress made while the
        // screen was closed.
        TaskSystemConditionUpdate();
    }

    private void ViewShow(params object[] args)
    {

    }

    private void ViewClose(params object[] args)
    {

    }

    private void ViewDestroy(params object[] args)
    {
        // Any scene load closes the task screen.
        GlobalEvent.dispatch(eEventName.TaskSystemClose);
    }

    private void Init(params object[] args)
    {
        // Reward requests are handled only after InitData has fired, because this subscription is
        // made here rather than in the constructor.
        GlobalEvent.add(eEventName.TaskSystemGetReward, GetReward);
        TaskSystemConditionUpdate();

        // Each of these events triggers a full recompute; the handler ignores the event's
        // arguments.
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.GameOver, TaskSystemConditionUpdate);
        GlobalEvent.add(eEventName.BagAddRole, TaskSystemConditionUpdate);
        GlobalEvent.add(eRoleDataEvent.RoleStageChange, TaskSystemConditionUpdate);
        GlobalEvent.add(eEventName.UserInfoLvChange, TaskSystemConditionUpdate);
        GlobalEvent.add(eEventName.UserInfoVipLevelChange, TaskSystemConditionUpdate);
        GlobalEvent.add(eEventName.RoleRisesStarSuc, TaskSystemConditionUpdate);
        GlobalEvent.add(eEventName.HeroCallEvent, TaskSystemConditionUpdate);

        // The server request comes after the local recompute.
        UpdateTaskInfo();
    }

    /// <summary>
    /// 监听小tips显示
    /// </summary>
    /// <param name="args"></param>
    private void TaskSystemTip(params object[] args)
    {
        // GetView returns null while the view is not open, and in that case the tip update is
        // skipped.
        TaskSystemView _TaskSystemView = GetView<TaskSystemView>();

        if (null != _TaskSystemView)
        {
            _TaskSystemView.listenTip();
        }
    }

    /// <summary>
    /// 所有与成就和任务条件相关的数据只有通过此方法更改
    /// </summary>
    /// <param name="args"></param>
    private void TaskSystemConditionUpdate(params object[] args)
    {
        GetModel<TaskSystemModel>().OnTaskSystemConditionUpdate();
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    /// <param name="args"></param>
    private void GetReward(params object[] args)
    {
        // Expects an int task ID and a CallBack, the pair that TaskItem.GetReward dispatches;
        // other types make the casts throw.
        getNet<TaskSystemNet>().OnGetReward((int)args[0], (CallBack)args[1]);
    }

    /// <summary>
    /// 服务器交互,服务器成就任务
    /// </summary>
    /// <param name="args"></param>
    private void UpdateTaskInfo(params object[] args)
    {
        getNet<TaskSystemNet>().OnUpDateTaskInfo();
    }

}

/// <summary>
/// 服务器下发数据结构
/// </summary>
public class TaskInfoFromServer
{
    public string m_ID;
    private bool m_done;
    public int m_gotReward;
    public string m_progress;
    public TaskSystemConfig m_config;

    /// <summary>
    /// 是否完成
    /// </summary>
    public bool Done
    {
        get
        {
            // Recomputed on every read, which overwrites any value set through the setter. All
            // three conditions must hold: progress at or above TaskCondition[2], VIP at or above
            // VIPLevelGo, and the guide steps complete. Example: progress "4" against "5" gives
            // false.
            bool flag = GuideModel.inst.CheckGuidesComplete(m_config.GuidStep);
            if ((Utils.StrToInt(m_progress) >= Utils.StrToInt(GameConfig.get<TaskSystemConfig>(m_ID).TaskCondition[2])) && (UserInfoModel.inst.vip >= m_config.VIPLevelGo) && flag)
            {
                m_done = true;
            }
            else
            {
                m_done = false;
            } 
            return m_done;
        }
        set
        {
            m_done = value;
        }
    }
    
    //是否能前往
    public bool CanGo
    {
        get
        {
            return TaskSystemModel.s_instance.OnCheckCanGo(m_config);
        }
    }

    public int m_orderPriority = 0;//是否钉住的字段
    
    /// <summary>
    /// Returns 0 when the task can be gone to and is unlocked, otherwise 1, so actionable tasks
    /// come first in an ascending sort.
    /// </summary>
    public int CanGoSort
    {
        get
        {               
            return ((CanGo && Locked.Equals(0)) ? 0 : 1);
        }
        
    }

    //是否是vip任务
    public int Locked
    {
        // Returns 1 while the player's VIP level is below VIPLevelGo, otherwise 0.
        get
        {
            return UserInfoModel.inst.vip >= m_config.VIPLevelGo ? 0 : 1;
        }
    }

    /// <summary>
    /// The config is resolved once here; CanGo, Locked and Done all read it later.
    /// </summary>
    public  TaskInfoFromServer(string _id, int _gotReward, string _progress)
    {
        m_ID     = _id;
        m_gotReward   = _gotReward;
        m_progress    = _progress;
        m_config = Config.get<TaskSystemConfig>(_id);
    }
}
