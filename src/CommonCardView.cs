/*
 * Displays a card as an item widget: the icon and quality frame come from the card config, and
 * CommonCardInfo flags control an optional name and star row. Clicking or pressing can open card
 * details or a tooltip. Awake looks up every child by path and disables the button, collider and
 * drag view. Load disables them again at its start and then re-enables them per flags, so a widget
 * reused for another card does not keep earlier input state.
 */
using UnityEngine;
using RoleEquipCard;

public class CommonCardView : ItemWidgets
{
    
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
        rStar = this.transform.Find("star");
        rIcon = find<FUITexture>(this.transform, "icon");
        rIconBtn = find<FUIButton>(this.transform, "icon");
        rBoxCollider = find<BoxCollider>(this.transform, "icon");
        rDragScrollView = find<UIDragScrollView>(this.transform, "icon");
        rStageBg = find<UISprite>(this.transform, "icon/bg");
        rStage = find<UISprite>(this.transform, "icon/stage");
        rStageFrame = find<UISprite>(this.transform, "icon/frame");

        rName = find<FUILabel>(this.transform, "name");
        rStarGrid = find<UIGrid>(this.transform, "star");

        rIconBtn.enabled = false;
        rBoxCollider.enabled = false;
        rDragScrollView.enabled = false;
    }

	public void SetIconSize(float width, float height) {
		rIcon.transform.localScale = new Vector3 (width,height,0);
	}
	
	public override void Load(CommonInfo rInfo)
	{
		CommonCardInfo cardInfo = (CommonCardInfo)rInfo;

        SetBg(cardInfo.R_CardCfg.Quality);
        // The "-small" suffix picks a variant of the config icon path; for example, icon "card01"
        // loads "card01-small".
        rIcon.load(cardInfo.R_CardCfg.Icon+"-small");
        rName.gameObject.SetActive(cardInfo.R_showName);
        rStar.gameObject.SetActive(cardInfo.R_showStar);

        if (cardInfo.R_showStar)
        {
            int childCount = rStarGrid.transform.childCount;
            // An R_StarNum above zero overrides the config star count. With 6 star children and
            // len 4, children 0–3 are shown and 4–5 hidden, and then repositionNow makes the grid
            // lay out the visible stars again.
            int len = (cardInfo.R_StarNum>0 ? cardInfo.R_StarNum : cardInfo.R_CardCfg.Star);
            for (int i = 0; i < childCount; i++)
            {
                if (i < len)
                {
                    rStarGrid.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    rStarGrid.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            rStarGrid.repositionNow = true;
        }

        rIconBtn.enabled = false;
        rBoxCollider.enabled = false;
        rDragScrollView.enabled = false;
        if (cardInfo.C_Scroll)
        {
            if (rDragScrollView)
            {
                rDragScrollView.enabled = true;
                rBoxCollider.enabled = true;
                rBoxCollider.size = rIcon.localSize;
            }
        }

        // Clicking reuses the collider sized for scrolling when C_Scroll is set. Otherwise it
        // enables and sizes the collider itself, since NGUI delivers input only to objects with a
        // collider.
        if (cardInfo.C_IsClick)
        {
            if (rIconBtn)
            {
                rIconBtn.enabled = true;
                if(!cardInfo.C_Scroll)
                {
                    rBoxCollider.enabled = true;
                    rBoxCollider.size = rIcon.localSize;
                }
                
            }
        }
		if (cardInfo.C_Size > 0)
			this.transform.localScale = new Vector3(cardInfo.C_Size, cardInfo.C_Size, cardInfo.C_Size);
		if (cardInfo.C_Pos != Vector3.zero)
			this.transform.localPosition = cardInfo.C_Pos;
        // Gray mode is handed to CommonItem.SetItemGray along with C_IsClick; the else path only
        // resets the icon tint to white.
        if (cardInfo.C_IsGray)
            CommonItem.SetItemGray(this.transform, true, cardInfo.C_IsClick);
        else
            this.rIcon.color = Color.white;

		if (cardInfo.C_ShowEffect)
			CommonItem.LoadEffect (cardInfo, Loader, true, this.transform, this.rIcon,5);
		else
			CommonItem.RemoveEffect(this.transform);

		// Tips need the button enabled, so they attach only when C_IsClick was set; otherwise Load
		// returns here, as this is its last step.
		if (cardInfo.C_ShowTips)
		{
			if (!rIconBtn.enabled)
				return;

			// When no BagItemView is open, a click opens CardDetailView under the root view's
			// parent. It is built from the config id and the star count, falling back to the
			// config Star when R_StarNum is zero or less.
			if(BaseView.getView<BagItemView>() == null){		//端控分享角色
				rIconBtn.OnClickCallback =  delegate(GameObject arg0) {
				GetWidgets<CardDetailView>("RoleEquipCard/CardDetailView",(v)=>{
						v.InitData(new CardData(cardInfo.R_CardCfg.id,cardInfo.R_CardCfg.id, 0, cardInfo.R_StarNum <= 0 ? cardInfo.R_CardCfg.Star : cardInfo.R_StarNum), new string[0]);
					},RootView.transform.parent,true);
				};
			}else{
				rIconBtn.onPressCallBack = delegate(GameObject go, bool b)
				{
					if (b)
					{
						// Tooltip data prefers the card's R_CardData; without it, a string of id
						// and star count is built, so id 1001 with R_StarNum 3 gives "1001+3".
						object data2 = (object)cardInfo.R_CardData ?? (cardInfo.R_CardCfg.id + "+" + cardInfo.R_StarNum);
						ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.ForceCard, go, data2);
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

    /// <summary>
    /// Maps quality 2 through 6 to matching bg, border and frame sprites; any other quality leaves
    /// the sprites from the prefab or the previous load.
    /// </summary>
    private void SetBg(int quality)
    {
        switch (quality)
        {
            case 2:
                rStageBg.spriteName = "green_bg";
                rStage.spriteName = "green_border";
                rStageFrame.spriteName = "green_frame";
                break;
            case 3:
                rStageBg.spriteName = "blue_bg";
                rStage.spriteName = "blue_border";
                rStageFrame.spriteName = "blue_frame";
                break;
            case 4:
                rStageBg.spriteName = "purple_bg";
                rStage.spriteName = "purple_border";
                rStageFrame.spriteName = "purple_frame";
                break;
            case 5:
                rStageBg.spriteName = "orange_bg";
                rStage.spriteName = "orange_border";
                rStageFrame.spriteName = "orange_frame";
                break;
            case 6:
                rStageBg.spriteName = "red_bg";
                rStage.spriteName = "red_border";
                rStageFrame.spriteName = "red_frame";
                break;
        }
    }
}
