/*
 * Shows one betting pair in the quiz list, the attacking player on side 1 and the defending player
 * on side 2, and lets the user bet on either one. SetMessage must run before any click: it stores
 * the owning quiz view that Select and Quiz call back into, and it names each toggle after its
 * player's id. Picks go into SpaceTimeBattleModel.Inst.UidDic, which every item shares. So a row
 * drawn later marks any of its players already picked, and the pick count decides when the owning
 * view's call runs. Once betting has closed, each decided pair also gets win and fail flags, and
 * its winner's id is added to the shared WinList.
 */
using UnityEngine;
using System;


public class SpaceTBHapplyQuizItem : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "1/")]
    public UILabel UI_name;// 玩家名字
    [ViewComponentBind(ParentPath = "1/head")]
    public FUITexture UI_icon;//头像
    [ViewComponentBind(ParentPath = "1/head/Grede")]
    public UILabel UI_Lave;//等级
    [ViewComponentBind(ParentPath = "1/")]
    public UILabel UI_Server;//服务器
    [ViewComponentBind(ParentPath = "1/")]
    public UISprite UI_sign;//胜利标志
    [ViewComponentBind(ParentPath = "1/")]
    public FUIButton UI_Toggle1;//选择按钮
    [ViewComponentBind(ParentPath = "2/")]
    public UILabel UI_name2;// 玩家名字
    [ViewComponentBind(ParentPath = "2/head2")]
    public FUITexture UI_icon2;//头像
    [ViewComponentBind(ParentPath = "2/head2/Grede2")]
    public UILabel UI_Lave2;//等级
    [ViewComponentBind(ParentPath = "2/")]
    public UILabel UI_Server2;//服务器
    [ViewComponentBind(ParentPath = "2/")]
    public UISprite UI_sign2;//胜利标志
    [ViewComponentBind(ParentPath = "2/")]
    public FUIButton UI_Toggle2;//选择按钮
    
    /// <summary>
    /// Selection marks under each toggle. Awake finds them by path instead of binding them by
    /// attribute.
    /// </summary>
    public UISprite UI_Sprite1;
    public UISprite UI_Sprite2;
    /// <summary>
    /// Owning quiz view, kept from SetMessage. A null argument there keeps the earlier one.
    /// </summary>
    private SpaceTimeBattleHapplyQuizView stbhqv;  
    protected override void Awake()
    {
        base.Awake();
        UI_Sprite1 = find<UISprite>(transform, "1/Toggle1/Sprite1");
        UI_Sprite2 = find<UISprite>(transform, "2/Toggle2/Sprite2");

    }
    protected override void Start()
    {
        base.Start();
        // Both toggles share Select, which tells the sides apart by the name of the clicked
        // button's parent.
        UI_Toggle1.OnClickCallback = Select;
        UI_Toggle2.OnClickCallback = Select;
    }
    public void SetMessage(SpaceTBBetting model, SpaceTimeBattleHapplyQuizView stbhqv)
    {   
       
        if (stbhqv != null)
            this.stbhqv = stbhqv;
        var hedA = Config.get<IconConfig>(model.AttackData.playerHead);
        var hedB = Config.get<IconConfig>(model.DefensiveData.playerHead);
        //设置UI_Toggle.name = 玩家ID
        UI_Toggle1.gameObject.name = model.AttackData.strId;
        UI_Toggle2.gameObject.name = model.DefensiveData.strId;
        UI_name.text = model.AttackData.playerName;
        // Each icon comes from the IconConfig entry looked up by that player's head value above.
        UI_icon.load(hedA.icon);
        UI_Lave.text = model.AttackData.playerEx.ToString();
        UI_Server.text = model.AttackData.serverName;
        UI_name2.text = model.DefensiveData.playerName;
        UI_icon2.load(hedB.icon);
        UI_Lave2.text = model.DefensiveData.playerEx.ToString();
        UI_Server2.text = model.DefensiveData.serverName;
        RangFail(model);
        Failorwin(model);

    }
    //渲染失败
    public void RangFail(SpaceTBBetting model)
    {
        // The pair's own BettingId is recorded unless it is "0". It is stored as both key and
        // value, so checking values is the same as checking keys and the Add never meets a
        // duplicate.
        if (!SpaceTimeBattleModel.Inst.UidDic.ContainsValue(model.BettingId) && model.BettingId != 0.ToString())
            SpaceTimeBattleModel.Inst.UidDic.Add(model.BettingId,model.BettingId);
         // A side is marked when its player's id is already in the shared dictionary. This method
         // only switches marks on.
         if (SpaceTimeBattleModel.Inst.UidDic.ContainsValue(model.AttackData.strId))
         {
               UI_Sprite1.gameObject.SetActive(true);
         }
         if (SpaceTimeBattleModel.Inst.UidDic.ContainsValue(model.DefensiveData.strId))
         {
               UI_Sprite2.gameObject.SetActive(true);
         }

    }
    void Failorwin(SpaceTBBetting model)
    {
        // Results show only once the current time reaches the betting end time. A tied score
        // leaves both flags as they were.
        if (STime.getNowUnixTime() >= SpaceTimeBattleModel.Inst.BettingEndTime)
        {
            if (model.AttackData.score != model.DefensiveData.score)
            {
                UI_sign.gameObject.SetActive(true);
                UI_sign2.gameObject.SetActive(true);
                if (model.AttackData.score > model.DefensiveData.score)
                {
                    UI_sign.spriteName = "win_flag";
                    UI_sign2.spriteName = "fail_flag";
                    // The id is added only once, so redrawing the row does not repeat it in
                    // WinList.
                    if (!SpaceTimeBattleModel.Inst.WinList.Contains(model.AttackData.strId))
                        SpaceTimeBattleModel.Inst.WinList.Add(model.AttackData.strId);
                }
                else
                {
                    UI_sign.spriteName = "fail_flag";
                    UI_sign2.spriteName = "win_flag";
                    if (!SpaceTimeBattleModel.Inst.WinList.Contains(model.DefensiveData.strId))
                        SpaceTimeBattleModel.Inst.WinList.Add(model.DefensiveData.strId);
                }
            }
        }
    }
    public void Quiz(GameObject go)
    {
        // The picked player's id is taken from the clicked toggle's name.
        if (!SpaceTimeBattleModel.Inst.UidDic.ContainsValue(go.gameObject.name))
        {
            //添加 选择 玩家ID
            SpaceTimeBattleModel.Inst.UidDic.Add(go.gameObject.name,go.gameObject.name);
        }
        //判断 玩家ID字典数量 是否大于等于  要竞猜的上限 保存并进行下一条
        if (SpaceTimeBattleModel.Inst.UidDic.Count >= 3)
        {
    
            // Once the shared dictionary holds 3 or more ids, the owning view's call runs. The
            // count includes any BettingId added in RangFail, so for example a third distinct
            // entry makes the count 3.
            stbhqv.call();
        }
    }
    public void Select(GameObject go)
    {

       // QuizTips(1) on the owning view gates every bet. When it returns false, no bet is sent.
       if (!stbhqv.QuizTips(1))
        {         
            return;
        }
        // The parent object is named "1" or "2". A click under any other parent does nothing.
        if (go.transform.parent.name == 1.ToString())
        {
            //在左侧选择
            GameNetBase.getNet<SpaceTimeBattleNet>().QuizBet(UI_Toggle1.gameObject.name, (isgo) =>
            {
                // The reply is cast to bool. Only a true reply shows the mark and records the
                // pick, so a refused bet leaves the row unchanged.
                if ((bool)isgo)
                {
                    //渲染选择
                    UI_Sprite1.gameObject.SetActive(true);
                    Quiz(go);
                }

            });

        }
        else if (go.transform.parent.name == 2.ToString())
        { 
            // Same as side 1, with the defending player's id.
            GameNetBase.getNet<SpaceTimeBattleNet>().QuizBet(UI_Toggle2.gameObject.name, (isgo) =>
            {
                if ((bool)isgo)
                {
                    //渲染选择
                    UI_Sprite2.gameObject.SetActive(true);
                    Quiz(go);
                }

            });           
        }     
    }

    
}
