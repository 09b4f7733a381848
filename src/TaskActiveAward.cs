/*
 * Popup that shows the reward for one daily or achievement activity milestone and lets the player
 * claim it. Init caches child widgets and the reward templates, and OnShow makes a click on the
 * mask close the popup. A caller then fills it with OnRefreshDailyData or
 * OnRefreshAchievementData, passing the milestone index, its goal and the owning TaskSystemView.
 * Each refresh reads the current activity count from TaskSystemModel, lays out reward items from
 * TaskActiveConfig, and binds the button either to request the claim from the server or just to
 * close. After a claim the callback shows the award popup, records the index as claimed and asks
 * TaskSystemView to refresh its title.
 */
using UnityEngine;

public class TaskActiveAward : BaseViewWidgets
{
    #region Section Variables

    private FUILabel m_title;
    private FUILabel m_label;
    private FUIButton m_btn;

    private UIGrid m_itemUIGrid;
    private Transform m_awardPropItem;
    private Transform m_Resouce;
    private Transform m_GetItemView;
    //日常活度、成就活度
    private TaskSystemView m_TaskSystemView;
    private Transform m_Transform;
    #endregion

    public override void Init()
    {
        base.Init();

        m_Transform = transform;
        M_mask = m_Transform.Find("Mask").gameObject;

        m_title = m_Transform.Find("Content/tittle/tittle").GetComponent<FUILabel>();
        m_label = m_Transform.Find("Content/Label").GetComponent<FUILabel>();
        m_itemUIGrid = m_Transform.Find("Content/sortItem/itemUIGrid").GetComponent<UIGrid>();
        // Disables the scroll view component on the reward row so the row cannot be dragged.
        m_Transform.Find("Content/sortItem").GetComponent<UIScrollView>().enabled = false;
        m_btn = m_Transform.Find("Content/btn").GetComponent<FUIButton>();

        // Templates taken from the root view's transform table and passed to GetWidgets for the
        // reward items and for the award popup.
        m_awardPropItem = RootView.ViewInfo.TransfDic["Item"];
        m_GetItemView = RootView.ViewInfo.TransfDic["GetItemView"];
    }

    protected override void OnShow()
    {
        base.OnShow();

        // Assigned with =, so showing the popup again replaces the mask handler instead of
        // stacking another Close call.
        UIEventListener.Get(M_mask).onClick = delegate(GameObject _go)
        {
            Close();
        };
    }

