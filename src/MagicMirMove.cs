/*
 * Makes an object follow the pointer during a drag and remembers the Role-tagged collider it
 * overlaps. InitMove must be called once with a helper transform before BeginMove, which places
 * and shows the object. While moving, each LateUpdate converts the pointer through the UI camera
 * into local x and y and adds the offset. EndMove hides the object and puts it back where it was
 * at InitMove.
 */
using UnityEngine;

public class MagicMirMove : MonoBehaviour
{
    private const string TAG = "Role";
    private const float SPEED_SCALE = 10;

    private bool _isMove;
    private Camera _uiCamera;
    private Transform _tarns;
    private Vector3 _offsetVec;

    private Vector3 _tempVec;
    private Vector3 _cacheVec;
    private Vector3 _targetPos;

    private Transform _cachePos;

    public GameObject target;

    //创建来就设置
    public void InitMove(Transform cachePos)
    {
        target = null;
        _isMove = false;
        _tarns = transform;
        _cachePos = cachePos;
        gameObject.SetActive(false);

        // The starting local position is saved here so EndMove can return the object to it.
        _targetPos = _tarns.localPosition;
        _uiCamera = UICamera.mainCamera;
    }

    //每次使用之前设置
    public void BeginMove(Vector3 pos, Vector3 offset)
    {
        target = null;
        _isMove = true;
        _offsetVec = offset;
        _tarns.localPosition = pos;
        gameObject.SetActive(true);
    }

    //移动结束，特效与实际位置不一致，需要重新设置位置
    public void EndMove()
    {
        _isMove = false;
        gameObject.SetActive(false);
        _tarns.localPosition = _targetPos;
    }

    private void LateUpdate()
    {
        if (_isMove)
            MoveFollowMouse();
    }

    //随着鼠标移动
    private void MoveFollowMouse()
    {
        _tempVec = _uiCamera.ScreenToWorldPoint(Input.mousePosition);
        _cacheVec = _tarns.localPosition;

        // Setting cachePos.position and reading its localPosition turns the world point into
        // cachePos's local space without allocating. Only x and y are copied, so the object keeps
        // its own z.
        _cachePos.position = _tempVec;
        _tempVec = _cachePos.localPosition;
        _cacheVec.y = _tempVec.y;
        _cacheVec.x = _tempVec.x;

        _cacheVec += _offsetVec;
        _tarns.localPosition = _cacheVec;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Enter and Stay both set target to the touching Role object; Exit clears it only when the
        // object leaving is the current target.
        if (TAG.Equals(other.tag))
            target = other.gameObject;
    }

    private void OnTriggerExit(Collider other)
    {
        if (TAG.Equals(other.tag) && target != null && other.gameObject.Equals(target.gameObject))
            target = null;
    }

    private void OnTriggerStay(Collider other)
    {
        if (TAG.Equals(other.tag))
            target = other.gameObject;
    }
}
