/*
 * Draws one equipment slot of a hero and reacts to clicks on it. Awake caches the slot's button,
 * background, icon and "S" marker, so it must run before UpdateData. UpdateData stores the role,
 * the 1-based slot index and the slot's item id from the role's stage config, then DoShowEquip
 * draws the slot. UpdateEquip later redraws the slot from the role's equips array and plays a
 * short effect, but only for the role and slot this instance was bound to. A click records the
 * slot's item in HeroRoleModel and then opens or refreshes the composite/equipment view through
 * GlobalEvent.
 */
using UnityEngine;

public class HeroEquip : MonoBehaviour
{
    private FUIButton mEquipBtn;
    private UISprite mBack;
    private FUITexture mIcon;
    private UISprite mS;

    private RoleData mRoleData;
    private RoleConfig mRoleConfig;
    private int mEquipType;
    private int mProductOrder;
    private string mEquipID;
    private int mCuIndex;
    private string mSid;
    private HeroEquipFormation mHeroEquipFormation;

    private ViewLoader mLoader;

    void Awake()
    {
        mEquipBtn = transform.GetComponent<FUIButton>();
        mBack = transform.GetComponent<UISprite>();
        mIcon = Utils.FindObj<FUITexture>(transform, "Icon");
        mS = Utils.FindObj<UISprite>(transform, "S");
        mLoader = new ViewLoader(gameObject);
    }

    public void UpdateData(Transform trans, RoleData roleData, RoleConfig roleConfig, int productOrder, int equipType, string equipID, int index, HeroEquipFormation heroEquipFormation)
    {
        mProductOrder = productOrder;
        mEquipType = equipType;
        mEquipID = equipID;
        mCuIndex = index;
        mHeroEquipFormation = heroEquipFormation;
        mRoleData = roleData;
        mRoleConfig = roleConfig;
        // The stage config key is the role Sid followed by the stage passed through
        // Utils.getNumZeroFill with width 2.
        RoleStageConfig rsc = Config.getConfig("RoleStageConfig")[mRoleData.Sid + Utils.getNumZeroFill(mRoleData.Stage, 2)] as RoleStageConfig;
        // index is 1-based, so slot 1 reads equips[0].
        mSid = rsc.equips[index - 1];
        DoShowEquip();
        // The callback is assigned rather than added, so repeated UpdateData calls leave a single
        // handler.
        mEquipBtn.OnClickCallback = OnEquipBtnClick;
    }

    //隐藏当前装备icon方便批量更新
    public void ResetCurrentEquip()
    {
        mS.gameObject.SetActive(false);
        mBack.spriteName = "eqBack_0";
        mEquipBtn.normalSprite = "eqBack_0";
        mIcon.gameObject.SetActive(false);
    }
    private void DoShowEquip()
    {
        mIcon.gameObject.SetActive(true);
        Utils.clearChild(mIcon.transform);
        // The first entry of mEquipTypeArr marks an equipped slot; any other type draws the
        // empty-slot look with the "S" marker.
        if (mEquipType == HeroEquipFormation.mEquipTypeArr[0]) 
        {
            mS.gameObject.SetActive(false);
            ItemConfig icfg;

            // An empty equip id shows the slot's configured item grayed out. Otherwise the worn
            // item is shown in color. Either way the background follows the item quality, e.g.
            // quality 3 gives "eqBack_3".
            if (string.IsNullOrEmpty(mEquipID))
            {
                icfg = Config.getConfig("ItemConfig")[mSid] as ItemConfig;
                mIcon.load(icfg.icon);
                mIcon.SetGray(true); 
            }
            else
            {
                icfg = Config.get<ItemConfig>(mEquipID);
                mIcon.load(icfg.icon);
                if (mIcon.GetGray())
                {
                    mIcon.SetGray(false); 
                }
                
            }

            mBack.spriteName = "eqBack_" + icfg.quality;
            mEquipBtn.normalSprite = "eqBack_" + icfg.quality; 
            
        }
        else 
        {
            mS.gameObject.SetActive(true);
            mBack.spriteName = "eqBack_0";
            mEquipBtn.normalSprite = "eqBack_0"; 
            mS.spriteName = "eq_" + mEquipType;
            // Types 1, 4 and 6 pulse the marker's alpha between near zero and 1. Other types stop
            // the tween and force alpha to 1, so the marker does not stay frozen partway through a
            // fade.
            if ((mEquipType == 1) || (mEquipType == 4) || mEquipType == 6)
            {
                TweenAlpha tween = GameUtils.GetScript<TweenAlpha>(mS.transform);
                tween.enabled = true;
                tween.from = 0.0001f;
                tween.to = 1.0f;
                tween.style = UITweener.Style.PingPong;
                tween.ResetToBeginning();
            }else
            {
                TweenAlpha tween = GameUtils.GetScript<TweenAlpha>(mS.transform);
                tween.enabled = false;
                mS.alpha = 1.0f;
            }

            // A missing item config is logged instead of thrown, and the icon is still grayed.
            try
            {
                mIcon.load((Config.getConfig("ItemConfig")[mSid] as ItemConfig).icon);
            }
            catch (System.Exception e)
            {
                Log.error("No Find ItemConfig", mSid, "\n", e);
            }
            mIcon.SetGray(true); 
        }
    }

