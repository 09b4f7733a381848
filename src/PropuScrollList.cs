/*
 * A drop-down picker over a list of buddies. InitShow fills a grid with one clickable label per
 * entry, names each row by its index and hides the pull-down panel. The open button and the
 * panel's mask both toggle that panel. Picking a row copies its text and index name onto
 * lCurValue, and CurValue turns that name back into an index into content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PropuScrollList : BaseViewWidgets
{

    /// <summary>
    /// Returns null whenever the stored index falls outside content, as it does after InitShow sets
    /// the name to "-1" and before any row is picked.
    /// </summary>
    public BuddyInfoFromServer CurValue { get 
    {
        int index = lCurValue.name.ToInt();
        if (0 <= index && index < content.Count)
        {
            return content[lCurValue.name.ToInt()];
        }
        else
        {
            return null;
        }
    } }

    public Transform nameItem;

    public FUILabel lHint;

    public FUIButton bOpen;
    public FUILabel lCurValue;

    public List<BuddyInfoFromServer> content;

    public Transform tPullPanel;
     
    public UIGrid gContentList;
    protected override void Awake()
    {
        base.Awake();

        nameItem = transform.Find("Template/UserNameItem");

        lHint = find<FUILabel>(transform,"Hint");
        bOpen = find<FUIButton>(transform, "Bg");
        lCurValue = find<FUILabel>(bOpen.transform,"Label");

        tPullPanel = bOpen.transform.Find("Bg");
        gContentList = find<UIGrid>(tPullPanel, "ScrollView/Grid");
    }
    protected override void Start()
    {
        base.Start();

        bOpen.OnClickCallback = OnClickOpen;
        // Clicking the mask runs the open button's toggle, so while the panel is open it closes
        // it.
        UIEventListener.Get(tPullPanel.Find("Mask").gameObject).onClick = (go) => 
        {
            bOpen.OnClickCallback(bOpen.gameObject);
        };
    }

    private void OnClickOpen(GameObject arg0)
    {
        tPullPanel.gameObject.SetActive(!tPullPanel.gameObject.activeSelf);
    }

    public void InitShow(List<BuddyInfoFromServer> contentList,string defaultValue)
    {
        content = contentList;
        lCurValue.text = defaultValue;
        lCurValue.name = "-1";
        // Old rows are removed first so that calling InitShow again does not stack entries.
        Utils.clearChild(gContentList.transform);
        for (int i = 0; i < content.Count; i++)
        {
            GameObject g = NGUITools.AddChild(gContentList.gameObject, nameItem.gameObject);
            // The row's name carries its index into content; OnClickItem copies it to lCurValue,
            // where CurValue reads it back.
            g.name = i.ToString();
            FUILabel nameLabel = g.GetComponent<FUILabel>();
            nameLabel.text = content[i].m_playerName;
            FUIButton btnNameItem = g.GetComponent<FUIButton>();
            btnNameItem.OnClickCallback = OnClickItem;
        }
        gContentList.repositionNow = true;
        tPullPanel.gameObject.SetActive(false);
    }

    private void OnClickItem(GameObject arg0)
    {
        UISprite s = find<UISprite>(arg0.transform,"Sprite");
        s.gameObject.SetActive(true);
        FUILabel nameLabel = arg0.GetComponent<FUILabel>();
        lCurValue.text = nameLabel.text;
        lCurValue.name = arg0.name;
        tPullPanel.gameObject.SetActive(false);
        s.gameObject.SetActive(false);
    }
}
