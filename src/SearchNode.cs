/*
 * Pathfinding node holding a parent link for walking a path back, a position, a visited flag and
 * three float costs that start at zero.
 */
using UnityEngine;

public class SearchNode
{
    public SearchNode m_parent;
    public Vector2 Position;
    public bool m_isVisited;
    public float m_FValue;
    public float m_GValue;
    public float m_HValue;
    public SearchNode()
    {
        m_parent = null;
        Position = Vector2.zero;
        m_isVisited = false;
        m_GValue = 0;
        m_HValue = 0;
    }

}
