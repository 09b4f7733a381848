/*
 * Drives one production-point slot in the Sharasojyu view, including its visuals, its countdown
 * and what a click does. Awake finds the child widgets by path and subscribes to a global refresh
 * event. OnRefresh reads a ProductionPointInfo, styles the slot for its state (Idle, Locked or
 * Production) and its m_canGet flag, and installs a matching click handler on the button. Update
 * reads m_info, so OnRefresh must have set it first; Update counts the production timer down and,
 * at zero, asks for fresh data whose callback runs OnRefresh again. Click handlers copy this
 * point's index, sid and uid into SharasojyuModel.s_instance, dispatch a request, and handle the
 * result by showing floating tips, adding resources and redrawing.
 */
using UnityEngine;
using System.Collections.Generic;
using ProductionPointInfo = SharasojyuModel.ProductionPointInfo;
using ProductionState = SharasojyuModel.ProductionState;
using ProductionPointInfoFromServer = SharasojyuModel.ProductionPointInfoFromServer;
public class ProductionItem : MonoBehaviour
{
    /// <summary>
    /// At the end of every OnRefresh, its OnClickCallback is replaced with the handler for the
    /// current state. Awake overwrites this and the other public widget references with components
    /// found by child path.
    /// </summary>
    public FUIButton m_selfButton;

    public UISprite m_getWhatTipIcon;
    public UISprite m_icon;
    public UISprite m_circle;
    public UISprite m_buttonSprite;
    public GameObject m_getWhat;
    public FUITexture m_getIcon;
    public FUILabel m_getCountLabel;
    public FUILabel m_Label;
    public FUILabel m_cdTimeLabel;
    public FUITexture m_itemTextrue;
    public GameObject m_arrow;
    public FUILabel _getExpLabel;

    public GameObject m_sharasojyuProduction;

    /// <summary>
    /// Copied from the arguments in OnRefresh. m_sid is the SharasojyuConfig key and the id sent
    /// with the open, gain and exp requests.
    /// </summary>
    string m_uid = "";
    string m_sid = "";
    /// <summary>
    /// Seconds left until the reward is ready. OnRefresh reloads it from the model list and Update
    /// counts it down, clamping it at zero.
    /// </summary>
    private float m_cdRemainTime = 1f;
    /// <summary>
    /// Gates the countdown in Update. It is cleared when the timer reaches zero so the refresh
    /// request goes out once. The refresh callback sets it again only if the new time is positive,
    /// and the gain callbacks also set it.
    /// </summary>
    public bool m_canUpdate = true;

    public ProductionPointInfo m_info;
    /// <summary>
    /// Index into SharasojyuModel.s_instance.m_ProductionPointInfoList. The string of m_index + 1
    /// is also the Config key used for LvLimit lookups.
    /// </summary>
    public int m_index;

    SharasojyuView m_SharasojyuView;

    GameObject m_getTipPrefab;

    /// <summary>
    /// Rebuilt in each state branch of OnRefresh and then assigned to the button.
    /// </summary>
    CallBack<GameObject> m_callBack;

    private Transform m_Trasnform;

    GameObject m_New;

