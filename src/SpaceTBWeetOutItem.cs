/*
 * Fills one row of the elimination-round ranking list from a ranking model. The row's number, held
 * as a string, sets both the shown rank text and the medal: 1, 2 and 3 get the gold, silver and
 * bronze sprites, and any other number hides the medal.
 */
using UnityEngine;

/// <summary>
/// 三界之乱 淘汰赛选手item
/// </summary>
public class SpaceTBWeetOutItem : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "User/")]    
    public FUILabel UI_name;//玩家名字
    [ViewComponentBind(ParentPath = "User/frame")]   
    public FUITexture UI_Head;//头像
    [ViewComponentBind(ParentPath = "User/")]
    public FUILabel UI_Grade;//等级
    [ViewComponentBind(ParentPath = "User/")]
    public FUILabel UI_integral;//积分
    [ViewComponentBind(ParentPath = "User/")]
    public FUILabel UI_server;//服务器
    [ViewComponentBind(ParentPath = "User/")]
    public FUILabel UI_Score;//战力
    [ViewComponentBind(ParentPath = "User/")]
    public UISprite UI_Tablet;//排行标示
    [ViewComponentBind(ParentPath = "User/")]
    public FUILabel UI_time;
    public string id;

    public void Inst(SpaceTimeBattleWeetOutGameRankingModel item)
    {
        // Nothing is drawn for a null number, so the row keeps whatever it showed before.
        if (item.m_id == null) return;
        var head = Config.get<IconConfig>(item.m_HeadPortrait);
        // The number string is turned into the rank. For example, "2" picks the silver medal and
        // "7" hides the medal.
        switch (item.m_id.ToInt())
        {
            case 1:
                UI_Tablet.spriteName = "medal_gold";
                UI_Tablet.gameObject.SetActive(true);
                break;
            case 2:
                UI_Tablet.spriteName = "medal_silver";
                UI_Tablet.gameObject.SetActive(true);
                break;
            case 3:
                UI_Tablet.spriteName = "medal_bronze";
                UI_Tablet.gameObject.SetActive(true);
                break;
            default:
                UI_Tablet.gameObject.SetActive(false);      
                break;
        }
        UI_time.text = item.m_id;
        UI_name.text = item. m_name;
        UI_Head.load(head.icon);
        UI_Grade.text = item.m_grade;
        // Points and power go through localized format strings rather than being shown raw.
        UI_integral.text = Lang.get("SpaceTimeBattle_Integral", item.m_integral);
        UI_server.text = item.m_server;
        UI_Score.text = Lang.get("SpaceTimeBattle_Score", item.m_Score);
       
    }
}
