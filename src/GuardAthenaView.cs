/*
 * Runs the Athena guard stage screen. Awake caches widgets and sub-view templates from
 * ViewInfo.TransfDic, and Start wires the buttons and global event listeners. OnShow and
 * RefreshData then hand off to OnGameListener and CheckFlow, which choose between a boss box, an
 * Athena box, the win screen, the next stage, or the enemy preview. Stage state is read from and
 * written to the shared GuardAthenaModel.inst. GuardAthenaNet requests (GetGuardInfo, Clear,
 * Fight) call back into RefreshBount or the battle scene. Most pop-ups start at zero scale or
 * inactive, and are tweened in or activated when their step of the flow is reached.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuardAthenaView : BaseView
{
    FUIButton g_help;
    FUIButton g_back;
    FUIButton g_fight;
    FUILabel g_fightLabel;
    FUIButton g_store;
    FUIButton g_enci;
    FUIButton g_guardAgain;
    FUIButton mAthenaBoxBtn;

    FUILabel g_star;
    GameObject g_starRoot;

    Transform g_enemyInfo;

    FUILabel g_restCount;

    Transform g_talk;
    FUILabel g_talkText;
    Transform g_skill;
    GameObject g_athenaPnl;
    FUIButton g_athenaBox;
    FUIButton g_bossBox;
    //女神箱子  和 胜利界面
    GameObject g_SuccessView;
    //女神血量条
    public FUIProgress UI_AthenaHP;
    UIGrid mBtnGrid;
    //领取女神箱子时动画
    Transform mAthenaBoxAnim;
    GameObject mAthenaBoxRedpoint;
    //技能界面
    Transform c_skillView;
    GameObject c_star;
    Transform c_Herald;
    Transform v_ChooseRole;
    Transform v_GoddessGift;
    Transform v_GoddessBox;
    Transform v_ShowHurt;
    Transform v_Help;
    Transform v_Item;
    Transform v_Herald;
    Transform v_Head;
    Transform v_GetAwardView;
    Transform v_AthenaBoxView;
    Transform v_AthenaSweepPreView;
    Transform v_roleModelView;
    Transform v_SkillView;
    GuardAthenaRoleModelView m_roleModelView;
    AthenaSkillView m_skillView;
    GoddessBoxView m_GoddessBoxView;
    GoddessGiftView g_GiftView;
    /// <summary>
    /// Resolves child widgets by path and hides the pop-ups: enemy info, talk bubble, both boxes
    /// and the success view. They are hidden by zero scale or deactivation so that later TweenScale
    /// calls can grow them from nothing. Sub-view templates are only looked up here; GetWidgets
    /// instantiates them on demand.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        var content = transform.Find("Content/AthenaUIContent");
        g_help = find<FUIButton>(content, "help");
        g_fight = find<FUIButton>(content, "fight");
        g_fightLabel = find<FUILabel>(content, "fight/Label");
        g_back = find<FUIButton>(content, "back");
        g_starRoot = content.Find("star").gameObject;
        g_star = find<FUILabel>(content, "star/bg/val");
        g_store = find<FUIButton>(content, "btnWidget/grid/store");
        g_enci = find<FUIButton>(content, "btnWidget/grid/enci");
        g_guardAgain = find<FUIButton>(content, "guardAgain");
        g_restCount = find<FUILabel>(content, "guardAgain/count");
        mAthenaBoxBtn = find<FUIButton>(content, "btnWidget/grid/athenaBox");
        mAthenaBoxRedpoint = mAthenaBoxBtn.transform.Find("redpoint").gameObject;
        mBtnGrid = find<UIGrid>(content, "btnWidget/grid");

        g_enemyInfo = content.Find("enemyInfo");
        // Kept at zero scale so that InitEnemyInfo's 0.5s TweenScale grows the panel up to
        // Vector3.one.
        g_enemyInfo.localScale = Vector3.zero;

        g_talk = content.Find("talk/talk");
        g_talkText = find<FUILabel>(g_talk, "val");
        g_talk.gameObject.SetActive(false);

        g_athenaPnl = find(transform, "Content/athenaBox");
        g_athenaBox = find<FUIButton>(transform, "Content/athenaBox/athenaBox");
        // Zero scale lets ShowAthenaBox pop the box in; its click handler sets the scale back to
        // zero for the next time.
        g_athenaBox.transform.localScale = Vector3.zero;
        g_athenaPnl.gameObject.SetActive(false);

        g_bossBox = find<FUIButton>(transform, "Content/bossBox");
        g_bossBox.transform.localScale = Vector3.zero;
        g_bossBox.gameObject.SetActive(false);

        g_skill = transform.Find("Content/SkillPanel/Skill");

        g_SuccessView = transform.Find("Content/SuccessView").gameObject;
        g_SuccessView.SetActive(false);

        UI_AthenaHP = find<FUIProgress>(content, "AthenaHP/HpRole");

        mAthenaBoxAnim = transform.Find("Content/athenaBoxAnimRoot/box");

        c_skillView = transform.Find("Conotent/SkillView");
        c_star = content.Find("star/star").gameObject;
        c_Herald = content.Find("Herald");
        v_ChooseRole = ViewInfo.TransfDic["ChooseRole"];
        v_GoddessGift = ViewInfo.TransfDic["GoddessGift"];
        v_GoddessBox = ViewInfo.TransfDic["GoddessBox"];
        v_ShowHurt = ViewInfo.TransfDic["ShowHurt"];
        v_Help = ViewInfo.TransfDic["Help"];
        v_Item = ViewInfo.TransfDic["Item"];
        v_Herald = ViewInfo.TransfDic["Herald"];
        v_Head = ViewInfo.TransfDic["UserHead"];
        v_roleModelView = ViewInfo.TransfDic["RoleModel"];
        v_GetAwardView = ViewInfo.TransfDic["GetAward"];
        v_SkillView = ViewInfo.TransfDic["SkillView"];
        v_AthenaBoxView = ViewInfo.TransfDic["AthenaBoxView"];
        v_AthenaSweepPreView = ViewInfo.TransfDic["AthenaSweepPreView"];

        var panel = gameObject.GetComponent<UIPanel>();
        // The panel stays hidden after Awake; Start raises its alpha to 1, possibly only after
        // async loading completes.
        panel.AlphaVisible = false;
        // Closing through the base view goes down the same scene-exit path as the back button.
        CloseCallBack = OnClickBack;
    }

    public void Finish()
    {
        base.Finish();
    }

    protected override void Start()
    {
        // When an AsyncCombiner exists, showing the panel waits for its completion calls;
        // otherwise the panel is shown at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                var panel = gameObject.GetComponent<UIPanel>();
                panel.alpha = 1f;
            });
        }
        else
        {
            var panel = gameObject.GetComponent<UIPanel>();
            panel.alpha = 1f;
        }

        base.Start();

        g_star.setText(GuardAthenaModel.inst.TotalStar.ToString());

        g_help.OnClickCallback = OnClickHelp;
        g_back.OnClickCallback = OnClickBack;
        g_store.OnClickCallback = OnClickStore;
        g_enci.OnClickCallback = OnClickEnci;
        g_fight.OnClickCallback = OnFight;
        mAthenaBoxBtn.OnClickCallback = OnAthenaBoxClick;
        g_guardAgain.OnClickCallback = OnClickResetGuard;

        LoadAthenaHP();

        // Star updates from elsewhere only relabel the counter. The five o'clock event runs the
        // daily reset handling below.
        AddEventListenerTarget(GlobalEvent.inst, eGuardAthenaEvent.StarUpdate, OnStarUpdate);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, TimeToFiveClock);
    }

    /// <summary>
    /// Both branches show the same message box and refetch guard info with 0 as the second
    /// argument. Only while the guard run is unfinished does the callback also tear down open
    /// sub-views and reset the model and stage display. A finished run only refreshes the
    /// remaining-reset label.
    /// </summary>
    private void TimeToFiveClock(params object[] args)
    {
        if (!GuardAthenaModel.inst.GuardOver)
        {
            #region 重置活动时检测女神箱子
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                zPos = -500,
                maxDepth = true,
                tag = "MessageBox",
                title = Lang.get("ScriptLang_287"),
                btns = Lang.get("sure"),
            });
            // The callback closes the gift, box, hurt and choose-role views so that none stays
            // open over the refreshed stage.
            GameNetBase.getNet<GuardAthenaNet>().GetGuardInfo(() =>
            {
                //刷新关卡信息.
                var v2 = GetShowedWidgets("GoddessGiftView", true);
                if (v2) v2.Close();
                var v3 = GetShowedWidgets("GoddessBoxView", true);
                if (v3) v3.Close();
                var v4 = GetShowedWidgets("ShowHurtRoleView", true);
                if (v4) v4.Close();
                var v5 = (ChooseRole)GetShowedWidgets("ChooseRole", true);
                if (v5)
                {
                    v5.CloseWiget();
                    // ChooseRole is opened with the role camera hidden (see OnFight), so the
                    // camera is restored when that view is force-closed.
                    m_roleModelView.roleCamera.gameObject.SetActive(true);
                }

                m_roleModelView.gameObject.SetActive(true);
                transform.Find("Content").gameObject.SetActive(true);

                // The model is reset before the count label and RefreshBount, so that both read
                // the post-reset values.
                GuardAthenaModel.inst.ResetModel();
                g_restCount.setText(Lang.get("GuardTimes", GuardAthenaModel.inst.ResetGuardNum.ToString()));
                RefreshBount();
                if (m_skillView)
                    m_skillView.DisposeSkill();
                IsClear = false;
            }, 0);

            #endregion
        }
        else
        {
            #region 重置活动时检测女神箱子
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                zPos = -500,
                maxDepth = true,
                tag = "MessageBox",
                title = Lang.get("ScriptLang_287"),
                btns = Lang.get("sure"),
            });
            GameNetBase.getNet<GuardAthenaNet>().GetGuardInfo(() =>
            {
                g_restCount.setText(Lang.get("GuardTimes", GuardAthenaModel.inst.ResetGuardNum.ToString()));
            }, 0);
            #endregion
        }
    }

    /// <summary>
    /// Waits one second after showing, then tells the guide system that this module has finished
    /// loading.
    /// </summary>
    void GuideDosomething()
    {
        DelayRun(1.0f, () =>{
            GuideModel.inst.OnModulesLoadComplete(GuideEnum.GuardAthenaView);
        });
    }

    /// <summary>
    /// Removes a still-pending OnGameListener timeout so it cannot fire after the view has closed.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        if (m_roleModelView != null)
            m_roleModelView.Close();

        if (SetTimeout.contains(OnGameListener))
            SetTimeout.remove(OnGameListener);
    }

    void OnStarUpdate(params object[] args)
    {
        g_star.setText(GuardAthenaModel.inst.TotalStar.ToString());
    }

    /// <summary>
    /// The skill view is rebuilt each time the view is shown. A finished run goes straight to
    /// CheckFlow(true). Otherwise the herald and star animation are prepared first, and then the
    /// battle-result handling runs.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();

        GuideDosomething();

        m_skillView = GetWidgets<AthenaSkillView>(v_SkillView, g_skill);
        //animation
        m_skillView.ShowSkill(1, 130);

        g_restCount.setText(Lang.get("GuardTimes", GuardAthenaModel.inst.ResetGuardNum.ToString()));

        SetFightLabel();

        if (GuardAthenaModel.inst.GuardOver)
        {
            CheckFlow(true);
        }
        else
        {
            InitHerald();

            CreateStars();

            // A GuardAthenaParam in ShowArgs means the view was opened with a battle result. In
            // that case OnGameListener is deferred through SetTimeout instead of running
            // immediately.
            if (ShowArgs.Length > 0 && ShowArgs[0] is GuardAthenaParam)
            {
                SetTimeout.add(1, OnGameListener);
            }
            else
            {
                OnGameListener();
            }
        }
    }

    /// <summary>
    /// Follows the same branching as OnShow, without the guide notice or skill view setup. It also
    /// rebuilds the herald directly instead of calling InitHerald.
    /// </summary>
    public void RefreshData()
    {
        SetFightLabel();

        if (GuardAthenaModel.inst.GuardOver)
        {
            CheckFlow(true);
        }
        else
        {
            Utils.clearChildImmediate(c_Herald);
            var heraldView = GetWidgets<HeraldView>(v_Herald, c_Herald);
            heraldView.Show(GuardAthenaModel.inst.GetCurrentBountData());

            CreateStars();

            if (ShowArgs.Length > 0 && ShowArgs[0] is GuardAthenaParam)
            {
                SetTimeout.add(1, OnGameListener);
            }
            else
            {
                OnGameListener();
            }
        }
    }

    /// <summary>
    /// With Method "OnNextGame" and Result 1, the flow continues with CheckFlow(true). With another
    /// result, if every guard role is dead, the enemy and roles are shown and the death animation
    /// plays; otherwise CheckFlow(true) runs. A param with any other Method does nothing. No param
    /// at all runs CheckFlow(false).
    /// </summary>
    void OnGameListener()
    {
        if (ShowArgs.Length > 0 && ShowArgs[0] is GuardAthenaParam)
        {
            GuardAthenaParam p = (GuardAthenaParam)ShowArgs[0];
            if (p.Method.Equals("OnNextGame"))
            {
                if (p.OverData.Result == 1)
                {
                    CheckFlow(true);
                }
                else
                {
                    if (GuardAthenaModel.inst.CheckGuardRoleAllDead())
                    {
                        InitEnemyInfo();
                        InitRoleModel(false, true);
                        if (m_roleModelView)
                            m_roleModelView.GuardAthenaDie();
                    }
                    else
                    {
                        CheckFlow(true);
                    }
                }
            }
        }
        else
        {
            CheckFlow(false);
        }
    }

    /// <summary>
    /// 检测流程
    /// </summary>
    /// <param name="state">state = true 代表粗段卉显示boss箱子</param>
    public void CheckFlow(bool state)
    {
        // Refreshes the star label and toggles the finished/unfinished widgets before any box or
        // stage is chosen.
        InfosController();

        if (state)
        {
            // Priority order is: unclaimed boss awards first, then an Athena box that is not
            // skipped, then the win screen or the next stage. Each box's click path ends by
            // calling CheckFlow(true) again, so the checks are re-evaluated after each box.
            var bount = GuardAthenaModel.inst.GetCurrentBountData();

            // Boss箱子
            if (bount.Pass && bount.EmemyInfo.BossAwards != null && !bount.EmemyInfo.AwardsIsGet)
            {
                ShowBossBox(bount);
                InitRoleModel();
            }
            else if (bount.Pass && bount.AthenaBox != null && !bount.AthenaBox.Skip) //女神箱子
            {
                ShowAthenaBox(bount);
                InitRoleModel();
            }
            else
            {
                if (GuardAthenaModel.inst.GuardOver)
                {
                    StartCoroutine(InitWinRoleModel());
                }
                else
                {
                    NextBount();
                }
            }
        }
        else
        {
            // The entry path without a battle result: the win screen if the run is over, otherwise
            // the current enemy plus both sides' models.
            var bount = GuardAthenaModel.inst.CheckBeforeBountAthenaBox();
            if (GuardAthenaModel.inst.GuardOver)
            {
                StartCoroutine(InitWinRoleModel());
            }
            else
            {
                InitEnemyInfo();
                InitRoleModel(true, true);
            }
        }
    }

    /// <summary>
    /// RefreshBount runs only after the server has returned the new guard info.
    /// </summary>
    void NextBount()
    {
        GameNetBase.getNet<GuardAthenaNet>().GetGuardInfo(RefreshBount);
    }

    /// <summary>
    /// Shows the talk bubble and pops the box in over 0.5s. The click handler is reassigned on
    /// every call so that it captures this bount. It hides the box and bubble before opening the
    /// box view.
    /// </summary>
    void ShowAthenaBox(GuardAthenBountData bount)
    {
        ShowAthenaTalk(true);

        g_athenaPnl.SetActive(true);
        g_athenaBox.gameObject.SetActive(true);
        TweenScale.Begin(g_athenaBox.gameObject, 0.5f, Vector3.one);

        g_athenaBox.OnClickCallback = (GameObject g) =>
        {
            g_athenaBox.transform.localScale = Vector3.zero;
            g_athenaBox.gameObject.SetActive(false);
            g_athenaPnl.SetActive(false);
            ShowAthenaTalk(false);
            OnClickAthenaBox(bount);
        };
    }

    /// <summary>
    /// Mirrors ShowAthenaBox for boss awards. The boss box has no separate panel to toggle.
    /// </summary>
    void ShowBossBox(GuardAthenBountData bount)
    {
        ShowAthenaTalk(true);
        g_bossBox.gameObject.SetActive(true);
        TweenScale.Begin(g_bossBox.gameObject, 0.5f, Vector3.one);

        g_bossBox.OnClickCallback = (GameObject g) =>
        {
            g_bossBox.transform.localScale = Vector3.zero;
            g_bossBox.gameObject.SetActive(false);
            ShowAthenaTalk(false);
            OnClickBossBox(bount);
        };
    }

    void ShowAthenaTalk(bool b)
    {
        g_talk.gameObject.SetActive(b);
    }

    /// <summary>
    /// Redraws everything that depends on the current stage, in this order: HP bar, widget
    /// visibility, herald, enemy info, both role models, fight label.
    /// </summary>
    void RefreshBount()
    {
        LoadAthenaHP();
        InfosController();
        InitHerald();
        InitEnemyInfo();
        InitRoleModel(true, true);
        SetFightLabel();
    }

    /// <summary>
    /// For a finished run, hides stars, fight, gift button and enemy info, clears the herald, and
    /// moves the reset button to (0, -310). Otherwise it shows them and calls ResetAnchors on the
    /// reset button. The grid is repositioned last because the gift button's visibility changes the
    /// button layout.
    /// </summary>
    void InfosController()
    {
        g_star.setText(GuardAthenaModel.inst.TotalStar.ToString());
        if (GuardAthenaModel.inst.GuardOver)
        {
            g_starRoot.gameObject.SetActive(false);
            g_fight.gameObject.SetActive(false);
            g_enci.gameObject.SetActive(false);
            g_enemyInfo.gameObject.SetActive(false);

            Utils.clearChild(c_Herald);
            g_guardAgain.transform.localPosition = new Vector3(0, -310);
        }
        else
        {
            g_starRoot.gameObject.SetActive(true);
            g_fight.gameObject.SetActive(true);
            g_enci.gameObject.SetActive(true);
            g_enemyInfo.gameObject.SetActive(true);
            var uiWidget = g_guardAgain.GetComponent<UIWidget>();
            uiWidget.ResetAnchors();
        }
        mBtnGrid.Reposition();
    }

    /// <summary>
    /// Clears the herald container immediately, then instantiates a fresh HeraldView for the
    /// current stage.
    /// </summary>
    private void InitHerald()
    {
        Utils.clearChildImmediate(c_Herald);
        var heraldView = GetWidgets<HeraldView>(v_Herald, c_Herald);
        var bountData = GuardAthenaModel.inst.CheckBeforeBountAthenaBox();
        heraldView.Show(GuardAthenaModel.inst.GetCurrentBountData());
    }

    /// <summary>
    /// Starts the grow-in tween, then fills stage number, nickname and fighting power from the
    /// current stage's enemy data. It rebuilds the head widget from the enemy's style and level.
    /// </summary>
    void InitEnemyInfo()
    {
        TweenScale.Begin(g_enemyInfo.gameObject, 0.5f, Vector3.one);

        var data = GuardAthenaModel.inst.GetCurrentBountData();

        find<FUILabel>(g_enemyInfo, "Bount").setText(data.Bount.ToString());
        find<FUILabel>(g_enemyInfo, "name").setText(data.EmemyInfo.User.Nickname);
        find<FUILabel>(g_enemyInfo, "fight/val").setText(data.EmemyInfo.User.Fighting.ToString());

        var head = g_enemyInfo.Find("Head");
        Utils.clearChildImmediate(head);
        var userHead = GetWidgets<CommonUserHead>(v_Head, head);

        var u=new UserInfo(data.EmemyInfo.User.Style) { C_lv = data.EmemyInfo.User.Lv };
        userHead.ShowUserHead(u);
    }

    /// <summary>
    /// Shows the HP bar. An existing role model view is reused via Rest(); a new one is created
    /// only if none exists. Roles are loaded only when at least one flag is set, so the box
    /// branches of CheckFlow, which pass no flags, leave the view without loading roles.
    /// </summary>
    void InitRoleModel(bool showMyRole = false, bool showEnemy = false)
    {
        UI_AthenaHP.gameObject.SetActive(true);
        if (m_roleModelView)
        {
            m_roleModelView.Rest();
        }
        else
        {
            m_roleModelView = GetWidgets<GuardAthenaRoleModelView>(v_roleModelView, transform);
        }

        if (showMyRole || showEnemy)
        {
            m_roleModelView.LoadRole(showMyRole, showEnemy);
        }
    }

    /// <summary>
    /// Hides the HP bar and shows the success view. Unity treats a yielded integer like null, so
    /// the coroutine resumes on the next frame before adding the win roles.
    /// </summary>
    System.Collections.IEnumerator InitWinRoleModel()
    {
        UI_AthenaHP.gameObject.SetActive(false);
        g_SuccessView.SetActive(true);
        yield return 3;
        if (!m_roleModelView)
            m_roleModelView = GetWidgets<GuardAthenaRoleModelView>(v_roleModelView, transform);
        m_roleModelView.AddWinRoles();
    }

    /// <summary>
    /// 刷新女神血条
    /// </summary>
    public void LoadAthenaHP()
    {
        // The maximum is the count from GetCanFightRoles(true) and the value is the count from
        // GetCanFightRoles(false). For example, counts of 5 and 3 show the bar at 3 of 5.
        UI_AthenaHP.SetMaxValue(GuardAthenaModel.inst.GetCanFightRoles(true).Count);
        UI_AthenaHP.SetValue(GuardAthenaModel.inst.GetCanFightRoles(false).Count);
    }

    /// <summary>
    /// Does nothing until a role model view exists. If any wave can be swept, it opens the sweep
    /// preview instead of a battle. Otherwise it hides the role camera and Content and opens role
    /// selection, whose close button restores both.
    /// </summary>
    void OnFight(GameObject go)
    {
        if (null == m_roleModelView)
            return;
        bool needDoSweep = CheckIsSweep();
        if (needDoSweep)
        {
            GetWidgets<AthenaSweepPreView>(v_AthenaSweepPreView, transform);
        }
        else
        {
            CloseAllViewButMe = false;
            m_roleModelView.roleCamera.gameObject.SetActive(false);
            transform.Find("Content").gameObject.SetActive(false);

            var choose = GetWidgets<ChooseRole>(v_ChooseRole, transform);

            choose.InitData(trans =>
            {
                trans.Find("Content/close").GetComponent<FUIButton>().OnClickCallback = (g) =>
                {
                    m_roleModelView.roleCamera.gameObject.SetActive(true);
                    transform.Find("Content").gameObject.SetActive(true);
                    choose.CloseWiget();
                };
                var attackBtn = trans.Find("Content/attack").GetComponent<FUIButton>();
                attackBtn.OnClickCallback = (arg0) =>
                {
                    // Joins the chosen Sids with commas and trims the trailing comma. For example,
                    // Sids 11 and 12 give "11,12," and then "11,12". With no roles chosen, a tip
                    // is shown instead.
                    List<RoleData> roles = choose.GetChooseRole();
                    System.Text.StringBuilder key = new System.Text.StringBuilder();
                    for (int i = 0; i < roles.Count; i++)
                    {
                        key.Append(roles[i].baseData.Sid).Append(",");
                    }
                    if (roles.Count > 0)
                    {
                        var tmp = key.ToString().Substring(0, key.Length - 1);
                        GuardAthenaModel.inst.CacheBattleRoles(tmp);
                        // On the fight response, the attack button is disabled. The first element
                        // of the "msg" array then starts the battle scene, and entering that scene
                        // asynchronously shows the battle UI and closes this view.
                        GameNetBase.getNet<GuardAthenaNet>().Fight(tmp, msg=>{
                            attackBtn.isEnabled = false;
                            var arr = (ErlArray)((ErlArray)msg.getValue("msg")).Value[0];
                            SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.CacheProg, true);
                            BattleSceneManager.inst.InitBattleScene(arr, true);
                            BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, (args) => {
                                GlobalEvent.dispatchAsync(eEventName.BattleUIShow);
                                GlobalEvent.dispatchAsync(eEventName.GuardAthenaClose);
                            });
                        });
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ChooseRole"), Vector3.zero);
                    }
                };
            });
        }

    }

    void OnClickHelp(GameObject go)
    {
        GetWidgets<AthenaHelpView>(v_Help, transform);
    }

    /// <summary>
    /// Leaving goes through the scene-loading exit, and ExitSceneCall runs as its callback.
    /// </summary>
    void OnClickBack(GameObject go)
    {
        SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.ExitScene, new CallBack(ExitSceneCall));
    }

    /// <summary>
    /// Closes the role models and exits the battle scene before closing this full-screen view.
    /// </summary>
    void ExitSceneCall()
    {
        if (m_roleModelView)
            m_roleModelView.Close();
        BattleSceneManager.inst.ExitScene();
        CloseAndDispatchFullView();
    }

    /// <summary>
    /// Opens the guard store through a SyncUiEvent and calls TryFinish after the dispatch returns.
    /// </summary>
    void OnClickStore(GameObject go)
    {
        CloseAllViewButMe = true;
        var e = new SyncUiEvent(StoreType.GuardAthena);
        GlobalEvent.dispatch(eEventName.StoreNormalShow, e);
        e.TryFinish();
    }

    /// <summary>
    /// Hides the role model and Content while the gift view is open. The close callback restores
    /// the role texture alpha and Content, refreshes the skill view if present, and shows the roles
    /// again.
    /// </summary>
    void OnClickEnci(GameObject go)
    {
        if (null == m_roleModelView)
            return;
        m_roleModelView.DoHideRole(true);

        find<Transform>(gameObject, "Content").gameObject.SetActive(false);
        g_GiftView = GetWidgets<GoddessGiftView>(v_GoddessGift, transform);
        g_GiftView.SetCloseCall(() =>
        {
            m_roleModelView.roleTex.alpha = 1;
            find<Transform>(gameObject, "Content").gameObject.SetActive(true);
            if (m_skillView != null)
                m_skillView.Refresh(1);

            m_roleModelView.DoHideRole(false);
        });

    }

    void OnAthenaBoxClick(GameObject go)
    {
        GetWidgets<AthenaBoxView>(v_AthenaBoxView, transform);
    }

    int cdTimeForAgain = 0;
    /// <summary>
    /// Set true by OnGuardAgainCallback before the Clear request and false in the callbacks that
    /// finish a reset.
    /// </summary>
    bool IsClear = false;

    /// <summary>
    /// True only when more than 5 seconds have passed since lastClickTime. For example, last 1000
    /// and now 1005 gives false, while now 1006 gives true. The timestamp lives on the shared
    /// model, so the wait carries over if this view is reopened.
    /// </summary>
    bool CanClickAgain()
    {
        return STime.getNowUnixTime() - GuardAthenaModel.inst.lastClickTime > 5;
    }

    /// <summary>
    /// With no resets left, it offers a recharge button, which shows a tip if recharge is not yet
    /// open. Otherwise a click within the cooldown is ignored, and then a confirmation box is
    /// shown.
    /// </summary>
    void OnClickResetGuard(GameObject go)
    {
        if (GuardAthenaModel.inst.ResetGuardNum <= 0)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                content = Lang.get("TimesOverTips"),
                btns = Lang.get("checkPrivilegBtn"),
                callback = (int type, object[] args1) =>
                {
                    if (type == 1)
                    {
                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                        }
                        else
                            ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                    }
                }
            });

            return;
        }
        else
        {
            if (!CanClickAgain())
                return;
        }

        GlobalEvent.dispatch(eEventName.MessageBoxShow,
             new MessageBoxInfo()
             {
                 btns = Lang.get("cancelOrSure"),
                 content = Lang.get("ReGuard"),
                 callback = OnGuardAgainCallback
             });
    }

    /// <summary>
    /// Only button type 1 proceeds. It clears the sweep state in both the model and the per-user
    /// PlayerPrefs key. After the Clear response it resets the model and redraws the stage, the
    /// count and the fight label.
    /// </summary>
    void OnGuardAgainCallback(int type, object[] args)
    {
        if (type != 1)
            return;
        IsClear = true;
        g_SuccessView.SetActive(false);
        GuardAthenaModel.inst.SweepState = 0;
        PlayerPrefs.SetInt(UserInfoModel.inst.Uid + "_GuardAthenaSweep", 0);
        GameNetBase.getNet<GuardAthenaNet>().Clear(() =>
        {
            GuardAthenaModel.inst.ResetModel();
            g_restCount.setText(Lang.get("GuardTimes", GuardAthenaModel.inst.ResetGuardNum.ToString()));
            RefreshBount();
            GuardAthenaModel.inst.HasOpenBox = true;
            SetFightLabel();
            if(m_skillView)
                m_skillView.DisposeSkill();
            IsClear = false;
        });
        // The cooldown timestamp is taken when the request is sent, not when its response arrives.
        GuardAthenaModel.inst.lastClickTime = STime.getNowUnixTime();
    }

    /// <summary>
    /// The box view is created once and then reused. HasOpenBox is set to false only when it is
    /// first created. Closing the box reruns CheckFlow(true).
    /// </summary>
    void OnClickAthenaBox(GuardAthenBountData bountData)
    {
        if (null == m_GoddessBoxView)
        {
            m_GoddessBoxView = GetWidgets<GoddessBoxView>(v_GoddessBox, transform);
            GuardAthenaModel.inst.HasOpenBox = false;
        }

        m_GoddessBoxView.OpenBox(bountData, () =>
        {
            CheckFlow(true);
        });
    }

    /// <summary>
    /// Does nothing if no goddess box view has been opened yet.
    /// </summary>
    public void OnRefreshGoddessBoxView()
    {
        if (null != m_GoddessBoxView)
        {
            m_GoddessBoxView.onRefresh();
        }
    }

    /// <summary>
    /// Opens role selection directly, using the same close and attack handling as OnFight but
    /// without OnFight's sweep check.
    /// </summary>
    public void TurnToSelectRolePanel()
    {
        m_roleModelView.roleCamera.gameObject.SetActive(false);
        transform.Find("Content").gameObject.SetActive(false);

        var choose = GetWidgets<ChooseRole>(v_ChooseRole, transform);

        choose.InitData(trans =>
        {
            trans.Find("Content/close").GetComponent<FUIButton>().OnClickCallback = (g) =>
            {
                m_roleModelView.roleCamera.gameObject.SetActive(true);
                transform.Find("Content").gameObject.SetActive(true);
                choose.CloseWiget();
            };
            var attackBtn = trans.Find("Content/attack").GetComponent<FUIButton>();
            attackBtn.OnClickCallback = (arg0) =>
            {
                List<RoleData> roles = choose.GetChooseRole();
                System.Text.StringBuilder key = new System.Text.StringBuilder();
                for (int i = 0; i < roles.Count; i++)
                {
                    key.Append(roles[i].baseData.Sid).Append(",");
                }
                if (roles.Count > 0)
                {
                    var tmp = key.ToString().Substring(0, key.Length - 1);
                    GuardAthenaModel.inst.CacheBattleRoles(tmp);
                    GameNetBase.getNet<GuardAthenaNet>().Fight(tmp, msg =>
                    {
                        attackBtn.isEnabled = false;
                        var arr = (ErlArray)((ErlArray)msg.getValue("msg")).Value[0];
                        SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.CacheProg, true);
                        BattleSceneManager.inst.InitBattleScene(arr, true);
                        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, (args) => {
                            GlobalEvent.dispatchAsync(eEventName.BattleUIShow);
                            GlobalEvent.dispatchAsync(eEventName.GuardAthenaClose);
                        });
                    });
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ChooseRole"), Vector3.zero);
                }
            };
        });
    }

    /// <summary>
    /// Records the boss box state for this stage before showing its awards. Closing the award view
    /// reruns CheckFlow(true).
    /// </summary>
    void OnClickBossBox(GuardAthenBountData bount)
    {
        GuardAthenaModel.inst.SetBountBossBoxState(bount.Bount);
        CommonGetAwardView get = GetWidgets<CommonGetAwardView>(v_GetAwardView, transform);
        get.ShowAwards(bount.EmemyInfo.BossAwards, delegate() { CheckFlow(true); });
    }

    //检测是否可以快速扫荡
    bool CheckIsSweep()
    {
        // Sweeping is offered whenever the model reports at least one sweepable wave.
        int max = GuardAthenaModel.inst.GetCanSweepWave();
        return max > 0 ? true : false;
    }

    /// <summary>
    /// Switches the fight label between the sweep and fight texts. The same local variable is then
    /// reused for the Athena box red point.
    /// </summary>
    public void SetFightLabel()
    {
        bool needDoSweep = CheckIsSweep();
        if (needDoSweep)
            g_fightLabel.text = Lang.get("guardAthena_sweepLabel");
        else
            g_fightLabel.text = Lang.get("guardAthena_fightLabel");


        needDoSweep = GuardAthenaModel.inst.CheckAthenaBoxRedPoint();
        mAthenaBoxRedpoint.SetActive(needDoSweep);
    }

    #region anim
    /// <summary>
    /// Adds the pending award stars to TotalStar first. A count outside 1..3 returns before
    /// RestAwardStar, leaving AwardStar unchanged. Each star is placed at a layout point under a
    /// child named after the count; for example, count 2 uses "2/1" and "2/2".
    /// </summary>
    void CreateStars()
    {
        //创建下一颗星.
        GuardAthenaModel.inst.TotalStar += GuardAthenaModel.inst.AwardStar;
        var count = GuardAthenaModel.inst.AwardStar;
        Log.l("星星数量", count);
        if (count < 1 || count > 3) return;
        GuardAthenaModel.inst.RestAwardStar();
        for (int i = 0; i < count; ++i)
        {
            GameObject star = NGUITools.AddChild(g_starRoot, c_star);
            Transform sourcePoint = g_starRoot.transform.Find(count.ToString());
            Transform TargetPoint = sourcePoint.Find((i + 1).ToString());
            star.transform.position = TargetPoint.position;
            star.transform.localScale = TargetPoint.localScale;
            star.SetActive(true);
            // Starts are staggered 0.15s apart: 0.15s, 0.30s and 0.45s for three stars. The check
            // skips the move if this view has been destroyed in the meantime.
            DelayRun(0.15f + 0.15f * i, () =>
            {
                if (!this)
                    return;
                iTween.MoveTo(star, iTween.Hash(
                    "position", Vector3.zero,
                    "time", 0.5f,
                    "easeType", iTween.EaseType.linear,
                    "islocal", true,
                    "f_oncomplete", new CallBack<object>(MoveToPointComplete),
                    "f_oncompleteargs", star
                ));
            });
            // The star grows from its layout point's scale to full size while it waits to move.
            TweenScale ts = TweenScale.Begin(star, 0.5f, Vector3.one);
            ts.from = TargetPoint.localScale;
        }
    }

    /// <summary>
    /// Each arriving star adds one to the label, capped at TotalStar. For example, label 7 with
    /// TotalStar 9 becomes 8. The star object is then destroyed.
    /// </summary>
    void MoveToPointComplete(object sobj)
    {
        var v = g_star.text.ToInt() + 1;
        if (GuardAthenaModel.inst.TotalStar < v) v = GuardAthenaModel.inst.TotalStar;
        g_star.setText(v.ToString());
        var g = sobj as GameObject;
        GameObject.DestroyImmediate(g);
    }

    /// <summary>
    /// After 0.2s, it places the box animation at starPos and moves it to the box button in world
    /// space while shrinking it to 0.6 over 1s. It hides the animation at 1.1s if the view and
    /// object still exist.
    /// </summary>
    public void PlayAthenaBoxAnim(Vector3 starPos)
    {
        DelayRun(0.2f, () =>
        {
            mAthenaBoxAnim.position = starPos;
            mAthenaBoxAnim.gameObject.SetActive(true);

            Vector3 targetPos = mAthenaBoxBtn.transform.position;
            mAthenaBoxAnim.transform.localScale = Vector3.one;
            iTween.MoveTo(mAthenaBoxAnim.gameObject, iTween.Hash(
                "position", targetPos,
                "time", 1f,
                "islocal", false,
                "easeType", iTween.EaseType.linear
            ));
            iTween.ScaleTo(mAthenaBoxAnim.gameObject, iTween.Hash(
                "scale", new Vector3(0.6f, 0.6f, 1f),
                "time", 1f,
                "easeType", iTween.EaseType.linear
                ));


            SetTimeout.add(1.1f, () =>
            {
                if (this && mAthenaBoxAnim != null)
                    mAthenaBoxAnim.gameObject.SetActive(false);
            });
        });
    }

    /// <summary>
    /// Shows the Athena box red point only when the model's check says it is needed.
    /// </summary>
    public void CheckAthenaBoxRedPoint()
    {
        var needDoCheck = GuardAthenaModel.inst.CheckAthenaBoxRedPoint();
        mAthenaBoxRedpoint.SetActive(needDoCheck);
    }

    #endregion
}
