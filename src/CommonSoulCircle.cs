/*
 * Shows an item tied to a role in a grid cell. Awake caches the child widgets by path and switches
 * off all input. Load then fills the cell from a CommonItemInfo: the icon comes from the role
 * config the item points to, and the name, count, badges, gray state, effect and tips come from
 * the info. Input is rebuilt on every Load, so a reused cell takes on the new item's drag and
 * click settings. SetTransparency fades the icon and the button tint together.
 */
using UnityEngine;
using static Def;

public class CommonSoulCircle : ItemWidgets
{
    // 物品名字&物品icon
    FUILabel cName;
    FUILabel cDisableLabel;
    FUITexture cIcon;
    FUIButton cIconBtn;
    BoxCollider cBoxCollider;
    UIDragScrollView cDragScrollView;

    UISprite cStageBg; // 物品品阶背景
    UISprite cStage; // 物品品阶
    UISprite cStageFrame; // 物品品阶透明框
    UISprite cEq;
    FUILabel cNum; // 物品数字
    Transform cChoose;
    Transform cDisable;
    Transform cLhs;
    Transform cPiece;
    Transform cBlue;
    Transform cExpLabel;
    Transform cFirstPass;


    /// <summary>
    /// Every later method reads these cached references, so the child paths here must match the
    /// prefab. Input starts off so an unloaded cell ignores touches and drags.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        cChoose = transform.Find("choose");
        cDisable = transform.Find("disable");
        cLhs = transform.Find("icon/lhs");
        cPiece = transform.Find("icon/piece");
        cBlue = transform.Find("icon/blue");
        cExpLabel = transform.Find("icon/expLabel");
        cFirstPass = transform.Find("icon/firstPass");
        cName = find<FUILabel>(transform, "name");
        cDisableLabel = find<FUILabel>(cDisable, "Label");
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
    /// 设置物品图标大小
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public void SetIconSize(float width, float height)
    {
        cIcon.transform.localScale =new Vector3(width,height,0);
    }
    /// <summary>
    /// 加载Item
    /// </summary>
    /// <param name="iInfo"></param>
    public override void Load(CommonInfo iInfo)
    {
        // The cast throws if another CommonInfo subtype is passed. Without an item config nothing
        // is drawn or reset, so the cell keeps its previous content.
        var itemInfo = (CommonItemInfo)iInfo;

        if (null == itemInfo.I_ItemCfg) return;

        var roleCfg = Config.get<RoleConfig>(itemInfo.I_ItemCfg.roleId);

        var str = roleCfg.icon;
        cIcon.load(str, () =>
        {
            // The load callback can fire after this cell is destroyed. Unity's overloaded null
            // check on this skips the caller's completion callback in that case.
            if (null == this) return;

            if (null != itemInfo.C_CompleteCall) {
                itemInfo.C_CompleteCall();
            }


        }, true);
        cLhs.gameObject.SetActive(true);
        cPiece.gameObject.SetActive(false);
        cName.gameObject.SetActive(true);
        cName.text = itemInfo.I_ItemCfg.name;
        cExpLabel.gameObject.SetActive(itemInfo.I_showExpLabel);

        // The stage sprite names are kept up to date but all three sprites are then hidden, so
        // this cell shows no quality frame.
        ItemSpriteInfo itemStage = GameUtils.GetItemStage(itemInfo.I_ItemCfg);
        cStageBg.spriteName = itemStage.bg;
        cStage.spriteName = itemStage.stage;
        cStageFrame.spriteName = itemStage.frame;
        cStageBg.gameObject.SetActive(false);
        cStage.gameObject.SetActive(false);
        cStageFrame.gameObject.SetActive(false);

        // All input is cleared first so a reused cell does not keep the drag or click state of the
        // previous item. The collider is sized to the icon because it is the shared hit area for
        // both scrolling and clicking.
        cDragScrollView.enabled = false;
        cBoxCollider.enabled = false;
        cIconBtn.enabled = false;
        if (itemInfo.C_Scroll && cDragScrollView)
        {
            cDragScrollView.enabled = true;
            cBoxCollider.enabled = true;
            cBoxCollider.size = cIcon.localSize;
        }

        // When scrolling has already enabled and sized the collider, clicking reuses it instead of
        // setting it again.
        if (itemInfo.C_IsClick && cIconBtn)
        {
            cIconBtn.enabled = true;
            if (!itemInfo.C_Scroll)
            {
                cBoxCollider.enabled = true;
                cBoxCollider.size = cIcon.localSize;
            }
        }

        if (itemInfo.C_Disable)
        {
            cDisable.gameObject.SetActive(true);
            if (!string.IsNullOrEmpty(itemInfo.i_disable_label)) cDisableLabel.setText(itemInfo.i_disable_label);
        }
        else
            cDisable.gameObject.SetActive(false);
        // The label shows for a count above one or for a percent text. For example, I_Num 1 with
        // no percent text leaves the label hidden.
        if (itemInfo.C_ShowNum)
            cNum.gameObject.SetActive(itemInfo.I_Num > 1 || !string.IsNullOrEmpty(itemInfo.I_Percent_Num));
        else
            cNum.gameObject.SetActive(false);

        // A count wins over the percent text when both are present.
        if (itemInfo.I_Num > 1)
        {
            // 数量
            cNum.text = itemInfo.I_Num.ToString();
            if (itemInfo.I_NumSize > 0) cNum.fontSize = itemInfo.I_NumSize;
        }
        else if (!string.IsNullOrEmpty(itemInfo.I_Percent_Num))
            cNum.setText(itemInfo.I_Percent_Num);
        // The colour prefix and the closing [-] tag wrap whatever text the label now holds. For
        // example, prefix [f7efd8] and count 5 give [f7efd8]5[-].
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

        // A size of zero or less keeps the current scale, and a zero position keeps the current
        // position, so these fields act as optional overrides.
        if (itemInfo.C_Size > 0)
            transform.localScale = new Vector3(itemInfo.C_Size, itemInfo.C_Size, itemInfo.C_Size);

        if (itemInfo.C_Pos != Vector3.zero)
            transform.localPosition = itemInfo.C_Pos;
        cFirstPass.gameObject.SetActive(itemInfo.I_FirstPass);
        // Gray mode also receives the click flag. The other branch only restores the icon colour
        // to white.
        if (itemInfo.C_IsGray)
            CommonItem.SetItemGray(transform, true, itemInfo.C_IsClick);
        else
            cIcon.color = Color.white;

        if (itemInfo.C_ShowEffect)
            CommonItem.LoadEffect(itemInfo, Loader, false, transform, cIcon, itemInfo.I_ItemCfg.quality);
        else
            CommonItem.RemoveEffect(transform);
        // Tips need the button enabled, which only happens when C_IsClick is set. Pressing shows
        // the item tip anchored at the pressed object, and releasing hides it.
        if (itemInfo.C_ShowTips && cIconBtn.enabled)
        {
            cIconBtn.onPressCallBack = (go, b) =>
            {
                if (b)
                {
                    ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.item, go, itemInfo.I_ItemCfg.id);
                }
                else
                {
                    ToolTipsManager.Instance.HideItemTips();
                }
            };
        }
    }

    /// <summary>
    /// 设置物品透明度
    /// </summary>
    /// <param name="a"></param>
    public override void SetTransparency(float a)
    {
        // The icon and the button's resting colour get the same alpha, so the button's own tint
        // matches the icon's opacity.
        cIcon.alpha = a;
        cIconBtn.defaultColor = new Color(cIconBtn.defaultColor.r, cIconBtn.defaultColor.g, cIconBtn.defaultColor.b, a);
    }

    /// <summary>
    /// 可被销毁的实例池最高缓存数量
    /// </summary>
    public int MaxCacheCount
    {
        get { return 20; }
    }
    /// <summary>
    /// 当该实例被销毁
    /// </summary>
    public void Reset()
    {
    }
}
