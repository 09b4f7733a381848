/*
 * Shows one group-buy activity: discount-stage markers along a progress bar, the award items, the
 * original and discounted prices, and a buy confirmation popup. UpdateView sets the activity,
 * builds the UI from GroupBuyModel, and then asks the server for the current purchase count. Each
 * reply stores serverBuyTime and repaints the count-dependent parts, and a 300-second countdown
 * repeats the request. Buying goes through the popup's yes button. The server's reply deducts rmb
 * from the player, grants the awards locally and raises the local purchase count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Group buy detail widget.
/// </summary>
public class GroupBuyDetailWidget : BaseViewWidgets
{
    #region Widget
    FUIProgress progress;
    Transform Item;
    Transform GetAward;
    FUILabel DescLabel;
    FUILabel ActivityTimeLabel;
    FUILabel BuyButtonLabel;
    FUILabel TitleLabel;
    FUILabel HintLabel;
    FUILabel OldMoneyLabel;
    FUILabel OldLabel;
    FUILabel NewMoneyLabel;
    FUILabel NewLabel;
    FUILabel GetMoneyLabel;
    FUILabel ShowZheLabel;
    FUILabel GiftLabel;
    FUILabel BuyNumberLabel;
    GameObject BuyButtonSprite;

    GameObject RootNode;
    GameObject OldWidget;
    GameObject NewWidget;
    GameObject ZheNode;

    GameObject OldXianSprite;
    GameObject NewXianSprite;
    GameObject ZhePrefab;

    GameObject PopupBuyPanel;

    GameObject ZheX;

    UIScrollView ScrollView;

    FUITexture RoleTexture;

    NMGTimeTool timeTool;
    #endregion

    /// <summary>
    /// Set by UpdateView. Its id selects the entry in GroupBuyModel.ActivityDatas that becomes
    /// actData.
    /// </summary>
    private ActivityData activity;
    /// <summary>
    /// Stays null until updateUI finds the activity in the model. The click handlers, server
    /// replies and price properties all dereference it, so they depend on updateUI having found the
    /// activity.
    /// </summary>
    private GroupBuyActivityData actData;
    /// <summary>
    /// Markers instantiated for every stage except the last. They are kept so updateUI can destroy
    /// them on a rebuild and updateChangeUI can recolour them by stage index.
    /// </summary>
    List<GameObject> zheList = new List<GameObject>();
    /// <summary>
    /// Award item objects created by updateUI, destroyed at the start of the next rebuild.
    /// </summary>
    List<GameObject> itemList = new List<GameObject>();
    protected override void Awake()
    {
        base.Awake();
        // Opening the widget clears the static red-point flag in the model, which starts out true.
        GroupBuyModel.isRedPoint = false;
        timeTool = gameObject.AddComponent<NMGTimeTool>();
        Item = ViewInfo.TransfDic["itemPre"];
        GetAward = ViewInfo.TransfDic["GetAwardView"];
        HintLabel = find<FUILabel>(transform, "DescBGSprite/HintLabel");
        PopupBuyPanel = find(transform, "PopupBuyPanel");
        RoleTexture = find<FUITexture>(transform, "RoleTexture");
        Transform center = find(transform, "CenterWidget").transform;
        DescLabel = find<FUILabel>(center, "DescLabel");
        ActivityTimeLabel = find<FUILabel>(center, "ActivityTimeLabel");
        BuyButtonSprite = find(center, "BuyButtonSprite");
        BuyButtonLabel = find<FUILabel>(center, "BuyButtonSprite/BuyButtonLabel");
        TitleLabel = find<FUILabel>(center, "TitleLabel");
        BuyNumberLabel = find<FUILabel>(center, "BuyNumberLabel");
        GetMoneyLabel = find<FUILabel>(center, "TopWidget/GetMoneyLabel");
        ShowZheLabel = find<FUILabel>(center, "ZheBgSprite/ShowZheLabel");
        GiftLabel = find<FUILabel>(center, "GiftLabel");
        RootNode = find(center, "ScrollView/RootNode");
        ScrollView = find<UIScrollView>(center, "ScrollView");
        OldWidget = find(center, "OldWidget");
        NewWidget = find(center, "NewWidget");
        ZheNode = find(transform, "DownWidget/ZheNode");
        ZhePrefab = find(ZheNode.transform, "ZhePrefab");
        ZheX = find(ZheNode.transform, "ZheX");
        OldMoneyLabel = find<FUILabel>(OldWidget.transform, "MoneyValue");
        OldLabel = find<FUILabel>(OldWidget.transform, "Label");
        OldXianSprite = find(OldWidget.transform, "XianSprite");
        NewMoneyLabel = find<FUILabel>(NewWidget.transform, "MoneyValue");
        NewLabel = find<FUILabel>(NewWidget.transform, "Label");
        NewXianSprite = find(NewWidget.transform, "XianSprite");
        progress = find<FUIProgress>(transform, "DownWidget/Process");

        OldLabel.text = Lang.get("SuperGroup_6");
        NewLabel.text = Lang.get("SuperGroup_7");
        GiftLabel.text = Lang.get("SuperGroup_8");
        BuyButtonLabel.text = Lang.get("SuperGroup_9");
        // Only the main buy button is wired here. The popup's yes and no buttons are wired each
        // time the popup opens.
        UIEventListener.Get(BuyButtonSprite).onClick = ButClicked;
    }

    /// <summary>
    /// One handler serves the buy button and the popup's no and yes buttons, told apart by
    /// GameObject name. Once the activity is out of date, every click shows the end dialog instead.
    /// </summary>
    void ButClicked(GameObject obj)
    {
        if (!actData.IsOpen)
        {
            ShowEndUI();
            return;
        }
        switch (obj.name)
        {
            case "BuyButtonSprite":
                // Remaining purchases are limitBuyTime minus the local count. For example, 3 - 3 =
                // 0 shows the limit tip instead of the popup.
                if (actData.limitBuyTime - actData.haveBuyTime > 0)
                {
                    showBuyPopup(true);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperGroup_15"));
                }
                break;
            case "NoButtonSprite":
                showBuyPopup(false);
                break;
            case "YesButtonSprite":
                CallBuy();
                break;
        }
    }
    /// <summary>
    /// Confirming the dialog shows the main UI and closes this view with a SyncUiEvent that is
    /// finished right after the dispatch. It then lets the main view update its super group entry
    /// if that view exists.
    /// </summary>
    void ShowEndUI()
    {
        MessageBoxInfo info = new MessageBoxInfo();
        info.btns = Lang.get("sureSpace");
        info.content = Lang.get("SuperGroup_13");
        info.maxDepth = true;
        info.zPos = -500;
        info.tag = "MessageBox";
        info.callbackRt = (int data, object[] d) =>
            {
                SyncUiEvent se = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.MainUIShow);
                GlobalEvent.dispatch(eEventName.GroupBuyClose, se);
                se.TryFinish();
                MainUIView view = Facade.getModuleView<MainUIController, MainUIView>();
                if (view != null)
                {
                    view.SetSuperGroupEnable();
                }
                return true;
            };
        GlobalEvent.dispatch(eEventName.MessageBoxShow, info);
    }

    /// <summary>
    /// The popup is hidden before the limit is checked again, so it closes even when the purchase
    /// is refused.
    /// </summary>
    private void CallBuy()
    {
        showBuyPopup(false);
        if (actData.limitBuyTime - actData.haveBuyTime > 0)
        {
            GameNetBase.getNet<GroupBuyNet>().BuyGift(actData.actId, returnBuy);
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_31"));
        }
    }

    /// <summary>
    /// The reply carries the new server purchase count at index 1 and the total paid at index 2.
    /// The rmb deducted is how much that total grew since the last reply: for example, 500 before
    /// and 580 now deducts 80. addMoney is overwritten only after the difference is taken, so the
    /// next reply is compared with this one.
    /// </summary>
    private void returnBuy(ErlArray erlarr)
    {
        actData.serverBuyTime = erlarr.Value[1].getValueString().ToInt();
        int addMoney = erlarr.Value[2].getValueString().ToInt();
        int useMony = addMoney - actData.addMoney;
        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.rmb, UserInfoModel.inst.RMB - useMony);
        ItemUtils.AddAwards(actData.awards);
        actData.addMoney = addMoney;
        actData.haveBuyTime ++;
        updateChangeUI();
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperGroup_14", actData.showMaxBuyNumber));
    }
    /// <summary>
    /// Requests the server's current purchase count for actData. returnUpdate handles the reply.
    /// </summary>
    private void CallUpdate()
    {
        GameNetBase.getNet<GroupBuyNet>().CheckTime(actData.actId, returnUpdate);
    }

    /// <summary>
    /// Stores the new count and repaints. If the popup is open, it is refilled so its new price
    /// follows the changed discount. The countdown is then restarted with updateTimeUI as its
    /// callback, so another request goes out when it runs down.
    /// </summary>
    private void returnUpdate(ErlArray erlarr)
    {
        actData.serverBuyTime = erlarr.Value[1].getValueString().ToInt();
        updateChangeUI();
        if (PopupBuyPanel.activeSelf)
        {
            showBuyPopup(true);
        }
        int time = 300;
        timeTool.InitData(time, updateTimeUI, false, true);
        // This direct call with 300 requests nothing, because only a value of zero or less
        // triggers CallUpdate.
        updateTimeUI(time);
        timeTool.Play();
    }

    private void updateTimeUI(int t)
    {
        if (t <= 0)
        {
            CallUpdate();
        }
    }

    /// <summary>
    /// Builds the UI from the model first, then fetches the live purchase count, whose reply
    /// repaints the parts that depend on it.
    /// </summary>
    public void UpdateView(GroupBuyActivityData data)
    {
        activity = data.ActivityData;
        initWidget();
        CallUpdate();
    }

    void initWidget()
    {
        showBuyPopup(false);
        updateUI();
    }

    void updateUI()
    {
        // When the model lacks this activity, the method returns before touching anything, so
        // actData keeps its previous value.
        if (!GroupBuyModel.inst.ActivityDatas.ContainsKey(activity.id))
        {
            return;
        }
        actData = GroupBuyModel.inst.ActivityDatas[activity.id];
        RoleTexture.load(actData.rolePath, null, true);
        int length = zheList.Count;
        for (int i = 0; i < length; i++)
            GameObject.Destroy(zheList[i]);
        zheList.Clear();
        length = actData.stageDatas.Count;
        ZheX.SetActive(false);
        int max = actData.showMaxBuyNumber;
        for (int i = 0; i < length; i++)
        {
            // Every stage except the last gets a marker at x = times / max * 900. For example,
            // times 10 with max 40 gives x = 225. The last stage, whose times equals max, uses the
            // fixed ZheX marker instead.
            if (i < length - 1)
            {
                float x = actData.stageDatas[i].times / (float)max * 900f;
                GameObject obj = GameObject.Instantiate(ZhePrefab);
                obj.SetActive(true);
                obj.transform.parent = ZheNode.transform;
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.transform.localPosition = new Vector3(x, 0f, 0f);
                zheList.Add(obj);
                updateZheItem(obj, i);
            }
            else
            {
                ZheX.SetActive(true);
                // For example, a last stage with times 40 against max 40 gives 100, shown as
                // "100%".
                float per = (actData.stageDatas[i].times * 100f) / (actData.showMaxBuyNumber);
                string perStr = GroupBuyActivityData.getFloatToString(per) + "%";
                ZheX.transform.Find("NumberLabel").GetComponent<FUILabel>().setText(perStr);
                ZheX.transform.Find("ZheXLabel").GetComponent<FUILabel>().setText(
                    (Main.inst != null && Main.inst.LangType == Lang.EType.jp) ? (100f - actData.stageDatas[i].discount * 10f).ToString() : ((int)actData.stageDatas[i].discount).ToString());
            }
        }
        TitleLabel.text = actData.detailTitle;
        DateTime st = actData.startTime;
        DateTime ot = actData.overTime;
        ActivityTimeLabel.text = Lang.get("SuperGroup_1", st.Year, st.Month, st.Day, ot.Year, ot.Month, ot.Day);
        HintLabel.text = actData.hintMsg;
        OldXianSprite.SetActive(true);
        NewXianSprite.SetActive(false);
        OldMoneyLabel.text = "x" + getOldMoney.ToString();
        length = itemList.Count;
        for (int i = 0; i < length; i++)
        {
            GameObject.Destroy(itemList[i]);
        }
        itemList.Clear();
        // Destroying the tracked items and then clearing RootNode's children also removes anything
        // else left under the node.
        Utils.clearChild(RootNode.transform);
        AsyncCombiner gener = new AsyncCombiner();
        UITable table = RootNode.GetComponent<UITable>();
        length = actData.awards.Count;
        for (int i = 0; i < length; i++)
        {
            // Each award item gets its own handle, which that item's load completion finishes.
            AsyncCombiner.AsyncHandle h = gener.CreateAsyncHandle();
            CommonItem item = GetWidgets<CommonItem>(Item, RootNode.transform, null);
            itemList.Add(item.gameObject);
            ItemUtils.LoadAwardItem(item, actData.awards[i], new GeneralCommonInfo
                () { C_IsClick = true, C_Size = 0.8f, C_Scroll = true, C_CompleteCall = h.Finish }, (go, info) => { });
        }
        length = itemList.Count;
        for (int i = 0; i < length; i++)
        {
            Transform trans = itemList[i].transform;
            // Items sit 120 units apart along x, starting at 0.
            trans.transform.localPosition = new Vector3(120 * i, 0f, 0f);
        }
        // More than four items scroll. Four or fewer disable scrolling, zero the panel's x
        // position and clip offset, and shift RootNode left by 60 for each item after the first.
        // For example, 3 items at 0, 120 and 240 shift by -120, so the middle item sits at 0.
        if (length > 4)
        {
            ScrollView.enabled = true;
            RootNode.transform.localPosition = new Vector3(0, 0, 0);
            ScrollView.ResetPosition();
        }
        else
        {
            SpringPanel scripts = ScrollView.gameObject.GetComponent<SpringPanel>();
            if (scripts != null)
                scripts.enabled = false;
            ScrollView.enabled = false;
            UIPanel pan = ScrollView.gameObject.GetComponent<UIPanel>();
            pan.transform.localPosition = new Vector3(0, pan.transform.localPosition.y, pan.transform.localPosition.z);
            pan.clipOffset = new Vector2(0, 0);
            RootNode.transform.localPosition = new Vector3(-60 * (length - 1), 0, 0);
        }
        updateChangeUI();
    }

    /// <summary>
    /// Fills marker i with its threshold as a percentage of the maximum, left blank when that
    /// formats as "0", plus its discount text. The sprite turns white once serverBuyTime reaches
    /// the stage's times and stays black before that.
    /// </summary>
    void updateZheItem(GameObject obj, int i)
    {
        UISprite sprite = obj.GetComponent<UISprite>();
        FUILabel widget1 = find<FUILabel>(obj.transform, "ValueLabel");
        float per = (actData.stageDatas[i].times * 100f) / (actData.showMaxBuyNumber);
        string perStr = GroupBuyActivityData.getFloatToString(per);
        if (perStr == "0")
        {
            widget1.text = "";
        }
        else
        {
            widget1.text = perStr + "%";
        }
        FUILabel widget2 = find<FUILabel>(obj.transform, "ZheLabel1");
        FUILabel widget3 = find<FUILabel>(obj.transform, "ZheLabel2");
        // Same Japanese percentage-off rule as the last-stage marker, but other languages show the
        // discount without truncation here.
        widget2.text = (Main.inst != null && Main.inst.LangType == Lang.EType.jp) ? 
            (100f - actData.stageDatas[i].discount * 10f).ToString() : actData.stageDatas[i].discount.ToString();
        widget3.text = Lang.get("SuperGroup_2");
        if (actData.serverBuyTime >= actData.stageDatas[i].times)
        {
            sprite.color = new Color(1f,1,1,1);
        }
        else
        {
            sprite.color = new Color(0, 0, 0, 1);
        }
    }
    /// <summary>
    /// Repaints everything that depends on the purchase counts: a progress bar from 0 to
    /// showMaxBuyNumber, the percentage reached, remaining purchases, the current discount, the
    /// money returned, the new price, the buy button state and the markers' colours.
    /// </summary>
    void updateChangeUI()
    {
        int time = actData.serverBuyTime;
        int max = actData.showMaxBuyNumber;
        progress.SetMinValue(0);
        progress.SetMaxValue(max);
        progress.SetValue(time);
        float per = (actData.serverBuyTime * 100f) / actData.showMaxBuyNumber;
        string perStr = GroupBuyActivityData.getFloatToString(per);
        DescLabel.text = Lang.get("SuperGroup_4", (perStr + "%"));
        BuyNumberLabel.text = Lang.get("SuperGroup_5", actData.limitBuyTime, actData.limitBuyTime - actData.haveBuyTime, actData.limitBuyTime);
        ShowZheLabel.text = (Main.inst != null && Main.inst.LangType == Lang.EType.jp) ? 
            (100f - actData.curDiscount * 10f).ToString() + Lang.get("SuperGroup_2") : actData.curDiscount + Lang.get("SuperGroup_2");
        // Money returned is the total paid minus what the local purchases cost at the current
        // price. For example, addMoney 300 after 3 purchases at a current price of 80 gives 300 -
        // 240 = 60.
        int getMony = actData.addMoney - actData.haveBuyTime * getNewMoney;
        GetMoneyLabel.text = getMony.ToString();
        NewMoneyLabel.text = "x" + getNewMoney.ToString();
        // The button stays enabled while local purchases remain under limitBuyTime.
        if (actData.limitBuyTime - actData.haveBuyTime > 0)
        {
            BuyButtonSprite.GetComponent<FUIButton>().SetButtonState(UIButtonColor.State.Normal);
        }
        else
        {
            BuyButtonSprite.GetComponent<FUIButton>().SetButtonState(UIButtonColor.State.Disabled);
        }
        int length = zheList.Count;
        for (int i = 0; i < length; i++)
            updateZheItem(zheList[i], i);
    }

    int getOldMoney
    {
        get { return actData.originPrice; }
    }
    int getNewMoney
    {
        // Uses the same formula as actData.nowPrice: the original price times curDiscount over 10,
        // truncated.
        get { return (int)(actData.originPrice * actData.curDiscount / 10f); }
    }
    public void Load(ActivityData act)
    {
    }
    void CloseShow()
    {
        Close();
    }
    /// <summary>
    /// Each opening looks up the popup's widgets again and refills them with the current old and
    /// new prices, so a reopened popup shows the latest discount. Its yes and no buttons route back
    /// to ButClicked.
    /// </summary>
    void showBuyPopup(bool isShow)
    {
        if (isShow)
        {
            PopupBuyPanel.SetActive(true);
            Transform center = find(PopupBuyPanel.transform, "widget/CenterWidget").transform;
            FUILabel DescLabe = find<FUILabel>(center, "DescLabel");
            DescLabe.text = Lang.get("SuperGroup_10");
            GameObject OldWidget = find(center, "OldWidget");
            GameObject NewWidget = find(center, "NewWidget");
            FUILabel OldMoneyLabe = find<FUILabel>(OldWidget.transform, "MoneyValue");
            FUILabel OldLabe = find<FUILabel>(OldWidget.transform, "Label");
            GameObject OldXianSprit = find(OldWidget.transform, "XianSprite");
            FUILabel NewMoneyLabe = find<FUILabel>(NewWidget.transform, "MoneyValue");
            FUILabel NewLabe = find<FUILabel>(NewWidget.transform, "Label");
            GameObject NewXianSprite = find(NewWidget.transform, "XianSprite");
            OldXianSprit.SetActive(true);
            NewXianSprite.SetActive(false);
            OldLabe.text = Lang.get("SuperGroup_6");
            NewLabe.text = Lang.get("SuperGroup_7");
            OldMoneyLabe.text = "x" + getOldMoney.ToString();
            NewMoneyLabe.text = "x" + getNewMoney.ToString();
            GameObject NoButtonSprite = find(center, "NoButtonSprite");
            GameObject YesButtonSprite = find(center, "YesButtonSprite");
            FUILabel NoButtonLabel = find<FUILabel>(center, "NoButtonSprite/NoButtonLabel");
            FUILabel YesButtonLabel = find<FUILabel>(center, "YesButtonSprite/YesButtonLabel");
            NoButtonLabel.text = Lang.get("SuperGroup_11");
            YesButtonLabel.text = Lang.get("SuperGroup_12");
            UIEventListener.Get(NoButtonSprite).onClick = ButClicked;
            UIEventListener.Get(YesButtonSprite).onClick = ButClicked;
        }
        else
        {
            PopupBuyPanel.SetActive(false);
        }
    }
}
