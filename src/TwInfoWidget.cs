/*
 * Shows the player's rank panel: current grade icon and name, points, and either a progress bar
 * toward the next grade or the max-rank label. UpdateInfo reads all values from ThreeWorldModel
 * and must run after Init has cached the labels. The help and my-info buttons open other panels.
 */
using UnityEngine;

public class TwInfoWidget : BaseViewWidgets
{
    #region override : ViewsBase

    private Transform mContent;
    private FUITexture mGrade;
    private FUILabel mGradeName;
    private FUILabel mGradeIntegral;

    private FUIProgress mGradeIntegralVal;
    private FUILabel mMaxIntegral;
    private FUILabel mNextIntegral;
    private FUILabel mNextGradeName;

    public override void Init()
    {
        base.Init();
        mContent =  transform.Find("Content");
        mGrade = this.find<FUITexture>(mContent, "Grade");
        mGradeName = this.find<FUILabel>(mContent, "Grade/Name");
        mGradeIntegral = this.find<FUILabel>(mContent, "Integral");
        mGradeIntegralVal = this.find<FUIProgress>(mContent, "Integral/Val");
        mMaxIntegral = this.find<FUILabel>(mContent, "MaxIntegral");
        mNextIntegral = this.find<FUILabel>(mContent, "NextIntegral");
        mNextGradeName = this.find<FUILabel>(mContent, "NextIntegral/grade");
        // The max label stays hidden until UpdateInfo finds no higher grade to reach.
        mMaxIntegral.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        this.find<FUIButton>(mContent, "ques").OnClickCallback = OpenRankInfo;
        this.find<FUIButton>(mContent, "MyInfo").OnClickCallback = OpenMyFightInfo;
    }
        
    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
        
    #endregion

    public void UpdateInfo()
    {
        var model = ThreeWorldModel.inst;
        var nowLevel = model.GetNowLevel();
        var nextLevel = model.GetNextLevel();

        mGrade.load(nowLevel.icon);
        mGradeName.setText(nowLevel.nickName);
        mGradeIntegral.setText( Lang.get("galaxyRTPVP_current_integral",model.integralCount.ToString()));
        // Example: the next grade at 1000 with 750 points gives a bar of 750 out of 1000 and shows
        // 250 still needed. When points already reach the next threshold, the bar and next-grade
        // line are hidden and the max label is shown instead.
        if (nextLevel.integral > model.integralCount)
        {
            var val = nextLevel.integral - model.integralCount;
            mGradeIntegralVal.SetMaxValue(nextLevel.integral);
            mGradeIntegralVal.SetValue(model.integralCount);
            mNextIntegral.setText( Lang.get("galaxyRTPVP_next_integral_grade",val.ToString()));
            mNextGradeName.setText(nextLevel.nickName);
        }
        else
        {
            mMaxIntegral.gameObject.SetActive(true);
            mGradeIntegralVal.gameObject.SetActive(false);
            mNextIntegral.gameObject.SetActive(false);
        }
    }

    private void OpenRankInfo(GameObject go)
    {
        ((ThreeWorldView)RootView).OpenRankInfoWidget();
    }

    private void OpenMyFightInfo(GameObject go)
    {
        // The fight info widget is created under this panel's parent, so it sits beside this panel
        // rather than inside it.
        GetWidgets<TwMyFightInfoWidget>("ThreeWorld/TwMyFightInfoWidget", null, transform.parent, false);
    }
}
