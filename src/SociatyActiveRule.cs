/*
 * Shows a list of rule strings. Init sets the localized title and reads the activeRules array from
 * the config entry keyed "1". It clones the template item under the table once per rule, then lays
 * the table out. The close button closes the view.
 */
using UnityEngine;

public class SociatyActiveRule : BaseViewWidgets
{

    Transform mtrans;
    UITable mTable;
    GameObject mItem;
    FUIButton mCloseBtn;
    FUILabel mTittle;

    protected override void Awake()
    {
        base.Awake();
        this.mtrans = base.transform;

        mTable = mtrans.Find("Content/scroll/grid").GetComponent<UITable>();
        mItem = mtrans.Find("Content/item").gameObject;
        mCloseBtn = mtrans.Find("Content/close").GetComponent<FUIButton>();
        mTittle = mtrans.Find("Content/tittleBg/tittle").GetComponent<FUILabel>();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = (go) =>
        {
            this.Close();
        };
    }

    public override void Init()
    {
        base.Init();

        mTittle.text = Lang.get("Army_activeRuleTittle");

        SociatyBaseConfig conf = GameConfig.get<SociatyBaseConfig>("1");
        // Returns with only the title set, and no rows, if the config entry or its rule array is
        // missing.
        if (conf == null || conf.activeRules == null) return;

		for (int i = 0; i < conf.activeRules.Length; i++) {
			Transform tf = NGUITools.AddChild(mTable.gameObject, mItem).transform;
			tf.gameObject.SetActive(true);
			
			tf.GetComponent<FUILabel>().text = conf.activeRules[i];
		}
        // Runs once after all rows are added, so the table lays out the whole list in one pass.
        mTable.Reposition();

    }
}
