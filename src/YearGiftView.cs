/*
 * Drives the year gift screen: a tab bar for system, army and buddy gifts plus a record button,
 * and a scrolling banner announcing other players' wins. Each gift tab is backed by a widget
 * created once under tWidgetsRoot and then only shown or hidden. Start wires the buttons and
 * global events, then ends with CheckArmyState, which either refetches activity data or calls
 * InitView to pick a tab. Gift widgets call back into ShowShowGift and the Refresh methods. A
 * refresh reloads a list at once only when its tab is current; otherwise it marks the list dirty
 * for the next time the tab opens.
 */
using UnityEngine;


using System;

using System.Collections.Generic;

using System.Text;
using Lorbebex;






internal class YearGiftView : BaseView

{

	public const string LogPrePath = "YearGift/PacketmessageView";//记录

	public const string PropuScrollPrePath = "YearGift/PropuScrollList";

	public const string AwardPrePath = "YearGift/YearGiftaward";//奖励一览

	public const string RankPrePath = "YearGift/YearGiftRankView";//年兽排名

	public const string GetGiftPrePath = "YearGift/YGGetGiftWidget";

	public const string GiftPrePath = "YearGift/YGGift";

	public const string SendGiftPrePath = "YearGift/YGSendGiftWidget";

	public const string ShowGiftPrePath = "YearGift/YGShowGiftWidget";

	public const string SystemPrePath = "YearGift/YGSystemWidget";



	public Transform tWidgetsRoot;



    public Transform tCommonTitle;

	public FUIButton bClose;



	public FUIButton bHelp;



	public FUILabel lPaoMaDeng;

	/// <summary>
	/// Track values used by MoveAnim: origin is the x offset the label starts from, and width is
	/// the visible track width. Awake sets them to 385 and 770.
	/// </summary>
	public float origin;

	public float width;

	public List<string> lPmdContent;

	public YGRollingTipsFormatConfig cFormat;

	private GameObject mRollBg;



	public FUIButton bRank;//年兽排名

	public FUIButton bAward;//年兽奖励



	public Transform tTabs;

	public FUIButton bSystem;

	public FUIButton bArmy;

	public FUIButton bBuddy;

	public FUIButton bRecord;



	public UISprite sSystemPoint;

	public UISprite sArmyPoint;

	public UISprite sBuddyPoint;

	public UISprite sRecordPoint;



	public List<Transform> lTabs;



	/// <summary>
	/// Last gift tab shown. It decides whether a refresh reloads a list at once and whether Update
	/// may show the banner.
	/// </summary>
	private GiftType mCurOpenGiftType;

	public YGSystemGiftWidget systemWidget;

	public YGGetGiftWidget armyWidget;

	public YGGetGiftWidget buddyWidget;



	/// <summary>
	/// Cleared by ShowShowGift and set back by the close callbacks in ShowCommonAwardWidget.
	/// </summary>
	public bool isNotGetGift = true;



	/// <summary>
	/// Dirty flags set by the Refresh methods and cleared the next time that tab is shown.
	/// </summary>
	private bool mIsArmyRefresh = false;

	private bool mIsBuddyRefresh = false;



	protected override void Awake ()

	{

		base.Awake ();



		tWidgetsRoot = transform.Find ("WidgetsRoot");
       
		var Content = transform.Find("Content");

        
		
		tCommonTitle = Content.Find("Common/UserTitle");
        

		bClose = find<FUIButton> (Content,"Common/closeBtn");



		bHelp = find<FUIButton> (Content,"Common/help");


		lPaoMaDeng = find<FUILabel> (Content,"Bg/PaoMaDeng/Content");



		origin = 385;

		width = 770;



		bRank = find<FUIButton>(Content,"Btns/Rank");

		bAward = find<FUIButton>(Content,"Btns/Award");



		tTabs = Content.Find ("Tabs");

		// Tab buttons are children named "1" to "4". AdjustTabs matches tab numbers against these
		// names, and lTabs keeps them in the same order.
		bSystem = find<FUIButton> (tTabs, "1");

		bArmy = find<FUIButton> (tTabs, "2");

		bBuddy = find<FUIButton> (tTabs, "3");

		bRecord = find<FUIButton> (tTabs, "4");



		sSystemPoint = find<UISprite> (tTabs, "1/Point");

		sArmyPoint = find<UISprite> (tTabs, "2/Point");

		sBuddyPoint = find<UISprite> (tTabs, "3/Point");

		sRecordPoint = find<UISprite> (tTabs, "4/Point");



		lTabs = new List<Transform> ();

		lTabs.Add (Content.Find ("Tabs/1"));

		lTabs.Add (Content.Find ("Tabs/2"));

		lTabs.Add (Content.Find ("Tabs/3"));

		lTabs.Add (Content.Find ("Tabs/4"));



		mRollBg = transform.Find ("Content/Bg/rollBg").gameObject;

	}



