/*
 * Shows a preview for summoning a role: the role's model is loaded at a stand point under the
 * view's camera, the chip and gold costs come from RoleSummonConfig, and the name comes from
 * RoleConfig. The confirm button only closes the view.
 */
using UnityEngine;

public class RoleSummonUpView : BaseViewWidgets
{

    UILabel RoleName;
    UILabel moneyLabel;
    UILabel stoneLabel;
    FUIButton sureBtn;
    Transform standPos;
    protected override void Awake()
    {
        base.Awake();
        sureBtn = Utils.FindObj<FUIButton>(transform, "Btn");
        moneyLabel = Utils.FindObj<UILabel>(transform, "Money");
        stoneLabel = Utils.FindObj<UILabel>(transform, "Stone");
        RoleName = Utils.FindObj<UILabel>(transform, "RoleName");
        standPos = Utils.FindObj<Transform>(transform, "Camera/Pos");
    }
    public void InitView(string roleId)
    {
        // Once loaded, the model is reset to unit scale at the stand point's origin.
        ShowRoleEx.Create(GameConfig.get<RoleConfig>(roleId), standPos,
            (ShowRoleEx showRole) =>
            {
                showRole.LoadedAssets.transform.localScale = Vector3.one;
                showRole.LoadedAssets.transform.localPosition = Vector3.zero;

            });
        stoneLabel.text = GameConfig.get<RoleSummonConfig>(roleId).needChips.ToString();
        moneyLabel.text = GameConfig.get<RoleSummonConfig>(roleId).goldCoinCount.ToString();
        RoleName.text = GameConfig.get<RoleConfig>(roleId).name;
        // Confirming sends no request here; it only closes the view.
        sureBtn.OnClickCallback =
            (GameObject Go) =>
            {
                Close();
            };
     }
}
