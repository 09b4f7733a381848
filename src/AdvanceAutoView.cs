/*
 * Shows a confirmation popup for advancing a role through several stages at once. It displays the
 * start and end stage, the gold cost and the required materials, and on confirm it checks gold
 * before asking the server to do the advance. ShowView must run before Unity calls Start, because
 * Start builds every widget from the fields ShowView sets. When the server replies, it charges the
 * gold, opens AdvanceSuccess with the returned stage, removes the materials from the bag and
 * closes itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdvanceAutoView : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "Content/Cancel")]
    public FUIButton CancelBtn;
    [ViewComponentBind(AbsolutePath = "Content/OnClick")]
    public FUIButton ConfirmBtn;
    [ViewComponentBind(AbsolutePath = "Content/ItemScroll")]
    public UIGrid ItemScroll;
    [ViewComponentBind(AbsolutePath = "Content/star/name")]
    public FUILabel name1;
    [ViewComponentBind(AbsolutePath = "Content/end/name")]
    public FUILabel name2;
    [ViewComponentBind(AbsolutePath = "Content/star/starIcon")]
    public FUITexture icon1;
    [ViewComponentBind(AbsolutePath = "Content/end/endIcon")]
    public FUITexture icon2;
    [ViewComponentBind(AbsolutePath = "Content/star")]
    public UISprite starKuang;
    [ViewComponentBind(AbsolutePath = "Content/end")]
    public UISprite endKuang;
    [ViewComponentBind(AbsolutePath="Content/sub2/count")]
    public FUILabel coinLabel;
    /// <summary>
    /// Role identifier sent with the advance request; it is never displayed.
    /// </summary>
    private string Sid;
    /// <summary>
    /// Gold cost, shown as "X" followed by the amount and compared with the player's gold before
    /// any request is sent.
    /// </summary>
    private int Money;
    /// <summary>
    /// Materials to show and, after success, to remove from the bag, each with its itemSid and
    /// needNum.
    /// </summary>
    private List<CompseData> ListData;
    private int StsartStage;
    private int OverStage;
    private RoleData mRoleData;

    protected override void Start()
    {
        base.Start();
        StartView();
        CancelBtn.OnClickCallback = (go) =>
        {
            Close();
        };
        ConfirmBtn.OnClickCallback = OnClick;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void StartView()
    {
        // Both sides use the same role icon; only the frame sprite, name colour and stage badge
        // differ between start and end.
        icon1.load(mRoleData.baseData.icon);
        icon2.load(mRoleData.baseData.icon);
        name1.text = mRoleData.GetName(false, true);
        var number = GameUtils.GetStagePlusByQuality(OverStage, true);
        // The end name shows the stage plus only when it is non-zero: a plus of 0 gives the bare
        // name, a plus of 2 gives name+"+2".
        name2.text = 0 == number ? mRoleData.baseData.name : mRoleData.baseData.name + "+" + number;
        coinLabel.text = "X" + Money;

        GameUtils.SetFUILabelPropByStage(StsartStage, name1, true);
        GameUtils.SetFUILabelPropByStage(OverStage, name2, true);
        starKuang.spriteName = GameUtils.GetRoleStage2SpriteName(StsartStage);
        endKuang.spriteName = GameUtils.GetRoleStage2SpriteName(OverStage);

        GameUtils.SetPieceStageShow(transform.Find("Content/star/StagePlus"), GameUtils.GetStagePlusByQuality(StsartStage, false), GameUtils.GetStagePlusByQuality(StsartStage, true), false);
        GameUtils.SetPieceStageShow(transform.Find("Content/end/StagePlus"), GameUtils.GetStagePlusByQuality(OverStage, false), GameUtils.GetStagePlusByQuality(OverStage, true), false);

        for (int i = 0; i < ListData.Count; i++)
        {
            // A slot is created for every material, even one whose itemSid is null; that slot is
            // left empty.
            CommonItem com_item = GetWidgets<CommonItem>(ViewInfo.DicGet("CommonItem"), ItemScroll.transform);
            if (ListData[i].itemSid != null)
            {
                AwardData _award = new AwardData(ListData[i].itemSid);
                // The slot shows the required amount, not what the player owns.
                _award.mCount = ListData[i].needNum;
                ItemUtils.LoadAwardItem(com_item, _award, new GeneralCommonInfo
                {
                    C_IsClick = true,
                    C_Scroll = true,
                    C_Size = 0.8f,
                    C_ShowNum = true,
                });
            }
        }

        // Lets the grid lay out the slots that were just added.
        ItemScroll.repositionNow = true;
    }

    public void ShowView(string sid, int money, List<CompseData> datas, int stage, int overstage, RoleData mroleData)
    {
        mRoleData = mroleData;
        OverStage = overstage;
        Sid = sid;
        Money = money;
        ListData = datas;
        StsartStage = stage;
    }

    private void OnClick(GameObject obj)
    {
        if (UserInfoModel.inst.Gold < Money)
        {
            // Not enough gold: show a tip and stop without contacting the server.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("notEnoughGold"));
            return;
        }
        GameNetBase.getNet<RoleInfoNet>().AllUpStage(Sid, stage =>
        {
            // Gold is charged locally only inside the server callback, so a request that never
            // answers charges nothing.
            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, Money);
            // AdvanceSuccess.ShowView reads mRoleData.Stage as the old stage, so it must receive
            // the role before anything changes that stage.
            var success = GetWidgets<AdvanceSuccess>(ViewInfo.TransfDic["AdvanceSuccess"], transform.parent);
            success.ShowView(mRoleData, stage.ToInt());
            for (int i = 0; i < ListData.Count; i++)
            {
                // Each listed material is removed from the bag in the amount needed for the whole
                // advance.
                BagModel.inst.RemoveItem(ListData[i].itemSid, ListData[i].needNum);
            }
            Close();
        });
    }
}
