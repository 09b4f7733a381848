using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's button. NGUI's OnClick message runs, in order: nothing while all buttons are locked
/// (isDisabledBtn) or this one cannot be clicked; the GM-closed or function-locked hint instead of
/// the click when set; OnClickCallbackEnabledBtn unless the button shows Disabled; OnClickCallback
/// and OnClickCallbackSimple; then the guide hook OnClickSengGuideCall.
/// </summary>
public class FUIButton : UIButton
{
	public enum State
	{
		Normal,
		Disabled,
	}

	public const int DEBUG_CLICK_COUNT = 20;

	/// <summary>Locks every button (BaseView sets it while views load).</summary>
	public static bool isDisabledBtn = false;
	/// <summary>The last clicked buttons, newest last.</summary>
	public static List<string> DebugBtnClickList = new List<string>();

	public new CallBack<GameObject> OnClickCallback;
	public CallBack OnClickCallbackSimple;
	public CallBack<GameObject> OnClickCallbackEnabledBtn;
	public CallBack<GameObject> OnClickCheckFunOpenCallback;
	public CallBack<GameObject> OnClickGMFunOpenCall;
	public CallBack<GameObject> OnClickSengGuideCall;
	public CallBack<GameObject> OnDragStartCallback;
	public CallBack<GameObject, bool> onPressCallBack;

	public object Data;

	private FUILabel mLabel;

	public FUILabel UI_Label {
		get {
			if (mLabel == null) mLabel = GetComponentInChildren<FUILabel>();
			return mLabel;
		}
		set { mLabel = value; }
	}

	public void SetBtnText(string str) {
		if (UI_Label != null) UI_Label.text = str;
	}

	/// <summary>
	/// Shows the state; isDisableClick with Disabled also stops clicks. A Disabled button that is
	/// still clickable runs OnClickCallback (for a hint) but not OnClickCallbackEnabledBtn.
	/// </summary>
	public void SetBttonDisableState(UIButtonColor.State state, bool isDisableClick = false) {
		isEnabled = !(state == UIButtonColor.State.Disabled && isDisableClick);
		SetState(state, true);
	}

	public void SetButtonState(UIButtonColor.State state, bool isDisableClick = false) {
		SetBttonDisableState(state, isDisableClick);
	}

	public void SetButtonState(State state, bool isDisableClick = false) {
		SetBttonDisableState(state == State.Disabled ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal, isDisableClick);
	}

	protected override void OnClick() {
		if (isDisabledBtn || !isEnabled) return;
		DebugBtnClickList.Add(name);
		if (DebugBtnClickList.Count > DEBUG_CLICK_COUNT) DebugBtnClickList.RemoveAt(0);

		if (OnClickGMFunOpenCall != null) {
			OnClickGMFunOpenCall(gameObject);
			return;
		}
		if (OnClickCheckFunOpenCallback != null) {
			OnClickCheckFunOpenCallback(gameObject);
			return;
		}
		if (OnClickCallbackEnabledBtn != null && state != UIButtonColor.State.Disabled) OnClickCallbackEnabledBtn(gameObject);
		base.OnClick();
		if (OnClickCallback != null) OnClickCallback(gameObject);
		if (OnClickCallbackSimple != null) OnClickCallbackSimple();
		if (OnClickSengGuideCall != null) OnClickSengGuideCall(gameObject);
	}

	protected override void OnPress(bool isPressed) {
		base.OnPress(isPressed);
		if (onPressCallBack != null && !isDisabledBtn && isEnabled) onPressCallBack(gameObject, isPressed);
	}

	protected virtual void OnDragStart() {
		if (OnDragStartCallback != null && !isDisabledBtn) OnDragStartCallback(gameObject);
	}
}
