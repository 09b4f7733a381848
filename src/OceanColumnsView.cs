/*
 * Shows the Ocean columns activity screen: best time, click count, plays left, a countdown, reward
 * items and buttons for start, rank, award, help and close. Awake caches every child widget by
 * path and hides the panel. Start then builds a local combiner whose completion calls Finish,
 * makes the panel visible once the inherited combiner completes (or at once if there is none),
 * hooks the refresh event and click callbacks, and calls InitData. From then on, Update calls
 * CountDown every frame, and it closes the screen once the activity's close time has passed.
 */
using UnityEngine;

public class OceanColumnsView : BaseView
{
	#region 常量、字段

	private Transform mContent;
	private FUITexture mBg;
	private Transform mUserTittleRoot;
	private FUILabel mFastestLabel;
	private FUILabel mFastestTime;
	private FUILabel mClickLabel;
	private FUILabel mClickTimes;
	private FUIButton mRankBtn;
	private FUIButton mAwardBtn;
	private FUIButton mStartBtn;
	private FUIButton mHelpBtn;
	private FUIButton mCloseBtn;
	private GameObject mAwardRedPoint;
	private FUILabel mStartLabel;
	private FUILabel mGameTimes;
	private FUILabel mCountDown;
	private GameObject mPreTips;
	private FUIButton mPreTipBtn;
	private GameObject mPrePic;
	private FUILabel awardLabel;

	/// <summary>
	/// RootTF is the grid that holds the reward items; TF is the item prefab that awardShow clones
	/// into it.
	/// </summary>
	private UIGrid RootTF;
	private Transform TF;

	/// <summary>
	/// Both fields hold OceanColumnsModel.inst. mModel is set in Awake; m_OceanColumnsModel is set
	/// in Start and read only by awardShow.
	/// </summary>
	private OceanColumnsModel m_OceanColumnsModel;
	private OceanColumnsModel mModel;
	/// <summary>
	/// Collects the async handles created in InitData; when they all finish, CombinerFinish calls
	/// Finish.
	/// </summary>
	private AsyncCombiner mCombiner;

	#endregion

	#region 系统函数

	protected override void Awake()
	{
		base.Awake();
		SetManuallyFinish();
		var panel = gameObject.GetComponent<UIPanel>();
		// Kept invisible until Start switches AlphaVisible back on.
		if (panel) panel.AlphaVisible = false;
		mContent = transform.Find("Content");
		mBg = mContent.Find("bg").GetComponent<FUITexture>();
		mUserTittleRoot = mContent.Find("userTittle");
		mFastestLabel = mContent.Find("left/fastest").GetComponent<FUILabel>();
		mFastestTime = mContent.Find("left/fastest/label").GetComponent<FUILabel>();
		mClickLabel = mContent.Find("left/click").GetComponent<FUILabel>();
		mClickTimes = mContent.Find("left/click/label").GetComponent<FUILabel>();
		mRankBtn = mContent.Find("btns/rankBtn").GetComponent<FUIButton>();
		mAwardBtn = mContent.Find("btns/awardBtn").GetComponent<FUIButton>();
		mStartBtn = mContent.Find("btns/startBtn").GetComponent<FUIButton>();
		mHelpBtn = mContent.Find("btns/helpBtn").GetComponent<FUIButton>();
		mCloseBtn = mContent.Find("btns/closeBtn").GetComponent<FUIButton>();
		mAwardRedPoint = mContent.Find("btns/awardBtn/redPoint").gameObject;
		mStartLabel = mContent.Find("btns/startBtn/label").GetComponent<FUILabel>();
		mGameTimes = mContent.Find("gameTimes").GetComponent<FUILabel>();
		mCountDown = mContent.Find("countDownBg/countDown").GetComponent<FUILabel>();
		mPreTips = mContent.Find("preTips").gameObject;
		mPreTipBtn = mContent.Find("preTips/mask").GetComponent<FUIButton>();
		mPrePic = mContent.Find("preTips/pic").gameObject;

		// Same node as mContent's "left/award", reached through the full path from the root.
		awardLabel = transform.Find("Content/left/award").GetComponent<FUILabel>();

		//奖励滚动信息
		RootTF = transform.Find("Content/left/awardRoot/Scroll View/Grid").GetComponent<UIGrid>();
		TF = ViewInfo.DicGet("CommonItem");

		mModel = OceanColumnsModel.inst;
	}

