/*
 * One hero entry in the handbook grid. Awake caches the child widgets and, if the handbook view
 * exists, makes a click open the hero info panel for the role stored by the latest OnRefreshData.
 * Each refresh fills the icon and name and starts the entry gray, with a black background and
 * stage sides. It switches them to full color when a bag role has the same Sid.
 */
using UnityEngine;
using System.Collections.Generic;

public class HandBookHeroItem : MonoBehaviour
{
    public FUIButton m_heroButton;
    public FUITexture m_heroIcon;
    public GameObject m_stage;
    public FUILabel m_heroName;
    UISprite mBg;

    private Transform m_Transform;
    private HandBookView m_HandBookView;
    private RoleConfig m_RoleConfig;

    Color m_nameColor;
    void Awake()
    {
        m_Transform = this.transform;
        m_heroButton = m_Transform.GetComponent<FUIButton>();
        m_heroIcon = m_Transform.Find("back/heroIcon").GetComponent<FUITexture>();
        m_stage = m_Transform.Find("stage").gameObject;
        mBg = m_Transform.Find("Bg").GetComponent<UISprite>();
        m_heroName = m_Transform.Find("back/heroName").GetComponent<FUILabel>();
        m_HandBookView = Facade.getModuleView<HandBookController, HandBookView>();
        // Without the view, no click handler is attached to the button.
        if (null != m_HandBookView)
        {
            m_heroButton.OnClickCallback = (GameObject _go) =>
            {
                m_HandBookView.m_showHeroInfoPanel.SetActive(true);
                HandBookModel.s_instance.m_currentClickedHero = m_RoleConfig;
                m_HandBookView.OnRefreshHeroInfoPanelData(m_RoleConfig, false);
            };
        }
        m_nameColor = new Color(148, 83, 57, 255);
    }

    public void OnRefreshData(RoleConfig _config)
    {
        // The config is stored before the null check, so a null config changes what a click opens
        // but leaves the old icon and name.
        m_RoleConfig = _config;

        if (null == _config)
            return;

        if (null != m_heroIcon)
            m_heroIcon.load(_config.icon);

        if (null != m_heroName)
            m_heroName.text = _config.name;

        // Starts in the gray look; the loop below restores color for a role found in the bag.
        m_heroIcon.SetGray(true);
        mBg.color = new Color(0, 0, 0, 255);

        UISprite s_right= m_stage.transform.Find("right").GetComponent<UISprite>();
        UISprite s_left = m_stage.transform.Find("left").GetComponent<UISprite>();
        s_left.color = s_right.color = mBg.color;
        // Searches the bag roles (argument 0) for a matching Sid and stops at the first match.
        List<RoleData> roleDatas = BagModel.inst.GetAllRoleDataInBag(0);
        foreach (RoleData roleData in roleDatas)
        {
            if (roleData.baseData.Sid.Equals(_config.Sid))
            {
                m_heroIcon.SetGray(false);
                mBg.color = Color.white;
                s_left.color = s_right.color = mBg.color;
                break;
            }
        }
    }
}
