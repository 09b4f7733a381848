/*
 * Shows one selectable reward inside a RegressionSelectRewardWidget. InitReward caches nodes once,
 * asks the parent widget to build the icon, sets the name and starts unselected. Each click
 * toggles between two states. Selected means full scale, highlight, quality effect and
 * AwardData.Marked true. Unselected means 0.9 scale with none of these. The click then reports the
 * change to the parent through AddToSelectAward or CloseToSelectAward.
 */
using UnityEngine;

public class RegressionSelectRewardItem : MonoBehaviour 
{
    private bool mInit = false;

    private FUILabel mNameLab;
    private FUIButton mSelectBtn;
    private Transform mTransform;

    private Transform mItemRoot;
    private Transform mHeight;
    private Transform mBuleEffect;
    private Transform mPurpleEffect;
    private Transform mOrangeEffect;

    private enum SizeType
    {
        Small = 0,
        Big = 1,
    }
    /// <summary>
    /// Big means selected and Small means unselected.
    /// </summary>
    private SizeType mSizeType;

    private AwardData mAwardData;
    private RegressionSelectRewardWidget mParentView;

    
    private void InitAwake()
    {
        // Runs once, so repeated InitReward calls reuse the cached nodes.
        if (mInit) return;

        mInit = true;

        mTransform = transform;
        mSelectBtn = mTransform.GetComponent<FUIButton>();
        mNameLab = Utils.FindObj<FUILabel>(mTransform, "name");
        mHeight = mTransform.Find("hight");

        mItemRoot = mTransform.Find("item");
        mBuleEffect = mTransform.Find("effect/blue");
        mPurpleEffect = mTransform.Find("effect/purple");
        mOrangeEffect = mTransform.Find("effect/orange");
    }

    void Start()
    {
        // Uses mSelectBtn cached by InitAwake, so InitReward must run before this component's
        // first frame.
        mSelectBtn.OnClickCallback = PointerOnClickEvent;
    }

    public void InitReward(AwardData data, RegressionSelectRewardWidget root)
    {
        mAwardData = data;
        mParentView = root;
        // Set to Big so the ChangeDisplaySize call below flips it to Small and shows the
        // unselected look.
        mSizeType = SizeType.Big;
        
        InitAwake();

        InstanceItem();

        ItemNameShow();

        ChangeDisplaySize();
    }
    
    private void InstanceItem()
    {
        mParentView.InstanceItem(mAwardData, mItemRoot);
    }

    private void ItemNameShow()
    {
        string name = string.Empty;
        // Currency types get a fixed localised name, props and stones their item name, and heroes
        // their hero name; any other type leaves the label empty.
        switch (mAwardData.mAwardType)
        {
            case AwardType.role_money:
                name = Lang.get("goodsResTypeName3"); break;
            case AwardType.rmb:
                name = Lang.get("goodsResTypeName4"); break;
            case AwardType.hero_exp:
                name = Lang.get("goodsResTypeName5"); break;
            case AwardType.arena_money:
                name = Lang.get("goodsResTypeName7"); break;
            case AwardType.guard_money:
                name = Lang.get("goodsResTypeName8"); break;
            case AwardType.nebula:
                name = Lang.get("goodsResTypeName10"); break;
            case AwardType.securities:
                name = Lang.get("goodsResTypeName12"); break;
            case AwardType.army_money:
                name = Lang.get("goodsResTypeName6"); break;
            case AwardType.arena_some_money:
                name = Lang.get("goodsResTypeName15"); break;
            case AwardType.prop:
            case AwardType.stone:
                name = mAwardData.mItemData.baseData.name; break;
            case AwardType.hero:
                name = mAwardData.m_heroModelInfo.baseData.name; break;
        }
        mNameLab.text = name;
    }

    private void ChangeDisplaySize()
    {
        // Flips the state and shows the matching look: Small becomes Big with effects on, and Big
        // becomes Small with effects off.
        switch(mSizeType)
        {
            case SizeType.Small:
                SelectEffectShow(true);
                mSizeType = SizeType.Big;
                break;
            case SizeType.Big:
                SelectEffectShow(false);
                mSizeType = SizeType.Small;
                break;
        }
    }

    /// <summary>
    /// Deselects without notifying the parent, unlike a click; an item that is already unselected
    /// is left alone.
    /// </summary>
    public void CloseSelectState()
    {
        if (mSizeType == SizeType.Big)
            ChangeDisplaySize();
    }


    private void SelectEffectShow(bool isSelect)
    {
        if(isSelect)
        {
            // Stage 3 shows the blue effect, 4 purple and 5 orange; any other stage shows none.
            int stage = GetRewardStage();
            mBuleEffect.gameObject.SetActive(stage == 3);
            mPurpleEffect.gameObject.SetActive(stage == 4);
            mOrangeEffect.gameObject.SetActive(stage == 5);
        }
        else
        {
            mBuleEffect.gameObject.SetActive(false);
            mPurpleEffect.gameObject.SetActive(false);
            mOrangeEffect.gameObject.SetActive(false);
        }
        // Records the selection on the AwardData.
        mAwardData.Marked = isSelect;
        mHeight.gameObject.SetActive(isSelect);
        mTransform.localScale = isSelect ? Vector3.one : Vector3.one * 0.9f;
    }

    private int GetRewardStage()
    {
        // Currencies rank 4, except rmb at 5. Props and stones use their item quality, heroes
        // their originalStage, and other types default to 1.
        int result = 1;
        switch (mAwardData.mAwardType)
        {
            case AwardType.role_money:
                result = 4; break;
            case AwardType.rmb:
                result = 5; break;
            case AwardType.hero_exp:
                result = 4; break;
            case AwardType.arena_money:
                result = 4; break;
            case AwardType.guard_money:
                result = 4; break;
            case AwardType.nebula:
                result = 4; break;
            case AwardType.securities:
                result = 4; break;
            case AwardType.army_money:
                result = 4; break;
            case AwardType.arena_some_money:
                result = 4; break;
            case AwardType.prop:
            case AwardType.stone:
                result = mAwardData.mItemData.baseData.quality; break;
            case AwardType.hero:
                result = mAwardData.m_heroModelInfo.baseData.originalStage; break;
        }
        return result;
    }

    private void PointerOnClickEvent(GameObject go)
    {
        // Toggles first, so the check below sees the new state.
        ChangeDisplaySize();
        if (mSizeType == SizeType.Big)
        {
            mParentView.AddToSelectAward(this);
        }
        else
        {
            mParentView.CloseToSelectAward(this);
        }
    }
}
