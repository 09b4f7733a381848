/*
 * Builds and refreshes a panel for a collect-type activity. Each row shows condition text, a
 * progress string, a claim or go button and a grid of reward items. Load stores the ActivityData
 * and switches to expert mode when the description starts with '#'. OnShow fills the header,
 * orders the tasks with OrderList and builds rows through InitCollectTable, which passes each
 * reward grid to InitItemTable and InitstanceObj. Nested AsyncCombiner handles let
 * ActivityView.Finish run once the reward loads report back. Claims, server pushes and the
 * rest-time callback all end in RefreshItem, which clears the table, re-sorts and rebuilds it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 收集类型活动 界面
/// </summary>
public class CollectView : BaseViewWidgets
{
    /// <summary>
    /// 是否是收集达人活动
    /// </summary>
    public bool isExpertCollector = false;


    /// <summary>
    /// Texture path that InitTitle loads into the title. IsExpertCollector replaces it and reloads,
    /// so a value set before Init only affects the first load.
    /// </summary>
    public string activityTitle = "Activity/title/collect";
    /// <summary>
    /// Row template found under "item". Init hides it, and every new table row is a clone made with
    /// NGUITools.AddChild and then activated.
    /// </summary>
    private GameObject Item;
    /// <summary>
    /// Prefab from the root view's TransfDic. GetWidgets uses it both for the header item and for
    /// every reward item in the row grids.
    /// </summary>
    private Transform mAwardItem;
    private GameObject to;
    private FUILabel time;
    private FUILabel desc;
    private FUITexture bg;
    private FUITexture heroIcon;
    private FUITexture title;
    private FUITexture titleBg;
    /// <summary>
    /// Header block that ShowItem shows or hides depending on whether baseData.items has any entry.
    /// </summary>
    private GameObject showItems;
    /// <summary>
    /// Parent transform under which ShowItem creates the header CommonItem on a non-refresh call.
    /// </summary>
    private Transform showItem;
    private FUILabel showItemName;
    /// <summary>
    /// Hidden icon template that IntersetPic clones once per condition to put icons inside
    /// condition labels.
    /// </summary>
    private FUITexture itemSprite;

    private UIScrollView scroll;
    private UITable mTable;

    /// <summary>
    /// Activity being shown, set by Load and replaced by the model's refreshed copy after a
    /// successful claim. OnShow, ShowItem and the refresh handler read it without a null check, so
    /// Load must run before the view is shown or refreshed.
    /// </summary>
    private ActivityData activity;
    private GmRoleMessage mGmRoleMessage;
    /// <summary>
    /// Rest-time component added in Init. Load calls it directly, so Init has to run before the
    /// first Load.
    /// </summary>
    private ActivityRestTime mRestTime;

    #region init

    /// <summary>
    /// Caches child lookups by fixed paths and starts the background, title and title-glow loads.
    /// It also adds the hero-message and rest-time components that OnShow and Load depend on. A
    /// missing path makes the Find call return null, and the following member access throws.
    /// </summary>
    public override void Init() {
        base.Init();
        showItems     = transform.Find("items").gameObject;
        showItem      = ViewInfo.TransfDic["CommonItem"];
        showItemName  = this.find<FUILabel>(transform, "items/name");
        this.mAwardItem = RootView.ViewInfo.TransfDic["Item"];

        time      = Utils.FindObj<FUILabel>(transform, "time");
        Item      = Utils.FindObj<Transform>(transform, "item").gameObject;
        // The template itself stays hidden so it never shows as an extra row. Clones made from it
        // are activated one by one in InitCollectTable.
        Item.gameObject.SetActive(false);
        title    = Utils.FindObj<FUITexture>(transform, "Title");
        titleBg  = Utils.FindObj<FUITexture>(transform, "Title/bg");
        heroIcon = Utils.FindObj<FUITexture>(transform, "Container/heroIcon");
        bg       = Utils.FindObj<FUITexture>(transform, "bg");

        desc   = Utils.FindObj<FUILabel>(transform, "desc/Label");
        scroll = Utils.FindObj<UIScrollView>(transform, "Scroll");
        mTable = Utils.FindObj<UITable>(transform, "Scroll/Table");

        bg.load("BgTexture/tex_0", null);
        itemSprite = Utils.FindObj<FUITexture>(transform, "itemSprite");

        // Needs title to be assigned first, which is why it runs after the FindObj calls above.
        InitTitle();
        titleBg.load("Activity/guang", () => {
                // Texture loads call back later. Unity's overloaded equality reports a destroyed
                // component as null, so this return stops the callback from touching widgets of a
                // closed view.
                if (this == null) {
                    return;
                }

                titleBg.MakePixelPerfect();
            }
        );

        var mGmRole = transform.Find("heroMessage").gameObject;
        // AddComponent attaches a new GmRoleMessage each time Init runs. InitNeed prepares it
        // before OnShow calls GmRoleMessageShow.
        mGmRoleMessage = mGmRole.AddComponent<GmRoleMessage>();
        mGmRoleMessage.InitNeed();

        var mActivityRestTime = transform.Find("restTime").gameObject;
        mRestTime = mActivityRestTime.AddComponent<ActivityRestTime>();
    }

    /// <summary>
    /// Loads whatever path activityTitle holds at call time. Init calls it with the default, and
    /// IsExpertCollector calls it again after switching to the expert title.
    /// </summary>
    void InitTitle() {
        title.load(activityTitle, () => {
                if (this == null) {
                    return;
                }

                title.MakePixelPerfect();
            }
        );
    }

    protected override void Start() {
        base.Start();
        // Subscribes to server pushes of collect data. OnDestroy removes the same handler so a
        // push cannot reach a destroyed view.
        GlobalEvent.add(eEventName.CollectRefresh, RefreshFromSeverHandler, false);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.CollectRefresh, RefreshFromSeverHandler);
    }

    /// <summary>
    /// 服务器推送刷新
    /// </summary>
    void RefreshFromSeverHandler(params object[] args) {
        // A push with no arguments is ignored. Otherwise the first argument must be an
        // ActivityData, or the cast throws.
        if (args.Length == 0) return;
        var act = (ActivityData)args[0];
        // Pushes for other activities are skipped. Only the activity currently shown is reloaded.
        if (act.id.Equals(activity.id)) {
            Load(act);
            // Load only stores data and updates the rest timer. RefreshItem is what rebuilds the
            // header count and the rows.
            RefreshItem();
        }
    }

    /// <summary>
    /// Stores the activity, applies expert mode if the description asks for it, and registers a
    /// rest-time check. The check's callback re-reads the activity from
    /// ActivityModel.inst.activityHash by id, re-enters Load with that fresh entry and rebuilds the
    /// rows. An id missing from the hash makes the dictionary lookup throw.
    /// </summary>
    public void Load(ActivityData act) {
        activity = act;
        IsExpertCollector();
        mRestTime.CheckHaveRest(act, () => {
                if (this == null) {
                    return;
                }

                Load(ActivityModel.inst.activityHash[activity.id]);
                RefreshItem();
            }
        );
    }

    /// <summary>
    /// In expert mode the description was already set, without its '#', by IsExpertCollector, so it
    /// is only written here for normal activities. ShowItem(false) creates the header item, and the
    /// rows are built only when activity.obj holds the task list.
    /// </summary>
    protected override void OnShow() {
        base.OnShow();
        if (!isExpertCollector) desc.text = activity.desc;
        heroIcon.load(activity.GetRoleIcon(), () => {
                if (this == null || activity == null) {
                    return;
                }

                // The callback also checks activity for null because the view's data may have been
                // cleared by the time the icon finishes loading.
                activity.MakeHroIconPerfect(heroIcon);
            }
        );
        mGmRoleMessage.GmRoleMessageShow(activity);
        time.setText(ActivityModel.inst.getActivityEndTimeStr(activity));
        ShowItem(false);
        if (activity.obj != null) {
            // activity.obj is cast to BetterList<CollectActivityData>. Any other type throws here,
            // and a null obj leaves the table as it was.
            var collects = (BetterList<CollectActivityData>)activity.obj;
            collects = OrderList(collects);
            InitCollectTable(collects);
        }
    }

    /// <summary>
    /// 描述以#开头的为收集达人活动
    /// </summary>
    void IsExpertCollector() {
        // Example: desc "#Collect heroes" sets the flag, writes "Collect heroes" to the label and
        // reloads the title from the expert path. The method only ever sets the flag and the
        // title, and never reverts them.
        if (activity == null) return;
        var activityDesc = activity.desc;
        if (!string.IsNullOrEmpty(activityDesc) && activityDesc[0] == '#') {
            activityTitle = "Activity/title/expertCollector_title";
            isExpertCollector = true;
            desc.text = activityDesc.Substring(1);
            InitTitle();
        }
    }

    /// <summary>
    /// 初始化item展示框
    /// </summary>
    /// <param name="isRefresh"></param>
    void ShowItem(bool isRefresh = false) {
        // Only the first id in baseData.items is shown. When there is none, the whole header block
        // is hidden.
        if (activity.baseData.items != null && activity.baseData.items.Length != 0) {
            showItems.SetActive(true);
            var     id       = activity.baseData.items[0];
            var iconData = GameConfig.get<ItemConfig>(id);
            var   data     = BagModel.inst.GetItemBySid(id);
            // On a refresh the header CommonItem already exists, so only the count text is
            // updated. Creating it again would add a duplicate under showItem.
            if (!isRefresh) {
                var item = GetWidgets<CommonItem>(mAwardItem, showItem);
                item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo {
                    I_ItemCfg = iconData,
                    C_IsClick = true,
                    C_Size = .5f,
                    C_ShowTips = true
                });
            }

            // Shows the item name and bag count joined by a full-width colon. For example, a count
            // of 12 gives "name：12", and an item missing from the bag gives "name：0".
            if (data != null)
                showItemName.setText(iconData.name + "：" + data.count);
            else
                showItemName.setText(iconData.name + "：0");
        } else {
            showItems.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化列表
    /// </summary>
    /// <param name="collects"></param>
    void InitCollectTable(BetterList<CollectActivityData> collects) {
        // Creates or reuses one row per task and gives each row its own async handle.
        // ActivityView.Finish is attached as the completion call of this combiner. Existing
        // children are matched by index: with 3 children and 5 tasks, rows 0–2 are rewritten and
        // rows 3–4 are cloned from the template. Children beyond collects.size are left untouched
        // by this method.
        var childCount = mTable.GetChildList().Count;

        var combiner = new AsyncCombiner();
        combiner.AddCompletionCall(
            () => {
                BaseView.getView<ActivityView>().Finish();
            }
        );

        //重用
        if (childCount > 0) {
            for (var i = 0; i < collects.size; i++) {
                var collect = collects[i];
                if (i < childCount) {
                    var child = mTable.GetChildList()[i];
                    // Each row is renamed to its task id, so the names follow the order produced
                    // by OrderList.
                    child.name = collects[i].id.ToString();
                    var count = child.Find("count").GetComponent<FUILabel>();
                    // A reused count label still holds icon children from an earlier IntersetPic
                    // pass. Clearing them first keeps icons from piling up on each refresh.
                    Utils.clearChild(count.transform);
                    // GetConStr must run before IntersetPic. In expert mode it fills in default
                    // goodsType entries that IntersetPic reads to choose each icon.
                    count.setText(GetConStr(collect.condition, isExpertCollector));
                    if (this.isExpertCollector) {
                        IntersetPic(count, collect.condition);
                    }

                    LoadGetBtn(child, collect);
                    // The row's reward grid receives a handle from this combiner, and the handle
                    // is finished once all of that grid's items have loaded.
                    InitItemTable(collect, child.GetComponentInChildren<UIGrid>(), combiner.CreateAsyncHandle());
                } else {
                    var obj = NGUITools.AddChild(mTable.gameObject, Item);
                    obj.name = collects[i].id.ToString();
                    obj.SetActive(true);
                    var count = obj.transform.Find("count").GetComponent<FUILabel>();
                    count.setText(GetConStr(collect.condition, isExpertCollector));
                    if (this.isExpertCollector) {
                        IntersetPic(count, collect.condition);
                    }

                    LoadGetBtn(obj.transform, collect);
                    InitItemTable(collect, obj.GetComponentInChildren<UIGrid>(), combiner.CreateAsyncHandle());
                }
            }
        } else {
            for (var i = 0; i < collects.size; i++) {
                var collect = collects[i];
                var obj = NGUITools.AddChild(mTable.gameObject, Item);
                obj.name = collects[i].id.ToString();
                obj.SetActive(true);
                var count = obj.transform.Find("count").GetComponent<FUILabel>();
                count.setText(GetConStr(collect.condition, isExpertCollector));
                if (this.isExpertCollector) {
                    IntersetPic(count, collect.condition);
                }

                LoadGetBtn(obj.transform, collect);
                InitItemTable(collect, obj.GetComponentInChildren<UIGrid>(), combiner.CreateAsyncHandle());
            }

            // Only the fresh-build branch asks the table to lay out again here. Reward-item
            // callbacks separately ask their own grids to reposition.
            mTable.repositionNow = true;
        }

        // Called after every row handle has been created, so the combiner knows its full set of
        // handles.
        combiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// 在条件文字中插入图标
    /// </summary>
    private void IntersetPic(FUILabel label, List<CollectConditionData> data) {
        // Adds one icon per condition inside the label and hands them, in condition order, to
        // GameUtils.SetLabelPic with a zero offset. A clone is added to the list even when no path
        // is found, which keeps the icons lined up with the conditions.
        Transform[] transforms = new Transform[]{};
        //预先添加
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < data.Count; i++) {
            var _data = data[i];
            FUITexture p    = NGUITools.AddChild(label.transform.gameObject, itemSprite.transform.gameObject).GetComponent<FUITexture>();
            var        path = string.Empty;
            // A condition with exactly two cons entries is treated as an item id plus amount, and
            // the icon comes from that item's config. An unknown id leaves the path empty.
            if (_data.cons.Count == 2) {
                var config = GameConfig.get<ItemConfig>(_data.cons[0]);
                if (config != null) {
                    path = config.icon;
                }
            }

            // A goods type, either configured or added by GetConStr, overrides the item icon from
            // the step above.
            if (_data.goodsType.Count != 0) {
                path = GameUtils.GetIconPathByGoodsResType(_data.goodsType[0]);
            }

            // With an empty path the clone is neither loaded nor activated here. It still keeps
            // its place in the list.
            if (string.Empty != path) {
                p.load(path, null);
                p.gameObject.SetActive(true);
            }

            list.Add(p.transform);
        }

        transforms = list.ToArray();

        GameUtils.SetLabelPic(label, transforms, Vector3.zero);
    }

    /// <summary>
    ///  初始化领取按钮
    /// </summary>
    /// <param name="itemTrans"></param>
    /// <param name="collect"></param>
    void LoadGetBtn(Transform itemTrans, CollectActivityData collect) {
        // Shows exactly one of two nodes. "get/getted" appears when the reward is claimed, and
        // "get/get" holds the button otherwise. The button then works in one of three ways: claim
        // when the conditions are met, jump to the place named by collect.jump, or a disabled look
        // that only shows a tip.
        var getBtnObj = itemTrans.Find("get/getted").gameObject;
        var btnObj = itemTrans.Find("get/get").gameObject;
        // Both nodes are hidden first because reused rows may still show the state of a different
        // task.
        getBtnObj.SetActive(false);
        btnObj.SetActive(false);

        //完成度
        var pro  = itemTrans.Find("get/get/jindu").GetComponent<FUILabel>();
        var btn  = btnObj.GetComponent<FUIButton>();
        var text = itemTrans.Find("get/get/Label").GetComponent<FUILabel>();
        getBtnObj.SetActive(collect.isGet);
        btnObj.SetActive(!collect.isGet);
        if (!collect.isGet) {
            // Met and unmet progress use different NGUI color tags around the same GetConJinduStr
            // text.
            if (ActivityModel.inst.CheckConditions(collect.condition)) {
                text.setText(Lang.get("collectGetbtn"));
                pro.setText("[5F330D]" + GetConJinduStr(collect.condition) + "[-]");
                // This flag is captured once per LoadGetBtn call, so a claim request is sent at
                // most once per row build, however often the button is tapped. After a server
                // error it stays set until the row is rebuilt.
                var temp = false;
                btn.OnClickCallback = delegate {
                    if (!temp) {
                        temp = true;
                        Get(collect);
                    }
                };
            } else {
                pro.setText("[B63739]" + GetConJinduStr(collect.condition) + "[-]");
                // A jump value that is empty or the literal "none" means there is nowhere to send
                // the player. The button then looks disabled but still answers taps with a tip.
                if (string.IsNullOrEmpty(collect.jump) || collect.jump.Equals("none")) {
                    btn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                    btn.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;

                    btn.OnClickCallback = delegate {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_no_condition"));
                    };
                } else {
                    text.setText(Lang.get("activityGobtn"));
                    btn.OnClickCallback = delegate { ActivityModel.inst.JumpFun(collect.jump); };
                }
            }
        }
    }

    #endregion

    #region request and response

    /// <summary>
    /// 领取
    /// </summary>
    /// <param name="collect"></param>
    void Get(CollectActivityData collect) {
        // Sends the activity id and task id. The reply is handled only if the view still exists
        // and the command is "r_ok". A reply other than "r_ok" shows a server-error tip, and an
        // "r_ok" whose "msg" is not an ErlArray does nothing.
        GameNetBase.getNet<CollectNet>().Get(activity.id, collect.id, msg => {
                if (this == null) {
                    return;
                }

                if (msg.Cmd.Equals("r_ok")) {
                    if (msg.getValue("msg") is ErlArray) {
                        var l   = (ErlArray)msg.getValue("msg");
                        var arr = new List<AwardData>();
                        for (int i = 0; i < l.Value.Length; i++) {
                            // Each element of the reply array must itself be an ErlArray, or the
                            // cast throws. Each element becomes one AwardData for the popup.
                            ErlArray err = (ErlArray)l.Value[i];
                            arr.Add(new AwardData(err));
                        }

                        // Replaces the field with the model's updated activity, so the following
                        // RefreshItem reads the new isGet state and task list.
                        activity = ActivityModel.inst.RefreshData(activity.id, collect.id.ToString());
                        var GetAwardView = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"],
                            transform);
                        // The award popup is created under this view from the parent view's
                        // GetAwardView template. RefreshItem is passed to ShowAwards as its
                        // callback.
                        GetAwardView.ShowAwards(arr, RefreshItem);
                    }
                } else {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ServerError"));
                }
            }
        );
    }

    #endregion

    void InitItemTable(CollectActivityData collect, UIGrid table, AsyncCombiner.AsyncHandle handle) {
        // Fills one reward grid through a nested combiner whose completion finishes the row's
        // handle from InitCollectTable. Existing grid children are reused by index, and children
        // left over are hidden. For example, 4 children and 2 awards reuse 0–1 and hide 2–3, while
        // 1 child and 3 awards reuse 0 and create 1–2.
        var combiner = new AsyncCombiner();
        combiner.AddCompletionCall(handle.Finish);

        var childCount = table.transform.childCount;
        if (childCount > 0) {
            for (var i = 0; i < collect.awards.Count; i++) {
                var award = collect.awards[i];
                if (i < table.transform.childCount) {
                    var obj = table.transform.GetChild(i).gameObject;
                    // A reused reward item may have been hidden by a shorter award list before, so
                    // it is reactivated here.
                    obj.SetActive(true);
                    this.InitstanceObj(award, table, combiner.CreateAsyncHandle(), obj);
                } else {
                    this.InitstanceObj(award, table, combiner.CreateAsyncHandle(), null);
                }
            }

            if (childCount > collect.awards.Count) {
                for (var i = collect.awards.Count; i < childCount; ++i) {
                    table.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        } else {
            for (var i = 0; i < collect.awards.Count; i++) {
                this.InitstanceObj(collect.awards[i], table, combiner.CreateAsyncHandle());
            }
        }

        // Requests a layout now. Each item's load callback requests it again once that item has
        // finished loading.
        table.repositionNow = true;
        combiner.RefreshAsyncHandles();
    }

    //刷新item
    void RefreshItem() {
        // Passing true updates only the header count. The header CommonItem created by OnShow is
        // kept.
        this.ShowItem(true);
        // Removes all current rows with Utils.clearChild and resets the scroll position before the
        // list is re-sorted and rebuilt. This order brings tasks that just became claimable, or
        // were just claimed, to their new places.
        Utils.clearChild(mTable.transform);
        scroll.ResetPosition();
        var list = (BetterList<CollectActivityData>)activity.obj;

        list = OrderList(list);

        InitCollectTable(list);
    }

    //创建或复用奖励item
    void InitstanceObj(AwardData award, UIGrid table, AsyncCombiner.AsyncHandle handle, GameObject mObj = null) {
        // With no object given, a new CommonItem is created under the grid from the award prefab.
        // Otherwise the CommonItem on the reused object is filled again.
        CommonItem item;
        if (mObj == null)
            item = GetWidgets<CommonItem>(mAwardItem, table.transform);
        else
            item = mObj.GetComponent<CommonItem>();

        ItemUtils.LoadAwardItem(item, award, new GeneralCommonInfo {
                C_IsClick = true,
                C_Size = .9f,
                C_ShowTips = true
            }, (go, info) => {
                // Each finished item load marks the grid for layout and finishes its handle, which
                // counts toward the grid's combiner.
                table.repositionNow = true;
                handle.Finish();
            }
        );
    }

    //排序,把可以领取的放在前面
    BetterList<CollectActivityData> OrderList(BetterList<CollectActivityData> list) {
        // Orders tasks in three groups: unclaimed tasks whose conditions are met, then unclaimed
        // tasks whose conditions are not met, then claimed ones. OrderBy is stable and false sorts
        // before true, so claimed tasks move last. The partition then pulls the claimable ones to
        // the front, and each group keeps its order. Example: [A claimed, B unmet, C met] becomes
        // [B, C, A], which splits into [C] and [B, A] and gives [C, B, A]. A new BetterList is
        // built and returned.
        List<CollectActivityData> temp = list.ToArray().OrderBy(o => o.isGet).ToList<CollectActivityData>();
        BetterList<CollectActivityData> newList = new BetterList<CollectActivityData>();
        BetterList<CollectActivityData> list1 = new BetterList<CollectActivityData>();
        for (int i = 0; i < temp.Count; i++) {
            if (!temp[i].isGet && ActivityModel.inst.CheckConditions(temp[i].condition)) {
                newList.Add(temp[i]);
            } else {
                list1.Add(temp[i]);
            }
        }

        for (int i = 0; i < list1.size; i++) {
            newList.Add(list1[i]);
        }

        return newList;
    }

    //处理字符串格式
    string GetConStr(List<CollectConditionData> condition, bool isExpertCellectorAct = false) {
        // Builds the condition text: one localized phrase per condition, joined by commas and
        // wrapped in one NGUI color tag. For example, role_level with cons ["30"] followed by
        // vip_level with cons ["5"] gives the collect_conditionTips1 text for "30", a comma, then
        // the collect_conditionTips2 text for "5". A type with no case adds nothing, but the comma
        // before it is still written.
        string conStr = string.Empty;
        if (isExpertCellectorAct) {
            for (int i = 0; i < condition.Count; i++) {
                if (i > 0) conStr += ",";
                CollectConditionData data           = condition[i];
                // Only the part before the first comma selects the case in expert mode, so
                // "consume_ok,x" is handled as consume_ok.
                string[]             types          = data.type.Split(','); //以此兼容无数个配置
                switch (types[0])
                {
                    case "role_level":
                        conStr += Lang.get("collect_conditionTips1", data.cons[0]);
                        break;
                    case "vip_level":
                        conStr += Lang.get("collect_conditionTips2", data.cons[0]);
                        break;
                    case "fb_pass":
                        // GetChapterByLevelId and GetLevelDataByLevelId must both find the level
                        // id, or the member access throws. The chapter style picks between two
                        // localized level labels.
                        bool isJY = LevelModel.inst.GetChapterByLevelId(data.cons[0]).Style == LevelStyle.JY;
                        conStr = conStr + Lang.get("collect_passLevel") +
                                 Lang.get(isJY ? "collect_JY_Level" : "collect_PT_Level") +
                                 LevelModel.inst.GetLevelDataByLevelId(data.cons[0]).Name + " ";
                        break;
                    case "cloth_size":
                        conStr += Lang.get("collect_conditionTips3", data.cons[0]);
                        break;
                    case "universe_realm_quality":
                        conStr += Lang.get("collect_conditionTips4", data.cons[0],
                            GameUtils.getStageStr(Utils.StrToInt(data.cons[1])));
                        break;
                    case "hero_star":
                        conStr += Lang.get("collect_conditionTips5", data.cons[0], data.cons[1]);
                        break;
                    case "hero_quality":
                        conStr += Lang.get("collect_conditionTips6", data.cons[0],
                            GameUtils.getStageStr(Utils.StrToInt(data.cons[1])));
                        break;
                    case "alchemys":
                        conStr += Lang.get("collect_conditionTips7", data.cons[0]);
                        break;
                    case "arena_win":
                        conStr += Lang.get("collect_conditionTips9", data.cons[0]);
                        break;
                    case "arena_ranking_max":
                        conStr += Lang.get("collect_conditionTips10", data.cons[0]);
                        break;
                    case "total_consume_pve":
                        conStr += Lang.get("collect_conditionTips11", data.cons[0]);
                        break;
                    case "guard_section":
                        conStr += Lang.get("collect_conditionTips12", data.cons[0]);
                        break;
                    case "draw_special":
                        conStr += Lang.get("collect_conditionTips13", data.cons[0]);
                        break;
                    case "draw_rmb":
                        conStr += Lang.get("collect_conditionTips14", data.cons[0]);
                        break;
                    case "draw_money":
                        conStr += Lang.get("collect_conditionTips15", data.cons[0]);
                        break;
                    case "arena_integral":
                        conStr += Lang.get("collect_conditionTips16", data.cons[0]);
                        break;
                    case "consume_arena_times":
                        conStr += Lang.get("collect_conditionTips17", data.cons[0]);
                        break;
                    case "boss_times":
                        conStr += Lang.get("collect_conditionTips18", data.cons[0]);
                        break;
                    case "consume_prop":
                        // In expert mode the item name and amount are separated by three spaces.
                        // The normal branch joins them directly.
                        conStr += Lang.get("collect_conditionTips46", GameConfig.get<ItemConfig>(data.cons[0]).name + "   " + data.cons[1]);
                        break;
                    case "collect_prop":
                        conStr += Lang.get("collect_conditionTips19", GameConfig.get<ItemConfig>(data.cons[0]).name + "   " + data.cons[1]);
                        break;
                    case "collect_hero":
                        conStr += Lang.get("collect_conditionTips20", data.cons[0]);
                        break;
                    case "hero_storage":
                        // Lists every required role name, separated by commas, after the lead
                        // text. Each id must exist in RoleConfig.
                        conStr += Lang.get("collect_conditionTips21");
                        for (int j = 0; j < data.cons.Count; j++) {
                            conStr += GameConfig.get<RoleConfig>(data.cons[j]).name;
                            if (j != data.cons.Count - 1) {
                                conStr += ",";
                            }
                        }

                        break;
                    case "army_boss_fight":
                        conStr += Lang.get("collect_conditionTips40", data.cons[0]);
                        break;
                    case "cloth_challenge_fight":
                        conStr += Lang.get("collect_conditionTips45", data.cons[0]);
                        break;
                    case "astrogeddon_fight":
                        conStr += Lang.get("collect_conditionTips34", data.cons[0]);
                        break;
                    case "cloth_parts_quality":
                        conStr += Lang.get("collect_conditionTips22", data.cons[0],
                            GameUtils.getStageStr(Utils.StrToInt(data.cons[1])));
                        break;
                    case "cloth_star":
                        conStr += Lang.get("collect_conditionTips23", data.cons[0], data.cons[1]);
                        break;
                    case "arena_some_fight":
                        conStr += Lang.get("collect_conditionTips24", data.cons[0]);
                        break;
                    case "arena_some_win":
                        conStr += Lang.get("collect_conditionTips25", data.cons[0]);
                        break;
                    case "sacrifice_statue":
                        conStr += Lang.get("collect_conditionTips26", data.cons[0]);
                        break;
                    case "impression":
                        conStr += Lang.get("collect_conditionTips27", data.cons[0]);
                        break;
                    case "impression_level":
                        conStr += Lang.get("collect_conditionTips28", data.cons[0],
                            GameUtils.getStageStr(Utils.StrToInt(data.cons[1])));
                        break;
                    case "impression_close":
                        conStr += Lang.get("collect_conditionTips29", data.cons[0],
                            GameUtils.getStageStr(Utils.StrToInt(data.cons[1])));
                        break;
                    case "rank_power":
                        conStr += Lang.get("collect_conditionTips30", data.cons[0]);
                        break;
                    case "total_fb_pass":
                        conStr += Lang.get("collect_conditionTips31", data.cons[0]);
                        break;
                    case "total_fb_pass1":
                        conStr += Lang.get("collect_conditionTips32", data.cons[0]);
                        break;
                    case "total_fb_pass2":
                        conStr += Lang.get("collect_conditionTips33", data.cons[0]);
                        break;
                    // The currency cases below add a default goods type only when none is
                    // configured. Because of that check, repeated rebuilds do not add duplicates,
                    // and a configured type is never replaced. IntersetPic reads these entries to
                    // pick the icon.
                    case "consume_ok":
                        conStr += Lang.get("expertCollector_tips1", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.rmb);
                        break;
                    case "consume_money":
                        conStr += Lang.get("expertCollector_tips2", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.money);
                        break;
                    case "consume_arena_money":
                        conStr += Lang.get("expertCollector_tips3", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.coinArena);
                        break;
                    case "consume_single_cross_money":
                        conStr += Lang.get("expertCollector_tips4", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.HonourWarCoin);
                        break;
                    case "consume_single_cross_pvp_money":
                        conStr += Lang.get("expertCollector_tips5", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.GalaxyRTPVP);
                        break;
                    case "consume_single_cross_choice_fight_money":
                        conStr += Lang.get("expertCollector_tips6", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.ThreeWorld);
                        break;
                    case "consume_guard_money":
                        conStr += Lang.get("expertCollector_tips7", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.coinAthena);
                        break;
                    case "nebula_consume":
                        conStr += Lang.get("expertCollector_tips8", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.starSoul);
                        break;
                    case "consume_army_money":
                        conStr += Lang.get("expertCollector_tips9", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.coinSociaty);
                        break;
                    case "consume_arena_some_money":
                        //聚义币
                        conStr += Lang.get("expertCollector_tips10", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.CoinArenaMore);
                        break;
                    case "consume_honor_medal":
                        //勋章
                        conStr += Lang.get("expertCollector_tips11", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.GalaxyCoin);
                        break;
                    case "collect_money":
                        conStr += Lang.get("expertCollector_collect_tips2", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.money);
                        break;
                    case "collect_arena_money":
                        conStr += Lang.get("expertCollector_collect_tips3", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.coinArena);
                        break;
                    case "collect_guard_money":
                        conStr += Lang.get("expertCollector_collect_tips7", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.coinAthena);
                        break;
                    case "collect_nebula":
                        conStr += Lang.get("expertCollector_collect_tips8", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.starSoul);
                        break;
                    case "collect_army_money":
                        conStr += Lang.get("expertCollector_collect_tips9", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.coinSociaty);
                        break;
                    case "collect_single_cross_money":
                        conStr += Lang.get("expertCollector_collect_tips4", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.HonourWarCoin);
                        break;
                    case "collect_single_cross_pvp_money":
                        conStr += Lang.get("expertCollector_collect_tips5", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.GalaxyRTPVP);
                        break;
                    case "collect_single_cross_choice_fight_money":
                        conStr += Lang.get("expertCollector_collect_tips6", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.ThreeWorld);
                        break;
                    case "collect_arena_some_money":
                        conStr += Lang.get("expertCollector_collect_tips10", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.CoinArenaMore);
                        break;
                    case "collect_honor_medal":
                        conStr += Lang.get("expertCollector_collect_tips11", "   " + data.cons[0]);
                        if (data.goodsType.Count == 0)
                            data.goodsType.Add(Def.GoodsResType.GalaxyCoin);
                        break;
                }
            }
        } else {
            for (int i = 0; i < condition.Count; i++) {
                if (i > 0) conStr += ",";
                CollectConditionData data = condition[i];
                // The normal branch matches the whole type string, so a type carrying a comma
                // suffix matches no case here. Currency consume and collect types have no case in
                // this branch either.
                switch (data.type)
                {
                    case "army_boss_fight":
                        conStr += Lang.get("collect_conditionTips40", data.cons[0]);
                        break;
                    case "cloth_challenge_fight":
                        conStr += Lang.get("collect_conditionTips45", data.cons[0]);
                        break;
                    case "astrogeddon_fight":
                        conStr += Lang.get("collect_conditionTips34", data.cons[0]);
                        break;
                    case "role_level":
                        conStr += Lang.get("collect_conditionTips1", data.cons[0]);
                        break;
                    case "vip_level":
                        conStr += Lang.get("collect_conditionTips2", data.cons[0]);
                        break;
                    case "fb_pass":
                        bool isJY = LevelModel.inst.GetChapterByLevelId(data.cons[0]).Style == LevelStyle.JY;
                        conStr = conStr + Lang.get("collect_passLevel") +
                                 Lang.get(isJY ? "collect_JY_Level" : "collect_PT_Level") +
                                 LevelModel.inst.GetLevelDataByLevelId(data.cons[0]).Name + " ";
                        break;
                    case "cloth_size":
                        conStr += Lang.get("collect_conditionTips3", data.cons[0]);
                        break;
                    case "universe_realm_quality":
                        conStr += Lang.get("collect_conditionTips4", data.cons[0],
                            GameUtils.getStageStr(Utils.StrToInt(data.cons[1])));
                        break;
                    case "hero_star":
                        conStr += Lang.get("collect_conditionTips5", data.cons[0], data.cons[1]);
                        break;
                    case "hero_quality":
                        conStr += Lang.get("collect_conditionTips6", data.cons[0],
                            GameUtils.getStageStr(Utils.StrToInt(data.cons[1])));
                        break;
                    case "alchemys":
                        conStr += Lang.get("collect_conditionTips7", data.cons[0]);
                        break;
                    case "nebula_consume":
                        // Unlike the expert branch, nebula_consume here uses a plain condition
                        // phrase and adds no goods type.
                        conStr += Lang.get("collect_conditionTips8", data.cons[0]);
                        break;
                    case "arena_win":
                        conStr += Lang.get("collect_conditionTips9", data.cons[0]);
                        break;
                    case "arena_ranking_max":
                        conStr += Lang.get("collect_conditionTips10", data.cons[0]);
                        break;
                    case "total_consume_pve":
                        conStr += Lang.get("collect_conditionTips11", data.cons[0]);
                        break;
                    case "guard_section":
                        conStr += Lang.get("collect_conditionTips12", data.cons[0]);
                        break;
                    case "draw_special":
                        conStr += Lang.get("collect_conditionTips13", data.cons[0]);
                        break;
                    case "draw_rmb":
                        conStr += Lang.get("collect_conditionTips14", data.cons[0]);
                        break;
                    case "draw_money":
                        conStr += Lang.get("collect_conditionTips15", data.cons[0]);
                        break;
                    case "arena_integral":
                        conStr += Lang.get("collect_conditionTips16", data.cons[0]);
                        break;
                    case "consume_arena_times":
                        conStr += Lang.get("collect_conditionTips17", data.cons[0]);
                        break;
                    case "boss_times":
                        conStr += Lang.get("collect_conditionTips18", data.cons[0]);
                        break;
                    case "consume_prop":
                        // Every cons index used in these cases must exist. A condition with fewer
                        // entries makes the index access throw.
                        conStr += Lang.get("collect_conditionTips46", GameConfig.get<ItemConfig>(data.cons[0]).name + data.cons[1]);
                        break;
                    case "collect_prop":
                        conStr += Lang.get("collect_conditionTips19", GameConfig.get<ItemConfig>(data.cons[0]).name + data.cons[1]);
                        break;
                    case "collect_hero":
                        conStr += Lang.get("collect_conditionTips20", data.cons[0]);
                        break;
                    case "hero_storage":
                        conStr += Lang.get("collect_conditionTips21");
                        for (int j = 0; j < data.cons.Count; j++) {
                            conStr += GameConfig.get<RoleConfig>(data.cons[j]).name;
                            if (j != data.cons.Count - 1) {
                                conStr += ",";
                            }
                        }

                        break;
                    case "cloth_parts_quality":
                        conStr += Lang.get("collect_conditionTips22", data.cons[0],
                            GameUtils.getStageStr(Utils.StrToInt(data.cons[1])));
                        break;
                    case "cloth_star":
                        conStr += Lang.get("collect_conditionTips23", data.cons[0], data.cons[1]);
                        break;
                    case "arena_some_fight":
                        conStr += Lang.get("collect_conditionTips24", data.cons[0]);
                        break;
                    case "arena_some_win":
                        conStr += Lang.get("collect_conditionTips25", data.cons[0]);
                        break;
                    case "sacrifice_statue":
                        conStr += Lang.get("collect_conditionTips26", data.cons[0]);
                        break;
                    case "impression":
                        conStr += Lang.get("collect_conditionTips27", data.cons[0]);
                        break;
                    case "impression_level":
                        conStr += Lang.get("collect_conditionTips28", data.cons[0],
                            GameUtils.getStageStr(Utils.StrToInt(data.cons[1])));
                        break;
                    case "impression_close":
                        conStr += Lang.get("collect_conditionTips29", data.cons[0],
                            GameUtils.getStageStr(Utils.StrToInt(data.cons[1])));
                        break;
                    case "rank_power":
                        conStr += Lang.get("collect_conditionTips30", data.cons[0]);
                        break;
                    case "total_fb_pass":
                        conStr += Lang.get("collect_conditionTips31", data.cons[0]);
                        break;
                    case "total_fb_pass1":
                        conStr += Lang.get("collect_conditionTips32", data.cons[0]);
                        break;
                    case "total_fb_pass2":
                        conStr += Lang.get("collect_conditionTips33", data.cons[0]);
                        break;
                }
            }
        }

        // The whole joined text gets one color tag; the progress text uses its own tags in
        // LoadGetBtn.
        conStr = "[5F330D]" + conStr + "[-]";

        return conStr;
    }

    string GetConJinduStr(List<CollectConditionData> condition) {
        // Builds the progress text for each condition, usually as "current/target", joined by
        // commas and without color tags. Types tied to player state read models such as user
        // level, VIP, cloth, hero, liking and bag data. Counter types read currentCons[0] from the
        // server data and show 0 when it is null or empty. For example, role_level with player
        // level 25 and cons ["30"] gives "25/30". A type with no case adds nothing but its comma.
        string conJinduStr = string.Empty;
        for (int i = 0; i < condition.Count; i++) {
            if (i > 0) conJinduStr += ",";
            CollectConditionData data     = condition[i];
            var                  type     = data.type;
            var                  typeArgs = type.Split(',');
            // The type is cut at the first comma, as in expert-mode GetConStr, so suffixed types
            // still reach their case.
            if (typeArgs.Length > 1) {
                type = typeArgs[0];
            }

            switch (type)
            {
                    
                case "role_level":
                    conJinduStr = conJinduStr + UserInfoModel.inst.Lv + "/" + data.cons[0];
                    break;
                case "vip_level":
                    conJinduStr = conJinduStr + UserInfoModel.inst.vip + "/" + data.cons[0];
                    break;
                case "fb_pass":
                    // A level condition shows a passed or not-passed text instead of a fraction.
                    conJinduStr += LevelModel.inst.CheckLevelPass(data.cons[0])
                        ? Lang.get("ScriptLang_95")
                        : Lang.get("tips_notPassed");
                    break;
                case "cloth_size":
                    conJinduStr = conJinduStr + ClothModel.Inst.GetActiveCount() + "/" + data.cons[0];
                    break;
                case "universe_realm_quality":
                    // cons[1] is the stage or star threshold passed to the model, and cons[0] is
                    // the target count shown after the slash.
                    int stage = Utils.StrToInt(data.cons[1]);
                    conJinduStr = conJinduStr + MicrocosmModel.inst.GetFeelUpstageHeroCount(stage) + "/" +
                                  data.cons[0];
                    break;
                case "hero_star":
                    conJinduStr = conJinduStr + HeroRoleModel.inst.GetAllHeroStarCount(Utils.StrToInt(data.cons[1])) +
                                  "/" + data.cons[0];
                    break;
                case "hero_quality":
                    conJinduStr = conJinduStr + HeroRoleModel.inst.GetAllHeroStageCount(Utils.StrToInt(data.cons[1])) +
                                  "/" + data.cons[0];
                    break;
                case "alchemys":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "consume_arena_times":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "arena_win":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "arena_ranking_max":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        // A current rank of zero or less is shown as a not-on-rank text instead of
                        // a fraction.
                        if (Utils.StrToInt(data.currentCons[0]) <= 0) {
                            conJinduStr += Lang.get("Question_notOnRank");
                        } else {
                            conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                        }
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "total_consume_pve":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "guard_section":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "draw_special":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "draw_rmb":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "draw_money":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "nebula_consume":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "boss_times":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "arena_integral":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "consume_prop":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        // Item conditions keep the amount at index 1 in both cons and currentCons.
                        // A non-empty currentCons with only one entry makes this index access
                        // throw.
                        conJinduStr = conJinduStr + data.currentCons[1] + "/" + data.cons[1];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[1];
                    }

                    break;
                case "collect_prop":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[1] + "/" + data.cons[1];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[1];
                    }

                    break;
                case "collect_hero":
                    // Compares the number of roles in the bag with the target count in cons[0].
                    conJinduStr += string.Format("{0}/{1}", BagModel.inst.RoleDataList.Count, data.cons[0]);
                    break;
                case "hero_storage":
                    // Splits the required roles into owned and missing. Missing names are listed,
                    // then followed by one text. When every role is owned, a different text is
                    // added. An empty cons list adds nothing.
                    var heroStorageHave = new List<string>();
                    var heroStorageNot = new List<string>();
                    for (int j = 0; j < data.cons.Count; j++) {
                        if (BagModel.inst.GetRoleDataBySid(data.cons[j]) != null) {
                            heroStorageHave.Add(data.cons[j]);
                        } else {
                            heroStorageNot.Add(data.cons[j]);
                        }
                    }

                    if (heroStorageNot.Count > 0) {
                        for (int j = 0; j < heroStorageNot.Count; j++) {
                            conJinduStr += GameConfig.get<RoleConfig>(heroStorageNot[j]).name;
                            if (j != heroStorageNot.Count - 1) {
                                conJinduStr += ",";
                            }
                        }

                        conJinduStr += Lang.get("ScriptLang_96");
                    } else {
                        if (heroStorageHave.Count > 0) {
                            conJinduStr += Lang.get("ScriptLang_97");
                        }
                    }

                    break;
                case "cloth_parts_quality":
                    conJinduStr += ClothModel.Inst.GetCountStolePieceToStage(Utils.StrToInt(data.cons[1])) + "/" +
                                  data.cons[0];
                    break;
                case "cloth_star":
                    conJinduStr += ClothModel.Inst.GetCountStoleToStars(Utils.StrToInt(data.cons[1])) + "/" + data.cons[0];
                    break;
                case "arena_some_fight":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "arena_some_win":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "sacrifice_statue":
                    conJinduStr += FeteGodModel.inst.GetCurrentUserHasActivedFeteStatueNum() + "/" + data.cons[0];
                    break;
                case "impression":
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "impression_level":
                    conJinduStr += HeroLikingModel.Inst.GetCountRoleImpressionLevelToNum(Utils.StrToInt(data.cons[1])) +
                                  "/" + data.cons[0];
                    break;
                case "impression_close":
                    conJinduStr += HeroLikingModel.Inst.GetCountCloseToNum(Utils.StrToInt(data.cons[1])) + "/" +
                                  data.cons[0];
                    break;
                case "rank_power":
                    // Shows the player's total fighting power from BagModel as the current value,
                    // with cons[0] as the target.
                    conJinduStr = conJinduStr + BagModel.inst.GetAllFighing(false) + "/" + data.cons[0];
                    break;
                case "total_fb_pass":
                case "total_fb_pass1":
                case "total_fb_pass2":
                    if (data.currentCons != null && data.currentCons.Count > 0)
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    else
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    break;
                case "consume_ok":
                case "consume_money":
                case "consume_arena_money":
                case "consume_single_cross_money":
                case "consume_single_cross_pvp_money":
                case "consume_single_cross_choice_fight_money":
                case "consume_guard_money":
                case "consume_nebula":
                case "consume_army_money":
                case "consume_arena_some_money":
                case "consume_honor_medal":
                case "collect_money":
                case "collect_arena_money":
                case "collect_guard_money":
                case "collect_nebula":
                case "collect_army_money":
                case "collect_single_cross_money":
                case "collect_single_cross_pvp_money":
                case "collect_single_cross_choice_fight_money":
                case "collect_arena_some_money":
                case "collect_honor_medal":
                    // Currency consume and collect types all show the server counter against
                    // cons[0], with 0 when the counter is missing.
                    if (data.currentCons != null && data.currentCons.Count > 0) {
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    } else {
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    }

                    break;
                case "army_boss_fight":
                    if (data.currentCons != null && data.currentCons.Count > 0)
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    else
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    break;
                case "cloth_challenge_fight":
                    if (data.currentCons != null && data.currentCons.Count > 0)
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    else
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    break;
                case "astrogeddon_fight":
                    if (data.currentCons != null && data.currentCons.Count > 0)
                        conJinduStr = conJinduStr + data.currentCons[0] + "/" + data.cons[0];
                    else
                        conJinduStr = conJinduStr + 0 + "/" + data.cons[0];
                    break;
            }
        }

        return conJinduStr;
    }

}
