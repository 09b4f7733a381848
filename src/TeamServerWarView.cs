/*
 * Hosts the cross-server team war window: it picks one child view according to the model's phase
 * and whether the player has a team or enrollment, and puts it under a single root. The panel
 * stays invisible until every child view created through mCombiner signals completion; then
 * AsynFinish finishes the view and shows it. A global phase-change event and RefreshView both
 * re-fetch data from TeamServerWarNet before rebuilding the child with InitView. mIsMyTeam records
 * which help rules the help button opens.
 */
using UnityEngine;
/// <summary>
/// Description://跨服军团
/// </summary>
public class TeamServerWarView : BaseView
{
    public FUIButton UI_Close;
    public FUIButton UI_Help;
    public Transform UI_ChildViewRoot;
    public Transform UI_UserInfoTitle;
    public GameObject UI_TitleLabel;
    /// <summary>
    /// Collects one async handle from each child's SetData; its completion call is AsynFinish.
    /// </summary>
    private AsyncCombiner mCombiner;
    /// <summary>
    /// When true, help opens the group-fight rules; when false, the general help rules.
    /// </summary>
    private bool mIsMyTeam;
    protected override void Awake()
    {
        base.Awake();
        UI_Close = find<FUIButton>("CommonContent/Top/Close");
        UI_Help = find<FUIButton>("CommonContent/Top/Help");
        UI_ChildViewRoot = find<Transform>("Content/ChildViewRoot");
        UI_UserInfoTitle = find<Transform>("CommonContent/Top/Title/UserInfoRoot");
        UI_TitleLabel = find("CommonContent/Top/Title/lab");
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TeamServerWarStateChange, OnStateChange);
        // The view finishes manually, from AsynFinish, rather than automatically.
        SetManuallyFinish();
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        // Hidden until AsynFinish sets AlphaVisible back to true.
        if (panel) panel.AlphaVisible = false;
    }

    protected override void Start()
    {
        base.Start();
        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(AsynFinish);
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() => { });
        }

        UI_Close.OnClickCallback = go => CloseAndDispatchFullView();
        UI_Help.OnClickCallback = onClickHelp;
        CommonUserTittle cTittle = GetWidgets<CommonUserTittle>(ViewInfo.DicGet("UserTittle"), UI_UserInfoTitle);
        cTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.TeamServerWar);
        InitView();
    }

    private void onClickHelp(GameObject go)
    {
        if (mIsMyTeam)
        {
            CommonRuleWidget widget = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["HelpView"], transform);
            widget.SetData(Config.getConfig<TeamServerWarGroupFightCfg>());
        }
        else
        {
            CommonRuleWidget widget = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["HelpView"], transform);
            widget.SetData(Config.getConfig<TeamServerWarHelpCfg>());
        }
    }

    /// <summary>
    /// Phase changes are not applied directly: server info is fetched first, and the child view is
    /// rebuilt in the callback.
    /// </summary>
    private void OnStateChange(params object[] args)
    {
        GameNetBase.getNet<TeamServerWarNet>().getInfo(()=>
         {
             InitView();
         });
    }

    /// <summary>
    /// Removes every existing child under the root before creating the new widget, so only one
    /// child view is shown at a time. The SyncUiEvent is tried for completion right after creation.
    /// </summary>
    public T ShowView<T>(string str) where T : BaseViewWidgets
    {
        SyncUiEvent evevt = new SyncUiEvent();
        if (str.Equals("TeamLobby")) mIsMyTeam = false;
        GameUtils.TransfClearChilds(UI_ChildViewRoot);
        T t = GetWidgets<T>(ViewInfo.DicGet(str), UI_ChildViewRoot, evevt);
        evevt.TryFinish();
        return t;
    }

    /// <summary>
    /// Passing true hides the title label; false shows it.
    /// </summary>
    public void HideTitleLabel(bool v){
        UI_TitleLabel.SetActive(!v);
    }
    public void RefreshView()
    {
        GameNetBase.getNet<TeamServerWarNet>().getInfo(InitView);
    }

    /// <summary>
    /// The rebuild sets mIsMyTeam to true first, because only the lobby and sign-up branches clear
    /// it. A phase not listed in the switch leaves the current child in place.
    /// </summary>
    public void InitView()
    {
        BaseViewWidgets baeView = null;
        // Defaults to the group-fight help; the lobby and sign-up branches set it back to false.
        mIsMyTeam = true;
        switch (TeamServerWarModel.Inst.State)
        {
            case eTeamServerWarState.Enroll:
            case eTeamServerWarState.Rest:
                // Order matters: an existing team wins over enrollment data, and enrollment data
                // wins over the sign-up screens.
                if (TeamServerWarModel.Inst.MyTeam != null)
                {
                    baeView = ShowView<MyTeamView>("MyTeam");
                    ((MyTeamView)baeView).SetData(mCombiner.CreateAsyncHandle());
                }
                else if (TeamServerWarModel.Inst.IsEnroll)
                {
                    baeView = ShowView<TeamLobbyView>("TeamLobby");
                    mIsMyTeam = false;
                    ((TeamLobbyView)baeView).SetData(mCombiner.CreateAsyncHandle());
                }
                else
                {
                    mIsMyTeam = false;
                    // The first sign-up screen appears when there are no champion teams or when
                    // the phase's enum value is below Enroll; otherwise the second one appears.
                    if (TeamServerWarModel.Inst.ChampionShowTeams == null || TeamServerWarModel.Inst.State < eTeamServerWarState.Enroll)
                    {
                        baeView = ShowView<TeamServerWarFirstEnrollView>("FirstEnrollView");
                        ((TeamServerWarFirstEnrollView)baeView).SetData(mCombiner.CreateAsyncHandle());
                    }
                    else
                    {
                        baeView = ShowView<TeamServerWarTwoEnrollView>("TwoEnrollView");
                        ((TeamServerWarTwoEnrollView)baeView).SetData(mCombiner.CreateAsyncHandle());
                    }
                }
                break;
            case eTeamServerWarState.Partition:
            case eTeamServerWarState.GroupFight1:
            case eTeamServerWarState.GroupFight2:
            case eTeamServerWarState.GroupFight3:
            case eTeamServerWarState.GroupFight4:
                // In partition and group-fight phases, a team with fewer than 3 players, or no
                // team at all, closes the window instead of showing a view.
                if (TeamServerWarModel.Inst.MyTeam == null || TeamServerWarModel.Inst.MyTeam.TeamPlayer.Count < 3)
                {
                    CloseAndDispatchFullView();
                }
                else
                {

                    TeamServerWarGroupFightView groupView = ShowView<TeamServerWarGroupFightView>("TeamServerWarGroupFightView");

                    groupView.SetData(mCombiner.CreateAsyncHandle());
                }
                break;
            case eTeamServerWarState.FinalFight1:
            case eTeamServerWarState.FinalFight2:
            case eTeamServerWarState.FinalFight3:
            case eTeamServerWarState.FinalFight4:
            case eTeamServerWarState.FinalFight5:
                baeView = ShowView<TeamServerWarFinalFightView>("TeamServerWarFinalFightView");
                ((TeamServerWarFinalFightView)baeView).SetData(mCombiner.CreateAsyncHandle());
                break;
        }
    }

    /// <summary>
    /// Runs once the combiner completes: Finish is called first, then the panel is made visible.
    /// </summary>
    private void AsynFinish()
    {
        Log.warning("CombinerFinish");
        Finish();
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        panel.AlphaVisible = true;
    }
}
