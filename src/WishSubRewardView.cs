/*
 * Popup listing wish-tree sub-rewards as WishSubRewardItem rows in a scroll view.
 * RefreshScrollContent builds the ordered id list from WishTreeModel.SubAwardDic and reloads the
 * scroll view with its count. The row callbacks create or reuse a row and hand it the id at that
 * index, together with the player's current wish value. Rows call RefreshScrollContent back after
 * a claim to reorder the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WishSubRewardView : BaseViewWidgets
{
    /// <summary>
    /// Reward ids in display order; both scroll callbacks index into this list.
    /// </summary>
    List<string> m_itemList = new List<string>();
    private GameObject wishSubItem;

    [ViewComponentBind(AbsolutePath = "Content")]
    public Transform UI_Content;
    [ViewComponentBind(AbsolutePath = "Content/")]
    public GameObject UI_Mask;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_CloseBtn;
    [ViewComponentBind(ParentPath = "Content/ScrollRoot")]
    public FUIScrollView UI_ScrollView;

    public override void Init()
    {
        base.Init();

        // The row template is hidden so that only the clones made by GetWidgets appear.
        wishSubItem = ViewInfo.TransfDic["WishSubItem"].gameObject;
        wishSubItem.SetActive(false);

        RefreshScrollContent();
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }
    

    protected override void OnShow()
    {
        base.OnShow();
        // The close button also dispatches eCommonEvent.Close with false, while a click on the
        // mask only closes the view.
        UI_CloseBtn.OnClickCallback = delegate(GameObject Go)
        {
            Close();
            DispatchEvent(eCommonEvent.Close, false);
        };

        UIEventListener.Get(UI_Mask).onClick = (go) =>
            {
                Close();
            };
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        UI_ScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_ScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }

    #region scrollview

    void InitFuiScrollView(params object[] args)
    {
        int index = (int)args[0];
        var wishSub = GetWidgets<WishSubRewardItem>(wishSubItem.transform, UI_ScrollView.transform);
        wishSub.gameObject.SetActive(true);
        WishTreeModel wishModel = WishTreeModel.inst;
        // When the model is missing or the index is beyond m_itemList, the row is left
        // uninitialized but is still stored in nodeList.
        if (wishModel != null && m_itemList.Count > index)
        {
            wishSub.InitWishRewardItem(m_itemList[index], wishModel.OwnCurWishVal,this);
        }
        GameObject g = wishSub.gameObject;
        UI_ScrollView.nodeList[index] = g;        
    }

    void UpdateFuiScrollView(params object[] args)
    {
        int index = (int)args[0];
        GameObject gameObj = (GameObject)args[1];
        gameObj.SetActive(true);
        WishSubRewardItem wishSub = gameObj.GetComponent<WishSubRewardItem>();
        WishTreeModel wishModel = WishTreeModel.inst;
        if (wishModel != null && m_itemList.Count > index)
        {
            wishSub.InitWishRewardItem(m_itemList[index], wishModel.OwnCurWishVal,this);
        }
    }

    public void RefreshScrollContent()
    {
        if (UI_ScrollView.nodeList != null)
        {
            UI_ScrollView.cleanAll();
        }

        WishTreeModel wishModel = WishTreeModel.inst;
        // Without a model the old nodes are cleared but nothing is reloaded.
        if (wishModel == null) { return; }
        m_itemList.Clear();
        List<WishAwardData> NotCompletedWishAwardDataList = new List<WishAwardData>();
        List<WishAwardData> CompletedWishAwardDataList = new List<WishAwardData>();
        List<WishAwardData> AlreadyGetWishAwardDataList = new List<WishAwardData>();
        foreach (var v in wishModel.SubAwardDic)
        {
            // Rewards fall into three groups: unclaimed ones whose condition is strictly below the
            // wish value, other unclaimed ones (including a condition equal to it), then claimed
            // ones. With a wish value of 50, unclaimed conditions 30 and 50, and a claimed 20, the
            // order is 30, 50, 20.
            if (v.Value.condition < wishModel.OwnCurWishVal && !v.Value.isAlreadyGet)
            {
                NotCompletedWishAwardDataList.Add(v.Value);
            }
            else
            {
                if (v.Value.isAlreadyGet)
                {
                    AlreadyGetWishAwardDataList.Add(v.Value);
                }
                else
                {
                    CompletedWishAwardDataList.Add(v.Value);
                }
            }
        }

        // Each group is sorted by ascending condition before being appended, so the group order is
        // kept.
        NotCompletedWishAwardDataList = NotCompletedWishAwardDataList.OrderBy((a) => a.condition).ToList();
        CompletedWishAwardDataList = CompletedWishAwardDataList.OrderBy((b) => b.condition).ToList();
        AlreadyGetWishAwardDataList = AlreadyGetWishAwardDataList.OrderBy((c) => c.condition).ToList();

        foreach (var v in NotCompletedWishAwardDataList)
        {
            m_itemList.Add(v.id);
        }
        foreach (var v in CompletedWishAwardDataList)
        {
            m_itemList.Add(v.id);
        }
        foreach (var v in AlreadyGetWishAwardDataList)
        {
            m_itemList.Add(v.id);
        }

        UI_ScrollView.reLoad(m_itemList.Count);

        // Springs the panel back to its zero position with strength 8 after the reload.
        SpringPanel.Begin(UI_ScrollView.gameObject, Vector3.zero, 8f);
    }
    #endregion
}
