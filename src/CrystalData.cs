/// <summary>An inspiration boost of the crystal battle: config id and the unix time it ends.</summary>
public class CsInspirationData
{
    public int id;
    public long endTime;
}

/// <summary>A timed buff on a crystal battle point: config id and the unix time it ends.</summary>
public class CsBuffData
{
    public int id;
    public long endTime;
}

/// <summary>A guild member of the crystal battle team list.</summary>
public class CsMember
{
    public string uid;
    public string name;
}

/// <summary>A commander mark: slot id, map cell and text; eventId is the point it was placed on.</summary>
public class CsMark
{
    public int markId;
    public int eventId;
    public int x;
    public int y;
    public string content;
}
