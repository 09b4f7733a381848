using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The team picker shown before a fight: lists the player's heroes (filtered per source), lets the
/// player pick up to the allowed count, keeps required heroes in the team and locked heroes out,
/// and shows the team's fighting power. The opening screen wires its own back / attack buttons in
/// the callback InitData hands the widget's transform to.
/// </summary>
public class ChooseRoleWigets : BaseViewWidgets
{
    const int DefaultMaxCount = 5;

    public UIScrollView allScorllView;
    public FUITexture bgTexture;
    public FUILabel ChanLiangLabel;
    public FUIButton starEvaBtn;
    // Production hints shown only by the Sharasojyu garrison picker.
    public GameObject m_shaContent;
    public Transform m_shaUp;
    public Transform m_shaDown;
    public Transform m_shaNowSpeed;

    public List<string> GuardFighterRoles = new List<string>();
    public List<string> HonourwarAnotherTeamRole = new List<string>();
    public List<string> HonourwarHadSelectGuardRole = new List<string>();
    public LevelConditionConfig LevelConditionDB;
    /// <summary>Heroes that may not be picked (sid to sid); clicking one calls lockClickCallback.</summary>
    public Dictionary<string, string> lockInBattleRoleDic = new Dictionary<string, string>();
    public CallBack<RoleData> lockClickCallback;
    public CallBack<RecordRole> RoleItemInitCallback;

    Def.SrcType mSrcType;
    Def.eSceneType mSceneType;
    int mMaxCount = DefaultMaxCount;
    int mGuardCount;
    object mSourceData;
    readonly List<string> mNecessary = new List<string>();
    readonly List<RoleData> mRoles = new List<RoleData>();
    readonly Dictionary<string, RoleData> mChoose = new Dictionary<string, RoleData>();

    FUIScrollView mScroll;
    Transform mRolePrefab;
    FUIButton mBackBtn;

    protected override void Awake()
    {
        base.Awake();
        Transform list = transform.Find("Content/role_content/Container/list");
        if (list != null)
        {
            mScroll = list.GetComponent<FUIScrollView>();
            allScorllView = list.GetComponent<UIScrollView>();
        }
        mRolePrefab = transform.Find("Content/template/Role");
        Transform t = transform.Find("Mask");
        if (t != null) bgTexture = t.GetComponent<FUITexture>();
        t = transform.Find("Content/fighting/val");
        if (t != null) ChanLiangLabel = t.GetComponent<FUILabel>();
        t = transform.Find("Content/role_content/starEva/icon");
        if (t != null) starEvaBtn = t.GetComponent<FUIButton>();
        t = transform.Find("Content/back");
        if (t != null) mBackBtn = t.GetComponent<FUIButton>();
        t = transform.Find("Content/sha");
        if (t != null)
        {
            m_shaContent = t.gameObject;
            m_shaUp = t.Find("up");
            m_shaDown = t.Find("down");
            m_shaNowSpeed = t.Find("nowSpeed");
        }
        if (mScroll != null)
        {
            mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
            mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        }
    }

    protected override void OnDestroy()
    {
        if (mScroll != null)
        {
            mScroll.RemoveEvent(eFUIScrollViewEvent.Init, OnInitItem);
            mScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        }
        base.OnDestroy();
    }

    #region InitData

    public void InitData(Def.SrcType srcType, CallBack<Transform> call)
    {
        Open(srcType, BagModel.inst.GetAllRoleDataInBag(), null, DefaultMaxCount, call);
    }

    public void InitData(Def.SrcType srcType, CallBack<Transform> call, Def.eSceneType sceneType)
    {
        mSceneType = sceneType;
        InitData(srcType, call);
    }

    /// <summary>Only heroes of the given sexes (the maze type's allowed sexes) are offered.</summary>
    public void InitData(Def.SrcType srcType, DefRole.eRoleSexType[] sex, CallBack<Transform> call)
    {
        Open(srcType, new List<RoleData>(BagModel.inst.GetListBySex(sex, srcType).Values), null, DefaultMaxCount, call);
    }

    /// <summary>The given heroes start in the team (a saved defence or cached team).</summary>
    public void InitData(Def.SrcType srcType, string[] chosenSids, CallBack<Transform> call)
    {
        InitData(srcType, chosenSids, DefaultMaxCount, call);
    }

