/*
 * Shows a drawn hero in two steps. SetReward activates HeroAnimation and, on a zero-delay
 * DelayRun, reveals the continue label and fires openMaskEnableCall. ShowHeroInfo then swaps to
 * the info panel filled from the stored reward, so SetReward must come first.
 */
using UnityEngine;

public class LotteryRewardHeroView : BaseViewWidgets
{
	LotteryRewardData mLotteryData;
	public CallBack openMaskEnableCall;

	Transform mTransform;
	GameObject mHeroPreGo;
	GameObject mHeroInfoGo;
    GameObject mHeroItemLabelGo;
	FUILabel 	mContinueLabel;   
	FUIButton mOkButton;

	protected override void Awake()
	{
		base.Awake();
		mTransform = transform;

		mHeroPreGo = mTransform.Find("HeroAnimation").gameObject;
		mHeroInfoGo = mTransform.Find("HeroInfoContent").gameObject;
		mContinueLabel = mTransform.Find("HeroAnimation/ContinueLabel").GetComponent<FUILabel>();
		mOkButton = mTransform.Find("HeroInfoContent/OkBtn").GetComponent<FUIButton>();
        mHeroItemLabelGo = mTransform.Find("HeroInfoContent/HeroItemLabel").gameObject;
	}

	public void SetReward(LotteryRewardData data)
	{
		mLotteryData = data;
		mHeroPreGo.SetActive(true);
		DelayRun(0f, ShowContinueLabel);
	}
	void ShowContinueLabel()
    {
		mContinueLabel.gameObject.SetActive(true);
        if (openMaskEnableCall != null) openMaskEnableCall();
		
	}
	public void ShowHeroInfo()
    {
		mHeroPreGo.SetActive(false);
		mHeroInfoGo.SetActive(true);
        // The item label appears only when the reward is a converted hero.
        mHeroItemLabelGo.SetActive(mLotteryData.IsHeroChange);

		mHeroInfoGo.transform.Find("HeroNameLabel").GetComponent<FUILabel>().text = mLotteryData.HeroName;
		mHeroInfoGo.transform.Find("HeroIcon").GetComponent<FUITexture>().load(mLotteryData.HeroIcon);
	}
	protected override void Start()
	{
		base.Start();
		mOkButton.OnClickCallback = OnClickOKButton;
	}
	void OnClickOKButton(GameObject go)
	{
		// Dispatches the close event, then hides all three parts, so the view stays blank until
		// the next SetReward.
		GlobalEvent.dispatch(eEventName.LotteryHeroRewardClose);
		mHeroPreGo.SetActive(false);
		mHeroInfoGo.SetActive(false);
		mContinueLabel.gameObject.SetActive(false);
	}
	public override void Dispose()
	{
		// Clears the callback so the disposed view no longer calls it.
		openMaskEnableCall = null;
		base.Dispose();
	}
}
