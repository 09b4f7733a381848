/*
 * Shows a versus screen while a team battle scene loads, then hands control back through
 * callbacks. The caller passes a TeamFightLoadingInfo as the first show argument, and Start stores
 * it in TeamFightLoadingModel for other code to read. OnShow then fills either the standard layout
 * or the two-grid team-server-war layout and has BattleSceneManager enter the scene. The view's
 * own combiner waits for the background texture and both players' icons, then calls Finish and
 * ShowCompleteCall. The view closes when the scene manager raises EnterScene, or earlier when an
 * RTPVP give-up or a ThreeWorldPVP battle-over event arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BattleSystem;

/// <summary>
/// Carries everything the loading view needs for one fight, plus the callbacks it fires when
/// showing and loading are done.
/// </summary>
public class TeamFightLoadingInfo
{
    public Def.eLoadTeamFightType FightType;
    /// <summary>
    /// One-based index into each user's Teams array: the view reads Teams[Team - 1] and also uses
    /// the number as the team sprite name.
    /// </summary>
    public int Team;
    public TeamFightUser Owner;
    public TeamFightUser Enemy;
    public LevelConfig LevelDB;
    public ErlArray BattleData;
    /// <summary>
    /// Called once the background texture and the versus info for both sides have finished loading.
    /// </summary>
    public CallBack ShowCompleteCall;
    /// <summary>
    /// Called right after the view closes because the scene manager reported EnterScene.
    /// </summary>
    public CallBack LoadCompleteCall;
    /// <summary>
    /// When false, the view starts no scene load itself and only waits for the scene manager's
    /// EnterScene event.
    /// </summary>
    public bool IsLoadNewScene;
    public GameOverData OverData = null;
    public int FightNewRank;

    /// <summary>
    /// Clears only the per-fight results and callbacks, setting Team back to 1 (the first team) and
    /// FightNewRank to -1. FightType, the users, LevelDB, BattleData and IsLoadNewScene keep their
    /// values.
    /// </summary>
    public void Reset()
    {
        Team = 1;
        ShowCompleteCall = null;
        LoadCompleteCall = null;
        OverData = null;
        FightNewRank = -1;
    }
}

public class TeamFightLoadingController : BaseController
{
    /// <summary>
    /// Binds TeamFightLoadingView to its show and close events and attaches TeamFightLoadingModel
    /// as the module model.
    /// </summary>
    public TeamFightLoadingController()
        : base(typeof(TeamFightLoadingView), eEventName.TeamFightLoadingShow, eEventName.TeamFightLoadingClose)
    {
        SetModel<TeamFightLoadingModel>();
    }
}

public class TeamFightLoadingModel : BaseModel
{
    /// <summary>
    /// Resolves the model through the facade each time it is read, using the controller type as the
    /// key.
    /// </summary>
    static public TeamFightLoadingModel inst
    {
        get { return Facade.getModuleModel<TeamFightLoadingController, TeamFightLoadingModel>(); }
    }

    private TeamFightLoadingInfo _CurrentBattleInfo;
    public TeamFightLoadingInfo CurrentBattleInfo
    {
        get { return _CurrentBattleInfo; }
        set { _CurrentBattleInfo = value; }
    }

    private int _OldRank;
    /// <summary>
    /// Lazily reads the galaxy rank, treating any value of 0 or below as unset. Assigning 0
    /// therefore forces a fresh read on the next get.
    /// </summary>
    public int OldRank
    {
        get 
        {
            if (_OldRank <= 0)
            {
                _OldRank = Utils.StrToInt(GalaxyBattleModel.inst.GetGalaxyInfo().RankNum);
            }
            return _OldRank; 
        }
        set { _OldRank = value; }
    }

    private int _NowRank;
    /// <summary>
    /// Uses the same source and the same lazy rule as OldRank, so both return the same rank until
    /// one of them is assigned.
    /// </summary>
    public int NowRank
    {
        get 
        {
            if (_NowRank <= 0)
            {
                _NowRank = Utils.StrToInt(GalaxyBattleModel.inst.GetGalaxyInfo().RankNum);
            }
            return _NowRank; 
        }
        set { _NowRank = value; }
    }

}

public class TeamFightLoadingView : BaseView
{
    private Transform mContent;
    private Transform mLoadingInfo;
    private FUILabel mBorderTips;
    private FUITexture mBgTex;
    private UISprite mBattleTeam;
    private FUIProgress mProgress;

    private UIPanel mPanel;

    private FUITexture mOwenrIcon;
    private Transform mOwenrHead;
    private FUILabel mOwenrName;
    private UIGrid mOwenrTeam;
    private Transform mOwnerRTPVP;

    private FUITexture mEnemyIcon;
    private Transform mEnemyHead;
    private FUILabel mEnemyName;
    private UIGrid mEnemyTeam;
    private Transform mEnemyRTPVP;

    private GameObject mMswLoadingInfo;
    private FUITexture mTSWOwenrIcon;
    private Transform mTSWOwenrHead;
    private FUILabel mTSWOwenrServer;
    private FUILabel mTSWOwenrTeamName;
    private UIGrid mTSWOwenrTeam1;
    private UIGrid mTSWOwenrTeam2;
    private FUITexture mTSWEnemyIcon;
    private Transform mTSWEnemyHead;
    private FUILabel mTSWEnemyServer;
    private FUILabel mTSWEnemyTeamName;
    private UIGrid mTSWEnemyTeam1;
    private UIGrid mTSWEnemyTeam2;
    /// <summary>
    /// Head widget prefab from the view's transform dictionary, cloned into each head container by
    /// GetWidgets.
    /// </summary>
    private Transform mHeadPre;

    /// <summary>
    /// Templates cloned into team grids: mRole fills a slot with a role, and mNoRole makes a Galaxy
    /// placeholder slot.
    /// </summary>
    private GameObject mHideRole;
    private GameObject mRole;
    private GameObject mNoRole;
    private Transform mHead;
    private Transform mItem;

    /// <summary>
    /// Set in Start from the first show argument. Every later step reads it, so OnShow and the
    /// loaders depend on Start having stored it.
    /// </summary>
    private TeamFightLoadingInfo mInfo;

    /// <summary>
    /// Receives one handle for the background texture and one for the versus info. When both
    /// finish, its completion ends the manual show and fires ShowCompleteCall.
    /// </summary>
    private AsyncCombiner mCombiner;

    protected override void Awake()
    {
        base.Awake();
        mPanel = gameObject.GetComponent<UIPanel>();

        mContent = transform.Find("Content");
        mLoadingInfo = mContent.Find("LoadingInfo");
        mBorderTips = find<FUILabel>(mContent, "BgBorder/TipsLabel");
        mBgTex = find<FUITexture>(mContent, "Texture");
        mProgress = find<FUIProgress>(mContent, "FProgress");
        mBattleTeam = find<UISprite>(mContent, "BattleTeam/Team");
        mOwnerRTPVP = mLoadingInfo.Find("Owner/RTPVP");
		mOwenrIcon = find<FUITexture>(mLoadingInfo, "Owner/IconContainer/Icon");
        mOwenrHead = mLoadingInfo.Find("Owner/Head");
        mOwenrName = find<FUILabel>(mLoadingInfo, "Owner/Name");
        mOwenrTeam = find<UIGrid>(mLoadingInfo, "Owner/Grid");
        mEnemyRTPVP = mLoadingInfo.Find("Enemy/RTPVP");
		mEnemyIcon = find<FUITexture>(mLoadingInfo, "Enemy/IconContainer/Icon");
        mEnemyHead = mLoadingInfo.Find("Enemy/Head");
        mEnemyName = find<FUILabel>(mLoadingInfo, "Enemy/Name");
        mEnemyTeam = find<UIGrid>(mLoadingInfo, "Enemy/Grid");

        mMswLoadingInfo = mContent.Find("TeamServerLoadingInfo").gameObject;
        mTSWOwenrIcon = mContent.Find("TeamServerLoadingInfo/Owner/IconContainer/Icon").GetComponent<FUITexture>();
        mTSWOwenrHead = mContent.Find("TeamServerLoadingInfo/Owner/Head");
        mTSWOwenrServer = mContent.Find("TeamServerLoadingInfo/Owner/server").GetComponent<FUILabel>();
        mTSWOwenrTeamName = mContent.Find("TeamServerLoadingInfo/Owner/name").GetComponent<FUILabel>();
        mTSWOwenrTeam1 = mContent.Find("TeamServerLoadingInfo/Owner/Grid1").GetComponent<UIGrid>();
        mTSWOwenrTeam2 = mContent.Find("TeamServerLoadingInfo/Owner/Grid2").GetComponent<UIGrid>();
        mTSWEnemyIcon = mContent.Find("TeamServerLoadingInfo/Enemy/IconContainer/Icon").GetComponent<FUITexture>();
        mTSWEnemyHead = mContent.Find("TeamServerLoadingInfo/Enemy/Head");
        mTSWEnemyServer = mContent.Find("TeamServerLoadingInfo/Enemy/server").GetComponent<FUILabel>();
        mTSWEnemyTeamName = mContent.Find("TeamServerLoadingInfo/Enemy/name").GetComponent<FUILabel>();
        mTSWEnemyTeam1 = mContent.Find("TeamServerLoadingInfo/Enemy/Grid1").GetComponent<UIGrid>();
        mTSWEnemyTeam2 = mContent.Find("TeamServerLoadingInfo/Enemy/Grid2").GetComponent<UIGrid>();

        mHideRole = transform.Find("template/HideRole").gameObject;
        mRole = transform.Find("template/Role").gameObject;
        mNoRole = transform.Find("template/NoRole").gameObject;
        mHeadPre = ViewInfo.TransfDic["Head"];
        mItem = ViewInfo.TransfDic["Item"];

		// Show completion is left to the Finish call in the mCombiner callback. The panel stays
		// invisible here and is turned on in Start.
		SetManuallyFinish ();
        mPanel.AlphaVisible = false;
        mCombiner = new AsyncCombiner();
    }

    protected override void Start()
    {
        base.Start();

        // This is the base class's combiner, separate from mCombiner. When it exists, the panel
        // becomes visible only after it completes; otherwise it is shown at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                mPanel.AlphaVisible = true;
            });
        }
        else
        {
            mPanel.AlphaVisible = true;
        }

        // Without a show argument the method returns before mInfo is set and before any listener
        // is added.
        if (ShowArgs.Length == 0)
        {
            Log.error("params is not GalaxyLoadingInfo");
            return;
        }
        mInfo = (TeamFightLoadingInfo)ShowArgs[0];
        TeamFightLoadingModel.inst.CurrentBattleInfo = mInfo;

        // Finish runs before ShowCompleteCall, so the callback sees the show already marked
        // finished.
        mCombiner.AddCompletionCall(()=>
        {
            Finish();
            if (mInfo.ShowCompleteCall != null) mInfo.ShowCompleteCall();
        });
        // Drives the progress bar during loading; OnDestroy removes this listener.
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.InitSceneProgress, OnInitProgress);
		// Only the two matchmade modes listen for an early end, each on its own global event.
		if (mInfo.LevelDB.type == Def.eSceneType.GalaxyRTPVP) 
			AddEventListenerTarget(GlobalEvent.inst,eEventName.GalaxyRTPVPBattleOnGiveUp, OnGalaxyRTPVPBattleOnGiveUp);
		else if (mInfo.LevelDB.type == Def.eSceneType.ThreeWorldPVP) 
            AddEventListenerTarget(GlobalEvent.inst,eEventName.TwBattleOver, OnThreeWorldPVPOver);
    }

	private void OnGalaxyRTPVPBattleOnGiveUp(params object[] args)
	{
		// Locks the UI first, then removes the EnterScene listener so OnEnterScene (and with it
		// LoadCompleteCall) does not run after this close.
		LockUI(this + "-> OnGalaxyRTPVPBattleOnGiveUp");
		BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.EnterScene, OnEnterScene);
        Close();
	}
    private void OnThreeWorldPVPOver(params object[] args)
    {
        // Same sequence as the give-up handler, triggered by the ThreeWorldPVP battle-over event.
        LockUI(this + "-> OnThreeWorldPVPOver");
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.EnterScene, OnEnterScene);
        Close();
    }

    protected override void OnShow()
    {
        base.OnShow();

        // The texture load's completion finishes one mCombiner handle.
        mBgTex.load("BgTexture/tex_0", mCombiner.CreateAsyncHandle().Finish, true);
        mBattleTeam.spriteName = mInfo.Team.ToString();
        mBattleTeam.MakePixelPerfect();
        // Picks the border tip by scene type. Any scene type not listed keeps whatever text the
        // label already had.
        if (TeamFightLoadingModel.inst.CurrentBattleInfo.LevelDB.type == Def.eSceneType.Galaxy)
            mBorderTips.setText(Lang.get("GalaxyBattleView_tips8"));
		else if (TeamFightLoadingModel.inst.CurrentBattleInfo.LevelDB.type == Def.eSceneType.GalaxyRTPVP)
			mBorderTips.setText(Lang.get("galaxyRTPVP_match_tips"));
		else if (TeamFightLoadingModel.inst.CurrentBattleInfo.LevelDB.type == Def.eSceneType.HonourWar_Sifting)
			mBorderTips.setText(Lang.get("HonourWar_loadingViewTips1"));
        else if (TeamFightLoadingModel.inst.CurrentBattleInfo.LevelDB.type == Def.eSceneType.ThreeWorldPVP)
        {
            mBorderTips.setText(Lang.get("threeWorld__loadingTips"));
            // Hides the team-number indicator, since LoadTeam lists every team in this mode rather
            // than one.
            mBattleTeam.transform.parent.gameObject.SetActive(false);
        }
        else if (TeamFightLoadingModel.inst.CurrentBattleInfo.LevelDB.type == Def.eSceneType.SummitPVPNetMult)
            mBorderTips.setText(Lang.get("GalaxyBattleView_tips8_1"));
        else if (TeamFightLoadingModel.inst.CurrentBattleInfo.LevelDB.type == Def.eSceneType.SpaceTimeBattle2)
            mBorderTips.setText(string.Empty);
        else if (TeamFightLoadingModel.inst.CurrentBattleInfo.LevelDB.type == Def.eSceneType.TeamServerWarGroup
            || TeamFightLoadingModel.inst.CurrentBattleInfo.LevelDB.type == Def.eSceneType.TeamServerWarFinal)
            mBorderTips.setText(Lang.get("TeamServerWar_loadingTips"));
        // Team-server-war scenes use the two-grid layout; every other type uses the single-grid
        // layout. Either way the call takes a second handle from mCombiner.
        if (TeamFightLoadingModel.inst.CurrentBattleInfo.LevelDB.type == Def.eSceneType.TeamServerWarGroup
            || TeamFightLoadingModel.inst.CurrentBattleInfo.LevelDB.type == Def.eSceneType.TeamServerWarFinal)
            LoadTSWVsInfo(mInfo, mCombiner.CreateAsyncHandle());
        else
            LoadVsInfo(mInfo, mCombiner.CreateAsyncHandle());

        // The scene load starts while the textures are still loading, before the handles are
        // refreshed.
        EnterScene();

        // Called only after this pass has created every handle it needs from mCombiner.
        mCombiner.RefreshAsyncHandles();
    }

    private void LoadTSWVsInfo(TeamFightLoadingInfo info, AsyncCombiner.AsyncHandle handle)
    {
        // Switches from the standard layout to the team-server-war layout before filling it.
        mLoadingInfo.gameObject.SetActive(false);
        mMswLoadingInfo.SetActive(true);

        // The parent handle finishes only after both the owner's and the enemy's icon handles
        // finish.
        AsyncCombiner subCombiner = new AsyncCombiner();
        subCombiner.AddCompletionCall(() =>
        {
            handle.Finish();
        });

        LoadTSWOwnerRole(info, subCombiner.CreateAsyncHandle());
        LoadTSWEnemyRole(info, subCombiner.CreateAsyncHandle());

        subCombiner.RefreshAsyncHandles();
    }

    private void LoadTSWOwnerRole(TeamFightLoadingInfo info, AsyncCombiner.AsyncHandle handle)
    {
        TeamFightUser owenr = info.Owner;

        // The isSelf flag comes from comparing the owner's Uid with the local user's. Both
        // branches of the callback finish the handle, so the combiner still completes if the view
        // was destroyed before the texture arrived.
        GameUtils.SetSkinShowTex(owenr.Icon, UserInfoModel.inst.Uid.Equals(owenr.Uid), true, mTSWOwenrIcon,() =>
        {
            if (this == null)
            {
                handle.Finish();
                return;
            }
            handle.Finish();
        }, true);
        string headIconPath = RoleSkinModel.inst.GetSkinIconPathBy(owenr.Icon, UserInfoModel.inst.Uid.Equals(owenr.Uid));
		CommonUserHead commonUserHead = GetWidgets<CommonUserHead>(mHeadPre, mTSWOwenrHead);
		commonUserHead.ShowUserHead(new UserInfo(headIconPath) { C_lv = owenr.Lv }, null, null);
        mTSWOwenrServer.setText(owenr.Server);
        mTSWOwenrTeamName.setText(owenr.TeamName);

        // Team slots do not take part in the handle, so they do not delay completion.
        LoadTswTeam(owenr, mTSWOwenrTeam1, mTSWOwenrTeam2);
    }

    private void LoadTSWEnemyRole(TeamFightLoadingInfo info, AsyncCombiner.AsyncHandle handle)
    {
        TeamFightUser enemy = info.Enemy;
        
        // Mirrors the owner path: the handle finishes whether or not the view still exists when
        // the texture callback runs.
        GameUtils.SetSkinShowTex(enemy.Icon, UserInfoModel.inst.Uid.Equals(enemy.Uid), true,mTSWEnemyIcon, () => {
            if (this == null)
            {
                handle.Finish();
                return;
            }
            handle.Finish();
        }, true);
        string headIconPath = RoleSkinModel.inst.GetSkinIconPathBy(enemy.Icon, UserInfoModel.inst.Uid.Equals(enemy.Uid));
		CommonUserHead commonUserHead = GetWidgets<CommonUserHead>(mHeadPre, mTSWEnemyHead);
		commonUserHead.ShowUserHead(new UserInfo(headIconPath) { C_lv = enemy.Lv },null,null);
        mTSWEnemyServer.setText(enemy.Server);
        mTSWEnemyTeamName.setText(enemy.TeamName);
        LoadTswTeam(enemy, mTSWEnemyTeam1, mTSWEnemyTeam2);
    }

    /// <summary>
    /// Splits the chosen team across two grids in pairs: even indexes go to teamGrid1 and odd ones
    /// to teamGrid2. For example, 6 roles put 0, 2, 4 in the first grid and 1, 3, 5 in the second.
    /// With an odd count, the last role goes to teamGrid1 alone.
    /// </summary>
    private void LoadTswTeam(TeamFightUser oppRole, UIGrid teamGrid1, UIGrid teamGrid2)
    {
        // Team is one-based: the default Team of 1 picks Teams[0].
        List<TeamFightRole> team = oppRole.Teams[mInfo.Team - 1];
        for (int i = 0; i < team.Count; i++)
        {
            GameObject grid = NGUITools.AddChild(teamGrid1.gameObject, mRole);
            LoadRole(grid.transform, team[i]);

            if (i + 1 < team.Count)
            {
                grid = NGUITools.AddChild(teamGrid2.gameObject, mRole);
                LoadRole(grid.transform, team[i + 1]);
            }
            // Together with the loop's own increment, this steps i by 2. For 5 roles, passes run
            // at i = 0, 2 and 4, and the last pass adds only role 4 because 5 is not less than 5.
            i++;
        }

        teamGrid1.Reposition();
        teamGrid2.Reposition();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the progress listener added in Start. The EnterScene listener is removed only by
        // the give-up and battle-over handlers.
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.InitSceneProgress, OnInitProgress);
    }

    private void OnInitProgress(object[] args)
    {
        // args[1] holds the current value and args[2] the maximum; args[0] is not read.
        float curValue = Utils.ObjToFloat(args[1]);
        float maxValue = Utils.ObjToFloat(args[2]);
        // The maximum is set before the value, so the value is applied against the new range.
        mProgress.SetMaxValue(maxValue);
        mProgress.SetValue(curValue);
    }

    private void EnterScene()
    {

        if (mInfo.IsLoadNewScene)
        {
            
            // For RTPVP, fills the cache with roles from the other battles before entering the
            // scene.
            if (mInfo.LevelDB.type == Def.eSceneType.GalaxyRTPVP)
            {
                BattleSceneManager.inst.CacheMng.OtherCacheList = new List<BattleRoleData>();
                // Starts at 1, so BattleDatas[0] is skipped. With 3 entries, scenes are built for
                // indexes 1 and 2 and four roles are cached.
                for (int i = 1; i < GalaxyRTPVPBattleModel.Inst.BattleDatas.Length; i++)
                {
                    var scene = Battle.createBattleScene(GalaxyRTPVPBattleModel.Inst.BattleDatas[i]);
                    // Caches only the first enemy role and the first own role of each built scene.
                    BattleSceneManager.inst.CacheMng.OtherCacheList.Add(scene.EnemyRoles[0][0][0]);
                    BattleSceneManager.inst.CacheMng.OtherCacheList.Add(scene.MyRoles[0][0][0]);
                }
            }
            
            BattleSceneManager.inst.EnterScene(mInfo.LevelDB.id, mInfo.BattleData);
        }

        // Registered whether or not this view started the load, so the view always closes on the
        // manager's EnterScene event.
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, OnEnterScene, true);
    }

    private void OnEnterScene(object[] args)
    {
        // Close runs before LoadCompleteCall.
        Close();
        if (mInfo.LoadCompleteCall != null) mInfo.LoadCompleteCall();
    }
    /// <summary>
    /// 加载对峙信息
    /// </summary>
    private void LoadVsInfo(TeamFightLoadingInfo info, AsyncCombiner.AsyncHandle handle)
    {
        // Same handle pattern as the team-server-war path, but this path does not change which
        // layout object is active.
        AsyncCombiner subCombiner = new AsyncCombiner();
        subCombiner.AddCompletionCall(() =>
        {
            handle.Finish();
        });

        LoadOwnerRole(info, subCombiner.CreateAsyncHandle());
        LoadEnemyRole(info, subCombiner.CreateAsyncHandle());

        subCombiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// 加载对峙信息
    /// </summary>
    private void LoadOwnerRole(TeamFightLoadingInfo info, AsyncCombiner.AsyncHandle handle)
    {
        TeamFightUser owenr = info.Owner;

        GameUtils.SetSkinShowTex(owenr.Icon, UserInfoModel.inst.Uid.Equals(owenr.Uid), true, mOwenrIcon, () =>
        {
            if (this == null)
            {
                handle.Finish();
                return;
            }
            handle.Finish();
        }, true);
        string headIconPath = RoleSkinModel.inst.GetSkinIconPathBy(owenr.Icon, UserInfoModel.inst.Uid.Equals(owenr.Uid));
		CommonUserHead commonUserHead = GetWidgets<CommonUserHead>(mHeadPre, mOwenrHead);
		commonUserHead.ShowUserHead(new UserInfo(headIconPath) { C_lv = owenr.Lv }, null, null);
        // RTPVP replaces the plain name with a block showing name, server and a grade icon; other
        // modes hide that block.
        if (mInfo.LevelDB.type == Def.eSceneType.GalaxyRTPVP)
        {
            mOwenrName.gameObject.SetActive(false);
            mOwnerRTPVP.gameObject.SetActive(true);
            FUILabel rtpName = find<FUILabel>(mOwnerRTPVP, "Name");
            FUILabel rtpServer = find<FUILabel>(mOwnerRTPVP, "Server");
            FUITexture rtpGrade = find<FUITexture>(mOwnerRTPVP, "Grade");

			rtpName.setText(owenr.Name);
            rtpServer.setText(owenr.Server);
            // The grade icon is looked up from the owner's Integral score.
            rtpGrade.load(GalaxyRTPVPModel.Inst.GetGradeByIntegral(owenr.Integral).icon,null,true);
        }
        else
        {
            mOwnerRTPVP.gameObject.SetActive(false);
			mOwenrName.setText(owenr.Name);
        }

        LoadTeam(owenr, mOwenrTeam);
    }
    /// <summary>
    /// 加载对峙信息
    /// </summary>
    private void LoadEnemyRole(TeamFightLoadingInfo info, AsyncCombiner.AsyncHandle handle)
    {
        TeamFightUser enemy = info.Enemy;
        
        GameUtils.SetSkinShowTex(enemy.Icon, UserInfoModel.inst.Uid.Equals(enemy.Uid), true,mEnemyIcon, () => {
            if (this == null)
            {
                handle.Finish();
                return;
            }
            handle.Finish();
        }, true);
        string headIconPath = RoleSkinModel.inst.GetSkinIconPathBy(enemy.Icon, UserInfoModel.inst.Uid.Equals(enemy.Uid));
		CommonUserHead commonUserHead = GetWidgets<CommonUserHead>(mHeadPre, mEnemyHead);
		commonUserHead.ShowUserHead (new UserInfo (headIconPath) { C_lv = enemy.Lv },null,null);
        // Same RTPVP-or-plain-name switch as the owner side, using the enemy's fields.
        if (mInfo.LevelDB.type == Def.eSceneType.GalaxyRTPVP)
        {
            mEnemyName.gameObject.SetActive(false);
            mEnemyRTPVP.gameObject.SetActive(true);
            FUILabel rtpName = find<FUILabel>(mEnemyRTPVP, "Name");
            FUILabel rtpServer = find<FUILabel>(mEnemyRTPVP, "Server");
            FUITexture rtpGrade = find<FUITexture>(mEnemyRTPVP, "Grade");
			rtpName.setText(enemy.Name);
            rtpServer.setText(enemy.Server);
            rtpGrade.load(GalaxyRTPVPModel.Inst.GetGradeByIntegral(enemy.Integral).icon, null, true);
        }
        else
        {
            mEnemyRTPVP.gameObject.SetActive(false);
			mEnemyName.setText(enemy.Name);
        }
        LoadTeam(enemy, mEnemyTeam);
    }

    private void LoadTeam(TeamFightUser oppRole, UIGrid teamGrid)
    {
        // Matchmade modes flatten every team into one grid, team by team in array order.
        if (mInfo.LevelDB.type == global::Def.eSceneType.GalaxyRTPVP 
            || mInfo.LevelDB.type == global::Def.eSceneType.ThreeWorldPVP)
        {
            //加载匹配战显示全部队伍阵容
            for (int i = 0; i < oppRole.Teams.Length; i++)
            {
                for (int j = 0; j < oppRole.Teams[i].Count; j++)
                {
                    GameObject go = NGUITools.AddChild(teamGrid.gameObject, mRole);
                    LoadRole(go.transform, oppRole.Teams[i][j]);
                }
            }
        }
        else
        {
            // Other modes show only the selected one-based team.
            List<TeamFightRole> team = oppRole.Teams[mInfo.Team - 1];
            for (int i = 0; i < team.Count; i++)
            {
                GameObject go = NGUITools.AddChild(teamGrid.gameObject, mRole);
                LoadRole(go.transform, team[i]);
            }

            if (mInfo.LevelDB.type == global::Def.eSceneType.Galaxy)
            {
                // In Galaxy, a team under 5 roles is padded with placeholder slots up to 5.
                if (team.Count < 5)
                {
                    //需要参战的其他阵营第几队上阵人数
                    int teamNum = GalaxyBattleModel.inst.GetTeamCanBattleNumByUserLv(oppRole.Lv) - team.Count;
                    for (int i = 0; i < 5 - team.Count; i++)
                    {
                        GameObject go = NGUITools.AddChild(teamGrid.gameObject, mNoRole);
                        // Placeholder i shows NoChoose while i + 1 <= teamNum, and Lock after
                        // that. For example, 3 roles with 4 allowed gives teamNum 1, so two
                        // placeholders: one NoChoose, then one Lock.
                        LoadNoRole(go.transform, i + 1 <= teamNum);
                    }
                }
            }
        }

        // Marks the grid to reposition its children.
        teamGrid.repositionNow = true;
    }

    private void LoadRole(Transform roleTrans, TeamFightRole role)
    {
        roleTrans.gameObject.SetActive(true);
        // The clone is named after the role id, and that id also selects the RoleConfig used for
        // the position and corner sprites.
        roleTrans.name = role.id;
        Log.l("npc id ====> " + role.id);
        RoleConfig roleDB = GameConfig.get<RoleConfig>(role.id);
        Transform iconTrans = roleTrans.Find("hero");
        FUITexture iconTex = iconTrans.GetComponent<FUITexture>();
        GameUtils.SetSkinIconTex(role,iconTex,null);
        find<FUILabel>(iconTrans, "lv").setText(role.level);
        find<UISprite>(iconTrans, "stage").spriteName = GameUtils.GetRoleStage2SpriteName(role.stage);
        GameUtils.SetPieceStageShow(iconTrans.Find("StagePlus"), GameUtils.GetStagePlusByQuality(role.stage), GameUtils.GetStagePlusByQuality(role.stage,true), false);
        GameObject starPrefab = iconTrans.Find("starPrefab").gameObject;
        UIGrid starGrid = iconTrans.Find("starBack/starGrid").GetComponent<UIGrid>();
        // Adds one star per point of role.star; a star count of 0 or below adds none.
        for (int i = 0; i < role.star; i++)
        {
            GameObject starItem = NGUITools.AddChild(starGrid.gameObject, starPrefab);
            starItem.SetActive(true);
        }
        starGrid.repositionNow = true;


        UISprite zw = find<UISprite>(roleTrans, "zw");
        zw.spriteName = GameUtils.GetRolePosSpriteName(roleDB);
        UISprite attack = find<UISprite>(roleTrans, "attack");
        attack.spriteName = roleDB.Corner;
    }

    private void LoadNoRole(Transform roleTrans, bool isNoChoose)
    {
        roleTrans.gameObject.SetActive(true);
        GameObject noChoose = roleTrans.Find("NoChoose").gameObject;
        GameObject Lock = roleTrans.Find("Lock").gameObject;
        // Exactly one of NoChoose and Lock is visible at a time.
        noChoose.SetActive(isNoChoose);
        Lock.SetActive(!isNoChoose);
    }

	private void LoadSkill(List<SkillData> skills, UIGrid skillGrid)
	{
		for(int i = 0; i < skills.Count;i ++)
		{
			SkillData skillItem = skills[i];
			CommonItem commonItem = GetWidgets<CommonItem>(mItem, skillGrid.transform);
			// Each skill item's callback triggers a grid reposition, so the layout updates as each
			// item finishes.
			commonItem.InitCommonItem(CommonItemType.SKILL, new CommonSkillInfo() { S_SkillCfg = skillItem.baseData,S_ShowLabel=false,S_Aawken=true }, (GameObject go, CommonInfo info) => { skillGrid.repositionNow = true; });
		}
	}
}
