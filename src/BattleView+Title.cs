/*
 * Sets up the battle screen's top title bar for the current scene type. Every title panel listed
 * below is hidden first. Then one of two blocks runs, depending on whether BattleBackModel reports
 * a log (replayed) battle. Each branch shows one panel, finds the widgets it needs (time label,
 * pause button, boss bar and HP, gold and box counters, player heads) and sets the skip, lock and
 * auto buttons. Later battle code uses these shared fields, so for each scene type they have to
 * point into the panel that is actually visible. In the non-log block, a second if/else chain runs
 * after the first one, so a scene type can be set up in both.
 */
using System;
using UnityEngine;

public partial class BattleView : BaseView
{
    /// <summary>
    /// 初始化标题
    /// </summary>
    private void InitTittle(Def.eSceneType _type)
    {
        // The battle counter label is read from the Normal panel before any panel is hidden, so
        // this reference exists for every scene type, even when the Normal panel stays hidden.
        m_BattleCount = this.find<FUILabel>("Content/Tittle/Normal/BattleCount");
        // m_tittle is only used as a scratch variable while hiding these panels. Panels used
        // further down, such as Artifact, PvePlus, FighterEx and ServerWar, are not in this list,
        // so this step leaves their active state unchanged.
        m_tittle = transform.Find("Content/Tittle/BOSSFIGHT").gameObject;
        m_tittle.SetActive(false);
        m_tittle = transform.Find("Content/Tittle/GuardAthena").gameObject;
        m_tittle.SetActive(false);
        m_tittle = transform.Find("Content/Tittle/Normal").gameObject;
        m_tittle.SetActive(false);
        m_tittle = transform.Find("Content/Tittle/PVP").gameObject;
        m_tittle.SetActive(false);
        m_tittle = transform.Find("Content/Tittle/Shuangshu").gameObject;
        m_tittle.SetActive(false);
        m_tittle = transform.Find("Content/Tittle/Log").gameObject;
        m_tittle.SetActive(false);
        m_tittle = transform.Find("Content/Tittle/arenaMore").gameObject;
        m_tittle.SetActive(false);
        m_tittle = transform.Find("Content/Tittle/Normal").gameObject;
        m_tittle.SetActive(false);
        m_tittle = transform.Find("Content/Tittle/PVP").gameObject;
        m_tittle.SetActive(false);
        m_tittle = transform.Find("Content/Tittle/ArmyBoss").gameObject;
        m_tittle.SetActive(false);
        m_tittle = transform.Find("Content/Tittle/Galaxy").gameObject;
        m_tittle.SetActive(false);
        m_tittle = transform.Find("Content/Tittle/HonourWarFinals").gameObject;
        m_tittle.SetActive(false);
        // MissYarn and ThreeWorld are hidden directly, without going through m_tittle.
        transform.Find("Content/Tittle/MissYarn").gameObject.SetActive(false);
        //三界
        transform.Find("Content/Tittle/ThreeWorld").gameObject.SetActive(false);

        // Clearing m_tittle here means it stays null for a scene type whose branch neither assigns
        // it nor calls a helper that does.
        m_tittle = null;
        // The log block sets up replays and server-driven fights: pause and time controls,
        // opponent heads read from the models, and no manual control. The else block sets up
        // fights the player starts, where the skip buttons are gated by VIP level, player level or
        // function-open checks.
        if (BattleBackModel.inst.IsLogBattle)
        {
            // Four of these conditions test the _type argument, and the last one tests the
            // m_sceneType field. Galaxy, HonourWar sifting, the TeamServerWar stages and that
            // field case all share the Galaxy panel.
            if (_type == Def.eSceneType.Galaxy || _type == Def.eSceneType.HonourWar_Sifting || _type == Def.eSceneType.TeamServerWarGroup || _type == Def.eSceneType.TeamServerWarFinal|| m_sceneType == Def.eSceneType.SpaceTimeBattle2)
            {
                m_tittle = transform.Find("Content/Tittle/Galaxy").gameObject;
                m_tittle.SetActive(true);
                // The time label is looked up through mTansform rather than transform, unlike the
                // other branches in this method.
                UI_TimeLabel = mTansform.Find("Content/Tittle/Galaxy/Time").GetComponent<FUILabel>();
                // The TeamServerWar stages use a separate pause button inside the same Galaxy
                // panel. Every other type that reaches this branch uses the plain PauseBtn.
                if (_type == Def.eSceneType.TeamServerWarGroup || _type == Def.eSceneType.TeamServerWarFinal)
                    m_pauseButton = transform.Find("Content/Tittle/Galaxy/TeamServerWarPauseBtn").GetComponent<FUIButton>();
                else
                    m_pauseButton = transform.Find("Content/Tittle/Galaxy/PauseBtn").GetComponent<FUIButton>();
                // InitGalaxyTitle runs after m_pauseButton is assigned and before it is shown, so
                // the helper can see which button this replay uses.
                InitGalaxyTitle();
                // In this replay branch the pause button is shown, while the skip tip's parent,
                // the skip button and its lock are all hidden, so the fight can only be paused,
                // not skipped.
                m_pauseButton.gameObject.SetActive(true);
                gSkipTips.transform.parent.gameObject.SetActive(false);
                mSkipButton.gameObject.SetActive(false);
                mSkipLock.gameObject.SetActive(false);
            }
            else if (_type == Def.eSceneType.HonourWar_Finals)
            {
                // The HonourWar finals replay fills both heads from HonourWarModel.currentRecord,
                // with player1 on the Current panel and player2 on OtherPalyer. Liking values come
                // from the scene's MyLikingValue and EnemyLikingValue, not from the record.
                m_tittle = transform.Find("Content/Tittle/HonourWarFinals").gameObject;
                m_tittle.SetActive(true);
                UI_TimeLabel = transform.Find("Content/Tittle/HonourWarFinals/Time").GetComponent<FUILabel>();
                m_pauseButton = transform.Find("Content/Tittle/HonourWarFinals/PauseBtn").GetComponent<FUIButton>();
                // This branch reads rec.player1 and rec.player2 directly, so currentRecord and
                // both players must be set before the title is built.
                Transform current = m_tittle.transform.Find("Current");
                HonourWarRecordInfo rec = HonourWarModel.inst.currentRecord;
                current.Find("icon").GetComponent<FUITexture>().load(rec.player1.icon); // an icon already (GetUserIcon), as the finals' heads load it
                current.Find("name").GetComponent<FUILabel>().setText(rec.player1.name);
                current.Find("lv").GetComponent<FUILabel>().setText(rec.player1.lv.ToString());
                // Only the first element of the scene's liking array is shown. It is formatted
                // through the Liking_AllRolesCofficientNum language key.
                current.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { BattleSceneManager.inst.Scene.MyLikingValue[0].ToString() });
                // The child name OtherPalyer is spelled this way throughout the method and has to
                // match the prefab exactly, or Find returns null.
                Transform otherPlayer = m_tittle.transform.Find("OtherPalyer");
                otherPlayer.Find("icon").GetComponent<FUITexture>().load(rec.player2.icon);
                otherPlayer.Find("name").GetComponent<FUILabel>().setText(rec.player2.name);
                otherPlayer.Find("lv").GetComponent<FUILabel>().setText(rec.player2.lv.ToString());
                otherPlayer.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { BattleSceneManager.inst.Scene.EnemyLikingValue[0].ToString() });
                // LoadBattleHp(true) runs only after the panel and its labels are in place.
                LoadBattleHp(true);
            }
            else if (_type == Def.eSceneType.FighterEx || _type == Def.eSceneType.ClimbTower)
            {
                // For FighterEx and ClimbTower replays the auto button is hidden, and the generic
                // Log panel is used with only the Current head.
                m_autoButton.gameObject.SetActive(false);
                m_tittle = transform.Find("Content/Tittle/Log").gameObject;
                // Inside this block IsLogBattle is already true, so this call always activates the
                // Log panel.
                m_tittle.SetActive(BattleBackModel.inst.IsLogBattle);
                // The opponent head is hidden for both types here. The Current head stays active,
                // but only FighterEx gets its name filled in below.
                Transform otherPlayer = this.find<Transform>(m_tittle, "OtherPalyer");
                otherPlayer.gameObject.SetActive(false);
                m_pauseButton = transform.Find("Content/Tittle/Log/PauseBtn").GetComponent<FUIButton>();
                GameObject goExit = transform.Find("Content/Tittle/Log/ExitBtn").gameObject;
                goExit.SetActive(false);
                UI_TimeLabel = transform.Find("Content/Tittle/Log/Time").GetComponent<FUILabel>();
                // The boss bar is found and hidden here. Later boss-related code can then show it
                // through UI_BossBar.
                UI_BossBar = transform.Find("Content/Tittle/Log/BOSSInfo").gameObject;
                UI_BossBar.SetActive(false);
                m_bossIcon = transform.Find("Content/Tittle/Log/BOSSInfo/icon").GetComponent<FUITexture>();
                UI_BossHP = transform.Find("Content/Tittle/Log/BOSSInfo/Hp").GetComponent<FUIProgress>();
                // Only FighterEx writes the player's nickname and loads the battle HP. A
                // ClimbTower replay skips both steps.
                if (_type == Def.eSceneType.FighterEx)
                {
                    Transform currentPlayer = this.find<Transform>(m_tittle, "Current");
                    FUILabel name = this.find<FUILabel>(currentPlayer, "name");
                    name.setText(UserInfoModel.inst.Nickname);
                    LoadBattleHp(true);
                }
                // GuardAthena here is a separate object under Content, not the title panel of the
                // same name hidden at the top.
                GameObject guardAthena = transform.Find("Content/GuardAthena").gameObject;
                guardAthena.SetActive(false);
            }
            else if (_type == Def.eSceneType.ServerWar)
            {
                // ServerWar and SpaceTimeBattle replays are set up entirely by their own helpers.
                // No panel or button is assigned in this method for them.
                InitServerWar();
            }
            else if(_type == Def.eSceneType.SpaceTimeBattle)
            {
                InitSpaceTimeBattle();
            }
            else if (_type == Def.eSceneType.CrystalBattle)
            {
                // A crystal battle takes one of two layouts. The boss case uses the FighterEx
                // panel with a boss HP bar. Otherwise the ServerWar panel shows two player heads,
                // with the opponent read from CrystalBattleModel.CurrentTargetLog.
                if(CrystalBattleModel.Inst.IsBoos)
                {
                    // The FighterEx panel is not part of the hide list at the top, so activating
                    // it here does not conflict with that step.
                    m_tittle = transform.Find("Content/Tittle/FighterEx").gameObject;
                    m_pauseButton = this.find<FUIButton>(m_tittle, "PauseBtn");
                    // The panel's top PauseBtn is hidden, and m_pauseButton is later reassigned to
                    // BottomPauseBtn. That later button is the one the skip logic after this
                    // if/else shows or hides.
                    m_pauseButton.gameObject.SetActive(false);
                    m_tittle.gameObject.SetActive(true);            
                    UI_TimeLabel = this.find<FUILabel>(m_tittle, "Time");

                    // In this layout the boss icon and HP bar live under Info instead of BOSSInfo.
                    Transform info = this.find<Transform>(m_tittle, "Info");
                    m_bossIcon = this.find<FUITexture>(info, "icon");
                    UI_BossHP = this.find<FUIProgress>(info, "Hp");
                    //修改bossHp的位置
                    FUILabel tileLab = UI_BossHP.transform.Find("Label").GetComponent<FUILabel>();
                    // Pinning the HP label's pivot to its right edge and placing it at a fixed
                    // local offset moves the text to the left side of the bar in this layout.
                    tileLab.pivot = UIWidget.Pivot.Right;
                    tileLab.transform.localPosition = new Vector3(-240, -9, 0);

                    // ArtifactBloodNum points at the current player's hpPercent label. Other code
                    // in this class that updates ArtifactBloodNum therefore writes into this head.
                    ArtifactBloodNum = m_tittle.transform.Find("Current/hpPercent").GetComponent<FUILabel>();
                    Transform currentPlayer = m_tittle.transform.Find("Current");
                    currentPlayer.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(UserInfoModel.inst.Style));
                    currentPlayer.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
                    currentPlayer.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
                    // Here the liking value is passed as an int rather than a string, unlike the
                    // HonourWar branch. The language key formats it either way.
                    currentPlayer.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { BattleSceneManager.inst.Scene.MyLikingValue[0] });
                    m_tittle.transform.Find("GiveUp").gameObject.SetActive(false);
                    m_tittle.transform.Find("show").gameObject.SetActive(false);
                    // The GiveUp and show children are hidden just above. Reassigning
                    // m_pauseButton to BottomPauseBtn and hiding it makes the later m_IsReprtFight
                    // check act on this button.
                    m_pauseButton = this.find<FUIButton>(m_tittle, "BottomPauseBtn");
                    m_pauseButton.gameObject.SetActive(false);
                }
                else
                {
                    // The non-boss crystal layout uses the ServerWar panel, with its own PauseBtn
                    // and time label.
                    m_tittle = transform.Find("Content/Tittle/ServerWar").gameObject;
                    m_pauseButton = this.find<FUIButton>(m_tittle, "PauseBtn");
                    m_tittle.gameObject.SetActive(true);
                    UI_TimeLabel = this.find<FUILabel>(m_tittle, "Time");
                    Transform currentPlayer = m_tittle.transform.Find("Current");
                    Transform otherPlayer = m_tittle.transform.Find("OtherPalyer");

                    // CheckBattleLogHead takes both head transforms by ref, so it can change which
                    // panel the code below treats as current and which as other. Its bool result
                    // decides whether the liking values are swapped.
                    bool isLogHead = CheckBattleLogHead(ref currentPlayer, ref otherPlayer);
                    int myLikingValue = BattleSceneManager.inst.Scene.MyLikingValue[0];
                    int otherLikingValue = BattleSceneManager.inst.Scene.EnemyLikingValue[0];
                    // The swap re-reads MyLikingValue[0] instead of using a temporary. For
                    // example, mine 30 and enemy 50 become 50 for the current head and 30 for the
                    // other head.
                    if (isLogHead)
                    {
                        myLikingValue = otherLikingValue;
                        otherLikingValue = BattleSceneManager.inst.Scene.MyLikingValue[0];
                    }
                    currentPlayer.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(UserInfoModel.inst.Style));
                    currentPlayer.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
                    currentPlayer.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
                    currentPlayer.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { myLikingValue });
                    // The opponent's level, name and icon come from
                    // CrystalBattleModel.Inst.CurrentTargetLog, so that log entry must be set
                    // before this runs.
                    this.find<FUILabel>(otherPlayer, "lv").text = CrystalBattleModel.Inst.CurrentTargetLog.lv.ToString();
                    this.find<FUILabel>(otherPlayer, "name").text = CrystalBattleModel.Inst.CurrentTargetLog.playerName;
                    // The opponent's icon value goes through GameUtils.GetUserIcon, the same way
                    // as the player's own Style, before it is loaded into the texture.
                    this.find<FUITexture>(otherPlayer, "icon").load(GameUtils.GetUserIcon(CrystalBattleModel.Inst.CurrentTargetLog.icon));
                    FUILabel like = this.find<FUILabel>(otherPlayer, "LikingNum");
                    like.text = Lang.get("Liking_AllRolesCofficientNum", new object[] { otherLikingValue });
                }
                //设置自动状态
                BattleModel.inst.autoFight = true;
                // Both crystal layouts force auto-fight on. The auto button's lock is shown and
                // its BoxCollider is disabled, so the player cannot switch auto off during the
                // fight.
                m_autoButtonLock.SetActive(true);
                m_autoButton.GetComponent<BoxCollider>().enabled = false;
                // A report fight shows the pause button and hides skip. A live crystal fight does
                // the opposite and offers a skip that finishes the battle.
                if ( CrystalBattleModel.Inst.m_IsReprtFight)
                {
                    mSkipButton.gameObject.SetActive(false);
                    m_pauseButton.gameObject.SetActive(true);
                }
                else
                {
                    // In the boss layout, m_pauseButton is BottomPauseBtn at this point. In the
                    // other layout it is the ServerWar panel's PauseBtn.
                    m_pauseButton.gameObject.SetActive(false);
                    mSkipButton.gameObject.SetActive(true);
                    mSkipButton.OnClickCallback = delegate
                    {
                        // getResult is called only while GameOverCamp is negative, so pressing
                        // skip once that value is no longer negative does nothing.
                        if (BattleSceneManager.inst.GameOverCamp < 0)
                        {
                            getResult();
                        }
                    };
                }
                mSkipLock.gameObject.SetActive(false);
                // The skip button state is set to enabled in both the report and the live case,
                // even when the button itself was just hidden.
                UpdateSkipBtnState(true);
                // HP loading runs after the crystal heads and buttons are set up, for both
                // layouts.
                LoadBattleHp(true);
            }
            else if (_type == Def.eSceneType.EmFuBen)
            {
                // An EmFuBen replay uses the PvePlus panel, which is not hidden at the top of the
                // method.
                m_tittle = transform.Find("Content/Tittle/PvePlus").gameObject;
                m_tittle.gameObject.SetActive(true);
                UI_TimeLabel = this.find<FUILabel>(m_tittle, "Time");
                m_pauseButton = this.find<FUIButton>(m_tittle, "PauseBtn");
                m_bossIcon = m_tittle.transform.Find("Info/icon").GetComponent<FUITexture>();
                UI_BossHP = m_tittle.transform.Find("Info/Hp").GetComponent<FUIProgress>();
                ArtifactBloodNum = m_tittle.transform.Find("Current/hpPercent").GetComponent<FUILabel>();
                Transform currentPlayer = m_tittle.transform.Find("Current");
                currentPlayer.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(UserInfoModel.inst.Style));
                currentPlayer.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
                currentPlayer.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
                // The player's liking value here comes from HeroLikingModel, not from the scene's
                // MyLikingValue array.
                currentPlayer.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { HeroLikingModel.Inst.GetSomeRolesCoefficientValueByRoleSidList().ToString() });
                LevelConfig lcfg = BattleSceneManager.inst.LevelDB;
                // Only the first pass condition from the level config is shown, so the level's
                // emPassCondition must have at least one entry.
                this.find<FUILabel>(m_tittle, "show/Label").text = lcfg.emPassCondition[0];
                // The boss bar starts hidden. The auto and skip buttons are hidden too, so the
                // replay has no manual skip.
                UI_BossBar = m_tittle.transform.Find("Info").gameObject;
                UI_BossBar.SetActive(false);
                m_autoButton.gameObject.SetActive(false);
                mSkipButton.gameObject.SetActive(false);
                // The exit button hidden here belongs to the Log panel, even though this branch
                // shows PvePlus.
                GameObject goExit = transform.Find("Content/Tittle/Log/ExitBtn").gameObject;
                goExit.SetActive(false);

                LoadBattleHp(true);
            }
            else
            {
                // This is the fallback for every other replay type. It shows the generic Log panel
                // with both heads hidden, and reveals them only for the scene types listed below.
                m_autoButton.gameObject.SetActive(false);
                m_tittle = transform.Find("Content/Tittle/Log").gameObject;
                // As in the FighterEx branch, IsLogBattle is true inside this block, so the Log
                // panel is activated.
                m_tittle.SetActive(BattleBackModel.inst.IsLogBattle);
                m_pauseButton = this.find<FUIButton>(m_tittle, "PauseBtn");
                GameObject goExit = this.find<Transform>(m_tittle, "ExitBtn").gameObject;
                goExit.SetActive(false);
                UI_TimeLabel = this.find<FUILabel>(m_tittle, "Time");
                UI_BossBar = this.find<Transform>(m_tittle, "BOSSInfo").gameObject;
                UI_BossBar.SetActive(false);
                m_bossIcon = this.find<FUITexture>(UI_BossBar, "icon");
                UI_BossHP = this.find<FUIProgress>(UI_BossBar, "Hp");
                Transform currentPlayer = this.find<Transform>(m_tittle, "Current");
                Transform otherPlayer = this.find<Transform>(m_tittle, "OtherPalyer");
                // Both heads start hidden. A scene type not in the list below therefore shows the
                // Log panel without any player heads.
                otherPlayer.gameObject.SetActive(false);
                currentPlayer.gameObject.SetActive(false);
                // PVP, Relic, RelicExplore, SHARASOJYU and GuildDefinitely replays show both
                // heads. Each reads its opponent from its own model in the switch below.
                if (_type == Def.eSceneType.PVP || _type == Def.eSceneType.Relic || _type == Def.eSceneType.RelicExplore || _type == Def.eSceneType.SHARASOJYU || _type == Def.eSceneType.GuildDefinitely)
                {
                    // The same ref-based head check as in the crystal branch. A true result swaps
                    // the two liking values, so the current head gets the enemy's first liking
                    // value.
                    bool isLogHead = CheckBattleLogHead(ref currentPlayer, ref otherPlayer);
                    int myLikingValue = BattleSceneManager.inst.Scene.MyLikingValue[0];
                    int otherLikingValue = BattleSceneManager.inst.Scene.EnemyLikingValue[0];
                    if (isLogHead)
                    {
                        myLikingValue = otherLikingValue;
                        otherLikingValue = BattleSceneManager.inst.Scene.MyLikingValue[0];
                    }
                    currentPlayer.gameObject.SetActive(true);
                    GameUtils.SetSkinIconTex(UserInfoModel.inst.Style, false, currentPlayer.Find("icon").GetComponent<FUITexture>(), null);
                    currentPlayer.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
                    currentPlayer.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
                    currentPlayer.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { myLikingValue });
                    otherPlayer.gameObject.SetActive(true);

                    // These defaults stay in place only for a type that reaches the switch's
                    // default case. The enclosing if already limits _type to the cases that are
                    // listed.
                    string opponnetInfoName = string.Empty;
                    string opponnetInfoIcon = string.Empty;
                    int opponnetInfoLevel = 0;
                    // PVP and both Relic types read their opponent from ArenaModel. SHARASOJYU
                    // reads from its current opponent info, and GuildDefinitely reads from
                    // GuildDefinitelyModel.
                    switch (_type)
                    {
                        case Def.eSceneType.PVP:
                        case Def.eSceneType.Relic:
                        case Def.eSceneType.RelicExplore:
                            opponnetInfoName = ArenaModel.Inst.currentFightOppoentName;
                            opponnetInfoIcon = ArenaModel.Inst.currentFightOppoentStyle;
                            opponnetInfoLevel = ArenaModel.Inst.m_currentFightOpponetLevel;
                            break;
                        case Def.eSceneType.SHARASOJYU:
                            opponnetInfoName = SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerName;
                            opponnetInfoIcon = SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerIcon;
                            // m_playerLevel is converted with ToInt here, while the other sources
                            // already provide an int level.
                            opponnetInfoLevel = SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerLevel.ToInt();
                            break;
                        case Def.eSceneType.GuildDefinitely:
                            opponnetInfoName = GuildDefinitelyModel.inst.OtherPlayerName;
                            opponnetInfoIcon = GuildDefinitelyModel.inst.OtherPlayerIcon;
                            opponnetInfoLevel = GuildDefinitelyModel.inst.OtherPlayerLv;
                            break;
                        default:
                            break;
                    }
                    // Opponent icons go through SetSkinIconTex with the raw icon value, unlike the
                    // crystal branch, which uses GetUserIcon and load.
                    GameUtils.SetSkinIconTex(opponnetInfoIcon, false, otherPlayer.Find("icon").GetComponent<FUITexture>(), null);
                    otherPlayer.Find("name").GetComponent<FUILabel>().setText(opponnetInfoName);
                    otherPlayer.Find("lv").GetComponent<FUILabel>().setText(opponnetInfoLevel.ToString());
                    otherPlayer.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { otherLikingValue });

                    LoadBattleHp(true);
                }
                // The GuardAthena object under Content is hidden for every fallback replay,
                // whether or not the heads were shown.
                GameObject guardAthena = transform.Find("Content/GuardAthena").gameObject;
                guardAthena.SetActive(false);
            }
        }

        else//非log战斗
        {
            //普通战斗界面
            if (_type == Def.eSceneType.PVE || _type == Def.eSceneType.Stroy || _type == Def.eSceneType.MAZE  || _type == Def.eSceneType.GodTrial || _type == Def.eSceneType.QualificationUp)
            {
                // Story-style fights use the Normal panel with the gold and box counters. Their
                // labels are stored in m_goldCount and m_boxCount for updates during the fight.
                m_tittle = transform.Find("Content/Tittle/Normal").gameObject;
                m_tittle.SetActive(true);
                m_pauseButton = transform.Find("Content/Tittle/Normal/PauseBtn").GetComponent<FUIButton>();
                UI_TimeLabel = transform.Find("Content/Tittle/Normal/Time").GetComponent<FUILabel>();
                m_goldCount = transform.Find("Content/Tittle/Normal/Gold/Label").GetComponent<FUILabel>();
                m_boxCount = transform.Find("Content/Tittle/Normal/Box/Label").GetComponent<FUILabel>();
                UI_BossBar = transform.Find("Content/Tittle/Normal/BOSSInfo").gameObject;
                UI_BossBar.SetActive(false);
                m_bossIcon = transform.Find("Content/Tittle/Normal/BOSSInfo/icon").GetComponent<FUITexture>();
                UI_BossHP = transform.Find("Content/Tittle/Normal/BOSSInfo/Hp").GetComponent<FUIProgress>();
                m_goldRoot = transform.Find("Content/Tittle/Normal/Gold").gameObject;
                m_boxRoot = transform.Find("Content/Tittle/Normal/Box").gameObject;
                // Gold and box are shown by default and then hidden again for MAZE. Of the five
                // types in this branch, only MAZE ends with the counters hidden.
                m_goldRoot.SetActive(true);
                m_boxRoot.SetActive(true);
                if (_type == Def.eSceneType.MAZE)
                {
                    m_goldRoot.SetActive(false);
                    m_boxRoot.SetActive(false);
                }
            }
            //世界BOSS
            else if (_type == Def.eSceneType.BOSSFIGHT)
            {
                // The world boss uses its own BOSSFIGHT panel. Its boss bar is not hidden here,
                // unlike in the Normal layout.
                m_tittle = transform.Find("Content/Tittle/BOSSFIGHT").gameObject;
                m_tittle.SetActive(true);
                m_pauseButton = transform.Find("Content/Tittle/BOSSFIGHT/PauseBtn").GetComponent<FUIButton>();
                UI_TimeLabel = transform.Find("Content/Tittle/BOSSFIGHT/Time").GetComponent<FUILabel>();
                m_goldCount = transform.Find("Content/Tittle/BOSSFIGHT/Gold/Label").GetComponent<FUILabel>();
                m_boxCount = transform.Find("Content/Tittle/BOSSFIGHT/Box/Label").GetComponent<FUILabel>();
                UI_BossBar = transform.Find("Content/Tittle/BOSSFIGHT/BOSSInfo").gameObject;
                m_bossIcon = transform.Find("Content/Tittle/BOSSFIGHT/BOSSInfo/icon").GetComponent<FUITexture>();
                UI_BossHP = transform.Find("Content/Tittle/BOSSFIGHT/BOSSInfo/Hp").GetComponent<FUIProgress>();
                Transform Gold = gameObject.transform.Find("Content/Tittle/BOSSFIGHT/Gold");
                m_goldRoot = transform.Find("Content/Tittle/BOSSFIGHT/Gold").gameObject;
                m_boxRoot = transform.Find("Content/Tittle/BOSSFIGHT/Box").gameObject;
                // The gold and box counter labels are still assigned, but their roots are hidden,
                // so the counters are not visible in this mode.
                m_goldRoot.SetActive(false);
                m_boxRoot.SetActive(false);
                // The boss bar is re-anchored to this view's root. With AnchorUpdate.OnUpdate,
                // NGUI recalculates the anchor every frame. The same anchor values are used again
                // for ArmyBoss below.
                GameUtils.setAnchor(UI_BossBar.GetComponent<UIWidget>(), gameObject.transform, UIRect.AnchorUpdate.OnUpdate, new Vector4(1f, 1f, 1f, 1f), new Vector4(29f, -44f, -10f, -8f));
            }
            //国庆神兽
            else if (_type == Def.eSceneType.GuardAthena)
            {
                // GuardAthena assigns only the pause button, time label and boss widgets.
                // m_goldCount, m_boxCount and the gold and box roots are not set in this branch.
                m_tittle = transform.Find("Content/Tittle/GuardAthena").gameObject;
                m_tittle.SetActive(true);
                m_pauseButton = transform.Find("Content/Tittle/GuardAthena/PauseBtn").GetComponent<FUIButton>();
                UI_TimeLabel = transform.Find("Content/Tittle/GuardAthena/Time").GetComponent<FUILabel>();
                UI_BossBar = transform.Find("Content/Tittle/GuardAthena/BOSSInfo").gameObject;
                m_bossIcon = transform.Find("Content/Tittle/GuardAthena/BOSSInfo/icon").GetComponent<FUITexture>();
                UI_BossHP = transform.Find("Content/Tittle/GuardAthena/BOSSInfo/Hp").GetComponent<FUIProgress>();
            }
            //车轮战（昆仑祭祀）
            else if (_type == Def.eSceneType.ArenaMore)
            {
                // The arenaMore panel's time label is assigned before InitArenaMore(true) runs,
                // and the rest of that layout is left to the helper.
                m_tittle = transform.Find("Content/Tittle/arenaMore").gameObject;
                m_tittle.SetActive(true);
                UI_TimeLabel = mTansform.Find("Content/Tittle/arenaMore/Time").GetComponent<FUILabel>();
                InitArenaMore(true);
            }
            //勇夺地球
            else if (_type == Def.eSceneType.Galaxy)
            {
                // The Galaxy layout is built by InitGalaxyTitle. The skip button is gated by the
                // VIP level stored in GalaxyCostConfig under key "4".
                m_tittle = transform.Find("Content/Tittle/Galaxy").gameObject;
                m_tittle.SetActive(true);
                UI_TimeLabel = mTansform.Find("Content/Tittle/Galaxy/Time").GetComponent<FUILabel>();
                InitGalaxyTitle();
    
                // The config must exist under this key and have at least one vipArr entry, because
                // the code reads vipArr[0] directly.
                GalaxyCostConfig gcfg = GameConfig.get<GalaxyCostConfig>("4");
                // The click handler is assigned whether or not skip is allowed. When skip is not
                // allowed the button is hidden, so the handler cannot be reached.
                mSkipButton.OnClickCallback = delegate(GameObject arg0)
                    {
                        getResult();
                    };
                // For example, with vipArr[0] = 5, a VIP 5 player gets the skip button and no tip,
                // while a VIP 4 player gets the tip asking for VIP 5.
                if (UserInfoModel.inst.vip >= gcfg.vipArr[0])
                {
                    gSkipTips.transform.parent.gameObject.SetActive(false);
                    mSkipButton.gameObject.SetActive(true);
                    mSkipLock.gameObject.SetActive(false);
                }
                else
                {
                    // In this branch mSkipLock is not changed, so it keeps whatever active state
                    // it had before this method ran.
                    mSkipButton.gameObject.SetActive(false);
                    gSkipTips.transform.parent.gameObject.SetActive(true);
                    gSkipTips.setText(Lang.get("galaxtSkipFightTip", gcfg.vipArr[0].ToString()));
                }
                
            }
            else if(_type == Def.eSceneType.SpaceTimeBattle2)
            {
                // SpaceTimeBattle2 reuses the Galaxy panel with an unconditional skip, with no VIP
                // check.
                m_tittle = transform.Find("Content/Tittle/Galaxy").gameObject;
                m_tittle.SetActive(true);
                UI_TimeLabel = mTansform.Find("Content/Tittle/Galaxy/Time").GetComponent<FUILabel>();
                InitGalaxyTitle();
                mSkipButton.OnClickCallback = delegate(GameObject arg0)
                {
                    getResult();
                };
                // Hiding the tip's parent and the lock while showing the button makes skip
                // available right away.
                gSkipTips.transform.parent.gameObject.SetActive(false);
                mSkipButton.gameObject.SetActive(true);
                mSkipLock.gameObject.SetActive(false);
            }
            //天梯赛
            else if (_type == Def.eSceneType.HonourWar_Sifting)
            {
                // HonourWar sifting repeats the Galaxy setup, including the same VIP gate from
                // GalaxyCostConfig "4".
                m_tittle = transform.Find("Content/Tittle/Galaxy").gameObject;
                m_tittle.SetActive(true);
                UI_TimeLabel = mTansform.Find("Content/Tittle/Galaxy/Time").GetComponent<FUILabel>();
                InitGalaxyTitle();
                // As in Galaxy, vipArr[0] is the VIP threshold compared with the player's level
                // below and written into the galaxtSkipFightTip text.
                GalaxyCostConfig gcfg = GameConfig.get<GalaxyCostConfig>("4");
                mSkipButton.OnClickCallback = delegate(GameObject arg0)
                    {
                        getResult();
                    };
                if (UserInfoModel.inst.vip >= gcfg.vipArr[0])
                {
                    gSkipTips.transform.parent.gameObject.SetActive(false);
                    mSkipButton.gameObject.SetActive(true);
                    mSkipLock.gameObject.SetActive(false);
                }
                else
                {
                    mSkipButton.gameObject.SetActive(false);
                    gSkipTips.transform.parent.gameObject.SetActive(true);
                    gSkipTips.setText(Lang.get("galaxtSkipFightTip", gcfg.vipArr[0].ToString()));
                }
            }
            // 武道会擂台赛
            else if (_type == Def.eSceneType.CLOTHFIGHT)
            {
                // The CLOTHFIGHT arena uses the Normal panel like story fights, but with the gold
                // and box counters hidden.
                m_tittle = transform.Find("Content/Tittle/Normal").gameObject;
                m_tittle.SetActive(true);
                m_pauseButton = transform.Find("Content/Tittle/Normal/PauseBtn").GetComponent<FUIButton>();
                UI_TimeLabel = transform.Find("Content/Tittle/Normal/Time").GetComponent<FUILabel>();
                m_goldCount = transform.Find("Content/Tittle/Normal/Gold/Label").GetComponent<FUILabel>();
                m_boxCount = transform.Find("Content/Tittle/Normal/Box/Label").GetComponent<FUILabel>();
                UI_BossBar = transform.Find("Content/Tittle/Normal/BOSSInfo").gameObject;
                UI_BossBar.SetActive(false);
                m_bossIcon = transform.Find("Content/Tittle/Normal/BOSSInfo/icon").GetComponent<FUITexture>();
                UI_BossHP = transform.Find("Content/Tittle/Normal/BOSSInfo/Hp").GetComponent<FUIProgress>();
                m_goldRoot = transform.Find("Content/Tittle/Normal/Gold").gameObject;
                m_boxRoot = transform.Find("Content/Tittle/Normal/Box").gameObject;
                // Unlike PVE, these two roots end up hidden, although their labels are still
                // stored.
                m_goldRoot.SetActive(false);
                m_boxRoot.SetActive(false);
            }
            // 武道会天神试炼
            else if (_type == Def.eSceneType.CLOTHTRIAL)
            {
                // CLOTHTRIAL uses exactly the same Normal layout as CLOTHFIGHT.
                m_tittle = transform.Find("Content/Tittle/Normal").gameObject;
                m_tittle.SetActive(true);
                m_pauseButton = transform.Find("Content/Tittle/Normal/PauseBtn").GetComponent<FUIButton>();
                UI_TimeLabel = transform.Find("Content/Tittle/Normal/Time").GetComponent<FUILabel>();
                m_goldCount = transform.Find("Content/Tittle/Normal/Gold/Label").GetComponent<FUILabel>();
                m_boxCount = transform.Find("Content/Tittle/Normal/Box/Label").GetComponent<FUILabel>();
                UI_BossBar = transform.Find("Content/Tittle/Normal/BOSSInfo").gameObject;
                UI_BossBar.SetActive(false);
                m_bossIcon = transform.Find("Content/Tittle/Normal/BOSSInfo/icon").GetComponent<FUITexture>();
                UI_BossHP = transform.Find("Content/Tittle/Normal/BOSSInfo/Hp").GetComponent<FUIProgress>();
                m_goldRoot = transform.Find("Content/Tittle/Normal/Gold").gameObject;
                m_boxRoot = transform.Find("Content/Tittle/Normal/Box").gameObject;
                m_goldRoot.SetActive(false);
                m_boxRoot.SetActive(false);
            }
            //沙拉索柔
            else if (_type == Def.eSceneType.SHARASOJYU)
            {
                // SHARASOJYU starts with skip shown but locked and disabled. The checks that
                // follow may unlock it or attach a tip instead.
                UpdateSkipBtnState(false);
                mSkipLock.gameObject.SetActive(true);
                mSkipButton.gameObject.SetActive(true);
                //VIP显示处理
                if (UserInfoModel.inst.vip >= 5 || UserInfoModel.inst.Lv >= 80)
                {
                    // This is reached when the player has VIP 5 or higher, or level 80 or higher.
                    // The VIP config for the player's own level is read to check the
                    // SkipSharasojyu flag.
                    var cfg = Config.get<VipConfig>(UserInfoModel.inst.vip.ToString());
                    // Skip is unlocked if the player's VIP row allows it or the level is 80 or
                    // higher. A VIP 6 player whose row has the flag unset, at level 70, keeps the
                    // locked button, and no click handler is assigned here.
                    if ( (cfg != null && cfg.SkipSharasojyu == 1) ||  UserInfoModel.inst.Lv >= 80)
                    {
                        mSkipLock.gameObject.SetActive(false);
                        mSkipButton.gameObject.SetActive(true);
                        UpdateSkipBtnState(true);
                        mSkipButton.OnClickCallback = delegate(GameObject arg0)
                        {
                            getResult();
                        };
                    }
                }
                else
                {
                    // Below VIP 5 and below level 80, every VIP config row is scanned to find the
                    // lowest VIP level that allows the skip, for use in the tip.
                    var configs = Config.getConfig<VipConfig>();
                    // int.MaxValue is the starting point for the Math.Min scan. If no row allows
                    // the skip, this value is what the tip shows.
                    int vipLv = int.MaxValue;
                    foreach (var item in configs.Values)
                    {
                        var cfg = item as VipConfig;
                        if (cfg.SkipSharasojyu == 1)
                        {
                            // For example, rows with userVipLevel "3" (flag 0), "5" (flag 1) and
                            // "6" (flag 1) give vipLv = 5.
                            vipLv = Math.Min(vipLv, Utils.StrToInt(cfg.userVipLevel));
                        }                       
                    }
                    // vipLv is captured by the closure, so the tip shows the level found by the
                    // scan above, not a value read at click time.
                    mSkipButton.OnClickCallback = delegate(GameObject arg0)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("BattleSkipTipsm", vipLv.ToString()));
                    };
                }
                // The Shuangshu panel holds the two heads, My and Enemy. Its time label is found
                // relative to that panel.
                m_tittle = transform.Find("Content/Tittle/Shuangshu").gameObject;
                m_tittle.SetActive(true);
                UI_TimeLabel = m_tittle.transform.Find("Time").GetComponent<FUILabel>();
                Transform myTransform = m_tittle.transform.Find("My");
                Transform enemyTransform = m_tittle.transform.Find("Enemy");
                // The player's liking value again comes from HeroLikingModel, while the enemy's
                // comes from the scene's first enemy liking value.
                GameUtils.SetSkinIconTex(UserInfoModel.inst.Style, false, myTransform.Find("icon").GetComponent<FUITexture>(), null);
                myTransform.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
                myTransform.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
                myTransform.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { HeroLikingModel.Inst.GetSomeRolesCoefficientValueByRoleSidList().ToString() });
                // The enemy head reads the first entry of m_LootInfoFromServerList, so that list
                // must have at least one entry.
                SharasojyuModel.LootInfoFromServer li = SharasojyuModel.s_instance.m_LootInfoFromServerList[0];
                GameUtils.SetSkinIconTex(li.m_playerIcon, false, enemyTransform.Find("icon").GetComponent<FUITexture>(), null);
                enemyTransform.Find("name").GetComponent<FUILabel>().setText(li.m_playerName);
                // The level is passed straight to setText, without the ToInt conversion used in
                // the log branch.
                enemyTransform.Find("lv").GetComponent<FUILabel>().setText(li.m_playerLevel);
                enemyTransform.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { BattleSceneManager.inst.Scene.EnemyLikingValue[0].ToString() });
                LoadBattleHp(true);
            }
            //300勇士国庆boss战 与 地狱道总舵
            else if (_type == Def.eSceneType.ARMYBOSS || _type == Def.eSceneType.HadesInvasion)
            {
                // ARMYBOSS and HadesInvasion share the ArmyBoss panel here. Their skip button is
                // set up later, in the second if/else chain below.
                m_tittle = transform.Find("Content/Tittle/ArmyBoss").gameObject;
                m_tittle.SetActive(true);
                m_pauseButton = transform.Find("Content/Tittle/ArmyBoss/PauseBtn").GetComponent<FUIButton>();
                // The pause button is found and then hidden, so this mode cannot be paused from
                // the title.
                m_pauseButton.gameObject.SetActive(false);
                UI_TimeLabel = transform.Find("Content/Tittle/ArmyBoss/Time").GetComponent<FUILabel>();
                m_goldCount = transform.Find("Content/Tittle/ArmyBoss/Gold/Label").GetComponent<FUILabel>();
                m_boxCount = transform.Find("Content/Tittle/ArmyBoss/Box/Label").GetComponent<FUILabel>();
                UI_BossBar = transform.Find("Content/Tittle/ArmyBoss/BOSSInfo").gameObject;
                m_bossIcon = transform.Find("Content/Tittle/ArmyBoss/BOSSInfo/icon").GetComponent<FUITexture>();
                UI_BossHP = transform.Find("Content/Tittle/ArmyBoss/BOSSInfo/Hp").GetComponent<FUIProgress>();
                Transform Gold = gameObject.transform.Find("Content/Tittle/ArmyBoss/Gold");
                m_goldRoot = transform.Find("Content/Tittle/ArmyBoss/Gold").gameObject;
                m_boxRoot = transform.Find("Content/Tittle/ArmyBoss/Box").gameObject;
                m_goldRoot.SetActive(false);
                m_boxRoot.SetActive(false);
                // The boss bar uses the same re-anchoring as BOSSFIGHT. Unlike BOSSFIGHT, this
                // branch also stores the boss name label and the hurt label for later updates.
                GameUtils.setAnchor(UI_BossBar.GetComponent<UIWidget>(), gameObject.transform, UIRect.AnchorUpdate.OnUpdate, new Vector4(1f, 1f, 1f, 1f), new Vector4(29f, -44f, -10f, -8f));
                // m_bossName and m_hurt are assigned only in this branch.
                m_bossName = transform.Find("Content/Tittle/ArmyBoss/BOSSInfo/name").GetComponent<FUILabel>();
                m_hurt = transform.Find("Content/Tittle/ArmyBoss/Hurt/val").GetComponent<FUILabel>();
            }
            //家族战
            else if (_type == Def.eSceneType.GuildFight)
            {
                // Pressing skip finishes the fight, hides the lock and disables the skip button,
                // so it takes effect only once.
                mSkipButton.OnClickCallback = delegate(GameObject arg0)
                {
                    getResult();
                    mSkipLock.gameObject.SetActive(false);
                    UpdateSkipBtnState(false);
                };
                // Skip starts enabled and unlocked. Both the auto button and its lock are shown
                // below.
                UpdateSkipBtnState(true);
                mSkipButton.gameObject.SetActive(true);
                mSkipLock.gameObject.SetActive(false);


                m_autoButton.gameObject.SetActive(true);
                m_autoButtonLock.gameObject.SetActive(true);
                m_tittle = transform.Find("Content/Tittle/PVP").gameObject;
                m_tittle.SetActive(true);
                UI_TimeLabel = transform.Find("Content/Tittle/PVP/Time").GetComponent<FUILabel>();
                // Guild fights use the PVP panel. The current head shows the player's own style,
                // nickname and level.
                Transform currentPlayer = m_tittle.transform.Find("Current");
                GameUtils.SetSkinIconTex(UserInfoModel.inst.Style, false, currentPlayer.Find("icon").GetComponent<FUITexture>(), null);
                currentPlayer.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
                currentPlayer.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
                // The player's liking value comes from HeroLikingModel, and the enemy's comes from
                // the scene's EnemyLikingValue[0].
                currentPlayer.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { HeroLikingModel.Inst.GetSomeRolesCoefficientValueByRoleSidList().ToString() });
                Transform otherPlayer = m_tittle.transform.Find("OtherPalyer");
                // The opponent's name, icon and level come from GuildFightModel, so they must be
                // filled in before the battle view starts.
                string otherName = GuildFightModel.inst.OtherPlayerName;
                string otherIcon = GuildFightModel.inst.OtherPlayerIcon;
                int otherLv = GuildFightModel.inst.OtherPlayerLv;
                GameUtils.SetSkinIconTex(otherIcon, false, otherPlayer.Find("icon").GetComponent<FUITexture>(), null);
                otherPlayer.Find("name").GetComponent<FUILabel>().setText(otherName);
                otherPlayer.Find("lv").GetComponent<FUILabel>().setText(otherLv.ToString());
                otherPlayer.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { BattleSceneManager.inst.Scene.EnemyLikingValue[0].ToString() });
                LoadBattleHp(true);
            }
            //家族领土战
            else if (_type == Def.eSceneType.GuildDefinitely)
            {
                // GuildDefinitely repeats the GuildFight setup, with the same one-shot skip
                // handler and the same PVP panel layout.
                mSkipButton.OnClickCallback = delegate(GameObject arg0)
                {
                    getResult();
                    mSkipLock.gameObject.SetActive(false);
                    UpdateSkipBtnState(false);
                };
                UpdateSkipBtnState(true);
                mSkipButton.gameObject.SetActive(true);
                mSkipLock.gameObject.SetActive(false);


                m_autoButton.gameObject.SetActive(true);
                m_autoButtonLock.gameObject.SetActive(true);
                m_tittle = transform.Find("Content/Tittle/PVP").gameObject;
                m_tittle.SetActive(true);
                UI_TimeLabel = transform.Find("Content/Tittle/PVP/Time").GetComponent<FUILabel>();
                Transform currentPlayer = m_tittle.transform.Find("Current");
                GameUtils.SetSkinIconTex(UserInfoModel.inst.Style, false, currentPlayer.Find("icon").GetComponent<FUITexture>(), null);
                currentPlayer.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
                currentPlayer.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
                currentPlayer.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { HeroLikingModel.Inst.GetSomeRolesCoefficientValueByRoleSidList().ToString() });
                Transform otherPlayer = m_tittle.transform.Find("OtherPalyer");
                // The only difference from GuildFight is that the opponent data comes from
                // GuildDefinitelyModel.
                string otherName = GuildDefinitelyModel.inst.OtherPlayerName;
                string otherIcon = GuildDefinitelyModel.inst.OtherPlayerIcon;
                int otherLv = GuildDefinitelyModel.inst.OtherPlayerLv;
                GameUtils.SetSkinIconTex(otherIcon, false, otherPlayer.Find("icon").GetComponent<FUITexture>(), null);
                otherPlayer.Find("name").GetComponent<FUILabel>().setText(otherName);
                otherPlayer.Find("lv").GetComponent<FUILabel>().setText(otherLv.ToString());
                otherPlayer.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { BattleSceneManager.inst.Scene.EnemyLikingValue[0].ToString() });
                LoadBattleHp(true);
            }
             //竞技场or巅峰竞技场
            if (_type == Def.eSceneType.PVP || _type == Def.eSceneType.Relic || _type == Def.eSceneType.RelicExplore)
            {
                // This starts a second if/else chain, separate from the one above, so it is
                // evaluated for every non-log type after the first chain. The lock is shown
                // whenever the PVP function-open condition is not met.
                mSkipLock.gameObject.SetActive(!FunOpenManager.GetInstance().CheckConditionFunOpenBy(OpenConditionFunType.PVP));
                mSkipButton.gameObject.SetActive(true);
                // The skip button is enabled or disabled to match the same PVP open check used for
                // the lock.
                if (FunOpenManager.GetInstance().CheckConditionFunOpenBy(OpenConditionFunType.PVP))
                    UpdateSkipBtnState(true);
                else
                    UpdateSkipBtnState(false);

                // The open check is repeated at click time. If the condition is met, the fight
                // ends and the button disables itself. If not, a small tip with the opening
                // condition is dispatched.
                mSkipButton.OnClickCallback = delegate(GameObject arg0)
                {
                    if (FunOpenManager.GetInstance().CheckConditionFunOpenBy(OpenConditionFunType.PVP))
                    {
                        getResult();
                        mSkipLock.gameObject.SetActive(false);
                        UpdateSkipBtnState(false);
                    }
                    else
                    {
                        // GetOpenConditionTips is called with false for its second argument, and
                        // its text is sent through the SmallTipsShow event.
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, FunOpenManager.GetInstance().GetOpenConditionTips(OpenConditionFunType.PVP, false));
                    }
                };
                // PVP, Relic and RelicExplore are not matched in the first chain, so this is where
                // their PVP panel and heads are set up.
                m_tittle = transform.Find("Content/Tittle/PVP").gameObject;
                m_tittle.SetActive(true);
                UI_TimeLabel = transform.Find("Content/Tittle/PVP/Time").GetComponent<FUILabel>();
                Transform currentPlayer = m_tittle.transform.Find("Current");
                GameUtils.SetSkinIconTex(UserInfoModel.inst.Style, false, currentPlayer.Find("icon").GetComponent<FUITexture>(), null);
                currentPlayer.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
                currentPlayer.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
                currentPlayer.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { HeroLikingModel.Inst.GetSomeRolesCoefficientValueByRoleSidList().ToString() });
                Transform otherPlayer = m_tittle.transform.Find("OtherPalyer");
                // The opponent's name, style and level come from ArenaModel's current-fight
                // fields.
                string Name = ArenaModel.Inst.currentFightOppoentName;
                string Style = ArenaModel.Inst.currentFightOppoentStyle;
                int Lv = ArenaModel.Inst.m_currentFightOpponetLevel;
                GameUtils.SetSkinIconTex(Style, false, otherPlayer.Find("icon").GetComponent<FUITexture>(), null);
                otherPlayer.Find("name").GetComponent<FUILabel>().setText(Name);
                otherPlayer.Find("lv").GetComponent<FUILabel>().setText(Lv.ToString());
                otherPlayer.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", new object[] { BattleSceneManager.inst.Scene.EnemyLikingValue[0].ToString() });
                LoadBattleHp(true);
            }
            //黄金圣衣
            else if (_type == Def.eSceneType.ARTIFACT_FIGHT || _type == Def.eSceneType.ACT_FB || _type == Def.eSceneType.SaintiaCopy)
            {
                // ARTIFACT_FIGHT, ACT_FB and SaintiaCopy share the Artifact panel, which shows
                // only the current player's head.
                m_tittle = transform.Find("Content/Tittle/Artifact").gameObject;
                m_tittle.SetActive(true);
                UI_TimeLabel = transform.Find("Content/Tittle/Artifact/Time").GetComponent<FUILabel>();
                m_pauseButton = transform.Find("Content/Tittle/Artifact/PauseBtn").GetComponent<FUIButton>();
                Transform currentPlayer = m_tittle.transform.Find("Current");
                GameUtils.SetSkinIconTex(UserInfoModel.inst.Style, false, currentPlayer.Find("icon").GetComponent<FUITexture>(), null);
                currentPlayer.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
                currentPlayer.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
                // The Artifact child holds an HP display. Its value label is stored in
                // ArtifactBloodNum so that other code in this class can update it.
                ArtifactBlood = m_tittle.transform.Find("Artifact");
                ArtifactBlood.gameObject.SetActive(true);
                // This is the same field that the crystal boss and EmFuBen layouts point at their
                // hpPercent labels.
                ArtifactBloodNum = m_tittle.transform.Find("Artifact/value").GetComponent<FUILabel>();
                LoadBattleHp(true);
            }
            //护法战
            else if (_type == Def.eSceneType.ArmyTrialLevel || _type == Def.eSceneType.ArmySummonBoss)
            {
                // The whole layout for these two types is left to InitArmyTrial.
                InitArmyTrial();
            }
            //罗刹道
            else if (_type == Def.eSceneType.FetterRoad)
            {
                // The whole layout for FetterRoad is left to InitFetterRoad.
                InitFetterRoad();
            }
            else if (_type == Def.eSceneType.ARMYBOSS || _type == Def.eSceneType.HadesInvasion)
            {
                // These types already got their ArmyBoss panel in the first chain. This branch
                // only adds the skip button, shown, unlocked and enabled.
                mSkipButton.gameObject.SetActive(true);
                mSkipLock.gameObject.SetActive(false);
                UpdateSkipBtnState(true);
                // The handler does nothing once GameOverCamp is no longer negative. Otherwise it
                // queues an AI EndBattle command before requesting the result.
                mSkipButton.OnClickCallback = delegate(GameObject arg0)
                {
                    // The command's Args are the string "0," followed by the Battle_Skip value.
                    // The head is AI and the body is EndBattle.
                    if (BattleSceneManager.inst.GameOverCamp < 0)
                    {
                        //客户端结束战斗之前 随便发送一个命令 保证 自动战斗命令是最后一个被发送的命令
                        BattleSceneManager.inst.Scene.ExecuteCmd(new BattleSystem.BattleDef.BattleCmdDataItem{ Args = "0," + BattleSystem.BattleRoleDef.eAIAutoBattle.Battle_Skip, CmdHead = BattleSystem.BattleDef.eBattleCmdHead.AI, CmdBody = BattleSystem.BattleDef.eBattleCmdBody.EndBattle} );
                        //按照ai流程入列
                        getResult();
                        // After skipping, the lock is shown and the button disabled, so the skip
                        // can be used only once.
                        mSkipLock.gameObject.SetActive(true);
                        UpdateSkipBtnState(false);
                    }
                };
            }
            else if (_type == Def.eSceneType.MissYarn)
            {
                // MissYarn shows a list of active buffs in a scroll view. Each entry is cloned
                // from the hidden Buff template.
                m_tittle = transform.Find("Content/Tittle/MissYarn").gameObject;
                m_tittle.SetActive(true);

                // table is the UITable under ScrollView/Offset that receives the cloned buff
                // icons. buff is the template, and descRoot holds the tooltip shown while an icon
                // is pressed.
                UITable table = m_tittle.transform.Find("ScrollView/Offset").GetComponent<UITable>();
                GameObject buff = m_tittle.transform.Find("Buff").gameObject;
                Transform descRoot = m_tittle.transform.Find("buffDesc");

                // Only buffs with a positive num get an icon. For example, counts 2, 0 and 1
                // produce two icons.
                var buffs = MissYarnModel.inst.GetBuffs();
                for (int i = 0; i < buffs.Count; i++)
                {
                    if (buffs[i].num > 0)
                    {
                        // The buff config is looked up by the buff type's integer value written as
                        // a string, and must exist for that key.
                        MissYarnBuffConfig cfg = GameConfig.get<MissYarnBuffConfig>(((int)buffs[i].buffType).ToString());
                        // NGUITools.AddChild instantiates the template under the table, and the
                        // clone is activated so it shows even though the template is hidden.
                        var buffIcon = NGUITools.AddChild(table.gameObject, buff);
                        buffIcon.SetActive(true);
                        buffIcon.GetComponentInChildren<FUITexture>().load(cfg.icon);
                        // cfg is declared inside the loop, so each press handler shows the name
                        // and tips of its own buff. Pressing fills and shows the description, and
                        // releasing hides it.
                        buffIcon.GetComponentInChildren<FUIButton>().onPressCallBack = delegate(GameObject go, bool pass)
                        {
                            if (pass)
                            {
                                descRoot.Find("name").GetComponent<FUILabel>().text = cfg.name;
                                descRoot.Find("tips").GetComponent<FUILabel>().text = cfg.tips;
                            }
                            // Pressing and releasing only toggle descRoot. The text is rewritten
                            // only on press.
                            descRoot.gameObject.SetActive(pass);
                        };
                    }
                }
                // Reposition lays out the newly added children, and resetting the parent scroll
                // view's position brings the list back to its start after the layout change.
                table.Reposition();
                table.GetComponentInParent<UIScrollView>().ResetPosition();

                // The MissYarn skip is available right away and, like the ArmyBoss skip, locks and
                // disables itself after one use.
                mSkipButton.gameObject.SetActive(true);
                mSkipLock.gameObject.SetActive(false);
                mSkipButton.OnClickCallback = delegate(GameObject arg0)
                {
                    getResult();
                    mSkipLock.gameObject.SetActive(true);
                    UpdateSkipBtnState(false);
                };
            }
            else if (_type == Def.eSceneType.ThreeWorldPVP || _type == Def.eSceneType.SummitPVPNetMult)
            {
                // ThreeWorldPVP and SummitPVPNetMult get their panel from InitThreeWorldPanle, and
                // HP loading runs after it.
                InitThreeWorldPanle();
                LoadBattleHp(true);
            }
            else if (_type == Def.eSceneType.FighterEx || _type == Def.eSceneType.ClimbTower)
            {
                // Non-log FighterEx and ClimbTower are set up by InitFighterEx, unlike their log
                // versions, which are set up in this method.
                InitFighterEx();
            }
            else if (_type == Def.eSceneType.ArmyTrialLevel || _type == Def.eSceneType.ArmySummonBoss)
            {
                InitArmyTrial();
            }
            else if (_type == Def.eSceneType.EmFuBen)
            {
                // Non-log EmFuBen uses InitEmFuBenTitle rather than the PvePlus setup done in the
                // log block.
                InitEmFuBenTitle();
            }
            else if (_type == Def.eSceneType.ServerWar)
            {
                // ServerWar calls InitServerWar in both blocks, so its title is built the same way
                // for log and non-log battles.
                InitServerWar();
            }
        }

    }
}
