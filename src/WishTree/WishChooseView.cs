/*
 * Lets the player pick one wish reward from the list the model offers for the tree view's current
 * wish type, and confirm it. Start loads the list and a matching array of selection flags.
 * IntiView takes the wish slot index, sets the title and registers the scroll-view callbacks that
 * create and update items. Clicking an item toggles a single selection by rebuilding the flag
 * array and reloading the list. Sure either closes without a choice or sends the reward and marks
 * the slot as wishing in the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace WishTree
{
    public class WishChooseView : BaseViewWidgets
    {
        [ViewComponentBindAttribute(ParentPath = "Content/ChooseAward")]
        public FUIButton UI_Close;
        [ViewComponentBindAttribute(ParentPath = "Content/ChooseAward/")]
        public FUIButton UI_Sure;
        [ViewComponentBindAttribute(ParentPath = "Content/ChooseAward/")]
        public FUIScrollView UI_AwardView;
        [ViewComponentBindAttribute(ParentPath = "Content/ChooseAward/")]
        public GameObject UI_AwardItem;
        [ViewComponentBindAttribute(ParentPath = "Content/ChooseAward/Title/")]
        public FUILabel UI_TitleLab;

        /// <summary>
        /// One flag per entry of currentAwardDataList, at most one of them true at a time.
        /// </summary>
        private bool[] chooseState;
        private AwardData curChooseWish;
        private WishTreeView WTView;
        private List<AwardData> currentAwardDataList;
        /// <summary>
        /// Wish slot index from IntiView; Sure uses it to mark that slot as wishing.
        /// </summary>
        private int wishIndex=0;

        protected override void Start()
        {
            base.Start();

            WTView = BaseView.getView<WishTreeView>();
            // If the model or the tree view is missing, or the list is empty, chooseState stays
            // unset and RefreAwardView loads no items.
            if (WishTreeModel.inst != null && WTView != null)
            {
                currentAwardDataList = WishTreeModel.inst.GetCanWishData(WTView.wishType);
                if (currentAwardDataList != null && currentAwardDataList.Count > 0)
                {
                    chooseState = new bool[currentAwardDataList.Count];
                }
            }
            UI_Close.OnClickCallback = delegate (GameObject go)
            {
                Close();
            };
            UI_Sure.OnClickCallback = OnClickSure;
            RefreAwardView();
        }
      
        public void IntiView(int index)
        {
            wishIndex = index;
            // The title depends on the slot's state: a confirm text while the slot is wishing, a
            // choose text otherwise.
            if (WishTreeModel.inst.WishState[index] == eWishState.wishing)
                UI_TitleLab.text = Lang.get("WishTree_Tips7");//您确定要许愿以下奖励吗？
            else
                UI_TitleLab.text = Lang.get("WishTree_Tips6");//请选择以下物品中的一样进行许愿

            // The scroll view calls InitAward to create item nodes and UpdateAward to refresh
            // them; both callbacks are removed in OnDestroy.
            UI_AwardView.AddEvent(eFUIScrollViewEvent.Init, InitAward, false, false);
            UI_AwardView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateAward, false, false);
        }

        private void UpdateAward(object[] args)
        {
            // args[0] holds the item index and args[1] the item object.
            int index = (int)args[0];
            GameObject go = (GameObject)args[1];

            if (chooseState[index])
                go.transform.Find("State").gameObject.SetActive(true);
            else
                go.transform.Find("State").gameObject.SetActive(false);

            LoginItemData(go, index);
        }

        private void InitAward(object[] args)
        {
            int index = (int)args[0];
            // A new item is cloned from the template and stored in nodeList at its index, so later
            // updates reuse it.
            GameObject go = GameUtils.AddChild(UI_AwardItem, UI_AwardView.transform);
            go.SetActive(true);
            if (chooseState[index])
                go.transform.Find("State").gameObject.SetActive(true);
            else
                go.transform.Find("State").gameObject.SetActive(false);

            UI_AwardView.nodeList[index] = go;
            LoginItemData(go, index);
        }

        private void LoginItemData(GameObject go, int index)
        {
            Transform itemParent = go.transform.Find("ItemRoot");
            // The item root is cleared before a new CommonItem is added, so a reused node doesn't
            // gather several items.
            GameUtils.TransfClearChilds(itemParent);
            CommonItem CI = GetWidgets<CommonItem>(ViewInfo.TransfDic["CommonItem"], itemParent);
            WishTreeModel WTModel = WishTreeModel.inst;
            if (currentAwardDataList != null)
            {
                ItemUtils.LoadAwardItem(CI, currentAwardDataList[index], new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true }, (arg1, info) =>
                {
                });
                // Each click builds a fresh flag array. Clicking the selected item clears the
                // selection, clicking another one selects only that item; for example, with item 2
                // selected, a click on item 4 leaves only flag 4 true.
                go.GetComponent<FUIButton>().OnClickCallback = delegate (GameObject c)
                {
                    if (chooseState[index])
                    {
                        curChooseWish = null;
                        chooseState = new bool[currentAwardDataList.Count];
                        chooseState[index] = false;
                    }
                    else
                    {
                        curChooseWish = currentAwardDataList[index];
                        chooseState = new bool[currentAwardDataList.Count];
                        chooseState[index] = true;
                    }
                    // The list is reloaded so every item shows its State marker from the new
                    // flags.
                    RefreAwardView();
                };
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UI_AwardView.RemoveEvent(eFUIScrollViewEvent.Init, InitAward);
            UI_AwardView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateAward);
        }
        /// <summary>
        /// 不开界面 点击确定直接关闭界面
        /// 开界面的 选择物品点击确定 则进行许愿
        /// </summary>
        /// <param name="arg0"></param>
        void OnClickSure(GameObject arg0)
        {
            // Without a selection, Sure only closes the view.
            if (curChooseWish == null)
            {
                Close();
                return;
            }
            else
            {
                WishTreeModel WTModel = WishTreeModel.inst;
                WishTreeView WTView = BaseView.getView<WishTreeView>();
                if (WTModel == null || WTView == null) return;
                // The slot is marked wishing and the tree view refreshed only in the model's
                // callback; the view closes right away without waiting for it.
                WTModel.AddMyWishReward(WTView.wishType, curChooseWish, delegate ()
                {
                    WTModel.WishState[wishIndex] = eWishState.wishing;
                    WTView.SetWishState();
                });
                Close();
            }
        }
        void RefreAwardView()
        {
            // Old nodes are cleared before reloading with the current count; the list is then
            // moved to a fixed local position.
            if (UI_AwardView.nodeList != null)
                UI_AwardView.cleanAll();
            if (currentAwardDataList != null)
            {
                UI_AwardView.reLoad(currentAwardDataList.Count);
                UI_AwardView.transform.localPosition = new Vector3(-245f, 120f, 0);
            }
        }
    }
}
