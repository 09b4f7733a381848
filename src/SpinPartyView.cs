/*
 * Drives a pair-matching board event screen: sixteen face-down cards in a grid of four per row,
 * where each server-confirmed flip costs one step and two flips with the same award id collect
 * both cards and grant the award. Awake and Start read the SpinPartyModel singleton, wire the
 * buttons and build the award list and the board. RefreshView rebuilds the board from
 * model.GettedIndex and model.ChooseOne, while OnClickSpin, CheckBoard, GetAward and
 * iTweenRotation handle a single flip and its timed animations, sharing the model, the boardState
 * lock array and chooseOnePos. GetAwardTipsView is a short-lived popup that GetAward creates and
 * feeds through InitData before its Start runs.
 */
using System.Collections.Generic;
using UnityEngine;
using Lorbebex;
using BattleSystem;
using static Def;

public class SpinPartyView : BaseView
{
    [ViewComponentBindAttribute(AbsolutePath = "UserTitle")]
    public Transform UserTitle;
    [ViewComponentBindAttribute(AbsolutePath = "Lock")]
    public GameObject Lock;
    [ViewComponentBindAttribute(AbsolutePath = "AwardTips")]
    public Transform AwardTips;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUIButton UI_Help;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUIButton UI_Shop;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUIButton UI_Log;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public GameObject UI_ResetTips;
    [ViewComponentBindAttribute(ParentPath = "Content/TimeBG/")]
    public FUILabel UI_Time;

    // 棋盘
    [ViewComponentBindAttribute(ParentPath = "Content/BoardView/")]
    public GameObject UI_BoardItem;
    [ViewComponentBindAttribute(ParentPath = "Content/BoardView/")]
    public GameObject UI_DecorateItem;
    [ViewComponentBindAttribute(ParentPath = "Content/BoardView/")]
    public Transform UI_DecorateGrid;
    [ViewComponentBindAttribute(ParentPath = "Content/BoardView/")]
    public Transform UI_BoardGrid;

    [ViewComponentBindAttribute(ParentPath = "Content/Explain/")]
    public FUILabel UI_Desc;
    [ViewComponentBindAttribute(ParentPath = "Content/Explain/")]
    public GameObject UI_AwardItem;
    [ViewComponentBindAttribute(ParentPath = "Content/Explain/")]
    public Transform UI_AwardGrid;

    [ViewComponentBindAttribute(ParentPath = "Content/RemainStep/")]
    public FUILabel UI_Steps;
    [ViewComponentBindAttribute(ParentPath = "Content/RemainStep/")]
    public FUIButton UI_BuyStep;
    [ViewComponentBindAttribute(ParentPath = "Content/RemainStep/")]
    public FUILabel UI_FreeNum;
    [ViewComponentBindAttribute(ParentPath = "Content/RemainStep/")]
    public FUIButton UI_Reset;
    [ViewComponentBindAttribute(ParentPath = "Content/RemainStep/")]
    public FUILabel UI_Cost;

    /// <summary>
    /// Shared singleton state: steps, reset counts, collected cells and the first card of the
    /// current pair all live here, so a rebuild of the board reads its truth from the model.
    /// </summary>
    private SpinPartyModel model;
    /// <summary>
    /// Board size; RefreshView, SetDecorate and IsShowTips all treat the board as sixteen cells
    /// numbered 1 to 16 in rows of four.
    /// </summary>
    private int boardCount = 16;

    /// <summary>
    /// Template for item icons; public because GetAwardTipsView reaches it through its view
    /// reference to build its own item.
    /// </summary>
    public GameObject comItem;
    /// <summary>
    /// Transform of the first card flipped in the current pair, so the second flip can animate or
    /// flip back both cards.
    /// </summary>
    private Transform chooseOnePos;
    /// <summary>
    /// Per-cell lock indexed by board index minus one; true while a mismatched card is showing and
    /// then turning back, so clicks on it are ignored.
    /// </summary>
    private bool[] boardState;
    /// <summary>
    /// Countdown component, added to the time label only on the first SetSurplusTime call and
    /// reused afterwards.
    /// </summary>
    private MissYarnRestTime mOver;



