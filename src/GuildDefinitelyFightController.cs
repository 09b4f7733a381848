/*
 * Binds the guild fight view to its show and close events and also listens for the chat, apply and
 * info-refresh events.
 */
using UnityEngine;

public class GuildDefinitelyFightController : BaseController
{
    public GuildDefinitelyFightController()
        : base(typeof(GuildDefinitelyFightView), eEventName.GuildDefinitelyFightViewShow, eEventName.GuildDefinitelyFightViewClose)
    {
        GlobalEvent.add(eEventName.GDChatWidgetsShow, OpenGuildFightChatWidgets);
        GlobalEvent.add(eEventName.GDApplyShow, OpenGuildFightApplyWidgets);
        GlobalEvent.add(eEventName.GetGDInfo, UdateGuildFightInfo);
    }

    private void OpenGuildFightChatWidgets(params object[] args)
    {
        // args[0] must be the view hosting the chat widget; an optional args[1] is cast to its
        // load callback and throws if it is another type.
        if (args == null || args.Length == 0) return;
        BaseView view = args[0] as BaseView;
        if (args.Length > 1)
            view.GetWidgets<GDChatView>("GuildFightView/GuildFightChatView", (CallBack<GDChatView>)args[1], view.transform);
        else
            view.GetWidgets<GDChatView>("GuildFightView/GuildFightChatView", null, view.transform);
    }

    private void OpenGuildFightApplyWidgets(params object[] args)
    {
    }

    private void UdateGuildFightInfo(params object[] args)
    {
        // Without a guild id only a tip is shown and no request is made.
        if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyID))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_Apply_Hint26"), Vector3.zero);
            return;
        }
        CallBack call = null;
        // An optional callback in args[0] runs when the main info reply arrives; anything else is
        // ignored.
        if (args != null && args.Length > 0 && args[0] is CallBack) call = args[0] as CallBack;
        GameNetBase.getNet<GuildDefinitelyNet>().OnGetMainInfo(call);
    }
}
