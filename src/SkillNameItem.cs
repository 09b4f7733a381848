/*
 * Shows a skill name as a sprite. Awake caches the "Namelabel" sprite, and OnShow sets its
 * spriteName to SkillId, so SkillId must be assigned before the view shows.
 */
using UnityEngine;

public class SkillNameItem : BaseView
{
    public UISprite UI_SkillName;
    /// <summary>
    /// 技能ID
    /// </summary>
    public string SkillId;
    /// <summary>
    /// 角色Transform
    /// </summary>
    public Transform RoleTransf;

    protected override void Awake()
    {
        base.Awake();
        UI_SkillName = transform.Find("Namelabel").GetComponent<UISprite>();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnShow()
    {
        base.OnShow();
        UI_SkillName.spriteName = SkillId;
    }
}
