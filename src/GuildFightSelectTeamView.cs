/*
 * Lists the player's teams for one city so that a team can attack, guard, or take a relife.
 * SetData must be called with the mode, the city id and a view; it builds one row per team in the
 * model, with hero icons, an optional guard hero, the remaining relife and attack counts, and one
 * button whose action depends on the mode and on whether the team is all dead. Button actions send
 * GuildFightNet requests whose callbacks refresh the root GuildFightMainView, show a tip and close
 * this view. The view also closes when an occupy event names its city.
 */
using UnityEngine;

public class GuildFightSelectTeamView : BaseViewWidgets
{
    private Transform mContent;
    private FUIButton mCLoseBtn;
    private FUIButton mHelpBtn;
    private UIScrollView mScroll;
    private UIGrid mGrid;
    private GameObject mItem;
    private GameObject mRoleItem;
    private FUILabel mTittle;
    private GameObject mGuardHero;

    private GuildFightModel mModel;
    private bool mIsAttack;
    private string mCityid;
    private BaseViewWidgets mLastView;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mCLoseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();
        mScroll = mContent.Find("scroll").GetComponent<UIScrollView>();
        mGrid = mContent.Find("scroll/grid").GetComponent<UIGrid>();
        mItem = mContent.Find("item").gameObject;
        mRoleItem = mContent.Find("roleItem").gameObject;
        mTittle = mContent.Find("tittle").GetComponent<FUILabel>();
        mGuardHero = mContent.Find("guard").gameObject;

