/*
 * Drives the battle screen's guard panels and the title bar with its HP bars. SetShowGuard is the
 * entry point for guards. It collects the scene's guard buffs into _guardBuffList, fills three
 * own-side guard slots, then calls EnemyGuardShow for the opponent's slots and GuardShowUI to
 * apply the folded or unfolded layout, which OnGuardShowClicked and SetGuardShow later toggle.
 * InitFighterEx wires the title bar, give-up dialog and skip button and ends with
 * LoadBattleHp(true), after which LoadBattleHp refreshes the bars on each call. Many branches
 * depend on m_sceneType: some modes show one guard picked by the scene script's CompanyIndex,
 * while team modes show the whole guard list.
 */
using System;
using System.Collections.Generic;
using BattleSystem;
using static Def;
using UnityEngine;

public partial class BattleView : BaseView
{
    /// <summary>
    /// Finds the first guard buff whose RoleData.Uid equals the role's Uid by a linear scan of
    /// _guardBuffList. It yields null when the list hasn't been built yet or nothing matches, and
    /// callers pass that null straight to initWidget. SetShowGuard rebuilds the list, so lookups
    /// made before that call see no buffs.
    /// </summary>
    private GuardBuff getRoleToBuff(BattleRoleData role)
    {
        if (_guardBuffList != null)
        {
            for (int i = 0; i < _guardBuffList.Count; i++)
            {
                if (_guardBuffList[i].RoleData.Uid == role.Uid)
                {
                    return _guardBuffList[i];
                }
            }
        }
        return null;
    }

    #region 对手守护战显示问题

