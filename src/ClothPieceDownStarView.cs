/*
 * Lowers one star of a suit piece: it shows the piece at its current star and one star lower,
 * lists the items handed back, shows the premium currency cost and sends the request. ClothView
 * calls InitStolePartDownStarView, which stores the piece and view and fills everything through
 * InitBackInfo. The OK button either prompts for recharge when currency is short or calls
 * DownStarFinalHandle. When the server answers, the cost is deducted, the piece loses a star,
 * returned items go into the bag and an award view is shown; once it finishes, the suit star may
 * drop by one and other views are notified and refreshed.
 */
using UnityEngine;

public class ClothPieceDownStarView : BaseViewWidgets {
    private FUIButton OkBtn;
    private UILabel evolutionNeedGoldCount;
    private UILabel backUiLabel;
    private FUILabel starDownDesc;
    private Transform contentRoot;
    private FUITexture mPiece1;
    private GameObject mInfo;
    private UILabel stolePieceName;

    //上一阶
    private Transform mPiece1Root;

    //下一阶
    private Transform mPiece2Root;
    private Transform mPieceItem;
    private ClothPieceItemView mPiece1Item;
    private ClothPieceItemView mPiece2Item;
    //item
    private GameObject mItem;
    //item的父节点
    private UIGrid mGrid;
    private FUIButton closeButton;

    private ClothModel mModel;
    private ClothView mClothView;
    private StoleData mStoleData;
    private StolePiece mStolePiece;

    private StolePieceStarConfig mStolePieceStarConfig;

    protected override void Awake() {
        base.Awake();
        contentRoot = Utils.FindObj<Transform>(transform, "ContentRoot/root");
        evolutionNeedGoldCount = Utils.FindObj<UILabel>(contentRoot, "NeedMoney");
        OkBtn = Utils.FindObj<FUIButton>(contentRoot, "OkBtn");
        OkBtn.transform.Find("Label").GetComponent<UILabel>().text = Lang.get("clothPieceStarDown_btn");

        closeButton = Utils.FindObj<FUIButton>(transform, "CloseBtn");
        mPiece1Root = Utils.FindObj<Transform>(contentRoot, "Top/Piece1");
        mPiece2Root = Utils.FindObj<Transform>(contentRoot, "Top/Piece2");
        mInfo = contentRoot.Find("Info").gameObject;
        mPiece1 = Utils.FindObj<FUITexture>(contentRoot, "Top/Piece1");

        mItem = contentRoot.Find("ItemInfo/ItemIcon").gameObject;
        mGrid = Utils.FindObj<UIGrid>(contentRoot, "ItemInfo/Scroll View/Grid");
        stolePieceName = Utils.FindObj<UILabel>(contentRoot, "Top/PieceName");  
        backUiLabel = Utils.FindObj<UILabel>(contentRoot, "needitem");
        backUiLabel.text = Lang.get("clothPieceStarDown");
        starDownDesc = Utils.FindObj<FUILabel>(mInfo.transform, "descLabel");
        starDownDesc.setText(Lang.get("clothPieceStarDown_Desc"));
        mModel = ClothModel.Inst;
    }

    protected override void Start() {
        base.Start();
       closeButton.OnClickCallback = delegate(GameObject go) {
            Close();
        };
        // The gold listener is added here and removed again in OnDestroy.
        GlobalEvent.add(eEventName.AddGlod,OnGoldChange);
        OkBtn.OnClickCallback = OnDownPieceStar;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(this != null)
            GlobalEvent.remove(eEventName.AddGlod,OnGoldChange);
    }

    // 当金币不足时变色
    private void OnGoldChange(params object[] args)
    {
        // Recolors the cost label from the config's needGold whenever the AddGlod event fires.
        if (mStolePieceStarConfig.needGold > UserInfoModel.inst.Gold)
        {
            evolutionNeedGoldCount.text = "[FF0033]" + mStolePieceStarConfig.needGold + "[-]";
        }
        else
        {
            evolutionNeedGoldCount.text = "[5f330d]" + mStolePieceStarConfig.needGold + "[-]";
        }
    }
    //外部调用优先-------------如果数据结构发生变化，注意更换内部调用
    public void InitStolePartDownStarView(StolePiece stolePiece, ClothView clothView)
    {
        mClothView = clothView;
        mStolePiece = stolePiece;
        // Always fills from the model's current suit data, not from a caller-supplied one.
        InitBackInfo (mModel.MStoleData(), stolePiece);

    }