    public void UpdateEquip(RoleData roleData, int index, int equipType)
    {
        // mEquipType is set before the early return, so it changes even when the call is ignored
        // for another role or slot.
        mEquipType = equipType;
        mIcon.gameObject.SetActive(true);
        // roleData is compared by reference, so only the same RoleData instance passes.
        if (roleData != mRoleData || !(mCuIndex == index)) return;

        if (mRoleData.equips == null || string.IsNullOrEmpty(mRoleData.equips[mCuIndex - 1]))
        {
            if (mIcon != null)
            {
                mS.gameObject.SetActive(true);
                Utils.clearChild(mIcon.transform);
                
                mBack.spriteName = "eqBack_0";
                mEquipBtn.normalSprite = "eqBack_0";
                mS.spriteName = "eq_" + mEquipType;
                mIcon.load((Config.getConfig("ItemConfig")[mSid] as ItemConfig).icon);
                mIcon.SetGray(true);
            }
        }
        else
        {
            mS.gameObject.SetActive(false);
            // An equipped slot takes its background from mProductOrder, not from the item quality
            // that DoShowEquip uses.
            mBack.spriteName = "eqBack_"+ mProductOrder;
            mEquipBtn.normalSprite = "eqBack_" + mProductOrder; 
            if(mIcon)
            {
                mIcon.load((Config.getConfig("ItemConfig")[mRoleData.equips[mCuIndex - 1]] as ItemConfig).icon);
                if (mIcon.GetGray())
                {
                    mIcon.SetGray(false); 
                }
            }
            
            // Marks the slot as equipped, so MEquipType reports the first type in mEquipTypeArr.
            mEquipType = HeroEquipFormation.mEquipTypeArr[0];
        }
        EquipChangeEffect();
    }

    public void EquipChangeEffect()
    {
        // Spawns the wear effect under the "effect" child and destroys it one second later. The
        // null checks cover an effect that was already destroyed.
        this.mLoader.getUIEffect("Wearequip/Wearequip", transform.Find("effect"), (go) =>
            {
                SetTimeout.add(1.0f, () =>
                {
                    if (null != go && null != go.gameObject)
                    {
                        Destroy(go.gameObject);
                    }
                });
            });
    }

    private void OnEquipBtnClick(GameObject e)
    {
        RoleStageConfig rsc = Config.getConfig("RoleStageConfig")[mRoleData.Sid + Utils.getNumZeroFill(mRoleData.Stage, 2)] as RoleStageConfig;
        string skill_mSid = rsc.equips[0];
        // A slot index past the end of the stage's equips falls back to equips[0] and logs the
        // stage id and zero-based slot.
        if (mCuIndex - 1 >= rsc.equips.Length)
        {
            Log.error("此装备配置错误，英雄阶位ID：" + rsc.id + "；装备位置：" + (mCuIndex - 1));
        }
        else
        {
            skill_mSid = rsc.equips[mCuIndex - 1];
        }

        // Passes the zero-based slot index to the model.
        HeroRoleModel.inst.SetMRoleEquipInfo(skill_mSid, 1, mRoleConfig, true, mCuIndex - 1);

        // If the view is not open, the right mask and the view are shown. Otherwise the open view
        // is refreshed and the composite widget is closed.
        if (null == Facade.getModuleView<CompositeAndEquipmentController, CompositeAndEquipmentView>())
        {
            GlobalEvent.dispatch(eEventName.HeroRoleRightMaskShowOrClose, true);
            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow, true);
        }
        else
        {
            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewRefresh);
            GlobalEvent.dispatch(eEventName.CompositeWidgetClose);
        }
    }

    public int MEquipType()
    {
        return mEquipType;
    }

}
