/*
 * Guide step data copied from GuideConfig. At construction the trigger condition and the affecting
 * conditions are resolved from their config ids. GuideStageData groups steps under a stage id and
 * carries its own finish flag. The finish flags start false.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuideData
{
    public string id; //id
    public bool enable;  //开启
    public string[] action;
    public int finishType;  
    public float time;
    public string[][] closeWigets;

    public string[] startEvents;
    public string[] startArgs;

    public string[] finishEvents;
    public string[] endArgs;

    public GuideTriggerTypeConfig triggerCon;   //触发条件
    public List<GuideAffConConfig> affCons;     //影响该步骤的条件

    public string[][] throwEvent;    //完成后是否抛出消息

    public float delayTime = 0;
    public bool finish = false;

    public bool constraint; //受触发条件影响的触发是新手强制引导，当玩家关了先关了当前界面时，再次打开创可以触发，
    //受到影响(true)：关闭界面出现，退出场景后下次进入还会触发
    //非受影响(false)：关闭界面出现，退出场景后下次进入不会触发

    public string view;
    public string viewContentPath;

    public string belongStageId;
    public bool addMask;
    public bool drag;
    public bool click;
    public bool button;
    public string viewCloseFinish;
    public string   bindEvent;
    public GuideConfig  baseData;
    public GuideData(string stageId, string guideId, GuideConfig cfg)
    {
        id = guideId;
        enable = cfg.enable;
        action = cfg.action;
        delayTime = cfg.delayTime;
        finishType = cfg.finishType;
        time = cfg.time;
        closeWigets = cfg.closeWigets;
        startEvents = cfg.startEvents;
        startArgs = cfg.startArgs;
        finishEvents = cfg.finishEvents;
        endArgs = cfg.endArgs;
        constraint = cfg.constraint;
        view = cfg.view;
        viewContentPath = cfg.viewContentPath;
        belongStageId = stageId;
        addMask = cfg.addMask;
        drag = cfg.drag;
        click = cfg.click;
        button = cfg.button;
        throwEvent = cfg.throwEvent;
        viewCloseFinish = cfg.viewCloseFinish;
        bindEvent = cfg.bindEvent;
        baseData  = cfg;
        // Resolved by triggerId when the step is built.
        triggerCon = Config.get<GuideTriggerTypeConfig>(cfg.triggerId);
        // Runs after id and belongStageId are set because GetAffCons uses them in its error log.
        affCons = GetAffCons(cfg.affConIds);
    }

    /// <summary>
    /// Ids missing from config are logged with the stage and guide id and then skipped, so the list
    /// can be shorter than the id array. A null id array throws.
    /// </summary>
    private List<GuideAffConConfig> GetAffCons(string[] affCondition)
    {
        List<GuideAffConConfig> list = new List<GuideAffConConfig>();
        for (int i = 0; i < affCondition.Length;i++ )
        {
            if (!Config.contains<GuideAffConConfig>(affCondition[i]))
            {
                Log.error(belongStageId + id, " 条件ID不存在： " + affCondition[i]);
            }
            else
            {
                GuideAffConConfig con = Config.get<GuideAffConConfig>(affCondition[i]);
                list.Add(con);
            }
        }
        return list;
    }

}

public class GuideStageData
{
    public string stageId;
    public List<GuideData> guideList;
    public bool finish = false;
    /// <summary>
    /// The guide list starts empty, and finish stays false until it is set.
    /// </summary>
    public GuideStageData(string _stageId)
    {
        stageId = _stageId;
        guideList = new List<GuideData>();
    }
}
