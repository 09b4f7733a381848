/*
 * Drives a wishing well screen. It caches the activity data, the current cost tier and the
 * remaining seconds from WishingWellModel, and shows a countdown, the costs and a scrolling feed
 * of player messages. Update runs two timers: a one-second tick for the countdown and a two-second
 * tick that fills the message grid up to four rows, then scrolls it. A click checks the remaining
 * time, tries and diamonds, then asks for confirmation. On a confirmed, successful request it
 * spends the diamonds locally, moves to the next tier and refreshes the labels. WishingWellTips
 * events spawn a floating number that rises and is then destroyed.
 */
using UnityEngine;
using System.Collections;

public class WishingWellView : BaseView
{
	private Transform mMask;
	private Transform mTransform;
	private GameObject mMsgPrefab;
	private Transform mEffect;
	private UIGrid     mGrid;
	private FUIButton mClickBtn;
	private FUIButton mExitBtn;
	private FUILabel  mTime;
	private FUILabel  mVipNum;
	private FUILabel  mSurplusNum;
	private FUILabel  mMinDiamond;
	private FUILabel  mMaxDiamond;
	private FUILabel  mNeedDiamond;
	private FUILabel  mHaveDiamond;
	private UISprite  mBtnSpr;

	/// <summary>
	/// Seconds left until the next countdown tick; 0 stops the countdown.
	/// </summary>
	private float mTimeS = 1f;
	/// <summary>
	/// Seconds left until the next message feed step; always re-armed to 2.
	/// </summary>
	private float mTimeT = 2f;
	/// <summary>
	/// Remaining activity seconds, decremented once per tick by UpdateTime.
	/// </summary>
	private float mSecond = 0f;
	/// <summary>
	/// Becomes true once the grid holds four rows; until then Update repositions the grid every
	/// frame.
	/// </summary>
	private bool mSet = false;
	/// <summary>
	/// Hidden template cloned for each floating tip.
	/// </summary>
	private GameObject _tipItem;

	private ActivityData mActDat;
	private WishingWellData mW2Dat;

	protected override void Awake ()
	{
		base.Awake ();
		this.mTransform = this.transform;
		this.mMask      = this.mTransform.Find("Mask");

		_tipItem = this.mTransform.Find("BackGround/obj").gameObject;
      
		this.mGrid      = Utils.FindObj<UIGrid>(this.mTransform, "BackGround/Chat/ScrollView/Grid");
		this.mMsgPrefab = this.mTransform.Find("BackGround/Chat/ScrollView/MsgPrefab").gameObject;
		
		this.mClickBtn  = Utils.FindObj<FUIButton>(this.mTransform, "BackGround/Fire/ClickBtn");
		this.mExitBtn   = Utils.FindObj<FUIButton>(this.mTransform, "BackGround/ExitBtn");

		this.mTime         = Utils.FindObj<FUILabel>(this.mTransform, "BackGround/TimeLab");
        this.mSurplusNum   = Utils.FindObj<FUILabel>(this.mTransform, "BackGround/NumLabel");
		this.mVipNum       = Utils.FindObj<FUILabel>(this.mSurplusNum.transform, "VipLabel");
		this.mMinDiamond   = Utils.FindObj<FUILabel>(this.mTransform, "BackGround/Desc/MinDiaLabel");
		this.mMaxDiamond   = Utils.FindObj<FUILabel>(this.mTransform, "BackGround/Desc/MaxDiaLabel");
		this.mNeedDiamond  = Utils.FindObj<FUILabel>(this.mTransform, "BackGround/NeedDiaLab/NeedNumLab");
		this.mHaveDiamond  = Utils.FindObj<FUILabel>(this.mTransform, "BackGround/HaveDiaLab/HaveNumLab");
		this.mEffect       = Utils.FindObj<Transform>(this.mTransform, "BackGround/EffectRoot");
		// Once the effect loads, ShaderQueue ties its draw order to the BackGround widget with
		// offset 1. The effect then stays hidden until a wish succeeds.
		Loader.getUIEffect ("Zuanshi/Zuanshi", this.mEffect, new CallBack<DynamicGameObject>((DynamicGameObject go) => {
			ShaderQueue mShaderQueue  = go.gameObject.AddComponent<ShaderQueue>();
			mShaderQueue.Target       = this.mTransform.Find("BackGround").GetComponent<UIWidget>();
			mShaderQueue.Offset       = 1;
			mShaderQueue.IsAll        = true;
			this.mEffect.gameObject.SetActive(false);
		})).name = "effect";

		this.mBtnSpr = this.mClickBtn.GetComponent<UISprite>();
	
		// Data is requested here, before Start's InitView reads it from the model.
		WishingWellModel.Instance.Get();
		CloseCallBack = new CallBack<GameObject>(ExitThisUiEvent);
	}

