/*
 * Drives one slot in a garment star row, either a piece stage (small) or an upgrade condition.
 * GetObj must run first: it caches the slot's children and hooks up the press and click handlers.
 * UpdateData stores the lock, small, index and target flags, and SetShow sets the sprites, tip
 * labels and the lock or effect; slot indices from 7 upward map to the stole config's conditionId
 * array. Pressing shows the tip for small slots and for locked condition slots; clicking acts only
 * on condition slots, opening the fight tip for the target slot.
 */
using UnityEngine;

/// <summary>
/// 衣服制作
/// </summary>
public class ClothZhiZuo
{
    public Transform mTrans;
    UISprite mSprite;
    GameObject mPoint;
    GameObject mTip;
    FUIButton mBtn;
    GameObject mGuang;
    UISlider mSlider;

    /// <summary>
    /// One-based slot index; small slots show it as the stage number, and condition slots use index
    /// - 7.
    /// </summary>
    int mConditionIndex;
    bool mIsLock = true;
    bool mIsSmall = true;
    bool mIsShowPoint = false;
    ClothModel mModel;
    StoleOpenConditionConfig mStoleOpenConditionConfig = null;
    ClothView mClothView;

    public ClothZhiZuo(ClothView clothView)
    {
        mClothView = clothView;
    }

    /// <summary>
    /// 获取物体
    /// </summary>
    public void GetObj(Transform trans)
    {
        mTrans = trans;
        mSprite = Utils.FindObj<UISprite>(mTrans, "Sprite");
        mPoint = mTrans.Find("Point").gameObject;
        mSlider = Utils.FindObj<UISlider>(mTrans, "Slider");
        mTip = mTrans.Find("Tip").gameObject;
        mBtn = Utils.FindObj<FUIButton>(mTrans, "Sprite");
        // Guang is optional; UpdateData hides it only when it is present.
        if (mTrans.Find("Guang"))
            mGuang = mTrans.Find("Guang").gameObject;
        mModel = ClothModel.Inst;
        mBtn.onPressCallBack = OnBtnPress;
        mBtn.OnClickCallback = OnBtnClick;
    }

