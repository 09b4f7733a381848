/*
 * A confirmation dialog that shows a message, a tip and a cost, and runs callbacks supplied by the
 * caller. InitComfirmView fills the labels and stores the cancel callback in a field. OnCloseClick
 * runs that callback for both the cancel button and the base close path.
 */
using UnityEngine;

public class ArenaComfirmView : BaseViewWidgets
{

    private UILabel msgLable;
    private UILabel tipLable;
    private FUIButton cancleBtn;
    private FUIButton sureBtn;
    private UILabel costLabel;
    private UISprite moneySprite;
    private BoxCollider mSureBtnBox;

    private CallBack mEventCall;

    protected override void Awake()
    {
        base.Awake();
        cancleBtn = Utils.FindObj<FUIButton>(this.transform, "BtnCancel");
        sureBtn = Utils.FindObj<FUIButton>(this.transform, "BtnSure");
        mSureBtnBox = Utils.FindObj<BoxCollider>(this.transform, "BtnSure");
        costLabel = Utils.FindObj<UILabel>(this.transform, "CostMoney");
        msgLable = Utils.FindObj<UILabel>(this.transform, "Title");
        moneySprite = Utils.FindObj<UISprite>(costLabel.transform, "icon");
        tipLable = Utils.FindObj<UILabel>(this.transform, "Tip");

        this.CloseCallBack = this.OnCloseClick;
    }

    public void InitComfirmView(string msg, string tip, int cost, Def.GoodsResType moneyType, CallBack cancelEvent, CallBack sureEvent)
    {
        msgLable.text = msg;
        tipLable.text = tip;
        // A cost of 50 is shown as "X50".
        costLabel.text = "X" + cost;
        // The confirm collider is switched back on for every init, because a confirm click turns
        // it off.
        mSureBtnBox.enabled = true;
        mEventCall = cancelEvent;
        sureBtn.OnClickCallback = delegate (GameObject Go)
        {
            // Turning the collider off first stops the button from taking further clicks while the
            // callback runs and the view closes.
            mSureBtnBox.enabled = false;
            if (sureEvent != null)
                sureEvent();
            else Log.l("is nul.......");
            Close();
        };
        cancleBtn.OnClickCallback = OnCloseClick;
    }

    void OnCloseClick(GameObject go)
    {
        // The cancel callback may be null, in which case the view just closes.
        if (mEventCall != null)
        {
            mEventCall.Invoke();
        }
        Close();
    }
}
