/*
 * Fills one icon cell from a CommonItemInfo each time Load runs. Awake caches the child widgets at
 * fixed paths and switches off the button, collider and drag component, so the cell takes no input
 * until Load turns them on. Load then sets the icon, the child-type marker, the stage sprites, the
 * count label, tint, effect and the click or press handler, all from the same info object.
 */
using static Def;
using UnityEngine;

/// <summary>
/// Icon cell for a single item config. Load resets markers and colliders for each item, so a
/// reused cell does not keep state from an earlier item.
/// </summary>
public class CommonItemCircleView : ItemWidgets
{
    private FUITexture cIcon;
    private FUIButton cIconBtn;
    private BoxCollider cBoxCollider;
    private UIDragScrollView cDragScrollView;
    private UISprite cStageBg;
    private UISprite cStage;
    private UISprite cStageFrame;
    private UISprite cEq;
    private FUILabel cNum;
    private Transform cLhs;
    private Transform cPiece;
    private Transform cBlue;

    protected override void Awake()
    {
        base.Awake();
        cLhs = transform.Find("icon/lhs");
        cPiece = transform.Find("icon/piece");
        cBlue = transform.Find("icon/blue");
        cIcon = find<FUITexture>(transform, "icon");
        cIconBtn = find<FUIButton>(transform, "icon");
        cBoxCollider = find<BoxCollider>(transform, "icon");
        cDragScrollView = find<UIDragScrollView>(transform, "icon");
        cStageBg = find<UISprite>(transform, "icon/bg");
        cStage = find<UISprite>(transform, "icon/stage");
        cStageFrame = find<UISprite>(transform, "icon/frame");
        cEq = find<UISprite>(transform, "icon/Eq");
        cNum = find<FUILabel>(transform, "icon/num");

        cIconBtn.enabled = false;
        cBoxCollider.enabled = false;
        cDragScrollView.enabled = false;
    }

    /// <summary>
    /// Width and height are scale factors on the icon transform, not pixel sizes: SetIconSize(0.8f,
    /// 0.8f) draws the icon at 80% of its authored size, with z scale set to 0.
    /// </summary>
    public void SetIconSize(float width, float height)
    {
        cIcon.transform.localScale = new Vector3(width, height, 0.0f);
    }

