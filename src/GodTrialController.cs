/// <summary>
/// Routes the god trial's global events into the model and opens GodTrialView. A click on a recruit
/// chat message passes the level and attempt checks, then the FB's current team and the fetched
/// team. Only after all of them does it dispatch GodTrialShow with the original args, which the
/// view reads back as ShowArgs. The daily reset runs only after user info has been initialized
/// again. The kick handler and the reset handler both rewrite GodTrialModel state first and then
/// notify the views.
/// </summary>
public class GodTrialController : BaseController
{
    public GodTrialController() : base(typeof(GodTrialView), eEventName.GodTrialShow, eEventName.GodTrialClose)
    {
        this.SetModel<GodTrialModel>();
        GlobalEvent.add(eEventName.GodTrialMsgClick, OnReceiveClickMsg);
        GlobalEvent.add(eEventName.GodTrialKicked, OnUserKicked);
        // Each TimeToFiveClock event subscribes OnFiveClock to UserInfoInitComplete, so the model
        // is cleared only once user info has been rebuilt.
        GlobalEvent.add(eEventName.TimeToFiveClock, delegate(object[] arg)
        {
            GlobalEvent.add(eEventName.UserInfoInitComplete, OnFiveClock);
        });
    }

    private void OnFiveClock(object[] args)
    {
        GodTrialModel.inst.ClearData();
        GlobalEvent.dispatch(eEventName.GodTrialFiveRefresh);
    }

    private void OnUserKicked(object[] args)
    {
        int id = (int)args[0];
        // args[0] is the FB id. Only a team the user has really joined is quit and refreshed.
        if (GodTrialModel.inst.mFBDatas[id].mTeam.mIsReallyJoinTeam)
        {
            GodTrialModel.inst.QuitTeam(id);
            GlobalEvent.dispatch(eEventName.GodTrialKickedRefreshInterface, id);
        }
    }

    private void OnReceiveClickMsg(object[] args)
    {
        ChatBaseData chatData = (ChatBaseData)args[0];
        string msg = null;
        if (GodTrialModel.inst.CheckState(chatData.GodTrialFBId, out msg))
        {
            if (GodTrialModel.inst.IsFBHaveTeam(chatData.GodTrialFBId))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_have_join_team"));
            }
            else
            {
                // The chat message carries both the FB id and the team id. The callback runs after
                // the model has been filled with that team's data.
                GameNetBase.getNet<GodTrialNet>().GetTeamInfo(chatData.GodTrialFBId, chatData.teamID, delegate()
                {
                    if (GodTrialModel.inst.IsTeamHaveUser(chatData.GodTrialFBId))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_this_is_your_team"));
                    }
                    else
                    {
                        if (GodTrialModel.inst.mFBDatas[chatData.GodTrialFBId].mTeam.mMembers.Count >= 3)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_team_enough"));
                            // The fetched full team is discarded, so IsFBHaveTeam reports no team
                            // again.
                            GodTrialModel.inst.mFBDatas[chatData.GodTrialFBId].mTeam = new FBTeamInfo();
                        }
                        else
                        {
                            GlobalEvent.dispatch(eEventName.GodTrialShow, args);
                        }
                    }
                });
            }
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, msg);
        }
    }
}
