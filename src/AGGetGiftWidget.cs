/*
 * Shows the anniversary red gifts for either the army or the buddy category, with a
 * remaining-count label, a send button and, for buddies, a claim-all button. InitView picks the
 * model list for the given type, clears the scroll view and reloads it with that many rows. The
 * scroll view then calls InitItem for new rows and UpdateItem for reused ones, and both fill an
 * AGGiftWidget from lGiftsData at the row index. SetLeftTimeShow recomputes the label from the
 * type's current limit config after InitView, after a claim-all reply and on each send-success
 * event.
 */
using System.Collections.Generic;
using UnityEngine;

public class AGGetGiftWidget : BaseViewWidgets
{
    /// <summary>
    /// Row template that InitItem clones; Awake reads it from the view's transform dictionary, so
    /// the "Gift" entry has to exist there.
    /// </summary>
    public Transform tGift;
    public GiftType ShowType;
    public FUIScrollView fGiftsList;
    /// <summary>
    /// Row data by index for InitItem and UpdateItem; InitView sets it before it reloads the list.
    /// </summary>
    public List<RedGiftData> lGiftsData;
    public FUIButton bSendGift;
    public FUIButton bOneGet;
    public FUILabel lLeftTime;

    protected override void Awake()
    {
        base.Awake();
        tGift = ViewInfo.TransfDic["Gift"];
        fGiftsList = find<FUIScrollView>(transform, "List/ScrollView");
        bSendGift = find<FUIButton>(transform, "Btns/SendGift");
        bOneGet = find<FUIButton>(transform, "Btns/OneGet");
        lLeftTime = find<FUILabel>(transform, "LeftTime");
    }

    protected override void Start()
    {
        base.Start();
        fGiftsList.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        fGiftsList.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);

        AddEventListenerTarget(GlobalEvent.inst, eEventName.AnniversaryGiftSendGiftSuc, OnSendGiftSuc);

        bSendGift.OnClickCallback = OnClickSendGift;
        // The claim-all button's visibility is decided once, from ShowType as it is when Start
        // runs; InitView does not change it.
        if (ShowType == GiftType.ArmyGift)
        {
            bOneGet.gameObject.SetActive(false);
        }
        else if (ShowType == GiftType.BuddyGift)
        {
            bOneGet.gameObject.SetActive(true);
            bOneGet.OnClickCallback = OnClickBuddyOneGet;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        fGiftsList.RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
        fGiftsList.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    private void OnClickBuddyOneGet(GameObject arg0)
    {
        // With an empty buddy list, only a tip is shown and no request is sent.
        if (AnniversaryGiftModel.inst.buddyRedGifts.Count > 0)
        {
            AGModuleLimitCfg cfg = AnniversaryGiftModel.inst.GetCurBuddyLimitCfg();
            GameNetBase.getNet<AnniversaryGiftNet>()
                .OneGetBuddyGift(cfg.id,
                (int num, List<AwardData> awards) =>
                {
                    // On the reply, the local buddy list is emptied before the parent view shows
                    // the claimed awards and refreshes, and the label is then recomputed.
                    AnniversaryGiftModel.inst.buddyRedGifts.Clear();
                    (ParentView as AnniversaryGiftView).ShowShowGift(ShowType, num, null, awards);
                    (ParentView as AnniversaryGiftView).RefreshBuddyGift(null);
                    SetLeftTimeShow();
                });
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_one_get_not"));
        }
    }

    private void OnClickSendGift(GameObject arg0)
    {
        (ParentView as AnniversaryGiftView).ShowSendGift(ShowType);
    }

    private void InitItem(object[] args)
    {
        int index = (int)args[0];
        // New rows are cloned from tGift under the scroll view and stored in nodeList at their
        // index.
        var item = (ParentView as AnniversaryGiftView).GetWidgets<AGGiftWidget>(tGift, fGiftsList.transform);
        item.InitGift(ShowType, item.transform, lGiftsData[index]);
        fGiftsList.nodeList[index] = item.gameObject;
    }

    private void UpdateItem(object[] args)
    {
        int index = (int)args[0];
        // A reused row arrives as args[1]; only its data is rebound and no new widget is created.
        GameObject obj = (GameObject)args[1];
        var item = obj.GetComponent<AGGiftWidget>();
        item.InitGift(ShowType, item.transform, lGiftsData[index]);
    }

    public void InitView(GiftType type)
    {
        ShowType = type;
        // Old rows are cleared first, so rows of the previous type do not stay behind when reLoad
        // builds Count new ones.
        fGiftsList.cleanAll();

        switch (ShowType)
        {
            case GiftType.ArmyGift:
                lGiftsData = AnniversaryGiftModel.inst.armyRedGifts;
                SetLeftTimeShow();
                break;

            case GiftType.BuddyGift:

                lGiftsData = AnniversaryGiftModel.inst.buddyRedGifts;
                SetLeftTimeShow();
                break;
        }

        fGiftsList.reLoad(lGiftsData.Count);
    }

    public void SetLeftTimeShow()
    {
        AGModuleLimitCfg cfg;
        switch (ShowType)
        {
            case GiftType.ArmyGift:
                cfg = AnniversaryGiftModel.inst.GetCurArmyLimitCfg();
                // The remaining count is the limit minus the number already claimed; for example,
                // a limit of 5 with 2 claimed shows 3.
                lLeftTime.text = Lang.get("YG_today_army_gift_left_time"
                     , (cfg.canGetCountLimit - cfg.haveGetCount).ToString());
                break;

            case GiftType.BuddyGift:
                cfg = AnniversaryGiftModel.inst.GetCurBuddyLimitCfg();
                lLeftTime.text = Lang.get("YG_today_buddy_gift_left_time"
                  , (cfg.canGetCountLimit - cfg.haveGetCount).ToString());
                break;
        }
    }

    private void OnSendGiftSuc(object[] args)
    {
        SetLeftTimeShow();
    }
}
