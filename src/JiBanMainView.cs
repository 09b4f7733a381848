/*
 * Builds the bond-copy chapter list once the JiBanInitInfoGet event fires. The handler wires the
 * return button and reads the passed-level counts from JiBanModel. AddChapterToRoot then sorts the
 * "JiBan"-style chapters into in-progress, locked and finished groups and clones the chapter
 * template for each, in that order. Each clone's icon click either shows a small tip or opens the
 * chapter level view. If the model still holds the last fought level, its chapter's level view
 * reopens, unless that level was the chapter's last. Both current-fight ids are then cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class JiBanMainView : BaseView
{
    private FUIButton returnBtn;
    private Transform chapterTemplate;
    /// <summary>
    /// Parent of the cloned chapter items; its UITable is told to reposition after items are added.
    /// </summary>
    private Transform chpaterRoot;

    private List<ChapterConfig> chapterInfoList;
    /// <summary>
    /// Holds the same dictionary object as the model's chapterPassInfoList, so the zero entries
    /// AddChapterToRoot writes also land in the model.
    /// </summary>
    private Dictionary<string, int> chapterPassInfo;
    protected override void Awake()
    {
        base.Awake();
        returnBtn = Utils.FindObj<FUIButton>(transform, "ReturnBtn");
        chpaterRoot = Utils.FindObj<Transform>(transform, "Offset/Panel/ChapterRoot");
        // Found as a direct child by transform.Find, unlike the other widgets; it is only cloned,
        // never filled itself.
        chapterTemplate = transform.Find("Chpater");

        // The list is built only when this event arrives, not in Start or OnShow.
        GlobalEvent.add(eEventName.JiBanInitInfoGet, OnGetJiBanInitInfo);
    }

    private void OnGetJiBanInitInfo(params object[] pars)
    {
        InitJiBanCopyMainView();
    }

    protected override void Start()
    {
        base.Start();
        GlobalEvent.dispatch(eEventName.MainUIShow);
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    public override void Dispose()
    {
        base.Dispose();
        // Unsubscribing stops a disposed view from being rebuilt by later JiBanInitInfoGet events.
        GlobalEvent.remove(eEventName.JiBanInitInfoGet, OnGetJiBanInitInfo);
    }

    public void InitJiBanCopyMainView()
    {
        returnBtn.OnClickCallback = (go) => Close();

        chapterPassInfo = Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().chapterPassInfoList;

        AddChapterToRoot();
        // InitPassFinalLevelView shows nothing once this id is null, so the final-level view has
        // to read it before the list is rebuilt.
        Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightChapterId = null;
        var lvid = Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightLevelId;
        if (!string.IsNullOrEmpty(lvid))
        {
            var lvInfo = GameConfig.get<LevelConfig>(lvid);
            var cptInfo = GameConfig.get<ChapterConfig>(lvInfo.chapterId);
            var ext = GameConfig.get<ChapterConfigExtend>(cptInfo.extId);
            // With levelIds {"a","b","c"}, a last fight on "b" reopens that chapter's level view,
            // while a fight on "c", the final level, stays on the chapter list.
            if (lvid != ext.levelIds[ext.levelIds.Length - 1])
                ShowChapterLevelView(lvInfo.chapterId);
            Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightLevelId = null;
        }
    }

    /// <summary>
    /// The clone is named by its display position and filled only when both the clone and its
    /// extend config exist.
    /// </summary>
    private void CreateChpaterItem(int index, ChapterConfig chapterInfo, int passLevelCount)
    {
        var chpater = Instantiate<Transform>(chapterTemplate);
        var extentdInfo = GameConfig.get<ChapterConfigExtend>(chapterInfo.extId);
        if (chpater != null && extentdInfo != null)
        {
            chpater.gameObject.SetActive(true);
            chpater.name = index.ToString();
            chpater.setParent(chpaterRoot);
            InitChpaterInfo(chpater, chapterInfo, passLevelCount);
        }
        chpaterRoot.GetComponent<UITable>().repositionNow = true;
    }

    /// <summary>
    /// A chapter item has one of three states. It is locked if any required hero is missing, and
    /// that check wins over pass state. It is finished if every level is passed. Otherwise it is
    /// playable and its icon opens the level view.
    /// </summary>
    private void InitChpaterInfo(Transform chapterObj, ChapterConfig chapterInfo, int passLevelCount)
    {
        var extentdInfo = GameConfig.get<ChapterConfigExtend>(chapterInfo.extId);
        if (extentdInfo != null)
        {
            var icon = Utils.FindObj<FUITexture>(chapterObj, "Icon");
            icon.load(extentdInfo.icon);
            var skillIcon = Utils.FindObj<FUITexture>(chapterObj,"SkillIcon");
            var skill = GameConfig.get<SkillConfig>(extentdInfo.skillId);
            if (skill != null)
                skillIcon.load(skill.icon);
            var nameLb = Utils.FindObj<UILabel>(chapterObj, "name");
            nameLb.text =chapterInfo.name;
            var proLb = Utils.FindObj<UILabel>(chapterObj, "Process");
            // Percentage of levels passed: 2 of 5 gives 2*100/5 = 40 and shows "40%"; 1 of 3 keeps
            // its float decimals.
            proLb.text = (passLevelCount*100.0f /extentdInfo.levelIds.Length)+"%";
            var cover = Utils.FindObj<Transform>(chapterObj,"Cover");
            if (!CheckHasHeros(extentdInfo.heroIds))
            {
                cover.gameObject.SetActive(true);
                cover.Find("tip").GetComponent<UISprite>().spriteName = "open";
                icon.GetComponent<FUIButton>().OnClickCallback = (go) =>
                {
                    // The tip lists every hero except the last, which is passed to Lang
                    // separately. Heroes A,B,C give "A,B" and "C". Heroes A,B give "A" and "B".
                    // With a single hero the loop does not run and tip stays null.
                    string tip = null;
                    for (var i = 0; i < extentdInfo.heroIds.Length-1; i++)
                    {
                        if (extentdInfo.heroIds.Length > 2)
                        {
                            tip += (i > 0 ? "," : "") + GameConfig.get<RoleConfig>(extentdInfo.heroIds[i]).name;
                        }
                        else
                        {
                            tip += GameConfig.get<RoleConfig>(extentdInfo.heroIds[i]).name;
                        }
                    }
                    var lastName = GameConfig.get<RoleConfig>(extentdInfo.heroIds[extentdInfo.heroIds.Length-1]).name;
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ChapterNotOpenTips", tip, lastName),Vector3.zero);
                };
            }
            else if (passLevelCount >= extentdInfo.levelIds.Length)
            {
                cover.gameObject.SetActive(true);
                cover.Find("tip").GetComponent<UISprite>().spriteName = "pass";
                icon.GetComponent<FUIButton>().OnClickCallback =(go) => GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PassChpaterTips"), Vector3.zero);
            }
            else
            {
               // Captures this chapter's id, so each item opens its own chapter.
               icon.GetComponent<FUIButton>().OnClickCallback = (go) => ShowChapterLevelView(chapterInfo.id);
            }
        }
    }

    private void ShowChapterLevelView(string chapterId)
    {
        var view = this.GetWidgets<JiBanChapterLevelView>(ViewInfo.TransfDic["chapterLevel"], transform);
        view.InitChapterLvelView(chapterId);
    }

    /// <summary>
    /// True only when every sid has role data in BagModel. An empty array returns true, so such a
    /// chapter is never locked.
    /// </summary>
    private bool CheckHasHeros(string[] heroIds)
    {
        foreach (var heroId in heroIds)
        {
            if (BagModel.inst.GetRoleDataBySid(heroId) == null)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Display order is in-progress chapters, then locked ones, then finished ones. The index
    /// carries on across the three loops, so clones are named 0..n-1 in that order.
    /// </summary>
    private void AddChapterToRoot()
    {
        chapterInfoList = new List<ChapterConfig>();
        List<ChapterConfig> progressChapter = new List<ChapterConfig>();
        List<ChapterConfig> passChapter = new List<ChapterConfig>();
        List<ChapterConfig> byChapter = new List<ChapterConfig>();
        var configList = GameConfig.getConfig<ChapterConfig>();
        foreach (var config in configList)
        {
            var data = config.Value as ChapterConfig;
            // Only chapters whose style is exactly "JiBan" are listed.
            if (data.style == "JiBan")
            {
                if (!chapterPassInfo.ContainsKey(config.Key))
                {
                    // Chapters the model has no pass info for count as 0 passed levels.
                    chapterPassInfo[config.Key] = 0;
                }
                  
                var ext = GameConfig.get<ChapterConfig>(config.Key);
                var extInfo = GameConfig.get<ChapterConfigExtend>(ext.extId);
                // A chapter without an extend config is skipped entirely and gets no item.
                if (extInfo != null)
                {
                    if (!CheckHasHeros(extInfo.heroIds))
                    {
                        byChapter.Add(data);
                    }
                    else
                    {
                        // With 5 levels, 3 passed puts the chapter in the in-progress group; 5
                        // passed puts it in the finished group.
                        if (chapterPassInfo[config.Key] < extInfo.levelIds.Length)
                        {
                            progressChapter.Add(data);
                        }
                        else
                        {
                            passChapter.Add(data);
                        }
                    }
                }
            }
        }

        var index = 0;
        for (index = 0; index < progressChapter.Count; index++)
        {
            var item = progressChapter[index];
            var passCount = 0;
            if (chapterPassInfo.ContainsKey(item.id))
                passCount = chapterPassInfo[item.id];
            CreateChpaterItem(index, item, passCount);
        }
        for (var i = 0;i<byChapter.Count;i++,index++)
        {
            var item = byChapter[i];
            var passCount = 0;
            if (chapterPassInfo.ContainsKey(item.id))
                passCount = chapterPassInfo[item.id];
            CreateChpaterItem(index, item, passCount);
        }
        for (var i = 0; i < passChapter.Count; i++,index++)
        {
            var item = passChapter[i];
            var passCount = 0;
            if (chapterPassInfo.ContainsKey(item.id))
                passCount = chapterPassInfo[item.id];
            CreateChpaterItem(index, item, passCount);
        }
        
        chpaterRoot.GetComponent<UITable>().repositionNow = true;
    }
}
