/*
 * Walks a role along a path of maze points, one frame step at a time from Update. OnMoveWithPath
 * stores the path, the maze view and a completion callback, then starts the "run" animation.
 * MoveToNextPoint steps toward the current node and faces the role by flipping its x scale. On
 * arrival it snaps to the node, charges one move in MazeModel's current maze info, refreshes the
 * neighbouring blocks and advances. OnStop ends the walk, plays "idle" and invokes the callback.
 */
using UnityEngine;
using System.Collections.Generic;
public class RoleMotion : MonoBehaviour
{
    private Vector3 m_nextPoint;
    private Vector3 m_startPoint;
    private Vector3 m_endPoint;
    CallBack m_CallBack = null;

    Transform m_roleTransform = null;
    /// <summary>
    /// Speed in local units per second.
    /// </summary>
    private float m_speed = 3;
    private List<Vector3> m_pathList = new List<Vector3>();
    bool m_canMove = false;
    int m_currentNodeIndex = 0;
    Animator m_Animator = null;
    Transform m_Transform = null;
    MazeView m_MazeView = null;

    void Awake()
    {
        m_Transform = transform;
       
    }
     
	void Start ()
    {
	    if(null != m_Animator)
        {
           m_Animator.Play("idle");
        }
	}

	void Update ()
    {
        if(m_canMove)
        {
            MoveToNextPoint(m_nextPoint);
        }
	}

    public void OnSetAnimator(Animator _Animator)
    {
        m_Animator = _Animator;
    }

    public void OnInitPosition(Vector3 _position)
    {
        m_Transform.localPosition = _position;
    }
    /// <summary>
    /// 二维切成三维
    /// </summary>
    /// <param name="_2dList"></param>
    public List<Vector3> OnSwitch2Dto3D(List<Vector2> _2dList)
    {
        // Maps each (x, y) onto the ground plane as (x, 0, y): (2, 5) becomes (2, 0, 5).
        List<Vector3> temp3dList = new List<Vector3>();
        for (int i = 0, len = _2dList.Count; i < len; ++i)
        {
            temp3dList.Add(new Vector3(_2dList[i].x, 0, _2dList[i].y));
        }
        return temp3dList;
    }

    //停止
    public void OnStop()
    {
        // Reached after the last node and also callable directly; it plays idle and invokes the
        // callback stored by OnMoveWithPath.
        m_currentNodeIndex = m_pathList.Count - 1;
        m_canMove = false;
        m_Animator.Play("idle");
        m_nextPoint = m_Transform.localPosition;
        if(null != m_CallBack)
        {
            m_CallBack();
        }
    }

    public void OnMoveWithPath(Transform _roleTransform, List<Vector3> _listPath, MazeView _MazeView, CallBack _callBack = null)
    {
        // An empty path calls the callback at once and leaves the running state untouched.
        // OnSetAnimator must have been called first, since Play is called on m_Animator directly.
        m_MazeView = _MazeView;
        m_roleTransform = _roleTransform;
        if(_listPath.Count == 0)
        {
            if(null != _callBack)
            {
                _callBack();
            }
            return;
        }

        m_canMove = true;
        m_pathList = _listPath;
        m_currentNodeIndex = 0;
        // The first target is path[0] itself, so reaching it also costs a move: a three-point path
        // charges three moves.
        m_nextPoint = m_pathList[m_currentNodeIndex];
        m_startPoint = m_nextPoint;
        m_endPoint = m_pathList[m_pathList.Count - 1];
        m_Animator.Play("run");
        m_CallBack = _callBack;
        return;
    }
    //移动
    void MoveToNextPoint(Vector3 _point)
    {
        if (null == m_roleTransform)
            return;

        float distance = 0.01f;
        m_nextPoint = _point;
        Vector3 moveDirection = Vector3.zero;
        // Faces right (scale x 1) when the target is at or to the right of this object; otherwise
        // it mirrors the role's x scale.
        if (gameObject.transform.localPosition.x <= m_nextPoint.x)
        {
            m_roleTransform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            m_roleTransform.localScale = new Vector3(-1, 1, 1);
        }
        Vector3 toTarget = m_nextPoint - m_Transform.localPosition;
        moveDirection = toTarget.normalized;
        // Each frame moves speed * deltaTime units, e.g. 3 * 0.0167 ≈ 0.05, about the arrival
        // radius, capped at the remaining distance so a large deltaTime cannot step past a node.
        m_Transform.Translate(moveDirection * Mathf.Min(Time.deltaTime * m_speed, toTarget.magnitude), Space.Self);
        bool isarrive = IsArrivingeTarget(m_Transform, m_nextPoint);
        if (isarrive)
        {
            //　move to the point
            m_Transform.localPosition = _point;
            // Each node reached charges one move and updates the maze's current index before the
            // neighbour refresh reads it.
            MazeModel.s_instance.m_CurrentMazeBaseInfo.RemainMoveCount--;
            MazeModel.s_instance.m_CurrentMazeBaseInfo.m_costMoveCount++;
            MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex = m_MazeView.OnGetIndex(_point);
            m_MazeView.OnRefreshNeibourBlock(MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex);
            m_currentNodeIndex++;
            if (m_currentNodeIndex < m_pathList.Count)
            {
                // Starts the next leg in the same frame, moving again by up to speed times
                // deltaTime.
                MoveToNextPoint(m_pathList[m_currentNodeIndex]);
            }
            else
            {
                OnStop();
            }
        }
    }

    bool IsArrivingeTarget(Transform _tran, Vector3 _point)
    {
        // Ignores the role's height; a node within 0.05 counts as reached.
        float dis= 0.05f;
        Vector3 _position = _tran.localPosition;
        _position.y = 0;
        float distance = Vector3.Distance(_position, _point);
        if (Mathf.Abs(distance) <= dis)
        {
            return true;
        }
        return false;
    }
}
