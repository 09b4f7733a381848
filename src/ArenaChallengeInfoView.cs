/*
 * Shows an arena opponent's details and both of their teams, and runs the challenge button through
 * a cooldown, a defense-team check, bought attempts, and then the fight request. InitOppoentView
 * must run after Awake has found the widgets. It fills the labels, stores the opponent in
 * ArenaMoreModel.Inst.CurrentInfo, and starts a SetTimeout-driven UpdateTime that decrements
 * waitTime and swaps the button between "challenge" and "reset". OnChallengeClick reads the shared
 * waitTime and the model's counters, and charges the player only inside server success callbacks.
 * OnClose stops the timer and writes any remaining cooldown back to the model.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ArenaChallengeInfoView : BaseViewWidgets {
	
	private Transform L_Transform;

	private FUITexture oppoentIcon;
	private UILabel level;
	private UILabel name;
	private UILabel rank;
    private UILabel mLikingNum;
    private UILabel fight;
	
	private FUIButton challengeBtn;
    private FUIButton mChangeBtn;

    private UIGrid firstRoot;
	private UIGrid subRoot;
	
	private FUIButton closeBtn;
    private float waitTimeForNextChallenge;
    /// <summary>
    /// Cooldown still running before the next challenge. Each UpdateTime call lowers it by one.
    /// While it is above zero, the button becomes a paid cooldown reset and the tip shows the time
    /// formatted as m:s.
    /// </summary>
    private long waitTime = 0;
    /// <summary>
    /// Set from InitOppoentView when the view replays a record. UpdateTime then exits at once, so
    /// the challenge button, which InitOppoentView deactivates, is never shown again.
    /// </summary>
    bool isRecord = false;
    UISprite mMask;

    Transform Tempel;

	protected override void Awake()
	{
		base.Awake();
		L_Transform = transform;
        oppoentIcon = Utils.FindObj<FUITexture>(L_Transform, "Content/Icon");
        name = Utils.FindObj<UILabel>(L_Transform, "Content/Name");
        level = Utils.FindObj<UILabel>(L_Transform, "Content/Level");
        rank = Utils.FindObj<UILabel>(L_Transform, "Content/Rank/RankValue");
        mLikingNum = Utils.FindObj<UILabel>(L_Transform, "Content/LikingNum");
        fight = Utils.FindObj<UILabel>(L_Transform, "Content/Fight/FightValue");

        challengeBtn = Utils.FindObj<FUIButton>(L_Transform, "Content/BtnChallenge");

        firstRoot = Utils.FindObj<UIGrid>(L_Transform, "Content/FirstRoot");
        subRoot = Utils.FindObj<UIGrid>(L_Transform, "Content/SubRoot");
        closeBtn = Utils.FindObj<FUIButton>(L_Transform, "Content/BtnBack");
        mMask = Utils.FindObj <UISprite>(L_Transform, "Mask");
        Tempel = Utils.FindObj<Transform>(L_Transform, "Temple");

        mChangeBtn = Utils.FindObj<FUIButton>(L_Transform, "Content/BtnChange");
        // Team member template that ShowTeam clones into firstRoot and subRoot for each opponent
        // role.
        mHeroItem = (transform.Find("Content/Role")).gameObject;
	}

	/// <summary>
	/// Record is optional. When true, the view only displays the opponent and offers no challenge.
	/// The close and button callbacks are reassigned on each call, so a repeated call replaces them
	/// rather than stacking them.
	/// </summary>
	public void InitOppoentView(ArenaMoreOpponentInfo oppoentInfo, bool Record = false)
	{
        isRecord = Record;
        if(isRecord)
        {
            // The button is hidden by a zero scale rather than being deactivated.
            challengeBtn.transform.localScale = Vector3.zero;
            L_Transform.Find("Content/tip").gameObject.SetActive(false);
        }

        // OnChallengeClick reads the fight target's index, name, iconId and level from this shared
        // model field, not from the argument.
        ArenaMoreModel.Inst.CurrentInfo = oppoentInfo;

		// iconId is parsed with int.Parse, so a non-numeric id throws before any label is filled.
		ArenaMoreModel.Inst.SetIcon(int.Parse(oppoentInfo.iconId), oppoentIcon);
		level.text = oppoentInfo.level;
		name.text = oppoentInfo.name;
		// Ranks that parse below 10000000 are shown as given. Any larger value is replaced by the
		// fixed text "10000+".
		rank.text = StringKit.toInt(oppoentInfo.rank) < 10000000 ? oppoentInfo.rank : "10000+"; 
        mLikingNum.text = Lang.get("Liking_AllRolesCofficientNum", oppoentInfo.likingNum);
        fight.text = oppoentInfo.fighting;
        // The cooldown is seeded from the model and then counted down locally by UpdateTime.
        waitTime = ArenaMoreModel.Inst.NextChanllengeTiem;
        StartCDTime();
        ShowTeam(oppoentInfo.oppoentFirstRoleInfos, firstRoot);
        ShowTeam(oppoentInfo.oppoentSubRoleInfos, subRoot);
		// On close, a cooldown that is still running is saved as an absolute deadline, now plus
		// the remaining waitTime. For example, 90 left at time T stores T+90.
		closeBtn.OnClickCallback = delegate(GameObject Go) {
			OnClose();
            if (waitTime > 0)
                ArenaMoreModel.Inst.NextChanllengeTiem = STime.getNowUnixTime() + waitTime;
		};

        // The button stays hidden until the UpdateTime call at the end of this method activates it
        // in non-record mode.
        challengeBtn.gameObject.SetActive(false);
        _opponentInfo = oppoentInfo;
        challengeBtn.OnClickCallback = OnChallengeClick;

        mChangeBtn.OnClickCallback = OnChangeClick;
        UpdateTime();
	}

    /// <summary>
    /// Opponent passed to the last InitOppoentView call. It is copied into
    /// ArenaMoreModel.Inst.ArenaOpponent when a normal challenge is sent.
    /// </summary>
    ArenaMoreOpponentInfo _opponentInfo;

    /// <summary>
    /// Opens defense-team editing on the arena module view. If that view is not open, nothing
    /// happens.
    /// </summary>
    void OnChangeClick(GameObject go)
    {
        if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>())
            Facade.getModuleView<ArenaMoreController, ArenaMoreView>().ShowEditTeam(ArenaMoreModel.TeamType.DefenseTeam);
    }


    /// <summary>
    /// The checks run in a fixed order: season end, then cooldown, then an empty defense team, then
    /// no attempts left (buy one), and only then the fight.
    /// </summary>
    void OnChallengeClick(GameObject go)
    {
            // Once the current time passes the model's calculation time, every challenge is
            // refused with a tip.
            if (STime.getNowUnixTime() > ArenaMoreModel.Inst.GetCalculateTime())
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_currentOver"));
                return;
            }
            // While waitTime is above zero, the click offers to pay and clear the cooldown instead
            // of fighting.
            if (waitTime > 0)
            {
                // The price is the first entry of Cost in the ArenaMoreAllTimesConfig entry keyed
                // "3". The same value is shown in the box and checked against the player's RMB.
                ArenaMoreAllTimesConfig allTimesConfig = GameConfig.get<ArenaMoreAllTimesConfig>("3");
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { content = Lang.get("ScriptLang_135"), btns = Lang.get("cancelOrSure"), tip = Lang.get("ArenacomfirmResetCdTimeTip"), conditionIconType = Def.GoodsResType.rmb, conditionNum = "x" + allTimesConfig.Cost[0].ToString(), conditionLabel = " ", callback = delegate (int type, object[] args1)
                {
                    // Callback type 0 is the cancel button of the cancel/sure pair. Any other type
                    // confirms.
                    if (type == 0)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                    }
                    else
                    {
                        // With too little RMB, a second box offers the recharge page (type other
                        // than 0) or just closes it.
                        if (UserInfoModel.inst.RMB < allTimesConfig.Cost[0])
                        {
                            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                            {
                                content = Lang.get("storeNotEnoughRMB2"),
                                btns = Lang.get("cancelOrSure"),
                                callback = (int type1, object[] args2) =>
                                {
                                    if (type1 == 0)
                                    {
                                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                    }
                                    else
                                    {
                                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                    }
                                }
                            });
                        }
                        else
                        {
                            GlobalEvent.dispatch(eEventName.MessageBoxClose);
                            // RMB is deducted locally only after the server confirms the reset. A
                            // failed request leaves both the balance and the cooldown unchanged.
                            GameNetBase.getNet<ArenaMoreNet>().ResetCD(() =>
                            {
                                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, allTimesConfig.Cost[0]);

                                L_Transform.Find("Content/tip").gameObject.SetActive(false);
                                challengeBtn.GetComponentInChildren<UILabel>().text = Lang.get("arean_challenge");
                                waitTime = 0;
                                // The model's deadline is set to now so that other views and a
                                // later InitOppoentView see no cooldown. UpdateWaitTime tells
                                // listeners to refresh.
                                ArenaMoreModel.Inst.NextChanllengeTiem = STime.getNowUnixTime();
                                GlobalEvent.dispatch(eEventName.UpdateWaitTime);
                            });
                        }
                    }
                } });
            }
            else
                if ((ArenaMoreModel.Inst.DefenseFirstTeam == null) || (ArenaMoreModel.Inst.DefenseFirstTeam != null && ArenaMoreModel.Inst.DefenseFirstTeam.Count <= 0))
                {
                    // A defense first team that is null or empty blocks any challenge.
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_136"));
                }
                else if (ArenaMoreModel.Inst.LeftChallenge <= 0)
                {
                    // No attempts left and no purchases left. Here type 0 opens the recharge page
                    // and any other type only closes the box.
                    if (ArenaMoreModel.Inst.GetBuyTimes() <= 0)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { content = Lang.get("ScriptLang_571"), btns = Lang.get("ScriptLang_138"), callback = delegate(int type, object[] args1)
                        {
                            if (type == 0)
                            {
                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                                GlobalEvent.dispatch(eEventName.MessageBoxClose);
                            }
                            else
                            {
                                GlobalEvent.dispatch(eEventName.MessageBoxClose);
                            }
                        } });
                        return;
                    }

                    // The purchase box shows the remaining buy count and the cost from
                    // GetBuyTimesCost.
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { content = Lang.get("ArenacomfirmByChallengeTimes"), btns = Lang.get("cancelOrSure"), tip = Lang.get("tips_leftBuyCount", ArenaMoreModel.Inst.GetBuyTimes().ToString()), conditionIconType = Def.GoodsResType.rmb, conditionNum = "x" + ArenaMoreModel.Inst.GetBuyTimesCost(), conditionLabel = " ", callback = delegate (int type, object[] args1)
                {
                    if (type == 0)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                    }
                    else
                    {
                        // In this shortage box, type 1 opens the recharge page with argument 0.
                        // Every other type just closes.
                        if (UserInfoModel.inst.RMB < ArenaMoreModel.Inst.GetBuyTimesCost())
                        {
                            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                            {
                                content = Lang.get("RMBNotEnough"),
                                btns = Lang.get("cancelOrRecharge"),
                                callback = (int type1, object[] args2) =>
                                {
                                    if (type1 == 1)
                                    {
                                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 0);
                                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                    }
                                    else
                                    {
                                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                    }
                                }
                            });
                        }
                        else
                        {
                            GlobalEvent.dispatch(eEventName.MessageBoxClose);
                            // After a successful purchase, the cost is deducted and the buy
                            // counter raised. The fight starts at once, without a second click.
                            GameNetBase.getNet<ArenaMoreNet>().BuyFightTimes(() =>
                            {
                                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, ArenaMoreModel.Inst.GetBuyTimesCost());
                                ArenaMoreModel.Inst.ChallengeBuyTimes++;
                                // If getTeamString returns null, the purchase still counts but no
                                // fight is sent and the view stays open.
                                if (ArenaMoreModel.Inst.getTeamString() != null)
                                {
                                    OnClose();
                                    // The first two team strings are sent along with the
                                    // opponent's index, name, icon and level from CurrentInfo.
                                    // Index is parsed with int.Parse and level with
                                    // Utils.StrToInt.
                                    GameNetBase.getNet<ArenaMoreNet>().EnterFight(ArenaMoreModel.Inst.getTeamString()[0], ArenaMoreModel.Inst.getTeamString()[1], int.Parse(ArenaMoreModel.Inst.CurrentInfo.index), ArenaMoreModel.Inst.CurrentInfo.name, ArenaMoreModel.Inst.CurrentInfo.iconId, Utils.StrToInt(ArenaMoreModel.Inst.CurrentInfo.level), delegate(object obj)
                                    {
                                        SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(ArenaMoreModel.Inst.multiArenaId), obj as ErlArray);
                                        // ChallengedTimes rises only when the fight response
                                        // arrives. This is the counter that ArenaMoreAwardInfoItem
                                        // checks for attack awards.
                                        ArenaMoreModel.Inst.ChallengedTimes++;
                                    });
                                }
                            });
                        }
                    }
                } });
                }
                else
                {
                    // Normal path: the view closes only inside the fight response, after scene
                    // loading has been dispatched.
                    if (ArenaMoreModel.Inst.getTeamString() != null)
                    {
                        GameNetBase.getNet<ArenaMoreNet>().EnterFight(ArenaMoreModel.Inst.getTeamString()[0], ArenaMoreModel.Inst.getTeamString()[1], int.Parse(ArenaMoreModel.Inst.CurrentInfo.index), ArenaMoreModel.Inst.CurrentInfo.name, ArenaMoreModel.Inst.CurrentInfo.iconId, Utils.StrToInt(ArenaMoreModel.Inst.CurrentInfo.level), delegate(object obj)
                        {
                            SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(ArenaMoreModel.Inst.multiArenaId), obj as ErlArray);
                            OnClose();
                        });
                        // The opponent is stored right after the request is sent, before any
                        // response.
                        ArenaMoreModel.Inst.ArenaOpponent = _opponentInfo;
                    }

                }
    }

    /// <summary>
    /// Each call takes one off waitTime, then syncs the tip label and the button text with what is
    /// left. For example, waitTime 61 becomes 60 and the tip shows it formatted as m:s.
    /// </summary>
    private void UpdateTime()
    {
        // Record views keep their challenge button hidden and never count down.
        if (isRecord) return;

        if (waitTime > 0)
        {
            waitTime--;
        }
        if (challengeBtn == null)
            return;
        // The button is reactivated on every tick, undoing the SetActive(false) in
        // InitOppoentView.
        challengeBtn.gameObject.SetActive(true);
        if (waitTime > 0)
        {
            if (L_Transform.Find("Content/tip/val").GetComponent<UILabel>())
                L_Transform.Find("Content/tip/val").GetComponent<UILabel>().text = Utils.SecondFormatTohhmmss(waitTime, "m:s");
            if (challengeBtn.transform)
                challengeBtn.transform.GetComponentInChildren<FUILabel>().text = Lang.get("GuardAthenaView_reSet");
            if (L_Transform.Find("Content/tip").transform)
                L_Transform.Find("Content/tip").gameObject.SetActive(true);
        }
        else
        {
            // At zero, the tip hides and the button returns to the plain challenge text.
            if (L_Transform.Find("Content/tip").transform)
               L_Transform.Find("Content/tip").gameObject.SetActive(false);
            if (challengeBtn.transform)
                challengeBtn.transform.GetComponentInChildren<FUILabel>().text = Lang.get("arean_challenge");
        }
    }

    /// <summary>
    /// Registers UpdateTime with SetTimeout at 1.0 seconds. The contains check keeps it from being
    /// registered twice when InitOppoentView runs again.
    /// </summary>
    public void StartCDTime()
    {
        if (!SetTimeout.contains(UpdateTime))
            SetTimeout.add(1.0f, UpdateTime, false, true);
    }

    /// <summary>
    /// Removes the UpdateTime callback if it is registered. This is safe to call more than once.
    /// </summary>
    public void RemoveCDTime()
    {
        if (SetTimeout.contains(UpdateTime))
            SetTimeout.remove(UpdateTime, false);
    }

    /// <summary>
    /// Stops the countdown so UpdateTime stops running after the view closes.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        RemoveCDTime();
    }

    /// <summary>
    /// Maps a stage number to its position inside its band: 1 gives 0, 2–3 give 0–1, 4–6 give 0–2,
    /// 7–10 give 0–3, and 11–14 give 0–3. For example, stage 9 gives 9−7 = 2.
    /// </summary>
    private int GetStageLv(ArenaMoreOpponentRoleInfo oppoentRoleInfo)
    {
        int nextStage = oppoentRoleInfo.stage;
        if (nextStage == 1)
        {
            return 0;
        }
        if (nextStage >= 2 && nextStage <= 3)
        {
            return nextStage - 2;
        }
        if (nextStage >= 4 && nextStage <= 6)
        {
            return nextStage - 4;
        }
        if (nextStage >= 7 && nextStage <= 10)
        {
            return nextStage - 7;
        }
        if (nextStage >= 11 && nextStage <= 14)
        {
            return nextStage - 11;
        }
        // Stages outside 1–14, such as 0 or 15, give 0.
        return 0;
    }
	private GameObject mHeroItem;

    /// <summary>
    /// Sorts the given roles with OrderByRole and adds one scaled hero widget per role under
    /// rootGrid. Each widget has a press-and-hold tooltip. A null list clears the grid instead.
    /// </summary>
    private void ShowTeam(List<ArenaMoreOpponentRoleInfo> oppoentRoleInfos, UIGrid rootGrid)
    {
        int count = oppoentRoleInfos != null ? oppoentRoleInfos.Count : 0;
        List<string> roleSids = new List<string>();
        Dictionary<string, int> dicSid = new Dictionary<string, int>();
        for (int i = 0; i < count; i++)
        {
            roleSids.Add(oppoentRoleInfos[i].roleSid);
            // For a repeated roleSid, only the first index is kept, so every ordered copy of that
            // sid shows the first matching entry.
            if (!dicSid.ContainsKey(oppoentRoleInfos[i].roleSid))
            {
                dicSid.Add(oppoentRoleInfos[i].roleSid, i);
            }
        }
        // Ordering is done on sids only. dicSid then maps each ordered sid back to its role info.
        roleSids = ArenaMoreModel.Inst.OrderByRole(roleSids);

        if (oppoentRoleInfos != null)
        {
            count = roleSids.Count;
            for (int i = 0; i < count; i++)
            {
                int index = dicSid[roleSids[i]];
                ArenaMoreOpponentRoleInfo roleInfo = oppoentRoleInfos[index];
                RoleConfig roleConfig = Config.get<RoleConfig>(roleInfo.roleSid);

                // Roles missing from RoleConfig are logged and skipped, so the grid can end up
                // with fewer items than roles.
                if(roleConfig == null)
                {
                    Log.error("this challenger' role Sid:" + roleInfo.roleSid + " not exist.");
                    continue;
                }

                // Each clone is scaled to 0.7 and activated, since the template itself may be
                // inactive.
                GameObject roleItem = NGUITools.AddChild(rootGrid.gameObject, mHeroItem);
				roleItem.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
				roleItem.gameObject.SetActive (true);
				LoadRoleIcon(roleItem.transform, roleInfo);
                FUIButton hero = roleItem.transform.Find("hero").GetComponent<FUIButton>();
                // The tooltip data is "Sid+star+level", for example "1001+5+60". It is read back
                // from the pressed button.
                hero.Data = roleConfig.Sid + "+" + roleInfo.star + "+" + roleInfo.level;
                // Pressing down shows the role tooltip and releasing hides it.
                hero.onPressCallBack = delegate(GameObject go, bool b)
                {
                    if (b)
                        ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.role, roleItem.gameObject, go.GetComponent<FUIButton>().Data);
                    else
                        ToolTipsManager.Instance.HideItemTips();
                };
            }
            // One Reposition after all children are added lays out the grid in the sorted order.
            rootGrid.Reposition();
        }
        else
        {
            // With no role list, existing children are removed so that no earlier team is left
            // showing.
            Log.l("the oppeone role is null..");
            Utils.clearChild(rootGrid.transform);
        }
    }
	/// <summary>
	/// Fills a cloned hero widget: position sprite, icon, star row, level, stage sprite, stage-plus
	/// marks and the attack corner sprite. All of these come from the role's config and the
	/// opponent's star and stage values.
	/// </summary>
	private void LoadRoleIcon(Transform r, ArenaMoreOpponentRoleInfo info)
	{
		RoleConfig roleConfig = GameConfig.get<RoleConfig>(info.roleSid);
		r.Find("zw").GetComponent<UISprite> ().spriteName = GameUtils.GetRolePosSpriteName (roleConfig);
		Transform attributeGo = r.Find ("hero");
		FUITexture icon = attributeGo.GetComponent<FUITexture> ();
		icon.load(roleConfig.icon,null, true);
		
		GameObject prefab = attributeGo.Find ("starPrefab").gameObject;
		UIGrid starGrid = attributeGo.Find ("starBack/starGrid").GetComponent<UIGrid> ();
		Utils.clearChild (starGrid.transform);
		// The star row is cleared and rebuilt with one 0.55-scale copy of starPrefab per star. A
		// star count of 0 or less leaves it empty.
		for (int i = 0; i < info.star; i++) 
		{
			GameObject instanceStar = NGUITools.AddChild(starGrid.gameObject, prefab);
			instanceStar.SetActive (true);
            instanceStar.transform.localPosition = Vector3.zero;
			instanceStar.transform.localScale = new Vector3 (0.55f, 0.55f, 0.55f);
		}
        // Above five stars, the cell width narrows to 10.
        if (info.star > 5) starGrid.cellWidth = 10;
		// The layout is deferred to the grid's next update instead of being done at once.
		starGrid.repositionNow = true;
		attributeGo.Find ("lv").GetComponent<UILabel> ().text = info.level.ToString();
		attributeGo.Find ("stage").GetComponent<UISprite> ().spriteName = GameUtils.GetRoleStage2SpriteName (info.stage);
        GameUtils.SetPieceStageShow(attributeGo.Find("StagePlus"), GameUtils.GetStagePlusByQuality(info.stage), GameUtils.GetStagePlusByQuality(info.stage, true), false);

		UISprite attribute = r.Find ("attack").GetComponent<UISprite> ();
		attribute.spriteName = roleConfig.Corner;
	}

    /// <summary>
    /// Hides every child of mStages, then shows at most one group, named Stage1, Stage2 or Stage3,
    /// chosen from GetStageLv. It paints that group's sprites with the stage's sprite name.
    /// </summary>
    private void SetStageShow(GameObject mStages, ArenaMoreOpponentRoleInfo mRoleData)
    {
        for (int i = 0; i < mStages.transform.childCount; i++)
        {
            mStages.transform.GetChild(i).gameObject.SetActive(false);
        }
        // A null role leaves every stage group hidden.
        if (mRoleData == null)
            return;
        string star = GameUtils.GetRoleStage2SpriteName(mRoleData.stage);
        int stageLv = GetStageLv(mRoleData);
        GameObject go = null;
        // A band position of 0 shows nothing. Positions 3 and above share Stage3. For example,
        // stage 9 gives position 2 and shows Stage2, while stage 10 gives 3 and shows Stage3.
        if (stageLv > 0)
        {
            if (stageLv >= 3)
                go = mStages.transform.Find("Stage" + 3).gameObject;
            else
                go = mStages.transform.Find("Stage" + stageLv).gameObject;
        }
        if (go != null)
        {
            go.SetActive(true);
            for (int i = 0; i < go.transform.childCount; i++)
            {
                // Every child of the chosen group must have a UISprite, because each one is set to
                // "stage_" plus the stage sprite name.
                go.transform.GetChild(i).GetComponent<UISprite>().spriteName = "stage_" + star;
            }
        }

    }
}
