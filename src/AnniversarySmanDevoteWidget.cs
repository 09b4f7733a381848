/*
 * Donation dialog for the snowball item. It reads how many the bag holds into mCount and lets the
 * player choose mUseCount from 1 to mCount with a slider and min, max, minus and plus buttons.
 * Slider moves set mUseCount in OnValueChange. The buttons set mUseCount first and then move the
 * slider, raising mNotUseChnageEvent so that move is not read back. On confirm it sends UseItem,
 * and the reply updates the model's totals and the bag locally, raises
 * AnniversarySnowmanDevoteSuccess and closes.
 */
using UnityEngine;

public class AnniversarySmanDevoteWidget : BaseViewWidgets
{
	private UISlider mSlider;
	private FUILabel mCountLab;
	private Transform mItemPre;
	private Transform mItemRoot;

	protected override void Awake()
	{
		base.Awake();
		Transform trans_0 = base.transform;
		this.mSlider = this.find<UISlider>(trans_0, "Slider");
		this.mCountLab = this.find<FUILabel>(trans_0, "countLab");
		this.mItemRoot = trans_0.Find("itemRoot");

		this.find<FUIButton>(trans_0, "maxBtn").OnClickCallback = this.OnClickMax;
		this.find<FUIButton>(trans_0, "minBtn").OnClickCallback = this.OnClickMin;
		this.find<FUIButton>(trans_0, "cutBtn").OnClickCallback = this.OnClickCut;
		this.find<FUIButton>(trans_0, "addBtn").OnClickCallback = this.OnClickAdd;
		this.find<FUIButton>(trans_0, "okBtn").OnClickCallback = this.OnClickOkGet;
		this.find<FUIButton>(trans_0, "exitBtn").OnClickCallback = this.OnClickClose;

		this.mItemPre = BaseView.getView<AnniversarySnowmanView>().ViewInfo.TransfDic["item"];
	}

	protected override void Start()
	{
		base.Start();
		EventDelegate.Add(this.mSlider.onChange, this.OnValueChange);
		this.InitView();
	}

	/// <summary>
	/// InitData must run first because InitItem and SetCount print mCount and mUseCount.
	/// </summary>
	private void InitView()
	{
		this.InitData();
		this.InitItem();
		this.SetCount();
		this.SetSliderValue(1);
		this.OpenSliderActive();
	}

	private void InitItem()
	{
		var cfg = GameConfig.get<ItemConfig>(AnniversarySnowmanModel.inst.SnowballSid);
		this.find<FUILabel>(this.transform, "nameLab").text = cfg.name;
		this.find<FUILabel>(this.transform, "haveLab").text = Lang.get("snowman_dev_2", this.mCount.ToString());
		this.find<FUILabel>(this.transform, "descLab").text = cfg.desc;
		var item = this.GetWidgets<CommonItem>(this.mItemPre, this.mItemRoot);
		CommonItemInfo info = new CommonItemInfo();
		info.I_ItemCfg = cfg;
		info.C_ShowNum = false;
		info.C_ShowBack = true;
		item.InitCommonItem(CommonItemType.ITEM, info);
	}

	private void SetCount()
	{
		if (this.mCount > 0)this.mCountLab.text = Lang.get("AdamWar_Tips_1", this.mUseCount.ToString(), this.mCount.ToString());
		else this.mCountLab.text = Lang.get("AdamWar_Tips_1", "0", "0");
	}

	/// <summary>
	/// Maps a count to the slider position count / mCount, clamped to 0..1. With mCount 10, a count
	/// of 3 gives 0.3.
	/// </summary>
	private void SetSliderValue(float count)
	{
		if (this.mCount > 0) this.mSlider.value = Mathf.Clamp01(count / this.mCount);
		else this.mSlider.value = 0;
	}

	private void OpenSliderActive()
	{
		// With nothing to donate the slider is disabled.
		this.mSlider.enabled = this.mCount > 0;
	}

	private bool mNotUseChnageEvent = false;

