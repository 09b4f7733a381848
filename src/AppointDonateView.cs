/*
 * Shows a popup for choosing the guild tech that gets the bonus. The left list is built from every
 * TechContentConfig entry, and selecting one fills the right list with TechEffectItem widgets in
 * appointDonate mode. An appoint request is sent from inside TechEffectItem. When it succeeds,
 * that item dispatches SociatySystemRefreshAddSkill, and this view answers by closing itself.
 * Awake must run before Start, because Start builds the lists from the references Awake caches.
 * The event handler added in Start is removed in Dispose.
 */
using UnityEngine;

public class AppointDonateView : BaseViewWidgets
{
    private Transform mTransform;
    private FUIButton m_closeBtn;

    private UIScrollView m_techContentScroll;
    private UIGrid m_techContentGrid;
    /// <summary>
    /// Hidden template under the scroll view; InitTechContent clones it once per category.
    /// </summary>
    private GameObject m_techItem;

    private UIScrollView m_techEffectScroll;
    private UIGrid m_techEffectGrid;
    /// <summary>
    /// Effect item template, taken from ViewInfo rather than the local hierarchy. RefreshItem
    /// clones it only when the pool is too small.
    /// </summary>
    private GameObject m_techEffectItem;

    /// <summary>
    /// Category item that is currently highlighted, or null before the first selection. Its name is
    /// the config id that RefreshItem looks up.
    /// </summary>
    private GameObject m_selectObj;

    //保存effectitem列表
    private System.Collections.Generic.List<GameObject> m_effectItemList;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        m_closeBtn = mTransform.Find("Content/closeBtn").GetComponent<FUIButton>();
        m_techContentScroll = mTransform.Find("Content/techContentScroll").GetComponent<UIScrollView>();
        m_techContentGrid = mTransform.Find("Content/techContentScroll/grid").GetComponent<UIGrid>();
        m_techItem = mTransform.Find("Content/techContentScroll/techItem").gameObject;

        m_techEffectScroll = mTransform.Find("Content/techEffectScroll").GetComponent<UIScrollView>();
        m_techEffectGrid = mTransform.Find("Content/techEffectScroll/grid").GetComponent<UIGrid>();
        m_techEffectItem = ViewInfo.DicGet("techEffectItem").gameObject;

