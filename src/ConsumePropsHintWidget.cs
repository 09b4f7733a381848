/*
 * A confirmation popup for spending items. InitView sets the message, adds one CommonItem per
 * AwardData to the table and binds the sure button. On a click, that button checks that every
 * award is covered before it calls the callback and closes. If any award is short, it shows a
 * small tip and stays open. Cancel simply closes, and InitView relies on the nodes that Awake
 * found.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConsumePropsHintWidget:BaseViewWidgets
{
    private FUILabel HintFuiLabel;
    private FUIButton SureButton;
    private FUIButton CancelButton;

    private UITable PropsTable;

    protected override void Awake()
    {
        base.Awake();
        Transform container = transform.Find("Container");
        HintFuiLabel = this.find<FUILabel>(container,"Info");
        SureButton = this.find<FUIButton>(container,"SureBtn");
        CancelButton = this.find<FUIButton>(container, "CancelBtn");
        PropsTable = this.find<UITable>(container, "ConsumeProps/Table");
    }

    protected override void Start()
    {
        base.Start();
        CancelButton.OnClickCallback = go => Close();
    }

    public void InitView(string content,List<AwardData> awards,CallBack sureCall)
    {
        HintFuiLabel.text = content;
        // The table is cleared so calling InitView again does not pile up items from the last
        // call.
        Utils.clearChild(PropsTable.transform);
        for (int i = 0; i < awards.Count; i++)
        {
            // Each entry is a new widget built from the "PropItem" template in the view's
            // transform table.
            CommonItem item = GetWidgets<CommonItem>(ViewInfo.TransfDic["PropItem"], PropsTable.transform);
            ItemUtils.LoadConsumeItem(item, awards[i], new GeneralCommonInfo
            {
                C_Scroll = true,
                C_IsClick = true,
                C_Size = 0.9f,
                C_ShowNum = true  
            },(go,info) =>
            {
                if (info is CommonItemInfo)
                {
                    CommonItemInfo commonInfo = (info as CommonItemInfo);
                    FUIButton button=item.GetComponentInChildren<FUIButton>();
                    button.OnClickCallback = (qu) =>
                    {
                    };
                }
            });
        }
        // Setting repositionNow makes the table lay out the new items on its next update.
        PropsTable.repositionNow = true;
        SureButton.OnClickCallback = go =>
        {
            // With no callback, Sure does nothing and the popup stays open.
            if (sureCall != null)
            {
                bool isEnough = true;
                // The check stops at the first award whose CheckEnough fails, and an empty list
                // counts as enough.
                for (int i = 0; i < awards.Count; i++)
                {
                    if (!awards[i].CheckEnough())
                    {
                        isEnough = false;
                        break;
                    }
                }
                if (isEnough)
                {
                    sureCall();
                    Close();
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("prop_consume_not_enough"));
                }
            }
        };
    }

}
