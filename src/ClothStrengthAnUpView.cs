/*
 * Drives a cloth-piece upgrade panel made of a list of the current role's stole pieces and two
 * tabs: one tab is shared by the strength and evolution sub-views, the other opens the star-up
 * sub-view. Each sub-view is built on first use through GetWidgets and later only re-activated,
 * and HideViewExceptType keeps just one of them visible. Tab and list clicks do not swap sub-views
 * themselves; they pass the piece, looked up in mStolePieceDic by the model's current piece id,
 * back to the owning ClothView. So a Set...Show call must come first, because it stores mClothView
 * and fills the list and mStolePieceDic. Red points are recomputed from ClothModel on each show
 * call and on global events.
 */
using UnityEngine;
using System.Collections.Generic;
using Lorbebex;
using System.Linq;

public class ClothStrengthAnUpView : BaseViewWidgets
{
    #region control var
    /// <summary>
    /// Cached references found by path in Awake; any missing path makes Awake throw, so the prefab
    /// layout must match these paths.
    /// </summary>
    Transform mTrans;
    Transform mPieceItem;
    UIScrollView mScroll;
    UIGrid mGrid;

    Transform mStrengthRoot;
    Transform mStarUpRoot;

    FUIButton mCloseBtn;

    FUIButton mTabStrengthBtn;
    FUIButton mTabUpstarBtn;

    GameObject mTabEvolutionRedPoint;
    GameObject mTabUpstarRedPoint;
    #endregion
    #region cache var
    /// <summary>
    /// Tab button currently drawn as selected; SetTabBtnState reverts it to the unselected look
    /// when another tab is selected.
    /// </summary>
    GameObject mLastSelectObj;

    public ClothStrengthView mStrengthView;
    public ClothEvolutionView mEvolutionView;
    public ClothPieceUpStarView mUpStarView;

    /// <summary>
    /// One list item view per piece id, kept so OnPieceChange can refresh every item's red point
    /// without walking the grid.
    /// </summary>
    Dictionary<string, ClothPieceItemView> mStolePieceViewDic = new Dictionary<string, ClothPieceItemView>();
    /// <summary>
    /// Pieces sorted by numeric id, filled by InitPieceItem; every click handler resolves piece ids
    /// through this map, so it stays empty until the list is built.
    /// </summary>
    Dictionary<string, StolePiece> mStolePieceDic = new Dictionary<string, StolePiece>();

    /// <summary>
    /// Owner view, stored on every Set...Show call and used to switch sub-views.
    /// </summary>
    ClothView mClothView;
    private enum ClothViewType
    {
        strength,
        starUp,
        evolution,
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();

        // The strength and evolution sub-views are both parented under clothEvolutionRoot, so they
        // share one area and one tab button.
        mTrans = transform;
        mPieceItem = mTrans.Find("Content/piecesList/pieceItem");
        mScroll = mTrans.Find("Content/piecesList/scroll").GetComponent<UIScrollView>();
        mGrid = mTrans.Find("Content/piecesList/scroll/grid").GetComponent<UIGrid>();

        mCloseBtn = mTrans.Find("Content/closeBtn").GetComponent<FUIButton>();

        mStrengthRoot = mTrans.Find("Content/clothEvolutionRoot");
        mStarUpRoot = mTrans.Find("Content/starUpRoot");

        mTabStrengthBtn = mTrans.Find("Content/tabRoot/stageBtn").GetComponent<FUIButton>();
        mTabUpstarBtn = mTrans.Find("Content/tabRoot/starBtn").GetComponent<FUIButton>();
        mTabEvolutionRedPoint = mTrans.Find("Content/tabRoot/stageBtn/redPoint").gameObject;
        mTabUpstarRedPoint =  mTrans.Find("Content/tabRoot/starBtn/redPoint").gameObject;

        // The star-up tab keeps a fixed caption on both its normal and chosen labels, set here
        // once.
        FUILabel temp = mTabUpstarBtn.transform.Find("normal").GetComponent<FUILabel>();
        FUILabel temp1 = mTabUpstarBtn.transform.Find("choose").GetComponent<FUILabel>();
        temp.text = Lang.get("StoleUpStar");
        temp1.text = Lang.get("StoleUpStar");

