/*
 * Drives story camera moves on the main camera and on split-screen cameras, and holds each camera
 * at priority 100 while a move runs. The focus, look and shake methods raise the shared counter
 * m_CameraLockCount and schedule ReleaseCamera, which lowers the counter after the given time.
 * When the counter reaches zero, the camera being released, the main camera and every split camera
 * are all reset to priority 0 with no Y offset. ReleaseCameraForce sets the counter to zero
 * outright. LookAtRoleWhenUsingSkill and MainCameraActive leave the counter alone.
 * LookAtRoleWhenUsingSkill only forwards a '+'-joined string to the scene.
 */
using System.Collections.Generic;
using UnityEngine;

//相机需要
public class CameraAction
{
    /// <summary>
    /// Counts the holds still waiting for release, across all cameras together. ReleaseCamera
    /// clamps it at zero.
    /// </summary>
    private int m_CameraLockCount = 0;
    /// <summary>
    /// The priority passed to LookTarget, Closeup and Shake while a hold lasts. The release paths
    /// set it back to 0.
    /// </summary>
    private const int LeastPermissions = 100;
    /// <summary>
    /// Only CameraRecover is tested. Any other value of focusType takes the target branch of
    /// FocusTargetWithCamera.
    /// </summary>
    public enum CameraFocusType
    {
        CameraZoomIn = 1,//镜头拉近
        CameraZoomOut = 2,//镜头拉远
        CameraRecover = 3,//镜头恢复
    }

    /// <summary>
    /// A targetType outside these values matches no case, so the only thing that happens is the
    /// first counter increment.
    /// </summary>
    public enum CameraLookTargetType
    {
        LookAtRole = 1,//在角色的位置
        LookAtObject = 2,//在物件的位置
    }

    /// <summary>
    /// 摄像机移动到一个角色的脸上
    /// </summary>
    /// <param name="_sid">角色的sid</param>
    /// <param name="_size">镜头到角色的距离(大： 近。 ，  小： 远。)</param>
    public void CameraFocusOn(string _sid, float _size, float _duration)
    {
		// This returns before the counter changes, so no release is scheduled without a matching
		// increment.
		if (null == StorySceneManager.inst.MainCamera) return;

        // The count is raised only when the role exists, matching the release scheduled below.
        BattleRoleView _battleRoleView = StorySceneManager.inst.GetRoleViewByUid(_sid);
        if (_battleRoleView != null)
        {
            ++m_CameraLockCount;
            // The priority is raised before LookTarget, so the look request is made while the
            // camera is held.
            StorySceneManager.inst.MainCamera.LeastPermissions = LeastPermissions;
            //摄像机的亲和力要比其他的大
            StorySceneManager.inst.MainCamera.LookTarget(_battleRoleView.transform, LeastPermissions);
            StorySceneManager.inst.MainCamera.SetSize(_size, true, 101);

            // The hold ends _duration seconds from now, unless other holds are still pending at
            // that time.
            ReleaseCamera(_duration, StorySceneManager.inst.MainCamera);
        }

    }

    /// <summary>
    /// 摄像机移动到某个坐标点
    /// </summary>
    /// <param name="_position"></param>
    /// <param name="_size"></param>
    /// <param name="_duration"></param>
    public void CameraFocusAt(Vector3 _position, float _size, float _duration)
    {
        if (null == StorySceneManager.inst.MainCamera) return;

        // Unlike CameraFocusOn, this has no target to check, so it always takes a hold once
        // MainCamera exists.
        ++m_CameraLockCount;

        StorySceneManager.inst.MainCamera.LeastPermissions = LeastPermissions;
        StorySceneManager.inst.MainCamera.LookTarget(_position, LeastPermissions);
        StorySceneManager.inst.MainCamera.SetSize(_size, true, 101);
        ReleaseCamera(_duration, StorySceneManager.inst.MainCamera);
    }

