/*
 * Help panel for the trial. Init finds the close button, the table and the hidden row template;
 * Start wires the close button and fills the table with one active row per
 * ClothTrialQuestionConfig entry, showing its desc. Rows appear in the dictionary's enumeration
 * order, and repositionNow lays them out on the table's next update.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothTrialQuestionView : BaseViewWidgets
{
    private FUIButton closeBtn;
    private UITable grid;
    private GameObject rowPrefab;

    public override void Init()
    {
        base.Init();
        closeBtn = Utils.FindObj<FUIButton>(transform, "Content/close");
        grid = Utils.FindObj<UITable>(transform, "Content/ContentPanel/grid");
        rowPrefab = Utils.FindObj<Transform>(transform, "Content/tempRow").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        closeBtn.OnClickCallback = (arg0) =>
        {
            OnClose();
        };
        InitHelpInfo();
    }

    private void InitHelpInfo()
    {
        Dictionary<string, ConfigData> helpCfgDic = GameConfig.getConfig<ClothTrialQuestionConfig>();
        foreach (KeyValuePair<string, ConfigData> kv in helpCfgDic)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, rowPrefab);
            go.SetActive(true);
            go.GetComponent<UILabel>().text = (kv.Value as ClothTrialQuestionConfig).desc;
        }
        grid.repositionNow = true;
    }
}
