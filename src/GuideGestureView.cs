/*
 * Shows the gesture effect for a guide step. Unless the config hides it, Init creates an "effect"
 * object beside this view, places it at the config position and loads one of two animated UI
 * effects into it. The same position is copied to the instance's WarningGuide. UpdateView later
 * recomputes that position and moves both the "effect" object, found by name, and WarningGuide.
 * Update keeps the effect's Animator moving while time scale is below 1.
 */
using UnityEngine;
using FFramework;

public class GuideGestureView : BaseViewWidgets
{
    Animator UI_effect;

    public void Init(GuideGestureConfig cfg, GuideInstanceView instance)
    {
        transform.name = "GuideGestureView_" + cfg.id;
        if (!cfg.hide)
        {
            // Auto-positioned configs skip the horizontal anchor offset, here and in UpdateView.
            var hasAutoPos = cfg.autoPosArgs != null && cfg.autoPosArgs.Length > 0;
            LoadEffect(cfg, hasAutoPos, instance);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void LoadEffect(GuideGestureConfig cfg, bool autoPos, GuideInstanceView instance)
    {
        // The effect goes under this view's parent, beside the view. UpdateView relies on the name
        // "effect" to find it again.
        GameObject go = NGUITools.AddChild(transform.parent.gameObject);
        go.name = "effect";
        Vector3 localPos = cfg.pos;
        if(!autoPos) localPos.x += GetOffset(cfg.anchor);
        go.transform.localPosition = localPos;
        // mType 2 loads the finger-tap effect, sorted against the instance's first mask. Any other
        // mType loads the other effect.
        if (cfg.mType == 2)
        {
            Loader.getUIEffect("shouzhidianji/shouzhidianji", go.transform, (g) =>
            {
                var shaderCmp = g.gameObject.AddComponent<ShaderQueue>();
                shaderCmp.Target = instance.GetFirstMask();
                shaderCmp.Offset = 1;
                shaderCmp.IsAll = true;
                g.transform.localPosition = new Vector3(40f, -30f);
                UI_effect = g.LoadedAssets.GetComponent<Animator>();
                UI_effect.Play("shouzhidianji");
            });
        }
        else
        {
            Loader.getUIEffect("Novice_Guide_juexing/Novice_Guide_juexing", go.transform, (g) =>
            {
                UI_effect = g.LoadedAssets.GetComponent<Animator>();
                UI_effect.Play("Guide");
            });
        }
        instance.WarningGuide.localPosition = localPos;
    }
    protected override void Update()
    {
        base.Update();
        // Below normal time scale, for example 0 while paused, the Animator gets an extra manual
        // 0.04 s step each frame, so the gesture keeps animating.
        if (null != UI_effect && Time.timeScale < 1)
        {
            UI_effect.Update(0.04f);
        }
    }

    private float GetOffset(int anchor)
    {
        float offsetX = 0;
        if (anchor < 0)
            return offsetX;

        // StandW is the screen width scaled to a 720-high layout, and diffWid is half its gap to
        // 1280. For 1920x1080, StandW is 1280 and the offset is 0. For 2340x1080, StandW is 1560
        // and diffWid is -140, so left anchors move x by -140 and right anchors by +140.
        float StandW = (720f / Screen.height) * Screen.width;
        float diffWid = (1280 - StandW) * 0.5f;
        switch (anchor)
        {
            case (int)UIAnchors.LeftTop:
                offsetX = diffWid;
                break;
            case (int)UIAnchors.LeftBottom:
                offsetX = diffWid;
                break;
            case (int)UIAnchors.RightTop:
                offsetX = -diffWid;
                break;
            case (int)UIAnchors.RightBottom:
                offsetX = -diffWid;
                break;
        }
        return offsetX;
    }

    public void UpdateView(GuideGestureConfig cfg, GuideInstanceView instance)
    {
        var hasAutoPos = cfg.autoPosArgs != null && cfg.autoPosArgs.Length > 0;
        Vector3 localPos = cfg.pos;
        if(!hasAutoPos) localPos.x += GetOffset(cfg.anchor);
        Transform effect = transform.parent.Find("effect");
        if(effect) effect.localPosition = localPos;
        instance.WarningGuide.localPosition = localPos;

    }
}