    //内部调用
    public void InitBackInfo(StoleData stoleData, StolePiece stolePiece)
    {
        mStoleData = stoleData;
        mStolePieceStarConfig =
            Config.get<StolePieceStarConfig>(stolePiece.stolePieceId +stolePiece.star);
        // Without a config for the current star nothing below runs and the widgets keep their
        // earlier content.
        if (mStolePieceStarConfig != null)
        {
           // Reads the mStolePiece field, so InitBackInfo needs InitStolePartDownStarView to have
           // set it; the suit name is prefixed with "·" when the role has a StoleConfig.
           stolePieceName.text = mStolePiece.StolePieceInfo.name;
            StoleConfig roleStoleConfig =  Config.get<StoleConfig>(ClothModel.Inst.mRoleID);
            if (roleStoleConfig != null)
            {
                stolePieceName.text =  roleStoleConfig.name + "·"+mStolePiece.StolePieceInfo.name;
            }
            if (mPieceItem == null)
            {
                // The piece template is taken from the ClothView's dictionary, so mClothView must
                // be set before the first call.
                mPieceItem = mClothView.ViewInfo.DicGet("ClothPieceItem");
            }

            //1，2 item view
            if (mPiece1Item == null)
                mPiece1Item = GetWidgets<ClothPieceItemView>(mPieceItem, mPiece1Root);

            if (mPiece2Item == null)
                mPiece2Item = GetWidgets<ClothPieceItemView>(mPieceItem, mPiece2Root);

            string aStoleId = ClothModel.Inst.mRoleID;

            int aLevel = stolePiece.currentLevel;

            mPiece1Item.SetData(stolePiece, aStoleId, aLevel, false);

            // A new piece one star lower, with the same exp and quality, serves only as the
            // preview; the real piece is unchanged here.
            var aPiece = new StolePiece(aStoleId, stolePiece.stolePieceId, stolePiece.currentExp, stolePiece.quality, stolePiece.star - 1);
            mPiece2Item.SetData(aPiece, aStoleId, aLevel, false);
            Utils.clearChild(mGrid.transform);

            var mStolePieceStarConfiginfo =
                Config.get<StolePieceStarConfig>(stolePiece.stolePieceId + (stolePiece.star -1));
            // Items returned come from the config of the lower star; each needTools entry holds an
            // item id at index 0 and a count at index 1.
            var LengthOfcontinueTaskAward = mStolePieceStarConfiginfo.needTools.Length;
            for (int i = 0; i < LengthOfcontinueTaskAward; i++)
            {
                CommonItem items = GetWidgets<CommonItem>(ViewInfo.TransfDic["Item"], mGrid.transform);
                ItemConfig itemInfoData =
                    GameConfig.get<ItemConfig>(mStolePieceStarConfiginfo.needTools[i][0].ToString());
                if (itemInfoData != null)
                {
                    items.InitCommonItem(CommonItemType.ITEM,
                        new CommonItemInfo(itemInfoData, mStolePieceStarConfiginfo.needTools[i][1], "", false)
                        {
                            C_Size = 0.8f,
                            C_IsClick = true,
                            I_Num = mStolePieceStarConfiginfo.needTools[i][1]
                        }
                        );
                }
            }

            // When the lower star falls below the suit's current star, that suit star's item
            // consumption is also listed: piece star 3 with suit star 3 gives 2 < 3, so the config
            // for suit star 2 is read.
            if (stolePiece.star-1 < mModel.MStoleData().CurrentStar)
            {
                StoleUpStarConfig mStoleUpStarConfig =
                     GameConfig.get<StoleUpStarConfig>(mModel.MStoleData().StoleId + (stolePiece.star - 1));

                 var len = mStoleUpStarConfig.consume.Length;
                 for (int i = 0; i < len; i++)
                 {
                     var def = (Def.GoodsResType) mStoleUpStarConfig.consume[i][0];
                     // Consume entries are [type, id, count]; only item-type entries are listed.
                     if (def!= Def.GoodsResType.item) continue;
                     CommonItem items = GetWidgets<CommonItem>(ViewInfo.TransfDic["Item"], mGrid.transform);
                     ItemConfig itemInfoData =
                         GameConfig.get<ItemConfig>(mStoleUpStarConfig.consume[i][1].ToString());
                     if (itemInfoData != null)
                     {
                         items.InitCommonItem(CommonItemType.ITEM,
                             new CommonItemInfo(itemInfoData, mStoleUpStarConfig.consume[i][2], "", false)
                             {
                                 C_Size = 0.8f,
                                 C_IsClick = true,
                                 I_Num = mStoleUpStarConfig.consume[i][2]
                             }
                             );
                     }
                 }
            }

            // The cost shown is downStarNeedRMB, red when the premium currency is short.
            if (mStolePieceStarConfig.downStarNeedRMB > UserInfoModel.inst.RMB)
            {
                evolutionNeedGoldCount.text = "[FF0033]" + mStolePieceStarConfig.downStarNeedRMB + "[-]";
            }
            else
            {
                evolutionNeedGoldCount.text = "[5f330d]" + mStolePieceStarConfig.downStarNeedRMB + "[-]";
            }
            mGrid.repositionNow = true;

        }
    }