    //对手的守护战是否展示
    private void EnemyGuardShow()
    {
        // Starts hidden so that every scene type outside the list below leaves the enemy widget
        // off and isEnemyGuardShow false, which GuardShowUI and SetGuardShow both read.
        enemyGuardWidget.SetActive(false);
        isEnemyGuardShow = false;

        // CrystalBattle counts only when IsBoos is false.
        if (m_sceneType == Def.eSceneType.PVP || m_sceneType == Def.eSceneType.GuildFight ||
             m_sceneType == Def.eSceneType.HonourWar_Sifting || m_sceneType == Def.eSceneType.HonourWar_Finals ||
             m_sceneType == Def.eSceneType.Galaxy || m_sceneType == Def.eSceneType.GuildDefinitely ||
             m_sceneType == Def.eSceneType.ServerWar || m_sceneType == Def.eSceneType.SpaceTimeBattle2 ||
             (m_sceneType == Def.eSceneType.CrystalBattle && !CrystalBattleModel.Inst.IsBoos))
        {
            enemyGuardWidget.SetActive(true);
            isEnemyGuardShow = true;

            // With no enemy guards at all, the slots still get a widget, shown as empty or locked
            // depending on the mode.
            if (BattleSceneManager.inst.Scene.EnemyGuardRoles.Count <= 0)
            {
                // && binds tighter than ||, so this reads (not one of the seven team modes) ||
                // CrystalBattle. Inside the outer check that leaves only PVP and non-boss
                // CrystalBattle, which show a single guard chosen by CompanyIndex; the other modes
                // show the full list.
                if (m_sceneType != Def.eSceneType.GuildFight
                     && m_sceneType != Def.eSceneType.HonourWar_Sifting
                     && m_sceneType != Def.eSceneType.HonourWar_Finals
                     && m_sceneType != Def.eSceneType.Galaxy
                     && m_sceneType != Def.eSceneType.GuildDefinitely
                     && m_sceneType != Def.eSceneType.ServerWar
                     && m_sceneType != Def.eSceneType.SpaceTimeBattle2
                     || m_sceneType == Def.eSceneType.CrystalBattle)
                {
                    // Single-slot modes: slot 0 shows as an empty guard (NoRole) and every later
                    // slot as locked (NoOpen).
                    for (int i = 0; i < enemyGuardObj.Length; i++)
                    {
                        if (i == 0)
                        {
                            BattleGuardPrefab item = enemyGuardObj[i].AddComponent<BattleGuardPrefab>();
                            item.initWidget(null, BattleGuardRoleType.BGRT_NoRole);
                        }
                        else
                        {
                            BattleGuardPrefab item = enemyGuardObj[i].AddComponent<BattleGuardPrefab>();
                            item.initWidget(null, BattleGuardRoleType.BGRT_NoOpen);
                        }
                    }
                }
                else
                {
                    // Full-list modes with no guards show every slot as an empty guard rather than
                    // locked.
                    for (int i = 0; i < enemyGuardObj.Length; i++)
                    {
                        BattleGuardPrefab item = enemyGuardObj[i].AddComponent<BattleGuardPrefab>();
                        item.initWidget(null, BattleGuardRoleType.BGRT_NoRole);
                    }
                }
            }
            else
            {
                List<BattleRoleData> E_guardRoles = new List<BattleRoleData>();

                if (m_sceneType != Def.eSceneType.GuildFight
                     && m_sceneType != Def.eSceneType.HonourWar_Sifting
                     && m_sceneType != Def.eSceneType.HonourWar_Finals
                     && m_sceneType != Def.eSceneType.Galaxy
                     && m_sceneType != Def.eSceneType.GuildDefinitely
                     && m_sceneType != Def.eSceneType.ServerWar
                     && m_sceneType != Def.eSceneType.SpaceTimeBattle2
                     || m_sceneType == Def.eSceneType.CrystalBattle)
                {
                    // Takes only the guard at the scene script's CompanyIndex; an index past the
                    // list adds a null entry, which becomes a NoRole slot below. E.g. CompanyIndex
                    // 2 with 2 enemy guards adds null.
                    if (BattleSceneManager.inst.Scene.SceneScript.CompanyIndex < BattleSceneManager.inst.Scene.EnemyGuardRoles.Count)
                    {
                        E_guardRoles.Add(BattleSceneManager.inst.Scene.EnemyGuardRoles[BattleSceneManager.inst.Scene.SceneScript.CompanyIndex]);
                    }
                    else
                    {
                        E_guardRoles.Add(null);
                    }
                }
                else
                {
                    // Assigns the scene's list itself rather than a copy; the loop below only
                    // reads it.
                    E_guardRoles = BattleSceneManager.inst.Scene.EnemyGuardRoles;
                }

                // Slot rules: below count with a role shows that role with its guard buff, below
                // count with null shows NoRole, and at or past count shows NoOpen. With one picked
                // guard and 3 entries in enemyGuardObj, slot 0 holds the guard and slots 1 and 2
                // are locked.
                int count = E_guardRoles.Count;
                for (int i = 0; i < enemyGuardObj.Length; i++)
                {
                    if (i < count)
                    {
                        BattleRoleData role = E_guardRoles[i];
                        if (role != null)
                        {
                            BattleGuardPrefab item = enemyGuardObj[i].AddComponent<BattleGuardPrefab>();
                            item.initWidget(role, BattleGuardRoleType.BGRT_Role, getRoleToBuff(role));
                        }
                        else
                        {
                            BattleGuardPrefab item = enemyGuardObj[i].AddComponent<BattleGuardPrefab>();
                            item.initWidget(role, BattleGuardRoleType.BGRT_NoRole);
                        }
                    }
                    else
                    {
                        BattleGuardPrefab item = enemyGuardObj[i].AddComponent<BattleGuardPrefab>();
                        item.initWidget(null, BattleGuardRoleType.BGRT_NoOpen);
                    }
                }
            }

        }
    }

    #endregion

