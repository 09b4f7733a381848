/*
 * Builds and runs a feast screen: a horizontally scrolling scene of background segments, clickable
 * position markers and table widgets made from the ArmyFeastModel singleton, with player avatars
 * placed on the markers. Clicking a marker walks the player's own avatar there, and iTween scrolls
 * the scene root by the same amount. RefershView is the central rebuild. It runs at Start, on the
 * refresh and feast-over events, after the periodic network poll in Update, and is called again
 * from the hold widget and from table items whose time runs out. ArmyFeastHoldView lists the feast
 * types with their cost and rewards and sends a hold request. ArmyFeastTableItem fills one table's
 * seats and countdown. The isMove and isRebuilding flags keep refreshes from cutting into a
 * running move or a running rebuild.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArmyFeastView : BaseView
{
    /// <summary>
    /// 1-based index of the marker the player's avatar stands on. ClickMap compares it with the
    /// clicked marker to pick the facing direction and the travel time.
    /// </summary>
    private int posIndex = 5;
    /// <summary>
    /// Seconds between the network polls made in Update.
    /// </summary>
    private float refreshTime = 20;
    /// <summary>
    /// True while the move tweens run. Refresh events, polls and new marker clicks are ignored
    /// until OnMoveOver clears it.
    /// </summary>
    private bool isMove;
    /// <summary>
    /// Seconds since the last poll or rebuild. Both Update and RefershView reset it.
    /// </summary>
    private float time;
    /// <summary>
    /// Re-entrancy guard for RefershView. A call made during a rebuild only sets rebuildAgain, and
    /// the rebuild is then repeated once when the current one ends.
    /// </summary>
    private bool isRebuilding;
    private bool rebuildAgain;
    [ViewComponentBind(ParentPath = "Content/")]
    public Transform UI_Widgets;

    [ViewComponentBind(ParentPath = "Content/Top/")]
    public Transform UI_UserTitle;

    [ViewComponentBind(ParentPath = "Content/Top/")]
    public FUIButton UI_Close;

    [ViewComponentBind(ParentPath = "Content/Top/")]
    public FUIButton UI_Help;

    [ViewComponentBind(ParentPath = "Content/Bottom/Widget/")]
    public FUIButton UI_Award;

    [ViewComponentBind(ParentPath = "Content/Bottom/Widget/Award/")]
    public GameObject UI_AwardRed;

    [ViewComponentBind(ParentPath = "Content/Bottom/Widget/")]
    public FUIButton UI_HoldFeast;

    [ViewComponentBind(ParentPath = "Content/Bottom/Widget/")]
    public Transform UI_MyRoll;

    [ViewComponentBind(ParentPath = "Content/Bottom/Widget/")]
    public FUILabel UI_JoinNum;

    [ViewComponentBind(ParentPath = "Content/")]
    public Transform UI_MainRoot;

    [ViewComponentBind(ParentPath = "Content/MainRoot/SceneRoot/")]
    public Transform UI_TableRoot;

    [ViewComponentBind(ParentPath = "Content/MainRoot/SceneRoot/")]
    public Transform UI_BgRoot;

    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_BgTex;

    [ViewComponentBind(ParentPath = "Content/MainRoot/SceneRoot/Role/")]
    public Transform UI_Model;

    [ViewComponentBind(ParentPath = "Content/MainRoot/SceneRoot/")]
    public Transform UI_PosRoot;

    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_PosItem;


    [ViewComponentBind(ParentPath = "Content/Bottom/Widget/")]
    public FUIButton UI_Chat;

    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_ModelItem;


    [ViewComponentBind(ParentPath = "Content/")]
    public Camera UI_RoleCamera;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUITexture UI_RoleTex;

    public ArmyFeastModel model;

    protected override void Awake()
    {
        base.Awake();
        // 1.77778 is the 16:9 ratio. Wider screens get v = 720*aspect/1280, so a 2400x1080 screen
        // gives aspect 2.222 and v = 1.25. Narrower screens keep v at 1.
        var aspect = (float) Screen.width / Screen.height;
        if (aspect > 1.77778f)
        {
            v = 720*aspect/1280;
        }
        // The background template and the grid cell width of 580 units are scaled by v, so tables
        // and segments stay aligned on wide screens.
        UI_BgTex.transform.localScale *= v;
        UI_TableRoot.GetComponent<UIGrid>().cellWidth = 580 * v;
        model = ArmyFeastModel.inst;
        SetManuallyFinish();
        var panel = gameObject.GetComponent<UIPanel>();
        // The panel stays invisible from here until Start sets AlphaVisible back to true.
        panel.AlphaVisible = false;
    }

    protected override void Start()
    {
        base.Start();
        // When a combiner exists, the panel is shown only once its completion calls run. Otherwise
        // it is shown right away.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                var panel = this.gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        }
        else
        {
            var panel = gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }
        RefershView();
        Finish();
        UI_Close.OnClickCallback = ClickClose;
        UI_Help.OnClickCallback = ClickHelp;
        UI_Award.OnClickCallback = ClickAward;
        UI_HoldFeast.OnClickCallback = ClickHoldFeast;
        UI_Chat.OnClickCallback = ClickChat;
        // The title bar widget is set to display three resource types.
        var user = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], UI_UserTitle);
        user.OnSetLabelType(Def.GoodsResType.rmb,Def.GoodsResType.money, Def.GoodsResType.coinSociaty);

        // OnDestroy removes each of these handlers. Any new subscription needs a matching remove
        // there.
        GlobalEvent.add(eEventName.ArmyFeastViewRefresh, ArmyFeastViewRefresh);
        GlobalEvent.add(eEventName.ArmyFeastViewFeastOver, ArmyFeastViewFeastOver);
        GlobalEvent.add(eEventName.ArmyFeastViewAwardRefresh, ArmyFeastViewAwardRefresh);
        // The role camera renders into a screen-sized temporary texture that UI_RoleTex displays.
        // OnDestroy releases it through the camera's targetTexture, so that target must not be
        // reassigned.
        var tex = RenderTexture.GetTemporary(Screen.width,Screen.height,30);
        tex.filterMode = FilterMode.Point;
        UI_RoleCamera.targetTexture = tex;
        UI_RoleTex.mainTexture = tex;
    }

    private void ArmyFeastViewFeastOver(object[] args)
    {
        // Skipping the rebuild during a move keeps the running tweens alive, because RefershView
        // stops them and clears the avatars.
        if (isMove) return;
        RefershView();
    }

    public void ArmyFeastViewAwardRefresh(object[] args)
    {
        // The award red dot shows when either award list is non-empty. RefershView calls this with
        // null args.
        UI_AwardRed.SetActive(model.JoinAwardData.Count > 0 || model.HoldAwardData.Count > 0);
    }

    private void ArmyFeastViewRefresh(object[] args)
    {
        if (isMove) return;
        RefershView();
    }

    private void SetMyRollShow()
    {
        // Reads FeastDataCfg[0] and FeastDataCfg[1], so the config needs at least two entries. A
        // missing bag item counts as 0 and is shown as "X0" in red.
        var item = model.FeastDataCfg[0];
        var cfg = GameConfig.get<ItemConfig>(item.rollId);
        UI_MyRoll.Find("Roll1").GetComponent<FUITexture>().load(cfg.icon);
        var data1 = BagModel.inst.GetItemBySid(item.rollId);
        var c1 = data1 == null ? 0 : data1.count;
        UI_MyRoll.Find("RollLab1").GetComponent<FUILabel>().text = "X" + c1;
        UI_MyRoll.Find("RollLab1").GetComponent<FUILabel>().color = c1 <= 0 ? Color.red : Color.white;
        item = model.FeastDataCfg[1];
        cfg = GameConfig.get<ItemConfig>(item.rollId);
        UI_MyRoll.Find("Roll2").GetComponent<FUITexture>().load(cfg.icon);
        var data2 = BagModel.inst.GetItemBySid(item.rollId);
        var c2 = data2 == null ? 0 : data2.count;
        UI_MyRoll.Find("RollLab2").GetComponent<FUILabel>().text = "X" + c2;
        UI_MyRoll.Find("RollLab2").GetComponent<FUILabel>().color = c2 <= 0 ? Color.red : Color.white;
    }

    public void RefershView()
    {
        if (isRebuilding)
        {
            rebuildAgain = true;
            return;
        }
        isRebuilding = true;
        // The tweens are stopped and isMove is reset first, because LoadRoles destroys the avatar
        // they move.
        iTween.Stop(UI_Model.gameObject);
        iTween.Stop(UI_MainRoot.gameObject);
        isMove = false;
        model.FeastSort();
        time = 0;
        ArmyFeastViewAwardRefresh(null);
        // Shows the number of joins left, MaxJoinCount minus JoinCount.
        UI_JoinNum.text = (model.MaxJoinCount - model.JoinCount).ToString();
        SetMyRollShow();
        var data = model.AllTableData;
        GameUtils.TransfClearChilds(UI_BgRoot);
        // Each background segment holds two tables, so segmentCount is count/2 rounded up. For example, 5
        // tables give segmentCount = 3. An empty list still gets one segment.
        int segmentCount = (data.Count%2 > 0) ? (data.Count/2 + 1) : (data.Count/2);
        if (segmentCount <= 0) segmentCount = 1;
        // Adds one extra segment on each side: the first starts at -1280*v and the rest follow at
        // 1279*v steps. For example, segmentCount = 3 builds 5 segments. The 1-unit overlap between
        // segments is intentional.
        for (int i = 0; i < segmentCount+2; i++)
        {
            GameObject go = GameUtils.AddChild(UI_BgTex, UI_BgRoot);
            go.SetActive(true);
            go.transform.localPosition = new Vector3(-1280f*v + i*1279*v, 0, 0);
        }

        GameUtils.TransfClearChilds(UI_PosRoot);
        // Ten markers per segment, spaced 128*v apart starting at -575*v, and named "1" to "N". At
        // v = 1 with segmentCount 3 this gives 30 markers, from -575 to 3137.
        for (int i = 0; i < segmentCount*10; i++)
        {
            var go = GameUtils.AddChild(UI_PosItem, UI_PosRoot);
            go.SetActive(true);
            go.transform.localPosition = new Vector3(-575f * v + i * 128 * v, 0, 0);
            go.name = (i+1).ToString();
            go.transform.Find("box").localScale = new Vector3(v, v, v);
            // A click on a marker's box passes the marker transform and its name parsed as the
            // 1-based index.
            UIEventListener.Get(go.transform.Find("box").gameObject).onClick = args => { ClickMap(args.transform.parent, args.transform.parent.name.ToInt()); };
        }

        GameUtils.TransfClearChilds(UI_TableRoot);
        
        for (int i = 0; i < data.Count; i++)
        {
            var item = GetWidgets<ArmyFeastTableItem>(ViewInfo.DicGet("TableItem"), UI_TableRoot);
            // td is a per-iteration copy, so each table's click opens the state view with its own
            // data and not the last one.
            OneTableData td = data[i];
            item.InitData(data[i]);
            item.transform.Find("Content").GetComponent<FUIButton>().OnClickCallback = go =>
            {
                var view = GetWidgets<ArmyFeastTableStateView>(ViewInfo.DicGet("TableStateView"), UI_Widgets);
                view.InitData(td);
            };
        }
        UI_TableRoot.GetComponent<UIGrid>().repositionNow = true;
        // Cancels any pending LoadRoles from an earlier rebuild and releases the lock that a
        // cancelled LoadRoles or a stopped move may have left on.
        StopAllCoroutines();
        LockUI(this, false, "ArmyFeastViewLock", 12);
        // LoadRoles places the avatars one frame later, after the rebuilt markers exist.
        StartCoroutine(LoadRoles());
        isRebuilding = false;
        // Replays a refresh requested during this rebuild, for example by a table item whose time
        // has run out inside InitData.
        if (rebuildAgain)
        {
            rebuildAgain = false;
            RefershView();
        }
    }

    private void ClickChat(GameObject arg0)
    {
        // Sends ChatShow with the team channel. When the event's combiner completes, closeAllView
        // runs with "ChatView" as its argument.
        SyncUiEvent e = new SyncUiEvent(new object[] { ChatModel.ChatChannel.CHAT_CHANNEL_TEAM });
        e.Combiner.AddCompletionCall(() =>
        {
            closeAllView(new string[] { "ChatView" });
        });
        GlobalEvent.dispatch(eEventName.ChatShow, e);
        e.TryFinish();
    }

    private void ClickHelp(GameObject arg0)
    {
        var help = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("help"), this.transform);
        var data = Config.getConfig<ArmyFeastHelpCfg>();
        help.SetData(data);
    }

    private void ClickAward(GameObject arg0)
    {
        // The award info is fetched first. The award view opens only in the response callback.
        GameNetBase.getNet<ArmyFeastNet>().GetAwardInfo(() =>
        {
            GetWidgets<PartyAwardView>(ViewInfo.DicGet("award"), UI_Widgets);
        });
    }

    private void ClickHoldFeast(GameObject arg0)
    {
        GetWidgets<ArmyFeastHoldView>(ViewInfo.DicGet("HoldFeast"), UI_Widgets);
    }

    private void ClickClose(GameObject arg0)
    {
        SyncUiEvent e = new SyncUiEvent();
        CloseAndDispatchFullView(e);
        e.TryFinish();
    }

    private void ClickMap(Transform trans, int index)
    {
        // Clicks are ignored when no own avatar exists (LoadRoles skips it once the player has
        // joined a feast) or while a move is running.
        if (UI_Model.childCount <= 0 || isMove) return;
        int c = FMath.Abs(index-posIndex);
        if (c <= 0) return;
        // The model faces right when moving to a higher index. Moving left mirrors it with a
        // negative x scale of the same size.
        if (index > posIndex)
        {
            UI_Model.Find("Role/model").localScale = new Vector3(100, 100, 100);
        }
        else
        {
            UI_Model.Find("Role/model").localScale = new Vector3(-100, 100, 100);
        }
        float x = trans.transform.localPosition.x;
        // end is the last segment that holds a table. Five tables give end 2, so the scroll can
        // reach 2560*v. Four tables give end 1, and zero to two tables give end 0. The target x is
        // clamped to [0, end*1280*v].
        int end = (model.AllTableData.Count%2 > 0) ? model.AllTableData.Count/2 : model.AllTableData.Count/2 - 1;
        if (end <= 0) end = 0;
        if (x <= 0)
        {
            x = 0;
        }
        else if (x > end*1280*v)
        {
            x = end * 1280 * v;
        }
        posIndex = index;
        // Each marker crossed takes 0.4 s, so a move from marker 5 to marker 9 takes 1.6 s.
        float time = c*0.4f;
        // The arrow on the target marker stays visible until OnMoveOver hides it.
        ShowPosArrow(trans, true);
        OnMove(trans, time, x);
    }

    private void ShowPosArrow(Transform go, bool b)
    {
        go.Find("PosTips").gameObject.SetActive(b);
    }

    private void OnMove(Transform target, float time, float x)
    {
        // The move needs the player's own ShowRoleEx under UI_Model. Without one, nothing moves
        // and isMove stays false.
        ShowRoleEx role = UI_Model.GetComponentInChildren<ShowRoleEx>();
        if (role == null) return;
        isMove = true;
        UI_MainRoot.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        // The UI stays locked for the whole walk. OnMoveOver unlocks it, and so does RefershView
        // if a rebuild interrupts the move.
        LockUI(this, true, "ArmyFeastViewLock", 12);
        role.Play("run");
        Hashtable temp = new Hashtable();
        temp.Add("easetype", iTween.EaseType.linear);
        temp.Add("time", time);
        temp.Add("position", new Vector3(target.localPosition.x + 10000, -210, 0));
        // Only the avatar tween has a completion callback. Both tweens share the same time, so
        // they finish together.
        temp.Add("f_oncomplete", (CallBack)(() =>
        {
            OnMoveOver(role, target);
        }));
        iTween.MoveTo(UI_Model.gameObject, temp);

        Hashtable temp2 = new Hashtable();
        temp2.Add("easetype", iTween.EaseType.linear);
        temp2.Add("time", time);
        // The scene root slides to -x while the avatar walks, so the view follows it. Update
        // clamps the root to the same range.
        temp2.Add("position", new Vector3(-x, 0, 0));
        iTween.MoveTo(UI_MainRoot.gameObject, temp2);
    }

    private void OnMoveOver(ShowRoleEx role, Transform trans)
    {
        // Undoes what ClickMap and OnMove set: hides the arrow, clears isMove, switches back to
        // idle and unlocks the UI.
        ShowPosArrow(trans, false);
        isMove = false;
        role.Play("idle");
        LockUI(this, false, "ArmyFeastViewLock", 12);
    }

    private IEnumerator LoadRoles()
    {
        // The UI is locked for one frame while the coroutine waits, then unlocked before the
        // avatars are rebuilt.
        LockUI(this, true, "ArmyFeastViewLock", 12);
        yield return 1;
        LockUI(this, false, "ArmyFeastViewLock", 12);
        // Removes the own avatar and every "Role" child left on the markers by an earlier load.
        GameUtils.TransfClearChilds(UI_Model);
        for (int i = 0; i < UI_PosRoot.childCount; i++)
        {
            if (UI_PosRoot.GetChild(i).Find("Role") != null)
            {
                UnityEngine.Object.Destroy(UI_PosRoot.GetChild(i).Find("Role").gameObject);
            }
        }
        for (int i = 0; i < model.OtherRole.Count; i++)
        {
            if (model.OtherRole[i].uid == UserInfoModel.inst.Uid) //自己
            {
                // Once the player has joined a feast, their own avatar is not shown. The loop then
                // goes on to place the remaining entries.
                if (model.JoinFeastId > 0)
                {
                    continue;
                }
                else
                {
                    GameObject pet = GameUtils.AddChild(UI_ModelItem, UI_Model);
                    pet.SetActive(true);
                    pet.name = "Role";
                    pet.transform.localPosition = new Vector3(0, 0, -30);
                    pet.transform.Find("Name").GetComponent<FUILabel>().text = model.OtherRole[i].name;
                    LoadRoleModel(Config.get<RoleConfig>(RoleSkinModel.inst.DataAnalysisBy(model.OtherRole[i].icon)),pet.transform);
                }
            }
            else
            {
                // Other players go under a random marker, so several can share one. The z value 50
                // - 5*i gives each a different depth, for example 50 for i = 0 and 35 for i = 3.
                GameObject go = GameUtils.AddChild(UI_ModelItem, UI_PosRoot.GetChild(UnityEngine.Random.Range(0, UI_PosRoot.childCount)));
                go.SetActive(true);
                go.name = "Role";
                go.transform.Find("Name").GetComponent<FUILabel>().text = model.OtherRole[i].name;
                go.transform.localPosition = new Vector3(10000, 0, 50 - 5*i);
                LoadRoleModel(Config.get<RoleConfig>(RoleSkinModel.inst.DataAnalysisBy(model.OtherRole[i].icon)), go.transform);
            }
        }
    }

    private void LoadRoleModel(RoleConfig cfg, Transform trans)
    {
        ShowRoleEx role = ShowRoleEx.Create(cfg, trans, null);
        // The (bool) cast uses Unity's object existence check before the loaded asset is centred.
        if ((bool)role.LoadedAssets)
        {
            role.LoadedAssets.transform.localPosition = Vector3.zero;
        }

        GameObject newGo = role.gameObject;
        Utils.setParent(newGo.transform, trans);
        // The name "model" and the scale of 100 match what ClickMap looks up and flips as
        // "Role/model".
        newGo.name = "model";
        newGo.transform.localPosition = Vector3.zero;
        newGo.transform.localScale = new Vector3(100f, 100f, 100f);
    }

    /// <summary>
    /// Layout scale factor. It stays 1 unless Awake detects a screen wider than 16:9.
    /// </summary>
    private float v = 1f;
    protected override void Update()
    {
        base.Update();
        time += Time.deltaTime;
        // Every 20 seconds, when the model allows refresh and no move runs, fetches the info and
        // then the other roles. RefershView then runs and resets the timer.
        if (time > refreshTime && model.IsRefresh && !isMove)
        {
            time = 0;
            GameNetBase.getNet<ArmyFeastNet>().GetInfo(()=>
            {
                GameNetBase.getNet<ArmyFeastNet>().GetOtherRole(RefershView);
            });
        }

        // Clamps the scene root to [-(end*1280*v), 0], with end computed as in ClickMap.
        if (UI_MainRoot.transform.localPosition.x > 0)
        {
            UI_MainRoot.transform.localPosition = Vector3.zero;
        }

        if (model.AllTableData != null && model.IsRefresh)
        {
            int end = (model.AllTableData.Count % 2 > 0) ? model.AllTableData.Count / 2 : model.AllTableData.Count / 2 - 1;
            if (end <= 0) end = 0;
            if (UI_MainRoot.transform.localPosition.x < -(end * 1280 * v))
            {
                UI_MainRoot.transform.localPosition = new Vector3(-(end*1280*v), 0, 0);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        model.ShowRedPoint = false;
        // Releases the temporary texture obtained in Start.
        RenderTexture.ReleaseTemporary(UI_RoleCamera.targetTexture);
        GlobalEvent.remove(eEventName.ArmyFeastViewRefresh, ArmyFeastViewRefresh);
        GlobalEvent.remove(eEventName.ArmyFeastViewFeastOver, ArmyFeastViewFeastOver);
        GlobalEvent.remove(eEventName.ArmyFeastViewAwardRefresh, ArmyFeastViewAwardRefresh);
    }
}


/// <summary>
/// Popup that lists one row per feast type with its hold cost and reward previews, and sends the
/// hold request.
/// </summary>
public class ArmyFeastHoldView:BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_Item;

    [ViewComponentBind(ParentPath = "Content/")]
    public Transform UI_FeastRoot;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        UI_Close.OnClickCallback = go =>
        {
            Close();
        };
        // Rows are stacked 227 units apart, in FeastDataCfg order.
        for (int i = 0; i < ArmyFeastModel.inst.FeastDataCfg.Count; i++)
        {
            GameObject go = GameUtils.AddChild(UI_Item,UI_FeastRoot);
            go.SetActive(true);
            go.transform.localPosition = new Vector3(0, -227*i, 0);
            LoginData(go.transform, ArmyFeastModel.inst.FeastDataCfg[i], i);
        }
    }

    private void LoginData(Transform go,ArmyFeastTableAwardCfg cfg, int type)
    {
        go.Find("Type").GetComponent<FUITexture>().load("ArmyFeast/FeastType" + cfg.type);
        var data = BagModel.inst.GetItemBySid(cfg.rollId);
        go.Find("Roll").GetComponent<FUITexture>().load(GameConfig.get<ItemConfig>(cfg.rollId).icon);
        // The bag count c is read once when the row is built. The HoldBtn check below uses this
        // stored value, not the live count.
        var c = data == null ? 0 : data.count;
        go.Find("Roll/Lab").GetComponent<FUILabel>().text = "X" + cfg.holdCost;
        // The cost label turns red when the bag holds fewer roll items than holdCost.
        if (c < cfg.holdCost) go.Find("Roll/Lab").GetComponent<FUILabel>().color = Color.red;
        else  go.Find("Roll/Lab").GetComponent<FUILabel>().color = Color.white;
        Transform sv1 = go.Find("Sv1").transform;
        // Hold rewards fill Sv1 and join rewards fill Sv2. Each grid is then flagged for
        // repositioning.
        for (int i = 0; i < cfg.holdAward.Length; i++)
        {
            CommonItem b1 = GetWidgets<CommonItem>(ViewInfo.DicGet("CommonItem"), sv1);
            AwardData ad1 = Utils.FormatCfgAward(cfg.holdAward[i]);
            ItemUtils.LoadAwardItem(b1, ad1, new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true,C_Size = 0.7f},
                (g, info) => { });
        }
        sv1.GetComponent<UIGrid>().repositionNow = true;
        Transform sv2 = go.Find("Sv2").transform;
        for (int i = 0; i < cfg.joinAward.Length; i++)
        {
            CommonItem b2 = GetWidgets<CommonItem>(ViewInfo.DicGet("CommonItem"), sv2);
            AwardData ad2 = Utils.FormatCfgAward(cfg.joinAward[i]);
            ItemUtils.LoadAwardItem(b2, ad2, new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true, C_Size = 0.7f },
                (g, info) => { });
        }
        sv2.GetComponent<UIGrid>().repositionNow = true;


        go.Find("HoldBtn").GetComponent<FUIButton>().OnClickCallback = args =>
        {
            if (c < cfg.holdCost)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips14"));
            }
            else
                GameNetBase.getNet<ArmyFeastNet>().HoldFeast(cfg.type.ToInt(), () =>
                {
                    BagModel.inst.RemoveItem(cfg.rollId,cfg.holdCost);
                    BaseView.getView<ArmyFeastView>().RefershView();
                    Close();
                });
        };

    }
}

public class ArmyFeastTableItem : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_Name;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_State;

    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_RoleItem;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUITexture UI_Bg;

    [ViewComponentBind(ParentPath = "Content/Name/")]
    public FUITexture UI_TitleBg;


    private MissYarnRestTime mOver;

    public Transform[] UI_RoleTrans;

    protected override void Awake()
    {
        base.Awake();
        // One seat transform per OneTableNum, found under the child names "0" to "n-1".
        UI_RoleTrans = new Transform[ArmyFeastModel.inst.OneTableNum];
        for (int i = 0; i < ArmyFeastModel.inst.OneTableNum; i++)
        {
            UI_RoleTrans[i] = find<Transform>("Content/RoleTrans/" + i);
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    public void InitData(OneTableData data)
    {
        // data.roles needs at least as many entries as there are seats. A null entry shows the
        // empty "Add" slot.
        for (int i = 0; i < UI_RoleTrans.Length; i++)
        {
            var go = GameUtils.AddChild(UI_RoleItem, UI_RoleTrans[i]);
            go.SetActive(true);
            LoginRoleIcon(data.roles[i], go.transform, data.type);
        }
        // Started tables show a countdown. Others stop any existing timer and show the Tips7 text
        // only while the player has joined no feast.
        if (data.isStart)
        {
            SetFeastSurplusTime(data);
            
        }
        else
        {
            if (UI_State.GetComponent<MissYarnRestTime>() != null) UI_State.GetComponent<MissYarnRestTime>().Stop();
            if (ArmyFeastModel.inst.JoinFeastId <= 0)
                UI_State.text = Lang.get("ArmyFeast_Tips7");
            else
                UI_State.text = string.Empty;
        }
        UI_Bg.load("ArmyFeast/FeastTable"+data.type);
        UI_Name.text = Lang.get("ArmyFeast_award_str" + data.type, data.name);
        UI_TitleBg.load("ArmyFeast/FeastTitle"+data.type);
    }

    private void SetFeastSurplusTime(OneTableData data)
    {
        // Remaining seconds until the table's end time.
        double time = data.endTime - STime.getNowUnixTime();

        // An already expired table is removed from the model, JoinFeastId is cleared if it matches
        // the id as a string, and the server is notified. When this runs from InitData inside
        // RefershView, the RefershView call is deferred through rebuildAgain.
        if (time <= 0)
        {
            ArmyFeastModel.inst.AllTableData.Remove(data);
            if (ArmyFeastModel.inst.JoinFeastId.ToString() == data.id)
                ArmyFeastModel.inst.JoinFeastId = 0;
            BaseView.getView<ArmyFeastView>().RefershView();
            GameNetBase.getNet<ArmyFeastNet>().FeastOverRefresh(data.id.ToInt(), null);
            return;
        }
        // The timer component is added once and reused on later InitData calls.
        if (mOver == null) mOver = UI_State.gameObject.AddComponent<MissYarnRestTime>();
        // BuySurplusTimeCallBack formats each value the timer reports. The end callback does the
        // same cleanup as the expired branch.
        mOver.CheckRest(time, BuySurplusTimeCallBack, () =>
        {
            ArmyFeastModel.inst.AllTableData.Remove(data);
            if (ArmyFeastModel.inst.JoinFeastId.ToString() == data.id)
            {
                ArmyFeastModel.inst.JoinFeastId = 0;
            }
            BaseView.getView<ArmyFeastView>().RefershView();
            GameNetBase.getNet<ArmyFeastNet>().FeastOverRefresh(data.id.ToInt(), null);
        },1);
    }

    private void BuySurplusTimeCallBack(long time)
    {
        // Shows minutes and seconds with hours dropped: 3725 gives "02" and "05".
        UI_State.text = Lang.get("ArmyFeast_Tips32", GetFormat(time / 60 % 60), GetFormat(time % 60));
    }

    private string GetFormat(long v)
    {
        return string.Format("{0:D2}", v);
    }
    private void LoginRoleIcon(ArmyFeastRoleData data,Transform trans,int type)
    {
        // The board sprite is "icon" followed by the type. The decoration is hidden for type 1 and
        // shown for every other type.
        trans.transform.Find("Board").GetComponent<UISprite>().spriteName = "icon" + type;
        if (type == 1)
            trans.transform.Find("Board/decorate").gameObject.SetActive(false);
        else
            trans.transform.Find("Board/decorate").gameObject.SetActive(true);
        if (data == null)
        {
            trans.Find("Add").gameObject.SetActive(true);
            trans.Find("Head").gameObject.SetActive(false);
        }
        else
        {
            // The "Me" marker is switched on for the player's own seat.
            if (data.uid == UserInfoModel.inst.Uid)
                trans.Find("Me").gameObject.SetActive(true);
            trans.Find("Add").gameObject.SetActive(false);
            trans.Find("Head").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(data.icon));
        }
    }
}
