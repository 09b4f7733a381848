/*
 * Shows lottery role models through an offscreen camera. Awake points the camera at a temporary
 * render texture and displays it on a UI texture. addRole spawns each model under the
 * stand-position root, and each finished load re-lays out the spawned roles by how many there are.
 * OnDestroy hands the render texture back, and dispose tears down the models.
 */
using UnityEngine;
using System.Collections.Generic;

public class LotteryRoleModelView : MonoBehaviour
{
    public Transform mTransform;
    public Camera roleCamera;
    public UITexture roleTex;
    public Transform posRoot;
    public List<ShowRoleEx> roles;

    private UIGrid grid;
    /// <summary>
    /// Spot for a single role. Inside addRole's load callback, the parameter of the same name hides
    /// this field.
    /// </summary>
    private Vector3 vec = new Vector3(0f, 0f, 1f);
    private Vector3[] vec2 = new Vector3[] { new Vector3(-0.7f, 0f), new Vector3(0.7f, 0f) };
    /// <summary>
    /// Slots for three or more roles, taken in list order. The later entries sit lower and at
    /// negative z.
    /// </summary>
    private Vector3[] vec3 = new Vector3[] {
        new Vector3(-0.9f, 0f),
        new Vector3(0.4f, 0f),
        new Vector3(1.8f, 0f),
        new Vector3(-0.2f, -0.5f, -1f),
        new Vector3(1.1f, -0.5f, -1f),
        new Vector3(-2.3f, 0f),
        new Vector3(3.2f, 0f),
        new Vector3(-1.6f, -0.5f, -1f),
        new Vector3(2.5f, -0.5f, -1f),
        new Vector3(0.4f, -1.2f, -2f)
    };

    void Awake()
    {
        mTransform = transform;
        roleCamera = mTransform.Find("guard3DView/RoleCamera").GetComponent<Camera>();
        roleTex = mTransform.Find("RoleTex").GetComponent<UITexture>();
        posRoot = mTransform.Find("guard3DView/StandPosRoot");
        // The camera renders into a screen-sized temporary texture; it is handed back in OnDestroy.
        roleCamera.targetTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 8, RenderTextureFormat.ARGB32);
        roleCamera.targetTexture.filterMode = FilterMode.Point;
        roles = new List<ShowRoleEx>();
        grid = posRoot.gameObject.GetComponent<UIGrid>();
        initScene();
    }

    void initScene()
    {
        roleTex.mainTexture = roleCamera.targetTexture;
    }

    public GameObject addRole(string sid, Vector3 vec)
    {
        // A missing config logs an error, shows a small tip with the same text and returns null,
        // so callers must check the result. An empty model resource name is filled with a fallback
        // on the shared config entry itself, so later lookups of that sid see it too.
        if (GameConfig.get<RoleConfig>(sid) != null)
        {
            if (string.IsNullOrEmpty(GameConfig.get<RoleConfig>(sid).modelResName))
                GameConfig.get<RoleConfig>(sid).modelResName = "1008";
        }
        else
        {
            Log.error("roleId:" + sid + Lang.get("tips_roleNotExist"));
            GlobalEvent.dispatch(eEventName.SmallTipsShow, "roleId:" + sid + Lang.get("tips_roleNotExist"), Vector3.zero);
            return null;
        }

        // The callback puts the role at the requested position and names its loaded asset by sid.
        // updataRolePos then reassigns every listed role's position from the count, so with one or
        // more roles listed the passed position is replaced.
        ShowRoleEx role = ShowRoleEx.Create(GameConfig.get<RoleConfig>(sid), posRoot,
            delegate(ShowRoleEx showRole)
            {
                showRole.transform.localPosition = vec;
                showRole.LoadedAssets.name = sid;
                updataRolePos();
            }
        );
        roles.Add(role);
        return role.gameObject;
    }

    public void OnDestroy()
    {
        if (roleCamera.targetTexture != null)
            RenderTexture.ReleaseTemporary(roleCamera.targetTexture);
    }

    private void updataRolePos()
    {
        // For example, two roles go to x = -0.7 and 0.7, and four roles take the first four
        // entries of vec3.
        if (roles.Count == 1)
        {
            roles[0].transform.localPosition = vec;
        }
        else if (roles.Count == 2)
        {
            for (int i = 0; i < roles.Count; i++)
            {
                roles[i].transform.localPosition = vec2[i];
            }
        }
        else if (roles.Count >= 3)
        {
            for (int i = 0; i < roles.Count; i++)
            {
                roles[i].transform.localPosition = vec3[i];
            }
        }
    }

    public void setRoleShowStatus(string sid, bool isShow)
    {
        // Only the first role whose RoleSid matches is shown or hidden.
        for (int i = 0, cnt = roles.Count; i < cnt; i++)
        {
            if (roles[i].RoleSid == sid)
            {
                roles[i].gameObject.SetActive(isShow);
                return;
            }
        }
    }

    public void dispose()
    {
        // Disposes the models and empties the list. The render texture is kept until OnDestroy.
        foreach (ShowRoleEx role in roles)
        {
            role.Dispose();
        }
        roles.Clear();
    }
}