        // Both handlers only refresh red points; these two listeners are removed again in
        // OnDestroy.
        GlobalEvent.add(eEventName.ClothViewDownStar, RefreshPoint, false);
        GlobalEvent.add(eEventName.ClothUpSucessViewShow, OnUpStar, false);
    }

    void OnUpStar(object[] args)
    {
        // The event for this handler carries the StolePiece as its second argument, unlike
        // RefreshPoint, which reads the first.
        string id = ((StolePiece)args[1]).stolePieceId;
        // Passing starUp makes SetTabRedPoint recompute both the star-up and the evolution red
        // points.
        SetTabRedPoint(ClothStrengthAnUpView.ClothViewType.starUp, id);
    }

    void RefreshPoint(object[] args)
    {
        string id = ((StolePiece)args[0]).stolePieceId;
        SetTabRedPoint(ClothStrengthAnUpView.ClothViewType.starUp, id);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GlobalEvent.remove(eEventName.ClothViewDownStar, RefreshPoint);
        GlobalEvent.remove(eEventName.ClothUpSucessViewShow, OnUpStar);
    }

    protected override void Start()
    {
        base.Start();

        mCloseBtn.OnClickCallback = (go) =>
        {
            this.Close();
        };

        mTabStrengthBtn.OnClickCallback = OnTabStrengthClick;
        mTabUpstarBtn.OnClickCallback = OnTabUpstarClick;

        // Registered through the base class with AddEventListenerTarget, so OnDestroy does not
        // remove it together with the two GlobalEvent listeners.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ClothViewPieceChange, OnPieceChange, false, false);

        // Until the stole is made up, star-up is greyed out with a black disabled colour;
        // SetTabUpStarState later sets the same state on each strength or evolution show.
        if (!ClothModel.Inst.MStoleData().IsMakeUp)
        {
            mTabUpstarBtn.disabledColor = Color.black;
            mTabUpstarBtn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
        }
    }
    //初始化
    public void SetStrengthShow(StolePiece pieceInfo,ClothView clothview,bool isShowUpStarEffect,bool isShowHintEffect)
    {
        mClothView = clothview;

        // Builds the piece list only the first time; later calls return at once because the grid
        // already has children.
        InitPieceItem(pieceInfo.stolePieceId);
        if(mStrengthView == null)
        {
            // First show creates the sub-view from the prefab registered under this name.
            ClothStrengthView view = GetWidgets<ClothStrengthView>(ViewInfo.TransfDic["ClothStrengthView"], mStrengthRoot, null);
            HideViewExceptType(ClothStrengthAnUpView.ClothViewType.strength);
            mStrengthView = view;
            mStrengthView.InitStoleStrengthView(pieceInfo,clothview, isShowUpStarEffect, isShowHintEffect);
            // If the strength tab is already the selected tab, forgetting it stops SetTabBtnState
            // from turning that same button back to blue right after highlighting it.
            if (mLastSelectObj != null)
            {
                if (mTabStrengthBtn.gameObject == mLastSelectObj)
                    mLastSelectObj = null;
            }
            
            mCurPanel = ClothViewType.strength;
            SetTabBtnState(mTabStrengthBtn.gameObject, mCurPanel);
        }
        else
        {
            HideViewExceptType(ClothStrengthAnUpView.ClothViewType.strength);
            mStrengthView.gameObject.SetActive(true);
            mStrengthView.InitStoleStrengthView(pieceInfo, clothview, isShowUpStarEffect, isShowHintEffect);
            if (mLastSelectObj != null)
            {
                if (mTabStrengthBtn.gameObject == mLastSelectObj)
                    mLastSelectObj = null;
            }
            mCurPanel = ClothViewType.strength;
            SetTabBtnState(mTabStrengthBtn.gameObject, mCurPanel);
        }

        // Star-up may have become available or reached max star, so its enabled state is refreshed
        // for this piece.
        SetTabUpStarState(pieceInfo);

        // Strength mode never shows the evolution red point; only the star-up point is evaluated.
        SetTabRedPoint(ClothViewType.strength, pieceInfo.stolePieceId);
    }

