/*
 * Drives the Summit PVP home screen. On show it prints the event window, fills the battle stats,
 * defeat marks and rank (dan) info from SummitPVPNetModel, and wires the Match, Restart and
 * ChooseSkill buttons. It also mounts the shared bottom buttons and play-mode roles widgets and
 * connects to the center server. Match either sends the player to restart after three defeats, to
 * the role picker when too few fight roles are set, or connects and starts matchmaking. Restart
 * asks for confirmation with an item or currency cost, and on success resets the defeat count and
 * the fight roles before opening the role picker.
 */
using System;
using UnityEngine;


public class SummitHomeView : BaseViewWidgets
{
    public FUILabel UI_StartFightTime;
    public GameObject UI_BottomBtnRoot;
    public GameObject UI_PlayModeRoles;


    public FUIButton UI_ChooseSkill;


    public UISprite[] UI_DefeatCountMarks;
    public FUIButton UI_Restart;

    public FUIButton UI_Match;

	public FUILabel UI_BattleInfoWinCount;
	public FUILabel UI_BattleInfoWinRate;
	public FUILabel UI_BattleInfoNextDanNeed;
	public FUILabel UI_BattleInfoNextDan;
	public FUILabel UI_BattleInfoCurDan;
	public FUITexture UI_BattleInfoCurDanTex;
	public UISprite UI_BattleInfoCurDanNum;
	public GameObject UI_DanUpAnim;

    SummitPVPNetModel mModel;
	/// <summary>
	/// Set only by OnClickMatch so the restart dialog shows the defeat wording. OnClickRestart
	/// clears it after the dialog is dispatched.
	/// </summary>
	bool isFailTip;

    protected override void Awake()
    {
        base.Awake();
        UI_StartFightTime = find<FUILabel>("StartFightTime");
        UI_BottomBtnRoot = find("BottomBtnRoot");
        UI_PlayModeRoles = find("PlayModeRoles");
        UI_ChooseSkill = find<FUIButton>("ChooseSkill");
		UI_DanUpAnim = find("BattleInfo/DanUpAnim");

        UI_Restart = find<FUIButton>("DefeatCount/Restart"); 
        UI_Match = find<FUIButton>("Match");
		UI_BattleInfoWinCount = find<FUILabel>("BattleInfo/WinCount");
		UI_BattleInfoWinRate = find<FUILabel>("BattleInfo/WinRate");
		UI_BattleInfoNextDanNeed = find<FUILabel>("BattleInfo/NextDanNeed");
		UI_BattleInfoNextDan = find<FUILabel>("BattleInfo/NextDan");
		UI_BattleInfoCurDan = find<FUILabel>("BattleInfo/CurDanValue");
		UI_BattleInfoCurDanTex = find<FUITexture>("BattleInfo/CurDanTex");
		UI_BattleInfoCurDanNum = find<UISprite>("BattleInfo/CurDanTex/Num");

        UI_DefeatCountMarks = new UISprite[] { find<UISprite>("DefeatCount/Marks/0"), find<UISprite>("DefeatCount/Marks/1"), find<UISprite>("DefeatCount/Marks/2") };
    }

    protected override void OnShow()
    {
        base.OnShow();
        mModel = SummitPVPNetModel.Inst;
        // Minutes are zero-padded by hand, so 5 becomes "05", while the other date parts go
        // unpadded into the localized Summit_StartFightTime string.
        DateTime tbeginTime = Utils.UnixTimeToDateTime(SummitPVPNetModel.Inst.BeginTime);
        DateTime tendTime = Utils.UnixTimeToDateTime(SummitPVPNetModel.Inst.EndTime);
		string tbeginMin = tbeginTime.Minute < 10 ? "0" + tbeginTime.Minute : tbeginTime.Minute.ToString();
		string tendMin = tendTime.Minute < 10 ? "0" + tendTime.Minute : tendTime.Minute.ToString();
		UI_StartFightTime.text = Lang.get("Summit_StartFightTime", tbeginTime.Year, tbeginTime.Month, tbeginTime.Day, tbeginTime.Hour,tbeginMin, tendTime.Year, tendTime.Month, tendTime.Day, tendTime.Hour, tendMin);

        InitHomeData();

        UI_Match.OnClickCallback = OnClickMatch;
        UI_Restart.OnClickCallback = OnClickRestart;
        UI_ChooseSkill.OnClickCallback = OnClickChooseSkill;
		
        GetWidgets<SummitBottomBtns>("SummitPVPNet/BottomBtns", null, UI_BottomBtnRoot.transform);
        GetWidgets<SummitPlayModeRoles>("SummitPVPNet/PlayModeRoles", null, UI_PlayModeRoles.transform);

		// Connects with no success callback and a second callback that closes the root view and
		// dispatches its full-view event.
		SummitPVPNet.Inst.ConnectCenterServer(null, () => RootView.CloseAndDispatchFullView(), 0);
		// The flag is cleared inside ShowDanUpAnim, so the rank-up effect plays once per set of
		// the flag.
		if(mModel.IsShowToDanUpAnim)	ShowDanUpAnim();

		// The Match button state comes from IsMatchingTime, which is evaluated once on each show.
		FunOpenManager.GetInstance().SetButtonState(UI_Match,IsMatchingTime(),true);
    }

	public bool IsMatchingTime()
    {
        // Returns false for local hours 12 through 21, meaning 12:00 up to 21:59, and true for
        // every other hour.
        DateTime now = STime.getNowDateTime(0);
        if (now.Hour >= 12 && now.Hour < 22)
            return false;

        return true;
    }

