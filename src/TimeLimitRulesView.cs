/*
 * Shows the timed alchemy rules popup. Awake caches the title, table, row template and close
 * button, and Start sets the title and the close action. InitData then clones one label row per
 * TimeLimitRuleConfig entry under the table and repositions it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 限时炼金规则
/// </summary>
public class TimeLimitRulesView : BaseViewWidgets
{
    private Transform mTransform;
    //标题
    private FUILabel mTittle;
    //表
    private UITable mTable;
    //富文本条目
    private GameObject mItem;
    //关闭按钮
    private FUIButton mCloseBtn;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mTittle = mTransform.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mTable = mTransform.Find("scrollView/table").GetComponent<UITable>();
        mItem = mTransform.Find("item").gameObject;
        mCloseBtn = mTransform.Find("closeBtn").GetComponent<FUIButton>();
    }

    protected override void Start()
    {
        base.Start();
        mTittle.setText(Lang.get("Army_boss_ruleTitle"));
        mCloseBtn.OnClickCallback = (go) => { Close(); };
        InitData();
    }

    //读取配置信息
    private void InitData()
    {
        GameObject root = mTable.gameObject;
        Dictionary<string, ConfigData> dic = GameConfig.getConfig<TimeLimitRuleConfig>();
        // Rows follow the dictionary's enumeration order, and each entry's rules text goes into
        // its own cloned row.
        foreach (TimeLimitRuleConfig info in dic.Values)
        {
            GameObject item = NGUITools.AddChild(root, mItem);
            item.SetActive(true);
            item.transform.Find("rule").GetComponent<FUILabel>().text = info.rules;
        }
        // Reposition runs once, after all rows are added, so the table stacks them.
        mTable.Reposition();
    }
}
