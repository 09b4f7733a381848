/*
 * Builds one row of the attack-count award list, showing the count label, a claimed, unreached or
 * claimable state, and the award icons. SetData stores the config entry and builds the row. The
 * claim button sends a request, and the reply callback records the claim, switches the row to
 * claimed, rebuilds the parent list and opens the award popup.
 */
using UnityEngine;

public class SummitPVPAttackPrefab : BaseViewWidgets
{
    Transform mCommonItem;
    private UIGrid AwardGrid;
    private FUIButton GetButton;
    private GameObject HasGet;
    private GameObject NoGet;
    private FUILabel num;
    /// <summary>
    /// Blocks repeat clicks while a claim request is pending; it is reset each time the row is
    /// built.
    /// </summary>
    private bool mClaiming;
    
    SummitAttackAwardConfig mData;
    protected override void Awake()
    {
        base.Awake();
        AwardGrid = find<UIGrid>("AwardGrid");
        GetButton = find<FUIButton>("GetButton");
        HasGet = find("HasGet");
        NoGet = find("NoGet");
        num = find<FUILabel>("points/num");
    }

    private void InitItem()
    {
        mClaiming = false;
        num.text = Lang.get("Summit_AttackNum", mData.num);
        if (SummitPVPNetModel.Inst.IsGetAttackAward(mData.num.ToInt()))
        {
            HasGet.SetActive(true);
            NoGet.SetActive(false);
            GetButton.gameObject.SetActive(false);
        }
        else
        {
            // A count becomes claimable once today's battle count reaches it. Example: num 5 with
            // 5 battles today shows the button, while 4 battles shows NoGet.
            if (mData.num.ToInt() <= SummitPVPNetModel.Inst.TodayBattleCount)
            {
                HasGet.SetActive(false);
                NoGet.SetActive(false);
                GetButton.gameObject.SetActive(true);

                GetButton.OnClickCallback = delegate(GameObject go)
                {
                    if (mClaiming)
                        return;
                    mClaiming = true;

                    // The award popup opens once the server reply arrives.
                    SummitPVPNet.Inst.SummitGetAward(mData.num.ToInt(), delegate()
                    {
                        SummitPVPNetModel.Inst.addGetAttackAward(mData.num.ToInt());
                        HasGet.SetActive(true);
                        NoGet.SetActive(false);
                        GetButton.gameObject.SetActive(false);
                        ((SummitPVPAwardView) ParentView).updateScrollView();

                        // updateScrollView has just destroyed and recreated every row, this one
                        // included, so the awards are read again from config by num rather than
                        // from row state.
                        int[][] awards = Config.get<SummitAttackAwardConfig>(mData.num).awards;
                        //奖励界面的机制设计不合理 需要传递一个父窗口
                        CommonGetAwardView getAward = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], ((SummitPVPAwardView) ParentView).transform.parent, null);
                        getAward.ShowAwards(awards, null);
                    });
                };
            }
            else
            {
                HasGet.SetActive(false);
                NoGet.SetActive(true);
                GetButton.gameObject.SetActive(false);
            }
            
        }

        // Award icons are cloned from the parent view's CommonItem template, so the parent must be
        // set before SetData.
        mCommonItem = ParentView.ViewInfo.DicGet("CommonItem");
        InitCommonItem(mData.awards);
    }

    private void InitCommonItem(int[][] _award)
    {
        int len = _award.Length;
        for (var i = 0; i < len; i++)
        {
            // One icon per award entry; the grid repositions once after the loop and again
            // whenever an icon finishes loading.
            CommonItem item = GetWidgets<CommonItem>(mCommonItem, AwardGrid.transform);
            ItemUtils.LoadAwardItem(item, _award[i], new GeneralCommonInfo { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, delegate(GameObject g, CommonInfo info)
            {
                AwardGrid.repositionNow = true;
            });
        }
        AwardGrid.Reposition();
    }

    public void SetData(SummitAttackAwardConfig data)
    {
        mData = data;
        InitItem();
    }
}
