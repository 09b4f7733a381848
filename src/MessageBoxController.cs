/*
 * Routes the message-box show and close events to MessageBoxView. A show while the box is already
 * open swaps in the new arguments and refreshes it in place. A close with a title argument closes
 * only a box showing that title.
 */
using UnityEngine;

public class MessageBoxController : BaseController
{
    public MessageBoxController()
        : base(typeof(MessageBoxView), eEventName.MessageBoxShow, eEventName.MessageBoxClose)
    {

    }

    protected override void onClose(params object[] args)
    {
        if (view == null) return;
        if (args.Length > 0)
        {
            if ((string)args[0] == this.GetView<MessageBoxView>().Info.title)
                base.onClose(args);
        }
        else
        {
            base.onClose(args);
        }
    }

    protected override void onShow(params object[] args)
    {
        if (!BaseView.isShow(viewName))
        {
            base.onShow(args);
        }
        else
        {
            view.ShowArgs = args;
            this.GetView<MessageBoxView>().OnUpdateData();
        }
    }
}