    public void InitData(Def.SrcType srcType, string[] chosenSids, int maxCount, CallBack<Transform> call = null)
    {
        Open(srcType, BagModel.inst.GetAllRoleDataInBag(), null, maxCount, null);
        if (chosenSids != null)
        {
            for (int i = 0; i < chosenSids.Length; i++) AddRole(Find(chosenSids[i]), false);
        }
        Refresh();
        if (call != null) call(transform);
    }

    /// <summary>
    /// The garrison picker: the first filterCount of filterSids (heroes placed on other points) are left
    /// out of the list; the team is the default size. The panel is placed at (x, y).
    /// </summary>
    public void InitData(Def.SrcType srcType, string[] filterSids, int filterCount, CallBack<Transform> call, float x, float y)
    {
        List<RoleData> roles = BagModel.inst.GetAllRoleDataInBag();
        if (filterSids != null) roles.RemoveAll(r => r != null && System.Array.IndexOf(filterSids, r.Sid, 0, filterCount) >= 0);
        transform.localPosition = new Vector3(x, y, 0);
        Open(srcType, roles, null, DefaultMaxCount, call);
    }

    public void InitData(Def.SrcType srcType, ChooseRoleType type, int maxCount, CallBack<Transform> call)
    {
        mSourceData = type;
        Open(srcType, BagModel.inst.GetAllRoleDataInBag(), null, maxCount, call);
    }

    public void InitData(Def.SrcType srcType, ArenaMoreModel.RoleType roleType, ArenaMoreModel.TeamType teamType, int maxCount, CallBack<Transform> call)
    {
        mSourceData = teamType;
        Open(srcType, BagModel.inst.GetAllRoleDataInBag(), null, maxCount, call);
    }

    public void InitData(ArmySummonBossInfo bossInfo, Def.SrcType srcType, CallBack<Transform> call)
    {
        mSourceData = bossInfo;
        Open(srcType, BagModel.inst.GetAllRoleDataInBag(), null, DefaultMaxCount, call);
    }

    /// <summary>The recommended heroes are listed first.</summary>
    public void InitDataWithRecommend(Def.SrcType srcType, Def.eSceneType sceneType, List<string> recommend, CallBack<Transform> call)
    {
        mSceneType = sceneType;
        Open(srcType, BagModel.inst.GetAllRoleDataInBag(), null, DefaultMaxCount, call, recommend);
    }

    /// <summary>The required heroes (owned ones) are put in the team and cannot be taken out.</summary>
    public void InitNecessaryData(Def.SrcType srcType, string[] necessarySids, int maxCount, CallBack<Transform> call)
    {
        Open(srcType, BagModel.inst.GetAllRoleDataInBag(), necessarySids, maxCount, call);
    }

    #endregion

    void Open(Def.SrcType srcType, List<RoleData> roles, string[] necessary, int maxCount, CallBack<Transform> call, List<string> first = null)
    {
        mSrcType = srcType;
        mMaxCount = maxCount > 0 ? maxCount : DefaultMaxCount;
        mRoles.Clear();
        mChoose.Clear();
        mNecessary.Clear();
        for (int i = 0; i < roles.Count; i++)
        {
            if (roles[i] != null && !HonourwarAnotherTeamRole.Contains(roles[i].Sid) && !HonourwarHadSelectGuardRole.Contains(roles[i].Sid))
                mRoles.Add(roles[i]);
        }
        mRoles.Sort((a, b) => first != null && first.Contains(a.Sid) != first.Contains(b.Sid) ? (first.Contains(a.Sid) ? -1 : 1) : b.Fighting.CompareTo(a.Fighting));
        if (necessary != null)
        {
            for (int i = 0; i < necessary.Length; i++)
            {
                if (string.IsNullOrEmpty(necessary[i])) continue;
                mNecessary.Add(necessary[i]);
                AddRole(Find(necessary[i]), false);
            }
        }
        Refresh();
        if (call != null) call(transform);
    }

    RoleData Find(string sid)
    {
        if (string.IsNullOrEmpty(sid)) return null;
        return mRoles.Find(r => r.Sid == sid);
    }

    bool AddRole(RoleData role, bool refresh = true)
    {
        if (role == null || mChoose.ContainsKey(role.Sid) || mChoose.Count >= mMaxCount) return false;
        if (lockInBattleRoleDic.ContainsKey(role.Sid))
        {
            if (lockClickCallback != null) lockClickCallback(role);
            return false;
        }
        mChoose.Add(role.Sid, role);
        if (refresh) Refresh();
        return true;
    }