    public void SetEvolutionShow(StolePiece pieceInfo, ClothView clothview, bool isShowUpStarEffect, bool isShowHintEffect)
    {
        mClothView = clothview;

        InitPieceItem(pieceInfo.stolePieceId);
        if (mEvolutionView == null)
        {
            // Evolution uses the strength tab button and the strength root; only the tab caption,
            // set through mCurPanel, tells the two modes apart.
            ClothEvolutionView view = GetWidgets<ClothEvolutionView>(ViewInfo.TransfDic["ClothEvolutionView"], mStrengthRoot, null);

            if (mEvolutionView != null) { view.Close(); }
            else
            {
                HideViewExceptType(ClothStrengthAnUpView.ClothViewType.evolution);
                mEvolutionView = view;
                mEvolutionView.InitStoleEvolutionView(pieceInfo, clothview, isShowUpStarEffect, isShowHintEffect);
                mCurPanel = ClothViewType.evolution;
                if (mLastSelectObj != null)
                {
                    if (mTabStrengthBtn.gameObject == mLastSelectObj)
                        mLastSelectObj = null;
                }
                SetTabBtnState(mTabStrengthBtn.gameObject, mCurPanel);
            }
        }
        else
        {
            HideViewExceptType(ClothStrengthAnUpView.ClothViewType.evolution);
            mEvolutionView.gameObject.SetActive(true);
            mEvolutionView.InitStoleEvolutionView(pieceInfo, clothview, isShowUpStarEffect, isShowHintEffect);
            if (mLastSelectObj != null)
            {
                if (mTabStrengthBtn.gameObject == mLastSelectObj)
                    mLastSelectObj = null;
            }
            mCurPanel = ClothViewType.evolution;
            SetTabBtnState(mTabStrengthBtn.gameObject, mCurPanel);
        }
        SetTabUpStarState(pieceInfo);

        // In evolution mode, SetTabRedPoint evaluates both red points.
        SetTabRedPoint(ClothViewType.evolution, pieceInfo.stolePieceId);
    }

    public void SetStarUpShow(StolePiece pieceInfo, ClothView clothview, bool isShowUpStarEffect)
    {
        mClothView = clothview;
        InitPieceItem(pieceInfo.stolePieceId);
        if(mUpStarView == null)
        {
            ClothPieceUpStarView view = GetWidgets<ClothPieceUpStarView>(ViewInfo.TransfDic["ClothPieceUpStarView"], mStarUpRoot, null);

            HideViewExceptType(ClothStrengthAnUpView.ClothViewType.starUp);

            mUpStarView = view;

            // Fixed offset of the star-up sub-view inside its root.
            view.transform.localPosition = new Vector3(-20.8f,10.6f,0.0f);
            mUpStarView.gameObject.SetActive(true);

            mUpStarView.InitStoleEvolutionView(pieceInfo, clothview, isShowUpStarEffect);
            if (mLastSelectObj != null)
            {
                if (mTabUpstarBtn.gameObject == mLastSelectObj)
                    mLastSelectObj = null;
            }
            mCurPanel = ClothViewType.starUp;
            SetTabBtnState(mTabUpstarBtn.gameObject, mCurPanel);
        }
        else
        {
            HideViewExceptType(ClothStrengthAnUpView.ClothViewType.starUp);
            mUpStarView.gameObject.SetActive(true);

            mUpStarView.InitStoleEvolutionView(pieceInfo, clothview, isShowUpStarEffect);
            if (mLastSelectObj != null)
            {
                if (mTabUpstarBtn.gameObject == mLastSelectObj)
                    mLastSelectObj = null;
            }
            mCurPanel = ClothViewType.starUp;
            SetTabBtnState(mTabUpstarBtn.gameObject, mCurPanel);
        }

        // The evolution red point is evaluated here too, because any type other than strength
        // takes that branch.
        SetTabRedPoint(ClothViewType.starUp, pieceInfo.stolePieceId);

        // The strength tab now shows its unselected label, so its caption is recomputed for the
        // current piece: strength if it can still be strengthened, otherwise evolution.
        SetStrengOrEvolutionLabel();
    }

    /// <summary>
    /// Hides every created sub-view except the one of the given type; sub-views not yet created are
    /// skipped.
    /// </summary>
    void HideViewExceptType(ClothViewType _type)
    {
        if (mStrengthView != null)
        {
            if (_type != ClothViewType.strength)
                mStrengthView.gameObject.SetActive(false);
        }
        if (mUpStarView != null)
        {
            if (_type != ClothViewType.starUp)
                mUpStarView.gameObject.SetActive(false);
        }

        if (mEvolutionView != null)
        {
            if (_type != ClothViewType.evolution)
                mEvolutionView.gameObject.SetActive(false);
        }
    }



