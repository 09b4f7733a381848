/*
 * Shows a tooltip panel for one goods entry: an item, a role, a force card, an activity ticket or
 * a currency-like resource. Awake finds the child widgets by fixed paths and styles them. The
 * caller then sets goodsResType and calls one of the SetData overloads. These clear the icon slot,
 * hide the optional rows and fill only the rows that kind needs. Items go through
 * ShowRewardItemTips and resources through setHaveLabel for the owned amount. While shown, Update
 * hides the panel once no key or mouse button is held.
 */
using UnityEngine;
using System.Text;
using System;
using static Def;

public class ItemTipsView : BaseView, IToolTips
{
    
    private Transform mTransform;
    private FUILabel mDesLabel;
    private UISprite mBG;
    private FUILabel mNameLabel;
    private FUILabel mUserLevelLabel;
    private FUILabel _userHave;
    private FUILabel mPriceLabel;
    private FUILabel mMaterialNameLabel;
    private FUILabel mStoneCountLabel;
    private GameObject mSellPriceGO;
    private GameObject mNotSellFlagGO;
    private Transform item;
    private UILabel mPriceName;
    private FUILabel _starForRole;

    /// <summary>
    /// Chooses which SetData branch runs and which owned-amount row setHaveLabel shows. It keeps
    /// its value between calls, so each SetData uses the last value given to goodsResType.
    /// </summary>
    private GoodsResType mGoodsResType;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        // Every path must exist under this object. Find returns null for a missing child, and the
        // chained GetComponent call then throws, which stops the rest of Awake.
        mDesLabel = mTransform.Find("Content/DesLabel").GetComponent<FUILabel>();
        mBG = mTransform.Find("Content/BackGround").GetComponent<UISprite>();
        mNameLabel = mTransform.Find("Content/TitleContent/NameLabel").GetComponent<FUILabel>();
        mUserLevelLabel = mTransform.Find("Content/TitleContent/UserLevel").GetComponent<FUILabel>();
        _userHave = mTransform.Find("Content/TitleContent/have").GetComponent<FUILabel>();
        mPriceLabel = mTransform.Find("Content/TitleContent/SellPrice/ValueLabel").GetComponent<FUILabel>();
        mPriceName = mTransform.Find("Content/TitleContent/SellPrice/Label").GetComponent<UILabel>();
        mMaterialNameLabel = mTransform.Find("Content/TitleContent/MaterialNameLabel").GetComponent<FUILabel>();
        mStoneCountLabel = mTransform.Find("Content/TitleContent/NumLabel").GetComponent<FUILabel>();
        item = mTransform.Find("Content/TitleContent/item");
        _starForRole = mTransform.Find("Content/TitleContent/starForRole").GetComponent<FUILabel>();
        // The star row starts hidden. Only the role and force-card branches of SetData switch it
        // back on.
        _starForRole.gameObject.SetActive(false);
        mSellPriceGO = mTransform.Find("Content/TitleContent/SellPrice").gameObject;
        mNotSellFlagGO = mTransform.Find("Content/TitleContent/NoSellLabel").gameObject;

