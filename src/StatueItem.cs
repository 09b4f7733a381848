/*
 * Renders one statue slot: OnRefresh stores the statue data and chooses the layout, tint and icon,
 * and clicks and currency-change events read that stored state later. Start wires the button and
 * subscribes ChangeRedPoint to gold and rmb changes. OnDestroy removes both subscriptions, so the
 * handler runs only while the widget exists. The temple-view flag stored by OnRefresh decides
 * whether the red dot can show and which panel a click opens.
 */
using UnityEngine;


public class StatueItem : BaseViewWidgets
{
    private Transform mTrans;
    private FUIButton mBtn;
    private FUITexture mTex;
    private FUITexture mTex1;
    private FUILabel mName;
    private FUITexture mBg;
    private FUITexture mGuang;

    private GameObject mMethod;
    private GameObject mStage;
    private GameObject mRedPoint;
    private GameObject mRedPoint1;
    private GameObject mLock;

    private FeteStatueData mData;
    private int mIndex;
    private bool mIsUseTempleView;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mTex = Utils.FindObj<FUITexture>(mTrans, "Tex");
        mTex1 = Utils.FindObj<FUITexture>(mTrans, "Tex1");
        mBg = Utils.FindObj<FUITexture>(mTrans, "Bg");
        mGuang = Utils.FindObj<FUITexture>(mTrans, "Guang");
        mName = Utils.FindObj<FUILabel>(mTrans, "Name");
        mMethod = Utils.FindObj<Transform>(mTrans, "Method").gameObject;
        mStage = Utils.FindObj<Transform>(mTrans, "Stage").gameObject;
        mRedPoint = Utils.FindObj<Transform>(mTrans, "RedPoint").gameObject;
        mRedPoint1 = Utils.FindObj<Transform>(mTrans, "RedPoint1").gameObject;
        mLock = mTrans.Find("Lock").gameObject;

        // The button is on the same "Tex" child as mTex, so OnRefresh copies the texture's tint
        // into the button's pressed, hover and default colors; without this, pressing or hovering
        // would change the tint.
        mBtn = Utils.FindObj<FUIButton>(mTrans, "Tex");

        mRedPoint1.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        mBtn.OnClickCallback = OnBtnClick;
        GlobalEvent.add(eEventName.UserGoldCoinChange, ChangeRedPoint);
        GlobalEvent.add(eEventName.UserRmbChange, ChangeRedPoint);
    }

    public void OnRefresh(FeteStatueData data, int index, bool isUseTempleView = true)
    {
        mData = data;
        mIndex = index;
        mIsUseTempleView = isUseTempleView;
        // The item is reused for different statues, so every refresh resets visibility. Both red
        // dots start hidden, and only the temple view recomputes mRedPoint.
        mLock.SetActive(!data.IsActive);
        mName.gameObject.SetActive(isUseTempleView);
        mGuang.gameObject.SetActive(isUseTempleView);
        mBg.gameObject.SetActive(!isUseTempleView);
        mTex1.gameObject.SetActive(false);
        mMethod.SetActive(isUseTempleView);
        mRedPoint1.SetActive(false);
        mRedPoint.SetActive(false);

        if (isUseTempleView)
            ChangeRedPoint();

        int qulity = 0;
        // A statue under construction (IsReFlag) always shows as quality 0; ChangeRedPoint keeps
        // its red dot hidden.
        if (mData.IsReFlag)
        {
            qulity = 0;
        }
        else
        {
            if (mData.IsActive)
                qulity = FeteGodModel.inst.GetFeteStatueQuality(mData);
            else
                qulity = 0;
        }

        // The icon key is the base icon plus a quality suffix. With icon "st" and quality 3 it
        // loads "st3" in white; at quality 0 it loads "st1" tinted black.
        string s = mData.BaseData.icon + "1";
        if (qulity == 0)
        {
            mTex.color = DefColor.BLACK;
            mBtn.pressed = DefColor.BLACK;
            mBtn.hover = DefColor.BLACK;
            mBtn.defaultColor = DefColor.BLACK;
        }
        else
        {
            mTex.color = DefColor.WHITE;
            mBtn.pressed = DefColor.WHITE;
            mBtn.hover = DefColor.WHITE;
            mBtn.defaultColor = DefColor.WHITE;
            s = mData.BaseData.icon + qulity;

        }
        // MakePixelPerfect runs in the load callback so the widget is sized to the newly loaded
        // image rather than the previous one.
        mTex.load(s, () =>
        {
            mTex.MakePixelPerfect();
        },true);
        mName.text = mData.BaseData.name;
    }

    public void EnableBtn(bool flag)
    {
        // Disabling the collider keeps the item drawn but stops it from receiving clicks.
        mBtn.GetComponent<BoxCollider>().enabled = flag;
    }

    private void OnBtnClick(GameObject obj)
    {
        // In temple view, a statue under construction only shows a tip, an active statue opens its
        // attribute panel and an inactive one opens the buy panel. Outside temple view, every
        // click opens the buy panel with 1 as the second argument.
        if (mIsUseTempleView)
        {
            if (mData.IsReFlag)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FeteGod_InConstruction"), new Vector3(0, 0, 0));
            }
            else
            {
                if (mData.IsActive)
                {
                    BaseView.getView<FeteGodView>().OnStatueAttributeWidget(mData);
                }
                else
                {
                    BaseView.getView<FeteGodView>().OnBuyStatueWidget(mData,1);
                }
            }
        }
        else
        {
            BaseView.getView<FeteGodView>().OnBuyStatueWidget(mData,1);
        }
    }
    private void ChangeRedPoint(params object[] msg)
    {
        // This method is also the event handler, which is why it takes params. The dot shows only
        // in temple view, for a statue not under construction, when the model's red-point check
        // passes.
        mRedPoint.SetActive(mIsUseTempleView && !mData.IsReFlag && FeteGodModel.inst.CheckStatueRedPoint(mData));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.UserGoldCoinChange, ChangeRedPoint);
        GlobalEvent.remove(eEventName.UserRmbChange,ChangeRedPoint);
    }
}
