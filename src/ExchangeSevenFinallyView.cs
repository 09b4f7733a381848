/*
 * Shows one of two final-goal panels. InitSevenActity builds the seven-day goal from config "1"
 * and ActivitySevenDayModel; InitSuperActity builds the super distribution from config "2" and
 * SuperCarnivalModel. Each fills the shared header (description, icon, award icons, progress and
 * end time) and then a grid of ExchangeSevenFinallyItem rows. The super panel keeps its configs in
 * cofglist so UpadateGrid can re-sort and refill the same rows after a claim. It also runs a
 * per-second Timer that counts EndTimer down.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// 资源大派送活动察看
/// </summary>
public class ExchangeSevenFinallyView : BaseViewWidgets
{
    private FUIButton CloseBtn;
    //panel Transfrom
    private Transform trans;
    //超资源大派送物品
    private GameObject itemGo;
    // 7日目标格子
    private UIGrid ParentGrid;
    //进度信息
    private FUILabel MaxIndex;
    //头像
    private FUITexture PlayerIcon;
    //文字描述
    private FUILabel NameDes;
    //奖励节点
    private Transform IconTrans;
    //资源大派送截止时间
    private double EndTimer;
    //截止时间倒计时
    private FUILabel TimerLabel;
    //物品列表
    private List<ExchangeSuperFinallyConfig> cofglist;
    /// <summary>
    /// Row lookup, keyed by config id in the seven-day panel and by row position in the super
    /// panel.
    /// </summary>
    private Dictionary<int, ExchangeSevenFinallyItem> ItemDic = new Dictionary<int, ExchangeSevenFinallyItem>();
    public override void Init()
    {
        base.Init();
        InitUI();
    }
    void InitUI()
    {
        trans = transform;
        CloseBtn = Utils.FindObj<FUIButton>(trans, "content/closebtn");
        itemGo = trans.Find("item").gameObject;
        ParentGrid = Utils.FindObj<UIGrid>(trans, "content/Scroll View/grid");
        MaxIndex = Utils.FindObj<FUILabel>(trans, "content/jindunumber");
        PlayerIcon = Utils.FindObj<FUITexture>(trans, "content/playericon");
        NameDes = Utils.FindObj<FUILabel>(trans, "content/name");
        IconTrans = trans.Find("content/Panel/icon").transform;
        TimerLabel = Utils.FindObj<FUILabel>(trans, "content/timer");
        CloseBtn.OnClickCallback = delegate (GameObject obj)
        {
            Close();
        };
    }
    #region 七日目标

    public void InitSevenActity()
    {

        //描述  图标  目标值
        var info = GameConfig.get<ExchangeSevenFinallyMaxConfig>("1");
        NameDes.setText(info.Des);
        PlayerIcon.load(info.playerIcon);
        //资源分配表数据
        var ceglist = Config.getConfig<ExchangeSevenFinallyConfig>();
        var itemgo = ViewInfo.TransfDic["FinallItem"];

        //倒计时
        var TimerSpam = ActivitySevenDayModel.inst.GetLastTimer() - STime.getNowDateTime();
        // EndTimer is set, but no Timer is started for this panel; the label shows the fixed end
        // time instead.
        EndTimer = TimerSpam.TotalSeconds;
        //倒计时描述具体时间
        TimerLabel.setText(Lang.get("Event_end_time") + STime.TimeFormatConversion(ActivitySevenDayModel.inst.GetLastTimer()));
        //加载物品列表
        for (int i = 0; i < info.award.Length; i++)
        {
            var item = GetWidgets<CommonItem>(itemgo.transform, IconTrans);
            item.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            ItemUtils.LoadAwardItem(item, info.award[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = false
            });
        }
        //进度信息
        MaxIndex.setText(Lang.get("ExchangeSeven_finally", ActivitySevenDayModel.inst.finallyMax + "/" + info.maxnNmber));
        //资源大派送
        foreach (var child in ceglist)
        {
            // One row per seven-day config, stored by id so claimed ids can be marked below.
            var item = GetWidgets<ExchangeSevenFinallyItem>(itemGo.transform, ParentGrid.transform);
            var cfg = child.Value as ExchangeSevenFinallyConfig;
            item.SetData(cfg, info.maxnNmber.ToString());
            ItemDic.Add(cfg.id, item);
        }
        //已经领取的道具列表
        for (int i = 0; i < ActivitySevenDayModel.inst.finallyAward.Count; i++)
        {
            // Only ids among the built rows are marked claimed; other ids are skipped.
            if (ItemDic.ContainsKey(ActivitySevenDayModel.inst.finallyAward[i]))
            {
                ItemDic[ActivitySevenDayModel.inst.finallyAward[i]].SetGetItem();
            }
        }
        //刷新
        ParentGrid.enabled = true;
        // The grid is enabled and repositioned once all rows exist.
        ParentGrid.Reposition();
    }
    #endregion

    #region 七日超级资源派送
    public void InitSuperActity()
    {

        //描述  图标  目标值
        var info = GameConfig.get<ExchangeSevenFinallyMaxConfig>("2");
        NameDes.setText(info.Des);
        PlayerIcon.load(info.playerIcon);
        //资源分配表数据
        var ceglist = Config.getConfig<ExchangeSuperFinallyConfig>();
        cofglist = new List<ExchangeSuperFinallyConfig>();
        var itemgo = ViewInfo.TransfDic["FinallItem"];
        //倒计时
        var TimerSpam = SuperCarnivalModel.inst.endDateTime - STime.getNowDateTime();
        EndTimer = TimerSpam.TotalSeconds;
        // Cancelling first stops repeated calls from stacking a second per-second timer; the first
        // tick runs at once.
        CancelInvoke("Timer");
        InvokeRepeating("Timer", 0f, 1f);
        //加载物品列表
        for (int i = 0; i < info.award.Length; i++)
        {
            var item = GetWidgets<CommonItem>(itemgo.transform, IconTrans);
            item.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            ItemUtils.LoadAwardItem(item, info.award[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = false
            }, delegate (GameObject go, CommonInfo commonInfo) { });
        }
        //进度信息
        MaxIndex.setText(Lang.get("ExchangeSeven_finally",SuperCarnivalModel.inst.MaxSorce+"/"+info.maxnNmber));
        //资源大派送
        foreach (var child in ceglist)
        {
            // The configs are copied into cofglist so UpadateGrid can sort them.
            cofglist.Add((ExchangeSuperFinallyConfig)child.Value);
        }

        UpadateGrid();

    }
    /// <summary>
    /// 实例化items
    /// </summary>
    /// <param name="cfgslist"></param>
    public void InstExchSevenFialluItem(List<ExchangeSuperFinallyConfig> cfgslist)
    {
        // Rows already under the grid are reused. When there are fewer children than configs, new
        // rows are created; otherwise child i is refilled with config i, so after a re-sort the
        // same objects show the new order.
        List<Transform> cgds = new List<Transform>();
        //当前列表下所子物体
        cgds = ParentGrid.GetChildList();
        for (int i = 0; i < cfgslist.Count; i++)
        {
            //实列化
            if (cgds.Count < cfgslist.Count)
            {
                var item = GetWidgets<ExchangeSevenFinallyItem>(itemGo.transform, ParentGrid.transform);
                item.SetSuperData(cfgslist[i], cfgslist[i].id.ToString(), this);
                if (!ItemDic.ContainsKey(i))
                    ItemDic.Add(i, item);
            }
            else
            {
                //对实列化产生的物品重新赋值调整
                var item = cgds[i].GetComponent<ExchangeSevenFinallyItem>();
                item.SetSuperData(cfgslist[i], cfgslist[i].id.ToString(), this);
            }
        }
        //已经领取的道具列表
        for (int i = 0; i < SuperCarnivalModel.inst.GetAwardList.Count; i++)
        {
            //设置卖过的物品不可见
            if (i != SuperCarnivalModel.inst.GetAwardList.Count)
            {
                // Marks rows as claimed, counting back from the highest ItemDic key, one per entry
                // in GetAwardList; with 5 rows and 2 claims, keys 4 and 3 are marked.
                ItemDic[ItemDic.Count-1-i].SetGetItem();
            }
            else
            {
                ItemDic[ItemDic.Count - i].SetGetItem();
             }
        }
        //刷新
        ParentGrid.enabled = true;
        ParentGrid.Reposition();
    }
    /// <summary>
    /// 刷新排列
    /// </summary>
    public void UpadateGrid()
    {
        // Orders by each config's Sort() value, with ties broken by id.
        cofglist = (from child in cofglist orderby child.Sort(), child.id select child).ToList();
        InstExchSevenFialluItem(cofglist);
    }
    #endregion

    #region 超级资源派送倒计时
    /// <summary>
    /// 计时器相关
    /// </summary>
    private void Timer()
    {
        // Runs once a second via InvokeRepeating; EndTimer is clamped at zero so the display stops
        // at 0.
        EndTimer--;
        if (EndTimer <= 0)
            EndTimer = 0;
        // The cast drops fractional seconds. Example: 90061 seconds gives 1 day and 01:01:01, with
        // days passed separately because the format only covers hours, minutes and seconds.
        System.TimeSpan ts = new System.TimeSpan(0, 0, (int)EndTimer);
        string endTime = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
        TimerLabel.setText(Lang.get("ExchangeSevenFinally_time", ts.Days.ToString(), endTime));
    }
    #endregion
}
