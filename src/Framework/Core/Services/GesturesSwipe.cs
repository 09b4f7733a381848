using UnityEngine;

[System.Flags]
public enum SlipDirection
{
	Left = 1,
	Right = 2,
	Up = 4,
	Down = 8
}

public delegate void OnSlip(GameObject target, SlipDirection direction, float velocity);

/// <summary>
/// Swipe detection on the pointer: onLRSlip gets horizontal swipes (Left or Right), onUDSlip vertical
/// ones (Up or Down with the side they lean to, Left or Right). target is the object the press started
/// on, the nearest collider under the pointer as the UI camera's ray meets it (null on none). velocity
/// is the swipe speed in screen pixels per 1/60 s; a press that moves less than MIN_DISTANCE pixels is
/// no swipe. The detector object is made when a handler is added and none runs.
/// </summary>
public class GesturesSwipe : MonoBehaviour
{
	const float MIN_DISTANCE = 30f;

	static OnSlip sLRSlip, sUDSlip;
	static GesturesSwipe sDetector;

	public static event OnSlip onLRSlip { add { Detector(); sLRSlip += value; } remove { sLRSlip -= value; } }
	public static event OnSlip onUDSlip { add { Detector(); sUDSlip += value; } remove { sUDSlip -= value; } }

	static void Detector()
	{
		if (sDetector != null) return;
		GameObject go = new GameObject("GesturesSwipe");
		DontDestroyOnLoad(go);
		sDetector = go.AddComponent<GesturesSwipe>();
	}

	Vector3 mStartPos;
	float mStartTime;
	bool mPressed;
	GameObject mTarget;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			mPressed = true;
			Camera camera = UICamera.currentCamera;
			RaycastHit hit;
			mTarget = camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider.gameObject : null;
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
			SlipDirection side = delta.x < 0 ? SlipDirection.Left : SlipDirection.Right;
			if (dx >= dy)
			{
				if (sLRSlip != null) sLRSlip(mTarget, side, dx / frames);
			}
			else if (sUDSlip != null) sUDSlip(mTarget, (delta.y < 0 ? SlipDirection.Down : SlipDirection.Up) | side, dy / frames);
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
