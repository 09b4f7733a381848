/*
 * Marks a target as reached once a screen point comes within a radius of its center. The radius is
 * the screen-pixel distance from the target's center to its pos child, recorded by Set. CheckOk
 * latches isOk to true, and it stays true until isOk is reset from outside.
 */
using UnityEngine;

public class MagicMirTargetPos
{
    public bool isOk = false;

    public UISprite icon;

    private float mScreenDis = 0;

    private Vector2 mCenterScreenPos;

    public GameObject target;

    public void Set(GameObject obj)
    {
        target = obj;
        icon = target.GetComponent<UISprite>();
        mCenterScreenPos = UICamera.mainCamera.WorldToScreenPoint(target.transform.position);
        Vector2 pos = UICamera.mainCamera.WorldToScreenPoint(target.transform.Find("pos").position);
        mScreenDis = Mathf.Abs(Vector2.Distance(pos, mCenterScreenPos));
    }

    public bool CheckOk(Vector2 screenPos)
    {
        float dis = Mathf.Abs(Vector2.Distance(screenPos, mCenterScreenPos));
        if (!isOk)
            isOk = dis <= mScreenDis;
        return isOk;
    }
}
