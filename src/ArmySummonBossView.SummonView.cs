/*
 * Boss summon panel for one boss index: it lists every stage of that boss in a stage scroll, each
 * row an ArmySummonBossStage, and shows a fixed set of five consumable items with held counts. It
 * also has buttons for kill awards and a rank view. InitBossSummonView stores the index and root
 * view, takes widget templates from the root's TransfDic, calls RefreshView, then registers the
 * scroll and global-event handlers that OnDestroy removes. RefreshView looks up stage 1 of the
 * index and, only if that exists, rebinds the buttons and rebuilds both lists. A timer started in
 * Init counts seconds and every REFRESHTIME ticks fetches consumable counts and refreshes, unless
 * isLockRefresh is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 召唤Boss总页面
/// </summary>
public class ArmySummonBossSummonView : BaseViewWidgets
{
    /// <summary>
    /// Counted in UpdateTime ticks, which run once per second, so the refresh fires every 20
    /// seconds.
    /// </summary>
    private const int REFRESHTIME = 20;
    //关闭按钮
    [ViewComponentBind(AbsolutePath = "Content/Close")]
    public FUIButton UI_CloseBtn;

    [ViewComponentBind(AbsolutePath = "Content/BossIcon")]
    public FUITexture UI_BossIcon;

    public FUILabel UI_BossName;

    //SummonBoss阶段列表
    [ViewComponentBind(AbsolutePath = "Content/ScrollRoot/ScrollView")]
    public FUIScrollView UI_FStageScroll;
    [ViewComponentBind(AbsolutePath = "Content/ScrollRoot/ScrollView")]
    public UIScrollView UI_StageScroll;

    //击杀奖励按钮
    [ViewComponentBind(AbsolutePath = "Content/RewardBtn")]
    public FUIButton UI_KillAwardBtn;

    //排名按钮
    [ViewComponentBind(AbsolutePath = "Content/SumRank")]
    public FUIButton UI_SumRankBtn;

    //消耗道具列表
    [ViewComponentBind(AbsolutePath = "Content/ConsumeList/ScrollRoot/ScrollView")]
    public FUIScrollView UI_FConsumeScroll;
    [ViewComponentBind(AbsolutePath = "Content/ConsumeList/ScrollRoot/ScrollView")]
    public UIScrollView UI_ConsumeScroll;

    //Widget的物体绑定
    [ViewComponentBind(AbsolutePath = "Widgets")]
    public Transform UI_WidgetsRoot;

    /// <summary>
    /// Template for the kill-award widget, taken from the root's TransfDic under "KillAwardView".
    /// </summary>
    private GameObject killAwardObj;

    private GameObject bossStageGameObj;

    /// <summary>
    /// Boss index whose stages this panel lists; every lookup and filter uses it.
    /// </summary>
    private int currentIndex;

    /// <summary>
    /// IDs of the consumables always shown, in this order, whether or not the player holds them.
    /// </summary>
    private string[] itemString = new string[] { "3944", "3945", "3946", "3947", "3948" };
    private ArmySummonBossView rootView;
    /// <summary>
    /// Rows of the stage scroll; list position equals row index.
    /// </summary>
    private List<ArmySummonBossInfo> bossInfoList;
    private List<AwardData> consumeList;
    /// <summary>
    /// Seconds since the last consumable refresh.
    /// </summary>
    private int second = 0;
    //是否锁定刷新时间
    public bool isLockRefresh = false;

    /// <summary>
    /// 初始化硬编码UI对象
    /// </summary>
    public override void Init()
    {
        base.Init();
        bossInfoList = new List<ArmySummonBossInfo>();
        consumeList = new List<AwardData>();
        //绑定关闭按钮回调
        UI_CloseBtn.OnClickCallback = (GameObject Go) =>
        {
            Close();
            // Closing also broadcasts ArmyBossStatusChange.
            GlobalEvent.dispatch(eEventName.ArmyBossStatusChange);
        };

        // Calls UpdateTime by name right away and then every second; the string must match the
        // method name.
        InvokeRepeating("UpdateTime", 0, 1);
    }

    protected override void OnDestroy()
    {
        UI_FStageScroll.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_FStageScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);

        UI_FConsumeScroll.RemoveEvent(eFUIScrollViewEvent.Init, InitConsumeScrollView);
        UI_FConsumeScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateConsumeScrollView);

        // Removes the ArmyOnSummonBoss listener added in InitBossSummonView.
        GlobalEvent.remove(eEventName.ArmyOnSummonBoss, OnSummonBoss);
        base.OnDestroy();
    }

    /// <summary>
    /// 初始化SummonBoss界面
    /// </summary>
    public void InitBossSummonView(int index, ArmySummonBossView rootView)
    {
        this.currentIndex = index;
        // RefreshView rebuilds this list through RefreshStageScroll, but only when stage-1 info
        // exists; otherwise the entries gathered here stay.
        foreach (var item in ArmySummonBossModel.Instance.m_SummonBossDic)
        {
            if (item.Value.baseData.index == this.currentIndex)
            {
                bossInfoList.Add(item.Value);
            }
        }

        this.rootView = rootView;

        this.bossStageGameObj = rootView.ViewInfo.TransfDic["BossStageItem"].gameObject;
        this.bossStageGameObj.SetActive(true);

        this.killAwardObj = rootView.ViewInfo.TransfDic["KillAwardView"].gameObject;

        // RefreshView runs before the scroll and event handlers are registered.
        RefreshView();

        UI_FStageScroll.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_FStageScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        UI_FConsumeScroll.AddEvent(eFUIScrollViewEvent.Init, InitConsumeScrollView);
        UI_FConsumeScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateConsumeScrollView);
        GlobalEvent.add(eEventName.ArmyOnSummonBoss, OnSummonBoss);
    }

    public void RefreshView()
    {
        // Stage 1 of the index serves for the icon and kill-award index; if it is missing, nothing
        // is refreshed and both lists keep their old contents.
        ArmySummonBossInfo currentBossInfo = ArmySummonBossModel.Instance.GettBossInfoWithIndexStage(currentIndex, 1);

        if (null == currentBossInfo)
        {
        }
        else
        {
            //击杀奖励点击
            UI_KillAwardBtn.OnClickCallback = (go) =>
             {
                 // Builds the kill-award widget from killAwardObj under UI_WidgetsRoot each time
                 // the button is clicked.
                 ArmySummonBossKillAwardView view = this.GetWidgets<ArmySummonBossKillAwardView>(killAwardObj.transform, UI_WidgetsRoot);
                 view.gameObject.SetActive(true);
                 view.InitKillAwardView(currentBossInfo.baseData.index, rootView);
             };

            UI_SumRankBtn.OnClickCallback = (go) =>
            {
                // The rank widget is built only after the SumRank request returns its list.
                ArmyTrialView aTrialView = BaseView.getView<ArmyTrialView>();
                Transform trs = aTrialView.ViewInfo.DicGet("ArmyTrialSumRankView");

                GameNetBase.getNet<ArmyTrialNet>().SumRank((list) =>
                {
                    (aTrialView.GetWidgets<ArmyTrialSumRankView>(trs, UI_WidgetsRoot)).InitData(list);
                });
            };

            //boss图标
            UI_BossIcon.load(currentBossInfo.baseData.icon);

            // Hides the shared item tip so it does not stay open across a refresh.
            ArmtTrialItemTipsView tip = BaseView.getView<ArmyTrialView>().TipsView;
            if (tip != null)
            {
                tip.gameObject.SetActive(false);
            }
           
            RefreshStageScroll();
            RefreshConsumeScroll();
        }
    }

    /// <summary>
    /// 召唤Boss成功
    /// </summary>
    void OnSummonBoss(params object[] args)
    {
        // Reloads army info, then the hurt rank, and closes the panel after both; RefreshView
        // below runs first, before either reply arrives.
        GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(false, () =>
        {
            ArmySummonBossModel.Instance.GetHurtRank(() =>
            {
                Close();
            });
        });
        RefreshView();
    }

    /// <summary>
    /// 初始化阶段列表
    /// </summary>
    private void InitFuiScrollView(params object[] args)
    {
        // Builds a stage row from the bossStageGameObj template and passes this panel so the row
        // can refresh or close it.
        int index = (int)args[0];
        ArmySummonBossStage view = this.GetWidgets<ArmySummonBossStage>(bossStageGameObj.transform, UI_FStageScroll.transform);
        view.gameObject.SetActive(true);
        view.InitBossStageItem(bossInfoList[index].id, rootView, this);
        GameObject go = view.gameObject;
        go.SetActive(true);
        UI_FStageScroll.nodeList[index] = go;
    }

    /// <summary>
    /// 刷新阶段列表
    /// </summary>
    private void UpdateFuiScrollView(params object[] args)
    {
        // Reuses the GameObject in args[1] and its ArmySummonBossStage component instead of
        // creating a new row.
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];
        go.SetActive(true);
        ArmySummonBossStage view = go.GetComponent<ArmySummonBossStage>();
        view.InitBossStageItem(bossInfoList[index].id, rootView, this);
    }

    /// <summary>
    /// 刷新BossStage列表
    /// </summary>
    private void RefreshStageScroll()
    {
        if (UI_FStageScroll.nodeList != null)
        {
            UI_FStageScroll.cleanAll();
        }
        // count becomes the highest stage number among this index's bosses and is passed to the
        // sort below.
        int count = 0;
        bossInfoList.Clear();
        foreach (var item in ArmySummonBossModel.Instance.m_SummonBossDic)
        {
            if (item.Value.baseData.index == this.currentIndex)
            {
                bossInfoList.Add(item.Value);
                if (item.Value.baseData.stage > count)
                {
                    count = item.Value.baseData.stage;
                }
            }
        }
        // The delegate ignores y and returns a key for x: stages 1 to 5 map to their own number,
        // any other stage to 0.
        Comparison<ArmySummonBossInfo> com = delegate(ArmySummonBossInfo x, ArmySummonBossInfo y)
        {
            int xxi = 0;
            switch (x.baseData.stage)
            {
                case 5:
                    xxi = 5;
                    break;
                case 4:
                    xxi = 4;
                    break;
                case 3:
                    xxi = 3;
                    break;
                case 2:
                    xxi = 2;
                    break;
                case 1:
                    xxi = 1;
                    break;
                default:
                    break;
            }
            return xxi;
        };

        // The key delegate and the highest stage are passed to GameUtils.SortListWithElement
        // before the rows are loaded.
        GameUtils.SortListWithElement(bossInfoList, com, count);

        //加载阶段列表
        UI_FStageScroll.reLoad(bossInfoList.Count);
    }

    /// <summary>
    /// 初始化消耗道具列表
    /// </summary>
    private void InitConsumeScrollView(params object[] args)
    {
        // Builds the item from the "CommonItem" template; the tip award carries the held count
        // from consumeList.
        int index = (int)args[0];
        var commonItem = rootView.GetWidgets<CommonItem>(rootView.ViewInfo.TransfDic["CommonItem"], UI_FConsumeScroll.transform);
        var award = new AwardData(consumeList[index].mItemData.sid, (int)consumeList[index].mCount, AwardType.prop);
        ItemUtils.LoadAwardItem(commonItem, consumeList[index], new GeneralCommonInfo() { C_Scroll = true, C_Size = 0.8f }, (go, info) =>
         {
             // A hidden count label is turned on and set to "0", so every fixed item shows a
             // number.
             var num = go.transform.Find("icon/num").gameObject;
             if (null != num && !num.activeInHierarchy)
             {
                 num.SetActive(true);
                 num.GetComponent<FUILabel>().text = "0";
             }
             //点击回调
             go.GetComponentInChildren<FUIButton>().onPressCallBack = (item, b) =>
             {
                 var view = BaseView.getView<ArmyTrialView>();
                 if (view.TipsView == null)
                 {
                     view.TipsView = view.GetWidgets<ArmtTrialItemTipsView>(ViewInfo.DicGet("Tips"), view.transform);
                     view.TipsView.gameObject.SetActive(false);
                 }
                 if (b)
                 {
                     // While pressed, the tip moves under the item's third ancestor at the second
                     // ancestor's position offset by (+170, +170); release returns it hidden to
                     // ArmyTrialView.
                     Vector3 pos = go.transform.parent.parent.localPosition;
                     view.TipsView.transform.parent = go.transform.parent.parent.parent;
                     view.TipsView.transform.localPosition = new Vector3(pos.x + 170, pos.y + 170, 0);
                     view.TipsView.gameObject.SetActive(true);
                     view.TipsView.InitData(award, true);
                 }
                 else
                 {
                     view.TipsView.transform.parent = view.transform;
                     view.TipsView.transform.localPosition = Vector3.zero;
                     view.TipsView.gameObject.SetActive(false);
                 }
             };
         });
        GameObject itemGo = commonItem.gameObject;
        itemGo.SetActive(true);
        UI_FConsumeScroll.nodeList[index] = itemGo;
        // Snaps the consume list back to its start after each new row.
        UI_FConsumeScroll.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 刷新消耗道具列表
    /// </summary>
    private void UpdateConsumeScrollView(params object[] args)
    {
        int index = (int)args[0];
        // Unlike InitConsumeScrollView this uses the "RewardItem" template and does not reset the
        // scroll position.
        var commonItem = rootView.GetWidgets<CommonItem>(rootView.ViewInfo.TransfDic["RewardItem"], UI_FConsumeScroll.transform);
        var award = new AwardData(consumeList[index].mItemData.sid, (int)consumeList[index].mCount, AwardType.prop);
        ItemUtils.LoadAwardItem(commonItem, consumeList[index], new GeneralCommonInfo() { C_Scroll = true, C_Size = 0.8f }, (go, info) =>
        {
            var num = go.transform.Find("icon/num").gameObject;
            if (null != num && !num.activeInHierarchy)
            {
                num.SetActive(true);
                num.GetComponent<FUILabel>().text = "0";
            }
            //点击回调
            go.GetComponentInChildren<FUIButton>().onPressCallBack = (item, b) =>
            {
                var view = BaseView.getView<ArmyTrialView>();
                if (view.TipsView == null)
                {
                    view.TipsView = view.GetWidgets<ArmtTrialItemTipsView>(ViewInfo.DicGet("Tips"), view.transform);
                    view.TipsView.gameObject.SetActive(false);
                }
                if (b)
                {
                    Vector3 pos = go.transform.parent.parent.localPosition;
                    view.TipsView.transform.parent = go.transform.parent.parent.parent;
                    view.TipsView.transform.localPosition = new Vector3(pos.x + 170, pos.y + 170, 0);
                    view.TipsView.gameObject.SetActive(true);
                    view.TipsView.InitData(award, true);
                }
                else
                {
                    view.TipsView.transform.parent = view.transform;
                    view.TipsView.transform.localPosition = Vector3.zero;
                    view.TipsView.gameObject.SetActive(false);
                }
            };
        });

        GameObject itemGo = commonItem.gameObject;
        itemGo.SetActive(true);
        UI_FConsumeScroll.nodeList[index] = itemGo;
    }

    /// <summary>
    /// 刷新消耗道具列表
    /// </summary>
    private void RefreshConsumeScroll()
    {
        // Existing rows are cleared only when the node list exists.
        if (UI_FConsumeScroll.nodeList != null)
        {
            UI_FConsumeScroll.cleanAll();
        }
        consumeList.Clear();

        // Held counts are keyed by sid; Dictionary.Add throws if m_HaveConsumeList holds the same
        // sid twice.
        Dictionary<string, long> dic = new Dictionary<string, long>();
        for (int i = 0; i < ArmySummonBossModel.Instance.m_HaveConsumeList.Count; i++)
        {
            var item = ArmySummonBossModel.Instance.m_HaveConsumeList[i];
            dic.Add(item.mItemData.sid, item.mCount);
        }
        // Produces exactly one entry per fixed ID, with the held count or 0, cast from long to
        // int. Example: holding 7 of the second ID gives counts 0, 7, 0, 0, 0.
        for (int i = 0; i < itemString.Length; i++)
        {
            if (dic.ContainsKey(itemString[i]))
            {
                var a = new AwardData(itemString[i], (int)dic[itemString[i]], AwardType.prop);
                consumeList.Add(a);
            }
            else
            {
                var b = new AwardData(itemString[i], 0, AwardType.prop);
                consumeList.Add(b);
            }
        }
        UI_FConsumeScroll.reLoad(consumeList.Count);
    }

    private void UpdateTime()
    {
        var nowTime = STime.getNowUnixTime();
        second++;
        // While isLockRefresh is set, second keeps growing past 20, so the fetch fires on the
        // first tick after unlocking.
        if (second >= REFRESHTIME && !isLockRefresh)
        {
            second = 0;
            GameNetBase.getNet<ArmySummonBossNet>().GetConsumeProp(() =>
            {
                // The view is rebuilt only after the server returns consumable counts.
                RefreshView();
            });
        }
    }
}
