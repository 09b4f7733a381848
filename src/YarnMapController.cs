/*
 * Builds and runs a scrolling board: five copies of the configured grid are laid side by side
 * under Root, each cell becomes a YarnMapItem with a floating UI icon, and the cells in each copy
 * are sorted into path order. A player model is placed on the cell matching the model's move
 * count, and every cell gets a running trueIndex that YarnMapItem uses to look up the model's
 * event. PlayerMove recycles the far segment to the side being walked toward when the steps would
 * run past the cells left, collects the cells to cross, and tweens the player along them with
 * iTween, guarded by mModel.isMove. The same component also drives a dice animation and a posed
 * character, each rendered by its own camera into a texture it is given, and forwards mouse press
 * and release to the cell under the pointer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YarnMapController : MonoBehaviour {

    /// <summary> 缓存个地图 </summary>
    List<CacheMap> mCacheMaps = new List<CacheMap>();

    /// <summary> 原点 </summary>
    List<Transform> mWells = new List<Transform>();
    /// <summary> ui </summary>
    List<Transform> mIcons = new List<Transform>();

    #region 对象缓存
    private GameObject mCubePre;
    private GameObject mDicePre;
    private GameObject mPlayerPre;
    private Sprite mSpritePrefab;
    private Material mShengliMat;
    private Material mIdleMat;
    private Material mBeishangMat;
    private Transform mRoot;
    private Transform mTrans;
    /// <summary>
    /// Distance between cell centres: x between columns, y between rows along the z axis.
    /// </summary>
    private Vector2 mSize;
    /// <summary>
    /// Grid rows of column values; a positive value makes a cell, and segment width is taken from
    /// the length of row 0.
    /// </summary>
    private int[][] mMaps;
    private MissYarn mPlayer;
    private MissYarnModel mModel;
    private MissYarnView mView;
    private CameraFollowYarn mFollow;
    private MissYarnMoveConfig mConfig;
    private Camera mCamera3d;
    private Camera mUiCamera;
    private Camera mDiceCame;
    private Vector3 mVec;
    private Ray mRay;
    private RaycastHit mHit;
    private YarnMapItem mRayFindItem;
    private Animation mDiceAni;
    private Animation mIdleYarn;
    private Camera mCameraRole;
    private Renderer mRenders;
    private string mStrAnimation;
    #endregion
    /// <summary>
    /// Plays of the posed clip still owed before SetShowYarnPlay switches to the idle clip.
    /// </summary>
    private int mYarnIdleCount = 0;
    /// <summary>
    /// Set by SetPlayAnimation and cleared by StopPlay; while true, Update drives SetShowYarnPlay
    /// every frame.
    /// </summary>
    private bool mBoolPlayer = false;

    //冒险操作缓存
    private int mStep;
    /// <summary>
    /// Cells crossed by the current move in walking order; FindPath fills it while counting down
    /// mStep, and CloseAndRemovePaths empties it when the move ends.
    /// </summary>
    private List<YarnMapItem> mPaths = new List<YarnMapItem>();
    /// <summary>
    /// Tween points of the last move in Root-local terms, also drawn by OnDrawGizmos.
    /// </summary>
    private Vector3[] mPath;

    /// <summary>
    /// Every later method relies on these lookups: dictionary keys for prefabs and materials, named
    /// children for cameras, and config entry "0" for the grid.
    /// </summary>
    void Awake() {
        mTrans = transform;

        InspectorDictionaryEx ix = mTrans.GetComponent<InspectorDictionaryEx>();
        mCubePre = ix.DicGet("taizi").Obj as GameObject;
        mPlayerPre = ix.DicGet("man").Obj as GameObject;
        mShengliMat = ix.DicGet("2").Obj as Material;
        mBeishangMat = ix.DicGet("1").Obj as Material;
        mSpritePrefab = ix.DicGet("spr").Obj as Sprite;
        mDicePre = ix.DicGet("dice").Obj as GameObject;
        mIdleMat = ix.DicGet("3").Obj as Material;

        mRoot = mTrans.Find("Root");
        mCamera3d = mTrans.Find("Camera").GetComponent<Camera>();
        mDiceCame = mTrans.Find("CameraDice").GetComponent<Camera>();
        mCameraRole = mTrans.Find("CameraRole").GetComponent<Camera>();
        mUiCamera = Main.inst.UI_NGUIRoot.transform.Find("Camera").GetComponent<Camera>();
        mConfig = GameConfig.get<MissYarnMoveConfig>("0");
        mMaps = mConfig.map;
        mSize = new Vector2(mConfig.size[0],mConfig.size[1]);
        // Scaling the prefab itself means every cell cloned in CreateMap inherits the configured
        // size.
        mCubePre.transform.localScale = mConfig.scale * Vector3.one;

        // Widens the view on narrow screens: at an aspect of 1.333 the factor is about 1.444,
        // while any aspect of about 1.778 or wider leaves the factor at 1 through Mathf.Max.
        float x = 2.7777777f - Screen.width / (float)Screen.height;
        float time = Mathf.Max(1, x);
        mCamera3d.fieldOfView *= time;
        // The camera's first child is scaled by the same factor so it grows with the wider view.
        mCamera3d.transform.GetChild(0).localScale *= time;

        // Set from the screen rather than from the render texture handed over later in InitDice3D.
        mDiceCame.aspect = Screen.width / (float)Screen.height;

        mModel = MissYarnModel.inst;
        mView = BaseView.getView<MissYarnView>();
    }

    // Use this for initialization
    void Start() {
        mTrans.Find("Camera/bg").GetComponent<SpriteRenderer>().sprite = mSpritePrefab;

        MapInit();

        // A pending fight retreat is cleared before the view is asked to move the player back, so
        // it is used only once.
        if (mModel.fightMove > 0) {
            Log.l("=======>>  战斗后回退");
            int t = mModel.fightMove;
            mModel.fightMove = 0;
            mView.PlayerMove(false, t);
        }

    }
    /// <summary> 最后更新位置 </summary>
    public void LateUpdate() {
        // Runs after Update so each icon follows its cell's screen position after this frame's
        // movement.
        UpdateIconPos();
    }

    // Update is called once per frame
    void Update() {
        if (mBoolPlayer) SetShowYarnPlay();
        // Press and release are handled separately so the cell that got the press also gets the
        // release.
        if (Input.GetMouseButtonDown(0)) RayFindClickObj();
        if (Input.GetMouseButtonUp(0)) ClearRayFindClickObj();
    }
    /// <summary> 更新图标位置 </summary>
    private void UpdateIconPos() {
        // CreateMap adds to mWells and mIcons together, so entry i of each belongs to the same
        // cell; hidden icons are skipped.
        for (int i = 0; i < mIcons.Count; i++) {
            if (mIcons[i].gameObject.activeSelf) {
                mVec = mWells[i].position;
                mVec += GetIconVecOffset();
                // Projects the offset cell point to 3D-camera screen pixels, drops depth, then
                // maps that pixel into UI-camera world space so the NGUI icon sits over the cell.
                mVec = mCamera3d.WorldToScreenPoint(mVec);
                mVec.z = 0;

                mVec = mUiCamera.ScreenToWorldPoint(mVec);
                mIcons[i].position = mVec;
            }
        }
    }
    /// <summary> 获取ui偏移量 </summary>
    private Vector3 GetIconVecOffset() {
        return new Vector3(mConfig.uiOffset[0], mConfig.uiOffset[1], mConfig.uiOffset[2]);
    }



    void RayFindClickObj() {

        mRay = mCamera3d.ScreenPointToRay(Input.mousePosition); //这个函数是关键：它获取了一个将会在碰撞过程中投射的射线  
        if (Physics.Raycast(mRay, out mHit)) {

            // Hits on the NGUI layer are ignored, and the hit item is kept for
            // ClearRayFindClickObj.
            if (mHit.transform != null && mHit.transform.gameObject.layer != LayerMask.NameToLayer("NGUI")) {
                mRayFindItem = mHit.transform.GetComponent<YarnMapItem>();
                if (mRayFindItem != null)
                    mRayFindItem.OnMouseDownThisOne();
            }
        }
    }

    void ClearRayFindClickObj() {
        // Sends the release to the remembered cell even if the pointer has left it, then forgets
        // it.
        if (mRayFindItem != null) {
            mRayFindItem.OnMouseUpThisOne();
            mRayFindItem = null;
        }
    }

    public void InitDice3D(RenderTexture tex) {
        // The dice camera renders into the supplied texture instead of the screen.
        mDiceCame.targetTexture = tex;
    }
    //开始投掷
    const string DIANSHU = "dianshu{0}";
    public void PlayDiceAnimation(int type, CallBack callback) {
        if (mDiceAni == null) CreateDiceObj();
        // Clip names carry the result, e.g. type 3 plays "dianshu3".
        mDiceAni.Play(string.Format(DIANSHU, type));

        // The callback comes a fixed 2 seconds later, whatever the clip length; Unity's bool check
        // on this skips it once the controller has been destroyed.
        SetTimeout.add(2, () => {
            if (this) {
                if (callback != null)
                    callback();
            }
        });


    }

    void CreateDiceObj() {
        GameObject obj = GameObject.Instantiate<GameObject>(mDicePre);
        obj.transform.parent = mDiceCame.transform;
        obj.transform.localPosition = new Vector3(-55.36f, -2f, 185.14f);
        // Uses the dice camera's local angles negated; the negative x scale below mirrors the
        // model.
        obj.transform.localRotation = Quaternion.Euler(mDiceCame.transform.localRotation.eulerAngles * -1);
        obj.transform.localScale = new Vector3(-15, 15, 15);
        mDiceAni = obj.GetComponentInChildren<Animation>();
    }


    //初始化 小人
    public void SetPlayAnimation( int aniType, RenderTexture target, int count) {
        // The posed character is built once under the role camera; later calls only change clip,
        // count, material and target.
        if (mIdleYarn == null) {
            GameObject obj = GameObject.Instantiate<GameObject>(mPlayerPre, Vector3.zero, Quaternion.identity);
            obj.transform.SetParent(mCameraRole.transform);
            obj.transform.localPosition = new Vector3(0.13f, -1.11f, 60);
            obj.transform.localRotation = Quaternion.Euler(new Vector3(0, 135, 0));
            mIdleYarn = obj.GetComponentInChildren<Animation>();
            // The renderer whose material is swapped is found at the configured modelPath.
            mRenders = obj.transform.Find(mConfig.modelPath).GetComponent<Renderer>();
        }
        mYarnIdleCount = count;
        mCameraRole.targetTexture = target;
        // 1 selects "beishang" with its material and 2 selects "shengli"; any other value keeps
        // the clip and material left by the previous call.
        if (aniType == 1) {
            mStrAnimation = "beishang";
            mRenders.sharedMaterial = mBeishangMat;
        } else if (aniType == 2) {
            mStrAnimation = "shengli";
            mRenders.sharedMaterial = mShengliMat;
        }
        mBoolPlayer = true;
    }

    public void StopPlay() {
        if (mIdleYarn != null) mIdleYarn.Stop();
        mBoolPlayer = false;
    }


    /// <summary>
    /// Trace with count 2: the clip plays and count drops to 1; when it ends it plays again, count
    /// reaches 0 and the name becomes "daiji"; after that run ends, "daiji" plays with the idle
    /// material and restarts whenever it stops. With count 0 from the start, the chosen clip itself
    /// loops with the idle material.
    /// </summary>
    void SetShowYarnPlay() {
        if (mYarnIdleCount > 0) {
            if (!mIdleYarn.IsPlaying(mStrAnimation)) {
                mIdleYarn.Play(mStrAnimation);
                mYarnIdleCount--;
                if (mYarnIdleCount <= 0) {
                    mStrAnimation = "daiji";
                }
            }
        } else {
            if (!mIdleYarn.isPlaying) {
                mIdleYarn.Play(mStrAnimation);
                mRenders.sharedMaterial = mIdleMat;
            }
        }
    }



    #region 地图处理相关
    void MapInit() {
        // Order matters: old segments are destroyed first, CreatePlayer needs the new segments,
        // and MapIndexInit reads the player's cell.
        ClearMap();
        CreateMap();
        // Segment 2 of five is the middle one, placed at x 0 by CreateMap.
        CreatePlayer(2, 3);
        //比较死板
        MapIndexInit(2, 3);
    }

    void CreatePlayer(int x, int y) {
        GameObject obj = GameObject.Instantiate<GameObject>(mPlayerPre, Vector3.zero, Quaternion.identity);
        obj.transform.SetParent(mRoot, false);
        mPlayer = obj.AddComponent<MissYarn>();


        // The player first sits on cell 3 of that segment; the position is overwritten below.
        CacheMap map = mCacheMaps[x];
        Vector3 vec = map.childMapList[y].transform.localPosition;
        vec += GetPlayerOffset();
        obj.transform.localPosition = vec;
        // The follow component is added to the camera once and retargeted on every call.
        if (mFollow == null) {
            mFollow = mCamera3d.gameObject.AddComponent<CameraFollowYarn>();
        }
        mFollow.SetFollow(obj.transform);
        // With moves made, the player stands on the previous cell of the middle segment: e.g.
        // pathCount 10 and moveCount 23 give 3, then 2; moveCount 20 gives 0, which wraps to 9.
        // Local position suffices because that segment sits at x 0.
        int index = mModel.moveCount % mModel.pathCount;
        YarnMapItem item;
        if (mModel.MaxMoveCount > 0) {
            if (index > 0) index--;
            else index = mModel.pathCount - 1;
            item = map.childMapList[index];
            vec = item.transform.localPosition;
        } else {
            // With no moves yet, the player starts on the last cell of segment 1, whose parent
            // offset must be added since that segment sits one width to the left.
            item = mCacheMaps[x - 1].GetLast();
            vec = item.transform.localPosition + item.transform.parent.localPosition;
        }
        vec += GetPlayerOffset();
        obj.transform.localPosition = vec;
        obj.transform.localRotation = Quaternion.Euler(GetPlayerOffsetRotation());
        mPlayer.InitSet(item,this);
    }



    /// <summary> 创建新的 地图段 </summary>
    void CreateMap(int multiple = 5) {
        //倍数
        int temp = 0;
        // indexTotal keeps the starting count so temp becomes the segment number 0, 1, 2 and so
        // on.
        int indexTotal = multiple;
        int width;
        float shadow;
        Vector3 start = GetLeftTopPos();
        while (multiple > 0) {
            CacheMap cache = new CacheMap();
            temp = indexTotal - multiple;

            //创建格子控制父节点
            GameObject parent = new GameObject(temp.ToString());
            parent.transform.SetParent(mRoot);
            // Segment k sits at (k - 2) times one segment width W (columns of row 0 times cell
            // width), e.g. W 12 gives x -24, -12, 0, 12, 24 for five segments.
            parent.transform.localPosition = new Vector3(-mMaps[0].Length * (mSize.x) * (2f) + temp * (mMaps[0].Length * mSize.x), 0, 0);
            cache.parentNode = parent.transform;

            for (int i = 0; i < mMaps.Length; i++) {
                // temp is reused for the row length here; it is recomputed from indexTotal at the
                // start of each segment.
                temp = mMaps[i].Length;
                // Icon width, shadow and depth grow with the row number i, so later rows get
                // larger, more shaded, higher-depth icons.
                width = mConfig.uiWidth + i * mConfig.uiAdd;
                shadow = mConfig.shadow * i;
                for (var j = 0; j < temp; j++) {
                    // Zero or negative values leave a gap with no cell.
                    if (mMaps[i][j] > 0) {
                        GameObject obj = GameObject.Instantiate<GameObject>(mCubePre, Vector3.zero, Quaternion.identity);
                        obj.name = (mMaps[i][j] % 100).ToString();
                        obj.transform.SetParent(parent.transform);
                        // Columns and rows are centred on the segment parent by subtracting the
                        // half-extent from GetLeftTopPos; rows advance toward negative z.
                        obj.transform.localPosition = new Vector3(-start.x + j * mSize.x, 0f, start.z - i * mSize.y);

                        YarnMapItem item = obj.AddComponent<YarnMapItem>();
                        // Each cell gets its own UI texture from the view; its child "Sprite"
                        // becomes curshKey.
                        item.iconTexture = mView.GetTexture(width, shadow, GetDepth(i));
                        item.curshKey = item.iconTexture.transform.Find("Sprite").gameObject;

                        item.Parent = cache;
                        // The index setter keeps only the last two digits, e.g. 205 becomes 5,
                        // which is the key Sort uses for path order.
                        item.index = mMaps[i][j];

                        // Cell and icon are appended together to keep UpdateIconPos's pairing.
                        mWells.Add(item.transform);
                        mIcons.Add(item.iconTexture.transform);
                        cache.childMapList.Add(item);
                    }
                }
            }
            // Sorting puts cells in path order, independent of where they sit in the grid.
            cache.Sort();
            mCacheMaps.Add(cache);
            multiple--;
        }
    }

    /// <summary> 获取深度 </summary>
    private int GetDepth(int index) {
        // Row 0 gets depth 25, row 1 gets 26, and so on.
        return 25 + index;
    }

    /// <summary> 获取左上角坐标 </summary>
    Vector3 GetLeftTopPos() {
        // Half-extent of the grid from its centre to the first cell: e.g. 6 columns give 2.5 cell
        // widths and 5 columns give 2.
        Vector3 vec = new Vector3();
        if (mMaps[0].Length % 2 == 0) {
            vec.x = (mMaps[0].Length / 2 - 0.5f) * mSize.x;
        } else {
            vec.x = (Mathf.FloorToInt(mMaps[0].Length / 2f)) * mSize.x;
        }

        if (mMaps.Length % 2 == 0) {
            vec.z = (mMaps.Length / 2 - 0.5f) * mSize.y;
        } else {
            // Integer division happens before CeilToInt, so 5 rows give 2 cell heights, matching
            // the odd-column case.
            vec.z = (Mathf.CeilToInt(mMaps.Length / 2)) * mSize.y;
        }

        return vec;
    }

    /// <summary> 清楚地图 </summary>
    void ClearMap() {
        if (mCacheMaps != null) {
            for (int i = 0; i < mCacheMaps.Count; i++) {
                mCacheMaps[i].Destroy();
            }
            mCacheMaps.Clear();
        }
    }

    /// <summary> 初始化索引 </summary>
    void MapIndexInit(int x, int y) {
        // Numbers every cell across all segments consecutively so the player's cell lands on
        // moveCount: e.g. pathCount 10, moveCount 23, ten cells per segment and the player on the
        // cell with index 3 give start 23 - 20 - 2 = 1, so segment 2 holds 21..30 and its third
        // cell gets 23. With no moves, index -1 shifts the start up by one.
        int index = mModel.MaxMoveCount <= 0 ? -1 : mPlayer.GetPoint().index - 1;
        int startIndex = mModel.moveCount - x * mModel.pathCount - index;
        //整体格子索引
        for (int i = 0; i < mCacheMaps.Count; i++) {
            for (int j = 0; j < mCacheMaps[i].childMapList.Count; j++) {
                mCacheMaps[i].childMapList[j].trueIndex = startIndex++;
            }
        }
    }
    #endregion

    /// <summary>
    /// 缓存 map
    /// </summary>
    public class CacheMap {
        /// <summary> 格子指定父类 做序列显示 </summary>
        public Transform parentNode;
        /// <summary> 格子集合 </summary>
        public List<YarnMapItem> childMapList;

        /// <summary>
        /// One board segment: a parent transform that moves as a block, and its cells in path order
        /// after Sort. Left methods walk toward higher list positions, right methods toward lower
        /// ones.
        /// </summary>
        public CacheMap() {
            childMapList = new List<YarnMapItem>();
        }
        /// <summary> 排序 </summary>
        public void Sort() {
            if (childMapList != null) {
                childMapList.Sort(delegate (YarnMapItem x, YarnMapItem y) {
                    return x.index.CompareTo(y.index);
                });
            }
        }

        /// <summary> 销毁 </summary>
        public void Destroy() {
            // Destroys the parent, whose children are the cells, and also each cell directly, then
            // empties the list.
            if (parentNode != null) {
                GameObject.Destroy(parentNode.gameObject);
            }
            if (childMapList != null) {
                for (int i = 0; i < childMapList.Count; i++) {
                    GameObject.Destroy(childMapList[i].gameObject);
                }
                childMapList.Clear();
            }
        }

        /// <summary> 获取左侧的个数 </summary>
        public int GetLeftCount(YarnMapItem item) {
            // Cells after item in list order, e.g. 10 cells with item at position 3 gives 6; an
            // item not in the list gives 0.
            int count = 0;
            for (int i = 0; i < childMapList.Count; i++) {
                if (item == childMapList[i]) {
                    count = childMapList.Count - (i + 1);
                    break;
                }
            }
            if (count < 0) count = 0;
            return count;
        }

        /// <summary> 获取右侧的个数 </summary>
        public int GetRightCount(YarnMapItem item) {
            // Cells before item in list order; an item not in the list gives the full count.
            int count = 0;
            for (int i = 0; i < childMapList.Count; i++) {
                if (item == childMapList[i]) {
                    break;
                }
                count++;
            }
            return count;
        }

        /// <summary> 获取指定个数的左边 </summary>
        public List<YarnMapItem> GetLeftOf(YarnMapItem item, int count) {
            // Up to count cells following item, nearest first, e.g. 10 cells, item at 7 and count
            // 5 return positions 8 and 9 only. A count of 0 or less still returns one cell when
            // one follows, and an item not in the list makes IndexOf give -1, so collection starts
            // at position 0.
            List<YarnMapItem> maps = new List<YarnMapItem>();
            int index = childMapList.IndexOf(item);
            if (index + 1 < childMapList.Count) {
                index++;
                for (int i = index; i < childMapList.Count; i++) {
                    count--;
                    maps.Add(childMapList[i]);
                    if (count <= 0) {
                        break;
                    }
                }
            }
            return maps;
        }

        /// <summary> 获取指定个数的右边 </summary>
        public List<YarnMapItem> GetRightOf(YarnMapItem item, int count) {
            // Up to count cells before item, nearest first; nothing when item is first or missing
            // from the list.
            List<YarnMapItem> maps = new List<YarnMapItem>();
            int index = childMapList.IndexOf(item);
            if (index - 1 >= 0) {
                index--;
                for (int i = index; i >= 0; i--) {
                    count--;
                    maps.Add(childMapList[i]);
                    if (count <= 0) {
                        break;
                    }
                }
            }
            return maps;
        }

        /// <summary> 获取 前 end个 </summary>
        public List<YarnMapItem> GetEnd(int end) {
            // Returns the first end cells in order, capped at the list size; used when a forward
            // move enters the next segment.
            List<YarnMapItem> items = new List<YarnMapItem>();
            if (end >= childMapList.Count) {
                end = childMapList.Count;
            }
            for (int i = 0; i < end; i++) {
                items.Add(childMapList[i]);
            }
            return items;
        }

        /// <summary> 获取 后 end个 </summary>
        public List<YarnMapItem> GetBegin(int end) {
            // Returns the last end cells walking backward from the final one, e.g. 10 cells and
            // end 3 give positions 9, 8, 7; used when a backward move enters the previous segment.
            List<YarnMapItem> items = new List<YarnMapItem>();
            if (childMapList.Count > end) {
                end = childMapList.Count - end;
            } else {
                end = 0;
            }
            for (int i = childMapList.Count - 1; i >= end; i--) {
                items.Add(childMapList[i]);
            }
            return items;
        }

        /// <summary>
        /// Renumbers the segment moved to the right end so it continues after index: the first cell
        /// gets index + 1.
        /// </summary>
        public void UpdateLeftIndex(int index) {
            if (childMapList != null) {
                for (int i = 0; i < childMapList.Count; i++) {
                    index++;
                    childMapList[i].trueIndex = index;
                }
            }
        }
        /// <summary>
        /// Renumbers the segment moved to the left end so its last cell gets index - 1 and numbers
        /// fall toward the first.
        /// </summary>
        public void UpdateRightIndex(int index) {
            if (childMapList != null) {
                for (int i = childMapList.Count - 1; i >= 0; i--) {
                    index--;
                    childMapList[i].trueIndex = index;
                }
            }
        }

        /// <summary> 获取第一个 </summary>
        public YarnMapItem GetFrist() {
            // Indexing an empty list throws, here and in GetLast.
            return childMapList[0];
        }

        /// <summary> 获取最后一个 </summary>
        public YarnMapItem GetLast() {
            return childMapList[childMapList.Count - 1];
        }
    }




    public class YarnRun {
        public enum State {
            None,
            xRun,
            zRun,
        }
        public State type;
        public Transform target;
        public CallBack callBack;
        public float time = 0;
        public float timeSet = 0;
        public int step = 0;
    }


    /// <summary> 绘制轨迹 </summary>
    void OnDrawGizmos() {
        // In the editor, draws the last move's points as line and path when there are at least
        // two.
        if (mPath != null && mPath.Length > 1) {
            iTween.DrawLine(mPath, Color.yellow);
            iTween.DrawPath(mPath, Color.red);
        }
    }




    #region 移动部分
    public void PlayerMove(bool go, int step, CallBack endCallBack = null) {
        // A move only starts when none is running; calls during a move and the 1-second cooldown
        // after it are dropped without notice.
        if (!mModel.isMove) {
            mModel.isMove = true;
            //先判定玩家的移动方向及步数
            mStep = step;
            // PlayerMoveData must run before FindPath: it recycles a segment so the neighbour
            // FindPath spills into exists and carries matching trueIndex values. go true walks
            // toward higher positions, the left direction.
            PlayerMoveData(go);
            //先找到移动路线
            mPath = FindPath(go);
            // Duration is per cell: e.g. moveTime 0.3 and 4 steps give 1.2 seconds, with linear
            // easing keeping the speed even.
            float time = GetTweenTime(step);
            if (mPath != null && mPath.Length > 0) {

                Hashtable hash = new Hashtable();
                // A single point is sent as a plain position target rather than a path.
                if (mPath.Length <= 1)
                    hash.Add("position", mPath[0]);
                else
                    hash.Add("path", mPath);

                hash.Add("easetype", iTween.EaseType.linear);
                hash.Add("time", time);
                //这个参数必须是 true 3d才好用 不然 只是按图片的位置移动的
                hash.Add("movetopath", true);
                hash.Add("orienttopath", true);
                iTween.MoveTo(mPlayer.gameObject, hash);

                mPlayer.SetMove(time);
            } else {
                Log.l("===========>> 没有找到移动路径 " + step);
            }

            // The end timer is set even when no path was found, so isMove is still released.
            SetTimeout.add(time, () => {
                // Events on the crossed cells are removed before the callback runs.
                CloseAndRemovePaths();
                if (endCallBack != null) {
                    endCallBack();
                }
                Log.l("===========>> 可以开始下一次移动了");
                // isMove stays set one more second after the tween ends.
                SetTimeout.add(1, () => {
                    mModel.isMove = false;
                });

                // Only forward moves report MoveEnd to the player.
                if (go)
                    mPlayer.MoveEnd();
            });

        }
    }
    void CloseAndRemovePaths() {
        for (int i = 0; i < mPaths.Count; i++) {
            mPaths[i].CloseAndRemoveEvent();
        }
        mPaths.Clear();
    }



    /// <summary> 获取 运动时间 </summary>
    private float GetTweenTime(int step) {
        return mConfig.moveTime * step;
    }

    void PlayerMoveData(bool left) {
        // GetHaveCount gives the cells left in that direction; only when the steps exceed them is
        // a segment recycled, one per move.
        int count = mPlayer.GetHaveCount(left);
        if (count < mStep) {
            //向左
            if (left) {
                PlayerMovePath(true);

                // The old last segment's last trueIndex is read before the reorder, because
                // afterwards the last entry is the recycled segment itself.
                int index = mCacheMaps.Count - 1;
                int tempIndex = mCacheMaps[index].GetLast().trueIndex;//因为已经进行过一次移动了 所以要取最近一次的左边的数据做偏移
                CacheMap cache = mCacheMaps[0];
                mCacheMaps.RemoveAt(0);
                // The list keeps left-to-right order: the leftmost segment becomes the rightmost.
                mCacheMaps.Add(cache);
                cache.UpdateLeftIndex(tempIndex);
            } else {
                PlayerMovePath(false);

                //把原来最右侧的一节移动到最左侧
                int index = mCacheMaps.Count - 1;
                // Mirror of the forward case: the first segment's first trueIndex is read before
                // the rightmost segment is moved to the front.
                int tempIndex = mCacheMaps[0].GetFrist().trueIndex;//同上 这里要取最近一次右边的数据做偏移
                CacheMap cache = mCacheMaps[index];
                mCacheMaps.RemoveAt(index);
                mCacheMaps.Insert(0, cache);
                cache.UpdateRightIndex(tempIndex);
            }
        }
    }

    void PlayerMovePath(bool left) {
        if (left) {
            CacheMap first = mCacheMaps[0];
            CacheMap last = mCacheMaps[mCacheMaps.Count - 1];

            // The recycled segment goes one width W past the current end, e.g. W 12 and last at x
            // 24 put it at 36; this must run before PlayerMoveData reorders the list.
            Vector3 vec = last.parentNode.localPosition;
            vec.x += mMaps[0].Length * mSize.x;
            first.parentNode.localPosition = vec;
        } else {
            //把原来最右侧的一节移动到最左侧
            CacheMap last = mCacheMaps[mCacheMaps.Count - 1];
            CacheMap first = mCacheMaps[0];
            Vector3 vec = first.parentNode.localPosition;
            vec.x -= mMaps[0].Length * mSize.x;
            last.parentNode.localPosition = vec;
        }
    }


    Vector3[] FindPath(bool left) {
        mPaths.Clear();
        if (left) {
            // Forward: cells after the player's cell in its segment first, then any remaining
            // steps from the start of the next segment; the player's point becomes the last cell
            // reached.
            YarnMapItem item = mPlayer.GetPoint();
            CacheMap cache = item.Parent;

            List<YarnMapItem> temp = cache.GetLeftOf(item, mStep);
            mPaths.AddRange(temp);

            // mStep is left holding the steps not covered by the current segment.
            mStep -= temp.Count;

            if (mStep > 0) {
                //循环一侧
                int index = mCacheMaps.IndexOf(cache);
                if (index == mCacheMaps.Count) index = -1;

                if (index + 1 < mCacheMaps.Count) {
                    //取开始的 mTemp
                    CacheMap map = mCacheMaps[index + 1];
                    List<YarnMapItem> list = map.GetEnd(mStep);
                    mPaths.AddRange(list);

                    // The player's new point is the last cell taken from the next segment.
                    mPlayer.SetPoint(list[list.Count - 1]);
                }
            } else {
                // All steps fit: the new point is temp.Count cells further on.
                int index = cache.childMapList.IndexOf(item);
                index += temp.Count;
                mPlayer.SetPoint(cache.childMapList[index]);
            }
            // The destination's event type is stored on the player; this happens only for forward
            // moves.
            mPlayer.mType = mPaths[mPaths.Count - 1].GetType();
        } else {
            // Backward mirror: cells before the player's cell nearest first, then the last cells
            // of the previous segment taken from its end.
            YarnMapItem item = mPlayer.GetPoint();
            CacheMap cache = item.Parent;

            List<YarnMapItem> temp = cache.GetRightOf(item, mStep);
            mPaths.AddRange(temp);

            mStep -= temp.Count;

            if (mStep > 0) {
                //循环一侧
                int index = mCacheMaps.IndexOf(cache);
                if (index - 1 >= 0) {//循环到最左侧后

                    //取开始的 mTemp
                    CacheMap map = mCacheMaps[index - 1];
                    List<YarnMapItem> list = map.GetBegin(mStep);
                    mPaths.AddRange(list);

                    mPlayer.SetPoint(list[list.Count - 1]);
                }
            } else {
                int index = cache.childMapList.IndexOf(item);
                index -= temp.Count;
                mPlayer.SetPoint(cache.childMapList[index]);
            }
        }

        // Points are in Root-local terms: cell local position plus player offset plus the segment
        // parent's x, since parents only differ in x as set in CreateMap and PlayerMovePath.
        Vector3 vec = GetPlayerOffset();
        var points = new Vector3[mPaths.Count];
        for (int i = 0; i < mPaths.Count; i++) {
            points[i] = mPaths[i].transform.localPosition;
            points[i] += vec;
            points[i].x += mPaths[i].transform.parent.localPosition.x;
        }

        return points;
    }


    Vector3 GetPlayerOffset() {
        // Config offset added to every cell position so the player stands at the same spot on each
        // cell.
        return new Vector3(mConfig.yarnPos[0], mConfig.yarnPos[1], mConfig.yarnPos[2]);
    }

    Vector3 GetPlayerOffsetRotation() {
        // Config rotation applied once when the player is placed; during moves orienttopath turns
        // the player.
        return new Vector3(mConfig.yarnRot[0], mConfig.yarnRot[1], mConfig.yarnRot[2]);
    }
    #endregion

}
