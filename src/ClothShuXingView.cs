/*
 * Builds a property panel for the current stole taken from ClothModel.Inst, which is captured in
 * Awake. Each OnShow calls UpdateData, which fills three areas in turn. First come the labels for
 * the added properties. Then a row of star icons, or the "Wu" placeholder when the stole has no
 * stars. Last come the description lines for the current star and the next star, read from
 * StoleSkillConfig. Each area is cleared before it is rebuilt, so repeated calls do not stack
 * rows. The close button and the mask both close the view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ClothShuXingView : BaseViewWidgets
{
    private FUIButton mCloseBtn;
    private UILabel mLabelItem;
    private GameObject mStarTemp;
    private UITable mSXTable;
    private UIGrid mCurrentStarGrid;
    private GameObject mCurrentStarWu;

    /// <summary>
    /// Holds the single description line for the stole's current star.
    /// </summary>
    private UITable mSxAddTabel;

    /// <summary>
    /// Holds the description line for the next star, if a config exists for it.
    /// </summary>
    private UITable mSxNextTabel;
    /// <summary>
    /// Root of the whole next-star section, hidden when no config row exists for the next star.
    /// </summary>
    private Transform nextPropRoot;
    private GameObject mMask;
    private ClothModel mModel;
    private Transform m_Transform;
    /// <summary>
    /// Paths are relative to this view; transform.Find(...).gameObject throws
    /// NullReferenceException if a node is absent.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;

        string name = "Content/Inner/";

        mCloseBtn = Utils.FindObj<FUIButton>(transform, "Content/CloseBtn");
        mLabelItem = Utils.FindObj<UILabel>(transform, name + "SX/LabelItem");
        mStarTemp = transform.Find(name + "XJ/CurrentStar/StarTemp").gameObject;
        mSXTable = Utils.FindObj<UITable>(transform, name + "SX/Scroll View/Table");
        mCurrentStarGrid = Utils.FindObj<UIGrid>(transform, name + "XJ/CurrentStar/Grid");
        mCurrentStarWu = Utils.FindObj<Transform>(transform, name + "XJ/CurrentStar/Wu").gameObject;
        mSxAddTabel = Utils.FindObj<UITable>(transform, name + "XJ/SXAdd/Scroll View/Table");
        mSxNextTabel = Utils.FindObj<UITable>(transform, name + "XJ/SXNext/Scroll View/Table");
        nextPropRoot = Utils.FindObj<Transform>(transform, name + "XJ/SXNext");
        mMask = m_Transform.Find("Mask").gameObject;
        mModel = ClothModel.Inst;

    }
    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = (go) =>
        {
            Close();
        };
        UIEventListener.Get(mMask).onClick = delegate (GameObject go)
        {
            this.Close();
        };
    }
    protected override void OnShow()
    {
        base.OnShow();
        UpdateData();
    }

    public void UpdateData()
    {
        // This clear runs before the null check, so without stole data this table is emptied while
        // the star and description areas keep their earlier content.
        Utils.clearChild(mSXTable.transform);
        if (mModel.MStoleData() != null)
        {
            Dictionary<string, double> property = mModel.MStoleData().GetStoleAddProperty();
            foreach (KeyValuePair<string, double> item in property)
            {
                // Only positive values whose key passes IsShowProp are shown, floored to an
                // integer: a value of 12.9 displays as "+12".
                if (item.Value > 0 && GameUtils.IsShowProp(item.Key))
                {
                    GameObject SXObj = GameObject.Instantiate(mLabelItem.gameObject);
                    SXObj.transform.parent = mSXTable.transform;
                    SXObj.transform.localPosition = Vector3.zero;
                    SXObj.transform.localScale = Vector3.one;
                    SXObj.gameObject.SetActive(true);
                    SXObj.GetComponent<UILabel>().text = "[5f330d]" + Lang.get(item.Key) + "+[-][0f7429]" + Mathf.FloorToInt((float)item.Value) + "[-]";
                }
            }
            // Layout is deferred through SetTimeout so it runs after this method has finished
            // adding children.
            SetTimeout.add(0.001f, new CallBack(() => {
                mSXTable.Reposition();
            }));

            // The placeholder shows only at zero stars or below; otherwise the grid gets exactly
            // CurrentStar copies of the star template.
            mCurrentStarWu.SetActive(mModel.MStoleData().CurrentStar <= 0);
            Utils.clearChild(mCurrentStarGrid.transform);
            for (int i = 0; i < mModel.MStoleData().CurrentStar; i++)
            {
                var starObj = NGUITools.AddChild(mCurrentStarGrid.gameObject, mStarTemp);
                starObj.SetActive(true);
            }
            // Flags the grid to lay out its children on its next update instead of immediately.
            mCurrentStarGrid.repositionNow = true;

            //升星属性
            RoleData roleData = mModel.MRoleData();
            // Falls back to the first stole id; with role data the id is indexed by
            // AddQualifications, which must be inside the array.
            string stoleId = mModel.MStoleData().baseData.stoleId[0];
            if (roleData != null)
                stoleId = mModel.MStoleData().baseData.stoleId[roleData.AddQualifications];
            // The config key is the id string followed by the star number, e.g. id "1001" at star
            // 2 gives "10012".
            string key = stoleId + mModel.MStoleData().CurrentStar;
            Utils.clearChild(mSxAddTabel.transform);
            var starAttrObj = NGUITools.AddChild(mSxAddTabel.gameObject, mLabelItem.gameObject);
            if (Config.contains("StoleSkillConfig", key))
            {
                StoleSkillConfig config = GameConfig.get<StoleSkillConfig>(key);
                if (config != null)
                {
                    if (!string.IsNullOrEmpty(config.skillDes))
                    {
                        // Only the text after the first '+' is shown, e.g. "Attack+10" displays
                        // "10", so the description needs at least one '+'.
                        string[] strs = config.skillDes.Split('+');
                        starAttrObj.SetActive(true);
                        starAttrObj.GetComponent<UILabel>().text = "[5f330d]" + Lang.get("StoleTip5") + "+[-][0f7429]" + strs[1] + "[-]";
                    }
                    else
                    {
                        starAttrObj = NGUITools.AddChild(mSxAddTabel.gameObject, mLabelItem.gameObject);
                        starAttrObj.SetActive(true);
                        starAttrObj.GetComponent<UILabel>().text = "[5f330d]" + Lang.get("StoleTip6") + "[-]";
                    }
                }
                else
                {
                    starAttrObj = NGUITools.AddChild(mSxAddTabel.gameObject, mLabelItem.gameObject);
                    starAttrObj.SetActive(true);
                    starAttrObj.GetComponent<UILabel>().text = "[5f330d]" + Lang.get("StoleTip6") + "[-]";
                }
            }
            else
            {
                starAttrObj = NGUITools.AddChild(mSxAddTabel.gameObject, mLabelItem.gameObject);
                starAttrObj.SetActive(true);
                starAttrObj.GetComponent<UILabel>().text = "[5f330d]" + Lang.get("StoleTip6") + "[-]";
            }
            mSxAddTabel.repositionNow = true;

            //下星属性
            int nextStar = mModel.MStoleData().CurrentStar + 1;
            // Same key scheme one star higher, e.g. "10013" when the current star is 2.
            string nextKey = stoleId + nextStar;
            if (Config.contains("StoleSkillConfig", nextKey))
            {
                StoleSkillConfig nextConfig = GameConfig.get<StoleSkillConfig>(nextKey);
                // The next table is cleared only when the next key exists; otherwise the whole
                // section is hidden instead.
                Utils.clearChild(mSxNextTabel.transform);
                if (nextConfig != null)
                {
                    nextPropRoot.gameObject.SetActive(true);
                    if (!string.IsNullOrEmpty(nextConfig.skillDes))
                    {
                        string[] strs = nextConfig.skillDes.Split('+');
                        var nextStarAttrObj = NGUITools.AddChild(mSxNextTabel.gameObject, mLabelItem.gameObject);
                        nextStarAttrObj.SetActive(true);
                        nextStarAttrObj.GetComponent<UILabel>().text = "[5f330d]" + Lang.get("StoleTip5") + "+[-][0f7429]" + strs[1] + "[-]";
                        mSxNextTabel.repositionNow = true;
                    }
                }
            }
            else
            {
                nextPropRoot.gameObject.SetActive(false);
            }
        }
    }
}
