/*
 * Shows one bounty offer and handles accepting it. OnRefresh stores the RewardInfo and fills the
 * target's icon, level and name, the server label, the offerer name, and the reward and star
 * counts. It shows the accept button only when m_rewardType is 1. Accepting records the target as
 * the current opponent in SharasojyuModel and sets the reward fight type. Targets whose UID has
 * fewer than 6 characters get a locally built revenge entry from LevelConfig and the callback runs
 * at once; others request the role's resources first, and in both cases the callback opens the
 * revenge view.
 */
using UnityEngine;

public class RewardListItem : MonoBehaviour
{
    //获取对象
    public FUIButton m_acceptButton;
    public FUITexture m_heroIcon;
    public UISprite m_circle;
    public UISprite m_levelBack;
    public FUILabel m_levelLabel;
    public FUILabel m_objectPlayerName;
    public FUILabel m_severName;
    public FUILabel m_playerName;
    public FUILabel m_canGetWhat;
    public FUILabel m_starGetWhat;
    FUILabel mHintLab;
    //servces
    private OfferARewardPanelView m_OfferARewardPanelView;
    private OfferARewardPanelView.RewardInfo m_info;

    private Transform m_Transform;

    void Awake()
    {
        m_Transform = this.transform;

        m_acceptButton = m_Transform.Find("acceptButton").GetComponent<FUIButton>();
        m_heroIcon = m_Transform.Find("heroIcon").GetComponent<FUITexture>();
        m_circle = m_Transform.Find("heroIcon/circle").GetComponent<UISprite>();
        m_levelBack = m_Transform.Find("levelBack").GetComponent<UISprite>();
        m_levelLabel = m_Transform.Find("levelBack/levelLabel").GetComponent<FUILabel>();
        m_objectPlayerName = m_Transform.Find("objectPlayerName").GetComponent<FUILabel>();
        m_severName = m_Transform.Find("severName").GetComponent<FUILabel>();
        m_playerName = m_Transform.Find("content/playerName").GetComponent<FUILabel>();
        m_canGetWhat = m_Transform.Find("canGetWhat").GetComponent<FUILabel>();
        m_starGetWhat = m_Transform.Find("starGetWhat").GetComponent<FUILabel>();
        mHintLab = Utils.FindObj<FUILabel>(m_Transform, "content/Label");
    }

