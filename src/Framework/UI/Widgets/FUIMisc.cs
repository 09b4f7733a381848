using UnityEngine;

/// <summary>A whole number kept between MinValue and MaxValue, shown on the child label.</summary>
public class FUINumber : MonoBehaviour
{
	public int MinValue = 0;
	public int MaxValue = int.MaxValue;
	[SerializeField]
	private int mValue;

	public int Value {
		get { return mValue; }
		set {
			mValue = Mathf.Clamp(value, MinValue, MaxValue);
			var label = GetComponentInChildren<FUILabel>();
			if (label != null) label.text = mValue.ToString();
		}
	}
}

/// <summary>Sounds set on a prefab for the game code to play (Audio.PlaySound).</summary>
public class FUISound : MonoBehaviour
{
	public string BtnClickSound;
}

/// <summary>Slides a toggle MoveX along x while it is checked, and back when unchecked.</summary>
public class FUIToggleTween : MonoBehaviour
{
	public float MoveX = 20f;
	public float Speed = 10f;

	private UIToggle mToggle;
	private Vector3 mStartPos;
	private bool mStarted;

	void Start() {
		mToggle = GetComponent<UIToggle>();
		mStartPos = transform.localPosition;
		mStarted = true;
	}

	void Update() {
		if (mToggle == null) return;
		Vector3 target = mStartPos + (mToggle.value ? new Vector3(MoveX, 0, 0) : Vector3.zero);
		transform.localPosition = Vector3.Lerp(transform.localPosition, target, Mathf.Clamp01(Time.deltaTime * Speed));
	}

	/// <summary>Stops sliding and puts the toggle back where it started.</summary>
	public void Disable() {
		if (mStarted) transform.localPosition = mStartPos;
		enabled = false;
	}
}

namespace FFramework
{
	/// <summary>Screen corner a guide element is anchored to.</summary>
	public enum UIAnchors
	{
		LeftTop,
		LeftBottom,
		RightTop,
		RightBottom,
	}
}
