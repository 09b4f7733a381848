/*
 * Fills the handbook's stole detail panel for a role in four sections. These are the stole's added
 * properties, its response effects, its property description, and five skill icons with
 * press-and-hold tips. UpdateData finds all widgets again under the given transform on every call.
 * It sets ClothModel.Inst.mRoleID to roleID before reading MStoleConfig and MStoleData from that
 * model. Each grid is cleared, refilled with clones of a template, and repositioned 0.1 seconds
 * later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HandBookClothInfo
{
    private Transform mTrans;

    private UIScrollView mScrollView;
    private GameObject mSy;
    private GameObject mSyGm;
    private GameObject mSyCs;
    private GameObject mSyJn;

    private ClothModel mModel;

    void GetObj()
    {
        mScrollView = Utils.FindObj<UIScrollView>(mTrans, "Scroll View");
        mSy = mScrollView.transform.Find("Sy").gameObject;
        mSyGm = mScrollView.transform.Find("SyGm").gameObject;
        mSyCs = mScrollView.transform.Find("SyCs").gameObject;
        mSyJn = mScrollView.transform.Find("SyJn").gameObject;
        mModel = ClothModel.Inst;
    }

    public void UpdateData(Transform trans, string roleID)
    {
        mTrans = trans;
        GetObj();
        mModel.mRoleID = roleID;

        RoleConfig roleConfig = GameConfig.get<RoleConfig>(roleID);
        Utils.FindObj<FUILabel>(mSy.transform, "Name").text = roleConfig.name;
        Utils.FindObj<FUILabel>(mSy.transform, "SyName").text = mModel.MStoleConfig().GmName;
        FUILabel syValue = Utils.FindObj<FUILabel>(mSy.transform, "Label");
        UIGrid sySxGrid = Utils.FindObj<UIGrid>(mSy.transform, "Grid");
        Utils.clearChild(sySxGrid.transform);
        // Without stole data, the property grid is left cleared and the other sections are still
        // filled.
        if (mModel.MStoleData() != null)
        {
            // Background height is 150 plus one grid cell per listed (positive-value) property.
            Utils.FindObj<UISprite>(mSy.transform, "Bg1").height = 150 + mModel.MStoleData().GetStoleAddProperty().Count(p => p.Value > 0) * (int)sySxGrid.cellHeight;
            // Only positive values get a row, which matches the count used for the height. Each
            // row reads as the localized key, then "+", then the value; a value of 120 shows as
            // "+120" after the name.
            foreach (KeyValuePair<string, double> tmp in mModel.MStoleData().GetStoleAddProperty())
            {
                if (tmp.Value > 0)
                {
                    GameObject child = GameObject.Instantiate(syValue.gameObject);
                    child.transform.parent = sySxGrid.transform;
                    child.transform.localPosition = Vector3.zero;
                    child.transform.localScale = Vector3.one;
                    child.gameObject.SetActive(true);
                    child.GetComponent<FUILabel>().text = Lang.get(tmp.Key) + "+" + tmp.Value;
                }
            }

            // Layout runs 0.1 seconds after the refill; the same delayed Reposition follows each
            // grid below.
            SetTimeout.add(0.1f, () =>
            {
                sySxGrid.Reposition();
            });
        }

        Utils.FindObj<FUILabel>(mSyGm.transform, "Info").text = Lang.get("heroCollect_two", mModel.MStoleConfig().GmName);
        FUILabel tmpValue = Utils.FindObj<FUILabel>(mSyGm.transform, "Label");
        UIGrid syGmGrid = Utils.FindObj<UIGrid>(mSyGm.transform, "Grid");
        StoleResponseConfig responseConfig = ClothModel.Inst.GetRoleCurrentResponseEffect(mModel.MStoleConfig().roleId);
        List<StoleResponseConfig> responseConfigs = ClothModel.Inst.GetResponseBaseInfoByType(mModel.MStoleConfig().type);
        int responseCnt = responseConfigs.Count;
        int tmp1 = 0;
        if (responseConfig != null)
        {
            tmp1 = responseConfig.count;
        }

        Utils.clearChild(syGmGrid.transform);
        // Height is 116 plus one cell per response config; for example, 3 configs with 40-unit
        // cells give 236.
        Utils.FindObj<UISprite>(mSyGm.transform, "Bg2").height = 116 + responseConfigs.Count * (int)(syGmGrid.cellHeight);
        for (int i = 0; i < responseConfigs.Count; i++)
        {
            StoleResponseConfig tmp = responseConfigs[i];
            GameObject child = GameObject.Instantiate(tmpValue.gameObject);
            child.transform.parent = syGmGrid.transform;
            child.transform.localPosition = Vector3.zero;
            child.transform.localScale = Vector3.one;
            child.gameObject.SetActive(true);
            child.GetComponent<FUILabel>().color = Color.white;
            // Every row is drawn white, and the template label's color is passed into the
            // localized format together with the count and the description.
            string value = Lang.get("ScriptLang_295_two", GameUtils.ColorToString(tmpValue.color), tmp.count.ToString(), tmp.responseDes);
            child.GetComponent<FUILabel>().text = value;
        }

        SetTimeout.add(0.1f, () =>
        {
            syGmGrid.Reposition();
        });

        Utils.FindObj<FUILabel>(mSyCs.transform, "Label").text = mModel.MStoleConfig().PropertyDes;

        GameObject tips = mSyJn.transform.Find("Tips").gameObject;
        UIScrollView skillScrollView = Utils.FindObj<UIScrollView>(mSyJn.transform, "Scroll View");
        UIGrid syJnGrid = Utils.FindObj<UIGrid>(skillScrollView.transform, "Grid");
        UISprite sprite = Utils.FindObj<UISprite>(skillScrollView.transform, "Item");
        Utils.clearChild(syJnGrid.transform);
        // Builds five skills for i = 1 to 5. stoleId[0] + i adds an int to a char, so the lookup
        // key is the first character's numeric code plus i.
        for (int i = 1; i < 6; i++)
        {
            StoleSkillConfig skillConfig = GameConfig.get<StoleSkillConfig>(mModel.MStoleConfig().stoleId[0] + i);
            GameObject skill = GameObject.Instantiate(sprite.gameObject);
            skill.transform.parent = syJnGrid.transform;
            skill.transform.localPosition = Vector3.zero;
            skill.transform.localScale = Vector3.one;
            skill.gameObject.SetActive(true);
            skill.GetComponent<UISprite>().spriteName = ClothModel.Inst.GetSkillBgName(i);
            FUITexture icon = Utils.FindObj<FUITexture>(skill.transform, "Icon");
            // Pressing a skill shows the shared Tips object filled with that skill's name and
            // description, and releasing hides it. skillConfig is declared inside the loop, so
            // each handler keeps its own skill.
            skill.GetComponent<FUIButton>().onPressCallBack = (GameObject Go, bool state) =>
            {
                tips.gameObject.SetActive(state);
                if (state)
                {
                    Utils.FindObj<FUILabel>(tips.transform, "Name").text = skillConfig.skillName;
                    Utils.FindObj<FUILabel>(tips.transform, "Info").text = skillConfig.skillDes;
                }
            };
        }

        SetTimeout.add(0.1f, () =>
        {
            syJnGrid.Reposition();
        });
    }
}
