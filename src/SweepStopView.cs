/*
 * Shows the result of a sweep. SweepAutoView creates this view and calls ShowView with the totals,
 * a result code and the single flag. This must happen before Start, because Start builds the
 * display from those values. ShowView switches between the completed and stopped banners and sets
 * the tip text. Start gives the exp to the user, fills the labels and item grid, and wires up the
 * buttons.
 */
using UnityEngine;
using System.Collections.Generic;


public class SweepStopView : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath="Content/CloseBtn")]
    public FUIButton UI_CloseBtn;
    [ViewComponentBind(AbsolutePath="Content/power/count")]
    public FUILabel VitLaber;
    [ViewComponentBind(AbsolutePath="Content/SourceBar/exp/num")]
    public FUILabel expLaber;
    [ViewComponentBind(AbsolutePath="Content/SourceBar/coin/num")]
    public FUILabel coinLaber;
    [ViewComponentBind(AbsolutePath="Content/SourceBar/nenula/num")]
    public FUILabel nenulaLaber;
    [ViewComponentBind(AbsolutePath="Content/tip")]
    public FUILabel tip;
    [ViewComponentBind(AbsolutePath="Content/ItemScroll")]
    public UIGrid ItemScroll;
    [ViewComponentBind(AbsolutePath="Content/Confirm")]
    public FUIButton Btn;


    [ViewComponentBind(AbsolutePath = "Saodangwancheng/Saodangwancheng/GameObject/wancheng")]
    public GameObject wancheng;

    [ViewComponentBind(AbsolutePath = "Saodangwancheng/Saodangwancheng/GameObject/zhongzhi")]
    public GameObject zhongzhi;



    protected override void Start()
    {
        base.Start();
        StartView();

        UI_CloseBtn.OnClickCallback = OnClick;
        // Close always refreshes and closes. Confirm does the same for a completed run or a single
        // sweep; after a run that didn't complete in non-single mode, it also dispatches
        // ShowSweepView before closing.
        if (viewType == 1)
        {
            Btn.OnClickCallback = OnClick;
        }
        else
        {
            if(isSingle)
            {
                Log.l("single");
                Btn.OnClickCallback = OnClick;
            }
            else
            {
                Log.l("not single");
                Btn.OnClickCallback = (GameObject go) =>
                {
                    GlobalEvent.dispatch(eEventName.JinJieRefreshView);
                    GlobalEvent.dispatch(eEventName.ShowSweepView);
                    Close();
                };
            }
        }
    }

    bool isSingle = false;

    /// <summary>
    /// type 1表示完成，2表示体力不足，3表示手动停止
    /// </summary>
    public void ShowView(long exp, long money, int nenula, List<ItemData> data, int type, bool single)
    {
        viewType = type;
        allExp = exp;
        allMoney = money;
        allNenula = nenula;
        allItem = data;
        isSingle = single;
        // Code 1 hides the tip and shows the completed banner; any other code shows the tip and
        // the stopped banner.
        if (type == 1)
        {
            tip.gameObject.SetActive(false);
            wancheng.SetActive(true);
            zhongzhi.SetActive(false);

        }
        else
        {
            tip.gameObject.SetActive(true);
            // Codes other than 2 and 3 still show the tip, with whatever text it already had.
            if (type == 2)
            {
               tip.text = Lang.get("Advance_Stop");
            }
            else if (type == 3)
            {
                tip.text = Lang.get("Advance_Stop_2");
            }
            wancheng.SetActive(false);
            zhongzhi.SetActive(true);

        }
    }

    void OnClick(GameObject obj)
    {
        GlobalEvent.dispatch(eEventName.JinJieRefreshView);
        Close();
    }


    long allExp;
    long allMoney;
    int allNenula;
    List<ItemData> allItem = new List<ItemData>();
    int viewType;

    /// <summary>
    /// The run's exp is given to the user here rather than in SweepAutoView, so it is added once
    /// each time a result view starts.
    /// </summary>
    protected void StartView()
    {
        UserInfoModel.inst.AddExp(allExp, true);
        expLaber.text = allExp.ToString();
        VitLaber.text = allExp.ToString();
        coinLaber.text = allMoney.ToString();
        nenulaLaber.text = allNenula.ToString();

        // Items are created from the end of allItem, so entries that addAllData put at the front
        // appear last in the grid. An entry with a null sid still creates an empty widget.
        for (int i = allItem.Count - 1; i >= 0; i--)
        {
            CommonItem commonItem = this.GetWidgets<CommonItem>(ViewInfo.DicGet("CommonItem"), ItemScroll.transform);
            if (allItem[i].sid != null)
            {
                AwardData awardData = new AwardData(allItem[i].sid);
                awardData.mCount = allItem[i].count;
                ItemUtils.LoadAwardItem(commonItem, awardData, new GeneralCommonInfo()
                {
                    C_IsClick = true,
                    C_Scroll = true,
                    C_Size = 0.8f,
                    C_ShowNum = true
                });
            }
        }
        ItemScroll.repositionNow = true;
    }



}
