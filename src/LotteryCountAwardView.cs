/// <summary>
/// 累计奖励界面
/// </summary>
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists cumulative lottery-count rewards in a scroll view that recycles its rows. Each row shows
/// one state: claimed, not yet reached, or a claim button. Claiming calls the server, shows the
/// awards and re-sorts the list.
/// </summary>
public class LotteryCountAwardView : BaseViewWidgets {
    /// <summary>
    /// Holds the display order of the rewards, rebuilt by RefreshCfgOder; scroll view row indexes
    /// refer to this list.
    /// </summary>
    public MyList<LotteryCountAwardData> countAwardList = new MyList<LotteryCountAwardData>();

    Transform mTran;
    FUILabel mDes;
    FUIButton btnClose;
    FUILabel labLack;
    FUILabel labLotteryCount;
    GameObject itemPre;
    GameObject propPre;
    UIScrollView msv;
    FUIScrollViewAmend fuisv;
    Transform getAwardView;
    CallBack getCallback;

    ActivityData actData;
    LotteryActivityData lotteryData;

    protected override void Awake() {
        base.Awake();
        mTran = transform;
        btnClose = find<FUIButton>(mTran, "Content/btn_close");
        mDes = find<FUILabel>(mTran, "Content/desTop");
        labLotteryCount = find<FUILabel>(mTran, "Content/lotteryCount");
        itemPre = find<Transform>(mTran, "Content/Item").gameObject;
        propPre = ViewInfo.TransfDic["CommonItem"].gameObject;
        msv = find<UIScrollView>(mTran, "Content/sv");
        fuisv = GameUtils.GetScript<FUIScrollViewAmend>(msv.transform);
        // The scroll view raises Init to create a row and UpdateItem to rebind a reused row object
        // to another index.
        fuisv.lineCount = 8;
        fuisv.nodeHeight = 137;
        fuisv.nodeWidth = 0;
        fuisv.AddEvent(eFUIScrollViewEvent.Init, DynamicInitItem);
        fuisv.AddEvent(eFUIScrollViewEvent.UpdateItem, DynamicUpdateItem);
    }

    protected override void Start() {
        base.Start();
        btnClose.OnClickCallback = OnClickClose;
        mDes.setText(Lang.get("SuperLottery_New_CountAwardTips1"));
        // lotteryData is read here, so InitView must run before Start.
        RefreshCfgOder();
        fuisv.reLoad(countAwardList.size);
    }

    /// <summary>
    /// 未领取的累计奖励排在前面，已领取的排在后面
    /// </summary>
    void RefreshCfgOder() {
        // Unclaimed entries keep their source order and come first, followed by claimed ones in
        // their order: [A claimed, B, C claimed, D] becomes [B, D, A, C]. With no source list the
        // display list stays empty.
        countAwardList.Clear();
        if (lotteryData.countAwardList == null)
            return;
        MyList<LotteryCountAwardData> alist = new MyList<LotteryCountAwardData>();
        int size = lotteryData.countAwardList.size;
        for (int i = 0; i < size; i++) {
            LotteryCountAwardData cad = lotteryData.countAwardList[i];
            if (cad.isAlreadyGet)
                alist.Add(cad);
            else
                countAwardList.Add(cad);
        }

        countAwardList.AddRange(alist);
    }

    void DynamicInitItem(params object[] args) {
        if (args == null)
            return;
        // args[0] is the row index, and indexes past the end of the list are ignored.
        int _itemIndex = (int)args[0];

        if (_itemIndex >= countAwardList.size)
            return;
        // A new row is created and stored in the scroll view's node list at that index.
        fuisv.nodeList[_itemIndex] = InitItem(_itemIndex);
        msv.ResetPosition();
    }

    void DynamicUpdateItem(params object[] args) {
        if (args == null)
            return;
        int _itemIndex = (int)args[0];
        if (_itemIndex >= countAwardList.size || _itemIndex < 0)
            return;
        // args[1] is an existing row object, which is rebound in place rather than recreated.
        GameObject tempObj = (GameObject)args[1];

        InitItem(_itemIndex, tempObj);
    }

