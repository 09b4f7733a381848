/*
 * Shows two crystal-battle rankings in one scroll list and switches between them with two tab
 * buttons. Tab 1 is the guild ranking (CsArmyRank) and tab 2 is the player hurt ranking
 * (CsPlayerRank). InitData supplies the first guild list and hooks the scroll view's row events.
 * After that, SendMsgToServer fetches the current tab's list again on every tab switch and every
 * 20 seconds from Update. Each reply replaces the stored list, reloads the scroll view and
 * refreshes the header. The scroll view builds or reuses rows through InitFUIScrollView and
 * UpdateFUIScrollView, and both fill a row with LoginData.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CrystalBattleRankView : BaseViewWidgets
{
    #region ui

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_RankLab;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIScrollView UI_Sv;

    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_Item;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_ArmyBtn;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_HurtBtn;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_HurtLab;

    [ViewComponentBind(ParentPath = "Content/Top/")]
    public FUILabel UI_TopLab;

    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_Baoshi;

    #endregion
    /// <summary>
    /// 1 selects the guild ranking and 2 the player hurt ranking. Any other value makes
    /// SendMsgToServer, RefreshView and LoginData do nothing. It starts at 1 because InitData
    /// receives guild data.
    /// </summary>
    private int rankType = 1;

    List<CsArmyRank> armyRankData;
    List<CsPlayerRank> hurtRankData;

    /// <summary>
    /// Seconds since the last request. Only SendMsgToServer resets it, so the current tab is
    /// fetched again every refreshTime seconds, and a tab switch restarts the countdown.
    /// </summary>
    private float time = 0.0f;
    private float refreshTime = 20.0f;
    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();
        UI_Close.OnClickCallback = (obj) => { Close(); };

        // Each tab handler returns at once if its tab is already active.
        UI_ArmyBtn.OnClickCallback = ClickArmyRank;
        UI_HurtBtn.OnClickCallback = ClickHurtRank;
    }
    protected override void Update()
    {
        base.Update();
        time += UnityEngine.Time.deltaTime;
        if (time >= refreshTime)
        {
            SendMsgToServer();
        }

    }
    /// <summary>
    /// 刷新布局
    /// </summary>
    /// <param name="args"></param>
    private void InitFUIScrollView(object[] args)
    {
        // Called by the scroll view for a new row, with the row index in args[0]. The row is
        // cloned from the UI_Item template under the scroll view and stored in nodeList at that
        // index, then filled.
        int index = (int)args[0];
        GameObject go = GameUtils.AddChild(UI_Item, UI_Sv.transform);
        go.SetActive(true);
        UI_Sv.nodeList[index] = go; 
        //ScrollView刷新数据回调信息

        LoginData(go.transform, index);

    }
    /// <summary>
    /// 更新布局
    /// </summary>
    /// <param name="args"></param>
    private void UpdateFUIScrollView(object[] args)
    {
        // Called for an existing row: args[0] is the data index and args[1] the row, which
        // LoginData overwrites in place.
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];
        LoginData(go.transform, index);
    }

    /// <summary>
    /// 发给服务器的信息
    /// </summary>
    private void SendMsgToServer()
    {
        time = 0;
        if (rankType == 1)
        {
            // Only the callback for the current rankType is passed; the other callback slot is
            // null.
            GameNetBase.getNet<CrystalBattleNet>().GetCenterBattleRank(rankType, new CallBack<List<CsArmyRank>>((List<CsArmyRank> data) =>
            {
                armyRankData = data;
                // Old rows are cleared, the view is reloaded with the new count, and the list is
                // put back at local position (0, 133, 0).
                UI_Sv.cleanAll();
                UI_Sv.reLoad(armyRankData.Count);
                UI_Sv.transform.localPosition = new UnityEngine.Vector3(0, 133f, 0);
                // Stays "0" when the player's guild id is not in the list; otherwise the first
                // match's crystalValue is shown on the parent view.
                string crystalNumber = "0";
                for (int i = 0; i < armyRankData.Count; i++)
                {
                    CsArmyRank item = armyRankData[i];
                    if (item.GId == SociatySystemModel.s_instance.m_sociatyID)
                    {
                        crystalNumber = item.crystalValue;
                        break;
                    }
                }
                // The cast throws unless RootView is a CrystalBattleView.
                CrystalBattleView w = (CrystalBattleView)RootView;
                w.UI_CrystalNumber.setText(crystalNumber);
                RefreshView();
            }), null);
        }
        else if (rankType == 2)
        {
            GameNetBase.getNet<CrystalBattleNet>().GetCenterBattleRank(rankType, null, new CallBack<List<CsPlayerRank>>((List<CsPlayerRank> data) =>
            {
                hurtRankData = data;
                UI_Sv.cleanAll();
                UI_Sv.reLoad(hurtRankData.Count);
                UI_Sv.transform.localPosition = new UnityEngine.Vector3(0, 133f, 0);
                RefreshView();
            }));
        }
    }
    /// <summary>
    /// 单击军团战功排行
    /// </summary>
    /// <param name="arg0"></param>
    private void ClickHurtRank(UnityEngine.GameObject arg0)
    {       
        // The Label child of the newly selected button is hidden and the other button's Label is
        // shown, then the hurt ranking is fetched at once.
        if (rankType == 2) return;
        rankType = 2 ;
        UI_ArmyBtn.transform.Find("Label").gameObject.SetActive(true);
        UI_HurtBtn.transform.Find("Label").gameObject.SetActive(false);
        SendMsgToServer();
    }

    /// <summary>
    /// 单击军团排行
    /// </summary>
    /// <param name="arg0"></param>
    private void ClickArmyRank(UnityEngine.GameObject arg0)
    {
        if (rankType == 1)return;
        rankType = 1;
        UI_ArmyBtn.transform.Find("Label").gameObject.SetActive(false);
        UI_HurtBtn.transform.Find("Label").gameObject.SetActive(true);
        SendMsgToServer();
    }

    /// <summary>
    /// 刷新界面布局显示
    /// </summary>
    private void RefreshView()
    {
        // Tab 1 shows the gem object and the guild texts and clears the hurt line. Tab 2 hides the
        // gem and shows the player's own hurt value.
        if(rankType == 1)
        {
            UI_Baoshi.SetActive(true);
            UI_TopLab.text = Lang.get("Crystal_Battle_Rank_Tips1");
            UI_RankLab.transform.localPosition = new UnityEngine.Vector3(-370f, 232f, 0f);
            UI_RankLab.text = Lang.get("Crystal_Battle_Rank_Tips5");
            UI_HurtLab.text = string.Empty;
        }
        else if(rankType == 2)
        {
            UI_Baoshi.SetActive(false);
            UI_TopLab.text = Lang.get("Crystal_Battle_Rank_Tips2");
            UI_RankLab.transform.localPosition = new UnityEngine.Vector3(-410f, 232f, 0f);
            UI_RankLab.text = Lang.get("Crystal_Battle_Rank_Tips8");
            UI_HurtLab.text = Lang.get("Crystal_Battle_Rank_Tips4",Utils.UnitChange(CrystalBattleModel.Inst.myHurtValue,7));
            // A myHurtRank of 0 keeps the Tips8 text; any other value, such as 12, replaces it
            // with Tips3 carrying that rank.
            if(CrystalBattleModel.Inst.myHurtRank !=0)
            {
                UI_RankLab.text = Lang.get("Crystal_Battle_Rank_Tips3", CrystalBattleModel.Inst.myHurtRank);
            }
        }
    }
    /// <summary>
    /// 填充布局
    /// </summary>
    /// <param name="trans"></param>
    private void LoginData(Transform trans, int index)
    {
        // Index stays within the current tab's list because reLoad was given that list's Count.
        GameObject rankIcon = trans.Find("RankIcon").gameObject;
        GameObject rankLab = trans.Find("rank").gameObject;
        SetRankIcon(rankIcon,rankLab,index);
        if (rankType == 1)
        {
            trans.Find("Lab1").GetComponent<FUILabel>().text = armyRankData[index].guildName;
            trans.Find("Lab2").GetComponent<FUILabel>().text = armyRankData[index].server;
            trans.Find("Lab3").GetComponent<FUILabel>().text = Lang.get("Crystal_Battle_Rank_Tips6", armyRankData[index].crystalValue);
            // Guild rows hide the player head and VIP badge and show the guild badge, level and
            // banner. The banner sprite is looked up in GuildBanner by the guild's GId.
            trans.Find("Head").gameObject.SetActive(false);
            trans.Find("vip").gameObject.SetActive(false);
            trans.Find("ArmyHead").gameObject.SetActive(true);
            trans.Find("ArmyHead").GetComponent<FUITexture>().load("SociatySystem/BadgeIcon/" + armyRankData[index].guildIcon);
            trans.Find("ArmyHead/Lv/Lv").GetComponent<FUILabel>().text = armyRankData[index].guildLv.ToString();
            trans.Find("Banner").gameObject.SetActive(true);
            trans.Find("Banner").GetComponent<UISprite>().spriteName = CrystalBattleModel.Inst.GuildBanner[armyRankData[index].GId];
        }
        else if(rankType == 2)
        {
            trans.Find("Lab1").GetComponent<FUILabel>().text = hurtRankData[index].playerName;
            trans.Find("Lab2").GetComponent<FUILabel>().text = hurtRankData[index].severName;
            trans.Find("Lab3").GetComponent<FUILabel>().text = Lang.get("Crystal_Battle_Rank_Tips7", hurtRankData[index].hurtValue);
            trans.Find("vip").gameObject.SetActive(true);
            trans.Find("vip/vip").GetComponent<FUILabel>().text = hurtRankData[index].vipLv.ToString();
            trans.Find("ArmyHead").gameObject.SetActive(false);
            trans.Find("Banner").gameObject.SetActive(false);
            // Head is emptied before a new CommonUserHead is created under it, so a reused row
            // does not collect several heads.
            Transform HeadTrans = trans.Find("Head");
            GameUtils.TransfClearChilds(HeadTrans);
            CommonUserHead head = GetWidgets<CommonUserHead>(ViewInfo.DicGet("Head"), HeadTrans);
            head.ShowUserHead(new UserInfo(hurtRankData[index].icon)
            {
                C_lv = hurtRankData[index].lv,
                C_IsClick = true,
                C_Scroll = true,
                C_icon = GameUtils.GetUserIcon(hurtRankData[index].icon.ToString())
            }, null);
        }
    }

    private void SetRankIcon(GameObject go,GameObject lab,int index)
    {
        // Rows from index 3 on hide the medal and show the 1-based position at a fixed spot; index
        // 4 shows "5".
        if (index >=3)
        {
            go.SetActive(false);
            lab.GetComponent<FUILabel>().text = (index + 1).ToString();
            lab.transform.localPosition = new UnityEngine.Vector3(-252,15,0);
        }
        else
        {
            // Moves the label 50 right of its position in the UI_Item template, so a reused row
            // always ends up at the same spot.
            lab.transform.localPosition = new UnityEngine.Vector3(UI_Item.transform.Find("rank").localPosition.x + 50, lab.transform.localPosition.y, 0);
            go.SetActive(true);
            // Indexes 0, 1 and 2 get gold, silver and bronze medals with the texts 1 to 3.
            switch (index)
            {
                case 0:
                    go.GetComponent<UISprite>().spriteName = "medal_gold";
                    lab.GetComponent<FUILabel>().text = "1";
                    break;
                case 1:
                    go.GetComponent<UISprite>().spriteName = "medal_silver";
                    lab.GetComponent<FUILabel>().text = "2";
                    break;
                case 2:
                    go.GetComponent<UISprite>().spriteName = "medal_bronze";
                    lab.GetComponent<FUILabel>().text = "3";
                    break;
            }
        }
    }
    /// <summary>
    /// Entry point with the first guild ranking. It hides the army button's Label to mark tab 1 and
    /// registers the row handlers that OnDestroy removes.
    /// </summary>
    public void InitData(List<CsArmyRank> data)
    {
        armyRankData = data;
        UI_ArmyBtn.transform.Find("Label").gameObject.SetActive(false);
        UI_Sv.reLoad(armyRankData.Count);
        UI_Sv.AddEvent(eFUIScrollViewEvent.Init, InitFUIScrollView);
        UI_Sv.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFUIScrollView);
        RefreshView();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the model's child-view flag and unregisters the handlers added in InitData.
        CrystalBattleModel.Inst.OpenChildView = false;
        UI_Sv.RemoveEvent(eFUIScrollViewEvent.Init, InitFUIScrollView);
        UI_Sv.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFUIScrollView);
    }
}
