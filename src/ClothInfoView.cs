/*
 * Drives the cloth info panel. UpdateData enables or greys the main cloth texture from the stole
 * data and the role's level, then starts the texture load and the six slot refreshes under a new
 * AsyncCombiner whose completion finishes the caller's handle. SetPiecesShow chooses each slot's
 * piece id from the config, keeps one ClothEquip per id, stores each slot's click callback in the
 * model and redraws the star badge. ShowTX plays the upgrade effect on the texture's TX child.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClothInfoView
{
	private Transform mTrans;

	private FUITexture mClothTexture;

	private FUIButton mBtn;

	private GameObject mTx;

	private GameObject mTxEffect;

	private ClothModel mModel;

	private ClothView mClothView;

	private Dictionary<string, ClothEquip> mClothEquipDic;

	private void GetObj()
	{
		string emptyMsg = "Content/";
		mClothTexture = Utils.FindObj<FUITexture>(mTrans, emptyMsg + "ClothTexture");
		mTx = mTrans.Find(emptyMsg + "ClothTexture/TX").gameObject;
		mBtn = Utils.FindObj<FUIButton>(mTrans, emptyMsg + "ClothTexture");
		mModel = ClothModel.Inst;
		// The dictionary is created once and kept across refreshes, so ClothEquip instances and
		// their cloned children are reused.
		if (mClothEquipDic == null)
		{
			mClothEquipDic = new Dictionary<string, ClothEquip>();
		}
		mBtn.OnClickCallback = OnBtnClick;
	}

	public void UpdateData(Transform trans, ClothView clothView, AsyncCombiner.AsyncHandle handle)
	{
		AsyncCombiner asyncCombiner = new AsyncCombiner();
		asyncCombiner.AddCompletionCall(handle.Finish);
		mTrans = trans;
		mClothView = clothView;
		GetObj();
		// The texture is disabled and grey when there is no stole data or the role's level is
		// below the config's needed level.
		if (mModel.MStoleData() == null || mModel.MRoleData().Lv < mModel.MStoleConfig().needLevel)
		{
			mBtn.enabled = false;
			mBtn.OnClickCallback = null;
			if (!mClothTexture.GetGray())
			{
				mClothTexture.SetGray(true);
			}
		}
		else
		{
			mBtn.enabled = true;
			mBtn.OnClickCallback = OnBtnClick;
			// With data but no make-up, clicks stay off and the texture is tinted black as well as
			// greyed.
			if (!mModel.MStoleData().IsMakeUp)
			{
				mBtn.GetComponent<FUIButton>().enabled = false;
				mBtn.GetComponent<FUITexture>().color = new Color(0f, 0f, 0f);
				if (!mClothTexture.GetGray())
				{
					mClothTexture.SetGray(true);
				}
			}
			else
			{
				mBtn.GetComponent<FUIButton>().enabled = true;
				mBtn.GetComponent<FUITexture>().color = Color.white;
				if (mClothTexture.GetGray())
				{
					mClothTexture.SetGray(false);
				}
			}
		}
		// Both handles are created before RefreshAsyncHandles is called, so the caller's handle is
		// tied to the texture load and to all the slots.
		updateTex(asyncCombiner.CreateAsyncHandle());
		SetPiecesShow(asyncCombiner.CreateAsyncHandle());
		asyncCombiner.RefreshAsyncHandles();
	}

	private void updateTex(AsyncCombiner.AsyncHandle handle)
	{
		mClothTexture.load(mModel.MStoleConfig().icon, handle.Finish);
	}

	private void SetPiecesShow(AsyncCombiner.AsyncHandle handle)
	{
		AsyncCombiner asyncCombiner = new AsyncCombiner();
		asyncCombiner.AddCompletionCall(handle.Finish);
		// The callback list is cleared and refilled in slot order so that CurrentCallBackIndex
		// lines up with it.
		mModel.m_EquipCallBackList.Clear();
		for (int i = 1; i <= 6; i++)
		{
			GameObject gameObject = mTrans.Find("Content/" + i).gameObject;
			// Below the needed level every slot is hidden and no callback is added, which leaves
			// the list empty.
			if (mModel.MRoleData().Lv < mModel.MStoleConfig().needLevel)
			{
				gameObject.gameObject.SetActive(false);
				continue;
			}
			gameObject.SetActive(true);
			RoleData roleData = mModel.MRoleData();
			// The row of partIds is chosen by the role's AddQualifications and the column by the
			// slot, e.g. slot 1 with AddQualifications 0 reads partIds[0][0].
			string text = mModel.MStoleConfig().partIds[roleData.AddQualifications][i - 1];
			ClothEquip clothEquip;
			if (mClothEquipDic.ContainsKey(text))
			{
				clothEquip = mClothEquipDic[text];
			}
			else
			{
				clothEquip = new ClothEquip();
				mClothEquipDic[text] = clothEquip;
			}
			CallBack<GameObject> item = clothEquip.UpdateDate(gameObject.transform, text, mClothView, asyncCombiner.CreateAsyncHandle());
			mModel.m_EquipCallBackList.Add(item);
			StolePiece stolePiece = (mModel.MStoleData() != null) ? mModel.MStoleData().GetStolePiece(text) : null;
			if (stolePiece != null && stolePiece.star > 0)
			{
				// The old badge is destroyed at once so that it is gone before the new clone is
				// named "Star"; Unity's deferred Destroy would leave it in place until the end of
				// the frame.
				if ((bool)gameObject.transform.Find("Star"))
				{
					UnityEngine.Object.DestroyImmediate(gameObject.transform.Find("Star").gameObject);
				}
				GameObject gameObject2 = NGUITools.AddChild(gameObject, mClothView.ViewInfo.TransfDic["PriceStar"].gameObject);
				gameObject2.name = "Star";
				if ((bool)gameObject2)
				{
					// The badge child named after the star count is shown, e.g. 3 stars shows
					// child "3".
					gameObject2.transform.Find(stolePiece.star.ToString()).gameObject.SetActive(true);
				}
			}
			else if ((bool)gameObject.transform.Find("Star"))
			{
				UnityEngine.Object.DestroyImmediate(gameObject.transform.Find("Star").gameObject);
			}
		}
		mModel.CurrentCallBackIndex = 0;
		asyncCombiner.RefreshAsyncHandles();
	}

	private void OnBtnClick(GameObject obj)
	{
		if (mModel.MStoleData() != null && mModel.MStoleData().IsMakeUp)
		{
			mClothView.ShowClothShuXingView();
		}
	}

	public void ShowTX(CallBack callBack)
	{
		SetUpStarTxEnable(true);
		// The upgrade effect plays for 3 seconds, then the callback runs and the effect container
		// is hidden. The effect clone added to it is removed when it is hidden.
		SetTimeout.add(3f, delegate
		{
			if (callBack != null)
			{
				callBack();
			}
			SetUpStarTxEnable(false);
		}, true, true);
	}

	private void SetUpStarTxEnable(bool flag)
	{
		if (flag)
		{
			// Any earlier effect clone is destroyed first so that a repeated call leaves only one.
			if (null != mTx)
			{
				mTx.SetActive(true);
				if (null != mTxEffect)
				{
					UnityEngine.Object.Destroy(mTxEffect);
				}
				GameObject gameObject = NGUITools.AddChild(mTx, mClothView.mShengji);
				gameObject.SetActive(true);
				mTxEffect = gameObject;
			}
		}
		else if ((bool)mTx)
		{
			mTx.SetActive(false);
			if (null != mTxEffect)
			{
				UnityEngine.Object.Destroy(mTxEffect);
				mTxEffect = null;
			}
		}
	}
}
