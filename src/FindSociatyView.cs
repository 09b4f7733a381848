/*
 * Runs a search dialog that looks up one sociaty by name and shows the result in a single reusable
 * item. Update caps the name at seven characters. OnFindClick dispatches a FindSociaty event with
 * a callback, and the callback either hides the item and shows a tip or fills the item through a
 * SociatyJionItem component. IsInFindView on the shared model is set true both when the view is
 * shown and when it is closed.
 */
using UnityEngine;

public class FindSociatyView : BaseViewWidgets
{
    Transform mTransform;
    UIInput m_inputName;
    FUIButton m_findBtn;
    UIGrid m_grid;

    GameObject m_sociatyJionItem;
    FUIButton m_closeBtn;

    FUILabel m_tittle;
    FUILabel m_tips;
    /// <summary>
    /// Holds the most recent non-null search result, which InitItem passes to the item.
    /// </summary>
    SociatyItemData m_sociatyItemData;

    SociatyJionItem m_sociatyJionItemScp;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        m_inputName = mTransform.Find("Content/InputName").GetComponent<UIInput>();
        m_findBtn = mTransform.Find("Content/findBtn").GetComponent<FUIButton>();
        m_grid = mTransform.Find("Content/result/resultPanel/grid").GetComponent<UIGrid>();
        m_sociatyJionItem = mTransform.Find("Content/result/sociatyJionItem").gameObject;
        m_closeBtn = mTransform.Find("Content/closeBtn").GetComponent<FUIButton>();
        m_tittle = mTransform.Find("Content/tittle/tittle").GetComponent<FUILabel>();
        m_tips = mTransform.Find("Content/tips").GetComponent<FUILabel>();
    }

    protected override void Start()
    {
        base.Start();
        m_closeBtn.OnClickCallback = (go) =>
            {
                JoinSociatyModel.inst.IsInFindView = true;
                OnClose();
            };
        m_findBtn.OnClickCallback = OnFindClick;

        m_tittle.text = Lang.get("Army_Search");
        m_tips.text = Lang.get("JoinSociatyView_tips8");
        mTransform.Find("Content/tittle/tittle").GetComponent<FUILabel>().text = Lang.get("SearchSociaty");
        mTransform.Find("Content/InputName/Label").GetComponent<FUILabel>().text = Lang.get("InputSociatyName");
        m_inputName.defaultText = Lang.get("InputSociatyName");
    }

    protected override void OnShow()
    {
        base.OnShow();

        JoinSociatyModel.inst.IsInFindView = true;
    }

    protected override void Update()
    {
        base.Update();
        // The limit is enforced every frame: typing nine characters shows a tip and cuts the text
        // to its first seven.
        if (m_inputName.value.Length > 7)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_329"));
            m_inputName.value = m_inputName.value.Substring(0, 7);
        }
    }

    void OnFindClick(GameObject go)
    {
        // Only an exact empty string is rejected; a name made only of spaces is still sent.
        if (m_inputName.value.Equals(""))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_330"));
            return;
        }
        // The tips label is hidden as soon as a search is sent, whatever the result.
        m_tips.gameObject.SetActive(false);
        CallBack<object> cb = (object obj) =>
            {
                // A null result means no sociaty matched, so the previous result item is hidden.
                if (obj == null)
                {
                    m_sociatyJionItem.SetActive(false);
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_331"));
                }
                else
                {
                    var temp = (SociatyItemData)obj;
                    m_sociatyItemData = temp;
                    InitItem();
                }
            };
        GlobalEvent.dispatch(eEventName.FindSociaty, m_inputName.value, cb);
    }

    void InitItem()
    {
        m_sociatyJionItem.SetActive(true);
        // The component is added on the first result and reused after that.
        if (m_sociatyJionItemScp == null) m_sociatyJionItemScp = m_sociatyJionItem.AddComponent<SociatyJionItem>();
        m_sociatyJionItemScp.RefreshData(m_sociatyItemData);
    }
}
