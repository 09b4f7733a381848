/*
 * A bag item widget: Init stores an item config and optional player data, then fills whichever of
 * the icon, count and name views are present, while onClick dispatches a common Click event that
 * carries this widget.
 */
using UnityEngine;

//==========BoxItem===============
/// <summary>
/// 背包物品
/// </summary>
public class BoxItemWidgets : BaseViewWidgets
{
    public FUITexture UI_Icon;
    public FUILabel UI_Count;
    public FUILabel UI_Name;

    protected ItemData mData;
    protected ItemConfig mDB;

    public virtual ItemData Data
    {
        get
        {
            return mData;
        }
    }

    public virtual ItemConfig DB
    {
        get
        {
            return mDB;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // The icon and button are read from this same object, while the count label sits in a
        // child at "Content/Count".
        UI_Icon = GetComponent<FUITexture>();
        UI_Count = find<FUILabel>("Content/Count");

        FUIButton btn = GetComponent<FUIButton>();
    }

    private void onClick(GameObject go)
    {
        DispatchEvent(eCommonEvent.Click, this);
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    public virtual void Init(ItemConfig db, ItemData data = null)
    {
        mData = data;
        mDB = db;

        if (mData != null || mDB != null)
        {
            if (UI_Icon != null)
                UI_Icon.load(mDB.icon);

            if (UI_Count != null)
            {
                // Without player data the count reads "0", so a config-only item still shows a
                // number.
                UI_Count.text = (mData == null ? "0" : mData.count.ToString());
            }

            if (UI_Name != null)
                UI_Name.text = mDB.name;
        }
    }
}
