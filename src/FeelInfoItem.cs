/*
 * Fills a level, star and stage badge widget from three plain integers. Refresh passes a size of
 * zero so the widget keeps its scale, while Load can also rescale it. Each load first hides every
 * star and stage child. It then shows only the children that match the given values, and it gets
 * the sprite names from FeelItem's stage helpers.
 */
using UnityEngine;

public class FeelInfoItem : BaseViewWidgets
{
    FUILabel fLv;
    UISprite fStage;
    Transform fStar;
    public override void Init()
    {
        base.Init();
        fLv = this.find<FUILabel>(transform, "lv");
        fStage = this.find<UISprite>(transform, "Stage");
        fStar = transform.Find("Star");
    }

    public void Refresh(int stage, int star, int lv)
    {
        Load(stage, star, lv, 0);
    }

    public void Load(int stage, int star, int lv, float size)
    {
        // Hiding both containers first means a reused widget never keeps markers from an earlier
        // load.
        GameUtils.HideChild(fStar.transform);
        GameUtils.HideChild(fStage.transform);
        fLv.setText("Lv." + lv);

        if (star > 0)
        {
            var t = fStar.Find(star.ToString());
            if (t)
                t.gameObject.SetActive(true);
        }

        if (size > 0)
            transform.localScale = new Vector3(size, size);

        // The star check needs a positive value, but the badge shows for any nonzero stage,
        // including a negative one.
        if (stage != 0)
        {
            fStage.gameObject.SetActive(true);

            fStage.spriteName = FeelItem.GetFeelStageSp(stage);
            var v = FeelItem.GetFeelStageAddVal(stage);
            if (v > 0)
            {
                var t = fStage.transform.Find(v.ToString());
                if (t)
                {
                    t.gameObject.SetActive(true);
                    for (int i = 0; i < t.childCount; i++)
                    {
                        UISprite tt = t.GetChild(i).GetComponent<UISprite>();
                        tt.spriteName = fStage.spriteName + "_point";
                        tt.MakePixelPerfect();
                    }
                }
            }
        }
        else
        {
            fStage.gameObject.SetActive(false);
        }
    }
}
