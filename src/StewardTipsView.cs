/*
 * Confirmation popup listing four amounts, each formatted with the same SaintStewar_Tips_25 text.
 * The right button runs the callback given to ShowView and then closes; the left button only
 * closes. The popup also closes whenever SaintStewardTipsViewClose is dispatched.
 */
using UnityEngine;

public class StewardTipsView:BaseViewWidgets
{
    #region UIBinder

    [ViewComponentBind(AbsolutePath = "leftBtn")]
    public FUIButton leftBtn;

    [ViewComponentBind(AbsolutePath = "rightBtn")]
    public FUIButton rightBtn;

    [ViewComponentBind(AbsolutePath = "bg/kuang/Scroll View/icon1/Label")]
    public FUILabel iconLabel1;

    [ViewComponentBind(AbsolutePath = "bg/kuang/Scroll View/icon2/Label")]
    public FUILabel iconLabel2;

    [ViewComponentBind(AbsolutePath = "bg/kuang/Scroll View/icon3/Label")]
    public FUILabel iconLabel3;

    [ViewComponentBind(AbsolutePath = "bg/kuang/Scroll View/icon4/Label")]
    public FUILabel iconLabel4; 

    #endregion
    CallBack BtnCallBack;
    int rmb;
    int pvePoint;
    int golb;
    int soulStar;
    protected override void Start()
    {
        base.Start();
        leftBtn.OnClickCallback = OnClickLeft;
        rightBtn.OnClickCallback = OnClickRight;
        // Matched by the removal in OnDestroy so a destroyed popup no longer receives the close
        // event.
        GlobalEvent.add(eEventName.SaintStewardTipsViewClose,UpView);
    }

    public void ShowView(int icon1,int icon2, int icon3, int icon4,CallBack call)
    {
        BtnCallBack = call;
        rmb = icon1;
        pvePoint = icon2;
        golb = icon3;
        soulStar = icon4;
        iconLabel1.text= Lang.get("SaintStewar_Tips_25",icon1);
        iconLabel2.text = Lang.get("SaintStewar_Tips_25",icon2);
        iconLabel3.text = Lang.get("SaintStewar_Tips_25",icon3);
        iconLabel4.text = Lang.get("SaintStewar_Tips_25",icon4);
    }

    private void UpView(params object[] args)
    {
        Close();
    }

    private void OnClickLeft(GameObject go)
    {
        Close();
    }

    private void OnClickRight(GameObject go)
    {
        // The callback is skipped when none was given, and the popup still closes.
        if (BtnCallBack != null)
        {
            BtnCallBack();
        }
        Close();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.SaintStewardTipsViewClose, UpView);

    }
}
