/*
 * A progress marker on the shared donation total. UpdatePoint draws one of three states from an
 * AnniversarySnowmanProData record and the model's allCount. A click either claims the stage or
 * opens the progress list.
 */
using UnityEngine;

public class AnniversarySmanPointItem : BaseViewWidgets
{
	private UISprite mGetSpr;
	private UISprite mPointSpr;
	private FUILabel mProgress;

	private GameObject mRedPoint;

	private AnniversarySnowmanProData mData;

	protected override void Awake()
	{
		base.Awake();
		Transform trans_0 = base.transform;
		this.mPointSpr = base.transform.GetComponent<UISprite>();
		this.mProgress = this.find<FUILabel>(trans_0, "Label");
		this.mGetSpr = this.find<UISprite>(trans_0, "get/Sprite");
		this.mRedPoint = trans_0.Find("red").gameObject;
		this.find<FUIButton>(trans_0, "get").OnClickCallback = this.OnClickProgress;
	}

	/// <summary>
	/// Claimed shows the green point, the completed text and the reward icon at 70 by 70. Claimable
	/// shows the red dot and a box sprite. Otherwise the reward icon keeps its native size. Both
	/// unclaimed states show allCount against the stage max.
	/// </summary>
	public void UpdatePoint(AnniversarySnowmanProData data)
	{
		this.mData = data;
		this.mRedPoint.SetActive(false);
		if (this.mData.isGet)
		{
			this.mPointSpr.spriteName = "point_green_3";
			this.mProgress.text = Lang.get("guardAthena_have_complete");
			this.mGetSpr.spriteName = this.mData.baseConfig.icon;
			this.mGetSpr.width = 70;
			this.mGetSpr.height = 70;
		}
		else
		{
			this.mPointSpr.spriteName = "point_red_3";

			int curPro = AnniversarySnowmanModel.inst.allCount;
			if (data.CanGet(curPro))
			{
				this.mRedPoint.SetActive(true);
				this.mGetSpr.spriteName = "box_1";
				this.mGetSpr.width = 70;
				this.mGetSpr.height = 70;
			}
			else
			{
				this.mGetSpr.spriteName = this.mData.baseConfig.icon;
				this.mGetSpr.MakePixelPerfect();
			}
			this.mProgress.text = Lang.get("AdamWar_Tips_1", curPro.ToString(), this.mData.baseConfig.max.ToString());
		}
	}

	/// <summary>
	/// Re-checks against allCount at click time. The reply marks the record claimed, informs the
	/// model, raises the parent update event and asks the root view to redraw its markers.
	/// </summary>
	private void OnClickProgress(GameObject go)
	{
		if (this.mData.CanGet(AnniversarySnowmanModel.inst.allCount))
		{
			GameNetBase.getNet<AnniversarySnowmanNet>().GetAward(this.mData.sid, () =>
			{
				this.mData.isGet = true;
				AnniversarySnowmanModel.inst.CheckProgressGet(this.mData.sid);
				GlobalEvent.dispatch(eEventName.AnniversarySnowmanChildUpdateParent, this.mData.awards);
				(this.RootView as AnniversarySnowmanView).UpdatePointMessage();
			});
		}
		else
		{
			(this.RootView as AnniversarySnowmanView).OpenProgressWidget();
		}
	}
}
