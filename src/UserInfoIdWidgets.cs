/*
 * Small popup that shows the player's user id. Awake finds the label and closes the popup on
 * UserInfoIdWinClose. InitUserId must be called to fill the label with the localized prefix
 * followed by the Uid.
 */
using UnityEngine;

public class UserInfoIdWidgets : BaseViewWidgets
{
    public FUILabel idLabel;

    protected override void Awake()
    {
        base.Awake();

        idLabel = Utils.FindObj<FUILabel>(transform, "Label");
		AddEventListenerTarget(GlobalEvent.inst, eEventName.UserInfoIdWinClose, OnClose);
	}
	
	protected override void OnShow()
	{
		base.OnShow();
    }

    public void InitUserId()
    {
        idLabel.text = Lang.get("userId") + UserInfoModel.inst.Uid;
    }

    private void OnClose(params object[] args)
    {
        Close();
    }
}
