/// <summary>Events of MainGame's own event object during start-up.</summary>
public enum eMainGameEvent
{
	GameInitLastStep,
	GameInitComplete
}

/// <summary>Global events read by the boot loading screen: the step count, then each finished step.</summary>
public enum eGameLoadingEvent
{
	InitLoadComplete,
	Progress
}

/// <summary>Events of SDKHandler (and a few global ones) raised when the platform SDK answers.</summary>
public enum eSDKEvent
{
	LoginUserSuccess,
	LoginServerSuccess,
	LoginServerFailed,
	GetServerListSuccess,
	GetServerListFailed,
	GetMaintainNoticeSuccess,
	DynamicUpdateSuccess,
	GetGoodListSuccess,
	GetPakageListSuccess,
	GetTencentQSuccess,
	BuyTencentQSuccess,
	GetLSuccess,
	BuyLSuccess,
	GetElectricity
}

/// <summary>Global network events raised by ConnectManager and GameNetBase.</summary>
public enum eYKNetEvent
{
	ConnectStart,
	ConnectSuccessComplete,
	ConnectFail,
	Disconnect,
	Reconnect,
	ReceiveGlobalMsg,
	AccessMsg,
	SendMsg,
	ReceiveMsg
}

public enum eGuideEvent
{
	GuideShow,
	GuideFinish,
	GuideInstanceClose
}

/// <summary>What SceneLoadingController is asked to do with eEventName.SceneLoading.</summary>
public enum eSceneLoadingType
{
	CacheProg,
	ExitScene
}

/// <summary>Where LoadingHeroShow is shown: on the login screen or on a loading screen.</summary>
public enum sceneLodingType
{
	typeLogin,
	typeLoding
}