    private void DownStarFinalHandle(StoleData stoleData, StolePiece stolePiece,int needRMB)
    {
        // The callback receives the list of returned awards from the server.
        mModel.ReqStolePartDownStar(mModel.mRoleID, stolePiece.stolePieceId, (datas) =>
        { 
            UserInfoModel.inst.UseMoneyByType( Def.GoodsResType.rmb,needRMB);
            // Decrements the same piece object that ClothView holds.
            stolePiece.star--;
            // The award view is parented to this view's parent so it stays after the Close at the
            // end of this callback.
            CommonGetAwardView mAwardView = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["getAward"],
                transform.parent);
            // Automatic adding is off because the loop below puts the items into the bag.
            mAwardView.AutoAddAwards = false;
            for (int i = 0; i < datas.Count; i++)
            {
                if (datas[i].mItemData != null)
                    BagModel.inst.AddItem(datas[i].mItemData.sid, datas[i].mItemData.count);
            }
            
            mAwardView.ShowAwards(datas, () =>
            {
                // Runs after the award view finishes: a piece now at star 2 with suit star 3
                // lowers the suit to 2 and redraws the stars; it drops by one at most.
                if (stolePiece.star < mModel.MStoleData().CurrentStar)
                {
                    mModel.MStoleData().CurrentStar -= 1;
                    mClothView.RefreshStar();
                }
                GlobalEvent.dispatch(eEventName.ClothViewPieceChange,stolePiece);
                GlobalEvent.dispatch(eEventName.ClothViewDownStar,stolePiece);
                // 刷新红点   套装
                GlobalEvent.dispatch(eEventName.RefreshHeroRoleViewRedPoint);
                // 刷新套装数据
                mClothView.RefreshData();

            });
            Close();
        });
    }


    private void OnDownPieceStar(GameObject obj)
    {
        // Not enough premium currency shows a prompt instead of sending a request; its second
        // button (1, Recharge) opens recharge.
        if (mStolePieceStarConfig.downStarNeedRMB > UserInfoModel.inst.RMB)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                btns = Lang.get("cancelOrRecharge"),
                content = Lang.get("clothPieceStarDown_RMBNotEnough"),
                callback = (type, args) =>
                {
                    // Only the OK type acts; any other choice leaves the view as it is.
                    if (type == MessageBoxType.OK)
                    {
                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 0);
                    }
                }
            });
            return;
        }
        // Passes the cost read from the config at the time of the press.
        DownStarFinalHandle(mStoleData, mStolePiece,mStolePieceStarConfig.downStarNeedRMB);

    }
}
