/*
 * Shows one selectable reward in a reward picker. InitReward caches the widgets, asks the parent
 * view to build the reward widget under the item root, sets the name from the reward type and
 * starts the item deselected. Each click, on this object or on the built reward widget, toggles
 * selection. That switches the highlight, a quality-coloured frame effect, the scale and the
 * data's Marked flag, then tells the parent view to add or remove this item.
 */
using static Def;
using UnityEngine;

public class SelectRewardsItem : BaseViewWidgets
{
    FUILabel mNameLab;        //名字
    FUIButton mSelectBtn;

    Transform mTransform;
    Transform mItemRoot;        //实例化出来的奖励item的位置

    Transform mHeight;        //选中的高亮状态

    Transform mBuleEffect;    //蓝色外框特效     显示的时候不用每次实例出来    选中的时候显示  不选中的时候不显示
    Transform mPurpleEffect; //紫色外框特效     
    Transform mOrangeEffect;  //橙色外框特效 

    bool mInit = false;

    /// <summary>
    /// Big means selected and Small means not selected; ChangeDisplaySize flips the value after
    /// applying the state.
    /// </summary>
    SizeType mSizeType;

    public AwardData mAwardData;//数据 用来存储是哪个种类

    CommonGetSelectRewardsView mParentView;

    private enum SizeType
    {
        Small = 0,
        Big = 1,
    }

    /// <summary>
    /// 初始化数据 和实例化
    /// </summary>
    private void InitItemData()
    {
        mTransform = transform;
        mSelectBtn = GetComponent<FUIButton>();
        mNameLab = Utils.FindObj<FUILabel>(mTransform, "name");
        mHeight = mTransform.Find("hight");
        mItemRoot = mTransform.Find("item");
        mBuleEffect = mTransform.Find("effect/blue");
        mPurpleEffect = mTransform.Find("effect/purple");
        mOrangeEffect = mTransform.Find("effect/orange");
    }

