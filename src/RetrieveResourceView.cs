/*
 * Shows a resource-retrieval window with three reward tabs (experience, prop, money), each listing
 * two rows built from configs keyed by the player's grade. Start loads the two configs, binds the
 * tab, close and help handlers, and fills a scroll view whose Init and UpdateItem events both go
 * into InstItem for the current tab. InstItem picks the tab's reward array and network type,
 * scales counts by the model's multiplier, and wires a claim button that calls the network. A
 * successful claim records the type in Model.awardsedtypedic. That dictionary drives the got-award
 * marks, the tab red dots and whether the once-per-second countdown runs.
 */
using System;
using System.Collections.Generic;
using static Def;
using UnityEngine;

public class RetrieveResourceView : BaseView
{
    #region UI对应参数
    /// <summary>
    /// 关闭
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    /// <summary>
    /// 帮助
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Help;


    #region 三个标签对应参数
    /// <summary>
    /// 经验标签
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/")]
    public UIToggle UI_ExperienceTag;
    /// <summary>
    /// 经验的小红点
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/ExperienceTag")]
    public UISprite UI_Expoint;

    /// <summary>
    /// 资源的标签
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/")]
    public UIToggle UI_PropTag;
    /// <summary>
    /// 资源的小红点
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/PropTag")]
    public UISprite UI_Propoint;


    /// <summary>
    /// 金钱的标签
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/")]
    public UIToggle UI_MoneyTag;
    /// <summary>
    /// 金钱的小红点
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/MoneyTag")]
    public UISprite UI_Monpoint;

    #endregion

    /// <summary>
    /// 奖励资源
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_item;

    /// <summary>
    /// 奖励的资源类型
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/")]
    public UISprite UI_Resources;

    /// <summary>
    /// 副本加成中的数量图标
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_Container;

    /// <summary>
    /// 小提示
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/Tips")]
    public FUILabel UI_Label;

    /// <summary>
    /// 副本加成
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_FindWay;

    /// <summary>
    /// 时间提示
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/TimeHint")]
    public FUILabel UI_timehint;

    #endregion

    /// <summary>
    /// Template transform for CommonItem, taken from ViewInfo in Awake; InitstanceObj builds every
    /// reward icon from it.
    /// </summary>
    public Transform item;
    /// <summary>
    /// 滚动列表
    /// </summary>
    private FUIScrollView Fsv;

    /// <summary>
    /// Assigned in Start, so it is still null while Awake runs.
    /// </summary>
    private RetrieveResourceModel Model;
    /// <summary>
    /// 默认选中的标签
    /// </summary>
    public TogType type = TogType.exp;

    /// <summary>
    /// Tab selected before the current one; ChangeLabelColour restores its colours. It is null
    /// until the first tab change, so only the highlight is applied then.
    /// </summary>
    GameObject lastbtn;

    /// <summary>
    /// Filled once by circulation; its Count is handed to reLoad, so each row index the scroll view
    /// reports indexes straight into this list.
    /// </summary>
    List<RetrieveResourcesCfg> listcfg = new List<RetrieveResourcesCfg>();

    List<AwardData> awardList = new List<AwardData>();

    protected override void Awake()
    {
        base.Awake();
        // Found in Awake so that Start can set its layout and events before the first reLoad.
        Fsv = find<FUIScrollView>(transform, "Content/VS/sv");
        item = ViewInfo.TransfDic["CommonItem"];
    }


    protected override void Start()
    {
        base.Start();

        Model = RetrieveResourceModel.inst;

        // Layout values must be set before reLoad at the end of Start, which creates the rows.
        Fsv.nodeHeight = 165;
        Fsv.nodeWidth = 0;
        Fsv.lineCount = 2;

        // Each tab's change event goes to OnclickTog with that tab's GameObject, whose name then
        // decides the tab type.
        EventDelegate.Add(UI_ExperienceTag.onChange, () =>
        {
            OnclickTog(UI_ExperienceTag.gameObject);
        });
        EventDelegate.Add(UI_PropTag.onChange, () =>
        {
            OnclickTog(UI_PropTag.gameObject);
        });
        EventDelegate.Add(UI_MoneyTag.onChange, () =>
        {
            OnclickTog(UI_MoneyTag.gameObject);
        });

        UI_Close.OnClickCallback = OnClickClose;
        UI_Help.OnClickCallback = OnClickFailHelp;
        // Init builds a new row and UpdateItem refills an existing one; both end in InstItem with
        // the current type.
        Fsv.AddEvent(eFUIScrollViewEvent.Init, FindResourceInitTtem);
        Fsv.AddEvent(eFUIScrollViewEvent.UpdateItem, FindResourcesUpdate);
        UI_Label.text = Lang.get("Find_Resources_tips");
        UI_FindWay.text = Lang.get("Find_Resources_find_way");
        // Must run before reLoad, otherwise listcfg.Count would be 0 and no rows would be created.
        circulation(Model.usergrade);
        Fsv.reLoad(listcfg.Count);

        //显示角色信息
        CommonUserTittle commonUserTittle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["CommonUserTittle"], UI_Container.transform);
        //设置小红点
        CheckPoint();

