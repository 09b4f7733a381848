/*
 * Confirmation popup: InitView sets the hint and a confirm action that runs the given callback, if
 * there is one, and then closes. The close button only closes.
 */
using UnityEngine;

public class RechargeConfirmWidget : BaseViewWidgets {

    public FUILabel content;
    public FUIButton confirm;

    public FUIButton close;



    protected override void Awake()
    {
        base.Awake();
        content = find<FUILabel>(transform, "Content/Content");
        confirm = find<FUIButton>(transform, "Content/Btn");
        close = find<FUIButton>(transform, "Content/Close");
    }

    protected override void Start()
    {
        base.Start();
        close.OnClickCallback = delegate(GameObject go)
        {
            Close();
        };
    }

    public void InitView(string hint, CallBack call)
    {
        // Each call replaces the previous confirm handler, so only the latest callback runs.
        confirm.OnClickCallback = delegate(GameObject go)
        {
            if (call != null) call();
            Close();
        };

        content.text = hint;
    }
}
