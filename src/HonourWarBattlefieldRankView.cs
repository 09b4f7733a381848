/*
 * Builds the previous issue's ranking as a vertical layout, creating one item for each entry of
 * LastIssueRankData in list order. Ranks 1 and 2 use the larger champion item with ribbon, medal
 * and rank name; later ranks use a compact item set in two columns. Before each player,
 * InitRankItem may insert a group header, and SetItemPos then places the player relative to it.
 * The two methods share mLastRank, mLastVec and mCurVec, so entries must come in ascending rank
 * order for the positions to work out.
 */
using UnityEngine;
using BattleSystem;


public class HonourWarBattlefieldRankView : BaseViewWidgets
{
	private Transform mContent;
	private FUILabel mTittle;
	private GameObject mItemRoot;
	private GameObject mChampionItem;
    private GameObject mOtherItem;
    private GameObject mRankItem;
	private FUIButton mCloseBtn;

	private HonourWarModel mModel;

	/// <summary>
	/// Y position of the rank-1 item; rank 2 also uses it when no rank 1 was placed before it.
	/// </summary>
	const float mOffsetY = 163f;
	const float mChampionH = 190f;
	const float mNormalH = 135f;
    const float mRankH = 30f;
    /// <summary>
    /// Horizontal offset of the left and right columns for ranks 3 and up; mNormalH is the vertical
    /// step between rows.
    /// </summary>
    const float mNormalW = 179.13f;

    /// <summary>
    /// mCurVec holds the last header's position, mLastVec the last placed player's position, and
    /// mLastRank the last champion rank or header rank.
    /// </summary>
    private Vector3 mCurVec;
    private Vector3 mLastVec;

    private int mLastRank;

	protected override void Awake()
	{
		base.Awake ();
		mContent = transform.Find ("Content");
		mTittle = mContent.Find ("tittleBg/tittle").GetComponent<FUILabel> ();
		mItemRoot = mContent.Find ("scroll").gameObject;
		mChampionItem = mContent.Find ("championItem").gameObject;
        mOtherItem = mContent.Find("otherItem").gameObject;
        mRankItem = mContent.Find ("rankItem").gameObject;
		mCloseBtn = mContent.Find ("closeBtn").GetComponent<FUIButton> ();
		mModel = HonourWarModel.inst;

	}

	protected override void Start()
	{
		base.Start ();
		mCloseBtn.OnClickCallback = OnCloseClick;
	}

	protected override void OnShow()
	{
		base.OnShow ();
		InitLabel ();
		InitData ();
	}

	void InitLabel()
	{
		mTittle.setText (Lang.get ("HonourWar_BattlefieldRankTittle"));
	}

	void InitData()
	{
		int mCount = mModel.LastIssueRankData.Count;

		for (int i = 0 ; i < mCount ; i++) {
			InitOneItem (mModel.LastIssueRankData [i]);
		}
	}

	private GameObject InitOneItem(HonourWarRankInfo data)
	{
        GameObject obj = null;
        // Ranks above 2 get the compact item and return early below, which skips the ribbon, medal
        // and rank label.
        if (data.rank > 2)
        {
            obj = NGUITools.AddChild(mItemRoot, mOtherItem);
        }
        else obj = NGUITools.AddChild(mItemRoot, mChampionItem);

		obj.SetActive (true);
		var mT = obj.transform;

		mT.Find ("iconBg/icon").GetComponent<FUITexture> ().load (data.icon);
		mT.Find ("lvBg/lv").GetComponent<FUILabel> ().setText ((data.lv).ToString ());
		mT.Find ("name").GetComponent<FUILabel> ().setText (data.userName);
		mT.Find ("server").GetComponent<FUILabel> ().setText (Lang.get ("HonourWar_serverName"));
		mT.Find ("server/name").GetComponent<FUILabel> ().setText (data.serverName);
        // The header must be placed before the player, because SetItemPos for ranks 3 and up
        // measures from the header's position and rank.
        InitRankItem(data.rank);
        SetItemPos(obj,data.rank);
        if (data.rank > 2)
            return obj;
		FUITexture ribbon = mT.Find ("ribbon").GetComponent<FUITexture> ();
		UISprite medal = mT.Find ("medal").GetComponent<UISprite> ();
		FUILabel rank = mT.Find ("rank").GetComponent<FUILabel> ();

		if (data.rank == 1)
			ribbon.load ("HonourWarView/ribbon_red");
		else if (data.rank == 2)
			ribbon.load ("HonourWarView/ribbon_blue");

		SetMedal (medal, data.rank);
		rank.setText (mModel.GetRankNameByRank (data.rank));
        return obj;
	}

