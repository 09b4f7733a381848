/*
 * Drag marker that follows the mouse on the UI plane. It remembers the overlapping object tagged
 * "Role" as its target. InitMove records the resting local position and the UI camera, so it must
 * run before BeginMove. EndMove hides the marker and puts it back at that position. LateUpdate
 * moves it only between BeginMove and EndMove.
 */
using UnityEngine;

public class FighterExMove : MonoBehaviour
{
    public GameObject target = null;
    private bool _isMove = false;

    Camera _uiCamera = null;
    Transform _tarns = null;
    Vector3 _tempVec = Vector3.zero;
    Vector3 _targetPos = Vector3.zero;

    const string TargetTag = "Role";

    public void InitMove()
    {
        target = null;
        _isMove = false;
        _tarns = transform;
        gameObject.SetActive(false);

        _targetPos = _tarns.localPosition;
        _uiCamera = Main.inst.UI_NGUIRoot.transform.Find("Camera").GetComponent<Camera>();
    }

    public void BeginMove()
    {
        target = null;
        _isMove = true;
        gameObject.SetActive(true);
    }

    public void EndMove()
    {
        _isMove = false;
        gameObject.SetActive(false);
        _tarns.localPosition = _targetPos;
    }

    private void LateUpdate()
    {
        if(_isMove) MoveFollowMouse();
    }

    void MoveFollowMouse()
    {
        // The mouse is mapped through the UI camera to a world point. Local z is then zeroed so
        // the marker stays on the UI plane whatever depth the conversion gives.
        _tempVec = _uiCamera.ScreenToWorldPoint(Input.mousePosition);
        _tarns.position = _tempVec;
        _tempVec = _tarns.localPosition;
        _tempVec.z = 0;
        _tarns.localPosition = _tempVec;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals(TargetTag))
        {
            // On entry a role is taken only when none is held yet.
            if (target == null)
                target = other.gameObject;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // While moving, any exit clears the target, whatever collider left. A role still
        // overlapping is picked again by OnTriggerStay2D.
        if (target != null && _isMove)
            target = null;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag.Equals(TargetTag))
        {
            // Each stay overwrites the target with the role reported last.
            target = other.gameObject;
        }
    }
}
