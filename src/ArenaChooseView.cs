/*
 * Builds the arena selection window. Awake finds the card template, close button and grid, and
 * Start wires the close button. Each OnShow creates one ItemInfo card per arena type and then
 * repositions the grid.
 */
using UnityEngine;


public class ArenaChooseView : BaseView
{

    private Transform L_Transform;

    private GameObject itemPrefab;

    private FUIButton m_CloseBtn;

    private UIGrid m_Grid;

    protected override void Awake()
    {
        base.Awake();
        L_Transform = transform;

        itemPrefab = L_Transform.Find("Content/Temple").gameObject;

        m_CloseBtn = Utils.FindObj<FUIButton>(L_Transform, "Content/closeBtn");

        m_Grid = Utils.FindObj<UIGrid>(L_Transform, "Content/Grid");
    }

    protected override void Start()
    {
        base.Start();
        m_CloseBtn.OnClickCallback = (go) =>
        {
            Close();
        };
    }

    protected override void OnShow()
    {
        base.OnShow();

        initItem();
    }

    void initItem()
    {

        // Counts down from Galaxy (2) to OneArena (0), so the cards are created in the order
        // Galaxy, SubArena, OneArena and are named "2", "1", "0".
        for (int i = (int)arenaType.Galaxy; i >= (int)arenaType.OneArena; i--)
        {
            ItemInfo item = this.GetWidgets<ItemInfo>(itemPrefab.transform, m_Grid.transform);
            item.name = i + "";
            item.InitInfo((arenaType)i);
        }

        m_Grid.Reposition();

    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public enum arenaType { OneArena, SubArena ,Galaxy }; 
}
