using UnityEngine;

/// <summary>
/// The root object of the first scene. It holds what the build and the platform set for this copy of the
/// game (language, edition, platform, SDK use, version) and the NGUI root, and starts the game: Go() makes
/// MainGame, as MainGame.Restart expects after it destroys the old one.
/// </summary>
public class Main : MonoBehaviour
{
	public static Main inst = null;

	public UIPanel UI_NGUIRoot;
	public string Version = "Int";
	public Lang.EType LangType = Lang.EType.EN;
	public eEdition Edition;
	public ePlantform Plantform;
	public bool IsUseSDK = false;
	public bool IsDynamicUpdate = false;
	[HideInInspector]
	public bool HaveUpdateRes = false;
	[HideInInspector]
	public bool IsIphoneX = false;

	void Awake()
	{
		inst = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		Go();
	}

	void Update()
	{
		// The debug path's way into the debug console (F1) and the test battle screen (F2).
		if (FGame.isDebug && Input.GetKeyDown(KeyCode.F1)) GlobalEvent.dispatch(eEventName.TestDebugShow);
		if (FGame.isDebug && Input.GetKeyDown(KeyCode.F2)) GlobalEvent.dispatch(eEventName.FightTestViewShow);
	}

	public void Go()
	{
		GameObject go = new GameObject("MainGame");
		DontDestroyOnLoad(go);
		go.AddComponent<MainGame>();
	}
}
