/*
 * Lists the current role's stage bonus attributes as rows cloned from a hidden template. Each row
 * is coloured highlighted or plain by how many entries GetHasEquiped returns. UpdateData rebuilds
 * the grid each time and records the last highlighted row in SqTip1 and SqTip2. Clicking the mask
 * calls the onClick callback set by the owner.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroRoleSqFjSx : BaseViewWidgets
{
    private Transform mTrans;
    private GameObject mScrollContent;
    private GameObject mSXContent;
    private UIScrollView mScrollView;
    private UIGrid mGrid;
    private RoleData mRoleData;
    private RoleConfig mRoleConfig;
    private int mProductOrder;
    public CallBack<GameObject> onClick;
    private string sqTip1;
    private string sqTip2;
    public string SqTip1
    {
        get { return sqTip1; }
    }
    public string SqTip2
    {
        get { return sqTip2; }
    }
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mScrollContent = mTrans.Find("ScrollContent").gameObject;
        mSXContent = mScrollContent.transform.Find("SXContent").gameObject;
        mScrollView = Utils.FindObj<UIScrollView>(mScrollContent.transform, "Scroll View");
        mGrid = Utils.FindObj<UIGrid>(mScrollView.transform, "Grid");
        CloseCallBack = onClick;
    }


    protected override void Start()
    {
        GameObject maskGo = transform.Find("Mask").gameObject;
        BoxCollider boxCollider = maskGo.GetComponent<BoxCollider>();
        // The mask collider is sized to the widget so that clicks anywhere on it reach the
        // handler.
        boxCollider.size = maskGo.GetComponent<UIWidget>().localSize;
        UIEventListener.Get(maskGo).onClick = (go) =>
        {
            if (onClick != null) onClick(null);
        };
    }

    public void UpdateData()
    {
        mRoleData = HeroRoleModel.inst.mRoleData;
        mRoleConfig = HeroRoleModel.inst.m_currentRoleConfig;
        // The number before the first '-' of the role's stage sprite name.
        mProductOrder = GameUtils.GetRoleStageSpriteName(mRoleData).Split('-')[0].ToInt();
        List<string> equipData = null;
        if (mRoleData != null)
        {
            equipData = mRoleData.GetHasEquiped();
        }

        int stage = 1;
        if (mRoleData != null)
        {
            stage = mRoleData.Stage;
        }
        // The bonus config key is the role config Sid followed by the stage formatted by
        // getNumZeroFill to width 2; the stage is 1 when there is no role data.
        RoleEquipAddProp roleEquipAddProp = GameConfig.get<RoleEquipAddProp>(mRoleConfig.Sid + Utils.getNumZeroFill(stage, 2));
        Utils.clearChild(mGrid.transform);
        SetSqTip("","");
        // j counts highlighted rows. With three equipped entries, rows 1 and 2 are highlighted and
        // the rest plain, so there is always one fewer highlight than entries.
        int j = 1;
        for (int i = 1; i <= roleEquipAddProp.Length(); i++)
        {
            GameObject obj = GetItem(i - 1);
            UILabel name = Utils.FindObj<UILabel>(obj.transform, "Name");
            UILabel info = Utils.FindObj<UILabel>(obj.transform, "Info");
            if (equipData != null && equipData.Count > 0 && j < equipData.Count)
            {
                j++;
                // Each highlighted row overwrites the tip, so the last one remains.
                SetSqTip(roleEquipAddProp.Name(i + 1),roleEquipAddProp.PropString(i + 1));
                name.text = "[2A930C]" + roleEquipAddProp.Name(i + 1) + "[-]";
                info.text = "[2A930C]" + roleEquipAddProp.PropString(i + 1) + "[-]";
            }
            else
            {
                name.text = "[5F310E]" + roleEquipAddProp.Name(i + 1) + "[-]" ;
                info.text = "[5F310E]" + roleEquipAddProp.PropString(i + 1) + "[-]";
            }
        }
    }

    private void SetSqTip(string tip1,string tip2)
    {
        sqTip1 = tip1;
        sqTip2 = tip2;
    }
    private GameObject GetItem(int index)
    {
        GameObject item = Instantiate(mSXContent);
        item.transform.parent = mGrid.gameObject.transform;
        item.SetActive(true);
        // Rows are spaced 30 units downward; for example, index 2 sits at y -60.
        item.transform.localPosition = new Vector3(0, index * -30, 0);
        item.transform.localScale = Vector3.one;
        return item;
    }


    public void Dispose()
    {
    }
}
