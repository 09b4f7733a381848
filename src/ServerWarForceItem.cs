/*
 * Fills one row of the force ranking: a medal for small rank values, the rank text, a formatted
 * count, the force name and an icon chosen by force type.
 */
using UnityEngine;

/// <summary>
/// 服战战队排名
/// </summary>
public class ServerWarForceItem : BaseViewWidgets
{
	private UISprite mRank;
	private FUILabel mRankLab;
	private FUILabel mIntaLab;
	
	private FUILabel mNameLab;
	private FUITexture mIconTex;
	
	protected override void Awake ()
	{
		base.Awake ();
		Transform trans = mTransform;
		
		mRank = find<UISprite> (trans, "medal");
		mRankLab = find<FUILabel> (trans, "rank");
		
		mNameLab = find<FUILabel> (trans, "nameLab");
		mIntaLab = find<FUILabel> (trans, "intaLab");
		mIconTex = find<FUITexture> (trans, "iconTex");
	}
	private ServerWarRankData mData;
	public void UpdateView (ServerWarRankData data)
	{
		mData = data;
		// Any rank below 4 shows the medal, including 0 or negative values. GetStr returns bronze
		// for every value except 1 and 2.
		if (mData.rank < 4) {
			mRank.gameObject.SetActive (true);
			mRank.spriteName = GetStr (mData.rank);
		} else {
			mRank.gameObject.SetActive (false);
		}
		mRankLab.text = mData.rankStr;
		mIntaLab.text = Lang.get ("serverWar_tips_14", mData.count.ToString ());
		mNameLab.text = mData.forceName;
		// The icon path is built from the type, so type 2 loads "ServerWar/Icon/2".
		mIconTex.load ("ServerWar/Icon/" + mData.type);
	}
	
	private string GetStr (int rank)
	{
		if (rank == 1)
			return "medal_gold";
		else if (rank == 2) {
			return "medal_silver";
		} else {
			return "medal_bronze";
		}
	}
}
