/*
 * Fills one equipment slot of the cloth panel for one piece id. UpdateDate stores the slot
 * transform, piece id and view before calling GetObj, because GetObj reads them to find the slot's
 * parts and to clone marker, red-dot and label templates from the view; those clones are kept for
 * later calls on the same instance and start hidden. UpdateDate then loads the icon, picks the
 * background sprite, grey state and markers from the model's stole data, and rebuilds the stage
 * marks. The click callback it returns opens the evolution, strength or activation view for this
 * piece.
 */
using UnityEngine;

public class ClothEquip
{
	private Transform mTrans;

	private UISprite mEquip;

	private FUITexture mIcon;

	private GameObject mLines;

	private FUIButton mBtn;

	private ClothModel mModel;

	private string mStolePieceId;

	private StolePiece mStolePiece;

	private StolePieceConfig mStolePieceConfig;

	private ClothView mClothView;

	private GameObject mRedPoint;

	private UISprite mMakeYOrN;

	private FUILabel mStoleHasMake;

	private FUILabel mPieceLv;

	private Transform mStageTran;

	/// <summary>
	/// Both the sprite and the button come from the same "Equip" child, so one object draws the
	/// background and takes the clicks.
	/// </summary>
	private void GetObj()
	{
		mEquip = Utils.FindObj<UISprite>(mTrans, "Equip");
		mIcon = Utils.FindObj<FUITexture>(mEquip.transform, "Icon");
		mBtn = Utils.FindObj<FUIButton>(mTrans, "Equip");
		mLines = mTrans.Find("Lines").gameObject;
		if (null == mMakeYOrN)
		{
			mMakeYOrN = NGUITools.AddChild(mTrans.gameObject, mClothView.mMakeYOrN.gameObject).GetComponent<UISprite>();
			mMakeYOrN.transform.localPosition = new Vector3(-4f, 5f, 0f);
		}
		if (null == mRedPoint)
		{
			mRedPoint = NGUITools.AddChild(mTrans.gameObject, mClothView.mRedPoint.gameObject);
			mRedPoint.transform.localPosition = new Vector3(46f, 46f, 0f);
		}
		if (null == mStoleHasMake)
		{
			mStoleHasMake = NGUITools.AddChild(mTrans.gameObject, mClothView.mStoleHasMake.gameObject).GetComponent<FUILabel>();
			mStoleHasMake.transform.localPosition = new Vector3(0f, -79f, 0f);
		}
		if (null == mPieceLv)
		{
			mPieceLv = NGUITools.AddChild(mTrans.gameObject, mClothView.mPieceLv.gameObject).GetComponent<FUILabel>();
			mPieceLv.transform.localPosition = new Vector3(0f, -40f, 0f);
		}
		if (null == mStageTran)
		{
			mStageTran = NGUITools.AddChild(mTrans.gameObject).transform;
		}
		// The stage container is emptied on every refresh so that SetPieceStageShow's fresh clone
		// is the only one under it.
		Utils.clearChild(mStageTran);
		mStageTran.name = "stageContent";
		mMakeYOrN.gameObject.SetActive(false);
		mRedPoint.gameObject.SetActive(false);
		mStoleHasMake.gameObject.SetActive(false);
		mPieceLv.gameObject.SetActive(false);
		mModel = ClothModel.Inst;
		mBtn.OnClickCallback = OnBtnClick;
	}

