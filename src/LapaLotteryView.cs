/*
 * Runs the three-reel slot machine inside the Lapa activity screen. Awake binds the widgets and
 * sizes the slowdown phase, and InitData fills each reel with four symbol rows spaced mSpace
 * apart. OnPlayClick checks the costs, requests a spin from the server and starts the reels in a
 * staggered order. Update moves each running reel, recycles rows that scroll below the window and
 * plants the model's LotteryId symbols on the final circle. When the third reel stops, ShowAward
 * refreshes the parent LapaActivityView, shows the awards and lowers the input mask.
 */
using System.Collections.Generic;
using UnityEngine;

public class LapaLotteryView : BaseViewWidgets
{
    private Transform mTran;
    /// <summary>
    /// Reel containers; the array holds three, filled from the panel's children.
    /// </summary>
    private Transform[] mRoot = null;
    private GameObject mItem;
    private FUIButton mPlayBtn;

    private FUITexture mIcon;
    private FUILabel mCost;
    private GameObject mMask;

    private Transform effect;


    private LapaActivityModel mModel;

    /// <summary>
    /// 图片对象
    /// </summary>
    private Transform[,] mItemsObj ;
    /// <summary>
    /// 转动次数
    /// </summary>
    private int[] mCurCircle;
    /// <summary>
    /// Per-reel run flag; Move ignores reels whose flag is false.
    /// </summary>
    private bool[] mIsStart;

    ///物品标识id
    private string mItemSid;

    /// <summary>
    /// Circles spent accelerating; the speed factor on circle c is (c+1)/mBeginCircle, so 0.5 and
    /// then 1 with the default of 2.
    /// </summary>
    public int mBeginCircle = 2;
    /// <summary>
    /// Total circles per spin; a reel stops and resets when its counter reaches this.
    /// </summary>
    public int mCircle = 12;
    /// <summary>
    /// Circle at which deceleration begins; the last mCircle - mSlowCircle circles slow down.
    /// </summary>
    public int mSlowCircle = 10;
    /// <summary>
    /// Vertical gap between symbol rows; a row at or below -3 * mSpace has left the window.
    /// </summary>
    public float mSpace = 95.5f;
    public float mSpeed = 1000;
    /// <summary>
    /// Start delays in seconds for reels 1 and 2; reel 0 starts at once.
    /// </summary>
    public float[] mDelayTime = new float[] { 0.2f, 0.6f };

    private float mDeltaCircle;
    /// <summary>
    /// Slowdown duration, mSpace * 8 * (mCircle - mSlowCircle) / mSpeed: 95.5 * 8 * 2 / 1000 =
    /// 1.528 s with the defaults.
    /// </summary>
    public float mSlowTime ;
    /// <summary>
    /// Per-reel time elapsed in the slowdown phase.
    /// </summary>
    public float[] mCurSlowTime;
    /// <summary>
    /// Floor speed factor once the slowdown time has run out, so the reel still reaches its last
    /// circle.
    /// </summary>
    public float mSlowDelat = 0.03f;

