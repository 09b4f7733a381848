/*
 * Shows the crystal battle mission list, where players see progress and claim rewards. After the
 * server returns mission info, ShowInfo builds one MissionData per CrystalMissionCfg entry, or
 * refreshes the existing ones. UpDateInfo sets each entry's state from the model's progress and
 * claimed ids. ListSort orders the entries as claimable, then unfinished, then claimed. Scroll
 * view events render each row through LoginItem. Claiming a reward marks it claimed, shows the
 * award popup, and re-sorts and reloads the list.
 */
using System.Collections.Generic;
using UnityEngine;

//水晶之城任务面板

public class CrystalMissionView : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "Content/Close")]
    public FUIButton UI_Close;

    [ViewComponentBind(AbsolutePath = "Content/Scroll")]
    public FUIScrollView UI_ScrollView;

    [ViewComponentBind(AbsolutePath = "Content/TaskItem")]
    public GameObject item;

    private CrystalBattleModel model;//界面逻辑

    /// <summary>
    /// Template for reward icons, looked up by name from the root view's ViewInfo.
    /// </summary>
    private Transform mcommonItem;//通用奖励

    /// <summary>
    /// State codes: 0 claimable, 1 unfinished, 2 claimed.
    /// </summary>
    public List<MissionData> MissionList = new List<MissionData>();


    protected override void Start()
    {
        base.Start();
        model = CrystalBattleModel.Inst;
        mcommonItem = RootView.ViewInfo.DicGet("CommonItem");
        UI_Close.OnClickCallback = (GameObject go) =>
        {
            Close();
        };


        //初始化列表数据
        GameNetBase.getNet<CrystalBattleNet>().GetCenterMarkInfo(delegate()
        {
            ShowInfo();
            UI_ScrollView.reLoad(MissionList.Count);
            //位置设置
            UI_ScrollView.GetComponent<UIScrollView>().restrictWithinPanel = true;
            // Springs the panel to offset (0,150,0) with strength 8 so the reloaded list starts
            // from a fixed position.
            SpringPanel.Begin(UI_ScrollView.gameObject, new Vector3(0, 150, 0), 8f);
        });
        //滚动视窗添加事件
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }


    /// <summary>
    /// 展示任务内容  初始化任务列表里的数据  MissionData
    /// </summary>
    private void ShowInfo()
    {
        var dic = Config.getConfig<CrystalMissionCfg>();
        //如果列表里有数据就直接刷新数据，如果没有数据就先初始化
        if (MissionList.Count != 0)
        {
            for (int j = 0; j < MissionList.Count; j++)
            {
                UpDateInfo(MissionList[j]);
            }

            ListSort(MissionList);
        }
        else
        {
            List<MissionData> _list = new List<MissionData>();
            foreach (KeyValuePair<string, ConfigData> kv in dic)
            {
                CrystalMissionCfg _data = (CrystalMissionCfg)kv.Value;
                MissionData _noteData = new MissionData();

                _noteData.id = _data.id;
                _noteData.MaxValue = _data.MaxValue;
                _noteData.MissionExplain = _data.desc;
                _noteData.type = _data.type;
                List<AwardData> caceList = new List<AwardData>();
                var array = _data.award;
                for (int i = 0; i < array.Length; i++)
                    caceList.Add(Utils.FormatCfgAward(array[i]));

                _noteData.list = caceList;
                UpDateInfo(_noteData);
                _list.Add(_noteData);
            }
            MissionList = _list;
            ListSort(MissionList);
        }
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    /// <param name="data"></param>
    private void UpDateInfo(MissionData data)
    {
        if (!model.MissionDic.ContainsKey(data.type))//字典不包含这个任务类型
        {
            // A mission type with no progress entry in the model counts as unfinished, and its
            // Value is left unchanged.
            data.state = 1;
        }
        else//如果包含每种类型会有一个值，只有在活动结束或当字典里的final值为1的时候情况字典
        {
            data.Value = model.MissionDic[data.type];
            // Claimed is final: once a mission is marked claimed it never goes back to claimable
            // or unfinished.
            if (data.state == 2)
            {
                return;
            }
            else if (data.Value >= data.MaxValue)//可领取
            {
                data.state = 0;
            }
            else//未完成
            {
                data.state = 1;
            }
            //如果领取过  领取过有独立的字典
            if (model.MissionId.Contains(data.id))
                data.state = 2;
        }
    }


  
    /// <summary>
    /// //初始化item 消息中心列表
    /// </summary>
    /// <param name="args">Arguments.</param>
    private void InitItem(object[] args)
    {
        if (args == null)
            return;
        int index = (int)args[0];
        // Indices outside the list are ignored, so extra slots requested by the scroll view render
        // nothing.
        if (index >= MissionList.Count || index < 0)
            return;

        GameObject cacheNode = GameUtils.AddChild(item, UI_ScrollView.transform);
        cacheNode.SetActive(true);
        //最后要装进去 - -
        UI_ScrollView.nodeList[index] = cacheNode;
        LoginItem(cacheNode, index);
        
    }
    private void UpdateItem(object[] args)
    {
        if (args == null)
            return;
        int index = (int)args[0];
        if (index >= MissionList.Count || index < 0)
            return;
        GameObject cacheNode = (GameObject)args[1];
        LoginItem(cacheNode, index);

    }
    /// <summary>
    /// 设置每一条的数据
    /// </summary>
    /// <param name="go"></param>
    private void LoginItem(GameObject go, int index)
    {
        // MissionExplain is used as the format string, with the progress value formatted by
        // Utils.UnitChange.
        go.transform.Find("BossName").GetComponent<FUILabel>().setText(
            string.Format(MissionList[index].MissionExplain, Utils.UnitChange((long)MissionList[index].Value, 7))
        );
        var goBtn = go.transform.Find("get").GetComponent<FUIButton>();
        var gottedBtn = go.transform.Find("getted").gameObject;
        //0 可以领取  1 未完成  2已经领取的   另外会获得奖励的UI 会消失
        switch (MissionList[index].state)
        {
            case 0:
                goBtn.gameObject.SetActive(true);
                gottedBtn.SetActive(false);
                goBtn.OnClickCallback = (GameObject arg) =>
                {
                    // State is changed locally only after the server confirms the claim.
                    GameNetBase.getNet<CrystalBattleNet>().TaskAward(MissionList[index].id, delegate ()
                    {
                        MissionList[index].state = 2;
                        model.MissionId.Add(MissionList[index].id);
                        model.RefreshMissionRed();
                        // The root view's mission red dot is refreshed only when the model reports
                        // no red dot left.
                        if (!model.missionRed)
                        {
                            (RootView as CrystalBattleView).RefreshMissionRed();
                        }
                        
                        var temp = GetWidgets<CommonGetAwardView>(ViewInfo.DicGet("CommonGetAwardView"),
                            gameObject.transform);
                        temp.ShowAwards(MissionList[index].list);
                        //更新UI  --参考月签UI
                        ListSort(MissionList);
                        UI_ScrollView.cleanAll();
                        UI_ScrollView.reLoad(MissionList.Count);
                        UI_ScrollView.GetComponent<UIScrollView>().restrictWithinPanel = true;
                        SpringPanel.Begin(UI_ScrollView.gameObject, new Vector3(0, 150, 0), 8f);
                    });
                };
                break;
            case 1:
                goBtn.gameObject.SetActive(false);
                gottedBtn.SetActive(false);
                break;
            case 2:
                goBtn.gameObject.SetActive(false);
                gottedBtn.SetActive(true);
                break;
        }

        //获取并初始化奖励Item
        var grid = go.transform.Find("Scroll/grid").GetComponent<UIGrid>();
        InitCommonItem(grid, MissionList[index].list);
    }


    /// <summary>
    /// 排序的算法
    /// </summary>
    /// <param name="talkList"></param>
    private void ListSort(List<MissionData> talkList)
    {
        // Two partition passes. The first moves state-0 entries ahead of the first non-0 entry.
        // The second, starting after the 0s, moves state-1 entries ahead of the first remaining
        // non-1 entry. E.g. states [1,0,2,0] become [0,0,2,1], then [0,0,1,2].
        int talkIndex = 0;
        int tr = 0;
        //第一次循环 找第一个状态不为0（不可领取）的下标，记为talkIndex和tr
        for (int i = 0; i < talkList.Count; i++)
        {
            if (talkList[i].state !=0)
            {
                talkIndex = i;
                tr = i;
                break;
            }
        }
        //第二次循环 遍历其后的项目，找到状态为0的项目与talkIndex所在的项目交换。
        tr++;
        for (int i = tr; i < talkList.Count; i++)
        {
            if (talkList[i].state == 0)
            {
                // tr always equals i here, so this swap brings the matching entry into the next
                // front slot.
                MissionData tem = talkList[tr];
                talkList[tr] = talkList[talkIndex];
                talkList[talkIndex] = tem;
                talkIndex++;
                tr++;
            }
            else
            {
                tr++;
            }
        }
        for (int i = talkIndex; i < talkList.Count; i++)
        {
            if (talkList[i].state != 1)
            {
                talkIndex = i;
                tr = i;
                break;
            }
        }
        tr++;
        for (int i = tr; i < talkList.Count; i++)
        {
            if (talkList[i].state == 1)
            {
                MissionData tem = talkList[tr];
                talkList[tr] = talkList[talkIndex];
                talkList[talkIndex] = tem;
                talkIndex++;
                tr++;
            }
            else
            {
                tr++;
            }
        }
       
    }


    /// <summary>
    /// 加载通用奖励ITEM
    /// </summary>
    private void InitCommonItem(UIGrid grid, List<AwardData> _award)
    {
        // Old reward icons are removed first, because recycled rows keep the previous mission's
        // children.
        Utils.clearChild(grid.transform);
        int len = _award.Count;
        for (int i = 0; i < len; i++)
        {
            CommonItem mCommonItem = GetWidgets<CommonItem>(mcommonItem, grid.transform);
            ItemUtils.LoadAwardItem(mCommonItem, _award[i], new GeneralCommonInfo {C_Size=0.8f,C_IsClick=true ,C_Scroll=true,C_ShowTips=true},
                delegate (GameObject go, CommonInfo info)
                {
                    if (i == len - 1)
                        grid.repositionNow = true;
                });
        }
        //刷新UIGrid
        grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }


}
