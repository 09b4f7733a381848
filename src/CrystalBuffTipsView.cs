/// <summary>
/// 描述：水晶战鼓舞功能界面,显示mouseover期间的buff信息
/// </summary>
using UnityEngine;

public class CrystalBuffTipsView : BaseViewWidgets
{
    private int m_RemainTime;
    private long m_EndTime;
    [ViewComponentBind(AbsolutePath = "BuffIcon")]
    public FUITexture UI_BuffIcon;
    [ViewComponentBind(AbsolutePath = "Title")]
    public FUILabel UI_Title;
    [ViewComponentBind(AbsolutePath = "Tips")]
    public FUILabel UI_Tips;
    [ViewComponentBind(AbsolutePath = "Times")]
    public FUILabel UI_Times;

    private const float OFFSETX = 210;
    private const float OFFSETY = 20f;
    public override void Init()
    {
        base.Init();
        // Runs UpdateTime at once and then once per second.
        InvokeRepeating("UpdateTime", 0f, 1f);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    public void LoadTipsContent(string iconName, string title, string tips, long endTime, Transform target)
    {
        UI_BuffIcon.load(iconName);
        UI_Title.setText(title);
        UI_Tips.setText(tips);
        m_EndTime = endTime;
        // Places the tip 210 units right of and 20 above the target's local position, keeping its
        // own z.
        transform.localPosition = new Vector3(target.localPosition.x + OFFSETX, target.localPosition.y + OFFSETY, transform.localPosition.z);
    }

    private void UpdateTime()
    {
        // Seconds left until m_EndTime. At zero or below the tip closes itself; otherwise the
        // countdown is written with a localized format.
        m_RemainTime = STime.getRemainingTime(m_EndTime);
        if (m_RemainTime <= 0)
        {
            Close();
            return;
        }
        UI_Times.text = Utils.SecondFormat(m_RemainTime, Lang.get("Crystal_Battle_TeamInfo_BuffRemainTime"));
    }
}
