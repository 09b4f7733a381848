/*
 * Shows a popup for one hero taken from RoleConfig. SetData looks up the role and derives its two
 * skill ids from the hero id. It picks a blue or yellow theme from bgHuaWen, fills in the name,
 * description and corner and position sprites, loads the portrait and microcosm image, plays the
 * given voice clip and adds two skill rows under a UITable. isBlue is set in SetData and read by
 * InitSkillData, so the theme is settled before any row is built. Clicking the mask unpauses the
 * battle and closes the view.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossShowView : BaseViewWidgets {
    private Transform mTransform;

    private FUIButton m_mask;

    private FUITexture m_bg;
    private FUITexture m_bgCircle;
    private FUITexture m_bgCircleOut;
    private FUILabel m_heroName;
    private FUILabel m_propertyDesc;
    private UISprite m_propertyType;
    private UISprite m_heroPos;

    private FUILabel m_heroDesc1;
    private FUILabel m_heroDesc2;

    private UISprite m_line1;
    private UISprite m_line2;
    private UISprite m_line3;

    private FUITexture m_heroIcon;
    private FUITexture m_heroMicro;
    private GameObject m_heroSkillRoot;
    private GameObject m_skillItem;

    /// <summary>
    /// Every widget is cached by a fixed hierarchy path, so a renamed node makes Find return null
    /// and the GetComponent call on it throw here.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        mTransform = transform;

        m_mask = mTransform.Find("Mask").GetComponent<FUIButton>();

        m_bg = mTransform.Find("bg/bg").GetComponent<FUITexture>();
        m_bgCircle = mTransform.Find("bg/bg_circle").GetComponent<FUITexture>();
        m_bgCircleOut = mTransform.Find("bg/bg_circleOut").GetComponent<FUITexture>();
        m_heroName = mTransform.Find("heroInfo/name").GetComponent<FUILabel>();
        m_propertyDesc = mTransform.Find("heroInfo/property").GetComponent<FUILabel>();
        m_propertyType = mTransform.Find("heroInfo/property/property").GetComponent<UISprite>();
        m_heroPos = mTransform.Find("heroInfo/property/pos").GetComponent<UISprite>();
        m_heroDesc1 = mTransform.Find("heroInfo/desc1").GetComponent<FUILabel>();
        m_heroDesc2 = mTransform.Find("heroInfo/desc2").GetComponent<FUILabel>();
        m_line1 = mTransform.Find("heroInfo/lines/line1").GetComponent<UISprite>();
        m_line2 = mTransform.Find("heroInfo/lines/line2").GetComponent<UISprite>();
        m_line3 = mTransform.Find("heroInfo/lines/line3").GetComponent<UISprite>();
        m_heroIcon = mTransform.Find("heroInfo/iconRoot/icon").GetComponent<FUITexture>();
        m_heroMicro = mTransform.Find("heroInfo/micro").GetComponent<FUITexture>();
        m_heroSkillRoot = mTransform.Find("heroInfo/skills/Table").gameObject;
        m_skillItem = mTransform.Find("heroInfo/skillItem").gameObject;
    }

    protected override void Start() {
        base.Start();
        // Hooked up in Start, after base.Start has run.
        m_mask.OnClickCallback = OnCloseClick;
    }

    private void OnCloseClick(GameObject go) {
        // Resumes the battle before closing; this view never pauses it itself.
        BattleSceneManager.inst.Pause(false, true);
        Close();
    }

    public void SetData(string heroId,string rolesay) {
        var roleCon = GameConfig.get<RoleConfig>(heroId);
        // Skill ids come from string concatenation: hero "1001" gives "10011" and "10012".
        string skillld1 = heroId + "1";
        string skillld2 = heroId + "2";
        var skillCon1 = GameConfig.get<SkillConfig>(skillld1);
        var skillCon2 = GameConfig.get<SkillConfig>(skillld2);

        m_heroName.text = roleCon.xzName + "." + roleCon.name;
        m_heroDesc1.text = roleCon.descEx;
        // Only an exact "HeroImg/yellow_icon" selects yellow; null or any other value gets the
        // same blue assets as "HeroImg/blue_icon".
        if (null != roleCon.bgHuaWen && roleCon.bgHuaWen.Equals("HeroImg/blue_icon")) {
            m_bg.load("BattleView/BossShowView/bg_blue");
            m_bgCircle.load("BattleView/BossShowView/circle_inner_blue");
            m_bgCircleOut.load("BattleView/BossShowView/circle_out_blue");
            isBlue = true;
        }
        else if (null != roleCon.bgHuaWen && roleCon.bgHuaWen.Equals("HeroImg/yellow_icon")) {
            m_bg.load("BattleView/BossShowView/bg_yellow");
            m_bgCircle.load("BattleView/BossShowView/circle_inner_yellow");
            m_bgCircleOut.load("BattleView/BossShowView/circle_out_yellow");
            isBlue = false;
        }
        else {
            m_bg.load("BattleView/BossShowView/bg_blue");
            m_bgCircle.load("BattleView/BossShowView/circle_inner_blue");
            m_bgCircleOut.load("BattleView/BossShowView/circle_out_blue");
            isBlue = true;
        }
        // The divider lines follow the theme chosen above.
        if (isBlue) {
            m_line1.spriteName = "line_blue";
            m_line2.spriteName = "line_blue";
            m_line3.spriteName = "line_blue";
        }
        else {
            m_line1.spriteName = "line_yellow";
            m_line2.spriteName = "line_yellow";
            m_line3.spriteName = "line_yellow";
        }

        // Corner serves as both the sprite name and the description key. A value other than mo,
        // fang or wu leaves m_propertyDesc's previous text in place.
        m_propertyType.spriteName = roleCon.Corner;
        m_heroPos.spriteName = GameUtils.GetRolePosSpriteName(roleCon);

        if (roleCon.Corner == "mo")
            m_propertyDesc.text = Lang.get("ScriptLang_172");
        else if (roleCon.Corner == "fang")
            m_propertyDesc.text = Lang.get("ScriptLang_173");
        else if (roleCon.Corner == "wu")
            m_propertyDesc.text = Lang.get("ScriptLang_174");
        //头像
        m_heroIcon.load(roleCon.iconShow, () => {
            m_heroIcon.MakePixelPerfect();//解决某些拉伸问题
            // Runs after MakePixelPerfect, so the role's own transform adjustment applies on top
            // of the natural size.
            roleCon.OnMakeTransformPerfect(m_heroIcon);
        });
        m_heroMicro.load("MicrocosmIcon/" + heroId, () =>
        {
            m_heroMicro.MakePixelPerfect();//解决某些拉伸问题
            // Keeps the aspect ratio while fixing the height. A 400x800 image gives a ratio of
            // 0.5, a height of 520 and a width of 260; the cast truncates any fraction.
            float ratio = (1.0f * m_heroMicro.width) / (1.0f * m_heroMicro.height);
            m_heroMicro.height = 520;
            float curWidth = m_heroMicro.height * ratio;
            m_heroMicro.width = (int)curWidth;
        });

        //音效
        Audio.PlaySound(rolesay, 1);
        //技能
        InitSkillData(roleCon, skillCon1, 0);
        // The index picks each row's title and type sprite, and the call order decides the row
        // order in the table. Rows are only ever added, so each SetData call appends two more.
        InitSkillData(roleCon, skillCon2, 1);
        // Tells the UITable to lay out the newly added children on its next update.
        m_heroSkillRoot.GetComponent<UITable>().repositionNow = true;
    }

    private void InitSkillData(RoleConfig roleCon, SkillConfig skillCon, int index) {
        // Clones the m_skillItem template under the table root. The clone is activated explicitly,
        // so it shows even if the template is hidden.
        var newSkillItem = NGUITools.AddChild(m_heroSkillRoot, m_skillItem).transform;
        newSkillItem.gameObject.SetActive(true);
        if (index == 0) {
            newSkillItem.Find("skill_kill/tittle").GetComponent<FUILabel>().text = Lang.get("BattleView_tips4");
            newSkillItem.Find("skill_kill/iconBg/type").GetComponent<UISprite>().spriteName = "new_skill_bi";
        }
        else {
            newSkillItem.Find("skill_kill/tittle").GetComponent<FUILabel>().text = Lang.get("ScriptLang_175");
            newSkillItem.Find("skill_kill/iconBg/type").GetComponent<UISprite>().spriteName = "new_skill_jue";
        }
        if (isBlue) {
            newSkillItem.Find("skill_kill").GetComponent<FUITexture>().load("BattleView/BossShowView/skillbg_blue");
        }
        else {
            newSkillItem.Find("skill_kill").GetComponent<FUITexture>().load("BattleView/BossShowView/skillbg_yellow");
        }
        
        newSkillItem.Find("skill_kill/name").GetComponent<FUILabel>().text = skillCon.name;
        newSkillItem.Find("skill_kill/desc").GetComponent<FUILabel>().text = skillCon.desc;
        newSkillItem.Find("skill_kill/iconBg/icon").GetComponent<FUITexture>().load(skillCon.icon);
    }
    
    public static List<string> LevelIDList = new List<string>();
    /// <summary>
    /// Defaults to blue, matching SetData's fallback branch.
    /// </summary>
    private bool isBlue = true;
}
