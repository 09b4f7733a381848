/*
 * Fills one skill tooltip whose prefab holds three alternative layouts under Content/0, Content/1
 * and Content/2, and shows only the layout that matches the requested type. Each SetSkillTipsView
 * call raises the panel depth when a hero tip is open, hides all three layouts, points the shared
 * label and icon fields at the chosen layout's widgets, and writes the skill's name, description
 * and extras into them. Update hides the whole tip on the first frame in which no key or mouse
 * button is held.
 */
using UnityEngine;

public class SkillTipsView : MonoBehaviour {

	/// <summary>
	/// These widget fields are re-pointed on every call to the layout just shown, so between calls
	/// they belong to whichever type was used last.
	/// </summary>
	FUILabel mDesLabel;
	FUILabel mNameLabel;
    FUILabel mAwakeDes;
    FUILabel mTalentDes;
    FUITexture mIcon;

    Transform mTransform;
    UIPanel mPlanel;

    /// <summary>
    /// Base height of the type 2 background, read once from the prefab; 0 means it has not been
    /// captured yet.
    /// </summary>
    int bgHeight;

    void Awake() {
        mTransform = transform;
        mPlanel = GetComponent<UIPanel>();
    }

    public void AutoDepth() {
        if (BaseView.getView<HeroTipsView>() != null) 
        {
            // The panel is lifted to a fixed depth only while a HeroTipsView is open; otherwise
            // depths stay as the prefab set them.
            mPlanel.depth = 196605;

            UIPanel[] childPlanel = mPlanel.GetComponentsInChildren<UIPanel>();

            if (childPlanel != null)
            {
                // GetComponentsInChildren also returns this object's own panel, which is skipped;
                // the others get consecutive depths, so two child panels become depth+1 and
                // depth+2.
                int offset = 1;
                for (int i = 0; i < childPlanel.Length; ++i)
                {
                    if (childPlanel[i] == mPlanel) continue;
                    childPlanel[i].depth = mPlanel.depth + offset++;
                }
            }
        }
    }