    /// <summary>
    /// Private and only ever set to false in this class, so the dispatch in Update runs every time
    /// the countdown reaches zero.
    /// </summary>
    private bool m_firstRefresh = false;
    /// <summary>
    /// Each Find path must exist under this object. A missing child returns null from Find, and the
    /// chained GetComponent or gameObject call then throws.
    /// </summary>
    void Awake()
    {
        m_Trasnform = transform;
        m_selfButton = m_Trasnform.GetComponent<FUIButton>();
        m_getWhatTipIcon = m_Trasnform.Find("getWhatTipIcon").GetComponent<UISprite>();
        m_getWhatTipIcon.gameObject.SetActive(false);
        m_icon = m_Trasnform.Find("icon").GetComponent<UISprite>();
        m_circle = m_Trasnform.Find("circle").GetComponent<UISprite>();
        m_buttonSprite = m_Trasnform.Find("buttonSprite").GetComponent<UISprite>();

        m_itemTextrue = m_Trasnform.Find("itemTextrue").GetComponent<FUITexture>();


        m_getWhat = m_Trasnform.Find("getWhat").gameObject;
        m_getIcon = m_Trasnform.Find("getWhat/getIcon").GetComponent<FUITexture>();
        _getExpLabel = m_Trasnform.Find("getWhat/getExpLabel").GetComponent<FUILabel>();
        m_getCountLabel = m_Trasnform.Find("getWhat/getCountLabel").GetComponent<FUILabel>();



        m_Label = m_Trasnform.Find("Label").GetComponent<FUILabel>();
        m_cdTimeLabel = m_Trasnform.Find("cdTime").GetComponent<FUILabel>();
        m_cdTimeLabel.gameObject.SetActive(false);
        m_arrow = m_Trasnform.Find("arrow").gameObject;
        m_New = m_Trasnform.Find("arrow/New").gameObject;



        m_sharasojyuProduction = m_Trasnform.Find("effect/sharasojyuProduction").gameObject;
        m_sharasojyuProduction.SetActive(false);

        m_SharasojyuView = Facade.getModuleView<SharasojyuController, SharasojyuView>();

        // The view's shared tip prefab is deactivated here. GetWhatTip and ShowExp clone it and
        // activate each clone themselves.
        m_getTipPrefab = m_SharasojyuView.m_getTipPrefab;
        m_getTipPrefab.SetActive(false);

        // Paired with the remove in OnDestroy, so the handler no longer fires once this slot is
        // destroyed.
        GlobalEvent.add(eEventName.UserBaseDataRefresh, OnUserBaseDataRefresh);


        // The two-argument Vector3 gives the collider a 100 by 100 click area with zero depth.
        m_Trasnform.GetComponent<BoxCollider>().size = new Vector3(100, 100);
    }

    private void OnUserBaseDataRefresh(object[] d)
    {
        m_SharasojyuView.OnRefreshTittle();
    }

    void OnDestroy()
    {
        GlobalEvent.remove(eEventName.UserBaseDataRefresh, OnUserBaseDataRefresh);
    }

    /// <summary>
    /// Only counts down while the point is producing and m_canUpdate is set.
    /// </summary>
    void Update()
    {

        if (m_info.m_ProductionState == ProductionState.Production)
        {
            if (!m_canUpdate)
                return;

            m_cdRemainTime -= Time.deltaTime;
            // The model entry and the label are written before the clamp. On the last frame they
            // can get a small negative value, e.g. 0.01 - 0.016 = -0.006, which is then clamped to
            // 0.
            m_info.m_cdLeftTimeToGain = m_cdRemainTime;
            // The team-change cooldown also only decreases while this countdown is running.
            m_info.m_cdChangeTeamTime -= Time.deltaTime;

            m_cdTimeLabel.setText(Utils.SecondFormat(m_cdRemainTime, "h:m:s"));
            m_cdRemainTime = m_cdRemainTime < 0 ? 0 : m_cdRemainTime;

            if (0 >= m_cdRemainTime)
            {
                // Stops further countdown frames, so the refresh request is dispatched once per
                // expiry.
                m_canUpdate = false;

                // Run by whoever handles Sharasojyu_GetProductionInfo. It redraws from the model's
                // entry at m_index, which reloads m_cdRemainTime, and resumes counting only if
                // that new time is above zero.
                var callback = new CallBack(() =>
                {
                    m_cdTimeLabel.gameObject.SetActive(false);
                    m_getWhat.SetActive(true);

                    OnRefresh(SharasojyuModel.s_instance.m_ProductionPointInfoList[m_index], m_index, m_sid);

                    if (m_cdRemainTime > 0)
                        m_canUpdate = true;
                });

                if (!m_firstRefresh)
                {
                    GlobalEvent.dispatch(eEventName.Sharasojyu_GetProductionInfo, callback);
                }

                m_firstRefresh = false;
            }
        }

    }

