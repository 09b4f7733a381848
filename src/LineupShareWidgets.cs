/*
 * Builds a shareable picture of the player's main battle lineup. Awake routes a dedicated camera
 * into a RenderTexture shown on ShowTex. Start computes the capture rectangle, places role models
 * under the RoleRoot slots with their names under the matching info slots, and writes the summed
 * fighting value to a label. Sharing captures that rectangle of the screen and passes it to Save
 * with a message built from the player info and that label's text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LineupShareWidgets : ShareWidgets
{
    private Transform mTrans;
    private Transform m3dRoot;
    private Transform m2dRoot;
    private Transform mRoleRoot;
    private FUITexture mShowTex;
    private FUILabel mFightValue;

    private Rect mRect;//裁切范围
    private Camera mRoleCamera;
    private RenderTexture mRenderTex;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        Transform content = mTrans.Find("Content");
        m3dRoot = content.Find("3dRoot");
        m2dRoot = content.Find("2dRoot");
        mShowTex = find<FUITexture>(m2dRoot, "ShowTex");
        mFightValue = find<FUILabel>(m2dRoot, "FightValue/Label");

        mRoleRoot = m3dRoot.Find("RoleRoot");
        mRoleCamera = find<Camera>(m3dRoot, "camera");
        mRenderTex = new RenderTexture(mShowTex.width, mShowTex.height, 2);
        mRoleCamera.targetTexture = mRenderTex;
        mShowTex.mainTexture = mRenderTex;
        // The float cast keeps the fraction: a 400 by 300 texture gives 1.333 instead of the
        // integer 1.
        mRoleCamera.aspect = mShowTex.width / (float)mShowTex.height;
    }

    protected override void OnDestroy()
    {
        if (mRenderTex != null)
        {
            // The camera is detached before the texture is released and destroyed so it no longer
            // renders into a freed target.
            if (mRoleCamera != null)
                mRoleCamera.targetTexture = null;
            mRenderTex.Release();
            Destroy(mRenderTex);
            mRenderTex = null;
        }
        base.OnDestroy();
    }

    protected override void Start()
    {
        base.Start();
        RectInit();
        InitView();
    }

    void InitView()
    {
        CreatAllRole();
    }

    void CreatAllRole()
    {
        int fightValue = 0;
        Transform tempTran = mRoleRoot.transform;
        int count = tempTran.childCount;
        List<RoleData> roleList = UserInfoModel.inst.GetMainBattleRoles();
        if (roleList != null && roleList.Count > 0)
        {

            // Sorted by types[3], then by hate; slot placement below follows this order.
            roleList = roleList.OrderBy(q => q.baseData.types[3]).ThenBy(q => q.baseData.hate).ToList();
            if (roleList.Count <= 3)
            {
                for (var i = 0; i < roleList.Count; i++)
                {
                    if (i > count)
                    {
                        break;
                    }
                    // Only roles that reach CreateRole add to the total, so the label matches the
                    // models shown.
                    fightValue += roleList[i].Fighting;
                    
                    // With three or fewer roles the first goes to slot 2, the second to slot 1 and
                    // the third to slot 3; e.g. two roles fill slots 2 and 1. Larger lineups use
                    // slot i directly and stop once i reaches the slot count.
                    if(i == 0)
                        CreateRole(roleList[i],2);
                    else if(i == 1)
                        CreateRole(roleList[i],1);
                    else
                        CreateRole(roleList[i],3);
                }
            }
            else
            {
                for (var i = 0; i < roleList.Count; i++)
                {
                    if (i >= count)
                    {
                        break;
                    }
                    fightValue += roleList[i].Fighting;
                    CreateRole(roleList[i],i);
                }
            }

        }

        mFightValue.text = fightValue.ToString();

        mShowTex.gameObject.SetActive(true);

    }

    void CreateRole(RoleData data, int index, CallBack<ShowRoleEx> call = null)
    {
        RoleConfig baseData = data.baseData;
        if (baseData == null)
            baseData = GameConfig.get<RoleConfig>(data.Sid);
        // index picks the same child position under RoleRoot for the model and under info for the
        // name, so both hierarchies need matching slot order.
        Transform fatherTran = mRoleRoot.transform.GetChild(index);
        Transform leftShowTran = m2dRoot.transform.Find("info").GetChild(index);

        ShowRoleEx sr = ShowRoleEx.Create(baseData, fatherTran,
            (ex) =>
            {
                if (null != call)
                    call(ex);
            });

        ShowRoleMsg(leftShowTran, data);
    }

    void ShowRoleMsg(Transform t, RoleData data)
    {
        Transform left = t.GetChild(0);

        Transform down = left.Find("down");
        FUILabel name = find<FUILabel>(down, "Name");
        name.text = data.GetName();
        GameUtils.SetFUILabelPropByStage1(data.Stage, name);

    }

    void RectInit()
    {
        Camera cameraUI = find<Camera>(Main.inst.UI_NGUIRoot.transform, "Camera");
        Vector3 posLeftDown = mShowTex.transform.Find("LeftDown").position;
        Vector3 posRightTop = mShowTex.transform.Find("RightTop").position;
        posLeftDown = cameraUI.WorldToScreenPoint(posLeftDown);
        posRightTop = cameraUI.WorldToScreenPoint(posRightTop);
        // Marker positions become screen pixels; e.g. LeftDown at (100, 50) and RightTop at (500,
        // 350) give a rect at (100, 50) sized 400 by 300.
        mRect = new Rect(posLeftDown.x, posLeftDown.y, posRightTop.x - posLeftDown.x, posRightTop.y - posLeftDown.y);
    }

    protected override void onClickShare(GameObject go)
    {
        base.onClickShare(go);
        StartCoroutine(Utils.CutScreen(mRect, (tex2d)=>
        {
            Save(tex2d, 0, Lang.get("share_msg_Title"),
                Lang.get("share_msg_PlayerInfo", UserInfoModel.inst.Nickname, UserInfoModel.inst.Uid, UserInfoModel.inst.ServerName, mFightValue.text));
        }));
    }
}
