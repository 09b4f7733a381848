/*
 * Lists every crystal-battle buff from the CrystalBuffConfig table, one row per buff cloned from
 * UI_CostItem into UI_Table. Each row shows the buff icon and the price, coloured red when the
 * player cannot afford it. A row's Buy button is disabled if the buff is already in the model's
 * InspirationList. Pressing an icon shows a tip panel with the buff's name and description. Buying
 * checks funds again and sends BuyInspire; on success the buff is added to InspirationList, the
 * cost is deducted locally and all rows are rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;
public class CrystalBuffView : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public Transform UI_CostItem;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    [ViewComponentBind(ParentPath = "Content/Scroll View/")]
    public UITable UI_Table;

    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_BuffTipView;

    [ViewComponentBind(ParentPath = "Content/BuffTipView/")]
    public FUILabel UI_tittle;
    
    [ViewComponentBind(ParentPath = "Content/BuffTipView/")]
    public FUILabel UI_tips;

    List<CrystalBuffInfo> buffInfoList;
    public override void Init()
    {
        base.Init();
        InitData();

        UI_Close.OnClickCallback = (obj) => { Close(); };
    }
    protected override void OnDestroy()
    {
        CrystalBattleModel.Inst.OpenChildView = false;
        base.OnDestroy();
    }
    /// <summary>
    /// Creates one CrystalBuffInfo per config entry, in the dictionary's value order.
    /// </summary>
    private void InitData()
    {
        buffInfoList = new List<CrystalBuffInfo>();
        Dictionary<string, ConfigData> buffDic = new Dictionary<string, ConfigData>();
        buffDic = Config.getConfig<CrystalBuffConfig>();
        foreach (ConfigData config in buffDic.Values)
        {
            CrystalBuffConfig data = config as CrystalBuffConfig;
            CrystalBuffInfo info = new CrystalBuffInfo(data);
            buffInfoList.Add(info);
        }
        RefreshView();
    }

    /// <summary>
    /// 设置buff
    /// </summary>
    /// <param name="go"></param>
    /// <param name="cfg"></param>
    private void SetBuff(Transform go, CrystalBuffConfig cfg)
    {
        go.gameObject.SetActive(true);
        UnityEngine.Vector3 temppos = go.transform.localPosition;

        // On press, the tip panel is moved under Content and placed on the pressed icon's world
        // position. It is then raised 100 in Content's local space. A show value of true fills and
        // shows the tip; false hides it.
        go.GetComponent<FUIButton>().onPressCallBack = (arg,show) =>
        {
            UnityEngine.Vector3 tempOffsetPos = new UnityEngine.Vector3(0,100,0);
            UnityEngine.Transform pureParnet = transform.Find("Content");
            this.UI_BuffTipView.transform.parent = pureParnet;
            this.UI_BuffTipView.transform.position = arg.transform.position;
            this.UI_BuffTipView.transform.localPosition += tempOffsetPos;
            LoadBuff(cfg, show);
        };
    }

    public void LoadBuff(CrystalBuffConfig buff,bool show)
    {
        if (show)
        {
            this.UI_BuffTipView.SetActive(true);
            this.UI_tittle.setText(buff.name);
            this.UI_tips.setText(buff.desc);

        }
        else
            this.UI_BuffTipView.SetActive(false);
    }
    private void RefreshView()
    {
        // Old rows are destroyed first, so a rebuild after a purchase does not add duplicates.
        for (int j = 0; j < this.UI_Table.transform.childCount; j++)
        {
            UnityEngine.Object.Destroy(this.UI_Table.transform.GetChild(j).gameObject);
        }

        for (int i = 0; i < buffInfoList.Count; i++)
        {
            CrystalBuffInfo tempInfo = buffInfoList[i];
            GameObject obj = NGUITools.AddChild(this.UI_Table.gameObject, UI_CostItem.gameObject);
            Transform tempTrans = obj.transform.Find("BuffIcon");
            tempTrans.GetComponent<FUITexture>().load(tempInfo.baseData.icon);
            SetBuff(tempTrans, tempInfo.baseData);

            // Converts price to an AwardData. The cost text turns red when the player holds less
            // than the price, for example an item cost of 5 against 3 in the bag, or when the item
            // is absent.
            AwardData data = ItemUtils.Convert(tempInfo.baseData.price);
            FUILabel tempCost = this.find<FUILabel>(obj, "cost/val");
            FUITexture tempIcon = this.find<FUITexture>(obj, "cost/icon");
            switch (data.mGoodsType)
            {
                case Def.GoodsResType.rmb:
                    tempIcon.load("ItemIcon/4");
                    tempCost.color = UserInfoModel.inst.RMB < data.mCount ? UnityEngine.Color.red : UnityEngine.Color.white;
                    tempCost.setText(data.mCount.ToString());
                    break;
                case Def.GoodsResType.money:
                    tempIcon.load("ItemIcon/3");
                    tempCost.color = UserInfoModel.inst.Gold < data.mCount ? UnityEngine.Color.red : UnityEngine.Color.white;
                    tempCost.setText(data.mCount.ToString());
                    break;
                case Def.GoodsResType.item:
                    ItemConfig itemConfig = Config.get<ItemConfig>(data.mItemData.sid);
                    tempIcon.load(itemConfig.icon);
                    ItemData itemData = BagModel.inst.GetItemBySid(data.mItemData.sid);
                    tempCost.setText(data.mItemData.count.ToString());
                    bool isEnough = false;
                    if (itemData != null)
                    {
                        isEnough = data.mItemData.count <= itemData.count;
                    }
                    tempCost.color = isEnough ? UnityEngine.Color.white : UnityEngine.Color.red;
                    break;
            }

            FUIButton tempButton = obj.transform.Find("BuyBtn").GetComponent<FUIButton>();
            // A buff already active gets a disabled Buy button.
            if (tempInfo.alreadyUse)
            {
                tempButton.SetButtonState(UIButtonColor.State.Disabled, true);
            }
            else
            {
                tempButton.SetButtonState(UIButtonColor.State.Normal, false);
            }
            obj.SetActive(true);

            // tempInfo and data are declared inside the loop, so each button's closure keeps its
            // own buff. Funds are checked again at click time, and any shortage shows a message
            // and returns before a request is sent.
            tempButton.OnClickCallback = (arg) =>
            {
                switch (data.mGoodsType)
                {
                    case Def.GoodsResType.rmb:
                        if (data.mCount > UserInfoModel.inst.RMB)
                        {
                            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                            {
                                btns = Lang.get("cancelOrSure"),
                                content = Lang.get("RMBNotEnough"),
                                callback = ((type, arg1) =>
                                {
                                    // A callback type of 1 opens the recharge view.
                                    if (type == 1) ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                                })
                            });
                            return;
                        }
                        break;
                    case Def.GoodsResType.money:
                        if (data.mCount > UserInfoModel.inst.Gold)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("notEnoughGold"), UnityEngine.Vector3.zero);
                            return;
                        }
                        break;
                    case Def.GoodsResType.item:
                        ItemData itemData = BagModel.inst.GetItemBySid(data.mItemData.sid);
                        bool isEnough = false;
                        if (itemData != null)
                        {
                            isEnough = data.mItemData.count <= itemData.count;
                        }
                        if (!isEnough)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("artifact_consume_not_enough"));
                            return;
                        }
                        break;
                }

                // On success the buff is recorded with endTime = now + duration, for example 100 +
                // 60 = 160. That makes alreadyUse true, so the rebuild disables this buff's
                // button. CrystalBuyBuffSuccess carries the new entry.
                GameNetBase.getNet<CrystalBattleNet>().BuyInspire(tempInfo.id, new CallBack(() =>
                {
                    CsInspirationData data2 = new CsInspirationData()
                    {
                        id = tempInfo.id.ToInt(),
                        endTime = tempInfo.baseData.duration + STime.getNowUnixTime()
                    };
                    CrystalBattleModel.Inst.InspirationList.Add(data2);
                    BuySuc(data);
                    RefreshView();
                    GlobalEvent.dispatch(eEventName.CrystalBuyBuffSuccess, data2);
                }));
            };
        }
        this.UI_Table.repositionNow = true;
    }

    /// <summary>
    /// Deducts award.mCount, cast to int, through UseMoneyByType for the matching type and then
    /// shows a success tip. A null award changes nothing.
    /// </summary>
    private void BuySuc(AwardData award)
    {
        if (award != null)
        {
            switch (award.mGoodsType)
            {
                case Def.GoodsResType.item:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.item, (int)award.mCount);
                    break;
                case Def.GoodsResType.money:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, (int)award.mCount);
                    break;
                case  Def.GoodsResType.rmb:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, (int)award.mCount);
                    break;
            }
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_Buff_Desc2"));
        }
    }
}
