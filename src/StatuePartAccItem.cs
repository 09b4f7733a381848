/*
 * Shows one accessory of a statue inside the attribute panel: its title, current and next bonus,
 * the requirement for the next quality, and a red dot. InitAcc is the entry point. It caches the
 * next-quality config in mNextCfg first, because both the bonus text and the requirement tip read
 * it, and then fills the pendant icon, the texts and the red dot. Currency-change events recompute
 * only the red dot. A click opens the accessory upgrade widget through a global event when the
 * statue and role allow it.
 */
using System.Text;
using UnityEngine;

public class StatuePartAccItem : MonoBehaviour
{
    private FUILabel mTitleNameLab;
    private FUILabel mStatueNameLab;
    private FUILabel mNowAttLab;
    private FUILabel mNextAttLab;
    private FUILabel mHintLab;
    private FUILabel mNextHint;
    private UISprite mOtherSpr;
    private FUIButton mMessageBtn;
    private Transform mStage;
    private GameObject mRedPoint;
    private Transform mTransform;
    private StatueAttributeWidget ParentView;
    private StatuePendantItem mStatuePendantItem;
    private FeteStatueData mStatueData;
    private FeteStatuePendantData mStatuePendantData;
    private FeteStatuePendantQualityConfig mNextCfg;

    private void Awake()
    {
        mTransform = transform;
        mOtherSpr = Utils.FindObj<UISprite>(mTransform, "Add");
        mTitleNameLab = Utils.FindObj<FUILabel>(mTransform, "Title/Label");
        mStatueNameLab = Utils.FindObj<FUILabel>(mTransform, "NameLab");
        mNowAttLab = Utils.FindObj<FUILabel>(mTransform, "Add/NowLab");
        mNextAttLab = Utils.FindObj<FUILabel>(mTransform, "Add/NextLab");
        mHintLab = Utils.FindObj<FUILabel>(mTransform, "IfLab");
        mNextHint = Utils.FindObj<FUILabel>(mTransform, "Next");
        mMessageBtn = mTransform.GetComponent<FUIButton>();
        mStage = mTransform.Find("Stage");
        mRedPoint = mTransform.Find("red").gameObject;
    }

    private void Start()
    {
        GlobalEvent.add(eEventName.UserGoldCoinChange, CheckRedPoint);
        GlobalEvent.add(eEventName.UserRmbChange, CheckRedPoint);
        mMessageBtn.OnClickCallback = AccMessageOnClick;
    }

    private void OnDestroy()
    {
        GlobalEvent.remove(eEventName.UserGoldCoinChange, CheckRedPoint);
        GlobalEvent.remove(eEventName.UserRmbChange, CheckRedPoint);
    }

    public void InitAcc(FeteStatueData data, FeteStatuePendantData pendantData, StatueAttributeWidget root)
    {
        ParentView = root;
        mStatueData = data;
        mStatuePendantData = pendantData;
        // When quality + 1 is past the quality array length, the lookup falls back to the current
        // config. With Quality 2 of 5, mNextCfg holds quality 3; with Quality 5 of 5, it holds the
        // current quality 5.
        mNextCfg = GetPendantQualityConfig(mStatuePendantData.Quality + 1);

        mTitleNameLab.text = GetAccName();

        InitAccItem();
        AttributeDisplay();
        CheckCondition();
        CheckRedPoint();
    }

    private void InitAccItem()
    {
        // The pendant icon is requested from the parent only once and scaled to 90% at that time.
        // Later InitAcc calls reuse it, so the scale is not compounded.
        if (mStatuePendantItem == null)
        {
            mStatuePendantItem = ParentView.GetAccItem(mStage);
            mStatuePendantItem.transform.localScale *= 0.9f;
        }
        mStatuePendantItem.OnRefresh(mStatueData, mStatuePendantData);
    }

    private string GetAccName()
    {
        var statueName = mStatuePendantData.BasePendantData.name;
        if (mStatuePendantData.IsActive)
        {
            // An active pendant shows its base name, a space and the current quality name; an
            // inactive one shows only the base name.
            return string.Format("{0} {1}", statueName, mStatuePendantData.BasePendantQualityData.name);
        }
        else
            return statueName;
    }

