/*
 * Shows the second-stage enrollment screen together with the last champion team. Start takes a
 * screen-sized temporary RenderTexture and assigns it to both the champion camera and a UI
 * texture, so the camera's view of the models appears in the panel; OnDestroy releases it. The
 * time label shows EndTime plus the configured EnrollInterval. SetData loads a fixed background.
 * One frame later, if the handle is non-null, it finishes the handle and then fills the champion
 * section from the first entry of ChampionShowTeams.
 */
using UnityEngine;

public class TeamServerWarTwoEnrollView : BaseViewWidgets
{
    public FUIButton RankButtonSprite;
    public FUILabel UI_Time;
    public FUILabel UI_PlayModeName;
    public FUIButton UI_PlayModeBtn;
    public FUIButton UI_Enroll;
    public Transform UI_LastChampionModels;
    public Transform UI_LastChampionUI;
    public FUILabel UI_LastChampionLabel;
    public Camera UI_LastChampionCamera;
    public FUITexture UI_LastChampionTex;
    public FUIButton UI_ChampionTeam;
    public FUIButton UI_Shop;
    public FUIButton UI_Award;
    private FUITexture UI_Bg;
    /// <summary>
    /// Owned by this view from Start to OnDestroy, and shared by the camera output and the UI
    /// texture.
    /// </summary>
    private RenderTexture RenderTex;
    private AsyncCombiner.AsyncHandle mHandle = null;

    protected override void Awake()
    {
        base.Awake();
        RankButtonSprite = this.find<FUIButton>("Content/RankButtonSprite");
        UI_Enroll = this.find<FUIButton>("Content/Enroll");
        UI_Time = this.find<FUILabel>("Content/Time");
        UI_PlayModeName = this.find<FUILabel>("Content/PlayMode/Name");
        UI_PlayModeBtn = this.find<FUIButton>("Content/PlayMode/bg");
        UI_LastChampionModels = this.find<Transform>("Content/LastChampion/Roles/Models");
        UI_LastChampionUI = this.find<Transform>("Content/LastChampion/Roles/UI");
        UI_LastChampionLabel = this.find<FUILabel>("Content/LastChampion/TeamName");
        UI_LastChampionCamera = this.find<Camera>("Content/LastChampion/Roles/Camera");
        UI_LastChampionTex = this.find<FUITexture>("Content/LastChampion/Texture");
        UI_ChampionTeam = this.find<FUIButton>("Content/ChampionTeam");
        this.ToWidgets<EnrollServerListView>("Content/ServerInfo");
        UI_Shop = this.find<FUIButton>("Bottom/Shop");
        UI_Award = this.find<FUIButton>("Bottom/Award");
        UI_Bg = this.find<FUITexture>("bg");
    }

    protected override void Start()
    {
        base.Start();
        // A temporary texture must go back through ReleaseTemporary, which OnDestroy does. The
        // third argument is the depth buffer bit count.
        RenderTex = RenderTexture.GetTemporary(Screen.width, Screen.height, 8, RenderTextureFormat.ARGB32);
        UI_LastChampionTex.mainTexture = RenderTex;
        UI_LastChampionCamera.targetTexture = RenderTex;
        UI_ChampionTeam.OnClickCallback = onClickChampionTeam;
        UI_Enroll.OnClickCallback = onClickEnroll;
        UI_Shop.OnClickCallback = onClickShop;
        UI_Award.OnClickCallback = onClickAward;
        UI_PlayModeName.text = GameConfig.get<TeamServerWarPlayModeCfg>(TeamServerWarModel.Inst.PlayMode).name;
        UI_PlayModeBtn.OnClickCallback = onClickPlayMode;
        RankButtonSprite.OnClickCallback = OnClickRank;
        // The displayed time is EndTime plus the EnrollInterval config value. For example, an
        // EndTime of T and an interval of N show the date of T+N, down to the hour.
        var EndTime = STime.ConvertLongDateTime(TeamServerWarModel.Inst.EndTime + GameConfig.get<TeamServerWarCfg>("EnrollInterval").valueInt);
        UI_Time.text = Lang.get("EnrollOpen") + Lang.get("yearMonthDayHour", EndTime.Year, EndTime.Month, EndTime.Day, EndTime.Hour);
    }

    protected override void OnDestroy()
    {
        // Releases the texture before base teardown.
        RenderTexture.ReleaseTemporary(RenderTex);
        base.OnDestroy();
    }
    public void SetData(AsyncCombiner.AsyncHandle handle)
    {
        mHandle = handle;
        UI_Bg.load("BgTexture/honourWarBg1", () =>
        {
            StartCoroutine(DelayNextFrameRun(() =>
            {
                if (mHandle != null)
                {
                    mHandle.Finish();
                    // The champion section is filled only after the handle is finished, and is
                    // skipped entirely when no handle was given.
                    initLastChampion();
                }
            }));
        }, true);
    }
    //排行榜
    private void OnClickRank(GameObject go)
    {
        var _view = GetWidgets<TeamServerWarHistoryRankView>(ViewInfo.TransfDic["TeamServerWarHistoryRankView"], transform);
    }

    private void onClickEnroll(GameObject go)
    {
        // Opens the role picker with no save handler attached here.
        var _v = GetWidgets<EnrollChooseRolesView>(RootView.ViewInfo.DicGet("SelectRolesView"), transform);
    }

    private void onClickChampionTeam(GameObject go)
    {
        GetWidgets<TeamServerWarFinalTeamView>("TeamServerWarView/FinalFight/TeamServerWarFinalTeamView", view =>
        {
            // Always shows the first team in ChampionShowTeams.
            view.SetData(TeamServerWarModel.Inst.ChampionShowTeams[0]);
        }, transform);
    }

    private void onClickShop(GameObject go)
    {
        GameNetBase.getNet<TeamServerWarNet>().GetStoreInfo(() =>
        {
            GlobalEvent.dispatch(eEventName.CountdownStoreShow, CdStoreType.TeamServerWar);
        });
    }

    private void onClickAward(GameObject go)
    {
        GetWidgets<TeamServerWarGroupAwardView>("TeamServerWarView/GroupFight/TeamServerWarGroupAwardView", null, transform);
    }

    private void onClickPlayMode(GameObject go)
    {
        GetWidgets<CommonRuleWidget>("GalaxyRTPVPView/RtPvpPlayRuleWidget", help =>
        {
            var data = GameConfig.get<TeamServerWarPlayModeCfg>(TeamServerWarModel.Inst.PlayMode);
            help.SetData(data.name, data.desc);
        }, transform);
    }

	private void initLastChampion()
    {
        var data = TeamServerWarModel.Inst.ChampionShowTeams;
        UI_LastChampionLabel.text = data[0].TeamName;
        // Player i uses child i of both the Models and UI nodes, so each node needs at least as
        // many children as the team has players.
        for (var i = 0; i < data[0].TeamPlayer.Count; i++)
        {
            var cell = UI_LastChampionUI.GetChild(i);
            // The last argument is true only for the player whose Uid equals the local user's Uid.
            GameUtils.SetSkinRoleModel(data[0].TeamPlayer[i].Icon, UI_LastChampionModels.GetChild(i), UserInfoModel.inst.Uid.Equals(data[0].TeamPlayer[i].Uid));
            this.find<FUILabel>(cell, "Nickname").text = data[0].TeamPlayer[i].Name;
            // Every cell shows the team's server name, not a per-player value.
            this.find<FUILabel>(cell, "Servername").text = data[0].ServerName;
        }
    }
}