    void RemoveRole(RoleData role)
    {
        if (role == null || mNecessary.Contains(role.Sid)) return;
        if (mChoose.Remove(role.Sid)) Refresh();
    }

    void Refresh()
    {
        if (ChanLiangLabel != null)
        {
            long fighting = 0;
            foreach (RoleData r in mChoose.Values) fighting += r.Fighting;
            ChanLiangLabel.text = fighting.ToString();
            // The sanctuary's garrison panel turns the team's power into its output rate.
            GlobalEvent.dispatch(eEventName.SelectRoleFightChange, fighting.ToString(), mChoose.Count);
        }
        if (mScroll != null) mScroll.reLoad(mRoles.Count);
    }

    void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        if (mRolePrefab == null || index >= mRoles.Count) return;
        GameObject node = NGUITools.AddChild(mScroll.gameObject, mRolePrefab.gameObject);
        node.SetActive(true);
        mScroll.nodeList[index] = node;
        BindItem(node, mRoles[index]);
    }

    void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index < mRoles.Count) BindItem((GameObject)args[1], mRoles[index]);
    }

    void BindItem(GameObject node, RoleData role)
    {
        RecordRole record = node.GetComponent<RecordRole>() ?? node.AddComponent<RecordRole>();
        record.Role = role;
        bool chosen = mChoose.ContainsKey(role.Sid);
        Transform check = node.transform.Find("checked");
        if (check != null) check.gameObject.SetActive(chosen);
        Transform hero = node.transform.Find("hero");
        FUIButton btn = (hero != null ? hero : node.transform).GetComponent<FUIButton>();
        if (btn != null)
        {
            btn.OnClickCallback = go =>
            {
                if (mChoose.ContainsKey(role.Sid)) RemoveRole(role);
                else AddRole(role);
            };
        }
        if (RoleItemInitCallback != null) RoleItemInitCallback(record);
    }

    public Dictionary<string, RoleData> GetChooseRole()
    {
        return mChoose;
    }

    /// <summary>Heroes that could be fielded at all (not locked out).</summary>
    public int GetAllRoleCount()
    {
        int count = 0;
        for (int i = 0; i < mRoles.Count; i++)
        {
            if (!lockInBattleRoleDic.ContainsKey(mRoles[i].Sid)) count++;
        }
        return count;
    }

    /// <summary>True when the team is full or every available hero is already in it.</summary>
    public bool CheckChooseOver()
    {
        return mChoose.Count >= mMaxCount || mChoose.Count >= GetAllRoleCount();
    }

    /// <summary>
    /// True when the required heroes (and, with a level condition, its needed heroes) are in the
    /// team; showTips reports a missing one.
    /// </summary>
    public bool CheckChooseRoleCondition(bool showTips)
    {
        List<string> need = new List<string>(mNecessary);
        if (LevelConditionDB != null && LevelConditionDB.needSids != null) need.AddRange(LevelConditionDB.needSids);
        for (int i = 0; i < need.Count; i++)
        {
            if (string.IsNullOrEmpty(need[i]) || mChoose.ContainsKey(need[i]) || Find(need[i]) == null) continue;
            if (showTips) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHeros"), Vector3.zero);
            return false;
        }
        return true;
    }

    /// <summary>The guard heroes joined with ",", an empty slot sent as "0".</summary>
    public string GetGuardFighterRolesStr()
    {
        int count = Mathf.Max(mGuardCount, GuardFighterRoles.Count);
        string[] sids = new string[count];
        for (int i = 0; i < count; i++)
            sids[i] = i < GuardFighterRoles.Count && !string.IsNullOrEmpty(GuardFighterRoles[i]) ? GuardFighterRoles[i] : "0";
        return string.Join(",", sids);
    }

    public void SetGuardCound(int count)
    {
        mGuardCount = count;
    }

    /// <summary>Shows the back button (pickers opened over another screen hide it otherwise).</summary>
    public void SetBackEnable()
    {
        if (mBackBtn != null) mBackBtn.gameObject.SetActive(true);
    }

    public void LoadBg(string path)
    {
        if (bgTexture != null) bgTexture.load(path);
    }

    public void CloseWiget()
    {
        Close();
    }

    /// <summary>Closes the picker alone, as CloseWiget() does: no caller shows the flag doing more (the back buttons passing true keep or reopen the screen that opened the picker).</summary>
    public void CloseWiget(bool closeParent)
    {
        Close();
    }

    public void CloseWiget(CallBack onClosed)
    {
        Close();
        if (onClosed != null) onClosed();
    }
}
