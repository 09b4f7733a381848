/*
 * Fills a tooltip panel for one award. It clears the item slot, spawns a CommonItem icon through
 * the parent view's widget table, and then writes the item's name, description and, if asked, the
 * held count into the bound labels. InitData can be called again for another award, and each call
 * rebuilds the icon.
 */
using UnityEngine;

public class ArmtTrialItemTipsView : BaseViewWidgets
{
    #region 初始化
    protected override void Awake()
    {
        base.Awake();
    }
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_DesLab;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_NameLab;
    [ViewComponentBind(ParentPath = "Content/")]
    public Transform UI_ItemTrans;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_HaveLab;

    protected override void Start()
    {
        base.Start();

    }
    #endregion
    public void InitData(AwardData data,bool showHave=true)
    {
        // Clearing the slot first keeps repeated InitData calls from stacking several icons under
        // UI_ItemTrans.
        GameUtils.TransfClearChilds(UI_ItemTrans);
        CommonItem item = GetWidgets<CommonItem>(ParentView.ViewInfo.DicGet("CommonItem"), UI_ItemTrans);
        ItemUtils.LoadAwardItem(item, data, new GeneralCommonInfo
        {
            C_IsClick = true,
            C_Size = 0.8f,
            C_ShowNum = false,
        }, (o, p) =>
        {

        });

        UI_NameLab.text = data.mItemData.baseData.name;
        UI_DesLab.text = data.mItemData.baseData.desc;
        // With showHave false the label is emptied, so it does not keep the previous award's
        // count.
        if(showHave)
        UI_HaveLab.text = Lang.get("BagItemView_tips1_two",  data.mCount);
        else
        UI_HaveLab.text =string.Empty;
    }

   
}
