/*
 * Fills one reward row of the final-goal panel, in one of two modes set by
 * ExchangeSevenFinallyView. SetSuperData measures a super-distribution config against
 * SuperCarnivalModel's score; SetData measures a seven-day config against
 * ActivitySevenDayModel.finallyMax. In both modes the row shows the config's award icons, progress
 * text and a claim button that sends a request. The reply is recorded in the matching model's
 * claimed list and any returned awards are shown in a popup. Awake must run first so the widget
 * references exist.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// 七日目标活动Entry
/// </summary>
public class ExchangeSevenFinallyItem : BaseViewWidgets
{
    //物品列表
    private UITable _table;
    //数量
    private FUILabel _descLab;
    //领取按钮
    private FUIButton _getBtn;
    //已领取
    private GameObject _getOk;
    //七日目标奖励Id
    private string MaxIndex;
    //资源表配置
    private ExchangeSuperFinallyConfig _superCfg;
    //资源表配置七日配置
    private ExchangeSevenFinallyConfig _sevenDayCfg;

    private ExchangeSevenFinallyView _mRoot;
    protected void Awake()
    {
        base.Awake();
        GetUIWidgets();
    }
    private void GetUIWidgets()
    {
        Transform trans = transform;
        _table = find<UITable>(trans, "src");
        _getBtn = find<FUIButton>(trans, "get");
        _descLab = find<FUILabel>(trans, "count");
        _getOk = transform.Find("getted").gameObject;
    }
    #region  超级资源 
    //初始化超级目标数据
    public void SetSuperData(ExchangeSuperFinallyConfig rowconf, string key, UnityEngine.Object mRoot )
    {
        _superCfg = rowconf;
        _mRoot = mRoot as ExchangeSevenFinallyView;
        // MaxId is the current super score; a row counts as reached once the score is at least its
        // id.
        int MaxId = SuperCarnivalModel.inst.MaxSorce;
        var itemgo = ParentView.ViewInfo.TransfDic["FinallItem"];
        //更新图标
        FunOpenManager fm = FunOpenManager.GetInstance();
        // Icons are cleared first because the parent refills the same rows with other configs
        // after re-sorting.
        GameUtils.TransfClearChilds(_table.transform);
        for (int i = 0; i < _superCfg.award.Length; i++)
        {
            var item = GetWidgets<CommonItem>(itemgo.transform, _table.transform);
            item.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            ItemUtils.LoadAwardItem(item, _superCfg.award[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,

            },
            delegate (GameObject go, CommonInfo info)
            {
                // The table is repositioned in each icon's load callback, so layout follows the
                // loaded icons.
                _table.enabled = true;
                _table.Reposition();
            });
        }
        //领取按钮状态
        if (MaxId >= _superCfg.id  && !SuperCarnivalModel.inst.GetAwardList.Contains(_superCfg.id))
        {
            // Score reached and id not yet in GetAwardList.
            fm.SetButtonState(_getBtn, false, true);
        }
        else if (MaxId < _superCfg.id)
        {
            // Score below this row's id: the claimed mark is hidden.
            _getOk.SetActive(false);
            fm.SetButtonState(_getBtn, true, false);
        }
        //进度
        _descLab.setText(Lang.get("ExchangeSeven_ok", MaxId.ToString(), key));
        _getBtn.OnClickCallback = delegate (GameObject arg0)
        {
            // The claim is sent with the config id and handled in SuperDataChange when the reply
            // comes.
            GameNetBase.getNet<SevenDayLoginNet>().SendSuper_finally((ErlKVMessage msg) => { SuperDataChange(msg); }, _superCfg.id);
        };
    }

    //改变获得按钮状态（按钮后置）
    void SuperDataChange(ErlKVMessage msg)
    {
        // The id is recorded locally before the reply's awards are read; the parent re-sorts and
        // refills its rows only when awards came back.
        SuperCarnivalModel.inst.GetAwardList.Add(_superCfg.id);
        var awards = msg.getValue("msg") as ErlArray;
        var Awardlist = new List<AwardData>();
        for (int i = 0; i < awards.Value.Length; i++)
        {
            Awardlist.Add(new AwardData(awards.Value[i] as ErlArray));
        }
        if (Awardlist.Count > 0)
        {
            var t = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], ParentView.transform);
            t.ShowAwards(Awardlist);
            _mRoot.UpadateGrid();
        }
    }
    #endregion
    #region 七日目标
    /// <summary>
    /// Unlike SetSuperData, the table is not cleared first, so each call appends icons.
    /// </summary>
    public void SetData(ExchangeSevenFinallyConfig rowconf, string key )
    {
        _sevenDayCfg = rowconf;
        MaxIndex = key;
        var itemgo = ParentView.ViewInfo.TransfDic["FinallItem"];
        for (int i = 0; i < rowconf.award.Length; i++)
        {
            var item = GetWidgets<CommonItem>(itemgo.transform, _table.transform);
            item.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            ItemUtils.LoadAwardItem(item, rowconf.award[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
            });
        }
        _table.Reposition();
        //初始化数据
        InitData();
    }
    // 领取奖励
    void OnChangeData(ErlKVMessage msg)
    {
        // finallyAward is read by the parent on its next build to mark claimed rows; the row then
        // switches to its claimed look.
        ActivitySevenDayModel.inst.finallyAward.Add(_sevenDayCfg.id);
        SetGetItem();
        var msgs = msg.getValue("msg") as ErlArray;
        var Awardlist = new List<AwardData>();
        for (int i = 0; i < msgs.Value.Length; i++)
        {
            Awardlist.Add(new AwardData(msgs.Value[i] as ErlArray));
        }
        if(Awardlist.Count>0)
        {
            var t =GetWidgets<CommonGetAwardView>( RootView.ViewInfo.TransfDic["GetAwardView"],ParentView.transform);
            t.ShowAwards(Awardlist);
        }
    }
    //初始化数据
    void InitData()
    {
        int iTemp = ActivitySevenDayModel.inst.finallyMax;
        _descLab.setText(Lang.get("ExchangeSeven_ok", iTemp.ToString(), MaxIndex));
        FunOpenManager fm = FunOpenManager.GetInstance();
        // Rows with an id above finallyMax are not reached yet; e.g. with finallyMax 3, rows 1 to
        // 3 take the second branch and row 4 the first.
        if (_sevenDayCfg.id > iTemp)
        {
            _getOk.SetActive(false);
            fm.SetButtonState(_getBtn, true, false);
        }
        else if (_sevenDayCfg.id <= iTemp)
        {
            fm.SetButtonState(_getBtn, false, true);
        }
        _getBtn.OnClickCallback = delegate (GameObject arg0)
        {
            GameNetBase.getNet<SevenDayLoginNet>().SendProgress_award((ErlKVMessage msg) => { OnChangeData(msg); }, _sevenDayCfg.id);
        };
    }
    /// <summary>
    /// Called by the parent for ids already claimed and after a successful claim.
    /// </summary>
    public void SetGetItem()
    {
        _getOk.SetActive(true);
        _getBtn.gameObject.SetActive(false);
    }
    #endregion
}