    /// <summary>
    /// Sets the skill tips view.
    /// </summary>
    /// <param name="skillInfo">Skill info.</param>
    public void SetSkillTipsView(SkillConfig skillInfo, int _type = 0, string showNumMsg = null) {
        AutoDepth();

        GameObject go = mTransform.Find("Content/0").gameObject;
        GameObject go1 = mTransform.Find("Content/1").gameObject;
        GameObject go2 = mTransform.Find("Content/2").gameObject;
        // All three layouts are hidden first, so a _type other than 0, 1 or 2 leaves them all
        // hidden and nothing filled.
        go.SetActive(false);
        go1.SetActive(false);
        go2.SetActive(false);

        if (_type == 0)
        {
            go.SetActive(true);
            mDesLabel = Utils.FindObj<FUILabel>(mTransform, "Content/0/DesContainer/DesLabel");
            mNameLabel = Utils.FindObj<FUILabel>(mTransform, "Content/0/TitleContent/NameLabel");
            mIcon = Utils.FindObj<FUITexture>(mTransform, "Content/0/TitleContent/Icon");

            FUILabel useCount = Utils.FindObj<FUILabel>(mTransform, "Content/0/TitleContent/UseCount");
            // The use-count line appears only for a non-empty showNumMsg, as a localized prefix
            // followed by the message.
            if (!string.IsNullOrEmpty(showNumMsg))
            {
                useCount.gameObject.SetActive(true);
                useCount.setText(Lang.get("ScriptLang_491") + showNumMsg);
            }
            else
            {
                useCount.gameObject.SetActive(false);
            }

            mIcon.load(skillInfo.icon);
            mNameLabel.text = skillInfo.name;
            mDesLabel.text = skillInfo.desc;
        }
        else if (1 == _type)
        {
            go1.SetActive(true);
            mDesLabel = mTransform.Find("Content/1/DesContainer/DesLabel").GetComponent<FUILabel>();
            mNameLabel = mTransform.Find("Content/1/TitleContent/NameLabel").GetComponent<FUILabel>();
            mIcon = mTransform.Find("Content/1/TitleContent/Icon").GetComponent<FUITexture>();
            // Layout 1 never shows the icon.
            mIcon.gameObject.SetActive(false);
            mAwakeDes = mTransform.Find("Content/1/DesContainer/AwakeDes").GetComponent<FUILabel>();

            string awakeDesStr = "";
            string awakeEffect = "";

            // The awakening line stays empty unless role data is present, its awakening config
            // exists with Enable equal to "1", and that config has a description for this skill.
            if (HeroRoleModel.inst.mRoleData != null)
            {
                RoleAwakeningSkillConfig awakeConfigData = GameConfig.get<RoleAwakeningSkillConfig>(HeroRoleModel.inst.mRoleData.Sid);

                if (awakeConfigData != null && awakeConfigData.Enable == "1")
                {
                    awakeEffect = awakeConfigData.GetSkillDescBySkillId(skillInfo.id);

                    if (!awakeEffect.IsNullOrEmpty())
                    {
                        awakeDesStr = Lang.get("Awakening_Effect_HandBook_Awaken", awakeEffect);
                    }
                }
            }

            mNameLabel.text = skillInfo.name;
            mDesLabel.text = skillInfo.desc;
            mAwakeDes.text = awakeDesStr;

            mTalentDes = mTransform.Find("Content/1/DesContainer/TalentDes").GetComponent<FUILabel>();
            mTalentDes.text = string.Empty;

            // Tier configs are looked up by the hero's Sid joined with each tier string; the first
            // tier whose old skill id equals this skill supplies the talent text, and later tiers
            // are not checked.
            if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.RoleTalent))
            {
                string[] level = HandBookModel.s_instance.m_currentClickedHero.talentTier;
                for (int i = 0; i < level.Length; ++i)
                {
                    RoleTalentTierConfig config = GameConfig.get<RoleTalentTierConfig>(HandBookModel.s_instance.m_currentClickedHero.Sid + level[i]);
                    if (config.oldSkillId == skillInfo.id)
                    {
                        TalentSkillConfig talent_config = GameConfig.get<TalentSkillConfig>(config.newSkillId);
                        string _des = talent_config.desc;
                        mTalentDes.text = Lang.get("Talent_Hint_30", _des);
                        break;
                    }
                }

            }      
        }
        else if (2 == _type)
        {
            go2.SetActive(true);
            UISprite bg = Utils.FindObj<UISprite>(
                mTransform,
                "Content/" + _type + "/BackGround");
            // Capturing the base height only once keeps repeated calls from stacking: with a base
            // of 100 and a description 60 high the background becomes 160, and a later 40-high
            // description gives 140, not 200.
            if (bgHeight <= 0)
                bgHeight = bg.height;

            mDesLabel = Utils.FindObj<FUILabel>(
                mTransform,
                "Content/" + _type + "/DesLabel");
            mNameLabel = Utils.FindObj<FUILabel>(
                mTransform,
                "Content/" + _type + "/TitleContent/NameLabel");
            mIcon = Utils.FindObj<FUITexture>(
                mTransform,
                "Content/" + _type + "/TitleContent/Icon");

            FUILabel useCount = Utils.FindObj<FUILabel>(
                mTransform,
                "Content/" + _type + "/TitleContent/UseCount");
            if (!string.IsNullOrEmpty(showNumMsg))
            {
                useCount.gameObject.SetActive(true);
                useCount.setText(Lang.get("ScriptLang_491") + showNumMsg);
            }
            else
            {
                useCount.gameObject.SetActive(false);
            }

            mIcon.load(skillInfo.icon);
            mNameLabel.text = skillInfo.name;
            mDesLabel.text = skillInfo.desc;
            bg.height = bgHeight + mDesLabel.height;
        }
    }

    void Update() 
    {
        if (this.gameObject.activeSelf)
        {
            // Input.anyKey also covers mouse buttons, so the tip stays up only while some key or
            // button is held.
            if (Input.anyKey == false)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