        // Pool of effect item objects, where index i shows the i-th effect of the selected
        // category. It only grows, and surplus entries are hidden rather than destroyed.
        m_effectItemList = new System.Collections.Generic.List<GameObject>();

    }

    protected override void Start()
    {
        base.Start();

        m_closeBtn.OnClickCallback = OnCloseBtnClick;
        InitTechContent();
        // Subscribed after the lists are built so a refresh event has a populated view to act on;
        // Dispose removes the same handler.
        GlobalEvent.add(eEventName.SociatySystemRefreshAddSkill, RefreshAppointDonate);
    }

    public override void Dispose()
    {
        GlobalEvent.remove(eEventName.SociatySystemRefreshAddSkill, RefreshAppointDonate);
        base.Dispose();
    }

    private void OnCloseBtnClick(GameObject _go)
    {
        this.OnClose();
    }

    /// <summary>
    /// 初始化科技内容
    /// </summary>
    private void InitTechContent()
    {
        ConfigData kvData = null;
        // One item is created per config entry in the dictionary's enumeration order, so the first
        // entry visited becomes the default selection.
        System.Collections.Generic.Dictionary<string, ConfigData> dic = GameConfig.getConfig("TechContentConfig");
        int count = dic.Count;

        int index = 0;
        foreach (var item in dic)
        {
            kvData = item.Value;
            TechContentConfig techContentConfig = kvData as TechContentConfig;

            GameObject go = NGUITools.AddChild(m_techContentGrid.gameObject, m_techItem);
            go.SetActive(true);
            // Naming the clone with the config id is what lets SetBtnState pass a clicked object
            // straight into RefreshItem.
            go.name = techContentConfig.id;
            go.transform.localScale = Vector3.one * .9f;
            go.transform.Find("icon").GetComponent<FUITexture>().load(techContentConfig.icon);
            go.transform.Find("name").GetComponent<FUILabel>().text = techContentConfig.name;
            go.transform.Find("select").gameObject.SetActive(false);
            go.GetComponent<FUIButton>().OnClickCallback = OnContentItemClick;
            // Only the first entry is selected, which also fills the effect list. With an empty
            // config nothing is selected and the right list stays empty.
            if (index == 0) SetBtnState(go);
            index++;
        }

        // Lays the new children out once, after all of them have been added.
        m_techContentGrid.Reposition();
    }

    /// <summary>
    /// 科技内容点击事件
    /// </summary>
    /// <param name="_go"></param>
    private void OnContentItemClick(GameObject _go)
    {
        SetBtnState(_go);
    }

    /// <summary>
    /// 设置科技内容项状态（点击事件）
    /// </summary>
    private void SetBtnState(GameObject _go)
    {
        // A click on the item that is already selected returns here, so the effect list is not
        // rebuilt.
        if (m_selectObj != null && m_selectObj.Equals(_go)) return;
        // The new highlight is turned on before the old one is turned off; m_selectObj is updated
        // only after both.
        _go.transform.Find("select").gameObject.SetActive(true);
        if (m_selectObj != null)
        {
            m_selectObj.transform.Find("select").gameObject.SetActive(false);
        }
        m_selectObj = _go;
        RefreshItem(_go.name);
    }

    /// <summary>
    /// 刷新科技项
    /// </summary>
    /// <param name="id"></param>
    private void RefreshItem(string id)
    {
        TechContentConfig config = Config.GameConfig.get<TechContentConfig>(id);
        if (config == null)
        {
            Log.error("TechContentConfig " + id + " 为空");
            return;
        }

        // Reuses pooled items before creating new ones. For example, with 2 pooled items and 4
        // effects, indices 0–1 are reused and 2–3 are cloned and appended, so the pool becomes 4.
        // With 5 pooled items and 3 effects, indices 3–4 are hidden by the loop below.
        int itemCount = m_effectItemList.Count;
        for (int i = 0; i < config.effects.Length; i++)
        {
            string el = config.effects[i];
            if (i < itemCount)
            {
                GameObject item = m_effectItemList[i];
                item.SetActive(true);
                TechEffectItem effectItem = item.GetComponent<TechEffectItem>();
                if (SociatySystemModel.s_instance.m_sociatyEffecDataDic.ContainsKey(el))
                {
                    // No SociatyTechView is passed. In appointDonate mode TechEffectItem hides the
                    // donate button, which is the path that would need it.
                    effectItem.SetData(SociatySystemModel.s_instance.m_sociatyEffecDataDic[el], m_techEffectScroll, null, TechEffectShowType.appointDonate);
                }
            }
            else
            {
                GameObject effectitem = NGUITools.AddChild(m_techEffectGrid.gameObject, m_techEffectItem);
                effectitem.SetActive(true);
                // The component is added to the fresh clone here, while reused items fetch the one
                // added earlier with GetComponent.
                TechEffectItem effectItemInstence = effectitem.AddComponent<TechEffectItem>();
                if (SociatySystemModel.s_instance.m_sociatyEffecDataDic.ContainsKey(el))
                {
                    effectItemInstence.SetData(SociatySystemModel.s_instance.m_sociatyEffecDataDic[el], m_techEffectScroll, null, TechEffectShowType.appointDonate);
                }
                m_effectItemList.Add(effectitem);
            }
        }
        int elcount = config.effects.Length;
        // Starts at the new effect count and stops at the old pool size, so only items left over
        // from a larger category are hidden.
        for (int i = elcount; i < itemCount; i++)
        {
            m_effectItemList[i].SetActive(false);
        }

        m_techEffectGrid.Reposition();
        // Returns the scroll view to its start so a new category is not shown at the previous
        // scroll offset.
        m_techEffectScroll.ResetPosition();
        ResetEffectScrollView();
    }

    /// <summary>
    /// 刷新指派捐献(宗门技能使用)
    /// </summary>
    /// <param name="args"></param>
    private void RefreshAppointDonate(params object[] args)
    {
        // This handler receives the event that TechEffectItem dispatches after a successful
        // appoint, so the popup closes once the choice is saved.
        OnClose();
    }

    private void ResetEffectScrollView()
    {
    }
}
