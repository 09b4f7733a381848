/*
 * Shows one statue accessory as an icon over a quality frame, with lock and can-buy states derived
 * from the statue and the model. OnRefresh must run before a click, because the click handler
 * reads the data it stores.
 */
using UnityEngine;

public class StatuePendantItem : BaseViewWidgets
{
    private Transform mTrans;
    private FUIButton mBtn;
    private UISprite mStage;
    private FUITexture mIcon;
    private GameObject mLock;
    private GameObject mCanBuy;
    private GameObject mRedPoint;

    private FeteStatueData mFeteStatueData;
    private FeteStatuePendantData mData;

    private int mIndex;
    private bool mCanChange;
    #region life cycle...

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mBtn = mTrans.GetComponent<FUIButton>();
        mStage = Utils.FindObj<UISprite>(mTrans, "Stage");
        mIcon = Utils.FindObj<FUITexture>(mTrans, "Icon");
        mLock = Utils.FindObj<Transform>(mTrans, "Lock").gameObject;
        mCanBuy = Utils.FindObj<Transform>(mTrans, "CanBuy").gameObject;
        mRedPoint = Utils.FindObj<Transform>(mTrans, "RedPoint").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mBtn.OnClickCallback = OnBtnClick;
    }

    #endregion

    #region refresh...
    public void OnRefresh(FeteStatueData feteStatueData, FeteStatuePendantData data)
    {
        mFeteStatueData = feteStatueData;

        mData = data;

        SetAccItemStage();

        mIcon.load(mData.BasePendantData.icon, null, true);

        mCanBuy.SetActive(false);

        mCanChange = false;
        //条件显示
        if (mFeteStatueData.IsActive && mFeteStatueData.IsHasRole)
        {
            // Only an active statue whose role is owned can unlock accessories. For an inactive
            // pendant, the can-buy mark shows when the model allows buying or upgrading and the
            // lock shows otherwise; the icon stays hidden until the pendant is active.
            mCanChange = FeteGodModel.inst.CheckStatueAccBuyOrLevelUp2(mData, feteStatueData.BaseData.roleId);

            mLock.SetActive(false);
            if (!mData.IsActive)
            {
                if (mCanChange)
                {
                    mCanBuy.SetActive(true);
                }
                else
                {
                    mLock.SetActive(true);
                }
                mIcon.gameObject.SetActive(false);
            }
            else
            {
                mIcon.gameObject.SetActive(true);
            }
        }
        else
        {
            mLock.SetActive(true);
            mIcon.gameObject.SetActive(false);
        }
    }
    #endregion

    private void SetAccItemStage()
    {
        // The frame sprite is "eqBack_" plus the quality capped at 5: quality 7 uses "eqBack_5"
        // and quality 0 uses "eqBack_0".
        var pzColor = mData.Quality;

        if (pzColor > 5)
            pzColor = 5;
        mStage.spriteName = "eqBack_" + pzColor;
    }

    private void OnBtnClick(GameObject obj)
    {
        // Follows the same rules as the accessory row: open the upgrade widget while below the
        // last quality, or show a tip when the statue is inactive or its role is not owned.
        if (mFeteStatueData.IsActive)
        {
            if (mFeteStatueData.IsHasRole)
            {
                if (mData.Quality < mData.BasePendantData.qualityArr.Length)
                    GlobalEvent.dispatch(eEventName.FeteStatuePendantWidgetsShow, mFeteStatueData, mData.Sid);
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FeteGod_HasRoleUnLock"), Vector3.zero);
            }
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FeteGod_BuyPartUnLock"), Vector3.zero);
        }
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
