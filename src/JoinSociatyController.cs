/*
 * Ties JoinSociatyView to JoinSociatyModel and routes global events from the views to
 * JoinSociatyNet calls. Each handler unpacks positional event arguments, returns silently when too
 * few are given, and passes the callbacks to the net layer.
 */
using UnityEngine;
/// <summary>
/// 创建及加入公会 controller
/// </summary>
public class JoinSociatyController : BaseController
{
    public JoinSociatyController()
        : base(typeof(JoinSociatyView), eEventName.JoinSociatyViewShow, eEventName.JoinSociatyViewClose)
    {
        SetModel<JoinSociatyModel>();

        InitEvent();
    }

    void InitEvent()
    {
        GlobalEvent.add(eEventName.JoinSociatyGetInfo, OnGetSociatyInfo);
        GlobalEvent.add(eEventName.CreateSociaty, OnCreateSociaty);
        GlobalEvent.add(eEventName.CancelApplySociaty, OnCancelApplySociaty);
        GlobalEvent.add(eEventName.JoinSociatyGetAllApply, OnSociatyGetAllApply);
        GlobalEvent.add(eEventName.FindSociaty, OnFindSociaty);
    }

    void OnGetSociatyInfo(params object[] args)
    {
        // Sociaty info is requested first; the view-show event is dispatched only from the net
        // callback.
        CallBack cb = () =>
            {
                GlobalEvent.dispatch(eEventName.JoinSociatyViewShow);
            };
        getNet<JoinSociatyNet>().GetSociatyInfo(cb);
    }

    void OnCreateSociaty(params object[] args)
    {
        string name = "";
        string dec = "";
        string id = "";
        // At least four arguments are required. The as casts give null for a wrong type rather
        // than throwing.
        if (args.Length > 3)
        {
            name = args[0] as string;
            dec = args[1] as string;
            id = args[2] as string;
        }
        else
            return;
        // cb is null if the fourth argument is not a CallBack<object>.
        CallBack<object> cb = args[3] as CallBack<object>;

        getNet<JoinSociatyNet>().CreateSociaty(name, dec, id, cb);
    }

    void OnCancelApplySociaty(params object[] args)
    {
        // Expects the ID and a callback, in that order.
        if (args.Length < 2)
            return;
        var ID = args[0] as string;
        CallBack cb = args[1] as CallBack;
        getNet<JoinSociatyNet>().CancelApplySociaty(ID, cb);
    }

    void OnSociatyGetAllApply(params object[] args)
    {
        if (args.Length < 1)
            return;
        CallBack cb = args[0] as CallBack;
        getNet<JoinSociatyNet>().GetAllApplyInfo(cb);
    }

    void OnFindSociaty(params object[] args)
    {
        // Expects the search name and a callback, in that order, matching FindSociatyView's
        // dispatch.
        if (args.Length < 2)
            return;
        string name = args[0] as string;
        CallBack<object> cb = args[1] as CallBack<object>;
        getNet<JoinSociatyNet>().FindSociaty(name, cb);
    }
}
