/*
 * Shows floating fight tips by cloning a hidden template item into the animation container.
 */
using UnityEngine;

public class FightTipsView : BaseView
{
    public ViewInfoWidgets UI_ItemTemplate;
    public Transform UI_ItemContainer;
    protected override void Awake()
    {
        base.Awake();
        UI_ItemContainer = ViewInfo.UI_AnimContent.transform;
        UI_ItemTemplate = transform.Find("Info").GetComponent<ViewInfoWidgets>();
        // The template stays hidden; only its clones from getItem are shown.
        UI_ItemTemplate.gameObject.SetActive(false);
    }

    protected override void OnShow()
    {
        base.OnShow();

        ShowTips(ShowArgs);
    }


    FightTipsItem getItem()
    {
        FightTipsItem item = GetWidgets<FightTipsItem>(UI_ItemTemplate.transform);
        Utils.setParent(item.transform,UI_ItemContainer);
        item.gameObject.SetActive(true);
        return item;
    }

    /// <summary>
    /// With one argument the tip appears at the origin. With two, the second must be a Vector3
    /// position. Any other count shows nothing.
    /// </summary>
    public void ShowTips(object[] args)
    {
        if (args.Length < 0) { Log.error("参数不正确!"); return; }
        else if (args.Length == 1)
        {
            getItem().Init(args[0].ToString(), Vector3.zero);
        }
        else if (args.Length == 2)
        {
            getItem().Init(args[0].ToString(),(Vector3)args[1]);
        }
    }
}
