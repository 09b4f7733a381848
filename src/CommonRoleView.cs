/*
 * Shows a hero as a square portrait with a name and a row of stars, configured from a
 * CommonRoleInfo in Load. Awake caches the widgets by child path and disables input. Load sets the
 * portrait, name and visible star count, resets and re-enables drag and click as requested, and
 * applies scale, position, gray and effect. It then hooks a tooltip: with a BagItemView open, the
 * tooltip comes from press-and-hold and prefers the live role data over a config key; otherwise a
 * click raises a global HeroTipsShow event.
 */
using UnityEngine;

/// <summary>
/// 通用头像
/// </summary>
[PrefabAssetPath("system/common/item_common_role.prefab", BundleName = "ui_system")]
public class CommonRoleView : ItemWidgets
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

    private Transform rStar;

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
        rName = find<FUILabel>(transform, "name");

        // rStarGrid and rStar both refer to the "star" child: the grid lays out the stars, and the
        // transform toggles the whole row.
        rStarGrid = find<UIGrid>(transform, "star");
        rStar  = transform.Find("star");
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
        rIcon.transform.localScale = new Vector3(width,height,0);
    }

    /// <summary>
    /// 装载角色信息
    /// </summary>
    /// <param name="rInfo">Role info.</param>
    public override void Load(CommonInfo rInfo){
		CommonRoleInfo roleInfo = (CommonRoleInfo)rInfo;
		rName.text = roleInfo.R_RoleCfg.name;
		// An empty iconSquare hides the portrait rather than loading nothing.
		if (roleInfo.R_RoleCfg.iconSquare.Length > 0)
		{
			rIcon.gameObject.SetActive (true);
			rIcon.load (roleInfo.R_RoleCfg.iconSquare, roleInfo.C_CompleteCall, true);
		}
		else
			rIcon.gameObject.SetActive (false);
		rName.gameObject.SetActive (roleInfo.R_showName);
		rStar.gameObject.SetActive (roleInfo.R_showStar);
		if (roleInfo.R_showStar) {
			// Shows the first origStar children and hides the rest; origStar prefers R_StarNum and
			// falls back to the config's originalStar. E.g. with 6 children, R_StarNum 0 and
			// originalStar 4, children 0 to 3 are on and 4 and 5 are off.
			for (int i = 0, max = rStarGrid.transform.childCount,
				origStar = roleInfo.R_StarNum > 0 ? roleInfo.R_StarNum : roleInfo.R_RoleCfg.originalStar;
				i < max; i++) {
				if (i < origStar)
					rStarGrid.transform.GetChild (i).gameObject.SetActive (true);
				else
					rStarGrid.transform.GetChild (i).gameObject.SetActive (false );
			}
			// Asks the grid to re-lay out now that the set of active stars has changed.
			rStarGrid.repositionNow = true;
		}

        //加载是否可拖动
        rIconBtn.enabled = false;
        rBoxCollider.enabled = false;
        rDragScrollView.enabled = false;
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
            // A click without scrolling still needs the collider for the button to receive input,
            // so it is enabled here and sized to the icon.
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
            CommonItem.LoadEffect(roleInfo, Loader, true, transform, rIcon, 5);
        else
            CommonItem.RemoveEffect(transform);

		if (roleInfo.C_ShowTips && rIconBtn.enabled )
		{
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
						// Passes R_RoleData when present, otherwise a "Sid+star" string such as
						// "1001+3".
						object n = roleInfo.R_RoleData;
						if (n == null)
							n = roleInfo.R_RoleCfg.Sid + "+" + roleInfo.R_StarNum;
						ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.role, go, n);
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
