/*
 * Rules popup that clones a template row under a table for each rules config entry, sets that
 * row's label to the entry's text, and then lays the table out. The close button closes the popup.
 */
using UnityEngine;

public class KikiPrankRules : BaseViewWidgets {

    private Transform mTransform;

    private UITable m_grid;
    private GameObject m_item;
    private FUIButton m_closeBtn;
    /// <summary>
    /// Awake caches the child lookups so Start can wire the button and fill the rows.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        mTransform = transform;
        m_grid = mTransform.Find("ContentPanel/Root").GetComponent<UITable>();
        m_item = mTransform.Find("ContentPanel/Rule").gameObject;
        m_closeBtn = mTransform.Find("close").GetComponent<FUIButton>();
    }
    protected override void Start() {
        base.Start();
        m_closeBtn.OnClickCallback = delegate (GameObject arg0) { this.Close(); };

        InitData();
    }

    void InitData() {
        var _dataList = Config.getConfig<KikiPrankRulesConfig>();
        foreach (KikiPrankRulesConfig item in _dataList.Values) {
            GameObject _gameObject = NGUITools.AddChild(m_grid.gameObject, m_item);
            _gameObject.SetActive(true);
            _gameObject.transform.GetComponent<FUILabel>().setText(item.desc);
        }

        // Runs after all rows are added, so the table positions every new child.
        m_grid.Reposition();
    }
}
