/*
 * Pop-up with the details of one activity preview: icon, name, description, date range and up to
 * five award items. PreviewWidget creates it and passes the data through GetDatas before Start
 * runs, and Start then builds the content in SetView.
 */
using System;
using UnityEngine;

public class PreviewTipsWidget : BaseViewWidgets
{
    [ViewComponentBind("acticon")]
    public UISprite UI_acticon;
    [ViewComponentBind("actname")]
    public FUILabel UI_actname;
    [ViewComponentBind("itemTable")]
    public UITable UI_itemTable;
    [ViewComponentBind("time")]
    public FUILabel UI_time;
    [ViewComponentBind("introduction")]
    public FUILabel UI_introduction;
    [ViewComponentBind("Close")]
    public FUIButton UI_Close;

    Transform mItem;
    ActPreviewData m_preData;
    /// <summary>
    /// Cap on shown awards: a list of 8 awards shows 5, and a list of 3 shows 3.
    /// </summary>
    private int mShowAwardNum = 5;

    private void SetView()
    {
        mItem = ViewInfo.TransfDic["CommonItem"];

        DateTime startTime = Utils.UnixTimeToDateTime(m_preData.startTime);
        // The range ends at startTime plus lastTime and is formatted as month.day~month.day
        // without padding.
        DateTime endTime = Utils.UnixTimeToDateTime(m_preData.startTime + m_preData.lastTime);
        string timeStr = startTime.Month + "." + startTime.Day + "~" + endTime.Month + "." + endTime.Day;
        UI_time.setText(timeStr);

        UI_Close.OnClickCallback = (go) =>
        {
            Close();
        };

        UI_actname.setText(m_preData.name);
        UI_introduction.setText(m_preData.desc);
        UI_acticon.spriteName = m_preData.icon;

        int count = m_preData.awardList.Count;
        int max = count < mShowAwardNum ? count : mShowAwardNum;

        for (int i = 0; i < max; i++)
        {
            var award = m_preData.awardList[i];
            CommonItem item = GetWidgets<CommonItem>(mItem, UI_itemTable.transform);
            ShowItems(award, item);
            // Set on every pass so the table lays out the items on its next update.
            UI_itemTable.repositionNow = true;
        }
    }

    /// <summary>
    /// Sets up the item for prop, force_card and hero awards at 0.8 scale with clicks enabled;
    /// awards of other types leave the item uninitialized.
    /// </summary>
    void ShowItems(AwardData _data, CommonItem _item)
    {
        switch (_data.mAwardType)
        {
            case AwardType.prop:
                _item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(_data.mItemData.baseData) { C_IsClick = true, C_Size = 0.8f});
                break;

            case AwardType.force_card:
                _item.InitCommonItem(CommonItemType.CARD, new CommonCardInfo(_data.mCardData.DB) { C_IsClick = true, C_Size = 0.8f });
                break;

            case AwardType.hero:
                _item.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(_data.m_heroModelInfo.baseData) { C_IsClick = true, C_Size = 0.8f });
                break;
        }
    }

    protected override void Start()
    {
        base.Start();
        SetView();
    }

    /// <summary>
    /// Must be called before Start, which reads m_preData.
    /// </summary>
    public void GetDatas(ActPreviewData data)
    {
        m_preData = data;
    }
}
