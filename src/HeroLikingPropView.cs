/*
 * Shows two lists of one owned hero's liking percentage bonuses: the current values, and the same
 * entries again with the rise to the next level. OnRefresh rebuilds both grids from the hero's
 * current experience config. It asks HeroLikingModel for the next level's config, and a helper
 * works out each increase. The close button closes the view.
 */
using System;
using UnityEngine;

public class HeroLikingPropView : BaseViewWidgets
{
    private Transform mTrans;
    private Transform mLabelTemp;
    private Transform mCurrentProp;
    private UIGrid mCurrentGrid;
    private Transform mNextProp;
    private UIGrid mNextGrid;
    private FUIButton mBtnClose;
    private RoleData mRoleData;

    protected override void Awake()
    {
        base.Awake();
        mTrans = this.transform;

        string contentPath = "Content" + "/";
        mLabelTemp = Utils.FindObj<Transform>(mTrans, contentPath + "LabelTemp");

        mCurrentProp = Utils.FindObj<Transform>(mTrans, contentPath + "CurrentProp");
        mCurrentGrid = Utils.FindObj<UIGrid>(mCurrentProp, "Scroll View/Grid");

        mNextProp = Utils.FindObj<Transform>(mTrans, contentPath + "NextProp");
        mNextGrid = Utils.FindObj<UIGrid>(mNextProp, "Scroll View/Grid");

        mBtnClose = Utils.FindObj<FUIButton>(mTrans, contentPath + "BtnClose");
    }

    protected override void Start()
    {
        base.Start();
        mBtnClose.OnClickCallback = OnBtnCloseClick;
    }

    public void OnRefresh(string roleSid)
    {
        // roleSid must belong to an owned hero; the data is used with no null check.
        mRoleData = BagModel.inst.GetRoleDataBySid(roleSid);

        Utils.clearChild(this.mCurrentGrid.transform);
        int i = 0;
        int mlen = mRoleData.LikingData.BaseLikingExpConfig.propPercentValue.Length;
        string propName = "";
        string propValue = "";

        GameObject label;
        for (; i < mlen; i++)
        {
            propName = mRoleData.LikingData.BaseLikingExpConfig.propPercentValue[i][0];
            propValue = mRoleData.LikingData.BaseLikingExpConfig.propPercentValue[i][1];
            // Properties that GameUtils.IsShowProp rejects get no label.
            if (!GameUtils.IsShowProp(propName))
                continue;

            label = NGUITools.AddChild(this.mCurrentGrid.gameObject, this.mLabelTemp.gameObject);
            label.SetActive(true);
            label.name = propName;
            // The text is wrapped in NGUI colour tags, and the raw config value is shown after the
            // localised property name.
            label.GetComponent<FUILabel>().text = "[5f330d]" + Lang.get(propName) + ": +" + propValue + "[-]";
        }

        mCurrentGrid.repositionNow = true;

        Utils.clearChild(this.mNextGrid.transform);
        // At the top level this is null, so the next grid is only cleared and stays empty.
        LikingExpConfig nextLikingExpConfig = HeroLikingModel.Inst.GetNextLvLikingExpConfigByRoleSid(roleSid);

        if (nextLikingExpConfig != null)
        {
            i = 0;

            // The loop walks the current level's entries, so a property found only in the next
            // level's config gets no line.
            for (; i < mlen; i++)
            {
                propName = mRoleData.LikingData.BaseLikingExpConfig.propPercentValue[i][0];
                propValue = mRoleData.LikingData.BaseLikingExpConfig.propPercentValue[i][1];

                string addprop = "";
                // The increase is worked out before the IsShowProp filter, so hidden properties
                // are computed and then skipped.
                string nextvalue = GetPropValueInLikingExpConfig(propName, GameUtils.getArrPropValue(mRoleData.LikingData.BaseLikingExpConfig.propPercentValue, propName, 2), nextLikingExpConfig);

                if (!GameUtils.IsShowProp(propName))
                    continue;

                label = NGUITools.AddChild(this.mNextGrid.gameObject, this.mLabelTemp.gameObject);
                label.SetActive(true);
                label.name = propName;
                addprop = "[5f330d]" + Lang.get(propName) + ": +" + propValue + "[-]";

                // The green suffix is added only when the next level raises this property.
                if (!string.IsNullOrEmpty(nextvalue))
                {
                    addprop += " [068D0D]+" + nextvalue + "[-]";
                }

                label.GetComponent<FUILabel>().text = addprop;
            }
        }

        mNextGrid.repositionNow = true;
    }

    /// <summary>
    /// Finds propName in the next level's config and subtracts propValue from its value, both read
    /// through GameUtils.getArrPropValue. A positive gap is shown times 100 with a percent sign, so
    /// 0.75 - 0.5 gives "25%". A missing property or a gap of 0 or less gives an empty string.
    /// </summary>
    private string GetPropValueInLikingExpConfig(string propName, float propValue, LikingExpConfig data)
    {
        string str = string.Empty;
        for (int i = 0, max = data.propPercentValue.Length; i < max; i++)
        {
            if (propName.Equals(data.propPercentValue[i][0]))
            {
                float val =
                    GameUtils.getArrPropValue(data.propPercentValue, propName, 2) -
                    propValue;

                if (val > 0)
                    str = (val * 100) + "%";

                break;
            }
        }

        return str;
    }

    private void OnBtnCloseClick(GameObject obj)
    {
        Close();
    }
}
