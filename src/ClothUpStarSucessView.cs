/*
 * Shows the star-upgrade result. Awake finds every part and hides it. InitData loads the piece
 * icon and stage frame and rebuilds the rows from the model: a star row first, then one row for
 * each stat present both before and after that GameUtils.IsShowProp allows. HeroIconAnim and
 * PropertyAnim reveal the parts on timers, and the close button works only after the last step
 * sets mIsOver.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothUpStarSucessView : BaseViewWidgets
{
	private Transform mTrans;

	private GameObject mEvolutionOK;

	private GameObject mItemContent;

	private UISprite mItemStage;

	private FUITexture mItemIcon;

	private GameObject mPropInfo;

	private UIGrid mPropGrid;

	private FUIButton mBtn;

	private FUILabel mTips;

	private GameObject mPropItemTemp;

	private bool mIsOver = false;

	protected override void Awake()
	{
		base.Awake();
		mTrans = this.transform;
		string uI_AnimContent = "Content/";
		mEvolutionOK = Utils.FindObj<Transform>(mTrans, uI_AnimContent + "EvolutionOK").gameObject;
		mEvolutionOK.SetActive(false);
		mItemContent = Utils.FindObj<Transform>(mTrans, uI_AnimContent + "ItemContent").gameObject;
		mItemStage = Utils.FindObj<UISprite>(mItemContent.transform, "Stage");
		mItemIcon = Utils.FindObj<FUITexture>(mItemContent.transform, "Icon");
		mItemContent.SetActive(false);
		mPropInfo = Utils.FindObj<Transform>(mTrans, uI_AnimContent + "PropInfo").gameObject;
		mPropGrid = Utils.FindObj<UIGrid>(mPropInfo.transform, "Grid");
		mPropInfo.SetActive(false);
		mBtn = Utils.FindObj<FUIButton>(mTrans, uI_AnimContent + "Btn");
		mBtn.gameObject.SetActive(false);
		mTips = mTrans.Find("Content/tips").GetComponent<FUILabel>();
		mTips.gameObject.SetActive(false);
		mPropItemTemp = ViewInfo.TransfDic["propItem"].gameObject;
		mIsOver = false;
	}

	protected override void Start()
	{
		base.Start();
		mBtn.OnClickCallback = OnCloseClick;
		Audio.PlaySound("EffectUI/common_battle_victory", Def.AudioSoundType.UI.GetHashCode(), null);
	}

	protected override void OnShow()
	{
		base.OnShow();
	}

	public void InitData()
	{
		mItemIcon.load(ClothUpSucessModel.inst.StolePiece.StolePieceInfo.icon, null, true);
		// The stage comes from the piece's quality and picks the same "eqBack_" frame sprites as
		// the slots.
		int num = ClothModel.Inst.OnGetStage(ClothUpSucessModel.inst.StolePiece.quality);
		mItemStage.spriteName = "eqBack_" + num;
		Utils.clearChild(mPropGrid.transform);
		// The star row is created first so it is child 0 and sits at the top when the rows are
		// placed.
		ClothUpSucessPropItem widgets = GetWidgets<ClothUpSucessPropItem>(mPropItemTemp.transform, mPropGrid.transform);
		widgets.InitData("", 0, 0, true);
		widgets.gameObject.SetActive(false);
		Dictionary<string, double> currentProp = ClothUpSucessModel.inst.GetCurrentProp();
		Dictionary<string, double> nextProp = ClothUpSucessModel.inst.GetNextProp();
		foreach (KeyValuePair<string, double> item in nextProp)
		{
			if (currentProp.ContainsKey(item.Key) && GameUtils.IsShowProp(item.Key))
			{
				ClothUpSucessPropItem widgets2 = GetWidgets<ClothUpSucessPropItem>(mPropItemTemp.transform, mPropGrid.transform);
				// Stat values are cut to whole numbers by the cast, e.g. 12.7 shows as 12.
				widgets2.InitData(item.Key, (int)currentProp[item.Key], (int)nextProp[item.Key]);
				widgets2.gameObject.SetActive(false);
			}
		}
		mPropGrid.repositionNow = true;
		GuideDoSomething();
		HeroIconAnim();
	}

	private void OnCloseClick(GameObject go)
	{
		// Clicks before the animation finishes do nothing; after it, the model's callback runs
		// before the parent view closes.
		if (mIsOver)
		{
			ClothUpSucessModel.inst.CallBack();
			ParentView.Close();
		}
	}

	private void GuideDoSomething()
	{
	}

	private void OnDestroy()
	{
		base.OnDestroy();
		// Closing the panel shows the hero view's buttons again.
		BaseView.getView<HeroRoleView>().OnShowOrHideBtn(true);
	}

	private void HeroIconAnim()
	{
		// The banner shows at once, the item at 0.2 s and the rows start at 0.4 s.
		mEvolutionOK.SetActive(true);
		DelayRun(0.2f, delegate
		{
			mItemContent.SetActive(true);
		});
		DelayRun(0.4f, delegate
		{
			PropertyAnim();
		});
	}

	private void PropertyAnim()
	{
		mPropInfo.SetActive(true);
		int i = 0;
		int childCount = mPropGrid.transform.childCount;
		for (; i < childCount; i++)
		{
			// tf is declared inside the loop, so each delayed call shows its own row.
			Transform tf = mPropGrid.transform.GetChild(i);
			// Rows are placed 49 units apart and shown 0.3 s apart, e.g. three rows sit at y 0,
			// -49 and -98 and appear at 0, 0.3 and 0.6 s.
			tf.localPosition = new Vector3(0f, -49 * i);
			DelayRun(0.3f * i, delegate
			{
				tf.gameObject.SetActive(true);
			});
		}
		// With three rows the tips and button appear at 1.0 s, after the last row.
		DelayRun(0.5f * (childCount - 1), delegate
		{
			mTips.gameObject.SetActive(true);
			mTips.text = Lang.get("StoleUpStarTips");
			mBtn.gameObject.SetActive(true);
			mIsOver = true;
		});
	}
}
