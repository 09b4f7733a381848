/*
 * Shows the name and description of the current play mode from RelicPlayModeCfg, keyed by
 * RelicModel.PlayMode. Holding the help button shows Bg2, which holds the description, and hides
 * Bg1; releasing the button reverses this.
 */
using UnityEngine;

public class RelicPlayModeView : BaseViewWidgets
{
    public FUIButton UI_PlayModeBtn;
    public GameObject UI_PlayModeBg1;
    public GameObject UI_PlayModeBg2;
    public FUILabel UI_PlayModeInfo;
    public FUILabel UI_PlayModeName;

    protected override void Awake()
    {
        base.Awake();
        UI_PlayModeBtn = find<FUIButton>("HelpBtn");
        UI_PlayModeBg1 = find("Bg1");
        UI_PlayModeBg2 = find("Bg2");
        UI_PlayModeInfo = find<FUILabel>("Bg2/PlayModeInfo/Text");
        UI_PlayModeName = find<FUILabel>("Name");
    }

    protected override void Start()
    {
        base.Start();
        UI_PlayModeBtn.onPressCallBack = onPressPlayMode;
        // Both texts are read once in Start, so a later change of PlayMode is not shown until the
        // widget is rebuilt.
        UI_PlayModeInfo.text = GameConfig.get<RelicPlayModeCfg>(RelicModel.Inst.PlayMode).info;
        UI_PlayModeName.text = GameConfig.get<RelicPlayModeCfg>(RelicModel.Inst.PlayMode).name;
    }

    void onPressPlayMode(GameObject go, bool state)
    {
        UI_PlayModeBg2.SetActive(state);
        UI_PlayModeBg1.SetActive(!state);
    }
}
