/*
 * After the base model load runs, places the animator's transform at local position (-2, 0, 0)
 * under its parent.
 */
using UnityEngine;

using BattleSystem;

public class BattleRoleViewMinotaur : BattleRoleView
{
    protected override void onLoadModelComplete(GameObject go)
    {
        base.onLoadModelComplete(go);
        Anim.transform.localPosition = new Vector3(-2, 0, 0);
    }
}
