/*
 * Lobby screen of the team cross-server war: it lists lobby teams in a recycling scroll view fed
 * from TeamServerWarModel.Inst.TeamLobbyList, and routes the bottom buttons to the refresh,
 * quick-join, create, reward, shop, my-team and invite-list actions. Start wires all handlers,
 * loads the list, subscribes to the invite events, starts a per-second countdown to the model's
 * EndTime and requests the invite list. The red dot on the invite button is recomputed from
 * BeInviteList after each invite change. SetData lets a caller's AsyncCombiner handle finish once
 * the background texture has loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class TeamLobbyView : BaseViewWidgets
{
    public FUILabel UI_Time;//Time,
    public FUIScrollView UI_TeamContainer;//Teams/ContainerParent/Container
    public Transform UI_TeamTemplate;//TeampItemTemplate
    public FUIButton UI_AwardBtn;//Award
    public FUIButton UI_ShopBtn;//Shop
    public FUIButton UI_MyTeamBtn;//MyTeam
    public FUIButton UI_MsgBtn;//Msg
    public GameObject UI_MsgRed;//Msg/Red
    public TeamLobbyChatView UI_ChatContent;//ChatContent
    public FUIButton UI_RefreshTeamBtn;//RefreshTeam
    public FUIButton UI_FastJoinTeamBtn;//FastJoinTeam
    public FUIButton UI_CreateTeamBtn;//CreateTeam
    public FUILabel UI_NoTeamTips; // 无队伍提示

    private FUITexture UI_Bg;

    /// <summary>
    /// Handle supplied by SetData; it is finished once the background has loaded, and left
    /// untouched when null.
    /// </summary>
    private AsyncCombiner.AsyncHandle mHandle;

    protected override void Awake()
    {
        base.Awake();
        UI_Time = find<FUILabel>("Content/Time");
        UI_TeamContainer = find<FUIScrollView>("Content/Teams/ContainerParent/Container");
        UI_TeamTemplate = find<Transform>("Content/Teams/TeampItemTemplate");
        UI_AwardBtn = find<FUIButton>("Bottom/Right/Award");
        UI_ShopBtn = find<FUIButton>("Bottom/Right/Shop");
        UI_MyTeamBtn = find<FUIButton>("Bottom/Right/MyTeam");
        UI_MsgBtn = find<FUIButton>("Bottom/Right/Msg");
        UI_MsgRed = find("Bottom/Right/Msg/Red");
        UI_ChatContent = ToWidgets<TeamLobbyChatView>("Bottom/ChatContent");
        UI_RefreshTeamBtn = find<FUIButton>("Bottom/RefreshTeam");
        UI_FastJoinTeamBtn = find<FUIButton>("Bottom/FastJoinTeam");
        UI_CreateTeamBtn = find<FUIButton>("Bottom/CreateTeam");
        UI_NoTeamTips = find<FUILabel>("Content/NoTeamTips");

        UI_Bg = find<FUITexture>("bg");
    }
    protected override void Start()
    {
        base.Start();
        UI_RefreshTeamBtn.OnClickCallback = onClickRefreshTeam;
        UI_FastJoinTeamBtn.OnClickCallback = onClickFastJoinTeam;
        UI_CreateTeamBtn.OnClickCallback = onClickCreateTeam;
        UI_AwardBtn.OnClickCallback = onClickAward;
        UI_MsgBtn.OnClickCallback = onClickMsg;
        UI_ShopBtn.OnClickCallback = onClickShop;
        UI_MyTeamBtn.OnClickCallback = onClickMyTeam;

        UI_TeamContainer.AddEvent(eFUIScrollViewEvent.Init, onScrollInitItem);
        UI_TeamContainer.AddEvent(eFUIScrollViewEvent.InitComplete, onScrollInitComplete);
        UI_TeamContainer.AddEvent(eFUIScrollViewEvent.UpdateItem, onScrollUpdateItem);
        // Items are built lazily through the Init and UpdateItem events registered just above, so
        // those must be registered before reLoad asks for the model's item count.
        UI_TeamContainer.reLoad(TeamServerWarModel.Inst.TeamLobbyList.Length);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TeamServerWarBeInvite, onBeInvite);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TeamServerWarCancelInvite, onCancelInvite);

        // The empty-list tip shows only when the lobby list has no teams; the refresh callback
        // repeats this check.
        UI_NoTeamTips.gameObject.SetActive(TeamServerWarModel.Inst.TeamLobbyList.Length == 0);

        StartCoroutine(UpdateTimeout());

        // The red dot is set from the invite list once the server replies.
        TeamServerWarNet.Inst.GetInvite(delegate()
        {
            RefreshRed();
        }, 0);
    }

    void onScrollInitItem(params object[] args)
    {
        // args[0] is the node slot and args[1] the data index; the new widget is stored in
        // nodeList so the scroll view can reuse it.
        int index = (int)args[0];
        int dataIndex = (int)args[1];
        TeamLobbyItemView widgets = GetWidgets<TeamLobbyItemView>(ViewInfo.DicGet("TeamItem"), UI_TeamContainer.transform);
        widgets.InitData(TeamServerWarModel.Inst.TeamLobbyList[dataIndex]);
        UI_TeamContainer.nodeList[index] = widgets.gameObject;
    }

    void onScrollUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject node = (GameObject)args[1];
        // Reuses an existing row node and rebinds it to entry args[0]; InitData overwrites every
        // field and slot, so no stale data remains.
        TeamLobbyItemView item = node.GetComponent<TeamLobbyItemView>();
        item.InitData(TeamServerWarModel.Inst.TeamLobbyList[index]);
    }

    void onScrollInitComplete(params object[] args)
    {

    }

    /// <summary>
    /// 刷新队伍。
    /// </summary>
    void onClickRefreshTeam(object args)
    {
        // Data doubles as a cooldown flag: it is non-null while the refresh lock is active, so
        // repeated taps only show a tip.
        if (UI_RefreshTeamBtn.Data != null)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_RefreshTips"));
            return;
        }
        UI_RefreshTeamBtn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
        UI_RefreshTeamBtn.Data = true;
        // The button unlocks and the flag clears after the DelayRun delay of 10, whether or not
        // the request has returned.
        DelayRun(10, delegate()
        {
            UI_RefreshTeamBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            UI_RefreshTeamBtn.Data = null;
        });
        TeamServerWarNet.Inst.RefreshTeam(delegate()
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_refresh_hint"));

            UI_NoTeamTips.gameObject.SetActive(TeamServerWarModel.Inst.TeamLobbyList.Length == 0);
            // cleanAll runs before reLoad so nodes built for the old list are dropped and rebuilt
            // for the new length.
            UI_TeamContainer.cleanAll();
            UI_TeamContainer.reLoad(TeamServerWarModel.Inst.TeamLobbyList.Length);
        });
    }

    /// <summary>
    /// 快速加入队伍。
    /// </summary>
    void onClickFastJoinTeam(object args)
    {
        if (TeamServerWarModel.Inst.MyTeam != null)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_AlreadyJoinTeam"));
            return;
        }
        // Joining needs confirmation: only button state 1 sends the request, with "0" and 0 as
        // passed, and the callback refreshes the root view.
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() { content = Lang.get("TeamServerWar_TeamJoinTips"), btns = Lang.get("tips_canel_ok_btn"), callback = (int state, object[] args1) =>
        {
            if (state == 1)
            {
                TeamServerWarNet.Inst.JoinTeam("0", 0, new CallBack((RootView as TeamServerWarView).RefreshView), null);
            }
        } });
    }

    /// <summary>
    /// 创建队伍
    /// </summary>
    void onClickCreateTeam(object args)
    {
        if (TeamServerWarModel.Inst.MyTeam != null)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_AlreadyJoinTeam"));
            return;
        }
        // Creating is refused when the player is already in a team, matching the quick-join guard.
        GetWidgets<TeamLobbyCreateView>(ViewInfo.DicGet("TeamCreate"), transform);
    }

    /// <summary>
    /// 领取奖励。
    /// </summary>
    void onClickAward(object args)
    {
        GetWidgets<TeamServerWarGroupAwardView>("TeamServerWarView/GroupFight/TeamServerWarGroupAwardView", null, transform);
    }

    /// <summary>
    /// 打开商城
    /// </summary>
    void onClickShop(object args)
    {
        GameNetBase.getNet<TeamServerWarNet>().GetStoreInfo(delegate()
        {
            GlobalEvent.dispatch(eEventName.CountdownStoreShow, CdStoreType.TeamServerWar);
        });
    }

    /// <summary>
    /// 打开我的队伍
    /// </summary>
    void onClickMyTeam(object args)
    {
        // Without a team only a tip appears; otherwise the root view's RefreshView is called.
        if (TeamServerWarModel.Inst.MyTeam == null)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_NoMyTeam"));
            return;
        }
        (RootView as TeamServerWarView).RefreshView();
    }

    /// <summary>
    /// 邀请消息列表
    /// </summary>
    void onClickMsg(object args)
    {
        TeamLobbyBeInviteView widgets = GetWidgets<TeamLobbyBeInviteView>(ViewInfo.DicGet("BeInvite"), transform);
        // The list view raises RefreshList when invites change, and the red dot is recomputed
        // then.
        widgets.AddEvent(TeamLobbyBeInviteView.eEvent.RefreshList, delegate(object[] e)
        {
            RefreshRed();
        }, true);
    }

    void onBeInvite(object[] args)
    {
        // forceShow lights the dot even if BeInviteList has not been updated yet.
        RefreshRed(true);
    }

    void onCancelInvite(params object[] args)
    {
        RefreshRed();
    }

    IEnumerator UpdateTimeout()
    {
        // The end-time label is written once; the loop below only watches for expiry.
        UI_Time.text = Lang.get("TeamServerWar_TeamTimeout") + STime.TimeFormatConversion(Utils.UnixTimeToDateTime(TeamServerWarModel.Inst.EndTime));
        while (true)
        {
            // Seconds left, truncated to int; for example, EndTime 1000 with now 1000 gives 0,
            // which counts as expired.
            int time = (int)(TeamServerWarModel.Inst.EndTime - STime.getNowUnixTime());
            if (time <= 0)
            {
                // On expiry the parent view closes only when the player has no team or fewer than
                // 3 members; either way the countdown stops.
                if (TeamServerWarModel.Inst.MyTeam == null || TeamServerWarModel.Inst.MyTeam.TeamPlayer.Count < 3)
                {
                    ParentView.CloseAndDispatchFullView();
                }
                break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    void RefreshRed(bool forceShow = false)
    {
        // Without forceShow, the dot shows only for a non-null, non-empty BeInviteList.
        UI_MsgRed.SetActive(forceShow || (TeamServerWarModel.Inst.BeInviteList != null && TeamServerWarModel.Inst.BeInviteList.Count > 0));
    }

    public void SetData(AsyncCombiner.AsyncHandle handle)
    {
        mHandle = handle;
        // The handle is finished one frame after the texture load callback, not inside it.
        UI_Bg.load("BgTexture/mic_bg", delegate()
        {
            StartCoroutine(DelayNextFrameRun(delegate()
            {
                if(null != mHandle) {
                    mHandle.Finish();
                }
            }));
        });
    }
}
