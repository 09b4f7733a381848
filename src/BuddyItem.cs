/*
 * Shows the friends screen: one row per player, the scrolling friend list, and the controller that
 * sends row actions to the server. BuddyItem binds one BuddyInfoFromServer to a row, choosing its
 * button handlers and labels from the model's CurrentType. BuddyListWidget fills a recycled scroll
 * view from BuddySystemModel.BuddyInfoSortedList. Row actions dispatch a GlobalEvent that carries
 * a CallBack; BuddySystemController, which subscribes only in onShow, hands it to BuddySystemNet.
 * The callback later edits the shared BuddySystemModel singleton lists and refreshes the affected
 * widgets.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// One row of the friend screens, reused by the scroll view for different players and tabs, so
/// every bind must reset whatever state it may have changed before.
/// </summary>
public class BuddyItem : BaseViewWidgets
{
    public FUILabel m_sortNumber;
    public FUILabel m_playerName;
    public FUILabel m_guildName;
    public FUILabel m_lastLoginTime;
    public GameObject m_online;
    public FUIButton m_button0;
    public FUIButton m_button1;
    public UISprite m_powerIcon;
    public UISprite m_powerIcon_0;
    /// <summary>
    /// Resolved in Start; the delete, accept and head-click handlers dereference it, so they must
    /// not run before Start.
    /// </summary>
    private BuddySystemView m_BuddySystemView;

    /// <summary>
    /// The player currently bound to this row; click handlers read it when clicked, not when the
    /// handler was assigned.
    /// </summary>
    public BuddyInfoFromServer m_playerInfo;
    private Transform m_Transform;
    /// <summary>
    /// Parent under which a single CommonUserHead child is kept and reused across rebinds.
    /// </summary>
    Transform player;
    Transform Head;
    /// <summary>
    /// Created on the first head click and reused for later clicks.
    /// </summary>
    BuddyBattleInfoView buddyBattleInfoView;
    /// <summary>
    /// Template for the battle info view; kept across OnRefreshData calls that pass no transform.
    /// </summary>
    Transform buddyBattleTrans;
    /// <summary>
    /// Looks up every child by fixed path, so renaming a child in the prefab makes the matching
    /// Find return null here; the sort number label is hidden even though binds still write it.
    /// </summary>
    public override void Init()
    {
        base.Init();
        m_Transform = this.transform;
        player = m_Transform.Find("player");
        Head = ViewInfo.TransfDic["UserHead"];
        m_sortNumber = m_Transform.Find("sortNumber").GetComponent<FUILabel>();
        m_sortNumber.gameObject.SetActive(false);
        m_playerName = m_Transform.Find("playerName").GetComponent<FUILabel>();
        m_guildName = m_Transform.Find("guildName").GetComponent<FUILabel>();
        m_lastLoginTime = m_Transform.Find("lastLoginTime").GetComponent<FUILabel>();
        m_online = m_Transform.Find("online").gameObject;
        m_button0 = m_Transform.Find("buttons/button0").GetComponent<FUIButton>();
        m_button1 = m_Transform.Find("buttons/button1").GetComponent<FUIButton>();
        m_powerIcon = m_Transform.Find("powerIcon").GetComponent<UISprite>();
        m_powerIcon_0 = m_Transform.Find("powerIcon_0").GetComponent<UISprite>();
    }
    protected override void Start()
    {
        base.Start();
        m_BuddySystemView = Facade.getModuleView<BuddySystemController, BuddySystemView>();
    }
    /// <summary>
    /// The async handle is created before the user info request and finished only inside its reply,
    /// then TryFinish is called right after the request is sent.
    /// </summary>
    void PrivateChat(GameObject _go)
    {
        SyncUiEvent sync = new SyncUiEvent(ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE);
        var handle = sync.Combiner.CreateAsyncHandle();
        ChatModel.inst.ReqGetChatUserInfo(delegate
        {
            GlobalEvent.dispatch(eEventName.ChatShow, sync);
            handle.Finish();
        }, m_playerInfo.m_UID);
        sync.TryFinish();
    }

    /// <summary>
    /// Stores the target on the model because the confirm callback below reads the model field, not
    /// this row, when the user answers.
    /// </summary>
    void DeleteBuddy(GameObject _go)
    {
        if (null != m_playerInfo)
        {
            BuddySystemModel.s_instance.m_relatedBuddyInfoFromServer = m_playerInfo;
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = "cancelOrSureSpace".Lang(),
                content = "buddySystem_deletTips".Lang(m_playerInfo.m_playerName),
                title = "",
                callback = (int type, object[] args) =>
                {
                    // Only a result of 1 from the message box leads to a server delete; any other
                    // result does nothing.
                    if (type == 1)
                    {
                        // Runs after the server reply; removes the player from both the raw and
                        // the sorted list so they stay in step, then rebuilds the list widget.
                        CallBack callback = delegate
                            {
                                BuddySystemModel.s_instance.BuddyInfoFromServerList.Remove(BuddySystemModel.s_instance.m_relatedBuddyInfoFromServer);
                                BuddySystemModel.s_instance.BuddyInfoSortedList.Remove(BuddySystemModel.s_instance.m_relatedBuddyInfoFromServer);
                                m_BuddySystemView.m_BuddyListWidget.OnRefresh();
                            };
                        GlobalEvent.dispatch(eEventName.BuddyDelete, BuddySystemModel.s_instance.m_relatedBuddyInfoFromServer.m_UID, callback);
                    }
                }
            });
        }
        else
        {
            // Without bound info only a one-button notice is shown and no request is sent.
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = "sure".Lang(),
                content = "buddySystem_playerInfoMiss".Lang(),
                title = ""
            });
        }
    }

    /// <summary>
    /// A flag of 1 means power was already sent to this player, matching the disabled state
    /// OnRefreshData shows for 1.
    /// </summary>
    void GiveAwayPower(GameObject _go)
    {
        if (1 == m_playerInfo.m_canGiveAwayPower)
            return;
        else if (BuddySystemModel.s_instance.m_giveAwayPowerCount >= int.MaxValue)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, "buddySystem_powerLimit".Lang(), Vector3.zero);
            return;
        }

        // Runs on the server reply: greys the button, marks the player as sent, moves them between
        // the model lists, rebinds the row from the updated flags and only then counts the gift.
        CallBack callback = delegate
        {
            m_powerIcon_0.enabled = false;
            m_button0.isEnabled = false;
            m_button0.GetComponentInChildren<FUILabel>().text = "buddySystem_send".Lang();
            m_button0.GetComponentInChildren<FUILabel>().effectColor = new Color(0.17f, 0.17f, 0.17f);

            GlobalEvent.dispatch(eEventName.SmallTipsShow, "buddySystem_sendToBuddy".Lang(), Vector3.zero);

            m_playerInfo.m_canGiveAwayPower = 1;
            BuddySystemModel.s_instance.m_whoIGiveAwayPowerList.Add(m_playerInfo);
            if (BuddySystemModel.s_instance.m_giveAwayPowerToMeList.Contains(m_playerInfo))
            {
                BuddySystemModel.s_instance.m_giveAwayPowerToMeList.Remove(m_playerInfo);
            }
            OnRefreshData(m_playerInfo);
            BuddySystemModel.s_instance.m_giveAwayPowerCount++;
        };

        // Operation code 2 is the send action; AcceptPower uses 1 with the same event.
        GlobalEvent.dispatch(eEventName.BuddyPveOperation, 2, m_playerInfo.m_UID, callback);
    }

    void AcceptPower(GameObject _go)
    {
        // A flag of 1 means power from this player was already collected; collecting stops once
        // m_getPowerCount reaches 20.
        if (1 == m_playerInfo.m_canRecievePower)
            return;
        else if (BuddySystemModel.s_instance.m_getPowerCount >= 20)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, "buddySystem_powerGetLimit".Lang(), Vector3.zero);
            return;
        }

        // On the server reply the player moves to the received list, both counters grow by one,
        // and the flag becomes 1 so the rebind shows the collected label, then the whole power tab
        // refreshes.
        CallBack callback = delegate
        {
            m_button1.isEnabled = false;
            m_button1.GetComponentInChildren<FUILabel>().text = "buddySystem_got".Lang();
            m_powerIcon.enabled = false;
            BuddySystemModel.s_instance.m_whoGiveAwayPowerToMeList.Add(m_playerInfo);
            if (BuddySystemModel.s_instance.m_canRecieceBuddyList.Contains(m_playerInfo))
            {
                BuddySystemModel.s_instance.m_canRecieceBuddyList.Remove(m_playerInfo);
            }
            BuddySystemModel.s_instance.m_getPowerCount++;
            BuddySystemModel.s_instance.m_allPowerCount++;
            m_playerInfo.m_canRecievePower = 1;
            OnRefreshData(m_playerInfo);
            m_BuddySystemView.m_GiveAwayPowerWidget.OnRefresh();
        };

        GlobalEvent.dispatch(eEventName.BuddyPveOperation, 1, m_playerInfo.m_UID, callback);
    }

    void AcceptBuddy(GameObject _go)
    {
        // Rejects the request when the local friend list is already full, before contacting the
        // server.
        if (BuddySystemModel.s_instance.BuddyInfoFromServerList.Count >= BuddySystemModel.s_instance.MaxBuddyCount)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, "buddySystem_buddyLimit".Lang(), Vector3.zero);
            return;
        }
        // The other player cannot take more friends; the list is refreshed and nothing is sent.
        if(!m_playerInfo.m_canMakeFriends)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, "buddySystem_playerBuddyLimit".Lang(m_playerInfo.m_playerName), Vector3.zero);
            m_BuddySystemView.m_BuddyListWidget.OnRefresh();
            return;
        }
        // Both earlier checks have already returned on failure, so this branch is always taken
        // when reached.
        if (m_playerInfo.m_canMakeFriends && BuddySystemModel.s_instance.BuddyInfoFromServerList.Count < BuddySystemModel.s_instance.MaxBuddyCount)
        {
            CallBack callback = delegate
            {
                // isMax is read from the model when the reply arrives; if set, the same
                // application is refused with code 2 instead of being added.
                if (BuddySystemModel.s_instance.isMax)
                {
                    CallBack refuse = delegate
                    {
                        BuddySystemModel.s_instance.m_whoWannaBeMyFriendList.Remove(m_playerInfo);
                        m_BuddySystemView.m_ApplyBuddyWidget.OnRefresh();
                    };
                    GlobalEvent.dispatch(eEventName.BuddyApplyHandle, m_playerInfo.m_UID, 2, refuse);
                }
                else
                {
                    // Accepted: the player joins the friend list and leaves the applicant list,
                    // and BuddyAgree makes BuddyListWidget rebuild itself.
                    BuddySystemModel.s_instance.BuddyInfoFromServerList.Add(m_playerInfo);
                    BuddySystemModel.s_instance.m_whoWannaBeMyFriendList.Remove(m_playerInfo);
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, "buddySystem_beBuddy".Lang(m_playerInfo.m_playerName), Vector3.zero);
                    m_BuddySystemView.m_ApplyBuddyWidget.OnRefresh();

                    GlobalEvent.dispatch(eEventName.BuddyAgree);
                }
            };
            GlobalEvent.dispatch(eEventName.BuddyApplyHandle, m_playerInfo.m_UID, 1, callback);

            // Refreshes the applicant tab at once; the callback refreshes it again after the
            // server answers.
            m_BuddySystemView.m_ApplyBuddyWidget.OnRefresh();
        }
    }

    /// <summary>
    /// Sends code 2 for the application and drops the applicant from the model only after the
    /// reply.
    /// </summary>
    void RefuseBuddy(GameObject _go)
    {

        CallBack callback = delegate
        {
            BuddySystemModel.s_instance.m_whoWannaBeMyFriendList.Remove(m_playerInfo);
            m_BuddySystemView.m_ApplyBuddyWidget.OnRefresh();
        };

        GlobalEvent.dispatch(eEventName.BuddyApplyHandle, m_playerInfo.m_UID, 2, callback);
    }

    /// <summary>
    /// Rebinds this row to _info; called by the list widget on create and reuse, and by the power
    /// callbacks after they change flags.
    /// </summary>
    public void OnRefreshData(BuddyInfoFromServer _info, Transform _buddyBattleTrans = null)
    {
        // Callers that pass no transform keep the template stored by an earlier bind.
        if(_buddyBattleTrans != null) buddyBattleTrans = _buddyBattleTrans;
        // Both icons start off each bind because a recycled row may still show them from another
        // player.
        m_powerIcon.enabled = false;
        m_powerIcon_0.enabled = false;
        m_playerInfo = _info;
        #region
        // An m_online value of 1 shows the last-login label and hides the online marker; any other
        // value does the reverse.
        if (1 == _info.m_online)
        {
            m_online.SetActive(false);
            m_lastLoginTime.gameObject.SetActive(true);
        }
        else
        {
            m_online.SetActive(true);
            m_lastLoginTime.gameObject.SetActive(false);
        }
        // The tab comes from the shared model, not the item, so every row takes the same branch;
        // each branch reassigns both button callbacks to overwrite the previous tab's.
        switch (BuddySystemModel.s_instance.CurrentType)
        {
            case eBuddySystemType.eBuddyList:
                m_button0.OnClickCallback = PrivateChat;
                m_button1.OnClickCallback = DeleteBuddy;
                m_button0.GetComponentInChildren<FUILabel>().text = "private".Lang();
                m_button1.GetComponentInChildren<FUILabel>().text = "buddySystem_delet".Lang();


                // Reuses the first child of player if it carries CommonUserHead, otherwise creates
                // one from the Head template, so rebinding never stacks extra heads.
                string iconID = GameUtils.GetUserIcon(_info.m_playerIconName);
                CommonUserHead userHead = null;
                if (player.childCount > 0)
                    userHead = player.GetChild(0).GetComponent<CommonUserHead>();
                if (userHead == null)
                    userHead = GetWidgets<CommonUserHead>(Head, player);
                // Clicking the head builds battle info from m_playerInfo at click time, fetches it
                // from BuddyBattleNet and shows it in onlyBattle mode under the system view.
                var head = userHead.ShowUserHead(new UserInfo(iconID) { C_lv = _info.m_playerLevel, C_IsClick = true, C_title = _info.title }, (GameObject o) =>
                  {
                      if (buddyBattleInfoView == null)
                          buddyBattleInfoView = GetWidgets<BuddyBattleInfoView>(buddyBattleTrans, m_BuddySystemView.transform);
                      var battleInfo = new BuddyBattlePlayerInfo();
                      battleInfo.uid = m_playerInfo.m_UID;
                      battleInfo.name = m_playerInfo.m_playerName;
                      battleInfo.lv = m_playerInfo.m_playerLevel;
                      battleInfo.iconID = m_playerInfo.m_playerIconName;
                      battleInfo.unionName = m_playerInfo.m_unionName;
                      GameNetBase.getNet<BuddyBattleNet>().GetInfo(battleInfo, m_playerInfo.m_UID, (x) =>
                          {
                              buddyBattleInfoView.InitInfoView(x, BuddyBattleShowType.onlyBattle, m_BuddySystemView.transform, 0, null);
                          });
                  });
                var headBtn = head.GetComponent<FUIButton>();
                // With m_online 1 the head button is set to Disabled and tinted, and button0 reads
                // as leave-message; otherwise normal state, white and private chat.
                if (1 == _info.m_online)
                {
                    headBtn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                    head.color = DefColor.DISABLE_BTN;
                    m_button0.GetComponentInChildren<FUILabel>().text = "buddySystem_leaveMsg".Lang();
                }
                else
                {
                    headBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                    head.color = DefColor.WHITE;
                    m_button0.GetComponentInChildren<FUILabel>().text = "private".Lang();
                }

                m_sortNumber.text = _info.m_sortNumber.ToString();
                m_playerName.text = _info.m_playerName;
                // Compares with the literal "none"; the constructor turns empty or "{}" union
                // names into the localized noTeam text, which does not match here and is shown as
                // a union name.
                if (_info.m_unionName.Equals("none"))
                {
                    m_guildName.text = "buddySystem_noArmy".Lang();
                }
                else
                {
                    m_guildName.text = "buddySystem_army".Lang(_info.m_unionName);
                }
                m_lastLoginTime.text = _info.m_lastLoginTime;
                break;

            // Starts from enabled buttons and visible icons, then turns parts off from the two
            // flags below.
            case eBuddySystemType.eGiveAwayPower:
                m_button0.OnClickCallback = GiveAwayPower;
                m_button1.OnClickCallback = AcceptPower;
                m_button0.isEnabled = true;
                m_button1.isEnabled = true;
                string btn0String = "buddySystem_send2".Lang();
                string btn1String = "collectGetbtn".Lang();
                m_powerIcon.enabled = true;
                m_powerIcon_0.enabled = true;
                m_powerIcon.width = 46;
                // Example: send flag 1 and receive flag 2 gives button0 disabled with the sent
                // label and no icon, and button1 disabled, greyed and icon-less but still labeled
                // with the collect text.
                if (1 == _info.m_canGiveAwayPower)
                {
                    btn0String = "buddySystem_send".Lang();
                    m_button0.isEnabled = false;
                    m_button0.GetComponentInChildren<FUILabel>().effectColor = new Color(0.17f, 0.17f, 0.17f);
                    m_powerIcon_0.enabled = false;
                }
                if (1 == _info.m_canRecievePower)
                {
                    btn1String = "buddySystem_got".Lang();
                    m_button1.isEnabled = false;
                    m_powerIcon.enabled = false;
                }
                else if (2 == _info.m_canRecievePower)
                {
                    m_button1.isEnabled = false;
                    m_button1.GetComponentInChildren<FUILabel>().effectColor = new Color(0.17f, 0.17f, 0.17f);
                    m_powerIcon.enabled = false;
                }
                m_button0.GetComponentInChildren<FUILabel>().text = btn0String;
                // The collect label is written only when button1 is active itself.
                if (m_button1.gameObject.activeSelf)
                    m_button1.GetComponentInChildren<FUILabel>().text = btn1String;
                m_sortNumber.text = _info.m_sortNumber.ToString();
                string iconID1 = GameUtils.GetUserIcon(_info.m_playerIconName);
                CommonUserHead userHead1 = null;
                if (player.childCount > 0)
                    userHead1 = player.GetChild(0).GetComponent<CommonUserHead>();
                if (userHead1 == null)
                    userHead1 = GetWidgets<CommonUserHead>(Head, player);
                // Same head reuse as the friend tab, but the battle view opens in leaveMsg mode
                // and also receives the bound player.
                userHead1.ShowUserHead(new UserInfo(iconID1) { C_lv = _info.m_playerLevel, C_IsClick = true, C_title = _info.title }, delegate
                {
                    if (buddyBattleInfoView == null)
                        buddyBattleInfoView = GetWidgets<BuddyBattleInfoView>(buddyBattleTrans, m_BuddySystemView.transform);
                    var battleInfo = new BuddyBattlePlayerInfo();
                    battleInfo.uid = m_playerInfo.m_UID;
                    battleInfo.name = m_playerInfo.m_playerName;
                    battleInfo.lv = m_playerInfo.m_playerLevel;
                    battleInfo.iconID = m_playerInfo.m_playerIconName;
                    battleInfo.unionName = m_playerInfo.m_unionName;
                    GameNetBase.getNet<BuddyBattleNet>().GetInfo(battleInfo, m_playerInfo.m_UID, (x) =>
                    {
                        buddyBattleInfoView.InitInfoView(x, BuddyBattleShowType.leaveMsg, m_BuddySystemView.transform, 0, null, m_playerInfo);
                    });
                });

                m_playerName.text = _info.m_playerName;
                if (_info.m_unionName.Equals("none"))
                {
                    m_guildName.text = "buddySystem_noArmy".Lang();
                }
                else
                {
                    m_guildName.text = "buddySystem_army".Lang(_info.m_unionName);
                }
                m_lastLoginTime.text = _info.m_lastLoginTime;
                break;

            // Applicant heads are not clickable because C_IsClick is left unset.
            case eBuddySystemType.eApplyBuddy:
                m_button0.OnClickCallback = AcceptBuddy;
                m_button1.OnClickCallback = RefuseBuddy;
                m_button0.GetComponentInChildren<FUILabel>().text = "buddySystem_agree".Lang();
                m_button1.GetComponentInChildren<FUILabel>().text = "buddySystem_disAgree".Lang();
                m_sortNumber.text = _info.m_sortNumber.ToString();
                string iconID2 = GameUtils.GetUserIcon(_info.m_playerIconName);
                CommonUserHead userHead2 = null;
                if (player.childCount > 0)
                    userHead2 = player.GetChild(0).GetComponent<CommonUserHead>();
                if (userHead2 == null)
                    userHead2 = GetWidgets<CommonUserHead>(Head, player);
                userHead2.ShowUserHead(new UserInfo(iconID2) { C_lv = _info.m_playerLevel, C_title = _info.title });
                m_playerName.text = _info.m_playerName;
                if (_info.m_unionName.Equals("none"))
                {
                    m_guildName.text = "buddySystem_noArmy".Lang();
                }
                else
                {
                    m_guildName.text = "buddySystem_army".Lang(_info.m_unionName);
                }
                m_lastLoginTime.text = _info.m_lastLoginTime;
                break;

            // Search rows get no click handlers; labels and head keep whatever the previous bind
            // set.
            case eBuddySystemType.eSearchBuddy:
                m_button0.OnClickCallback = null;
                m_button1.OnClickCallback = null;
                break;
            default:
                break;
        }

        #endregion
    }
}
/// <summary>
/// Friend list tab: keeps the count label, the empty hint and a recycled scroll of BuddyItem rows
/// in step with the model's sorted list.
/// </summary>
public class BuddyListWidget : BaseViewWidgets
{
    private FUILabel m_count;

    GameObject m_itemPrefab;
    FUIScrollView mScroll;
    private Transform m_Transform;

    /// <summary>
    /// Replaced in OnRefresh by the model's sorted list itself, so model edits show up here without
    /// copying.
    /// </summary>
    List<BuddyInfoFromServer> mDataList = new List<BuddyInfoFromServer>();
    private FUIButton allDeleteBtnbtn;
    private BuddySystemView m_BuddySystemView;

    protected override void Awake()
    {
        base.Awake();
        m_Transform = this.transform;
        m_count = m_Transform.Find("Content/count").GetComponent<FUILabel>();
        m_itemPrefab = ViewInfo.TransfDic["item"].gameObject;
        mScroll = m_Transform.Find("Content/scrollRoot/sortItem").GetComponent<FUIScrollView>();
        // The template is switched on so clones made from it start active.
        m_itemPrefab.SetActive(true);
        allDeleteBtnbtn = base.transform.Find("AllDeleteBtn").GetComponent<FUIButton>();
    }
    /// <summary>
    /// Registers list events and scroll callbacks; OnInitItem and OnUpdateItem run only after this.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        AddEventListenerTarget(GlobalEvent.inst, eEventName.BuddyAgree, OnBuddyAgree);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.BuddyRelation, OnBuddyRelation);
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        allDeleteBtnbtn.OnClickCallback = OnAllDeleteClick;
        m_BuddySystemView = Facade.getModuleView<BuddySystemController, BuddySystemView>();
    }

    void OnBuddyAgree(params object[] args)
    {
        OnRefresh();
    }

    void OnAllDeleteClick(GameObject go)
    {
        DeleteFriend();
    }

    /// <summary>
    /// Asks for confirmation first; only a result of 1 goes on to the bulk delete.
    /// </summary>
    void DeleteFriend()
    {
        if (null != m_BuddySystemView)
        {

            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = "cancelOrSureSpace".Lang(),
                content = "buddySystem_deleallfrend".Lang(),
                title = "",
                callback = (int type, object[] args) =>
                {
                    if (type == 1)
                    {
                        DeleteBuddy();
                    }
                }
            });
        }
        else
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = "sure".Lang(),
                content = "buddySystem_playerInfoMiss".Lang(),
                title = ""
            });
        }
    }
    /// <summary>
    /// Sends the bulk delete only when at least one friend has m_lastday of 5 or more; otherwise
    /// shows a tip.
    /// </summary>
    void  DeleteBuddy()
    {
        CallBack callback = delegate
        {
            // For each entry with m_lastday of 5 or more a fresh list is requested; with values 2,
            // 7 and 9 that is two requests, each ending in OnRefresh.
            for (int i = 0; i < mDataList.Count; i++)
		    {
                if (!(mDataList[i].m_lastday < 5))
                {
		           GameNetBase.getNet<BuddySystemNet>().OnBuddyGetInfoList(OnRefresh);                                            
		        }               
		    }
            // Rebuilds at once from current data, before the list requests above have answered.
            m_BuddySystemView.m_BuddyListWidget.OnRefresh();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, "buddySystem_all_OK".Lang(), Vector3.zero);
            
        };
        if (Isalldele())
         {
             GlobalEvent.dispatch(eEventName.BuddyAllDelete, callback);
         }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, "buddySystem_all_NO".Lang(), Vector3.zero);
        }
    }

    /// <summary>
    /// True as soon as any entry has m_lastday of 5 or more: [3, 4] gives false, [3, 5] gives true,
    /// an empty list gives false.
    /// </summary>
    bool Isalldele()
    {
        for (int i = 0; i < mDataList.Count; i++)
        {
            if (!(mDataList[i].m_lastday < 5))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Fetches the whole list again from the server and rebuilds when it arrives.
    /// </summary>
    void OnBuddyRelation(params object[] args)
    {
        GameNetBase.getNet<BuddySystemNet>().OnBuddyGetInfoList(OnRefresh);
    }

    public void OnRefresh()
    {
        // The scroll is cleared before the data reference is swapped, so no old row is bound from
        // the new list.
        mScroll.cleanAll();
        int _count = BuddySystemModel.s_instance.BuddyInfoSortedList.Count;
        mDataList = BuddySystemModel.s_instance.BuddyInfoSortedList;
        // Rows are capped at MaxBuddyCount: 25 entries with a cap of 20 load 20 rows and show
        // 20/20.
        _count = Mathf.Clamp(_count, 0, BuddySystemModel.s_instance.MaxBuddyCount);
        m_count.setText("ScriptLang_194".Lang() + _count + "/" + BuddySystemModel.s_instance.MaxBuddyCount);
        mScroll.reLoad(_count);
        // The empty hint appears only when the clamped count is zero.
        m_Transform.Find("Content/nullTip").gameObject.SetActive(_count == 0);
    }

    /// <summary>
    /// args[0] is the row index; the row is cloned under the scroll, given a 1-based sort number
    /// and stored in nodeList at that index.
    /// </summary>
    private void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mDataList.Count) { Log.error("item错误"); return; }
        BuddyItem item = RootView.GetWidgets<BuddyItem>(m_itemPrefab.transform, mScroll.transform);
        item.gameObject.SetActive(true);
        mDataList[index].m_sortNumber = index + 1;
        item.OnRefreshData(mDataList[index], ViewInfo.TransfDic["buddyBattle"]);

        GameObject go = item.gameObject;
        mScroll.nodeList[index] = go;
    }
    /// <summary>
    /// args[1] is the recycled row GameObject; the same data is written to it as in OnInitItem, and
    /// a row without BuddyItem is skipped.
    /// </summary>
    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mDataList.Count) { Log.error("item错误"); return; }
        BuddyInfoFromServer _buddyInfoFromServer = mDataList[index];
        mDataList[index].m_sortNumber = index + 1;
        GameObject go = (GameObject)args[1];
        var _buddyItem = go.GetComponent<BuddyItem>();
        if (_buddyItem != null)
            _buddyItem.OnRefreshData(mDataList[index], ViewInfo.TransfDic["buddyBattle"]);
    }

}
/// <summary>
/// Ties BuddySystemView to its show and close events, installs the model and starts the two global
/// message listeners from BuddySystemNet.
/// </summary>
public class BuddySystemController : BaseController
{
    public BuddySystemController()
        : base(typeof(BuddySystemView), eEventName.BuddySystemShow, eEventName.BuddySystemClose)
    {
        SetModel<BuddySystemModel>();
        this.getNet<BuddySystemNet>().OnRecieveGlobleMSG();
        this.getNet<BuddySystemNet>().OnRecieveGlobleAGREEMSG();
    }

    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }

    /// <summary>
    /// Row events reach the server only while handlers added here are registered; each handler
    /// casts args by position, so the dispatch order must match.
    /// </summary>
    protected override void onShow(params object[] args)
    {
        base.onShow(args);
        GlobalEvent.add(eEventName.BuddyApplyHandle, BuddyApplyHandle);
        GlobalEvent.add(eEventName.BuddyApplyHandleAll, BuddyApplyHandleAll);
        GlobalEvent.add(eEventName.BuddyDelete, BuddyDelete);
        GlobalEvent.add(eEventName.BuddyPveOperation, BuddyPveOperation);
        GlobalEvent.add(eEventName.BuddyAllDelete, BuddyAllDelete);
    }
    void BuddyAllDelete(params object[] args)
    {
        this.getNet<BuddySystemNet>().OnBuddyAllDelete((CallBack)args[0]);
    }
    void BuddyApplyHandle(params object[] args)
    {
        // Expects user id, action code, then callback, the order BuddyItem dispatches.
        this.getNet<BuddySystemNet>().OnBuddyApplyHandle((string)args[0], (int)args[1], (CallBack)args[2]);

    }
    void BuddyApplyHandleAll(params object[] args)
    {
        // Takes the code before the id, unlike BuddyApplyHandle; swapping them throws an
        // InvalidCastException.
        this.getNet<BuddySystemNet>().OnBuddyApplyHandleAll((int)args[0], (string)args[1], (CallBack)args[2]);
    }
    void BuddyDelete(params object[] args)
    {
        this.getNet<BuddySystemNet>().OnBuddyDelete((string)args[0], (CallBack)args[1]);
    }
    void BuddyPveOperation(params object[] args)
    {
        // Expects operation code, user id, then callback.
        this.getNet<BuddySystemNet>().OnBuddyPveOperation((int)args[0], (string)args[1], (CallBack)args[2]);
    }
}
/// <summary>
/// One player as received for the friend tabs; the int flags are compared with 1 and 2 by
/// BuddyItem, and m_lastday with 5 by BuddyListWidget.
/// </summary>
public class BuddyInfoFromServer
{
    public string m_UID;
    /// <summary>
    /// Rewritten by BuddyListWidget to the 1-based row index every time a row is bound.
    /// </summary>
    public int m_sortNumber;
    public string m_playerIconName;
    public string m_playerName;
    public int m_playerLevel;
    public string m_unionName;
    public string m_lastLoginTime;
    public int m_online;
    public int m_canGiveAwayPower;
    public int m_canRecievePower;
    public int m_lastday;
    public bool m_canMakeFriends;
    public bool m_isBlack = false;
    public bool m_isApplied;
    public bool m_isMyFriend;
    public bool m_fullFriend =false;
    /// <summary>
    /// Not set by the constructor; it stays 0 unless assigned elsewhere.
    /// </summary>
    public int title;

    /// <summary>
    /// buddy info from server
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_sortNumber"></param>
    /// <param name="_playerIconName"></param>
    /// <param name="_playerName"></param>
    /// <param name="_playerLevel"></param>
    /// <param name="_unionName"></param>
    /// <param name="_lastLoginTime"></param>
    /// <param name="_online"></param>
    /// <param name="_canGiveAawayPower"></param>
    /// <param name="_canRecievePower"></param>
    /// <param name="_canMakeFriends"></param>
    /// <param name="_isApplied"></param>
    /// <param name="_lastday"></param>
    public BuddyInfoFromServer(string _id, int _sortNumber, string _playerIconName, string _playerName, int _playerLevel, string _unionName, string _lastLoginTime, int _online, int _canGiveAawayPower, int _canRecievePower, bool _canMakeFriends, bool _isApplied, int _lastday)
    {
        m_UID = _id;
        m_sortNumber = _sortNumber;
        m_playerIconName = _playerIconName;
        m_playerName = _playerName;
        m_playerLevel = _playerLevel;
        // Empty or "{}" union names become the localized noTeam text, so m_unionName is non-empty
        // for any usable input.
        m_unionName = (_unionName.IsNullOrEmpty() || _unionName.Equals("{}")) ? Lang.get("noTeam") : _unionName;
        m_lastLoginTime = _lastLoginTime;
        m_online = _online;
        m_canGiveAwayPower = _canGiveAawayPower;
        m_canRecievePower = _canRecievePower;
        m_canMakeFriends = _canMakeFriends;
        m_isApplied = _isApplied;
        m_lastday = _lastday;

    }
}

/// <summary>
/// Player data for the battle info view; BuddyItem fills only uid, name, lv, iconID and unionName
/// before passing it to BuddyBattleNet.GetInfo.
/// </summary>
public class BuddyBattlePlayerInfo
{
    public string uid;
    public string iconID;
    public string name;
    public int lv;
    public int vip;
    public string unionName = "";
    public int defFightValue;
    public int leftBattleCount;
    public long cdTime;
    /// <summary>
    /// Starts as an empty list so readers never get null from a new instance.
    /// </summary>
    public List<RoleData> heros = new List<RoleData>();

}
