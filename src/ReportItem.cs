/*
 * Shows one battle report row and drives its two buttons. Awake caches child widgets by hierarchy
 * path. OnRefresh stores the report data and a state flag, and the click handlers wired in Start
 * read both later, so OnRefresh must run before either button is used. State 0 shows the m_player*
 * fields and hides the revenge button. Any other state shows the m_attackPlayer* fields and a
 * revenge button whose collider follows m_isRevenge. The check button fetches the battle log and
 * dispatches playback; the revenge button records the opponent in SharasojyuModel and requests
 * that role's resources before opening the revenge view.
 */
using UnityEngine;

public class ReportItem : MonoBehaviour
{
    //获取对象
    public FUIButton m_revengeButton;
    public FUIButton m_checkButton;
    public FUITexture m_heroIcon;
    public FUITexture m_itemIcon;
    public UISprite m_flag;
    public UISprite m_circle;
    public UISprite m_level;
    public UISprite m_lootWhat;
    public UISprite m_attackWhat;
    public FUILabel m_flagLabel;
    public FUILabel m_levelLabel;
    public FUILabel m_playerName;
    public FUILabel m_severName;
    public FUILabel m_content;
    public FUILabel m_resourceCount;
    public FUILabel m_revengeLabel;
    public GameObject m_loot;
    public GameObject m_attack;

    //services
    SharasojyuModel.BattleReportPlayerInfo m_info;

    private Transform m_Transform;
    /// <summary>
    /// Set by OnRefresh: 0 selects the m_player* fields and any other value the m_attackPlayer*
    /// fields, both for display and for what the click handlers copy into SharasojyuModel.
    /// </summary>
    private int m_state;

    void Awake()
    {
        m_Transform = this.transform;

        // Each Find path must match the prefab hierarchy; a missing child makes Find return null
        // and the GetComponent call throw.
        m_revengeButton = m_Transform.Find("revengeButton").GetComponent<FUIButton>();
        m_checkButton = m_Transform.Find("checkButton").GetComponent<FUIButton>();
        m_heroIcon = m_Transform.Find("heroIcon").GetComponent<FUITexture>();
        m_flag = m_Transform.Find("flag").GetComponent<UISprite>();
        m_circle = m_Transform.Find("heroIcon/circle").GetComponent<UISprite>();
        m_level = m_Transform.Find("level").GetComponent<UISprite>();

        m_lootWhat = m_Transform.Find("loot/lootWhat").GetComponent<UISprite>();
        m_itemIcon = m_Transform.Find("loot/itemTexture").GetComponent<FUITexture>();
        m_attackWhat = m_Transform.Find("attack/attackWhat").GetComponent<UISprite>();

        m_flagLabel = m_Transform.Find("flag/flagLabel").GetComponent<FUILabel>();
        m_levelLabel = m_Transform.Find("level/levelLabel").GetComponent<FUILabel>();
        m_playerName = m_Transform.Find("playerName").GetComponent<FUILabel>();
        m_severName = m_Transform.Find("severName").GetComponent<FUILabel>();
        m_content = m_Transform.Find("content").GetComponent<FUILabel>();
        m_resourceCount = m_Transform.Find("loot/resourceCount").GetComponent<FUILabel>();
        m_revengeLabel = m_Transform.Find("revengeButton/revengeLabel").GetComponent<FUILabel>();

        m_loot = m_Transform.Find("loot").gameObject;
        m_attack = m_Transform.Find("attack").gameObject;
    }