    #region 我方守护战显示情况
    private void SetShowGuard()
    {
        // Own-side guards are handled only for these scene types; any other type hides both guard
        // widgets and clears isEnemyGuardShow.
        if (m_sceneType == Def.eSceneType.PVE || m_sceneType == Def.eSceneType.CLOTHTRIAL || m_sceneType == Def.eSceneType.PVP ||
              m_sceneType == Def.eSceneType.BOSSFIGHT || m_sceneType == Def.eSceneType.GuildFight ||
              m_sceneType == Def.eSceneType.HonourWar_Sifting || m_sceneType == Def.eSceneType.HonourWar_Finals ||
              m_sceneType == Def.eSceneType.Galaxy || m_sceneType == Def.eSceneType.GuildDefinitely ||
              m_sceneType == Def.eSceneType.EmFuBen || m_sceneType == Def.eSceneType.ServerWar ||
              m_sceneType == Def.eSceneType.SpaceTimeBattle2 || m_sceneType == Def.eSceneType.CrystalBattle)
        {
            // Rebuilt before any slot is filled, because getRoleToBuff reads this list both here
            // and in EnemyGuardShow.
            _guardBuffList = new List<BattleSystem.GuardBuff>();
            int count = BattleSceneManager.inst.Scene.SceneBuff.Count;
            for (int i = 0; i < count; i++)
            {
                // Only GuardBuff instances are kept; other scene buffs are skipped.
                if (BattleSceneManager.inst.Scene.SceneBuff[i] is BattleSystem.GuardBuff)
                {
                    _guardBuffList.Add((BattleSystem.GuardBuff)BattleSceneManager.inst.Scene.SceneBuff[i]);
                }
            }

            List<BattleSystem.BattleRoleData> guardRoles = new List<BattleRoleData>();

            // Same grouping as in EnemyGuardShow. PVE, CLOTHTRIAL, PVP, BOSSFIGHT, EmFuBen and
            // CrystalBattle take the one guard at CompanyIndex, and the seven team modes take the
            // whole GuardRoles list.
            if (m_sceneType != Def.eSceneType.GuildFight
                && m_sceneType != Def.eSceneType.HonourWar_Sifting
                && m_sceneType != Def.eSceneType.HonourWar_Finals
                && m_sceneType != Def.eSceneType.Galaxy
                && m_sceneType != Def.eSceneType.GuildDefinitely
                && m_sceneType != Def.eSceneType.ServerWar
                && m_sceneType != Def.eSceneType.SpaceTimeBattle2
                || m_sceneType == Def.eSceneType.CrystalBattle)
            {
                if (BattleSceneManager.inst.Scene.SceneScript.CompanyIndex < BattleSceneManager.inst.Scene.GuardRoles.Count)
                {
                    guardRoles.Add(BattleSceneManager.inst.Scene.GuardRoles[BattleSceneManager.inst.Scene.SceneScript.CompanyIndex]);
                }
                else
                {
                    guardRoles.Add(null);
                }
            }
            else
            {
                guardRoles = BattleSceneManager.inst.Scene.GuardRoles;
            }

            Utils.clearChild(GuardNode.transform);

            // guardRoles can be null only in the full-list branch, where it is the scene's
            // GuardRoles reference. m_isShowGuard being false also hides the own widget.
            if (guardRoles != null && m_isShowGuard)
            {
                GuardWidget.SetActive(true);
                count = guardRoles.Count;

                // There are always three own-side slots, laid out at x = 0, 75 and 150. count
                // decides which slots hold roles, which are empty and which are locked, using the
                // same rules as EnemyGuardShow.
                for (int i = 0; i < 3; i++)
                {
                    GameObject item = NGUITools.AddChild(GuardNode.gameObject, m_BattleGuardPrefab);
                    item.SetActive(true);
                    item.transform.localPosition = new Vector3(75 * i, 0f, 0f);
                    if (i < count)
                    {
                        BattleRoleData role = guardRoles[i];
                        if (role != null)
                        {
                            BattleGuardPrefab guiItem = item.AddComponent<BattleGuardPrefab>();
                            guiItem.initWidget(role, BattleGuardRoleType.BGRT_Role, getRoleToBuff(role));
                        }
                        else
                        {
                            BattleGuardPrefab guiItem = item.AddComponent<BattleGuardPrefab>();
                            guiItem.initWidget(role, BattleGuardRoleType.BGRT_NoRole);
                        }
                    }
                    else
                    {
                        BattleGuardPrefab guiItem = item.AddComponent<BattleGuardPrefab>();
                        guiItem.initWidget(null, BattleGuardRoleType.BGRT_NoOpen);
                    }
                }
            }
            else
            {
                GuardWidget.SetActive(false);
            }

            // Enemy slots are set up after _guardBuffList is filled. GuardShowUI runs last because
            // it reads the isEnemyGuardShow value that EnemyGuardShow has just set.
            EnemyGuardShow();
            GuardShowUI();

        }
        else
        {
            GuardWidget.SetActive(false);
            enemyGuardWidget.SetActive(false);
            isEnemyGuardShow = false;
        }

        if (m_sceneType == Def.eSceneType.ACT_FB || m_sceneType == Def.eSceneType.SaintiaCopy)
        {
            GuardWidget.SetActive(false);
        }
    }

