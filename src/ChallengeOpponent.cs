/*
 * Shows one opponent's profile and three five-slot team grids, and lets the player start a galaxy
 * battle against them. Load must supply the opponent before the widget is shown, because OnShow,
 * LoadTeam and OnFight all read that data. OnShow fills the header and calls LoadTeam once per
 * team. LoadTeam either clones real hero cards or shows hidden placeholders, then pads each grid
 * to five with open or locked slots. The attack button first offers a paid cooldown clear when a
 * cooldown is running, then opens the team chooser. The chooser's fight callback saves the chosen
 * guard heroes and calls OnFight, which sends the fight request and passes the loading info to the
 * loading screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class ChallengeOpponent : BaseViewWidgets
{

    private Transform mContent;
    private FUIButton mClose;
    private FUIButton mAttack;
    private FUILabel mName;
    private FUILabel mWinNum;
    private FUILabel mRank;
    private UIGrid mTeamOne;
    private UIGrid mTeamTwo;
    private UIGrid mTeamThree;
    private Transform mHeadInfo;

    private GameObject mHideRole;
    private GameObject mRole;
    private GameObject mNoRole;
    private Transform mHead;

    /// <summary>
    /// Set only by Load and read by every display and fight step, so it must be assigned before
    /// OnShow runs.
    /// </summary>
    private TeamFightUser mOpponentRole;

    #region 初始化和初始过程

    public override void Init()
    {
        base.Init();
        mContent = transform.Find("Content");
        mHeadInfo = mContent.Find("Head");

        // Templates that LoadTeam clones into the grids: HideRole for concealed slots, Role for
        // visible heroes, NoRole for empty or locked slots.
        mHideRole = transform.Find("template/HideRole").gameObject;
        mRole = transform.Find("template/Role").gameObject;
        mNoRole = transform.Find("template/NoRole").gameObject;

        mClose = find<FUIButton>(mContent, "Close");
        mAttack = find<FUIButton>(mContent, "Attack");

        mName = find<FUILabel>(mContent, "Name");
        mWinNum = find<FUILabel>(mContent, "WinNum/Val");
        mRank = find<FUILabel>(mContent, "Rank/Val");

        mTeamOne = find<UIGrid>(mContent, "TeamOne/Grid");
        mTeamTwo = find<UIGrid>(mContent, "TeamTwo/Grid");
        mTeamThree = find<UIGrid>(mContent, "TeamThree/Grid");

        // Prefab for the shared head widget, which OnShow instantiates under mHeadInfo.
        mHead = ViewInfo.TransfDic["Head"];
    }

    protected override void Start()
    {
        base.Start();

        mClose.OnClickCallback = (arg0) => Close();

        // Both branches build a fresh AsyncCombiner and open the chooser. With a positive
        // cooldown, that only happens inside ClearCd's callback after the server accepts the paid
        // clear.
        mAttack.OnClickCallback = (arg0) =>
        {
            Log.l("开打~~~~~~~~~~~~~~~");
            //在挑战的时候判断是否可以直接挑战
            if (GalaxyBattleModel.inst.GetCdTime() > 0)
            {
                ClearCd(delegate {
                    AsyncCombiner combiner = new AsyncCombiner();
                    OpenChooseTeam(combiner, Def.eChooseType.Battle);
                    combiner.RefreshAsyncHandles();
                });
            }
            else
            {
                AsyncCombiner combiner = new AsyncCombiner();
                OpenChooseTeam(combiner, Def.eChooseType.Battle);
                combiner.RefreshAsyncHandles();
            }
        };
    }

    public void Load(TeamFightUser role)
    {
        mOpponentRole = role;
    }
    #endregion


    #region 逻辑方法

    protected override void OnShow() {
        base.OnShow();

        CommonUserHead head = GetWidgets<CommonUserHead>(mHead, mHeadInfo);
        head.ShowUserHead(new UserInfo(GameUtils.GetUserIcon(mOpponentRole.Icon))
        {
            C_lv = mOpponentRole.Lv,
            C_showExp= false
        });

        mName.setText(mOpponentRole.Name);
        mWinNum.setText(mOpponentRole.WinNum.ToString());
        mRank.setText(mOpponentRole.Rank);

        LoadTeam(Def.eChooseTeam.TeamOne, mTeamOne);
        LoadTeam(Def.eChooseTeam.TeamTwo, mTeamTwo);
        LoadTeam(Def.eChooseTeam.TeamThree, mTeamThree);
    }

    private void LoadTeam(Def.eChooseTeam team, UIGrid teamGrid)
    {
        // The team enum is zero-based while HideTeams holds one-based team numbers, so TeamOne is
        // checked against 1.
        int teamNumber = (int)team + 1;
        //通过这个方法判断是否显示真实的阵容信息
        if (mOpponentRole.TeamHaveRole() && !mOpponentRole.HideTeams.Contains(teamNumber))
        {
            // Teams is indexed by the zero-based enum value, matching GuardHero below.
            List<TeamFightRole> teamData = mOpponentRole.Teams[(int)team];
            for (int i = 0; i < teamData.Count; i++)
            {
                //创造显示角色节点
                GameObject roleNode = NGUITools.AddChild(teamGrid.gameObject, mRole);
                LoadRole(roleNode.transform, teamData[i]);
            }
            //对方在阵上没有上足5个人时
            if (teamData.Count < 5)
            {
                // Counts unlocked slots left after the filled ones. For example, if the level
                // allows 4 and 3 are filled, the value is 1, so the first of the 2 padding slots
                // shows as open-but-empty and the second as locked.
                int isOpenTeam = GalaxyBattleModel.inst.GetTeamCanBattleNumByUserLv(mOpponentRole.Lv) - teamData.Count;
                for (int i = 0; i < 5 - teamData.Count; i++)
                {
                    GameObject noRoleNode = NGUITools.AddChild(teamGrid.gameObject, mNoRole);
                    LoadNoRole(noRoleNode.transform, i + 1 <= isOpenTeam);
                }
            }

            //显示守护的英雄
            if (mOpponentRole.GuardHero.Count > (int)team) SetGuardHero(teamGrid.transform.parent, mOpponentRole.GuardHero[(int)team]);
            teamGrid.repositionNow = true;
        }
        else
        {
            //创建数据
            int isOpenTeam = GalaxyBattleModel.inst.GetTeamCanBattleNumByUserLv(mOpponentRole.Lv);
            for (int i = 0; i < isOpenTeam; i++)
            {
                //创造显示角色节点
                GameObject roleNode = NGUITools.AddChild(teamGrid.gameObject, mHideRole);
                roleNode.SetActive(true);
            }

            //根据等级 开启的小格子数
            if (isOpenTeam < 5)
            {
                for (int i = 0; i < 5 - isOpenTeam; i++)
                {
                    GameObject noRoleNode = NGUITools.AddChild(teamGrid.gameObject, mNoRole);
                    LoadNoRole(noRoleNode.transform, false);
                }
            }

            teamGrid.repositionNow = true;

            //隐藏守护英雄的头像 逻辑很简单 就是首先找到父对象 然后在隐藏 有这个头了然后在显示他
            Transform guard = teamGrid.transform.parent.Find("guard");
            if (guard != null) guard.gameObject.SetActive(false);
        }
    }

    #region 加载角色
    private void LoadRole(Transform roleTrans, TeamFightRole role)
    {
        roleTrans.gameObject.SetActive(true);
        // The cloned card is renamed to the role id.
        roleTrans.name = role.id;


        RoleConfig roleConfig = GameConfig.get<RoleConfig>(role.id);
        Transform hero = roleTrans.Find("hero");
        FUITexture heroIcon = hero.GetComponent<FUITexture>();
        heroIcon.load(roleConfig.icon);

        find<FUILabel>(hero, "lv").setText(role.level);
        find<UISprite>(hero, "stage").spriteName = GameUtils.GetRoleStage2SpriteName(role.stage);

        // The stage-plus badge takes two values derived from the same stage, the second via the
        // extra true flag.
        GameUtils.SetPieceStageShow(hero.Find("StagePlus"), GameUtils.GetStagePlusByQuality(role.stage), GameUtils.GetStagePlusByQuality(role.stage, true), false);

        GameObject star = hero.Find("starPrefab").gameObject;
        UIGrid starGrid = hero.Find("starBack/starGrid").GetComponent<UIGrid>();
        // One star object is cloned from the hidden starPrefab template per star level, and the
        // grid is then repositioned.
        for (int i = 0; i < role.star; i++)
        {
            GameObject gameObject = NGUITools.AddChild(starGrid.gameObject, star);
            gameObject.SetActive(true);
        }
        starGrid.repositionNow = true;

        UISprite zw = find<UISprite>(roleTrans, "zw");
        zw.spriteName = GameUtils.GetRolePosSpriteName(roleConfig);
        UISprite attack = find<UISprite>(roleTrans, "attack");
        attack.spriteName =  roleConfig.Corner;
    }

    /// <summary>
    /// True shows the open-but-empty marker and false shows the lock; exactly one of the two
    /// children is visible.
    /// </summary>
    private void LoadNoRole(Transform roleTrans, bool isNoChoose)
    {
        roleTrans.gameObject.SetActive(true);

        GameObject noChoose = roleTrans.Find("NoChoose").gameObject;
        GameObject lockObj = roleTrans.Find("Lock").gameObject;

        noChoose.SetActive(isNoChoose);
        lockObj.SetActive(!isNoChoose);
    }

    #endregion

    private void OpenChooseTeam(AsyncCombiner combiner, Def.eChooseType type)
    {
        // The battle team is initialised before the chooser opens. The chooser starts on TeamOne,
        // allows three guard heroes and preselects the ones saved from the last fight.
        GalaxyBattleModel.inst.InitBattleTeam();
        //显示角色选择界面
        GetWidgets<GalaxyChooseRole>("GalaxyBattleView/GalaxyChooseRole", (view) =>
        {
            view.SetMaxGuardHero(3);
            view.SetGuardHero(GalaxyBattleModel.inst.GuardHerosFight);
            view.Load(combiner, type, Def.eChooseTeam.TeamOne);
            view.SetFightCall(()=> {
                // The guard heroes are written back to the model before OnFight, so the next
                // chooser opens with them preselected.
                GalaxyBattleModel.inst.GuardHerosFight = view.GetGuardHero();
                OnFight();
            } );
        }, transform,false);
    }

    private void OnFight() {
        // Reads the player's teams as set up in the chooser.
        List<string>[] roles = GalaxyBattleModel.inst.GetTeamByType(Def.eChooseType.Battle);

        //缓存当前的对手
        GalaxyBattleModel.inst.CurrentOpponentRole = mOpponentRole;
        // On the server's reply, one battle is consumed and the teams are cached locally. When the
        // loading screen completes, this panel, the galaxy battle view and the main UI are closed.
        GameNetBase.getNet<GalaxyBattleNet>().GalaxyFight(mOpponentRole,roles, (loadingInfo) =>
        {
            GalaxyBattleModel.inst.UseBattleNum();
            GalaxyBattleModel.inst.CacheLocalBattleTeam(roles);//缓存本地数据			
            loadingInfo.ShowCompleteCall = () => {
                Close();
                //关闭相关的界面
                GlobalEvent.dispatch(eEventName.GalaxyBattleClose);
                GlobalEvent.dispatch(eEventName.MainUIClose);
            };
            // The cached company index is reset to 0 before the loading screen is raised.
            BattleSceneManager.inst.CacheMng.CacheCompanyIndex = 0;
            SyncUiEvent ev = new SyncUiEvent(loadingInfo);
			GlobalEvent.dispatch(eEventName.TeamFightLoadingShow, ev);
			ev.TryFinish();
        });
    }

    /// <summary>
    /// Opens a cost confirmation box. Only callback type 1 goes on. If the cost exceeds the
    /// player's RMB, the recharge view opens and nothing is sent.
    /// </summary>
    private void ClearCd(CallBack call) {
        MessageBoxInfo t = new MessageBoxInfo()
        {
            btns = Lang.get("cancelOrSureSpace"),
            title = Lang.get("galaxtResetWaitTime"),
            conditionIconType = Def.GoodsResType.rmb,
            conditionNum = "x" + GalaxyBattleModel.inst.ResetWaitTimeCost,
            conditionLabel = Lang.get("spend"),
            callback = (int type, object[] args1) =>
            {
                if (type == 1)
                {
                    if (GalaxyBattleModel.inst.ResetWaitTimeCost > UserInfoModel.inst.RMB)
                    {
                        BaseView.getView<GalaxyBattleView>().ShowReChargeView();
                        return;
                    }

                    GameNetBase.getNet<GalaxyBattleNet>().ClearCd(delegate(ErlKVMessage msg)
                    {
                        // Only an r_ok reply deducts the cost locally, clears the cooldown and
                        // runs call; any other reply leaves the cooldown in place and the chooser
                        // unopened.
                        if (msg.Cmd.Equals("r_ok"))
                        {
                            //花费钻石
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, GalaxyBattleModel.inst.ResetWaitTimeCost);
                            GalaxyBattleModel.inst.ClearCd();
                            call();
                        }
                    });
                }
            }
        };

        GlobalEvent.dispatch(eEventName.MessageBoxShow, t);
    }
    #endregion

    #region 让被子类修改的方法
    //让守护区域有一个英雄可以被重新设置
    public virtual void SetGuardHero(Transform tran, TeamFightGuardData heroId)
    {
        // A null entry clears the texture and hides the guard node. The other path only sets the
        // skin icon and leaves the node's active state as it is.
        FUITexture guardRole = tran.Find("guard/icon").GetComponent<FUITexture>();
        if (heroId == null)
        {
            guardRole.mainTexture = null;
            tran.Find("guard").gameObject.SetActive(false);
        }
        else GameUtils.SetSkinIconTex(heroId, guardRole);
    }
    #endregion
}