    private void AttributeDisplay()
    {
        
        // There are three layouts. Quality 0 or below shows the quality-1 bonus greyed, followed
        // by a hint line. A quality below the array length shows the current and next bonus with
        // the "Add" sprite and the next-level label. The last quality shows the current bonus with
        // a max-level line.
        if (mStatuePendantData.Quality <= 0)
        {
            mOtherSpr.enabled = false;
            mNowAttLab.transform.localPosition = new Vector3(0, 10, 0);
            mNextAttLab.transform.localPosition = new Vector3(0, -18, 0);
            mNowAttLab.text = GetAccAttributeStr(1, true);
            mNextAttLab.text = string.Format("[636363]{0}[-]", Lang.get("statue_hint"));
            mNextHint.gameObject.SetActive(false);
            return;
        }

        if (mStatuePendantData.Quality < mStatuePendantData.BasePendantData.qualityArr.Length)
        {
            mOtherSpr.enabled = true;

            mNowAttLab.transform.localPosition = new Vector3(0, 32, 0);
            mNextAttLab.transform.localPosition = new Vector3(0, -30, 0);

            mNowAttLab.text = GetAccAttributeStr(mStatuePendantData.Quality);

            var nextQulity = mStatuePendantData.Quality + 1;
            string nextAttStr = GetAccAttributeStr(nextQulity);

            mNextAttLab.text = nextAttStr;
            mNextHint.text = Lang.get("fete_nextlv");
            mNextHint.gameObject.SetActive(true);
        }
        else
        {
            mOtherSpr.enabled = false;
            mNowAttLab.transform.localPosition = new Vector3(0, 10, 0);
            mNextAttLab.transform.localPosition = new Vector3(0, -18, 0);
            mNowAttLab.text = GetAccAttributeStr(mStatuePendantData.Quality);
            mNextAttLab.text = string.Format("[ff4848]{0}[-]", Lang.get("isMaxLevel"));
            mNextHint.gameObject.SetActive(false);
        }
    }

    private FeteStatuePendantQualityConfig GetPendantQualityConfig(int qulity)
    {
        if (qulity <= mStatuePendantData.BasePendantData.qualityArr.Length)
        {
            return mStatuePendantData.GetQualityBaseData(mStatuePendantData.Sid + qulity);
        }
        else
        {
            return mStatuePendantData.BasePendantQualityData;
        }
    }

    private string GetAccAttributeStr(int quality, bool isGrey = false)
    {
        var attName = "";
        var attValue = "";

        FeteStatuePendantQualityConfig tempData;
        // The current quality uses the pendant's own config and the next quality reuses mNextCfg,
        // so only other qualities need a new lookup. With Quality 0, the greyed preview asks for
        // quality 1, which is the quality mNextCfg holds.
        if (quality == mStatuePendantData.Quality)
        {
            tempData = mStatuePendantData.BasePendantQualityData;
        }
        else
        {
            if (quality == mNextCfg.quality)
                tempData = mNextCfg;
            else
                tempData = GetPendantQualityConfig(quality);
        }

        // Only the first percentProp entry is shown. Each entry is read as [property name, value],
        // and the model adjusts the name before it is localized.
        attName = tempData.percentProp[0][0];
        attValue = tempData.percentProp[0][1];
        attName = FeteGodModel.inst.OnPropNameModify(attName);

        if(isGrey)
            return string.Format("[636363]{0}{1} +{2}[-]", Lang.get("FeteGod_Temple"), Lang.get(attName), attValue);
        else
            return string.Format("[5f330d]{0}{1}[-][336906] +{2}[-]", Lang.get("FeteGod_Temple"), Lang.get(attName), attValue);
    }

    private void CheckCondition()
    {
        mHintLab.text = GetTips();
    }

    /// <summary>
    /// Checks the role's star, then its quality (stage), then its level against mNextCfg, and
    /// returns at the first requirement whose limit is positive. An unmet limit puts the 9b1212
    /// color tag on the statue name and the number; a met limit colors only the number differently.
    /// Without an owned role all three values stay 0, so any positive limit shows as unmet. If no
    /// limit is positive, the result is an empty string.
    /// </summary>
    private string GetTips()
    {
        var str = "";

        RoleConfig roleData = GameConfig.get<RoleConfig>(mStatueData.BaseData.roleId);
        int starNum = 0;
        int stageNum = 0;
        int levelNum = 0;
        RoleData role = BagModel.inst.GetRoleDataBySid(mStatueData.BaseData.roleId);
        if (role != null)
        {
            stageNum = role.Stage;
            starNum = role.Star;
            levelNum = role.Lv;
        }
        // The action text passed into each tip is the upgrade text for an active pendant and the
        // buy text otherwise.
        var getWay = GetBuyOrLevelUp();

        //神像配件的需求角色星级
        if (starNum < mNextCfg.limitRoleStar)
        {
            str = string.Format("[9b1212]{0}", mNextCfg.limitRoleStar);
            str = string.Format("[9b1212]{0}[-] {1}", mStatueData.BaseData.name, Lang.get("statue_acc_starlimint", str, getWay));
            return string.Format("[5f330d]{0}[-]", str);
        }
        else if (mNextCfg.limitRoleStar > 0)
        {
            str = string.Format("[249b00]{0}", mNextCfg.limitRoleStar);
            str = string.Format("{0} {1}", mStatueData.BaseData.name, Lang.get("statue_acc_starlimint", str, getWay));
            return string.Format("[5f330d]{0}[-]", str);
        }

        //神像配件的需求角色品质
        if (stageNum < mNextCfg.limitRoleQuality)
        {
            str = GetStageDescAddValue(mNextCfg.limitRoleQuality, true);
            str = string.Format("[9b1212]{0}[-] {1}", mStatueData.BaseData.name, Lang.get("statue_acc_qualitylimint", str, getWay));
            return string.Format("[5f330d]{0}[-]", str);
        }
        else if (mNextCfg.limitRoleQuality > 0)
        {
            str = GetStageDescAddValue(mNextCfg.limitRoleQuality);
            str = string.Format("{0} {1}", mStatueData.BaseData.name, Lang.get("statue_acc_qualitylimint", str, getWay));
            return string.Format("[5f330d]{0}[-]", str);
        }

        //神像配件的需求角色等级
        if (levelNum < mNextCfg.limitRoleLv)
        {
            str = string.Format("[9b1212]{0}[-]", mNextCfg.limitRoleLv);
            str = string.Format("[9b1212]{0}[-] {1}", mStatueData.BaseData.name, Lang.get("statue_acc_levellimint", str, getWay));
            return string.Format("[5f330d]{0}[-]", str);
        }
        else if (mNextCfg.limitRoleLv > 0)
        {
            str = string.Format("[249b00]{0}[-]", mNextCfg.limitRoleLv);
            str = string.Format("{0} {1}", mStatueData.BaseData.name, Lang.get("statue_acc_levellimint", str, getWay));
            return string.Format("[5f330d]{0}[-]", str);
        }
        return str;
    }

