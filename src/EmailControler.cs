/*
 * Registers the email view with its show and close events, sets the email model and the new-mail
 * listener at construction, and shows a tip instead of the view below level 1.
 */
using UnityEngine;

public class EmailControler : BaseController
{
    public EmailControler() : base(typeof(EmailView), eEventName.EmailViewShow, eEventName.EmailViewClose)
    {
        SetModel<EmailModel>();
        OnEmailInitData();
    }

    protected override void onPreShow(params object[] args)
    {
        if (UserInfoModel.inst.Lv < 1)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openEMail"), Vector3.zero);
        }
        else
        {
            base.onPreShow(args);
        }
    }

    private void OnEmailInitData(params object[] args)
    {
        getNet<EmailNet>().OnReciveNewEamil();    
    }


}
