/*
 * Displays one cloth piece as an icon with a level label, a background sprite chosen by quality
 * stage, a single active star marker and a stage-plus marker, plus a red point and a level-up
 * effect. SetData resolves child references once through AwakeInit, stores the piece and display
 * options, then InitStolePieceItem fills every visual. After Start, the widget listens for
 * ClothViewPieceChange and re-runs SetData with its stored options when the changed piece has the
 * same id. StolePieceLvUpEffect loads the effect asset the first time, reuses it afterwards, and
 * hides it through a timed CloseLvUpEffect.
 */
using UnityEngine;
using System;

public class ClothPieceItemView : BaseViewWidgets{
	
	Vector3[] mOddPos = new Vector3[]{//奇数个的时候
		new Vector3(0, -48.1f),//0
		new Vector3(-24.6f, -41.9f),//1
		new Vector3(24.6f, -41.9f),//2
		new Vector3(-42f, -24f),//3
		new Vector3(42f, -24f),//4
	};
	Vector3[] mEvenPos = new Vector3[]{//偶数个的时候
		new Vector3(-11.9f, -48.1f),//0
		new Vector3(11.9f, -48.1f),//1
		new Vector3(-34.2f, -37.9f),//2
		new Vector3(34.2f, -37.9f),//3
	};

	/// <summary>
	/// Guards AwakeInit so child lookups run once; both SetData and InitStolePieceItem call it, so
	/// data can be set before Start has run.
	/// </summary>
	private bool mInit = false;

	private Transform mTrans;
	private FUITexture mIcon;
	private Transform mStarRoot;
	private Transform mStageRoot;
	private FUILabel mLv;
	private UISprite mStage; 
	private FUIButton mSelfBtn;
	private GameObject mRedPoint;
	/// <summary>
	/// Level passed to SetData; a negative value leaves the label empty, and OnPieceChange uses its
	/// sign to decide whether to show the piece's new currentLevel.
	/// </summary>
	private int mIsShowLv = -1;
	private bool mIsDrag = false;

	private Transform mEffectRoot;
	private GameObject mLvUpEffect;
	/// <summary>
	/// True while the effect asset is loading, so calls during the load return without starting a
	/// second load.
	/// </summary>
	private bool mLvUpLoading = false;
	private StolePiece mData;

	private void AwakeInit(){
		if (mInit)
			return;
		mInit = true;
		mTrans = transform;
		mIcon = mTrans.GetComponent<FUITexture>();
		mLv = transform.Find("lv").GetComponent<FUILabel>();
		mStarRoot = mTrans.Find("starsRoot");
		mStageRoot = mTrans.Find("StagePlus");
		mStage = mTrans.Find("Stage").GetComponent<UISprite>();
		mSelfBtn = mTrans.GetComponent<FUIButton>();
		mRedPoint = mTrans.Find("redPoint").gameObject;
		mEffectRoot = mTrans.Find("effect");
	}

	protected override void Start()
	{
		base.Start();
		AddEventListenerTarget(GlobalEvent.inst, eEventName.ClothViewPieceChange, OnPieceChange);
	}

	public void SetData(StolePiece data, string roleId, int Lv = -1, bool isdrag = false){
		AwakeInit();
		// The drag-forwarding component is added only once; a later call with false does not
		// remove it.
		if(isdrag && transform.GetComponent<UIDragScrollView>() == null)
			transform.gameObject.AddComponent<UIDragScrollView>();
		mIsShowLv = Lv;
		mIsDrag = isdrag;
		mData = data;
		InitStolePieceItem(data, roleId, Lv);
	}

	public void SetRedPointShow()
	{
		bool showFlag = false;
		if (mData != null)
		{
			showFlag = CheckPieceItemRedPoint(mData.stolePieceId);
		}
		mRedPoint.SetActive(showFlag);
	}

	/// <summary>
	/// The red point shows when either evolution or star-up is possible; evolution is checked first
	/// and short-circuits.
	/// </summary>
	private bool CheckPieceItemRedPoint(string pieceId)
	{
		bool showFlag = CheckTabEvolutionRedPoint(pieceId);
		if (showFlag == true)
			return true;
		showFlag = CheckTabUpStarRedPoint(pieceId);
		if (showFlag == true)
			return true;
		return false;
	}

