/*
 * Drives one floating combat number. Awake looks up ten labels by key from ViewInfo. show then
 * makes visible the label or labels that belong to the requested tip type and shrinks every other
 * label it handles to zero scale. Visibility is switched through localScale rather than
 * activation, so a hidden label keeps its last text. Signed word tips are built by getHead, which
 * puts the localized text for a key in front of the number.
 */
using System;
using UnityEngine;
using BattleSystem;

public class NumberTipsItem : BaseView
{
    /// <summary>
    /// Looked up in Awake but never toggled by show.
    /// </summary>
    public FUILabel UI_Container;
    public FUILabel UI_HurtLabel;
    public FUILabel UI_CritLabel;
    public FUILabel UI_HealLabel;
    public FUILabel UI_BlockLabel;
    public FUILabel UI_DodgeLabel;
    public FUILabel UI_XpLabel;
    public FUILabel UI_ImmunityLabel;
    public FUILabel UI_BloodRateLabel;
    public FUILabel UI_DamageBackLabel;

    protected override void Awake()
    {
        base.Awake();
        UI_Container = this.ViewInfo.DicGet("container").GetComponent<FUILabel>();
        UI_HurtLabel = this.ViewInfo.DicGet("hurt").GetComponent<FUILabel>();
        UI_CritLabel = this.ViewInfo.DicGet("crit").GetComponent<FUILabel>();
        UI_HealLabel = this.ViewInfo.DicGet("heal").GetComponent<FUILabel>();
        UI_BlockLabel = this.ViewInfo.DicGet("block").GetComponent<FUILabel>();
        UI_DodgeLabel = this.ViewInfo.DicGet("dodge").GetComponent<FUILabel>();
        UI_XpLabel = this.ViewInfo.DicGet("xp").GetComponent<FUILabel>();

        UI_ImmunityLabel = this.ViewInfo.DicGet("immunity").GetComponent<FUILabel>();

        UI_BloodRateLabel = this.ViewInfo.DicGet("bloodRate").GetComponent<FUILabel>();
        UI_DamageBackLabel = this.ViewInfo.DicGet("damageBack").GetComponent<FUILabel>();
    }

    protected override void OnShow()
    {
    }

    void setLabel(FUILabel transf, bool visible, string v = null)
    {
        // Scale zero hides the label while leaving it active; scale one restores it.
        transf.transform.localScale = visible ? Vector3.one : Vector3.zero;
        // Text is only replaced when the label is visible and given a non-empty string, so Block
        // and Dodge keep the text already on their labels.
        if (visible && !string.IsNullOrEmpty(v))
            transf.text = v;
    }

    public void OnHideTips()
    {
        // Zeroes every transform registered in ViewInfo, not only the labels show toggles, so the
        // whole tip blanks at once.
        foreach (var item in ViewInfo.TransfDic.Values)
        {
            item.localScale = Vector3.zero;
        }
    }

    public void show(eNumberTipsShowType type,long v)
    {
        string titleStr = null;
        // Each setLabel call compares against one type, so every label except the matching one
        // ends at zero scale. Crit and Hurt print the raw value, e.g. -120.
        setLabel(UI_BlockLabel, type == eNumberTipsShowType.Block);
        setLabel(UI_DodgeLabel, type == eNumberTipsShowType.Dodge);
        setLabel(UI_CritLabel, type == eNumberTipsShowType.Crit, v.ToString());
        setLabel(UI_HurtLabel, type == eNumberTipsShowType.Hurt, v.ToString());
        setLabel(UI_BloodRateLabel, type == eNumberTipsShowType.BloodRate, getHead("RoleProp_BloodRate", v));
        setLabel(UI_DamageBackLabel, type == eNumberTipsShowType.DamageBack, getHead("RoleProp_DamageBack1", v));

        // The heal label serves both Heal (plain number) and WordHp (localized prefix plus signed
        // number); Xp below follows the same pattern.
        if (type == eNumberTipsShowType.Heal)
            setLabel(UI_HealLabel, true, v.ToString());
        else if (type == eNumberTipsShowType.WordHp)
            setLabel(UI_HealLabel, true, getHead("RoleProp_Hp2", v));
        else
            setLabel(UI_HealLabel, false);

        if (type == eNumberTipsShowType.Xp)
            setLabel(UI_XpLabel, true, v.ToString());
        else if (type == eNumberTipsShowType.WordXp)
            setLabel(UI_XpLabel, true, getHead("RoleProp_Xp2", v));
        else
            setLabel(UI_XpLabel, false);
        // titleStr stays null for any other type, which hides the immunity label.
        if (type == eNumberTipsShowType.ImmunityPhysical)
            titleStr = Lang.get("ScriptLang_417");
        if (type == eNumberTipsShowType.ImmunityMagic)
            titleStr = Lang.get("ScriptLang_418");
        setLabel(UI_ImmunityLabel, titleStr != null, titleStr);
    }
    public string getHead(String head, long v)
    {
        // Zero and positive values get an explicit plus: 12 becomes "+12", 0 becomes "+0", and -3
        // stays "-3". The result is appended to the localized text for head.
        String vv = v >= 0 ? "+" + v.ToString() : v.ToString();
        return Lang.get(head) + vv;
    }
}
