/*
 * Drives the team screen for the multi-player trial whose id is in GodTrialModel.inst.TeamCurFBId,
 * switching between a recommended-teams panel and a team panel where the local user picks two
 * heroes. OnRefreshTeamDetail is the central redraw: it reads GodTrialModel.inst.mTeamDetailState
 * and routes to InitRecomendTeam or, through ShowTeamReady, to InitReadyTeam. Button handlers
 * change the shared GodTrialModel.inst state (mCurFbData.mTeam, mRoleDatas, mSuggestTeam, cooldown
 * counters) or send GodTrialNet requests, and redraw in the response callbacks. Awake must resolve
 * every node before Start assigns callbacks to them, and Update polls the team from the server
 * while the state is ReadyFight.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//多人战役
public partial class FBTeamWidget : BaseViewWidgets
{
    //显示按钮
    private FUIButton mCloseBtn;
    private FUIButton mHelpBtn;
    /// <summary>
    /// Avatar template from ViewInfo.TransfDic; GetWidgets clones it into each avatar holder on
    /// both panels.
    /// </summary>
    private Transform mUserHead;

    //活动介绍
    private FUITexture mTitle;
    private FUITexture mItemBG;
    private FUILabel mHint;
    private UITable mAwardsTable;
    /// <summary>
    /// Award item template; InitFBIntroduce clones one per entry in config.awards.
    /// </summary>
    private Transform mCommonItemPre;

    //推荐面板
    private Transform mRecomend;
    private Transform mNone;
    private Transform mTeams;
    private FUIButton mTeamAward;
    //下面按钮
    private FUIButton mRefreshBtn;
    private FUIButton mQuickJoin;
    private FUIButton mCreateTeamBtn;

    //创建面板
    private Transform mChooseHero;
    /// <summary>
    /// Hero item template, used for the hero slots of team members and for every entry in the hero
    /// chooser list.
    /// </summary>
    private Transform mHeroItem;
    private Transform mCreate;
    private UIGrid mTeamGrid;
    /// <summary>
    /// mFuiScrollView and mUiScrollView are both taken from the same "ChooseHero/ScrollView" node:
    /// the first creates and updates items through its events, the second is used only for
    /// ResetPosition once the items exist.
    /// </summary>
    private FUIScrollView mFuiScrollView;
    private UIScrollView mUiScrollView;
    private FUIButton mUnitBtn;
    private FUILabel mTeamName;
    /// <summary>
    /// The two invite buttons are hidden on every InitReadyTeam pass and shown again only in
    /// ReadyFight for the user in member slot 0.
    /// </summary>
    private FUIButton WorldInviteBtn;
    private FUIButton ArmyInviteBtn;


    /// <summary>
    /// Only resolves references under "Content" and the templates in ViewInfo.TransfDic; click
    /// handlers are attached in Start, which relies on every field set here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Transform root = transform.Find("Content");
        mCloseBtn = find<FUIButton>(root, "closeBtn");
        mHelpBtn = find<FUIButton>(root, "help");
        // The award preview button is wired here rather than in Start; it opens TeamAwardView
        // under this transform with an empty load callback.
        mTeamAward = find<FUIButton>(root, "TeamAward");
        //奖励预览
        mTeamAward.OnClickCallback = (go) =>
        {
            GetWidgets<TeamAwardView>("GodTrial/TeamAwardView", (view) =>
            {

            }, transform);
        };
		
		
        mUserHead = ViewInfo.TransfDic["userHead"];

        Transform introduce = root.Find("Introduce");
        mTitle = find<FUITexture>(introduce, "Title");
        mItemBG = find<FUITexture>(introduce, "BG");
        mHint = find<FUILabel>(introduce, "hint");
        mAwardsTable = find<UITable>(introduce, "sortAwardItemPanel/table");
        mCommonItemPre = ViewInfo.TransfDic["awardItem"];
        //推荐面板
        mRecomend = root.Find("Recomend");
        // The widget opens with Recomend visible and Create hidden; each later redraw toggles the
        // two panels according to the state.
        mRecomend.gameObject.SetActive(true);
        mNone = mRecomend.Find("None");
        mTeams = mRecomend.Find("Teams");
        Transform bts = mRecomend.Find("Btns");
        // The children of Btns are named "1", "2" and "3" and map to refresh, quick join and
        // create team, in that order.
        mRefreshBtn = find<FUIButton>(bts, "1");
        mQuickJoin = find<FUIButton>(bts, "2");
        mCreateTeamBtn = find<FUIButton>(bts, "3");
        mHeroItem = ViewInfo.TransfDic["heroItem"];
        //创建面板
        mCreate = root.Find("Create");
        mCreate.gameObject.SetActive(false);
        mTeamGrid = find<UIGrid>(mCreate, "TeamPanel/Grid");
        mFuiScrollView = find<FUIScrollView>(mCreate, "ChooseHero/ScrollView");
        mUiScrollView = find<UIScrollView>(mCreate, "ChooseHero/ScrollView");
        mUnitBtn = find<FUIButton>(mCreate, "UnitBtn");
        mTeamName = find<FUILabel>(mCreate, "TeamName");
        WorldInviteBtn = find<FUIButton>(mCreate, "WorldInvite");
        ArmyInviteBtn = find<FUIButton>(mCreate, "ArmyInvite");
        mChooseHero = mCreate.Find("ChooseHero");
    }

    /// <summary>
    /// Defaults to 1 until Start reads GetTeamInfoInterval; Update compares it times 60 against
    /// seconds from Time.deltaTime, so a value of 2 polls after more than 120 seconds.
    /// </summary>
    float interval = 1;
    protected override void Start()
    {
        base.Start();
        // Reads the config keyed by the current FB id as a string, so TeamCurFBId must already be
        // set when this widget starts.
        interval = GameConfig.get<GodTrialFBConfig>(GodTrialModel.inst.TeamCurFBId.ToString()).GetTeamInfoInterval;
        //用户信息
        GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["commonTitle"], transform.Find("Content/UserTitle"));
        mHelpBtn.OnClickCallback = go =>
        {
            //活动规则
            string desText = GameConfig.get<GodTrialFBConfig>(GodTrialModel.inst.TeamCurFBId.ToString()).dec;
            GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["commonRule"], transform)
                .SetData(Lang.get("Army_boss_ruleTitle"), desText);
        };

        mCloseBtn.OnClickCallback = OnClose;

        mRefreshBtn.OnClickCallback = OnRefreshRecomendTeamInfo;
        mQuickJoin.OnClickCallback = OnClickQuickJoin;
        mCreateTeamBtn.OnClickCallback = OnCreateTeamBtnClick;

        mUnitBtn.OnClickCallback = OnClickUnitBtn;

        WorldInviteBtn.OnClickCallback = OnClickWorldInviteBtn;
        ArmyInviteBtn.OnClickCallback = OnClickArmyInviteBtn;

        // Added here and removed in OnDestroy; the two calls must stay paired so a destroyed
        // widget gets no kick events.
        GlobalEvent.add(eEventName.GodTrialKickedRefreshInterface, OnUserKicked);
        // First draw, following whatever mTeamDetailState the model holds when the widget opens.
        OnRefreshTeamDetail();
    }

    /// <summary>
    /// Seconds since the last team poll; OnRefreshTeamDetail and Update both reset it to 0.
    /// </summary>
    float mTime = 0;
    protected override void Update()
    {
        // Only ReadyFight polls; in the other states mTime stays where it is until the next redraw
        // resets it.
        if (GodTrialModel.inst.mTeamDetailState == TeamDetailState.ReadyFight)
        {
            mTime += Time.deltaTime;
            // The comparison is strict, so polling starts on the first frame after the interval
            // has passed.
            if (mTime > interval * 60)
            {
                GameNetBase.getNet<GodTrialNet>().GetTeamInfo(GodTrialModel.inst.TeamCurFBId, GodTrialModel.inst.mCurFbData.mTeam.mTeamId, () =>
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_refresh_now"));
                    OnRefreshTeamDetail();
                });

                // Reset as soon as the request is sent, not in its callback, so the next interval
                // counts from the send and a slow reply cannot set off a second request.
                mTime = 0;
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.GodTrialKickedRefreshInterface, OnUserKicked);
        // Leaving while in CreateTeam or JoinTeam puts an empty FBTeamInfo in place of the current
        // team; RecomendTeam and ReadyFight leave the model as it is.
        switch (GodTrialModel.inst.mTeamDetailState)
        {
            case TeamDetailState.CreateTeam:
            case TeamDetailState.JoinTeam:
                GodTrialModel.inst.mCurFbData.mTeam = new FBTeamInfo();
                break;
            case TeamDetailState.RecomendTeam:
                break;
        }
    }

    /// <summary>
    /// Close works as a back step: from CreateTeam or JoinTeam it drops the current team and
    /// returns to the recommended list, and from RecomendTeam or ReadyFight it asks the parent
    /// GodTrialView to refresh its FB list and then closes. The cast requires ParentView to be a
    /// GodTrialView.
    /// </summary>
    private void OnClose(GameObject go)
    {
        switch (GodTrialModel.inst.mTeamDetailState)
        {
            case TeamDetailState.CreateTeam:
            case TeamDetailState.JoinTeam:
                GodTrialModel.inst.mCurFbData.mTeam = new FBTeamInfo();
                ShowRecomendTeamInfo();
                break;
            case TeamDetailState.RecomendTeam:
            case TeamDetailState.ReadyFight:
                ((GodTrialView)ParentView).RefreshFBChooseWidget();
                Close();
                break;
        }
    }

    private void OnUserKicked(params object[] args)
    {
        // args[0] must be a boxed int FB id; kicks for any other FB are ignored.
        int fbId = (int)args[0];
        if (fbId == GodTrialModel.inst.TeamCurFBId)
        {
            // Only ReadyFight reacts: after the tip, the state goes back to RecomendTeam and the
            // redraw reloads the suggested teams from the server.
            switch (GodTrialModel.inst.mTeamDetailState)
            {
                case TeamDetailState.RecomendTeam:
                    break;
                case TeamDetailState.ReadyFight:
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_user_kicked"));
                    GodTrialModel.inst.mTeamDetailState = TeamDetailState.RecomendTeam;
                    OnRefreshTeamDetail();
                    break;
            }
        }
    }

    /// <summary>
    /// Three gates apply in order: the InviteCodeTime cooldown, a team size under 3, and
    /// confirmation in the invite box. Only confirmation (type 1) sends HelloWorld on channel 1 and
    /// restarts the cooldown at 10.
    /// </summary>
    private void OnClickWorldInviteBtn(GameObject arg0)
    {
        if (GodTrialModel.inst.InviteCodeTime > 0)
        {
            // The tip always shows the literal 10, not the remaining InviteCodeTime.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_refresh_time", "" + 10));
        }
        else
        {

            // A team of 3 members has no place to fill, so the invite is refused with a tip.
            if (GodTrialModel.inst.mCurFbData.mTeam.mMembers.Count < 3)
            {
                string fbname = ((GodTrialFBConfig)GodTrialModel.inst.configs[GodTrialModel.inst.TeamCurFBId.ToString()]).name;
                GetWidgets<InviteConfirmBoxWidget>("GodTrial/InviteConfirmBox", (view) =>
                {
                    view.ShowMsg(Lang.get("god_trial_to_recruit"), Lang.get("god_trial_fb_name", fbname), Lang.get("god_trial_invite_word", fbname), (type) =>
                    {
                        if (type == 1)
                        {
                            GameNetBase.getNet<GodTrialNet>().HelloWorld(GodTrialModel.inst.TeamCurFBId, 1, () =>
                            {
                            });
                            // The cooldown starts as the request is sent, without waiting for the
                            // empty response callback.
                            GodTrialModel.inst.InviteCodeTime = 10;
                        }

                    });
                }, transform);

            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_recruit_team_enough"));
            }
        }
    }

    /// <summary>
    /// Same flow as the world invite, but it first needs a non-empty guild name, then uses its own
    /// ArmyInviteCodeTime cooldown and channel 2, so the two invites cool down independently.
    /// </summary>
    private void OnClickArmyInviteBtn(GameObject arg0)
    {
        if (SociatySystemModel.s_instance.m_sociatyName.IsNullOrEmpty())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_no_army"));
        }
        else
        {
            if (GodTrialModel.inst.ArmyInviteCodeTime > 0)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_refresh_time", "" + 10));
            }
            else
            {
                if (GodTrialModel.inst.mCurFbData.mTeam.mMembers.Count < 3)
                {
                    string fbName = ((GodTrialFBConfig)GodTrialModel.inst.configs[GodTrialModel.inst.TeamCurFBId.ToString()]).name;
                    GetWidgets<InviteConfirmBoxWidget>("GodTrial/InviteConfirmBox", (widget) =>
                    {
                        widget.ShowMsg(Lang.get("god_trial_to_army"), Lang.get("god_trial_fb_name", fbName), Lang.get("god_trial_invite_word", fbName), (type) =>
                        {
                            if (type == 1)
                            {
                                GameNetBase.getNet<GodTrialNet>().HelloWorld(GodTrialModel.inst.TeamCurFBId, 2, () =>
                                {
                                });
                                GodTrialModel.inst.ArmyInviteCodeTime = 10;
                            }

                        });
                    }, transform);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_recruit_team_enough"));
                }
            }
        }
    }

    /// <summary>
    /// Each call redraws the intro panel, resets the poll timer and sorts the members, so slot i on
    /// screen matches mMembers[i]; OnClickTeamItemBtn and GetUserTwoHeroSid rely on that by index.
    /// The three team states all refresh the role list through OnRefreshRoleData before drawing the
    /// team panel.
    /// </summary>
    public void OnRefreshTeamDetail()
    {
        InitFBIntroduce();
        mTime = 0;
        GodTrialModel.inst.mCurFbData.mTeam.mMembers.Sort();
        switch (GodTrialModel.inst.mTeamDetailState)
        {
            case TeamDetailState.RecomendTeam:
                InitRecomendTeam();
                break;
            case TeamDetailState.JoinTeam:
                GodTrialModel.inst.OnRefreshRoleData();
                ShowTeamReady();
                break;
            case TeamDetailState.CreateTeam:
                GodTrialModel.inst.OnRefreshRoleData();
                ShowTeamReady();
                break;
            case TeamDetailState.ReadyFight:
                GodTrialModel.inst.OnRefreshRoleData();
                ShowTeamReady();
                break;

        }
    }

    /// <summary>
    /// Guarded by the CodeTime cooldown: while it is above 0 only a tip is shown; otherwise the
    /// request goes out and CodeTime is set to 10 at once, and the list is redrawn when the reply
    /// arrives.
    /// </summary>
    private void OnRefreshRecomendTeamInfo(GameObject obj)
    {
       
        if (GodTrialModel.inst.CodeTime > 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_refresh_time", "" + 10));
        }
        else
        {
            GameNetBase.getNet<GodTrialNet>().GetRecomendTeamInfo(GodTrialModel.inst.TeamCurFBId, () =>
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_refresh_hint"));
                    LoadRecomendTeamInfo();
                });
            GodTrialModel.inst.CodeTime = 10;
        }
    }

    /// <summary>
    /// If the model holds no team for the current FB, an error is logged and both panels stay as
    /// they were.
    /// </summary>
    void ShowTeamReady()
    {
        if (GodTrialModel.inst.IsFBHaveTeam(GodTrialModel.inst.TeamCurFBId))
            InitReadyTeam();
        else
            Log.error("there is not have teamId for init team info");
    }

    /// <summary>
    /// Public way back to the recommended list: the state is set first so the redraw takes the
    /// RecomendTeam branch.
    /// </summary>
    public void ShowRecomendTeamInfo()
    {
        GodTrialModel.inst.mTeamDetailState = TeamDetailState.RecomendTeam;
        OnRefreshTeamDetail();
    }

    private void OnClickQuickJoin(GameObject obj)
    {
        // Passes the string "0" as the team id, the same value LoadRecomendTeamInfo gives
        // placeholder slots. The redraw does not set a state here, so it follows whatever
        // mTeamDetailState the model holds after the reply.
        GameNetBase.getNet<GodTrialNet>().GetTeamInfo(GodTrialModel.inst.TeamCurFBId, "0" , () =>
        {
            // With 4 or more members the team is treated as full: it is dropped and the
            // recommended list reloads.
            if (GodTrialModel.inst.mCurFbData.mTeam.mMembers.Count < 4)
            {
                OnRefreshTeamDetail();

            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_team_enough"));
                GodTrialModel.inst.mCurFbData.mTeam = new FBTeamInfo();
                InitRecomendTeam();
            }
        });

    }



    private void OnCreateTeamBtnClick(GameObject obj)
    {
        // The model call runs before the redraw so that OnRefreshTeamDetail sees its result; the
        // GodTrialNet.CreateTeam request itself is sent later from OnClickUnitBtn, once two heroes
        // are chosen.
        GodTrialModel.inst.CreateTeam(GodTrialModel.inst.TeamCurFBId);
        OnRefreshTeamDetail();

    }




    /// <summary>
    /// Shows the recommended panel right away, then fills it only when GetRecomendTeamInfo calls
    /// back.
    /// </summary>
    public void InitRecomendTeam()
    {
        mRecomend.gameObject.SetActive(true);
        mCreate.gameObject.SetActive(false);
        GameNetBase.getNet<GodTrialNet>().GetRecomendTeamInfo(GodTrialModel.inst.TeamCurFBId, () =>
        {
            LoadRecomendTeamInfo();
        });


    }

    /// <summary>
    /// An empty mSuggestTeam shows only the None node. Otherwise exactly 4 children of mTeams are
    /// filled: the first mSuggestTeam.Count get real teams and the rest become placeholders named
    /// "0". For example, 2 suggestions fill slots 0 and 1 with teams and turn slots 2 and 3 into
    /// placeholders. mTeams must therefore have at least 4 children.
    /// </summary>
    private void LoadRecomendTeamInfo()
    {
        if (GodTrialModel.inst.mSuggestTeam.Count == 0)
        {
            mTeams.gameObject.SetActive(false);
            mNone.gameObject.SetActive(true);
        }
        else
        {
            mTeams.gameObject.SetActive(true);
            mNone.gameObject.SetActive(false);
            for (int i = 0; i < 4; i++)
            {
                if (i < GodTrialModel.inst.mSuggestTeam.Count)
                {
                    FBTeamInfo teamInfo = GodTrialModel.inst.mSuggestTeam[i];
                    // Members are sorted so the three avatars keep a stable order between
                    // refreshes.
                    teamInfo.mMembers.Sort();
                    Transform teamItem = mTeams.GetChild(i);

                    teamItem.gameObject.SetActive(true);
                    // The slot is renamed to the team id because OnClickSuggestTeamItem reads the
                    // id from the clicked BG button's parent name.
                    teamItem.name = teamInfo.mTeamId;
                    find<FUILabel>(teamItem, "BG/Title").text = Lang.get("god_trial_team_info", teamInfo.mCaptainName);
                    Transform userIcon = teamItem.Find("BG/TouXiang");
                    // Each team shows 3 avatar holders; the BG click handler is attached only
                    // while an empty holder is drawn, so a team with 3 members gets no handler on
                    // this pass.
                    for (int j = 0; j < 3; j++)
                    {
                        // Holders are cleared before a new avatar is cloned, so repeated refreshes
                        // do not stack avatars in one holder.
                        Utils.clearChild(userIcon.GetChild(j));
                        CommonUserHead h = GetWidgets<CommonUserHead>(mUserHead, userIcon.GetChild(j));
                        if (j < teamInfo.mMembers.Count)
                        {
                            h.ShowUserHead(new UserInfo(false)
                            {
                                C_icon = GameUtils.GetUserIcon(teamInfo.mMembers[j].mIcon)
                            });
                        }
                        else
                        {
                            h.ShowUserHead(new UserInfo(true) { C_icon = null });
                            //没满 点击添加
                            find<FUIButton>(teamItem, "BG").OnClickCallback = OnClickSuggestTeamItem;
                        }
                    }
                }
                else
                {
                    //空位
                    Transform teamItem = mTeams.GetChild(i);
                    teamItem.gameObject.SetActive(true);
                    // "0" marks a placeholder; OnClickSuggestTeamItem offers to create a team when
                    // it sees this name.
                    teamItem.name = "0";
                    find<FUILabel>(teamItem, "BG/Title").text = Lang.get("god_trial_not_find_team");
                    Transform userIcon = teamItem.Find("BG/TouXiang");
                    for (int j = 0; j < 3; j++)
                    {
                        Utils.clearChild(userIcon.GetChild(j));
                        CommonUserHead h = GetWidgets<CommonUserHead>(mUserHead, userIcon.GetChild(j));
                        h.ShowUserHead(new UserInfo(true));
                        //没有满
                        find<FUIButton>(teamItem, "BG").OnClickCallback = OnClickSuggestTeamItem;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The team id comes from the slot name set in LoadRecomendTeamInfo. A placeholder asks for
    /// confirmation and then creates a team locally, the same way OnCreateTeamBtnClick does. A real
    /// team is fetched by id first, and the join goes ahead only if the fresh data still shows
    /// fewer than 3 members; otherwise the team is dropped and the list reloads.
    /// </summary>
    private void OnClickSuggestTeamItem(GameObject arg0)
    {
        string teamId = arg0.transform.parent.name;
        if (teamId.Equals("0"))
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                btns = Lang.get("cancelOrSureSpace"),
                content = Lang.get("god_trial_not_find_team_create"),
                callback = (type, args) =>
                {
                    if (type == 1)
                    {
                        GodTrialModel.inst.CreateTeam(GodTrialModel.inst.TeamCurFBId);
                        OnRefreshTeamDetail();
                    }
                }
            });
        }
        else
        {
            GameNetBase.getNet<GodTrialNet>().GetTeamInfo(GodTrialModel.inst.TeamCurFBId, teamId, () =>
            {
                if (GodTrialModel.inst.mCurFbData.mTeam.mMembers.Count < 3)
                {
                    GodTrialModel.inst.JoinTeam(GodTrialModel.inst.TeamCurFBId);
                    OnRefreshTeamDetail();
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_team_enough"));
                    GodTrialModel.inst.mCurFbData.mTeam = new FBTeamInfo();
                    InitRecomendTeam();
                }
            });
        }

    }

    /// <summary>
    /// Fills the 3 member slots of the team grid and renames them "1" to "3", so OnClickTeamItemBtn
    /// can read a 1-based position from the slot name. Each slot's TouXiang holds the avatar at
    /// child 0 and two hero holders at children 1 and 2, and all three are cleared on every pass.
    /// The unit button label and the hero chooser then follow the state.
    /// </summary>
    public void InitReadyTeam()
    {
        mRecomend.gameObject.SetActive(false);
        mCreate.gameObject.SetActive(true);
        GodTrialModel.inst.mCurFbData.mTeam.mMembers.Sort();
        // Member data for the slots comes from mFBDatas keyed by the current FB id, while the
        // completion flag and the invite check below read mCurFbData.mTeam.
        FBTeamInfo realTeamInfo = GodTrialModel.inst.mFBDatas[GodTrialModel.inst.TeamCurFBId].mTeam;
        mTeamName.text = Lang.get("god_trial_team_info", realTeamInfo.mCaptainName);
        for (int i = 0; i < 3; i++)
        {
            Transform teamItem = mTeamGrid.transform.GetChild(i);
            teamItem.gameObject.name = "" + (i + 1);
            Transform waitTip = teamItem.Find("BG/WaitIn");
            FUIButton btn = find<FUIButton>(teamItem, "BG/Btn");
            FUILabel btnTitle = find<FUILabel>(teamItem, "BG/Btn/Label");
            FUILabel status = find<FUILabel>(teamItem, "BG/Title");
            FUILabel userName = find<FUILabel>(teamItem, "BG/name");

            Transform userIcon = teamItem.Find("BG/TouXiang");
            for (int j = 0; j < 3; j++)
            {
                Utils.clearChild(userIcon.GetChild(j));
            }

            if (realTeamInfo.mMembers.Count > i)
            {
                // Every filled slot gets the handler, but the button stays visible only in the
                // local user's own slot while in ReadyFight, where it serves as a quit button.
                btn.OnClickCallback = OnClickTeamItemBtn;

                //退出按钮
                if (realTeamInfo.mMembers[i].mID == UserInfoModel.inst.Uid)
                {
                    btnTitle.text = Lang.get("god_trial_quit_team");

                    if (GodTrialModel.inst.mTeamDetailState == TeamDetailState.CreateTeam ||
                       GodTrialModel.inst.mTeamDetailState == TeamDetailState.JoinTeam)
                    {
                        //自己的创建或者加入时，不显示按钮
                        btn.gameObject.SetActive(false);
                    }
                    else
                    {
                        //自己的开打前，允许退出
                        btn.gameObject.SetActive(true);
                    }

                }
                else
                {
                    //非自己，没有按钮
                    btn.gameObject.SetActive(false);
                }

                status.gameObject.SetActive(true);
                // mIsComplete picks the white "complete" label; anything else shows the red label.
                if (GodTrialModel.inst.mCurFbData.mTeam.mMembers[i].mIsComplete)
                {
                    status.text = Lang.get("guardAthena_have_complete");
                    status.color = DefColor.WHITE; ;
                    status.effectColor = DefColor.FUILABEL_BORDER_NORMAL_WHITE;
                }
                else
                {
                    status.text = Lang.get("GuildFight_notGet");
                    status.color = DefColor.FUILABEL_NORMAL_RED;
                    status.effectColor = DefColor.FUILABEL_BORDER_NORMAL_RED;
                }

                CommonUserHead h = GetWidgets<CommonUserHead>(mUserHead, userIcon.GetChild(0));
                h.ShowUserHead(new UserInfo(realTeamInfo.mMembers[i].mIcon)
                {
                    C_icon = GameUtils.GetUserIcon(realTeamInfo.mMembers[i].mIcon),
                    C_lv = realTeamInfo.mMembers[i].mLevel
                });

                userName.text = realTeamInfo.mMembers[i].mName;
                userName.gameObject.SetActive(true);

                bool isMe = UserInfoModel.inst.Uid.Equals(realTeamInfo.mMembers[i].mID);
                // Two hero places per member. A filled place's item is renamed to the role Sid,
                // and GetUserTwoHeroSid and OnClickUserHero read that name back.
                for (int j = 0; j < 2; j++)
                {
                    if (j < realTeamInfo.mMembers[i].mHeros.Count)
                    {
                        string sid = realTeamInfo.mMembers[i].mHeros[j].mID;
                        RoleConfig roleCfg = GameConfig.get<RoleConfig>(sid);
                        CommonHeroItem hero = GetWidgets<CommonHeroItem>(mHeroItem, userIcon.GetChild(j + 1));
                        HeroItemInfo tmp = new HeroItemInfo();
                        tmp.RoleCfg = roleCfg;
                        tmp.Stage = realTeamInfo.mMembers[i].mHeros[j].mRank;
                        tmp.Star = realTeamInfo.mMembers[i].mHeros[j].mStar;
                        tmp.Lv = realTeamInfo.mMembers[i].mHeros[j].mLevel;
                        tmp.ShowStage = true;
                        tmp.ShowStar = true;
                        tmp.ShowLv = true;
                        tmp.IsPos = true;
                        // Only the local user's own heroes can be clicked, which lets
                        // OnClickUserHero take them back out.
                        tmp.IsClick = realTeamInfo.mMembers[i].mID == UserInfoModel.inst.Uid;
                        tmp.ClickCall = OnClickUserHero;
                        tmp.SkinSid = realTeamInfo.mMembers[i].mHeros[j].SkinSid;
                        tmp.HeroSid = realTeamInfo.mMembers[i].mHeros[j].HeroSid;
                        hero.OnRefresh(tmp);
                        hero.name = roleCfg.Sid;
                    }
                    else
                    {
                        //空位
                        CommonHeroItem hero = GetWidgets<CommonHeroItem>(mHeroItem, userIcon.GetChild(j + 1));
                        hero.OnRefresh(new HeroItemInfo(true) { IsShowWaitAdd = true, ShowStage = false, ShowLv = false, ShowStar = false, IsClick = false, IsPos = false });
                        // "WAIT_ADD" marks an empty hero place; OnClickUnitBtn refuses to go on
                        // while either of the user's places still has this name.
                        hero.name = ("WAIT_ADD");
                    }
                }
                waitTip.gameObject.SetActive(false);
            }
            else
            {
                // A slot without a member shows only the waiting tip.
                waitTip.gameObject.SetActive(true);
                btn.gameObject.SetActive(false);
                status.gameObject.SetActive(false);
                userName.gameObject.SetActive(false);
            }
        }

        WorldInviteBtn.gameObject.SetActive(false);
        ArmyInviteBtn.gameObject.SetActive(false);
        mUnitBtn.gameObject.SetActive(true);
        switch (GodTrialModel.inst.mTeamDetailState)
        {
            case TeamDetailState.JoinTeam:
                find<FUILabel>(mUnitBtn.transform, "Label").text = Lang.get("god_trial_unit_btn_join_team");
                // In JoinTeam and CreateTeam the hero chooser reopens on every redraw, so it
                // reloads after each pick or removal.
                OpenChooseHero();
                break;
            case TeamDetailState.CreateTeam:
                find<FUILabel>(mUnitBtn.transform, "Label").text = Lang.get("god_trial_unit_btn_create_team");
                OpenChooseHero();
                break;
            case TeamDetailState.ReadyFight:
                find<FUILabel>(mUnitBtn.transform, "Label").text = Lang.get("god_trial_unit_btn_fight");
                mChooseHero.gameObject.SetActive(false);
                // Members were sorted in OnRefreshTeamDetail, so only the user in the first sorted
                // slot sees the invite buttons.
                if (GodTrialModel.inst.mCurFbData.mTeam.mMembers[0].mID == UserInfoModel.inst.Uid)
                {
                    WorldInviteBtn.gameObject.SetActive(true);
                    ArmyInviteBtn.gameObject.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// The position is the 1-based slot name from InitReadyTeam, so position 2 reads mMembers[1].
    /// For the local user, quitting is refused if any member has mIsComplete set, and the confirm
    /// text changes when the user is the only member. For another member, a confirmed kick sends
    /// the 1-based position, fetches the team again and redraws.
    /// </summary>
    private void OnClickTeamItemBtn(GameObject arg0)
    {
        int position = arg0.transform.parent.parent.name.ToInt();
        if (GodTrialModel.inst.mCurFbData.mTeam.mMembers[position - 1].mID == UserInfoModel.inst.Uid)
        {
            foreach (var mMember in GodTrialModel.inst.mCurFbData.mTeam.mMembers)
            {
                if (mMember.mIsComplete)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_quit_fail"));
                    return;
                }
            }

            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                btns = Lang.get("cancelOrSureSpace"),
                content = Lang.get(GodTrialModel.inst.mCurFbData.mTeam.mMembers.Count == 1 ? "god_trial_is_quick_team_one" : "god_trial_is_quick_team"),
                callback = (type, args) =>
                {
                    if (type == 1)
                    {
                        // Only after the server confirms the quit is the team dropped and the view
                        // sent back to the recommended list.
                        GameNetBase.getNet<GodTrialNet>().QuitTeam(GodTrialModel.inst.TeamCurFBId, () =>
                        {
                            GodTrialModel.inst.mCurFbData.mTeam = new FBTeamInfo();
                            ShowRecomendTeamInfo();
                        });

                    }
                }
            });
        }
        else
        {

            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                btns = Lang.get("cancelOrSureSpace"),
                content = Lang.get("god_trial_is_kick_people"),
                callback = (type, args) =>
                {
                    if (type == 1)
                    {
                        GameNetBase.getNet<GodTrialNet>().KickPeople(GodTrialModel.inst.TeamCurFBId, position, () =>
                        {
                            GameNetBase.getNet<GodTrialNet>().GetTeamInfo(GodTrialModel.inst.TeamCurFBId, GodTrialModel.inst.mCurFbData.mTeam.mTeamId, () =>
                            {
                                OnRefreshTeamDetail();
                            });
                        });
                    }
                }
            });
        }

    }

    /// <summary>
    /// Registers the three scroll events, clears the old items, moves the scroll view back to
    /// (-255, 0, 0) and reloads one item per entry in mRoleDatas, so the list always reflects the
    /// current pool of choosable heroes.
    /// </summary>
    private void OpenChooseHero()
    {
        mChooseHero.gameObject.SetActive(true);

        mFuiScrollView.AddEvent(eFUIScrollViewEvent.Init, OnInitFuiScrollView);
        mFuiScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateFuiScrollView);
        mFuiScrollView.AddEvent(eFUIScrollViewEvent.InitComplete, OnInitItemComplete);
        mFuiScrollView.cleanAll();
        mFuiScrollView.transform.localPosition = new Vector3(-255, 0, 0);
        mFuiScrollView.reLoad(GodTrialModel.inst.mRoleDatas.Count);
    }

    /// <summary>
    /// Hides the chooser and unregisters the same three handlers that OpenChooseHero added.
    /// </summary>
    private void CloseChooseHero()
    {
        mChooseHero.gameObject.SetActive(false);

        mFuiScrollView.RemoveEvent(eFUIScrollViewEvent.Init, OnInitFuiScrollView);
        mFuiScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateFuiScrollView);
        mFuiScrollView.RemoveEvent(eFUIScrollViewEvent.InitComplete, OnInitItemComplete);
    }

    /// <summary>
    /// Finds the local user's member index and reads the names of the items under that grid slot's
    /// Hero1 and Hero2 holders. Names are role Sids or "WAIT_ADD". Returns null if the user is not
    /// a member or either holder is empty.
    /// </summary>
    private string[] GetUserTwoHeroSid()
    {
        string[] sid = new string[2];
        for (int i = 0; i < GodTrialModel.inst.mCurFbData.mTeam.mMembers.Count; i++)
        {
            if (GodTrialModel.inst.mCurFbData.mTeam.mMembers[i].mID == UserInfoModel.inst.Uid)
            {
                Transform a = mTeamGrid.GetChild(i).Find("BG/TouXiang/Hero1");
                Transform b = mTeamGrid.GetChild(i).Find("BG/TouXiang/Hero2");
                if (a.childCount != 0 && b.childCount != 0)
                {
                    sid[0] = a.GetChild(0).name;
                    sid[1] = b.GetChild(0).name;
                    return sid;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Works only while creating or joining. Two levels up from the clicked object is the hero
    /// item, named with the role Sid by InitReadyTeam. The hero is removed from the team, its
    /// RoleData goes back into mRoleDatas, the pool is sorted again and the team panel redraws,
    /// which reopens the chooser with the hero listed.
    /// </summary>
    private void OnClickUserHero(GameObject arg0)
    {
        switch (GodTrialModel.inst.mTeamDetailState)
        {
            case TeamDetailState.CreateTeam:
            case TeamDetailState.JoinTeam:
                Transform heroTrans = arg0.transform.parent.parent;
                string tmpSid = heroTrans.name;
                RoleData roleDate = BagModel.inst.RoleDataSidDic[tmpSid];
                GodTrialModel.inst.DelHeroBySid(tmpSid);
                GodTrialModel.inst.mRoleDatas.Add(roleDate);
                //sort 排序
                GodTrialModel.inst.GetSortRoleData();
                InitReadyTeam();
                break;
        }
    }

    /// <summary>
    /// Called by the FUIScrollView for each new entry, with args[0] as the index into mRoleDatas.
    /// The item is cloned under the scroll view, its content shifted down 16, and a
    /// UIDragScrollView added to the icon so dragging on the icon scrolls the list. Storing the
    /// object in nodeList[i] lets later UpdateItem events reuse it.
    /// </summary>
    private void OnInitFuiScrollView(params object[] args)
    {
        int i = (int)args[0];
        //修改panel
        CommonHeroItem item = GetWidgets<CommonHeroItem>(mHeroItem, mFuiScrollView.transform);
        //修改位置
        item.transform.Find("Content").localPosition = new Vector3(0, -16, 0);
        item.transform.Find("Content/Icon").gameObject.AddComponent<UIDragScrollView>();

        //处理数据
        RoleData data = GodTrialModel.inst.mRoleDatas[i];
        RoleConfig roleCfg = (RoleConfig)Config.getConfig<RoleConfig>()[data.Sid];
        item.OnRefresh(new HeroItemInfo()
        {
            RoleCfg = roleCfg,
            Stage = data.Stage,
            Star = data.Star,
            Lv = data.DisplayLv,
            IsClick = true,
            ShowStage = true,
            ShowStar = true,
            ShowLv = true,
            IsPos = true,
            ClickCall = (obj) => { OnClickHeroItem(obj); },
            SkinSid = RoleSkinModel.inst.GetMySkinSidBy(data.Sid)
        });
        mFuiScrollView.nodeList[i] = item.gameObject;
    }

    /// <summary>
    /// Reuses an existing item for a new index: args[0] is the index into mRoleDatas and args[1]
    /// the item's GameObject. The display fields are rebuilt from the current RoleData.
    /// </summary>
    private void OnUpdateFuiScrollView(params object[] args)
    {
        int index = (int)args[0];
        GameObject item_obj = (GameObject)args[1];
        CommonHeroItem item = item_obj.GetComponent<CommonHeroItem>();

        RoleData data = GodTrialModel.inst.mRoleDatas[index];
        RoleConfig roleCfg = GameConfig.get<RoleConfig>(data.Sid);
        item.OnRefresh(new HeroItemInfo()
        {
            RoleCfg = roleCfg,
            Stage = data.Stage,
            Star = data.Star,
            Lv = data.DisplayLv,
            ShowStage = true,
            ShowStar = true,
            ShowLv = true,
            IsClick = true,
            IsPos = true,
            SkinSid = RoleSkinModel.inst.GetMySkinSidBy(data.Sid)
        });
    }

    /// <summary>
    /// Runs once the list has created its items, so the NGUI scroll view can recompute its bounds
    /// and snap back to the start.
    /// </summary>
    private void OnInitItemComplete(params object[] args)
    {
        mUiScrollView.ResetPosition();
    }

    /// <summary>
    /// The clicked item's grandparent name is read as a 1-based index, so the name "3" selects
    /// mRoleDatas[2]. Every hero already in the team is gathered first, and then only the local
    /// user's member is changed.
    /// </summary>
    private void OnClickHeroItem(GameObject arg0)
    {
        Transform trans = arg0.transform.parent.parent;
        int index = trans.name.ToInt() - 1;
        RoleData data = GodTrialModel.inst.mRoleDatas[index];

        List<FBHeroInfo> mUserInMyHero = new List<FBHeroInfo>();
        for (int i = 0; i < GodTrialModel.inst.mCurFbData.mTeam.mMembers.Count; i++)
        {
            for (int j = 0; j < GodTrialModel.inst.mCurFbData.mTeam.mMembers[i].mHeros.Count; j++)
            {
                mUserInMyHero.Add(GodTrialModel.inst.mCurFbData.mTeam.mMembers[i].mHeros[j]);
            }
        }

        for (int i = 0; i < GodTrialModel.inst.mCurFbData.mTeam.mMembers.Count; i++)
        {
            if (GodTrialModel.inst.mCurFbData.mTeam.mMembers[i].mID == UserInfoModel.inst.Uid)
            {
                // Each member holds at most 2 heroes; a third pick shows the "enough" tip.
                if (GodTrialModel.inst.mCurFbData.mTeam.mMembers[i].mHeros.Count < 2)
                {
                    FBHeroInfo temp = new FBHeroInfo
                    {
                        mID = data.Sid,
                        mLevel = data.DisplayLv,
                        mRank = data.Stage,
                        mStar = data.Star,
                        HeroSid = data.Sid,
                        SkinSid = RoleSkinModel.inst.GetMySkinSidBy(data.Sid),
                    };
                    // With one hero already chosen, a second hero whose config has the same
                    // types[3] value as the first is refused.
                    if (GodTrialModel.inst.mCurFbData.mTeam.mMembers[i].mHeros.Count == 1)
                    {
                        RoleConfig firstHero = GameConfig.get<RoleConfig>(GodTrialModel.inst.mCurFbData.mTeam.mMembers[i].mHeros[0].mID.ToString());
                        RoleConfig choseHero = GameConfig.get<RoleConfig>(temp.mID.ToString());
                        if (firstHero.types[3] == choseHero.types[3])
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_can_not_same_hero"));
                            return;
                        }
                    }

                    // Heroes listed in InTeamHeros are refused, matched by comparing their string
                    // form with the chosen Sid.
                    for (int j = 0; j < GodTrialModel.inst.InTeamHeros.Count; j++)
                    {
                        if (GodTrialModel.inst.InTeamHeros[j].ToString().Equals(temp.mID))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_have_on_other_fb"));
                            return;
                        }
                    }

                    // A hero that any member of this team has already chosen is refused too.
                    foreach (FBHeroInfo fbHeroInfo in mUserInMyHero)
                    {
                        if (fbHeroInfo.mID == temp.mID)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_have_this_hero"));
                            return;
                        }
                    }

                    // The hero moves from the pool into the team. The chooser is closed, and
                    // InitReadyTeam reopens it in JoinTeam and CreateTeam, so the list reloads
                    // without the chosen entry.
                    GodTrialModel.inst.mCurFbData.mTeam.mMembers[i].mHeros.Add(temp);
                    GodTrialModel.inst.mRoleDatas.Remove(data);
                    CloseChooseHero();
                    InitReadyTeam();
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_hero_enough"));
                }
            }
        }
    }




    /// <summary>
    /// The user's two chosen heroes are checked before anything is sent. Then JoinTeam joins the
    /// current team id with them, CreateTeam creates a team on the server with them, and ReadyFight
    /// starts the fight. The chooser closes before a join or create request, and both redraw on
    /// reply.
    /// </summary>
    private void OnClickUnitBtn(GameObject arg0)
    {
        string[] mHeroSid = GetUserTwoHeroSid();
        if (mHeroSid == null || mHeroSid[0].Equals("WAIT_ADD") || mHeroSid[1].Equals("WAIT_ADD"))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_create_team_hint"));
            return;
        }

        switch (GodTrialModel.inst.mTeamDetailState)
        {
            case TeamDetailState.JoinTeam:
                CloseChooseHero();
                GameNetBase.getNet<GodTrialNet>().ReallyJoinTeam(GodTrialModel.inst.TeamCurFBId, GodTrialModel.inst.mCurFbData.mTeam.mTeamId, mHeroSid, () =>
                {
                    OnRefreshTeamDetail();
                });
                break;
            case TeamDetailState.CreateTeam:
                CloseChooseHero();
                GameNetBase.getNet<GodTrialNet>().CreateTeam(GodTrialModel.inst.TeamCurFBId, mHeroSid, () =>
                 {
                     OnRefreshTeamDetail();
                 });
                break;
            case TeamDetailState.ReadyFight:
                GodTrialFBConfig curCfg = (GodTrialFBConfig)GodTrialModel.inst.configs[GodTrialModel.inst.TeamCurFBId.ToString()];
                // On the fight reply the level config named by the FB's BattleSceID is passed,
                // together with the returned fight array, to the scene loading event.
                GameNetBase.getNet<GodTrialNet>().Fight(GodTrialModel.inst.TeamCurFBId, delegate (ErlArray fightArr)
                {
                    SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(curCfg.BattleSceID),fightArr);
                });
                break;
        }



    }

    /// <summary>
    /// Fills the Introduce panel for the current FB the way FBChooseWidget fills an FB row: title,
    /// background, remaining attempts and first-kill awards.
    /// </summary>
    private void InitFBIntroduce()
    {
        GodTrialFBConfig config = GameConfig.get<GodTrialFBConfig>(GodTrialModel.inst.TeamCurFBId.ToString());
        // Textures load asynchronously, so MakePixelPerfect runs in the load callback, once the
        // image size is known.
        mTitle.load(config.icon, () => { mTitle.MakePixelPerfect(); }, true);
        mItemBG.load(config.BG, () => { mItemBG.MakePixelPerfect(); }, true);

        FBChooseWidget.ShowRemainHint(mHint, GodTrialModel.inst.GetFBRemainCount(config.id));

        // Every OnRefreshTeamDetail call comes through here, so the old award items are removed
        // before one item is added for each configured award.
        Utils.clearChild(mAwardsTable.transform);
        for (int i = 0; i < config.awards.Length; i++)
        {
            CommonItem tempItem = GetWidgets<CommonItem>(mCommonItemPre, mAwardsTable.transform);
            ItemUtils.LoadAwardItem(tempItem, config.awards[i],
                new GeneralCommonInfo() { C_Scroll = true, C_IsClick = true, C_Size = 0.8f, C_ShowNum = false },
                OnAwardItemLoaded);
        }
    }

    /// <summary>
    /// Each award item that finishes loading flags the table, so it lays itself out again on its
    /// next update; with three awards, each load sets the flag once.
    /// </summary>
    private void OnAwardItemLoaded(GameObject go, CommonInfo info)
    {
        mAwardsTable.repositionNow = true;
    }

}
