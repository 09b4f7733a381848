using UnityEngine;

/// <summary>
/// A laid-out hex cell of the current floor: its view, the event on it (or null) and the flags the
/// maze view keeps while the player walks.
/// </summary>
public class MazeBlockInfo
{
    public MazeEventInfo m_MazeEventInfo;
    public MazeBlockView m_MazeBlockView;
    public Vector2 Index;
    public Vector3 m_position;
    public bool m_currentState;
    public bool m_neibour;
    public bool m_past;

    public MazeBlockInfo(MazeEventInfo info, MazeBlockView view)
    {
        m_MazeEventInfo = info;
        m_MazeBlockView = view;
    }
}
