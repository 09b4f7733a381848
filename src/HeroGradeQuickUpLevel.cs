/*
 * Picker for how many of one experience item to use on a role, up to count. The value current is
 * shown as "current/count" and mirrored by the slider. InitUpgradeDat supplies the item, the role
 * and the available amount and derives count. Start then sets current to 1, or to 0 when count is
 * 0, so an InitUpgradeDat call made after Start does not reset current. Confirm applies the use on
 * the client (the bag, the parent's counter and the role's experience), sends refresh events and
 * then calls HeroRoleModel.SendGradeUp.
 */
using Lorbebex;
using UnityEngine;

public class HeroGradeQuickUpLevel : BaseViewWidgets
{
    RoleData roleData;
    /// <summary>
    /// Upper bound for current, derived in InitUpgradeDat.
    /// </summary>
    private int count = 0;   //当前物体最大数量
    private int current = 0; //当前数量
    private ItemConfig mItemCfg;

    /*资源引用  */
    FUIButton mCloseBtn;
    FUIButton mMin;
    FUIButton mSub;
    FUILabel mPercent;
    FUIButton mAdd;
    FUIButton mMax;
    UISlider mSlider;
    FUIButton mConfirm;
    protected override void Awake()
    {
        base.Awake();
        Transform root = transform.Find("Bg/UpLevel");
        mMin = find<FUIButton>(root, "BtnMin");
        mSub = find<FUIButton>(root, "BtnSub");
        mPercent = find<FUILabel>(root, "percent");
        mAdd = find<FUIButton>(root, "BtnAdd");
        mMax = find<FUIButton>(root, "BtnMax");
        mSlider = find<UISlider>(root, "Slider");
        mConfirm = find<FUIButton>(transform, "Bg/BtnConfirm");

        find<FUILabel>(root, "tittle").text = Lang.get("ChooseUseCount");
        find<FUILabel>(transform, "Bg/BtnConfirm/Label").text = Lang.get("ConfirmUse");
        mCloseBtn = find<FUIButton>(transform, "closeBtn");
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = (GameObject obj) =>
        {
            Close();
        };
        mAdd.OnClickCallback = obj =>
        {
            if (current < count)
            {
                current++;
                UpdatePercentText();
                UpdateSlider();
            }
        };
        mSub.OnClickCallback = obj =>
        {
            // Sub can go down to 0, while the min button goes to 1.
            if (current > 0)
            {
                current--;
                UpdatePercentText();
                UpdateSlider();
            }
        };
        mMin.OnClickCallback = obj =>
        {
            // The min button sets 1, or 0 when count is 0.
            current = Mathf.Min(1, count);
            UpdatePercentText();
            UpdateSlider();
        };
        mMax.OnClickCallback = obj =>
        {
            current = count;
            UpdatePercentText();
            UpdateSlider();
        };
        mConfirm.OnClickCallback = obj =>
        {
            if (current>0)
            {
                // ParentView must be a RoleInfoUpgradeTool; its item counter and count display are
                // updated directly here.
                RoleInfoUpgradeTool tempParent = (RoleInfoUpgradeTool)ParentView;
                HeroRoleModel.inst.AddPropToList(roleData.Sid, mItemCfg.id, current, tempParent.NetErrorChnageMessage);
                tempParent.mExpItemCount -= current;
                BagModel.inst.RemoveItem(mItemCfg.id, current);
             
                tempParent.SetItemNumber();       
                  

                // Experience per item is the first propValue entry of the item config, parsed to
                // an int, and the role gains that times current. Example: 500 per item with 3 used
                // adds 1,500.
                int exp = Utils.StrToInt(GameConfig.get<ItemConfig>(mItemCfg.id.ToString()).propValue[0][0].ToString());

                roleData.Exp += exp * current;
                GlobalEvent.dispatch(eEventName.RoleInfoUpgradeRefresh,roleData);
                GlobalEvent.dispatch(eEventName.HeroRoleInfoRefresh, true, Def.ePropType.end);
                // If the parent's stored level no longer matches the role's level, the upgrade tip
                // and the fighting-change tip are shown.
                if (tempParent.mTempRoleLv != roleData.Lv)
                {
                    GlobalEvent.dispatch(eEventName.RoleInfoUpgradeTips);
                    GlobalEvent.dispatch(eEventName.FightTipsShow, roleData.ChangeFighting, new Vector3(-310, 0));
                }
                Close();
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("UseCountZeroHint"));
            }

            // Runs in both branches, even when nothing was used.
            HeroRoleModel.inst.SendGradeUp(null);
            
        };
        mSlider.value = 0;
        mSlider.numberOfSteps = 1;
        EventDelegate.Add(mSlider.onChange, OnSliderChange);
        current = Mathf.Min(1, count);
        UpdatePercentText();
        UpdateSlider();
    }

    private void UpdatePercentText()
    {
        mPercent.setText(current + "/" + count);
    }

    private void UpdateSlider()
    {
        // When count is 0 the slider is set to 0 instead of dividing by zero.
        mSlider.value = count > 0 ? (current * 1.0f) / (count) : 0f;
    }

    private void OnSliderChange()
    {
        float valuex = 0;
        // Values outside 0..1 are treated as 0. This handler updates only the label, not the
        // slider, and lets current reach 0.
        if (mSlider.value >= 0 && mSlider.value <= 1)
            valuex = mSlider.value;
        // The 0.001 nudge keeps float error from losing a step: with count 5 and a position of
        // 0.6, a product such as 2.9999998 becomes 3.
        var TempValue = (int)(valuex * (count) + 0.001f);    //    floor向下取整      
        current = TempValue;        
        UpdatePercentText();
    }

    public void InitUpgradeDat(int num, ItemConfig mItemCfg,RoleData roleData)
    {
        this.mItemCfg = mItemCfg;
       this.roleData = roleData;


        // Holds the needExp of the RoleExpConfig for MaxLv - 1, which serves as the experience
        // ceiling below.
        int roleMaxLv = GameConfig.get<RoleExpConfig>((roleData.MaxLv - 1).ToString()).needExp;                
       
        // This check keeps num * exp within int range; a larger amount is first cut to
        // int.MaxValue / exp, for example 21,474,836 items at 100 experience each.
        if (num < int.MaxValue / mItemCfg.exp)
        {
            
            // count becomes the smaller of the available amount and the number of items needed to
            // reach the ceiling; when no experience is missing, this gives 0.
            if (num * mItemCfg.exp > (roleMaxLv - roleData.Exp))
            {
                // Rounded up so the ceiling is always reached; for example, with 250 experience
                // missing and 100 per item, 3 items, and with 200 missing, 2.
                count = ((int)(roleMaxLv - roleData.Exp) + mItemCfg.exp - 1) / mItemCfg.exp;
            }
            else
            {
                count = num;
            }
        }
        else
        {
            num = int.MaxValue / mItemCfg.exp;
            if (num * mItemCfg.exp > (roleMaxLv - roleData.Exp))
            {
                count = ((int)(roleMaxLv - roleData.Exp) + mItemCfg.exp - 1) / mItemCfg.exp;
            }
            else
            {
                count = num;
            }
        }
        
        
    }
}