	protected override void Start()
	{
		base.Start();
		mCombiner = new AsyncCombiner();
		mCombiner.AddCompletionCall(CombinerFinish);

		// AsyncCombiner is the inherited one, not mCombiner: visibility waits for it if it exists.
		if (AsyncCombiner != null)
		{
			AsyncCombiner.AddCompletionCall(() => {
					var subPanel = gameObject.GetComponent<UIPanel>();
					subPanel.AlphaVisible = true;
				});
		}
		else
		{
			var subPanel = gameObject.GetComponent<UIPanel>();
			subPanel.AlphaVisible = true;
		}
		// OceanColumnsRefresh only updates the plays-left label, not the best-time or click
		// labels.
		AddEventListenerTarget(GlobalEvent.inst, eEventName.OceanColumnsRefresh, OnRefreshPlayTimes,false,false);

		m_OceanColumnsModel = OceanColumnsModel.inst;

		mStartBtn.OnClickCallback = OnStartClick;
		mRankBtn.OnClickCallback = OnRankClick;
		mAwardBtn.OnClickCallback = OnAwardClick;
		mHelpBtn.OnClickCallback = OnHelpClick;
		mCloseBtn.OnClickCallback = OnCloseClick;
		mPreTipBtn.OnClickCallback = OnPreTipsClick;
		// Must run after mCombiner is created above, because InitData adds handles to it.
		InitData();
	}

	private void CombinerFinish()
	{
		Finish();
	}

	protected override void Update()
	{
		base.Update();
		CountDown();
	}

	#endregion
	#region 控制函数
	/// <summary>
	/// 初始化数据
	/// </summary>
	void InitData()
	{
		// The handle is created before loading and finished in the load callback, so the combiner
		// cannot complete before the background texture has loaded.
		var bgHandle = mCombiner.CreateAsyncHandle();
		mBg.load("BgTexture/bg_ocean", () => {
				bgHandle.Finish();
			}, true);
		//用户信息
		GetWidgets<CommonUserTittle>(ViewInfo.DicGet("UserTittle"), mUserTittleRoot);

		//首次进入，展示新手提示
		var isFirstInActive = mModel.IsFirstInActive;
		mPreTips.SetActive(isFirstInActive);
		// The tip layer shows at once on first entry; its chat bubble is turned on and filled with
		// text 0.3 s later.
		if (isFirstInActive)
		{
			DelayRun(0.3f, () => {
					find<Transform>(mPreTips.transform,"Chat").gameObject.SetActive(true);
					find<FUILabel>(mPreTips.transform, "Chat/Sprite/energyLabel").text = Lang.get("Ocean_energyLabel");
					find<FUILabel>(mPreTips.transform, "Chat/Sprite/BigrecruitLabel").text = Lang.get("Ocean_BigrecruitLabel");
					find<FUILabel>(mPreTips.transform, "Chat/Sprite/pillarsLabel").text = Lang.get("Ocean_pillarsLabel");
				});
		}
		InitLabel();
		// Called after all handles are created; here that is only the background handle.
		mCombiner.RefreshAsyncHandles();

		awardShow();
	}

	void InitLabel()
	{
		mFastestLabel.setText(Lang.get("Ocean_fastest"));
		mClickLabel.setText(Lang.get("Ocean_click"));
		mStartLabel.setText(Lang.get("Ocean_startGame"));
		awardLabel.setText(Lang.get("Ocean_awarhow"));

		// A best time of 0 means no record yet, so a hint text is shown instead of a formatted
		// time.
		if (mModel.MyHistoryFatestTime == 0)
			mFastestTime.setText(Lang.get("Ocean_tips1"));
		else
			mFastestTime.setText(Utils.SecondFormat(mModel.MyHistoryFatestTime, Lang.get("Ocean_countDownTime")));
		mClickTimes.setText(Lang.get("Ocean_tips2", mModel.MyHistoryClickTime.ToString()));
		mGameTimes.setText(Lang.get("Ocean_tips3", mModel.MyLeftPlayTimes.ToString()));

		SetAwardRedPoint();
	}

