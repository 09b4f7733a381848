/*
 * Shows the player's cards in a scrolling grid that can be filtered by quality, sorted by level
 * and star, and switched between large and small card layouts. InitData must run before Start,
 * because Start reads CardList for the count label. Every filter, sort or layout click clears the
 * active scroll view, rebuilds mCurCardList and reloads the grid with its count. The scroll view
 * then asks for each item by index through InitCards or UpdateCards, and both fill the item from
 * mCurCardList. Clicking a card opens CardDetailView, whose button clicks come back to
 * OnClickCardDetailBtn and branch on OpenSrc.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RoleEquipCard
{
    public class BagView : BaseViewWidgets
    {
        FUILabel haveNum;
        FUIButton closeBtn, lvSort;
        Transform arrow;
        FUIButton change;
        /// <summary>
        /// Number of quality tab buttons, found as Btns/0 to Btns/6; each button's name is parsed
        /// as the quality to filter by.
        /// </summary>
        int count = 7;
        FUIButton[] btns;
        GameObject dao, xiao;
        public System.Type OpenSrc;
        /// <summary>
        /// CardList is the full list from InitData, while mCurCardList is the filtered and sorted
        /// view that scroll item indices point into.
        /// </summary>
        List<CardData> CardList;
        List<CardData> mCurCardList = new List<CardData>();
        GameObject mCardItem;
        FUIScrollView mFUIScrollView;
        FUIScrollView bCards;
        GameObject bigCardItem;
        FUIScrollView sCards;
        GameObject smallCardItem;

        /// <summary>
        /// Each layout has its own template, scroll view, cell size and grid; for example, large
        /// mode is 4 lines of 5 cards in 207x260 cells, and small mode is 5 lines of 6 in 171x161
        /// cells.
        /// </summary>
        bool isBig = true;
        int bNodeWidth = 207;
        int bNodeHeight = 260;
        int bLineCount = 4;
        int bPerlineCount = 5;
        Vector3 bPos = new Vector3(-415, 159, 0);
        int sNodeWidth = 171;
        int sNodeHeight = 161;
        int sLineCount = 5;
        int sPerlineCount = 6;
        Vector3 sPos = new Vector3(-426, 202, 0);
        /// <summary>
        /// False sorts level and star from high to low; true sorts them from low to high.
        /// </summary>
        bool sortState = false;

        protected override void Awake()
        {
            base.Awake();
            closeBtn = find<FUIButton>("Content/close");
            lvSort = find<FUIButton>("Content/menu/lvSort");
            arrow = find<Transform>("Content/menu/lvSort/arrow");
            change = find<FUIButton>("Content/change");
            haveNum = find<FUILabel>("Content/menu/haveNum");
            dao = transform.Find("Content/change/dao").gameObject;
            xiao = transform.Find("Content/change/xiao").gameObject;
            btns = new FUIButton[count];
            for (int i = 0; i < count; i++)
                btns[i] = find<FUIButton>("Content/menu/Btns/" + i);

            sCards = find<FUIScrollView>("Content/menu/smallCards");
            bCards = find<FUIScrollView>("Content/menu/bigCards");
            bigCardItem = transform.Find("Content/menu/bigCardItem").gameObject;
            smallCardItem = transform.Find("Content/menu/smallCardItem").gameObject;
        }

        /// <summary>
        /// Starts at -1 so that the first tab click always filters, whichever tab it is.
        /// </summary>
        int type = -1;
        protected override void Start()
        {
            base.Start();

            // When opened from the compose screen, the owned-count label is hidden; otherwise it
            // reads as the card count over 2500.
            if (OpenSrc == typeof(ComposesView))
                haveNum.gameObject.SetActive(false);
            else
                haveNum.text = Lang.get("ScriptLang_279") + CardList.Count + "/2500";
            closeBtn.OnClickCallback = ClickColse;
            lvSort.OnClickCallback = ClickSort;
            change.OnClickCallback = ClickChange;
            for (int i = 0; i < count; i++)
                btns[i].OnClickCallback = OnClick;
            ShowFuiScrollViewList();

            // Both scroll views share the same handlers, and mFUIScrollView and mCardItem decide
            // which one they act on.
            sCards.AddEvent(eFUIScrollViewEvent.Init, InitCards);
            sCards.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateCards);
            bCards.AddEvent(eFUIScrollViewEvent.Init, InitCards);
            bCards.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateCards);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            sCards.RemoveEvent(eFUIScrollViewEvent.Init, InitCards);
            sCards.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateCards);
            bCards.RemoveEvent(eFUIScrollViewEvent.Init, InitCards);
            bCards.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateCards);
        }

        void UpdateCards(object[] args)
        {
            // An item that already exists is handed back with its index and only has its data
            // refilled.
            int index = (int)args[0];
            GameObject card = (GameObject)args[1];
            LoginData(card, index);
        }

        void InitCards(object[] args)
        {
            int index = (int)args[0];
            // A new item is cloned from the current template and stored at its index in nodeList,
            // so the scroll view can reuse it later.
            var card = GameUtils.AddChild(mCardItem, mFUIScrollView.transform);
            card.SetActive(true);
            mFUIScrollView.nodeList[index] = card;
            LoginData(card, index);
        }

        void LoginData(GameObject card, int index)
        {
            if (isBig)
            {
                // Large cards keep their widgets under Enabled and show a name; small cards use
                // "-small" border and icon assets and have no name label.
                card.transform.Find("Enabled/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + mCurCardList[index].DB.Quality);
                card.transform.Find("Enabled/Tex").GetComponent<FUITexture>().load(mCurCardList[index].DB.Icon);
                card.transform.Find("Enabled/Name").GetComponent<FUILabel>().text = mCurCardList[index].DB.Name;
                card.transform.Find("Enabled/Lv").GetComponent<FUILabel>().text = mCurCardList[index].Lv.ToString();
                var tra = card.transform.Find("Enabled/Stars");
                // Makes the number of star children match Star: extra children are destroyed and
                // the first child is cloned for each missing one, then the grid lays them out
                // again.
                for (int i = mCurCardList[index].Star; i < tra.childCount; i++)
                {
                    Destroy(tra.GetChild(i).gameObject);
                }
                var star = tra.GetChild(0);
                for (int i = tra.childCount; i < mCurCardList[index].Star; i++)
                {
                    GameUtils.AddChild(star.gameObject, tra);
                }
                tra.GetComponent<UIGrid>().repositionNow = true;
                // The lambda captures index, so the detail view shows whatever card sits at that
                // position in mCurCardList when clicked. The label order matters: button 0 and
                // button 1 are told apart by index in OnClickCardDetailBtn.
                card.GetComponent<FUIButton>().OnClickCallback = (go) => GetWidgets<CardDetailView>("RoleEquipCard/CardDetailView", (v) =>
                {
                    if (OpenSrc == typeof(ComposesView))
                        v.InitData(mCurCardList[index], new string[]{ Lang.get("compsite")});
                    else
                        v.InitData(mCurCardList[index], new string[] { Lang.get("RoleEquipCard_Recycle"), Lang.get("OtherResMicrocosm_tips10") });
                    v.AddEvent(eEventName.Click, OnClickCardDetailBtn);
                }, ParentView.transform);
            }
            else
            {
                card.transform.Find("Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + mCurCardList[index].DB.Quality + "-small");
                card.transform.Find("Tex").GetComponent<FUITexture>().load(mCurCardList[index].DB.Icon + "-small");
                card.transform.Find("Lv").GetComponent<FUILabel>().text = mCurCardList[index].Lv.ToString();
                var tra = card.transform.Find("Stars");
                for (int i = mCurCardList[index].Star; i < tra.childCount; i++)
                {
                    Destroy(tra.GetChild(i).gameObject);
                }
                var star = tra.GetChild(0);
                for (int i = tra.childCount; i < mCurCardList[index].Star; i++)
                {
                    GameUtils.AddChild(star.gameObject, tra);
                }
                tra.GetComponent<UIGrid>().repositionNow = true;
                card.GetComponent<FUIButton>().OnClickCallback = (go) => GetWidgets<CardDetailView>("RoleEquipCard/CardDetailView", (v) =>
                {
                    if(OpenSrc == typeof(ComposesView))
                        v.InitData(mCurCardList[index], new string[] { Lang.get("compsite") });
                    else
                    {
                        v.InitData(mCurCardList[index], new string[] { Lang.get("RoleEquipCard_Recycle"), Lang.get("OtherResMicrocosm_tips10") });
                    }
                   
                    v.AddEvent(eEventName.Click, OnClickCardDetailBtn);
                }, ParentView.transform);
            }
        }

        void OnClickCardDetailBtn(object[] args)
        {
            // The arguments come from CardDetailView.OnClickBtn: the view itself, then the index
            // taken from the clicked button's name.
            CardDetailView detail = (CardDetailView)args[0];
            if (OpenSrc == typeof(ComposesView))
            {
                ((RoleEquipCardView)RootView).ChildView<ComposesView>(v => v.SetParentCard(detail.Data.Sid));
            }
            else
            {
                // Only the non-compose path reads the index, because the compose path gives the
                // detail view a single button.
                int index = ((int)args[1]);
                if (index == 0)// 回收
                {
                    BaseView.getView<RoleEquipCardView>().ChildView<RecycleView>((v) =>
                    {
                        v.InitData(typeof(BagView));
                    });
                }
                else if (index == 1)//强化
                {
                    // The current filtered and sorted list is passed along with the card.
                    BaseView.getView<RoleEquipCardView>().ChildView<StrongStarView>(v => v.ShowCard(detail.Data, mCurCardList, typeof(BagView)));
                }
            }
        }
        void ClickColse(GameObject arg0)
        {
            // Opening from a bag item, or having a recorded SourceView, closes the whole root view
            // and clears SourceView; the other sources return to the screen they came from.
            if (OpenSrc == typeof(BagItemView) || RoleEquipCardModel.Inst.SourceView != null)
            {
                ((RoleEquipCardView)RootView).OnClickClose(null);
                RoleEquipCardModel.Inst.SourceView = null;
            }
            else if (OpenSrc == typeof(HomeView))
                BaseView.getView<RoleEquipCardView>().ChildView<HomeView>(null);
            else if (OpenSrc == typeof(ComposesView))
                BaseView.getView<RoleEquipCardView>().ChildView<ComposesView>(null);
            else if (OpenSrc == null)
                BaseView.getView<RoleEquipCardView>().AutoChildView();
        }

        void ClickSort(GameObject arg0)
        {
            // The active scroll view is cleared before the list is sorted again and reloaded.
            mFUIScrollView.cleanAll();
            if (sortState)
            {
                sortState = !sortState;
                // The arrow points up (0 degrees) for ascending order and is turned by -180
                // degrees for descending order.
                arrow.localRotation = Quaternion.Euler(0, 0, -180);
            }
            else
            {
                sortState = !sortState;
                arrow.localRotation = Quaternion.Euler(0, 0, 0);
            }
            ShowFuiScrollViewList();
        }

        void ClickChange(GameObject arg0)
        {
            // The old layout's scroll view is cleared before ShowFuiScrollViewList switches
            // mFUIScrollView to the other one.
            mFUIScrollView.cleanAll();
            if (isBig)
            {
                isBig = !isBig;
                dao.SetActive(false);
                xiao.SetActive(true);
            }
            else
            {
                isBig = !isBig;
                dao.SetActive(true);
                xiao.SetActive(false);
            }
            ShowFuiScrollViewList();
        }

        void OnClick(GameObject go)
        {
            // Clicking the tab that is already selected does nothing.
            if (type == go.name.ToInt()) return;
            mFUIScrollView.cleanAll();
            type = go.name.ToInt();
            mCurCardList = new List<CardData>();
            foreach (CardData c in CardList)
            {
                // Tab 0 keeps every card; any other tab keeps only cards whose quality equals the
                // tab number. The list is rebuilt from CardList, so filters never stack.
                if (type == 0 || c.DB.Quality == type)
                    mCurCardList.Add(c);
            }
            ShowFuiScrollViewList();
        }

        void ShowFuiScrollViewList()
        {
            // OrderBy is stable, so the last sort decides the main order and the earlier sorts
            // only break ties. With sortState false, a Lv 5 card comes before a Lv 3 card; two Lv
            // 5 cards are ordered by star, high first, and then by quality, high first. Quality
            // always stays high to low.
            mCurCardList = mCurCardList.OrderBy(c => -c.DB.Quality).ToList();//品阶排序
            mCurCardList = mCurCardList.OrderBy(c => sortState ? c.Star : -c.Star).ToList();//星级排序
            mCurCardList = mCurCardList.OrderBy(c => sortState ? c.Lv : -c.Lv).ToList();//等级
            // The layout settings are applied to the chosen scroll view on every reload, so the
            // two modes never share cell sizes.
            if (isBig)
            {
                mCardItem = bigCardItem;
                mFUIScrollView = bCards;
                mFUIScrollView.nodeWidth = bNodeWidth;
                mFUIScrollView.nodeHeight = bNodeHeight;
                mFUIScrollView.lineCount = bLineCount;
                mFUIScrollView.perlineCount = bPerlineCount;
                mFUIScrollView.transform.localPosition = bPos;
            }
            else
            {
                mCardItem = smallCardItem;
                mFUIScrollView = sCards;
                mFUIScrollView.nodeWidth = sNodeWidth;
                mFUIScrollView.nodeHeight = sNodeHeight;
                mFUIScrollView.lineCount = sLineCount;
                mFUIScrollView.perlineCount = sPerlineCount;
                mFUIScrollView.transform.localPosition = sPos;
            }
            // Reloading with the new count makes the scroll view request items through InitCards
            // and UpdateCards.
            mFUIScrollView.reLoad(mCurCardList.Count);
        }

        public void InitData(List<CardData> list, System.Type src)
        {
            OpenSrc = src;
            CardList = list;
            // Cards are appended to mCurCardList and it is not cleared first, so this starts as
            // the unfiltered list that Start shows.
            foreach (CardData c in CardList)
            {
                mCurCardList.Add(c);
            }
        }
    }
}