	void ShowDanUpAnim()
	{
		mModel.IsShowToDanUpAnim = false;
        UI_DanUpAnim.SetActive(true);
        // Hides the current rank texture while the effect plays, then shows it again after the
        // effect component's DestoryTime.
        UI_BattleInfoCurDanTex.gameObject.SetActive(false);
		DelayRun(UI_DanUpAnim.GetComponent<InspectorPlayUIEffect>().DestoryTime,()=>  UI_BattleInfoCurDanTex.gameObject.SetActive(true));
	}

    void OnClickMatch(GameObject go)
    {
        // Three or more defeats leave only a restart. The fail flag is set before the call so the
        // dialog text is Summit_RestartTips2.
        if (mModel.BattleDefeatCount >= 3)
        {
            isFailTip = true;
            OnClickRestart(null);
        }
        else if (mModel.CurFightRolesCount < Config.get<SummitSysCfg>("ChooseFightRoleNum").Num)
        {
            OnClickChooseSkill(null);
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_MatchTips"));
        }
        else
            SummitPVPNet.Inst.ConnectCenterServer(()=>
            {
				// The matched view is opened only after the connect callback runs and then the
				// Matched callback runs.
				SummitPVPNet.Inst.Matched(()=> (RootView as SummitPVPNetView).ChildView<SummitMatchedView>());
			},null,0);
    }

	void OnClickRestart(GameObject go)
	{
		ItemData item = BagModel.inst.GetItemBySid(Config.get<SummitSysCfg>("EnterConsumeItem").Str);
		// Without at least one entry item, the cost shown is RestartConsumeRmb in currency.
		// Otherwise it is a single entry item. Only a callback type of 1 sends the Restart
		// request.
		if (item == null || item.count <= 0)
		{
			var consumeNum = Config.get<SummitSysCfg>("RestartConsumeRmb").Num;
			GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo(){
					btns = Lang.get("cancelOrSureSpace"),
					content = Lang.get(isFailTip?"Summit_RestartTips2":"Summit_RestartTips"),
					conditionIconType = Def.GoodsResType.rmb,
					conditionLabel = Lang.get("cost"),
					conditionNum = "x" + consumeNum,
					PositionForCondition = new float[]{0,-20,0},
					callback = (t, args) => { if (t == 1) { SummitPVPNet.Inst.Restart(()=> {mModel.BattleDefeatCount = 0; mModel.CurFightRoles = new SummitChooseRoleData[Config.get<SummitSysCfg>("ChooseFightRoleNum").Num]; OnClickChooseSkill(null);});	} },
			});
		}
		else
		{
			GlobalEvent.dispatch(eEventName.MessageBoxShow,new MessageBoxInfo(){
				content = Lang.get(isFailTip?"Summit_RestartTips2":"Summit_SignUpTips"),
				ContentAlign = NGUIText.Alignment.Center,
				btns = Lang.get("cancelOrSureSpace"),
				conditionLabel = Lang.get("cost"),
				conditionIconType = Def.GoodsResType.item,
				conditionItemSid = item.sid,
				PositionForCondition = new float[]{0,-15,0},
				conditionNum = "x1",
				callback = (t, args) => { if (t == 1) 
						{ 
						SummitPVPNet.Inst.Restart(()=> {mModel.BattleDefeatCount = 0; mModel.CurFightRoles = new SummitChooseRoleData[Config.get<SummitSysCfg>("ChooseFightRoleNum").Num]; OnClickChooseSkill(null);});} },
			});
		}
		// The dialog content was already built above, so clearing the flag here affects only later
		// restarts.
		isFailTip = false;
	}

    void OnClickChooseSkill(GameObject go)
    {
        (RootView as SummitPVPNetView).ChildView<SummitChooseFightRolesView>();
    }

    public void InitHomeData()
    {
		SummitDansCfg curDB = mModel.GetCurDan();
		SummitDansCfg nextDB = mModel.GetNextDan();

        // There are three marks, and mark i is lit while BattleDefeatCount is greater than i. For
        // example, 2 defeats light marks 0 and 1.
        for (int i = 0; i < UI_DefeatCountMarks.Length; i++)
            UI_DefeatCountMarks[i].spriteName = "DefeatMark_" + (mModel.BattleDefeatCount > i ? "1" : "0");

        UI_BattleInfoWinCount.text = mModel.BattleWinCount.ToString();
        // Win rate is floored, so 7 wins in 9 battles gives 77.78 and shows 77%. Zero battles
        // shows 0% and avoids dividing by zero.
        UI_BattleInfoWinRate.text = (mModel.BattleCount <= 0 ? 0 : Mathf.FloorToInt(mModel.BattleWinCount / (float)mModel.BattleCount * 100)) + "%";
        UI_BattleInfoNextDanNeed.text = nextDB.WinCount.ToString();
        GameUtils.SetSummitDanNameLab(UI_BattleInfoNextDan,nextDB);
        GameUtils.SetSummitDanNameLab(UI_BattleInfoCurDan,curDB);
		UI_BattleInfoCurDanTex.load(curDB.Icon);
		UI_BattleInfoCurDanNum.spriteName = curDB.littleIcon;
        // The Match label mirrors the branch in OnClickMatch, prompting role selection until
        // ChooseFightRoleNum roles are set.
        if (mModel.CurFightRolesCount < Config.get<SummitSysCfg>("ChooseFightRoleNum").Num)
            UI_Match.UI_Label.text = Lang.get("SelecteRole");
        else
            UI_Match.UI_Label.text = Lang.get("galaxyRTPVP_match_opponent");

    }


    
        
}
