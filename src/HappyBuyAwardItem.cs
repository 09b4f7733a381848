/*
 * Builds one list row for a past round. InitData must store the HappyBuyData before OnShow reads
 * it. OnShow then fills the box texture, name, start time, part and progress labels, and adds one
 * CommonItem per award under UI_Sv.
 */
using System;
using UnityEngine;

public class HappyBuyAwardItem : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public FUITexture UI_Box;
    [ViewComponentBind(ParentPath = "Content/Box/")]
    public FUILabel UI_Name;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_Time;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_Part;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_Progress;
    [ViewComponentBind(ParentPath="Content/")]
    public Transform UI_Sv;
    protected override void OnShow()
    {
        base.OnShow();
        UI_Box.load(data.Box, null, true);
        UI_Name.text = data.Name;
        // The start time is converted through STime, then split into month, day, hour, minute and
        // second for the HappyBuyTips12 format.
        DateTime time = STime.ConvertLongDateTime(data.StartTime);
        UI_Time.text = Lang.get("HappyBuyTips12",
            time.Month, time.Day, time.Hour, time.Minute, time.Second);
        UI_Part.text = Lang.get("HappyBuyTips7", data.Part);
        // Finished rounds show HappyBuyTips11 in one NGUI color tag, and open rounds show
        // HappyBuyTips6 with Sum in another. "[-]" closes the tag.
        if (data.IsOver)
        {
            UI_Progress.text = "[9b1212]" + Lang.get("HappyBuyTips11") + "[-]";
        }
        else
        {
            UI_Progress.text = "[5f330d]" + Lang.get("HappyBuyTips6",data.Sum)+"[-]";
        }
        for (int i = 0; i < data.Award.Count; i++)
        {
            CommonItem commonItem = GetWidgets<CommonItem>(ParentView.ViewInfo.DicGet("CommonItem").transform, UI_Sv);
            ItemUtils.LoadAwardItem(commonItem, data.Award[i], new GeneralCommonInfo { C_Size = 0.8f, C_IsClick = true, C_Scroll = true }, (go, info) => { });
        }
		// repositionNow makes the UIGrid lay out the newly added award children.
		UI_Sv.GetComponent<UIGrid>().repositionNow = true;
    }

    private HappyBuyData data;
    public void InitData(HappyBuyData data)
    {
        this.data = data;
    }
}