	private void SetMedal(UISprite medal, int rank)
	{
		medal.gameObject.SetActive (true);
		if (rank == 1) {
			medal.spriteName = "medal_gold";
			SetMedalSprite (medal);
		} else if (rank == 2) {
			medal.spriteName = "medal_silver";
			SetMedalSprite (medal);
		} else if (rank == 3) {
			medal.spriteName = "medal_bronze";
			SetMedalSprite (medal);
		} else
			medal.gameObject.SetActive (false);
	}

	private void SetMedalSprite(UISprite medal)
	{
		medal.MakePixelPerfect ();

		const int height = 71;
		// Keeps the native aspect ratio at a height of 71, e.g. an 80×100 sprite gets width 56.8,
		// truncated to 56.
		float width = medal.width*1.0f/1.0f / (medal.height*1.0f) * height;
		medal.height = height;
		medal.width = (int)width;
	}

    /// <summary>
    /// 生成每个名次的item
    /// </summary>
    /// <param name="index"></param>
    void InitRankItem(int index)
    {
        // Only ranks 3, 5, 9, 17 and 33 start a group and get a header; each group is twice the
        // size of the one before.
        switch (index)
        {
            case 3:
                break;
            case 5:
                break;
            case 9:
                break;
            case 17:
                break;
            case 33:
                break;
            default:
                return;
        }
        GameObject obj = NGUITools.AddChild(mItemRoot, mRankItem);
        obj.SetActive(true);
        string name = mModel.GetRankNameByRank(index);

        obj.GetComponent<FUILabel>().setText(name);
        // The header sits 80.5 below the last player, or 95 below it after a champion item; e.g.
        // after rank 2 at y -27, the rank-3 header lands at -122.
        float offsetY = mLastVec.y - 67.5f - 13;
        if (mLastRank == 2 || mLastRank == 1)
            offsetY = mLastVec.y - 95;

        obj.transform.localPosition = new Vector3(0, offsetY, 0);
        // Storing the header's rank and position makes the players that follow count their column
        // and row from this header.
        mLastRank = index;
        mCurVec = obj.transform.localPosition;
    }

	private Vector3 SetItemPos(GameObject obj , int index)
	{
        Vector3 defaultPos = Vector3.zero;
        if (index == 1)
        {
            defaultPos = new Vector3(0, mOffsetY, 0);
            mLastRank = index;
        }
        else if (index == 2)
        {
            // Rank 2 sits below rank 1 at y -27 when rank 1 came first; otherwise it takes the top
            // spot.
            if (mLastRank == 1)
                defaultPos = new Vector3(0, -27, 0);
            else
                defaultPos = new Vector3(0, mOffsetY, 0);
            mLastRank = index;
        }
        else
        {
            // An even distance from the header rank goes to the left column and an odd distance to
            // the right; v is the row in the group. E.g. with header 5, rank 6 goes right with v 1
            // at y = header.y - 95.5, and rank 7 goes left with v 2, z = -52.5 + 270 = 217.5, one
            // 135 row lower.
            int w = (index - mLastRank) % 2 == 0 ? -1 : 1;
            float x = w * mNormalW;
            int v = (index - mLastRank) / 2+1;
            float z = v == 1 ? 82.5f : -52.5f + mNormalH * v;
            float y = mCurVec.y - z - 13;
            defaultPos = new Vector3(x, y, 0);
        }
        // With a null object only the position is computed and remembered in mLastVec.
        if (obj != null)
            obj.transform.localPosition = defaultPos;
        mLastVec = defaultPos;
        return defaultPos;
	}

	private void OnCloseClick(GameObject go)
	{
		Close ();
	}
}