    protected override void Awake()
    {
        base.Awake();
        mTran = transform;
        mIcon = mTran.Find("icon").GetComponent<FUITexture>();
        mCost = mTran.Find("count").GetComponent<FUILabel>();
        mMask = mTran.Find("mask").gameObject;

        Transform panel = mTran.Find("panel");
        int childCount = panel.childCount;
        mCurCircle = new int[childCount];
        mRoot = new Transform[3];
        for (int i = 0; i < childCount; i++)
            mRoot[i] = panel.GetChild(i);
        
        mItem = mTran.Find("item").gameObject;
        mPlayBtn = mTran.Find("playBtn").GetComponent<FUIButton>();

        mModel = LapaActivityModel.Inst;

        // Three reels of four rows each; Move and ResetPos assume this 3 by 4 shape.
        mItemsObj = new Transform[3, 4];
        mIsStart = new bool[3];
        mCurSlowTime = new float[3];

        mDeltaCircle = mCircle - mSlowCircle;
        mSlowTime = mSpace * 8* (mCircle - mSlowCircle) / mSpeed;

        effect = transform.Find("effect");

        // Particle rescaling waits for the effect: it runs now if the effect already has children,
        // otherwise on its LoadEnd event.
        if (effect != null)
        {
            if(!(effect.childCount>0))
            {
                var comp=effect.GetComponent<InspectorPlayUIEffect>();
                if (comp != null)
                    comp.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, CallLoadEffect, true);
            }
            else
            {
                CallLoadEffect(null);
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        mPlayBtn.OnClickCallback = OnPlayClick;

        InitData();
    }

    protected override void OnDestroy()
    {
        // Removes the LoadEnd listener unless the effect component is already disposed.
        if (effect != null)
        {
            var comp = effect.GetComponent<InspectorPlayUIEffect>();
            if(comp!=null && !comp.IsDispose)
                comp.RemoveEvent(InspectorPlayUIEffect.eEventName.LoadEnd, CallLoadEffect);
        }
        base.OnDestroy();
    }

    private void InitData()
    {
        SetCost();
        int count = GameConfig.getCount<LapaAwardConfig>();
        for (var i = 0; i < mRoot.Length; i++)
        {
            for (var j = 0; j < 4; j++)
            {
                var item = NGUITools.AddChild(mRoot[i].gameObject, mItem);
                // Initial symbols are random sprite names from 1 to the award config count, since
                // integer Random.Range excludes the upper bound.
                item.transform.GetChild(0).GetComponent<UISprite>().spriteName = Random.Range(1,count+1).ToString();
                item.SetActive(true);
                mItemsObj[i, j] = item.transform;
                item.transform.localPosition = new Vector3(0, -j * mSpace, 0);
            }
        }

    }

    private void SetCost()
    {
        var c = GameConfig.get<LapaActivityConfig>("1");
        // The cost list is built once from config "1" and cached on the shared model; later views
        // reuse it.
        if (mModel.CostProp == null)
        {
            mModel.CostProp = new List<AwardData>();
            for (int i = 0; i < c.cost.Length; i++)
            {
                AwardData data = ItemUtils.Convert(c.cost[i]);
                mModel.CostProp.Add(data);
            }
        }
        AwardData awardData = mModel.CostProp[0];
        mIcon.load(GameUtils.GetIconPathByGoodsResType(awardData.mGoodsType, awardData.mItemData != null ? awardData.mItemData.sid : ""),null);
        // The count label tracks only the first cost item.
        mItemSid = awardData.mItemData.baseData.id;

        SetItemCount();
    }

    public void SetItemCount()
    {
        ItemData item = BagModel.inst.GetItemBySid(mItemSid);
        // An item missing from the bag counts as 0.
        int c = item == null ? 0 : item.count;
        mCost.setText(Lang.get("BagItemView_tips1")+"  "+ c.ToString());
    }

    protected override void Update()
    {
        base.Update();
        Move(0);
        Move(1);
        Move(2);
    }

    private void Move(int index)
    {
        if (!mIsStart[index])
            return;
        // Reels that are stopped or have finished all their circles are skipped.
        if (!(mCurCircle[index] < mCircle))
            return;

        var yPos = mRoot[index].localPosition.y;

        float deltTime = 1;
        mDeltaCircle = mCircle - mSlowCircle;

        if (!(mCurCircle[index] < mSlowCircle))
        {
            // In the slowdown phase the factor falls linearly from 1 to 0 over mSlowTime, so it is
            // 0.5 after 0.764 s of 1.528. Past that point it is held at mSlowDelat.
            deltTime = (mSlowTime - mCurSlowTime[index]) / mSlowTime;
            
            if (deltTime < 0)
                deltTime = mSlowDelat;
            mCurSlowTime[index] += Time.deltaTime;
        }
        else if (mCurCircle[index] < mBeginCircle)
            deltTime = (mCurCircle[index]+1)*1.0f / mBeginCircle;
        int redIndex = -1;
        for (int i = 0; i < 4; i++)
        {
            yPos = mItemsObj[index, i].transform.localPosition.y;
            // Rows move down by frame time * mSpeed * factor, so at most 1000 units per second
            // with the defaults.
            mItemsObj[index, i].transform.localPosition = new Vector3(0f, yPos - Time.deltaTime * mSpeed*deltTime, 0f);
            // A circle is counted each time the fourth row passes -3 * mSpace.
            if(i==3 && mItemsObj[index, i].transform.localPosition.y <= -3 * mSpace)
                mCurCircle[index]++;

            // On reaching mCircle the reel snaps back to its start layout and stops; stopping the
            // third reel triggers the award display.
            if (mCurCircle[index] == mCircle)
            {
                ResetPos(index);
                mIsStart[index] = false;
                if (index == 2) 
                {
                    ShowAward();
                }
                return;
            }

            if (mItemsObj[index, i].localPosition.y <= -3 * mSpace)
                redIndex = i;
        }

        // The row that left the window is moved one mSpace above the next row in the cycle, which
        // is the current top.
        if (redIndex != -1)
        {
            mItemsObj[index, redIndex].localPosition = new Vector3(0, mItemsObj[index, (redIndex + 1) % 4].localPosition.y + mSpace, 0);
            // On the final circle, rows 0-2 receive the server result LotteryId[row, reel]; other
            // recycled rows get a random sprite from 1 to 5.
            if (mCurCircle[index] == mCircle - 1 && redIndex<3)
                mItemsObj[index, redIndex].GetChild(0).GetComponent<UISprite>().spriteName = LapaActivityModel.Inst.LotteryId[redIndex,index];
            else
                mItemsObj[index, redIndex].GetChild(0).GetComponent<UISprite>().spriteName = Random.Range(1, 6).ToString();
        }
    }

    private void ResetPos(int index) 
    {
        for (int i = 0; i < 4; i++)
        {
            mItemsObj[index, i].transform.localPosition = new Vector3(0f, -i * mSpace, 0f);
        }
    }

    private void OnPlayClick(GameObject go)
    {
        //检查消耗物品
        for (int i = 0; i < mModel.CostProp.Count; i++)
        {
            // Every cost entry must be affordable before any request is sent.
            if (!mModel.CostProp[i].CheckEnough())
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Lapa_notEnough"));
                return;
            }
        }

        // The mask stays up until the results have been handled or the request fails.
        mMask.SetActive(true);
        GameNetBase.getNet<LapaActivityNet>().LapaLottery(mModel.ActivityData.id, (string obj) =>
        {
            // An empty reply is treated as success; any other string only lowers the mask.
            if (string.IsNullOrEmpty(obj))
            {
                // Costs are deducted locally and the count label updated before the reels run.
                ItemUtils.ConsumeAwards(mModel.CostProp);
                SetItemCount();
                mDeltaCircle = mCircle - mSlowCircle;
                mSlowTime = mSpace * 8 * (mCircle - mSlowCircle) / mSpeed;
                //开始
                mIsStart[0] = true;
                // Every reel's position, circle count and slowdown time are reset. Reel 0 runs at
                // once, and reels 1 and 2 start after 0.2 and 0.6 seconds.
                for (int i = 0; i < 3; i++)
                {
                    ResetPos(i);
                    mCurCircle[i] = 0;
                    mCurSlowTime[i] = 0;
                }
                DelayRun(mDelayTime[0], () => { mIsStart[1] = true; });
                DelayRun(mDelayTime[1], () => { mIsStart[2] = true; });
            }
            else
                mMask.SetActive(false);
        });
    }

