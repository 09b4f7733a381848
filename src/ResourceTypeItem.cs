/*
 * Shows one resource point as a selectable tile. OnRefresh takes a config SID and loads its icon
 * and frame from SharasojyuConfig. It keeps both that SID and the config's ID, and the click
 * handler later writes them into SharasojyuModel. A click clears the highlight on every tile in
 * the model's m_ResourceTypeItemList, then either reuses loot info already cached in the model or
 * asks for new snatch targets, and finally marks this tile as the selection.
 */
using UnityEngine;

public class ResourceTypeItem : MonoBehaviour
{
    //获取对象
    public FUIButton m_selfButton;
    public FUITexture m_resourceIcon;
    public UISprite m_circle;
    public GameObject m_circleSelected;

    //services
    private string m_sid;
    private string m_resourceSID;
    private LootPointPanelView m_LootPointPanelView;
    private SharasojyuModel.LootInfoFromServer m_LootInfoFromServer;

    private Transform m_Transform;

    void Awake()
    {
        m_Transform = this.transform;

        m_selfButton = m_Transform.GetComponent<FUIButton>();
        m_resourceIcon = m_Transform.Find("resourceIcon").GetComponent<FUITexture>();
        m_circle = m_Transform.Find("resourceIcon/circle").GetComponent<UISprite>();
        m_circleSelected = m_Transform.Find("resourceIcon/circle_selected").gameObject;
    }

    void Start()
    {
        m_LootPointPanelView = Facade.getModuleView<SharasojyuController, SharasojyuView>().m_LootPointPanelView;

        m_selfButton.OnClickCallback = delegate(GameObject _go)
        {
            //还原选中物的选中状态
            foreach (var mResourceTypeItem in SharasojyuModel.s_instance.m_ResourceTypeItemList.Values)
            {
                mResourceTypeItem.m_circleSelected.SetActive(false);
            }
            //列表里面如果已经有了就不刷新，没有就刷新
            var currentLootInfoFromServer = SharasojyuModel.s_instance.m_LootInfoFromServerList.Find(d => d.m_resourceSID == m_resourceSID);
            if (currentLootInfoFromServer != null)
            {
                GlobalEvent.dispatch(eEventName.Sharasojyu_GetLootObject, currentLootInfoFromServer.m_resourceSID, 1);
            }
            else
            {
                CallBack cb = new CallBack(() =>
                {
                    GlobalEvent.dispatch(eEventName.Sharasojyu_LootPointPanelRefresh, 2);
                });
                GlobalEvent.dispatch(eEventName.Sharasojyu_LootPointPanelRefresh, 1);
                GlobalEvent.dispatch(eEventName.Sharasojyu_GetSnatchTarget, m_sid, cb);
            }
            SharasojyuModel.s_instance.m_ChooseLootProductionPoint = m_sid;
            SharasojyuModel.s_instance.m_lootResourceSID = m_resourceSID;

            m_circleSelected.SetActive(true);
        };
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void OnRefresh(string _sid)
    {
        m_resourceSID = _sid;
        var sharasojyuConfig = GameConfig.get<SharasojyuConfig>(_sid);
        // The SID must exist in SharasojyuConfig, since the result is used without a null check.
        m_resourceIcon.load(sharasojyuConfig.icon);
        m_sid = sharasojyuConfig.ID;
        m_circle.spriteName = GameUtils.GetSharaFrameBg(sharasojyuConfig.itemId);
        m_LootInfoFromServer = SharasojyuModel.s_instance.m_LootInfoFromServerList.Find(_data => _data.m_resourceSID == _sid);
        // Only turns the highlight on; clearing other tiles is left to the click handler.
        if (SharasojyuModel.s_instance.m_lootResourceSID == _sid)
        {
            m_circleSelected.SetActive(true);
        }
    }
}
