/*
 * Drives the loading screen for a galaxy battle. It shows a background, the battle team badge,
 * each side's portrait, head, name and team slots, and a progress bar for the scene load. OnShow
 * takes a GalaxyLoadingInfo from the show arguments and stores it in mInfo, and every loader and
 * handler reads it from there. The background and both portraits are tracked by AsyncCombiner
 * handles, and when all of them finish the view calls Finish and ShowCompleteCall. The scene's
 * EnterScene event closes the view and fires LoadCompleteCall.
 */
using UnityEngine;
using System;

public class GalaxyLoadingView : BaseView
{
    Transform mContent;
    Transform mLoadingInfo;
    FUILabel mBorderTips;
    FUITexture mBgTex;
    UISprite mBattleTeam;
    FUIProgress mProgress;

    FUITexture mOwenrIcon;
    Transform mOwenrHead;
    FUILabel mOwenrName;
    UIGrid mOwenrTeam;

    FUITexture mEnemyIcon;
    Transform mEnemyHead;
    FUILabel mEnemyName;
    UIGrid mEnemyTeam;

    Transform mHeadPre;

    GameObject mHideRole;
    GameObject mRole;
    GameObject mNoRole;

    Transform mHead;

    /// <summary>
    /// Set in OnShow; the loaders and event handlers dereference it, so they rely on OnShow having
    /// received a GalaxyLoadingInfo first.
    /// </summary>
    GalaxyLoadingInfo mInfo = null;

    protected override void Awake()
    {
        base.Awake();

        mContent = transform.Find("Content");
        mLoadingInfo = mContent.Find("LoadingInfo");
        mBorderTips = find<FUILabel>(mContent, "BgBorder/TipsLabel");
        mBgTex = find<FUITexture>(mContent, "Texture");
        mProgress = find<FUIProgress>(mContent, "FProgress");
        mBattleTeam = find<UISprite>(mContent, "BattleTeam/Team");

        mOwenrIcon = find<FUITexture>(mLoadingInfo, "Owner/IconContainer/Icon");
        mOwenrHead = mLoadingInfo.Find("Owner/Head");
        mOwenrName = find<FUILabel>(mLoadingInfo, "Owner/Name");
        mOwenrTeam = find<UIGrid>(mLoadingInfo, "Owner/Grid");

        mEnemyIcon = find<FUITexture>(mLoadingInfo, "Enemy/IconContainer/Icon");
        mEnemyHead = mLoadingInfo.Find("Enemy/Head");
        mEnemyName = find<FUILabel>(mLoadingInfo, "Enemy/Name");
        mEnemyTeam = find<UIGrid>(mLoadingInfo, "Enemy/Grid");

        mHideRole = transform.Find("template/HideRole").gameObject;
        mRole = transform.Find("template/Role").gameObject;
        mNoRole = transform.Find("template/NoRole").gameObject;

        // Head widget template that GetWidgets places into both the owner's and the enemy's head
        // containers.
        mHeadPre = ViewInfo.TransfDic["Head"];

        //这边自己主动消失
        SetManuallyFinish();


        // The panel starts invisible; Start makes it visible once the view's own asset load
        // completes, so a half-built screen is not shown.
        UIPanel mUIPanel1 = this.gameObject.GetComponent<UIPanel>();
        mUIPanel1.AlphaVisible = false;

    }

