/***
 *军团狩猎数据类
 */


using System.Collections.Generic;

public class GDStateData
{
    /// <summary>
    /// Starts as GDState.none, and servers begins as an empty list rather than null.
    /// </summary>
    public GDState state = GDState.none;   
    public GDLimitState limitState;
    public long beginTime;
    public long endTime;
    public string url; 
    public List<string> servers = new List<string>();
}
