/*
 * Builds the replay catalogue and holds the replay state. GetStoryLevels scans every
 * GameStoryConfig and keeps the stories whose first trigger condition is entering an instance,
 * finishing one or a round beginning, and that name a level of the requested scene type. The
 * result is grouped by the level's chapter id and rebuilt on every call. IsRePlay and CurrentStory
 * are set together when a replay level is entered and cleared when it exits. CurrenStoryRePlay
 * keeps the record the view was last opened with.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 剧情关卡信息
/// </summary>
public class StoryRePlayInfo
{
    public LevelConfig Level;
    public GameStoryConfig Story;
}

/// <summary>
/// 剧情重播的Model
/// </summary>
public class StoryRePlayModel : BaseModel
{
    public StoryRePlayInfo CurrentStory;
    public bool IsRePlay = false;

    // 用来记录当前的副本信息
    public StoryRePlay CurrenStoryRePlay;
    
    /// <summary>
    /// Resolves the model registered by StoryRePlayController through the Facade on each access.
    /// </summary>
    public static StoryRePlayModel Inst
    {
        get
        {
            return Facade.getModuleModel<StoryRePlayController, StoryRePlayModel>();
        }
    }

    /// <summary>
    /// 当前是否为剧情重播模式
    /// </summary>
    public bool IsStoryRePlay()
    {
        return IsRePlay;
    }

    public bool CanShowStory(Def.eSceneType type,string cid)
    {
        Dictionary<string, List<StoryRePlayInfo>> stories = GetStoryLevels(type);
        // True only when the chapter has at least one replayable story for the scene type.
        return stories.Count > 0 && stories.ContainsKey(cid);
    }

    public Dictionary<string, List<StoryRePlayInfo>> GetStoryLevels(Def.eSceneType type)
    {
        Dictionary<string, List<StoryRePlayInfo>> stories = new Dictionary<string, List<StoryRePlayInfo>>();
        Dictionary<string, ConfigData> gameStories = Config.getConfig<GameStoryConfig>();
        foreach (var gameStory in gameStories.Values)
        {
            GameStoryConfig config = gameStory as GameStoryConfig;
            // Only the first TriggerCondition entry is parsed and checked.
            StoryTriggerCondition cond = (StoryTriggerCondition) Utils.StrToInt(config.TriggerCondition[0]);
            if ((cond == StoryTriggerCondition.EnterInstance || cond == StoryTriggerCondition.InstanceOver 
                || cond == StoryTriggerCondition.OneBoutBegin ) && !string.IsNullOrEmpty(config.LevelId)  )
            {
                LevelConfig level = GameConfig.get<LevelConfig>(config.LevelId);
                if(level!=null && level.type == type)
                {
                    StoryRePlayInfo info = new StoryRePlayInfo();
                    info.Level = level;
                    info.Story = config;
                    // Lists keep the order in which the configs are enumerated; a chapter key is
                    // created on its first story.
                    if (stories.ContainsKey(level.chapterId))
                    {
                        stories[level.chapterId].Add(info);
                    }
                    else
                    {
                        List<StoryRePlayInfo> list = new List<StoryRePlayInfo>();
                        list.Add(info);
                        stories.Add(level.chapterId,list);
                    }
                }
            }
        }
        return stories;
    }
}
