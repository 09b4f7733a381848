/*
 * Rule popup that lists text rows in a scrolling table and closes on its close button. Each
 * SetData overload clones a row template per rule, either from the "desc" value of each config
 * entry or from a message split on '|', and repositions the table. Rows are appended and existing
 * rows are never removed, so each call adds to what is shown. Awake broadcasts
 * EliminateHidePointEffect and OnDestroy broadcasts EliminateRevertPointEffect, so the two events
 * are paired over the popup's lifetime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CommonRuleWidget : BaseViewWidgets
{
    Transform mTrans;

    UITable mTable;

    FUILabel mTittle;
    GameObject mItem;
    GameObject mItemMsg;
    FUIButton mCloseBtn;

    protected override void Awake()
    {
        base.Awake();

        mTrans = transform;

        mTable = mTrans.Find("scrollView/table").GetComponent<UITable>();
        mTittle = mTrans.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mItemMsg = mTrans.Find("ruleMsg").gameObject;
        mItem = mTrans.Find("item").gameObject;
        mCloseBtn = mTrans.Find("closeBtn").GetComponent<FUIButton>();
        mTittle.setText(Lang.get("GuildFight_ruleTittle2"));
        // Paired with the revert event in OnDestroy.
        GlobalEvent.dispatch(eEventName.EliminateHidePointEffect);
    }

    protected override void Start()
    {
        base.Start();

        mCloseBtn.OnClickCallback = (go) =>
        {
            Close();
        };
    }

    /// <summary>
    /// Adds one row per entry, in the dictionary's enumeration order, from its "desc" field, then
    /// clears CrystalBattleModel.Inst.OpenChildView; the title stays the default set in Awake.
    /// </summary>
    public void SetData(Dictionary<string, ConfigData> config)
    {
        GameObject table = mTable.gameObject;

        foreach (var data in config)
        {
            string rule = data.Value.Get("desc");

            var ruleItem = NGUITools.AddChild(table, mItem);
            ruleItem.SetActive(true);
            FUILabel mLabel = ruleItem.transform.Find("rule").GetComponent<FUILabel>();
            mLabel.setText(rule);
        }

        mTable.Reposition();
        CrystalBattleModel.Inst.OpenChildView = false;
    }

    /// <summary>
    /// Builds the same rows as the overload above but leaves the title and CrystalBattleModel
    /// untouched.
    /// </summary>
    public void SetData(string tittle,Dictionary<string, ConfigData> config)
    {
        GameObject table = mTable.gameObject;

        foreach (var data in config)
        {
            string rule = data.Value.Get("desc");

            var ruleItem = NGUITools.AddChild(table, mItem);
            ruleItem.SetActive(true);
            FUILabel mLabel = ruleItem.transform.Find("rule").GetComponent<FUILabel>();
            mLabel.setText(rule);
        }

        mTable.Reposition();
    }

    /// <summary>
    /// With isSplit each '|'-separated part becomes its own row, so "a|b" gives two rows; otherwise
    /// the whole message goes into a single ruleMsg row.
    /// </summary>
    public void SetData(string title, string msg, bool isSplit = false)
    {
        mTittle.setText(title);
        if (isSplit)
        {
            var msgs = msg.Split('|');
            GameObject table = mTable.gameObject;
            for (int i = 0; i < msgs.Length; i++)
            {
                var ruleItem = NGUITools.AddChild(table, mItem);
                ruleItem.SetActive(true);
                FUILabel mLabel = ruleItem.transform.Find("rule").GetComponent<FUILabel>();
                mLabel.setText(msgs[i]);
            }
            mTable.Reposition();
        }
        else
        {
            var ruleItem = NGUITools.AddChild(mTable.gameObject, mItemMsg);
            ruleItem.SetActive(true);
            ruleItem.GetComponent<FUILabel>().setText(msg);
            mTable.Reposition();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.dispatch(eEventName.EliminateRevertPointEffect);
    }
}