    protected override void Awake()
    {
        base.Awake();
        model = SpinPartyModel.inst;
        boardState = new bool[boardCount];
        // The common item template is looked up once here and reused for every item widget the
        // view and its popup create.
        comItem = ViewInfo.TransfDic["CommonItem"].gameObject;
    }

    protected override void Start()
    {
        base.Start();
        // When the event is closed the view still wires its buttons and builds itself, but after
        // 0.2 seconds it shows the event-over tip and closes.
        if (!model.IsOpen)
        {
            DelayRun(0.2f, () =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PandoraBox_actIsOver"));
                CloseAndDispatchFullView();
            });

        }
        else
            SetSurplusTime();

        UI_Reset.OnClickCallback = ClickReset;
        UI_BuyStep.OnClickCallback = ClickBuyStep;
        UI_Log.OnClickCallback = ClickLog;
        UI_Close.OnClickCallback = (GameObject go) => { CloseAndDispatchFullView(); };
        UI_Help.OnClickCallback = (GameObject go) =>
        {
            var help = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("Help"), transform);
            var data = Config.getConfig<SpinPartyHelpCfg>();
            help.SetData(data);
        };
        UI_Shop.OnClickCallback = (GameObject go) =>
        {
            // The shop contents come from the server first; the shop widget is only created in the
            // reply callback, with this view passed along.
            GameNetBase.getNet<SpinPartyNet>().GetShop((award) =>
            {
                var shop = GetWidgets<SpinPartyShopView>(ViewInfo.DicGet("Shop"), transform);
                shop.InitData(award, this);

            });
        };
        // The user title bar shows three currencies: rmb, money and ScoreCoin, the last being the
        // score that collected pairs add to.
        var userTitle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], UserTitle);
        userTitle.OnSetLabelType(GoodsResType.rmb, GoodsResType.money, GoodsResType.ScoreCoin);
        InitView();
    }

    private void ClickLog(GameObject arg0)
    {
        GameNetBase.getNet<SpinPartyNet>().LookLog(ShowLogWidget);
    }
    private void ShowLogWidget(List<AwardLogInfo> infos)
    {
        // Reuses a log widget that is already shown and only creates one when none is found, so
        // repeated clicks refresh one log instead of stacking several.
        var w = (LotteryLogWidget)GetShowedWidgets(typeof(LotteryLogWidget).Name, false);
        if (w == null)
        {
            GetWidgets<LotteryLogWidget>("YearGift/PacketmessageView",
                (widget) =>
                {
                    widget.InitView(infos, Lang.get("SpinParty_Tips26"));

                }, transform, false);
        }
        else
        {
            w.InitView(infos, Lang.get("SpinParty_Tips26"));
        }
    }

    private void ClickBuyStep(GameObject arg0)
    {
        // Affordability is checked against the first buy option before the dialog opens; the
        // second option is checked again separately when its button is pressed.
        if (UserInfoModel.inst.RMB >= model.BuyData[0].sonsume)
        {
            GetWidgets<SpinPartyBoxTipsView>("SpinParty/SpinPartyBoxTipsView", (v) =>
            {
                v.InitData(eBoxTipsType.buy);
                v.AddEvent(eEventName.Click, OnClickBuyBtn, false, false);
            }, transform, true);
        }
        else
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = Lang.get("cancelOrRecharge"),
                content = Lang.get("storeNotEnoughRMB3"),
                callback = (int type, object[] args) =>
                {
                    // In the cancel-or-recharge box, type 1 is the recharge choice; it only opens
                    // recharge when that feature is unlocked, otherwise it shows a tip.
                    if (type == 1)
                    {
                        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge) == false)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            return;
                        }

                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                    }
                }
            });
        }
    }

    private void OnClickBuyBtn(object[] args)
    {
        // Click events arrive as object arrays: element 0 is the dialog that raised them and
        // element 1 names the pressed button.
        var v = (SpinPartyBoxTipsView)args[0];
        var pararm = args[1].ToString();
        if (v.type == eBoxTipsType.buy)
        {
            // Btn1 buys with the first BuyData entry and Btn2 with the second; the bool passed to
            // BuyStep tells the server which one, and each reply deducts the matching cost locally
            // before refreshing the step label.
            if (pararm == "Btn1")
            {
                GameNetBase.getNet<SpinPartyNet>().BuyStep(false, () =>
                {
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.rmb, -model.BuyData[0].sonsume);
                    RefreshStep();
                });
            }
            else if (pararm == "Btn2")
            {
                if (UserInfoModel.inst.RMB < model.BuyData[1].sonsume)
                {

                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("cancelOrRecharge"),
                        content = Lang.get("storeNotEnoughRMB3"),
                        callback = (int type, object[] arg) =>
                        {
                            if (type == 1)
                            {
                                if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge) == false)
                                {
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                    return;
                                }

                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                            }
                        }
                    });
                }
                else
                {
                    // Only reached when the player holds at least BuyData[1].sonsume rmb, so the
                    // local deduction cannot take the balance below zero.
                    GameNetBase.getNet<SpinPartyNet>().BuyStep(true, () =>
                    {
                        UserInfoModel.inst.AddMoneyByType(GoodsResType.rmb, -model.BuyData[1].sonsume);
                        RefreshStep();
                    });
                }
            }
        }
    }

    private void ClickReset(GameObject arg0)
    {
        // Resets stop once FreeResetNum reaches MaxResetNum; for example with a maximum of 3, the
        // fourth attempt only shows a tip.
        if (model.FreeResetNum >= model.MaxResetNum)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips15"));
            return;
        }
        GetWidgets<SpinPartyBoxTipsView>("SpinParty/SpinPartyBoxTipsView", (v) =>
        {
            v.InitData(eBoxTipsType.reset);
            v.AddEvent(eEventName.Click, OnClickBoxBtn, false, false);
        }, transform, true);

    }

    private void OnClickBoxBtn(object[] args)
    {
        var pararm = args[1].ToString();
        // Only Btn2 of the reset dialog confirms; any other button does nothing here.
        if (pararm == "Btn2")
        {
            // Stops coroutines still running on this view before the board is rebuilt.
            StopAllCoroutines();
            GameNetBase.getNet<SpinPartyNet>().Reset(() =>
            {
                // After the server confirms, the local reset state is cleared to match: no first
                // card, no collected cells, a fresh lock array, and the used-reset counter goes up
                // by one before the board is redrawn.
                model.FreeResetNum++;

                UI_FreeNum.text = Lang.get("SpinParty_Tips14", model.FreeResetNum, model.MaxResetNum);
                model.ChooseOne = null;
                model.GettedIndex = new List<int>();
                boardState = new bool[boardCount];
                RefreshView();
            });
        }
    }

    // 查看公告列表奖励
    private void LookAwardTips(GameObject obj, bool b)
    {
        // Used as a press handler: b is true while the entry is held, which fills and shows the
        // tip, and false on release, which hides it.
        if (b)
        {
            AwardTips.gameObject.SetActive(true);
            // The entry's GameObject name is its index into model.ShowAward, as set in InitView.
            var data = model.ShowAward[obj.name.ToInt()];
            var t = AwardTips.Find("root/Award");
            GameUtils.TransfClearChilds(t);
            // An entry is treated as either a prop award, shown through an item widget with its
            // score in the description, or a skill award, shown with one of two icons; the icon
            // sprite is hidden for props by setting its alpha to 0.
            if (data.propAward != null)
            {
                AwardTips.Find("root/Icon").GetComponent<UISprite>().alpha = 0;
                AwardTips.Find("root/Name").GetComponent<FUILabel>().text = GetAwardName(data.propAward);
                AwardTips.Find("root/Desc").GetComponent<FUILabel>().text = Lang.get("SpinParty_Tips24", data.scoreAward.mCount);

                // 道具奖励
                var item = GetWidgets<CommonItem>(comItem.transform, t);
                ItemUtils.LoadAwardItem(item, data.propAward, new GeneralCommonInfo() { C_Size = 0.8f, C_ShowNum = false });
            }
            else if (data.skillAward != null)
            {
                AwardTips.Find("root/Icon").GetComponent<UISprite>().alpha = 1;
                if (data.skillAward.id == "active_rotate_party_add_open_times")
                {
                    AwardTips.Find("root/Icon").GetComponent<UISprite>().spriteName = "steps";
                    AwardTips.Find("root/Name").GetComponent<FUILabel>().text = Lang.get("SpinParty_Tips22");
                    AwardTips.Find("root/Desc").GetComponent<FUILabel>().text = Lang.get("SpinParty_Tips36", data.skillAward.count);
                }
                else if (data.skillAward.id == "active_rotate_party_double_point")
                {
                    AwardTips.Find("root/Icon").GetComponent<UISprite>().spriteName = "fanbei";
                    AwardTips.Find("root/Name").GetComponent<FUILabel>().text = Lang.get("SpinParty_Tips23");
                    AwardTips.Find("root/Desc").GetComponent<FUILabel>().text = Lang.get("SpinParty_Tips37", data.skillAward.count, data.skillAward.bei);
                }
            }
        }
        else
            AwardTips.gameObject.SetActive(false);
    }
    private string GetAwardName(AwardData data)
    {
        // Display name for a prop award's tip: the two currency types use fixed language keys,
        // props use their item name, and any other type gives an empty name.
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                return Lang.get("goodsResTypeName3");
            case AwardType.rmb:
                return Lang.get("goodsResTypeName4");
            case AwardType.prop:
                return data.mItemData.baseData.name;
            default:
                return string.Empty;
        }
    }

    // 消失 显示 重置 说明
    private void IsShowTips()
    {
        // The reset hint appears once every cell has been collected, that is when GettedIndex
        // holds sixteen or more entries.
        if (model.GettedIndex.Count >= boardCount)
            UI_ResetTips.SetActive(true);
        else
            UI_ResetTips.SetActive(false);
    }

    private void InitView()
    {
        // 礼包道具列表
        UI_Desc.text = model.AwardDesc;
        // The cost label shows the first buy option only, prefixed with "X".
        UI_Cost.text = "X" + model.BuyData[0].sonsume;
        UI_FreeNum.text = Lang.get("SpinParty_Tips14", model.FreeResetNum, model.MaxResetNum);

        for (int i = 0; i < model.ShowAward.Count; i++)
        {
            // Each award entry is named by its index so LookAwardTips can map a press back to
            // model.ShowAward.
            var obj = GameUtils.AddChild(UI_AwardItem, UI_AwardGrid);
            obj.SetActive(true);
            obj.name = i.ToString();
            // Prop entries show the score and an item widget with the skill icon hidden; other
            // entries clear the score text and let SetSkillIcon pick their icon.
            if (model.ShowAward[i].propAward != null)
            {
                SetSkillIcon(model.ShowAward[i], obj, true);
                obj.transform.Find("Score").GetComponent<FUILabel>().text = "+" + model.ShowAward[i].scoreAward.mCount;
                // 道具奖励
                var item = GetWidgets<CommonItem>(comItem.transform, obj.transform);
                ItemUtils.LoadAwardItem(item, model.ShowAward[i].propAward, new GeneralCommonInfo() { C_Size = 0.8f, C_ShowNum = false });
            }
            else
            {
                obj.transform.Find("Score").GetComponent<FUILabel>().text = string.Empty;
                SetSkillIcon(model.ShowAward[i], obj);
            }
            UIEventListener.Get(obj).onPress = LookAwardTips;
        }
        // Asks the UI grid to lay out the new children, since they were all added in this pass.
        UI_AwardGrid.GetComponent<UIGrid>().repositionNow = true;

        // 棋盘方格 背景问号状态
        RefreshView();
    }
    public void RefreshStep()
    {
        UI_Steps.text = Lang.get("SpinParty_Tips1", model.Steps);
    }
    private void RefreshView()
    {

        // The board is fully torn down and rebuilt each time, which is why Reset only needs to
        // clear the model before calling this.
        GameUtils.TransfClearChilds(UI_BoardGrid);
        GameUtils.TransfClearChilds(UI_DecorateGrid);
        UI_Steps.text = Lang.get("SpinParty_Tips1", model.Steps);
        // Cells are numbered from 1, so each name and click index is the board index the server
        // and GettedIndex use, and boardState is read at index minus one.
        for (int i = 1; i < boardCount + 1; i++)
        {
            var obj = GameUtils.AddChild(UI_BoardItem, UI_BoardGrid);
            obj.gameObject.SetActive(true);
            obj.name = i.ToString();
            // The Tx objects on Root and Icon are hidden on every rebuild; GetAward shows them for
            // a collected pair.
            obj.transform.Find("Root/Tx").gameObject.SetActive(false);
            obj.transform.Find("Icon/Tx").gameObject.SetActive(false);

            SetDecorate(i);

            if (!model.GettedIndex.Contains(i))
            {
                Transform root = obj.transform.Find("Root");
                root.Find("Score").GetComponent<FUILabel>().text = string.Empty;
                // A cell matching model.ChooseOne is the first card of an unfinished pair, so it
                // is shown face up again with its contents filled in after 0.1 seconds.
                if (model.ChooseOne != null && model.ChooseOne.boardIndex == i)
                {
                    iTweenRotation(obj, false, model.ChooseOne, false, false);
                    chooseOnePos = obj.transform;
                    DelayRun(0.1f, () =>
                    {
                        if (model.ChooseOne.propAward != null)
                        {
                            CommonItem item = GetWidgets<CommonItem>(comItem.transform, root);
                            ItemUtils.LoadAwardItem(item, model.ChooseOne.propAward, new GeneralCommonInfo() { C_Size = 0.9f, C_IsClick = true });
                            root.Find("Score").GetComponent<FUILabel>().text = "+" + model.ChooseOne.scoreAward.mCount;
                        }

                        SetSkillIcon(model.ChooseOne, obj);
                    });

                }
                else
                {
                    // Every other uncollected cell is drawn face down with an empty icon.
                    SetSkillIcon(model.ChooseOne, obj, true);
                    iTweenRotation(obj, false, null);
                }
                // The click handler reads the cell index back from the object's name.
                obj.GetComponent<FUIButton>().OnClickCallback = (goo) => { OnClickSpin(obj, root, obj.name.ToInt()); };
            }
            else
            {
                // Collected cells skip the click handler and use the none branch of
                // iTweenRotation, which swaps to Bg1 and hides their contents.
                iTweenRotation(obj, false, null, true);
                SetSkillIcon(null, obj, true);
            }
        }
        UI_BoardGrid.GetComponent<UIGrid>().repositionNow = true;
        UI_DecorateGrid.GetComponent<UIGrid>().repositionNow = true;
        // Ends by refreshing the step label and the reset hint from the model.
        RefreshStep();
        IsShowTips();

    }
    /// <summary>
    /// Adds one decoration per cell: R is hidden on the right-hand column (i divisible by 4), B on
    /// the bottom row (i above 12), and Point shows only when both are shown. For example i = 6
    /// shows all three, i = 8 hides R and Point, and i = 14 hides B and Point.
    /// </summary>
    private void SetDecorate(int i)
    {
        var obj = GameUtils.AddChild(UI_DecorateItem, UI_DecorateGrid);
        obj.gameObject.SetActive(true);
        if (i % 4 == 0)
        {
            obj.transform.Find("R").gameObject.SetActive(false);
            obj.transform.Find("Point").gameObject.SetActive(false);
        }
        else
        {
            obj.transform.Find("R").gameObject.SetActive(true);
            obj.transform.Find("Point").gameObject.SetActive(true);
        }

        if (i > 12)
        {
            obj.transform.Find("B").gameObject.SetActive(false);
            obj.transform.Find("Point").gameObject.SetActive(false);
        }
        else
        {
            obj.transform.Find("B").gameObject.SetActive(true);
            if (i % 4 == 0)
                obj.transform.Find("Point").gameObject.SetActive(false);
            else
                obj.transform.Find("Point").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Sets a card's skill icon and its score text; data may be null only when none is true,
    /// because the none check comes first and skips reading data.
    /// </summary>
    private void SetSkillIcon(BoardAwardData data, GameObject go, bool none = false)
    {
        go.transform.Find("Icon").gameObject.SetActive(true);
        // A hidden icon keeps its GameObject active but sets its alpha to 0 and clears the score
        // text.
        if (none || data.skillAward == null)
        {
            go.transform.Find("Icon").GetComponent<UISprite>().alpha = 0;
            go.transform.Find("Icon/Score").GetComponent<FUILabel>().text = string.Empty;
        }
        else if (data.skillAward.id == "active_rotate_party_add_open_times")
        {
            go.transform.Find("Icon").GetComponent<UISprite>().alpha = 1;
            go.transform.Find("Icon").GetComponent<UISprite>().spriteName = "steps";
            go.transform.Find("Icon/Score").GetComponent<FUILabel>().text = "+" + data.scoreAward.mCount;
        }
        else if (data.skillAward.id == "active_rotate_party_double_point")
        {
            go.transform.Find("Icon").GetComponent<UISprite>().alpha = 1;
            go.transform.Find("Icon").GetComponent<UISprite>().spriteName = "fanbei";
            go.transform.Find("Icon/Score").GetComponent<FUILabel>().text = "+" + data.scoreAward.mCount;
        }

    }

    // 点击方格
    private void OnClickSpin(GameObject parent, Transform root, int index)
    {
        // Guards run before any server call: no steps left shows a tip, and clicks on the pending
        // first card, a collected cell or a cell still locked by a flip-back are ignored.
        if (model.Steps <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips2"));
            return;
        }
        if ((model.ChooseOne != null && model.ChooseOne.boardIndex == index) || model.GettedIndex.Contains(index) || boardState[index - 1])
            return;

        // Steps are only decremented and the board only updated after the server answers with the
        // card's data.
        GameNetBase.getNet<SpinPartyNet>().SpinBoard(index, (data) =>
        {
            model.Steps--;
            RefreshStep();
            CheckBoard(parent, root, data);
        });

    }
    // 显示得到信息
    private void CheckBoard(GameObject parent, Transform root, BoardAwardData data)
    {
        // Three outcomes: no pending card makes this the first of a pair; a pending card with the
        // same awardId collects both cells and grants the award; a different awardId flips both
        // cards back and clears the pending card.
        if (model.ChooseOne == null)
        {
            iTweenRotation(parent, false, data);
            ShowItem(parent, root, data);
            model.ChooseOne = data;
            chooseOnePos = parent.transform;
        }
        else if (model.ChooseOne.awardId == data.awardId)
        {
            iTweenRotation(parent, false, data);
            ShowItem(parent, root, model.ChooseOne);
            // Both board indexes join GettedIndex, so RefreshView and OnClickSpin treat these
            // cells as collected from now on.
            model.GettedIndex.Add(data.boardIndex);
            model.GettedIndex.Add(model.ChooseOne.boardIndex);
            //  play effect
            GetAward(chooseOnePos, parent.transform, data);
            model.ChooseOne = null;
        }
        else if (model.ChooseOne.awardId != data.awardId)
        {
            iTweenRotation(parent, true, data);
            // The pending card is passed with one set to true so it is not flipped in again, only
            // scheduled to turn back, while the new card flips in first.
            iTweenRotation(chooseOnePos.gameObject, true, model.ChooseOne, false, true);
            ShowItem(parent, root, data);
            model.ChooseOne = null;
        }
    }

    /// <summary>
    /// 翻牌成功获取奖励
    /// </summary>
    /// <param name="t1">格子1</param>
    /// <param name="t2">格子2</param>
    /// <param name="data">奖励</param>
    private void GetAward(Transform t1, Transform t2, BoardAwardData data)
    {
        // 道具加在奖励中心
        if (data.propAward != null)
            ItemUtils.AddAward(data.propAward);
        else if (data.skillAward.id == "active_rotate_party_add_open_times")
        {
            // 加步数
            SpinPartyModel.inst.Steps += data.skillAward.count;
            // Refreshed here so the step label reflects the skill reward before the animation
            // finishes.
            RefreshStep();
        }

        // 积分
        UserInfoModel.inst.AddMoneyByType(GoodsResType.ScoreCoin, data.scoreAward.mCount);

        DelayRun(1f, () =>
        {
            t1.Find("Root/Tx").gameObject.SetActive(true);
            t1.Find("Icon/Tx").gameObject.SetActive(true);
            t2.Find("Root/Tx").gameObject.SetActive(true);
            t2.Find("Icon/Tx").gameObject.SetActive(true);


            DelayRun(0.75f, () =>
            {
                IsShowTips();
                t1.Find("Root").gameObject.SetActive(false);
                t1.Find("Bg").gameObject.SetActive(false);
                t1.Find("Bg1").gameObject.SetActive(true);
                t1.Find("Icon").gameObject.SetActive(false);
                t2.Find("Root").gameObject.SetActive(false);
                t2.Find("Bg").gameObject.SetActive(false);
                t2.Find("Bg1").gameObject.SetActive(true);
                t2.Find("Icon").gameObject.SetActive(false);
                // InitData is called right after creation so the popup has its data and view
                // before its Start reads them.
                GetAwardTipsView tips = GetWidgets<GetAwardTipsView>(ViewInfo.TransfDic["GetAwardTips"], this.transform);
                tips.InitData(this, data);
            });
        });
    }
    /// <summary>
    /// Fills a card's face 0.1 seconds after the flip begins. The check treats fewer than three
    /// children under Root as contents not yet built, so the item and icon are created once;
    /// otherwise the existing Root is just shown again. The score text is set in both cases.
    /// </summary>
    private void ShowItem(GameObject parent, Transform root, BoardAwardData data)
    {

        DelayRun(0.1f, () =>
        {
            if (root.transform.childCount < 3)
            {
                if (data.propAward != null)
                {
                    var item = GetWidgets<CommonItem>(comItem.transform, root);
                    ItemUtils.LoadAwardItem(item, data.propAward, new GeneralCommonInfo() { C_Size = 0.9f, C_IsClick = true });
                }
                SetSkillIcon(data, parent);
            }
            else
                root.gameObject.SetActive(true);

            root.Find("Score").GetComponent<FUILabel>().text = "+" + data.scoreAward.mCount;
        });
    }

    /// <summary>
    /// Animates a card and sets its look. Unless one is true, the card is set to 180 degrees on Y
    /// and turned back to zero over 0.8 seconds, with bg_card_1 shown when data is given and
    /// bg_card_0 when not. isRecover turns a shown card back face down; none gives the collected
    /// look.
    /// </summary>
    private void iTweenRotation(GameObject go, bool isRecover, BoardAwardData data, bool none = false, bool one = false)
    {
        if (!one)
        {
            go.transform.Find("Bg").gameObject.SetActive(true);
            go.transform.Find("Bg").GetComponent<UISprite>().spriteName = data == null ? "bg_card_0" : "bg_card_1";
            go.transform.Find("Bg1").gameObject.SetActive(false);
            go.transform.localRotation = Quaternion.Euler(0, 180, 0);
            iTween.RotateTo(go, Vector3.zero, 0.8f);
        }

        if (isRecover)
        {
            // The cell stays locked for about two seconds: one second face up, then a one-second
            // turn back, after which clicks on it are accepted again.
            boardState[data.boardIndex - 1] = true;
            DelayRun(1f, () =>
            {
                go.transform.localRotation = Quaternion.Euler(0, 180, 0);
                iTween.RotateTo(go, Vector3.zero, 1f);
                go.transform.Find("Bg").GetComponent<UISprite>().spriteName = "bg_card_0";
                go.transform.Find("Root").gameObject.SetActive(false);
                SetSkillIcon(data, go, true);
                DelayRun(1, () =>
                {
                    boardState[data.boardIndex - 1] = false;
                });
            });
        }

        if (none)
        {
            go.transform.Find("Bg").gameObject.SetActive(false);
            go.transform.Find("Bg1").gameObject.SetActive(true);
            go.transform.Find("Root").gameObject.SetActive(false);
            go.transform.Find("Icon").gameObject.SetActive(false);
        }
    }



    private void SetSurplusTime()
    {
        // Remaining time is the event's start plus its running time minus the current Unix time;
        // for example start 1000, operationTime 500 and now 1300 leave 200.
        var t = model.ActData.startTime + model.ActData.operationTime - STime.getNowUnixTime();

        // An event already past its end closes the view straight away instead of starting the
        // countdown.
        if (t <= 0)
        {
            CloseShow();
        }
        else
        {
            if (mOver == null)
                mOver = UI_Time.gameObject.AddComponent<MissYarnRestTime>();

            // The countdown receives the remaining time, the per-tick label callback and CloseShow
            // for when time runs out.
            mOver.CheckRest(t, SurplusTimeCallBack, CloseShow, 1);

        }
    }

    private void CloseShow()
    {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PandoraBox_actIsOver"));
        CloseAndDispatchFullView();
    }

    private void SurplusTimeCallBack(long time)
    {
        // The label shows the event's fixed end moment as "yyyy-MM-dd HH:mm"; the time passed in
        // by the countdown is not used.
        UI_Time.text = Lang.get("Event_end_time") + STime.TimeFormatConversion(Utils.UnixTimeToDateTime(model.ActData.startTime + model.ActData.operationTime), "yyyy-MM-dd HH:mm");
    }

    private string GetFormat(long v)
    {
        return string.Format("{0:D2}", v);
    }

}

/// <summary>
/// Popup showing the award just collected: it moves towards position (0, 50, 0) over 1 second,
/// shows the prop or skill icon with its two counts, and closes itself after 1.5 seconds.
/// </summary>
public class GetAwardTipsView : BaseViewWidgets
{
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUILabel UI_Lab1;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUILabel UI_Lab2;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public Transform UI_Award;

    private BoardAwardData data;
    private SpinPartyView view;

    protected override void Start()
    {
        base.Start();
        iTween.MoveTo(gameObject, new Vector3(0, 50, 0), 1f);
        // For a prop, Lab1 is the item count and Lab2 the score; for a skill, Lab1 is the skill
        // count and the sprite is chosen by the skill id.
        if (data.propAward != null)
        {
            UI_Award.GetComponent<UISprite>().spriteName = string.Empty;
            var item = GetWidgets<CommonItem>(view.comItem.transform, UI_Award);
            ItemUtils.LoadAwardItem(item, data.propAward, new GeneralCommonInfo() { C_Size = 0.6f, C_ShowNum = false });

            UI_Lab1.text = "x" + data.propAward.mCount;
            UI_Lab2.text = "x" + data.scoreAward.mCount;

            UI_Award.GetComponent<UISprite>().spriteName = string.Empty;
        }
        else
        {
            if (data.skillAward.id == "active_rotate_party_add_open_times")
                UI_Award.GetComponent<UISprite>().spriteName = "steps";
            else if (data.skillAward.id == "active_rotate_party_double_point")
                UI_Award.GetComponent<UISprite>().spriteName = "fanbei";

            UI_Lab1.text = "x" + data.skillAward.count;
            UI_Lab2.text = "x" + data.scoreAward.mCount;
        }

        DelayRun(1.5f, () =>
        {
            Close();
        });
    }

    /// <summary>
    /// Stores the award and the owning view; Start reads both, so this has to be called before
    /// Start runs.
    /// </summary>
    public void InitData(SpinPartyView view, BoardAwardData data)
    {
        this.data = data;
        this.view = view;
    }

}
