/*
 * Drives the card combine screen, where one target card is shown above its ingredient slots. The
 * player can step down through ingredients, and earlier targets are kept in a short history.
 * SetParentCard is the central step: it pushes the previous target to the front of
 * ComposeHistoryList, refreshes the history buttons, then fills each ingredient slot with the
 * owned cards whose Sid matches. Each ComposeCardItemView shows one card config. An ingredient the
 * player doesn't own but can combine calls back into its parent view to become the new target.
 * After the server confirms a combine, the model is updated and the first history entry becomes
 * the target again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RoleEquipCard
{
    /// <summary>
    /// Compose card item view.
    /// </summary>
    public class ComposeCardItemView : BaseViewWidgets
    {
        /// <summary>
        /// 无数据状态
        /// </summary>
        public GameObject UI_Disabled;
        /// <summary>
        /// 有数据状态
        /// </summary>
        public GameObject UI_Enabled;
        /// <summary>
        /// 按钮
        /// </summary>
        public FUIButton UI_Btn;
        /// <summary>
        /// 星星们
        /// </summary>
        public Transform UI_Stars;
        /// <summary>
        /// 持有数量
        /// </summary>
        public FUILabel UI_Num;
        /// <summary>
        /// 等级
        /// </summary>
        public FUILabel UI_Lv;
        /// <summary>
        /// 图标
        /// </summary>
        public FUITexture UI_Icon;
        /// <summary>
        /// 边框
        /// </summary>
        public FUITexture UI_Bg;
        /// <summary>
        /// 展示的卡片配置
        /// </summary>
        public RoleEquipCardItemCfg DB;
        /// <summary>
        /// 初始化控件
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Disabled and Enabled are the two alternative roots of a slot, and InitData keeps
            // exactly one of them active.
            this.UI_Disabled = this.find("Disabled");
            this.UI_Enabled = this.find("Enabled");
            // InitData checks UI_Btn for null before touching it, so a slot laid out without a
            // button still shows its card and count.
            this.UI_Btn = this.find<FUIButton>("Enabled/Btn");
            this.UI_Stars = this.find<Transform>("Enabled/Stars");
           
            this.UI_Num = this.find<FUILabel>("Enabled/Num");
            this.UI_Lv = this.find<FUILabel>("Enabled/Lv");
            this.UI_Icon = this.find<FUITexture>("Enabled/Tex");
            this.UI_Bg = this.find<FUITexture>("Enabled/Bg");
        }
        /// <summary>
        /// Makes this ingredient the new target, and the current target moves into history.
        /// </summary>
        void OnClickChildCardCompose(GameObject go)//合成
        {
            ComposesView composeView = (ComposesView)ParentView;
            // History is capped at five entries. SetParentCard can add one entry, so with four
            // entries the switch is allowed and history reaches five; with five, only a tip is
            // shown.
            if (!(composeView.ComposeHistoryList.Count < 5))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_ComposeHistoryMaxTips"));
                return;
            }
            // The ingredient is removed from history first so it never appears both as the target
            // and as a history entry.
            composeView.ComposeHistoryList.Remove(DB.id);
            composeView.SetParentCard(DB.id);
        }
        /// <summary>
        /// 初始卡片UI状态
        /// </summary>
        /// <param name="sid">Sid.</param>
        /// <param name="haveList">Have list.</param>
        public void InitData(string sid, List<CardData> haveList)
        {
            // DB is cleared first so that a null sid leaves the slot in the disabled state instead
            // of showing the previous card.
            DB = null;
            if (sid != null)
                DB = Config.get<RoleEquipCardItemCfg>(sid);
            UI_Enabled.SetActive(DB != null);
            // Disabled is read back from Enabled's activeSelf, so the two are always opposite.
            UI_Disabled.SetActive(!UI_Enabled.activeSelf);
            if (UI_Enabled.activeSelf)
            {
                UI_Lv.text = "1";// 新卡默认1级
                UI_Bg.load("RoleEquipCard/CardBorder/" + DB.Quality);
                // The first star child is the template, and the star row is grown or shrunk to
                // DB.Star children. For example, 2 stars present with DB.Star 4 adds two clones,
                // while 5 present with DB.Star 3 destroys children 3 and 4. Unity defers Destroy
                // to the end of the frame, so childCount does not change while this loop runs.
                Transform trans = UI_Stars.GetChild(0);
                for (int i = UI_Stars.childCount; i < DB.Star; i++)
                    GameUtils.AddChild(trans.gameObject, UI_Stars);
                for (int i = DB.Star; i < UI_Stars.childCount; i++)
                    GameObject.Destroy(UI_Stars.GetChild(i).gameObject);
                UI_Stars.GetComponent<UIGrid>().Reposition();
                UI_Icon.load(DB.Icon);
                // Owning at least one copy hides the button and shows the count. With 3 owned
                // copies, the label reads "3/1".
                bool haveCard = (haveList != null && haveList.Count > 0);// 因为父级卡可以没有，从而导致子级卡为null，所以判null。否则也可以用CheckCardCanCompare函数判断
                if (haveCard)
                {
                    if (UI_Btn != null)
                        UI_Btn.gameObject.SetActive(false);
                    UI_Num.text = haveList.Count + "/1";
                }
                else
                {
                    if (UI_Btn != null)
                    {
                        UI_Btn.gameObject.SetActive(true);
                        UI_Num.text= "";
                        // The model decides whether this card can be combined. The result is kept
                        // in UI_Btn.Data and picks both the button label and which click handler
                        // is bound.
                        bool canCompare = RoleEquipCardModel.Inst.CheckCardCanCompare(sid);
                        UI_Btn.Data = canCompare;
                        if (canCompare)
                        {
                            UI_Btn.UI_Label.text =  Lang.get("compsite");
                            UI_Btn.OnClickCallback = this.OnClickChildCardCompose;
                        }
                        else
                        {
                            UI_Btn.UI_Label.text =  Lang.get("myGet");
                            UI_Btn.OnClickCallback = this.OnClickChildCardGet;
                        }
                    }
                }

            }
        }

        void OnClickChildCardGet(GameObject go)//获取
        {
            Log.l("TODO : Go To Lottery!");
        }
    }

    /// <summary>
    /// Composes view.
    /// </summary>
    public class ComposesView : BaseViewWidgets
    {
        /// <summary>
        /// 关闭按钮
        /// </summary>
        public FUIButton UI_Close;
        /// <summary>
        /// 帮助按钮
        /// </summary>
        public FUIButton UI_Help;
        /// <summary>
        /// 用户信息栏
        /// </summary>
        public Transform UI_UserTitle;
        /// <summary>
        /// 子级们
        /// </summary>
        public ComposeCardItemView[] UI_ChildCards;
        /// <summary>
        /// 父级view
        /// </summary>
        public ComposeCardItemView UI_ParentCard;
        /// <summary>
        /// 合成菜单item组
        /// </summary>
        public FUIButton[] UI_HistoryItems;
        /// <summary>
        /// 合成按扭
        /// </summary>
        public FUIButton UI_ComposeBtn;
        /// <summary>
        /// 历史记录列表
        /// </summary>
        public List<string> ComposeHistoryList;
        private List<string> childCardsId;
        /// <summary>
        /// 原始初始化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            this.UI_Close = this.find<FUIButton>("Top/Close");
            this.UI_Help = this.find<FUIButton>("Top/Help");
            this.UI_UserTitle = this.find<Transform>("Top/UserTitle");

            // The number of ingredient slots comes from the children under ChildCards/Root. A
            // target config must list no more Composes than there are slots, because SetChildCard
            // indexes UI_ChildCards directly.
            Transform rootTs = this.find<Transform>("ChildCards/Root");
            this.UI_ChildCards = new ComposeCardItemView[rootTs.childCount];
            for (int i = 0; i < rootTs.childCount; i++)
                this.UI_ChildCards[i] = this.ToWidgets<ComposeCardItemView>(rootTs.GetChild(i));
            this.UI_ParentCard = this.ToWidgets<ComposeCardItemView>("ParentCard");
            this.UI_ComposeBtn = this.find<FUIButton>("ComposeBtn");
            rootTs = this.find<Transform>("History/Root");
            this.UI_HistoryItems = new FUIButton[rootTs.childCount];
            for (int i = 0; i < rootTs.childCount; i++)
            {
                // History buttons are found by the names "0", "1", …, and OnClickHistoryBtn parses
                // that name back into a ComposeHistoryList index.
                this.UI_HistoryItems[i] = this.find<FUIButton>(rootTs, i.ToString());
                this.UI_HistoryItems[i].OnClickCallback = this.OnClickHistoryBtn;
            }
            // History is created once per Awake, so it survives being hidden and shown again.
            ComposeHistoryList = new List<string>();
        }
        /// <summary>
        /// 显示初始化
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();
            // Close and Help route to handlers on the root view; they are bound on every show.
            this.UI_Close.OnClickCallbackSimple = ((RoleEquipCardView)RootView).AutoChildView;
            this.UI_Help.OnClickCallback = ((RoleEquipCardView)RootView).OnClickHelp;
            this.UI_ComposeBtn.OnClickCallback = this.OnClickComposeBtn;
            UIEventListener.Get(this.UI_ParentCard.gameObject).onClick = this.OnClickParentCard;
            // The user title bar is set to show three currency types.
            GetWidgets<CommonUserTittle>(RootView.ViewInfo.DicGet("UserTitle"), find<Transform>("Top/UserTitle/Root"))
                    .OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money,Def.GoodsResType.CardCoin);
        }
        void OnClickComposeBtn(GameObject go)//合成按钮
        {
            // With no target chosen there is nothing to send, so a tip is shown instead.
            if (UI_ParentCard.DB == null)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips24"));
                return;
            }
            // The callback receives the newly built card and the uids of the cards it used up.
            // Each uid is looked up in the model's CardList and removed.
            GameNetBase.getNet<RoleEquipCardNet>().CompositeCard(UI_ParentCard.DB.id, (card, consume) =>
            {
                RoleEquipCardModel.Inst.AddCard(card);
                for(int i = 0; i < consume.Count;i++)
                {
                    RoleEquipCardModel.Inst.RemoveCard(RoleEquipCardModel.Inst.CardList.Find(c => c.Uid == consume[i]));
                }
                string nextSid = null;
                // Clearing the target before SetParentCard makes lastParentSid null there. That
                // way the card just built is not pushed back into history.
                UI_ParentCard.DB = null;
                if (ComposeHistoryList.Count > 0)
                {
                    // After a combine the first history entry (the target the card just built was
                    // picked for) becomes the target again and leaves history.
                    nextSid = ComposeHistoryList[0];
                    ComposeHistoryList.RemoveAt(0);
                }
                // With empty history, nextSid stays null and every slot is cleared.
                SetParentCard(nextSid);
            });
        }
        void OnClickParentCard(GameObject go)//父级卡片
        {
            // A CardData is built for every configured card, not just owned ones, using the config
            // id as both Sid and Uid with exp 0 and the config's star. The bag only opens while no
            // target is set; otherwise the click does nothing.
            List<CardData> cardList = new List<CardData>();
            Dictionary<string, ConfigData> cfgs = Config.getConfig<RoleEquipCardItemCfg>();
            foreach (RoleEquipCardItemCfg cfg in cfgs.Values)
            {
                cardList.Add(new CardData(cfg.id, cfg.id, 0, cfg.Star));
            }
            if (UI_ParentCard.DB == null)
                ((RoleEquipCardView)RootView).ChildView<BagView>(v => v.InitData(cardList, this.GetType()));
        }
        void OnClickHistoryBtn(GameObject go)//历史配方的选择
        {
            // The index is always within the list, because UpdateHistory hides every button at or
            // past ComposeHistoryList.Count.
            int index = go.name.ToInt();
            string sid = ComposeHistoryList[index];
            ComposeHistoryList.RemoveAt(index);
            SetParentCard(sid);
        }
        /// <summary>
        /// 重新设置父级卡牌
        /// </summary>
        /// <param name="sid">Sid.</param>
        public void SetParentCard(string sid)
        {
            // The old target goes to the front of history unless it is already listed, so there
            // are no duplicates. Example: history [B] with target A, then SetParentCard(C), gives
            // history [A, B] and target C.
            childCardsId = new List<string>();
            string lastParentSid = UI_ParentCard.DB == null ? null : UI_ParentCard.DB.id;
            if (lastParentSid != null && !ComposeHistoryList.Contains(lastParentSid))
                ComposeHistoryList.Insert(0, lastParentSid);
            UpdateHistory();
            // The target slot is given no owned list, so it always shows its compose or get button
            // rather than a count.
            UI_ParentCard.InitData(sid, null);
            if (sid == null)
            {
                for (int i = 0; i < UI_ChildCards.Length; i++)
                    SetChildCard(i, null, null);
            }
            else
            {
                RoleEquipCardItemCfg cfg = GameConfig.get<RoleEquipCardItemCfg>(sid);
                // Owned cards are grouped by Sid for the ingredients this target needs. Example:
                // Composes [x, y] and two owned x cards give slot 0 a list of two ("2/1"), while
                // slot 1 gets null and shows its button.
                HashSet<string> composes = new HashSet<string>(cfg.Composes);
                Dictionary<string, List<CardData>> haveCards = new Dictionary<string, List<CardData>>();// 存所有已选子级的合成图

                for (int i = 0; i < RoleEquipCardModel.Inst.CardList.Count; i++)
                {
                    CardData card = RoleEquipCardModel.Inst.CardList[i];
                    if (composes.Contains(card.Sid))
                    {
                        if (!haveCards.ContainsKey(card.Sid))
                            haveCards.Add(card.Sid, new List<CardData>());
                        haveCards[card.Sid].Add(card);
                    }
                }
                for (int i = 0; i < cfg.Composes.Length; i++)
                {
                    string child = cfg.Composes[i];
                    SetChildCard(i, child, haveCards.ContainsKey(child) ? haveCards[child] : null);
                }
                // Slots beyond this recipe's ingredients are cleared so that cards from an earlier
                // target don't remain.
                for (int i = cfg.Composes.Length; i < UI_ChildCards.Length; i++)
                    SetChildCard(i, null, null);
            }
        }
        /// <summary>
        /// 设置子级卡片
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="sid">Sid.</param>
        /// <param name="haveList">Have list.</param>
        public void SetChildCard(int index, string sid, List<CardData> haveList)
        {
            RoleEquipCardItemCfg cfg = GameConfig.get<RoleEquipCardItemCfg>(sid);
            UI_ChildCards[index].InitData(sid, haveList);
        }
        /// <summary>
        /// 更新历史菜单
        /// </summary>
        public void UpdateHistory()
        {
            for (int i = 0; i < UI_HistoryItems.Length; i++)
            {
                // Button i shows only when history has more than i entries. For example, 2 entries
                // with 5 buttons shows buttons 0 and 1. Entries beyond the button count are kept
                // but not shown.
                bool isActive = ComposeHistoryList.Count > i;
                UI_HistoryItems[i].gameObject.SetActive(isActive);
                if (isActive)
                {
                    UI_HistoryItems[i].UI_Label.text = Config.get<RoleEquipCardItemCfg>(
                        ComposeHistoryList[i]).Name;
                }
            }
        }
    }
}
