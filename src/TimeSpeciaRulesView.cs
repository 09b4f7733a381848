/*
 * Rules popup: it sets the title, wires the close button to Close, and adds one label row per
 * TimeSpeciaRuleConfig entry to a table.
 */
using UnityEngine;

public class TimeSpeciaRulesView : BaseViewWidgets
{
    Transform mTransform;
    FUILabel mTittle;
    UITable mTable;
    GameObject mItem;
    FUIButton mCloseBtn;
    protected override void Awake()
    {
        base.Awake();
        mTransform = this.transform;
        mTittle = mTransform.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mTable = mTransform.Find("scrollView/table").GetComponent<UITable>();
        mItem = mTransform.Find("item").gameObject;
        mCloseBtn = mTransform.Find("closeBtn").GetComponent<FUIButton>();
    }

    protected override void Start()
    {
        base.Start();
        mTittle.setText(Lang.get("TimeSpecial_ruleTittle"));
        mCloseBtn.OnClickCallback = (go) =>
        {
            Close();
        };
        InitData();
    }

    void InitData()
    {
        var table = mTable.gameObject;
        var datas = GameConfig.getConfig<TimeSpeciaRuleConfig>();
        // Rows are added in the order datas.Values yields them, each cloned from the template and
        // given that entry's rules text.
        foreach (TimeSpeciaRuleConfig item in datas.Values)
        {
            GameObject go = NGUITools.AddChild(table, mItem);
            go.SetActive(true);
            go.transform.Find("rule").GetComponent<FUILabel>().text=item.rules;
        }
        // Reposition is called once, after all rows exist, so the table lays them out together.
        mTable.Reposition();
    }
}
