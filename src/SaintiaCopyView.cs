/*
 * Shows the Saintia copy activity as two panels in one window. The first is a list of copies built
 * from model.SaintiaCopyDataList; after a copy is picked, the second shows that copy's levels from
 * model.SaintiaCopyDatalevelList. viewType records which panel is up, and the close button is
 * rewired on each switch so it either returns to the list or closes the view. Picking an open
 * level checks PvePoint and the remaining count, stores the choice in the model and opens
 * ChooseRoleWigets with the level's NPCs locked; on confirm it sends OnFight and hands the reply
 * to scene loading. A countdown to model.EndTime is refreshed once a minute, and the view closes
 * when time runs out or on the TimeToTwelveClock event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;

public class SaintiaCopyView : BaseView
{
    /// <summary>
    /// Parent for the CommonUserTittle widget created in Start.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/title")]
    public Transform Title;//标题  
    [ViewComponentBind(AbsolutePath = "Content/name/Sprite")]
    public FUITexture TitleTexture;//活动标题
    /// <summary>
    /// Shows model.BGPatch on the list panel and the chosen copy's RoleBGPatch on the level panel;
    /// going back to the list reloads BGPatch through InitView.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/role")]
    public FUITexture RoleTexture;//纹理
    [ViewComponentBind(AbsolutePath = "Content/help")]
    public FUIButton HelpBtn;//帮助按钮  
    [ViewComponentBind(AbsolutePath = "Content/close")]
    public FUIButton CloseBtn;
    [ViewComponentBind(AbsolutePath = "Content/time")]
    public FUILabel TimeLabel;//时间Label  
    /// <summary>
    /// Root of the list panel; alterScroll keeps exactly one of CopyView and DifficultyView active.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "CopyView")]
    public Transform CopyView;//副本  
    [ViewComponentBind(AbsolutePath = "CopyView/Scroll View")]
    public UIScrollView CopyScroll;//副本滚动列表  
    [ViewComponentBind(AbsolutePath = "CopyView/Scroll View/Grid")]
    public UIGrid CopyGrid;//副本列表grid  
    [ViewComponentBind(AbsolutePath = "CopyView/title/Label")]
    public Transform CopyTitleLabel;//副本btn title
    /// <summary>
    /// Template cloned once per copy by StartCopyItem, which looks up its name, name/Texture,
    /// Texture and Label children and its FUITexture and FUIButton components.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "CopyView/item")]
    public GameObject CopyItem;//副本列表item
    [ViewComponentBind(AbsolutePath = "DifficultyView")]
    public Transform DifficultyView;
    [ViewComponentBind(AbsolutePath = "DifficultyView/Scroll View/Grid")]
    public UIGrid DifficultyGrid;
    [ViewComponentBind(AbsolutePath = "DifficultyView/title/Label")]
    public Transform DifficultyTitleLabel;//副本btn title
    [ViewComponentBind(AbsolutePath = "DifficultyView/Label")]
    public FUILabel DifficultyLabel;//副本标题
    /// <summary>
    /// Template cloned for each level of the chosen copy; ShowDifficultyView and showAward look up
    /// its name, name/Label, type1, type2/Sprite/Label and Label/Scroll View/Grid children.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "DifficultyView/item")]
    public GameObject DifficultyItem;
    /// <summary>
    /// Template for one NPC icon, cloned into a level's award grid when that level's levelid is
    /// "0".
    /// </summary>
    [ViewComponentBind(AbsolutePath = "DifficultyView/head")]
    public GameObject Difficultyhead;

    /// <summary>
    /// 查看类型  1、只看列表，不显示退出按钮  2、查看 难度和副本列表
    /// </summary>
    private int viewType = 1;//是否是从查看按钮进来的
    /// <summary>
    /// Assigned in Start and again in ShowDifficultyView, because that public method can run before
    /// Start.
    /// </summary>
    private SaintiaCopyModel model;
    //title
    private CommonUserTittle UserTittle;
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        model = SaintiaCopyModel.Inst;
        // If ShowDifficultyView ran before Start, viewType is already 2, so the list is not built
        // here and the close button returns to the list; the list is then built only when
        // OnRetreatBtn runs.
        if (viewType == 2)
        {
            CloseBtn.OnClickCallback = OnRetreatBtn;
        }
        else
        {
            InitView();
            CloseBtn.OnClickCallback = (go) => {
                CloseAndDispatchFullView();
            };
        }
        HelpBtn.OnClickCallback = OnHelpBtn;
        // The user title bar is created under Title and set to show the rmb, money and pvePoint
        // resource types.
        UserTittle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], Title);
        UserTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);

        //监听0点事件
        GlobalEvent.add(eEventName.TimeToTwelveClock, OnFiveOclock);
    }

    /// <summary>
    /// 1分钟刷新一次时间
    /// </summary>
    private float t = 60;


    /// <summary>
    /// Registered once in Start and removed in OnDisable; re-enabling the view does not register it
    /// again, since Start runs only once.
    /// </summary>
    private void OnFiveOclock(params object[] args)
    {
        //时间到了直接关闭界面
        Close();
    }

    protected override void Update()
    {
        base.Update();
        // t starts at 60, so the first Update refreshes the countdown at once; after that it
        // refreshes each time 60 accumulated seconds have passed.
        t += Time.deltaTime;
        if (t >= 60)
        {
            // Resetting to 0 discards any time past 60 in the frame that crossed the limit.
            t = 0;
            UpdateTime();
        }
    }

    /// <summary>
    /// 刷新时间
    /// </summary>
    private void UpdateTime()
    {
        // Seconds left until model.EndTime, in the same unit as STime.getNowUnixTime.
        long ltime = model.EndTime - STime.getNowUnixTime();
        if (ltime > 0)
        {
            // ltime is cast to int before dividing. Example: 90061 seconds gives day 1, hour
            // 90061/3600 = 25 % 24 = 1, and min 1501 % 60 = 1.
            int day = (int)ltime / 60 / 60 / 24;
            if (day < 0)
            {
                day = 0;
            }
            int hour = (int)ltime / 60 / 60 % 24;
            int min = (int)ltime / 60 % 60;
            TimeLabel.setText(Lang.get("SaintiaCopy_tips4", day, hour, min));
        }
        else
        {
            //活动结束关闭界面并打开查看界面
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyBoss_activityEnd"), Vector3.zero);
            // Once time is up, the tip is shown and the view closes through the same call the
            // close button uses.
            CloseAndDispatchFullView();
        }
    }
    /// <summary>
    /// Each time the view is disabled it unhooks the TimeToTwelveClock handler and asks for the
    /// activity red point to be refreshed, before base cleanup runs.
    /// </summary>
    protected override void OnDisable()
    {
        //移除监听0点事件
        GlobalEvent.remove(eEventName.TimeToTwelveClock, OnFiveOclock);
        //刷新活动小红点提示
        GlobalEvent.dispatch(eEventName.SaintiaActivityRedPointShow);
        base.OnDisable();
    }
    /// <summary>
    /// 初始化主界面
    /// </summary>
    private void InitView()
    {
        // Old items are cleared first, so rebuilding from OnRetreatBtn does not duplicate the
        // list.
        Utils.clearChild(CopyGrid.transform);
        for (int i = 0; i < model.SaintiaCopyDataList.Count; i++)
        {
            StartCopyItem(CopyItem, model.SaintiaCopyDataList[i]);
        }
        // repositionNow asks the grid to lay out the new children; SpringPanel then moves the
        // scroll panel back to the origin with strength 8.
        CopyGrid.repositionNow = true;
        Vector3 ve = new Vector3(0, 0, 0);
        SpringPanel.Begin(CopyScroll.gameObject, ve, 8);
        // Null paths are skipped, so those textures keep whatever they showed before.
        if (model.TitlePatch != null) TitleTexture.load(model.TitlePatch);
        if (model.BGPatch != null) RoleTexture.load(model.BGPatch);
    }

    /// <summary>
    /// 修行帮助内容
    /// </summary>
    /// <param name="go"></param>
    private void OnHelpBtn(GameObject go)
    {
        // The rule widget is created under this view and gets the whole SaintiaCopyHelpConfig
        // table, whose rows expose their text through Get("desc").
        CommonRuleWidget info = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), this.transform);
        info.SetData(Config.getConfig<SaintiaCopyHelpConfig>());
    }

    /// <summary>
    /// 初始化副本列表
    /// </summary>
    /// <param name="obj">Item</param>
    /// <param name="data">副本数据</param>
    private void StartCopyItem(GameObject obj, SaintiaCopyData data)
    {
        // Each clone is parented to CopyGrid; its colours and frame texture come from
        // model.SetColorData for the copy's colorType, which is called once per property.
        GameObject go = GameUtils.AddChild(obj, CopyGrid.transform);
        go.transform.Find("name").GetComponent<FUILabel>().text = data.name;
        go.transform.Find("name/Texture").GetComponent<FUITexture>().load(model.SetColorData(data.colorType).lightTexturePath);
        go.transform.Find("name").GetComponent<FUILabel>().gradientTop = model.SetColorData(data.colorType).top;
        go.transform.Find("Texture").GetComponent<FUITexture>().load(data.RoleTexPatch);
        go.transform.Find("name").GetComponent<FUILabel>().gradientBottom = model.SetColorData(data.colorType).bottom;
        // Shows the copy's count through SaintiaCopy_tips1, the same text the level panel header
        // uses.
        go.transform.Find("Label").GetComponent<FUILabel>().text = Lang.get("SaintiaCopy_tips1", data.count);
        go.GetComponent<FUITexture>().load(model.SetColorData(data.colorType).TexturePath);
        // Clicking a copy first points the close button at OnRetreatBtn and then opens its levels;
        // data.id selects the matching rows of SaintiaCopyDatalevelList.
        go.GetComponent<FUIButton>().OnClickCallback = (btn) =>
        {
            CloseBtn.OnClickCallback = OnRetreatBtn;
            ShowDifficultyView(data.id, data);
        };
        go.SetActive(true);
    }

    /// <summary>
    /// alter界面 切换到难度界面
    /// </summary>
    /// <param name="isCopy"></param>
    private void alterScroll(bool isCopy)
    {
        CopyView.gameObject.SetActive(isCopy);
        DifficultyView.gameObject.SetActive(!isCopy);
    }

    //返回到副本界面
    private void UpMainView()
    {
        // The list is rebuilt from the model each time, so counts that changed since it was last
        // shown are picked up.
        InitView();
        alterScroll(true);
    }
    /// <summary>
    /// 退回到列表界面
    /// </summary>
    /// <param name="gos"></param>
    private void OnRetreatBtn(GameObject gos)
    {
        // Resets the panel state and the close button, so the next close press leaves the view
        // instead of returning to the list.
        viewType = 1;
        CloseBtn.OnClickCallback = (go) =>
        {
            CloseAndDispatchFullView();
        };
        UpMainView();
    }

    /// <summary>
    /// 奖励列表
    /// </summary>
    /// <param name="go"></param>
    /// <param name="sData"></param>
    private void showAward(GameObject go, SaintiaCopylevelData sData)
    {
        // Award icons go into the grid nested under the item's Label; which set is shown depends
        // on levelid and isPlayer.
        UIGrid grid = go.transform.Find("Label/Scroll View/Grid").GetComponent<UIGrid>();
        // For levelid "0" no awards are shown: the label reads SaintiaCopy_tips5 and the grid
        // holds one icon per entry in levelNPCs, taken from that role's RoleConfig icon.
        if (sData.levelid == "0")
        {
            go.transform.Find("Label").GetComponent<FUILabel>().text = Lang.get("SaintiaCopy_tips5");
            for (int i = 0; i < sData.config.levelNPCs.Length; i++)
            {
                GameObject gameObj = GameUtils.AddChild(Difficultyhead, grid.transform);
                gameObj.GetComponent<FUITexture>().load(GameConfig.get<RoleConfig>(sData.config.levelNPCs[i]).icon);
                gameObj.SetActive(true);
            }
            grid.repositionNow = true;
        }
        else
        {
            // For other levels, isPlayer "0" shows fristAward under SaintiaCopy_tips6, and any
            // other value shows outAward under SaintiaCopy_tips7.
            if (sData.isPlayer == "0")
            {
                go.transform.Find("Label").GetComponent<FUILabel>().text = Lang.get("SaintiaCopy_tips6");
                for (int i = 0; i < sData.fristAward.Count; i++)
                {
                    // The grid is re-laid out in each award's load callback, once per award,
                    // rather than once after the loop.
                    CommonItem info = GetWidgets<CommonItem>(ViewInfo.TransfDic["CommonItem"], grid.transform);
                    ItemUtils.LoadAwardItem(info, sData.fristAward[i], new GeneralCommonInfo()
                    {
                        C_IsClick = true,
                        C_Size = 0.8f,
                        C_Scroll = true
                    }, (g, qinfo) =>
                    {
                        grid.repositionNow = true;
                    });
                }
            }
            else
            {
                go.transform.Find("Label").GetComponent<FUILabel>().text = Lang.get("SaintiaCopy_tips7");
                for (int i = 0; i < sData.outAward.Count; i++)
                {
                    CommonItem info = GetWidgets<CommonItem>(ViewInfo.TransfDic["CommonItem"], grid.transform);
                    ItemUtils.LoadAwardItem(info, sData.outAward[i], new GeneralCommonInfo()
                    {
                        C_IsClick = true,
                        C_Size = 0.8f,
                        C_Scroll = true
                    }, (g, qinfo) =>
                        {
                            grid.repositionNow = true;
                        });
                }
            }
        }
    }

    /// <summary>
    /// 进入难度选择
    /// </summary>
    /// <param name="id"></param>
    /// <param name="data"></param>
    public void ShowDifficultyView(string id, SaintiaCopyData data)
    {
        model = SaintiaCopyModel.Inst;
        // Setting viewType to 2 makes Start, if it has not run yet, skip building the list.
        viewType = 2;
        // Old level items are cleared before the panel is shown, so switching between copies
        // leaves only the chosen copy's levels.
        Utils.clearChild(DifficultyGrid.transform);
        alterScroll(false);
        if (data.RoleBGPatch != null) RoleTexture.load(data.RoleBGPatch);
        DifficultyLabel.text = Lang.get("SaintiaCopy_tips1", data.count);
        // Every level row is scanned, and only rows whose id equals the copy id get an item, in
        // list order.
        for (int i = 0; i < model.SaintiaCopyDatalevelList.Count; i++)
        {
            SaintiaCopylevelData sData = model.SaintiaCopyDatalevelList[i];
            if (sData.id == id)
            {
                GameObject go = GameUtils.AddChild(DifficultyItem, DifficultyGrid.transform);
                go.SetActive(true);
                showAward(go, sData);
                go.transform.Find("name").GetComponent<FUILabel>().text = sData.config.levelBossName;
                // The item frame colour comes from levelBossBgColorType, parsed with ToInt.
                go.GetComponent<FUITexture>().load(model.SetColorData(sData.config.levelBossBgColorType.ToInt()).TexturePath);
                // A closed level gets a disabled button, its name/Label marker shown and a click
                // that only shows a tip.
                if (!sData.isOpen)
                {
                    go.GetComponent<FUIButton>().SetButtonState(UIButtonColor.State.Disabled, false);
                    go.transform.Find("name/Label").gameObject.SetActive(true);
                    go.GetComponent<FUIButton>().OnClickCallback = (args) =>
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips29"));
                    };
                }
                else
                {
                    // Open levels show type1 when levelid is "0"; others show type2 with
                    // levelConsumeIndex as the cost text.
                    if (sData.levelid == "0")
                    {
                        go.transform.Find("type1").gameObject.SetActive(true);
                    }
                    else
                    {
                        go.transform.Find("type2").gameObject.SetActive(true);
                        go.transform.Find("type2/Sprite/Label").GetComponent<FUILabel>().text = Lang.get("SaintiaCopy_tips9", sData.config.levelConsumeIndex);
                    }
                    // Checks run in order: PvePoint must reach levelConsumeIndex, then the
                    // remaining count must be at least 1 unless levelid is 0; either failure shows
                    // a tip and stops. Example: PvePoint 8 against a cost of 10 stops at the first
                    // check.
                    go.GetComponent<FUIButton>().OnClickCallback = (args) =>
                    {
                        // 检测是否消耗的体力 是否够
                        if (UserInfoModel.inst.PvePoint < sData.config.levelConsumeIndex.ToInt())
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_176"), Vector3.zero);
                            return;
                        }
                        else if (sData.count < 1 && sData.levelid.ToInt() != 0)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RemianFishingCountNot"), Vector3.zero);
                            return;
                        }
                        else
                        {
                            // CurLevelId joins id and levelid as strings, e.g. id "3" and levelid
                            // "2" give "32"; this key later picks the LevelConfig passed to scene
                            // loading.
                            model.CurLevelId = sData.id + sData.levelid;
                            model.CurId = sData.id;
                            model.CurDifficulty = sData.levelid;
                            // The chooser opens under this view; the level's NPCs go into
                            // allNeedLock, which is passed to it as the locked roles and later
                            // used to filter the picked list.
                            ChooseRoleWigets chooseRole = GetWidgets<ChooseRoleWigets>(ViewInfo.TransfDic["ChooseRoleWigets"], transform);
                            MyList<string> allNeedLock = new MyList<string>();
                            if (sData.config.levelNPCs != null)
                            {
                                for (int j = 0; j < sData.config.levelNPCs.Length; j++)
                                {
                                    allNeedLock.Add(sData.config.levelNPCs[j]);
                                }
                            }

                            // The setup callback receives the chooser's transform and wires its
                            // back and attack buttons.
                            chooseRole.InitNecessaryData(Def.SrcType.SaintiaCopy, allNeedLock.ToArray(), 5,
                                (trans) =>
                                {
                                    trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = gos =>
                                    {
                                        // Back closes the chooser with CloseWiget(true) and sends
                                        // nothing.
                                        chooseRole.CloseWiget(true);
                                    };
                                    trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = arg0 =>
                                    {
                                        //检测点击确认 活动是否已结束
                                        if (!model.IsOpen)
                                        {
                                            // No tip is shown here: if the activity ended while
                                            // the chooser was open, the confirm press does
                                            // nothing.
                                            return;
                                        }
                                        // With nothing picked, the else branch at the end shows
                                        // the choose-heroes tip.
                                        Dictionary<string, RoleData> RoledataList = chooseRole.GetChooseRole();
                                        if (RoledataList.Count > 0)
                                        {
                                            // When CheckChooseOver fails, a cancel/confirm box is
                                            // shown and, on confirm (type 1), the same send runs
                                            // as in this branch.
                                            if (chooseRole.CheckChooseOver())
                                            {
                                                // Only picked roles whose Sid is not in allNeedLock
                                                // are sent, joined with commas; the locked NPC roles
                                                // are left out of the request.
                                                StringBuilder sb = new StringBuilder();
                                                //在上阵界面按确认后，玩家挑选的英雄是否有不包含在npc阵容中
                                                foreach (KeyValuePair<string, RoleData> vp in chooseRole.GetChooseRole())
                                                {
                                                    //因副本要求等级限制  有玩家主动挑选 但是等级低的英雄的处理
                                                    //当前npc阵容不包含玩家主动选择的英雄时
                                                    if (!allNeedLock.Contains(vp.Value.baseData.Sid))
                                                    {
                                                        sb.Append(vp.Value.baseData.Sid).Append(",");
                                                    }
                                                }
                                                //玩家没有选择英雄的，提示玩家至少选择一位英雄
                                                if (sb.ToString() == "")
                                                {
                                                    // If every picked role is an NPC, sb stays empty and
                                                    // this tip asks for at least one hero.
                                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHeros"), Vector3.zero);
                                                }
                                                else
                                                {
                                                    // The trailing comma is cut, e.g. "101,205," becomes
                                                    // "101,205".
                                                    string role = sb.ToString().Substring(0, sb.Length - 1);
                                                    // OnFight gets the activity id, the copy id and
                                                    // levelid as ints, and the role list; its reply
                                                    // erlList goes to scene loading with the LevelConfig
                                                    // for model.CurLevelId.
                                                    GameNetBase.getNet<SaintiaCopyNet>().OnFight(model.ActData.id, sData.id.ToInt(), sData.levelid.ToInt(), role, (erlList) =>
                                                    {
                                                        // The loading callback is registered before
                                                        // SceneLoading is dispatched; it closes the user
                                                        // title, the main UI and this view.
                                                        SceneLoadingModel.inst.OnSetLoadingCallBack(() =>
                                                        {
                                                            GlobalEvent.dispatch(eEventName.UserTitleClose);
                                                            GlobalEvent.dispatch(eEventName.MainUIClose);
                                                            GlobalEvent.dispatch(eEventName.SaintiaCopyViewClose);
                                                        });
                                                        SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(model.CurLevelId), erlList);
                                                    });
                                                }
                                            }
                                            else
                                            {
                                                GlobalEvent.dispatch(eEventName.MessageBoxShow, (new MessageBoxInfo()
                                                {
                                                    btns = Lang.get("cancelOrSureSpace"),
                                                    content = Lang.get("HeroRoleView_HasHeroNotInTeam"),
                                                    title = "",
                                                    callback = (int type, object[] argss) =>
                                                    {
                                                        // Any other button type does nothing, so the chooser
                                                        // stays open.
                                                        if (type == 1)
                                                        {
                                                            // Same filtering and send as in the branch above.
                                                            StringBuilder sb = new StringBuilder();
                                                            //在上阵界面按确认后，玩家挑选的英雄是否有不包含在npc阵容中
                                                            foreach (KeyValuePair<string, RoleData> vp in chooseRole.GetChooseRole())
                                                            {
                                                                //因副本要求等级限制  有玩家主动挑选 但是等级低的英雄的处理
                                                                //当前npc阵容不包含玩家主动选择的英雄时
                                                                if (!allNeedLock.Contains(vp.Value.baseData.Sid))
                                                                {
                                                                    sb.Append(vp.Value.baseData.Sid).Append(",");
                                                                }
                                                            }
                                                            //玩家没有选择英雄的，提示玩家至少选择一位英雄
                                                            if (sb.ToString() == "")
                                                            {
                                                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHeros"), Vector3.zero);
                                                            }
                                                            else
                                                            {
                                                                string role = sb.ToString().Substring(0, sb.Length - 1);
                                                                GameNetBase.getNet<SaintiaCopyNet>().OnFight(model.ActData.id, sData.id.ToInt(), sData.levelid.ToInt(), role, (erlList) =>
                                                                {
                                                                    SceneLoadingModel.inst.OnSetLoadingCallBack(() =>
                                                                    {
                                                                        GlobalEvent.dispatch(eEventName.UserTitleClose);
                                                                        GlobalEvent.dispatch(eEventName.MainUIClose);
                                                                        GlobalEvent.dispatch(eEventName.SaintiaCopyViewClose);
                                                                    });
                                                                    SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(model.CurLevelId), erlList);
                                                                });
                                                            }
                                                        }
                                                    }
                                                }));
                                            }
                                        }
                                        else
                                        {
                                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHeros"), Vector3.zero);
                                        }
                                    };
                                });

                        }
                    };
                }
            }
        }
        // Laid out once after all level items have been added.
        DifficultyGrid.repositionNow = true;
    }
}
