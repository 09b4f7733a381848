/*
 * Shows the current overlord's profile and team, read from HonourWarModel.inst.overlord. Awake
 * caches every child it needs by path, and both Start and SetData run InitData. InitData fills the
 * profile labels, sets up a camera-to-texture render once, then rebuilds one pan, one model slot
 * and one level-and-stars badge for each team member. The temporary render texture lives as long
 * as the view and is released in OnDestroy.
 */
using UnityEngine;

public class HWLastWinnerView : BaseViewWidgets
{

    Transform mTran;
    Transform mPlayerInfo;
    FUITexture mMyIcon;
    FUILabel mMyLv;
    FUILabel mName;
    FUILabel mServer;
    FUILabel mFight;
    FUILabel mLiking;
    
    private Camera mRenderCamera;
    private RenderTexture mRenderTexture;
    FUITexture mRolesTexture;

    Transform mPanRoot;
    GameObject mPanItem;

    Transform mPosRoot;
    GameObject mLvAndStarItem;

    /// <summary>
    /// Overlord snapshot taken on each InitData; every Init* step reads from it, so it must be
    /// assigned first.
    /// </summary>
    private HonourWarRivalInfo mData;

    protected override void Awake()
    {
        base.Awake();
        mTran = transform;
        mPlayerInfo = mTran.Find("objectPlayerInfo");
        mMyIcon = mPlayerInfo.Find("icon").GetComponent<FUITexture> ();
        mMyLv = mPlayerInfo.Find("icon/levelBack/lv").GetComponent<FUILabel> ();
        mName = mPlayerInfo.Find("name").GetComponent<FUILabel> ();
        mServer = mPlayerInfo.Find("serverName").GetComponent<FUILabel> ();
        mFight = mPlayerInfo.Find("fighting").GetComponent<FUILabel> ();
        mLiking = mPlayerInfo.Find("likingNum").GetComponent<FUILabel> ();
        mRenderCamera = mTran.Find("rolePositionSet/renderCamera").GetComponent<Camera>();
        mRolesTexture = mTran.Find("rolePositionSet/renderTexture").GetComponent<FUITexture>();
        mPanRoot = mTran.Find("rolePositionSet/panRoot");
        mPanItem = mTran.Find("rolePositionSet/panItem").gameObject;
        mPosRoot = mTran.Find("rolePositionSet/pos");
        mLvAndStarItem = mTran.Find("rolePositionSet/lvAndStars").gameObject;

    }

    protected override void Start()
    {
        base.Start();
        InitData();
    }

    public void SetData()
    {
        InitData();
    }

    private void InitData()
    {
        mData = HonourWarModel.inst.overlord;
        
        InitPlayer();
        InitRender();
        InitHeros();
    }

    private void InitRender()
    {
        if(mRenderTexture == null)
        {
            // Created only while the field is null, so later SetData calls reuse the texture and
            // keep the screen size it had when first made.
            mRenderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
            mRenderTexture.filterMode = FilterMode.Point;
            
            this.mRenderCamera.enabled = true;
            this.mRenderCamera.targetTexture = mRenderTexture;
            this.mRolesTexture.mainTexture = this.mRenderTexture;
        }
        
    }

    private void InitPlayer()
    {
        mMyIcon.load(mData.icon,null);
        mMyLv.setText(mData.lv.ToString());
        mName.setText(mData.name);
        mFight.setText(mData.fighting.ToString());
        mServer.setText("("+mData.Server+")");
        mLiking.setText(Lang.get("Liking_AllRolesCofficientNum",mData.liking.ToString()));
    }

    private void InitHeros()
    {

        var teamInfo = mData.teamInfo;
        // With no team the pans and old models are still cleared, and no hero is created.
        var count = teamInfo == null ? 0 : teamInfo.size;
        // Must run before InitOneHero, which indexes mPanRoot and mPosRoot children by team index
        // and expects this step to have added and placed them.
        InitPanAndPos(count);

        // Removes old hero models from every slot, not only the first count, so a smaller team
        // leaves no stale models.
        for (int i = 0; i < mPosRoot.childCount; i++)
            Utils.clearChild(mPosRoot.GetChild(i));

        for (int i = 0; i < count; i++)
        {
            InitOneHero(teamInfo[i], i);
        }

    }

    private void InitPanAndPos(int count)
    {
        // mPanItem is only a template; each call rebuilds the row of pans from scratch.
        Utils.clearChild(mPanRoot);
        if (count <= 0)
            return;
        // Lays out count items 115 apart and centred on zero. With 3 members dir is 1 and x is
        // -115, 0, 115. With 4, dir is 2, i skips 0, and the half-step shift gives -172.5, -57.5,
        // 57.5, 172.5. Model slot j gets the same x plus 2329, so mPosRoot needs at least count
        // children.
        var dir = count / 2;//计算偏移
        var j = 0;
        if (count % 2 != 0)//奇数
        {

            for (int i = -dir; i <= dir; i++)
            {
                var pan = NGUITools.AddChild(mPanRoot.gameObject, mPanItem);
                pan.SetActive(true);
                pan.transform.localPosition = new Vector3(i * 115, 0, 0);
                var pos = mPosRoot.GetChild(j++).gameObject;
                pos.SetActive(true);
                pos.transform.localPosition = new Vector3(i * 115 + 2329, -194.0186f, 0);

            }
        }
        else
        {            
            for (int i = -dir; i <= dir; i++)
            {

                if (i == 0)
                    continue;
                var pan = NGUITools.AddChild(mPanRoot.gameObject, mPanItem);
                pan.SetActive(true);
                float pos = i * 115;
                if (i > 0)
                    pos -= 57.5f;
                else
                    pos += 57.5f;
                pan.transform.localPosition = new Vector3(pos, 0, 0);
                var posOb = mPosRoot.GetChild(j++).gameObject;
                posOb.SetActive(true);
                posOb.transform.localPosition = new Vector3(pos + 2329, -194.0186f, 0);

            }
        }
    }

    private void InitOneHero(HonourWarRivalRole hero,int i)
    {
        var cfg = GameConfig.get<RoleConfig>(hero.sid);
        // A missing role config only skips the model; the level badge below is still added for
        // that index.
        if (cfg != null)
        {
            ShowRoleEx.Create(cfg, this.mPosRoot.GetChild(i));
        }
        var ob = NGUITools.AddChild(mPanRoot.GetChild(i).gameObject, mLvAndStarItem);
        ob.SetActive(true);
        var obTran = ob.transform;
        obTran.Find("lvBg/lv").GetComponent<FUILabel>().setText(hero.lv.ToString());
        var gr = obTran.Find("starRoot").GetComponent<UIGrid>();
        var go = obTran.Find("star").gameObject;
        // One star clone per star; Reposition then lays them out in the grid.
        for (int j = 0; j < hero.star; j++)
        {
            var tempGO = NGUITools.AddChild(gr.gameObject, go);
            tempGO.SetActive(true);
        }
        gr.Reposition();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (null != mRenderTexture)
        {
            // Temporary textures are pooled by Unity, so the one taken in InitRender is handed
            // back here.
            RenderTexture.ReleaseTemporary(mRenderTexture);
        }
    }

    public override void Close()
    {
        base.Close ();
    }
}
