/*
 * Shows a hero as a circular portrait with an optional name and star marker, filled from a
 * CommonRoleInfo in Load. Awake caches the child widgets by path and disables input. Load sets the
 * texture, name and star, rebuilds drag and click state from scratch, and applies scale, position,
 * gray and effect. It then attaches a tooltip handler whose route depends on whether a BagItemView
 * is currently open.
 */
using UnityEngine;

/// <summary>
/// 通用圆形英雄头像
/// </summary>
[PrefabAssetPath("system/common/item_common_role_circle.prefab", BundleName = "ui_system")]
public class CommonRoleCircleView : ItemWidgets
{
    //*************UI控件************
    private FUITexture rIcon;
    private FUIButton rIconBtn;
    private BoxCollider rBoxCollider;
    private UIDragScrollView rDragScrollView;
    private UISprite rStageBg;
    private UISprite rStage;
    private UISprite rStageFrame;
    private UIGrid rStarGrid;
    private FUILabel rName;

    /// <summary>
    /// Parent of one child per star count; Load activates the child whose name matches the role's
    /// originalStar.
    /// </summary>
    private Transform rStar;

    protected override void Awake()
    {
        base.Awake();
        rStar = transform.Find("star");
		rIcon = find<FUITexture>(transform, "icon");
		rIconBtn = find<FUIButton>(transform, "icon");
		rBoxCollider = find<BoxCollider>(transform, "icon");
		rDragScrollView = find<UIDragScrollView>(transform, "icon");
        rStageBg =  find<UISprite>(transform, "icon/bg");
		rStage = find<UISprite>(transform, "icon/stage");
		rStageFrame = find<UISprite>(transform, "icon/frame");
        rName = find<FUILabel>(transform, "name");

        rIconBtn.enabled = false;
        rBoxCollider.enabled = false;
        rDragScrollView.enabled = false;

    }
    /// <summary>
    /// 设置头像大小
    /// </summary>
    /// <param name="width">Width.</param>
    /// <param name="height">Height.</param>
    public void SetIconSize(float width, float height) {
        // Scales only the icon transform's x and y; z is set to 0.
        rIcon.transform.localScale = new Vector3(width,height,0);
    }

    /// <summary>
    /// 装载角色信息
    /// </summary>
    /// <param name="rInfo">Role info.</param>
    public override void Load(CommonInfo rInfo){
        CommonRoleInfo roleInfo = (CommonRoleInfo)rInfo;
        rName.text = roleInfo.R_RoleCfg.name;
        rIcon.GetComponent<FUITexture>().load(roleInfo.R_RoleCfg.icon,roleInfo.C_CompleteCall,true);
        rName.gameObject.SetActive(roleInfo.R_showName);
        rStar.gameObject.SetActive(roleInfo.R_showStar);
        // Finds the child by name, e.g. originalStar 5 activates the child named "5"; the other
        // children keep whatever active state they already had.
        rStar.Find(roleInfo.R_RoleCfg.originalStar.ToString()).gameObject.SetActive(true);
        //加载是否可拖动
        rIconBtn.enabled = false;
        rBoxCollider.enabled = false;
        rDragScrollView.enabled = false;
        // The collider is sized to the icon whenever it is enabled, so dragging or clicking covers
        // the whole portrait.
        if (roleInfo.C_Scroll && rDragScrollView)
        {
            rDragScrollView.enabled = true;
            rBoxCollider.enabled = true;
            rBoxCollider.size = rIcon.localSize;
        }
        //加载是否可点击
        if (roleInfo.C_IsClick && rIconBtn)
        {
            rIconBtn.enabled = true;
            if (!roleInfo.C_Scroll)
            {
                rBoxCollider.enabled = true;
                rBoxCollider.size = rIcon.localSize;
            }
        }
        //是否放缩
        if (roleInfo.C_Size > 0)
            transform.localScale = new Vector3(roleInfo.C_Size, roleInfo.C_Size, roleInfo.C_Size);
        //设置位置
        if (roleInfo.C_Pos != Vector3.zero)
            transform.localPosition = roleInfo.C_Pos;
        //是否灰度
        if (roleInfo.C_IsGray) CommonItem.SetItemGray(transform, true, roleInfo.C_IsClick);
        else rIcon.color = Color.white;
        //是否显示特效
        if (roleInfo.C_ShowEffect)
            CommonItem.LoadEffect(roleInfo, Loader, false, transform, rIcon, 5);
        else
            CommonItem.RemoveEffect(transform);

		if (roleInfo.C_ShowTips && rIconBtn.enabled )
		{
			// Without a BagItemView, a click dispatches HeroTipsShow globally with the config and
			// star count; with one open, press and hold shows the goods tooltip instead.
			if (!BaseView.getView<BagItemView>())
			{
                rIconBtn.OnClickCallback = (arg0) =>
                {
                    GlobalEvent.dispatch(eEventName.HeroTipsShow, new HeroTipsInfo()
                    {
                        Id = roleInfo.R_RoleCfg.Sid,
                        IsRole = true,
                        RoleCfg = roleInfo.R_RoleCfg,
                        RoleStar = roleInfo.R_StarNum
                    });
                };
			}
			else
			{
				rIconBtn.onPressCallBack = (go, b) =>
				{
					if (b)
					{

						// The tooltip key joins Sid and the star count with a plus, e.g. Sid 1001
						// and R_StarNum 3 give "1001+3".
						ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.role, go, roleInfo.R_RoleCfg.Sid + "+" + roleInfo.R_StarNum);
					}
					else
					{
						ToolTipsManager.Instance.HideItemTips();
					}
				};
			}
		}
    }

    public override void SetTransparency(float a)
    {

    }
}