    void Start()
    {
        //查看战报
        m_checkButton.OnClickCallback = delegate(GameObject _go)
        {
            //播放战报
            GameNetBase.getNet<BattleBackNet>().GetLogInfo(m_info.BattleLogId, delegate(ErlKVMessage logMsg)
            {
                // A reply carrying an ErlString under "msg" is treated as an error text and only
                // shown as a tip; any other reply is handed to playback as the log itself.
                var errMsg = logMsg.getValue("msg");
                if (errMsg is ErlString)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, ((ErlString)errMsg).getValueString());
                }
                else
                {
                    // Set before BattleBackShow is dispatched, so listeners of that event can read
                    // this report's loot result from the model.
                    BattleBackModel.inst.GameOverCamp = m_info.m_lootResult;
                    // The event payload bundles the log id, the scene type, the raw reply and this
                    // row's m_info in otherDatas; TryFinish is called only after the dispatch
                    // returns.
                    SyncUiEvent callEvent = new SyncUiEvent(new BattleLogInfo() { logId = m_info.BattleLogId, type = Def.eSceneType.SHARASOJYU, logMsg = logMsg, otherDatas = new System.Object[] { m_info } });
                    GlobalEvent.dispatch(eEventName.BattleBackShow, callEvent);
                    callEvent.TryFinish();
                }

                // Runs after both branches, so the current opponent is recorded even when the
                // server returned an error; the level is stored as a string.
                if (m_state == 0)//被掠夺
                {
                    SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerName = m_info.m_playerName;
                    SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerIcon = m_info.m_playerIcon;
                    SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerLevel = m_info.m_playerLv.ToString();
                }
                else//偷袭
                {
                    SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerName = m_info.m_attackPlayerName;
                    SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerIcon = m_info.m_attackPlayerIcon;
                    SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerLevel = m_info.m_attackPlayerLv.ToString();
                }
            });
        };

        //报复
        m_revengeButton.OnClickCallback = delegate(GameObject _go)
        {
            #region 记录每次砂砾选中的玩家信息
            // Each ternary uses the same m_state split as OnRefresh, so the recorded opponent
            // matches the player shown in this row.
            SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerName = m_state == 0 ? m_info.m_playerName : m_info.m_attackPlayerName;
            SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerIcon = m_state == 0 ? m_info.m_playerIcon : m_info.m_attackPlayerIcon;
            SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerLevel = m_state == 0 ? m_info.m_playerLv.ToString() : m_info.m_attackPlayerLv.ToString();

            SharasojyuModel.s_instance.m_currentRevengerUID = m_state == 0 ? m_info.m_playerUID : m_info.m_attackPlayerUID;
            SharasojyuModel.s_instance.m_currentRevengerName = m_state == 0 ? m_info.m_playerName : m_info.m_attackPlayerName;

            SharasojyuModel.s_instance.m_currentRevengeLogId = m_info.BattleLogId;
            #endregion
            SharasojyuModel.s_instance.m_fightType = Def.eFightType.SharasojyuRevengeLootFight;

            // The callback always passes the attacker's name and level, which matches the
            // selection above because OnRefresh shows the revenge button only when m_state is
            // nonzero.
            CallBack callBack = new CallBack(() =>
            {
                GlobalEvent.dispatch(eEventName.Sharasojyu_BattlefieldReportPanelClose);
                var view = Facade.getModuleView<SharasojyuController, SharasojyuView>();
                view.OpenSharasojyuRevengeView(m_info.m_attackPlayerName, m_info.m_attackPlayerLv);
            });
            // The revenge view opens only if the Sharasojyu_GetRoleResource handler invokes the
            // callback; the UID sent is the one stored just above.
            GlobalEvent.dispatch(eEventName.Sharasojyu_GetRoleResource, SharasojyuModel.s_instance.m_currentRevengerUID, callBack);
        };
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void OnRefresh(SharasojyuModel.BattleReportPlayerInfo _data,int _m_state)
    {
        // Data and state are stored first because both click handlers read these fields at click
        // time rather than capturing them.
        m_info = _data;
		m_state = _m_state;
        #region 目标1
        // m_lootResult 0 shows the "fail_flag" sprite with the tips_fialed text; every other value
        // shows "win_flag" with tips_successed.
        if (_data.m_lootResult == 0)//掠夺成功
        {
            m_flag.spriteName = "fail_flag";
            m_flagLabel.setText(Lang.get("tips_fialed"));
        }
        else//掠夺失败
        {
            m_flag.spriteName = "win_flag";
            m_flagLabel.setText(Lang.get("tips_successed"));
        }

        if (m_state == 0)//被掠夺
        {
            // The icon id arrives as a string and is converted with Utils.StrToInt before the
            // texture is set.
            GameUtils.SetIcon(Utils.StrToInt(_data.m_playerIcon), m_heroIcon);
            m_levelLabel.setText(_data.m_playerLv.ToString());
            m_playerName.setText(_data.m_playerName);
            m_content.setText(_data.m_lastLootTime + Lang.get("tips_youGrabHim"));
            m_revengeButton.gameObject.SetActive(false);
        }
        else//偷袭
        {
            GameUtils.SetIcon(Utils.StrToInt(_data.m_attackPlayerIcon), m_heroIcon);
            m_levelLabel.setText(_data.m_attackPlayerLv.ToString());
            m_playerName.setText(_data.m_attackPlayerName);
            m_content.setText(_data.m_lastLootTime + Lang.get("tips_sneakAttack"));
            m_revengeButton.gameObject.SetActive(true);
            // m_isRevenge: 2 already revenged, 1 revengeable, 0 not revengeable. Other values
            // leave the collider and label as they were; the button is shown again here, since a
            // pooled row may have hidden it at state 0.
            if (_data.m_isRevenge == 2)//已报复
            {
                m_revengeButton.GetComponent<BoxCollider>().enabled = false;
                m_revengeLabel.setText(Lang.get("tips_revengeSuccessed"));
            }
            else if (_data.m_isRevenge == 1)//可以报复
            {
                m_revengeButton.GetComponent<BoxCollider>().enabled = true;
                m_revengeLabel.setText(Lang.get("SharasojyuView_tips26"));
            }
            else if (_data.m_isRevenge == 0)//不可报复
            {
                m_revengeButton.GetComponent<BoxCollider>().enabled = false;
                m_revengeLabel.setText(Lang.get("SharasojyuView_tips26"));
            }
        }
        // The server value is wrapped in spaced parentheses, so 12 is shown as "( 12 )".
        m_severName.setText("( " + _data.m_server + " )");

        // iconName stays empty when m_lootResourceType matches none of the four types, and the
        // texture and sprite visibility is then left as the previous refresh set it.
        // m_lootResourceType must be non-null, since Equals is called on it.
        string iconName = "";
        if (_data.m_lootResourceType.Equals("role_money"))
        {
            iconName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.money);
            m_itemIcon.gameObject.SetActive(false);
            m_lootWhat.gameObject.SetActive(true);
        }

        else if (_data.m_lootResourceType.Equals("rmb"))
        {
            iconName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
            m_itemIcon.gameObject.SetActive(false);
            m_lootWhat.gameObject.SetActive(true);
        }
        else if (_data.m_lootResourceType.Equals("prop"))
        {
            // For "prop" the rmb sprite name is still written to m_lootWhat, but that sprite is
            // hidden; the item texture comes from ItemConfig and keeps its old image when no
            // config is found.
            iconName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
            m_itemIcon.gameObject.SetActive(true);
            m_lootWhat.gameObject.SetActive(false);
            var itemConfig = Config.get<ItemConfig>( _data.m_lootResourceItemID);
            if (itemConfig != null)
            {
                m_itemIcon.load(itemConfig.icon);
            }
        }
        else if (_data.m_lootResourceType.Equals("nebula"))
        {
            // Nebula loot uses a fixed texture path; the "object" sprite name goes to the hidden
            // m_lootWhat.
            iconName = "object";
            m_itemIcon.gameObject.SetActive(true);
            m_lootWhat.gameObject.SetActive(false);
            m_itemIcon.load("Sharasojyu/nebula");
        }

        m_lootWhat.spriteName = iconName;
        m_resourceCount.setText(_data.m_lootNumber.ToString());
        #endregion
    }
	
}
