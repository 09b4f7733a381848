/*
 * Popup that asks the player to top up. The close button closes it, and the pay button opens the
 * recharge view only when the recharge feature is open, otherwise showing a small tip.
 */
using UnityEngine;
public class TopUpTipsView : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "BG/Sprite/Label")]
    public FUILabel UI_Label;
    [ViewComponentBind(AbsolutePath = "BG/CloseBtn")]
    public FUIButton UI_CloseBtn;
    [ViewComponentBind(AbsolutePath = "BG/PayBtn")]
    public FUIButton UI_PayBtn;

    protected override void Start()
    {
        base.Start();
        UI_CloseBtn.OnClickCallback = (go) =>
        {
            Close();
        };
        UI_PayBtn.OnClickCallback = OnPayBtn;
        UI_Label.setText(Lang.get("Limitorce_Tips"));
    }

    void OnPayBtn(GameObject go)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
            return;
        }
        // The recharge count request goes out before the recharge view opens; the popup closes
        // only on this path and stays open when the feature check fails.
        GameNetBase.getNet<ReChargeNet>().GetReChargeCount();
        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
        Close();
    }
}
