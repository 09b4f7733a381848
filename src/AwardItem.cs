/*
 * Renders one row of the feast award list and claims it. awardShow must run first: it stores the
 * PartyAwardData, its type and a host transform, and fills the grid and labels. A click sends
 * GetAward with that id and type. On success the entry is removed from the model's JoinAwardData
 * (type 1) or HoldAwardData (type 2), and ArmyFeastView refreshes. A CommonGetAwardView then opens
 * under the host transform; when it finishes, ArmyFeastViewRefreshAward is dispatched so the award
 * panel reloads.
 */
using UnityEngine;

public class AwardItem : BaseViewWidgets
{
    [ViewComponentBindAttribute(ParentPath = "AwardBG/")]
    public FUIButton UI_Btn;
    [ViewComponentBindAttribute(ParentPath = "AwardBG/List/")]
    public UIGrid UI_Grid;
    [ViewComponentBindAttribute(AbsolutePath = "NameLabel")]
    public FUILabel NameLabel;
    [ViewComponentBindAttribute(AbsolutePath = "AwardLabel")]
    public FUILabel AwardLabel;
    private bool isPartyAward;
    private PartyAwardData datas;
    private int awardType;
    public Transform item;
    private Transform tran;
    protected override void Start()
    {
        base.Start();
        UI_Btn.OnClickCallback = BtnOnClick;
    }

    private void BtnOnClick(GameObject go)
    {
        // Copies the row's data and type before the request, so a later awardShow call on this row
        // cannot change which entry the reply removes.
        PartyAwardData claimData = datas;
        int claimType = awardType;
        GameNetBase.getNet<ArmyFeastNet>().GetAward(claimData.id, claimType, (award) =>
        {
            if (claimType == 1)
            {
                // Type 1 claims are removed from the join award list by matching id.
                for (int i = 0; i < ArmyFeastModel.inst.JoinAwardData.Count; i++)
                {
                    if (ArmyFeastModel.inst.JoinAwardData[i].id == claimData.id)
                    {
                        ArmyFeastModel.inst.JoinAwardData.Remove(ArmyFeastModel.inst.JoinAwardData[i]);
                    }
                }
            }
            else if (claimType == 2)
            {
                // Type 2 claims are removed from the hold award list by matching id.
                for (int i = 0; i < ArmyFeastModel.inst.HoldAwardData.Count; i++)
                {
                    if (ArmyFeastModel.inst.HoldAwardData[i].id == claimData.id)
                    {
                        ArmyFeastModel.inst.HoldAwardData.Remove(ArmyFeastModel.inst.HoldAwardData[i]);
                    }
                }
            }
            else
            {
                Log.error("奖励获取错误");
            }
            BaseView.getView<ArmyFeastView>().ArmyFeastViewAwardRefresh(null);
            // The reward popup is placed under the transform passed to awardShow, which
            // PartyAwardView sets to its own transform.
            CommonGetAwardView commonGetAwardView = GetWidgets<CommonGetAwardView>(this.ViewInfo.DicGet("GetAwardView"), tran, null);            
            commonGetAwardView.ShowAwards(award,()=> {
                GlobalEvent.dispatch(eEventName.ArmyFeastViewRefreshAward);
            });
        });
    }


    /// <summary>
    /// Clears the grid and adds one CommonItem per award entry. Type 1 shows a name from key
    /// "ArmyFeast_award_str" plus data.type, with data.name, and a multiplier line only when fold
    /// is not 1.0. Type 2 uses key "ArmyFeast_award_str2" plus data.type and clears the second
    /// label. Any other type leaves both labels as they were.
    /// </summary>
    public void awardShow(PartyAwardData data, int type, Transform transform)
    {
        datas = data;
        awardType = type;
        tran = transform;
        GameUtils.TransfClearChilds(UI_Grid.transform);
        for (int i = 0; i < data.award.Count; i++)
        {
            CommonItem item = GetWidgets<CommonItem>(this.ViewInfo.DicGet("CommonItem"), UI_Grid.transform, null);
            if (data!=null)
            {
                ItemUtils.LoadAwardItem(item, data.award[i], new GeneralCommonInfo
                {
                    C_IsClick = true,
                    C_Scroll = true,
                    C_Size = 0.8f,
                }, null);
            }


        }
        if (type == 1)
        {
            NameLabel.setText(Lang.get("ArmyFeast_award_str" + data.type, data.name));
            if (data.fold != 1.0f)
            {
                AwardLabel.setText(Lang.get("ArmyFeast_award_str3", data.fold));
            }
            else
            {
                AwardLabel.setText("");
            }
           
        }
        else if (type == 2)
        {           
            NameLabel.setText(Lang.get("ArmyFeast_award_str2" + data.type));
            AwardLabel.setText("");
        }
        // Repositions the grid so the newly added award items are laid out.
        UI_Grid.repositionNow = true;
    }
    
}
