/*
 * Displays one puzzle cell: it shows the texture PuzzleModel names for the cell's index, with an
 * empty buff label and the selection marker off.
 */
using UnityEngine;

public class PuzzleCellItem : MonoBehaviour
{
    FUILabel BufLabel;
    GameObject SelectNode;
    FUITexture CellTexture;

    PuzzleCellData m_data;

    bool isRead = false;

    public void initWidget(PuzzleCellData data)
    {
        m_data = data;
        initUI();
        updateUI();
    }

    void initUI()
    {
        // Child lookups run once per instance, so reusing the item with new data only redraws it.
        if (isRead) return;
        isRead = true;
        BufLabel = transform.Find("BufLabel").GetComponent<FUILabel>();
        SelectNode = transform.Find("SelectNode").gameObject;
        CellTexture = transform.Find("CellTexture").GetComponent<FUITexture>();
    }

    void updateUI()
    {
        BufLabel.text = "";
        SetSelect(false);
        CellTexture.load("Puzzle/" + PuzzleModel.inst.cellName(m_data.index));
    }

    public void SetSelect(bool b)
    {
        SelectNode.SetActive(b);
    }
}
