/*
 * Drives the character token on the yarn map. It tracks the map item it stands on and plays a run
 * clip when moved. When the timeout ends it switches to the idle clip and turns back to the
 * rotation captured in InitSet. MoveEnd fires the pending event type once and then clears it.
 */
using UnityEngine;

public class MissYarn : MonoBehaviour
{
    private Transform mTrans;
    public MYEventData.EventType mType = MYEventData.EventType.None;

    private Animation mAnimation;
    private YarnMapController mController;

    private YarnMapItem mCurrent;
   
    private Quaternion mQua;

    private void Awake()
    {
        mTrans = transform;
        mAnimation = mTrans.GetComponentInChildren<Animation>();
    }

    public void InitSet(YarnMapItem item, YarnMapController controller)
    {
        mCurrent = item;
        mController = controller;
        transform.name = "paly_yarn";
        mQua = transform.localRotation;
    }

    /// <summary>
    /// Asks the current item's parent for the count on the requested side. Returns 0 when no item
    /// has been set yet.
    /// </summary>
    public int GetHaveCount(bool left)
    {
        if(mCurrent!= null)
        {
            if(left) return mCurrent.Parent.GetLeftCount(mCurrent);
            else return mCurrent.Parent.GetRightCount(mCurrent);
        }
        return 0;
    }

    public void SetPoint(YarnMapItem data)
    {
        mCurrent = data;
    }

    public YarnMapItem GetPoint()
    {
        return mCurrent;
    }

    public void SetMove(float overTime)
    {
        Play("pao");
        // Drops any pending idle callback before adding the new one, so a move that starts mid-run
        // restarts the timer instead of queuing a second switch to idle.
        if(SetTimeout.contains(PlayIdle)) SetTimeout.remove(PlayIdle);
        SetTimeout.add(overTime, PlayIdle);
    }

    public void MoveEnd()
    {
        if(mType != MYEventData.EventType.None)
        {
            Log.l(new object[] { "=================================>>纱织移动结束触发事件" });
            GlobalEvent.dispatch(eEventName.MissYarnTriggerEvent, mType);
            mType = MYEventData.EventType.None;
        }
    }

    private void PlayIdle()
    {
        Play("daiji");
        // Eases back over 0.5 s to the rotation stored in InitSet, only when the token has turned
        // away from it.
        if(transform.localRotation != mQua) iTween.RotateTo(gameObject, mQua.eulerAngles, 0.5f);
    }

    private void Play(string ani)
    {
        // Skips clips that are already playing, so repeated calls do not restart the animation.
        if (!mAnimation.IsPlaying(ani))
            mAnimation.Play(ani);
    }
}