    /// <summary>
    /// isLock-是否锁住 isSmall-是否是小星 conditionIndex-条件下标
    /// </summary>
    public void UpdateData(bool isLock, bool isSmall, int conditionIndex, bool isShowPoint = false)
    {
        // Reactivates the slot and hides the point, tip and glow, so SetShow starts from a known
        // state.
        mTrans.gameObject.SetActive(true);
        mIsLock = isLock;
        mIsSmall = isSmall;
        mConditionIndex = conditionIndex;
        mIsShowPoint = isShowPoint;
        mPoint.gameObject.SetActive(false);
        mTip.gameObject.SetActive(false);
        if (mGuang != null)
            mGuang.gameObject.SetActive(false);
        SetShow();
    }
    /// <summary>
    /// 刷新
    /// </summary>
    void SetShow()
    {
        // Slot 7 maps to condition 0; slot 8 gives idx 1, whose title uses the number 2. Small
        // slots give a negative idx, so no config is read for them.
        int idx = mConditionIndex - 7;

        if (idx > -1 && idx < mModel.MStoleConfig().conditionId.Length)
        {
            mStoleOpenConditionConfig = Config.get<StoleOpenConditionConfig>(mModel.MStoleConfig().conditionId[idx]);
        }
        UILabel mLabel1 = Utils.FindObj<UILabel>(mTip.transform, "Label1");
        UILabel mLabel2 = Utils.FindObj<UILabel>(mTip.transform, "Label2");
        UILabel mLabel3 = Utils.FindObj<UILabel>(mTip.transform, "Label3");
        //以前老的小关id，不需要条件指引，点击回调到碎片合成界面
        if (mIsSmall)
        {
            mLabel1.text = Lang.get("OtherResHeroRoleWidgets_tips55");
            mLabel2.text = Lang.get("ScriptLang_247") + mConditionIndex + Lang.get("ScriptLang_244");
            // Locked piece stages show the not-done text and the inactive sprite; unlocked ones
            // show the done text and the active sprite. Both the sprite and the button's normal
            // sprite change, so press states match.
            if (mIsLock)
            {
                mLabel3.text = Lang.get("tips_notSuccess2");
                mLabel3.color = new Color(246f/255f, 41f/255f, 41f/255f);
                mSprite.spriteName = "cloth_unActive";
                mBtn.normalSprite = "cloth_unActive";
            }
            else
            {
                mLabel3.text = Lang.get("tips_success");
                mLabel3.color = new Color(18f/255f, 213f/255f, 69f/255f);
                mSprite.spriteName = "cloth_active";
                mBtn.normalSprite = "cloth_active";
            }
        }
        //新的星级条件指引，回调到条件指引界面
        else
        {
            if (mIsLock)
            {
                // The lock icon starts hidden and comes back only for locked slots that are not
                // the target; the target shows the loaded effect instead.
                mSprite.transform.Find("Lock").gameObject.SetActive(false);

                mLabel1.text = Lang.get("StoleTip2", GameUtils.NumConvertChinese(idx + 1));
                if (mStoleOpenConditionConfig != null)
                {
                    mLabel2.text = mStoleOpenConditionConfig.Des;
                }
                mLabel3.text = Lang.get("OtherResHeroRoleWidgets_tips58");
                mSprite.spriteName = "cloth_222";
                mBtn.normalSprite = "cloth_222";
				
                //激活特效
                if (mIsShowPoint)
                {
                    LoadActivedEffect(mTrans);
                }
                else
                {
                    mSprite.transform.Find("Lock").gameObject.SetActive(true);
                    if (mTrans.Find("point2"))
                    {
                        // Removes any effect from an earlier refresh when the slot is no longer
                        // the target.
                        GameObject.Destroy(mTrans.Find("point2").gameObject);
                    }
                }

            }
            else
            {
                mSprite.transform.Find("Lock").gameObject.SetActive(false);
                if (mTrans.Find("point2"))
                {
                    GameObject.Destroy(mTrans.Find("point2").gameObject);
                }
                // Passed condition slots hide the lock and remove the effect.
                mSprite.spriteName = "cloth_111";
                mBtn.normalSprite = "cloth_111";
            }
        }
    }
    /// <summary>
    /// 加载解锁时的特效
    /// </summary>
    /// <param name="obj">Object.</param>
    private void LoadActivedEffect(Transform obj)
    {
        // Drops the previous effect so repeated refreshes keep only one; the new one is named
        // point2 so later calls can find it.
        if (obj.Find("point2"))
        {
            GameObject.Destroy(obj.Find("point2").gameObject);
        }

        // SetParent with false keeps the loaded effect's local transform values under the slot;
        // its scale is then set to 1.2.
        GameObject effect = mClothView.Loader.getUIEffect("MicrocosmGanJuePoint2/MicrocosmGanJuePoint2").gameObject;
        effect.transform.SetParent(obj, false);
        effect.name = "point2";
        effect.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
    }

    /// <summary>
    /// 长按回调
    /// </summary>
    void OnBtnPress(GameObject obj, bool isPressed)
    {
        //小星
        if (mIsSmall)
        {
            // The tip is visible only while the slot is held down.
            mTip.gameObject.SetActive(isPressed);
        }
        else
        {
            //条件分支
            if (mIsLock)
            {
                // Passed condition slots show no tip on press.
                mTip.gameObject.SetActive(isPressed);
            }
        }
    }

    /// <summary>
    /// 按钮回调
    /// </summary>
    void OnBtnClick(GameObject obj)
    {
        // Small slots ignore clicks.
        if (!mIsSmall)
        {
            if (mIsShowPoint)
            {
                if (mStoleOpenConditionConfig != null)
                {
                    // The target slot opens the fight tip with its zero-based condition index;
                    // without a config, a hint tip appears instead.
                    mClothView.ShowClothFightTipView(mStoleOpenConditionConfig, mConditionIndex - 7);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_challengeTip"), Vector3.zero);
                }
            }
            else
            {
				// Locked slots that are not the target do nothing; passed ones show the
				// already-challenged tip.
				if (!mIsLock)
				{
		            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_hasChallenged"), Vector3.zero);
				}
            }
        }
    }

    /// <summary>
    /// 设置进度条
    /// </summary>
    public void SetSlider(bool flag, float value)
    {
        // Does nothing when the slot has no slider; otherwise it shows or hides the slider and
        // sets its value.
        if (mSlider != null)
        {
            mSlider.gameObject.SetActive(flag);
            mSlider.value = value;
        }
    }
	
}
