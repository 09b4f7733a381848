/*
 * Binds MessageBoxIconView to its show and close events; a close carrying a string closes only
 * when it equals the open box's title, while a close with no arguments always closes.
 */
using System.Timers;
using UnityEngine;

public class MessageBoxIconController : BaseController
{
    public MessageBoxIconController()
        : base(typeof(MessageBoxIconView), eEventName.MessageBoxIconShow, eEventName.MessageBoxIconClose)
    {

    }

    protected override void onClose(params object[] args)
    {
        if (view == null) return;
        if (args.Length > 0)
        {
            if ((string)args[0] == this.GetView<MessageBoxIconView>().Info.title)
                base.onClose(args);
        }
        else
        {
            base.onClose(args);
        }
    }
}
