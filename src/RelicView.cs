/*
 * Hosts the relic screens and keeps one child widget at a time under Content/Widgets.
 * AutoChildView picks the child from model state: sign-up with no teams, the lobby with no room
 * selected, otherwise the room. On show it reconnects to the center server for signed-up players,
 * schedules a daily refresh and a close near the activity's end, and rebuilds the child view when
 * RelicBeLoot arrives.
 */
using UnityEngine;
public class RelicView : BaseView
{
    public Transform UI_Widgets;
    public FUIButton UI_Close,UI_Help;
    public BaseViewWidgets CurChildView;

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
        // Opening the view clears the LootCount red dot.
        RelicModel.Inst.SetRed(RelicModel.eRedType.LootCount,0);

        // Without team data there is no server session to reconnect, so the sign-up screen is
        // shown directly.
        if (RelicModel.Inst.TeamData == null)
            AutoChildView();
        else
            RelicNet.Inst.ConnectCenterServer(AutoChildView, 0);

        UI_Close.OnClickCallback = OnClickClose;
        UI_Help.OnClickCallback = OnClickHelp;

        GetWidgets<CommonUserTittle>(ViewInfo.DicGet("UserTitle"), find<Transform>("Content/Top/UserTitle/Root")).OnSetLabelType(Def.GoodsResType.rmb,Def.GoodsResType.money, Def.GoodsResType.Relic);

        // The delay is GetNextDaySeconds(8) plus 5 seconds. When it fires, a FunRefresh tip is
        // shown, the center server info is fetched again and the child view is rebuilt.
        DelayRun((GameUtils.GetNextDaySeconds(8) + 5), () =>{
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FunRefresh"));
            RelicNet.Inst.GetCenterServerInfo(AutoChildView);
        });

        // Fires 5 seconds before EndTime with a message box whose callback closes the view
        // whatever button is pressed.
        DelayRun((RelicModel.Inst.EndTime - STime.getNowUnixTime() - 5),()=> {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo(){
                btns=Lang.get("sureSpace"),content=Lang.get("OtherResActivityView_tips14"),
                callback=(int t,object[] args)=> {
                    OnClickClose(null);
                }
            });
        });

        AddEventListenerTarget(GlobalEvent.inst, eEventName.RelicBeLoot, args => {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, GameConfig.get<FeedBackCmdConfig>("center_cross_batlte_not_rank").content);
            AutoChildView();
        }, false, false);
    }
   

    public void AutoChildView()
    {
        if (RelicModel.Inst.TeamData == null)
            ChildView<RelicSignUpView>();
        else
        {
            if (RelicModel.Inst.CurSelectedRoom == -1) 
                ChildView<RelicLobbyView>();
            else
                ChildView<RelicRoomView>();
        }
    }

    public void ChildView<T>() where T:BaseViewWidgets
    {
        // Removes the first five characters of the type name, so "RelicLobbyView" becomes
        // "LobbyView". That name is the ViewInfo key and the asset path "Relic/LobbyView".
        string name = typeof(T).Name.Substring(5);
        var transf = ViewInfo.DicGet(name);
        // A child not yet in ViewInfo is loaded asynchronously with the UI locked. The old child
        // is destroyed only when the new one arrives, so the screen is never left empty.
        if (transf == null)
        {
            LockUI(this, true, "RelicView", 2f);
            GetWidgets<T>("Relic/" + name, v =>{
                if (CurChildView != null)
                {
                    GameObject.Destroy(CurChildView.gameObject);
                }

                CurChildView = v;
                LockUI(this, false, "RelicView", 0f);
            }, UI_Widgets);
        }
        else
        {
            if (CurChildView != null) GameObject.Destroy(CurChildView.gameObject);
            CurChildView = GetWidgets<T>(transf, UI_Widgets);
        }
    }

    public void OnClickClose(GameObject go)
    {
        // Resets the selected room so the next open starts at the lobby, and closes the center
        // server connection before the view closes.
        RelicModel.Inst.CurSelectedRoom = -1;
        RelicNet.Inst.CloseCenterServer();
        CloseAndDispatchFullView();
    }

    public void OnClickHelp(GameObject go)
    {
        var helpView = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["Help"],transform);
        helpView.SetData(Config.getConfig<RelicHelpCfg>());
    }
}
