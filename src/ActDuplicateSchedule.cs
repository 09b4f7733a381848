/*
 * Lists every duplicate activity that has not ended, showing its date range or weekdays and its
 * daily time windows in a scroll view filled on demand. Start copies the qualifying records from
 * the model and sorts them. It then registers the init and update callbacks and reloads the scroll
 * view with the count. Both callbacks build or refill a row from the same list by index.
 */
using System;
using System.Text;
using UnityEngine;

public class ActDuplicateSchedule : BaseViewWidgets
{
    /// <summary>
    /// Filtered copy of the model's records made in Start; row indices from the scroll view address
    /// this list.
    /// </summary>
    private MyList<ActDuplicateData> list = new MyList<ActDuplicateData>();

    private Transform mTram;
    public FUIButton btnClose;
    public UIScrollView sv;
    private Transform preItem;

    public FUIScrollView fuisv;

    /// <summary>
    /// Today's midnight, set in Start; InitItem adds timeCycle second offsets to it to print clock
    /// times.
    /// </summary>
    DateTime now;

    protected override void Awake()
    {
        base.Awake();
        mTram = transform;
        btnClose = find<FUIButton>(mTram, "Content/btnClose");
        sv = find<UIScrollView>(mTram, "Content/sv");
        preItem = find<Transform>(mTram, "Content/item");
        fuisv = sv.GetComponent<FUIScrollView>();
    }

    protected override void Start()
    {
        base.Start();
        now = STime.getNowDateTime(0);
        // Truncating to midnight makes AddSeconds give a time of day, so an offset of 36000 prints
        // 10:00.
        now = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
        btnClose.OnClickCallback = OnClickClose;
        long time = STime.getNowUnixTime();
        for (int idx = 0; idx < ActDuplicateModel.inst.dataList.size; idx++)
        {
            ActDuplicateData data = ActDuplicateModel.inst.dataList[idx];
            // Only absolute-time activities whose end is at or before now are dropped; weekly ones
            // are always listed.
            if (data.isAbsoluteTime)
            {
                if (data.endAbsoluteTime <= time)
                    continue;
            }
            list.Add(ActDuplicateModel.inst.dataList[idx]);
        }

        SortScheduleData();

        fuisv.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        fuisv.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        fuisv.reLoad(list.size);
    }

    //周日会导致排序混乱，特此对同属提前开放的两个活动单独排序
    private void SortScheduleData()
    {
        if (list.size > 0)
        {
            // Absolute-time items come first, ordered by ascending beginAbsoluteTime. Weekly items
            // compare equal to each other, so this comparer gives them no order.
            list.Sort(delegate(ActDuplicateData x, ActDuplicateData y)
            {
                if (x.isAbsoluteTime && !y.isAbsoluteTime)
                    return -1;
                else if (!x.isAbsoluteTime && y.isAbsoluteTime)
                    return 1;
                else if (x.isAbsoluteTime && y.isAbsoluteTime)
                {
                    if (x.beginAbsoluteTime < y.beginAbsoluteTime)
                        return -1;
                    else if (x.beginAbsoluteTime > y.beginAbsoluteTime)
                        return 1;
                    else
                        return 0;
                }
                else
                    return 0;
            });
        }
    }

    void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        // Indices past the list are logged and skipped. Init clones the hidden template row under
        // the scroll view and stores it in nodeList, so later updates can pass it back.
        if (index >= list.size)
        {
            Log.error("item错误");
            return;
        }
        GameObject newObj = NGUITools.AddChild(sv.gameObject, preItem.gameObject);
        newObj.gameObject.SetActive(true);
        GameObject item = newObj.gameObject;
        fuisv.nodeList[index] = item;

        InitItem(newObj, list[index]);
    }

    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= list.size)
        {
            Log.error("item错误");
            return;
        }
        // The scroll view hands back an existing row as args[1], and it is refilled rather than
        // recreated.
        GameObject item = (GameObject)args[1];
        InitItem(item, list[index]);
    }

    void InitItem(GameObject obj, ActDuplicateData _data)
    {
        ActDuplicateData data = _data;

        string name = data.name;
        find<FUILabel>(obj, "name").setText(name);

        StringBuilder des = new StringBuilder();
        // The first line is a date range for absolute items, or the weekly label followed by
        // weekday names joined with "、". The second line lists the daily windows as start～end,
        // separated by two spaces.
        if (data.isAbsoluteTime)
        {
            des.Append(STime.ConvertLongDateTime(data.beginAbsoluteTime).ToString("yyyy-MM-dd"));
            des.Append("～");
            des.Append(STime.ConvertLongDateTime(data.endAbsoluteTime).ToString("yyyy-MM-dd"));
        }
        else
        {
            des.Append(Lang.get("act_FB_weekly"));
            for (int index = 0; index < data.openDayArr.Length; index++)
            {
                if (index > 0)
                    des.Append("、");
                des.Append(Lang.get("act_FB_week_" + data.openDayArr[index]));
            }
        }
        des.AppendLine(string.Empty);
        des.Append(Lang.get("act_FB_everyday"));
        for (int index = 0; index < data.timeCycle.Length; index++)
        {
            if (index > 0)
                des.Append("  ");
            des.Append(now.AddSeconds(data.timeCycle[index][0]).ToString("HH:mm"));
            des.Append("～");
            des.Append(now.AddSeconds(data.timeCycle[index][1]).ToString("HH:mm"));
        }
        find<FUILabel>(obj, "des").setText(des.ToString());
    }

    private void OnClickClose(GameObject o)
    {
        Close();
    }

}
