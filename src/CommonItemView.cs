/*
 * Fills an item cell from a CommonItemInfo, with a name label, disable overlay, first-pass and
 * double-drop markers, and stage sprites that can be hidden. Awake caches the children and the
 * original stage sprite scales, which Load later restores. Load clears the saint stone flag and
 * sets the equip sprite. It then either gives the cell an empty stage-1 look when there is no item
 * config, or fills every part from the config. Saint stone tips use a one-second press timer in
 * TimerUpdate, which shares the IsPress flag with the press handler.
 */
using static Def;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommonItemView : ItemWidgets
{
    private FUILabel cName;
    private FUILabel cDisableLabel;
    private FUITexture cIcon;
    private FUIButton cIconBtn;
    private BoxCollider cBoxCollider;
    private UIDragScrollView cDragScrollView;
    private UISprite cStageBg;
    private UISprite cStage;
    private UISprite cStageFrame;
    private UISprite cEq;
    private FUILabel cNum;
    private Transform cChoose;
    private Transform cDisable;
    private Transform cLhs;
    private Transform cPiece;
    private Transform cBlue;
    private Transform cExpLabel;
    private Transform cFirstPass;
    private Transform cDoubleDrop;
    /// <summary>
    /// These scales are read once in Awake. They bring the stage sprites back after a Load that hid
    /// them with zero scale.
    /// </summary>
    private Vector3 cStageBgScale;
    private Vector3 cStageScale;
    private Vector3 cStageFrameScale;
    /// <summary>
    /// True while the current Load uses the saint stone press handling.
    /// </summary>
    private bool IsSaintStoneTips = false;
    /// <summary>
    /// TimerUpdate sets this once a press has lasted one second. The release branch of the saint
    /// stone press handler reads it and then clears it.
    /// </summary>
    private bool IsPress = false;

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
        cDoubleDrop = transform.Find("icon/drop");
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
        // These scales must be captured before any Load runs, because Load may set them to zero.
        cStageBgScale = cStageBg.transform.localScale;
        cStageScale = cStage.transform.localScale;
        cStageFrameScale = cStageFrame.transform.localScale;

        cIconBtn.enabled = false;
        cBoxCollider.enabled = false;
        cDragScrollView.enabled = false;
    }

    public void SetIconSize(float width, float height)
    {
        cIcon.transform.localScale = new Vector3(width, height, 0.0f);
    }

    public override void Load(CommonInfo iInfo)
    {

        CommonItemInfo itemInfo = (CommonItemInfo)iInfo;
        // This is reset on every Load. Later Loads do not remove the onPress listener set for
        // saint stones, so this flag stops that listener from acting once the cell shows another
        // kind of item.
        IsSaintStoneTips = false;
        if (itemInfo != null && !string.IsNullOrEmpty(itemInfo.I_Eq))
        {
            cEq.spriteName = itemInfo.I_Eq;
            cEq.gameObject.SetActive(true);
        }
        else
        {
            cEq.gameObject.SetActive(false);
        }

        if (itemInfo.I_ItemCfg == null)
        {
            ResetIcon();
        }
        else
        {
            cIcon.load(itemInfo.I_ItemCfg.icon, itemInfo.C_CompleteCall);
            // Equip chips and item debris both show the piece marker, and saint stones show the
            // other marker. Every other child type shows neither.
            if (itemInfo.I_ItemCfg.childType == ItemChildType.equipChip)
            {
                cPiece.gameObject.SetActive(true);
                cLhs.gameObject.SetActive(false);
            }
            else if (itemInfo.I_ItemCfg.childType == ItemChildType.ItemDebris)
            {
                cPiece.gameObject.SetActive(true);
                cLhs.gameObject.SetActive(false);
            }
            else if (itemInfo.I_ItemCfg.childType == ItemChildType.saintStone)
            {
                cLhs.gameObject.SetActive(true);
                cPiece.gameObject.SetActive(false);
            }
            else
            {
                cLhs.gameObject.SetActive(false);
                cPiece.gameObject.SetActive(false);
            }

            cName.gameObject.SetActive(itemInfo.I_showName);
            cName.text = itemInfo.I_ItemCfg.name;
            cExpLabel.gameObject.SetActive(itemInfo.I_showExpLabel);
            ItemSpriteInfo itemStage = GameUtils.GetItemStage(itemInfo.I_ItemCfg);
            cStageBg.spriteName = itemStage.bg;
            cStage.spriteName = itemStage.stage;
            cStageFrame.spriteName = itemStage.frame;

            // Input stays off unless C_Scroll or C_IsClick turns it on. Whichever flag applies
            // first enables the collider and sizes it to the icon.
            cIconBtn.enabled = false;
            cBoxCollider.enabled = false;
            cDragScrollView.enabled = false;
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

            if (!itemInfo.C_ShowBack)
            {
                // The stage sprites are hidden by zero scale, not deactivated. The original
                // scale is restored when a later Load sets C_ShowBack.
                cStageBg.transform.localScale = Vector3.zero;
                cStage.transform.localScale = Vector3.zero;
                cStageFrame.transform.localScale = Vector3.zero;
            }
            else
            {
                cStageBg.transform.localScale = cStageBgScale;
                cStage.transform.localScale = cStageScale;
                cStageFrame.transform.localScale = cStageFrameScale;
            }

            if (itemInfo.C_Disable)
            {
                // The disable overlay and first-pass marker are switched on and off in this
                // method.
                cDisable.gameObject.SetActive(true);
                // An empty label string keeps whatever text the disable label already has.
                if (!string.IsNullOrEmpty(itemInfo.i_disable_label))
                    cDisableLabel.setText(itemInfo.i_disable_label);
            }
            else
            {
                cDisable.gameObject.SetActive(false);
            }

            if (itemInfo.C_ShowNum)
                cNum.gameObject.SetActive(itemInfo.I_Num > 0 || !string.IsNullOrEmpty(itemInfo.I_Percent_Num));
            else
                cNum.gameObject.SetActive(false);

            // Percent text set after this replaces the count. The color prefix then wraps the
            // final text and closes it with [-].
            if (itemInfo.I_Num >= 1)
            {
                cNum.text = itemInfo.I_Num.ToString();
                if (itemInfo.I_NumSize > 0)
                    cNum.fontSize = itemInfo.I_NumSize;
            }

            if (!string.IsNullOrEmpty(itemInfo.I_Percent_Num))
                cNum.setText(itemInfo.I_Percent_Num);
            if (!string.IsNullOrEmpty(itemInfo.I_NumColor))
                cNum.setText(itemInfo.I_NumColor + cNum.text + "[-]");
            cBlue.gameObject.SetActive(itemInfo.I_Equiped);
            if (itemInfo.C_Size > 0) transform.localScale = new Vector3(itemInfo.C_Size, itemInfo.C_Size, itemInfo.C_Size);
            if (itemInfo.C_Pos != Vector3.zero) transform.localPosition = itemInfo.C_Pos;
            cFirstPass.gameObject.SetActive(itemInfo.I_FirstPass);
            if (itemInfo.C_IsGray) CommonItem.SetItemGray(transform, true, itemInfo.C_IsClick);
            else cIcon.color = Color.white;
            if (itemInfo.C_ShowEffect)
                CommonItem.LoadEffect(itemInfo, Loader, true, transform, cIcon, itemInfo.I_ItemCfg.quality);
            else
                CommonItem.RemoveEffect(transform);

            // A tip needs both C_ShowTips and a button that C_IsClick enabled above.
            if (itemInfo.C_ShowTips && cIconBtn.enabled)
            {
                // For saint stones outside the bag view, a press starts TimerUpdate. Release stops
                // every coroutine on this component. If the timer had not fired yet, as with a
                // release after 0.4 s, HeroTipsShow is dispatched. Otherwise the goods tip the
                // timer opened is hidden. IsPress is then cleared for the next press.
                if (itemInfo.I_ItemCfg.childType == ItemChildType.saintStone && !BaseView.getView<BagItemView>())
                {//圣灵石
                    IsSaintStoneTips = true;
                    UIEventListener.Get(cIconBtn.gameObject).onPress = (GameObject obj, bool Ispress) =>
                    {
                        if (!IsSaintStoneTips) return;
                        if (Ispress)
                        {
                            StartCoroutine(TimerUpdate(obj, itemInfo));
                        }
                        else
                        {
                            StopAllCoroutines();
                            if (!IsPress)
                            {
                                GlobalEvent.dispatch(eEventName.HeroTipsShow, new HeroTipsInfo { Id = itemInfo.I_ItemCfg.id, IsRole = false, RoleCfg = GameConfig.get<RoleConfig>(itemInfo.I_ItemCfg.roleId) });
                            }
                            else
                            {
                                ToolTipsManager.Instance.HideItemTips();
                            }
                            IsPress = false;
                        }
                    };
                }
                else
                {
                    // Other items show the goods tip for as long as the icon is held down.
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
            cDoubleDrop.gameObject.SetActive(itemInfo.I_Drop);
        }
    }

    /// <summary>
    /// This runs while the icon stays pressed. A release within one second stops it before the tip
    /// appears and before IsPress is set.
    /// </summary>
    private IEnumerator TimerUpdate(GameObject go, CommonItemInfo itemInfo)
    {
        yield return new WaitForSeconds(1);
        ToolTipsManager.Instance.ShowGoodsResTipsByType(GoodsResType.item, go, itemInfo.I_ItemCfg.id);
        IsPress = true;
    }

    /// <summary>
    /// Gives a cell with no item config an empty look: no texture, stage sprites for stage 1, an
    /// empty name, and no markers, count or drop sign.
    /// </summary>
    private void ResetIcon()
    {
        cIcon.mainTexture = null;
        ItemSpriteInfo itemStage = GameUtils.GetItemStage(1);
        cLhs.gameObject.SetActive(false);
        cPiece.gameObject.SetActive(false);
        cName.text = "";
        cExpLabel.gameObject.SetActive(false);
        cStageBg.spriteName = itemStage.bg;
        cStage.spriteName = itemStage.stage;
        cStageFrame.spriteName = itemStage.frame;
        cNum.gameObject.SetActive(false);
        cDoubleDrop.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades the icon and the button's default color to alpha a while keeping the button's RGB. For
    /// example, a = 0.5 makes both half transparent.
    /// </summary>
    public override void SetTransparency(float a)
    {
        cIcon.alpha = a;
        cIconBtn.defaultColor = new Color(cIconBtn.defaultColor.r, cIconBtn.defaultColor.g, cIconBtn.defaultColor.b, a);
    }

    /// <summary>
    /// Returns a constant 20, independent of the cell's state.
    /// </summary>
    public int MaxCacheCount
    {
        get { return 20; }
    }

    /// <summary>
    /// Unity's editor also calls a component method named Reset. The body is empty, so this does
    /// nothing.
    /// </summary>
    public void Reset()
    {

    }
}
