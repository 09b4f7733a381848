/*
 * Runs a popup for sending buddy or army gifts, with the gift type taken from ShowArgs[0] in
 * Start. InitShow fills in the panel for that type: the buddy panel is built after the buddy list
 * arrives from the server, the army panel at once. Both set ownNum from the model and set up the
 * blessing input. The add and subtract buttons adjust the count, and the send button checks the
 * input before calling YearGiftNet. A successful send deducts the scaled consumption locally,
 * dispatches YearGiftSendGiftSuc and closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class YGSendGiftWidget : BaseViewWidgets
{
    public FUIButton bClose;

    public FUIButton bSendGift;

    public GiftType gType;

    public int ownNum;//礼物的拥有个数
    public PropuScrollList tChoose;
    public Transform tBuddy;
    public Transform tArmy;

    public FUILabel lCount;
    public FUIButton bAdd;
    public FUIButton bSub;

    public UIInput iBless;
    public FUILabel iBlessContent;
    public FUILabel lInputLimitHint;
    public YGSendDefaultConfig defaultBlessCfg;

    public UISprite sBuddy;
    public UISprite sArmy;
    public FUILabel lHaveCount;

    /// <summary>
    /// The send count lives only in the lCount label text: reading parses it with ToInt and writing
    /// replaces the text, so every read reflects what the label currently shows.
    /// </summary>
    public int curNum { get { return lCount.text.ToInt(); } set { lCount.text = value.ToString(); } }

    protected override void Awake()
    {
        base.Awake();
        Transform trans = transform.Find("Content");
        bClose = find<FUIButton>(trans, "Common/CloseBtn");
        lCount = find<FUILabel>(trans, "SendNum/Background/Label");

        tBuddy = trans.Find("Buddy");
        tArmy = trans.Find("Army");
        bAdd = find<FUIButton>(trans, "SendNum/AddBtn");
        bSub = find<FUIButton>(trans, "SendNum/SubBtn");

        bSendGift = find<FUIButton>(trans, "SendGift");

        sBuddy = find<UISprite>(trans, "Bg/BuddyTitle");
        sArmy = find<UISprite>(trans, "Bg/ArmyTitle");
        lHaveCount = find<FUILabel>(trans, "Bg/Hint/Count");
    }

    protected override void Start()
    {
        base.Start();

        bClose.OnClickCallback = (arg0) => Close();
        // ShowArgs[0] must hold a GiftType; without it InitShow is never called, and only the
        // button handlers below get wired.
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
                // The buddy panel is built only inside the callback passed to OnBuddyGetInfoList.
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

        ownNum = YearGiftModel.inst.GetOwnNum(gType);
        lHaveCount.text = ownNum.ToString();
        // The count starts at 1 when at least one gift is owned and at 0 otherwise; at 0 the add
        // button cannot raise it, because curNum < ownNum fails.
        if (ownNum>0)
            curNum = 1;
        else
            curNum = 0;
        tChoose = GetWidgets<PropuScrollList>(ViewInfo.TransfDic["ScrollList"], tBuddy);
        // The model's buddy list is sorted before the scroll list is filled from
        // BuddyInfoSortedList.
        BuddySystemModel.s_instance.OnSortBuddyListByRule(eBuddySystemType.eBuddyList);
        tChoose.InitShow(BuddySystemModel.s_instance.BuddyInfoSortedList, "");

        InitBlessInput(tBuddy.Find("Bless"));
    }
    public void InitArmyShow()
    {
        sBuddy.gameObject.SetActive(false);
        tBuddy.gameObject.SetActive(false);

        sArmy.gameObject.SetActive(true);
        tArmy.gameObject.SetActive(true);

        ownNum = YearGiftModel.inst.GetOwnNum(gType);
        lHaveCount.text = ownNum.ToString();
        if (ownNum > 0)
            curNum = 1;
        else
            curNum = 0;
        InitBlessInput(tArmy.Find("Bless"));

    }
    private void InitBlessInput(Transform parent)
    {
        iBless = find<UIInput>(parent, "Words/ScorllContent/Input");
        iBlessContent = find<FUILabel>(parent, "Words/ScorllContent/Input/Label");
        lInputLimitHint = find<FUILabel>(parent, "Hint");
        // defaultBlessCfg comes from config entry "1", and OnClickAddBtn also reads its
        // oneKeySendCount, so the add cap depends on this method having run.
        defaultBlessCfg = GameConfig.get<YGSendDefaultConfig>("1");
        iBless.value = defaultBlessCfg.defContent;
        iBlessContent.text = defaultBlessCfg.defContent;
        // For TW, zh and pt the character limit is the configured count; for every other language
        // it is doubled, e.g. count 20 gives 40.
        if(Main.inst.LangType == Lang.EType.TW || Main.inst.LangType == Lang.EType.zh || Main.inst.LangType == Lang.EType.pt)
        {
            iBless.characterLimit = defaultBlessCfg.count;
        }else
        {
            iBless.characterLimit = defaultBlessCfg.count*2;
        }
        // Sets the hint once for the default text, then again on every edit. The hint shows the
        // character limit minus the current length.
        ChangeBlessHintLeng();
        iBless.onChange.Add(new EventDelegate(ChangeBlessHintLeng));
        iBless.defaultText = defaultBlessCfg.defContent;
    }
    private void ChangeBlessHintLeng()
    {
        // Remaining characters equal characterLimit minus the current text length, e.g. a limit of
        // 40 with 12 typed shows 28.
        lInputLimitHint.text = Lang.get("YG_bless_input_limit_hint", new object[] { (iBless.characterLimit - iBless.value.Length).ToString() });
    }
    private void OnClickSendBtn(GameObject arg0)
    {
        switch(gType)
        {
            case GiftType.BuddyGift:
                // Buddy gifts need a buddy selected in the scroll list and a count of at least 1;
                // each failed check shows a small tip and returns without sending.
                BuddyInfoFromServer buddy = tChoose.CurValue;
                if(buddy == null)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_please_choose_member"));
                    return;
                }
                if (curNum < 1)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_please_choose_num"));
                    return;
                }
                // Inside the success callbacks, curNum is read from the label when the reply
                // arrives.
                GameNetBase.getNet<YearGiftNet>().SendBuddyGift(curNum,buddy.m_UID,iBless.value, () => 
                {
                    SendSucHint(curNum);
                    Close();
                });
                break;
            case GiftType.ArmyGift:
                if (curNum < 1)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_please_choose_num"));
                    return;
                }
                GameNetBase.getNet<YearGiftNet>().SendArmyGift(curNum,iBless.value, () => { SendSucHint(curNum); });
                break;
        }
    }
    public void SendSucHint(int num)
    {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_send_suc"));
        // Builds the items to consume locally: each per-gift consume entry from the matching limit
        // config is copied with its count multiplied by num, e.g. 2 per gift and num 3 gives 6.
        List<AwardData> list = new List<AwardData>();
        if (gType == GiftType.BuddyGift)
        {
            foreach(var cfg  in YearGiftModel.inst.buddyLimitCfg.perGiftConsumeProps)
            {
                AwardData data = new AwardData();
                data.mAwardType = cfg.mAwardType;
                data.mCount = cfg.mCount * num;
                data.mItemData = cfg.mItemData;
                data.m_stoneInfo = cfg.m_stoneInfo;
                list.Add(data);
            }
        }else if(gType == GiftType.ArmyGift)
        {
            //消耗道具
            foreach (var cfg in YearGiftModel.inst.armyLimitCfg.perGiftConsumeProps)
            {
                AwardData data = new AwardData();
                data.mAwardType = cfg.mAwardType;
                data.mCount = cfg.mCount * num;
                data.mItemData = cfg.mItemData;
                data.m_stoneInfo = cfg.m_stoneInfo;
                list.Add(data);
            }
        }
        else
        {
            Log.error("类型错误");
        }
        // The scaled list is deducted through ItemUtils.ConsumeAwards before the success event is
        // dispatched.
        ItemUtils.ConsumeAwards(list);
        

        GlobalEvent.dispatch(eEventName.YearGiftSendGiftSuc);
        Close();
    }
    private void OnClickSubBtn(GameObject arg0)
    {
        // Decreasing stops at 1, so a count of 0 stays 0.
        if (curNum > 1)
        {
            curNum--;
        }
    }
    private void OnClickAddBtn(GameObject arg0)
    {
       
        // Increasing is capped by both the owned count and oneKeySendCount, e.g. ownNum 5 and
        // oneKeySendCount 3 stop at 3; buddy gifts also need a selected buddy first.
        if (curNum < ownNum&&curNum< defaultBlessCfg.oneKeySendCount)
        {
            if(gType == GiftType.ArmyGift)
                curNum++;
            else if(gType == GiftType.BuddyGift)
            {
                if (tChoose.CurValue == null)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_please_choose_member"));
                    return;
                }
                else
                    curNum++;
            }
               
        }
    }
}
