/*
 * Fills one player row with an icon, name, level, guild and last login time from a
 * BuddyInfoFromServer entry. Awake binds the child widgets by name, and OnRefreshData fills them
 * and keeps the entry in m_playerInfo.
 */
using UnityEngine;

public class FirsTimeBuddyItem : MonoBehaviour
{

	public FUITexture m_playerIcon;
	public FUILabel m_playerName;
	public FUILabel m_playerLevel;
	public FUILabel m_guildName;
	public FUILabel m_lastLoginTime;

	private BuddySystemView m_BuddySystemView;
	private Transform m_Transform;
	
	public BuddyInfoFromServer m_playerInfo;

	private CallBack m_callBack = null;



	
	
	void Awake ()
	{
		m_Transform = transform;
		m_playerIcon = m_Transform.Find("playerIcon").GetComponent<FUITexture>();
		m_playerName = m_Transform.Find("playerName").GetComponent<FUILabel>();
		m_playerLevel = m_Transform.Find("playerLevel").GetComponent<FUILabel>();
		m_guildName = m_Transform.Find("guildName").GetComponent<FUILabel>();
		m_lastLoginTime = m_Transform.Find("lastLoginTime").GetComponent<FUILabel>();
	}

	void Start ()
	{
		m_BuddySystemView = Facade.getModuleView<BuddySystemController,BuddySystemView> ();
	}
	
	

	public void OnRefreshData (BuddyInfoFromServer _info)
	{
		m_playerInfo = _info;
		
		// The icon name must parse as an integer, or int.Parse throws. Example: "105" is above
		// 100, so it is looked up in RoleConfig, while "7" is looked up in IconConfig.
		if(int.Parse(_info.m_playerIconName) > 100)
		{
			RoleConfig _temRoleItemData = Config.get<RoleConfig> (_info.m_playerIconName);
			if (_temRoleItemData != null)
			{
				m_playerIcon.load (_temRoleItemData.icon);
			}
		}
		else
		{
			m_playerIcon.load (GameConfig.get<IconConfig> (_info.m_playerIconName).icon);
		}
		
		m_playerName.text = _info.m_playerName;
		m_playerLevel.text = _info.m_playerLevel + "";
		// The guild label is a localized prefix followed by the union name.
		m_guildName.text = Lang.get("ScriptLang_202") + _info.m_unionName;
		m_lastLoginTime.text = _info.m_lastLoginTime;
	}
}
