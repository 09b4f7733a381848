/*
 * Renders one gift package as a list cell and, when tapped, dispatches OpenPakageInfoView with its
 * goods. InitView stores the goods and fills the labels, and a one-second UpdateTime timer keeps
 * the countdown current. Unlike the detail panel, this cell hides the limit and countdown labels
 * when maxCount or endTime is -1, instead of showing an unlimited text.
 */
using UnityEngine;

public class GiftPakageItem : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = @"Name")]
    public FUILabel UI_Name;
    [ViewComponentBind(AbsolutePath = @"Money")]
    public FUILabel UI_Money;
    [ViewComponentBind(AbsolutePath = @"RemainTime")]
    public FUILabel UI_RemainTime;
    [ViewComponentBind(AbsolutePath = @"LimitCount")]
    public FUILabel UI_LimitCount;

    [ViewComponentBind(AbsolutePath = @"Condition/Condition")]
    public FUILabel UI_Condition;

    [ViewComponentBind(AbsolutePath = @"Condition")]
    public GameObject UI_ConditionObj;


    [ViewComponentBind(AbsolutePath = @"Icon")]
    public FUITexture UI_Icon;

    [ViewComponentBind(AbsolutePath = @"BG")]
    public FUIButton UI_Button;

    GiftPakageGoods goodsData;

    public override void Init()
    {
        base.Init();
        // UpdateTime reads goodsData unguarded, so InitView should follow Init before the first
        // tick.
        InvokeRepeating("UpdateTime", 0, 1);
        UI_Button.OnClickCallback = OnClickItem;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

    }

    public void InitView(GiftPakageGoods goodsData)
    {
        this.goodsData = goodsData;
        RefreshView();
    }

    public void RefreshView()
    {
        UI_Icon.load(goodsData.baseData.icon);
        UI_Name.setText(goodsData.baseData.name);
        UI_Money.setText(goodsData.sdkData.amount);
        UI_Condition.setText(goodsData.baseData.conditionDesc);
        // Toggles the whole condition block, not just its label, so an empty description hides the
        // frame too.
        UI_ConditionObj.gameObject.SetActive(!string.IsNullOrEmpty(goodsData.baseData.conditionDesc));
        UI_LimitCount.setText(Lang.get("GiftPakageView_LimitCount", goodsData.serverData.curCount, goodsData.serverData.maxCount));
        // The count text is always set, but it is hidden when maxCount is -1.
        UI_LimitCount.gameObject.SetActive(goodsData.serverData.maxCount != -1);
        UI_RemainTime.gameObject.SetActive(goodsData.serverData.endTime != -1);
        // This is computed even when endTime is -1; the label is already hidden then, so that text
        // is never seen.
        var remainTime = STime.getRemainingTime(goodsData.serverData.endTime);
        if (remainTime > 60 * 60 * 24)
            UI_RemainTime.setText(Utils.SecondFormat(remainTime, Lang.get("GiftPakageView_RemainTimeDay")));
        else
            UI_RemainTime.setText(Utils.SecondFormat(remainTime, Lang.get("GiftPakageView_RemainTimeHour")));
    }

    void UpdateTime()
    {
        if (goodsData.serverData.endTime == -1)
            return;
        var remainTime = STime.getRemainingTime(goodsData.serverData.endTime);
        if (remainTime > 60 * 60 * 24)
            UI_RemainTime.setText(Utils.SecondFormat(remainTime, Lang.get("GiftPakageView_RemainTimeDay")));
        else
            UI_RemainTime.setText(Utils.SecondFormat(remainTime, Lang.get("GiftPakageView_RemainTimeHour")));
    }

    void OnClickItem(GameObject gameObj)
    {
        // No goods means InitView has not run yet, so the tap is ignored.
        if (goodsData == null)
            return;
        GlobalEvent.dispatch(eEventName.OpenPakageInfoView, goodsData);
    }

}
