/*
 * Shows the result of a stole star upgrade. Awake binds the icon, star and attribute widgets,
 * Start makes a click on the background close the view, and InitStoleUpStarView fills them from
 * ClothModel's current stole data. It shows the fighting value before and after, and the skill
 * attribute of the previous and current star, taken from StoleSkillConfig entries keyed by stole
 * ID plus star. SetStoleStar then rebuilds one star icon per current star and replays the
 * animation on the last one after half a second.
 */
using System;
using UnityEngine;

public class ClothUpStarSucView: BaseViewWidgets
{
    private FUITexture stoleIcon;
    private FUITexture mStoleIconBg;
    private FUITexture mBackGround;
    private UIGrid mStoleStarRoot;
    private UISprite skillIconBg;
    private StoleData stoleData;
    private UIGrid mDownContentTemp;
    private GameObject mattributeTemp;
    private ClothModel mModel;
    private Transform mStarTemp;

    protected override void Awake()
    {
        base.Awake();
        stoleIcon = Utils.FindObj<FUITexture>(transform, "StoleIcon");
        mStoleIconBg = Utils.FindObj<FUITexture>(transform, "StoleIconBg");
        mBackGround = Utils.FindObj<FUITexture>(transform, "BackGround");
        mStoleStarRoot = Utils.FindObj<UIGrid>(transform, "StarContent/StartRoot");
        mDownContentTemp = Utils.FindObj<UIGrid>(transform, "DownContent/DownContentTemp");
        mattributeTemp = transform.Find("DownContent/attribute").gameObject;
        mModel = ClothModel.Inst;
        mStarTemp = transform.Find("StarContent/Star");
    }

    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(mBackGround.gameObject).onClick = (go => {
            Close();
        });
    }

    /// <summary>
    /// Clones the star template once per current star with animators off, so only the newest star
    /// animates. After 0.5 s its animator is enabled and it is toggled inactive then active to
    /// restart the animation. Example: 3 stars gives three clones, and only the third animates.
    /// </summary>
    private void SetStoleStar()
    {
        Utils.clearChild(mStoleStarRoot.transform);

        for (int i = 0; i < stoleData.CurrentStar; i++)
        {
            GameObject resUsedItem = NGUITools.AddChild(mStoleStarRoot.gameObject,mStarTemp.gameObject);
            resUsedItem.SetActive(true);
            Animator anim = resUsedItem.GetComponentInChildren<Animator>();
            if (anim != null)
                anim.enabled = false;
        }
        // repositionNow lets UIGrid lay out the new children on its next update.
        mStoleStarRoot.repositionNow = true;
        GameObject lastGameobj = mStoleStarRoot.GetChild(mStoleStarRoot.transform.childCount - 1).gameObject;
        DelayRun(0.5f, () =>
        {
            // Uses Unity's overloaded null check, so nothing runs if the star object was destroyed
            // before the delay ended.
            if (null!= lastGameobj)
            {
                Animator anim = lastGameobj.GetComponentInChildren<Animator>();
                if (anim != null)
                    anim.enabled=true;
                lastGameobj.SetActive(false);
                lastGameobj.SetActive(true);
            }
        });

    }
    /// <summary>
    /// oldFightValue is the role's fighting value before the upgrade, shown in the first row next
    /// to rd.Fighting.
    /// </summary>
    public void InitStoleUpStarView(int oldFightValue)
    {
        stoleData = mModel.MStoleData();
      
        stoleIcon.load(stoleData.baseData.icon);
        RoleConfig roleConfig = Config.get<RoleConfig>(stoleData.baseData.roleId);
        RoleData rd = BagModel.inst.GetRoleDataBySid(roleConfig.Sid);
        mStoleIconBg.load(roleConfig.decorationIcon);
        mBackGround.load(roleConfig.bgIcon);

        // The skill config key is the stole ID chosen by the role's AddQualifications, followed by
        // the current star. skillDes is split on '+', and atts[0] and atts[1] are read as the
        // attribute name and its new value.
        StoleSkillConfig stoleStarAttributeConfig = GameConfig.get<StoleSkillConfig>(stoleData.baseData.stoleId[rd.AddQualifications] + stoleData.CurrentStar);
        if (stoleStarAttributeConfig != null)
        {
            string[] atts = stoleStarAttributeConfig.skillDes.Split('+');
            string oldFightValueStr = oldFightValue.ToString();
            string fightValueStr = rd.Fighting.ToString();
            // If the fighting value has not changed yet, props are recalculated for this role so
            // the new value is shown.
            if (oldFightValue==rd.Fighting)
            {
                Log.l("RoleData->Fighting 刷新没有变化，这里重新刷新英雄战斗力");
                mModel.UpdateClothAllProp(roleConfig.Sid);
                rd.OnUpdateProp(Def.ePropType.Stole);
                fightValueStr = rd.Fighting.ToString();
            }
            string att1 = atts[0];
            string att2 = atts[1];

            // Two rows are built from the attribute template: the fighting value before and after,
            // then the attribute's previous value from GetBeforeAtt next to the new one.
            Utils.clearChild(mDownContentTemp.transform);
            GameObject resUsedItem = NGUITools.AddChild(mDownContentTemp.gameObject, mattributeTemp);
            resUsedItem.SetActive(true);
            resUsedItem.transform.Find("currentLabel").GetComponent<FUILabel>().text = Lang.get("ScriptLang_240");
            resUsedItem.transform.Find("currentLabel/Label").GetComponent<FUILabel>().text = "[CFBE99]" + oldFightValueStr + "[-]";
            resUsedItem.transform.Find("nextLabel").GetComponent<FUILabel>().text = fightValueStr;

            resUsedItem = NGUITools.AddChild(mDownContentTemp.gameObject, mattributeTemp);
            resUsedItem.SetActive(true);
            resUsedItem.transform.Find("currentLabel").GetComponent<FUILabel>().text = Lang.get("ScriptLang_241") + att1 + "：[-]";
            resUsedItem.transform.Find("currentLabel/Label").GetComponent<FUILabel>().text = "[CFBE99]" + GetBeforeAtt() + "[-]";
            resUsedItem.transform.Find("nextLabel").GetComponent<FUILabel>().text = "[38c03e]" + att2 + "[-]";
           
            mDownContentTemp.repositionNow = true;
        }
        SetStoleStar();
    }


    /// <summary>
    /// Returns the attribute value of the previous star. Star 1 yields "0%"; otherwise the config
    /// for the star minus one is read, so star 3 reads the star-2 entry, and "0%" is kept if that
    /// entry is absent. The first stole ID is used when no role data is found.
    /// </summary>
    private string GetBeforeAtt()
    {
        string resValue = "0%";
        int starNum = stoleData.CurrentStar;
        if (starNum == 1)
        {
            return resValue;
        }
        else
        {
            RoleData rd = BagModel.inst.GetRoleDataBySid(stoleData.baseData.roleId);
            string id = stoleData.baseData.stoleId[0];
            if(rd!=null)
                id = stoleData.baseData.stoleId[rd.AddQualifications];
            StoleSkillConfig stoleStarAttributeConfig = GameConfig.get<StoleSkillConfig>(id + (stoleData.CurrentStar - 1));
            if (stoleStarAttributeConfig != null)
            {
                string[] atts = stoleStarAttributeConfig.skillDes.Split('+');
                resValue = atts[1];
            }
            return resValue;
        }

    }
}
