/*
 * One milestone marker on a progress bar, shown as claimed, claimable or pending against
 * SnowmanModel.allCount. A click claims the reward when CanGet allows it, marks it claimed and
 * refreshes the parent views; otherwise the click opens the progress list on the root SnowmanView.
 */
using UnityEngine;

public class SmanPointItem : BaseViewWidgets 
{
	private UISprite mGetSpr;
	private UISprite mPointSpr;
	private FUILabel mProgress;
	GameObject mRedPoint;

	private SnowmanProData mData;
	protected override void Awake ()
	{
		base.Awake ();
		Transform root = transform;

		mPointSpr = transform.GetComponent<UISprite> ();
		mProgress = find<FUILabel> (root, "Label");
		mGetSpr = find<UISprite> (root, "get/Sprite");

		mRedPoint = root.Find ("red").gameObject;

		find<FUIButton> (root, "get").OnClickCallback = OnClickProgress;

	}

	public void UpdatePoint(SnowmanProData data)
	{
		mData = data;
		// The red dot is cleared first because only the claimable branch turns it back on, and a
		// marker may be updated many times.
		mRedPoint.SetActive (false);

		if (mData.isGet) {
			mPointSpr.spriteName = "point_green_3";
			mProgress.text = Lang.get ("guardAthena_have_complete");

			mGetSpr.spriteName = mData.baseConfig.icon;
			mGetSpr.width = 70;
			mGetSpr.height = 70;
		} else {
			mPointSpr.spriteName = "point_red_3";
			int allCount = SnowmanModel.inst.allCount;
			if (data.CanGet (allCount)) {
				mRedPoint.SetActive (true);

				mGetSpr.spriteName = "box_1";
				mGetSpr.width = 70;
				mGetSpr.height = 70;

			} else {
				// A pending icon takes its native size; the claimed and claimable sprites are
				// fixed at 70 by 70.
				mGetSpr.spriteName = mData.baseConfig.icon;
				mGetSpr.MakePixelPerfect ();
			}

			mProgress.text = Lang.get ("AdamWar_Tips_1", new string[]{ 
				allCount.ToString (), mData.baseConfig.max.ToString ()});
		}
	}



	void OnClickProgress(GameObject go)
	{
		// CanGet is checked again with the current total at click time instead of relying on the
		// state from the last UpdatePoint.
		if (mData.CanGet (SnowmanModel.inst.allCount)) {
			GameNetBase.getNet<SnowmanNet> ().GetAward (mData.sid, () => { 
				mData.isGet = true;
				SnowmanModel.inst.CheckProgressGet (mData.sid);
				GlobalEvent.dispatch (eEventName.SnowmanChildUpdateParent, mData.awards); 
				((SnowmanView)RootView).UpdatePointMessage ();
			}); 
		} else {
			((SnowmanView)RootView).OpenProgressWidget ();
		}
	}
}