	/// <summary>
	/// Looks the piece up again by id in the model's current stole data instead of using mData, and
	/// returns false when there is no stole data, it is not made up, or the id is not found.
	/// </summary>
	private bool CheckTabEvolutionRedPoint(string pieceId)
	{
		StolePiece stolePiece = null;
		StoleData stoleData = ClothModel.Inst.MStoleData();
		if (stoleData != null && stoleData.IsMakeUp)
		{
			stolePiece = stoleData.GetStolePiece(pieceId);
			if (stolePiece != null)
			{
				if (ClothModel.Inst.CheckCanEvolution(stolePiece) == true)
					return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same lookup as CheckTabEvolutionRedPoint, but asks the model whether the piece can gain a
	/// star.
	/// </summary>
	private bool CheckTabUpStarRedPoint(string pieceId)
	{
		StolePiece stolePiece = null;
		StoleData stoleData = ClothModel.Inst.MStoleData();
		if (stoleData != null && stoleData.IsMakeUp)
		{
			stolePiece = stoleData.GetStolePiece(pieceId);
			if (stolePiece != null)
			{
				if (ClothModel.Inst.CheckStolePieceIsCanUpStar(stolePiece) == true)
					return true;
			}
		}
		return false;
	}

	private void InitStolePieceItem(StolePiece data, string roleId, int showLv){
		if (data == null || data.StolePieceInfo == null)
		{
			Log.warning("圣衣部件不存在");
			return;
		}
		AwakeInit();

		mIcon.load(data.StolePieceInfo.icon);
		// A showLv of 0 still prints "Lv.0"; only negative values clear the label.
		if (showLv >= 0)
			mLv.text = "Lv." + showLv;
		else
			mLv.text = "";
		// The stage number is the suffix of the background sprite name and also picks the
		// stage-plus sprite in InitStolePieceStage.
		int stage = ClothModel.Inst.OnGetStage(data.quality);
		int stagePlus = ClothModel.Inst.GetStolePieceStagePlusByQuality(data.quality, true);
		mStage.spriteName = "eqBack_" + stage;
		InitStolePieceStar(mStarRoot, data.star);
		InitStolePieceStage(mStageRoot, stagePlus, stage);
	}

	/// <summary>
	/// Activates only the child at index star-1 and hides the rest, so star 3 shows child 2 alone;
	/// star 0 hides every child, and a star above the child count leaves the children unchanged.
	/// </summary>
	private void InitStolePieceStar(Transform trans, int star){
		if (trans == null)
			return;
		int count = trans.childCount;
		if (count < star)
			return;
		for (int i = 0; i < count; i++)
		{
			if(star - 1 == i)
				trans.GetChild(i).gameObject.SetActive(true);
			else
				trans.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows only the child at stagePlus-1 and sets the chosen sprite on all of its sub-sprites; a
	/// stage outside 2 to 6 leaves the name empty, and stagePlus 0 hides every child.
	/// </summary>
	private void InitStolePieceStage(Transform trans, int stagePlus, int stage){
		if (trans == null)
			return;
		string sprName = string.Empty;
		switch (stage)
		{
		case 2:
			sprName = "stage_green";
			break;
		case 3:
			sprName = "stage_blue";
			break;
		case 4:
			sprName = "stage_purple";
			break;
		case 5:
			sprName = "stage_orange";
			break;
		case 6:
			sprName = "stage_red";
			break;
		default: 
			break;
		}
		int count = trans.childCount;
		for (int i = 0; i < count; i++)
		{
			if(stagePlus - 1 == i)
			{
				Transform child = trans.GetChild(i);
				child.gameObject.SetActive(true);
				int count2 = child.childCount;
				for (int j = 0; j < count2; j++)
				{
					child.GetChild(j).GetComponent<UISprite>().spriteName = sprName;
				}
			}
			else
				trans.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Reacts only when the first argument is a StolePiece whose id matches the shown piece;
	/// SetData then replaces mData with the event's object.
	/// </summary>
	private void OnPieceChange(params object[] args){
		if (args == null || args.Length == 0)
			return;
		StolePiece data = args[0] as StolePiece;
		if (data == null || mData == null || data.stolePieceId != mData.stolePieceId)
			return;
		// When a level was being shown, the new level is read from the piece itself, so the label
		// follows level changes.
		if (mIsShowLv >= 0)
			SetData(data, ClothModel.Inst.mRoleID, data.currentLevel, mIsDrag);
		else
			SetData(data, ClothModel.Inst.mRoleID, mIsShowLv, mIsDrag);
	}

	/// <summary>
	/// Returns false when the id is not this item's piece; otherwise true, including while the
	/// effect is still loading.
	/// </summary>
	public bool StolePieceLvUpEffect(string id){
		if (!id.Equals(mData.stolePieceId))
			return false;
		// Seconds the effect stays visible before CloseLvUpEffect hides it.
		float time = 1f;
		if(mLvUpEffect == null){
			if(mLvUpLoading)
				return true;
			mLvUpLoading = true;
			AssetsCachePool.Load(gameObject, Paths.getUIEffect("LevelUp/LevelUp2"), delegate(CacheInfoData info, object[] args) {
				mLvUpLoading = false;
				if(info == null)
					return;
				// In debug builds the loaded asset is instantiated; otherwise the cached object
				// itself is reparented and used.
				GameObject res = info.assetsData.DebugObj as GameObject;
				if(FGame.isDebug)
					mLvUpEffect = GameObject.Instantiate(res);
				else
					mLvUpEffect = res;
				mLvUpEffect.transform.SetParent(mEffectRoot, false);
				SetTimeout.add(time, CloseLvUpEffect, true, true);
				// Attaches a ShaderQueue aimed at the icon with an offset of 1 and applies it at
				// once.
				var q = mLvUpEffect.AddComponent<ShaderQueue>();
				q.Target = mIcon;
				q.IsAll = true;
				q.Offset = 1;
				q.UpdateQueue();
			});


		}
		else{

			// Cancels a pending hide before scheduling a new one, so repeated level-ups extend the
			// visible time instead of hiding early.
			if(SetTimeout.contains(CloseLvUpEffect)){
				SetTimeout.remove(CloseLvUpEffect);
			}
			SetTimeout.add(time, CloseLvUpEffect, true, true);
			// Toggling the object off and on re-runs its enable behaviour so the effect plays
			// again.
			mLvUpEffect.SetActive(false);
			mLvUpEffect.SetActive(true);
		}

		return true;
	}

	private void CloseLvUpEffect(){
		mLvUpEffect.SetActive(false);
	}
}
