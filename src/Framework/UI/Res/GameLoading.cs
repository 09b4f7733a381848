using UnityEngine;

/// <summary>
/// The boot loading screen (SystemResLoading under the NGUI root). MainGame announces the number
/// of init steps with InitLoadComplete and each finished step with Progress, and removes this
/// screen CLOSE_DELAY_TIME seconds after the last one.
/// </summary>
public class GameLoading : MonoBehaviour
{
	public const float CLOSE_DELAY_TIME = 0.5f;

	public FUIProgress UI_Progress;

	void Awake() {
		if (UI_Progress == null) UI_Progress = GetComponentInChildren<FUIProgress>();
		GlobalEvent.add(eGameLoadingEvent.InitLoadComplete, onInitLoadComplete);
		GlobalEvent.add(eGameLoadingEvent.Progress, onProgress);
	}

	void OnDestroy() {
		GlobalEvent.remove(eGameLoadingEvent.InitLoadComplete, onInitLoadComplete);
		GlobalEvent.remove(eGameLoadingEvent.Progress, onProgress);
	}

	private void onInitLoadComplete(params object[] args) {
		if (UI_Progress != null) {
			UI_Progress.SetMaxValue((int)args[0]);
			UI_Progress.SetValue(0);
		}
	}

	private void onProgress(params object[] args) {
		if (UI_Progress != null) UI_Progress.SetValue((int)args[0]);
	}
}
