/*
 * Connects story replay to the battle flow. StoryRePlay is the record passed to the replay view,
 * naming a scene type, a chapter and a level. The controller registers StoryRePlayView with its
 * show and close events and listens for the battle UI finishing and for a story ending. While the
 * model's IsRePlay flag is set, entering battle starts the chosen story. A finished story starts
 * an exit-scene load with Exit as its callback. Exit tears the battle down, reopens the replay
 * view on the story's chapter and clears the replay flags last.
 */
using BattleSystem;
using UnityEngine;

/// <summary>
/// 剧情重播的控制逻辑
/// </summary>
public class StoryRePlay
{
    public string chaperId;
    public Def.eSceneType type;
    public string levelId;
}

public class StoryRePlayController : BaseController
{
    public StoryRePlayController()
        : base(typeof(StoryRePlayView), eEventName.StoryRePlayShow, eEventName.StoryRePlayClose)
    {
        SetModel<StoryRePlayModel>();
        GlobalEvent.add(eEventName.BattleUIShowComplete, OnEnterBattle);
        GlobalEvent.add(eEventName.StoryOver, OnGameStoryOver);
    }

    void OnEnterBattle(params object[] objs)
    {
        // IsRePlay and CurrentStory are set by the replay view after the server accepts the level,
        // so only replays start a story here.
        if (StoryRePlayModel.Inst.IsRePlay)
        {
            GameStoryManager.s_instance.BeginByStory(StoryRePlayModel.Inst.CurrentStory.Story);
        }
    }

    void OnGameStoryOver(params object[] objs)
    {
        if (StoryRePlayModel.Inst.IsRePlay)
        {
            SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.ExitScene, new CallBack(Exit));
        }
    }

    void Exit()
    {
        
        // Time scale is reset and both role groups (RolesDic keys 0 and 1) have their AI paused
        // before the scene is exited.
        Time.timeScale = 1;
        if (BattleSceneManager.inst.Scene != null)
        {
            foreach (BattleRole role in BattleSceneManager.inst.Scene.RolesDic[0].Values)
            {
                role.AI.PauseAI(true);
            }
            foreach (BattleRole role in BattleSceneManager.inst.Scene.RolesDic[1].Values)
            {
                role.AI.PauseAI(true);
            }
        }
        
        // 清除战斗回放的状态
        BattleBackModel.inst.IsLogBattle = false;

        //清除暂停层
        BattleSceneManager.inst.Pause(false, true);
        //处理退出场景
        BattleSceneManager.inst.ExitScene(false);

        //处理飘字
        NumberTipsView val = Facade.getModuleView<NumberTipsController, NumberTipsView>();
        if (null != val) val.OnClearItem();
        //程序退出弹框退出
        if (null != GameStoryManager.s_instance.m_gameSceneManager)
            GameStoryManager.s_instance.m_gameSceneManager.ExitSoryScene();

        StoryRePlay replay = new StoryRePlay();
        // Type and chapter come from the story just played, but levelId comes from the record
        // saved when the view was last shown, so its close button returns to that level.
        replay.type = StoryRePlayModel.Inst.CurrentStory.Level.type;
        replay.chaperId = StoryRePlayModel.Inst.CurrentStory.Level.chapterId;
        replay.levelId = StoryRePlayModel.Inst.CurrenStoryRePlay.levelId;
        SyncUiEvent e = new SyncUiEvent(replay);
        GlobalEvent.dispatchAsync(eEventName.StoryRePlayShow, e);
        e.TryFinish();

        // The flags are cleared only after the show event is dispatched, so listeners of that
        // event still see the replay state.
        StoryRePlayModel.Inst.CurrentStory = null;
        StoryRePlayModel.Inst.IsRePlay = false;
    }
}
