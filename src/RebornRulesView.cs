/*
 * Help popup that clones one ruleItem per RebornRulesConfig row into a UITable, showing each row's
 * Desc. The rows are read by the keys "1" up to the row count, so those keys have to be
 * consecutive, starting at 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class RebornRulesView : BaseViewWidgets
{
    FUIButton mCloseBtn;
    FUILabel mDescTex;

    UITable m_table;
    GameObject m_ruleItem;

    protected override void Awake()
    {
        base.Awake();
        mCloseBtn = base.transform.Find("Content/close").GetComponent<FUIButton>();
        m_table = base.transform.Find("Content/scroll/table").GetComponent<UITable>();
        m_ruleItem = base.transform.Find("Content/ruleItem").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = onCloseClick;
        Init();
    }

    private void onCloseClick(GameObject go)
    { 
        Close();
    }
    private void Init()
    {
        Dictionary<string, ConfigData> dic = GameConfig.getConfig<RebornRulesConfig>();
        // One more than the count, so the loop runs from 1 to Count; with 3 rows, keys "1", "2"
        // and "3" are read.
        int length = dic.Count + 1;

        for (int i = 1; i < length; i++)
        {
            GameObject item = NGUITools.AddChild(m_table.gameObject, m_ruleItem);
            item.name = i.ToString();
            item.SetActive(true);
            // A key missing from the dictionary makes this indexer throw.
            item.transform.Find("rule").GetComponent<FUILabel>().text = ((RebornRulesConfig)dic[i.ToString()]).Desc;
        }
        // Tells the table to lay out the newly added rows.
        m_table.repositionNow = true;
    }

}
