/*
 * Displays a currency or resource as an item widget from a CommonResourceInfo. The icon comes from
 * an explicit path or from the resource type, and a number label shows the amount or a custom
 * text. A held button can show a tooltip for the resource type. Awake caches children by path and
 * disables input; Load turns input off at each call and then back on per flags, so a reused widget
 * drops state from its last load.
 */
using UnityEngine;


public class CommonExpView : ItemWidgets
{

    private FUITexture rIcon;
    private FUIButton rIconBtn;
    private BoxCollider rBoxCollider;
    private UIDragScrollView rDragScrollView;
    private UISprite rStageBg; 
    private UISprite rStage; 
    private UISprite rStageFrame;
    private FUILabel rNum;      // 标签 
    
    protected override void Awake()
    {
        base.Awake();
       
        rIcon = find<FUITexture>(this.transform, "icon");
        rIconBtn = find<FUIButton>(this.transform, "icon");
        rBoxCollider = find<BoxCollider>(this.transform, "icon");
        rDragScrollView = find<UIDragScrollView>(this.transform, "icon");
        rStageBg = find<UISprite>(this.transform, "icon/bg");
        rStage = find<UISprite>(this.transform, "icon/stage");
        rStageFrame = find<UISprite>(this.transform, "icon/frame");
        rNum = find<FUILabel>(this.transform, "icon/num");
       
        rIconBtn.enabled = false;
        rBoxCollider.enabled = false;
        rDragScrollView.enabled = false;
    }
    
	public void SetIconSize(float width, float height) {
		rIcon.transform.localScale = new Vector3 (width,height,0);
	}

	public override void Load(CommonInfo resInfo)
	{
		CommonResourceInfo resourceInfo = (CommonResourceInfo)resInfo;
        rStageBg.gameObject.SetActive(resourceInfo.Re_ShowBg);    // 背景 显示 
        rStageFrame.gameObject.SetActive(resourceInfo.Re_ShowBg); // 显示 
        if (!string.IsNullOrEmpty(resourceInfo.Re_IconPath))
            rIcon.load(resourceInfo.Re_IconPath, resourceInfo.C_CompleteCall);
        else
            rIcon.load(GameUtils.GetIconPathByGoodsResType(resourceInfo.Re_Type), resourceInfo.C_CompleteCall);
		
		// The number label shows only when C_ShowNum is on and there is a positive Re_Num or a
		// non-empty Re_Percent_Num. A positive amount takes priority, and Re_NumSize changes the
		// font size only for amounts. For example, Re_Num 0 with Re_Percent_Num "50%" shows "50%".
		if (resourceInfo.C_ShowNum)
			rNum.gameObject.SetActive(resourceInfo.Re_Num > 0 || !string.IsNullOrEmpty(resourceInfo.Re_Percent_Num));
		else
			rNum.gameObject.SetActive(false);
		if (resourceInfo.Re_Num>0){ 
			rNum.setText(resourceInfo.Re_Num.ToString());
			if (resourceInfo.Re_NumSize>0)
				rNum.fontSize = resourceInfo.Re_NumSize;
		}else if (!string.IsNullOrEmpty(resourceInfo.Re_Percent_Num))
			rNum.setText(resourceInfo.Re_Percent_Num);
		
		// Re_NumColor is wrapped around the current text as NGUI color markup, with "[-]" closing
		// the color.
		if (!string.IsNullOrEmpty(resourceInfo.Re_NumColor))
			rNum.setText(resourceInfo.Re_NumColor + rNum.text + "[-]");
		
		// Input parts are disabled first so flags from an earlier Load do not carry over.
		rIconBtn.enabled = false;
		rBoxCollider.enabled = false;
		rDragScrollView.enabled = false;
		if (resourceInfo.C_Scroll)
		{
			if (rDragScrollView)
			{
				rDragScrollView.enabled = true;
				rBoxCollider.enabled = true;
				rBoxCollider.size = rIcon.localSize;
			}
		}
		
		if (resourceInfo.C_IsClick)
		{
			if (rIconBtn)
			{
				rIconBtn.enabled = true;
				if(!resourceInfo.C_Scroll)
				{
					rBoxCollider.enabled = true;
					rBoxCollider.size = rIcon.localSize;
				}
				
			}
		}
		if (resourceInfo.C_Size > 0)
			this.transform.localScale = new Vector3(resourceInfo.C_Size, resourceInfo.C_Size, resourceInfo.C_Size);
		if (resourceInfo.C_Pos != Vector3.zero)
			this.transform.localPosition = resourceInfo.C_Pos;
		if (resourceInfo.C_IsGray)
			CommonItem.SetItemGray(this.transform, true, resourceInfo.C_IsClick);
		else
			this.rIcon.color = Color.white;
		
		if (resourceInfo.C_ShowEffect)//特效资源默认为资源图片的2倍
			CommonItem.LoadEffect (resourceInfo, Loader, false, this.transform, this.rIcon,2);
		else
			CommonItem.RemoveEffect(this.transform);
		
		if (resourceInfo.C_ShowTips)
		{
			if (!rIconBtn.enabled)
				return;
			
			// Shows the tooltip for Re_Type while the button is held and hides it on release.
			rIconBtn.onPressCallBack = delegate(GameObject go, bool b)
			{
				if (b)
				{
					ToolTipsManager.Instance.ShowGoodsResTipsByType(resourceInfo.Re_Type, go);
				}
				else
				{
					ToolTipsManager.Instance.HideItemTips();
				}
			};
		}
	}

    public override void SetTransparency(float a)
    {
    }

}
