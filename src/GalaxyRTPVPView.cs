/*
 * Main screen for this PvP mode. Awake caches UI nodes, hides the panel and switches to manual
 * finish. Start wires the buttons, points the role camera at a temporary render texture and builds
 * mCombiner. OnShow either uses info already in the model (IsMainReqServer) or asks the server
 * first, then shows pending awards and any grade change, fills the info and user panels, loads the
 * background through mCombiner and sets the lottery red point. Matching passes open-time,
 * fight-time, attack-count and team checks, then settles any unsettled previous battle before
 * opening the match view. OnDestroy releases the texture and clears IsMainReqServer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 机甲竞速PVP
/// </summary>
public class GalaxyRTPVPView : BaseView
{
	#region 大框
	private Transform mContent;
	private Transform mResRoot;
	private UIPanel mViewPanel;
	#endregion

	#region 用户信息
	private Transform mOwner;
	private Transform mOwnerModel;
	private FUILabel mOwnerName;
	private FUILabel mOwnerLv;
	private FUILabel mOwnerServer;
	private Camera mRoleCamera;
	private FUITexture mRoleTex;
	#endregion

	#region 背景
	private FUITexture gBgTex;
	#endregion

	#region 按钮
	private FUIButton mClose;
	private FUIButton mChooseTeam;
	private FUIButton mRank;
	private FUIButton mLottery;
	private GameObject mLotteryRedPoint;
	private FUIButton mGardeHelp;
	private FUIButton mMatch;
	private FUILabel mMatchLabel;
	private FUIButton mStore;
	private FUIButton mManifesto;
	#endregion

	#region 玩法信息
	private FUILabel mPlayName;
	private FUIButton mShowPlayInfo;
	#endregion

	#region 信息
	private FUILabel mPVPTime;
	private FUILabel mAttackTime;
	private FUILabel mAttackNum;
	#endregion

	#region UI参数
	private Transform mResPre;
	#endregion

	private AsyncCombiner mCombiner;

	protected override void Awake ()
	{
		base.Awake ();

		//大框
		mContent = transform.Find ("Content");
		mResRoot = mContent.Find ("ResRoot");
		mViewPanel = gameObject.GetComponent<UIPanel> ();
		//用户信息
		mOwner = mContent.Find ("Owner");
		mOwnerModel = mOwner.Find ("Model");
		mOwnerName = find<FUILabel> (mOwner, "Info/Name");
		mOwnerLv = find<FUILabel> (mOwner, "Info/LvInfo/Lv");
		mOwnerServer = find<FUILabel> (mOwner, "Info/Server");
		mRoleCamera = find<Camera> (mContent, "RoleCamera");
		mRoleTex = find<FUITexture> (mContent, "RoleTex");
		gBgTex = find<FUITexture> (mContent, "bg");
		//按钮
		mClose = find<FUIButton> (mContent, "Close");
		mChooseTeam = find<FUIButton> (mContent, "ChooseTeam");
		mRank = find<FUIButton> (mContent, "Rank");
		mLottery = find<FUIButton> (mContent, "Lottery");
		mLotteryRedPoint = mLottery.transform.Find ("point").gameObject;
		mGardeHelp = find<FUIButton> (mContent, "GardeHelp");
		mMatch = find<FUIButton> (mContent, "Match");
		mMatchLabel = find<FUILabel> (mMatch.transform, "Label");
		mStore = find<FUIButton>(mContent, "Store");
		mManifesto = find<FUIButton>(mContent, "Manifesto");
		//玩法信息
		mPlayName = find<FUILabel> (mContent, "Play/Name");
		mShowPlayInfo = find<FUIButton> (mContent, "Play/bg");
		//信息
		mPVPTime = find<FUILabel> (mContent, "PVPTime");
		mAttackTime = find<FUILabel> (mContent, "AttackTime");
		mAttackNum = find<FUILabel> (mContent, "Num");
		//预置
		mResPre = ViewInfo.TransfDic["Res"];

		mRoleTex.gameObject.SetActive (true);
		// The view reports that it is ready itself: Finish is called from CombinerFinish once
		// every handle in mCombiner completes, which in OnShow is the background load.
		SetManuallyFinish ();
		// The panel stays invisible until Start turns it back on.
		if (mViewPanel)
			mViewPanel.AlphaVisible = false;

        // The base close callback goes through OnCloseClick, the same path the Close button uses.
        CloseCallBack = new CallBack<GameObject>(OnCloseClick);
	}

	protected override void Start ()
	{
		base.Start ();

		//资源合并
		mCombiner = new AsyncCombiner ();
		// When all of mCombiner's handles finish, CombinerFinish calls Finish.
		mCombiner.AddCompletionCall (CombinerFinish);
		// With an outer combiner, the panel becomes visible only when that combiner completes;
		// without one it is shown at once.
		if (AsyncCombiner != null)
		{
			AsyncCombiner.AddCompletionCall (() =>
			{
				mViewPanel.AlphaVisible = true;
			});
		}
		else
		{
			mViewPanel.AlphaVisible = true;
		}
		//初始化UI
		RenderTexture rTex = RenderTexture.GetTemporary (Screen.width, Screen.height, 30);
		// Point filtering means the texture is not smoothed when it is scaled.
		rTex.filterMode = FilterMode.Point;
		mRoleCamera.targetTexture = rTex;
		mRoleTex.mainTexture = rTex;
		//通用头部
		CommonUserTittle tittle = GetWidgets<CommonUserTittle> (mResPre, mResRoot);
		tittle.OnSetLabelType (Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.GalaxyRTPVP);
		//关闭界面
		mClose.OnClickCallback = OnCloseClick;
		//选择阵容
		mChooseTeam.OnClickCallback = go =>
		{
			GetWidgets<GalaxyRTPVPChooseTeamView>("Common/ChoosePvPTeam/CommonChoosePVPTeam");
		};
		//排行榜
		mRank.OnClickCallback = go =>
		{
			GalaxyRTPVPNet net = GameNetBase.getNet<GalaxyRTPVPNet> ();
			// The rank view opens only after the GetRank callback runs.
			net.GetRank (() =>
			{
				GetWidgets<GalaxyRTPVPRankView>("GalaxyRTPVPView/GalaxyRTPVPRankView");
			});
		};
		//抽奖按钮
		mLottery.OnClickCallback = go =>
		{
			GetWidgets<GalaxyRTPVPLotteryView> ("Common/CommonSmallLottery");
		};
		//段位称号说明
		mGardeHelp.OnClickCallback = go =>
		{
			GetWidgets<RTPVPHelpWidget> ("GalaxyRTPVPView/RTPVPHelpWidget");
		};
		//开启匹配
		mMatch.OnClickCallback = go =>
		{
			// Before FunOpenBeginTime only a not-open tip and a button state change happen; none
			// of the later checks run.
			if (STime.getNowUnixTime () < GalaxyRTPVPModel.Inst.FunOpenBeginTime)
			{
				GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("galaxyRTPVP_noOpen"));
                FunOpenManager.GetInstance().SetButtonState(mMatch, true, true);
			}
			else
			{
				// Checks run in this order, and only the first one that fails shows its tip.
				if (!GalaxyRTPVPModel.Inst.CheckFightTime ())
				{
					GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("galaxyRTPVP_fight_time_error"));
				}
				else if (!GalaxyRTPVPModel.Inst.CheckAttackNum ())
				{
					GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("GuildFight_tips27"));
				}
				else if (!GalaxyRTPVPModel.Inst.CheckSetTeam ())
				{
					GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("galaxyRTPVP_SetTeam"));
					// When no team is set, the choose-team button's handler is called directly, so
					// the team picker opens right after the tip.
					mChooseTeam.OnClickCallback (mChooseTeam.gameObject);
				}
				else
				{
					BattleNet battleNet = GameNetBase.getNet<BattleNet> ();
				    // The server is asked for the previous game's result before any match starts.
				    // Non-null data means a battle that was not settled: a Result of 1 is stored
				    // as a win, along with the integral and awards. The award view is then shown,
				    // and ExecuteMatch runs only after its Get flow closes. Null data starts
				    // matching at once.
				    battleNet.GalaxyRTPVPGameOver(false, delegate(GameOverData data)
				    {
				        if (data != null)
				        {
				            GalaxyRTPVPModel.Inst.NoClearAward = new GalaxyRTPVPNoClearAwardData(data.Result == 1, data.Integral, data.Awards);
				            ShowAwardView(true, ExecuteMatch);
				        }
				        else
				        {
				            ExecuteMatch();
				        }
				    });
				}
			}
		};
		//跨服商店
		mStore.OnClickCallback = go =>
		{
			var net = GameNetBase.getNet<GalaxyRTPVPNet>();
			// The store is shown by event only after GetStoreInfo calls back.
			net.GetStoreInfo(() => {
				GlobalEvent.dispatch(eEventName.CountdownStoreShow, CdStoreType.RTPVP);
			});
		};
		//赛事宣言
		mManifesto.OnClickCallback = go =>
		{
			GetWidgets<GalaxyRTPVPManifestoView>("GalaxyRTPVPView/GalaxyRTPVPManifestoView");
		};
		//玩法说明
		mShowPlayInfo.OnClickCallback = go =>
		{
			GetWidgets<CommonRuleWidget> ("GalaxyRTPVPView/RtPvpPlayRuleWidget", (help) =>
			{
				// The rule config is keyed by the current play type id and is read when the widget
				// is created.
				RTPVPLotteryPlayRuleConfig config = GameConfig.get<RTPVPLotteryPlayRuleConfig> (GalaxyRTPVPModel.Inst.PlayTypeData.id);
				help.SetData (config.name, config.desc, false);
			});
		};
		//五点刷新
		AddEventListenerTarget (GlobalEvent.inst, eEventName.TimeToTwelveClock, TimeToTwelveClock);
		//未开启时突出匹配按钮
		LoadMatchBtn();
	}

	/// <summary>
	/// 未开启时突出匹配按钮
	/// </summary>
    private void LoadMatchBtn()
    {
        // The button is greyed out, with a plain white label, when the fight-time check fails or
        // the current time is before FunOpenBeginTime; otherwise it keeps the prefab look.
        if (GalaxyRTPVPModel.Inst.CheckFightTime() == false || STime.getNowUnixTime() < GalaxyRTPVPModel.Inst.FunOpenBeginTime)
        {
            mMatch.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            mMatch.GetComponent<FUITexture>().color = DefColor.DISABLE_BTN;
            mMatchLabel.applyGradient = false;
            mMatchLabel.color = DefColor.WHITE;
        }
    }

    private void ExecuteMatch()
    {
        GalaxyRTPVPNet net = GameNetBase.getNet<GalaxyRTPVPNet> ();
        // The match view is created only after CreatePVPConn calls back, and OnMatch is invoked on
        // it as soon as it exists.
        net.CreatePVPConn (false, () =>
        {
			GetWidgets<GalaxyRTPVPMatchOpponentView>("GalaxyRTPVPView/GalaxyRTPVPMatchOpponentView",view=>
			{
				view.OnMatch ();
			});
        });
    }

    #region Http请求

	private void TimeToTwelveClock (params object[] args)
	{
		// The message box uses maxDepth and a negative zPos so it appears above this view.
		GlobalEvent.dispatch (eEventName.MessageBoxShow, new MessageBoxInfo ()
		{
			zPos = -500,
			maxDepth = true,
			tag = "MessageBox",
			title = Lang.get ("galaxyRTPVPFiveRefresh"),
			btns = Lang.get ("sure")
		});
		GalaxyRTPVPNet net = GameNetBase.getNet<GalaxyRTPVPNet> ();
		// FiveClockRefresh runs after GetInfo calls back, so LoadInfo reads the refreshed model.
		net.GetInfo (FiveClockRefresh);
	}

	private void FiveClockRefresh ()
	{
		LoadInfo ();
	}

    #endregion

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // This releases the temporary texture assigned in Start.
        RenderTexture.ReleaseTemporary(mRoleCamera.targetTexture);
        // With IsMainReqServer false, the next OnShow takes the branch that requests GetInfo
        // before drawing.
        GalaxyRTPVPModel.Inst.IsMainReqServer = false;
    }

    #region 事件

    private void OnCloseClick(GameObject go)
    {
        SyncUiEvent args = new SyncUiEvent();
        CloseAndDispatchFullView(args);
        args.TryFinish();
    }

    private void CombinerFinish()
    {
        Finish();
    }

	#endregion

	#region 加载

	private void LoadBg (AsyncCombiner.AsyncHandle handle)
	{
		// handle.Finish is the load callback, so the background finishing completes the combiner
		// handle and, through CombinerFinish, the view.
		gBgTex.load ("BgTexture/bg_RTPVPpng", handle.Finish);
	}

	#endregion

	#region 设置红点

	public void SetBoxRedPoint ()
	{
		bool state = false;
		// The num of config entry "5" is used as an item sid. The red point is on only when the
		// bag holds at least one of that item; a missing config or item leaves it off.
		GalaxyRTPVPConfig cfg = GameConfig.get<GalaxyRTPVPConfig> ("5");
		if (cfg != null)
		{
			ItemData item = BagModel.inst.GetItemBySid (cfg.num.ToString ());
			if (item != null)
			{
				if (item.count > 0)
				{
					state = true;
				}
			}
		}
        mLotteryRedPoint.SetActive(state);
	}

	#endregion

	protected override void OnShow ()
	{
		base.OnShow ();

		// Both branches do the same work. This one uses info already in the model, while the other
		// first requests it. The red point and background below run at once in either case, even
		// before GetInfo returns.
		if (GalaxyRTPVPModel.Inst.IsMainReqServer)
		{
			//界面被打开的时候结算奖励
			ShowAwardView ();
			//界面被打开的时候检查段位变化
			int gradeChangeState = GalaxyRTPVPModel.Inst.CheckGradeUpOrDown ();
			// A positive state opens the popup as a grade up, a negative one as a grade down, and
			// 0 shows nothing.
			if (gradeChangeState != 0)
			{
				GetWidgets<GalaxyRTPVPGradeChangeView> ("GalaxyRTPVPView/GalaxyRTPVPGradeChangeView", view =>
				{
					view.OnGradeChange (gradeChangeState > 0);
				});
			}

			LoadInfo ();
			LoadUser ();
			//段位信息
			GetWidgets<GalaxyRTPVPGradeInfoView> ("GalaxyRTPVPView/GalaxyRTPVPGradeInfoView");
		}
		else
		{
			GalaxyRTPVPNet net = GameNetBase.getNet<GalaxyRTPVPNet> ();
			net.GetInfo (() =>
				{
					//界面被打开的时候结算奖励
					ShowAwardView ();
					//界面被打开的时候检查段位变化
					int gradeChangeState = GalaxyRTPVPModel.Inst.CheckGradeUpOrDown ();
					if (gradeChangeState != 0)
					{
						GetWidgets<GalaxyRTPVPGradeChangeView> ("GalaxyRTPVPView/GalaxyRTPVPGradeChangeView", view =>
						{
							view.OnGradeChange (gradeChangeState > 0);
						});
					}

					LoadInfo ();
					LoadUser ();
					//段位信息
					GetWidgets<GalaxyRTPVPGradeInfoView> ("GalaxyRTPVPView/GalaxyRTPVPGradeInfoView");
				}, () =>
				{
					// If the info request fails, a tip is shown and the view closes through the
					// Close button's handler.
					GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("galaxyRTPVP_fun_over"));
					mClose.OnClickCallback (mClose.gameObject);
				});
		}
		//资源合并
		AsyncCombiner.AsyncHandle handle = mCombiner.CreateAsyncHandle (); //背景
		// The handle is created before RefreshAsyncHandles, so the combiner waits for the
		// background load.
		LoadBg (handle);
		//红点设置
		SetBoxRedPoint ();
		mCombiner.RefreshAsyncHandles ();
	}

    /// <summary>
    /// 显示通关奖励和周荣誉
    /// </summary>
    private void ShowAwardView(bool isMatchGetReturn = false, CallBack matchGetReturn = null)
    {
        // Match path: only the unsettled-battle view is shown, followed by matchGetReturn. If
        // NoClearAward is null here, matchGetReturn is not called; the match handler sets
        // NoClearAward just before calling this.
        if (isMatchGetReturn)
        {
            if (GalaxyRTPVPModel.Inst.NoClearAward != null)
            {
                GetWidgets<GalaxyRTPVPErrorBattleView>("GalaxyRTPVPView/GalaxyRTPVPErrorBattleView", view =>
                {
                    view.NoClearAwardData = GalaxyRTPVPModel.Inst.NoClearAward;
                    view.ShowView(() =>
                    {
                        // Clearing NoClearAward keeps the same award from being shown again on a
                        // later OnShow.
                        GalaxyRTPVPModel.Inst.NoClearAward = null;
                        if (matchGetReturn != null)
                            matchGetReturn();
                    });
                });
            }
        }
        else
        {
            // Open path: the unsettled award comes first, and the weekly rank view opens only
            // after that view closes; with no unsettled award, the weekly view opens directly when
            // WeekAward is set.
            if (GalaxyRTPVPModel.Inst.NoClearAward != null)
            {
                GetWidgets<GalaxyRTPVPErrorBattleView>("GalaxyRTPVPView/GalaxyRTPVPErrorBattleView", view =>
                {
                    view.NoClearAwardData = GalaxyRTPVPModel.Inst.NoClearAward;
                    view.ShowView(() =>
                    {
                        GalaxyRTPVPModel.Inst.NoClearAward = null;
                        if (GalaxyRTPVPModel.Inst.WeekAward != null)
                        {
                            GetWidgets<GalaxyRTPVPWeekRankView>("GalaxyRTPVPView/GalaxyRTPVPWeekRankView");
                        }
                    });
                });
            }
            else
            {
                if (GalaxyRTPVPModel.Inst.WeekAward != null)
                {
                    GetWidgets<GalaxyRTPVPWeekRankView>("GalaxyRTPVPView/GalaxyRTPVPWeekRankView");
                }
            }
        }
    }

	#region 加载信息

	private void LoadInfo ()
	{
		Dictionary<string, ConfigData> configDictionary = Config.getConfig<GalaxyRTPVPConfig> ();
		//战斗时间
		mAttackTime.setText (((GalaxyRTPVPConfig)configDictionary["1"]).msg);
		//剩余次数
		int residueNum = ((GalaxyRTPVPConfig)configDictionary["2"]).num - GalaxyRTPVPModel.Inst.UserInfoData.DayFightNum;
		if (residueNum < 0)
			residueNum = 0;
		string attackNum = residueNum + "/" + ((GalaxyRTPVPConfig)configDictionary["2"]).num;
		mAttackNum.setText (Lang.get ("act_FB_remainCount_two", attackNum));
		//玩法时间
		mPVPTime.setText (Lang.get ("galaxyRTPVP_PVP_time", GalaxyRTPVPModel.Inst.GetStartEndTimeStr ()));
		//玩法名称
		RTPVPLotteryPlayRuleConfig playRuleConfig =
			GameConfig.get<RTPVPLotteryPlayRuleConfig> (GalaxyRTPVPModel.Inst.PlayTypeData.id);
		mPlayName.setText (playRuleConfig.name);
	}

	private void LoadUser ()
	{
		mOwnerName.setText (UserInfoModel.inst.Nickname);
		mOwnerServer.setText (UserInfoModel.inst.ServerName);
		mOwnerLv.setText (UserInfoModel.inst.Lv.ToString ());
		LoadRoleModel ();
	}

	private void LoadRoleModel ()
	{
		// The model is built from the role config for the user's style icon id.
		string iconID = GameUtils.GetUserIconId (UserInfoModel.inst.Style);
		RoleConfig roleConfig = GameConfig.get<RoleConfig> (iconID);
		// LoadedAssets may be present now or arrive later, so it is zeroed both in the callback
		// and right after creation.
		ShowRoleEx showRole = ShowRoleEx.Create (roleConfig, mOwnerModel, (sr) =>
		{
			sr.LoadedAssets.transform.localPosition = Vector3.zero;
		});
		if (showRole.LoadedAssets)
		{
			showRole.LoadedAssets.transform.localPosition = Vector3.zero;
		}
		GameObject modelObj = showRole.gameObject;
		Utils.setParent (modelObj.transform, mOwnerModel.transform);
		modelObj.transform.localPosition = Vector3.zero;
		// The model object is renamed to the role's Sid.
		modelObj.name = roleConfig.Sid;
	}


	#endregion
}
