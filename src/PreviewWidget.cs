/*
 * Lists upcoming activity previews as lanterns, one for each start time in
 * NewYearActsModel.previewDataDic, and each lantern has two clickable name slots. Clicking a slot
 * opens a PreviewTipsWidget for that preview under this widget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PreviewWidget : BaseViewWidgets
{
    [ViewComponentBind("LanternScroll")]
    public UIScrollView UI_LanternScroll;
    [ViewComponentBind("LanternScroll/Table")]
    public UIGrid UI_Table;
    [ViewComponentBind("Lanterns")]
    public GameObject UI_Lanterns;

    Dictionary<long, List<ActPreviewData>> m_preDic;   //<活动开始时间，活动预告列表>
    Transform m_tips;

    void SetView(params object[] args)
    {
        // Existing lanterns are removed first so that a rebuild does not duplicate them.
        if (UI_Table.transform.childCount > 0)
        {
            Utils.clearChild(UI_Table.transform);
        }
        foreach (var item in m_preDic)
        {
            GameObject obj = GameUtils.AddChild(UI_Lanterns, UI_Table.transform);
            obj.SetActive(true); 

            var time = obj.transform.Find("head/time").GetComponent<FUILabel>();
            var actname1 = obj.transform.Find("square1/actname1").GetComponent<FUILabel>();
            var actname2 = obj.transform.Find("square2/actname2").GetComponent<FUILabel>();
            var btn1 = obj.transform.Find("square1").GetComponent<FUIButton>();
            var btn2 = obj.transform.Find("square2").GetComponent<FUIButton>();

            DateTime startTime = Utils.UnixTimeToDateTime(item.Key);
            string timeStr = Lang.get("dateMonthDay", startTime.Month, startTime.Day);
            time.setText(timeStr);

            //加载预告数据
            int count = item.Value.Count;
            // A lantern holds at most two previews per start time. Three entries show the first
            // two, and a single entry leaves the second slot's text and click as the template has
            // them.
            int max = count < 2 ? count : 2;
            for (int i = 0; i < max; i++)
            {
                // Declared inside the loop, so each click closure captures its own preview.
                var tempData = item.Value[i];
                if (i == 0)
                {
                    actname1.setText(tempData.name);
                    
                    btn1.OnClickCallback = (go) =>
                    {
                        ActOnClick(tempData);
                    };
                }
                if(i == 1)
                {
                    actname2.setText(tempData.name);

                    btn2.OnClickCallback = (go) =>
                    {
                        ActOnClick(tempData);
                    };
                }
            }
            // The relayout and scroll reset run after each lantern is added.
            UI_Table.Reposition();
            UI_LanternScroll.ResetPosition();
        }
    }

    protected override void Start()
    {
        base.Start();
        // The tips template and the preview data must be read before SetView runs.
        m_tips = ViewInfo.TransfDic["tips"];
        m_preDic = NewYearActsModel.Inst.previewDataDic;

        SetView();
    }

    /// <summary>
    /// Creates a new tips pop-up for each click and hands it the data before its Start runs.
    /// </summary>
    void ActOnClick(ActPreviewData data)
    {
        PreviewTipsWidget widget = GetWidgets<PreviewTipsWidget>(m_tips, transform);
        widget.GetDatas(data);
    }
}