	protected override void Start ()
	{
		base.Start ();
		GlobalEvent.add (eEventName.WishingWellTips, new GameEventHandler (ShowTips));
		this.mClickBtn.OnClickCallback = new CallBack<GameObject>(OnClickEvent);
		this.mExitBtn.OnClickCallback  = new CallBack<GameObject>(ExitThisUiEvent);
		this.InitView ();
	}

	private void ShowTips(object[] args){
		// args[0] must be a boxed int, or the cast throws.
		int rmb = (int)args [0];
	
		DelayRun (0.2f, new CallBack (() => {
			// Unity's overloaded == makes this true once the view is destroyed during the delay.
			if (this == null)
				return;
			GameObject itemClone = NGUITools.AddChild (this.gameObject, _tipItem);
			if (itemClone != null) {
				itemClone.SetActive (true);
				(itemClone.transform.Find ("num").GetComponent<FUILabel> ()).text = rmb.ToString ();
				
				// The clone rises 30 units over 0.5 s and is destroyed 0.3 s after the tween
				// finishes.
				TweenPosition tweener = itemClone.AddComponent<TweenPosition> ();
				tweener.from = new Vector3 (0, 0, 0);
				tweener.to = new Vector3 (0, 30, 0);
				tweener.duration = 0.5f;
				tweener.PlayForward ();
				tweener.onFinished.Add (new EventDelegate (delegate() {
					
					DelayRun (0.3f, new CallBack (() => {
						Destroy (itemClone);
					}));
				}));
				
			}
		}));

	}

	protected override void Update(){
		if (this.mTimeS > 0f) {
			this.mTimeS -= Time.deltaTime;
			// UpdateTime re-arms mTimeS to 1 while seconds remain, so the label changes once per
			// second until mSecond hits 0.
			if (this.mTimeS <= 0f) {
				this.UpdateTime();
			}
		}
		if (this.mTimeT > 0f) {
			this.mTimeT -= Time.deltaTime;
			if (this.mTimeT <= 0f) {
				this.mTimeT = 2f;
				this.UpdatePlayerMsg();
			}
		}
		
		if (!this.mSet) {
			this.mGrid.Reposition();
		}
	}

	private void InitView (bool init = true){
		this.GetData();
		// UpdateTime decrements before it displays, so one second is added first. For example,
		// 3600 from the model becomes 3601 and shows as 1 hour.
		if (this.mSecond > 0)
			this.mSecond += 1f;
		this.UpdateTime();
		this.UpdateLabelMsg();
		// A daily refresh passes false and keeps the existing feed rows.
		if (init) {
			Utils.clearChild(this.mGrid.transform);
			this.UpdatePlayerMsg ();
		}

		int vipLevel = WishingWellModel.Instance.GetNextVipLevel();
	
		if (vipLevel > 0) {
			this.mVipNum.gameObject.SetActive (true);
			this.mVipNum.text = string.Format("VIP{0}" , vipLevel);
			// The VIP label sits 6 units to the right of the tries label's current width.
			this.mVipNum.transform.localPosition = new Vector3 (6 + this.mSurplusNum.localSize.x, this.mVipNum.transform.localPosition.y ,this.mVipNum.transform.localPosition.z);
		}
		else{
			this.mVipNum.gameObject.SetActive (false);
		}
	}

	private void GetData(){
		this.mActDat = WishingWellModel.Instance.GetActivityData ();
		this.mW2Dat  = WishingWellModel.Instance.GetW2Data ();
		this.mSecond = WishingWellModel.Instance.GetSecond();
	}

	private void UpdateLabelMsg(){
		long RMB = UserInfoModel.inst.RMB;
		// The button is greyed when diamonds fall short, no tries are left or time is up; for
		// example, need 100 with 80 diamonds gives grey.
		SetGrey (!(RMB >= this.mW2Dat.need && WishingWellModel.Instance.haveBuyNum > 0) || (this.mSecond == 0));
        this.mHaveDiamond.text = RMB.ToString();
		this.mNeedDiamond.text = this.mW2Dat.need.ToString();
		this.mMinDiamond.text  = Lang.get("ScriptLang_550" , this.mW2Dat.min);
		this.mMaxDiamond.text  = this.mW2Dat.max.ToString();
		this.mSurplusNum.text  = Lang.get("ScriptLang_551", WishingWellModel.Instance.haveBuyNum.ToString());
		
		// Re-centers the cost labels after their texts change width.
		this.ByAlignCenter (this.mMaxDiamond.transform.parent);
	}

