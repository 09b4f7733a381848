/*
 * Button widget that shows the SummitSysCfg PropUp text. On click it opens
 * SummitPlayModeRolesPanel, parented to this widget's grandparent.
 */
using UnityEngine;
using Lorbebex;

public class SummitPlayModeRoles : BaseViewWidgets
{
	public FUIButton UI_Btn;
	public FUILabel UI_PropUp;

    protected override void Awake()
    {
        base.Awake();

		UI_Btn = find<FUIButton>("Btn");
		UI_PropUp = find<FUILabel>("PropUp");
    }

    protected override void OnShow()
    {
        base.OnShow();

		UI_PropUp.text = GameConfig.get<SummitSysCfg>("PropUp").Str;
		UI_Btn.OnClickCallback = OnClickBtn;
    }

	void OnClickBtn(GameObject go)
	{
		GetWidgets<SummitPlayModeRolesPanel>("SummitPVPNet/PlayModeRolesPanel", null, transform.parent.parent);
	}
}