    protected override void Start()
    {
        base.Start();
        // When the base view supplies a combiner, visibility waits for its completion; without one
        // there is nothing to wait for and the panel shows at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                //界面加载完成再显示界面，不然加载界面UI的加载时间过长
                UIPanel mUIPanel2 = this.gameObject.GetComponent<UIPanel>();
                mUIPanel2.AlphaVisible = true;
            });
        }
        else
        {
            //界面加载完成再显示界面，不然加载界面UI的加载时间过长
            UIPanel mUIPanel3 = this.gameObject.GetComponent<UIPanel>();
            mUIPanel3.AlphaVisible = true;
        }
    }

    protected override void OnShow()
    {
        base.OnShow();

        // With no show argument the view logs and stops, which leaves mInfo null and starts no
        // load.
        if (ShowArgs.Length == 0)
        {
            Log.error("params is not GalaxyLoadingInfo");
            return;
        }
        //显示界面配置
        mInfo = (GalaxyLoadingInfo)ShowArgs[0];
        // Published to the loading model so code outside the view can read the current battle's
        // info.
        GalaxyLoadingModel.inst.CurrentBattleInfo = mInfo;


        //加载需要数据
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.InitSceneProgress, OnInitProgress);
        //异步加载工具
        AsyncCombiner combiner = new AsyncCombiner();
        // Runs once both handles created below are finished (background texture and versus info);
        // Finish is called here because Awake switched the view to manual finishing.
        combiner.AddCompletionCall(() =>
        {
            Finish();
            if (mInfo.ShowCompleteCall != null) mInfo.ShowCompleteCall.Invoke();
        });

        mBgTex.load("BgTexture/tex_0", combiner.CreateAsyncHandle().Finish, true);

        mBattleTeam.spriteName = mInfo.Team.ToString();
        mBattleTeam.MakePixelPerfect();

        LoadVsInfo(mInfo, combiner.CreateAsyncHandle());



        // Scene loading starts after the UI loads are queued; closing is driven by the EnterScene
        // event and does not wait for this combiner.
        EnterScene();



        // Called only after both handles have been created.
        combiner.RefreshAsyncHandles();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Only the progress listener is removed here; the EnterScene listener is registered
        // separately in EnterScene.
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.InitSceneProgress, OnInitProgress);
    }

    void OnInitProgress(object[] args)
    {
        // args[1] is the current step and args[2] the total; the maximum is set before the value,
        // so arguments 3 and 10 show the bar at 3 of 10.
        float index = Utils.ObjToFloat(args[1]);
        float count = Utils.ObjToFloat(args[2]);

        mProgress.SetMaxValue(count);
        mProgress.SetValue(index);
    }





    void EnterScene()
    {
        //场景预加载
        if (mInfo.IsLoadNewScene)
        {
            // A new scene load starts only when requested; otherwise the view just waits for an
            // EnterScene event from a load already under way.
            BattleSceneManager.inst.EnterScene(mInfo.LevelDB.id, mInfo.BattleData);
        }

        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, OnEnterScene, true);
    }

    void OnEnterScene(object[] args)
    {
        // Closes first, then hands control to the caller's completion callback.
        Close();

        if (mInfo.LoadCompleteCall != null) mInfo.LoadCompleteCall.Invoke();
    }

    void LoadVsInfo(GalaxyLoadingInfo info, AsyncCombiner.AsyncHandle handle)
    {
        // Nested combiner whose completion finishes the outer handle, so the outer combiner counts
        // the owner and enemy portraits as one step.
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(handle.Finish);
        LoadOwnerRole(mInfo.Owner, combiner.CreateAsyncHandle());
        LoadEnemyRole(mInfo.Enemy, combiner.CreateAsyncHandle());
        combiner.RefreshAsyncHandles();
    }

    void LoadOwnerRole(GalaxyRole role, AsyncCombiner.AsyncHandle handle)
    {
        RoleConfig roleCfg = GameConfig.get<RoleConfig>(role.Model);
        mOwenrIcon.load(roleCfg.iconShow, () =>
        {
            // Unity's bool check on this is false once the view is destroyed; the handle is
            // finished in both branches so the combiners never wait on a portrait that cannot be
            // shown.
            if (this)
            {
                mOwenrIcon.MakePixelPerfect();
                roleCfg.OnMakeTransformPerfect(mOwenrIcon);
                handle.Finish();
            }
            else
            {
                handle.Finish();
            }
        }, true);

        // Head, name and team are filled synchronously and are not tracked by the handle.
        CommonUserHead mHead = GetWidgets<CommonUserHead>(mHeadPre, mOwenrHead);
        mHead.ShowUserHead(new UserInfo(roleCfg.icon){ C_lv = role.Lv });

        mOwenrName.setText(role.Name);

        LoadTeam(role, mOwenrTeam);
    }

    void LoadEnemyRole(GalaxyRole role, AsyncCombiner.AsyncHandle handle)
    {
        RoleConfig roleCfg = GameConfig.get<RoleConfig>(role.Model);
        mEnemyIcon.load(roleCfg.iconShow, () =>
        {
            // Same destroyed-view guard as the owner portrait, with the handle finished either
            // way.
            if (this)
            {
                mEnemyIcon.MakePixelPerfect();
                roleCfg.OnMakeTransformPerfect(mEnemyIcon);
                handle.Finish();
            }
            else
            {
                handle.Finish();
            }
        }, true);

        CommonUserHead mHead = GetWidgets<CommonUserHead>(mHeadPre, mEnemyHead);
        mHead.ShowUserHead(new UserInfo(roleCfg.icon) { C_lv = role.Lv });

        mEnemyName.setText(role.Name);

        LoadTeam(role, mEnemyTeam);
    }

    void LoadTeam(GalaxyRole oppRole, UIGrid teamGrid)
    {
        // mInfo.Team is 1-based, so team 1 reads Teams[0].
        var team = oppRole.Teams[mInfo.Team - 1];
        for (var i = 0; i < team.Count; ++i)
        {
            GameObject obj = NGUITools.AddChild(teamGrid.gameObject, mRole);
            LoadRole(obj.transform, team[i]);
        }

        // The grid shows five slots when the team is smaller: members first, then padding slots.
        if (team.Count < 5)
        {
            // Slots the role's level unlocks beyond the current members; with 2 members and 4
            // unlocked this gives 2, so the three padding slots come out open, open, locked (1<=2,
            // 2<=2, 3<=2 fails).
            int canBattleNum = GalaxyBattleModel.inst.GetTeamCanBattleNumByUserLv(oppRole.Lv) - team.Count;
            for (var i = 0; i < 5 - team.Count; ++i)
            {
                GameObject obj = NGUITools.AddChild(teamGrid.gameObject, mNoRole);
                LoadNoRole(obj.transform, i + 1 <= canBattleNum);
            }
        }

        // The grid is laid out again after its children are added.
        teamGrid.repositionNow = true;
    }

    void LoadRole(Transform roleTrans, GalaxyTeamRole role)
    {
        roleTrans.gameObject.SetActive(true);
        // The clone is named after the role id.
        roleTrans.name = role.id;
        RoleConfig roleCfg = GameConfig.get<RoleConfig>(role.id);
        Transform hero = roleTrans.Find("hero");
        FUITexture icon = hero.GetComponent<FUITexture>();
        icon.load(role.icon);

        find<FUILabel>(hero, "lv").setText(role.level);
        find<UISprite>(hero, "stage").spriteName = GameUtils.GetRoleStage2SpriteName(role.stage);

        GameUtils.SetPieceStageShow(
            hero.Find("StagePlus"),
            GameUtils.GetStagePlusByQuality(role.stage, false),
            GameUtils.GetStagePlusByQuality(role.stage, true)
            );
        
        GameObject starPrefab = hero.Find("starPrefab").gameObject;
        UIGrid starGrid = hero.Find("starBack/starGrid").GetComponent<UIGrid>();
        // One star child per star level, then the star grid is laid out again.
        for(var i = 0; i < role.star; ++i)
        {
            GameObject obj = NGUITools.AddChild(starGrid.gameObject, starPrefab);
            obj.SetActive(true);
        }
        starGrid.repositionNow = true;

        UISprite zw = find<UISprite>(roleTrans, "zw");
        zw.spriteName = GameUtils.GetRolePosSpriteName(roleCfg);

        UISprite attack = find<UISprite>(roleTrans, "attack");
        attack.spriteName = roleCfg.Corner;
    }
    void LoadNoRole(Transform roleTrans, bool isNoChoose)
    {
        roleTrans.gameObject.SetActive(true);
        GameObject noChoose = roleTrans.Find("NoChoose").gameObject;
        GameObject Lock = roleTrans.Find("Lock").gameObject;
        // Exactly one of the two markers is visible: NoChoose for an open slot, Lock otherwise.
        noChoose.SetActive(isNoChoose);
        Lock.SetActive(!isNoChoose);
    }
}