        mModel = GuildFightModel.inst;
    }

    protected override void Start()
    {
        base.Start();

        mCLoseBtn.OnClickCallback = OnCloseClick;
        mHelpBtn.OnClickCallback = OnHelpClick;

        // The listener is added in Start, so occupy events are handled only after Start has run.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GuildFightCityOccupy, OnCityOccupy);
    }

    public void SetData(bool isAttack, string cityId, BaseViewWidgets view)
    {
        mLastView = view;
        // mIsAttack and mCityid must be set before InitData, because every row's labels and button
        // branch on the mode and the button actions use the city id.
        mIsAttack = isAttack;
        mCityid = cityId;
        InitData();
    }

    private void InitData()
    {
        // Rows follow the model's list order, and GuardHeros is read with the same index.
        int count = mModel.MyTeamDataList.Count;
        for (int i = 0; i < count; i++)
        {
            InitTeam(i, mModel.MyTeamDataList[i]);
        }
    }

    private void InitTeam(int index, GfMyTeamData data)
    {
        GameObject go = NGUITools.AddChild(mGrid.gameObject, mItem);
        go.SetActive(true);
        Transform tt = go.transform;
        UISprite teamBg = tt.Find("teamBg").GetComponent<UISprite>();
        // The first team gets a red background, and every later team gets a green one.
        if (index == 0)
            teamBg.spriteName = "bottom_red";
        else
            teamBg.spriteName = "bottom_green";

        // The name key uses the 1-based index; for example, index 0 reads GuildFight_teamName1.
        tt.Find("teamBg/team").GetComponent<FUILabel>().setText(Lang.get("GuildFight_teamName" + (index + 1)));

        UIGrid heroGrid = tt.Find("scroll/grid").GetComponent<UIGrid>();
        InitHeros(data, heroGrid.gameObject);
        // A guard entry that is null, empty or "0" adds no icon; otherwise an icon follows the
        // team's heroes, and an unknown RoleConfig leaves its texture unloaded. GuardHeros needs
        // at least as many entries as MyTeamDataList.
        if (!string.IsNullOrEmpty(mModel.GuardHeros[index]) && !mModel.GuardHeros[index].Equals("0"))
        {
            GameObject heroGo = NGUITools.AddChild(heroGrid.gameObject, mGuardHero);
            heroGo.SetActive(true);
            RoleConfig conf = GameConfig.get<RoleConfig>(mModel.GuardHeros[index]);
            if (conf != null)
                heroGo.transform.Find("icon").GetComponent<FUITexture>().load(conf.icon);
        }
        // Repositioning comes after the guard hero is added, so that icon is laid out with the
        // others.
        heroGrid.Reposition();

        // Shows the remaining count over the maximum; for example, max 3 with 1 used passes 2 and
        // 3 to the format.
        tt.Find("relifeTime").GetComponent<FUILabel>().setText(Lang.get("GuildFight_relifeName",(data.maxRelifeCount - data.hasRelifeCount).ToString(), data.maxRelifeCount.ToString()));
        tt.Find("attackTime").GetComponent<FUILabel>().setText(Lang.get("GuildFight_attackName",(data.maxFightCount - data.hasFightCount).ToString(), data.maxFightCount.ToString()));
        FUILabel pDes = tt.Find("tips").GetComponent<FUILabel>();
        UISprite pIcon = tt.Find("tips/icon").GetComponent<UISprite>();
        FUIButton btn = tt.Find("attackBtn").GetComponent<FUIButton>();
        FUILabel btnDes = tt.Find("attackBtn/Label").GetComponent<FUILabel>();
        // Attack mode always shows the prop tip and the attack action. Guard mode shows the tip
        // only for an all-dead team, whose button switches to relife, and any other team guards.
        // The title is set again on every row with the same text.
        if (mIsAttack)
        {
            pDes.gameObject.SetActive(true);
            pDes.setText(Lang.get("GuildFight_needPropLabel", "1"));
            pIcon.spriteName = "attack";
            mTittle.setText(Lang.get("GuildFight_selectAttackTeam"));
            btnDes.setText(Lang.get("GuildFight_teamAttackLabel"));
            // Each lambda captures this row's data, so each button acts on its own team.
            btn.OnClickCallback = (GameObject c) =>
                {
                    AttackClick(data);
                };
        }
        else
        {
            mTittle.setText(Lang.get("GuildFight_selectGuardTeam"));
            pDes.gameObject.SetActive(false);
            if (data.isAllDie)
            {
                pDes.gameObject.SetActive(true);
                pDes.setText(Lang.get("GuildFight_needPropLabel", "1"));
                pIcon.spriteName = "relife";
                btnDes.setText(Lang.get("GuildFight_Apply_Btn4"));
                btn.OnClickCallback = (GameObject c) =>
                    {
                        RelifeClick(data);
                    };
            }
            else
            {
                btnDes.setText(Lang.get("GuildFight_teamGuardLabel"));
                btn.OnClickCallback = (GameObject c) =>
                    {
                        GuardClick(data);
                    };
            }
        }
    }

    private void AttackClick(GfMyTeamData data)
    {
        // The server reply decides the outcome: the string "occupy" shows a tip and closes the
        // view, and an ErlArray starts loading a fixed LevelConfig with that array, dispatching
        // the view-close event from the loading callback. Any other reply does nothing.
        CallBack<object> back = (object dobj) =>
        {
            if (dobj is string)
            {
                if ((string)dobj == "occupy")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips1"));
                    this.Close();
                }
            }
            else if (dobj is ErlArray)
            {
                SceneLoadingModel.inst.OnSetLoadingCallBack(()=>
                {
                    GlobalEvent.dispatch(eEventName.GuildFightViewClose);
                });
                SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>("37001"), dobj as ErlArray);
            }
        };
        GameNetBase.getNet<GuildFightNet>().OnFight(mCityid, data.teamId, back);
    }

    private void GuardClick(GfMyTeamData data)
    {
        // Every successful guard path ends here: it fetches army info, refreshes the main view,
        // shows a tip, and closes this view and the city detail view.
        CallBack call = () =>
        {
            GameNetBase.getNet<GuildFightNet>().OnGetArmyInfo(() => 
            {
                GuildFightMainView view = RootView as GuildFightMainView;
                view.Refresh();
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_hadGuardTip4"));
                Close();
                view.CloseOneView("GuildFightCityDetailView(Clone)");
            }); 
        };

        // A team that already guards this city only gets a tip.
        if (mCityid == data.cityId)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips11"));
        }
        else if (!string.IsNullOrEmpty(data.cityId) && data.cityId != mModel.GetMyBirthCityId())
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = Lang.get("cancelOrSureSpace"),
                content = Lang.get("GuildFight_tips12"),
                title = "",
                callback = (int type, object[] args) => 
                {
                    if (type == 1)
                    {
                        if (mCityid == mModel.GetMyBirthCityId())
                        {
                            GameNetBase.getNet<GuildFightNet>().OnRevokeTeam(data.teamId, call);
                        }
                        else
                        {
                            GameNetBase.getNet<GuildFightNet>().OnRevokeTeam(data.teamId, () =>
                            {
                                // The guard request targets the model's CurSelectCity, with the
                                // team id string converted by Utils.StrToInt.
                                GameNetBase.getNet<GuildFightNet>().OnGuardTeamInCity(mModel.CurSelectCity, Utils.StrToInt(data.teamId), call); ;
                            });
                        }
                    }
                }
            });
        }
        else
            GameNetBase.getNet<GuildFightNet>().OnGuardTeamInCity(mModel.CurSelectCity, Utils.StrToInt(data.teamId), call); ;
    }

    private void RelifeClick(GfMyTeamData data)
    {
        // Once the used relife count reaches the maximum, the team only gets a tip.
        if (data.maxRelifeCount <= data.hasRelifeCount)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips2"));
        }
        else
        {
            GameNetBase.getNet<GuildFightNet>().OnRelifeTeam(data.teamId, () =>
            {
                // Army info is fetched again before the main view refreshes, so the refresh shows
                // the team after its relife.
                GameNetBase.getNet<GuildFightNet>().OnGetArmyInfo(() =>
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_relifeSuccess"));
                    (RootView as GuildFightMainView).Refresh();
                    Close();
                });
            });
        }
    }

    private void InitHeros(GfMyTeamData gdata, GameObject parent)
    {
        // Heroes are looked up in the bag by sid; a sid with no RoleData or no base config is
        // skipped, so a row can show fewer icons than the team lists.
        for (int i = 0; i < gdata.heros.Count; i++)
        {
            RoleData data = BagModel.inst.GetRoleDataBySid(gdata.heros[i]);
            if (data == null)
            {
                continue;
            }

            RoleConfig conf = data.baseData;
            if (conf == null)
                continue;
            GameObject go = NGUITools.AddChild(parent, mRoleItem);
            go.SetActive(true);

            Transform tt = go.transform;
            tt.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            tt.Find("zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(conf);
            Transform roletrans = tt.Find("hero");
            FUITexture heroTexture = roletrans.GetComponent<FUITexture>();
            heroTexture.load(RoleSkinModel.inst.GetRoleHeadPath(conf));
            // In guard mode, an all-dead team's heroes are tinted black; white keeps the normal
            // look in every other case.
            if (gdata.isAllDie && !mIsAttack)
                heroTexture.color = Color.black;
            else
                heroTexture.color = Color.white;
            // 英雄的星星数
            GameObject starPrefab = roletrans.Find("starPrefab").gameObject;
            UIGrid starGrid = roletrans.Find("starBack/starGrid").GetComponent<UIGrid>();
            // Old stars are cleared before one star is added per Star point; repositionNow lays
            // the grid out on its next update.
            Utils.clearChild(starGrid.transform);

            for (int j = 0; j < data.Star; j++)
            {
                GameObject star = NGUITools.AddChild(starGrid.gameObject, starPrefab);
                star.SetActive(true);
                star.transform.localPosition = Vector3.zero;
                star.transform.localScale = Vector3.one * 0.55f;
            }
            starGrid.repositionNow = true;

            // 等级
            roletrans.Find("lv").GetComponent<UILabel>().text = data.Lv.ToString();
            // 阶数
            roletrans.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(data.Stage);
            // 阶数加号
            GameUtils.SetPieceStageShow(roletrans.Find("StagePlus"), GameUtils.GetStagePlusByQuality(data.Stage, false), GameUtils.GetStagePlusByQuality(data.Stage, true), false);

            // The corner flag sprite comes straight from the role config's Corner value.
            UISprite attackFlag = tt.Find("attack").GetComponent<UISprite>();
            attackFlag.spriteName = conf.Corner;

        }
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    private void OnHelpClick(GameObject go)
    {
        // The rule widget is fetched through the root view and filled with the team rule config.
        CommonRuleWidget widget = RootView.GetWidgets<CommonRuleWidget>(RootView.ViewInfo.DicGet("CommonRuleWidget"), RootView.transform);
        widget.SetData(Lang.get("GuildFight_ruleTittle2"), GameConfig.getConfig<GFRuleTeamConfig>());
    }

    private void OnCityOccupy(params object[] args)
    {
        // A missing argument is ignored, and only an id equal to this view's city closes it.
        if (args == null || args.Length == 0)
            return;
        string cityId = args[0] as string;
        if (cityId == mCityid)
        {
            Close();
        }
    }
}