    private string GetBuyOrLevelUp()
    {
        if (mStatuePendantData.IsActive)
            return Lang.get("go_uplevel");
        else
            return Lang.get("activityBuy");
    }

    /// <summary>
    /// Maps a stage to a tier name plus an offset inside the tier: 1 is tier 1, 2-4 tier 2, 5-8
    /// tier 3, 9-14 tier 4, 15-22 tier 5, and 23 and up tier 6. For example, stage 7 gives the tier
    /// 3 name followed by "+2", and stage 0 or below gives an empty string. redColor swaps the tier
    /// color for 9b1212, except in the top tier, where both choices are f03131.
    /// </summary>
    private string GetStageDescAddValue(int stage, bool redColor = false)
    {
        StringBuilder str=new StringBuilder();
        str.Append("");
        if (stage == 1)
        {
            str.Append(redColor ? "[9b1212]" : "[ffffff]");
            str.Append(Lang.get("statue_heroQuality_1"));
            str.Append("[-]");
            return str.ToString();
        }
        if (stage >= 2 && stage <= 4)
        {
            str.Append(redColor ? "[9b1212]" : "[0fdf00]");
            str.Append(Lang.get("statue_heroQuality_2"));
            if (stage - 2 > 0)
            {
                str.Append("+");
                str.Append(stage - 2);
            }
            str.Append("[-]");
        }
        else if (stage >= 5 && stage <= 8)
        {
            str.Append(redColor ? "[9b1212]" : "[20bffa]");
            str.Append(Lang.get("statue_heroQuality_3"));
            if (stage - 5 > 0)
            {
                str.Append("+");
                str.Append(stage - 5);
            }
            str.Append("[-]");
        }
        else if (stage >= 9 && stage <= 14)
        {
            str.Append(redColor ? "[9b1212]" : "[d173fa]");
            str.Append(Lang.get("statue_heroQuality_4"));
            if (stage - 9 > 0)
            {
                str.Append("+");
                str.Append(stage - 9);
            }
            str.Append("[-]");
        }
        else if (stage >= 15 && stage <= 22)
        {
            str.Append(redColor ? "[9b1212]" : "[e8a900]");
            str.Append(Lang.get("statue_heroQuality_5"));
            if (stage - 15 > 0)
            {
                str.Append("+");
                str.Append(stage - 15);
            }
            str.Append("[-]");
        }
        else if (stage >= 23)
        {
            str.Append(redColor ? "[f03131]" : "[f03131]");
            str.Append(Lang.get("statue_heroQuality_6"));
            if (stage - 23 > 0)
            {
                str.Append("+");
                str.Append(stage - 23);
            }
            str.Append("[-]");
        }
        return str.ToString();
    }

    private void CheckRedPoint(params object[] msg)
    {
        // Also the handler for gold and rmb change events. The dot follows the model's
        // buy-or-upgrade check for this pendant and the statue's role.
        bool attrib = FeteGodModel.inst.CheckStatueAccBuyOrLevelUp2(mStatuePendantData, mStatueData.BaseData.roleId);
        mRedPoint.SetActive(attrib);
    }

    private void AccMessageOnClick(GameObject go)
    {
        // The upgrade widget opens only for an active statue whose role is owned, and only while
        // the pendant is below its last quality; at the last quality the click does nothing. A
        // statue without its role, or an inactive statue, shows a tip instead.
        if (mStatueData.IsActive)
        {
            if (mStatueData.IsHasRole)
            {
                if (mStatuePendantData.Quality < mStatuePendantData.BasePendantData.qualityArr.Length)
                    GlobalEvent.dispatch(eEventName.FeteStatuePendantWidgetsShow, mStatueData, mStatuePendantData.Sid);
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FeteGod_HasRoleUnLock"), Vector3.zero);
            }
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FeteGod_BuyPartUnLock"), Vector3.zero);
        }
    }
}
