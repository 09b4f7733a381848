/*
 * Shows the month-card activity on two fixed card panels. For each card the panel shows its buy
 * state, rewards, remaining days and a buy, claim or claimed button. Load reads the list stored in
 * the activity and fills the panel that GetCard selects for each entry. Claiming goes through
 * GetMonthAward and then RefreshCard. When a bought card has less than an hour left, DateDiff
 * schedules RefreshByServer. That method fetches fresh card data and reloads the view through
 * RechargeSucessHandler, and OnDestroy cancels the timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class MonthCardView : BaseViewWidgets
{

    FUILabel desc;
    Transform m_Transform;
    Transform CardOne;
    Transform CardTwo;
    private Transform mAwardItem;

    ActivityData activity;
    FUITexture roleTexture;
    FUITexture monthTexture;
    FUITexture monthTips;



    public override void Init()
    {
        base.Init();
        desc = Utils.FindObj<FUILabel>(transform, "desc/Label");
        CardOne = transform.Find("CardOne");
        CardTwo = transform.Find("CardTwo");
        mAwardItem = transform.Find("awardItem");
    }

    /// <summary>
    /// The arguments are ignored. The view is rebuilt from whatever the model holds for activity
    /// 1004.
    /// </summary>
    void RechargeSucessHandler(params object[] args)
    {
        Load(ActivityModel.inst.activityHash[1004]);
    }

    public void Load(ActivityData act)
    {
        activity = act;
        desc.setText(activity.desc);
        if (activity.obj != null)
        {
            BetterList<MonthCardData> list = (BetterList<MonthCardData>)activity.obj;
            for (int i = 0; i < list.size; i++)
            {
                InitCard(list[i]);
            }
        }
    }

    /// <summary>
    /// Panels are reused across loads, so every state-dependent widget, including the button colour
    /// and its disabled state, is explicitly reset here.
    /// </summary>
    void InitCard(MonthCardData monthCard)
    {
        Transform card = GetCard(monthCard);
        FUITexture cardIcon = find<FUITexture>(card, "icon");
        // A cost of exactly 30 selects the "card1" icon and the CardOne panel. Any other cost
        // selects "card2" and CardTwo, so two entries with non-30 costs would draw onto the same
        // panel.
        string str = monthCard.baseData.cost == 30 ? "card1" : "card2";
        cardIcon.load("Activity/MonthCard/" + str);
        card.name = monthCard.baseData.id;
        FUILabel buyCard = find<FUILabel>(card, "buy");
        UnityEngine.GameObject buyObj = buyCard.gameObject;
        // The "buy" label and the remaining-time label appear only for bought cards. The
        // award-value panel appears only for unbought cards.
        buyObj.SetActive(monthCard.isBuy);
        Transform awardBg = card.Find("award");
        awardBg.gameObject.SetActive(!monthCard.isBuy);
        FUILabel award = find<FUILabel>(awardBg, "val");
        award.setText(monthCard.baseData.awardRmb.ToString());
        FUILabel allTime = find<FUILabel>(awardBg, "allTime");
        allTime.setText(Lang.get("ScriptLang_118"));
        FUILabel endTime = find<FUILabel>(card, "time");
        endTime.gameObject.SetActive(monthCard.isBuy);
        if (monthCard.isBuy)
        {
            // DateDiff returns whole days between now and the card's end time, and it may also
            // schedule a refresh near expiry.
            endTime.setText(Lang.get("ScriptLang_119") + "[DE3514]" + DateDiff(STime.getNowDateTime(), Utils.UnixTimeToDateTime(monthCard.time)) + Lang.get("ScriptLang_120"));
        }
        UITable awards = find<UITable>(card, "Scroll/Table");
        InitAward(awards, monthCard);
        card.Find("get").gameObject.SetActive(true);
        FUIButton getBtn = card.Find("get").GetComponent<FUIButton>();
        UISprite sprite = getBtn.GetComponent<UISprite>();
        FUILabel getLabel = getBtn.GetComponentInChildren<FUILabel>();
        // Resetting to Normal and white undoes a claimed state left over from an earlier Load on
        // this same panel.
        getBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
        sprite.color = DefColor.WHITE;
        if (monthCard.isBuy)
        {

            if (monthCard.isGet)
            {
                getBtn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                sprite.color = DefColor.DISABLE_BTN;
                getLabel.setText(Lang.get("Army_getted"));
                getBtn.OnClickCallback = arg0 => { GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_121")); };
            }
            else
            {
                getLabel.setText(Lang.get("get"));
                getBtn.OnClickCallback = arg0 => GetMonthAward(monthCard);
            }
        }
        else
        {
            getLabel.setText(Lang.get("buy"));
            // An unbought card opens the recharge view only if the recharge feature is open.
            // Otherwise it shows a tip and returns.
            getBtn.OnClickCallback = arg0 =>
            {
                if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), UnityEngine.Vector3.zero);
                    return;
                }
                ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
            };
        }
    }

    /// <summary>
    /// Each award entry is a string triple of type, item id and count. Type 3 loads the money icon
    /// and type 4 loads the rmb icon. Any other type leaves the cloned icon and label as the
    /// template had them. int.Parse throws if a type is not numeric.
    /// </summary>
    void InitAward(UITable awardTable, MonthCardData monthCard)
    {
        Utils.clearChild(awardTable.transform);
        for (int i = 0; i < monthCard.baseData.award.Length; i++)
        {
            string type = monthCard.baseData.award[i][0];
            string itemId = monthCard.baseData.award[i][1];
            int count = Utils.StrToInt(monthCard.baseData.award[i][2]);
            UnityEngine.GameObject award = NGUITools.AddChild(awardTable.gameObject, mAwardItem.gameObject);
            award.SetActive(true);
            FUITexture sprite = award.GetComponent<FUITexture>();
            FUILabel label = award.transform.Find("val").GetComponent<FUILabel>();
            if (int.Parse(type) == 3)
            {
                sprite.load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.money, ""));
                label.setText(count.ToString());
            }
            else if (int.Parse(type) == 4)
            {
                sprite.load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.rmb, ""));
                label.setText(count.ToString());
            }

            FUIButton button = award.GetComponentInChildren<FUIButton>();
            // Pressing shows the tooltip for the converted resource type and item id, and
            // releasing hides it.
            button.onPressCallBack = (go, o) =>
            {
                if (o)
                {
                    ToolTipsManager.Instance.ShowGoodsResTipsByType(GoodsResTool.ConfingTypeConvertGoodsResType(int.Parse(type)), go, itemId);
                }
                else
                {
                    ToolTipsManager.Instance.HideItemTips();
                }
            };
        }
        awardTable.repositionNow = true;
    }


    void GetMonthAward(MonthCardData monthCard)
    {
        GameNetBase.getNet<MonthCardNet>().GetCardAward(monthCard.baseData.id, (msg) =>
        {
            // The reply can arrive after the view is destroyed, and Unity's null comparison then
            // makes the callback stop.
            if (this == null) return;
            if (msg.Cmd.Equals("r_ok"))
            {
                if (msg.getValue("msg") is ErlArray)
                {
                    ErlArray array = (ErlArray)msg.getValue("msg");
                    List<AwardData> temp = new List<AwardData>();
                    for (int i = 0; i < array.Value.Length; i++)
                    {
                        ErlArray e = (ErlArray)array.Value[i];
                        temp.Add(new AwardData(e));
                    }
                    CommonGetAwardView view = GetWidgets<CommonGetAwardView>(
                                                                                ParentView.ViewInfo.TransfDic["GetAwardView"],
                                                                                transform);
                    view.ShowAwards(temp, () =>
                    {
                        // After the award popup closes, a 0.1 delay runs before the model refresh
                        // and the button update.
                        DelayRun(0.1f, () =>
                        {
                            ActivityModel.inst.RefreshData(activity.id, monthCard.baseData.id);
                            RefreshCard(monthCard);
                        });
                    });
                }
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ServerError"));
            }
        });
    }
    /// <summary>
    /// Only the button is switched to the claimed state here, because the rest of the card is
    /// unchanged by claiming.
    /// </summary>
    void RefreshCard(MonthCardData monthCard)
    {
        Transform card = GetCard(monthCard);
        FUIButton getBtn = card.Find("get").GetComponent<FUIButton>();
        FUILabel getLabel = getBtn.GetComponentInChildren<FUILabel>();
        UISprite sprite = getBtn.GetComponent<UISprite>();
        getBtn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
        sprite.color = DefColor.DISABLE_BTN;
        getLabel.setText(Lang.get("Army_getted"));
        getBtn.OnClickCallback = arg0 => { GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_121")); };
    }

    string DateDiff(DateTime D1, DateTime D2)
    {
        string DateString = null;
        // Duration makes the difference absolute, so the returned day count cannot be negative
        // even after the end time has passed.
        TimeSpan t = D1.Subtract(D2).Duration();
        DateString = t.Days.ToString();
        Log.warning("Days", t.Days);
        Log.warning("Hours", t.Hours);
        Log.warning("Minutes", t.Minutes);
        Log.warning("Seconds", t.Seconds);
        // The refresh is scheduled only while now is not past the end and fewer than one hour
        // remains (Days and Hours both 0). For example, 12 minutes 30 seconds left gives a delay
        // of 751.
        if (t.Days <= 0 && t.Hours <= 0 && D1 <= D2)
        {
            // 小于24小时
            if (t.Minutes > 0 || t.Seconds > 0)
            {
                SetTimeout.add(t.Minutes * 60 + t.Seconds + 1, RefreshByServer, true, true);
            }
        }
        return DateString;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Cancelling the pending timeout stops RefreshByServer from running for a destroyed view.
        if (SetTimeout.contains(RefreshByServer))
            SetTimeout.remove(RefreshByServer);
    }
    void RefreshByServer()
    {
        GameNetBase.getNet<MonthCardNet>().GetCard((data) =>
        {
            // The model is updated even if the view has gone, but the view reload happens only
            // while the component is still alive.
            ActivityModel.inst.RefreshActDataById(1004.ToString(), data);
            if (this)
                RechargeSucessHandler(null);
        });
    }

    Transform GetCard(MonthCardData monthCard)
    {
        // This is the same cost-30 rule that InitCard uses, so the initial build and RefreshCard
        // always target the same panel.
        return monthCard.baseData.cost == 30 ? CardOne : CardTwo;
    }
}
