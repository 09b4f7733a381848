/*
 * Runs one command-entry row in the chat: a numbered title icon, a coordinate input kept in the
 * form (x,y), a description input and a locate button. Init hooks onChange handlers that filter
 * both inputs and show or hide their hint labels. InitView then fills the row from a mark's index,
 * coordinates and description, and wires the locate button to move the battle camera. ReplaceChar
 * keeps m_Coordinate in step with the coordinate text. CheckPosLogal and CompareInputChange read
 * that field rather than the input, so they depend on it having been set by the onChange handler
 * or reset by ClearMessage.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
///     聊天中指令显示控件
/// </summary>
public class CrystalChatCommandItemView : BaseViewWidgets
{
    /// (选填)指挥部名称
    [ViewComponentBind(AbsolutePath = "TitleIcon")]
    public UISprite UI_TitleIcon;

    /// 坐标输入框
    [ViewComponentBind(AbsolutePath = "CoordinateInput")]
    public UIInput UI_CoordinateInput;

    /// 坐标输入框预输入提示
    [ViewComponentBind(AbsolutePath = "CoordinateInput/hintValue")]
    public FUILabel UI_CoordinatePreDesc;

    /// 描述输入框
    [ViewComponentBind(AbsolutePath = "DescInput")]
    public UIInput UI_DescInput;

    /// 描述输入框预输入提示
    [ViewComponentBind(AbsolutePath = "DescInput/hintValue")]
    public FUILabel UI_DescPreDesc;

    /// 定位按钮
    [ViewComponentBind(AbsolutePath = "LocateBtn")]
    public FUIButton UI_LocateBtn;

    /// <summary>
    ///     第几个输入框item
    /// </summary>
    public int m_CurrentIndex;

    /// <summary>
    ///     指挥部中坐标
    /// </summary>
    public string m_Coordinate;

    /// <summary>
    ///     初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        //设置预设坐标输入框提示
        UI_CoordinatePreDesc.setText(Lang.get("Crystal_Battle_Chat_Command_EditorCoordinate"));
        //设置预设描述提示
        UI_DescPreDesc.setText(Lang.get("Crystal_Battle_Chat_Command_EditorDesc"));

        //监听坐标输入框值改变
        EventDelegate.Add(UI_CoordinateInput.onChange, () =>
        {
            //自动判断非法字符
            UI_CoordinateInput.value = GameUtils.ReplaceMaskWord(UI_CoordinateInput.value);
            //逗号判断是否合法
            UI_CoordinateInput.value = ReplaceChar(UI_CoordinateInput.value);
            var value = UI_CoordinateInput.value;

            // When the text is wrapped as (…) and the field has focus, the caret overlay is drawn
            // at index Length-1, just before the closing bracket. For example, "(12,5)" has length
            // 6, so the caret is drawn at index 5.
            if (value.Length >= 3 && value[0].Equals('(') && value[value.Length - 1].Equals(')') && UI_CoordinateInput.isSelected)
                UI_CoordinateInput.label.PrintOverlay(
                        UI_CoordinateInput.value.Length - 1, UI_CoordinateInput.value.Length - 1,
                        UI_CoordinateInput.caret.geometry, null, UI_CoordinateInput.caretColor,
                        UI_CoordinateInput.selectionColor);

            var lenght = value.Length;
            // The hint shows only while the field is empty. SetActive is called only when the
            // visible state actually differs from the wanted one.
            if (UI_CoordinatePreDesc.gameObject.activeSelf != (lenght <= 0)) UI_CoordinatePreDesc.gameObject.SetActive(lenght <= 0);
        });
        //监听描述输入框值改变
        EventDelegate.Add(UI_DescInput.onChange, () =>
        {
            // The hint state is decided on the value before mask-word replacement.
            var lenght = UI_DescInput.value.Length;
            if (UI_DescPreDesc.gameObject.activeSelf != (lenght <= 0)) UI_DescPreDesc.gameObject.SetActive(lenght <= 0);

            //自动判断非法字符
            UI_DescInput.value = GameUtils.ReplaceMaskWord(UI_DescInput.value);
        });
    }

    /// <summary>
    ///     控件释放
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    ///     初始化坐标和描述
    /// </summary>
    /// <param name="index"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="desc"></param>
    public void InitView(int index, int x, int y, string desc)
    {
        // Only indexes 1 through 9 are accepted. Any other index leaves the row, including
        // m_CurrentIndex, unchanged.
        if (index <= 0 || index > 9) return;

        m_CurrentIndex = index;
        // The sprite name comes from the index, e.g. index 3 gives crystal_CommandTitle_3.
        UI_TitleIcon.spriteName = string.Format("crystal_CommandTitle_{0}", index);

        // (0,0) means no mark: the coordinate field is emptied and both hints are shown, although
        // the description may still be filled below.
        if (x == 0 && y == 0)
        {
            UI_CoordinateInput.value = string.Empty;
            UI_CoordinatePreDesc.gameObject.SetActive(true);
            UI_DescPreDesc.gameObject.SetActive(true);
        }
        else
        {
            var position = string.Format("{0},{1}", x, y);
            // For example, x=12 and y=5 produce "(12,5)".
            UI_CoordinateInput.value = string.Format("({0})", position);
            UI_CoordinatePreDesc.gameObject.SetActive(false);
            // An empty description or the literal "[]" counts as no description, the same test
            // used just below.
            UI_DescPreDesc.gameObject.SetActive(string.IsNullOrEmpty(desc) || desc.Equals("[]"));
        }

        if (string.IsNullOrEmpty(desc) || desc.Equals("[]"))
        {
            UI_DescInput.value = string.Empty;
        }
        else
        {
            UI_DescInput.value = desc;
        }
        UI_LocateBtn.gameObject.SetActive(true);

        // The lambda captures the x and y passed to InitView, not the input text, so coordinates
        // typed later do not change where this button locates.
        UI_LocateBtn.OnClickCallback = go =>
        {
            if (x == 0 && y == 0) return;
            if (RootView is CrystalBattleView)
            {
                var cs = RootView as CrystalBattleView;
                // For a legal position the camera is moved and the chat view closed. Otherwise a
                // tip is shown and the row's inputs are cleared.
                if (cs.CheckPosLegal(x, y))
                {
                    CrystalBattleModel.Inst.CurrentArrow = eCsArrowType.floor;
                    cs.InitCamera(x, y, false);
                     var cv = cs.UI_Widgets.GetComponentInChildren<CrystalChatView>();
                        cv.Close();
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_Chat_Command_ErrorPos"));
                    ClearMessage();
                }
            }
        };
    }

    /// <summary>
    ///     设置定位按钮状态
    /// </summary>
    /// <param name="active"></param>
    public void SetLocateBtnState(bool active)
    {
        UI_LocateBtn.gameObject.SetActive(active);
    }

    /// <summary>
    ///     坐标输入更改替换字符
    /// </summary>
    /// <param name="array"></param>
    /// <returns></returns>
    private string ReplaceChar(string array)
    {
        // Full-width commas become ASCII commas before filtering, so both kinds of comma separate
        // the numbers.
        array = array.Replace("，", ",");
        // An opening bracket with no closing one means the ')' was just deleted. The last
        // character is dropped as well, e.g. "(12,5" becomes "(12,".
        if (array.Contains("(") && !array.Contains(")") && array.Length >= 2)
        {
            array = array.Remove(array.Length - 1, 1);
        }

        // Empty text or a lone "(" clears the coordinate. && binds tighter than ||, so the length
        // check only pairs with the "(" test.
        if (array.Length <= 0 || array.Contains("(") && array.Length == 1)
        {
            m_Coordinate = string.Empty;
            return string.Empty;
        }

        // The loop walks backwards so removals do not shift indexes still to be visited. It keeps
        // only ASCII digits (48–57) and commas (44), so brackets, letters and minus signs are
        // stripped. Non-ASCII characters encode to '?' and are removed too.
        for (var i = array.Length - 1; i >= 0; i--)
        {
            var asscii = new ASCIIEncoding();
            var intAsciiCode = asscii.GetBytes(array[i].ToString())[0];
            if (intAsciiCode < 48 || intAsciiCode > 57)
            {
                if (intAsciiCode != 44)
                {
                    array = array.Remove(i, 1);
                }
            }
        }
        // m_Coordinate holds the bare text, e.g. "12,5", while the returned value is rewrapped as
        // "(12,5)".
        m_Coordinate = array;
        array = string.Format("({0})", array);

        return array;
    }

    /// <summary>
    ///     检测规则
    /// </summary>
    /// <returns></returns>
    public bool CheckPosLogal()
    {
        // The coordinate is valid when its first two comma-separated parts parse as ints. Extra
        // parts are ignored, so "12,5,7" passes.
        if (string.IsNullOrEmpty(m_Coordinate)) return false;
        var data = m_Coordinate.Split(',');
        if (data.Length < 2) return false;

        int x;
        int y;
        if (!int.TryParse(data[0], out x) || !int.TryParse(data[1], out y)) return false;
        var desc = GameConfig.get<DenyWordConfig>("0").Parse(UI_DescInput.value);
        desc = GameConfig.get<DenyWordConfig>("1").Parse(desc);

        return true;
    }

    /// <summary>
    ///     检测内容是否有变化
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool CompareInputChange(CsMark data)
    {
        // Rows are matched to marks by index. A mark with a different index reports no change.
        if (m_CurrentIndex != data.markId) return false;

        // An empty or partial m_Coordinate is compared as 0,0, the same as no mark.
        var array = m_Coordinate.Split(',');
        int x;
        int y;
        if (array.Length < 2 || !int.TryParse(array[0], out x) || !int.TryParse(array[1], out y))
        {
            x = 0;
            y = 0;
        }

        // Any coordinate difference, or any exact (case-sensitive) difference between the mark
        // content and the raw input value, counts as a change.
        if (x != data.x || y != data.y) return true;
        if (!data.content.Equals(UI_DescInput.value)) return true;

        return false;
    }

    /// <summary>
    ///     清空输入框信息
    /// </summary>
    public void ClearMessage()
    {
        // Resetting m_Coordinate as well keeps CheckPosLogal false until new text is entered.
        UI_CoordinateInput.value = string.Empty;
        UI_DescInput.value = string.Empty;
        m_Coordinate = string.Empty;
    }
}
