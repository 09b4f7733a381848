/*
 * A bullet view that keeps a fixed zero rotation.
 */
using UnityEngine;
using BattleSystem;

public class NoRotateBulletView : BattleBulletView
{
    protected override void Start()
    {
        base.Start();
        transform.eulerAngles = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Skips base.Update, so the bullet angle is never applied and the zero rotation from Start
    /// holds.
    /// </summary>
    protected override void Update()
    {
        if (mBullet != null && null != mRole)
            transform.position = new Vector3(mBullet.Pos.x, mBullet.Pos.y, mRole.transform.position.z);
    }
}
