/*
 * Skill icon button on the yarn view. InitView loads the config's icon and greys the button when
 * the skill is not open. A click shows a hint for the first blocking condition it finds. Only an
 * open skill, with no move in progress and no pending trigger, opens the trigger-skill widget on
 * the root view.
 */
using UnityEngine;

public class YarnSkill : BaseViewWidgets
{
    private FUITexture mIconTex;
    private FUIButton mBtn;

    private MissYarnModel mModel;

    private MissYarnSkillConfig mConfig;

    protected override void Awake()
    {
        base.Awake();
        mIconTex = find<FUITexture>(transform, "icon");
        mBtn = find<FUIButton>(transform, "icon");
        // Caches the shared model, whose move and trigger flags gate clicks.
        mModel = MissYarnModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        mBtn.OnClickCallback = OnClickEvent;
    }

    public void InitView(MissYarnSkillConfig skill)
    {
        mConfig = skill;
        mIconTex.load(mConfig.icon);
        // An open value of zero or less means locked, and is shown greyed.
        SetGrey(mConfig.open <= 0);
    }

    private void SetGrey(bool grey)
    {
        if (grey)
        {
            if (mIconTex.color != Color.black)
            {
                mBtn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            }
        }
        else
        {
            if (mIconTex.color != Color.white)
            {
                mBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            }
        }
    }

    private void OnClickEvent(GameObject go)
    {
        // The checks run in order and only the first match shows a hint: locked, then moving, then
        // an unresolved trigger event.
        if (mConfig.open <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_42"), Vector3.zero);
        }
        else if (mModel.isMove)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_34"), Vector3.zero);
        }
        else if (mModel.lastTriggerType != MYEventData.EventType.None)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_19"), Vector3.zero);
        }
        else if(mConfig != null)
        {
            ((MissYarnView)RootView).OpenTriggerSkillWidget(mConfig);
        }
    }
}
