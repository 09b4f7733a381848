/*
 * Shows a set of sub-activities as a column of tab rows, with a content widget below the rows for
 * the selected tab. Start reads the main activity and the sub-activity list from NewYearActsModel,
 * builds the rows in SetView, then InitData picks the first tab and SwitchTabs loads its widget
 * into UI_Widgets. Each tab row is named after its sub-activity id so it can be found later, and
 * IdToType maps that id to the type string that decides which widget loads. Two global events keep
 * the tabs current: one enables or disables a tab, the other refreshes its red point. Both are
 * removed in OnDestroy, and the view closes itself when the main activity ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewYearActsView : BaseView
{
    [ViewComponentBind("Content/Tabs/Act")]
    public GameObject UI_Act;
    [ViewComponentBind("Content/Widgets")]
    public Transform UI_Widgets;
    [ViewComponentBind("Content/Close")]
    public FUIButton UI_Close;
    [ViewComponentBind("Content/Tabs/TabScroll")]
    public UIScrollView UI_TabScroll;
    [ViewComponentBind("Content/Tabs/TabScroll/Table")]
    public UITable UI_Table;
    
    /// <summary>
    /// Model singleton that supplies the activity data and the red-point checks.
    /// </summary>
    NewYearActsModel mModel;
    /// <summary>
    /// Main activity record; its startTime plus operationTime gives the moment the whole view
    /// closes.
    /// </summary>
    ActivityData mActData;
    /// <summary>
    /// Sub-activities offered as tabs; it is the same list object as mModel.m_ActList, because
    /// GetDatas copies the reference.
    /// </summary>
    List<ActivityData> mActList;
    /// <summary>
    /// Holds the id of the selected sub-activity; SelectTab compares against it to ignore repeat
    /// clicks.
    /// </summary>
    int mActType;

    long endTime;

    public Transform HeroGivePanel;
    public Transform TradePanel;
    public Transform ActPreviewPanel;

    protected override void Start()
    {
        mModel = NewYearActsModel.Inst;
        base.Start();
        GlobalEvent.add(eEventName.NewYearSubActsRefresh, RefreshView);
        GlobalEvent.add(eEventName.NewYearActsRed, CheckRed);
        // GetDatas must run before endTime is computed and before SetView, since both read
        // mActData and mActList.
        GetDatas();
        // The three template panels are fetched before SetView and InitData, because InitData ends
        // in SwitchTabs, which clones one of them.
        HeroGivePanel = ViewInfo.TransfDic["HeroShow"];
        TradePanel = ViewInfo.TransfDic["Trade"];
        ActPreviewPanel = ViewInfo.TransfDic["ActPreview"];

        UI_Close.OnClickCallback = (go) =>
        {
            Close();
        };

        // Example: startTime 1000 and operationTime 500 give endTime 1500, and the delayed Close
        // fires after 1500 minus the current time.
        endTime = mActData.startTime + mActData.operationTime;

        DelayRun((endTime - STime.getNowUnixTime()), () =>
        {
            Close();
        });

        // SetView must come before InitData, because InitData skips ids missing from IdToType and
        // looks up the rows that SetView creates.
        SetView();
        InitData();
    }
    
    /// <summary>
    /// Handler for the sub-activity refresh event; args[0] must be an int id. An id not in mActList
    /// logs an error and closes the view. A closed sub-activity has its tab disabled, and if that
    /// tab was selected InitData runs again to pick one. An open sub-activity has its tab
    /// re-enabled.
    /// </summary>
    void RefreshView(params object[] args)
    {
        var _id = (int)args[0];
        ActivityData actData = null;
        for (int i = 0; i < mActList.Count; i++)
        {
            if (_id == mActList[i].id)
            {
                actData = mActList[i];
                break;
            }
        }

        if (actData == null)
        {
            Debug.LogError("找不到活动：" + _id);
            Close();
            return;
        }

        if (actData.isOpen == false)
        {
            RefreshButton(_id, false);
            if (_id == mActType)
                InitData();
        }
        else
        {
            RefreshButton(_id, true);
        }
    }

    /// <summary>
    /// Sets one tab row's state by id, and a missing row logs an error and closes the view.
    /// Enabling shows the red point without asking the model and rebinds the click to SelectTab.
    /// Disabling hides the red point and makes a click show a tip instead of switching.
    /// </summary>
    void RefreshButton(int _actId, bool _state)
    {
        var actObj = GetTableItem(_actId.ToString());
        if (actObj == null)
        {
            Debug.LogError(mActType + "：未实例化按钮，请检查原因");
            Close();
            return;
        }

        var btn = actObj.transform.GetComponent<FUIButton>();
        var redPot = actObj.transform.Find("redpoint").gameObject;

        if (_state == true)
        {
            btn.SetButtonState(UIButtonColor.State.Normal);
            redPot.SetActive(true);
            // Like the SetView handlers, this one sets mActType and skips a repeat
            // click on the current tab.
            btn.OnClickCallback = (go) => SelectTab(_actId, actObj);
        }
        else
        {
            btn.SetButtonState(UIButtonColor.State.Disabled);
            redPot.SetActive(false);
            btn.OnClickCallback = (go) =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("NewYearAct_text11"));
            };
        }
    }

    /// <summary>
    /// Takes the model's main record and sub-activity list by reference; Start calls it once.
    /// </summary>
    void GetDatas()
    {
        mActData = mModel.m_ActData;
        mActList = mModel.m_ActList;
    }

    /// <summary>
    /// Builds one tab row, in list order, for each sub-activity of the four supported types, and
    /// fills IdToType for those rows only. Sub-activities of other types get no tab and can never
    /// be selected.
    /// </summary>
    void SetView()
    {
        IdToType.Clear();
        for (int i = 0; i < mActList.Count; i++)
        {
            if (mActList[i].type != "active_checkin"
                && mActList[i].type != "active_lucky_draw"
                && mActList[i].type != "active_exchange"
                && mActList[i].type != "active_celebration") continue;

            GameObject obj = GameUtils.AddChild(UI_Act, UI_Table.transform);
            obj.SetActive(true);
            // The row is named by its id so that GetTableItem, CheckRed and RefreshButton can find
            // it. The name must be set before the CheckRed call below, which searches the rows by
            // name.
            obj.name = mActList[i].id.ToString();
            var btn = obj.transform.GetComponent<FUIButton>();
            var actName = obj.transform.Find("actName").GetComponent<FUILabel>();
            var time = obj.transform.Find("actTime").GetComponent<FUILabel>();
            var mSelect = obj.transform.Find("select").gameObject;
            var red = obj.transform.Find("redpoint").gameObject;
            // A fresh local on each iteration, so each click closure captures its own id.
            var _id = mActList[i].id;
            CheckRed(_id);

            actName.setText(mActList[i].desc);

            //时间转换
            DateTime startTime = Utils.UnixTimeToDateTime(mActList[i].startTime);
            DateTime endTime = Utils.UnixTimeToDateTime(mActList[i].startTime + mActList[i].operationTime);
            // Shows month.day~month.day without zero padding; the end is startTime plus
            // operationTime.
            string timeStr = startTime.Month + "." + startTime.Day + "~" + endTime.Month + "." + endTime.Day;
            time.setText(timeStr);
            // Dictionary.Add throws if the same id appears twice in the list.
            IdToType.Add(_id, mActList[i].type);
            // Only exchange tabs depend on isOpen here; tabs of the other types are always
            // clickable, and their button state is left as the template has it.
            if (mModel.m_ActList[i].type == "active_exchange")
            {
                if (mActList[i].isOpen == false)
                {
                    btn.SetButtonState(UIButtonColor.State.Disabled);

                    btn.OnClickCallback = (go) =>
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("NewYearAct_text11"));
                    };
                }
                else
                {
                    btn.SetButtonState(UIButtonColor.State.Normal);
                    btn.OnClickCallback = (go) => SelectTab(_id, go);
                    var endTIme = mModel.m_ActList[i].startTime;
                    if (mModel.m_ActList[i].getResultTime != 0)
                        endTIme += mModel.m_ActList[i].getTime + mModel.m_ActList[i].getResultTime;
                    else
                        endTIme += mModel.m_ActList[i].operationTime;
                }
            }
            else
            {
                btn.OnClickCallback = (go) => SelectTab(_id, go);
            }
        }

        // Lays out the table once, after every row exists.
        UI_Table.Reposition();
    }

    /// <summary>
    /// Picks the first tab to show: the first non-exchange event with a tab, in list order, or else the first
    /// exchange event that is open. If none qualifies, nothing is shown.
    /// </summary>
    void InitData()
    {
        for (int i = 0; i < mModel.m_ActList.Count; i++)
        {
            var data = mModel.m_ActList[i];
            // Ids without a tab were skipped by SetView, so they are skipped here too.
            if (!IdToType.ContainsKey(data.id)) continue;
            // Non-exchange types are chosen without checking isOpen.
            if (data.type != "active_exchange")
            {
                // mActType is set before SwitchTabs, so SelectTab ignores a later click on this
                // same tab.
                mActType = data.id;
                var obj = GetTableItem(data.id.ToString());
                if (obj == null)
                {
                    Debug.LogError(data.id + "：未实例化按钮，请检查原因");
                    return;
                }

                SwitchTabs(data.id, obj);
                return;
            }

            if (data.isOpen != true) continue;
            {
                mActType = data.id;
                var obj = GetTableItem(data.id.ToString());
                if (obj == null)
                {
                    Debug.LogError(data.id + "：未实例化按钮，请检查原因");
                    return;
                }

                SwitchTabs(data.id, obj);
                return;
            }
        }
    }

    /// <summary>
    /// Searches the table's children by name and returns null when no row matches; callers log that
    /// as an error.
    /// </summary>
    GameObject GetTableItem(string _actid)
    {
        for (int i = 0; i < UI_Table.transform.childCount; i++)
        {
            var obj = UI_Table.transform.GetChild(i);
            if (obj.name == _actid)
            {
                return obj.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Moves the highlight: it restores the select marker and label colours of the previous row,
    /// then marks obj and stores it in mLastTrans. On the first call mLastTrans is null, so only
    /// the new row changes.
    /// </summary>
    void SetButtonState(GameObject obj)
    {
        if (mLastTrans != null)
        {
            mLastTrans.Find("select").gameObject.SetActive(false); 
            var name = mLastTrans.Find("actName").GetComponent<FUILabel>();
            var time = mLastTrans.Find("actTime").GetComponent<FUILabel>();
            // Unselected colours, reapplied when a row loses the highlight.
            name.gradientTop = new Color(255f / 255f, 252f / 255f, 252f / 255f);
            name.gradientBottom = new Color(99f / 255f, 235f / 255f, 1);
            name.effectColor = new Color(2f / 255f, 54f / 255f, 64f / 255f);
            time.effectColor = new Color(0, 49f / 255f, 59f / 255f);
        }
        mLastTrans = obj.transform;
        obj.transform.Find("select").gameObject.SetActive(true);
        var actName = obj.transform.Find("actName").GetComponent<FUILabel>();
        var actTime = obj.transform.Find("actTime").GetComponent<FUILabel>();
        // Selected colours for the newly highlighted row.
        actName.gradientTop = new Color(255f / 255f, 253f / 255f, 206f / 255f);
        actName.gradientBottom = new Color(250f / 255f, 182f / 255f, 34f / 255f);
        actName.effectColor = new Color(126f / 255f, 30f / 255f, 0);
        actTime.effectColor = new Color(122f / 255f, 41f / 255f, 9f / 255f);
    }

    /// <summary>
    /// Row highlighted most recently; it stays null until the first SwitchTabs.
    /// </summary>
    private Transform mLastTrans = null;
    /// <summary>
    /// Maps tab id to sub-activity type; SetView fills it, and InitData and SwitchTabs read it.
    /// </summary>
    Dictionary<int, string> IdToType = new Dictionary<int, string>();
    /// <summary>
    /// Tab click: makes actid the current tab and switches to it. Clicking the current tab does
    /// nothing, so the widget is not rebuilt.
    /// </summary>
    void SelectTab(int actid, GameObject obj)
    {
        if (mActType == actid) return;
        mActType = actid;
        SwitchTabs(actid, obj);
    }

    /// <summary>
    /// Empties UI_Widgets, highlights obj, then loads the widget for the id's type. actid must be a
    /// key of IdToType, or the indexer throws KeyNotFoundException. Check-in and lucky-draw tabs
    /// share the HeroShowWidget template. An exchange id missing from
    /// ActivityModel.inst.activityHash leaves the area empty, and the celebration tab passes no
    /// data because PreviewWidget reads the model itself.
    /// </summary>
    void SwitchTabs(int actid, GameObject obj)
    {
        if (UI_Widgets.childCount > 0)
        {
            Utils.clearChild(UI_Widgets);
        }

        SetButtonState(obj);

        switch (IdToType[actid])
        {
            case "active_checkin":
                HeroShowWidget checkin = GetWidgets<HeroShowWidget>(HeroGivePanel, UI_Widgets);
                checkin.GetData(actid);
                break;
            case "active_lucky_draw":
                HeroShowWidget lottery = GetWidgets<HeroShowWidget>(HeroGivePanel, UI_Widgets);
                lottery.GetData(actid);
                break;
            case "active_exchange":
                if (ActivityModel.inst.activityHash.ContainsKey(actid))
                {
                    ActivityData actData = ActivityModel.inst.activityHash[actid];
                    TradeWidget trade = GetWidgets<TradeWidget>(TradePanel, UI_Widgets);
                    // SetView(actData) must come before TradeWidget.Start, which reads the stored
                    // data; calling it right after creation keeps that order.
                    trade.SetView(actData);
                }
                break;
            case "active_celebration":
                GetWidgets<PreviewWidget>(ActPreviewPanel, UI_Widgets);
                break;
        }
    }

    /// <summary>
    /// Removes the same two handlers that Start added, so a destroyed view no longer receives the
    /// events.
    /// </summary>
    protected override void OnDestroy() {
        GlobalEvent.remove(eEventName.NewYearSubActsRefresh, RefreshView);
        GlobalEvent.remove(eEventName.NewYearActsRed, CheckRed);
        base.OnDestroy();
    }

    /// <summary>
    /// Red-point handler; args[0] must be an int id. It sets that row's red point from
    /// mModel.CheckRedPoint and ignores ids that have no row. SetView also calls it directly, with
    /// the id as the only argument.
    /// </summary>
    void CheckRed(params object[] args)
    {
        var actId = (int)args[0];
        for (int i = 0; i < UI_Table.transform.childCount; i++)
        {
            var obj = UI_Table.transform.GetChild(i);
            if (actId.ToString() == obj.name)
            {
                var redPot = obj.Find("redpoint").gameObject;
                redPot.SetActive(mModel.CheckRedPoint(false, actId));
                return;
            }
        }
    }
}
