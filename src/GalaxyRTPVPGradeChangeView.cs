/*
 * Popup that shows a grade change. OnGradeChange sets the up or down text, loads the matching
 * victory or defeat effect and swaps its title texture, then shows the icon and name of the grade
 * for the old integral (From) and for the current integral (To). Both grades are looked up from
 * the model's UserInfoData, so MyOldIntegral and MyIntegral must already hold their values when it
 * is called. Init must run first because it assigns every label and texture that OnGradeChange
 * writes. Clicking the mask sets MyOldIntegral to 0 and closes the popup.
 */
using UnityEngine;

public class GalaxyRTPVPGradeChangeView : BaseViewWidgets
{
    public const string PREFAB_PATH = "GalaxyRTPVPView/GalaxyRTPVPGradeChangeView";
    //大框
    private Transform mContent;
    private Transform mEffect;
    //文字
    private FUILabel mTips;
    //From
    private FUITexture mFrom;
    private FUILabel mFromName;
    //To
    private FUITexture mTo;
    private FUILabel mToName;
    //遮罩
    private GameObject mMask;

	public override void Init()
	{
        base.Init();
        mContent = transform.Find("Content");
        mEffect = mContent.Find("Effect");
        mMask = transform.Find("Mask").gameObject;
        
        mTips = find<FUILabel>(mContent, "Tips");

        mFrom = find<FUITexture>(mContent, "From");
        mFromName = find<FUILabel>(mContent, "From/Name");

        mTo = find<FUITexture>(mContent, "To");
        mToName = find<FUILabel>(mContent, "To/Name");
	}

	protected override void Start()
	{
	    base.Start();

        UIEventListener.Get(mMask).onClick = go =>
        {
            // MyOldIntegral is the value the From grade is looked up with; it is set to 0 when the
            // popup is dismissed.
            GalaxyRTPVPModel.Inst.UserInfoData.MyOldIntegral = 0;
            Close();
        };
	}

    public void OnGradeChange(bool up)
    {
        if (up)
        {
            mTips.setText(Lang.get("galaxyRTPVP_grade_up"));

            // The title texture swap and the reparenting under mEffect happen inside the load
            // callback, so they run only once the effect object has been passed in.
            Loader.getUIEffect("RoleUpStage/Victory", go =>
            {
                FUITexture tex = find<FUITexture>(go.transform, "Victory(Clone)/GameObject/wenzi");
                tex.load("TittleIcon/GradeUp");
                Utils.setParent(go.transform, mEffect);
            });
        }
        else
        {
            mTips.setText(Lang.get("galaxyRTPVP_grade_down"));

            Loader.getUIEffect("GameOver_Defeat/GameOver_Defeat", go =>
            {
                // The defeat effect's clone child is activated explicitly here; the victory branch
                // does no such step.
                go.transform.Find("GameOver_Defeat(Clone)").gameObject.SetActive(true);
                Log.l("loadUIEffect->:GameOver_Defeat");
                FUITexture tex = find<FUITexture>(go.transform, "GameOver_Defeat(Clone)/GameOver_Defeat/wenzi");
                tex.load("TittleIcon/GradeDown");
                Utils.setParent(go.transform, mEffect);
            });
        }

        // Both lookups pass the same false flag, so From and To come from the same kind of grade
        // lookup and differ only in the integral used.
        GalaxyRTPVPGradeConfig from =
            GalaxyRTPVPModel.Inst.GetGradeByIntegral(GalaxyRTPVPModel.Inst.UserInfoData.MyOldIntegral, false);
        GalaxyRTPVPGradeConfig to =
            GalaxyRTPVPModel.Inst.GetGradeByIntegral(GalaxyRTPVPModel.Inst.UserInfoData.MyIntegral, false);

        mFrom.load(from.icon);
        mFromName.setText(from.name);

        mTo.load(to.icon);
        mToName.setText(to.name);
    }
}
