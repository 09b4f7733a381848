/*
 * Shows one strengthening material as a row inside a cloth strength view, with its exp value and
 * coin cost, and on click spends one unit of it to add exp to the view's current stole piece
 * through a server request. Awake must run before InitStoleStrenthItem, because the init call uses
 * the icon widget and labels that Awake finds. The icon's init callback runs SetGery, which
 * switches the row between a get-item path button and the strengthen click handler. After a
 * successful request, the row updates local exp, bag and gold itself, and then refreshes either
 * the whole tool list or only this row.
 */
using System;
using static Def;
using UnityEngine;

public class ClothStrengthItem : BaseViewWidgets
{
    private FUILabel mJy;
    private CommonItem iconItem;
    private FUILabel mXhLabel;
    private FUILabel mXhNum;
    private FUIButton mBtn;
    private Transform mTrans;
    private GameObject mMask;
    private FUIButton mPathBtn;
    private ItemData itemData;
    /// <summary>
    /// The owning view. It supplies the stole piece being strengthened and the refresh calls used
    /// after a request succeeds, and must be set by InitStoleStrenthItem before any click handler
    /// runs.
    /// </summary>
    private ClothStrengthView mClothStrengthView;

    #region 初始化

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;

        mJy = Utils.FindObj<FUILabel>(mTrans, "Jy");
        var item = mTrans.Find("Icon");

        mXhLabel = Utils.FindObj<FUILabel>(mTrans, "Xh/XhLabel");
        mXhNum = Utils.FindObj<FUILabel>(mTrans, "Xh/Num");
        mBtn = mTrans.GetComponent<FUIButton>();
        mMask = Utils.FindObj<Transform>(mTrans, "Mask").gameObject;
        mPathBtn = Utils.FindObj<FUIButton>(mTrans, "PathBtn");