	public CallBack<GameObject> UpdateDate(Transform trans, string stolePieceId, ClothView clothView, AsyncCombiner.AsyncHandle handle)
	{
		mTrans = trans;
		mStolePieceId = stolePieceId;
		mClothView = clothView;
		GetObj();
		mStolePieceConfig = GameConfig.get<StolePieceConfig>(mStolePieceId);
		// The caller's async handle finishes when the icon load completes, which lets the caller's
		// combiner wait for every slot.
		mIcon.load(mStolePieceConfig.icon, handle.Finish, true);
		mLines.gameObject.SetActive(false);
		ClothPieceMakeType clothPieceMakeType = ClothModel.Inst.CheckStolePiecesIsCanMakeUp(ClothModel.Inst.mRoleID, mStolePieceConfig.stolePieceId);
		mStolePiece = null;
		if (mModel.MStoleData() != null)
		{
			mStolePiece = mModel.MStoleData().GetStolePiece(mStolePieceId);
			// Once the cloth is made up, the background and level label change only when all parts
			// are active; the red dot is then driven by CheckRed instead of by the make state.
			if (mModel.MStoleData().IsMakeUp)
			{
				if (mModel.MStoleData().IsActiveAllPart())
				{
					if (mStolePiece != null)
					{
						// The background is "eqBack_" plus the piece's stage, e.g. stage 3 gives
						// "eqBack_3"; the button's normal sprite is set to the same name so that
						// the button shows this background.
						mEquip.spriteName = "eqBack_" + mModel.GetStolePieceStageByPieceID(mModel.mRoleID, mStolePieceId, false);
						mBtn.normalSprite = mEquip.spriteName;
						if (mIcon.GetGray())
						{
							mIcon.SetGray(false);
						}
						mLines.gameObject.SetActive(true);
						mPieceLv.gameObject.SetActive(true);
						mPieceLv.text = "Lv." + mStolePiece.currentLevel;
					}
					else
					{
						mEquip.spriteName = "eqBack_0";
						mBtn.normalSprite = mEquip.spriteName;
					}
				}
				CheckRed();
			}
			else
			{
				// Before make-up, CanMake shows the yes marker and the red dot, either shortage
				// shows the no marker, and HasMake shows the made label.
				switch (clothPieceMakeType)
				{
				case ClothPieceMakeType.CanMake:
					mMakeYOrN.gameObject.SetActive(true);
					mMakeYOrN.spriteName = "cloth_makeY";
					mRedPoint.SetActive(true);
					break;
				case ClothPieceMakeType.NoMake_NotItems:
				case ClothPieceMakeType.NoMake_NotGold:
					mMakeYOrN.gameObject.SetActive(true);
					mMakeYOrN.spriteName = "cloth_makeN";
					break;
				case ClothPieceMakeType.HasMake:
					mStoleHasMake.gameObject.SetActive(true);
					break;
				}
				if (mStolePiece != null)
				{
					mEquip.spriteName = "eqBack_" + mModel.GetStolePieceStageByPieceID(mModel.mRoleID, mStolePieceId, false);
					mBtn.normalSprite = mEquip.spriteName;
					if (mIcon.GetGray())
					{
						mIcon.SetGray(false);
					}
				}
				else
				{
					mEquip.spriteName = "eqBack_0";
					mBtn.normalSprite = mEquip.spriteName;
					// A slot whose piece is not owned gets the base background and a grey icon.
					if (!mIcon.GetGray())
					{
						mIcon.SetGray(true);
					}
				}
			}
		}
		else
		{
			mEquip.spriteName = "eqBack_0";
			mBtn.normalSprite = mEquip.spriteName;
			if (!mIcon.GetGray())
			{
				mIcon.SetGray(true);
			}
		}
		SetPieceStageShow();
		return mBtn.OnClickCallback;
	}

	private void SetPieceStageShow()
	{
		// The template holds groups named "1" to "5"; all are hidden, then only the group named
		// after the mark count is shown.
		Transform stagePlus = NGUITools.AddChild(mStageTran.gameObject, mClothView.mStagePlusTemp.gameObject).transform;
		int stage = mModel.GetStolePieceStageByPieceID(mModel.mRoleID, mStolePieceId, false);
		int markCount = mModel.GetStolePieceStageByPieceID(mModel.mRoleID, mStolePieceId, true);
		for (int i = 1; i <= 5; i++)
		{
			stagePlus.Find(i + "").gameObject.SetActive(false);
		}
		Transform markGroup = stagePlus.Find(markCount + "");
		if (null != markGroup)
		{
			// Each of the first markCount marks is coloured by stage, e.g. stage 4 with 2 marks
			// turns marks "1" and "2" purple; stages outside 2 to 6 keep the template sprite.
			for (int j = 1; j <= markCount; j++)
			{
				UISprite markSprite = markGroup.Find(j + "").GetComponent<UISprite>();
				switch (stage)
				{
				case 2:
					markSprite.spriteName = "stage_green";
					break;
				case 3:
					markSprite.spriteName = "stage_blue";
					break;
				case 4:
					markSprite.spriteName = "stage_purple";
					break;
				case 5:
					markSprite.spriteName = "stage_orange";
					break;
				case 6:
					markSprite.spriteName = "stage_red";
					break;
				}
			}
			markGroup.gameObject.SetActive(true);
		}
	}

	private void OnBtnClick(GameObject obj)
	{
		// The model records which piece was clicked before a view opens.
		mModel.m_curStolePieceId = mStolePieceId;
		if (mStolePiece != null)
		{
			if (ClothModel.Inst.CheckStolePieceIsShowEvlotion(mStolePiece))
			{
				mClothView.ShowClothEvolutionView(mStolePiece, false, false);
			}
			else
			{
				mClothView.ShowClothStrengthView(mStolePiece, false, true);
			}
		}
		else
		{
			mClothView.ShowClothActiveView(mStolePieceConfig);
		}
		// Slot objects are named "1" to "6", so the index is zero-based, e.g. slot "3" gives 2,
		// matching the order of the callback list.
		ClothModel.Inst.CurrentCallBackIndex = Utils.StrToInt(mTrans.gameObject.name) - 1;
	}

	private void CheckRed()
	{
		bool canUpgrade = false;
		if (mStolePiece != null)
		{
			// The red dot shows when the piece can gain a star, or failing that when it can
			// evolve.
			canUpgrade = ClothModel.Inst.CheckStolePieceIsCanUpStar(mStolePiece);
			if (!canUpgrade)
			{
				canUpgrade = ClothModel.Inst.CheckCanEvolution(mStolePiece);
			}
		}
		mRedPoint.SetActive(canUpgrade);
	}
}
