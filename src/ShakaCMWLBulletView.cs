/*
 * A bullet view with a fixed zero rotation that follows the bullet along x and, when locked on,
 * takes y and z from the target.
 */
using UnityEngine;
using BattleSystem;

public class ShakaCMWLBulletView : BattleBulletView
{
    protected override void Start()
    {
        base.Start();
        transform.eulerAngles = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// base.Update is not called, so the bullet angle is never applied. Without a lock, the view
    /// follows the bullet's x/y at the shooter's depth.
    /// </summary>
    protected override void Update()
    {
        if (mLockTarget != null)
        {
            transform.position = new Vector3(mBullet.Pos.x, mLockTarget.transform.position.y, mLockTarget.transform.position.z);
        }
        else if (mRole != null && mBullet != null)
            transform.position = new Vector3(mBullet.Pos.x, mBullet.Pos.y, mRole.transform.position.z);
    }
}
