/*
 * Builds a scrollable list of helper entries taken from HelperModel, one cloned row per entry, and
 * routes each row's button to a global event that opens the screen the entry points to. Awake
 * caches the table, close button and row template and keeps the panel transparent. Start makes the
 * panel visible, at once or when the async combiner completes. OnShow fills the table, then lays
 * it out and calls Finish in a deferred step. A row click dispatches the entry's event with a
 * SyncUiEvent whose completion closes this view and the main UI. When the list was opened from
 * battle, the battle scene is left first and the dispatch waits one second. Close also clears the
 * view history except the main view.
 */
using System.Linq;
using UnityEngine;

public class HelperView : BaseView
{
    public HelperView() : base() {}
    private UITable HelperTable;
    private FUIButton m_close;
    private GameObject ItemTemplate;
    private HelperModel.HelperInfo m_info = null;
	/// <summary>
	/// The panel's alpha is switched off here and only switched back on in Start, so the view stays
	/// invisible while it is still being set up.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
        HelperTable = transform.Find("Content/Scroll/Table").GetComponent<UITable>();
        m_close = transform.Find("Content/close").GetComponent<FUIButton>();
        // The row template is a child of this view; OnShow clones it under the table once for each
        // helper entry.
        ItemTemplate = transform.Find("Item").gameObject;
        SetManuallyFinish();
        UIPanel uiNaviQuitPanel = gameObject.GetComponent<UIPanel>();
        uiNaviQuitPanel.AlphaVisible = false;
	}

    protected override void Start()
    {
        base.Start();
        // With an async combiner present, visibility waits for its completion call; without one,
        // the panel becomes visible in the same Start call.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel uiNaviQuitPanel = gameObject.GetComponent<UIPanel>();
                uiNaviQuitPanel.AlphaVisible = true;
            });
        }
        else {
            UIPanel uiNaviQuitPanel = gameObject.GetComponent<UIPanel>();
            uiNaviQuitPanel.AlphaVisible = true;
        }
        
        m_close.OnClickCallback = (o) => Close();
        HelperModel.inst.CheckAllVisible(false);
    }

    protected override void OnShow()
	{
		base.OnShow();
        
        // The model's new-helper flag is cleared each time the list is shown.
        HelperModel.inst.CkeckNewHelper = false;

        var helperList = HelperModel.inst.GetHelperList();
        // Entries are sorted ascending by order before rows are created; for example orders 3, 1,
        // 2 are enumerated as 1, 2, 3, and the result is rebuilt as a dictionary under the same
        // keys.
        helperList = helperList.OrderBy(h => h.Value.order).ToDictionary(o => o.Key, p => p.Value);
        foreach (var item in helperList)
        {
            GameObject go = NGUITools.AddChild(HelperTable.gameObject, ItemTemplate);
            go.SetActive(true);
            LoadHelperItem(go.transform, item.Value);
        }
        // Reposition runs in a deferred step, after every row has had its background height
        // adjusted in LoadHelperItem; Finish follows the layout.
        DelayRun(() =>
        {
            HelperTable.Reposition();
            Finish();
        });
	}
    /// <summary>
    /// Fills one row from a helper entry: the object name comes from the id, plus the labels and
    /// the icon, and the button gets the click handler that opens the entry's target.
    /// </summary>
    private void LoadHelperItem(Transform item,HelperModel.HelperInfo info)
    {
        item.name = info.id;
        item.Find("title").GetComponent<FUILabel>().text = info.title;
        item.Find("desc").GetComponent<FUILabel>().text = info.desc;
        // The background grows by the amount the description is taller than 50; a 80-high
        // description gives addH 30 and a 30-unit taller background, while a 40-high one gives
        // -10, which is clamped to 0.
        int addH = item.Find("desc").GetComponent<FUILabel>().height - 50 ;
        var bgItem = item.Find("bg").GetComponent<UISprite>();
        bgItem.height = bgItem.height + (addH >= 0 ? addH : 0);
        item.Find("Icon").GetComponent<FUITexture>().load(info.icon);
        item.Find("btn/Label").GetComponent<FUILabel>().text = info.btnName;
        item.Find("btn").GetComponent<FUIButton>().OnClickCallback = (arg0) =>
        {
            // From battle, the scene is left first: GuardAthena scenes outside log battles dispose
            // their battle data, other non-log scenes exit with true, and log battles use
            // ExitScene with its default argument.
            if (HelperModel.inst.IsFromBattle)
            {
                if (!BattleBackModel.inst.IsLogBattle)
                {
                    if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GuardAthena)
                    {
                        Log.l("HelperView.LoadHelperItem DisposeSceneBattleData ");
                        BattleSceneManager.inst.DisposeSceneBattleData();
                    }
                    else {
                        BattleSceneManager.inst.ExitScene(true);
                    }
                }
                else
                {
                    BattleSceneManager.inst.ExitScene();
                }
           
                BattleSceneManager.inst.ClearBattleLogInfo();
                // Battle log info is cleared right away, but the event dispatch waits one second
                // on the timeout.
                SetTimeout.add(1f, () =>
                {
                    // The two branches differ only in whether the SyncUiEvent is built with the
                    // entry's args.
                    if (info.args == null)
                    {
                        var syncs = new SyncUiEvent();
                        syncs.Combiner.AddCompletionCall(() =>
                        {
                            Close();
                            GlobalEvent.dispatch(eEventName.MainUIClose);
                        }
                        );
                        GlobalEvent.dispatch(info.eEvent, syncs);
                        // For GuardAthenaIn no TryFinish is called here, so whether this view and
                        // the main UI close is left to the handler of that event.
                        if (info.eEvent != eEventName.GuardAthenaIn)
                        {
                            syncs.TryFinish();
                        }
                    }
                    else
                    {
                        var syncs = new SyncUiEvent(info.args);
                        syncs.Combiner.AddCompletionCall(() =>
                        {
                            Close();
                            GlobalEvent.dispatch(eEventName.MainUIClose);
                        }
                        );
                        GlobalEvent.dispatch(info.eEvent, syncs);
                        if (info.eEvent != eEventName.GuardAthenaIn)
                        {
                            syncs.TryFinish();
                        }
                    }
                }, true, true);
            }
            else 
            {
                // Outside battle, stolen-part entries record their type and piece id on the model
                // before the dispatch; other entry types leave those model fields unchanged.
                m_info = info;
                if (info.type == HelperType.StolePartsStrengthen)
                {    
                    HelperModel.inst.mStoleType = HelperType.StolePartsStrengthen;
                    HelperModel.inst.mStolePieceId = info.stolePieceId;
                }
                else if (info.type == HelperType.StolePartsAdvanced)
                {
                    HelperModel.inst.mStoleType = HelperType.StolePartsAdvanced;
                    HelperModel.inst.mStolePieceId = info.stolePieceId;
                }
                if (info.args == null)
                {
                    var syncs = new SyncUiEvent();
                    syncs.Combiner.AddCompletionCall(() =>
                    {
                        Close();
                        GlobalEvent.dispatch(eEventName.MainUIClose);
                    }
                    );
                    GlobalEvent.dispatch(info.eEvent, syncs);
                    if (info.eEvent != eEventName.GuardAthenaIn)
                    {
                        syncs.TryFinish();
                    }
                }
                else
                {
                    var syncs = new SyncUiEvent(info.args);
                    syncs.Combiner.AddCompletionCall(() =>
                    {
                        Close();
                        GlobalEvent.dispatch(eEventName.MainUIClose);
                    }
                    );
                    GlobalEvent.dispatch(info.eEvent, syncs);
                    if (info.eEvent != eEventName.GuardAthenaIn)
                    {
                        syncs.TryFinish();
                    }
                }
            }
        };
    }
    /// <summary>
    /// The view closes first, and then the history is cleared of everything except the main view.
    /// </summary>
    public override void Close()
    {
        base.Close();
        BaseView.History.ClearExcludeMain();
    }
}
