/*
 * Hosts the equipment-card screen and keeps one child panel at a time under Content/Widgets. On
 * show it picks the panel from the model: the lottery panel once its info has loaded, the bag
 * panel filled with the card list when the screen was opened from the bag, or the home panel.
 * Closing clears those model settings.
 */
using UnityEngine;

public class RoleEquipCardView : BaseView {
    public Transform UI_Widgets;
    public BaseViewWidgets CurChildView;
    public RoleEquipCardModel Model;
    protected override void Awake()
    {
        base.Awake();
        UI_Widgets = find<Transform>("Content/Widgets");
    }
    protected override void OnShow()
    {
        base.OnShow();
        Model = RoleEquipCardModel.Inst;
        AutoChildView();
    }

    public void AutoChildView()
    {
        if (Model.DefaultView != null)//如果是默认界面跳转 进入默认界面
        {
            // The lottery panel opens only after CardLotteryInfo succeeds, so its model fields are
            // set first.
            if (Model.DefaultView == typeof(RoleEquipCard.CardLotteryView))
            {
                GameNetBase.getNet<RoleEquipCardNet>().CardLotteryInfo(((num) =>
                {
                    ChildView<RoleEquipCard.CardLotteryView>();
                }));
            }
        }
        else if (Model.SourceView == typeof(BagItemView))
            ChildView<RoleEquipCard.BagView>(v => v.InitData(RoleEquipCardModel.Inst.CardList,typeof(BagItemView)));
        else
            ChildView<HomeView>();//否则进入主界面
    }
    public void ChildView<T>(CallBack<T> call = null) where T : BaseViewWidgets
    {
        string wname = typeof(T).Name;
        // A cached transform for the panel's type name lets the panel be built at once. Otherwise
        // it is loaded by path, and the old panel is destroyed only when the new one arrives.
        Transform tf = ViewInfo.DicGet(wname);
        if (tf == null)
        {
            GetWidgets<T>("RoleEquipCard/" + wname, (v) =>
            {
                if (CurChildView != null)
                {
                    Destroy(CurChildView.gameObject);
                }
                CurChildView = v;
                if (call != null) call(v);
            }, UI_Widgets, true);
        }
        else
        {
            if (CurChildView != null) Destroy(CurChildView.gameObject);
            CurChildView = GetWidgets<T>(tf, UI_Widgets);
            if (call != null) call(CurChildView as T);
        }
    }
    public void OnClickClose(GameObject go)
    {
        SyncUiEvent ue = new SyncUiEvent();
        CloseAndDispatchFullView(ue);
        ue.TryFinish();
        // Clearing these makes the next show fall through to HomeView unless a caller sets them
        // again.
        Model.DefaultView = null;
        Model.SourceView = null;
        RoleEquipCardModel.Inst.roleSid=string.Empty;
    }
    public void OnClickHelp(GameObject go)
    {
        var w = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["Help"], transform);
        w.SetData(Config.getConfig<RoleEquipCardMainHelpCfg>());
    }

}