	private void UpdateTime(){
		if (this.mSecond > 0) {
			this.mSecond--;
			this.mTimeS = 1f;
		} else {
			this.mTimeS = 0f;
			this.SetGrey(true);
		}

		int baseTime     = (int)this.mSecond;
		// Splits seconds into parts; for example, 90061 gives 1 day and a remainder of 3661, shown
		// as 1 h 1 m 1 s.
		int day          = baseTime / (24 * 3600);
		int remerberTime = baseTime % (24 * 3600);
		int hour         = remerberTime / 3600;
		int minute       =  remerberTime / 60 % 60;
		int seond        = remerberTime % 60;
		this.mTime.text   = Lang.get("ScriptLang_552", day.ToString(),hour.ToString(),minute.ToString(),seond.ToString());
	}

	private void SetGrey(bool isGrey = true){
		if (isGrey) {
			// The state is only applied when the sprite colour differs from the target colour.
			if( this.mBtnSpr.color != Color.black){
				this.mClickBtn.disabledColor = Color.black;
				this.mClickBtn.SetBttonDisableState(UIButtonColor.State.Disabled);
			}
		}
		else{
			if( this.mBtnSpr.color != Color.white)
				this.mClickBtn.SetBttonDisableState(UIButtonColor.State.Normal);
		}
	}

	/// <summary>
	///rely have UIWidget
	/// </summary>
	private void SetAlignCenter(Transform parent){
		int i = parent.childCount;
		float width = 0f;
		for (int j = 0; j < i; j++) {
			UIWidget c = parent.GetChild(j).GetComponent<UIWidget>();
			if (c != null)
				width += c.width;
		}
	}

	private void UpdatePlayerMsg(){
		Transform parent = this.mGrid.transform;
		int i = parent.childCount;
		// While under four rows, rows are added up to the smaller of four and MsgCount. For
		// example, 1 row with 10 messages adds 3.
		if (i < 4) {
			int j = WishingWellModel.Instance.MsgCount() - i;
			if (j > 0) {
				for(int k = 0; k < j; k++){
					if(i + k + 1 > 4){
						break;
					}

					GameObject mar = NGUITools.AddChild(this.mGrid.gameObject, this.mMsgPrefab);
					PlayerMsgInit(mar.transform);
					mar.SetActive(true);
				}
			}
		} else {
			// At four rows growth stops, per-frame repositioning ends and each tick scrolls
			// instead.
			if (!mSet)
				mSet = true;
			TweenMove ();
		}

	}

	private IEnumerator RepositionNow(){
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		this.mGrid.Reposition ();
	}

	/// <summary>
	/// Every row needs a TweenPosition from the prefab. Each row slides up one cellHeight, and
	/// WaitTime runs 0.1 s after the last row's tween duration.
	/// </summary>
	private void TweenMove(){
		Transform transform  = this.mGrid.transform;
		int children         = transform.childCount;
		Transform child      = null;
		Vector3 position     = Vector3.zero;
		TweenPosition tween  = null;
		for (int i = 0; i < children; i++) {
			child    = transform.GetChild(i);
			position = child.localPosition;
			tween    = child.GetComponent<TweenPosition>();
			tween.from      = position;
			position.y      += this.mGrid.cellHeight;
			tween.to        = position;
			tween.enabled   = true;
		}

		SetTimeout.add (tween.duration + 0.1f, new CallBack (WaitTime), true, true);
	}

	private void WaitTime(){
		Transform child = this.mGrid.transform.GetChild (0);
		Vector3 childPos = child.localPosition;
		// The top row wraps to the fourth slot; with cellHeight 40 that is y −120, below the rows
		// now at 0, −40 and −80.
		childPos.y = 3 * -this.mGrid.cellHeight;
		child.localPosition = childPos;
		
		PlayerMsgInit (child);
		// Moving it last makes child 0 the top row again for the next cycle.
		child.SetAsLastSibling ();
	}

	private void PlayerMsgInit(Transform t){
		// GetCurrent must return at least two strings: the message text and the number.
		string[] msg = WishingWellModel.Instance.GetCurrent ();
		t.GetComponent<FUILabel>().text = msg [0];
		t.Find ("NumLab").GetComponent<FUILabel> ().text = msg [1];
	}
	
	/// <summary>
	/// Checks run in order: no tier data, time over, no tries left, not enough diamonds, then the
	/// confirm dialog.
	/// </summary>
	private void OnClickEvent(GameObject go){
		if (this.mW2Dat == null)
			return;
		if (this.mSecond <= 0) {
			GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get("ScriptLang_553") , Vector3.zero);
			return;
		}
		if (WishingWellModel.Instance.haveBuyNum <= 0) {
			GlobalEvent.dispatch (eEventName.MessageBoxShow, new MessageBoxInfo(){
				btns = Lang.get("sure"),
				content = Lang.get("Activity_WishingTimeRunOut"),
				PositionForTips = new float[]{0,48.8f,0}
			});
			return;
		}

