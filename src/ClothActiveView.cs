/*
 * Shows what activating one cloth piece costs and sends the activation request. Awake caches the
 * widgets, and OnShow wires the left and right buttons to step through the model's callback list.
 * InitStoleActiveView must then be called with the piece config and the owning ClothView. It fills
 * the icon, item and gold labels and sets up the make button. A bag-update listener keeps the item
 * count label current while the view lives, and OnDestroy removes it. After a successful server
 * reply the view updates the model, bag and gold, refreshes the ClothView and closes itself.
 */
using UnityEngine;

public class ClothActiveView : BaseViewWidgets
{
    private UILabel stolePieceNameLabel;  //圣衣部件名称标签
    private UILabel needItemCountLabel;    //需要道具数量
    private FUITexture stolePieceTexture;  //圣衣部件图标
    private Transform itemTexture;   // 需要道具
    private GameObject itemObj;
    private UILabel needMoneyLabel;  //钻石数量标签
    private FUIButton makeButton;    //激活按钮
    private FUIButton closeButton;
    //道具不够  的 UILable
    private UILabel mMakeItemsNot; 
    //剧情按钮右
    private FUIButton m_rightButton;
    //剧情按钮左
    private FUIButton m_leftButton;
    /// <summary>
    /// Config id of the required item; OnItemInBagChange compares each bag update against it.
    /// </summary>
    private string itemId;
    private StolePieceConfig stolePiece;
    /// <summary>
    /// Blocks a second activation request. OnShow and InitStoleActiveView reset it, and the make
    /// handler sets it just before sending the request.
    /// </summary>
    private bool mIsMake = false;
    private UIWidget mMask;
    /// <summary>
    /// Created by the first InitStoleActiveView call that finds the item config, then reused by
    /// later calls.
    /// </summary>
    private CommonItem mNeedToolCommonItem;
    private ClothModel mModel;
    /// <summary>
    /// Owning view, refreshed after a successful activation and passed again when the view
    /// re-initialises after the gold path closes.
    /// </summary>
    private ClothView mClothView;
    protected override void Awake()
    {
        base.Awake();

        itemTexture = Utils.FindObj<Transform>(this.transform, "NeedTool");
        stolePieceTexture = Utils.FindObj<FUITexture>(this.transform, "StolePiece");
        stolePieceNameLabel = Utils.FindObj<UILabel>(this.transform, "StolePieceName");
        needItemCountLabel = Utils.FindObj<UILabel>(this.transform, "NeedItemCount");
        closeButton = Utils.FindObj<FUIButton>(this.transform,"Content/CloseBtn");
        makeButton=Utils.FindObj<FUIButton>(this.transform,"BtnMake");
        needMoneyLabel = Utils.FindObj<UILabel>(this.transform, "NeedMoney");
        mMask = Utils.FindObj<UIWidget>(this.transform, "Container");
        m_rightButton = transform.Find("Content/RightButton").GetComponent<FUIButton>();
        m_leftButton = transform.Find("Content/LeftButton").GetComponent<FUIButton>();


        mMakeItemsNot = Utils.FindObj<UILabel>(transform,"MakeItemsNot");
        // The shortage hint text is set once here; InitStoleActiveView only toggles its
        // visibility.
        mMakeItemsNot.text=Lang.get("StoleTip7");
        mMakeItemsNot.gameObject.SetActive(false);
        mModel = ClothModel.Inst;

    }

    protected override void OnShow()
    {
        base.OnShow();
        mIsMake = false;
        m_rightButton.OnClickCallback = (_go) =>
        {
            // Moves the shared model index forward and at once invokes the callback at that
            // position with null, so the list must hold an entry for every index the buttons can
            // reach.
            ClothModel.Inst.CurrentCallBackIndex++;
            Debug.Log(" INDEX: " + ClothModel.Inst.CurrentCallBackIndex);
            ClothModel.Inst.m_EquipCallBackList[ClothModel.Inst.CurrentCallBackIndex](null);
        };

        m_leftButton.OnClickCallback = (_go) =>
        {
            // Does what the right button does, but steps the same shared index back before
            // invoking.
            ClothModel.Inst.CurrentCallBackIndex--;
            Debug.Log(" INDEX: " + ClothModel.Inst.CurrentCallBackIndex);
            ClothModel.Inst.m_EquipCallBackList[ClothModel.Inst.CurrentCallBackIndex](null);
        };

        GuideDoSomething();
    }


