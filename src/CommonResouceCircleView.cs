/*
 * Fills a resource cell that has only an icon and a count label, from a CommonResourceInfo. Awake
 * caches these widgets and turns input off. Load picks the icon path and sets the count text. It
 * then turns input on according to the scroll and click flags, and may install a press handler
 * that shows the resource tip while held. The handler is cleared on every Load before it is set
 * again.
 */
using static Def;
using UnityEngine;

public class CommonResouceCircleView : ItemWidgets
{
    private FUITexture rIcon;
    private FUIButton rIconBtn;
    private BoxCollider rBoxCollider;
    private UIDragScrollView rDragScrollView;
    private FUILabel rNum;

    protected override void Awake()
    {
        base.Awake();
        rIcon = find<FUITexture>(transform, "icon");
        rIconBtn = find<FUIButton>(transform, "icon");
        rBoxCollider = find<BoxCollider>(transform, "icon");
        rDragScrollView = find<UIDragScrollView>(transform, "icon");
        rNum = find<FUILabel>(transform, "icon/num");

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
        // Rmb resources get stage 5 written into the info object.
        if (resourceInfo.Re_Type == GoodsResType.rmb)
            resourceInfo.Re_Stage = 5;
        // An explicit icon path wins. Without one, the path comes from the resource type.
        if (!string.IsNullOrEmpty(resourceInfo.Re_IconPath))
        {
            rIcon.load(resourceInfo.Re_IconPath, resourceInfo.C_CompleteCall);
        }
        else
        {
            rIcon.load(GameUtils.GetIconPathByGoodsResType(resourceInfo.Re_Type, ""), resourceInfo.C_CompleteCall);
        }        

        if (resourceInfo.C_ShowNum)
            rNum.gameObject.SetActive(resourceInfo.Re_Num > 0 || !string.IsNullOrEmpty(resourceInfo.Re_Percent_Num));
        else
            rNum.gameObject.SetActive(false);

        // The count text is set first, percent text replaces it, and then the color prefix wraps
        // the result with a closing [-]. A count of 12 with a percent of 40% shows 40%.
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
        if (!string.IsNullOrEmpty(resourceInfo.Re_NumColor))
        {
            rNum.setText(resourceInfo.Re_NumColor + rNum.text + "[-]");
        }
        rIconBtn.enabled = false;
        rBoxCollider.enabled = false;
        rDragScrollView.enabled = false;
        rIconBtn.onPressCallBack = null;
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
        if (resourceInfo.C_Size > 0) transform.localScale = new Vector3(resourceInfo.C_Size, resourceInfo.C_Size, resourceInfo.C_Size);
        if (resourceInfo.C_Pos != Vector3.zero) transform.localPosition = resourceInfo.C_Pos;
        if (resourceInfo.C_IsGray) CommonItem.SetItemGray(transform, true, resourceInfo.C_IsClick);
        else rIcon.color = Color.white;
        // The effect gets a fixed 2 here, where item cells pass the item's quality.
        if (resourceInfo.C_ShowEffect)
            CommonItem.LoadEffect(resourceInfo, Loader, false, transform, rIcon, 2);
        else
            CommonItem.RemoveEffect(transform);

        if (resourceInfo.C_ShowTips && rIconBtn.enabled)
        {
            rIconBtn.onPressCallBack = (go, b) =>
            {
                if (b)
                {
                    // Activity tickets pass their percent string to the tip only when it contains
                    // a % sign, such as 50%. All other cases get the tip for the type alone.
                    if (resourceInfo.Re_Type == GoodsResType.Activity_Ticket)
                    {
                        if (!string.IsNullOrEmpty(resourceInfo.Re_Percent_Num) && resourceInfo.Re_Percent_Num.Contains("%"))
                        {
                            ToolTipsManager.Instance.ShowGoodsResTipsByType(resourceInfo.Re_Type, go, resourceInfo.Re_Percent_Num);
                        }
                        else
                        {
                            ToolTipsManager.Instance.ShowGoodsResTipsByType(resourceInfo.Re_Type, go);
                        }
                    }
                    else
                    {
                        ToolTipsManager.Instance.ShowGoodsResTipsByType(resourceInfo.Re_Type, go);
                    }
                   
                }
                else
                {
                    ToolTipsManager.Instance.HideItemTips();
                }
            };
        }
    }

    /// <summary>
    /// The body is empty, so transparency has no effect on this cell.
    /// </summary>
    public override void SetTransparency(float a)
    {
    }
}
