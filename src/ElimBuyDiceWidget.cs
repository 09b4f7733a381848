/*
 * Popup for buying extra elimination steps with premium currency, in packs of one or five.
 * InitElimView fills the labels from EliminateModel and binds the buy buttons, so it has to run
 * after Awake, and a successful purchase runs it again to refresh. Awake hides the board's point
 * effects and OnDestroy restores them.
 */
using UnityEngine;

public class ElimBuyDiceWidget : BaseViewWidgets
{
    private EliminateModel model;

    private FUIButton mBuyBtn1;
    private FUIButton mBuyBtn5;
    private FUILabel mDiceLab;
    private FUIButton mExitBtn;

    protected override void Awake()
    {
        base.Awake();
        model = EliminateModel.inst;
        Transform contentTransform = transform.Find("Content");
        mDiceLab = this.find<FUILabel>(contentTransform, "DiceLabel");
        mExitBtn = this.find<FUIButton>(contentTransform, "exitBtn");
        mBuyBtn1 = this.find<FUIButton>(contentTransform, "buyBtn1");
        mBuyBtn5 = this.find<FUIButton>(contentTransform, "buyBtn5");
        mExitBtn.OnClickCallback = (gameObject) => Close();
        GlobalEvent.dispatch(eEventName.EliminateHidePointEffect);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.dispatch(eEventName.EliminateRevertPointEffect);
    }

    public void InitElimView()
    {
        mBuyBtn1.OnClickCallback = (go) => ElimBuyCall(1);
        mBuyBtn5.OnClickCallback = (go) => ElimBuyCall(5);

        mDiceLab.text = Lang.get("elim_left_cur_time", model.curStep.ToString());
        this.find<FUILabel>(transform, "Content/fixHintLabel").text = Lang.get("elim_buy_step_continue_game");
        this.find<FUILabel>(transform, "Content/cost/hint").text = Lang.get("elim_buy_step_need_spend", model.buyGetStep.ToString());
        // Calling GetBuySpend with no argument also shows the max-purchase tip when no purchase
        // remains.
        this.find<FUILabel>(transform, "Content/cost/Label").text = model.GetBuySpend().ToString();
        // Remaining purchases are the price list length minus purchases made; 5 prices with 2
        // bought shows 3.
        this.find<FUILabel>(transform, "Content/NumLabel").text = Lang.get("MissYarn_Hint_39", (model.buySpend.Count - model.haveBuyTime).ToString());
        this.find<FUILabel>(transform, "Content/buyBtn1/need/num").text = model.GetBuySpend().ToString();
        this.find<FUILabel>(transform, "Content/buyBtn5/need/num").text = model.GetBuySpend(5).ToString();

        // A pack cost of 0 means too few purchases remain, so that button is greyed.
        GameUtils.SetBtnGary(mBuyBtn1, false, model.GetBuySpend(1) == 0);
        GameUtils.SetBtnGary(mBuyBtn5, false, model.GetBuySpend(5)== 0);
    }

    public void ElimBuyCall(int num)
    {
        // A cost of 0 means too few purchases remain for this pack. Otherwise the cost must not
        // exceed the RMB balance before the double-confirm prompt is shown.
        int sepnd = EliminateModel.inst.GetBuySpend(num);
        if (sepnd == 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("elim_buy_time_not_enough"));
            return;
        }
        if (sepnd > UserInfoModel.inst.RMB)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
            return;
        }
        GameUtils.RmbConsumeDoubleTips(sepnd, delegate ()
        {
            // Once the server accepts, this view is refreshed, the parent EliminateView updates
            // its step count, and the spent amount is deducted locally.
            GameNetBase.getNet<EliminateNet>().EliminateBuyStep(num, delegate ()
            {
                InitElimView();
                (ParentView as EliminateView).RefreshLeftStep();
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, sepnd);
            });
        });
    }
}
