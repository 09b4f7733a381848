/*
 * Drives a circular progress widget: Init finds the icon, fill, background and level label under
 * this transform, then UpdateData or SetData sets the label text and the fill amount of the Up
 * sprite. Both setters use the fields Init assigns, so Init must run first.
 */
using UnityEngine;

public class CircleBar : BaseViewWidgets
{
    UISprite mIcon;
    UISprite mUp;
    UISprite mBg;
    FUILabel mLabel;
    public override void Init()
    {
        base.Init();
        mIcon = Utils.FindObj<UISprite>(transform, "Icon");
        mUp = Utils.FindObj<UISprite>(transform, "Up");
        mBg = Utils.FindObj<UISprite>(transform, "Bg");
        mLabel = Utils.FindObj<FUILabel>(transform, "Label");
        mIcon.spriteName = "linhunshi";
    }

    public void UpdateData(bool isShowLabel = false,bool isShowLinHunShi = false,bool isShowAmount = true,string linhunshi= "linhunshi", string up= "new_circleBarUp",string bg = "new_circleBarBg")
    {
        mIcon.spriteName = linhunshi;
        mIcon.gameObject.SetActive(isShowLinHunShi);
        mUp.spriteName = up;
        mBg.spriteName = bg;
        mLabel.gameObject.SetActive(isShowLabel);
        mLabel.text = UserInfoModel.inst.Lv.ToString();

        if (isShowAmount)
        {
            mUp.fillAmount = GameUtils.GetExpPercent();
        }
        else
        {
            mUp.fillAmount = 0;
        }
    }

    /// <summary>
    /// Shows lv and hides the icon. Fill is curExp/maxExp, so 30 of 120 gives 0.25; a maxExp of 0
    /// becomes 1 to avoid dividing by zero.
    /// </summary>
    public void SetData(bool isShowLabel, int lv, int curExp = 0, int maxExp = 1)
    {
        mLabel.gameObject.SetActive(isShowLabel);
        mIcon.gameObject.SetActive(false);
        mLabel.text = lv.ToString();
        if (maxExp == 0)
            maxExp = 1;
        mUp.fillAmount = curExp * 1.0f / maxExp;
    }
}
