/*
 * Walks a role toward a target point each frame and stops on arrival. OnSetAnimator must supply
 * the animator and the transform to flip before OnMoveWithPos, which plays run and faces the role
 * left or right. Update steps toward the target until IsArrivingeTarget passes, then OnStop snaps
 * to the target, plays idle and runs the stored callback.
 */
using UnityEngine;

/// <summary>
/// Cs角色行走控制器
/// </summary>
public class CsRoleMotion : MonoBehaviour
{
    /// <summary>
    /// Speed in units per second; at 3 and a 0.02 s frame the role moves 0.06 per frame.
    /// </summary>
    private float m_speed = 3;//移动速度
    private bool m_canMove = false;

    private Vector3 m_startPoint;//寻路起点
    private Vector3 m_endPoint;//寻路终点

    private CallBack m_CallBack;

    private Transform m_roleTransform;

    private Animator m_Animator;

    /// <summary>
    /// Arrival tolerance on the horizontal distance to the end point.
    /// </summary>
    private float _errorLimit = 0.05f;

    private Transform m_Transform;
    #region Unity API
    private void Awake()
    {
        m_Transform = transform;
    }

    private void Start()
    {

        if (null != m_Animator)
        {
            m_Animator.Play("idle");
        }
    }

    private void Update()
    {
        if (m_canMove)
        {

            Vector3 vec = Vector3.zero;
                // Direction is recomputed every frame from the current position, so a new end
                // point set mid-walk takes effect at once.
                vec = (m_endPoint - m_Transform.localPosition).normalized;
            m_Transform.Translate(vec * Time.deltaTime * m_speed,Space.World);

            //判断是否移动完毕
            bool isArriving = IsArrivingeTarget();
            if (isArriving)
            {
                OnStop();
            }
        }
    }

    #endregion
    
    /// <summary>
    /// 设置状态机
    /// </summary>
    public void OnSetAnimator(Transform _roleTransform, Animator _Animator)
    {
        this.m_Animator = _Animator;
        this.m_roleTransform = _roleTransform;
    }
    /// <summary>
    /// 停止
    /// </summary>
    public void OnStop()
    {
        m_canMove = false;
        // Snapping removes the leftover within the 0.05 tolerance and any y difference the arrival
        // test ignores.
        m_Transform.localPosition = m_endPoint;//归位
        m_Animator.Play("idle");
        if (m_CallBack != null)
        {
            m_CallBack();
        }
    }
 /// <summary>
 /// 以某个位置为目标移动
 /// </summary>
 public void OnMoveWithPos(Vector3 pos,CallBack _callBack = null)
    {
        m_startPoint = m_Transform.localPosition;
        m_endPoint = pos;
        m_Animator.Play("run");
        Vector3 shuchu = m_Transform.localScale;
        // Facing keeps this object's x scale magnitude: a target x equal to or right of the
        // current x gives the role transform a positive x scale, and a target to the left gives a
        // negative one.
        if (m_Transform.localPosition.x <= pos.x)
        {
            m_roleTransform.localScale = new Vector3(UnityEngine.Mathf.Abs(shuchu.x), shuchu.y, shuchu.z);
        }
        else
        {
            m_roleTransform.localScale = new Vector3(-UnityEngine.Mathf.Abs(shuchu.x), shuchu.y, shuchu.z);
        }
        // Each move replaces the stored callback, so a move started before arrival drops the
        // earlier callback.
        m_CallBack = _callBack;
        m_canMove = true;
    }

    /// <summary>
    /// 判断角色是否到了目标点
    /// </summary>
    private bool IsArrivingeTarget()
    {

        Vector3 v1 = m_Transform.localPosition;
        // The y of both points is ignored when measuring the distance to the end point.
        v1.y = 0;
        Vector3 v2 = m_endPoint;
        v2.y = 0;
        float _dis = Vector3.Distance(v1, v2);
        if (UnityEngine.Mathf.Abs(_dis) <= _errorLimit)
        {
            return true;
        }
        return false;
    }

}