	/// <summary>
	/// 开始按钮响应
	/// </summary>
	/// <param name="go"></param>
	void OnStartClick(GameObject go)
	{
		// Two guards run before any request. With no plays left, tips5 is shown. Starting is also
		// refused from overTime seconds before CloseTime: with CloseTime 10000 and overTime 600,
		// any start at 9400 or later shows tips8.
		if (mModel.MyLeftPlayTimes <= 0)
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Ocean_tips5"));
			return;
		}
		if (STime.getNowUnixTime() >= mModel.CloseTime - mModel.OceanCon.overTime)
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Ocean_tips8"));
			return;
		}
		// On a successful fight request, OnEnterScene is registered for the battle scene's
		// EnterScene event and then the scene for mModel.SceneId is loaded; OnEnterScene then
		// opens the fight view.
		GameNetBase.getNet<OceanColumnsNet>().OnFight(mModel.ActivityData.id, () => {
				BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, OnEnterScene, true, false);
				SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(mModel.SceneId));
			});
	}

	/// <summary>
	/// 智者排行响应
	/// </summary>
	/// <param name="go"></param>
	void OnRankClick(GameObject go)
	{
		GameNetBase.getNet<OceanColumnsNet>().OnGetRank(mModel.ActivityData.id, () => {
				GetWidgets<OceanColumnsRankView>(ViewInfo.DicGet("OceanColumnsRankView"), mContent);
			});
	}

	/// <summary>
	/// 智者奖励响应
	/// </summary>
	/// <param name="go"></param>
	void OnAwardClick(GameObject go)
	{
		// Like the rank button, this fetches rank data before the award view opens.
		GameNetBase.getNet<OceanColumnsNet>().OnGetRank(mModel.ActivityData.id, () => {
				GetWidgets<OceanColumnsAwardView>(ViewInfo.DicGet("OceanColumnsAwardView"), mContent);
			});
	}

	/// <summary>
	/// 玩法帮助响应
	/// </summary>
	/// <param name="go"></param>
	void OnHelpClick(GameObject go)
	{
		var widget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), mContent);
		widget.SetData(Config.getConfig<OceanColumnsRuleConfig>());
	}

	/// <summary>
	/// 关闭界面响应
	/// </summary>
	/// <param name="go"></param>
	void OnCloseClick(GameObject go)
	{
		// One SyncUiEvent is passed to both dispatches, and TryFinish is called only after both
		// listeners have received it.
		var e = new SyncUiEvent();
		GlobalEvent.dispatch(eEventName.MainUIShow, e);
		GlobalEvent.dispatch(eEventName.OceanColumnsViewClose, e);
		e.TryFinish();
	}

	/// <summary>
	/// 新手提示点击响应
	/// </summary>
	/// <param name="go"></param>
	void OnPreTipsClick(GameObject go)
	{
		mPreTips.SetActive(false);
	}

	/// <summary>
	/// 进入场景响应
	/// </summary>
	/// <param name="args"></param>
	void OnEnterScene(params object[] args)
	{
		GlobalEvent.dispatch(eEventName.OceanColumnsFightViewShow);
	}

	/// <summary>
	/// Ocean关闭倒计时
	/// </summary>
	void CountDown()
	{
		// The remaining time is measured against CloseTime, but the label shows the formatted
		// EndTime. When no time is left, the close path and the tips7 tip run from this per-frame
		// call.
		var second = mModel.CloseTime - STime.getNowUnixTime();
		if (second > 0)
			mCountDown.setText(Lang.get("Event_end_time") + STime.TimeFormatConversion(Utils.UnixTimeToDateTime(mModel.EndTime),null));
		else
		{
			OnCloseClick(null);
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Ocean_tips7"));
		}
		
	}

	/// <summary>
	/// 设置红点显示
	/// </summary>
	public void SetAwardRedPoint()
	{
		// Public, so it can be called from outside; InitLabel also calls it on open.
		var isShow = mModel.IsHasAwardGet();
		mAwardRedPoint.SetActive(isShow);
	}

	/// <summary>
	/// 刷新剩余次数
	/// </summary>
	/// <param name="args"></param>
	void OnRefreshPlayTimes(params object[] args)
	{
		mGameTimes.setText(Lang.get("Ocean_tips3", mModel.MyLeftPlayTimes.ToString()));
	}
	void awardShow()
	{
		// One CommonItem is cloned from TF under the grid for each FightAward entry, and the grid
		// is repositioned after each item finishes loading.
		for (var i = 0; i < m_OceanColumnsModel.FightAward.Count; i++)
		{
			CommonItem script = GetWidgets<CommonItem>(TF.transform, RootTF.transform);
			var info = new GeneralCommonInfo() { C_IsClick = true, C_ShowNum = true, C_Scroll = true, C_Size = 0.8f };
			ItemUtils.LoadAwardItem(script, m_OceanColumnsModel.FightAward[i], info, (GameObject go, CommonInfo itemInfo) => { 
				RootTF.Reposition();
			});
		}
	}

	#endregion
}