    public void OnRefreshDailyData(int _index, int _goalCount, TaskSystemView _TaskSystemView)
    {
        m_TaskSystemView = _TaskSystemView;
        m_title.text = Lang.get("TaskSystemView_tips1");

        // The count is read once here; the button label, the progress text and the click check all
        // use this snapshot, while the claimed state is queried again at click time.
        int _count = TaskSystemModel.s_instance.m_dailyActiveCount;

        FUILabel _label = m_btn.transform.Find("Label").GetComponent<FUILabel>();
        if (null != _label)
        {
            _label.setText(Lang.get("TimeLimit_backLabel"));
        }

        // Claimable only when the count reaches the goal and this index is not yet claimed; with a
        // goal of 100, a count of 120 shows the TimeLimit_getLabel text, while 80 keeps the back
        // label.
        if (_count >= _goalCount && !TaskSystemModel.s_instance.OnHasTaskActiveStep(TaskActiveType.Daily, _index))
        {
            _label.setText(Lang.get("TimeLimit_getLabel"));
        }

        m_label.setText(Lang.get("ScriptLang_513") + _count + "/" + _goalCount);

        TaskActiveConfig _config = Config.getConfig("TaskActiveConfig")[_index.ToString()] as TaskActiveConfig;
        if (null != _config)
        {
            // Each reward row is {type code, sid, amount}: code 3 is money, 4 is rmb, 1 is an item
            // looked up by sid; rows with other codes get no InitCommonItem call. The amount goes
            // through int.Parse, which throws on non-numeric text.
            string[][] v = _config.TaskReward;
            for (int i = 0, icount = v.Length; i < icount; i++)
            {
                string _sid = v[i][1];
                CommonItem commonItem = GetWidgets<CommonItem>(m_awardPropItem, m_itemUIGrid.transform);

                if (3 == v[i][0].StrToInt())
                {
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, int.Parse(v[i][2])) { C_IsClick = true });
                }
                else if (4 == v[i][0].StrToInt())
                {
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, int.Parse(v[i][2])) { C_IsClick = true });
                }
                else if (1 == v[i][0].StrToInt())
                {
                    ItemConfig _item = Config.getConfig("ItemConfig")[_sid] as ItemConfig;
                    commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(_item, int.Parse(v[i][2]), string.Empty, false) { C_IsClick = true });
                }
            }

            // Asks the NGUI grid to lay out the newly added items on its next update.
            m_itemUIGrid.repositionNow = true;
        }

        // The closure captures this refresh's _index, _count and _config, so the button acts on
        // the milestone last passed in.
        m_btn.OnClickCallback = delegate(GameObject _go)
        {
            if (_count >= _goalCount && !TaskSystemModel.s_instance.OnHasTaskActiveStep(TaskActiveType.Daily, _index))
            {
                CallBack _callBack = delegate()
                {
                    CommonGetAwardView commonGetAwardView = GetWidgets<CommonGetAwardView>(m_GetItemView, m_Transform.parent);
                    commonGetAwardView.ShowAwards(_config.TaskReward);

                    // The guard keeps the claimed list free of duplicate indexes.
                    if (!TaskSystemModel.s_instance.m_dailyActiveList.Contains(_index))
                    {
                        //添加日常活动已完成的_index
                        TaskSystemModel.s_instance.m_dailyActiveList.Add(_index);
                    }

                    //设置日常活动中转标题
                    m_TaskSystemView.OnSetDailyActiveTitle();

                    Close();
                };

                //向服务器请求领取日常活跃度
                GameNetBase.getNet<TaskSystemNet>().OnGetActiveReward(TaskActiveType.Daily, _index, _callBack);
            }
            else
            {
                // Not claimable, so the button only closes the popup.
                Close();
            }
        };
    }

    /// <summary>
    /// Same flow as OnRefreshDailyData, but it reads the achievement count, the claimed list and
    /// the title method for achievements, and sends the claim with TaskActiveType.Achievement.
    /// </summary>
    public void OnRefreshAchievementData(int _index, int _goalCount, TaskSystemView _TaskSystemView)
    {
        m_TaskSystemView = _TaskSystemView;
        m_title.text = Lang.get("ScriptLang_514");

        int _count = TaskSystemModel.s_instance.m_achievementActiveCount;

        FUILabel _label = m_btn.transform.Find("Label").GetComponent<FUILabel>();
        if (null != _label)
        {
            _label.setText(Lang.get("TimeLimit_backLabel"));
        }

        if (_count >= _goalCount && !TaskSystemModel.s_instance.OnHasTaskActiveStep(TaskActiveType.Achievement, _index))
        {
            _label.setText(Lang.get("TimeLimit_getLabel"));
        }

        m_label.setText(Lang.get("ScriptLang_515") + _count + "/" + _goalCount);

        TaskActiveConfig _config = Config.getConfig("TaskActiveConfig")[_index.ToString()] as TaskActiveConfig;
        if (null != _config)
        {
            string[][] v = _config.TaskReward;
            for (int i = 0, icount = v.Length; i < icount; i++)
            {
                string _sid = v[i][1];
                CommonItem commonItem = GetWidgets<CommonItem>(m_awardPropItem, m_itemUIGrid.transform);

                if (3 == v[i][0].StrToInt())
                {
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, int.Parse(v[i][2])) { C_IsClick = true });
                }
                else if (4 == v[i][0].StrToInt())
                {
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, int.Parse(v[i][2])) { C_IsClick = true });
                }
                else if (1 == v[i][0].StrToInt())
                {
                    var _dic = Config.getConfig("ItemConfig");
                    ConfigData _d = null;
                    ItemConfig _item = null;
                    // A sid missing from ItemConfig is logged, and that widget receives no
                    // InitCommonItem call.
                    if (_dic.TryGetValue(_sid, out _d))
                    {
                        _item = (ItemConfig)_d;
                        commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(_item, int.Parse(v[i][2]), string.Empty, false) { C_IsClick = true });
                    }
                    else
                    {
                        Log.error("没有Sid为 " + _sid + " 的道具。");
                    }
                }
            }

            m_itemUIGrid.repositionNow = true;
        }

        m_btn.OnClickCallback = delegate(GameObject _go)
        {
            // Same claim check as on refresh, using the count taken when the popup was filled.
            if (_count >= _goalCount && !TaskSystemModel.s_instance.OnHasTaskActiveStep(TaskActiveType.Achievement, _index))
            {
                CallBack _callBack = delegate()
                {
                    CommonGetAwardView commonGetAwardView = GetWidgets<CommonGetAwardView>(m_GetItemView, m_Transform.parent);
                    commonGetAwardView.ShowAwards(_config.TaskReward);

                    // Adds the index once to the achievement claimed list so the model reflects
                    // the claim.
                    if (!TaskSystemModel.s_instance.m_achievementActiveList.Contains(_index))
                    {
                        //添加成就已完成的活动_index
                        TaskSystemModel.s_instance.m_achievementActiveList.Add(_index);
                    }

                    //设置成就活动中转标题
                    m_TaskSystemView.OnSetAchievementActiveTittle();

                    Close();
                };

                //向服务器请求领取成就活跃度
                GameNetBase.getNet<TaskSystemNet>().OnGetActiveReward(TaskActiveType.Achievement, _index, _callBack);
            }
            else
            {
                Close();
            }
        };
    }
}
