/*
 * Routes close requests for the rebirth message box, closing it only when no title is given or the
 * given title matches the one on screen.
 */
using UnityEngine;

public class MessageBoxReBornController : BaseController
{
	public MessageBoxReBornController()
		: base(typeof(MessageBoxReBornView), eEventName.MessageBoxReBornShow, eEventName.MessageBoxReBornClose)
	{
	}

	protected override void onClose(params object[] args)
	{
		if (!(view == null))
		{
			if (args.Length != 0)
			{
				// Example: a close event carrying "X" while the open box's title is "Y" does
				// nothing.
				if ((string)args[0] == GetView<MessageBoxReBornView>().Info.title)
				{
					base.onClose(args);
				}
			}
			else
			{
				base.onClose(args);
			}
		}
	}
}
