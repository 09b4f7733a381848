/*
 * Keeps a whole-second countdown or count-up and passes each new value to a callback. InitData
 * sets the value, direction and callback and reports the starting value at once. Play and Pause
 * switch ticking on and off. Update feeds frame time into a buffer and applies whole steps. After
 * a step, a value not above zero is clamped to 0 and ticking stops.
 */
using System;
using UnityEngine;

public class NMGTimeTool : MonoBehaviour
{

    DeleFun_Int m_Call;
    #region 倒计时版
    bool isBegin = false;
    float buffer = 0;
    int step = 1;
    

    int m_Time;
    bool m_isUpPauseTime;
    bool m_isDownTime;
    #endregion

    bool isPause = false;
    bool isFocus = false;
    long TickTime;
    void OnEnable()
    {
        isPause = false;
        isFocus = false;
    }
    /// <summary>
    /// The first pause records Environment.TickCount in milliseconds; a focus event following a
    /// later pause or focus computes the time away and, when running with m_isUpPauseTime, adds it
    /// to buffer in seconds.
    /// </summary>
    void OnApplicationPause()
    {
        if (!isPause)
        {
            TickTime = Environment.TickCount;
        }
        else
        {
            isFocus = true;
        }
        isPause = true;
    }
    void OnApplicationFocus()
    {
        if (isFocus)
        {
            isPause = false;
            isFocus = false;
            TickTime = Environment.TickCount - TickTime;
            if (isBegin && m_isUpPauseTime)
            {
                buffer += TickTime / 1000f;
            }
        }
        if (isPause)
        {
            isFocus = true;
        }
    }

    void Awake()
    {
        
    }

    void Update()
    {

        if (isBegin)
        {
            buffer += Time.deltaTime;
            // Whole steps are consumed in a loop so a long frame or added pause time applies every
            // elapsed second: buffer 3.4 with step 1 moves the value by 3 and leaves 0.4.
            if (buffer >= step)
            {
                // 时间以1为精度
                do
                {
                    if (m_isDownTime)
                    {
                        buffer -= step;
                        m_Time -= step;
                    }
                    else
                    {
                        buffer -= step;
                        m_Time += step;
                    }
                }
                while (buffer >= step);

                if (!(m_Time > 0))
                {
                    m_Time = 0;
                    isBegin = false;
                }

                // 运行
                TimeCall();
            }
        }
    }
    /// <summary>
    /// 初始化倒计时
    /// </summary>// <param name="t">秒为单位</param>
    public void InitData(int t, DeleFun_Int call, bool isUpPauseTime = true, bool isDownTime = true)
    {
        m_Time = t;
        m_Call = call;
        m_isUpPauseTime = isUpPauseTime;
        m_isDownTime = isDownTime;

        buffer = 0;
        isBegin = false;

        // A countdown starting at zero or below only logs and skips the first callback; in every
        // case the timer waits for Play.
        if (m_isDownTime && !(m_Time > 0))
        {
            UnityEngine.Debug.Log("初始时间不能为负数 = " + m_Time);
        }
        else
        {
            TimeCall();
        }
    }

    public void Play()
    {
        isBegin = true;
    }

    public void Pause()
    {
        isBegin = false;
    }

    void TimeCall()
    {
        m_Call(m_Time);
    }
}
