/*
 * Restores the offering (FeteGod) screens from history. FeteGodHistoryHandler reads a slot index
 * from Datas[0] and puts it in front of the incoming arguments, then dispatches FeteGodViewShow
 * wrapped in a new SyncUiEvent. If args already carry a SyncUiEvent, its Combiner is kept and only
 * its inner arguments are shifted. GodsAltar_AltarChooseRoleHistoryHandler reopens the choose-role
 * widget for the model's slotIndex.
 */
using UnityEngine;

/// <summary>
/// 供奉和勇士脱下传变身
/// </summary>
public class FeteGodHistoryHandler : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        int slotIndex = Datas[0].ToString().toInt();
        SyncUiEvent sync = SyncUiEvent.Get(args);
        if (null != sync)
        {
            object[] initArgs = SyncUiEvent.GetArgs(args);
            // Example: slot 2 and inner arguments [a, b] give [2, a, b].
            object[] mArgs = new object[initArgs.Length + 1];
            for (int i = 0; i < mArgs.Length; i++)
            {
                if (i == 0) {
                    mArgs[i] = slotIndex;
                } else {
                    mArgs[i] = initArgs[i-1];
                }
            }
            // Reusing the incoming Combiner ties the new event into the same synchronisation
            // group. TryFinish runs after dispatch.
            var syncNew = new SyncUiEvent(sync.Combiner, mArgs);
            GlobalEvent.dispatch(eEventName.FeteGodViewShow, syncNew);
            syncNew.TryFinish();
        } else {
            object[] mArgs = new object[args.Length + 1];
            for (int i = 0; i < mArgs.Length; i++)
            {
                if (i == 0)
                {
                    mArgs[i] = slotIndex;
                }
                else
                {
                    mArgs[i] = args[i - 1];
                }
            }
            var syncNew = new SyncUiEvent(mArgs);
            GlobalEvent.dispatch(eEventName.FeteGodViewShow, syncNew);
            syncNew.TryFinish();
        }
    }
}

/// <summary>
/// 供奉界面派遣界面点击选择英雄后展开供奉英雄界面的栈
/// </summary>
public class GodsAltar_AltarChooseRoleHistoryHandler : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        ((GodsAltarView)View).OpenChooseRoleWidget(GodsAltarModel.inst.slotIndex);
    }
}
