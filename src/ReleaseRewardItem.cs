/*
 * Shows one battle-report row that lets the player offer a reward against the attacker. Awake
 * resolves the child widgets and takes the OfferARewardPanelView from the Sharasojyu module view,
 * and Start wires the reward button. OnRefresh fills the row from a BattleReportPlayerInfo; its
 * m_isReward value chooses between the button (1) and a progress label (2 or 3). A click is
 * refused with a tip when no offers remain. Otherwise it dispatches Sharasojyu_ReleaseReward with
 * a callback that marks the row as offered and lowers the shared remaining count.
 */
using UnityEngine;

public class ReleaseRewardItem : MonoBehaviour 
{
	public FUIButton m_rewardButton = null;
	public FUITexture m_heroIcon = null;
	public UISprite m_itemIcon = null;
	public UISprite m_circle = null;
	public UISprite m_levelBack = null;
	public FUILabel m_levelLabel = null;
	public FUILabel m_objectPlayerName = null;
	public FUILabel m_severName = null;
	public FUILabel m_whenTime = null;
	public FUILabel m_resourceCount = null;
	public FUILabel m_progressLabel = null;
	private FUILabel m_nebulaCount = null;
	public UISprite m_what = null;

	SharasojyuModel.BattleReportPlayerInfo m_info = null;
	OfferARewardPanelView m_OfferARewardPanelView = null;
	private int m_state = 0;

	private Transform m_Transform = null;

	void Awake()
	{
		m_Transform = this.transform;
		m_rewardButton			= m_Transform.Find ("state/rewardButton").GetComponent<FUIButton>();
		m_heroIcon				= m_Transform.Find ("heroIcon").GetComponent<FUITexture>();
		m_circle				= m_Transform.Find ("heroIcon/circle").GetComponent<UISprite>();
		m_levelBack				= m_Transform.Find ("levelBack").GetComponent<UISprite>();
		m_levelLabel			= m_Transform.Find ("levelBack/levelLabel").GetComponent<FUILabel>();
		m_objectPlayerName		= m_Transform.Find ("objectPlayerName").GetComponent<FUILabel>();
		m_severName				= m_Transform.Find ("severName").GetComponent<FUILabel>();
		m_whenTime				= m_Transform.Find ("content/whenTime").GetComponent<FUILabel>();
		m_resourceCount			= m_Transform.Find ("loot/resourceCount").GetComponent<FUILabel>();
		m_progressLabel			= m_Transform.Find ("state/progressLabel").GetComponent<FUILabel>();
		m_what					= m_Transform.Find ("loot/what").GetComponent<UISprite>();
		m_itemIcon				= m_Transform.Find ("loot/itemIcon").GetComponent<UISprite>();
		m_nebulaCount			= m_Transform.Find ("loot/itemIcon/count").GetComponent<FUILabel>();
		m_OfferARewardPanelView = Facade.getModuleView<SharasojyuController, SharasojyuView>().m_OfferARewardPanelView;
	}

	void Start()
	{
		m_rewardButton.OnClickCallback = delegate(GameObject _go) {
			// A remaining count of zero shows a tip at the button's local position and sends
			// nothing.
			if (SharasojyuModel.s_instance.m_remainReleaseRewardCount == 0) {
				GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("tips_cantOfferAward"), _go.transform.localPosition);
				return;
			}
			// This runs only if the handler of Sharasojyu_ReleaseReward invokes it. It decrements
			// the model's counter, which all rows share, and rewrites the panel's remaining-count
			// text.
			CallBack callback = delegate {
				m_state = 2;
				m_rewardButton.gameObject.SetActive(false);
				m_progressLabel.gameObject.SetActive(true);
				m_progressLabel.setText(Lang.get("tips_offerAwarding"));
				SharasojyuModel.s_instance.m_remainReleaseRewardCount -= 1;
				m_OfferARewardPanelView.m_content.setText(Lang.get("ScriptLang_441") + SharasojyuModel.s_instance.m_remainReleaseRewardCount + Lang.get("GoddessBoxView_count"));
			};
			// The attacker is identified by uid, server and last loot time.
			GlobalEvent.dispatch (eEventName.Sharasojyu_ReleaseReward, m_info.m_attackPlayerUID, m_info.m_server, m_info.m_lastLootTimeUnix,callback);
		};
	}

	public void OnRefresh(SharasojyuModel.BattleReportPlayerInfo _info)
	{
		this.m_info = _info;
		m_state = _info.m_isReward;

		// State 1 shows only the button; any other state hides it and shows the progress label.
		m_rewardButton.gameObject.SetActive (m_state == 1);
		m_progressLabel.gameObject.SetActive (!(m_state == 1));
		string tmpStr = "";
		// States other than 2 or 3 leave tmpStr empty, so the label is blank and keeps its
		// previous effect style.
		if (m_state == 3) {
			tmpStr = Lang.get ("tips_offerAwarding");
			m_progressLabel.effectStyle = UILabel.Effect.Outline;
		} else if (m_state == 2) {
			tmpStr = Lang.get ("ScriptLang_442");
			m_progressLabel.effectStyle = UILabel.Effect.None;
		}
		
		m_progressLabel.setText(tmpStr); 
		// The icon id is parsed with int.Parse, so a non-numeric or empty icon string throws here.
		GameUtils.SetIcon (int.Parse(_info.m_attackPlayerIcon),m_heroIcon);
		m_levelLabel.setText(_info.m_attackPlayerLv.ToString());
		m_objectPlayerName.setText(_info.m_attackPlayerName);
		// An empty server falls back to the local user's server name.
		if (string.IsNullOrEmpty (_info.m_server))
			m_severName.setText("( " + UserInfoModel.inst.ServerName + " )");
		else 
			m_severName.setText ("( " + _info.m_server + " )");
		m_whenTime.setText(_info.m_lastLootTime); 
		// The loot number is shown only when no reward config matches; otherwise the lines below
		// overwrite it.
		m_resourceCount.setText(_info.m_lootNumber.ToString());

		// The config is looked up by the local user's level as a string, not by the attacker's
		// level.
		SharasojyuRewardConfig item = GameConfig.get<SharasojyuRewardConfig>(UserInfoModel.inst.Lv.ToString());
		if (item != null) {
			m_nebulaCount.text = item.NebunaCount.ToString ();
			m_resourceCount.text = item.GoldCount.ToString ();
		}
	}
}
