// Button results the message box callback receives (see MessageBoxType: the confirming button is 1).

public enum MsgBoxType
{
    MBT_YES = 1,
}

public enum MessageBoxCallbackType
{
    Click2 = 1,
}

/// <summary>Passed where an int is expected, so the names are int constants.</summary>
public static class EMessageBoxType
{
    public const int eMessageBoxType_OK = 0;
}
