using UnityEngine;

/// <summary>
/// One event cell of a maze floor as the server lists it: config sid, cell index and state
/// (0 done, 1 pending). m_position is filled when the floor's blocks are laid out.
/// </summary>
public class MazeEventInfo
{
    public string m_eventSid;
    public MazeEventConfig m_MazeEventConfig;
    public Vector2 m_Index;
    public Vector3 m_position;
    public int m_state;

    public MazeEventInfo(string sid)
    {
        m_eventSid = sid;
        m_MazeEventConfig = Config.get<MazeEventConfig>(sid);
    }
}
