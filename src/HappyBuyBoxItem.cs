/*
 * Ticket purchase popup. InitData stores a round and wires the buttons, which with the slider keep
 * chooseNum between 1 and data.Cost, shown as an "n/Cost" label and as a slider fraction. The buy
 * button sends chooseNum and the round Id to HappybuyNet and closes the popup. The success
 * callback deducts rmb, records the purchase in HappyBuyModel.InputDic and refreshes an open
 * HappyBuyView.
 */
using UnityEngine;
/// <summary>
/// 购票弹窗
/// </summary>
public class HappyBuyBoxItem : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Btn1;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Btn2;
    [ViewComponentBind(ParentPath = "Content/Choose/")]
    public FUIButton UI_Min;
    [ViewComponentBind(ParentPath = "Content/Choose/")]
    public FUIButton UI_Sub;
    [ViewComponentBind(ParentPath = "Content/Choose/")]
    public FUIButton UI_Max;
    [ViewComponentBind(ParentPath = "Content/Choose/")]
    public FUIButton UI_Add;
    [ViewComponentBind(ParentPath = "Content/Choose/")]
    public UISlider UI_Slider;
    [ViewComponentBind(ParentPath = "Content/Choose/")]
    public FUILabel UI_Percent;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_TopLab;


    private HappyBuyData data;
    /// <summary>
    /// Ticket count; InitView turns 0 into 1, so the first InitData shows 1/Cost.
    /// </summary>
    private int chooseNum;

    protected override void Start()
    {
        base.Start();
        UI_TopLab.text = GameConfig.get<HappyBuyOtherDescCfg>("2").Desc;
        this.UI_Btn1.OnClickCallback = go =>
        {
            Close();
        };
        EventDelegate.Add(UI_Slider.onChange, OnSliderChange);
    }

    private void OnSliderChange()
    {
        // Truncates toward zero, but a product within float error of a whole number counts as
        // that number; e.g. Cost 10 and value 0.35 give 3, and a step that lands on 6.9999995
        // gives 7.
        float num = data.Cost * UI_Slider.value;
        int rounded = Mathf.RoundToInt(num);
        chooseNum = Mathf.Approximately(num, rounded) ? rounded : (int)num;
        // A slider near the left edge gives 0. The count is raised to 1 and the slider is moved
        // back to 1/Cost, e.g. Cost 10 puts it at 0.1.
        if (chooseNum == 0)
        {
            chooseNum = 1;
            SetSliderShow();
        }
        InitView();
    }

    private void InitView()
    {
        if (chooseNum == 0)
        {
            chooseNum = 1;
        }
        UI_Percent.text = chooseNum + "/" + data.Cost;
    }
    private void SetSliderShow()
    {
        // The slider value is chooseNum over Cost, e.g. 4 of 10 gives 0.4; ForceUpdate redraws the
        // slider right away.
        UI_Slider.value = chooseNum * 1.0f / data.Cost;
        UI_Slider.ForceUpdate();
    }
    public void InitData(HappyBuyData data)
    {
        this.data = data;
        InitView();
        SetSliderShow();
        UI_Min.OnClickCallback = go =>
        {
            chooseNum = 1;
            InitView();
            SetSliderShow();
        };
        UI_Sub.OnClickCallback = go =>
        {
            if (chooseNum <= 1) chooseNum = 1;
            else chooseNum--;
            InitView();
            SetSliderShow();
        };
        UI_Max.OnClickCallback = go =>
        {
            chooseNum = data.Cost;
            InitView();
            SetSliderShow();
        };
        UI_Add.OnClickCallback = go =>
        {
            if (chooseNum < data.Cost) chooseNum++;
            else chooseNum = data.Cost;
            InitView();
            SetSliderShow();
        };
        UI_Btn2.OnClickCallback = go =>
        {
            GameNetBase.getNet<HappybuyNet>().Buy(chooseNum, data.Id,
                () => 
                {
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, -chooseNum);
                    //增加购买数据
                    HappyBuyModel.inst.InputDic.Add(data.Id, chooseNum);
                    HappyBuyView view = BaseView.getView<HappyBuyView>();
                    if (view != null)
                    {//刷新当期信息
                        view.RefreshCurBuyData();
                        // Zeroing time restarts the view's periodic refresh countdown.
                        view.time = 0;
                    }
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HappyBuyTips2"));
                });
            // Close runs as soon as the request is sent, so the success callback later reads this
            // widget's chooseNum and data after it has closed.
            Close();
        };
    }
}
