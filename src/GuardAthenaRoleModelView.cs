/*
 * Renders the Guard Athena 3D stage into a UITexture through a camera that draws to a screen-sized
 * temporary RenderTexture. Athena is placed on Start. LoadRole then places the cached battle roles
 * and the current stage's enemies by range type into a 3x3 grid of offsets, and AddWinRoles lays
 * out up to five roles for victory. Own roles and Athena take handles from an AsyncCombiner whose
 * completion call dispatches GuardAthenaInitComplete. Enemies walk in from the right, and the
 * first finished move after each load dispatches EnenyMoveComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuardAthenaRoleModelView : BaseViewWidgets
{
    public Transform mTransform;
    public Camera roleCamera;
    public UITexture roleTex;
    public Transform posRoot;

    /// <summary>
    /// Athena is kept out of this list, so DisposeRole leaves her model in place.
    /// </summary>
    public List<ShowRoleEx> roles;
    ShowRoleEx guardAthena;
    AsyncCombiner AssetsSync;
    public bool IsFirst = true;

    /// <summary>
    /// Rows are range types (near, middle, far) and columns are slots: column 0 is the centre, and
    /// columns 1 and 2 are the flanking slots used when a row has two units. Each own row steps 1.2
    /// further left on x.
    /// </summary>
    private Vector3[,] rolePosArr = new Vector3[,]
    {
        {new Vector3(0, -0.5f, 0), new Vector3(0, -1.2f, -1), new Vector3(0, 0.2f, 1) },
        {new Vector3(-1.2f,-0.5f, 0), new Vector3(-1.2f, -1.2f, -1), new Vector3(-1.2f, 0.25f, 1) },
        {new Vector3(-2.4f, -0.5f, 0 ), new Vector3(-2.4f, -1.2f, -1), new Vector3(-2.4f, 0.2f, 1) }
    };

    /// <summary>
    /// Victory slots, indexed by the role's position in the cached list.
    /// </summary>
    private Vector3[] roleWinPosArr = new Vector3[]
    {
        new Vector3(0,-1.45f,-5.16f),new Vector3(-2.78f,-0.52f,-1), new Vector3(2.78f ,-0.52f,-1),
        new Vector3(-1.88f,0.56f,5),new Vector3(1.88f ,0.56f,0)
    };

    /// <summary>
    /// Enemy rows step right on x, mirroring rolePosArr. Here column 1 is the upper flank and
    /// column 2 the lower one.
    /// </summary>
    private Vector3[,] enemyPosArr = new Vector3[,]
    {
        { new Vector3(0, -0.5f, 0 ), new Vector3(0, 0.5f, 1), new Vector3(0, -1.2f , -1) },
        { new Vector3(1, -0.5f, 0 ), new Vector3(1.2f, 0.2f, 1),new Vector3(1.2f, -1.2f, -1) },
        { new Vector3(2.4f, -0.5f, 0 ), new Vector3(2.4f, 0.66f, 1), new Vector3(2.4f, -1.2f, -1) }
    };

    public override void Init()
    {
        base.Init();
        mTransform = transform;
        roleCamera = mTransform.Find("guard3DView/RoleCamera").GetComponent<Camera>();
        roleTex = mTransform.Find("RoleTex").GetComponent<UITexture>();

        posRoot = mTransform.Find("guard3DView/StandPosRoot");

        // 8 is the depth buffer bit count. The texture is released in OnDestroy.
        roleCamera.targetTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 8);
        roleCamera.targetTexture.filterMode = FilterMode.Point;

        roles = new List<ShowRoleEx>();
        AssetsSync = new AsyncCombiner();
        AssetsSync.AddCompletionCall(assetsSyncComplete);

        InitScene();
        
    }

    protected override void Start()
    {
        base.Start();
        // Type 0 marks Athena, which is placed directly at the origin of StandPosMy.
        StartCoroutine(AddRole(GuardAthenaModel.ATHENA_SID, 0, "StandPosMy", Vector3.zero, AssetsSync.CreateAsyncHandle()));
    }

    void assetsSyncComplete()
    {
        GlobalEvent.dispatchAsync(eEventName.GuardAthenaInitComplete);
    }

    public void SetEnemyIsShow(bool _isShow)
    {
        posRoot.Find("enemyPos").gameObject.SetActive(_isShow);
    }

    public void GuardAthenaDie()
    {
        if (guardAthena != null)
            guardAthena.Play("death");
    }

    void InitScene()
    {
        GlobalEvent.add(eShowRoleEvent.MoveToComplete, OnRoleMoveFinish);
        roleTex.mainTexture = roleCamera.targetTexture;
    }

    void OnRoleMoveFinish(params object[] pars)
    {
        // IsFirst is set again at the start of each InitRole, so only the first MoveToComplete per
        // load becomes an EnenyMoveComplete.
        if (IsFirst)
        {
            GlobalEvent.dispatch(eGuardAthenaEvent.EnenyMoveComplete);
            IsFirst = false;
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        roleTex.mainTexture = null;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        RenderTexture.ReleaseTemporary(roleCamera.targetTexture);
        DisposeRole();
        GlobalEvent.remove(eShowRoleEvent.MoveToComplete, OnRoleMoveFinish);
    }

    void DisposeRole()
    {
        for (int i = 0; i < roles.Count; i++)
        {
            roles[i].Dispose();
        }
        roles.Clear();
    }

    public void Rest()
    {
        DisposeRole();
        SetAthenaPos(Vector3.one);
    }

    public void LoadRole(bool myRole = true, bool enemy = true)
    {
        if (this)
        {
            StartCoroutine(InitRole(myRole, enemy));
        }
    }

    IEnumerator InitRole(bool myRole = true, bool enemy = true)
    {
        IsFirst = true;
        if (myRole)
        {
            List<string> nearList = new List<string>();
            List<string> middleList = new List<string>();
            List<string> farList = new List<string>();
            List<global::RoleData> roleList = GuardAthenaModel.inst.GetCacheBattleRoles();
            if (roleList.Count > 0)
            {
                for (int i = 0; i < roleList.Count; i++)
                {
                    // Roles are grouped by baseData.types[3]: 1 near, 2 middle, 3 far, and any
                    // other value is ignored. Each row keeps at most three roles, in cached order.
                    int type = roleList[i].baseData.types[3];
                    switch (type)
                    {
                        case 1:
                            if (nearList.Count < 3)
                            nearList.Add(roleList[i].Sid);
                            break;
                        case 2:
                            if(middleList.Count < 3)
                            middleList.Add(roleList[i].Sid);
                            break;
                        case 3:
                            if(farList.Count < 3)
                            farList.Add(roleList[i].Sid);
                            break;
                    }
                }
                RoleStandRule(1, nearList, true, true);
                RoleStandRule(2, middleList, true, true);
                RoleStandRule(3, farList, true, true);
            }

        }

        // Yielding a plain value waits one frame before enemies are added.
        yield return 2;
        if (enemy)
        {
            List<string> middleList = new List<string>();
            List<string> farList = new List<string>();
            List<string> nearList = new List<string>();

            // Enemy lists are not capped here, since RoleStandRule places only the first three per
            // row. Enemies pass sync false, so they take no combiner handles.
            List<global::RoleData> enemyList = GuardAthenaModel.inst.GetCurrentBountData().EmemyInfo.EnemyList;
            for (int i = 0; i < enemyList.Count; i++)
            {

                int type = enemyList[i].baseData.types[3];
                switch (type)
                {
                    case 1:
                        nearList.Add(enemyList[i].Sid);
                        break;
                    case 2:
                        middleList.Add(enemyList[i].Sid);
                        break;
                    case 3:
                        farList.Add(enemyList[i].Sid);
                        break;
                }
            }
            RoleStandRule(1, nearList, false, false);
            RoleStandRule(2, middleList, false, false);
            RoleStandRule(3, farList, false, false);
        }
    }

    void RoleStandRule(int _type, List<string> _arr, bool isRole = true, bool sync = false)
    {
        Vector3 pos = Vector3.zero;

        // The row is _type - 1. For example, two middle own roles go to rolePosArr[1,1]
        // (-1.2,-1.2,-1) and rolePosArr[1,2] (-1.2,0.25,1).
        Vector3[,] posArr = isRole ? rolePosArr : enemyPosArr;
        string posName = isRole ? "rolePos" : "enemyPos";
        int posType = isRole ? 1 : 2;
        // One unit takes the middle slot, two use the side slots, three or more fill all three
        // slots; an empty list places nobody.
        if (_arr.Count == 1)
        {
            switch (_type)
            {
                case 1:
                    pos = posArr[0, 0];
                    break;
                case 2:
                    pos = posArr[1, 0];
                    break;
                case 3:
                    pos = posArr[2, 0];
                    break;
            }

            StartCoroutine(AddRole(_arr[0], posType,posName, pos, sync ? AssetsSync.CreateAsyncHandle() : null));

        }
        else if (_arr.Count == 2)
        {
            for (int i = 0; i < _arr.Count; i++)
            {
                switch (_type)
                {
                    case 1:
                        pos = posArr[0, i + 1];
                        break;
                    case 2:
                        pos = posArr[1, i + 1];
                        break;
                    case 3:
                        pos = posArr[2, i + 1];
                        break;
                }

                StartCoroutine(AddRole(_arr[i], posType, posName, pos, sync ? AssetsSync.CreateAsyncHandle() : null));
            }

        }
        else if (_arr.Count >= 3)
        {
            for (int i = 0; i < 3; i++)
            {
                switch (_type)
                {
                    case 1:
                        pos = posArr[0, i];
                        break;
                    case 2:
                        pos = posArr[1, i];
                        break;
                    case 3:
                        pos = posArr[2, i];
                        break;
                }

                StartCoroutine(AddRole(_arr[i], posType,posName, pos, sync ? AssetsSync.CreateAsyncHandle() : null));
            }
        }

    }

    /// <summary>
    /// _type 0 is Athena, 1 an own role and 2 an enemy. Final placement happens in the create
    /// callback, which also finishes the handle.
    /// </summary>
    IEnumerator AddRole(string sid, int _type, string posStr,Vector3 vec,AsyncCombiner.AsyncHandle asyncHandler)
    {
        Transform standPos = posRoot.Find(posStr);
        if (GameConfig.get<RoleConfig>(sid) != null)
        {
            if (string.IsNullOrEmpty(GameConfig.get<RoleConfig>(sid).modelResName))
            {
                // Assigns a fallback model name on the shared config entry when none is set.
                GameConfig.get<RoleConfig>(sid).modelResName = "1008";//如果model为空,则显示打火石
            }
        }
        else
        {
            // When no config exists, an error is logged and a tip shown, then the coroutine waits
            // one frame before continuing.
            Log.error("roleId:" + sid + Lang.get("tips_roleNotExist"));

            GlobalEvent.dispatch(eEventName.SmallTipsShow, "roleId:" + sid + Lang.get("tips_roleNotExist"), Vector3.zero);
            yield return 1;
        }

        ShowRoleEx _ex =ShowRoleEx.Create(GameConfig.get<RoleConfig>(sid), standPos, (ShowRoleEx showRole) =>
          {
            if (_type == 0)
            {
                showRole.transform.localPosition = vec;
            }
             if (_type == 2)
            {
                // Enemies start at x = 10 inside their stand node and move to their slot's x over
                // 1 second.
                showRole.transform.localPosition = new Vector3(10,vec.y,vec.z);
                showRole.MoveTo(vec.x, true, 1f, false);
            }
            else if (_type == 1)
            {
                showRole.transform.localPosition = vec;
            }
            if (asyncHandler != null)
                asyncHandler.Finish();
          });
        _ex.transform.localScale = Vector3.one;
        // Own roles are positioned right after creation as well as in the callback.
        if (_type == 1)
        {
            _ex.transform.localPosition = vec;
        }


        if (_type == 0)
        {
            guardAthena = _ex;
            guardAthena.transform.localPosition = vec;
        }
        if(!sid.Equals(GuardAthenaModel.ATHENA_SID))
            roles.Add(_ex);
    }

    void RoleStandWin(int id, string sid)
    {
        string posStr = "winRolePos";
        // Only the first five list positions have victory slots; later roles are not shown.
        if (id < 5)
            StartCoroutine(AddRole(sid, 1,posStr, roleWinPosArr[id], AssetsSync.CreateAsyncHandle()));
    }

    public void AddWinRoles()
    {
        DisposeRole();
        SetAthenaPos(Vector3.zero);
        List<RoleData> informationList =  GuardAthenaModel.inst.GetCacheBattleRoles();
        if (informationList.Count > 0)
        {
            for (int i = 0; i < informationList.Count; i++)
            {
                if (informationList[i] != null)
                {
                    RoleStandWin(i, informationList[i].Sid);
                }
            }
        }



    }

    /// <summary>
    /// Any non-zero argument moves StandPosMy to the fixed offset (-8.55, -4). Zero recentres only
    /// x and keeps y. Rest passes Vector3.one and AddWinRoles passes Vector3.zero.
    /// </summary>
    void SetAthenaPos(Vector3 pos)
    {
        var standPos = posRoot.Find("StandPosMy");
        if (pos != Vector3.zero)
            standPos.localPosition = new Vector3(-8.55f,-4f,standPos.localPosition.z);
        else
            standPos.localPosition = new Vector3(0, standPos.localPosition.y, standPos.localPosition.z);

    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public void DoHideRole(bool isHide = true)
    {
        // Hides or shows the whole rendered stage by toggling the texture's object.
        roleTex.gameObject.SetActive(!isHide);
    }

}
