/*
 * Shows a small popup with two routes, Sharaso and Level; ResetPos places it and a click on the
 * mask dismisses it. Each route records a history handler for the current hero role, picking the
 * StarLife variant, which carries the Nebula field, when StarLifeView is showing. It then
 * dispatches a show event that carries a SyncUiEvent. That event's completion call tears down the
 * current views and destroys the HeroBgView entry.
 */
using UnityEngine;

public class GetStardustView : BaseViewWidgets
{
    private FUIButton Sharaso;

    private FUIButton Level;
    
    private FUIButton maskBtn;

    private Transform Container;

    public NebulaData Nebula;

    protected override void Awake()
    {
        base.Awake();
        Container = transform.Find("Container");
        
        Sharaso = Container.Find("Sharaso").GetComponent<FUIButton>();

        Level = Container.Find("Level").GetComponent<FUIButton>();

        maskBtn = transform.Find("mask").GetComponent<FUIButton>();
    }

    public void ResetPos(Vector3 pos)
    {
        Container.localPosition = pos;
    }

    protected override void Start()
    {
        base.Start();

        maskBtn.OnClickCallback = go=> Close();
        
        Sharaso.OnClickCallback = go =>
        {
            
            // The Sharaso route is gated by the function-open check. While the feature is closed,
            // only its tip text is shown, at Vector3.zero.
            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sharasojyu))
            {
                var funopendata = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Sharasojyu);
                GlobalEvent.dispatch(eEventName.SmallTipsShow, funopendata.TipStr, Vector3.zero);
            }
            else
            {
                if (RootView.GetShowedWidgets("StarLifeView", true))
                {
                    RootView.SetHistoryHandler<GetStardustViewHistoryHandler_MicStarLifeToSharasojyu>(
                        HeroRoleModel.inst.mRoleData.Sid, Nebula);
                    RootView.HistoryHandler.IsDispatchShowEvent = false;
                }
                else
                {
                    RootView.SetHistoryHandler<GetStardustViewHistoryHandler_MicToSharasojyu>(
                        HeroRoleModel.inst.mRoleData.Sid);
                    RootView.HistoryHandler.IsDispatchShowEvent = false;
                }

                SyncUiEvent ssue = new SyncUiEvent();
                // The completion call is added before the event goes out, and TryFinish is called
                // after it, so every handler receives the event before any finish attempt. On
                // completion, HeroBgView is removed from both showViewDic and showViewList before
                // its GameObject is destroyed.
                ssue.Combiner.AddCompletionCall(() => {
                    RootView.Close();
                    if(showViewDic.ContainsKey("HeroBgView")) {
                        var tempView = showViewDic["HeroBgView"];
                        showViewDic.Remove("HeroBgView");
                        if(showViewList.Contains(tempView))
                            showViewList.Remove(tempView);
                        Destroy(tempView.gameObject);
                    }
                });
                GlobalEvent.dispatch(eEventName.SharasojyuShow, ssue);
                ssue.TryFinish();
                
            }
        };

        // Level has no function-open check. Its completion dispatches HeroRoleClose instead of
        // closing RootView.
        Level.OnClickCallback = go =>
        {
            if (RootView.GetShowedWidgets("StarLifeView", true))
            {
                RootView.SetHistoryHandler<GetStardustViewHistoryHandler_MicStarLifeToLevel>(
                    HeroRoleModel.inst.mRoleData.Sid, Nebula);
                RootView.HistoryHandler.IsDispatchShowEvent = false;
            }
            else
            {
                RootView.SetHistoryHandler<GetStardustViewHistoryHandler_MicToLevel>(
                    HeroRoleModel.inst.mRoleData.Sid);
                RootView.HistoryHandler.IsDispatchShowEvent = false;
            }

            SyncUiEvent ssue = new SyncUiEvent();
            ssue.Combiner.AddCompletionCall(() => {
                GlobalEvent.dispatch(eEventName.HeroRoleClose);
                if(showViewDic.ContainsKey("HeroBgView")) {
					var tempView = showViewDic["HeroBgView"];
					showViewDic.Remove("HeroBgView");
					if(showViewList.Contains(tempView))
						showViewList.Remove(tempView);
					Destroy(tempView.gameObject);
				}
            });
            GlobalEvent.dispatch(eEventName.LevelShow, ssue);
            ssue.TryFinish();
        };
    }
}
