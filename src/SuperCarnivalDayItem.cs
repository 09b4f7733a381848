/*
 * Day tab for the SuperCarnival view. InitDay sets the label and style. Days after the model's
 * current day stay locked. Unlocked days refresh style and red point on toggle, and when selected
 * tell the root view to show that day. The red point also refreshes on SuperCarnivalSuccess, a
 * listener removed in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// 单个天数按钮
/// </summary>
public class SuperCarnivalDayItem : BaseViewWidgets
{
	private Transform mTrans;
	private UISprite mSprite;
	private UIToggle mToggle;
	private FUILabel mToggleLab;
	private BoxCollider mBox;
	private GameObject mRedPoint;
	private GameObject mHeight;

	private SCDayData mData;
	private SuperCarnivalView mRoot;
	private SuperCarnivalModel mModel;

	protected override void Awake()
	{
		base.Awake();
		mTrans = this.transform;
		// Sprite, toggle and collider all live on the "no" child.
		mSprite = find<UISprite>(mTrans, "no");
		mToggle = find<UIToggle>(mTrans, "no");
		mBox = find<BoxCollider>(mTrans, "no");
		mToggleLab = find<FUILabel>(mTrans, "no/lab");
		mRedPoint = mTrans.Find("no/point").gameObject;
		mHeight = mTrans.Find("no/hightlight").gameObject;

		EventDelegate.Add(mToggle.onChange, new EventDelegate.Callback(DayMessageToggleOnClick));

		mModel = SuperCarnivalModel.inst;
		mRoot = BaseView.getView<SuperCarnivalView>();
		GlobalEvent.add(eEventName.SuperCarnivalSuccess, UpdateRedPoint);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GlobalEvent.remove(eEventName.SuperCarnivalSuccess, UpdateRedPoint);
	}

	/// <summary>
	/// 初始化/刷新界面
	/// </summary>
	public void InitDay( SCDayData data )
	{
		mData = data;
		SetLabel();
		ToggleUpdate();
	}

	public void OnClickEvent()
	{
		mToggle.value = true;
	}

	private void SetLabel()
	{
		// The day number text comes from a num_<day> key, such as num_3 for day 3.
		string day = Lang.get(string.Format("num_{0}", mData.day));
		mToggleLab.text = Lang.get("login_activity_day", day);
	}

	/// <summary>
	/// 点击某天切收集界面
	/// </summary>
	private void DayMessageToggleOnClick()
	{
		// A future day hides its red point and is locked.
		if (mData.day > mModel.day)
		{
			mRedPoint.gameObject.SetActive(false);
			ToggleEnabled(true);
		}
		else
		{
			ToggleEnabled(false);
			ToggleUpdate();
			mRedPoint.SetActive(mModel.CheckDayRedPoint(mData));
			if (mToggle.value)
			{
				mRoot.ToggleChangeDayMessage(mData);
			}
		}
	}

	private void UpdateRedPoint( params object[] args )
	{
		if ( mData.day <= mModel.day )
			mRedPoint.SetActive( mModel.CheckDayRedPoint( mData ) );
	}

	/// <summary>
	/// True locks: it disables the toggle and paints the sprite black. False unlocks and paints it
	/// white.
	/// </summary>
	private void ToggleEnabled(bool enabled)
	{
		if (enabled)
		{
			mToggle.enabled = false;
			mSprite.color = Color.black;
		}
		else
		{
			mToggle.enabled = true;
			mSprite.color = Color.white;
		}
	}

	/// <summary>
	/// Restyles only when the sprite name changes. Selected uses tab_red, x -35 and the highlight;
	/// unselected uses tab_blue, x 0 and no highlight.
	/// </summary>
	private void ToggleUpdate()
	{
		string sort;
		if (mToggle.value)
		{
			sort = "tab_red";
			if (!mSprite.spriteName.Equals(sort))
			{
				mSprite.spriteName = sort;
				mToggleLab.applyGradient = true;
				mToggleLab.color = Color.white;
				mToggleLab.effectColor = new Color32(95, 9, 0, 255);
				var v3 = mToggle.transform.localPosition;
				v3.x = -35f;
				mToggle.transform.localPosition = v3;
				mHeight.SetActive(true);
			}
		}
		else
		{
			sort = "tab_blue";
			if (!mSprite.spriteName.Equals(sort))
			{
				mSprite.spriteName = sort;
				mToggleLab.applyGradient = false;
				mToggleLab.color = new Color32(147, 190, 199, 255);
				mToggleLab.effectColor = new Color32(15, 61, 71, 255);
				var v3 = mToggle.transform.localPosition;
				v3.x = 0f;
				mToggle.transform.localPosition = v3;
				mHeight.SetActive(false);
			}
		}
	}
}
