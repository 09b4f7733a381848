/*
 * Shows a resource item as an icon with an optional amount label, driven by the CommonResourceInfo
 * passed to Load. Awake caches the child widgets and switches input off. Each Load first resets
 * the button, collider and drag component, turns on only what the info requests, and attaches a
 * press-and-hold tooltip when tips are wanted.
 */
using UnityEngine;
/// <summary>
/// 资源物品类通用对象
/// </summary>
[PrefabAssetPath("system/common/item_common_resource.prefab", BundleName = "ui_system")]
public class CommonResourceRectangleView : ItemWidgets {
	//*************UI控件************
	private UISprite rIcon;
	private FUILabel rNum;
	private FUIButton rIconBtn;
	private BoxCollider rBoxCollider;
	private UIDragScrollView rDragScrollView;

	protected override void Awake()
	{
		base.Awake();
		rIcon = find<UISprite>(this.transform, "icon");
		rIconBtn = find<FUIButton>(this.transform, "icon");
		rBoxCollider = find<BoxCollider>(this.transform, "icon");
		rDragScrollView = find<UIDragScrollView>(this.transform, "icon");
		rNum = find<FUILabel>(this.transform, "icon/num");


		// Input starts off so the item stays inert until Load enables what its info asks for.
		rIconBtn.enabled = false;
		rBoxCollider.enabled = false;
		rDragScrollView.enabled = false;

	}

    /// <summary>
    /// 加载资源物品类信息
    /// </summary>
    /// <param name="resInfo">Res info.</param>
	public override void Load(CommonInfo resInfo)
    {
        //显示图标和数量
		CommonResourceInfo resourceInfo = (CommonResourceInfo)resInfo;
		rIcon.spriteName = GameUtils.GetIconNameByGoodsResType(resourceInfo.Re_Type);
		rIcon.MakePixelPerfect();
        // The label is visible only when counts are requested and there is something to show: a
        // positive Re_Num or a non-empty Re_Percent_Num.
        if (resourceInfo.C_ShowNum)
            rNum.gameObject.SetActive(resourceInfo.Re_Num > 0 || !string.IsNullOrEmpty(resourceInfo.Re_Percent_Num));
        else
            rNum.gameObject.SetActive(false);
		// Re_Num takes precedence over Re_Percent_Num, and the custom font size applies only on
		// the Re_Num path; e.g. Re_Num 5 with Re_NumSize 0 shows "5" at the current size.
		if (resourceInfo.Re_Num > 0){
			rNum.setText(resourceInfo.Re_Num.ToString());
			if (resourceInfo.Re_NumSize > 0) {
				rNum.fontSize = resourceInfo.Re_NumSize;
			}
		} else if (!string.IsNullOrEmpty(resourceInfo.Re_Percent_Num)) {
			rNum.setText(resourceInfo.Re_Percent_Num);
		}
		// Wraps whatever text the label now holds between the colour prefix and the NGUI colour
		// end tag.
		if (! string.IsNullOrEmpty(resourceInfo.Re_NumColor))
			rNum.setText(resourceInfo.Re_NumColor + rNum.text + "[-]");

        //加载是否可拖动
		rIconBtn.enabled = false;
		rBoxCollider.enabled = false;
		rDragScrollView.enabled = false;
		// Scrolling sizes the collider to the icon so drags reach the scroll view; the click
		// branch below enables the collider itself only when scrolling did not.
		if (resourceInfo.C_Scroll && rDragScrollView)
		{
			rDragScrollView.enabled = true;
			rBoxCollider.enabled = true;
			rBoxCollider.size = rIcon.localSize;
		}
        //加载是否可点击
        if (resourceInfo.C_IsClick && rIconBtn) {
            rIconBtn.enabled = true;
            if (!resourceInfo.C_Scroll)
            {
                rBoxCollider.enabled = true;
                rBoxCollider.size = rIcon.localSize;
            }
        }
        //是否放缩
        if (resourceInfo.C_Size > 0)
            base.transform.localScale = new Vector3(resourceInfo.C_Size, resourceInfo.C_Size, resourceInfo.C_Size);
        //设置位置
        if (resourceInfo.C_Pos != Vector3.zero)
            base.transform.localPosition = resourceInfo.C_Pos;
        //是否灰度
        if (resourceInfo.C_IsGray)
        {
			CommonItem.SetItemGray(transform, true, resourceInfo.C_IsClick);
        }
        else
            rIcon.color = Color.white;
        //是否显示特效
        if (resourceInfo.C_ShowEffect)
            CommonItem.LoadEffect(resourceInfo, Loader, false, base.transform, rIcon, 2);
		else
			CommonItem.RemoveEffect(transform);

		// Tooltip handlers are attached only when the button ended up enabled; press shows the tip
		// for Re_Type and release hides it.
		if (resourceInfo.C_ShowTips && rIconBtn.enabled)
		{
			rIconBtn.onPressCallBack = (go, b) => {
				if (b) {
					ToolTipsManager.Instance.ShowGoodsResTipsByType(resourceInfo.Re_Type, go);
				}else {
					ToolTipsManager.Instance.HideItemTips();
				}
			};
		}
    }

    public override void SetTransparency(float a)
    {

    }
}
