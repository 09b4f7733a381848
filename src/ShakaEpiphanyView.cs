/*
 * Runs a guild activity screen where the player draws a set of beads (values held in
 * SociatySystemModel.CurrentDeads), rerolls them for free or for currency, and claims awards
 * chosen by how many beads equal 1. Start wires the buttons, binds two cameras to temporary render
 * textures, fills labels and awards, and subscribes to a global event that OnDestroy removes.
 * Button handlers call SociatySystemNet, which updates the shared SociatySystemModel singleton;
 * their callbacks then relabel counts, switch the button set through ChangeBtnState, and reveal
 * beads and awards through ShowEffect, either after a 9-second effect or a 0.3-second delay. A
 * coroutine cycles speech-bubble lines from config, and Update forces a full refresh at 05:00:03.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ShakaEpiphanyView : BaseViewWidgets {
    #region  UI组件对象
    /// <summary>
    /// Hidden and shown in turn by the DialogShow coroutine.
    /// </summary>
    private GameObject _dialogFrame;
    private FUILabel _dialogLabel;
    /// <summary>
    /// Index of the next SociatyShakaDialogConfig row to show; wraps to 0 when it reaches the row
    /// count.
    /// </summary>
    private int _dialogID;
    /// <summary>
    /// Root of the bead display; hidden before a reroll request and toggled off then on after beads
    /// are redrawn.
    /// </summary>
    private GameObject _deads;
    private FUILabel _hasJoinedTimes;
    private FUILabel _canChangeTimes;
    private FUIButton _awardBoxBtn;
    /// <summary>
    /// Loaded per user from PlayerPrefs in SetSkipBtnState and flipped by SkipAnimation; when true,
    /// ShowEffect and AllDunWu skip the 9-second effect.
    /// </summary>
    private bool _skipAnimation;
    private UIGrid _itemGrid;
    private GameObject _itemPrefab;
    private FUIButton _playBtn;
    private FUIButton _allDunWuBtn;
    private FUIButton _allDunWuJiXuBtn;
    private FUIButton _changeBtn;
    private FUIButton _sureBtn;
    private FUILabel _freeChangeLabel;
    private FUILabel _costLabel;
    private GameObject _cost;
    private FUIButton _backBtn;
    private FUIButton _skipBtn;
    private FUIButton _getAwardBtn;
    private Transform _userTitle;
    private Transform _guanquanPrefab;
    /// <summary>
    /// Halo instances that ShowDeadsInfo adds to beads of value 1; hidden while the rules or
    /// box-award panel is open, and destroyed by ClearGuangEffect before a new draw.
    /// </summary>
    private List<Transform> _guanquanList;
    private Transform _shakaSkill;
    /// <summary>
    /// Renders into a temporary texture created in RenderTex and released in OnDestroy through this
    /// camera's targetTexture.
    /// </summary>
    private Camera _camera;
    private FUITexture _rTexture;
    private Transform _effect;
    private Camera _effectCamera;
    private Transform _content;
    private Transform _ruleView;
    private FUIButton _ruleBtn;
    private UILabel _ruleNameTitle;
    private FUIButton _ruleClose;
    private UIGrid _ruleGrid;
    private Transform _rulePrefab;
    private Transform roleRoot;

    #endregion

    #region  生命周期
    /// <summary>
    /// Caches components by hierarchy path, so these paths must match the prefab layout or find
    /// returns nothing.
    /// </summary>
    protected override void Awake()
	{
        base.Awake();

        this._dialogFrame = this.find(this.gameObject, "Content/Main/Dialog");
        this._dialogLabel = this.find<FUILabel>(this._dialogFrame, "Label");
        this._dialogID = 0;
        this._deads = this.find("Content/Main/Deads");

        this._content = this.find<Transform>("Content");
        this._hasJoinedTimes = this.find<FUILabel>("Content/Main/Desc/PlayedCount/Label");
        this._canChangeTimes = this.find<FUILabel>("Content/Main/Desc/ChangeCount/Label");
        this._awardBoxBtn = this.find<FUIButton>("Content/Main/AwardBox");
        this._itemGrid = this.find<UIGrid>("Content/Main/CanGetAward/Grid");
        // Shared CommonItem template, cloned for award items in both the main grid and the rules
        // panel.
        this._itemPrefab = ViewInfo.DicGet("CommonItem").gameObject;
        this._playBtn = this.find<FUIButton>("Content/Main/Buttons/StartBtn");
        this._allDunWuBtn = this.find<FUIButton>("Content/Main/Buttons/AllDunWuBtn");
        this._allDunWuJiXuBtn = this.find<FUIButton>("Content/Main/Buttons/AllDunWuJiXuBtn");
        this._changeBtn = this.find<FUIButton>("Content/Main/Buttons/ChangeBtn");
        this._sureBtn = this.find<FUIButton>("Content/Main/Buttons/SureBtn");
        this._freeChangeLabel = this.find<FUILabel>("Content/Main/Buttons/ChangeBtn/ChangeCount");
        this._cost = this.find("Content/Main/Cost");
        this._costLabel = this.find<FUILabel>("Content/Main/Cost/CostLabel");
        this._backBtn = this.find<FUIButton>("Content/Main/Buttons/CloseBtn");
        this._skipBtn = this.find<FUIButton>("Content/Main/Buttons/SkipState");
        this._guanquanPrefab = this.find<Transform>("Content/Main/guangquan");
        this._getAwardBtn = this.find<FUIButton>("Content/Main/Buttons/GetBtn");
        this._guanquanList = new List<Transform>();
        this._shakaSkill = this.find<Transform>("SkillEffect");
        this._camera = this.find<Camera>("Content/Render/Camera");
        this._rTexture = this.find<FUITexture>("Content/Main/RenderTexture");
        this._effect = this.find<Transform>("Effect");
        this._effectCamera = this.find<Camera>("SkillEffect/Shaka_skill2_R/Shaka_skill2_R/Camera/Main Camera");
        //规则
        this._ruleView = this.find<Transform>("RulesView");
        this._ruleBtn = this.find<FUIButton>("Content/Main/Buttons/RuleBtn");
        this._ruleNameTitle = this.find<UILabel>("RulesView/Tittle/Label");
        this._ruleClose = this.find<FUIButton>("RulesView/close");
        this._ruleGrid = this.find<UIGrid>("RulesView/ruleRoot/uiGrid");
        this._rulePrefab = this.find<Transform>("RulesView/ruleRoot/rulePrefab");
        this.roleRoot = this.find<Transform>("Content/Render/roleRoot");
    }
	/// <summary>
	/// RenderTex runs before SetInfoShow so the render textures are bound before the first refresh;
	/// the global event subscribed at the end is removed in OnDestroy.
	/// </summary>
	protected override void Start()
	{
        base.Start();
        StartCoroutine(DialogShow());
        this._backBtn.OnClickCallback = (GameObject) => {
            this.Close();
            SociatySystemView SSView = Facade.getModuleView<SociatySystemController, SociatySystemView>();
            if (SSView)
            {
            }
        };
        // The confirm button and the get-award button both claim awards through GetAward.
        this._sureBtn.OnClickCallback = GetAward;
        this._skipBtn.OnClickCallback = SkipAnimation;
        this._ruleBtn.OnClickCallback = ShowHelp;
        this._awardBoxBtn.OnClickCallback = ShowBoxAward;
        this._playBtn.OnClickCallback = StartGame;
        this._allDunWuBtn.OnClickCallback = AllDunWu;
        this._allDunWuJiXuBtn.OnClickCallback = AllDunWuJiXu;
        this._changeBtn.OnClickCallback = ChangeDeads;
        this._getAwardBtn.OnClickCallback = GetAward;
        // Closing the rules panel restores the halos that ShowHelp hid.
        this._ruleClose.OnClickCallback = (GameObject go) =>
            {
                this._ruleView.gameObject.SetActive(false);
                for (int i = 0; i < _guanquanList.Count; i++)
                {
                    _guanquanList[i].gameObject.SetActive(true);
                }
            };
        RenderTex();
        SetInfoShow();
        ChangeBtnState();
        GlobalEvent.add(eEventName.SakaChangeCountRefresh, RefreshChnageCount);
	}

    /// <summary>
    /// With any argument it refetches from the server and then relabels, refreshes the buttons and
    /// updates the activity red point; with none it only relabels from the current model data.
    /// </summary>
    private void RefreshChnageCount(params object[] args)
    {
        if (args.Length > 0)
        {
            GameNetBase.getNet<SociatySystemNet>().GetShakaInfo(() => {
                SetTimesChange();
                this.ChangeBtnState();
                GlobalEvent.dispatch(eEventName.RefreshSociatyActRedPoint);
            });
            
        }
        else
        {
            SetTimesChange();
            ChangeBtnState();
        }
        
    }

    //规则详解界面
    private void ShowHelp(GameObject go)
    {
        // Halos are hidden while the panel is open; _ruleClose shows them again.
        for (int i = 0; i < _guanquanList.Count; i++)
        {
            _guanquanList[i].gameObject.SetActive(false);
        }
        this._ruleView.gameObject.SetActive(true);
        //规则填充
        SociatyShakaHelpConfig data = GameConfig.get<SociatyShakaHelpConfig>("1");
        Transform _ruleAward = Utils.FindObj<Transform>(transform, "RulesView/ruleRoot/awardRoot");
        UIGrid _ruleAwardGrid = Utils.FindObj<UIGrid>(transform, "RulesView/ruleRoot/awardRoot/grid");
        Transform _ruleAwardPrefab = Utils.FindObj<Transform>(transform, "RulesView/ruleRoot/awardRoot/awardPrefab");
        // Height of the description list, used to place the award block under it; e.g. 5 lines
        // with cellHeight 40 give 200, so the award block sits at y = -230.
        float ruleDes_y = 0;
        if (data != null)
        {
            List<string> descDitcs = data.GetDescListByConfig(data);
            ruleDes_y = descDitcs.Count * _ruleGrid.cellHeight;//计算高度
        }
        _ruleAward.transform.localPosition = new Vector3(_ruleAward.transform.localPosition.x,-ruleDes_y-30, _ruleAward.transform.localPosition.z);
        // Award rows are built only on the first open; later opens just reposition the existing
        // rows.
        if (_ruleAwardGrid.transform.childCount > 0)
        {
            _ruleAwardGrid.repositionNow = true;
        }
        else
        {
            Dictionary<string, ConfigData> dic = GameConfig.getConfig<SociatyShakaAwardConfig>();
            List<SociatyShakaAwardConfig> list = new List<SociatyShakaAwardConfig>();
            foreach (var item in dic.Values)
            {
                SociatyShakaAwardConfig temp = item as SociatyShakaAwardConfig;
                // Skips row "999", the fallback ShowAwards uses when no beads are drawn, and rows
                // with count 0; Insert(0) puts the rows in reverse of the dictionary's enumeration
                // order.
                if (temp != null&&temp.id != "999"&& temp.count>0)
                {
                    list.Insert(0, temp);
                }
            }
            for (int i = 0; i < list.Count; i++)
            {
                GameObject go1 = NGUITools.AddChild(_ruleAwardGrid.gameObject, _ruleAwardPrefab.gameObject);
                go1.SetActive(true);
                UITable table = Utils.FindObj<UITable>(go1.transform, "nianzhuRoot");
                UITable itemGrid = Utils.FindObj<UITable>(go1.transform, "itemRoot");
                Transform nianzhu = Utils.FindObj<Transform>(go1.transform, "nianzhu");
                // One bead icon per bead count the row needs, e.g. count 3 adds three icons to
                // nianzhuRoot.
                for (int j = 0; j < list[i].count; j++)
                {
                    GameObject temp = NGUITools.AddChild(table.gameObject, nianzhu.gameObject);
                    temp.SetActive(true);
                }
                table.repositionNow = true;

                List<AwardData> _awards = new List<AwardData>();
                for (int j = 0; j < list[i].awards.Length; j++)
                {
                    _awards.Add(Utils.FormatCfgAward(list[i].awards[j]));
                }
                for (int j = 0; j < _awards.Count; j++)
                {
                    InitstanceItem(_awards[j], itemGrid, _itemPrefab);
                }
            }
        }
        
        if (data != null)
        {
            this._ruleNameTitle.text = data.ruleName;
            List<string> descDitc = data.GetDescListByConfig(data);
            // Description lines are also built once; on reopening, the grid is repositioned and
            // its scroll view is reset to the start.
            if (_ruleGrid.transform.childCount > 0)
            {
                _ruleGrid.repositionNow = true;
                _ruleGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
            }
            else
            {
                for (int i = 0; i < descDitc.Count; i++)
                {
                    GameObject go1 = NGUITools.AddChild(_ruleGrid.gameObject, _rulePrefab.gameObject);
                    go1.SetActive(true);
                    go1.transform.Find("content").GetComponent<FUILabel>().text = descDitc[i];
                }
                _ruleGrid.repositionNow = true;
            }
        }
    }
    /// <summary>
    /// Flips the skip flag and stores it as 1 or 0 under the user id followed by
    /// "SHAKA_SKIPANIMATION", the same key SetSkipBtnState reads.
    /// </summary>
    private void SkipAnimation(GameObject go)
    {
        if (!_skipAnimation)
        {
            _skipBtn.transform.Find("check").gameObject.SetActive(true);
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + "SHAKA_SKIPANIMATION", 1);
            _skipAnimation = true;

        }
        else
        {
            _skipBtn.transform.Find("check").gameObject.SetActive(false);
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + "SHAKA_SKIPANIMATION", 0);
            _skipAnimation = false;
        }
    }
    /// <summary>
    /// Loops forever: hides the bubble for _dialogShowTime seconds, then shows the row for the
    /// current _dialogID for that row's showTime. The row is read before the index advances, so
    /// with 3 rows the order is 0, 1, 2, 0 and so on.
    /// </summary>
    private IEnumerator DialogShow()
    {
        while (true)
        {
            _dialogFrame.SetActive(false);
            yield return new WaitForSeconds(_dialogShowTime);
            _dialogFrame.SetActive(true);
            SociatyShakaDialogConfig _dialogConfig = GameConfig.get<SociatyShakaDialogConfig>(_dialogID.ToString());
            _dialogID++;
            if (_dialogID == GameConfig.getCount<SociatyShakaDialogConfig>()) _dialogID = 0;
            _dialogLabel.text = _dialogConfig.content;
            yield return new WaitForSeconds(_dialogConfig.showTime);
        }
    }

    /// <summary>
    /// Sorts the bead values in descending order and fills slots zhuzhi01, zhuzhi02 and so on in
    /// that order, e.g. [0,1,2] becomes [2,1,0] and slot zhuzhi01 gets the sprite for 2.
    /// </summary>
    private void ShowDeadsInfo()
    {
        List<int> _currentDeads = SociatySystemModel.s_instance.CurrentDeads;
        _currentDeads.Sort();
        _currentDeads.Reverse();
        for (int i = 0; i < _currentDeads.Count; i++)
        {
            UISprite sprite = find<UISprite>(_deads, "shajiadedunwu_nianzhu/shajiadedunwu_nianzhu/zhuzhi0" + (i + 1) + "/nianzhu");
            sprite.spriteName = SociatySystemModel.s_instance.getbeadsName(_currentDeads[i]);

            // Only the last filled slot gets a fresh ShaderQueue on shandianRoot; any old one is
            // destroyed first so only one targets a sprite.
            if (i == _currentDeads.Count - 1)
            {
                ShaderQueue shader1 = find<Transform>(_deads, "shajiadedunwu_nianzhu/shajiadedunwu_nianzhu/shandianRoot").GetComponent<ShaderQueue>();
                if (shader1)
                {
                    Destroy(shader1);
                }
                ShaderQueue shader = find<Transform>(_deads, "shajiadedunwu_nianzhu/shajiadedunwu_nianzhu/shandianRoot").gameObject.AddComponent<ShaderQueue>();
                shader.Target = sprite;
                shader.Offset = 1;
                shader.IsAll = true;
            }

            // A bead of value 1 gets a halo once; the check on the instantiated name
            // "guangquan(Clone)" keeps repeat calls from stacking halos.
            if (_currentDeads[i] == 1)
            {
                if(sprite.transform.Find("guangquan(Clone)") == null)
                {
                    GameObject go = NGUITools.AddChild(sprite.gameObject, _guanquanPrefab.gameObject);
                    ShaderQueue shader = go.GetComponent<ShaderQueue>();
                    if (shader)
                    {
                        Destroy(shader);
                    }
                    ShaderQueue shader1 = go.AddComponent<ShaderQueue>();
                    shader1.Target = sprite;
                    shader1.Offset = 1;
                    shader1.IsAll = true;
                    // Scales the particle start size by (9/16) times the screen aspect, so on a
                    // 16:9 screen it is unchanged; size 2 on 2400x1080 becomes 2/16*9*2400/1080 =
                    // 2.5.
                    float a = go.transform.Find("shajiadedunwu_guangquan/shanguang").GetComponent<ParticleSystem>().startSize;
                    a = a / 16f * 9f;
                    a = a * Screen.width / Screen.height;
                    go.transform.Find("shajiadedunwu_guangquan/shanguang").GetComponent<ParticleSystem>().startSize = a;
                    go.SetActive(true);
                    _guanquanList.Add(go.transform);
                }
            }
                
        }
        // Turning the root off and on makes its components run OnDisable and OnEnable again with
        // the new sprites.
        _deads.SetActive(false);
        _deads.SetActive(true);
    }

    /// <summary>
    /// Destroys every halo and empties the list so ShowDeadsInfo can add them again for the next
    /// draw.
    /// </summary>
    private void ClearGuangEffect()
    {
        for (int i = 0; i < _guanquanList.Count; i++)
        {
            Destroy(_guanquanList[i].gameObject);
        }
        _guanquanList.Clear();
    }
    /// <summary>
    /// Refused with a tip once used joins reach the maximum; on success the old halos are cleared
    /// before the new beads are shown.
    /// </summary>
    private void StartGame(GameObject obj) {
        if (SociatySystemModel.s_instance.MaxJoinTimes <= SociatySystemModel.s_instance.HadJoinedTimes)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughCount"));
            return;
        }
        GameNetBase.getNet<SociatySystemNet>().StartShakaGame(() =>
        {
            ClearGuangEffect();
            ChangeBtnState();
            ShowEffect();
        });
    }
    /// <summary>
    /// Uses the same join limit as StartGame. After the server call, skipping opens
    /// ShakaAllDunWuView at once; otherwise the title and content are hidden for 9 seconds while
    /// the skill effect plays, then restored before the view opens.
    /// </summary>
    private void AllDunWu(GameObject obj)
    {
        if (SociatySystemModel.s_instance.MaxJoinTimes <= SociatySystemModel.s_instance.HadJoinedTimes)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughCount"));
            return;
        }
        GameNetBase.getNet<SociatySystemNet>().StartAllGame(()=> {
            if (_skipAnimation)
            {
                ShakaAllDunWuView view4 = GetWidgets<ShakaAllDunWuView>(ViewInfo.DicGet("AllDunWu"), transform);
            }
            else
            {
                Facade.getModuleView<SociatySystemController, SociatySystemView>().ShowTitle(false);
                _effect.gameObject.SetActive(true);
                _content.gameObject.SetActive(false);
                _shakaSkill.gameObject.SetActive(true);
                SetTimeout.add(9f, () => {
                    Facade.getModuleView<SociatySystemController, SociatySystemView>().ShowTitle(true);
                    _effect.gameObject.SetActive(false);
                    _content.gameObject.SetActive(true);
                    _shakaSkill.gameObject.SetActive(false);
                    ShakaAllDunWuView view4 = GetWidgets<ShakaAllDunWuView>(ViewInfo.DicGet("AllDunWu"), transform);
                }, true, true);
            }
        });
    }
    /// <summary>
    /// Reopens the all-draw view without a server call, for the phase where AllDeads already holds
    /// results.
    /// </summary>
    private void AllDunWuJiXu(GameObject obj)
    {
        ShakaAllDunWuView view4 = GetWidgets<ShakaAllDunWuView>(ViewInfo.DicGet("AllDunWu"), transform);
    }
    /// <summary>
    /// Chooses one of three button sets: all beads FanWen shows only the get-award button; no
    /// current beads shows start, with the all-draw button depending on level, or continue when
    /// AllDeads is non-empty; drawn beads show confirm and change, and the cost once free changes
    /// are used up.
    /// </summary>
    private void ChangeBtnState()
    {
        if (SociatySystemModel.s_instance.CheckAllAreFanWen())
        {
            this._changeBtn.gameObject.SetActive(false);
            this._sureBtn.gameObject.SetActive(false);
            this._cost.gameObject.SetActive(false);
            this._playBtn.gameObject.SetActive(false);
            this._allDunWuBtn.gameObject.SetActive(false);
            this._allDunWuJiXuBtn.gameObject.SetActive(false);
            this._freeChangeLabel.gameObject.SetActive(false);
            this._getAwardBtn.gameObject.SetActive(true);
        }
        else
        {
            if (SociatySystemModel.s_instance.CurrentDeads.Count <= 0)//刚刚开始
            {
                this._changeBtn.gameObject.SetActive(false);
                this._sureBtn.gameObject.SetActive(false);
                this._cost.gameObject.SetActive(false);
                this._deads.gameObject.SetActive(false);
                this._playBtn.gameObject.SetActive(true);
                this._playBtn.gameObject.SetActive(true);
                if (SetAllDunWuBtnState())
                {
                    // Moves start to x = -201 so it sits beside the all-draw button, or centres it
                    // at 0 when that button is hidden.
                    this._playBtn.transform.localPosition = new Vector3(-201, this._playBtn.transform.localPosition.y, 0);
                    this._allDunWuBtn.gameObject.SetActive(true);
                }
                else
                {
                    this._playBtn.transform.localPosition = new Vector3(0, this._playBtn.transform.localPosition.y, 0);
                    this._allDunWuBtn.gameObject.SetActive(false);
                }
                
                this._allDunWuJiXuBtn.gameObject.SetActive(false);
                this._freeChangeLabel.gameObject.SetActive(false);
                this._getAwardBtn.gameObject.SetActive(false);
                // A pending all-draw result overrides the start and all-draw choice made above.
                if(SociatySystemModel.s_instance.AllDeads.Count>0)//全悟阶段
                {
                    this._playBtn.gameObject.SetActive(false);
                    this._allDunWuBtn.gameObject.SetActive(false);
                    this._allDunWuJiXuBtn.gameObject.SetActive(true);
                }
            }
            else//已开始
            {
                this._sureBtn.gameObject.SetActive(true);
                this._changeBtn.gameObject.SetActive(true);
                this._playBtn.gameObject.SetActive(false);
                this._allDunWuBtn.gameObject.SetActive(false);
                this._allDunWuJiXuBtn.gameObject.SetActive(false);
                this._freeChangeLabel.gameObject.SetActive(true);
                this._getAwardBtn.gameObject.SetActive(false);
                // Passing _changeBtn lets GetFinalCost also show the sale tag on that button.
                if (SociatySystemModel.s_instance.CheckFreeTimesIsOver())
                {
                    this._cost.gameObject.SetActive(true);
                    this._freeChangeLabel.gameObject.SetActive(false);
                    int tempCost = SociatySystemModel.s_instance.GetBuyChangeTimesCost();
                    tempCost = GetFinalCost(_changeBtn.transform, tempCost);
                    _costLabel.text =tempCost.ToString();
                }
                else
                {
                    this._cost.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// FunOpenConfig row "99" gives the level needed; a player exactly at that level passes.
    /// </summary>
    private bool SetAllDunWuBtnState()
    {
        FunOpenConfig data = GameConfig.get<FunOpenConfig>("99");
        if (UserInfoModel.inst.Lv < data.userLv)
            return false;
        return true;
    }
    public void ChangeDeads(GameObject obj)
    {
        // Blocks repeat clicks for 0.6 seconds; the collider comes back even when the method
        // returns early below.
        obj.gameObject.GetComponent<BoxCollider>().enabled = false;
        SetTimeout.add(0.6f, () => {
            obj.gameObject.GetComponent<BoxCollider>().enabled = true;
        }, true, true);
        if (SociatySystemModel.s_instance.CheckAllAreFanWen())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_499"));
            return;
        }
        
        if (SociatySystemModel.s_instance.CheckFreeTimesIsOver())//重置次数已耗尽
        {
            int cost = SociatySystemModel.s_instance.GetBuyChangeTimesCost();
            // The discounted cost is checked against the player's RMB before the confirmation
            // dialog; a null transform keeps the sale tag unchanged.
            cost = GetFinalCost(null, cost);
            if (UserInfoModel.inst.RMB < cost)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
                return;
            }
            // On the paid path the beads are hidden before the request and the currency is
            // deducted locally only after the server accepts; the free path hides them only after
            // success.
            GameUtils.RmbConsumeDoubleTips(cost, () =>
            {

                _deads.SetActive(false);
                GameNetBase.getNet<SociatySystemNet>().ChangeShakaInfo(() => {
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, cost);
                    ChangeBtnState();
                    ShowEffect();
                });
            });
        }
        else
        {
            
            GameNetBase.getNet<SociatySystemNet>().ChangeShakaInfo(() => {
                _deads.SetActive(false);
                ChangeBtnState();
                ShowEffect();
            });
        }

    }

    /// <summary>
    /// One texture carries the main render camera to _rTexture and the other carries the
    /// skill-effect camera to Effect/Texture; OnDestroy frees them through the cameras'
    /// targetTexture, so that field must still hold them then.
    /// </summary>
    private void RenderTex()
    {
        RenderTexture target = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        target.filterMode = FilterMode.Point;       
        this._camera.targetTexture = target;
        this._rTexture.mainTexture = target;

        RenderTexture rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        rt.filterMode = FilterMode.Point;
        this._effectCamera.targetTexture = rt;

        find<FUITexture>("Effect/Texture").mainTexture = rt;
    }

    protected override void OnDestroy()
    {
        GlobalEvent.remove(eEventName.SakaChangeCountRefresh, RefreshChnageCount);
        RenderTexture.ReleaseTemporary(this._camera.targetTexture); 
        RenderTexture.ReleaseTemporary(this._effectCamera.targetTexture);
    }


    /// <summary>
    /// Counts are relabelled at once; beads and awards appear after 0.3 seconds when skipping, or
    /// after the 9-second effect, during which the title and main content are hidden.
    /// </summary>
    private void ShowEffect()
    {
        SetTimesChange();
        if (_skipAnimation)
        {
            SetTimeout.add(0.3f, () =>
            {
                ShowAwards();
                ShowDeadsInfo();
            }, true, true);
        }
        else
        {
            Facade.getModuleView<SociatySystemController, SociatySystemView>().ShowTitle(false);
            _effect.gameObject.SetActive(true);
            _content.gameObject.SetActive(false);
            _shakaSkill.gameObject.SetActive(true);
            SetTimeout.add(9f, () => {
                Facade.getModuleView<SociatySystemController, SociatySystemView>().ShowTitle(true);
                _effect.gameObject.SetActive(false);
                _content.gameObject.SetActive(true);
                ShowDeadsInfo();
                _shakaSkill.gameObject.SetActive(false);
                ShowAwards();
            }, true, true);
        }
    }

    /// <summary>
    /// _canChangeTimes shows at least 0, while _freeChangeLabel shows the plain difference over the
    /// maximum; e.g. maximum 3 and used 5 gives "0" and "-2/3".
    /// </summary>
    private void SetTimesChange()
    {
        _hasJoinedTimes.text = (SociatySystemModel.s_instance.MaxJoinTimes - SociatySystemModel.s_instance.HadJoinedTimes).ToString();
        _canChangeTimes.text = SociatySystemModel.s_instance.MaxChangeTimes - SociatySystemModel.s_instance.HadChangedTimes > 0 ? (SociatySystemModel.s_instance.MaxChangeTimes - SociatySystemModel.s_instance.HadChangedTimes).ToString() : "0";
        _freeChangeLabel.text = (SociatySystemModel.s_instance.MaxChangeTimes - SociatySystemModel.s_instance.HadChangedTimes).ToString() + '/' + SociatySystemModel.s_instance.MaxChangeTimes;
        if (SociatySystemModel.s_instance.CheckBoxAwardCanGet())
        {
            _awardBoxBtn.transform.Find("RedPoint").gameObject.SetActive(true);
        }
        else
            _awardBoxBtn.transform.Find("RedPoint").gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds a 0.9-scale award item for the main grid and repositions the grid when the item
    /// finishes loading.
    /// </summary>
    private void InitstanceObj(AwardData award, UIGrid table, GameObject awardItem)
    {
        var _item = this.GetWidgets<CommonItem>(awardItem.transform, table.transform);
        ItemUtils.LoadAwardItem(_item, award, new GeneralCommonInfo()
        {
            C_IsClick = true,
            C_Size = 0.9f,
            C_Scroll = true
        }, (GameObject go, CommonInfo info) =>
         {
                table.repositionNow = true;
         });
    }

    /// <summary>
    /// Same as InitstanceObj but at 0.6 scale, for the tables in the rules panel.
    /// </summary>
    private void InitstanceItem(AwardData award, UITable table, GameObject awardItem)
    {
        var _item = this.GetWidgets<CommonItem>(awardItem.transform, table.transform);
        ItemUtils.LoadAwardItem(_item, award, new GeneralCommonInfo()
        {
            C_IsClick = true,
            C_Size = 0.6f,
            C_Scroll = true
        }, (GameObject go, CommonInfo info) =>
        {
            table.repositionNow = true;
        });
    }


    /// <summary>
    /// Counts beads equal to 1 and takes the award row for that count, e.g. [1,0,1] gives count 2;
    /// with no beads drawn, row "999" is used. The parent scale is reset to one, and SetInfoShow
    /// may set it back to zero.
    /// </summary>
    private void ShowAwards()
    {
        _itemGrid.transform.parent.localScale = Vector3.one;
        Utils.clearChild(_itemGrid.transform);
        if (SociatySystemModel.s_instance.CurrentDeads.Count > 0)
        {
            int count = 0;
            for (int i = 0; i < SociatySystemModel.s_instance.CurrentDeads.Count; i++)
            {
                if (SociatySystemModel.s_instance.CurrentDeads[i] == 1)
                {
                    count++;
                }
            }
            SociatyShakaAwardConfig data = SociatySystemModel.s_instance.GetConfigByCount(count);
            List<AwardData> _awards = new List<AwardData>();
            for (int i = 0; i < data.awards.Length; i++)
            {
                _awards.Add(Utils.FormatCfgAward(data.awards[i]));
            }
            for (int i = 0; i < _awards.Count; i++)
            {
                this.InitstanceObj(_awards[i], _itemGrid, _itemPrefab);
            }
        }
        else
        {
            SociatyShakaAwardConfig data = GameConfig.get<SociatyShakaAwardConfig>("999");
            List<AwardData> _awards = new List<AwardData>();
            for (int i = 0; i < data.awards.Length; i++)
            {
                _awards.Add(Utils.FormatCfgAward(data.awards[i]));
            }
            for (int i = 0; i < _awards.Count; i++)
            {
                this.InitstanceObj(_awards[i], _itemGrid, _itemPrefab);
            }
        }
        StartCoroutine(DelayNextFrameRun(() =>
        {
            //有重排、repositionNow会报错的Bug,refresh没效果
            _itemGrid.repositionNow = true;
        }));
    }
    private void GetAward(GameObject go)
    {
        // The count must be taken before RefreshUI, which clears CurrentDeads at once, or every
        // claim would show the zero-bead awards.
        GameNetBase.getNet<SociatySystemNet>().GetShakaAward(() => {
            int count = 0;
            for (int i = 0; i < SociatySystemModel.s_instance.CurrentDeads.Count; i++)
            {
                if (SociatySystemModel.s_instance.CurrentDeads[i] == 1)
                {
                    count++;
                }
            }
            SociatyShakaAwardConfig data = SociatySystemModel.s_instance.GetConfigByCount(count);
            List<AwardData> _awards = new List<AwardData>();
            for (int i = 0; i < data.awards.Length; i++)
            {
                _awards.Add(Utils.FormatCfgAward(data.awards[i]));
            }
            // Resets the paid-change counter held in the model before the screen returns to its
            // start state.
            SociatySystemModel.s_instance.CurrentRMBChangedTimes = 0;
            this.RefreshUI();
            CommonGetAwardView CommView = this.GetWidgets<CommonGetAwardView>(ViewInfo.DicGet("CommonGetAwardView"), transform);
            CommView.ShowAwards(_awards);
        });
        
            
    }

    /// <summary>
    /// Clears the local bead, box-award and all-draw lists so the screen reads as not started until
    /// GetShakaInfo returns and refills the model.
    /// </summary>
    private void RefreshUI()
    {
        SociatySystemModel.s_instance.CurrentDeads.Clear();
        SociatySystemModel.s_instance.GettedBoxAwardSid.Clear();
        SociatySystemModel.s_instance.AllDeads.Clear();
        GameNetBase.getNet<SociatySystemNet>().GetShakaInfo(()=> {
            SetInfoShow();
            ChangeBtnState();
            GlobalEvent.dispatch(eEventName.RefreshSociatyActRedPoint);
        });

    }

    /// <summary>
    /// Refreshes the whole screen from the model; the award preview under the grid is scaled to
    /// zero when no beads are drawn.
    /// </summary>
    private void SetInfoShow()
    {
        SetSkipBtnState();
        DialogShow();
        ShowAwards();
        if (SociatySystemModel.s_instance.CurrentDeads.Count > 0)
        {
            if(this._itemGrid) _itemGrid.transform.parent.localScale = Vector3.one;
            ShowDeadsInfo();
        }
        else
        {
            if (this._itemGrid) _itemGrid.transform.parent.localScale = Vector3.zero;
        }
        _hasJoinedTimes.text = (SociatySystemModel.s_instance.MaxJoinTimes - SociatySystemModel.s_instance.HadJoinedTimes).ToString();
        _canChangeTimes.text = SociatySystemModel.s_instance.MaxChangeTimes - SociatySystemModel.s_instance.HadChangedTimes > 0 ? (SociatySystemModel.s_instance.MaxChangeTimes - SociatySystemModel.s_instance.HadChangedTimes).ToString(): "0";
        _freeChangeLabel.text = _freeChangeLabel.text = (SociatySystemModel.s_instance.MaxChangeTimes - SociatySystemModel.s_instance.HadChangedTimes).ToString() + '/' + SociatySystemModel.s_instance.MaxChangeTimes;
        if (SociatySystemModel.s_instance.CheckBoxAwardCanGet())
        {
            _awardBoxBtn.transform.Find("RedPoint").gameObject.SetActive(true);
        }
        else
            _awardBoxBtn.transform.Find("RedPoint").gameObject.SetActive(false);
    }

    /// <summary>
    /// Reads the per-user flag stored by SkipAnimation; a missing key defaults to 0, meaning
    /// animations play.
    /// </summary>
    private void SetSkipBtnState()
    {
        _skipAnimation = PlayerPrefs.GetInt(UserInfoModel.inst.Uid+ "SHAKA_SKIPANIMATION", 0) == 1 ? true : false;
        if (_skipAnimation)
        {
            _skipBtn.transform.Find("check").gameObject.SetActive(true);
        }
        else
        {
            _skipBtn.transform.Find("check").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides halos while the box-award view is open; its close callback relabels counts, which
    /// updates the box red point, and shows the halos again.
    /// </summary>
    private void ShowBoxAward(GameObject go)
    {
        for (int i = 0; i < _guanquanList.Count; i++)
        {
            _guanquanList[i].gameObject.SetActive(false);
        }
        ShakaBoxAwardView boxInfo = this.GetWidgets<ShakaBoxAwardView>(ViewInfo.DicGet("boxAward"), transform);
        boxInfo.InitItems();
        boxInfo.CloseCallBack = () => {
            SetTimesChange();
            for (int i = 0; i < _guanquanList.Count; i++)
            {
                _guanquanList[i].gameObject.SetActive(true);
            }
        };
    }

    protected override void Update()
    {
        base.Update();

        // Refreshes once during second 05:00:03 of STime; _isRefresh stops repeat calls on later
        // frames within that second and is cleared at any other time.
        if (STime.getNowDateTime().Hour == 5 && STime.getNowDateTime().Minute == 0 && STime.getNowDateTime().Second == 3)
        {
            if (!_isRefresh)
            {
                RefreshUI();
                _isRefresh = true;
            }
        }
        else
        {
            if (_isRefresh)
            {
                _isRefresh = false;
            }
        }
    }
    


    /// <summary>
    /// Seconds the dialog bubble stays hidden between lines.
    /// </summary>
    private float _dialogShowTime = 5f;

    private bool _isRefresh = false;
    /// <summary>
    /// Applies the "shaka_insight" sale only while it exists and has not ended; value is per
    /// thousand, so cost 25 with value 750 gives 18.75, rounded up to 19. When a transform is
    /// given, its sale tag is shown and hidden after the seconds left until endTime.
    /// </summary>
    public int GetFinalCost(Transform tran, int cost)
    {
        if (GuildDefinitelyModel.inst.IsSale)
        {
            GuildDefinitelyConfig config = GameConfig.get<GuildDefinitelyConfig>("1");
            GdDiscountData data = GuildDefinitelyModel.inst.SaleDic.Find((k) => k.id.Equals("shaka_insight"));
            if (tran != null && data != null)
            {
                GameObject go = tran.Find("sale").gameObject;
                go.SetActive(true);
                tran.Find("sale/label").GetComponent<FUILabel>().setText(config.winnerSaleDesc[1]);
                float ss = (float)(data.endTime - STime.getNowDateTime()).TotalSeconds;
                this.DelayRun(ss, () =>
                {
                    go.SetActive(false);
                });
            }
            if (data != null && data.endTime > STime.getNowDateTime())
            {
                float f = cost * data.value / 1000f;
                cost = Mathf.CeilToInt(f);
            }
        }
        return cost;
    }
    #endregion
}
