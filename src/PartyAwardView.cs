/*
 * Shows a panel with two tabs of claimable feast awards: join awards (type 1) and hold awards
 * (type 2) from ArmyFeastModel.inst. awardDataList and awardType record the selected tab.
 * awardUpdata reloads the FUIScrollView with that list's count, and its Init and UpdateItem events
 * create or reuse AwardItem rows, filled through awardShow. ArmyFeastViewRefreshAward, raised on
 * show and after a claim completes in AwardItem, drives awardUpdata. Point markers show which
 * lists still hold entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyAwardView : BaseViewWidgets
{
    [ViewComponentBindAttribute(AbsolutePath = "CloseBtn")]
    public FUIButton CloseBtn;
    [ViewComponentBindAttribute(AbsolutePath = "Content/PartyList")]
    public UIScrollView partyScrollView;
    [ViewComponentBindAttribute(AbsolutePath = "Content/PartyList")]
    public FUIScrollView fPartyScrollView;
    [ViewComponentBindAttribute(AbsolutePath = "Head")]
    public UISprite Head;
    [ViewComponentBindAttribute(AbsolutePath = "PartyToggleBtn")]
    public FUIButton PartyToggleBtn;
    [ViewComponentBindAttribute(AbsolutePath = "HeldToggleBtn")]
    public FUIButton HeldToggleBtn;
    [ViewComponentBindAttribute(AbsolutePath = "PartyToggleBtn/point")]
    public Transform PartyPoint;
    [ViewComponentBindAttribute(AbsolutePath = "HeldToggleBtn/point")]
    public Transform HeldPoint;
    [ViewComponentBindAttribute(AbsolutePath = "PartyToggleBtn/red")]
    public Transform Red1;
    [ViewComponentBindAttribute(AbsolutePath = "HeldToggleBtn/red")]
    public Transform Red2;

    /// <summary>
    /// Passed to every row as its claim type, so it must match the list in awardDataList: 1 for
    /// join, 2 for hold.
    /// </summary>
    private int awardType;
    /// <summary>
    /// Refers to the model's own list, not a copy, so entries AwardItem removes after a claim are
    /// gone on the next reload.
    /// </summary>
    private List<PartyAwardData> awardDataList;



    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();
        // The panel opens on the join tab, with the hold tab's red marker off.
        detectionPoint();
        Red2.gameObject.SetActive(false);
        awardDataList = ArmyFeastModel.inst.JoinAwardData;
        awardType = 1;
        PartyToggleBtn.OnClickCallback = partyBrn;
        HeldToggleBtn.OnClickCallback = HeldBtn;
        CloseBtn.OnClickCallback = ClickClose;
        // A row claim ends by dispatching this event, which reloads the current tab.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ArmyFeastViewRefreshAward, awardUpdata);
    }
    protected override void OnShow()
    {
        base.OnShow();
        // Raises the shared refresh event so listeners such as awardUpdata reload. The scroll
        // view's row events are hooked here and unhooked in OnDestroy.
        GlobalEvent.dispatch(eEventName.ArmyFeastViewRefreshAward);
        fPartyScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        fPartyScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        fPartyScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        fPartyScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }

    private void partyBrn(GameObject go)
    {
        // Switches to the join list and reloads. Red1 and Red2 are toggled so only the chosen
        // tab's marker shows.
        awardDataList = ArmyFeastModel.inst.JoinAwardData;
        awardType = 1;
        awardUpdata();
        detectionPoint();
        Red1.gameObject.SetActive(true);
        Red2.gameObject.SetActive(false);
    }

    private void HeldBtn(GameObject go)
    {
        // Switches to the hold list with claim type 2, reloads, and moves the red marker to this
        // tab.
        awardDataList = ArmyFeastModel.inst.HoldAwardData;
        awardType =  2;
        awardUpdata();
        detectionPoint();
        Red1.gameObject.SetActive(false);
        Red2.gameObject.SetActive(true);
    }
    private void detectionPoint()
    {
        // Each point marker shows whether its list has any entries, whichever tab is selected.
        if (ArmyFeastModel.inst.JoinAwardData.Count > 0)
        {
            PartyPoint.gameObject.SetActive(true);
        }
        else
        {
            PartyPoint.gameObject.SetActive(false);
        }
        if (ArmyFeastModel.inst.HoldAwardData.Count > 0)
        {
            HeldPoint.gameObject.SetActive(true);
        }
        else
        {
            HeldPoint.gameObject.SetActive(false);
        }
    }

    private void InitFuiScrollView(params object[] args)
    {

        // args[0] is the row index into awardDataList. A new AwardItem is created and filled, then
        // stored in nodeList under that index for the scroll view.
        int index = (int)args[0];
        AwardItem awardItem = GetWidgets<AwardItem>(this.ViewInfo.DicGet("item"), partyScrollView.transform, null);
        awardItem.awardShow(awardDataList[index], awardType,transform);
        fPartyScrollView.nodeList[index] = awardItem.gameObject;
    }
    
    private void UpdateFuiScrollView(params object[] args)
    {

        // args[1] is an existing row object being reused for another index, so its AwardItem is
        // simply refilled with that index's data.
        int index = (int)args[0];
        GameObject obj = (GameObject)args[1];
        AwardItem awardItem = obj.GetComponent<AwardItem>();
        awardItem.awardShow(awardDataList[index], awardType, transform);
    }

    private void awardUpdata(params object[] args)
    {
        // Drops all rows and reloads with the current list's count, so indices given to Init and
        // UpdateItem stay within awardDataList. The scroll content is then moved back to (0, 135,
        // 0).
        fPartyScrollView.cleanAll();
        fPartyScrollView.reLoad(awardDataList.Count);
        fPartyScrollView.transform.localPosition = new Vector3(0, 135, 0);
    }

    private void ClickClose(GameObject go)
    {
        this.Close();
    }
    
}