    /// <summary>
    /// Unfolded (isGuardShow and m_isShowGuard) moves GuardWidget to x -50, mirrors the toggle
    /// sprite and shows the slots and background; it re-shows the enemy widget only when
    /// isEnemyGuardShow is set. Folded moves it to x -282, hides the slots through alpha 0 and
    /// always hides the enemy widget.
    /// </summary>
    private void GuardShowUI()
    {
        if (isGuardShow && m_isShowGuard)
        {
            GuardWidget.transform.localPosition = new Vector3(-50f, 0f, 0f);
            GuardButtonSprite.gameObject.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
            GuardNode.alpha = 1f;
            BGSprite.SetActive(true);
            if (isEnemyGuardShow) enemyGuardWidget.SetActive(true);
        }
        else
        {
            GuardWidget.transform.localPosition = new Vector3(-282f, 0f, 0f);
            GuardButtonSprite.gameObject.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
            GuardNode.alpha = 0f;
            BGSprite.SetActive(false);
            enemyGuardWidget.SetActive(false);
        }
    }

    /// <summary>
    /// Flips the fold state and re-applies the layout; the guard slots themselves are not rebuilt.
    /// </summary>
    private void OnGuardShowClicked(GameObject obj)
    {
        isGuardShow = !isGuardShow;
        GuardShowUI();
    }

    /// <summary>
    /// Shows or hides the guard panels for the same scene types as SetShowGuard; for other types
    /// the widgets are left unchanged.
    /// </summary>
    private void SetGuardShow(bool b)
    {
        if (m_sceneType == Def.eSceneType.PVE || m_sceneType == Def.eSceneType.CLOTHTRIAL || m_sceneType == Def.eSceneType.PVP ||
              m_sceneType == Def.eSceneType.BOSSFIGHT || m_sceneType == Def.eSceneType.GuildFight ||
              m_sceneType == Def.eSceneType.HonourWar_Sifting || m_sceneType == Def.eSceneType.HonourWar_Finals ||
              m_sceneType == Def.eSceneType.Galaxy || m_sceneType == Def.eSceneType.GuildDefinitely ||
              m_sceneType == Def.eSceneType.EmFuBen || m_sceneType == Def.eSceneType.ServerWar ||
              m_sceneType == Def.eSceneType.SpaceTimeBattle2 || m_sceneType == Def.eSceneType.CrystalBattle)
        {
            GuardWidget.SetActive(b);
            // The enemy widget needs all four flags: unfolded, asked to show, enemy guards enabled
            // for this mode, and own guards enabled.
            if (isGuardShow && b && isEnemyGuardShow && m_isShowGuard) enemyGuardWidget.SetActive(true);
            else enemyGuardWidget.SetActive(false);
            // Showing never overrides m_isShowGuard: with b true and m_isShowGuard false, the
            // widget activated above is turned off again.
            if (b)
                GuardWidget.SetActive(m_isShowGuard);
        }
    }

    #endregion
    #region 表层方法部分

