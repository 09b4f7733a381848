/*
 * Drives a two-tab panel for one equip card: a strengthen tab that feeds experience items to raise
 * the card's level, and a star-up tab that spends gold plus spare copies of the same card to add a
 * star. ShowCard is the entry point. It fills the preview and sets the shared cardData, itemConfig
 * and openSrc fields that every other method reads, and Start relies on it having run first. Each
 * network callback updates cardData and the models locally, then calls ShowCard and the matching
 * tab refresh again. A successful star-up plays a timed overlay sequence that ends in
 * closePlayAnim, which also rebuilds the star tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BattleSystem;
using UnityEngine;

namespace RoleEquipCard
{
    public class StrongStarView : BaseViewWidgets
    {
        /// <summary>
        /// Besides the current tab, this value guards re-entry: each Show*Bag method returns early
        /// when the panel is already in its own state, so callers set it back to 0 to force a
        /// rebuild.
        /// </summary>
        private int btnState = 0; //按钮状态 -1强化 0继续(未有选择) 1升星
        private CardGradeQuickUpLevel cQuickUp;
        private FUIButton closeBtn;
        private FUIButton strongBtn, starBtn, lefgBtn, rightBtn;

        private Transform strongBag, starBag, content;
        private FUIButton upStarBtn, upOneBtn, upAllBtn, pass;

        private Transform showCard, sStars, ShowDetails;
        private FUILabel detailsProp;
        private Transform strongPropGrid, starPropGrid, starsGrid;

        private FUIScrollView cardView;
        private Transform cardItem;
        private UIGrid mGrid;
        private GameObject mItem;
        private FUIProgress Exp;

        /// <summary>
        /// Type of the view that opened this panel. It is only overwritten when ShowCard gets a
        /// non-null src, so navigation calls that pass null keep it for ClickClose.
        /// </summary>
        private Type openSrc;

        private CardData cardData;
        private RoleEquipCardItemCfg itemConfig;
        private RoleEquipCardCfg config;

        private GameObject strongUIEffect;
        private Transform starUIEffectView;
        private GameObject starUIEffect;

        private GameObject propItem;
        private UIGrid propGrid1, propGrid2;

        /// <summary>
        /// Ring of cards that the left and right buttons cycle through. It is only filled by
        /// ShowCard's list argument.
        /// </summary>
        private List<CardData> cardList;
        /// <summary>
        /// Level of the card shown last. It starts at -1, so the first ShowCard never counts as a
        /// level gain.
        /// </summary>
        private int oldLv = -1;

        //快速强化 长按
        private bool isPressed = false;
        /// <summary>
        /// Time the current long press started. Update compares Time.time against it.
        /// </summary>
        private float currentTime = 0;
        /// <summary>
        /// Bag entry of the item pressed most recently. Update reads it when a long press passes
        /// the threshold.
        /// </summary>
        private ItemData mItemData;

        protected override void Awake()
        {
            base.Awake();
            content = find<Transform>("Content");
            closeBtn = find<FUIButton>("Content/close");
            strongBtn = find<FUIButton>("Content/Btns/StrongBtn");
            starBtn = find<FUIButton>("Content/Btns/StarBtn");
            lefgBtn = find<FUIButton>("Content/CardShow/L");
            rightBtn = find<FUIButton>("Content/CardShow/R");

            strongBag = find<Transform>("Content/StrongBag");
            upOneBtn = find<FUIButton>("Content/StrongBag/UpLv/OneBtn");
            upAllBtn = find<FUIButton>("Content/StrongBag/UpLv/AllBtn");

            starBag = find<Transform>("Content/StarBag");
            upStarBtn = find<FUIButton>("Content/StarBag/Consume/Btn");

            strongPropGrid = find<Transform>("Content/StrongBag/Result/Grid");
            starPropGrid = find<Transform>("Content/StarBag/Result/Grid");
            starsGrid = find<Transform>("Content/StarBag/Result/Stars");
            Exp = find<FUIProgress>("Content/StrongBag/Result/Exp");

            showCard = find<Transform>("Content/CardShow/Card/Enabled");
            sStars = find<Transform>("Content/CardShow/Card/Enabled/Stars");
            ShowDetails = find<Transform>("Content/CardShow/Details/Enabled");
            detailsProp = find<FUILabel>("Content/CardShow/Details/Enabled/Prop");

            cardView = find<FUIScrollView>("Content/StarBag/CardView");
            cardItem = find<Transform>("Content/StarBag/CardItem");

            mGrid = find<UIGrid>("Content/StrongBag/ItemInfo/ScrollView/Grid");
            mItem = transform.Find("Content/StrongBag/ItemInfo/ItemIcon").gameObject;

            strongUIEffect = transform.Find("Content/CardShow/texiao").gameObject;
            starUIEffectView = find<Transform>("StarUIEffectView");
            starUIEffect = starUIEffectView.Find("texiaoItem").gameObject;

            propItem = transform.Find("Content/StrongBag/Result/propItem").gameObject;
            propGrid1 = find<UIGrid>("Content/StrongBag/Result/Grid");
            propGrid2 = find<UIGrid>("Content/StarBag/Result/Grid");
            pass = find<FUIButton>("StarUIEffectView/Mask");

            currentTime = Time.time;

            cardList = new List<CardData>();
        }

        protected override void Start()
        {
            base.Start();

            closeBtn.OnClickCallback = ClickClose;
            strongBtn.OnClickCallback = ShowStrongBag;
            starBtn.OnClickCallback = ShowStarBag;
            upStarBtn.OnClickCallback = ClickUpStar;

            upOneBtn.OnClickCallback = UpOne;
            upAllBtn.OnClickCallback = UpAll;

            lefgBtn.OnClickCallback = (go) =>
            {
                // IndexOf gives -1 when cardData is not in the ring; that case wraps to the last
                // card, the same as index 0. Example: with 4 cards and index 2, the previous card
                // is index 1. The ring must be non-empty, or the wrap index is -1.
                int index = cardList.IndexOf(cardData);
                if (index <= 0)
                {
                    ShowCard(cardList[cardList.Count - 1], null, openSrc);
                    // Setting btnState to 0 before calling the tab that was open lets its
                    // early-return guard pass, so that tab is rebuilt for the newly shown card.
                    if (btnState < 0) { btnState = 0; ShowStrongBag(null); }
                    else { btnState = 0; ShowStarBag(null); }
                }
                else
                {
                    ShowCard(cardList[index - 1], null, openSrc);
                    if (btnState < 0) { btnState = 0; ShowStrongBag(null); }
                    else { btnState = 0; ShowStarBag(null); }
                }
            };

            rightBtn.OnClickCallback = (go) =>
            {
                int index = cardList.IndexOf(cardData);
                // Mirror of the left button. The last card (or an index of -1 turned into 0 by the
                // +1) moves on. Example: with 4 cards, index 3 wraps to index 0.
                if (index >= cardList.Count - 1)
                {
                    ShowCard(cardList[0], null, openSrc);
                    if (btnState < 0) { btnState = 0; ShowStrongBag(null); }
                    else { btnState = 0; ShowStarBag(null); }
                }
                else
                {
                    ShowCard(cardList[index + 1], null, openSrc);
                    if (btnState < 0) { btnState = 0; ShowStrongBag(null); }
                    else { btnState = 0; ShowStarBag(null); }
                }
            };

            pass.OnClickCallback = (go) =>
            {
                // Clicking the overlay mask skips the rest of the star-up sequence. It hides the
                // helper cards and their effects, then restores the panel through closePlayAnim.
                ShowChildCards(false); ShowChildCardEffect(false);
                closePlayAnim();
            };

            starUIEffectView.gameObject.SetActive(false);
            // This reads cardData, so ShowCard must have been called before Start. ShowStrongBag
            // then opens the strengthen tab by default, which also loads the config field that
            // UpOne and UpAll depend on.
            itemConfig = Config.get<RoleEquipCardItemCfg>(cardData.Sid);
            ShowStrongBag(null);
        }

        /// <summary>
        /// 加载卡数据
        /// </summary>
        /// <param name="args"></param>
        private void InitCard(params object[] args)
        {
            // Scroll view Init callback. args[0] is the slot index. It clones the hidden template
            // into the view and records it in nodeList at that index.
            int index = (int)args[0];
            GameObject noddd = GameUtils.AddChild(cardItem.gameObject, cardView.transform);
            noddd.SetActive(true);
            cardView.nodeList[index] = noddd;
            LoginNameCard(noddd);
        }

        /// <summary>
        /// 更新卡数据
        /// </summary>
        /// <param name="args"></param>
        private void UpdateCard(params object[] args)
        {
            // UpdateItem callback. args[1] is the existing slot object, which is refilled the same
            // way as a new one.
            int index = (int)args[0];
            GameObject go = (GameObject)args[1];
            LoginNameCard(go);
        }

        /// <summary>
        /// 参悟石显示
        /// </summary>
        /// <param name="go"></param>
        private void LoginNameCard(GameObject go)
        {
            // Each slot shows the current card's border, icon and name with the level fixed at
            // "1", because each slot stands for one fresh copy that a star-up consumes.
            go.transform.Find("Enabled/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + cardData.DB.Quality);
            go.transform.Find("Enabled/Tex").GetComponent<FUITexture>().load(cardData.DB.Icon);
            go.transform.Find("Enabled/Name").GetComponent<FUILabel>().text = cardData.DB.Name;
            go.transform.Find("Enabled/Lv").GetComponent<FUILabel>().text = "1";
        }

        /// <summary>
        /// 显示参悟升星窗口
        /// </summary>
        private void ShowStarBag(GameObject arg0)
        {
            // Only a transition from strengthen (-1) or unset (0) proceeds. A repeat click on the
            // star tab does nothing.
            if (btnState > 0) return;

            btnState = 1;
            strongBag.gameObject.SetActive(false);
            starBag.gameObject.SetActive(true);

            // The scroll handlers are added only while nodeList is still null, and OnDestroy
            // removes them only when it is non-null.
            if (cardView.nodeList == null)
            {
                cardView.AddEvent(eFUIScrollViewEvent.Init, InitCard);
                cardView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateCard);
            }

            // Reloads the copy slots and then fills the star texts and property rows for cardData.
            RefreshNameCard();

            strongUIEffect.SetActive(false);
        }

        /// <summary>
        /// 参悟升星选择卡显示
        /// </summary>
        private void LoginStarData(CardData data)
        {
            starBag.Find("Result/LvMax").GetComponent<FUILabel>().text = itemConfig.MaxLv.ToString();
            starBag.Find("Consume/HaveNum").GetComponent<FUILabel>().text = Utils.UnitChange(UserInfoModel.inst.Gold, 7);


            // The star row previews the next star: it keeps Star+1 icons, or just Star at max
            // star. Children past that count are destroyed.
            for (int i = data.Star + 1; i < starsGrid.childCount; i++)
            {
                Destroy(starsGrid.GetChild(i).gameObject);
            }

            Transform star = starsGrid.GetChild(0);
            // Clones child 0 until the count is reached. Example: Star 2 below max needs 3 icons,
            // so a row of 1 gets 2 clones.
            for (int i = starsGrid.childCount; i < (data.Star >= data.MaxStar ? data.Star : (data.Star + 1)); i++)
            {
                GameUtils.AddChild(star.gameObject, starsGrid);
            }
            starsGrid.GetComponent<UIGrid>().repositionNow = true;

            FUILabel invite = starBag.Find("Top/HaveNum").GetComponent<FUILabel>();
            FUILabel need = starBag.Find("Consume/NeedNum").GetComponent<FUILabel>();
            FUILabel Prop = starBag.Find("Result/Prop").GetComponent<FUILabel>();

            // The property rows are cleared up front so that both the max-star return and the
            // normal path start from an empty grid.
            GameUtils.TransfClearChilds(propGrid2.transform);
            // At max star the tab shows only the max-star texts and returns before the property
            // rows, so none are rebuilt.
            if (data.Star >= data.MaxStar)
            {
                Prop.text = Lang.get("RoleEquipCard_Tips29");
                starBag.Find("Result/Desc").GetComponent<FUILabel>().text = Lang.get("RoleEquipCard_Tips30");
                need.color = Color.red;
                need.text = Lang.get("ScriptLang_409");
                invite.text = "";
                return;
            }
            else
            {
                // A card with Exp 0 and Star 1 matches the spare-copy filter itself, so it must
                // not count toward its own cost.
                if (data.Exp == 0 && data.Star == 1)
                {
                    int have = 1;
                    // have is the one copy subtracted for the card itself. It drops to 0 when the
                    // model reports the card as equipped for the current role.
                    if (RoleEquipCardModel.Inst.CheckCardaIsEquip(RoleEquipCardModel.Inst.roleSid, data)) have = 0;
                    // Counts spare copies in the model with Exp 0, Star 1 and the same Sid.
                    // Example: 3 matching copies with have 1 and a cost of 3 gives 2, so the label
                    // reads 2 / 3 in the shortfall color tag.
                    if (RoleEquipCardModel.Inst.CardList.FindAll(a =>
                    {
                        return a.Exp == 0 && a.Star == 1 && a.Sid == data.Sid;
                    }).Count - have < CalculateNameCard(data.Star)) //总数 小于 需求数
                    {
                        int nnm = RoleEquipCardModel.Inst.CardList.FindAll(a =>
                        {
                            return a.Exp == 0 && a.Star == 1 && a.Sid == data.Sid;
                        }).Count - have;

                        // Clamps the shortfall display so that a count of 0 with have 1 shows 0
                        // rather than -1.
                        if (nnm < 0)
                            nnm = 0;
                        invite.text = "[fd5959]" + nnm + "[-]" + " / " + CalculateNameCard(data.Star);
                    }
                    else
                        invite.text = (RoleEquipCardModel.Inst.CardList.FindAll(a =>
                        {
                            return a.Exp == 0 && a.Star == 1 && a.Sid == data.Sid;
                        }).Count - have).ToString() + "/" + CalculateNameCard(data.Star);
                }
                else
                {
                    // When the card is not itself a fresh copy, all matching copies count toward
                    // the requirement.
                    if (RoleEquipCardModel.Inst.CardList.FindAll(a =>
                    {
                        return a.Exp == 0 && a.Star == 1 && a.Sid == data.Sid;
                    }).Count < CalculateNameCard(data.Star))
                        invite.text = "[fd5959]" + (RoleEquipCardModel.Inst.CardList.FindAll(a =>
                        {
                            return a.Exp == 0 && a.Star == 1 && a.Sid == data.Sid;
                        }).Count) + "[-]" + " / " + CalculateNameCard(data.Star);
                    else
                        invite.text = (RoleEquipCardModel.Inst.CardList.FindAll(a =>
                        {
                            return a.Exp == 0 && a.Star == 1 && a.Sid == data.Sid;
                        }).Count).ToString() + "/" + CalculateNameCard(data.Star);
                }

                // Column 2 of the StarUpCondition row for the current star is the gold cost. It is
                // compared with UserInfoModel Gold here and deducted from it in ClickUpStar.
                need.text = itemConfig.StarUpCondition[data.Star - 1][2].ToString();
                if (itemConfig.StarUpCondition[data.Star - 1][2] > (int)UserInfoModel.inst.Gold)
                    need.color = Color.red;
                else
                    need.color = Color.white;
                starBag.Find("Result/Desc").GetComponent<FUILabel>().text = data.DB.SkillUpDesc[data.Star - 1];
            }

            ///参悟升星属性更新
            string propStr = "";
            int i2 = 0;
            // The copy keeps DB.PropsUp untouched while pairs are merged. When the physical and
            // magical variants have equal values at the current star, they are replaced by one
            // combined entry.
            Dictionary<string, string[]> dic = new Dictionary<string, string[]>(data.DB.PropsUp);
            string[] strs = null;
            string[] str2s = null;
            // Both keys must exist for the merge. The arrays from the first pair are reused as the
            // combined entry's values.
            if (data.DB.PropsUp.TryGetValue("PHurtAdd", out strs) && data.DB.PropsUp.TryGetValue("MHurtAdd", out str2s))
            {
                if (strs[data.Star - 1].Equals(str2s[data.Star - 1]))
                {
                    dic.Remove("PHurtAdd");
                    dic.Remove("MHurtAdd");
                    dic.Add("HurtAdd", strs);
                }
            }
            strs = null; str2s = null;
            if (data.DB.PropsUp.TryGetValue("BePHurtAttackAdd", out strs) && data.DB.PropsUp.TryGetValue("BeMHurtAttackAdd", out str2s))
            {
                if (strs[data.Star - 1].Equals(str2s[data.Star - 1]))
                {
                    dic.Remove("BePHurtAttackAdd");
                    dic.Remove("BeMHurtAttackAdd");
                    dic.Add("BeHurtAttackAdd", strs);
                }
            }
            foreach (var a in dic)
            {
                // The two attack-strength keys never get a row.
                if (a.Key == "PAttackStrength" || a.Key == "MAttackStrength")
                {
                    continue;
                }

                double str = 0;
                double _str = 0;
                string value = "", ownValue = "";
                // Keys in this list are percentages: the raw value times level is divided by 100.
                // Every other key is shown as a flat value times level.
                if (a.Key == "BePHurtAttackAdd" || a.Key == "BeMHurtAttackAdd" || a.Key == "CritHurt" || a.Key == "PHurtAdd" || a.Key == "MHurtAdd"
                    || a.Key == "DodgeMax" || a.Key == "DamageBack" || a.Key == "ResistCritHurt" || a.Key == "BlockMax" || a.Key == "HitMax"
                    || a.Key == "IgnoreArmor" || a.Key == "Shunt" || a.Key == "BeHurtAttackAdd" || a.Key == "HurtAdd")
                {
                    // Compares next star with current star at the same level. Example: values
                    // "150" and "200" at Lv 3 give 4.5% owned and +1.5% gain.
                    str = a.Value[data.Star].ToInt() * data.Lv / 100f;               //属性升星后总属性
                    _str = a.Value[data.Star - 1].ToInt() * data.Lv / 100f;          //当前星级总属性
                    ownValue = FMath.Round(_str, 2) + "%";                           //已装备属性
                    value = FMath.Round(str - _str, 2) + "%";                        //属性差值
                }
                else
                {
                    str = a.Value[data.Star].ToInt() * data.Lv;
                    _str = a.Value[data.Star - 1].ToInt() * data.Lv;
                    ownValue = _str.ToString();
                    value = (str - _str).ToString();
                }

                propStr = propStr + Lang.get(a.Key) + "：+" + ownValue + "\n";
                i2++;

                GameObject noPro = GameUtils.AddChild(propItem, propGrid2.transform);
                noPro.SetActive(true);
                noPro.GetComponent<FUILabel>().text = "[5f330d]" + ownValue + "[-]" + "  " + "[0ba007]" + "+" + value + "[-]";
            }
            // Drops the trailing newline. At least one property must survive the filter, because
            // Substring with a length of -1 throws on an empty string.
            Prop.text = propStr.Substring(0, propStr.Length - 1);
            propGrid2.repositionNow = true;
        }

        /// <summary>
        /// 参悟升星
        /// </summary>
        private void ClickUpStar(GameObject arg0)
        {
            // Everything below runs only in the server callback. id is the card's new Uid, and
            // consumeId lists the Uids of the copies used up.
            GameNetBase.getNet<RoleEquipCardNet>().CardUpStar(cardData.Uid, (id, consumeId) =>
            {
                // Deducts the gold cost locally using the pre-increment Star, so it has to run
                // before Star += 1 further down.
                UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.money, UserInfoModel.inst.Gold - itemConfig.StarUpCondition[cardData.Star - 1][2]);

                cardData.Uid = id;
                for (int i = 0; i < consumeId.Count; i++)
                {
                    CardData data = RoleEquipCardModel.Inst.CardList.Find(c =>
                    {
                        return c.Uid == consumeId[i];
                    });
                    if (data != null)
                        RoleEquipCardModel.Inst.RemoveCard(data);

                    // Consumed copies are also taken out of the navigation ring so the left and
                    // right buttons cannot land on them.
                    CardData _data = cardList.Find(c =>
                    {
                        return c.Uid == consumeId[i];
                    });
                    if (_data != null)
                        cardList.Remove(data);
                }
                // Star is bumped locally before ShowCard and RefreshNameCard so that the preview
                // and the new requirement reflect the new star.
                cardData.Star += 1;
                ShowCard(cardData, null, openSrc);
                RefreshNameCard();
                PlayAnim();

                // The first delay lets the overlay from PlayAnim start. The inner delays are
                // scheduled from inside this callback: helper cards appear now and hide 1.2s
                // later, effects start at 1s, and at 4.5s the base card switches to the new star
                // count with closePlayAnim 1s after that.
                DelayRun(2f, () =>
                    {
                        // true makes the base card show Star-1 stars, the count before this
                        // upgrade, because Star was already incremented.
                        ShowBaseCard(true);
                        ShowChildCards(true);

                        DelayRun(1.2f, () =>
                        {
                            ShowChildCards(false);    //关闭卡
                        });
                        DelayRun(1f, () =>
                        {
                            ShowChildCardEffect(true);
                        });
                        DelayRun(4.5f, () =>
                        {
                            ShowChildCardEffect(false);    //关闭升星特效
                            ShowBaseCard(false);           //星级加一        
                            DelayRun(1f, () =>
                            {
                                closePlayAnim();  //关闭特效
                            });
                        });
                    });
            });
        }

        /// <summary>
        /// 刷新卡片
        /// </summary>
        private void RefreshNameCard()
        {
            // Clears the old slots before reload so that switching cards or stars does not leave
            // stale copies.
            if (cardView.nodeList != null)
            {
                cardView.cleanAll();
            }
            // Resets the scroll view to a fixed start position so that a reload after scrolling
            // starts at the top.
            cardView.transform.localPosition = new Vector3(-201f, 124f, 0);
            // At max star no copy slots are shown, which avoids asking CalculateNameCard for its
            // 99 marker.
            cardView.reLoad(cardData.Star >= cardData.MaxStar ? 0 : CalculateNameCard(cardData.Star));

            LoginStarData(cardData);
        }

        /// <summary>
        /// 获取参悟升星消耗的卡片数量
        /// </summary>
        /// <returns></returns>
        private int CalculateNameCard(int star)
        {
            // 99 is returned as the requirement at or above max star, so no real count can meet
            // it.
            if (star >= cardData.MaxStar)
                return 99;

            RoleEquipCardItemCfg config = Config.get<RoleEquipCardItemCfg>(cardData.Sid);
            // Column 4 of the StarUpCondition row for the given star is the number of copies to
            // consume. star must be at least 1.
            int num = config.StarUpCondition[star - 1][4];

            return num;
        }

        /// <summary>
        /// 显示强化窗口
        /// </summary>
        private void ShowStrongBag(GameObject arg0)
        {
            // The mirror guard of ShowStarBag: only a transition from star (1) or unset (0)
            // rebuilds the strengthen tab.
            if (btnState < 0) return;

            btnState = -1;
            strongBag.gameObject.SetActive(true);
            starBag.gameObject.SetActive(false);
            LoginStrongData(cardData);
        }

        public void LoginStrongData(CardData data)
        {
            // The shared config field is reloaded here and also drives UpOne and UpAll, so those
            // buttons rely on this tab having been built at least once.
            config = Config.get<RoleEquipCardCfg>("LvUpItems");

            // Old item rows are destroyed before new ones are instantiated from the hidden mItem
            // template.
            for (int i = 0; i < mGrid.transform.childCount; i++)
            {
                GameObject.Destroy(mGrid.GetChild(i).gameObject);
            }

            for (int i = 0; i < config.Strs.Length; i++)
            {
                string id = config.Strs[i];
                GameObject go = UnityEngine.Object.Instantiate(mItem);
                go.SetActive(true);
                go.transform.parent = mGrid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                GameObject icon = go.transform.Find("Icon").gameObject;
                FUILabel number = go.transform.Find("ItemCount").GetComponent<FUILabel>();
                FUILabel desc = go.transform.Find("desc").GetComponent<FUILabel>();
                desc.text = "EXP+" + Config.get<ItemConfig>(id).exp;

                // A missing bag entry and a count of 0 both show a zero in the shortfall color
                // tag.
                ItemData itemData = BagModel.inst.GetItemBySid(id);
                if (itemData != null && itemData.count != 0)
                    number.text = itemData.count.ToString();
                else
                    number.text = "[fd5959]0[-]";                  //红色显示为0
                CommonItem commonItem = GetWidgets<CommonItem>(ViewInfo.TransfDic["CommonItem"], icon.transform);
                ItemConfig iconfig = Config.get<ItemConfig>(config.Strs[i]);
                commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = iconfig, C_IsClick = false, C_Scroll = true });
                // A single click spends one item. It checks max level, then both a missing entry
                // and a zero count, before sending "id,1".
                go.GetComponent<FUIButton>().OnClickCallback = (com) =>
                    {
                        if (cardData.Lv >= cardData.DB.MaxLv)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_400"));//已是满级
                        }
                        else
                        {
                            if (BagModel.inst.GetItemBySid(id) == null)
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_401"));//道具不足
                            }
                            else
                            {
                                if (BagModel.inst.GetItemBySid(id).count == 0)
                                {
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_401"));//道具不足
                                }
                                else
                                {
                                    string consumeIds = null;
                                    consumeIds = id + ",1";
                                    GameNetBase.getNet<RoleEquipCardNet>().CardAddExp(cardData.Uid, consumeIds, (uid) =>
                                    {
                                        // On success the bag count, Uid and Exp are updated
                                        // locally. SetLv is then called so Lv matches the new Exp,
                                        // and both views are redrawn.
                                        BagModel.inst.GetItemBySid(id).count -= 1;
                                        cardData.Uid = uid;
                                        cardData.Exp += Config.get<ItemConfig>(id).exp;
                                        cardData.SetLv();
                                        ShowCard(cardData, null, openSrc);
                                        LoginStrongData(cardData);
                                    });
                                }
                            }
                        }
                    };

                #region  快速强化 长按
                // Long press: b is true on press-down. The timer starts only if no press is
                // active, and any other event clears the flag.
                go.GetComponent<FUIButton>().onPressCallBack = (Pre, b) =>
                {
                    mItemData = BagModel.inst.GetItemBySid(id);
                    if (b == true && !isPressed)
                    {
                        currentTime = Time.time;
                        isPressed = true;
                        Log.l("p");
                    }
                    else
                    {
                        Log.l("up");
                        isPressed = false;
                    }
                };
                #endregion
            }

            mGrid.repositionNow = true;

            strongBag.Find("Result/Lv").GetComponent<FUILabel>().text = "Lv." + data.Lv + "/" + data.DB.MaxLv;
            strongBag.Find("Result/LvMax").GetComponent<FUILabel>().text = data.DB.MaxLv.ToString();
            // The bar spans from the current level's threshold to the next one. At max level both
            // ends use Lv, so the max is 0.
            Exp.SetMaxValue(CalculateCardExp(data.Lv == data.DB.MaxLv ? data.Lv : (data.Lv + 1)) - CalculateCardExp(data.Lv));
            // Progress within the level. Example: thresholds 100 and 250 with Exp 180 give 80 of
            // 150.
            Exp.SetValue(data.Exp - CalculateCardExp(data.Lv));
            if (data.Lv >= data.DB.MaxLv)
                Exp.transform.Find("num").GetComponent<FUILabel>().text = Lang.get("hasMaxLv");
            else
                Exp.transform.Find("num").GetComponent<FUILabel>().text = (data.Exp - CalculateCardExp(data.Lv)) + "/" + (CalculateCardExp(data.Lv == data.DB.MaxLv ? data.Lv : (data.Lv + 1)) - CalculateCardExp(data.Lv));

            //强化属性预览
            GameUtils.TransfClearChilds(propGrid1.transform);
            FUILabel Prop = strongBag.Find("Result/Prop").GetComponent<FUILabel>();

            // At max level only the max-level text is shown and no preview rows are built.
            if (data.Lv >= data.DB.MaxLv)
            {
                Prop.text = Lang.get("ScriptLang_400");
                return;
            }
            else
            {
                string propStr = "";
                int i2 = 0;
                // Same key merge and filter as the star tab, but these rows compare the next level
                // with the current level at the current star.
                Dictionary<string, string[]> dic = new Dictionary<string, string[]>(data.DB.PropsUp);
                string[] strs = null;
                string[] str2s = null;
                if (data.DB.PropsUp.TryGetValue("PHurtAdd", out strs) && data.DB.PropsUp.TryGetValue("MHurtAdd", out str2s))
                {
                    if (strs[data.Star - 1].Equals(str2s[data.Star - 1]))
                    {
                        dic.Remove("PHurtAdd");
                        dic.Remove("MHurtAdd");
                        dic.Add("HurtAdd", strs);
                    }
                }
                strs = null; str2s = null;
                if (data.DB.PropsUp.TryGetValue("BePHurtAttackAdd", out strs) && data.DB.PropsUp.TryGetValue("BeMHurtAttackAdd", out str2s))
                {
                    if (strs[data.Star - 1].Equals(str2s[data.Star - 1]))
                    {
                        dic.Remove("BePHurtAttackAdd");
                        dic.Remove("BeMHurtAttackAdd");
                        dic.Add("BeHurtAttackAdd", strs);
                    }
                }
                foreach (var a in dic)
                {
                    if (a.Key == "PAttackStrength" || a.Key == "MAttackStrength")
                    {
                        continue;
                    }

                    double str = 0;
                    double _str = 0;
                    string ownValue = "";
                    string value = "";
                    if (a.Key == "BePHurtAttackAdd" || a.Key == "BeMHurtAttackAdd" || a.Key == "CritHurt" || a.Key == "PHurtAdd" || a.Key == "MHurtAdd" || a.Key == "DodgeMax" || a.Key == "DamageBack"
                        || a.Key == "ResistCritHurt" || a.Key == "BlockMax" || a.Key == "HitMax" || a.Key == "IgnoreArmor" || a.Key == "Shunt" || a.Key == "BeHurtAttackAdd" || a.Key == "HurtAdd")
                    {
                        // Example: value "150" at Lv 3 gives a current 4.5%, a next 6.0% and a
                        // gain of +1.5%.
                        str = a.Value[data.Star - 1].ToInt() * data.Lv / 100f;               //当前等级总属性
                        _str = a.Value[data.Star - 1].ToInt() * (data.Lv + 1) / 100f;          //下一等级总属性
                        value = FMath.Round(_str - str, 2) + "%";                           //属性差值
                        ownValue = FMath.Round(str, 2) + "%";                        //当前属性
                    }
                    else
                    {
                        str = a.Value[data.Star - 1].ToInt() * data.Lv;
                        _str = a.Value[data.Star - 1].ToInt() * (data.Lv + 1);
                        ownValue = str.ToString();
                        value = (_str - str).ToString();
                    }

                    propStr = propStr + Lang.get(a.Key) + "：+" + ownValue + "\n";
                    i2++;

                    GameObject noPro = GameUtils.AddChild(propItem, propGrid1.transform);
                    noPro.SetActive(true);
                    noPro.GetComponent<FUILabel>().text = "[5f330d]" + ownValue + "[-]" + "  " + "[0ba007]" + "+" + value + "[-]";
                }
                propGrid1.repositionNow = true;
                // Trims the final newline. This has the same non-empty requirement as the star
                // tab.
                Prop.text = propStr.Substring(0, propStr.Length - 1);
            }
        }

        protected override void Update()
        {
            base.Update();

            #region  快速强化 长按
            // The long press fires once after it has been held for more than 0.5s. isPressed is
            // cleared at that point, so holding longer does not open the widget again.
            if (isPressed == true)
            {
                if (Time.time - currentTime > 0.5f)
                {
                    isPressed = false;
                    currentTime = Time.time;

                    if (cardData.Lv >= cardData.DB.MaxLv)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_400"));//已是满级
                    }
                    else
                    {
                        // The bag is checked again by the pressed item's id, because it may have
                        // changed since the press began.
                        if (mItemData == null || BagModel.inst.GetItemBySid(mItemData.baseData.id) == null)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_401"));//道具不足
                        }
                        else
                        {
                            if (BagModel.inst.GetItemBySid(mItemData.baseData.id).count == 0)
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_401"));//道具不足
                            }
                            else
                            {
                                Transform parent = null;
                                var view = Facade.getModuleView<RoleEquipCardController, RoleEquipCardView>();
                                if (view != null) parent = view.transform;
                                // Opens the quick-upgrade widget under the card module view when
                                // one exists, passing the item's count and base data together with
                                // the card.
                                GetWidgets<CardGradeQuickUpLevel>("HeroRoleWidgets/HeroGradeQuickUpLevel", (cs) =>
                                {
                                    cQuickUp = cs;
                                    cQuickUp.InitUpgradeDat(mItemData.count, mItemData.baseData, cardData);
                                }, parent);
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 根据等级计算经验
        /// </summary>
        /// <returns></returns>
        public int CalculateCardExp(int lv)
        {
            // Returns the Nums entry for level lv, which is cfg.Nums[lv-2]. Levels 1 and below
            // return 0.
            int nums = 0;
            RoleEquipCardCfg cfg = Config.get<RoleEquipCardCfg>("CardLv");
            // Each pass overwrites nums, so only the last index is kept. Example: lv 3 runs i = 0
            // and 1 and returns Nums[1].
            for (int i = 0; i < lv - 1; i++)
            {
                nums = cfg.Nums[i];
            }

            return nums;
        }

        private void UpOne(GameObject arg0)
        {
            if (cardData.Lv >= cardData.DB.MaxLv)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_400"));//已是满级
                return;
            }

            List<string> ids = new List<string>();
            List<int> num = new List<int>();
            // Experience still missing to reach the next level. UpAll uses the max level instead.
            int nums = CalculateCardExp(cardData.Lv + 1) - cardData.Exp;
            for (int i = 0; i < config.Strs.Length; i++)
            {
                if (nums <= 0)
                {
                    break;
                }
                ItemData itemData = BagModel.inst.GetItemBySid(config.Strs[i]);
                if (itemData != null && itemData.count != 0)
                {
                    // Greedy pass in config order. Example: 250 needed and an item worth 100 with
                    // 5 in the bag: 500 > 250, so 250/100 = 2 with remainder 50, and 3 are taken.
                    // When the whole stack exactly fits, all of it is taken and nums reaches 0.
                    if (itemData.count * (Config.get<ItemConfig>(config.Strs[i]).exp) > nums)
                    {
                        int _nums = nums / (Config.get<ItemConfig>(config.Strs[i]).exp);
                        num.Add(nums % (Config.get<ItemConfig>(config.Strs[i]).exp) > 0 ? (_nums + 1) : _nums);
                        ids.Add(config.Strs[i]);
                        nums = 0;
                    }
                    else
                    {
                        num.Add(itemData.count);
                        ids.Add(config.Strs[i]);
                        nums -= (itemData.count) * (Config.get<ItemConfig>(config.Strs[i]).exp);
                    }
                }
            }

            string consumeIds = null;
            for (int i = 0; i < ids.Count; i++)
            {
                // Builds "id,n;" pairs with a trailing semicolon. Appending to a null string
                // starts with an empty one.
                consumeIds = consumeIds + ids[i] + "," + num[i] + ";";
            }

            // null means no item in the bag had any count, so nothing is sent.
            if (consumeIds == null)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_401"));//道具不足
                return;
            }

            GameNetBase.getNet<RoleEquipCardNet>().CardAddExp(cardData.Uid, consumeIds, (uid) =>
            {
                // Applies every consumed pair locally to the bag and the card. SetLv runs after
                // each add.
                for (int i = 0; i < ids.Count; i++)
                {
                    BagModel.inst.GetItemBySid(ids[i]).count -= num[i];
                    cardData.Uid = uid;
                    cardData.Exp += Config.get<ItemConfig>(ids[i]).exp * num[i];
                    cardData.SetLv();
                }
                LoginStrongData(cardData);
                ShowCard(cardData, null, openSrc);
            });
        }

        private void UpAll(GameObject arg0)
        {
            if (cardData.Lv >= cardData.DB.MaxLv)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_400"));//已是满级
                return;
            }

            List<string> ids = new List<string>();
            List<int> num = new List<int>();
            // Targets the max level's threshold, so one request may spend items across several
            // levels.
            int nums = CalculateCardExp(cardData.DB.MaxLv) - cardData.Exp;
            for (int i = 0; i < config.Strs.Length; i++)
            {
                if (nums <= 0)
                {
                    break;
                }
                ItemData itemData = BagModel.inst.GetItemBySid(config.Strs[i]);
                if (itemData != null && itemData.count != 0)
                {
                    if (itemData.count * (Config.get<ItemConfig>(config.Strs[i]).exp) > nums)
                    {
                        int _nums = nums / (Config.get<ItemConfig>(config.Strs[i]).exp);
                        num.Add(nums % (Config.get<ItemConfig>(config.Strs[i]).exp) > 0 ? (_nums + 1) : _nums);
                        ids.Add(config.Strs[i]);
                        nums = 0;
                    }
                    else
                    {
                        num.Add(itemData.count);
                        ids.Add(config.Strs[i]);
                        nums -= (itemData.count) * (Config.get<ItemConfig>(config.Strs[i]).exp);
                    }
                }
            }

            string consumeIds = null;
            for (int i = 0; i < ids.Count; i++)
            {
                consumeIds = consumeIds + ids[i] + "," + num[i] + ";";
            }

            if (consumeIds == null)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_401"));//道具不足
                return;
            }

            GameNetBase.getNet<RoleEquipCardNet>().CardAddExp(cardData.Uid, consumeIds, (uid) =>
            {
                for (int i = 0; i < ids.Count; i++)
                {
                    BagModel.inst.GetItemBySid(ids[i]).count -= num[i];
                    cardData.Uid = uid;
                    cardData.Exp += Config.get<ItemConfig>(ids[i]).exp * num[i];
                    cardData.SetLv();
                }
                LoginStrongData(cardData);
                ShowCard(cardData, null, openSrc);
            });
        }

        private void ClickClose(GameObject arg0)
        {
            // Recomputes card-added properties for the current role, then reopens the child view
            // that matches openSrc with fresh data.
            RoleEquipCardModel.Inst.UpdateCardAddProp(RoleEquipCardModel.Inst.roleSid);
            if (openSrc == typeof(MyBagView))
                BaseView.getView<RoleEquipCardView>().ChildView<MyBagView>((v) => v.ShowCard(RoleEquipCardModel.Inst.showCard, v.OpenSrc));
            if (openSrc == typeof(HomeView))
                BaseView.getView<RoleEquipCardView>().ChildView<HomeView>(null);
            if (openSrc == typeof(BagView))
                BaseView.getView<RoleEquipCardView>().ChildView<BagView>((v) => v.InitData(RoleEquipCardModel.Inst.CardList, v.OpenSrc));


        }

        public void ShowCard(CardData data, List<CardData> list, Type src)
        {
            // Non-null, non-empty lists are appended to the ring without clearing it, and null
            // entries are skipped.
            if (list != null && list.Count != 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    cardList.Add(list[i]);
                }
            }

            // The strengthen effect replays only when the same Uid comes back at a higher level.
            // Toggling it off and then on restarts it.
            if (data.Lv > oldLv && oldLv > 0 && data.Uid == cardData.Uid)
            {
                strongUIEffect.SetActive(false);
                strongUIEffect.SetActive(true);
                oldLv = data.Lv;
            }
            else oldLv = data.Lv;

            cardData = data;
            itemConfig = Config.get<RoleEquipCardItemCfg>(cardData.Sid);

            if (src != null) openSrc = src;

            showCard.Find("Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + cardData.DB.Quality.ToString());
            showCard.Find("Tex").GetComponent<FUITexture>().load(cardData.DB.Icon);
            showCard.Find("Lv").GetComponent<FUILabel>().text = cardData.Lv.ToString();
            showCard.Find("Name").GetComponent<FUILabel>().text = cardData.DB.Name;

            // Unity defers Destroy to the end of the frame, so the following loop still counts
            // pending children. When reducing, it adds none.
            for (int i = cardData.Star; i < sStars.childCount; i++)
            {
                Destroy(sStars.GetChild(i).gameObject);
            }

            Transform star = sStars.GetChild(0);
            for (int i = sStars.childCount; i < cardData.Star; i++)
            {
                GameUtils.AddChild(star.gameObject, sStars);
            }
            sStars.GetComponent<UIGrid>().repositionNow = true;

            ShowDetails.Find("Fighting").GetComponent<FUILabel>().text = cardData.FightValue.ToString();
            ShowDetails.Find("Skill").GetComponent<FUILabel>().text = cardData.SkillDesc;
            string propStr = "";
            int i1 = 0;
            ///专属卡属性展示
            Dictionary<string, string[]> dic = new Dictionary<string, string[]>(data.DB.PropsUp);
            string[] strs = null;
            string[] str2s = null;
            if (data.DB.PropsUp.TryGetValue("PHurtAdd", out strs) && data.DB.PropsUp.TryGetValue("MHurtAdd", out str2s))
            {
                if (strs[data.Star - 1].Equals(str2s[data.Star - 1]))
                {
                    dic.Remove("PHurtAdd");
                    dic.Remove("MHurtAdd");
                    dic.Add("HurtAdd", strs);
                }
            }
            strs = null; str2s = null;
            if (data.DB.PropsUp.TryGetValue("BePHurtAttackAdd", out strs) && data.DB.PropsUp.TryGetValue("BeMHurtAttackAdd", out str2s))
            {
                if (strs[data.Star - 1].Equals(str2s[data.Star - 1]))
                {
                    dic.Remove("BePHurtAttackAdd");
                    dic.Remove("BeMHurtAttackAdd");
                    dic.Add("BeHurtAttackAdd", strs);
                }
            }
            // Same merge and filter as the tab previews, but it shows only the current totals.
            foreach (var a in dic)
            {
                if (a.Key == "PAttackStrength" || a.Key == "MAttackStrength")
                {
                    continue;
                }

                string value = "";
                if (a.Key == "BePHurtAttackAdd" || a.Key == "BeMHurtAttackAdd" || a.Key == "CritHurt" || a.Key == "PHurtAdd" || a.Key == "MHurtAdd" || a.Key == "DodgeMax" || a.Key == "DamageBack"
                    || a.Key == "ResistCritHurt" || a.Key == "BlockMax" || a.Key == "HitMax" || a.Key == "IgnoreArmor" || a.Key == "Shunt" || a.Key == "BeHurtAttackAdd" || a.Key == "HurtAdd")
                {
                    double str = a.Value[data.Star - 1].ToInt() * data.Lv / 100f;               //百分比获取属性值 除以一百
                    value = FMath.Round(str, 2) + "%";
                }
                else
                {
                    value = (a.Value[data.Star - 1].ToInt() * data.Lv).ToString();
                }

                // Even-indexed entries are followed by spaces and odd ones by a newline, so
                // properties lay out two per row.
                propStr = propStr + Lang.get(a.Key) + "：[ffd556]+" + value + "[-]" + (i1 % 2 == 1 ? "\n" : "            ");
                i1++;
            }

            // Drops the last separator character, which is either the newline or one trailing
            // space.
            detailsProp.text = propStr.Substring(0, propStr.Length - 1);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the scroll handlers that ShowStarBag added, under the same nodeList
            // condition that guarded the add.
            if (cardView.nodeList != null)
            {
                cardView.RemoveEvent(eFUIScrollViewEvent.Init, InitCard);
                cardView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateCard);
            }
        }

        /// <summary>
        /// 播放进入升星的动画
        /// </summary>
        private void PlayAnim()
        {
            // Hides the panel content and adds an effect clone named "Effect", the name that every
            // overlay lookup and closePlayAnim depend on.
            content.gameObject.SetActive(false);
            starUIEffectView.gameObject.SetActive(true);
            GameObject a = GameUtils.AddChild(starUIEffect, starUIEffectView);
            a.SetActive(true);
            a.name = "Effect";
        }

        /// <summary>
        /// 加载场景动画中的卡片牌
        /// </summary>
        private void ShowBaseCard(bool frist)
        {
            // Every path below runs through the effect prefab's clone inside "Effect", so PlayAnim
            // must have run first.
            starUIEffectView.transform.Find("Effect/kapaiqianghua(Clone)/root/Particle System/kapai01/baseCard").gameObject.SetActive(true);//显示变换牌
            starUIEffectView.transform.Find("Effect/kapaiqianghua(Clone)/root/Particle System/kapai01/baseCard/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + cardData.DB.Quality);
            starUIEffectView.transform.Find("Effect/kapaiqianghua(Clone)/root/Particle System/kapai01/baseCard/Name").GetComponent<FUILabel>().text = cardData.DB.Name;
            starUIEffectView.transform.Find("Effect/kapaiqianghua(Clone)/root/Particle System/kapai01/baseCard/Lv").GetComponent<FUILabel>().text = cardData.Lv.ToString();
            starUIEffectView.transform.Find("Effect/kapaiqianghua(Clone)/root/Particle System/kapai01/baseCard/Tex").GetComponent<FUITexture>().load(cardData.DB.Icon);

            var stars = starUIEffectView.transform.Find("Effect/kapaiqianghua(Clone)/root/Particle System/kapai01/baseCard/Stars");
            // frist selects Star-1 icons, the count before the upgrade, and false selects the
            // current Star.
            for (int i = frist ? cardData.Star - 1 : cardData.Star; i < stars.childCount; i++)
            {
                Destroy(stars.GetChild(i).gameObject);
            }

            Transform star = stars.GetChild(0);
            for (int i = stars.childCount; i < (frist ? cardData.Star - 1 : cardData.Star); i++)
            {
                GameUtils.AddChild(star.gameObject, stars);
            }
            stars.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// 关闭升星动画
        /// </summary>
        private void closePlayAnim()
        {
            content.gameObject.SetActive(true);
            // The base card is hidden and the Effect clone destroyed, so the next PlayAnim starts
            // from a fresh clone. The star tab is then rebuilt.
            StopAllCoroutines();
            starUIEffectView.transform.Find("Effect/kapaiqianghua(Clone)/root/Particle System/kapai01/baseCard").gameObject.SetActive(false);
            Destroy(starUIEffectView.Find("Effect").gameObject);
            starUIEffectView.gameObject.SetActive(false);
            RefreshNameCard();
        }

        /// <summary>
        /// 显示场景动画中的配角卡是否显示
        /// </summary>
        /// <param name="show"></param>
        private void ShowChildCards(bool show)
        {
            Transform cardView = starUIEffectView.transform.Find("Effect/kapaiqianghua(Clone)/root/Particle System/kapai01/cardView");
            // Star is already incremented, so Star-1 gives the number of copies the finished
            // upgrade consumed. Helper cards are the children named "0", "1" and so on.
            for (int i = 0; i < CalculateNameCard(cardData.Star - 1); i++)
            {
                GameObject go = cardView.Find(string.Format("{0}", i)).gameObject;
                if (show)
                {
                    go.SetActive(true);
                    go.transform.Find("Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + cardData.DB.Quality);
                    go.transform.Find("Tex").GetComponent<FUITexture>().load(cardData.DB.Icon);
                    go.transform.Find("Name").GetComponent<FUILabel>().text = cardData.DB.Name;
                }
                else
                    go.SetActive(false);
            }
        }

        /// <summary>
        /// Shows or removes one flying effect per consumed copy. Each effect goes under the
        /// EffectView child whose name is its index.
        /// </summary>
        private void ShowChildCardEffect(bool show)
        {
            GameObject effect = starUIEffectView.transform.Find("Effect/kapaiqianghua(Clone)/root/Particle System/kapai01/Effect").gameObject;
            for (int i = 0; i < CalculateNameCard(cardData.Star - 1); i++)
            {
                Transform go = starUIEffectView.transform.Find(String.Format("Effect/kapaiqianghua(Clone)/root/Particle System/kapai01/EffectView/{0}", i));
                if (show)
                {
                    GameObject eff = GameUtils.AddChild(effect, go);
                    eff.SetActive(true);

                    // After 1.2s each effect tweens over 0.4s to the negated local position of its
                    // slot, the point that cancels the slot's offset.
                    DelayRun(1.2f, () =>
                    {
                        TweenPosition t = GameUtils.AddScript<TweenPosition>(eff);
                        t.to = -go.transform.localPosition;
                        t.duration = 0.4f;
                    });
                }
                else
                {
                    // Hiding destroys only the first child of each slot, which is the effect clone
                    // that show added there.
                    if (go.childCount != 0)
                        Destroy(go.GetChild(0).gameObject);
                }
            }
        }
    }
}
