/*
 * Moves a transform in its local x/y plane along a parabola. SetForce fixes the start position and
 * a velocity. Each Update places the object at start plus velocity times t, with half of gravity
 * times t squared added to y, t being the time since the first Update after SetForce. Positions
 * are clamped to a rectangle, and leaving it calls the owning ArcheryObj's DesctroyThis.
 * ResetStartTime pauses and resumes the clock.
 */
using UnityEngine;

public class ArcheryGravity
{
    public ArcheryObj m_ArcheryObj;
    public Transform m_GameObj;
    /// <summary>
    /// 重力大小参数
    /// </summary>
    private float m_Gravity;
    /// <summary>
    /// 力的方向
    /// </summary>
    private Vector3 m_TargetPos;
    private Vector3 m_StartPos;

    /// <summary>
    /// Index 0 holds the x range (min, max), index 1 the y range.
    /// </summary>
    private Vector2[] m_LimitPos;
    private float m_StartTime;
    private float m_PastTime;
    private bool m_UpdateFlag;
    private bool m_InitFlag;
    /// <summary>
    /// 力的方向
    /// </summary>
    /// <param name="archeryObj"></param>
    /// <param name="gameObj"></param>
    /// <param name="gravity">重力加速度</param>
    /// <param name="limitPos"></param>
    public ArcheryGravity(ArcheryObj archeryObj, Transform gameObj, float gravity, Vector2[] limitPos)
    {
        m_ArcheryObj = archeryObj;
        m_GameObj = gameObj;
        m_Gravity = gravity;
        m_LimitPos = limitPos;
    }
    /// <summary>
    /// 力的方向
    /// </summary>
    /// <param name="gameObj"></param>
    /// <param name="gravity">重力加速度</param>
    /// <param name="limitPos"></param>
    public ArcheryGravity(Transform gameObj, float gravity, Vector2[] limitPos)
    {
        m_ArcheryObj = null;
        m_GameObj = gameObj;
        m_Gravity = gravity;
        m_LimitPos = limitPos;
    }
    /// <summary>
    /// 移动更新路径
    /// </summary>
    /// <param name="time"></param>
    public void Update(float time)
    {
        if (!m_UpdateFlag)
            return;
        // The first Update after SetForce takes its time as the start, so movement shows from the
        // following call.
        if (!m_InitFlag)
        {
            m_InitFlag = true;
            m_StartTime = time;
        }
        if (m_StartTime >= time)
        {
            return;
        }

        m_PastTime = time - m_StartTime;
        //d = v0*t + at*2*t/2
        var distance = m_TargetPos * m_PastTime;

        //计算移动
        //根据运动方程运动
        double locationX = m_StartPos.x + distance.x;
        // Example: start (0,0), velocity (2,5) and gravity -10 at t = 0.5 give x = 1 and y = 2.5 -
        // 1.25 = 1.25.
        double localtionY = m_StartPos.y + distance.y + m_PastTime * m_PastTime * 0.5 * m_Gravity;

        // Min bounds are inclusive and max bounds exclusive; the owner is told, but the clamped
        // position is still written below.
        if (locationX < m_LimitPos[0].x || locationX >= m_LimitPos[0].y || localtionY < m_LimitPos[1].x || localtionY >= m_LimitPos[1].y)
        {
            if (m_ArcheryObj != null)
                m_ArcheryObj.DesctroyThis();
        }
        locationX = Mathf.Clamp((float)locationX, m_LimitPos[0].x, m_LimitPos[0].y);
        localtionY = Mathf.Clamp((float)localtionY, m_LimitPos[1].x, m_LimitPos[1].y);

        var curPos = new Vector3((float)locationX, (float)localtionY, m_StartPos.z);
        m_GameObj.localPosition = curPos;
    }

    public void SetForce(Vector3 vec,bool update = true)
    {
        m_UpdateFlag = update;
        m_InitFlag = false;
        m_StartPos = m_GameObj.localPosition;
        m_TargetPos = vec;
    }

    public void ResetStartTime(float time, bool pauseFlag)
    {
        if (pauseFlag)
        {
            m_PastTime = time - m_StartTime;
        }
        else
        {
            m_StartTime = time - m_PastTime;
        }
    }

}