	protected override void Start ()

	{

		base.Start ();

		// Created in Start rather than Awake; Update reads this queue every frame.
		lPmdContent = new List<string> ();

		//关闭

		this.bClose.OnClickCallback = (GameObject arg0) => {

			var syncEvent = new SyncUiEvent ();

			CloseAndDispatchFullView (syncEvent);

			syncEvent.TryFinish ();

		};

	

		GetWidgets<CommonUserTittle> (this.ViewInfo.TransfDic ["UserTitle"], this.tCommonTitle);



		// Supplies the format string that ReceiveRollingTips fills with a name and an award list.
		cFormat = GameConfig.get<YGRollingTipsFormatConfig> ( "1");



		find<FUIButton> (transform, "Content/Common/help").OnClickCallback = (GameObject go) => {

			CommonRuleWidget w = GetWidgets<CommonRuleWidget> (ViewInfo.TransfDic ["Help"], transform);

			var info = Config.getConfig<YearGiftRuleConfig> ();

			w.SetData(info);

		};



		bRank.OnClickCallback = (arg0) => ShowRank ();



		bAward.OnClickCallback = (arg0) => ShowAward ();



		bSystem.OnClickCallback = (arg0) => AdjustTabs (1);



		bArmy.OnClickCallback = (arg0) => AdjustTabs (2);



		bBuddy.OnClickCallback = (arg0) => AdjustTabs (3);



		bRecord.OnClickCallback = (arg0) => ShowLog ();



		// Both receiving and deleting an army gift route to RefreshArmyGift(object[]).
		AddEventListenerTarget (GlobalEvent.inst, eEventName.YearGiftReceiveArmyGift, RefreshArmyGift, false, false);

		AddEventListenerTarget (GlobalEvent.inst, eEventName.YearGiftReceiveBuddyGift, RefreshBuddyGift, false, false);

		AddEventListenerTarget (GlobalEvent.inst, eEventName.YearGiftDelArmyGift, RefreshArmyGift, false, false);

        AddEventListenerTarget (GlobalEvent.inst, eEventName.YearGiftReceiveRollingTips, ReceiveRollingTips, false, false);



		AddEventListenerTarget (GlobalEvent.inst, eEventName.YearGiftRefreshAwardRed, RefreshAwardRed, false, false);

		AddEventListenerTarget (GlobalEvent.inst, eEventName.YearGiftRefreshActivity,RefreshActivity,false,false);//活动状态改变

		// Runs last, so every listener and button is wired before the first tab opens.
		CheckArmyState ();

	}

        private void ReceiveRollingTips(object[] args){

		// args hold the winner's name and award list. Each award becomes "name*count", and awards
		// are joined by "|", so two awards give "X*2|Y*100". cFormat.format takes the name as {0}
		// and this text as {1}.
		string name = (string)args[0];

		List<AwardData> awards = (List<AwardData>) args [1];

		var itemsSb = new StringBuilder ();

		for (int i = 0; i < awards.Count; i++) {

			if (awards [i].mGoodsType == Def.GoodsResType.item) {

				itemsSb.Append(awards[i].mItemData.baseData.name+"*"+awards[i].mItemData.count);

			} else if (awards [i].mGoodsType == Def.GoodsResType.rmb) {

				itemsSb.Append(Lang.get("goodsResTypeName4")+"*"+awards[i].mCount);

			} else if (awards [i].mGoodsType == Def.GoodsResType.money) {

				itemsSb.Append(Lang.get("goodsResTypeName3")+"*"+awards[i].mCount);

			} else {

				Log.error ("跑马灯奖励类型匹配错误");

			}

			if (i < awards.Count - 1) {

				itemsSb.Append("|");

			}

		}



		var tips = string.Format (cFormat.format,name,itemsSb.ToString());

		AddToPaoMaDeng (tips);

		mRollBg.SetActive (true);

	}



	protected override void Update ()

