/*
 * Single-purchase dialog for one store GoodsData. Init(GoodsData) fills the name, icon,
 * owned-versus-needed count, attributes or description and price; OnShow and OnClickBuy then read
 * the same goodsData. OnShow also lists heroes that can equip the item when it is an equip chip or
 * role-equip item. Buying checks the local balance for the price type, asks for a second
 * confirmation when paying in rmb, sends the store request, and on an ok reply BuySuc deducts the
 * currency, adds to the bag and dispatches a Close event that carries the outcome.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 商店购买界面
/// </summary>
public class StoreBuyView : BaseViewWidgets
{
    public Transform item;
    public FUILabel itemName;
    public FUILabel haveCount;
    public FUILabel propContent;
    public FUILabel descLabel;
    public FUILabel buyCount;
    public FUILabel priceWord;
    public UISprite priceIcon;
    public FUILabel price;
    public FUIButton cancelBtn;
    public FUILabel cancelWord;
    public FUIButton sureBtn;
    public FUILabel sureBuyWord;
    public GoodsData goodsData;
    //碎片可镶嵌英雄显示
    GameObject mRoleView;
    UIScrollView mRoleScrollView; //滑动
    UIGrid mRoleGrid;//宠物
    Transform mItemPre;
    /// <summary>
    /// Finds child widgets by path; the cancel button is the Mask object, so tapping outside the
    /// content closes the dialog.
    /// </summary>
    public override void Init()
    {
        base.Init();
        item = Utils.FindObj<Transform>(transform, "Content/item");
        itemName = Utils.FindObj<FUILabel>(transform, "Content/Name");
        haveCount = Utils.FindObj<FUILabel>(transform, "Content/HaveCount");
        descLabel = Utils.FindObj<FUILabel>(transform, "Content/desc");
        propContent = Utils.FindObj<FUILabel>(transform, "Content/AttrDesc/DescContent");
        buyCount = Utils.FindObj<FUILabel>(transform, "Content/BuyCount");
        priceWord = Utils.FindObj<FUILabel>(transform, "Content/Price");
        priceIcon = Utils.FindObj<UISprite>(transform, "Content/Price/icon");
        price = Utils.FindObj<FUILabel>(transform, "Content/Price/price");
        cancelBtn = Utils.FindObj<FUIButton>(transform, "Mask");
        cancelWord = Utils.FindObj<FUILabel>(transform, "Content/CancelBtn/Label");
        sureBtn = Utils.FindObj<FUIButton>(transform, "Content/BuyBtn");
        sureBuyWord = Utils.FindObj<FUILabel>(transform, "Content/BuyBtn/Label");

        mRoleView = transform.Find("Content/Equip").gameObject;
        mRoleScrollView = this.find<UIScrollView>("Content/Equip/Scroll");
        mRoleGrid = this.find<UIGrid>("Content/Equip/Scroll/Grid");
        // One prefab serves both the bought-item icon and each hero entry.
        mItemPre = RootView.ViewInfo.TransfDic["Item"];

        // The desc label stays hidden; descriptions go into propContent instead.
        descLabel.gameObject.SetActive(false);

        // Closing by the base close path also goes through OnCloseClick, so every cancel
        // dispatches the same event.
        CloseCallBack = OnCloseClick;
    }
    /// <summary>
    /// Button handlers and the hero list are set up on each show.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        cancelBtn.OnClickCallback = OnCloseClick;
        //碎片可镶嵌英雄显示
        if (goodsData.itemData.childType == ItemChildType.RoleEquipItem
            || goodsData.itemData.childType == ItemChildType.equipChip)
        {
            mRoleView.gameObject.SetActive(true);
            LoadCanEquipRoles();
        }
        else {
            mRoleView.gameObject.SetActive(false);
        }
        sureBtn.OnClickCallback = OnClickBuy;
    }
    /// <summary>
    /// Dispatches Close with false so listeners can tell a cancel from a purchase, which BuySuc
    /// reports with true and the goods id.
    /// </summary>
    void OnCloseClick(GameObject go)
    {
        this.Close();
        DispatchEvent(eCommonEvent.Close, false);
    }

    /// <summary>
    /// Checks the balance for the goods' price type before any request; each failing case shows its
    /// own hint and returns. Price types without a case pass straight to the purchase.
    /// </summary>
    void OnClickBuy(GameObject arg0)
    {
        switch (goodsData.baseData.priceType)
        {
            case 3:
                // Type 3 is compared against Gold and opens the coin get-path screen when short.
                if (UserInfoModel.inst.Gold < goodsData.baseData.price)
                {
                    GameUtils.ShowCoinGetPath();
                    return;
                }
                break;
            case 4:
                if (UserInfoModel.inst.RMB < goodsData.baseData.price)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        content = Lang.get("storeNotEnoughRMB3"),
                        btns = Lang.get("cancelOrRecharge"),
                        callback = delegate(int type, object[] args1)
                        {
                            if (type == MessageBoxType.OK)
                            {
                                // OK on the recharge prompt opens recharge only when that function
                                // is unlocked; otherwise it shows a tip.
                                if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                {
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                    return;
                                }
                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                            }
                        }
                    });
                    return;
                }
                break;
            case 6:
                // Guild-priced goods are compared against SociatySalePrice(price), not the listed
                // price, the same amount Init shows and BuySuc deducts.
                int price = GameStoreModel.inst.SociatySalePrice(goodsData.baseData.price);
                if (UserInfoModel.inst.CoinSociaty < price)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        content = Lang.get("sociatyCoinNotEnough"),
                        btns = Lang.get("sureSpace"),
                    });
                    return;
                }
                break;
            case 7:
                int arenaCoin = UserInfoModel.inst.CoinArena;
                if (arenaCoin < goodsData.baseData.price)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        content = Lang.get("storeNotEnoughArena"),
                        btns = Lang.get("sureSpace")
                    });
                    return;
                }
                break;
            case 8:
                int athenaCoin = UserInfoModel.inst.CoinAthena;
                if (athenaCoin < goodsData.baseData.price)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        content = Lang.get("guardMoneyNotEnough"),
                        btns = Lang.get("sureSpace")
                    });
                    return;
                }
                break;
            case 15:
                int arenaMoreCoin = UserInfoModel.inst.CoinArenaMore;
                if (arenaMoreCoin < goodsData.baseData.price)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        content = Lang.get("ArenaMoreMoneyNotEnough"),
                        btns = Lang.get("sureSpace")
                    });
                    return;
                }
                break;
        }
        // buyFunc wraps the request so the rmb path can run it only after the double-consume tip;
        // other price types run it at once.
        CallBack buyFunc = delegate()
        {
            // The last argument is 0 here, where OtherStoreBuyView passes its chosen count; the
            // amount added on success is goodsData.baseData.count.
            GameNetBase.getNet<GameStoreNet>().StoreBuy(GameStoreModel.inst.CurrentStoreType, goodsData.goodsId, delegate(ErlKVMessage msg)
            {
                ErlType erlType = msg.getValue("msg");
                if (erlType is ErlString)
                {
                    // Only r_ok with msg ok calls BuySuc; any other string reply is ignored here,
                    // while an array closes, shows a tip and refreshes the store.
                    if (msg.Cmd.Equals("r_ok") && (msg.getValue("msg") as ErlString).getValueString().Equals("ok"))
                    {
                        BuySuc();
                    }
                }
                else if (erlType is ErlArray)
                {
                    this.Close();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_278"));
                    GlobalEvent.dispatch(eEventName.StoreRefresh);
                }
            }, 0);
        };
        if (goodsData.baseData.priceType == (int)Def.GoodsResType.rmb)
            GameUtils.RmbConsumeDoubleTips(goodsData.baseData.price, buyFunc);
        else
            buyFunc();
    }

    /// <summary>
    /// Applies the purchase locally: deducts the price by price type (the guild sale price for
    /// guild goods), shows the award tip, adds baseData.count of the template to the bag, closes,
    /// and dispatches Close with true and the goods id.
    /// </summary>
    public void BuySuc()
    {
        switch (goodsData.baseData.priceType)
        {
            case 3:
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, goodsData.baseData.price);
                break;
            case (int)Def.GoodsResType.rmb:
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, goodsData.baseData.price);
                break;
            case (int)Def.GoodsResType.coinSociaty:
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.coinSociaty, GameStoreModel.inst.SociatySalePrice(goodsData.baseData.price));
                break;
            case (int)Def.GoodsResType.coinArena:
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.coinArena, goodsData.baseData.price);
                break;
            case (int)Def.GoodsResType.coinAthena:
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.coinAthena, goodsData.baseData.price);
                break;
            case 15:
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.CoinArenaMore, goodsData.baseData.price);
                break;
        }
        GlobalEvent.dispatch(eEventName.AwardTipsShow, Def.GoodsResType.item, new object[] { goodsData.baseData.tId, goodsData.baseData.count });
        BagModel.inst.AddItem(goodsData.baseData.tId, goodsData.baseData.count);
        Close();
        DispatchEvent(eCommonEvent.Close, true, goodsData.goodsId);
    }

    /// <summary>
    /// Texts use NGUI color tags; count lines show owned/needed with one color when enough is owned
    /// and another when short.
    /// </summary>
    public void Init(GoodsData goodsData)
    {
        this.goodsData = goodsData;
        this.itemName.text = goodsData.itemData.name;
        CommonItem co = GetWidgets<CommonItem>(mItemPre, item, null);
        co.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = goodsData.itemData });
        ItemData itemData = BagModel.inst.GetItemBySid(goodsData.itemData.id);
        //显示
        if (goodsData.itemData.childType == ItemChildType.equipChip)
        {
            //装备碎片
            ItemCompositeConfig compositeConfig = Config.get<ItemCompositeConfig>(goodsData.itemData.composite[0]);
            // The need is the first partsCount of the chip's first composite recipe; with no bag
            // entry the owned count shows as 0.
            if (compositeConfig != null)
            {
                if (itemData == null)
                {
                    haveCount.text = "[764431]" + Lang.get("tips_has") + "[-][9E1A13]0" + "[-][5F3335]/" + compositeConfig.partsCount[0] + "[-]";
                }
                else
                {
                    // e.g. owning 8 of a needed 10 picks the short color.
                    string _color = itemData.count >= compositeConfig.partsCount[0] ? "[267913]" : "[9E1A13]";
                    haveCount.text = "[764431]" + Lang.get("tips_has") + "[-]" + _color + itemData.count + "[-][5F3335]/" + compositeConfig.partsCount[0] + "[-]";
                }

            }
        }
        else if (goodsData.itemData.childType == ItemChildType.saintStone)
        {
            // Saint stones belong to a role: if the player owns that role the need is the next
            // star's count, otherwise it is the summon requirement.
            string roleId = goodsData.itemData.roleId;
            RoleData roleData = BagModel.inst.GetRoleDataBySid(roleId);
            int itemCount = itemData == null ? 0 : itemData.count;
            if (roleData != null)//升星碎片
            {
                // Looked up by roleData.Sid + (Star + 1); when no config is found the need is
                // shown as --.
                RoleStarConfig config = Config.get<RoleStarConfig>(roleData.Sid + (roleData.Star + 1));
                if (config != null)
                {
                    string _color = itemCount >= config.count ? "[267913]" : "[9E1A13]";
                    haveCount.text = "[764431]" + Lang.get("tips_has") + "[-]" + _color + itemCount + "[-][5F3335]/" + config.count + "[-]";
                }
                else
                {
                    haveCount.text = "[764431]" + Lang.get("tips_has") + "[-][9E1A13]" + itemCount + "[-][5F3335]/--[-]";
                }
            }
            else//自行领悟碎片
            {
                RoleSummonConfig config = Config.get<RoleSummonConfig>(roleId);
                string _color = itemCount >= config.needChips ? "[267913]" : "[9E1A13]";
                haveCount.text = "[764431]" + Lang.get("tips_has") + "[-]" + _color + itemCount + "[-][5F3335]/" + config.needChips + "[-]";
            }

        }
        else
        {
            if (itemData == null)
                haveCount.text = "[764431]" + Lang.get("haveCount", "0") + "[-]";
            else
                haveCount.text = "[764431]" + Lang.get("haveCount", itemData.count.ToString()) + "[-]";
        }
        //描述
        if (goodsData.itemData.type == ItemType.Equip)
        {
            // Equipment lists each attribute as its localized name and value, one per line,
            // skipping PAttackStrength and MAttackStrength; lines are appended to whatever
            // propContent already holds.
            for (int i = 0; i < goodsData.itemData.propValue.Length; i++)
            {
                if ("PAttackStrength".Equals(goodsData.itemData.propValue[i][0]) || "MAttackStrength".Equals(goodsData.itemData.propValue[i][0]))
                    continue;
                propContent.text += "[5c2e0d]" + Lang.get(goodsData.itemData.propValue[i][0]) + "[-]" + "[297916]+" + goodsData.itemData.propValue[i][1] + "[-]" + "\n";
            }
        }
        else
        {
            propContent.text = "[784B23]" + goodsData.itemData.desc + "[-]";
        }
        // The bought amount shown is baseData.count, the quantity one purchase gives.
        buyCount.text = "[764431]" + Lang.get("buyCount", "[-][0CB313]" + goodsData.baseData.count + "[-][764431]") + "[-]";
        
        priceWord.text = Lang.get("spend");
        price.text = goodsData.baseData.price.ToString();
        // Icon and size per price type; type 6 also replaces the shown price with the guild sale
        // price.
        switch (goodsData.baseData.priceType)
        {
            case 3:
                priceIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.money);
                priceIcon.width = 32;
                priceIcon.height = 32;
                break;
            case 4:
                priceIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
                priceIcon.MakePixelPerfect();
                priceIcon.width = 38;
                priceIcon.height = 32;
                break;
            case 6:
                int val = GameStoreModel.inst.SociatySalePrice(goodsData.baseData.price);
                price.text = val.ToString();
                priceIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinSociaty);
                priceIcon.MakePixelPerfect();
                priceIcon.width = 32;
                priceIcon.height = 32;
                break;
            case 7:
                priceIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinArena);
                priceIcon.width = 32;
                priceIcon.height = 32;
                break;
            case 8:
                priceIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinAthena);
                priceIcon.width = 44;
                priceIcon.height = 34;
                break;
            case 15:
                priceIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.CoinArenaMore);
                priceIcon.width = 44;
                priceIcon.height = 34;
                break;
        }
        sureBuyWord.text = Lang.get("buy");
    }

    /// <summary>
    /// Adds one clickable hero icon at 0.8 scale for each hero that can equip this item; the
    /// callback given to each icon and the final line both ask the grid to reposition.
    /// </summary>
    private void LoadCanEquipRoles()
    {
        List<RoleData> lt = HeroRoleModel.inst.GetItemSidIsCanBeEquipedRoles(goodsData.itemData.id);
        for (int i = 0; i < lt.Count; i++)
        {
            RoleData rd = lt[i];
            CommonItem lit = GetWidgets<CommonItem>(mItemPre, mRoleGrid.transform, null);
            lit.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(rd.baseData)
            {
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.8f,
                R_RoleData = rd
            }, delegate(GameObject g)
            {
                mRoleGrid.repositionNow = true;
            });
        }
        mRoleGrid.repositionNow = true;
    }
}