        // Runs after all the lookups above because it writes font size and colour to those labels.
        SetLabelTip();
    }

    /// <summary>
    /// 文字颜色
    /// </summary>
    private void SetLabelTip()
    {
        //TIPS说明 EFDF9E  239 223 158
        mDesLabel.fontSize = 20;
        // Each channel is written as a 0–255 byte divided by 255f, because Unity's Color takes
        // floats in the 0–1 range.
        mDesLabel.color = new UnityEngine.Color(239 / 255f, 223 / 255f, 158 / 255f);
        //价格 FFD251   255 210 81
        mPriceLabel.fontSize = 20;
        mPriceLabel.color = new UnityEngine.Color(255 / 255f, 210 / 255f, 81 / 255f);
        //等级 FFD251   255 210 81
        mUserLevelLabel.fontSize = 20;
        mUserLevelLabel.color = new UnityEngine.Color(255 / 255f, 210 / 255f, 81 / 255f);
        //名称 FF8E29   255 142 41
        mNameLabel.fontSize = 22;
        mNameLabel.color = new UnityEngine.Color(255 / 255f, 142 / 255f, 41 / 255f);
        //拥有数量 FFD251   255 210 81
        _userHave.fontSize = 20;
        _userHave.color = new UnityEngine.Color(255 / 255f, 210 / 255f, 81 / 255f);
        //价格名称 FFD251   255 210 81
        mPriceName.fontSize = 20;
        mPriceName.color = new UnityEngine.Color(255 / 255f, 210 / 255f, 81 / 255f);
        //升星 FFD251   255 210 81
        _starForRole.fontSize = 20;
        _starForRole.color = new UnityEngine.Color(255 / 255f, 210 / 255f, 81 / 255f);
    }

    /// <summary>
    /// Write-only. It must be assigned before SetData, which returns without filling anything while
    /// the value is GoodsResType.None.
    /// </summary>
    public GoodsResType goodsResType{ set{ mGoodsResType = value; } }

    #region 宝箱显示

    /// <summary>
    /// Fills the tooltip from one item config and is called by SetData after the icon is built. The
    /// background starts at 333 wide and every childType branch below adds 65, so it ends at 398.
    /// </summary>
    void ShowRewardItemTips(ItemConfig mItemConfig)
    {
        mBG.width = 333;
        string tipsDesc = string.Empty;
        mDesLabel.text = "";
        // Shows the config's limitLv, so limitLv 20 gives "Lv.20".
        mUserLevelLabel.text = "Lv." + mItemConfig.limitLv;
        //道具拥有显示优化
        ItemData itemData = BagModel.inst.GetItemBySid(mItemConfig.id);
        // A missing bag entry and a count of zero or below both show as 0.
        if (itemData != null && itemData.count > 0)
        {
            _userHave.text = Lang.get("tips_has") + itemData.count;
        }
        else
        {
            _userHave.text = Lang.get("tips_has") + "0";
        }
        // Level boxes take a name built from the item and the player's current level instead of
        // the fixed config name.
        if (mItemConfig.childType == ItemChildType.BoxOfLevel)
            mNameLabel.text = GameUtils.GetBoxOfLevelItemName(mItemConfig, UserInfoModel.inst.Lv);
        else
            mNameLabel.text = mItemConfig.name;
        mNameLabel.gameObject.SetActive(true);
        // Element 1 of the price array holds the amount shown. A null or empty array hides only
        // the value label; the sell-price group stays as SetData left it unless a branch below
        // turns it on.
        if (mItemConfig.price==null||mItemConfig.price.Length==0)
            mPriceLabel.gameObject.SetActive(false);
        else
        {
            mPriceLabel.gameObject.SetActive(true);
            mPriceLabel.text = mItemConfig.price[1].ToString();
            mPriceName.text = Lang.get("OtherResTipsView_tips3");
        }
        switch (mItemConfig.childType)
        {
            case ItemChildType.RoleEquipItem:
                StringBuilder strBuilder = new StringBuilder();
                // Each propValue entry is a pair: a language key and a bonus. The separators put
                // two entries on each line: i=1 gets three spaces, i=2 a newline and i=3 spaces
                // again, so four entries give two lines of two.
                for (int i = 0; i < mItemConfig.propValue.Length; ++i)
                {
                    if (i > 0)
                    {
                        if (i % 2 == 0)
                            strBuilder.Append("\n");
                        else
                            strBuilder.Append("   ");
                    }
                    // The [RRGGBB] and [-] tags are label markup that colour the stat name and the
                    // green +value.
                    strBuilder.Append("[D1C298]" + Lang.get(mItemConfig.propValue[i][0])
                        + "[-][00ff00]+" + mItemConfig.propValue[i][1] + "[-]");
                }
                mUserLevelLabel.gameObject.SetActive(true);
                mSellPriceGO.SetActive(true);
                tipsDesc = strBuilder.ToString();
                mBG.width += 65;
                break;
            case ItemChildType.saintStone:
                tipsDesc = mItemConfig.desc;
                mUserLevelLabel.gameObject.SetActive(true);
                mSellPriceGO.SetActive(true);

                // A missing bag entry counts as zero owned.
                ItemData itemlocal = BagModel.inst.GetItemBySid(mItemConfig.id);
                int saintStonecount = 0;
                if (itemlocal != null)
                    saintStonecount = itemlocal.count;
                string[] mixCompoundCofig = mItemConfig.composite;
                int itemconfigCount = 0;
                //碎片合成
                if (mixCompoundCofig != null && mixCompoundCofig.Length > 0)
                {
                    // The first composite id serves both as the ItemCompositeConfig key and as the
                    // part to search for. The partsCount entry at the matching index becomes the
                    // needed amount, which stays 0 when no part matches.
                    var config = GameConfig.get<ItemCompositeConfig>(mixCompoundCofig[0]);
                    if (config != null && config.parts != null)
                    {
                        for (int i = 0; i < config.parts.Length; ++i)
                        {
                            if (config.parts[i] == mixCompoundCofig[0])
                            {
                                itemconfigCount = config.partsCount[i];
                                break;
                            }
                        }
                    }
                }

                // The text reads owned/needed, so 3 owned and 10 needed gives "3/10". The label is
                // then left hidden.
                mStoneCountLabel.text = saintStonecount + "/" + itemconfigCount;
                mStoneCountLabel.gameObject.SetActive(false);
                mBG.width += 65;
                break;
            case ItemChildType.equipChip:
                // Unlike the equipment and stone cases, this shows the sell-price group only when
                // the price amount is above zero.
                if (mItemConfig.price != null && mItemConfig.price.Length != 0 && mItemConfig.price[1] > 0)
                {
                    mSellPriceGO.SetActive(true);
                }

                tipsDesc = mItemConfig.desc;
                mNameLabel.gameObject.SetActive(true);
                mUserLevelLabel.gameObject.SetActive(true);
                mBG.width += 65;
                break;
            default:
                // Uses the same price rule as equipChip. Any childType not matched above lands
                // here and shows its config description.
                if (mItemConfig.price != null && mItemConfig.price.Length != 0 && mItemConfig.price[1] > 0)
                {
                     mSellPriceGO.SetActive(true);
                }

                tipsDesc = mItemConfig.desc;
                mNameLabel.gameObject.SetActive(true);
                mBG.width+=65;
                mUserLevelLabel.gameObject.SetActive(true);
                break;
        }
        mDesLabel.text = tipsDesc;
    }

    #endregion

    #region 公共显示

    public void SetData(object data)
    {
        // These two rows are hidden before the None check, so even a None call clears them from
        // the previous tooltip.
        _starForRole.gameObject.SetActive(false);
        _userHave.gameObject.SetActive(false);
        if (mGoodsResType == GoodsResType.None) return;
        // Empties the icon slot so that the CommonItem fetched below replaces the previous icon
        // instead of being added beside it.
        Utils.clearChild(item.transform);
        mNameLabel.gameObject.SetActive(false);
        mUserLevelLabel.gameObject.SetActive(false);
        mSellPriceGO.SetActive(false);
        mStoneCountLabel.gameObject.SetActive(false);
        mMaterialNameLabel.gameObject.SetActive(false);
        mNotSellFlagGO.SetActive(false);
        // Each branch turns on only the rows its kind uses. Every row hidden above stays hidden
        // otherwise.
        if (mGoodsResType == GoodsResType.item)
        {
            _userHave.gameObject.SetActive(true);
            //物品详细信息
            ItemConfig itemConfig = GameConfig.get<ItemConfig>(data.ToString());
            //道具拥有显示优化
            ItemData itemData = BagModel.inst.GetItemBySid(itemConfig.id);
            if (itemData != null && itemData.count > 0)
            {
                _userHave.text = Lang.get("tips_has") + itemData.count;
            }
            else
            {
                _userHave.text = Lang.get("tips_has") + "0";
            }

            // The empty lambda is the icon's callback, so nothing happens when the icon is used.
            var comItem = GetWidgets<CommonItem>(ViewInfo.TransfDic["item"], item);
            comItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemConfig),g=>{});
            // Fills the name, level, price and description from the same config and writes the
            // owned row again with the same text.
            ShowRewardItemTips(itemConfig);
   
        }
        else if (mGoodsResType == GoodsResType.role)
        {
            string id = "";
            string star = "";
            string lv = "Lv.1";
            // A string may carry star and level as "id+star+level". For example, "1001+3+20" gives
            // id 1001, star "3" and Lv.20, while "1001+3" keeps Lv.1. A plain id leaves star null,
            // so the star row stays hidden.
            if (data is string)
            {
                if (data.ToString().Contains("+"))
                {
                    var arr = data.ToString().Split('+');
                    id = arr[0];
                    star = arr[1];
                    if (arr.Length>2)
                        lv = "Lv."+arr[2];
                }
                else
                {
                    id = data.ToString();
                    star = null;
                }
            }
            else if (data is RoleData)
            {
                // RoleData supplies all three values directly. Any other object is treated as a
                // bare id through ToString.
                RoleData roleData = (RoleData)data;
                id = roleData.Sid;
                star = roleData.Star.ToString();
                lv = "Lv." + roleData.Lv;
            }
            else
            {
                id = data.ToString();
                star = null;
            }
            mNameLabel.gameObject.SetActive(true);
            mUserLevelLabel.gameObject.SetActive(true);
            _userHave.gameObject.SetActive(true);
            RoleConfig roleConfig = GameConfig.get<RoleConfig>(id);
            // In this branch the owned row carries the level through the tips_lv text, and the
            // level label is cleared further down.
            _userHave.text = Lang.get("tips_lv",lv);
            if(star!=null)
            {
                _starForRole.gameObject.SetActive(true);
                _starForRole.text = Lang.get("tips_star");
                // star must parse as an integer. Each child of "stars" must be named by its
                // number, and the children numbered up to starNum are shown. For example, star 3
                // with children 1–5 shows 1, 2 and 3.
                int starNum = int.Parse(star);
                Transform starRoot = _starForRole.transform.Find("stars");
                for (int i=0;i<starRoot.childCount;i++)
                {
                    if(int.Parse(starRoot.GetChild(i).name)<=starNum)
                    {
                        starRoot.GetChild(i).gameObject.SetActive(true);
                    }else
                    {
                        starRoot.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            var comItem = GetWidgets<CommonItem>(ViewInfo.TransfDic["item"], item);
            comItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(roleConfig),g=>{});
            mUserLevelLabel.text = "";
            mNameLabel.text = roleConfig.name;
            mDesLabel.text = roleConfig.descEx;
        }
        else if (mGoodsResType == GoodsResType.ForceCard)
        {
            // Parses data the same way as the role branch. Here the typed form is
            // RoleEquipCard.CardData, and the name, icon and skill text come from
            // RoleEquipCardItemCfg.
            string id = "";
            string star = "";
            string lv = "Lv.1";
            if (data is string)
            {
                if (data.ToString().Contains("+"))
                {
                    var arr = data.ToString().Split('+');
                    id = arr[0];
                    star = arr[1];
                    if (arr.Length > 2)
                        lv = "Lv." + arr[2];
                }
                else
                {
                    id = data.ToString();
                    star = null;
                }
            }
            else if (data is RoleEquipCard.CardData)
            {
                RoleEquipCard.CardData roleData = (RoleEquipCard.CardData)data;
                id = roleData.Sid;
                star = roleData.Star.ToString();
                lv = "Lv." + roleData.Lv;
            }
            else
            {
                id = data.ToString();
                star = null;
            }
            mNameLabel.gameObject.SetActive(true);
            mUserLevelLabel.gameObject.SetActive(true);
            _userHave.gameObject.SetActive(true);
            RoleEquipCardItemCfg roleConfig = GameConfig.get<RoleEquipCardItemCfg>(id);
            // As for roles, the owned row shows the level, and the star children follow the same
            // numbering rule.
            _userHave.text = Lang.get("tips_lv", lv);
            if (star != null)
            {
                _starForRole.gameObject.SetActive(true);
                _starForRole.text = Lang.get("tips_star");
                int starNum = int.Parse(star);
                Transform starRoot = _starForRole.transform.Find("stars");
                for (int i = 0; i < starRoot.childCount; i++)
                {
                    if (int.Parse(starRoot.GetChild(i).name) <= starNum)
                    {
                        starRoot.GetChild(i).gameObject.SetActive(true);
                    }
                    else
                    {
                        starRoot.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            var comItem = GetWidgets<CommonItem>(ViewInfo.TransfDic["item"], item);
            comItem.InitCommonItem(CommonItemType.CARD, new CommonCardInfo(roleConfig), g => { });
            mUserLevelLabel.text = "";
            mNameLabel.text = roleConfig.Name;
            // Star selects the skill description with a 1-based index, so star 1 maps to
            // SkillDesc[0]. When no star was given, the first description is shown.
            mDesLabel.text = roleConfig.SkillDesc[star != null ? star.ToInt() - 1 : 0];
        }
        else if(mGoodsResType == GoodsResType.Activity_Ticket)//特殊活动 抽卡券物品显示
        {
            // The ticket icon is built without award data. A non-null data value is passed as text
            // into the ticket description, and null falls back to the generic description for this
            // type.
            string tipsDesc = string.Empty;
            string materialName = string.Empty;
            mNameLabel.gameObject.SetActive(true);
            var comItem = GetWidgets<CommonItem>(ViewInfo.TransfDic["item"], item);
            comItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mGoodsResType, 0, null, true), g => { });

            if (data != null)
            {
                string content = data.ToString();
                tipsDesc = Lang.get("SuperLottery_New_Tickets", content);
                // The keys are built from the enum's integer value, so a type with value N reads
                // goodsResTypeNameN and goodsResTypeDescN.
                materialName = Lang.get("goodsResTypeName" + (int)mGoodsResType);
            }
            else
            {
                tipsDesc = Lang.get("goodsResTypeDesc" + (int)mGoodsResType);
                materialName = Lang.get("goodsResTypeName" + (int)mGoodsResType);
            }
            setHaveLabel(mGoodsResType);
            mNameLabel.text = materialName;
            mDesLabel.text = tipsDesc;
        }
        else
        {
            string tipsDesc = string.Empty;
            string materialName = string.Empty;
            mNameLabel.gameObject.SetActive(true);
            var comItem = GetWidgets<CommonItem>(ViewInfo.TransfDic["item"], item);
            // data reaches the icon only when it is an AwardData; any other object becomes null
            // here.
            comItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mGoodsResType, 0, data as AwardData, true), g => { });

            // Every listed type reads the same generic desc and name keys for its value. Only
            // AwardTimes passes an argument.
            if (mGoodsResType == GoodsResType.coinArena)
            {
                tipsDesc = Lang.get("goodsResTypeDesc" + (int)mGoodsResType);
                materialName = Lang.get("goodsResTypeName" + (int)mGoodsResType);
            }
            else if (mGoodsResType == GoodsResType.coinAthena)
            {
                tipsDesc = Lang.get("goodsResTypeDesc" + (int)mGoodsResType);
                materialName = Lang.get("goodsResTypeName" + (int)mGoodsResType);
            }
            else if (mGoodsResType == GoodsResType.money)
            {
                tipsDesc = Lang.get("goodsResTypeDesc" + (int)mGoodsResType);
                materialName = Lang.get("goodsResTypeName" + (int)mGoodsResType);

            }
            else if (mGoodsResType == GoodsResType.CoinArenaMore)
            {
                tipsDesc = Lang.get("goodsResTypeDesc" + (int)mGoodsResType);
                materialName = Lang.get("goodsResTypeName" + (int)mGoodsResType);

            }
            else if (mGoodsResType == GoodsResType.rmb)
            {
                tipsDesc = Lang.get("goodsResTypeDesc" + (int)mGoodsResType);
                materialName = Lang.get("goodsResTypeName" + (int)mGoodsResType);
            }
            else if (mGoodsResType == GoodsResType.starSoul)
            {
                tipsDesc = Lang.get("goodsResTypeDesc" + (int)mGoodsResType);
                materialName = Lang.get("goodsResTypeName" + (int)mGoodsResType);
            }
            else if (mGoodsResType == GoodsResType.AwardTimes)
            {
                // AwardTimes needs data to be an AwardData, and its m_awardTimes is the argument
                // for the description text.
                AwardData awardData = data as AwardData;
                tipsDesc = Lang.get("goodsResTypeDesc" + (int)mGoodsResType, awardData.m_awardTimes.ToString());
                materialName = Lang.get("goodsResTypeName" + (int)mGoodsResType);
            }
            else
            {
                tipsDesc = Lang.get("goodsResTypeDesc" + (int)mGoodsResType);
                materialName = Lang.get("goodsResTypeName" + (int)mGoodsResType);
            }
            // Types that setHaveLabel does not list keep the owned row hidden, as set at the top
            // of SetData.
            setHaveLabel(mGoodsResType);
            mNameLabel.text = materialName;
            mDesLabel.text = tipsDesc;
        }
    }

    /// <summary>
    /// Maps a resource type to the player total that follows the tips_has text. Other and
    /// AwardTimes hide the row. TeamServerWar passes its coin count as an argument to tips_has2
    /// instead of appending it. Unlisted types leave the row as it is.
    /// </summary>
    private void setHaveLabel(GoodsResType type)
    {
        switch (type)
        {
            case GoodsResType.money:
                _userHave.gameObject.SetActive(true);
                _userHave.text = Lang.get("tips_has") + UserInfoModel.inst.Gold;
                break;
            case GoodsResType.rmb:
                _userHave.gameObject.SetActive(true);
                _userHave.text = Lang.get("tips_has") + UserInfoModel.inst.RMB;
                break;
            case GoodsResType.exp:
                _userHave.gameObject.SetActive(true);
                _userHave.text = Lang.get("tips_has") + UserInfoModel.inst.Exp;
                break;
            case GoodsResType.coinSociaty:
                _userHave.gameObject.SetActive(true);
                _userHave.text = Lang.get("tips_has") + UserInfoModel.inst.CoinSociaty;
                break;
            case GoodsResType.coinArena:
                _userHave.gameObject.SetActive(true);
                _userHave.text = Lang.get("tips_has") + UserInfoModel.inst.CoinArena;
                break;
            case GoodsResType.coinAthena:
                _userHave.gameObject.SetActive(true);
                _userHave.text = Lang.get("tips_has") + UserInfoModel.inst.CoinAthena;
                break;
            case GoodsResType.starSoul:
                _userHave.gameObject.SetActive(true);
                _userHave.text = Lang.get("tips_has") + UserInfoModel.inst.StarSoul;
                break;
            case GoodsResType.pvePoint:
                _userHave.gameObject.SetActive(true);
                _userHave.text = Lang.get("tips_has") + UserInfoModel.inst.PvePoint;
                break;
            case GoodsResType.CoinArenaMore:
                _userHave.gameObject.SetActive(true);
                _userHave.text = Lang.get("tips_has") + UserInfoModel.inst.CoinArenaMore;
                break;
            case GoodsResType.vipExp:
                _userHave.gameObject.SetActive(true);
                _userHave.text = Lang.get("tips_has") + UserInfoModel.inst.VipExp;
                break;
            case GoodsResType.Other:
                _userHave.gameObject.SetActive(false);
                break;
            case GoodsResType.AwardTimes:
                _userHave.gameObject.SetActive(false);
                break;
            case GoodsResType.TeamServerWar:
                _userHave.gameObject.SetActive(true);
                _userHave.text = Lang.get("tips_has2", UserInfoModel.inst.TeamServerWarCoin.ToString());
                break;
        }
    }



    /// <summary>
    /// 小地图 传送门 定制
    /// </summary>
    /// <param name="icon">Icon.</param>
    /// <param name="name">Name.</param>
    /// <param name="desc">Desc.</param>
    public void SetData(string icon, string name, string desc)
    {
        // This overload skips the None check and takes the icon path from the caller. The owned
        // row still follows mGoodsResType through setHaveLabel.
        Utils.clearChild(item.transform);

        mSellPriceGO.SetActive(false);
        mUserLevelLabel.gameObject.SetActive(false);
        mNameLabel.gameObject.SetActive(true);
        var comItem = GetWidgets<CommonItem>(ViewInfo.TransfDic["item"], item);
        comItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mGoodsResType, 0, false, 1){ Re_IconPath = icon});

        mNameLabel.text = name;
        mDesLabel.text = desc;
        setHaveLabel(mGoodsResType);
    }
    #endregion

    /// <summary>
    /// Input.anyKey is true while any key or mouse button is held, so the panel stays visible only
    /// during a held press and hides itself on release.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (gameObject.activeSelf)
        {
            if(!Input.anyKey)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
