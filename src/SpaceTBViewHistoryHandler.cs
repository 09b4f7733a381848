/*
 * When history is recovered, shows the battlefield on the space-time battle view, if that view
 * exists.
 */
using UnityEngine;

public class SpaceTBViewHistoryHandler : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        SpaceTimeBattleView sView = Facade.getModuleView<SpaceTimeBattleController, SpaceTimeBattleView>();
        if (sView != null)
            sView.ShowBattlefield();
    }
}