    /// <summary>
    /// 显示奖励
    /// </summary>
    private void ShowAward()
    {
        ((LapaActivityView)RootView).RefreshPoint();
        // Points are refreshed first; with no awards the mask is lowered at once.
        if (LapaActivityModel.Inst.LotteryAward.Count == 0)
        {
            mMask.SetActive(false);
        }
        else
        {
            DelayRun(0.5f, () =>
            {
                // The awards are copied and the model list cleared before display, so the
                // time-over dialog in LapaActivityView does not grant them again.
                var list = new List<AwardData>();
                for (int i = 0; i < LapaActivityModel.Inst.LotteryAward.Count; i++)
                {
                    list.Add(LapaActivityModel.Inst.LotteryAward[i]);
                }
                LapaActivityModel.Inst.LotteryAward.Clear();
                var awardView = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), mTran);

                awardView.ShowAwards(list);
                // Closing the award view re-reads the bag count.
                awardView.CloseCallBack = () =>
                {
                    SetItemCount();
                };
                ((LapaActivityView)RootView).RefreshBox();
                mMask.SetActive(false);
            });
        }
    }

    private void CallLoadEffect(object[] args) 
    {
        // 参考分辨率 最大的UI适配分辨率
        float designWidth = 1280;
        float designHeight = 720;
        // 1280 / 720 gives about 1.778; screens wider than that return without change.
        float designAspect = designWidth / designHeight;
        // 屏幕分辨率
        float nativeWidth = Screen.width;
        float nativeHeight = Screen.height;
        float nativeAspect = nativeWidth / nativeHeight;
        // 如果屏幕分辨率比例比参考比例更大，不调整
        if (nativeAspect > designAspect)
            return;
        // 调整粒子的缩放大小
        ParticleSystem[] effects = transform.GetComponentsInChildren<ParticleSystem>(true);
        //运用数学比例计算关系
        foreach (ParticleSystem effectTemp in effects) {
            // Narrower screens shrink particles by the aspect ratio: 1024x768 gives 1.778 / 1.333
            // = 1.333, so a start size of 1.0 becomes 0.75.
            effectTemp.startSize = effectTemp.startSize / (designAspect / nativeAspect);
        }
    }
}
