/*
 * Shows an upgrade result. On each show it empties the animation container, then by the model's
 * Type builds the star panel for 0 or the stage panel for 1 and 2, creating each panel only while
 * its field is null, and fills it. Type 2 uses SetAutoData instead of InitData. Any other Type
 * shows nothing.
 */
using UnityEngine;

public class ClothUpSucessView : BaseView
{
	private ClothUpStarSucessView mClothUpStarSucessView;

	private ClothUpStageSucessView mClothUpStageSucessView;

	private Transform mUpStarTemp;

	private Transform mUpStageTemp;

	protected override void Awake()
	{
		base.Awake();
		// The panel templates are looked up once, by name, from the view's transform table.
		mUpStarTemp = ViewInfo.TransfDic["upstar"];
		mUpStageTemp = ViewInfo.TransfDic["upstage"];
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnShow()
	{
		base.OnShow();
		InitData();
	}

	public void InitData()
	{
		Utils.clearChild(ViewInfo.UI_AnimContent.transform);
		if (ClothUpSucessModel.inst.Type == 0)
		{
			if (null == mClothUpStarSucessView)
			{
				mClothUpStarSucessView = GetWidgets<ClothUpStarSucessView>(mUpStarTemp, ViewInfo.UI_AnimContent.transform);
			}
			mClothUpStarSucessView.InitData();
		}
		else if (ClothUpSucessModel.inst.Type == 1)
		{
			if (null == mClothUpStageSucessView)
			{
				// The stage panel is built only when the stage panel field is null.
				mClothUpStageSucessView = GetWidgets<ClothUpStageSucessView>(mUpStageTemp, ViewInfo.UI_AnimContent.transform);
			}
			mClothUpStageSucessView.InitData();
		}
		else if (ClothUpSucessModel.inst.Type == 2)
		{
			if (null == mClothUpStageSucessView)
			{
				mClothUpStageSucessView = GetWidgets<ClothUpStageSucessView>(mUpStageTemp, ViewInfo.UI_AnimContent.transform);
			}
			mClothUpStageSucessView.SetAutoData();
		}
	}
}
