/*
 * Shows one temple's statues as a rotating carousel. OnRefresh builds or updates one StatueItem
 * per released statue and lays each out from the temple's position and scale arrays. The arrow
 * buttons, horizontal swipes and OnStatueChangePos shift mCurrentNum, and ChangePos then maps
 * every item onto a layout slot around a ring of size mMaxNum, tweening position and scale.
 * Buttons and item clicks are disabled while a move runs and re-enabled when the move tweens
 * complete. OnRefresh must run before any move, because it fills mStatueItemList and sets mMaxNum
 * and mCenterNum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FeteTempleWidgetsView : BaseViewWidgets
{
    private Transform mTrans;
    private FUIButton mLBtn;
    private FUIButton mRBtn;
    private FUIButton mBackBtn;
    private FUIButton mAskBtn;  //规则按钮

    private Transform mUserTitleContent;
    private Transform mStatueContent;

    private FUILabel mName;

    private Transform mPropInfo;

    private Transform mStatueItemTemp;
    private Transform mAddPropTemp;

    private FeteTempleData mData;                       //当前神殿的数据
    private int mCenterNum;                             //滚动列表中，在最中间的列表编号
    private int mCurrentNum;                            //当前最左边的编号
    /// <summary>
    /// After OnRefresh this holds the number of released statues and serves as the ring modulus in
    /// ChangePos.
    /// </summary>
    private int mMaxNum;                                //列表中最大值
    /// <summary>
    /// Holds only released statues, in data order, so its index differs from the data index once a
    /// locked statue has been skipped.
    /// </summary>
    private List<StatueItem> mStatueItemList;
    private AddProp mAddProp;

    private FeteRuleWidgetsView mFeteRuleWidgetsView;
    private Transform mFeteRuleWidgetsViewTemp;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        string prefix = "Content/";
        mLBtn = Utils.FindObj<FUIButton>(mTrans, prefix + "LeftBtn");
        mRBtn = Utils.FindObj<FUIButton>(mTrans, prefix + "RightBtn");
        mBackBtn = Utils.FindObj<FUIButton>(mTrans, prefix + "BackBtn");
        mAskBtn = Utils.FindObj<FUIButton>(mTrans, prefix + "AskBtn");
        mUserTitleContent = Utils.FindObj<Transform>(mTrans, prefix + "UserTitle");
        mStatueContent = Utils.FindObj<Transform>(mTrans, prefix + "StatueContent");
        mName = Utils.FindObj<FUILabel>(mTrans, prefix + "Name");
        mPropInfo = Utils.FindObj<Transform>(mTrans, prefix + "PropInfo");
        // The item and prop objects are kept as templates and cloned later through GetWidgets.
        mStatueItemTemp = ViewInfo.TransfDic["StatueItem"];
        mAddPropTemp = ViewInfo.TransfDic["AddProp"];

        GameObject userTitle = NGUITools.AddChild(mUserTitleContent.gameObject, ViewInfo.TransfDic["UserTitle"].gameObject);
        userTitle.AddComponent<CommonUserTittle>();

        mFeteRuleWidgetsViewTemp = ViewInfo.TransfDic["ask"];
        mStatueItemList = new List<StatueItem>();

        // The view subscribes to a static swipe event here and removes the handler in OnDestroy,
        // so a destroyed view stops receiving swipes.
        GesturesSwipe.onLRSlip += new OnSlip(OnFingerSwipe);
    }

    protected override void Start()
    {
        base.Start();
        mLBtn.OnClickCallback = OnLBtnClick;
        mRBtn.OnClickCallback = OnRBtnClick;
        mBackBtn.OnClickCallback = OnBackBtnClick;
        mAskBtn.OnClickCallback = OnAskBtnClick;
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    /// <summary>
    /// With isRefresh false, the statue children are destroyed and rebuilt. With true, the existing
    /// children are found by their name, which is the data index, and refreshed in place. Both
    /// paths walk the normal statue list and then the re-statue list as one sequence.
    /// </summary>
    public void OnRefresh(FeteTempleData data, bool isRefresh = false)
    {
        mData = data;
        mName.text = mData.BaseData.name;

        if (null == mAddProp)
        {
            // The prop panel is created once and reused on later refreshes.
            mAddProp = GetWidgets<AddProp>(mAddPropTemp, mPropInfo); ;
        }
        mAddProp.OnRefresh(mData.Sid, FeteGodModel.inst.CalcTempleProp(mData), FeteGodModel.inst.FetePropTip_TempleView);

        RoleNeedConfig roleNeedXml = GameConfig.get<RoleNeedConfig>("1");

        int startId = 0;
        int maxStatueDataCount = mData.BaseStatueDataList.Count;
        // Starts as the total statue count and loses one for each statue that is not released.
        mMaxNum = maxStatueDataCount + mData.BaseReStatueDataList.Count;
        int maxOpenCount = maxStatueDataCount + mData.BaseReStatueDataList.Count;   //不要mMaxNum，mMaxNum会变化的

        if (!isRefresh)
        {
            Utils.clearChild(mStatueContent);
            mStatueItemList.Clear();

            while (startId < maxOpenCount)
            {
                FeteStatueData statueData = null;
                if (startId < maxStatueDataCount)
                {
                    statueData = mData.BaseStatueDataList[startId];
                }
                else
                {
                    statueData = mData.BaseReStatueDataList[startId - maxStatueDataCount];
                }

                // Statues not released under the role requirement config get no item, so they take
                // no part in the carousel.
                bool isRelease = FeteGodModel.inst.IsRelease(roleNeedXml, statueData.BaseRoleData.Sid);
                if (!isRelease)
                {
                    mMaxNum--;
                }
                else
                {
                    StatueItem statueItem = GetWidgets<StatueItem>(mStatueItemTemp, mStatueContent);
                    statueItem.name = startId.ToString();
                    statueItem.OnRefresh(statueData, startId, true);
                    //将按钮设置到对应位置
                    statueItem.transform.localPosition = mData.BaseData.posArr[startId];
                    statueItem.transform.localScale = mData.BaseData.sizeArr[startId];
                    mStatueItemList.Add(statueItem);
                    //取到中心位置的layoutIdx信息
                    if (mData.BaseData.sizeArr[startId].x == 1)
                    {
                        mCenterNum = mCurrentNum = startId;
                    }
                }
                startId++;
            }
        }
        else
        {
            while (startId < maxOpenCount)
            {
                FeteStatueData statueData = null;
                if (startId < maxStatueDataCount)
                {
                    statueData = mData.BaseStatueDataList[startId];
                }
                else
                {
                    statueData = mData.BaseReStatueDataList[startId - maxStatueDataCount];
                }

                bool isRelease = FeteGodModel.inst.IsRelease(roleNeedXml, statueData.BaseRoleData.Sid);
                if (!isRelease)
                {
                    mMaxNum--;
                }
                else
                {
                    // Relies on an earlier full build having created a child named after this
                    // index.
                    StatueItem statueItem = mStatueContent.Find(startId.ToString()).GetComponent<StatueItem>();
                    statueItem.OnRefresh(statueData, startId, true);
                }
                startId++;
            }
        }
    }

    //自动更新数据
    private void ChangePos(int currentNum, bool isTween = false, CallBack callBack = null)
    {
        // Stores the requested number on the model as given, before it is wrapped. Each item is
        // then given a slot: the item at mCurrentNum takes layout slot 2 and the rest follow
        // around the ring. For example, with mMaxNum 5 and currentNum -1, mCurrentNum becomes 4,
        // so item 4 takes slot 2, item 0 slot 3, item 1 slot 4, item 2 slot 0 and item 3 slot 1.
        // mMaxNum must be above zero.
        FeteGodModel.inst.FeteTempleViewCurrentNum = currentNum;
        EnableBtns(false);
        // Adding mMaxNum before the modulo keeps a value such as -1 non-negative; this covers
        // values down to -mMaxNum.
        mCurrentNum = (currentNum + mMaxNum) % mMaxNum;

        for (int i = 0; i < mMaxNum; i++)
        {
            int index = (mCurrentNum + i) % mMaxNum;
            int layoutIdx = (2 + i + mMaxNum) % mMaxNum;

            //取到中心位置的layoutIdx信息
            if (mData.BaseData.sizeArr[layoutIdx].x == 1)
            {
                // The item that lands on the slot with x scale 1 becomes the new center.
                mCenterNum = index;
            }
            //不需要动画
            if (!isTween)
            {
                mStatueItemList[index].transform.localScale = mData.BaseData.sizeArr[layoutIdx];
                mStatueItemList[index].transform.localPosition = mData.BaseData.posArr[layoutIdx];
            }
            else
            {
                // Movement is tweened directly. Scaling starts through the onstart hook, which
                // calls OnUpdateScale on this view's object with param1, so both tweens run
                // together for 0.5 seconds.
                Hashtable param1 = new Hashtable();
                param1.Add("btn", mStatueItemList[index].gameObject);
                param1.Add("scale", mData.BaseData.sizeArr[layoutIdx]);

                Hashtable param2 = new Hashtable();
                param2.Add("easetype", iTween.EaseType.linear);
                param2.Add("time", 0.5f);
                param2.Add("position", mData.BaseData.posArr[layoutIdx]);

                param2.Add("onstart", "OnUpdateScale");
                param2.Add("onstartparams", param1);
                param2.Add("onstarttarget", base.gameObject);
                // Each item's move tween reports completion to OnMoveOver, which re-enables input.
                param2.Add("f_oncomplete", new CallBack(OnMoveOver));
                iTween.MoveTo(mStatueItemList[index].gameObject, param2);
            }
        }
        if (null != callBack)
        {
            // The callback is delayed by the same 0.5 seconds as the tweens, so it runs after this
            // step has finished moving.
            SetTimeout.add(0.5f, callBack, true, true);
        }
    }

    //移动完成
    private void OnMoveOver()
    {
        EnableBtns(true);
    }

    /// <summary>
    /// Reached by name from the move tween's onstart hook, this starts a matching 0.5 second linear
    /// scale tween on the item passed in param.
    /// </summary>
    void OnUpdateScale(Hashtable param)
    {
        GameObject btn = (GameObject)param["btn"];
        Vector3 scale = (Vector3)param["scale"];
        Hashtable param2 = new Hashtable();
        param2.Add("scale", scale);
        param2.Add("time", 0.5f);
        param2.Add("easetype", iTween.EaseType.linear);
        iTween.ScaleTo(btn, param2);
    }

    /// <summary>
    /// 启用或关闭按钮
    /// </summary>
    /// <param name="flag"></param>
    private void EnableBtns(bool flag)
    {
        // Item buttons and both arrow colliders are switched together, so no new move can start
        // while a tween is running.
        for (int i = 0, length = mStatueItemList.Count; i < length; i++)
        {
            StatueItem item = mStatueItemList[i];
            item.EnableBtn(flag);
        }
        mLBtn.GetComponent<BoxCollider>().enabled = flag;
        mRBtn.GetComponent<BoxCollider>().enabled = flag;
    }

    private bool mIsChanging = false;

    /// <summary>
    /// 滑动切换 LR
    /// </summary>
    private void OnFingerSwipe(GameObject target, SlipDirection direction, float velocity)
    {
        // Swipes are ignored while the rule view, the statue attribute widget or the buy widget is
        // referenced.
        StatueAttributeWidget smw = (RootView as FeteGodView).StatueAttributeWidget;
        BuyStatueWidget bsw = (RootView as FeteGodView).BuyStatueWidget;
        if (null != mFeteRuleWidgetsView || null != smw || bsw != null)
        {
            return;
        }
        // Only swipes with a velocity of 80 or more count. A left swipe steps the number down and
        // a right swipe steps it up, the reverse of the arrow buttons.
        if (SlipDirection.Left == direction && velocity >= 80f)
        {
            mCurrentNum--;

            ChangePos(mCurrentNum, true);
        }

        if (SlipDirection.Right == direction && velocity >= 80f)
        {
            mCurrentNum++;
            ChangePos(mCurrentNum, true);
        }
    }

    //神像箭头位置
    public void OnStatueChangePos(int index, bool isPlus)
    {
        // Moves one step per call toward the tapped item. A distance of 1, or of mMaxNum - 1
        // across the wrap, needs only one step and ends there. Otherwise the method calls itself
        // again after the 0.5 second move, by which time ChangePos has updated mCenterNum. For
        // example, with mMaxNum 5, center 0 and index 2, the distance is 2, so it steps once and
        // then checks again.
        int dif = Mathf.Abs(index - mCenterNum); //相差的距离

        if (!isPlus)
        {
            mCurrentNum--;
        }
        else
        {
            mCurrentNum++;
        }
        mCurrentNum = (mCurrentNum + mMaxNum) % mMaxNum;

        if (dif <= 1 || dif == mMaxNum - 1)
        {
            ChangePos(mCurrentNum, true);
        }
        else
        {
            ChangePos(mCurrentNum, true, () =>
            {
                OnStatueChangePos(index, isPlus);
            });
        }
    }

    private void CheckChangePos()
    {
    }

    private void OnLBtnClick(GameObject obj)
    {
        // The left button steps the number up.
        mCurrentNum++;

        ChangePos(mCurrentNum, true);
    }

    private void OnRBtnClick(GameObject obj)
    {
        mCurrentNum--;

        ChangePos(mCurrentNum, true);
    }

    private void OnBackBtnClick(GameObject obj)
    {
        Close();
    }

    private void OnAskBtnClick(GameObject obj)
    {
        // Keeping this reference makes OnFingerSwipe ignore swipes.
        mFeteRuleWidgetsView = RootView.GetWidgets<FeteRuleWidgetsView>(mFeteRuleWidgetsViewTemp, ViewInfo.UI_AnimContent.transform);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Removing a new delegate for the same method and target detaches the one added in Awake.
        GesturesSwipe.onLRSlip -= new OnSlip(OnFingerSwipe);
    }
}
