/*
 * Opens guild-fight UI pieces in response to global events. Its base constructor ties
 * GuildFightMainView to the show and close events and attaches GuildFightModel. It also listens
 * for the chat, apply-screen and army-info events. The handlers read their inputs from loosely
 * typed args arrays. The main view chains two of them: it dispatches GetGuildFightInfo with a
 * callback, and that callback then dispatches GuildFightApplyShow with the view itself and a close
 * callback.
 */
using UnityEngine;

public class GuildFightController : BaseController {
	public GuildFightController()
        : base(typeof(GuildFightMainView),
               eEventName.GuildFightViewShow, eEventName.GuildFightViewClose)
    {
        SetModel<GuildFightModel>();

        GlobalEvent.add(eEventName.GuildFightChatWidgetsShow, OpenGuildFightChatWidgets);
        GlobalEvent.add(eEventName.GuildFightApplyShow, OpenGuildFightApplyWidgets);
        GlobalEvent.add(eEventName.GetGuildFightInfo, UdateGuildFightInfo);
    }

    void OpenGuildFightChatWidgets(params object[] args)
    {
        // With no args the event is ignored, because there is no view to host the widget.
        if (args == null || args.Length == 0)
            return;

        // args[0] must be the BaseView that hosts the chat widget. The widget is parented under
        // that view's transform.
        BaseView view = args[0] as BaseView;

        // An optional args[1] is cast to CallBack<GuildFightChatView> and receives the created
        // widget.
        if (args.Length > 1)
            view.GetWidgets<GuildFightChatView>("GuildFightView/GuildFightChatView", (CallBack<GuildFightChatView>)args[1], view.transform);
        else
            view.GetWidgets<GuildFightChatView>("GuildFightView/GuildFightChatView", null, view.transform);
    }

    void OpenGuildFightApplyWidgets(params object[] args)
    {
        // Checks run in order, and each failing check returns before any UI opens: the guild fight
        // must be open, the Sociaty function must be unlocked, and the player must belong to an
        // army.
        if (args == null || args.Length == 0)
            return;

        BaseView parentView = args[0] as BaseView;
        GfApplyData data = GuildFightModel.inst.applyData;

        if (!GuildFightModel.inst.OpenGuildFight())
        {
            Log.l("=========>>未开启军团战");
            return;
        }

        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty))
            return;

        if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyID))
        {
            Log.l("=========>>没有加入军团");
            return;
        }

        // Registration is over: the state is still none and the current time is past the apply
        // data's end time, so only a tip is shown.
        if (data.state == GFStateType.none && STime.getNowDateTime() > data.endDateTime)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_Apply_Hint20"), Vector3.zero);
            return;
        }

        // When the army state is 1, three requests run in sequence, each started from the previous
        // one's callback: role info, then army info, then army skills. Only after all three does
        // it open the army system and close the main UI.
        if (SociatySystemModel.s_instance.m_sociatyState == 1)
        {
            CallBack showSociatyAction = delegate()
            {
                SyncUiEvent e = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.SociatySystemShow, e);
                GlobalEvent.dispatch(eEventName.MainUIClose, e);
                e.TryFinish();
            };

            CallBack<ErlArray> getRoleInfoSuccessAction = delegate(ErlArray erlarr)
            {
                GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(new CallBack(() =>
                {
                    GameNetBase.getNet<SociatySystemNet>().OnGetArmySkill(SociatySystemModel.s_instance.m_sociatyID, showSociatyAction);
                }));
            };

            GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid, getRoleInfoSuccessAction);
        }
        else if(data.state != GFStateType.makeWar)
        {
            parentView.GetWidgets<GuildFightApplyWidgets>("GuildFightView/GuildFightApplyWidgets", delegate (GuildFightApplyWidgets cs)
            {
                cs.RootView = parentView;

                if (args.Length > 1 && args[1] is CallBack)
                {
                    cs.SetCloseCallBack(args[1] as CallBack);
                }
            }, parentView.transform);
        }
        else
        {
            // During the war itself the main fight view is shown again. The parent view is closed
            // only when the sync event's combiner completes.
            SyncUiEvent e = new SyncUiEvent();

            e.Combiner.AddCompletionCall(new CallBack(parentView.Close));
            GlobalEvent.dispatch(eEventName.GuildFightViewShow, e);
            
            e.TryFinish();
        }
    }

    void UdateGuildFightInfo(params object[] args)
    {
        // Without army membership only a tip is shown, and any callback passed in never runs.
        if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyID))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_Apply_Hint26"), Vector3.zero);
            return;
        }
        
        CallBack cb = null;

        // The optional args[0] CallBack is handed to OnGetArmyInfo, which runs it after the army
        // info request.
        if (args != null && args.Length > 0 && args[0] is CallBack)
            cb = args[0] as CallBack;

        GameNetBase.getNet<GuildFightNet>().OnGetArmyInfo(cb);
    }
}
