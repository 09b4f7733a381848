/*
 * Shows the result of an Athena sweep: the gold and Athena currency gained, stars for the waves
 * passed, and one box item for each swept bound that grants an Athena box. SetData must be called
 * after Init with the amounts from the sweep reply. Confirming re-fetches guard info to refresh
 * the root view, starts the box animation from the first box's position if there are boxes, and
 * closes the dialog.
 */
using UnityEngine;

public class AthenaSweepView : BaseViewWidgets
{
    private Transform mTrans;
    private Transform mEffectRoot;
    private FUITexture mEffectTittle;
    private FUITexture mEffectBg;
    private FUILabel mAwardTittle;//奖励标题
    private FUITexture mCoinIcon;//游侠币图标
    private FUITexture mAthenaCoinIcon;//战神币图标
    private FUILabel mCoinCount;//游侠币货币
    private FUILabel mStarCount;//战神之星个数
    private FUILabel mAthenaCoinCount;//战神券个数
    private FUILabel mBoxTittle;//宝箱标题
    private UIGrid mGrid;//宝箱表格
    private GameObject mBoxItem;//宝箱表格
    private FUILabel mTips;
    private FUIButton mSureBtn;//确定按钮
    private FUILabel mSureLabel;//确定label
    /// <summary>
    /// World position of the first box item, recorded in InitData as the start of the box
    /// animation.
    /// </summary>
    private Vector3 mAthenaBoxAnimStarPos;//战神宝箱的位置
    private int mCoin;
    private int mAthenaCoin;
    private int mWave;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mEffectRoot = mTrans.Find("Content/effect");
        mEffectBg = mTrans.Find("Content/effect/bg").GetComponent<FUITexture>();
        mEffectTittle = mTrans.Find("Content/effect/tittle").GetComponent<FUITexture>();
        mAwardTittle = mTrans.Find("Content/awards/tittle").GetComponent<FUILabel>();
        mCoinIcon = mTrans.Find("Content/awards/award/coin").GetComponent<FUITexture>();
        mAthenaCoinIcon = mTrans.Find("Content/awards/award/athenaCoin").GetComponent<FUITexture>();
        mCoinCount = mTrans.Find("Content/awards/award/coin/count").GetComponent<FUILabel>();
        mStarCount = mTrans.Find("Content/awards/award/star/count").GetComponent<FUILabel>();
        mAthenaCoinCount = mTrans.Find("Content/awards/award/athenaCoin/count").GetComponent<FUILabel>();
        mBoxTittle = mTrans.Find("Content/athenaBox/tittle").GetComponent<FUILabel>();
        mGrid = mTrans.Find("Content/athenaBox/award/scroll/grid").GetComponent<UIGrid>();
        mBoxItem = mTrans.Find("Content/athenaBox/award/box").gameObject;
        mTips = mTrans.Find("Content/tips").GetComponent<FUILabel>();
        mSureBtn = mTrans.Find("Content/sureBtn").GetComponent<FUIButton>();
        mSureLabel = mTrans.Find("Content/sureBtn/label").GetComponent<FUILabel>();
    }
    protected override void Start()
    {
        base.Start();
        mSureBtn.OnClickCallback = OnSureClick;
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        mEffectTittle.load("GuardAthena/Sweep/sweep");
        mEffectBg.load("Activity/guang");
        mAwardTittle.text = Lang.get("guardAthena_awardTittle");
        mBoxTittle.text = Lang.get("guardAthena_boxTittle");
        mTips.text = Lang.get("guardAthena_sweepTips");
        var icon = GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.money, "");
        mCoinIcon.load(icon);
        icon = GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.coinAthena, "");
        mAthenaCoinIcon.load(icon);
        mSureLabel.text = Lang.get("sure");
    }
    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="coin"></param>
    /// <param name="athenaCoin"></param>
    public void SetData(int coin, int athenaCoin, int wave)
    {
        // wave is the pass count from the sweep reply; it sets the star count and how many bounts
        // are scanned for boxes.
        mCoin = coin;
        mAthenaCoin = athenaCoin;
        mWave = wave;
        InitData();
    }
    /// <summary>
    /// 初始数据
    /// </summary>
    private void InitData()
    {
        mCoinCount.text = "x"+ mCoin;
        mAthenaCoinCount.text = "x" + mAthenaCoin;
        // Three stars per wave, so 5 waves show x15.
        mStarCount.text = "x"+ mWave*3;
        var currentBount = GuardAthenaModel.inst.CurrentBount;
        var bountNum = mWave + currentBount;
        var dic = GuardAthenaModel.inst.GetAllBoundData();
        foreach (var data in dic.Values)
        {
            // Bounts from the current one up to, but not including, current plus wave are checked:
            // with current 4 and wave 3, bounts 4, 5 and 6 count, and each with a box count above
            // 0 adds one item.
            if(currentBount <= data.Bount && data.Bount < bountNum)
            {
                if (data.AthenaBox != null && data.AthenaBox.Num > 0)
                {
                    InitItem();
                }
            }
        }
        mGrid.Reposition();
        // With at least one box, HasOpenBox is reset in the model and the first item's position is
        // stored.
        if (mGrid.transform.childCount > 0)
        {
            GuardAthenaModel.inst.HasOpenBox = false;
            mAthenaBoxAnimStarPos = mGrid.transform.GetChild(0).position;
        }
    }
    /// <summary>
    /// 初始项
    /// </summary>
    private void InitItem()
    {
        GameObject go = NGUITools.AddChild(mGrid.gameObject, mBoxItem);
        go.SetActive(true);
    }
    /// <summary>
    /// 确定按钮点击
    /// </summary>
    /// <param name="go"></param>
    private void OnSureClick(GameObject go)
    {
        // The root view refreshes only when the guard info reply arrives, while the box animation
        // and Close run right away.
        CallBack call = new CallBack(() =>
        {
            GuardAthenaView view = RootView as GuardAthenaView;
            view.RefreshData();
        });
        GameNetBase.getNet<GuardAthenaNet>().GetGuardInfo(call);
        if (mGrid.transform.childCount > 0)
        {
            // The animation plays on the GuardAthena module view fetched through Facade, and is
            // skipped if that view is not found.
            GuardAthenaView view = Facade.getModuleView<GuardAthenaController, GuardAthenaView>();
            if (view != null)
                view.PlayAthenaBoxAnim(mAthenaBoxAnimStarPos);
        }
        Close();
    }
}
