/*
 * Shows a notice built from config entry "1": a title, a subtitle and one label row for each item
 * config it references, laid out in a table. Awake caches the child widgets. Start reads the
 * config and wires the OK button. OnShow builds the rows from updateResConfig, which Start sets.
 */
using UnityEngine;

public class UpdateResNoticeView : BaseView
{
    private FUILabel title;
    private FUILabel smallTitle;
    private FUIButton ok;
    private Transform item;
    private UITable table;

    private UpdateResConfig updateResConfig;

    protected override void Awake()
    {
        base.Awake();
        title = transform.Find("title").GetComponent<FUILabel>();
        smallTitle = transform.Find("smallTitle").GetComponent<FUILabel>();
        ok = transform.Find("ok").GetComponent<FUIButton>();
        table = transform.Find("context/Table").GetComponent<UITable>();
        item = transform.Find("item");
    }

    protected override void Start()
    {
        base.Start();
        updateResConfig = GameConfig.get<UpdateResConfig>("1");
        title.text = updateResConfig.title;
        smallTitle.text = updateResConfig.smallTitle;

        // The notice closes first. The stored maintenance text, if there is any, is then shown as
        // the login declaration.
        ok.OnClickCallback = (arg0) =>
        {
            Close();
            if (!string.IsNullOrEmpty(LoginModel.inst.MaintainNoticeStr))
                GlobalEvent.dispatch(eEventName.LoginDeclarationShow, LoginModel.inst.MaintainNoticeStr);
        };
    }

    protected override void OnShow()
    {
		base.OnShow();
        for (var i = 0; i < updateResConfig.items.Length; i++)
        {
            UpdateResItemConfig tempItemConfig = GameConfig.get<UpdateResItemConfig>(updateResConfig.items[i]);
            // Each row is a copy of the item template, parented under the table and made active.
            GameObject gameobject = NGUITools.AddChild(table.gameObject, item.gameObject);
            gameobject.SetActive(true);

            // The label is on the template's root object, so the row itself carries the text.
            gameobject.GetComponent<FUILabel>().text = tempItemConfig.context;
        }
        // Asks the table to lay out the newly added children on its next update.
        table.repositionNow = true;
    }
}
