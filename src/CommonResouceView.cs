/*
 * Fills a resource cell with stage sprites, a count, and first-pass and double-drop markers, from
 * a CommonResourceInfo. Awake caches the widgets and the original stage sprite scales. Load sets
 * the stage sprites from Re_Stage, loads the icon and fills the count. It then shows the back or
 * scales it away, sets up input, and installs a tip handler that passes Re_Data along. Awards of
 * the multiple type change three steps: they force stage 5, append their count to the icon path,
 * and hide the count label.
 */
using static Def;
using UnityEngine;

public class CommonResouceView : ItemWidgets
{
    private FUITexture rIcon;
    private FUIButton rIconBtn;
    private BoxCollider rBoxCollider;
    private UIDragScrollView rDragScrollView;
    private UISprite rStageBg;
    private UISprite rStage;
    private UISprite rStageFrame;
    private FUILabel rNum;
    private UISprite rFirstPass;
    private Transform rDoubleDrop;
    private Vector3 rStageBgScale;
    private Vector3 rStageScale;
    private Vector3 rStageFrameScale;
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
        rDoubleDrop = transform.Find("icon/drop");
        rFirstPass = find<UISprite>(transform, "icon/firstPass");
        rStageBgScale = rStageBg.transform.localScale;
        rStageScale = rStage.transform.localScale;
        rStageFrameScale = rStageFrame.transform.localScale;

        rIconBtn.enabled = false;
        rBoxCollider.enabled = false;
        rDragScrollView.enabled = false;
    }

    public void SetIconSize(float width, float height)
    {
        rIcon.transform.localScale = new Vector3(width, height, 0.0f);
    }

    public override void Load(CommonInfo resInfo)
    {
        CommonResourceInfo resourceInfo = (CommonResourceInfo)resInfo;
        rStageBg.gameObject.SetActive(resourceInfo.Re_ShowBg);
        rStageFrame.gameObject.SetActive(resourceInfo.Re_ShowBg);
        // Rmb and multiple-type awards are drawn at stage 5 whatever Re_Stage held, and the value
        // is written back onto the info.
        if (resourceInfo.Re_Type == GoodsResType.rmb || (resourceInfo.Re_Data != null && resourceInfo.Re_Data.mAwardType == AwardType.multiple))
            resourceInfo.Re_Stage = 5;
        ItemSpriteInfo itemStage = GameUtils.GetItemStage(resourceInfo.Re_Stage);
        rStageBg.spriteName = itemStage.bg;
        rStage.spriteName = itemStage.stage;
        rStageFrame.spriteName = itemStage.frame;
        if (!string.IsNullOrEmpty(resourceInfo.Re_IconPath))
            rIcon.load(resourceInfo.Re_IconPath, resourceInfo.C_CompleteCall);
        else
        {
            // For a multiple award the count is appended to the type's icon path, so a count of 3
            // loads that path followed by 3.
            if (resourceInfo.Re_Data != null && resourceInfo.Re_Data.mAwardType == AwardType.multiple)
                rIcon.load(GameUtils.GetIconPathByGoodsResType(resourceInfo.Re_Type, "") + resourceInfo.Re_Data.mCount, resourceInfo.C_CompleteCall);
            else
                rIcon.load(GameUtils.GetIconPathByGoodsResType(resourceInfo.Re_Type, ""), resourceInfo.C_CompleteCall);
        }
        
        if (resourceInfo.C_ShowNum)
            rNum.gameObject.SetActive(resourceInfo.Re_Num > 0 || !string.IsNullOrEmpty(resourceInfo.Re_Percent_Num));
        else
            rNum.gameObject.SetActive(false);
        // This runs after the C_ShowNum check, so a multiple award never shows the count label,
        // even when C_ShowNum is set.
        if (resourceInfo.Re_Data != null && resourceInfo.Re_Data.mAwardType == AwardType.multiple)
            rNum.gameObject.SetActive(false);

        if (resourceInfo.Re_Num > 0)
        {
            rNum.setText(resourceInfo.Re_Num.ToString());
            if (resourceInfo.Re_NumSize > 0)
            {
                rNum.fontSize = resourceInfo.Re_NumSize;
            }
        }

        if (!string.IsNullOrEmpty(resourceInfo.Re_Percent_Num))
        {
            rNum.setText(resourceInfo.Re_Percent_Num);
        }

        if (!resourceInfo.C_ShowBack)
        {
            // Zero scale hides the frame sprites. Re_ShowBg above only controls bg and frame, and
            // the original scale is restored when the back is shown.
            rStageBg.transform.localScale = Vector3.zero;
            rStage.transform.localScale = Vector3.zero;
            rStageFrame.transform.localScale = Vector3.zero;
        }
        else
        {
            rStageBg.transform.localScale = rStageBgScale;
            rStage.transform.localScale = rStageScale;
            rStageFrame.transform.localScale = rStageFrameScale;
        }
        // The color wrap comes after the percent text, so it wraps the final text and closes with
        // [-].
        if (!string.IsNullOrEmpty(resourceInfo.Re_NumColor))
            rNum.setText(resourceInfo.Re_NumColor + rNum.text + "[-]");
        rIconBtn.enabled = false;
        rBoxCollider.enabled = false;
        rDragScrollView.enabled = false;
        // Input is off unless C_Scroll or C_IsClick turns it on. The collider is enabled and sized
        // to the icon only once.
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

        // This step is skipped when rFirstPass is null or destroyed.
        if (rFirstPass)
        {
            rFirstPass.gameObject.SetActive(resourceInfo.I_FirstPass);
        }
        if (resourceInfo.C_Size > 0) transform.localScale = new Vector3(resourceInfo.C_Size, resourceInfo.C_Size, resourceInfo.C_Size);
        if (resourceInfo.C_Pos != Vector3.zero) transform.localPosition = resourceInfo.C_Pos;
        if (resourceInfo.C_IsGray) CommonItem.SetItemGray(transform, true, resourceInfo.C_IsClick);
        else rIcon.color = Color.white;
        if (resourceInfo.C_ShowEffect)
            CommonItem.LoadEffect(resourceInfo, Loader, false, transform, rIcon, 2);
        else
            CommonItem.RemoveEffect(transform);

        // A tip needs both C_ShowTips and a button that C_IsClick enabled. The tip also receives
        // Re_Data along with the type.
        if (resourceInfo.C_ShowTips && rIconBtn.enabled)
        {
            rIconBtn.onPressCallBack = (go, b) =>
            {
                if (b)
                {
                    ToolTipsManager.Instance.ShowGoodsResTipsByType(resourceInfo.Re_Type, go, resourceInfo.Re_Data);
                }
                else
                {
                    ToolTipsManager.Instance.HideItemTips();
                }
            };
        }
        rDoubleDrop.gameObject.SetActive(resourceInfo.Re_Drop);
    }

    /// <summary>
    /// The body is empty, so transparency has no effect on this cell.
    /// </summary>
    public override void SetTransparency(float a)
    {
    }
}
