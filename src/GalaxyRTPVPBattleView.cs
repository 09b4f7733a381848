/*
 * Drives the heads-up display for a networked two-camp team battle: team portraits and HP bars,
 * round and score banners, a pre-fight countdown, emoji exchange, the auto-fight toggle, up to
 * three tappable skills and a running super-skill damage total. Awake caches widgets; Start wires
 * buttons and subscribes to battle-manager, scene and global events; OnShow and OnNextBattle fill
 * the panels for the current round and start the per-frame refresh after a one-second banner.
 * Update then polls the battle scene each frame for time, HP, auto state, skill cooldowns and the
 * countdown. OnTeamGameOver stops the refresh and clears per-round skill state, which
 * ResetSkillData shares with OnNextBattle.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BattleSystem;

public class GalaxyRTPVPBattleView : BaseView
{
    /// <summary>
    /// Minimum seconds, measured with Time.time, between two skill commands sent by ExcuteSkill.
    /// </summary>
    public const float GALAXYRTPVP_SKILL_DIS_TIME = 0.2f;
    private UIPanel mPanel;
    private Transform mContent;
    private Transform mRoleRoot;
    private GameObject mBountShow;
    private GameObject mScoreShow;
    private FUILabel mTeamCount;
    private FUILabel mTime;
    private FUIButton mLose;
    private FUIButton mAuto;
    private UISprite mBountNum;
    private UISprite mMineScore;
    private UISprite mOpponentScore;
    private FUILabel mWaitStart;

    private Transform mSkills;
    private Transform mSkillOne;
    private Transform mSkillTwo;
    private Transform mSkillThree;
    /// <summary>
    /// Skill widgets keyed by skill DB id; UpdatekSkillCd only refreshes skills that have an entry
    /// here.
    /// </summary>
    private Dictionary<string, CommonItem> mSkillItemDic = new Dictionary<string, CommonItem>();
    /// <summary>
    /// Skills of the one role whose skills are on the buttons, in slot order; indexes 0 to 2 map to
    /// SkillOne to SkillThree.
    /// </summary>
    private List<BattleSkillData> mUseSkillList = new List<BattleSkillData>();
    
    private FUIButton mGreat;
    private FUIButton mLaugh;
    private FUIButton mAnger;
    private FUIButton mCry;

    private Transform mMine;
    private FUILabel mMineName;
    private FUILabel mMineLv;
    private FUIProgress mMineHp;
    private FUITexture mMineIcon;
    private FUILabel mMineLiking;
    private FUILabel mMineWinNum;
    private GameObject mMineEmoji;
    private Transform mMineEmojiIcons;

    private Transform mOpponent;
    private FUILabel mOpponentName;
    private FUILabel mOpponentLv;
    private FUIProgress mOpponentHp;
    private FUITexture mOpponentIcon;
    private FUILabel mOpponentLiking;
    private FUILabel mOpponentWinNum;
    private GameObject mOpponentEmoji;
    private Transform mOpponentEmojiIcons;

    private GameObject mSuperSkillHurtObj;
    private FUILabel mSuperSkillHurt;
    /// <summary>
    /// Running total of super-skill damage for the current super skill; reset to 0 when one begins.
    /// </summary>
    private long mCurSuperSkillHurt = 0;
    private bool mIsInSuperSkill = false;

    private Transform mBoxItemPre;
    private Transform mSkillPre;

    private string mAutoBtnNormol;
    /// <summary>
    /// Unix-time deadline, in seconds, for the pre-fight countdown; 0 means no countdown is
    /// running.
    /// </summary>
    public long WaitStartFightTime = 0;
    private TeamFightLoadingInfo mInfo;
    /// <summary>
    /// Sprite swapped onto the auto button while auto-fight is on; mAutoBtnNormol holds the
    /// prefab's own sprite to restore.
    /// </summary>
    private string mAutoBtnPress = "red_btn";
    private int mWiatShowEmojiTime = 4;
    private int mWiatSendEmojiTime = 4;
    /// <summary>
    /// Time.time of the last skill command; ExcuteSkill moves it ahead while a command is in
    /// flight.
    /// </summary>
    private float mLastActionSkillTime = 0;

    private PVPNetGalaxySceneScript mScene;
    /// <summary>
    /// Role whose skills fill the skill buttons; non-null means the buttons are already bound for
    /// this round.
    /// </summary>
    private BattleRoleView mRoleView = null;
    /// <summary>
    /// Gates the per-frame time, HP and auto-button refresh; set only after the one-second banner
    /// delay.
    /// </summary>
    private bool mIsRun = false;
    private bool mUpdateSkillRun = false;
    /// <summary>
    /// Countdown length in seconds, read once from the config entry keyed "7".
    /// </summary>
    private int mCfgWaitFightTime = 0;

    protected override void Awake() {
        base.Awake();
        // All lookups are by hierarchy path, so renaming a child in the prefab makes the matching
        // Find or find return nothing.
        mContent = transform.Find("Content");
        mRoleRoot = mContent.Find("RoleRoot");
        mBountShow = mContent.Find("Bount").gameObject;
        mScoreShow = mContent.Find("Score").gameObject;
        mMine = mContent.Find("my");
        mOpponent = mContent.Find("opponent");
        mPanel = mContent.GetComponent<UIPanel>();
        mTeamCount = find<FUILabel>(mContent, "TeamInfo/Team");
        mTime = find<FUILabel>(mContent, "TeamInfo/Team/Time");
        mLose = find<FUIButton>(mContent, "Lose");
        mAuto = find<FUIButton>(mContent, "Auto");
        mBountNum = find<UISprite>(mBountShow, "Num");
        mMineScore = find<UISprite>(mScoreShow, "mine");
        mOpponentScore = find<UISprite>(mScoreShow, "opponent");
        mWaitStart = find<FUILabel>(mContent, "WaitStart");
        mSkills = mContent.Find("Skills");
        mSkillOne = mSkills.Find("SkillOne");
        mSkillTwo = mSkills.Find("SkillTwo");
        mSkillThree = mSkills.Find("SkillThree");
        mGreat = find<FUIButton>(mContent, "Emojis/great");
        mLaugh = find<FUIButton>(mContent, "Emojis/laugh");
        mAnger = find<FUIButton>(mContent, "Emojis/anger");
        mCry = find<FUIButton>(mContent, "Emojis/cry");
        mMineName = find<FUILabel>(mMine, "nameBg/name");
        mMineLv = find<FUILabel>(mMine, "lvBg/lv");
        mMineLiking = find<FUILabel>(mMine, "LikingNum");
        mMineWinNum = find<FUILabel>(mMine, "WinNum");
        mMineHp = find<FUIProgress>(mMine, "progress");
        mMineIcon = find<FUITexture>(mMine, "icon");
        mMineEmoji = mMine.Find("Emoji").gameObject;
        mMineEmojiIcons = mMine.Find("Emoji/icons");
        mOpponentName = find<FUILabel>(mOpponent, "nameBg/name");
        mOpponentLv = find<FUILabel>(mOpponent, "lvBg/lv");
        mOpponentLiking = find<FUILabel>(mOpponent, "LikingNum");
        mOpponentWinNum = find<FUILabel>(mOpponent, "WinNum");
        mOpponentHp = find<FUIProgress>(mOpponent, "progress");
        mOpponentIcon = find<FUITexture>(mOpponent, "icon");
        mOpponentEmoji = mOpponent.Find("Emoji").gameObject;
        mOpponentEmojiIcons = mOpponent.Find("Emoji/icons");
        mSuperSkillHurtObj = transform.Find("SuperSkillPanel/SuperSkillHurt").gameObject;
        mSuperSkillHurt = find<FUILabel>(mSuperSkillHurtObj, "hurt");
        // Overlays start hidden and are shown only by the battle flow: the hurt panel by onBeHit,
        // the banners by LoadBountInfo, the emoji bubbles by ShowEmoji.
        mSuperSkillHurtObj.SetActive(false);
        mBountShow.SetActive(false);
        mScoreShow.SetActive(false);
        mMineEmoji.SetActive(false);
        mOpponentEmoji.SetActive(false);
        // Captured before any click so UpdateAutoBattleBtn can switch back from mAutoBtnPress.
        mAutoBtnNormol = mAuto.normalSprite;
        mBoxItemPre = ViewInfo.TransfDic["BoxItem"];
        mSkillPre = ViewInfo.TransfDic["Skill"];
        mCfgWaitFightTime = GameConfig.get<GalaxyRTPVPConfig>("7").num;
    }

    protected override void Start() {
        // Without a live PvP connection the view closes itself before base.Start, so no listeners
        // or button callbacks are set up; OnShow makes the same check.
        if(GalaxyRTPVPModel.Inst.mPvPConnect == null){
            Close();
            return;
        }
        base.Start();
        AddEventListenerTarget(BattleSceneManager.inst, eBattleSceneManagerEvent.GameOver, OnTeamGameOver);
        AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.SuperSkillBegin, OnSuperSkillBegin);
        AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.SuperSkillEnd, OnSuperSkillEnd);
        // Hit is subscribed on the scene present at Start; OnNextBattle re-subscribes only the two
        // super-skill events on the new scene.
        AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.Hit, onBeHit);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GalaxyRTPVPBattleNext, OnNextBattle);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GalaxyRTPVPBattleOnEmoji, OnReceiveEmoji);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GalaxyRTPVPBattleOnGiveUp, OnReceiveGiveUp);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GalaxyRTPVPBattleOver, OnGameOver);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.OnBeginBattleFightStart, OnBeginBattleFightStart);

        UpdateAutoBattleBtn();

        mLose.OnClickCallback = (obj)=>{
            GetWidgets<GalaxyRTPVPLoserView>("GalaxyRTPVPView/GalaxyRTPVPLoserView", null,transform);
        };

        // Only sends the command; the button sprite follows GalaxyRTPVPBattleModel.OpenAutoFight
        // through the per-frame UpdateAutoBattleBtn.
        mAuto.OnClickCallback = (obj)=>{
            bool b = !GalaxyRTPVPBattleModel.Inst.OpenAutoFight;
            string camp = BattleSceneManager.inst.PVPNetMng.MineCamp.ToString();
            // The argument is "camp,flag" with flag 10 to turn auto-fight on and 1 to turn it off,
            // e.g. camp 1 turning it on sends "1,10".
            GameNetBase.getNet<GalaxyRTPVPNet>().ExecuteCmd("",BattleDef.eBattleCmdHead.Battle,BattleDef.eBattleCmdBody.AutoFigh,camp + ","+ (uint)(b?10:1), null);
        };

        mGreat.OnClickCallback = (obj)=>{
            // The cooldown and the local bubble start only in the send callback, so a send that
            // never calls back leaves the buttons enabled and shows nothing.
            GameNetBase.getNet<GalaxyRTPVPNet>().SendEmoji("great", (msg)=>{
                EmojiCd();
                ShowMyEmoji("great");
            });
        };

        mLaugh.OnClickCallback = (obj)=>{
            GameNetBase.getNet<GalaxyRTPVPNet>().SendEmoji("laugh", (msg)=>{
                EmojiCd();
                ShowMyEmoji("laugh");
            });
        };

        mAnger.OnClickCallback = (obj)=>{
            GameNetBase.getNet<GalaxyRTPVPNet>().SendEmoji("anger", (msg)=>{
                EmojiCd();
                ShowMyEmoji("anger");
            });
        };

        mCry.OnClickCallback = (obj)=>{
            GameNetBase.getNet<GalaxyRTPVPNet>().SendEmoji("cry", (msg)=>{
                EmojiCd();
                ShowMyEmoji("cry");
            });
        };

    }

    /// <summary>
    /// Disables all four emoji buttons together and re-enables them after mWiatSendEmojiTime (4)
    /// via DelayRun.
    /// </summary>
    void EmojiCd(){
        mGreat.isEnabled = false;
        mLaugh.isEnabled = false;
        mAnger.isEnabled = false;
        mCry.isEnabled = false;
        DelayRun(mWiatSendEmojiTime,()=>{
            mGreat.isEnabled = true;
            mLaugh.isEnabled = true;
            mAnger.isEnabled = true;
            mCry.isEnabled = true;
        });
    }

    /// <summary>
    /// Runs when a new round starts in a new battle scene: drops the old round's skill binding,
    /// re-reads the scene script and re-attaches the super-skill handlers that OnTeamGameOver
    /// removed from the previous scene.
    /// </summary>
    void OnNextBattle(object[] args){
        ResetSkillData();
        mScene = BattleSceneManager.inst.Scene.SceneScript as PVPNetGalaxySceneScript;
        AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.SuperSkillBegin, OnSuperSkillBegin);
        AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.SuperSkillEnd, OnSuperSkillEnd);

        int camp = BattleSceneManager.inst.PVPNetMng.MineCamp;
        // isFirst is false here, so the score banner is shown alongside the round banner.
        LoadBountInfo(false, camp);
        LoadInfo(camp);
        LoadRoleBoxItem(camp);
        mAuto.normalSprite = GalaxyRTPVPBattleModel.Inst.OpenAutoFight ? mAutoBtnPress : mAutoBtnNormol;
        // Both banners stay up for one second; after that the per-frame refresh and the countdown
        // start, e.g. a configured wait of 10 sets the deadline to now + 10.
        DelayRun(1f,()=>{
            mScoreShow.SetActive(false);
            mBountShow.SetActive(false);
            mIsRun = true;
            mWaitStart.gameObject.SetActive(true);
            WaitStartFightTime = STime.getNowUnixTime()+mCfgWaitFightTime;
            GlobalEvent.dispatch(eEventName.OnEnterBattleSceneStart);
        });
    }

    /// <summary>
    /// Locks input for the wait time plus 4 seconds while the next round is prepared, e.g. 14
    /// seconds for a wait of 10; OnBeginBattleFightStart, OnGameOver or OnReceiveGiveUp release it
    /// earlier.
    /// </summary>
    void OnTeamGameOver(object[] args){
        LockUI(this + "-> OnTeamGameOver", true, "", mCfgWaitFightTime+4);
        // Handlers are detached from the ending scene so the next scene's subscriptions in
        // OnNextBattle are the ones that fire.
        if(BattleSceneManager.inst.Scene != null){
            BattleSceneManager.inst.Scene.RemoveEvent(BattleDef.eEvent.SuperSkillBegin, OnSuperSkillBegin);
            BattleSceneManager.inst.Scene.RemoveEvent(BattleDef.eEvent.SuperSkillEnd, OnSuperSkillEnd);
        }
        mIsRun = false;
        ResetSkillData();
        GameNetBase.getNet<GalaxyRTPVPNet>().BattleGameOver();
    }

    void ResetSkillData(){
        // Clearing mRoleView lets LoadSkills bind the buttons again on the next LoadRoleBoxItem;
        // stopping mUpdateSkillRun stops UpdatekSkillCd from reading the cleared lists.
        mUpdateSkillRun = false;
        mScene = null;
        mRoleView = null;
        mSkillItemDic.Clear();
        mUseSkillList.Clear();
    }

    void OnGameOver(object[] args){
        BattleSceneManager.inst.Pause(true, true);
        LockUI(this + "-> OnGameOver", false, "", 0);
    }

    /// <summary>
    /// Fight start ends the countdown: the label is hidden and the deadline zeroed so
    /// RefreshWaitStartFightTime stops touching it.
    /// </summary>
    void OnBeginBattleFightStart(object[]args){
        LockUI(this + "-> OnBeginBattleFightStart", false, "", 0);
        mWaitStart.gameObject.SetActive(false);
        WaitStartFightTime = 0;
    }

    /// <summary>
    /// Shows the other side's emoji in the panel of the camp that is not local: camp 0 shows it on
    /// the opponent panel, camp 1 on the mine panel. An emoji arriving while that bubble is still
    /// shown is dropped.
    /// </summary>
    void OnReceiveEmoji(object[] args){
        if(args.Length <= 0){
            return;
        }
        int camp = BattleSceneManager.inst.PVPNetMng.MineCamp;
        string emoji = args[0].ToString();
        if(camp == 0){
            if(!mOpponentEmoji.activeSelf){
                mOpponentEmoji.SetActive(true);
                ShowEmoji(mOpponentEmoji, mOpponentEmojiIcons, emoji);
            }
        }else if(camp == 1){
            if(!mMineEmoji.activeSelf){
                ShowEmoji (mMineEmoji, mMineEmojiIcons,emoji);
            }
        }
    }

    void OnReceiveGiveUp(object[]args){
        LockUI(this + "-> OnReceiveGiveUp", false, "", 0);
        GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("galaxyRTPVPGiveUp"));
    }
    /// <summary>
    /// Hides the role boxes and fades the Content panel out for the super-skill cutscene, and
    /// subscribes onBeHit to every role of the separate super-skill scene so its hits are counted.
    /// </summary>
    void OnSuperSkillBegin(object[] args)
    {
        mRoleRoot.gameObject.SetActive(false);
        mPanel.alpha = 0;
        mIsInSuperSkill = true;
        mCurSuperSkillHurt = 0;
        mSuperSkillHurt.text = "";
        BattleScene superScene = BattleSceneManager.inst.Scene.SuperSkillScene;
        if (superScene != null)
        {
            for (int i = 0; i < superScene.RolesDic.Length; i++)
            {
                foreach (BattleRole role in superScene.RolesDic[i].Values)
                {
                    AddEventListenerTarget(role, BattleDef.eEvent.Hit, onBeHit);
                }
            }
        }
        
    }

    /// <summary>
    /// Restores the HUD; the damage panel lingers for 0.5 seconds before hiding.
    /// </summary>
    void OnSuperSkillEnd(object[] args)
    {
        mRoleRoot.gameObject.SetActive(true);
        mPanel.alpha = 1;
        mIsInSuperSkill = false;
        DelayRun(0.5f, () =>
        {
            mSuperSkillHurtObj.SetActive(false);
        });
    }

    /// <summary>
    /// Adds up only nonzero, non-cure hits from super skills and animates the label from the
    /// previous total to the new one over 0.5 seconds, e.g. a total of 1200 hit for 300 shows 1200
    /// and counts up to 1500.
    /// </summary>
    void onBeHit(params object[] args)
    {
        if (mSuperSkillHurt.ToString().Equals("null")) return;
        // Expects OtherArgs[1] to be the skill data and OtherArgs[2] the hurt data.
        BattleEventArgs eventArg = args[0] as BattleEventArgs;
        BattleSkillData skillData = eventArg.OtherArgs[1] as BattleSkillData;
        BattleRoleDef.HurtData hurtData = eventArg.OtherArgs[2] as BattleRoleDef.HurtData;
        if (hurtData.Value == 0 || skillData.DB.useType != eBattleSkillUseType.SuperSkill || skillData.HurtType == eBattleSkillHurtType.Cure) return;

        long begin = mCurSuperSkillHurt;
        mCurSuperSkillHurt += hurtData.Value;
        if (!mSuperSkillHurtObj.activeInHierarchy && mCurSuperSkillHurt > 0)
        {
            mSuperSkillHurtObj.SetActive(true);
        }

        // Outside a super skill the view's coroutines are stopped and the panel hides when the
        // tween ends; during one it stays up until OnSuperSkillEnd.
        if (!mIsInSuperSkill)
            StopAllCoroutines();
        mSuperSkillHurt.setText(begin.ToString());
        TweenLabelNumber.Begin(mSuperSkillHurt.gameObject, 0.5f, mCurSuperSkillHurt).AddOnFinished(() =>
        {
            if (!mIsInSuperSkill)
            {
                mSuperSkillHurtObj.SetActive(false);
            }
        });
    }

    /// <summary>
    /// First-round setup: reads the loading info and scene script that LoadInfo depends on, so
    /// mInfo and mScene must be set before the load calls.
    /// </summary>
    protected override void OnShow(){
        if(GalaxyRTPVPModel.Inst.mPvPConnect == null) 
            return;

        base.OnShow();
        // Input is locked for the wait time plus 4 seconds until the fight start, game over or
        // give-up event unlocks it.
        LockUI(this + "-> OnShow", true, "", mCfgWaitFightTime+4);
        mInfo = TeamFightLoadingModel.inst.CurrentBattleInfo;
        mScene = BattleSceneManager.inst.Scene.SceneScript as PVPNetGalaxySceneScript;
        int camp = BattleSceneManager.inst.PVPNetMng.MineCamp;
        LoadBountInfo(true, camp);
        LoadInfo(camp);
        LoadRoleBoxItem(camp);
        DelayRun(1f,()=>{
            mScoreShow.SetActive(false);
            mBountShow.SetActive(false);
            mIsRun = true;
            // On reconnect neither the countdown nor OnEnterBattleSceneStart is issued; if the
            // fight already began during loading, the event is still dispatched but no countdown
            // is shown.
            if(!GalaxyRTPVPModel.Inst.IsReconnectEnter){
                if(!BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight){
                    mWaitStart.gameObject.SetActive(true);
                    WaitStartFightTime = STime.getNowUnixTime()+mCfgWaitFightTime;
                }
                GlobalEvent.dispatch(eEventName.OnEnterBattleSceneStart);
            }
        });
    }

    /// <summary>
    /// Round banner uses sprite "bount_" plus the 1-based round, e.g. round index 0 shows
    /// "bount_1". Score digits are sprites named by win count, e.g. 2 wins shows sprite "2".
    /// </summary>
    void LoadBountInfo(bool isFirst, int camp){
        mBountShow.SetActive(true);
        mBountNum.spriteName = "bount_" + (GalaxyRTPVPBattleModel.Inst.CurrentBount+1);
        mBountNum.MakePixelPerfect();
        if(!isFirst){
            mScoreShow.SetActive(true);
            // The mine panel always shows camp 0 and the opponent panel camp 1, so camp 1 puts the
            // opponent's wins on the mine side.
            if(camp == 0){
                mMineScore.spriteName = GalaxyRTPVPModel.Inst.CurrentPlayer.WinNum.ToString();
                mOpponentScore.spriteName = GalaxyRTPVPModel.Inst.CurrentOpponen.WinNum.ToString();
            }else{
                mMineScore.spriteName = GalaxyRTPVPModel.Inst.CurrentOpponen.WinNum.ToString();
                mOpponentScore.spriteName = GalaxyRTPVPModel.Inst.CurrentPlayer.WinNum.ToString();
            }
        }
    }

    /// <summary>
    /// Fills both portraits from the first role of the team for the current round index, and sets
    /// each HP bar's maximum and value to the camp's summed HpMax; RefreshInfoData then lowers the
    /// value each frame.
    /// </summary>
    void LoadInfo(int camp){
        int index = GalaxyRTPVPBattleModel.Inst.CurrentBount;
        // Both the team label and the liking text use keys suffixed with the round index, e.g.
        // "galaxyBattleTeam_0" for the first round.
        mTeamCount.setText(Lang.get("galaxyBattleTeam_" + index));
        TeamFightRole mine = mInfo.Owner.Teams[index][0];
        GameUtils.SetSkinIconTex(mine, mMineIcon);
        mMineName.setText(mInfo.Owner.Name);
        mMineLv.setText(mine.level);
        mMineLiking.setText(Lang.get("galaxyLikingTeam_" + index, mScene.CurrentMyLikingValue.ToString()));
        long mineMaxHp = GetTeamMaxHp(BattleSceneManager.inst.Scene.RolesDic[0]);
        mMineHp.SetMaxValue(mineMaxHp);
        mMineHp.SetValue(mineMaxHp);

        TeamFightRole opponent = mInfo.Enemy.Teams[index][0];
        GameUtils.SetSkinIconTex(opponent, mOpponentIcon);
        mOpponentName.setText(mInfo.Enemy.Name);
        mOpponentLv.setText(opponent.level);
        mOpponentLiking.setText(Lang.get("galaxyLikingTeam_" + index, mScene.CurrentEnemyLikingValue.ToString()));
        long opponentMaxHp = GetTeamMaxHp(BattleSceneManager.inst.Scene.RolesDic[1]);
        mOpponentHp.SetMaxValue(opponentMaxHp);
        mOpponentHp.SetValue(opponentMaxHp);

        if(camp == 0){
            mMineWinNum.setText(Lang.get("galaxyWinNum", GalaxyRTPVPModel.Inst.CurrentPlayer.WinNum.ToString()));
            mOpponentWinNum.setText(Lang.get("galaxyWinNum", GalaxyRTPVPModel.Inst.CurrentOpponen.WinNum.ToString()));
        }else{
            mMineWinNum.setText(Lang.get("galaxyWinNum", GalaxyRTPVPModel.Inst.CurrentOpponen.WinNum.ToString()));
            mOpponentWinNum.setText(Lang.get("galaxyWinNum", GalaxyRTPVPModel.Inst.CurrentPlayer.WinNum.ToString()));
        }
    }


    /// <summary>
    /// Rebuilds one box per role view of the local camp, naming each by role Sid, and passes each
    /// view to LoadSkills, which binds only the first one it receives.
    /// </summary>
    void LoadRoleBoxItem(int camp){
        Utils.clearChild(mRoleRoot);
        Dictionary<string, BattleRoleView>.ValueCollection views = BattleSceneManager.inst.RolesDic [camp].Values;
        foreach(BattleRoleView view in views){
            GameObject obj = NGUITools.AddChild(mRoleRoot.gameObject, mBoxItemPre.gameObject);
            obj.name = view.RoleDB.Sid;
            obj.SetActive(true);
            BattleBoxItem boxItem = obj.AddComponent<BattleBoxItem>();
            boxItem.OnInit(view, 0);
            LoadSkills(view);
        }
    }

    /// <summary>
    /// The countdown runs outside the mIsRun gate so it updates even before the HUD refresh starts.
    /// </summary>
    protected override void Update(){
        base.Update();
        if(mIsRun){
            RefreshTime();
            RefreshInfoData();
            UpdateAutoBattleBtn();
        }

        if(mUpdateSkillRun){
            UpdatekSkillCd();
        }

        RefreshWaitStartFightTime();
    }

    /// <summary>
    /// Shows whole seconds left, e.g. deadline 1010 at time 1003 shows 7; once the deadline passes
    /// the label is hidden each frame until the deadline is reset to 0.
    /// </summary>
    void RefreshWaitStartFightTime(){
        if(WaitStartFightTime > 0){
            long remain = WaitStartFightTime - STime.getNowUnixTime();
            mWaitStart.gameObject.SetActive(remain >= 0);
            if(remain >= 0){
                mWaitStart.setText(Lang.get("galaxyRTPVP_wait_start_fight", remain.ToString()));
            }
        }
    }

    void RefreshTime(){
        // Skipped while the scene or its script is absent, as between rounds.
        if(mTime && BattleSceneManager.inst.Scene != null && BattleSceneManager.inst.Scene.SceneScript != null)
            mTime.text = Utils.SecondFormat(BattleSceneManager.inst.Scene.SceneScript.RemainingTime, "m:s");
    }

    /// <summary>
    /// The bars are set each frame to the summed HP of each camp, against the summed HpMax that
    /// LoadInfo set as their maximum.
    /// </summary>
    void RefreshInfoData(){
        long mineHp = GetTeamHp(BattleSceneManager.inst.Scene.RolesDic[0]);
        mMineHp.SetValue(mineHp);
        long opponentHp = GetTeamHp(BattleSceneManager.inst.Scene.RolesDic[1]);
        mOpponentHp.SetValue(opponentHp);
    }

    /// <summary>
    /// Summed current HP of the same roles that GetTeamMaxHp counts.
    /// </summary>
    long GetTeamHp(Dictionary<string, BattleRole> roles){
        long hp = 0;
        foreach(BattleRole role in roles.Values){
            if(!(role is BattleSummonedRole))
                hp += role.Data[BattleRoleDef.eRoleProp.Hp];
        }
        return hp;
    }


    /// <summary>
    /// Summons are left out, so the bar maximum covers only the camp's own roles.
    /// </summary>
    long GetTeamMaxHp(Dictionary<string, BattleRole> roles){
        long hp = 0;
        foreach(BattleRole role in roles.Values){
            if(!(role is BattleSummonedRole))
                hp += role.Data[BattleRoleDef.eRoleProp.HpMax];
        }
        return hp;
    }

    public void UpdateAutoBattleBtn(){
        mAuto.normalSprite = GalaxyRTPVPBattleModel.Inst.OpenAutoFight ? mAutoBtnPress : mAutoBtnNormol;
    }

    /// <summary>
    /// Shows the win tip through the global small-tips event; nothing in this view calls it.
    /// </summary>
    public void OnGameOverOnTimeViewShow(){
        GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("galaxyRTPVP_top_fight_win"));
    }

    void ShowMyEmoji(string emoji){
        int camp = BattleSceneManager.inst.PVPNetMng.MineCamp;
        ShowEmoji(camp==0?mMineEmoji:mOpponentEmoji, camp==0?mMineEmojiIcons:mOpponentEmojiIcons, emoji);
    }

    /// <summary>
    /// The icon child is found by the emoji name, so each emoji string must match a child under
    /// icons. Both the icon and the bubble hide after mWiatShowEmojiTime (4) via DelayRun.
    /// </summary>
    void ShowEmoji(GameObject emojiGo, Transform emojiIcon, string emoji){
        emojiGo.SetActive(true);
        GameObject eGo = emojiIcon.Find(emoji).gameObject;
        eGo.SetActive(true);
        DelayRun(mWiatShowEmojiTime, ()=>{
            eGo.SetActive(false);
            emojiGo.SetActive(false);
        });
    }

    /// <summary>
    /// Binds the skill buttons once per round to the first role passed in; later calls return at
    /// once until ResetSkillData clears mRoleView. Skills beyond the third are ignored.
    /// </summary>
    void LoadSkills(BattleRoleView roleView){
        if(null != mRoleView)
            return;

        mRoleView = roleView;
        mUseSkillList = GetRTPVPRoleSkills(roleView.BattleRole);
        Utils.clearChild(mSkillOne);
        Utils.clearChild(mSkillTwo);
        Utils.clearChild(mSkillThree);
        for(int i = 0; i < mUseSkillList.Count; i++){
            if(i > 2) continue;
            switch(i){
            case 0:
                LoadSkill(mUseSkillList[0], mSkillOne);
                break;
            case 1:
                LoadSkill(mUseSkillList[1], mSkillTwo);
                break;
            case 2:
                LoadSkill(mUseSkillList[2], mSkillThree);
                break;
            }
        }

        mUpdateSkillRun = true;
    }

    /// <summary>
    /// Keeps only skills that exist, are neither normal attacks nor super skills, and have a
    /// BattlePVPNetSkillConfig entry, in the role's skill order.
    /// </summary>
    public List<BattleSkillData> GetRTPVPRoleSkills(BattleRole role){
        List<BattleSkillData> datas = new List<BattleSkillData>();
        for (int i = 0; i < role.Data.Skills.Length; i++)
        {
            BattleSkillData skillData = role.Data.Skills[i];
            if ( skillData != null && 
                skillData.DB.useType != eBattleSkillUseType.NormalAttack &&
                skillData.DB.useType != eBattleSkillUseType.SuperSkill &&
                Config.contains<BattlePVPNetSkillConfig>(skillData.DB.id))
            {
                datas.Add(skillData);
            }
        }
        return datas;
    }

    /// <summary>
    /// Reuses a CommonItem already under the slot by refreshing it, otherwise creates one whose
    /// click calls ExcuteSkill. The use count shown is the configured maximum; UpdatekSkillCd
    /// replaces it with the remaining count.
    /// </summary>
    void LoadSkill(BattleSkillData skill, Transform parent){
        CommonItem skillItem = parent.GetComponentInChildren<CommonItem>();
        if(null == skillItem){
            skillItem = GetWidgets<CommonItem>(mSkillPre, parent);
            skillItem.InitCommonItem(CommonItemType.SKILLCIRCLE, new CommonSkillInfo(){
                C_Size = 0.8f,
                C_IsClick = true,
                S_SkillCfg = GameConfig.get<SkillConfig>(skill.DB.id),
                S_Lv = skill.Lv,
                S_EnableCD = true,
                S_UseCount = Config.get<BattlePVPNetSkillConfig>(skill.DB.id).maxUseCount
            }, (go, info)=>{
                CommonSkillCircleView skillcv = go.GetComponent<CommonSkillCircleView>();
                skillcv.OnClickCall((g)=>{
                    ExcuteSkill(skill);
                });
            });
        }else{
            skillItem.Resfresh(CommonItemType.SKILLCIRCLE, new CommonSkillInfo(){
                C_Size = 0.8f,
                C_IsClick = true,
                S_EnableCD = true,
                C_ShowTips = false,
                S_SkillCfg = GameConfig.get<SkillConfig>(skill.DB.id),
                S_Lv = skill.Lv,
                S_UseCount = Config.get<BattlePVPNetSkillConfig>(skill.DB.id).maxUseCount
            });
        }
        // A skill id is mapped only once, so a second skill with the same id keeps the first
        // widget.
        if(!mSkillItemDic.ContainsKey(skill.DB.id))
            mSkillItemDic.Add(skill.DB.id, skillItem);
    }

    /// <summary>
    /// Sends a skill command only after every local check passes: uses left, role on the floor and
    /// not skill-limited, not an auto-fight level, no non-normal skill already readied, no cooldown
    /// left, and outside the throttle window.
    /// </summary>
    public void ExcuteSkill(BattleSkillData skill){
        if(null == mRoleView)
            return;

        int maxUseCount = Config.get<BattlePVPNetSkillConfig>(skill.DB.id).maxUseCount;
        // E.g. maxUseCount 3 and UseCount 3 shows the not-enough-count tip and sends nothing.
        if( skill.UseCount >= maxUseCount ){
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughCount"));
            return;
        }

        if (!mRoleView.BattleRole.IsInFloor || mRoleView.BattleRole.LimitUseSkill > 0)
            return;
        
        if (BattleSceneManager.inst.LevelDB.IsAutoFightScene)
            return;

        if(mRoleView.BattleRole.Skill.CurrentReadySkillData != null && 
           mRoleView.BattleRole.Skill.CurrentReadySkillData.DB.useType != eBattleSkillUseType.Normal)
            return;

        if (mRoleView.BattleRole.Skill.CDGetByPool(skill.DB.id).GetRemainingTime(mRoleView.BattleRole.Scene.Time) > 0)
            return;

        // With the 0.2 window, a tap within 0.2 seconds of the last confirmed command is ignored.
        if (Time.time - mLastActionSkillTime <= GALAXYRTPVP_SKILL_DIS_TIME)
            return;
        // Pushing the mark 10 seconds ahead blocks further taps for about 10.2 seconds unless the
        // reply arrives first.
        mLastActionSkillTime = Time.time +10;//等抢到网络包之前，禁止cd，防止数据不同步，出现的释放技能无响应问题
        
        GameNetBase.getNet<GalaxyRTPVPNet>().ExecuteCmd(mRoleView.BattleRole.Data.Uid, BattleDef.eBattleCmdHead.Role,
                BattleDef.eBattleCmdBody.NormalSkill,skill.DB.id, 
                (ErlKVMessage erl)=>{
                    // The reply resets the mark to now, so the 0.2-second window counts from the
                    // confirmation.
                    mLastActionSkillTime = Time.time;
                });
    }

    /// <summary>
    /// Each frame, shows remaining uses and the cooldown fill. The mask collider is enabled only
    /// while the skill is cooling down, so taps are absorbed during cooldown. Skills without an
    /// item in mSkillItemDic are skipped.
    /// </summary>
    void UpdatekSkillCd(){
        if(null != mRoleView && BattleSceneManager.inst.Scene != null &&
           mUseSkillList.Count > 0){
            for(int i = 0; i < mUseSkillList.Count; i++){
                string skid = mUseSkillList[i].DB.id;
                if(!mSkillItemDic.ContainsKey(skid)) continue;
                float per = (float)mRoleView.BattleRole.Skill.CDGetByPool(skid).GetRemainingPercentage(BattleSceneManager.inst.Scene.Time);
                CommonSkillCircleView skillcv = mSkillItemDic[skid].GetComponentInChildren<CommonSkillCircleView>();
                if(null != skillcv){
                    int maxUseCount = Config.get<BattlePVPNetSkillConfig>(skid).maxUseCount;
                    // Shows remaining uses, e.g. a maximum of 3 with 1 used shows 2.
                    skillcv.RefreshUseCount((maxUseCount - mUseSkillList[i].UseCount));
                    UISprite cdMask = skillcv.GetCdMask();
                    cdMask.fillAmount = per;
                    BoxCollider skBc = cdMask.GetComponent<BoxCollider>();
                    skBc.enabled = per > 0;
                }
            }
        }
    }

}
