/*
 * Panel listing the production points a revenge target can be looted at. Each time it is enabled,
 * it plays the show tween, fills the title and the remaining loot count, and destroys the old
 * rows. It then asks for the current revenger's resources through Sharasojyu_GetRoleResource. The
 * callback builds one RevengeItem per entry in SharasojyuModel.m_RevengePanelList and shows the
 * empty tip when that list is empty. OnClose deactivates the panel only after its close tween
 * ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class RevengePanelView : BaseView {


    //获取对象
    public FUIButton m_revengePanelCloseButton;
    public FUILabel m_revengePanelTittle;
    public FUILabel m_remainLootCount;
    public FUIButton m_addButton;
    public GameObject m_revengePanelItemGrid;
	public GameObject m_nullTip;
    public GameObject m_revengeItemPrefab;
    
    //services
    private Transform m_Transform;
    /// <summary>
    /// Data for one row; the constructor creates the production point info and the hero list so
    /// callers can fill them directly.
    /// </summary>
    public class RevengePanelInfo
    {
        public SharasojyuModel.ProductionPointInfo m_ProductionPointInfo;    //生产点信息
        public List<SharasojyuModel.HeroItemInfo> m_HeroItemInfoList;      //个人信息
        public int m_fight;                         //战力
        public int m_canLootCount;                  //剩余掠夺次数
        public RevengePanelInfo()
        {
            m_ProductionPointInfo = new SharasojyuModel.ProductionPointInfo();
            m_HeroItemInfoList = new List<SharasojyuModel.HeroItemInfo>();
        }
    }
    void Awake()
    {
        base.Awake();
        m_Transform = this.transform;

        m_revengePanelCloseButton = m_Transform.Find("backGround/revengePanelCloseButton").GetComponent<FUIButton>();
        m_revengePanelTittle = m_Transform.Find("tittleGroup/revengePanelTittle").GetComponent<FUILabel>();
        m_remainLootCount = m_Transform.Find("tittleGroup/remainLootCount").GetComponent<FUILabel>();
        m_addButton = m_Transform.Find("tittleGroup/addButton").GetComponent<FUIButton>();
        m_revengePanelItemGrid = m_Transform.Find("scrollPanel/revengePanelItemGrid").gameObject;

        m_revengeItemPrefab = m_Transform.Find("revengeItemPrefab").gameObject;
        m_nullTip = m_Transform.Find("nullTip").gameObject;
        // The row template lives inside the panel and stays inactive; each clone is activated when
        // added.
        m_revengeItemPrefab.SetActive(false);
    }

    void Start()
    {
        m_revengePanelCloseButton.OnClickCallback = delegate(GameObject _go)
        {
            GlobalEvent.dispatch(eEventName.Sharasojyu_revengePanelClose);
        };
    }

    protected override  void OnEnable()
    {
        base.OnEnable();
        tweenShow();
        m_revengePanelTittle.setText(Lang.get("tips_canGrabResourcePoint"));
        m_remainLootCount.setText(Lang.get("tips_leftGrabCount") + SharasojyuModel.s_instance.m_remainLootCount);
        #region 刷新生产点列表
        //第一步：销毁所有子物体
        for (int i = 0, len = m_revengePanelItemGrid.transform.childCount; i < len; i++)
        {
            Destroy(m_revengePanelItemGrid.transform.GetChild(i).gameObject);
        }

        //第二步获取角色资源
        CallBack cl = delegate()
        {
            //第三步：创建子物体
            List<RevengePanelInfo> infoList = SharasojyuModel.s_instance.m_RevengePanelList;

            //根据条目内容显隐提示
            m_nullTip.SetActive(infoList.Count == 0);
            
            for (int i = 0; i < infoList.Count; i++)
            {
                GameObject item = NGUITools.AddChild(m_revengePanelItemGrid, m_revengeItemPrefab);
                item.SetActive(true);
                RevengeItem revengeItem = item.AddComponent<RevengeItem>();
                revengeItem.OnRefresh(infoList[i], i);
            }
            m_revengePanelItemGrid.GetComponent<UIGrid>().enabled = true;
        };
        // Rows come from the model list, not from callback arguments, so the handler must fill
        // m_RevengePanelList before invoking cl.
        GlobalEvent.dispatch(eEventName.Sharasojyu_GetRoleResource, SharasojyuModel.s_instance.m_currentRevengerUID, cl);
        #endregion
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    public void OnClose()
    {
        CallBack call = delegate()
        {
            this.gameObject.SetActive(false);
            GlobalEvent.dispatch(eEventName.Sharasojyu_mainPanelShow);
        };
        // Deactivation and the main panel event wait for the close tween to call back.
        tweenClose(call);
    }
}
