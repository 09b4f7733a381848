/*
 * Panel listing role icons for SummitPVPNetModel.PropUpRoles. Each OnShow clones the Item template
 * into the grid once per sid, then repositions the grid and sets the PropUp text.
 */
using UnityEngine;
using Lorbebex;

public class SummitPlayModeRolesPanel : BaseViewWidgets
{
	public FUIButton UI_Close;
	public FUILabel UI_PropUp;
	public UIGrid UI_RolesPanel;
	public GameObject UI_PanelItem;

    protected override void Awake()
    {
        base.Awake();

		UI_Close = find<FUIButton>("Close");
		UI_PropUp = find<FUILabel>("PropUp");
		UI_RolesPanel = find<UIGrid>("Panel/Scroll");
		UI_PanelItem = find("Panel/Item");
    }

    protected override void OnShow()
    {
        base.OnShow();

		var model = SummitPVPNetModel.Inst;
		// A null list adds no items; the grid is still repositioned and the text set.
		if (model.PropUpRoles != null)
		{
			foreach (var sid in model.PropUpRoles)
			{
				var go = Utils.addChild(UI_PanelItem, UI_RolesPanel.transform);
				go.SetActive(true);
				find<FUITexture>(go, "Icon").load(GameConfig.get<RoleConfig>(sid).iconSquare);
			}
		}

		UI_RolesPanel.Reposition();
		UI_PropUp.text = GameConfig.get<SummitSysCfg>("PropUp").Str;
		UI_Close.OnClickCallbackSimple = Close;
    }
}
