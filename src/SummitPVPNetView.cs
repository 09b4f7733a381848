/*
 * Main summit PVP window. OnShow requests the mode info, and the reply runs AutoChildView, which
 * picks the welcome or home page. ChildView places that page under UI_Widgets and destroys the
 * previous one, so only one child page exists at a time. OnShow also builds the resource title
 * bar, shows any pending unsettled-award popup, schedules a season-end message that closes the
 * window, and schedules a reload after GetNextDaySeconds(5).
 */
using UnityEngine;

public class SummitPVPNetView : BaseView {
	
    public Transform UI_Widgets;
    public FUIButton UI_Close;
	public FUIButton UI_Help;

    public BaseViewWidgets CurChildView;

    public SummitPVPNetModel mModel;



    protected override void Awake()
    {
        base.Awake();

        UI_Widgets = this.find<Transform>("Content/Widgets");

        UI_Close = this.find<FUIButton>("Content/Top/Close");
		UI_Help = this.find<FUIButton>("Content/Top/Help");

	}

	protected override void OnShow()
	{
		base.OnShow();
        Log.l(STime.getNowUnixTime());
		mModel = SummitPVPNetModel.Inst;

		SummitPVPNet.Inst.GetInfo(AutoChildView);

		UI_Close.OnClickCallback = OnClickClose;
		UI_Help.OnClickCallback = OnClickHelp;

		var body = GetWidgets<CommonUserTittle>(ViewInfo.DicGet("UserTitle"), find("Content/Top/UserTitle/Root").transform);
		body.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.SummitSignUp, Def.GoodsResType.Summit);


		if (mModel.NoClearAward != null)
		{
			GetWidgets<GalaxyRTPVPErrorBattleView>("GalaxyRTPVPView/GalaxyRTPVPErrorBattleView", view =>
			{
				view.NoClearAwardData = mModel.NoClearAward;
				view.ShowView(() =>
				{
					mModel.NoClearAward = null;
				});
			}, transform);
		}

	    // Uses the same 30-second offset as IsVisible. Once the season counts as started, the
	    // message box is scheduled EndTime minus that shifted time ahead.
	    var curTime = STime.getNowUnixTime() - 30;
        if (curTime >= SummitPVPNetModel.Inst.BeginTime)
        {
           
            DelayRun((SummitPVPNetModel.Inst.EndTime - curTime), () =>
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                {
                    btns = Lang.get("sureSpace"),
                    content = Lang.get("Summit_OverTips"),
                    callback = (t, args) =>
                    {
                        SummitPVPNet.Inst.GetInfo(null);
                        OnClickClose(null);
                    }
                });
            });
        }

		// After the delay from GetNextDaySeconds(5), shows a refresh tip, requests the info again
		// and rebuilds the child page.
		DelayRun(GameUtils.GetNextDaySeconds(5), ()=>
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FunRefresh"));
			SummitPVPNet.Inst.GetInfo(AutoChildView);
		});
	}

    
	public void AutoChildView()
	{
		// A closed round's reply carries no season data: no page (its box closes the view).
		if (mModel.CurFightChooseRoles == null)
			return;
		// The welcome page is shown when no hero is chosen and no fight role is set; otherwise the
		// home page is shown.
		if (mModel.CurFightChooseRoles.Length == 0 && mModel.CurFightRolesCount == 0)
			ChildView<SummitWelcomeView>();
		else
			ChildView<SummitHomeView>();
	}

    /// <summary>
    /// 设置子页面 SummitPVPNet/ 子页面名  异步加载并创建 创建后销毁上一个
    /// </summary>
    /// <typeparam name="T">SummitHomeView</typeparam>
    public void ChildView<T>(CallBack<T> call=null) where T : BaseViewWidgets
    {
        // The key drops the first six characters of the type name, e.g. SummitHomeView gives
        // HomeView. A cached prefab is instantiated at once; otherwise the page loads
        // asynchronously from SummitPVPNet/ plus the key.
        string key = typeof(T).Name.Substring(6);
        Transform prefab = ViewInfo.DicGet(key);
        if (prefab == null)
        {
            GetWidgets<T>("SummitPVPNet/" + key, v =>
            {
                // On the asynchronous path, the old page is destroyed only when the new one
                // arrives, so the area is not left empty while loading.
                if (CurChildView != null)
                {
                    Destroy(CurChildView.gameObject);
                }
                CurChildView = v;
                if (call != null)
                    call(v);

            }, UI_Widgets);
        }
        else
        {
            if (CurChildView != null)
                Destroy(CurChildView.gameObject);
            CurChildView = GetWidgets<T>(prefab, UI_Widgets);

            if (call != null)
                call((T)CurChildView);
        }
    }



    public void OnClickClose(GameObject go)
    {
        SummitPVPNet.Inst.CloseCenterServer();
        CloseAndDispatchFullView();
    }
	
	public void OnClickHelp(GameObject go)
	{
	    var ww = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["Help"], transform);
        ww.SetData(Config.getConfig<SummitHelpCfg>());
    }


}
