/*
 * Mutes music while this CG guide view exists and turns it back on when the view is destroyed.
 */
using UnityEngine;

public class GuideCGView : BaseViewWidgets
{
    public void Init(GuideCGConfig cfg)
    {
        transform.name = "GuideCGView_" + cfg.id;
        Audio.musicAudio.enabled = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Audio.musicAudio.enabled = true;
    }
}