    /// <summary>
    /// 摄像机震动
    /// </summary>
    /// <param name="shakePos">震动起点</param>
    /// <param name="shakeValue">振动幅度</param>
    public void CameraShaking(Vector3 shakePos, float shakeValue)
    {
        if (null == StorySceneManager.inst.MainCamera) return;

        ++m_CameraLockCount;
        StorySceneManager.inst.MainCamera.LeastPermissions = LeastPermissions;
        // The hold time is taken from shakeValue. For example, an amplitude of 0.5 releases the
        // camera after 0.5 s.
        StorySceneManager.inst.MainCamera.Shake(shakePos, shakeValue, 0, LeastPermissions);
        ReleaseCamera(shakeValue, StorySceneManager.inst.MainCamera);
    }

    /// <summary>
    /// 镜头查看某一个点
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="lookAtTime"></param>
    public void LookAtPos(Vector3 pos, float lookAtTime)
    {
        if (null == StorySceneManager.inst.MainCamera)
        {
            Log.error("The MainCamera is null.");
            return;
        }
        // Each call adds its own hold, so overlapping looks keep the camera until the last one is
        // released.
        ++m_CameraLockCount;
        StorySceneManager.inst.MainCamera.LeastPermissions = LeastPermissions;
        StorySceneManager.inst.MainCamera.LookTarget(pos, LeastPermissions);
        Log.l("look at pos: " + pos + "   lookAtTime: " + lookAtTime);
        ReleaseCamera(lookAtTime, StorySceneManager.inst.MainCamera);
    }

    /// <summary>
    /// 摄像机看向一个角色
    /// </summary>
    /// <param name="_sid"></param>
    public void LookAtRole(string _sid, float lookAtTime)
    {
        // MainCamera is null checked here, like the other focus methods.
        if (null == StorySceneManager.inst.MainCamera) return;
        BattleRoleView _battleRoleView = StorySceneManager.inst.GetRoleViewByUid(_sid);
        if (_battleRoleView != null)
        {
            ++m_CameraLockCount;
            StorySceneManager.inst.MainCamera.LeastPermissions = LeastPermissions;
            StorySceneManager.inst.MainCamera.LookTarget(_battleRoleView.transform, LeastPermissions);
            Log.l("look at role: " + _sid + "   lookAtTime: " + lookAtTime);
            ReleaseCamera(lookAtTime, StorySceneManager.inst.MainCamera);
        }

    }

    /// <summary>
    /// 角色使用相应的技能时镜头看向该角色
    /// </summary>
    /// <param name="_roleSid">角色的sid</param>
    /// <param name="_skillSid">技能的sid</param>
    /// <param name="_flag">0： 推进或者后退	1： 横移</param>
    /// <param name="_size">（大： 近。 ，  小： 远。）</param>
    public void LookAtRoleWhenUsingSkill(string _roleSid, string _skillSid, string _flag, string _size)
    {
        // An empty size becomes "0". For example, ("r1", "s2", "0", "") gives "r1+s2+0+0".
        if (string.IsNullOrEmpty(_size))
        {
            _size = "0";
        }
        string _value = _roleSid + "+" + _skillSid + "+" + _flag + "+" + _size;
        // With no scene loaded, nothing is sent and no error is logged.
        if (null != StorySceneManager.inst.Scene)
        {
            StorySceneManager.inst.Scene.DispatchEvent(BattleSystem.BattleDef.eEvent.StoryCameraLookAtRole, _value);
        }
    }

