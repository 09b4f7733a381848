/*
 * One damage-milestone row. LoadItem shows the damage threshold and its reward icons, plus exactly
 * one of three things from a HadesHurtData: the claimed marker, the claim button, or the lack
 * label. Claiming sends the milestone id through HadesInvasionNet. The reply marks the data as
 * claimed, shows the returned rewards in a pop-up on the parent, and asks the parent
 * HadesInvasionAwardView to rebuild and reload its hurt list. Item and pop-up prefabs come from
 * the parent's TransfDic.
 */
using System.Collections.Generic;
using UnityEngine;

public class HurtDataItem : BaseViewWidgets
{
    private FUILabel mHurtLab;
    private FUIButton mGet;
    private FUILabel mLackLab;
    private UIGrid mGrid;
    private GameObject mAlreadyGet;
    private Transform mPropItem;
    private Transform mGetAward;

    private HadesHurtData mHurtData;

    public override void Init()
    {
        base.Init();

        mHurtLab = find<FUILabel>(transform, "hurt/val");
        mGet = find<FUIButton>(transform, "getBtn");
        mLackLab = find<FUILabel>(transform, "lackLab");
        mGrid = find<UIGrid>(transform, "Scroll/grid");
        mAlreadyGet = transform.Find("alreadyGet").gameObject;
        mPropItem = ParentView.ViewInfo.TransfDic["Item"];
        mGetAward = ParentView.ViewInfo.TransfDic["GetAward"];
    }
    
    public void LoadItem(HadesHurtData hurtData)
    {
        mHurtData = hurtData;
        // All three are hidden first, so a reused row shows only the one state chosen below.
        mAlreadyGet.SetActive(false);
        mGet.gameObject.SetActive(false);
        mLackLab.gameObject.SetActive(false);
        if (mHurtData.IsGetAward)
        {
            mAlreadyGet.gameObject.SetActive(true);
        }
        else
        {
            if (mHurtData.CanGetAward)
            {
                mGet.gameObject.SetActive(true);
            }
            else
            {
                mLackLab.gameObject.SetActive(true);
            }
        }
        mGet.OnClickCallback = OnGetAward;
        // Formats the threshold with UnitChange using 4 as its second argument, unlike the 7 the
        // parent uses for the total.
        mHurtLab.setText(Utils.UnitChange(mHurtData.baseData.Hurt, 4));
        InitPropList(mGrid, mHurtData.baseData.awards);
    }

    private void OnGetAward(GameObject g)
    {
        // The config id is converted with ToInt for the request.
        GameNetBase.getNet<HadesInvasionNet>().GetHurtAward(mHurtData.baseData.id.ToInt(), (ErlArray msg) =>
        {
            mHurtData.GetAward();
            mAlreadyGet.SetActive(true);
            mGet.gameObject.SetActive(false);
            mLackLab.gameObject.SetActive(false);
            List<AwardData> awardData = new List<AwardData>();
            for (int i = 0; i < msg.Value.Length; i++)
            {
                // Each element of the reply is an ErlArray read by AwardData. An empty reply shows
                // no pop-up.
                awardData.Add(new AwardData(msg.Value[i] as ErlArray));
            }
            if (awardData.Count > 0)
            {
                CommonGetAwardView award = GetWidgets<CommonGetAwardView>(mGetAward, ParentView.transform);
                award.ShowAwards(awardData);
            }
            var parent = ParentView as HadesInvasionAwardView;
            // Passing true makes the parent rebuild and reload the hurt list.
            parent.LoadRed(false, true);
        });
    }

    private void InitPropList(UIGrid grid, string[][] awards)
    {
        // Old icons are cleared first because the row is reused for other milestones.
        grid.transform.clearChild();
        for (int i = 0; i < awards.Length; i++)
        {
            InitstanceObj(grid, Utils.FormatCfgAward(awards[i]));
        }
        grid.repositionNow = true;
    }

    private void InitstanceObj(UIGrid grid, AwardData award)
    {
        CommonItem item = GetWidgets<CommonItem>(mPropItem, grid.transform);

        ItemUtils.LoadAwardItem(item, award, new GeneralCommonInfo()
        {
            C_IsClick = true,
            C_Size = 1f,
            C_Scroll = true,
        }, (GameObject g, CommonInfo info) =>
        {
            // Lays the grid out again as each icon finishes loading.
            grid.repositionNow = true;
        });
    }
}
