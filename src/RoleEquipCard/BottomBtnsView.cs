/*
 * Bottom menu of the card screen: OnShow binds six buttons, and most of them open a child view of
 * the root RoleEquipCardView. The lottery button first asks the server for lottery info and opens
 * its view only in the callback. The handbook and shop buttons dispatch global events instead. A
 * red point on the lottery button shows whether a free draw is available.
 */
using UnityEngine;

namespace RoleEquipCard
{
    public class BottomBtnsView : BaseViewWidgets
    {
        public FUIButton UI_Lottery;
        public FUIButton UI_Decomposes;
        public FUIButton UI_Handbook;
        public FUIButton UI_Bag;
        public FUIButton UI_Composes;//图纸合成
        public GameObject UI_FreeLotteryPoint;
        /// <summary>
        /// Cast from RootView in OnShow; the click handlers depend on it being set.
        /// </summary>
        RoleEquipCardView mRootView;

        protected override void OnShow()
        {
            base.OnShow();
            UI_Lottery = find<FUIButton>("Lottery");
            UI_Lottery.OnClickCallback = OnClickLottery;
            find<FUIButton>("Decomposes").OnClickCallback = OnClickDecomposes;
            find<FUIButton>("Handbook").OnClickCallback = OnClickHandbook;
            find<FUIButton>("Bag").OnClickCallback = OnClickBag;
            find<FUIButton>("Composes").OnClickCallback = OnClickComposes;
            find<FUIButton>("Shop").OnClickCallback = OnClickShop;
            UI_FreeLotteryPoint = UI_Lottery.transform.Find("point").gameObject;
            // The free-draw point is checked again each time the menu is shown.
            UI_FreeLotteryPoint.SetActive(RoleEquipCardModel.Inst.CheckFreeLottery());
            mRootView = (RoleEquipCardView)this.RootView;
        }

        void OnClickLottery(GameObject go)
        {
            // The lottery view opens only after the network reply arrives; the reply value is
            // ignored.
            GameNetBase.getNet<RoleEquipCardNet>().CardLotteryInfo(num =>
            {
                mRootView.ChildView<CardLotteryView>(null);
            });
        }
        void OnClickDecomposes(GameObject go)
        {
            mRootView.ChildView<RecycleView>(v => v.InitData(typeof(HomeView)));
        }
        void OnClickHandbook(GameObject go)
        {
            // The assignment sets the handbook type to its card tab and also passes it as the event
            // argument.
            GlobalEvent.dispatch(eEventName.HandBookShow, HandBookModel.s_instance.CurrentType = eHandBookType.RoleEquipCard);
            // This menu closes after handing off to the handbook.
            Close();
        }
        void OnClickBag(GameObject go)
        {
            // The bag opens with the full card list and with HomeView as its source, which decides
            // where its close button returns.
            mRootView.ChildView<BagView>(v => v.InitData(RoleEquipCardModel.Inst.CardList, typeof(HomeView)));
        }
        void OnClickComposes(GameObject go)
        {
            mRootView.ChildView<ComposesView>(null);
        }
        void OnClickShop(GameObject go)
        {
            var args = new SyncUiEvent(StoreType.CardStore);
            // The completion call runs closeAllView with the store view's type name once the store
            // event's work is done.
            args.Combiner.AddCompletionCall(() =>
            {
                closeAllView(typeof(GameStoreView).Name);
            });
            GlobalEvent.dispatch(eEventName.StoreNormalShow, args);
            // TryFinish is called after the dispatch, so handlers have a chance to register their
            // work on the combiner before completion is attempted.
            args.TryFinish();
        }
    }
}