    /// <summary>
    /// 分屏
    /// </summary>
    /// <param name="focusType1">第一个镜头的跟踪类型（1或者2或者3）。</param>
    /// <param name="targetType1">第一个镜头的拉伸类型（1或者2）。</param>
    /// <param name="nameValue1">第一个镜头的根踪对象名称（如角色名或对象名）。</param>
    /// <param name="focusDis1">第一个镜头的拉伸度。</param>
    /// <param name="lookTime1">第一个镜头一直跟着多久。</param>
    /// <param name="focusType2">第二个镜头的跟踪类型（1或者2或者3）。</param>
    /// <param name="targetType2">第二个镜头的拉伸类型（1或者2）。</param>
    /// <param name="nameValue2">第二个镜头的根踪对象名称（如角色名或对象名）。</param>
    /// <param name="focusDis2">第二个镜头的拉伸度。</param>
    /// <param name="lookTime2">第二个镜头一直跟着多久。</param>
    public void CameraFocusTwo(int focusType1, int targetType1, string nameValue1, float focusDis1, float lookTime1,
                                int focusType2, int targetType2, string nameValue2, float focusDis2, float lookTime2)
    {
        // One split camera is requested, then the list is read back. If it is empty, the second
        // half is skipped.
        SceneCamera.splitCameraCreate(1);
        List<SceneCamera> secondScene = SceneCamera.splitCameraGetAll();

        // MainCamera is not null-checked on this path, unlike in the single-camera methods.
        FocusTargetWithCamera(StorySceneManager.inst.MainCamera, focusType1, targetType1, nameValue1, focusDis1, lookTime1);
        // FocusTargetWithCamera raises the count once more for each release it schedules, so this
        // release pairs with its first increment.
        ReleaseCamera(lookTime1, StorySceneManager.inst.MainCamera);

        if (secondScene.Count > 0)
        {
            FocusTargetWithCamera(secondScene[0], focusType2, targetType2, nameValue2, focusDis2, lookTime2);
            ReleaseCamera(lookTime2, secondScene[0]);
        }
    }

    /// <summary>
    /// 	释放镜头跟踪
    /// </summary>
    /// <param name="_duration">释放镜头时间</param>
    public void ReleaseCameraForce(float _duration)
    {
        // After the delay, only the counter and the main camera are reset, and split cameras keep
        // their priority. Releases still pending afterwards clamp at zero and run a full reset
        // again.
        SetTimeout.add(_duration, delegate()
        {
            if (null != StorySceneManager.inst.MainCamera)
            {
                m_CameraLockCount = 0;
                StorySceneManager.inst.MainCamera.LeastPermissions = 0;
                StorySceneManager.inst.MainCamera.YOffset = 0.0f;
            }
        }, true, false);
    }

    public void MainCameraActive(int _flag)
    {
        if (null != BattleSceneManager.inst)
        {
            // A flag of 0 shows the camera, and any other value hides it. This acts on the battle
            // scene's camera, not the story scene's.
            BattleSceneManager.inst.MainCamera.gameObject.SetActive((0 == _flag));
        }
    }

