/*
 * Shows a VIP exchange activity as a scrollable list of offers, each with a VIP requirement, a
 * cost, a purchase limit and a row of award icons, next to a recharge button and a hero panel.
 * Init looks up the widgets. Load must supply the ActivityData before OnShow, which reads its obj
 * as a BetterList<VipChangeData> to build the rows. A purchase goes through Buy to the exchange
 * request. After the award popup closes, the activity data is fetched again and RefreshItem
 * rebuilds every row. Row and icon loads are tracked by nested AsyncCombiners, and the outer one's
 * completion calls ActivityView.Finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class VipchangeView : BaseViewWidgets
{
    private FUILabel time;
    private UITable table;
    private UIScrollView scroll;
    private FUIButton recharge;
    private GameObject mItem;
    private Transform mAwardItem;
    private ActivityData activity;

    private FUITexture bg;
    private FUITexture Title;
    private FUITexture TitleBg;
    private FUITexture m_heroIcon;
    private FUILabel mDesc;

    private GmRoleMessage mGmRoleMessage;

    public override void Init()
    {
        base.Init();
        // Template for the award icons; InitstanceObj creates one from it per award under each
        // row's own table.
        this.mAwardItem = this.RootView.ViewInfo.TransfDic["Item"];
        // Template row; InitItemTable clones it once per offer and activates each clone, so the
        // template itself stays as found.
        this.mItem = transform.Find("item").gameObject;
        this.time = Utils.FindObj<FUILabel>(this.transform, "time");
        this.recharge = Utils.FindObj<FUIButton>(this.transform, "vip/recharge");
        this.scroll = Utils.FindObj<UIScrollView>(this.transform, "Scroll");
        this.table = Utils.FindObj<UITable>(this.transform, "Scroll/Table");
        this.m_heroIcon = Utils.FindObj<FUITexture>(this.transform, "Container/heroIcon");
        this.bg = Utils.FindObj<FUITexture>(this.transform, "bg");
        this.Title = Utils.FindObj<FUITexture>(this.transform, "Title");
        this.TitleBg = Utils.FindObj<FUITexture>(this.transform, "Title/bg");        
        this.mDesc = transform.Find("desc/Label").GetComponent<FUILabel>();

        bg.load("BgTexture/tex_0", null, true); 
        Title.load("Activity/title/vipchange", () => {
            // A destroyed Unity object compares equal to null, so this stops the late texture
            // callback from touching a closed view.
            if (null == this) return;
            Title.MakePixelPerfect();  
        }, true);
        TitleBg.load("Activity/guang", () => {
            if (null == this) return;
            TitleBg.MakePixelPerfect();  
        }, true);

        mGmRoleMessage = transform.Find("heroMessage").gameObject.AddComponent<GmRoleMessage>();
        mGmRoleMessage.InitNeed();
    }

    protected override void Start()
    {
        base.Start();
        // The VIP label is set once here from the user model and is not updated again in this
        // class.
        transform.Find("vip/vip/Label").GetComponent<FUILabel>().text = UserInfoModel.inst.vip.ToString();
        this.recharge.OnClickCallback = delegate(GameObject go)
        {
            // If the recharge feature is not open yet, only a tip is shown and no recharge event
            // is sent.
            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, null, null))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]
                {
                    Lang.get("openCharge"),
                    Vector3.zero
                });
            }
            else
            {
                ReChargeController.DispatchRecharge(eEventName.ReChargeShow, new object[0]);
            }
        };
    }

    public void Load(ActivityData act)
    {
        // OnShow dereferences activity and its obj, so Load has to run before the view is shown.
        this.activity = act;
        mGmRoleMessage.GmRoleMessageShow(act);
        mDesc.setText(act.desc);
    }

    protected override void OnShow()
    {
        base.OnShow();

        m_heroIcon.load(activity.GetRoleIcon(),() => {
            if (null == this) return;
            activity.MakeHroIconPerfect(m_heroIcon);
        }, true);  
        StartCoroutine(Next());   

        this.time.setText(ActivityModel.inst.getActivityEndTimeStr(this.activity));       
        
        if (this.activity.obj != null)
        {          
            // The cast expects a BetterList<VipChangeData>; any other type in obj throws
            // InvalidCastException.
            this.InitItemTable((BetterList<VipChangeData>)this.activity.obj);
        }
    }

    private IEnumerator Next()
    {
        yield return null;
        // Runs one frame after OnShow as a second sizing pass, on top of the one in the load
        // callback; the check skips it if the view was destroyed meanwhile.
        if(this) m_heroIcon.MakePixelPerfect(); 
    }

    private void InitItemTable(BetterList<VipChangeData> list)
    {
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(new CallBack(() => 
        {
            BaseView.getView<ActivityView>().Finish();
        }));
        // Offers bought fewer times come first, and ties go by required VIP. For example,
        // (buyTimes 0, vip 5), (0, 2) and (1, 1) end up ordered (0, 2), (0, 5), (1, 1).
        List<VipChangeData> dataList = list
            .ToArray().OrderBy(o => o.buyTimes).ThenBy(o => o.vip)
            .ToList();
        for (int i = 0; i < dataList.Count; i++)
        {
            GameObject cardItem = NGUITools.AddChild(this.table.gameObject, this.mItem);
            cardItem.SetActive(true);
            // Each row is named after its offer id.
            cardItem.name = dataList[i].id.ToString();
            this.LoadVipChangeItem(cardItem.transform, dataList[i]);
            // Each row takes one handle from the outer combiner and releases it only after all of
            // that row's award icons have loaded.
            this.InitAwardTable(dataList[i], cardItem.transform, combiner.CreateAsyncHandle());
        }
        this.table.repositionNow = true;
        combiner.RefreshAsyncHandles();
    }

    private void LoadVipChangeItem(Transform itemTrans, VipChangeData vipChange)
    {
        itemTrans.Find("count/Label").GetComponent<FUILabel>().setText("VIP" + vipChange.vip + Lang.get("ScriptLang_122"));
        itemTrans.Find("con").GetComponent<FUILabel>().setText("VIP" + vipChange.vip + Lang.get("ScriptLang_123"));
        itemTrans.Find("con").GetComponent<FUILabel>().setText("VIP" + vipChange.vip + Lang.get("ScriptLang_123"));
        this.SetCost(itemTrans.Find("cost"), vipChange.cost);
        FUIButton buyButton = itemTrans.Find("buy").GetComponent<FUIButton>();
        FUILabel buyLable = itemTrans.Find("buy/Label").GetComponent<FUILabel>();
        GameObject hasBuy = itemTrans.Find("hasBuy").gameObject;
        hasBuy.SetActive(false);
        // A row has four states. Sold out (buyTimes has reached times) hides the button and shows
        // the bought mark. VIP too low shows a grey button with a tip. Not enough funds shows a
        // grey button with a different tip. Only when all checks pass does the button call Buy.
        if (vipChange.buyTimes < vipChange.times)
        {
            if (UserInfoModel.inst.vip >= vipChange.vip)
            {
                // The single-argument check runs when the row is built. Buy checks again with a
                // second argument when clicked, because funds can change after the list was drawn.
                if (ActivityModel.inst.CheckBuy(vipChange.cost))
                {
                    buyLable.setText(Lang.get("buy"));
                    buyButton.OnClickCallback = (GameObject arg0) => this.Buy(vipChange);
                }
                else
                {
                    buyLable.setText(Lang.get("buy"));
                    // The button only turns grey and stays clickable, so a click gives the reason
                    // instead of doing nothing.
                    buyButton.defaultColor = Color.gray;
                    buyButton.pressed = Color.gray;
                    buyButton.hover = Color.gray;
                    buyButton.OnClickCallback = (GameObject arg0) =>
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] {
                            Lang.get("storeNotEnoughRMB")
                        });
                        };
                }
            }
            else
            {
                buyLable.setText(Lang.get("buy"));
                buyButton.defaultColor = Color.gray;
                buyButton.pressed = Color.gray;
                buyButton.hover = Color.gray;
                buyButton.OnClickCallback = (GameObject arg0) =>
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] {
                            Lang.get("ScriptLang_124")
                        });
                    };
            }
        }
        else
        {
            // Once the purchase limit is reached the buy button is hidden completely and the
            // bought mark takes its place.
            buyButton.gameObject.SetActive(false);
            hasBuy.SetActive(true);
        }
    }

    private void Buy(VipChangeData vipChange)
    {
        // The exchange request is not sent when this check fails.
        if(!ActivityModel.inst.CheckBuy(vipChange.cost, true)){ return; }
        // Each click asks for exactly one exchange of the chosen offer.
        GameNetBase.getNet<ExchangeNet>().Exchange(this.activity.id, vipChange.id, 1, (ErlKVMessage msg) =>
        {
            // Any reply other than r_ok, or an r_ok whose msg is not an array, is ignored and
            // nothing is shown or deducted.
            if (msg.Cmd.Equals("r_ok"))
            {
                if (msg.getValue("msg") is ErlArray)
                {
                    // The cost is deducted locally only after the server confirms.
                    ActivityModel.inst.BuyConsume(vipChange.cost);
                    ErlArray array = (ErlArray)msg.getValue("msg");
                    List<AwardData> listAward = new List<AwardData>();
                    for (int j = 0; j < array.Value.Length; j++)
                    {
                        // Each entry of the reply must itself be an ErlArray that AwardData can be
                        // built from; any other element makes the cast throw.
                        ErlArray item = (ErlArray)array.Value[j];
                        listAward.Add(new AwardData(item));
                    }

                    CommonGetAwardView getAwardView = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
                    getAwardView.ShowAwards(listAward, () =>
                        {
                            // The data is fetched again only after the popup closes. The rebuilt
                            // rows then show the new buyTimes, and a sold-out offer moves down the
                            // sort order.
                            this.activity = ActivityModel.inst.RefreshData(this.activity.id, vipChange.id.ToString());
                            this.RefreshItem();
                        });
                }
            }
        });


    }

    private void RefreshItem()
    {
        // The old rows are cleared and the scroll is reset before rebuilding; otherwise the new
        // rows would be added next to the old ones. The rebuild also calls ActivityView.Finish
        // again once its loads complete.
        Utils.clearChild(this.table.transform);
        this.scroll.ResetPosition();
        BetterList<VipChangeData> obj = (BetterList<VipChangeData>)this.activity.obj;
        this.InitItemTable(obj);
    }

    private void SetCost(Transform cost, AwardData awardData)
    {
        // The cost widget's icon and amount come from the award type: rmb shows m_money and
        // role_money shows m_gold.
        switch(awardData.mAwardType)
        {
            case AwardType.rmb:
                {
                    cost.GetComponentInChildren<UISprite>().spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
                    cost.Find("val").GetComponent<UILabel>().text = awardData.m_money.ToString();
                    break;
                }
            case AwardType.role_money:
                {
                    cost.GetComponentInChildren<UISprite>().spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.money);
                    cost.Find("val").GetComponent<UILabel>().text = awardData.m_gold.ToString();
                    break;
                }
            // For any other award type the cost widget is left exactly as it came from the
            // template.
            default:
                break;
        }
    }

    private void InitAwardTable(VipChangeData vipChange, Transform itemGo, AsyncCombiner.AsyncHandle handle)
    {
        AsyncCombiner combiner = new AsyncCombiner();
        // The inner combiner's completion releases the row's outer handle, so the outer combiner
        // waits on every icon of every row.
        combiner.AddCompletionCall(new CallBack(handle.Finish));
        UITable table = itemGo.Find("Scroll/Table").GetComponent<UITable>();

        for (int i = 0; i < vipChange.awards.Count; i++)
        {
            this.InitstanceObj(vipChange.awards[i], table, combiner.CreateAsyncHandle());
        }
        table.repositionNow = true;
        combiner.RefreshAsyncHandles();
    }

    private void InitstanceObj(AwardData award, UITable table, AsyncCombiner.AsyncHandle handle)
    {
        CommonItem iobj = GetWidgets<CommonItem>(this.mAwardItem, table.transform);
        ItemUtils.LoadAwardItem(iobj, award, new GeneralCommonInfo
        {
            C_IsClick = true,
            C_Size = 0.9f,
            C_ShowTips = true,
        }, (go, info) =>
        {            
            // The table is laid out again after each icon finishes loading, since the icon's final
            // size is only known then.
            table.repositionNow = true;
            handle.Finish();
        });
    }
}
