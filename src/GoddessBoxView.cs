/*
 * Shows a popup for opening one reward box that belongs to a bounty entry, and handles the open
 * request and its result. OpenBox receives the bounty data, fills the cost and remaining-count
 * labels, builds the guaranteed and possible reward grids through LoadAward, and sends a skip
 * request. OnOpen checks the remaining count and RMB balance, asks for confirmation when the open
 * costs something, and sends the open request. On success it updates the model, plays the open
 * effect and after a delay shows an award popup; closing that popup restores the labels and
 * rebuilds the grids. Init must run before OpenBox, because it resolves every widget field.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Def;

public class GoddessBoxView : BaseViewWidgets {
    private GameObject titleEffect;
    private FUIButton cancel;
    private FUIButton open;
    private FUILabel cost;
    private FUILabel num;
    private UIGrid mustGainTable;
    private UIGrid possibleGainTable;

    private UIScrollView mPossScrollView;
    private UIScrollView mMustScrollView;

    /// <summary>
    /// Set by OpenBox. When true, closing the popup also instantiates AthenaBoxView under the root
    /// view.
    /// </summary>
    private bool IsAthenaBoxCall = false;

    /// <summary>
    /// closeClickHandler sets this to true. Once it is set, Refresh and JumpRefresh close the view
    /// instead of refreshing it.
    /// </summary>
    public bool IsJump = false;

    private GameObject mBoxTx;
    private GameObject mBox;

    private Transform Item;
    private Transform GetAwardView;
    /// <summary>
    /// Current snapshot that every label and grid reads. It is replaced from the model after a
    /// successful open and in Refresh, so OpenBox must supply it before Refresh dereferences
    /// bountData.Bount.
    /// </summary>
    private GuardAthenBountData bountData;
    private CallBack CloseCall;
    /// <summary>
    /// Award popup that is currently shown, or null. GetAwardCloseBack clears it.
    /// </summary>
    private CommonGetAwardView getAward;

    public override void Init() {
        base.Init();
        titleEffect = this.transform.Find("Content/name").gameObject;
        mBox = transform.Find("Content/bx").gameObject;
        mBoxTx = transform.Find("Content/BoxTx").gameObject;
        cancel = this.find<FUIButton>(transform, "Content/cancel");
        open = this.find<FUIButton>(transform, "Content/open");
        cost = this.find<FUILabel>(transform, "Content/cost/val");
        num = this.find<FUILabel>(transform, "Content/num/val");
        mustGainTable = this.find<UIGrid>(transform, "Content/mustGain/awards/Table");
        mMustScrollView = this.find<UIScrollView>(transform, "Content/mustGain/awards");
        possibleGainTable = this.find<UIGrid>(transform, "Content/possibleGain/awards/Table");
        mPossScrollView = this.find<UIScrollView>(transform, "Content/possibleGain/awards");
        // Prefab templates from the root view's dictionary. LoadAward instantiates Item, and
        // OnOpen instantiates GetAwardView.
        Item = RootView.ViewInfo.TransfDic["Item"];
        GetAwardView = RootView.ViewInfo.TransfDic["GetAward"];
        // The closed box starts visible and the open effect starts hidden. OnOpen swaps them, and
        // the delayed step in ResetAwards swaps them back.
        mBox.SetActive(true);
        mBoxTx.SetActive(false);
        // Points the inherited close hook at closeClickHandler, so that hook runs the same flag,
        // red-point and AthenaBoxView steps as the cancel button.
        CloseCallBack = (GameObject go) => { closeClickHandler(); };
    }

    protected override void Start() {
        base.Start();
        cancel.OnClickCallback = (arg0) => closeClickHandler();
        open.OnClickCallback = (arg0) => OnOpen();
        // OnOpen and the recharge prompts hide the title effect, and this event shows it again.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GuardAthenaGoddessEffectShow, OnGoddessEffectShow);
    }

    public void Refresh() {
        // Closes an award popup that is still open and first clears its callback, so
        // GetAwardCloseBack does not rebuild grids on a view that is refreshing or closing.
        if (getAward) {
            getAward.CloseCallBack = null;
            getAward.Close();
        }
        if (IsJump) {
            Close();
            return;
        }
        // Re-reads the entry from the model by its bounty key, so the labels reflect changes made
        // elsewhere.
        bountData = GuardAthenaModel.inst.GetBountData(bountData.Bount);
        cost.text = "x " + bountData.AthenaBox.Cost;
        num.text = bountData.AthenaBox.Num.ToString();
        InitMustGain();
        InitPossibleGain();
    }

    /// <summary>
    /// Runs the same award-popup and IsJump handling as Refresh, but reloads no data.
    /// </summary>
    public void JumpRefresh() {
        if (getAward) {
            getAward.CloseCallBack = null;
            getAward.Close();
        }
        if (IsJump) {
            Close();
            return;
        }
    }

    /// <summary>
    /// Entry point. closeCall is stored and runs from OnClose. SetSkipAthenaBox comes last, once
    /// the labels and grids are filled.
    /// </summary>
    public void OpenBox(GuardAthenBountData bount, CallBack closeCall = null, bool isAthenaBox = false) {
        CloseCall = closeCall;
        bountData = bount;
        cost.text = "x " + bountData.AthenaBox.Cost;
        num.text = bountData.AthenaBox.Num.ToString();
        IsAthenaBoxCall = isAthenaBox;
        InitMustGain();
        InitPossibleGain();
        SetSkipAthenaBox(bountData);
    }

    void InitMustGain() {
        //设置内容
        Utils.clearChild(mustGainTable.transform);
        int OpenNum = bountData.AthenaBox.OpenedNum;
        if (OpenNum >= bountData.AthenaBox.BaseData.mustGain.Length) {
            OpenNum = bountData.AthenaBox.BaseData.mustGain.Length - 1;
        }
        // Guaranteed rewards are a tier per open count. Past the last tier the last one repeats:
        // with 3 tiers and OpenedNum 5, tier index 2 is shown.
        // A tier is one award, split as possibleGain's entries are: {type, id, count}.
        string[] gain = bountData.AthenaBox.BaseData.mustGain[OpenNum];
        LoadAward(gain[0], gain[1], gain[2], mustGainTable);
        // Reposition lays out the new cells, and ResetPosition scrolls the list back to its start.
        mustGainTable.Reposition();
        mMustScrollView.ResetPosition();
    }

    void InitPossibleGain() {
        //设置内容
        Utils.clearChild(possibleGainTable.transform);
        // Adds one cell per possibleGain entry, in configuration order, each split as {type, id,
        // count}.
        for (int i = 0; i < bountData.AthenaBox.BaseData.possibleGain.Length; i++) {
            string type = bountData.AthenaBox.BaseData.possibleGain[i][0];
            string id = bountData.AthenaBox.BaseData.possibleGain[i][1];
            string count = bountData.AthenaBox.BaseData.possibleGain[i][2];
            LoadAward(type, id, count, possibleGainTable);
        }
        possibleGainTable.Reposition();
        mPossScrollView.ResetPosition();
    }

    /// <summary>
    /// The type code selects the cell kind. Type 1 is an item looked up by id, and type 2 is a role
    /// looked up by id with no count. Types 3, 4 and 8 are money, rmb and coinAthena resources that
    /// use only count.
    /// </summary>
    private void LoadAward(string type, string id, string count, UIGrid parent) {
        CommonItem item = GetWidgets<CommonItem>(Item, parent.transform);
        // int.Parse throws a FormatException if type is not an integer string.
        if (int.Parse(type) == 1) {
            ItemConfig itemCfg = GameConfig.get<ItemConfig>(id);
            item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() {
                I_ItemCfg = itemCfg,
                I_Num = Utils.StrToInt(count),
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.8f,
                I_Drop = ActivityModel.inst.DoubleDropCheckItem(itemCfg, SDrop.PathType.GuardAthena)
            }, (go) => {
                // Names the finished cell "type/id", for example "1/1001". It also sets
                // repositionNow so the grid lays out again once the cell has loaded.
                go.name = type + "/" + id;
                parent.repositionNow = true;
            });
        } else if (int.Parse(type) == 3) {
            item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(GoodsResType.money,
                                count, true) { C_IsClick = true, C_Scroll = true, C_Size = 0.8f }, (go) => {
                                    go.name = type + "/" + id;
                                    parent.repositionNow = true;
                                });
        } else if (int.Parse(type) == 8) {
            item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(GoodsResType.coinAthena,
                                count, true) { C_IsClick = true, C_Scroll = true, C_Size = 0.8f }, (go) => {
                                    go.name = type + "/" + id;
                                    parent.repositionNow = true;
                                });
        } else if (int.Parse(type) == 4) {
            item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(GoodsResType.rmb,
                                count, true) { C_IsClick = true, C_Scroll = true, C_Size = 0.8f }, (go) => {
                                    go.name = type + "/" + id;
                                    parent.repositionNow = true;
                                });
        } else if (int.Parse(type) == 2) {
            RoleConfig _Config = GameConfig.get<RoleConfig>(id);
            item.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo() {
                R_RoleCfg = _Config,
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.8f
            }, (go) => {
                go.name = type + "/" + id;
                parent.repositionNow = true;
            });
        }
    }

    private void OnOpen() {
        // First gate: no opens left. The message box offers a privilege button, and choice 1 opens
        // recharge page 1 if the recharge function is unlocked; otherwise it shows a tip.
        if (bountData.AthenaBox.Num <= 0) {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo {
                content = Lang.get("NumOverTips"),
                btns = Lang.get("checkPrivilegBtn"),
                callback = delegate (int type, object[] args1) {
                    if (type == 1) {
                        if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge)) {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] {
                                Lang.get("openCharge"), Vector3.zero
                            });
                        } else {
                            // Hides the title effect while recharge is shown. The
                            // GuardAthenaGoddessEffectShow event brings it back.
                            titleEffect.gameObject.SetActive(false);
                            ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                        }
                    }
                }
            });
            return;
        } else if (UserInfoModel.inst.RMB < bountData.AthenaBox.Cost) {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo {
                btns = Lang.get("cancelOrRecharge"),
                content = Lang.get("storeNotEnoughRMB3"),
                callback = delegate (int type, object[] args) {
                    if (type == 1) {
                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge)) {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]
                            {
                                Lang.get("openCharge"), Vector3.zero
                            });
                        } else {
                            titleEffect.gameObject.SetActive(false);
                            ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                        }
                    }
                }
            });
            return;
        }
        // Wraps the request in a closure so it can run directly or after the spend confirmation.
        CallBack dosth = () => {

            // Cancel stays disabled during the request so the popup cannot close mid-request. It
            // is enabled again on failure or in GetAwardCloseBack.
            cancel.isEnabled = false;
            GameNetBase.getNet<GuardAthenaNet>().OpenBox(Utils.StrToInt(bountData.AthenaBox.Id), (msg) => {
                // Success needs both an "r_ok" command and an ErlArray payload. Each element of
                // the payload is an ErlArray that is parsed into an AwardData.
                if (msg.Cmd.Equals("r_ok") && msg.getValue("msg") is ErlArray) {
                    ErlArray array = (ErlArray)msg.getValue("msg");
                    List<AwardData> awards = new List<AwardData>();
                    for (int i = 0; i < array.Value.Length; i++) {
                        awards.Add(new AwardData((ErlArray)array.Value[i]));
                    }
                    // After the server confirms, the cost is deducted locally and bountData is
                    // replaced with the model's updated entry.
                    UserInfoModel.inst.UseMoneyByType(GoodsResType.rmb, bountData.AthenaBox.Cost);
                    bountData = GuardAthenaModel.inst.OpenAthenaBox(bountData.Bount);
                    Audio.PlaySound("EffectUI/common_box_open", Def.AudioSoundType.UI.GetHashCode());
                    mBoxTx.SetActive(true);
                    mBox.SetActive(false);
                    // Open stays disabled while the open effect plays.
                    open.isEnabled = false;
                    // The 1.3 s delay lets the open effect play. The Unity `this` check skips the
                    // rest if the view was destroyed during the delay.
                    DelayRun(1.3f, () => {
                        if (this) {
                            titleEffect.gameObject.SetActive(false);
                            getAward = GetWidgets<CommonGetAwardView>(GetAwardView, RootView.transform);
                            getAward.ShowAwards(awards, GetAwardCloseBack);
                            // The hint text uses the updated OpenedNum from the replaced
                            // bountData.
                            getAward.SetTips(Lang.get("goddessBoxOpenHint", bountData.AthenaBox.OpenedNum.ToString()), new Vector3(0, 120, 0));
                            getAward.ChangeTips(26, false, UILabel.Effect.Outline, Color.white, Color.white,
                                            Color.white, Color.black);
                            open.isEnabled = true;
                        }
                    });
                } else {
                    cancel.isEnabled = true;
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("ServerError") + msg.toJsonString() });
                }
            });
        };
        // Only a positive cost asks for RMB spend confirmation. A free open runs immediately.
        if (bountData.AthenaBox.Cost > 0)
            GameUtils.RmbConsumeDoubleTips(bountData.AthenaBox.Cost, dosth);
        else
            dosth();
    }

    private void GetAwardCloseBack() {
        getAward = null;
        titleEffect.gameObject.SetActive(true);
        // A negative remaining count is shown as 0, so -1 displays "0".
        int NotOpenNum = bountData.AthenaBox.Num;
        if (bountData.AthenaBox.Num <= 0) NotOpenNum = 0;
        cost.GetComponent<FUILabel>().text = "x " + bountData.AthenaBox.Cost;
        num.GetComponent<FUILabel>().text = NotOpenNum.ToString();
        // Rebuilds the grids because the guaranteed tier follows OpenedNum, which changed with
        // this open.
        ResetAwards();
        open.isEnabled = true;
        cancel.isEnabled = true;
    }

    /// <summary>
    /// Updates only the two labels from the current bountData, with the same clamp to 0.
    /// </summary>
    public void onRefresh() {
        int NotOpenNum = bountData.AthenaBox.Num;
        if (bountData.AthenaBox.Num <= 0) {
            NotOpenNum = 0;
        }
        cost.GetComponent<FUILabel>().text = "x " + bountData.AthenaBox.Cost;
        num.GetComponent<FUILabel>().text = NotOpenNum.ToString();
    }

    private void ResetAwards() {
        if (null != mustGainTable) {
            // Iterates from the last child to the first, because DestroyImmediate removes each
            // child at once and would shift the indices of a forward loop.
            for (int i = mustGainTable.transform.childCount - 1; i >= 0; i--) {
                DestroyImmediate(mustGainTable.transform.GetChild(i).gameObject);
            }
        }
        if (null != possibleGainTable) {
            for (int i = possibleGainTable.transform.childCount - 1; i >= 0; i--) {
                DestroyImmediate(possibleGainTable.transform.GetChild(i).gameObject);
            }
        }
        // After 0.2 s the grids are rebuilt and the closed box is shown again.
        DelayRun(0.2f, () => {
            InitMustGain();
            InitPossibleGain();
            mBox.SetActive(true);
            mBoxTx.SetActive(false);
        });
    }

    private void closeClickHandler() {
        // Clears the cancel callback so further clicks do nothing while the view closes.
        cancel.OnClickCallback = null;
        IsJump = true;
        if (IsAthenaBoxCall) {
            // The returned widget is not used; the call exists to create AthenaBoxView under the
            // root.
            AthenaBoxView mAthenaBoxView = RootView.GetWidgets<AthenaBoxView>(RootView.ViewInfo.DicGet("AthenaBoxView"),RootView.transform);
        }
        // Updates the red point on the GuardAthenaView module view when one exists.
        GuardAthenaView view = Facade.getModuleView<GuardAthenaController, GuardAthenaView>();
        if (view != null)
            view.CheckAthenaBoxRedPoint();
        Close();
    }

    void SetSkipAthenaBox(GuardAthenBountData bountData) {
        // Sends a SkipBox request only when the entry is not marked as skipped. An "ok" reply
        // marks the entry as skipped in the model. The parameter hides the field of the same name.
        if (!bountData.AthenaBox.Skip) {
            GameNetBase.getNet<GuardAthenaNet>().SkipBox(Utils.StrToInt(bountData.AthenaBox.Id), (msg) => {
                ErlString str = msg.getValue("msg") as ErlString;
                if (str.getValueString().Equals("ok")) {
                    GuardAthenaModel.inst.SkipAthenaBox(bountData.Bount);
                }
            });
        }
    }

    private void OnGoddessEffectShow(params object[] args) {
        titleEffect.gameObject.SetActive(true);
    }

    /// <summary>
    /// After the base close logic, runs the callback that was passed to OpenBox, if one was given.
    /// </summary>
    protected override void OnClose() {
        base.OnClose();
        if (CloseCall != null)
            CloseCall();
    }
}
