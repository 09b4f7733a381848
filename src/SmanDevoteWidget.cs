/*
 * Quantity picker for spending one stacked item. The amount owned (mCount) sets the range, and
 * mUseCount is the chosen amount, shown as "used/owned" and kept between 1 and mCount whenever any
 * are owned. The slider and the min, max, add and cut buttons all drive mUseCount. The buttons
 * move the slider themselves and set mNotUseChnageEvent so the slider's next change callback does
 * not overwrite the count. One of the two InitView overloads must run first: the callback overload
 * hands the amount to its caller, and the parameterless one sends it to a server call for the
 * snowball item.
 */
using UnityEngine;

public class SmanDevoteWidget : BaseViewWidgets 
{
	private UISlider mSlider;
	private FUILabel mCountLab;
	private Transform mItemPre;
	private Transform mItemRoot;
	private FUIButton mOkBtn;

	protected override void Awake ()
	{
		base.Awake ();
		Transform root = transform;

		mSlider = find<UISlider> (root, "Slider");
		mCountLab = find<FUILabel> (root, "countLab");
		mItemRoot = root.Find ("itemRoot");

		find<FUIButton>(root,"maxBtn").OnClickCallback = OnClickMax;
		find<FUIButton>(root,"minBtn").OnClickCallback = OnClickMin;
		find<FUIButton>(root,"cutBtn").OnClickCallback = OnClickCut;
		find<FUIButton>(root,"addBtn").OnClickCallback = OnClickAdd;
		find<FUIButton>(root,"exitBtn").OnClickCallback = OnClickClose;
		mOkBtn = find<FUIButton> (root, "okBtn");
	}

	protected override void Start ()
	{
		base.Start ();
		EventDelegate.Add (mSlider.onChange, OnValueChange);
	}

	int mCount = 0;
	int mUseCount = 0;
	bool mNotUseChnageEvent = false;

	/// <summary>
	/// Variant for an anniversary vote item. When call is set, the OK button reports mUseCount only
	/// if it is above zero, then closes.
	/// </summary>
	public void InitView(string ItemId, CallBack<int> call)
	{
		mItemPre = BaseView.getView<AnniversaryMoodsKingView> ().ViewInfo.TransfDic["Item"];
		InitData (ItemId);
		InitItem (ItemId);
		SetCount ();
		// The slider starts at one item, which is a value of 1/mCount; with 4 owned that is 0.25.
		SetSliderValue (1);
		OpenSliderActive ();

		mOkBtn.OnClickCallback = (go) => { 
			if (call != null) {
				if (mUseCount > 0)
					call.Invoke (mUseCount);
				Close (); 
			}
		};

		find<FUILabel> (transform,"title").text = Lang.get ("anniversary_choose_vote_num");
		find<FUILabel> (transform, "okBtn/Label").text = Lang.get ("anniversary_confrim_vote");
		find<FUIButton> (transform, "exitBtn").OnClickCallback = (go) => {  Close ();  };
	}

	public void InitView()
	{
		mItemPre = BaseView.getView<SnowmanView> ().ViewInfo.TransfDic["item"];
		InitData (SnowmanModel.inst.SnowballSid);
		InitItem (SnowmanModel.inst.SnowballSid);
		SetCount ();
		SetSliderValue (1);
		OpenSliderActive ();

		mOkBtn.OnClickCallback = OnClickOkGet;
	}

	void InitItem(string itemId)
	{
		ItemConfig cfg = GameConfig.get<ItemConfig> (itemId);
		find<FUILabel>(transform,"nameLab").text = cfg.name;
		find<FUILabel>(transform,"haveLab").text = Lang.get("snowman_dev_2", new string[]{mCount.ToString()});
		find<FUILabel>(transform,"descLab").text = cfg.desc;
		CommonItem item = GetWidgets<CommonItem> (mItemPre, mItemRoot);
		CommonItemInfo info = new CommonItemInfo ();
		info.I_ItemCfg = cfg;
		info.C_ShowNum = false;
		info.C_ShowBack = true;
		item.InitCommonItem (CommonItemType.ITEM, info);
	}

	void SetCount()
	{
		// With nothing owned, both numbers display as 0.
		if(mCount > 0)
			mCountLab.text = Lang.get ("AdamWar_Tips_1", new string[]{mUseCount.ToString(),mCount.ToString()});
		else
			mCountLab.text = Lang.get ("AdamWar_Tips_1", new string[]{"0","0"});
	}

