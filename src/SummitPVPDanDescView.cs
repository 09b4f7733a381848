/*
 * Lists every dan group from the SummitDansCfg config as a scrolling column of cards. Start wires
 * the back button and builds the list. updateUI groups the config entries by DanGroup, clones the
 * Prefab template under RootNode once per group, and hands each card its group's list. It then
 * lays out the grid and resets the scroll. cellList keeps the created cards so that a rebuild
 * destroys the old ones first.
 */
using System.Collections.Generic;

public class SummitPVPDanDescView : BaseViewWidgets
{
    private List<UnityEngine.GameObject> cellList = new List<UnityEngine.GameObject>();
    private FUIButton BackButton;
    private UnityEngine.GameObject Prefab;
    private UIScrollView ScrollView;
    private UnityEngine.GameObject RootNode;
    private UnityEngine.GameObject LeftSprite;
    private UnityEngine.GameObject RightSprite;
    protected override void Awake()
    {
        base.Awake();
        BackButton = find<FUIButton>("Content/BackButton");
        ScrollView = find<UIScrollView>("Content/ScrollView");
        Prefab = find("Content/Prefab");
        RootNode = find("Content/ScrollView/RootNode");
        LeftSprite = find("Content/LeftSprite");
        RightSprite = find("Content/RightSprite");

    }

    protected override void Start()
    {
        base.Start();
        BackButton.OnClickCallback = OnCloseClick;
        initWidget();
    }

    public void initWidget()
    {
        updateUI();
    }

    private void updateUI()
    {
        // Clearing first stops repeated initWidget calls from stacking duplicate cards.
        clearCell();
        var _cfgList = Config.getConfig<SummitDansCfg>();
        // Each list keeps its entries in config enumeration order, and that order decides which
        // entry gets row I, II or III on the card.
        Dictionary<int, List<SummitDansCfg>> _groupCfg = new Dictionary<int, List<SummitDansCfg>>();
        foreach (var _item in _cfgList)
        {
            SummitDansCfg _data = (SummitDansCfg) _item.Value;

            if (_groupCfg.ContainsKey(_data.DanGroup))
            {
                _groupCfg[_data.DanGroup].Add(_data);
            }
            else
            {
                var _nCfg = new List<SummitDansCfg>();
                _nCfg.Add(_data);
                _groupCfg.Add(_data.DanGroup, _nCfg);
            }
        }
        
        // Each distinct group gets one card; for example, six entries in groups 1,1,1,2,2,2 give
        // two cards with three rows each.
        foreach (var _item in _groupCfg)
        {
            var _prefab = GetWidgets<SummitPVPDanDescPrefab>(Prefab.transform, RootNode.transform);
            _prefab.SetData(_item.Value);
            cellList.Add(_prefab.gameObject);
        }
        // Layout and scroll reset come after every card exists, so the column is arranged once and
        // starts at its beginning.
        RootNode.GetComponent<UIGrid>().Reposition();
        ScrollView.ResetPosition();
    }


    private void clearCell()
    {
        int nCount = cellList.Count;
        for (var i = 0; i < nCount; i++)
        {
            // Unity runs Destroy at the end of the frame; Clear below drops the stale references
            // straight away.
            UnityEngine.Object.Destroy(cellList[i]);
        }
        cellList.Clear();
    }


    private void OnCloseClick(UnityEngine.GameObject go)
    {
        Close();
    }
}
