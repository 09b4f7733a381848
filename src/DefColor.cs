/*
 * Holds shared colour constants in two forms. Bracketed hex codes of the form [rrggbb] are kept as
 * plain string constants for inline label markup. Unity Color values cover tints, disabled states,
 * role names and label borders. The first group of Color fields is readonly, while the role-name
 * and label groups stay assignable at run time.
 */
using UnityEngine;

public static class DefColor
{
    public const string NGUI_WHITE = "[ffffff]";
    public const string NGUI_BLUE = "[0000ff]";
    public const string NGUI_BLUE1 = "[8282ff]";
    public const string NGUI_RED = "[ff0000]";
    public const string NGUI_BLACK = "[000000]";
    public const string NGUI_Green = "[32CD32]";
    //品质颜色
    public const string ITEM_WHITE = "[CFCFCF]";
    public const string ITEM_GREEN = "[6AE170]";
    public const string ITEM_BLUE = "[5FBAE8]";
    public const string ITEM_PURPLE = "[B64EDF]";
    public const string ITEM_ORANGE = "[FFAA2B]";

    /// <summary>
    /// ZERO is fully transparent; REDNOALPHA is red with alpha 0, so it shows nothing until its
    /// alpha is raised.
    /// </summary>
    public static readonly Color ZERO = new Color(0, 0, 0, 0);
    public static readonly Color WHITE = new Color(1, 1, 1, 1);
    public static readonly Color BLACK = new Color(0.0f, 0f, 0.004f, 1);

    public static readonly Color DISABLE_BTN = new Color(0f, 0f, 0f, 1f);
    /// <summary>
    /// A mid gray of 107/255, about 0.42, in each channel.
    /// </summary>
    public static readonly Color DISABLE_LABEL = new Color(107f/255, 107f/255, 107f/255, 1f);

    public static readonly Color RED = new Color(1, 0, 0, 1);
    public static readonly Color REDNOALPHA = new Color(1, 0, 0, 0);
    
    public static readonly Color GRAY = new Color(0.5f, 0.5f, 0.5f, 1f);

    /// <summary>
    /// These are not readonly, so any code can reassign them and every later reader sees the
    /// change.
    /// </summary>
    public static Color ROLE_NAME_WHITE = new Color(1f, 1f, 1f, 1f);
    public static Color ROLE_NAME_GREEN = new Color(0.0627451f,0.8745098f,0.1568627f, 1f);
    public static Color ROLE_NAME_BLUE = new Color(0.1254902f, 0.7490196f, 0.9803922f, 1f);
    public static Color ROLE_NAME_PURPLE = new Color(0.8196079f, 0.4509804f, 0.9411765f, 1f);
    public static Color ROLE_NAME_ORANGE = new Color(0.9098039f, 0.6627451f, 0, 1f);
    /// <summary>
    /// The three-argument constructor sets alpha to 1, matching the four-argument entries around
    /// it.
    /// </summary>
    public static Color ROLE_NAME_RED = new Color(1f, 0, 0);
    
    public static Color FUILABEL_BORDER_GRAY = new Color(0.1725f, 0.1725f, 0.1725f,1f);
    public static Color FUILABEL_BORDER_NORMAL_RED_BTN = new Color(0.3647059f, 0.04313726f, 0.04705882f,1f);

    public static Color FUILABEL_BORDER_NORMAL_RED = new Color(0.2509804f, 0.05882353f, 0.01960784f);
    public static Color FUILABEL_NORMAL_RED = new Color(0.9372549f, 0.254902f, 0.2392157f);

    public static Color FUILABEL_BORDER_NORMAL = new Color(0.05882353f, 0.2117647f, 0.02352941f);
    public static Color FUILABEL_NORMAL = new Color(0.1960784f, 0.8941177f, 0.1960784f);

    public static Color FUILABEL_BORDER_NORMAL_WHITE = new Color(0.05882353f, 0.02745098f, 0f);
}