	{

		base.Update ();



		// Plays the queue one message at a time. At time 0 the head message is set and tweened.
		// After more than 5 seconds it is removed and the banner hidden; the next frame then
		// starts the following message, since time is back at 0. The banner only becomes visible
		// while the system tab is current.
		if (lPmdContent.Count != 0) {

            if (this.time == 0) {

                this.lPaoMaDeng.text = this.lPmdContent[0];

				if(mCurOpenGiftType == GiftType.SystemGift)

					lPaoMaDeng.transform.parent.gameObject.SetActive(true);

				else

					lPaoMaDeng.transform.parent.gameObject.SetActive(false);

                MoveAnim();

            }

            this.time += Time.deltaTime;

            if (this.time > 5) {

				this.time = 0;

				lPmdContent.RemoveAt(0);

				lPaoMaDeng.transform.parent.gameObject.SetActive(false);

            }

        } else {

            this.time = 0;

        }

	}

	/// <summary>
	/// Seconds the head banner message has been on screen; reset to 0 whenever the queue is empty.
	/// </summary>
	float time = 0;

    void MoveAnim()

	{

		// This local is the label's own width, not the track width held in this.width.
		float width = lPaoMaDeng.localSize.x;



		// The label starts at origin plus half its width, so a 300-wide label starts at x 535. A
		// label narrower than 770 tweens to x 0 over 4 seconds; a 1000-wide label tweens to 385 −
		// 500 = −115.
		lPaoMaDeng.transform.localPosition = new Vector3 (origin + width / 2, lPaoMaDeng.transform.localPosition.y,

		                                              lPaoMaDeng.transform.localPosition.z);

		float toX = 0;

		if (width < this.width) {

			toX = 0;

		} else {

			toX = origin - width / 2;

		}



		var target = new Vector3 (toX, lPaoMaDeng.transform.localPosition.y, lPaoMaDeng.transform.localPosition.z);

        TweenPosition.Begin (lPaoMaDeng.gameObject, 4.0f, target);

	}



	public void AddToPaoMaDeng (string content)

	{

		this.lPmdContent.Add (content);

	}



	/// <summary>
	/// noCachedGuild is true when there is no cached guild name and noGuild when the player has no guild. If
	/// exactly one is empty, or both are set but differ, the guild packets belong to another guild
	/// and are refetched. Otherwise the view builds now.
	/// </summary>
	public void CheckArmyState ()

	{

		bool noCachedGuild = YearGiftModel.inst.armyName.IsNullOrEmpty ();

		bool noGuild = SociatySystemModel.s_instance.m_sociatyName.IsNullOrEmpty ();

		if (noCachedGuild == false && noGuild) {

			// These branches only refetch, and the callback records the guild name; InitView is
			// not called on these paths.
			RefreshArmyGift ();

		} else if (noCachedGuild && noGuild == false) {

			RefreshArmyGift ();

		} else {

			if (noCachedGuild == false && noGuild == false) {

				if (YearGiftModel.inst.armyName.Equals (SociatySystemModel.s_instance.m_sociatyName) == false) {

					RefreshArmyGift ();

					return ;

				}

			}

			InitView ();

		}

	}

	public void RefreshArmyGift ()

	{

		// After the activity message for actSid returns, the current guild name is copied into
		// armyName, so the next CheckArmyState finds the two names equal.
		GameNetBase.getNet<ActivityNet> ().GetActivityMessage (YearGiftModel.inst.actSid, () => {

			YearGiftModel.inst.armyName = SociatySystemModel.s_instance.m_sociatyName;

		});



	}



	public void RefreshActivity(object[] args){

		// Rebuilds the tabs while the activity is open; otherwise the view closes.
		if (YearGiftModel.inst.IsOpen ())

			InitView ();

		else

			CloseAndDispatchFullView ();

	}



	public void InitView ()

	{

		// When CheckSystemGiftTimeState returns 2, the system tab is retired and AdjustShow picks
		// a tab. For any other value the system tab is enabled again and selected.
		if (YearGiftModel.inst.CheckSystemGiftTimeState () == 2) {

			SetCloseSystemGift ();

			AdjustShow();

		} else {

			isShowSystem = true;

			AdjustTabs (1);

		}



		// Red points are refreshed whichever branch ran.
		SetBuddyPoint ();

		RefreshAwardRed ();



	}



	public void ShowRank ()

	{

		GetWidgets<YearGiftRankView> (RankPrePath, null, tWidgetsRoot);

	}



	public void ShowLog ()

	{

		GetWidgets<PacketmessageView> (LogPrePath, null, tWidgetsRoot);

	}



	#region 奖励一览

    public void ShowAward ()

	{

		GetWidgets<YearGiftaward> (AwardPrePath, null, tWidgetsRoot);

	}

	#endregion



	#region 当前获取的奖励widget

