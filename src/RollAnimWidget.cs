/*
 * Plays a rolling reel. InitWidget adds the given number of cells with their colliders off, then
 * after a short delay repeatedly springs the scroll view by step until the count runs down. After
 * that the cells become clickable again.
 */
using System.Collections.Generic;
using UnityEngine;

public class RollAnimWidget : BaseViewWidgets
{
    /// <summary>
    /// Vertical offset per tick. The default -100 moves the scroll view 100 units down each time.
    /// </summary>
    public int step = -100;
    public UIScrollView scrollView;
    public UITable table;
    public Transform itemPrefab;
    public float strength = 10f;
    public int count = 9;

    protected override void Awake()
    {
        base.Awake();
        itemPrefab = transform.Find("item");
        var contentTrans = transform.Find("Content");
        scrollView = this.find<UIScrollView>(contentTrans, "Scroll");
        table = this.find<UITable>(contentTrans, "Scroll/Tabel");
    }

    public void InitWidget(int times)
    {
        this.count = times;
        for (int i = 0; i < this.count; i++)
        {
            GameObject itemObj = NGUITools.AddChild(this.table.gameObject, itemPrefab.gameObject);
            this.find<FUILabel>(itemObj.transform, "scoreBg/costNum").text = "2";
            itemObj.SetActive(true);
            itemObj.GetComponent<BoxCollider>().enabled = false;
        }
        this.table.repositionNow = true;
        DelayRun(0.2f,()=> {
            // Move starts 0.1 s after the delay and repeats every 0.5 s.
            InvokeRepeating("Move", 0.1f, 0.5f);
        });
    }
    private void Move()
    {
        var Pos = scrollView.transform.localPosition;
        SpringPanel.Begin(scrollView.gameObject, new Vector3(Pos.x, Pos.y + this.step, Pos.z), this.strength);
        // Example: with 9 cells Move runs 8 times and stops when count falls to 1.
        count--;
        if (count <= 1)
        {
            CancelInvoke("Move");
            for (int j = 0; j < 10; j++)
            {
                List<Transform> childList = this.table.GetChildList();
                for (int i = 0; i < childList.Count; i++)
                {
                    childList[i].GetComponent<BoxCollider>().enabled = true;
                }
            }
        }
    }
}
