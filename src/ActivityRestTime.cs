using System;
using UnityEngine;

/// <summary>
/// Counts down an activity's remaining time (ActivityData.restDateTime) in the label on this object
/// and calls back once when it runs out. An activity without remaining time shows nothing.
/// </summary>
public class ActivityRestTime : MonoBehaviour
{
    FUILabel mLabel;
    ActivityData mData;
    CallBack mCallBack;

    public void CheckHaveRest(ActivityData act, CallBack callBack)
    {
        if (mLabel == null) mLabel = GetComponent<FUILabel>() ?? GetComponentInChildren<FUILabel>();
        CancelInvoke("Tick");
        mData = act;
        mCallBack = callBack;
        bool counting = act != null && act.restTime > 0;
        if (mLabel != null) mLabel.gameObject.SetActive(counting);
        if (!counting) return;
        Tick();
        InvokeRepeating("Tick", 1f, 1f);
    }

    void Tick()
    {
        long rest = (long)(mData.restDateTime - STime.getNowDateTime()).TotalSeconds;
        if (rest < 0) rest = 0;
        if (mLabel != null) mLabel.text = Utils.SecondFormat(rest, "h:m:s");
        if (rest > 0) return;
        CancelInvoke("Tick");
        CallBack call = mCallBack;
        mCallBack = null;
        if (call != null) call();
    }

    void OnDestroy()
    {
        CancelInvoke("Tick");
    }
}
