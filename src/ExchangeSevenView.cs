/*
 * Shows one day's page of a seven-day activity: a scrollable table of exchange rows built from
 * ActivitySevenDayData, plus a separate button for the day's offer. Load sorts and stores the
 * list, config and day, and RefreshLoad reuses them, so Load must run first. RefreshLoad also runs
 * when the ActivitySevendayRefresh event fires or when a row's claim completes. Rows are built
 * through nested AsyncCombiner instances: each reward icon finishes a handle for its item table,
 * each table finishes its row, and the rows together lead to Finish on ActivitySevenDayView. The
 * today button opens an OpenBoxView parented under this view, and that popup calls back into
 * SetToDayShow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ExchangeSevenView: BaseViewWidgets
{
    /// <summary>
    /// Hidden row template; CommonInitListItem clones it under the table when there are more
    /// entries than existing rows.
    /// </summary>
    private GameObject Item;
    private Transform mAwardItem;
	/// <summary>
	/// Template for the marker placed between cost icons and reward icons in smallType 12 rows.
	/// </summary>
	private GameObject to;
    private FUILabel time;
    private FUIButton mToDay;
    private FUILabel mToDayEveryDay;
    private FUILabel mToDayDiscount;
    private FUILabel mToDayRmb;
    private GameObject mToDayHasBuy;
    private FUILabel mToDayLabel;

    private FUILabel mdesc;
    private UIScrollView scroll;
    private UITable mTable;
    private FUITexture title;
    private FUITexture heroIcon;

    private List<ActivitySevenDayData> activityList;
    private ActivitySevenDayTypeConfig activityTypeConfig;

    private int mDay;
    /// <summary>
    /// Optional callback, which may be null. It runs after the today button is refreshed and after
    /// a row is claimed.
    /// </summary>
    public CallBack redPointCheck;
    /// <summary>
    /// Local position of the scroll view captured in Awake and restored by InitExChangeTable after
    /// every rebuild.
    /// </summary>
    private Vector3 mScrollVewPos;
    protected override void Awake()
    {
        base.Awake();
        mAwardItem = ViewInfo.TransfDic["Item"];
        time = Utils.FindObj<FUILabel>(this.transform, "time");
        Item = Utils.FindObj<Transform>(this.transform, "item").gameObject;
        Item.SetActive(false);
		to = Utils.FindObj<Transform>(this.transform, "to").gameObject;
        scroll = Utils.FindObj<UIScrollView>(this.transform, "Scroll");
        mTable = Utils.FindObj<UITable>(this.transform, "Scroll/Table");
        title = Utils.FindObj<FUITexture>(this.transform, "Tittle");
        heroIcon = Utils.FindObj<FUITexture>(this.transform, "heroIcon");
        mdesc = Utils.FindObj<FUILabel>(this.transform, "desc/Label");
        mToDay = Utils.FindObj<FUIButton>(this.transform, "toDay");
        mToDayEveryDay = Utils.FindObj<FUILabel>(mToDay.transform, "EveryDay");
        mToDayDiscount = Utils.FindObj<FUILabel>(mToDayEveryDay.transform, "Discount");
        mToDayRmb = Utils.FindObj<FUILabel>(mToDayEveryDay.transform, "Rmb");
        mToDayHasBuy = Utils.FindObj<Transform>(mToDay.transform, "HasBuy").gameObject;
        mToDayLabel = Utils.FindObj<FUILabel>(mToDay.transform, "Label");
        mScrollVewPos = scroll.transform.localPosition;
    }
    protected override void Start()
    {
        base.Start();
        mToDay.OnClickCallback = OnToDayClick;
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ActivitySevendayRefresh, OnRefresh);
    }

    private void OnRefresh(params object[] args)
    {
        RefreshLoad();
    }

    private void OnToDayClick(GameObject obj)
    {
        // Does nothing when the model has no entry for mDay, or when the entry's state is 2, the
        // state in which SetToDayShow shows the HasBuy marker.
        ActivitySevenDayData data = ActivitySevenDayModel.inst.GetActivitySevenDayDataByToDay(mDay);
        if (data != null)
        {
            if (data.state == 2)
            {
                return;
            }
            // The popup is parented under this view's transform, which lets OpenBoxView find this
            // component through its parent after a purchase.
            OpenBoxView view = GetWidgets<OpenBoxView>(ParentView.ViewInfo.TransfDic["OpenBoxView"], this.transform);
            view.data = data;
        }
    }

    public void Load(List<ActivitySevenDayData> act, ActivitySevenDayTypeConfig actTypeConfig, int day)
    {
        // Orders by Sort rank, then by numeric id. For example, entries with states 2, 0 and 1 and
        // ids 3, 1 and 2 come out as id 2 (state 1), id 1 (state 0), then id 3 (state 2).
        act = act.OrderBy(node => Sort(node)).ThenBy(node => node.id.ToInt()).ToList();

        activityList = act;
        activityTypeConfig = actTypeConfig;
        mDay = day;
        time.text = ActivitySevenDayModel.inst.GetActivityTime();
        mdesc.text = activityTypeConfig.desc;
        InitExChangeTable(activityList);
        SetToDayShow();
    }

    public void RefreshLoad()
    {
        // Applies the same ordering as Load to the stored list, so state changes made by claims
        // move rows; activityTypeConfig must already be set by Load.
        activityList = activityList.OrderBy(node => Sort(node)).ThenBy(node => node.id.ToInt()).ToList();

        time.text = ActivitySevenDayModel.inst.GetActivityTime();
        mdesc.text = activityTypeConfig.desc;
        InitExChangeTable(activityList);
        SetToDayShow();
    }
    /// <summary>
    /// Rank used for ordering: state 1 goes first (0), state 2 goes last (2), and any other state
    /// falls in between (1).
    /// </summary>
    private int Sort(ActivitySevenDayData dat)
    {
        if (dat.state == 2)
            return 2;
        else if (dat.state == 1)
            return 0;
        return 1;
    }
    public void SetToDayShow()
    {
        ActivitySevenDayData data = ActivitySevenDayModel.inst.GetActivitySevenDayDataByToDay(mDay);
        // With no data for mDay the button is hidden, but the EveryDay label keeps its old text
        // and the config lookup below still runs for mDay.
        mToDay.gameObject.SetActive(data != null);
        if (data != null && data.state == 2)
        {
            mToDayHasBuy.SetActive(true);
        }
        else
        {
            mToDayHasBuy.SetActive(false);
        }
        if (data != null)
        {
            mToDayEveryDay.text = data.baseData.desc;            
        }
        ActivitySevenDayEveryDayRewardConfig staticData = GameConfig.get<ActivitySevenDayEveryDayRewardConfig>(mDay.ToString());
        mToDayDiscount.text = staticData.discount.ToString();
        mToDayRmb.text = staticData.rmb.ToString();
        mToDayLabel.text = staticData.name;
        if (redPointCheck != null) redPointCheck();
    }

    /// <summary>
    /// Reuses existing children before cloning. With 5 children and 3 entries, rows 0-2 are filled
    /// and rows 3-4 are hidden; with 3 children and 5 entries, rows 0-2 are filled and two Item
    /// clones are added. Each filled row gets its own handle from the combiner.
    /// </summary>
    public void CommonInitListItem(AsyncCombiner combiner, Transform gridOrTable, List<ActivitySevenDayData> datas, CallBack<ActivitySevenDayData, Transform, AsyncCombiner.AsyncHandle> call)
    {
        int childCount = gridOrTable.childCount;
        if (childCount >= datas.Count)
        {
            for (int i = 0; i < childCount; i++)
            {
                Transform t = gridOrTable.GetChild(i);
                if (i < datas.Count)
                {
                    if (!t.gameObject.activeSelf) t.gameObject.SetActive(true);
                    call(datas[i], t, combiner.CreateAsyncHandle());
                }                   
                else
                {
                    t.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < datas.Count; i++)
            {
                if (i < childCount)
                {
                    Transform t = gridOrTable.GetChild(i);
                    if (!t.gameObject.activeSelf) t.gameObject.SetActive(true);
                    call(datas[i], t, combiner.CreateAsyncHandle());
                }
                else
                {
                    // The template is kept inactive, so the clone has to be activated explicitly.
                    GameObject obj = NGUITools.AddChild(gridOrTable.gameObject, Item);
                    obj.SetActive(true);
                    call(datas[i], obj.transform, combiner.CreateAsyncHandle());
                }
            }
        }
    }

        // 兑换格子
    private void InitExChangeTable(List<ActivitySevenDayData> exChanges)
    {
        AsyncCombiner combiner = new AsyncCombiner();
        // Registered before any handle is created. CommonInitListItem creates one handle per row,
        // and RefreshAsyncHandles runs only after all of them exist.
        combiner.AddCompletionCall(() =>
        {
            ActivitySevenDayView view = BaseView.getView<ActivitySevenDayView>();
            view.Finish();
        }
        );
        CommonInitListItem(combiner,mTable.transform,exChanges,InitOneChangeItem);
        // Removing an NGUI SpringPanel stops it from animating the panel away from the reset
        // position set below.
        if (scroll.GetComponent<SpringPanel>()) UnityEngine.Object.Destroy(scroll.GetComponent<SpringPanel>());
        mTable.repositionNow = true;
        scroll.ResetPosition();
        // Clip offset and local position are reset together, using the position saved in Awake, so
        // the list starts at the top.
        scroll.GetComponent<UIPanel>().clipOffset = Vector3.zero;
        scroll.transform.localPosition = mScrollVewPos;

        combiner.RefreshAsyncHandles();
    }

    private void InitOneChangeItem(ActivitySevenDayData exChangeData, Transform exChangeItem, AsyncCombiner.AsyncHandle handle)
    {
        // Row-level combiner whose completion finishes the row's handle once the item table's
        // handle finishes.
        AsyncCombiner combiner2 = new AsyncCombiner();
        combiner2.AddCompletionCall(handle.Finish);

        // Rows are reused across rebuilds, so the name, active state and button binding are
        // reapplied every time.
        exChangeItem.name = exChangeData.id;
        exChangeItem.gameObject.SetActive(true);


        // This callback runs after a claim through this row's button. It shows the model's awards,
        // rebinds the button without a callback, updates the red point and rebuilds the whole list
        // in the new order.
        ActivitySevenDayModel.inst.CheckBtn(exChangeItem.gameObject,
            exChangeData,
            true,
            () =>
            {
                CommonGetAwardView getView = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], this.transform);
                getView.ShowAwards(ActivitySevenDayModel.inst.Awards);
                ActivitySevenDayModel.inst.CheckBtn(exChangeItem.gameObject, exChangeData, true);
                if (redPointCheck != null) redPointCheck();
                RefreshLoad();
            }
            );

        var table = exChangeItem.GetComponentInChildren<UITable>();
        // Clears the icons left from this reused row's previous binding before new ones are added.
        Utils.clearChild(table.transform);

        InitItemTable(exChangeData, table, combiner2.CreateAsyncHandle());

        combiner2.RefreshAsyncHandles();
    }

    private void InitItemTable(ActivitySevenDayData exChange,UITable table,AsyncCombiner.AsyncHandle handle)
    {
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(handle.Finish);

        // smallType 12 rows show cost entries, then a clone of the to marker, then rewards; other
        // rows show rewards only.
        bool isdh = exChange.baseData.smallType.ToInt().Equals(12);

        if (isdh)
        {
            for (int j = 0; j < exChange.baseData.consume.Length; j++)
            {
                // Cost icons are built with isDH set to true so they display owned versus required
                // amounts.
                InitstanceObj(exChange.baseData.consume[j], table,isdh, combiner.CreateAsyncHandle());
            }

			GameObject obj = NGUITools.AddChild (table.gameObject, to);
			obj.SetActive (true);

            #region -----物品奖励-----
            for (int i = 0; i < exChange.baseData.awards.Length; i++)
            {
                InitstanceObj(exChange.baseData.awards[i], table,false, combiner.CreateAsyncHandle());
            }
            #endregion
        }
        else
        {
            for (int i = 0; i < exChange.baseData.awards.Length; i++)
            {
                InitstanceObj(exChange.baseData.awards[i], table,isdh, combiner.CreateAsyncHandle());
            }
        }

        // Requests a new NGUI layout of the table, since its children have just changed.
        table.repositionNow = true;
        combiner.RefreshAsyncHandles();
    }

    private void InitstanceObj(string[] awards, UITable table,bool isDH, AsyncCombiner.AsyncHandle handle)
    {
        // Each entry is a string array: [0] is a Def.GoodsResType name parsed with Enum.Parse, [1]
        // is the item sid and [2] is the amount.
        CommonItem cItem = GetWidgets<CommonItem>(mAwardItem, table.transform);
        string custoStr = "";

        switch ((Def.GoodsResType)System.Enum.Parse(typeof(Def.GoodsResType), awards[0]))
        {
            case Def.GoodsResType.money:
                // For costs the label shows owned/required, with the owned count wrapped in an
                // NGUI color tag when it is short. For example, Gold 50 against 100 gives the
                // tagged 50 followed by /100, while Gold 150 gives 150/100. Rewards show just the
                // amount.
                custoStr = isDH
                    ? (UserInfoModel.inst.Gold < awards[2].ToInt() ? "[92311B]" + UserInfoModel.inst.Gold + "[-]" + "/" + awards[2] : UserInfoModel.inst.Gold + "/" + awards[2])
                    : awards[2];
                break;
            case Def.GoodsResType.rmb:
                custoStr = isDH
                    ? (UserInfoModel.inst.RMB < awards[2].ToInt() ? "[92311B]" + UserInfoModel.inst.RMB + "[-]" + "/" + awards[2] : UserInfoModel.inst.RMB + "/" + awards[2])
                    : awards[2];
                break;
            case Def.GoodsResType.item:
                ItemData item = BagModel.inst.GetItemBySid(awards[1]);
				if (isDH) {
					if (item != null && item.count >= Utils.StrToInt(awards [2])) {
						custoStr = item.count + "/" + awards [2];
					} else {
						// An item that is short shows the tinted owned count, or 0 when none is held.
						custoStr =  "[92311B]" + (item != null ? item.count : 0) + "[-]" + "/" + awards [2];
					}
				}
                else {
					custoStr = awards [2];
				}
                break;
			case Def.GoodsResType.coinArena:
			// These types show just the amount; types not listed here keep an empty label.
			case Def.GoodsResType.coinAthena:
			case Def.GoodsResType.starSoul:
				custoStr = awards[2];
				break;
        }
        ItemUtils.LoadAwardItem(cItem, awards, new GeneralCommonInfo
        {
            C_IsClick = true,
            C_Size = 0.85f,
            C_ShowTips = true,
            C_CustomLabel = custoStr
        }, (g, ui) =>
        {
            // Finishing the handle in the load callback is what lets the chain of combiners reach
            // ActivitySevenDayView.Finish.
            handle.Finish();
        });
    }
}
