// Link states that some PvP screens compare with the int ConnectManager.getConnectStatus returns.

/// <summary>Link state names used by the galaxy PvP screens.</summary>
public static class ConnectStatus
{
    public const int Connected = ConnectManager.STATUS_OPEN;
}

/// <summary>Link state names used by the crystal battle link.</summary>
public static class ConnectState
{
    public const int ENone = ConnectManager.STATUS_NONE;
}

public static class PvpConnectStatus
{
    public const int ePCS_Connected = ConnectManager.STATUS_OPEN;
}

public static class eConnect
{
    public const int Yes = ConnectManager.STATUS_OPEN;
}

/// <summary>The summit PvP screens read link states as BaseNetWork.ConnectStatu.</summary>
public static class BaseNetWork
{
    public static class ConnectStatu
    {
        public const int Connected = ConnectManager.STATUS_OPEN;
    }
}
