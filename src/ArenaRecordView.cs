/*
 * Lists the player's arena battle records. Awake finds the template and the grid. InitItem clones
 * the template once per RecordList entry, then attaches and fills an ArenaRecordItem for each.
 */
using UnityEngine;

public class ArenaRecordView : BaseViewWidgets
{
    private Transform L_Transform;
    private GameObject templeItem;
    private UIScrollView m_ScrowView;
    private UIGrid m_Grid;

    protected override void Awake()
    {
        base.Awake();
        L_Transform = this.gameObject.transform;
        templeItem = L_Transform.Find("Temple").gameObject;
        m_ScrowView = Utils.FindObj<UIScrollView>(L_Transform, "Content/ItemContent");
        m_Grid = Utils.FindObj<UIGrid>(L_Transform, "Content/ItemContent/Grid");
    }


    public void InitItem()
    {
        for (int i = 0; i < ArenaMoreModel.Inst.RecordList.Count; i++)
        {
            // The grid is not cleared first, so every call adds a full set of rows; each row is
            // named by its 1-based position.
            GameObject go = NGUITools.AddChild(m_Grid.gameObject, templeItem);
            go.name = (i + 1).ToString();
            go.SetActive(true);
            ArenaRecordItem itemUI = go.AddComponent<ArenaRecordItem>();
            itemUI.InitItemInfo(ArenaMoreModel.Inst.RecordList[i]);
        }

        // The parent view is marked loaded even when there are no records.
        if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>() != null)
        {
            Facade.getModuleView<ArenaMoreController, ArenaMoreView>().isLoadCompleted = true;
        }
        m_Grid.repositionNow = true;
    }

}