    /// <summary>
    /// Central redraw. It stores the arguments, then reloads the countdown from the model list
    /// rather than from _info. The icon path from config is split on '/' and its second segment is
    /// used, e.g. "x/gold" loads "Sharasojyu/gold". A path with no '/' throws at index 1. If the
    /// state matches none of the three branches, the button keeps its previous handler.
    /// </summary>
    public void OnRefresh(ProductionPointInfo _info, int _index, string _sid)
    {
        m_info = _info;
        m_index = _index;
        m_uid = _info.m_uid;
        m_sid = _sid;

        m_getWhat.SetActive(false);

        m_cdRemainTime = SharasojyuModel.s_instance.m_ProductionPointInfoList[m_index].m_cdLeftTimeToGain;

        m_icon.gameObject.SetActive(false);
        m_itemTextrue.gameObject.SetActive(true);
        // Captured by the garrison callbacks below to look up exp for the player's current level
        // when the role panel opens.
        SharasojyuConfig config = GameConfig.get<SharasojyuConfig>(m_sid);
        string[] texArr = GameConfig.get<SharasojyuConfig>(m_sid).icon.Split('/');

        // The texture is loaded only while none is assigned, so later refreshes reuse the first
        // load.
        if (m_itemTextrue.mainTexture == null)
            m_itemTextrue.load("Sharasojyu/" + texArr[1], null, true);
        m_itemTextrue.transform.localPosition = Vector3.zero;
        // The production effect is visible only in the Production state.
        m_sharasojyuProduction.SetActive(m_info.m_ProductionState == ProductionState.Production);
        m_buttonSprite.gameObject.SetActive(false);

        // Idle point: free for a garrison, or holding an uncollected reward.
        if (_info.m_ProductionState == ProductionState.Idle)
        {
            m_Label.setText(Lang.get("ScriptLang_437"));
            m_arrow.SetActive(true);
            m_New.SetActive(false);


			m_icon.gameObject.SetActive(false);
			m_itemTextrue.gameObject.SetActive (true);
			string [] strArr = GameConfig.get<SharasojyuConfig> (m_sid).icon.Split('/');
			m_itemTextrue.color = new Color (0, 0, 0, 255);
			m_icon.color = Color.gray;

            m_buttonSprite.spriteName = "";
            m_getWhatTipIcon.gameObject.SetActive(false);
            m_cdTimeLabel.gameObject.SetActive(false);
            // The frame colour follows the produced item's quality, see GetFrameBg.
            m_circle.spriteName = GetFrameBg(strArr[1]);

            // An m_canGet of 0 marks a reward ready to collect. The gain callbacks set it to 1
            // after collection.
            if (_info.m_canGet == 0)
            {

                m_getWhatTipIcon.gameObject.SetActive(true);
                m_getWhatTipIcon.spriteName = m_icon.spriteName;
                m_getWhat.SetActive(true);
                m_getIcon.load("Sharasojyu/" + strArr[1], null, true);
                _getExpLabel.setText("[55FF33]EXP[-] [FFFFFF]" + _info.GetExp + "[-]");

                m_getCountLabel.setText(_info.m_getCount.ToString());
                // Click handler that collects the reward. Sharasojyu_Gains carries the sid and
                // awardCache, and the responder invokes awardCache with server data and the award
                // list.
                m_callBack = (GameObject _go) =>
                {
                    SharasojyuModel.s_instance.m_currentPointIndex = m_index;
                    SharasojyuModel.s_instance.m_currentPointSID = m_sid;
                    SharasojyuModel.s_instance.m_currentPointUID = m_uid;
                    CallBack<ProductionPointInfoFromServer, List<AwardData>> awardCache = (ProductionPointInfoFromServer _data, List<AwardData> awards) =>
                    {
                        _info.m_canGet = 1;
                        // Stays true unless at least one hero award qualifies for exp. ShowExp
                        // then shows the "exp full" text, including when there are no hero awards
                        // at all.
                        bool ifGetExpFull = true;
                        // Keyed by m_index + 1, e.g. index 0 reads entry "1", not the m_sid entry.
                        SharasojyuConfig cfgInfo = Config.get<SharasojyuConfig>((m_index + 1).ToString());
                        for (int i = 0; i < awards.Count; i++)
                        {
                            if (awards[i].m_heroExpInfo != null)
                            {
                                // A hero gains exp only while its level is below the player level
                                // minus LvLimit. For example, with player Lv 50 and LvLimit 5, a
                                // Lv 44 hero gains exp and a Lv 45 hero does not.
                                if (awards[i].m_heroExpInfo.roleData.Lv < UserInfoModel.inst.Lv - cfgInfo.LvLimit)
                                {
                                    ifGetExpFull = false;
                                    long expTotal = awards[i].m_heroExpInfo.roleData.Exp + awards[i].m_heroExpInfo.exp;
                                    int lv = GameUtils.expToLv(GameConfig.getConfig<RoleExpConfig>(), expTotal);
                                    lv = Mathf.Min(lv, UserInfoModel.inst.Lv);
                                    awards[i].m_heroExpInfo.roleData.Exp += awards[i].m_heroExpInfo.exp;

                                }
                            }
                        }

                        // The preview is hidden, and floating count and exp tips are spawned. The
                        // resource is added locally, the title is refreshed, and the slot is
                        // redrawn before the countdown resumes.
                        m_getWhatTipIcon.gameObject.SetActive(false);
                        m_getWhat.SetActive(false);
                        GetWhatTip(_info.m_getCount, m_info.m_type);
                        ShowExp(_info.GetExp, ifGetExpFull);
                        GainResourceWithType(m_sid, _info.m_getCount);
                        m_SharasojyuView.OnRefreshTittle();
                        OnRefresh(m_info, m_index, m_sid);
                        m_canUpdate = true;

                    };

                    GlobalEvent.dispatch(eEventName.Sharasojyu_Gains, SharasojyuModel.s_instance.m_currentPointSID, awardCache);

                };
            }
            else
            {
                // Idle with nothing to collect: a click starts the garrison flow.
                m_buttonSprite.gameObject.SetActive(false);
                m_callBack = (GameObject _go) =>
                {
                    // Nothing happens beyond a tip when no garrison slots remain.
                    if (0 >= SharasojyuModel.s_instance.m_remainDefendCount)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_leftGarrisonedCountNotEnough"), Vector3.zero);
                        return;
                    }
                    SharasojyuModel.s_instance.m_currentPointIndex = m_index;
                    SharasojyuModel.s_instance.m_currentPointSID = m_sid;
                    SharasojyuModel.s_instance.m_currentPointUID = m_uid;
                    // The role type is set before the role panel opens, since the panel is opened
                    // from the callback below.
                    SharasojyuModel.s_instance.selectedRoleType = 1;

                    SharasojyuView view = Facade.getModuleView<SharasojyuController, SharasojyuView>();
					// Runs after ShowGarrisonBefore and opens role selection with this point's
					// production speed and the config exp for the player's level.
					var callback = new CallBack(()=>{
						GlobalEvent.dispatch(eEventName.Sharasojyu_SelectRolePanelShow, SelectRolePanelView.StartButtonType.production, m_info.m_productionSpeed, config.getExpByLv(UserInfoModel.inst.Lv));
					});
					if (view != null)
					{
						view.ShowGarrisonBefore(m_sid, callback);
					}
                };

            }

        }
        else if (_info.m_ProductionState == ProductionState.Locked)
        {
            // Below the required level the slot shows a lock; otherwise it shows as openable with
            // the New marker.
            if (UserInfoModel.inst.Lv < GameConfig.get<SharasojyuConfig>(m_sid).Level)
            {
                m_arrow.SetActive(false);
                m_Label.setText(Lang.get("Store_SociatyUnLock"));
                
                
				m_icon.gameObject.SetActive(true);
				m_itemTextrue.gameObject.SetActive (true);
				string [] strArr = GameConfig.get<SharasojyuConfig> (m_sid).icon.Split('/');
				m_itemTextrue.color = new Color (0, 0, 0, 255);

                m_buttonSprite.spriteName = "lock";
                m_buttonSprite.gameObject.SetActive(true);
                m_icon.spriteName = "";
                m_circle.spriteName = GetFrameBg("lock");
            }
            else
            {
				m_arrow.SetActive(true);
				m_New.SetActive(true);
                m_Label.setText(Lang.get("ScriptLang_437"));
				m_icon.gameObject.SetActive(false);
				m_itemTextrue.gameObject.SetActive (true);
				string [] strArr = GameConfig.get<SharasojyuConfig> (m_sid).icon.Split('/');
				m_itemTextrue.color = new Color (0, 0, 0, 255);
				m_icon.color = Color.gray;

                m_buttonSprite.spriteName = "object_grey";
                m_getWhatTipIcon.gameObject.SetActive(false);
                m_cdTimeLabel.gameObject.SetActive(false);
                
				m_circle.spriteName = GetFrameBg(strArr[1]);
            }


            // The same handler is used in both locked cases. The level is checked again at click
            // time, and a tip naming the required level appears if the player is still below it.
            m_callBack = (GameObject _go) =>
            {
                SharasojyuModel.s_instance.m_currentPointIndex = m_index;
                SharasojyuModel.s_instance.m_currentPointSID = m_sid;
                SharasojyuModel.s_instance.m_currentPointUID = m_uid;
                if (UserInfoModel.inst.Lv < GameConfig.get<SharasojyuConfig>(m_sid).Level)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow,
                        Lang.get("GuildFight_cityDetailPlayerLv") + GameConfig.get<SharasojyuConfig>(m_sid).Level + Lang.get("ScriptLang_438"), Vector3.zero);
                    return;
                }
                // After the open request succeeds, the local info is marked Idle with an empty
                // uid. The code then either shows the no-slots tip or starts the garrison flow,
                // and redraws in both cases.
                CallBack<ProductionPointInfoFromServer> resultOpenResCache = (ProductionPointInfoFromServer _data) =>
                {
                    m_info.m_ProductionState = ProductionState.Idle;
                    m_info.m_uid = string.Empty;
                    m_info.m_sid = m_sid;

                    if (0 >= SharasojyuModel.s_instance.m_remainDefendCount)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_leftGarrisonedCountNotEnough"), Vector3.zero);
                    }
                    else
                    {
                        SharasojyuModel.s_instance.m_currentPointIndex = m_index;
                        SharasojyuModel.s_instance.m_currentPointSID = m_sid;
                        SharasojyuModel.s_instance.m_currentPointUID = m_uid;
                        SharasojyuModel.s_instance.selectedRoleType = 1;
                        SharasojyuView view = Facade.getModuleView<SharasojyuController, SharasojyuView>();
                        var callback = new CallBack(() =>
                        {
                            GlobalEvent.dispatch(eEventName.Sharasojyu_SelectRolePanelShow, SelectRolePanelView.StartButtonType.production, m_info.m_productionSpeed, config.getExpByLv(UserInfoModel.inst.Lv));
                        });
                        if (view != null)
                        {
                            view.ShowGarrisonBefore(m_sid, callback);
                        }
                    }
                    OnRefresh(m_info, m_index, m_sid);
                };

                // The responder is expected to call resultOpenResCache with the server's point
                // info.
                GlobalEvent.dispatch(eEventName.Sharasojyu_OpenResourcePoint, m_sid, resultOpenResCache);

            };

        }
        else if (_info.m_ProductionState == ProductionState.Production)
        {
            // The producing point is shown untinted, with no lock or arrow.
            m_arrow.SetActive(false);
            m_Label.setText(Lang.get("ScriptLang_439"));
            m_icon.color = Color.white;
            m_buttonSprite.gameObject.SetActive(false);
            m_itemTextrue.gameObject.SetActive(true);
            m_itemTextrue.color = new Color(255, 255, 255, 255);
            // Production finished with a reward waiting: the reward preview is shown and a click
            // collects it.
            if (_info.m_canGet == 0)
            {
                m_cdTimeLabel.gameObject.SetActive(false);
                m_getWhat.SetActive(true);
                string[] strArr = GameConfig.get<SharasojyuConfig>(m_sid).icon.Split('/');
                m_getIcon.load("Sharasojyu/" + strArr[1], null, true);
                m_getCountLabel.setText(_info.m_getCount.ToString());
                _getExpLabel.setText("[55FF33]EXP[-] [FFFFFF]" + _info.GetExp + "[-]");
                m_circle.spriteName = GetFrameBg(strArr[1]);
                m_callBack = (GameObject _go) =>
                {
                    SharasojyuModel.s_instance.m_currentPointIndex = m_index;
                    SharasojyuModel.s_instance.m_currentPointSID = m_sid;
                    SharasojyuModel.s_instance.m_currentPointUID = m_uid;
                    CallBack<ProductionPointInfoFromServer, List<AwardData>> awardCache = (ProductionPointInfoFromServer _data, List<AwardData> awards) =>
                    {
                        _info.m_canGet = 1;

                        // The new countdown and the collected flag are written into the model
                        // entry, because the OnRefresh call below reloads m_cdRemainTime from
                        // there.
                        SharasojyuModel.s_instance.m_ProductionPointInfoList[m_index].m_cdLeftTimeToGain = _data.m_cdLeftTimeToGain;

                        SharasojyuModel.s_instance.m_ProductionPointInfoList[m_index].m_canGet = 1;

                        SharasojyuConfig cfgInfo = Config.get<SharasojyuConfig>((m_index + 1).ToString());
                        bool ifGetExpFull = true;
                        for (int i = 0; i < awards.Count; i++)
                        {
                            if(awards[i].m_heroExpInfo != null)
                            {
                                // Heroes are resolved through the bag by the award's id. Awards
                                // whose role is not found are skipped.
                                RoleData roleD = BagModel.inst.GetRoleDataBySid(awards[i].m_heroExpInfo.id);
                                if (roleD != null)
                                {
                                    if (roleD.Lv < UserInfoModel.inst.Lv - cfgInfo.LvLimit)
                                    {
                                        ifGetExpFull = false;
                                        long expTotal = roleD.Exp + awards[i].m_heroExpInfo.exp;
                                        int lv = GameUtils.expToLv(GameConfig.getConfig<RoleExpConfig>(), expTotal);
                                        lv = Mathf.Min(lv, UserInfoModel.inst.Lv);
                                        roleD.Exp += awards[i].m_heroExpInfo.exp;

                                    }
                                }
                            }

                        }


                        GetWhatTip(_info.m_getCount, m_info.m_type);
                        ShowExp(_info.GetExp, ifGetExpFull);
                        GainResourceWithType(m_sid, _info.m_getCount);
                        m_SharasojyuView.OnRefreshTittle();
                        OnRefresh(m_info, m_index, m_sid);
                        // Resumes Update's countdown with the time just reloaded from the model.
                        m_canUpdate = true;

                    };

                    GlobalEvent.dispatch(eEventName.Sharasojyu_Gains, SharasojyuModel.s_instance.m_currentPointSID, awardCache);

                    Debug.Log("sid: " + SharasojyuModel.s_instance.m_currentPointSID);

                };

            }
            else
            {
                string[] strArr = GameConfig.get<SharasojyuConfig>(m_sid).icon.Split('/');
                m_circle.spriteName = GetFrameBg(strArr[1]);
                m_cdTimeLabel.gameObject.SetActive(true);
                m_getWhat.SetActive(false);

                m_callBack = (GameObject _go) =>
                {
                    SharasojyuModel.s_instance.m_currentPointIndex = m_index;
                    SharasojyuModel.s_instance.m_currentPointSID = m_sid;
                    SharasojyuModel.s_instance.m_currentPointUID = m_uid;

                    // For each hero award under the level limit, exp is added and an ExpAdd event
                    // is scheduled after 0.2 s, plus a LvUp event after 0.5 s if the capped level
                    // rises. Heroes at or over the limit get an ExpFull event instead.
                    CallBack<List<AwardData>> recieveCallback = (List<AwardData> awards) =>
                    {

                        SharasojyuConfig cfgInfo = Config.get<SharasojyuConfig>((m_index + 1).ToString());
                        for (int i = 0; i < awards.Count; i++)
                        {
                            if (awards[i].m_heroExpInfo != null)
                            {
                                RoleData roleD = BagModel.inst.GetRoleDataBySid(awards[i].m_heroExpInfo.id);
                                if (roleD != null)
                                {
                                    if (roleD.Lv < UserInfoModel.inst.Lv - cfgInfo.LvLimit)
                                    {
                                        // The loop variable is shared across iterations, so the
                                        // delayed lambdas capture this per-iteration copy. Using i
                                        // directly would make them read awards.Count when they
                                        // run.
                                        int index = i;
                                        long expTotal = roleD.Exp + awards[i].m_heroExpInfo.exp;
                                        int lv = GameUtils.expToLv(GameConfig.getConfig<RoleExpConfig>(), expTotal);
                                        // The new level is capped at the player's level. For
                                        // example, if expTotal maps to Lv 52 and the player is Lv
                                        // 50, lv becomes 50, and a Lv 44 hero triggers LvUp.
                                        lv = Mathf.Min(lv, UserInfoModel.inst.Lv);
                                        if (lv > roleD.Lv)
                                        {
                                            SetTimeout.add(0.5f,()=>{
                                                 GlobalEvent.dispatch(eEventName.SharasojyuLvUp, roleD.Sid);
                                            });
                                        }
                                        roleD.Exp += awards[index].m_heroExpInfo.exp;

                                        SetTimeout.add(0.2f, () =>
                                        {
                                            GlobalEvent.dispatch(eEventName.SharasojyuExpAdd, roleD.Sid, awards[index].m_heroExpInfo.exp.ToString());
                                        });

                                    }
                                    else
                                    {
                                        SetTimeout.add(0.2f, () =>
                                        {
                                            GlobalEvent.dispatch(eEventName.SharasojyuExpFull, roleD.Sid);
                                        });
                                    }
                                }
                            }
                        }

                        // Dispatched once all awards are processed, not per award.
                        GlobalEvent.dispatch(eEventName.Sharasojyu_CheckBattleArrayPanelShow, 0);
                    };

                    GlobalEvent.dispatch(eEventName.Sharasojyu_Exp_Gains, SharasojyuModel.s_instance.m_currentPointSID, recieveCallback);

                };
            }


        }
        // Installs the handler built by whichever branch ran above.
        m_selfButton.OnClickCallback = m_callBack;
        // Resizes the button sprite to its current sprite's native size after spriteName may have
        // changed.
        m_buttonSprite.MakePixelPerfect();

    }

    /// <summary>
    /// Spawns a floating tip with the gained count and item texture. The tip starts at local y 90,
    /// moves up 35 linearly over 1.5 s and is destroyed when the move completes. Its alpha tweens
    /// to 0.5 over 1 s.
    /// </summary>
    private void GetWhatTip(int _count, string _type)
    {
        GameObject tip = NGUITools.AddChild(gameObject, m_getTipPrefab);

        tip.SetActive(true);
        var icon = tip.transform.Find("icon").GetComponent<UISprite>();
        var label = tip.transform.Find("Label").GetComponent<FUILabel>();
        var itemTex = tip.transform.Find("itemTextrue").GetComponent<FUITexture>();
        tip.transform.Find("Exp").gameObject.SetActive(false);
        
		string [] strArr = GameConfig.get<SharasojyuConfig> (m_sid).icon.Split('/');
		itemTex.load ("Sharasojyu/" + strArr [1], null, true);

        icon.gameObject.SetActive(false);
        label.setText(_count.ToString());

        tip.transform.localPosition = new Vector3(tip.transform.localPosition.x, 90, tip.transform.localPosition.z);
        Vector3 tweenPos = tip.transform.localPosition;
        tweenPos.y += 35;
        var onComplete = new CallBack(() =>
        {
            Destroy(tip);
        });
        iTween.MoveTo(tip, iTween.Hash("time", 1.5f, "position", tweenPos, "easeType", iTween.EaseType.linear, "f_oncomplete", onComplete));
        TweenAlpha.Begin(tip, 1f, 0.5f);
    }

    /// <summary>
    /// Spawns a floating tip with only the Exp label, using the same rise, fade and destroy as
    /// GetWhatTip. With full set, it shows the localized full-exp text instead of the amount.
    /// </summary>
    private void ShowExp(int exp, bool full = false)
    {
        GameObject tip = NGUITools.AddChild(gameObject, m_getTipPrefab);

        tip.SetActive(true);
        tip.transform.Find("icon").gameObject.SetActive(false);
        tip.transform.Find("Label").gameObject.SetActive(false);
        tip.transform.Find("itemTextrue").gameObject.SetActive(false);
        tip.transform.Find("Sprite").gameObject.SetActive(false);
        var label = tip.transform.Find("Exp").GetComponent<FUILabel>();

        if (full)
        {
            label.text = Lang.get("SharasojyuExpFullTip");
        }else
        {
            label.text = "[55FF33]EXP[-]  " + exp;
        }


        tip.transform.localPosition = new Vector3(tip.transform.localPosition.x, 90, tip.transform.localPosition.z);
        Vector3 tweenPos = tip.transform.localPosition;
        tweenPos.y += 35;
        var onComplete = new CallBack(() =>
        {
            Destroy(tip);
        });
        iTween.MoveTo(tip, iTween.Hash("time", 1.5f, "position", tweenPos, "easeType", iTween.EaseType.linear, "f_oncomplete", onComplete));
        TweenAlpha.Begin(tip, 1f, 0.5f);
    }




    /// <summary>
    /// Adds the collected reward to local models based on m_info.m_type; types not listed add
    /// nothing here. The "prop" case adds m_info.m_getCount of m_info.m_itemSid rather than _count.
    /// </summary>
    private void GainResourceWithType(string _sid, int _count)
    {
        switch (m_info.m_type)
        {
            case "role_money":
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, _count);
                break;
            case "prop":
                BagModel.inst.AddItem(m_info.m_itemSid, m_info.m_getCount);
                break;
			case "rmb":
				// Parses the type string "rmb" into the GoodsResType member of that name.
				// Enum.Parse throws if no such member exists.
				Def.GoodsResType type = (Def.GoodsResType)System.Enum.Parse(typeof(Def.GoodsResType), m_info.m_type);
				UserInfoModel.inst.AddMoneyByType(type, _count);
				break;
            case "nebula":
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.starSoul, _count);
				break;
        }
    }


    /// <summary>
    /// Maps an icon name to a frame sprite. "nebula" gives white and "lock" gives grey. Any other
    /// name uses the ItemConfig quality, so 1 to 5 give white, green, blue, purple and yellow; a
    /// missing config or any other quality gives white, e.g. quality 3 gives frame_blue.
    /// </summary>
    private string GetFrameBg(string name)
    {
        if (name == "nebula")
        {
            return "frame_white";
        }
        else if (name == "lock")
            return "frame_grey";
        else
        {
            ItemConfig _info = GameConfig.get<ItemConfig>(name);
            if (_info == null)
                return "frame_white";
            else
            {
                switch (_info.quality)
                {
                    case 1:
                        return "frame_white";
                    case 2:
                        return "frame_green";
                    case 3:
                        return "frame_blue";
                    case 4:
                        return "frame_purple";
                    case 5:
                        return "frame_yellow";
                }
                return "frame_white";
            }
        }
    }
}