    void InitPieceItem(string pieceid)
    {
        // Without an owner view the list is not built, which leaves mStolePieceDic empty and makes
        // tab clicks do nothing.
        if (mClothView == null) return;
        if (mGrid.transform.childCount > 0) return;

        string roleid = ClothModel.Inst.mRoleID;
        StoleData data = ClothModel.Inst.GetRoleStoleData(roleid);
        Dictionary<string, StolePiece> dic = data.StolePieces;
        if (dic == null) return;

        // Orders entries by the numeric value of the key, so ids "10", "2", "1" come out as 1, 2,
        // 10 and not in string order 1, 10, 2.
        var items = from child in dic
                    orderby child.Key.ToInt()
                    select child;
        dic = items.ToDictionary(o=>o.Key,o=>o.Value);
        mStolePieceDic = dic;
        // The item prefab is taken from the owner view's registry; if it is missing, the sorted
        // map is still kept but no items are made.
        Transform trans = mClothView.ViewInfo.DicGet("ClothPieceItem");
        if (trans == null) return;

        Transform parent = mGrid.transform;
        foreach (StolePiece piece in dic.Values)
        {
            ClothPieceItemView item = GetWidgets<ClothPieceItemView>(trans, parent, null);
            item.SetData(piece, roleid, piece.currentLevel, true);

            FUIButton btn = item.GetComponent<FUIButton>();
            // The piece id is stored on the button and read back with ToString in
            // OnPieceItemClick.
            btn.Data = piece.stolePieceId;
            btn.OnClickCallback = OnPieceItemClick;
            // Highlights the piece this panel was opened for; mLastSelectPieceId is not set here,
            // so the first click on this item still re-shows it.
            if (piece.stolePieceId == pieceid)
                ChangeBtnState(btn.gameObject);

            // Keeps the first view per id, so a duplicate id cannot throw on Add.
            if (!mStolePieceViewDic.ContainsKey(piece.stolePieceId))
                mStolePieceViewDic.Add(piece.stolePieceId, item);

            item.SetRedPointShow();
        }
        // Lays the new children out once all items are added.
        mGrid.Reposition();
    }

