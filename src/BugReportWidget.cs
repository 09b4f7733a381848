/*
 * Lets a player send a bug report. Start wires the close and submit buttons and asks BugReportNet
 * for the remaining count to display. OnSubmitClick checks the summary and description inputs,
 * sends them, and closes the widget once the send succeeds.
 */
using System;
using UnityEngine;

public class BugReportWidget : BaseViewWidgets
{
	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public FUIButton UI_closeBtn;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUIButton UI_submitBtn;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUILabel UI_times;
    [ViewComponentBindAttribute(AbsolutePath = "Content/sbg")]
    public UIInput UI_sbg;
    [ViewComponentBindAttribute(AbsolutePath = "Content/dbg")]
    public UIInput UI_dbg;


    protected override void Start()
    {
        base.Start();
        UI_submitBtn.OnClickCallback = OnSubmitClick;
        UI_closeBtn.OnClickCallback = (GameObject go) =>
        {
            Close();
        };
        // The count arrives asynchronously, so the label keeps its old text until the reply comes
        // back; the reply is formatted into the localized "Bug_Rest_Times" text.
        GameNetBase.getNet<BugReportNet>().GetTimes((int arr) =>
            {
                UI_times.text = Lang.get("Bug_Rest_Times",arr);
            });
       
    }

    public void OnSubmitClick(GameObject go)
    {
        string summary = UI_sbg.value;
        string decription = UI_dbg.value;
        // Only the summary is required, and a summary of only spaces counts as empty; an empty
        // description is allowed.
        if (summary.Trim().IsNullOrEmpty())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Bug_Report_Error"), Vector3.zero);
            return;
        }
        
        
    
        // The limits apply to trimmed text, so a 16-character summary or a 101-character
        // description is rejected. The untrimmed strings are what get sent.
        if (summary.Trim().Length > 15 || decription.Trim().Length > 100)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Bug_Report_feedback_input_error"), Vector3.zero);
            return;
        }
        // The widget closes only inside the success callback, so it stays open if the send never
        // completes.
        GameNetBase.getNet<BugReportNet>().BugSubmit(summary, decription, () =>
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Bug_Report_Done"), Vector3.zero);
            GlobalEvent.dispatch(eEventName.ReportSuccess);
            Log.l("Done");
            Close();
        });
    }
}
