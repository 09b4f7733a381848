/*
 * Shows a rank-up popup. Awake looks up the from, to and value labels, the item root and the OK
 * button by fixed child paths, and makes a click on Mask close the popup. Start makes the OK
 * button close it too. OnIniteData fills the three labels, passes _num of rmb to
 * UserInfoModel.AddMoneyByType, and spawns a CommonItem under the item root that shows that
 * amount.
 */
using System.Linq;
using UnityEngine;

public class ArenaRankUp : BaseViewWidgets
{
    private UILabel m_line_0_frome;
    private UILabel m_line_0_to;
    private UILabel m_line_1_value;
    private Transform mItemRoot;
    private FUIButton m_okBtn;
    private Transform m_Transform;

    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;
        m_line_0_frome = m_Transform.Find("Content/list/0/from").GetComponent<UILabel>();
        m_line_0_to = m_Transform.Find("Content/list/0/to").GetComponent<UILabel>();
        m_line_1_value = m_Transform.Find("Content/list/1/value").GetComponent<UILabel>();
        mItemRoot = m_Transform.Find("Content/list/2/itemRoot");
        m_okBtn=m_Transform.Find("Content/BtnOk").GetComponent<FUIButton>();

        UIEventListener.Get(m_Transform.Find("Mask").gameObject).onClick = (go) =>
        {
            Close();
        };

        // The tip node is hidden during setup, so it stays hidden unless other code turns it back
        // on.
        m_Transform.Find("Content/tip").gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        m_okBtn.OnClickCallback = (_go) =>
        {
            Close();
        };
    }

    public void OnIniteData(int _from, int _to,int _value,long _num)
    {
        m_line_0_frome.text = _from.ToString();
        m_line_0_to.text = _to.ToString();
        m_line_1_value.text = _value.ToString();

        // Every call makes its own AddMoneyByType call, so calling this twice for one rank-up
        // credits the amount twice.
        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, _num);
        var widget = GetWidgets<CommonItem>(RootView.ViewInfo.DicGet("CommonItem"), mItemRoot);
        widget.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, _num, true, 1) { C_IsClick = true, C_Size = 0.7f });

    }
    void CheckShareArena()
    {
    }
}
