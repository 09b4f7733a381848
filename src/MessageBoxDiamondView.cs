/*
 * Shows a diamond-spend confirmation for the gashapon screen. Awake caches the close button,
 * confirm button, cost label and toggle by child path. Start fills in the cost from
 * HappyGashaponModel and hooks up both buttons.
 */
using UnityEngine;

public class MessageBoxDiamondController : BaseController
{
    public MessageBoxDiamondController()
        : base(typeof(MessageBoxDiamondView), eEventName.MessageBoxDiamondShow, eEventName.MessageBoxDiamondClose)
    {

    }
}
public class MessageBoxDiamondView : BaseView
{
    private FUILabel rmbConsume;
    private UIToggle tge;
    private FUIButton sureBtn;
    private FUIButton closeBtn;
    protected override void Awake()
    {
        base.Awake();
        closeBtn = transform.Find("Content/Close").GetComponent<FUIButton>();
        sureBtn = transform.Find("Content/sureBtn").GetComponent<FUIButton>();
        rmbConsume = transform.Find("Content/consume/Num").GetComponent<FUILabel>();
        tge = transform.Find("Content/Tge").GetComponent<UIToggle>();
    }

    protected override void Start()
    {
        base.Start();
        rmbConsume.text = HappyGashaponModel.inst.diamondConsume.ToString();
        closeBtn.OnClickCallback = ClickCloseBtn;
        sureBtn.OnClickCallback = ClickSureBtn;
    }

    void ClickSureBtn(GameObject arg0)
    {
        HappyGashaponView view = Facade.getModuleView<HappyGashaponController, HappyGashaponView>();
        view.DoSomething();
        // The preference stores the inverse of the toggle, so a ticked toggle turns the spend tip
        // off; it is saved after the gashapon action and before the box closes.
        GameSetModel.inst.SetTipsRmbConsume(!tge.value);
        BaseView.close<MessageBoxDiamondView>();
    }

    void ClickCloseBtn(GameObject arg0)
    {
        BaseView.close<MessageBoxDiamondView>();
    }
}
