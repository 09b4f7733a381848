/*
 * Shows the hero featured by one New Year activity. GetData finds the activity by id in
 * NewYearActsModel, writes its date range, picks one of two hero frames, loads the hero's name art
 * and stores the role config. Start then calls SetView, which fills the icon, description and
 * skill table from that config. SetView reads mRoleConfig, which only GetData assigns, so GetData
 * has to run before Start.
 */
using UnityEngine;
using System;
public class HeroShowWidget : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "SkillTable")]
    public UITable UI_SkillTable;
    [ViewComponentBind(AbsolutePath = "Time")]
    public FUILabel UI_Time;
    [ViewComponentBind(AbsolutePath = "HeroDesTitle")]
    public FUILabel UI_HeroDesTitle;
    [ViewComponentBind(AbsolutePath = "HeroDes")]
    public FUILabel UI_HeroDes;
    [ViewComponentBind(AbsolutePath = "hero1")]
    public Transform UI_hero1;
    [ViewComponentBind(AbsolutePath = "hero2")]
    public Transform UI_hero2;
    [ViewComponentBind(AbsolutePath = "HeroShow/HeroIcon")]
    public FUITexture UI_HeroIcon;
    private RoleConfig mRoleConfig;
    private Transform m_Skills;
    /// <summary>
    /// Role id copied from the matched activity; if GetData finds no match it keeps its previous
    /// value.
    /// </summary>
    private string sid;
    void SetView()
    {
        m_Skills = ViewInfo.TransfDic["CommonItem"];
        UI_HeroIcon.load(mRoleConfig.iconShow);
        UI_HeroDes.setText(mRoleConfig.descEx);
        // Only entries 1 to Length-3 of the first skill row become items, so index 0 and the last
        // two entries are skipped. A row of length 5 yields the skills at indexes 1 and 2, and a
        // row of 3 or fewer yields none.
        if (mRoleConfig.skills[0].Length - 3 > 0)
        {
            for (int i = 1; i <= mRoleConfig.skills[0].Length - 3; i++)
            {
                SkillConfig skillCfg = GameConfig.get<SkillConfig>(mRoleConfig.skills[0][i]);
                // Each item is cloned from the CommonItem template under the table, and
                // repositionNow makes the table lay out its children again.
                CommonItem Itemobj = GetWidgets<CommonItem>(m_Skills, UI_SkillTable.transform);
                Itemobj.InitCommonItem(CommonItemType.SKILL, new CommonSkillInfo
                {
                    S_SkillCfg = skillCfg,
                    C_Size = 1f,
                    S_ShowLabel = true,
                    C_IsClick = true,
                    C_Scroll = true,
                    C_ShowTips = true
                });
                UI_SkillTable.repositionNow = true;
            }
        }
      
    }
    public void GetData(int actid)
    {
        int count = NewYearActsModel.Inst.m_ActList.Count;
        string type = "";
        string time = "";
        for (int i = 0; i < count; i++)
        {
            ActivityData activity = NewYearActsModel.Inst.m_ActList[i];
            if (NewYearActsModel.Inst.m_ActList[i].id == actid)
            {
                type = NewYearActsModel.Inst.m_ActList[i].type;
                DateTime time1 = STime.ConvertLongDateTime(activity.startTime);
                DateTime time2 = STime.ConvertLongDateTime(activity.startTime + activity.operationTime);
                // The range is built from startTime and startTime + operationTime as month.day, so
                // Jan 28 to Feb 4 gives "1.28~2.4".
                time = time1.Month + "." + time1.Day + "~" + time2.Month + "." + time2.Day;
                sid = activity.gmRoleId;
                break;
            }
        }
        // With no matching id the label is cleared and type stays empty, so the else branch runs.
        UI_Time.setText(time);
        // Check-in activities use the hero1 frame and mirror the hero icon horizontally, and every
        // other type uses hero2 at normal scale.
        if (type == "active_checkin")
        {
            UI_hero1.gameObject.SetActive(true);
            UI_hero2.gameObject.SetActive(false);
            mRoleConfig = GameConfig.get<RoleConfig>(sid);
            FUITexture name_icon = UI_hero1.Find("name").GetComponent<FUITexture>();
            // If no texture loads from NewYearActs/hero_<sid>, the callback sees mainTexture null
            // and shows the role's name as text instead.
            name_icon.load("NewYearActs/hero_" + sid, new CallBack(() => {
                if (name_icon.mainTexture == null)
                {
                    FUILabel name_label = UI_hero1.Find("NameLabel").GetComponent<FUILabel>();
                    name_label.setText(mRoleConfig.name);
                }
            }));
            UI_HeroIcon.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            UI_HeroIcon.transform.localScale = new Vector3(1f, 1f, 1f);
            UI_hero1.gameObject.SetActive(false);
            UI_hero2.gameObject.SetActive(true);
            mRoleConfig = GameConfig.get<RoleConfig>(sid);
            FUITexture name_icon = UI_hero2.Find("name").GetComponent<FUITexture>();
            name_icon.load("NewYearActs/hero_" + sid, new CallBack(() => {
                if (name_icon.mainTexture == null)
                {
                    FUILabel name_label = UI_hero2.Find("NameLabel").GetComponent<FUILabel>();
                    name_label.setText(mRoleConfig.name);
                }
            }));
        }
    }
    protected override void Start()
    {
        base.Start();
        SetView();
    }
}
