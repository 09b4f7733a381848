/*
 * Lays out heroes for cross-server war teams across six slots in a fixed front-to-back order: Q_1,
 * Q_2, Z_1, Z_2, H_1, H_2. Adding a hero pushes back the already placed heroes it should stand
 * ahead of, by range class and then hate, and drops it into the first free slot; removing one
 * pulls every later hero forward a slot. Slots past the configured battle count are locked with
 * their unlock values from config. Saving writes the teams and guard heroes into the shared
 * ServerWarModel and, during enrollment, sends a match request. Once matched, the model's
 * isMatchOk flag blocks further edits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 跨服战队伍布阵
/// </summary>
public class ServerWarChooseHero : ChooseTeamBase{

    /// <summary>
    /// Shared ServerWarModel singleton, cached in Awake and read by Start, the save flow and the
    /// edit guards.
    /// </summary>
    private ServerWarModel mModel;
    /// <summary>
    /// 防守阵型位置
    /// Z2
    /// </summary>
    private Transform Z_2;

    /// <summary>
    /// base.Awake runs first, then the model is cached; Unity calls Awake before Start, so mModel
    /// is set by the time Start reads GuardHeros.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        mModel = ServerWarModel.inst;
    }

    protected override void Start()
    {
        // The base setup runs before guard data is copied, so the local GuardHeros list is filled
        // on top of whatever the base prepared.
        base.Start();

        //初始化 护卫
        for (int i = 0; i < mModel.GuardHeros.Length; i++)
        {
            // Null, empty and "0" entries are skipped, so only real hero ids reach the list. For
            // example, a model array of ["12", "0"] yields ["12"].
            if (!string.IsNullOrEmpty(mModel.GuardHeros[i]) && !mModel.GuardHeros[i].Equals("0"))
                GuardHeros.Add(mModel.GuardHeros[i]);
        }

        // The ids are copied before this check, so GuardHeros holds the model's guards even when
        // the guard feature is closed; only the slot count and guard UI setup are skipped.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroGuard))
        {
            return;
        }
        else
        {
            // This view allows two guard slots; MaxGuardCount, later passed to the guard chooser,
            // comes from the base class.
            SetGuardNum(2);
            InitGuard(true);
        }
    }


    /// <summary>
    /// Every slot method in this class dereferences Z_2, so Init must run before any of them.
    /// </summary>
    public override void Init()
    {
        base.Init();

        Z_2 = transform.Find("Content/roles/models/Z2");
        // Z2 is inserted at index 2 of the base position list, so it comes straight after the
        // first two entries of that list.
        chooseRolePosList.Insert(2, Z_2);
    }

    /// <summary>
    /// Fills the first empty slot in front-to-back order Q_1, Q_2, Z_1, Z_2, H_1, H_2. When all six
    /// are occupied, nothing is added. AddCalculatePos relies on this after pushing heroes back:
    /// the slot vacated by the first pushed hero is the first empty one.
    /// </summary>
    protected override void AddPos(RoleData curRole)
    {
        if (Q_1.childCount == 0)
        {
            AddChooseRole(Q_1.gameObject, curRole);
        }
        else if (Q_2.childCount == 0)
        {
            AddChooseRole(Q_2.gameObject, curRole);
        }
        else if (Z_1.childCount == 0)
        {
            AddChooseRole(Z_1.gameObject, curRole);
        }
        else if (Z_2.childCount == 0)
        {
            AddChooseRole(Z_2.gameObject, curRole);
        }
        else if (H_1.childCount == 0)
        {
            AddChooseRole(H_1.gameObject, curRole);
        }
        else if (H_2.childCount == 0)
        {
            AddChooseRole(H_2.gameObject, curRole);
        }

    }

    /// <summary>
    /// Hides the "zw" child of the UI_RolesTransf entry whose name matches posName. A name that
    /// matches no slot is ignored.
    /// </summary>
    protected override void DisablePosIcon(string posName)
    {
        if (posName.Equals(Q_1.name))
        {
            UI_RolesTransf.transform.Find(Q_1.name + "/zw").gameObject.SetActive(false);
        }
        else if (posName.Equals(Q_2.name))
        {
            UI_RolesTransf.transform.Find(Q_2.name + "/zw").gameObject.SetActive(false);
        }
        else if (posName.Equals(Z_2.name))
        {
            UI_RolesTransf.transform.Find(Z_2.name + "/zw").gameObject.SetActive(false);
        }
        else if (posName.Equals(Z_1.name))
        {
            UI_RolesTransf.transform.Find(Z_1.name + "/zw").gameObject.SetActive(false);
        }
        else if (posName.Equals(H_1.name))
        {
            UI_RolesTransf.transform.Find(H_1.name + "/zw").gameObject.SetActive(false);
        }
        else if (posName.Equals(H_2.name))
        {
            UI_RolesTransf.transform.Find(H_2.name + "/zw").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs when the hero at posName leaves. It collects the heroes of every later slot in
    /// front-to-back order and moves each one slot forward. Because each move reads the hero's
    /// current parent, processing front to back shifts the row by exactly one. Each move hides the
    /// vacated slot's zw icon and shows the target's, so after the chain only the last previously
    /// occupied slot ends up hidden.
    /// </summary>
    protected override void RemoveCalculatePos(string posName)
    {
        List<GameObject> moves = new List<GameObject>();
        // Example: removing Q_1 with Q_2 and Z_1 filled moves Q_2's hero to Q_1 and then Z_1's
        // hero to Q_2, leaving Z_1 empty with its zw hidden.
        if (Q_1.name.Equals(posName))
        {
            if (Q_2.childCount > 0)
            {
                moves.Add(Q_2.GetChild(0).gameObject);
            }
            if (Z_1.childCount > 0)
            {
                moves.Add(Z_1.GetChild(0).gameObject);
            }
            if (Z_2.childCount > 0)
            {
                moves.Add(Z_2.GetChild(0).gameObject);
            }
            if (H_1.childCount > 0)
            {
                moves.Add(H_1.GetChild(0).gameObject);
            }
            if (H_2.childCount > 0)
            {
                moves.Add(H_2.GetChild(0).gameObject);
            }
        }
        else if (Q_2.name.Equals(posName))
        {
            if (Z_1.childCount > 0)
            {
                moves.Add(Z_1.GetChild(0).gameObject);
            }
            if (Z_2.childCount > 0)
            {
                moves.Add(Z_2.GetChild(0).gameObject);
            }
            if (H_1.childCount > 0)
            {
                moves.Add(H_1.GetChild(0).gameObject);
            }
            if (H_2.childCount > 0)
            {
                moves.Add(H_2.GetChild(0).gameObject);
            }
        }
        else if (Z_1.name.Equals(posName))
        {
            if (Z_2.childCount > 0)
            {
                moves.Add(Z_2.GetChild(0).gameObject);
            }
            if (H_1.childCount > 0)
            {
                moves.Add(H_1.GetChild(0).gameObject);
            }
            if (H_2.childCount > 0)
            {
                moves.Add(H_2.GetChild(0).gameObject);
            }
        }
        else if (Z_2.name.Equals(posName))
        {
            if (H_1.childCount > 0)
            {
                moves.Add(H_1.GetChild(0).gameObject);
            }
            if (H_2.childCount > 0)
            {
                moves.Add(H_2.GetChild(0).gameObject);
            }
        }
        else if (H_1.name.Equals(posName))
        {
            if (H_2.childCount > 0)
            {
                moves.Add(H_2.GetChild(0).gameObject);
            }
        }

        // No later hero exists, for example when posName is H_2 or is the last occupied slot, so
        // only the removed slot's own icon needs hiding.
        if (moves.Count <= 0)
        {
            DisablePosIcon(posName);
        }

        for (int i = 0; i < moves.Count; i++)
        {
            // Each branch reparents the hero, tweens it to the new slot's origin over 0.2 seconds,
            // copies the target's position sprite, then swaps the zw visibility from the old slot
            // to the new one.
            if (moves[i].transform.parent == H_2)
            {
                moves[i].transform.parent = H_1;
                TweenPosition.Begin(moves[i], 0.2f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(H_1.name + "/zw"));
                UI_RolesTransf.transform.Find(H_2.name + "/zw").gameObject.SetActive(false);
                UI_RolesTransf.transform.Find(H_1.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == H_1)
            {
                moves[i].transform.parent = Z_2;
                TweenPosition.Begin(moves[i], 0.2f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(Z_2.name + "/zw"));
                UI_RolesTransf.transform.Find(H_1.name + "/zw").gameObject.SetActive(false);
                UI_RolesTransf.transform.Find(Z_2.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Z_2)
            {
                moves[i].transform.parent = Z_1;
                TweenPosition.Begin(moves[i], 0.2f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(Z_1.name + "/zw"));
                UI_RolesTransf.transform.Find(Z_2.name + "/zw").gameObject.SetActive(false);
                UI_RolesTransf.transform.Find(Z_1.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Z_1)
            {
                moves[i].transform.parent = Q_2;
                TweenPosition.Begin(moves[i], 0.2f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(Q_2.name + "/zw"));
                UI_RolesTransf.transform.Find(Z_1.name + "/zw").gameObject.SetActive(false);
                UI_RolesTransf.transform.Find(Q_2.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Q_2)
            {
                moves[i].transform.parent = Q_1;
                TweenPosition.Begin(moves[i], 0.2f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(Q_1.name + "/zw"));
                UI_RolesTransf.transform.Find(Q_2.name + "/zw").gameObject.SetActive(false);
                UI_RolesTransf.transform.Find(Q_1.name + "/zw").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Coroutine that makes room for curRole and then places it. All work runs before the single
    /// yield at the end, so it finishes in the first step of the coroutine.
    /// </summary>
    protected override IEnumerator AddCalculatePos(RoleData curRole)
    {
        List<GameObject> moves = new List<GameObject>();
        List<string> removeId = new List<string>();

        //移除无效缓存
        foreach (var kvp in ChooseRoleCache)
        {
            // Destroyed Unity objects compare equal to null, so cache entries whose GameObject is
            // gone are collected here.
            if (kvp.Value == null)
            {
                removeId.Add(kvp.Key);
            }
        }
        // Removal happens in a second loop because a Dictionary cannot be modified while it is
        // being enumerated.
        foreach (var id in removeId)
        {
            ChooseRoleCache.Remove(id);
        }

        // Decides, for each placed hero, whether curRole should stand ahead of it. Near goes ahead
        // of every Middle and Far hero and of Near heroes with lower hate. Middle goes ahead of
        // Far heroes and of Middle heroes with lower hate. Far goes ahead only of Far heroes with
        // lower hate. Equal hate is never pushed, so a newcomer lands after its ties.
        foreach (KeyValuePair<string, GameObject> kvp in ChooseGoCache)
        {
            RoleData r = kvp.Value.GetComponent<RecordRole>().Role;//获取存储的英雄数据


            // Example: Q_1 is Near with hate 5, Q_2 is Middle and Z_1 is Far. Adding a Near hero
            // with hate 3 pushes Q_2 and Z_1 but not Q_1, so the new hero ends up in Q_2.
            if (curRole.baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                if (r.baseData.RolePosType == DefRole.eRolePosType.Near)
                {
                    if (curRole.baseData.hate > r.baseData.hate)
                    {
                        moves.Add(kvp.Value);
                    }
                }
                else if (r.baseData.RolePosType == DefRole.eRolePosType.Middle)
                {
                    moves.Add(kvp.Value);
                }
                else if (r.baseData.RolePosType == DefRole.eRolePosType.Far)
                {
                    moves.Add(kvp.Value);
                }
            }
            else if (curRole.baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                if (r.baseData.RolePosType == DefRole.eRolePosType.Middle)
                {
                    if (curRole.baseData.hate > r.baseData.hate)
                    {
                        moves.Add(kvp.Value);
                    }
                }
                else if (r.baseData.RolePosType == DefRole.eRolePosType.Far)
                {
                    moves.Add(kvp.Value);
                }
            }
            else if (curRole.baseData.RolePosType == DefRole.eRolePosType.Far)
            {
                if (r.baseData.RolePosType == DefRole.eRolePosType.Far)
                {
                    if (curRole.baseData.hate > r.baseData.hate)
                    {
                        moves.Add(kvp.Value);
                    }
                }
            }
        }

        // Each pushed hero moves one slot back based on its current parent. A hero already in H_2
        // has no branch and stays put. Only the target's zw icon is shown here; the vacated slot
        // is refilled by AddPos.
        for (int i = 0; i < moves.Count; i++)
        {
            if (moves[i].transform.parent == H_1)
            {
                moves[i].transform.parent = H_2;
                // The backward shift tweens over 0.1 seconds, half the 0.2-second forward shift
                // used on removal.
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(H_2.name + "/zw"));
                UI_RolesTransf.transform.Find(H_2.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Z_2)
            {
                moves[i].transform.parent = H_1;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(H_1.name + "/zw"));
                UI_RolesTransf.transform.Find(H_1.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Z_1)
            {
                moves[i].transform.parent = Z_2;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(Z_2.name + "/zw"));
                UI_RolesTransf.transform.Find(Z_2.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Q_2)
            {
                moves[i].transform.parent = Z_1;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(Z_1.name + "/zw"));
                UI_RolesTransf.transform.Find(Z_1.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Q_1)
            {
                moves[i].transform.parent = Q_2;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(Q_2.name + "/zw"));
                UI_RolesTransf.transform.Find(Q_2.name + "/zw").gameObject.SetActive(true);
            }
        }

        // Reparenting updates childCount at once, so AddPos sees the slot vacated by the first
        // pushed hero as the first empty one. With no pushes, the hero simply goes to the first
        // free slot.
        AddPos(curRole);

        yield return 1;
    }

    /// <summary>
    /// Wraps the "limit" config's int array as the single element of the list. When the key is
    /// missing or the array is empty, it returns null, and LoadLockZw then skips the level labels.
    /// </summary>
    public override List<int[]> GetTeanCanBattleCons()
    {
        if (GameConfig.contains<ServerWarConfig>("limit"))
        {
            ServerWarConfig cfg = GameConfig.get<ServerWarConfig>("limit");
            if (cfg.arrayInt.Length != 0)
            {
                List<int[]> list = new List<int[]>();
                // LoadLockZw reads elements 1 through 5 of this array as the values for Q2, Z1,
                // Z2, H1 and H2, so the array needs at least six entries once a slot is locked.
                list.Add(cfg.arrayInt);
                return list;
            }
        }
        return null;
    }

    /// <summary>
    /// Locks every slot after the first TeamCanBattleNum slots in order Q1, Q2, Z1, Z2, H1, H2.
    /// Each locked slot's button is disabled and tinted, its "lock" child is shown, and its labels
    /// are filled. Q1 is never locked.
    /// </summary>
    public override void LoadLockZw(List<int[]> cons)
    {
        string tip = Lang.get("serverWar_tips_06");
        FUIButton btnQ_2 = this.find<FUIButton>(UI_RolesTransf, "Q2");
        FUIButton btnZ_2 = this.find<FUIButton>(UI_RolesTransf, "Z2");
        FUIButton btnZ_1 = this.find<FUIButton>(UI_RolesTransf, "Z1");
        FUIButton btnH_1 = this.find<FUIButton>(UI_RolesTransf, "H1");
        FUIButton btnH_2 = this.find<FUIButton>(UI_RolesTransf, "H2");

        // Example: a value of 3 locks Z2, H1 and H2 and shows cons[0][3], cons[0][4] and
        // cons[0][5] on them. Values outside 1 to 5 fall to default and lock nothing.
        switch (TeamCanBattleNum)
        {
            case 1:
                //Card_Q1
                btnQ_2.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                btnZ_1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                btnZ_2.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                btnH_1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                btnH_2.SetBttonDisableState(UIButtonColor.State.Disabled, true);

                btnQ_2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                btnZ_1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                btnZ_2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                btnH_1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                btnH_2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;

                btnQ_2.transform.Find("lock").gameObject.SetActive(true);
                btnZ_1.transform.Find("lock").gameObject.SetActive(true);
                btnZ_2.transform.Find("lock").gameObject.SetActive(true);
                btnH_1.transform.Find("lock").gameObject.SetActive(true);
                btnH_2.transform.Find("lock").gameObject.SetActive(true);

                // When cons is null, the level labels keep their previous text; the description is
                // set either way.
                if (cons != null)
                {
                    this.find<FUILabel>(UI_RolesTransf, "Q2/lock/Tips/lv").setText(cons[0][1].ToString());
                    this.find<FUILabel>(UI_RolesTransf, "Z1/lock/Tips/lv").setText(cons[0][2].ToString());
                    this.find<FUILabel>(UI_RolesTransf, "Z2/lock/Tips/lv").setText(cons[0][3].ToString());
                    this.find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/lv").setText(cons[0][4].ToString());
                    this.find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/lv").setText(cons[0][5].ToString());
                }

                this.find<FUILabel>(UI_RolesTransf, "Q2/lock/Tips/desc").setText(tip);
                this.find<FUILabel>(UI_RolesTransf, "Z1/lock/Tips/desc").setText(tip);
                this.find<FUILabel>(UI_RolesTransf, "Z2/lock/Tips/desc").setText(tip);
                this.find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/desc").setText(tip);
                this.find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/desc").setText(tip);
                break;

            case 2:
                //Card_Q1, Card_Q2
                btnZ_1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                btnZ_2.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                btnH_1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                btnH_2.SetBttonDisableState(UIButtonColor.State.Disabled, true);

                btnZ_1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                btnZ_2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                btnH_1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                btnH_2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;

                btnZ_1.transform.Find("lock").gameObject.SetActive(true);
                btnZ_2.transform.Find("lock").gameObject.SetActive(true);
                btnH_1.transform.Find("lock").gameObject.SetActive(true);
                btnH_2.transform.Find("lock").gameObject.SetActive(true);

                if (cons != null)
                {
                    this.find<FUILabel>(UI_RolesTransf, "Z1/lock/Tips/lv").setText(cons[0][2].ToString());
                    this.find<FUILabel>(UI_RolesTransf, "Z2/lock/Tips/lv").setText(cons[0][3].ToString());
                    this.find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/lv").setText(cons[0][4].ToString());
                    this.find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/lv").setText(cons[0][5].ToString());
                }

                this.find<FUILabel>(UI_RolesTransf, "Z1/lock/Tips/desc").setText(tip);
                this.find<FUILabel>(UI_RolesTransf, "Z2/lock/Tips/desc").setText(tip);
                this.find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/desc").setText(tip);
                this.find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/desc").setText(tip);
                break;
            case 3:
                //Card_Q1, Card_Q2, Card_Z1
                btnZ_2.SetBttonDisableState(UIButtonColor.State.Disabled,true);
                btnH_1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                btnH_2.SetBttonDisableState(UIButtonColor.State.Disabled, true);

                btnZ_2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                btnH_1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                btnH_2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;

                btnZ_2.transform.Find("lock").gameObject.SetActive(true);
                btnH_1.transform.Find("lock").gameObject.SetActive(true);
                btnH_2.transform.Find("lock").gameObject.SetActive(true);

                if (cons != null)
                {
                    this.find<FUILabel>(UI_RolesTransf, "Z2/lock/Tips/lv").setText(cons[0][3].ToString());
                    this.find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/lv").setText(cons[0][4].ToString());
                    this.find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/lv").setText(cons[0][5].ToString());
                }

                this.find<FUILabel>(UI_RolesTransf, "Z2/lock/Tips/desc").setText(tip);
                this.find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/desc").setText(tip);
                this.find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/desc").setText(tip);
                break;
            case 4:
                //Card_Q1, Card_Q2, Card_Z1, Card_Z2
                btnH_1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                btnH_2.SetBttonDisableState(UIButtonColor.State.Disabled, true);

                btnH_1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                btnH_2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;

                btnH_1.transform.Find("lock").gameObject.SetActive(true);
                btnH_2.transform.Find("lock").gameObject.SetActive(true);

                if (cons != null)
                {
                    this.find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/lv").setText(cons[0][4].ToString());
                    this.find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/lv").setText(cons[0][5].ToString());
                }

                this.find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/desc").setText(tip);
                this.find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/desc").setText(tip);
                break;
            case 5:
                //Card_Q1, Card_Q2, Card_Z1, Card_Z2, Card_H1
                btnH_2.SetBttonDisableState(UIButtonColor.State.Disabled, true);

                btnH_2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;

                btnH_2.transform.Find("lock").gameObject.SetActive(true);

                if (cons != null)
                {
                    this.find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/lv").setText(cons[0][5].ToString());
                }

                this.find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/desc").setText(tip);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns one list of hero ids per team straight from the model.
    /// </summary>
    public override List<string>[] InitTeam()
    {
        return mModel.GetMyHeroSids();
    }

    /// <summary>
    /// Reads the per-team battle count from the config entry keyed "1". AllTeamHeroCountIsMax uses
    /// this value as the full-team size.
    /// </summary>
    public override int GetTeamCanBattleNum()
    {
        return GameConfig.get<ServerWarConfig>("1").dataInt;
    }

    /// <summary>
    /// The team count is the length of the model's per-team array, fetched anew on each call.
    /// </summary>
    public override int GetTeamCount()
    {
        return mModel.GetMyHeroSids().Length;
    }

    /// <summary>
    /// (int)CurrentTeam is compared against count minus one, so the enum is used as a zero-based
    /// team index. With three teams, indices 0 and 1 show "next" and index 2 shows "save".
    /// </summary>
    public override void LoadNextAndSave()
    {
        int curTeamIndex = (int)CurrentTeam;
        int maxTeam = GetTeamCount();
        if (curTeamIndex < maxTeam - 1)
        {
            //下一组
            SaveBtn.SetBtnText(Lang.get("galaxyNextTeam"));
        }
        else//当前组为最后一组
        {
            //保存队伍
            SaveBtn.SetBtnText(Lang.get("galaxySaveTeam"));
        }
    }

    /// <summary>
    /// Switches to the next team by sending "OnClick" to its tab: one to two, two to three, and
    /// from the last team back to one. With a single team nothing happens.
    /// </summary>
    public override void OnChangeTeamClick(GameObject go)
    {
        int teamCount = GetTeamCount();
        switch (CurrentTeam)
        {
            case Def.eChooseTeam.TeamOne:
                //切换二队
                if (teamCount > 1)
                    TeamTwo.SendMessage("OnClick");
                break;
            // With two teams, team two is last and wraps to team one; with three, it advances to
            // team three.
            case Def.eChooseTeam.TeamTwo:
                if (teamCount == 2)
                    TeamOne.SendMessage("OnClick");
                else if (teamCount == 3)
                    TeamThree.SendMessage("OnClick");
                break;
            case Def.eChooseTeam.TeamThree:
                //切换一队
                if (teamCount == 3)
                    TeamOne.SendMessage("OnClick");
                break;
        }
    }

    /// <summary>
    /// Advances to the next team until the last one. On the last team it validates and saves
    /// through SaveHeroAndGetNextState or OnBackClick.
    /// </summary>
    public override void OnNextAndSave(GameObject go)
    {
        int curTeamIndex = (int)CurrentTeam;
        int maxTeam = GetTeamCount();
        // OnChangeTeamClick always moves forward from a non-last team, so this walks the teams in
        // order.
        if (curTeamIndex < maxTeam - 1)
        {
            //下一组
            OnChangeTeamClick(null);
        }
        else//当前组为最后一组
        {
            //队伍必须有人
            if (HaveTeamIsNull())
            {
                // Every team needs at least one hero before anything is saved.
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
            }
            else//保存队伍
            {
                //当相同阵容的人数到达上限之后不需要弹出提示框
                if (AllTeamHeroCountIsMax() == true)
                {
                    // Every team is full, so saving goes ahead without asking.
                    SaveHeroAndGetNextState();
                }
                else
                {
                    // During enrollment before a match, a team that is not full needs
                    // confirmation. Outside that state the view just closes, and OnBackClick
                    // caches the teams only when matched or when the state is none.
                    if (mModel.currentState == ServerWarModel.StateType.enterFor && !mModel.isMatchOk)
                    {
                        MessageBoxInfo info = new MessageBoxInfo();
                        info.zPos = -500;
                        info.maxDepth = true;
                        info.tag = "MessageBox";
                        info.content = Lang.get("serverWar_tips_29");
                        info.btns = Lang.get("serverWar_tips_30");
                        info.callback = (int types, object[] args) =>
                        {
                            // Only button type 1 continues the save; any other choice leaves the
                            // view open.
                            if (types == 1)
                                SaveHeroAndGetNextState();
                        };
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, info);
                    }
                    else
                    {
                        OnBackClick(null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any team list is empty, and false when there are no teams at all.
    /// </summary>
    private bool HaveTeamIsNull()
    {
        bool bResult = false;
        for (int i = 0; i < CacheTeam.Length; i++)
        {
            if (CacheTeam[i].Count == 0)
            {
                bResult = true;
                break;
            }
        }
        return bResult;
    }

    /// <summary>
    /// Returns false as soon as any team has fewer heroes than the battle count. For example, with
    /// a count of 5, teams of 5 and 4 give false. No teams gives true.
    /// </summary>
    private bool AllTeamHeroCountIsMax()
    {
        bool bResult = true;
        int teamCanBattleCount = GetTeamCanBattleNum();
        for (int i = 0; i < CacheTeam.Length; i++)
        {
            if (CacheTeam[i].Count < teamCanBattleCount)
            {
                bResult = false;
                break;
            }
        }
        return bResult;
    }

    /// <summary>
    /// Only the enrollment state without a match yet does real work; every other state just closes
    /// the view.
    /// </summary>
    private void SaveHeroAndGetNextState()
    {
        //缓存选择的信息
        if (mModel.currentState == ServerWarModel.StateType.enterFor)
        {
            //匹配当前界面是否准备匹配比赛
            if (!mModel.isMatchOk)
            {
                mModel.ConvertToMyTeam(CacheTeam);
                string heroStr = mModel.GetMyTeamHeroStr();
                // When the built hero string is null or empty, nothing more happens and the view
                // stays open.
                if (!string.IsNullOrEmpty(heroStr))
                {
                    //匹配
                    if (mModel.MyCanMatch())
                    {
                        SetGuardData();
                        // Guard heroes are written to the model before the request is sent. In the
                        // success callback, isMatchOk is set before OnBackClick, so that close
                        // caches the teams into the model.
                        GameNetBase.getNet<ServerWarNet>().MatchServerWar(heroStr, () =>
                        {
                            mModel.isMatchOk = true;
                            GlobalEvent.dispatch(eEventName.ServerWarMyMatchSuccess);
                            OnBackClick(null);
                        });
                    }
                    else
                    {
                        OnBackClick(null);
                    }
                }
            }
            else
            {
                OnBackClick(null);
            }
        }
        else
        {
            OnBackClick(null);
        }
    }

    /// <summary>
    /// After the base close, the teams are cached into the model only when a match is in place or
    /// the state is none. The model dictionary is cleared first, so only current teams remain.
    /// </summary>
    public override void OnBackClick(GameObject go)
    {
        base.OnBackClick(go);

        if (mModel.isMatchOk || mModel.currentState == ServerWarModel.StateType.none)
        {
            mModel.ClearDic();
            for (int i = 0; i < CacheTeam.Length; i++)
            {
                // Teams are stored under their index as a string key, "0", "1", "2".
                mModel.CacheHeroToDic(i.ToString(), CacheTeam[i]);
            }
        }
    }

    /// <summary>
    /// CurrentTeam must be set before LoadNextAndSave reads it for the button text, and both happen
    /// before the base load runs.
    /// </summary>
    public override void Load(AsyncCombiner combiner, Def.eChooseTeam team = Def.eChooseTeam.TeamOne)
    {
        CurrentTeam = team;
        LoadNextAndSave();

        base.Load(combiner,team);
    }

    /// <summary>
    /// While matched, changes are refused with a tip; only initial population with isInit set still
    /// goes through.
    /// </summary>
    protected override void ChooseRole(RoleData curRole, bool isLoadCache = true, bool isInit = false)
    {
        //匹配时不允许修改英雄布阵
        if (mModel.isMatchOk && !isInit)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_40"));
        }
        else
            base.ChooseRole(curRole, isLoadCache, isInit);
    }

    /// <summary>
    /// Removal has no init exception, so no hero can leave a team while matched.
    /// </summary>
    protected override void RemoveRole(RoleData role)
    {
        //匹配时不允许修改英雄布阵
        if (mModel.isMatchOk)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_40"));
        }
        else
            base.RemoveRole(role);
    }

    /// <summary>
    /// Each team tab handler runs the base switch first and then refreshes the guard icon for the
    /// newly shown team.
    /// </summary>
    public override void OnSelectTeamOne(GameObject go)
    {
        base.OnSelectTeamOne(go);
        SetGuardIcon();
    }
    public override void OnSelectTeamTwo(GameObject go)
    {
        base.OnSelectTeamTwo(go);
        SetGuardIcon();
    }

    public override void OnSelectTeamThree(GameObject go)
    {
        base.OnSelectTeamThree(go);
        SetGuardIcon();
    }

    /// <summary>
    /// Refused with a tip while the guard feature is closed, matching the check in Start.
    /// </summary>
    public override void OnGuardClick(GameObject go)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroGuard))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroGuard_NotOpen"));
            return;
        }
        // Collects the ids placed in any team into a HashSet, so a hero used in several teams
        // appears once. Null team lists are skipped.
        HashSet<string> hero = new HashSet<string>();
        for (int j = 0; j < CacheTeam.Length; j++)
        {
            if (CacheTeam[j] == null)
                continue;
            for (int i = 0; i < CacheTeam[j].Count; i++)
            {
                hero.Add(CacheTeam[j][i]);
            }
        }
        // Opens the guard chooser with the current guards, the placed-hero set, MaxGuardCount and
        // ShowFight as the result callback.
        GetWidgets<HeroGuardChooseRoleFight>("HeroGuardView/HeroGuardChooseRoleFight", (HeroGuardChooseRoleFight v) =>
        {
            v.SetData(GuardHeros, hero ,MaxGuardCount,new CallBack<List<string>>(ShowFight));
            // When the chooser view is destroyed, the guard display is initialised again with
            // false.
            v.AddEvent(eEventName.ViewDestroy, (obj) => InitGuard(false));
        }, transform.parent, false);
    }

    /// <summary>
    /// Writes the local guard list into the model's fixed-length array. Every entry is cleared
    /// first, then filled from the list up to its count; list items beyond the array length are
    /// dropped. For example, an array of length 2 and the list ["a"] give ["a", null].
    /// </summary>
    public void SetGuardData()
    {
        for (int i = 0; i < mModel.GuardHeros.Length; i++)
        {
            mModel.GuardHeros[i] = null;
            // Slots past the list's end stay null rather than keeping an old guard.
            if (i >= GuardHeros.Count)
                continue;
            mModel.GuardHeros[i] = GuardHeros[i];
        }
    }
}