        // The icon widget is built on the "Icon" child found above.
        iconItem = GetWidgets<CommonItem>(ViewInfo.TransfDic["Item"], item);
        mXhLabel.text = Lang.get("OtherResHeroRoleWidgets_tips60");
    }

    protected override void Start()
    {
        base.Start();
    }

    public void InitStoleStrenthItem(ItemData itemDataInfo, ClothStrengthView clothStrengthView)
    {
        this.itemData = itemDataInfo;
        this.mClothStrengthView = clothStrengthView;
        // For example, with 10 strengthen config entries the mask shows from level 10 upward.
        CheckCanUseItem();
        HeroRoleModel.inst.SetMRoleCoinInfo(-1, new object[] { (int)HeroExpItem.eEnterViewType.StoleView, mClothStrengthView.GetStolePiece });

        // The icon init callback calls SetGery, which is the only place in this class that
        // attaches OnBtnClick to the row button.
        iconItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemDataInfo.baseData, itemDataInfo.count) { I_ItemCfg = itemDataInfo.baseData, C_Size = 0.8f }, (p) => { SetGery(); });

        mJy.text = Lang.get("ScriptLang_235") + itemData.baseData.exp;
        CheckGoldLabValue();
    }
    /// <summary>
    /// 刷新按钮上的金钱
    /// </summary>
    public void CheckGoldLabValue()
    {
        // Looks the item up again in the bag by sid. When it is gone, the row shows the path
        // button and the strengthen click is removed.
        ItemData itemDataIteam = BagModel.inst.GetItemBySid(itemData.sid);
        if (itemDataIteam == null)
        {
            mPathBtn.gameObject.SetActive(true);
            mPathBtn.OnClickCallback = (obj) =>
            {
                print(Lang.get("ScriptLang_236"));
                ClickEvolutionNeedIconHandle(itemData.sid);
            };
            mBtn.OnClickCallback = null;
        }

        // Only the color tag differs: one when current gold covers needCoin, another when it does
        // not. OnBtnClick checks gold again before sending.
        if (UserInfoModel.inst.Gold >= itemData.baseData.needCoin)
        {
            mXhNum.text = "[5f330d]" + itemData.baseData.needCoin + "[-]";
        }
        else
        {
            mXhNum.text = "[9b1212]" + itemData.baseData.needCoin + "[-]";
        }

    }
    /// <summary>
    /// 检查是否可以使用镶嵌
    /// </summary>
    public void CheckCanUseItem()
    {
        mMask.SetActive(mClothStrengthView.GetStolePiece.currentLevel >= ClothModel.Inst.StolePieceStrengthenConfigKeyDatas.Count);
    }

    #endregion

    /// <summary>
    /// The checks run in order, and the first one that fails shows a tip or the coin path and
    /// stops: the stole must be made up, the piece below the max level for this role and piece, the
    /// function opened, and gold enough.
    /// </summary>
    private void OnBtnClick(GameObject obj)
    {
        if (!ClothModel.Inst.MStoleData().IsMakeUp)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("StolePiececStrength"), Vector3.zero);
        }
        else
        {
            int MAXstolePlaceLevel = ClothModel.Inst.GetStolePieceStrengthenMaxLvByRoleId(this.mClothStrengthView.GetStolePiece.roleId, this.mClothStrengthView.GetStolePiece.stolePieceId);
            if (this.mClothStrengthView.GetStolePiece.currentLevel >= MAXstolePlaceLevel)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantLvUpForLvMax"), Vector3.zero);
            }
            else
            {
                FunOpenData funOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ClothStrengthen);
                if (!funOpenData.Flag)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, funOpenData.FunOpenConfig.opendescribe, new Vector3(0, 0, 0));
                    return;
                }

                if (UserInfoModel.inst.Gold < itemData.baseData.needCoin)
                {
                    GameUtils.ShowCoinGetPath(true);
                    return;
                }

                // The parameter has the form "sid,count", always one unit per click.
                string stoleParam = itemData.sid + "," + 1;

                ClothModel.Inst.ReqStolePartStrengthen(this.mClothStrengthView.GetStolePiece.StoleId, this.mClothStrengthView.GetStolePiece.stolePieceId, stoleParam, () =>
                {
                    // The level is read before the local updates. The branch below runs only if
                    // currentLevel is higher afterward, and then it refreshes role props and shows
                    // the fighting change.
                    int temlv = this.mClothStrengthView.GetStolePiece.currentLevel;
                    this.mClothStrengthView.GetStolePiece.currentExp += itemData.baseData.exp;
                    // The local bag and gold are reduced here to match the spent unit and coin.
                    BagModel.inst.RemoveItem(itemData.sid, 1);
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, itemData.baseData.needCoin);
                    Audio.PlaySound("EffectUI/common_stole_up", (int)Def.AudioSoundType.UI,null);
                    RoleData roleDataInfo =  BagModel.inst.GetRoleDataBySid(this.mClothStrengthView.GetStolePiece.roleId);
                    if (temlv < this.mClothStrengthView.GetStolePiece.currentLevel)
                    {
                        roleDataInfo.OnUpdateProp(Def.ePropType.Stole);
                        GlobalEvent.dispatch(eEventName.FightTipsShow, roleDataInfo.ChangeFighting);

                        if (this.mClothStrengthView)
                                this.mClothStrengthView.StolePieceLvUpEffect();//播放等级提升的动画
                    }
                    GlobalEvent.dispatch(eEventName.ClothViewPieceChange, this.mClothStrengthView.GetStolePiece);
                    this.mClothStrengthView.OnRefreshStength(this.mClothStrengthView.GetStolePiece, true, true);
                    this.mClothStrengthView.SetShowEffect();
                    // When the last unit is used, the view rebuilds every tool. Otherwise this row
                    // initializes itself again, which refreshes the mask, the icon count and the
                    // cost color.
                    if (itemData.count <= 0)
                        this.mClothStrengthView.RefreshAllStengthTools();
                    else
                        InitStoleStrenthItem(itemData, mClothStrengthView);
                });
            }
        }


    }
    /// <summary>
    /// 最后1个变黑
    /// </summary>
    private void SetGery()
    {
        // At a count of zero or less, the icon texture and its active child sprites turn black,
        // the path button shows and the strengthen click is removed.
        bool boo = itemData.count <= 0;
        mPathBtn.gameObject.SetActive(boo);
        if (boo)
        {
            var tex = iconItem.transform.Find("Item/icon").GetComponent<FUITexture>();
            tex.color = Color.black;
            var sprites = tex.transform.GetComponentsInChildren<UISprite>(true);
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i].gameObject.activeSelf)
                    sprites[i].color = Color.black;
            }

            mPathBtn.OnClickCallback = (obj) =>
            {
                print(Lang.get("ScriptLang_236"));
                ClickEvolutionNeedIconHandle(itemData.sid);
            };

            mBtn.OnClickCallback = null;
        }
        else
        {

            // The handler is assigned only when none is set, so repeated icon callbacks keep a
            // single handler.
            if (mBtn.OnClickCallback == null)
                mBtn.OnClickCallback = OnBtnClick;
        }
    }

    /// <summary>
    /// Opens the composite and equipment view for the item sid. It passes the current hero's role
    /// config together with the stole view type and the current piece.
    /// </summary>
    private void ClickEvolutionNeedIconHandle(string itemSid)
    {
        RoleConfig roleConfig = Config.get<RoleConfig>(HeroRoleModel.inst.mRoleData.Sid);
        HeroRoleModel.inst.SetMRoleEquipInfo(itemSid, 0, roleConfig, false, -1, new object[] { (int)HeroExpItem.eEnterViewType.StoleView, mClothStrengthView.GetStolePiece }, true);
        GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
    }

}
