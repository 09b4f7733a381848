/*
 * Sets up the battle view's title bar for several modes and keeps a running damage total for one
 * kind of skill. onBeHit adds the damage of qualifying hits to m_curSuperSkillHurt and shows it on
 * a label, either at once or with a counting tween. The arena block fills two icon grids from
 * ArenaMoreModel and records each role id's grid index in mArenaMoreMyDic and mArenaMoreEnemyDic.
 * It also builds sets of every role id in mArenaMoreMyAllDic and mArenaMoreEnemyAllDic;
 * ResetArenaMoreRole and OnSubstituteRole later use these to find, dim or animate icons and to
 * lower the progress bars. The other Init methods bind title widgets, fill player info, set up the
 * skip button and end with LoadBattleHp(true).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BattleSystem;

public partial class BattleView : BaseView
{
    void onBeHit(params object[] args)
    {
        // Returns when the hurt label's string form is "null", before any event argument is read.
        if(mSuperSkillHurt.ToString() == "null")
            return ;

        // The event carries the hit role, the skill data and the hurt data at OtherArgs indices 0,
        // 1 and 2; the casts assume that order.
        BattleEventArgs eventObj = args[0] as BattleEventArgs;
        BattleRole role = eventObj.OtherArgs[0] as BattleRole;
        BattleSkillData skillObj = eventObj.OtherArgs[1] as BattleSkillData;
        BattleRoleDef.HurtData hurtData = eventObj.OtherArgs[2] as BattleRoleDef.HurtData;

        // Only nonzero hits from skills whose use type is Release1 and whose hurt type is not
        // HPRecover add to the total, so heals and other skills never change it.
        if (hurtData.Value == 0 || skillObj.DB.useType != eBattleSkillUseType.Release1 || skillObj.HurtType == eBattleSkillHurtType.HPRecover)
            return;

        // The old total is kept so the label can restart from it and count up. Example: a total of
        // 1200 and a hit of 300 set the label to "1200" and tween it to 1500.
        long oldHurt = m_curSuperSkillHurt; 
        m_curSuperSkillHurt += hurtData.Value;
        if (!mSuperSkillHurtObj.activeInHierarchy)
        {
            mSuperSkillHurtObj.SetActive(true);
        }

        // Outside the super skill this stops every coroutine started on this component, not just
        // ones tied to the hurt label.
        if (!m_isInSuperSkill)
            StopAllCoroutines();

        mSuperSkillHurt.setText(oldHurt.ToString());

        // With number tips off, any TweenLabelNumber on the label is disabled so a running tween
        // cannot overwrite the text, and the new total is written at once.
        if (!BattleSceneManager.inst.ShowSkillNumTips)
        {
            TweenLabelNumber tl = mSuperSkillHurt.GetComponent<TweenLabelNumber>();
            if (tl)
                tl.enabled = false;
            mSuperSkillHurt.setText(m_curSuperSkillHurt.ToString());
            return;
        }

        // The tween counts from the old text to the new total over 0.5; when it finishes, the hurt
        // object is hidden only if the super skill has ended.
        TweenLabelNumber.Begin(mSuperSkillHurt.gameObject, 0.5f, m_curSuperSkillHurt).AddOnFinished(() =>
        {
            if (!m_isInSuperSkill)
            {
                mSuperSkillHurtObj.SetActive(false);
            }
        });        
    }

    //竞技场1
    #region
    void InitArenaMore(bool isShowContent = false)
    {
        // isShowContent only ever activates the content; when it is false, the content's active
        // state is left as it was.
        mArenaMoreContent = mTansform.Find("Content/Tittle/arenaMore").gameObject;
        if (isShowContent)
            mArenaMoreContent.gameObject.SetActive(true);
        mArenaMoreMyIcon = mTansform.Find("Content/Tittle/arenaMore/my/icon").GetComponent<FUITexture>();
        mArenaMoreMyName = mTansform.Find("Content/Tittle/arenaMore/my/nameBg/name").GetComponent<FUILabel>();
        mArenaMoreMyLikingNum = mTansform.Find("Content/Tittle/arenaMore/my/LikingNum").GetComponent<FUILabel>();
        mArenaMoreMyLv = mTansform.Find("Content/Tittle/arenaMore/my/lvBg/lv").GetComponent<FUILabel>();
        mArenaMoreMyProgress = mTansform.Find("Content/Tittle/arenaMore/my/progress").GetComponent<FUIProgress>();
        mArenaMoreMyGrid = mTansform.Find("Content/Tittle/arenaMore/my/iconGrid").GetComponent<UIGrid>();

        mArenaMoreEnemyIcon = mTansform.Find("Content/Tittle/arenaMore/enemy/icon").GetComponent<FUITexture>();
        mArenaMoreEnemyName = mTansform.Find("Content/Tittle/arenaMore/enemy/nameBg/name").GetComponent<FUILabel>();
        mArenaMoreEnemyLikingNum = mTansform.Find("Content/Tittle/arenaMore/enemy/LikingNum").GetComponent<FUILabel>();
        mArenaMoreEnemyLv = mTansform.Find("Content/Tittle/arenaMore/enemy/lvBg/lv").GetComponent<FUILabel>();
        mArenaMoreEnemyProgress = mTansform.Find("Content/Tittle/arenaMore/enemy/progress").GetComponent<FUIProgress>();
        mArenaMoreEnemyGrid = mTansform.Find("Content/Tittle/arenaMore/enemy/iconGrid").GetComponent<UIGrid>();

        // iconItem is the template that InitArenaMoreData and OnSubstituteRoleIconMove clone for
        // each role icon; InitArenaMoreData checks it for null to tell whether this method has
        // run.
        mArenaMoreRoleItem = mArenaMoreContent.transform.Find("iconItem").gameObject;

        // The skip button is always shown; CheckCanSkipFight only picks between the unlocked red
        // style with a real skip and the locked style that just shows a tip.
        bool isCanSkip = ArenaMoreModel.Inst.CheckCanSkipFight();
        mSkipButton.gameObject.SetActive(true);
        if (isCanSkip)
        {
            mSkipButton.GetComponent<UISprite>().spriteName = "red_btn";
            mSkipButton.normalSprite = "red_btn";
            mSkipLock.gameObject.SetActive(false);
            mSkipButton.OnClickCallback = (GameObject arg0) =>
            {
                // Sends CloseAutoBattle with args "0," plus the numeric SkipBattle value, then
                // asks for the battle result.
                BattleSceneManager.inst.Scene.ExecuteCmd(
                    new BattleDef.BattleCmdDataItem() { Args = "0," + (uint)BattleRoleDef.eAIAutoBattle.SkipBattle, CmdHead = BattleDef.eBattleCmdHead.Action1, CmdBody = BattleDef.eBattleCmdBody.CloseAutoBattle });
                getResult();
            };
        }
        else
        {
            mSkipButton.GetComponent<UISprite>().spriteName = "button_normol";
            mSkipButton.normalSprite = "button_normol";
            mSkipLock.gameObject.SetActive(true);
            mSkipButton.OnClickCallback = (GameObject arg0) =>
            {
                // The locked button shows the tip text of open-condition config "8" at
                // Vector3.zero.
                OpenConditionsConfig conf = GameConfig.get<OpenConditionsConfig>("8");
                GlobalEvent.dispatch(eEventName.SmallTipsShow, conf.tip, Vector3.zero);
            };
        }
    }

    void InitArenaMoreData()
    {
        // Builds the widgets on first use, with the content left in its current active state.
        if (mArenaMoreRoleItem == null)
        {
            InitArenaMore();
        }
        // Totals count both first and sub teams, and both sides start at full strength; the
        // progress bars are set to 100 below to match.
        mArenaMoreMyAllHeroCount = ArenaMoreModel.Inst.DefenseSubTeam.Count + ArenaMoreModel.Inst.DefenseFirstTeam.Count ;
        mArenaMoreEnemyAllHeroCount = ArenaMoreModel.Inst.CurrentInfo.oppoentSubRoleInfos.Count + ArenaMoreModel.Inst.CurrentInfo.oppoentFirstRoleInfos.Count;

        mArenaMoreMyCurHreoCount = mArenaMoreMyAllHeroCount;
        mArenaMoreEnemyCurHreoCount = mArenaMoreEnemyAllHeroCount;

        // Must run before any ResetArenaMoreRole call, which decrements counts only for ids found
        // in the sets filled here.
        SetAllHeroDic();

        string url = GameUtils.GetUserIcon(UserInfoModel.inst.Style);
        if (!string.IsNullOrEmpty(url))
        {
            mArenaMoreMyIcon.load(url);
        }
        mArenaMoreMyName.text = UserInfoModel.inst.Nickname;
        mArenaMoreMyLikingNum.text = Lang.get("Liking_AllRolesCofficientNum", HeroLikingModel.Inst.GetSomeRolesCoefficientValueByRoleSidList());
        mArenaMoreMyLv.text = UserInfoModel.inst.Lv.ToString();
        mArenaMoreMyProgress.SetValue(100);
        string roleId = "";
        // Only the sub team gets grid icons. Each icon is appended to the grid, so num matches its
        // child position; a repeated id keeps the index of its first icon.
        List<string> list = ArenaMoreModel.Inst.DefenseSubTeam;
        int num = 0;
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                GameObject roleTemp = NGUITools.AddChild(mArenaMoreMyGrid.gameObject, mArenaMoreRoleItem);
                roleTemp.gameObject.SetActive(true);
                RoleConfig roleConfig = GameConfig.get<RoleConfig>(list[i]);
                if (roleConfig != null) roleTemp.transform.Find("icon").GetComponent<FUITexture>().load(roleConfig.icon);
                if(!mArenaMoreMyDic.ContainsKey(list[i]))
                    mArenaMoreMyDic.Add(list[i], num);
                num++;
            }
        }
       
        mArenaMoreMyGrid.Reposition();

        url = GameUtils.GetUserIcon(ArenaMoreModel.Inst.CurrentInfo.iconId);
        if (!string.IsNullOrEmpty(url))
        {
            mArenaMoreEnemyIcon.load(url);
        }
        mArenaMoreEnemyName.text = ArenaMoreModel.Inst.CurrentInfo.name;
        // The enemy liking text comes from the scene's EnemyLikingValue[0], not from the arena
        // model.
        mArenaMoreEnemyLikingNum.text = Lang.get("Liking_AllRolesCofficientNum", BattleSceneManager.inst.Scene.EnemyLikingValue[0]);
        mArenaMoreEnemyLv.text = ArenaMoreModel.Inst.CurrentInfo.level;
        mArenaMoreEnemyProgress.SetValue(100);
        // Unlike the player's list above, this list is used without a null check.
        List<ArenaMoreOpponentRoleInfo> listTemp = ArenaMoreModel.Inst.CurrentInfo.oppoentSubRoleInfos;
        num = 0;
        for (int i = 0; i < listTemp.Count; i++)
        {
            GameObject roleTemp = NGUITools.AddChild(mArenaMoreEnemyGrid.gameObject, mArenaMoreRoleItem);
            roleTemp.gameObject.SetActive(true);
            RoleConfig roleConfig = GameConfig.get<RoleConfig>(listTemp[i].roleSid);
            if (roleConfig != null) roleTemp.transform.Find("icon").GetComponent<FUITexture>().load(roleConfig.icon);
            if (!mArenaMoreEnemyDic.ContainsKey(listTemp[i].roleSid))
                mArenaMoreEnemyDic.Add(listTemp[i].roleSid, num);
            num++;
        }
        mArenaMoreEnemyGrid.Reposition();
    }

    void OnSubstituteRole(params object[] args)
    {
        // args[0] is the role data being looked up in the grids and args[1] is the role the icon
        // flies toward; a missing args[1] only skips the flight.
        BattleRoleData battleRoleData = args[0] as BattleRoleData;
        BattleRole noDieBattleRole = args[1] as BattleRole;
        Transform roleTrans = null;
        if (battleRoleData == null)
            return;

        // BirthCamp 0 selects the player's grid; any other camp uses the enemy grid.
        if (battleRoleData.Role.BirthCamp == 0)
        {
            if (mArenaMoreMyDic.ContainsKey(battleRoleData.DB.id))
            {
                // The stored index is used as a child position of the grid transform, so the
                // grid's children must stay in the order InitArenaMoreData added them.
                roleTrans = mArenaMoreMyGrid.transform.GetChild(mArenaMoreMyDic[battleRoleData.DB.id]);
            }
        }
        else
        {
            if (mArenaMoreEnemyDic.ContainsKey(battleRoleData.DB.id))
            {
                roleTrans = mArenaMoreEnemyGrid.transform.GetChild(mArenaMoreEnemyDic[battleRoleData.DB.id]);
            }
        }

        if (roleTrans != null)
        {
            OnSubstituteRoleIconMove(noDieBattleRole, battleRoleData.DB.id, roleTrans);

            // Plays a ring effect on the grid icon and destroys it after DelayRun(2), unless it is
            // already gone.
            Loader.getUIEffect("SurroundEffect1/SurroundEffect_yuan", roleTrans, (DynamicGameObject effect) =>
            {
                effect.transform.localPosition = Vector3.zero;
                effect.transform.localScale = new Vector3(0.58f, 0.58f, 0.58f);

                DelayRun(2, () =>
                {
                    if (effect != null) GameObject.Destroy(effect.gameObject);
                });
            });
        }
    }

    /// <summary>
    /// _type 0 updates the player's side; any other value updates the enemy's side.
    /// </summary>
    void ResetArenaMoreRole(int _type, BattleRole role)
    {
        string roleId = role.Data.DB.id;
        if (_type == 0)
        {
            if (mArenaMoreMyDic.ContainsKey(roleId))
            {
                Transform roleTrans = mArenaMoreMyGrid.GetChild(mArenaMoreMyDic[roleId]);
                // Dims the icon to black only if the role has a grid icon, which means it is a
                // sub-team role.
                roleTrans.Find("icon").GetComponent<FUITexture>().color = Color.black;
            }
            // The count drops only while the id is still in the set, and the id is then removed,
            // so repeated calls for the same role lower the bar once. Example: 6 heroes with 6
            // left go to 5, and the bar is set to 5 * 100 / 6 ≈ 83.3. The float multiply keeps the
            // fraction, and a found id implies the total is above zero.
            if (mArenaMoreMyAllDic.ContainsKey(roleId))
            {
                mArenaMoreMyCurHreoCount--;
                mArenaMoreMyProgress.SetValue(mArenaMoreMyCurHreoCount * 100f / mArenaMoreMyAllHeroCount);

                Log.warning("my总数:" + mArenaMoreMyAllHeroCount + "      现有" + mArenaMoreMyCurHreoCount + "   " + role.Data.Sid);
                mArenaMoreMyAllDic.Remove(roleId);
            }
        }
        else
        {
            if (mArenaMoreEnemyDic.ContainsKey(roleId))
            {
                Transform roleTrans = mArenaMoreEnemyGrid.GetChild(mArenaMoreEnemyDic[roleId]);
                roleTrans.Find("icon").GetComponent<FUITexture>().color = Color.black;
            }
            if(mArenaMoreEnemyAllDic.ContainsKey(roleId))
            {
                mArenaMoreEnemyCurHreoCount--;
                mArenaMoreEnemyProgress.SetValue(mArenaMoreEnemyCurHreoCount * 100f / mArenaMoreEnemyAllHeroCount);
                Log.warning("enemy总数:" + mArenaMoreEnemyAllHeroCount + "      现有" + mArenaMoreEnemyCurHreoCount + "    " + role.Data.Sid);
                mArenaMoreEnemyAllDic.Remove(roleId);
            }
        }
    }

    void OnSubstituteRoleIconMove(BattleRole role, string roleId, Transform trans)
    {
        // With no target role there is nothing to fly toward, so no copy icon is made.
        if (role == null)
            return;
        // A copy of the icon is made under the grid icon, so it starts at the icon's position.
        GameObject roleObj = NGUITools.AddChild(trans.gameObject, mArenaMoreRoleItem);
        roleObj.gameObject.SetActive(true);
        RoleConfig roleConfig = GameConfig.get<RoleConfig>(roleId);
        if (roleConfig != null) roleObj.transform.Find("icon").GetComponent<FUITexture>().load(roleConfig.icon);
        Loader.getUIEffect("SurroundEffect1/SurroundEffect_yuan", roleObj.transform, (DynamicGameObject effect) =>
        {
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = new Vector3(0.58f, 0.58f, 0.58f);
        });
        // Converts the target role's battle position to the point the copy moves to in world
        // space.
        Vector3 endVec = GetPointOnScreen(new Vector2(role.Data.Role.Pos.x, role.Data.Role.Pos.y));

        Log.l("位置1  ：" + endVec + "       位置2 ：" + roleObj.transform.position);
        // The linear 0.5 move ignores time scale, so it still runs while the battle is slowed or
        // paused. On completion the copy is destroyed, but only while this view and the copy still
        // exist.
        iTween.MoveTo(roleObj, iTween.Hash("time", 0.5f, "position", endVec, "ignoretimescale", true, "islocal", false, "easeType", iTween.EaseType.linear, "f_oncomplete", new CallBack(() =>
        {
            if (this && roleObj != null)
            {
                GameObject.Destroy(roleObj);
            }
        })));
    }

    /// <summary>
    /// Fills the sets that ResetArenaMoreRole checks, covering both sub and first teams on each
    /// side. The value 1 is only a marker, and repeated ids are stored once.
    /// </summary>
    void SetAllHeroDic()
    {
        string roleId = "";
        int count = ArenaMoreModel.Inst.CurrentInfo.oppoentSubRoleInfos.Count;
        for (int i = 0; i < count; i++ )
        {
            roleId = ArenaMoreModel.Inst.CurrentInfo.oppoentSubRoleInfos[i].roleSid;
            if (!mArenaMoreEnemyAllDic.ContainsKey(roleId))
            {
                mArenaMoreEnemyAllDic.Add(roleId, 1);
            }
        }
        count = ArenaMoreModel.Inst.CurrentInfo.oppoentFirstRoleInfos.Count;
        for (int i = 0; i < count; i++)
        {
            roleId = ArenaMoreModel.Inst.CurrentInfo.oppoentFirstRoleInfos[i].roleSid;
            if (!mArenaMoreEnemyAllDic.ContainsKey(roleId))
            {
                mArenaMoreEnemyAllDic.Add(roleId, 1);
            }
        }

        count = ArenaMoreModel.Inst.DefenseSubTeam.Count;
        for (int i = 0; i < count; i++)
        {
            roleId = ArenaMoreModel.Inst.DefenseSubTeam[i];
            if (!mArenaMoreMyAllDic.ContainsKey(roleId))
            {
                mArenaMoreMyAllDic.Add(roleId, 1);
            }
        }
        count = ArenaMoreModel.Inst.DefenseFirstTeam.Count;
        for (int i = 0; i < count; i++)
        {
            roleId = ArenaMoreModel.Inst.DefenseFirstTeam[i];
            if (!mArenaMoreMyAllDic.ContainsKey(roleId))
            {
                mArenaMoreMyAllDic.Add(roleId, 1);
            }
        }
    }
    #endregion

    void InitEmFuBenTitle()
    {
        // Uses the PvePlus title and shows its battle count label.
        m_tittle = base.transform.Find("Content/Tittle/PvePlus").gameObject;
        m_tittle.gameObject.SetActive(true);
        m_BattleCount = this.find<FUILabel>("Content/Tittle/PvePlus/BattleCount");
        m_BattleCount.gameObject.SetActive(true);
        UI_TimeLabel = this.find<FUILabel>(m_tittle, "Time");
        m_pauseButton = this.find<FUIButton>(m_tittle, "PauseBtn");
        m_bossIcon = m_tittle.transform.Find("Info/icon").GetComponent<FUITexture>();
        UI_BossHP = m_tittle.transform.Find("Info/Hp").GetComponent<FUIProgress>();

        ArtifactBloodNum = m_tittle.transform.Find("Current/hpPercent").GetComponent<FUILabel>();
        Transform current = m_tittle.transform.Find("Current");
        current.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(UserInfoModel.inst.Style));
        current.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
        current.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
        current.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", HeroLikingModel.Inst.GetSomeRolesCoefficientValueByRoleSidList());

        LevelConfig levelDB = BattleSceneManager.inst.LevelDB;
        // Shows only the first pass condition of the level.
        find<FUILabel>(m_tittle, "show/Label").text = levelDB.emPassCondition[0];

        UI_BossBar = m_tittle.transform.Find("Info").gameObject;
        // The boss info bar starts hidden.
        UI_BossBar.SetActive(false);

        // emPassType and emLimitData are read with the same index, so the limit for pass type
        // Type8 is parsed as a float into mFighterExNoSuperTime, and mIsFifhterEx is set.
        if(levelDB.emPassType.Contains(LevelPassType.Type8))
        {
            int index = levelDB.emPassType.IndexOf(LevelPassType.Type8);
            
            mFighterExNoSuperTime = levelDB.emLimitData[index].ToFloat();
            mIsFifhterEx = true;
            Log.l("噩梦副本" + mFighterExNoSuperTime + "秒内不使用觉醒技");
        }
        // The auto-fight setting is reloaded from the model before SetAutoBattle applies it. Skip
        // and its lock are both hidden in this mode.
        BattleModel.inst.ReadIsAutoFight();
        SetAutoBattle();
        mSkipButton.gameObject.SetActive(false);
        mSkipLock.gameObject.SetActive(false);
        LoadBattleHp(true);
    }

    void InitServerWar()
    {
        ServerWarModel SWMD = ServerWarModel.inst;
        m_tittle = base.transform.Find("Content/Tittle/ServerWar").gameObject;
        m_tittle.gameObject.SetActive(true);
        UI_TimeLabel = this.find<FUILabel>(m_tittle, "Time");
        m_pauseButton = this.find<FUIButton>(m_tittle, "PauseBtn");

        Transform current = m_tittle.transform.Find("Current");
        Transform other = m_tittle.transform.Find("OtherPalyer");
        // CheckBattleLogHead can swap the current and other transforms by reference. When it
        // returns true, the liking values are swapped too, so each side keeps its own value.
        bool resb = CheckBattleLogHead(ref current, ref other);

        int leftLiking = BattleSceneManager.inst.Scene.MyLikingValue[0];
        int rightLiking = BattleSceneManager.inst.Scene.EnemyLikingValue[0];
        if (resb)
        {
            leftLiking = rightLiking;
            rightLiking = BattleSceneManager.inst.Scene.MyLikingValue[0];
        }

        current.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(UserInfoModel.inst.Style));
        current.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
        current.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
        current.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", leftLiking);

        TeamFightUser User = SWMD.Opponent;
        find<FUILabel>(other, "lv").text = User.Lv.ToString();
        find<FUILabel>(other, "name").text = User.Name;
        find<FUITexture>(other, "icon").load(GameUtils.GetUserIcon(User.Icon));
        FUILabel UI_likeNum = find<FUILabel>(other, "LikingNum");
        // In a boss fight the opponent's liking text is left empty.
        if (SWMD.isBossFight)
        {
            UI_likeNum.text = string.Empty;  
        }
        else
        {
            UI_likeNum.text = Lang.get("Liking_AllRolesCofficientNum", rightLiking);
        }
        // This mode always forces auto fight on before SetAutoBattle.
        BattleModel.inst.autoFight = true;
        SetAutoBattle();
        UpdateSkipBtnState(false);
        mSkipButton.gameObject.SetActive(true);
        if (BattleBackModel.inst.IsLogBattle)
            mSkipLock.gameObject.SetActive(false);
        // The lock is hidden whether or not this is a log battle.
        mSkipLock.gameObject.SetActive(false);
        mSkipButton.OnClickCallback = (GameObject args) =>
        {
            // A GameOverCamp of zero or more means a result is already set, so a second skip click
            // does nothing.
            if (BattleSceneManager.inst.GameOverCamp >= 0)//防止点击两次跳过
                return;
            getResult();
        };
        // isInited is set only after the title, buttons and callbacks are in place.
        isInited = true;
        LoadBattleHp(true);
    }

    void InitSpaceTimeBattle()
    {
        SpaceTimeBattleModel STBMD = SpaceTimeBattleModel.Inst;
        // Reuses the ServerWar title layout, with the enemy filled from
        // SpaceTimeBattleModel.CurrentEnemy.
        m_tittle = base.transform.Find("Content/Tittle/ServerWar").gameObject;
        m_tittle.gameObject.SetActive(true);
        UI_TimeLabel = this.find<FUILabel>(m_tittle, "Time");
        m_pauseButton = this.find<FUIButton>(m_tittle, "PauseBtn");
        Transform current = m_tittle.transform.Find("Current");
        Transform other = m_tittle.transform.Find("OtherPalyer");

        bool resb = CheckBattleLogHead(ref current, ref other);

        int leftLiking = BattleSceneManager.inst.Scene.MyLikingValue[0];
        int rightLiking = BattleSceneManager.inst.Scene.EnemyLikingValue[0];
        if (resb)
        {
            leftLiking = rightLiking;
            rightLiking = BattleSceneManager.inst.Scene.MyLikingValue[0];
        }

        current.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(UserInfoModel.inst.Style));
        current.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
        current.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
        current.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", leftLiking);

        // The level label shows the enemy's playerEx value.
        find<FUILabel>(other, "lv").text = STBMD.CurrentEnemy.playerEx.ToString();
        find<FUILabel>(other, "name").text = STBMD.CurrentEnemy.playerName;
        find<FUITexture>(other, "icon").load(GameUtils.GetUserIcon(STBMD.CurrentEnemy.playerHead));
        FUILabel UI_likeNum = find<FUILabel>(other, "LikingNum");
        UI_likeNum.text = Lang.get("Liking_AllRolesCofficientNum", rightLiking);
        BattleModel.inst.autoFight = true;
        // Auto fight is forced on and the auto button is locked, with its collider off so it can't
        // be clicked.
        m_autoButtonLock.SetActive(true);
        m_autoButton.GetComponent<BoxCollider>().enabled = false;
        UpdateSkipBtnState(false);
        mSkipButton.gameObject.SetActive(true);
        if (BattleBackModel.inst.IsLogBattle)
            mSkipLock.gameObject.SetActive(false);
        mSkipLock.gameObject.SetActive(false);
        mSkipButton.OnClickCallback = (GameObject args) =>
        {
            if (BattleSceneManager.inst.GameOverCamp >= 0)//防止点击两次跳过
                return;
            getResult();
        };
        isInited = true;
        LoadBattleHp(true);
    }

    void InitArmyTrial()
    {
        // Uses the FighterEx title, with the boss HP label right-aligned at a fixed local
        // position.
        m_tittle = base.transform.Find("Content/Tittle/FighterEx").gameObject;
        m_tittle.gameObject.SetActive(true);
        UI_TimeLabel = this.find<FUILabel>(m_tittle, "Time");
        m_pauseButton = this.find<FUIButton>(m_tittle, "PauseBtn");

        Transform Info = find<Transform>(m_tittle, "Info");
        m_bossIcon = find<FUITexture>(Info, "icon");
        UI_BossHP = find<FUIProgress>(Info, "Hp");

        FUILabel lab = UI_BossHP.transform.Find("Label").GetComponent<FUILabel>();
        lab.pivot = UIWidget.Pivot.Right;
        lab.transform.localPosition = new Vector3(-240, -9, 0);
        ArtifactBloodNum = m_tittle.transform.Find("Current/hpPercent").GetComponent<FUILabel>();
        Transform current = m_tittle.transform.Find("Current");
        current.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(UserInfoModel.inst.Style));
        current.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
        current.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
        current.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", HeroLikingModel.Inst.GetSomeRolesCoefficientValueByRoleSidList());

        // autoF is true for a log battle. The pause button shows only then, while the skip and
        // auto buttons show only in a live battle.
        bool autoF = BattleBackModel.inst.IsLogBattle;

        m_pauseButton.gameObject.SetActive(autoF);

        m_tittle.transform.Find("GiveUp").gameObject.SetActive(false);
        m_tittle.transform.Find("show").gameObject.SetActive(false);
        mSkipLock.gameObject.SetActive(false);
        mSkipButton.gameObject.SetActive(!autoF);
        m_autoButton.gameObject.SetActive(!autoF);
        
        // The skip button's state follows whether the battle is live.
        UpdateSkipBtnState(!autoF);
        mSkipButton.OnClickCallback = (GameObject arg0) =>
        {
            if (BattleSceneManager.inst.GameOverCamp >= 0)//防止点击两次跳过
                return;
            // Skipping stops auto battle, then stops view events and clears the roles. The scene's
            // command records are copied into BattleBackModel before getResult is called.
            BattleSceneManager.inst.Scene.ExecuteCmd(
                new BattleDef.BattleCmdDataItem() { Args = "0," + (uint)BattleRoleDef.eAIAutoBattle.SkipBattle, CmdHead = BattleDef.eBattleCmdHead.Action1, CmdBody = BattleDef.eBattleCmdBody.CloseAutoBattle });
            GameUtils.IgnoreBattleViewEvent(null);
            BattleSceneManager.inst.ClearRoles();
            BattleBackModel.inst.CmdRecordsList = BattleSceneManager.inst.Scene.CmdRecordsList;
            getResult();
            // After skipping, the button is locked and its state set to off, so it cannot be used
            // twice.
            mSkipLock.gameObject.SetActive(true);
            UpdateSkipBtnState(false);
        };
        LoadBattleHp(true);
    }
}
