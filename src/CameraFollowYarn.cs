/*
 * Keeps this object's local x at the offset from the target's local x that SetFollow measured,
 * leaving y and z alone. Update reads mTrans, which only SetFollow assigns, so SetFollow must run
 * first.
 */
using UnityEngine;

public class CameraFollowYarn : MonoBehaviour
{
    public Transform target;
    private float mOffsetX;
    private Transform mTrans;
    private Vector3 mTemp;

    public void SetFollow(Transform t)
    {
        target = t;
        mTrans = transform;
        mOffsetX = transform.localPosition.x - t.localPosition.x;
    }

    private void Update()
    {
        if (mTrans.localPosition.x - target.localPosition.x != mOffsetX)
        {
            mTemp = mTrans.localPosition;
            mTemp.x = mOffsetX + target.localPosition.x;
            mTrans.localPosition = mTemp;
        }
    }
}
