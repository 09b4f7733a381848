using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The maze type chooser shown when the maze screen opens: one entry per maze type, greyed when the
/// type is closed today. Choosing an open type loads its state; a first run of the day joins its
/// first maze, then the maze screen enters the map. Its back leaves the maze screen.
/// </summary>
public class MazeChooseLevelWidget : BaseViewWidgets
{
    MazeView mMazeView;
    UIGrid mGrid;
    GameObject mItemPrefab;

    protected override void Awake()
    {
        base.Awake();
        mGrid = Utils.FindObj<UIGrid>(transform, "Content/Grid");
        Transform item = transform.Find("Content/Item");
        if (item != null)
        {
            mItemPrefab = item.gameObject;
            mItemPrefab.SetActive(false);
        }
        // The chooser hides the maze screen's close (MazeView.OnSetBack): its own back leaves the screen.
        CloseCallBack = go => mMazeView.CloseAndDispatchFullView();
        FUIButton back = Utils.FindObj<FUIButton>(transform, "Content/CloseBtn");
        if (back != null) back.OnClickCallback = CloseCallBack;
    }

    public void OnRefresh(MazeView view)
    {
        mMazeView = view;
        if (mGrid == null || mItemPrefab == null) return;
        Utils.clearChild(mGrid.transform);
        List<MazeTypeConfig> types = new List<MazeTypeConfig>();
        foreach (KeyValuePair<string, ConfigData> kv in GameConfig.getConfig<MazeTypeConfig>())
            types.Add((MazeTypeConfig)kv.Value);
        types.Sort((a, b) => Utils.StrToInt(a.SID).CompareTo(Utils.StrToInt(b.SID)));
        for (int i = 0; i < types.Count; i++) AddItem(types[i]);
        mGrid.repositionNow = true;
    }

    void AddItem(MazeTypeConfig cfg)
    {
        GameObject go = NGUITools.AddChild(mGrid.gameObject, mItemPrefab);
        go.SetActive(true);
        go.name = cfg.SID;
        bool open = MazeModel.s_instance.OnIsThisMazeTypeOpenToday(cfg.SID);
        FUILabel name = Utils.FindObj<FUILabel>(go.transform, "name");
        if (name != null) name.text = cfg.Name;
        FUILabel time = Utils.FindObj<FUILabel>(go.transform, "time");
        if (time != null) time.text = cfg.OpenTime;
        FUITexture icon = Utils.FindObj<FUITexture>(go.transform, "icon");
        if (icon != null)
        {
            icon.load(cfg.Icon);
            icon.SetGray(!open);
        }
        FUIButton btn = go.GetComponent<FUIButton>();
        if (btn != null) btn.OnClickCallback = _ => OnChoose(cfg, open);
    }

    void OnChoose(MazeTypeConfig cfg, bool open)
    {
        if (!open)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Maze_thisMazeNotOpen", cfg.OpenTime), Vector3.zero);
            return;
        }
        int type = Utils.StrToInt(cfg.SID);
        // GetTypeMaze calls the listener registered under "MazeItem" + sid once the state arrives;
        // the join waits a frame, as MazeNet.Read would call and clear its callback on return.
        MazeModel.s_instance.MazeBaseInfoDic["MazeItem" + cfg.SID] = info =>
        {
            MazeModel.s_instance.m_CurrentMazeBaseInfo = info;
            if (info.m_firstTimeToday)
                mMazeView.DelayRun(() => GameNetBase.getNet<MazeNet>().OnJoinMaze(type, 0, () => { info.m_firstTimeToday = false; EnterMaze(); }));
            else
                EnterMaze();
        };
        GameNetBase.getNet<MazeNet>().OnGetTypeMaze(type);
    }

    void EnterMaze()
    {
        if (this == null || mMazeView == null) return;
        mMazeView.OnSetBack(true);
        mMazeView.OnInitMaze();
        Close();
    }
}
