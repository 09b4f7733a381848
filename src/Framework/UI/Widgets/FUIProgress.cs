using UnityEngine;

public enum eFUIProgressEvent
{
	/// <summary>The shown value has caught up with the value set.</summary>
	OnAnimationEnd,
	/// <summary>The shown value reached MaxValue (a full bar).</summary>
	OnFinsh,
}

/// <summary>
/// Progress bar with a value range. SetValue moves the shown value there over TweenTime seconds
/// (at once when 0), drives the UIProgressBar on the same object and writes TextTemplate to UI_Text
/// with {V} and {MaxV} replaced; with no template (a bar whose caller writes its own text) it writes none.
/// </summary>
public class FUIProgress : GameEventUnity
{
	public enum CurShowModel
	{
		/// <summary>{V}, {MaxV} are the values.</summary>
		Number,
		/// <summary>{V} is the percentage, {MaxV} is 100.</summary>
		IsPercent,
		/// <summary>As IsPercent, for templates that print the % sign themselves.</summary>
		Percentile,
	}

	public CurShowModel curShowModel = CurShowModel.Number;
	public string TextTemplate = "";
	public float TweenTime = 0f;
	public bool TweenIgnoreTimeScale = true;
	public FUILabel UI_Text;
	public UIWidget UI_Background;
	public UIProgressBar UI_Bar;

	private double mValue;
	private double mMaxValue = 100;
	private double mMinValue;
	private double mShowValue;
	private double mTweenSpeed;
	private int mLoops;
	private float mLastRealTime;

	public double Value { get { return mValue; } }
	public double MaxValue { get { return mMaxValue; } }
	public double MinValue { get { return mMinValue; } }
	/// <summary>The value on screen (behind Value while tweening).</summary>
	public double ShowValue { get { return mShowValue; } }

	protected override void Awake() {
		base.Awake();
		if (UI_Bar == null) UI_Bar = GetComponent<UIProgressBar>();
		if (UI_Text == null) UI_Text = GetComponentInChildren<FUILabel>();
		if (UI_Background == null) {
			var bg = transform.Find("Background");
			UI_Background = bg != null ? bg.GetComponent<UIWidget>() : GetComponent<UIWidget>();
		}
	}

	public void SetMaxValue(double v) {
		mMaxValue = v;
		updateView();
	}

	public void SetMinValue(double v) {
		mMinValue = v;
		updateView();
	}

	public void SetValue(double v) {
		SetValue(v, 0);
	}

	/// <summary>
	/// Fills the bar loops times first (each full bar dispatches OnFinsh and starts again from
	/// MinValue), then moves to v: e.g. exp that crosses two level-ups.
	/// </summary>
	public void SetValue(double v, int loops) {
		mValue = v < mMinValue ? mMinValue : (v > mMaxValue ? mMaxValue : v);
		mLoops = loops > 0 ? loops : 0;
		if (TweenTime <= 0 || !gameObject.activeInHierarchy) {
			for (; mLoops > 0; mLoops--) {
				showValue(mMaxValue);
				mShowValue = mMinValue;
			}
			showValue(mValue);
			DispatchEvent(eFUIProgressEvent.OnAnimationEnd, this);
			return;
		}
		double distance = mLoops > 0
			? (mMaxValue - mShowValue) + (mLoops - 1) * (mMaxValue - mMinValue) + (mValue - mMinValue)
			: System.Math.Abs(mValue - mShowValue);
		mTweenSpeed = distance / TweenTime;
		mLastRealTime = Time.realtimeSinceStartup;
	}

	protected override void Update() {
		base.Update();
		float realDelta = Time.realtimeSinceStartup - mLastRealTime;
		mLastRealTime = Time.realtimeSinceStartup;
		if (mShowValue == mValue && mLoops == 0) return;
		double step = mTweenSpeed * (TweenIgnoreTimeScale ? realDelta : Time.deltaTime);
		while (mLoops > 0) {
			if (mShowValue + step < mMaxValue) {
				showValue(mShowValue + step);
				return;
			}
			step -= mMaxValue - mShowValue;
			showValue(mMaxValue);
			mShowValue = mMinValue;
			mLoops--;
		}
		double target = mValue;
		double v = target > mShowValue ? System.Math.Min(target, mShowValue + step) : System.Math.Max(target, mShowValue - step);
		showValue(v);
		if (mShowValue == mValue) DispatchEvent(eFUIProgressEvent.OnAnimationEnd, this);
	}

	private void showValue(double v) {
		bool wasFull = mShowValue >= mMaxValue;
		mShowValue = v;
		updateView();
		if (!wasFull && mShowValue >= mMaxValue) DispatchEvent(eFUIProgressEvent.OnFinsh, this);
	}

	private void updateView() {
		double range = mMaxValue - mMinValue;
		float ratio = range > 0 ? (float)((mShowValue - mMinValue) / range) : 0f;
		if (UI_Bar != null) UI_Bar.value = Mathf.Clamp01(ratio);
		if (UI_Text == null || string.IsNullOrEmpty(TextTemplate)) return;
		double v = mShowValue, max = mMaxValue;
		if (curShowModel != CurShowModel.Number) {
			v = System.Math.Round(ratio * 100);
			max = 100;
		}
		UI_Text.text = TextTemplate.Replace("{V}", v.ToString("0.##")).Replace("{MaxV}", max.ToString("0.##")).Replace("{MinV}", mMinValue.ToString("0.##"));
	}
}
