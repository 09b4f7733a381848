using UnityEngine;

public enum SlipDirection
{
	Left,
	Right,
	Up,
	Down
}

public delegate void OnSlip(GameObject target, SlipDirection direction, float velocity);

/// <summary>
/// Swipe detection on the pointer: onLRSlip gets horizontal swipes, onUDSlip vertical ones (the
/// target argument is null). velocity is the swipe speed in screen pixels per 1/60 s; a press
/// that moves less than MIN_DISTANCE pixels is no swipe. The detector object is made on first use.
/// </summary>
public class GesturesSwipe : MonoBehaviour
{
	const float MIN_DISTANCE = 30f;

	public static event OnSlip onLRSlip;
	public static event OnSlip onUDSlip;

	static GesturesSwipe()
	{
		GameObject go = new GameObject("GesturesSwipe");
		DontDestroyOnLoad(go);
		go.AddComponent<GesturesSwipe>();
	}

	Vector3 mStartPos;
	float mStartTime;
	bool mPressed;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			mPressed = true;
			mStartPos = Input.mousePosition;
			mStartTime = Time.realtimeSinceStartup;
		}
		else if (mPressed && Input.GetMouseButtonUp(0))
		{
			mPressed = false;
			Vector3 delta = Input.mousePosition - mStartPos;
			float dx = Mathf.Abs(delta.x), dy = Mathf.Abs(delta.y);
			if (Mathf.Max(dx, dy) < MIN_DISTANCE) return;
			float frames = Mathf.Max((Time.realtimeSinceStartup - mStartTime) * 60f, 1f);
			if (dx >= dy)
			{
				if (onLRSlip != null) onLRSlip(null, delta.x < 0 ? SlipDirection.Left : SlipDirection.Right, dx / frames);
			}
			else if (onUDSlip != null) onUDSlip(null, delta.y < 0 ? SlipDirection.Down : SlipDirection.Up, dy / frames);
		}
	}
}

/// <summary>Frame-rate counter added when logging is on; shows the frames per second in OnGUI.</summary>
public class FPS : MonoBehaviour
{
	int mFrames;
	float mStart;
	float mFps;

	void Update()
	{
		mFrames++;
		float now = Time.realtimeSinceStartup;
		if (now - mStart >= 1f)
		{
			mFps = mFrames / (now - mStart);
			mFrames = 0;
			mStart = now;
		}
	}

	void OnGUI()
	{
		GUILayout.Label("FPS " + mFps.ToString("0.0"));
	}
}
