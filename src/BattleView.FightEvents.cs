/*
 * Handles the battle screen's reactions to player clicks and to fight events: auto-battle
 * toggling, super-skill playback, combo display, boss health bar, loot drops, game-over detection
 * and the boss intro. Click handlers change model flags and button sprites, then, outside debug
 * test battles, send an AutoBattle trigger command either to a network service or to the local
 * battle scene. Fight-event handlers read the current BattleScene through BattleSceneManager.inst
 * and update widgets. Several view fields carry state between handlers: mIsGameOver is set by the
 * game-over checks and read by the pause handler, m_battleBossRoleData and m_bossData link the
 * boss-birth and role-death handlers, and m_isInSuperSkill and m_curSuperSkillHurt are reset when
 * a super skill begins.
 */
using BattleSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleView : BaseView
{

    public void onClickAutoBattle(GameObject go)
    {
        // In scenes configured for forced auto fight, the button cannot be toggled; the click only
        // shows a tip that depends on the scene type and then returns.
        if (BattleSceneManager.inst.LevelDB.IsAutoFightScene == true)
        {
            if ( m_sceneType == Def.eSceneType.SHARASOJYU )
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_167") );
            }
            else if (m_sceneType == Def.eSceneType.PVP)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_168"));
            }
            else if (m_sceneType == Def.eSceneType.Galaxy)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_169"));
            }
            else if ( m_sceneType == Def.eSceneType.GuildFight )
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_autoFightTips"));
            }
            else if ( m_sceneType == Def.eSceneType.GuildDefinitely )
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildDefinitely_autoFightTips"));
            }
            else if (m_sceneType == Def.eSceneType.HonourWar_Sifting)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_autoFight"));
            }
            else if (m_sceneType == Def.eSceneType.SpaceTimeBattle2)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_BattleFiled2"));
            }

            // This check is separate from the chain above, so ServerWar gets its own tip while the
            // method still returns.
            if (m_sceneType == Def.eSceneType.ServerWar)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_42"));
            }

            return;
        }

        // Networked PVP modes keep the auto flag in their own models and send the command over
        // their own network channel instead of the local scene.
        if (m_sceneType == Def.eSceneType.ThreeWorldPVP || m_sceneType == Def.eSceneType.SummitPVPNetMult || m_sceneType == Def.eSceneType.SummitPVPNetSolo)
        {
            
            // The new state is the inverse of the model's OpenAutoFight. This method does not
            // write OpenAutoFight itself; it only writes IsAutoFight below.
            bool open = false;
            if (m_sceneType == Def.eSceneType.ThreeWorldPVP)
                open = !ThreeWorldModel.inst.OpenAutoFight;
            else
                open = !SummitPVPNetModel.Inst.OpenAutoFight;

            if ( open == true)
            {
                m_autoButton.GetComponent<UISprite>().spriteName = "autoFight_true";
                m_autoButton.normalSprite = "autoFight_true";
            }
            else
            {
                m_autoButton.GetComponent<UISprite>().spriteName = "autoFight_false";
                m_autoButton.normalSprite = "autoFight_false";
            }

            // SummitPVPNetModel receives the flag for all three network modes, ThreeWorldPVP
            // included.
            SummitPVPNetModel.Inst.IsAutoFight = open;

            // The command argument is "<own camp>,<value>", where the value is 10 when turning on
            // and 1 when turning off. For example, camp 1 turning on sends "1,10".
            string MinCamp = BattleSceneManager.inst.PVPNetMng.MineCamp.ToString();

            if (false == IsDebugTestBattle)
            {
                if (m_sceneType == Def.eSceneType.ThreeWorldPVP)
                {
                    
                    GameNetBase.getNet<ThreeWorldNet>().ExecuteCmd("", BattleDef.eBattleCmdHead.Trigger,
                       BattleDef.eBattleCmdBody.AutoBattle,
                       MinCamp + "," + (uint)(open ? 10 : 1)
                       );
                }
                else if (m_sceneType == Def.eSceneType.SummitPVPNetMult || m_sceneType == Def.eSceneType.SummitPVPNetSolo)
                {
                    SummitPVPNet.Inst.ExecuteCmd("", BattleDef.eBattleCmdHead.Trigger,
                               BattleDef.eBattleCmdBody.AutoBattle,
                               MinCamp + "," + (uint)(open ? 10 : 1)
                               );
                }
            }
        }
        else
        {
            if (m_sceneType == Def.eSceneType.PVE || m_sceneType.Equals( Def.eSceneType.EmFuBen ) )
            {
                // PVE and EmFuBen need the AutoFightPve function to be unlocked. When it is
                // locked, the tip names the level that unlocks it, looked up through the unlock
                // config keyed by the enum's integer value as a string.
                if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AutoFightPve, null, null))
                {
                    FunOpenConfig config = GameConfig.get<FunOpenConfig>(((int)(eFunOpenType.AutoFightPve)).ToString());

                    LevelConfig level = GameConfig.get<LevelConfig>(config.pveID);
                    string t = Lang.get("ScriptLang_170") + level.name + Lang.get("ScriptLang_171");

                    GlobalEvent.dispatch(eEventName.SmallTipsShow, t);
                    return;
                }
            }
            else
            {
                // Guild fight modes are not forced-auto scenes, but clicking still only shows a
                // tip and leaves the flag unchanged.
                if (m_sceneType == Def.eSceneType.GuildFight)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_autoFightTips"));
                    return;
                }
                else if ( m_sceneType == Def.eSceneType.GuildDefinitely )
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildDefinitely_autoFightTips"));
                    return;
                }
            }

            // Every other scene toggles the shared BattleModel flag, which SetAutoBattle later
            // reads to restore the button.
            BattleModel.inst.autoFight = !BattleModel.inst.autoFight;
            if (BattleModel.inst.autoFight)
            {
                m_autoButton.GetComponent<UISprite>().spriteName = "autoFight_true";
                m_autoButton.normalSprite = "autoFight_true";
            }
            else
            {
                m_autoButton.GetComponent<UISprite>().spriteName = "autoFight_false";
                m_autoButton.normalSprite = "autoFight_false";
            }

            string autoFlag = (BattleModel.inst.autoFight ? "1" : "0");
            // Stored as "<uid>+1" or "<uid>+0", so the saved value carries the player it belongs
            // to.
            PlayerPrefs.SetString("RoleAutoBattle", UserInfoModel.inst.Uid + "+" + autoFlag);

            if (false == IsDebugTestBattle)
            {
                // Local scenes always use camp 0 in the argument, giving "0,10" or "0,1".
                BattleDef.BattleCmdDataItem cmdData = new BattleDef.BattleCmdDataItem()
                {
                    Args = ("0,") + (uint)(BattleModel.inst.autoFight ? 10 : 1),
                    CmdHead = BattleDef.eBattleCmdHead.Trigger,
                    CmdBody = BattleDef.eBattleCmdBody.AutoBattle,
                };

                BattleSceneManager.inst.Scene.ExecuteCmd(cmdData);
            }
        }
    }

    /// <summary>
    /// Restores the button and the scene's auto state from the models without toggling anything, so
    /// it can be called when a battle starts.
    /// </summary>
    public void SetAutoBattle()
    {
        if (m_sceneType == Def.eSceneType.ThreeWorldPVP)
        {
            if (GalaxyRTPVPBattleModel.Inst.OpenAutoFight)
            {
                m_autoButton.GetComponent<UISprite>().spriteName = "autoFight_true";
                m_autoButton.normalSprite = "autoFight_true";
            }
            else
            {
                m_autoButton.GetComponent<UISprite>().spriteName = "autoFight_false";
                m_autoButton.normalSprite = "autoFight_false";
            }
        }
        else if (m_sceneType == Def.eSceneType.SummitPVPNetMult || m_sceneType == Def.eSceneType.SummitPVPNetSolo)
        {
            if (SummitPVPNetModel.Inst.OpenAutoFight)
            {
                m_autoButton.GetComponent<UISprite>().spriteName = "autoFight_true";
                m_autoButton.normalSprite = "autoFight_true";
            }
            else
            {
                m_autoButton.GetComponent<UISprite>().spriteName = "autoFight_false";
                m_autoButton.normalSprite = "autoFight_false";
            }
        }
        else
        {
            // Log (replay) battles keep whatever auto state they have; nothing is sent and the
            // sprite is not changed.
            if ( BattleBackModel.inst.IsLogBattle)
                return;
            if (BattleSceneManager.inst.LevelDB.IsAutoFightScene)
            {
                if (false == IsDebugTestBattle)
                {
                    // Inside this branch IsAutoFightScene is true, so the value is always 2 | 4 =
                    // 6 and the argument is "0,6"; the button sprite is left as it is.
                    BattleDef.BattleCmdDataItem cmdData = new BattleDef.BattleCmdDataItem()
                    {
                        Args = ("0,") + (uint)(2 | (BattleSceneManager.inst.LevelDB.IsAutoFightScene ? 4 : 0)),
                        CmdHead = BattleDef.eBattleCmdHead.Trigger,
                        CmdBody = BattleDef.eBattleCmdBody.AutoBattle,
                    };

                    BattleSceneManager.inst.Scene.ExecuteCmd(cmdData);
                }
            }
            else
            {

                // Re-applies the remembered BattleModel flag: it sets the sprite, saves the
                // preference and sends "0,10" or "0,1", the same way a click does.
                if (BattleModel.inst.autoFight)
                {
                    m_autoButton.GetComponent<UISprite>().spriteName = "autoFight_true";
                    m_autoButton.normalSprite = "autoFight_true";
                }
                else
                {
                    m_autoButton.GetComponent<UISprite>().spriteName = "autoFight_false";
                    m_autoButton.normalSprite = "autoFight_false";
                }

                string autoFlag = (BattleModel.inst.autoFight ? "1" : "0");
                PlayerPrefs.SetString("RoleAutoBattle", UserInfoModel.inst.Uid + "+" + autoFlag);

                if (false == IsDebugTestBattle)
                {
                    BattleDef.BattleCmdDataItem cmdData = new BattleDef.BattleCmdDataItem()
                    {
                        Args = ("0,") + (uint)(BattleModel.inst.autoFight ? 10 : 1),
                        CmdHead = BattleDef.eBattleCmdHead.Trigger,
                        CmdBody = BattleDef.eBattleCmdBody.AutoBattle,
                    };

                    BattleSceneManager.inst.Scene.ExecuteCmd(cmdData);
                }
            }
        }
    }

	/// <summary>
	/// Skips the running super skill by stepping its scene synchronously, at 1/30 s per step, until
	/// the battle scene's SuperSkillScene becomes null, with a cap of 20000 steps (about 667 s of
	/// simulated time).
	/// </summary>
	private void onClickSuperSkill(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.SkillBannerViewClose);

        // Sound channel 1 is muted during the fast-forward so the skipped frames make no noise,
        // and its previous volume is restored afterwards.
        float volume = Audio.getSoundVolume(1);

        Audio.setSoundVolume(0, 1);
        // Turning this off stops onBatter from shaking the combo label for every hit produced
        // during the fast-forward.
        BattleSceneManager.inst.ShowSkillNumTips = false;
        for (int i = 0; i < 20000; ++i)
        {
            if ( null == BattleSceneManager.inst.Scene.SuperSkillScene )
                break;

            BattleSceneManager.inst.Scene.Update(1.0 / 30);
        }
        Audio.setSoundVolume(volume, 1);
        // Time scale and sound cleanup run through DelayRun, after the synchronous loop has
        // finished.
        DelayRun(() =>
        {
            Time.timeScale = 1;
            Audio.ClearSound();
        });

        BattleSceneManager.inst.ShowSkillNumTips = true;
    }

    /// <summary>
    /// Sets up the hurt tally for a new super skill and subscribes onBeHit to every role in every
    /// camp of the super-skill scene.
    /// </summary>
    private void onSuperSkillBegin(object[] _args)
    {
        if (!GameStoryManager.s_instance.IsPlayStory)
        {
            SuperSkillHideUI(true);
        }
        BattleEventArgs e = _args[0] as BattleEventArgs;
        m_curSuperSkillHeroUid = e.Role.Data.Uid;
        m_isInSuperSkill = true;
        m_curSuperSkillHurt = 0;
        mSuperSkillHurt.text = "";
        BattleSystem.BattleScene skillScene = null;
        // The story scene's super-skill scene is the fallback; if the battle scene has one, it
        // takes priority.
        if ((StorySceneManager.inst != null) && (StorySceneManager.inst.Scene != null))
        {
            skillScene = StorySceneManager.inst.Scene.SuperSkillScene;
        }
        if (BattleSceneManager.inst.Scene.SuperSkillScene != null)
        {
            skillScene = BattleSceneManager.inst.Scene.SuperSkillScene;
        }
        for (int i = 0; i < skillScene.RolesDic.Length; i++)
        {
            foreach (BattleRole role in skillScene.RolesDic[i].Values)
            {
                AddEventListenerTarget(role, BattleDef.eEvent.BeHit, new GameEventHandler(onBeHit), false, false);
            }
        }
    }

    private void onSuperSkillEnd(object[] _args)
    {
        m_isInSuperSkill = false;
        // The hurt display stays visible for 0.5 s after the skill ends before it is hidden.
        DelayRun(0.5f, () =>
        {
            mSuperSkillHurtObj.SetActive(false);
        });
        if (!GameStoryManager.s_instance.IsPlayStory)
        {
            SuperSkillHideUI(false);
        }
    }

    /// <summary>
    /// Public entry point for ending the super-skill UI from outside the event system; it passes an
    /// empty argument array, which the private handler does not read.
    /// </summary>
    public void onSuperSkillEnd()
    {
        onSuperSkillEnd(new object[0]);
    }

    /// <summary>
    /// Called when the combo window lapses: the combo widget is hidden and its counter reset to 0.
    /// </summary>
    private void onBatterTimeout(object[] _args)
    {
        UI_Batter.SetActive(false);
        SetBatterCount(0);
    }

    private void onBatter(object[] _args)
    {
        // Combo feedback is suppressed while a story is playing.
        if (GameStoryManager.s_instance.IsPlayStory)
        {
            UI_Batter.SetActive(false);
            return;
        }

        BattleEventArgs e = _args[0] as BattleEventArgs;
        BattleRole role = _args[0] as BattleRole;
        // Combo events from a role whose BirthCamp is not 0 are ignored.
        if (null != role && !role.BirthCamp.Equals(0))
        {
            return;
        }

        int camp = 0;
        if (BattleSceneManager.inst.LevelDB.IsNetPVPScene)
            camp = BattleSceneManager.inst.PVPNetMng.MineCamp;

        // The displayed count always comes from camp 0's combo counter.
        int iCurBatterCount = BattleSceneManager.inst.Scene.RoleHitBatterCount[0];
        SetBatterCount(iCurBatterCount);

        // Each accepted combo event adds 0.01 to the power percentage, so 25 hits add 0.25.
        BattleModel.inst.m_currentPowerPercent += 0.01f;

        // A count of 0 updates the label but leaves the widget in its current visibility.
        if (iCurBatterCount < 1)
            return;
        UI_Batter.SetActive(true);
        if (BattleSceneManager.inst.ShowSkillNumTips)
        {
            iTween.ShakeScale(UI_BatterCount.gameObject, new Vector3(1f, 2f, 0), 0.3f);
        }
    }

    /// <summary>
    /// Tracks the boss whose bar is shown. With arguments, only Boss-type roles are considered. A
    /// new boss replaces the tracked one when none is tracked, the tracked one is dead, or the new
    /// one has a higher hate value in RoleConfig (for example, hate 8 replaces hate 5). With no
    /// arguments, the bar is refreshed for the boss already tracked.
    /// </summary>
    private void onBossBirth(params object[] args)
    {
        if (args.Length != 0)
        {
            BattleEventArgs _b = args[0] as BattleEventArgs;
            BattleRole _role = _b.Role;
            if (_role.Data.DB.RoleUnitType != BattleRoleDef.eRoleUnitType.Boss)
            {
                return;
            }
            else
            {
                if (m_battleBossRoleData == null || m_battleBossRoleData.IsDeath ||
                    GameConfig.get<RoleConfig>(m_battleBossRoleData.Data.Sid).hate <
                    GameConfig.get<RoleConfig>(_role.Data.Sid).hate)
                    m_battleBossRoleData = _role;
            }
        }

        if (m_sceneType == Def.eSceneType.ClimbTower)
            find("Content/Tittle/FighterEx/Info").SetActive(true);

        m_bossData = Config.getConfig<RoleConfig>()[m_battleBossRoleData.Data.Sid] as RoleConfig;
        if (null != UI_BossBar)
        {
            UI_BossBar.SetActive(true);
            m_BossBarShow = true;
        }

        if (null == UI_BossHP)
            return;

        // The bar is filled to the maximum while the text shows current/max HP, so a boss that
        // spawns hurt shows a full bar with, for example, "800/1000".
        float MaxValue = m_battleBossRoleData.Data[BattleRoleDef.eRoleProp.HP_MAX];
        float Value1 = m_battleBossRoleData.Data[BattleRoleDef.eRoleProp.HP];
        UI_BossHP.SetMaxValue(MaxValue);
        UI_BossHP.SetValue(MaxValue);
        UI_BossHP.UI_Text.text = m_battleBossRoleData.Data[BattleRoleDef.eRoleProp.HP] + "/" +
                                 m_battleBossRoleData.Data[BattleRoleDef.eRoleProp.HP_MAX];

        m_bossIcon.load(m_bossData.icon);

        // While a boss bar is up, the gold and box targets are hidden and any loot icons in flight
        // are destroyed.
        if (null != m_goldRoot)
        {
            m_goldRoot.SetActive(false);
            Des();
        }

        if (null != m_boxRoot)
        {
            m_boxRoot.SetActive(false);
            Des();
        }
    }

    /// <summary>
    /// Object.Destroy takes effect at the end of the frame, so childCount stays the same during the
    /// loop and every child is visited.
    /// </summary>
    public void Des()
    {
        for (int i = 0; i < UI_DropItemContainer.childCount; i++)
        {
            Object.Destroy(UI_DropItemContainer.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// In PVE, each non-attacker death drops loot icons that fly from the dead role's position
    /// toward the box (items) or gold (coins) target. Killing the tracked boss swaps its bar for
    /// those targets.
    /// </summary>
    private void onRoleDie(params object[] args)
    {
        if (args.Length != 0)
        {
            BattleEventArgs _b = args[0] as BattleEventArgs;
            BattleRole _role = _b.Role;
            if (m_sceneType == Def.eSceneType.PVE && _role.BirthCamp != (int)Def.eCampType.ATK)
            {
                if (!BattleBackModel.inst.IsLogBattle)
                {
                    if (_role.Data.DB.RoleUnitType == BattleRoleDef.eRoleUnitType.Boss)
                    {
                        // Only the boss recorded by onBossBirth counts; another boss-type role
                        // dying leaves the bar up.
                        if (null != m_bossData && m_bossData.Sid == _role.Data.Sid)
                        {
                            if (null != UI_BossBar)
                                UI_BossBar.SetActive(false);

                            m_goldRoot.SetActive(true);
                            m_boxRoot.SetActive(true);
                        }
                    }
                }

                //是否是通关  最后一怪并且 最后波怪
                bool _isWin = (BattleSceneManager.inst.Scene.RolesDic[(int)Def.eCampType.DEF].Count == 0) &&
                              ((3 == BattleSceneManager.inst.Scene.SceneScript.CompanyIndex));
                RoleConfig roleConfig = Config.getConfig<RoleConfig>()[_role.Data.Sid] as RoleConfig;
                // Enemy data is gathered from the [company][team][slot] array. _roleExDatas holds
                // every non-null entry, while _roleDatas holds only entries that currently have a
                // spawned Role. The first list drives the drop order index, the second the gold
                // weight.
                List<BattleRoleData> _roleDatas = new List<BattleRoleData>();
                List<BattleRoleData> _roleExDatas = new List<BattleRoleData>();
                for (int i = 0; i < BattleSceneManager.inst.Scene.EnemyRoles.Length; i++)
                {
                    for (int j = 0; j < BattleSceneManager.inst.Scene.EnemyRoles[i].Length; j++)
                    {
                        for (int k = 0; k < BattleSceneManager.inst.Scene.EnemyRoles[i][j].Length; k++)
                        {
                            BattleRoleData dat = BattleSceneManager.inst.Scene.EnemyRoles[i][j][k];
                            if (dat != null)
                            {
                                _roleExDatas.Add(dat);
                                if (dat.Role != null)
                                    _roleDatas.Add(dat);
                            }
                        }
                    }
                }

                int orderIndex = BattleModel.inst.OnGetOrderIndex(_roleDatas, _role.Data.Sid);
                List<AwardData> itemList = BattleModel.inst.OnGetDropItemList(_isWin, orderIndex);

                int itemCount = itemList.Count;
                // Each item gets its own icon, and each start x is pushed left of the icons
                // already in the container.
                if (itemCount > 0)
                {
                    for (int i = 0; i < itemCount; i++)
                    {
                        if (null != m_boxRoot)
                        {
                            Vector3 destination = m_boxRoot.transform.localPosition;
                            InstantiateDropItem(m_dropItemPrefab, UI_DropItemContainer,
                                                new Vector2(GetItemInitPosX(_role.Pos.x), _role.Pos.y), destination,
                                                itemList[i], this);
                        }
                    }
                }

                float _weightValueEx = BattleModel.inst.OnGetWeightValue(_roleExDatas, _role.Data.Sid);

                AwardData _AwardData = BattleModel.inst.OnGetDropGold(_isWin, _weightValueEx);
                if (null != _AwardData)
                {
                    if (null != m_goldRoot)
                    {
                        Vector3 destination = m_goldRoot.transform.localPosition;
                        InstantiateDropItem(m_dropItemPrefab, UI_DropItemContainer,
                                            new Vector2(GetItemInitPosX(_role.Pos.x), _role.Pos.y), destination,
                                            _AwardData, this);
                    }                    
                }
            }
        }
    }

    /// <summary>
    /// Returns a start x that does not overlap existing drop icons: the smallest of PosX and every
    /// child's local x, minus 50. For example, PosX 100 with children at 120 and 80 gives 30. An
    /// empty container returns PosX unchanged.
    /// </summary>
    private float GetItemInitPosX(float PosX)
    {
        int count = UI_DropItemContainer.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                var posX= UI_DropItemContainer.GetChild(i).localPosition.x;
                if (posX < PosX)
                    PosX = posX;
            }
            PosX -= 50;
        }
       return  PosX;
    }

    /// <summary>
    /// OnGameOver runs first so mIsGameOver is current before the mode-specific handling.
    /// </summary>
    private void onRoleDeath(params object[] args)
    {
        OnGameOver(args);
        BattleEventArgs _b = (BattleEventArgs) args[0];
        BattleScene _battleScene = BattleSceneManager.inst.Scene;

		if(m_sceneType == Def.eSceneType.ArenaMore)
		{
            ResetArenaMoreRole(_b.Role.BirthCamp,_b.Role);   
		}

        if (m_sceneType == Def.eSceneType.PVE)
        {

            // In PVE, once the last enemy of the final company (or a later one) is down, with
            // every remaining defender at HP 0 or less, the screen capture for sharing is
            // attempted.
            if (_b.Role.BirthCamp == (int)Def.eCampType.DEF && (_battleScene.SceneScript.CompanyIndex >= _battleScene.EnemyRoles.Length - 1))
            {
                bool bCheckOk = true;
                {
                    foreach (BattleRole role in _battleScene.RolesDic[(int)Def.eCampType.DEF].Values)
                    {
                        if (role.Data[BattleSystem.BattleRoleDef.eRoleProp.HP] > 0)
                        {
                            bCheckOk = false;
                            break;
                        }
                    }
                }

                if (bCheckOk)
                {
                    CutScreen();
                }
            }
        }
    }

    /// <summary>
    /// Sets mIsGameOver when the dying role's side has nobody left. For defenders, this means the
    /// current team of the last company has no HP left; an earlier company never ends the game. For
    /// attackers, it means every attacker role has HP 0 or less. A role from any other camp leaves
    /// bCheckOk true and also sets the flag.
    /// </summary>
    private void OnGameOver(params object[] args)
    {
        BattleEventArgs _b = (BattleEventArgs)args[0];
        bool bCheckOk = true;
        BattleScene _battleScene = BattleSceneManager.inst.Scene;
        if (_b.Role.BirthCamp == (int)Def.eCampType.DEF)
        {
            if (_battleScene.SceneScript.CompanyIndex >= _battleScene.EnemyRoles.Length - 1)
            {
                foreach (BattleRoleData role in _battleScene.EnemyRoles[_battleScene.SceneScript.CompanyIndex][_battleScene.SceneScript.TeamIndex])
                {
                    if (role[BattleRoleDef.eRoleProp.HP] > 0)
                    {
                        bCheckOk = false;
                        break;
                    }
                }
            }
            else
                bCheckOk = false;
        }
        else if (_b.Role.BirthCamp == (int)Def.eCampType.ATK)
        {
            foreach (BattleRole role in _battleScene.RolesDic[(int)Def.eCampType.ATK].Values)
            {
                if (role.Data[BattleSystem.BattleRoleDef.eRoleProp.HP] > 0)
                {
                    bCheckOk = false;
                    break;
                }
            }
		}
		
        if (bCheckOk)
        {
            mIsGameOver = true;
        }
    }

    private GameObject InstantiateDropItem(GameObject _prefab, Transform _parent, Vector2 _birthPoint,
                                           Vector3 _destination, AwardData _data, BattleView _battleView)
    {
        GameObject _dropItem = Object.Instantiate(_prefab);
        // The birth point is moved down by one world unit before it is converted to the UI
        // camera's space.
        _dropItem.transform.position = GetPointOnScreen(new Vector2(_birthPoint.x, _birthPoint.y - 1));
        // The position is set before parenting; assigning Transform.parent keeps the world
        // position, so the icon appears where the role died and the scale is then reset.
        _dropItem.transform.parent = _parent;
        _dropItem.transform.localScale = Vector3.one;
        Utils.setLayer(_dropItem, Def.LAYER.NGUI.GetHashCode());
        _dropItem.SetActive(true);

		DropItem item = _dropItem.AddComponent<DropItem>() ;
		// The start position is read after parenting, so it is local to the drop container, the
		// same space as the destination.
		Vector3 startPos = _dropItem.transform.localPosition;
		item.Init(_destination,_data,this,startPos);

        return _dropItem;
    }

    private Vector3 GetPointOnScreen(Vector2 _vector2)
    {
        // Uses the battle manager's camera when there is one, otherwise Camera.main.
        Camera _camera = BattleSceneManager.inst.MainCamera != null
                             ? BattleSceneManager.inst.MainCamera.GetComponent<Camera>()
                             : Camera.main;
        return GameUtils.toUICameraPos(_camera, _vector2);
    }

    private void onClickCooperationSkill(GameObject go)
    {
        // The tip is shown on every click, before any power check.
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_aiyo"), Vector3.zero);

        if (0 >= BattleModel.inst.m_allPowerCount)
        {
            return;
        }
        // The skill slot index is parsed from the parent object's name and indexes the cost array.
        // For example, with 100 power and a cost of 30, 70 is left; with a cost of 120, nothing is
        // deducted.
        int item = Utils.StrToInt(go.transform.parent.name);
        if(BattleModel.inst.m_allPowerCount < BattleModel.inst.m_skillCostPowerCountArray[item])
        {
            return;
        }
        BattleModel.inst.m_allPowerCount -= BattleModel.inst.m_skillCostPowerCountArray[item];
    }

    private void onClickPause(GameObject gameObj)
    {
        // Pausing is ignored once the game-over flag is set.
        if (mIsGameOver == true)
            return;

        GlobalEvent.dispatch(eEventName.PauseShow);
    }

    private void onDropItem(params object[] args)
    {
        
    }

    /// <summary>
    /// v true hides the battle HUD for a super skill and false restores it.
    /// </summary>
    public void SuperSkillHideUI(bool v)
    {
        if (null != m_pauseButton)
        {
            // In these modes the pause button is kept hidden whatever v is: ARMYBOSS and
            // HadesInvasion outside log battles, and CrystalBattle outside report fights.
            if (((m_sceneType == Def.eSceneType.ARMYBOSS
               || m_sceneType == Def.eSceneType.HadesInvasion)
               && !BattleBackModel.inst.IsLogBattle)
               || (m_sceneType == Def.eSceneType.CrystalBattle && !CrystalBattleModel.Inst.m_IsReprtFight )
               ) 
            {
                m_pauseButton.gameObject.SetActive(false);
            }
            else
            {
                m_pauseButton.gameObject.SetActive(!v);
            }
        }

        UI_BottomHead.gameObject.SetActive(!v);
        SetGuardShow(!v);

        if (null != m_tittle)
            m_tittle.SetActive(!v);

        if (!BattleBackModel.inst.IsLogBattle)
        {
            transform.Find("Content/GuardAthena").gameObject.SetActive(!v);
        }

        // The skip button appears during a super skill only when SkillJump is unlocked and the
        // scene is not net PVP; if SkillJump is locked, the button is left as it is.
        bool isOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SkillJump, null, null);
        if (isOpen)
        {
            if (BattleSceneManager.inst.LevelDB.IsNetPVPScene)
                UI_SkipSuperSkillBtn.gameObject.SetActive(false);
            else
                UI_SkipSuperSkillBtn.gameObject.SetActive(v);
        }

        UI_DropItemContainer.gameObject.SetActive(!v);
    }

    /// <summary>
    /// Story-mode version of SuperSkillHideUI. When hiding, it also subscribes this view to the
    /// story scene's super-skill and hit events; it never unsubscribes them here.
    /// </summary>
    public void StorySuperSkillHideUI(bool v)
    {
        if (v)
        {
            AddEventListenerTarget(StorySceneManager.inst.Scene, BattleDef.eEvent.SuperSkillBegin, new GameEventHandler(onSuperSkillBegin),false,false);
            AddEventListenerTarget(StorySceneManager.inst.Scene, BattleDef.eEvent.SuperSkillEnd, new GameEventHandler(onSuperSkillEnd),false, false);
            GameEventHandler gameEventHandler = new GameEventHandler(onBeHit);
            AddEventListenerTarget(StorySceneManager.inst.Scene, BattleDef.eEvent.BeHit, gameEventHandler, false, false);
        }

        UI_Batter.SetActive(false);

        // Showing the HUD again re-runs the boss intro check. Hiding it stops this view's
        // coroutines through DelayRun, which includes a pending checkBoss.
        if (!v)
            CheckShowBoss();
        else
        {
            DelayRun(() => StopAllCoroutines());
        }

        if (null != m_pauseButton)
            m_pauseButton.gameObject.SetActive(!v);

        UI_BottomHead.gameObject.SetActive(!v);

        SetGuardShow(!v);

        if (null != m_tittle)
            m_tittle.SetActive(!v);

        transform.Find("Content/GuardAthena").gameObject.SetActive(!v);

        UI_DropItemContainer.gameObject.SetActive(!v);
    }

    /// <summary>
    /// Runs at the start of each enemy team.
    /// </summary>
    private void TeamStart(params object[] args)
    {
        // The counter is 1-based against the company count; CompanyIndex 1 of 3 shows "2/3".
        if (m_BattleCount)
            SetBattleCountLabel(BattleSceneManager.inst.Scene.SceneScript.CompanyIndex + 1, BattleSceneManager.inst.Scene.EnemyRoles.Length);

        SetShowGuard();

        CheckShowBoss();

		if (m_sceneType == Def.eSceneType.ArenaMore)
		{
			InitArenaMoreData();
			}
		else if (m_sceneType == Def.eSceneType.Galaxy ||
            m_sceneType == Def.eSceneType.HonourWar_Sifting ||
            m_sceneType == Def.eSceneType.TeamServerWarGroup ||
            m_sceneType == Def.eSceneType.TeamServerWarFinal ||
            m_sceneType == Def.eSceneType.SpaceTimeBattle2)
        {
            // These modes play several rounds in one view, so the game-over flag is cleared to let
            // pause and the end checks work again.
            mIsGameOver = false;

            InitGalaxyData();
        }
        else if (m_sceneType == Def.eSceneType.GuildFight || m_sceneType == Def.eSceneType.GuildDefinitely)
            mIsGameOver = false;

        // The pause button is usable only between TeamStart and TeamEnd.
        if (null != m_pauseButton)
            m_pauseButton.enabled = true;
    }

    private void TeamEnd(params object[] args)
    {
        if (null != m_pauseButton)
            m_pauseButton.enabled = false;
    }

    private void OnGameAppPause(params object[] args)
    {
        if (args == null || args.Length == 0)
            return;

        bool b = (bool)args[0];
        // Only a false argument continues; a true argument or a missing one does nothing.
        if (b) return;

        // No pause is shown while ScreenMaskView is open, or when the pause button is disabled or
        // inactive, for example between teams.
        if (BaseView.showViewDic.ContainsKey("ScreenMaskView"))
            return;


        //pause
        if (m_pauseButton != null && m_pauseButton.enabled && m_pauseButton.gameObject.activeInHierarchy)
        {
            onClickPause(m_pauseButton.gameObject);
        }
    }

    private void SetBattleCountLabel(int c, int t)
    {
        m_BattleCount.text = c + "/" + t;
    }

    private void SetBatterCount(int count)
    {
        UI_BatterCount.text = count.ToString();
    }
    
    /// <summary>
    /// Marks the game over before showing the timeout widget, so pause clicks are ignored from then
    /// on.
    /// </summary>
    public void OnGameOverOnTimeViewShow(CallBack callBack)
    {
        mIsGameOver = true;
        GameOverOnTimeView gv= GetWidgets<GameOverOnTimeView>(ViewInfo.TransfDic["TimeOut"],transform);
        gv.Init(callBack);
        if (m_sceneType == Def.eSceneType.SpaceTimeBattle)
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_top_hp_win"));
    }

    public void CheckShowBoss()
    {
        if (IsDebugTestBattle)
            return;

        // The check is deferred by one frame through checkBoss so that scene state set in the same
        // frame is in place first.
        StartCoroutine(checkBoss());
    }

    IEnumerator checkBoss()
    {
        yield return null;

        ShowBoss();
    }

    /// <summary>
    /// Shows the boss intro only when all of these hold: the level has a BattleShowRoleConfig, the
    /// scene is PVE, the level is not yet passed, a boss sid is set, and the current wave
    /// (CompanyIndex + 1) equals the configured waves.
    /// </summary>
    void ShowBoss()
    {
        string levelid = BattleSceneManager.inst.LevelDB.id;
        if (!GameConfig.contains<BattleShowRoleConfig>(levelid))
            return;

        if (m_sceneType != Def.eSceneType.PVE)
            return;

        m_BattleShowRoleConfig = GameConfig.get<BattleShowRoleConfig>(levelid);

        if (LevelModel.inst.CheckLevelPass(levelid))
            return;

        if (string.IsNullOrEmpty(m_BattleShowRoleConfig.bossSid))
            return;

        int companIndex = BattleSceneManager.inst.Scene.SceneScript.CompanyIndex + 1;
        if (!m_BattleShowRoleConfig.waves.Equals(companIndex))
            return;

        CallBack callBack = new CallBack(() =>
      {
          // The config's DelayTime is waited first; the Unity bool check then skips the intro if
          // this view was destroyed in the meantime.
          DelayRun(m_BattleShowRoleConfig.DelayTime, () =>
          {
              if (true == this)
              {
                  Log.l("boss 展示");
                  SetBossShowView(m_BattleShowRoleConfig.bossSid, m_BattleShowRoleConfig.RoleSay);
                  // Records the level id in BossShowView's list once the intro has been opened.
                  BossShowView.LevelIDList.Add(BattleSceneManager.inst.LevelDB.id);
              }
          });
      }
        );
        // If an opening story is pending, the intro is queued to run after it; otherwise it runs
        // at once.
        bool isHavestoyr = GameStoryManager.s_instance.OnHaveGameStarStory();
        if (isHavestoyr)
        {
            GameStoryManager.s_instance.OnAddCallBack(callBack);
        }
        else
        {
            callBack();

        }

    }

    void SetBossShowView(string herosid, string rolesay)
    {
        // The scene is paused before the duplicate check, so it stays paused even when an existing
        // BossShowView instance makes this method return.
        BattleSceneManager.inst.Pause(true, true);
        if (WidgetsList!=null&&WidgetsList.Count>0)
        {
           int len= WidgetsList.Count;
            for (int i = 0; i < WidgetsList.Count; i++)
            {
                // An existing intro is detected by its instantiated clone name.
                if (WidgetsList[i].name== "BossShowView(Clone)")
                    return;
            }
        }
        var bossShowView= GetWidgets<BossShowView>(m_bossShowView.transform, m_content.transform);
        bossShowView.SetData(herosid, rolesay);
    }

    void CutScreen()
    {
        // IsSharePve is reset on every call, so it stays true only after a capture was started for
        // an unpassed level that is the last in its chapter. The captured texture is stored in
        // ShareModel when the coroutine calls back.
        ShareModel.inst.IsSharePve = false;
        if (m_sceneType != Def.eSceneType.PVE)
            return;
        if (!LevelModel.inst.CheckLevelPass(BattleSceneManager.inst.LevelDB.id))
        {                                                     
            if (LevelModel.inst.CheckLevelIsLastInChapter(BattleSceneManager.inst.LevelDB.id))
            {
                Rect rect = ShareModel.inst.m_pveRect;
                CallBack<Texture2D> cb = new CallBack<Texture2D>((tex2d) => { ShareModel.inst.m_pveTexture = tex2d; });
                ShareModel.inst.IsSharePve = true;
                Log.l("茄子。。。。。。。。。");
               StartCoroutine(Utils.CutScreen(rect, cb));
            }
        }
    }

}
