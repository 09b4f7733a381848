/*
 * Builds the lottery rules popup. Start wires the close button and adds one row under the grid for
 * every entry of ActivityLotteryRulesConfig, with no filtering, then lays out the grid.
 */
using UnityEngine;

public class ActivityLotteryRulesView : BaseViewWidgets
{
    private Transform mTransform;

    private UITable m_grid;
    private GameObject m_item;
    private FUIButton m_closeBtn;

    protected override void Awake()
    {
        base.Awake();

        mTransform = transform;
        m_grid = mTransform.Find("Content/rulesScroll/grid").GetComponent<UITable>();
        m_item = mTransform.Find("Content/item").gameObject;
        m_closeBtn = mTransform.Find("Content/closeBtn").GetComponent<FUIButton>();
    }

    protected override void Start()
    {
        base.Start();

        m_closeBtn.OnClickCallback = (GameObject arg0) => Close();
        InitData();
    }

    private void InitData()
    {
        var list = GameConfig.getConfig("ActivityLotteryRulesConfig");
        foreach (ActivityLotteryRulesConfig item in list.Values)
        {
            // Each entry gets its own activated copy of the m_item template, labelled with the
            // entry's rule text.
            GameObject item2 = NGUITools.AddChild(m_grid.gameObject, m_item);
            item2.SetActive(true);
            item2.transform.Find("label").GetComponent<FUILabel>().setText(item.rule);
        }

        m_grid.Reposition();
    }
}
