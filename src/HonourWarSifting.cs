/*
 * Drives the honour war sifting screen: it shows three rival cards with 3D models rendered
 * off-screen or, in the gap between sifting and finals, a countdown with rule text instead. Start
 * fills labels from the HonourWarModel singleton, wires buttons and global events, and calls
 * LoadInfo. LoadInfo picks the layout by RealStage and fills each rival card with LoadRole and
 * each model with LoadRoleModel. Refresh and purchase requests go through HonourWarNet; their
 * callbacks update the model counters and then the labels. They check this against null because
 * the widget may have been destroyed before the reply arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HonourWarSifting : BaseViewWidgets {
    private Transform mTran;

    private Camera gCamera;
    private FUITexture gRoleTex;

    private Transform gModelOne;
    private Transform gModelTwo;
    private Transform gModelThree;

    private Transform gUIOne;
    private Transform gUITwo;
    private Transform gUIThree;
    private GameObject mEnemyRoot;
    private FUILabel mIntegral;
    private FUILabel mPromotedDes;
    private FUIButton mBtnSurprise;
    private GameObject mSurpriseRedPoint;
    private FUIButton mBtnRefresh;
    private FUIButton mBtnBuyAttCount;
    private FUILabel mTitle;
    private GameObject mTimesRoot;
    private GameObject mSpaceRoot;
    private FUILabel mSpaceTittle;
    private FUILabel mSpaceTime;
    private UITable mSpaceTable;
    private GameObject mSpaceItem;

    /// <summary>
    /// When true, LoadInfo gives each model load its own async handle, so the caller's handle waits
    /// for the models. It starts false.
    /// </summary>
    private bool IsRefreshEnemy = false;

    /// <summary>
    /// Number of rival models still loading after a refresh. OnClickRefresh sets it and ignores
    /// clicks while it is above zero, and each model's load callback lowers it.
    /// </summary>
    private int loadingCount;
    private HonourWarModel mModel;
    protected override void Awake() {
        base.Awake();
        mTran = transform;
        //敌人
        gCamera = find<Camera>(mTran, "Enemy/Camera");
        gRoleTex = find<FUITexture>(mTran, "Enemy/Texture");
        gModelOne = mTran.Find("Enemy/models/One");
        gModelTwo = mTran.Find("Enemy/models/Two");
        gModelThree = mTran.Find("Enemy/models/Three");
        gUIOne = mTran.Find("Enemy/Roles/0");
        gUITwo = mTran.Find("Enemy/Roles/1");
        gUIThree = mTran.Find("Enemy/Roles/2");
        mEnemyRoot = mTran.Find("Enemy").gameObject;
        mTimesRoot = mTran.Find("countRoot").gameObject;
        mSpaceRoot = mTran.Find("space").gameObject;
        mSpaceTittle = mTran.Find("space/tittle").GetComponent<FUILabel>();
        mSpaceTime = mTran.Find("space/time").GetComponent<FUILabel>();
        mSpaceTable = mTran.Find("space/scroll/table").GetComponent<UITable>();
        mSpaceItem = mTran.Find("space/item").gameObject;
        mIntegral = find<FUILabel>(mTran, "integralAndRank/integral");
        mBtnSurprise = find<FUIButton>(mTran, "btn_surprise");
        mSurpriseRedPoint = mBtnSurprise.transform.Find("redPoint").gameObject;
        mPromotedDes = find<FUILabel>(mTran, "promotedDes");
        mTitle = find<FUILabel>(mTran, "title");
        mBtnRefresh = find<FUIButton>(mTran, "countRoot/refresh");
        mBtnBuyAttCount = find<FUIButton>(mTran, "countRoot/challenge");

        // The camera renders the rival models into a screen-sized temporary texture with a 24-bit
        // depth buffer, and the UI texture displays it. Point filtering samples texels without
        // blending. OnDestroy releases the texture.
        RenderTexture t = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
        t.filterMode = FilterMode.Point;
        gCamera.targetTexture = t;
        gRoleTex.mainTexture = t;
        mModel = HonourWarModel.inst;
    }

    protected override void Start() {
        base.Start();
        // LoadInfo reports its completion through this single handle.
        AsyncCombiner ac = new AsyncCombiner();
        LoadInfo(ac.CreateAsyncHandle());
        ac.RefreshAsyncHandles();
        mIntegral.setText(Lang.get("HonourWar_myIntegral") + HonourWarModel.inst.myIntegral);
        mTitle.setText(Lang.get("HonourWar_EnrollTitle", HonourWarModel.inst.GetGroupByNum(HonourWarModel.inst.myGroup)));
        // endTime is a Unix time. It is converted to a DateTime and formatted with the pattern
        // held in the HonourWar_SiftingTime text.
        mPromotedDes.setText(STime.ConvertLongDateTime(HonourWarModel.inst.endTime).ToString(Lang.get("HonourWar_SiftingTime")));
        bool b = HonourWarModel.inst.IsShowBoxRedPoint();
        this.mSurpriseRedPoint.SetActive(b);
        mBtnSurprise.OnClickCallback = OnClickSurprise;

        mBtnRefresh.OnClickCallback = OnClickRefresh;
        mBtnBuyAttCount.OnClickCallback = OnClickBuyAttCount;
        AddEventListenerTarget(GlobalEvent.inst, eEventName.HonourWarBoxCounyRefresh, OnBoxCountRefresh);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.HonourWarPointRefresh, OnPointRefresh);
        // Schedules a count refresh 20 seconds after the next day boundary. For example, 3600
        // seconds remaining gives a delay of 3620.
        int time = GameUtils.GetNextDaySeconds(0) + 20;
        DelayRun(time, OnTimeToFive);
    }

    protected override void Update() {
        base.Update();
        // Only in the gap stage, the countdown is rewritten every frame as minutes and seconds
        // until endTime. Once endTime has passed, the label keeps its last value.
        if (mModel.RealStage == HonourWarStage.SpaceOfSiftAndFinals) {
            long t = STime.getNowUnixTime();
            if (mModel.endTime > t) {
                mSpaceTime.setText(Utils.SecondFormatTohhmmss(mModel.endTime - t, "m:s"));
            }
        }
    }
    /// <summary>
    /// Rebuilds the screen from HonourWarModel. The gap stage hides rivals and counts and shows
    /// rule text; any other stage shows counts and the first three entries of siftingRivalList.
    /// handle finishes when the inner combiner completes, and that includes the model loads only
    /// when IsRefreshEnemy is true. isRefresh makes each slot play a vanish effect and build its
    /// new model after 0.5 seconds.
    /// </summary>
    private void LoadInfo(AsyncCombiner.AsyncHandle handle, bool isRefresh = false) {
        AsyncCombiner ac = new AsyncCombiner();
        ac.AddCompletionCall(handle.Finish);
        mBtnSurprise.UI_Label.setText(HonourWarModel.inst.LotteryData.BoxCount.ToString());
        if (mModel.RealStage == HonourWarStage.SpaceOfSiftAndFinals) {
            mEnemyRoot.SetActive(false);
            mTimesRoot.SetActive(false);
            mSpaceRoot.SetActive(true);
            SetSpaceShow();
        }
        else {
            mSpaceRoot.SetActive(false);
            mEnemyRoot.SetActive(true);
            mTimesRoot.SetActive(true);
            mBtnBuyAttCount.UI_Label.setText(Lang.get("HonourWar_challengeCount", HonourWarModel.inst.remainChallengeCount.ToString()));
            HonourWarConfig honourWarConfig = GameConfig.get<HonourWarConfig>("1");
            // Shows remaining refreshes over the configured free count, e.g. 2/3. After buying,
            // the first number can exceed the second.
            mBtnRefresh.UI_Label.setText(Lang.get("Arena_Refresh", HonourWarModel.inst.remainRefreshCount + "/" + honourWarConfig.freeRefreshTimes));
            List<TeamFightUser> targetList = HonourWarModel.inst.siftingRivalList;
            // With fewer than three rivals, the cards and models keep their old contents and only
            // an error is logged. Rivals beyond the third are ignored.
            if (targetList.Count >= 3) {
                LoadRole(targetList[0], gUIOne);
                LoadRole(targetList[1], gUITwo);
                LoadRole(targetList[2], gUIThree);
                LoadRoleModel(targetList[0], gModelOne, gUIOne, isRefresh, IsRefreshEnemy ? ac.CreateAsyncHandle() : null);
                LoadRoleModel(targetList[1], gModelTwo, gUITwo, isRefresh, IsRefreshEnemy ? ac.CreateAsyncHandle() : null);
                LoadRoleModel(targetList[2], gModelThree, gUIThree, isRefresh, IsRefreshEnemy ? ac.CreateAsyncHandle() : null);
            }
            else {
                Log.error("对手数据错误,对手个数：" + targetList.Count);
            }
        }
        ac.RefreshAsyncHandles();
    }

    /// <summary>
    /// Fetches fresh init info at the day boundary and redraws the challenge and refresh counts.
    /// The null check stops the callback from touching a destroyed widget.
    /// </summary>
    private void OnTimeToFive() {
        var net = GameNetBase.getNet<HonourWarNet>();
        net.GetInitInfo(o => {
            if (this == null) return;
            mBtnBuyAttCount.UI_Label.setText(Lang.get("HonourWar_challengeCount", HonourWarModel.inst.remainChallengeCount.ToString()));
            HonourWarConfig honourWarConfig = GameConfig.get<HonourWarConfig>("1");
            mBtnRefresh.UI_Label.setText(Lang.get("Arena_Refresh", HonourWarModel.inst.remainRefreshCount + "/" + honourWarConfig.freeRefreshTimes));
        });
    }

    /// <summary>
    /// Clears the model slot and the card's effect root, then builds the skinned model for
    /// role.Icon under modelRole. The model is flagged as the player's own when its Uid matches the
    /// logged-in user. When loading finishes, the callback centres the asset, plays the appearance
    /// effect for one second, finishes handle if one was given, and lowers loadingCount.
    /// </summary>
    private void LoadRoleModel(TeamFightUser role, Transform modelRole, Transform uiRole, bool isRefresh = false, AsyncCombiner.AsyncHandle handle = null) {
        Utils.clearChild(modelRole);
        var effectRoot = uiRole.Find("EffectRoot");
        Utils.clearChild(effectRoot);
        RoleSkinModel skinModel = RoleSkinModel.inst;
        string skinRole = skinModel.DataAnalysisBy(role.Icon);
        // roleCfg only supplies the object name, looked up by the skin id that DataAnalysisBy
        // returns.
        RoleConfig roleCfg = GameConfig.get<RoleConfig>(skinRole);
        CallBack call = () => {
            // Clears again because, on a refresh, the vanish effect is still under effectRoot when
            // this delayed call runs.
            Utils.clearChild(effectRoot);
            var roleEx = GameUtils.SetSkinRoleModel(role.Icon, modelRole, UserInfoModel.inst.Uid.Equals(role.Uid), rex => {
                rex.LoadedAssets.transform.localPosition = Vector3.zero;
                Loader.getUIEffect("HEROChuxian/HEROChuxian", effectRoot);
                DelayRun(1f, () => { Utils.clearChild(effectRoot); });
                if (handle != null) handle.Finish();
                loadingCount--;
            });
            // The assets may already be loaded when SetSkinRoleModel returns, so they are centred
            // here as well.
            if (roleEx.LoadedAssets) {
                roleEx.LoadedAssets.transform.localPosition = Vector3.zero;
            }
            GameObject go = roleEx.gameObject;
            // Reparents the model under the slot and zeroes its local position so it sits at the
            // slot origin.
            Utils.setParent(go.transform, modelRole.transform, true);
            go.transform.localPosition = Vector3.zero;
            go.name = roleCfg.Sid;
        };
        // modelRole was already cleared above, so on refresh the slot stays empty for 0.5 seconds
        // while the vanish effect plays.
        if (isRefresh) {
            Loader.getUIEffect("wanjiaxiaoshiguangshu/wanjiaxiaoshiguangshu", effectRoot);
            DelayRun(0.5f, call);
        } else call();
    }

    /// <summary>
    /// Redraws the three cards with refresh effects, passing no handles and leaving loadingCount
    /// untouched.
    /// </summary>
    private void RefreshTarget() {
        List<TeamFightUser> targetList = HonourWarModel.inst.siftingRivalList;
        if (targetList.Count >= 3) {
            LoadRole(targetList[0], gUIOne);
            LoadRole(targetList[1], gUITwo);
            LoadRole(targetList[2], gUIThree);
            LoadRoleModel(targetList[0], gModelOne, gUIOne, true);
            LoadRoleModel(targetList[1], gModelTwo, gUITwo, true);
            LoadRoleModel(targetList[2], gModelThree, gUIThree, true);
        }
    }

    /// <summary>
    /// Fills one card's labels and binds its click to this role. Assigning OnClickCallback replaces
    /// the previous binding, so a card answers only for its latest rival.
    /// </summary>
    private void LoadRole(TeamFightUser role, Transform uiRole) {
        FUIButton btn = uiRole.GetComponent<FUIButton>();
        FUILabel name = find<FUILabel>(uiRole, "Name");
        FUILabel lv = find<FUILabel>(uiRole, "LvBg/Lv");
        var fightVal = find<FUILabel>(uiRole, "Fight/val");
        fightVal.setText(role.Fight);
        FUILabel server = find<FUILabel>(uiRole, "Server");
        name.setText(role.Name);
        lv.setText(role.Lv.ToString());
        server.setText(role.Server);
        btn.OnClickCallback = go => OnRoleClick(role, go);
    }

    private void OnRoleClick(TeamFightUser r, GameObject o) {
        Log.l(r.Uid);
        // Past endTime, only a tip is shown. With no challenges left, the buy dialog opens
        // instead.
        if (STime.getNowUnixTime() > HonourWarModel.inst.endTime) {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips7"));
            return;
        }
        if (HonourWarModel.inst.remainChallengeCount <= 0) {
            OnClickBuyAttCount(null);
            return;
        }
        Log.l("选择了对手", r.Uid, "IsNpc", r.IsNpc);
        // The clicked object's name is read as the rival index; the cards found in Awake are named
        // 0, 1 and 2.
        HonourWarModel.inst.siftingRivalIndex = o.name.ToInt();
        OpenChallengeOpponentView(r);
    }

    /// <summary>
    /// Opens the shared challenge info widget under this screen and loads the chosen rival into it.
    /// </summary>
    private void OpenChallengeOpponentView(TeamFightUser r) {
        GetWidgets<HonourWarChallengeInfo>("Common/ChooseTeam/CommonChallengeInfo", (HonourWarChallengeInfo view) => {
            view.Load(r);
        }, mTran, false);
    }

    /// <summary>
    /// Handler for HonourWarBoxCounyRefresh: redraws the box count and its red point.
    /// </summary>
    private void OnBoxCountRefresh(params object[] args) {
        mBtnSurprise.UI_Label.setText(HonourWarModel.inst.LotteryData.BoxCount.ToString());
        bool b = HonourWarModel.inst.IsShowBoxRedPoint();
        this.mSurpriseRedPoint.SetActive(b);
    }

    private void OnClickSurprise(GameObject o) {
        Log.l("惊喜宝箱");
        GetWidgets<HonourWarBoxView>("Common/CommonSmallLottery", null, transform.parent);
    }

    /// <summary>
    /// Ignored while models from an earlier refresh are still loading. With refreshes left, it asks
    /// the server for new rivals. Otherwise it offers to buy one, or points to recharge once the
    /// VIP level's buy limit is reached.
    /// </summary>
    private void OnClickRefresh(GameObject o) {
        if (loadingCount > 0) return;
        if (HonourWarModel.inst.remainRefreshCount > 0) {
            // 刷新对手(对手索引变化)
            Log.l("刷新");
            var net = GameNetBase.getNet<HonourWarNet>();
            net.OnUpdateTarget(ob => {
                // The counter is lowered before the null check, so the model stays correct even if
                // the widget closed while waiting.
                HonourWarModel.inst.remainRefreshCount--;
                if (this == null) return;
                HonourWarConfig honourWarConfig = GameConfig.get<HonourWarConfig>("1");
                mBtnRefresh.UI_Label.setText(Lang.get("Arena_Refresh", HonourWarModel.inst.remainRefreshCount + "/" + honourWarConfig.freeRefreshTimes));
                // Three models are about to load, and each lowers loadingCount in its callback.
                // With fewer than three rivals, LoadInfo loads none, so zero keeps the button
                // usable.
                loadingCount = HonourWarModel.inst.siftingRivalList.Count >= 3 ? 3 : 0;
                AsyncCombiner ac = new AsyncCombiner();
                LoadInfo(ac.CreateAsyncHandle(), true);
                ac.RefreshAsyncHandles();
            });
        } else {
            var vipCfg = GameConfig.get<VipConfig>(UserInfoModel.inst.vip.ToString());
            if (vipCfg == null) return;
            var hadBuy = HonourWarModel.inst.alreadyBuyRefreshCount;
            int cost = HonourWarModel.inst.GetBuyRefreshTimeCost();
            // When hadBuy is at or above the VIP limit, e.g. 5 of 5, the VIP prompt appears;
            // button type 1 opens recharge.
            if (hadBuy >= vipCfg.HonourWarBuyRefreshTimes) {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() {
                    btns = Lang.get("cancelOrVip"),
                    content = Lang.get("ArenaChangeOppoentHint"),
                    callback = (type, args) => {
                        if (type == 1)
                            GlobalEvent.dispatch(eEventName.ReChargeShow, 1);
                    }
                });
            }
            else
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() {
                    btns = Lang.get("cancelOrSure"),
                    content = Lang.get("ArenacomfirmBuyChangeOppoent"),
                    tip = Lang.get("HonourWar_leftBuyRefreshTime", (vipCfg.HonourWarBuyRefreshTimes - hadBuy).ToString()),
                    conditionIconType = Def.GoodsResType.rmb,
                    conditionNum = "x" + cost,
                    conditionLabel = Lang.get("cost"),
                    callback = (type, args1) => {
                        // Type 1 is the confirm button. RMB is checked locally before any request,
                        // and a shortfall opens a recharge prompt instead.
                        if (type == 1) {
                            if (UserInfoModel.inst.RMB < cost) {
                                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() {
                                    btns = Lang.get("cancelOrRecharge"),
                                    content = Lang.get("storeNotEnoughRMB2"),
                                    callback = (t, args) => {
                                        if (t == 1) GlobalEvent.dispatch(eEventName.ReChargeShow, 0);
                                    }
                                });
                            } else {
                                var net = GameNetBase.getNet<HonourWarNet>();
                                // Here 1 goes with the refresh counters; OnClickBuyAttCount passes
                                // 0 for challenges.
                                net.OnBuyTimes(1, ob => {
                                    // After the server accepts, the cost is deducted locally and
                                    // both the bought and the remaining refresh counts rise by
                                    // one. For example, 0 remaining becomes 1, so the next click
                                    // sends a refresh.
                                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, cost);
                                    HonourWarModel.inst.alreadyBuyRefreshCount++;
                                    HonourWarModel.inst.remainRefreshCount++;
                                    HonourWarConfig honourWarConfig = GameConfig.get<HonourWarConfig>("1");
                                    if (this != null)
                                        mBtnRefresh.UI_Label.setText(Lang.get("Arena_Refresh", HonourWarModel.inst.remainRefreshCount + "/" + honourWarConfig.freeRefreshTimes));
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_66"));
                                });
                            }
                        }
                    }
                });
        }
    }

    /// <summary>
    /// Same flow as buying a refresh, but with the challenge counters, the challenge limit and
    /// OnBuyTimes(0). OnRoleClick also calls it when no challenges are left, passing null.
    /// </summary>
    private void OnClickBuyAttCount(GameObject o) {
        Log.l("购买挑战次数");
        var vipCfg = GameConfig.get<VipConfig>(UserInfoModel.inst.vip.ToString());
        if (vipCfg == null) return;
        var hadBuy = HonourWarModel.inst.alreadyBuyChallengeCount;
        int cost = HonourWarModel.inst.GetBuyChanllengeTimeCost();

        if (hadBuy >= vipCfg.HonourWarBuyChanllengeTimes) {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() {
                btns = Lang.get("cancelOrVip"),
                content = Lang.get("ArenaChallengeTimesHint"),
                callback = (type, args) => {
                    if (type == 1)
                        GlobalEvent.dispatch(eEventName.ReChargeShow, 1);
                }
            });
        }
        else
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() {
                btns = Lang.get("cancelOrSure"),
                content = Lang.get("ArenacomfirmByChallengeTimes"),
                tip = Lang.get("HonourWar_leftBuyChanllengeTime", (vipCfg.HonourWarBuyChanllengeTimes - hadBuy).ToString()),
                conditionIconType = Def.GoodsResType.rmb,
                conditionNum = "x" + cost,
                conditionLabel = Lang.get("cost"),
                callback = (type, args1) => {
                    if (type == 1) {
                        if (UserInfoModel.inst.RMB < cost) {
                            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() {
                                btns = Lang.get("cancelOrRecharge"),
                                content = Lang.get("storeNotEnoughRMB2"),
                                callback = (t, args) => {
                                    if (t == 1) GlobalEvent.dispatch(eEventName.ReChargeShow, 0);
                                }
                            });
                        } else {
                            var net = GameNetBase.getNet<HonourWarNet>();
                            net.OnBuyTimes(0, ob => {
                                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, cost);
                                HonourWarModel.inst.alreadyBuyChallengeCount++;
                                HonourWarModel.inst.remainChallengeCount++;
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_66"));
                                // The tip and the model counters update even if the widget has
                                // closed; only the label write is skipped.
                                if (this == null) return;
                                mBtnBuyAttCount.UI_Label.setText(Lang.get("HonourWar_challengeCount", HonourWarModel.inst.remainChallengeCount.ToString()));
                            });
                        }
                    }
                }
            });
    }


    /// <summary>
    /// Returns the temporary render texture taken in Awake. It is skipped when the camera is
    /// already gone.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        if (gCamera != null)
            RenderTexture.ReleaseTemporary(gCamera.targetTexture);
    }

    /// <summary>
    /// The title shows the gap length in whole minutes; e.g. an endTime 1830 seconds after
    /// beginTime gives 30. One label is cloned from the hidden template for each rule config entry,
    /// and then the table is laid out again.
    /// </summary>
    private void SetSpaceShow() {
        mSpaceTittle.setText(Lang.get("HonourWar_spaceTips", ((mModel.endTime - mModel.beginTime) / 60).ToString()));
        var dic = Config.getConfig<HWSpaceRuleConfig>();
        if (dic == null) return;
        GameObject parent = mSpaceTable.gameObject;
        foreach (HWSpaceRuleConfig taskConfig in dic.Values) {
            GameObject go = NGUITools.AddChild(parent, mSpaceItem);
            go.SetActive(true);
            go.GetComponent<FUILabel>().setText(taskConfig.desc);
        }
        mSpaceTable.Reposition();
    }

    /// <summary>
    /// Handler for HonourWarPointRefresh, which the record view also dispatches when it closes.
    /// </summary>
    private void OnPointRefresh(params object[] args) {
        mIntegral.setText(Lang.get("HonourWar_myIntegral") + HonourWarModel.inst.myIntegral);
    }
}
