/*
 * Shows one chapter of the bond copy: its name, the skill it grants, progress toward it, and one
 * node per level. InitChapterLvelView reads the chapter config, its extended config and the skill
 * config, then takes the number of passed levels from the model and hands each level object to
 * InitChapterLevelItem. Levels are cleared in order. Indexes below the passed count show as
 * passed, the index equal to it is the only playable level, and later ones are disabled. Clicking
 * the playable level checks every required hero's level before the level description widget opens.
 */
using UnityEngine;

public class JiBanChapterLevelView : BaseViewWidgets
{
    private FUIButton returnBtn;
    private FUITexture skillIcon;
    private Transform levelRoot;
    private UILabel chapterName;
    private ChapterConfig chapterInfo;
    private UITexture arrowTex;

    protected override void Awake()
    {
        base.Awake();
        returnBtn = Utils.FindObj<FUIButton>(transform, "ReturnBtn");
        skillIcon = Utils.FindObj<FUITexture>(transform, "SkillIcon");
        levelRoot = Utils.FindObj<Transform>(transform, "LevelRoot");
        chapterName = Utils.FindObj<UILabel>(transform, "ChpaterName");
        arrowTex = Utils.FindObj<UITexture>(transform, "arrows");
    }

    public void InitChapterLvelView(string chapterId)
    {
        chapterInfo = GameConfig.get<ChapterConfig>(chapterId);
        ChapterConfigExtend chapterInfoEx = GameConfig.get<ChapterConfigExtend>(chapterInfo.extId);
        SkillConfig skillInfo = GameConfig.get<SkillConfig>(chapterInfoEx.skillId);
        chapterName.text = chapterInfo.name;
        skillIcon.load(skillInfo.icon);
        returnBtn.OnClickCallback = (go) => Close();
        int passLevelCount = Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().chapterPassInfoList[chapterId];
        // Progress is passed levels over total levels. Example: 2 of 5 passed gives the label
        // "40%" and a slider value of 0.4.
        skillIcon.transform.Find("Label").GetComponent<UILabel>().text = passLevelCount * 100f / chapterInfoEx.levelIds.Length + "%";
        skillIcon.transform.Find("Slider").GetComponent<UISlider>().value = passLevelCount * 1f / chapterInfoEx.levelIds.Length;
        skillIcon.GetComponent<FUIButton>().onPressCallBack = (go, state) =>
            {
                if (state)
                {
                    ToolTipsManager.Instance.ShowSkillTips(skillIcon.gameObject, skillInfo, 0);
                }
                else
                {
                    ToolTipsManager.Instance.HideSkillTips();
                }
            };
        for (int i = 0; i < chapterInfoEx.levelIds.Length; i++)
        {
            // Level objects are named from "Level1" upward, so array index i maps to "Level" + (i
            // + 1).
            Transform levelObj = levelRoot.Find("Level" + (i + 1));
            InitChapterLevelItem(levelObj, chapterInfoEx.levelIds[i], i, passLevelCount);
        }
    }

    private void InitChapterLevelItem(Transform levelObj, string levelId, int levelIndex, int passLevelCount)
    {
        LevelConfig levelInfo = GameConfig.get<LevelConfig>(levelId);
        if (levelInfo != null)
        {
            // Example with passLevelCount 2: indexes 0 and 1 are passed, index 2 is the current
            // level and gets the arrow and the fight check, and index 3 onward is shown disabled.
            if (levelIndex + 1 > passLevelCount)
            {
                levelObj = Utils.FindObj<Transform>(levelObj, "noPass");
                levelObj.Find("icon").GetComponent<FUITexture>().load(levelInfo.icon);
                UILabel levelName = Utils.FindObj<UILabel>(levelObj, "Name");
                levelName.text = levelInfo.name;
                UISprite bg = Utils.FindObj<UISprite>(levelObj, "bg");
                if (levelIndex == passLevelCount)
                {
                    // The single arrow is moved under the current level's noPass node and then
                    // raised by 80 units.
                    Utils.setParent(arrowTex.transform, levelObj, true);
                    arrowTex.transform.localPosition += Vector3.up * 80;
                    levelObj.Find("icon").GetComponent<FUIButton>().OnClickCallback = (go) =>
                        {
                            string hintTips = null;
                            // On failure CheckLevelCanFight fills hintTips, which is then shown as
                            // a small tip.
                            if (CheckLevelCanFight(levelInfo, ref hintTips))
                            {
                                ShowJiBanLevelDesView(levelId);
                            }
                            else
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, hintTips, Vector3.zero);
                            }
                        };
                }
                else
                {
                    levelObj.Find("icon").GetComponent<FUIButton>().SetBttonDisableState(UIButtonColor.State.Disabled, false);
                    levelObj.Find("icon").GetComponent<FUIButton>().OnClickCallback = (go) => GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_hasChapterNotPass"), Vector3.zero);
                }
            }
            else
            {
                levelObj.Find("Pass").gameObject.SetActive(true);
                levelObj.Find("noPass").gameObject.SetActive(false);
                // For passed levels, only the Pass node is visible, but the noPass icon still gets
                // a handler that explains passed levels cannot be fought again.
                levelObj.Find("noPass/icon").GetComponent<FUIButton>().OnClickCallback = (go) => GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantReFightPassedChapter"), Vector3.zero);
            }
        }
    }

    /// <summary>
    /// Fails as soon as any required hero is missing from the bag or is below the level's maxLv.
    /// Only on failure does it build the tip text.
    /// </summary>
    private bool CheckLevelCanFight(LevelConfig levelInfo, ref string hintTips)
    {
        ChapterConfigExtend temp = GameConfig.get<ChapterConfigExtend>(chapterInfo.extId);
        bool canFight = true;
        foreach (string tsid in temp.heroIds)
        {
            RoleData data = BagModel.inst.GetRoleDataBySid(tsid);
            if (data == null || data.Lv < levelInfo.maxLv)
            {
                canFight = false;
                break;
            }
        }

        if (!canFight)
        {
            string hintTips1 = null;
            string hintTips2;
            // Every hero name but the last goes into hintTips1: comma separated when there are
            // more than two heroes, or the first name alone when there are exactly two. The last
            // name goes into hintTips2. Example: heroes A, B, C give "A,B" and "C". hintTips1
            // starts as null, and string concatenation treats that as empty.
            for (int i = 0; i < temp.heroIds.Length - 1; i++)
            {
                if (temp.heroIds.Length > 2)
                {
                    if (i > 0)
                    {
                        hintTips1 = hintTips1 + "," + GameConfig.get<RoleConfig>(temp.heroIds[i]).name;
                    }
                    else
                    {
                        hintTips1 += GameConfig.get<RoleConfig>(temp.heroIds[i]).name;
                    }
                }
                else
                {
                    hintTips1 += GameConfig.get<RoleConfig>(temp.heroIds[i]).name;
                }
            }
            hintTips2 = GameConfig.get<RoleConfig>(temp.heroIds[temp.heroIds.Length - 1]).name;
            hintTips = Lang.get("LevelCanNotFightTips", hintTips1, hintTips2, levelInfo.maxLv.ToString());
        }
        return canFight;
    }

    private void ShowJiBanLevelDesView(string levelId)
    {
        // The level description widget is created under this view's transform.
        JiBanLevelDesView levelDesView = GetWidgets<JiBanLevelDesView>(ViewInfo.TransfDic["levelDes"], transform);
        levelDesView.InitLevelDesView(levelId);
    }
}
