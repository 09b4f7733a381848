/*
 * Shows the rule text. Start loads every FeteRuleConfig entry into mDatas. OnShow then clones the
 * DesTemp label under the table once per entry, sets the clone's text to the entry's des, and asks
 * the table to reposition. OnShow needs mDatas already filled by Start, and each OnShow call adds
 * a new set of clones.
 */
using System.Collections.Generic;
using UnityEngine;

public class FeteRuleWidgetsView : BaseViewWidgets
{

    private Transform mTrans;
    private FUILabel mName;                     // 名称
    private FUIButton mCloseBtn;                // 关闭
    private FUILabel mDesTemp;                  // 描述模板
    private UITable mTable;                     //  总数据

    private Dictionary<string, ConfigData> mDatas;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        string content = "Content/";
        mName = Utils.FindObj<FUILabel>(mTrans, content + "Name");
        mCloseBtn = Utils.FindObj<FUIButton>(mTrans, content + "CloseBtn");
        mDesTemp = Utils.FindObj<FUILabel>(mTrans, content + "DesTemp");
        mTable = Utils.FindObj<UITable>(mTrans, content + "Scroll View/Table");
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = OnCloseClick;
        mDatas = GameConfig.getConfig<FeteRuleConfig>();
    }

    protected override void OnShow()
    {
        base.OnShow();
        foreach (var key in mDatas)
        {
            FeteRuleConfig cfg = (FeteRuleConfig)key.Value;
            GameObject obj = NGUITools.AddChild(mTable.gameObject, mDesTemp.gameObject);
            // Each clone is switched on explicitly, because it copies the active state of the
            // template.
            obj.SetActive(true);
            obj.transform.GetComponent<FUILabel>().text = cfg.des;
        }

        mTable.repositionNow = true;
    }

    private void OnCloseClick(GameObject obj)
    {
        Close();
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
