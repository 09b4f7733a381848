/*
 * Runs a timed card-flip activity screen: one card per model entry is built from a hidden template
 * through a scroll view, and a countdown label shows the time left until the activity ends.
 * Pressing start spends cost items, flips every card face-up and then face-down, gathers them at
 * one point and deals them back out to configured slots. Tapping a face-down card asks the server
 * for its result, and hitting the model's award count replays the flip sequence and opens the
 * award popup. The `isJudgeGetAward` and `animationtype` fields carry state between the network
 * callbacks, delayed runs and coroutines, so these steps must happen in that order. The file also
 * holds the purchase dialog and the points-reward list widget that this screen opens.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GoldFlipView : BaseView
{
	#region 组件绑定
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public Transform UI_resourcestile;
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public FUILabel UI_activitytime;
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public FUIButton UI_helpbtn;
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public FUIButton UI_closebtn;
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public FUIButton UI_beginbtn;
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public FUIButton UI_rewardpoints;
	[ViewComponentBindAttribute(ParentPath = "Content/rewardpoints")]
	public UISprite UI_point;
	[ViewComponentBindAttribute(ParentPath = "Content/speaktips")]
	public FUILabel UI_chat;
	[ViewComponentBindAttribute(ParentPath = "Content/costtips")]
	public FUILabel UI_costlabel;
	[ViewComponentBindAttribute(ParentPath = "Content/costtips")]
	public FUILabel UI_shengyunum;
	[ViewComponentBindAttribute(ParentPath = "Content/costtips")]
	public UISprite UI_costsprite;
	[ViewComponentBindAttribute(ParentPath = "Content/costtips")]
	public FUIButton UI_buybut;
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public FUIScrollView UI_ScrollView;
	[ViewComponentBindAttribute(ParentPath = "Content/enablmask")]
	public UISprite UI_enmask;
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public GameObject UI_costtips;
	#endregion
	
	/// <summary>
	/// Moment the activity ends. It is set in Start and compared against the current time every
	/// second by MTime.
	/// </summary>
	private DateTime mTime;
	/// <summary>
	/// Hidden card template under this view. InitBrand clones it once for each scroll-view node.
	/// </summary>
	private Transform prefabBrand;
	public GoldFlipModel _Modle;
	protected override void Awake()
	{
		base.Awake();
		prefabBrand = transform.Find("PrefabBrand");
		_Modle = GoldFlipModel.Inst;
	}
	protected override void  Start ()
	{
		base.Start();
		CommonUserTittle _tittle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["CommonUserTittle"], UI_resourcestile);
		_tittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);
		UI_closebtn.OnClickCallback = OnClose;
		UI_beginbtn.OnClickCallback = BeginGo;
		UI_helpbtn.OnClickCallback = HealpRule;
		UI_buybut.OnClickCallback = BuyProp;
		UI_rewardpoints.OnClickCallback = IntegralView;
		// Each Init event from the scroll view carries a node index, and InitBrand builds the card
		// for that index. Because reLoad is given the model's card count, the number of cards
		// equals allBanData.Count.
		UI_ScrollView.AddEvent(eFUIScrollViewEvent.Init, InitBrand);
		UI_ScrollView.reLoad(_Modle.allBanData.Count);
        // The end time is the sum of the start time and the run length, converted in one step.
        mTime = STime.ConvertLongDateTime(_Modle.ActData.startTime + _Modle.ActData.operationTime);
        _Modle.isback = false;
		// This listener stays registered until OnClose removes it.
		GlobalEvent.add(eEventName.OnClickMsg, OnClickGetInteralReward);
	}
    protected override void  OnShow ()
    {
        base.OnShow();

        InitView();

        // The coroutine is started by name so that OnClose can stop it with
        // StopCoroutine("MTime").
        StartCoroutine( "MTime");
	}
	private void InitView()
	{
		UI_chat.text = null;
		UI_chat.text = Config.get<GoldFlipHealpTips>("0").getdes();

		UI_costlabel.text = Lang.get("Gold_Flip_Cost_Anary_Prop",_Modle._castProp.costnum);
		UI_shengyunum.text = Lang.get("Gold_Flip_active_Remaining_num",_Modle._castProp.Remainingnum);
		UI_point.gameObject.SetActive(_Modle.IntegralRed());
	}
	/// <summary>
	/// 活动剩余时间
	/// </summary>
	/// <returns>The time.</returns>

	IEnumerator  MTime()
	{
		// Refreshes every second. For example, 1 day 2 h 3 min 4 s left formats as "01", "02",
		// "03", "04". Once the end time has passed, the label keeps its last text.
		while (true) {
			DateTime now = STime.getNowDateTime();
			if (now < mTime) {
				TimeSpan span = mTime - now;
				UI_activitytime.text = Lang.get ("Gold_Flip_active_time",span.Days.ToString ("00"),span.Hours.ToString ("00") ,span.Minutes.ToString ("00"),span.Seconds.ToString ("00"));
			}
			yield return new WaitForSeconds (1);
		}
	}
	/// <summary>
	/// Handles the scroll view's Init event. args[0] is the node index, and the new clone is stored
	/// in nodeList at that index.
	/// </summary>
	private void InitBrand(params object[] args)
	{
		if (args == null)
			return;
		int index = (int)args[0];
		GameObject go = NGUITools.AddChild (UI_ScrollView.gameObject, prefabBrand.gameObject);
		go.SetActive (true);
		InitBrand (go, index);
		UI_ScrollView.nodeList [index] = go;	
	}

   
	/// <summary>
	/// Caches the clone's sprites and labels in the model entry so FlipBrand and the model can
	/// drive them later, then shows the front or back according to the entry's isback flag.
	/// </summary>
	private void  InitBrand(GameObject go,int index)
	{
		UISprite backbg = find<UISprite>(go, "backbg");
		UISprite positivebg =find<UISprite>(go, "positivebg");
		UISprite goldtype =find<UISprite>(positivebg.gameObject, "gold");
		UILabel goldenum = find<UILabel>(positivebg.gameObject, "num");
		UILabel luckycoin =find<FUILabel>(positivebg.gameObject, "Luckycoin");
		UISprite select_frame= find<UISprite> (go,"select_frame");
		_Modle.allBanData[index].vec3 = go.transform.localPosition;
		_Modle.allBanData[index].backbg = backbg.gameObject;
		_Modle.allBanData[index].positivebg = positivebg.gameObject;
		_Modle.allBanData[index].thisObg = go;
		_Modle.allBanData[index].goldtype = goldtype;
		_Modle.allBanData[index].goldenum  = goldenum;
		_Modle.allBanData[index].luckycoin = luckycoin;
		_Modle.allBanData[index].select_frame =select_frame;
		_Modle.allBanData[index].pos_index =index;
		// A tap on the back always goes through FlipBrand with the click flag set, which sends the
		// server request.
		_Modle.allBanData[index].backbg.GetComponent<FUIButton>().OnClickCallback = (GameObject ge) =>{FlipBrand(_Modle.allBanData[index],true);};
		UI_enmask.gameObject.SetActive(true);
		backbg.gameObject.SetActive(_Modle.allBanData[index].isback);
		positivebg.gameObject.SetActive(!_Modle.allBanData[index].isback);
			// Face-up cards get their gold sprite, refresh and selection frame straight away, so
			// they show their value as soon as they are built.
			if(!_Modle.allBanData[index].isback)
			{
			_Modle.allBanData[index].SetGoldSprite(_Modle.allBanData[index].bandatanum);
			_Modle.allBanData[index].BandDataOnclick();
			_Modle.allBanData[index].select_frame.gameObject.SetActive(true);
		
			}
		if(_Modle.isExitCost)
		{

		// While the model's isExitCost flag is set, building the last card hides the three action
		// buttons and the mask and turns on award checking.
		if(index>=_Modle.allBanData.Count-1)
		{
			isEnableBand(false,false);
			isJudgeGetAward=true;
		}

		}
	}
	/// <summary>
	/// Flips a card in whichever direction it faces now. A face-down card turns face-up, and only
	/// when isOnclack is true is the server asked for its content. A face-up card turns face-down
	/// with the same 180° to 0° spin.
	/// </summary>
	private void FlipBrand(BandData banddata,bool isOnclack =false)
	{
		if(banddata.isback)
		{
			// The back's collider stays off until the delayed flip below finishes, which prevents
			// a second tap from sending a duplicate request.
			banddata.backbg.GetComponent<BoxCollider>().enabled = false;
			banddata.isback =false;
			// Receives the server fields as strings. Entries 0, 2 and 3 fill the card's index,
			// value and type. When the flip was not triggered by a tap, go is null and only the
			// animation runs.
			CallBack<string[]> call = (string[]go)=>{
				if(go!=null)
				{
					_Modle.isback=false;
					banddata._index =go[0].ToInt();
					banddata.bandatanum =go[2].ToInt();
					banddata.type =_Modle.mGetType(go[3]);
					// A win is judged only after dealing has finished, since isJudgeGetAward is
					// set in Licensing. On a win the close button is locked, the stage switches to
					// _gotreward, and Closing starts after one second.
					if(_Modle.isAchieveNum(_Modle.awardMun)&&isJudgeGetAward)
					{
						UI_enmask.gameObject.SetActive(true);
						UI_closebtn.GetComponent<BoxCollider>().enabled = false;
						animationtype =AnimationType._gotreward;
						_Modle.ChangeAward();
						DelayRun(1.0f, () => {
							StartCoroutine("Closing",1.5f);
						});
					}
				}
				// Faces are refreshed 0.15 s in, and then the card spins from 180° back to 0° over
				// one second.
				DelayRun(0.15f, () => {
					banddata.BandDataOnclick();
					banddata.SetGoldSprite(banddata.bandatanum);
					banddata.backbg.GetComponent<BoxCollider>().enabled = true;
					banddata.thisObg.transform.localRotation =Quaternion.Euler(0,180,0);
					iTween.RotateTo(banddata.thisObg,Vector3.zero, 1.0f);
				}
				);
			};
			if(isOnclack)
			{
				GameNetBase.getNet<GoldFlipNet>().OnclickBanrd(banddata.pos_index.ToString(),_Modle.ActData.id,call);
				banddata.select_frame.gameObject.SetActive(true);
			}
			else{
				// Used by Closing to reveal a card locally, without any network request.
				call(null);

			}
		}
		else if(!banddata.isback)
		{
			banddata.isback=true;
			DelayRun(0.1f, () => {
			banddata.BandDataOnclick();
			banddata.thisObg.transform.localRotation =Quaternion.Euler(0,180,0);
			iTween.RotateTo(banddata.thisObg,Vector3.zero, 1.0f);
			});
		}


	}
	/// <summary>
	/// Runs when the award popup closes. It refreshes the model's awards and labels, unlocks the
	/// close button, and shows the action buttons and mask again.
	/// </summary>
	private void UpdateFlipBrand()
	{
		_Modle.UpdataAwade();
		InitView();
		UI_closebtn.GetComponent<BoxCollider>().enabled = true;
		isEnableBand(true,true);
	}


	/// <summary>
	/// Starts a round only if the remaining items cover the cost. For example, with Remainingnum 3
	/// and costnum 2 the round starts, and 1 item is left after the server confirms.
	/// </summary>
	private void BeginGo(GameObject go)
	{
		if (_Modle._castProp.Remainingnum >=  _Modle._castProp.costnum) {
			isJudgeGetAward=false;
			GameNetBase.getNet<GoldFlipNet>().BinginGO (_Modle.ActData.id,  ()=>{
				animationtype =AnimationType._being;
				_Modle._castProp.Remainingnum -= _Modle._castProp.costnum;
				BagModel.inst.RemoveItem(_Modle._castProp.id,_Modle._castProp.costnum);
				// Closing reveals and then hides all cards. Because animationtype was just set to
				// _being, it continues into gathering and dealing.
				StartCoroutine("Closing",1.2f);
				isEnableBand(false,true);
				_Modle.isExitCost =true;
				_Modle.isback =true;
			} );

		} else {
			GlobalEvent.dispatch (eEventName.SmallTipsShow,Lang.get ("Gold_Flip_active_money_box_consume_not_enough"));
		}
	}
	/// <summary>
	/// Runs the reveal-and-hide sequence: every face-down card is flipped up, it waits t seconds,
	/// every face-up card is flipped down, it waits another 0.4 s, and then the next stage is
	/// chosen from animationtype.
	/// </summary>
	public IEnumerator Closing(float t)
	{

		for(int i=0;i<_Modle.allBanData.Count;i++)
		{
			if(_Modle.allBanData[i].isback)
			{
				FlipBrand(_Modle.allBanData[i]);
			}
		}
		 yield return new WaitForSeconds(t);
		for(int i=0;i<_Modle.allBanData.Count;i++)
		{
			if(!_Modle.allBanData[i].isback)
			{
				FlipBrand(_Modle.allBanData[i]);
			}
		}
		yield return new WaitForSeconds(0.4f);
		RunumAndClosLic ();
		
	}
	/// <summary>
	/// 判断进行那个环节
	/// </summary>
	private void RunumAndClosLic()
	{
		if (animationtype == AnimationType._being) {
			ClosAndLicensing ();

		} else if (animationtype == AnimationType._gotreward) {
			GetAward ();
		}
	}

	/// <summary>
	///开始阶段 
	/// </summary>
	private void ClosAndLicensing()
	{ 
		// All cards slide over 0.9 s to the position stored in config entry "0". Dealing then
		// starts one second later.
		for(int i=0;i<_Modle.allBanData.Count;i++)
		{
			GoldFlipVersion3Config pos = Config.get < GoldFlipVersion3Config>("0");
			TweenPosition(_Modle.allBanData [i].thisObg, new Vector3(pos.version3[0],pos.version3[1],pos.version3[2]), UITweener.Method.EaseInOut, 0.9f);
		}
		StopCoroutine ("Closing");
		DelayRun (1f, () => {StartCoroutine ("Licensing", 0.3f);});

	}
	/// <summary>
	/// Deals cards one by one to the position in config entry i, with t seconds between cards. For
	/// example, 8 cards at t = 0.3 take 2.4 s.
	/// </summary>
	public IEnumerator  Licensing(float t)
	{
		for (int i = 0; i < _Modle.allBanData.Count; i++)
		
		{
			GoldFlipVersion3Config pos = Config.get < GoldFlipVersion3Config>(i.ToString());
			// Resets pos_index to the dealt slot. FlipBrand sends this value to the server when
			// the card is tapped.
			_Modle.allBanData[i].pos_index=i;
			UISprite uispdepth =	_Modle.allBanData[i].backbg.GetComponent<UISprite>();
			int _depth = uispdepth.depth;
			uispdepth.depth = _depth+1;
			TweenPosition (_Modle.allBanData [i].thisObg, new Vector3 (pos.version3 [0], pos.version3 [1], pos.version3 [2]), UITweener.Method.EaseInOut, 0.7f);
			uispdepth.depth = _depth;
			yield return new  WaitForSeconds (t);
		}
		StopCoroutine ("Licensing");
		// Dealing is done, so taps can now count toward the award check.
		isJudgeGetAward = true;
		UI_chat.text = null;
		UI_chat.text = Config.get<GoldFlipHealpTips>("1").getdes();
		isEnableBand(false,false);
	}
	/// <summary>
	/// Removes any old position tween and adds a fresh one. The component is disabled while it is
	/// set up and then enabled, so it plays from the object's current local position to toPos.
	/// </summary>
	private void TweenPosition(GameObject obj, Vector3 toPos, UITweener.Method type, float t)	{
		TweenPosition twp = obj.GetComponent<TweenPosition>();
		if(twp!=null)UnityEngine.Object.Destroy(twp);
		
		twp =  obj .AddComponent<TweenPosition>();
		twp.enabled = false;
		twp.method = type;
		twp.duration = t;
		twp.from = obj.transform.localPosition;
		twp.to = toPos;
		twp.enabled = true;
	}
	/// <summary>
	/// 获得奖励提
	/// </summary>
	private void GetAward()
	{
		CommonGetAwardView _aw = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["CommonGetAwardView"], transform);
		_aw.ChangeEffect ("Gongxihuode/FloptEdn");
		// The popup shows the model's gold award. When it is dismissed, UpdateFlipBrand restores
		// the board.
		_aw.ShowGold (_Modle.Awake, () => UpdateFlipBrand());
		StopCoroutine ("Closing");

	}


	/// <summary>
	/// Opens the points-reward list. Its close callback refreshes the red dot on the points button.
	/// </summary>
	private void IntegralView(GameObject go){
		CommonPointReward _cpr = GetWidgets<CommonPointReward>(ViewInfo.TransfDic["CommonPointReward"], transform);
		_cpr.Init (Lang.get ("Arena_Points"), Lang.get ("LimitorceSummon_Tips3", _Modle.integral),
		           Lang.get ("Gold_Flip_Score_Tipd_Des", _Modle.add_integral), false, ()=>{
			UI_point.gameObject.SetActive(_Modle.IntegralRed());
		});
		_cpr.InitData (_Modle.GetCommonData (), false);
	}

	/// <summary>
	/// Handles the OnClickMsg event. ars[0] is the reward row the player tapped. After the server
	/// confirms, GetReward is dispatched with the same row for CommonPointReward to show, and the
	/// model entry with the row's _index is marked as claimed.
	/// </summary>
	private void OnClickGetInteralReward(params object[]  ars)
	{
		if(ars!=null)
		{
			CommonPointRewardData masg =(CommonPointRewardData) ars[0];
			GameNetBase.getNet<GoldFlipNet>().GetIntegralReward (masg._ranking_num, ()=>{
				GlobalEvent.dispatch(eEventName.GetReward,masg);
				_Modle.IntegralRewardDic [masg._index].isGet = true;
			});
		}
	}

	/// <summary>
	/// Shows the purchase dialog with the cost icon, the "x"-prefixed price and the number of
	/// purchases left.
	/// </summary>
	private void BuyProp(GameObject go)
	{
		CommonBuyShowMessageView _awView = GetWidgets<CommonBuyShowMessageView>(ViewInfo.TransfDic["CommonBuyShowMessageView"], transform);
		_awView.InstView(Lang.get("Gold_Flip_Cost_Counent"),
		                 UI_costsprite,
		                 "x" + _Modle._castProp.castProp.ToString(),
		                 Lang.get("Gold_Flip_RemainingTime", _Modle._castProp.canBuynum), () => {
			// The purchase limit is checked again when Buy is pressed. At zero, only a tip appears
			// and no request is sent.
			if (_Modle._castProp.canBuynum > 0) {
				GameNetBase.getNet<GoldFlipNet>().BuyProp(_Modle.ActData.id,  ()=>{
					_Modle._castProp.Remainingnum ++;
					_Modle._castProp.canBuynum--;
					// The price is charged as a single award row built from the cost type, 0 and
					// the price amount.
					ItemUtils.ConsumeAwards(new int[][]{new int[]{_Modle._castProp.casttype, 0, _Modle._castProp.castProp}});
					// The bag gains one token, matching the rise in Remainingnum.
					BagModel.inst.AddItem(_Modle._castProp.id, 1);
					InitView();
				} );
			} else
				GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("Gold_Flip_active_money_box_times_out"));
		});
	}
	protected void OnClose(GameObject go)
	{
		/// <summary>
		/// 换奖励之前还没翻起的牌翻起来，不进行协程
		/// </summary>
		_Modle.mClose ();
		// If a round was paid for but no card has been answered by the server yet, every card is
		// stored as face-down.
		if(_Modle.isback)
		{
			for(int i=0;i<_Modle.allBanData.Count;i++)
			{
				_Modle.allBanData[i].isback=true;
			}
		}
		// Each coroutine is stopped by the same name it was started with.
		StopCoroutine ("MTime");
		StopCoroutine ("Licensing");
		StopCoroutine ("Closing");
		CloseAndDispatchFullView();
		GlobalEvent.remove(eEventName.OnClickMsg ,OnClickGetInteralReward);
	}

	private void HealpRule(GameObject go)
	{
		CommonRuleWidget _Rule = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["CommonRuleWidget"], transform);
		_Rule.SetData (Config.getConfig<GoldFlipRule>());

	}

	/// <summary>
	/// Gates the award check in FlipBrand. BeginGo clears it, and Licensing or the last InitBrand
	/// set it.
	/// </summary>
	private bool isJudgeGetAward=false;
	/// <summary>
	/// The first flag shows or hides the start, buy and points buttons. The second flag shows or
	/// hides the mask sprite.
	/// </summary>
	private void isEnableBand(bool isenable,bool isconlick =true)
	{
		UI_enmask.gameObject.SetActive(isconlick);
		UI_beginbtn.gameObject.SetActive(isenable);
		UI_buybut.gameObject.SetActive(isenable);
		UI_rewardpoints.gameObject.SetActive(isenable);
	}
	/// <summary>
	/// Chooses what RunumAndClosLic does after Closing: _being leads to gathering and dealing, and
	/// _gotreward leads to the award popup.
	/// </summary>
	private AnimationType animationtype=AnimationType._being;
}
/// <summary>
/// Purchase confirmation popup. Only the Buy button runs the stored callback, and all three buttons
/// close the popup.
/// </summary>
public class CommonBuyShowMessageView : BaseViewWidgets{

	#region 组建绑定
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public FUILabel UI_TipsContent;
	[ViewComponentBindAttribute(ParentPath = "Content/TipsContent")]
	public UISprite UI_icon;
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public UISprite UI_TipsCostType;
	[ViewComponentBindAttribute(ParentPath = "Content/TipsCostType")]
	public UILabel UI_num;
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public FUIButton UI_Close;
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public FUIButton UI_Back;
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public FUIButton UI_Buy;
	[ViewComponentBindAttribute(ParentPath = "Content")]
	public FUILabel UI_RemainingTims;
	[ViewComponentBindAttribute(ParentPath = "Content/RightBottomTips")]
	public FUILabel UI_Right_num;
	#endregion

	private CallBack call;
	/// <summary>
	/// Fills the labels and copies the given sprite's atlas and name into the icon. The callback is
	/// kept until Buy is pressed.
	/// </summary>
	public void InstView (string _TipsContentLabel,UISprite _TipsIcon,string _TipsCostnum,string _RemainingTims,  CallBack _call) {
		UI_TipsContent.text = _TipsContentLabel;
		// The icon shown on screen takes the given sprite's atlas and sprite name.
		UI_icon.atlas = _TipsIcon.atlas;
		UI_icon.spriteName = _TipsIcon.spriteName;
		UI_Right_num.text = _TipsCostnum.ToString();
		UI_RemainingTims.text = _RemainingTims;
		call = _call;
	}
	protected override void Start()
	{
		UI_Close.OnClickCallback = mOnClose;
		UI_Back.OnClickCallback = mOnClose;
		UI_Buy.OnClickCallback = Buy;
	}
	private void mOnClose(GameObject go)
	{
		Close();
	}

	/// <summary>
	/// The stored callback runs before the popup closes. With no callback, Buy just closes it.
	/// </summary>
	private void Buy(GameObject go)
	{

		if (call != null) {
			call();
			mOnClose(go);
		} else {
			mOnClose(go);
		}
	}
}

/// <summary>
/// Scrolling list of point-reward rows. Rows are built and reused through the scroll view's Init
/// and UpdateItem events, and claims arrive through the global GetReward event.
/// </summary>
public class CommonPointReward : BaseViewWidgets {
	#region 组件自动生成的成员变量
	private FUILabel mTitle;
	private FUILabel mSituationing;
	private FUILabel mPrompt;
	private FUIButton mClose;
	private FUIButton mGetAllReward;
	private FUIScrollView mFSV;
	private Transform mComItemPrefab;
	#endregion

	protected override void Awake()
	{
		base.Awake();
		Transform RootView = find<Transform>("Content");
		mTitle = find<FUILabel>(RootView,"title");
		mSituationing = find<FUILabel>(RootView,"situationing");
		mPrompt = find<FUILabel>(RootView, "prompt");
		mFSV = find<FUIScrollView>(RootView, "mfsv");
		mClose = find<FUIButton>(RootView,"close");
		mGetAllReward = find<FUIButton>(RootView,"getAllAward");
		mComItemPrefab = find<Transform>(RootView, "Item");
		itemList = new List<ComIntegralItem>();

		// Default layout is 6 per line, with a node height of 137. InitData can override these
		// values.
		mFSV.lineCount = 6;
		mFSV.nodeHeight = 137;
		mFSV.nodeWidth = 0;
		mFSV.AddEvent (eFUIScrollViewEvent.Init, DynamicInitItem);
		mFSV.AddEvent (eFUIScrollViewEvent.UpdateItem, DynamicUpdateItem);
	}

	public void Init(string _TileName, string _mScoreDes, string _desTips, bool _isSort, CallBack getBack = null){
		mSituationing.setText (_mScoreDes);
		mTitle.text = _TileName;
		mPrompt.text = _desTips;
		CloseCallBack = getBack;
	}


	private List<CommonPointRewardData> commonData;
	private List<ComIntegralItem> itemList;
	private Transform mParent;
	private OnclickType mOnClickType;
	private CallBack CloseCallBack;
	/// <summary>
	/// Has to run before Start, because Start calls RefreshList, which reads commonData. The list
	/// is kept by reference, not copied.
	/// </summary>
	public void InitData(List<CommonPointRewardData> _commonData, bool _isSort = false, 
		                 bool _isGetAll = false, int[] FSVproperty = null, 
		                 OnclickType _OnClickType = OnclickType.OneOnClick){
		commonData = _commonData;
		isSort = _isSort;
		mGetAllReward.gameObject.SetActive (_isGetAll);
		mOnClickType = _OnClickType;
		// When given, FSVproperty must hold at least three values: line count, node height and
		// node width.
		if (FSVproperty != null) {
			mFSV.lineCount = FSVproperty [0];
			mFSV.nodeHeight = FSVproperty [1];
			mFSV.nodeWidth = FSVproperty [2];
		}
	}
	protected override void Start()
	{
		base.Start();
		mClose.OnClickCallback = OnClickClose;
		mGetAllReward.OnClickCallback = OnGetAllAwards;
		mParent = RootView.find<Transform>("Content");
		GlobalEvent.add (eEventName.GetReward, GetReward);
		RefreshList ();
	}

	/// <summary>
	/// When sorting is on, claimed rows at the head of the list rotate to the end. For example,
	/// with [A claimed, B open, C claimed] A moves and the result is [B, C, A]. Once an open row
	/// reaches the head, nothing else moves.
	/// </summary>
	void RefreshList(){
		if (isSort) {
			for (int i = 0; i < commonData.Count; i++) {
				if (commonData [0]._isGet) {
					CommonPointRewardData TearPoint = commonData [0];
					commonData.Add (commonData [0]);
					commonData.RemoveAt (0);
					if (TearPoint._index >= commonData.Count - 1)
						break;
				}
			}
		}
		
		// itemList is cleared so the rebuilt nodes append their items afresh.
		itemList.Clear();
		mFSV.reLoad(commonData.Count);
    }
    /// <summary>
    /// Builds a new row for the node index in args[0] and resets the scroll position after each
    /// build. Indexes past the data are ignored.
    /// </summary>
    private void DynamicInitItem(params object[] args)
	{
		if(args == null)
			return;

        int index = (int)args[0];
        if(index >= commonData.Count )
            return;

        GameObject itemObject = NGUITools.AddChild(mFSV.gameObject, mComItemPrefab.gameObject);
        itemObject.SetActive(true);


		SetData(itemObject, index);
        mFSV.nodeList[index] = itemObject;
		mFSV.GetComponent<UIScrollView> ().ResetPosition ();
    }
   

    /// <summary>
    /// Rebinds an existing row object, passed in args[1], to a new data index when the scroll view
    /// recycles it.
    /// </summary>
    private void DynamicUpdateItem(params object[] args)
	{
		if(args == null)
			return;
        int index = (int)args[0];
        if(index >= commonData.Count || index < 0)
            return;
        GameObject itemObject = (GameObject)args[1];
        SetData(itemObject, index);

    }

    /// <summary>
    /// 設置資料
    /// </summary>
    private void SetData(GameObject go, int _index)
	{
		// Adds a ComIntegralItem if the object has none, binds the data, and appends the item to
		// itemList. GetReward later looks items up there by the row's _index.
		if (go != null){
			ComIntegralItem item = go.GetComponent<ComIntegralItem>();
			if (item == null) {
				go.AddComponent<ComIntegralItem> ().SetItemData (commonData [_index]);
			} else {
				go.GetComponent<ComIntegralItem> ().SetItemData (commonData [_index]);
			}
			itemList.Add (go.GetComponent<ComIntegralItem> ());
		}
    }

	/// <summary>
	/// In OneOnClick mode, ars[0] is the claimed row. In AllOnClick mode, it is the full award
	/// array. The matching callback updates row state after the award popup.
	/// </summary>
	void GetReward(params object[] ars){
		if (ars [0] != null) {
			int[][] allawards = null;
			CallBack call = null;
			if (mOnClickType == OnclickType.OneOnClick) {
				CommonPointRewardData item = (CommonPointRewardData)ars [0];
				allawards = item._award;
				call = () => {
					item._isGet = true;
					item.isCanGet = false;
					if (isSort == true) {
						RefreshList ();
					}
					itemList [item._index].UpdateStatus ();
				};
			} else if (mOnClickType == OnclickType.AllOnClick) {
				// Marks every row that is claimable and not yet claimed, and refreshes each of
				// those rows.
				allawards = (int[][])ars [0];
				call = () => {
					for (int i = 0; i < commonData.Count; i++) {
						if (commonData [i].isCanGet == true && commonData [i]._isGet == false) {
							commonData [i]._isGet = true;
							commonData [i].isCanGet = false;
							itemList [commonData [i]._index].UpdateStatus ();
						}
					}
				};
			}
			if (allawards != null) {
				CommonGetAwardView _award = GetWidgets<CommonGetAwardView> (ViewInfo.TransfDic ["CommonGetAwardView"], transform);
				_award.ShowAwards (allawards, call);
			}
		}
	}
	void OnGetAllAwards(GameObject go){
		GlobalEvent.dispatch (eEventName.OnClickGetAllReward);
	}

    private void OnClickClose(GameObject go)
	{
        Close();
		// Clearing commonData also empties the caller's list object, because InitData stored that
		// same reference.
		commonData.Clear ();
		itemList.Clear ();
		GlobalEvent.remove (eEventName.GetReward, GetReward);
		if (CloseCallBack != null)
			CloseCallBack ();
    }
    private bool isSort = false;
}

/// <summary>
/// One reward row. _isGet means the row is already claimed, isCanGet means it can be claimed now,
/// and _award holds the reward rows handed to the award popup.
/// </summary>
public class CommonPointRewardData
{
	public int _index;
	public int _ranking_num;
	public string _ranking_mask_bg;
	public string _role_heard;
	public string _role_name;
	public string[] _status_sprite;
	public string[] _status_label;
	public int[][] _award;
	public bool _isGet = false;
	public bool isCanGet = false;
}
