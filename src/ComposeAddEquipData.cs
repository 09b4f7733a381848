/*
 * Holds the result of a one-key compose: the gold it needs, the sids involved, a per-item
 * consumption count keyed by item sid, and a flag. CopyData gives callers a snapshot whose
 * collections can be edited without touching this instance. Clear resets all fields for reuse,
 * while Dispose also drops both collections.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComposeAddEquipData
{
    public bool Flag = false;
    public int OneKeyComposeNeedGold;
    private List<string> oneKeyEquipedSidList;
    private Dictionary<string, int> oneKeyConsumeItemsList;

    public ComposeAddEquipData()
    {
        oneKeyEquipedSidList = new List<string>();
        oneKeyConsumeItemsList = new Dictionary<string, int>();
    }

    public ComposeAddEquipData CopyData()
    {
        var data = new ComposeAddEquipData();
        data.OneKeyComposeNeedGold = OneKeyComposeNeedGold;
        // New collections are built for the copy, so adding to or removing from the copy's list or
        // dictionary leaves this instance unchanged.
        data.oneKeyEquipedSidList = new List<string>(OneKeyEquipedSidList);
        data.oneKeyConsumeItemsList = new Dictionary<string, int>(OneKeyConsumeItemsList);
        data.Flag = Flag;

        return data;
    }

    public List<string> OneKeyEquipedSidList
    {
        get { return oneKeyEquipedSidList; }
    }
    public Dictionary<string, int> OneKeyConsumeItemsList
    {
        get { return oneKeyConsumeItemsList; }
    }

    public void Clear()
    {
        OneKeyComposeNeedGold = 0;
        oneKeyEquipedSidList.Clear();
        oneKeyConsumeItemsList.Clear();
        this.Flag = false;
    }

    public void Dispose()
    {
        Clear();
        // After Dispose both properties return null, so the object should not be cleared or copied
        // again.
        oneKeyEquipedSidList = null;
        oneKeyConsumeItemsList = null;
    }
}
