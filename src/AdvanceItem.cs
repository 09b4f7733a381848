/*
 * Shows one row for a single advance step of a role: the names before and after the step, a slot
 * per required material with owned and needed counts, a summary text and a sweep button. ShowView
 * must set Data, the index and the names before Start calls startView. startView fills the slots,
 * then copies the material lists, then builds MainSweepData as totals over every step up to this
 * row, and finally builds SubSweepData for this row alone. That order matters because GetData
 * reads the copies and GetSubData reads MainSweepData. Equipment materials are counted as their
 * first component part, and only sweepable materials are totalled.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdvanceItem : BaseViewWidgets 
{
    [ViewComponentBind(AbsolutePath = "nameBefore")]
    public FUILabel nameLabel1;
    [ViewComponentBind(AbsolutePath = "nameAfter")]
    public FUILabel nameLabel2;
    [ViewComponentBind(AbsolutePath = "desc")]
    public FUILabel descLabel;
    [ViewComponentBind(AbsolutePath = "ItemScroll")]
    public UIGrid ItemScroll;
    [ViewComponentBind(AbsolutePath = "ItemScroll")]
    public UIScrollView UIScroll;
    [ViewComponentBind(AbsolutePath = "ItemSlot")]
    public GameObject Item;
    [ViewComponentBind(AbsolutePath = "sweep")]
    public FUIButton UI_sweep;
    private string name1;
    private string name2;
    private AdvanceData Data;
    /// <summary>
    /// Position of this row's step in AdvanceModel.Inst.AdvanceList; GetData sums steps 0 through
    /// m_index, so it must be smaller than that list's count.
    /// </summary>
    private int m_index = 0;
    //这节点材料是否需要扫荡材料，多个情况下的汇总集合，扫荡用
    public List<CompseData> SubSweepData;
    //需要扫荡的材料总数
    public int SubListCount;
    /// <summary>
    /// Copy of every step's material list, so that GetData can turn equipment into parts without
    /// changing the model's data.
    /// </summary>
    private List<AdvanceData> tempData;
    //关卡模型需要的材料集合
    private List<CompseData> StageSweepList;
    //主界面显示的材料集合
    public List<CompseData> MainSweepData;
    //主界面显示的材料总数
    public int MainListCount;

    protected override void Start()
    {
        base.Start();
        startView();
    }

    public void startView()
    {
        SetItemType();
        nameLabel1.text = name1;
        nameLabel2.text = name2;
        GameUtils.SetFUILabelPropByStage(Data.Stage, nameLabel1, true);
        GameUtils.SetFUILabelPropByStage(Data.Stage + 1, nameLabel2, true);
        // Clears slots left from an earlier build before adding new ones.
        GameUtils.TransfClearChilds(ItemScroll.transform);
        UI_sweep.OnClickCallback = OnSweepClick;
        // The button starts hidden and is shown below only if a short material is sweepable or
        // GetSubData finds a positive shortfall.
        UI_sweep.gameObject.SetActive(false);
        for (int i = 0; i < Data.config.Count; i++)
        {
            CommonItem com_item = GetWidgets<CommonItem>(ViewInfo.DicGet("CommonItem"), ItemScroll.transform);

            if (Data.config[i].itemSid != null)
            {
                AwardData _award = new AwardData(Data.config[i].itemSid);
                ItemUtils.LoadAwardItem(com_item, _award, new GeneralCommonInfo
                {
                    C_IsClick = true,
                    C_Scroll = true,
                    C_Size = 0.8f,
                });
            }
            GameObject item = GameObject.Instantiate(Item);
            item.SetActive(true);
            item.transform.SetParent(com_item.transform);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;

            // Materials flagged isEquip always show 1/1 with their own condition text, whatever
            // the counts are.
            if (Data.config[i].isEquip == true)
            {
                item.transform.Find("num").GetComponent<FUILabel>().text = Lang.get("Advance_LabelGreen", 1, 1);
                item.transform.Find("condition").GetComponent<FUILabel>().text = Lang.get("Advance_IsSweepMMP");
            }
            else
            {
                //足够
                if (Data.config[i].hasNum >= Data.config[i].needNum)
                {
                    item.transform.Find("num").GetComponent<FUILabel>().text = Lang.get("Advance_LabelGreen", Data.config[i].hasNum, Data.config[i].needNum);
                    item.transform.Find("condition").gameObject.SetActive(false);
                }
                else
                {
                    // Not enough: the slot is masked and the count is drawn with the red text.
                    item.transform.Find("mask").gameObject.SetActive(true);
                    item.transform.Find("num").GetComponent<FUILabel>().text = Lang.get("Advance_LabelRed", Data.config[i].hasNum, Data.config[i].needNum);
                    if (AdvanceModel.Inst.GetIsSweep(Data.config[i].itemSid))
                    {
                        item.transform.Find("condition").GetComponent<FUILabel>().text = Lang.get("Advance_IsSweepOk");
                        UI_sweep.gameObject.SetActive(true);
                    }
                    else
                    {
                        item.transform.Find("condition").GetComponent<FUILabel>().text = Lang.get("Advance_IsSweepNo");
                    }
                }
            }
        }
        
        // The order is required: this creates tempData and StageSweepList, GetData reads tempData,
        // and GetSubData compares against the MainSweepData that GetData builds.
        SetSweepStageData();
        GetData();
        GetSubData();

        ItemScroll.repositionNow = true;
    }

    /// <summary>
    /// Picks the summary text. Type 2 means some material is short, type 3 means some material
    /// cannot be swept, and type 1 means all are enough. Type 2 is set only while the type is still
    /// 1, and type 3 can be set by any material, short or not, so 3 outranks 2. Once every material
    /// has enough, the type is reset to 1 whatever else was found. Example: A is short but
    /// sweepable and B is enough but unsweepable, so the result is 3.
    /// </summary>
    private void SetItemType()
    {
        int type = 1;
        for (int i = 0; i < Data.config.Count; i++)
        {
            string _itemSid = Data.config[i].itemSid;

            ItemConfig item_config = GameConfig.get<ItemConfig>(_itemSid);
            CompseData _data = new CompseData("");
            _data.itemSid = "0";
            // Equipment outside sids 2000–2005 is judged by the first part of its composite
            // recipe; when there is no recipe, itemSid stays "0" and the item's own sid is
            // checked.
            if (item_config.type == ItemType.Equip)
            {
                if (_itemSid != "2000" && _itemSid != "2001" && _itemSid != "2002" && _itemSid != "2003" && _itemSid != "2004" && _itemSid != "2005")
                {
                    ItemCompositeConfig config = GameConfig.get<ItemCompositeConfig>(_itemSid);
                    if (config != null)
                    {
                        _data.itemSid = config.parts[0];
                    }
                }
            }

            if (Data.config[i].hasNum < Data.config[i].needNum && type == 1)
            {
                type = 2;   //显示缺材料
            }

            if (_data != null && _data.itemSid != "0")
            {
                if (!AdvanceModel.Inst.GetIsSweep(_data.itemSid))
                {
                    type = 3;   //显示不可扫荡
                }
            }
            else
            {
                if (!AdvanceModel.Inst.GetIsSweep(_itemSid))
                {
                    type = 3;   //显示不可扫荡
                }
            }
        }


        bool isEquip = true;
        for (int i = 0; i < Data.config.Count; i++)
        {
            if (Data.config[i].hasNum < Data.config[i].needNum)
            {
                isEquip = false;
            }
        }
        if (isEquip)
        {
            type = 1;   //全部满足要求
        }


        if (type == 1)
            descLabel.text = Lang.get("Advance_Item_Desc1");
        else if (type == 2)
            descLabel.text = Lang.get("Advance_Item_Desc2");
        else if (type == 3)
            descLabel.text = Lang.get("Advance_Item_Desc3");
    }

    public void ShowView(AdvanceData data, int index, string id)
    {
        Data = data;
        m_index = index;
        string name = BagModel.inst.GetRoleDataBySid(id).GetName(false, false);
        // A stage plus of 0 becomes two spaces, so a role at plus 0 shows its plain name followed
        // by padding.
        string stage1 = "+" + GameUtils.GetStagePlusByQuality(data.Stage, true);
        string stage2 = "+" + GameUtils.GetStagePlusByQuality(data.Stage + 1, true);
        if (stage1 == "+0")
        {
            stage1 = "  ";
        }
        if (stage2 == "+0")
        {
            stage2 = "  ";
        }
        name1 = name + stage1;
        name2 = name + stage2;
    }

    /// <summary>
    /// 判断是否是特殊道具
    /// </summary>
    private bool IsSpecial(string id)
    {
        bool _issp = false;
        if (id != "2000" && id != "2001" && id != "2002" && id != "2003" && id != "2004" && id != "2005")
        {
            _issp = true;
        }
        return _issp;
    }

    /// <summary>
    /// 获取材料扫荡数据
    /// </summary>
    private void SetSweepStageData()
    {
        tempData = new List<AdvanceData>();
        //关卡模型数据
        StageSweepList = new List<CompseData>();
        for (int z = 0; z < Data.config.Count; z++)
        {
            CompseData data = new CompseData("");
            data.itemSid = Data.config[z].itemSid;
            data.needNum = Data.config[z].needNum;
            data.hasNum = Data.config[z].hasNum;
            data.isEquip = Data.config[z].isEquip;
            StageSweepList.Add(data);
        }

        for (int i = 0; i < AdvanceModel.Inst.AdvanceList.Count; i++)
        {
            AdvanceData _advanceData = new AdvanceData();

            List<CompseData> _list = new List<CompseData>();
            for (int y = 0; y < AdvanceModel.Inst.AdvanceList[i].config.Count; y++)
            {
                CompseData _listData = new CompseData("");
                _listData.itemSid = AdvanceModel.Inst.AdvanceList[i].config[y].itemSid;
                _listData.needNum = AdvanceModel.Inst.AdvanceList[i].config[y].needNum;
                _listData.hasNum = AdvanceModel.Inst.AdvanceList[i].config[y].hasNum;
                _listData.isEquip = AdvanceModel.Inst.AdvanceList[i].config[y].isEquip;
                _list.Add(_listData);
            }

            _advanceData.config = _list;

            tempData.Add(_advanceData);
        }
    }
    /// <summary>
    /// 副界面扫荡材料数据
    /// </summary>
    private void GetSubData()
    {
        SubListCount = 0;
        SubSweepData = new List<CompseData>();

        for (int i = 0; i < StageSweepList.Count; i++)
        {
            ItemConfig _itc = GameConfig.get<ItemConfig>(StageSweepList[i].itemSid);

            if (_itc.type == ItemType.Equip && IsSpecial(_itc.id))
            {
                ItemCompositeConfig item_config = GameConfig.get<ItemCompositeConfig>(StageSweepList[i].itemSid);
                StageSweepList[i].itemSid = item_config.parts[0];
                StageSweepList[i].needNum = item_config.partsCount[0];
                StageSweepList[i].hasNum = StageSweepList[i].needNum * StageSweepList[i].hasNum;
                if (BagModel.inst.GetItemBySid(StageSweepList[i].itemSid) != null)
                {
                    StageSweepList[i].hasNum += BagModel.inst.GetItemBySid(StageSweepList[i].itemSid).count;
                }
            }

            CompseData _compseData = new CompseData("");
            _compseData.itemSid = StageSweepList[i].itemSid;

            if (AdvanceModel.Inst.GetIsSweep(_compseData.itemSid))
            {
                bool ishasSid = true;
                // When the sid is already listed, its need grows by this entry's full needNum
                // (unless the entry is flagged isEquip) and owned counts are not subtracted again.
                for (int z = 0; z < SubSweepData.Count; z++)
                {
                    if (SubSweepData[z].itemSid == _compseData.itemSid)
                    {
                        ishasSid = false;
                        if (!StageSweepList[i].isEquip)
                        {
                            SubSweepData[z].needNum += StageSweepList[i].needNum;
                        }
                        break;
                    }
                    else
                    {
                        ishasSid = true;
                    }
                }

                if (ishasSid)
                {
                    if (_compseData.needNum == 0)
                    {
                        _compseData.needNum = StageSweepList[i].needNum;
                        _compseData.hasNum = StageSweepList[i].hasNum;
                    }
                    // A new entry stores need minus owned, so entries that are already covered end
                    // up at zero or below.
                    _compseData.needNum -= _compseData.hasNum;
                    SubSweepData.Add(_compseData);
                }

            }

        }

        // For sids also present in the main list, the cumulative shortfall across all earlier
        // steps replaces this row's own value; a positive value reveals the sweep button.
        for (int i = 0; i < SubSweepData.Count; i++)
        {
            for (int z = 0; z < MainSweepData.Count; z++)
            {
                if (MainSweepData[z].itemSid == SubSweepData[i].itemSid)
                {
                    SubSweepData[i].needNum = MainSweepData[z].needNum;
                    if (SubSweepData[i].needNum > 0)
                    {
                        UI_sweep.gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }

        // Walks backwards so that removing an entry does not skip the next one; positive
        // shortfalls are summed into SubListCount, and entries at zero or below are dropped.
        for (int i = SubSweepData.Count; i > 0; i--)
        {
            if (SubSweepData[i - 1].needNum > 0)
            {
                SubListCount += SubSweepData[i - 1].needNum;
            }
            if (SubSweepData[i - 1].needNum <= 0)
            {
                SubSweepData.Remove(SubSweepData[i - 1]);
            }
        }
    }
    private void OnSweepClick(GameObject go)
    {
        //获取资源sub
        GetSubData();
        //显示SubView
        GlobalEvent.dispatch(eEventName.ShowSubSweep,SubSweepData,SubListCount);
    }

    /// <summary>
    /// 获取主界面扫荡材料数据
    /// </summary>
    private void GetData()
    {
        MainSweepData = new List<CompseData>();
        MainListCount = 0;
        for (int i = 0; i <= m_index; i++)
        {
            for (int p = 0; p < tempData[i].config.Count; p++)
            {
                ItemConfig _itc = GameConfig.get<ItemConfig>(tempData[i].config[p].itemSid);

                if (_itc.type == ItemType.Equip && IsSpecial(_itc.id))
                {
                    ItemCompositeConfig item_config = GameConfig.get<ItemCompositeConfig>(tempData[i].config[p].itemSid);
                    tempData[i].config[p].itemSid = item_config.parts[0];
                    tempData[i].config[p].needNum = item_config.partsCount[0];
                    tempData[i].config[p].hasNum = tempData[i].config[p].needNum * tempData[i].config[p].hasNum;
                    if (BagModel.inst.GetItemBySid(tempData[i].config[p].itemSid) != null)
                    {
                        tempData[i].config[p].hasNum += BagModel.inst.GetItemBySid(tempData[i].config[p].itemSid).count;
                    }
                }

                CompseData _compseData = new CompseData("");
                _compseData.itemSid = tempData[i].config[p].itemSid;

                if (AdvanceModel.Inst.GetIsSweep(_compseData.itemSid))
                {
                    bool ishasSid = true;
                    for (int z = 0; z < MainSweepData.Count; z++)
                    {
                        if (MainSweepData[z].itemSid == _compseData.itemSid)
                        {
                            ishasSid = false;
                            if (!tempData[i].config[p].isEquip)
                            {
                                MainSweepData[z].needNum += tempData[i].config[p].needNum;
                            }
                            break;
                        }
                        else
                        {
                            ishasSid = true;
                        }
                    }

                    if (ishasSid)
                    {
                        if (_compseData.needNum == 0)
                        {
                            _compseData.needNum = tempData[i].config[p].needNum;
                            _compseData.hasNum = tempData[i].config[p].hasNum;
                        }
                        _compseData.needNum -= _compseData.hasNum;
                        MainSweepData.Add(_compseData);
                    }
                }
            }
        }
        
        // Backwards pass: positive shortfalls are summed into MainListCount, and covered entries
        // are removed from MainSweepData.
        for (int i = MainSweepData.Count; i > 0; i--)
        {
            if (MainSweepData[i-1].needNum > 0)
            {
                MainListCount += MainSweepData[i - 1].needNum;
            }
            if (MainSweepData[i-1].needNum <= 0)
            {
                MainSweepData.Remove(MainSweepData[i - 1]);
            }
        }
    }
}
