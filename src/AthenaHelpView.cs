/*
 * Builds the Athena help list. Init looks up the close button, table, scroll view and row template
 * under "Content". Start hooks the close button and then fills the table with one cloned row per
 * AthenaHelpConfig entry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 雅典娜帮助
/// </summary>
public class AthenaHelpView : BaseViewWidgets
{
    private FUIButton closeBtn;

    private UITable grid;
    private UIScrollView scrollview;

    private GameObject rowPrefab;
    
    public override void Init ()
    {
        base.Init();
        closeBtn = Utils.FindObj<FUIButton>(transform, "Content/close");
        grid = Utils.FindObj<UITable>(transform, "Content/ContentPanel/grid");
        scrollview = transform.Find("Content/ContentPanel").GetComponent<UIScrollView>();
        rowPrefab = Utils.FindObj<Transform>(transform, "Content/tempRow").gameObject;
    }

    protected override void Start ()
    {
        base.Start();

        closeBtn.OnClickCallback = (arg0) => {
            OnClose();
        };
        InitHelpInfo();
    }

    private void InitHelpInfo() {
        Dictionary<string, ConfigData> helpConfig = GameConfig.getConfig<AthenaHelpConfig>();
        foreach (KeyValuePair<string, ConfigData> pair in helpConfig) {
            GameObject row = NGUITools.AddChild(grid.gameObject, rowPrefab);
            // The template's own UILabel holds the text, and rows follow the config dictionary's
            // enumeration order.
            row.GetComponent<UILabel>().text = ((AthenaHelpConfig)pair.Value).desc;
        }
        // Rows are laid out before the scroll view is reset, so the reset uses the new content
        // bounds.
        grid.Reposition();
        scrollview.ResetPosition();
    }
}
