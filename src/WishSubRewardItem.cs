/*
 * One row of the wish-tree sub-reward list, showing a reward threshold, its items in a nested
 * scroll view and a claim button. InitWishRewardItem looks the reward up in WishTreeModel by id,
 * derives a claim status from the player's wish value, reloads the nested list and sets the
 * buttons to match. Claiming goes through the model. On success the row, its parent
 * WishSubRewardView, the global wish value and WishTreeView are refreshed in turn, and the granted
 * items are shown. Nested item widgets are built from the parent's "RewardItem" template.
 */
using System;
using UnityEngine;
using System.Linq;

public class WishSubRewardItem : BaseViewWidgets
{
    /// <summary>
    /// None means the threshold is not reached, Get means the reward can be claimed, and AlreadyGet
    /// means it has been claimed.
    /// </summary>
    public enum eRewardGetStatus 
    { 
        None,
        Get,
        AlreadyGet,
    }
    [ViewComponentBind(AbsolutePath = "Condition/Number")]
    public FUILabel UI_Number;

    [ViewComponentBind(AbsolutePath = "GetBtn")]
     public FUIButton UI_GetBtn;

    [ViewComponentBind(AbsolutePath = "AlreadyGetBtn")]
    public GameObject UI_AlreadyGetBtn;

    [ViewComponentBind(AbsolutePath = "ScrollRoot/ScrollView")]
    public FUIScrollView UI_ScrollView;

    private eRewardGetStatus curRewardStatus = eRewardGetStatus.None;
   
    private WishAwardData rewardData;

    private WishSubRewardView root;

    private string itemID;



    public override void Init()
    {
        base.Init();
        curRewardStatus = eRewardGetStatus.None;
        UI_GetBtn.OnClickCallback = OnClickGetBtn;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        UI_ScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitCommonItemList);
        UI_ScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateCommonItemList);
    }

    /// <summary>
    /// An empty id leaves the row untouched. itemID is stored before UpdateItemData because that
    /// method looks the reward up by the field. rewardData must be set before ShowRewardItems reads
    /// its list count.
    /// </summary>
    public void InitWishRewardItem(string itemID, int currentValue, WishSubRewardView rootView)
    {
        if (string.IsNullOrEmpty(itemID))
        {
            return;
        }

        root = rootView;
        this.itemID = itemID;
        UpdateItemData(currentValue, itemID);
        ShowRewardItems();
        UpdateViewWithStatus();
       
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.Init, InitCommonItemList);
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateCommonItemList);
    }

    /// <summary>
    /// Status rule: a value below the condition gives None; otherwise a claimed reward gives
    /// AlreadyGet and an unclaimed one gives Get. With condition 100 and value 120, an unclaimed
    /// reward becomes Get. An unknown id or a missing model leaves rewardData and the status as
    /// they were.
    /// </summary>
    private void UpdateItemData(int currentValue,string id)
    {
        WishTreeModel wishModel = WishTreeModel.inst;
        if (wishModel == null)
        {
            return;
        }

        WishAwardData wishReward = null;
        if (wishModel.SubAwardDic.TryGetValue(itemID, out wishReward))
        {
            rewardData = wishReward;
            if (currentValue < wishReward.condition)
            {
                curRewardStatus = eRewardGetStatus.None;
            }
            else
            {
                if (wishReward.isAlreadyGet)
                {
                    curRewardStatus = eRewardGetStatus.AlreadyGet;
                }
                else
                {
                    curRewardStatus = eRewardGetStatus.Get;
                }
            }
            UI_Number.text = wishReward.condition.ToString();
        }     
    }


    void InitCommonItemList(params object[] args)
    {
        int index = (int)args[0];
        // A new item widget is created from the parent's template under this row's scroll view. It
        // is stored in nodeList so that later updates can reuse it.
        CommonItem commonItem = root.GetWidgets<CommonItem>(root.ViewInfo.TransfDic["RewardItem"], UI_ScrollView.transform);
        ItemUtils.LoadAwardItem(commonItem,
                                rewardData.rewardList[index],
                                new GeneralCommonInfo { C_IsClick = true, C_Scroll = true},
                                (go, info) =>
                                {                                                                     
                                });

        var go1 = commonItem.gameObject;
        go1.SetActive(true);
        UI_ScrollView.nodeList[index] = go1;
        UI_ScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Reuses the GameObject handed in by the scroll view and loads the reward at index into it.
    /// </summary>
    void UpdateCommonItemList(params object[] args)
    {
        int index = (int)args[0];
        CommonItem commonItem = ((GameObject)args[1]).GetComponent<CommonItem>();
        ItemUtils.LoadAwardItem(commonItem,
                               rewardData.rewardList[index],
                               new GeneralCommonInfo { C_IsClick = true, C_Scroll = true },
                               (go, info) =>
                               {
                               });
        var go1 = commonItem.gameObject;
        go1.SetActive(true);
    }


    /// <summary>
    /// 展示物品列表
    /// </summary>
    public void ShowRewardItems()
    {
        // Existing nodes are cleared only when nodeList is set; then one node is loaded for each
        // reward in rewardData.
        if (UI_ScrollView.nodeList != null)
        {
            UI_ScrollView.cleanAll();
        }
        UI_ScrollView.reLoad(rewardData.rewardList.Count);
    }

    /// <summary>
    /// Does nothing when there is no reward data, when the reward is already claimed or when it has
    /// no items.
    /// </summary>
    void OnClickGetBtn(GameObject gameObj)
    {
        if (rewardData == null) { return; }
        if (rewardData.isAlreadyGet)
        {
            return;
        }
        if (rewardData.rewardList.Count <= 0)
        {
            return;
        }
        WishTreeModel wishModel = WishTreeModel.inst;
        if (wishModel == null) { return; }
        wishModel.GetSubReward(itemID, () =>
        {
            // Recomputes the status from the model's current wish value, refreshes this row's
            // buttons and then reorders the parent list.
            UpdateItemData(wishModel.OwnCurWishVal, itemID);
            UpdateViewWithStatus();
            root.RefreshScrollContent();
            wishModel.UpdateGloabalWishValue(() =>
            {
                BaseView.getView<WishTreeView>().RefreshView();
            });
            var awardView = root.GetWidgets<CommonGetAwardView>(root.ViewInfo.TransfDic["AwardsShow"], root.transform);
            awardView.ShowAwards(rewardData.rewardList);
        });
        
    }

    void UpdateViewWithStatus()
    {
        // Returns only when both button references are missing; otherwise each status shows at
        // most one of the two buttons.
        if (UI_GetBtn == null && UI_AlreadyGetBtn == null)
        {
            return;
        }

        switch(curRewardStatus)
        {
            case eRewardGetStatus.None:
                {
                    UI_GetBtn.gameObject.SetActive(false);
                    UI_AlreadyGetBtn.SetActive(false);
                }
                break;
            case eRewardGetStatus.Get:
                {
                    UI_GetBtn.gameObject.SetActive(true);
                    UI_AlreadyGetBtn.SetActive(false);
                }
                break;
            case eRewardGetStatus.AlreadyGet:
                {
                    UI_GetBtn.gameObject.SetActive(false);
                    UI_AlreadyGetBtn.SetActive(true);
                }
                break;
            default:
                {
                    UI_GetBtn.gameObject.SetActive(false);
                    UI_AlreadyGetBtn.SetActive(false);
                }
                break;
        }
    }
}
