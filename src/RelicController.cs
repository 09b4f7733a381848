/*
 * Registers the Relic view and model and listens for the battle scene's game-over event. For Relic
 * and RelicExplore scenes it fills in the game-over result and dispatches GameOverShow unless the
 * GameOverController is holding. A live Relic fight first fetches its loot awards, and the result
 * screen is shown when they arrive. A PVE game over during a story replay ends the story.
 */
using UnityEngine;

public class RelicController : BaseController
{
    public RelicController()
        : base(typeof(RelicView), eEventName.RelicShow, eEventName.RelicClose)
    {
        SetModel<RelicModel>();
        CloseAndDispatchFullView = true;

        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.GameOver, OnGameOver);
    }

    void OnGameOver(params object[] args)
    {
        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.Relic
                || BattleSceneManager.inst.LevelDB.type == Def.eSceneType.RelicExplore)
        {
            if (BattleBackModel.inst.IsLogBattle)
            {
                GameOverModel.inst.m_overData = new GameOverData();
                // The scene reports -1 when it has no result of its own, and in that case the camp
                // recorded with the replay in BattleBackModel is used.
                GameOverModel.inst.m_overData.Result = BattleSceneManager.inst.GameOverCamp == -1 ? BattleBackModel.inst.GameOverCamp : BattleSceneManager.inst.GameOverCamp;
                if (!Facade.getModule<GameOverController>().HoldOn)
                    GlobalEvent.dispatch(eEventName.GameOverShow);
            }
            else
            {
                if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.Relic)
                {
                    // The game-over data is captured before the awards request, so the awards are
                    // attached to the object that existed at game over.
                    var overData = GameOverModel.inst.m_overData;
                    // Only a live Relic fight has loot awards, so the result screen waits until
                    // they arrive; while a time-out's panel holds it (HoldOn), the panel's end shows it.
                    GameOverModel.inst.CallViewShow = true;
                    RelicNet.Inst.GetLootAwards(arr =>
                    {
                        overData.SetAwards(arr);
                        GameOverModel.inst.CallViewShow = false;
                        if (!Facade.getModule<GameOverController>().HoldOn)
                            GlobalEvent.dispatch(eEventName.GameOverShow);
                    });
                }
                else
                {
                    // A RelicExplore fight shows the result screen at once, without fetching
                    // awards or checking HoldOn.
                    GlobalEvent.dispatch(eEventName.GameOverShow);
                }

            }

        }
        // This check is separate from the relic branch and runs for any PVE game over while the
        // story replay flag is set.
        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.PVE
                &&StoryRePlayModel.Inst.IsRePlay)
        {
            GameStoryManager.s_instance.StoryOver();
        }
    }
}
