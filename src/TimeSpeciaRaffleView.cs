/*
 * Drives the raffle panel of a time-limited event, reading all event state from the shared
 * TimeLimitSpeciaModel singleton and the player's currency from UserInfoModel.inst. Awake resolves
 * every label and button by fixed child paths, and Start wires click callbacks, scroll-view
 * events, timers and an RMB-change listener before filling the panel through InitData. A one-draw
 * or ten-draw click checks the cost against local RMB and sends a request through TimeSpeciaNet.
 * Its reply callback plays the animation on the parent TimeLimitSpeciaView, deducts currency
 * locally and refreshes the labels. The point ranking shows at most the model's first seven
 * entries and is rebuilt after a 600-second timeout or from a refresh button with a countdown.
 * Update polls the model every frame to show the end time, hide the lottery when the event is
 * over, and close the view.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class TimeSpeciaRaffleView : BaseViewWidgets
{
	#region constant
	/// <summary>
	/// Rows bound to the rank scroll: either a new seven-element copy or, when the model has seven
	/// or fewer entries, the model's own RankInfos list.
	/// </summary>
	private List<TimeSpeciaRankInfo> mPointRankInfo = new List<TimeSpeciaRankInfo>();
	/// <summary>
	/// Replaced by the model's GetAwardList in InitAward; the scroll callbacks index into it, so
	/// its count must match the count passed to reLoad.
	/// </summary>
	private List<AwardData> mCanGetAwardList = new List<AwardData>();
	#endregion

	#region member variable
	private Transform mTransform;
	private FUILabel mMyPoint;
	private FUILabel mMyPointDesc;
	private FUILabel mMyRank;
	private FUILabel mMyRankDesc;
	private FUILabel mCountDown;
	private FUILabel mActivityOver;
	private Transform mCommonItem;

	private FUIScrollView mPointRankScroll;
	private GameObject mPointRankItem;
	private FUILabel mPointRankRankLabel;
	private FUILabel mPointRankNameLabel;
	private FUILabel mPointRankPointLabel;
	private FUIButton mUpdateRank;
	private FUILabel mUpdateTimeLabel;
	/// <summary>
	/// Gate for the UpdateRank coroutine: true means a new refresh may start; it is cleared during
	/// the countdown and set back when the countdown ends or the widget is enabled.
	/// </summary>
	private bool isPress;
	private FUILabel mPreTips;
	private FUIButton mPreBtn;

	private FUILabel mCanGetAwardTittle;
	private FUIScrollView mCanGetAwardScroll;
	private Transform mCanGetAwardItem;

	private GameObject mOneLtteryObj;
	private FUILabel mOneCost;
	private FUIButton mOneLotteryBtn;
	private FUILabel mOneCd;
	private FUILabel mOneFreeCount;
	private FUILabel mOneGetPoint;

	private GameObject mTenLtteryObj;
	private FUILabel mTenCost;
	private FUIButton mTenLotteryBtn;
	private FUILabel mTenCd;
	private FUILabel mTenTips;
	private FUILabel mTenGetPoint;

	/// <summary>
	/// Cached text for the free state. UpdateCdTime compares mOneCost.text with it to tell whether
	/// the one-draw label still shows free.
	/// </summary>
	private string mFree;

	private TimeLimitSpeciaModel mModel;
	#endregion

	#region function
	/// <summary>
	/// The Find paths must match the prefab hierarchy: a missing child makes Find return null and
	/// the chained GetComponent throw. mModel is captured here, so every later method depends on
	/// Awake having run.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();

		mTransform = transform;
		mMyPoint = mTransform.Find ("timeBottom/curPoint/point").GetComponent <FUILabel> ();
		mMyPointDesc = mTransform.Find ("timeBottom/curPoint").GetComponent <FUILabel> ();
		mCountDown = mTransform.Find ("timeBottom/countDown").GetComponent <FUILabel> ();
		mActivityOver = mTransform.Find ("activityOver").GetComponent <FUILabel> ();
		mMyRank = mTransform.Find ("timeBottom/curRank/rank").GetComponent <FUILabel> ();
		mMyRankDesc = mTransform.Find ("timeBottom/curRank").GetComponent <FUILabel> ();
		mCanGetAwardTittle = mTransform.Find ("canGetAwards/tittle").GetComponent <FUILabel> ();
		mCanGetAwardScroll = mTransform.Find ("canGetAwards/scrollRoot/scroll").GetComponent <FUIScrollView> ();
		mCanGetAwardItem = mTransform.Find ("canGetAwards/item");
		mPreTips = mTransform.Find ("preview/tips").GetComponent <FUILabel> ();
		mPreBtn = mTransform.Find ("preview/preBtn").GetComponent <FUIButton> ();

		mPointRankScroll = mTransform.Find ("top/pointRank/scrollRoot/scroll").GetComponent <FUIScrollView> ();
		mPointRankItem = mTransform.Find ("top/pointRank/item").gameObject;
		mPointRankRankLabel = mTransform.Find ("top/pointRank/tittle/rank").GetComponent <FUILabel> ();
		mPointRankNameLabel = mTransform.Find ("top/pointRank/tittle/name").GetComponent <FUILabel> ();
		mPointRankPointLabel = mTransform.Find ("top/pointRank/tittle/point").GetComponent <FUILabel> ();
		mUpdateRank = mTransform.Find ("updaterank").GetComponent <FUIButton> ();
		mUpdateTimeLabel = mTransform.Find ("updaterank/Label").GetComponent <FUILabel> ();

		mOneLtteryObj = mTransform.Find ("lottery/oneLottery").gameObject;
		mOneCost = mTransform.Find ("lottery/oneLottery/costResouce/cost").GetComponent <FUILabel> ();
		mOneLotteryBtn = mTransform.Find ("lottery/oneLottery/lotteryBtn").GetComponent <FUIButton> ();
		mOneCd = mTransform.Find ("lottery/oneLottery/cdTime").GetComponent<FUILabel> ();
		mOneFreeCount = mTransform.Find ("lottery/oneLottery/freeCount").GetComponent<FUILabel> ();
		mOneGetPoint = mTransform.Find ("lottery/oneLottery/point").GetComponent<FUILabel> ();


		mTenLtteryObj = mTransform.Find ("lottery/tenLottery").gameObject;
		mTenCost = mTransform.Find ("lottery/tenLottery/costResouce/cost").GetComponent <FUILabel> ();
		mTenLotteryBtn = mTransform.Find ("lottery/tenLottery/lotteryBtn").GetComponent <FUIButton> ();
		mTenCd = mTransform.Find ("lottery/tenLottery/cdTime").GetComponent<FUILabel> ();
		mTenTips = mTransform.Find ("lottery/tenLottery/freeCount").GetComponent<FUILabel> ();
		mTenGetPoint = mTransform.Find ("lottery/tenLottery/point").GetComponent<FUILabel> ();
	
		// NGUI color markup: [ffffff] starts white text and [-] ends the color.
		mFree = "[ffffff]" + Lang.get ("TimeSpecial_freeLabel") + "[-]";
		mModel = TimeLimitSpeciaModel.inst;
	}

	protected override void Start()
	{
		base.Start ();

		mOneLotteryBtn.OnClickCallback = OnOneLotteryClick;
		mTenLotteryBtn.OnClickCallback = OnTenLotteryClick;
		mPreBtn.OnClickCallback = OnPreBtnClick;
		mActivityOver.text = Lang.get ("TimeSpecial_activityOver");

		// Registers UpdateCdTime with SetTimeout at 0.5 seconds; OnDestroy removes it by the same
		// delegate.
		SetTimeout.add (0.5f, UpdateCdTime, false, true);

		// A currency change recolors only the ten-draw cost; the one-draw cost is recolored by the
		// UpdateCdTime tick.
		AddEventListenerTarget (GlobalEvent.inst, eEventName.UserRmbChange, OnRefreshRmb);

		// The scroll handlers are attached before InitData, so they are in place when InitData
		// calls reLoad on both scrolls.
		mPointRankScroll.AddEvent (eFUIScrollViewEvent.Init, OnPointRankInit);
		mPointRankScroll.AddEvent (eFUIScrollViewEvent.UpdateItem, OnPointRankUpdate);
		mCanGetAwardScroll.AddEvent (eFUIScrollViewEvent.Init, OnCanGetAwardInit);
		mCanGetAwardScroll.AddEvent (eFUIScrollViewEvent.UpdateItem, OnCanGetAwardUpdate);
		InitData();

		// Schedules a rank request after 600 seconds; OnDisable removes it.
		SetTimeout.add (600f, OnGetRank);

		isPress = true;
		// The coroutine is started by its string name, so UpdateRank must stay an IEnumerator with
		// exactly that name. The argument 3 gives a countdown of 3, 2, 1, 0.
		mUpdateRank.OnClickCallback = delegate(GameObject go) {
			this.StartCoroutine ("UpdateRank", 3);
		};
	}

	/// <summary>
	/// Runs every frame. The end-time text is rebuilt on every frame in which the event is active.
	/// </summary>
	protected override void Update ()
	{
		base.Update ();

		if (mModel.IsInActiveTime)
			mCountDown.text = Lang.get ("Event_end_time") + STime.TimeFormatConversion (Utils.UnixTimeToDateTime (mModel.EndTime));

		// The activeInHierarchy checks skip SetActive calls that would change nothing, since this
		// block runs on every frame after the event ends.
		if (mModel.IsActivityOver) {
			if (mCountDown.gameObject.activeInHierarchy)
				mCountDown.gameObject.SetActive (false);
			if (!mActivityOver.gameObject.activeInHierarchy)
				mActivityOver.gameObject.SetActive (true);
			if (mOneLtteryObj.activeInHierarchy)
				mOneLtteryObj.SetActive (false);
			if (mTenLtteryObj.activeInHierarchy)
				mTenLtteryObj.SetActive (false);
		}

		// The cast requires RootView to be a TimeLimitSpeciaView; the close request repeats on
		// every frame while IsCloseActive stays true.
		if (mModel.IsCloseActive) {
			((TimeLimitSpeciaView)RootView).CloseLotteryView ();
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		// Unregisters the half-second timer so it no longer calls into this destroyed widget.
		if (this != null)
			SetTimeout.remove (UpdateCdTime);
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();

		// Unity stops coroutines when the object is deactivated, so a countdown cut off mid-way
		// would leave the button locked; this restores the sprite, clears the number and re-allows
		// a refresh.
		mUpdateTimeLabel.GetComponent<UISprite> ().enabled = true;
		mUpdateTimeLabel.setText ("");
		isPress = true;
	}

	private void InitData()
	{
		// The CommonItem template comes from the root view's ViewInfo. It must be set before
		// InitAward, because InitOneAward clones it.
		mCommonItem = RootView.ViewInfo.DicGet ("CommonItem");

		mMyPointDesc.setText (Lang.get ("TimeSpecial_curPointLabel"));
		mMyPoint.setText (mModel.MyPoint + "");
		mMyRankDesc.setText (Lang.get ("TimeSpecial_curRankLabel"));
		int rank = mModel.MyRank;
		// Only ranks 1 to 50 are shown as numbers. For example, 0 or 51 shows the not-in-rank text
		// and 12 shows "12".
		if (rank > 50 || rank <= 0)
			mMyRank.text = Lang.get ("TimeSpecial_curNotInRank");
		else
			mMyRank.text = rank.ToString ();


		InitAward ();

		InitLotteryInfo ();

		InitPointRank ();

		InitPreView ();



	}

	/// <summary>
	/// Creates a CommonItem from the template under root and configures it by award type.
	/// Currency-like types pass the matching amount field, prop and stone pass item base data with
	/// a count, and hero passes base data with its star count. Every variant receives the same
	/// click, scroll, size and show-number flags.
	/// </summary>
	private void InitOneAward(AwardData awardData, Transform root,bool isClick,bool isScroll,bool isNum,float size)
	{		
		CommonItem item = GetWidgets<CommonItem>(mCommonItem, root);
		Def.GoodsResType resType = Def.GoodsResType.None;

		switch (awardData.mAwardType) {
		case AwardType.role_exp:
			{
				resType = Def.GoodsResType.exp;
				item.InitCommonItem (CommonItemType.RESOURCE,new CommonResourceInfo (resType, awardData.mRoleInfo.exp) {
					C_IsClick = isClick,
					C_Scroll = isScroll,
					C_Size = size,
					C_ShowNum = isNum

				}
				);
				break;
			}
		case AwardType.role_money:
			{
				resType = Def.GoodsResType.money;
				item.InitCommonItem (CommonItemType.RESOURCE,new CommonResourceInfo (resType, awardData.m_gold) {
					C_IsClick = isClick,
					C_Scroll = isScroll,
					C_Size = size,
					C_ShowNum = isNum
				});
				break;
			}
		case AwardType.rmb:
			{
				resType = Def.GoodsResType.rmb;
				item.InitCommonItem (CommonItemType.RESOURCE,new CommonResourceInfo (resType, awardData.m_money) {
					C_IsClick = isClick,
					C_Scroll = isScroll,
					C_Size = size,
					C_ShowNum = isNum
				});
				break;
			}
		case AwardType.guard_money:
			{
				resType = Def.GoodsResType.coinAthena;
				item.InitCommonItem (CommonItemType.RESOURCE,new CommonResourceInfo (resType, awardData.m_guard_money) {
					C_IsClick = isClick,
					C_Scroll = isScroll,
					C_Size = size,
					C_ShowNum = isNum
				});
				break;
			}
		case AwardType.arena_money:
			{
				resType = Def.GoodsResType.coinArena;
				item.InitCommonItem (CommonItemType.RESOURCE,new CommonResourceInfo (resType, awardData.m_arena_money) {
					C_IsClick = isClick,
					C_Scroll = isScroll,
					C_Size = size,
					C_ShowNum = isNum
				});
				break;
			}
		case AwardType.arena_some_money:
			{
				resType = Def.GoodsResType.CoinArenaMore;
				item.InitCommonItem (CommonItemType.RESOURCE,new CommonResourceInfo (resType, awardData.m_arenaMore_money) {
					C_IsClick = isClick,
					C_Scroll = isScroll,
					C_Size = size,
					C_ShowNum = isNum
				});
				break;
			}
		case AwardType.army_money:
			{
				resType = Def.GoodsResType.coinSociaty;
				item.InitCommonItem (CommonItemType.RESOURCE,new CommonResourceInfo (resType, awardData.m_armyMoney) {
					C_IsClick = isClick,
					C_Scroll = isScroll,
					C_Size = size,
					C_ShowNum = isNum
				});
				break;
			}
		case AwardType.nebula:
			{
				resType = Def.GoodsResType.starSoul;
				item.InitCommonItem (CommonItemType.RESOURCE,new CommonResourceInfo (resType, awardData.mRoleInfo.starSoul) {
					C_IsClick = isClick,
					C_Scroll = isScroll,
					C_Size = size,
					C_ShowNum = isNum
				});
				break;
			}
		case AwardType.securities:
			{
				resType = Def.GoodsResType.Ticket;
				item.InitCommonItem (CommonItemType.RESOURCE,new CommonResourceInfo (resType, awardData.m_ticket) {
					C_IsClick = isClick,
					C_Scroll = isScroll,
					C_Size = size,
					C_ShowNum = isNum
				});
				break;
			}
		case AwardType.prop:
			{
				item.InitCommonItem (CommonItemType.ITEM,new CommonItemInfo (awardData.mItemData.baseData, awardData.mItemData.count) {
					C_IsClick = isClick,
					C_Scroll = isScroll,
					C_Size = size,
					C_ShowNum = isNum
				});
				break;
			}
		case AwardType.stone:
			{
				item.InitCommonItem (CommonItemType.ITEM,new CommonItemInfo (awardData.m_stoneInfo.baseData, awardData.m_stoneInfo.count) {
					C_IsClick = isClick,
					C_Scroll = isScroll,
					C_Size = size,
					C_ShowNum = isNum
				});
				break;
			}
		case AwardType.hero:
			{				
				item.InitCommonItem (CommonItemType.ROLE,new CommonRoleInfo (awardData.m_heroModelInfo.baseData) {
					C_IsClick = isClick,
					C_Scroll = isScroll,
					C_Size = size,
					C_ShowNum = isNum,
					R_showStar = true,
					R_StarNum = awardData.m_heroModelInfo.star
				});
				break;
			}
		// These award types call no InitCommonItem, so the widget created above keeps its default
		// state.
		case AwardType.role_vipexp:
		case AwardType.hero_exp:
		case AwardType.cash_rmb:
		case AwardType.give_rmb:
		case AwardType.integral:
		case AwardType.guard_star:
		case AwardType.honor_medal:
		case AwardType.single_cross_money:
		case AwardType.force_card:	
			{
				break;
			}
		}
	}

	/// <summary>
	/// A positive FreeLotteryCd means the free draw is cooling down, so the price is shown, colored
	/// by affordability, next to the remaining time. At zero, the label shows free whatever the
	/// free-times count is. UpdateCdTime switches it to the price on its next tick if no free draws
	/// remain.
	/// </summary>
	private void InitLotteryInfo()
	{
		if (mModel.FreeLotteryCd > 0) {
			SetTextColor (mOneCost, mModel.LotteryOneCost, UserInfoModel.inst.RMB);
			mOneCd.gameObject.SetActive (true);
			mOneCd.text = Lang.get ("TimeSpecial_freeSecond",Utils.SecondFormatTohhmmss(mModel.FreeLotteryCd,"h:m:s"));
		} 
		else {
			mOneCost.text = mFree;
			mOneCd.gameObject.SetActive (false);
		}
		mOneFreeCount.text = Lang.get ("TimeSpecial_freeTimes") + mModel.LeftFreeLotteryTimes;
		mOneGetPoint.text = Lang.get("TimeLimit_getPointPerTime",mModel.LotteryOneGetPoint.ToString());
		SetTextColor (mTenCost, mModel.LotteryTenCost, UserInfoModel.inst.RMB);
		mTenTips.text = Lang.get ("TimeLimit_tenLotteryTips");
		// The ten-draw points are the one-draw points times ten. For example, 15 per draw shows
		// 150.
		mTenGetPoint.text = Lang.get ("TimeLimit_getPointPerTime", (mModel.LotteryOneGetPoint*10).ToString ());

	}

	private void InitPreView()
	{
		mPreTips.setText (Lang.get ("TimeSpecial_preTipsLabel"));
	}

	/// <summary>
	/// Equal amounts count as affordable. For example, needMoney 300 with money 250 gives
	/// "[9B1212]x300[-]", while money 300 gives white.
	/// </summary>
	private void SetTextColor(FUILabel tex, long needMoney, long money)
	{
		if (money >= needMoney)
			tex.text = "[ffffff]x" + needMoney.ToString() + "[-]";
		else
			tex.text = "[9B1212]x" + needMoney.ToString() + "[-]";
	}

	#region canGetAward
	/// <summary>
	/// Keeps a reference to the model's list rather than a copy; reLoad with its count makes the
	/// scroll raise Init events per index.
	/// </summary>
	private void InitAward()
	{
		mCanGetAwardTittle.setText (Lang.get ("TimeSpecial_canGetAwardLabel"));

		mCanGetAwardList = mModel.GetAwardList;

		int num = mCanGetAwardList.Count;
		mCanGetAwardScroll.reLoad (num);
	}

	private void OnCanGetAwardInit(params object[] args)
	{		
		// args[0] is the row index. An index past the list is logged and skipped, which leaves
		// that nodeList slot unset.
		int index = (int)args [0];
		
		if (index >= mCanGetAwardList.Count) {
			Log.error("item error");
			return;
		}
		
		AwardData data = mCanGetAwardList [index];
		GameObject item = InitCanGetAwardItem (null, data);
		// Stores the new row in the scroll's nodeList so later UpdateItem events can recycle it.
		mCanGetAwardScroll.nodeList[index] = item;
	}
	
	private void OnCanGetAwardUpdate(params object[] args)
	{
		int index = (int)args [0];
		
		if (index >= mCanGetAwardList.Count) {
			Log.error("item错误");
			return;
		}
		
		AwardData data = mCanGetAwardList [index];
		// args[1] is an existing row GameObject that is being recycled for a new index.
		GameObject go = (GameObject)args [1];
		
		InitCanGetAwardItem (go.transform, data);
	}
	
	private GameObject InitCanGetAwardItem(Transform tran,AwardData data)
	{
		if (tran == null)
			tran = NGUITools.AddChild (mCanGetAwardScroll.gameObject, mCanGetAwardItem.gameObject).transform;
		tran.gameObject.SetActive (true);
		// Removes the previous award widget first, so a recycled row does not stack a second item
		// on top of the old one.
		Utils.clearChild (tran);
		InitOneAward (data, tran,true,true,true,0.8f);
		
		return tran.gameObject;
	}
	#endregion

	#region pointRank
	private void InitPointRank()
	{
		// Caps the list at seven rows. For example, 10 entries copy the first 7 into a new list,
		// while 5 entries share the model's list itself.
		if (mModel.RankInfos.Count > 7) {
			TimeSpeciaRankInfo[] temp = new TimeSpeciaRankInfo[7];
			mModel.RankInfos.CopyTo(0, temp, 0, 7);
			mPointRankInfo = new List<TimeSpeciaRankInfo> (temp);
		}
		else
			mPointRankInfo = mModel.RankInfos;
		
		mPointRankRankLabel.setText (Lang.get ("TimeSpecial_pointRankRankLabel"));
		mPointRankNameLabel.setText (Lang.get ("TimeSpecial_pointRankNameLabel"));
		mPointRankPointLabel.setText (Lang.get ("TimeSpecial_pointRankPointLabel"));
		mPointRankScroll.reLoad (mPointRankInfo.Count);
	}
	
	private void OnPointRankInit(params object[] args)
	{		
		int index = (int)args [0];
		
		if (index >= mPointRankInfo.Count) {
			Log.error("item error");
			return;
		}
		
		TimeSpeciaRankInfo data = mPointRankInfo [index];
		GameObject item = InitPointRankItem (data,null);
		mPointRankScroll.nodeList[index] = item;
	}
	
	private void OnPointRankUpdate(params object[] args)
	{
		int index = (int)args [0];
		
		if (index >= mPointRankInfo.Count) {
			Log.error("item错误");
			return;
		}
		
		TimeSpeciaRankInfo data = mPointRankInfo [index];
		GameObject go = (GameObject)args [1];
		
		InitPointRankItem (data, go.transform);
	}
	
	private GameObject InitPointRankItem(TimeSpeciaRankInfo data,Transform tran)
	{
		if (tran == null)
			tran = NGUITools.AddChild (mPointRankScroll.gameObject, mPointRankItem).transform;
		tran.gameObject.SetActive (true);
		tran.Find ("name").GetComponent<FUILabel> ().setText (data.mName);
		tran.Find ("point").GetComponent<FUILabel> ().setText (data.mPoint + "");

		UISprite medal = tran.Find ("medal").GetComponent<UISprite>();
		FUILabel rank = tran.Find ("rank").GetComponent<FUILabel>();
		// Both the medal and the plain rank are hidden first; SetRank then activates exactly one
		// of them.
		medal.gameObject.SetActive (false);
		rank.gameObject.SetActive (false);
		// The same rank is passed as both min and max, so rows here never use the "min~max" form.
		SetRank (medal, rank, data.mRank, data.mRank);

		return tran.gameObject;
	}

	/// <summary>
	/// Ranks 1, 2 and 3 get gold, silver and bronze medals, with the number written to the medal's
	/// own "rank" child. Other ranks show the plain label: a single number when min equals max,
	/// otherwise a range. For example, (4, 10) shows "4~10".
	/// </summary>
	private void SetRank(UISprite medal,FUILabel rank,int min,int max)
	{
		if (min == 1) {
			medal.spriteName = "medal_gold";
			medal.gameObject.SetActive(true);
			medal.transform.Find("rank").GetComponent<FUILabel>().setText(min.ToString());
			rank.gameObject.SetActive(false);
		} 
		else if (min == 2) {
			medal.spriteName = "medal_silver";
			medal.gameObject.SetActive(true);
			medal.transform.Find("rank").GetComponent<FUILabel>().setText(min.ToString());
			rank.gameObject.SetActive(false);
		}
		else if (min == 3) {
			medal.spriteName = "medal_bronze";
			medal.gameObject.SetActive(true);
			medal.transform.Find("rank").GetComponent<FUILabel>().setText(min.ToString());
			rank.gameObject.SetActive(false);
		}
		else {
			if (min == max)
				rank.setText (max + "");
			else
				rank.setText (min + "~" + max);
			rank.gameObject.SetActive (true);
		}
	}


	#endregion

	private void RefreshPanel()
	{

	}

	private void OnRefreshRmb(params object[] args)
	{
		SetTextColor (mTenCost, mModel.LotteryTenCost, UserInfoModel.inst.RMB);
	}

	/// <summary>
	/// Called from the draw reply callbacks. It updates the point total and free-draw count but not
	/// the rank labels.
	/// </summary>
	private void RefreshLotteryInfo()
	{
		mMyPoint.text = mModel.MyPoint.ToString();
		mOneFreeCount.text = Lang.get ("TimeSpecial_freeTimes") + mModel.LeftFreeLotteryTimes;
	}

	/// <summary>
	/// Has three paths. With the cooldown running the draw is paid. With no cooldown and no free
	/// draws left it is also paid. With free draws left it is free and deducts nothing.
	/// Affordability is checked against local RMB before the request, and the deduction happens
	/// only in the server reply. CurLotteryType is set before any request so the model knows the
	/// pending draw kind.
	/// </summary>
	private void OnOneLotteryClick(GameObject go)
	{		
		mModel.CurLotteryType = TimeSpeciaLotteryType.one;

		if (mModel.FreeLotteryCd > 0)
		{
			if (mModel.LotteryOneCost <= UserInfoModel.inst.RMB)
			{
				CallBack netBack = delegate {
					((TimeLimitSpeciaView)RootView).PlayLotteryAnim (TimeSpeciaLotteryType.one);
					UserInfoModel.inst.UseMoneyByType (Def.GoodsResType.rmb, mModel.LotteryOneCost);
					RefreshLotteryInfo ();
				};
				GameNetBase.getNet<TimeSpeciaNet> ().LotteryToServer (mModel.ActivityUID, 1, netBack);
			}
			else
			{
				OnRmbNotEnough();
			}
		}
		else
		{
			if (mModel.LeftFreeLotteryTimes <= 0)
			{
				if (mModel.LotteryOneCost <= UserInfoModel.inst.RMB)
				{
					CallBack netBack = delegate {
						((TimeLimitSpeciaView)RootView).PlayLotteryAnim (TimeSpeciaLotteryType.one);
						UserInfoModel.inst.UseMoneyByType (Def.GoodsResType.rmb, mModel.LotteryOneCost);
						RefreshLotteryInfo ();
					};
					GameNetBase.getNet<TimeSpeciaNet> ().LotteryToServer (mModel.ActivityUID, 1, netBack);
				}
				else
				{
					OnRmbNotEnough();
				}
			}
			else
			{
				// Free path: the reply plays the animation and refreshes the labels without
				// calling UseMoneyByType.
				CallBack netBack = delegate {
					((TimeLimitSpeciaView)RootView).PlayLotteryAnim (TimeSpeciaLotteryType.one);
					RefreshLotteryInfo ();
				};
				GameNetBase.getNet<TimeSpeciaNet> ().LotteryToServer (mModel.ActivityUID, 1, netBack);
			}
		}
	}

	/// <summary>
	/// Ten draws are always paid with LotteryTenCost and send a count of 10; free draws do not
	/// apply.
	/// </summary>
	private void OnTenLotteryClick(GameObject go)
	{		
		mModel.CurLotteryType = TimeSpeciaLotteryType.ten;

		if (mModel.LotteryTenCost <= UserInfoModel.inst.RMB)
		{
			CallBack netBack = delegate {
				((TimeLimitSpeciaView)RootView).PlayLotteryAnim (TimeSpeciaLotteryType.ten);
				UserInfoModel.inst.UseMoneyByType (Def.GoodsResType.rmb, mModel.LotteryTenCost);
				RefreshLotteryInfo ();
			};
			GameNetBase.getNet<TimeSpeciaNet> ().LotteryToServer (mModel.ActivityUID, 10, netBack);
		}
		else
		{
			OnRmbNotEnough();
		}
	}

	/// <summary>
	/// Opens a message box with cancel and recharge buttons. Type 1 opens the recharge screen and
	/// then closes the box; any other type only closes it.
	/// </summary>
	private void OnRmbNotEnough()
	{
		GlobalEvent.dispatch(eEventName.MessageBoxShow,new MessageBoxInfo()
		                     {
			content = Lang.get("ScriptLang_537") ,
			btns = Lang.get("cancelOrRecharge"),
			callback = delegate(int type,object[] args1)
			{
				if (type == 1)
				{
					ReChargeController.DispatchRecharge(eEventName.ReChargeShow,0);
					GlobalEvent.dispatch(eEventName.MessageBoxClose);
				}
				else
				{
					GlobalEvent.dispatch(eEventName.MessageBoxClose);
				}
			}
		});
	}


	private void OnPreBtnClick(GameObject go)
	{
		// Creates the preview widget under this transform and hands it the same award list shown
		// in the can-get scroll.
		TimeSpeciaPreView preView = RootView.GetWidgets<TimeSpeciaPreView> (RootView.ViewInfo.DicGet ("TimeSpeciaPreView"), this.transform);
		preView.SetData (mModel.GetAwardList);
	}

	/// <summary>
	/// Does nothing unless time is positive and no countdown is running. It then locks the button,
	/// hides its sprite, requests the rank and counts down one second per step. For example, time 3
	/// shows 3, 2, 1 and 0, about four seconds, before the button unlocks.
	/// </summary>
	public IEnumerator UpdateRank(int time)
	{
		if (time > 0 && isPress) {
			isPress = false;
			mUpdateTimeLabel.GetComponent<UISprite> ().enabled = false;
			OnGetRank();
			for(int i = time;i>=0;i--)
			{
				mUpdateTimeLabel.setText(i.ToString());
				yield return new WaitForSeconds(1);
			}
			
			mUpdateTimeLabel.GetComponent<UISprite> ().enabled = true;
			mUpdateTimeLabel.setText("");
			isPress = true;
		}
	}

	private void OnGetRank()
	{
		// The reply clears the scroll and rebuilds it from mModel.RankInfos with the same
		// seven-row cap as InitPointRank.
		GameNetBase.getNet<TimeSpeciaNet> ().GetPointRank (mModel.ActivityUID, new CallBack (delegate {
			mPointRankScroll.cleanAll ();
			if (mModel.RankInfos.Count > 7) {
				TimeSpeciaRankInfo[] temp = new TimeSpeciaRankInfo[7];
				mModel.RankInfos.CopyTo(0, temp, 0, 7);
				mPointRankInfo = new List<TimeSpeciaRankInfo> (temp);
			}
			else
				mPointRankInfo = mModel.RankInfos;
			mPointRankScroll.reLoad (mPointRankInfo.Count);
		}));
	}

	/// <summary>
	/// Called on each SetTimeout tick. While the cooldown runs, it keeps the timer text visible and
	/// recolors the price. Afterwards it hides the timer, shows free while free draws remain, and
	/// otherwise writes the price once, when the label still shows the free text.
	/// </summary>
	private void UpdateCdTime()
	{
		if (mModel.FreeLotteryCd > 0) {
			if (!mOneCd.gameObject.activeInHierarchy) {
				mOneCd.gameObject.SetActive(true);
			}
			SetTextColor (mOneCost, mModel.LotteryOneCost, UserInfoModel.inst.RMB);
			mOneCd.text = Lang.get ("TimeSpecial_freeSecond", Utils.SecondFormatTohhmmss (mModel.FreeLotteryCd, "h:m:s"));
		} 
		else {
			if (mOneCd.gameObject.activeInHierarchy) {
				mOneCd.gameObject.SetActive(false);
			}
			if(mModel.LeftFreeLotteryTimes > 0)
				mOneCost.text = mFree;
			else if (mOneCost.text == mFree)
				SetTextColor (mOneCost, mModel.LotteryOneCost, UserInfoModel.inst.RMB);
		}

	}

	/// <summary>
	/// Runs a draw without a click, for example from the parent view. The null argument stands in
	/// for the button object, which the click handlers do not read.
	/// </summary>
	public void Lottery(TimeSpeciaLotteryType _type)
	{
		if(_type == TimeSpeciaLotteryType.one)
		{
			OnOneLotteryClick(null);
		}
		else
		{
			OnTenLotteryClick(null);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable ();
		// Cancels the pending 600-second rank request; UpdateCdTime stays registered until
		// OnDestroy.
		if (this)
			SetTimeout.remove (OnGetRank);
	}

	#endregion
}
