/*
 * Runs a three-stone shuffle guessing game with a points-box progress track, ticket buying and
 * award popups. Awake looks up child widgets and prefabs, Start loads textures and wires clicks,
 * and OnShow builds the award list and points boxes and then centres the first unclaimed box a
 * frame later. Pressing play shuffles the stones: RandomMove picks a pair, PerMoveInit sets up the
 * arc, Update animates the swap, and the next swap is queued until the count runs out. Clicking a
 * stone sends the guess to the server, which returns points, awards and the next round's shuffle
 * settings. KikiPrankModel.inst holds the shared activity state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class KikiPrankView : BaseView
{
    /// <summary>
    /// Looks up child widgets by fixed hierarchy paths, so renaming or moving any of those objects
    /// makes the lookup fail. It also fetches the prefabs used later to spawn items, award views,
    /// the title bar and the rules panel.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        StoneList.Clear();
        StoneList.Add(new int[] { 1, 2 });
        StoneList.Add(new int[] { 1, 3 });
        StoneList.Add(new int[] { 2, 3 });

        MTrans = transform;

        PointsRoot = Utils.FindObj<Transform>(MTrans, "Content/pointsRoot");
        StoneRoot = Utils.FindObj<Transform>(MTrans, "Content/stoneRoot");
        TitleRoot = Utils.FindObj<Transform>(MTrans, "Content/titleRoot");
        StartRoot = Utils.FindObj<Transform>(MTrans, "Content/handleRoot/start");
        effect = Utils.FindObj<Transform>(MTrans, "Content/effect");
        DialogoRoot = Utils.FindObj<Transform>(MTrans, "Content/dialoge");
        HandleTips = Utils.FindObj<Transform>(MTrans, "Content/handleRoot/handleTips");
        BgTexture = Utils.FindObj<FUITexture>(MTrans, "Content/bg");
        RoleTexture = Utils.FindObj<FUITexture>(MTrans, "Content/kiki");
        RoleTexOpen = Utils.FindObj<FUITexture>(MTrans, "Content/kikiOpen");
        titleTexture = Utils.FindObj<FUITexture>(MTrans, "Content/Title/Name");
        arrowTexture = Utils.FindObj<FUITexture>(StartRoot, "arrow");
        CloseBtn = Utils.FindObj<FUIButton>(MTrans, "Content/closeBtn");
        HelpBtn = Utils.FindObj<FUIButton>(MTrans, "Content/helpBtn");
        timeLabel = Utils.FindObj<FUILabel>(MTrans, "Content/time");

        CommonItem = ViewInfo.DicGet("Item");
        kikiPrankAward = ViewInfo.DicGet("KikiPrankAward");
        CommonGetAward = ViewInfo.DicGet("GetAwardView");
        titlePrefab = ViewInfo.DicGet("UserTitle");
        rulePrefab = ViewInfo.DicGet("KikiRule");

        PointsBoxItem = Utils.FindObj<Transform>(PointsRoot, "pointsRoot/itemTemp");
        AddTimesBtn = Utils.FindObj<FUIButton>(StartRoot, "add");
        PlayGame = Utils.FindObj<FUIButton>(StartRoot, "get");
        DialogoLabel = Utils.FindObj<FUILabel>(DialogoRoot, "handleTips");
        ResidueTimes = Utils.FindObj<UILabel>(StartRoot, "residueTimes");
        costNum = Utils.FindObj<FUILabel>(StartRoot, "value");
        CostIcon = Utils.FindObj<FUITexture>(StartRoot, "icon");
        MyPoints = Utils.FindObj<FUILabel>(PointsRoot, "myPoints");
        pointsProgress = Utils.FindObj<FUIProgress>(PointsRoot, "pointsRoot/progress");
        CanGetPointsLabel = Utils.FindObj<UILabel>(MTrans, "Content/awardRoot/points");

        PointsScrollView = Utils.FindObj<UIScrollView>(PointsRoot, "pointsRoot");
        PointsGrid = Utils.FindObj<UIGrid>(PointsRoot, "pointsRoot/grid");
        awardScrollView = Utils.FindObj<UIScrollView>(MTrans, "Content/awards");
        awardTable = Utils.FindObj<UITable>(MTrans, "Content/awards/Table");

        // The panel is hidden here, and Start only makes it visible once the loads it tracks have
        // finished.
        SetManuallyFinish();
        viewPanel = gameObject.GetComponent<UIPanel>();
        if(viewPanel) viewPanel.AlphaVisible = false;
        // combiner counts the texture loads begun in Start. Its completion call runs Finish.
        combiner = new AsyncCombiner();
    }

    /// <summary>
    /// Runs after Awake, so every widget looked up there is ready. The five texture loads each take
    /// a handle from combiner, and the view only reports finished once every handle has been
    /// released.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        effect.gameObject.SetActive(false);

        dialoDictionary = Config.getConfig<KikiPrankSayConfig>();
        PlayGame.OnClickCallback = OnClickChange;
        CloseBtn.OnClickCallback = (go) =>
        {
            CloseAndDispatchFullView();
        };
        combiner.AddCompletionCall(Finish);
        // AsyncCombiner here is the base class's member, not the local combiner. When it exists,
        // showing the panel waits for it to complete; otherwise the panel is shown at once.
        if(AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                viewPanel.AlphaVisible = true;
            });
        }else
        {
            viewPanel.AlphaVisible = true;
        }
        {
            var handle = combiner.CreateAsyncHandle();
            BgTexture.load("BgTexture/bg_kikiPrank", () =>
            {
                handle.Finish();
            }, true);
        }
        {
            var handle = combiner.CreateAsyncHandle();
            RoleTexture.load("Activity/kiki", () =>
            {
                handle.Finish();
            }, true);
        }
        {
            var handle = combiner.CreateAsyncHandle();
            RoleTexOpen.load("Activity/kikiOpen", () =>
            {
                handle.Finish();
            }, true);
        }
        {
            var handle = combiner.CreateAsyncHandle();
            titleTexture.load("Activity/title/KikiPrank", () =>
            {
                handle.Finish();
            }, true);
        }
        {
            var handle = combiner.CreateAsyncHandle();
            arrowTexture.load("Activity/arrows", () =>
            {
                handle.Finish();
            }, true);
        }

        // Stones cannot be clicked until a shuffle finishes.
        SetStoneBtnEnable(false);

        AddTimesBtn.OnClickCallback = OnClickAddTimes;
        HelpBtn.OnClickCallback = ClickHelpBtn;

        // A global ActivityMainRefresh event, such as a server push, refreshes the counters,
        // awards and box states without rebuilding the boxes.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ActivityMainRefresh, (args) =>
        {
            CallServerBackRefresh();
        });

        // The activity end time is its start time plus its operation time, and SetTimes compares
        // the current time against it.
        openTime = STime.ConvertLongDateTime(KikiPrankModel.inst.Actdata.startTime + KikiPrankModel.inst.Actdata.operationTime);
        SetTimes();

        // Both arrays have three slots, so StoneRoot is expected to have exactly three children.
        // stonespPos keeps each stone's starting world position so ResetStaredState can put it
        // back. stones is reordered during the shuffle.
        stonespPos = new Vector3[3];
        stones = new Transform[3];
        for (int i = 0; i < StoneRoot.childCount; i++)
        {
            stones[i] = StoneRoot.GetChild(i);
            stonespPos[i] = stones[i].position;
            stones[i].GetComponent<FUIButton>().OnClickCallback = OnClickStone;

            StoneRoot.GetChild(i).GetComponent<FUITexture>().load("Activity/KikiStoneNormal");
            StoneRoot.GetChild(i).Find("tag").GetComponent<FUITexture>().load("Activity/KikiStoneSelect");
        }
        // moveIndex holds the two slots swapping this step. pointTemp holds their starting x
        // values and the midpoint between them.
        moveIndex = new int[2];
        pointTemp = new float[3];
        startMove = false;
    }

    /// <summary>
    /// Motion tuning: standSpeed is the base horizontal speed in local units per second. a and b
    /// are the ellipse half-axes set by PerMoveInit. upOrDown picks which stone arcs up. keepTime
    /// doubles the speed when the outer two stones swap.
    /// </summary>
    private float standSpeed = 500;
    private float a = 2;
    private float b = 1;
    private int upOrDown = 1;
    private bool startMove = false;
    private float keepTime = 1;

    private float[] pointTemp;
    private int[] moveIndex;

    /// <summary>
    /// Shuffle settings copied in by moveStone. exchangeTime counts the swaps still to run and is
    /// decremented in Update.
    /// </summary>
    private float exchangeTime;
    private float speedMultiple;
    private float waitTime;

    private FUITexture BgTexture;
    private FUITexture RoleTexture;
    private FUITexture RoleTexOpen;
    private FUITexture titleTexture;
    private FUITexture arrowTexture;
    private FUIButton CloseBtn;
    private FUIButton HelpBtn;
    private FUIButton AddTimesBtn;
    private FUIButton PlayGame;
    private FUILabel timeLabel;
    private Transform DialogoRoot;
    private FUILabel DialogoLabel;
    private Transform HandleTips;
    private Transform StartRoot;
    private UILabel ResidueTimes;
    private FUILabel costNum;
    private FUITexture CostIcon;
    private FUILabel MyPoints;
    private FUIProgress pointsProgress;
    private UILabel CanGetPointsLabel;

    private UIScrollView PointsScrollView;
    private UIGrid PointsGrid;
    private UIScrollView awardScrollView;
    private UITable awardTable;
  
    private Vector3[] stonespPos;
    private Transform[] stones;

    /// <summary>
    /// Filled with the three slot pairs in Awake; no code in this class reads it.
    /// </summary>
    private List<int[]> StoneList = new List<int[]>();

    /// <summary>
    /// Maps a points-box id to its spawned GameObject so RefreshBox can update one box without
    /// rebuilding the grid.
    /// </summary>
    private Dictionary<string, GameObject> pointsBoxDictionary = new Dictionary<string, GameObject>();

    Transform MTrans;
    Transform PointsRoot;
    Transform StoneRoot;
    Transform TitleRoot;
    Transform CommonItem;
    Transform effect;
    Transform kikiPrankAward;
    Transform CommonGetAward;
    Transform PointsBoxItem;
    Transform titlePrefab;
    Transform rulePrefab;

    /// <summary>
    /// time counts up to the next speech bubble, and timer counts up to the next one-second
    /// countdown refresh.
    /// </summary>
    int currentIndex;

    float time = 0;

    Dictionary<string, ConfigData> dialoDictionary;

    DateTime openTime;
    UIPanel viewPanel;
    AsyncCombiner combiner;

    float timer;

    /// <summary>
    /// While a swap is running, both stones move toward each other along opposite halves of an
    /// ellipse. With standSpeed 500, speedMultiple 1 and keepTime 1, each moves 500 units per
    /// second. When the idle game is not shuffling, it updates the countdown and shows random
    /// speech bubbles instead.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (startMove)
        {
            float xA = stones[moveIndex[0]].localPosition.x + standSpeed * speedMultiple * keepTime * Time.deltaTime;
            float xB = stones[moveIndex[1]].localPosition.x - standSpeed * speedMultiple * keepTime * Time.deltaTime;
            stones[moveIndex[0]].localPosition = new Vector3(xA, GetY(xA - pointTemp[2], upOrDown));
            stones[moveIndex[1]].localPosition = new Vector3(xB, GetY(xB - pointTemp[2], -upOrDown));

            // Finishing is judged by the first stone only. It moves in +x, so this assumes the
            // lower slot index lies to the left. Both stones snap exactly to each other's start,
            // with y reset to 0, so rounding error does not build up over many swaps.
            if (stones[moveIndex[0]].localPosition.x >= pointTemp[1])
            {
                stones[moveIndex[0]].localPosition = new Vector3(pointTemp[1], 0, 0);
                stones[moveIndex[1]].localPosition = new Vector3(pointTemp[0], 0, 0);

                // Swapping the references keeps stones[] indexed by slot position rather than by
                // object, so the next RandomMove reads the right start positions.
                Transform temp = stones[moveIndex[0]];
                stones[moveIndex[0]] = stones[moveIndex[1]];
                stones[moveIndex[1]] = temp;
                startMove = false;
                // exchangeTime is decremented after a swap, so even a count of zero or one
                // produces exactly one swap. Later swaps wait waitTime seconds and are then queued
                // through SetTimeout.
                if (--exchangeTime > 0)
                {
                    SetTimeout.add(waitTime, () =>
                    {
                        RandomMove();
                    });
                }
                else
                {
                    // Last swap done: the role goes back to its closed image, the stones become
                    // clickable and the UI lock set by moveStone is released.
                    RoleTexOpen.gameObject.SetActive(false);
                    RoleTexture.gameObject.SetActive(true);

                    SetStoneBtnEnable(true);
                    LockUI(false, this + " -> Update", 2f);
                }
            }

        }
        else
        {
            // Both counters only advance while no shuffle is running, so the countdown label
            // pauses during the animation.
            time += Time.deltaTime;

            timer += Time.deltaTime;
            if (timer >= 1)
            {
                timer = 0;
                SetTimes();
            }
            if (time >= 3)
            {
                // While a bubble is showing, time keeps growing, and this early return skips the
                // rest of Update. HideDialogo then resets time, so the next bubble comes 3 s after
                // the previous one hides.
                if (DialogoRoot.gameObject.activeSelf) return;
                else DialogoRoot.gameObject.SetActive(true);
                // The Random.Range upper bound is exclusive, so keys run from "1" to the config
                // count. A key that is missing just leaves the previous text in place.
                int index = UnityEngine.Random.Range(1, dialoDictionary.Count + 1);
                ConfigData tempData = null;
                dialoDictionary.TryGetValue(index.ToString(), out tempData);
                if (tempData != null)
                {
                    DialogoLabel.setText((tempData as KikiPrankSayConfig).desc);
                }
                DelayRun(1.5f, HideDialogo);
            }
        }
    }

    /// <summary>
    /// Once the current time passes openTime, the label shows the activity-over text. Until then it
    /// shows the end time through STime.TimeFormatConversion. Nothing is written if the model has
    /// no activity data.
    /// </summary>
    void SetTimes()
    {
        DateTime nowTime = STime.getNowDateTime();
        if (KikiPrankModel.inst.Actdata != null)
        {
            if (nowTime > openTime)
            {
                timeLabel.setText(Lang.get("KikiPrank_actOver"));
            }
            else
            {
                TimeSpan tsp = openTime - nowTime;
                timeLabel.setText(Lang.get("Event_end_time") + STime.TimeFormatConversion(openTime, null));
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        pointsBoxDictionary.Clear();
    }

    /// <summary>
    /// 隐藏说话框
    /// </summary>
    void HideDialogo()
    {
        if (DialogoRoot) DialogoRoot.gameObject.SetActive(false);
        time = 0;
    }

    /// <summary>
    /// Opens the rules panel as a child of this view.
    /// </summary>
    private void ClickHelpBtn(GameObject go)
    {
        var instance = GetWidgets<KikiPrankRules>(rulePrefab, transform);
    }

    /// <summary>
    /// 增加次数
    /// </summary>
    /// <param name="go"></param>
    void OnClickAddTimes(GameObject go)
    {
        ShowBuyView();
    }

    /// <summary>
    /// Two paths. If the remaining buyable count (max minus bought) is zero or less, a
    /// single-button notice is shown. Otherwise a confirm box shows the currency cost, and only the
    /// button with type 1 sends the purchase.
    /// </summary>
    void ShowBuyView()
    {
        if (KikiPrankModel.inst.CurrentMaxBuyTimes - KikiPrankModel.inst.CurrentBuyedTimes <= 0)
        {
            MessageBoxInfo info = new MessageBoxInfo();
            info.content = Lang.get("tips_noTimes");
            info.btns = Lang.get("sureSpace");
            GlobalEvent.dispatch(eEventName.MessageBoxShow, info);
            return;
        }
        MessageBoxInfo info1 = new MessageBoxInfo();
        info1.content = Lang.get("KikiPrank_buyTimesTips", new string[] { KikiPrankModel.inst.PlayGameCost[0].mItemData.baseData.name });
        info1.tip = Lang.get("KIkiPrank_residueTimes", new string[] { (KikiPrankModel.inst.CurrentMaxBuyTimes - KikiPrankModel.inst.CurrentBuyedTimes).ToString() });
        info1.btns = Lang.get("cancelOrSure");
        info1.conditionIconType = Def.GoodsResType.rmb;
        info1.conditionNum = "X" + KikiPrankModel.inst.CurrentBuyCost;
        info1.conditionLabel = Lang.get("cost");
        info1.callback = (type, args) =>
        {
            // 确定按钮
            if (type == 1)
            {
                GameNetBase.getNet<KikiPrankNet>().BuyPlayTimes(KikiPrankModel.inst.Actdata.id, (msg) =>
                {
                    // On a successful purchase, the local money, bag and bought count are updated
                    // to match, with no reload from the server. A reply of r_ok with any other msg
                    // shows the limit tip, and a reply other than r_ok is ignored.
                    if (msg.Cmd.Equals("r_ok"))
                    {
                        ErlType er1 = msg.getValue("msg");
                        if (er1.getValueString().Equals("ok"))
                        {
                            // 购买成功
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, KikiPrankModel.inst.CurrentBuyCost);
                            BagModel.inst.AddItem(KikiPrankModel.inst.PlayGameCost[0].mItemData.sid, 1);
                            KikiPrankModel.inst.CurrentBuyedTimes++;
                            SetAllTimesShow();
                        }
                        else
                        {
                            // 失败
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("KikiPrank_buy_time_limit"));
                        }
                    }
                });
            }
        };
        GlobalEvent.dispatch(eEventName.MessageBoxShow, info1);
    }

    /// <summary>
    /// Order matters. SetPointsInfo reverses the model's box list in place, and
    /// SetPointsBoxPosition reverses it back a frame later, after the grid has been positioned.
    /// Each OnShow also adds a new title bar under TitleRoot, showing three currency types.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        SetCurrentAwards();
        SetPointsInfo();
        SetAllTimesShow();
        ResetStaredState();

        var userObj = NGUITools.AddChild(TitleRoot.gameObject, titlePrefab.gameObject);
        var title = userObj.AddComponent<CommonUserTittle>();
        title.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);
        title.OnSetItemPosition(new Vector3(-35.2f, 0f, 0f), new Vector3(-309.6f, 0f, 0f), new Vector3(240f, 0f, 0f));

        StartCoroutine(DelayNextFrameRun(() => 
        {
            SetPointsBoxPosition();
        }));
        combiner.RefreshAsyncHandles();
    }
    /// <summary>
    /// The play ticket is the first entry of PlayGameCost. The add button is shown only when the
    /// bag has no such item, and the label then reads 0. The points text and progress bar are
    /// refreshed here too.
    /// </summary>
    void SetAllTimesShow()
    {
        AwardData data = KikiPrankModel.inst.PlayGameCost[0];
        CostIcon.load(data.mItemData.baseData.icon);
        ItemData item = BagModel.inst.GetItemBySid(data.mItemData.sid);
        if (item != null)
        {
            ResidueTimes.text = Lang.get("KikiPrank_residuePartake", new string[] { item.count.ToString() });
            AddTimesBtn.gameObject.SetActive(false);
        }
        else
        {
            ResidueTimes.text = Lang.get("KikiPrank_residuePartake", new string[] { "0" });
            AddTimesBtn.gameObject.SetActive(true);
        }
        costNum.text = "x" + data.mCount;
        MyPoints.text = Lang.get("KikiPrank_myPoints", new string[] { KikiPrankModel.inst.MyPoints.ToString() });
        pointsProgress.SetValue(KikiPrankModel.inst.GetProgressCurValue());
    }

    /// <summary>
    /// Clears and rebuilds the award preview for the next correct guess at 0.9 scale. The UITable
    /// is then flagged to lay out its children again.
    /// </summary>
    void SetCurrentAwards()
    {
        CanGetPointsLabel.text = Lang.get("KikiPrank_Points", new string[] { KikiPrankModel.inst.CurrentCanGetPoints.ToString() });
        Utils.clearChild(awardTable.transform);
        for (int i = 0; i < KikiPrankModel.inst.CurrentCanGetDatas.Count; i++)
        {
            GameObject itemobj = NGUITools.AddChild(awardTable.gameObject, CommonItem.gameObject);
            InitstanceObj(itemobj, KikiPrankModel.inst.CurrentCanGetDatas[i], 0.9f);
        }
        awardTable.repositionNow = true;
    }

    /// <summary>
    /// Reverses the model's list in place before spawning, so the grid is built in reverse model
    /// order. Each box is named by its id, which WaitActivityCenter uses to find it. Dictionary.Add
    /// throws if two infos share an id.
    /// </summary>
    void SetPointsInfo()
    {
        int currentTargetPoints = 0;
        pointsBoxDictionary.Clear();
        KikiPrankModel.inst.KikiPointsInfos.Reverse();
        for (int i = 0; i < KikiPrankModel.inst.KikiPointsInfos.Count; i++)
        {
            KikiPointsInfo info = KikiPrankModel.inst.KikiPointsInfos[i];
            if (currentTargetPoints <= info.targetPoints)
            {
                currentTargetPoints = info.targetPoints;
            }
            GameObject temp = NGUITools.AddChild(PointsGrid.gameObject, PointsBoxItem.gameObject);
            temp.SetActive(true);
            temp.name = info.id;
            SetPointsBoxState(temp, info);
            pointsBoxDictionary.Add(info.id, temp);
        }
        PointsGrid.repositionNow = true;
        // The progress bar is 105 units wide per box and its maximum equals the box count, so each
        // box covers one unit of progress. For example, 6 boxes give a width of 630 and a max of
        // 6.
        pointsProgress.GetComponent<UISprite>().width = 105 * KikiPrankModel.inst.KikiPointsInfos.Count;
        pointsProgress.SetMaxValue(KikiPrankModel.inst.KikiPointsInfos.Count);
        pointsProgress.SetValue(KikiPrankModel.inst.GetProgressCurValue());
    }

    /// <summary>
    /// 刷新宝箱状态
    /// </summary>
    void RefreshPointsBoxState()
    {
        for (int i = 0; i < KikiPrankModel.inst.KikiPointsInfos.Count; i++)
        {
            KikiPointsInfo info = KikiPrankModel.inst.KikiPointsInfos[i];
            RefreshBox(info);
        }
    }

    /// <summary>
    /// Ids with no spawned box are skipped quietly.
    /// </summary>
    void RefreshBox(KikiPointsInfo kikiPoints)
    {
        GameObject tempObj = null;
        pointsBoxDictionary.TryGetValue(kikiPoints.id, out tempObj);
        if (tempObj != null) SetPointsBoxState(tempObj, kikiPoints);
    }

    /// <summary>
    /// Sets a box's look and replaces its click handler to match one of three states. If claimed,
    /// clicking shows a tip. If the target is above MyPoints, clicking previews the award. If the
    /// target is reached but unclaimed, the box shows a red dot and an effect, and clicking claims
    /// it. Because the handler is assigned rather than added, refreshing never stacks handlers.
    /// </summary>
    void SetPointsBoxState(GameObject box, KikiPointsInfo info)
    {
        FUIButton but = box.transform.GetComponent<FUIButton>();
        box.transform.Find("open").gameObject.SetActive(info.get);
        box.transform.Find("close").gameObject.SetActive(!info.get);
        box.transform.Find("red").gameObject.SetActive(false);
        box.transform.Find("effect").gameObject.SetActive(false);
        box.transform.Find("point").GetComponent<UISprite>().spriteName = info.get ? "point_red_3" : "point_green_3";
        box.transform.Find("points").GetComponent<FUILabel>().setText(Lang.get("KikiPrank_targetPoints", new string[] { info.targetPoints.ToString() }));
        if (info.get)
        {
            but.OnClickCallback = (go) =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("KikiPrank_awardHasGet"));
            };
        }
        else if (info.targetPoints > KikiPrankModel.inst.MyPoints)
        {
            but.OnClickCallback = (go) =>
            {
                var instance = GetWidgets<KikiPrankAwardView>(kikiPrankAward, this.transform);
                instance.InitWidgets(info);
            };
        }
        else
        {
            box.transform.Find("red").gameObject.SetActive(true);
            box.transform.Find("effect").gameObject.SetActive(true);
            // The ShaderQueue is added only once per box, so repeated refreshes do not stack
            // components. It is tied to the closed sprite with offset -1.
            if (box.transform.Find("effect").GetComponent<ShaderQueue>() == null)
            {
                ShaderQueue sd = box.transform.Find("effect").gameObject.AddComponent<ShaderQueue>();
                sd.Target = box.transform.Find("close").GetComponent<UISprite>();
                sd.Offset = -1;
                sd.IsAll = true;
            }
            but.OnClickCallback = (go) =>
            {
                GameNetBase.getNet<KikiPrankNet>().GetPointsAward(KikiPrankModel.inst.Actdata.id, StringKit.toInt(info.id), (msg) =>
                {
                    if (msg.Cmd.Equals("r_ok"))
                    {
                        // The box is marked claimed as soon as r_ok arrives, whatever form the
                        // payload takes. A string payload is a localized tip key. An array payload
                        // is a list of awards, and in that case the box refreshes only after the
                        // award popup closes.
                        info.get = true;
                        ErlType er = msg.getValue("msg");
                        if (er is ErlString)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get(er.getValueString()));
                            RefreshBox(info);
                        }
                        else if (er is ErlArray)
                        {
                            ErlArray arr = er as ErlArray;
                            List<AwardData> tempAwardData = new List<AwardData>();
                            for (int i = 0; i < arr.Value.Length; i++)
                            {
                                tempAwardData.Add(new AwardData((arr.Value[i] as ErlArray)));
                            }
                            var instance = GetWidgets<CommonGetAwardView>(CommonGetAward, this.transform);
                            instance.ShowAwards(tempAwardData, () =>
                            {
                                RefreshBox(info);
                            });
                        }
                    }
                });
            };
        }
    }

    /// <summary>
    /// Runs a frame after SetPointsInfo and reverses the shared list back to its original order. It
    /// then centres the grid on the first unclaimed box in that order. If every box is claimed,
    /// nothing scrolls.
    /// </summary>
    void SetPointsBoxPosition()
    {
        List<KikiPointsInfo> infos = KikiPrankModel.inst.KikiPointsInfos;
        infos.Reverse();
        for (int i = 0; i < infos.Count; i++)
        {
            if (!infos[i].get)
            {
                StartCoroutine(WaitActivityCenter(infos[i].id));
                return;
            }
        }
    }

    /// <summary>
    /// 主动调用服务器请求刷新或推送刷新
    /// </summary>
    void CallServerBackRefresh()
    {
        SetAllTimesShow();
        SetCurrentAwards();
        RefreshPointsBoxState();
    }

    /// <summary>
    /// Clicks are blocked by turning off each stone's BoxCollider. The hint object is shown or
    /// hidden along with them.
    /// </summary>
    void SetStoneBtnEnable(bool flag)
    {
        for (int i = 0; i < StoneRoot.childCount; i++)
        {
            StoneRoot.GetChild(i).GetComponent<BoxCollider>().enabled = flag;
        }
        HandleTips.gameObject.SetActive(flag);
    }

    /// <summary>
    /// 重置初始时图标状态
    /// </summary>
    void ResetStaredState(bool allHide = false)
    {
        // With allHide, only the tags are hidden, ready for a shuffle. Otherwise the tag on
        // sibling 1 is shown and every stone returns to its saved position. stones[] is reset to
        // sibling order, undoing the reordering done during the shuffle.
        if (allHide)
        {
            for (int i = 0; i < StoneRoot.childCount; i++) StoneRoot.GetChild(i).Find("tag").gameObject.SetActive(false);
        }
        else
        {
            StoneRoot.GetChild(1).Find("tag").gameObject.SetActive(true);
            for (int i = 0; i < StoneRoot.childCount; i++)
            {
                StoneRoot.GetChild(i).position = stonespPos[i];
                stones[i] = StoneRoot.GetChild(i);
            }
        }
    }

    /// <summary>
    /// 实例化预设
    /// </summary>
    /// <param name="temp"></param>
    /// <param name="award"></param>
    /// <param name="size"></param>
    void InitstanceObj(GameObject temp, AwardData award, float size, AsyncCombiner.AsyncHandle handle = null)
    {
        // The optional handle is released once the item has loaded, so a caller can track it with
        // an AsyncCombiner. The calls in this class pass none.
        CommonItem script = temp.transform.GetScript<CommonItem>();
        ItemUtils.LoadAwardItem(script, award, new GeneralCommonInfo { C_IsClick = true, C_Size = size, C_Scroll = true }, (o, info) =>
        {
            if (handle != null)
                handle.Finish();
        });
    }

    /// <summary>
    /// 点击石头进行选择
    /// </summary>
    /// <param name="go"></param>
    void OnClickStone(GameObject go)
    {
        // Stones are disabled straight away to stop a double guess. result is 0 when the clicked
        // stone has a "mark" child and 1 otherwise. The server receives it, and 0 later picks the
        // win effect.
        SetStoneBtnEnable(false);

        int result = 1;
        if (go.transform.Find("mark") == null) result = 1;
        else result = 0;

        GameNetBase.getNet<KikiPrankNet>().CallServerResults(KikiPrankModel.inst.Actdata.id, result, (msg) =>
        {
            if (msg.Cmd.Equals("r_ok"))
            {
                // One ticket is removed locally on any r_ok reply, to match the server.
                BagModel.inst.RemoveItem(KikiPrankModel.inst.PlayGameCost[0].mItemData.sid, 1);
                ErlType er = msg.getValue("msg");
                // A string reply changes only the ticket count; no points or awards follow from
                // it, and the view returns to its starting state.
                if (er is ErlString)
                {
                    ResetStaredState();
                    StartRoot.gameObject.SetActive(true);
                    CallServerBackRefresh();
                }
                else
                {
                    // The list payload has two parts. Entry 0 is [points gained, award list].
                    // Entry 1 is the next round's [swap count, speed, wait time, points available,
                    // award list], stored in the model for the next OnClickChange and for
                    // SetCurrentAwards.
                    ErlList arr = er as ErlList;
                    ErlArray arr1 = arr.Value[0] as ErlArray;
                    KikiPrankModel.inst.MyPoints += StringKit.toInt(arr1.Value[0].getValueString());
                    ErlArray arr2 = arr1.Value[1] as ErlArray;
                    List<AwardData> awardData = new List<AwardData>();
                    ErlArray stoneData;
                    ErlList taskData;

                    for (int i = 0; i < arr2.Value.Length; i++)
                    {
                        awardData.Add(new AwardData((arr2.Value[i] as ErlArray)));
                    }

                    stoneData = arr.Value[1] as ErlArray;
                    KikiPrankModel.inst.CurrentChangeCount = StringKit.toInt(stoneData.Value[0].getValueString());
                    KikiPrankModel.inst.CurrentChangeSpeed = StringKit.toInt(stoneData.Value[1].getValueString());
                    KikiPrankModel.inst.CurrentChangeWaitTime = StringKit.toInt(stoneData.Value[2].getValueString());
                    KikiPrankModel.inst.CurrentCanGetPoints = StringKit.toInt(stoneData.Value[3].getValueString());
                    KikiPrankModel.inst.CurrentCanGetDatas.Clear();
                    taskData = stoneData.Value[4] as ErlList;
                    for (int i = 0; i < taskData.Value.Length; i++)
                    {
                        KikiPrankModel.inst.CurrentCanGetDatas.Add(new AwardData((taskData.Value[i] as ErlArray)));
                    }

                    // Sibling 1 is the stone tagged at round start. Its "effect" child marks where
                    // the answer is. The popup sequence runs only after the light effect has
                    // played for 1 s, or at once if that effect object is missing.
                    Transform effectRoot = GetRightStone();
                    CallBack call = () =>
                    {
                        // 解锁界面
                        LockUI(false, this + " -> OnClickStone", 2f);
                        // 选中时显示外框
                        if (effectRoot != null)
                        {
                            effectRoot.parent.Find("tag").gameObject.SetActive(true);
                        }
                        // Waits 0.2 s so the revealed tag is seen before the popup. Closing the
                        // popup resets the stones, shows the start controls and refreshes the
                        // counters.
                        DelayRun(0.2f, () =>
                        {
                            var instance = GetWidgets<CommonGetAwardView>(CommonGetAward, this.transform);
                            if (result == 0)
                            {
                                instance.ChangeEffect("Gongxihuode/GuessWin");
                            }
                            else
                            {
                                instance.ChangeEffect("Gongxihuode/GuessError");
                            }
                            instance.ShowAwards(awardData, () =>
                            {
                                if (effectRoot != null) effectRoot.parent.Find("tag").gameObject.SetActive(false);
                                ResetStaredState();
                                StartRoot.gameObject.SetActive(true);
                                CallServerBackRefresh();
                            });
                        });
                    };
                    // 锁定界面
                    LockUI(true, this + " -> OnClickStone", 1f);
                    // 显示光点特效
                    if (effectRoot != null)
                    {
                        effectRoot.gameObject.SetActive(true);
                        Loader.getUIEffect("Kiki/Kiki_guang", go.transform, (dobj) =>
                        {
                            DelayRun(1f, () =>
                            {
                                effectRoot.gameObject.SetActive(false);
                                call();
                            });
                        });
                    }
                    else
                    {
                        call();
                    }
                }
            }
        });
    }

    /// <summary>
    /// The shuffle moves positions and reorders stones[] but never the hierarchy, so sibling 1 is
    /// still the stone tagged at round start wherever it ended up.
    /// </summary>
    Transform GetRightStone()
    {
        return StoneRoot.GetChild(1).Find("effect");
    }

    /// <summary>
    /// The UI stays locked until Update finishes the last swap.
    /// </summary>
    public void moveStone(int exchangeTime, float speedMultiple, float waitTime)
    {
        this.exchangeTime = exchangeTime;
        this.speedMultiple = speedMultiple;
        this.waitTime = waitTime;

        RandomMove();
        LockUI(true, this + " -> moveStone", 1f);
    }

    void RandomMove()
    {
        // Random.value is in [0,1], so randomIndex runs from 0 to 10. The slot equal to
        // randomIndex % 3 stays still and the other two swap, listed in ascending order. For
        // example, 7 gives a still slot of 1, a pair of {0,2}, and upOrDown -1 because 7 is odd.
        int randomIndex = (int)(UnityEngine.Random.value * 10);
        int firstIndex = randomIndex % 3;
        int my = 0;
        for (int i = 0; i < 3; i++)
        {
            if (i != firstIndex)
            {
                moveIndex[my++] = i;
            }
        }
        upOrDown = randomIndex % 2 == 0 ? 1 : -1;
        PerMoveInit();
    }

    /// <summary>
    /// Sets up an ellipse whose major axis joins the two stones. For example, starts at -200 and
    /// 200 give a midpoint of 0, a = 200 and b ≈ 133.3, so the stones cross 133.3 units apart in y
    /// at the middle. Slots 0 and 2 are twice as far apart, so keepTime 2 keeps that swap's
    /// duration the same as a neighbour swap.
    /// </summary>
    void PerMoveInit()
    {
        pointTemp[0] = stones[moveIndex[0]].localPosition.x;
        pointTemp[1] = stones[moveIndex[1]].localPosition.x;
        pointTemp[2] = pointTemp[0] + (pointTemp[1] - pointTemp[0]) / 2;
        a = Mathf.Abs(pointTemp[0] - pointTemp[1]) / 2;
        b = a * 2 / 3;
        if ((moveIndex[1] - moveIndex[0]) == 2)
        {
            keepTime = 2;
        }
        else
        {
            keepTime = 1;
        }
        startMove = true;
    }

    /// <summary>
    /// Solves the ellipse x²/a² + y²/b² = 1 for y, with x measured from the midpoint: y = b·sqrt(1
    /// − x²/a²). At x = ±a this gives 0, and at x = 0 it gives ±b. The Abs keeps the square root
    /// defined when a frame overshoots past ±a before Update snaps the stone. The sign picks the
    /// upper or lower arc.
    /// </summary>
    float GetY(float x, int upOrDown)
    {
        float aa = a * a;
        float bb = b * b;
        float y = (aa * bb - bb * x * x) / aa;
        float result = Mathf.Sqrt(Mathf.Abs(y));
        return upOrDown * result;
    }

    /// <summary>
    /// With no plays left this opens the buy prompt instead. Otherwise it hides the tags and start
    /// controls, shows the open-mouth role image and starts the shuffle with the model's current
    /// settings.
    /// </summary>
    void OnClickChange(GameObject go)
    {
        if (KikiPrankModel.inst.CurrentResidueTimes <= 0)
        {
            ShowBuyView();
            return;
        }
        ResetStaredState(true);
        StartRoot.gameObject.SetActive(false);

        RoleTexOpen.gameObject.SetActive(true);
        RoleTexture.gameObject.SetActive(false);

        moveStone(KikiPrankModel.inst.GetCurrrentChangeInfo.Count, KikiPrankModel.inst.GetCurrrentChangeInfo.SpeedMultiple, KikiPrankModel.inst.GetCurrrentChangeInfo.WaitTime);
    }

    /// <summary>
    /// Yielding an int in a Unity coroutine waits one frame, not five. The box is found by name,
    /// which SetPointsInfo set to its id.
    /// </summary>
    IEnumerator WaitActivityCenter(string id)
    {
        if (string.IsNullOrEmpty(id))
            yield break;
        yield return 5;
        Transform actMenu = PointsGrid.transform.Find(id);

        Transform cenTrans = GetCenterTransform(actMenu);
        if (cenTrans != null)
        {
            CenterOnTransform(cenTrans);
        }
    }

    /// <summary>
    /// 获取需要居中显示的宝箱
    /// </summary>
    /// <param name="trans"></param>
    /// <returns></returns>
    Transform GetCenterTransform(Transform trans)
    {
        // The list is reversed before indexing. With five boxes or fewer, no centring happens.
        // Otherwise the index is kept between 2 and count−3, so two boxes stay on each side. For
        // example, with 8 boxes, index 0 centres on entry 2, 7 on entry 5, and 4 on itself. A box
        // not found gives −1, which falls through to return trans.
        List<Transform> trans1 = PointsGrid.GetChildList();
        trans1.Reverse();
        int index = trans1.IndexOf(trans);
        int listCount = trans1.Count;
        if (listCount <= 5) return null;
        else
        {
            if (index >= 2 && index < listCount - 2)
            {
                return trans;
            }
            else if (index >= 0 && index < 2)
            {
                return trans1[2];
            }
            else if (index >= listCount - 2)
            {
                return trans1[listCount - 3];
            }
            return trans;
        }
    }

    /// <summary>
    /// Moves the panel so the box's local point lands at the panel origin. Axes the scroll view
    /// cannot move keep their current value. SpringPanel animates the move with strength 6.
    /// </summary>
    private void CenterOnTransform(Transform trans)
    {
        if (trans == null) return;
        Vector3 target = -PointsScrollView.panel.cachedTransform.InverseTransformPoint(trans.position);
        if (!PointsScrollView.canMoveHorizontally) target.x = PointsScrollView.panel.cachedTransform.localPosition.x;
        if (!PointsScrollView.canMoveVertically) target.y = PointsScrollView.panel.cachedTransform.localPosition.y;
        SpringPanel.Begin(PointsScrollView.panel.cachedGameObject, target, 6f);
    }

}
