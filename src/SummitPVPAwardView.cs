/*
 * Shows the summit PVP award window with three tabs: attack-count awards, today's awards and dan
 * awards. initWidget or a tab click sets m_type. updateUI then sets the title, the description and
 * the highlighted tab. updateScrollView destroys the old rows and builds one row prefab per config
 * entry of that type, each 140 units below the previous one. Attack rows are sorted with unclaimed
 * counts first, and a row calls updateScrollView again after a claim so the order refreshes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class SummitPVPAwardView :BaseViewWidgets
{
    private FUIButton AttackButton;
    private FUIButton TodayButton;
    private FUIButton DanButton;
    private FUIButton BackButton;
    private FUILabel DescLabel;
    private FUILabel TitleLabel;
    private GameObject Temple1;
    private GameObject Temple2;
    private GameObject Temple3;
    private UIScrollView ScrollView;
    private GameObject RootNode;
    /// <summary>
    /// Holds every row created by updateScrollView, so clearCell can destroy them all before the
    /// next build.
    /// </summary>
    private List<GameObject> cellList = new List<GameObject>();

    private SummitPVPAwardType m_type;
    /// <summary>
    /// The currently highlighted tab, which is turned back to the blue look when another tab is
    /// picked.
    /// </summary>
    private GameObject LastSelectObj = null;
    protected override void Awake()
    {
        base.Awake();
        AttackButton = this.find<FUIButton>("Content/Tabs/AttackButton");
        TodayButton = this.find<FUIButton>("Content/Tabs/TodayButton");
        DanButton = this.find<FUIButton>("Content/Tabs/DanButton");
        BackButton = this.find<FUIButton>("Content/BackButton");

        TitleLabel = find<FUILabel>("Content/TitleBg/TitleLabel");
        DescLabel = this.find<FUILabel>("Content/DescLabel");

        Temple1=find("Content/prefabContent/Temple1");
        Temple2=find("Content/prefabContent/Temple2");
        Temple3=find("Content/prefabContent/Temple3");

        ScrollView = find<UIScrollView>("Content/ScrollView");
        RootNode = find("Content/ScrollView/RootNode");
    }

    protected override void Start()
    {
        base.Start();
        AttackButton.OnClickCallback = OnClickAttack;
        TodayButton.OnClickCallback = OnClickToday;
        DanButton.OnClickCallback = OnClickDan;
        BackButton.OnClickCallback = OnClickBack;
    }

    protected override void OnDestroy()
    {
        // Dispatching ViewClose on destroy tells listeners that the window is gone.
        DispatchEvent(eEventName.ViewClose);
        base.OnDestroy();
    }

    public void initWidget(SummitPVPAwardType type)
    {
        m_type = type;
        updateUI();
    }

    private void updateUI()
    {
        // Only the three known types change the labels and the tab, but the list is rebuilt in
        // every case.
        if (m_type == SummitPVPAwardType.SPvpAT_Attack)
        {
            TitleLabel.text = Lang.get("Summit_AttackAward");
            DescLabel.text = Lang.get("Summit_Desc1");
            SetBtnState(AttackButton.gameObject);
        }
        else if (m_type == SummitPVPAwardType.SPvpAT_Today)
        {
            TitleLabel.text = Lang.get("Summit_TodayAward");
            DescLabel.text = Lang.get("Summit_Desc2");
            SetBtnState(TodayButton.gameObject);
        }
        else if (m_type == SummitPVPAwardType.SPvpAT_Dan)
        {
            TitleLabel.text = Lang.get("Summit_DanAward");
            DescLabel.text = Lang.get("Summit_Desc3");
            SetBtnState(DanButton.gameObject);
        }

        updateScrollView();
    }

    void SetBtnState(GameObject go)
    {
        // The chosen tab gets the red sprite at depth 5, so it draws above the previous tab, which
        // drops to depth 1, and its select child replaces the normal one.
        UISprite sprite = go.GetComponent<UISprite>();
        sprite.spriteName = "tab_red";
        sprite.depth = 5;
        go.GetComponent<FUIButton>().normalSprite = "tab_red";
        go.transform.Find("normal").gameObject.SetActive(false);
        go.transform.Find("select").gameObject.SetActive(true);

        if (LastSelectObj != null)
        {
            UISprite lastSprite = LastSelectObj.GetComponent<UISprite>();
            lastSprite.spriteName = "tab_blue";
            lastSprite.depth = 1;
            LastSelectObj.GetComponent<FUIButton>().normalSprite = "tab_blue";
            LastSelectObj.transform.Find("normal").gameObject.SetActive(true);
            LastSelectObj.transform.Find("select").gameObject.SetActive(false);
        }

        LastSelectObj = go;
    }

    void clearCell()
    {
        int cnt = cellList.Count;
        for (int i = 0; i < cnt; ++i)
        {
            GameObject.Destroy(cellList[i]);
        }
        cellList.Clear();
    }

    public void updateScrollView()
    {
        clearCell();
        ConfigData[] data;
        Dictionary<string,ConfigData> cfg=null;
        // The Today and Dan tabs both read SummitDansCfg and differ only in the row prefab.
        if (m_type == SummitPVPAwardType.SPvpAT_Attack)
            cfg = Config.getConfig<SummitAttackAwardConfig>();
        else if (m_type == SummitPVPAwardType.SPvpAT_Today)
            cfg = Config.getConfig<SummitDansCfg>();
        else if (m_type == SummitPVPAwardType.SPvpAT_Dan)
            cfg = Config.getConfig<SummitDansCfg>();

        // Dictionary values are copied into an array so they can be sorted; the other tabs keep
        // the dictionary's order.
        data = new ConfigData[cfg.Count];     
        cfg.Values.CopyTo(data, 0);
        if (m_type == SummitPVPAwardType.SPvpAT_Attack)
        {
            //排序
            data.sort((a, b) =>
            {
                SummitAttackAwardConfig tempOne = (SummitAttackAwardConfig) a;
                SummitAttackAwardConfig tempTwo = (SummitAttackAwardConfig) b;
                
                //已领取的排在下边，未领取的排在上边,同样按num排序
                //1.两个都为已领取的按num排序
                if (SummitPVPNetModel.Inst.IsGetAttackAward(tempOne.num.ToInt()) &&
                    SummitPVPNetModel.Inst.IsGetAttackAward(tempTwo.num.ToInt()))
                {
                    return tempOne.num.ToInt() - tempTwo.num.ToInt();
                }
                //2.一个领取一个未领取，未领取的排在上边
                else if (SummitPVPNetModel.Inst.IsGetAttackAward(tempOne.num.ToInt()))
                    return 1;
                else if (SummitPVPNetModel.Inst.IsGetAttackAward(tempTwo.num.ToInt()))
                    return -1;
                //3.两个都为未领取的按num排序
                else
                    return tempOne.num.ToInt() - tempTwo.num.ToInt();
            });
        }

        for (int i = 0; i < data.Length; i++)
        {
            if (m_type == SummitPVPAwardType.SPvpAT_Attack)
            {
                // Each row is cloned from its tab's template under RootNode. Example: the fourth
                // row, i = 3, sits at y = -420.
                SummitPVPAttackPrefab prefab = GetWidgets<SummitPVPAttackPrefab>(Temple1.transform,RootNode.transform);
                prefab.SetData((SummitAttackAwardConfig)data[i]);
                cellList.Add(prefab.gameObject);
                prefab.transform.localPosition = new Vector3(0, (-140 * i), 0);
            }
            else if (m_type == SummitPVPAwardType.SPvpAT_Today)
            {
                SummitPVPTodayPrefab prefab = GetWidgets<SummitPVPTodayPrefab>(Temple2.transform, RootNode.transform);
                prefab.SetData((SummitDansCfg)data[i]);
                cellList.Add(prefab.gameObject);
                prefab.transform.localPosition = new Vector3(0, (-140 * i), 0);
            }
            else if (m_type == SummitPVPAwardType.SPvpAT_Dan)
            {
                SummitPVPDanPrefab prefab = GetWidgets<SummitPVPDanPrefab>(Temple3.transform,RootNode.transform);
                prefab.SetData((SummitDansCfg) data[i]);
                cellList.Add(prefab.gameObject);
                prefab.transform.localPosition = new Vector3(0, (-140 * i), 0);
            } 
            // The scroll view is reset to its start after each row is added, so the list is shown
            // from the top.
            ScrollView.ResetPosition();
        }
    }

    private void OnClickBack(GameObject obj)
    {
        Close();
    }

    private void OnClickAttack(GameObject obj)
    {
        // A click on the current tab does nothing, so the list is rebuilt only when the tab
        // changes; the other two tab handlers follow the same rule.
        if (m_type != SummitPVPAwardType.SPvpAT_Attack)
        {
            m_type = SummitPVPAwardType.SPvpAT_Attack;
            updateUI();
        }
    }

    private void OnClickToday(GameObject obj)
    {
        if (m_type != SummitPVPAwardType.SPvpAT_Today)
        {
            m_type = SummitPVPAwardType.SPvpAT_Today;
            updateUI();
        }
    }

    private void OnClickDan(GameObject obj)
    {
        if (m_type != SummitPVPAwardType.SPvpAT_Dan)
        {
            m_type = SummitPVPAwardType.SPvpAT_Dan;
            updateUI();
        }
    }
}
