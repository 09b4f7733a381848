/*
 * Shows a four-point progress track for the bount passed to Show, covering the group of four
 * bounts that holds it. The slider fills up to the current point. Each point shows its pass
 * colour, number, box and boss icon, and the current point gets an arrow cloned from a hidden
 * template. Init must run before Show because it resolves the point transforms and the arrow
 * template.
 */
using UnityEngine;

public class HeraldView : BaseViewWidgets {
    UISlider mSlider;
    GameObject mArrows;
    Transform mChilds;
    Transform[] points;
    const int BountMaxCount = 4;

    public override void Init() {
        base.Init();
        mArrows = transform.Find("herald/arrows").gameObject;
        mArrows.SetActive(false);
        mChilds = transform.Find("herald/childs");
        mSlider = find<UISlider>(transform, "herald");
        mSlider.value = 0;
        // Expects the "childs" node to have at least four children, named "1" to "4".
        points = new Transform[mChilds.childCount];
        points[0]=mChilds.Find("1");
        points[1]=mChilds.Find("2");
        points[2]=mChilds.Find("3");
        points[3]=mChilds.Find("4");
    }

    public void Show(GuardAthenBountData bount) {
        if (bount == null)
            return;
        LoadHeraldSlider(bount);
        int start = 1;
        int end = BountMaxCount;
        // The window is the block of four that holds the bount: bount 6 gives mod 2, start 5 and
        // end 8; bount 8 gives mod 0, start 5 and end 8; bounts up to 4 use 1 to 4.
        if (bount.Bount > BountMaxCount) {
            int mod = bount.Bount % 4;
            if (mod != 0) {
                start = bount.Bount - mod + 1;
                end = bount.Bount + 4 - mod;
            }else {
                start = bount.Bount - 4 + 1;
                end = bount.Bount;
            }
        }
        for (int index = start; index <= end; index++) {
            if (bount.Bount == index) {
                LoadHeraldPoint(bount, true);
            }
            else {
                // Points other than the current one take their data from the model.
                LoadHeraldPoint(GuardAthenaModel.inst.GetBountData(index));
            }
        }
    }

    private void LoadHeraldSlider(GuardAthenBountData bount) {
        int pointIndex = GetPointIndex(bount.Bount);
        // Bount 6 maps to index 1, so the value is 0.25. Adding 0.12 pushes the fill past the
        // point while its box is still pending.
        mSlider.value = pointIndex / 4.0f;
        //本层通过且宝箱未开启
        if (bount.Pass && bount.AthenaBox != null && !bount.AthenaBox.Skip) {
            mSlider.value += 0.12f;
        }
    }

    private void LoadHeraldPoint(GuardAthenBountData bount, bool current=false) {
        int pointIndex = GetPointIndex(bount.Bount);
        Transform point = points[pointIndex];
        UISprite sprite = point.GetComponent<UISprite>();
        sprite.spriteName = bount.Pass ? "point_green_3" : "point_red_3";
        FUILabel text = find<FUILabel>(point, "text");
        text.setText(bount.Bount.ToString());
        UISprite box = find<UISprite>(point, "box");
        box.gameObject.SetActive(bount.AthenaBox != null);
        // The open sprite appears only when the box is both Opened and Skip.
        box.spriteName = (bount.AthenaBox != null && bount.AthenaBox.Opened && bount.AthenaBox.Skip) ? "clothbox_open" : "clothbox";
        FUITexture boss = find<FUITexture>(point, "boss");
        boss.gameObject.SetActive(bount.EmemyInfo.BaseData.isBoss);
        if (bount.EmemyInfo.BaseData.isBoss) {
            boss.load(bount.EmemyInfo.BaseData.icon);
        }
        // The arrow goes above the pending box first, then above the boss icon, and otherwise
        // above the point sprite. It is raised by half the target's height.
        if (current) {
            if (bount.Pass && bount.AthenaBox != null && !bount.AthenaBox.Skip) {
                //1、本层通过 2、有宝箱且宝箱未开启
                GameObject arrows = NGUITools.AddChild(box.gameObject, mArrows);
                arrows.name = "arrows";
                arrows.SetActive(true);
                arrows.transform.localPosition += new Vector3(0, box.height/2);
            }else if (bount.EmemyInfo.BaseData.isBoss) {
                //boss
                GameObject arrows = NGUITools.AddChild(boss.gameObject, mArrows);
                arrows.name = "arrows";
                arrows.SetActive(true);
                arrows.transform.localPosition += new Vector3(0, boss.height / 2);
            }else {
                GameObject arrows = NGUITools.AddChild(sprite.gameObject, mArrows);
                arrows.name = "arrows";
                arrows.SetActive(true);
                arrows.transform.localPosition += new Vector3(0, sprite.height / 2);
            }
        }
    }

    /// <summary>
    /// Maps a bount to slot 0 to 3 within its group of four: 1 gives 0, 4 gives 3, 6 gives 1, and 8
    /// gives 3.
    /// </summary>
    private int GetPointIndex(int bount) {
        int pointIndex = bount - 1;
        if(bount > 4) {
            if (bount % 4 == 0)
                pointIndex = 3;
            else
                pointIndex = bount % 4 - 1;
        }
        return pointIndex;
    }

}
