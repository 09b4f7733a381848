/*
 * Places a guide tip from a GuideTipsConfig row. It sets the text, shifts x by an offset that
 * depends on the anchor and the screen's aspect ratio, and applies a rotation built from axis and
 * angle pairs.
 */
using UnityEngine;

public class GuideTipsView : BaseViewWidgets {


    public void Init(GuideTipsConfig cfg)
    {
        transform.name = "GuideTipsView_" + cfg.id;
        transform.Find("icon").GetComponentInChildren<UILabel>().text = cfg.text;
        var pos = cfg.pos;
        var offset = GetOffset(cfg.anchor);
        pos.x += offset;
        transform.localPosition = pos;
        transform.localEulerAngles = GetRotation(cfg.rotation);
    }

    private Vector3 GetRotation(float[][] res)
    {
        float x = 0;
        float y = 0;
        float z = 0;
        // Each entry is an axis code and an angle, where 1, 2 and 3 mean x, y and z. A later entry
        // for the same axis wins and other codes are ignored, so [[3, 45]] gives (0, 0, 45).
        for (int i = 0; i < res.Length; i++)
        {
            switch ((int)res[i][0])
            {
                case 1:
                    x = res[i][1];
                    break;
                case 2:
                    y = res[i][1];
                    break;
                case 3:
                    z = res[i][1];
                    break;
            }
        }
        return new Vector3(x, y, z);
    }

    private float GetOffset(int anchor)
    {
        float offset = 0f;
        if (anchor < 0)
            return offset;

        // The width is scaled to a height of 720 and half its gap to 1280 is taken. A 1440 by 720
        // screen gives (1280 - 1440) * 0.5 = -80, so anchor 1 shifts by -80, anchor 3 by 80, and
        // anchors 0 and 2 not at all.
        var screenWidth = 720f / Screen.height * Screen.width;
        var halfScreenW = (1280 - screenWidth) * 0.5f;
        switch (anchor)
        {
            case 0:

                break;
            case 1:
                offset = halfScreenW;
                break;
            case 2:

                break;
            case 3:
                offset = -halfScreenW;
                break;
        }
        return offset;
    }
}
