/*
 * Shows one stage of a summon boss inside the kill-award popup: its stage label, the kill rewards
 * in a scroll view, and a claim button or claimed mark depending on award state.
 * ArmySummonBossKillAwardView creates or reuses the item and calls InitBossAwardItem, which
 * subscribes to the scroll view's Init and UpdateItem events and builds the view. Claiming calls
 * ArmySummonBossModel.GetKillReward; its callback shows the rewards, refreshes this item and
 * dispatches ArmySummonGetAward so boss rows update their red points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class ArmySummonBossKillAwardItem : BaseViewWidgets
{
    [ViewComponentBindAttribute(AbsolutePath = "Condition/Number")]
    public FUILabel UI_Stage;
    [ViewComponentBindAttribute(AbsolutePath = "ScrollRoot/ScrollView")]
    public FUIScrollView UI_ScrollView;
    [ViewComponentBindAttribute(AbsolutePath = "GetBtn")]
    public FUIButton UI_GetAwardBtn;
    [ViewComponentBindAttribute(AbsolutePath = "AlreadyGetBtn")]
    public Transform UI_AlreadyGet;

    private List<AwardData> awardList;
    ArmySummonBossKillAwardView rootView;
    ArmySummonBossInfo currentBossInfo;

    public override void Init()
    {
        base.Init();
        awardList = new List<AwardData>();
    }

    protected override void OnDestroy()
    {
        // The scroll handlers are removed before base cleanup so the scroll view no longer calls
        // into this item after it is destroyed.
        UI_ScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitScrolLView);
        UI_ScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateScorllView);

        base.OnDestroy();
    }

    public void InitBossAwardItem(ArmySummonBossInfo bossInfo, ArmySummonBossKillAwardView rootView)
    {
        this.rootView = rootView;
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.Init, InitScrolLView);
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateScorllView);
       
        currentBossInfo = bossInfo;
        // awardList is filled here and again in RefreshStageScroll, which clears it first, so it
        // ends up matching killAwardList.
        awardList.AddRange(bossInfo.killAwardList);
        RefreshView();
    }

    void RefreshView()
    {
        // The stage number becomes a language key, e.g. stage 2 gives num_2, and that key's text
        // is placed into ArmyTrial_BossStage.
        UI_Stage.setText(Lang.get("ArmyTrial_BossStage", string.Format(Lang.get(string.Format("num_{0}", currentBossInfo.baseData.stage)))));
        // Free shows the claim button, Completed shows the claimed mark, and NotComplete or any
        // other state hides both.
        switch (currentBossInfo.awardState)
        {
            case (int)ArmySummonBossInfo.AwardState.Free:
                UI_GetAwardBtn.gameObject.SetActive(true);
                UI_AlreadyGet.gameObject.SetActive(false);
                break;
            case (int)ArmySummonBossInfo.AwardState.NotComplete:
                UI_GetAwardBtn.gameObject.SetActive(false);
                UI_AlreadyGet.gameObject.SetActive(false);
                break;
            case (int)ArmySummonBossInfo.AwardState.Completed:
                UI_GetAwardBtn.gameObject.SetActive(false);
                UI_AlreadyGet.gameObject.SetActive(true);
                break;
            default:
                UI_GetAwardBtn.gameObject.SetActive(false);
                UI_AlreadyGet.gameObject.SetActive(false);
                break;
        }

        RefreshStageScroll();

        UI_GetAwardBtn.OnClickCallback = (go) =>
        {
            ArmySummonBossModel.Instance.GetKillReward(currentBossInfo.id, currentBossInfo.baseData.index, currentBossInfo.baseData.stage,()=> 
            {
                // Inside the claim callback the rewards are shown first, then RefreshView rereads
                // currentBossInfo.awardState, then the global event lets ArmySummonBossItem rows
                // recheck their red points.
                CommonGetAwardView awardView = rootView.GetWidgets<CommonGetAwardView>(RootView.ViewInfo.TransfDic["AwardsShow"], rootView.transform);
                awardView.ShowAwards(awardList);
                RefreshView();
                GlobalEvent.dispatch(eEventName.ArmySummonGetAward);
                 //boss击杀领取奖励
            });
        };
    }

    void InitScrolLView(params object[] args)
    {
        // args[0] is the slot index; a new CommonItem is created for the award at that index and
        // stored in nodeList so later updates can reuse it.
        int index = (int)args[0];
        var commonItem = rootView.GetWidgets<CommonItem>(rootView.ViewInfo.TransfDic["CommonItem"], UI_ScrollView.transform);
        ItemUtils.LoadAwardItem(commonItem, awardList[index],
            new GeneralCommonInfo { C_IsClick = true, C_Scroll = true }, (_go, info) =>
            {
            });
        GameObject go = commonItem.gameObject;
        go.SetActive(true);
        UI_ScrollView.nodeList[index] = go;
        // The NGUI scroll position is reset after each new item so the list is laid out from its
        // start.
        UI_ScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    void UpdateScorllView(params object[] args)
    {
        int index = (int)args[0];
        // args[1] is an item GameObject that was already built; only its content is reloaded for
        // the entry at args[0].
        var commonItem = ((GameObject)args[1]).GetComponent<CommonItem>();
        ItemUtils.LoadAwardItem(commonItem, awardList[index],
            new GeneralCommonInfo { C_IsClick = true, C_Scroll = true }, (_go, info) =>
            {
            });
        GameObject go = commonItem.gameObject;
        go.SetActive(true);
    }

    void RefreshStageScroll()
    {
        // cleanAll runs only when nodes exist; awardList is refilled before reLoad so the handlers
        // can index it with any slot below its count.
        if (UI_ScrollView.nodeList != null)
            UI_ScrollView.cleanAll();
        awardList.Clear();
        awardList.AddRange(currentBossInfo.killAwardList);
        UI_ScrollView.reLoad(awardList.Count);
    }
}
