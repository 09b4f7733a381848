/*
 * Previews and applies a one-key upgrade of a cloth piece to the level and stage in the model's
 * one-key plan. SetData stores the piece, the owning ClothView, the stole data and an optional
 * callback, and caches the widgets once. It then asks the model for the plan and fills the name,
 * gold cost, before and after piece icons, up to two property rows and the required items.
 * Pressing the one-key button sends the plan to the server. On an ok reply the client deducts gold
 * and items, adds the consumed experience, sets the new stage, refreshes the views and shows the
 * success view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClothAutoEvolutionView : BaseViewWidgets {

    /// <summary>
    /// Set after the first GetUIWidgets call, so later SetData calls reuse the cached widgets and
    /// model.
    /// </summary>
    private bool _init = false;
    private FUILabel            _nameLab;
    private FUILabel            _needGoldLab;

    private UIGrid              _itemGrid;

    private UITable             _attackTable;

    private UIScrollView        _iScollRect;
    private UIScrollView        _aScollRect;

    private Transform           _beginRoot;
    private Transform           _changeRoot;

    private Transform           _itemPre;
    private Transform           _piecePre;

    private GameObject          _attackPre;

    private int                 _maxLv; //星斗技能最大等级显示
    private StoleData           _stoleData;
    private StolePiece          _pieceData;
    /// <summary>
    /// Copy of the piece taken just before the request and handed to the success view as the before
    /// state.
    /// </summary>
    private StolePiece          _oldStolePiece;
    /// <summary>
    /// The model's plan: target level and stage, gold cost, and the level and stage items it
    /// consumes.
    /// </summary>
    private StoleOneKeyData     _oneKeyData;

    private CallBack               _changCallBack;

    private ClothView _clothView;
    private ClothModel mModel;
    public void SetData(StolePiece stolePiece, ClothView clothView, StoleData stoleData, CallBack callBack = null)
    {
        _pieceData = stolePiece;
        _clothView = clothView;
        _stoleData = stoleData;
        _changCallBack = callBack;
        // Widgets must be cached before InitView, which also needs the mModel value set there.
        GetUIWidgets();
        InitView();
    }

    private void InitView()
    {
        _oneKeyData = mModel.GetOneKeyLevelUpData(_pieceData.stolePieceId, _pieceData.roleId, _stoleData);
        // Stores how many stages the plan adds; for example, target stage 5 on a quality-3 piece
        // gives 2.
        mModel.StageAutoQuaily = _oneKeyData.changeStage - _pieceData.quality;
        Log.l("一键强化等级 " + _oneKeyData.changeLv + " 品阶 " + _oneKeyData.changeStage);
        _maxLv = mModel.GetStolePieceStrengthenMaxLvByRoleId(_stoleData.baseData.roleId, _pieceData.stolePieceId);
        SetName();
        SetNeedGold();
        SetPieceShow();
        SetAttackValue();
        SetNeedItemShow();
    }

    private void GetUIWidgets()
    {
        if (_init) return;
        var TF = base.transform.Find("Content");

        _beginRoot = TF.Find("Show/Piece1");
        _changeRoot = TF.Find("Show/Piece2");

        _nameLab = find<FUILabel>(TF, "nameLab");
        _needGoldLab = find<FUILabel>(TF, "goldLab");

        _itemGrid = find<UIGrid>(TF, "ItemScrollRect/Grid");
        _iScollRect = find<UIScrollView>(TF, "ItemScrollRect");

        _attackTable = find<UITable>(TF, "AttackScrollRect/Table");
        _aScollRect = find<UIScrollView>(TF, "AttackScrollRect");

        _attackPre = TF.Find("PrefabRoot/attack").gameObject;

        find<FUIButton>(TF, "Table/closeBtn").OnClickCallback = OnClickClose;
        find<FUIButton>(TF, "Table/oneKeyBtn").OnClickCallback = OnClickOneKey;
        UIEventListener.Get(base.transform.Find("Mask").gameObject).onClick = OnClickClose;

        _itemPre = ViewInfo.TransfDic["Item"];
        // The piece prefab comes from the ClothView's view info, so SetData must supply the
        // ClothView before this runs.
        _piecePre = _clothView.ViewInfo.DicGet("ClothPieceItem");
        mModel = ClothModel.Inst;
        _init = true;
    }

    private void SetName()
    {
        _nameLab.text = _pieceData.StolePieceInfo.name;
        StoleConfig roleStole = GameConfig.get<StoleConfig>(mModel.mRoleID);
        if (roleStole != null)
        {
            _nameLab.text = roleStole.name + "·" + _pieceData.StolePieceInfo.name;
        }
    }

    private void SetNeedGold()
    {
        // The cost is shown red-tinted when gold is below the need; having exactly the needed gold
        // uses the normal color.
        _needGoldLab.text = UserInfoModel.inst.Gold < _oneKeyData.needGold ? string.Format("[9B1212]x{0}[-]", _oneKeyData.needGold) : string.Format("[5F330D]x{0}[-]", _oneKeyData.needGold);;
    }

    private void SetPieceShow()
    {
        // The left slot shows the piece as it is. The right slot shows a temporary piece built at
        // the planned level and stage with the current star.
        var clothPieceItem = GetWidgets<ClothPieceItemView>(_piecePre, _beginRoot);
        clothPieceItem.SetData(_pieceData, mModel.mRoleID, _pieceData.currentLevel, false);

        var clothPieceItemView = GetWidgets<ClothPieceItemView>(_piecePre, _changeRoot);
        StolePiece stolePiece = new StolePiece(mModel.mRoleID,_pieceData.stolePieceId, _oneKeyData.changeLv, _oneKeyData.changeStage, _pieceData.star);
        clothPieceItemView.SetData(stolePiece,mModel.mRoleID,_oneKeyData.changeLv);
    }

    /// <summary>
    /// 设置属性
    /// </summary>
    private void SetAttackValue()
    {
        // Passing -1 arguments reads the current values; the second call uses the planned level
        // and stage.
        Dictionary<string, double> cur = _pieceData.GetAddProperty(-1, -1, -1);
        Dictionary<string, double> change = _pieceData.GetAddProperty(_oneKeyData.changeLv, _oneKeyData.changeStage, -1);
        var i = 0;

        foreach (var pair in cur)
        {
            i++;
            var obj = NGUITools.AddChild(_attackTable.gameObject, _attackPre);
            // Values are truncated to int; for example, current 120.7 and planned 150.2 show 120
            // and +30.
            find<FUILabel>(obj, "Prop1_L").text = $"{Lang.get(pair.Key)}+{(int)pair.Value}";
            find<FUILabel>(obj, "Prop1_R").text = $"[5f330d]{((int)pair.Value)}[-]  [0ba007]+{((int)change[pair.Key] - (int)pair.Value)}[-]";
            // At most two properties are listed.
            if (i >= 2) break;
        }
        _attackTable.Reposition();
        // The loop stops at two rows, so i never exceeds 2 here and the pivot is Center.
        _aScollRect.contentPivot = i <= 2 ? UIWidget.Pivot.Center : UIWidget.Pivot.Top;
        _aScollRect.ResetPosition();
    }

    /// <summary>
    /// 设置道具
    /// </summary>
    private void SetNeedItemShow()
    {
        var list = new List<AwardData>();
        list.AddRange(_oneKeyData.GetItems());

        for (int i = 0; i < list.Count; i++)
        {
            var item = GetWidgets<CommonItem>(_itemPre, _itemGrid.transform);
            // Each required item is shown with its needed count, scaled to 0.85 and clickable.
            item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(list[i].mItemData.baseData, (int)list[i].mCount, "", false)
            {
                C_Size = 0.85f, C_IsClick = true, C_Scroll = true
            }, (obj, cs) =>
            {
                int itemCount = 0;
                var itemData = BagModel.inst.GetItemBySid(list[i].mItemData.sid);
                if (itemData != null) itemCount = itemData.count;
                string val = (itemCount >= list[i].mCount ? "[0ba007]" : "[eb4b4b]") + itemCount + "[-][ffffff]/" + list[i].mCount + "[-]";
                obj.transform.Find("icon/num").GetComponent<FUILabel>().text = val;
            });
        }
        _itemGrid.Reposition();
        // Up to five items are centered; with more, the grid is anchored to the bottom of the
        // scroll view.
        _iScollRect.contentPivot = list.Count <= 5 ? UIWidget.Pivot.Center : UIWidget.Pivot.Bottom;
        _iScollRect.ResetPosition();
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    private void OnClickClose(GameObject obj)
    {
        Close();
    }

    /// <summary>
    /// 一键满阶
    /// </summary>
    private void OnClickOneKey(GameObject obj)
    {
        // If the plan changes neither level nor stage, a tip is shown and no request is sent.
        if (_oneKeyData.changeLv == _pieceData.currentLevel && _oneKeyData.changeStage == _pieceData.quality)
        {
            Log.l("自动满阶  没有变化");
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips21"), Vector3.zero);
            return;
        }

        _oldStolePiece = new StolePiece(_pieceData.roleId, _pieceData.stolePieceId, _pieceData.currentExp, _pieceData.quality, _pieceData.star);
        // The target stage is sent as a string together with the whole plan, and SendServerMsg
        // handles the reply.
        GameNetBase.getNet<StoleNet>().RequestStolePartAutoEvolution(_stoleData.StoleId, _pieceData.stolePieceId, _oneKeyData.changeStage.ToString(), _oneKeyData, SendServerMsg);
    }

    private void SendServerMsg(ErlKVMessage msg)
    {
        var value = msg.getValue("msg");
        // Any reply other than ok leaves the client state and the view unchanged.
        if (value.getValueString() == "ok")
        {
            int oldlv = 0;
            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, _oneKeyData.needGold);
            for (int i = 0; i < _oneKeyData.lvItems.Count; i++)
            {
                // Consumed level items become experience; for example, 3 items worth 100 each add
                // 300.
                oldlv += _oneKeyData.lvItems[i].mItemData.baseData.exp * (int) _oneKeyData.lvItems[i].mCount;
                BagModel.inst.RemoveItem(_oneKeyData.lvItems[i].mItemData.sid, (int)_oneKeyData.lvItems[i].mCount);
            }

            for (int i = 0; i < _oneKeyData.stageItems.Count; i++)
            {
                BagModel.inst.RemoveItem(_oneKeyData.stageItems[i].mItemData.sid, (int)_oneKeyData.stageItems[i].mCount);
            }
            // The summed experience is added to the piece before SetEvoAuto sets the stage and
            // recalculates the level.
            _pieceData.currentExp += oldlv;

            // The evolution config key is the piece id followed by the target stage. When that
            // config exists, its needLevel replaces the planned level as the cap passed to the
            // success view.
            StoleEvolutionConfig config = GameConfig.get<StoleEvolutionConfig>(string.Concat(_pieceData.stolePieceId, _oneKeyData.changeStage));
            int lvMaxValue = _oneKeyData.changeLv;
            if (config != null) lvMaxValue = config.needLevel;

            SetEvoAuto(_stoleData, _pieceData, _oneKeyData.changeStage, lvMaxValue, _oldStolePiece);

            _clothView.RefreshData();
            // The caller's callback runs after the ClothView refresh and before the view closes.
            if (_changCallBack != null) _changCallBack();
            Close();
        }
    }

    /// <summary>
    /// 晋阶
    /// </summary>
    private void SetEvoAuto(StoleData stoleData, StolePiece stolePiece, int quality, int changelvMaxLv, StolePiece oldpiece)
    {
        // The stage is applied before the level is recalculated.
        stolePiece.SetQuality(quality);
        stolePiece.ReCalTheLv();
        // Deferred action for the success view: it reopens the strengthen view for this piece if
        // both this view and the ClothView still exist.
        var callBack = new CallBack(() =>
        {
            if (this)
            {
                if (_clothView) _clothView.ShowClothStrengthView(_pieceData,false, false);
            }
        });
	    GlobalEvent.dispatch(eEventName.RefreshHeroRoleViewRedPoint);
		GlobalEvent.dispatch(eEventName.ClothViewPieceChange, stolePiece);
        _clothView.RefreshData();
        // Passes the value 2, the updated piece, the deferred callback, the skill max level, the
        // level cap and the before copy.
        GlobalEvent.dispatch(eEventName.ClothUpSucessViewShow,  2, stolePiece, callBack, _maxLv, changelvMaxLv, oldpiece);
    }
}