	/// <summary>
	/// When the flag is set, the change came from code, so the flag is cleared here and the change
	/// ignored. Otherwise the slider fraction is turned back into a count that is never below 1.
	/// With mCount 10, value 0.05 is under 0.1, so the count becomes 1 and the slider snaps to 0.1;
	/// value 0.37 truncates to 3.
	/// </summary>
	private void OnValueChange()
	{
		if (this.mNotUseChnageEvent)
		{
			this.mNotUseChnageEvent = false;
			return;
		}
		float value = this.mSlider.value;
		if (this.mCount > 0 && value < 1f / this.mCount)
		{
			this.mUseCount = 1;
			this.mSlider.value = 1f / this.mCount;
		}
		else
		{
			this.mUseCount = (int)(value * this.mCount);
			if (this.mCount > 0 && this.mUseCount <= 0) this.mUseCount = 1;
		}
		this.SetCount();
	}

	private int mCount = 0;
	private int mUseCount = 0;

	/// <summary>
	/// When the bag has none, mUseCount stays at its initial 0, so confirming does nothing.
	/// </summary>
	private void InitData()
	{
		this.mCount = 0;
		var item = BagModel.inst.GetItemBySid(AnniversarySnowmanModel.inst.SnowballSid);
		if (item != null) this.mCount = item.count;
		if (this.mCount > 0) this.mUseCount = 1;
	}

	private void OnClickMin(GameObject go)
	{
		if (this.mCount > 0)
		{
			this.mUseCount = 1;
			this.mNotUseChnageEvent = true;
			this.SetCount();
			this.SetSliderValue(1f);
			this.mNotUseChnageEvent = false;
		}
	}

	private void OnClickMax(GameObject go)
	{
		if (this.mCount > 0)
		{
			this.mNotUseChnageEvent = true;
			this.mUseCount = this.mCount;
			this.SetCount();
			this.SetSliderValue(this.mCount);
			this.mNotUseChnageEvent = false;
		}
	}

	private void OnClickCut(GameObject go)
	{
		if (this.mCount > 0 && this.mUseCount > 1)
		{
			this.mNotUseChnageEvent = true;
			this.mUseCount--;
			this.SetCount();
			this.SetSliderValue(this.mUseCount);
		}
	}

	private void OnClickAdd(GameObject go)
	{
		if (this.mCount > 0 && this.mUseCount < this.mCount)
		{
			this.mNotUseChnageEvent = true;
			this.mUseCount++;
			this.SetCount();
			this.SetSliderValue(this.mUseCount);
		}
	}

	private void OnClickClose(GameObject go)
	{
		this.Close();
		(this.RootView as AnniversarySnowmanView).SetItemRedPoint();
	}

	private bool mClick = false;

	/// <summary>
	/// A destroyed Unity object converts to false, so a timer that fires after the dialog is gone
	/// changes nothing.
	/// </summary>
	private void CloseOkGet()
	{
		if (this)
			this.mClick = false;
	}

	/// <summary>
	/// If the event has ended, a tip is shown and the dialog closes before any request. mClick
	/// blocks repeat sends until the reply or the timeout scheduled here clears it, and the reply
	/// also cancels that timeout.
	/// </summary>
	private void OnClickOkGet(GameObject go)
	{
		if (this.mUseCount > 0)
		{
			var model = AnniversarySnowmanModel.inst;
			if (model.GetCloseTime() <= 0)
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("snowman_dev_timeOver"), Vector3.zero);
				this.OnClickClose(null);
				return;
			}
			if (this.mClick) return;
			this.mClick = true;
			SetTimeout.add(2, this.CloseOkGet, true, true);
			GameNetBase.getNet<AnniversarySnowmanNet>().UseItem(this.mUseCount, () =>
				{
					if (SetTimeout.contains(this.CloseOkGet)) SetTimeout.remove(this.CloseOkGet, false);
					this.mClick = false;
					model.allCount += this.mUseCount;
					model.playerCount += this.mUseCount;
					BagModel.inst.RemoveItem(model.SnowballSid, this.mUseCount);
					GlobalEvent.dispatch(eEventName.AnniversarySnowmanDevoteSuccess);
					this.OnClickClose(null);
				});
		}
	}
}
