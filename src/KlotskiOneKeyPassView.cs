/*
 * Confirms paying to finish the current Klotski level at once. Start fills the dialog from the
 * map's costOfPass and the tip from KlotskiConfig "1". Confirming with too little RMB opens a
 * message box that can lead to recharge. Otherwise it asks the server for a one-key win, and on
 * success deducts the cost, raises KlotskiGameOver with 1 so the fight view shows the win view,
 * and closes.
 */
#region using

using UnityEngine;

#endregion

public class KlotskiOneKeyPassView : BaseViewWidgets
{
    #region 变量
    private Transform mContent;

    private FUILabel mTips;
    private FUILabel mCost;
    private FUIButton mCancelBtn;
    private FUILabel mCancelLabel;
    private FUIButton mSureBtn;
    private FUILabel mSureLabel;

    private KlotskiModel mModel;

    /// <summary>
    /// The cost read in Start; this is the amount deducted after the server confirms.
    /// </summary>
    private int mCostRmb;
    #endregion

    #region 重写
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");

        mTips = mContent.Find("tips").GetComponent<FUILabel>();
        mCost = mContent.Find("count").GetComponent<FUILabel>();
        mCancelBtn = mContent.Find("cancelBtn").GetComponent<FUIButton>();
        mCancelLabel = mCancelBtn.transform.Find("label").GetComponent<FUILabel>();
        mSureBtn = mContent.Find("sureBtn").GetComponent<FUIButton>();
        mSureLabel = mSureBtn.transform.Find("label").GetComponent<FUILabel>();

        mModel = KlotskiModel.inst;
    }
    protected override void Start()
    {
        base.Start();
        mCancelBtn.OnClickCallback = OnCancelClick;
        mSureBtn.OnClickCallback = OnSureClick;
        mCancelLabel.setText(Lang.get("cancelSpace"));
        mSureLabel.setText(Lang.get("sureSpace"));
        mCost.setText(mModel.CurMapData.con.costOfPass.ToString());
        KlotskiConfig con = GameConfig.get<KlotskiConfig>("1");
        if (null != con)
            mTips.setText(con.oneKeyPassTip);

        mCostRmb = mModel.CurMapData.con.costOfPass;
    }
    #endregion

    #region 方法
    void OnCancelClick(GameObject go)
    {
        Close();
    }
    void OnSureClick(GameObject go)
    {
        // The balance is checked against the map config at click time. For example, a cost of 50
        // with an RMB balance of 30 takes the message box path.
        if(UserInfoModel.inst.RMB < mModel.CurMapData.con.costOfPass)
        {
            GlobalEvent.dispatch (eEventName.MessageBoxShow,new MessageBoxInfo() 
            {
                btns = Lang.get ("cancelOrSure"),
                content = Lang.get ("storeNotEnoughRMB2"),
                callback = (type,args) =>
                {
                    // Type 1 is the confirm choice. Recharge opens only if that function is
                    // unlocked; otherwise a small tip is shown.
                    if (type == 1)
                    {
                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, null, null))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                        }
                        else
                            ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                    }
                }
            });
        }
        else
        GameNetBase.getNet<KlotskiNet>().OnKlotskiOneKeyWin(mModel.CurMapData.id,
            () =>
            {
                    Log.l("胜利");
                    // The RMB is deducted locally only inside the success callback, after the
                    // server has accepted the one-key win.
                    UserInfoModel.inst.UseMoneyByType (Def.GoodsResType.rmb, mCostRmb);
                GlobalEvent.dispatch(eEventName.KlotskiGameOver, 1);
                Close();
            });
    }
    #endregion 
}
