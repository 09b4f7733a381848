/*
 * A dialog that sends buddy or army gifts. Start reads the gift type from ShowArgs[0] and builds
 * the matching section. The buddy section waits for the buddy list request, then loads a
 * PropuScrollList of buddies and the bless input. The army section sets up the bless input at
 * once. The add and sub buttons keep the send count between 1 and the smaller of the owned count
 * and oneKeySendCount. Sending checks the inputs and calls the net layer. On success SendSucHint
 * scales the per-gift cost by the count, hands it to ItemUtils.ConsumeAwards, raises the success
 * event and closes the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;

    public class AGSendGiftWidget:BaseViewWidgets
    {
        #region UI

        public FUIButton bClose;

        public FUIButton bSendGift;

        public GiftType gType;

        /// <summary>
        /// The number of gifts owned for gType, read from the model when a section opens. It is the
        /// upper bound for curNum.
        /// </summary>
        public int ownNum;

        /// <summary>
        /// Set only inside the buddy list callback in InitBuddyShow, so it stays null for army
        /// gifts.
        /// </summary>
        public PropuScrollList tChoose;
        public Transform tBuddy;
        public Transform tArmy;

        public FUILabel lCount;
        /// <summary>
        /// The count has no field of its own and lives in lCount's text. Every read parses the
        /// label with ToInt, so lCount must be found in Awake before any get or set.
        /// </summary>
        public int curNum
        {
            get { return lCount.text.ToInt(); }
            set { lCount.text = value.ToString(); }
        }
        public FUIButton bAdd;
        public FUIButton bSub;

        public UIInput iBless;
        public FUILabel iBlessContent;
        public FUILabel lInputLimitHint;
        /// <summary>
        /// Set by InitBlessInput. While it is null, both the send and add handlers return early.
        /// </summary>
        public AGSendDefaultConfig defaultBlessCfg;

        public UISprite sBuddy;
        public UISprite sArmy;

        public FUILabel lHaveCount;

        #endregion

        #region MyRegion

        protected override void Awake()
        {
            base.Awake();
            Transform tContent = transform.Find("Content");

            bClose = find<FUIButton>(tContent,"Common/CloseBtn");

            lCount = find<FUILabel>(tContent,"SendNum/Background/Label");
            tBuddy = tContent.Find("Buddy");
            tArmy = tContent.Find("Army");
            bAdd = find<FUIButton>(tContent,"SendNum/AddBtn");
            bSub = find<FUIButton>(tContent,"SendNum/SubBtn");

            bSendGift = find<FUIButton>(tContent, "SendGift");
            sBuddy = find< UISprite>(tContent, "Bg/BuddyTitle");
            sArmy = find< UISprite>(tContent, "Bg/ArmyTitle");

            lHaveCount = find<FUILabel>(tContent, "Bg/Hint/Count");
        }

        protected override void Start()
        {
            base.Start();
            bClose.OnClickCallback = delegate(GameObject arg0)
                                      {
                                          Close();
                                      };
            // ShowArgs[0] must hold a GiftType. Without it only an error is logged, and the
            // buttons are still wired below.
            if (ShowArgs != null && ShowArgs.Length > 0)
            {
                gType = (GiftType)ShowArgs[0];
                InitShow(gType);
            }
            else
            {
                Log.error("请传入showArgs");
            }
            bAdd.OnClickCallback = OnClickAddBtn;
            bSub.OnClickCallback = OnClickSubBtn;
            bSendGift.OnClickCallback = OnClickSendBtn;
        }

        public void InitShow(GiftType type)
        {
            switch (type)
            {
                case GiftType.BuddyGift:
                    // The buddy section is built only once the buddy info list request calls back
                    // into InitBuddyShow.
                    GameNetBase.getNet<BuddySystemNet>().OnBuddyGetInfoList(InitBuddyShow);
                    break;
                case GiftType.ArmyGift:
                    InitArmyShow();
                    break;
            }
        }

        public void InitBuddyShow()
        {
            sBuddy.gameObject.SetActive(true);
            tBuddy.gameObject.SetActive(true);
            sArmy.gameObject.SetActive(false);
            tArmy.gameObject.SetActive(false);
            ownNum = AnniversaryGiftModel.inst.GetOwnNum(gType);
            lHaveCount.text = ownNum.ToString();
            // The count starts at 1 when any gift is owned and at 0 otherwise. A count of 0 is
            // rejected by the send handler.
            if (ownNum > 0)
            {
                curNum = 1;
            }
            else
            {
                curNum = 0;
            }
            // tChoose is assigned before InitBlessInput runs in this same callback. So once
            // defaultBlessCfg is set, tChoose is also available to the add and send handlers.
            GetWidgets<PropuScrollList>("YearGift/PropuScrollList", delegate(PropuScrollList view)
            {
                tChoose = view;
                BuddySystemModel.s_instance.OnSortBuddyListByRule(eBuddySystemType.eBuddyList);
                tChoose.InitShow(BuddySystemModel.s_instance.BuddyInfoSortedList, "");
                
                InitBlessInput(tBuddy.Find("Bless"));
                return ;
            },tBuddy);
        }

        public void InitArmyShow()
        {
            sBuddy.gameObject.SetActive(false);
            tBuddy.gameObject.SetActive(false);
            sArmy.gameObject.SetActive(true);
            tArmy.gameObject.SetActive(true);
            ownNum = AnniversaryGiftModel.inst.GetOwnNum(gType);
            lHaveCount.text = ownNum.ToString();
            if( ownNum > 0)
            {
                curNum = 1;
            }
            else
            {
                curNum = 0;
            }
            InitBlessInput(tArmy.Find("Bless"));
        }

        private void InitBlessInput(Transform parent)
        {
            iBless = find<UIInput>(parent, "Words/ScorllContent/Input");
            iBlessContent = find<FUILabel>(parent, "Words/ScorllContent/Input/Label");
            lInputLimitHint = find<FUILabel>(parent, "Hint");
            string key = "";
            if (gType == GiftType.ArmyGift)
                key = "army";
            else if (gType == GiftType.BuddyGift)
                key = "buddy";
            // The config is looked up under "army" or "buddy" to match gType. It supplies the
            // default text, the character count and oneKeySendCount.
            defaultBlessCfg = GameConfig.get<AGSendDefaultConfig>(key);
            iBless.value = defaultBlessCfg.defContent;
            iBlessContent.text = defaultBlessCfg.defContent;
            // English, Indonesian and Thai get exactly the configured count. Every other language
            // gets double: a count of 30 gives a 30- or 60-character limit.
            if (Main.inst.LangType == Lang.EType.EN || Main.inst.LangType == Lang.EType.ID || Main.inst.LangType == Lang.EType.THAI)
                iBless.characterLimit = defaultBlessCfg.count;
            else
                iBless.characterLimit = defaultBlessCfg.count * 2;
            // The hint is computed once now, and then again on every edit through the onChange
            // delegate registered next.
            ChangeBlessHintLeng();
            iBless.onChange.Add(new EventDelegate(ChangeBlessHintLeng));
            iBless.defaultText = defaultBlessCfg.defContent;
        }

        private void ChangeBlessHintLeng()
        {
            // Remaining characters equal characterLimit minus the current text length. For
            // example, a limit of 60 with 12 typed shows 48.
            lInputLimitHint.text = Lang.get("YG_bless_input_limit_hint", (iBless.characterLimit-iBless.value.Length).ToString());
        }

        private void OnClickSendBtn(GameObject arg0)
        {
            // Returns until InitBlessInput has run, which for buddies means after the buddy list
            // has loaded.
            if (iBless == null || defaultBlessCfg == null)
                return;
            // An empty bless falls back to the config default before it is sent.
            if (iBless.value.ToString().IsNullOrEmpty())
            {
                iBless.value = defaultBlessCfg.defContent;
            }
            switch (gType)
            {
                case GiftType.BuddyGift:
                    // The buddy currently selected in the scroll list, or null when none is
                    // chosen.
                    BuddyInfoFromServer Plr = tChoose.CurValue;
                    if (Plr == null)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_please_choose_member"));
                        return;
                    }
                    if (curNum < 1)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_please_choose_num"));
                        return;
                    }
                    AGModuleLimitCfg cfg = AnniversaryGiftModel.inst.GetCurBuddyLimitCfg();
                    // curNum inside the callback is parsed from the label when the reply arrives,
                    // not at click time.
                    GameNetBase.getNet<AnniversaryGiftNet>().SendBuddyGift(curNum, Plr.m_UID, iBless.value, cfg.id, () =>
                    {
                        SendSucHint(curNum, cfg);
                        this.Close();
                    });
                    break;
                case GiftType.ArmyGift:
                    if (curNum < 1)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_please_choose_num"));
                    }
                    else
                    {
                        AGModuleLimitCfg armyCfg = AnniversaryGiftModel.inst.GetCurArmyLimitCfg();
                        // Army gifts need no recipient, only a count of at least 1.
                        GameNetBase.getNet<AnniversaryGiftNet>().SendArmyGift(curNum, iBless.value, armyCfg.id, () =>
                        {
                            SendSucHint(curNum, armyCfg);
                        });
                    }
                    break;
            }

        }

        /// <summary>
        /// Builds the cost of the send: each per-gift consume entry is cloned and its count
        /// multiplied by num. For example, 10 of an item per gift with num 3 gives 30. Both gift
        /// types use the same scaling, and any other type logs an error and passes an empty list.
        /// </summary>
        public void SendSucHint(int num,AGModuleLimitCfg cfg)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_send_suc"));
            List<AwardData> lAwards = new List<AwardData>();
            
            if (gType == GiftType.BuddyGift)
            {
                foreach (AwardData ad in cfg.perGiftConsumeProps)
                {
                    AwardData newAD = ad.Clone();
                    newAD.mCount *= num;
                    lAwards.Add(newAD);
                }
            }
            else if (gType == GiftType.ArmyGift)
            {
                foreach (AwardData ad in cfg.perGiftConsumeProps)
                {
                    AwardData newAD = ad.Clone();
                    newAD.mCount *= num;
                    lAwards.Add(newAD);
                }
            }
            else
            {
                Log.error("类型错误");
            }
            // Runs after the list is built, for every type, then the success event is raised and
            // the dialog closes.
            ItemUtils.ConsumeAwards(lAwards);
            GlobalEvent.dispatch(eEventName.AnniversaryGiftSendGiftSuc);
            this.Close();
        }

	    private void OnClickSubBtn(GameObject arg0)
	    {
	        // The count never drops below 1 through this button, and a count of 0 stays 0.
	        if (curNum  > 1)
	        {
	            curNum--;
	        }
	    }

	    private void OnClickAddBtn(GameObject arg0)
	    {
	        if (defaultBlessCfg == null)
	            return;
	        // The count grows only while it is below both ownNum and oneKeySendCount. For example,
	        // owning 7 with oneKeySendCount 5 stops at 5. Buddy gifts also need a chosen member.
	        if (curNum < ownNum && curNum < defaultBlessCfg.oneKeySendCount)
	        {
	            if (gType == GiftType.ArmyGift)
	                curNum++;
	            else if (gType == GiftType.BuddyGift)
	            {
	                if (tChoose.CurValue == null)
	                {
	                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_please_choose_member"));
	                }
	                else
	                    curNum++;
	            }
	        }
	    }

	    #endregion
    }
