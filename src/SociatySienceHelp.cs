/*
 * Shows a help panel with a localized title and a close button that calls OnClose. Awake finds
 * both widgets, and Start wires the button and sets the title.
 */
using UnityEngine;

public class SociatySienceHelp : BaseViewWidgets
{
    FUIButton mClose;
    FUILabel m_tittle;

    protected override void Awake()
    {
        base.Awake();
        mClose = Utils.FindObj<FUIButton>(transform, "Content/Close");
        m_tittle = transform.Find("Content/Title/Label").GetComponent<FUILabel>();
    }

    protected override void Start()
    {
        base.Start();
        mClose.OnClickCallback = (GameObject go) =>
        {
            OnClose();
        };
        m_tittle.text = Lang.get("Army_boss_ruleTitle");
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

}
