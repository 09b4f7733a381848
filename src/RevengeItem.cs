/*
 * Shows one revenge target entry: its production point reward, defending heroes, defensive power
 * and lootable count. Awake caches widgets and takes the shared hero prefab and the revenge panel
 * from the SharasojyuView module. OnRefresh rebuilds the hero grid from the entry's hero list and
 * chooses between an item texture and a sprite for the reward. The loot button refuses when the
 * model's remaining loot count is 0. Otherwise it stores the production point, closes the revenge
 * panel and opens role selection for a fight.
 */
using UnityEngine;

public class RevengeItem : MonoBehaviour {

    //获取对象
    public FUIButton m_lootButton;
    public FUITexture m_rewardIcon;
    public UISprite m_circle;
    public UISprite rewardSprite;
    public FUILabel m_lootCount;
    public FUILabel m_fighting;
    public GameObject m_itemGrid;
    public GameObject m_heroItem3Prefab;
    //services
    private RevengePanelView m_RevengePanelView;
    private RevengePanelView.RevengePanelInfo m_info;
    private int m_index;

    private Transform m_Transform;

    void Awake()
    {
        m_Transform = this.transform;

        m_lootButton = m_Transform.Find("lootButton").GetComponent<FUIButton>();
        m_rewardIcon = m_Transform.Find("rewardIcon").GetComponent<FUITexture>();
        m_circle = m_Transform.Find("rewardIcon/circle").GetComponent<UISprite>();
        m_lootCount = m_Transform.Find("lootCount").GetComponent<FUILabel>();
        m_fighting = m_Transform.Find("fight").GetComponent<FUILabel>();
        rewardSprite = m_Transform.Find("rewardSprite").GetComponent<UISprite>();

        m_itemGrid = m_Transform.Find("scrollPanel/itemGrid").gameObject;
        m_heroItem3Prefab = Facade.getModuleView<SharasojyuController, SharasojyuView>().m_heroItem3Prefab;
        // The shared template is kept inactive, so each clone made in OnRefresh is activated
        // explicitly.
        m_heroItem3Prefab.SetActive(false);
        m_RevengePanelView = Facade.getModuleView<SharasojyuController, SharasojyuView>().m_RevengePanelView;
    }

    void Start()
    {
        m_lootButton.OnClickCallback = delegate(GameObject _go)
        {
            // Only exactly 0 blocks; the tip is placed at the button's local position.
            if (SharasojyuModel.s_instance.m_remainLootCount == 0)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantGrab"), _go.transform.localPosition);
                return;
            }
            // The chosen production point is written to the model before this panel closes and
            // role selection opens.
            SharasojyuModel.s_instance.m_ChooseLootProductionPoint = m_info.m_ProductionPointInfo.m_sid;
            GlobalEvent.dispatch(eEventName.Sharasojyu_revengePanelClose);
            SharasojyuModel.s_instance.selectedRoleType = 2;
            GlobalEvent.dispatch(eEventName.Sharasojyu_SelectRolePanelShow, SelectRolePanelView.StartButtonType.fight);
        };
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void OnRefresh(RevengePanelView.RevengePanelInfo _info, int _index)
    {
        m_index = _index;
        m_info = _info;
        // The child count is read once, and because Destroy only takes effect at the end of the
        // frame, GetChild(i) still indexes the old children throughout the loop.
        for (int i = 0, len = m_itemGrid.transform.childCount; i < len; i++)
        {
            var item = m_itemGrid.transform.GetChild(i).GetComponent<HeroItem3>();
            if (item != null)
            {
                // RemoveEvent runs on each HeroItem3 before its object is destroyed; children
                // without one are destroyed directly.
                item.RemoveEvent();
            }
            Destroy(m_itemGrid.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < _info.m_HeroItemInfoList.Count; i++)
        {
            // Each clone gets a fresh HeroItem3 component, is named after the hero SID and is
            // scaled to 0.8.
            GameObject item = NGUITools.AddChild(m_itemGrid, m_heroItem3Prefab);
            item.SetActive(true);
            HeroItem3 heroItem3 = item.AddComponent<HeroItem3>();
            item.name = _info.m_HeroItemInfoList[i].m_SID;
            heroItem3.OnRefresh(_info.m_HeroItemInfoList[i]);
            item.transform.localScale = Vector3.one * 0.8f;
        }
        // The grid is enabled only after all clones exist, so its layout covers the new set.
        m_itemGrid.GetComponent<UIGrid>().enabled = true;

        m_fighting.setText(Lang.get("defensivePower") + _info.m_fight);
        m_lootCount.setText(Lang.get("ScriptLang_443") + _info.m_canLootCount);
        // "prop" rewards show the ItemConfig icon, which must exist for m_itemSid. Other types
        // show a sprite, and an unknown type keeps the previous sprite name before
        // MakePixelPerfect resizes it.
        if (_info.m_ProductionPointInfo.m_type.Equals("prop"))
        {
            m_rewardIcon.load(GameConfig.get<ItemConfig>(_info.m_ProductionPointInfo.m_itemSid).icon);
            rewardSprite.gameObject.SetActive(false);
            m_rewardIcon.gameObject.SetActive(true);

        }
        else
        {
            rewardSprite.gameObject.SetActive(true);
            m_rewardIcon.gameObject.SetActive(false);
            if (_info.m_ProductionPointInfo.m_type.Equals("rmb"))
            {
                rewardSprite.spriteName = "rmb";
            }
            else if (_info.m_ProductionPointInfo.m_type.Equals("role_money"))
            {
                rewardSprite.spriteName = "gold";
            }
            else if (_info.m_ProductionPointInfo.m_type.Equals("nebula"))
            {
                rewardSprite.spriteName = "object";
            }
            rewardSprite.MakePixelPerfect();
        }
    }
}
