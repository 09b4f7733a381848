using UnityEngine;

/// <summary>Counts a label's number from its current value to another over the tween's duration.</summary>
public class TweenLabelNumber : UITweener
{
	public long from;
	public long to;

	private UILabel mLabel;

	private UILabel Label {
		get {
			if (mLabel == null) mLabel = GetComponent<UILabel>();
			return mLabel;
		}
	}

	/// <summary>The number on the label (0 when it shows no number).</summary>
	public long value {
		get {
			long v;
			return Label != null && long.TryParse(Label.text, out v) ? v : 0;
		}
		set { if (Label != null) Label.text = value.ToString(); }
	}

	protected override void OnUpdate(float factor, bool isFinished) {
		value = (long)System.Math.Round(from + (to - from) * (double)factor);
	}

	public static TweenLabelNumber Begin(GameObject go, float duration, long number) {
		var tw = Begin<TweenLabelNumber>(go, duration);
		tw.from = tw.value;
		tw.to = number;
		if (duration <= 0f) {
			tw.Sample(1f, true);
			tw.enabled = false;
		}
		return tw;
	}
}