    void Start()
    {
        m_acceptButton.OnClickCallback = delegate(GameObject _go)
        {
            // Checks run in order: level below 20 shows a message box, no remaining accepts shows
            // a tip, and the player's own offer is refused; only then is any model state written.
            if (UserInfoModel.inst.Lv < 20)
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow,
                    new MessageBoxInfo() { btns = Lang.get("sure"), content = Lang.get("ScriptLang_444"), title = Lang.get("tips_hint") });
                return;
            }
            //是否可以接任务
            if (SharasojyuModel.s_instance.m_remainAccepteRewardCount == 0)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantOfferAwardByCount"));
                return;
            }
            if (m_info.m_offerPlayerUID.Equals(UserInfoModel.inst.Uid))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantOfferAwardByMyself"));
                return;
            }
            SharasojyuModel.s_instance.m_fightType = Def.eFightType.SharasojyuRewardLootFight;
            // The opponent UID is the offerer's, while the revenger UID set below comes from the
            // target player info.
            SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerUID = m_info.m_offerPlayerUID;
            SharasojyuModel.s_instance.m_currentOpponentInfo.m_resourceUID = m_info.m_uid;
            SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerLevel = m_info.m_playerInfo.m_level;
            SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerIcon = m_info.m_playerInfo.m_playerIcon;
            SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerName = m_info.m_playerInfo.m_playerName;
            SharasojyuModel.s_instance.m_currentRevengerUID = m_info.m_playerInfo.m_playerUID;
            SharasojyuModel.s_instance.m_currentRevengeItemUID = m_info.m_uid;
            // The callback closes the bounty and report panels and opens the revenge view with the
            // target's name and its level converted from string.
            CallBack CBack = new CallBack(() =>
            {
                GlobalEvent.dispatch(eEventName.Sharasojyu_OfferARewardPanelClose);
                GlobalEvent.dispatch(eEventName.Sharasojyu_BattlefieldReportPanelClose); //窃取成功后关闭战报面板
                var view = Facade.getModuleView<SharasojyuController, SharasojyuView>();
                view.OpenSharasojyuRevengeView(m_info.m_playerInfo.m_playerName, Utils.StrToInt(m_info.m_playerInfo.m_level));
            });
            if (m_info.m_playerInfo.m_playerUID.Length < 6) //假对象  帐号<6
            {
                // For these short UIDs no server request is made; instead a single local entry is
                // built with an empty uid, production point sid "1", type "nebula" and the star
                // count as its loot count.
                RevengePanelView.RevengePanelInfo info = new RevengePanelView.RevengePanelInfo();
                info.m_ProductionPointInfo.m_uid = string.Empty;
                info.m_ProductionPointInfo.m_sid = "1";
                info.m_ProductionPointInfo.m_type = "nebula";
                info.m_canLootCount = m_info.m_starCount;

                // The target UID doubles as a LevelConfig key; without a config the entry keeps an
                // empty hero list.
                LevelConfig cfg = GameConfig.get<LevelConfig>(m_info.m_playerInfo.m_playerUID);
                if (cfg != null)
                {
                    RoleSkinModel rsIns = RoleSkinModel.inst;
                    for (int i = 0; i < cfg.showEnemys.Length; i++)
                    {
                        var heroItemInfo = new SharasojyuModel.HeroItemInfo();
                        rsIns.DataAnalysisBy(cfg.showEnemys[i], ref heroItemInfo);
                        // Random.Range with ints excludes the maximum, so a target level of 30
                        // yields 20 to 29.
                        heroItemInfo.m_level = Random.Range(m_info.m_playerInfo.m_level.ToInt() - 10, m_info.m_playerInfo.m_level.ToInt());
                        // Star and stage grow linearly with level and are truncated and capped:
                        // level 25 gives star (int)2.26 = 2 and stage (int)6.15 = 6, and star caps
                        // at 5 and stage at 9.
                        heroItemInfo.m_star = (int)(0.06f * heroItemInfo.m_level + 0.76f) <= 5 ? (int)(0.06f * heroItemInfo.m_level + 0.76f) : 5;
                        heroItemInfo.m_stage = (int)(0.14f * heroItemInfo.m_level + 2.65f) <= 9 ? (int)(0.14f * heroItemInfo.m_level + 2.65f) : 9;
                        heroItemInfo.m_icon = heroItemInfo.m_SID;

                        info.m_HeroItemInfoList.Add(heroItemInfo);
                    }
                }

                // The model list is replaced so the revenge panel shows exactly this one entry.
                SharasojyuModel.s_instance.m_RevengePanelList.Clear();
                SharasojyuModel.s_instance.m_RevengePanelList.Add(info);

                //打开选择伙伴界面
                CBack();

            }
            else
            {
                // Longer UIDs go through Sharasojyu_GetRoleResource with the same callback instead
                // of calling it directly.
                GlobalEvent.dispatch(eEventName.Sharasojyu_GetRoleResource, SharasojyuModel.s_instance.m_currentRevengerUID, CBack);
            }
        };
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void OnRefresh(OfferARewardPanelView.RewardInfo _info)
    {
        m_info = _info;
        // int.Parse throws on a non-numeric icon string, so the icon id must be numeric.
        GameUtils.SetIcon(int.Parse(_info.m_playerInfo.m_playerIcon), m_heroIcon);
        m_levelLabel.setText(_info.m_playerInfo.m_level);
        m_objectPlayerName.setText(_info.m_playerInfo.m_playerName);
        // An empty server name leaves the label blank; otherwise SeverNameBy resolves it and the
        // result is wrapped, e.g. "(abc)".
        if (_info.m_playerInfo.m_serverName.Equals(""))
        {
            m_severName.setText("");
        }
        else
        {
            string serve = SeverNameBy(_info.m_playerInfo.m_serverName);
            m_severName.setText(string.Format("({0})", serve));
        }
        // NGUI color markup: [00ff00] turns the offerer name green and [-] ends the color.
        m_playerName.setText("[00ff00]" + _info.m_offerPlayerName + "[-]");
        m_canGetWhat.setText(_info.m_rewardCount.ToString());
        m_starGetWhat.setText(_info.m_starCount.ToString());
        if (_info.m_rewardType == 1)
        {
            m_acceptButton.gameObject.SetActive(true);
        }
        else
        {
            m_acceptButton.gameObject.SetActive(false);
        }
        mHintLab.text = Lang.get("Sharasojyu_postRewardHint");
    }
    /// <summary>
    /// A purely numeric server value, e.g. "3", is replaced by the current user's ServerName;
    /// anything else is returned unchanged.
    /// </summary>
    string SeverNameBy(string sever)
    {
        int val;
        if (int.TryParse(sever, out val))
        {
            return UserInfoModel.inst.ServerName;
        }
        else
        {
            return sever;
        }
    }
}
