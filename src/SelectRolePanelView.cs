/*
 * Drives the hero-selection panel for three flows: garrisoning a production point, changing the
 * team already at a point, and picking heroes for a loot fight. OnInitSelectPanel builds the
 * shared ChooseRoleWigets and wires its buttons and labels. OnSetStartButtonTypeAndInit then uses
 * the mode set by OnSetStartButtonType to give the start button its label and click handler. Each
 * handler copies the widget's chosen heroes into SharasojyuModel, joins their Sids into a comma
 * list and sends a request through GlobalEvent or SharasojyuNet; the server callback updates the
 * model and the production item views. The m_roleCount, m_roleFighting and m_lastSpeed fields feed
 * the production-speed label, which is refreshed on SelectRoleFightChange events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SelectRolePanelView : BaseView
{
    /// <summary>
    /// Hero filter categories; the trailing end member is used as the count of real categories.
    /// </summary>
    private enum HeroButtonType
    {
        all,
        front,
        middle,
        back,
        friend,
        end,
    }

    /// <summary>
    /// Selects which flow the start button runs: production garrisons an idle point, ok replaces a
    /// point's current team, fight starts a loot battle. The end member is not handled by the
    /// switch, so the button keeps its previous handler.
    /// </summary>
    public enum StartButtonType
    {
        production,
        ok,
        fight,
        end,
    }

    public FUIButton m_startButton;
    public UILabel m_startButtonLabel;
    
    public FUILabel m_tittleLabel;

    public UISprite m_startButtonUISprite;
    
    private List<RoleData> m_list;

    public ChooseRoleWigets m_chooseRole;

    private Transform m_Transform;

    private HeroButtonType m_HeroButtonType = HeroButtonType.all;

    private StartButtonType m_StartButtonType = StartButtonType.production;

    /// <summary>
    /// Sized by the underlying value of HeroButtonType.end, which gives one slot for each of the
    /// five categories before it.
    /// </summary>
    private GameObject[] m_uiGridAarry = new GameObject[HeroButtonType.end.GetHashCode()];

    private int m_initFlag = 0;

    /// <summary>
    /// Total Fighting value and head count of the heroes being considered. They start as the
    /// point's committed team in InitSpeed and are then replaced by values from
    /// SelectRoleFightChange events.
    /// </summary>
    private int m_roleFighting = 0;
    private int m_roleCount = 0;
    /// <summary>
    /// Baseline speed of the point's committed team, computed by InitSpeed. SetChangeSpeed compares
    /// against it to decide whether the speed indicators are hidden.
    /// </summary>
    private int m_lastSpeed = 0;

    private SharasojyuView m_SharasojyuView;
    // Use this for initialization.

    void Awake()
    {
        base.Awake();
        m_Transform = this.transform;
        // This lookup is only the initial binding; the InitData callback in OnInitSelectPanel
        // rebinds m_startButton to the widget's attack button.
        m_startButton = m_Transform.Find("downContent/startButton").GetComponent<FUIButton>();
        // Both handlers registered here are removed in OnDestroy, so the subscriptions last
        // exactly as long as this component.
        GlobalEvent.add(eEventName.Sharasojyu_RefreshChoosenHero, RefreshChoosenHeroGrid);
        GlobalEvent.add(eEventName.SelectRoleFightChange, onRoleFightChange);
        m_SharasojyuView = BaseView.getView<SharasojyuView>();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        this.tweenShow();

        m_initFlag = 0;

        // Clearing on each enable drops the team from an earlier fight selection; the fight
        // handler refills this list on click.
        SharasojyuModel.s_instance.m_fightHeroInfoList.Clear();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.Sharasojyu_RefreshChoosenHero, RefreshChoosenHeroGrid);
        GlobalEvent.remove(eEventName.SelectRoleFightChange, onRoleFightChange);
    }

    /// <summary>
    /// Only stores the mode. OnSetStartButtonTypeAndInit reads it later, so call this first.
    /// </summary>
    public void OnSetStartButtonType(StartButtonType _type)
    {
        m_StartButtonType = _type;
    }

    public void OnClose()
    {
        // Deactivation is deferred until the close tween finishes, so the panel stays visible
        // while it animates out.
        CallBack callback = delegate()
        {
            this.gameObject.SetActive(false);
        };
        tweenClose(callback);
    }

    public void OnRefreshChoosenHeroGrid()
    {
        RefreshChoosenHeroGrid();
    }

    private void RefreshChoosenHeroGrid(params object[] paras)
    {
    }

    /// <summary>
    /// Needs m_startButton, m_startButtonLabel, m_tittleLabel and m_chooseRole, which the InitData
    /// callback in OnInitSelectPanel assigns. Each call replaces the button's OnClickCallback, so
    /// only the handler for the latest mode is active.
    /// </summary>
    public void OnSetStartButtonTypeAndInit()
    {
        switch (m_StartButtonType)
        {
            case StartButtonType.production:
                this.m_startButtonLabel.text = Lang.get("tips_Garrisoned");
                m_tittleLabel.setText(Lang.get("ChooseRoleLimit"));
                // Takes the speed baseline from the point's team before any change, so SetProSpeed
                // at the end starts from the committed state.
                InitSpeed();
                m_startButton.OnClickCallback = delegate(GameObject _go)
                {
                    // The current point's list is rebuilt from the widget's selection. If nothing
                    // is selected, the tip below is shown and the list is left empty.
                    SharasojyuModel.s_instance.m_choosenHeroesList[SharasojyuModel.s_instance.m_currentPointIndex].Clear();
                    string heroelist = "";
                    if (m_chooseRole.GetChooseRole().Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (KeyValuePair<string, RoleData> kvp in m_chooseRole.GetChooseRole())
                        {
                            SharasojyuModel.s_instance.m_choosenHeroesList[SharasojyuModel.s_instance.m_currentPointIndex].Add(kvp.Value);
                            if (!SharasojyuModel.s_instance.m_selectedHeroInfoDic.ContainsKey(kvp.Value.Sid))
                            {
                                // m_selectedHeroInfoDic holds heroes committed to any point.
                                // OnInitSelectPanel uses it to filter those heroes out of other
                                // points.
                                SharasojyuModel.s_instance.m_selectedHeroInfoDic.Add(kvp.Value.Sid, kvp.Value);
                            }
                            sb.Append(kvp.Value.Sid).Append(",");
                        }
                        // Drops the trailing comma; for example, Sids "a" and "b" produce "a,b,"
                        // which becomes "a,b". This runs only when at least one hero was appended,
                        // so the length is at least 1.
                        heroelist = sb.ToString().Substring(0, sb.Length - 1);
                    }
                    int _index = SharasojyuModel.s_instance.m_currentPointIndex;
                    if (SharasojyuModel.s_instance.m_choosenHeroesList[_index].Count < 1)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_445"), Vector3.zero);
                        return;
                    }
                    // Runs when the server confirms the team change. _index is captured before the
                    // request, so the update goes to the point that was current when the button
                    // was clicked.
                    CallBack<SharasojyuModel.ProductionPointInfoFromServer, List<AwardData>> ChangePointHero = delegate(SharasojyuModel.ProductionPointInfoFromServer _data, List<AwardData> awards)
                    {
                        m_chooseRole.CloseWiget(
                            delegate()
                            {
                                m_SharasojyuView.m_SelectRolePanel.SetActive(false);
                            });
                        // A successful garrison uses one defend attempt; the ok flow does not
                        // decrement this count.
                        SharasojyuModel.s_instance.m_remainDefendCount--;
                        SharasojyuModel.ProductionPointInfo info = SharasojyuModel.s_instance.m_ProductionPointInfoList[_index];
                        // Config rows are keyed by the one-based point number, so point index 0
                        // reads row "1".
                        SharasojyuConfig shaInfo = Config.get<SharasojyuConfig>((_index + 1).ToString());

                        for (int i = 0; i < awards.Count; i++)
                        {
                            if (awards[i].m_heroExpInfo != null)
                            {
                                RoleData data = BagModel.inst.GetRoleDataBySid(awards[i].m_heroExpInfo.id);
                                if (data != null)
                                {
                                    // Only heroes below the player's level minus the point's
                                    // LvLimit gain experience. For example, with player Lv 50 and
                                    // LvLimit 10, a Lv 39 hero gains it and a Lv 40 hero does not.
                                    if (data.Lv < UserInfoModel.inst.Lv - shaInfo.LvLimit)
                                    {
                                        long expRole = data.Exp + awards[i].m_heroExpInfo.exp;
                                        int lv = GameUtils.expToLv(GameConfig.getConfig<RoleExpConfig>(), expRole);
                                        lv = Math.Min(lv, UserInfoModel.inst.Lv); //角色不能超过主角的等级
                                        if (lv > data.Lv)
                                        {
                                        }
                                        data.Exp += awards[i].m_heroExpInfo.exp;
                                    }
                                }
                            }
                        }
                        // Copies the server's timers, speed, fight power, type and item into the
                        // cached point info, so the refreshed production item shows the new
                        // garrison.
                        info.m_ProductionState = SharasojyuModel.ProductionState.Production;
                        info.m_cdChangeTeamTime = _data.m_cdChangeTeamTime;
                        info.m_cdLeftTimeToGain = _data.m_cdLeftTimeToGain;
                        info.m_productionSpeed = _data.m_productionSpeed;
                        info.m_fight = _data.m_fight;
                        info.m_type = _data.m_type;
                        info.m_itemSid = _data.m_itemSid;
                        //refresh grid to show
                        ProductionItem change = Facade.getModuleView<SharasojyuController, SharasojyuView>().m_productionItemArray[_index].GetComponent<ProductionItem>();
                        change.OnRefresh(info, _index, info.m_sid);
                        // Re-enables per-frame updates on the item, so its production countdown
                        // runs from the new m_cdLeftTimeToGain.
                        change.m_canUpdate = true;
                        Facade.getModuleView<SharasojyuController, SharasojyuView>().ShowGarrison();
                        // The argument 0 marks the garrison flow; the ok flow sends 1.
                        GlobalEvent.dispatch(eEventName.Sharasojyu_CheckBattleArrayPanelShow, 0);

                    };
                    // The 0 marks a new garrison on m_currentPointSID; the ok flow sends 1.
                    // ChangePointHero runs with the server's point info and awards.
                    GlobalEvent.dispatch(eEventName.Sharasojyu_ChangeArray, SharasojyuModel.s_instance.m_currentPointSID, 0, heroelist, ChangePointHero);
                };
                break;
            case StartButtonType.ok:
                this.m_startButtonLabel.text = Lang.get("sure");
                m_tittleLabel.setText(Lang.get("ClothTrialView_tips15"));
                InitSpeed();
                m_startButton.OnClickCallback = delegate(GameObject _go)
                {
                    // The widget is closed before any request, so the panel hides even if no
                    // heroes are chosen and only the warning is raised.
                    m_chooseRole.CloseWiget(
                    delegate()
                    {
                        m_SharasojyuView.m_SelectRolePanel.SetActive(false);
                    });
                    //remove original hero
                    string heroelist = "";
                    if (m_chooseRole.GetChooseRole().Count > 0)
                    {
                        // The old team's Sids are removed from the global selection first, so
                        // heroes dropped from this point become selectable for other points again.
                        foreach (RoleData role in SharasojyuModel.s_instance.m_choosenHeroesList[SharasojyuModel.s_instance.m_currentPointIndex])
                        {
                            if (SharasojyuModel.s_instance.m_selectedHeroInfoDic.ContainsKey(role.Sid))
                            {
                                SharasojyuModel.s_instance.m_selectedHeroInfoDic.Remove(role.Sid);
                            }
                        }

                        SharasojyuModel.s_instance.m_choosenHeroesList[SharasojyuModel.s_instance.m_currentPointIndex].Clear();
                        StringBuilder sb = new StringBuilder();

                        foreach (KeyValuePair<string, RoleData> kvp in m_chooseRole.GetChooseRole())
                        {
                            SharasojyuModel.s_instance.m_choosenHeroesList[SharasojyuModel.s_instance.m_currentPointIndex].Add(kvp.Value);
                            if (!SharasojyuModel.s_instance.m_selectedHeroInfoDic.ContainsKey(kvp.Value.Sid))
                            {
                                SharasojyuModel.s_instance.m_selectedHeroInfoDic.Add(kvp.Value.Sid, kvp.Value);
                            }
                            sb.Append(kvp.Value.Sid).Append(",");
                        }
                        heroelist = sb.ToString().Substring(0, sb.Length - 1);
                    }
                    int _index = SharasojyuModel.s_instance.m_currentPointIndex;
                    // With no heroes selected, the point's old data is left as it was, and only
                    // the move-back warning is raised.
                    if (m_chooseRole.GetChooseRole().Count < 1)
                    {
                        GlobalEvent.dispatch(eEventName.Sharasojyu_MoveBackWorningShow);
                    }
                    else
                    {
                        CallBack<SharasojyuModel.ProductionPointInfoFromServer, List<AwardData>> ChangePointHero = delegate(SharasojyuModel.ProductionPointInfoFromServer _data, List<AwardData> awards)
                        {
                            {

                                // Unlike the garrison flow, m_cdLeftTimeToGain and m_itemSid are
                                // not copied here, so the point keeps its running production timer
                                // and item.
                                SharasojyuModel.s_instance.m_ProductionPointInfoList[_index].m_ProductionState = SharasojyuModel.ProductionState.Production;
                                SharasojyuModel.ProductionPointInfo info = SharasojyuModel.s_instance.m_ProductionPointInfoList[_index];
                                SharasojyuConfig shaInfo = Config.get<SharasojyuConfig>((_index + 1).ToString());
                                for (int i = 0; i < awards.Count; i++)
                                {
                                    if (awards[i].m_heroExpInfo != null)
                                    {
                                        RoleData data = BagModel.inst.GetRoleDataBySid(awards[i].m_heroExpInfo.id);
                                        if (data != null)
                                        {
                                            if (data.Lv < UserInfoModel.inst.Lv - shaInfo.LvLimit)
                                            {
                                                long expRole = data.Exp + awards[i].m_heroExpInfo.exp;
                                                int lv = GameUtils.expToLv(GameConfig.getConfig<RoleExpConfig>(), expRole);
                                                lv = Math.Min(lv, UserInfoModel.inst.Lv); //角色不能超过主角的等级
                                                if (lv > data.Lv)
                                                {
                                                }
                                                data.Exp += awards[i].m_heroExpInfo.exp;
                                            }
                                        }
                                    }
                                }
                                info.m_ProductionState = SharasojyuModel.ProductionState.Production;
                                info.m_cdChangeTeamTime = _data.m_cdChangeTeamTime;
                                info.m_fight = _data.m_fight;
                                info.m_productionSpeed = _data.m_productionSpeed;
                                info.m_type = _data.m_type;
                                //refresh grid to show
                                ProductionItem change = Facade.getModuleView<SharasojyuController, SharasojyuView>().m_productionItemArray[_index].GetComponent<ProductionItem>();
                                change.OnRefresh(info, _index, info.m_sid);
                                GlobalEvent.dispatch(eEventName.Sharasojyu_CheckBattleArrayPanelShow, 1);

                                // Closed with true here, after the click handler already closed
                                // the widget with a panel-hiding callback.
                                m_chooseRole.CloseWiget(true);
                            }
                        };
                        GlobalEvent.dispatch(eEventName.Sharasojyu_ChangeArray, SharasojyuModel.s_instance.m_currentPointSID, 1, heroelist, ChangePointHero);
                    }
                };
                break;
            case StartButtonType.fight:
                m_tittleLabel.setText(Lang.get("ChooseRoleLimit"));
                // Only the fight mode sets this color explicitly. InitSpeed is not called here, so
                // the speed fields keep whatever SelectRoleFightChange last set.
                m_tittleLabel.color = Color.white;
                this.m_startButtonLabel.text = Lang.get("tips_fight");
                m_startButton.OnClickCallback = delegate(GameObject _go)
                {
                    SharasojyuModel.s_instance.m_fightHeroInfoList.Clear();
                    string heroelist = "";
                    if (m_chooseRole.GetChooseRole().Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        StringBuilder heroStr = new StringBuilder();
                        foreach (KeyValuePair<string, RoleData> kvp in m_chooseRole.GetChooseRole())
                        {
                            SharasojyuModel.s_instance.m_fightHeroInfoList.Add(kvp.Value);
                            heroStr.Append(kvp.Value.Sid).Append(",");
                        }
                        // Trims the trailing comma in the same way as the other flows; for
                        // example, "a,b," becomes "a,b".
                        heroelist = heroStr.ToString().Substring(0, heroStr.Length - 1);
                    }
                    // m_fightHeroInfoList was cleared at the top of this handler, so its count
                    // equals the number of heroes picked in the widget.
                    if (SharasojyuModel.s_instance.m_fightHeroInfoList.Count < 1)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_446"), Vector3.zero);
                        return;
                    }
                    string choosenPointIndex = SharasojyuModel.s_instance.m_ChooseLootProductionPoint;
                    // The server reply. A null ErlArray means no battle data came back: the widget
                    // closes and the loot, revenge and reward panels return to the main map. A
                    // non-null reply starts the battle scene load.
                    CallBack<ErlArray> callback = delegate(ErlArray _object)
                    {
                        if (_object == null)
                        {
                            m_chooseRole.CloseWiget(
                                delegate()
                                {
                                    m_SharasojyuView.m_SelectRolePanel.SetActive(false);
                                    if (null != m_SharasojyuView.m_LootPointPanelView.m_normal) m_SharasojyuView.m_LootPointPanelView.m_normal.SetActive(true);
                                    m_SharasojyuView.ShowMainUI(true);
                                    GlobalEvent.dispatch(eEventName.Sharasojyu_LootPointPanelClose);
                                    if (m_SharasojyuView.m_SharasojyuRevengeView) m_SharasojyuView.m_SharasojyuRevengeView.Close();
                                    if (m_SharasojyuView.m_OfferARewardPanelView) GlobalEvent.dispatch(eEventName.Sharasojyu_OfferARewardPanelClose);
                                });
                            return;
                        }
                        // Runs once the loading scene is up, closing the main UI and the
                        // Sharasojyu module behind it.
                        SceneLoadingModel.inst.OnSetLoadingCallBack(delegate()
                        {
                            GlobalEvent.dispatch(eEventName.UserTitleClose);
                            GlobalEvent.dispatch(eEventName.LevelClose);
                            GlobalEvent.dispatch(eEventName.MainUIClose);
                            m_chooseRole.CloseWiget(true);
                            GlobalEvent.dispatch(eEventName.Sharasojyu_MainClose);
                        });

                        // Reward loot fights use an accepted-reward attempt and refresh the offer
                        // panel's counter text; every other fight type uses a loot attempt.
                        if (SharasojyuModel.s_instance.m_fightType != Def.eFightType.SharasojyuRewardLootFight)
                            SharasojyuModel.s_instance.m_remainLootCount--;
                        else if (SharasojyuModel.s_instance.m_fightType == Def.eFightType.SharasojyuRewardLootFight)
                        {
                            SharasojyuModel.s_instance.m_remainAccepteRewardCount--;
                            Facade.getModuleView<SharasojyuController, SharasojyuView>().m_OfferARewardPanelView.m_content.setText(Lang.get("ScriptLang_441") + SharasojyuModel.s_instance.m_remainReleaseRewardCount + Lang.get("GoddessBoxView_count"));
                        }
                        // Queued so that the main UI dispatches Sharasojyu_AutoGetSnatchTarget
                        // once it is shown again after the battle.
                        MainUIController.onShowedDispatchEventArgs = new object[1] 
                        { 
                            eEventName.Sharasojyu_AutoGetSnatchTarget, 
                        };
                        SharasojyuModel.s_instance.isOpenLootPanel = true;
                        // The battle level and the server's ErlArray go to the scene loader, which
                        // opens the battle.
                        SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>("33200"), _object);
                    };


                    // Exactly one request is sent, chosen by fight type. Fight types other than
                    // these three send nothing, so the callback never runs.
                    if (SharasojyuModel.s_instance.m_fightType == Def.eFightType.SharasojyuLootFight)
                    {
                        // "0" is sent as the robbed player's id unless the opponent's flag is
                        // "player", in which case their player UID is sent.
                        string robobjectid = "0";
                        if (SharasojyuModel.s_instance.m_currentOpponentInfo.m_flag.Equals("player"))
                        {
                            robobjectid = SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerUID;
                        }
                        string change = SharasojyuModel.s_instance.m_currentOpponentInfo.m_resourceUID;
                        GlobalEvent.dispatch(eEventName.Sharasojyu_SnatchFight, choosenPointIndex, heroelist, robobjectid, "33200", change, callback);
                    }
                    else if (SharasojyuModel.s_instance.m_fightType == Def.eFightType.SharasojyuRevengeLootFight)
                    {
                        GlobalEvent.dispatch(eEventName.Sharasojyu_RevengeFight, SharasojyuModel.s_instance.m_currentRevengerUID, SharasojyuModel.s_instance.m_ChooseLootProductionPoint, heroelist, "33200", callback);
                    }
                    else if (SharasojyuModel.s_instance.m_fightType == Def.eFightType.SharasojyuRewardLootFight)
                    {
                        string ss = SharasojyuModel.s_instance.m_currentOpponentInfo.m_resourceUID;
                        // A revenger UID shorter than six characters is sent as an NPC resource
                        // request, carrying the opponent's name, icon and level as one
                        // comma-joined string. Longer UIDs go to the player reward request, which
                        // needs m_ChooseLootProductionPoint to parse as an int or int.Parse
                        // throws.
                        if (SharasojyuModel.s_instance.m_currentRevengerUID.Length < 6)
                        {
                            SharasojyuModel.LootInfoFromServer re = SharasojyuModel.s_instance.m_currentOpponentInfo;
                            GameNetBase.getNet<SharasojyuNet>().OnRewardNPCResource(heroelist, ss, re.m_playerName + "," + re.m_playerIcon + "," + re.m_playerLevel, callback);
                        }
                        else
                            GameNetBase.getNet<SharasojyuNet>().OnRewardResource(int.Parse(choosenPointIndex), heroelist, SharasojyuModel.s_instance.m_currentRevengerUID, "33200", ss, callback);
                    }
                };
                break;
        }
        // Refreshes the speed label for the new mode immediately, using the baseline from
        // InitSpeed where that ran.
        SetProSpeed();
    }

    /// <summary>
    /// v1 and v2 are only passed through to InitData.
    /// </summary>
    public void OnInitSelectPanel(float v1 = 0, float v2 = 0)
    {
        List<string> filterList = new List<string>();
        filterList.Clear();
        // Fight selection filters out no heroes, so heroes garrisoned elsewhere can still fight.
        if (m_StartButtonType == StartButtonType.fight)
        {
        }
        else
        {
            List<RoleData> added = SharasojyuModel.s_instance.m_choosenHeroesList[SharasojyuModel.s_instance.m_currentPointIndex];
            foreach (RoleData role in SharasojyuModel.s_instance.m_selectedHeroInfoDic.Values)
            {
                // Excludes heroes committed to other points. Heroes already on the current point
                // stay selectable, so the team can be re-picked. Matching is done on baseData.Sid.
                if (!added.Exists(_d => (_d.baseData.Sid == role.baseData.Sid)))
                {
                    filterList.Add(role.Sid);
                }
            }
        }
        string[] filters = filterList.ToArray();
        Transform ChooseRoleWigets = this.ViewInfo.TransfDic["ChooseRoleWigets"];
        // The widget comes from the SharasojyuView two levels up, under this panel's transform.
        m_chooseRole = this.transform.parent.parent.GetComponent<SharasojyuView>().GetWidgets<ChooseRoleWigets>(ChooseRoleWigets, m_Transform);
        m_chooseRole.bgTexture.load("BgTexture/bg_sharasojyu", null, true);
        m_chooseRole.bgTexture.width = 1280;
        m_chooseRole.bgTexture.height = 1280;
        Def.SrcType srctype;
        // selectedRoleType 1 opens the widget in garrison source mode; any other value opens it in
        // fight mode.
        if (SharasojyuModel.s_instance.selectedRoleType == 1)
            srctype = Def.SrcType.SHARASOJYU_GARRISON;
        else
            srctype = Def.SrcType.SHARASOJYU_FIGHT;
        // The filter count passed is the length of the same array.
        m_chooseRole.InitData(srctype, filters, filters.Length,
            delegate(Transform trans)
            {
                m_chooseRole.starEvaBtn.gameObject.SetActive(false);
                // The back button hides the panel after the widget's close animation, and shows
                // the loot panel's normal view again when it exists.
                trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject go)
                {
                    m_chooseRole.CloseWiget(
                    delegate()
                    {
                        m_SharasojyuView.m_SelectRolePanel.SetActive(false);
                        if (null != m_SharasojyuView.m_LootPointPanelView.m_normal) m_SharasojyuView.m_LootPointPanelView.m_normal.SetActive(true);
                    });
                };
                // Rebinds the start button and its labels to the widget's own controls, replacing
                // the binding from Awake; OnSetStartButtonTypeAndInit writes to these.
                m_startButton = trans.Find("Content/attack").GetComponent<FUIButton>();
                m_startButtonLabel = m_startButton.transform.Find("Label").GetComponent<UILabel>();
                trans.Find("Content/tittle").gameObject.SetActive(true);
                m_tittleLabel = trans.Find("Content/tittle/Label").GetComponent<FUILabel>();
                m_startButtonUISprite = trans.Find("Content/attack").GetComponent<UISprite>();
            }, v1, v2);
    }

    void onRoleFightChange(params object[] args)
    {
        // The first argument is parsed from its string form; the second is cast directly, so it
        // must arrive as a boxed int.
        m_roleFighting = Utils.StrToInt(args[0].ToString());
        m_roleCount = (int)args[1];

        SetProSpeed();
    }

    // 用于结算效果
    void SetProSpeed()
    {
        if (m_StartButtonType == StartButtonType.production)
        {
            SetZhushouSpeed();
        }
        else if (m_StartButtonType == StartButtonType.ok)
        {
            SetChangeSpeed();
        }
        else
        {
            if (m_chooseRole != null) m_chooseRole.m_shaContent.SetActive(false);
        }
    }

    //上下阵时计算增加值
    void SetChangeSpeed()
    {
        // Called before OnInitSelectPanel has built the widget, it does nothing.
        if (m_chooseRole == null) return;

        // The speed comes from the one-based point number plus the pending head count and total
        // Fighting.
        int expSper = GameUtils.GetSharasojyuProSpeed((SharasojyuModel.s_instance.m_currentPointIndex + 1).ToString(), m_roleCount, m_roleFighting);
        m_chooseRole.ChanLiangLabel.text = Lang.get("Sharasojyu_chanliangForChooseRole", expSper.ToString());
        // If the pending team gives the same speed as the committed team from InitSpeed, the
        // change indicators are hidden. Otherwise they keep their current state.
        if (expSper == m_lastSpeed)
        {
            m_chooseRole.m_shaDown.gameObject.SetActive(false);
            m_chooseRole.m_shaUp.gameObject.SetActive(false);
            m_chooseRole.m_shaNowSpeed.gameObject.SetActive(false);
            m_chooseRole.m_shaNowSpeed.gameObject.SetActive(false);
        }
        return;
    }

    //主手结算时计算增加值
    void SetZhushouSpeed()
    {
        if (m_chooseRole == null) return;
        // With zero total Fighting, "0" is shown directly and the speed function is not called.
        if (m_roleFighting == 0)
            m_chooseRole.ChanLiangLabel.text = Lang.get("Sharasojyu_chanliangForChooseRole", "0");
        else
        {
            int expSper = GameUtils.GetSharasojyuProSpeed((SharasojyuModel.s_instance.m_currentPointIndex + 1).ToString(), m_roleCount, m_roleFighting);
            m_chooseRole.ChanLiangLabel.text = Lang.get("Sharasojyu_chanliangForChooseRole", expSper.ToString());
        }
    }

    //初始化生产量
    void InitSpeed()
    {
        // Resets everything before summing, so repeated calls don't add to totals from an earlier
        // point.
        m_lastSpeed = 0;
        m_roleCount = 0;
        m_roleFighting = 0;
        int pointIndex = SharasojyuModel.s_instance.m_currentPointIndex + 1;

        List<RoleData> heroList = SharasojyuModel.s_instance.m_choosenHeroesList[SharasojyuModel.s_instance.m_currentPointIndex];

        m_roleCount = heroList.Count;

        // Example: two heroes with Fighting 1000 and 1500 give m_roleCount 2 and m_roleFighting
        // 2500, which then produce the baseline speed.
        for (int i = 0; i < heroList.Count; i++)
        {
            m_roleFighting += heroList[i].Fighting;
        }

        m_lastSpeed = GameUtils.GetSharasojyuProSpeed(pointIndex.ToString() , m_roleCount, m_roleFighting);
    }
}
