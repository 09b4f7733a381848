/*
 * Shows one row of a ranking list and opens the ranked player's details when the icon is clicked.
 * Awake looks up the child widgets by path. OnRefresh then fills them from a RankListPanelInfo:
 * the icon, a 1-based rank with a medal for the top three, the level, the name, the server in
 * brackets, and a category label plus count chosen by the type. OnRefresh also builds the RankData
 * snapshot that the click handler reads, so it must run before any click reaches OnClickCircle.
 */
using UnityEngine;

public class RankItem : MonoBehaviour {

	public FUITexture m_heroIcon = null;
	private FUIButton mHeroBtnClick = null;
	public UISprite m_levelBack = null;
	private UISprite m_rankMedal = null;
	public FUILabel m_rankLabel = null;
	public FUILabel m_levelLabel = null;
	public FUILabel m_playerName = null;
	public FUILabel m_severName = null;
	public FUILabel m_typeLabel = null;
	public FUILabel m_timesLabel = null;

	private int m_type = 0;
	private RankListPanelView.RankListPanelInfo mInfo = null;
	private RankData m_RankData = null;
	private int mIndex = 0;

	private Transform m_Transform = null;

	void Awake()
	{
		m_Transform = this.transform;

		// The texture and the button come from the same "heroIcon" node, so the icon itself is the
		// click target wired at the end of Awake.
		m_heroIcon				= m_Transform.Find ("heroIcon").GetComponent<FUITexture>();
		mHeroBtnClick			= m_Transform.Find ("heroIcon").GetComponent<FUIButton>();
		m_levelBack				= m_Transform.Find ("levelBack").GetComponent<UISprite>();
		m_rankMedal            = m_Transform.Find ("RankLabel/medal").GetComponent<UISprite>();
		m_rankLabel				= m_Transform.Find ("RankLabel").GetComponent<FUILabel>();
		m_levelLabel			= m_Transform.Find ("levelBack/levelLabel").GetComponent<FUILabel>();
		m_playerName			= m_Transform.Find ("playerName").GetComponent<FUILabel>();
		m_severName				= m_Transform.Find ("severName").GetComponent<FUILabel>();
		m_typeLabel				= m_Transform.Find ("content/typeLabel").GetComponent<FUILabel>();
		m_timesLabel			= m_Transform.Find ("content/timesLabel").GetComponent<FUILabel>();

		mHeroBtnClick.OnClickCallback = OnClickCircle;
	}

	void OnClickCircle(GameObject obj)
	{
		// Clicking your own row does nothing. The panel's type index is shifted by one to form the
		// Rank value, so type 1 is sent as (Rank)2.
		if (!m_RankData.userId.Equals(UserInfoModel.inst.Uid)) 
			RankModel.inst.GetRankPlayerState(m_RankData, mIndex, (Rank)(m_type+1), m_RankData.userId);
	}

	void SetRankData()
	{
		// A fresh RankData is built on every refresh, so a reused row never keeps the previous
		// player's id. Icon, level and power are converted with ToInt from the player info
		// strings.
		m_RankData = new RankData ();
		m_RankData.userId = mInfo.m_playerInfo.m_playerUID;
		m_RankData.userIcon = mInfo.m_playerInfo.m_playerIcon.ToInt ();
		m_RankData.userName = mInfo.m_playerInfo.m_playerName;
		m_RankData.userLv = mInfo.m_playerInfo.m_level.ToInt ();
		m_RankData.power = mInfo.m_playerInfo.power.ToInt ();
		m_RankData.rank = mInfo.m_playerInfo.rank;
	}

	public void OnRefresh(RankListPanelView.RankListPanelInfo _info, int _type, int _index)
	{
		m_type = _type;
		this.mInfo = _info;
		this.mIndex = _index;

		SetRankData ();

		// With no icon name the texture is hidden, so a reused node does not show the
		// previous player's icon.
		if (!string.IsNullOrEmpty (_info.m_playerInfo.m_playerIcon)) {
			m_heroIcon.enabled = true;
			string iconname = GameUtils.GetUserIcon (_info.m_playerInfo.m_playerIcon);
			m_heroIcon.load (iconname);
		} else {
			m_heroIcon.enabled = false;
		}

		// The medal is hidden first and re-shown only for indices 0 to 2, so a recycled row that
		// once held a top-three player loses its medal.
		m_rankMedal.gameObject.SetActive (false);
		// Indices are zero-based but ranks are shown one-based: index 0 displays "1".
		m_rankLabel.text = (_index + 1).ToString();
		if (_index == 0)
		{
			m_rankMedal.gameObject.SetActive (true);
			m_rankMedal.spriteName = "medal_gold";
		}
		else if (_index == 1)
		{
			m_rankMedal.gameObject.SetActive (true);
			m_rankMedal.spriteName = "medal_silver";
		}
		else if(_index == 2){
			m_rankMedal.gameObject.SetActive (true);
			m_rankMedal.spriteName = "medal_bronze";
		}
		else m_rankMedal.gameObject.SetActive (false);
		// MakePixelPerfect resizes the sprite to the native size of whichever medal sprite was
		// just chosen.
		m_rankMedal.MakePixelPerfect ();

		m_levelLabel.setText (_info.m_playerInfo.m_level);
		m_playerName.setText (_info.m_playerInfo.m_playerName);
		// An empty server name shows nothing rather than "()". The value must be non-null because
		// Equals is called on it.
		if (_info.m_playerInfo.m_serverName.Equals (""))
		{
			m_severName.setText ("");
		}
		else
		{
			m_severName.setText ("("+_info.m_playerInfo.m_serverName+")");
		}


		// The type only chooses the localization key for the category text; the count shown is
		// m_Count in all three branches. Any other type leaves both labels as a reused row last
		// set them.
		if (m_type == 0)
		{
			m_typeLabel.setText (Lang.get ("SharasojyuView_tips2_10088"));
			m_timesLabel.setText (_info.m_Count.ToString ());
		}
		else if(1 == m_type)
		{
			m_typeLabel.setText (Lang.get ("SharasojyuView_tips2_10087"));
			m_timesLabel.setText (_info.m_Count.ToString ());
		}
		else if(2 == m_type)
		{
			m_typeLabel.setText (Lang.get ("SharasojyuView_tips2_10086"));
			m_timesLabel.setText (_info.m_Count.ToString ());
		}
	}
}
