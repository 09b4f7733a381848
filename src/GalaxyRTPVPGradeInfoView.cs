/*
 * Shows the player's current grade icon, name and integral. Below them it shows either a progress
 * bar with the integral still needed for the next grade, or a max-integral label. UpdateInfo reads
 * all values from GalaxyRTPVPModel and runs on each show and on every GalaxyRTPVPInfoChange event.
 * Start subscribes to that event and OnDestroy removes the handler. Two buttons open the grade
 * help view and the record view, each parented under this view.
 */
using UnityEngine;

/// <summary>
/// 等级相关界面
/// </summary>
public class GalaxyRTPVPGradeInfoView : BaseViewWidgets
{
	public const string PREFAB_PATH = "GalaxyRTPVPView/GalaxyRTPVPGradeInfoView";
	private Transform mContent;
	private FUIButton mQues;			//等级说明
	private FUITexture mGrade;			//等级
	private FUILabel mGradeName;		//名称
	private FUILabel mGradeIntegral;    //当前积分
	private FUIProgress mGradeIntegralVal;      //进度
	private FUILabel mMaxIntegral;      //最大积分
	private FUILabel mNextIntegral;		//下一段积分
	private FUILabel mNextGradeName;	//下一段等级
	private FUIButton mMyInfo;			//我的战绩

	public override void Init()
	{
		base.Init();

		mContent = transform.Find("Content");

		mQues = find<FUIButton>(mContent, "ques");
		mGrade = find<FUITexture>(mContent, "Grade");
		mGradeName = find<FUILabel>(mContent, "Grade/Name");
		mGradeIntegral = find<FUILabel>(mContent, "Integral");
		mGradeIntegralVal = find<FUIProgress>(mContent, "Integral/Val");
		mMaxIntegral = find<FUILabel>(mContent, "MaxIntegral");
		mNextIntegral = find<FUILabel>(mContent, "NextIntegral");
		mNextGradeName = find<FUILabel>(mContent, "NextIntegral/grade");
		mMyInfo = find<FUIButton>(mContent, "MyInfo");

		// This label stays hidden until UpdateInfo finds that the integral has reached the next
		// grade's levelIntegral.
		mMaxIntegral.gameObject.SetActive(false);
	}

	protected override void Start()
	{
		base.Start();

		mQues.OnClickCallback = delegate (GameObject go) {
			GetWidgets<GalaxyRTPVPGradeHelpView>(GalaxyRTPVPGradeHelpView.PREFAB_PATH, delegate (GalaxyRTPVPGradeHelpView view) { }, transform, false);
		};

		mMyInfo.OnClickCallback = delegate (GameObject go) {
			GetWidgets<GalaxyRTPVPRecordView>(GalaxyRTPVPRecordView.PREFAB_PATH, delegate (GalaxyRTPVPRecordView view) { }, transform, false);
		};

		// This subscription is paired with the removal in OnDestroy, so a destroyed view is not
		// updated.
		AddEventListenerTarget(GlobalEvent.inst, eEventName.GalaxyRTPVPInfoChange, UpdateInfo);
	}

	protected override void OnShow()
	{
		base.OnShow();

		UpdateInfo();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Removes only this view's listener, so other listeners on GalaxyRTPVPInfoChange stay.
		GlobalEvent.remove(eEventName.GalaxyRTPVPInfoChange, UpdateInfo);
	}

	private void UpdateInfo(params object[] args)
	{
		// Both grades are fetched with false. Their icon, name and levelIntegral fields drive all
		// of the widgets below.
		GalaxyRTPVPGradeConfig current = GalaxyRTPVPModel.Inst.GetCurrentGrade(false);
		GalaxyRTPVPGradeConfig next = GalaxyRTPVPModel.Inst.GetCurrentNextGrade(false);

		mGrade.load(current.icon);
		mGradeName.setText(current.name);

		mGradeIntegral.setText(Lang.get("galaxyRTPVP_current_integral", GalaxyRTPVPModel.Inst.UserInfoData.MyIntegral.ToString()));

		// For example, a next threshold of 1500 and an integral of 1200 fill the bar to 1200/1500
		// and show 300 as the integral still needed. An integral equal to or above the threshold
		// takes the else branch.
		if (next.levelIntegral > GalaxyRTPVPModel.Inst.UserInfoData.MyIntegral)
		{
			int needIntegral = next.levelIntegral -GalaxyRTPVPModel.Inst.UserInfoData.MyIntegral;
			mGradeIntegralVal.SetMaxValue(next.levelIntegral);
			mGradeIntegralVal.SetValue(GalaxyRTPVPModel.Inst.UserInfoData.MyIntegral);

			mNextIntegral.setText(Lang.get("galaxyRTPVP_next_integral_grade", needIntegral.ToString()));
			mNextGradeName.setText(next.name);

			mMaxIntegral.gameObject.SetActive(false);
			mGradeIntegralVal.gameObject.SetActive(true);
			mNextIntegral.gameObject.SetActive(true);
		}
		else
		{
			// The bar and next-tier text are switched off here and switched back on above when a
			// higher tier becomes reachable again.
			mMaxIntegral.gameObject.SetActive(true);
			mGradeIntegralVal.gameObject.SetActive(false);
			mNextIntegral.gameObject.SetActive(false);
		}
	}
}
