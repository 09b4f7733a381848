/*
 * Shows a typed resource reward in a grid cell, using the same two steps as the item cell. Awake
 * caches the child widgets and disables input. Load then fills the icon, count, input, scale, gray
 * state, effect and tips from a CommonResourceInfo, resetting input first so a reused cell starts
 * clean.
 */
using static Def;
using UnityEngine;

//物品item
public class CommonVIPEXPView : ItemWidgets
{
    // 物品图标
    FUITexture rIcon;
    FUIButton rIconBtn;
    BoxCollider rBoxCollider;
    UIDragScrollView rDragScrollView;

    UISprite rStageBg; // 物品品阶背景
    UISprite rStage; // 物品品阶
    UISprite rStageFrame; // 物品品阶透明框
    FUILabel rNum; // 物品数字

    protected override void Awake()
    {
        base.Awake();
        rIcon = find<FUITexture>(transform, "icon");
        rIconBtn = find<FUIButton>(transform, "icon");
        rBoxCollider = find<BoxCollider>(transform, "icon");
        rDragScrollView = find<UIDragScrollView>(transform, "icon");
        rStageBg = find<UISprite>(transform, "icon/bg");
        rStage = find<UISprite>(transform, "icon/stage");
        rStageFrame = find<UISprite>(transform, "icon/frame");
        rNum = find<FUILabel>(transform, "icon/num");
        rIconBtn.enabled = false;
        rBoxCollider.enabled = false;
        rDragScrollView.enabled = false;
    }

    /// <summary>
    /// 设置物品图标大小
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public void SetIconSize(float width, float height)
    {
        rIcon.transform.localScale = new Vector3(width, height, 0);
    }
    /// <summary>
    /// 加载Item
    /// </summary>
    /// <param name="resInfo"></param>
    public override void Load(CommonInfo resInfo)
    {
        // Throws if another CommonInfo subtype is passed. The background and frame visibility
        // follow one flag together.
        var resourceInfo = (CommonResourceInfo)resInfo;
        rStageBg.gameObject.SetActive(resourceInfo.Re_ShowBg);
        rStageFrame.gameObject.SetActive(resourceInfo.Re_ShowBg);
        // An explicit icon path wins; otherwise the path is derived from the resource type. Either
        // way, the caller's completion callback is handed straight to the loader.
        if (!string.IsNullOrEmpty(resourceInfo.Re_IconPath))
            rIcon.load(resourceInfo.Re_IconPath, resourceInfo.C_CompleteCall, true);
        else
            rIcon.load(GameUtils.GetIconPathByGoodsResType(resourceInfo.Re_Type, ""), resourceInfo.C_CompleteCall, true);
        // Any count above zero qualifies here, so unlike the item cell a count of one is shown.
        if (resourceInfo.C_ShowNum)
            rNum.gameObject.SetActive(resourceInfo.Re_Num > 0 || !string.IsNullOrEmpty(resourceInfo.Re_Percent_Num));
        else
            rNum.gameObject.SetActive(false);

        if (resourceInfo.Re_Num > 0)
        {
            // 数量
            rNum.setText(resourceInfo.Re_Num.ToString());
            if (resourceInfo.Re_NumSize > 0) rNum.fontSize = resourceInfo.Re_NumSize;
        }
        else if (!string.IsNullOrEmpty(resourceInfo.Re_Percent_Num))
            rNum.setText(resourceInfo.Re_Percent_Num);

        // Wraps the label's current text in the colour tag. For example, [d91d1d] and 30 become
        // [d91d1d]30[-].
        if (!string.IsNullOrEmpty(resourceInfo.Re_NumColor))
            rNum.setText(resourceInfo.Re_NumColor + rNum.text + "[-]");

        // Input is cleared before being re-enabled so a reused cell keeps no stale drag or click
        // state. Scrolling and clicking share the collider, which is sized to the icon.
        rIconBtn.enabled = false;
        rBoxCollider.enabled = false;
        rDragScrollView.enabled = false;
        if (resourceInfo.C_Scroll && rDragScrollView)
        {
            rDragScrollView.enabled = true;
            rBoxCollider.enabled = true;
            rBoxCollider.size = rIcon.localSize;
        }

        if (resourceInfo.C_IsClick && rIconBtn)
        {
            rIconBtn.enabled = true;
            if (!resourceInfo.C_Scroll)
            {
                rBoxCollider.enabled = true;
                rBoxCollider.size = rIcon.localSize;
            }
        }

        // A size of zero or less and a zero position leave the current transform untouched.
        if (resourceInfo.C_Size > 0)
            transform.localScale = new Vector3(resourceInfo.C_Size, resourceInfo.C_Size, resourceInfo.C_Size);

        if (resourceInfo.C_Pos != Vector3.zero)
            transform.localPosition = resourceInfo.C_Pos;

        if (resourceInfo.C_IsGray)
            CommonItem.SetItemGray(transform, true, resourceInfo.C_IsClick);
        else
            rIcon.color = Color.white;

        // The effect quality is a fixed value here, not read from the resource info.
        if (resourceInfo.C_ShowEffect)
            CommonItem.LoadEffect(resourceInfo, Loader, false, transform, rIcon, 2);
        else
            CommonItem.RemoveEffect(transform);
        // Pressing shows a tip keyed only by resource type, with no item id, and releasing hides
        // it.
        if (resourceInfo.C_ShowTips && rIconBtn.enabled)
        {
            rIconBtn.onPressCallBack = (go, b) =>
            {
                if (b)
                {
                    ToolTipsManager.Instance.ShowGoodsResTipsByType(resourceInfo.Re_Type, go, null);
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
    }
}
