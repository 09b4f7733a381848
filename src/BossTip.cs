/*
 * Popup describing one boss day: its name, day text, suggestion and reward icons, placed next to
 * the pointer. BossFightPassAllReward's slots call Show on press and Hide on release. Show
 * activates the tip, and UpDateData refills it from BossFightConfig for the given day key.
 */
using System;
using static Def;
using UnityEngine;

public class BossTip : BaseViewWidgets
{
    private FUILabel mName;
    private FUILabel mDesc;
    private FUILabel mDay;
    private FUILabel mCanGetDes;
    private UIGrid mRewardGrid;
    private Transform mItemTemp;



    protected override void Awake()
    {
        base.Awake();
        mName = Utils.FindObj<FUILabel>(transform, "Content/Name");
        mDay = Utils.FindObj<FUILabel>(transform, "Content/Day");
        mDesc = Utils.FindObj<FUILabel>(transform, "Content/Info");
		mCanGetDes = Utils.FindObj<FUILabel>(transform, "Content/CanGetDes");
        mRewardGrid = Utils.FindObj<UIGrid>(transform, "Content/Scroll View/Grid"); 
        mItemTemp = ViewInfo.TransfDic["Item"];
    }

    public void UpDateData(string day, GameObject target = null)
    {
 
        var data = GameConfig.get<BossFightConfig>(day);
        mName.text = data.name;
        // The tomorrow text takes precedence over the config's own day description.
        if (BossFightModel.inst.GetTomorrowBossId().Equals(day))
        {
            mDay.text = Lang.get("BossTomorrowDay");
        }
        else
        {
            mDay.text = data.DayDesc;
        }
        
        mDesc.text = data.suggesDesc;
		mCanGetDes.text = Lang.get ("BossInfoReward");
        #region 奖励列表
        // Old icons are cleared so repeated Show calls don't pile them up. The grid is
        // repositioned now and again each time an icon finishes loading.
        Utils.clearChild(mRewardGrid.transform);
        for (int i = 0; i < data.reward.Length; i++)
        {
            int[] rewardItem = data.reward[i];
            CommonItem s_common = GetWidgets<CommonItem>(mItemTemp, mRewardGrid.transform);

            s_common.LoadAwardItem(
                        rewardItem,
                        new GeneralCommonInfo
                        {
                            C_Size = 0.65f
                        },
                        (go, info) =>
                        {
                            mRewardGrid.repositionNow = true;
                        });
        }
        mRewardGrid.repositionNow = true;
        #endregion
        if (target != null)
        {

            this.ResetPosition(target, this.transform);

        }


    }

    public void Show(string day, GameObject target = null)
    {
        this.transform.gameObject.SetActive(true);
        UpDateData(day, target);
    }

    public void Hide()
    {
        this.transform.gameObject.SetActive(false);
    }

    private void ResetPosition(GameObject target, Transform bossTip)
    {

        // Puts the tip at the pointer, then flips it toward the screen centre. On the right half
        // it moves left by its width, and on the lower half it moves up by its height; the
        // half-screen limits come from a one-bit shift.
        Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
        bossTip.position = worldPos;
        worldPos = bossTip.localPosition;
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(bossTip);
        float height = bounds.max.y - bounds.min.y;
        float width = bounds.max.x - bounds.min.x;

        if (Input.mousePosition.x > (Screen.width >> 1))
        {
            worldPos.x -= width;
        }

        if (Input.mousePosition.y < (Screen.height >> 1))
        {
            worldPos.y += height;
        }

        bossTip.localPosition = worldPos;
    }

}
