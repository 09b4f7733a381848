/*
 * Places a guide icon. It loads the icon texture when a path is given, shifts the position and
 * both tween endpoints horizontally by an anchor-based offset, and applies a rotation built from
 * config pairs. When either configured endpoint is non-zero, it starts a 0.8-second position tween
 * whose style follows mType.
 */
using UnityEngine;
using FFramework;

public class GuideIconView : BaseViewWidgets
{
    public void Init(GuideIconConfig cfg)
    {
        if (!string.IsNullOrEmpty(cfg.icon))
            GetComponent<FUITexture>().load(cfg.icon, null, true);
        transform.name = "GuideIconView_" + cfg.id;
        Vector3 startPos = cfg.mStartPos;
        Vector3 endPos = cfg.mEndPos;
        Vector3 localPos = cfg.pos;
        float offset = GetOffset(cfg.anchor);
        startPos.x += offset;
        endPos.x += offset;
        localPos.x += offset;
        transform.localPosition = localPos;
        transform.localEulerAngles = GetRotation(cfg.rotation);
        // The check uses the unshifted config values, so the anchor offset alone never starts a
        // tween.
        if (Vector3.zero == cfg.mStartPos && Vector3.zero == cfg.mEndPos)
            return;
        TweenPosition tweener = TweenPosition.Begin(gameObject, 0.8f, endPos);
        tweener.from = startPos;
        // mType 1 loops, 2 ping-pongs and 3 plays once. Other values keep the style
        // TweenPosition.Begin set.
        switch (cfg.mType)
        {
            case 1:
                tweener.style = UITweener.Style.Loop;
                break;
            case 2:
                tweener.style = UITweener.Style.PingPong;
                break;
            case 3:
                tweener.style = UITweener.Style.Once;
                break;
        }
    }

    /// <summary>
    /// Each entry is an [axis, angle] pair, where axis 1, 2 and 3 mean x, y and z. A later entry
    /// for the same axis overwrites an earlier one, and other axes are ignored. For example, {{3,
    /// 90}} gives (0, 0, 90).
    /// </summary>
    Vector3 GetRotation(float[][] res)
    {
        float rX = 0;
        float rY = 0;
        float rZ = 0;
        for (int i = 0; i < res.Length; i++)
        {
            switch ((int)res[i][0])
            {
                case 1:
                    rX = res[i][1];
                    break;
                case 2:
                    rY = res[i][1];
                    break;
                case 3:
                    rZ = res[i][1];
                    break;
            }
        }
        return new Vector3(rX, rY, rZ);
    }

    private float GetOffset(int anchor)
    {
        float offsetX = 0;
        if (anchor < 0)
            return offsetX;

        // Only the bottom anchors are shifted here; top anchors keep offset 0. For 2340x1080,
        // diffWid is -140, so LeftBottom moves x by -140 and RightBottom by +140.
        float StandW = (720f / Screen.height) * Screen.width;
        float diffWid = (1280 - StandW) * 0.5f;
        switch (anchor)
        {
            case (int)UIAnchors.LeftTop:
                break;
            case (int)UIAnchors.LeftBottom:
                offsetX = diffWid;
                break;
            case (int)UIAnchors.RightTop:
                break;
            case (int)UIAnchors.RightBottom:
                offsetX = -diffWid;
                break;
        }
        return offsetX;
    }
}
