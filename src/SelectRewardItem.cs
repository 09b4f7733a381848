/*
 * Shows one selectable reward tile inside SelectRewardWidget. InitReward caches the child nodes,
 * asks the parent widget to build the reward icon, writes the reward's name and puts the tile in
 * its unselected state. Each click toggles between unselected (scaled to 0.9, no glow) and
 * selected (full size, with a highlight and a quality-colored glow). Each toggle keeps the
 * parent's selectItemNum in step and sets Marked on the AwardData so the parent knows what to
 * claim. Trying to select past the parent's canSelectNum shows a tip instead.
 */
using UnityEngine;

public class SelectRewardItem : MonoBehaviour
{
    FUILabel mNameLab;
    FUIButton mSelectBtn;

    Transform mTransform;

    Transform mItemRoot;

    Transform mHeight;
    Transform mBuleEffect;
    Transform mPurpleEffect;
    Transform mOrangeEffect;

    /// <summary>
    /// Small means unselected and Big means selected. ChangeDisplaySize flips from one to the
    /// other.
    /// </summary>
    private enum SizeType
    {
        Small, Big,
    }

    private SizeType mSizeType;
    AwardData mAwardData;

    private SelectRewardWidget mParentView;
    bool mInit = false;
    /// <summary>
    /// Guarded by mInit, so repeated InitReward calls look up the child nodes only once.
    /// </summary>
    private void InitAwake()
    {
        if (mInit)
            return;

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

    /// <summary>
    /// Relies on mSelectBtn set by InitAwake. The widget calls InitReward right after AddComponent,
    /// before Unity runs Start.
    /// </summary>
    void Start()
    {
        mSelectBtn.OnClickCallback = PointerOnClickEvent;
    }

    public void InitReward(AwardData data, SelectRewardWidget root)
    {
        mAwardData = data;
        mParentView = root;
        // Starting at Big lets the ChangeDisplaySize call below flip the tile to Small. So each
        // tile opens unselected, with Marked false, without touching the parent's count.
        mSizeType = SizeType.Big;
        InitAwake();
        InstanceItem();
        ItemNameShow();

        ChangeDisplaySize();
    }

    void InstanceItem()
    {
        mParentView.InstanceItem(mAwardData, mItemRoot);
    }

    /// <summary>
    /// Currency types use localized resource names, and item-like types use their base data name.
    /// Any other type, such as role_exp, leaves the label empty.
    /// </summary>
    void ItemNameShow()
    {
        string nameStr = string.Empty;
        switch (mAwardData.mAwardType)
        {
            case AwardType.role_money:
                nameStr = Lang.get("goodsResTypeName3");
                break;
            case AwardType.rmb:
                nameStr = Lang.get("goodsResTypeName4");
                break;
            case AwardType.hero_exp:
                nameStr = Lang.get("goodsResTypeName5");
                break;
            case AwardType.arena_money:
                nameStr = Lang.get("goodsResTypeName7");
                break;
            case AwardType.guard_money:
                nameStr = Lang.get("goodsResTypeName8");
                break;
            case AwardType.nebula:
                nameStr = Lang.get("goodsResTypeName10");
                break;
            case AwardType.securities:
                nameStr = Lang.get("goodsResTypeName12");
                break;
            case AwardType.army_money:
                nameStr = Lang.get("goodsResTypeName6");
                break;
            case AwardType.arena_some_money:
                nameStr = Lang.get("goodsResTypeName15");
                break;
            case AwardType.prop:
                nameStr = mAwardData.mItemData.baseData.name;
                break;
            case AwardType.stone:
                nameStr = mAwardData.m_stoneInfo.baseData.name;
                break;
            case AwardType.hero:
                nameStr = mAwardData.m_heroModelInfo.baseData.name;
                break;
            case AwardType.force_card:
                nameStr = mAwardData.mCardData.DB.Name;
                break;
        }
        mNameLab.text = nameStr;
    }

    /// <summary>
    /// Only clicks pass changeCount true, so the initial flip in InitReward does not change
    /// selectItemNum. Each counted change also refreshes the parent's confirm button.
    /// </summary>
    void ChangeDisplaySize(bool changeCount = false)
    {
        switch (mSizeType)
        {
            case SizeType.Small:
                SelectEffectShow(true);
                mSizeType = SizeType.Big;
                if (changeCount)
                {
                    ++mParentView.selectItemNum;
                    mParentView.ChangeSelectBtnState();
                }
                break;
            case SizeType.Big:
                SelectEffectShow(false);
                mSizeType = SizeType.Small;
                if (changeCount)
                {
                    --mParentView.selectItemNum;
                    mParentView.ChangeSelectBtnState();
                }
                break;
        }
    }

    /// <summary>
    /// SelectRewardWidget reads Marked when collecting the chosen rewards, so it is set here
    /// together with the visual state.
    /// </summary>
    void SelectEffectShow(bool isSelect)
    {
        if (isSelect)
        {
            int aType = GetRewardStage();
            mBuleEffect.gameObject.SetActive(aType == 3);
            mPurpleEffect.gameObject.SetActive(aType == 4);
            mOrangeEffect.gameObject.SetActive(aType == 5);
        }
        else
        {
            mBuleEffect.gameObject.SetActive(false);
            mPurpleEffect.gameObject.SetActive(false);
            mOrangeEffect.gameObject.SetActive(false);
        }
        mAwardData.Marked = isSelect;
        mHeight.gameObject.SetActive(isSelect);
        mTransform.localScale = isSelect ? Vector3.one : Vector3.one * 0.9f;
    }
    
    /// <summary>
    /// Stages 3, 4 and 5 pick the blue, purple and orange glow; the default 1, or any other value,
    /// shows none. For example, a prop of quality 4 glows purple, while rmb and force_card always
    /// glow orange.
    /// </summary>
    int GetRewardStage()
    {
        int type = 1;
        switch (mAwardData.mAwardType)
        {
            case AwardType.role_money:
                type = 4;
                break;
            case AwardType.rmb:
                type = 5;
                break;
            case AwardType.hero_exp:
                type = 4;
                break;
            case AwardType.arena_money:
                type = 4;
                break;
            case AwardType.guard_money:
                type = 4;
                break;
            case AwardType.nebula:
                type = 4;
                break;
            case AwardType.securities:
                type = 4;
                break;
            case AwardType.army_money:
                type = 4;
                break;
            case AwardType.arena_some_money:
                type = 4;
                break;
            case AwardType.prop:
                type = mAwardData.mItemData.baseData.quality;
                break;
            case AwardType.stone:
                type = mAwardData.m_stoneInfo.baseData.quality;
                break;
            case AwardType.hero:
                type = mAwardData.m_heroModelInfo.baseData.originalStage;
                break;
            case AwardType.force_card:
                type = 5;//默认是SSR
                break;
        }

        return type;
    }

    /// <summary>
    /// Only new selections are blocked at the limit. With canSelectNum 2 and two tiles picked, a
    /// third tile shows the max tip, but a picked tile can still be deselected.
    /// </summary>
    void PointerOnClickEvent(GameObject go)
    {
        if (mSizeType == SizeType.Small && mParentView.selectItemNum >= mParentView.canSelectNum)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Activity_selectNumMax", mParentView.canSelectNum.ToString()));
            Log.l("====================>>可选个数已满");
            return;
        }
        ChangeDisplaySize(true);
    }
}
