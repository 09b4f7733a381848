/*
 * Lists the suit pieces to be made in one go next to the items they consume, shows the gold cost
 * and, once confirmed, asks the model to activate all pieces together. Awake finds the widgets,
 * Start wires the two buttons, and the caller must then call UpdateData with the piece ids, cost
 * and owning ClothView before the make button is used. OnMake either opens a confirmation box
 * whose OK sends the request, or, if gold is short, opens the coin-getting path and waits for it
 * to close so the cost label can be recolored. On success OnMakeSucess updates the local models,
 * notifies other views, refreshes the ClothView and closes.
 */
using System.Collections.Generic;
using UnityEngine;

// 套装一键制作界面
public class ClothOneKeyMakeView : BaseViewWidgets
{
    private Transform mTrans;
    
    // 可合成部件的列表
    private UIGrid mCanComposeGrid;
    // 合成所需材料的列表
    private UIGrid mConsumeGrid;
    // 关闭按钮
    private FUIButton mBtnClose;
    // 合成按钮
    private FUIButton mBtnCompse;
    // 所需的金币
    private FUILabel mGoldLabel;
    // Item的预设
    private Transform mItemTemp;
    private Transform mClothPiece;

    //套装碎片Id List
    private List<string> mStolePieceIdList;
    private int mNeedGold;
    private ClothView mClothView;

    protected override void Awake()
    {
        base.Awake();

        mTrans = transform;
        
        string aPath = "Content/";
        mCanComposeGrid = Utils.FindObj<UIGrid>(mTrans, aPath + "CanCompse/Content/Scroll View/Grid");
        mConsumeGrid = Utils.FindObj<UIGrid>(mTrans, aPath + "Consume/Content/Scroll View/Grid");

        mBtnClose = Utils.FindObj<FUIButton>(mTrans, aPath + "BtnClose");
        mBtnCompse = Utils.FindObj<FUIButton>(mTrans, aPath + "BtnCompse");
        mClothPiece = mTrans.Find(aPath + "ClothPiece");
        mGoldLabel = Utils.FindObj<FUILabel>(mTrans, aPath + "Gold/Label");

        // Item template from the view's transform dictionary, cloned for each consumed item.
        mItemTemp = ViewInfo.TransfDic["Item"];

        Utils.FindObj<FUILabel>(mTrans, aPath + "CanCompse/Top/Label").text = Lang.get("StoleOneMakeSpieces");
        Utils.FindObj<FUILabel>(mTrans, aPath + "Consume/Top/Label").text = Lang.get("HeroNeedConsumeItems");
        Utils.FindObj<FUILabel>(mTrans, aPath + "BtnCompse/Label").text = Lang.get("StoleMake");
    }

    protected override void Start()
    {
        base.Start();
        mBtnClose.OnClickCallback = OnBtnClose;
        mBtnCompse.OnClickCallback = OnMake;
    }

    // 刷新UI信息
    public void UpdateData(List<string> stolePieceIdList, int needGold, ClothView clothView)
    {
        mStolePieceIdList = stolePieceIdList;
        mNeedGold = needGold;
        mClothView = clothView;
        // NGUI color markup: red when gold is short, brown otherwise; with 500 gold and a cost of
        // 800 the label is red.
        mGoldLabel.text = (UserInfoModel.inst.Gold < mNeedGold ?"[9E1A13]":"[5f330d]") + mNeedGold.ToString() + "[-]";

        int i = 0;
        // Each piece id adds one icon to the top grid and one consumed item to the bottom grid.
        var count = mStolePieceIdList.Count;
        for (i = 0; i < count; i++)
        {
            string aPieceId = mStolePieceIdList[i];
            StolePieceConfig aConfig = Config.get<StolePieceConfig>(aPieceId);

            // 可合成的部件


            GameObject aGo = NGUITools.AddChild(mCanComposeGrid.gameObject, mClothPiece.gameObject);
            aGo.transform.localScale = Vector3.one * 0.95f;

            UISprite aBack = aGo.transform.GetComponent< UISprite>();
            FUITexture aIcon = Utils.FindObj<FUITexture>(aGo.transform, "Icon");

            aIcon.load(aConfig.icon);
            // Background falls back to quality 0 ("eqBack_0") when there is no suit data or the
            // piece is not in it.
            if (ClothModel.Inst.MStoleData() != null)
            {
                StolePiece aPiece = ClothModel.Inst.MStoleData().GetStolePiece(aPieceId);
                if (aPiece != null)
                {
                    aBack.spriteName = "eqBack_" + aPiece.quality;

                }
                else
                {
                    aBack.spriteName = "eqBack_" + 0;
                }
            }
            else
            {
                aBack.spriteName = "eqBack_" + 0;
            }


            // The consumed item is the item config named by the piece config's itemId.
            var itemBaseInfo = GameConfig.get<ItemConfig>(aConfig.itemId);

            CommonItem item = GetWidgets<CommonItem>(mItemTemp, mConsumeGrid.transform);
            item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemBaseInfo,0,"",false)
            {
                C_IsClick = true,
                C_Scroll = true
            },
            delegate(GameObject go1)
            {
                // The clone is renamed to the item id because OnItemPress reads the button's
                // parent name to pick the tooltip.
                go1.name = itemBaseInfo.id;
                go1.GetComponentInChildren<FUIButton>().onPressCallBack = OnItemPress;
            });
        }

        mCanComposeGrid.repositionNow = true;
        mConsumeGrid.repositionNow = true;
        // The guide is told the module is loaded only after both grids are filled.
        GuideDoSomething();
    }

    // 新手指引加载完成
    private void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.ClothOneKeyActiveView);
    }


    // 点击事件
    void OnItemPress(GameObject obj, bool isPress)
    {
        // The tooltip is visible only while the item is held down.
        if (isPress)
        {
            ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.item,obj,obj.transform.parent.name);
        }
        else
        {
            ToolTipsManager.Instance.HideItemTips();
        }

    }

