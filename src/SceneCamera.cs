/*
 * Drives an orthographic scene camera from FixedUpdate. It follows a look target along x within
 * horizontal bounds, tweens its orthographic size toward a requested value, shakes around a saved
 * point, and moves into and back out of a closeup on a target transform. The public methods only
 * set state such as targets, sizes, bounds and shake values, and each is ignored when its
 * permission argument is below LeastPermissions. Sizes are kept in units for a 16:9 screen and
 * scaled by mSizeOffset when they are applied to the camera. Static members hold one temporary
 * look transform shared by all instances and a list of cloned cameras for a split-screen view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Stores a horizontal range; distance is computed once in the constructor and is not written by
/// GetObjectData, which records only minX and maxX.
/// </summary>
[Serializable]
public struct BoundsX : System.Runtime.Serialization.ISerializable
{
    public float minX;
    public float maxX;
    public float distance;
    public BoundsX(float minX,float maxX)
    {
        this.minX = minX;
        this.maxX = maxX;
        distance = maxX - minX;
    }

    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        info.AddValue("minX", this.minX);
        info.AddValue("maxX", this.maxX);
    }
}



public class SceneCamera : MonoBehaviour
{
    /// <summary>
	/// 请求相机不摇晃
	/// </summary>
	public bool ShakeOff = false;
    private static Transform mTempTrans;
    private static List<SceneCamera> mSplitCameraList;

    /// <summary>
        /// 最小权限,调用本脚本提供的method.每个method都有active_permisson参数,最小权限>active_permisson则方法调用无效
        /// </summary>
    public int LeastPermissions;
    /// <summary>
    /// Followed each FixedUpdate unless a closeup is active or the camera is still returning from
    /// one.
    /// </summary>
    public Transform LookTargetTrans;
    /// <summary>
    /// size属性 对应的是镜头的宽度
    /// </summary>
    public BoundsX CameraSizeLimit = new BoundsX(3.7f, 4.8f);
    /// <summary>
    /// Added to the height only in the smoothed follow branch, not in instant mode.
    /// </summary>
    public float YOffset = 0f;
    /// <summary>
    /// Height the camera reaches at the maximum size; mCameraY is mapped linearly from 0 at minX to
    /// this value at maxX.
    /// </summary>
    public float m_NScale = 0.8f;
    public float CameraSizeTween = 5;
    public float XOffset = 0;
    /// <summary>
    /// Ratio of screen height to the height a 16:9 screen of the same width would have: 1 on
    /// 1920x1080, about 1.333 on 1024x768.
    /// </summary>
    private float mSizeOffset = 1;
    public float CameraMaxWidth;
    public float CameraMinWidth;
    /// <summary>
    /// Fraction of the remaining x distance covered per fixed step when following.
    /// </summary>
    private float mLerp=0.05f;
    private float mCameraY=0;
    private float mDefaultCameraY =1;
    private float mTempCameraY = 0;
    [SerializeField]
    private Vector2 mBoundsX=new Vector2(float.MinValue,float.MaxValue);
    [SerializeField]
    private Vector2 mBoundsY = new Vector2(float.MinValue, float.MaxValue);
    private Vector3 mShake;
    private Vector3 mShakeOriginal;
    private float mShakeInterval;
    private float mShakeLastTime;
    private float mShakeStartTime;
    private float mShakeDuration;
    private bool mInstantly = false;
    [SerializeField]
    private float mToCameraSize = 0;
    /// <summary>
    /// An x of float.MaxValue means no pose is saved; any other value is the pose the camera
    /// returns to after a closeup.
    /// </summary>
    private Vector3 mCloseupLastPos = new Vector3(float.MaxValue, 0, 0);
    [SerializeField]
    private Transform mCloseupTarget = null;
    private Quaternion mCloseupLastRot;
    /// <summary>
    /// Size in 16:9 units; the camera's real orthographicSize is this value times mSizeOffset.
    /// </summary>
    private float mCurrentSize=0;
    void Start()
    {
        // With width 1024 and height 768, 1024/1.77778 is 576 and the offset becomes 768/576 ≈
        // 1.333, which enlarges the size so the visible width matches a 16:9 layout.
        mSizeOffset =Screen.height / (Screen.width / 1.77778f);
        GetComponent<Camera>().orthographicSize *= mSizeOffset;

        mCurrentSize = GetComponent<Camera>().orthographicSize / mSizeOffset;
        // View widths at the size limits on 16:9; with the default limits these are 1.77778*4.8*2
        // ≈ 17.07 and 1.77778*3.7*2 ≈ 13.16.
        CameraMaxWidth = 1.77778f * CameraSizeLimit.maxX * 2;
        CameraMinWidth = 1.77778f * CameraSizeLimit.minX * 2;
        // Screens narrower than 16:9 get their bounds widened by this amount on both sides; on
        // 16:9 or wider screens it is 0.
        float ZoomScale = Mathf.Max(0, (1.77778f - Screen.width / (float)Screen.height) * mCurrentSize);
        mBoundsX = new Vector2(mBoundsX.x - ZoomScale, mBoundsX.y + ZoomScale);
        mBoundsY = new Vector2(mBoundsY.x - ZoomScale, mBoundsY.y + ZoomScale);
        

        mToCameraSize = CameraSizeLimit.minX;
     
        // The temp transform is static, so every SceneCamera shares it and it is created only
        // once.
        if(mTempTrans ==null)mTempTrans = new GameObject("SYSTEM_TEMP_CAMERA_OBJECT").transform;
        mCameraY = transform.position.y;
        mDefaultCameraY = mCameraY;
    }
    void FixedUpdate()
    {
        // Following pauses while a closeup target is set or a saved pre-closeup pose is pending,
        // so the closeup blocks below own the position.
        if (LookTargetTrans != null&& mCloseupTarget==null && mCloseupLastPos.x == float.MaxValue)
        {
            if (mInstantly)
            {
                // Instant mode snaps to the target's x with no XOffset, no clamping to mBoundsX
                // and no YOffset.
                transform.position = new Vector3(LookTargetTrans.position.x, mCameraY, transform.position.z);
            }
            else
            {
                // A lerp of 0.05 covers 5% of the gap per fixed step: with the camera at 0, the
                // target at 10 and XOffset 0, x goes to 0.5, then 0.975.
                float x = Mathf.Clamp(Mathf.Lerp(transform.position.x, LookTargetTrans.position.x + XOffset, mLerp), mBoundsX.x, mBoundsX.y);
                float y = mCameraY + YOffset;
                transform.position = new Vector3(x,y, transform.position.z);
            }
        }

        //镜头震动
        if (mShakeDuration > 0 && ShakeOff==false)
        {
            // An interval of 0 picks a new offset every fixed step.
            if (Time.time - mShakeLastTime >= mShakeInterval)
            {
                mShakeLastTime = Time.time;
                if (Time.time - mShakeStartTime > mShakeDuration)
                {
                    // When time is up the camera goes back to the saved point and the step returns
                    // early, which skips the size and closeup updates until the next step.
                    mShakeDuration = 0;
                    transform.position = mShakeOriginal;
                    return;
                }
                Vector3 ThisScale = transform.position;
                ThisScale.x = UnityEngine.Random.Range(mShakeOriginal.x - mShake.x, mShakeOriginal.x + mShake.x);
                ThisScale.y = UnityEngine.Random.Range(mShakeOriginal.y - mShake.y, mShakeOriginal.y + mShake.y);
                // Successive offsets are taken around the fixed centre saved when the shake started.
                transform.position = ThisScale;
            }
        }
        //视野宽度
        if (mCurrentSize > mToCameraSize || mCurrentSize < mToCameraSize)
        {
            // Instant mode also applies to size, which jumps straight to the requested value.
            if (mInstantly)
                mCurrentSize = mToCameraSize;
            else
                mCurrentSize = Mathf.Lerp(mCurrentSize, mToCameraSize, Time.deltaTime * CameraSizeTween);
            // Within 0.01 the tween is snapped to finish, since Lerp alone approaches the target
            // without reaching it; the snap also jumps a closeup to its final pose, 0.8 above the
            // target.
            if (Math.Abs(mCurrentSize - mToCameraSize) < 0.01f)
            {
                mCurrentSize = mToCameraSize;
                if (mCloseupTarget != null)
                {
                    Vector3 pos = mCloseupTarget.position;
                    pos.y += 0.8f;
                    pos.z = transform.position.z;
                    transform.position = pos;
                    transform.rotation = mCloseupTarget.rotation;
                }
            }
            if (mCloseupTarget == null)
            {
                // Height follows size linearly: with limits 3.7 and 4.8 and m_NScale 0.8, size
                // 4.25 gives 0.5*0.8 = 0.4. While the size changes this overwrites any height set
                // by setCameraY, and a forced size outside the limits gives a height outside 0 to
                // m_NScale.
                mCameraY = (mCurrentSize - CameraSizeLimit.minX) / (CameraSizeLimit.maxX - CameraSizeLimit.minX) * m_NScale;
            }
        }
        if (mCloseupTarget != null)
        {
            Vector3 pos = mCloseupTarget.position;
            pos.y += 0.8f;
            pos.z = transform.position.z;
            // Each step moves a fraction deltaTime*CameraSizeTween of the way to the closeup pose,
            // so the camera keeps tracking a moving target.
            pos = Vector3.Lerp(transform.position, pos, Time.deltaTime * CameraSizeTween);
            transform.position = pos;
            transform.rotation = Quaternion.Lerp(transform.rotation, mCloseupTarget.rotation, Time.deltaTime * CameraSizeTween);
        }
        else if (mCloseupLastPos.x != float.MaxValue)
        {
            transform.position = Vector3.Lerp(transform.position,mCloseupLastPos, Time.deltaTime * CameraSizeTween);
            transform.rotation = Quaternion.Lerp(transform.rotation, mCloseupLastRot, Time.deltaTime * CameraSizeTween);
            // The return is finished once the camera is within 1 unit; setting x back to
            // float.MaxValue clears the saved pose and lets following resume.
            if (Vector3.Distance(transform.position, mCloseupLastPos) < 1)
            {
                transform.position = mCloseupLastPos;
                transform.rotation = mCloseupLastRot;
                mCloseupLastPos.x = float.MaxValue;
            }
        }
        if ((GetComponent<Camera>().orthographicSize) != mCurrentSize)
        {
            // The stored size is scaled by mSizeOffset only here, so the rest of the code works in
            // 16:9 units.
            GetComponent<Camera>().orthographicSize = mCurrentSize * mSizeOffset;
        }
    }
    /// <summary>
    /// Scheduled by InstantlyMove to end instant mode.
    /// </summary>
    private void instantlyMoveTimeout()
    {
        mInstantly = false;
    }
    /// <summary>
    /// 看向某位置
    /// </summary>
    public void LookTarget(Transform sceneObj, int permission = 0)
    {
        // Every public method starts with this gate; with the default permission 0, calls are
        // ignored whenever LeastPermissions is positive.
        if (permission < LeastPermissions) return;
        LookTargetTrans = sceneObj;
    }
    public void LookTarget(Transform t1, Transform t2, int permission = 0)
    {
        if (permission < LeastPermissions) return;
        float distance = Utils.distance(t1, t2);
        // Size starts from maxX and changes by how far the distance exceeds the minimum view
        // width, then is clamped: with the default limits, a distance of 12.5 gives 4.8 + (12.5 -
        // 13.16) ≈ 4.14, and a distance of 10 gives 1.64, which is clamped to 3.7.
        SetSize(CameraSizeLimit.maxX+(distance- CameraMinWidth), false, permission);
        // The camera then follows the midpoint through the position overload, which reuses the
        // shared temp transform.
        LookTarget(Vector3.Lerp(t1.position, t2.position, 0.5f),permission);
    }
    /// <summary>
    /// 实时移动摄像机.指定时间内物体直接移动,指定时间外无效
    /// </summary>
    public void InstantlyMove(float time, int permission = 0)
    {
        if (permission < LeastPermissions) return;
        mInstantly = true;
        // Any pending timeout is dropped before scheduling, so the latest call decides when
        // instant mode ends.
        SetTimeout.remove(instantlyMoveTimeout);
        SetTimeout.add(time, instantlyMoveTimeout);
    }

    /// <summary>
    /// 看向某位置
    /// </summary>
    public void LookTarget(Vector3 pos, int permission = 0)
    {
        if (permission < LeastPermissions) return;
        // XOffset is subtracted because the follow adds it back, so the camera settles on pos.x
        // itself.
        pos.x = pos.x - XOffset;
        mTempTrans.position = pos;
        // Because the temp transform is static, pointing any SceneCamera at a position moves the
        // target of every camera that is following a position.
        LookTarget(mTempTrans,permission);
    }
    /// <summary>
        /// 相机看向目标角色
        /// </summary>
        /// <param name="_target">目标角色</param>
    public void LookTargetFront(Transform _target,int _permission=0)
    {
        if (_permission < LeastPermissions) return;
        Vector3 pos = transform.position;
        // The camera jumps to the target's x at once, clamped to the bounds, instead of easing
        // toward it.
        pos.x = Mathf.Clamp(_target.position.x, mBoundsX.x, mBoundsX.y);
        transform.position = pos;
        LookTargetTrans = _target;
        LookTarget(_target,_permission);
    }
    public void setCameraY(float y, int permission = 0)
    {
        if (permission < LeastPermissions) return;
        // float.MaxValue restores the height saved by the previous call and clears it; any other y
        // saves the current height first, so only one level is kept.
        if (y == float.MaxValue)
        {
            mCameraY = mTempCameraY;
            mTempCameraY = 0;
        }
        else
        {
            mTempCameraY = mCameraY;
            mCameraY = y;
        }
    }
    /// <summary>
    /// 视野宽度
    /// </summary>
    public void SetSize(float size, bool force = false, int permission = 0)
    {
        if (permission < LeastPermissions) return;
        // Forced sizes skip the clamp, which lets Closeup zoom past the limits.
        mToCameraSize = force ? size : Mathf.Clamp(size, CameraSizeLimit.minX, CameraSizeLimit.maxX);
    }
    /// <summary>
    /// 特写
    /// </summary>
    public void Closeup(Transform target, float size, int permission = 0)
    {
        if (permission < LeastPermissions) return;
        mCloseupTarget = target;
        // A null target ends the closeup; FixedUpdate then eases back to the saved pose if one was
        // recorded.
        if (target == null)
        {
            SetSize(size, false, permission);
        }
        else
        {
            // The pose is saved only when the camera sits below z -50 and no pose is saved yet, so
            // nested closeups keep the first pose.
            if (transform.position.z < -50f)
            {
                if (mCloseupLastPos.x == float.MaxValue)
                {
                    mCloseupLastRot = transform.rotation;
                    mCloseupLastPos = transform.position;
                }
            }
            SetSize(size, true, permission);
        }
    }
    /// <summary>
    /// 设置焦点范围（横轴）
    /// </summary>
    public void SetBoundsX(float minX, float maxX, int permission = 0)
    {
        if (permission < LeastPermissions) return;
        mBoundsX = new Vector2(minX, maxX);
    }
    /// <summary>
    /// 设置焦点范围（纵轴）
    /// </summary>
    public void SetBoundsY(float minY, float maxY, int permission = 0)
    {
        if (permission < LeastPermissions) return;
        mBoundsY = new Vector2(minY, maxY);
    }

    /// <summary>
    /// 镜头震动
    /// </summary>
    public void Shake(Vector3 v, float time, float interval = 0,int permission=0)
    {
        if (permission < LeastPermissions) return;
        mShakeInterval = interval;
        mShakeLastTime = Time.time;
        mShakeOriginal = transform.position;
        // Amplitude is a tenth of v: v = (1, 2, 0) shakes by up to ±0.1 in x and ±0.2 in y around
        // the position at the moment of the call.
        mShake = v * 0.1f;
        mShakeDuration = time;
        mShakeStartTime = Time.time;
    }
    /// <summary>
    /// 重置镜头状态  这里会重置 摄像机的高度
    /// </summary>
    public void Reset(int permission=0)
    {
        if (permission < LeastPermissions) return;
        mCameraY = mDefaultCameraY;
        LookTargetTrans = null;
        mCloseupTarget = null;
        // Size jumps to the current requested value with no tween.
        mCurrentSize = mToCameraSize;
        transform.position = new Vector3(transform.position.x, mCameraY, transform.position.z);
    }

    public static void splitCameraCreate(int num=1)
    {
        // The main camera takes the left half of the screen and every clone takes the right half;
        // with num above 1 the clones share the same rectangle.
        BattleSceneManager.inst.MainCamera.GetComponent<Camera>().rect = new Rect(0, 0, 0.5f, 1);
        mSplitCameraList = new List<SceneCamera>(num);
        for (int i = 0; i < num; ++i)
        {
            // Each clone copies the main camera's whole GameObject, including its SceneCamera
            // state.
            SceneCamera  camera = GameObject.Instantiate<SceneCamera>(BattleSceneManager.inst.MainCamera);
            camera.GetComponent<Camera>().rect = new Rect(0.5f, 0, 0.5f, 1);
            mSplitCameraList.Add(camera);
        }
    }
    public static void splitCameraClear()
    {
        // Throws if no split was created; the cloned camera objects are destroyed and dropped
        // from the list.
        foreach (SceneCamera splitCamera in mSplitCameraList) GameObject.Destroy(splitCamera.gameObject);
        mSplitCameraList.Clear();
        mSplitCameraList = null;
        BattleSceneManager.inst.MainCamera.GetComponent<Camera>().rect = new Rect(0,0, 1, 1);
    }
    public static List<SceneCamera> splitCameraGetAll()
    {
        // Null before splitCameraCreate and after splitCameraClear.
        return mSplitCameraList;
    }
}
