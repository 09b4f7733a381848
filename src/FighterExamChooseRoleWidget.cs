/*
 * Lays out the role-choice slots and attaches a FighterExMove helper to the temporary role stage,
 * then passes left-button presses and releases to that helper every frame. Awake finds the widgets
 * and Start builds the view, so _tempRoleStage and _heroPre are set before InitMove and
 * InitChooseRole use them.
 */
using UnityEngine;

public class FighterExamChooseRoleWidget : BaseViewWidgets
{
    private UITable _roleTable;
    private Transform _heroPre;
    private UISprite _tempRoleStage;
    private FUITexture _tempRoleIcon;
    private FighterExMove _exMove;
    protected override void Awake()
    {
        base.Awake();
        GetUiWidgets();
    }
    protected override void Start()
    {
        base.Start();
        InitView();
    }
    protected override void Update()
    {
        base.Update();
        if (Input.GetMouseButtonDown(0))
        {
            BeginMove();
        }
        if (Input.GetMouseButtonUp(0))
        {
            EndMove();
        }
    }

    private void GetUiWidgets()
    {
        Transform tfInfo = transform.Find("Content");
        _roleTable = find<UITable>(tfInfo, "chooseRole/Table");
        _tempRoleStage = find<UISprite>(tfInfo, "tempRole/hero");
        _tempRoleIcon = find<FUITexture>(tfInfo, "tempRole/hero/icon");
        _heroPre = tfInfo.Find("prefabRoot/hero");
    }
    private void InitView()
    {
        InitMove();
        InitChooseRole();
    }
    private void InitChooseRole(int roleCount = FighterExamModel.MaxRoleCount)
    {
        // Old slots are cleared first so a rebuild doesn't stack copies; each copy of the hero
        // prefab is named by its index, from 0 to roleCount - 1.
        Utils.clearChild(_roleTable.transform);
        for (int i = 0; i < roleCount; i++)
        {
           GameObject go = NGUITools.AddChild(_roleTable.gameObject, _heroPre.gameObject);
           go.name = i.ToString();
        }
        _roleTable.Reposition();
    }
    private void InitMove()
    {
        // The helper component is added only once; later calls just reinitialise it.
        if (_exMove == null)
        {
            _exMove = _tempRoleStage.gameObject.AddComponent<FighterExMove>();
        }
        _exMove.InitMove();
    }
    private void BeginMove()
    {
        _exMove.BeginMove();
    }
    private void EndMove()
    {
        _exMove.EndMove();
    }
}
