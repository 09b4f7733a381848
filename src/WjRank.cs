  
  /// <summary>
  /// Plain rank entry: index, name, server, head, akk, uid and level.
  /// </summary>
  public class WjRank
{
    public int WJindex;

    public string Wjname;

    public string WjServer;

    public string Wjhead;

    public int akk;

    public string uid;

    public int lv;


}