    /// <summary>
    /// strength btn
    /// </summary>
    /// <param name="go"></param>
    void OnTabStrengthClick(GameObject go)
    {
        // A click on the tab that is already selected does nothing.
        if (mLastSelectObj != null)
            if (go == mLastSelectObj)
                return;

        StolePiece piece = null;
        // Uses the model's current piece, which OnPieceItemClick updates, not a field of this
        // view.
        string pieceid = ClothModel.Inst.m_curStolePieceId;
        if (mStolePieceDic.TryGetValue(pieceid,out piece))
        {
            // The model decides whether this piece is in evolution or strength mode; the owner
            // view then shows the matching sub-view.
            if (ClothModel.Inst.CheckStolePieceIsShowEvlotion(piece))
            {
                mClothView.ShowClothEvolutionView(piece, false, false);
            }
            else
            {
                mClothView.ShowClothStrengthView(piece, false,true);
            }
        }
    }
    /// <summary>
    /// upstar btn
    /// </summary>
    /// <param name="go"></param>
    void OnTabUpstarClick(GameObject go)
    {
        // Before make-up the click only shows a tip, even though the button looks disabled.
        if (!ClothModel.Inst.MStoleData().IsMakeUp)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow,
            Lang.get("ScriptLang_234"));
        }
        else
        {
            if(mLastSelectObj!=null)
                if (go == mLastSelectObj)
                    return;

            if (mClothView != null)
            {
                StolePiece piece = null;
                string pieceid = ClothModel.Inst.m_curStolePieceId;
                if (mStolePieceDic.TryGetValue(pieceid,out piece))
                {
                    mClothView.ShowClothPiececUpStarView(piece, false);
                }
                
            }
        }
    }

    /// <summary>
    /// 改变强化按钮状态
    /// </summary>
    /// <param name="go"></param>
    void SetTabBtnState(GameObject go,ClothViewType _type)
    {
        // Gives the selected tab the red look; normalSprite is set too so the button's own state
        // handling keeps the red sprite.
        UISprite sp = go.GetComponent<UISprite>();
        sp.spriteName = "tab_red";
        go.GetComponent<FUIButton>().normalSprite = "tab_red";
        go.transform.Find("normal").gameObject.SetActive(false);
        FUILabel label = go.transform.Find("choose").GetComponent<FUILabel>();
        label.gameObject.SetActive(true);
       
        // Both the chosen and normal labels get the caption for this mode, so the caption stays
        // correct after the tab is later deselected.
        SetTabLabelText(_type, label);

        label = go.transform.Find("normal").GetComponent<FUILabel>();
        SetTabLabelText(_type, label);
        //去掉选择上一个按钮的状态
        if (mLastSelectObj != null)
        {
            sp = mLastSelectObj.GetComponent<UISprite>();
            sp.spriteName = "tab_blue";
            mLastSelectObj.GetComponent<FUIButton>().normalSprite = "tab_blue";
            mLastSelectObj.transform.Find("choose").gameObject.SetActive(false);
            mLastSelectObj.transform.Find("normal").gameObject.SetActive(true);
        }

        mLastSelectObj = go;
    }

    void SetStrengOrEvolutionLabel()
    {
        StolePiece piece = null;
        string pieceid = ClothModel.Inst.m_curStolePieceId;
        if (mStolePieceDic.TryGetValue(pieceid, out piece))
        {
            FUILabel label = mTabStrengthBtn.transform.Find("normal").GetComponent<FUILabel>();
            label.gameObject.SetActive(true);
            // CheckCanStrength picks the caption: strength while the piece can still be
            // strengthened, otherwise evolution.
            if (ClothModel.Inst.CheckCanStrength(piece.roleId,piece.stolePieceId))
            {
                SetTabLabelText(ClothViewType.strength, label);
            }
            else
            {
                SetTabLabelText(ClothViewType.evolution, label);
            }
        }
        
    }

    /// <summary>
    /// Same choice between evolution and strength as OnTabStrengthClick, but for a given piece id
    /// and without the same-tab guard.
    /// </summary>
    void CheckShowWhenStarMax(string pieceId)
    {
        StolePiece piece = null;
        if(mStolePieceDic.TryGetValue(pieceId,out piece))
        {
            if(ClothModel.Inst.CheckStolePieceIsShowEvlotion(piece))
            {
                mClothView.ShowClothEvolutionView(piece, false, false);
            }
            else
            {
                mClothView.ShowClothStrengthView(piece, false, true);
            }
        }
    }

    void SetTabUpStarState(StolePiece piece)
    {

        // Disabled when the stole is not made up or this piece is already at max star; otherwise
        // set to normal with a white colour.
        if (!ClothModel.Inst.MStoleData().IsMakeUp || piece.IsMaxStar)
        {
            mTabUpstarBtn.disabledColor = Color.black;
            mTabUpstarBtn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
        }
        else
        {
            mTabUpstarBtn.disabledColor = Color.white;
            mTabUpstarBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
        }
    }

    void SetTabLabelText(ClothViewType _type, FUILabel label)
    {
        if (_type == ClothViewType.evolution)
            label.text = Lang.get("upStage");
        else if (_type == ClothViewType.starUp)
            label.text = Lang.get("StoleUpStar");
        else if (_type == ClothViewType.strength)
            label.text = Lang.get("OtherResMicrocosm_tips10");
    }

    /// <summary>
    /// Starts empty, so the first click on any item with a non-empty id is handled.
    /// </summary>
    private string mLastSelectPieceId = "";
    /// <summary>
    /// 选择其他碎片
    /// </summary>
    /// <param name="go"></param>
    void OnPieceItemClick(GameObject go)
    {
        
        FUIButton btn = go.GetComponent<FUIButton>();

        if (btn == null) return;

        string id = btn.Data.ToString();
        // A repeated click on the same item is ignored.
        if (id == mLastSelectPieceId) return;
        mLastSelectPieceId = id;
        ChangeBtnState(go);
        // Writing the id into the model makes later tab clicks act on this piece.
        ClothModel.Inst.m_curStolePieceId = mLastSelectPieceId;

        StolePiece piece = null;
        if (mStolePieceDic.TryGetValue(id,out piece))
        {
            // Star-up mode stays in star-up for the new piece; otherwise the model's evolution
            // check chooses between evolution and strength.
            if(mCurPanel == ClothViewType.starUp)
            {
                mClothView.ShowClothPiececUpStarView(piece, false);
            }
            else
            {
                if (ClothModel.Inst.CheckStolePieceIsShowEvlotion(piece))
                {
                    mClothView.ShowClothEvolutionView(piece, false, false);
                }
                else
                {
                    mClothView.ShowClothStrengthView(piece, false, true);
                }
            }
        }
    }

    Transform mLastSelectPiece;

    /// <summary>
    /// 选中状态更改
    /// </summary>
    /// <param name="go"></param>
    void ChangeBtnState(GameObject go)
    {
        // Moves the "select" marker from the previous item to this one; selecting the same item
        // again changes nothing.
        if (go == null) return;
        if (mLastSelectPiece != null && mLastSelectPiece.transform == go.transform)
            return;

        if (mLastSelectPiece != null)
            mLastSelectPiece.Find("select").gameObject.SetActive(false);
        go.transform.Find("select").gameObject.SetActive(true);
        mLastSelectPiece = go.transform;
    }

    void OnPieceChange(params object[] args)
    {
        // Any non-empty argument list triggers a refresh of every item's red point; the arguments
        // are not otherwise read.
        if (args == null || args.Length == 0) return;
        // Copies the views to an array first, then refreshes each one.
        ClothPieceItemView[] itemList = new ClothPieceItemView[mStolePieceViewDic.Values.Count];
        mStolePieceViewDic.Values.CopyTo(itemList, 0);
        for (int i = 0; i < itemList.Length; i++)
        {
            itemList[i].SetRedPointShow();
        }
    }

    /// <summary>
    /// Sub-view currently shown; before any show call it holds strength, the enum's first value.
    /// </summary>
    private ClothViewType mCurPanel;
    /// <summary>
    /// 设置红点显示
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="pieceId"></param>

    private void SetTabRedPoint(ClothViewType _type,string pieceId)
    {
        // The star-up red point is always evaluated for the given piece.
        bool showPoint = CheckTabUpStarRedPoint(pieceId);
        mTabUpstarRedPoint.SetActive(showPoint);
        
        if(_type == ClothViewType.strength)
        {
            mTabEvolutionRedPoint.SetActive(false);
        }
        else
        {
            showPoint = CheckTabEvolutionRedPoint(pieceId);
            mTabEvolutionRedPoint.SetActive(showPoint);
        }
    }

    /// <summary>
    /// True only when stole data exists, is made up, holds the piece, and the model says it can
    /// evolve; false in every other case.
    /// </summary>
    private bool CheckTabEvolutionRedPoint(string pieceId)
    {
        StolePiece piece = null;
        StoleData data = ClothModel.Inst.MStoleData();
        if (data != null && data.IsMakeUp)
        {
            piece = data.GetStolePiece(pieceId);
            if (piece!=null)
			{
				if(ClothModel.Inst.CheckCanEvolution(piece))
					return true;
			}

        }

        return false;
    }

    /// <summary>
    /// Same guards as CheckTabEvolutionRedPoint, but asks whether the piece can gain a star.
    /// </summary>
    private bool CheckTabUpStarRedPoint(string pieceId)
    {
        StolePiece piece = null;
        StoleData data = ClothModel.Inst.MStoleData();
        if (data != null && data.IsMakeUp)
        {
            piece = data.GetStolePiece(pieceId);
            if (piece != null)
			{
				if(ClothModel.Inst.CheckStolePieceIsCanUpStar(piece))
					return true;
			} 
        }

        return false;
    }

    /// <summary>
    /// True if either the evolution or the star-up check passes; the star-up check runs only when
    /// evolution fails.
    /// </summary>
    private bool CheckPieceItemRedPoint(string pieceId)
    {
        bool showPoint = CheckTabEvolutionRedPoint(pieceId);
        if (showPoint) return true;

        showPoint = CheckTabUpStarRedPoint(pieceId);

        return showPoint;
    }

    /// <summary>
    /// 碎片item的升级
    /// </summary>
    public void StolePieceLvUpEffect(string pieceId)
    {

        // Walks the grid children and stops at the first item view that reports it handled the
        // level-up effect for this id.
        int t = mGrid.transform.childCount;
        for (int i = 0; i < t; i++)
        {
            ClothPieceItemView view = mGrid.transform.GetChild(i).GetComponent<ClothPieceItemView>();
            if(view!=null)
            {
                if (view.StolePieceLvUpEffect(pieceId))
                    return;
            }
        }
    }
}