    public void ShowCommonAwardWidget (int num, string bless, List<AwardData> awards, bool isShowJuanZhou = true)

	{

        CommonGetAwardView cGetAwardWidget = GetWidgets<CommonGetAwardView> (ViewInfo.TransfDic ["GAwards"], tWidgetsRoot);

        if (isShowJuanZhou)

        {

			// Both paths set isNotGetGift back once the award view calls back.
			cGetAwardWidget.ShowYGAwards (num, bless, awards,()=>{

				isNotGetGift = true;

			});

        }

        else

        {

			cGetAwardWidget.ShowAwards (awards,()=>{

				isNotGetGift = true;

			});

        }

	}

	#endregion



	#region 玻璃弹珠背景

	public void ShowSytemGift ()

	{

		mCurOpenGiftType = GiftType.SystemGift; 

		// systemWidget is assigned only in the creation callback; later calls just reactivate it.
		// The roll background is shown for this tab.
		if (systemWidget == null) {

			GetWidgets<YGSystemGiftWidget> (SystemPrePath, (YGSystemGiftWidget widget) => {

				systemWidget = widget;

			}, tWidgetsRoot);

		} else {

			systemWidget.gameObject.SetActive (true);

		}

		mRollBg.gameObject.SetActive (true);

	}

	#endregion



	#region 布谷鸟背景

	public void ShowArmyGetGiftWidget ()

	{

		mCurOpenGiftType = GiftType.ArmyGift; 

		lPaoMaDeng.transform.parent.gameObject.SetActive(false);

		// A new army widget loads its list in the creation callback. An existing one reloads only
		// if a refresh marked it dirty since it was last shown.
		if (armyWidget == null) {

			GetWidgets<YGGetGiftWidget> (GetGiftPrePath, (YGGetGiftWidget widget) => {

				armyWidget = widget;

				armyWidget.InitView (GiftType.ArmyGift);

			}, tWidgetsRoot);

			mIsArmyRefresh = false;

            mRollBg.gameObject.SetActive(true);

		} else {

			armyWidget.gameObject.SetActive (true);

			if(mIsArmyRefresh)

				armyWidget.InitView (GiftType.ArmyGift);

			mIsArmyRefresh = false;

            mRollBg.gameObject.SetActive(true);

		}

	}

	#endregion



	#region 向日葵背景

	public void ShowBuddyGetGiftWidget ()

	{

		mCurOpenGiftType = GiftType.BuddyGift; 

		lPaoMaDeng.transform.parent.gameObject.SetActive(false);

		// Works like the army case; here the flag reset and the roll background both happen inside
		// the creation callback.
		if (buddyWidget == null) {

			GetWidgets<YGGetGiftWidget> (GetGiftPrePath, (YGGetGiftWidget widget) => {

				buddyWidget = widget;

				buddyWidget.InitView (GiftType.BuddyGift);

				mIsBuddyRefresh = false;

                mRollBg.gameObject.SetActive(true);

			}, tWidgetsRoot);

		} else {

			buddyWidget.gameObject.SetActive (true);

			if(mIsBuddyRefresh)

				buddyWidget.InitView (GiftType.BuddyGift);

			mIsBuddyRefresh = false;

            mRollBg.gameObject.SetActive(true);

		}

	}

	#endregion



	#region 赠送widget

	public void ShowSendGift (GiftType gType)

	{

		// The gift type reaches the send widget through ShowArgs.
		GetWidgets<YGSendGiftWidget> ( SendGiftPrePath, (widget) => {

				widget.ShowArgs = new object [] { gType };

			}, tWidgetsRoot);

	}

	#endregion



	#region 送礼widget

	public void ShowShowGift (GiftType showType, int num, string bless, List<AwardData> awards)

	{

		// Marked as a gift display in progress before the widget has even loaded.
		isNotGetGift = false;

		GetWidgets<YGShowGiftWidget> ( ShowGiftPrePath, (widget) => {

				widget.InitData (showType, num, bless, awards);

			}, tWidgetsRoot);

	}

	#endregion



	#region 切换tab

	public void AdjustTabs (int tab)

