/*
 * Shows one stage of a summonable boss as a list row: the stage label, a summon button whose state
 * depends on summon status, required level and the highest stage already killed, and a scroll list
 * of the items this stage consumes. Each consumed item is tinted red when the held amount falls
 * short. InitBossStageItem looks up the boss info by ID and stores the root and parent summon
 * views. It then calls RefreshView, which sets up the button and rebuilds consumeList through
 * RefreshConsumeScroll; the scroll view calls InitFuiScrollView or UpdateFuiScrollView for each
 * row index, and these read that shared list. Clicking summon repeats the checks, asks for
 * confirmation, sends the request and, once the server answers, opens the boss detail view and
 * closes this row and the parent view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 召唤Boss阶段列表
/// </summary>
public class ArmySummonBossStage : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "Stage")]
    public FUILabel UI_Stage;

    //物品列表
    [ViewComponentBind(AbsolutePath = "ScrollRoot/ScrollView")]
    public FUIScrollView UI_FScrollView;
    /// <summary>
    /// Bound to the same path as UI_FScrollView, so both components sit on one object.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "ScrollRoot/ScrollView")]
    public UIScrollView UI_ScrollView;

    [ViewComponentBind(AbsolutePath = "SummonBtn")]
    public FUIButton UI_SummonBtn;
    [ViewComponentBind(AbsolutePath = "SummonBtn/Label")]
    public FUILabel UI_BtnDesc;

    /// <summary>
    /// Template object taken from the root view's TransfDic under "SummonBossInfoView"; after a
    /// summon it is the source for the detail widget.
    /// </summary>
    private GameObject bossDetailGameObj;

    /// <summary>
    /// Set only by InitBossStageItem; every other method reads it without a null check, so they
    /// must run only after a successful lookup.
    /// </summary>
    private ArmySummonBossInfo currentBossInfo;

    private ArmySummonBossView rootView;

    private ArmySummonBossSummonView summonView;

    /// <summary>
    /// Row-indexed copy of currentBossInfo.consumeList; RefreshConsumeScroll fills it before reLoad
    /// so row indexes 0..Count-1 are valid in the scroll callbacks.
    /// </summary>
    private List<AwardData> consumeList;

    /// <summary>
    /// 初始化硬编码UI对象
    /// </summary>
    public override void Init()
    {
        base.Init();
        // Created once here and cleared on each refresh, so the scroll callbacks always see the
        // same list object.
        consumeList = new List<AwardData>();
    }

    protected override void OnDestroy()
    {
        // Removes the handlers added in InitBossStageItem so the scroll view stops calling into
        // this destroyed widget.
        UI_FScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_FScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        base.OnDestroy();
    }

    /// <summary>
    /// 初始化召唤Boss详细界面  
    /// </summary>
    public void InitBossStageItem(string itemID, ArmySummonBossView rootView, ArmySummonBossSummonView summonView)
    {
        // An empty ID does nothing; the row keeps whatever it showed before.
        if (string.IsNullOrEmpty(itemID))
        {

        }
        else
        {
            // A failed lookup returns here before rootView and summonView are stored, so those
            // fields keep their earlier values.
            currentBossInfo = null;
            currentBossInfo = ArmySummonBossModel.Instance.GetBossInfoWithID(itemID);
            if (null == currentBossInfo)
                return;
            this.rootView = rootView;
            this.summonView = summonView;
            this.bossDetailGameObj = rootView.ViewInfo.TransfDic["SummonBossInfoView"].gameObject;
            this.bossDetailGameObj.SetActive(true);


            // RefreshView runs before the scroll handlers are added on each call.
            RefreshView();
            UI_FScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
            UI_FScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        }
    }

    private void RefreshView()
    {
        UI_Stage.text = Lang.get("ArmyTrial_BossStage", currentBossInfo.baseData.stage);
        // The button starts Normal with the Tips05 text; each later check can only disable it, so
        // any single failing condition leaves it disabled.
        UI_SummonBtn.SetButtonState(UIButtonColor.State.Normal, false);
        UI_BtnDesc.text = Lang.get("ArmyTrial_SummonBoss_Tips05");
        // A boss summoned but in Failure status stays summonable; any other summoned status
        // disables the button and switches the label to Tips12.
        if (currentBossInfo.alreadySummon && currentBossInfo.currentStatus != ArmySummonBossInfo.SummonBossStatus.Failure)
        {
            UI_SummonBtn.SetButtonState(UIButtonColor.State.Disabled, false);
            UI_BtnDesc.text = Lang.get("ArmyTrial_SummonBoss_Tips12");
        }

        // A required level above SociatyLv disables the button but leaves the label text
        // unchanged.
        if (currentBossInfo.baseData.conditionLv > SociatySystemModel.s_instance.SociatyLv)
        {
            UI_SummonBtn.SetButtonState(UIButtonColor.State.Disabled, false);
        }

        List<int> stageList = new List<int>();
        // Killed stages are keyed by the boss index as a string; the out value replaces the new
        // list created above.
        if (ArmySummonBossModel.Instance.m_AlreadyKilledList.TryGetValue(currentBossInfo.baseData.index.ToString(), out stageList))
        {
            int bigger = 0;
            for (int i = 0; i < stageList.Count; i++)
            {
                bigger = stageList[i] > bigger ? stageList[i] : bigger;
            }

            // Only the stage right after the highest killed one is open. Example: killed stages
            // {1, 2} give bigger = 2, so stage 3 stays enabled and stage 4 is disabled.
            if (currentBossInfo.baseData.stage > bigger + 1)
            {
                UI_SummonBtn.SetButtonState(UIButtonColor.State.Disabled, false);
            }
        }
        else
        {
            // With no kill record only stage 1 can be summoned.
            if (currentBossInfo.baseData.stage > 1)
            {
                UI_SummonBtn.SetButtonState(UIButtonColor.State.Disabled, false);
            }
        }

        // Hides the tip popup shared through ArmyTrialView so a tip from an earlier press does not
        // stay open after the row refreshes.
        ArmtTrialItemTipsView tip = BaseView.getView<ArmyTrialView>().TipsView;
        if (tip != null)
        {
            tip.gameObject.SetActive(false);
        }
        // Assigning replaces any earlier callback, so repeated refreshes do not stack click
        // handlers.
        UI_SummonBtn.OnClickCallback = OnclickSummonBtn;
        RefreshConsumeScroll();
    }

    /// <summary>
    /// 召唤按钮回调
    /// </summary>
    void OnclickSummonBtn(GameObject gameObj)
    {
        // The click repeats the RefreshView checks and reports each failure as a small tip instead
        // of opening the confirmation.
        if (currentBossInfo.baseData.conditionLv > SociatySystemModel.s_instance.SociatyLv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Summon_army_level_err"));
            return;
        }
        //验证是否已经有进行的召唤boss
        foreach (var item in ArmySummonBossModel.Instance.m_SummonBossDic)
        {
            // Any boss in the whole dictionary that is Fighting blocks summoning, not just one
            // with this index; the loop stops at the first matching entry.
            if (item.Value.currentStatus == ArmySummonBossInfo.SummonBossStatus.Fighting)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_BtnState_AlreadySummon"));
                return;
            }

            else if (item.Value.baseData.index == currentBossInfo.baseData.index && currentBossInfo.currentStatus == ArmySummonBossInfo.SummonBossStatus.Defeat)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_BtnState_AlreadyKill"));
                return;
            }
        }

        //检验是否可挑战该阶段(和先决条件)
        List<int> stageList = new List<int>();
        // Same highest-killed-stage rule as RefreshView, with 0 when there is no kill record, so
        // only stage 1 passes then.
        int bigger = 0;
        if (ArmySummonBossModel.Instance.m_AlreadyKilledList.TryGetValue(currentBossInfo.baseData.index.ToString(), out stageList))
        {
            for (int i = 0; i < stageList.Count; i++)
            {
                bigger = stageList[i] > bigger ? stageList[i] : bigger;
            }
        }
        else
        {
            bigger = 0;
        }

        // A stage beyond bigger + 1 only shows a tip; no confirmation box opens.
        if (currentBossInfo.baseData.stage > bigger + 1)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_BtnState_Stage"));
        }
        else
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                callback = (type, args) =>
                {
                    // A button type of 0 closes the box; any other value counts as confirming the
                    // summon.
                    if (type == 0)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                    }
                    else
                    {
                        // On a successful summon the boss info for the same id, index and stage is
                        // fetched again. Then the detail widget is built from bossDetailGameObj
                        // under the root's widget root, the root view is reinitialised, the parent
                        // summon view is closed and RefreshSummonTimes is broadcast.
                        ArmySummonBossModel.Instance.SummonBoss(currentBossInfo.id, currentBossInfo.baseData.index, currentBossInfo.baseData.stage, () =>
                        {
                            ArmySummonBossModel.Instance.GetBossInfo(currentBossInfo.id, currentBossInfo.baseData.index, currentBossInfo.baseData.stage, () =>
                            {
                                ArmySummonBossInfoView bossDetailView = rootView.GetWidgets<ArmySummonBossInfoView>(bossDetailGameObj.transform, rootView.UI_WidgetRoot);
                                bossDetailView.InitSummonBossInfo(currentBossInfo.id, rootView);
                                bossDetailView.gameObject.SetActive(true);
                                rootView.InitView();
                                summonView.Close();
                                GlobalEvent.dispatch(eEventName.RefreshSummonTimes);
                            });
                        });
                        // Close runs right after the request is sent; the callbacks above still
                        // rely on the captured fields currentBossInfo, rootView, summonView and
                        // bossDetailGameObj.
                        Close();
                    }
                    //客户端数据立马刷新
                    RefreshView();
                    // Runs after both cancel and confirm. On confirm it runs before the server
                    // replies, using whatever the model holds at that moment; the parent refresh
                    // rebuilds its stage rows.
                    summonView.RefreshView();

                },
                title = Lang.get("ArmyTrial_Confirm_Title"),
                btns = Lang.get("ArmyTrial_Confirm_Btn"),
                content = Lang.get("ArmyTrial_Confirm_Content", currentBossInfo.baseData.name, string.Format(Lang.get("ArmyTrial_BossStage", currentBossInfo.baseData.stage)), currentBossInfo.baseData.duration)
            });

    }

    /// <summary>
    /// 初始化消耗list
    /// </summary>
    private void InitFuiScrollView(params object[] args)
    {
        // args[0] is the row index into consumeList; each call builds a new CommonItem from the
        // root's "CommonItem" template under this scroll view.
        int index = (int)args[0];
        var commonItem = rootView.GetWidgets<CommonItem>(rootView.ViewInfo.TransfDic["CommonItem"], UI_FScrollView.transform);
        bool isLack = false;
        // A row is red when the stage needs more item kinds than the player holds in total, when
        // the item is not held, or when the held count is below the cost. Example: cost 3, held 2
        // gives red. Because the first test compares list lengths, it can mark every row red at
        // once.
        if (currentBossInfo.consumeList.Count > ArmySummonBossModel.Instance.m_HaveConsumeList.Count)
        {
            isLack = true;
        }
        List<string> haveConsumeIDList = new List<string>();
        for (int i = 0; i < ArmySummonBossModel.Instance.m_HaveConsumeList.Count; i++)
        {
            haveConsumeIDList.Add(ArmySummonBossModel.Instance.m_HaveConsumeList[i].mItemData.baseData.id);
            if (ArmySummonBossModel.Instance.m_HaveConsumeList[i].mItemData.baseData.id.Equals(consumeList[index].mItemData.baseData.id))
            {
                if (ArmySummonBossModel.Instance.m_HaveConsumeList[i].mCount < consumeList[index].mCount)
                    isLack = true;
            }
        }
        if (!haveConsumeIDList.Contains(consumeList[index].mItemData.baseData.id))
        {
            isLack = true;
        }
        // The required count is cast to int for display.
        var commonItemInfo = new CommonItemInfo(consumeList[index].mItemData.baseData, (int)consumeList[index].mCount, "");
        commonItemInfo.C_IsClick = true;
        commonItemInfo.I_NumColor = isLack ? "[ff0000]" : "[ffffff]";
        commonItem.InitCommonItem(CommonItemType.ITEM, commonItemInfo);
        GameObject go2 = commonItem.gameObject;

        // The tip's award starts at count 0 and takes the held count if the item is found, so the
        // tip shows what the player owns rather than the cost.
        var award = new AwardData(consumeList[index].mItemData.sid, 0, AwardType.prop);
        for (int i = 0; i < ArmySummonBossModel.Instance.m_HaveConsumeList.Count; i++)
        {
            if (award.mItemData.baseData.id == ArmySummonBossModel.Instance.m_HaveConsumeList[i].mItemData.baseData.id)
            {
                award.mCount = ArmySummonBossModel.Instance.m_HaveConsumeList[i].mCount;
                break;
            }
        }
        //点击回调
        go2.GetComponentInChildren<FUIButton>().onPressCallBack = (item, b) =>
        {
            // b is the press state; the tip widget is created lazily once and stored on
            // ArmyTrialView, so all rows share it.
            var view = BaseView.getView<ArmyTrialView>();
            if (view.TipsView == null)
            {
                view.TipsView = view.GetWidgets<ArmtTrialItemTipsView>(ViewInfo.DicGet("Tips"), view.transform);
                view.TipsView.gameObject.SetActive(false);
            }
            if (b)
            {
                // While pressed, the tip is moved under the fifth ancestor of the row and placed
                // at the third ancestor's local position offset by (-90, +150). On release it goes
                // back under ArmyTrialView at the origin, hidden.
                Vector3 pos = go2.transform.parent.parent.parent.localPosition;
                view.TipsView.transform.parent = go2.transform.parent.parent.parent.parent.parent;
                view.TipsView.transform.localPosition = new Vector3(pos.x - 90, pos.y + 150, 0);
                view.TipsView.gameObject.SetActive(true);
                view.TipsView.InitData(award, true);
            }
            else
            {
                view.TipsView.transform.parent = view.transform;
                view.TipsView.transform.localPosition = Vector3.zero;
                view.TipsView.gameObject.SetActive(false);
            }
        };
        go2.SetActive(true);
        // Stores the row so the scroll view can hand it back later; ResetPosition snaps the list
        // back after each new row.
        UI_FScrollView.nodeList[index] = go2;
        UI_FScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 刷新消耗道具列表
    /// </summary>
    private void UpdateFuiScrollView(params object[] args)
    {
        // Same shortage and tip logic as InitFuiScrollView, but it does not reset the scroll
        // position; it also builds a new CommonItem instead of using any object passed in args.
        int index = (int)args[0];
        var commonItem = rootView.GetWidgets<CommonItem>(rootView.ViewInfo.TransfDic["CommonItem"], UI_FScrollView.transform);
        bool isLack = false;
        if (currentBossInfo.consumeList.Count > ArmySummonBossModel.Instance.m_HaveConsumeList.Count)
        {
            isLack = true;
        }
        List<string> haveConsumeIDList = new List<string>();
        for (int i = 0; i < ArmySummonBossModel.Instance.m_HaveConsumeList.Count; i++)
        {
            haveConsumeIDList.Add(ArmySummonBossModel.Instance.m_HaveConsumeList[i].mItemData.baseData.id);
            if (ArmySummonBossModel.Instance.m_HaveConsumeList[i].mItemData.baseData.id.Equals(consumeList[index].mItemData.baseData.id))
            {
                if (ArmySummonBossModel.Instance.m_HaveConsumeList[i].mCount < consumeList[index].mCount)
                    isLack = true;
            }
        }
        if (!haveConsumeIDList.Contains(consumeList[index].mItemData.baseData.id))
        {
            isLack = true;
        }
        var commonItemInfo = new CommonItemInfo(consumeList[index].mItemData.baseData, (int)consumeList[index].mCount, "");
        commonItemInfo.C_IsClick = true;
        commonItemInfo.I_NumColor = isLack ? "[ff0000]" : "[ffffff]";
        commonItem.InitCommonItem(CommonItemType.ITEM, commonItemInfo);
        GameObject go2 = commonItem.gameObject;

        var award = new AwardData(consumeList[index].mItemData.sid, 0, AwardType.prop);
        for (int i = 0; i < ArmySummonBossModel.Instance.m_HaveConsumeList.Count; i++)
        {
            if (award.mItemData.baseData.id == ArmySummonBossModel.Instance.m_HaveConsumeList[i].mItemData.baseData.id)
            {
                award.mCount = ArmySummonBossModel.Instance.m_HaveConsumeList[i].mCount;
                break;
            }
        }
        //点击回调
        go2.GetComponentInChildren<FUIButton>().onPressCallBack = (item, b) =>
        {
            var view = BaseView.getView<ArmyTrialView>();
            if (view.TipsView == null)
            {
                view.TipsView = view.GetWidgets<ArmtTrialItemTipsView>(ViewInfo.DicGet("Tips"), view.transform);
                view.TipsView.gameObject.SetActive(false);
            }
            if (b)
            {
                Vector3 pos = go2.transform.parent.parent.parent.localPosition;
                view.TipsView.transform.parent = go2.transform.parent.parent.parent.parent.parent;
                view.TipsView.transform.localPosition = new Vector3(pos.x - 90, pos.y + 150, 0);
                view.TipsView.gameObject.SetActive(true);

                view.TipsView.InitData(award, true);
            }
            else
            {

                view.TipsView.transform.parent = view.transform;
                view.TipsView.transform.localPosition = Vector3.zero;
                view.TipsView.gameObject.SetActive(false);
            }
        };
        go2.SetActive(true);
        UI_FScrollView.nodeList[index] = go2;
    }

    /// <summary>
    /// 刷新消耗道具列表
    /// </summary>
    private void RefreshConsumeScroll()
    {
        // Existing rows are cleared only when the node list exists.
        if (UI_FScrollView.nodeList != null)
        {
            UI_FScrollView.cleanAll();
        }
        consumeList.Clear();
        for (int i = 0; i < currentBossInfo.consumeList.Count; i++)
        {
            consumeList.Add(currentBossInfo.consumeList[i]);
        }
        // A stage with no consumables reloads with zero rows.
        UI_FScrollView.reLoad(consumeList.Count);
    }
}
