/*
 * Base behaviour for a NGUI-style button that shows a lock tip, a state sprite and a red point
 * according to a FunOpenData record. Awake finds the child widgets. Start wires the click handler
 * and calls InitView. InitView asks the subclass for the data through CheckFunOpen and then
 * refreshes the tip, the state sprite and the red point, in that order. Subclasses supply
 * CheckFunOpen, GetStateSpriteName, GetRedPoint and the click behaviour; ChangeRedPoint can be
 * called again later to re-test the player level.
 */
using UnityEngine;

public abstract class BattleGroundBtnBase : MonoBehaviour 
{
    protected Transform mTrans;
    protected FUILabel mTips;
    protected FUIButton mBtn;
    protected UISprite mState;
    protected GameObject mRedPoint;


    /// <summary>
    /// Holds the result of CheckFunOpen; Flag says whether the function is open, and FunOpenConfig
    /// supplies the required userLv and the lock text.
    /// </summary>
    protected FunOpenData mFunOpenData;

    public FunOpenData _mFunOpenData
    {
        get { return mFunOpenData; }
    }
    

    protected virtual void Awake()
    {
        InitWidgets();
    }

    protected virtual void Start()
    {
        mBtn.OnClickCallback = OnClickCallBack;
        InitView();
    }

    public void InitView()
    {
        // This must run before the three refresh calls, because each of them reads mFunOpenData.
        mFunOpenData = CheckFunOpen();
        ShowFunOpenMessage();
        ShowBtnStateMessage();
        ChangeRedPoint();
    }

    void ShowFunOpenMessage()
    {
        // When the function is locked, the tip label is shown with the config's opendescribe text;
        // when it is open, the label is hidden.
        if (mFunOpenData.Flag)
        {
            mTips.gameObject.SetActive(false);
        }
        else
        {
            mTips.gameObject.SetActive(true);
            mTips.text = mFunOpenData.FunOpenConfig.opendescribe;
        }
    }

    void ShowBtnStateMessage()
    {
        string stateName = GetStateSpriteName();
        // The state sprite is shown only when the function is open and the subclass returns a
        // non-empty sprite name.
        if (!mFunOpenData.Flag || string.IsNullOrEmpty(stateName))
        {
            mState.gameObject.SetActive(false);
        }
        else
        {
            mState.gameObject.SetActive(true);
            mState.spriteName = stateName;
        }
    }

    /// <summary>
    /// Builds the state sprite name from a numeric type, e.g. type 3 gives "fight_type_3".
    /// </summary>
    protected string GetStateSpriteNameBy(int type)
    {
        return string.Format("fight_type_{0}", type);
    }

    /// <summary>
    /// Expects the children panel/tip, panel/state and panel/redPoint under this object, plus an
    /// FUIButton on it; Find returns null for a missing path, so GetComponent or gameObject on that
    /// result throws.
    /// </summary>
    protected virtual void InitWidgets()
    {
        mTrans = transform;
        mBtn = mTrans.GetComponent<FUIButton>();
        mTips = mTrans.Find("panel/tip").GetComponent<FUILabel>();
        mState = mTrans.Find("panel/state").GetComponent<UISprite>();
        mRedPoint = mTrans.Find("panel/redPoint").gameObject;
    }


    protected virtual FunOpenData CheckFunOpen()
    {
        return default(FunOpenData);
    }

    protected virtual string GetStateSpriteName()
    {
        return string.Empty;
    }
    public virtual void OnClickCallBack(GameObject go)
    {}

    public void ChangeRedPoint()
    {
        TryChangeFunOpenData();
        // The red point appears only when the function is open and the subclass reports something
        // pending; the open check is refreshed first so a level-up can unlock it.
        mRedPoint.SetActive(mFunOpenData.Flag && GetRedPoint());
    }

    public virtual bool GetRedPoint()
    {
        return false;
    }

    public virtual void UserLvChangeOpenFunction()
    {
    }

    /// <summary>
    /// Refetches the data if none is held; otherwise it only ever turns Flag from false to true,
    /// e.g. with userLv 20 it stays false at level 19 and becomes true at level 20.
    /// </summary>
    public virtual void TryChangeFunOpenData()
    { 
        if(mFunOpenData == null) 
        {
            mFunOpenData = CheckFunOpen();
        }else 
        {
            if(!mFunOpenData.Flag) mFunOpenData.Flag = UserInfoModel.inst.Lv >= mFunOpenData.FunOpenConfig.userLv;
        }
    }
}
