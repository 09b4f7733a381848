/*
 * Detail popup for one skill, showing its icon, name, required count and tips. The use button is
 * greyed when the model's skill count is below the need. On use, type "1" swaps the content for an
 * effect panel. After 1.5 s it opens a dice widget under the root view with the same config and
 * closes itself.
 */
using UnityEngine;

public class YarnTriggerSkillWidget : BaseViewWidgets
{
    private FUILabel mName;
    private FUILabel mNeed;
    private FUILabel mDesc;
    private FUITexture mIcon;
    private FUIButton mUseBtn;
    private FUIButton mExitBtn;

    private MissYarnSkillConfig mConfig;

    private Transform mContent;
    private Transform mEffectShow;

    protected override void Awake()
    {
        base.Awake();
        mEffectShow = transform.Find("EffectShow");
        mContent = transform.Find("Content");
        mName = find<FUILabel>(mContent, "Name");
        mNeed = find<FUILabel>(mContent, "Need");
        mDesc = find<FUILabel>(mContent, "Desc");
        mIcon = find<FUITexture>(mContent, "icon");
        mUseBtn = find<FUIButton>(mContent, "useBtn");
        mExitBtn = find<FUIButton>(mContent, "exitBtn");
    }

    protected override void Start()
    {
        base.Start();
        mUseBtn.OnClickCallback = OnClickUseSkill;
        mExitBtn.OnClickCallback = OnClickExit;
    }

    public void InitView(MissYarnSkillConfig skill)
    {
        mConfig = skill;
        mIcon.load(mConfig.icon);
        mName.text = mConfig.name;
        mNeed.text = Lang.get("MissYarn_Hint_22", mConfig.need.ToString());
        mDesc.text = mConfig.tips;
        // The grey state only affects appearance. OnClickUseSkill repeats the count check at click
        // time.
        MissYarnModel.inst.SetGrey(MissYarnModel.inst.skillCount < mConfig.need, mUseBtn);
    }

    private void OnClickExit(GameObject go)
    {
        Close();
    }

    private void OnClickUseSkill(GameObject go)
    {
        // A skill whose need exceeds the current count shows a hint instead. Among valid types,
        // only "1" does anything. Other types pass the check silently.
        if (mConfig.need <= MissYarnModel.inst.skillCount)
        {
            switch (mConfig.type)
            {
                case "1":
                    UseDiceSkill();
                    break;
            }
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_21"), Vector3.zero);
        }
    }

    private void UseDiceSkill()
    {
        // Points the effect on the first child of EffectShow/title at the dice skill effect, when
        // that child carries the effect component.
        var _p = mEffectShow.Find("title").GetChild(0).GetComponent<InspectorPlayUIEffect>();
        if (_p != null)
            _p.EffectName = "Gongxihuode/Yarn_Skill_1";
        mContent.gameObject.SetActive(false);
        mEffectShow.gameObject.SetActive(true);
        // The delay lets the effect play before the dice widget replaces this popup. Close runs
        // only after the dice widget is created.
        DelayRun(1.5f, () =>
        {
            YarnDiceWidget dice = GetWidgets<YarnDiceWidget>(ViewInfo.TransfDic["dice"], RootView.transform);
            dice.InitView(mConfig);
            Close();
        });
    }
}
