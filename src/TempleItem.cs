/*
 * Displays one temple entry: its name, type, index, lock overlay, layout points and a grid of
 * statue thumbnails. Awake caches child objects by path, Start wires the click handler and the
 * UserGoldCoinChange and UserRmbChange handlers that OnDestroy removes, and OnRefresh binds the
 * FeteTempleData that ChangeRedPoint and OnBtnClick then read. Each of those currency events
 * recomputes the red dot.
 */
using UnityEngine;

public class TempleItem : BaseViewWidgets
{
    private Transform mTrans;
    private FUITexture mIcon;
    private FUILabel mName;
    private GameObject mRedPoint;
    private UIGrid mGrid;
    private UISprite mTypeName;
    private FUIButton mBtn;
    private GameObject mLock;
    private FUILabel mLockName;
    private FUILabel mNum;
    private Transform mPointContent;
    private GameObject mPointTemp;
    private GameObject mStatueTexTemp;
    private FeteTempleData mData;

    protected override void Awake() 
    {
        base.Awake();
        mTrans = transform;
        mIcon = Utils.FindObj<FUITexture>(mTrans, "Icon");
        mName = Utils.FindObj<FUILabel>(mTrans, "Name");
        mRedPoint = Utils.FindObj<Transform>(mTrans, "RedPoint").gameObject;
        mGrid = Utils.FindObj<UIGrid>(mTrans, "Scroll View/Grid");
        mTypeName = Utils.FindObj<UISprite>(mTrans, "TypeName");
        // Click handling sits on the same Icon object as the texture.
        mBtn = Utils.FindObj<FUIButton>(mTrans, "Icon");
        mLock = Utils.FindObj<Transform>(mTrans, "Lock").gameObject;
        mLockName = Utils.FindObj<FUILabel>(mTrans, "Lock/LockName");
        mNum = Utils.FindObj<FUILabel>(mTrans, "Num");
        mPointContent = Utils.FindObj<Transform>(mTrans, "PointContent");
        mPointTemp = Utils.FindObj<Transform>(mTrans, "PointTemp").gameObject;
        mStatueTexTemp = Utils.FindObj<Transform>(mTrans, "StatueTexTemp").gameObject;
    }

    protected override void Start() 
    {
        base.Start();
        mBtn.OnClickCallback = OnBtnClick;
        GlobalEvent.add(eEventName.UserGoldCoinChange, ChangeRedPoint);
        GlobalEvent.add(eEventName.UserRmbChange, ChangeRedPoint);
    }

    /// <summary>
    /// handle is finished only after the main icon texture loads, so an AsyncCombiner waiting on it
    /// waits for that load.
    /// </summary>
    public void OnRefresh(FeteTempleData data, AsyncCombiner.AsyncHandle handle, bool isRefresh = false, bool isShow = true)
    {
        mData = data;
        mName.text = mData.BaseData.name;
        ChangeRedPoint();

        RoleNeedConfig needDb = GameConfig.get<RoleNeedConfig>("1");
        int normalLen = mData.BaseStatueDataList.Count;
        int index = 0;
        // BaseStatueDataList and BaseReStatueDataList share one index range: with 3 and 2 entries,
        // len is 5 and indices 3 and 4 read BaseReStatueDataList[0] and [1].
        int len = normalLen + mData.BaseReStatueDataList.Count;
        Utils.clearChild(mGrid.transform);
        while(index < len)
        {
            FeteStatueData statueData = null;
            if (index < normalLen)
            {
                statueData = mData.BaseStatueDataList[index];
            }
            else
            {
                statueData = mData.BaseReStatueDataList[index - normalLen];
            }
            // Statues whose role fails FeteGodModel.IsRelease against RoleNeedConfig "1" get no
            // thumbnail.
            if (!FeteGodModel.inst.IsRelease(needDb, statueData.BaseRoleData.Sid))
            {
                index++;
                continue;
            }
            GameObject go = NGUITools.AddChild(mGrid.gameObject, mStatueTexTemp);
            go.SetActive(true);
            go.GetComponent<FUITexture>().load(statueData.BaseData.iconSmall);
            // Greyed when IsReFlag is set or the statue is not active.
            if (statueData.IsReFlag || !statueData.IsActive)
            {
                go.GetComponent<FUITexture>().SetGray(true);
            }
            else
            {
                go.GetComponent<FUITexture>().SetGray(false);
            }

            index++;
        }
        mGrid.repositionNow = true;

        // Points are rebuilt only on a shown, non-refresh call; a refresh keeps the existing
        // points, though their visibility is still set below.
        if (!isRefresh & isShow)
        {
            Utils.clearChild(mPointContent);
            index = 0;
            len = mData.BaseData.pointPosArr.Length;
            for (; index < len; index++)
            {
                GameObject go = NGUITools.AddChild(mPointContent.gameObject, mPointTemp);
                go.SetActive(true);
                go.transform.localPosition = mData.BaseData.pointPosArr[index];
            }
        }

        mTypeName.spriteName = mData.BaseData.typeIcon;
        // Locked while the required level exceeds the player's: limitLv 30 at level 25 shows the
        // lock, and clicks then show a tip instead.
        mLock.SetActive(mData.BaseData.limitLv > UserInfoModel.inst.Lv);
        mLockName.text = Lang.get("FeteGod_UnLockTip2", mData.BaseData.limitLv.ToString());
        mNum.text = mData.BaseData.index.ToString();
        mPointContent.gameObject.SetActive(mData.BaseData.pointPosArr.Length != 0);

        mIcon.load(mData.BaseData.icon, () => 
        {
            handle.Finish();
        });
    }

    private void ChangeRedPoint(params object[] msg)
    {
        mRedPoint.SetActive(FeteGodModel.inst.CheckTempleRedPoint(mData));
    }

    private void OnBtnClick(GameObject obj)
    {
        // Same level rule as the lock overlay; only an unlocked temple dispatches
        // FeteTempleWidgetsShow with its data.
        if (mData.BaseData.limitLv > UserInfoModel.inst.Lv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FeteGod_UnLockTip1"), Vector3.zero);
            return;
        }
        GlobalEvent.dispatch(eEventName.FeteTempleWidgetsShow, mData);
    }

    protected override void OnDestroy() 
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.UserGoldCoinChange, ChangeRedPoint);
        GlobalEvent.remove(eEventName.UserRmbChange, ChangeRedPoint);
    }
}