	void SetSliderValue(float count)
	{
		if (mCount > 0)
			mSlider.value = Mathf.Clamp01 (count / mCount);
		else
			mSlider.value = 0;
	}

	void OpenSliderActive()
	{
		// With mCount at 0 the slider is disabled, and every button handler also does nothing.
		mSlider.enabled = mCount > 0;
	}

	void OnValueChange()
	{
		if (mNotUseChnageEvent) {
			mNotUseChnageEvent = false;
		} else {
			float value = mSlider.value;
			// A value below one step snaps the slider to 1/mCount and holds the count at 1. For
			// example, with mCount 4, a value of 0.1 gives mUseCount 1 and a slider value of 0.25.
			if (mCount > 0 && value < 1f/mCount) 
			{
				mUseCount = 1;
				mSlider.value = (1f/mCount);
			}
			else
			{
				// Truncation maps the fraction to a count: with mCount 4, a value of 0.6 gives 2
				// and a value of 1 gives 4.
				mUseCount = (int)(value * mCount);
				if(mCount > 0 && !(mUseCount > 0))
					mUseCount = 1;
			}
			SetCount ();
		} 
	}

	void InitData(string itemId)
	{
		// The reset comes before the lookup so that a missing bag entry leaves zero owned. When
		// nothing is owned, mUseCount is not touched here.
		mCount = 0;
		ItemData data =  BagModel.inst.GetItemBySid (itemId); 
		if (data != null)
			mCount = data.count;
		if (mCount > 0)
			mUseCount = 1;
	}

	void OnClickMin(GameObject go)
	{
		if (mCount > 0) {
			mUseCount = 1;
			// The flag is raised only when the slider value will change. If assigning an equal
			// value fires no callback, setting the flag anyway would swallow the user's next real
			// slider move.
			mNotUseChnageEvent = mSlider.value != Mathf.Clamp01 (1f / mCount);
			SetCount ();
			SetSliderValue (1);
		}
	}

	void OnClickMax(GameObject go)
	{
		if (mCount > 0) {
			mNotUseChnageEvent = mSlider.value != 1f;
			mUseCount = mCount;
			SetCount ();
			SetSliderValue (mCount);
		}
	}

	void OnClickCut(GameObject go)
	{
		if (mCount > 0 && mUseCount > 1) {
			// The flag is set unconditionally here because a one-step change always moves the
			// slider value.
			mNotUseChnageEvent = true;
			mUseCount--;
			SetCount ();
			SetSliderValue (mUseCount);
		}
	}

	void OnClickAdd(GameObject go)
	{
		if (mCount > 0 && mUseCount < mCount) {
			mNotUseChnageEvent = true;
			mUseCount++;
			SetCount ();
			SetSliderValue (mUseCount);
		}
	}

	void OnClickClose(GameObject go)
	{
		Close ();
		((SnowmanView)RootView).SetItemRedPoint ();
	}
	bool mClick = false;
	void CloseOkGet()
	{
		// The this check skips the reset if the widget was destroyed before the timeout fired.
		// Otherwise the timeout reopens the OK button when no reply has arrived.
		if(this)
			mClick = false;
	}
	void OnClickOkGet(GameObject go)
	{
		if (mUseCount > 0) {
			SnowmanModel model = SnowmanModel.inst;
			// When the event's close time has passed, no request is sent: a tip appears and the
			// widget closes.
			if (model.GetCloseTime () <= 0f) {
				GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get("snowman_dev_timeOver"), Vector3.zero);
				OnClickClose (null);
			} else {
				if(mClick)
					return;
				mClick = true;
				SetTimeout.add (2, CloseOkGet);
				// On success the pending timeout is cancelled, then the model totals and the bag
				// are updated by the spent amount before SnowmanDevoteSuccess is broadcast, so
				// listeners see the new counts.
				GameNetBase.getNet<SnowmanNet> ().UseItem (mUseCount,() => { 
					if( SetTimeout.contains(CloseOkGet) )
						SetTimeout.remove(CloseOkGet);
					mClick = false;
					model.allCount +=mUseCount;
					model.playerCount+=mUseCount;
					BagModel.inst.RemoveItem (model.SnowballSid, mUseCount);
					GlobalEvent.dispatch(eEventName.SnowmanDevoteSuccess);
					OnClickClose(null);
				});
			}
		}
	}
}