    public void InitView(ActivityData _data, Transform _getAwardView, CallBack _getCallback) {
        getAwardView = _getAwardView;
        getCallback = _getCallback;
        actData = _data;
        // _data.obj must hold a LotteryActivityData, since the count label, the ordering and every
        // row state read from it.
        lotteryData = _data.obj as LotteryActivityData;
        labLotteryCount.setText(Lang.get("SuperLottery_New_LotteryCount", lotteryData.alreadyLotteryCount.ToString()));
    }

    GameObject InitItem(int index, GameObject o = null) {
        LotteryCountAwardData data = countAwardList[index];
        // When no row is passed in for reuse, a new copy of the row template is added under the
        // scroll view.
        if (o == null)
            o = NGUITools.AddChild(msv.gameObject, itemPre);
        o.SetActive(true);
        FUIButton btnGet = find<FUIButton>(o.transform, "getBtn");
        FUILabel labLack = find<FUILabel>(o.transform, "lackLab");
        GameObject already = find<Transform>(o.transform, "alreadyGet").gameObject;
        // All three state widgets are hidden first so a reused row keeps nothing from its previous
        // index; at most one is shown again below.
        already.SetActive(false);
        btnGet.gameObject.SetActive(false);
        labLack.gameObject.SetActive(false);
        labLack.setText(Lang.get("SuperLottery_New_LotteryCountLack"));

        if (data.isAlreadyGet) {
            already.SetActive(true);
        } else {
            // With 7 draws against a target of 10, the lack label shows; at 10 or more draws the
            // claim button appears instead.
            if (lotteryData.alreadyLotteryCount < data.targetCount) {
                labLack.gameObject.SetActive(true);
            } else {
                btnGet.gameObject.SetActive(true);
                btnGet.OnClickCallback = OnGetAward;
            }
        }
        // The target count written into the row is read back by OnGetAward to find which reward
        // was clicked.
        find<FUILabel>(o.transform, "hurt/val").setText(data.targetCount.ToString());
        // The click handler is set on every row, but the button is visible only on claimable rows.
        find<FUIButton>(o.transform, "getBtn").OnClickCallback = OnGetAward;
        InitPropList(find<UIGrid>(o.transform, "sv/grid"), data.awardList);
        return o;
    }

    void OnGetAward(GameObject o) {
        // o is the claim button, so its parent is the row. The number in the row's "hurt/val"
        // label is matched against targetCount and the first entry with that value is taken, so
        // each target count has to be unique in the list.
        int count = Utils.StrToInt(o.transform.parent.Find("hurt/val").GetComponent<FUILabel>().text);
        LotteryCountAwardData data = null;
        for (int i = 0; i < countAwardList.size; i++) {
            if (countAwardList[i].targetCount == count) {
                data = countAwardList[i];
                break;
            }
        }

        GameNetBase.getNet<LotteryActivityNet>().GetLotteryCountAward(actData.id, data.targetCount,
            (msg) => {
                // Only an "r_ok" reply whose "msg" value is an array counts as success, and each
                // element of that array becomes one AwardData for the popup.
                if (msg.Cmd.Equals("r_ok")) {
                    if (msg.getValue("msg") is ErlArray) {
                        // Marking the entry claimed lets RefreshCfgOder below move it behind the
                        // unclaimed entries.
                        data.isAlreadyGet = true;
                        ErlArray array = msg.getValue("msg") as ErlArray;
                        List<AwardData> editList = new List<AwardData>();
                        for (int i = 0; i < array.Value.Length; i++)
                            editList.Add(new AwardData(array.Value[i] as ErlArray));
                        if (data != null && getAwardView) {
                            // The shared award popup is shown under this view with the rewards
                            // received.
                            CommonGetAwardView gav = GetWidgets<CommonGetAwardView>(getAwardView, mTran);
                            gav.ShowAwards(editList);
                            int index = Utils.StrToInt(o.transform.parent.name);
                            // The list is re-sorted and the scroll view refreshed, because the
                            // claimed reward's row index changes.
                            RefreshCfgOder();
                            fuisv.Refresh();

                            if (getCallback != null) {
                                getCallback();
                            }
                            // After the local update, the activity data is refreshed and
                            // ActivityRefresh is dispatched.
                            ActivityModel.inst.RefreshActivityDataGet(true);
                            GlobalEvent.dispatch(eEventName.ActivityRefresh);
                        }
                    }
                }
            });


    }

