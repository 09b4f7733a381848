/*
 * Shows a level's detail panel: name, description, remaining attempts, star rating, energy cost,
 * reward items, boss portrait, background and, for EM chapters, a list of pass conditions. Init
 * caches child nodes by path. InitData then stores the source type and LevelData and runs the fill
 * steps, most of which branch on whether the source is PVE. The panel is kept transparent from
 * Awake until Start sees the tracked loads finish through AsyncCombiner, or is shown at once when
 * there is no combiner. OnShow adds the star-tip press handler, dispatches guide events and
 * schedules a delayed refresh of the attempts counter.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class LevelDescriptionView : BaseViewWidgets
{
    public override void Init()
    {
        base.Init();
        numLabel = transform.Find("Content/bottomBox/NumLabel").GetComponent<UILabel>();
        style = transform.Find("Content/style");
        awardsPanel = transform.Find("Content/bottomBox/awards");
        // awards is the UITable under the scroll view that receives one CommonItem per reward id.
        awards = transform.Find("Content/bottomBox/awards/Scroll/awards_list").GetComponent<UITable>();
        title = transform.Find("Content/title");
        desc = transform.Find("Content/bottomBox/desc");
        xh = transform.Find("Content/bottomBox/xh/val");
        stars = transform.Find("Content/bottomBox/stars");
        Resouce = transform.Find("Content/Res");
        BossTex = transform.Find("Content/textureRoot/BossTex").GetComponent<FUITexture>();
        bgTexture = transform.Find("Mask").GetComponent<FUITexture>();
        starEvaBtn = transform.Find("Content/starEva/icon").GetComponent<FUIButton>();
        starEvaTip = transform.Find("Content/starEva/tip").gameObject;
        
        mEmRoot = transform.Find("Content/EmDescRoot").gameObject;
        mEmDescPre = mEmRoot.transform.Find("Prefab").gameObject;
        // mEmDescPre is a template under mEmRoot; EmPassDescShow clones it into mEmTable once for
        // each condition.
        mEmTable = find<UITable>(mEmRoot, "Panel/Table");
    }

    UILabel numLabel;//次数
    Transform style;//style
    Transform awardsPanel;//奖励父节点
    UITable awards;//物品列表
    Transform title;//名字
    Transform desc;//描述
    Transform xh;//消耗星级
    Transform stars;//选择。
    Transform Resouce;//用户称号
    FUITexture bgTexture;
    FUITexture BossTex;

    LevelData _level;
    Def.SrcType _type;

    public FUIButton starEvaBtn;
    GameObject starEvaTip;

    public CommonUserTittle mUserTittle;

    GameObject mEmRoot;
    GameObject mEmDescPre;
    UITable mEmTable;

    protected override void Awake()
    {
        base.Awake();
        //隐藏背景图片  等资源背景图、Boss半身像、设置资源背景图完成后，设置可视
        SetManuallyFinish();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        panel.AlphaVisible = false;
    }

    protected override void Start()
    {
        //资源背景图、Boss半身像、设置资源背景图完成后，设置可视
        if(AsyncCombiner != null)
        {
            // Visibility waits for the combiner's completion callback, so the panel appears only
            // after the tracked loads are done.
            AsyncCombiner.AddCompletionCall(() =>{
                UIPanel panel = gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        }
        else
        {
            // Without a combiner nothing is awaited, and the panel is made visible right away.
            UIPanel panel = gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }
        base.Start();
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Only PVE shows the star tip and dispatches the guide event; other source types go
        // straight to the completion event below.
        if(_type == Def.SrcType.PVE)
        {
            GlobalEvent.dispatch(eEventName.LevelDescOpenForGuide, _level.Id);
            //小关不需要显示星星评定详解按钮
            if (_level.CType == Def.eSceneChildType.small)
            {
                starEvaBtn.gameObject.SetActive(false);
            }
            else
            {
                // The handler receives the pressed flag, so the tip shows on press and hides on
                // release; the condition texts are read from LevelConfig on each press.
                starEvaBtn.onPressCallBack = (arg0, b) =>
                {
                    starEvaTip.SetActive(b);
                    LevelConfig config = Config.get<LevelConfig>(_level.Id);
                    UILabel twoStarLabel = starEvaTip.transform.Find("twoStar").GetComponent<UILabel>();
                    UILabel threeStarLabel = starEvaTip.transform.Find("threeStar").GetComponent<UILabel>();
                    // The labels are filled only from a list of at least three conditions, indexes
                    // 1 and 2 being the two- and three-star text; a shorter list leaves them as they are.
                    if(config.starCondition.Length > 2)
                    {
                        twoStarLabel.text = config.starCondition[1];
                        threeStarLabel.text = config.starCondition[2];
                    }
                        
                };
            }
            
        }
        GlobalEvent.dispatch(eEventName.LevelDescShowComplete, _level.Id);
        GuideDoSomething();
        // After the delay returned by GameUtils.GetNextDaySeconds(5), chapter data is reset. In
        // its callback the attempts counter is recomputed exactly as in InitNameAndDescrib, but
        // only when CType is not 0.
        DelayRun(GameUtils.GetNextDaySeconds(5), () => { 
            LevelModel.inst.ChapterDataReset(() =>
            {
                if (_level.CType != 0)
                {
                    // For example, MaxTimes 5 and Times 2 give "3/5" with the add button hidden,
                    // while Times 5 gives "0/5" and shows it.
                    numLabel.transform.Find("Value").GetComponent<UILabel>().text = (_level.MaxTimes - _level.Times) + "/" + _level.MaxTimes;
                    if (_level.MaxTimes - _level.Times == 0)
                    {
                       numLabel.transform.Find("Addbtn").gameObject.SetActive(true);
                    }
                    else
                    {
                        numLabel.transform.Find("Addbtn").gameObject.SetActive(false);
                    }
                }});
        });
    }

    void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.LevelDesc);
    }




    public void InitData(Def.SrcType type, LevelData level, CallBack<Transform> call)
    {
        // Type and level are stored first because every Init step below reads them; the caller's
        // callback receives the root transform before the EM section is set up.
        _type = type;
        _level = level;
        LoadBg();
        InitUserTitle();
        InitNameAndDescrib();
        InitStarAndStarCondition();
        InitEnargy();
        InitAwards();
        LoadBossIcon();
        call(transform);
        CheckEmRootActive();
    }

    private void LoadBg()
    {
      
        if (!string.IsNullOrEmpty(_level.ModelResBg))
        {
            // Finish is reached on both paths: after the background loads, or at once when the
            // level has no background.
            bgTexture.load(_level.ModelResBg, Finish);
        }
        else
        {
            Finish();
        }
    }

    private void LoadBossIcon()
    {
        if (!string.IsNullOrEmpty(_level.ShowBoss))
        {
            // A boss id with no RoleConfig leaves BossTex as it is; only an empty id hides it.
            RoleConfig boss = GameConfig.get<RoleConfig>(_level.ShowBoss);
            if(boss != null)
            {
                 BossTex.load(boss.iconShow, () =>{
                    // The portrait is first sized to its texture, then the role's own transform
                    // adjustment is applied.
                    BossTex.MakePixelPerfect();
                    boss.OnMakeTransformPerfect(BossTex);
                } );
            }
               
        }
        else
        {
            BossTex.gameObject.SetActive(false);
        }
    }

    private void InitNameAndDescrib()
    {
        if (_type == Def.SrcType.PVE)
        {
            title.GetComponent<UILabel>().text = _level.Name;
            // The counter shows remaining over maximum attempts; the add button appears only when
            // exactly none remain.
            numLabel.transform.Find("Value").GetComponent<UILabel>().text = (_level.MaxTimes - _level.Times) + "/" + _level.MaxTimes;
            if (_level.MaxTimes - _level.Times == 0)
            {
                numLabel.transform.Find("Addbtn").gameObject.SetActive(true);
            }
            else
            {
                numLabel.transform.Find("Addbtn").gameObject.SetActive(false);
            }
            var _stagedata = GameConfig.get<ChapterConfig>(_level.ChapterId);
            // The chapter style is lower-cased and given a suffix, so a style "Fire" selects the
            // sprite "fire_title".
            string _stype = _stagedata.style.ToLower();
            style.GetComponent<UISprite>().spriteName = _stype + "_title";
        }
        else
        {
            title.GetComponent<UILabel>().text = _level.Name;
        }
        desc.GetComponent<UILabel>().text = _level.Desc;
    }

    private void InitStarAndStarCondition()
    {
        if (_type == Def.SrcType.PVE)
        {
            if(_level.CType == Def.eSceneChildType.small)//小关不需要显示
            {
                stars.gameObject.SetActive(false);
            }else//大关显示评级
            {
                // Star children are looked up by the names "1" to childCount, and the first
                // _level.Star of them are lit. For example, 3 children and Star 2 light "1" and
                // "2" and grey out "3". Non-PVE sources leave the stars untouched.
                for (int i = 0; i < stars.childCount; i++)
                {
                    if (i < _level.Star)
                    {
                        stars.Find((i + 1).ToString()).GetComponent<UISprite>().spriteName = "star_new";
                    }
                    else
                    {
                        stars.Find((i + 1).ToString()).GetComponent<UISprite>().spriteName = "star_new_grey";
                    }
                }
            }
        }
    }

    private void InitEnargy()
    {
        if (_type == Def.SrcType.PVE)
        {
            // The cost label reads "X6" for Strength 6; non-PVE hides the whole cost group (the
            // label's parent).
            xh.GetComponent<UILabel>().text = "X" + _level.Strength;
        }
        else
        {
            xh.parent.gameObject.SetActive(false);
        }
    }

    private void InitUserTitle()//用户称号
    {
        // Any earlier title is removed before a fresh copy of the shared UserTitle template is
        // added, and its CommonUserTittle is exposed through mUserTittle.
        Utils.clearChild(Resouce);
        GameObject userTitle = NGUITools.AddChild(Resouce.gameObject, ViewInfo.TransfDic["UserTitle"].gameObject);
        mUserTittle = userTitle.AddComponent<CommonUserTittle>();
    }

    private void InitAwards()
    {
        for (int i = 0; i < _level.Awards.Length; i++)
        {
            ItemConfig itemconfig = GameConfig.get<ItemConfig>(_level.Awards[i]);
            CommonItem item = GetWidgets<CommonItem>(ViewInfo.TransfDic["Item"], awards.transform);
            bool isSalesPromotion = false;
            // The double-drop check is skipped for EM chapters. Otherwise a CType of 0 is checked
            // against the common path type and any other value against the elite one.
            if(LevelModel.inst.GetChapterById(_level.ChapterId).Style != LevelStyle.EM)
                isSalesPromotion = ActivityModel.inst.DoubleDropCheckItem(itemconfig, _level.CType == 0 ? SDrop.PathType.CommonFuben : SDrop.PathType.EliteFuben);
            // I_Drop carries the double-drop result into the item.
            item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemconfig) { C_IsClick = true, C_Scroll = true, C_Size = 0.8f, I_Drop = isSalesPromotion });
        }
        awards.repositionNow = true;
    }

    public void CloseWiget()
    {
        awardsPanel.gameObject.SetActive(false);
        Close();
    }

    private void CheckEmRootActive()
    {
        // The choice follows LevelModel.inst.Style, the model's current style, not the chapter of
        // _level.
        if(LevelModel.inst.Style.Equals(LevelStyle.EM))
        {
            mEmRoot.SetActive(true);
            EmPassDescShow();
        }
        else
        {
            mEmRoot.SetActive(false);
        }
    }

    private void EmPassDescShow()
    {
        Utils.clearChild(mEmTable.transform);
        List<string> descList = new List<string>();

        // A null starCondition gives an empty list, so the table is only cleared and repositioned.
        if (_level.baseData.starCondition != null)
            descList.AddRange(_level.baseData.starCondition);

        for (int i = 0; i < descList.Count; i++)
        {
            GameObject desc = NGUITools.AddChild(mEmTable.gameObject, mEmDescPre);
            desc.SetActive(true);
            BoxCollider bc = desc.GetComponent<BoxCollider>();
            FUILabel label = desc.GetComponent<FUILabel>();
            // Each line appends the localized emFuBen_tips_37 text formatted with the 1-based
            // index, so the first condition gets "1".
            label.text = descList[i] + Lang.get("emFuBen_tips_37", (i + 1).ToString());
            // The collider is 8 units taller than the label and centred at half the width and
            // minus half the height, so it extends right and down from the clone's origin.
            bc.size = new Vector3(label.width, label.height + 8, 0);
            bc.center = new Vector3(label.width / 2, -label.height / 2, 0);
        }
        // Reposition runs immediately here, not through repositionNow, so the table is laid out
        // within this call.
        mEmTable.Reposition();
    }
}
