/*
 * Plays a timed fade on a colored mask: fade in over tweenBeginTime, hold for durationTime, fade
 * out over tweenEndTime, then close and dispatch ScreenMaskClose. Each phase schedules the next
 * through DelayRun, firing callBackBegin after the fade-in and callBackEnd after the fade-out.
 * OnDestroy removes any pending phase timers and dispatches ScreenMaskClose as well.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ScreenMaskView : BaseView
{
    public UISprite UI_Mask;
    private ScreenMaskInfo mInfo;
    private TweenAlpha mTween;
    protected override void Awake()
    {
        base.Awake();
        UI_Mask = this.transform.Find("Mask").GetComponent<UISprite>();
    }

    public void Open()
    {
        // Open expects a ScreenMaskInfo as the first show argument; alpha starts at 0 so the first
        // tween fades in from transparent.
        mInfo = (ScreenMaskInfo)ShowArgs[0];
        UI_Mask.color = mInfo.maskColor;
        UI_Mask.alpha = 0;
        var _tweenWholdTime = (mInfo.tweenBeginTime + mInfo.durationTime);      //这次显示总时间
        mTween = TweenAlpha.Begin(UI_Mask.gameObject, mInfo.tweenBeginTime, 1);
        DelayRun(mInfo.tweenBeginTime,tweenBeginCompleted );
        if (GameStoryManager.s_instance.IsPlayStory)
        {
            // During a story the object is registered for the length of all three phases, for
            // example 0.5 + 1 + 0.5 = 2 seconds.
            GameStoryManager.s_instance.OnAddGameStoryObjectInfo(base.gameObject, (mInfo.tweenBeginTime + mInfo.durationTime + mInfo.tweenEndTime), true);
        }
    }

    private void onShowComplete()
    {
        mTween = TweenAlpha.Begin(UI_Mask.gameObject, mInfo.tweenEndTime, 0);
        DelayRun(mInfo.tweenEndTime,tweenEndCompleted);
    }

    private void tweenBeginCompleted()
    {
        if (null != this)
        {
            if (mInfo.callBackBegin != null)
            {
                mInfo.callBackBegin();
            }
            DelayRun(mInfo.durationTime,onShowComplete);
        }
    }

    private void tweenEndCompleted()
    {
        if (null != this)
        {
            if (mInfo.callBackEnd != null)
            {
                mInfo.callBackEnd();
            }
            this.Close();
            GlobalEvent.dispatch(eEventName.ScreenMaskClose);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SetTimeout.remove(tweenBeginCompleted, false);
        SetTimeout.remove(onShowComplete, false);
        SetTimeout.remove(tweenEndCompleted, false);
        GlobalEvent.dispatch(eEventName.ScreenMaskClose);
    }
}
