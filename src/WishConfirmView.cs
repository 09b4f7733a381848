/*
 * Shows a confirmation popup with a scrolling list of awards, in one of three modes chosen by
 * eConfirmViewType. Each ShowConfirmView overload stores the award list, mode and opening view in
 * fields. It then calls InitViewData, which fills the labels and picks the confirm-button handler,
 * and InitAwardItemList, which sizes the scroll view. The scroll view's Init and UpdateItem
 * events, registered in Init and removed in OnDestroy, call back to build or refill rows from
 * awardData by index. The present and get-gift handlers send a request to WishTreeModel, close the
 * popup, and refresh the opening view and WishTreeView inside the model's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 所有需要确认按钮的packageView (情景一）
/// </summary>
public class WishConfirmView : BaseViewWidgets
{
    /// <summary>
    /// Backdrop object; Init attaches a click listener to it that closes the popup.
    /// </summary>
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public GameObject UI_Mask;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Title/Name")]
    public FUILabel UI_TitleName;

    [ViewComponentBindAttribute(AbsolutePath = "Content/ConfirmBtn/Desc")]
    public FUILabel UI_BtnDesc;

    [ViewComponentBindAttribute(AbsolutePath = "Content/TopDesc")]
    public FUILabel UI_TopDesc;

    [ViewComponentBindAttribute(AbsolutePath = "Content/TopDesc/TopVal")]
    public FUILabel UI_TopVal;

    [ViewComponentBindAttribute(AbsolutePath = "Content/BottomDesc")]
    public FUILabel UI_BottomDesc;

    [ViewComponentBindAttribute(AbsolutePath = "Content/BottomDesc/BottomVal")]
    public FUILabel UI_BottomVal;

    [ViewComponentBindAttribute(AbsolutePath = "Content/ConfirmBtn")]
    public FUIButton UI_ConfirmBtn;

    [ViewComponentBindAttribute(AbsolutePath = "Content/AlreadyGetBtn")]
    public GameObject UI_AlreadyGetBtn;


    [ViewComponentBindAttribute(AbsolutePath = "Content/ScrollRoot/ScrollView")]
    public FUIScrollView UI_FScrollView;

    /// <summary>
    /// Mode set by the last ShowConfirmView call; None makes InitViewData return before touching
    /// any label or button.
    /// </summary>
    private eConfirmViewType currentViewType;
    /// <summary>
    /// Wish slot sent to WishTreeModel by the present and get-gift handlers; the boxID overload
    /// does not assign it, so it keeps the value from an earlier call.
    /// </summary>
    private eWishItemType currentWishType;
    /// <summary>
    /// Assigned only by the five-argument overload and sent with the present request.
    /// </summary>
    private string presentItemID;
    /// <summary>
    /// View that opened the popup; the click handlers read its components, templates and transform
    /// after the model replies.
    /// </summary>
    private BaseView currentView;

    /// <summary>
    /// Rows of the scroll list; each ShowConfirmView call assigns the caller's list by reference,
    /// so that list is shared rather than copied.
    /// </summary>
    private List<AwardData> awardData = new List<AwardData>();

    public override void Init()
    {
        base.Init();

        UIEventListener.Get(UI_Mask).onClick = (go) => {
            Close();
        };

        // Both row callbacks index into awardData, so the list must not shrink after reLoad unless
        // reLoad is called again with the new count.
        UI_FScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_FScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unregisters the same delegates added in Init, so the scroll view keeps no callbacks into
        // the destroyed widget.
        UI_FScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_FScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }

    /// <summary>
    /// 在本view中弹出confirmView （情景一）
    /// </summary>
    /// <param name="awardData"></param>
    /// <param name="viewType"></param>
    /// <param name="viewWidgets"></param>
    /// <param name="wishType"></param>
    public void ShowConfirmView(List<AwardData> awardData, eConfirmViewType viewType, BaseView viewWidgets, eWishItemType wishType)
    {
        // A null list leaves the popup's fields, labels and rows exactly as the previous call set
        // them.
        if (awardData != null)
        {
            this.awardData = awardData;
            currentViewType = viewType;
            currentWishType = wishType;
            currentView = viewWidgets;
            // Passing string.Empty as boxID skips the claim-state button toggling in the
            // total-value branch of InitViewData.
            InitViewData(string.Empty);
            InitAwardItemList();
        }
    }

    /// <summary>
    /// 在本view中弹出confiView   （情景二）
    /// </summary>
    /// <param name="awardData"></param>
    /// <param name="viewType"></param>
    /// <param name="viewWidgets"></param>
    /// <param name="boxID"></param>
    public void ShowConfirmView(List<AwardData> awardData, eConfirmViewType viewType, BaseView viewWidgets, string boxID)
    {
        if (awardData != null)
        {
            this.awardData = awardData;
            currentViewType = viewType;
            currentView = viewWidgets;
            // boxID keys WishTreeModel.GlobalAwardDic in InitViewData, which reads the claim flag
            // and both condition values from it.
            InitViewData(boxID);
            InitAwardItemList();
        }
    }

    /// <summary>
    /// 在本view中弹出confirmView （情景一）膜拜
    /// </summary>
    /// <param name="awardData"></param>
    /// <param name="viewType"></param>
    /// <param name="viewWidgets"></param>
    /// <param name="wishType"></param>
    public void ShowConfirmView(List<AwardData> awardData, eConfirmViewType viewType, BaseView viewWidgets, eWishItemType wishType, string presentItemID)
    {
        if (awardData != null)
        {
            this.awardData = awardData;
            currentViewType = viewType;
            currentView = viewWidgets;
            currentWishType = wishType;
            this.presentItemID = presentItemID;
            InitViewData(string.Empty);
            InitAwardItemList();
        }
    }

    /// <summary>
    /// 数据显示相关 根据ViewType区分
    /// </summary>
    private void InitViewData(string boxID)
    {
        // None returns before the already-got object is hidden, so the buttons keep their previous
        // state.
        if (currentViewType == eConfirmViewType.None)
            return;
        WishTreeModel model = WishTreeModel.inst;
        // Hidden by default; only the total-value mode with a non-empty boxID can show it again.
        UI_AlreadyGetBtn.SetActive(false);
        if (currentViewType == eConfirmViewType.TotleValueReward)
        {
            if (!string.IsNullOrEmpty(boxID))
            {
                bool greaterThanCondition = false;
                WishGlobalAwardData globalAwardData = null;
                // A box missing from the dictionary leaves greaterThanCondition false. For
                // example, isAlreadyGet false shows ConfirmBtn, while isAlreadyGet true or no
                // entry shows UI_AlreadyGetBtn instead.
                if (model.GlobalAwardDic.TryGetValue(boxID, out globalAwardData))
                {
                    greaterThanCondition = !globalAwardData.isAlreadyGet;
                }
                if (greaterThanCondition)
                {
                    UI_ConfirmBtn.gameObject.SetActive(true);
                    UI_AlreadyGetBtn.SetActive(false);
                }
                else
                {
                    UI_ConfirmBtn.gameObject.SetActive(false);
                    UI_AlreadyGetBtn.SetActive(true);
                }
            }
        }
        switch (currentViewType)
        {
            case eConfirmViewType.PrersentConfirm:
                // Reads only the first award, so this mode needs a list with at least one entry.
                ItemData presentItemData = awardData[0].mItemData;
                // The owned count is looked up in the bag by the award's sid; an item not in the
                // bag shows 0.
                ItemData presentItem = BagModel.inst.GetItemBySid(presentItemData.sid);
                int itemCount = 0;
                if (presentItem == null)
                    itemCount = 0;
                else
                    itemCount = presentItem.count;
                UI_TitleName.text = Lang.get("WishTree_Tips11");
                UI_TopDesc.text = Lang.get("WishTree_Tips12");
                
                UI_TopVal.text = string.Empty;
                // Label positions are set per mode and not reset elsewhere, so a position set by
                // an earlier mode stays on the reused label until another mode sets it again.
                UI_BottomDesc.transform.localPosition = new Vector3(11f, -76f, 0f);
                UI_BottomDesc.text = Lang.get("WishTree_Tips13");
                UI_BottomVal.text = itemCount.ToString();
                UI_BtnDesc.text = Lang.get("WishTree_Confirm");
                // The confirm callback is reassigned in every mode, so only the handler of the
                // mode last shown fires.
                UI_ConfirmBtn.OnClickCallback = OnclickPresentGift;
                break;

            case eConfirmViewType.TotleValueReward:
                int globalCondition = 0;
                int userCondition = 0;
                WishGlobalAwardData totalAwardData = null;
                // A boxID missing from GlobalAwardDic leaves both values displayed as 0.
                if (model.GlobalAwardDic.TryGetValue(boxID, out totalAwardData))
                {
                    globalCondition = totalAwardData.globalCondition;
                    userCondition = totalAwardData.userCondition;
                }
                UI_TitleName.text = Lang.get("WishTree_Tips15");
                UI_TopDesc.transform.localPosition = new Vector3(-30f, 126f, 0f);

                UI_TopDesc.text = Lang.get("WishTree_Tips16");
                UI_TopVal.text = globalCondition.ToString();
                UI_BottomDesc.transform.localPosition = new Vector3(62f, -76f, 0f);
                UI_BottomDesc.text = Lang.get("WishTree_Tips17");
                UI_BottomVal.text = userCondition.ToString();
                UI_BtnDesc.text = Lang.get("ClothTrialView_tips11");
                UI_ConfirmBtn.OnClickCallback = OnclickTotalValueReward;
                break;

            case eConfirmViewType.GetGiftConfirm:
                string userName = string.Empty;
                MyWishData myData = null;
                // MyWishRewardData is keyed by wish slot; without an entry the name argument
                // passed to Lang.get is empty.
                if (model.MyWishRewardData.TryGetValue(currentWishType, out myData))
                {
                    userName = myData.userName;
                }
                UI_TitleName.text = Lang.get("WishTree_Tips28");
                UI_TopDesc.text = Lang.get("WishTree_Tips19", userName);
                UI_TopVal.text = string.Empty;
                UI_BottomDesc.text = string.Empty;
                UI_BottomVal.text = string.Empty;
                UI_BtnDesc.text = Lang.get("ScriptLang_606");
                UI_ConfirmBtn.OnClickCallback = OnclickGetGiftConfirm;
                break;

            default:
                break;
        }
    }

    private void InitAwardItemList()
    {
        // Only sets the row count; row contents come from InitFuiScrollView and
        // UpdateFuiScrollView.
        UI_FScrollView.reLoad(awardData.Count);
    }

    private void InitFuiScrollView(params object[] args)
    {
        // args[0] is the row index into awardData.
        var index = (int)args[0];

        // Clones the CommonItem template registered in ViewInfo.TransfDic under the scroll view's
        // transform.
        var item = GetWidgets<CommonItem>(ViewInfo.TransfDic["CommonItem"], UI_FScrollView.transform,null);
        ItemUtils.LoadAwardItem(item, awardData[index], new GeneralCommonInfo { C_IsClick = true, C_Scroll = true }, (itemObj, info) =>
        {

        });

        var go = item.gameObject;
        go.SetActive(true);

        // Stores the new row in the scroll view's nodeList slot for this index, then resets the
        // UIScrollView position so the list is laid out from its start.
        UI_FScrollView.nodeList[index] = go;
        UI_FScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// SyncList callback: it fills the existing row object args[1] again in place.
    /// </summary>
    private void UpdateFuiScrollView(params object[] args)
    {
        var index = (int)args[0];

        // The reused object must carry a CommonItem component, which holds for rows built by
        // InitFuiScrollView.
        var item = ((GameObject)args[1]).GetComponent<CommonItem>();
        ItemUtils.LoadAwardItem(item, awardData[index], new GeneralCommonInfo { C_IsClick = true, C_Scroll = true }, (itemObj, info) =>
        {

        });

        var go = item.gameObject;
        go.SetActive(true);
    }

    #region 膜拜按钮点击事件

    /// <summary>
    /// Sends the present request for currentWishType and presentItemID and closes without waiting;
    /// the refreshes run later inside the model's callback.
    /// </summary>
    private void OnclickPresentGift(GameObject gameObj)
    {
        WishTreeModel wishModel = WishTreeModel.inst;
        // A null model skips the request and also leaves the popup open.
        if (wishModel != null)
        {
            wishModel.PresentWishReward(currentWishType, presentItemID, () =>
            {
                // When the opening view has a WishPresentGiftView, its tab list is reloaded so
                // counts reflect the present.
                WishPresentGiftView viewWidgets = currentView.GetComponent<WishPresentGiftView>();
                if (viewWidgets != null)
                {
                    viewWidgets.RefreshViewContent();
                }
                //刷新许愿树显示界面数据
                WishTreeView wishRootView = BaseView.getView<WishTreeView>();
                if (wishRootView != null)
                {
                    // Global wish values are updated first, and WishTreeView redraws only inside
                    // that second callback.
                    wishModel.UpdateGloabalWishValue(() => { wishRootView.RefreshView(); });
                }

            });
            Close();
        }

    }

    #endregion

    private void OnclickTotalValueReward(GameObject gameObj)
    {
                // Only closes the popup; this mode sends no request.
                Close();
    }

    private void OnclickGetGiftConfirm(GameObject gameObj)
    {
        // A null opening view or missing 'AwardsShow' template returns before Close, so the popup
        // stays open.
        if (currentView == null)
            return;
        Transform showAwards = currentView.ViewInfo.TransfDic["AwardsShow"];
        if (showAwards == null)
        {
            Log.l("Can`t find 'AwardsShow' under available view");
            return;
        }
        WishTreeView WTView = BaseView.getView<WishTreeView>();
        WishTreeModel wishModel = WishTreeModel.inst;
        // Without a model or an open WishTreeView no request is sent, but the popup still closes
        // below.
        if (wishModel != null && WTView != null)
        {
            wishModel.GetGiftReward(currentWishType, () =>
            {
                // The award panel is cloned from the opening view's template and parented under
                // that view rather than this popup.
                var commonGetAward = currentView.GetWidgets<CommonGetAwardView>(showAwards, currentView.transform);
                commonGetAward.ShowAwards(awardData);
                // The state index is the slot's numeric value minus one; for example, a slot with
                // value 1 marks WishState[0] as getted.
                wishModel.WishState[(int)currentWishType - 1] = eWishState.getted;
                wishModel.UpdateGloabalWishValue(() => { WTView.RefreshView(); });
            });
        }
        Close();
    }
}
