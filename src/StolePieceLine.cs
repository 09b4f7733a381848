/*
 * Keeps a sprite stretched from its own position to a sibling named ToPoint, also in edit mode.
 * Each frame it rotates about z to face that sibling and sets the sprite width to the distance,
 * with a height of 10.
 */
using UnityEngine;

/// <summary>
/// 碎片连线：朝向同级的ToPoint节点并按距离拉伸
/// </summary>
[ExecuteInEditMode]
public class StolePieceLine : MonoBehaviour
{
    private Transform target;

    private void Awake()
    {
        target = transform.parent.Find("ToPoint");
    }

    private void Update()
    {
        if (target == null)
            return;

        Vector3 targetPos = target.localPosition;
        Vector3 selfPos = transform.localPosition;

        // A near-zero x difference would make the slope divide by zero, so vertical cases get ±90
        // directly.
        if (Mathf.Abs(targetPos.x - selfPos.x) <= 0.0001f)
        {
            if (targetPos.y > selfPos.y)
                transform.localEulerAngles = new Vector3(0f, 0f, 90f);
            else if (targetPos.y < selfPos.y)
                transform.localEulerAngles = new Vector3(0f, 0f, -90f);
            else
                transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            float angle = Mathf.Rad2Deg * Mathf.Atan((targetPos.y - selfPos.y) / (targetPos.x - selfPos.x));
            // Atan only returns −90..90, so a target to the left is shifted by 180; dx=−1, dy=1
            // gives −45, then 135.
            if (targetPos.x < selfPos.x)
            {
                if (angle < 0f)
                    angle += 180f;
                else
                    angle -= 180f;
            }
            transform.localEulerAngles = new Vector3(0f, 0f, angle);
        }

        GetComponent<UISprite>().SetDimensions((int)Vector3.Distance(targetPos, selfPos), 10);
    }
}
