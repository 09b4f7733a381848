/*
 * First-recharge reward window. Start builds one reward cell per row of the config entry "1". Each
 * row is read as type, id and count, and its cell shows an icon, a frame, an optional effect and a
 * press-to-show tooltip. The first show argument sets two behaviours. A value of 1 makes closing
 * refresh the main UI notice, and also applies a queue offset when the login view closes. A value
 * of 2 applies a queue offset when the scene loading view closes. Charging first checks that
 * recharge is open, then closes this window and opens the recharge view.
 */
using UnityEngine;

public class FirstChargeView : BaseView
{

    private Transform mTransform;
    private FUIButton mCloseBtn;
    private FUIButton mChargeBtn;
    private GameObject mRewardPanel;
    private UIGrid mRewardContainer;
    private GameObject mRewardItemPrefabs;
    private ItemTipsView mItemTipsView;
    private Transform m_content;
    private bool mIsCloseShowNotice = false;
    InspectorSetRenderQueue mRenderQueue;
    private int[][] rewardList;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        m_content = mTransform.Find("Content");
		mCloseBtn = mTransform.Find("Content/WindowBackground/Close").GetComponent<FUIButton>();
        mChargeBtn = mTransform.Find("Content/ChargeBtn").GetComponent<FUIButton>();
        mRewardItemPrefabs = mTransform.Find("Content/RewardItem").gameObject;
        mRewardContainer = mTransform.Find("Content/RewardView/RewardGrid").GetComponent<UIGrid>();
        mRewardPanel = mTransform.Find("Content/RewardView").gameObject;
        mRenderQueue = GetComponent<InspectorSetRenderQueue>();
        // OnLoginClose reacts to every ViewClose event broadcast by GlobalEvent and filters by the
        // closed view's name.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ViewClose, OnLoginClose);
        // Routes every close through OnCloseView so the notice rule also applies when the close
        // does not come from the button.
        CloseCallBack = OnCloseView;
    }

    protected override void Start()
    {
        base.Start();
		mCloseBtn.OnClickCallback = OnCloseView;
        mChargeBtn.OnClickCallback = OnChargeClicked;
        FirstReChargeConfig mFirstReChargeConfig = GameConfig.get<FirstReChargeConfig>("1");
        rewardList = mFirstReChargeConfig.firstReward;
        int[] vals;
        GameObject godItem;
        FUITexture mFUITexture;
        string iconUrl = "";
        string effectUrl = "";

        for (int i = 0; i < rewardList.Length; i++)
        {
            // effectUrl keeps its last value, so rewards past the end of effectPath reuse the
            // previous path. The effect stays empty only when no path has been set yet.
            if (mFirstReChargeConfig.effectPath != null && mFirstReChargeConfig.effectPath.Length > i)
                effectUrl = mFirstReChargeConfig.effectPath[i];
            vals = rewardList[i];
            iconUrl = GoodsResTool.GetGoodsResIconUrl(vals[0], vals[1].ToString());
            godItem = NGUITools.AddChild(mRewardContainer.gameObject, mRewardItemPrefabs);
            // The cell is named "id/type", e.g. reward {2, 1001, 5} is named "1001/2" and shows
            // "X5".
            godItem.name = vals[1] + "/" + vals[0];
            godItem.SetActive(true);
            godItem.transform.Find("Count").GetComponent<FUILabel>().text = "X" + vals[2];
            mFUITexture = godItem.GetComponent<FUITexture>();
            Def.GoodsResType type = GoodsResTool.ConfingTypeConvertGoodsResType(vals[0]);
            Transform effParent = godItem.transform.Find("effect");
            if (!string.IsNullOrEmpty(effectUrl))
            {
                Loader.getUIEffect(effectUrl, effParent, (dg) =>
                {
                });
            }
            if (type == Def.GoodsResType.role)
            {
                RoleConfig mRoleConfig = GameConfig.get<RoleConfig>(vals[1].ToString());
                mFUITexture.load(mRoleConfig.iconSquare);
                Transform star = godItem.transform.Find("star");
                for (int j = 0; j < star.childCount; j++)
                {
                    // Shows the first originalStar star children. With 3 stars and 5 children,
                    // children 0 to 2 are active.
                    star.GetChild(j).gameObject.SetActive(j < mRoleConfig.originalStar);
                }
            }
            else
                mFUITexture.load(iconUrl);
            if (type == Def.GoodsResType.item)
            {
                ItemSpriteInfo mInfo = GameUtils.GetItemStage(vals[1].ToString());
                godItem.transform.Find("stage").GetComponent<UISprite>().spriteName = mInfo.stage;
                godItem.transform.Find("stage/stagebg").GetComponent<UISprite>().spriteName = mInfo.bg;
            }
            else
            {
                // Non-item rewards, roles included, get the fixed orange frame with its background
                // hidden.
                godItem.transform.Find("stage").GetComponent<UISprite>().spriteName = "orange_frame";
                godItem.transform.Find("stage/stagebg").gameObject.SetActive(false);
            }
            godItem.GetComponent<FUIButton>().onPressCallBack = (go, b) => {
                // The reward is found by the cell's grid index, so grid order must match
                // rewardList order. A missing index or an unknown type shows no tip.
                int index = mRewardContainer.GetIndex(go.transform);
                if (index == -1 || index >= rewardList.Length)
                    return;
                int[] reward = rewardList[index];
                Def.GoodsResType type_1 = GoodsResTool.ConfingTypeConvertGoodsResType(reward[0]);
                if (type_1 == Def.GoodsResType.None)
                    return;
                // Pressing shows the tip for this reward's type and id; releasing hides it.
                if (b)
                {
                    ToolTipsManager.Instance.ShowGoodsResTipsByType(type_1, go, reward[1]);
                }
                else
                {
                    ToolTipsManager.Instance.HideItemTips();
                }
            };
        }
        mRewardContainer.Reposition();
    }

    protected override void OnShow()
    {
        base.OnShow();
        if (ShowArgs != null)
        {
            if (ShowArgs.Length != 0)
            {
                // Only a first argument of 1 enables the notice refresh on close. It stays set for
                // later closes once raised.
                if (ShowArgs[0].ToString().ToInt() == 1)
                {
                    mIsCloseShowNotice =true;
                }
            }
        }
    }
    //充值按钮被点击
    private void OnChargeClicked(GameObject go)
    {
        // When recharge is not open yet, a small tip is shown and the window stays open.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
            return;
        }
        Close();
        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
    }

    private void OnCloseView(GameObject go)
    {
        if (mIsCloseShowNotice)
        {
            // ShowNotice(false) runs only if the main UI view exists.
            MainUIView mMainUIView = Facade.getModuleView<MainUIController, MainUIView>();
            if (mMainUIView != null)
                mMainUIView.ShowNotice(false);
        }
        Close();
    }

    private void OnLoginClose(params object[] args)
    {

        if (args == null || args.Length < 1)
            return;

        BaseView showView = args[0] as BaseView;
        // Instantiated objects carry the "(Clone)" suffix, so the names are matched with it. The
        // login view applies offset 500 only for argument 1, and the loading view applies offset
        // 100 only for argument 2, both to every renderer (IsAll = 1).
        if (showView != null && showView.name == "LoginView(Clone)")
        {
            if (mRenderQueue != null)
            {
                if (ShowArgs != null)
                {
                    if (ShowArgs.Length != 0)
                    {
                       if(ShowArgs[0].ToString().ToInt() == 1)
                        {
                            mRenderQueue.IsAll = 1;
                            mRenderQueue.Offset = 500;
                            mRenderQueue.UpdateQueue();
                        }
                    }
                }
            }
        }
        else if (showView != null && showView.name == "SceneLoadingView(Clone)")
        {
            if (mRenderQueue != null)
            {
                if (ShowArgs != null)
                {
                    if (ShowArgs.Length != 0)
                    {
                        if (ShowArgs[0].ToString().ToInt() == 2)
                        {
                            mRenderQueue.IsAll = 1;
                            mRenderQueue.Offset = 100;
                            mRenderQueue.UpdateQueue();
                        }
                    }
                }

            }

        }
    }

    protected override void OnDestroy()
    {
        // The template and grid are destroyed at once and their references cleared before the base
        // teardown runs.
        DestroyImmediate(mRewardItemPrefabs);
        DestroyImmediate(mRewardContainer.gameObject);
        mRewardItemPrefabs = null;
        mRewardContainer = null;
        rewardList = null;
        mTransform = null;
        base.OnDestroy();
    }
}
