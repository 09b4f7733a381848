/*
 * 雷咪专用模型加载完成
*/
using BattleSystem;
using UnityEngine;

public class RaimiBattleRoleView : BattleRoleView
{
    protected override void onLoadModelComplete(GameObject go)
    {
        base.onLoadModelComplete(go);
        // Network PVP scenes return right after the base load, so the role stays on its normal
        // layer there.
        if(BattleRole.Scene.DB.IsPVPNetScene)
            return;
        BattleSkillData skillData = BattleRole.Data.GetSkillData("10214");
        // If the role has skill "10214" outside PVP scenes, the whole view goes to the hidden role
        // layer.
        if (skillData != null && BattleRole.Scene.SceneType != BattleDef.eBattleSceneType.PVP)
        {
            Utils.setLayer(this.gameObject, (int)GameDef.eGameLayer.NoShowRole);
        }
    }
}