    /// <summary>
    /// Besides FighterEx, this setup also serves ClimbTower and any other scene type that calls it;
    /// those take their condition text from LevelConditionConfig. It ends with LoadBattleHp(true),
    /// the pass that sets the bars' max values.
    /// </summary>
    private void InitFighterEx()
    {
        m_tittle = transform.Find("Content/Tittle/FighterEx").gameObject;
        m_tittle.gameObject.SetActive(true);

        UI_TimeLabel = find<FUILabel>(m_tittle, "Time");
        m_pauseButton = find<FUIButton>(m_tittle, "PauseBtn");
        Transform Info = find<Transform>(m_tittle, "Info");
        m_bossIcon = find<FUITexture>(Info, "icon");
        UI_BossHP = find<FUIProgress>(Info, "Hp");

        // ClimbTower hides the boss info block (icon and HP bar).
        if (m_sceneType == Def.eSceneType.ClimbTower) Info.gameObject.SetActive(false);

        //神兵战武器生命
        ArtifactBloodNum = m_tittle.transform.Find("Current/hpPercent").GetComponent<FUILabel>();
        // The Current block shows the player's icon, nickname, level and liking coefficient.
        Transform tr = m_tittle.transform.Find("Current");
        tr.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(UserInfoModel.inst.Style));
        tr.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
        tr.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());

        tr.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", HeroLikingModel.Inst.GetSomeRolesCoefficientValueByRoleSidList().ToString());

        string condition = "";
        if (m_sceneType == Def.eSceneType.FighterEx)
        {
            FighterExamLevelConfig config = FighterExamModel.inst.GetCurrentLevel().baseData;
            condition = config.condition;
            // When conType is 4, conData is stored in mFighterExNoSuperTime and mIsFifhterEx is
            // set; ResetFighterExSuperSkill later clears that flag on every battle box item.
            if (config.conType == 4)
            {
                mFighterExNoSuperTime = config.conData;
                mIsFifhterEx = true;
            }
            // The skip button is visible only when OpenSkipFight allows it, and its click handler
            // below is attached only while it is active.
            bool openedSkip = FighterExamModel.inst.OpenSkipFight();
            mSkipButton.gameObject.SetActive(openedSkip);
            if (openedSkip)
            {
                // A non-empty skipTips gives the button its disabled look and stores the tip
                // that later locks the skip.
                if (!string.IsNullOrEmpty(config.skipTips))
                {
                    UpdateSkipBtnState(false);
                    mFifhterExSkipTips = config.skipTips;
                }
            }
        }
        else
        {
            // Any scene other than FighterEx reads winDesc from the LevelConditionConfig keyed by
            // ClimbTowerModel's current level id.
            var config = GameConfig.get<LevelConditionConfig>(ClimbTowerModel.Inst.CurLevelDB.id);
            condition = config.winDesc;
        }
        find<FUILabel>(m_tittle, "show/Label").text = condition;

        // Giving up pauses the battle while the confirm box is open; the callback unpauses it for
        // every button before it checks the choice.
        find<FUIButton>(m_tittle, "GiveUp").OnClickCallback = go =>
        {
            BattleSceneManager.inst.Pause(true, true);
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                content = Lang.get("fighterExam_GiveUp"),
                btns = Lang.get("cancelOrSureSpace"),
                callback = (state, args) =>
                {
                    BattleSceneManager.inst.Pause(false, true);
                    // State 1 leaves the battle; any other state only resumes it.
                    if (state == 1)
                    {
                        NumberTipsView numberTipsView = Facade.getModuleView<NumberTipsController, NumberTipsView>();
                        if (null != numberTipsView)
                            numberTipsView.OnClearItem();

                        if (m_sceneType == Def.eSceneType.FighterEx)
                        {
                            FighterExamModel model = FighterExamModel.inst;
                            FeLevelData currentLevel = model.GetLevelWithID(FighterExamModel.inst.currentLevelSid);
                            if (currentLevel != null)
                            {
                                // In FighterEx a give-up counts as a failure of the current level.
                                // Once GetSurplusFailCount drops to 0 or below, one play count is
                                // spent through UsePlayCount.
                                ++currentLevel.failCount;
                                if (currentLevel.GetSurplusFailCount() <= 0)
                                    model.UsePlayCount();
                            }

                            // These statics are set before ExitScene(true) is called, so the exit
                            // already has the event to dispatch and the
                            // onDispatchEventNoShowMainUI flag in place.
                            MainUIController.onShowedDispatchEvent = eEventName.FighterExamShow;
                        }
                        else if (m_sceneType == Def.eSceneType.ClimbTower)
                        {
                            MainUIController.onShowedDispatchEvent = eEventName.ClimbTowerShow;
                        }

                        MainUIController.onDispatchEventNoShowMainUI = true;
                        BattleSceneManager.inst.ExitScene(true);
                    }
                }
            }
             );
        };

        // The lock icon mirrors mFifhterExSkipTips: it is shown while a tip is stored and hidden
        // otherwise.
        if (!string.IsNullOrEmpty(mFifhterExSkipTips))
            mSkipLock.gameObject.SetActive(true);
        else
            mSkipLock.gameObject.SetActive(false);

        if (mSkipButton.gameObject.activeSelf)
        {
            mSkipButton.OnClickCallback = (go) =>
            {
                // While a tip is stored, a click only shows the tip and the battle goes on.
                if (!string.IsNullOrEmpty(mFifhterExSkipTips))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, mFifhterExSkipTips);
                    return;
                }
                // Args concatenates the enum, which C# renders by its name, so it reads "0,Boss".
                // The command runs before getResult fast-forwards the battle.
                BattleSceneManager.inst.Scene.ExecuteCmd(new BattleSystem.BattleDef.BattleCmdDataItem()
                {
                    Args = "0," + BattleSystem.BattleRoleDef.eAIAutoBattle.Boss,
                    CmdHead = BattleSystem.BattleDef.eBattleCmdHead.Boss,
                    CmdBody = BattleSystem.BattleDef.eBattleCmdBody.Boss
                });

                getResult();
            };
        }

        LoadBattleHp(true);
    }

    /// <summary>
    /// Clears mIsFifhterEx, pushes false to each non-null battle box item, then logs that awakening
    /// skills can be used.
    /// </summary>
    private void ResetFighterExSuperSkill()
    {
        mIsFifhterEx = false;
        if (BattleBoxItemList != null)
        {
            for (int i = 0; i < BattleBoxItemList.Count; ++i)
            {
                if (BattleBoxItemList[i] != null)
                    BattleBoxItemList[i].SetIsFexNotUseSuper(mIsFifhterEx);
            }
        }
        Log.l("可以使用觉醒技了");
    }

    /// <summary>
    /// Runs the battle to its end in one call. It first marks battle view events as ignored and
    /// clears the roles, then steps the scene at a fixed 1/30 s per tick. It stops once
    /// GameOverDefeatCamp is no longer -1, or after 0xFFFF = 65535 ticks (about 2184.5 s of battle
    /// time), simply returning either way.
    /// </summary>
    private void getResult()
    {
        GameUtils.IgnoreBattleViewEvent(null);
        BattleSceneManager.inst.ClearRoles();
        for (int i = 0; i < (0xFFFF); i++)
        {
            BattleSceneManager.inst.Scene.Update(1 / 30.0);
            if (BattleSceneManager.inst.Scene.GameOverDefeatCamp != -1)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Only colours change between the two states; both use the sprite "button_normol". Disabled
    /// tints the button grey at 214/255 ≈ 0.84 per channel and the label at 158/255 ≈ 0.62; enabled
    /// sets everything back to white.
    /// </summary>
    private void UpdateSkipBtnState(bool bEnable)
    {
        if (bEnable)
        {
            mSkipButton.GetComponent<UISprite>().spriteName = "button_normol";
            mSkipButton.normalSprite = "button_normol";
            mSkipButton.pressedSprite = "button_normol";
            mSkipButton.defaultColor = Color.white;
            mSkipButton.hover = Color.white;
            mSkipButton.pressed = Color.white;
            mSkillLabel.color = Color.white;
        }
        else
        {
            Color mask = new Color(214 / 255.0f, 214 / 255.0f, 214 / 255.0f);
            mSkipButton.GetComponent<UISprite>().spriteName = "button_normol";
            mSkipButton.normalSprite = "button_normol";
            mSkipButton.pressedSprite = "button_normol";
            mSkipButton.defaultColor = mask;
            mSkipButton.hover = mask;
            mSkipButton.pressed = mask;
            mSkipButton.defaultColor = mask;
            mSkillLabel.color = new Color(158 / 255.0f, 158 / 255.0f, 158 / 255.0f);
        }
    }

    /// <summary>
    /// Does nothing until the first init call has set isInited, or when there is no scene. Each
    /// call re-sums the current Hp. The first two branches sum max values only on init, while the
    /// last branch re-sums them on every call.
    /// </summary>
    private void LoadBattleHp(bool init = false)
    {
        BattleScene battleScene = BattleSceneManager.inst.Scene;
        if (!(init || isInited) || battleScene == null) return;
        // Live SHARASOJYU battles give team 0 and team 1 from RolesDic a bar each; replays of this
        // mode fall into the PVP branch below.
        if (m_sceneType == Def.eSceneType.SHARASOJYU && !BattleBackModel.inst.IsLogBattle)	//双狩战
        {
            var my = m_tittle.transform.Find("My");
            var enemy = m_tittle.transform.Find("Enemy");
            var myProgress = my.Find("hp").GetComponent<FUIProgress>();
            var enemyProgress = enemy.Find("hp").GetComponent<FUIProgress>();
            myProgress.SetMinValue(0);
            enemyProgress.SetMinValue(0);

            // Every role counts here, with no Flag filter, unlike the branches below.
            var team1 = battleScene.RolesDic[0];
            var team2 = battleScene.RolesDic[1];
            if (init)
            {
                {
                    var maxHp = 0L;
                    foreach (var item in team1)
                    {
                        maxHp += item.Value.Data[BattleRoleDef.eRoleProp.HpMax];
                    }
                    myProgress.SetMaxValue(maxHp);
                }
                {
                    var maxHp = 0L;
                    foreach (var item in team2)
                    {
                        maxHp += item.Value.Data[BattleRoleDef.eRoleProp.HpMax];
                    }
                    enemyProgress.SetMaxValue(maxHp);
                }
                isInited = true;
            }

            {
                var hp = 0L;
                foreach (var item in team1)
                {
                    hp += item.Value.Data[BattleRoleDef.eRoleProp.Hp];
                }
                myProgress.SetValue(hp);
            }
            {
                var hp = 0L;
                foreach (var item in team2)
                {
                    hp += item.Value.Data[BattleRoleDef.eRoleProp.Hp];
                }
                enemyProgress.SetValue(hp);
            }

            // The wave label shows CompanyIndex + 1 over EnemyRoles.Length, so index 0 with 3
            // entries reads "1/3".
            var label = mTansform.Find("Content/Tittle/Shuangshu/Wave/Label").GetComponent<FUILabel>();
            label.text = string.Format("{0}/{1}", BattleSceneManager.inst.Scene.SceneScript.CompanyIndex + 1,
                BattleSceneManager.inst.Scene.EnemyRoles.Length);
        }
        else if (m_sceneType == Def.eSceneType.PVP || m_sceneType == Def.eSceneType.GuildFight ||
                m_sceneType == Def.eSceneType.HonourWar_Finals || m_sceneType == Def.eSceneType.ThreeWorldPVP ||
                m_sceneType == Def.eSceneType.SummitPVPNetMult || m_sceneType == Def.eSceneType.GuildDefinitely ||
                m_sceneType == Def.eSceneType.ServerWar ||
                m_sceneType == Def.eSceneType.Relic || m_sceneType == Def.eSceneType.RelicExplore ||
                 m_sceneType == Def.eSceneType.SpaceTimeBattle || m_sceneType == Def.eSceneType.SpaceTimeBattle2 ||
                 m_sceneType == Def.eSceneType.SpaceTimeBattle2 ||
                 (m_sceneType == Def.eSceneType.SHARASOJYU && BattleBackModel.inst.IsLogBattle) ||
                 (m_sceneType == Def.eSceneType.CrystalBattle && !CrystalBattleModel.Inst.IsBoos))
        {
            var current = m_tittle.transform.Find("Current");
            var otherPlayer = m_tittle.transform.Find("OtherPalyer");
            var currentProgress = current.Find("hp").GetComponent<FUIProgress>();
            var otherProgress = otherPlayer.Find("hp").GetComponent<FUIProgress>();
            currentProgress.SetMinValue(0);
            otherProgress.SetMinValue(0);

            var team1 = battleScene.RolesDic[0];
            var team2 = battleScene.RolesDic[1];
            if (init)
            {
                {
                    var maxHp = 0L;
                    foreach (var item in team1)
                    {
                        // Roles with Flag 2 are left out of both the max and current sums, so the
                        // bar covers only the remaining roles.
                        if (item.Value.Data.Flag != 2) maxHp += item.Value.Data[BattleRoleDef.eRoleProp.HpMax];
                    }
                    currentProgress.SetMaxValue(maxHp);
                }
                {
                    var maxHp = 0L;
                    foreach (var item in team2)
                    {
                        if (item.Value.Data.Flag != 2) maxHp += item.Value.Data[BattleRoleDef.eRoleProp.HpMax];
                    }
                    otherProgress.SetMaxValue(maxHp);
                }
                isInited = true;
            }

            {
                var hp = 0L;
                foreach (var item in team1)
                {
                    if (item.Value.Data.Flag != 2) hp += item.Value.Data[BattleRoleDef.eRoleProp.Hp];
                }
                currentProgress.SetValue(hp);
            }
            {
                var hp = 0L;
                foreach (var item in team2)
                {
                    if (item.Value.Data.Flag != 2) hp += item.Value.Data[BattleRoleDef.eRoleProp.Hp];
                }
                otherProgress.SetValue(hp);
            }
        }
        else if (m_sceneType == Def.eSceneType.ARTIFACT_FIGHT
                  || m_sceneType == Def.eSceneType.ACT_FB
                  || m_sceneType == Def.eSceneType.SaintiaCopy
                  || m_sceneType == Def.eSceneType.FighterEx
                  || m_sceneType == Def.eSceneType.EmFuBen
                  || m_sceneType == Def.eSceneType.ClimbTower
                  || m_sceneType == Def.eSceneType.ArmyTrialLevel
                  || m_sceneType == Def.eSceneType.ArmySummonBoss
                  || m_sceneType == Def.eSceneType.FetterRoad
                  || (m_sceneType == Def.eSceneType.CrystalBattle && CrystalBattleModel.Inst.IsBoos)
                  )//神兵战，活动关卡等有计算左血量百分比的活动
        {
            var current = m_tittle.transform.Find("Current");
            var currentProgress = current.Find("hp").GetComponent<FUIProgress>();
            currentProgress.SetMinValue(0);
            // Only the entries of MyRoles[0][0] are summed, each carrying its own Flag and Role;
            // the enemy side gets no bar in this branch.
            var myRoleData = battleScene.MyRoles[0][0];
            var team1 = battleScene.RolesDic[0];
            if (init)
            {
                // The init pass adds onto the current value of ArtifactMyMaxHpVal. Later passes
                // reset it to 0 and re-sum, so a change to HpMax during the battle is picked up.
                foreach (var item in myRoleData)
                {
                    if (item.Flag != 2) ArtifactMyMaxHpVal += item.Role.Data[BattleRoleDef.eRoleProp.HpMax];
                }
                isInited = true;
            }
            else
            {
                ArtifactMyMaxHpVal = 0;
                foreach (var item in myRoleData)
                {
                    if (item.Flag != 2) ArtifactMyMaxHpVal += item.Role.Data[BattleRoleDef.eRoleProp.HpMax];
                }
            }
            {
                var hp = 0L;
                foreach (var item in myRoleData)
                {
                    if (item.Flag != 2) hp += item.Role.Data[BattleRoleDef.eRoleProp.Hp];
                }
                currentProgress.SetMaxValue(ArtifactMyMaxHpVal);
                currentProgress.SetValue(hp);

                // Integer percent of hp over the max, capped at 100. Hp 4500 of 6000 gives 450000
                // / 6000 = 75, shown as "75%"; hp 7000 of 6000 gives 116, shown as "100%".
                Int64 perInt = ((hp * 100) / ArtifactMyMaxHpVal) > 100 ? 100 : ((hp * 100) / ArtifactMyMaxHpVal);
                string Percentage = ((int)perInt).ToString() + "%";  //去掉小数点，然后再加个'％'
                if (ArtifactBloodNum != null)
                {
                    //如果当前血量大于最大血量，就直接刷新界面至100%
                    ArtifactBloodNum.setText(Percentage);    //更新神兵战左血量界面显示
                }
            }
        }
    }

    /// <summary>
    /// 战斗回放且当前玩家为防守方时：交换双方位置。
    /// </summary>
    private bool CheckBattleLogHead(ref Transform my, ref Transform enemy)
    {
        // Both arguments are ref, so the caller's own variables are swapped; the return value
        // tells whether the swap happened.
        if (BattleBackModel.inst.IsLogBattle && !BattleBackModel.inst.IsAttacker)
        {
            var temp = enemy;
            enemy = my;
            my = temp;
            return true;
        }
        return false;
    }
    #endregion

}
