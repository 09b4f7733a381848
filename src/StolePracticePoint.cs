/*
 * Drives one tap target: a ring shrinks from circleRadius toward deadRadius over lifeTime, and a
 * tap is graded by how far the ring has shrunk. InitPoint must run before Update, because Update
 * reads mData. While the model's pauseGame is set, time stops and the ring freezes. The result is
 * sent through GlobalEvent as StolelPracticeClick, and the point then removes itself from the
 * model and destroys its object.
 */
using UnityEngine;


/// <summary>
///  点球点击点
/// </summary>
public class StolePracticePoint : BaseViewWidgets {
    private Transform mTrans;
    private GameObject mObj;
    private Transform mHeightTrans;
    private UIBasicSprite mHeight;
    private Transform mBuleTrans;
    private FUIButton mBlueBtn;
    private UIBasicSprite mBlue;
    private UIWidget mBlueWidget;
    private BoxCollider mBlueBox;
    private float mTime;
    private bool mClick;
    private float mBlueSpeed;
    private float mHeightSpeed;
    private float mBlueRadius;
    private float mHeightRadius;

    private SPPointData mData;
    private StolelPracticeModel mModel;

    protected override void Awake() {
        base.Awake();
        mObj = gameObject;
        mTrans = transform;
        mBuleTrans = mTrans.Find("blue");
        mBlueBtn = mBuleTrans.GetComponent<FUIButton>();
        mBlue = mBuleTrans.GetComponent<UIBasicSprite>();
        mBlueBox = mBuleTrans.GetComponent<BoxCollider>();
        mBlueWidget = mBuleTrans.GetComponent<UIWidget>();
        mHeightTrans = mTrans.Find("hight");
        mHeight = mHeightTrans.GetComponent<UIBasicSprite>();

        mBlueBtn.OnClickCallback = OnClickEvent;

        mClick = false;
        mModel = StolelPracticeModel.inst;
    }

    protected override void Update() {
        base.Update();

        if(mModel.pauseGame) return;    //局部暂停

        mTime += Time.deltaTime;

        // mClick makes the timeout report miss, without sound, only when no tap has already
        // reported a result.
        if(mTime >= mData.lifeTime) {
            if(!mClick) {
                mClick = true;
                DispatchEvent(StolelPracticeView.OnClick.miss, false);
            }
            DestroyMsg();    //未点击
        } else {
            // The speed set in InitPoint makes the radius reach deadRadius at lifeTime. With
            // circleRadius 100, deadRadius 20 and lifeTime 2, the speed is 40 per second, so after
            // 1 second the radius is 60 and the scale is 0.6. The sprite is sized to circleRadius
            // at scale 1.
            mHeightRadius -= (Time.deltaTime * mHeightSpeed);
            mHeightTrans.localScale = (mHeightRadius / mData.baseConfig.circleRadius) * Vector3.one;

            if(mHeight.enabled && mHeightRadius <= mData.baseConfig.perfectRadius) {
                mHeight.enabled = false;
                mBlue.mainTexture = null;
            }

            // The childCount check makes the blue part move under the ring only once; after that
            // it scales with the ring.
            if(mHeightTrans.childCount == 0 && mHeightRadius <= mData.baseConfig.prefabRadius) {
                mBuleTrans.transform.parent = mHeightTrans;
            }
        }
    }

    public void InitPoint(SPPointData data) {
        mTime = 0;
        mData = data;
        mBlueSpeed = 0;
        mBlueRadius = mData.baseConfig.perfectRadius;
        mHeightRadius = mData.baseConfig.circleRadius;
        mHeightSpeed = (mHeightRadius - mData.baseConfig.deadRadius) / mData.lifeTime;

        int size = mData.baseConfig.prefabRadius * 2;
        mBlueWidget.height = size;
        mBlueWidget.width = size;
        mBlueBox.size = new Vector3(size, size, 0f);
         size = ((int)mHeightRadius)*2;
        mHeight.height = size;
        mHeight.width = size;

        mTrans.localPosition = mData.pos;
    }

    private void DestroyMsg() {
        if(mData != null) {
            mModel.ClearPoint(mData);
        }
        Destroy(mObj);
    }

    private void OnClickEvent(GameObject go) {
        if(mClick) return;
        mClick = true;
        DestroyMsg();

        // The grades assume deadRadius < perfectRadius < commonRadius. With 20, 40 and 70, a
        // radius of 50 is good, 30 is perfect and 80 is miss. A radius of 20 or below is dead and
        // is sent without sound.
        if(mHeightRadius <= mData.baseConfig.deadRadius) {
            DispatchEvent(StolelPracticeView.OnClick.dead, false);
        } else if(mHeightRadius > mData.baseConfig.deadRadius && mHeightRadius <= mData.baseConfig.perfectRadius) {
            DispatchEvent(StolelPracticeView.OnClick.perfect);
        } else if(mHeightRadius > mData.baseConfig.perfectRadius && mHeightRadius <= mData.baseConfig.commonRadius) {
            DispatchEvent(StolelPracticeView.OnClick.good);
        } else if(mHeightRadius > mData.baseConfig.commonRadius) {
            DispatchEvent(StolelPracticeView.OnClick.miss);
        }
    }

    /// <summary>
    /// 分发事件
    /// </summary>
    private void DispatchEvent(StolelPracticeView.OnClick type, bool playSound = true) {
        GlobalEvent.dispatch(eEventName.StolelPracticeClick, type, mData, playSound);
    }
}