    void InitPropList(UIGrid _grid, MyList<AwardData> _awards) {
        List<Transform> gridChild = _grid.GetChildList();
        // A reused row may hold more grid children than this reward has awards. For example, with
        // 5 children and 3 awards, children 3 and 4 are hidden and children 0 to 2 are reused.
        if (gridChild != null && gridChild.Count > _awards.size) {
            for (int i = _awards.size; i < gridChild.Count; i++) {
                gridChild[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < _awards.size; i++) {
            Transform tran = _grid.GetChild(i);
            GameObject g = null;
            // A child is created from the common item template only when the grid has none at this
            // index yet.
            if (tran == null) {
                g = NGUITools.AddChild(_grid.gameObject, propPre);
            } else {
                g = tran.gameObject;
            }
            g.SetActive(true);
            InitstanceObj(g, _awards[i], 1f);
        }
        // The grid is laid out again after children were shown, hidden or added.
        _grid.Reposition();
    }

    /// <summary>
    /// Fills one item cell from an award. Currency types show as a resource with the amount from
    /// the matching field, props as an item with their count, and heroes as a role. Award types not
    /// listed leave the cell as it was. When a handle is given, it is finished in the cell's
    /// completion callback; this view passes none.
    /// </summary>
    void InitstanceObj(GameObject temp, AwardData award, float size, AsyncCombiner.AsyncHandle handle = null) {
        Def.GoodsResType m_resType = Def.GoodsResType.None;
        CommonItem commonItem = GameUtils.GetScript<CommonItem>(temp.transform);
        switch (award.mAwardType) {
            case AwardType.role_money:
                m_resType = Def.GoodsResType.money;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(m_resType, award.m_gold) {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) => {
                    if (handle != null)
                        handle.Finish();
                });
                break;
            case AwardType.rmb:
                m_resType = Def.GoodsResType.rmb;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(m_resType, award.m_money) {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) => {
                    if (handle != null)
                        handle.Finish();
                });
                break;
            case AwardType.guard_money:
                m_resType = Def.GoodsResType.coinAthena;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(m_resType, award.m_guard_money) {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) => {
                    if (handle != null)
                        handle.Finish();
                });
                break;
            case AwardType.arena_some_money:
                m_resType = Def.GoodsResType.CoinArenaMore;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(m_resType, award.m_arenaMore_money) {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) => {
                    if (handle != null)
                        handle.Finish();
                });
                break;
            case AwardType.arena_money:
                m_resType = Def.GoodsResType.coinArena;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(m_resType, award.m_arena_money) {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) => {
                    if (handle != null)
                        handle.Finish();
                });
                break;
            case AwardType.nebula:
                m_resType = Def.GoodsResType.starSoul;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(m_resType, award.mRoleInfo.starSoul) {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) => {
                    if (handle != null)
                        handle.Finish();
                });
                break;
            case AwardType.securities:
                m_resType = Def.GoodsResType.Ticket;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(m_resType, award.m_ticket) {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) => {
                    if (handle != null)
                        handle.Finish();
                });
                break;
            case AwardType.role_exp:
                m_resType = Def.GoodsResType.exp;
                // Experience is stored as a string and converted to an int here.
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(m_resType, Utils.StrToInt(award.mRoleInfo.exp)) {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) => {
                    if (handle != null)
                        handle.Finish();
                });
                break;
            case AwardType.prop:
                commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count) {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) => {
                    if (handle != null)
                        handle.Finish();
                });
                break;
            case AwardType.hero:
                commonItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(award.m_heroModelInfo.baseData) {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true,
                    R_showStar = award.m_heroModelInfo.star > 0,
                    R_StarNum = award.m_heroModelInfo.star
                }, (go) => {
                    if (handle != null)
                        handle.Finish();
                });
                break;
            case AwardType.army_money:
                m_resType = Def.GoodsResType.coinSociaty;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(m_resType, award.m_armyMoney) {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) => {
                    if (handle != null)
                        handle.Finish();
                });
                break;
        }
    }

    void OnClickClose(GameObject obj) {
        Close();
    }
}
