/*
 * Lists the player's teams so one can be sent to attack or guard a city. A caller passes the mode,
 * target city id and the view that opened it to SetData, which builds one entry per team in the
 * model's team list; each entry shows its heroes, guard hero, revive and attack counts and an
 * action button. In attack mode the button sends a fight request and acts on the reply: a string
 * reply shows a tip and may close views, an ErlArray reply starts battle scene loading. In guard
 * mode the button may first revoke the team from its present city after a confirm box, then guards
 * the model's selected city, reloads main info and refreshes the root view. The view also closes
 * itself when a city-occupied event names its city.
 */
using BattleSystem;
using UnityEngine;
using Lorbebex;
/// <summary>
///  军团战选择队伍
/// </summary>
public class GDSelectTeamView : BaseViewWidgets
{
    private Transform mContent;
    private FUIButton mCLoseBtn;
    private FUIButton mHelpBtn;
    private UIScrollView mScroll;
    private UIGrid mGrid;
    private GameObject mItem;
    private GameObject mRoleItem;

    private FUILabel mTittle;

    /// <summary>
    /// Template for the guard hero slot, added after a team's heroes when that team has one.
    /// </summary>
    private GameObject mGuardHero;

    private GuildDefinitelyModel mModel;

    /// <summary>
    /// Chosen by SetData; decides button text, tips, click action and whether dead heroes are
    /// tinted.
    /// </summary>
    private bool mIsAttack;
    private string mCityid;
    /// <summary>
    /// Opening view, closed together with this one when an attack reply says the city was occupied.
    /// </summary>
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
        mModel = GuildDefinitelyModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        mCLoseBtn.OnClickCallback = OnCloseClick;
        mHelpBtn.OnClickCallback = OnHelpClick;
        // The occupy event lets this view close itself when its target city is taken.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GDCityOccupy, OnCityOccupy);
    }

    /// <summary>
    /// Fields are set before InitData because entry building reads the mode and city id; entries
    /// are appended without clearing the grid, so each call adds a full set.
    /// </summary>
    public void SetData(bool isAttack,string cityId,BaseViewWidgets view)
    {
        mLastView = view;
        mIsAttack = isAttack;
        mCityid = cityId;
        InitData();
    }

    private void InitData()
    {
        for (int i = 0, icount = mModel.MyTeamDataList.Count; i < icount; i++)
        {
            InitTeam(i,mModel.MyTeamDataList[i]);
        }
    }

    private void InitTeam(int index, GfMyTeamData data)
    {
        GameObject item = NGUITools.AddChild(mGrid.gameObject, mItem);
        item.SetActive(true);
        Transform tran = item.transform;
        UISprite teamBg = tran.Find("teamBg").GetComponent<UISprite>();
        // The first team gets a red background and all others green.
        if(index == 0)
            teamBg.spriteName = "bottom_red";
        else
            teamBg.spriteName = "bottom_green";  
        // The team name key is built from the position, e.g. index 0 reads "GuildFight_teamName1".
        tran.Find("teamBg/team").GetComponent<FUILabel>().setText(Lang.get("GuildFight_teamName" + (index + 1)));

        UIGrid grid = tran.Find("scroll/grid").GetComponent<UIGrid>();

        InitHeros(data, grid.gameObject);
        //守护英雄
        if (!string.IsNullOrEmpty(mModel.GuardHeros[index]) && !mModel.GuardHeros[index].Equals("0"))
        {
            GameObject obj = NGUITools.AddChild(grid.gameObject, mGuardHero);
            obj.SetActive(true);
            RoleConfig rcfg = GameConfig.get<RoleConfig>(mModel.GuardHeros[index]);
            // A guard id with no role config still adds the slot, but with no icon loaded.
            if (rcfg != null)
            {
                obj.transform.Find("icon").GetComponent<FUITexture>().load(rcfg.icon, null, true);
            }
        }
        // Laid out once after both the heroes and any guard slot are added.
        grid.Reposition();

        // Shows remaining revives over the maximum, e.g. max 3 and used 1 shows "2" and "3";
        // attack counts below follow the same rule.
        tran.Find("relifeTime").GetComponent<FUILabel>().setText(Lang.get("GuildDefinitely_relifeName",
            new object[] { (data.maxRelifeCount - data.hasRelifeCount).ToString(),data.maxRelifeCount.ToString() }));
        tran.Find("attackTime").GetComponent<FUILabel>().setText(Lang.get("GuildFight_attackName",
            new object[] { (data.maxFightCount - data.hasFightCount).ToString(), data.maxFightCount.ToString() }));

        FUILabel tips = tran.Find("tips").GetComponent<FUILabel>();
        UISprite icon = tran.Find("tips/icon").GetComponent<UISprite>();
        FUIButton btn = tran.Find("attackBtn").GetComponent<FUIButton>();
        FUILabel btnLabel = tran.Find("attackBtn/Label").GetComponent<FUILabel>();
        if (mIsAttack)
        {
            tips.gameObject.SetActive(true);
            tips.setText(Lang.get("GuildFight_needPropLabel", new object[] { "1" }));
            icon.spriteName = "attack";
            mTittle.setText(Lang.get("GuildFight_selectAttackTeam"));
            btnLabel.setText(Lang.get("GuildFight_teamAttackLabel"));
            btn.OnClickCallback = (c1) =>
            {
                AttackClick(data);
            };
        }
        else
        {
            // Guarding the player's own birth city hides the tip and uses a separate button label.
            if (mCityid == mModel.GetMyBirthCityId())
            {
                tips.gameObject.SetActive(false);
                btnLabel.setText(Lang.get("GuildFight_tips31"));
            }
            else
            {
                tips.gameObject.SetActive(true);
                btnLabel.setText(Lang.get("GuildFight_teamGuardLabel"));
            }
            
            mTittle.setText(Lang.get("GuildFight_selectGuardTeam"));
            tips.setText(Lang.get("GuildFight_needPropLabel", new object[] { "1" }));
            icon.spriteName = "relife";
            // The lambda captures this entry's transform and data so the click updates the right
            // entry.
            btn.OnClickCallback = (c2) =>
            {
                GuardClick(tran,data);
            };
        }
    }

    private void AttackClick(GfMyTeamData data)
    {
        CallBack<object> callback = dobj =>
        {
            // A string reply is a result code: "occupy" closes the opening view and this one with
            // a tip, "maincity" shows a tip only, any other string does nothing.
            if (dobj is string)
            {
                if ((string)dobj == "occupy")
                {
                    if (mLastView != null) mLastView.Close();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips1"));
                    Close();
                }
                else if ((string)dobj == "maincity")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips30"));
                }
            }
            else if (dobj is ErlArray)
            {
                //在战斗Loading加载之前先关闭军团战的界面
                SceneLoadingModel.inst.OnSetLoadingCallBack(new CallBack(() =>
                {
                    GlobalEvent.dispatch(eEventName.GuildDefinitelyFightViewClose);
                }));
                // Loads the battle scene with a fixed level config, passing the reply array as its
                // data.
                SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>("37002"), dobj as ErlArray);
            }
        };
        GameNetBase.getNet<GuildDefinitelyNet>().OnFight(mCityid, data.teamId, callback);
    }

    private void GuardClick(Transform tran,GfMyTeamData data)
    {
        // Shared success step for all guard paths: reloads main info, then updates this entry,
        // refreshes the root view, shows a tip, closes this view and the city detail view by its
        // object name.
        CallBack call = () =>
        {
            GameNetBase.getNet<GuildDefinitelyNet>().OnGetMainInfo(
                    () =>
                    {
                        // Outside the birth city a guard uses one revive, counted locally so the
                        // label is right at once.
                        if (mCityid != mModel.GetMyBirthCityId())
                            data.hasRelifeCount++;
                        tran.Find("relifeTime").GetComponent<FUILabel>().setText(Lang.get("GuildDefinitely_relifeName",
                            new object[] { (data.maxRelifeCount - data.hasRelifeCount).ToString(), data.maxRelifeCount.ToString() }));
                        //刷新主界面并关闭城池详情界面
                        GuildDefinitelyFightView rootview = (GuildDefinitelyFightView)RootView;
                        rootview.Refresh();
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_hadGuardTip4"));
                        Close();
                        rootview.CloseOneView("GuildFightCityDetailView(Clone)");
                    }
                );
        };
        // The team already sits in this city, so only a tip is shown and no request is sent.
        if (mCityid == data.cityId)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips11"));
        }
        else if (!string.IsNullOrEmpty(data.cityId)&& data.cityId != mModel.GetMyBirthCityId())
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = Lang.get("cancelOrSureSpace"),
                content = Lang.get("GuildFight_tips12"),
                title = "",
                callback = (int type, object[] args) =>
                {
                    // Type 1 is the confirm button; any other choice leaves the team where it is.
                    if (type == 1)
                    {
                        if(mCityid == mModel.GetMyBirthCityId())
                        {
                            // Guarding the birth city only revokes the team from its present city
                            // before the shared step.
                            GameNetBase.getNet<GuildDefinitelyNet>().OnRevokeTeam(data.teamId, call);
                        }
                        else
                        {
                            // Moving elsewhere needs a revive left; with none, only a tip is
                            // shown.
                            if (data.hasRelifeCount >= data.maxRelifeCount)
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips34"));
                            }
                            else
                            {
                                GameNetBase.getNet<GuildDefinitelyNet>().OnRevokeTeam(data.teamId,
                                () =>
                                {
                                    // After revoking, the team is sent to the model's currently
                                    // selected city, not to mCityid.
                                    GameNetBase.getNet<GuildDefinitelyNet>().OnGuardTeamInCity(mModel.CurSelectCity,
                                            Utils.StrToInt(data.teamId), call);
                                }
                                );
                            }

                        }

                    }

                }
            });
        }else
            GameNetBase.getNet<GuildDefinitelyNet>().OnGuardTeamInCity(mModel.CurSelectCity,Utils.StrToInt(data.teamId), call);
    }

    private void RelifeClick(GfMyTeamData data)
    {
        // With no revives left only a tip is shown; otherwise revive, reload main info, refresh
        // the root view and close.
        if (data.maxRelifeCount <= data.hasRelifeCount)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips2"));
        }
        else
        {
            GameNetBase.getNet<GuildDefinitelyNet>().OnRelifeTeam(data.teamId,
                () =>
                {
                    GameNetBase.getNet<GuildDefinitelyNet>().OnGetMainInfo(
                        () =>
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_relifeSuccess"));
                            (RootView as GuildDefinitelyFightView).Refresh();
                            Close();
                        }
                     );
                }
            );
        }
    }

    private void InitHeros(GfMyTeamData gdata,GameObject parent)
    {
        // Heroes missing from the bag or without a config are skipped, so a team may show fewer
        // icons than ids.
        for (int i = 0; i < gdata.heros.Count; i++)
        {
            RoleData roleinfo = BagModel.inst.GetRoleDataBySid(gdata.heros[i]);
            if (roleinfo == null)
                continue;
            RoleConfig configInfo = roleinfo.baseData;
            if (configInfo == null) continue;

            GameObject roleItem = NGUITools.AddChild(parent, mRoleItem);
            roleItem.SetActive(true);
            Transform tran = roleItem.transform;
            tran.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            //站位
            tran.Find("zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(configInfo);
            //英雄头像
            Transform heroBgTran = tran.Find("hero");
            FUITexture heroImg = heroBgTran.GetComponent<FUITexture>();
            
                heroImg.load(RoleSkinModel.inst.GetRoleHeadPath(configInfo), null, true);
            
            
            // In guard mode a team whose heroes all died shows their heads tinted black; attack
            // mode always shows them normally.
            if (gdata.isAllDie && !mIsAttack) heroImg.color = Color.black;
            else
                heroImg.color = Color.white;
            //星星
            GameObject starPrefab = heroBgTran.Find("starPrefab").gameObject;
            UIGrid starGrid = heroBgTran.Find("starBack/starGrid").GetComponent<UIGrid>();
            // Old stars are removed first, then one star is added per star level of the hero.
            Utils.clearChild(starGrid.transform);
            for (int starCount = 0; starCount < roleinfo.Star; starCount++)
            {
                GameObject starItem = NGUITools.AddChild(starGrid.gameObject, starPrefab);
                starItem.SetActive(true);
                starItem.transform.localPosition = Vector3.zero;
                starItem.transform.localScale = Vector3.one * 0.55f;//重置缩放值
            }
            // Asks the grid to lay out its stars on its next update rather than at once.
            starGrid.repositionNow = true;
            //英雄等级
            heroBgTran.Find("lv").GetComponent<UILabel>().text = roleinfo.DisplayLv.ToString();
            heroBgTran.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(roleinfo.Stage);
            GameUtils.SetPieceStageShow(heroBgTran.Find("StagePlus"), GameUtils.GetStagePlusByQuality(roleinfo.Stage, false),
                                GameUtils.GetStagePlusByQuality(roleinfo.Stage, true), false);

            UISprite camp1 = tran.Find("attack").GetComponent<UISprite>();
            camp1.spriteName = configInfo.Corner;
        }
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    private void OnHelpClick(GameObject go)
    {
        // Opens the shared rule widget under the root view and fills it with the team rule config.
        CommonRuleWidget ruleWid = RootView.GetWidgets<CommonRuleWidget>(RootView.ViewInfo.DicGet("CommonRuleWidget"), RootView.transform);
        ruleWid.SetData(Config.getConfig<GDRuleTeamConfig>());
    }

    private void OnCityOccupy(params object[] args)
    {
        // args[0] is the occupied city id; a non-string value becomes null and only matches when
        // mCityid is null too.
        if (args == null || args.Length==0) return;
        string centerCityId = args[0] as string;
        if (centerCityId == mCityid)
        {
            Close();
        }
    }
}