    /// <summary>
    /// 跟据类型，对目标进行移动
    /// </summary>
    /// <param name="sceneCam">用来被镜头移动的相机对象</param>
    /// <param name="focusType">镜头的跟踪类型（1或者2或者3）。</param>
    /// <param name="targetType">镜头的拉伸类型（1或者2）。</param>
    /// <param name="nameValue">镜头的根踪对象名称（如角色名或对象名）。</param>
    /// <param name="focusDis">镜头的拉伸度。</param>
    /// <param name="lookTime">镜头一直跟着多久。</param>
    private void FocusTargetWithCamera(SceneCamera sceneCam, int focusType, int targetType, string nameValue, float focusDis, float lookTime)
    {
        // This increment happens even when no target is found, so every caller must schedule one
        // matching release.
        ++m_CameraLockCount;
        CameraFocusType cameraFocusType = (CameraFocusType)focusType;

        if (CameraFocusType.CameraRecover == cameraFocusType)
        {
            sceneCam.LeastPermissions = LeastPermissions;
            // Recover passes no target transform to Closeup.
            sceneCam.Closeup(null, focusDis, LeastPermissions);
            ++m_CameraLockCount;
            ReleaseCamera(lookTime, sceneCam);

            //释放分屏摄像机
            List<SceneCamera> secondScene = SceneCamera.splitCameraGetAll();
            if (null != secondScene && secondScene.Count > 0)
            {
                SceneCamera.splitCameraClear();
            }
        }
        else
        {
            switch ((CameraLookTargetType)targetType)
            {
                case CameraLookTargetType.LookAtObject:
                    // The named object is searched for in the hierarchy of the currently loaded
                    // scene. If it is not found, the camera is left as it is.
                    Transform sceneTransform = StorySceneManager.inst.GetLoadedScene(SceneManager.s_CurrentScene).transform;

                    Transform nameObject = Utils.FindInChindren(sceneTransform, nameValue);
                    if (nameObject != null)
                    {
                        sceneCam.LeastPermissions = LeastPermissions;
                        sceneCam.Closeup(nameObject, focusDis, LeastPermissions);
                        ++m_CameraLockCount;
                        ReleaseCamera(lookTime, sceneCam);
                    }

                    break;
                case CameraLookTargetType.LookAtRole:

                    // Roles are looked up by uid. The camera only moves when the role exists.
                    BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(nameValue);
                    if (roleView != null)
                    {
                        sceneCam.LeastPermissions = LeastPermissions;
                        sceneCam.Closeup(roleView.transform, focusDis, LeastPermissions);
                        ++m_CameraLockCount;
                        ReleaseCamera(lookTime, sceneCam);
                        UnityEngine.Debug.Log("look at role: " + roleView.BattleRole.Data.Sid + "  " + sceneCam.name + "  LeastPermissions:" + sceneCam.LeastPermissions + "  realse :" + lookTime);
                    }
                    else
                    {
                        if (StorySceneManager.inst.RolesDic[(int)CampPosType.SELF_POS].Count > 0)
                        {
                            BattleRoleView roleview = null;
                            if (roleview != null)
                            {
                                sceneCam.LeastPermissions = LeastPermissions;
                                sceneCam.Closeup(roleview.transform, focusDis, LeastPermissions);
                                ReleaseCamera(lookTime, sceneCam);
                            }
                        }
                        else
                        {
                            // This is reached only when the SELF_POS camp has no roles at all.
                            Log.l("there is no role " + nameValue);
                        }
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// 释放xx时间后对应的相机
    /// </summary>
    /// <param name="lookAtTime"></param>
    /// <param name="sceneCamera"></param>
    private void ReleaseCamera(float lookAtTime, SceneCamera sceneCamera)
    {
        // The decrement runs lookAtTime seconds later, and only for a non-null camera.
        SetTimeout.add(lookAtTime, delegate()
        {
            if (this != null)
            {
                if (sceneCamera != null)
                {
                    --m_CameraLockCount;
                    // The clamp means extra releases, such as those after ReleaseCameraForce,
                    // never push the counter below zero.
                    m_CameraLockCount = m_CameraLockCount < 0 ? 0 : m_CameraLockCount;
                    Log.l("release value: " + m_CameraLockCount);
                    if (m_CameraLockCount == 0)
                    {
                        // The counter is shared by all cameras, so every held camera is reset
                        // when it falls back to zero.
                        ResetCamera(sceneCamera);
                        // The main camera is reset too, even when the hold being released was on a
                        // split camera.
                        ResetCamera(StorySceneManager.inst.MainCamera);
                        List<SceneCamera> splitCameras = SceneCamera.splitCameraGetAll();
                        if (null != splitCameras)
                        {
                            foreach (SceneCamera splitCamera in splitCameras)
                            {
                                ResetCamera(splitCamera);
                            }
                        }
                    }
                }
            }
        }, true, false);
    }

    /// <summary>
    /// Clears the hold priority and Y offset of a camera that still exists.
    /// </summary>
    private static void ResetCamera(SceneCamera camera)
    {
        // Split cameras may already be gone by the time a delayed release runs, so a null camera
        // is skipped.
        if (camera == null) return;
        camera.LeastPermissions = 0;
        camera.YOffset = 0.0f;
    }
}
