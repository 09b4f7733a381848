/*
 * Shows one row per entry of the guild model's AllDeads dictionary, lets the player re-roll a row
 * for free or for RMB, and previews and claims the combined award of all rows. Start wires the
 * buttons, subscribes to the five o'clock event and calls RefreshView. RefreshView builds the rows
 * through SetData and then calls RefreshAward. A row change goes through ClickChange, which calls
 * the server and then redraws either that row alone or, once free changes run out, the whole view.
 * RefreshAward rebuilds the shared AllAwards list that ClickAward later shows and claims.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class ShakaAllDunWuView : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_ChangeLab;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_Item;

    [ViewComponentBind(ParentPath = "Content/Sv/")]
    public Transform UI_Grid;

    [ViewComponentBind(ParentPath = "Content/Award/")]
    public FUIButton UI_AwardBtn;

    [ViewComponentBind(ParentPath = "Content/Award/")]
    public Transform UI_AwardSv;


    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Summed awards of every row, rebuilt by RefreshAward each time rows change; ClickAward hands
    /// this same list to the award popup, so it reflects the rows as last drawn.
    /// </summary>
    private List<AwardData> AllAwards = new List<AwardData>();
    protected override void Start()
    {
        base.Start();
        UI_Close.OnClickCallback = ClickClose;
        UI_AwardBtn.OnClickCallback = ClickAward;
        // The handler is removed again in OnDestroy; when the event fires the view simply closes.
        GlobalEvent.add(eEventName.TimeToFiveClock, OnTimeRefresh);
        RefreshView();
    }

    private void OnTimeRefresh(object[] args)
    {
        Close();
    }

    private void ClickClose(GameObject arg0)
    {
        // Dispatched without an argument here, while the claim path in ClickAward passes true, so
        // listeners can tell a plain close from a claim.
        GlobalEvent.dispatch(eEventName.SakaChangeCountRefresh);
        Close();
    }

    private void ClickAward(GameObject arg0)
    {
        // The popup opens only after the server confirms the claim, and the model's AllDeads and
        // AllDeadsRMBChange are cleared only when the popup's close callback runs.
        GameNetBase.getNet<SociatySystemNet>().GetAllDeadsAward(() =>
        {
            CommonGetAwardView uiCommon = GetWidgets<CommonGetAwardView>(ViewInfo.DicGet("CommonGetAwardView"), this.transform);
            uiCommon.ShowAwards(AllAwards, () =>
            {
                SociatySystemModel.s_instance.AllDeads.Clear();
                SociatySystemModel.s_instance.AllDeadsRMBChange.Clear();
                GlobalEvent.dispatch(eEventName.SakaChangeCountRefresh, true);
                Close();
            });
        });
    }

    private void RefreshView()
    {
        // Remaining free changes, clamped at zero: with MaxChangeTimes 5 and HadChangedTimes 7 the
        // difference is -2, so 0 is shown.
        int changeCount = (SociatySystemModel.s_instance.MaxChangeTimes - SociatySystemModel.s_instance.HadChangedTimes) > 0
                            ? (SociatySystemModel.s_instance.MaxChangeTimes - SociatySystemModel.s_instance.HadChangedTimes)
                            : 0;
        UI_ChangeLab.text = Lang.get("ShakaEpiphany_Tips4",changeCount);

        // Old rows are removed before rebuilding; each new row is named after its dictionary key
        // so ClickChange can later find it again with UI_Grid.Find(key).
        UI_Grid.TransfClearChilds();
        foreach (var item in SociatySystemModel.s_instance.AllDeads)
        {
            GameObject newGoItem = GameUtils.AddChild(UI_Item, UI_Grid);
            newGoItem.SetActive(true);
            newGoItem.name = item.Key;
            SetData(newGoItem.transform, item.Value, item.Key);
        }
        // Flags the grid to lay out the newly added rows.
        UI_Grid.GetComponent<UIGrid>().repositionNow = true;

        RefreshAward();
    }

    /// <summary>
    /// Fills one row: when CheckAllAreFanWen holds, the cost label and change button are hidden and
    /// the tips shown; otherwise the cost label shows either the free label or the paid price.
    /// </summary>
    private void SetData(Transform go, List<int> deads, string key)
    {
        bool isAllFanwen = SociatySystemModel.s_instance.CheckAllAreFanWen(deads);

        if (isAllFanwen)
        {
            go.Find("Cost").gameObject.SetActive(false);
            go.Find("ChangeBtn").gameObject.SetActive(false);
            go.Find("Tips").gameObject.SetActive(true);
        }
        else
        {
            go.Find("Tips").gameObject.SetActive(false);
            go.Find("ChangeBtn").gameObject.SetActive(true);
            if (SociatySystemModel.s_instance.CheckFreeTimesIsOver())
            {
                // AllDeadsRMBChange[key] throws if the key is missing, so each row key needs an
                // entry there once free changes are over; the price is adjusted by GetFinalCost
                // exactly as in ClickChange, so the shown and the charged price come out the same.
                int cost = SociatySystemModel.s_instance.GetBuyChangeTimesCost(SociatySystemModel.s_instance.AllDeadsRMBChange[key]);
                BaseViewWidgets ub = BaseView.getView<SociatySystemView>().GetShowedWidgets(typeof(ShakaEpiphanyView).Name);
                if (ub != null)//不等于空，说明是从这个界面打开的
                {
                    cost = (ub as ShakaEpiphanyView).GetFinalCost(null, cost);
                }
                ((go.Find("Cost").GetComponent<FUILabel>())).text = cost.ToString(); ;
            }
            else
            {
                ((go.Find("Cost").GetComponent<FUILabel>())).text = Lang.get("TimeSpecial_freeLabel");
            }
            // The closure captures this row's list; SetData runs again after each change with the
            // server's new list, so the button is rebound and later clicks use the new values.
            go.Find("ChangeBtn").GetComponent<FUIButton>().OnClickCallback = (args) => { ClickChange(deads, key); };
        }
        ((go.Find("Label").GetComponent<FUILabel>())).text = Lang.get("ShakaEpiphany_Tips8",key);

        // Sort then Reverse orders the values descending, e.g. [1,3,2] becomes [3,2,1]; the list
        // passed in is changed in place, which for rows built by RefreshView is the model's own
        // list.
        deads.Sort();
        deads.Reverse();

        // Each index needs a child named by that number under Root, such as Root/0 and Root/1, or
        // Find returns null and the sprite access throws.
        for (int i = 0; i < deads.Count; i++)
        {
            go.Find("Root/" + i).GetComponent<UISprite>().spriteName = SociatySystemModel.s_instance.getbeadsName(deads[i]);
        }
    }

    /// <summary>
    /// Refuses with a tip when CheckAllAreFanWen holds. Past the free changes it prices the change
    /// as SetData does, stops with a tip when RMB is short, asks for confirmation, and only after
    /// the server answers deducts the RMB and redraws the row and awards. A free change instead
    /// recounts the remaining free changes after the server answers.
    /// </summary>
    private void ClickChange(List<int> deads, string key)
    {
        if (SociatySystemModel.s_instance.CheckAllAreFanWen(deads))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_499"));
            return;
        }
        if (SociatySystemModel.s_instance.CheckFreeTimesIsOver())
        {
            int cost = SociatySystemModel.s_instance.GetBuyChangeTimesCost(SociatySystemModel.s_instance.AllDeadsRMBChange[key]);
            BaseViewWidgets ub = BaseView.getView<SociatySystemView>().GetShowedWidgets(typeof(ShakaEpiphanyView).Name);
            if (ub != null)//不等于空，说明是从这个界面打开的
            {
                cost = (ub as ShakaEpiphanyView).GetFinalCost(null, cost);
            }
            if (UserInfoModel.inst.RMB < cost)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
                return;
            }
            GameUtils.RmbConsumeDoubleTips(cost, () =>
                {
                    GameNetBase.getNet<SociatySystemNet>().ChangeDeads(key.ToInt(), (infos) =>
                    {
                        // RMB is deducted on the client only inside the server callback, using the
                        // cost computed before the request.
                        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, cost);
                        SetData(UI_Grid.Find(key), infos, key);
                        RefreshAward();
                    });
                });
        }

        else
        {
            GameNetBase.getNet<SociatySystemNet>().ChangeDeads(key.ToInt(), (infos) =>
            {
                int hadChangeCount = (SociatySystemModel.s_instance.MaxChangeTimes - SociatySystemModel.s_instance.HadChangedTimes) > 0
                                   ? (SociatySystemModel.s_instance.MaxChangeTimes - SociatySystemModel.s_instance.HadChangedTimes)
                                   : 0;
                // When this change used the last free one, the whole view is rebuilt so every row
                // switches from the free label to its paid price; otherwise only this row, the
                // award list and the counter are updated.
                if(hadChangeCount <= 0)
                {
                    RefreshView();
                    return;
                }
                SetData(UI_Grid.Find(key), infos, key);
                RefreshAward();
                UI_ChangeLab.text = Lang.get("ShakaEpiphany_Tips4", hadChangeCount);
            });
        }
    }

    /// <summary>
    /// For each row, counts the entries equal to 1, picks the award config for that count through
    /// GetConfigByCount and merges its awards into AllAwards, then shows one item per merged award.
    /// Example: a row [1,1,3] gives a count of 2, so the config for 2 is used.
    /// </summary>
    private void RefreshAward()
    {
        AllAwards.Clear();
        UI_AwardSv.TransfClearChilds();
        foreach (var keyListItem in SociatySystemModel.s_instance.AllDeads.Values)
        {
            int num = 0;
            for (int i = 0; i < keyListItem.Count; i++)
            {
                if (keyListItem[i] == 1) num++;
            }
            SociatyShakaAwardConfig config = SociatySystemModel.s_instance.GetConfigByCount(num);
            for (int i = 0; i < config.awards.Length; i++)
            {
                AwardData av = Utils.FormatCfgAward(config.awards[i]);
                MergeAward(ref AllAwards, av);
            }
        }

        for (int i = 0; i < AllAwards.Count; i++)
        {
            // Item widgets are created fresh each time; the previous ones were removed by
            // TransfClearChilds above.
            CommonItem ui = GetWidgets<CommonItem>(ViewInfo.DicGet("CommonItem"), UI_AwardSv);
            ItemUtils.LoadAwardItem(ui, AllAwards[i], new GeneralCommonInfo() { C_Scroll = true, C_ShowNum = true, C_Size = 0.8f }, (go, info) =>
            {
            });
        }
        UI_AwardSv.GetComponent<UIGrid>().repositionNow = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Pairs with the subscription in Start so the event no longer reaches a destroyed view.
        GlobalEvent.remove(eEventName.TimeToFiveClock, OnTimeRefresh);
    }

    /// <summary>
    /// Adds award to awards, or adds its count onto an existing entry of the same kind: role_money
    /// and army_money merge with any entry of their type, prop only with an entry of the same item
    /// sid. Any other award type matches no case and is not added. Merging changes mCount on the
    /// entry already in the list, e.g. 100 then 50 role_money leaves one entry of 150.
    /// </summary>
    private void MergeAward(ref List<AwardData> awards, AwardData award)
    {
        bool isAdd = false;
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                foreach (AwardData item in awards)
                {
                    if (item.mAwardType == AwardType.role_money)
                    {
                        item.mCount += award.mCount;
                        isAdd = true;
                        break;
                    }
                }
                if (!isAdd) awards.Add(award);
                break;
            case AwardType.prop:
                foreach (AwardData item in awards)
                {
                    if (item.mAwardType == AwardType.prop && item.mItemData.sid == award.mItemData.sid)
                    {
                        item.mCount += award.mCount;
                        isAdd = true;
                        break;
                    }
                }
                if (!isAdd) awards.Add(award);
                break;
            case AwardType.army_money:
                foreach (AwardData item in awards)
                {
                    if (item.mAwardType == AwardType.army_money)
                    {
                        item.mCount += award.mCount;
                        isAdd = true;
                        break;
                    }
                }
                if (!isAdd) awards.Add(award);
                break;
        }
    }
}
