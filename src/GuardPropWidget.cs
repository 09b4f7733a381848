/*
 * Fills a panel showing a role's guard name, current stage and level, plus one row per guard stage
 * from that role's HeroGuardSkillConfig. Awake caches the child nodes, and SetData must come after
 * it because InitData writes into those labels at once. InitAllItem clones the hidden item
 * template into the grid for each entry of StageUpActivedEffect. InitOneItem then clones propItem
 * once for each property bonus of that stage. The close button is wired in Start.
 */
using System;
using UnityEngine;

public class GuardPropWidget : BaseViewWidgets
{
    private Transform mContent;
    private FUIButton mCloseBtn;
    private FUILabel mName;
    private FUILabel mStage;
    private FUILabel mLv;
    private GameObject mItem;
    private UIGrid mGrid;

    private HeroGuardSkillData mData;
    private RoleConfig mRoleCon;
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mName = mContent.Find("name").GetComponent<FUILabel>();
        mStage = mContent.Find("stage/stage").GetComponent<FUILabel>();
        mLv = mContent.Find("lv/lv").GetComponent<FUILabel>();

        mItem = mContent.Find("item").gameObject;
        mGrid = mContent.Find("scroll/grid").GetComponent<UIGrid>();
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = OnCloseClick;
    }

    public void SetData(HeroGuardSkillData data,RoleConfig con)
    {
        mData = data;
        mRoleCon = con;
        InitData();
    }

    private void InitData()
    {
        mName.text = Lang.get("HeroGuard_WhosGuard", mRoleCon.name);
        mStage.text = GameUtils.GetStageDescAddValueForGuard(mData.stage);
        mLv.text = mData.lv.ToString();
        InitAllItem();
    }

    /// <summary>
    /// 初始化所有显示
    /// </summary>
    private void InitAllItem()
    {
        // The stage rows come from the role's Sid, not from the passed skill data; if no config
        // exists, no rows are added.
        HeroGuardSkillConfig con = GameConfig.get<HeroGuardSkillConfig>(mRoleCon.Sid);
        if (con == null)
            return;

        // StageUpPropAdd is read with the same index, so it must have at least as many entries as
        // StageUpActivedEffect; index 0 is shown as stage 1.
        for (int i = 0; i < con.StageUpActivedEffect.Length; i++)
        {
            GameObject item = NGUITools.AddChild(mGrid.gameObject, mItem);
            item.SetActive(true);
            InitOneItem(item.transform, i + 1, con.StageUpActivedEffect[i], con.StageUpPropAdd[i]);
        }
        // Reposition runs once after every clone is added, so the grid lays out all rows together.
        mGrid.Reposition();
    }

    private void InitOneItem(Transform tran, int stage, string activedEffect, string[][] prop)
    {
        FUILabel lblStage = tran.Find("stage").GetComponent<FUILabel>();
        lblStage.text = GameUtils.GetStageDescAddValueForGuard(stage, Lang.get("HeroGuard_StageTo"));


        UIGrid propGrid = tran.Find("grid").GetComponent<UIGrid>();
        GameObject propItem = tran.Find("propItem").gameObject;

        if (prop != null)
        {
            for (int i = 0; i < prop.Length; i++)
            {
                GameObject pi = NGUITools.AddChild(propGrid.gameObject, propItem);
                pi.SetActive(true);
                // Each property entry is a key/value pair: entry[0] picks the localized
                // "RoleProp_" name, and entry[1] is appended after "：+".
                pi.GetComponent<FUILabel>().text = Lang.get("RoleProp_" + prop[i][0]) + "：+" + prop[i][1];
            }
        }
        propGrid.Reposition();

        // A null or empty effect string shows the localized "noLockedFuncation" text inside the
        // same "HeroGuard_ActivedEffec" format.
        if (String.IsNullOrEmpty(activedEffect))
            tran.Find("effect").GetComponent<FUILabel>().text = Lang.get("HeroGuard_ActivedEffec", Lang.get("noLockedFuncation"));
        else
            tran.Find("effect").GetComponent<FUILabel>().text = Lang.get("HeroGuard_ActivedEffec", activedEffect);
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }
}
