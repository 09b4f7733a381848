/*
 * Lists the Klotski rank rewards. It creates one row per KlotskiAwardConfig entry inside the
 * scroll view, labels each row with its rank, and fills its grid with a CommonItem for each award.
 * Rows are built in Start because the CommonItem template and the model are looked up there.
 */
#region using

using UnityEngine;

#endregion

public class KlotskiLevelawrad : BaseViewWidgets
{
    #region UI

    private GameObject item;
    private FUILabel tittle;
    private FUILabel describe;
    private FUIButton closeBtn;
    private FUIScrollView m_Scroll;

    #endregion

    private KlotskiModel m_KlotskiModel;

    private GameObject mCommonItem;

    #region 初始化
    protected override void Awake()
    {
        base.Awake();

        Transform container = transform.Find("Container");

        item = container.transform.Find("itemRoot/rankAwardItem").gameObject;

        describe = container.transform.Find("Describe").GetComponent<FUILabel>();
        closeBtn = container.transform.Find("closeBtn").GetComponent<FUIButton>();
        m_Scroll = container.transform.Find("scrollRoot/rankRoot/scroll").GetComponent<FUIScrollView>();
    }

    protected override void Start()
    {
        base.Start();

        describe.setText(Lang.get("Klotski_8"));
        closeBtn.OnClickCallback = OnCloseClickl;
        mCommonItem = ViewInfo.DicGet("CommonItem").gameObject;
        m_KlotskiModel = KlotskiModel.inst;
        // The config count is passed as the number of rows to build.
        FoundItem(GameConfig.getCount("KlotskiAwardConfig"));
    }

    #endregion

    #region Click
    private void OnCloseClickl(GameObject arg0)
    {
        Close();
    }
    #endregion

    /// <summary>
    /// Configs are fetched by the keys "1" through index. Each row is placed 132 units below the
    /// previous one, starting at y = 26; for example, rows 0, 1 and 2 sit at 26, -106 and -238.
    /// </summary>
    private void FoundItem(int index)
    {
        for (int i = 0; i < index; i++)
        {
            GameObject go = GameObject.Instantiate(item);
            go.SetActive(true);
            go.transform.parent = m_Scroll.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(0, 26 + i * (-132));
            KlotskiAwardConfig awardCon = GameConfig.get<KlotskiAwardConfig>((i + 1).ToString());
            UIGrid grid = go.transform.Find("grid").GetComponent<UIGrid>();
            go.transform.Find("rank").GetComponent<FUILabel>().setText(Lang.get("Klotski_9",GameUtils.NumConvertChinese(awardCon.Rank)));
            InitAward(awardCon.award, grid);
        }
    }
    /// <summary>
    /// Clears the grid, then adds one item for each award entry. A null award array leaves the grid
    /// empty. The grid is repositioned after each item finishes loading, so the layout stays up to
    /// date as loads complete.
    /// </summary>
    void InitAward(int[][] awards, UIGrid grid)
    {
        Utils.clearChild(grid.transform);

        if (null == awards)
            return;
        for (int i = 0; i < awards.Length; i++)
        {
            CommonItem citem = GetWidgets<CommonItem>(mCommonItem.transform, grid.transform);
            ItemUtils.LoadAwardItem(citem, awards[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
            }, (_go, _citem) =>
            {
                grid.Reposition();
            });
        }
    }

}