    public override void Load(CommonInfo iInfo)
    {
        CommonItemInfo itemInfo = (CommonItemInfo)iInfo;
        // With no item config the icon and its markers are hidden, so a pooled cell does not keep
        // showing its previous content.
        cIcon.gameObject.SetActive(itemInfo.I_ItemCfg != null);
        if (itemInfo.I_ItemCfg == null)
            return;
        // An item tied to a role shows that role's icon from RoleConfig instead of its own icon.
        // C_CompleteCall is passed to the load in both cases.
        if (!string.IsNullOrEmpty(itemInfo.I_ItemCfg.roleId))
        {
            RoleConfig roleCfg = GameConfig.get<RoleConfig>(itemInfo.I_ItemCfg.roleId);
            cIcon.load(roleCfg.icon, itemInfo.C_CompleteCall);
        }
        else
            cIcon.load(itemInfo.I_ItemCfg.icon, itemInfo.C_CompleteCall);
        // Each marker is shown only for its own child type.
        cPiece.gameObject.SetActive(itemInfo.I_ItemCfg.childType == ItemChildType.equipChip);
        cLhs.gameObject.SetActive(itemInfo.I_ItemCfg.childType == ItemChildType.saintStone);
        ItemSpriteInfo itemStage = GameUtils.GetItemStage(itemInfo.I_ItemCfg);
        int quality = itemInfo.I_ItemCfg == null ? 1 : itemInfo.I_ItemCfg.quality;
        // The stage sprite name is rebuilt from quality, overriding the one GetItemStage returned,
        // so quality 3 gives stagekuang_3. The background and frame still come from GetItemStage.
        itemStage.stage = "stagekuang_" + quality;
        cStageBg.spriteName = itemStage.bg;
        cStage.spriteName = itemStage.stage;
        cStageFrame.spriteName = itemStage.frame;

        // All three input parts are switched off, then turned on by the flags below. With C_Scroll
        // and C_IsClick both true, drag, button and collider are all on and the collider is sized
        // once. With both false the cell takes no input.
        cDragScrollView.enabled = false;
        cIconBtn.enabled = false;
        cBoxCollider.enabled = false;
        if (itemInfo.C_Scroll && cDragScrollView)
        {
            cDragScrollView.enabled = true;
            cBoxCollider.enabled = true;
            cBoxCollider.size = cIcon.localSize;
        }

        if (itemInfo.C_IsClick && cIconBtn)
        {
            cIconBtn.enabled = true;
            if (!itemInfo.C_Scroll)
            {
                cBoxCollider.enabled = true;
                cBoxCollider.size = cIcon.localSize;
            }
        }

        // The label shows only with C_ShowNum and either a positive count or a percent string.
        if (itemInfo.C_ShowNum)
            cNum.gameObject.SetActive(itemInfo.I_Num > 0 || !string.IsNullOrEmpty(itemInfo.I_Percent_Num));
        else
            cNum.gameObject.SetActive(false);

        if (itemInfo.I_Num > 0)
        {
            cNum.text = itemInfo.I_Num.ToString();
            if (itemInfo.I_NumSize > 0)
                cNum.fontSize = itemInfo.I_NumSize;
        }

        // Percent text replaces the count text, and the color prefix wraps whatever text is left,
        // closing with NGUI's [-] tag. A count of 5 with a prefix gives the prefix, then 5, then
        // [-].
        if (!string.IsNullOrEmpty(itemInfo.I_Percent_Num))
            cNum.setText(itemInfo.I_Percent_Num);
        if (!string.IsNullOrEmpty(itemInfo.I_NumColor))
            cNum.setText(itemInfo.I_NumColor + cNum.text + "[-]");
        if (!string.IsNullOrEmpty(itemInfo.I_Eq))
        {
            cEq.spriteName = itemInfo.I_Eq;
            cEq.gameObject.SetActive(true);
        }
        else
            cEq.gameObject.SetActive(false);

        cBlue.gameObject.SetActive(itemInfo.I_Equiped);
        // A size of zero or less, or a zero position, leaves the cell's current scale or position
        // unchanged.
        if (itemInfo.C_Size > 0) transform.localScale = new Vector3(itemInfo.C_Size, itemInfo.C_Size, itemInfo.C_Size);
        if (itemInfo.C_Pos != Vector3.zero) transform.localPosition = itemInfo.C_Pos;
        if (itemInfo.C_IsGray) CommonItem.SetItemGray(transform, true, itemInfo.C_IsClick);
        else cIcon.color = Color.white;
        if (itemInfo.C_ShowEffect)
            CommonItem.LoadEffect(itemInfo, Loader, false, transform, cIcon, itemInfo.I_ItemCfg.quality);
        else
            CommonItem.RemoveEffect(transform);

        // This is cleared on every Load, so a reused cell does not fire its previous item's click.
        cIconBtn.OnClickCallback = null;
        if (itemInfo.C_ShowTips && cIconBtn.enabled)
        {
            // Saint stones shown outside the bag view dispatch HeroTipsShow on click, carrying the
            // RoleConfig for the stone's roleId. Other items show the goods tip while pressed and
            // hide it on release.
            if (itemInfo.I_ItemCfg.childType == ItemChildType.saintStone && !BaseView.getView<BagItemView>())
            {//圣灵石
                cIconBtn.OnClickCallback = (GameObject arg0) =>
                    {
                        GlobalEvent.dispatch(eEventName.HeroTipsShow, new HeroTipsInfo { Id = itemInfo.I_ItemCfg.id, IsRole = false, RoleCfg = GameConfig.get<RoleConfig>(itemInfo.I_ItemCfg.roleId) });
                    };
            }
            else
            {
                cIconBtn.onPressCallBack = (go, b) =>
                    {
                        if (b)
                        {
                            ToolTipsManager.Instance.ShowGoodsResTipsByType(GoodsResType.item, go, itemInfo.I_ItemCfg.id);
                        }
                        else
                        {
                            ToolTipsManager.Instance.HideItemTips();
                        }
                    };
            }
        }
    }

    /// <summary>
    /// The body is empty, so transparency has no effect on this cell.
    /// </summary>
    public override void SetTransparency(float a)
    {
    }
}
