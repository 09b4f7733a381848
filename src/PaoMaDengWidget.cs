/*
 * Plays queued marquee messages one at a time: AddToPMD appends text, and each Update passes the
 * queue length and a shared timer to AnimController. When the timer is at zero, the head message
 * is put in the label and slid in by MoveAnim. After more than 5 seconds that message is removed,
 * the background is hidden and the timer is reset, so the next frame starts the following message.
 * ClearPMD empties the queue and resets the same timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PaoMaDengWidget : BaseViewWidgets
{
    FUILabel lPaoMaDeng;//跑马灯
    Transform tBg;//跑马灯背景
    float time = 0f;
    float origin;
    List<string> lPmdContent;

    protected override void Awake()
    {
        base.Awake();

        InitPMD();
    }


    protected override void Update()
    {
        base.Update();

        PMDMoveCheck();
    }



    private void InitPMD()
    {
        tBg = transform.Find("Bg");
        lPaoMaDeng = find<FUILabel>(tBg, "PaoMaDeng/Content");
        tBg.gameObject.SetActive(false);
        // origin is the x from which each message starts, offset by half the label's width.
        origin = 323;
        lPmdContent = new List<string>();
    }

    public void AddToPMD(string temp)
    {
        lPmdContent.Add(temp);
    }

    public void ClearPMD()
    {
        lPmdContent.Clear();
        time = 0f;
        tBg.gameObject.SetActive(false);
    }

    private void PMDMoveCheck()
    {
        AnimController(lPmdContent.Count, ref time, 5, () =>
        {
            lPaoMaDeng.text = lPmdContent[0];
            MoveAnim();
        }, () =>
        {
            time = 0;
            lPmdContent.RemoveAt(0);
            tBg.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// time is a ref to the field, so resets made here and in overCall persist between frames; an
    /// empty queue holds the timer at zero.
    /// </summary>
    private void AnimController(int count, ref float time, float limitTime, CallBack initAnimCall, CallBack overCall)
    {
        if (count != 0)
        {
            if (time == 0f)
            {
                if (initAnimCall != null) initAnimCall();
            }
            time += Time.deltaTime;
            if (time > limitTime)
            {
                if (overCall != null) overCall();
            }
        }
        else
            time = 0f;
    }

    private void MoveAnim()
    {
        float width = lPaoMaDeng.localSize.x;
        lPaoMaDeng.transform.localPosition = new Vector3(origin + width / 2, lPaoMaDeng.transform.localPosition.y, lPaoMaDeng.transform.localPosition.z);
        tBg.gameObject.SetActive(true);
        float to;
        // For example, width 400 starts at x 523 and tweens over 4 seconds to 0, while width 800
        // starts at 723 and ends at -77, so longer text travels further.
        if (width < 680)
            to = 0;
        else
            to = origin - width / 2;

        Vector3 endPos = new Vector3(to, lPaoMaDeng.transform.localPosition.y, lPaoMaDeng.transform.localPosition.z);
        TweenPosition.Begin(lPaoMaDeng.gameObject, 4, endPos);
    }
}