// 关闭
    private void OnBtnClose(GameObject obj)
    {
        Close();
    }

    // 合成
    private void OnMake(GameObject obj)
    {
        // Ids are sent as one comma-joined string, e.g. "a" and "b" become "a,b".
        var partSids = string.Join(",", mStolePieceIdList.ToArray());
        Debug.Log("部件ID： " + partSids);
        if (UserInfoModel.inst.Gold >=mNeedGold)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
             {
                 content = Lang.get("StoleOneMakeNeedGold"),
                 btns = Lang.get("cancelOrSure"),
                 conditionLabel = "",
                 conditionNum = "X" + mNeedGold,
                 conditionIconType = Def.GoodsResType.money,
                 PositionForCondition = new float[] { -25, 32, 0 },
                 tip = Lang.get("StoleOneMakeYesOrNo"),
                 callback = (int types, object[] args1) =>
                 {
                     // Type 0 is cancel and only closes the box; any other choice sends the
                     // activation request.
                     if (types == 0)
                     {   GlobalEvent.dispatch(eEventName.MessageBoxClose);
                     }
                     else
                     {

                     ClothModel.Inst.ReqSetClothPieceActive(partSids, delegate (object partSidListObj)
                     {   OnMakeSucess(partSidListObj);
                     });
                     }
                 }
             });
        }
        else
        {
            
            
            // The listener is added before the coin path opens; GoldCostDisplay removes it on its
            // first call and Dispose removes it if the view goes first.
            GlobalEvent.add(eEventName.GoldPointingClose,GoldCostDisplay);
            GameUtils.ShowCoinGetPath();
        }
    
    }

    // 合成完成
    private void OnMakeSucess(object partSidListObj)
    {

        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_productSuccess"),Vector3.zero);
        // Local updates follow the id list returned in the callback rather than mStolePieceIdList.
        var partSidList = partSidListObj as List<string>;
        int i = 0;
        var count = partSidList.Count;
        for (i = 0; i < count; i++)
        {
            string aPieceId = partSidList[i];

            StolePieceConfig aConfig = Config.get<StolePieceConfig>(aPieceId);

            // Each returned piece is marked active and its itemCount of itemId is taken from the
            // bag.
            ClothModel.Inst.OnSetClothPieceActiveComp(aPieceId);
            // 移除掉背包中的物品
            BagModel.inst.RemoveItem(aConfig.itemId, aConfig.itemCount);
        }

        // Gold is deducted locally by the cost given to UpdateData.
        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, mNeedGold);

        // When every part of the suit is now active, listeners get the make-over event with the
        // role id.
        if (ClothModel.Inst.MStoleData() != null && ClothModel.Inst.MStoleData().IsActiveAllPart())
        {
            GlobalEvent.dispatch(eEventName.ClothViewPieceMakeOver,ClothModel.Inst.mRoleID);
        }

        // mClothView comes from UpdateData, so that call must happen before a make succeeds.
        mClothView.RefreshData();
        // 刷新红点   套装
        GlobalEvent.dispatch(eEventName.RefreshHeroRoleViewRedPoint);
        Close();
    }

    private void GoldCostDisplay(params object[] msg)
    {

        GlobalEvent.remove(eEventName.GoldPointingClose, GoldCostDisplay);
        // Recolors the cost against the gold held after the coin path closes.
        mGoldLabel.text = (UserInfoModel.inst.Gold < mNeedGold ? "[9E1A13]" : "[5f330d]") + mNeedGold +"[-]";

    }

    public override void Dispose()
    {
        GlobalEvent.remove(eEventName.GoldPointingClose, GoldCostDisplay);
        base.Dispose();
    }
}
