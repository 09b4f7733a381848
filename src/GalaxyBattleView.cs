/*
 * Runs a Unity screen for a ranked challenge mode. It shows the remaining challenge count, the
 * free-refresh count and a cooldown timer, and lists three opponents sorted by rank, each with a
 * label panel and a 3D model drawn by a dedicated camera into a texture. OnShow requests data from
 * GalaxyBattleNet, reads it back from GalaxyBattleModel into mGalaxyData, and then LoadInfo fills
 * the labels and starts a coroutine that builds the models. Each paid action (buy challenges, buy
 * a refresh, clear the cooldown) opens a confirm box, checks RMB locally and calls the server.
 * Only on an "ok" reply does it deduct money locally, replace mGalaxyData and redraw the counters,
 * while Update polls the cooldown every frame.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
public class GalaxyBattleView : BaseView
{
    /// <summary>
    /// Scene-side slot where the CommonUserTittle widget is created; gUserTitlePre is the template
    /// taken from ViewInfo.TransfDic, not a child of this view.
    /// </summary>
    private Transform gUserTitle;
    private Transform gUserTitlePre;
    private Transform gContent;
    private FUITexture gBgTex;
    private FUIButton gClose;
    private FUIButton gHelp;
    private FUIButton gGuardTeam;
    private FUIButton gFightLog;
    private FUIButton gRank;
    private FUIButton gStore;
    private FUIButton gRefresh;
    private FUILabel gRefreshLabel;
    private FUILabel gRefreshNum;
    private FUIButton gBuyBattleNum;
    private FUILabel gBattleNumLabel;
    private FUILabel gBattleNum;
    private FUILabel gBattleCd;

    /// <summary>
    /// Model slots One/Two/Three hold the 3D opponents, and the matching UI slots hold their
    /// labels; list index 0, 1 and 2 map to these in that order in LoadInfo and LoadRolesModel.
    /// </summary>
    private Transform gModelOne;
    private Transform gModelTwo;
    private Transform gModelThree;
    private Transform gUIOne;
    private Transform gUITwo;
    private Transform gUIThree;
    /// <summary>
    /// Renders the opponent models into a temporary RenderTexture that gRoleTex displays; the
    /// texture is released in OnDestroy.
    /// </summary>
    private Camera gCamera;
    private FUITexture gRoleTex;

    /// <summary>
    /// Holds the rank award widget, which LoadInfo creates only while this root has no children, so
    /// it is made once however often LoadInfo runs.
    /// </summary>
    private Transform mAwardRoot;

    /// <summary>
    /// Guide overlay that points at the guard team button until a guard team has been chosen.
    /// </summary>
    private Transform mSetGuardTeamGuide;

    /// <summary>
    /// Collects the background-load handle; when it completes, CombinerFinish calls Finish, the
    /// manual completion that SetManuallyFinish in Awake sets up.
    /// </summary>
    private AsyncCombiner mCombiner;

    protected override void Awake()
    {
        base.Awake();
        gContent = transform.Find("Content");
        gUserTitle = gContent.Find("UserTitle");

        gModelOne = gContent.Find("Enemy/models/One");
        gModelTwo = gContent.Find("Enemy/models/Two");
        gModelThree = gContent.Find("Enemy/models/Three");
        gUIOne = gContent.Find("Enemy/Roles/One");
        gUITwo = gContent.Find("Enemy/Roles/Two");
        gUIThree = gContent.Find("Enemy/Roles/Three");
        
        mSetGuardTeamGuide = gContent.Find("SetGuardTeamGuide");
        // Unlike the lookups around it, this is a template from the view's transform dictionary,
        // later passed as the prefab argument to GetWidgets.
        gUserTitlePre = ViewInfo.TransfDic["UserTitle"];
        mAwardRoot = gContent.Find("RankTimeView");

        gBgTex = find<FUITexture>(gContent, "bg");
        gClose = find<FUIButton>(gContent, "Close");
        gHelp = find<FUIButton>(gContent, "Help");
        gGuardTeam = find<FUIButton>(gContent, "GuardTeam");
        gFightLog = find<FUIButton>(gContent, "GalaxyFightLog");
        gRank = find<FUIButton>(gContent, "GalaxyRank");
        gStore = find<FUIButton>(gContent, "GalaxyStore");
        gRefresh = find<FUIButton>(gContent, "Refresh");
        gRefreshLabel = find<FUILabel>(gContent, "Refresh/Label");
        gRefreshNum = find<FUILabel>(gContent, "Refresh/Num");
        gBuyBattleNum = find<FUIButton>(gContent, "BattleNum/Buy");
        gBattleNumLabel = find<FUILabel>(gContent, "BattleNum/Label");
        gBattleNum = find<FUILabel>(gContent, "BattleNum/Label/Num");
        gBattleCd = find<FUILabel>(gContent, "BattleNum/Time");
        gCamera = find<Camera>(gContent, "Enemy/Camera");
        gRoleTex = find<FUITexture>(gContent, "Enemy/Texture");
        // Screen-sized so the camera image matches the on-screen texture; a temporary texture
        // comes from Unity's pool and must be returned with ReleaseTemporary, which OnDestroy
        // does. Point filtering avoids smoothing when the texture is drawn.
        RenderTexture targetTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        targetTexture.filterMode = FilterMode.Point;
        gCamera.targetTexture = targetTexture;
        gRoleTex.mainTexture = targetTexture;
        
        // Completion is signalled later through Finish in CombinerFinish, once the background
        // texture has loaded.
        SetManuallyFinish();
        UIPanel rootPanel = gameObject.GetComponent<UIPanel>();
        // The panel stays invisible until Start turns it on, so the screen is not seen half built.
        if (rootPanel) rootPanel.AlphaVisible = false;
        CloseCallBack = OnCloseClick;
    }

    protected override void Start()
    {
        base.Start();
        
        // OnShow creates handles on mCombiner, so it depends on the combiner made here.
        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(new CallBack(CombinerFinish));
        // This is the inherited AsyncCombiner member, not mCombiner. If it exists, the panel
        // appears when it completes; otherwise the panel appears at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(delegate
            {
                UIPanel rootPanel = gameObject.GetComponent<UIPanel>();
                rootPanel.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel rootPanel = gameObject.GetComponent<UIPanel>();
            rootPanel.AlphaVisible = true;
        }

        // Same close sequence as OnCloseClick, which is also set as CloseCallBack in Awake.
        gClose.OnClickCallback = delegate (GameObject arg0)
        {
            SyncUiEvent _syncEvent = new SyncUiEvent();
            CloseAndDispatchFullView(_syncEvent);
            _syncEvent.TryFinish();
        };
        gHelp.OnClickCallback = delegate (GameObject arg0)
        {
            GetWidgets<GalaxyBattleRulesView>("GalaxyBattleView/GalaxyBattleRulesView", null,transform);
        };
        gGuardTeam.OnClickCallback = delegate (GameObject arg0)
        {
            CloseGuardTeamGuideView();
            OpenChooseTeam(Def.eChooseType.Guard);
        };
        gFightLog.OnClickCallback = delegate (GameObject arg0)
        {
            GetWidgets<CombatLogWidget>("GalaxyBattleView/CombatLogWidget", null, transform);           
        };
        gRank.OnClickCallback = delegate (GameObject arg0)
        {
            Log.l("排行榜");
            // The rank view is opened only from the server callback, so it is built after fresh
            // rank data has arrived.
            CallBack getGalaxyRealRankCB = delegate
            {
                GetWidgets<GalaxyBattleRankView>(ViewInfo.DicGet("GalaxyBattleRankView"), gContent);
            };
            GameNetBase.getNet<RankNet>().GetGalaxyRealRank(getGalaxyRealRankCB);
        };
        gStore.OnClickCallback = delegate (GameObject arg0)
        {
            GlobalEvent.dispatch(eEventName.CountdownStoreShow, CdStoreType.GalaxyBattle);
        };
        gRefresh.OnClickCallback = delegate (GameObject arg0)
        {
            // Locks the UI for 0.5 s under a key unique to this view, so quick repeated taps
            // cannot start several refresh flows.
            BaseView.LockUI(true, ToString() + "Refresh", 0.5f);
            RefreshEnemyFlow();
        };
        // Fires at the daily reset; TimeToFiveClock tells the player and reloads the data.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, TimeToFiveClock);
    }

    void TimeToFiveClock(params object[] args)
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            zPos = -500,
            maxDepth = true,
            tag = "MessageBox",
            title = Lang.get("galaxyFiveRefresh"),
            btns = Lang.get("sure"),
        });
        // The reply is handled in FiveClockRefresh, which rereads the model and redraws with the
        // refresh effect.
        GameNetBase.getNet<GalaxyBattleNet>().GetGalaxyInfo(new CallBack(FiveClockRefresh));
    }

    void FiveClockRefresh()
    {
        mGalaxyData = GalaxyBattleModel.inst.GetGalaxyInfo();
        AsyncCombiner combiner = new AsyncCombiner();
        // isRefresh true makes each opponent model play the disappear effect and swap after a
        // short delay.
        LoadInfo(true);
        combiner.RefreshAsyncHandles();
    }

    void OnCloseClick(GameObject go)
    {
        SyncUiEvent _syncEvent = new SyncUiEvent();
        CloseAndDispatchFullView(_syncEvent);
        _syncEvent.TryFinish();
    }

    /// <summary>
    /// Decides what a refresh tap does. With no challenges left it goes to buying challenges. While
    /// a cooldown runs it offers to clear the cooldown instead. With no free refreshes left it
    /// offers a paid refresh if the purchase limit allows, and otherwise it refreshes for free.
    /// Example: challenges 2, cooldown 0, free refreshes 0, buyable 1 gives a confirm box with the
    /// cost, and OK with enough RMB calls RefresheEnemyInfo(cost).
    /// </summary>
    void RefreshEnemyFlow()
    {
        //次数充足
        if (mGalaxyData.SurplusBattleNum > 0)
        {
            //cd时间
            long cdTime = GalaxyBattleModel.inst.GetCdTime();
            if (cdTime > 0)
            {
                ClearCd();
            }
            else
            {
                if (mGalaxyData.SurplusRefreshNum <= 0)
                {
                    //钱
                    int canBuyTimes = GalaxyBattleModel.inst.GetRefreshEnemyCanBuyTimes();
                    if (canBuyTimes <= 0)
                    {
                        ShowVipView("ArenaChangeOppoentHint");
                        return;
                    }
                    int cost = GalaxyBattleModel.inst.GetRefreshEnemyCost();
                    MessageBoxInfo messageInfo = new MessageBoxInfo()
                    {
                        btns = Lang.get("cancelOrSureSpace"),
                        title = Lang.get("galaxtBuyRefreshEnemyTip", cost.ToString()),
                        conditionIconType = Def.GoodsResType.rmb,
                        conditionNum = "x" + cost,
                        conditionLabel = Lang.get("spend"),
                        callback = delegate(int type, object[] args1) {
                            if (type == MessageBoxType.OK)
                            {
                                // RMB is checked when OK is pressed, against the cost captured
                                // when the box was built.
                                if (UserInfoModel.inst.RMB >= cost)
                                {
                                    RefresheEnemyInfo(cost);
                                }
                                else
                                {
                                    ShowReChargeView();
                                }
                            }
                        }
                    };
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, messageInfo);
                }
                else
                {
                    // No cost argument, so the default -1 means nothing is deducted after the
                    // server replies.
                    RefresheEnemyInfo();
                }
            }
        }
        else
        {
            BuyPkTimes();//购买次数
        }
    }

    /// <summary>
    /// str is a Lang key for the message text; OK opens the recharge screen on the
    /// DonateType.ShanTao page.
    /// </summary>
    public void ShowVipView(string str)
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            btns = Lang.get("checkPrivilegBtn"),
            content = Lang.get(str),
            callback = delegate(int type, object[] arg) {
                if (type == MessageBoxType.OK)
                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow, DonateType.ShanTao);
            }
        });
    }

    /// <summary>
    /// Shown whenever a paid action finds too little RMB; OK opens the general recharge screen.
    /// </summary>
    public void ShowReChargeView()
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            btns = Lang.get("cancelOrSure"),
            content = Lang.get("RMBNotEnough"),
            callback = delegate (int type, object[] arg) {
                if(type == MessageBoxType.OK)
                ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
            }
        });
    }

    /// <summary>
    /// Offers to clear the challenge cooldown for ResetWaitTimeCost. The cost is read from the
    /// model both for the label and again at OK time. Money is deducted locally and the model is
    /// updated only on an "r_ok" reply whose msg is "ok"; any other reply changes nothing and shows
    /// nothing.
    /// </summary>
    void ClearCd()
    {
        MessageBoxInfo info = new MessageBoxInfo()
        {
            btns = Lang.get("cancelOrSureSpace"),
            title = Lang.get("galaxtResetWaitTime"),
            conditionIconType = Def.GoodsResType.rmb,
            conditionNum = "x" + GalaxyBattleModel.inst.ResetWaitTimeCost,
            conditionLabel = Lang.get("spend"),
            callback = delegate (int type, object[] args1) {
                if (type == MessageBoxType.OK)
                {
                    if (GalaxyBattleModel.inst.ResetWaitTimeCost <= UserInfoModel.inst.RMB)
                    {
                        GameNetBase.getNet<GalaxyBattleNet>().ClearCd((ErlKVMessage msg) =>
                        {
                            if (msg.Cmd.Equals("r_ok"))
                            {
                                string back = msg.getValue("msg").getValueString();
                                if (back.Equals("ok"))
                                {
                                    //扣费
                                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, GalaxyBattleModel.inst.ResetWaitTimeCost);
                                    // The model's ClearCd returns the updated data. Only the
                                    // counters are redrawn here, and the cooldown label is hidden
                                    // by the per-frame LoadNextPkTime once GetCdTime reaches zero.
                                    mGalaxyData = GalaxyBattleModel.inst.ClearCd();
                                    RefreshBattleNumAndOther();
                                }
                            }
                        });
                    }
                    else
                    {
                        ShowReChargeView();//魔钻不足
                    }
                }
            }
        };
        GlobalEvent.dispatch(eEventName.MessageBoxShow, info);	
    }

    /// <summary>
    /// Entered from the refresh flow, the buy button and an opponent tap whenever no challenges
    /// remain. It stops with the VIP prompt once the purchase limit is used up.
    /// </summary>
    void BuyPkTimes()
    {
        int canBuyTimes = GalaxyBattleModel.inst.GetRefreshChallengeCanBuyTimes();
        if (canBuyTimes <= 0)
        {
            ShowVipView("ArenaChallengeTimesHint");//挑战次数不足 次数已达上限
            return;
        }
        int cost = GalaxyBattleModel.inst.GetRefreshChallengeCost();
        MessageBoxInfo messageInfo = new MessageBoxInfo()
        {
            btns = Lang.get("cancelOrSureSpace"),
            title = Lang.get("galaxtBuyBattleNumTip"),
            conditionIconType = Def.GoodsResType.rmb,
            conditionNum = "x" + cost,
            conditionLabel = Lang.get("spend"),
            callback = delegate (int type, object[] args1) {
                if (type == MessageBoxType.OK)
                {
                    if (cost <= UserInfoModel.inst.RMB)
                    {
                        GameNetBase.getNet<GalaxyBattleNet>().BuyPkCount((ErlKVMessage msg) =>
                        {
                            if (msg.Cmd.Equals("r_ok"))
                            {
                                string back = msg.getValue("msg").getValueString();
                                if (back.Equals("ok"))
                                {
                                    //扣费
                                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, cost);
                                    // AddBattleNum returns the updated data.
                                    // RefreshBattleNumAndOther only hides the buy button on
                                    // reaching the maximum and never shows it again.
                                    mGalaxyData = GalaxyBattleModel.inst.AddBattleNum();
                                    RefreshBattleNumAndOther();

                                }
                                else if (back.Equals("limit_count"))
                                {
                                    // A "limit_count" reply means the server refused the purchase,
                                    // so no money is deducted locally.
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_258"));
                                    Log.error(back);
                                }
                            }
                        });
                    }
                    else
                    {
                        ShowReChargeView();//魔钻不足
                    }
                }
            }
        };
        GlobalEvent.dispatch(eEventName.MessageBoxShow, messageInfo);	
    }

    bool IsRefreshEnemy = false;
    void RefresheEnemyInfo(int cost = -1)
    {
        if (IsRefreshEnemy) return;
        // Set before the request and cleared once the follow-up reload completes, so repeated
        // taps cannot send overlapping refresh requests. If the server answer is not "r_ok" with
        // an array, the flag is cleared right away.
        IsRefreshEnemy = true;
        GameNetBase.getNet<GalaxyBattleNet>().RefresheEnemyInfo((ErlKVMessage msg) =>
        {
            if (msg.Cmd.Equals("r_ok"))
            {
                ErlType arr = msg.getValue("msg");
                if (arr is ErlArray)
                {
                    // Money is deducted only after the server accepted the refresh, and only for a
                    // paid refresh, because free calls pass -1.
                    if (cost > 0) UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, cost);
                    // Parses the reply array into the model, then rereads it so mGalaxyData holds
                    // the new opponent list.
                    GameNetBase.getNet<GalaxyBattleNet>().InitGalaxyInfoData((ErlArray)arr);
                    mGalaxyData = GalaxyBattleModel.inst.GetGalaxyInfo();
                    AsyncCombiner combin = new AsyncCombiner();
                    combin.AddCompletionCall(() =>
                    {
                        IsRefreshEnemy = false;
                    });
                    // Redraws everything with the refresh effect, so the old models fade out
                    // before the new ones are built.
                    LoadInfo(true);
                    combin.RefreshAsyncHandles();
                }
                else IsRefreshEnemy = false;
            }
            else IsRefreshEnemy = false;
        });
    }

    void ShowGuardTeamGuideView()
    {
        // Shows the guide only while the model reports that the guard team is not fully chosen.
        if (!GalaxyBattleModel.inst.CheckAllTeamChoose(Def.eChooseType.Guard, Def.eChooseTeam.Null))
        {
            mSetGuardTeamGuide.gameObject.SetActive(true);
            FUITexture tIcon = find<FUITexture>(mSetGuardTeamGuide, "Icon");
            tIcon.load("Guide/guide_athena");
            Transform point = mSetGuardTeamGuide.Find("Point");
            // Moves the pointer to the guard button's world position so the guide effect appears
            // over the button.
            point.position = gGuardTeam.transform.position;
            Loader.getUIEffect("Novice_Guide/Novice_Guide", point);
        }
    }

    void CloseGuardTeamGuideView()
    {
        // Removes the guide effect spawned under Point before hiding the overlay, so showing it
        // again does not stack effects.
        Utils.clearChild(mSetGuardTeamGuide.Find("Point"));
        mSetGuardTeamGuide.gameObject.SetActive(false);
    }

    protected override void Update()
    {
        base.Update();
        // Polled every frame so the cooldown countdown text stays current.
        LoadNextPkTime();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Returns the pooled texture taken in Awake.
        RenderTexture.ReleaseTemporary(gCamera.targetTexture);
    }

    protected override void OnShow()
    {
        base.OnShow();
        UISprite tTitle = find<UISprite>(gContent, "title");
        tTitle.MakePixelPerfect();
        // The background load is the handle that mCombiner waits on before Finish is called.
        LoadBg(mCombiner.CreateAsyncHandle());
        mCombiner.RefreshAsyncHandles();
        // The user title, labels and guide are built only after the server data has arrived,
        // because LoadInfo reads mGalaxyData.
        GameNetBase.getNet<GalaxyBattleNet>().GetGalaxyInfo(() => //先init数据
        {
            mGalaxyData = GalaxyBattleModel.inst.GetGalaxyInfo();
            CommonUserTittle widget = GetWidgets<CommonUserTittle>(gUserTitlePre, gUserTitle);
            widget.OnSetLabelType(Def.GoodsResType.rmb,Def.GoodsResType.money,Def.GoodsResType.GalaxyCoin);
            LoadInfo();
            ShowGuardTeamGuideView();
        });
    }
    
    void CombinerFinish()
    {
        Finish();
    }

    void LoadBg(AsyncCombiner.AsyncHandle handle)
    {
        // handle.Finish runs when the texture has loaded, which lets mCombiner complete.
        gBgTex.load("BgTexture/mic_bg",new CallBack(handle.Finish));
    }

    //加载信息
    void LoadInfo(bool isRefresh = false)
    {
        // Redraws every counter and the opponents. Assigning OnClickCallback replaces the earlier
        // handler, so repeated calls do not stack handlers.
        gBattleNumLabel.setText(Lang.get("galaxtBattleNumLabel"));
        gBattleNum.setText(Lang.get("galaxtBattleNum", mGalaxyData.SurplusBattleNum.ToString()));
        gBuyBattleNum.OnClickCallback = delegate (GameObject arg0)
        {
            BuyPkTimes();
        };
        // The buy button shows only while remaining challenges are below the maximum, so at 5 of 5
        // it is hidden.
        gBuyBattleNum.gameObject.SetActive(mGalaxyData.SurplusBattleNum < GalaxyBattleModel.inst.MaxChallengeTimes);
        gRefreshLabel.setText(Lang.get("galaxtRefreshLabel"));
        // Shows remaining free refreshes over the free maximum, for example "2/5".
        gRefreshNum.setText(mGalaxyData.SurplusRefreshNum + "/" + GalaxyBattleModel.inst.MaxFreeRefreshTimes);

        List<TeamFightUser> eList = mGalaxyData.Enemys;
        // Sorts ascending by numeric rank, so the best-ranked opponent goes to slot One; ranks
        // "12", "3" and "7" end up as 3, 7, 12.
        eList = eList.OrderBy(o => Utils.StrToInt(o.Rank)).ToList();
        // With fewer than three opponents nothing is drawn and an error is logged; beyond three,
        // only the first three get a slot.
        if (eList.Count >= 3)
        {
            LoadRole(eList[0], gUIOne);
            LoadRole(eList[1], gUITwo);
            LoadRole(eList[2], gUIThree);
            StartCoroutine(LoadRolesModel(eList,isRefresh));
        }
        else
        {
            Log.error("对手数据错误,对手个数：", eList.Count);
        }
        if (mAwardRoot.childCount == 0) GetWidgets<RankTimeAwardWidget>("GalaxyBattleView/RankTimeAward", null, mAwardRoot);
    }

    /// <summary>
    /// Waits one frame before starting and one frame before each opponent, spreading model loading
    /// over several frames; indexes above 2 have no slot and are skipped.
    /// </summary>
    IEnumerator LoadRolesModel(List<TeamFightUser> eList,bool isRefresh)
    {
        yield return 1;
        for (int i = 0; i < eList.Count; i++)
        {
            yield return 1;
            switch (i)
            {
                case 0:
                    LoadRoleModel(eList[i], gModelOne, gUIOne, isRefresh);
                    break;
                case 1:
                    LoadRoleModel(eList[i], gModelTwo, gUITwo, isRefresh);
                    break;
                case 2:
                    LoadRoleModel(eList[i], gModelThree, gUIThree, isRefresh);
                    break;
            }
        }
    }

    /// <summary>
    /// Partial redraw after a purchase or cooldown clear. It leaves the opponents untouched and
    /// does not bring back a hidden buy button.
    /// </summary>
    void RefreshBattleNumAndOther()
    {
        gBattleNumLabel.setText(Lang.get("galaxtBattleNumLabel"));
        gBattleNum.setText(Lang.get("galaxtBattleNum", mGalaxyData.SurplusBattleNum.ToString()));
        if (mGalaxyData.SurplusBattleNum >= GalaxyBattleModel.inst.MaxChallengeTimes)
        {
            gBuyBattleNum.gameObject.SetActive(false);
        }
        gRefreshLabel.setText(Lang.get("galaxtRefreshLabel"));
        gRefreshNum.setText(mGalaxyData.SurplusRefreshNum + "/" + GalaxyBattleModel.inst.MaxFreeRefreshTimes);
    }

    void LoadNextPkTime()
    {
        // Acts only while a cooldown runs or the cooldown label is still visible, so once the
        // label is hidden and the cooldown is zero the per-frame call does nothing.
        long cdTime = GalaxyBattleModel.inst.GetCdTime();
        if (cdTime > 0 || gBattleCd.gameObject.activeSelf)
        {
            gBattleCd.gameObject.SetActive(cdTime > 0);
            if (cdTime > 0)
            {
                // Moves the challenge label up 20 units, from -297 to -277, to make room for the
                // countdown below it; the else branch moves it back once the cooldown ends.
                gBattleNumLabel.transform.localPosition = new Vector3(-22, -277, 0);
                gBattleCd.setText(Lang.get("galaxtBattleCDTime", GalaxyBattleModel.inst.GetWaitTime(cdTime)));
            }
            else
            {
                gBattleNumLabel.transform.localPosition = new Vector3(-22, -297, 0);
            }
        }
    }
    /// <summary>
    /// Shared screen data. It is first set in OnShow's callback and replaced after each successful
    /// server reply, and every counter is drawn from it.
    /// </summary>
    private TeamFightData mGalaxyData;
    void LoadRole(TeamFightUser role, Transform uiRole)
    {
        FUIButton but = uiRole.GetComponent<FUIButton>();
        // The button object is renamed to the opponent's Uid.
        but.name = role.Uid;

        FUILabel rName = find<FUILabel>(uiRole, "Name");
        FUILabel rLv = find<FUILabel>(uiRole, "LvBg/Lv");
        uiRole.Find("Fight").gameObject.SetActive(false);
        FUILabel winNum = find<FUILabel>(uiRole, "WinNum");
        UISprite rRankIcon = find<UISprite>(uiRole, "Rank/icon");
        FUILabel rRank = find<FUILabel>(uiRole, "Rank/val");
        rName.setText(role.Name);
        rLv.setText(role.Lv.ToString());
        winNum.setText(Lang.get("galaxtWinNum", role.WinNum.ToString()));
        rRank.setText(role.Rank);
        // The handler captures this role, and rebinding on each load replaces the previous
        // opponent's handler.
        but.OnClickCallback = delegate(GameObject arg0)
        {
            OnRoleClick(role);
        };
        // Only ranks 1 to 3 get a medal icon; any other rank gets an empty name.
        string rankIcon = GetRankIcon(role.Rank);
        if (string.IsNullOrEmpty(rankIcon))
        {
            //排名的图标
            if (rRankIcon.gameObject.activeSelf)
            {
                rRankIcon.gameObject.SetActive(false);
                rRank.transform.localPosition -= new Vector3(60, 0);
            }
        }
        else
        {
            if (!rRankIcon.gameObject.activeSelf)
            {
                rRankIcon.gameObject.SetActive(true);
                rRank.transform.localPosition += new Vector3(60, 0);
            }
            rRankIcon.spriteName = rankIcon;
        }
    }

    void LoadRoleModel(TeamFightUser role, Transform modelRole, Transform uiRole,bool isRefresh = false)
    {
        // Clears the previous model and any effects before building, so a reload never leaves two
        // models in a slot.
        Utils.clearChild(modelRole);
        Transform tEffectRoot = uiRole.Find("EffectRoot");
        Utils.clearChild(tEffectRoot);

        // Builds the skin model, flagged as the player's own when the Uid matches the logged-in
        // user. When the assets finish loading it centres them, plays the appear effect and
        // removes it after one second.
        CallBack call = delegate
        {
            // Removes the disappear effect started in the refresh branch before the new model
            // appears.
            Utils.clearChild(tEffectRoot);
            ShowRoleEx tRowEx = GameUtils.SetSkinRoleModel(role.Icon, modelRole, UserInfoModel.inst.Uid.Equals(role.Uid), delegate(ShowRoleEx rex) {
                rex.LoadedAssets.transform.localPosition = Vector3.zero;
                Loader.getUIEffect("HEROChuxian/HEROChuxian", tEffectRoot);
                DelayRun(1, delegate() {
                    Utils.clearChild(tEffectRoot);
                });//延迟一秒后移除
            });
            // Handles assets that are already loaded when SetSkinRoleModel returns, where the
            // loaded callback's centring may not have run yet.
            if (tRowEx.LoadedAssets)
            {
                tRowEx.LoadedAssets.transform.localPosition = Vector3.zero;
            }
            GameObject tObj = tRowEx.gameObject;

            Utils.setParent(tObj.transform, modelRole.transform);
            tObj.transform.localPosition = Vector3.zero;
            tObj.name = GameUtils.GetUserIconId(role.Icon);
        };
        // On refresh, the disappear effect plays for 0.5 s before the new model replaces it; on
        // first load the model is built at once.
        if (isRefresh)
        {
            Loader.getUIEffect("wanjiaxiaoshiguangshu/wanjiaxiaoshiguangshu", tEffectRoot);
            DelayRun(0.5f, call);
        }
        else call();
    }
    
    //赋予的事件
    void OnRoleClick(TeamFightUser r)
    {
        //次数充足
        if (mGalaxyData.SurplusBattleNum > 0)
        {
            Log.l("选择了对手",r.Uid, "IsNpc",r.IsNpc);
            // An NPC needs no server request and gets three empty guard slots.
            if(r.IsNpc)//如果对手是NPC
            {
                r.GuardHero.Clear();
                r.GuardHero.Add(null);
                r.GuardHero.Add(null);
                r.GuardHero.Add(null);
                OpenChallengeOpponentView(r);
            }
            else
            {
                // The reply's element 5 holds the opponent info: its item 0 is the team list
                // passed to RefreshTeams, and its item 1 is the guard list. An empty guard entry
                // becomes a null slot, and any other entry is parsed from its first element.
                // Replies other than "r_ok" open nothing.
                GameNetBase.getNet<GalaxyBattleNet>().ShowRoleInfo(r.Uid, msg =>
                {
                    if (msg.Cmd.Equals("r_ok"))
                    {
                        ErlArray arr = (ErlArray)(msg.getValue("msg"));
                        ErlArray infoArr = arr.Value[5] as ErlArray;
                        r.RefreshTeams(infoArr.Value[0] as ErlList);
                        ErlList guardhero = infoArr.Value[1] as ErlList;
                        r.GuardHero.Clear();
                        for (int i = 0; i < guardhero.Value.Length; i++)
                        {
                            ErlArray guardArr = guardhero.Value[i] as ErlArray;
                            if (guardArr.Value.Length != 0)
                            {
                                TeamFightGuardData data = new TeamFightGuardData();
                                RoleSkinModel.inst.DataAnalysisBy(guardArr.Value[0].getValueString(), ref data);
                                r.GuardHero.Add(data);
                            }
                            else
                            {
                                r.GuardHero.Add(null);
                            }
                        }
                        OpenChallengeOpponentView(r);
                    }
                });
            }
        }
        else
        {
            // With no challenges left, tapping an opponent leads to buying challenges instead.
            BuyPkTimes();//购买次数
        }
    }

    void OpenChallengeOpponentView(TeamFightUser r)
    {
        // The opponent is passed to the widget once it has been created.
        GetWidgets<ChallengeOpponent>("GalaxyBattleView/ChallengeOpponent", view=>
        {
            view.Load(r);
        }, transform);
    }

    void OpenChooseTeam(Def.eChooseType type)
    {
        AsyncCombiner combiner = new AsyncCombiner();
        // The chooser allows up to three guard heroes, starts from the model's current guards and
        // opens on TeamOne; the combiner is refreshed after the GetWidgets call has been made.
        GetWidgets<GalaxyChooseRole>("GalaxyBattleView/GalaxyChooseRole", view =>
        {
            view.SetMaxGuardHero(3);
            view.SetGuardHero(GalaxyBattleModel.inst.GuardHeros);
            view.Load(combiner, type, Def.eChooseTeam.TeamOne);
        }, transform);
        combiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// Maps ranks 1, 2 and 3 to gold, silver and bronze medal sprites, and returns an empty string
    /// for every other value.
    /// </summary>
    string GetRankIcon(string rank)
    {
        int rankNum = Utils.StrToInt(rank);
        string iconName = string.Empty;
        switch (rankNum)
        {
            case 1:
                iconName = "medal_gold";
                break;
            case 2:
                iconName = "medal_silver";
                break;
            case 3:
                iconName = "medal_bronze";
                break;
        }
        return iconName;
    }
}
