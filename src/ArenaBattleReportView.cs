/*
 * Shows a list of arena battle reports as widgets in a grid, and brings the arena screen back when
 * closed. Awake finds the close button, the mask and the grid, and points the base close callback
 * at the same handler the close button uses. InitBattleReportView wires the buttons, adds one item
 * per report and asks the grid to lay them out.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaBattleReportView : BaseViewWidgets
{

    private FUIButton ClostBtn;
    private UIGrid reportRoot;
    private FUIButton maskBtn;


    protected override void Awake()
    {
        base.Awake();
        ClostBtn = Utils.FindObj<FUIButton>(this.transform, "BtnClose");
        maskBtn = Utils.FindObj<FUIButton>(this.transform, "Mask");

        reportRoot = this.transform.GetComponentInChildren<UIGrid>();

        this.CloseCallBack = this.OnCloseClick;
    }

    void AddReportItem(ArenaBattleReportInfo reportInfo)
    {
        // Each item is built from the widget named under the "item" key of ViewInfo and is
        // parented to the grid.
        ArenaReportItem reportItem = this.GetWidgets<ArenaReportItem>(this.ViewInfo.DicGet("item"), reportRoot.transform, null);
        reportItem.InitArenaReportItem(reportInfo);

    }

    public void InitBattleReportView(List<ArenaBattleReportInfo> reportInfos)
    {

        ClostBtn.OnClickCallback = OnCloseClick;
        // The mask's click handler is empty, so a mask click runs no code from this view.
        maskBtn.OnClickCallback = delegate (GameObject Go) { };
        foreach (ArenaBattleReportInfo reportInfo in reportInfos)
        {
            AddReportItem(reportInfo);
        }
        // Positions are recomputed once, after every item is added; an empty list leaves the grid
        // empty.
        reportRoot.repositionNow = true;

    }

    void OnCloseClick(GameObject go)
    {
        // The arena main view is shown again before this view closes, but only if it is still
        // registered.
        ArenaUIView view = Facade.getModuleView<ArenaController, ArenaUIView>();
        if (view != null)
            view.ShowHideUI(true);
        Close();
    }
}
