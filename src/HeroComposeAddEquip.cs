/*
 * Shows the result of a one-key equip compose for a HeroEquipFormation: the equipment it can
 * produce, the items it will consume and the gold it needs. UpdateData stores the formation and
 * fills both grids from its mComposeAddEquipData, so it has to be called before either button is
 * used. Holding down an item shows its tooltip, and releasing it hides the tooltip. Both buttons
 * end by calling the formation's DoOneEquip and closing the panel. The close button first clears
 * the data's Flag, while the compose button requires enough gold and leaves Flag unchanged.
 */
using UnityEngine;
using System.Collections.Generic;



public class HeroComposeAddEquip : BaseViewWidgets
{
    private Transform mTrans;
    /// <summary>
    /// 金币数量
    /// </summary>
    private FUILabel mGoldLabel;
    /// <summary>
    /// 可合成的装备
    /// </summary>
    private UIGrid mCanComposeGrid;
    /// <summary>
    /// 需要消耗的物品
    /// </summary>
    private UIGrid mConsumeGrid;
    /// <summary>
    /// 关闭按钮
    /// </summary> 
    private FUIButton mBtnClose;
    /// <summary>
    /// 合成按钮
    /// </summary>
    private FUIButton mBtnCompse;
    /// <summary>
    /// 道具模版
    /// </summary>
    private Transform mItemTemp;

    private HeroEquipFormation mHeroEquipFormation;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        string str = "Content/";
        mGoldLabel = Utils.FindObj<FUILabel>(mTrans, str + "Gold/Label");
        mCanComposeGrid = Utils.FindObj<UIGrid>(mTrans, str + "CanCompse/Content/Scroll View/Grid");
        mConsumeGrid = Utils.FindObj<UIGrid>(mTrans, str + "Consume/Content/Scroll View/Grid");
        mBtnClose = Utils.FindObj<FUIButton>(mTrans, str + "BtnClose");
        mBtnCompse = Utils.FindObj<FUIButton>(mTrans, str + "BtnCompse");
        // Template for every item cell, taken from the view's transform dictionary under "Item".
        mItemTemp = ViewInfo.TransfDic["Item"];

        Utils.FindObj<FUILabel>(mTrans, str + "CanCompse/Top/Label").text = Lang.get("HeroCanComposeEquip");
        Utils.FindObj<FUILabel>(mTrans, str + "Consume/Top/Label").text   = Lang.get("HeroNeedConsumeItems");
        Utils.FindObj<FUILabel>(mTrans, str + "BtnCompse/Label").text = Lang.get("HeroComposeAddEquip");
    }

    protected override void Start()
    {
        base.Start();
        mBtnClose.OnClickCallback = OnBtnCloseAddEquip;
        mBtnCompse.OnClickCallback   = OnComposeAddEquip;
    }

    public void UpdateData(HeroEquipFormation heroEquipFormation)
    {
        mHeroEquipFormation = heroEquipFormation;
        int i = 0;
        int Length = 0;
        // Each sid in OneKeyEquipedSidList becomes one clickable, scrollable cell in the compose
        // grid.
        Length =mHeroEquipFormation.mComposeAddEquipData.OneKeyEquipedSidList.Count;        
        for (i = 0; i < Length; i++)
        {
            CommonItem _ci = GetWidgets<CommonItem>(mItemTemp, mCanComposeGrid.transform);
            ItemConfig itemConfig = Config.get<ItemConfig>(mHeroEquipFormation.mComposeAddEquipData.OneKeyEquipedSidList[i]);
          
            _ci.InitCommonItem(CommonItemType.ITEM,
                new CommonItemInfo(itemConfig, -1, "", false)
                {
                    C_IsClick = true,
                    C_Scroll = true


                }, go =>
                {
                    // The cell is renamed to the item id and its button's press handler is set;
                    // OnItemPress later reads the id back from the button's parent name.
                    go.name = itemConfig.id;
                    go.GetComponentInChildren<FUIButton>().onPressCallBack = OnItemPress;                   
                });           
        }
        // repositionNow makes the grid lay out the newly added cells.
        mCanComposeGrid.repositionNow = true;

        Length = mHeroEquipFormation.mComposeAddEquipData.OneKeyConsumeItemsList.Count;

        // Only each entry's key, an item id, is used to build the consume cells.
        foreach (KeyValuePair<string, int> a in mHeroEquipFormation.mComposeAddEquipData.OneKeyConsumeItemsList)
        {
            CommonItem _ci = GetWidgets<CommonItem>(mItemTemp, mConsumeGrid.transform);
            ItemConfig itemConfig = Config.get<ItemConfig>(a.Key);
            _ci.InitCommonItem(CommonItemType.ITEM,
                new CommonItemInfo(itemConfig, -1, "", false)
                {
                    C_IsClick = true,
                    C_Scroll = true
                }, go1 =>
                {
                    go1.name = itemConfig.id;
                    go1.GetComponentInChildren<FUIButton>().onPressCallBack = OnItemPress;
                });
        }
        mConsumeGrid.repositionNow = true;
        mGoldLabel.text = mHeroEquipFormation.mComposeAddEquipData.OneKeyComposeNeedGold.ToString();
    }

    void OnItemPress(GameObject obj, bool isPress)
    {
        if (isPress)
        {
            // The item id comes from the pressed button's parent name, which is the renamed cell
            // when the button is its direct child.
            ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.item, obj, obj.transform.parent.name); 
        }
        else
        {
            ToolTipsManager.Instance.HideItemTips();
        }
    }

    void OnBtnCloseAddEquip(GameObject obj)
    {
        // Clearing Flag before DoOneEquip is the only difference from the compose path apart from
        // the gold check.
        mHeroEquipFormation.mComposeAddEquipData.Flag = false;
        mHeroEquipFormation.DoOneEquip();
        Close();
    }
    /// <summary>
    /// 一键装备合成
    /// </summary>
    /// <param name="obj"></param>
    void OnComposeAddEquip(GameObject obj)
    {
        // Gold is compared with OneKeyComposeNeedGold; when there is not enough, only a tip is
        // shown and the panel stays open.
        if (UserInfoModel.inst.Gold < mHeroEquipFormation.mComposeAddEquipData.OneKeyComposeNeedGold)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("notEnoughGold"),Vector3.zero);
        }
        else
        {         
            mHeroEquipFormation.DoOneEquip();
            Close();
        }
    }
    public override void Dispose()
    {
        base.Dispose();
    }
}
