/*
 * Drives one global reward box in the wish tree screen. InitBoxItem stores the box key and its
 * owning view. SetItemData looks the box up in WishTreeModel.inst.GlobalAwardDic and switches the
 * open, closed and highlight objects from the claimed flag and the personal and global wish
 * values. A click either asks the model to grant the reward or opens a confirm dialog that
 * previews it. After a grant, the widget shows the awards, redraws itself, then refreshes the
 * global values and the WishTreeView.
 */
using System;
using UnityEngine;




using Lorbebex;


using Object = System.Object;

public class WishBoxItem : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "WishVal")]
    public FUILabel UI_WishValue;

    [ViewComponentBind(AbsolutePath = "BoxOpen")]
    public GameObject UI_BoxOPen;

    [ViewComponentBind(AbsolutePath = "BoxClose")]
    public GameObject UI_BoxClose;

    [ViewComponentBind(AbsolutePath = "Tx")]
    public GameObject UI_BoxTx;

    public string boxID = string.Empty;
    private FUIButton UI_BoxBtn = null;
    private BaseView currentView = null;
    private WishGlobalAwardData globalAwardData = null; 

    public override void Init()
    {
        base.Init();
        // The button sits on this widget's own object and is read here, so Init must run before
        // InitBoxItem, which assigns its click callback.
        UI_BoxBtn = transform.GetComponent<FUIButton>();
    }

    /// <summary>
    /// 部件设置
    /// </summary>
    public void InitBoxItem(string boxID,BaseView currentView)
    {
        // Either early return leaves the key, view and click handler untouched, so the widget
        // keeps whatever it had before.
        if (string.IsNullOrEmpty(boxID))
        {
            return;
        }
        if (currentView == null)
        {
            return;
        }
        this.currentView = currentView;
        this.boxID = boxID;
        SetItemData(boxID);
        UI_BoxBtn.OnClickCallback = OnClickBoxItem;
    }

    /// <summary>
    /// 设置当前宝箱的信息
    /// </summary>
    public void SetItemData(string currentBoxID)
    {
        if (string.IsNullOrEmpty(currentBoxID))
        {
            return;
        }
        WishTreeModel wishModel = WishTreeModel.inst;
        WishGlobalAwardData waData = null;
        if (wishModel == null)
        {
            return;
        }
        if (wishModel.GlobalAwardDic.TryGetValue(currentBoxID,out waData))
        {
            globalAwardData = waData;
        }
        else
        {
            Log.l(string.Format("Can`t find data at WishModel.GlobalAwardDic with Ket{0}", currentBoxID));
        }
        // A missing key only logs, so a widget set earlier keeps and redraws its previous box
        // data; one never set stops here.
        if (globalAwardData == null)
        {
            return;
        }
        UI_WishValue.text = globalAwardData.globalCondition.ToString();
        if (!globalAwardData.isAlreadyGet)
        {
            UI_BoxClose.SetActive(true);
            UI_BoxOPen.SetActive(false);
            // The highlight needs both thresholds: own 50 against userCondition 40 passes, but all
            // 900 against globalCondition 1000 fails, so it stays hidden.
            if (wishModel.OwnCurWishVal >= globalAwardData.userCondition && wishModel.AllCurWishVal >= globalAwardData.globalCondition)
                UI_BoxTx.SetActive(true);
            else 
                UI_BoxTx.SetActive(false);
        }
        else
        {
            UI_BoxTx.SetActive(false);
            UI_BoxClose.SetActive(false);
            UI_BoxOPen.SetActive(true);
        }
    }

    /// <summary>
    /// 宝箱点击事件处理
    /// </summary>
    public void OnClickBoxItem(GameObject gameObj)
    {
        WishTreeModel wishModel = WishTreeModel.inst;
        if (wishModel == null)
        {
            return;
        }
        // This uses the same test as the highlight plus the unclaimed flag; a locked or already
        // claimed box goes to the preview dialog instead.
        if (wishModel.AllCurWishVal >= globalAwardData.globalCondition && wishModel.OwnCurWishVal >= globalAwardData.userCondition && !globalAwardData.isAlreadyGet)
        {
            wishModel.GetGlobalReward(boxID, () =>
            {
                var view = currentView.GetWidgets<CommonGetAwardView>(currentView.ViewInfo.TransfDic["AwardsShow"], currentView.transform);
                view.ShowAwards(globalAwardData.rewardList);
                // The redraw runs inside the grant callback, so the box only shows as open after
                // the model reports success; the full view refresh waits for a second, nested
                // update.
                SetItemData(boxID);
                wishModel.UpdateGloabalWishValue(() =>
                {
                    BaseView.getView<WishTreeView>().RefreshView();
                });
            });
        }
        else
        {
            WishConfirmView confirmView = currentView.GetWidgets<WishConfirmView>(currentView.ViewInfo.TransfDic["WishConfirmView"], currentView.transform);
            confirmView.ShowConfirmView(globalAwardData.rewardList, eConfirmViewType.TotleValueReward, this,boxID);
        }
    }
}
