/*
 * Shows one title's bonuses as a list: SetData stores the config and rebuilds the grid, cloning
 * the hidden item template once for affinity and once per property pair.
 */
using UnityEngine;

public class TitleTipsView : BaseView {

    Transform mContent;
    FUILabel mTitle;
    UIGrid mGrid;
    GameObject mItem;
    FUILabel mTips2;
    TitleConfig con;

    protected override void Awake()
    {
        base.Awake();
        mContent = this.transform.Find("Content");
        mTitle = mContent.Find("title").GetComponent<FUILabel>();
        mTips2 = mContent.Find("tips2").GetComponent<FUILabel>();
        mGrid = mContent.Find("grid").GetComponent<UIGrid>();
        mItem = mContent.Find("item").gameObject;
    }

    public void SetData(TitleConfig _con)
    {
        con = _con;
        InitData();
    }

    private void InitData()
    {
        mTitle.setText(con.name);
        mTips2.setText(Lang.get("Achieve_tips13"));
        // Old rows are removed first so each SetData starts from an empty grid.
        Utils.clearChild(mGrid.transform);
        // The affinity row appears only when liking is non-empty and parses above zero.
        if (string.IsNullOrEmpty(con.liking) == false && con.liking.ToDouble() > 0)
        {
            GameObject item = NGUITools.AddChild(mGrid.gameObject,mItem);
            item.SetActive(true);
            item.GetComponent<FUILabel>().setText("[EFDF9E]" + Lang.get("Achieve_tips16") + "[-]   [4ADD06]+" + con.liking + "[-]");
        }
        if (con.props != null)
        {
            for (int i = 0; i < con.props.Length; i++)
            {
                GameObject item = NGUITools.AddChild(mGrid.gameObject, mItem);
                item.SetActive(true);
                // Property names are localized with the RoleProp_ prefix plus the key, while the
                // value is shown as stored, so "5%" appears as +5%.
                item.GetComponent<FUILabel>().setText("[EFDF9E]" + Lang.get("RoleProp_" + con.props[i][0]) + "[-]   [4ADD06]+" + con.props[i][1] + "[-]");
            }
            mGrid.Reposition();
        }
    }
}
