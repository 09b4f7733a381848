/*
 * Runs the card-lottery screen: single and ten-card draws, the card-by-card reveal that follows a
 * draw, the reward summary and the prize preview tabs. A draw click checks the RMB balance and the
 * held count of bag item 3893, can show a confirm hint, and then calls SendToServer. SendToServer
 * first asks the server for the card count and then requests the draw. The draw result is stored
 * in cardAward, propAward, type, isFree and roll. PlayAnim and Next reveal the cards one at a
 * time. ShowOtherAward then lays out the summary and calls RefreshResource, which updates the
 * local balances. Awake must finish resolving every widget before Start wires the callbacks and
 * fills the preview card list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RoleEquipCard
{
    public class CardLotteryView : BaseViewWidgets
    {

        private FUIButton exchange;
        private FUIButton shop;
        private FUILabel oneConsume;
        private FUILabel oneFreeDesc;
        private FUILabel tenConsume;
        /// <summary>
        /// Preview cards built in Start from the ids in preview config "4". LookAward re-sorts the
        /// list, and the scroll-view slot index is used directly as an index into it.
        /// </summary>
        private List<CardData> cardList = new List<CardData>();
        private LotteryConfig lotteryFig;
        private FUIButton closeBtn;
        private FUIButton lookAward;
        private FUIButton awardShowExit;
        private FUIButton lotteryDetails;

        private FUIButton one;
        private FUIButton ten;

        private FUIButton cardBtn;
        private FUIButton propBtn;
        private FUIButton explainBtn;

        private Transform awardShow;
        private FUIScrollView cardView;
        private GameObject cardItem;

        private FUIScrollView propView;
        private GameObject propItem;

        private GameObject explain;

        private GameObject red1;
        private GameObject red2;
        private GameObject red3;

        private int lotteryId;

        private Transform awardCardShow;
        private Transform awardOtherShow;
        private Transform awardItemContent;
        private GameObject awardItem;
        private FUIButton next;
        private Transform awardCardSatrs;
        /// <summary>
        /// Index of the next card that PlayAnim will reveal from cardAward. Next sets it to -1 once
        /// every card has been shown, which marks the reveal as finished.
        /// </summary>
        private int awardCardIndex;
        /// <summary>
        /// Generation counter for the reveal. PlayAnim captures it before its 4-second wait and
        /// only advances if the value has not changed, so bumping it cancels a pending
        /// auto-advance.
        /// </summary>
        private int animId;

        private FUIButton BackBtn;
        private FUIButton AgainBtn;

        public GameObject commonItem;
        /// <summary>
        /// False after a single draw and true after a ten-card draw. AgainBtn uses it to repeat the
        /// same kind of draw, and ShowOtherAward and RefreshResource use it to pick the single or
        /// ten-card cost and labels.
        /// </summary>
        private bool type;

        private FUILabel AgainLabel;
        private FUILabel tips;
        private FUILabel AgainCost;
        private FUITexture tipsProp;

        private GameObject content;

        private GameObject sCardItem;

        private LotteryPreShowConfig configId;

        /// <summary>
        /// Cards from the most recent draw result, read by PlayAnim, Next, ShowOtherAward and
        /// CreateProp.
        /// </summary>
        private List<CardData> cardAward;

        private List<LotteryRewardData> propAward;

        /// <summary>
        /// Bag entry for item 3893, captured when a paid draw is clicked. RefreshResource reads its
        /// count later to work out how much RMB and how many items to deduct locally.
        /// </summary>
        private ItemData roll;

        /// <summary>
        /// Set by OnOne and read inside the draw callback and by RefreshResource to choose
        /// free-draw bookkeeping over paid deductions.
        /// </summary>
        private bool isFree;
        /// <summary>
        /// Every SendToServer overload refuses to draw when the card count returned by GetCardNum
        /// is at or above this value, and shows a tip instead.
        /// </summary>
        private int maxCard = 2490;

        protected override void Awake()
        {
            base.Awake();

            // The hierarchy paths below must match the prefab. A renamed node makes find or Find
            // return nothing, and the later use of that widget fails.
            content = transform.Find("Content").gameObject;

            shop = find<FUIButton>("Content/shop");
            exchange = find<FUIButton>("Content/exchange");
            oneConsume = find<FUILabel>("Content/one/consume");
            oneFreeDesc = find<FUILabel>("Content/one/FreeDesc");
            tenConsume = find<FUILabel>("Content/ten/consume");
            closeBtn = find<FUIButton>("Content/close");
            one = find<FUIButton>("Content/one");
            ten = find<FUIButton>("Content/ten");

            lookAward = find<FUIButton>("Content/lookAward");
            lotteryDetails = find<FUIButton>("Content/lotteryDetails");

            awardShowExit = find<FUIButton>("Content/awardShow/exit");
            awardShow = find<Transform>("Content/awardShow");
            cardBtn = find<FUIButton>("Content/awardShow/cardBtn");
            propBtn = find<FUIButton>("Content/awardShow/propBtn");
            explainBtn = find<FUIButton>("Content/awardShow/explainBtn");

            red1 = cardBtn.transform.Find("red").gameObject;
            red2 = propBtn.transform.Find("red").gameObject;
            red3 = explainBtn.transform.Find("red").gameObject;

            cardView = find<FUIScrollView>("Content/awardShow/cardView");
            propView = find<FUIScrollView>("Content/awardShow/propView");

            cardItem = awardShow.Find("cardItem").gameObject;
            propItem = awardShow.Find("propItem").gameObject;

            explain = awardShow.Find("explain").gameObject;

            awardCardShow = find<Transform>("AwardCardShow");
            awardOtherShow = find<Transform>("AwardOtherShow");
            awardItemContent = find<Transform>("AwardOtherShow/LotteryRewardContent/RewardItemContainer");

            next = find<FUIButton>("AwardCardShow/mask");
            awardCardSatrs = find<Transform>("AwardCardShow/card/Enabled/Stars");
            awardItem = awardOtherShow.Find("LotteryRewardContent/RewardItem").gameObject;

            BackBtn = find<FUIButton>("AwardOtherShow/LotteryRewardContent/BackBtn");
            AgainBtn = find<FUIButton>("AwardOtherShow/LotteryRewardContent/AgainBtn");

            AgainLabel = find<FUILabel>("AwardOtherShow/LotteryRewardContent/AgainBtn/Label");
            AgainCost = find<FUILabel>("AwardOtherShow/LotteryRewardContent/AgainCost/CostLabel");

            sCardItem = transform.Find("AwardOtherShow/LotteryRewardContent/cardItem").gameObject;

            tips = find<FUILabel>("AwardOtherShow/LotteryRewardContent/tips");
            tipsProp = find<FUITexture>("AwardOtherShow/LotteryRewardContent/tips/item");

            // Read once here, so every draw made from this view instance uses this lottery id even
            // if the model changes later.
            lotteryId = RoleEquipCardModel.Inst.m_LotteryID;

            commonItem = ViewInfo.DicGet("CommonItem").gameObject;

            lotteryFig = GameConfig.get<LotteryConfig>("120000");
        }

        protected override void Start()
        {
            base.Start();

            shop.OnClickCallback = OpenStore;
            exchange.OnClickCallback = OpenStore;

            // Cost labels are filled once from the config. Only their visibility is toggled later,
            // by SetDescActiveWithType.
            oneConsume.text = lotteryFig.onceCost.ToString();
            oneFreeDesc.text = Lang.get("TimeSpecial_freeLabel");
            tenConsume.text = lotteryFig.tenCost.ToString();

            closeBtn.OnClickCallback = ClickClose;
            one.OnClickCallback = OnOne;
            ten.OnClickCallback = OnTen;
            lookAward.OnClickCallback = LookAward;
            lotteryDetails.OnClickCallback = LookDatails;

            // LookAward registers the card-view handlers on every open, so removing them here
            // keeps them from piling up. Clearing both views lets the next open rebuild from
            // scratch, and it also lets ShowProp's empty-list check reload the prop list.
            awardShowExit.OnClickCallback = go =>
            {
                cardView.RemoveEvent(eFUIScrollViewEvent.Init, InitCard);
                cardView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateCard);
                propView.RemoveEvent(eFUIScrollViewEvent.Init, InitProp);
                propView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateProp);
                if (cardView.nodeList != null) cardView.cleanAll();
                if (propView.nodeList != null) propView.cleanAll();
                awardShow.gameObject.SetActive(false);
            };

            cardBtn.OnClickCallback = ShowCard;
            propBtn.OnClickCallback = ShowProp;
            explainBtn.OnClickCallback = ShowExplain;
            next.OnClickCallback = go =>
            {
                // A tap on the mask voids the pending 4-second wait before advancing. Without this
                // the running PlayAnim would also call Next() and skip a card.
                animId++;
                Next();
            };
            BackBtn.OnClickCallback = go => awardOtherShow.gameObject.SetActive(false);
            // Both reward panels are hidden before the draw is repeated with the same kind (type),
            // so the new result starts from the main content.
            AgainBtn.OnClickCallback = go =>
            {
                awardCardShow.gameObject.SetActive(false);
                awardOtherShow.gameObject.SetActive(false);
                if (type) OnTen(null);
                else OnOne(null);
            };

            // Each id in the preview config becomes a CardData entry for the prize preview grid.
            // These entries are display-only and are never added to the model.
            configId = GameConfig.get<LotteryPreShowConfig>("4");
            foreach (var id in configId.RoleqiupcardId)
            {
                cardList.Add(new CardData(id, id, 0, 1));
            }

            GetWidgets<CommonUserTittle>(RootView.ViewInfo.DicGet("UserTitle"), find<Transform>("Content/userTitle")).OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.CardCoin);
            awardCardShow.gameObject.SetActive(false);
            // Sets the initial state of the free-draw and cost labels. The TimeToFiveClock
            // listener below refreshes them again later.
            SetDescActiveWithType();
            AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, RefreshTimes);
        }

        #region
        private void RefreshTimes(object[] args)
        {
            // The refresh is delayed 30 seconds after the event, then DelayRefresh re-queries the
            // lottery info.
            StartCoroutine(DelayRefresh(30));
        }

        private IEnumerator DelayRefresh(int seconds)
        {
            yield return new WaitForSeconds(seconds);
            // The returned value is ignored. The callback only re-evaluates CheckFreeLottery
            // through SetDescActiveWithType.
            GameNetBase.getNet<RoleEquipCardNet>().CardLotteryInfo(num =>
            {
                SetDescActiveWithType();
            });
        }
        #endregion

        private void OpenStore(GameObject arg0)
        {
            // A completion call is attached that passes "GameStoreView" to BaseView.closeAllView.
            // TryFinish is called after the dispatch, once listeners have received the event.
            SyncUiEvent e = new SyncUiEvent(StoreType.CardStore);
            e.Combiner.AddCompletionCall(() => { BaseView.closeAllView("GameStoreView"); });
            GlobalEvent.dispatch(eEventName.StoreNormalShow, e);
            e.TryFinish();
        }

        private void InitCard(object[] args)
        {
            // args[0] is the slot index. The new node is stored in nodeList at that index so the
            // scroll view can hand it back through UpdateItem when the node is reused.
            var index = (int)args[0];
            var mb = GameUtils.AddChild(cardItem, cardView.transform);
            mb.SetActive(true);

            cardView.nodeList[index] = mb;

            LoginCard(mb, index);
        }

        private void UpdateCard(object[] args)
        {
            var index = (int)args[0];
            // A recycled node arrives in args[1] together with its new index, and LoginCard
            // rebinds its whole display.
            var mb = (GameObject)args[1];
            LoginCard(mb, index);
        }

        private void LoginCard(GameObject go, int index)
        {
            // Fills one preview card from cardList[index]. The border texture path is built from
            // the card quality, for example quality 3 loads "RoleEquipCard/CardBorder/3".
            go.transform.Find("Enabled/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + cardList[index].DB.Quality);
            go.transform.Find("Enabled/Tex").GetComponent<FUITexture>().load(cardList[index].DB.Icon);
            go.transform.Find("Enabled/Name").GetComponent<FUILabel>().text = cardList[index].DB.Name;
            go.transform.Find("Enabled/Lv").GetComponent<FUILabel>().text = "1";

            var stars = go.transform.Find("Enabled/Stars");
            // Star icons are matched to the card's Star value. Children from index Star upward are
            // destroyed, and child 0 is cloned until childCount reaches Star. GameObject.Destroy
            // only takes effect at the end of the frame, so childCount is unchanged when the add
            // loop runs, and the two loops never both act on the same call.
            for (int i = cardList[index].Star; i < stars.childCount; i++)
            {
                GameObject.Destroy(stars.GetChild(i).gameObject);
            }

            // Child 0 is the template for cloning. It is still valid this frame even if the trim
            // loop just marked it for destruction.
            var star = stars.GetChild(0);

            for (int i = stars.childCount; i < cardList[index].Star; i++)
            {
                GameUtils.AddChild(star.gameObject, stars);
            }
            stars.GetComponent<UIGrid>().repositionNow = true;

            // The handler is reassigned on every bind, so a recycled node opens the detail view
            // for its current index rather than for the index it was first created with.
            go.transform.Find("Enabled/Bg").GetComponent<FUIButton>().OnClickCallback = card =>
            {
                GetWidgets<CardDetailView>("RoleEquipCard/CardDetailView", v => { v.InitData(cardList[index]); }, ParentView.transform, true);
            };
        }

        private void InitProp(object[] args)
        {
            var index = (int)args[0];
            var mb = GameUtils.AddChild(propItem, propView.transform);
            mb.SetActive(true);

            propView.nodeList[index] = mb;

            LoginProp(mb, index);
        }

        private void UpdateProp(object[] args)
        {
            var index = (int)args[0];
            var mb = (GameObject)args[1];
            LoginProp(mb, index);
        }

        private void LoginProp(GameObject go, int index)
        {
            // The node in slot index shows the item configConfig id configId.itemId[index]. A
            // CommonItem widget is attached under itemRoot for the icon, and the name label is set
            // separately.
            var common = GetWidgets<CommonItem>(ViewInfo.TransfDic["CommonItem"], go.transform.Find("itemRoot"));
            var config = Config.get<ItemConfig>(configId.itemId[index]);

            go.transform.Find("name").GetComponent<FUILabel>().text = config.name;
            common.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo
            {
                I_ItemCfg = config,
                C_IsClick = true,
                C_Scroll = true,
            });
        }

        private void OnOne(GameObject arg0)
        {
            // A free draw skips all cost checks. Otherwise item 3893 is looked up, and the single
            // draw needs onceCost RMB only when none of that item is held. For example, with 0
            // items and onceCost 100, the player needs 100 RMB; with 2 items held, 0 RMB is
            // needed.
            if (RoleEquipCardModel.Inst.CheckFreeLottery())
            {
                SendToServer(1, 1, true);
                isFree = true;
            }
            else
            {
                isFree = false;
                roll = BagModel.inst.GetItemBySid("3893");
                var count = roll != null ? roll.count : 0;
                if (UserInfoModel.inst.RMB < lotteryFig.onceCost * (count > 0 ? 0 : 1))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
                }
                else if (GameSetModel.inst.IsTipsRmbConsume)
                {
                    // With RMB-spend confirmation switched on, the hint shows itemOneCost ×
                    // onceCost and sends the draw only once the player confirms.
                    GetWidgets<LotteryBuyHintWidget>("LotteryView/LotteryBuyHintWidget", widget => widget.CardLotteryTips(lotteryFig.itemOneCost * lotteryFig.onceCost, "一", () =>
                    {
                        SendToServer(1, 1);
                    }), transform, false);
                }
                else
                {
                    // Passes 0 when the item is held and 1 when RMB is spent.
                    var index = count > 0 ? 0 : 1;
                    SendToServer(index, 1);
                }
            }
        }

        private void OnTen(GameObject arg0)
        {
            isFree = false;
            roll = BagModel.inst.GetItemBySid("3893");
            var count = roll != null ? roll.count : 0;
            // RMB is only needed for the draws that held items don't cover. For example, with
            // itemTenCost 10 and 3 items held, 7 × onceCost is needed; holding 10 or more items
            // needs 0.
            if (UserInfoModel.inst.RMB < lotteryFig.onceCost * (count > lotteryFig.itemTenCost ? 0 : lotteryFig.itemTenCost - count))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
            }
            else if (GameSetModel.inst.IsTipsRmbConsume)
            {
                GetWidgets<LotteryBuyHintWidget>("LotteryView/LotteryBuyHintWidget", widget => widget.CardLotteryTips(lotteryFig.onceCost * (count > lotteryFig.itemTenCost ? 0 : lotteryFig.itemTenCost - count), "十", () =>
                {
                    // The confirmed path passes itemTenCost, and the direct path below passes
                    // itemTenCost minus the held count.
                    var index = lotteryFig.itemTenCost;
                    SendToServer(index);
                }), transform, false);
            }
            else
            {
                var index = lotteryFig.itemTenCost - count;
                SendToServer(index);
            }
        }

        private void SendToServer(int count, int typeCount, bool b)
        {
            // The free single-draw path sends draw type typeCount. In the callback only the first
            // returned card is added to the model, and when isFree is set the free-draw cooldown
            // is restarted from cdTime and the remaining free count is reduced by one.
            GameNetBase.getNet<RoleEquipCardNet>().GetCardNum(num =>
            {
                if (num >= maxCard)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips23"));
                }
                else
                    GameNetBase.getNet<RoleEquipCardNet>().CardLottery(lotteryId, typeCount, (List<CardData> cards, List<LotteryRewardData> props, List<AwardData> other) =>
                    {
                        type = false;
                        cardAward = cards;
                        propAward = props;
                        // With no cards returned, the reveal is skipped and the summary opens
                        // straight away. Either way, the other awards and the labels are updated
                        // right away, while the reveal may still be running.
                        if (cardAward.Count != 0)
                        {
                            awardCardIndex = 0;
                            StartCoroutine(PlayAnim());
                            RoleEquipCardModel.Inst.AddCard(cardAward[0]);
                        }
                        else ShowOtherAward();
                        ItemUtils.AddAwards(other);
                        if (isFree)
                        {
                            var cd = lotteryFig.cdTime;
                            RoleEquipCardModel.Inst.RefreshFreeCount(cd);
                            RoleEquipCardModel.Inst.m_DiamondFreeCount--;
                        }
                        SetDescActiveWithType();
                    }
                    );
            });
        }

        private void SendToServer(int count, int typeCount)
        {
            // Same flow as the free overload, without the free-draw cooldown and counter update.
            GameNetBase.getNet<RoleEquipCardNet>().GetCardNum(num =>
            {
                if (num >= maxCard)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips23"));
                }
                else
                    GameNetBase.getNet<RoleEquipCardNet>().CardLottery(lotteryId, typeCount, (List<CardData> cards, List<LotteryRewardData> props, List<AwardData> other) =>
                    {
                        type = false;
                        cardAward = cards;
                        propAward = props;
                        if (cardAward.Count != 0)
                        {
                            awardCardIndex = 0;
                            StartCoroutine(PlayAnim());
                            RoleEquipCardModel.Inst.AddCard(cardAward[0]);
                        }
                        else ShowOtherAward();
                        ItemUtils.AddAwards(other);

                        SetDescActiveWithType();
                    }
                    );
            });
        }

        /// <summary>
        /// Ten-card draw, sent to the server with draw type 2. It starts the reveal when cards are
        /// returned, otherwise it opens the summary, and it adds every returned card to the model.
        /// It sets type to true so that "again" and the summary
        /// labels follow the ten-card path.
        /// </summary>
        private void SendToServer(int count)
        {
            GameNetBase.getNet<RoleEquipCardNet>().GetCardNum(num =>
            {
                if (num >= maxCard)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips23"));
                }
                else GameNetBase.getNet<RoleEquipCardNet>().CardLottery(lotteryId, 2, (List<CardData> cards, List<LotteryRewardData> props, List<AwardData> other) =>
                {
                    type = true;
                    cardAward = cards;
                    propAward = props;
                    if (cardAward.Count != 0)
                    {
                        awardCardIndex = 0;
                        StartCoroutine(PlayAnim());
                    }
                    else ShowOtherAward();
                    for (var i = 0; i < cardAward.Count; i++)
                    {
                        RoleEquipCardModel.Inst.AddCard(cardAward[i]);
                    }
                    ItemUtils.AddAwards(other);
                    SetDescActiveWithType();
                }
                );
            });
        }

        /// <summary>
        /// Shows the current card and advances the index before waiting. After 4 seconds it calls
        /// Next, but only if the reveal has not ended (index -1) and no tap has bumped animId in
        /// the meantime.
        /// </summary>
        private IEnumerator PlayAnim()
        {
            ShowCardAward(cardAward[awardCardIndex]);
            awardCardIndex++;
            var id = animId;
            yield return new WaitForSeconds(4);
            if (awardCardIndex >= 0 && id == animId)
                Next();
        }

        private void SetDescActiveWithType()
        {
            // Exactly one of the two labels is active: the free text while a free draw is
            // available, otherwise the single-draw cost.
            oneConsume.gameObject.SetActive(!RoleEquipCardModel.Inst.CheckFreeLottery());
            oneFreeDesc.gameObject.SetActive(RoleEquipCardModel.Inst.CheckFreeLottery());
        }

        private void Next()
        {
            // Once the index passes the last card, the main content comes back, the index is set
            // to -1 so that any waiting PlayAnim stops, and the summary opens. Otherwise the next
            // PlayAnim starts.
            if (awardCardIndex >= cardAward.Count)
            {
                content.SetActive(true);
                awardCardShow.gameObject.SetActive(false);
                awardCardIndex = -1;
                ShowOtherAward();
            }
            else
            {
                awardCardShow.gameObject.SetActive(false);
                StartCoroutine(PlayAnim());
            }
        }

        private void LookAward(GameObject arg0)
        {
            // OrderBy is stable, so cards of equal quality keep the order they came from the
            // config. Preview cards are sorted by ascending quality before the list is loaded.
            cardList = cardList.OrderBy(c => c.DB.Quality).ToList();
            ShowCard(null);
            awardShow.gameObject.SetActive(true);

            // These handlers stay registered until the exit button removes them.
            cardView.AddEvent(eFUIScrollViewEvent.Init, InitCard);
            cardView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateCard);

            // reLoad asks for one slot per preview card, and InitCard or UpdateCard fill those
            // slots.
            cardView.reLoad(cardList.Count);
            cardView.transform.localPosition = new Vector3(-420, 133, 0);
        }

        private void LookDatails(GameObject arg0)
        {
            GameNetBase.getNet<RoleEquipCardNet>().LotteryLog(ShowLogWidget);
        }

        void ShowLogWidget(List<AwardLogInfo> infos)
        {
            // If a log widget is already showing, it is refilled in place; otherwise a new one is
            // created and filled once it loads.
            var widget = (LotteryLogWidget)GetShowedWidgets(typeof(LotteryLogWidget).Name, false);
            if (widget == null)
            {
                GetWidgets<LotteryLogWidget>("YearGift/PacketmessageView", widget2 =>
                {
                    widget2.InitView(infos, null);
                }, transform, false);
            }
            else
            {
                widget.InitView(infos, null);
            }
        }

        private void ShowCard(GameObject arg0)
        {
            // The three tabs are mutually exclusive, and each tab's red marker follows the active
            // tab.
            cardView.gameObject.SetActive(true);
            propView.gameObject.SetActive(false);
            explain.SetActive(false);

            red1.SetActive(true);
            red2.SetActive(false);
            red3.SetActive(false);
        }

        private void ShowProp(GameObject arg0)
        {
            propView.gameObject.SetActive(true);
            cardView.gameObject.SetActive(false);
            explain.SetActive(false);

            red1.SetActive(false);
            red2.SetActive(true);
            red3.SetActive(false);

            // The prop list is only built when it is empty, so switching between tabs does not
            // reload it.
            if (propView.nodeList == null || propView.nodeList.Count == 0)
            {
                propView.AddEvent(eFUIScrollViewEvent.Init, InitProp);
                propView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateProp);
                propView.reLoad(configId.itemId.Length);
                propView.transform.localPosition = new Vector3(-382, 136, 0);
            }
        }

        private void ShowExplain(GameObject arg0)
        {
            propView.gameObject.SetActive(false);
            cardView.gameObject.SetActive(false);
            explain.SetActive(true);

            red1.SetActive(false);
            red2.SetActive(false);
            red3.SetActive(true);
            // The explanation text is the help field of lottery config "120000", read again each
            // time the tab opens.
            explain.GetComponent<FUILabel>().text = GameConfig.get<LotteryConfig>("120000").help;
        }

        private void ClickClose(GameObject arg0)
        {
            // When the model has a DefaultView, the close button closes the root view. Otherwise
            // it switches RoleEquipCardView back to its HomeView child.
            if (RoleEquipCardModel.Inst.DefaultView != null) ((RoleEquipCardView)RootView).OnClickClose(null);
            else BaseView.getView<RoleEquipCardView>().ChildView<HomeView>(null);
        }

        private void ShowCardAward(CardData data)
        {
            // The main content and the summary are hidden while a single card is revealed. The
            // card art lives under the effect clone in awardCardShow, so these paths depend on
            // that effect's hierarchy.
            content.SetActive(false);
            awardOtherShow.gameObject.SetActive(false);
            awardCardShow.gameObject.SetActive(true);
            awardCardShow.Find("texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + data.DB.Quality);
            awardCardShow.Find("texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Tex").GetComponent<FUITexture>().load(data.DB.Icon);
            awardCardShow.Find("texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Name").GetComponent<FUILabel>().text = data.DB.Name;
        }

        private void ShowOtherAward()
        {
            // The tip icon always comes from item config "3892".
            tipsProp.load(GameConfig.get<ItemConfig>("3892").icon);
            // The repeat cost is onceCost × itemTenCost for a ten-card draw and onceCost for a
            // single draw. The tip text inserts 10 or 1 between two localized strings.
            if (type)
            {
                AgainCost.text = (lotteryFig.onceCost * lotteryFig.itemTenCost).ToString();
                AgainLabel.text = Lang.get("LotteryView_tips10");
                tips.text = Lang.get("ScriptLang_361") + 10 + Lang.get("ScriptLang_362");
            }
            else
            {
                AgainCost.text = lotteryFig.onceCost.ToString();
                AgainLabel.text = Lang.get("ScriptLang_532");
                tips.text = Lang.get("ScriptLang_361") + 1 + Lang.get("ScriptLang_362");
            }
            awardOtherShow.gameObject.SetActive(true);

            // Items from the previous summary are destroyed before the new ones are added. Destroy
            // is deferred to the end of the frame, so the old items disappear in the same frame
            // the new ones appear.
            for (var i = 0; i < awardItemContent.childCount; i++)
            {
                GameObject.Destroy(awardItemContent.GetChild(i).gameObject);
            }

            // Cards take the first layout indices and props follow, offset by the card count. With
            // 3 cards and 2 props, the props use indices 3 and 4.
            for (int i = 0; i < cardAward.Count; i++)
            {
                CreateProp(cardAward[i], null, i);
            }
            for (int i = 0; i < propAward.Count; i++)
            {
                CreateProp(null, propAward[i], i + cardAward.Count);
            }
            // Local balances are updated only after the summary is built, using roll and type from
            // the draw that just finished.
            RefreshResource();
        }

        private void RefreshResource()
        {
            // A free draw only adds 1 CardCoin. A paid ten-card draw deducts the uncovered RMB,
            // adds 10 CardCoin and removes the smaller of the held count and itemTenCost. For
            // example, holding 3 with itemTenCost 10 removes 3 items and deducts 7 × onceCost.
            if (isFree)
            {
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.CardCoin, 1);
            }
            else
            {
                var count = roll != null ? roll.count : 0;
                if (type)
                {
                    UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.rmb, UserInfoModel.inst.RMB - lotteryFig.onceCost * (count > lotteryFig.itemTenCost ? 0 : lotteryFig.itemTenCost - count));
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.CardCoin, 10);
                    BagModel.inst.RemoveItem("3893", count > lotteryFig.itemTenCost ? lotteryFig.itemTenCost : count);
                }
                else
                {
                    // A paid single draw removes one item when any is held and costs no RMB.
                    // Otherwise it deducts onceCost. Either way it adds 1 CardCoin.
                    UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.rmb, UserInfoModel.inst.RMB - lotteryFig.onceCost * (count > 0 ? 0 : 1));
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.CardCoin, 1);
                    BagModel.inst.RemoveItem("3893", count > 0 ? 1 : 0);
                }
            }
        }

        private void CreateProp(CardData card, LotteryRewardData data, int index)
        {
            // Indices below the card count get a small card node, and the rest get a reward item.
            // Every node is placed by its index among all items.
            if (index < cardAward.Count)
            {
                var card_item = GameUtils.AddChild(sCardItem, awardItemContent);
                card_item.transform.localPosition = GetItemPos(index, propAward.Count + cardAward.Count);
                card_item.SetActive(true);
                SetSmallCard(card, card_item);
            }
            else
            {
                var item = GameUtils.AddChild(awardItem, awardItemContent);
                item.transform.localPosition = GetItemPos(index, propAward.Count + cardAward.Count);
                item.SetActive(true);
                var view = GameUtils.AddScript<LotteryRewardItemView>(item);
                view.SetData(data, commonItem, false);
            }
        }

        private Vector3 GetItemPos(int index, int allcount)
        {
            // Lays items out in two rows of 170-unit spacing, with the top row at y 90 and the
            // bottom row at y -90. For 10 items, rowMax is 5 and the first x is -340, so indices
            // 0–4 span -340 to 340 on top and indices 5–9 repeat those x positions below. For 4
            // items, rowMax is 2, so the first x is -85.
            if (allcount == 1)
                return Vector3.zero;

            // The top row holds the larger half when the total is odd. For 3 items, two go on top
            // at -85 and 85, and one goes below at -85.
            var rowMax = (allcount + 1) / 2;
            var lineMax = rowMax / 2;

            Vector3 firstPos;
            if (rowMax % 2 == 0)
            {
                firstPos = new Vector3(-170f * (rowMax - 1) / 2f, 90, 0);
            }
            else
            {
                firstPos = new Vector3(-170f * lineMax, 90, 0);
            }

            Vector3 pos;
            if (index < rowMax)
                pos = firstPos + new Vector3(170 * index, 0, 0);
            else
                pos = firstPos + new Vector3(170 * (index - rowMax), -180, 0);
            return pos;
        }

        private void SetSmallCard(CardData data, GameObject go)
        {
            // Small variants are loaded by appending "-small" to the border path and the icon
            // path. The name is wrapped in the quality color prefix and closed with "[-]".
            go.transform.Find("Size/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + data.DB.Quality + "-small");
            go.transform.Find("Size/Tex").GetComponent<FUITexture>().load(data.DB.Icon + "-small");
            go.transform.Find("name").GetComponent<FUILabel>().text = GameUtils.GetItemStageColor(data.DB.Quality) + data.DB.Name + "[-]";
            go.GetComponent<FUIButton>().OnClickCallback = c =>
            {
                GetWidgets<CardDetailView>("RoleEquipCard/CardDetailView", v => v.InitData(data), ParentView.transform, false);
            };
        }
    }
}
