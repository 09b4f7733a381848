/*
 * Shows a hero card in a detail layout. A HerobgCard instance fills the shared card fields, and
 * this view adds either a chip progress bar or a grid of equipment slots, plus a large card image.
 * Awake builds the card helper and creates eight hidden slot widgets from the "Item" template.
 * UpdateData forwards the data to the card and then, based on isCanCall, shows the progress bar or
 * the equipment grid. Start and Dispose are forwarded to the card helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroBgCardInfoItemView : BaseViewWidgets
{
    private FUIProgress UI_Prog;
    private HerobgCard mHerobgCard;
    private GameObject mExp;
    private GameObject mEqiupFormation;
    private UIGrid mEquipGrid;
    private FUITexture mCardTexture;
    private Transform mEquipItemTemp;
    /// <summary>
    /// Fixes how many slot widgets Awake creates and how many grid children ShowEquips walks
    /// through; the grid is assumed to have at least this many children.
    /// </summary>
    private const int MAXEQUIPNUM = 8;
    protected override void Awake()
    {
        base.Awake();
        mHerobgCard = new HerobgCard();
        mHerobgCard.Awake(transform.Find("HeroBgCardItemView"));
        mExp = transform.Find("Exp").gameObject;
        mEqiupFormation = transform.Find("EqiupFormation").gameObject;
        mEquipGrid = find<UIGrid>(mEqiupFormation.transform, "Grid");
        mCardTexture = find<FUITexture>(transform, "CardTexture");
        UI_Prog = find<FUIProgress>("Exp/Prog");
        // The slot template is taken from the view's transform dictionary under the key "Item".
        mEquipItemTemp = ViewInfo.TransfDic["Item"];

        InstanceMaxEquip();
    }
    //只实例化8个装备
    private void InstanceMaxEquip()
    {
        for (int i = 0, max = MAXEQUIPNUM; i < max; i++)
        {
            var equip = GetWidgets<CommonItem>(mEquipItemTemp, mEquipGrid.transform);
            // Slots are laid out four to a row, 115 units apart; for example i = 5 gives x = 115
            // and y = -115, which is the second column of the second row.
            equip.transform.localPosition = new Vector3(i % 4 * 115, i / 4 * -115);
            equip.gameObject.SetActive(false);
        }
    }


    protected override void Start()
    {
        base.Start();
        mHerobgCard.Start();
    }
    public override void Dispose()
    {
        base.Dispose();
        mHerobgCard.Dispose();
    }
    public void UpdateData(RoleData roleData, RoleConfig roleConfig, int isCanCall, int btnState, int index, List<RoleConfig> roleList, HeroRoleModel.HeroRoleIndex herosIndex)
    {
        mHerobgCard.UpdateData(roleData, roleConfig, isCanCall, btnState, index, roleList, herosIndex);
        // isCanCall 2 shows the equipment grid, and any other value shows the chip progress bar.
        // Each method toggles its own object, so only one of the two is active at a time.
        bool isShowExp = isCanCall != 2;
        ShowSliderValue(isShowExp, roleConfig);
        //右侧装备
        ShowEquips(isShowExp, roleData, roleConfig);
        //右侧卡牌
        SetCardTexture(roleConfig, isCanCall);
    }
    //经验值显示
    private void ShowSliderValue(bool isShowExp, RoleConfig roleConfig)
    {
        mExp.gameObject.SetActive(isShowExp);
        if (!isShowExp) return;

        // The bar shows owned chips against needChips, clamped at the maximum. For example, need
        // 30 and own 45 gives "30/30". With no summon config the bar reads "0/20", and needChips 0
        // gives "0/0".
        RoleSummonConfig role = GameConfig.get<RoleSummonConfig>(roleConfig.Sid);
        var item = role != null ? BagModel.inst.GetItemBySid(role.stoneId) : null;
        float value = 0;
        float maxValue = 20;
        if (role != null)
        {
            maxValue = role.needChips;
            if (item != null) value = item.count;

            if (maxValue == 0) value = 0;
        }
        else
        {
            value = 0;
        }
        if (value >= maxValue) value = maxValue;

        Utils.FindObj<UILabel>(mExp.transform, "Label").text = value + "/" + maxValue;
        UI_Prog.SetMaxValue(maxValue);
        UI_Prog.SetValue(value);
    }
    //右侧卡牌
    private void SetCardTexture(RoleConfig role, int isCanCall)
    {
        // Without a BagRoleCardConfig for the role, the card texture keeps whatever image and gray
        // state it had before.
        BagRoleCardConfig roleCard = GameConfig.get<BagRoleCardConfig>(role.Sid);
        if (roleCard != null)
        {
            mCardTexture.load(RoleSkinModel.inst.GetBagCardPath(roleCard.sid, roleCard.bigIcon));

            // State 1 shows the image in gray and every other state shows it in color. GetGray is
            // checked first, so SetGray is only called when the state changes.
            if (isCanCall == 1)
            {
                //已获得且状态问置灰
                if (!mCardTexture.GetGray())
                    mCardTexture.SetGray(true);
            }
            else
            {
                if (mCardTexture.GetGray())
                    mCardTexture.SetGray(false);

            }
        }
    }
    //右侧装备集合
    private void ShowEquips(bool isShowExp, RoleData roleData, RoleConfig roleConfig)
    {
        // With no stage config the method returns after toggling the grid, and the slots keep
        // their state from the previous update.
        mEqiupFormation.gameObject.SetActive(!isShowExp);
        if (isShowExp) return;
        // The stage key is the role Sid followed by the stage, zero-filled to two digits; for
        // example Sid 1001 at stage 3 gives "100103".
        string stage = roleData.Sid + Utils.getNumZeroFill(roleData.Stage, 2);
        if (!GameConfig.contains<RoleStageConfig>(stage)) return;
        RoleStageConfig roleStageConfig = GameConfig.get<RoleStageConfig>(stage);
        int max = roleStageConfig.equips.Length;
        for (int i = 0; i < MAXEQUIPNUM; i++)
        {
            var equipItem = mEquipGrid.transform.GetChild(i).GetComponent<CommonItem>();
            // Only as many slots as the stage config lists equips are shown, and the rest are
            // hidden. roleData.equips is indexed with the same i, so it needs at least that many
            // entries.
            if (i < max)
            {
                equipItem.gameObject.SetActive(true);
                // The icon is cleared so a slot reused from an earlier update does not keep the
                // previous picture.
                equipItem.transform.Find("Item/icon").GetComponent<FUITexture>().mainTexture = null;

                string equipSid = roleData.equips[i];
                ItemConfig item = null;
                int mainState = 0;

                if (string.IsNullOrEmpty(equipSid))
                {
                    // An empty slot asks the model for its availability state, while a filled slot
                    // keeps state 0 and so gets no marker sprite.
                    mainState = HeroRoleModel.inst.CheckHasAvailableEquip(i, roleConfig, "");
                }
                else
                {
                    item = GameConfig.get<ItemConfig>(equipSid);
                }

                string eqStr = "";
                // The state picks the marker sprite. For example, state 6 gives "new_ask", state 3
                // gives "new_yellowPlus", and states outside 1 to 7 give no marker.
                switch (mainState)
                {
                    case 1:
                    case 4:
                    case 5:
                        eqStr = "new_greenPlus";
                        break;
                    case 2:
                    case 6:
                    case 7:
                        eqStr = "new_ask";
                        break;
                    case 3:
                        eqStr = "new_yellowPlus";
                        break;
                    default:
                        eqStr = "";
                        break;
                }
                equipItem.InitCommonItem(CommonItemType.ITEM,
                       new CommonItemInfo()
                       {
                           I_ItemCfg = item,
                           I_Eq = eqStr
                       });
            }
            else
                equipItem.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Activates tr. If its first child plays a UI effect that is not yet in the asset cache, the
    /// child Animator's object is switched off and on after 0.2 seconds to restart it. tr needs at
    /// least one child.
    /// </summary>
    private void Wiat(Transform tr)
    {
        tr.gameObject.SetActive(true);
        var temp = tr.GetChild(0).GetComponent<InspectorPlayUIEffect>();
        if (temp == null)
            return;

        var num = temp.EffectName;
        CacheInfoData cacheData = AssetsCachePool.GetFromCache(Paths.getUIEffect(num));
        //有缓存不用等特效
        if (cacheData != null) return;
        //没有缓存等一下特效
        SetTimeout.add(0.2f, () =>
        {
            var comp = tr.GetComponentInChildren<Animator>();
            if (comp != null)
            {
                comp.gameObject.SetActive(false);
                comp.gameObject.SetActive(true);
            }
        }, true, true);

    }
}
