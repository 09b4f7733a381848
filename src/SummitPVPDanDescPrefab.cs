/*
 * Shows one dan group as a card: the first entry supplies the icon and background, a marker
 * appears when the player's current dan is in this group, and up to three sub-tier rows show a
 * roman numeral and a minimum win count. Awake looks up the widgets once by child path. SetData
 * then stores the list and fills them right away, so it has to run after Awake.
 */
using System;
using System.Collections.Generic;

public class SummitPVPDanDescPrefab : BaseViewWidgets
{
    private FUITexture BGTexture;
    private UnityEngine.GameObject NowDanSprite;
    private FUITexture DanSprite;
    private UnityEngine.GameObject[] widget;
    private FUILabel[] LittleDanLabel;
    private FUILabel[] WinLabel;
    private List<SummitDansCfg> mData;

    /// <summary>
    /// This is the number of row widgets, found as children "widget1" to "widget3"; list entries
    /// past the third are never shown.
    /// </summary>
    private const int maxLittleCount = 3;

    protected override void Awake()
    {
        base.Awake();
        NowDanSprite = find("NowDanSprite");
        BGTexture = find<FUITexture>("BGTexture");
        DanSprite = find<FUITexture>("DanSprite");
        widget = new UnityEngine.GameObject[maxLittleCount];
        LittleDanLabel = new FUILabel[maxLittleCount];
        WinLabel = new FUILabel[maxLittleCount];
        for (int i = 0; i < maxLittleCount; i++)
        {
            var widgetStr = "widget" + (i + 1);
            widget[i] = find(widgetStr);
            LittleDanLabel[i] = find<FUILabel>(widgetStr + "/LittleDanLabel");
            WinLabel[i] = find<FUILabel>(widgetStr + "/WinLabel");
        }
    }


    private void InitItem()
    {
        SummitDansCfg nodData = SummitPVPNetModel.Inst.GetCurDan();

        // Only the first entry's DanGroup is compared, which fits the list view, since it passes
        // one group per card.
        if (mData[0].DanGroup == nodData.DanGroup)
        {
            NowDanSprite.SetActive(true);
        }
        else
        {
            NowDanSprite.SetActive(false);
        }

        DanSprite.load(mData[0].Icon);
        // The background path is built from the group number; for example, group 2 loads
        // "SummitPVPNet/summit_dan_2".
        BGTexture.load("SummitPVPNet/summit_dan_" + mData[0].DanGroup);
        for (int i = 0; i < maxLittleCount; i++)
        {
            // Rows that have a matching entry are shown and filled, and the rest are hidden; for
            // example, with two entries the third row is hidden.
            if (i < mData.Count)
            {
                widget[i].SetActive(true);
                if (i == 0)
                {
                    LittleDanLabel[i].text = "I";
                }

                if (i == 1)
                {
                    LittleDanLabel[i].text = "II";
                }

                if (i == 2)
                {
                    LittleDanLabel[i].text = "III";
                }
                // The win text is the localized "Summit_DanMinWin" string filled with that entry's
                // WinCount.
                WinLabel[i].text = Lang.get("Summit_DanMinWin", mData[i].WinCount);
            }
            else
            {
                widget[i].SetActive(false);
            }
        }
    }

    public void SetData(List<SummitDansCfg> data)
    {
        // InitItem reads mData[0] at once, so the list must hold at least one entry.
        mData = data;
        InitItem();
    }
}