    private void GuideDoSomething()
    {
        // Reports this view to the guide model as loaded.
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.ClothActiveView);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Pairs with the listener added in InitStoleActiveView, so bag updates stop reaching a
        // destroyed view.
        GlobalEvent.remove(eEventName.BagUpdateItem, OnItemInBagChange);
    }

    private void OnItemInBagChange(params object[] pars)
    {
        // Only the first argument is read. Anything that is not ItemData, or any item other than
        // the required one, leaves the label untouched.
        ItemData item = pars[0] as ItemData;
        if (item != null && item.baseData.id == itemId)
        {
            // Only the label is refreshed; the count and itemInfo captured by the make button's
            // click handler keep the values they had at init.
            needItemCountLabel.text = "[5B4638]" + item.count + "/" + stolePiece.itemCount+ "[-]";
        }
    }


    /// <summary>
    /// 初始化圣衣部件激活界面
    /// </summary>
    public void InitStoleActiveView( StolePieceConfig stolePiece,ClothView clothView)
    {
        this.stolePiece = stolePiece;
        mClothView=clothView;
        // Turns the collider back on, since a successful activation disables it.
        makeButton.GetComponent<BoxCollider>().enabled = true;
        mIsMake=false;

        AddEventListenerTarget(GlobalEvent.inst, eEventName.BagUpdateItem, OnItemInBagChange, false, false);


        stolePieceTexture.load(stolePiece.icon);

        HeroRoleModel.inst.SetMRoleCoinInfo(-1, new object[] { 0, this.stolePiece });

        //显示需要的道具
        var item = GameConfig.get<ItemConfig>(stolePiece.itemId);
        var itemInfo = BagModel.inst.GetItemBySid(stolePiece.itemId);
        this.itemId = stolePiece.itemId;
        if (item != null)
        {
            if (null == mNeedToolCommonItem)
            {
               // The item widget is built from the shared Item prefab under the NeedTool
               // transform.
               mNeedToolCommonItem= GetWidgets<CommonItem>(ViewInfo.TransfDic["Item"], itemTexture);
            }
          
            mNeedToolCommonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(item)
                {
                C_ShowTips = false, 
                C_IsClick = true
                }, go =>
            {
                // The default press behaviour is cleared, so clicking the icon opens the equipment
                // detail view instead.
                var btn = go.transform.Find("icon").GetComponent<FUIButton>();
                btn.onPressCallBack = null;
                btn.OnClickCallback = CompositeAndEquipmentViewShow;
            });
            // The frame sprite name is built from the item quality; for example, quality 3 gives
            // eqBack_3.
            this.stolePieceTexture.transform.Find("stage").GetComponent<UISprite>().spriteName = "eqBack_" + item.quality;
        }
        else
        {
            Log.error("圣衣部件激活需要的道具id：" + stolePiece.itemId + "不存在");
        }
        //需要道具数量
        int count = 0;
        if (itemInfo != null)
        {
            count = itemInfo.count;
        }
        //如果道具数量不够 就不能点激活按钮
        if (count < stolePiece.itemCount)
        {
            needItemCountLabel.text = "[ff0000]" + count + "[-][5f330d]/" + stolePiece.itemCount + "[-]";
            mMakeItemsNot.gameObject.SetActive(true);
            needMoneyLabel.gameObject.SetActive(false);

        }
        else
        {
            mMakeItemsNot.gameObject.SetActive(false);
            needMoneyLabel.gameObject.SetActive(true);
            needItemCountLabel.text = "[5f330d]" + count + "/" + stolePiece.itemCount + "[-]";

            //钻石
            needMoneyLabel.text = stolePiece.goldCount.ToString();
            // The gold cost turns red only when it exceeds the player's gold, so having exactly
            // the cost is enough.
            if (stolePiece.goldCount > UserInfoModel.inst.Gold)
            {
                needMoneyLabel.color = new Color(1.0f, 0, 0);
            }
            else
                needMoneyLabel.color = new Color(0.34509805f, 0.18823530f, 0.05098039f);

        }

        //圣衣部件名称
        stolePieceTexture.transform.Find("name").GetComponent<UILabel>().text = stolePiece.name;
        stolePieceNameLabel.text = Lang.get("StoleMake") + stolePiece.name;

        itemInfo = BagModel.inst.GetItemBySid(stolePiece.itemId);

        //如果不能激活 位置变黑
        if (!(itemInfo != null && count >= stolePiece.itemCount) ||
            stolePiece.goldCount > UserInfoModel.inst.Gold)
        {
            makeButton.disabledColor = Color.black;
            makeButton.SetBttonDisableState(UIButtonColor.State.Disabled);
        }
        else
        {
            makeButton.SetBttonDisableState(UIButtonColor.State.Normal);
        }

        //按钮监听
        closeButton.OnClickCallback = (go) => Close();
        makeButton.OnClickCallback = (go) =>
        {
            // Checks run in a fixed order: materials, then gold, then the in-progress flag, so a
            // shortage message takes precedence over the duplicate-request tip.
            if (itemInfo == null || count < stolePiece.itemCount)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughMaterialForProducting"), Vector3.zero);
                return;
            }

            if (stolePiece.goldCount > UserInfoModel.inst.Gold)
            {
                GameUtils.ShowCoinGetPath(true);
                // When the gold-path view closes, the whole view is re-initialised with the same
                // piece, so the gold check runs against the new balance.
                GlobalEvent.add(eEventName.GoldPointingClose,(object[] arg) =>
                {
                    this.InitStoleActiveView(this.stolePiece,mClothView);
                },true);
                return;
            }

            if(mIsMake)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_222"), Vector3.zero);
                return;
            }

            // The flag and the disabled collider stop further clicks until the reply arrives.
            mIsMake = true;

            makeButton.GetComponent<BoxCollider>().enabled=false;

            //请求服务器，激活圣衣部件
            mModel.ReqSetClothPieceActive(stolePiece.stolePieceId,(partSidListObj) =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,stolePiece.name+ Lang.get("tips_productSuccess"),Vector3.zero);
                mModel.OnSetClothPieceActiveComp(stolePiece.stolePieceId);
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, stolePiece.goldCount);
                BagModel.inst.RemoveItem(stolePiece.itemId, stolePiece.itemCount);
                if (mModel.MStoleData() != null && mModel.MStoleData().IsActiveAllPart())
                {
                    GlobalEvent.dispatch(eEventName.ClothViewPieceMakeOver, mModel.mRoleID);
                }

                mClothView.RefreshData();
                // After ten units the collider is disabled again if the button still exists, so it
                // stays unclickable.
                SetTimeout.add(10,()=> {
                    if (null != makeButton)
                    {
                        makeButton.GetComponent<BoxCollider>().enabled = false;     
                    }
                });
                // Unity's overloaded null check, which is true only while this component has not
                // been destroyed.
                if (null != this)
                {
                    Close();
                }
                GlobalEvent.dispatch(eEventName.RefreshHeroRoleViewRedPoint);
            });
        };
    }

    private void CompositeAndEquipmentViewShow(GameObject go)
    {
        // Opens the equipment detail view for the required item, passing the needed count and the
        // current role config. Nothing happens if the item config is missing.
        var item = GameConfig.get<ItemConfig>(this.stolePiece.itemId);
        if (item != null)
        {
            var roleConfig = Config.get<RoleConfig>(mModel.mRoleID);
            HeroRoleModel.inst.SetMRoleEquipInfo(item.id, this.stolePiece.itemCount, roleConfig, false
                , -1, new object[] { 0, this.stolePiece });
            //装备详情界面显示
            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
        }
    }
}
