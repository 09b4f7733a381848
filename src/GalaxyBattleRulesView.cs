/*
 * Shows a closable rules panel that copies a row template once per rules config entry, filling
 * each row from the entry keyed by its number, then has the table lay the rows out.
 */
using UnityEngine;

public class GalaxyBattleRulesView : BaseViewWidgets
{


    FUIButton mCloseBtn;
    FUILabel mDescTex;
    UITable m_table;
    GameObject m_ruleItem;
    protected override void Awake()
    {
        base.Awake();

        // Paths are looked up under the view's own transform.
        mCloseBtn = transform.Find("Content/close").GetComponent<FUIButton>();
        m_table = transform.Find("Content/scroll/table").GetComponent<UITable>();
        m_ruleItem = transform.Find("Content/ruleItem").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = onCloseClick;
        Init();
    }

    void onCloseClick(GameObject go) { Close(); }

    void Init()
    {
        var datas = GameConfig.getConfig<GalaxyBattleRulesConfig>();
        // Keys are read as "1" to Count, so the rules config must use those consecutive string
        // keys.
        for (int i = 1,length=datas.Count+1; i < length; i++)
        {
            GameObject item = NGUITools.AddChild(m_table.gameObject,m_ruleItem);
            item.name = i.ToString();
            item.SetActive(true);
            UILabel desc = item.transform.Find("rule").GetComponent<FUILabel>();
            desc.text = ((GalaxyBattleRulesConfig)datas[i.ToString()]).Desc;
        }
        // The table re-lays out its rows after all of them have been added.
        m_table.repositionNow = true;
    }  
}