		if (this.mW2Dat.need > UserInfoModel.inst.RMB) {
			GlobalEvent.dispatch (eEventName.MessageBoxShow, new MessageBoxInfo () {
				btns = Lang.get("ScriptLang_554"),
				content = Lang.get("ScriptLang_555"),
				title = Lang.get("ScriptLang_556"),
				callback = ((int type, object[] msg) => {
					// Button 0 opens recharge only if that function is open; otherwise it shows a
					// tip.
					if(type == 0 ){
						if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge,null,null)){
							GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("openCharge"),Vector3.zero);
						}else{
							ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
						}
					}
				})
			});
		} else {
			// The effect is hidden first so that it can show again after a successful wish.
			this.mEffect.gameObject.SetActive(false);
			GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
			                     {
					btns = Lang.get("ScriptLang_557"),
					conditionNum = string.Format(" x{0}", this.mW2Dat.need),
					title = Lang.get("ScriptLang_558"),
					tip = Lang.get("ScriptLang_559"),
					conditionIconType = Def.GoodsResType.rmb ,
					callback = ((int type, object[] msg) => {
						if(type == 1){
							// Runs only after the server replies. It deducts the cost locally,
							// advances to the next tier, plays the effect and refreshes the
							// labels.
							CallBack call = (() => {
								Log.l( "许愿池消耗钻石 " + this.mW2Dat.need);
								UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, this.mW2Dat.need);
								this.mW2Dat = WishingWellModel.Instance.GetNextW2Data();
								this.mEffect.gameObject.SetActive(true);
								this.UpdateLabelMsg();
							});
							// The request uses the tier index from before call replaces mW2Dat.
							GameNetBase.getNet<ActivityNet>().SendW2Msg(call, this.mActDat.id, this.mW2Dat.index);
						}
					})
				});
		}
	}

	protected override void OnDestroy(){
		base.OnDestroy ();
		// Drops the tip listener and any pending WaitTime scroll step.
		GlobalEvent.remove (eEventName.WishingWellTips);
		SetTimeout.remove (new CallBack (WaitTime));
	}

   	/// <summary>
   	/// Lays the children out in a row centered on the parent's origin, and every child needs a
   	/// UIWidget. Each x is minus half the total width, plus the earlier children's widths, plus
   	/// half its own width. For example, widths 40 and 60 give x −30 and 20.
   	/// </summary>
   	private void ByAlignCenter(Transform parentTran, bool mandatoryCenterDisplay = false)
    {
        int _childCount = 0;
        float _totalWidth = 0;
        UIWidget[] _arr = new UIWidget[parentTran.childCount];
        for (int i = 0; i < parentTran.childCount; i++)
        {
            _arr[i] = parentTran.GetChild(i).GetComponent<UIWidget>();
        }
        if (mandatoryCenterDisplay)
        {
            if (parentTran.localPosition.x != 0)
            {
                Vector3 _vc3 = parentTran.localPosition;
                _vc3.x = 0;
                parentTran.localPosition = _vc3;
            }
        }
        while (_childCount < _arr.Length)
        {
            _totalWidth += _arr[_childCount].width;         	
            _childCount++;
        }
        
        for (int i = 0; i < _arr.Length; i++)
        {
        	Vector3 _vc3 = _arr[i].transform.localPosition;
            _vc3.x = -_totalWidth / 2 + GetBeforeWidth(_arr, i);
            _arr[i].transform.localPosition = _vc3;
        }
    }
    
    /// <summary>
    /// Returns the sum of the widths before index plus half the width at index; for example, widths
    /// 40 and 60 at index 1 give 70.
    /// </summary>
    private float GetBeforeWidth(UIWidget[] arr, int index)
    {
        float _colculateTotalWidth = 0;

        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                _colculateTotalWidth += arr[i].width / 2;
                break;
            }
            else if (i < index)
            {
                _colculateTotalWidth += arr[i].width;
            }
            else
            {
                return _colculateTotalWidth;
            }
        }
        return _colculateTotalWidth;
    }
	
	/// <summary>
	/// Re-reads the model and redraws the labels without clearing the feed rows.
	/// </summary>
	public void UpdateDataInNextDay (){
		Log.l ("5点刷新许愿池");
		this.InitView (false);
	}

	/// <summary>
	/// Shared by the exit button and CloseCallBack, so both close the view the same way.
	/// </summary>
	private void ExitThisUiEvent(GameObject go){
		GlobalEvent.dispatch(eEventName.WishingWellColse);
	}

}
