/*
 * Popup that shows a message with two buttons. The hint button opens recharge only when
 * FirstRecharge is open and otherwise shows a tip; the OK button runs an optional callback. Both
 * buttons close the popup afterwards.
 */
using UnityEngine;

public class ArenaHintView:BaseViewWidgets 
{   
  private FUIButton hintBtn;
  private FUIButton okBtn;
  private UILabel msg;
  protected override void Awake()
  {
    base.Awake();
    msg = Utils.FindObj<UILabel>(transform, "Hint");
    hintBtn = Utils.FindObj<FUIButton>(transform, "HintBtn");
    okBtn = Utils.FindObj<FUIButton>(transform, "SureBtn"); 
  }

  /// <summary>
  /// Relies on the widgets found in Awake. Each call replaces both click handlers.
  /// </summary>
  public void InitHintView(string msgInfo, CallBack okClick)
  {
   msg.text = msgInfo;
   hintBtn.OnClickCallback = (Go) =>
   {
    if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FirstRecharge, null, null))
    {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
        return;
    }

    ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
    Close();
   };

   okBtn.OnClickCallback = (Go) =>
   {
       if (okClick != null)
        okClick();
    Close();
   };
  }
}
