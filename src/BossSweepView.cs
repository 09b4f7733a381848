/*
 * Shows the result of a boss sweep: a title, the remaining challenge count, the awards as animated
 * icons and an optional again button. Init finds the widgets and Start wires both close buttons. A
 * caller then uses InitView, which adjusts experience awards, fills the table through InitReward
 * and sizes the background to the number of rows. Each icon's load callback starts Donghua, which
 * fades and scales the icon in with a delay based on its position.
 */
using System.Collections.Generic;
using static Def;
using UnityEngine;
using System.Collections;

public class BossSweepView : BaseViewWidgets
{

    private FUILabel mlevelName;
    private FUIButton mExitBtn;
    private FUIButton mAgainBtn;
    private FUIButton mYesBtn;
    private UITable mTable;
    private GameObject mItemPrefab;
    private Transform titleEffect;
    private FUILabel mTimes;
    private UISprite mPropBg;
    private List<AwardData> mGet;



    public override void Init()
    {
        base.Init();

        mlevelName = find<FUILabel>(transform, "Content/levelName");
        mExitBtn = find<FUIButton>(transform, "Content/close");
        mAgainBtn = find<FUIButton>(transform, "Content/btns/again");
        mYesBtn = find<FUIButton>(transform, "Content/btns/cancel");
        mTable = find<UITable>(transform, "Content/Scroll/Grid");
        mTimes = find<FUILabel>(transform, "Content/times");
        titleEffect = find<Transform>(transform, "Content/title");
        mPropBg = find<UISprite>(transform,"Content/bg2");
        mItemPrefab = ParentView.ViewInfo.TransfDic["Item"].gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mExitBtn.OnClickCallback = g => Close();
        mYesBtn.OnClickCallback = g => Close();
    }

    public void InitView(string tilie, List<AwardData> dat, CallBack<GameObject> againCall = null)
    {
        titleEffect.gameObject.SetActive(true);
        for (int i = 0; i < dat.Count; i++)
        {
            // Role-exp awards have the player's current Exp subtracted from their count. This
            // changes the AwardData objects in the caller's list in place.
            if (dat[i].mAwardType == AwardType.role_exp)
                dat[i].mCount = (int)(dat[i].mCount - UserInfoModel.inst.Exp);
        }
        mGet = dat;
        mlevelName.text = tilie;
        mTimes.setText(Lang.get("BossFightLeftFightTimes", BossFightModel.inst.LeftChallegeTimes + "/" + BossFightModel.inst.GetMaxChallengeTimes()));
        InitReward();
        // The background grows by 100 for each row of six beyond the first. For example, 13 awards
        // make 3 rows, adding 200.
        mPropBg.height += ((int)Mathf.Ceil((float)mGet.Count / 6) - 1) * 100;
        if (againCall != null)
        {
            mAgainBtn.gameObject.SetActive(true);
            // The again button is disabled when no challenges are left or PvE points are under 6.
            // Otherwise againCall runs first and then the view closes, in the order the handlers
            // were combined.
            if (BossFightModel.inst.LeftChallegeTimes <= 0 || UserInfoModel.inst.PvePoint < 6)
            {
                mAgainBtn.OnClickCallback = null;
                mAgainBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                mAgainBtn.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
            }
            else
            {
                mAgainBtn.OnClickCallback = againCall;
                mAgainBtn.OnClickCallback += go => Close();
            }
        }
    }

    void InitReward()
    {
        if (mGet == null)
            return;
        int len = mGet.Count;

        Utils.clearChildImmediate(mTable.transform);
        ItemUtils.AddAwards(mGet);

        for (int i = 0; i < len; i++)
        {
            // index copies i so each callback sees its own position rather than the loop
            // variable's final value.
            int index = i;
            GameObject go = NGUITools.AddChild(mTable.gameObject, mItemPrefab);
            CommonItem mC0 = go.AddScript<CommonItem>();
            mC0.LoadAwardItem(mGet[i],
                new GeneralCommonInfo
                {
                    C_Size = 0.9f,
                    C_IsClick = true,
                    C_DropInfo = new ItemDropInfo() { type = SDrop.PathType.BossFight, }
                }, 
                (goItem, info) =>{

                   // Icon i starts its tween i * 0.1 s after the shared 0.1 s wait, so the icons
                   // appear one after another.
                   StartCoroutine(Donghua(goItem, index));
                });
        }
        mTable.repositionNow = true;
    }


    IEnumerator Donghua(GameObject go, int i)
    {
        // yield break stops the coroutine, so nothing after it runs when go is missing.
        if (go == null)
            yield break;
        // A UIWidget at alpha 0 keeps the icon invisible until TweenAlpha raises it.
        go.AddComponent<UIWidget>().alpha = 0;

        yield return new WaitForSeconds(0.1f);
 
        // Each icon shrinks from 2x to 0.9x over 0.08 s while fading to full alpha over 0.05 s,
        // both delayed by i * 0.1 s.
        TweenScale tS = TweenScale.Begin(go, 0.08f, new Vector3(0.9f, 0.9f, 0.9f));
        tS.from = new Vector3(2f, 2f, 2f);
        tS.delay = i * 0.1f;
        var alpha = TweenAlpha.Begin(go, 0.05f, 1);
        alpha.from = 0;
        alpha.delay = i * 0.1f;

    }


    /// <summary>
    /// Lays the children out in one row centred on the parent's origin, with x = -total/2 + widths
    /// before it + half its own width. Widths 100, 50 and 150 give x = -100, -25 and 50.
    /// mandatoryCenterDisplay first sets the parent's own x to 0.
    /// </summary>
    void ByAlignCenter(Transform parentTran, bool mandatoryCenterDisplay = false)
    {
        int i = 0;
        float totalWidth = 0;

        UIWidget[] widgets = new UIWidget[parentTran.childCount];
        for (int j = 0; j < parentTran.childCount; j++)
        {
            // Each child is expected to carry a UIWidget, since its width is read below.
            widgets[j] = parentTran.GetChild(j).GetComponent<UIWidget>();
        }
        if (mandatoryCenterDisplay)
        {
            Vector3 fpos = parentTran.localPosition;
            if (fpos.x != 0)
            {
                fpos.x = 0;
                parentTran.localPosition = fpos;
            }
        }

        while (i < widgets.Length)
        {
            totalWidth += widgets[i].width;
            ++i;
        }
        for (int j = 0; j < widgets.Length; j++)
        {
            Vector3 localPos = widgets[j].transform.localPosition;
            float befWidth = GetBeforeWidth(widgets, j);
            localPos.x = -totalWidth / 2 + GetBeforeWidth(widgets, j);
            widgets[j].transform.localPosition = localPos;
        }
    }

    //获取索引之前的宽度和
    float GetBeforeWidth(UIWidget[] arr, int index)
    {
        // Adds the full widths of earlier entries plus half the width of the entry at index,
        // giving that widget's centre offset from the row's left edge.
        float totalWidth = 0;

        
        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index )
            {
                totalWidth += arr[i].width/2;
                break;
            }
            else if (i < index)
            {
                totalWidth += arr[i].width;
            }
            else
            {
                break;
            }
        }
        return totalWidth;
    }
}
