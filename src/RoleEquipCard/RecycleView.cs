/*
 * Drives a card recycling screen with two modes: resolve turns up to six selected cards into a
 * stack of one item, and rebirth resets one card's stars or experience and returns cards and
 * items. The bottom scroll list shows model cards that fit the current mode, and the centre shows
 * either the six resolve slots or the single rebirth slot. The getShow scroll list previews the
 * reward from the totals kept in allCount. Picked cards are flagged through CardData.State, which
 * the bottom list reads to draw a marker and to ignore clicks. Confirming sends the selection to
 * RoleEquipCardNet, and its reply updates RoleEquipCardModel and redraws the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RoleEquipCard
{
    public class RecycleView : BaseViewWidgets
    {
        /// <summary>
        /// Only opens the quality chooser; the chosen qualities are read back when its exit button
        /// is clicked.
        /// </summary>
        void OneKeySet(GameObject arg0)
        {
            chooseCard.gameObject.SetActive(true);
        }

        /// <summary>
        /// Toggle i stands for card quality i + 2, so toggles 0, 1 and 2 give qualities 2, 3 and 4.
        /// The list is replaced rather than appended to.
        /// </summary>
        void SetType()
        {
            cardType = new List<int>();
            for (int i = 0; i < chooseTge.Length; i++)
            {
                if (chooseTge[i].value)
                    cardType.Add(i + 2);
            }
        }

        /// <summary>
        /// Fills the resolve slots with one-star cards of the chosen qualities, dropping whatever
        /// was selected before.
        /// </summary>
        void OneKeyAdd(GameObject arg0)
        {
            // This checks the cardType saved from the chooser or restored in Start, before SetType
            // rebuilds it. With nothing chosen, the chooser opens instead.
            if (cardType.Count == 0)
            {
                chooseCard.gameObject.SetActive(true);
                return;
            }

            // Clearing every State first unmarks cards picked by hand, since the new selection
            // replaces them.
            RecoverState();
            SetType();

            addCard = new List<CardData>();

            allCardList = RoleEquipCardModel.Inst.CardList;
            // OrderBy is stable, so sorting by level and then by quality gives quality order with
            // ties in level order. (Q3 Lv5), (Q2 Lv7), (Q2 Lv1) becomes (Q2 Lv1), (Q2 Lv7), (Q3
            // Lv5), so the lowest cards are taken first.
            allCardList = allCardList.OrderBy(c => c.Lv).ToList();
            allCardList = allCardList.OrderBy(c => c.DB.Quality).ToList();

            for (int i = 0; i < allCardList.Count; i++)
            {
                // Stops at six, the number of resolve slots.
                if (addCard.Count >= six)
                    break;
                if (cardType.Contains(allCardList[i].DB.Quality) && allCardList[i].Star == 1)
                {
                    addCard.Add(allCardList[i]);
                    allCardList[i].State = true;
                }
            }

            // Totals are rebuilt from scratch; resolve mode only uses index 1, the item count.
            allCount = new int[2];

            for (int i = 0; i < addCard.Count; i++)
            {
                allCount[1] = allCount[1] + CalculateResolveExp(addCard[i]);
            }

            RefreshBottomCard();
            RefreshGetShow();

            // AddCard runs last and redraws the slots from addCard.
            AddCard();
        }

        /// <summary>
        /// btnState is 1 in resolve mode, -1 in rebirth mode and 0 before the first switch.
        /// Clicking the tab that is already active changes nothing.
        /// </summary>
        void ShowResolve(GameObject arg0)
        {
            // Start also calls this for the first layout, which passes this check because btnState
            // starts at 0.
            if (btnState > 0)
                return;
            allCount = new int[2];

            btnState = 1;
            bottomTips.SetActive(true);

            resolve.gameObject.SetActive(true);
            rebirth.gameObject.SetActive(false);
            resolveBtnEffect.SetActive(true);
            rebirthBtnEffect.SetActive(false);

            // Empties the rebirth slot and nulls cardData, so a card chosen in rebirth mode
            // doesn't carry over.
            LoginRebirthData(null);

            addCard.Clear();

            AddCard();
            // Runs after addCard is cleared and unmarks every card, so the bottom list drawn next
            // shows no selection markers.
            RecoverState();
            RefreshGetShow();
            RefreshBottomCard();
        }

        /// <summary>
        /// The selection and totals are cleared after the early return, so clicking rebirth while
        /// it is already active changes nothing.
        /// </summary>
        void ShowRebirth(GameObject arg0)
        {
            if (btnState < 0)
                return;
            allCount = new int[2];
            addCard.Clear();

            btnState = -1;
            // The bottom tips are only shown in resolve mode.
            bottomTips.SetActive(false);

            resolve.gameObject.SetActive(false);
            rebirth.gameObject.SetActive(true);
            resolveBtnEffect.SetActive(false);
            rebirthBtnEffect.SetActive(true);

            LoginRebirthData(null);
            // The resolve slots aren't redrawn here because their panel is hidden; ShowResolve
            // redraws them through AddCard on the way back.
            RecoverState();
            RefreshGetShow();
            RefreshBottomCard();
        }

        /// <summary>
        /// Sets how many entries the preview list holds; InitGetShow and UpdateGetShow fill them
        /// through LoginGetData.
        /// </summary>
        void RefreshGetShow()
        {
            // Old entries are removed first. When neither branch below applies, as in resolve with
            // no selection or rebirth with an empty slot, the list stays empty.
            if (getShow.nodeList != null)
                getShow.cleanAll();
            // With a resolve selection there is one entry per string in the Decompose config.
            if (addCard.Count > 0)
                getShow.reLoad(config.Strs.Length);
            else if (rebirthCard.Find("Enabled").gameObject.activeSelf)
            {
                // The star toggle adds one entry per returned card (allCount[0]), and the level
                // toggle adds one item entry if allCount[1] isn't 0. With allCount {3, 40} and
                // both toggles on, 4 entries load; with only the level toggle and allCount[1] at
                // 0, none load.
                if (tgeLv.value && tgeStar.value)
                    getShow.reLoad(allCount[0] + (allCount[1] == 0 ? 0 : 1));
                else if (tgeStar.value)
                    getShow.reLoad(allCount[0]);
                else if (tgeLv.value)
                    getShow.reLoad(allCount[1] == 0 ? 0 : 1);
                else
                    getShow.reLoad(0);
            }
            // The list is put back at its fixed place after every reload.
            getShow.transform.localPosition = new Vector3(-100, 87, 0);
        }

        /// <summary>
        /// Rebuilds curCardList, the data behind the bottom list, for the current mode and quality
        /// filter.
        /// </summary>
        void RefreshBottomCard()
        {
            curCardList = new List<CardData>();

            // Resolve mode lists cards whose Star still equals their base DB.Star. Rebirth mode
            // lists cards that have gained stars or hold experience, which are the ones rebirth
            // can reset. Both honour type, where 0 means every quality.
            if (btnState > 0)
            {
                foreach (CardData card in RoleEquipCardModel.Inst.CardList)
                {
                    if (card.Star == card.DB.Star && (card.DB.Quality == type || type == 0))
                        curCardList.Add(card);
                }
            }
            else
            {
                foreach (CardData card in RoleEquipCardModel.Inst.CardList)
                {
                    if ((card.Star != card.DB.Star || card.Exp != 0) && (card.DB.Quality == type || type == 0))
                        curCardList.Add(card);
                }
            }
            // Same stable two-step sort as OneKeyAdd: by quality first, then by level within a
            // quality.
            curCardList = curCardList.OrderBy(v => v.Lv).ToList();
            curCardList = curCardList.OrderBy(v => v.DB.Quality).ToList();

            if (bottomView.nodeList != null)
                bottomView.cleanAll();
            // reLoad drives InitBottomView or UpdateBottomView for each index, and both read
            // curCardList, so it must be filled before this call.
            bottomView.reLoad(curCardList.Count);
            bottomView.transform.localPosition = new Vector3(-535,-21,0);
        }

        /// <summary>
        /// Scroll callback for a reused entry; args holds the index and the existing GameObject.
        /// </summary>
        void UpdateGetShow(object[] args)
        {
            int index = (int)args[0];
            GameObject go = (GameObject)args[1];

            LoginGetData(go, index);
        }

        /// <summary>
        /// Scroll callback for a new entry: clones the item template and records it in nodeList at
        /// its index, so later updates reuse it.
        /// </summary>
        void InitGetShow(object[] args)
        {
            int index = (int)args[0];

            GameObject child =
                GameUtils.AddChild(item.gameObject, getShow.transform);
            child.SetActive(true);
            getShow.nodeList[index] = child;
            LoginGetData(child, index);
        }

        /// <summary>
        /// Fills one preview entry. Its children are cleared first because a reused entry keeps
        /// whatever the previous index drew there.
        /// </summary>
        private void LoginGetData(GameObject go, int index)
        {
            GameUtils.TransfClearChilds(go.transform);
            // In resolve mode each entry shows the item named by config.Strs[0] with the summed
            // count allCount[1].
            if (btnState > 0)
            {
                CommonItem item = GetWidgets<CommonItem>
                    (ViewInfo.TransfDic["CommonItem"], go.transform);
                ItemConfig itemCfg = Config.get<ItemConfig>(config.Strs[0]);
                item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo()
                {
                    I_ItemCfg = itemCfg,
                    I_Num = allCount[1],
                    C_IsClick = true,
                    C_Scroll = true,
                });
            }
            else
            {
                // With the star toggle on, the first allCount[0] entries show the rebirth card
                // itself at level 1, and any later entry shows the item, matching RefreshGetShow's
                // count. With allCount {2, 15} and both toggles on, entries 0 and 1 are cards and
                // entry 2 is the item with 15.
                if (tgeStar.value)
                {                
                    if (allCount[0] > index)
                    {
                        GameObject obj = GameUtils.AddChild(getItem, go.transform);
                        obj.SetActive(true);
                        // cardData is the card in the rebirth slot; RefreshGetShow only loads
                        // entries here while that slot is shown.
                        obj.transform.Find("Size/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + cardData.DB.Quality + "-small");
                        obj.transform.Find("Size/Tex").GetComponent<FUITexture>().load(cardData.DB.Icon + "-small");
                        obj.transform.Find("Size/Lv").GetComponent<FUILabel>().text = "1";
                    }
                    else {
                        CommonItem cIcon = GetWidgets<CommonItem>
                        (ViewInfo.TransfDic["CommonItem"], go.transform);
                        ItemConfig itemCfg = Config.get<ItemConfig>(config.Strs[0]);
                        cIcon.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo()
                        {
                            I_ItemCfg = itemCfg,
                            I_Num = allCount[1],
                            C_IsClick = true,
                            C_Scroll = true,
                        });
                    }
                }
                else if (tgeLv.value){
                    // With only the level toggle on, the single entry is the item with
                    // allCount[1].
                    CommonItem cIcon = GetWidgets<CommonItem>
                        (ViewInfo.TransfDic["CommonItem"], go.transform);
                    ItemConfig itemCfg = Config.get<ItemConfig>(config.Strs[0]);
                    cIcon.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo()
                    {
                        I_ItemCfg = itemCfg,
                        I_Num = allCount[1],
                        C_IsClick = true,
                        C_Scroll = true,
                    });
                }
            }
        }

        /// <summary>
        /// Creates a bottom entry from the template and registers it in nodeList at its index.
        /// </summary>
        void InitBottomView(object[] args)
        {
            int index = (int)args[0];

            GameObject child =
                GameUtils.AddChild(bottomItem, bottomView.transform);
            child.SetActive(true);

            // The State child marks a card that is already placed in a slot.
            if (curCardList[index].State)
                child.transform.Find("State").gameObject.SetActive(true);
            else
                child.transform.Find("State").gameObject.SetActive(false);

            bottomView.nodeList[index] = child;
            LoginBottomCardData(child, index);
        }

        /// <summary>
        /// A reused entry must have its marker set both ways, since it may have shown a different
        /// card before.
        /// </summary>
        void UpdateBottomView(object[] args)
        {
            int index = (int)args[0];
            GameObject go = (GameObject)args[1];

            if (curCardList[index].State)
                go.transform.Find("State").gameObject.SetActive(true);
            else
                go.transform.Find("State").gameObject.SetActive(false);

            LoginBottomCardData(go, index);
        }

        /// <summary>
        /// Draws one bottom card from curCardList and wires its click.
        /// </summary>
        private void LoginBottomCardData(GameObject go, int index)
        {
            go.transform.Find("Size/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + curCardList[index].DB.Quality + "-small");
            go.transform.Find("Size/Tex").GetComponent<FUITexture>().load(curCardList[index].DB.Icon + "-small");
            go.transform.Find("Size/Lv").GetComponent<FUILabel>().text = curCardList[index].Lv + "";
            Transform trans = go.transform.Find("Size/Stars");
            // Object.Destroy only takes effect at the end of the frame, so childCount in the next
            // loop still counts stars queued for removal. The two loops therefore either trim or
            // add, not both. With 5 stars drawn and Star 3, children 3 and 4 are removed; with 2
            // drawn and Star 4, two copies of child 0 are added.
            for (int i = curCardList[index].Star; i < trans.childCount; i++)
            {
                UnityEngine.GameObject.Destroy(trans.GetChild(i).gameObject);
            }
            UnityEngine.GameObject starsitem = trans.GetChild(0).gameObject;
            for (int i = trans.childCount; i < curCardList[index].Star; i++)
            {
                GameUtils.AddChild(starsitem, trans.transform);
            }
            // repositionNow asks the grid to lay out the stars on a later update rather than at
            // once.
            trans.GetComponent<UIGrid>().repositionNow = true;

            // The lambda reads curCardList[index] when clicked, not when drawn, so it acts on
            // whatever card sits at that position after the latest refresh. Cards that are already
            // selected ignore the click.
            go.GetComponent<FUIButton>().OnClickCallback = a =>
            {
                if (curCardList[index].State)
                    return;
                GetWidgets<CardDetailView>("RoleEquipCard/CardDetailView", v =>
                {
                    // The detail view gets only one button, so button index 0 in
                    // OnClickCardDetailBtn is this Add.
                    v.InitData(curCardList[index], new string[] { Lang.get("RoleEquipCard_Add") });
                    v.AddEvent(eEventName.Click, OnClickCardDetailBtn);
                }, ParentView.transform,false);
            };
        }

        /// <summary>
        /// Handles a button of the detail view opened from the bottom list; args carry the view and
        /// the button index.
        /// </summary>
        private void OnClickCardDetailBtn(object[] args)
        {
            CardDetailView view = (CardDetailView)args[0];
            int index = (int)args[1];

            if (index == 0)
            {
                if (btnState > 0)
                {
                    // In resolve mode a seventh card is refused with a tip, since there are only
                    // six slots.
                    if (addCard.Count >= six)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips31"));
                        return;
                    }
                    // The slots are redrawn and the item total grows by this card's resolve value.
                    // Here the total is updated in place, while removing a card recomputes it.
                    addCard.Add(view.Data);
                    AddCard();
                    allCount[1] = allCount[1] + CalculateResolveExp(view.Data);
                    view.Data.State = true;
                    RefreshBottomCard();
                    RefreshGetShow();
                }
                else if (btnState < 0)
                {
                    // Rebirth holds one card, so the previous one is unmarked before
                    // LoginRebirthData replaces cardData.
                    if (cardData != null)
                        cardData.State = false;
                    LoginRebirthData(view.Data);
                    // Both totals are overwritten with the new card's rebirth result. For example,
                    // a card whose star rows give 2 cards and whose experience gives 15 items sets
                    // allCount to {2, 15}.
                    for (int i = 0; i < allCount.Length; i++)
                    {
                        allCount[i] = CalculateRebirthExp(view.Data)[i];
                    }
                    view.Data.State = true;
                    RefreshBottomCard();
                    RefreshGetShow();
                }
            }
        }

        /// <summary>
        /// Rebuilds the six resolve slots from addCard. Each slot's old card is destroyed and
        /// addCard[i] is drawn in slot i, so addCard must not hold more than six entries.
        /// </summary>
        void AddCard()
        {
            for (int i = 0; i < six; i++)
            {
                if (sixAdd[i].childCount != 0)
                    UnityEngine.GameObject.Destroy(sixAdd[i].GetChild(0).gameObject);
            }
            for (int i = 0; i < addCard.Count; i++)
            {
                GameObject obj = GameUtils.AddChild(centerItem, sixAdd[i]);
                obj.SetActive(true);
                LoginResolveCardData(obj, i);
            }
        }

        /// <summary>
        /// Runs on the confirmation prompt's Yes button; the prompt is hidden first in every case.
        /// </summary>
        void RecycleOK(GameObject arg0)
        {
            recycleTips.gameObject.SetActive(false);
            if (btnState < 0)
            {
                // Rebirth first asks the server how many cards are owned and stops with a tip if
                // adding the returned cards reaches maxCardNum. With num 2498 and 2 cards
                // returned, 2500 is not below 2500, so the rebirth is refused.
                GameNetBase.getNet<RoleEquipCardNet>().GetCardNum((num) =>
                {
                    if (CalculateRebirthExp(cardData)[0] + num >= maxCardNum)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips23"));
                        return;
                    }

                    // The request type comes from the toggles: 1 for level only, 2 for star only,
                    // 3 for both. It stays 0 when neither is on, and rebirthOK only shows the
                    // prompt when one is.
                    int type = 0;
                    if (tgeStar.value && tgeLv.value)
                        type = 3;
                    else if (tgeLv.value)
                        type = 1;
                    else if (tgeStar.value)
                        type = 2;
                    GameNetBase.getNet<RoleEquipCardNet>().CardRebirth(cardData.Uid, type, (CardData card, List<AwardData> award) =>
                    {
                        // The card the server returns replaces the sent card in the model;
                        // cardData is read below for the returned cards' count and Sid.
                        RoleEquipCardModel.Inst.RemoveCard(cardData);
                        RoleEquipCardModel.Inst.AddCard(card);

                        // For star rebirth, one force_card award per returned card is appended to
                        // the list shown, using the card's Sid and base star.
                        if (type == 2 || type == 3)
                        {
                            for (int i = 0; i < CalculateRebirthExp(cardData)[0]; i++)
                            {
                                award.Add(new AwardData(cardData.Sid, cardData.DB.Star, 1, AwardType.force_card));
                            }
                        }

                        awardList = award;
                        ShowAwards();

                        // Empties the rebirth slot and redraws the lists. allCount keeps its
                        // values, but RefreshGetShow ignores them once the slot is hidden.
                        LoginRebirthData(null);
                        RefreshGetShow();
                        RefreshBottomCard();
                    });
                });
            }
            else
            {
                // Resolve needs at least one card. The uids are joined with commas, so three cards
                // give "a,b,c".
                if (addCard.Count == 0)
                    return;
                if (addCard[0] == null)
                    return;
                string adduid = addCard[0].Uid;
                for (int i = 1; i < addCard.Count; i++)
                {
                    adduid = adduid + "," + addCard[i].Uid;
                }
                GameNetBase.getNet<RoleEquipCardNet>().CardResolve(adduid, (List<AwardData> award) =>
                {
                    awardList = award;
                    // On the reply, each resolved card is removed from the model. The selection
                    // and item total are then reset before the lists, awards and empty slots are
                    // redrawn.
                    for (int i = 0; i < addCard.Count; i++)
                    {
                        RoleEquipCardModel.Inst.RemoveCard(addCard[i]);
                    }
                    allCount[1] = 0;
                    addCard.Clear();
                    RefreshBottomCard();
                    ShowAwards();
                    RefreshGetShow();
                    AddCard();
                });
            }

        }

        /// <summary>
        /// Opens the shared award popup over this view with awardList, which the server reply has
        /// just set.
        /// </summary>
        void ShowAwards()
        {
            CommonGetAwardView aView =
                GetWidgets<CommonGetAwardView>
                (ViewInfo.TransfDic["AwardsShow"], base.transform);
            aView.ShowAwards(awardList, null);
        }

        /// <summary>
        /// Draws the resolve slot for addCard[index] with full-size textures, unlike the "-small"
        /// ones in the lists, and wires removal on click.
        /// </summary>
        private void LoginResolveCardData(GameObject go, int index)
        {
            go.transform.Find("Enabled/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + addCard[index].DB.Quality);
            go.transform.Find("Enabled/Lv").GetComponent<FUILabel>().text = addCard[index].Lv + "";
            go.transform.Find("Enabled/Name").GetComponent<FUILabel>().text = addCard[index].DB.Name;
            go.transform.Find("Enabled/Tex").GetComponent<FUITexture>().load(addCard[index].DB.Icon);
            Transform stars = go.transform.Find("Enabled/Stars");
            // Same trim-or-add star logic as LoginBottomCardData, but here the grid is laid out at
            // once with Reposition.
            for (int i = addCard[index].Star; i < stars.childCount; i++)
            {
                UnityEngine.GameObject.Destroy(stars.GetChild(i).gameObject);
            }
            UnityEngine.GameObject starsitem = stars.GetChild(0).gameObject;
            for (int i = stars.childCount; i < addCard[index].Star; i++)
            {
                GameUtils.AddChild(starsitem, stars);
            }
            stars.GetComponent<UIGrid>().Reposition();

            // AddCard rebuilds every slot after each change, so index matches the card's position
            // in addCard when clicked.
            go.transform.Find("Enabled/Bg").GetComponent<FUIButton>().OnClickCallback = c =>
            {
                addCard[index].State = false;

                addCard.Remove(addCard[index]);
                // The item total is recomputed from the remaining cards rather than reduced; with
                // cards worth 4 and 6, removing the second leaves 4.
                allCount = new int[2];

                for (int i = 0; i < addCard.Count; i++)
                {
                    allCount[1] = allCount[1] + CalculateResolveExp(addCard[i]);
                }
                RefreshGetShow();
                AddCard();
                RefreshBottomCard();
            };
        }

        /// <summary>
        /// Shows card in the rebirth slot, or the empty placeholder when card is null. The card is
        /// stored in cardData for the preview and for RecycleOK.
        /// </summary>
        private void LoginRebirthData(CardData card)
        {

            cardData = card;
            if (card == null)
            {
                rebirthCard.Find("Disabled").gameObject.SetActive(true);
                rebirthCard.Find("Enabled").gameObject.SetActive(false);
            }
            else
            {
                rebirthCard.Find("Disabled").gameObject.SetActive(false);
                rebirthCard.Find("Enabled").gameObject.SetActive(true);
                rebirthCard.Find("Enabled/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + card.DB.Quality);
                rebirthCard.Find("Enabled/Tex").GetComponent<FUITexture>().load(card.DB.Icon.ToString());
                rebirthCard.Find("Enabled/Lv").GetComponent<FUILabel>().text = card.Lv + "";
                rebirthCard.Find("Enabled/Name").GetComponent<FUILabel>().text = card.DB.Name;
                // Same trim-or-add star logic as the bottom list, applied to the slot's star row.
                for (int i = card.Star; i < rebirthStars.childCount; i++)
                {
                    UnityEngine.GameObject.Destroy(rebirthStars.GetChild(i).gameObject);
                }
                UnityEngine.GameObject starsitem = rebirthStars.GetChild(0).gameObject;
                for (int i = rebirthStars.childCount; i < card.Star; i++)
                {
                    GameUtils.AddChild(starsitem, rebirthStars.transform);
                }
                rebirthStars.GetComponent<UIGrid>().repositionNow = true;

                // Clicking the slot's card unmarks it and empties the slot. allCount isn't reset,
                // since RefreshGetShow only reads it while the slot is shown.
                rebirthCard.Find("Enabled/Bg").GetComponent<FUIButton>().OnClickCallback = go =>
                {
                    card.State = false;
                    LoginRebirthData(null);

                    RefreshBottomCard();
                    RefreshGetShow();
                };
            }


        }

        /// <summary>
        /// Returns the item count one card yields when resolved, or 0 for null.
        /// </summary>
        private int CalculateResolveExp(CardData data)
        {
            if (data == null)
                return 0;

            RoleEquipCardItemCfg itemCfg = Config.get<RoleEquipCardItemCfg>(data.Sid);
            RoleEquipCardCfg numCfg = Config.get<RoleEquipCardCfg>("DecomposeNum");
            // The base value comes from the DecomposeNum strings at index (Quality - 1) * 2 - 1,
            // so quality 2 reads index 1 and quality 3 reads index 3.
            int exp = numCfg.Strs[(data.DB.Quality - 1) * 2 - 1].ToInt();
            int multiple = 1;
            // Each star above one adds element 4 of the matching StarUpCondition row to a
            // multiplier that starts at 1. If rows 0 and 1 hold 1 and 2 there, a three-star card
            // has multiplier 4.
            for (int i = 0; i < data.Star - 1; i++)
            {
                multiple += itemCfg.StarUpCondition[i][4];
            }
            exp *= multiple;
            ItemConfig expItem = Config.get<ItemConfig>(config.Strs[0]);
            // Card experience becomes whole items by integer division by the item's exp, so 250
            // with an exp of 100 adds 2.
            exp += data.Exp / expItem.exp;
            return exp;
        }

        /// <summary>
        /// Returns {cards returned, items from experience} for a rebirth of data, which must not be
        /// null.
        /// </summary>
        private int[] CalculateRebirthExp(CardData data)
        {
            int[] result = new int[2];
            int cardNum = 0;
            RoleEquipCardItemCfg itemCfg = Config.get<RoleEquipCardItemCfg>(data.Sid);
            // Sums element 4 of one StarUpCondition row for each star gained above the base,
            // starting at row 0. A base one-star card now at three stars sums rows 0 and 1.
            for (int i = 0; i < data.Star - data.DB.Star; i++)
            {
                cardNum += itemCfg.StarUpCondition[i][4];
            }
            ItemConfig expItem = Config.get<ItemConfig>(config.Strs[0]);
            result[0] = cardNum;
            // Experience is converted as in CalculateResolveExp, by integer division.
            result[1] += data.Exp / expItem.exp;
            return result;
        }

        /// <summary>
        /// Bottom filter tab. The button's GameObject name is parsed as the quality to show, with 0
        /// meaning every quality; clicking the current tab does nothing.
        /// </summary>
        void OncClick(GameObject go)
        {
            if (go.name.ToInt() == type)
                return;
            type = go.name.ToInt();

            curCardList = new List<CardData>();
            foreach (CardData card in RoleEquipCardModel.Inst.CardList)
            {
                if (type == 0 || card.DB.Quality == type)
                    curCardList.Add(card);
            }

            // RefreshBottomCard rebuilds curCardList itself, using the current mode's rules and
            // the new type.
            RefreshBottomCard();
        }

        /// <summary>
        /// Number of resolve slots and the most cards one resolve can take.
        /// </summary>
        int six = 6;
        private FUIButton closeBtn;
        private FUIButton helpBtn;
        private FUIButton resolveBtn;
        private FUIButton rebirthBtn;
        private FUIButton[] bottomBtns;
        private FUIButton oneKeyBtn;
        private FUIButton resolveOK;
        private FUIButton rebirthOK;
        private FUIButton exitChoose;
        private FUIButton oneKeySet;
        private FUIButton tipsYes;
        private FUIButton tipsNo;
        /// <summary>
        /// 1 in resolve mode, -1 in rebirth mode, 0 before Start shows the first mode.
        /// </summary>
        private int btnState = 0;
        private Transform resolve;
        private Transform rebirth;
        private Transform chooseCard;
        private Transform recycleTips;
        private Transform[] sixAdd;
        private FUIScrollView getShow;
        private GameObject getItem;
        private Transform item;
        private FUIScrollView bottomView;
        private GameObject bottomTips;
        private GameObject bottomItem;
        private GameObject centerItem;
        /// <summary>
        /// Backs the bottom scroll list; a scroll entry's index is its position here.
        /// </summary>
        private List<CardData> curCardList = new List<CardData>();
        private List<CardData> allCardList;
        /// <summary>
        /// Cards in the resolve slots, in slot order.
        /// </summary>
        private List<CardData> addCard = new List<CardData>();
        /// <summary>
        /// [0] is the number of cards rebirth returns; [1] is the item count shown with
        /// config.Strs[0].
        /// </summary>
        private int[] allCount = new int[2];
        private Transform rebirthCard;
        private Transform rebirthStars;
        private Type openSrc;
        /// <summary>
        /// The card in the rebirth slot, or null.
        /// </summary>
        private CardData cardData;
        private UIToggle tgeStar;
        private FUIButton tgeStarBtn;
        private UIToggle tgeLv;
        private FUIButton tgeLvBtn;
        /// <summary>
        /// Loaded from "Decompose" in Awake. Strs[0] names the item behind every total, and
        /// Strs.Length sets the size of the resolve preview.
        /// </summary>
        private RoleEquipCardCfg config;
        private List<AwardData> awardList;
        /// <summary>
        /// Rebirth is refused when owned cards plus returned ones would reach this count.
        /// </summary>
        private int maxCardNum = 2500;
        private Transform tTitle;
        private UIToggle[] chooseTge;
        /// <summary>
        /// Qualities the one-key fill takes, stored in PlayerPrefs in the form "2,3,".
        /// </summary>
        private List<int> cardType;
        /// <summary>
        /// Quality filter of the bottom list; 0 shows every quality.
        /// </summary>
        private int type = 0;
        private GameObject resolveBtnEffect;
        private GameObject rebirthBtnEffect;

        /// <summary>
        /// Looks up every widget by path under this view; it must run before Start, which wires
        /// callbacks onto them.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            closeBtn = find<FUIButton>("Content/close");
            helpBtn = find<FUIButton>("Content/helpBtn");
            resolveBtn = find<FUIButton>("Content/resolveBtn");
            rebirthBtn = find<FUIButton>("Content/rebirthBtn");

            oneKeyBtn = find<FUIButton>("Content/Center/Resolve/oneKey");
            oneKeySet = find<FUIButton>("Content/Center/Resolve/oneKey/set");
            resolveOK = find<FUIButton>("Content/Center/Resolve/OK");
            rebirthOK = find<FUIButton>("Content/Center/Rebirth/OK");

            tipsYes = find<FUIButton>("Content/Center/Tips/Yes");
            tipsNo = find<FUIButton>("Content/Center/Tips/No");

            resolve = find<Transform>("Content/Center/Resolve");
            rebirth = find<Transform>("Content/Center/Rebirth");

            rebirthCard = find<Transform>("Content/Center/Rebirth/RebirthCard");
            rebirthStars = find<Transform>("Content/Center/Rebirth/RebirthCard/Enabled/Stars");

            chooseCard = find<Transform>("Content/Center/ChooseCard");
            exitChoose = find<FUIButton>("Content/Center/ChooseCard/Exit");
            recycleTips = find<Transform>("Content/Center/Tips");

            tgeStar = find<UIToggle>("Content/Center/Rebirth/Star");
            tgeStarBtn = find<FUIButton>("Content/Center/Rebirth/Star");
            tgeLv = find<UIToggle>("Content/Center/Rebirth/Lv");
            tgeLvBtn = find<FUIButton>("Content/Center/Rebirth/Lv");

            sixAdd = new Transform[six];
            for (int i = 0; i < six; i++)
            {
                sixAdd[i] = find<Transform>("Content/Center/Resolve/SixAdd/" + i);
            }
            bottomBtns = new FUIButton[7];
            for (int i = 0; i < 7; i++)
            {
                bottomBtns[i] = find<FUIButton>("Content/Bottom/Btns/" + i);
            }
            // Four quality toggles are found, but the last is hidden, so only qualities 2 to 4 can
            // be chosen.
            chooseTge = new UIToggle[4];
            for (int i = 0; i < 4; i++)
            {
                chooseTge[i] = find<UIToggle>("Content/Center/ChooseCard/Six/" + i);
            }
            chooseTge[3].gameObject.SetActive(false);

            getShow = find<FUIScrollView>("Content/GetShow/ScrollView");
            getItem = base.transform.Find("Content/GetShow/smallCard").gameObject;
            item = find<Transform>("Content/GetShow/item");

            bottomView = find<FUIScrollView>("Content/Bottom/CardView");
            bottomItem = base.transform.Find("Content/Bottom/smallCard").gameObject;
            bottomTips = base.transform.Find("Content/Bottom/Tips").gameObject;

            centerItem = base.transform.Find("Content/Center/CardItem").gameObject;

            tTitle = find<Transform>("Content/UserTitle");

            resolveBtnEffect = base.transform.Find("Content/resolveBtn/arrow/tixiao").gameObject;
            rebirthBtnEffect = base.transform.Find("Content/rebirthBtn/arrow/tixiao").gameObject;
            config = Config.get<RoleEquipCardCfg>("Decompose");
        }

        /// <summary>
        /// Wires the callbacks, shows resolve mode, then restores the saved one-key qualities.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            closeBtn.OnClickCallback = ClickClose;
            helpBtn.OnClickCallback = ClickHelp;

            resolveBtn.OnClickCallback = ShowResolve;
            rebirthBtn.OnClickCallback = ShowRebirth;

            oneKeyBtn.OnClickCallback = OneKeyAdd;
            oneKeySet.OnClickCallback = OneKeySet;

            // The confirmation prompt only opens when at least one card is in the slots.
            resolveOK.OnClickCallback = (go) =>
            {
                if (addCard.Count != 0)
                    recycleTips.gameObject.SetActive(true);
                else
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips28"));
            };
            // Rebirth needs a card in the slot and at least one of the star or level toggles on.
            rebirthOK.OnClickCallback = (go) =>
            {
                if ((tgeLv.value || tgeStar.value) && cardData != null)
                        recycleTips.gameObject.SetActive(true);
                else
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips27"));
            };
            tipsYes.OnClickCallback = RecycleOK;
            tipsNo.OnClickCallback = (go) => { recycleTips.gameObject.SetActive(false); };

            for (int i = 0; i < six; i++)
            {
                bottomBtns[i].OnClickCallback = OncClick;
            }

            // Closing the chooser reads the toggles into cardType and saves them, so qualities 2
            // and 3 become "2,3,". An empty choice leaves the saved value unchanged.
            exitChoose.OnClickCallback = (go) =>
            {
                SetType();
                chooseCard.gameObject.SetActive(false);
                if (cardType.Count != 0)
                {
                    string typeStr = "";
                    for (int i = 0; i < cardType.Count; i++)
                    {
                        typeStr = typeStr + cardType[i] + ",";
                    }
                    PlayerPrefs.SetString("cardType", typeStr);
                }
                
            };

            // The star and level toggles only change what the preview shows.
            tgeStarBtn.OnClickCallback = (go) =>
            {
                RefreshGetShow();
            };
            tgeLvBtn.OnClickCallback = (go) =>
            {
                RefreshGetShow();
            };

            getShow.AddEvent(eFUIScrollViewEvent.Init, InitGetShow);
            getShow.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateGetShow);
            bottomView.AddEvent(eFUIScrollViewEvent.Init, InitBottomView);
            bottomView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateBottomView);

            // This works on first open because btnState starts at 0.
            ShowResolve(null);

            CommonUserTittle cUesrTittle = GetWidgets<CommonUserTittle>
                (ViewInfo.TransfDic["UserTitle"], tTitle);
            cUesrTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.CardCoin);
            cUesrTittle.OnSetItemPosition(new Vector3(-288.23f, 0f, 0f), new Vector3(-42.3f, 0f, 0f), new Vector3(187.8f, 0f, 0f));

            cardType = new List<int>();
            // The saved string's trailing comma yields an empty last part, which is skipped. Each
            // quality q switches on toggle q - 2.
            string str = PlayerPrefs.GetString("cardType");
            if (!string.IsNullOrEmpty(str))
            {
                string[] cardtype = str.Split(',');
                for (int i = 0; i < cardtype.Length; i++)
                {
                    if (!string.IsNullOrEmpty(cardtype[i]))
                    {
                        cardType.Add(cardtype[i].ToInt());
                        chooseTge[cardtype[i].ToInt() - 2].value = true;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the scroll callbacks added in Start.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (getShow.nodeList != null)
            {
                getShow.RemoveEvent(eFUIScrollViewEvent.Init, InitGetShow);
                getShow.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateGetShow);
            }
            bottomView.RemoveEvent(eFUIScrollViewEvent.Init, InitBottomView);
            bottomView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateBottomView);
        }
        /// <summary>
        /// Records which view opened this one, so ClickClose can switch back to it.
        /// </summary>
        public void InitData(Type src)
        {
            openSrc = src;
        }

        private void ClickClose(GameObject arg0)
        {
            // For any other source, the close button does nothing.
            if (openSrc == typeof(HomeView))
                BaseView.getView<RoleEquipCardView>().ChildView<HomeView>();
            else if (openSrc == typeof(BagView))
                BaseView.getView<RoleEquipCardView>().ChildView<BagView>(v => v.InitData(RoleEquipCardModel.Inst.CardList, null));
        }

        private void ClickHelp(GameObject arg0)
        {
            CommonRuleWidget cRule = GetWidgets<CommonRuleWidget>
                    (ViewInfo.TransfDic["Help"], base.transform);
            cRule.SetData(Config.getConfig<RoleEquipCardRecycleHelpCfg>());
        }

        /// <summary>
        /// Unmarks every model card, which removes all selection markers once the lists are
        /// redrawn.
        /// </summary>
        private void RecoverState()
        {
            foreach (CardData card in RoleEquipCardModel.Inst.CardList)
            {
                card.State = false;
            }
        }
    }
}