	{
        //功能开放检查
        if (tab == 3) {
			// The buddy tab requires the friend feature; otherwise a tip appears and the tabs stay
			// unchanged.
			if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Friend)) {
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_fun_not_open"));
				return;
			}
		}

		if (tab == 1) {
			// The system tab is refused once SetCloseSystemGift has run.
			if(!isShowSystem)
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_system_have_close"));
				return;
			}
		}
		// Every tab is restyled: the one whose name matches opens its widget and the others hide
		// theirs. ShowOrHideTab has no case for index 4, so the record tab only gets scale and
		// light changes.
		for (int i = 1; i <= lTabs.Count; i++) {

			if (lTabs [i - 1].name.Equals (tab.ToString ())) {

				ShowOrHideTab (i, lTabs [i - 1], true);

			} else {

				ShowOrHideTab (i, lTabs [i - 1], false);

			}

		}

	}



	/// <summary>
	/// True until SetCloseSystemGift runs; InitView sets it true again when the system state is not
	/// 2.
	/// </summary>
	public bool isShowSystem = true;

	public void ShowOrHideTab (int index, Transform tab, bool isShow)

	{

		if (isShow) {

			// The selected tab is scaled to 1.2 and lit; deselected tabs are reset to 1.0.
			tab.transform.localScale = new Vector3 (1.2f, 1.2f, 1.0f);

			tab.transform.Find ("Light").gameObject.SetActive (true);

			switch (index) {

			case 1:

				ShowSytemGift ();

				break;

			case 2:

				ShowArmyGetGiftWidget ();

				break;

			case 3:

				ShowBuddyGetGiftWidget ();

				break;

			}

		} else {

			tab.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);

			tab.transform.Find ("Light").gameObject.SetActive (false);

			switch (index) {

			case 1:

				if (systemWidget != null)

					systemWidget.gameObject.SetActive (false);

				break;

			case 2:

				if (armyWidget != null)

					armyWidget.gameObject.SetActive (false);

				break;

			case 3:

				if (buddyWidget != null)

					buddyWidget.gameObject.SetActive (false);

				break;

			}

		}

	}

	#endregion



	#region 刷新好友赠送的红包

	public void RefreshBuddyGift (object[] args)

	{

		mIsBuddyRefresh = true;

		// With the buddy tab current, it reloads now, which also clears the flag; otherwise the
		// reload waits. SetBuddyPoint runs in both cases.
		if (mCurOpenGiftType == GiftType.BuddyGift)

			ShowBuddyGetGiftWidget ();



			SetBuddyPoint ();

	}

	#endregion



	#region 刷新帮会赠送的红包

	public void RefreshArmyGift (object[] args)

	{

		mIsArmyRefresh = true;

		// Same deferral as for buddy gifts, except that no red point is updated here.
		if (mCurOpenGiftType == GiftType.ArmyGift)

			ShowArmyGetGiftWidget ();



	}

	#endregion



	#region 红点

	public void SetSystemPoint ()

	{

	}



	public void SetArmyPoint ()

	{

		sArmyPoint.gameObject.SetActive (YearGiftModel.inst.CheckArmyGift ());

	}



	public void SetBuddyPoint ()

	{

		sBuddyPoint.gameObject.SetActive (YearGiftModel.inst.CheckBuddyGift ());

	}



	public void SetRecordPoint ()

	{

	}



	void RefreshAwardRed(params object[] args){

        // The award button's red point follows CheckAwardCanGet; this runs at InitView and on the
        // award-red event.
        this.bAward.transform.Find("redpoint").gameObject.SetActive(YearGiftModel.inst.CheckAwardCanGet());

	}

	#endregion



	#region 关闭系统红包

	public void SetCloseSystemGift ()

	{

		// Runs once and rotates three tab buttons: if system, army and buddy sit at positions a, b
		// and c, they end at c, a and b.
		if (isShowSystem) {

			var v3 = bSystem.transform.localPosition;

			bSystem.transform.localPosition = bBuddy.transform.localPosition;

			bBuddy.transform.localPosition = bArmy.transform.localPosition;

			bArmy.transform.localPosition = v3;

			isShowSystem=false;



			// If a system widget is found, it is closed and the army tab is selected instead.
			var wid = GetShowedWidgets (typeof(YGSystemGiftWidget).Name,true);

			if(wid!=null)

			{

				YGSystemGiftWidget w=(YGSystemGiftWidget) wid;

				w.Close();

				AdjustTabs(2);

			}

		}

	}

	#endregion



	#region 调整显示

	/// <summary>

	/// Adjusts the show.

	/// </summary>

	public void AdjustShow()

	{

		// Picks a tab only when nothing has been created under tWidgetsRoot yet, so a widget that
		// is already open is not replaced.
		if(tWidgetsRoot.childCount < 1)

		{

			if(YearGiftModel.inst.CheckSystemGiftTimeState() == 2)

			{

				AdjustTabs(2);

			}else{

				AdjustTabs(1);

			}

		}



	}

	#endregion

}
