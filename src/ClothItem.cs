/*
 * Shows one stole entry in the handbook. Each refresh looks up the entry's child widgets and fills
 * the icon and name from the given StoleConfig. It then colors the entry by whether the player has
 * finished that stole. Clicking the entry records the stored config on HandBookModel as the
 * currently clicked cloth and opens the handbook's cloth info panel for it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClothItem : MonoBehaviour
{
    public FUIButton m_clothItem;
    public FUITexture m_clothIcon;
    public FUITexture m_back;
    public FUILabel m_clothName;

    private Transform m_Transform;
    private HandBookView m_HandBookView;
    private StoleConfig m_StoleConfig;

    /// <summary>
    /// A null config logs an error and returns before the widgets or the click handler are set
    /// here, so any earlier state stays as it was.
    /// </summary>
    public void OnRefreshData(StoleConfig _config)
    {
        if (null == _config)
        {
            Log.error("圣衣数据为空");
            return;
        }
        m_Transform = this.transform;
        m_clothItem = m_Transform.GetComponent<FUIButton>();
        m_clothIcon = m_Transform.Find("back/clothIcon").GetComponent<FUITexture>();
        m_back = m_Transform.Find("back").GetComponent<FUITexture>();
        m_clothName = m_Transform.Find("back/clothName").GetComponent<FUILabel>();

        // The handler reads m_StoleConfig when the entry is clicked, not when the handler is
        // assigned, so a click opens the config from the most recent refresh.
        m_clothItem.OnClickCallback = (GameObject _go) =>
        {
            m_HandBookView = Facade.getModuleView<HandBookController, HandBookView>();
            m_HandBookView.m_showClothInfoPanel.SetActive(true);
            HandBookModel.s_instance.m_currentClickedCloth = m_StoleConfig;
            m_HandBookView.OnRefreshClothInfoPanelData(m_StoleConfig);
        };

        m_StoleConfig = _config;
        m_clothIcon.load(_config.icon);
        m_clothName.text = _config.name;

        // Scans the finished stoles from ClothModel (argument 0) for a matching stoleId and stops
        // at the first match.
        List<StoleData> s_AllFinishedStole = ClothModel.Inst.GetAllFinishedStole(0);
        bool s_isGray = false;
        foreach (StoleData s_Stole in s_AllFinishedStole)
        {
            if (s_Stole.baseData.stoleId.Equals(_config.stoleId))
            {
                s_isGray = true;
                break;
            }
        }
        // s_isGray is true when the stole is finished. A finished stole gets a colored icon and a
        // white back; an unfinished one gets a gray icon and a black back.
        m_clothIcon.SetGray(!s_isGray);
        m_back.color = s_isGray ? Color.white : new Color(0, 0, 0, 255);
    }
}
