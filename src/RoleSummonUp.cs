/*
 * Shows a newly summoned role in two stages. InitView loads the role's show and microcosm images
 * into RoleShow, and a click there loads the 3D model at standPos and switches to RoleGet. The
 * model is seen through a camera that renders into a screen-sized temporary RenderTexture shown by
 * cTexture; Awake allocates it and OnDestroy releases it. The confirm button either runs the
 * stored callback and closes, or destroys the widget and dispatches HeroRoleShow, depending on the
 * called-hero count and the current tab.
 */
using UnityEngine;

public class RoleSummonUp : BaseViewWidgets
{	
	private GameObject RoleShow;
	private GameObject RoleGet;
	private FUITexture showTex;
    private FUITexture microcosm;
	private FUIButton showClick;
	private UILabel RoleName;
	private FUIButton sureBtn;

	private Transform standPos;
	private Camera cCamera;
	private FUITexture cTexture;

	private CallBack mCallBack;
	private string mSid;
	protected override void Awake ()
	{
		base.Awake ();
		RoleShow = Utils.FindObj<Transform> (transform, "RoleShow").gameObject;
		RoleGet = Utils.FindObj<Transform> (transform, "RoleGet").gameObject;
		showTex = Utils.FindObj<FUITexture> (transform, "RoleShow/showTex");
        microcosm = Utils.FindObj<FUITexture>(transform, "RoleShow/microcosm");
		showClick = Utils.FindObj<FUIButton>(transform, "RoleShow/click");
		sureBtn = Utils.FindObj<FUIButton>(transform, "RoleGet/Btn");
		RoleName = Utils.FindObj<UILabel>(transform, "RoleGet/RoleName");
		standPos = Utils.FindObj<Transform>(transform, "RoleGet/Camera/Pos");
		cCamera = transform.Find("RoleGet/Camera").GetComponent<Camera>();
		cTexture = transform.Find("RoleGet/Tex").GetComponent<FUITexture>();

		// Point filtering with a 16-bit depth buffer; the texture serves as both camera target and
		// UI texture, so OnDestroy releases it through cCamera.targetTexture.
		RenderTexture rt =  RenderTexture.GetTemporary(Screen.width, Screen.height, 16);
        rt.filterMode = FilterMode.Point;
		cCamera.targetTexture = rt;		
		cTexture.mainTexture = rt;		
	}

	protected override void Start ()
	{
		base.Start ();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();
		RenderTexture.ReleaseTemporary(cCamera.targetTexture);
	}
	/// <summary>
	/// Must run before any click, since it stores the sid and callback and wires both buttons.
	/// </summary>
	public void InitView (string roleId,CallBack callBack)
	{
		mSid = roleId;
		mCallBack = callBack;
		RoleConfig role = GameConfig.get<RoleConfig> (roleId);
		showTex.load (role.iconShow, () => {  
            showTex.MakePixelPerfect(); 
			role.OnMakeTransformPerfect(showTex,false);
		}, true);
        microcosm.load(GameUtils.GetRoleMicrocosmIcon(role.Sid),() => {
            microcosm.MakePixelPerfect();
        }, true);
		sureBtn.OnClickCallback = OnSureBtnClick;
		RoleName.text = GameConfig.get<RoleConfig> (roleId).name;

		// Loads the model before swapping panels, so RoleGet's camera has something to render when
		// shown.
		showClick.OnClickCallback = (GameObject Go) => {           
			LoadHero (role);
			RoleShow.SetActive (false);
			RoleGet.SetActive (true);
		};
	}

	void OnSureBtnClick(GameObject obj)
	{
		// With 4 or 5 called heroes on the SHENGYI_2 tab, a level under 10 shows a tip but the
		// callback and close still run. On other tabs the widget is destroyed and the role view
		// opened. Any other count just runs the callback and closes.
		int sendCounts = HeroRoleModel.inst.GetHasCalledHeros().Count;
		if (sendCounts == 4 || sendCounts ==5) 
		{
            if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
            {
                if (UserInfoModel.inst.Lv < 10)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_312"), Vector3.zero);
                }
				if(mCallBack!=null)
					mCallBack ();
                Close();
            }
		else
		{
		Destroy (gameObject);
		RoleData roleData = BagModel.inst.GetRoleDataBySid(mSid);

		if(roleData!=null)
		{
			// The payload holds the sid, bottom flag, tab index, position in the called-hero list
			// and that list; TryFinish runs after the dispatch.
			SyncUiEvent syncEvent = new SyncUiEvent(new object[]{
			roleData.Sid,HeroRoleModel.inst.IsShowRoleInfoBottom,
			HeroRoleModel.inst.MHeroRoleIndex,
			HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(mSid),
			HeroRoleModel.inst.GetHasCalledHeros()
			});
			GlobalEvent.dispatch(eEventName.HeroRoleShow,syncEvent);
			syncEvent.TryFinish();
				}
			}
        }
        else
		{
			if(mCallBack!=null)
				mCallBack ();
			Close();
		}
	}

	void LoadHero (RoleConfig role)
	{
		// The position is reset in the load callback and again right away if the assets already
		// exist, so either path centres the model on standPos.
		ShowRoleEx rex = ShowRoleEx.Create (role, standPos, (rexRe) => {
			rexRe.LoadedAssets.transform.localPosition = Vector3.zero;
		});
		if (rex.LoadedAssets) {
			rex.LoadedAssets.transform.localPosition = Vector3.zero; 
		}
	}
}
