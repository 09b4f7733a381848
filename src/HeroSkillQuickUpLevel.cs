/*
 * Lets the player choose how many levels to raise one skill in a single step, and shows the total
 * gold that choice costs. Start reads count, so InitUpgradeData has to run before it; otherwise
 * the view shows 0/0. InitUpgradeData fills mGlods with running gold totals and sets count from
 * the skill points, the role level and the config table. The buttons and the slider all move the
 * shared index current between 0 and count, and mGlods[current] is the price of that choice.
 * Confirm checks the choice and the player's gold, passes the level count and cost to the parent
 * HeroSkillItem, then closes.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Lorbebex;

public class HeroSkillQuickUpLevel : BaseViewWidgets {

    RoleData roleData;
    SkillData skillData;
    SkillUpConfig skillUpConfig;

    FUIButton mMin;
    FUIButton mSub;
    FUILabel mPercent;
    FUIButton mAdd;
    FUIButton mMax;

    UISlider mSlider;

    FUILabel mGlodNumber;
    FUIButton mConfirm;
    FUIButton mCloseBtn;

    /// <summary>
    /// mGlods[n] is the total gold for raising the skill n levels. The 0 added in Awake makes index
    /// 0 mean no levels, so indexes line up with current.
    /// </summary>
    List<int> mGlods;

    /// <summary>
    /// count is the most levels that can be chosen, and current is the chosen number. The buttons
    /// keep current within 0..count.
    /// </summary>
    int count = 0;
    int current = 0;

    protected override void Awake() {
        base.Awake();
        mGlods = new List<int>();
        mGlods.Add(0);
        Transform upLv = transform.Find("Bg/UpLevel");

        mMin = find<FUIButton>(upLv, "BtnMin");
        mSub = find<FUIButton>(upLv, "BtnSub");
        mPercent = find<FUILabel>(upLv, "percent");
        mAdd = find<FUIButton>(upLv, "BtnAdd");
        mMax = find<FUIButton>(upLv, "BtnMax");

        mSlider = find<UISlider>(upLv, "Slider");
        find<FUILabel>(upLv, "tittle").text = Lang.get("ChooseUpLevel");

        mGlodNumber = find<FUILabel>(transform, "Bg/spend/number");
        mConfirm = find<FUIButton>(transform, "Bg/BtnConfirm");
        mCloseBtn = find<FUIButton>(transform, "closeBtn");
    }

    protected override void Start() {
        base.Start();

        mCloseBtn.OnClickCallback = (GameObject obj) => {
            Close();
        };
        mAdd.OnClickCallback = (GameObject obj) => {
            if (current < count) {
                current += 1;
                UpdatePercentText();
                UpdateSlider();
            }
        };
        mSub.OnClickCallback = (GameObject obj) => {
            if (current > 0) {
                current -= 1;
                UpdatePercentText();
                UpdateSlider();
            }
        };
        mMin.OnClickCallback = (GameObject obj) => {
            current = 0;
            UpdatePercentText();
            UpdateSlider();
        };
        mMax.OnClickCallback = (GameObject obj) => {
            current = count;
            UpdatePercentText();
            UpdateSlider();
        };

        mConfirm.OnClickCallback = (GameObject obj) =>
        {
            // A choice of zero levels is refused before gold is checked, so the parent never
            // receives an empty upgrade.
            if (current < 1) {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("QuickUpLevelZeroHint"));
                return;
            }
            if (UserInfoModel.inst.Gold < mGlods[current]) {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("notEnoughGold"));
                return;
            }
            // The cast assumes ParentView is a HeroSkillItem. The parent first queues the skill
            // with current levels, then applies the gold cost through OnUpgradeSkillLvSuc.
            HeroSkillItem hsFrame = ParentView as HeroSkillItem;
            hsFrame.AddSkillToList(roleData.baseData.Sid, skillData.sid, hsFrame.mSkillTypesStr, current);
            hsFrame.OnUpgradeSkillLvSuc(mGlods[current], current);
            Close();
        };


        mSlider.value = 0.0f;
        mSlider.numberOfSteps = 1;

        EventDelegate.Add(mSlider.onChange, OnSliderChange);

        // Starts at one level, or at zero when no level can be bought.
        current = Math.Min(1, count);
        UpdatePercentText();
        UpdateGlodSpendText();
        UpdateSlider();
    }

    public void InitUpgradeData(SkillData skillData, SkillUpConfig skillConfig, RoleData roleData) {
        this.roleData = roleData;
        this.skillUpConfig = skillConfig;
        this.skillData = skillData;
        int sumGlold = 0;
        int level = skillData.Lv;
        // Each pass adds one level, using at most one per skill point. It stops early when the
        // config has no entry for the next level or when that level needs a higher role level.
        // Example: skill Lv 3, 2 points, consumeGold[2]=100 and consumeGold[3]=150 give mGlods
        // 0,100,250 and count 2.
        for(int i = 0; i < UserInfoModel.inst.SkillPoint; ++i) {
            int index = level - 1;
            if (index >= skillConfig.lvLimit.Length) break;
            int levelLimit = skillConfig.lvLimit[index];
            if (levelLimit > roleData.Lv) break;
            int glodCost = skillConfig.consumeGold[index];
            sumGlold += glodCost;
            mGlods.Add(sumGlold);
            level += 1;
            count++;
        }
    }

    void OnSliderChange() {
        var count = 0f;
        if (mSlider.value >= 0 && mSlider.value <= 1)
            count = mSlider.value;
        // Turns the slider fraction into a whole level count by truncating. The 1.0001 factor
        // keeps float rounding in the slider value from dropping a full step one level short.
        var percent = (int)(count * this.count * 1.0001);
        current = percent;
        UpdatePercentText();
        UpdateGlodSpendText();
    }

    void UpdatePercentText() {
        mPercent.setText((current) + "/" + count);
    }

    void UpdateGlodSpendText() {
        // The cost turns red when the player's gold is below the total for the chosen number of
        // levels.
        if (UserInfoModel.inst.Gold < mGlods[current])
            mGlodNumber.color = Color.red;
        else
            mGlodNumber.color = new Color(95.0f/255f,51.0f/255f,13.0f/255f);
        mGlodNumber.setText(mGlods[current].ToString());
    }

    void UpdateSlider() {
        // The inverse of OnSliderChange. For example, current 2 of count 4 sets the slider to 0.5.
        mSlider.value = current * 1.0f / count;
    }
}