        // Six network types can be recorded (exp, exp_buy, resource, resource_buy, money,
        // money_buy). Fewer than six entries means something is still claimable, so updatetime is
        // started by name, running at once and then every second.
        if (Model.awardsedtypedic.Count < 6)
        {
            InvokeRepeating("updatetime", 0, 1);
        }

    }

    /// <summary>
    ///每秒刷新时间
    /// </summary>
    private void updatetime()
    {
        //可领取的最后时间
        long _time = Model.time + 24 * 60 * 60;
        //还差的时间
        int aa = STime.getRemainingTime(_time);
        // The deadline is Model.time plus 86400 seconds. While time remains, the label shows it
        // formatted as h:m:s, for example 3661 seconds left. At zero or below, the window closes.
        if (aa > 0)
            UI_timehint.text = Lang.get("Find_Resources_find_time", Utils.SecondFormat(aa, "h:m:s"));
        else
        {
            // Passes null because OnClickClose ignores its argument; any open message box is also
            // told to close.
            OnClickClose(null);
            //检查是否开启了一个messageboxview
            if (Facade.getModuleView<MessageBoxController, MessageBoxView>()) GlobalEvent.dispatch(eEventName.MessageBoxClose);
        }
    }

    /// <summary>
    /// 标签的切换
    /// </summary>
    /// <param name="go"></param>
    public void OnclickTog(GameObject go)
    {
        //清除先前显示的类型
        Fsv.cleanAll();

        //切换显示的类型
        if (go.name == "ExperienceTag")
        {
            // Names must match the tab GameObjects exactly; any other name leaves type unchanged,
            // but the list is still cleared and reloaded.
            type = TogType.exp;
        }
        if (go.name == "PropTag")
        {
            type = TogType.resource;
        }
        if (go.name == "MoneyTag")
        {
            type = TogType.money;
        }
        
        // Highlights the new tab and restores the previous one; lastbtn is updated afterwards so
        // the next switch knows what to restore.
        ChangeLabelColour(go, lastbtn);
        lastbtn = go;
        // After cleanAll, reLoad runs Init again for each row, so InstItem rebuilds every row for
        // the new type.
        Fsv.reLoad(listcfg.Count);
    }

    /// <summary>
    /// 通过 等级获取到租的cfg
    /// </summary>
    /// <param name="grade"></param>
    private void circulation(int grade)
    {
        // Builds config keys from the grade and the index, for example grade 35 gives "35+0" and
        // "35+1". It appends without clearing, and only Start calls it.
        for (int i = 0,count = 2; i < count; i++)
        {
            listcfg.Add(Config.get<RetrieveResourcesCfg>(grade.ToString() + "+" + i));
        }
    }

    /// <summary>
    /// 创建资源的时候调用
    /// </summary>
    /// <param name="args"></param>
    private void FindResourceInitTtem(params object[] args)
    {
        // args[0] is the row index; it also becomes the row's name.
        if (args == null) return;

        int idx = (int)args[0];
        // Clones the UI_item template under the scroll view and activates the copy.
        GameObject item = NGUITools.AddChild(Fsv.gameObject, UI_item);
        item.gameObject.SetActive(true);
        item.name = idx.ToString();

        InstItem(item, listcfg[idx], type);
        
        // Stores the row in nodeList so the scroll view can hand it back in later UpdateItem
        // calls; ResetPosition then moves the view back to its start.
        Fsv.nodeList[idx] = item;
        Fsv.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 刷新的时候调用
    /// </summary>
    /// <param name="args"></param>
    private void FindResourcesUpdate(params object[] args)
    {
        if (args == null) return;
        int idx = (int)args[0];
        // args[1] is the existing row GameObject being reused for index idx.
        GameObject item = (GameObject)args[1];

        item.name = idx.ToString();

        InstItem(item, listcfg[idx], type);
    }

    /// <summary>
    /// 关闭页面
    /// </summary>
    /// <param name="go"></param>
    private void OnClickClose(GameObject go)
    {
        // The go argument is unused, so callers may pass null; the sync handle is finished right
        // after the close is dispatched.
        SyncUiEvent syncHandle = new SyncUiEvent();
        CloseAndDispatchFullView(syncHandle);
        syncHandle.TryFinish();
    }

    /// <summary>
    /// 放入界面
    /// </summary>
    /// <param name="go"></param>
    /// <param name="cfg"></param>
    /// <param name="type"></param>
    private void InstItem(GameObject go, RetrieveResourcesCfg cfg, TogType type)
    {
        // Receives the tab's reward list already multiplied by Model.awardsmultiple; the claim
        // callback and InitstanceObj both use this copy.
        int[][] strarr = null;
        //网络层需要的奖励类型
        string netType = "rmb";
        //根据不同的标签选中不同的奖励列表
        if (type == TogType.exp)
        {
            // UI_Resources is one sprite shared by all rows, so every row sets it to the same name
            // for the current tab.
            UI_Resources.spriteName = "exp";
            // is_free 0 gives the plain type name and any other value adds "_buy", for example a
            // paid money row sends "money_buy". The same string is the key in awardsedtypedic.
            strarr = Circulation(cfg.experience_awards);
            if (cfg.is_free == 0) netType = "exp";
            else netType = "exp_buy"; 
        }
        else if (type == TogType.money)
        {
            UI_Resources.spriteName = "money";
            strarr = Circulation(cfg.money_awards);
            if (cfg.is_free == 0) netType = "money";
            else netType = "money_buy";
        }
        else if (type == TogType.resource)
        {
            UI_Resources.spriteName = "prop";
            strarr = Circulation(cfg.prop_awards);
            if (cfg.is_free == 0) netType = "resource";
            else netType = "resource_buy";
        }

        //拿到列表上的组件
        FUIButton btn = find<FUIButton>(go.transform, "btn");
        // The row's children are looked up by fixed paths inside the UI_item template.
        UIGrid uiGrid = find<UIGrid>(go.transform, "bg/Grid");
        UISprite spendmont = find<UISprite>(go.transform, "spenddiamont");
        //找回文本
        FUILabel label = find<FUILabel>(go.transform, "FindLabel");
        GameObject gotawardSprite = go.transform.Find("GotAwards").gameObject;

        // A recorded type shows the got-award mark and hides the button and cost icon; otherwise
        // all three are reset, which matters because rows are reused.
        if (Model.awardsedtypedic.ContainsKey(netType))
        {
            gotawardSprite.SetActive(true);
            btn.gameObject.SetActive(false);
            spendmont.gameObject.SetActive(false);
        }
        else
        {
            gotawardSprite.SetActive(false);
            btn.gameObject.SetActive(true);
            spendmont.gameObject.SetActive(true);
        }

        // The closure captures this row's netType, strarr, cfg and widgets; a reused row gets a
        // new callback on each InstItem.
        btn.OnClickCallback = (arg) =>
        {
            Log.l("领奖类型:"+netType);
            CallBack call = () =>
            {
                // The network result ge is cast to bool; false leaves the row and model unchanged.
                GameNetBase.getNet<RetrieveResourceNet>().getawards(netType, (ge) =>
                {
                    if ((bool)ge)
                    {
                        //领取奖励
                        CommonGetAwardView _temp = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["CommonGetAwardView"], transform);
                        // Pops up the same multiplied rewards that the row displays.
                        _temp.ShowAwards(strarr, null);

                        //放入列表容器
                        if (!Model.awardsedtypedic.ContainsValue(netType))
                        {
                            Model.awardsedtypedic.Add(netType, netType);
                        }
                        gotawardSprite.gameObject.SetActive(true);
                        btn.gameObject.SetActive(false);
                        spendmont.gameObject.SetActive(false);

                        // Refreshes the tab red dots now that one more type is recorded.
                        CheckPoint();

                        // Paid rows deduct 50 rmb locally only after the server reports success.
                        if (cfg.is_free == 1)
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, 50);
                    }
                });
            };
            // Paid rows ask for confirmation of the 50 rmb cost before sending the request; free
            // rows send it at once.
            if (cfg.is_free == 1)
            {
                GameUtils.RmbConsumeDoubleTips(50, () =>
                {

                    //扣钻石
                    call();
                });
            }
            else
            {
                call();
            }


        };

        // Free rows always hide the cost icon, which overrides the reset in the earlier branch;
        // paid rows set it to the rmb sprite.
        if (cfg.is_free == 0)
        {
            spendmont.gameObject.SetActive(false);
            label.text = Lang.get("Find_Resources_free_find");
        }
        else
        {
            label.text = Lang.get("Find_Resources_diamond_find");
            spendmont.spriteName = "rmb";
        }

        // Rebuilds the row's reward icons from the multiplied list at scale 1.
        InitstanceObj(uiGrid, strarr, 1f);
    }

    /// <summary>
    /// 实例化奖励
    /// </summary>
    /// <param name="grid"></param>
    /// <param name="_award"></param>
    /// <param name="size"></param>
    /// <param name="handle"></param>
    private void InitstanceObj(UIGrid grid, int[][] _award, float size, AsyncCombiner.AsyncHandle handle = null)
    {
        // Clears old icons first, because reused rows would otherwise keep the previous tab's
        // rewards.
        Utils.clearChild(grid.transform);
        for (int i = 0, count = _award.Length; i < count; i++)
        {
            // One CommonItem per reward entry; each entry is [type, id, count].
            CommonItem commonItem = GetWidgets<CommonItem>(item, grid.transform);
            ItemUtils.LoadAwardItem(commonItem, _award[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
                C_ShowTips = true
            }, (go, info) => { });
            
        }
        // Asks the grid to lay out its new children.
        grid.repositionNow = true;
    }

    /// <summary>
    /// 奖励的列表重新组装
    /// </summary>
    /// <param name="strarr"></param>
    /// <returns></returns>
    private int[][] Circulation(int[][] strarr)
    {
        // Copies each entry, keeping the type and id and multiplying the count. For example, [1,
        // 1001, 50] with awardsmultiple 2 becomes [1, 1001, 100]. Each entry needs at least three
        // ints, and the config array itself is left unchanged.
        int[][] temp = new int[strarr.Length][];
        for (int i = 0; i < strarr.Length; i++)
        {
            temp[i] = new int[3];
            int[] colour = strarr[i];
            int type = colour[0];
            int id = colour[1];
            //将自己的加成奖励放进去
            int count = colour[2] * Model.awardsmultiple;
            temp[i][0] = type;
            temp[i][1] = id;
            temp[i][2] = count;
        }
        return temp;
    }

    /// <summary>
    /// 帮助页面的展现
    /// </summary>
    /// <param name="go"></param>
    private void OnClickFailHelp(GameObject go)
    {
        //在资源找回的flag下面挂载一个组件，然后展现
        CommonRuleWidget _view = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), transform);
        // Fills the rule widget from the RetrieveResourcesHelp config.
        _view.SetData(Config.getConfig<RetrieveResourcesHelp>());
    }

    /// <summary>
    /// 检测小红点
    /// </summary>
    private void CheckPoint()
    {
        //筛选
        if (!Model.awardsedtypedic.ContainsValue("exp") || !Model.awardsedtypedic.ContainsValue("exp_buy"))
        {
            // A tab's dot stays on while either its free or its paid type is missing. For example,
            // exp claimed without exp_buy keeps the experience dot lit. It turns off only once
            // both are recorded.
            UI_Expoint.gameObject.SetActive(true);
        }
        else
        {
            UI_Expoint.gameObject.SetActive(false);
        }

        if (!Model.awardsedtypedic.ContainsValue("resource") || !Model.awardsedtypedic.ContainsValue("resource_buy"))
        {
            UI_Propoint.gameObject.SetActive(true);
        }
        else
        {
            UI_Propoint.gameObject.SetActive(false);
        }

        if (!Model.awardsedtypedic.ContainsValue("money") || !Model.awardsedtypedic.ContainsValue("money_buy"))
        {
            UI_Monpoint.gameObject.SetActive(true);
        }

        else
        {
            UI_Monpoint.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// 颜色切换
    /// </summary>
    /// <param name="go"></param>
    /// <param name="ge"></param>
    public void ChangeLabelColour(GameObject go, GameObject ge = null)
    {
        // go is the newly selected tab and gets the highlight colours; ge is the previous tab and
        // gets the plain colours.
        if (go != null)
        {
            FUILabel fuilabel = go.transform.Find("Label").GetComponent<FUILabel>();
            // Colours are given as 0–255 values divided by 255f, because Unity's Color takes 0–1
            // components.
            fuilabel.effectColor = new Color(95/255f, 9/255f, 0/255f, 255/255f);
            fuilabel.color = new Color(255/255f, 253/255f, 188/255f, 255 /255f);
        }

        if (ge != null)
        {
            FUILabel fuilabel = find<FUILabel>(ge, "Label");
            fuilabel.effectColor = new Color(15 / 255f, 61 / 255f, 71 / 255f, 255 / 255f);
            fuilabel.color = new Color(147 / 255f, 190 / 255f, 199 / 255f, 255 / 255f);
        }

    }

}
