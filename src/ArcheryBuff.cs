/*
 * Timed buff: Init records the start time and the configured duration and announces
 * ArcheryBuffInit. Update ends the buff once the time since start reaches the duration,
 * dispatching DisposeArcheryObj and dropping manager references.
 */
using UnityEngine;

public class ArcheryBuff
{
    public ArcheryManager m_Manager;
    public ArcheryEvent m_Event;
    public ArcheryBuffConfig DB;
    public BalloonSpecialType m_Type;
    private float m_StartTime;
    public float m_Duration;
    /// <summary>
    /// 暂停的时间
    /// </summary>
    public float m_PastTime;
    public virtual void Init(ArcheryManager manager,ArcheryBuffConfig configData,float startTime, BalloonSpecialType type)
    {
        m_Type = type;
        m_StartTime = startTime;
        DB = configData;
        m_Manager = manager;
        m_Event = manager.m_ArcheryEvent;
        m_Duration = DB.duration;

        m_Manager.m_ArcheryEvent.Dispatch(eEventName.ArcheryBuffInit, this);
    }

    public virtual void Update(float time)
    {
        if (time <= m_StartTime) { return; }
        m_PastTime = time - m_StartTime;
        if (m_PastTime >= m_Duration)
        {
            DestroyThis();
        }
    }

    public virtual void ChangeDuration(float addTime)
    {
        // A negative addTime shortens the buff; the next Update ends it if the elapsed time
        // already reaches the new total.
        m_Duration += addTime;
        m_Manager.m_ArcheryEvent.Dispatch(eEventName.ArcheryBuffChangeDuration,m_Duration);
    }

    /// <summary>
    /// 暂停方法
    /// </summary>
    /// <param name="time"></param>
    /// <param name="pauseFlag"></param>
    public virtual void PauseTime(float time, bool pauseFlag)
    {
        // Example: started at 10 and paused at 14 stores 4 passed; resuming at 20 moves the start
        // to 16, so at 21 the buff has run 5.
        if (pauseFlag)
        {
            m_PastTime = time - m_StartTime;
        }
        else
        {
            m_StartTime = time - m_PastTime;
        }
    }
    public virtual void DestroyThis()
    {
        m_Manager.m_ArcheryEvent.Dispatch(eEventName.DisposeArcheryObj, ArcheryObjType.Buff, this);
        m_Manager = null;
        m_Event = null;
    }

    public virtual void Reset()
    {
        m_Manager = null;
        m_Event = null;
    }
}
