/*
 * Lets the player choose how many of one experience item to feed into a card, keeping the amount,
 * its label and a slider in step, then sends the choice to the server. InitUpgradeDat stores the
 * item, card and parent view and sets the upper limit; Start wires the buttons and begins at one.
 * Each button press or slider move changes the amount and refreshes the label. Confirm sends the
 * amount through CardAddExp, whose callback updates the bag, the card's experience and level, and
 * the parent view.
 */
using UnityEngine;

public class CardGradeQuickUpLevel : BaseViewWidgets
{
    ItemConfig mItemCfg;
    RoleEquipCard.StrongStarView prentView;
    RoleEquipCard.CardData cardData;
    FUIButton mCloseBtn;

    FUIButton mMin;
    FUIButton mSub;
    FUILabel mPercent;
    FUIButton mAdd;
    FUIButton mMax;
    UISlider mSlider;
    FUIButton mConfirm;


    //数值信息
    private int count = 0;
    /// <summary>
    /// count is the upper limit set by InitUpgradeDat; current is the chosen amount, which the add
    /// and subtract buttons keep between 0 and count.
    /// </summary>
    private int current = 0;

    protected override void Awake()
    {
        base.Awake();
        Transform upLevel = transform.Find("Bg/UpLevel");
        mMin = find<FUIButton>(upLevel, "BtnMin");
        mSub = find<FUIButton>(upLevel, "BtnSub");
        mPercent = find<FUILabel>(upLevel, "percent");
        mAdd = find<FUIButton>(upLevel, "BtnAdd");
        mMax = find<FUIButton>(upLevel, "BtnMax");
        mSlider = find<UISlider>(upLevel, "Slider");
        mConfirm = find<FUIButton>(transform, "Bg/BtnConfirm");
        mCloseBtn = find<FUIButton>(transform, "closeBtn");

        find<FUILabel>(upLevel, "tittle").text = Lang.get("ChooseUseCount");

        find<FUILabel>(transform, "Bg/BtnConfirm/Label").text = Lang.get("ConfirmUse");
        mCloseBtn = find<FUIButton>(transform, "closeBtn");
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = delegate(GameObject obj)
        {
            Close();
        };
        mAdd.OnClickCallback = delegate(GameObject obj)
        {
            if(current < count)
            {
                current++;
                UpdatePercentText();
                UpdateSlider();
            }
        };
        mSub.OnClickCallback = delegate(GameObject obj)
        {
            if (current > 0)
            {
                current--;
                UpdatePercentText();
                UpdateSlider();
            }
        };
        mMin.OnClickCallback = delegate(GameObject obj)
        {
            current = 1;
            UpdatePercentText();
            UpdateSlider();
        };
        mMax.OnClickCallback = delegate(GameObject obj)
        {
            current = count;
            UpdatePercentText();
            UpdateSlider();
        };
        mConfirm.OnClickCallback = delegate(GameObject obj)
        {
            if (current > 0)
            {
                // The server gets the item id and the amount joined by a comma, so item 1001 used
                // 3 times gives "1001,3".
                string strConsume = mItemCfg.id + "," + current;
                GameNetBase.getNet<RoleEquipCardNet>().CardAddExp(cardData.Uid, strConsume, ((uid) =>
                {
                    // On success the used items leave the bag, the card takes the uid the server
                    // returned, and it gains exp per item times the amount (50 exp and 4 items add
                    // 200) before SetLv and the parent refresh.
                    BagModel.inst.RemoveItem(mItemCfg.id, current);
                    cardData.Uid = uid;
                    cardData.Exp += Config.@get<ItemConfig>(mItemCfg.id).exp * current;
                    cardData.SetLv();
                    prentView.LoginStrongData(cardData);
                    prentView.ShowCard(cardData, null, null);
                }));
                // The popup closes as soon as the request is sent, so the success callback runs
                // after this widget has closed.
                Close();
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("UseCountZeroHint"));
            }
            HeroRoleModel.inst.SendGradeUp();
        };

        mSlider.value = 0f;
        mSlider.numberOfSteps = 1;
        EventDelegate.Add(mSlider.onChange, OnSliderChange);
        current = 1;
        UpdatePercentText();
        UpdateSlider();
    }

    //更新文本
    void UpdatePercentText()
    {
        mPercent.setText(current + "/" + count);
    }
    //更新拉条
    void UpdateSlider()
    {
        // Maps the amount onto 0..1, so 3 of 12 gives 0.25.
        mSlider.value = (float)current / count;
    }
    //拉动拉条
    void OnSliderChange()
    {
        float percent = 0;
        if (mSlider.value >= 0 && mSlider.value <= 1)
            percent = mSlider.value;
        // Turns the slider position back into an amount. The 0.001 offset stops a product such as
        // 2.9999 from truncating to 2 when the slider sits on 3 of 7. Out-of-range values count as
        // 0, and only the label is refreshed, not the slider.
        int count = (int)(percent * (this.count * 1.0f) + 0.001f);

        current = count;

        UpdatePercentText();
    }


    //初始化 num ==> 可提升的等级数
    public void InitUpgradeDat(int num, ItemConfig mItemCfg,RoleEquipCard.CardData cardData)
    {
        prentView = (ParentView as RoleEquipCard.StrongStarView);
        this.mItemCfg = mItemCfg;
        this.cardData = cardData;
        int allowanceExp = prentView.CalculateCardExp(cardData.DB.MaxLv) - cardData.Exp;//剩余经验差值
        // num is checked against int.MaxValue / exp first so that num * exp cannot overflow.
        if (num < int.MaxValue / mItemCfg.exp)
        {
            if (num * mItemCfg.exp > allowanceExp)
                count = allowanceExp / mItemCfg.exp + 1;
            else
                count = num;
        }
        else
        {//当可升级数量*经验值溢出是 强制转换成int最大值
            // A num that is too large is clamped to the biggest value whose product still fits an
            // int, and then the same limit rule applies.
            num = int.MaxValue / mItemCfg.exp;
            if (num * mItemCfg.exp > allowanceExp)//如果可升级的等级数过大 就自动尽量使其增加经验值大于突破还需的经验(这样最后一个经验加成可以溢出) 否则按正常值
                count = allowanceExp / mItemCfg.exp + 1;
            else
                count = num;
        }
    }
}
