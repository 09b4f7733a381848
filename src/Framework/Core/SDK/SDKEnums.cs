/// <summary>Steps reported to the platform's statistics with SDKHandler.SendBIStep (sent as the int value).</summary>
public enum eBIStep
{
	clickStartBtnAct,
	loginUserCallback,
	getServerListCallback,
	loginServerAct,
	login_aoto_enter,
	Finish_PlatformLoginGameServeComplete,
	Finish_GetAppInfoComplete,
	StepName,
	PersonalName,
	StepUnitSuccess,
	StepArmousSuccess,
	guide_start,
	GUIDE_LEVEL_2,
	ClientClickBtn,
	OPEN_RECHARGE,
	OPEN_BUY_POWER,
	ff_CLICK_VIP,
	ff_CLICK_BUY_GOLD,
	ff_CLICK_BUY_RMB,
	ff_CLICK_BUY_PV,
	dohkoStore,
	SS_STEP_UI_Click_Sign_In,
	SS_STEP_UI_Click_activity,
	SS_STEP_UI_Click_chat,
	SS_STEP_UI_Click_mail,
	SS_STEP_UI_Click_rank,
	SS_STEP_UI_Click_recharge,
	SS_STEP_UI_Click_recruit_friend,
	SS_STEP_UI_Click_shop
}

/// <summary>The distribution platform (Main.inst.Plantform, read by name from the res config).</summary>
public enum ePlantform
{
	Test,
	Global,
	L,
	Leyuan,
	qq,
	qqgj,
	Qzone,
	Q_YingYongBao,
	QC_YY,
	AMAZON,
	AppLePlatfprm,
	AppLeMarketON,
	Ios_jikushidai,
	Ios_jikushidai_tx_mby
}

/// <summary>The regional edition (Main.inst.Edition); its int value is the CurrencyExchangeRateConfig id.</summary>
public enum eEdition
{
	none,
	Inland,
	TaiWan,
	th,
	kEditionKr,
	OM,
	UNITED_STATES,
	Obnorio,
	Forum,
	SOLVIREL
}