    /// <summary>
    /// mSelectBtn is only set in InitReward, so InitReward must be called before Start runs.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        mSelectBtn.OnClickCallback = PointerOnClickEvent;
    }
    /// <summary>
    /// 奖励的数据要先赋值给mAwardData 再在里面使用
    /// </summary>
    public void InitReward(AwardData data, CommonGetSelectRewardsView root)
    {
        mAwardData = data;

        mParentView = root;

        // Set to Big so the ChangeDisplaySize call below applies the deselected look and leaves
        // the flag at Small.
        mSizeType = SizeType.Big;

        // Widgets are looked up on every InitReward call. InstanceItem needs mItemRoot and
        // mParentView, which are set by this call and the lines above.
        InitItemData();

        InstanceItem();

        ItemNameShow();

        ChangeDisplaySize();
    }

    /// <summary>
    ///实例化出Item
    /// </summary>
    private void InstanceItem()
    {
        // The parent builds the reward widget and receives this item's click handler, so clicking
        // the inner widget also toggles selection.
        mParentView.InstanceItem(PointerOnClickEvent, mAwardData, mItemRoot);
    }

    /// <summary>
    /// 根据物品的类型 有种类型包含 AwardType中
    /// <see cref="AwardType"/>
    /// </summary>
    private void ItemNameShow()
    {
        string name = string.Empty;
        // Currency types use localized names, while item, hero and card types read the name from
        // their own data. Any other type shows an empty name.
        switch (mAwardData.mAwardType)
        {
            case AwardType.role_money:
                name = Lang.get("goodsResTypeName3");
                break;
            case AwardType.rmb:
                name = Lang.get("goodsResTypeName4");
                break;
            case AwardType.hero_exp:
                name = Lang.get("goodsResTypeName5");
                break;
            case AwardType.arena_money:
                name = Lang.get("goodsResTypeName7");
                break;
            case AwardType.guard_money:
                name = Lang.get("goodsResTypeName8");
                break;
            case AwardType.nebula:
                name = Lang.get("goodsResTypeName10");
                break;
            case AwardType.securities:
                name = Lang.get("goodsResTypeName12");
                break;
            case AwardType.army_money:
                name = Lang.get("goodsResTypeName6");
                break;
            case AwardType.arena_some_money:
                name = Lang.get("goodsResTypeName15");
                break;
            case AwardType.prop:
            case AwardType.stone:
                name = mAwardData.mItemData.baseData.name;
                break;
            case AwardType.hero:
                name = mAwardData.m_heroModelInfo.baseData.name;
                break;
            case AwardType.force_card:
                name = mAwardData.mCardData.DB.Name;
                break;
        }
        mNameLab.setText(name);
    }
    /// <summary>
    ///设置Item的大小  也就是一个框  这个框是否包含了bg+道具  还只有bg
    /// </summary>
    private void ChangeDisplaySize()
    {
        // Applies the state opposite to the current flag and stores it, so each call toggles
        // selection.
        switch (mSizeType)
        {
            case SizeType.Small:
                SelectEffectShow(true);
                mSizeType = SizeType.Big;
                break;
            case SizeType.Big:
                SelectEffectShow(false);
                mSizeType = SizeType.Small;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 关闭选中状态
    /// </summary>
    public void CloseSelectState()
    {
        // Deselects without notifying the parent, unlike a click.
        if (mSizeType == SizeType.Big)
            ChangeDisplaySize();
    }

    /// <summary>
    /// 选中不选中的状态位置 大小不一样反复调用
    /// </summary>
    private void SelectEffectShow(bool isSelect)
    {
        if (isSelect)
        {
            // Only stages 3, 4 and 5 have a frame effect (blue, purple, orange); any other stage
            // shows none.
            int ItemStage = GetRewardStage();
            mBuleEffect.gameObject.SetActive(ItemStage == 3 ? true : false);
            mPurpleEffect.gameObject.SetActive(ItemStage == 4 ? true : false);
            mOrangeEffect.gameObject.SetActive(ItemStage == 5 ? true : false);
        }
        else
        {
            mBuleEffect.gameObject.SetActive(false);
            mPurpleEffect.gameObject.SetActive(false);
            mOrangeEffect.gameObject.SetActive(false);
        }
        // Selection is written to the shared data, and deselected items shrink to 0.9 scale.
        mAwardData.Marked = isSelect;
        mHeight.gameObject.SetActive(isSelect);
        mTransform.localScale = isSelect ? Vector3.one : Vector3.one * 0.9f;
    }
    /// <summary>
    /// 确定标记是什么品质的 亮框
    /// </summary>
    private int GetRewardStage()
    {
        // Starts at 1 so an unlisted type gets no frame. rmb maps to 5, the other currencies map
        // to 4, and items, heroes and cards use quality, star count and card quality.
        int Stage = 1;
        switch (mAwardData.mAwardType)
        {
            case AwardType.role_money:
                Stage = 4;
                break;
            case AwardType.rmb:
                Stage = 5;
                break;
            case AwardType.hero_exp:
                Stage = 4;
                break;
            case AwardType.arena_money:
                Stage = 4;
                break;
            case AwardType.guard_money:
                Stage = 4;
                break;
            case AwardType.nebula:
                Stage = 4;
                break;
            case AwardType.securities:
                Stage = 4;
                break;
            case AwardType.army_money:
                Stage = 4;
                break;
            case AwardType.arena_some_money:
                Stage = 4;
                break;
            case AwardType.prop:
            case AwardType.stone:
                Stage = mAwardData.mItemData.baseData.quality;
                break;
            case AwardType.hero:
                Stage = mAwardData.m_heroModelInfo.star;
                break;
            case AwardType.force_card:
                Stage = mAwardData.mCardData.DB.Quality;
                break;
        }
        return Stage;
    }
    /// <summary>
    /// 点击后的逻辑
    /// </summary>
    /// <param name="go"></param>
    private void PointerOnClickEvent(GameObject go)
    {
        // Toggles first, then reports the new state: Big after the toggle means newly selected and
        // the item is added; otherwise it is removed.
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
