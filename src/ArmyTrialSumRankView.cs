/*
 * Shows a ranking list of players by damage and the current player's own place in it. InitData
 * stores the rows, writes the rank label and sizes the scroll view. The scroll view then raises
 * Init for each new row widget and UpdateItem when it reuses one. Both handlers fill the widget
 * from the row at that index through LoginInfo, and OnDestroy removes the two handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArmyTrialSumRankView : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_RankLab;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIScrollView UI_Sv;
    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_Item;
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    private List<RankData> data;
    public void InitData(List<RankData> data)
    {
        this.data = data;
        int rIndex = data.FindIndex(d => d.userId == UserInfoModel.inst.Uid);
        // Default label built from two language entries, shown when the player's id is not in the
        // list; both parts are wrapped in NGUI colour tags.
        UI_RankLab.text = "[5f330d]" + Lang.get("ArmyTrial_LevelTrial_Tips21") + "[-][a2642e]" + Lang.get("ArmyTrial_LevelTrial_Tips22") + "[-]";
        for (int i = 0; i < data.Count; i++)
        {
            if (data[i].userId == UserInfoModel.inst.Uid)
            {
                // The rank is the 1-based position in the list, so a player at index 4 shows 5;
                // the list order is taken as the ranking.
                UI_RankLab.text = "[5f330d]" + Lang.get("ArmyTrial_LevelTrial_Tips21") + " [-][a2642e]" + (i + 1) + "[-]";
                break;
            }
        }
        UI_Close.OnClickCallback = (go) =>
        {
            Close();
        };
        UI_Sv.reLoad(data.Count);
        UI_Sv.AddEvent(eFUIScrollViewEvent.Init, InitFUIScrollView);
        UI_Sv.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFUIScrollView);
    }
    private void InitFUIScrollView(object[] args)
    {
        int index = (int)args[0];
        GameObject item = GameUtils.AddChild(UI_Item, UI_Sv.transform);
        item.SetActive(true);
        // Storing the new widget in nodeList under its index lets later UpdateItem events hand it
        // back for reuse.
        UI_Sv.nodeList[index] = item;
        LoginInfo(item.transform, data[index], index);
    }
    private void UpdateFUIScrollView(object[] args)
    {
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];
        LoginInfo(go.transform, data[index], index);
    }
    private void LoginInfo(Transform trans, RankData data, int index)
    {
        GameObject Icon = trans.Find("RankIcon").gameObject;
        GameObject Lab = trans.Find("rank").gameObject;
        SetRankIcon(Icon, Lab, index);
        trans.Find("Name").GetComponent<FUILabel>().text = data.userName;
        trans.Find("Num").GetComponent<FUILabel>().text = Lang.get("ArmyTrial_LevelTrial_Tips16", data.hurt);
        Transform headTrans = trans.Find("Head");
        CommonUserHead head = null;
        // A reused row already holds a head widget from its first fill, so only rows without one
        // create a new head.
        if (headTrans.childCount > 0)
        {
            head = headTrans.GetComponentInChildren<CommonUserHead>();
        }
        else
        {
            head = this.GetWidgets<CommonUserHead>(ViewInfo.DicGet("Head"), headTrans, null);
        }
        // The head is clickable and scroll-aware, and takes its level and icon from the row.
        head.ShowUserHead(new UserInfo(data.userIcon)
        {
            C_lv = data.userLv,
            C_IsClick = true,
            C_Scroll = true,
            C_icon = GameUtils.GetUserIcon(data.userIcon.ToString())
        });
    }

    private void SetRankIcon(GameObject go, GameObject lab, int index)
    {
        // The first three places get medal sprites with fixed numbers 1 to 3; from index 3 on, a
        // plain label shows index + 1.
        if (index >= 3)
        {
            go.SetActive(false);
            lab.SetActive(true);
            lab.GetComponent<FUILabel>().text = (index + 1).ToString();
        }
        else
        {
            lab.SetActive(false);
            go.SetActive(true);
            switch (index)
            {
                case 0:
                    go.GetComponent<UISprite>().spriteName = "medal_gold";
                    go.transform.Find("lab").GetComponent<FUILabel>().text = "1";
                    break;
                case 1:
                    go.GetComponent<UISprite>().spriteName = "medal_silver";
                    go.transform.Find("lab").GetComponent<FUILabel>().text = "2";
                    break;
                case 2:
                    go.GetComponent<UISprite>().spriteName = "medal_bronze";
                    go.transform.Find("lab").GetComponent<FUILabel>().text = "3";
                    break;
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the same two handlers InitData added, so the scroll view stops calling into this
        // destroyed view.
        UI_Sv.RemoveEvent(eFUIScrollViewEvent.Init, InitFUIScrollView);
        UI_Sv.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFUIScrollView);
    }
}
